using System;
using System.Collections.Generic;
using System.Configuration;
using BelveNo.Recorder.DataContracts;
using BelveNo.Recorder.InternalContracts;

namespace BelveNo.Recorder.InternalAgents
{
    /// <summary>
    /// The card host's client of the recorder's ICardHostCallbackService, at the URL of the
    /// "CardCallbackUrl" app setting when one is given, else at InternalServiceUrl.CardCallback.
    /// </summary>
    public class CardHostCallbackServiceAgent : NamedPipeServiceAgentBase<ICardHostCallbackService>
    {
        public CardHostCallbackServiceAgent()
            : base(ConfigurationManager.AppSettings["CardCallbackUrl"] ?? InternalServiceUrl.CardCallback)
        {
        }

        public void Heartbeat(Guid cardId)
        {
            this.Proxy.Heartbeat(cardId);
        }

        public void OnEpgGrabbed(Guid cardId, List<EpgChannel> epgChannels)
        {
            this.Proxy.OnEpgGrabbed(cardId, epgChannels);
        }

        public void CouldNotGrabEpgOnService(Guid cardId, Guid serviceId)
        {
            this.Proxy.CouldNotGrabEpgOnService(cardId, serviceId);
        }

        public Service GetNextServiceToGrabEpg(Guid cardId, out Satellite satellite, out EpgSettings settings)
        {
            return this.Proxy.GetNextServiceToGrabEpg(cardId, out satellite, out settings);
        }

        public EpgSettings GetEpgSettings()
        {
            return this.Proxy.GetEpgSettings();
        }
    }
}
