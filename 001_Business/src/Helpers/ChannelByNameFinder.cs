using System;
using System.Collections.Generic;
using BelveNo.Business.Common;
using BelveNo.BusinessEntities;
using BelveNo.DataContracts;

internal sealed class ChannelByNameFinder : ServiceBase
{
  public ChannelByNameFinder(ISessionContext context)
    : base(context)
  {
  }
}
