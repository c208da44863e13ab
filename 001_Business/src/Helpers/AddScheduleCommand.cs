using System;
using System.Collections.Generic;
using BelveNo.Business.Common;
using BelveNo.BusinessEntities;
using BelveNo.DataContracts;

internal sealed class AddScheduleCommand : ServiceBase
{
  public AddScheduleCommand(ISessionContext context)
    : base(context)
  {
  }
}
