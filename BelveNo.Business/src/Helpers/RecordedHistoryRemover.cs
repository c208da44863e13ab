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

internal sealed class RecordedHistoryRemover : ServiceBase
{
  public RecordedHistoryRemover(ISessionContext context)
    : base(context)
  {
  }

  public void RemoveFromHistory(UpcomingProgram upcomingProgram)
  {
    Remove(upcomingProgram.ScheduleId, upcomingProgram.Title, upcomingProgram.CreateEpisodeTitle());
  }

  public void RemoveFromHistory(RecordingSummary recordingSummary)
  {
    Recording recording = GetSession().Get<Recording>(recordingSummary.RecordingId);
    if (recording != null)
    {
      Remove(recording.ScheduleId, recording.Title, BelveNo.DataContracts.GuideProgram.CreateProgramTitle(recording.SubTitle, null, recording.EpisodeNumberDisplay));
    }
  }

  private void Remove(Guid scheduleId, string title, string episode)
  {
    foreach (var program in GetSession().CreateCriteria<ScheduleRecordedProgram>()
      .Add(Restrictions.Eq("ScheduleId", scheduleId))
      .Add(Restrictions.Eq("Title", title))
      .Add(String.IsNullOrEmpty(episode) ? Restrictions.IsNull("Episode") : Restrictions.Eq("Episode", episode))
      .List<ScheduleRecordedProgram>())
    {
      GetSession().Delete(program);
    }
  }
}
