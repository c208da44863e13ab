using System;
using System.Runtime.Serialization;

namespace BelveNo.DataContracts
{
    [DataContract(Namespace = "http://www.belveno.com")]
    public class GuideChannel
    {
        [DataMember]
        public Guid GuideChannelId { get; set; }

        [DataMember]
        public string XmlTvId { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public ChannelType ChannelType { get; set; }
    }
}
