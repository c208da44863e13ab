/*
 * Exposes the recorder administration operations to client code as ordinary method calls by
 * implementing IRecorderAdminService and handing each call to the Proxy supplied by
 * ServiceAgentBase<IRecorderAdminService>. Each public method is marked [ServiceAgentMethod], and
 * its body is a single call to the proxy method of the same name with the same arguments,
 * returning the proxy's result unchanged. The class adds no fields, caching, validation or error
 * handling, so argument checks, exceptions and return values all come from the proxy. Its only
 * setup is the service name passed to the base constructor.
 */
using System;
using System.Collections.Generic;

using BelveNo.Recorder.DataContracts;
using BelveNo.Recorder.ServiceContracts;
using BelveNo.Recorder.Entities;
using BelveNo.Recorder.Constants;
using BelveNo.Aspects;
using BelveNo.DataContracts;
using BelveNo.ServiceAgents;

namespace BelveNo.Recorder.ServiceAgents
{
    /// <summary>
    /// The class implements the same interface it forwards to, so code typed against
    /// IRecorderAdminService can use this agent without knowing a proxy sits behind it. Adding a
    /// member to the interface needs a matching forwarding method here, or the class stops
    /// compiling.
    /// </summary>
    public class RecorderAdminServiceAgent : ServiceAgentBase<IRecorderAdminService>, IRecorderAdminService
    {
        /// <summary>
        /// The string "RecorderAdminService" is the only configuration this agent supplies. It goes
        /// to the base constructor unchanged, so editing it changes what the base class is given
        /// for building Proxy.
        /// </summary>
        public RecorderAdminServiceAgent()
            : base("RecorderAdminService")
        {
        }

        [ServiceAgentMethod]
        public Channel[] GetCoreChannelsInGroup(Guid channelGroupId, bool visibleOnly)
        {
            // Proxy is inherited from the base class. Both arguments pass through untouched, and
            // the array comes back exactly as the proxy returns it.
            return Proxy.GetCoreChannelsInGroup(channelGroupId, visibleOnly);
        }

        [ServiceAgentMethod]
        public ChannelGroup[] GetAllCoreChannelGroups(ChannelType channelType, bool visibleOnly)
        {
            return Proxy.GetAllCoreChannelGroups(channelType, visibleOnly);
        }

        [ServiceAgentMethod]
        public Guid EnsureCoreChannel(ChannelType channelType, string displayName, string channelGroupName)
        {
            return Proxy.EnsureCoreChannel(channelType, displayName, channelGroupName);
        }

        [ServiceAgentMethod]
        public int Ping(int requestedApiVersion)
        {
            // The requested version is forwarded and the proxy's integer is returned without any
            // comparison. Any check of the returned value against requestedApiVersion is left to
            // the caller.
            return Proxy.Ping(requestedApiVersion);
        }

        [ServiceAgentMethod]
        public string[] GetMacAddresses()
        {
            return Proxy.GetMacAddresses();
        }

        [ServiceAgentMethod]
        public bool ReconnectToCoreServices(string serverName, int port, out string errorMessage)
        {
            // errorMessage is an out parameter, so the proxy call must assign it before returning
            // normally. The caller's variable ends up holding whatever the proxy wrote, whether
            // the result is true or false.
            return Proxy.ReconnectToCoreServices(serverName, port, out errorMessage);
        }

        [ServiceAgentMethod]
        public bool EnsureConnectedToCoreServices()
        {
            return Proxy.EnsureConnectedToCoreServices();
        }

        [ServiceAgentMethod]
        public IList<Card> GetCards()
        {
            return Proxy.GetCards();
        }

        [ServiceAgentMethod]
        public IList<Card> GetCardsByCardType(CardType cardTypes)
        {
            return Proxy.GetCardsByCardType(cardTypes);
        }

        [ServiceAgentMethod]
        public IList<Card> GetInstalledCards()
        {
            return Proxy.GetInstalledCards();
        }

        [ServiceAgentMethod]
        public IList<Card> GetConfiguredCards(bool includeCardSettings)
        {
            return Proxy.GetConfiguredCards(includeCardSettings);
        }

        [ServiceAgentMethod]
        public void SaveCards(List<Card> cards, bool saveCardSettings)
        {
            // The list and the saveCardSettings flag travel together to the proxy. Nothing here
            // filters, checks for null or removes duplicate cards first.
            Proxy.SaveCards(cards, saveCardSettings);
        }

        [ServiceAgentMethod]
        public void SaveCard(Card card)
        {
            Proxy.SaveCard(card);
        }

        [ServiceAgentMethod]
        public void DeleteCards(List<Guid> cardIds)
        {
            Proxy.DeleteCards(cardIds);
        }

        [ServiceAgentMethod]
        public CardError StartTransponderDump(Guid cardId, Guid serviceId, string dumpFolder, int maximumDurationSeconds, out CardDumpStream cardStream)
        {
            // cardStream is filled by the proxy call. The returned CardError and the out stream
            // reach the caller exactly as the proxy produced them.
            return Proxy.StartTransponderDump(cardId, serviceId, dumpFolder, maximumDurationSeconds, out cardStream);
        }

        [ServiceAgentMethod]
        public CardError StartRecording(Guid cardId, Guid serviceId, string filePath, int maximumDurationSeconds, bool skipDecoding, out CardRecordingStream cardStream)
        {
            return Proxy.StartRecording(cardId, serviceId, filePath, maximumDurationSeconds, skipDecoding, out cardStream);
        }

        [ServiceAgentMethod]
        public CardError StartLiveStream(Guid cardId, Guid serviceId, LiveStreamMode mode, out CardLiveStream cardStream)
        {
            return Proxy.StartLiveStream(cardId, serviceId, mode, out cardStream);
        }

        [ServiceAgentMethod]
        public CardError TuneLiveStream(ref CardLiveStream cardStream, Guid serviceId)
        {
            // cardStream is passed by ref, so the proxy call may replace the caller's
            // CardLiveStream variable with a different object. Callers should read the variable
            // again after this returns rather than rely on a reference taken before the call.
            return Proxy.TuneLiveStream(ref cardStream, serviceId);
        }

        [ServiceAgentMethod]
        public CardError KeepStreamAlive(Guid cardId, Guid cardStreamId)
        {
            // The agent stores neither the card id nor the stream id. The caller must keep both
            // and pass them again for KeepStreamAlive, StopStream and IsStreamActive.
            return Proxy.KeepStreamAlive(cardId, cardStreamId);
        }

        [ServiceAgentMethod]
        public CardError StopStream(Guid cardId, Guid cardStreamId)
        {
            return Proxy.StopStream(cardId, cardStreamId);
        }

        [ServiceAgentMethod]
        public bool IsStreamActive(Guid cardId, Guid cardStreamId)
        {
            return Proxy.IsStreamActive(cardId, cardStreamId);
        }

        [ServiceAgentMethod]
        public IList<CardStream> GetActiveStreams(Guid cardId)
        {
            return Proxy.GetActiveStreams(cardId);
        }

        [ServiceAgentMethod]
        public IList<Satellite> GetSatellites(Guid cardId)
        {
            return Proxy.GetSatellites(cardId);
        }

        [ServiceAgentMethod]
        public void SaveSatellites(Guid cardId, IList<Satellite> satellites)
        {
            Proxy.SaveSatellites(cardId, satellites);
        }

        [ServiceAgentMethod]
        public IList<Region> GetRegions(CardType cardType)
        {
            return Proxy.GetRegions(cardType);
        }

        [ServiceAgentMethod]
        public IList<ITransponder> GetSatelliteTransponders(Satellite satellite)
        {
            return Proxy.GetSatelliteTransponders(satellite);
        }

        [ServiceAgentMethod]
        public IList<ITransponder> GetTransponders(CardType cardType, int regionId)
        {
            return Proxy.GetTransponders(cardType, regionId);
        }

        [ServiceAgentMethod]
        public CardError StartScanning(Guid cardId)
        {
            return Proxy.StartScanning(cardId);
        }

        [ServiceAgentMethod]
        public CardError ScanTransponder(Guid cardId, ITransponder transponder, ScanTransponderMode mode, int frequencyOffset, out IList<Service> newServices, out IList<Service> updatedServices, out int signalQuality, out int signalStrength)
        {
            // All four trailing parameters are out parameters set by the proxy call: two service
            // lists and two signal integers. They come back alongside the CardError exactly as the
            // proxy assigned them.
            return Proxy.ScanTransponder(cardId, transponder, mode, frequencyOffset, out newServices, out updatedServices, out signalQuality, out signalStrength);
        }

        [ServiceAgentMethod]
        public CardError StopScanning(Guid cardId)
        {
            return Proxy.StopScanning(cardId);
        }

        [ServiceAgentMethod]
        public IList<SatelliteConfig> GetSatelliteConfigs()
        {
            return Proxy.GetSatelliteConfigs();
        }

        [ServiceAgentMethod]
        public IList<LnbType> GetLnbTypes()
        {
            return Proxy.GetLnbTypes();
        }

        [ServiceAgentMethod]
        public Service GetServiceById(Guid serviceId)
        {
            return Proxy.GetServiceById(serviceId);
        }

        [ServiceAgentMethod]
        public IList<string> GetServiceProviders(ServiceFilter serviceFilter)
        {
            return Proxy.GetServiceProviders(serviceFilter);
        }

        [ServiceAgentMethod]
        public IList<string> GetServiceProvidersForMapping(Guid cardId, bool? mapped)
        {
            // mapped is a nullable bool passed through as is. A null value reaches the proxy
            // unchanged, and no default is substituted here.
            return Proxy.GetServiceProvidersForMapping(cardId, mapped);
        }

        [ServiceAgentMethod]
        public IList<Service> GetServicesByFilterProviderAndScanDate(ServiceFilter serviceFilter, string providerName, string serviceName, DateTime? scanDate, bool includeTunings)
        {
            // The nullable scanDate and the includeTunings flag are forwarded without
            // interpretation. Any meaning of a null date is decided by the proxy.
            return Proxy.GetServicesByFilterProviderAndScanDate(serviceFilter, providerName, serviceName, scanDate, includeTunings);
        }

        [ServiceAgentMethod]
        public IList<DateTime> GetServiceScanDatesByCardType(CardType cardType)
        {
            return Proxy.GetServiceScanDatesByCardType(cardType);
        }

        [ServiceAgentMethod]
        public IList<ITransponder> GetServiceTransponders(CardType cardType, ServiceType serviceType)
        {
            return Proxy.GetServiceTransponders(cardType, serviceType);
        }

        [ServiceAgentMethod]
        public IList<Service> GetServicesForProvider(string providerName, ServiceFilter serviceFilter)
        {
            return Proxy.GetServicesForProvider(providerName, serviceFilter);
        }

        [ServiceAgentMethod]
        public void UnlinkCoreChannels(IList<Guid> linkedCoreChannelIds)
        {
            Proxy.UnlinkCoreChannels(linkedCoreChannelIds);
        }

        [ServiceAgentMethod]
        public void UpdateServices(List<Service> services)
        {
            Proxy.UpdateServices(services);
        }

        [ServiceAgentMethod]
        public void DeleteServices(List<Guid> serviceIds)
        {
            Proxy.DeleteServices(serviceIds);
        }

        [ServiceAgentMethod]
        public IList<ServiceSummary> GetServicesByCardMappingFilter(CardMappingFilter cardMappingFilter, out int resultCount)
        {
            // resultCount is an out value assigned by the proxy. It is returned separately from
            // the list, so it need not equal the list's Count.
            return Proxy.GetServicesByCardMappingFilter(cardMappingFilter, out resultCount);
        }

        [ServiceAgentMethod]
        public IList<ServiceChannelLink> SaveServiceChannelLinks(List<ServiceChannelLink> channelLinksToSave, List<ServiceChannelLink> channelLinksToDelete)
        {
            // Both lists are forwarded in this order: links to save first, then links to delete.
            // The list the proxy returns is handed back unchanged.
            return Proxy.SaveServiceChannelLinks(channelLinksToSave, channelLinksToDelete);
        }

        [ServiceAgentMethod]
        public void SaveCardMappings(Guid targetCardId, CardMappingFilter filter, IList<Guid> serviceIdsToMap, IList<Guid> serviceIdsToUnmap)
        {
            // serviceIdsToMap and serviceIdsToUnmap have the same type. Swapping them at a call
            // site still compiles, so argument order must be checked by eye.
            Proxy.SaveCardMappings(targetCardId, filter, serviceIdsToMap, serviceIdsToUnmap);
        }

        [ServiceAgentMethod]
        public IList<ChannelLinkInfo> GetChannelLinkInfos(Guid coreChannelGroupId, bool visibleOnly)
        {
            return Proxy.GetChannelLinkInfos(coreChannelGroupId, visibleOnly);
        }

        [ServiceAgentMethod]
        public void SaveServicesGrabEpg(IList<Guid> serviceIdsToGrab, IList<Guid> serviceIdsNotToGrab, IList<Guid> servicesToIncludeEpg, IList<Guid> servicesNotToIncludeEpg)
        {
            // The four id lists share one type and are forwarded strictly by position. A caller
            // that mixes up their order gets no compiler error.
            Proxy.SaveServicesGrabEpg(serviceIdsToGrab, serviceIdsNotToGrab, servicesToIncludeEpg, servicesNotToIncludeEpg);
        }

        [ServiceAgentMethod]
        public void MergeServices(IList<Guid> serviceIds)
        {
            Proxy.MergeServices(serviceIds);
        }

        [ServiceAgentMethod]
        public void UndoMergeService(Guid serviceId)
        {
            Proxy.UndoMergeService(serviceId);
        }

        [ServiceAgentMethod]
        public void ClearEpgCache()
        {
            Proxy.ClearEpgCache();
        }

        [ServiceAgentMethod]
        public int GetConfigurationIntValue(string key)
        {
            // The key is forwarded with no default or lookup here. What happens for an unknown or
            // null key is entirely up to the proxy.
            return Proxy.GetConfigurationIntValue(key);
        }

        [ServiceAgentMethod]
        public string GetConfigurationStringValue(string key)
        {
            return Proxy.GetConfigurationStringValue(key);
        }

        [ServiceAgentMethod]
        public bool GetConfigurationBooleanValue(string key)
        {
            return Proxy.GetConfigurationBooleanValue(key);
        }

        [ServiceAgentMethod]
        public void SetConfigurationIntValue(string key, int value)
        {
            // The setters mirror the getters: key and value pass straight through. Nothing is
            // cached locally, so a later getter call always goes back to the proxy.
            Proxy.SetConfigurationIntValue(key, value);
        }

        [ServiceAgentMethod]
        public void SetConfigurationStringValue(string key, string value)
        {
            Proxy.SetConfigurationStringValue(key, value);
        }

        [ServiceAgentMethod]
        public void SetConfigurationBooleanValue(string key, bool value)
        {
            Proxy.SetConfigurationBooleanValue(key, value);
        }

        [ServiceAgentMethod]
        public string ConvertLocalPathToUnc(string localPath)
        {
            // The path string is forwarded unmodified, and the converted string is returned
            // exactly as the proxy produces it.
            return Proxy.ConvertLocalPathToUnc(localPath);
        }
    }
}
