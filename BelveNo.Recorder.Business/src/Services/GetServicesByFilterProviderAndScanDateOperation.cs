/*
 * Searches services across the tuning tables a filter selects, optionally narrowed by provider, a
 * display-name substring and a scan time. Execute runs one query per card type in the order DvbS,
 * DvbC, DvbT, Atsc. GetSql builds each query, and a type-specific fetch maps it and attaches the
 * channel link and, if asked, the tuning. The lists are merged, duplicates by ServiceId are
 * dropped keeping the first one seen, and the result is sorted by display name.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using BelveNo.DataContracts;
using BelveNo.Recorder.Business.Common;
using BelveNo.Recorder.Business.Data;
using BelveNo.Recorder.DataContracts;
using NPoco;

namespace BelveNo.Recorder.Business.Services
{
    internal class GetServicesByFilterProviderAndScanDateOperation : DbOperation
    {
        public IList<Service> Execute(ServiceFilter serviceFilter, string providerName, string serviceName, DateTime? scanDate, bool includeTunings)
        {
            using (var db = new RecorderDatabase())
            {
                return Execute(db, serviceFilter, providerName, serviceName, scanDate, includeTunings);
            }
        }

        public IList<Service> Execute(RecorderDatabase db, ServiceFilter serviceFilter, string providerName, string serviceName, DateTime? scanDate, bool includeTunings)
        {
            // Keyed by ServiceId to drop repeats. A service with rows in two tuning tables, or
            // with several channel links, comes back once per row.
            var dict = new Dictionary<Guid, Service>();

            var allServices = new List<Service>();
            List<Service> serviceList = null;

            // A null card type means no restriction, so every table is queried. Otherwise a table
            // is queried only when its whole flag is set.
            if (!serviceFilter.CardType.HasValue || ((serviceFilter.CardType & CardType.DvbS) == CardType.DvbS))
            {
                serviceList = GetDvbSServicesQuery(db, serviceFilter, providerName, serviceName, scanDate, includeTunings);
                allServices.AddRange(serviceList);
            }

            if (!serviceFilter.CardType.HasValue || ((serviceFilter.CardType & CardType.DvbC) == CardType.DvbC))
            {
                serviceList = GetDvbCServicesQuery(db, serviceFilter, providerName, serviceName, scanDate, includeTunings);
                allServices.AddRange(serviceList);
            }

            if (!serviceFilter.CardType.HasValue || ((serviceFilter.CardType & CardType.DvbT) == CardType.DvbT))
            {
                serviceList = GetDvbTServicesQuery(db, serviceFilter, providerName, serviceName, scanDate, includeTunings);
                allServices.AddRange(serviceList);
            }

            if (!serviceFilter.CardType.HasValue || ((serviceFilter.CardType & CardType.Atsc) == CardType.Atsc))
            {
                serviceList = GetAtscServicesQuery(db, serviceFilter, providerName, serviceName, scanDate, includeTunings);
                allServices.AddRange(serviceList);
            }

            if (allServices.Count > 0)
            {
                foreach (Service service in allServices)
                {
                    // The first row wins, so for a service in both the DvbS and DvbC tables the
                    // DvbS copy, with its DvbS tuning, is kept.
                    if (!dict.ContainsKey(service.ServiceId))
                    {
                        dict.Add(service.ServiceId, service);
                    }
                }
            }

            var services = new List<Service>(dict.Values);
            // The final order is by display name only. The Sequence ordering from the queries only
            // decides which duplicate row is seen first.
            services.Sort((s1, s2) => s1.DisplayName.CompareTo(s2.DisplayName));
            return services;
        }

        /// <summary>
        /// Runs the shared query against DvbCTuning.
        /// </summary>
        private static List<Service> GetDvbCServicesQuery(RecorderDatabase db, ServiceFilter serviceFilter, string providerName, string serviceName, DateTime? scanDate, bool includeTunings)
        {
            Sql sql = GetSql("DvbCTuning", serviceFilter, providerName, serviceName, scanDate);

            // Each row is split into service, tuning and channel link. The query always reads the
            // tuning, but it is attached only when includeTunings is set, while the channel link
            // is always attached.
            return db.Context.Fetch<Service, DvbCTuning, ServiceChannelLink, Service>((s, t, l) =>
                                                           {
                                                               if (includeTunings)
                                                               {
                                                                   s.DvbCTuning = t;
                                                               }
                                                               s.ServiceChannelLink = l;
                                                               return s;
                                                           }, sql);
        }

        private static List<Service> GetDvbSServicesQuery(RecorderDatabase db, ServiceFilter serviceFilter, string providerName, string serviceName, DateTime? scanDate, bool includeTunings)
        {
            Sql sql = GetSql("DvbSTuning", serviceFilter, providerName, serviceName, scanDate);

            // Same mapping as the DvbC query, applied to DvbS tuning rows.
            return db.Context.Fetch<Service, DvbSTuning, ServiceChannelLink, Service>((s, t, l) =>
                                                           {
                                                               if (includeTunings)
                                                               {
                                                                   s.DvbSTuning = t;
                                                               }
                                                               s.ServiceChannelLink = l;
                                                               return s;
                                                           }, sql);
        }

        private static List<Service> GetDvbTServicesQuery(RecorderDatabase db, ServiceFilter serviceFilter, string providerName, string serviceName, DateTime? scanDate, bool includeTunings)
        {
            Sql sql = GetSql("DvbTTuning", serviceFilter, providerName, serviceName, scanDate);

            // Same mapping as the DvbC query, applied to DvbT tuning rows.
            return db.Context.Fetch<Service, DvbTTuning, ServiceChannelLink, Service>((s, t, l) =>
                                                           {
                                                               if (includeTunings)
                                                               {
                                                                   s.DvbTTuning = t;
                                                               }
                                                               s.ServiceChannelLink = l;
                                                               return s;
                                                           }, sql);
        }

        private static List<Service> GetAtscServicesQuery(RecorderDatabase db, ServiceFilter serviceFilter, string providerName, string serviceName, DateTime? scanDate, bool includeTunings)
        {
            Sql sql = GetSql("AtscTuning", serviceFilter, providerName, serviceName, scanDate);

            // Same mapping as the DvbC query, applied to ATSC tuning rows.
            return db.Context.Fetch<Service, AtscTuning, ServiceChannelLink, Service>((s, t, l) =>
                {
                    if (includeTunings)
                    {
                        s.AtscTuning = t;
                    }
                    s.ServiceChannelLink = l;
                    return s;
                }, sql);
        }

        /// <summary>
        /// Builds the query shared by all four card types. It starts from the tuning table, so only
        /// services with a row there are returned. It left-joins the channel link, so services
        /// without one are kept.
        /// </summary>
        private static Sql GetSql(string tuningTableName, ServiceFilter serviceFilter, string providerName, string serviceName, DateTime? scanDate)
        {
            // The service type is passed as its integer value.
            var sql = Sql.Builder.Select("Service.*, " + tuningTableName + ".*, ServiceChannelLink.*")
                                .From(tuningTableName)
                                .InnerJoin("Service").On(tuningTableName + ".ServiceId = Service.ServiceId")
                                .LeftJoin("ServiceChannelLink").On("Service.ServiceId = ServiceChannelLink.ServiceId")
                                .Where("Service.ServiceType = @0", (int)serviceFilter.ServiceType);
            // A null provider or service name skips that condition rather than matching an empty
            // value.
            if (providerName != null)
            {
                sql = sql.Where(tuningTableName + ".ProviderName = @0", providerName);
            }
            if (serviceName != null)
            {
                // This is a substring match, so a name of News finds any display name containing
                // it. A % or _ in serviceName acts as a LIKE wildcard.
                sql = sql.Where("Service.DisplayName LIKE @0", "%" + serviceName + "%");
            }
            // FTA selects free-to-air rows, and any other value except All selects rows with
            // IsFreeToAir false.
            if (serviceFilter.EncryptionFilter != EncryptionFilter.All)
            {
                sql = sql.Where(tuningTableName + ".IsFreeToAir=@0", serviceFilter.EncryptionFilter == EncryptionFilter.FTA);
            }
            if (serviceFilter.VisibilityFilter != VisibilityFilter.All)
            {
                sql = sql.Where("Service.Visible=@0", serviceFilter.VisibilityFilter == VisibilityFilter.Visible);
            }
            if (scanDate.HasValue)
            {
                // SQLite's datetime() normalizes the stored value to yyyy-MM-dd HH:mm:ss, and the
                // parameter is formatted to the same text in the invariant culture. Matching is
                // therefore to the whole second, and fractions are ignored.
                sql = sql.Where("datetime(Service.LastScanUpdateTime) = @0", scanDate.Value.ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture));
            }
            // NPoco's Sql builder appends to the same object, so the ordering is kept even though
            // the return value is not assigned.
            sql.OrderBy("Service.Sequence, Service.DisplayName");
            return sql;
        }
    }
}
