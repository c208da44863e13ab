using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using BelveNo.Business;
using BelveNo.Business.Control.RecorderTuners;
using BelveNo.DataContracts;
using BelveNo.Recorder.Constants;
using BelveNo.Recorder.ServiceAgents;
using Xunit;
using BE = BelveNo.Recorder.BusinessEntities;
using DC = BelveNo.Recorder.DataContracts;

namespace BelveNo.Link.Tests
{
    /// <summary>
    /// The core drives the recorder through the recorder-tuner service: registration, allocation,
    /// a recording and a live stream on the stand-in tuner's service "Test One".
    /// </summary>
    [Collection("link")]
    public class RecorderTunerTests
    {
        private readonly LinkFixture _link;

        public RecorderTunerTests(LinkFixture link)
        {
            _link = link;
        }

        /// <summary>
        /// Connects the recorder to the core, enables the stand-in tuner as a card, puts its scanned
        /// service in the recorder's database linked to a new core channel, and registers the
        /// recorder with the core as a plugin service.
        /// </summary>
        private Channel Prepare(string channelName, out RecorderTuner recorderTuner, int testService = 0, bool includeInEpg = false)
        {
            Channel channel;
            using (RecorderAdminServiceAgent agent = _link.Agent())
            {
                string error;
                Assert.True(agent.ReconnectToCoreServices("localhost", LinkFixture.CorePort, out error), error);
                agent.SetConfigurationStringValue("RecordingFolder", _link.RecordingFolder);
                agent.SetConfigurationStringValue("TimeshiftFolder", _link.TimeshiftFolder);
                DC.Card card = agent.GetInstalledCards().SingleOrDefault(c => c.DevicePath == _link.TunerPath);
                Assert.True(card != null, _link.Log);
                Assert.True(card.IsEnabled && card.IsPresent);
                if (agent.GetSatellites(card.CardId).Count == 0)
                {
                    agent.SaveSatellites(card.CardId, new List<DC.Satellite> { new DC.Satellite { SatelliteId = Guid.NewGuid(), CardId = card.CardId, OrbitalPosition = _link.Stream.OrbitalPosition, Name = "Link Sat" } });
                }
                Guid channelId = agent.EnsureCoreChannel(ChannelType.Television, channelName, null);
                channel = agent.GetCoreChannelsInGroup(ChannelGroup.AllTvChannelsGroupId, false).Single(c => c.ChannelId == channelId);
                Guid serviceId = LinkFixture.OffWcfThread(() => AddScannedService(card.CardId, channelName, testService, includeInEpg));
                Assert.Empty(agent.SaveServiceChannelLinks(new List<DC.ServiceChannelLink> { new DC.ServiceChannelLink { ServiceId = serviceId, LinkedChannelId = channelId, LinkedChannelName = channelName } }, null));
            }
            recorderTuner = RecorderTunerManager.GetRecorderTuners().FirstOrDefault();
            if (recorderTuner != null)
            {
                return channel;
            }
            var pluginService = new BelveNo.BusinessEntities.PluginService { PluginServiceId = Guid.NewGuid(), Name = "Link Recorder", IsActive = true,
                ServiceUrl = "net.tcp://" + Dns.GetHostName() + ":" + LinkFixture.RecorderTunerPort + "/BelveNo/RecorderTunerService" };
            LinkFixture.OffWcfThread(() => ControlFacade.SavePluginService(pluginService));
            recorderTuner = RecorderTunerManager.GetRecorderTuner(pluginService.PluginServiceId);
            Assert.True(recorderTuner != null, _link.Log);
            return channel;
        }

        private Guid AddScannedService(Guid cardId, string name, int testService, bool includeInEpg)
        {
            var test = _link.Stream.Services[testService];
            var service = new BE.Service { ServiceId = Guid.NewGuid(), DisplayName = name, Visible = true, LastScanUpdateTime = DateTime.Now, ServiceType = ServiceType.Television, TuningFlags = TuningFlags.DvbS };
            service.DvbSTuning = new BE.DvbSTuning { DvbSTuningId = service.ServiceId, ServiceId = service.ServiceId, Name = name, ProviderName = test.Provider, Frequency = _link.Stream.Frequency,
                SymbolRate = _link.Stream.SymbolRate, OrbitalPosition = _link.Stream.OrbitalPosition, SignalPolarisation = SignalPolarisation.Horizontal, Modulation = Modulation.ModulationTypeQpsk,
                InnerFecRate = FecCodeRate.Rate_3_4, ONID = _link.Stream.Onid, TSID = _link.Stream.Tsid, SID = test.Sid, IsFreeToAir = true, GrabEpg = true, IncludeInEpg = includeInEpg, EpgPid = 18 };
            using (var db = new BE.RecorderTunerEntities(true))
            {
                db.Services.InsertOnSubmit(service);
                db.CardServices.InsertOnSubmit(new BE.CardService { CardId = cardId, ServiceId = service.ServiceId });
                db.SubmitChanges();
                db.CommitTransaction();
            }
            return service.ServiceId;
        }

        [Fact]
        public void RecordingStartedByTheCoreWritesItsFileAndEnds()
        {
            RecorderTuner recorderTuner;
            Channel channel = Prepare("Link Record", out recorderTuner);
            Assert.Contains("initialized by", _link.Log);
            Assert.Contains(@"\\" + Environment.MachineName + @"\LinkRecordings", ControlFacade.GetRecordingShares());

            CardChannelAllocation allocation = RecorderTunerManager.AllocateCard(channel, new CardChannelAllocation[0]);
            Assert.True(allocation != null, _link.Log);
            var program = new UpcomingProgram { UpcomingProgramId = Guid.NewGuid(), Channel = channel, Title = "Link News", StartTime = DateTime.Now, StopTime = DateTime.Now.AddSeconds(4) };
            Assert.True(recorderTuner.ServiceAgent.StartRecording(Environment.MachineName, LinkFixture.CorePort, allocation, DateTime.UtcNow, DateTime.UtcNow.AddSeconds(4), program, null), _link.Log);
            Assert.True(_link.WaitFor("Recording Link News to", 30), _link.Log);
            Thread.Sleep(8000);
            string file = Directory.GetFiles(_link.RecordingFolder, "*.ts", SearchOption.AllDirectories).Single();
            Assert.True(new FileInfo(file).Length > 0);
            Assert.False(recorderTuner.ServiceAgent.AbortRecording(Environment.MachineName, LinkFixture.CorePort, program));
        }
    
        [Fact]
        public void LiveStreamTunedByTheCoreIsKeptAliveAndStopped()
        {
            RecorderTuner recorderTuner;
            Channel channel = Prepare("Link Live", out recorderTuner);
            LiveStream liveStream = null;
            LiveStreamResult result = LinkFixture.OffWcfThread(() => ControlFacade.TuneLiveStream(channel, ref liveStream));
            Assert.True(result == LiveStreamResult.Success, result + _link.Log);
            Assert.Equal(recorderTuner.Id, liveStream.RecorderTunerId);
            Assert.StartsWith(@"\\" + Environment.MachineName + @"\LinkTimeshift", liveStream.TimeshiftFile);
            Assert.Equal(liveStream.RtspUrl, ControlFacade.GetLiveStreams().Single().RtspUrl);
            Assert.True(ControlFacade.KeepLiveStreamAlive(liveStream));
            Assert.Equal(ChannelLiveState.Tunable, ControlFacade.GetChannelsLiveState(new List<Channel> { channel }, liveStream).Single());

            ControlFacade.StopLiveStream(liveStream);
            Assert.Empty(ControlFacade.GetLiveStreams());
            Assert.False(ControlFacade.KeepLiveStreamAlive(liveStream));
        }
    
        [Fact]
        public void DvbEpgGrabbedFromTheStreamIsImportedIntoTheCoreGuideOnce()
        {
            RecorderTuner recorderTuner;
            Channel channel = Prepare("Link Epg", out recorderTuner, 1, true);
            Guid guideChannelId = LinkFixture.OffWcfThread(() => GuideFacade.AddChannel("link-epg", "Link Epg", ChannelType.Television));
            LinkFixture.OffWcfThread(() => { SchedulerFacade.AttachChannelToGuide(channel.ChannelId, guideChannelId); return 0; });
            // Without a guide channel the import ensures one, which reads a hidden string.
            Channel hiddenChannel = Prepare("Link Epg Hidden", out recorderTuner, 0, true);

            // The card grabs the EPG when it goes idle at the recorder's start.
            _link.StartRecorder();
            Assert.True(_link.WaitFor("Imported 1 EPG programs for channel Link Epg", 90), _link.Log);
            Assert.Contains("DVB-EPG error: String ", _link.Log);
            Assert.Contains("the string table that holds it is not part of the source", _link.Log);
            var program = LinkFixture.OffWcfThread(() => GuideFacade.GetChannelProgramsBetween(guideChannelId, DateTime.Today.AddDays(-1), DateTime.Today.AddDays(2))).Single();
            Assert.Equal("Music", program.Title);

            // Grabbed again after a restart, the unchanged programs are skipped by their checksums.
            using (RecorderAdminServiceAgent agent = _link.Agent())
            {
                agent.UnlinkCoreChannels(new List<Guid> { hiddenChannel.ChannelId });
            }
            _link.StartRecorder();
            Assert.True(_link.WaitFor("EPG grabbing started", 60), _link.Log);
            Thread.Sleep(45000);
            Assert.DoesNotContain("Imported", _link.Log);
            Assert.Single(LinkFixture.OffWcfThread(() => GuideFacade.GetChannelProgramsBetween(guideChannelId, DateTime.Today.AddDays(-1), DateTime.Today.AddDays(2))));
            LinkFixture.OffWcfThread(() => ControlFacade.RefreshRecorderTuners(true));
        }
    }
}
