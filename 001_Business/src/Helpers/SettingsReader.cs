using System;
using System.Collections.Generic;
using BelveNo.Business.Common;
using BelveNo.BusinessEntities;
using BelveNo.DataContracts;

internal sealed class SettingsReader : ServiceBase
{
  public SettingsReader(ISessionContext context)
    : base(context)
  {
  }
}
