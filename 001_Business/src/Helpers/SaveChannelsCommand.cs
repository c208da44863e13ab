using System;
using System.Collections.Generic;
using BelveNo.Business.Common;
using BelveNo.BusinessEntities;
using BelveNo.DataContracts;

internal sealed class SaveChannelsCommand : ServiceBase
{
  public SaveChannelsCommand(ISessionContext context)
    : base(context)
  {
  }
}
