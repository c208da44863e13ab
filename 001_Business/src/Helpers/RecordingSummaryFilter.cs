using System;
using System.Collections.Generic;
using BelveNo.Business.Common;
using BelveNo.BusinessEntities;
using BelveNo.DataContracts;

internal sealed class RecordingSummaryFilter : ServiceBase
{
  public RecordingSummaryFilter(ISessionContext context)
    : base(context)
  {
  }
}
