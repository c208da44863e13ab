using System;
using System.Collections.Generic;
using BelveNo.Business.Common;
using BelveNo.BusinessEntities;
using BelveNo.DataContracts;

internal sealed class KeepUntilWriter : ServiceBase
{
  public KeepUntilWriter(ISessionContext context)
    : base(context)
  {
  }
}
