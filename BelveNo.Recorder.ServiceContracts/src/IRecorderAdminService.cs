/*
 * Declares the WCF operations a client uses to administer a recorder: checking reachability,
 * reaching core channel data, managing cards, starting, keeping alive and stopping streams,
 * scanning transponders, editing services, their links and card mappings, and reading or writing
 * configuration values. Every operation except TuneLiveStream lists both exception types as fault
 * contracts, so callers can catch a typed FaultException for either. Operations whose messages
 * carry abstract tuning, transponder or stream objects declare the concrete classes as known
 * types, because the data contract serializer cannot otherwise put a derived type where its base
 * is declared. A Start call hands back a stream object through an out parameter, while the
 * keep-alive, stop and active checks address a stream by a card Guid and a stream Guid.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using BelveNo.Recorder.DataContracts;
using BelveNo.Recorder.Entities;
using BelveNo.Recorder.Constants;
using BelveNo.DataContracts;

namespace BelveNo.Recorder.ServiceContracts
{
  /// <summary>
  /// The Namespace sets the XML namespace of this contract's messages and metadata, so changing it
  /// breaks clients generated or configured against the current value.
  /// </summary>
  [ServiceContract(Namespace = "http://www.belveno.com")]
  public interface IRecorderAdminService
  {
    /// <summary>
    /// The caller passes the API version it asks for and gets an int back; both travel as plain
    /// integers, so the contract itself makes no version check.
    /// </summary>
    [FaultContract(typeof(ArgusRecorderUnexpectedErrorException))]
    [FaultContract(typeof(ArgusRecorderException))]
    [OperationContract]
    int Ping(int requestedApiVersion);

    [FaultContract(typeof(ArgusRecorderException))]
    [FaultContract(typeof(ArgusRecorderUnexpectedErrorException))]
    [OperationContract]
    String[] GetMacAddresses();

    /// <summary>
    /// The result comes back as a Boolean, and errorMessage travels in the same reply message, so
    /// the caller receives it on a normal return rather than through a fault.
    /// </summary>
    [OperationContract]
    [FaultContract(typeof(ArgusRecorderUnexpectedErrorException))]
    [FaultContract(typeof(ArgusRecorderException))]
    Boolean ReconnectToCoreServices(String serverName, int port, out String errorMessage);

    [OperationContract]
    [FaultContract(typeof(ArgusRecorderException))]
    [FaultContract(typeof(ArgusRecorderUnexpectedErrorException))]
    Boolean EnsureConnectedToCoreServices();

    /// <summary>
    /// visibleOnly filters the result; the same flag appears on GetAllCoreChannelGroups and
    /// GetChannelLinkInfos.
    /// </summary>
    [OperationContract]
    [FaultContract(typeof(ArgusRecorderException))]
    [FaultContract(typeof(ArgusRecorderUnexpectedErrorException))]
    Channel[] GetCoreChannelsInGroup(Guid channelGroupId, bool visibleOnly);

    [OperationContract]
    [FaultContract(typeof(ArgusRecorderException))]
    [FaultContract(typeof(ArgusRecorderUnexpectedErrorException))]
    ChannelGroup[] GetAllCoreChannelGroups(ChannelType channelType, bool visibleOnly);

    [OperationContract]
    [FaultContract(typeof(ArgusRecorderException))]
    [FaultContract(typeof(ArgusRecorderUnexpectedErrorException))]
    Guid EnsureCoreChannel(ChannelType channelType, String displayName, String channelGroupName);

    [OperationContract]
    [FaultContract(typeof(ArgusRecorderException))]
    [FaultContract(typeof(ArgusRecorderUnexpectedErrorException))]
    IList<Card> GetCards();

    [OperationContract]
    [FaultContract(typeof(ArgusRecorderException))]
    [FaultContract(typeof(ArgusRecorderUnexpectedErrorException))]
    IList<Card> GetCardsByCardType(CardType cardTypes);

    [OperationContract]
    [FaultContract(typeof(ArgusRecorderException))]
    [FaultContract(typeof(ArgusRecorderUnexpectedErrorException))]
    IList<Card> GetInstalledCards();

    [OperationContract]
    [FaultContract(typeof(ArgusRecorderException))]
    [FaultContract(typeof(ArgusRecorderUnexpectedErrorException))]
    IList<Card> GetConfiguredCards(bool includeCardSettings);

    /// <summary>
    /// saveCardSettings mirrors includeCardSettings on GetConfiguredCards by name, and the caller
    /// must set it to say whether card settings are part of the save.
    /// </summary>
    [OperationContract]
    [FaultContract(typeof(ArgusRecorderException))]
    [FaultContract(typeof(ArgusRecorderUnexpectedErrorException))]
    void SaveCards(List<Card> cards, bool saveCardSettings);

    [OperationContract]
    [FaultContract(typeof(ArgusRecorderException))]
    [FaultContract(typeof(ArgusRecorderUnexpectedErrorException))]
    void SaveCard(Card card);

    [OperationContract]
    [FaultContract(typeof(ArgusRecorderException))]
    [FaultContract(typeof(ArgusRecorderUnexpectedErrorException))]
    void DeleteCards(List<Guid> cardIds);

    /// <summary>
    /// The four known types name the concrete tuning classes that may appear in this operation's
    /// messages. A new tuning subclass has to be added here and on every other stream operation, or
    /// messages that hold it will fail to serialize.
    /// </summary>
    [OperationContract]
    [FaultContract(typeof(ArgusRecorderException))]
    [FaultContract(typeof(ArgusRecorderUnexpectedErrorException))]
    [ServiceKnownType(typeof(DvbSTuning))]
    [ServiceKnownType(typeof(DvbCTuning))]
    [ServiceKnownType(typeof(DvbTTuning))]
    [ServiceKnownType(typeof(AtscTuning))]
    CardError StartTransponderDump(Guid cardId, Guid serviceId, String dumpFolder, int maximumDurationSeconds, out CardDumpStream cardStream);

    /// <summary>
    /// Besides the CardError, the new stream comes back through an out parameter.
    /// maximumDurationSeconds is an int count of seconds, and skipDecoding is passed as given.
    /// </summary>
    [OperationContract]
    [FaultContract(typeof(ArgusRecorderException))]
    [FaultContract(typeof(ArgusRecorderUnexpectedErrorException))]
    [ServiceKnownType(typeof(DvbSTuning))]
    [ServiceKnownType(typeof(DvbCTuning))]
    [ServiceKnownType(typeof(DvbTTuning))]
    [ServiceKnownType(typeof(AtscTuning))]
    CardError StartRecording(Guid cardId, Guid serviceId, String filePath, int maximumDurationSeconds, bool skipDecoding, out CardRecordingStream cardStream);

    [OperationContract]
    [FaultContract(typeof(ArgusRecorderException))]
    [FaultContract(typeof(ArgusRecorderUnexpectedErrorException))]
    [ServiceKnownType(typeof(DvbSTuning))]
    [ServiceKnownType(typeof(DvbCTuning))]
    [ServiceKnownType(typeof(DvbTTuning))]
    [ServiceKnownType(typeof(AtscTuning))]
    CardError StartLiveStream(Guid cardId, Guid serviceId, LiveStreamMode mode, out CardLiveStream cardStream);

    /// <summary>
    /// cardStream is a ref parameter, so WCF sends it in the request and assigns the reply's
    /// deserialized copy back to the caller's variable rather than updating the original object in
    /// place. No fault contract is declared, so no typed fault detail is part of this operation.
    /// </summary>
    [OperationContract]
    [ServiceKnownType(typeof(DvbSTuning))]
    [ServiceKnownType(typeof(DvbCTuning))]
    [ServiceKnownType(typeof(DvbTTuning))]
    [ServiceKnownType(typeof(AtscTuning))]
    CardError TuneLiveStream(ref CardLiveStream cardStream, Guid serviceId);

    /// <summary>
    /// Addresses the stream only by card and stream Guid, so the caller must keep both values from
    /// the stream object returned by a Start call.
    /// </summary>
    [OperationContract]
    [FaultContract(typeof(ArgusRecorderException))]
    [FaultContract(typeof(ArgusRecorderUnexpectedErrorException))]
    CardError KeepStreamAlive(Guid cardId, Guid cardStreamId);

    [OperationContract]
    [FaultContract(typeof(ArgusRecorderException))]
    [FaultContract(typeof(ArgusRecorderUnexpectedErrorException))]
    CardError StopStream(Guid cardId, Guid cardStreamId);

    [OperationContract]
    [FaultContract(typeof(ArgusRecorderException))]
    [FaultContract(typeof(ArgusRecorderUnexpectedErrorException))]
    bool IsStreamActive(Guid cardId, Guid cardStreamId);

    /// <summary>
    /// Streams return through their CardStream base type, so all four stream classes and all four
    /// tuning classes are declared here. Leaving one out makes any reply that contains it fail to
    /// serialize.
    /// </summary>
    [OperationContract]
    [FaultContract(typeof(ArgusRecorderException))]
    [FaultContract(typeof(ArgusRecorderUnexpectedErrorException))]
    [ServiceKnownType(typeof(CardRecordingStream))]
    [ServiceKnownType(typeof(CardLiveStream))]
    [ServiceKnownType(typeof(CardEpgStream))]
    [ServiceKnownType(typeof(CardDumpStream))]
    [ServiceKnownType(typeof(DvbSTuning))]
    [ServiceKnownType(typeof(DvbCTuning))]
    [ServiceKnownType(typeof(DvbTTuning))]
    [ServiceKnownType(typeof(AtscTuning))]
    IList<CardStream> GetActiveStreams(Guid cardId);

    [OperationContract]
    [FaultContract(typeof(ArgusRecorderException))]
    [FaultContract(typeof(ArgusRecorderUnexpectedErrorException))]
    IList<Satellite> GetSatellites(Guid cardId);

    /// <summary>
    /// Takes satellites for one card as an IList, matching the per-card GetSatellites above.
    /// </summary>
    [OperationContract]
    [FaultContract(typeof(ArgusRecorderException))]
    [FaultContract(typeof(ArgusRecorderUnexpectedErrorException))]
    void SaveSatellites(Guid cardId, IList<Satellite> satellites);

    [OperationContract]
    [FaultContract(typeof(ArgusRecorderException))]
    [FaultContract(typeof(ArgusRecorderUnexpectedErrorException))]
    IList<Region> GetRegions(CardType cardType);

    /// <summary>
    /// Only DvbSTransponder is declared as a known type, so this operation can return only that
    /// concrete ITransponder class.
    /// </summary>
    [OperationContract]
    [FaultContract(typeof(ArgusRecorderException))]
    [FaultContract(typeof(ArgusRecorderUnexpectedErrorException))]
    [ServiceKnownType(typeof(DvbSTransponder))]
    IList<ITransponder> GetSatelliteTransponders(Satellite satellite);

    /// <summary>
    /// Declares the DvbC, DvbT and Atsc transponder classes but not DvbS, so a reply holding a
    /// DvbSTransponder would not serialize here.
    /// </summary>
    [OperationContract]
    [FaultContract(typeof(ArgusRecorderException))]
    [FaultContract(typeof(ArgusRecorderUnexpectedErrorException))]
    [ServiceKnownType(typeof(DvbCTransponder))]
    [ServiceKnownType(typeof(DvbTTransponder))]
    [ServiceKnownType(typeof(AtscTransponder))]
    IList<ITransponder> GetTransponders(CardType cardType, int regionId);

    [OperationContract]
    [FaultContract(typeof(ArgusRecorderException))]
    [FaultContract(typeof(ArgusRecorderUnexpectedErrorException))]
    CardError StartScanning(Guid cardId);

    /// <summary>
    /// transponder is sent through its ITransponder interface, so all four transponder classes are
    /// declared. Besides the CardError, four values come back as out parameters: new services,
    /// updated services, and two ints for signal quality and strength. frequencyOffset is an int
    /// passed as given, and the contract does not fix its unit.
    /// </summary>
    [OperationContract]
    [FaultContract(typeof(ArgusRecorderException))]
    [FaultContract(typeof(ArgusRecorderUnexpectedErrorException))]
    [ServiceKnownType(typeof(DvbSTransponder))]
    [ServiceKnownType(typeof(DvbCTransponder))]
    [ServiceKnownType(typeof(DvbTTransponder))]
    [ServiceKnownType(typeof(AtscTransponder))]
    CardError ScanTransponder(Guid cardId, ITransponder transponder, ScanTransponderMode mode, int frequencyOffset, out IList<Service> newServices, out IList<Service> updatedServices, out int signalQuality, out int signalStrength);

    [OperationContract]
    [FaultContract(typeof(ArgusRecorderException))]
    [FaultContract(typeof(ArgusRecorderUnexpectedErrorException))]
    CardError StopScanning(Guid cardId);

    [OperationContract]
    [FaultContract(typeof(ArgusRecorderException))]
    [FaultContract(typeof(ArgusRecorderUnexpectedErrorException))]
    IList<SatelliteConfig> GetSatelliteConfigs();

    [OperationContract]
    [FaultContract(typeof(ArgusRecorderException))]
    [FaultContract(typeof(ArgusRecorderUnexpectedErrorException))]
    IList<LnbType> GetLnbTypes();

    [OperationContract]
    [FaultContract(typeof(ArgusRecorderException))]
    [FaultContract(typeof(ArgusRecorderUnexpectedErrorException))]
    Service GetServiceById(Guid serviceId);

    [OperationContract]
    [FaultContract(typeof(ArgusRecorderException))]
    [FaultContract(typeof(ArgusRecorderUnexpectedErrorException))]
    IList<string> GetServiceProviders(ServiceFilter serviceFilter);

    /// <summary>
    /// mapped is a nullable bool, giving the caller three states to pass: true, false or null.
    /// </summary>
    [OperationContract]
    [FaultContract(typeof(ArgusRecorderException))]
    [FaultContract(typeof(ArgusRecorderUnexpectedErrorException))]
    IList<string> GetServiceProvidersForMapping(Guid cardId, bool? mapped);

    /// <summary>
    /// scanDate is nullable, and includeTunings selects whether tunings come with each returned
    /// service.
    /// </summary>
    [OperationContract]
    [FaultContract(typeof(ArgusRecorderException))]
    [FaultContract(typeof(ArgusRecorderUnexpectedErrorException))]
    IList<Service> GetServicesByFilterProviderAndScanDate(ServiceFilter serviceFilter, string providerName, string serviceName, DateTime? scanDate, bool includeTunings);

    [OperationContract]
    [FaultContract(typeof(ArgusRecorderException))]
    [FaultContract(typeof(ArgusRecorderUnexpectedErrorException))]
    IList<DateTime> GetServiceScanDatesByCardType(CardType cardType);

    /// <summary>
    /// Declares all four transponder classes, since the result can hold any of them behind
    /// ITransponder.
    /// </summary>
    [OperationContract]
    [FaultContract(typeof(ArgusRecorderException))]
    [FaultContract(typeof(ArgusRecorderUnexpectedErrorException))]
    [ServiceKnownType(typeof(DvbSTransponder))]
    [ServiceKnownType(typeof(DvbCTransponder))]
    [ServiceKnownType(typeof(DvbTTransponder))]
    [ServiceKnownType(typeof(AtscTransponder))]
    IList<ITransponder> GetServiceTransponders(CardType cardType, ServiceType serviceType);

    [OperationContract]
    [FaultContract(typeof(ArgusRecorderException))]
    [FaultContract(typeof(ArgusRecorderUnexpectedErrorException))]
    IList<Service> GetServicesForProvider(string providerName, ServiceFilter serviceFilter);

    [OperationContract]
    [FaultContract(typeof(ArgusRecorderException))]
    [FaultContract(typeof(ArgusRecorderUnexpectedErrorException))]
    void UnlinkCoreChannels(IList<Guid> linkedCoreChannelIds);

    [OperationContract]
    [FaultContract(typeof(ArgusRecorderException))]
    [FaultContract(typeof(ArgusRecorderUnexpectedErrorException))]
    void UpdateServices(List<Service> services);

    [OperationContract]
    [FaultContract(typeof(ArgusRecorderException))]
    [FaultContract(typeof(ArgusRecorderUnexpectedErrorException))]
    void DeleteServices(List<Guid> serviceIds);

    /// <summary>
    /// resultCount comes back through an out parameter as a separate value from the returned list's
    /// Count.
    /// </summary>
    [OperationContract]
    [FaultContract(typeof(ArgusRecorderException))]
    [FaultContract(typeof(ArgusRecorderUnexpectedErrorException))]
    IList<ServiceSummary> GetServicesByCardMappingFilter(CardMappingFilter cardMappingFilter, out int resultCount);

    /// <summary>
    /// Takes links to save and links to delete in separate lists and returns a list of links.
    /// </summary>
    [OperationContract]
    [FaultContract(typeof(ArgusRecorderException))]
    [FaultContract(typeof(ArgusRecorderUnexpectedErrorException))]
    IList<ServiceChannelLink> SaveServiceChannelLinks(List<ServiceChannelLink> channelLinksToSave, List<ServiceChannelLink> channelLinksToDelete);

    /// <summary>
    /// The mapping change is given as two separate Guid lists, one to map and one to unmap,
    /// together with a filter and the target card.
    /// </summary>
    [OperationContract]
    [FaultContract(typeof(ArgusRecorderException))]
    [FaultContract(typeof(ArgusRecorderUnexpectedErrorException))]
    void SaveCardMappings(Guid targetCardId, CardMappingFilter filter, IList<Guid> serviceIdsToMap, IList<Guid> serviceIdsToUnmap);

    [OperationContract]
    [FaultContract(typeof(ArgusRecorderException))]
    [FaultContract(typeof(ArgusRecorderUnexpectedErrorException))]
    IList<ChannelLinkInfo> GetChannelLinkInfos(Guid coreChannelGroupId, bool visibleOnly);

    /// <summary>
    /// Takes four Guid lists, two for grabbing EPG and two for including EPG, each split into
    /// services to set and services to clear.
    /// </summary>
    [OperationContract]
    [FaultContract(typeof(ArgusRecorderException))]
    [FaultContract(typeof(ArgusRecorderUnexpectedErrorException))]
    void SaveServicesGrabEpg(IList<Guid> serviceIdsToGrab, IList<Guid> serviceIdsNotToGrab, IList<Guid> servicesToIncludeEpg, IList<Guid> servicesNotToIncludeEpg);

    [OperationContract]
    [FaultContract(typeof(ArgusRecorderException))]
    [FaultContract(typeof(ArgusRecorderUnexpectedErrorException))]
    void MergeServices(IList<Guid> serviceIds);

    /// <summary>
    /// Takes a single service Guid, whereas MergeServices takes a list of them.
    /// </summary>
    [OperationContract]
    [FaultContract(typeof(ArgusRecorderException))]
    [FaultContract(typeof(ArgusRecorderUnexpectedErrorException))]
    void UndoMergeService(Guid serviceId);

    /// <summary>
    /// Takes no arguments and returns nothing, but the operation is not one-way, so the caller
    /// waits for the reply and learns of a failure only through one of the two declared faults.
    /// </summary>
    [OperationContract]
    [FaultContract(typeof(ArgusRecorderException))]
    [FaultContract(typeof(ArgusRecorderUnexpectedErrorException))]
    void ClearEpgCache();

    /// <summary>
    /// Gets a configuration value.
    /// </summary>
    /// <param name="key">Configuration key</param>
    /// <returns>Configuration value</returns>
    [OperationContract]
    [FaultContract(typeof(ArgusRecorderException))]
    [FaultContract(typeof(ArgusRecorderUnexpectedErrorException))]
    int GetConfigurationIntValue(String key);

    /// <summary>
    /// Gets a configuration value.
    /// </summary>
    /// <param name="key">Configuration key</param>
    /// <returns>Configuration value</returns>
    [OperationContract]
    [FaultContract(typeof(ArgusRecorderException))]
    [FaultContract(typeof(ArgusRecorderUnexpectedErrorException))]
    string GetConfigurationStringValue(String key);

    /// <summary>
    /// Gets a configuration value.
    /// </summary>
    /// <param name="key">Configuration key</param>
    /// <returns>Configuration value</returns>
    [OperationContract]
    [FaultContract(typeof(ArgusRecorderException))]
    [FaultContract(typeof(ArgusRecorderUnexpectedErrorException))]
    bool GetConfigurationBooleanValue(String key);

    /// <summary>
    /// Sets a configuration value.
    /// </summary>
    /// <param name="key">Configuration key</param>
    /// <param name="value">Configuration value</param>
    [OperationContract]
    [FaultContract(typeof(ArgusRecorderException))]
    [FaultContract(typeof(ArgusRecorderUnexpectedErrorException))]
    void SetConfigurationIntValue(String key, int value);

    /// <summary>
    /// Sets a configuration value.
    /// </summary>
    /// <param name="key">Configuration key</param>
    /// <param name="value">Configuration value</param>
    [OperationContract]
    [FaultContract(typeof(ArgusRecorderException))]
    [FaultContract(typeof(ArgusRecorderUnexpectedErrorException))]
    void SetConfigurationStringValue(String key, String value);

    /// <summary>
    /// Sets a configuration value.
    /// </summary>
    /// <param name="key">Configuration key</param>
    /// <param name="value">Configuration value</param>
    [OperationContract]
    [FaultContract(typeof(ArgusRecorderException))]
    [FaultContract(typeof(ArgusRecorderUnexpectedErrorException))]
    void SetConfigurationBooleanValue(String key, bool value);

    /// <summary>
    /// Converts a local path to an UNC path.
    /// </summary>
    /// <param name="localPath">Local path to convert.</param>
    /// <returns>Converted UNC path.</returns>
    [OperationContract]
    [FaultContract(typeof(ArgusRecorderException))]
    [FaultContract(typeof(ArgusRecorderUnexpectedErrorException))]
    String ConvertLocalPathToUnc(string localPath);
  }
}
