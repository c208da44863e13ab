using System;
using System.Collections.Generic;
using BelveNo.Business.Common;
using BelveNo.BusinessEntities;
using BelveNo.DataContracts;

internal sealed class SaveScheduleCommand : ServiceBase
{
  public SaveScheduleCommand(ISessionContext context)
    : base(context)
  {
  }
}
