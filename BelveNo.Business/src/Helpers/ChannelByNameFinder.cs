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

internal sealed class ChannelByNameFinder : ServiceBase
{
  public ChannelByNameFinder(ISessionContext context)
    : base(context)
  {
  }

  public Channel FindByDisplayName(ChannelType channelType, string displayName)
  {
    return GetSession().CreateCriteria<Channel>()
      .Add(Restrictions.Eq("ChannelType", channelType))
      .Add(Restrictions.Eq("DisplayName", displayName))
      .SetMaxResults(1)
      .UniqueResult<Channel>();
  }
}
