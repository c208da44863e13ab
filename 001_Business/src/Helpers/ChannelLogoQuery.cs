using System;
using System.Collections.Generic;
using BelveNo.Business.Common;
using BelveNo.BusinessEntities;
using BelveNo.DataContracts;

internal sealed class ChannelLogoQuery : ServiceBase
{
  public ChannelLogoQuery(ISessionContext context)
    : base(context)
  {
  }
}
