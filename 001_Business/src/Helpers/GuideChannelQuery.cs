using System;
using System.Collections.Generic;
using BelveNo.Business.Common;
using BelveNo.BusinessEntities;
using BelveNo.DataContracts;

internal sealed class GuideChannelQuery : ServiceBase
{
  public GuideChannelQuery(ISessionContext context)
    : base(context)
  {
  }
}
