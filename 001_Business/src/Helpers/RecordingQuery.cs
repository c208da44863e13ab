using System;
using System.Collections.Generic;
using BelveNo.Business.Common;
using BelveNo.BusinessEntities;
using BelveNo.DataContracts;

internal sealed class RecordingQuery : ServiceBase
{
  public RecordingQuery(ISessionContext context)
    : base(context)
  {
  }
}
