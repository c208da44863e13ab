using System;
using System.Runtime.Serialization;

namespace BelveNo.DataContracts.Rest
{
    /// <summary>
    /// The REST form of BelveNo.DataContracts.Channel.
    /// </summary>
    [DataContract]
    public class Channel
    {
        [DataMember]
        public Guid ChannelId { get; set; }

        [DataMember]
        public ChannelType ChannelType { get; set; }

        [DataMember]
        public string DisplayName { get; set; }

        [DataMember]
        public Guid? GuideChannelId { get; set; }
    }
}
