using System;
using System.Collections.Generic;
using BelveNo.Business.Common;
using BelveNo.BusinessEntities;
using BelveNo.DataContracts;

internal sealed class LastWatchedPositionWriter : ServiceBase
{
  public LastWatchedPositionWriter(ISessionContext context)
    : base(context)
  {
  }
}
