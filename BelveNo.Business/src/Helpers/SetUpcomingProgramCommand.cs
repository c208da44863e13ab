using System;
using System.Collections.Generic;
using System.Linq;
using BelveNo.Business.Common;
using BelveNo.BusinessEntities;
using BelveNo.DataContracts;
using NHibernate;
using NHibernate.Criterion;

internal sealed class SetUpcomingProgramCommand : ServiceBase
{
  public SetUpcomingProgramCommand(ISessionContext context)
    : base(context)
  {
  }

  public void Update(Guid upcomingProgramId, DateTime startTime, UpcomingProgramPriority? priority)
  {
    UpcomingProgramOverrides overrides = GetOverrides(upcomingProgramId, startTime);
    overrides.Priority = priority;
    Store(overrides);
  }

  public void Update(Guid upcomingProgramId, DateTime startTime, int? preRecordSeconds, bool setPreRecord, int? postRecordSeconds, bool setPostRecord)
  {
    UpcomingProgramOverrides overrides = GetOverrides(upcomingProgramId, startTime);
    if (setPreRecord)
    {
      overrides.PreRecordSeconds = preRecordSeconds;
    }
    if (setPostRecord)
    {
      overrides.PostRecordSeconds = postRecordSeconds;
    }
    Store(overrides);
  }

  private UpcomingProgramOverrides GetOverrides(Guid upcomingProgramId, DateTime startTime)
  {
    return GetSession().CreateCriteria<UpcomingProgramOverrides>()
      .Add(Restrictions.Eq("UpcomingProgramId", upcomingProgramId))
      .Add(Restrictions.Eq("StartTime", startTime))
      .UniqueResult<UpcomingProgramOverrides>()
      ?? new UpcomingProgramOverrides() { UpcomingProgramId = upcomingProgramId, StartTime = startTime };
  }

  private void Store(UpcomingProgramOverrides overrides)
  {
    GetSession().SaveOrUpdate(overrides);
    GetCacheProvider().Invalidate(Guid.Empty, true);
  }
}
