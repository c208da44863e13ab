using System;
using System.Collections.Generic;
using BelveNo.DataContracts;

namespace BelveNo.BusinessEntities
{
    public class ScheduleRecordedProgram
    {
        public virtual string Title { get; set; }
        public virtual string Episode { get; set; }
    }
}
