/*
 * Stands in for one card host. It holds the card, its settings and a service address built from
 * the card's device path and number, and passes each card operation to a remote agent at that
 * address. Two agents share the address. Operations that act on the card go through the card
 * agent, while ping and stream-status queries go through the status agent. Business entities are
 * translated to data contracts on the way out, and scanned services are translated back. Callers
 * keep the host's process, heartbeat, scan time and restart flag in settable properties, and
 * Dispose releases the process handle and both agents.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using BelveNo.Common;
using BelveNo.Recorder.CardAgent;
using BelveNo.Recorder.CardContract;
using BelveNo.Recorder.DataContracts;
using BelveNo.Recorder.EntityTranslators;
using BelveNo.Recorder.Entities;
using BEC = BelveNo.Recorder.BusinessEntities;

namespace BelveNo.Recorder.CardProxy
{
    public class CardHostProxy : IDisposable
    {
        private CardServiceAgent _cardAgent;
        private CardStatusServiceAgent _cardStatusAgent;
        private bool _useVirtualGraph;

        public CardHostProxy(BEC.Card card, List<BEC.CardSetting> settings, bool useVirtualGraph)
        {
            this.Card = card;
            this.Settings = settings;
          
            // The address is fixed here. Update later replaces Card and Settings but never
            // rebuilds ServiceUrl or the agents, so they keep the device path and card number
            // given to this constructor.
            this.ServiceUrl = BuildCardServiceUrl(card.DevicePath, card.CardNumber);

            // Both timestamps start at construction time rather than at DateTime.MinValue; callers
            // overwrite them later through the public setters.
            this.LastHeartbeatTimeUtc = DateTime.UtcNow;
            this.LastScanTimeUtc = DateTime.UtcNow;

            _useVirtualGraph = useVirtualGraph;

            _cardAgent = new CardServiceAgent(this.ServiceUrl);
            _cardStatusAgent = new CardStatusServiceAgent(this.ServiceUrl);
        }

        public void Update(BEC.Card card, List<BEC.CardSetting> settings)
        {
            this.Card = card;
            this.Settings = settings;
        }

        public BEC.Card Card { get; private set; }

        public List<BEC.CardSetting> Settings { get; private set; }

        public string ServiceUrl { get; private set; }

        public Process CardHostProcess { get; set; }

        public DateTime LastHeartbeatTimeUtc { get; set; }

        public bool IsRestarting { get; set; }

        public DateTime LastScanTimeUtc { get; set; }

        private static string BuildCardServiceUrl(string devicePath, int cardNumber)
        {
            // Hashing gives a fixed-format path segment whatever characters the device path holds,
            // and the same device path always yields the same address. Named pipes do not work under
            // Mono: each card host listens on net.tcp, on two ports of its own (service, status).
            var hash = Utility.StringToMD5(devicePath);
            // Ports are spaced two apart for each card number: with the default base, card 0 gets
            // 49960 and card 3 gets 49960 + 2 × 3 = 49966.
            return "net.tcp://localhost:" + (CardServiceBasePort + 2 * cardNumber) + "/BelveNo.Recorder.Card/" + hash;
        }

        // Another base port from the "CardHostBasePort" environment variable lets a second recorder run beside the first.
        private static readonly int CardServiceBasePort = Int32.Parse(Environment.GetEnvironmentVariable("CardHostBasePort") ?? "49960");

        public void Initialize(BEC.Card card, List<BEC.CardSetting> settings, List<BdaDeviceInfo> allDevices)
        {
            // The timeout is set before the Initialize call, so the agent applies this limit to
            // initialization; the value 120 is passed on with its unit left to the agent.
            _cardAgent.SetOperationTimeout(120);

            // Uses the card and settings passed in here, not the Card and Settings properties; the
            // device list and the virtual-graph flag chosen at construction go along unchanged.
            _cardAgent.Initialize(
                CardTranslators.ToDataContract(card),
                CardSettingTranslators.ToDataContracts(settings),
                allDevices,
                _useVirtualGraph);
        }

        public int Ping()
        {
            // Goes through the status agent rather than the card agent, like the stream-status
            // queries further down.
            return _cardStatusAgent.Ping();
        }

        public void Quit()
        {
            _cardAgent.Quit();
        }

        public BelveNo.Recorder.Constants.CardError StartScanning()
        {
            return _cardAgent.StartScanning();
        }

        public BelveNo.Recorder.Constants.CardError ScanTransponder(BEC.Satellite satellite, ITransponder transponder, BelveNo.Recorder.Constants.ScanTransponderMode mode, int frequencyOffset, out IList<BEC.Service> services, out int signalQuality, out int signalStrength)
        {
            IList<BelveNo.Recorder.DataContracts.Service> services1;
            // The agent fills a local list of data-contract services, while signal quality and
            // strength go straight to the caller's out parameters.
            var result = _cardAgent.ScanTransponder(SatelliteTranslators.ToDataContract(satellite), transponder, mode, frequencyOffset, out services1, out signalQuality, out signalStrength);
            // Translation runs after the call returns, whatever error code the agent gave.
            services = ServiceTranslators.ToBusinessEntities(services1);
            return result;
        }

        public BelveNo.Recorder.Constants.CardError StopScanning()
        {
            return _cardAgent.StopScanning();
        }

        public BelveNo.Recorder.Constants.CardError StartTransponderDump(BEC.Service service, BEC.Satellite satellite, string dumpFolder, int maximumDurationSeconds, out CardDumpStream cardStream)
        {
            return _cardAgent.StartTransponderDump(
                ServiceTranslators.ToDataContract(service),
                SatelliteTranslators.ToDataContract(satellite),
                dumpFolder, maximumDurationSeconds, out cardStream);
        }

        public BelveNo.Recorder.Constants.CardError StartRecording(BEC.Service service, BEC.Satellite satellite, string filePath, int maximumDurationSeconds, bool skipDecoding, out CardRecordingStream cardStream)
        {
            return _cardAgent.StartRecording(
                ServiceTranslators.ToDataContract(service),
                SatelliteTranslators.ToDataContract(satellite),
                filePath,
                maximumDurationSeconds,
                skipDecoding,
                out cardStream);
        }

        public BelveNo.Recorder.Constants.CardError StartLiveStream(BEC.Service service, BEC.Satellite satellite, BelveNo.Recorder.Constants.LiveStreamMode mode, string timeshiftFolder, out CardLiveStream cardStream)
        {
            return _cardAgent.StartLiveStream(
                ServiceTranslators.ToDataContract(service),
                SatelliteTranslators.ToDataContract(satellite),
                mode,
                timeshiftFolder,
                out cardStream);
        }

        public BelveNo.Recorder.Constants.CardError TuneLiveStream(ref CardLiveStream cardStream, BEC.Service service, BEC.Satellite satellite)
        {
            // The stream is passed by ref, so the agent can hand back a different stream value
            // that replaces the caller's.
            return _cardAgent.TuneLiveStream(
                ref cardStream,
                ServiceTranslators.ToDataContract(service),
                SatelliteTranslators.ToDataContract(satellite));
        }

        public BelveNo.Recorder.Constants.CardError StopStream(Guid cardStreamId)
        {
            return _cardAgent.StopStream(cardStreamId);
        }

        public BelveNo.Recorder.Constants.CardError GetSignalQuality(out int quality, out int strength)
        {
            return _cardAgent.GetSignalQuality(out quality, out strength);
        }

        public void AbortEpgGrabbing()
        {
            _cardAgent.AbortEpgGrabbing();
        }

        public bool KeepStreamAlive(Guid cardStreamId)
        {
            return _cardStatusAgent.KeepStreamAlive(cardStreamId);
        }

        public bool IsStreamActive(Guid cardStreamId)
        {
            return _cardStatusAgent.IsStreamActive(cardStreamId);
        }

        public IList<CardStream> GetActiveStreams()
        {
            return _cardStatusAgent.GetActiveStreams();
        }

        #region IDispose Members

        /// <summary>
        /// On the finalizer path only the disposed flag is set; the agents and the process handle
        /// are released only through an explicit Dispose call.
        /// </summary>
        ~CardHostProxy()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private bool _disposed = false;

        protected virtual void Dispose(bool disposing)
        {
            if (!this._disposed)
            {
                if (disposing)
                {
                    // Disposing the Process object releases its handle but does not stop the card
                    // host process itself.
                    if (CardHostProcess != null)
                    {
                        CardHostProcess.Dispose();
                        CardHostProcess = null;
                    }
                    // After this step both agent fields are null, so any later operation on this
                    // proxy throws NullReferenceException.
                    _cardStatusAgent.Dispose();
                    _cardStatusAgent = null;
                    _cardAgent.Dispose();
                    _cardAgent = null;
                }
            }
            // Set outside the check, so a second Dispose call finds the flag already set and does
            // nothing.
            _disposed = true;
        }

        #endregion
    }
}
