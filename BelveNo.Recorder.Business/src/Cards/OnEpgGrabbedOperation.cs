/*
 * Hands each channel grabbed for a card to the EPG import thread, one asynchronous call per
 * channel, so this returns without waiting for any import; an empty list does nothing.
 */
using System;
using System.Collections.Generic;
using BelveNo.Common.Logging;
using BelveNo.Recorder.DataContracts;
using BelveNo.Recorder.InternalContracts;
using BelveNo.Recorder.Business.Common;
using BelveNo.Recorder.Business.Components;
using BelveNo.Recorder.Business.WorkerThreads;

namespace BelveNo.Recorder.Business.Cards
{
    internal class OnEpgGrabbedOperation : Operation
    {
        public void Execute(Guid cardId, List<EpgChannel> epgChannels)
        {
            foreach (var channel in epgChannels)
            {
                DvbEpgThread.ImportEpgChannelAsync(cardId, channel);
            }
        }
    }
}
