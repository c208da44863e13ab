using System;
using System.Collections.Generic;
using BelveNo.Business.Common;
using BelveNo.BusinessEntities;
using BelveNo.DataContracts;

internal sealed class ScheduleSummariesQuery : ServiceBase
{
  public ScheduleSummariesQuery(ISessionContext context)
    : base(context)
  {
  }
}
