using System.Runtime.Serialization;

namespace BelveNo.StreamingServer.DataContracts
{
    [DataContract(Namespace = "http://www.belveno.com")]
    public class ActiveStreamInfo
    {
        [DataMember]
        public string RtspUrl { get; set; }

        [DataMember]
        public string FilePath { get; set; }
    }
}
