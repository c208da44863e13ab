using System;
using System.Collections.Generic;
using BelveNo.Business.Common;
using BelveNo.BusinessEntities;
using BelveNo.DataContracts;

internal sealed class DayRecordingSummaryQuery : ServiceBase
{
  public DayRecordingSummaryQuery(ISessionContext context)
    : base(context)
  {
  }
}
