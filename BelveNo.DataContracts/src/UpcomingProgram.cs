using System;
using System.Runtime.Serialization;

namespace BelveNo.DataContracts
{
    [DataContract(Namespace = "http://www.belveno.com")]
    public class UpcomingProgram
    {
        [DataMember]
        public Guid UpcomingProgramId { get; set; }

        [DataMember]
        public Guid ScheduleId { get; set; }

        [DataMember]
        public int ScheduleIntId { get; set; }

        [DataMember]
        public Guid? GuideProgramId { get; set; }

        [DataMember]
        public int? GuideProgramIntId { get; set; }

        [DataMember]
        public Channel Channel { get; set; }

        [DataMember]
        public string Title { get; set; }

        [DataMember]
        public string SubTitle { get; set; }

        [DataMember]
        public string EpisodeNumberDisplay { get; set; }

        [DataMember]
        public string DescriptionChecksum { get; set; }

        [DataMember]
        public DateTime StartTime { get; set; }

        [DataMember]
        public DateTime StopTime { get; set; }

        [DataMember]
        public DateTime StartTimeUtc { get; set; }

        [DataMember]
        public DateTime StopTimeUtc { get; set; }

        [DataMember]
        public DateTime ActualStartTimeUtc { get; set; }

        [DataMember]
        public DateTime ActualStopTimeUtc { get; set; }

        [DataMember]
        public int PreRecordSeconds { get; set; }

        [DataMember]
        public int PostRecordSeconds { get; set; }

        [DataMember]
        public bool IsCancelled { get; set; }

        [DataMember]
        public UpcomingCancellationReason CancellationReason { get; set; }

        [DataMember]
        public Guid? AlreadyQueuedProgramId { get; set; }

        [DataMember]
        public bool IsPartOfSeries { get; set; }

        [DataMember]
        public UpcomingProgramPriority Priority { get; set; }

        public string CreateProgramTitle()
        {
            return GuideProgram.CreateProgramTitle(this.Title, this.SubTitle, this.EpisodeNumberDisplay);
        }

        /// <summary>
        /// The sub-title and episode number, without the title; empty when neither is known.
        /// </summary>
        public string CreateEpisodeTitle()
        {
            return GuideProgram.CreateProgramTitle(this.SubTitle, null, this.EpisodeNumberDisplay);
        }
    }
}
