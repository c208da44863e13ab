using System;
using System.Collections.Generic;
using System.Linq;
using BelveNo.Business.Common;
using BelveNo.BusinessEntities;
using BelveNo.DataContracts;
using NHibernate;
using NHibernate.Criterion;
using Configuration = BelveNo.BusinessEntities.Configuration;

internal sealed class ConfigurationReader : ServiceBase
{
  public ConfigurationReader(ISessionContext context)
    : base(context)
  {
  }

  public Configuration GetConfiguration(string module, string key)
  {
    return GetSession().CreateCriteria<Configuration>()
      .Add(Restrictions.Eq("Module", module))
      .Add(Restrictions.Eq("ConfigKey", key))
      .UniqueResult<Configuration>();
  }
}
