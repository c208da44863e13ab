/*
 * Collects broadcast services that match a filter, an optional provider, an optional name fragment
 * and an optional scan time, drawing on up to four tuning tables: DVB-S, DVB-C, DVB-T and ATSC.
 * Execute reads the card-type flags to decide which per-standard queries to run, all against one
 * data context. It then merges their rows by ServiceId, so a service reached through several
 * tunings appears only once. Each query helper joins a tuning to its service and applies the same
 * filters before projecting into QueryResult. Tunings are copied onto the merged services only
 * when the caller asks for them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BelveNo.Recorder.BusinessEntities;
using BelveNo.Recorder.Constants;
using BelveNo.Recorder.Entities;
using BelveNo.Recorder.Business.Common;

namespace BelveNo.Recorder.Business.Services
{
	internal class GetServicesByFilterProviderAndScanDateOperation : DbOperation
	{
		/// <summary>
		/// A null providerName or serviceName leaves that field unconstrained, and a null scanDate
		/// matches any scan time. serviceFilter is read directly, so it must not be null. The
		/// returned services are detached from the context.
		/// </summary>
		public IList<Service> Execute(ServiceFilter serviceFilter, string providerName, string serviceName, DateTime? scanDate, bool includeTunings)
		{
			// Every query is executed by AddRange inside this block, and every service is detached
			// before the block ends, because the context is disposed on exit.
			using (var db = new RecorderTunerEntities())
			{
                // ServiceChannelLink is eager-loaded with each Service so it is still available
                // after the context is gone. LINQ to SQL only accepts LoadOptions before the
                // context runs its first query.
                var loadOptions = new System.Data.Linq.DataLoadOptions();
                loadOptions.LoadWith<Service>(s => s.ServiceChannelLink);
                db.LoadOptions = loadOptions;
                // Holds the first Service object seen for each ServiceId. Later rows for the same
                // id only add tunings to that object.
                var servicesById = new Dictionary<Guid, Service>();
                var queryResult = new List<QueryResult>();
                IQueryable<QueryResult> query = null;

                // CardType is tested bit by bit. For example, DvbS|DvbT runs two queries and
                // appends their rows in the order S, C, T, ATSC. If no bit is set, the result is
                // an empty list.
                if ((serviceFilter.CardType & CardType.DvbS) == CardType.DvbS)
                {
                    query = GetDvbSServicesQuery(db, serviceFilter, providerName, serviceName, scanDate);
                    queryResult.AddRange(query);
                }
                if ((serviceFilter.CardType & CardType.DvbC) == CardType.DvbC)
                {
                    query = GetDvbCServicesQuery(db, serviceFilter, providerName, serviceName, scanDate);
                    queryResult.AddRange(query);
                }
                if ((serviceFilter.CardType & CardType.DvbT) == CardType.DvbT)
                {
                    query = GetDvbTServicesQuery(db, serviceFilter, providerName, serviceName, scanDate);
                    queryResult.AddRange(query);
                }
                if ((serviceFilter.CardType & CardType.Atsc) == CardType.Atsc)
                {
                    query = GetAtscServicesQuery(db, serviceFilter, providerName, serviceName, scanDate);
                    queryResult.AddRange(query);
                }

                if (queryResult.Count > 0)
                {
                    foreach (var qr in queryResult)
                    {
                        // Suppose a service has both a DvbS and a DvbT tuning. It arrives as two
                        // rows: the first row registers and detaches it, and the second only
                        // contributes its DvbT tuning.
                        if (!servicesById.ContainsKey(qr.Service.ServiceId))
                        {
                            // Detach from LINQ to SQL DataContext & cache it
                            qr.Service.Detach();
                            servicesById.Add(qr.Service.ServiceId, qr.Service);
                        }
                        // Each row carries exactly one non-null tuning. These checks fill each
                        // tuning kind from the first row that supplies it, and a slot that is
                        // already set is never overwritten.
                        if (includeTunings)
                        {
                            // Add tuning details
                            var service = servicesById[qr.Service.ServiceId];
                            if (service.AtscTuning == null)
                            {
                                service.AtscTuning = qr.AtscTuning;
                            }
                            if (service.DvbCTuning == null)
                            {
                                service.DvbCTuning = qr.DvbCTuning;
                            }
                            if (service.DvbSTuning == null)
                            {
                                service.DvbSTuning = qr.DvbSTuning;
                            }
                            if (service.DvbTTuning == null)
                            {
                                service.DvbTTuning = qr.DvbTTuning;
                            }
                        }
                    }
                }

                // This sort by DisplayName alone replaces the Sequence ordering from the queries.
                // List.Sort is unstable, so services with equal names can come back in any order.
                var services = new List<Service>(servicesById.Values);
                services.Sort(delegate(Service s1, Service s2) { return s1.DisplayName.CompareTo(s2.DisplayName); });

                return services;
			}
		}

		/// <summary>
		/// Builds the ATSC branch of the query. The provider must match exactly, while serviceName
		/// is a substring match on the display name. The query only runs when Execute enumerates
		/// it.
		/// </summary>
		private static IQueryable<QueryResult> GetAtscServicesQuery(RecorderTunerEntities db, ServiceFilter serviceFilter, string providerName, string serviceName, DateTime? scanDate)
		{
            var query = from at in db.AtscTunings
                        let s = at.Service
                        where ((providerName == null || at.ProviderName == providerName) &&
                        (serviceName == null || s.DisplayName.Contains(serviceName)))
                        select new
                        {
                            AtscTuning = at,
                            Service = s
                        };
            // The service type must equal the filter's value exactly, so each call returns only
            // one type.
            query = query.Where(h => h.Service.ServiceTypeValue == (int)serviceFilter.ServiceType);
            // All passes every row, OnlyFta keeps free-to-air tunings and OnlyScrambled keeps the
            // rest. Any other value matches no row.
            query = query.Where(h =>
                (int)serviceFilter.EncryptionFilter == (int)EncryptionFilter.All ||
                ((int)serviceFilter.EncryptionFilter == (int)EncryptionFilter.OnlyFta && h.AtscTuning.IsFreeToAir) ||
                ((int)serviceFilter.EncryptionFilter == (int)EncryptionFilter.OnlyScrambled && !h.AtscTuning.IsFreeToAir));
            // Follows the same three-way pattern as the encryption filter, applied to the
            // service's Visible flag.
            query = query.Where(h =>
                (int)serviceFilter.VisibilityFilter == (int)VisibilityFilter.All ||
                ((int)serviceFilter.VisibilityFilter == (int)VisibilityFilter.OnlyVisible && h.Service.Visible) ||
                ((int)serviceFilter.VisibilityFilter == (int)VisibilityFilter.OnlyHidden && !h.Service.Visible));
            // When a scan time is given, LastScanUpdateTime must equal it exactly, and no range is
            // applied.
            query = query.Where(h => scanDate == null || h.Service.LastScanUpdateTime == scanDate);
            // This ordering only sets the order in which rows reach Execute's merge loop.
            var orderedQuery = query.OrderBy(h => h.Service.Sequence).ThenBy(h => h.Service.DisplayName);
            // Only AtscTuning is set in the projection, which lets Execute tell which kind of
            // tuning each row contributes.
            return orderedQuery.Select(h => new QueryResult
            {
                Service = h.Service,
                AtscTuning = h.AtscTuning
            });
		}

		/// <summary>
		/// Builds the same query shape as the ATSC branch, but over DVB-T tunings. Provider,
		/// free-to-air status and the projected tuning all come from the DvbTTuning row.
		/// </summary>
		private static IQueryable<QueryResult> GetDvbTServicesQuery(RecorderTunerEntities db, ServiceFilter serviceFilter, string providerName, string serviceName, DateTime? scanDate)
		{
			var query = from tt in db.DvbTTunings
						let s = tt.Service
						where ((providerName == null || tt.ProviderName == providerName) &&
						(serviceName == null || s.DisplayName.Contains(serviceName)))
						select new
						{
							DvbTTuning = tt,
							Service = s
						};
            query = query.Where(h => h.Service.ServiceTypeValue == (int)serviceFilter.ServiceType);
			query = query.Where(h =>
				(int)serviceFilter.EncryptionFilter == (int)EncryptionFilter.All ||
				((int)serviceFilter.EncryptionFilter == (int)EncryptionFilter.OnlyFta && h.DvbTTuning.IsFreeToAir) ||
				((int)serviceFilter.EncryptionFilter == (int)EncryptionFilter.OnlyScrambled && !h.DvbTTuning.IsFreeToAir));
			query = query.Where(h =>
				(int)serviceFilter.VisibilityFilter == (int)VisibilityFilter.All ||
				((int)serviceFilter.VisibilityFilter == (int)VisibilityFilter.OnlyVisible && h.Service.Visible) ||
                ((int)serviceFilter.VisibilityFilter == (int)VisibilityFilter.OnlyHidden && !h.Service.Visible));
			query = query.Where(h => scanDate == null || h.Service.LastScanUpdateTime == scanDate);
            var orderedQuery = query.OrderBy(h => h.Service.Sequence).ThenBy(h => h.Service.DisplayName);
            return orderedQuery.Select(h => new QueryResult
            {
                Service = h.Service,
                DvbTTuning = h.DvbTTuning
            });
		}

		/// <summary>
		/// Builds the same query shape as the ATSC branch, but over DVB-C tunings. Provider,
		/// free-to-air status and the projected tuning all come from the DvbCTuning row.
		/// </summary>
		private static IQueryable<QueryResult> GetDvbCServicesQuery(RecorderTunerEntities db, ServiceFilter serviceFilter, string providerName, string serviceName, DateTime? scanDate)
		{
			var query = from ct in db.DvbCTunings
						let s = ct.Service
						where ((providerName == null || ct.ProviderName == providerName) &&
						(serviceName == null || s.DisplayName.Contains(serviceName)))
						select new
						{
							DvbCTuning = ct,
							Service = s
						};
			query = query.Where(h => h.Service.ServiceTypeValue == (int)serviceFilter.ServiceType);
			query = query.Where(h =>
				(int)serviceFilter.EncryptionFilter == (int)EncryptionFilter.All ||
				((int)serviceFilter.EncryptionFilter == (int)EncryptionFilter.OnlyFta && h.DvbCTuning.IsFreeToAir) ||
				((int)serviceFilter.EncryptionFilter == (int)EncryptionFilter.OnlyScrambled && !h.DvbCTuning.IsFreeToAir));
			query = query.Where(h =>
				(int)serviceFilter.VisibilityFilter == (int)VisibilityFilter.All ||
				((int)serviceFilter.VisibilityFilter == (int)VisibilityFilter.OnlyVisible && h.Service.Visible) ||
				((int)serviceFilter.VisibilityFilter == (int)VisibilityFilter.OnlyHidden && !h.Service.Visible));
			query = query.Where(h => scanDate == null || h.Service.LastScanUpdateTime == scanDate);
            var orderedQuery = query.OrderBy(h => h.Service.Sequence).ThenBy(h => h.Service.DisplayName);
            return orderedQuery.Select(h => new QueryResult
            {
                Service = h.Service,
                DvbCTuning = h.DvbCTuning
            });
		}

		/// <summary>
		/// Builds the same query shape as the ATSC branch, but over DVB-S tunings. Execute runs
		/// this one first when the DvbS bit is set.
		/// </summary>
		private static IQueryable<QueryResult> GetDvbSServicesQuery(RecorderTunerEntities db, ServiceFilter serviceFilter, string providerName, string serviceName, DateTime? scanDate)
		{
			var query = from st in db.DvbSTunings
						let s = st.Service
						where ((providerName == null || st.ProviderName == providerName) &&
						(serviceName == null || s.DisplayName.Contains(serviceName)))
						select new
						{
							DvbSTuning = st,
							Service = s
						};
			query = query.Where(h => h.Service.ServiceTypeValue == (int)serviceFilter.ServiceType);
			query = query.Where(h =>
				(int)serviceFilter.EncryptionFilter == (int)EncryptionFilter.All ||
				((int)serviceFilter.EncryptionFilter == (int)EncryptionFilter.OnlyFta && h.DvbSTuning.IsFreeToAir) ||
				((int)serviceFilter.EncryptionFilter == (int)EncryptionFilter.OnlyScrambled && !h.DvbSTuning.IsFreeToAir));
			query = query.Where(h =>
				(int)serviceFilter.VisibilityFilter == (int)VisibilityFilter.All ||
				((int)serviceFilter.VisibilityFilter == (int)VisibilityFilter.OnlyVisible && h.Service.Visible) ||
				((int)serviceFilter.VisibilityFilter == (int)VisibilityFilter.OnlyHidden && !h.Service.Visible));
			query = query.Where(h => scanDate == null || h.Service.LastScanUpdateTime == scanDate);
            var orderedQuery = query.OrderBy(h => h.Service.Sequence).ThenBy(h => h.Service.DisplayName);
            return orderedQuery.Select(h => new QueryResult
            {
                Service = h.Service,
                DvbSTuning = h.DvbSTuning
            });
		}

		/// <summary>
		/// A single row pairs a service with the tuning that matched it. Whichever query created
		/// the row sets one tuning property, and the other three stay null.
		/// </summary>
		[System.Reflection.Obfuscation(Exclude = true)]
		private class QueryResult
		{
			public Service Service { get; set; }
			public AtscTuning AtscTuning { get; set; }
			public DvbCTuning DvbCTuning { get; set; }
			public DvbSTuning DvbSTuning { get; set; }
			public DvbTTuning DvbTTuning { get; set; }
		}
	}
}
