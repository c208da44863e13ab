/*
 * Exposes the recorder's administrative entry points as one static facade, split into card,
 * service, tuning and configuration groups. Most methods create a new operation object and return
 * what its Execute call returns. Stream control and EPG lookups resolve the card controller
 * through IoC on every call, and the core channel methods call SchedulerService and return its
 * Result. The class holds no fields, so nothing passes between calls through the facade itself. A
 * stream started by a Start method is later addressed by its card id and stream id, which
 * KeepStreamAlive, StopStream and IsStreamActive take directly or read from a CardStream.
 */
namespace BelveNo.Recorder.Business
{
  using System;
  using System.Collections.Generic;
  using BelveNo.DataContracts;
  using BelveNo.Recorder.Business.Cards;
  using BelveNo.Recorder.Business.Common;
  using BelveNo.Recorder.Business.RecorderService;
  using BelveNo.Recorder.Business.Services;
  using BelveNo.Recorder.Business.Tuning;
  using BelveNo.Recorder.DataContracts;
  using BelveNo.Recorder.Business.Configuration;
  using BelveNo.Recorder.Business.Components;
  using BelveNo.ServiceProxy.Proxies;
  using BelveNo.Recorder.InternalContracts;

  /// <summary>
  /// Stateless static class, so every public method can be called without setup, and repeated calls
  /// do not share operation instances.
  /// </summary>
  public static class RecorderAdminFacade
  {
    /// <summary>
    /// Compares the caller's API version with the fixed version 8 and returns only -1, 0 or 1, so
    /// the caller can tell whether it is older, matching or newer. For example, 7 gives -1, 8 gives
    /// 0 and 12 gives 1.
    /// </summary>
    public static int Ping(int requestedApiVersion)
    {
      // Lower versions are checked first; because the two branches cannot both hold, their order
      // does not change the result.
      if (requestedApiVersion < 8)
      {
        return -1;
      }
      else if (requestedApiVersion > 8)
      {
        return 1;
      }
      return 0;
    }

    public static string[] GetMacAddresses()
    {
      // Passes straight through to Common.PowerManagement and returns its array unchanged.
      return Common.PowerManagement.GetMacAddresses();
    }

    /// <summary>
    /// Reports failure through both the returned bool and errorMessage, which the operation fills
    /// as an out parameter.
    /// </summary>
    public static bool ReconnectToCoreServices(string serverName, int port, out string errorMessage)
    {
      ReconnectToCoreServicesOperation op = new ReconnectToCoreServicesOperation();
      return op.Execute(serverName, port, out errorMessage);
    }

    /// <summary>
    /// This overload passes false to the operation, while the overload below lets the caller choose
    /// the logFailure value.
    /// </summary>
    public static bool EnsureConnectedToCoreServices()
    {
      var op = new EnsureConnectedToCoreServicesOperation();
      return op.Execute(false);
    }

    public static bool EnsureConnectedToCoreServices(bool logFailure)
    {
      var op = new EnsureConnectedToCoreServicesOperation();
      return op.Execute(logFailure);
    }

    public static List<Channel> GetCoreChannelsInGroup(Guid channelGroupId, bool visibleOnly)
    {
      // Returns the Result of the scheduler call, so callers get a plain list instead of the
      // object SchedulerService returns.
      return SchedulerService.GetChannelsInGroup(channelGroupId, visibleOnly).Result;
    }

    public static List<ChannelGroup> GetAllCoreChannelGroups(ChannelType channelType, bool visibleOnly)
    {
      return SchedulerService.GetAllChannelGroups(channelType, visibleOnly).Result;
    }

    /// <summary>
    /// Returns the Guid produced by the scheduler for the given type, display name and group name.
    /// </summary>
    public static Guid EnsureCoreChannel(ChannelType channelType, string displayName, string channelGroupName)
    {
      return SchedulerService.EnsureChannel(channelType, displayName, channelGroupName).Result;
    }

    #region Card methods

    /// <summary>
    /// GetCards and GetInstalledCards use the same GetCardsOperation and differ only in the flag:
    /// true here, false there.
    /// </summary>
    public static IList<Card> GetCards()
    {
      bool includeCardSettings = true;
      var op = new Cards.GetCardsOperation();
      return op.Execute(includeCardSettings);
    }

    public static IList<Card> GetCardsByCardType(CardType cardTypes)
    {
      var op = new Cards.GetCardsByCardTypeOperation();
      // Passes true as the first argument, the same literal GetCards passes as
      // includeCardSettings, and forwards the card type unchanged.
      return op.Execute(true, cardTypes);
    }

    public static IList<Card> GetInstalledCards()
    {
      var op = new Cards.GetCardsOperation();
      return op.Execute(false);
    }

    public static IList<Card> GetConfiguredCards(bool includeCardSettings)
    {
      var op = new Cards.GetConfiguredCardsOperation();
      return op.Execute(includeCardSettings);
    }

    public static IList<Card> GetCardsForService(Guid serviceId, bool enabledOnly)
    {
      var op = new Cards.GetCardsForServiceOperation();
      return op.Execute(serviceId, enabledOnly);
    }

    public static Card GetCardById(Guid cardId)
    {
      var op = new Cards.GetCardByIdOperation();
      return op.Execute(cardId);
    }

    /// <summary>
    /// Internal variant that uses a separate operation and passes true for both of its arguments.
    /// </summary>
    internal static IList<Card> InternalGetConfiguredCards()
    {
      var op = new Cards.InternalGetConfiguredCardsOperation();
      return op.Execute(true, true);
    }

    internal static void InternalSaveCards(IList<Card> cards, bool saveCardSettings)
    {
      var op = new Cards.SaveCardsOperation();
      op.Execute(cards, saveCardSettings);
    }

    /// <summary>
    /// Public entry that forwards to InternalSaveCards, so public and internal callers run the same
    /// SaveCardsOperation.
    /// </summary>
    public static void SaveCards(IList<Card> cards, bool saveCardSettings)
    {
      InternalSaveCards(cards, saveCardSettings);
    }

    public static void DeleteCards(IList<Guid> cardIds)
    {
      var op = new Cards.DeleteCardsOperation();
      op.Execute(cardIds);
    }

    public static void SaveCard(Card card)
    {
      var op = new Cards.SaveCardOperation();
      op.Execute(card);
    }

    /// <summary>
    /// Returns a CardError and hands back the started stream through cardStream; both come straight
    /// from the operation.
    /// </summary>
    public static CardError StartTransponderDump(System.Guid cardId, Guid serviceId, string dumpFolder, int maximumDurationSeconds, out CardDumpStream cardStream)
    {
      var op = new Cards.StartTransponderDumpOperation();
      return op.Execute(cardId, serviceId, dumpFolder, maximumDurationSeconds, out cardStream);
    }

    /// <summary>
    /// Same pattern as the transponder dump, with an added skipDecoding flag passed through
    /// unchanged.
    /// </summary>
    public static CardError StartRecording(System.Guid cardId, Guid serviceId, string filePath, int maximumDurationSeconds, bool skipDecoding, out CardRecordingStream cardStream)
    {
      var op = new Cards.StartRecordingOperation();
      return op.Execute(cardId, serviceId, filePath, maximumDurationSeconds, skipDecoding, out cardStream);
    }

    public static CardError StartLiveStream(System.Guid cardId, Guid serviceId, LiveStreamMode mode, out CardLiveStream cardStream)
    {
      var op = new Cards.StartLiveStreamOperation();
      return op.Execute(cardId, serviceId, mode, out cardStream);
    }

    /// <summary>
    /// Takes the stream by ref, so the operation can replace the caller's CardLiveStream reference
    /// and not only change its contents.
    /// </summary>
    public static CardError TuneLiveStream(ref CardLiveStream cardStream, Guid serviceId)
    {
      var op = new Cards.TuneLiveStreamOperation();
      return op.Execute(ref cardStream, serviceId);
    }

    /// <summary>
    /// Internal overload that reads CardId and CardStreamId from the stream object; a null
    /// cardStream throws NullReferenceException here, before the controller is reached.
    /// </summary>
    internal static CardError KeepStreamAlive(CardStream cardStream)
    {
      return KeepStreamAlive(cardStream.CardId, cardStream.CardStreamId);
    }

    public static CardError KeepStreamAlive(Guid cardId, Guid cardStreamId)
    {
      // Resolves ICardController from IoC on each call and does not cache it in the class.
      var cards = IoC.Get<ICardController>();
      return cards.KeepStreamAlive(cardId, cardStreamId);
    }

    /// <summary>
    /// Convenience overload that unpacks the two ids, as the internal KeepStreamAlive overload
    /// does.
    /// </summary>
    public static CardError StopStream(CardStream cardStream)
    {
      return StopStream(cardStream.CardId, cardStream.CardStreamId);
    }

    public static CardError StopStream(Guid cardId, Guid cardStreamId)
    {
      var cards = IoC.Get<ICardController>();
      return cards.StopStream(cardId, cardStreamId);
    }

    public static bool IsStreamActive(Guid cardId, Guid cardStreamId)
    {
      var cards = IoC.Get<ICardController>();
      return cards.IsStreamActive(cardId, cardStreamId);
    }

    /// <summary>
    /// Returns the controller's list for one card; these methods add no filtering of their own.
    /// </summary>
    public static IList<CardStream> GetActiveStreams(Guid cardId)
    {
      var cards = IoC.Get<ICardController>();
      return cards.GetActiveStreams(cardId);
    }

    public static void CouldNotGrabEpgOnService(Guid cardId, Guid serviceId)
    {
      var cards = IoC.Get<ICardController>();
      cards.CouldNotGrabEpgOnService(cardId, serviceId);
    }

    /// <summary>
    /// Fills both satellite and settings through out parameters alongside the returned Service, all
    /// from the controller.
    /// </summary>
    public static Service GetNextServiceToGrabEpg(Guid cardId, out Satellite satellite, out EpgSettings settings)
    {
      var cards = IoC.Get<ICardController>();
      return cards.GetNextServiceToGrabEpg(cardId, out satellite, out settings);
    }

    public static EpgSettings GetEpgSettings()
    {
      var cards = IoC.Get<ICardController>();
      return cards.GetEpgSettings();
    }

    /// <summary>
    /// Heartbeat and OnEpgGrabbed use operation objects, not the controller resolved by the
    /// neighbouring methods.
    /// </summary>
    public static void Heartbeat(Guid cardId)
    {
      var op = new Cards.HeartbeatOperation();
      op.Execute(cardId);
    }

    public static void OnEpgGrabbed(Guid cardId, List<EpgChannel> epgChannels)
    {
      var op = new Cards.OnEpgGrabbedOperation();
      op.Execute(cardId, epgChannels);
    }

    #endregion

    #region Service methods

    public static Service GetServiceById(Guid serviceId)
    {
      var op = new GetServiceByIdOperation();
      return op.Execute(serviceId);
    }

    /// <summary>
    /// Internal lookup keyed by a channel id rather than a service id.
    /// </summary>
    internal static Service GetLinkedService(Guid channelId)
    {
      var op = new GetLinkedServiceOperation();
      return op.Execute(channelId);
    }

    public static IList<Service> GetServicesByDisplayName(ServiceType serviceType, string displayName, bool includeTunings)
    {
      var op = new GetServicesByDisplayNameOperation();
      return op.Execute(serviceType, displayName, includeTunings);
    }

    public static IList<string> GetServiceProviders(ServiceFilter serviceFilter)
    {
      var op = new GetServiceProvidersOperation();
      return op.Execute(serviceFilter);
    }

    /// <summary>
    /// The nullable mapped flag is passed through as is, so null reaches the operation as a value
    /// distinct from true and false.
    /// </summary>
    public static IList<string> GetServiceProvidersForMapping(Guid cardId, bool? mapped)
    {
      var op = new GetServiceProvidersForMappingOperation();
      return op.Execute(cardId, mapped);
    }

    /// <summary>
    /// scanDate is nullable and forwarded unchanged together with the provider and service name
    /// filters.
    /// </summary>
    public static IList<Service> GetServicesByFilterProviderAndScanDate(ServiceFilter serviceFilter, string providerName, string serviceName, DateTime? scanDate, bool includeTunings)
    {
      var op = new GetServicesByFilterProviderAndScanDateOperation();
      return op.Execute(serviceFilter, providerName, serviceName, scanDate, includeTunings);
    }

    public static IList<DateTime> GetServiceScanDatesByCardType(CardType cardType)
    {
      var op = new GetServiceScanDatesByCardTypeOperation();
      return op.Execute(cardType);
    }

    public static void UnlinkCoreChannels(IList<Guid> linkedCoreChannelIds)
    {
      var op = new UnlinkChannelsByChannelIdOperation();
      op.Execute(linkedCoreChannelIds);
    }

    public static void UpdateServices(IList<Service> services)
    {
      var op = new UpdateServicesOperation();
      op.Execute(services);
    }

    public static void DeleteServices(List<Guid> serviceIds)
    {
      var op = new DeleteServicesOperation();
      op.Execute(serviceIds);
    }

    /// <summary>
    /// Besides the returned summaries, reports resultCount through an out parameter filled by the
    /// operation.
    /// </summary>
    public static IList<ServiceSummary> GetServicesByCardMappingFilter(CardMappingFilter cardMappingFilter, out int resultCount)
    {
      var op = new GetServicesByCardMappingFilterOperation();
      return op.Execute(cardMappingFilter, out resultCount);
    }

    /// <summary>
    /// Takes the links to save and the links to delete in one call and returns the list the
    /// operation produces.
    /// </summary>
    public static IList<ServiceChannelLink> SaveServiceChannelLinks(IList<ServiceChannelLink> channelLinksToSave, IList<ServiceChannelLink> channelLinksToDelete)
    {
      var op = new SaveServiceChannelLinksOperation();
      return op.Execute(channelLinksToSave, channelLinksToDelete);
    }

    /// <summary>
    /// Sends the map and unmap id lists, the target card and the filter to a single operation call.
    /// </summary>
    public static void SaveCardMappings(Guid targetCardId, CardMappingFilter filter, IList<Guid> serviceIdsToMap, IList<Guid> serviceIdsToUnmap)
    {
      var op = new SaveCardMappingsOperation();
      op.Execute(targetCardId, filter, serviceIdsToMap, serviceIdsToUnmap);
    }

    /// <summary>
    /// Internal import that splits results into newServices and updatedServices, both set by the
    /// operation.
    /// </summary>
    internal static void ImportScannedServices(Guid cardId, IList<Service> services, out IList<Service> newServices, out IList<Service> updatedServices)
    {
      var op = new ImportScannedServicesOperation();
      op.Execute(cardId, services, out newServices, out updatedServices);
    }

    public static List<Service> GetServicesToGrabByCardType(CardType cardType)
    {
      var op = new GetServicesToGrabByCardTypeOperation();
      return op.Execute(cardType);
    }

    /// <summary>
    /// The public method name ends in Operation, but it simply wraps
    /// IsServiceAvailableOnCardOperation and returns its bool.
    /// </summary>
    public static bool IsServiceAvailableOnCardOperation(Guid cardId, Guid serviceId)
    {
      var op = new IsServiceAvailableOnCardOperation();
      return op.Execute(cardId, serviceId);
    }

    /// <summary>
    /// Returns a nullable Guid built from the three numeric ids and the card type, so callers need
    /// to check HasValue before using it.
    /// </summary>
    public static Guid? GetLinkedChannelForEpgImport(CardType cardType, int networkId, int transportStreamId, int serviceId)
    {
      var op = new GetLinkedChannelForEpgImportOperation();
      return op.Execute(cardType, networkId, transportStreamId, serviceId);
    }

    public static IList<ChannelLinkInfo> GetChannelLinkInfos(Guid coreChannelGroupId, bool visibleOnly)
    {
      var op = new GetChannelLinkInfosOperation();
      return op.Execute(coreChannelGroupId, visibleOnly);
    }

    /// <summary>
    /// All four id lists go to one operation call, which pairs the grab choices with the
    /// include-EPG choices.
    /// </summary>
    public static void SaveServicesGrabEpg(IList<Guid> serviceIdsToGrab, IList<Guid> serviceIdsNotToGrab, IList<Guid> servicesToIncludeEpg, IList<Guid> servicesNotToIncludeEpg)
    {
      var op = new SaveServicesGrabEpgOperation();
      op.Execute(serviceIdsToGrab, serviceIdsNotToGrab, servicesToIncludeEpg, servicesNotToIncludeEpg);
    }

    public static void MergeServices(IList<Guid> services)
    {
      var op = new MergeServicesOperation();
      op.Execute(services);
    }

    public static void UndoMergeService(Guid serviceId)
    {
      var op = new UndoMergeServiceOperation();
      op.Execute(serviceId);
    }

    public static void ClearEpgCache()
    {
      var op = new ClearEpgCacheOperation();
      op.Execute();
    }

    /// <summary>
    /// Internal check keyed by an md5 string and a time; the operation alone decides the returned
    /// bool.
    /// </summary>
    internal static bool CheckEpgImportRequired(string md5, DateTime epgTime)
    {
      var op = new CheckEpgImportRequiredOperation();
      return op.Execute(md5, epgTime);
    }

    internal static void DeleteEpgChecksum(string md5)
    {
      var op = new DeleteEpgChecksumOperation();
      op.Execute(md5);
    }

    /// <summary>
    /// Takes no arguments; whatever counts as old is decided inside the operation.
    /// </summary>
    internal static void DeleteOldEpgChecksums()
    {
      var op = new DeleteOldEpgChecksumsOperation();
      op.Execute();
    }

    #endregion

    #region Tuning methods

    public static IList<Satellite> GetSatellites(Guid cardId)
    {
      var op = new GetSatellitesOperation();
      return op.Execute(cardId);
    }

    /// <summary>
    /// Looks up one satellite by card id and orbital position.
    /// </summary>
    public static Satellite GetSatellite(Guid cardId, int orbitalPosition)
    {
      var op = new GetSatelliteOperation();
      return op.Execute(cardId, orbitalPosition);
    }

    public static void SaveSatellites(Guid cardId, IList<Satellite> satellites)
    {
      var op = new SaveSatellitesOperation();
      op.Execute(cardId, satellites);
    }

    public static IList<Region> GetRegions(CardType cardType)
    {
      var op = new GetRegionsOperation();
      return op.Execute(cardType);
    }

    /// <summary>
    /// Overload that uses only the satellite's OrbitalPosition; a null satellite throws
    /// NullReferenceException before the operation runs.
    /// </summary>
    public static IList<ITransponder> GetSatelliteTransponders(Satellite satellite)
    {
      var op = new GetSatelliteTranspondersOperation();
      return op.Execute(satellite.OrbitalPosition);
    }

    public static IList<ITransponder> GetSatelliteTransponders(int orbitalPosition)
    {
      var op = new GetSatelliteTranspondersOperation();
      return op.Execute(orbitalPosition);
    }

    public static IList<ITransponder> GetTransponders(CardType cardType, int regionId)
    {
      var op = new GetTranspondersOperation();
      return op.Execute(cardType, regionId);
    }

    /// <summary>
    /// StartScanning, ScanTransponder and StopScanning each build their own operation from the card
    /// id, so any scan state between the calls lives outside this class.
    /// </summary>
    public static CardError StartScanning(Guid cardId)
    {
      var op = new StartScanningOperation();
      return op.Execute(cardId);
    }

    /// <summary>
    /// frequencyOffset and mode go through unchanged. Found services and signal quality and
    /// strength come back only through out parameters, next to the returned CardError.
    /// </summary>
    public static CardError ScanTransponder(Guid cardId, ITransponder transponder, ScanTransponderMode mode, int frequencyOffset, out IList<Service> newServices, out IList<Service> updatedServices, out int signalQuality, out int signalStrength)
    {
      var op = new ScanTransponderOperation();
      return op.Execute(cardId, transponder, mode, frequencyOffset, out newServices, out updatedServices, out signalQuality, out signalStrength);
    }

    public static CardError StopScanning(Guid cardId)
    {
      var op = new StopScanningOperation();
      return op.Execute(cardId);
    }

    /// <summary>
    /// Takes no card id, unlike GetSatellites, and returns whatever the operation lists.
    /// </summary>
    public static IList<SatelliteConfig> GetSatelliteConfigs()
    {
      var op = new GetSatelliteConfigsOperation();
      return op.Execute();
    }

    public static IList<LnbType> GetLnbTypes()
    {
      var op = new GetLnbTypesOperation();
      return op.Execute();
    }

    #endregion

    #region Configuration methods

    /// <summary>
    /// Each typed getter has its own operation and returns that operation's result for the key.
    /// </summary>
    public static int GetConfigurationIntValue(string key)
    {
      var op = new GetIntValueOperation();
      return op.Execute(key);
    }

    public static string GetConfigurationStringValue(string key)
    {
      var op = new GetStringValueOperation();
      return op.Execute(key);
    }

    public static bool GetConfigurationBooleanValue(string key)
    {
      var op = new GetBooleanValueOperation();
      return op.Execute(key);
    }

    /// <summary>
    /// The int setter and the Boolean setter share SetObjectValueOperation, while the string setter
    /// below uses SetStringValueOperation.
    /// </summary>
    public static void SetConfigurationIntValue(string key, int value)
    {
      var op = new SetObjectValueOperation();
      op.Execute(key, value);
    }

    public static void SetConfigurationStringValue(string key, string value)
    {
      var op = new SetStringValueOperation();
      op.Execute(key, value);
    }

    public static void SetConfigurationBooleanValue(string key, bool value)
    {
      var op = new SetObjectValueOperation();
      op.Execute(key, value);
    }

    /// <summary>
    /// All three Ensure methods funnel into EnsureObjectValue, so int and bool values are boxed to
    /// object before they reach the operation.
    /// </summary>
    public static void EnsureConfigurationIntValue(string key, int value)
    {
      EnsureObjectValue(key, value);
    }

    public static void EnsureConfigurationStringValue(string key, string value)
    {
      EnsureObjectValue(key, value);
    }

    public static void EnsureConfigurationBooleanValue(string key, bool value)
    {
      EnsureObjectValue(key, value);
    }

    /// <summary>
    /// Private common path for the typed Ensure methods; its single operation handles every value
    /// type it receives.
    /// </summary>
    private static void EnsureObjectValue(string key, object value)
    {
      var op = new EnsureObjectValueOperation();
      op.Execute(key, value);
    }

    /// <summary>
    /// Returns the string from the operation for the given local path, with no checks made in the
    /// facade.
    /// </summary>
    public static string ConvertLocalPathToUnc(string localPath)
    {
      var op = new ConvertLocalPathToUncOperation();
      return op.Execute(localPath);
    } 

    #endregion
  }
}
