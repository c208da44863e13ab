using System;
using System.Collections.Generic;
using BelveNo.Business.Common;
using BelveNo.BusinessEntities;
using BelveNo.DataContracts;

internal sealed class RecordedHistoryRemover : ServiceBase
{
  public RecordedHistoryRemover(ISessionContext context)
    : base(context)
  {
  }
}
