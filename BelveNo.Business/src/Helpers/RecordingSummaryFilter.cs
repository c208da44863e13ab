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

internal sealed class RecordingSummaryFilter : ServiceBase
{
  public RecordingSummaryFilter(ISessionContext context)
    : base(context)
  {
  }

  public List<RecordingSummary> FindRecordingSummaries(Guid scheduleId, bool includeNonExisting)
  {
    return Summaries(GetSession().CreateCriteria<Recording>().Add(Restrictions.Eq("ScheduleId", scheduleId)), includeNonExisting);
  }

  /// <summary>
  /// The summaries of the non-deleted recordings the criteria select, newest first; files that are
  /// gone are left out unless includeNonExisting is set.
  /// </summary>
  internal static List<RecordingSummary> Summaries(ICriteria criteria, bool includeNonExisting)
  {
    var summaries = criteria.Add(Restrictions.Eq("PendingDelete", false))
      .AddOrder(Order.Desc("ProgramStartTime"))
      .List<Recording>()
      .Where(r => includeNonExisting || File.Exists(r.RecordingFileName))
      .Select(r => new RecordingSummary()
      {
        RecordingId = r.RecordingId,
        RecordingFileName = r.RecordingFileName,
        Title = r.Title,
        SubTitle = r.SubTitle,
        ChannelDisplayName = r.ChannelDisplayName,
        ProgramStartTime = r.ProgramStartTime,
        ProgramStopTime = r.ProgramStopTime,
        RecordingStartTime = r.RecordingStartTime,
        RecordingStopTime = r.RecordingStopTime
      }).ToList();
    return CustomizeRecordingSummaries(summaries, false);
  }

  /// <summary>
  /// Turns the local times of the summaries into UTC when asked to.
  /// </summary>
  public static List<RecordingSummary> CustomizeRecordingSummaries(List<RecordingSummary> summaries, bool calculateTimesInUtc)
  {
    if (calculateTimesInUtc)
    {
      foreach (RecordingSummary summary in summaries)
      {
        summary.ProgramStartTime = summary.ProgramStartTime.ToUniversalTime();
        summary.ProgramStopTime = summary.ProgramStopTime.ToUniversalTime();
        summary.RecordingStartTime = summary.RecordingStartTime.ToUniversalTime();
        summary.RecordingStopTime = summary.RecordingStopTime.HasValue ? summary.RecordingStopTime.Value.ToUniversalTime() : (DateTime?)null;
      }
    }
    return summaries;
  }
}
