using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BelveNo.Business.Common;
using BelveNo.BusinessEntities;
using BelveNo.DataContracts;
using NHibernate;
using NHibernate.Criterion;

internal sealed class RecordingShareAccessibilityChecker : ProcessorBase
{
  public RecordingShareAccessibilityInfo[] AreRecordingSharesAccessible(PluginService pluginService)
  {
    var recorderTuner = BelveNo.Business.Control.RecorderTuners.RecorderTunerManager.GetRecorderTuner(pluginService.PluginServiceId);
    if (recorderTuner == null)
    {
      return new RecordingShareAccessibilityInfo[0];
    }
    return recorderTuner.ServiceAgent.GetRecordingShares().Select(share => new RecordingShareAccessibilityInfo()
    {
      RecorderTunerId = pluginService.PluginServiceId,
      Share = share,
      ShareAccessible = Directory.Exists(share)
    }).ToArray();
  }
}
