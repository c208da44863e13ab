using System;
using System.Collections.Generic;
using System.Linq;
using BelveNo.Business.Common;
using BelveNo.BusinessEntities;
using BelveNo.DataContracts;
using NHibernate;
using NHibernate.Criterion;

internal sealed class ScheduleCancellationRepository : ServiceBase
{
  public ScheduleCancellationRepository(ISessionContext context)
    : base(context)
  {
  }

  public void Save(Guid scheduleId, Guid? guideProgramId, Guid channelId, DateTime startTime)
  {
    if (Find(scheduleId, guideProgramId, channelId, startTime) == null)
    {
      GetSession().Save(new ScheduleCancellation() { ScheduleId = scheduleId, GuideProgramId = guideProgramId, ChannelId = channelId, StartTime = startTime });
    }
  }

  public void UncancelSchedule(Guid scheduleId, Guid? guideProgramId, Guid channelId, DateTime startTime)
  {
    ScheduleCancellation cancellation = Find(scheduleId, guideProgramId, channelId, startTime);
    if (cancellation != null)
    {
      GetSession().Delete(cancellation);
    }
    GetCacheProvider().Invalidate(scheduleId, true);
  }

  private ScheduleCancellation Find(Guid scheduleId, Guid? guideProgramId, Guid channelId, DateTime startTime)
  {
    return GetSession().CreateCriteria<ScheduleCancellation>()
      .Add(Restrictions.Eq("ScheduleId", scheduleId))
      .Add(guideProgramId.HasValue ? Restrictions.Eq("GuideProgramId", guideProgramId.Value) : Restrictions.IsNull("GuideProgramId"))
      .Add(Restrictions.Eq("ChannelId", channelId))
      .Add(Restrictions.Eq("StartTime", startTime))
      .SetMaxResults(1).UniqueResult<ScheduleCancellation>();
  }
}
