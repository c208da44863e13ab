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

internal sealed class RecordingFileChecker : ServiceBase
{
  public RecordingFileChecker(ISessionContext context)
    : base(context)
  {
  }

  /// <returns>False when the recording's file is missing or empty.</returns>
  public bool VerifyRecordingFile(Recording recording)
  {
    var file = new FileInfo(recording.RecordingFileName);
    return file.Exists && file.Length > 0;
  }
}
