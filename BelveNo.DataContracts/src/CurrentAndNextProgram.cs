using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BelveNo.DataContracts
{
    [DataContract(Namespace = "http://www.belveno.com")]
    public class CurrentAndNextProgram
    {
        [DataMember]
        public Channel Channel { get; set; }

        [DataMember]
        public GuideProgramSummary Current { get; set; }

        [DataMember]
        public GuideProgramSummary Next { get; set; }

        [DataMember]
        public ChannelLiveState LiveState { get; set; }
    }
}
