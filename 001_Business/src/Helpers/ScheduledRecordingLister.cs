using System;
using System.Collections.Generic;
using BelveNo.Business.Common;
using BelveNo.BusinessEntities;
using BelveNo.DataContracts;

internal sealed class ScheduledRecordingLister : ServiceBase
{
  public ScheduledRecordingLister(ISessionContext context)
    : base(context)
  {
  }
}
