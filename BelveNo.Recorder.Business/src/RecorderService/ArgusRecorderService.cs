/*
 * Tuner cards are picked for recordings and live TV, recordings are started, the recording and
 * timeshift share folders are reported, and live streams are kept in step with what the cards are
 * actually streaming. Cards are chosen from the candidates that _linkedServicesCache returns for a
 * channel, usually in descending card-number order, and a card can be shared only when every
 * stream on it stays on one transponder and within its CamLimit. Live streams are tracked in two
 * dictionaries keyed by the stream's RTSP URL: one holds the client LiveStream and the other the
 * card-level CardLiveStream. StartLiveStream adds each pair, and the stop, keep-alive and
 * reconciliation paths remove each pair. Callers identify cards by their card number written as a
 * decimal string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BelveNo.Common.Logging;
using BelveNo.Common.Recorders;
using BelveNo.DataContracts;
using BelveNo.Recorder.Business.Components;
using BelveNo.Recorder.Business.Common;
using BelveNo.Recorder.DataContracts;
using System.Diagnostics;
using BelveNo.DataContracts.Tuning;
using System.Globalization;
using BelveNo.Common;
using System.IO;

namespace BelveNo.Recorder.Business.RecorderService
{
  public class ArgusRecorderService : ThreadedRecorderService<RecordingThread>
  {
    /// <summary>
    /// Result of GetCardAllocationStatus. Free means the candidate is not the card of the
    /// allocation being checked. CanShareAllocation means it is that card and can also take the
    /// requested channel. Allocated means it is that card and cannot.
    /// </summary>
    private enum CardAllocationStatus
    {
      Free,
      CanShareAllocation,
      Allocated
    }

    /// <summary>
    /// Supplies the candidate cards plus the LinkedService for a Channel, and also looks up a
    /// LinkedService by channel type and id. Every tuning decision here starts from it.
    /// </summary>
    private LinkedServicesCache _linkedServicesCache = new LinkedServicesCache();
    /// <summary>
    /// Client-facing live streams keyed by RtspUrl. GetLiveStreams and GetLiveStream match these
    /// keys against a card stream's StreamUri.
    /// </summary>
    private Dictionary<string, LiveStream> _liveStreams = new Dictionary<string, LiveStream>();
    /// <summary>
    /// Card-level stream for each key in _liveStreams. TryTuneLiveStream treats a stream as known
    /// only when both dictionaries hold its key.
    /// </summary>
    private Dictionary<string, CardLiveStream> _cardLiveStreams = new Dictionary<string, CardLiveStream>();
    private object _liveStreamsLock = new object();

    /// <summary>
    /// Appears in the log messages written by StartRecording.
    /// </summary>
    protected override string Name => "BELVENO";

    /// <summary>
    /// Returns the number of the card to record on, as a string, or null if no card fits. For each
    /// already-allocated card, the candidates are split three ways: those that can share it, which
    /// are kept as the choice, those it blocks, which are dropped, and those it leaves free. If
    /// nothing can be shared, the first remaining candidate with a tuning is used.
    /// </summary>
    public override string AllocateCard(Channel channel, IList<CardChannelAllocation> alreadyAllocated, bool useReversePriority)
    {
      try
      {
        LinkedService linkedService;
        List<Card> alternativeCards = _linkedServicesCache.GetCardsAndServiceForChannel(channel, out linkedService);
        // With useReversePriority the order multiplier is 1, giving ascending card numbers.
        // Otherwise it is -1, which reverses the comparison. For cards 1, 2 and 3, the default
        // order is 3, 2, 1 and the reverse-priority order is 1, 2, 3.
        int order = useReversePriority ? 1 : -1;
        alternativeCards.Sort((Card c1, Card c2) => order * c1.CardNumber.CompareTo(c2.CardNumber));

        Card cardToUse = null;
        foreach (CardChannelAllocation allocation in alreadyAllocated)
        {
          // Allocation card ids are card numbers, so GetCardById parses them. An allocation whose
          // card no longer exists is skipped.
          Card allocatedCard = this.GetCardById(allocation.CardId);

          if (allocatedCard != null)
          {
            List<Card> allocatedAlternativeCards = new List<Card>();
            foreach (Card card in alternativeCards)
            {
              // sameCard is true only for a candidate that is a different card from allocatedCard
              // but carries the same non-null HybridUniqueKey. Such a candidate is always treated
              // as Allocated, so it is dropped.
              bool sameCard = card.CardId != allocatedCard.CardId
                && allocatedCard.HybridUniqueKey.HasValue && allocatedCard.HybridUniqueKey == card.HybridUniqueKey;
              CardAllocationStatus cardAllocationStatus = sameCard ? CardAllocationStatus.Allocated : GetCardAllocationStatus(card, channel.ChannelId, linkedService, allocatedCard, allocation, alreadyAllocated);

              if (cardAllocationStatus == CardAllocationStatus.Allocated)
              {
                allocatedAlternativeCards.Add(card);
              }
              else if (cardAllocationStatus == CardAllocationStatus.CanShareAllocation
                && cardToUse == null)
              {
                cardToUse = card;
              }
            }

            // Cards this allocation blocks are taken out of the candidates. If the card kept by an
            // earlier allocation's pass is blocked here, the choice is cleared. For example, card
            // 2 is shareable for allocation A but blocked by allocation B, so cardToUse goes back
            // to null.
            foreach (Card card in allocatedAlternativeCards)
            {
              if (cardToUse == card)
              {
                cardToUse = null;
              }
              alternativeCards.Remove(card);
            }
          }
        }

        // Fallback: the first candidate still present that the channel has a tuning for. Cards
        // that any allocation blocked were removed above and can no longer be picked.
        if (cardToUse == null)
        {
          foreach (Card card in alternativeCards)
          {
            ITuning tuning = linkedService.GetTuning(card.CardType);
            if (tuning != null)
            {
              cardToUse = card;
              break;
            }
          }
        }

        if (cardToUse != null)
        {
          // Yields null, not a number, if the card has left the controller's Cards since it was
          // listed.
          return GetCardNumberAsId(cardToUse);
        }
      }
      catch (Exception ex)
      {
        // Any failure, including a non-numeric card id in GetCardById, is logged and reported as
        // no card found.
        this.Log(TraceEventType.Error, ex.ToString());
      }
      return null;
    }

    /// <summary>
    /// Starts a RecordingThread for the allocated card and the channel's service. It returns false,
    /// and logs why, when the card or the channel's service cannot be found or when
    /// RecordingThreads.StartNewThread refuses the thread. Exceptions are logged and rethrown.
    /// </summary>
    public override bool StartRecording(string schedulerBaseUrl, CardChannelAllocation channelAllocation, DateTime startTimeUtc, DateTime stopTimeUtc, UpcomingProgram recordingProgram, string suggestedBaseFileName)
    {
      try
      {
        bool recordingStarted = false;
        Card allocatedCard = this.GetCardById(channelAllocation.CardId);
        if (allocatedCard != null)
        {
          LinkedService linkedChannel = _linkedServicesCache.GetLinkedService(channelAllocation.ChannelType, channelAllocation.ChannelId);
          if (linkedChannel.Service != null)
          {
            Service allocatedService = RecorderAdminFacade.GetServiceById(linkedChannel.Service.ServiceId);
            recordingStarted = this.RecordingThreads.StartNewThread(new RecordingThread(this, this.RecorderId, schedulerBaseUrl, channelAllocation, startTimeUtc, stopTimeUtc, recordingProgram, suggestedBaseFileName, allocatedCard, allocatedService));
            if (!recordingStarted)
            {
              this.Log(TraceEventType.Error, "{0} - Already recording {1}", this.Name, recordingProgram.CreateProgramTitle());
            }
          }
          else
          {
            this.Log(TraceEventType.Error, "{0} - Channel {1} not found", this.Name, channelAllocation.ChannelName);
          }
        }
        else
        {
          this.Log(TraceEventType.Error, "{0} - Card {1} not found", this.Name, channelAllocation.CardId);
        }
        return recordingStarted;
      }
      catch (Exception ex)
      {
        this.Log(TraceEventType.Error, ex.ToString());
        throw;
      }
    }

    /// <summary>
    /// Only the allocation's own card can be something other than Free, and then only if the
    /// requested channel has a tuning for its type; otherwise even that card comes back Free. The
    /// card can be shared if CamLimit is 0 (no limit) or if it decodes fewer distinct other
    /// channels than CamLimit, and, in either case, if the allocated channel's service is on the
    /// same transponder.
    /// </summary>
    private CardAllocationStatus GetCardAllocationStatus(Card card, Guid channelId, LinkedService linkedChannel, Card allocatedCard, CardChannelAllocation allocation, IList<CardChannelAllocation> alreadyAllocated)
    {
      ITuning tuning = linkedChannel.GetTuning(card.CardType);
      if (card.CardId == allocatedCard.CardId && tuning != null)
      {
        // For example, with CamLimit 2 and card "3" already allocated to channels A and B, a
        // request for C counts 2, which is not below 2, so the card is Allocated. If the
        // allocations were A and C, the count would be 1 and the card could be shared.
        if (card.CamLimit == 0 || CountNumTimesUniquelyAllocated(alreadyAllocated, allocation.CardId, channelId) < card.CamLimit)
        {
          LinkedService allocatedService = _linkedServicesCache.GetLinkedService(allocation.ChannelType, allocation.ChannelId);
          if (allocatedService.Service != null && IsSameTransponder(allocatedCard.CardType, tuning, allocatedService))
          {
            return CardAllocationStatus.CanShareAllocation;
          }
        }
        return CardAllocationStatus.Allocated;
      }
      return CardAllocationStatus.Free;
    }

    /// <summary>
    /// Counts the distinct channels allocated to cardId, excluding ignoreChannelId. That id is put
    /// into the set first, so it is never counted. Allocations to cardId on X, X and Y with Y
    /// ignored give 1.
    /// </summary>
    protected int CountNumTimesUniquelyAllocated(IList<CardChannelAllocation> alreadyAllocated, string cardId, Guid ignoreChannelId)
    {
      HashSet<Guid> uniquelyAllocated = new HashSet<Guid>();
      uniquelyAllocated.Add(ignoreChannelId);
      int numTimesAllocated = 0;
      foreach (CardChannelAllocation allocation in alreadyAllocated)
      {
        if (allocation.CardId == cardId && !uniquelyAllocated.Contains(allocation.ChannelId))
        {
          uniquelyAllocated.Add(allocation.ChannelId);
          numTimesAllocated += 1;
        }
      }
      return numTimesAllocated;
    }

    public override List<string> GetRecordingShares()
    {
      // The "RecordingFolder" key is used both as the card setting name and as the recorder-wide
      // configuration key.
      return this.CreateSharesResult("RecordingFolder");
    }

    public override List<string> GetTimeshiftShares()
    {
      // The "TimeshiftFolder" key is used the same way for timeshift folders.
      return this.CreateSharesResult("TimeshiftFolder");
    }

    /// <summary>
    /// Collects the folder each enabled card has set under configKey. Once any card lacks the
    /// setting or has it empty, the recorder-wide folder for the same key is added as well. With no
    /// enabled cards the result is empty, because the recorder-wide folder is only added on a
    /// card's behalf. Exceptions are logged and rethrown.
    /// </summary>
    private List<string> CreateSharesResult(string configKey)
    {
      try
      {
        List<string> shares = new List<string>();
        bool needRecorderShare = false;
        ICardController cardController = IoC.Get<ICardController>();
        foreach (Card card in cardController.EnabledCards)
        {
          CardSetting cardSetting = card.CardSettings.FirstOrDefault(s => s.Name == configKey);
          if (cardSetting != null
            && !String.IsNullOrEmpty(cardSetting.Value))
          {
            ArgusRecorderService.AddSharesFolder(shares, cardSetting.Value);
          }
          else
          {
            needRecorderShare = true;
          }
        }

        if (needRecorderShare)
        {
          string recordingFolder = RecorderAdminFacade.GetConfigurationStringValue(configKey);
          ArgusRecorderService.AddSharesFolder(shares, recordingFolder);
        }
        return shares;
      }
      catch (Exception ex)
      {
        this.Log(TraceEventType.Error, ex.ToString());
        throw;
      }
    }

    /// <summary>
    /// Adds the UNC form of folder when ShareExplorer can map it, and the local path otherwise.
    /// Duplicates are skipped through List.Contains, which compares strings exactly, so paths that
    /// differ only in case are both kept.
    /// </summary>
    private static void AddSharesFolder(List<string> shares, string folder)
    {
      string uncPath = ShareExplorer.GetUncPathForLocalPath(folder);
      if (!String.IsNullOrEmpty(uncPath))
      {
        if (!shares.Contains(uncPath))
        {
          shares.Add(uncPath);
        }
      }
      else if (!shares.Contains(folder))
      {
        shares.Add(folder);
      }
    }

    protected override void OnWriteLog(TraceEventType severity, string message)
    {
      // Sends the log entries raised through this.Log to the common Logger.
      Logger.Write(severity, message);
    }

    #region Live stream

    /// <summary>
    /// Tunes a live stream for the channel, trying candidate cards from highest to lowest card
    /// number. If an upcoming recording's card and service can be resolved, the first attempt also
    /// requires that card to stay on the recording's transponder. When that attempt ends with
    /// CouldNotBeRetuned or NoFreeCardFound, it is retried without the reservation. Exceptions are
    /// logged and reported as GeneralError.
    /// </summary>
    public override LiveStreamResult TuneLiveStream(Channel channel, CardChannelAllocation upcomingRecordingAllocation, ref LiveStream liveStream)
    {
      try
      {
        LinkedService linkedChannel;
        List<Card> alternativeCards = _linkedServicesCache.GetCardsAndServiceForChannel(channel, out linkedChannel);
        alternativeCards.Sort((Card c1, Card c2) => -c1.CardNumber.CompareTo(c2.CardNumber));

        Guid? nextRecordingCardId = null;
        LinkedService nextRecordingService = null;
        if (upcomingRecordingAllocation != null)
        {
          Card allocatedCard = this.GetCardById(upcomingRecordingAllocation.CardId);
          LinkedService linkedService = _linkedServicesCache.GetLinkedService(upcomingRecordingAllocation.ChannelType, upcomingRecordingAllocation.ChannelId);
          if (allocatedCard != null && linkedService != null)
          {
            nextRecordingCardId = allocatedCard.CardId;
            nextRecordingService = linkedService;
          }
        }

        // Shared by both attempts, so each card's active streams are fetched from the facade at
        // most once per call.
        Dictionary<Guid, IList<CardStream>> activeStreamsByCardCache = new Dictionary<Guid, IList<CardStream>>();

        LiveStreamResult result = TryTuneLiveStream(channel, ref liveStream, linkedChannel, alternativeCards, nextRecordingCardId, nextRecordingService, activeStreamsByCardCache);
        if (result == LiveStreamResult.CouldNotBeRetuned || result == LiveStreamResult.NoFreeCardFound)
        {
          if (nextRecordingCardId != null)
          {
            // liveStream is passed by ref. The first attempt may already have stopped an unknown
            // stream and set it to null, or replaced a known one with the tracked instance, so
            // this retry starts from that updated value.
            result = TryTuneLiveStream(channel, ref liveStream, linkedChannel, alternativeCards, null, null, activeStreamsByCardCache);
          }
        }
        return result;
      }
      catch (Exception ex)
      {
        this.Log(TraceEventType.Error, ex.ToString());
        return LiveStreamResult.GeneralError;
      }
    }

    /// <summary>
    /// Two paths. A stream already tracked is retuned only on the card it is using. Any other
    /// stream is stopped, and a fresh stream is started on the first suitable card. The retune path
    /// never falls back to another card: if its card is not a candidate or is not usable, the
    /// result is CouldNotBeRetuned.
    /// </summary>
    private LiveStreamResult TryTuneLiveStream(Channel channel, ref LiveStream liveStream,
      LinkedService linkedService, List<Card> availableCards,
      Guid? nextRecordingCardId, LinkedService nextRecordingService,
      Dictionary<Guid, IList<CardStream>> activeStreamsByCardCache)
    {
      if (liveStream != null && _cardLiveStreams.ContainsKey(liveStream.RtspUrl) && _liveStreams.ContainsKey(liveStream.RtspUrl))
      {
        CardLiveStream cardLiveStream = _cardLiveStreams[liveStream.RtspUrl];
        // Replaces the caller's reference with the tracked instance, so the updates below reach
        // both the caller and _liveStreams.
        liveStream = _liveStreams[liveStream.RtspUrl];
        foreach (Card alternativeCard in availableCards)
        {
          if (alternativeCard.CardId == cardLiveStream.CardId)
          {
            // Passing cardLiveStream keeps the stream being retuned from counting against its own
            // card's transponder and CamLimit check. The recording reservation applies only when
            // this is the recording's card.
            if (IsCardFreeOrUsingSameTransponder(alternativeCard, linkedService, cardLiveStream, (alternativeCard.CardId == nextRecordingCardId ? nextRecordingService : null), activeStreamsByCardCache))
            {
              this.Log("TuneLiveTvStream(): re-tuning card #{0} from {1} to {2}", alternativeCard.CardNumber, cardLiveStream.ServiceDisplayName, linkedService.Service.DisplayName);
              CardError cardError = RecorderAdminFacade.TuneLiveStream(ref cardLiveStream, linkedService.Service.ServiceId);
              if (cardError == CardError.Success)
              {
                liveStream.Channel = channel;
                // A timeshift file with no UNC mapping cannot be offered to clients. The stream is
                // stopped and the channel is reported as unavailable.
                liveStream.TimeshiftFile = this.GetUncTsBuffer(cardLiveStream);
                if (String.IsNullOrEmpty(liveStream.TimeshiftFile))
                {
                  RecorderAdminFacade.StopStream(cardLiveStream);
                  return LiveStreamResult.ChannelNotAvailable;
                }
                liveStream.StreamLastAliveTimeUtc = DateTime.UtcNow;
                // The facade may have replaced cardLiveStream through ref, so the stored card
                // stream is refreshed.
                _cardLiveStreams[liveStream.RtspUrl] = cardLiveStream;
                return LiveStreamResult.Success;
              }
              else
                if (cardError == CardError.FailedToCreateGraph
                  || cardError == CardError.FailedToConnectGraph
                  || cardError == CardError.FailedToStartTimeshifting
                  || cardError == CardError.TunerInUseByOtherApplication
                  || cardError == CardError.FailedToTune
                  || cardError == CardError.FailedToRunGraph)
              {
                return LiveStreamResult.ChannelNotAvailable;
              }
              else if (cardError == CardError.NoSignal)
              {
                return LiveStreamResult.NoSignal;
              }
            }
          }
        }
        return LiveStreamResult.CouldNotBeRetuned;
      }
      // The stream is not tracked here. StopLiveStream does nothing for unknown URLs, so this
      // mainly drops the stale reference before a fresh tune.
      if (liveStream != null)
      {
        StopLiveStream(liveStream);
        liveStream = null;
      }

      List<Guid> usedHybridUniqueKeys = new List<Guid>();
      List<Card> availableCardsCopy = new List<Card>(availableCards);
      // Only the first card of each hybrid group, by sort order, is tried. Its key is recorded
      // even when the card was busy, so its sibling inputs are skipped as well.
      foreach (Card alternativeCard in availableCardsCopy)
      {
        if (alternativeCard.HybridUniqueKey != null
          && usedHybridUniqueKeys.Contains(alternativeCard.HybridUniqueKey.Value))
        {
          continue;
        }
        if (IsCardFreeOrUsingSameTransponder(alternativeCard, linkedService, null, (alternativeCard.CardId == nextRecordingCardId ? nextRecordingService : null), activeStreamsByCardCache))
        {
          this.Log("TuneLiveTvStream(): tuning card #{0} to {1}", alternativeCard.CardNumber, linkedService.Service.DisplayName);
          LiveStreamResult result = this.StartLiveStream(alternativeCard, channel, linkedService, out liveStream);
          // Any definite outcome, whether success, ChannelNotAvailable, NoSignal or GeneralError,
          // ends the search. Only NoFreeCardFound, which comes from CardError.NoModerator, moves
          // on to the next card.
          if (result != LiveStreamResult.NoFreeCardFound)
          {
            return result;
          }
        }
        if (alternativeCard.HybridUniqueKey != null)
        {
          usedHybridUniqueKeys.Add(alternativeCard.HybridUniqueKey.Value);
        }
      }
      return LiveStreamResult.NoFreeCardFound;
    }

    /// <summary>
    /// Starts timeshifting and streaming on the card. On success, the new LiveStream and its card
    /// stream are registered under the lock. The facade's card errors are mapped onto
    /// LiveStreamResult, and any error not listed leaves GeneralError.
    /// </summary>
    private LiveStreamResult StartLiveStream(Card card, Channel channel, LinkedService linkedChannel, out LiveStream liveStream)
    {
      LiveStreamResult result = LiveStreamResult.GeneralError;
      liveStream = null;

      CardLiveStream cardLiveStream;
      CardError cardError = RecorderAdminFacade.StartLiveStream(card.CardId, linkedChannel.Service.ServiceId, LiveStreamMode.TimeshiftingAndStreaming, out cardLiveStream);
      if (cardError == CardError.Success)
      {
        liveStream = new LiveStream(channel, cardLiveStream.StreamUri);
        liveStream.TimeshiftFile = this.GetUncTsBuffer(cardLiveStream);
        if (String.IsNullOrEmpty(liveStream.TimeshiftFile))
        {
          RecorderAdminFacade.StopStream(cardLiveStream);
          result = LiveStreamResult.ChannelNotAvailable;
        }
        else
        {
          liveStream.Channel = channel;
          // CardId is the card number in invariant-culture digits, matching the card ids used by
          // AllocateCard and GetCardById.
          liveStream.CardId = cardLiveStream.CardNumber.ToString(CultureInfo.InvariantCulture);
          liveStream.StreamLastAliveTimeUtc = DateTime.UtcNow;
          lock (_liveStreamsLock)
          {
            _liveStreams[liveStream.RtspUrl] = liveStream;
            _cardLiveStreams[liveStream.RtspUrl] = cardLiveStream;
          }
          result = LiveStreamResult.Success;
        }
      }
      else if (cardError == CardError.FailedToCreateGraph
        || cardError == CardError.FailedToConnectGraph
        || cardError == CardError.FailedToStartTimeshifting
        || cardError == CardError.TunerInUseByOtherApplication
        || cardError == CardError.NotReceiving)
      {
        this.Log(TraceEventType.Error, "TuneLiveTvStream(): failed to tune to {0}, error {1}", linkedChannel.Service.DisplayName, cardError);
        result = LiveStreamResult.ChannelNotAvailable;
      }
      else if (cardError == CardError.NoSignal)
      {
        result = LiveStreamResult.NoSignal;
      }
      else if (cardError == CardError.NoModerator)
      {
        result = LiveStreamResult.NoFreeCardFound;
      }
      return result;
    }

    /// <summary>
    /// Builds the client-visible timeshift path by mapping the file's local folder to a UNC share
    /// and then appending the file name. For example, a folder D:\Timeshift shared as \\server\ts
    /// gives \\server\ts\live1.ts. It returns null, after logging, when no share covers the folder.
    /// </summary>
    private string GetUncTsBuffer(CardLiveStream cardLiveStream)
    {
      string tsBuffer = null;
      string localFolder = Path.GetDirectoryName(cardLiveStream.TimeshiftFile);
      string uncFolder = ShareExplorer.GetUncPathForLocalPath(localFolder);
      if (!String.IsNullOrEmpty(uncFolder))
      {
        tsBuffer = Path.Combine(uncFolder, Path.GetFileName(cardLiveStream.TimeshiftFile));
      }
      else
      {
        this.Log(TraceEventType.Error, "Failed to convert '{0}' to UNC path, please add required share", localFolder);
      }
      return tsBuffer;
    }

    /// <summary>
    /// Stops a tracked stream through the facade and always forgets it afterwards, even when
    /// stopping reports an error. Untracked streams are ignored. Exceptions are logged and not
    /// rethrown.
    /// </summary>
    public override void StopLiveStream(LiveStream liveStream)
    {
      try
      {
        if (_liveStreams.ContainsKey(liveStream.RtspUrl))
        {
          CardLiveStream cardLiveStream = _cardLiveStreams[liveStream.RtspUrl];
          CardError error = RecorderAdminFacade.StopStream(cardLiveStream);
          if (error != CardError.Success)
          {
            this.Log(TraceEventType.Error, "Failed to stop live stream '{0}', error: {1}", liveStream.RtspUrl, error);
          }
          lock (_liveStreamsLock)
          {
            _liveStreams.Remove(liveStream.RtspUrl);
            _cardLiveStreams.Remove(liveStream.RtspUrl);
          }
        }
      }
      catch (Exception ex)
      {
        this.Log(TraceEventType.Error, ex.ToString());
      }
    }

    /// <summary>
    /// Reconciles tracking with the cards. Each card's active live streams are collected by
    /// StreamUri. Tracked streams a card no longer reports are forgotten and left out of the
    /// result, and card streams that nothing here tracks are stopped. On an exception, such as Add
    /// meeting the same StreamUri twice, the error is logged and the streams gathered so far are
    /// returned.
    /// </summary>
    public override IList<LiveStream> GetLiveStreams()
    {
      List<LiveStream> liveStreams = new List<LiveStream>();
      try
      {
        List<Card> cards = new List<Card>(RecorderAdminFacade.GetCards());
        cards.Sort((Card c1, Card c2) => c1.CardNumber.CompareTo(c2.CardNumber));
        Dictionary<string, CardLiveStream> allCardStreams = new Dictionary<string, CardLiveStream>();
        foreach (Card card in cards)
        {
          IList<CardStream> cardStreams = RecorderAdminFacade.GetActiveStreams(card.CardId);
          if (cardStreams != null)
          {
            foreach (CardStream cardStream in cardStreams)
            {
              CardLiveStream cardLiveStream = cardStream as CardLiveStream;
              if (cardLiveStream != null)
              {
                allCardStreams.Add(cardLiveStream.StreamUri, cardLiveStream);
              }
            }
          }
        }
        List<string> deadStreams = new List<string>();
        foreach (LiveStream liveStream in _liveStreams.Values)
        {
          if (allCardStreams.ContainsKey(liveStream.RtspUrl))
          {
            liveStreams.Add(liveStream);
          }
          else
          {
            deadStreams.Add(liveStream.RtspUrl);
          }
        }
        lock (_liveStreamsLock)
        {
          foreach (string rtspUrl in deadStreams)
          {
            _liveStreams.Remove(rtspUrl);
            _cardLiveStreams.Remove(rtspUrl);
          }
        }
        // This runs after the dead entries are removed, so only streams that were never tracked
        // get stopped.
        foreach (string rtspUrl in allCardStreams.Keys)
        {
          if (!_liveStreams.ContainsKey(rtspUrl))
          {
            RecorderAdminFacade.StopStream(allCardStreams[rtspUrl]);
          }
        }
      }
      catch (Exception ex)
      {
        this.Log(TraceEventType.Error, ex.ToString());
      }

      return liveStreams;
    }

    /// <summary>
    /// Copies the caller's alive time onto the tracked stream and pings the card stream. If the
    /// ping fails, the stream is forgotten without being stopped. It returns false for untracked
    /// streams, failed pings and exceptions, which are logged by message only.
    /// </summary>
    public override bool KeepLiveStreamAlive(LiveStream liveStream)
    {
      try
      {
        if (_liveStreams.ContainsKey(liveStream.RtspUrl))
        {
          _liveStreams[liveStream.RtspUrl].StreamLastAliveTimeUtc = liveStream.StreamLastAliveTimeUtc;
          CardLiveStream cardLiveStream = _cardLiveStreams[liveStream.RtspUrl];
          if (RecorderAdminFacade.KeepStreamAlive(cardLiveStream) == CardError.Success)
          {
            return true;
          }
          lock (_liveStreamsLock)
          {
            _liveStreams.Remove(liveStream.RtspUrl);
            _cardLiveStreams.Remove(liveStream.RtspUrl);
          }
        }
      }
      catch (Exception ex)
      {
        this.Log(TraceEventType.Error, ex.Message);
      }
      return false;
    }

    /// <summary>
    /// Returns one state per channel, in the same order as the input. A channel is Available if
    /// some card, checked from highest number down and one per hybrid group, could carry it
    /// alongside that card's current streams. The caller's own stream is not counted against its
    /// card. Channels with no candidate cards are NotAvailableInChannelGroup. Exceptions are logged
    /// and rethrown.
    /// </summary>
    public override IList<ChannelLiveState> GetChannelsLiveState(IList<Channel> channels, LiveStream liveStream)
    {
      try
      {
        List<ChannelLiveState> result = new List<ChannelLiveState>();
        CardLiveStream cardLiveStream = null;
        if (liveStream != null && _cardLiveStreams.ContainsKey(liveStream.RtspUrl))
        {
          cardLiveStream = _cardLiveStreams[liveStream.RtspUrl];
        }
        // One cache for the whole call, so the active streams of a card shared by many channels
        // are fetched only once.
        Dictionary<Guid, IList<CardStream>> activeStreamsByCardCache = new Dictionary<Guid, IList<CardStream>>();
        foreach (Channel channel in channels)
        {
          LinkedService linkedService;
          List<Card> cards = _linkedServicesCache.GetCardsAndServiceForChannel(channel, out linkedService);
          cards.Sort((Card c1, Card c2) => -c1.CardNumber.CompareTo(c2.CardNumber));
          if (cards.Count > 0)
          {
            ChannelLiveState channelLiveState = ChannelLiveState.NotAvailable;
            List<Guid> checkedHybridUniqueKeys = new List<Guid>();
            foreach (Card card in cards)
            {
              if (card.HybridUniqueKey == null || !checkedHybridUniqueKeys.Contains(card.HybridUniqueKey.Value))
              {
                if (this.IsCardFreeOrUsingSameTransponder(card, linkedService, cardLiveStream, null, activeStreamsByCardCache))
                {
                  ITuning tuning = linkedService.GetTuning(card.CardType);
                  if (tuning != null)
                  {
                    channelLiveState = ChannelLiveState.Available;
                    break;
                  }
                  else
                  {
                    channelLiveState = ChannelLiveState.NotAvailableInChannelGroup;
                  }
                }
              }
              if (card.HybridUniqueKey != null)
              {
                checkedHybridUniqueKeys.Add(card.HybridUniqueKey.Value);
              }
            }
            result.Add(channelLiveState);
          }
          else
          {
            result.Add(ChannelLiveState.NotAvailableInChannelGroup);
          }
        }
        return result;
      }
      catch (Exception ex)
      {
        this.Log(TraceEventType.Error, ex.ToString());
        throw;
      }
    }

    /// <summary>
    /// Combines the tracked stream's tuning with the card's current signal quality and strength.
    /// Fields specific to DVB-T, DVB-S, DVB-C and ATSC come from casting the tuning to that type's
    /// transponder interface, and other card types get only the common fields. It returns null for
    /// an untracked stream or after a logged exception.
    /// </summary>
    public override ServiceTuning GetLiveStreamTuningDetails(LiveStream liveStream)
    {
      try
      {
        if (_liveStreams.ContainsKey(liveStream.RtspUrl))
        {
          CardLiveStream cardLiveStream = _cardLiveStreams[liveStream.RtspUrl];
          int signalQuality;
          int signalStrength;
          ICardController cardController = IoC.Get<ICardController>();
          cardController.GetSignalQuality(cardLiveStream.CardId, out signalQuality, out signalStrength);
          ServiceTuning tuning = new ServiceTuning()
          {
            CardType = cardLiveStream.CardType,
            Frequency = cardLiveStream.Tuning.Frequency,
            InnerFecRate = cardLiveStream.Tuning.InnerFecRate,
            IsFreeToAir = cardLiveStream.Tuning.IsFreeToAir,
            Modulation = cardLiveStream.Tuning.Modulation,
            Name = cardLiveStream.Tuning.Name,
            ONID = cardLiveStream.Tuning.ONID,
            ProviderName = cardLiveStream.Tuning.ProviderName,
            SID = cardLiveStream.Tuning.SID,
            TSID = cardLiveStream.Tuning.TSID,

            SignalQuality = signalQuality,
            SignalStrength = signalStrength
          };

          switch (cardLiveStream.CardType)
          {
            case CardType.DvbT:
              IDvbTTransponder dvbTTransponder = cardLiveStream.Tuning as IDvbTTransponder;
              tuning.Bandwidth = dvbTTransponder.Bandwidth;
              tuning.GuardInterval = dvbTTransponder.GuardInterval;
              tuning.HierarchyAlpha = dvbTTransponder.HierarchyAlpha;
              tuning.LPInnerFecRate = dvbTTransponder.LPInnerFecRate;
              tuning.TransmissionMode = dvbTTransponder.TransmissionMode;
              break;
            case CardType.DvbS:
              IDvbSTransponder dvbSTransponder = cardLiveStream.Tuning as IDvbSTransponder;
              tuning.OrbitalPosition = dvbSTransponder.OrbitalPosition;
              tuning.SymbolRate = dvbSTransponder.SymbolRate;
              tuning.SignalPolarisation = dvbSTransponder.SignalPolarisation;
              tuning.IsDvbS2 = dvbSTransponder.IsDvbS2;
              tuning.RollOff = dvbSTransponder.RollOff;
              tuning.Pilot = dvbSTransponder.Pilot;
              break;
            case CardType.DvbC:
              IDvbCTransponder dvbCTransponder = cardLiveStream.Tuning as IDvbCTransponder;
              tuning.OuterFecRate = dvbCTransponder.OuterFecRate;
              tuning.SymbolRate = dvbCTransponder.SymbolRate;
              break;
            case CardType.Atsc:
              IAtscTransponder atscTransponder = cardLiveStream.Tuning as IAtscTransponder;
              // The common ONID copied above is overwritten with 0 for ATSC.
              tuning.ONID = 0;
              tuning.PhysicalChannel = atscTransponder.PhysicalChannel;
              tuning.SymbolRate = atscTransponder.SymbolRate;
              break;
          }
          return tuning;
        }
      }
      catch (Exception ex)
      {
        this.Log(TraceEventType.Error, ex.Message);
      }
      return null;
    }

    #endregion Live stream

    #region Card helpers

    /// <summary>
    /// Returns the card's number as a string only if the controller still lists a card with the
    /// same CardId.
    /// </summary>
    private string GetCardNumberAsId(Card allocatedCard)
    {
      ICardController cardController = IoC.Get<ICardController>();
      foreach (Card card in cardController.Cards)
      {
        if (card.CardId == allocatedCard.CardId)
        {
          return allocatedCard.CardNumber.ToString();
        }
      }
      return null;
    }

    /// <summary>
    /// Inverse of GetCardNumberAsId: the id must be a card number in decimal text, otherwise
    /// int.Parse throws. It returns null when no controller card has that number.
    /// </summary>
    private Card GetCardById(string cardId)
    {
      int cardNumber = int.Parse(cardId);
      ICardController cardController = IoC.Get<ICardController>();
      foreach (Card card in cardController.Cards)
      {
        if (card.CardNumber == cardNumber)
        {
          return card;
        }
      }
      return null;
    }

    /// <summary>
    /// True when the channel could be added to this card. The channel must have a tuning for the
    /// card's type. Every other non-recording stream on the card, and any reserved next recording,
    /// must be on the same transponder. The card must also stay within CamLimit distinct services.
    /// Recording streams are skipped entirely, and cardLiveStream, the stream being retuned, is
    /// ignored.
    /// </summary>
    private bool IsCardFreeOrUsingSameTransponder(Card card, LinkedService linkedChannel, CardLiveStream cardLiveStream, LinkedService nextRecordingService,
      Dictionary<Guid, IList<CardStream>> activeStreamsByCardCache)
    {
      if (linkedChannel.GetTuning(card.CardType) == null)
      {
        return false;
      }
      IList<CardStream> activeStreams = null;
      // The active-stream lookups are cached per card id when a cache is passed, so one caller's
      // repeated checks query each card at most once.
      if (activeStreamsByCardCache != null && activeStreamsByCardCache.ContainsKey(card.CardId))
      {
        activeStreams = activeStreamsByCardCache[card.CardId];
      }
      else
      {
        activeStreams = RecorderAdminFacade.GetActiveStreams(card.CardId);
        if (activeStreamsByCardCache != null)
        {
          activeStreamsByCardCache[card.CardId] = activeStreams;
        }
      }
      HashSet<Guid> usedServiceIds = new HashSet<Guid>();
      foreach (CardStream cardStream in activeStreams)
      {
        if (cardStream.Type == CardStreamType.Recording)
        {
          continue;
        }
        CardLiveStream cl = cardStream as CardLiveStream;
        if (cl != null && cardLiveStream != null && cl.StreamUri == cardLiveStream.StreamUri)
        {
          continue;
        }
        usedServiceIds.Add(cardStream.ServiceId);
        ITuning allocatedTuning = cardStream.Tuning;
        if (!IsSameTransponder(card.CardType, linkedChannel.GetTuning(card.CardType), allocatedTuning))
        {
          return false;
        }
      }
      // The upcoming recording counts as a service in use and pins the card to its transponder.
      if (nextRecordingService != null)
      {
        usedServiceIds.Add(nextRecordingService.Service.ServiceId);
        if (!IsSameTransponder(card.CardType, linkedChannel.GetTuning(card.CardType), nextRecordingService.GetTuning(card.CardType)))
        {
          return false;
        }
      }
      // A service already decoded on the card needs no extra CAM slot. For example, with CamLimit
      // 1 and another stream on service S1, asking for S1 passes, but asking for S2 fails because
      // 1 is not less than 1.
      if (!usedServiceIds.Contains(linkedChannel.Service.ServiceId)
        && card.CamLimit != 0)
      {
        return usedServiceIds.Count < card.CamLimit;
      }
      return true;
    }

    /// <summary>
    /// Maps a card stream back to the LiveStream tracked for its StreamUri, reading under the lock.
    /// It returns null for non-live streams and for streams not tracked here.
    /// </summary>
    internal LiveStream GetLiveStream(CardStream cardStream)
    {
      CardLiveStream liveStream = cardStream as CardLiveStream;
      if (liveStream != null)
      {
        LiveStream result;
        lock (_liveStreamsLock)
        {
          if (_liveStreams.TryGetValue(liveStream.StreamUri, out result))
          {
            return result;
          }
        }
      }
      return null;
    }

    /// <summary>
    /// Looks up the service by id and compares its tuning for cardType. All the IsSameTransponder
    /// overloads end in the ITuning comparison below.
    /// </summary>
    internal static bool IsSameTransponder(CardType cardType, ITuning tuning, Guid serviceId)
    {
      Service service = RecorderAdminFacade.GetServiceById(serviceId);
      return ArgusRecorderService.IsSameTransponder(cardType, tuning, service.GetTuning(cardType));
    }

    private static bool IsSameTransponder(CardType cardType, ITuning tuning, LinkedService allocatedService)
    {
      return ArgusRecorderService.IsSameTransponder(cardType, tuning, allocatedService.Service.GetTuning(cardType));
    }

    private static bool IsSameTransponder(CardType cardType, ITuning tuning, Service allocatedService)
    {
      return ArgusRecorderService.IsSameTransponder(cardType, tuning, allocatedService.GetTuning(cardType));
    }

    /// <summary>
    /// For ATSC, a negative frequency means tuning by physical channel. Both tunings must then have
    /// a negative frequency and the same physical channel, and otherwise frequency, modulation and
    /// symbol rate must match. Other types must match frequency, modulation and inner FEC rate.
    /// DVB-S also needs symbol rate, polarisation and orbital position to match, so two services at
    /// one frequency with opposite polarisation are on different transponders.
    /// </summary>
    private static bool IsSameTransponder(CardType cardType, ITuning tuning, ITuning allocatedTuning)
    {
      if (cardType == CardType.Atsc)
      {
        IAtscTransponder transponder = tuning as IAtscTransponder;
        IAtscTransponder allocatedTransponder = allocatedTuning as IAtscTransponder;
        if (transponder.Frequency < 0)
        {
          return allocatedTransponder.Frequency < 0 && transponder.PhysicalChannel == allocatedTransponder.PhysicalChannel;
        }
        return transponder.Frequency == allocatedTransponder.Frequency
          && transponder.Modulation == allocatedTransponder.Modulation
          && transponder.SymbolRate == allocatedTransponder.SymbolRate;
      }
      if (allocatedTuning.Frequency == tuning.Frequency
        && allocatedTuning.Modulation == tuning.Modulation
        && allocatedTuning.InnerFecRate == tuning.InnerFecRate)
      {
        if (cardType == CardType.DvbS)
        {
          IDvbSTransponder transponderS = tuning as IDvbSTransponder;
          IDvbSTransponder allocatedTransponderS = allocatedTuning as IDvbSTransponder;
          if (transponderS.SymbolRate == allocatedTransponderS.SymbolRate
            && transponderS.SignalPolarisation == allocatedTransponderS.SignalPolarisation
            && transponderS.OrbitalPosition == allocatedTransponderS.OrbitalPosition)
          {
            return true;
          }
        }
        else
        {
          return true;
        }
      }
      return false;
    }

    #endregion
  }
}
