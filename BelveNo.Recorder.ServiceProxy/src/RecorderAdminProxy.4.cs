/*
 * Wraps the recorder's service, service-provider, channel-link and scan-date admin endpoints as
 * async HTTP calls. Each method builds a request with NewRequest from a verb and a path template,
 * adds optional query parameters and an anonymous-object body, then awaits ExecuteResultAsync or
 * ExecuteAsync from the base class. The methods share no state and need no particular call order.
 * ConfigureAwait(false) keeps each continuation off the caller's synchronization context.
 */
using BelveNo.Recorder.DataContracts;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace BelveNo.Recorder.ServiceProxy
{
    public partial class RecorderAdminProxy : RestProxyBase
    {
        #region Services

        public async Task<List<string>> GetServiceProvidersAsync(ServiceType serviceType, CardType cardType, EncryptionFilter encryptionFilter, VisibilityFilter visibilityFilter)
        {
            HttpRequestMessage request = NewRequest(HttpMethod.Get, "Services/Providers/{0}/{1}", serviceType, cardType);
            // EncryptionFilter.All adds no parameter, so encryption is left unrestricted;
            // Encrypted sends encrypted=true and any other value sends false.
            if (encryptionFilter != EncryptionFilter.All)
            {
                request.AddParameter("encrypted", (encryptionFilter == EncryptionFilter.Encrypted));
            }
            // Same tri-state mapping as encryption: All omits the parameter, Visible sends true
            // and any other value sends false.
            if (visibilityFilter != VisibilityFilter.All)
            {
                request.AddParameter("visible", (visibilityFilter == VisibilityFilter.Visible));
            }
            return await ExecuteResultAsync<List<string>>(request).ConfigureAwait(false);
        }

        public async Task<List<Service>> GetServicesByFilterAsync(ServiceType serviceType, CardType? cardType, EncryptionFilter encryptionFilter,
                                                                   VisibilityFilter visibilityFilter, string providerName, string serviceName, bool includeTunings, DateTime? scanDate)
        {
            HttpRequestMessage request = NewRequest(HttpMethod.Put, "Services/ByFilter/{0}", serviceType);
            // Unlike the two filters below, includeTunings is added on every call, whether true or
            // false.
            request.AddParameter("includeTunings", includeTunings);
            if (encryptionFilter != EncryptionFilter.All)
            {
                request.AddParameter("encrypted", (encryptionFilter == EncryptionFilter.Encrypted));
            }
            if (visibilityFilter != VisibilityFilter.All)
            {
                request.AddParameter("visible", (visibilityFilter == VisibilityFilter.Visible));
            }
            // Anonymous-type property names come from the variable names here, so renaming a
            // parameter such as providerName also renames the body field the server receives; null
            // cardType or scanDate is placed in the body as it is.
            request.AddBody(new
            {
                cardType,
                providerName,
                serviceName,
                scanDate
            });
            return await ExecuteResultAsync<List<Service>>(request).ConfigureAwait(false);
        }

        public async Task<GetServicesByCardMappingFilterResult> GetServicesByCardMappingFilterAsync(Guid cardId, bool mapped, ServiceType? serviceType, EncryptionFilter encryptionFilter, string providerName, string serviceName, int? maxResultsCount)
        {
            // cardId fills the {0} placeholder in the path, and the remaining criteria travel in
            // the body below.
            var request = NewRequest(HttpMethod.Put, "ServiceSummaries/ByMapping/{0}", cardId);
            if (encryptionFilter != EncryptionFilter.All)
            {
                request.AddParameter("encrypted", (encryptionFilter == EncryptionFilter.Encrypted));
            }
            // Property names are written out explicitly in this body, so renaming the method
            // parameters does not change the field names.
            request.AddBody(
                new 
                { 
                    Mapped = mapped,
                    ServiceType = serviceType,
                    ProviderName = providerName,
                    ServiceName = serviceName,
                    MaxResultsCount = maxResultsCount
                });
            // The response is read as an internal shape whose result and totalResultsCount fields
            // are copied into the public result type.
            var result = await ExecuteAsync<InternalGetServicesByCardMappingFilterResult>(request).ConfigureAwait(false);
            return
                new GetServicesByCardMappingFilterResult()
                {
                    Services = result.result,
                    TotalResultsCount = result.totalResultsCount
                };
        }

        public async Task<List<string>> GetServiceProvidersByCardAsync(Guid cardId, bool? mapped)
        {
            HttpRequestMessage request = NewRequest(HttpMethod.Get, "Services/Providers/Card/{0}", cardId);
            // A null mapped omits the parameter, while true or false is sent as given.
            if (mapped.HasValue)
            {
                request.AddParameter("mapped", mapped.Value);
            }
            return await ExecuteResultAsync<List<string>>(request).ConfigureAwait(false);
        }

        public async Task AddOrUpdateServicesAsync(List<Service> services)
        {
            HttpRequestMessage request = NewRequest(HttpMethod.Put, "Services");
            // The list is wrapped in an object under the property name services rather than sent
            // as a bare array.
            request.AddBody(new { services });
            await ExecuteAsync(request).ConfigureAwait(false);
        }

        public async Task DeleteServicesAsync(List<Guid> serviceIds)
        {
            HttpRequestMessage request = NewRequest(HttpMethod.Delete, "Services");
            // This delete carries its IDs in the request body, wrapped under serviceIds, not in
            // the path.
            request.AddBody(new { serviceIds });
            await ExecuteAsync(request).ConfigureAwait(false);
        }

        #endregion Services

        #region Service/channel links

        public async Task<List<ServiceChannelLink>> AddOrUpdateCoreChannelLinksAsync(List<ServiceChannelLink> channelLinksToSave,
                                                                                     List<ServiceChannelLink> channelLinksToDelete)
        {
            HttpRequestMessage request = NewRequest(HttpMethod.Put, "ServiceChannelLinks");
            // Saves and deletions go in one request; the list that comes back is whatever the
            // server returns for the saved links.
            request.AddBody(new { channelLinksToSave, channelLinksToDelete });
            return await ExecuteResultAsync<List<ServiceChannelLink>>(request).ConfigureAwait(false);
        }

        public async Task RemoveLinksFromCoreChannelsAsync(IList<Guid> linkedCoreChannelIds)
        {
            HttpRequestMessage request = NewRequest(HttpMethod.Delete, "ServiceChannelLinks");
            // The IDs are sent under the property name linkedCoreChannelIds, so renaming the
            // parameter changes the body field.
            request.AddBody(new { linkedCoreChannelIds });
            await ExecuteAsync(request).ConfigureAwait(false);
        }

        #endregion Service/channel links

        #region Services by card

        public async Task<List<DateTime>> GetCardScanDatesAsync(CardType cardType)
        {
            // cardType fills the path placeholder, and the dates come back as a list in the
            // server's response order.
            var request = NewRequest(HttpMethod.Get, "Services/ScanDates/{0}", cardType);
            return await ExecuteResultAsync<List<DateTime>>(request).ConfigureAwait(false);
        }

        #endregion Services by card
    }
}
