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

internal sealed class SaveChannelGroupCommand : ServiceBase
{
  public SaveChannelGroupCommand(ISessionContext context)
    : base(context)
  {
  }

  public ChannelGroup SaveChannelGroup(ChannelGroup channelGroup)
  {
    if (channelGroup.ChannelGroupId == Guid.Empty)
    {
      channelGroup.ChannelGroupId = Guid.NewGuid();
      GetSession().Save(channelGroup);
      return channelGroup;
    }
    return GetSession().Merge(channelGroup);
  }
}
