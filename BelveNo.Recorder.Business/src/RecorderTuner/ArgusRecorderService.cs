/*
 * Implements a recorder tuner service that hands out tuner cards for recordings, starts recording
 * threads and runs live TV streams on those cards. Card choice follows one rule set throughout:
 * the card needs a tuning for the channel's service, other non-recording streams on it must be on
 * the same transponder, cards sharing a HybridUniqueKey are treated as a group, and CamLimit caps
 * the number of distinct services. Card ids passed in and out are card numbers in text form. Live
 * streams are tracked in two dictionaries keyed by RTSP URL, one holding the client-facing
 * LiveStream and one the card-side CardLiveStream; each add or removal is applied to both.
 * GetLiveStreams reconciles these maps with the streams the cards actually report, and share and
 * timeshift folders are turned into UNC paths where a share exists.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.ServiceModel;
using BelveNo.Common;
using BelveNo.Common.Logging;
using BelveNo.DataContracts;
using BelveNo.Recorder.Business.Common;
using BelveNo.Recorder.Business.Components;
using BelveNo.Recorder.BusinessEntities;
using BelveNo.Recorder.Constants;
using BelveNo.Recorder.Entities;
using BelveNo.Recorders.Common;
using BelveNo.ServiceAgents;

using ChannelLiveState = BelveNo.DataContracts.ChannelLiveState;
using LiveStreamResult = BelveNo.DataContracts.LiveStreamResult;

namespace BelveNo.Recorder.Business.RecorderTuner
{
  /// <summary>
  /// WCF keeps one instance of this class for all callers and lets only one call into it at a time,
  /// so the dictionaries and cache below last as long as the service host.
  /// </summary>
  [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Single)]
  internal class ArgusRecorderService : ThreadedRecorderTunerService<RecordingThread>
  {
    /// <summary>
    /// Used as the prefix in this class's error log messages.
    /// </summary>
    protected override string Name
    {
      get { return "BELVENO"; }
    }

    /// <summary>
    /// Resolves channels to their linked service and the cards configured for it; allocation,
    /// recording start and the live-stream methods all use it.
    /// </summary>
    private LinkedServicesCache _linkedServicesCache = new LinkedServicesCache();

    /// <summary>
    /// Returns the chosen card number as text, or null when no card fits or an exception was
    /// logged. The candidates are the cards configured for the channel. Each existing allocation
    /// removes cards that are taken and may nominate one card whose allocation can be shared. If
    /// none is nominated, the first remaining card with a tuning for its card type wins.
    /// </summary>
    public override string AllocateCard(Channel channel, CardChannelAllocation[] alreadyAllocated, bool useReversePriority)
    {
      try
      {
        LinkedService linkedChannel;
        List<Card> cards = _linkedServicesCache.GetCardsAndServiceForChannel(channel, out linkedChannel);
        // The factor flips the comparison: with useReversePriority false, cards 1,2,3 sort as
        // 3,2,1 so the highest number is tried first; with true they stay 1,2,3.
        int order = (useReversePriority ? 1 : -1);
        cards.Sort((Card c1, Card c2) => { return order * c1.CardNumber.CompareTo(c2.CardNumber); });

        // Find a card for the channel
        Card allocatedCard = null;
        foreach (CardChannelAllocation allocation in alreadyAllocated)
        {
          // An allocation whose card number no longer matches any card is ignored.
          Card nextAllocatedCard = GetCardById(allocation.CardId);
          if (nextAllocatedCard != null)
          {
            List<Card> cardsToRemove = new List<Card>();
            foreach (Card card in cards)
            {
              // A different card that shares the allocated card's HybridUniqueKey counts as taken
              // outright; otherwise GetCardAllocationStatus decides whether this is the allocated
              // card and whether it can be shared.
              CardAllocationStatus cardAllocationStatus = (card.CardId != nextAllocatedCard.CardId && nextAllocatedCard.HybridUniqueKey.HasValue && nextAllocatedCard.HybridUniqueKey == card.HybridUniqueKey) ?
                CardAllocationStatus.Allocated : GetCardAllocationStatus(card, channel.ChannelId, linkedChannel, nextAllocatedCard, allocation, alreadyAllocated);
              if (cardAllocationStatus == CardAllocationStatus.Allocated)
              {
                cardsToRemove.Add(card);
              }
              else if (cardAllocationStatus == CardAllocationStatus.CanShareAllocation && allocatedCard == null)
              {
                allocatedCard = card;
              }
            }
            // Removal runs after the inner loop because removing from the list while enumerating
            // it throws. A card nominated earlier is dropped again if this allocation marks it
            // taken.
            foreach (Card card in cardsToRemove)
            {
              if (allocatedCard == card)
              {
                allocatedCard = null;
              }
              cards.Remove(card);
            }
          }
        }

        // No shareable card: fall back to the first card left after removals that has a tuning for
        // the channel, which because of the sort is the highest or lowest remaining card number.
        if (allocatedCard == null)
        {
          // Look for the first card without conflicts.
          foreach (Card card in cards)
          {
            ITuning tuning = linkedChannel.GetTuning(card.CardType);
            if (tuning != null)
            {
              allocatedCard = card;
              break;
            }
          }
        }

        if (allocatedCard != null)
        {
          // Gives null if the card id is not in the controller's current card list.
          return this.GetCardNumberAsId(allocatedCard);
        }
      }
      catch (Exception ex)
      {
        Log(TraceEventType.Error, ex.ToString());
      }
      return null;
    }

    /// <summary>
    /// Starts a RecordingThread for the allocation and returns true only when the thread was
    /// accepted; false when the card or the channel's service is missing or the recording already
    /// runs. Exceptions are logged and rethrown, unlike AllocateCard which swallows them.
    /// </summary>
    public override bool StartRecording(string serverHostName, int tcpPort, CardChannelAllocation channelAllocation, DateTime startTimeUtc, DateTime stopTimeUtc, UpcomingProgram recordingProgram, string suggestedBaseFileName)
    {
      try
      {
        bool result = false;
        Card allocatedCard = GetCardById(channelAllocation.CardId);
        if (allocatedCard != null)
        {
          LinkedService linkedChannel = _linkedServicesCache.GetLinkedService(channelAllocation.ChannelType, channelAllocation.ChannelId);
          if (linkedChannel.Service != null)
          {
            // The full Service is loaded by id and handed to the thread together with the card.
            Service service = ServicesFacade.GetServiceById(linkedChannel.Service.ServiceId);
            result = RecordingThreads.StartNewThread(
              new RecordingThread(this, this.RecorderTunerId, serverHostName, tcpPort, channelAllocation, startTimeUtc, stopTimeUtc, recordingProgram, suggestedBaseFileName, allocatedCard, service));
            if (!result)
            {
              Log(TraceEventType.Error, "{0} - Already recording {1}", Name, recordingProgram.CreateProgramTitle());
            }
          }
          else
          {
            Log(TraceEventType.Error, "{0} - Channel {1} not found", Name, channelAllocation.ChannelName);
          }
        }
        else
        {
          Log(TraceEventType.Error, "{0} - Card {1} not found", Name, channelAllocation.CardId);
        }
        return result;
      }
      catch (Exception ex)
      {
        Log(TraceEventType.Error, ex.ToString());
        throw;
      }
    }

    public override string[] GetRecordingShares()
    {
      // Both share lookups go through CreateSharesResult, differing only in the setting name.
      return CreateSharesResult("RecordingFolder");
    }

    public override string[] GetTimeshiftShares()
    {
      return CreateSharesResult("TimeshiftFolder");
    }

    /// <summary>
    /// Builds a deduplicated folder list for the given setting name. Each enabled card contributes
    /// its own non-empty setting; if at least one enabled card has none, the global configuration
    /// value with the same key is added once as well. With no enabled cards the result is empty.
    /// </summary>
    private string[] CreateSharesResult(string configKey)
    {
      try
      {
        List<string> shares = new List<string>();
        bool setupConfiguration = false;
        ICardController cardController = IoC.Get<ICardController>();
        foreach (Card card in cardController.EnabledCards)
        {
          var folderSetting = card.CardSettings.FirstOrDefault(s => s.Name == configKey);
          if (folderSetting != null && !String.IsNullOrEmpty(folderSetting.Value))
          {
            AddSharesFolder(shares, folderSetting.Value);
          }
          else
          {
            // One card without its own folder is enough to pull in the global folder.
            setupConfiguration = true;
          }
        }
        if (setupConfiguration)
        {
          string recordingFolder = ConfigurationFacade.GetStringValue(configKey);
          AddSharesFolder(shares, recordingFolder);
        }

        return shares.ToArray();
      }
      catch (Exception ex)
      {
        Log(TraceEventType.Error, ex.ToString());
        throw;
      }
    }

    /// <summary>
    /// Adds the UNC form of the folder when a share maps it, otherwise the folder as given.
    /// Duplicates are skipped by exact string comparison, so two cards using the same shared folder
    /// give one entry.
    /// </summary>
    private static void AddSharesFolder(List<string> shares, string folder)
    {
      string uncPath = BelveNo.Common.ShareExplorer.GetUncPathForLocalPath(folder);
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

    /// <summary>
    /// Routes the base class's log output to the common Logger.
    /// </summary>
    protected override void OnWriteLog(TraceEventType severity, string message)
    {
      Logger.Write(severity, message);
    }

    #region Live streaming methods

    /// <summary>
    /// Client-facing live streams keyed by RtspUrl.
    /// </summary>
    private Dictionary<string, LiveStream> _liveStreams = new Dictionary<string, LiveStream>();
    /// <summary>
    /// Card-side stream for each entry of _liveStreams, under the same key.
    /// </summary>
    private Dictionary<string, CardLiveStream> _cardLiveStreams = new Dictionary<string, CardLiveStream>();
    /// <summary>
    /// Guards additions and removals on both maps and the lookup in GetLiveStream.
    /// </summary>
    private object _liveStreamsLock = new object();

    /// <summary>
    /// Retunes the caller's stream when it is registered, otherwise starts a new one; cards are
    /// tried highest number first. If an upcoming recording's card and service are known, the first
    /// attempt treats that recording as already on its card, and only a NoRetunePossible or
    /// NoFreeCardFound result leads to a second attempt that ignores it. Exceptions are logged and
    /// reported as UnknownError.
    /// </summary>
    public override LiveStreamResult TuneLiveStream(Channel channel, CardChannelAllocation upcomingRecordingAllocation, ref LiveStream liveStream)
    {
      try
      {
        // Get cards & linkedChannel
        
        LinkedService linkedChannel;
        // get all configured cards of channel
        var cards = _linkedServicesCache.GetCardsAndServiceForChannel(channel, out linkedChannel);

        cards.Sort((Card c1, Card c2) => { return -c1.CardNumber.CompareTo(c2.CardNumber); });

        // if a recording channelid was passed in, filter of out the card & linked service currently doing the recoding
        Guid? nextRecordingCardId = null;
        LinkedService nextRecordingService = null;
        Card nextRecordingCard;
        LinkedService nextLinkedService;
        if (upcomingRecordingAllocation != null)
        {
          nextRecordingCard = GetCardById(upcomingRecordingAllocation.CardId);
          nextLinkedService = _linkedServicesCache.GetLinkedService(upcomingRecordingAllocation.ChannelType, upcomingRecordingAllocation.ChannelId);
          // The recording is only taken into account when both its card and its linked service
          // resolve.
          if (nextRecordingCard != null && nextLinkedService != null)
          {
            nextRecordingCardId = nextRecordingCard.CardId;
            nextRecordingService = nextLinkedService; 
          }
        }

        //store the streams in a dictionary
        Dictionary<Guid, IList<CardStream>> activeStreamsByCardCache = new Dictionary<Guid, IList<CardStream>>();
        
        // The same cache of active streams per card is passed to both attempts, so each card's
        // streams are fetched at most once per call.
        LiveStreamResult result = TryTuneLiveStream(
                        channel,
                        ref liveStream,
                        linkedChannel,
                        cards,
                        nextRecordingCardId,
                        nextRecordingService,
                        activeStreamsByCardCache);
        
        
        if (result == LiveStreamResult.NoRetunePossible || result == LiveStreamResult.NoFreeCardFound)
        {
          // Without an upcoming recording a second attempt would repeat the first, so it is
          // skipped.
          if (nextRecordingCardId != null)
          {
            // There was a card being used for the recording, we will now attempt to get this card, stopping Live Streaming
            result = TryTuneLiveStream(
                        channel,
                        ref liveStream,
                        linkedChannel,
                        cards,
                        null, // nextRecordingCardId
                        null, // nextRecordingService
                        activeStreamsByCardCache);
          
          
          }
          
        }
        
        

        
        return result;
      }
      catch (Exception ex)
      {
        Log(TraceEventType.Error, ex.ToString());
        return LiveStreamResult.UnknownError;
      }
    }

    /// <summary>
    /// Returns the outcome and, through liveStream, the stream now in use: the registered instance,
    /// a new stream, or null. A stream registered in both maps is retuned on its own card only; any
    /// other non-null stream is stopped first and a new stream is started on the first card that is
    /// free or already on the right transponder.
    /// </summary>
    private LiveStreamResult TryTuneLiveStream(
            Channel channel,
            ref LiveStream liveStream,
            LinkedService linkedChannel,
            List<Card> availableCards,
            Guid? nextRecordingCardId,
            LinkedService nextRecordingService,
            Dictionary<Guid, IList<CardStream>> activeStreamsByCardCache)
    {
      
      // 0 Is liveStream registered with the recorder
      if (liveStream != null && _cardLiveStreams.ContainsKey(liveStream.RtspUrl) && _liveStreams.ContainsKey(liveStream.RtspUrl))
      {
        // 1 There is and Active Stream. Getting CardLiveStream & LiveStream
        CardLiveStream cardLiveStream = _cardLiveStreams[liveStream.RtspUrl];
        // Swaps the caller's copy for the registered instance, so the fields set below land on the
        // object the maps and GetLiveStreams hand out.
        liveStream = _liveStreams[liveStream.RtspUrl];

        // 2 For each card, is the active stream using same Card as this request
        foreach (Card card in availableCards)
        {
          // Only the card already carrying this stream is considered for a retune; other cards are
          // never tried on this path.
          if (card.CardId == cardLiveStream.CardId) // and see if the active stream is using the same card
          {
            // 3 Is tuner free or share the current transponder
            if (IsCardFreeOrUsingSameTransponder(
              card, 
              linkedChannel, 
              cardLiveStream, 
              card.CardId == nextRecordingCardId ? nextRecordingService : null, // in the case of live tv, if a recording is schdelued, it may share the card, is that the case here
              activeStreamsByCardCache))
            {
            
              // 4 Retune liveStreamCard to new channel
              Log("TuneLiveTvStream(): re-tuning card #{0} from {1} to {2}",
                        card.CardNumber, cardLiveStream.ServiceDisplayName, linkedChannel.Service.DisplayName);
                        
              // The ref parameter lets the facade return an updated card stream, which is stored
              // back under the same RTSP URL on success.
              CardError cardError = CardsFacade.TuneLiveStream(ref cardLiveStream, linkedChannel.Service.ServiceId);
              if (cardError == CardError.Success)
              {
                liveStream.Channel = channel;
                liveStream.TimeshiftFile = GetUncTsBuffer(cardLiveStream);
                // A timeshift file without a UNC path is treated as a failed tune and the card
                // stream is stopped.
                if (String.IsNullOrEmpty(liveStream.TimeshiftFile))
                {
                  CardsFacade.StopStream(cardLiveStream);
                  return LiveStreamResult.ChannelTuneFailed;
                }
                
                liveStream.StreamLastAliveTimeUtc = DateTime.UtcNow;
                _cardLiveStreams[liveStream.RtspUrl] = cardLiveStream;
                
                return LiveStreamResult.Success;
              }
              else if (cardError == CardError.SystemBusy || cardError == CardError.SignalNotLocked
                      || cardError == CardError.ServiceNotFound || cardError == CardError.OperationFailed
                      || cardError == CardError.CardNotFound || cardError == CardError.TimeOut)
              {
                return LiveStreamResult.ChannelTuneFailed;
              }
              else if (cardError == CardError.ServiceScrambled)
              {
                return LiveStreamResult.IsScrambled;
              }
            }
          }
        }
        // Reached when the stream's card is not among the candidates, is busy on another
        // transponder, is at its CAM limit, or returned an error not mapped above.
        return LiveStreamResult.NoRetunePossible; // only get here if retuning failed for all cards associated with this stream
      }

      // 0 There is no Active Stream for this request
      if (liveStream != null)
      {
        // StopLiveStream only acts on streams found in _liveStreams; the caller gets null back
        // unless a new stream starts below.
        StopLiveStream(liveStream);
        liveStream = null;
      }

      // 1 List of Card IDs which have already been used for a hybridUniqueKey, we don't want to try tuning the same hybrid card twice.
      List<Guid> checkedCardIds = new List<Guid>();

      // 2 Start a copy of all the available cards
      List<Card> cards = new List<Card>(availableCards);
      
      // 3 For each card, see if is free or if we can SHARE the tuning of the card
      foreach (Card card in cards)
      {
        // 4 skip already checked hybrid cards
        if (card.HybridUniqueKey != null && checkedCardIds.Contains(card.HybridUniqueKey.Value))
          continue;
        
        // 5 Is tuner free or share the current transponder
        if (IsCardFreeOrUsingSameTransponder(
          card, 
          linkedChannel, 
          null, 
          card.CardId == nextRecordingCardId ? nextRecordingService : null, //in the case of live tv, if a recording is schdelued, it may share the card, is that the case here
          activeStreamsByCardCache))
        {
          Log("TuneLiveTvStream(): tuning card #{0} to {1}", 
            card.CardNumber, linkedChannel.Service.DisplayName);

          // 6 Start tuning the card
          LiveStreamResult result = StartLiveStream(card, channel, linkedChannel, out liveStream);
          // Only Card_AlreadyExists maps to NoFreeCardFound and moves on to the next card;
          // success, tune failures, scrambled and UnknownError end the search at once.
          if (result != LiveStreamResult.NoFreeCardFound)
            return result;
        }
      
        // The key is recorded whether or not the card was usable, so siblings of a tried hybrid
        // card are skipped: with cards 4 and 3 sharing a key and card 4 busy, card 3 is never
        // tried.
        if (card.HybridUniqueKey != null)
          checkedCardIds.Add(card.HybridUniqueKey.Value);//7 mark this hybrid card as having been checked  
      }
      return LiveStreamResult.NoFreeCardFound;
    }

    /// <summary>
    /// Starts a fast-zapping live stream on the card and registers it in both maps on success.
    /// InvalidTuning, SystemBusy, SignalNotLocked, ServiceNotFound and OperationFailed become
    /// ChannelTuneFailed, ServiceScrambled becomes IsScrambled, Card_AlreadyExists becomes
    /// NoFreeCardFound, and any other error stays UnknownError. liveStream stays null unless the
    /// card started the stream.
    /// </summary>
    private LiveStreamResult StartLiveStream(Card card, Channel channel, LinkedService linkedChannel, out LiveStream liveStream)
    {
      var result = LiveStreamResult.UnknownError;
      liveStream = null;
      
      CardLiveStream cardLiveStream;
      CardError cardError = CardsFacade.StartLiveStream(card.CardId, linkedChannel.Service.ServiceId, LiveStreamMode.FastZapping, out cardLiveStream);
      if (cardError == CardError.Success)
      {
        liveStream = new LiveStream(channel, cardLiveStream.StreamUri);
        liveStream.TimeshiftFile = GetUncTsBuffer(cardLiveStream);
        if (String.IsNullOrEmpty(liveStream.TimeshiftFile))
        {
          CardsFacade.StopStream(cardLiveStream);
          result = LiveStreamResult.ChannelTuneFailed;
        }
        else
        {
          liveStream.Channel = channel;
          // The card id is the card number as invariant-culture text, the same form GetCardById
          // parses.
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
      else if (cardError == CardError.InvalidTuning || cardError == CardError.SystemBusy || cardError == CardError.SignalNotLocked || cardError == CardError.ServiceNotFound || cardError == CardError.OperationFailed)
      {
        Log(TraceEventType.Error, "TuneLiveTvStream(): failed to tune to {0}, error {1}", linkedChannel.Service.DisplayName, cardError);
        result = LiveStreamResult.ChannelTuneFailed;
      }
      else if (cardError == CardError.ServiceScrambled)
      {
        result = LiveStreamResult.IsScrambled;
      }
      else if (cardError == CardError.Card_AlreadyExists)
      {
        result = LiveStreamResult.NoFreeCardFound;
      }
      return result;
    }

    /// <summary>
    /// Maps the directory of the card's timeshift file to its UNC share and appends the file name.
    /// Returns null and logs when no share covers the directory, which callers treat as a failed
    /// tune.
    /// </summary>
    private string GetUncTsBuffer(CardLiveStream cardLiveStream)
    {
      string tsBufferUnc = null;
      string dirPath = Path.GetDirectoryName(cardLiveStream.TimeshiftFile);
      string dirUnc = BelveNo.Common.ShareExplorer.GetUncPathForLocalPath(dirPath);
      if (!String.IsNullOrEmpty(dirUnc))
      {
        tsBufferUnc = Path.Combine(dirUnc, Path.GetFileName(cardLiveStream.TimeshiftFile));
      }
      else
      {
        Log(TraceEventType.Error, "Failed to convert '{0}' to UNC path, please add required share", dirPath);
      }
      return tsBufferUnc;
    }

    /// <summary>
    /// Stops and deregisters a stream found in _liveStreams; other streams are ignored. Both map
    /// entries are removed even when the card reports a stop error, and exceptions are only logged.
    /// </summary>
    public override void StopLiveStream(LiveStream liveStream)
    {
      try
      {
        if (_liveStreams.ContainsKey(liveStream.RtspUrl))
        {
          CardLiveStream cardLiveStream = _cardLiveStreams[liveStream.RtspUrl];

          CardError cardError = CardsFacade.StopStream(cardLiveStream);
          if (cardError != CardError.Success)
          {
            Log(TraceEventType.Error, "Failed to stop live stream '{0}', error: {1}", liveStream.RtspUrl, cardError);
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
        Log(TraceEventType.Error, ex.ToString());
      }
    }

    /// <summary>
    /// Reconciles registrations with what the cards actually run: registered streams still active
    /// are returned, registered streams no longer active are dropped, and active card live streams
    /// without a registration are stopped. Errors are logged and whatever was collected so far is
    /// returned.
    /// </summary>
    public override LiveStream[] GetLiveStreams()
    {
      List<LiveStream> liveStreams = new List<LiveStream>();
      try
      {
        List<Card> cards = new List<Card>(CardsFacade.GetCards());
        cards.Sort((Card c1, Card c2) => { return c1.CardNumber.CompareTo(c2.CardNumber); });
        // Keyed by StreamUri and matched below against each registered RtspUrl.
        Dictionary<string, CardLiveStream> activeStreams = new Dictionary<string, CardLiveStream>();
        foreach (Card card in cards)
        {
          IList<CardStream> cardStreams = CardsFacade.GetActiveStreams(card.CardId);
          if (cardStreams != null)
          {
            foreach (CardStream cardStream in cardStreams)
            {
              CardLiveStream cardLiveStream = cardStream as CardLiveStream;
              if (cardLiveStream != null)
              {
                activeStreams.Add(cardLiveStream.StreamUri, cardLiveStream);
              }
            }
          }
        }
        // Keys are collected first because removing from a dictionary while enumerating its Values
        // throws.
        List<string> removableKeys = new List<string>();
        foreach (LiveStream liveStream in _liveStreams.Values)
        {
          if (activeStreams.ContainsKey(liveStream.RtspUrl))
          {
            liveStreams.Add(liveStream);
          }
          else
          {
            // If the stream has been stopped by forced scheduled recording, then clean up el credo.
            removableKeys.Add(liveStream.RtspUrl);
          }
        }
        lock (_liveStreamsLock)
        {
          foreach (string removableKey in removableKeys)
          {
            _liveStreams.Remove(removableKey);
            _cardLiveStreams.Remove(removableKey);
          }
        }
        // Also check for streams not listed in the "active streams".
        foreach (string url in activeStreams.Keys)
        {
          if (!_liveStreams.ContainsKey(url))
          {
            // No valid _liveStream for this one, stop it.
            CardsFacade.StopStream(activeStreams[url]);
          }
        }
      }
      catch (Exception ex)
      {
        Log(TraceEventType.Error, ex.ToString());
      }
      return liveStreams.ToArray();
    }

    /// <summary>
    /// Copies the caller's last-alive time onto the registered stream and pings its card stream.
    /// Returns true only when the card confirms; a failed ping deregisters the stream, and an
    /// unknown stream or an exception gives false.
    /// </summary>
    public override bool KeepLiveStreamAlive(LiveStream liveStream)
    {
      try
      {
        if (_liveStreams.ContainsKey(liveStream.RtspUrl))
        {
          _liveStreams[liveStream.RtspUrl].StreamLastAliveTimeUtc = liveStream.StreamLastAliveTimeUtc;
          CardLiveStream cardLiveStream = _cardLiveStreams[liveStream.RtspUrl];
          CardError cardError = CardsFacade.KeepStreamAlive(cardLiveStream);
          if (cardError == CardError.Success)
          {
            return true;
          }
          else
          {
            lock (_liveStreamsLock)
            {
              _liveStreams.Remove(liveStream.RtspUrl);
              _cardLiveStreams.Remove(liveStream.RtspUrl);
            }
          }
        }
      }
      catch (Exception ex)
      {
        Log(TraceEventType.Error, ex.Message);
      }
      return false;
    }

    /// <summary>
    /// Returns one state per input channel, in input order. Passing the caller's own card stream
    /// makes IsCardFreeOrUsingSameTransponder ignore it, so a channel the caller's stream could be
    /// retuned to counts as tunable. The active-stream cache is shared across channels, so each
    /// card is queried once per call.
    /// </summary>
    public override ChannelLiveState[] GetChannelsLiveState(Channel[] channels, LiveStream liveStream)
    {
      try
      {
        List<ChannelLiveState> result = new List<ChannelLiveState>();

        CardLiveStream cardLiveStream = null;
        if (liveStream != null && _cardLiveStreams.ContainsKey(liveStream.RtspUrl))
        {
          cardLiveStream = _cardLiveStreams[liveStream.RtspUrl];
        }

        // Store streams in a dictionary
        Dictionary<Guid, IList<CardStream>> activeStreamsByCardCache = new Dictionary<Guid, IList<CardStream>>();

        foreach (Channel channel in channels)
        {
          LinkedService linkedChannel;
          // get all configured cards of channel
          var configuredCards = _linkedServicesCache.GetCardsAndServiceForChannel(channel, out linkedChannel);
          configuredCards.Sort((Card c1, Card c2) => { return -c1.CardNumber.CompareTo(c2.CardNumber); });

          // A channel with no configured cards is NotTunable rather than NoFreeCard.
          if (configuredCards.Count > 0)
          {
            ChannelLiveState nextState = ChannelLiveState.NoFreeCard;
            List<Guid> checkedCardIds = new List<Guid>(); // list for checking the hybridcards, so we don't try to tune twice

            foreach (Card card in configuredCards)
            {
              // Same hybrid rule as TryTuneLiveStream: after one card with a given HybridUniqueKey
              // has been checked, its siblings are skipped.
              if (card.HybridUniqueKey == null || !checkedCardIds.Contains(card.HybridUniqueKey.Value))
              {
                // Is tuner free or share the current transponder ?
                if (IsCardFreeOrUsingSameTransponder(card, linkedChannel, cardLiveStream, null, activeStreamsByCardCache))
                {
                  // is this card configured to the requested channel ?
                  ITuning tuning = linkedChannel.GetTuning(card.CardType);
                  if (tuning != null)
                  {
                    // The first usable card settles the channel as Tunable; if none is found the
                    // state stays NoFreeCard.
                    nextState = ChannelLiveState.Tunable;
                    break;
                  }
                  nextState = ChannelLiveState.NotTunable;
                }
              }
              if (card.HybridUniqueKey != null)
                checkedCardIds.Add(card.HybridUniqueKey.Value);
            }
            result.Add(nextState);
          }
          else
          {
            result.Add(ChannelLiveState.NotTunable);
          }
        }
        return result.ToArray();
      }
      catch (Exception ex)
      {
        Log(TraceEventType.Error, ex.ToString());
        throw;
      }
    }

    /// <summary>
    /// Returns the tuning parameters plus current signal quality and strength of a registered
    /// stream's card, or null for an unknown stream or on an exception. Common fields come from the
    /// card stream's tuning; the switch adds fields specific to ATSC, DVB-C, DVB-S or DVB-T, and
    /// other card types keep only the common set.
    /// </summary>
    public override BelveNo.DataContracts.Tuning.ServiceTuning GetLiveStreamTuningDetails(LiveStream liveStream)
    {
      try
      {
        if (_liveStreams.ContainsKey(liveStream.RtspUrl))
        {
          CardLiveStream cardLiveStream = _cardLiveStreams[liveStream.RtspUrl];

          int cardSignalQuality, cardSignalStrength;
          ICardController cardController = IoC.Get<ICardController>();
          cardController.GetSignalQuality(cardLiveStream.CardId, out cardSignalQuality, out cardSignalStrength);

          var result = new BelveNo.DataContracts.Tuning.ServiceTuning()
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
            SignalQuality = cardSignalQuality,
            SignalStrength = cardSignalStrength,
          };
          // Each case casts the tuning to the transponder interface matching the card type.
          switch (cardLiveStream.CardType)
          {
            case CardType.Atsc:
              var atscTuning = cardLiveStream.Tuning as IAtscTransponder;
              result.ONID = 0; // Atsc doesn't have the ONID concept.
              result.PhysicalChannel = atscTuning.PhysicalChannel;
              result.SymbolRate = atscTuning.SymbolRate;
              break;
            case CardType.DvbC:
              var dvbCTuning = cardLiveStream.Tuning as IDvbCTransponder;
              result.OuterFecRate = dvbCTuning.OuterFecRate;
              result.SymbolRate = dvbCTuning.SymbolRate;
              break;
            case CardType.DvbS:
              var dvbSTuning = cardLiveStream.Tuning as IDvbSTransponder;
              result.OrbitalPosition = dvbSTuning.OrbitalPosition;
              result.SymbolRate = dvbSTuning.SymbolRate;
              result.SignalPolarisation = dvbSTuning.SignalPolarisation;
              result.IsDvbS2 = dvbSTuning.IsDvbS2;
              result.RollOff = dvbSTuning.RollOff;
              result.Pilot = dvbSTuning.Pilot;
              break;
            case CardType.DvbT:
              var dvbTtuning = cardLiveStream.Tuning as IDvbTTransponder;
              result.Bandwidth = dvbTtuning.Bandwidth;
              result.GuardInterval = dvbTtuning.GuardInterval;
              result.HierarchyAlpha = dvbTtuning.HierarchyAlpha;
              result.LPInnerFecRate = dvbTtuning.LPInnerFecRate;
              result.TransmissionMode = dvbTtuning.TransmissionMode;
              break;
          }
          return result;
        }
      }
      catch (Exception ex)
      {
        Log(TraceEventType.Error, ex.Message);
      }
      return null;
    }

    #endregion Live streaming methods

    #region Private methods

    /// <summary>
    /// Returns the card number as text when the card's id is in the controller's card list, else
    /// null; GetCardById parses this text back.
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
    /// int.Parse throws for null or non-numeric text; a number with no matching card gives null.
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
    /// Decides whether the card can take the channel's service now. It needs a tuning for the card
    /// type; every non-recording stream on the card other than cardLiveStream must be on the same
    /// transponder, as must the next recording's service if given; and a service not already
    /// running may only be added while fewer distinct services than CamLimit are active.
    /// </summary>
    private bool IsCardFreeOrUsingSameTransponder(
        Card card,
        LinkedService linkedChannel,
        CardLiveStream cardLiveStream,
        LinkedService nextRecordingService,
        Dictionary<Guid, IList<CardStream>> activeStreamsByCardCache)
    {
      ITuning tuning = linkedChannel.GetTuning(card.CardType);
      if (tuning == null)
        return false;

      // Cache the active streams per card to minimize calls to "the server".
      IList<CardStream> cardStreams;
      // With a null cache the facade is queried on every call.
      if (activeStreamsByCardCache != null && activeStreamsByCardCache.ContainsKey(card.CardId))
      {
        cardStreams = activeStreamsByCardCache[card.CardId];
      }
      else
      {
        cardStreams = CardsFacade.GetActiveStreams(card.CardId);

        if (activeStreamsByCardCache != null)
        {
          activeStreamsByCardCache[card.CardId] = cardStreams;
        }
      }

      HashSet<Guid> activeServices = new HashSet<Guid>(); // Use to allow for multiple services on one transponder, and to keep track of how many de-multiplexers are being used by the card

      foreach (CardStream others in cardStreams)
      {
        // Recording streams are skipped entirely here: they neither block the transponder nor
        // count toward the CAM limit.
        if (others.Type != CardStreamType.Recording)
        {
          CardLiveStream otherLiveStream = others as CardLiveStream;
          // The stream passed as cardLiveStream is excluded, so a stream being retuned does not
          // block its own card.
          if (otherLiveStream == null || cardLiveStream == null || otherLiveStream.StreamUri != cardLiveStream.StreamUri)
          {
            // Not the same stream.

            activeServices.Add(others.ServiceId);

            if (!IsSameTransponder(card.CardType, tuning, others.Tuning))
            {
              return false; // card is busy
            }
          }
        }
      }

      // factor in the next recording, if we are currently doing other stuff
      if (nextRecordingService != null)
      {
        // The next recording counts as one more service and must share the transponder.
        activeServices.Add(nextRecordingService.Service.ServiceId);
        if (!IsSameTransponder(card.CardType, tuning, nextRecordingService.GetTuning(card.CardType)))
        {
          return false; // next recording alreadly booked for the requested card-> Other Transmissiong -> next recording is a result of scheduled recording
        }
      }

      // CamLimit 0 means no limit. With CamLimit 2 and services S1 and S2 active, requesting S3
      // fails since 2 >= 2, while requesting S1 passes because it already runs.
      if (!activeServices.Contains(linkedChannel.Service.ServiceId) && card.CamLimit != 0 && activeServices.Count >= card.CamLimit)
      {
        // Already max number of services running.
        return false;
      }

      return true;
    }

    /// <summary>
    /// Result of checking one candidate card against one existing allocation in AllocateCard: Free
    /// means the allocation does not involve the card, CanShareAllocation means the new channel may
    /// join it, Allocated means the card is taken.
    /// </summary>
    private enum CardAllocationStatus
    {
      Free,
      CanShareAllocation,
      Allocated
    }

    /// <summary>
    /// Only the allocation's own card with a tuning for the channel is affected. It can be shared
    /// when the CAM limit is not reached by other channels and the allocation's service is on the
    /// same transponder; otherwise it is Allocated.
    /// </summary>
    private CardAllocationStatus GetCardAllocationStatus(Card card, Guid channelId, LinkedService linkedChannel, Card allocatedCard, CardChannelAllocation allocation, CardChannelAllocation[] alreadyAllocated)
    {
      ITuning tuning = linkedChannel.GetTuning(card.CardType);
      if (card.CardId == allocatedCard.CardId && tuning != null)
      {
        // The card is already used for this one (hybrid cards); the allocation will only be used of we haven't
        // reached the cam limit yet.
        if (card.CamLimit == 0 || CountNumTimesUniquelyAllocated(alreadyAllocated, allocation.CardId, channelId) < card.CamLimit)
        {
          LinkedService allocationChannel = _linkedServicesCache.GetLinkedService(allocation.ChannelType, allocation.ChannelId);
          if (allocationChannel.Service != null && IsSameTransponder(allocatedCard.CardType, tuning, allocationChannel))
          {
            return CardAllocationStatus.CanShareAllocation;
          }
        }
        return CardAllocationStatus.Allocated;
      }

      return CardAllocationStatus.Free;
    }

    /// <summary>
    /// Counts distinct channels on the card, leaving out the channel being allocated and counting
    /// repeats once. Example: allocations on card "2" for A, A and B give 2 while allocating C, and
    /// 1 while allocating A.
    /// </summary>
    protected int CountNumTimesUniquelyAllocated(CardChannelAllocation[] alreadyAllocated, string cardId, Guid ignoreChannelId)
    {
      // Keeps track of which channels are counted, so we can count only unique allocations.
      HashSet<Guid> channelReferenceCount = new HashSet<Guid>();
      channelReferenceCount.Add(ignoreChannelId); // It's the one we are trying to allocate (again)

      int numTimesUniquelyAllocated = 0;
      foreach (CardChannelAllocation allocation in alreadyAllocated)
      {
        if (allocation.CardId == cardId && !channelReferenceCount.Contains(allocation.ChannelId))
        {
          channelReferenceCount.Add(allocation.ChannelId);
          numTimesUniquelyAllocated++;
        }
      }
      return numTimesUniquelyAllocated;
    }

    /// <summary>
    /// Loads the service by id and compares its tuning for the card type.
    /// </summary>
    internal static bool IsSameTransponder(CardType cardType, ITuning tuning, Guid serviceId)
    {
      Service service = ServicesFacade.GetServiceById(serviceId);
      return IsSameTransponder(cardType, tuning, service.GetTuning(cardType));
    }

    /// <summary>
    /// These overloads only pick the tuning for the card type and defer to the ITuning comparison.
    /// </summary>
    private static bool IsSameTransponder(CardType cardType, ITuning tuning, LinkedService allocatedService)
    {
      return IsSameTransponder(cardType, tuning, allocatedService.Service.GetTuning(cardType));
    }

    private static bool IsSameTransponder(CardType cardType, ITuning tuning, Service allocatedService)
    {
      return IsSameTransponder(cardType, tuning, allocatedService.GetTuning(cardType));
    }

    /// <summary>
    /// ATSC matches on physical channel when the requested frequency is negative and the other one
    /// is too, otherwise on frequency, modulation and symbol rate. Other types must match
    /// frequency, modulation and inner FEC, and DVB-S also symbol rate, polarisation and orbital
    /// position, so two DVB-S services on one frequency but opposite polarisation are different
    /// transponders.
    /// </summary>
    private static bool IsSameTransponder(CardType cardType, ITuning tuning, ITuning allocatedTuning)
    {
      if (cardType == CardType.Atsc)
      {
        // ATSC uses either the frequency (OTA), or the physical channel (QAM).
        IAtscTransponder atscTransponder1 = tuning as IAtscTransponder;
        IAtscTransponder atscTransponder2 = allocatedTuning as IAtscTransponder;
        if (atscTransponder1.Frequency < 0)
        {
          return (atscTransponder2.Frequency < 0 && atscTransponder1.PhysicalChannel == atscTransponder2.PhysicalChannel);
        }
        else
        {
          return (atscTransponder1.Frequency == atscTransponder2.Frequency &&
                    atscTransponder1.Modulation == atscTransponder2.Modulation &&
                    atscTransponder1.SymbolRate == atscTransponder2.SymbolRate);
        }
      }

      if (allocatedTuning.Frequency == tuning.Frequency &&
        allocatedTuning.Modulation == tuning.Modulation &&
        allocatedTuning.InnerFecRate == tuning.InnerFecRate)
      {
        if (cardType == CardType.DvbS)
        {
          IDvbSTransponder dvbSTransponder1 = tuning as IDvbSTransponder;
          IDvbSTransponder dvbSTransponder2 = allocatedTuning as IDvbSTransponder;
          return (dvbSTransponder1.SymbolRate == dvbSTransponder2.SymbolRate && dvbSTransponder1.SignalPolarisation == dvbSTransponder2.SignalPolarisation && dvbSTransponder1.OrbitalPosition == dvbSTransponder2.OrbitalPosition);
        }
        else
        {
          return true;
        }
      }

      return false;
    }

    /// <summary>
    /// Finds the registered LiveStream for a card stream by its StreamUri under the lock; non-live
    /// streams and unknown URIs give null.
    /// </summary>
    internal LiveStream GetLiveStream(CardStream cardStream)
    {
      CardLiveStream cardLiveStream = cardStream as CardLiveStream;
      if (cardLiveStream != null)
      {
        lock (_liveStreamsLock)
        {
          LiveStream liveStream;
          if (_liveStreams.TryGetValue(cardLiveStream.StreamUri, out liveStream))
          {
            return liveStream;
          }
        }
      }
      return null;
    }

    #endregion Private methods
  }
}
