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

internal sealed class ChannelRepository : ServiceBase
{
  public ChannelRepository(ISessionContext context)
    : base(context)
  {
  }

  /// <summary>
  /// The channels of the given group.
  /// </summary>
  public List<Channel> GetFullChannelsForRecordingService(Guid channelGroupId, bool visibleOnly)
  {
    return new ChannelLister(GetContext()).GetChannelsInGroup(channelGroupId, visibleOnly);
  }
}
