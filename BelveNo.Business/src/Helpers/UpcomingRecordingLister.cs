using System;
using System.Collections.Generic;
using System.Linq;
using BelveNo.Business.Common;
using BelveNo.BusinessEntities;
using BelveNo.DataContracts;
using NHibernate;
using NHibernate.Criterion;

internal sealed class UpcomingRecordingLister : ServiceBase
{
  public UpcomingRecordingLister(ISessionContext context)
    : base(context)
  {
  }

  /// <summary>
  /// Assigns cards to the upcoming recordings through the recorder tuners, in start order; a
  /// recording that gets no card has no allocation. invalidated tells whether the upcoming
  /// lister invalidated the schedule while loading, which it never does.
  /// </summary>
  public List<UpcomingRecording> GetUpcomingRecordings(out bool invalidated)
  {
    var cache = GetCacheProvider();
    UpcomingProgram[] programs = cache.GetAllUpcomingPrograms(GetContext(), ScheduleType.Recording, true, true);
    var allocations = new List<CardChannelAllocation>();
    var result = new List<UpcomingRecording>();
    foreach (UpcomingProgram program in programs)
    {
      var recording = new UpcomingRecording()
      {
        Program = program,
        ActualStartTimeUtc = program.StartTimeUtc.AddSeconds(-program.PreRecordSeconds),
        ActualStopTimeUtc = program.StopTimeUtc.AddSeconds(program.PostRecordSeconds)
      };
      if (!program.IsCancelled)
      {
        recording.CardChannelAllocation = BelveNo.Business.Control.RecorderTuners.RecorderTunerManager.AllocateCard(program.Channel, allocations.ToArray());
        if (recording.CardChannelAllocation != null)
        {
          allocations.Add(recording.CardChannelAllocation);
        }
      }
      result.Add(recording);
    }
    invalidated = false;
    return result;
  }
}
