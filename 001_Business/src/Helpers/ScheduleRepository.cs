using System;
using System.Collections.Generic;
using BelveNo.Business.Common;
using BelveNo.BusinessEntities;
using BelveNo.DataContracts;

internal sealed class ScheduleRepository : ServiceBase
{
  public ScheduleRepository(ISessionContext context)
    : base(context)
  {
  }
}
