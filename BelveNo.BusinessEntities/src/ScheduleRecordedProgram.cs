using System;
using System.Collections.Generic;
using BelveNo.DataContracts;

namespace BelveNo.BusinessEntities
{
    public class ScheduleRecordedProgram
    {
        public virtual string Title { get; set; }
        public virtual string Episode { get; set; }
        public virtual int ScheduleRecordedProgramId { get; set; }
        public virtual Guid ScheduleId { get; set; }
        public virtual DateTime RecordedOn { get; set; }
    }
}
