using System;
using System.Collections.Generic;
using BelveNo.Business.Common;
using BelveNo.BusinessEntities;
using BelveNo.DataContracts;

internal sealed class LastWatchedWriter : ServiceBase
{
  public LastWatchedWriter(ISessionContext context)
    : base(context)
  {
  }
}
