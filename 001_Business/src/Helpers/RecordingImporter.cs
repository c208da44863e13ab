using System;
using System.Collections.Generic;
using BelveNo.Business.Common;
using BelveNo.BusinessEntities;
using BelveNo.DataContracts;

internal sealed class RecordingImporter : ServiceBase
{
  public RecordingImporter(ISessionContext context)
    : base(context)
  {
  }
}
