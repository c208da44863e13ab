using System;
using System.Collections.Generic;
using System.Linq;
using BelveNo.Business.Common;
using BelveNo.Business.Control.RecorderTuners;
using BelveNo.BusinessEntities;
using BelveNo.DataContracts;
using NHibernate;
using NHibernate.Criterion;
using BelveNo.DataContracts.Tuning;

internal sealed class LiveStreamTuningDetailsReader : ProcessorBase
{
  public ServiceTuning GetTuningDetails(LiveStream liveStream)
  {
    RecorderTuner recorderTuner = RecorderTunerManager.GetRecorderTuner(liveStream.RecorderTunerId);
    return recorderTuner == null ? null : recorderTuner.ServiceAgent.GetLiveStreamTuningDetails(liveStream);
  }
}
