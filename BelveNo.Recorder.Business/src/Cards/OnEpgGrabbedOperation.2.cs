/*
 * Hands each EPG channel grabbed by a card to the DVB EPG worker thread for asynchronous import,
 * one call per channel, each tagged with the card id.
 */
using System;
using System.Collections.Generic;

using BelveNo.Recorder.Business.Common;
using BelveNo.Recorder.Business.WorkerThreads;
using BelveNo.Recorder.InternalContracts;

namespace BelveNo.Recorder.Business.Cards
{
  internal class OnEpgGrabbedOperation : Operation
  {
    public void Execute(Guid cardId, List<EpgChannel> epgChannels)
    {
      foreach (EpgChannel epgChannel in epgChannels)
      {
        DvbEpgThread.ImportEpgChannelAsync(cardId, epgChannel);
      }
    }
  }
}
