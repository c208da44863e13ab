/*
 * Exposes card operations as static methods: listing, saving and deleting cards, starting, tuning,
 * keeping alive and stopping streams, and EPG grab bookkeeping. Most methods create a fresh
 * operation object per call and return its result unchanged. Stream-state and EPG queries instead
 * go straight to the ICardController, which is resolved from IoC on every call. The internal
 * members let other business code reach the configured-card load and the save path directly.
 */
using System;
using System.Collections.Generic;

using BelveNo.Recorder.Business.Cards;
using BelveNo.Recorder.Business.Common;
using BelveNo.Recorder.Business.Components;
using BelveNo.Recorder.BusinessEntities;
using BelveNo.Recorder.Constants;
using BelveNo.Recorder.Entities;
using BelveNo.Recorder.InternalContracts;
using BelveNo.Recorder.Business.WorkerThreads;

namespace BelveNo.Recorder.Business
{
  public static class CardsFacade
  {
    public static IList<Card> GetCards()
    {
      // GetCards and GetInstalledCards share one operation and differ only in this flag.
      bool allCards = true;
      return (new GetCardsOperation()).Execute(allCards);
    }

    public static IList<Card> GetCardsByCardType(CardType cardTypes)
    {
      // The first argument is fixed to true. Only the card type varies per call.
      return (new GetCardsByCardTypeOperation()).Execute(true, cardTypes);
    }

    public static IList<Card> GetInstalledCards()
    {
      return (new GetCardsOperation()).Execute(false);
    }

    public static IList<Card> GetConfiguredCards(bool includeCardSettings)
    {
      return (new GetConfiguredCardsOperation()).Execute(includeCardSettings);
    }

    public static IList<Card> GetCardsForService(Guid serviceId, bool enabledOnly)
    {
      return (new GetCardsForServiceOperation()).Execute(serviceId, enabledOnly);
    }

    public static Card GetCardById(Guid cardId)
    {
      return (new GetCardByIdOperation()).Execute(cardId);
    }

    public static void SaveCards(IList<Card> cards, bool saveCardSettings)
    {
      // Public and internal saves run the same SaveCardsOperation.
      InternalSaveCards(cards, saveCardSettings);
    }

    /// <summary>
    /// Only cards the controller does not currently report as present are deleted, and the
    /// remaining cards are then renumbered.
    /// </summary>
    public static void DeleteCards(IList<Guid> cardIds)
    {
      (new DeleteCardsOperation()).Execute(cardIds);
    }

    public static void SaveCard(Card card)
    {
      (new SaveCardOperation()).Execute(card);
    }

    /// <summary>
    /// The error code and the out stream both come from the operation unchanged.
    /// </summary>
    public static CardError StartTransponderDump(Guid cardId, Guid serviceId, string dumpFolder, int maximumDurationSeconds, out CardDumpStream cardStream)
    {
      return (new StartTransponderDumpOperation()).Execute(cardId, serviceId, dumpFolder, maximumDurationSeconds, out cardStream);
    }

    public static CardError StartRecording(Guid cardId, Guid serviceId, string filePath, int maximumDurationSeconds, bool skipDecoding, out CardRecordingStream cardStream)
    {
      return (new StartRecordingOperation()).Execute(cardId, serviceId, filePath, maximumDurationSeconds, skipDecoding, out cardStream);
    }

    public static CardError StartLiveStream(Guid cardId, Guid serviceId, LiveStreamMode mode, out CardLiveStream cardStream)
    {
      return (new StartLiveStreamOperation()).Execute(cardId, serviceId, mode, out cardStream);
    }

    /// <summary>
    /// cardStream is passed by ref, so the operation can replace the caller's stream object while
    /// retuning to serviceId.
    /// </summary>
    public static CardError TuneLiveStream(ref CardLiveStream cardStream, Guid serviceId)
    {
      return (new TuneLiveStreamOperation()).Execute(ref cardStream, serviceId);
    }

    /// <summary>
    /// A stream is identified by card id plus stream id. The controller decides whether that stream
    /// still exists.
    /// </summary>
    public static CardError KeepStreamAlive(Guid cardId, Guid cardStreamId)
    {
      ICardController cardController = IoC.Get<ICardController>();
      return cardController.KeepStreamAlive(cardId, cardStreamId);
    }

    public static CardError StopStream(CardStream cardStream)
    {
      // Unpacks the stream's two ids so both overloads reach the same controller call. A null
      // cardStream throws before the controller is reached.
      return StopStream(cardStream.CardId, cardStream.CardStreamId);
    }

    public static CardError StopStream(Guid cardId, Guid cardStreamId)
    {
      ICardController cardController = IoC.Get<ICardController>();
      return cardController.StopStream(cardId, cardStreamId);
    }

    public static bool IsStreamActive(Guid cardId, Guid cardStreamId)
    {
      ICardController cardController = IoC.Get<ICardController>();
      return cardController.IsStreamActive(cardId, cardStreamId);
    }

    public static IList<CardStream> GetActiveStreams(Guid cardId)
    {
      ICardController cardController = IoC.Get<ICardController>();
      return cardController.GetActiveStreams(cardId);
    }

    public static void CouldNotGrabEpgOnService(Guid cardId, Guid serviceId)
    {
      ICardController cardController = IoC.Get<ICardController>();
      // The failure is recorded per card and service in the controller. What follows from it is up
      // to the controller.
      cardController.CouldNotGrabEpgOnService(cardId, serviceId);
    }

    public static BusinessEntities.Service GetNextServiceToGrabEpg(Guid cardId, out Satellite satellite, out EpgSettings settings)
    {
      ICardController cardController = IoC.Get<ICardController>();
      // The controller picks the next service for this card and returns its satellite and EPG
      // settings through the out parameters.
      return cardController.GetNextServiceToGrabEpg(cardId, out satellite, out settings);
    }

    public static EpgSettings GetEpgSettings()
    {
      ICardController cardController = IoC.Get<ICardController>();
      return cardController.GetEpgSettings();
    }

    public static void Heartbeat(Guid cardId)
    {
      (new HeartbeatOperation()).Execute(cardId);
    }

    public static void OnEpgGrabbed(Guid cardId, List<EpgChannel> epgChannels)
    {
      (new OnEpgGrabbedOperation()).Execute(cardId, epgChannels);
    }

    internal static IList<Card> InternalGetConfiguredCards()
    {
      // Passes true for both flags of the internal operation, whereas UpdateCardNumbersOperation
      // passes false for both.
      return (new InternalGetConfiguredCardsOperation()).Execute(true, true);
    }

    internal static void InternalSaveCards(IList<Card> cards, bool saveCardSettings)
    {
      (new SaveCardsOperation()).Execute(cards, saveCardSettings);
    }

    internal static CardError KeepStreamAlive(CardStream cardStream)
    {
      // Goes through the public Guid overload, so both stream-alive paths behave the same.
      return CardsFacade.KeepStreamAlive(cardStream.CardId, cardStream.CardStreamId);
    }
  }
}
