using System;
using System.Collections.Generic;
using System.Linq;
using BelveNo.Business.Common;
using BelveNo.BusinessEntities;
using BelveNo.DataContracts;
using NHibernate;
using NHibernate.Criterion;

internal sealed class SaveScheduleCommand : ServiceBase
{
  public SaveScheduleCommand(ISessionContext context)
    : base(context)
  {
  }

  public Schedule SaveSchedule(Schedule schedule)
  {
    schedule.LastModifiedTime = DateTime.Now;
    if (schedule.ScheduleId == Guid.Empty)
    {
      schedule.ScheduleId = Guid.NewGuid();
      GetSession().Save(schedule);
    }
    else
    {
      schedule = GetSession().Merge(schedule);
    }
    GetCacheProvider().Invalidate(schedule.ScheduleId, true);
    return schedule;
  }
}
