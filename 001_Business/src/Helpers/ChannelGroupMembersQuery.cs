using System;
using System.Collections.Generic;
using BelveNo.Business.Common;
using BelveNo.BusinessEntities;
using BelveNo.DataContracts;

internal sealed class ChannelGroupMembersQuery : ServiceBase
{
  public ChannelGroupMembersQuery(ISessionContext context)
    : base(context)
  {
  }
}
