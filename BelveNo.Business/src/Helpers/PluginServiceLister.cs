using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BelveNo.Business.Common;
using BelveNo.BusinessEntities;
using BelveNo.DataContracts;
using NHibernate;
using NHibernate.Criterion;

internal sealed class PluginServiceLister : ServiceBase
{
  public PluginServiceLister(ISessionContext context)
    : base(context)
  {
  }

  public List<PluginService> GetAllPluginServices(bool activeOnly)
  {
    ICriteria criteria = GetSession().CreateCriteria<PluginService>();
    if (activeOnly)
    {
      criteria.Add(Restrictions.Eq("IsActive", true));
    }
    return criteria.AddOrder(Order.Asc("Name")).List<PluginService>() as List<PluginService>;
  }
}
