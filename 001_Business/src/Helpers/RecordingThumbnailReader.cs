using System;
using System.Collections.Generic;
using BelveNo.Business.Common;
using BelveNo.BusinessEntities;
using BelveNo.DataContracts;

internal sealed class RecordingThumbnailReader : ServiceBase
{
  public RecordingThumbnailReader(ISessionContext context)
    : base(context)
  {
  }
}
