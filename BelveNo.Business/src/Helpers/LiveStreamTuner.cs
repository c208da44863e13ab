using System;
using System.Collections.Generic;
using System.Linq;
using BelveNo.Business.Common;
using BelveNo.Business.Control.RecorderTuners;
using BelveNo.BusinessEntities;
using BelveNo.DataContracts;
using NHibernate;
using NHibernate.Criterion;
using Channel = BelveNo.DataContracts.Channel;

internal sealed class LiveStreamTuner : ProcessorBase
{
  /// <summary>
  /// Tunes the channel on the recorder tuner of the given stream, or else on the first recorder
  /// tuner that finds a free card.
  /// </summary>
  public LiveStreamResult TuneLiveStream(Channel channel, ref LiveStream liveStream)
  {
    LiveStreamResult result = LiveStreamResult.NoFreeCardFound;
    foreach (RecorderTuner recorderTuner in RecorderTunerManager.GetRecorderTuners())
    {
      if (liveStream != null && liveStream.RecorderTunerId != Guid.Empty && liveStream.RecorderTunerId != recorderTuner.Id)
      {
        continue;
      }
      LiveStream tunedStream = liveStream;
      result = recorderTuner.ServiceAgent.TuneLiveStream(channel, null, ref tunedStream);
      if (result == LiveStreamResult.Success)
      {
        tunedStream.RecorderTunerId = recorderTuner.Id;
        liveStream = tunedStream;
        EventPublisher.DispatchEvent(EventKind.Live, new object[] { liveStream });
        break;
      }
    }
    return result;
  }
}
