using System;
using System.Collections.Generic;
using BelveNo.Business.Common;
using BelveNo.BusinessEntities;
using BelveNo.DataContracts;

internal sealed class ChannelRepository : ServiceBase
{
  public ChannelRepository(ISessionContext context)
    : base(context)
  {
  }
}
