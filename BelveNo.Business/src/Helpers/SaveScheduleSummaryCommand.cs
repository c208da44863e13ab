using System;
using System.Collections.Generic;
using System.Linq;
using BelveNo.Business.Common;
using BelveNo.BusinessEntities;
using BelveNo.DataContracts;
using NHibernate;
using NHibernate.Criterion;

internal sealed class SaveScheduleSummaryCommand : ServiceBase
{
  public SaveScheduleSummaryCommand(ISessionContext context)
    : base(context)
  {
  }

  /// <summary>
  /// Stores the summary's name, priority and active flag in its schedule.
  /// </summary>
  public ScheduleSummary SaveScheduleSummary(ScheduleSummary scheduleSummary)
  {
    Schedule schedule = GetSession().Get<Schedule>(scheduleSummary.ScheduleId);
    if (schedule != null)
    {
      schedule.Name = scheduleSummary.Name;
      schedule.SchedulePriority = scheduleSummary.SchedulePriority;
      schedule.IsActive = scheduleSummary.IsActive;
      new SaveScheduleCommand(GetContext()).SaveSchedule(schedule);
    }
    return scheduleSummary;
  }
}
