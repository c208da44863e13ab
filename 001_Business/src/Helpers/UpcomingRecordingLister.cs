using System;
using System.Collections.Generic;
using BelveNo.Business.Common;
using BelveNo.BusinessEntities;
using BelveNo.DataContracts;

internal sealed class UpcomingRecordingLister : ServiceBase
{
  public UpcomingRecordingLister(ISessionContext context)
    : base(context)
  {
  }
}
