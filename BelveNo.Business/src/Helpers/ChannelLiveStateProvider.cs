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

internal sealed class ChannelLiveStateProvider : ProcessorBase
{
  /// <summary>
  /// A channel is tunable when one recorder tuner can tune it, else the best state any of them
  /// reports.
  /// </summary>
  public List<ChannelLiveState> GetLiveStates(List<Channel> channels, LiveStream liveStream)
  {
    var states = Enumerable.Repeat(ChannelLiveState.NoFreeCard, channels.Count).ToList();
    foreach (RecorderTuner recorderTuner in RecorderTunerManager.GetRecorderTuners())
    {
      ChannelLiveState[] tunerStates = recorderTuner.ServiceAgent.GetChannelsLiveState(channels.ToArray(),
        liveStream != null && liveStream.RecorderTunerId == recorderTuner.Id ? liveStream : null);
      for (int i = 0; i < states.Count && i < tunerStates.Length; i++)
      {
        if (tunerStates[i] < states[i])
        {
          states[i] = tunerStates[i];
        }
      }
    }
    return states;
  }

  public List<ChannelLiveState> GetLiveStates(List<BelveNo.BusinessEntities.Channel> channels, LiveStream liveStream)
  {
    return GetLiveStates(channels.Select(BelveNo.EntityTranslators.ChannelTranslators.ToDataContract).ToList(), liveStream);
  }
}
