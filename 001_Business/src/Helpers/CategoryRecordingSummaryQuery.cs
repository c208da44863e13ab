using System;
using System.Collections.Generic;
using BelveNo.Business.Common;
using BelveNo.BusinessEntities;
using BelveNo.DataContracts;

internal sealed class CategoryRecordingSummaryQuery : ServiceBase
{
  public CategoryRecordingSummaryQuery(ISessionContext context)
    : base(context)
  {
  }
}
