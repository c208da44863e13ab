using System;
using System.Runtime.Serialization;

namespace BelveNo.DataContracts.Rest
{
    /// <summary>
    /// The REST form of BelveNo.DataContracts.LiveStream.
    /// </summary>
    [DataContract]
    public class LiveStream
    {
        [DataMember]
        public Guid RecorderTunerId { get; set; }

        [DataMember]
        public string CardId { get; set; }

        [DataMember]
        public Channel Channel { get; set; }

        [DataMember]
        public string RtspUrl { get; set; }

        [DataMember]
        public string TimeshiftFile { get; set; }

        [DataMember]
        public DateTime StreamLastAliveTime { get; set; }
    }
}
