using System;
using System.Linq;
using BelveNo.Recorder.BusinessEntities;

namespace BelveNo.Recorder.Business.Services
{
    /// <summary>
    /// The provider names of the visible services with a tuning of one kind, ordered; mapped true
    /// keeps the services mapped to the card, false the unmapped ones, null all.
    /// </summary>
    internal partial class GetServiceProvidersForMappingOperation
    {
        private IQueryable<string> GetDvbCServicesQuery(RecorderTunerEntities db, Guid cardId, bool? mapped)
        {
            return Services(db, cardId, mapped).Where(s => s.DvbCTuning != null).Select(s => s.DvbCTuning.ProviderName).Distinct().OrderBy(p => p);
        }

        private IQueryable<string> GetDvbSServicesQuery(RecorderTunerEntities db, Guid cardId, bool? mapped)
        {
            return Services(db, cardId, mapped).Where(s => s.DvbSTuning != null).Select(s => s.DvbSTuning.ProviderName).Distinct().OrderBy(p => p);
        }

        private IQueryable<string> GetDvbTServicesQuery(RecorderTunerEntities db, Guid cardId, bool? mapped)
        {
            return Services(db, cardId, mapped).Where(s => s.DvbTTuning != null).Select(s => s.DvbTTuning.ProviderName).Distinct().OrderBy(p => p);
        }

        private IQueryable<string> GetAtscServicesQuery(RecorderTunerEntities db, Guid cardId, bool? mapped)
        {
            return Services(db, cardId, mapped).Where(s => s.AtscTuning != null).Select(s => s.AtscTuning.ProviderName).Distinct().OrderBy(p => p);
        }

        private static IQueryable<Service> Services(RecorderTunerEntities db, Guid cardId, bool? mapped)
        {
            var services = db.Services.Where(s => s.Visible);
            if (mapped.HasValue)
            {
                bool isMapped = mapped.Value;
                services = services.Where(s => db.CardServices.Any(cs => cs.ServiceId == s.ServiceId && cs.CardId == cardId) == isMapped);
            }
            return services;
        }
    }
}
