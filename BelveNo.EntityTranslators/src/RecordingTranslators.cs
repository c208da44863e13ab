using System;
using System.Collections.Generic;
using System.Linq;

namespace BelveNo.EntityTranslators
{
  public static class RecordingTranslators
  {
    public static BelveNo.DataContracts.Recording ToDataContract(BelveNo.BusinessEntities.Recording recording)
    {
      if (recording == null)
      {
        return null;
      }
      return new BelveNo.DataContracts.Recording()
      {
        RecordingId = recording.RecordingId,
        ScheduleId = recording.ScheduleId,
        RecordingFileName = recording.RecordingFileName,
        Title = recording.Title,
        SubTitle = recording.SubTitle,
        EpisodeNumberDisplay = recording.EpisodeNumberDisplay,
        ChannelDisplayName = recording.ChannelDisplayName,
        ProgramStartTime = recording.ProgramStartTime,
        ProgramStopTime = recording.ProgramStopTime,
        RecordingStartTime = recording.RecordingStartTime,
        RecordingStopTime = recording.RecordingStopTime,
        RecordingStartTimeUtc = recording.RecordingStartTimeUtc,
        RecordingStopTimeUtc = recording.RecordingStopTimeUtc,
        IsPartialRecording = recording.IsPartialRecording,
        LastWatchedPosition = recording.LastWatchedPosition
      };
    }
  }
}
