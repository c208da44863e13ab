using System;
using System.Runtime.Serialization;

namespace BelveNo.DataContracts
{
    [DataContract(Namespace = "http://www.belveno.com")]
    public class CardChannelAllocation
    {
        [DataMember]
        public Guid RecorderTunerId { get; set; }

        [DataMember]
        public string CardId { get; set; }

        [DataMember]
        public Guid ChannelId { get; set; }

        [DataMember]
        public string ChannelName { get; set; }

        [DataMember]
        public ChannelType ChannelType { get; set; }
    }
}
