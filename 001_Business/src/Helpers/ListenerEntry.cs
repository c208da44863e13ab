using System;
using System.Collections.Generic;
using BelveNo.Business.Common;
using BelveNo.BusinessEntities;
using BelveNo.DataContracts;

internal sealed class ListenerEntry : ServiceBase
{
  public ListenerEntry(ISessionContext context)
    : base(context)
  {
  }
}
