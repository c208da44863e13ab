/*
 * Starts a live stream for a card on a channel. It first resolves the card, service and satellite,
 * and only if that succeeds does it ask the card controller to start the stream with a timeshift
 * folder. The card's own TimeshiftFolder setting is used when it is set and non-empty; otherwise
 * the global TimeshiftFolder value is read.
 */
using System;
using System.Linq;

using BelveNo.Recorder.Business.Common;
using BelveNo.Recorder.Business.Components;
using BelveNo.Recorder.Business.Configuration;
using BelveNo.Recorder.DataContracts;

namespace BelveNo.Recorder.Business.Cards
{
  internal class StartLiveStreamOperation : DbOperation
  {
    public CardError Execute(Guid cardId, Guid channelId, LiveStreamMode mode, out CardLiveStream cardStream)
    {
      // Stays null when the lookup fails, because the controller is then never called.
      cardStream = null;

      Card card;
      Service service;
      Satellite satellite;
      var cardError = StartRecordingOperation.GetCardServiceAndSatellite(cardId, channelId, out card, out service, out satellite);
      if (cardError == CardError.Success)
      {
        var cardController = IoC.Get<ICardController>();

        string timeshiftFolder = String.Empty;
        // First throws if the controller holds no card with this id.
        var c = cardController.Cards.First(card2 => card2.CardId == cardId);
        CardSetting cardTimeshiftFolderSetting = c.CardSettings.FirstOrDefault(cs => cs.Name == "TimeshiftFolder");
        if (cardTimeshiftFolderSetting != null && !String.IsNullOrEmpty(cardTimeshiftFolderSetting.Value))
        {
          timeshiftFolder = cardTimeshiftFolderSetting.Value;
        }
        else
        {
          timeshiftFolder = new GetStringValueOperation().Execute("TimeshiftFolder");
        }

        cardError = cardController.StartLiveStream(cardId, service, satellite, mode, timeshiftFolder, out cardStream);
      }
      return cardError;
    }
  }
}
