using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BelveNo.DataContracts
{
    [DataContract(Namespace = "http://www.belveno.com")]
    public class RecordingDisksInfo
    {
        [DataMember]
        public long TotalSizeBytes { get; set; }

        [DataMember]
        public long FreeSpaceBytes { get; set; }
    }
}
