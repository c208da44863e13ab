using System;
using System.Collections.Generic;
using BelveNo.Business.Common;
using BelveNo.BusinessEntities;
using BelveNo.DataContracts;

internal sealed class ChannelProvider : ServiceBase
{
  public ChannelProvider(ISessionContext context)
    : base(context)
  {
  }
}
