using System;
using System.Collections.Generic;
using BelveNo.Business.Common;
using BelveNo.BusinessEntities;
using BelveNo.DataContracts;

internal sealed class KeepUntilRecordingSummaryQuery : ServiceBase
{
  public KeepUntilRecordingSummaryQuery(ISessionContext context)
    : base(context)
  {
  }
}
