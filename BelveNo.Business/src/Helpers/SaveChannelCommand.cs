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

internal sealed class SaveChannelCommand : ServiceBase
{
  public SaveChannelCommand(ISessionContext context)
    : base(context)
  {
  }

  public Channel SaveChannel(Channel channel)
  {
    if (channel.ChannelId == Guid.Empty)
    {
      channel.ChannelId = Guid.NewGuid();
      GetSession().Save(channel);
      Guid groupId = new ChannelIdentifierFactory(GetContext()).CreateIdentifier(channel.ChannelType, null);
      new ChannelGroupAssigner(GetContext()).AddChannelToGroup(channel.ChannelId, groupId);
    }
    else
    {
      channel = GetSession().Merge(channel);
    }
    return channel;
  }
}
