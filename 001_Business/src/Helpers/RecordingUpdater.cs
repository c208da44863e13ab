using System;
using System.Collections.Generic;
using BelveNo.Business.Common;
using BelveNo.BusinessEntities;
using BelveNo.DataContracts;

internal sealed class RecordingUpdater : ServiceBase
{
  public RecordingUpdater(ISessionContext context)
    : base(context)
  {
  }
}
