using System;
using System.Collections.Generic;
using System.Linq;
using BelveNo.Business.Common;
using BelveNo.BusinessEntities;
using BelveNo.DataContracts;
using NHibernate;
using NHibernate.Criterion;

internal sealed class DeleteScheduleCommand : ServiceBase
{
  public DeleteScheduleCommand(ISessionContext context)
    : base(context)
  {
  }

  public void DeleteSchedule(Guid scheduleId)
  {
    Schedule schedule = GetSession().Get<Schedule>(scheduleId);
    if (schedule != null)
    {
      GetSession().Delete(schedule);
      GetCacheProvider().Invalidate(scheduleId, true);
    }
  }
}
