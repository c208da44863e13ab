using System;
using System.Collections.Generic;
using BelveNo.Business.Common;
using BelveNo.BusinessEntities;
using BelveNo.DataContracts;

internal sealed class GuideRepository : ServiceBase
{
  public GuideRepository(ISessionContext context)
    : base(context)
  {
  }
}
