using System;
using System.Collections.Generic;
using BelveNo.Business.Common;
using BelveNo.BusinessEntities;
using BelveNo.DataContracts;

internal sealed class ProcessingCommandQuery : ServiceBase
{
  public ProcessingCommandQuery(ISessionContext context)
    : base(context)
  {
  }
}
