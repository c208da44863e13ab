using System;
using System.Collections.Generic;
using BelveNo.Business.Common;
using BelveNo.BusinessEntities;
using BelveNo.DataContracts;

internal sealed class DeleteScheduleCommand : ServiceBase
{
  public DeleteScheduleCommand(ISessionContext context)
    : base(context)
  {
  }
}
