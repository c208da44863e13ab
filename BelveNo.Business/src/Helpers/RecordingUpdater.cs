using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BelveNo.Business.Common;
using BelveNo.BusinessEntities;
using BelveNo.DataContracts;
using NHibernate;
using NHibernate.Criterion;
using Recording = BelveNo.BusinessEntities.Recording;
using ScheduleRecordedProgram = BelveNo.BusinessEntities.ScheduleRecordedProgram;

internal sealed class RecordingUpdater : ServiceBase
{
  public RecordingUpdater(ISessionContext context)
    : base(context)
  {
  }

  public void AddToPreviouslyRecordedHistory(UpcomingProgram upcomingProgram)
  {
    GetSession().Save(new ScheduleRecordedProgram()
    {
      ScheduleId = upcomingProgram.ScheduleId,
      Title = upcomingProgram.Title,
      Episode = upcomingProgram.CreateEpisodeTitle(),
      RecordedOn = DateTime.Now
    });
  }

  public void UpdateRecording(Recording recording)
  {
    GetSession().Update(recording);
  }
}
