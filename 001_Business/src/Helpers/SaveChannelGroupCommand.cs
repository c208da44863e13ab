using System;
using System.Collections.Generic;
using BelveNo.Business.Common;
using BelveNo.BusinessEntities;
using BelveNo.DataContracts;

internal sealed class SaveChannelGroupCommand : ServiceBase
{
  public SaveChannelGroupCommand(ISessionContext context)
    : base(context)
  {
  }
}
