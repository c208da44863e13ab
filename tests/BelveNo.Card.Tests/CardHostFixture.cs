using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.Threading;
using BelveNo.Recorder.CardAgent;
using BelveNo.Recorder.Constants;
using BelveNo.Recorder.DataContracts;
using BelveNo.Recorder.Entities;
using BelveNo.Recorder.InternalContracts;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BelveNo.Card.Tests
{
    /// <summary>Stands in for the recorder's card callback service.</summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class FakeRecorderCallback : ICardHostCallbackService
    {
        public static readonly string Url = "net.tcp://localhost:" + CardHostFixture.FreePorts() + "/BelveNo.Recorder.CardCallback";
        private static FakeRecorderCallback _instance;
        public readonly ConcurrentBag<Guid> Heartbeats = new ConcurrentBag<Guid>();
        public readonly ConcurrentDictionary<Guid, List<EpgChannel>> Epg = new ConcurrentDictionary<Guid, List<EpgChannel>>();
        public readonly ConcurrentDictionary<Guid, Tuple<Service, Satellite>> EpgServices = new ConcurrentDictionary<Guid, Tuple<Service, Satellite>>();

        public static FakeRecorderCallback Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new FakeRecorderCallback();
                    var host = new ServiceHost(_instance, new Uri(Url));
                    host.AddServiceEndpoint(typeof(ICardHostCallbackService), new NetTcpBinding(SecurityMode.None), string.Empty);
                    host.Open();
                }
                return _instance;
            }
        }

        public void Heartbeat(Guid cardId) { Heartbeats.Add(cardId); }
        public void OnEpgGrabbed(Guid cardId, List<EpgChannel> epgChannels) { Epg.AddOrUpdate(cardId, epgChannels, (k, v) => { v.AddRange(epgChannels); return v; }); }
        public void CouldNotGrabEpgOnService(Guid cardId, Guid channelId) { }
        public EpgSettings GetEpgSettings() { return new EpgSettings() { Country = "gbr", Languages = new[] { "eng" } }; }

        public Service GetNextServiceToGrabEpg(Guid cardId, out Satellite satellite, out EpgSettings settings)
        {
            Tuple<Service, Satellite> next;
            EpgServices.TryRemove(cardId, out next);
            satellite = next == null ? null : next.Item2;
            settings = GetEpgSettings();
            return next == null ? null : next.Item1;
        }
    }

    /// <summary>
    /// A card host process for one DVB-S stand-in tuner playing the test stream, started as the
    /// recorder starts it, and initialized through the card agent.
    /// </summary>
    public class CardHostFixture : IDisposable
    {
        private readonly Process _process;
        public readonly TsTestStream Stream = new TsTestStream();
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "cardhost-" + Guid.NewGuid().ToString("N"));
        public readonly string Url;
        public readonly BelveNo.Recorder.DataContracts.Card Card;
        public readonly Satellite Satellite = new Satellite() { SatelliteId = Guid.NewGuid(), OrbitalPosition = 192, Name = "Test Sat" };

        public CardHostFixture() : this(null) { }

        protected CardHostFixture(Action<CardHostFixture> beforeInitialize)
        {
            string tunerFolder = Stream.WriteTunerFolder(Path.Combine(Folder, "tuners"), "Test Tuner.dvbs", 250);
            Card = new BelveNo.Recorder.DataContracts.Card() { CardId = Guid.NewGuid(), CardNumber = 1, CardType = CardType.DvbS, Name = "Test Tuner", DevicePath = tunerFolder, IsEnabled = true };
            Url = "net.tcp://localhost:" + FreePorts() + "/BelveNo.Recorder.Card/" + Card.CardId.ToString("N");
            FakeRecorderCallback callback = FakeRecorderCallback.Instance;
            if (beforeInitialize != null)
            {
                beforeInitialize(this);
            }

            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BelveNo.Recorder.CardHost.exe");
            var start = new ProcessStartInfo("mono", "\"" + exe + "\" " + Card.CardNumber + " " + Url) { UseShellExecute = false };
            start.EnvironmentVariables["VirtualTunerFolder"] = Path.Combine(Folder, "tuners");
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            start.EnvironmentVariables["CardCallbackUrl"] = FakeRecorderCallback.Url;
            _process = Process.Start(start);
            for (int attempt = 0; ; attempt++)
            {
                try
                {
                    using (var status = new CardStatusServiceAgent(Url))
                    {
                        Assert.Equal(_process.Id, status.Ping());
                    }
                    break;
                }
                catch (Exception) when (attempt < 100)
                {
                    Thread.Sleep(200);
                }
            }
            using (var agent = new CardServiceAgent(Url))
            {
                agent.Initialize(Card, Settings(), new List<BdaDeviceInfo>() { new BdaDeviceInfo() { Name = Card.Name, DevicePath = tunerFolder } }, false);
            }
        }

        /// <summary>A free port whose next port is free too (the card host's status service takes it).</summary>
        public static int FreePorts()
        {
            while (true)
            {
                var first = new TcpListener(IPAddress.Any, 0);
                first.Start();
                int port = ((IPEndPoint)first.LocalEndpoint).Port;
                try
                {
                    var second = new TcpListener(IPAddress.Any, port + 1);
                    second.Start();
                    second.Stop();
                    return port;
                }
                catch (SocketException)
                {
                }
                finally
                {
                    first.Stop();
                }
            }
        }

        private static List<CardSetting> Settings()
        {
            var values = new Dictionary<string, string>
            {
                { "DefaultTSTextEncoding", "20269" }, { "GrabEpgOnLiveTvAndRecordings", "false" }, { "PauseGraphWhenIdle", "false" },
                { "TimeoutNoSignalSeconds", "5" }, { "TimeoutServiceDiscoverySeconds", "10" }, { "TimeoutDescrambleSeconds", "5" },
                { "TimeoutScanTransponderSeconds", "2" }, { "TimeshiftFilesCount", "3" }, { "TimeshiftFileSizeInMB", "100" }
            };
            var settings = new List<CardSetting>();
            foreach (var value in values)
            {
                settings.Add(new CardSetting() { Name = value.Key, Value = value.Value });
            }
            return settings;
        }

        public Service NewService(TestService testService)
        {
            return new Service()
            {
                ServiceId = Guid.NewGuid(),
                DisplayName = testService.Name,
                ServiceType = testService.VideoPid > 0 ? ServiceType.Tv : ServiceType.Radio,
                DvbSTuning = new DvbSTuning()
                {
                    Frequency = Stream.Frequency, SymbolRate = Stream.SymbolRate, OrbitalPosition = Stream.OrbitalPosition,
                    SignalPolarisation = SignalPolarisation.Horizontal, Modulation = Modulation.ModulationTypeQpsk, InnerFecRate = FecCodeRate.Rate_3_4,
                    ONID = Stream.Onid, TSID = Stream.Tsid, SID = testService.Sid, Name = testService.Name, ProviderName = testService.Provider,
                    IsFreeToAir = true, EpgPid = 18, GrabEpg = true
                }
            };
        }

        public CardServiceAgent Agent()
        {
            var agent = new CardServiceAgent(Url);
            agent.SetOperationTimeout(60);
            return agent;
        }

        public CardStatusServiceAgent Status()
        {
            var status = new CardStatusServiceAgent(Url);
            status.SetOperationTimeout(60);
            return status;
        }

        public void Dispose()
        {
            try
            {
                // A failed Quit is ignored, as the recorder ignores it: the host closes its service
                // host 250 ms after Quit, and the answer may not have left by then.
                try
                {
                    using (var agent = Agent())
                    {
                        agent.Quit();
                    }
                }
                catch (Exception)
                {
                }
                _process.WaitForExit(10000);
            }
            finally
            {
                if (!_process.HasExited)
                {
                    _process.Kill();
                }
                Directory.Delete(Folder, true);
            }
        }
    }
}
