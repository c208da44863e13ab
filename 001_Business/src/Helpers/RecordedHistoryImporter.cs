using System;
using System.Collections.Generic;
using BelveNo.Business.Common;
using BelveNo.BusinessEntities;
using BelveNo.DataContracts;

internal sealed class RecordedHistoryImporter : ServiceBase
{
  public RecordedHistoryImporter(ISessionContext context)
    : base(context)
  {
  }
}
