using System;
using System.Collections.Generic;
using BelveNo.Business.Common;
using BelveNo.BusinessEntities;
using BelveNo.DataContracts;

internal sealed class PluginServiceDeleter : ServiceBase
{
  public PluginServiceDeleter(ISessionContext context)
    : base(context)
  {
  }
}
