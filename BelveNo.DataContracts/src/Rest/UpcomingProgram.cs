using System;
using System.Runtime.Serialization;

namespace BelveNo.DataContracts.Rest
{
    /// <summary>
    /// The REST form of BelveNo.DataContracts.UpcomingProgram.
    /// </summary>
    [DataContract]
    public class UpcomingProgram
    {
        [DataMember]
        public Guid UpcomingProgramId { get; set; }

        [DataMember]
        public Guid ScheduleId { get; set; }

        [DataMember]
        public Guid? GuideProgramId { get; set; }

        [DataMember]
        public Channel Channel { get; set; }

        [DataMember]
        public string Title { get; set; }

        [DataMember]
        public string SubTitle { get; set; }

        [DataMember]
        public string EpisodeNumberDisplay { get; set; }

        [DataMember]
        public DateTime StartTime { get; set; }

        [DataMember]
        public DateTime StopTime { get; set; }

        [DataMember]
        public int PreRecordSeconds { get; set; }

        [DataMember]
        public int PostRecordSeconds { get; set; }

        [DataMember]
        public bool IsCancelled { get; set; }
    }
}
