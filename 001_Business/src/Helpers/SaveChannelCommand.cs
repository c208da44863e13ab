using System;
using System.Collections.Generic;
using BelveNo.Business.Common;
using BelveNo.BusinessEntities;
using BelveNo.DataContracts;

internal sealed class SaveChannelCommand : ServiceBase
{
  public SaveChannelCommand(ISessionContext context)
    : base(context)
  {
  }
}
