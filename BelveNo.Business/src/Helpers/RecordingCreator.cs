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

internal sealed class RecordingCreator : ServiceBase
{
  public RecordingCreator(ISessionContext context)
    : base(context)
  {
  }

  public Recording AddNewRecording(UpcomingProgram recordingProgram, DateTime recordingStartTimeUtc, string recordingFileName)
  {
    var recording = new Recording()
    {
      RecordingId = Guid.NewGuid(),
      ScheduleId = recordingProgram.ScheduleId,
      RecordingFileName = recordingFileName,
      Title = recordingProgram.Title,
      SubTitle = recordingProgram.SubTitle,
      EpisodeNumberDisplay = recordingProgram.EpisodeNumberDisplay,
      ChannelId = recordingProgram.Channel.ChannelId,
      ChannelType = recordingProgram.Channel.ChannelType,
      ChannelDisplayName = recordingProgram.Channel.DisplayName,
      ProgramStartTime = recordingProgram.StartTime,
      ProgramStopTime = recordingProgram.StopTime,
      RecordingStartTimeUtc = recordingStartTimeUtc,
      RecordingStartTime = recordingStartTimeUtc.ToLocalTime()
    };
    GetSession().Save(recording);
    return recording;
  }
}
