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

internal sealed class GuideChannelQuery : ServiceBase
{
  public GuideChannelQuery(ISessionContext context)
    : base(context)
  {
  }

  public List<Channel> GetChannelsForGuideChannel(Guid guideChannelId)
  {
    return GetSession().CreateCriteria<Channel>()
      .Add(Restrictions.Eq("GuideChannelId", guideChannelId))
      .AddOrder(Order.Asc("Sequence"))
      .List<Channel>() as List<Channel>;
  }

  /// <summary>
  /// The channels of the guide channel that belong to at least one channel group.
  /// </summary>
  public List<Channel> GetSchedulableChannelsForGuideChannel(Guid guideChannelId)
  {
    return GetChannelsForGuideChannel(guideChannelId).FindAll(c => GetSession().CreateCriteria<ChannelGroupMember>()
      .Add(Restrictions.Eq("ChannelId", c.ChannelId)).SetMaxResults(1).List<ChannelGroupMember>().Count > 0);
  }
}
