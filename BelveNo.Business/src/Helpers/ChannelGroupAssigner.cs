using System;
using System.Collections.Generic;
using System.Linq;
using BelveNo.Business.Common;
using BelveNo.BusinessEntities;
using BelveNo.DataContracts;
using NHibernate;
using NHibernate.Criterion;

internal sealed class ChannelGroupAssigner : ServiceBase
{
  public ChannelGroupAssigner(ISessionContext context)
    : base(context)
  {
  }

  public void AddChannelToGroup(Guid channelId, Guid channelGroupId)
  {
    int count = GetSession().CreateCriteria<ChannelGroupMember>()
      .Add(Restrictions.Eq("ChannelGroupId", channelGroupId))
      .SetProjection(Projections.RowCount()).UniqueResult<int>();
    GetSession().Save(new ChannelGroupMember() { ChannelGroupMemberId = Guid.NewGuid(), ChannelGroupId = channelGroupId, ChannelId = channelId, Sequence = count });
  }
}
