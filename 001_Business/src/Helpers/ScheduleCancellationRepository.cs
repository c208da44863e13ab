using System;
using System.Collections.Generic;
using BelveNo.Business.Common;
using BelveNo.BusinessEntities;
using BelveNo.DataContracts;

internal sealed class ScheduleCancellationRepository : ServiceBase
{
  public ScheduleCancellationRepository(ISessionContext context)
    : base(context)
  {
  }
}
