using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BelveNo.DataContracts
{
    [DataContract(Namespace = "http://www.belveno.com")]
    public class RecordingSummary
    {
        [DataMember]
        public Guid RecordingId { get; set; }

        [DataMember]
        public string RecordingFileName { get; set; }

        [DataMember]
        public string Title { get; set; }

        [DataMember]
        public string SubTitle { get; set; }

        [DataMember]
        public string ChannelDisplayName { get; set; }

        [DataMember]
        public DateTime ProgramStartTime { get; set; }

        [DataMember]
        public DateTime ProgramStopTime { get; set; }

        [DataMember]
        public DateTime RecordingStartTime { get; set; }

        [DataMember]
        public DateTime? RecordingStopTime { get; set; }
    }
}
