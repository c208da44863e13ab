using System;
using System.Collections.Generic;
using BelveNo.DataContracts;

namespace BelveNo.BusinessEntities
{
    public class UpcomingProgramOverrides
    {
        public virtual Guid UpcomingProgramId { get; set; }
        public virtual DateTime StartTime { get; set; }
        public virtual UpcomingProgramPriority? Priority { get; set; }
        public virtual int? PreRecordSeconds { get; set; }
        public virtual int? PostRecordSeconds { get; set; }
    }
}
