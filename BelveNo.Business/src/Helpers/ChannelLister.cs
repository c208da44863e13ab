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

internal sealed class ChannelLister : ServiceBase
{
  public ChannelLister(ISessionContext context)
    : base(context)
  {
  }

  public List<Channel> GetChannelsInGroup(Guid channelGroupId, bool visibleOnly)
  {
    // The two fixed groups of all channels hold every channel of their type, in or out of a named group.
    if (channelGroupId == BelveNo.DataContracts.ChannelGroup.AllTvChannelsGroupId || channelGroupId == BelveNo.DataContracts.ChannelGroup.AllRadioChannelsGroupId)
    {
      ICriteria all = GetSession().CreateCriteria<Channel>()
        .Add(Restrictions.Eq("ChannelType", channelGroupId == BelveNo.DataContracts.ChannelGroup.AllTvChannelsGroupId ? ChannelType.Television : ChannelType.Radio));
      if (visibleOnly)
      {
        all.Add(Restrictions.Eq("VisibleInGuide", true));
      }
      return all.AddOrder(Order.Asc("Sequence")).AddOrder(Order.Asc("DisplayName")).List<Channel>().ToList();
    }
    var members = GetSession().CreateCriteria<ChannelGroupMember>()
      .Add(Restrictions.Eq("ChannelGroupId", channelGroupId))
      .AddOrder(Order.Asc("Sequence"))
      .List<ChannelGroupMember>();
    var channels = new List<Channel>();
    foreach (var member in members)
    {
      Channel channel = GetSession().Get<Channel>(member.ChannelId);
      if (channel != null && (!visibleOnly || channel.VisibleInGuide))
      {
        channels.Add(channel);
      }
    }
    return channels;
  }
}
