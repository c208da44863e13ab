/*
 * Runs each tuner card through its own host proxy and keeps the card list and those proxies in
 * step with configuration and detected hardware. The card list is rebuilt lazily under a lock
 * whenever it has been invalidated: settings are read, cards are detected, and one proxy per
 * enabled card is created or restarted. Every card operation looks up its proxy through
 * GetCardProxy and calls the proxy's Api. A GenericError or exception triggers a host restart and
 * at most one retry. Heartbeats stamp proxies so CheckHeartbeats can restart silent hosts, and
 * Shutdown stops and disposes every proxy.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using BelveNo.Common.Logging;
using BelveNo.Recorder.Business.Common;
using BelveNo.Recorder.Business.Proxies;
using BelveNo.Recorder.DataContracts;
using BelveNo.Recorder.InternalContracts;

namespace BelveNo.Recorder.Business.Components
{
  internal class CardController : ICardController, IDisposable
  {
    /// <summary>
    /// Upper bound GetCardProxy waits, polling every 50 ms, for a proxy flagged as restarting
    /// before returning it anyway.
    /// </summary>
    private const int _maxRestartWaitTimeSeconds = 10;
    /// <summary>
    /// Seconds passed to FinalizeShutdownCardServiceHost for each host, both on full shutdown and
    /// on a single restart.
    /// </summary>
    private const int _maxShutdownWaitTimeSeconds = 5;

    #region Private fields

    private ICardDetector _cardDetector;

    private IEpgChannelsProvider _epgChannelsProvider;

    /// <summary>
    /// Starts true so the first read of Cards or EnabledCards builds both lists; it is set back to
    /// false only at the end of a successful rebuild.
    /// </summary>
    private bool _invalidateCards = true;

    /// <summary>
    /// Serializes ValidateCards so the background rebuild started by InvalidateCards and a property
    /// getter never rebuild the lists at the same time.
    /// </summary>
    private object _invalidatingCardsLock = new object();

    private List<Card> _enabledCards;

    private List<Card> _cards;

    /// <summary>
    /// Proxies keyed by card id; only enabled cards get one, and all reads and writes go through
    /// _cardProxiesLock.
    /// </summary>
    private Dictionary<Guid, CardHostProxy> _cardProxies = new Dictionary<Guid, CardHostProxy>();

    private System.Threading.ReaderWriterLockSlim _cardProxiesLock = new System.Threading.ReaderWriterLockSlim();

    /// <summary>
    /// Filled by DetectCards and handed to every host start, so each host sees all detected
    /// devices, not only its own card.
    /// </summary>
    private List<BdaDeviceInfo> _allDetectedDevices;

    /// <summary>
    /// Configuration values cached by ValidateCards; EnrichCardSettings forwards them to hosts and
    /// CheckEpgStreamsAbort reads the EPG flag, so they are stale until the next rebuild.
    /// </summary>
    private int _timeshiftFilesCount;
    private int _timeshiftFileSizeInMB;
    private bool _grabEpgOnLiveTvAndRecordings;
    private string _defaultTSTextEncoding;

    #endregion Private fields

    #region ctor/dtor

    /// <summary>
    /// Only resolves collaborators; no detection or host start happens until the card lists are
    /// first read.
    /// </summary>
    public CardController()
    {
      _cardDetector = IoC.Get<ICardDetector>();
      _epgChannelsProvider = IoC.Get<IEpgChannelsProvider>();
    }

    #endregion ctor/dtor

    #region Public properties

    /// <summary>
    /// Rebuilds the lists first if they are invalid. The read-only wrapper is tied to the list
    /// current at the call, so a later rebuild, which assigns a new list, is not reflected in it.
    /// </summary>
    public IList<Card> Cards
    {
      get
      {
        if (_invalidateCards)
        {
          ValidateCards();
        }
        return _cards.AsReadOnly();
      }
    }

    /// <summary>
    /// Same lazy rebuild as Cards; the list holds only cards whose IsEnabled was set at the last
    /// rebuild, in card-number order.
    /// </summary>
    public IList<Card> EnabledCards
    {
      get
      {
        if (_invalidateCards)
        {
          ValidateCards();
        }
        return _enabledCards.AsReadOnly();
      }
    }

    #endregion Public properties

    #region Public methods

    /// <summary>
    /// Returns at once: the flag makes any property read in the meantime call ValidateCards, which
    /// blocks on the lock until the background rebuild started here has finished.
    /// </summary>
    public void InvalidateCards()
    {
      _invalidateCards = true;
      BelveNo.Recorder.Business.RecorderService.LinkedServicesCache.Invalidate();
      // Validate asynchronously:
      System.Threading.Tasks.Task.Run(() => ValidateCards());
    }

    /// <summary>
    /// Shows the retry pattern shared by the stream methods: the loop runs once, and when the error
    /// is GenericError the host is restarted and the call is retried once. A second GenericError
    /// restarts the host again but ends the loop. An unknown card id yields CardNotPresent without
    /// any call.
    /// </summary>
    public CardError StartScanning(Guid cardId)
    {
      CardError error = 0;
      var cardProxy = this.GetCardProxy(cardId);
      if (cardProxy != null)
      {
        bool retry = false;
        do
        {
          Logger.Info("Start service scanning on card #{0}", cardProxy.Card.CardNumber);
          try
          {
            error = cardProxy.Api.StartScanning();
            // Stamped after every call that does not throw, whatever its error; ScanTransponder
            // copies this time onto every service it returns.
            cardProxy.LastScanTimeUtc = DateTime.UtcNow;
          }
          catch (Exception ex)
          {
            Logger.Error("Exception: " + ex);
            error = CardError.GenericError;
          }
        } while (this.CheckRestartOnFatalError(cardProxy, error, ref retry) && retry);
      }
      else
      {
        error = CardError.CardNotPresent;
      }
      return error;
    }

    public CardError ScanTransponder(Guid cardId, Satellite satellite, ITransponder transponder,
                                     ScanTransponderMode mode, int frequencyOffset, out IList<Service> services,
                                     out int signalQuality, out int signalStrength)
    {
      CardError error = 0;
      var cardProxy = this.GetCardProxy(cardId);
      signalQuality = 0;
      signalStrength = 0;
      if (cardProxy != null)
      {
        bool retry = false;
        do
        {
          Logger.Info("Scan transponder {0} on card #{1}", transponder.ToString(), cardProxy.Card.CardNumber);
          try
          {
            // The proxy's LastScanTimeUtc, converted to local time, is written onto each returned
            // service, so every service from one transponder shares the time of the last
            // StartScanning on this card.
            error = cardProxy.Api.ScanTransponder(satellite, transponder, mode, frequencyOffset, out services, out signalQuality, out signalStrength);
            // Put the transponder last scan time for each service...
            foreach (Service service in services)
            {
              service.LastScanUpdateTime = cardProxy.LastScanTimeUtc.ToLocalTime();
            }
          }
          catch (Exception ex)
          {
            Logger.Error("Exception: " + ex);
            // The out parameter must be assigned on every path, so a failed call hands back an
            // empty list rather than whatever the host left.
            services = new List<Service>();
            error = CardError.GenericError;
          }
        } while (this.CheckRestartOnFatalError(cardProxy, error, ref retry) && retry);
      }
      else
      {
        services = new List<Service>();
        error = CardError.CardNotPresent;
      }
      return error;
    }

    public CardError StopScanning(Guid cardId)
    {
      CardError error = 0;
      var cardProxy = this.GetCardProxy(cardId);
      if (cardProxy != null)
      {
        bool retry = false;
        do
        {
          Logger.Info("Stop service scanning on card #{0}", cardProxy.Card.CardNumber);
          try
          {
            error = cardProxy.Api.StopScanning();
          }
          catch (Exception ex)
          {
            Logger.Error("Exception: " + ex);
            error = CardError.GenericError;
          }
        } while (this.CheckRestartOnFatalError(cardProxy, error, ref retry) && retry);
      }
      else
      {
        error = CardError.CardNotPresent;
      }
      return error;
    }

    public CardError StartTransponderDump(Guid cardId, Service service, Satellite satellite, string dumpFolder, int maximumDurationSeconds, out CardDumpStream cardStream)
    {
      CardError error = 0;
      cardStream = null;
      var cardProxy = GetCardProxy(cardId);
      if (cardProxy != null)
      {
        bool retry = false;
        do
        {
          Logger.Info("Starting transponder dump on card #{0}, service {1} to '{2}'", cardProxy.Card.CardNumber, service.DisplayName, dumpFolder);
          try
          {
            // On success cardStream must be set, because the log line below reads its id and file
            // path.
            error = cardProxy.Api.StartTransponderDump(service, satellite, dumpFolder, maximumDurationSeconds, out cardStream);
          }
          catch (Exception ex)
          {
            Logger.Error("Exception: " + ex);
            error = CardError.GenericError;
          }
          if (error == CardError.Success)
          {
            Logger.Info("Transponder dump of {0} started to '{3}' on card #{1}, stream {2}",
                        service.DisplayName, cardProxy.Card.CardNumber, cardStream.CardStreamId, cardStream.FilePath);
          }
          else
          {
            Logger.Warn("Failed to start transponder dump on card #{0}", cardProxy.Card.CardNumber);
          }
        } while (this.CheckRestartOnFatalError(cardProxy, error, ref retry) && retry);
      }
      else
      {
        Logger.Error("Failed to start transponder dump on unknown card {0}", cardId);
        error = CardError.CardNotPresent;
      }
      return error;
    }

    public CardError StartRecording(Guid cardId, Service service, Satellite satellite, string filePath, int maximumDurationSeconds, bool skipDecoding, out CardRecordingStream cardStream)
    {
      CardError error = 0;
      cardStream = null;
      var cardProxy = GetCardProxy(cardId);
      if (cardProxy != null)
      {
        // Runs before the start attempt so that, when EPG grabbing during live TV and recordings
        // is disabled, other cards stop grabbing before this one tunes.
        this.CheckEpgStreamsAbort(cardId);
        bool retry = false;
        do
        {
          Logger.Info("Starting recording on card #{0}, service {1} to '{2}'", cardProxy.Card.CardNumber, service.DisplayName, filePath);
          try
          {
            error = cardProxy.Api.StartRecording(service, satellite, filePath, maximumDurationSeconds, skipDecoding, out cardStream);
          }
          catch (Exception ex)
          {
            Logger.Error("Exception: " + ex);
            error = CardError.GenericError;
          }
          if (error == CardError.Success)
          {
            Logger.Info("Recording of {0} started on card #{1}, stream {2}",
                       service.DisplayName, cardProxy.Card.CardNumber, cardStream.CardStreamId);
          }
          else
          {
            Logger.Warn("Failed to start recording on card #{0}", cardProxy.Card.CardNumber);
          }
        } while (this.CheckRestartOnFatalError(cardProxy, error, ref retry) && retry);
      }
      else
      {
        Logger.Error("Failed to start recording on unknown card {0}", cardId);
        error = CardError.CardNotPresent;
      }
      return error;
    }

    public CardError StartLiveStream(Guid cardId, Service service, Satellite satellite, LiveStreamMode mode, string timeshiftFolder, out CardLiveStream cardStream)
    {
      CardError error = 0;
      cardStream = null;
      var cardProxy = GetCardProxy(cardId);
      if (cardProxy != null)
      {
        // Same EPG abort as StartRecording; a live stream counts as live TV for that setting.
        this.CheckEpgStreamsAbort(cardId);
        bool retry = false;
        do
        {
          Logger.Info("Starting live stream on card #{0}, service {1} in '{2}'", cardProxy.Card.CardNumber, service.DisplayName, timeshiftFolder);
          try
          {
            error = cardProxy.Api.StartLiveStream(service, satellite, mode, timeshiftFolder, out cardStream);
          }
          catch (Exception ex)
          {
            Logger.Error("Exception: " + ex);
            error = CardError.GenericError;
          }
          if (error == CardError.Success)
          {
            Logger.Info("Live streaming of {0} started on card #{1}, stream {2}",
                       service.DisplayName, cardProxy.Card.CardNumber, cardStream.CardStreamId);
          }
          else
          {
            Logger.Warn("Failed to start live stream on card #{0}", cardProxy.Card.CardNumber);
          }
        } while (this.CheckRestartOnFatalError(cardProxy, error, ref retry) && retry);
      }
      else
      {
        Logger.Error("Failed to start live stream on unknown card {0}", cardId);
        error = CardError.CardNotPresent;
      }
      return error;
    }

    /// <summary>
    /// Only acts when GrabEpgOnLiveTvAndRecordings is false. It asks every other enabled card's
    /// host to abort EPG grabbing and skips the card about to be used. Lookups pass false so no
    /// host is started just to abort it, and any exception is swallowed so one card cannot block
    /// the start. Reading EnabledCards may trigger a rebuild.
    /// </summary>
    private void CheckEpgStreamsAbort(Guid cardId)
    {
      if (!_grabEpgOnLiveTvAndRecordings)
      {
        foreach (var card in this.EnabledCards)
        {
          if (card.CardId != cardId)
          {
            try
            {
              var proxy = this.GetCardProxy(card.CardId, false);
              if (proxy != null)
              {
                proxy.Api.AbortEpgGrabbing();
              }
            }
            catch
            {
            }
          }
        }
      }
    }

    /// <summary>
    /// The card comes from the stream itself, and the host may replace the stream through ref, so
    /// callers must use the returned value.
    /// </summary>
    public CardError TuneLiveStream(ref CardLiveStream cardStream, Service service, Satellite satellite)
    {
      CardError error = 0;
      var cardProxy = GetCardProxy(cardStream.CardId);
      if (cardProxy != null)
      {
        bool retry = false;
        do
        {
          Logger.Info("Tuning live stream {0} on card #{1}, service {2}", cardStream.CardStreamId, cardProxy.Card.CardNumber, service.DisplayName);
          try
          {
            error = cardProxy.Api.TuneLiveStream(ref cardStream, service, satellite);
          }
          catch (Exception ex)
          {
            Logger.Error("Exception: " + ex);
            error = CardError.GenericError;
          }
          if (error == CardError.Success)
          {
            Logger.Info("Live stream {0} on card #{1} tuned to {2}", cardStream.CardStreamId, cardProxy.Card.CardNumber, service.DisplayName);
          }
          else
          {
            Logger.Warn("Failed to tune live stream {0} on card #{1}", cardStream.CardStreamId, cardProxy.Card.CardNumber);
          }
        } while (this.CheckRestartOnFatalError(cardProxy, error, ref retry) && retry);
      }
      else
      {
        Logger.Error("Failed to tune live stream {0} on unknown card {1}", cardStream.CardStreamId, cardStream.CardId);
        error = CardError.CardNotPresent;
      }
      return error;

    }

    public CardError KeepStreamAlive(Guid cardId, Guid cardStreamId)
    {
      CardError error = 0;
      var cardProxy = GetCardProxy(cardId);
      if (cardProxy != null)
      {
        bool retry = false;
        do
        {
          try
          {
            // The host call's outcome is not assigned, so error changes from its initial value
            // only when the call throws.
            cardProxy.Api.KeepStreamAlive(cardStreamId);
          }
          catch (Exception ex)
          {
            Logger.Error("Exception: " + ex);
            error = CardError.GenericError;
          }
          if (error != CardError.Success)
          {
            Logger.Warn("Failed to keep stream {1} alive on card #{0}", cardProxy.Card.CardNumber, cardStreamId);
          }
        } while (this.CheckRestartOnFatalError(cardProxy, error, ref retry) && retry);
      }
      else
      {
        Logger.Error("Failed to keep stream {1} alive on unknown card {0}", cardId, cardStreamId);
        error = CardError.CardNotPresent;
      }
      return error;
    }

    public CardError StopStream(Guid cardId, Guid cardStreamId)
    {
      CardError error = 0;
      var cardProxy = GetCardProxy(cardId);
      if (cardProxy != null)
      {
        bool retry = false;
        do
        {
          Logger.Info("Stopping stream {1} on card #{0}", cardProxy.Card.CardNumber, cardStreamId);
          try
          {
            error = cardProxy.Api.StopStream(cardStreamId);
          }
          catch (Exception ex)
          {
            Logger.Error("Exception: " + ex);
            error = CardError.GenericError;
          }
          if (error == CardError.Success)
          {
            Logger.Info("Stream {0} stopped", cardStreamId);
          }
          else
          {
            Logger.Warn("Failed to stop stream {1} on card #{0}", cardProxy.Card.CardNumber, cardStreamId);
          }
        } while (this.CheckRestartOnFatalError(cardProxy, error, ref retry) && retry);
      }
      else
      {
        Logger.Error("Failed to stop stream {1} on unknown card {0}", cardId, cardStreamId);
        error = CardError.CardNotPresent;
      }
      return error;
    }

    /// <summary>
    /// Unlike the stream methods, a returned error never restarts the host: the loop breaks right
    /// after the call. Only an exception leads to a restart and one retry, and if the retry also
    /// throws, the loop ends with error still at its initial value.
    /// </summary>
    public CardError GetSignalQuality(Guid cardId, out int quality, out int strength)
    {
      CardError error = 0;
      quality = 0;
      strength = 0;
      var cardProxy = GetCardProxy(cardId);
      if (cardProxy != null)
      {
        bool retry = false;
        do
        {
          try
          {
            error = cardProxy.Api.GetSignalQuality(out quality, out strength);
            break;
          }
          catch (Exception ex)
          {
            Logger.Error("Exception: " + ex);
            this.CheckRestartOnFatalError(cardProxy, CardError.GenericError, ref retry);
          }
        } while (retry);
      }
      else
      {
        Logger.Error("Failed to get signal quality on unknown card {0}", cardId);
        error = CardError.CardNotPresent;
      }
      return error;
    }

    /// <summary>
    /// Returns false both for an unknown card and when the call throws on the first attempt and, if
    /// a restart succeeded, on the retry as well; callers cannot tell these apart from an inactive
    /// stream.
    /// </summary>
    public bool IsStreamActive(Guid cardId, Guid cardStreamId)
    {
      bool isActive;
      var cardProxy = GetCardProxy(cardId);
      if (cardProxy != null)
      {
        bool retry = false;
        do
        {
          try
          {
            isActive = cardProxy.Api.IsStreamActive(cardStreamId);
          }
          catch (Exception ex)
          {
            Logger.Error("Exception: " + ex);
            this.CheckRestartOnFatalError(cardProxy, CardError.GenericError, ref retry);
            // In a do-while, continue jumps to the while test, so the loop repeats only when
            // CheckRestartOnFatalError set retry.
            continue;
          }
          return isActive;
        } while (retry);
      }
      return false;
    }

    /// <summary>
    /// Same shape as IsStreamActive: an empty list means an unknown card, repeated failure, or no
    /// streams.
    /// </summary>
    public IList<CardStream> GetActiveStreams(Guid cardId)
    {
      IList<CardStream> activeStreams;
      var cardProxy = GetCardProxy(cardId);
      if (cardProxy != null)
      {
        bool retry = false;
        do
        {
          try
          {
            activeStreams = cardProxy.Api.GetActiveStreams();
          }
          catch (Exception ex)
          {
            Logger.Error("Exception: " + ex);
            this.CheckRestartOnFatalError(cardProxy, CardError.GenericError, ref retry);
            continue;
          }
          return activeStreams;
        } while (retry);
      }
      return new List<CardStream>();
    }

    public Service GetNextServiceToGrabEpg(Guid cardId, out Satellite satellite, out EpgSettings settings)
    {
      // Settings are built even for an unknown card, so callers always get them.
      settings = this.GetEpgSettings();
      // Passes false so asking for EPG work never starts a host; an unknown card gets null for
      // both the service and the satellite.
      var cardProxy = GetCardProxy(cardId, false);
      if (cardProxy != null)
      {
        return _epgChannelsProvider.GetNextServiceToGrabEpg(cardId, cardProxy.Card.CardType, out satellite);
      }
      satellite = null;
      return null;
    }

    public void CouldNotGrabEpgOnService(Guid cardId, Guid serviceId)
    {
      var cardProxy = GetCardProxy(cardId, false);
      if (cardProxy != null)
      {
        _epgChannelsProvider.CouldNotGrabEpgOnService(cardId, cardProxy.Card.CardType, serviceId);
      }
    }

    /// <summary>
    /// Splits the comma list and drops blanks, e.g. " deu, eng,,fra " gives ["deu", "eng", "fra"].
    /// The country is only trimmed.
    /// </summary>
    public EpgSettings GetEpgSettings()
    {
      var languages = new List<string>();
      var epgLanguages = RecorderAdminFacade.GetConfigurationStringValue("EpgLanguages");
      foreach (var token in epgLanguages.Split(','))
      {
        var language = token.Trim();
        if (!String.IsNullOrEmpty(language))
        {
          languages.Add(language);
        }
      }
      return new EpgSettings()
      {
        Languages = languages.ToArray(),
        Country = RecorderAdminFacade.GetConfigurationStringValue("EpgCountry").Trim()
      };
    }

    /// <summary>
    /// Only stamps proxies that already exist, and never starts a host; CheckHeartbeats compares
    /// these stamps.
    /// </summary>
    public void Heartbeat(Guid cardId)
    {
      var cardProxy = GetCardProxy(cardId, false);
      if (cardProxy != null)
      {
        cardProxy.LastHeartbeatTimeUtc = DateTime.UtcNow;
      }
    }

    /// <summary>
    /// Holds the write lock for the whole shutdown so no lookup can hand out a proxy being
    /// disposed. Every host is asked to stop before any is waited on, so the up to 5-second waits
    /// run one after another but the hosts wind down together. The map is cleared at the end, so
    /// later lookups return null.
    /// </summary>
    public void Shutdown()
    {
      _cardProxiesLock.EnterWriteLock();
      try
      {
        foreach (CardHostProxy cardProxy in _cardProxies.Values)
        {
          cardProxy.InitiateShutdownCardServiceHost();
        }
        foreach (CardHostProxy cardProxy in _cardProxies.Values)
        {
          cardProxy.FinalizeShutdownCardServiceHost(_maxShutdownWaitTimeSeconds);
          cardProxy.Dispose();
        }
        _cardProxies.Clear();
      }
      finally
      {
        _cardProxiesLock.ExitWriteLock();
      }
    }

    /// <summary>
    /// Proxies whose last heartbeat is older than the given UTC time are collected under the read
    /// lock, then restarted after the lock is released. A restart can wait on shutdown, and the
    /// lock would otherwise stay held through it. E.g. passing now minus 60 s restarts each host
    /// silent for more than a minute.
    /// </summary>
    public void CheckHeartbeats(DateTime healthyHeartbeatTime)
    {
      List<CardHostProxy> proxiesToRestart = null;
      _cardProxiesLock.EnterReadLock();
      try
      {
        foreach (CardHostProxy cardProxy in _cardProxies.Values)
        {
          if (cardProxy.LastHeartbeatTimeUtc < healthyHeartbeatTime)
          {
            if (proxiesToRestart == null)
            {
              proxiesToRestart = new List<CardHostProxy>();
            }
            proxiesToRestart.Add(cardProxy);
          }
        }
      }
      finally
      {
        _cardProxiesLock.ExitReadLock();
      }
      if (proxiesToRestart != null)
      {
        foreach (CardHostProxy cardProxy in proxiesToRestart)
        {
          Logger.Info("Restarting card service for card #{0} '{1}' due to missing heartbeat", cardProxy.Card.CardNumber, cardProxy.Card.Name);
          this.RestartCardServiceHost(cardProxy);
        }
      }
    }

    #endregion Public methods

    #region Private methods

    /// <summary>
    /// Double-checked: the getters test the flag without the lock, and this method tests it again
    /// inside. Callers that queued behind a finished rebuild therefore return without redoing it.
    /// If any step throws, the flag stays true and the next access tries again. Settings are read
    /// before detection because EnsureCardHostServices, through EnrichCardSettings, sends them to
    /// the hosts.
    /// </summary>
    private void ValidateCards()
    {
      var locked = false;
      try
      {
        // The ref overload sets locked only once the lock is actually held, so the finally block
        // never exits a lock that was not entered.
        Monitor.Enter(_invalidatingCardsLock, ref locked);
        if (_invalidateCards)
        {
          _timeshiftFilesCount = RecorderAdminFacade.GetConfigurationIntValue("TimeshiftFilesCount");
          _timeshiftFileSizeInMB = RecorderAdminFacade.GetConfigurationIntValue("TimeshiftFileSizeInMB");
          _grabEpgOnLiveTvAndRecordings = RecorderAdminFacade.GetConfigurationBooleanValue("GrabEpgOnLiveTvAndRecordings");
          _defaultTSTextEncoding = RecorderAdminFacade.GetConfigurationStringValue("DefaultTSTextEncoding");
          bool useVirtualGraphs = false;
          this.DetectCards(useVirtualGraphs);
          // Passing true restarts every existing host so it picks up the new settings, and removes
          // proxies for cards that are no longer enabled.
          this.EnsureCardHostServices(useVirtualGraphs, true);
          _invalidateCards = false;
        }
      }
      finally
      {
        if (locked)
        {
          Monitor.Exit(_invalidatingCardsLock);
        }
      }
    }

    /// <summary>
    /// Rebuilds _cards and _enabledCards and refills _allDetectedDevices. In the virtual branch the
    /// configured cards are used as they are, with " - virtual" appended to each name, and are not
    /// sorted. Otherwise the detector returns the cards and adds newly found ones to cardsToAdd.
    /// Those are saved and the configuration is re-read so they have numbers.
    /// </summary>
    private void DetectCards(bool useVirtualGraphs)
    {
      var configuredCards = new List<Card>(RecorderAdminFacade.InternalGetConfiguredCards());
      var cardsToAdd = new List<Card>();
      _allDetectedDevices = new List<BdaDeviceInfo>();
      if (useVirtualGraphs)
      {
        _cards = new List<Card>(configuredCards);
        _cards.ForEach(c => c.Name += " - virtual");
      }
      else
      {
        _cards = _cardDetector.DetectCards(configuredCards, cardsToAdd, _allDetectedDevices);
        if (cardsToAdd.Count > 0)
        {
          // Save new detected cards with new card numbers:
          RecorderAdminFacade.InternalSaveCards(cardsToAdd, true);

          // Re-fetch configured cards, so that new cards all have card numbers:
          configuredCards = new List<Card>(RecorderAdminFacade.InternalGetConfiguredCards());

          // Update card numbers and names:
          foreach (Card configuredCard in _cards)
          {
            // Matching is by device path; a detected card missing from the re-read configuration
            // keeps its detected number and settings.
            var cardWithUpdatedProperties = configuredCards.Find(c => c.DevicePath == configuredCard.DevicePath);
            if (cardWithUpdatedProperties != null)
            {
              configuredCard.CardNumber = cardWithUpdatedProperties.CardNumber;
              // Settings are replaced rather than merged, so the card carries exactly the stored
              // settings.
              configuredCard.CardSettings.Clear();
              configuredCard.CardSettings.AddRange(cardWithUpdatedProperties.CardSettings);
            }
          }
        }
        // Ascending card number, so EnabledCards, built next in the same order, lists cards by
        // number.
        _cards.Sort((c1, c2) => c1.CardNumber.CompareTo(c2.CardNumber));
      }
      _enabledCards = new List<Card>();
      foreach (Card detectedCard in _cards)
      {
        if (detectedCard.IsEnabled)
        {
          _enabledCards.Add(detectedCard);
        }
      }
    }

    /// <summary>
    /// Returns the proxy for a card, or null if the card has none. It holds the read lock while
    /// waiting up to _maxRestartWaitTimeSeconds for a restart to finish, then returns the proxy
    /// even if the restart is still running. With ensureCardHostProcess true, a proxy with no host
    /// process gets its host started before it is returned.
    /// </summary>
    private CardHostProxy GetCardProxy(Guid cardId, bool ensureCardHostProcess = true)
    {
      _cardProxiesLock.EnterReadLock();
      try
      {
        CardHostProxy cardProxy;
        if (_cardProxies.TryGetValue(cardId, out cardProxy))
        {
          // Give the scheduler centric proxy the time to restart:
          var waitUntil = DateTime.Now.AddSeconds(_maxRestartWaitTimeSeconds);
          while (cardProxy.IsRestarting && DateTime.Now < waitUntil)
          {
            System.Threading.Thread.Sleep(50);
          }
          if (ensureCardHostProcess && cardProxy.CardHostProcess == null)
          {
            // If for some reason the card host process is gone, restart it:
            EnsureCardServiceHost(cardProxy);
          }
          return cardProxy;
        }
        else
        {
          return null;
        }
      }
      finally
      {
        _cardProxiesLock.ExitReadLock();
      }
    }

    /// <summary>
    /// Traced with retry starting false. A GenericError restarts the host; if the restart succeeds,
    /// retry becomes true and the return is true, so the caller loops. A second GenericError
    /// restarts again, but retry was already true, so it becomes false and the caller stops. Any
    /// other error sets retry to false and returns false. A failed restart also ends the loop.
    /// </summary>
    private bool CheckRestartOnFatalError(CardHostProxy proxy, CardError error, ref bool retry)
    {
      bool doRetry = false;
      if (error == CardError.GenericError)
      {
        Logger.Info("Restarting card service for card #{0} '{1}' due to fatal error", proxy.Card.CardNumber, proxy.Card.Name);
        if (this.RestartCardServiceHost(proxy))
        {
          if (!retry)
          {
            doRetry = true;
          }
        }
      }
      retry = doRetry;
      return (error == CardError.GenericError);
    }

    /// <summary>
    /// The snapshot starts as the list of proxies to remove; each one matched to an enabled card is
    /// taken out of it. Newly created proxies were never in the snapshot, so they are not removed.
    /// With restartAll false, existing proxies are left untouched and nothing is removed.
    /// </summary>
    private void EnsureCardHostServices(bool useVirtualGraphs, bool restartAll)
    {
      // Make local copy...
      _cardProxiesLock.EnterReadLock();
      List<CardHostProxy> cardProxiesToRemove;
      try
      {
        cardProxiesToRemove = new List<CardHostProxy>(_cardProxies.Values);
      }
      finally
      {
        _cardProxiesLock.ExitReadLock();
      }
      foreach (Card card in _enabledCards)
      {
        // Settings are copied before enrichment so the Card's own settings list never gains the
        // added entries.
        var cardSettings = new List<CardSetting>(card.CardSettings);
        this.EnrichCardSettings(card.CardId, cardSettings);
        var cardProxy = this.GetCardProxy(card.CardId);
        if (cardProxy == null)
        {
          // The host is started before the proxy is published under the write lock, so other
          // threads only find proxies that have been through a start attempt.
          cardProxy = new CardHostProxy(card, cardSettings, useVirtualGraphs);
          EnsureCardServiceHost(cardProxy);
          _cardProxiesLock.EnterWriteLock();
          try
          {
            _cardProxies[card.CardId] = cardProxy;
          }
          finally
          {
            _cardProxiesLock.ExitWriteLock();
          }
        }
        else if (restartAll)
        {
          cardProxiesToRemove.Remove(cardProxy);
          cardProxy.Update(card, cardSettings);
          this.RestartCardServiceHost(cardProxy);
        }
      }
      // Remove any remaining proxies...
      if (restartAll)
      {
        foreach (var cardProxy in cardProxiesToRemove)
        {
          // Proxies left here belong to cards that are no longer enabled or detected; their hosts
          // are stopped before they leave the map.
          ShutdownCardCardServiceHost(cardProxy);
          this.RemoveCardProxy(cardProxy);
        }
      }
    }

    /// <summary>
    /// Appends the four cached settings to every card's list. The boolean is written with
    /// bool.ToString, giving "True" or "False". The values are only current once ValidateCards has
    /// loaded them.
    /// </summary>
    private void EnrichCardSettings(Guid cardId, List<CardSetting> settings)
    {
      settings.Add(new CardSetting()
      {
        CardId = cardId,
        Name = "TimeshiftFilesCount",
        Value = _timeshiftFilesCount.ToString()
      });
      settings.Add(new CardSetting()
      {
        CardId = cardId,
        Name = "TimeshiftFileSizeInMB",
        Value = _timeshiftFileSizeInMB.ToString()
      });
      settings.Add(new CardSetting()
      {
        CardId = cardId,
        Name = "GrabEpgOnLiveTvAndRecordings",
        Value = _grabEpgOnLiveTvAndRecordings.ToString()
      });
      settings.Add(new CardSetting()
      {
        CardId = cardId,
        Name = "DefaultTSTextEncoding",
        Value = _defaultTSTextEncoding
      });
    }

    /// <summary>
    /// Static, so host starts are serialized across every CardController instance, not just this
    /// one.
    /// </summary>
    private static object _startCardHostServiceLock = new object();

    private bool EnsureCardServiceHost(CardHostProxy cardProxy)
    {
      bool locked = false;
      try
      {
        Monitor.Enter(_startCardHostServiceLock, ref locked);
        return cardProxy.EnsureCardHostRunning(_allDetectedDevices);
      }
      finally
      {
        if (locked)
        {
          Monitor.Exit(_startCardHostServiceLock);
        }
      }
    }

    /// <summary>
    /// While IsRestarting is true, GetCardProxy callers wait instead of using the host mid-restart.
    /// The finally clears the flag even if the start throws. Returns the result of the start
    /// attempt.
    /// </summary>
    private bool RestartCardServiceHost(CardHostProxy proxy)
    {
      proxy.IsRestarting = true;
      try
      {
        ShutdownCardCardServiceHost(proxy);
        return this.EnsureCardServiceHost(proxy);
      }
      finally
      {
        proxy.IsRestarting = false;
      }
    }

    /// <summary>
    /// Removal and disposal happen under the write lock, so no reader can obtain the proxy between
    /// the two steps.
    /// </summary>
    private void RemoveCardProxy(CardHostProxy proxy)
    {
      _cardProxiesLock.EnterWriteLock();
      try
      {
        _cardProxies.Remove(proxy.Card.CardId);
        proxy.Dispose();
      }
      finally
      {
        _cardProxiesLock.ExitWriteLock();
      }
    }

    /// <summary>
    /// Stops a single host and waits up to _maxShutdownWaitTimeSeconds for it; the proxy stays in
    /// the map.
    /// </summary>
    private static void ShutdownCardCardServiceHost(CardHostProxy cardProxy)
    {
      cardProxy.InitiateShutdownCardServiceHost();
      cardProxy.FinalizeShutdownCardServiceHost(_maxShutdownWaitTimeSeconds);
    }

    #endregion Private methods

    #region IDisposable Members

    ~CardController()
    {
      Dispose(false);
    }

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Only the explicit Dispose path shuts hosts down; the finalizer path just marks the object
    /// disposed. The flag makes a second Dispose a no-op.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
      if (!_disposed)
      {
        if (disposing)
        {
          this.Shutdown();
        }
      }
      _disposed = true;
    }

    private bool _disposed = false;

    #endregion IDisposable Members

  }
}
