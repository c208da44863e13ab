/*
 * Starts a live stream on a card for a channel once the shared card, service and satellite checks
 * pass, and otherwise returns their error unchanged. The timeshift folder comes from the card's
 * own TimeshiftFolder setting, with the configured TimeshiftFolder value as the fallback.
 */
using System;
using System.Linq;

using BelveNo.DataContracts;
using BelveNo.Recorder.Business.Common;
using BelveNo.Recorder.BusinessEntities;
using BelveNo.Recorder.Business.Components;
using BelveNo.Recorder.Entities;
using BelveNo.Recorder.Constants;

namespace BelveNo.Recorder.Business.Cards
{
  internal class StartLiveStreamOperation : DbOperation
  {
    public CardError Execute(Guid cardId, Guid channelId, LiveStreamMode mode, out CardLiveStream cardStream)
    {
      // Set first so the out parameter stays null whenever validation fails.
      cardStream = null;
      Card card;
      Service service;
      Satellite satellite;
      var error = StartRecordingOperation.GetCardServiceAndSatellite(cardId, channelId, out card, out service, out satellite);
      if (error == CardError.NoError)
      {
        var cardController = IoC.Get<ICardController>();
        string liveStreamFolder = String.Empty;
        // First throws if the controller's Cards has no entry with this id, even though the
        // database lookup found the card.
        var dbCard = cardController.Cards.First(c => c.CardId == cardId);
        var folderSetting = dbCard.CardSettings.FirstOrDefault(cs => cs.Name == "TimeshiftFolder");
        // A missing setting and a setting with a null or empty value both fall back to the global
        // configuration value.
        if (folderSetting != null && !String.IsNullOrEmpty(folderSetting.Value))
        {
          liveStreamFolder = folderSetting.Value;
        }
        else
        {
          liveStreamFolder = new Configuration.GetStringValueOperation().Execute("TimeshiftFolder");
        }
        
        error = cardController.StartLiveStream(cardId, service, satellite, mode, liveStreamFolder, out cardStream);
      }
      return error;
    }
  }
}
