using System;
using System.Collections.Generic;
using BelveNo.Business.Common;
using BelveNo.BusinessEntities;
using BelveNo.DataContracts;

internal sealed class ChannelLister : ServiceBase
{
  public ChannelLister(ISessionContext context)
    : base(context)
  {
  }
}
