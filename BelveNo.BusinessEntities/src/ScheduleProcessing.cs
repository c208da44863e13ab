using System;
using System.Collections.Generic;
using BelveNo.DataContracts;

namespace BelveNo.BusinessEntities
{
    public class ScheduleProcessing
    {
        public virtual Guid ScheduleId { get; set; }
    }
}
