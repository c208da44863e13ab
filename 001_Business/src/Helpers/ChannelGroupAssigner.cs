using System;
using System.Collections.Generic;
using BelveNo.Business.Common;
using BelveNo.BusinessEntities;
using BelveNo.DataContracts;

internal sealed class ChannelGroupAssigner : ServiceBase
{
  public ChannelGroupAssigner(ISessionContext context)
    : base(context)
  {
  }
}
