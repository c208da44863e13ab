using System;
using System.Collections.Generic;
using System.Linq;
using BelveNo.Business.Common;
using BelveNo.BusinessEntities;
using BelveNo.DataContracts;
using NHibernate;
using NHibernate.Criterion;

internal sealed class ScheduleSummariesQuery : ServiceBase
{
  public ScheduleSummariesQuery(ISessionContext context)
    : base(context)
  {
  }

  /// <summary>
  /// With deleteObsoleteSchedules, one-time schedules that have nothing left to record are deleted
  /// and left out.
  /// </summary>
  public List<ScheduleSummary> GetScheduleSummaries(ChannelType channelType, ScheduleType type, bool deleteObsoleteSchedules)
  {
    var summaries = new List<ScheduleSummary>();
    foreach (Schedule schedule in GetSession().CreateCriteria<Schedule>()
      .Add(Restrictions.Eq("ChannelType", channelType))
      .Add(Restrictions.Eq("ScheduleType", type))
      .AddOrder(Order.Asc("Name")).List<Schedule>())
    {
      if (deleteObsoleteSchedules && schedule.IsOneTime
        && new UpcomingProgramScheduler(GetContext()).GetUpcomingPrograms(schedule, true, false).Count == 0)
      {
        new DeleteScheduleCommand(GetContext()).DeleteSchedule(schedule.ScheduleId);
        continue;
      }
      summaries.Add(new ScheduleSummary()
      {
        ScheduleId = schedule.ScheduleId,
        Name = schedule.Name,
        ChannelType = schedule.ChannelType,
        ScheduleType = schedule.ScheduleType,
        SchedulePriority = schedule.SchedulePriority,
        IsActive = schedule.IsActive
      });
    }
    return summaries;
  }
}
