using System;
using System.Collections.Generic;
using System.ServiceModel;
using BelveNo.Aspects;
using BelveNo.Recorder.Business;
using BelveNo.Recorder.DataContracts;
using BelveNo.Recorder.EntityTranslators;
using BelveNo.Recorder.InternalContracts;

namespace BelveNo.Recorder.ServiceImplementation
{
    /// <summary>
    /// The calls the card hosts make back to the recorder.
    /// </summary>
    [ServiceBehavior(ConcurrencyMode = ConcurrencyMode.Multiple, Namespace = "http://www.belveno.com", InstanceContextMode = InstanceContextMode.Single)]
    public class CardHostCallbackService : ICardHostCallbackService
    {
        [ServiceMethod]
        public void Heartbeat(Guid cardId)
        {
            CardsFacade.Heartbeat(cardId);
        }

        [ServiceMethod]
        public void OnEpgGrabbed(Guid cardId, List<EpgChannel> epgChannels)
        {
            CardsFacade.OnEpgGrabbed(cardId, epgChannels);
        }

        [ServiceMethod]
        public void CouldNotGrabEpgOnService(Guid cardId, Guid channelId)
        {
            CardsFacade.CouldNotGrabEpgOnService(cardId, channelId);
        }

        [ServiceMethod]
        public Service GetNextServiceToGrabEpg(Guid cardId, out Satellite satellite, out EpgSettings settings)
        {
            BusinessEntities.Satellite businessSatellite;
            BusinessEntities.Service service = CardsFacade.GetNextServiceToGrabEpg(cardId, out businessSatellite, out settings);
            satellite = businessSatellite == null ? null : businessSatellite.ToDataContract();
            return service == null ? null : service.ToDataContract();
        }

        [ServiceMethod]
        public EpgSettings GetEpgSettings()
        {
            return CardsFacade.GetEpgSettings();
        }
    }
}
