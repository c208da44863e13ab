using System;
using System.Collections.Generic;
using BelveNo.Business.Common;
using BelveNo.BusinessEntities;
using BelveNo.DataContracts;

internal sealed class FullyWatchedCountWriter : ServiceBase
{
  public FullyWatchedCountWriter(ISessionContext context)
    : base(context)
  {
  }
}
