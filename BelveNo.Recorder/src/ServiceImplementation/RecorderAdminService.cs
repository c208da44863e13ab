using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.ServiceModel;
using BelveNo.Aspects;
using BelveNo.DataContracts;
using BelveNo.Recorder.Business;
using BelveNo.Recorder.Constants;
using BelveNo.Recorder.DataContracts;
using BelveNo.Recorder.Entities;
using BelveNo.Recorder.EntityTranslators;
using BelveNo.Recorder.ServiceContracts;

namespace BelveNo.Recorder.ServiceImplementation
{
    /// <summary>
    /// The recorder's admin service: each call goes to the business facades, with cards, services,
    /// satellites and links translated between the data contracts and the business entities.
    /// </summary>
    [ServiceBehavior(ConcurrencyMode = ConcurrencyMode.Multiple, Namespace = "http://www.belveno.com", InstanceContextMode = InstanceContextMode.Single, IncludeExceptionDetailInFaults = true)]
    public class RecorderAdminService : IRecorderAdminService
    {

        private const int _apiVersion = 8;

        /// <summary>
        /// -1 when the caller is older than this API, 1 when it is newer and 0 on a match.
        /// </summary>
        [ServiceMethod]
        public int Ping(int requestedApiVersion)
        {
            return requestedApiVersion < _apiVersion ? -1 : (requestedApiVersion > _apiVersion ? 1 : 0);
        }

        [ServiceMethod]
        public string[] GetMacAddresses()
        {
            return (from nic in NetworkInterface.GetAllNetworkInterfaces()
                    where nic.NetworkInterfaceType != NetworkInterfaceType.Loopback && nic.GetPhysicalAddress().GetAddressBytes().Length == 6
                    select BitConverter.ToString(nic.GetPhysicalAddress().GetAddressBytes())).Distinct().ToArray();
        }

        [ServiceMethod]
        public bool ReconnectToCoreServices(string serverName, int port, out string errorMessage)
        {
            return RecorderTunerFacade.ReconnectToCoreServices(serverName, port, out errorMessage);
        }

        [ServiceMethod]
        public bool EnsureConnectedToCoreServices()
        {
            return RecorderTunerFacade.EnsureConnectedToCoreServices(false);
        }

        [ServiceMethod]
        public Channel[] GetCoreChannelsInGroup(Guid channelGroupId, bool visibleOnly)
        {
            return CoreFacade.GetCoreChannelsInGroup(channelGroupId, visibleOnly);
        }

        [ServiceMethod]
        public ChannelGroup[] GetAllCoreChannelGroups(ChannelType channelType, bool visibleOnly)
        {
            return CoreFacade.GetAllCoreChannelGroups(channelType, visibleOnly);
        }

        [ServiceMethod]
        public Guid EnsureCoreChannel(ChannelType channelType, string displayName, string channelGroupName)
        {
            return CoreFacade.EnsureCoreChannel(channelType, displayName, channelGroupName);
        }

        [ServiceMethod]
        public IList<Card> GetCards()
        {
            return CardsFacade.GetCards().ToDataContracts();
        }

        [ServiceMethod]
        public IList<Card> GetCardsByCardType(CardType cardTypes)
        {
            return CardsFacade.GetCardsByCardType(cardTypes).ToDataContracts();
        }

        [ServiceMethod]
        public IList<Card> GetInstalledCards()
        {
            return CardsFacade.GetInstalledCards().ToDataContracts();
        }

        [ServiceMethod]
        public IList<Card> GetConfiguredCards(bool includeCardSettings)
        {
            return CardsFacade.GetConfiguredCards(includeCardSettings).ToDataContracts();
        }

        [ServiceMethod]
        public void SaveCards(List<Card> cards, bool saveCardSettings)
        {
            CardsFacade.SaveCards(cards.ToBusinessEntities(), saveCardSettings);
        }

        [ServiceMethod]
        public void SaveCard(Card card)
        {
            CardsFacade.SaveCard(card.ToBusinessEntity());
        }

        [ServiceMethod]
        public void DeleteCards(List<Guid> cardIds)
        {
            CardsFacade.DeleteCards(cardIds);
        }

        [ServiceMethod]
        public CardError StartTransponderDump(Guid cardId, Guid serviceId, string dumpFolder, int maximumDurationSeconds, out CardDumpStream cardStream)
        {
            return CardsFacade.StartTransponderDump(cardId, serviceId, dumpFolder, maximumDurationSeconds, out cardStream);
        }

        [ServiceMethod]
        public CardError StartRecording(Guid cardId, Guid serviceId, string filePath, int maximumDurationSeconds, bool skipDecoding, out CardRecordingStream cardStream)
        {
            return CardsFacade.StartRecording(cardId, serviceId, filePath, maximumDurationSeconds, skipDecoding, out cardStream);
        }

        [ServiceMethod]
        public CardError StartLiveStream(Guid cardId, Guid serviceId, LiveStreamMode mode, out CardLiveStream cardStream)
        {
            return CardsFacade.StartLiveStream(cardId, serviceId, mode, out cardStream);
        }

        [ServiceMethod]
        public CardError TuneLiveStream(ref CardLiveStream cardStream, Guid serviceId)
        {
            return CardsFacade.TuneLiveStream(ref cardStream, serviceId);
        }

        [ServiceMethod]
        public CardError KeepStreamAlive(Guid cardId, Guid cardStreamId)
        {
            return CardsFacade.KeepStreamAlive(cardId, cardStreamId);
        }

        [ServiceMethod]
        public CardError StopStream(Guid cardId, Guid cardStreamId)
        {
            return CardsFacade.StopStream(cardId, cardStreamId);
        }

        [ServiceMethod]
        public bool IsStreamActive(Guid cardId, Guid cardStreamId)
        {
            return CardsFacade.IsStreamActive(cardId, cardStreamId);
        }

        [ServiceMethod]
        public IList<CardStream> GetActiveStreams(Guid cardId)
        {
            return CardsFacade.GetActiveStreams(cardId);
        }

        [ServiceMethod]
        public IList<Satellite> GetSatellites(Guid cardId)
        {
            return TuningFacade.GetSatellites(cardId).ToDataContracts();
        }

        [ServiceMethod]
        public void SaveSatellites(Guid cardId, IList<Satellite> satellites)
        {
            TuningFacade.SaveSatellites(cardId, satellites.ToBusinessEntities());
        }

        [ServiceMethod]
        public IList<Region> GetRegions(CardType cardType)
        {
            return TuningFacade.GetRegions(cardType);
        }

        [ServiceMethod]
        public IList<ITransponder> GetSatelliteTransponders(Satellite satellite)
        {
            return TuningFacade.GetSatelliteTransponders(satellite.ToBusinessEntity());
        }

        [ServiceMethod]
        public IList<ITransponder> GetTransponders(CardType cardType, int regionId)
        {
            return TuningFacade.GetTransponders(cardType, regionId);
        }

        [ServiceMethod]
        public CardError StartScanning(Guid cardId)
        {
            return TuningFacade.StartScanning(cardId);
        }

        [ServiceMethod]
        public CardError ScanTransponder(Guid cardId, ITransponder transponder, ScanTransponderMode mode, int frequencyOffset, out IList<Service> newServices, out IList<Service> updatedServices, out int signalQuality, out int signalStrength)
        {
            IList<BusinessEntities.Service> newBusinessServices;
            IList<BusinessEntities.Service> updatedBusinessServices;
            CardError result = TuningFacade.ScanTransponder(cardId, transponder, mode, frequencyOffset, out newBusinessServices, out updatedBusinessServices, out signalQuality, out signalStrength);
            newServices = newBusinessServices.ToDataContracts();
            updatedServices = updatedBusinessServices.ToDataContracts();
            return result;
        }

        [ServiceMethod]
        public CardError StopScanning(Guid cardId)
        {
            return TuningFacade.StopScanning(cardId);
        }

        [ServiceMethod]
        public IList<SatelliteConfig> GetSatelliteConfigs()
        {
            return TuningFacade.GetSatelliteConfigs();
        }

        [ServiceMethod]
        public IList<LnbType> GetLnbTypes()
        {
            return TuningFacade.GetLnbTypes();
        }

        [ServiceMethod]
        public Service GetServiceById(Guid serviceId)
        {
            BusinessEntities.Service service = ServicesFacade.GetServiceById(serviceId);
            return service == null ? null : service.ToDataContract();
        }

        [ServiceMethod]
        public IList<string> GetServiceProviders(ServiceFilter serviceFilter)
        {
            return ServicesFacade.GetServiceProviders(serviceFilter);
        }

        [ServiceMethod]
        public IList<string> GetServiceProvidersForMapping(Guid cardId, bool? mapped)
        {
            return ServicesFacade.GetServiceProvidersForMapping(cardId, mapped);
        }

        [ServiceMethod]
        public IList<Service> GetServicesByFilterProviderAndScanDate(ServiceFilter serviceFilter, string providerName, string serviceName, DateTime? scanDate, bool includeTunings)
        {
            return ServicesFacade.GetServicesByFilterProviderAndScanDate(serviceFilter, providerName, serviceName, scanDate, includeTunings).ToDataContracts();
        }

        [ServiceMethod]
        public IList<DateTime> GetServiceScanDatesByCardType(CardType cardType)
        {
            return ServicesFacade.GetServiceScanDatesByCardType(cardType);
        }

        [ServiceMethod]
        public IList<ITransponder> GetServiceTransponders(CardType cardType, ServiceType serviceType)
        {
            return ServicesFacade.GetServiceTransponders(cardType, serviceType);
        }

        [ServiceMethod]
        public IList<Service> GetServicesForProvider(string providerName, ServiceFilter serviceFilter)
        {
            return ServicesFacade.GetServicesForProvider(providerName, serviceFilter).ToDataContracts();
        }

        [ServiceMethod]
        public void UnlinkCoreChannels(IList<Guid> linkedCoreChannelIds)
        {
            ServicesFacade.UnlinkCoreChannels(linkedCoreChannelIds);
        }

        [ServiceMethod]
        public void UpdateServices(List<Service> services)
        {
            ServicesFacade.UpdateServices(services.ToBusinessEntities());
        }

        [ServiceMethod]
        public void DeleteServices(List<Guid> serviceIds)
        {
            ServicesFacade.DeleteServices(serviceIds);
        }

        [ServiceMethod]
        public IList<ServiceSummary> GetServicesByCardMappingFilter(CardMappingFilter cardMappingFilter, out int resultCount)
        {
            return ServicesFacade.GetServicesByCardMappingFilter(cardMappingFilter, out resultCount);
        }

        [ServiceMethod]
        public IList<ServiceChannelLink> SaveServiceChannelLinks(List<ServiceChannelLink> channelLinksToSave, List<ServiceChannelLink> channelLinksToDelete)
        {
            return ServicesFacade.SaveServiceChannelLinks(channelLinksToSave.ToBusinessEntities(), channelLinksToDelete.ToBusinessEntities()).ToDataContracts();
        }

        [ServiceMethod]
        public void SaveCardMappings(Guid targetCardId, CardMappingFilter filter, IList<Guid> serviceIdsToMap, IList<Guid> serviceIdsToUnmap)
        {
            ServicesFacade.SaveCardMappings(targetCardId, filter, serviceIdsToMap, serviceIdsToUnmap);
        }

        [ServiceMethod]
        public IList<ChannelLinkInfo> GetChannelLinkInfos(Guid coreChannelGroupId, bool visibleOnly)
        {
            return ServicesFacade.GetChannelLinkInfos(coreChannelGroupId, visibleOnly);
        }

        [ServiceMethod]
        public void SaveServicesGrabEpg(IList<Guid> serviceIdsToGrab, IList<Guid> serviceIdsNotToGrab, IList<Guid> servicesToIncludeEpg, IList<Guid> servicesNotToIncludeEpg)
        {
            ServicesFacade.SaveServicesGrabEpg(serviceIdsToGrab, serviceIdsNotToGrab, servicesToIncludeEpg, servicesNotToIncludeEpg);
        }

        [ServiceMethod]
        public void MergeServices(IList<Guid> serviceIds)
        {
            ServicesFacade.MergeServices(serviceIds);
        }

        [ServiceMethod]
        public void UndoMergeService(Guid serviceId)
        {
            ServicesFacade.UndoMergeService(serviceId);
        }

        [ServiceMethod]
        public void ClearEpgCache()
        {
            ServicesFacade.ClearEpgCache();
        }

        [ServiceMethod]
        public int GetConfigurationIntValue(string key)
        {
            return ConfigurationFacade.GetIntValue(key);
        }

        [ServiceMethod]
        public string GetConfigurationStringValue(string key)
        {
            return ConfigurationFacade.GetStringValue(key);
        }

        [ServiceMethod]
        public bool GetConfigurationBooleanValue(string key)
        {
            return ConfigurationFacade.GetBooleanValue(key);
        }

        [ServiceMethod]
        public void SetConfigurationIntValue(string key, int value)
        {
            ConfigurationFacade.SetIntValue(key, value);
        }

        [ServiceMethod]
        public void SetConfigurationStringValue(string key, string value)
        {
            ConfigurationFacade.SetStringValue(key, value);
        }

        [ServiceMethod]
        public void SetConfigurationBooleanValue(string key, bool value)
        {
            ConfigurationFacade.SetBooleanValue(key, value);
        }

        [ServiceMethod]
        public string ConvertLocalPathToUnc(string localPath)
        {
            return ConfigurationFacade.ConvertLocalPathToUnc(localPath);
        }
    }
}
