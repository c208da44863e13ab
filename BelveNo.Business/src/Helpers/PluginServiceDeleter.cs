using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BelveNo.Business.Common;
using BelveNo.BusinessEntities;
using BelveNo.DataContracts;
using NHibernate;
using NHibernate.Criterion;

internal sealed class PluginServiceDeleter : ServiceBase
{
  public PluginServiceDeleter(ISessionContext context)
    : base(context)
  {
  }

  public void DeletePluginService(Guid pluginServiceId)
  {
    PluginService pluginService = GetSession().Get<PluginService>(pluginServiceId);
    if (pluginService != null)
    {
      GetSession().Delete(pluginService);
    }
  }
}
