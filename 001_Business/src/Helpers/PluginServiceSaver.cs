using System;
using System.Collections.Generic;
using BelveNo.Business.Common;
using BelveNo.BusinessEntities;
using BelveNo.DataContracts;

internal sealed class PluginServiceSaver : ServiceBase
{
  public PluginServiceSaver(ISessionContext context)
    : base(context)
  {
  }
}
