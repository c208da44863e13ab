using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BelveNo.DataContracts
{
    [DataContract(Namespace = "http://www.belveno.com")]
    public class RecordingShareAccessibilityInfo
    {
        [DataMember]
        public Guid RecorderTunerId { get; set; }

        [DataMember]
        public string Share { get; set; }

        [DataMember]
        public bool ShareAccessible { get; set; }
    }
}
