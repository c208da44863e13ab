using System;
using System.Collections.Generic;
using BelveNo.Business.Common;
using BelveNo.BusinessEntities;
using BelveNo.DataContracts;

internal sealed class SetUpcomingProgramCommand : ServiceBase
{
  public SetUpcomingProgramCommand(ISessionContext context)
    : base(context)
  {
  }
}
