using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BelveNo.DataContracts
{
    [DataContract(Namespace = "http://www.belveno.com")]
    public class UpcomingRecording
    {
        [DataMember]
        public UpcomingProgram Program { get; set; }

        [DataMember]
        public CardChannelAllocation CardChannelAllocation { get; set; }

        [DataMember]
        public DateTime ActualStartTimeUtc { get; set; }

        [DataMember]
        public DateTime ActualStopTimeUtc { get; set; }
    }
}
