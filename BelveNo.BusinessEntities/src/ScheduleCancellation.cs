using System;
using System.Collections.Generic;
using BelveNo.DataContracts;

namespace BelveNo.BusinessEntities
{
    public class ScheduleCancellation
    {
        public virtual Guid ScheduleId { get; set; }
        public virtual Guid? GuideProgramId { get; set; }
        public virtual Guid ChannelId { get; set; }
        public virtual DateTime StartTime { get; set; }
    }
}
