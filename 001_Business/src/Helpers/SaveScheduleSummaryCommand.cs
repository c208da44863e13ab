using System;
using System.Collections.Generic;
using BelveNo.Business.Common;
using BelveNo.BusinessEntities;
using BelveNo.DataContracts;

internal sealed class SaveScheduleSummaryCommand : ServiceBase
{
  public SaveScheduleSummaryCommand(ISessionContext context)
    : base(context)
  {
  }
}
