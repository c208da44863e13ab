using System;
using System.Collections.Generic;
using BelveNo.Business.Common;
using BelveNo.BusinessEntities;
using BelveNo.DataContracts;

internal sealed class ConfigurationReader : ServiceBase
{
  public ConfigurationReader(ISessionContext context)
    : base(context)
  {
  }
}
