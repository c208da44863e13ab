using System;
using System.Collections.Generic;
using BelveNo.DataContracts;

namespace BelveNo.BusinessEntities
{
    public class UpcomingProgramOverrides
    {
        public virtual Guid UpcomingProgramId { get; set; }
        public virtual DateTime StartTime { get; set; }
    }
}
