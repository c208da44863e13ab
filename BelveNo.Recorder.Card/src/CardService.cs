using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.ServiceModel;
using System.Threading;
using BelveNo.Common.Logging;
using BelveNo.Recorder.Card.Cards;
using BelveNo.Recorder.Card.Components;
using BelveNo.Recorder.CardAgent;
using BelveNo.Recorder.CardContract;
using BelveNo.Recorder.Constants;
using BelveNo.Recorder.DataContracts;
using BelveNo.Recorder.Entities;
using BelveNo.Recorder.Graph.Diagnostics;
using BelveNo.Recorder.InternalAgents;
using BelveNo.Recorder.InternalContracts;
using SimpleInjector;

namespace BelveNo.Recorder.Card
{
    /// <summary>
    /// The card host's ICardService: one card, driven one call at a time. Work that the card or a
    /// timer starts (maximum durations, keep-alive checks, stream updates, EPG grabbing when the
    /// card goes idle) comes back in through this host's own URL, so it queues behind the calls.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public class CardService : ICardService
    {
        private static CardService _instance;

        private readonly string _serviceUrl;
        private readonly ManualResetEvent _quitEvent;
        private readonly Dictionary<Guid, Timer> _streamTimers = new Dictionary<Guid, Timer>();
        private CardBase _card;
        private HeartbeatThread _heartbeatThread;

        public CardService(string serviceUrl, ManualResetEvent quitEvent)
        {
            _serviceUrl = serviceUrl;
            _quitEvent = quitEvent;
            var container = new Container();
            container.Register<IActiveStreamsController, ActiveStreamsController>();
            container.Register<IPerformanceCountersProvider, PerformanceCountersProvider>();
            IoC.Container = container;
            _instance = this;
        }

        public static CardService GetInstance()
        {
            return _instance;
        }

        internal CardBase Card
        {
            get { return _card; }
        }

        public static bool CreatePerformanceCounters()
        {
            try
            {
                if (!PerformanceCounterCategory.Exists(PerformanceCountersProvider.CategoryName))
                {
                    var counters = new CounterCreationDataCollection();
                    counters.Add(new CounterCreationData(PerformanceCountersProvider.PacketsPerSecondCounterName, "Transport-stream packets received per second", PerformanceCounterType.RateOfCountsPerSecond32));
                    PerformanceCounterCategory.Create(PerformanceCountersProvider.CategoryName, "Card host", PerformanceCounterCategoryType.MultiInstance, counters);
                }
                return true;
            }
            catch (Exception ex)
            {
                Logger.Error("CreatePerformanceCounters: " + ex.Message);
                return false;
            }
        }

        public static void InitializeLogger(int cardNumber, SourceLevels level)
        {
            Logger.Level = level;
        }

        #region ICardService

        public void Initialize(BelveNo.Recorder.DataContracts.Card card, List<CardSetting> settings, List<BdaDeviceInfo> allDevices, bool useVirtualGraph)
        {
            CloseCard();
            switch (card.CardType)
            {
                case CardType.DvbS: _card = new DvbSCard(card, settings, allDevices, useVirtualGraph); break;
                case CardType.DvbT: _card = new DvbTCard(card, settings, allDevices, useVirtualGraph); break;
                case CardType.DvbC: _card = new DvbCCard(card, settings, allDevices, useVirtualGraph); break;
                case CardType.Atsc: _card = new AtscCard(card, settings, allDevices, useVirtualGraph); break;
                default: throw new ArgumentException("Unsupported card type " + card.CardType);
            }
            _card.Idle += Card_Idle;
            _card.ActiveStreamUpdated += Card_ActiveStreamUpdated;
            _heartbeatThread = new HeartbeatThread(card.CardId);
            _heartbeatThread.Start();
            Logger.Write("Card #{0} {1} initialized.", card.CardNumber, card.Name);
            Card_Idle(_card, new CardBase.IdleEventArgs());
        }

        public void Quit()
        {
            CloseCard();
            _quitEvent.Set();
        }

        public CardError StartScanning()
        {
            return _card.StartScanning();
        }

        public CardError ScanTransponder(Satellite satellite, ITransponder transponder, ScanTransponderMode mode, int frequencyOffset,
            out IList<Service> services, out int signalQuality, out int signalStrength)
        {
            return _card.ScanTransponder(satellite, transponder, mode, frequencyOffset, out services, out signalQuality, out signalStrength);
        }

        public CardError StopScanning()
        {
            return _card.StopScanning();
        }

        public CardError StartTransponderDump(Service service, Satellite satellite, string dumpFolder, int maximumDurationSeconds, out CardDumpStream cardStream)
        {
            CardError error = _card.StartTransponderDump(service, satellite, dumpFolder, out cardStream);
            if (error == CardError.Succes)
            {
                StartStopTimer(cardStream.CardStreamId, maximumDurationSeconds);
            }
            return error;
        }

        public CardError StartRecording(Service service, Satellite satellite, string filePath, int maximumDurationSeconds, bool skipDecoding, out CardRecordingStream cardStream)
        {
            CardError error = _card.StartRecording(service, satellite, filePath, skipDecoding, out cardStream);
            if (error == CardError.Succes)
            {
                StartStopTimer(cardStream.CardStreamId, maximumDurationSeconds);
            }
            return error;
        }

        public CardError StartLiveStream(Service service, Satellite satellite, LiveStreamMode mode, string timeshiftFolder, out CardLiveStream cardStream)
        {
            CardError error = _card.StartLiveStream(service, satellite, mode, timeshiftFolder, out cardStream);
            if (error == CardError.Succes)
            {
                StartKeepAliveTimer(cardStream.CardStreamId);
            }
            return error;
        }

        public CardError TuneLiveStream(ref CardLiveStream cardStream, Service service, Satellite satellite)
        {
            CardError error = _card.TuneLiveStream(ref cardStream, service, satellite);
            if (error == CardError.Succes)
            {
                StartKeepAliveTimer(cardStream.CardStreamId);
            }
            return error;
        }

        public CardError StopStream(Guid cardStreamId)
        {
            DisposeStreamTimer(cardStreamId);
            return _card.StopStream(cardStreamId);
        }

        public CardError GetSignalQuality(out int quality, out int strength)
        {
            return _card.GetSignalQuality(out quality, out strength);
        }

        public void AbortEpgGrabbing()
        {
            _card.AbortEpgGrabbing();
        }

        public void StopRecordingIfStillRunning(Guid cardStreamId)
        {
            DisposeStreamTimer(cardStreamId);
            if (_card != null && _card.IsStreamActive(cardStreamId))
            {
                _card.StopStream(cardStreamId, false, true);
            }
        }

        public void StopLiveStreamIfNotKeptAlive(Guid cardStreamId)
        {
            if (_card == null || !_card.IsStreamActive(cardStreamId))
            {
                DisposeStreamTimer(cardStreamId);
            }
            else if (_card.IsLiveStreamDead(cardStreamId))
            {
                Logger.Warn("Live stream {0} was not kept alive, stopping it", cardStreamId);
                DisposeStreamTimer(cardStreamId);
                _card.StopStream(cardStreamId);
            }
        }

        public void StartEpgGrabbingOnIdle(Service service, Satellite satellite, string epgCountry, string[] epgLanguages)
        {
            if (_card != null && !_card.StartEpgGrabbingOnIdle(service, satellite, epgCountry, epgLanguages) && service != null)
            {
                using (var callback = new CardHostCallbackServiceAgent())
                {
                    callback.CouldNotGrabEpgOnService(_card.Card.CardId, service.ServiceId);
                }
            }
        }

        public void ActiveStreamUpdated(Guid cardStreamId)
        {
            if (_card != null)
            {
                _card.OnActiveStreamUpdated(cardStreamId);
            }
        }

        #endregion

        #region Events and timers

        /// <summary>
        /// An idle card asks the recorder for the next service to grab EPG from.
        /// </summary>
        private void Card_Idle(object sender, CardBase.IdleEventArgs e)
        {
            Guid cardId = ((CardBase)sender).Card.CardId;
            CallSelf(agent =>
            {
                Satellite satellite;
                EpgSettings settings;
                Service service;
                using (var callback = new CardHostCallbackServiceAgent())
                {
                    service = callback.GetNextServiceToGrabEpg(cardId, out satellite, out settings);
                }
                if (service != null)
                {
                    agent.StartEpgGrabbingOnIdle(service, satellite, settings.Country, settings.Languages);
                }
            });
        }

        private void Card_ActiveStreamUpdated(object sender, CardBase.ActiveStreamUpdatedEventArgs e)
        {
            CallSelf(agent => agent.ActiveStreamUpdated(e.CardStreamId));
        }

        private void StartStopTimer(Guid cardStreamId, int maximumDurationSeconds)
        {
            if (maximumDurationSeconds > 0)
            {
                SetStreamTimer(cardStreamId, new Timer(s => CallSelf(agent => agent.StopRecordingIfStillRunning(cardStreamId)),
                    null, TimeSpan.FromSeconds(maximumDurationSeconds), TimeSpan.FromMilliseconds(-1)));
            }
        }

        private void StartKeepAliveTimer(Guid cardStreamId)
        {
            TimeSpan interval = TimeSpan.FromSeconds(CardBase.KeepAliveIntervalSeconds);
            SetStreamTimer(cardStreamId, new Timer(s => CallSelf(agent => agent.StopLiveStreamIfNotKeptAlive(cardStreamId)),
                null, interval, interval));
        }

        private void SetStreamTimer(Guid cardStreamId, Timer timer)
        {
            DisposeStreamTimer(cardStreamId);
            lock (_streamTimers)
            {
                _streamTimers[cardStreamId] = timer;
            }
        }

        private void DisposeStreamTimer(Guid cardStreamId)
        {
            lock (_streamTimers)
            {
                Timer timer;
                if (_streamTimers.TryGetValue(cardStreamId, out timer))
                {
                    timer.Dispose();
                    _streamTimers.Remove(cardStreamId);
                }
            }
        }

        /// <summary>Calls this host through its own URL on a pool thread, never waiting for it.</summary>
        private void CallSelf(Action<CardServiceAgent> call)
        {
            ThreadPool.QueueUserWorkItem(s =>
            {
                try
                {
                    using (var agent = new CardServiceAgent(_serviceUrl))
                    {
                        call(agent);
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error("CardService: " + ex.Message);
                }
            });
        }

        private void CloseCard()
        {
            lock (_streamTimers)
            {
                foreach (Timer timer in _streamTimers.Values)
                {
                    timer.Dispose();
                }
                _streamTimers.Clear();
            }
            if (_heartbeatThread != null)
            {
                _heartbeatThread.Stop(false);
                _heartbeatThread = null;
            }
            if (_card != null)
            {
                _card.Idle -= Card_Idle;
                _card.ActiveStreamUpdated -= Card_ActiveStreamUpdated;
                _card.Dispose();
                _card = null;
            }
        }

        #endregion
    }
}
