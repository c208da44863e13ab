using System;
using System.Linq;
using BelveNo.Recorder.BusinessEntities;
using BelveNo.Recorder.Constants;
using BelveNo.Recorder.Entities;

namespace BelveNo.Recorder.Business.Services
{
    /// <summary>
    /// The visible services with a tuning of one kind that match the filter (free-to-air or
    /// scrambled only, as its EncryptionFilter asks), ordered by display
    /// name: resultCount counts them all, the query returns page CurrentPageIndex of MaxResults.
    /// </summary>
    internal partial class GetServicesByCardMappingFilterOperation
    {
        private IQueryable<ServiceSummary> GetDvbCServicesQuery(RecorderTunerEntities db, CardMappingFilter filter, out int resultCount)
        {
            var services = Services(db, filter).Where(s => s.DvbCTuning != null && (filter.ProviderName == null || filter.ProviderName == "" || s.DvbCTuning.ProviderName == filter.ProviderName) && (filter.EncryptionFilter == EncryptionFilter.All || s.DvbCTuning.IsFreeToAir == (filter.EncryptionFilter == EncryptionFilter.OnlyFta)));
            return Page(services.Select(s => new ServiceSummary { ServiceId = s.ServiceId, LogicalChannelNumber = s.LogicalChannelNumber, DisplayName = s.DisplayName, ProviderName = s.DvbCTuning.ProviderName, TuningFlags = (TuningFlags)s.TuningFlagsValue, ServiceType = (ServiceType)s.ServiceTypeValue }), filter, out resultCount);
        }

        private IQueryable<ServiceSummary> GetDvbSServicesQuery(RecorderTunerEntities db, CardMappingFilter filter, out int resultCount)
        {
            var services = Services(db, filter).Where(s => s.DvbSTuning != null && (filter.ProviderName == null || filter.ProviderName == "" || s.DvbSTuning.ProviderName == filter.ProviderName) && (filter.EncryptionFilter == EncryptionFilter.All || s.DvbSTuning.IsFreeToAir == (filter.EncryptionFilter == EncryptionFilter.OnlyFta)));
            return Page(services.Select(s => new ServiceSummary { ServiceId = s.ServiceId, LogicalChannelNumber = s.LogicalChannelNumber, DisplayName = s.DisplayName, ProviderName = s.DvbSTuning.ProviderName, TuningFlags = (TuningFlags)s.TuningFlagsValue, ServiceType = (ServiceType)s.ServiceTypeValue }), filter, out resultCount);
        }

        private IQueryable<ServiceSummary> GetDvbTServicesQuery(RecorderTunerEntities db, CardMappingFilter filter, out int resultCount)
        {
            var services = Services(db, filter).Where(s => s.DvbTTuning != null && (filter.ProviderName == null || filter.ProviderName == "" || s.DvbTTuning.ProviderName == filter.ProviderName) && (filter.EncryptionFilter == EncryptionFilter.All || s.DvbTTuning.IsFreeToAir == (filter.EncryptionFilter == EncryptionFilter.OnlyFta)));
            return Page(services.Select(s => new ServiceSummary { ServiceId = s.ServiceId, LogicalChannelNumber = s.LogicalChannelNumber, DisplayName = s.DisplayName, ProviderName = s.DvbTTuning.ProviderName, TuningFlags = (TuningFlags)s.TuningFlagsValue, ServiceType = (ServiceType)s.ServiceTypeValue }), filter, out resultCount);
        }

        private IQueryable<ServiceSummary> GetAtscServicesQuery(RecorderTunerEntities db, CardMappingFilter filter, out int resultCount)
        {
            var services = Services(db, filter).Where(s => s.AtscTuning != null && (filter.ProviderName == null || filter.ProviderName == "" || s.AtscTuning.ProviderName == filter.ProviderName) && (filter.EncryptionFilter == EncryptionFilter.All || s.AtscTuning.IsFreeToAir == (filter.EncryptionFilter == EncryptionFilter.OnlyFta)));
            return Page(services.Select(s => new ServiceSummary { ServiceId = s.ServiceId, LogicalChannelNumber = s.LogicalChannelNumber, DisplayName = s.DisplayName, ProviderName = s.AtscTuning.ProviderName, TuningFlags = (TuningFlags)s.TuningFlagsValue, ServiceType = (ServiceType)s.ServiceTypeValue }), filter, out resultCount);
        }

        // A display name matches by its start; Mapped keeps the services mapped to the card or,
        // when false, those that are not.
        private static IQueryable<Service> Services(RecorderTunerEntities db, CardMappingFilter filter)
        {
            Guid cardId = filter.CardId;
            bool mapped = filter.Mapped;
            var services = db.Services.Where(s => s.Visible && db.CardServices.Any(cs => cs.ServiceId == s.ServiceId && cs.CardId == cardId) == mapped);
            if (!String.IsNullOrEmpty(filter.ServiceDisplayName))
            {
                string displayName = filter.ServiceDisplayName;
                services = services.Where(s => s.DisplayName.StartsWith(displayName));
            }
            if (filter.ServiceType.HasValue)
            {
                int serviceType = (int)filter.ServiceType.Value;
                services = services.Where(s => s.ServiceTypeValue == serviceType);
            }
            return services.OrderBy(s => s.DisplayName);
        }

        private static IQueryable<ServiceSummary> Page(IQueryable<ServiceSummary> summaries, CardMappingFilter filter, out int resultCount)
        {
            resultCount = summaries.Count();
            if (filter.MaxResults.HasValue)
            {
                summaries = summaries.Skip(filter.CurrentPageIndex * filter.MaxResults.Value).Take(filter.MaxResults.Value);
            }
            return summaries;
        }
    }
}
