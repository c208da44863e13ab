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

internal sealed class SaveChannelsCommand : ServiceBase
{
  public SaveChannelsCommand(ISessionContext context)
    : base(context)
  {
  }

  public void SaveChannels(List<Channel> channels)
  {
    foreach (Channel channel in channels)
    {
      new SaveChannelCommand(GetContext()).SaveChannel(channel);
    }
  }
}
