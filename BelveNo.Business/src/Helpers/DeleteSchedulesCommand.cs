using System;
using System.Collections.Generic;
using System.Linq;
using BelveNo.Business.Common;
using BelveNo.BusinessEntities;
using BelveNo.DataContracts;
using NHibernate;
using NHibernate.Criterion;

internal sealed class DeleteSchedulesCommand : ServiceBase
{
  public DeleteSchedulesCommand(ISessionContext context)
    : base(context)
  {
  }

  public void DeleteSchedules(Guid[] scheduleIds)
  {
    foreach (Guid scheduleId in scheduleIds)
    {
      new DeleteScheduleCommand(GetContext()).DeleteSchedule(scheduleId);
    }
  }
}
