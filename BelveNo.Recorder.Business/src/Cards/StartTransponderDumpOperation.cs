/*
 * Starts a transponder dump on a card for a given service. Execute first checks the card, the
 * service and, for DVB-S cards, the satellite configuration in one database session. It then
 * passes the results to the card controller resolved from IoC, which fills in the dump stream. Any
 * failed check is returned as-is without calling the controller.
 */
using System;

using BelveNo.Recorder.Business.Common;
using BelveNo.Recorder.Business.Components;
using BelveNo.Recorder.Business.Data;
using BelveNo.Recorder.Business.Services;
using BelveNo.Recorder.Business.Tuning;
using BelveNo.Recorder.DataContracts;

namespace BelveNo.Recorder.Business.Cards
{
    internal class StartTransponderDumpOperation : DbOperation
	{
        public CardError Execute(Guid cardId, Guid serviceId, string dumpFolder, int maximumDurationSeconds, out CardDumpStream cardStream)
        {
            // The out parameter must be set on every path, so it starts null and stays null when a
            // check fails.
            cardStream = null;

            Card card;
            Service service;
            Satellite satellite;
            CardError cardError = GetCardServiceAndSatellite(cardId, serviceId, out card, out service, out satellite);
            if (cardError == CardError.Success)
            {
                ICardController cardController = IoC.Get<ICardController>();
                // The database session from the checks is already disposed here, and satellite may
                // still be null for cards that are not DVB-S.
                cardError = cardController.StartTransponderDump(cardId, service, satellite, dumpFolder, maximumDurationSeconds, out cardStream);
            }

            return cardError;
        }

        /// <summary>
        /// Checks run in a fixed order and stop at the first failure: unknown card, unknown
        /// service, service not available on the card, then missing satellite. A card that is not
        /// DVB-S, or a service without DVB-S tuning, returns Success with satellite left null.
        /// </summary>
        internal static CardError GetCardServiceAndSatellite(Guid cardId, Guid serviceId, out Card card, out Service service, out Satellite satellite)
        {
            CardError error = CardError.Success;
            using (var db = new RecorderDatabase())
            {
                satellite = null;
                service = null;

                card = new GetCardByIdOperation().Execute(db, cardId);
                if (card == null)
                {
                    error = CardError.InvalidCard;
                }
                else
                {
                    service = new GetServiceByIdOperation().Execute(db, serviceId);
                    if (service == null)
                    {
                        error = CardError.InvalidService;
                    }
                    else if (!new IsServiceAvailableOnCardOperation().Execute(db, cardId, serviceId))
                    {
                        error = CardError.ServiceNotAvailableForCard;
                    }
                    else if (card.CardType == CardType.DvbS && service.DvbSTuning != null)
                    {
                        satellite = new GetSatelliteOperation().Execute(db, cardId, service.DvbSTuning.OrbitalPosition);
                        if (satellite == null)
                        {
                            error = CardError.NoSatelliteConfigurationFound;
                        }
                    }
                }
            }

            return error;
        }
	}
}
