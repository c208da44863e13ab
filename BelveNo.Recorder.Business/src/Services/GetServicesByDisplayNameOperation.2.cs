/*
 * Looks up visible services of one service type whose display name matches, and can also fill in
 * each service's tuning details from the tuning tables its flags name. The queries are compiled
 * once into static delegates shared by every instance and run against whichever context is in use.
 * One overload creates and disposes its own context around the call, while the other works with a
 * context the caller supplies and keeps open.
 */
namespace BelveNo.Recorder.Business.Services
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using BelveNo.Recorder.BusinessEntities;
    using BelveNo.Recorder.Business.Common;
    using BelveNo.Recorder.Constants;

    internal class GetServicesByDisplayNameOperation : DbOperation
    {
        #region Compiled queries

        /// <summary>
        /// DisplayName is compared by equality, not by pattern, and services whose Visible flag is
        /// false are left out.
        /// </summary>
        private static readonly Func<RecorderTunerEntities, ServiceType, string, IQueryable<Service>>
            _compiledQuery = System.Data.Linq.CompiledQuery.Compile(
                (RecorderTunerEntities db, ServiceType serviceType, string displayName)
                 => from c in db.Services
                    where (c.Visible)
                        && (c.ServiceTypeValue == (int)serviceType)
                        && (c.DisplayName == displayName)
                    select c);

        /// <summary>
        /// Each tuning query filters one tuning table by service id; the caller takes
        /// SingleOrDefault, so two rows for one service throw and no row yields null.
        /// </summary>
        private static readonly Func<RecorderTunerEntities, Guid, IQueryable<AtscTuning>>
            _compiledAtscQuery = System.Data.Linq.CompiledQuery.Compile(
                (RecorderTunerEntities db, Guid serviceId)
                 => from t in db.AtscTunings
                    where t.ServiceId == serviceId
                    select t);

        private static readonly Func<RecorderTunerEntities, Guid, IQueryable<DvbCTuning>>
            _compiledDvbCQuery = System.Data.Linq.CompiledQuery.Compile(
                (RecorderTunerEntities db, Guid serviceId)
                 => from t in db.DvbCTunings
                    where t.ServiceId == serviceId
                    select t);

        private static readonly Func<RecorderTunerEntities, Guid, IQueryable<DvbSTuning>>
            _compiledDvbSQuery = System.Data.Linq.CompiledQuery.Compile(
                (RecorderTunerEntities db, Guid serviceId)
                 => from t in db.DvbSTunings
                    where t.ServiceId == serviceId
                    select t);

        private static readonly Func<RecorderTunerEntities, Guid, IQueryable<DvbTTuning>>
            _compiledDvbTQuery = System.Data.Linq.CompiledQuery.Compile(
                (RecorderTunerEntities db, Guid serviceId)
                 => from t in db.DvbTTunings
                    where t.ServiceId == serviceId
                    select t);

        #endregion

        public IList<Service> Execute(ServiceType serviceType, string displayName, bool includeTunings)
        {
            using (RecorderTunerEntities db = new RecorderTunerEntities())
            {
                return Execute(db, serviceType, displayName, includeTunings);
            }
        }

        public IList<Service> Execute(RecorderTunerEntities db, ServiceType serviceType, string displayName, bool includeTunings)
        {
            // ToList runs the query once, so the results exist before the tuning lookups and
            // before any disposal of the context.
            var services = _compiledQuery.Invoke(db, serviceType, displayName).ToList();
            if (includeTunings)
            {
                foreach (Service service in services)
                {
                    // TuningFlags is tested bit by bit, so a service can carry several tuning
                    // kinds; with both Atsc and DvbT set, two tuning records are loaded.
                    if (((int)service.TuningFlags & (int)TuningFlags.Atsc) != 0)
                    {
                        service.AtscTuning = _compiledAtscQuery.Invoke(db, service.ServiceId).SingleOrDefault();
                    }
                    if (((int)service.TuningFlags & (int)TuningFlags.DvbC) != 0)
                    {
                        service.DvbCTuning = _compiledDvbCQuery.Invoke(db, service.ServiceId).SingleOrDefault();
                    }
                    if (((int)service.TuningFlags & (int)TuningFlags.DvbS) != 0)
                    {
                        service.DvbSTuning = _compiledDvbSQuery.Invoke(db, service.ServiceId).SingleOrDefault();
                    }
                    if (((int)service.TuningFlags & (int)TuningFlags.DvbT) != 0)
                    {
                        service.DvbTTuning = _compiledDvbTQuery.Invoke(db, service.ServiceId).SingleOrDefault();
                    }

                    // Detach is called only when tunings were requested; services returned without
                    // tunings skip this step.
                    service.Detach();
                }
            }
            // When no visible service matches, this is an empty list rather than null.
            return services;
        }
    }
}
