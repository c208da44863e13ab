using System;
using System.Collections.Generic;
using BelveNo.Business.Common;
using BelveNo.BusinessEntities;
using BelveNo.DataContracts;

internal sealed class SaveProcessingCommandCommand : ServiceBase
{
  public SaveProcessingCommandCommand(ISessionContext context)
    : base(context)
  {
  }
}
