using System;
using System.Collections.Generic;
using BelveNo.DataContracts;

namespace BelveNo.BusinessEntities
{
    public class RecordingProcessing
    {
        public virtual Guid RecordingId { get; set; }
    }
}
