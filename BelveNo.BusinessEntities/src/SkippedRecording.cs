using System;
using System.Collections.Generic;
using BelveNo.DataContracts;

namespace BelveNo.BusinessEntities
{
    public class SkippedRecording
    {
        public virtual Guid RecordingId { get; set; }
    }
}
