using System;
using System.Runtime.Serialization;

namespace BelveNo.DataContracts
{
    [DataContract(Namespace = "http://www.belveno.com")]
    public class Channel
    {
        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public Guid ChannelId { get; set; }

        [DataMember]
        public ChannelType ChannelType { get; set; }

        [DataMember]
        public string DisplayName { get; set; }

        /// <summary>
        /// Null while the channel is not attached to a guide channel.
        /// </summary>
        [DataMember]
        public Guid? GuideChannelId { get; set; }

        [DataMember]
        public int? LogicalChannelNumber { get; set; }
    }
}
