using System;
using System.Collections.Generic;
using System.Linq;
using BelveNo.Business.Common;
using BelveNo.BusinessEntities;
using BelveNo.DataContracts;
using NHibernate;
using NHibernate.Criterion;

internal sealed class ScheduleBll : ServiceBase
{
  public ScheduleBll(ISessionContext context)
    : base(context)
  {
  }

  /// <summary>
  /// The upcoming programs of all active schedules of the type, earliest first.
  /// </summary>
  public List<UpcomingProgram> GetAllUpcomingPrograms(ScheduleType type)
  {
    var programs = new List<UpcomingProgram>();
    foreach (Schedule schedule in GetSession().CreateCriteria<Schedule>()
      .Add(Restrictions.Eq("ScheduleType", type))
      .Add(Restrictions.Eq("IsActive", true)).List<Schedule>())
    {
      programs.AddRange(new UpcomingProgramScheduler(GetContext()).GetUpcomingPrograms(schedule, true, false));
    }
    programs.Sort((a, b) => a.StartTime.CompareTo(b.StartTime));
    return programs;
  }
}
