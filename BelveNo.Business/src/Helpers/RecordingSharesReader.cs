using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BelveNo.Business.Common;
using BelveNo.BusinessEntities;
using BelveNo.DataContracts;
using NHibernate;
using NHibernate.Criterion;

internal sealed class RecordingSharesReader : ProcessorBase
{
  /// <summary>
  /// The recording shares of all recorder tuners.
  /// </summary>
  public List<string> GetRecordingShares()
  {
    var shares = new List<string>();
    foreach (var recorderTuner in BelveNo.Business.Control.RecorderTuners.RecorderTunerManager.GetRecorderTuners())
    {
      shares.AddRange(recorderTuner.ServiceAgent.GetRecordingShares().Where(s => !shares.Contains(s)));
    }
    return shares;
  }
}
