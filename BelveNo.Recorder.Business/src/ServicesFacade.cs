/*
 * Exposes service, channel-link, card-mapping and EPG checksum operations as static methods. Each
 * method creates a new operation object, passes its arguments through unchanged, and returns the
 * operation's result or out values. The class has no fields, so nothing is kept between calls. The
 * internal members serve other business code, such as LinkedServicesCache, which resolves a
 * channel's service through GetLinkedService.
 */
using System;
using System.Collections.Generic;

using BelveNo.Common;
using BelveNo.DataContracts;
using BelveNo.Recorder.BusinessEntities;
using BelveNo.Recorder.Business.Services;
using BelveNo.Recorder.Constants;
using BelveNo.Recorder.Entities;

namespace BelveNo.Recorder.Business
{
  public static class ServicesFacade
  {
    public static Service GetServiceById(Guid serviceId)
    {
      return (new GetServiceByIdOperation()).Execute(serviceId);
    }

    /// <summary>
    /// LinkedServicesCache treats a null result as meaning no linked service and caches it.
    /// </summary>
    internal static Service GetLinkedService(Guid channelId)
    {
      return (new GetLinkedServiceOperation()).Execute(channelId);
    }

    /// <summary>
    /// Loads the tuning by service id for one card type. LinkedService.GetTuning, by contrast,
    /// works on an already loaded Service.
    /// </summary>
    internal static ITuning GetServiceTuning(Guid serviceId, CardType cardType)
    {
      return (new GetServiceTuningOperation()).Execute(serviceId, cardType);
    }

    public static IList<Service> GetServicesByDisplayName(ServiceType serviceType, string displayName, bool includeTunings)
    {
      return (new GetServicesByDisplayNameOperation()).Execute(serviceType, displayName, includeTunings);
    }

    public static IList<string> GetServiceProviders(ServiceFilter serviceFilter)
    {
      return (new GetServiceProvidersOperation()).Execute(serviceFilter);
    }

    /// <summary>
    /// mapped is nullable, and the operation decides what each of its three states selects.
    /// </summary>
    public static IList<string> GetServiceProvidersForMapping(Guid cardId, bool? mapped)
    {
      return (new GetServiceProvidersForMappingOperation()).Execute(cardId, mapped);
    }

    /// <summary>
    /// A null scanDate is passed through as null, and all filtering rules live in the operation.
    /// </summary>
    public static IList<Service> GetServicesByFilterProviderAndScanDate(ServiceFilter serviceFilter, string providerName, string serviceName, DateTime? scanDate, bool includeTunings)
    {
      return (new GetServicesByFilterProviderAndScanDateOperation()).Execute(serviceFilter, providerName, serviceName, scanDate, includeTunings);
    }

    public static IList<DateTime> GetServiceScanDatesByCardType(CardType cardType)
    {
      return (new GetServiceScanDatesByCardTypeOperation()).Execute(cardType);
    }

    public static IList<ITransponder> GetServiceTransponders(CardType cardType, ServiceType serviceType)
    {
      return (new GetServiceTranspondersOperation()).Execute(cardType, serviceType);
    }

    public static IList<Service> GetServicesForProvider(string providerName, ServiceFilter serviceFilter)
    {
      return (new GetServicesForProviderOperation()).Execute(providerName, serviceFilter);
    }

    public static void UnlinkCoreChannels(IList<Guid> linkedCoreChannelIds)
    {
      (new UnlinkChannelsByChannelIdOperation()).Execute(linkedCoreChannelIds);
    }

    public static void UpdateServices(IList<Service> services)
    {
      (new UpdateServicesOperation()).Execute(services);
    }

    public static void DeleteServices(List<Guid> serviceIds)
    {
      (new DeleteServicesOperation()).Execute(serviceIds);
    }

    public static IList<ServiceSummary> GetServicesByCardMappingFilter(CardMappingFilter cardMappingFilter, out int resultCount)
    {
      // The total count comes back through resultCount, separately from the returned summaries.
      return (new GetServicesByCardMappingFilterOperation()).Execute(cardMappingFilter, out resultCount);
    }

    public static IList<ServiceChannelLink> SaveServiceChannelLinks(IList<ServiceChannelLink> channelLinksToSave, IList<ServiceChannelLink> channelLinksToDelete)
    {
      // Saves and deletes links in one call, then returns the operation's resulting link list.
      return (new SaveServiceChannelLinksOperation()).Execute(channelLinksToSave, channelLinksToDelete);
    }

    public static void SaveCardMappings(Guid targetCardId, CardMappingFilter filter, IList<Guid> serviceIdsToMap, IList<Guid> serviceIdsToUnmap)
    {
      (new SaveCardMappingsOperation()).Execute(targetCardId, filter, serviceIdsToMap, serviceIdsToUnmap);
    }

    internal static void ImportScannedServices(Guid cardId, IList<Service> services, out IList<Service> newServices, out IList<Service> updatedServices)
    {
      (new ImportScannedServicesOperation()).Execute(cardId, services, out newServices, out updatedServices);
    }

    public static List<Service> GetServicesToGrabByCardType(CardType cardType)
    {
      return (new GetServicesToGrabByCardTypeOperation()).Execute(cardType);
    }

    public static bool IsServiceAvailableOnCardOperation(Guid cardId, Guid serviceId)
    {
      return (new IsServiceAvailableOnCardOperation()).Execute(cardId, serviceId);
    }

    public static Guid? GetLinkedChannelForEpgImport(CardType cardType, int networkId, int transportStreamId, int serviceId)
    {
      // Looks up a channel by the DVB network id, transport stream id and service id, returning a
      // nullable channel id.
      return (new GetLinkedChannelForEpgImportOperation()).Execute(cardType, networkId, transportStreamId, serviceId);
    }

    public static IList<ChannelLinkInfo> GetChannelLinkInfos(Guid coreChannelGroupId, bool visibleOnly)
    {
      return (new GetChannelLinkInfosOperation()).Execute(coreChannelGroupId, visibleOnly);
    }

    public static void SaveServicesGrabEpg(IList<Guid> serviceIdsToGrab, IList<Guid> serviceIdsNotToGrab, IList<Guid> servicesToIncludeEpg, IList<Guid> servicesNotToIncludeEpg)
    {
      (new SaveServicesGrabEpgOperation()).Execute(serviceIdsToGrab, serviceIdsNotToGrab, servicesToIncludeEpg, servicesNotToIncludeEpg);
    }

    public static void MergeServices(IList<Guid> services)
    {
      (new MergeServicesOperation()).Execute(services);
    }

    public static void UndoMergeService(Guid serviceId)
    {
      (new UndoMergeServiceOperation()).Execute(serviceId);
    }

    public static void ClearEpgCache()
    {
      (new ClearEpgCacheOperation()).Execute();
    }

    internal static bool CheckEpgImportRequired(string md5, DateTime epgTime)
    {
      // Keyed by an md5 string together with the EPG time, and the operation decides whether an
      // import is needed.
      return (new CheckEpgImportRequiredOperation()).Execute(md5, epgTime);
    }

    internal static void DeleteEpgChecksum(string md5)
    {
      (new DeleteEpgChecksumOperation()).Execute(md5);
    }

    internal static void DeleteOldEpgChecksums()
    {
      (new DeleteOldEpgChecksumsOperation()).Execute();
    }
  }
}
