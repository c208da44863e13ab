using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BelveNo.DataContracts
{
    [DataContract(Namespace = "http://www.belveno.com")]
    public class RecordingGroup
    {
        [DataMember]
        public RecordingGroupMode RecordingGroupMode { get; set; }

        [DataMember]
        public ChannelType ChannelType { get; set; }

        [DataMember]
        public Guid ScheduleId { get; set; }

        [DataMember]
        public string ScheduleName { get; set; }

        [DataMember]
        public SchedulePriority SchedulePriority { get; set; }

        [DataMember]
        public Guid ChannelId { get; set; }

        [DataMember]
        public string ChannelDisplayName { get; set; }

        [DataMember]
        public string ProgramTitle { get; set; }

        [DataMember]
        public string Category { get; set; }

        [DataMember]
        public DateTime LatestProgramStartTime { get; set; }

        [DataMember]
        public int RecordingsCount { get; set; }

        [DataMember]
        public bool IsRecording { get; set; }
    }
}
