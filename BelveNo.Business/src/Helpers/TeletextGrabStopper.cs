using System;
using System.Collections.Generic;
using System.Linq;
using BelveNo.Business.Common;
using BelveNo.Business.Control.RecorderTuners;
using BelveNo.BusinessEntities;
using BelveNo.DataContracts;
using NHibernate;
using NHibernate.Criterion;

internal sealed class TeletextGrabStopper : ProcessorBase
{
  public void StopTeletextGrabbing(LiveStream liveStream)
  {
    RecorderTuner recorderTuner = RecorderTunerManager.GetRecorderTuner(liveStream.RecorderTunerId);
    if (recorderTuner != null)
    {
      recorderTuner.ServiceAgent.StopGrabbingTeletext(liveStream);
    }
  }
}
