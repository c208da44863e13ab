/*
 * Retunes an existing live stream to another service, reusing the shared card and service
 * validation with the card id taken from the stream.
 */
using System;

using BelveNo.DataContracts;
using BelveNo.Recorder.Business.Common;
using BelveNo.Recorder.BusinessEntities;
using BelveNo.Recorder.Business.Components;
using BelveNo.Recorder.Entities;
using BelveNo.Recorder.Constants;
using BelveNo.Recorder.CardProxy;

namespace BelveNo.Recorder.Business.Cards
{
  internal class TuneLiveStreamOperation : DbOperation
  {
    public CardError Execute(ref CardLiveStream cardStream, Guid serviceId)
    {
      Card card;
      Service service;
      Satellite satellite;
      // cardStream must not be null, since its CardId is read before any check.
      var error = StartRecordingOperation.GetCardServiceAndSatellite(cardStream.CardId, serviceId, out card, out service, out satellite);
      if (error == CardError.NoError)
      {
        new Configuration.GetStringValueOperation().Execute("TimeshiftFolder");
        var cardController = IoC.Get<ICardController>();
        // Passed by ref, so the controller can assign a different stream to the caller's variable.
        error = cardController.TuneLiveStream(ref cardStream, service, satellite);
      }
      return error;
    }
  }
}
