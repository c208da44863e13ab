using System;
using System.Collections.Generic;
using BelveNo.Business.Common;
using BelveNo.BusinessEntities;
using BelveNo.DataContracts;

internal sealed class ChannelIdentifierFactory : ServiceBase
{
  public ChannelIdentifierFactory(ISessionContext context)
    : base(context)
  {
  }
}
