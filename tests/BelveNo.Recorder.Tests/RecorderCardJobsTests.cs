using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using BelveNo.Card.Tests;
using BelveNo.Recorder.Constants;
using BelveNo.Recorder.DataContracts;
using BelveNo.Recorder.Entities;
using BelveNo.Recorder.ServiceAgents;
using Xunit;

namespace BelveNo.Recorder.Tests
{
    /// <summary>
    /// The card jobs a user does through the admin agent, carried out by the card host the recorder starts
    /// for its stand-in tuner.
    /// </summary>
    [Collection("RecorderCardJobs")]
    public class RecorderCardJobsTests
    {
        private readonly RecorderCardJobsFixture _recorder;

        public RecorderCardJobsTests(RecorderCardJobsFixture recorder)
        {
            _recorder = recorder;
        }

        private static HashSet<int> Pids(string file)
        {
            byte[] data = File.ReadAllBytes(file);
            return new HashSet<int>(Enumerable.Range(0, data.Length / 188).Select(i => ((data[i * 188 + 1] & 0x1F) << 8) | data[i * 188 + 2]));
        }

        [Fact]
        public void TunerIsDetectedSavedAndItsCardHostStarted()
        {
            DataContracts.Card card = _recorder.Card();
            Assert.Equal(CardType.DvbS, card.CardType);
            using (var agent = new RecorderAdminServiceAgent())
            {
                Assert.True(agent.GetConfiguredCards(false).Single(c => c.CardId == card.CardId).IsEnabled);
                Assert.Empty(agent.GetActiveStreams(card.CardId));
            }
            Assert.Contains("Started card service for card #" + card.CardNumber, _recorder.Log);
        }

        [Fact]
        public void ScanFindsTheServicesOfTheStreamAndImportsThem()
        {
            Guid serviceId = _recorder.ServiceId("Test Radio");
            Assert.Equal(CardError.Success, _recorder.ScanResult);
            Assert.Equal(new[] { "Test One", "Test Radio", "Test Two" }, _recorder.NewServices.Select(s => s.DisplayName).OrderBy(n => n));
            Assert.Equal(100, _recorder.SignalQuality);
            using (var agent = new RecorderAdminServiceAgent())
            {
                Service service = agent.GetServiceById(serviceId);
                Assert.Equal(ServiceType.Radio, service.ServiceType);
                Assert.Equal(102, service.DvbSTuning.SID);

                // A rescan whose NIT gives a position 2 off the configured satellite (snapped to it
                // on import) and a frequency 1 MHz off finds the stored services again.
                Guid cardId = _recorder.Card().CardId;
                var drifted = new TsTestStream { Frequency = _recorder.Stream.Frequency + 1000, OrbitalPosition = _recorder.Stream.OrbitalPosition - 2 };
                drifted.WriteTunerFolder(Path.GetDirectoryName(_recorder.TunerPath), Path.GetFileName(_recorder.TunerPath), 50);
                var transponder = new DvbSTransponder { Frequency = drifted.Frequency, SymbolRate = 22000, OrbitalPosition = _recorder.Stream.OrbitalPosition };
                IList<Service> newServices, updated;
                int quality, strength;
                Assert.Equal(CardError.Success, agent.StartScanning(cardId));
                Assert.Equal(CardError.Success, agent.ScanTransponder(cardId, transponder, ScanTransponderMode.UseNit, 0, out newServices, out updated, out quality, out strength));
                Assert.Equal(CardError.Success, agent.StopScanning(cardId));
                Assert.Empty(newServices);
            }
        }

        [Fact]
        public void ScannedServicesGiveTheirTransponderOncePerServiceType()
        {
            _recorder.ServiceId("Test Two");
            using (var agent = new RecorderAdminServiceAgent())
            {
                // Test One and Test Two are television services on the stream's one transponder.
                var transponder = Assert.IsType<DvbSTransponder>(agent.GetServiceTransponders(CardType.DvbS, ServiceType.Television).Single());
                Assert.Equal(_recorder.Stream.Frequency, transponder.Frequency);
                Assert.Equal(_recorder.Stream.OrbitalPosition, transponder.OrbitalPosition);
                Assert.Equal(_recorder.Stream.Frequency, agent.GetServiceTransponders(CardType.DvbS, ServiceType.Radio).Single().Frequency);
                Assert.Empty(agent.GetServiceTransponders(CardType.DvbC, ServiceType.Television));
            }
        }

        [Fact]
        public void RecordingWritesTheServiceToATsFile()
        {
            Guid cardId = _recorder.Card().CardId;
            string file = Path.Combine(_recorder.Folder, "recording.ts");
            using (var agent = new RecorderAdminServiceAgent())
            {
                CardRecordingStream stream;
                Assert.Equal(CardError.Success, agent.StartRecording(cardId, _recorder.ServiceId("Test One"), file, 0, false, out stream));
                Thread.Sleep(1500);
                Assert.Equal(CardError.Success, agent.StopStream(cardId, stream.CardStreamId));
            }
            Assert.Subset(Pids(file), new HashSet<int> { 0, 0x42, 0x100, 0x120 });
        }

        [Fact]
        public void LiveStreamFillsTheTimeshiftBufferIsKeptAliveListedAndStopped()
        {
            Guid cardId = _recorder.Card().CardId;
            using (var agent = new RecorderAdminServiceAgent())
            {
                CardLiveStream stream;
                Assert.Equal(CardError.Success, agent.StartLiveStream(cardId, _recorder.ServiceId("Test Radio"), LiveStreamMode.TimeShift, out stream));
                Assert.EndsWith(".tsbuffer", stream.TimeshiftFile);
                Assert.True(RecorderCardJobsFixture.WaitFor(() => File.Exists(stream.TimeshiftFile) && Directory.GetFiles(Path.GetDirectoryName(stream.TimeshiftFile), "*.ts").Any(f => new FileInfo(f).Length > 0), 10));
                Assert.Equal(CardError.Success, agent.KeepStreamAlive(cardId, stream.CardStreamId));
                Assert.True(agent.IsStreamActive(cardId, stream.CardStreamId));
                CardStream active = agent.GetActiveStreams(cardId).Single();
                Assert.Equal(stream.CardStreamId, active.CardStreamId);
                Assert.Equal(102, active.Tuning.SID);

                Assert.Equal(CardError.Success, agent.StopStream(cardId, stream.CardStreamId));
                Assert.False(agent.IsStreamActive(cardId, stream.CardStreamId));
            }
        }

        [Fact]
        public void TransponderDumpWritesEveryPid()
        {
            Guid cardId = _recorder.Card().CardId;
            string folder = Path.Combine(_recorder.Folder, "dump");
            Directory.CreateDirectory(folder);
            using (var agent = new RecorderAdminServiceAgent())
            {
                CardDumpStream stream;
                Assert.Equal(CardError.Success, agent.StartTransponderDump(cardId, _recorder.ServiceId("Test One"), folder, 0, out stream));
                Thread.Sleep(1000);
                Assert.Equal(CardError.Success, agent.StopStream(cardId, stream.CardStreamId));
            }
            Assert.Subset(Pids(Directory.GetFiles(folder, "dump-*.ts").Single()), new HashSet<int> { 0, 0x10, 0x11, 0x12, 0x100, 0x200, 0x301, 0x310 });
        }

        [Fact]
        public void IdleCardIsHandedALinkedServiceAndHandsItsEpgBack()
        {
            Guid cardId = _recorder.Card().CardId;
            Guid serviceId = _recorder.ServiceId("Test One");
            using (var agent = new RecorderAdminServiceAgent())
            {
                agent.SetConfigurationIntValue("GrabEpgDataOnceEveryMinutes", 0);
                agent.SaveServiceChannelLinks(new List<ServiceChannelLink> { new ServiceChannelLink { ServiceId = serviceId, LinkedChannelId = Guid.NewGuid(), LinkedChannelName = "Jobs One" } }, null);
                agent.SaveServicesGrabEpg(new List<Guid> { serviceId }, null, null, null);
                // The card asks for a service to grab when it goes idle.
                Assert.Equal(CardError.Success, agent.StartScanning(cardId));
                Assert.Equal(CardError.Success, agent.StopScanning(cardId));
            }
            Assert.True(RecorderCardJobsFixture.WaitFor(() => _recorder.Log.Contains("EPG grabbing started"), 30));
            Assert.Contains("Starting EPG grabbing for service 0x0065", _recorder.Log);
            Assert.DoesNotContain("CardService:", _recorder.Log);
            // The grab ends 30 s after its last new section and hands the programmes to the recorder (OnEpgGrabbed).
            Assert.False(RecorderCardJobsFixture.WaitFor(() => _recorder.Log.Contains("SendEpgDataToCallback"), 40));
        }
    }
}
