using System;
using System.Collections.Generic;
using BelveNo.Business.Common;
using BelveNo.BusinessEntities;
using BelveNo.DataContracts;

internal sealed class RecordingDeleter2 : ServiceBase
{
  public RecordingDeleter2(ISessionContext context)
    : base(context)
  {
  }
}
