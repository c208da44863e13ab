using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.ServiceModel;
using BelveNo.DataContracts;
using BelveNo.Recorder.Constants;
using BelveNo.Recorder.DataContracts;
using BelveNo.Recorder.Entities;
using BelveNo.Recorder.ServiceContracts;

namespace BelveNo.Console.Tests
{
    /// <summary>
    /// The recorder's admin service as the tests see it over net.tcp: it answers from Results
    /// (by method or out-parameter name) and records every call with the arguments that arrived.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple, IncludeExceptionDetailInFaults = true)]
    public class RecordingAdminService : IRecorderAdminService
    {
        public readonly Dictionary<string, object> Results = new Dictionary<string, object>();
        public readonly List<KeyValuePair<string, object[]>> Calls = new List<KeyValuePair<string, object[]>>();

        public object[] LastCall(string name)
        {
            return Calls.FindLast(c => c.Key == name).Value;
        }

        private T R<T>(object[] args, [CallerMemberName] string name = null)
        {
            lock (Calls)
            {
                Calls.Add(new KeyValuePair<string, object[]>(name, args));
            }
            return Out<T>(name);
        }

        private T Out<T>(string name)
        {
            object result;
            return Results.TryGetValue(name, out result) ? (T)result : default(T);
        }

        public int Ping(int requestedApiVersion) { return R<int>(new object[] { requestedApiVersion }); }
        public String[] GetMacAddresses() { return R<String[]>(new object[] {  }); }
        public Boolean ReconnectToCoreServices(String serverName, int port, out String errorMessage) { errorMessage = Out<String>("errorMessage"); return R<Boolean>(new object[] { serverName, port }); }
        public Boolean EnsureConnectedToCoreServices() { return R<Boolean>(new object[] {  }); }
        public Channel[] GetCoreChannelsInGroup(Guid channelGroupId, bool visibleOnly) { return R<Channel[]>(new object[] { channelGroupId, visibleOnly }); }
        public ChannelGroup[] GetAllCoreChannelGroups(ChannelType channelType, bool visibleOnly) { return R<ChannelGroup[]>(new object[] { channelType, visibleOnly }); }
        public Guid EnsureCoreChannel(ChannelType channelType, String displayName, String channelGroupName) { return R<Guid>(new object[] { channelType, displayName, channelGroupName }); }
        public IList<Card> GetCards() { return R<IList<Card>>(new object[] {  }); }
        public IList<Card> GetCardsByCardType(CardType cardTypes) { return R<IList<Card>>(new object[] { cardTypes }); }
        public IList<Card> GetInstalledCards() { return R<IList<Card>>(new object[] {  }); }
        public IList<Card> GetConfiguredCards(bool includeCardSettings) { return R<IList<Card>>(new object[] { includeCardSettings }); }
        public void SaveCards(List<Card> cards, bool saveCardSettings) { R<object>(new object[] { cards, saveCardSettings }); }
        public void SaveCard(Card card) { R<object>(new object[] { card }); }
        public void DeleteCards(List<Guid> cardIds) { R<object>(new object[] { cardIds }); }
        public CardError StartTransponderDump(Guid cardId, Guid serviceId, String dumpFolder, int maximumDurationSeconds, out CardDumpStream cardStream) { cardStream = Out<CardDumpStream>("cardStream"); return R<CardError>(new object[] { cardId, serviceId, dumpFolder, maximumDurationSeconds }); }
        public CardError StartRecording(Guid cardId, Guid serviceId, String filePath, int maximumDurationSeconds, bool skipDecoding, out CardRecordingStream cardStream) { cardStream = Out<CardRecordingStream>("cardStream"); return R<CardError>(new object[] { cardId, serviceId, filePath, maximumDurationSeconds, skipDecoding }); }
        public CardError StartLiveStream(Guid cardId, Guid serviceId, LiveStreamMode mode, out CardLiveStream cardStream) { cardStream = Out<CardLiveStream>("cardStream"); return R<CardError>(new object[] { cardId, serviceId, mode }); }
        public CardError TuneLiveStream(ref CardLiveStream cardStream, Guid serviceId) { return R<CardError>(new object[] { cardStream, serviceId }); }
        public CardError KeepStreamAlive(Guid cardId, Guid cardStreamId) { return R<CardError>(new object[] { cardId, cardStreamId }); }
        public CardError StopStream(Guid cardId, Guid cardStreamId) { return R<CardError>(new object[] { cardId, cardStreamId }); }
        public bool IsStreamActive(Guid cardId, Guid cardStreamId) { return R<bool>(new object[] { cardId, cardStreamId }); }
        public IList<CardStream> GetActiveStreams(Guid cardId) { return R<IList<CardStream>>(new object[] { cardId }); }
        public IList<Satellite> GetSatellites(Guid cardId) { return R<IList<Satellite>>(new object[] { cardId }); }
        public void SaveSatellites(Guid cardId, IList<Satellite> satellites) { R<object>(new object[] { cardId, satellites }); }
        public IList<Region> GetRegions(CardType cardType) { return R<IList<Region>>(new object[] { cardType }); }
        public IList<ITransponder> GetSatelliteTransponders(Satellite satellite) { return R<IList<ITransponder>>(new object[] { satellite }); }
        public IList<ITransponder> GetTransponders(CardType cardType, int regionId) { return R<IList<ITransponder>>(new object[] { cardType, regionId }); }
        public CardError StartScanning(Guid cardId) { return R<CardError>(new object[] { cardId }); }
        public CardError ScanTransponder(Guid cardId, ITransponder transponder, ScanTransponderMode mode, int frequencyOffset, out IList<Service> newServices, out IList<Service> updatedServices, out int signalQuality, out int signalStrength) { newServices = Out<IList<Service>>("newServices"); updatedServices = Out<IList<Service>>("updatedServices"); signalQuality = Out<int>("signalQuality"); signalStrength = Out<int>("signalStrength"); return R<CardError>(new object[] { cardId, transponder, mode, frequencyOffset }); }
        public CardError StopScanning(Guid cardId) { return R<CardError>(new object[] { cardId }); }
        public IList<SatelliteConfig> GetSatelliteConfigs() { return R<IList<SatelliteConfig>>(new object[] {  }); }
        public IList<LnbType> GetLnbTypes() { return R<IList<LnbType>>(new object[] {  }); }
        public Service GetServiceById(Guid serviceId) { return R<Service>(new object[] { serviceId }); }
        public IList<string> GetServiceProviders(ServiceFilter serviceFilter) { return R<IList<string>>(new object[] { serviceFilter }); }
        public IList<string> GetServiceProvidersForMapping(Guid cardId, bool? mapped) { return R<IList<string>>(new object[] { cardId, mapped }); }
        public IList<Service> GetServicesByFilterProviderAndScanDate(ServiceFilter serviceFilter, string providerName, string serviceName, DateTime? scanDate, bool includeTunings) { return R<IList<Service>>(new object[] { serviceFilter, providerName, serviceName, scanDate, includeTunings }); }
        public IList<DateTime> GetServiceScanDatesByCardType(CardType cardType) { return R<IList<DateTime>>(new object[] { cardType }); }
        public IList<ITransponder> GetServiceTransponders(CardType cardType, ServiceType serviceType) { return R<IList<ITransponder>>(new object[] { cardType, serviceType }); }
        public IList<Service> GetServicesForProvider(string providerName, ServiceFilter serviceFilter) { return R<IList<Service>>(new object[] { providerName, serviceFilter }); }
        public void UnlinkCoreChannels(IList<Guid> linkedCoreChannelIds) { R<object>(new object[] { linkedCoreChannelIds }); }
        public void UpdateServices(List<Service> services) { R<object>(new object[] { services }); }
        public void DeleteServices(List<Guid> serviceIds) { R<object>(new object[] { serviceIds }); }
        public IList<ServiceSummary> GetServicesByCardMappingFilter(CardMappingFilter cardMappingFilter, out int resultCount) { resultCount = Out<int>("resultCount"); return R<IList<ServiceSummary>>(new object[] { cardMappingFilter }); }
        public IList<ServiceChannelLink> SaveServiceChannelLinks(List<ServiceChannelLink> channelLinksToSave, List<ServiceChannelLink> channelLinksToDelete) { return R<IList<ServiceChannelLink>>(new object[] { channelLinksToSave, channelLinksToDelete }); }
        public void SaveCardMappings(Guid targetCardId, CardMappingFilter filter, IList<Guid> serviceIdsToMap, IList<Guid> serviceIdsToUnmap) { R<object>(new object[] { targetCardId, filter, serviceIdsToMap, serviceIdsToUnmap }); }
        public IList<ChannelLinkInfo> GetChannelLinkInfos(Guid coreChannelGroupId, bool visibleOnly) { return R<IList<ChannelLinkInfo>>(new object[] { coreChannelGroupId, visibleOnly }); }
        public void SaveServicesGrabEpg(IList<Guid> serviceIdsToGrab, IList<Guid> serviceIdsNotToGrab, IList<Guid> servicesToIncludeEpg, IList<Guid> servicesNotToIncludeEpg) { R<object>(new object[] { serviceIdsToGrab, serviceIdsNotToGrab, servicesToIncludeEpg, servicesNotToIncludeEpg }); }
        public void MergeServices(IList<Guid> serviceIds) { R<object>(new object[] { serviceIds }); }
        public void UndoMergeService(Guid serviceId) { R<object>(new object[] { serviceId }); }
        public void ClearEpgCache() { R<object>(new object[] {  }); }
        public int GetConfigurationIntValue(String key) { return R<int>(new object[] { key }); }
        public string GetConfigurationStringValue(String key) { return R<string>(new object[] { key }); }
        public bool GetConfigurationBooleanValue(String key) { return R<bool>(new object[] { key }); }
        public void SetConfigurationIntValue(String key, int value) { R<object>(new object[] { key, value }); }
        public void SetConfigurationStringValue(String key, String value) { R<object>(new object[] { key, value }); }
        public void SetConfigurationBooleanValue(String key, bool value) { R<object>(new object[] { key, value }); }
        public String ConvertLocalPathToUnc(string localPath) { return R<String>(new object[] { localPath }); }
    }
}
