using System;
using System.Collections.Generic;
using BelveNo.DataContracts;

namespace BelveNo.BusinessEntities
{
    public class GuideChannel
    {
        public virtual Guid GuideChannelId { get; set; }
        public virtual string XmlTvId { get; set; }
        public virtual string Name { get; set; }
        public virtual ChannelType ChannelType { get; set; }
        public virtual int SortOrder { get; set; }
    }
}
