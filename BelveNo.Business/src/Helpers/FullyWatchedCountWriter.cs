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

internal sealed class FullyWatchedCountWriter : ServiceBase
{
  public FullyWatchedCountWriter(ISessionContext context)
    : base(context)
  {
  }

  public void SetFullyWatchedCount(string recordingFileName, int fullyWatchedCount)
  {
    Recording recording = new RecordingFinder(GetContext()).FindRecording(recordingFileName);
    if (recording != null)
    {
      recording.FullyWatchedCount = fullyWatchedCount;
      GetSession().Update(recording);
    }
  }
}
