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

internal sealed class GraduatedRecordingsManager : ProcessorBase
{
  /// <summary>
  /// Deletes the recordings whose keep-until mode lets them go: older than their number of days, or
  /// beyond their number of episodes per schedule and title.
  /// </summary>
  public void ReorganizeRecordings()
  {
    using (var session = new UpdateSession(true))
    {
      var recordings = session.Session.CreateCriteria<Recording>().Add(Restrictions.Eq("PendingDelete", false)).AddOrder(Order.Desc("ProgramStartTime")).List<Recording>();
      foreach (var group in recordings.GroupBy(r => new { r.ScheduleId, r.Title }))
      {
        int index = 0;
        foreach (Recording recording in group)
        {
          index++;
          bool expired = recording.KeepUntilValue.HasValue
            && ((recording.KeepUntilMode == KeepUntilMode.NumberOfDays && recording.RecordingStartTime.AddDays(recording.KeepUntilValue.Value) < DateTime.Now)
             || (recording.KeepUntilMode == KeepUntilMode.NumberOfEpisodes && index > recording.KeepUntilValue.Value));
          if (expired)
          {
            new RecordingDeleter(session).DeleteRecording(recording.RecordingFileName, true);
          }
        }
      }
      session.Commit();
    }
  }
}
