using System;
using System.Collections.Generic;
using BelveNo.Business.Common;
using BelveNo.BusinessEntities;
using BelveNo.DataContracts;

internal sealed class GuideProgramReader : ServiceBase
{
  public GuideProgramReader(ISessionContext context)
    : base(context)
  {
  }
}
