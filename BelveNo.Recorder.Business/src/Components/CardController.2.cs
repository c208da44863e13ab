/*
 * Runs one external card host process per enabled tuner card and routes scanning, streaming,
 * recording, signal and EPG requests to it through a CardHostProxy kept in a lock-guarded
 * dictionary keyed by card id. Card detection and proxy setup are lazy: reading Cards or
 * EnabledCards after InvalidateCards reloads configuration, detects cards and creates, updates,
 * restarts or removes proxies to match the enabled cards. Each operation resolves its proxy
 * through GetCardProxy, which waits out a restart in progress and starts a missing host process.
 * If the call then fails fatally, the host is restarted and the call is tried once more. Heartbeat
 * stamps a time per proxy, CheckHeartbeats restarts hosts whose stamp is too old, and Shutdown or
 * Dispose stops every host and empties the dictionary.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using BelveNo.DataContracts;
using BelveNo.Recorder.Business.Common;
using BelveNo.Recorder.Business.Properties;
using BelveNo.Recorder.BusinessEntities;
using BelveNo.Recorder.CardProxy;
using BelveNo.Recorder.Constants;
using BelveNo.Recorder.Entities;
using BelveNo.Recorder.InternalContracts;
using BelveNo.Common.Logging;

namespace BelveNo.Recorder.Business.Components
{
    /// <summary>
    /// Owns the host processes it starts, so it must be shut down or disposed to stop them.
    /// </summary>
    internal class CardController : ICardController, IDisposable
    {
        /// <summary>
        /// Upper bound on how long GetCardProxy polls a proxy whose IsRestarting flag is set before
        /// returning it anyway; at 50 ms per poll that is up to about 200 polls.
        /// </summary>
        private const int _maxRestartWaitTimeSeconds = 10;
        /// <summary>
        /// Grace time FinalizeShutdownCardServiceHost gives a host process to exit after Quit
        /// before it is killed.
        /// </summary>
        private const int _maxShutdownWaitTimeSeconds = 5;

        /// <summary>
        /// Static, so starting or reattaching host processes is serialized across every proxy and
        /// every CardController instance, and two callers cannot both find a failed Ping and both
        /// launch a host for the same proxy.
        /// </summary>
        private static object _startCardHostServiceLock = new object();

        /// <summary>
        /// Both dependencies come from the IoC container in the constructor.
        /// </summary>
        private ICardDetector _cardDetector;
        private IEpgChannelsProvider _epgChannelsProvider;
        /// <summary>
        /// Subset of _cards whose IsEnabled is set, rebuilt by DetectCards; only these cards get
        /// host proxies in EnsureCardHostServices.
        /// </summary>
        private List<Card> _enabledCards;
        /// <summary>
        /// Every detected card, sorted by CardNumber after detection.
        /// </summary>
        private List<Card> _cards;
        /// <summary>
        /// Filled by the card detector during DetectCards and handed to each host in Initialize
        /// when it is started.
        /// </summary>
        private List<BdaDeviceInfo> _allDetectedDevices;
        /// <summary>
        /// This field and the next three are a configuration snapshot refreshed only in
        /// ValidateCards; EnrichCardSettings forwards them to hosts as card settings.
        /// </summary>
        private int _timeshiftFilesCount;
        private int _timeshiftFileSizeInMB;
        /// <summary>
        /// Also read by CheckEpgStreamsAbort to decide whether other cards must stop EPG grabbing
        /// when a recording or live stream starts.
        /// </summary>
        private bool _grabEpgOnLiveTvAndRecordings;
        private string _defaultTSTextEncoding;

        /// <summary>
        /// Starts true, so the first read of Cards or EnabledCards runs detection; InvalidateCards
        /// sets it and only a completed ValidateCards clears it.
        /// </summary>
        private bool _invalidateCards = true;
        /// <summary>
        /// Entries are added in EnsureCardHostServices and removed by RemoveCardProxy or cleared by
        /// Shutdown; a proxy may be present while its host process is null.
        /// </summary>
        private Dictionary<Guid, CardHostProxy> _cardProxies = new Dictionary<Guid, CardHostProxy>();
        /// <summary>
        /// Guards only the dictionary's membership; proxy fields such as IsRestarting and
        /// CardHostProcess are read and written outside a write lock.
        /// </summary>
        private System.Threading.ReaderWriterLockSlim _cardProxiesLock = new System.Threading.ReaderWriterLockSlim();

        #region ICardController Members

        /// <summary>
        /// No card is detected and no host is started here; that happens on the first Cards or
        /// EnabledCards read.
        /// </summary>
        public CardController()
        {
            this._cardDetector = IoC.Get<ICardDetector>();
            this._epgChannelsProvider = IoC.Get<IEpgChannelsProvider>();
        }

        /// <summary>
        /// The returned wrapper blocks adding or removing cards, but the Card objects are the
        /// shared instances held in _cards.
        /// </summary>
        public IList<Card> Cards
        {
            get
            {
                if (_invalidateCards)
                {
                    this.ValidateCards();
                }
                return this._cards.AsReadOnly();
            }
        }

        /// <summary>
        /// Same lazy revalidation as Cards, returning only enabled cards.
        /// </summary>
        public IList<Card> EnabledCards
        {
            get
            {
                if (_invalidateCards)
                {
                    this.ValidateCards();
                }
                return this._enabledCards.AsReadOnly();
            }
        }

        /// <summary>
        /// Only marks the card list stale and drops the linked services cache; detection and host
        /// restarts happen on the next Cards or EnabledCards read, not here.
        /// </summary>
        public void InvalidateCards()
        {
            this._invalidateCards = true;
            RecorderTuner.LinkedServicesCache.Invalidate();
        }

        /// <summary>
        /// Returns UnknownCardId when no proxy exists for the id, Fatal when the proxy call threw,
        /// otherwise the host's own result.
        /// </summary>
        public CardError StartScanning(Guid cardId)
        {
            CardError error = CardError.Success;
            CardHostProxy cardProxy = this.GetCardProxy(cardId, true);
            if (cardProxy != null)
            {
                bool retry = false;
                // Retry pattern shared by most operations below. On the first pass retry is false,
                // and a Fatal error makes CheckRestartOnFatalError restart the host and set retry
                // to true, so the loop runs again. A second Fatal restarts the host again but
                // leaves retry false, so there are at most two attempts. Any non-Fatal result ends
                // the loop at once.
                do
                {
                    Logger.Info("Start service scanning on card #{0}", cardProxy.Card.CardNumber);
                    try
                    {
                        error = cardProxy.StartScanning();
                        // Stamped only after a successful call; ScanTransponder copies this time
                        // onto every service it returns.
                        cardProxy.LastScanTimeUtc = DateTime.UtcNow;
                    }
                    catch (Exception ex)
                    {
                        Logger.Error("Exception: " + ex.Message);
                        error = CardError.Fatal;
                    }
                }
                while (this.CheckRestartOnFatalError(cardProxy, error, ref retry) && retry);
            }
            else
            {
                error = CardError.UnknownCardId;
            }
            return (error);
        }

        /// <summary>
        /// The out values are set on every path, so callers get zeros and an empty list when the
        /// card is unknown or the call throws.
        /// </summary>
        public CardError ScanTransponder(Guid cardId, Satellite satellite, ITransponder transponder, ScanTransponderMode mode, int frequencyOffset, out IList<Service> services, out int signalQuality, out int signalStrength)
        {
            CardError error = CardError.Success;
            CardHostProxy cardProxy = this.GetCardProxy(cardId, true);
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
                        error = cardProxy.ScanTransponder(satellite, transponder, mode, frequencyOffset,
                            out services, out signalQuality, out signalStrength);
                        // Each returned service is stamped with the local time of the last
                        // StartScanning on this proxy, so one scan session shares one timestamp.
                        foreach (Service service in services)
                        {
                            service.LastScanUpdateTime = cardProxy.LastScanTimeUtc.ToLocalTime();
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.Error("Exception: " + ex.Message);
                        services = new List<Service>();
                        error = CardError.Fatal;
                    }
                }
                while (this.CheckRestartOnFatalError(cardProxy, error, ref retry) && retry);
            }
            else
            {
                services = new List<Service>();
                error = CardError.UnknownCardId;
            }
            return (error);
        }

        /// <summary>
        /// Same lookup, logging and restart-and-retry handling as StartScanning.
        /// </summary>
        public CardError StopScanning(Guid cardId)
        {
            CardError error = CardError.Success;
            CardHostProxy cardProxy = this.GetCardProxy(cardId, true);
            if (cardProxy != null)
            {
                bool retry = false;
                do
                {
                    Logger.Info("Stop service scanning on card #{0}", cardProxy.Card.CardNumber);
                    try
                    {
                        error = cardProxy.StopScanning();
                    }
                    catch (Exception ex)
                    {
                        Logger.Error("Exception: " + ex.Message);
                        error = CardError.Fatal;
                    }
                }
                while (this.CheckRestartOnFatalError(cardProxy, error, ref retry) && retry);
            }
            else
            {
                error = CardError.UnknownCardId;
            }
            return (error);
        }

        /// <summary>
        /// cardStream stays null unless the host call assigns it, as on the unknown-card path.
        /// </summary>
        public CardError StartTransponderDump(Guid cardId, Service service, Satellite satellite, string dumpFolder, int maximumDurationSeconds,
                                              out CardDumpStream cardStream)
        {
            CardError error = CardError.Success;
            cardStream = null;
            CardHostProxy cardProxy = this.GetCardProxy(cardId, true);
            if (cardProxy != null)
            {
                bool retry = false;
                do
                {
                    Logger.Info("Starting transponder dump on card #{0}, service {1} to '{2}'", cardProxy.Card.CardNumber,
                        service.DisplayName, dumpFolder);
                    try
                    {
                        error = cardProxy.StartTransponderDump(service, satellite, dumpFolder, maximumDurationSeconds, out cardStream);
                    }
                    catch (Exception ex)
                    {
                        Logger.Error("Exception: " + ex.Message);
                        error = CardError.Fatal;
                    }
                    // Logged on every attempt, so a Fatal first attempt logs a warning before the
                    // host is restarted and the call is retried.
                    if (error == CardError.Success)
                    {
                        Logger.Info("Transponder dump of {0} started to '{3}' on card #{1}, stream {2}", service.DisplayName, cardProxy.Card.CardNumber, cardStream.CardStreamId, cardStream.FilePath);
                    }
                    else
                    {
                        Logger.Warn("Failed to start transponder dump on card #{0}", cardProxy.Card.CardNumber);
                    }
                }
                while (this.CheckRestartOnFatalError(cardProxy, error, ref retry) && retry);
            }
            else
            {
                Logger.Error("Failed to start transponder dump on unknown card {0}", cardId);
                error = CardError.UnknownCardId;
            }
            return (error);
        }

        /// <summary>
        /// Unlike the dump, this calls CheckEpgStreamsAbort before trying the recording.
        /// </summary>
        public CardError StartRecording(Guid cardId, Service service, Satellite satellite, string filePath, int maximumDurationSeconds, bool skipDecoding,
                                        out CardRecordingStream cardStream)
        {
            CardError error = CardError.Success;
            cardStream = null;
            CardHostProxy cardProxy = this.GetCardProxy(cardId, true);
            if (cardProxy != null)
            {
                // Runs once before the retry loop, and only when the card is known.
                this.CheckEpgStreamsAbort(cardId);

                bool retry = false;
                do
                {
                    Logger.Info("Starting recording on card #{0}, service {1} to '{2}'", cardProxy.Card.CardNumber,
                        service.DisplayName, filePath);
                    try
                    {
                        error = cardProxy.StartRecording(service, satellite, filePath, maximumDurationSeconds, skipDecoding, out cardStream);
                    }
                    catch (Exception ex)
                    {
                        Logger.Error("Exception: " + ex.Message);
                        error = CardError.Fatal;
                    }
                    if (error == CardError.Success)
                    {
                        Logger.Info("Recording of {0} started on card #{1}, stream {2}", service.DisplayName, cardProxy.Card.CardNumber, cardStream.CardStreamId);
                    }
                    else
                    {
                        Logger.Warn("Failed to start recording on card #{0}", cardProxy.Card.CardNumber);
                    }
                }
                while (this.CheckRestartOnFatalError(cardProxy, error, ref retry) && retry);
            }
            else
            {
                Logger.Error("Failed to start recording on unknown card {0}", cardId);
                error = CardError.UnknownCardId;
            }
            return (error);
        }

        /// <summary>
        /// Same structure as StartRecording, including the EPG abort on other cards before the
        /// first attempt.
        /// </summary>
        public CardError StartLiveStream(Guid cardId, Service service, Satellite satellite, LiveStreamMode mode, string timeshiftFolder, out CardLiveStream cardStream)
        {
            CardError error = CardError.Success;
            cardStream = null;
            CardHostProxy cardProxy = this.GetCardProxy(cardId, true);
            if (cardProxy != null)
            {
                this.CheckEpgStreamsAbort(cardId);

                bool retry = false;
                do
                {
                    Logger.Info("Starting live stream on card #{0}, service {1} in '{2}'", cardProxy.Card.CardNumber,
                        service.DisplayName, timeshiftFolder);
                    try
                    {
                        error = cardProxy.StartLiveStream(service, satellite, mode, timeshiftFolder, out cardStream);
                    }
                    catch (Exception ex)
                    {
                        Logger.Error("Exception: " + ex.Message);
                        error = CardError.Fatal;
                    }
                    if (error == CardError.Success)
                    {
                        Logger.Info("Live streaming of {0} started on card #{1}, stream {2}", service.DisplayName, cardProxy.Card.CardNumber, cardStream.CardStreamId);
                    }
                    else
                    {
                        Logger.Warn("Failed to start live stream on card #{0}", cardProxy.Card.CardNumber);
                    }
                }
                while (this.CheckRestartOnFatalError(cardProxy, error, ref retry) && retry);
            }
            else
            {
                Logger.Error("Failed to start live stream on unknown card {0}", cardId);
                error = CardError.UnknownCardId;
            }
            return (error);
        }

        /// <summary>
        /// Does nothing when GrabEpgOnLiveTvAndRecordings is enabled. Otherwise every other enabled
        /// card is asked to abort EPG grabbing so only the requested card keeps tuning. Any
        /// exception from looking up or calling a proxy is swallowed, so one unreachable card
        /// neither stops the rest nor fails the caller's start.
        /// </summary>
        private void CheckEpgStreamsAbort(Guid cardId)
        {
            if (!this._grabEpgOnLiveTvAndRecordings)
            {
                // Reading EnabledCards here can trigger a full ValidateCards when the card list
                // was invalidated.
                foreach (var card in this.EnabledCards)
                {
                    if (card.CardId != cardId)
                    {
                        try
                        {
                            // Passing true may start that card's host process just to send it the
                            // abort.
                            var cardProxy = this.GetCardProxy(card.CardId, true);
                            cardProxy.AbortEpgGrabbing();
                        }
                        catch { }
                    }
                }
            }
        }

        /// <summary>
        /// The card comes from cardStream.CardId, and the stream is passed by ref so the host call
        /// can replace it; the log lines after the call read the possibly updated stream.
        /// </summary>
        public CardError TuneLiveStream(ref CardLiveStream cardStream, Service service, Satellite satellite)
        {
            CardError error = CardError.Success;
            CardHostProxy cardProxy = this.GetCardProxy(cardStream.CardId, true);
            if (cardProxy != null)
            {
                bool retry = false;
                do
                {
                    Logger.Info("Tuning live stream {0} on card #{1}, service {2}", cardStream.CardStreamId,
                        cardProxy.Card.CardNumber, service.DisplayName);
                    try
                    {
                        error = cardProxy.TuneLiveStream(ref cardStream, service, satellite);
                    }
                    catch (Exception ex)
                    {
                        Logger.Error("Exception: " + ex.Message);
                        error = CardError.Fatal;
                    }
                    if (error == CardError.Success)
                    {
                        Logger.Info("Live stream {0} on card #{1} tuned to {2}", cardStream.CardStreamId, cardProxy.Card.CardNumber, service.DisplayName);
                    }
                    else
                    {
                        Logger.Warn("Failed to tune live stream {0} on card #{1}", cardStream.CardStreamId, cardProxy.Card.CardNumber);
                    }
                }
                while (this.CheckRestartOnFatalError(cardProxy, error, ref retry) && retry);
            }
            else
            {
                Logger.Error("Failed to tune live stream {0} on unknown card {1}", cardStream.CardStreamId, cardStream.CardId);
                error = CardError.UnknownCardId;
            }
            return (error);
        }

        /// <summary>
        /// Only an exception from the proxy call sets error to Fatal, which feeds the same
        /// restart-and-retry loop as the other operations.
        /// </summary>
        public CardError KeepStreamAlive(Guid cardId, Guid cardStreamId)
        {
            CardError error = CardError.Success;
            CardHostProxy cardProxy = this.GetCardProxy(cardId, true);
            if (cardProxy != null)
            {
                bool retry = false;
                do
                {
                    try
                    {
                        cardProxy.KeepStreamAlive(cardStreamId);
                    }
                    catch (Exception ex)
                    {
                        Logger.Error("Exception: " + ex.Message);
                        error = CardError.Fatal;
                    }
                    if (error != CardError.Success)
                    {
                        Logger.Warn("Failed to keep stream {1} alive on card #{0}", cardProxy.Card.CardNumber, cardStreamId);
                    }
                }
                while (this.CheckRestartOnFatalError(cardProxy, error, ref retry) && retry);
            }
            else
            {
                Logger.Error("Failed to keep stream {1} alive on unknown card {0}", cardId, cardStreamId);
                error = CardError.UnknownCardId;
            }
            return (error);
        }

        /// <summary>
        /// Same lookup, logging and restart-and-retry handling as the start operations.
        /// </summary>
        public CardError StopStream(Guid cardId, Guid cardStreamId)
        {
            CardError error = CardError.Success;
            CardHostProxy cardProxy = this.GetCardProxy(cardId, true);
            if (cardProxy != null)
            {
                bool retry = false;
                do
                {
                    Logger.Info("Stopping stream {1} on card #{0}", cardProxy.Card.CardNumber, cardStreamId);
                    try
                    {
                        error = cardProxy.StopStream(cardStreamId);
                    }
                    catch (Exception ex)
                    {
                        Logger.Error("Exception: " + ex.Message);
                        error = CardError.Fatal;
                    }
                    if (error == CardError.Success)
                    {
                        Logger.Info("Stream {0} stopped", cardStreamId);
                    }
                    else
                    {
                        Logger.Warn("Failed to stop stream {1} on card #{0}", cardProxy.Card.CardNumber, cardStreamId);
                    }
                }
                while (this.CheckRestartOnFatalError(cardProxy, error, ref retry) && retry);
            }
            else
            {
                Logger.Error("Failed to stop stream {1} on unknown card {0}", cardId, cardStreamId);
                error = CardError.UnknownCardId;
            }
            return (error);
        }

        /// <summary>
        /// Uses a different loop shape. Success clears retry directly, and on an exception
        /// CheckRestartOnFatalError is called with Fatal only for its effect on retry, giving at
        /// most two attempts. quality and strength are zeroed first so they are defined on every
        /// path.
        /// </summary>
        public CardError GetSignalQuality(Guid cardId, out int quality, out int strength)
        {
            CardError error = CardError.Success;
            quality = 0;
            strength = 0;
            CardHostProxy cardProxy = this.GetCardProxy(cardId, true);
            if (cardProxy != null)
            {
                bool retry = false;
                do
                {
                    try
                    {
                        error = cardProxy.GetSignalQuality(out quality, out strength);
                        retry = false;
                    }
                    catch (Exception ex)
                    {
                        Logger.Error("Exception: " + ex.Message);
                        this.CheckRestartOnFatalError(cardProxy, CardError.Fatal, ref retry);
                    }
                }
                while (retry);
            }
            else
            {
                Logger.Error("Failed to get signal quality on unknown card {0}", cardId);
                error = CardError.UnknownCardId;
            }
            return (error);
        }

        /// <summary>
        /// Returning from inside the try ends the loop; false comes back for an unknown card or
        /// after the second attempt also throws.
        /// </summary>
        public bool IsStreamActive(Guid cardId, Guid cardStreamId)
        {
            var cardProxy = this.GetCardProxy(cardId, true);
            if (cardProxy != null)
            {
                bool retry = false;
                do
                {
                    try
                    {
                        return (cardProxy.IsStreamActive(cardStreamId));
                    }
                    catch (Exception ex)
                    {
                        Logger.Error("Exception: " + ex.Message);
                        this.CheckRestartOnFatalError(cardProxy, CardError.Fatal, ref retry);
                    }
                }
                while (retry);
            }
            return (false);
        }

        /// <summary>
        /// Falls back to an empty list, never null, for an unknown card or repeated failures.
        /// </summary>
        public IList<CardStream> GetActiveStreams(Guid cardId)
        {
            var cardProxy = this.GetCardProxy(cardId, true);
            if (cardProxy != null)
            {
                bool retry = false;
                do
                {
                    try
                    {
                        return (cardProxy.GetActiveStreams());
                    }
                    catch (Exception ex)
                    {
                        Logger.Error("Exception: " + ex.Message);
                        this.CheckRestartOnFatalError(cardProxy, CardError.Fatal, ref retry);
                    }
                }
                while (retry);
            }
            return (new List<CardStream>());
        }

        /// <summary>
        /// settings is filled before the card lookup, so it is valid even when the card is unknown
        /// and null is returned. The choice of service is left to the EPG channels provider, keyed
        /// by card id and card type.
        /// </summary>
        public Service GetNextServiceToGrabEpg(Guid cardId, out Satellite satellite, out EpgSettings settings)
        {
            settings = this.GetEpgSettings();

            CardHostProxy cardProxy = this.GetCardProxy(cardId, true);
            if (cardProxy != null)
            {
                return (_epgChannelsProvider.GetNextServiceToGrabEpg(cardId, cardProxy.Card.CardType, out satellite));
            }
            satellite = null;
            return (null);
        }

        /// <summary>
        /// Reads configuration on every call, with no caching. For example, EpgLanguages " eng,
        /// fre,,dut " splits into five parts, trims to "eng", "fre", "", "dut", and drops the empty
        /// one, giving ["eng", "fre", "dut"]. EpgCountry is only trimmed.
        /// </summary>
        public EpgSettings GetEpgSettings()
        {
            List<string> languages = new List<string>();
            var languagesValues = ConfigurationFacade.GetStringValue("EpgLanguages").Split(new char[] { ',' });
            foreach (string language in languagesValues)
            {
                var cleanLanguage = language.Trim();
                if (!String.IsNullOrEmpty(cleanLanguage))
                {
                    languages.Add(cleanLanguage);
                }
            }
            return (new EpgSettings()
            {
                Languages = languages.ToArray(),
                Country = ConfigurationFacade.GetStringValue("EpgCountry").Trim()
            });
        }

        /// <summary>
        /// Silently ignored for an unknown card; otherwise the provider is told with the card's
        /// type so it can choose differently next time.
        /// </summary>
        public void CouldNotGrabEpgOnService(Guid cardId, Guid serviceId)
        {
            CardHostProxy cardProxy = this.GetCardProxy(cardId, true);
            if (cardProxy != null)
            {
                _epgChannelsProvider.CouldNotGrabEpgOnService(cardId, cardProxy.Card.CardType, serviceId);
            }
        }

        /// <summary>
        /// Called by the host side to report liveness. GetCardProxy with true may start a host
        /// process if none is recorded, and the UTC stamp is what CheckHeartbeats compares.
        /// </summary>
        public void Heartbeat(Guid cardId)
        {
            CardHostProxy cardProxy = this.GetCardProxy(cardId, true);
            if (cardProxy != null)
            {
                cardProxy.LastHeartbeatTimeUtc = DateTime.UtcNow;
            }
        }

        #endregion

        /// <summary>
        /// Holds the write lock throughout, so GetCardProxy callers block until all hosts are gone.
        /// Quit is sent to every host first so they can stop at the same time; the second pass then
        /// waits up to 5 s per host, kills it if needed, and disposes its proxy. _invalidateCards
        /// is not set, so operations return UnknownCardId until InvalidateCards is called and the
        /// card list is read again.
        /// </summary>
        public void Shutdown()
        {
            this._cardProxiesLock.EnterWriteLock();
            try
            {
                foreach (CardHostProxy cardProxy in this._cardProxies.Values)
                {
                    InitiateShutdownCardServiceHost(cardProxy);
                }
                foreach (CardHostProxy cardProxy in this._cardProxies.Values)
                {
                    FinalizeShutdownCardServiceHost(cardProxy);
                    cardProxy.Dispose();
                }
                this._cardProxies.Clear();
            }
            finally
            {
                this._cardProxiesLock.ExitWriteLock();
            }
        }

        /// <summary>
        /// healthyHeartbeatTime is a UTC cutoff: with a cutoff of now minus 30 s, a proxy last
        /// stamped 40 s ago is restarted and one stamped 10 s ago is left alone. Proxies that never
        /// got a heartbeat also qualify if their default stamp is before the cutoff.
        /// </summary>
        public void CheckHeartbeats(DateTime healthyHeartbeatTime)
        {
            List<CardHostProxy> unHealthyCardProxies = null;
            // Stale proxies are only collected under the read lock, and the restarts happen after
            // it is released so the lock is not held while each restart waits for processes to
            // stop and start.
            this._cardProxiesLock.EnterReadLock();
            try
            {
                foreach (CardHostProxy cardProxy in this._cardProxies.Values)
                {
                    if (cardProxy.LastHeartbeatTimeUtc < healthyHeartbeatTime)
                    {
                        if (unHealthyCardProxies == null)
                        {
                            unHealthyCardProxies = new List<CardHostProxy>();
                        }
                        unHealthyCardProxies.Add(cardProxy);
                    }
                }
            }
            finally
            {
                this._cardProxiesLock.ExitReadLock();
            }
            if (unHealthyCardProxies != null)
            {
                foreach (CardHostProxy cardProxy in unHealthyCardProxies)
                {
                    Logger.Info("Restarting card service for card #{0} '{1}' due to missing heartbeat", cardProxy.Card.CardNumber, cardProxy.Card.Name);
                    this.RestartCardServiceHost(cardProxy);
                }
            }
        }

        /// <summary>
        /// Reloads the configuration snapshot, detects cards, then calls EnsureCardHostServices
        /// with restartAll true, so every existing proxy whose card is still enabled is updated and
        /// restarted and proxies of cards no longer enabled are shut down and removed. If any step
        /// throws, the flag stays set and the next read tries again.
        /// </summary>
        private void ValidateCards()
        {
            this._timeshiftFilesCount = ConfigurationFacade.GetIntValue("TimeshiftFilesCount");
            this._timeshiftFileSizeInMB = ConfigurationFacade.GetIntValue("TimeshiftFileSizeInMB");
            this._grabEpgOnLiveTvAndRecordings = ConfigurationFacade.GetBooleanValue("GrabEpgOnLiveTvAndRecordings");
            this._defaultTSTextEncoding = ConfigurationFacade.GetStringValue("DefaultTSTextEncoding");
            // Fixed false here, so detection always goes through the card detector on this path.
            bool useVirtualGraphs = false;
            this.DetectCards(useVirtualGraphs);
            this.EnsureCardHostServices(useVirtualGraphs, true);
            this._invalidateCards = false;
        }

        /// <summary>
        /// Starts from the configured cards and lets the detector return the cards present,
        /// collecting unknown devices into unconfiguredCards and every BDA device into
        /// _allDetectedDevices. Newly found cards are saved and the configuration is reloaded so
        /// they get stored card numbers and settings. Cards are then sorted and the enabled list is
        /// rebuilt.
        /// </summary>
        private void DetectCards(bool useVirtualGraphs)
        {
            List<Card> configuredCards = new List<Card>(CardsFacade.InternalGetConfiguredCards());
            List<Card> unconfiguredCards = new List<Card>();
            this._allDetectedDevices = new List<BdaDeviceInfo>();

            if (useVirtualGraphs)
            {
                this._cards = new List<Card>(configuredCards);
                // In the virtual branch the configured cards are used as is, only renamed with a
                // suffix.
                this._cards.ForEach(c => { c.Name += " - virtual"; });
            }
            else
            {
                this._cards = this._cardDetector.DetectCards(configuredCards, unconfiguredCards, this._allDetectedDevices);
                if (unconfiguredCards.Count > 0)
                {
                    CardsFacade.InternalSaveCards(unconfiguredCards, true);
                    // Reloaded because saving assigns the new cards' stored CardNumber and
                    // settings, which the detected Card objects do not carry yet.
                    configuredCards = new List<Card>(CardsFacade.InternalGetConfiguredCards());
                    foreach (Card card in this._cards)
                    {
                        // Matching is by DevicePath; the first configured card with the same path
                        // supplies the number and settings, and an unmatched detected card keeps
                        // its own.
                        Card configuredCard = configuredCards.Find(c => (c.DevicePath == card.DevicePath));
                        if (configuredCard != null)
                        {
                            card.CardNumber = configuredCard.CardNumber;
                            // Settings are replaced rather than merged, so the stored list becomes
                            // the card's full setting list.
                            card.CardSettings.Clear();
                            card.CardSettings.AddRange(configuredCard.CardSettings);
                        }
                    }
                }
                // Sorted after numbers are copied from storage so the order reflects the stored
                // CardNumber values.
                this._cards.Sort((Card c1, Card c2) => { return (c1.CardNumber.CompareTo(c2.CardNumber)); });
            }
            this._enabledCards = new List<Card>();
            foreach (Card card in this._cards)
            {
                if (card.IsEnabled)
                {
                    this._enabledCards.Add(card);
                }
            }
        }

        /// <summary>
        /// Returns null only when no proxy exists for the id. Otherwise it polls IsRestarting every
        /// 50 ms for up to 10 s, then, if asked, starts a host when none is recorded, and returns
        /// the proxy even if the wait timed out or the start failed. The read lock is held through
        /// the wait and the start, so writers block meanwhile.
        /// </summary>
        private CardHostProxy GetCardProxy(Guid cardId, bool ensureCardHostProcess)
        {
            this._cardProxiesLock.EnterReadLock();
            try
            {
                CardHostProxy cardProxy;
                if (this._cardProxies.TryGetValue(cardId, out cardProxy))
                {
                    DateTime restartWaitUntil = DateTime.Now.AddSeconds(_maxRestartWaitTimeSeconds);
                    while (cardProxy.IsRestarting && DateTime.Now < restartWaitUntil)
                    {
                        System.Threading.Thread.Sleep(50);
                    }
                    if (ensureCardHostProcess && cardProxy.CardHostProcess == null)
                    {
                        this.EnsureCardServiceHost(cardProxy);
                    }
                    return (cardProxy);
                }
            }
            finally
            {
                this._cardProxiesLock.ExitReadLock();
            }
            return (null);
        }

        /// <summary>
        /// Returns whether error was Fatal and sets retry so that a fatal error triggers a second
        /// attempt only once. For example, a first call with retry false, Fatal and a successful
        /// restart returns true with retry true. A second call with retry true and Fatal restarts
        /// again but returns true with retry false. A restart that fails, or any non-Fatal error,
        /// leaves retry false.
        /// </summary>
        private bool CheckRestartOnFatalError(CardHostProxy proxy, CardError error, ref bool retry)
        {
            bool doRetry = false;
            if (error == CardError.Fatal)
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

            return (error == CardError.Fatal);
        }

        private void EnsureCardHostServices(bool useVirtualGraphs, bool restartAll)
        {
            // Snapshots the current proxies under the read lock; in restartAll mode whatever is
            // still in this list after the loop belongs to a card that is no longer enabled.
            this._cardProxiesLock.EnterReadLock();
            List<CardHostProxy> remainingProxies;
            try
            {
                remainingProxies = new List<CardHostProxy>(this._cardProxies.Values);
            }
            finally
            {
                this._cardProxiesLock.ExitReadLock();
            }
            foreach (Card card in this._enabledCards)
            {
                // A copy, so the global settings added by EnrichCardSettings never end up in the
                // Card's own CardSettings list.
                var cardSettings = new List<CardSetting>(card.CardSettings);
                this.EnrichCardSettings(cardSettings);
                // For an existing proxy this call can already start a missing host before the
                // restart below.
                CardHostProxy cardProxy = this.GetCardProxy(card.CardId, true);
                if (cardProxy == null)
                {
                    // The host is started before the proxy is published. If the start fails, the
                    // proxy is still stored with no process, and the next GetCardProxy with true
                    // tries again.
                    cardProxy = new CardHostProxy(card, cardSettings, useVirtualGraphs);
                    this.EnsureCardServiceHost(cardProxy);
                    this._cardProxiesLock.EnterWriteLock();
                    try
                    {
                        this._cardProxies[card.CardId] = cardProxy;
                    }
                    finally
                    {
                        this._cardProxiesLock.ExitWriteLock();
                    }
                }
                else
                {
                    // With restartAll false, existing proxies are left untouched and nothing is
                    // removed.
                    if (restartAll)
                    {
                        remainingProxies.Remove(cardProxy);
                        cardProxy.Update(card, cardSettings);
                        this.RestartCardServiceHost(cardProxy);
                    }
                }
            }
            if (restartAll)
            {
                foreach (CardHostProxy cardProxy in remainingProxies)
                {
                    // Shut down before removal so the process is stopped while the proxy is still
                    // usable, then removed and disposed under the write lock.
                    ShutdownCardCardServiceHost(cardProxy);
                    this.RemoveCardProxy(cardProxy);
                }
            }
        }

        /// <summary>
        /// Appends the four global settings as strings; the bool becomes "True" or "False" through
        /// ToString.
        /// </summary>
        private void EnrichCardSettings(List<CardSetting> settings)
        {
            settings.Add(new CardSetting() { Name = "TimeshiftFilesCount", Value = this._timeshiftFilesCount.ToString() });
            settings.Add(new CardSetting() { Name = "TimeshiftFileSizeInMB", Value = this._timeshiftFileSizeInMB.ToString() });
            settings.Add(new CardSetting() { Name = "GrabEpgOnLiveTvAndRecordings", Value = this._grabEpgOnLiveTvAndRecordings.ToString() });
            settings.Add(new CardSetting() { Name = "DefaultTSTextEncoding", Value = this._defaultTSTextEncoding });
        }

        /// <summary>
        /// First tries Ping, which yields the host's process id when a host is reachable; that
        /// process is reattached and any older Process handle is disposed. Any exception there,
        /// such as an unreachable host or an id with no process, falls through to launching a new
        /// host. The host gets the card number and the proxy's service URL as arguments and is
        /// initialized with the detected devices. The method returns whether a host is running and
        /// initialized.
        /// </summary>
        private bool EnsureCardServiceHost(CardHostProxy cardProxy)
        {
            lock (_startCardHostServiceLock)
            {
                try
                {
                    int processId = cardProxy.Ping();
                    if (cardProxy.CardHostProcess != null)
                    {
                        cardProxy.CardHostProcess.Dispose();
                    }
                    cardProxy.CardHostProcess = Process.GetProcessById(processId);
                    return (true);
                }
                catch
                {
                    // The relative path resolves against the current working directory.
                    string cardHostAppPath = @".\BelveNo.Recorder.CardHost.exe";
                    ProcessStartInfo psi = new ProcessStartInfo(
                        cardHostAppPath,
                        cardProxy.Card.CardNumber.ToString() + " " + cardProxy.ServiceUrl);
                    psi.CreateNoWindow = true;
                    psi.WindowStyle = ProcessWindowStyle.Hidden;
                    cardProxy.CardHostProcess = Process.Start(psi);
                    cardProxy.CardHostProcess.PriorityClass = Settings.Default.CardHostPriorityClass;
                    bool started = false;
                    // Initialize is retried every 50 ms for up to 15 s, or until the process
                    // exits. EndpointNotFoundException is expected while the host is still opening
                    // its endpoint, so it is not logged, while other errors are logged and
                    // retried.
                    DateTime waitUntil = DateTime.Now.AddSeconds(15);
                    while (!cardProxy.CardHostProcess.HasExited && DateTime.Now < waitUntil)
                    {
                        try
                        {
                            cardProxy.Initialize(cardProxy.Card, cardProxy.Settings, this._allDetectedDevices);
                            started = true;
                            Logger.Info("Started card service for card #{0} '{1}' ({2})", cardProxy.Card.CardNumber, cardProxy.Card.Name, cardProxy.Card.DevicePath);
                            return (true);
                        }
                        catch (EndpointNotFoundException)
                        {
                            Thread.Sleep(50);
                        }
                        catch (Exception ex)
                        {
                            Logger.Error("Error: " + ex.Message);
                            Thread.Sleep(50);
                        }
                    }
                    if (!started)
                    {
                        // On failure the process handle is released and cleared so CardHostProcess
                        // is null, which makes the next GetCardProxy with true try to start the
                        // host again.
                        if (cardProxy.CardHostProcess != null)
                        {
                            cardProxy.CardHostProcess.Dispose();
                            cardProxy.CardHostProcess = null;
                        }
                        Logger.Error("Failed to start card service for {0} ({1})", cardProxy.Card.Name, cardProxy.Card.DevicePath);
                    }
                    return (false);
                }
            }
        }

        /// <summary>
        /// While IsRestarting is set, GetCardProxy callers wait up to 10 s instead of using a host
        /// that is going down. The host is fully stopped before the new start, and the finally
        /// clears the flag even if either step throws. Returns whether the new host started.
        /// </summary>
        private bool RestartCardServiceHost(CardHostProxy proxy)
        {
            proxy.IsRestarting = true;
            try
            {
                ShutdownCardCardServiceHost(proxy);
                if (!this.EnsureCardServiceHost(proxy))
                {
                    return (false);
                }
                return (true);
            }
            finally
            {
                proxy.IsRestarting = false;
            }
        }

        /// <summary>
        /// Removal and disposal happen under the write lock, so no GetCardProxy caller can get this
        /// proxy once it is disposed.
        /// </summary>
        private void RemoveCardProxy(CardHostProxy proxy)
        {
            this._cardProxiesLock.EnterWriteLock();
            try
            {
                this._cardProxies.Remove(proxy.Card.CardId);
                proxy.Dispose();
            }
            finally
            {
                this._cardProxiesLock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Stops one host synchronously. Shutdown instead splits the two steps so that all hosts
        /// get Quit before any is waited on.
        /// </summary>
        private static void ShutdownCardCardServiceHost(CardHostProxy cardProxy)
        {
            InitiateShutdownCardServiceHost(cardProxy);
            FinalizeShutdownCardServiceHost(cardProxy);
        }

        /// <summary>
        /// Quit is sent only when a process is recorded, and errors are ignored because the host
        /// may already be unreachable.
        /// </summary>
        private static void InitiateShutdownCardServiceHost(CardHostProxy cardProxy)
        {
            if (cardProxy.CardHostProcess != null)
            {
                try
                {
                    cardProxy.Quit();
                }
                catch { }
            }
        }

        /// <summary>
        /// Waits up to 5 s in 50 ms steps for the process to exit and kills it if it has not.
        /// Errors are ignored, and the handle is always disposed and cleared afterwards so later
        /// code sees no process.
        /// </summary>
        private static void FinalizeShutdownCardServiceHost(CardHostProxy cardProxy)
        {
            if (cardProxy.CardHostProcess != null)
            {
                try
                {
                    DateTime waitUntil = DateTime.Now.AddSeconds(_maxShutdownWaitTimeSeconds);
                    while (!cardProxy.CardHostProcess.HasExited && DateTime.Now < waitUntil)
                    {
                        Thread.Sleep(50);
                    }
                    if (!cardProxy.CardHostProcess.HasExited)
                    {
                        cardProxy.CardHostProcess.Kill();
                    }
                }
                catch { }
            }
            if (cardProxy.CardHostProcess != null)
            {
                cardProxy.CardHostProcess.Dispose();
                cardProxy.CardHostProcess = null;
            }
        }

        #region IDisposable Members

        /// <summary>
        /// The finalizer passes false, so Shutdown is never run from it and host processes are
        /// stopped only by an explicit Shutdown or Dispose.
        /// </summary>
        ~CardController()
        {
            this.Dispose(false);
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        private bool _disposed = false;

        /// <summary>
        /// Shutdown runs only for an explicit Dispose, and _disposed keeps a second Dispose from
        /// running it again.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this._disposed)
            {
                if (disposing)
                {
                    this.Shutdown();
                }
            }
            this._disposed = true;
        }

        #endregion
    }
}
