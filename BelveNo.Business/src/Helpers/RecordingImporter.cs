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

internal sealed class RecordingImporter : ServiceBase
{
  public RecordingImporter(ISessionContext context)
    : base(context)
  {
  }

  /// <returns>False when a recording of the same file already exists.</returns>
  public bool ImportRecording(Recording recording)
  {
    if (new RecordingFinder(GetContext()).FindRecording(recording.RecordingFileName) != null)
    {
      return false;
    }
    if (recording.RecordingId == Guid.Empty)
    {
      recording.RecordingId = Guid.NewGuid();
    }
    GetSession().Save(recording);
    return true;
  }
}
