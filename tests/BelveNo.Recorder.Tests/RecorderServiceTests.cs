using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BelveNo.Recorder.Constants;
using BelveNo.Recorder.DataContracts;
using BelveNo.Recorder.Entities;
using BelveNo.Recorder.ServiceAgents;
using Xunit;

namespace BelveNo.Recorder.Tests
{
    [CollectionDefinition("Recorder")]
    public class RecorderCollection : ICollectionFixture<RecorderProcess>
    {
    }

    /// <summary>
    /// The jobs a user does through the admin agent against the running recorder.
    /// </summary>
    [Collection("Recorder")]
    public class RecorderServiceTests
    {
        private readonly RecorderProcess _recorder;

        public RecorderServiceTests(RecorderProcess recorder)
        {
            _recorder = recorder;
        }

        [Fact]
        public void StartsOnANewDatabaseWithTheCoreUnreachable()
        {
            Assert.Contains("Service started.", _recorder.Log);
            Assert.Contains("Failed to connect to core", _recorder.Log);
            using (RecorderAdminServiceAgent agent = _recorder.Agent())
            {
                Assert.Equal(0, agent.Ping(8));
                Assert.False(agent.EnsureConnectedToCoreServices());
            }
        }

        [Fact]
        public void ConfigurationValuesAreSetAndRead()
        {
            using (RecorderAdminServiceAgent agent = _recorder.Agent())
            {
                Assert.Equal(49942, agent.GetConfigurationIntValue("CoreServicesPort"));
                agent.SetConfigurationStringValue("EpgCountry", "NL");
                agent.SetConfigurationIntValue("TimeshiftFilesCount", 6);
                agent.SetConfigurationBooleanValue("GrabEpgOnLiveTvAndRecordings", true);
                Assert.Equal("NL", agent.GetConfigurationStringValue("EpgCountry"));
                Assert.Equal(6, agent.GetConfigurationIntValue("TimeshiftFilesCount"));
                Assert.True(agent.GetConfigurationBooleanValue("GrabEpgOnLiveTvAndRecordings"));
                Assert.Null(agent.ConvertLocalPathToUnc("/no/share/here"));
            }
        }
    
        [Fact]
        public void CardsPutInTheDatabaseAreListedSavedAndDeleted()
        {
            string tunerPath = Path.Combine(_recorder.TunerFolder, "Cards.dvbs");
            Directory.CreateDirectory(tunerPath);
            using (RecorderAdminServiceAgent agent = _recorder.Agent())
            {
                Guid cardId = ScannedServices.AddCard(agent, CardType.DvbS, tunerPath);
                DataContracts.Card configured = agent.GetConfiguredCards(true).Single(c => c.CardId == cardId);
                Assert.Contains(configured.CardSettings, s => s.Name == "RecordingFolder");
                // The stand-in tuner is found; GetCards lists only the enabled cards.
                Assert.True(agent.GetInstalledCards().Single(c => c.CardId == cardId).IsPresent);
                Assert.DoesNotContain(agent.GetCards(), c => c.CardId == cardId);

                // The tuner is taken out; only a card that is not present can be deleted.
                Directory.Delete(tunerPath);
                configured.Name = "Renamed";
                agent.SaveCard(configured);
                DataContracts.Card renamed = agent.GetConfiguredCards(false).Single(c => c.CardId == cardId);
                Assert.Equal("Renamed", renamed.Name);
                Assert.False(renamed.IsPresent);

                agent.DeleteCards(new List<Guid> { cardId });
                Assert.DoesNotContain(agent.GetConfiguredCards(false), c => c.CardId == cardId);
            }
        }

        [Fact]
        public void SatellitesAndTuningDataAreRead()
        {
            using (RecorderAdminServiceAgent agent = _recorder.Agent())
            {
                Guid cardId = ScannedServices.AddCard(agent, CardType.DvbS, "/dev/none/Satellites");
                var satellite = new Satellite { SatelliteId = Guid.NewGuid(), CardId = cardId, OrbitalPosition = 192, Name = "Astra" };
                agent.SaveSatellites(cardId, new List<Satellite> { satellite });
                Assert.Equal("Astra", agent.GetSatellites(cardId).Single().Name);

                Assert.Equal(new[] { 192, 130 }, agent.GetSatelliteConfigs().Select(c => c.OrbitalPosition));
                Assert.Equal(3, agent.GetSatelliteTransponders(satellite).Count);
                Assert.Equal(2, agent.GetLnbTypes().Count);
                Assert.Equal(2, agent.GetRegions(CardType.DvbT).Count);
                Assert.Equal(474000, agent.GetTransponders(CardType.DvbT, 1)[0].Frequency);
                Assert.Equal(3, agent.GetTransponders(CardType.Atsc, agent.GetRegions(CardType.Atsc)[0].RegionId).Count);
            }
        }

        [Fact]
        public void ScannedServicesAreReadUpdatedAndDeleted()
        {
            using (RecorderAdminServiceAgent agent = _recorder.Agent())
            {
                Guid cardId = ScannedServices.AddCard(agent, CardType.DvbS, "/dev/none/Services");
                Guid serviceId = ScannedServices.Add(cardId, "Services One", "Services Provider", 11494000);
                var filter = new ServiceFilter { CardType = CardType.DvbS, ServiceType = ServiceType.Television };

                Assert.Contains("Services Provider", agent.GetServiceProviders(filter));
                Assert.Contains(new DateTime(2026, 12, 1, 20, 0, 0), agent.GetServiceScanDatesByCardType(CardType.DvbS));
                Service service = agent.GetServicesByFilterProviderAndScanDate(filter, "Services Provider", null, null, true).Single();
                Assert.Equal(11494000, service.DvbSTuning.Frequency);
                filter.EncryptionFilter = EncryptionFilter.OnlyFta;
                Assert.Single(agent.GetServicesByFilterProviderAndScanDate(filter, "Services Provider", null, null, true));
                filter.EncryptionFilter = EncryptionFilter.OnlyScrambled;
                Assert.Empty(agent.GetServicesByFilterProviderAndScanDate(filter, "Services Provider", null, null, true));

                service.DisplayName = "Services Renamed";
                agent.UpdateServices(new List<Service> { service });
                Assert.Equal("Services Renamed", agent.GetServiceById(serviceId).DisplayName);

                agent.SaveServicesGrabEpg(null, new List<Guid> { serviceId }, null, null);
                Assert.False(agent.GetServiceById(serviceId).DvbSTuning.GrabEpg);
                agent.ClearEpgCache();

                agent.DeleteServices(new List<Guid> { serviceId });
                Assert.Null(agent.GetServiceById(serviceId));
            }
        }

        [Fact]
        public void ServicesOfTwoCardsAreMergedAndSplitAgain()
        {
            using (RecorderAdminServiceAgent agent = _recorder.Agent())
            {
                Guid satelliteCardId = ScannedServices.AddCard(agent, CardType.DvbS, "/dev/none/MergeS");
                Guid terrestrialCardId = ScannedServices.AddCard(agent, CardType.DvbT, "/dev/none/MergeT");
                Guid satelliteServiceId = ScannedServices.Add(satelliteCardId, "Merge One", "Merge", 11836000);
                Guid terrestrialServiceId = ScannedServices.Add(terrestrialCardId, "Merge One HD", "Merge", 522000, dvbT: true);
                agent.SaveCardMappings(terrestrialCardId, null, new List<Guid> { satelliteServiceId }, new List<Guid>());

                agent.MergeServices(new List<Guid> { satelliteServiceId, terrestrialServiceId });
                Service merged = agent.GetServiceById(satelliteServiceId);
                Assert.Equal(TuningFlags.DvbS | TuningFlags.DvbT, merged.TuningFlags);
                Assert.NotNull(merged.DvbTTuning);
                Assert.Null(agent.GetServiceById(terrestrialServiceId));

                agent.UndoMergeService(satelliteServiceId);
                Assert.Null(agent.GetServiceById(satelliteServiceId));
                var filter = new ServiceFilter { CardType = CardType.DvbS | CardType.DvbT, ServiceType = ServiceType.Television };
                var split = agent.GetServicesByFilterProviderAndScanDate(filter, "Merge", null, null, true);
                Assert.Equal(new[] { "Merge One", "Merge One HD" }, split.Select(s => s.DisplayName).OrderBy(n => n));
                Assert.All(split, s => Assert.True(s.DvbSTuning == null ^ s.DvbTTuning == null));
            }
        }

        [Fact]
        public void ServicesAreMappedToACard()
        {
            using (RecorderAdminServiceAgent agent = _recorder.Agent())
            {
                Guid scannedOnCardId = ScannedServices.AddCard(agent, CardType.DvbS, "/dev/none/MapFrom");
                Guid targetCardId = ScannedServices.AddCard(agent, CardType.DvbS, "/dev/none/MapTo");
                Guid mapOne = ScannedServices.Add(scannedOnCardId, "Map One", "Map Provider", 12188000);
                ScannedServices.Add(scannedOnCardId, "Map Two", "Map Provider", 12188000);

                Assert.Contains("Map Provider", agent.GetServiceProvidersForMapping(targetCardId, false));
                Assert.DoesNotContain("Map Provider", agent.GetServiceProvidersForMapping(targetCardId, true));
                var filter = new CardMappingFilter { CardId = targetCardId, Mapped = false, ProviderName = "Map Provider" };
                int count;
                Assert.Equal(new[] { "Map One", "Map Two" }, agent.GetServicesByCardMappingFilter(filter, out count).Select(s => s.DisplayName));

                agent.SaveCardMappings(targetCardId, null, new List<Guid> { mapOne }, new List<Guid>());
                filter.Mapped = true;
                Assert.Equal("Map One", agent.GetServicesByCardMappingFilter(filter, out count).Single().DisplayName);
                filter.EncryptionFilter = EncryptionFilter.OnlyScrambled;
                Assert.Empty(agent.GetServicesByCardMappingFilter(filter, out count));
            }
        }

        [Fact]
        public void ServicesAreLinkedToCoreChannelsAndUnlinked()
        {
            using (RecorderAdminServiceAgent agent = _recorder.Agent())
            {
                Guid cardId = ScannedServices.AddCard(agent, CardType.DvbS, "/dev/none/Links");
                Guid serviceId = ScannedServices.Add(cardId, "Link One", "Link Provider", 10992000, 130);
                Guid channelId = Guid.NewGuid();

                var notSaved = agent.SaveServiceChannelLinks(new List<ServiceChannelLink> { new ServiceChannelLink { ServiceId = serviceId, LinkedChannelId = channelId, LinkedChannelName = "Core One" } }, null);
                Assert.Empty(notSaved);
                var filter = new ServiceFilter { CardType = CardType.DvbS, ServiceType = ServiceType.Television };
                Assert.Equal(channelId, agent.GetServicesByFilterProviderAndScanDate(filter, "Link Provider", null, null, false).Single().ServiceChannelLink.LinkedChannelId);

                agent.UnlinkCoreChannels(new List<Guid> { channelId });
                Assert.Null(agent.GetServicesByFilterProviderAndScanDate(filter, "Link Provider", null, null, false).Single().ServiceChannelLink);
            }
        }
    }
}
