using System;
using System.Collections.Generic;
using BelveNo.DataContracts;

namespace BelveNo.BusinessEntities
{
    public class Recording
    {
        public virtual Guid RecordingId { get; set; }
        public virtual int Id { get; set; }
        public virtual Guid ScheduleId { get; set; }
        public virtual string RecordingFileName { get; set; }
        public virtual string Title { get; set; }
        public virtual string SubTitle { get; set; }
        public virtual string EpisodeNumberDisplay { get; set; }
        public virtual string ChannelDisplayName { get; set; }
        public virtual DateTime ProgramStartTime { get; set; }
        public virtual DateTime ProgramStopTime { get; set; }
        public virtual DateTime RecordingStartTime { get; set; }
        public virtual DateTime? RecordingStopTime { get; set; }
        public virtual DateTime RecordingStartTimeUtc { get; set; }
        public virtual DateTime? RecordingStopTimeUtc { get; set; }
        public virtual bool IsPartialRecording { get; set; }
        public virtual bool PendingDelete { get; set; }
        public virtual int? LastWatchedPosition { get; set; }
        public virtual Guid ChannelId { get; set; }
        public virtual ChannelType ChannelType { get; set; }
        public virtual string Category { get; set; }
        public virtual string ScheduleName { get; set; }
        public virtual KeepUntilMode KeepUntilMode { get; set; }
        public virtual int? KeepUntilValue { get; set; }
        public virtual int FullyWatchedCount { get; set; }
        public virtual DateTime? LastWatchedTime { get; set; }
    }
}
