using System;
using System.Collections.Generic;
using BelveNo.Business.Common;
using BelveNo.BusinessEntities;
using BelveNo.DataContracts;

internal sealed class ScheduleBll : ServiceBase
{
  public ScheduleBll(ISessionContext context)
    : base(context)
  {
  }
}
