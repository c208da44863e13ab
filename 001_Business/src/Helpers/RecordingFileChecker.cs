using System;
using System.Collections.Generic;
using BelveNo.Business.Common;
using BelveNo.BusinessEntities;
using BelveNo.DataContracts;

internal sealed class RecordingFileChecker : ServiceBase
{
  public RecordingFileChecker(ISessionContext context)
    : base(context)
  {
  }
}
