using System;
using System.Collections.Generic;
using BelveNo.DataContracts;

namespace BelveNo.BusinessEntities
{
    public class ProcessingCommandQueue
    {
        public virtual Guid ProcessingCommandQueueId { get; set; }
        public virtual Guid RecordingId { get; set; }
        public virtual Guid ProcessingCommandId { get; set; }
        public virtual DateTime RunAtTime { get; set; }
    }
}
