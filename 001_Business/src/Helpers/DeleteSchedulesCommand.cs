using System;
using System.Collections.Generic;
using BelveNo.Business.Common;
using BelveNo.BusinessEntities;
using BelveNo.DataContracts;

internal sealed class DeleteSchedulesCommand : ServiceBase
{
  public DeleteSchedulesCommand(ISessionContext context)
    : base(context)
  {
  }
}
