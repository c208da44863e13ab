using System;
using System.Collections.Generic;
using System.Linq;
using BelveNo.Business.Common;
using BelveNo.BusinessEntities;
using BelveNo.DataContracts;
using NHibernate;
using NHibernate.Criterion;
using ScheduleRecordedProgram = BelveNo.BusinessEntities.ScheduleRecordedProgram;

internal sealed class ScheduledRecordingLister : ServiceBase
{
  public ScheduledRecordingLister(ISessionContext context)
    : base(context)
  {
  }

  public List<ScheduleRecordedProgram> GetRecordedProgramsForSchedule(Guid scheduleId)
  {
    return GetSession().CreateCriteria<ScheduleRecordedProgram>()
      .Add(Restrictions.Eq("ScheduleId", scheduleId))
      .AddOrder(Order.Asc("RecordedOn"))
      .List<ScheduleRecordedProgram>() as List<ScheduleRecordedProgram>;
  }
}
