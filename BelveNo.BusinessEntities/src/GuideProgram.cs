using System;
using System.Collections.Generic;
using BelveNo.DataContracts;

namespace BelveNo.BusinessEntities
{
    public class GuideProgram
    {
        public virtual Guid GuideProgramId { get; set; }
        public virtual Guid GuideChannelId { get; set; }
        public virtual string Title { get; set; }
        public virtual string SubTitle { get; set; }
        public virtual string Description { get; set; }
        public virtual string Category { get; set; }
        public virtual string Rating { get; set; }
        public virtual string EpisodeNumberDisplay { get; set; }
        public virtual DateTime StartTime { get; set; }
        public virtual DateTime StopTime { get; set; }
        public virtual DateTime StartTimeUtc { get; set; }
        public virtual DateTime StopTimeUtc { get; set; }
        public virtual bool IsGeneric { get; set; }
        public virtual ICollection<WordFragment> WordFragments { get; set; }
    }
}
