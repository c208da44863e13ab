/*
 * Starts a transponder dump for a card and a service after checking, inside one data context, that
 * the card exists, the service exists, the two are linked, and, for a DVB-S card with DVB-S
 * tuning, that the card has a satellite at the service's orbital position. The registered card
 * controller is called only when every check returns Success. Failures come back as CardError
 * values, and cardStream then stays null.
 */
using System;
using BelveNo.Recorder.Business.Common;
using BelveNo.Recorder.Business.Components;
using BelveNo.Recorder.BusinessEntities;
using BelveNo.Recorder.Business.Services;
using BelveNo.Recorder.Business.Tuning;
using BelveNo.Recorder.Constants;
using BelveNo.Recorder.Entities;

namespace BelveNo.Recorder.Business.Cards
{
  internal class StartTransponderDumpOperation: DbOperation
  {
    public CardError Execute(Guid cardId, Guid serviceId, string dumpFolder, int maximumDurationSeconds, out CardDumpStream cardStream)
    {
      // An out parameter must be assigned on every path, including the failure path where the
      // controller is never called.
      cardStream = null;

      Card card;
      Service service;
      Satellite satellite;
      var result = GetCardServiceAndSatellite(cardId, serviceId, out card, out service, out satellite);
      if (result == CardError.Success)
      {
        var cardController = IoC.Get<ICardController>();
        result = cardController.StartTransponderDump(cardId, service, satellite, dumpFolder, maximumDurationSeconds, out cardStream);
      }
      return result;
    }

    /// <summary>
    /// The checks run in a fixed order and the first failure decides the error. satellite stays
    /// null for a non-DVB-S card or a service without DVB-S tuning, and that still counts as
    /// Success.
    /// </summary>
    internal static CardError GetCardServiceAndSatellite(Guid cardId, Guid serviceId, out Card card, out Service service, out Satellite satellite)
    {
      var result = CardError.Success;

      using (var db = new RecorderTunerEntities())
      {
        // The outs are assigned before any check so every early failure returns them defined; card
        // comes from the lookup below.
        satellite = null;
        service = null;

        card = new GetCardByIdOperation().Execute(db, cardId);
        if (card == null)
        {
          result = CardError.UnknownCard;
        }
        else
        {
          service = new GetServiceByIdOperation().Execute(db, serviceId);
          if (service == null)
          {
            result = CardError.UnknownService;
          }
          else if (!new IsServiceAvailableOnCardOperation().Execute(db, cardId, serviceId))
          {
            result = CardError.ServiceUnavailableOnCard;
          }
          else if (card.CardType == CardType.DvbS && service.DvbSTuning != null)
          {
            // The satellite row is keyed by card and orbital position, so each card has its own
            // satellite rows.
            satellite = new GetSatelliteOperation().Execute(db, cardId, service.DvbSTuning.OrbitalPosition);
            if (satellite == null)
            {
              result = CardError.UnknownSatellite;
            }
          }
        }
      }

      return result;
    }
  }
}
