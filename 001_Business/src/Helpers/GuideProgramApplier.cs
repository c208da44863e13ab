using System;
using System.Collections.Generic;
using BelveNo.Business.Common;
using BelveNo.BusinessEntities;
using BelveNo.DataContracts;

internal sealed class GuideProgramApplier : ServiceBase
{
  public GuideProgramApplier(ISessionContext context)
    : base(context)
  {
  }
}
