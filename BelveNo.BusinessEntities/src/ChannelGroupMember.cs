using System;

namespace BelveNo.BusinessEntities
{
    public class ChannelGroupMember
    {
        public virtual Guid ChannelGroupMemberId { get; set; }
        public virtual Guid ChannelGroupId { get; set; }
        public virtual Guid ChannelId { get; set; }
        public virtual int Sequence { get; set; }
    }
}
