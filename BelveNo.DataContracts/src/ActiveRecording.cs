using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BelveNo.DataContracts
{
    [DataContract(Namespace = "http://www.belveno.com")]
    public class ActiveRecording
    {
        [DataMember]
        public Guid RecordingId { get; set; }

        [DataMember]
        public UpcomingProgram Program { get; set; }

        [DataMember]
        public CardChannelAllocation CardChannelAllocation { get; set; }
    }
}
