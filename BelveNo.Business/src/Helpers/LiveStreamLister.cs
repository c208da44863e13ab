using System;
using System.Collections.Generic;
using System.Linq;
using BelveNo.Business.Common;
using BelveNo.Business.Control.RecorderTuners;
using BelveNo.BusinessEntities;
using BelveNo.DataContracts;
using NHibernate;
using NHibernate.Criterion;

internal sealed class LiveStreamLister : ProcessorBase
{
  public List<LiveStream> GetLiveStreams()
  {
    var liveStreams = new List<LiveStream>();
    foreach (RecorderTuner recorderTuner in RecorderTunerManager.GetRecorderTuners())
    {
      foreach (LiveStream liveStream in recorderTuner.ServiceAgent.GetLiveStreams())
      {
        liveStream.RecorderTunerId = recorderTuner.Id;
        liveStreams.Add(liveStream);
      }
    }
    return liveStreams;
  }
}
