using System;
using System.Collections.Generic;
using BelveNo.DataContracts;

namespace BelveNo.BusinessEntities
{
    public class ChannelGroup
    {
        public virtual Guid ChannelGroupId { get; set; }
        public virtual string GroupName { get; set; }
        public virtual ChannelType ChannelType { get; set; }
        public virtual bool VisibleInGuide { get; set; }
        public virtual int Sequence { get; set; }
    }
}
