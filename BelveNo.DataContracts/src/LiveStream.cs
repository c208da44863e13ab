using System;
using System.Runtime.Serialization;

namespace BelveNo.DataContracts
{
    [DataContract(Namespace = "http://www.belveno.com")]
    public class LiveStream
    {
        public LiveStream(Channel channel, string rtspUrl)
        {
            this.Channel = channel;
            this.RtspUrl = rtspUrl;
        }

        [DataMember]
        public Guid RecorderTunerId { get; set; }

        [DataMember]
        public string CardId { get; set; }

        [DataMember]
        public Channel Channel { get; set; }

        [DataMember]
        public string RtspUrl { get; set; }

        [DataMember]
        public DateTime StreamLastAliveTimeUtc { get; set; }

        [DataMember]
        public string TimeshiftFile { get; set; }
    }
}
