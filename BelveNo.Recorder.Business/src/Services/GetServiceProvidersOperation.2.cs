/*
 * Gathers the distinct provider names of stored services that match a filter, for each delivery
 * system that the filter's card type selects. Each call opens one data context, which serves up to
 * four queries. Each query joins the services table to one tuning table (DvbS, DvbC, DvbT or Atsc)
 * and applies the same service-type, encryption and visibility conditions. Each query's
 * de-duplicated names are appended to one list, which is de-duplicated again before it is
 * returned.
 */
using System.Collections.Generic;
using System.Linq;
using BelveNo.Recorder.BusinessEntities;
using BelveNo.Recorder.Constants;
using BelveNo.DataContracts;
using BelveNo.Recorder.Business.Common;
using BelveNo.Recorder.Entities;
using ServiceEncryptionFilter = BelveNo.Recorder.Constants.EncryptionFilter;
using ServiceVisibilityFilter = BelveNo.Recorder.Constants.VisibilityFilter;

namespace BelveNo.Recorder.Business.Services
{
    class GetServiceProvidersOperation : DbOperation
    {
        /// <summary>
        /// Returns an empty list when the card type sets none of the four tested flags. Several
        /// flags may be set at once, and each one that is set adds one query. The encryption
        /// condition reads IsFreeToAir from the tuning row, while the visibility condition reads
        /// Visible from the service row.
        /// </summary>
        public IList<string> Execute(ServiceFilter serviceFilter)
        {
            // The context is disposed when the method returns. Every query has already been run by
            // ToList by then, so no query executes against a disposed context.
            using (var dataContext = new RecorderTunerEntities())
            {
                var serviceProviders = new List<string>();

                // The test passes only when every bit of DvbS is set in CardType, not when just
                // some of them are.
                if ((serviceFilter.CardType & CardType.DvbS) == (CardType.DvbS))
                {
                    // This is an inner join, so a service with no DvbS tuning row is left out. A
                    // service with several tuning rows yields its provider name once per row,
                    // until Distinct removes the repeats. An encryption or visibility filter value
                    // other than the three compared here matches no row, so the query adds
                    // nothing.
                    serviceProviders.AddRange((from s in dataContext.Services
                                               join st in dataContext.DvbSTunings on s.ServiceId equals st.ServiceId
                                               where s.ServiceTypeValue == (int)serviceFilter.ServiceType &&
                                                    (serviceFilter.EncryptionFilter == ServiceEncryptionFilter.All ||
                                                    (serviceFilter.EncryptionFilter == ServiceEncryptionFilter.Encrypted && !st.IsFreeToAir) ||
                                                    (serviceFilter.EncryptionFilter == ServiceEncryptionFilter.FreeToAir && st.IsFreeToAir)) &&
                                                    (serviceFilter.VisibilityFilter == ServiceVisibilityFilter.All ||
                                                    (serviceFilter.VisibilityFilter == ServiceVisibilityFilter.Visible && s.Visible) ||
                                                    (serviceFilter.VisibilityFilter == ServiceVisibilityFilter.Hidden && !s.Visible)) 
                                               select st.ProviderName).Distinct().ToList());
                }

                // These are the same conditions as the DvbS query, but the free-to-air state comes
                // from the DvbC tuning row.
                if ((serviceFilter.CardType & CardType.DvbC) == (CardType.DvbC))
                {
                    serviceProviders.AddRange((from s in dataContext.Services
                                               join ct in dataContext.DvbCTunings on s.ServiceId equals ct.ServiceId
                                               where s.ServiceTypeValue == (int)serviceFilter.ServiceType &&
                                                    (serviceFilter.EncryptionFilter == ServiceEncryptionFilter.All ||
                                                    (serviceFilter.EncryptionFilter == ServiceEncryptionFilter.Encrypted && !ct.IsFreeToAir) ||
                                                    (serviceFilter.EncryptionFilter == ServiceEncryptionFilter.FreeToAir && ct.IsFreeToAir)) &&
                                                    (serviceFilter.VisibilityFilter == ServiceVisibilityFilter.All ||
                                                    (serviceFilter.VisibilityFilter == ServiceVisibilityFilter.Visible && s.Visible) ||
                                                    (serviceFilter.VisibilityFilter == ServiceVisibilityFilter.Hidden && !s.Visible)) 
                                               select ct.ProviderName).Distinct().ToList());
                }

                // The DvbT branch uses the same flag test and conditions as the branches above it.
                if ((serviceFilter.CardType & CardType.DvbT) == (CardType.DvbT))
                {
                    serviceProviders.AddRange((from s in dataContext.Services
                                               join tt in dataContext.DvbTTunings on s.ServiceId equals tt.ServiceId
                                               where s.ServiceTypeValue == (int)serviceFilter.ServiceType &&
                                                    (serviceFilter.EncryptionFilter == ServiceEncryptionFilter.All ||
                                                    (serviceFilter.EncryptionFilter == ServiceEncryptionFilter.Encrypted && !tt.IsFreeToAir) ||
                                                    (serviceFilter.EncryptionFilter == ServiceEncryptionFilter.FreeToAir && tt.IsFreeToAir)) &&
                                                    (serviceFilter.VisibilityFilter == ServiceVisibilityFilter.All ||
                                                    (serviceFilter.VisibilityFilter == ServiceVisibilityFilter.Visible && s.Visible) ||
                                                    (serviceFilter.VisibilityFilter == ServiceVisibilityFilter.Hidden && !s.Visible))
                                               select tt.ProviderName).Distinct().ToList());
                }

                // The Atsc branch is the last one, and its names are appended after those of any
                // earlier branch that ran.
                if ((serviceFilter.CardType & CardType.Atsc) == (CardType.Atsc))
                {
                    serviceProviders.AddRange((from s in dataContext.Services
                                               join at in dataContext.AtscTunings on s.ServiceId equals at.ServiceId
                                               where s.ServiceTypeValue == (int)serviceFilter.ServiceType &&
                                                    (serviceFilter.EncryptionFilter == ServiceEncryptionFilter.All ||
                                                    (serviceFilter.EncryptionFilter == ServiceEncryptionFilter.Encrypted && !at.IsFreeToAir) ||
                                                    (serviceFilter.EncryptionFilter == ServiceEncryptionFilter.FreeToAir && at.IsFreeToAir)) &&
                                                    (serviceFilter.VisibilityFilter == ServiceVisibilityFilter.All ||
                                                    (serviceFilter.VisibilityFilter == ServiceVisibilityFilter.Visible && s.Visible) ||
                                                    (serviceFilter.VisibilityFilter == ServiceVisibilityFilter.Hidden && !s.Visible)) 
                                               select at.ProviderName).Distinct().ToList());
                }

                // A provider name found in more than one tuning table appears once per query
                // above. For example, DvbS yielding A,B and DvbT yielding B,C builds A,B,B,C,
                // which this step reduces to A,B,C.
                return serviceProviders.Distinct().ToList();
            }
        }
    }
}
