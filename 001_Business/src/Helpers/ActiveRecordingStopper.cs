using System;
using System.Collections.Generic;
using BelveNo.Business.Common;
using BelveNo.BusinessEntities;
using BelveNo.DataContracts;

internal sealed class ActiveRecordingStopper : ServiceBase
{
  public ActiveRecordingStopper(ISessionContext context)
    : base(context)
  {
  }
}
