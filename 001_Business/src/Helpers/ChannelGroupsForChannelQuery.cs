using System;
using System.Collections.Generic;
using BelveNo.Business.Common;
using BelveNo.BusinessEntities;
using BelveNo.DataContracts;

internal sealed class ChannelGroupsForChannelQuery : ServiceBase
{
  public ChannelGroupsForChannelQuery(ISessionContext context)
    : base(context)
  {
  }
}
