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

internal sealed class RecordingDeleter2 : ServiceBase
{
  public RecordingDeleter2(ISessionContext context)
    : base(context)
  {
  }

  public void SetPendingDelete(Guid recordingId)
  {
    Recording recording = GetSession().Get<Recording>(recordingId);
    if (recording != null)
    {
      recording.PendingDelete = true;
      GetSession().Update(recording);
    }
  }
}
