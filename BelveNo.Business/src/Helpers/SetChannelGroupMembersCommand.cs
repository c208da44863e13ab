using System;
using System.Collections.Generic;
using System.Linq;
using BelveNo.Business.Common;
using BelveNo.BusinessEntities;
using BelveNo.DataContracts;
using NHibernate;
using NHibernate.Criterion;

internal sealed class SetChannelGroupMembersCommand : ServiceBase
{
  public SetChannelGroupMembersCommand(ISessionContext context)
    : base(context)
  {
  }

  public void SetMembers(Guid channelGroupId, Guid[] channelIds)
  {
    foreach (var member in GetSession().CreateCriteria<ChannelGroupMember>().Add(Restrictions.Eq("ChannelGroupId", channelGroupId)).List<ChannelGroupMember>())
    {
      GetSession().Delete(member);
    }
    for (int i = 0; i < channelIds.Length; i++)
    {
      GetSession().Save(new ChannelGroupMember() { ChannelGroupMemberId = Guid.NewGuid(), ChannelGroupId = channelGroupId, ChannelId = channelIds[i], Sequence = i });
    }
  }
}
