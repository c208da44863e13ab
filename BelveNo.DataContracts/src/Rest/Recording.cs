using System;
using System.Runtime.Serialization;

namespace BelveNo.DataContracts.Rest
{
    /// <summary>
    /// The REST form of BelveNo.DataContracts.Recording.
    /// </summary>
    [DataContract]
    public class Recording
    {
        [DataMember]
        public Guid RecordingId { get; set; }

        [DataMember]
        public Guid ScheduleId { get; set; }

        [DataMember]
        public string RecordingFileName { get; set; }

        [DataMember]
        public string Title { get; set; }

        [DataMember]
        public string SubTitle { get; set; }

        [DataMember]
        public string EpisodeNumberDisplay { get; set; }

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

        [DataMember]
        public bool IsPartialRecording { get; set; }
    }
}
