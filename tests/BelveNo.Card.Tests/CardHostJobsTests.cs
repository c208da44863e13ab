using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using BelveNo.Recorder.Constants;
using BelveNo.Recorder.DataContracts;
using BelveNo.Recorder.Entities;
using Xunit;

namespace BelveNo.Card.Tests
{
    /// <summary>The card host's jobs, each called through the card agents as the recorder calls them.</summary>
    public class CardHostJobsTests : IClassFixture<CardHostFixture>
    {
        private readonly CardHostFixture _host;

        public CardHostJobsTests(CardHostFixture host)
        {
            _host = host;
        }

        private static int Pid(byte[] data, int packet)
        {
            return ((data[packet * 188 + 1] & 0x1F) << 8) | data[packet * 188 + 2];
        }

        private static HashSet<int> Pids(string file)
        {
            byte[] data = File.ReadAllBytes(file);
            return new HashSet<int>(Enumerable.Range(0, data.Length / 188).Select(i => Pid(data, i)));
        }

        [Fact]
        public void ScanFindsTheServicesOfTheStreamWithNitTuning()
        {
            using (var agent = _host.Agent())
            {
                Assert.Equal(CardError.Succes, agent.StartScanning());
                IList<Service> services;
                int quality, strength;
                var transponder = new DvbSTransponder() { Frequency = _host.Stream.Frequency, SymbolRate = 22000, OrbitalPosition = 192 };
                Assert.Equal(CardError.Succes, agent.ScanTransponder(_host.Satellite, transponder, ScanTransponderMode.UseNit, 0, out services, out quality, out strength));
                Assert.Equal(CardError.Succes, agent.StopScanning());

                Assert.Equal(new[] { "Test One", "Test Radio" }, services.Select(s => s.DisplayName).OrderBy(n => n));
                Assert.Equal(ServiceType.Radio, services.Single(s => s.DisplayName == "Test Radio").ServiceType);
                Assert.Equal(27500, services[0].DvbSTuning.SymbolRate);
                Assert.Equal(102, services.Single(s => s.DisplayName == "Test Radio").DvbSTuning.SID);
                Assert.Equal(100, quality);
            }
        }

        [Fact]
        public void RecordingWritesTheServiceToATsFile()
        {
            string file = Path.Combine(_host.Folder, "recording.ts");
            using (var agent = _host.Agent())
            {
                CardRecordingStream stream;
                Assert.Equal(CardError.Succes, agent.StartRecording(_host.NewService(_host.Stream.Services[0]), _host.Satellite, file, 0, false, out stream));
                Thread.Sleep(1500);
                Assert.Equal(CardError.Succes, agent.StopStream(stream.CardStreamId));
            }
            Assert.Equal(0, Pid(File.ReadAllBytes(file), 0));
            Assert.Subset(Pids(file), new HashSet<int> { 0, 0x42, 0x100, 0x120 });
        }

        [Fact]
        public void RecordingStopsAtItsMaximumDuration()
        {
            using (var agent = _host.Agent())
            using (var status = _host.Status())
            {
                CardRecordingStream stream;
                Assert.Equal(CardError.Succes, agent.StartRecording(_host.NewService(_host.Stream.Services[0]), _host.Satellite, Path.Combine(_host.Folder, "short.ts"), 1, false, out stream));
                Assert.True(status.IsStreamActive(stream.CardStreamId));
                for (int i = 0; i < 50 && status.IsStreamActive(stream.CardStreamId); i++)
                {
                    Thread.Sleep(100);
                }
                Assert.False(status.IsStreamActive(stream.CardStreamId));
            }
        }

        [Fact]
        public void LiveStreamWritesTimeshiftBufferAndIsKeptAliveUntilStopped()
        {
            string folder = Path.Combine(_host.Folder, "timeshift");
            Directory.CreateDirectory(folder);
            using (var agent = _host.Agent())
            using (var status = _host.Status())
            {
                CardLiveStream stream;
                Assert.Equal(CardError.Succes, agent.StartLiveStream(_host.NewService(_host.Stream.Services[1]), _host.Satellite, LiveStreamMode.TimeShift, folder, out stream));
                Assert.EndsWith(".tsbuffer", stream.TimeshiftFile);
                Thread.Sleep(1000);
                Assert.True(status.KeepStreamAlive(stream.CardStreamId));
                Assert.Equal(stream.CardStreamId, status.GetActiveStreams().Single().CardStreamId);
                int quality, strength;
                agent.GetSignalQuality(out quality, out strength);
                Assert.Equal(new[] { 100, 100 }, new[] { quality, strength });
                Assert.True(File.Exists(stream.TimeshiftFile));
                Assert.NotEmpty(Directory.GetFiles(folder, "*.ts"));
                Assert.Equal(CardError.Succes, agent.TuneLiveStream(ref stream, _host.NewService(_host.Stream.Services[0]), _host.Satellite));
                Assert.Equal(101, status.GetActiveStreams().Single().Tuning.SID);

                Assert.Equal(CardError.Succes, agent.StopStream(stream.CardStreamId));
                Assert.False(status.IsStreamActive(stream.CardStreamId));
                Assert.False(status.KeepStreamAlive(stream.CardStreamId));
            }
        }

        [Fact]
        public void TransponderDumpWritesEveryPid()
        {
            string folder = Path.Combine(_host.Folder, "dump");
            Directory.CreateDirectory(folder);
            using (var agent = _host.Agent())
            {
                CardDumpStream stream;
                Assert.Equal(CardError.Succes, agent.StartTransponderDump(_host.NewService(_host.Stream.Services[0]), _host.Satellite, folder, 0, out stream));
                Thread.Sleep(1000);
                agent.StopStream(stream.CardStreamId);
            }
            Assert.Subset(Pids(Directory.GetFiles(folder, "dump-*.ts").Single()), new HashSet<int> { 0, 0x10, 0x11, 0x12, 0x100, 0x200, 0x301, 0x310 });
        }

        [Fact]
        public void CardHostSendsHeartbeats()
        {
            Assert.Contains(_host.Card.CardId, FakeRecorderCallback.Instance.Heartbeats);
        }
    }

    public class EpgOnIdleHostFixture : CardHostFixture
    {
        public EpgOnIdleHostFixture()
            : base(host => FakeRecorderCallback.Instance.EpgServices[host.Card.CardId] = Tuple.Create(host.NewService(host.Stream.Services[0]), host.Satellite))
        {
        }
    }

    public class CardHostEpgTests : IClassFixture<EpgOnIdleHostFixture>
    {
        private readonly EpgOnIdleHostFixture _host;

        public CardHostEpgTests(EpgOnIdleHostFixture host)
        {
            _host = host;
        }

        [Fact]
        public void IdleCardGrabsEpgOfTheServiceTheRecorderNamesAndHandsItBack()
        {
            List<BelveNo.Recorder.InternalContracts.EpgChannel> channels = null;
            for (int i = 0; i < 600 && !FakeRecorderCallback.Instance.Epg.TryGetValue(_host.Card.CardId, out channels); i++)
            {
                Thread.Sleep(100);
            }
            Assert.NotNull(channels);
            var titles = channels.SelectMany(c => c.Programs.Select(p => c.ServiceId + ":" + p.LanguageInfo.Title)).OrderBy(t => t);
            Assert.Equal(new[] { "101:News", "102:Music" }, titles);
            Assert.Equal(CardType.DvbS, channels[0].CardType);
        }
    }
}
