using System;
using System.Collections.Generic;
using BelveNo.DataContracts;
using BelveNo.Recorder.Constants;
using BelveNo.Recorder.DataContracts;
using BelveNo.Recorder.Entities;
using BelveNo.Recorder.UI.Process.CardMapping;
using BelveNo.Recorder.UI.Process.Cards;
using BelveNo.Recorder.UI.Process.LinkedChannels;
using BelveNo.Recorder.UI.Process.Satellites;
using BelveNo.Recorder.UI.Process.Scan;
using BelveNo.Recorder.UI.Process.Services;
using BelveNo.Recorder.UI.Process.Status;
using Xunit;

namespace BelveNo.Console.Tests
{
    /// <summary>
    /// Each job of the screens' controllers, run through the console's admin agent over net.tcp.
    /// </summary>
    public class ControllerTests : IClassFixture<AdminServiceFixture>
    {
        private readonly AdminServiceFixture _fixture;
        private readonly RecordingAdminService _service;

        public ControllerTests(AdminServiceFixture fixture)
        {
            _fixture = fixture;
            _service = fixture.Service;
            _service.Results.Clear();
        }

        private static Card NewCard(CardType cardType)
        {
            return new Card() { CardId = Guid.NewGuid(), CardType = cardType, Name = cardType + " tuner", CardSettings = new List<CardSetting>() };
        }

        [Fact]
        public void ServicesSearchSendsTheFiltersAndFillsTheModel()
        {
            Card card = NewCard(CardType.DvbT);
            _service.Results["GetCards"] = new List<Card>() { card };
            _service.Results["GetServiceProviders"] = new List<string>() { "NPO" };
            _service.Results["GetServicesByFilterProviderAndScanDate"] = new List<Service>() { new Service() { ServiceId = Guid.NewGuid(), DisplayName = "NPO 1" } };
            ServicesModel model = new ServicesModel();
            ServicesController controller = new ServicesController(model);

            controller.Initialize(_fixture.Agent);
            controller.LoadServiceProviders(_fixture.Agent, CardType.DvbT, ServiceType.Radio, EncryptionFilter.FreeToAirOnly, VisibilityFilter.Hidden);
            controller.LoadServices(_fixture.Agent, new ServiceFilter() { CardType = CardType.DvbT, ServiceType = ServiceType.Radio }, "NPO", "N", new DateTime(2026, 1, 2), false);

            Assert.Equal(CardType.DvbT, model.AllCardTypes);
            Assert.Equal(new[] { "NPO" }, model.ServiceProviders);
            Assert.Equal("NPO 1", model.Services[0].DisplayName);
            ServiceFilter providerFilter = (ServiceFilter)_service.LastCall("GetServiceProviders")[0];
            Assert.Equal(new object[] { CardType.DvbT, ServiceType.Radio, EncryptionFilter.FreeToAirOnly, VisibilityFilter.Hidden },
                new object[] { providerFilter.CardType, providerFilter.ServiceType, providerFilter.EncryptionFilter, providerFilter.VisibilityFilter });
            object[] search = _service.LastCall("GetServicesByFilterProviderAndScanDate");
            Assert.Equal(new object[] { "NPO", "N", new DateTime(2026, 1, 2), false }, new[] { search[1], search[2], search[3], search[4] });
        }

        [Fact]
        public void CreatingACoreChannelForARadioServiceAsksForRadioGroupsAndChannels()
        {
            _service.Results["GetAllCoreChannelGroups"] = new[] { new ChannelGroup() { GroupName = "Radio", ChannelType = ChannelType.Radio } };
            Guid channelId = Guid.NewGuid();
            _service.Results["EnsureCoreChannel"] = channelId;
            ServicesController controller = new ServicesController(new ServicesModel());

            IList<ChannelGroup> groups = controller.GetAllCoreChannelGroups(_fixture.Agent, ServiceType.Radio, true);
            Guid result = controller.EnsureCoreChannel(_fixture.Agent, ServiceType.Radio, "Radio 1", "Radio");

            Assert.Equal("Radio", groups[0].GroupName);
            Assert.Equal(channelId, result);
            Assert.Equal(ChannelType.Radio, _service.LastCall("GetAllCoreChannelGroups")[0]);
            Assert.Equal(new object[] { ChannelType.Radio, "Radio 1", "Radio" }, _service.LastCall("EnsureCoreChannel"));
        }

        [Fact]
        public void SavingServicesSendsTheServicesTheLinksAndTheMerges()
        {
            ServicesController controller = new ServicesController(new ServicesModel());
            Service service = new Service() { ServiceId = Guid.NewGuid(), DisplayName = "Renamed" };
            ServiceChannelLink link = new ServiceChannelLink() { ServiceId = service.ServiceId, LinkedChannelId = Guid.NewGuid(), LinkedChannelName = "Renamed" };
            _service.Results["SaveServiceChannelLinks"] = new List<ServiceChannelLink>();

            controller.UpdateModifiedServices(_fixture.Agent, new List<Service>() { service });
            IList<ServiceChannelLink> notSaved = controller.SaveChannelLinks(_fixture.Agent, new List<ServiceChannelLink>() { link }, null);
            controller.MergeServices(_fixture.Agent, new List<Guid>() { service.ServiceId });
            controller.UndoMergeService(_fixture.Agent, service.ServiceId);

            Assert.Empty(notSaved);
            Assert.Equal("Renamed", ((List<Service>)_service.LastCall("UpdateServices")[0])[0].DisplayName);
            Assert.Equal(link.LinkedChannelId, ((List<ServiceChannelLink>)_service.LastCall("SaveServiceChannelLinks")[0])[0].LinkedChannelId);
            Assert.Null(_service.LastCall("SaveServiceChannelLinks")[1]);
            Assert.Equal(service.ServiceId, ((IList<Guid>)_service.LastCall("MergeServices")[0])[0]);
            Assert.Equal(service.ServiceId, _service.LastCall("UndoMergeService")[0]);
        }

        [Fact]
        public void ChannelLinksLoadPerGroupAndSaveEpgFlagsAndLinks()
        {
            Guid groupId = Guid.NewGuid();
            _service.Results["GetChannelLinkInfos"] = new List<ChannelLinkInfo>() { new ChannelLinkInfo(1, Guid.NewGuid(), "NPO 1", Guid.NewGuid(), "NPO 1 HD", true) };
            ChannelsModel model = new ChannelsModel();
            ChannelsController controller = new ChannelsController(model);
            Guid serviceId = Guid.NewGuid();

            controller.LoadLinkedChannelInfos(_fixture.Agent, groupId);
            controller.SaveChannelsGrabEpg(_fixture.Agent, new List<Guid>() { serviceId }, new List<Guid>(), new List<Guid>(), new List<Guid>() { serviceId });
            controller.SaveChannelLinks(_fixture.Agent, new List<ServiceChannelLink>(), new List<ServiceChannelLink>() { new ServiceChannelLink() { ServiceId = serviceId } });

            Assert.Equal("NPO 1 HD", model.ChannelLinkInfos[0].ServiceName);
            Assert.Equal(new object[] { groupId, true }, _service.LastCall("GetChannelLinkInfos"));
            object[] epg = _service.LastCall("SaveServicesGrabEpg");
            Assert.Equal(serviceId, ((IList<Guid>)epg[0])[0]);
            Assert.Equal(serviceId, ((IList<Guid>)epg[3])[0]);
            Assert.Equal(serviceId, ((List<ServiceChannelLink>)_service.LastCall("SaveServiceChannelLinks")[1])[0].ServiceId);
        }

        [Fact]
        public void LinkingAServiceListsProvidersOnceAndServicesPerProvider()
        {
            _service.Results["GetServiceProviders"] = new List<string>() { "NPO" };
            _service.Results["GetServicesByFilterProviderAndScanDate"] = new List<Service>() { new Service() { DisplayName = "NPO 1" } };
            ChannelsModel model = new ChannelsModel() { SelectedServiceType = ServiceType.Television };
            ChannelsController controller = new ChannelsController(model);

            controller.LoadAllServiceProviders(_fixture.Agent, ServiceType.Television, false);
            controller.LoadAllServiceProviders(_fixture.Agent, ServiceType.Television, false);
            model.SelectedServiceProvider = "NPO";
            controller.EnsureServices(_fixture.Agent, "NPO", ServiceType.Television);

            Assert.Single(_service.Calls.FindAll(c => c.Key == "GetServiceProviders"));
            Assert.Equal("NPO 1", model.Services[0].DisplayName);
            object[] search = _service.LastCall("GetServicesByFilterProviderAndScanDate");
            ServiceFilter filter = (ServiceFilter)search[0];
            Assert.Equal(CardType.DvbS | CardType.DvbT | CardType.DvbC | CardType.Atsc, filter.CardType);
            Assert.Equal(VisibilityFilter.Visible, filter.VisibilityFilter);
            Assert.Equal("NPO", search[1]);
        }

        [Fact]
        public void CardMappingSearchesByFilterAndSavesTheMovedServices()
        {
            Card card = NewCard(CardType.DvbC);
            _service.Results["GetConfiguredCards"] = new List<Card>() { card };
            _service.Results["GetServicesByCardMappingFilter"] = new List<ServiceSummary>();
            _service.Results["resultCount"] = 501;
            CardMappingModel model = new CardMappingModel();
            CardMappingController controller = new CardMappingController(model);
            Guid serviceId = Guid.NewGuid();

            controller.Initialize(_fixture.Agent);
            controller.GetUnmappedChannelsByCardMappingFilter(_fixture.Agent, card.CardId, false, ServiceType.Television, "Ziggo", "N", CardMappingModel.MaxResults);
            model.CurrentCard = model.Cards[0];
            model.UserChannelsToMap.Add(serviceId, null);
            controller.SaveCardMappings(_fixture.Agent, null, false, null, null, null);

            Assert.Equal(501, model.NumberOfUnmappedChannelsInCurrentFilter);
            CardMappingFilter filter = (CardMappingFilter)_service.LastCall("GetServicesByCardMappingFilter")[0];
            Assert.Equal(new object[] { card.CardId, false, ServiceType.Television, "Ziggo", "N", 500 },
                new object[] { filter.CardId, filter.Mapped, filter.ServiceType, filter.ProviderName, filter.ServiceDisplayName, filter.MaxResults });
            object[] save = _service.LastCall("SaveCardMappings");
            Assert.Equal(card.CardId, save[0]);
            Assert.Null(save[1]);
            Assert.Equal(serviceId, ((IList<Guid>)save[2])[0]);
            Assert.False(model.HasChanges());
        }

        [Fact]
        public void CardsLoadWithSettingsAndADeletedCardIsOnlyQueued()
        {
            Card card = NewCard(CardType.DvbS);
            card.CardSettings.Add(new CardSetting() { Name = CardSettingName.RecordingFolder, Value = "/srv/rec" });
            _service.Results["GetConfiguredCards"] = new List<Card>() { card, NewCard(CardType.DvbT) };
            CardsModel model = new CardsModel();
            CardsController controller = new CardsController(model);

            controller.Initialize(_fixture.Agent);
            controller.DeleteCard(card.CardId);

            Assert.Equal(true, _service.LastCall("GetConfiguredCards")[0]);
            Assert.Single(model.Cards);
            Assert.Equal(new[] { card.CardId }, model.DeletedCardIds);
            Assert.Null(_service.LastCall("DeleteCards"));
        }

        [Fact]
        public void SatellitesEditOnlyDvbSCardsAndSaveTheCardAndItsSatellites()
        {
            Card dvbS = NewCard(CardType.DvbS);
            _service.Results["GetCards"] = new List<Card>() { NewCard(CardType.DvbT), dvbS };
            _service.Results["GetSatelliteConfigs"] = new List<SatelliteConfig>() { new SatelliteConfig() { Name = "Astra 19.2E", OrbitalPosition = 192 } };
            _service.Results["GetLnbTypes"] = new List<LnbType>() { new LnbType() { LowOscillatorFrequency = 9750, HighOscillatorFrequency = 10600, LnbSwitchFrequency = 11700 } };
            _service.Results["GetSatellites"] = new List<Satellite>();
            EditSatellitesModel model = new EditSatellitesModel();
            EditSatellitesController controller = new EditSatellitesController(model);

            controller.Initialize(_fixture.Agent);
            controller.ApplyDiSEqCNone(model.SatelliteConfigs[1]);
            controller.SaveSelectedCardAndSatellites(_fixture.Agent, model.LnbTypes[0], 9750, 10600, 11700);

            Assert.Single(model.Cards);
            Assert.Equal(dvbS.CardId, ((Card)_service.LastCall("SaveCard")[0]).CardId);
            object[] save = _service.LastCall("SaveSatellites");
            Assert.Equal(dvbS.CardId, save[0]);
            Assert.Equal(192, ((IList<Satellite>)save[1])[0].OrbitalPosition);
        }

        [Fact]
        public void ScanningATerrestrialCardGoesByRegionToItsTransponders()
        {
            Card card = NewCard(CardType.DvbT);
            _service.Results["GetCards"] = new List<Card>() { card };
            _service.Results["GetRegions"] = new List<Region>() { new Region() { RegionId = 7, Name = "Utrecht" } };
            _service.Results["GetTransponders"] = new List<ITransponder>() { new DvbTTransponder() { Frequency = 474000 } };
            ScanModel model = new ScanModel();
            ScanController controller = new ScanController(model);

            controller.Initialize(_fixture.Agent);
            controller.ChangeSelectedCard(_fixture.Agent, model.Cards[0]);
            controller.SelectRegion(_fixture.Agent, model.Regions[0]);

            Assert.Equal(CardType.DvbT, _service.LastCall("GetRegions")[0]);
            Assert.Equal(new object[] { CardType.DvbT, 7 }, _service.LastCall("GetTransponders"));
            Assert.Equal(474000, ((DvbTTransponder)model.Transponders[0]).Frequency);
        }

        [Fact]
        public void StatusShowsEachCardsStreamsAndTheCardsMappedServices()
        {
            Card card = NewCard(CardType.DvbC);
            _service.Results["GetCards"] = new List<Card>() { card };
            _service.Results["GetActiveStreams"] = new List<CardStream>() { new CardLiveStream() { CardId = card.CardId, CardStreamId = Guid.NewGuid() } };
            _service.Results["GetServiceProviders"] = new List<string>() { "Ziggo" };
            _service.Results["GetServicesByCardMappingFilter"] = new List<ServiceSummary>() { new ServiceSummary() { DisplayName = "NPO 1" } };
            StatusModel model = new StatusModel();
            StatusController controller = new StatusController(model);

            controller.Initialize(_fixture.Agent);
            controller.ChangeSelectedCard(_fixture.Agent, card);
            controller.StopStream(_fixture.Agent, model.ActiveCardStreams[0]);

            Assert.Equal(CardType.DvbC, ((ServiceFilter)_service.LastCall("GetServiceProviders")[0]).CardType);
            CardMappingFilter filter = (CardMappingFilter)_service.LastCall("GetServicesByCardMappingFilter")[0];
            Assert.Equal(new object[] { card.CardId, true, "Ziggo" }, new object[] { filter.CardId, filter.Mapped, filter.ProviderName });
            Assert.Equal("NPO 1", model.Services[0].DisplayName);
            Assert.Equal(new object[] { card.CardId, model.ActiveCardStreams[0].CardStreamId }, _service.LastCall("StopStream"));
        }
    }
}
