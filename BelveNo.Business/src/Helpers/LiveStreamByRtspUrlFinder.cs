using System;
using System.Collections.Generic;
using System.Linq;
using BelveNo.Business.Common;
using BelveNo.Business.Control.RecorderTuners;
using BelveNo.BusinessEntities;
using BelveNo.DataContracts;
using NHibernate;
using NHibernate.Criterion;

internal sealed class LiveStreamByRtspUrlFinder : ProcessorBase
{
  public LiveStream FindLiveStream(string rtspUrl)
  {
    return new LiveStreamLister().GetLiveStreams().Find(s => s.RtspUrl == rtspUrl);
  }
}
