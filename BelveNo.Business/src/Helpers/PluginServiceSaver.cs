using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BelveNo.Business.Common;
using BelveNo.BusinessEntities;
using BelveNo.DataContracts;
using NHibernate;
using NHibernate.Criterion;

internal sealed class PluginServiceSaver : ServiceBase
{
  public PluginServiceSaver(ISessionContext context)
    : base(context)
  {
  }

  public PluginService SavePluginService(PluginService pluginService)
  {
    if (pluginService.PluginServiceId == Guid.Empty)
    {
      pluginService.PluginServiceId = Guid.NewGuid();
      GetSession().Save(pluginService);
      return pluginService;
    }
    return GetSession().Merge(pluginService);
  }
}
