using System;
using System.Collections.Generic;
using System.Linq;
using BelveNo.Business.Common;
using BelveNo.BusinessEntities;
using BelveNo.DataContracts;
using NHibernate;
using NHibernate.Criterion;

internal sealed class SettingsReader : ServiceBase
{
  public SettingsReader(ISessionContext context)
    : base(context)
  {
  }

  public bool? GetBooleanValue(string module, string key, bool isGlobalSetting)
  {
    bool value;
    string text = new StringSettingReader(GetContext()).ReadStringSetting(module, key, isGlobalSetting);
    if (Boolean.TryParse(text, out value))
    {
      return value;
    }
    return null;
  }
}
