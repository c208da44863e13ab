using System;
using System.Collections.Generic;
using BelveNo.Business.Common;
using BelveNo.BusinessEntities;
using BelveNo.DataContracts;

internal sealed class PluginServiceLister : ServiceBase
{
  public PluginServiceLister(ISessionContext context)
    : base(context)
  {
  }
}
