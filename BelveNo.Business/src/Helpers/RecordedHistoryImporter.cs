using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BelveNo.Business.Common;
using BelveNo.BusinessEntities;
using BelveNo.DataContracts;
using NHibernate;
using NHibernate.Criterion;
using ScheduleRecordedProgram = BelveNo.BusinessEntities.ScheduleRecordedProgram;

internal sealed class RecordedHistoryImporter : ServiceBase
{
  public RecordedHistoryImporter(ISessionContext context)
    : base(context)
  {
  }

  public void ImportHistory(Guid scheduleId, List<ScheduleRecordedProgram> history)
  {
    foreach (ScheduleRecordedProgram program in history)
    {
      program.ScheduleId = scheduleId;
      program.RecordedOn = DateTime.Now;
      GetSession().Save(program);
    }
  }
}
