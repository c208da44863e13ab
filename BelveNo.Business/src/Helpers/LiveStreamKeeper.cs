using System;
using System.Collections.Generic;
using System.Linq;
using BelveNo.Business.Common;
using BelveNo.Business.Control.RecorderTuners;
using BelveNo.BusinessEntities;
using BelveNo.DataContracts;
using NHibernate;
using NHibernate.Criterion;

internal sealed class LiveStreamKeeper : ProcessorBase
{
  public bool KeepLiveStreamAlive(LiveStream liveStream)
  {
    RecorderTuner recorderTuner = RecorderTunerManager.GetRecorderTuner(liveStream.RecorderTunerId);
    return recorderTuner != null && recorderTuner.ServiceAgent.KeepLiveStreamAlive(liveStream);
  }
}
