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

internal sealed class KeepUntilWriter : ServiceBase
{
  public KeepUntilWriter(ISessionContext context)
    : base(context)
  {
  }

  public void SetKeepUntil(string recordingFileName, KeepUntilMode keepUntilMode, int? keepUntilValue)
  {
    Recording recording = new RecordingFinder(GetContext()).FindRecording(recordingFileName);
    if (recording != null)
    {
      recording.KeepUntilMode = keepUntilMode;
      recording.KeepUntilValue = keepUntilValue;
      GetSession().Update(recording);
    }
  }
}
