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

internal sealed class LastWatchedPositionWriter : ServiceBase
{
  public LastWatchedPositionWriter(ISessionContext context)
    : base(context)
  {
  }

  public void SetLastWatchedPosition(string recordingFileName, int? lastWatchedPositionSeconds)
  {
    Recording recording = new RecordingFinder(GetContext()).FindRecording(recordingFileName);
    if (recording != null)
    {
      recording.LastWatchedPosition = lastWatchedPositionSeconds;
      recording.LastWatchedTime = DateTime.Now;
      GetSession().Update(recording);
    }
  }
}
