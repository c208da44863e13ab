using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.ServiceModel;
using BelveNo.Recorder.CardContract;
using BelveNo.Recorder.Constants;
using BelveNo.Recorder.Entities;

namespace BelveNo.Recorder.Card
{
    /// <summary>
    /// The card host's status service, answered beside the card service's queue: Ping gives the
    /// process id, the rest asks the card of the CardService.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class CardStatusService : ICardStatusService
    {
        public int Ping()
        {
            return Process.GetCurrentProcess().Id;
        }

        public bool KeepStreamAlive(Guid cardStreamId)
        {
            var card = CardService.GetInstance().Card;
            return card != null && card.IsStreamActive(cardStreamId) && card.KeepStreamAlive(cardStreamId) == CardError.Succes;
        }

        public bool IsStreamActive(Guid cardStreamId)
        {
            var card = CardService.GetInstance().Card;
            return card != null && card.IsStreamActive(cardStreamId);
        }

        public IList<CardStream> GetActiveStreams()
        {
            var card = CardService.GetInstance().Card;
            return card != null ? card.GetActiveStreams() : new List<CardStream>();
        }
    }
}
