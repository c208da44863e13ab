/*
 * Starts a recording on a card after validating the card, the service and, for DVB-S, the
 * satellite. The static GetCardServiceAndSatellite helper is also used by the live-stream
 * operations: it uses one context for all of its lookups and returns the first failure as a
 * CardError.
 */
using System;

using BelveNo.DataContracts;
using BelveNo.Recorder.Business.Common;
using BelveNo.Recorder.BusinessEntities;
using BelveNo.Recorder.Business.Components;
using BelveNo.Recorder.Entities;
using BelveNo.Recorder.Constants;

namespace BelveNo.Recorder.Business.Cards
{
  internal class StartRecordingOperation : DbOperation
  {
    public CardError Execute(Guid cardId, Guid serviceId, string filePath, int maximumDurationSeconds, bool skipDecoding, out CardRecordingStream cardStream)
    {
      // Stays null unless validation passes and the controller assigns a stream.
      cardStream = null;
      Card card;
      Service service;
      Satellite satellite;
      var error = GetCardServiceAndSatellite(cardId, serviceId, out card, out service, out satellite);
      if (error == CardError.NoError)
      {
        var cardController = IoC.Get<ICardController>();
        error = cardController.StartRecording(cardId, service, satellite, filePath, maximumDurationSeconds, skipDecoding, out cardStream);
      }
      return error;
    }

    /// <summary>
    /// The checks run in the order card, service, availability on the card, then satellite, and
    /// they stop at the first failure. For example, an unknown card returns CardNotFound with
    /// service and satellite left null.
    /// </summary>
    internal static CardError GetCardServiceAndSatellite(Guid cardId, Guid serviceId, out Card card, out Service service, out Satellite satellite)
    {
      var error = CardError.NoError;
      using (var db = new RecorderTunerEntities())
      {
        // Both are set before any lookup so that every out parameter is assigned on each path.
        satellite = null;
        service = null;

        card = new GetCardByIdOperation().Execute(db, cardId);
        if (card == null)
        {
          error = CardError.CardNotFound;
        }
        else
        {
          service = new Services.GetServiceByIdOperation().Execute(db, serviceId);
          if (service == null)
          {
            error = CardError.ServiceNotFound;
          }
          else if (!new Services.IsServiceAvailableOnCardOperation().Execute(db, cardId, serviceId))
          {
            error = CardError.ServiceNotAvailableOnCard;
          }
          else if (card.CardType == CardType.DvbS && service.DvbSTuning != null)
          {
            // Only a DVB-S card tuning a service that has DvbSTuning data needs a satellite. For
            // other cards, satellite stays null and NoError is returned.
            satellite = new Tuning.GetSatelliteOperation().Execute(db, cardId, service.DvbSTuning.OrbitalPosition);
            if (satellite == null)
            {
              error = CardError.NoSatelliteForOrbitalPosition;
            }
          }
        }
      }
      return error;
    }
  }
}
