using System;
using System.Runtime.Serialization;

namespace BelveNo.DataContracts
{
    [DataContract(Namespace = "http://www.belveno.com")]
    public class ChannelGroup
    {
        /// <summary>
        /// The groups that hold every television or radio channel have these fixed ids.
        /// </summary>
        public static readonly Guid AllTvChannelsGroupId = new Guid("00000000-0000-0000-0000-000000000001");
        public static readonly Guid AllRadioChannelsGroupId = new Guid("00000000-0000-0000-0000-000000000002");

        [DataMember]
        public Guid ChannelGroupId { get; set; }

        [DataMember]
        public ChannelType ChannelType { get; set; }

        [DataMember]
        public string GroupName { get; set; }

        [DataMember]
        public bool VisibleInGuide { get; set; }
    }
}
