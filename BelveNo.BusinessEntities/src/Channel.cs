using System;
using System.Collections.Generic;
using BelveNo.DataContracts;

namespace BelveNo.BusinessEntities
{
    public class Channel
    {
        public virtual Guid ChannelId { get; set; }
        public virtual Guid? GuideChannelId { get; set; }
        public virtual ChannelType ChannelType { get; set; }
        public virtual string DisplayName { get; set; }
        public virtual bool VisibleInGuide { get; set; }
        public virtual int Sequence { get; set; }
        public virtual int? DefaultPreRecordSeconds { get; set; }
        public virtual int? DefaultPostRecordSeconds { get; set; }
        public virtual byte[] LogoImage { get; set; }
        public virtual DateTime LogoModifiedTime { get; set; }
    }
}
