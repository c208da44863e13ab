using System;
using System.Collections.Generic;
using BelveNo.Business.Common;
using BelveNo.BusinessEntities;
using BelveNo.DataContracts;

internal sealed class RecordingCreator : ServiceBase
{
  public RecordingCreator(ISessionContext context)
    : base(context)
  {
  }
}
