using System;
using System.Collections.Generic;
using BelveNo.DataContracts;

namespace BelveNo.BusinessEntities
{
    public class Schedule
    {
        public virtual Guid ScheduleId { get; set; }
        public virtual ChannelType ChannelType { get; set; }
        public virtual ScheduleType ScheduleType { get; set; }
        public virtual ScheduleRules Rules { get; set; }
        public virtual int? PreRecordSeconds { get; set; }
        public virtual int? PostRecordSeconds { get; set; }
        public virtual KeepUntilMode KeepUntilMode { get; set; }
        public virtual int? KeepUntilValue { get; set; }
        public virtual DateTime LastModifiedTime { get; set; }
        public virtual bool IsOneTime { get; set; }
        public virtual ICollection<ScheduleProcessingCommand> ProcessingCommands { get; set; }
        public virtual string Name { get; set; }
        public virtual bool IsActive { get; set; }
        public virtual SchedulePriority SchedulePriority { get; set; }
    }
}
