using System;
using System.Collections.Generic;
using BelveNo.Business.Common;
using BelveNo.BusinessEntities;
using BelveNo.DataContracts;

internal sealed class SimpleGuideProgramFinder : ServiceBase
{
  public SimpleGuideProgramFinder(ISessionContext context)
    : base(context)
  {
  }
}
