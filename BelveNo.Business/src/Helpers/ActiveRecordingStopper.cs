using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BelveNo.Business.Common;
using BelveNo.BusinessEntities;
using BelveNo.DataContracts;
using NHibernate;
using NHibernate.Criterion;

internal sealed class ActiveRecordingStopper : ServiceBase
{
  public ActiveRecordingStopper(ISessionContext context)
    : base(context)
  {
  }

  public void AbortActiveRecording(ActiveRecording activeRecording)
  {
    Terminate(activeRecording);
  }

  /// <summary>
  /// Asks the recorder tuner of the recording to stop it.
  /// </summary>
  public void Terminate(ActiveRecording activeRecording)
  {
    var recorderTuner = BelveNo.Business.Control.RecorderTuners.RecorderTunerManager.GetRecorderTuner(activeRecording.CardChannelAllocation.RecorderTunerId);
    if (recorderTuner != null)
    {
      recorderTuner.ServiceAgent.AbortRecording(Environment.MachineName, BelveNo.Business.Control.RecorderTuners.RecorderTunerManager.TcpPort, activeRecording.Program);
    }
  }
}
