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

internal sealed class ChannelProvider : ServiceBase
{
  public ChannelProvider(ISessionContext context)
    : base(context)
  {
  }

  public Guid EnsureChannel(ChannelType channelType, string displayName, string channelGroupName)
  {
    Channel channel = new ChannelByNameFinder(GetContext()).FindByDisplayName(channelType, displayName);
    if (channel == null)
    {
      channel = new Channel() { ChannelId = Guid.NewGuid(), ChannelType = channelType, DisplayName = displayName, VisibleInGuide = true };
      GetSession().Save(channel);
      Guid groupId = new ChannelIdentifierFactory(GetContext()).CreateIdentifier(channelType, channelGroupName);
      new ChannelGroupAssigner(GetContext()).AddChannelToGroup(channel.ChannelId, groupId);
    }
    return channel.ChannelId;
  }
}
