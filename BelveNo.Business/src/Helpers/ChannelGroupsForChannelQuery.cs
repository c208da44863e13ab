using System;
using System.Collections.Generic;
using System.Linq;
using BelveNo.Business.Common;
using BelveNo.BusinessEntities;
using BelveNo.DataContracts;
using NHibernate;
using NHibernate.Criterion;
using Channel = BelveNo.BusinessEntities.Channel;
using ChannelGroup = BelveNo.BusinessEntities.ChannelGroup;

internal sealed class ChannelGroupsForChannelQuery : ServiceBase
{
  public ChannelGroupsForChannelQuery(ISessionContext context)
    : base(context)
  {
  }

  public List<ChannelGroup> GetChannelGroups(Guid channelId, bool visibleOnly)
  {
    var groups = new List<ChannelGroup>();
    foreach (var member in GetSession().CreateCriteria<ChannelGroupMember>().Add(Restrictions.Eq("ChannelId", channelId)).List<ChannelGroupMember>())
    {
      ChannelGroup group = GetSession().Get<ChannelGroup>(member.ChannelGroupId);
      if (group != null && (!visibleOnly || group.VisibleInGuide))
      {
        groups.Add(group);
      }
    }
    return groups;
  }
}
