using System;
using System.Collections.Generic;
using System.Linq;
using BelveNo.Business.Common;
using BelveNo.BusinessEntities;
using BelveNo.DataContracts;
using NHibernate;
using NHibernate.Criterion;

internal sealed class ChannelGroupMembersQuery : ServiceBase
{
  public ChannelGroupMembersQuery(ISessionContext context)
    : base(context)
  {
  }

  public Guid[] GetMembers(Guid channelGroupId)
  {
    return GetSession().CreateCriteria<ChannelGroupMember>()
      .Add(Restrictions.Eq("ChannelGroupId", channelGroupId))
      .AddOrder(Order.Asc("Sequence"))
      .List<ChannelGroupMember>().Select(m => m.ChannelId).ToArray();
  }
}
