/*
 * Retunes an existing live stream to another service on the same card. It resolves the service and
 * satellite for the stream's card, and only if that succeeds passes the stream by ref, so the
 * controller can replace it. Otherwise the lookup's error is returned.
 */
using System;

using BelveNo.Recorder.Business.Common;
using BelveNo.Recorder.Business.Components;
using BelveNo.Recorder.DataContracts;

namespace BelveNo.Recorder.Business.Cards
{
  internal class TuneLiveStreamOperation : DbOperation
  {
    public CardError Execute(ref CardLiveStream cardStream, Guid serviceId)
    {
      Card card;
      Service service;
      Satellite satellite;
      var cardError = StartRecordingOperation.GetCardServiceAndSatellite(cardStream.CardId, serviceId, out card, out service, out satellite);
      if (cardError == CardError.Success)
      {
        var cardController = IoC.Get<ICardController>();
        cardError = cardController.TuneLiveStream(ref cardStream, service, satellite);
      }
      return cardError;
    }
  }
}
