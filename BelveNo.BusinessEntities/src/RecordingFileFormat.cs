using System;
using System.Collections.Generic;
using BelveNo.DataContracts;

namespace BelveNo.BusinessEntities
{
    public class RecordingFileFormat
    {
        public virtual Guid RecordingFileFormatId { get; set; }
        public virtual string Format { get; set; }
    }
}
