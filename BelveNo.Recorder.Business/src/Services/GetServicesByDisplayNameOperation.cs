/*
 * Finds visible services of one service type whose display name matches exactly, optionally
 * loading their tuning rows. The SELECT and FROM depend on includeTunings, the shared filters and
 * ordering are appended afterwards, and the same flag then chooses the matching fetch shape.
 */
using System.Collections.Generic;
using System.Linq;
using BelveNo.DataContracts;
using BelveNo.Recorder.Business.Common;
using BelveNo.Recorder.Business.Data;
using BelveNo.Recorder.DataContracts;

namespace BelveNo.Recorder.Business.Services
{
    internal class GetServicesByDisplayNameOperation : DbOperation
    {
        public IList<Service> Execute(ServiceType serviceType, string displayName, bool includeTunings)
        {
            using (var db = new RecorderDatabase())
            {
                return Execute(db, serviceType, displayName, includeTunings);
            }
        }

        public IList<Service> Execute(RecorderDatabase db, ServiceType serviceType, string displayName, bool includeTunings)
        {
            var sql = NPoco.Sql.Builder;
            if (includeTunings)
            {
                sql = sql.Select("Service.*, AtscTuning.*, DvbCTuning.*, DvbSTuning.*, DvbTTuning.*")
                    .From("Service")
                    .LeftJoin("AtscTuning").On("Service.ServiceId = AtscTuning.ServiceId")
                    .LeftJoin("DvbCTuning").On("Service.ServiceId = DvbCTuning.ServiceId")
                    .LeftJoin("DvbSTuning").On("Service.ServiceId = DvbSTuning.ServiceId")
                    .LeftJoin("DvbTTuning").On("Service.ServiceId = DvbTTuning.ServiceId");
            }
            else
            {
                // Without tunings only Service columns are read, so this operation leaves the
                // tuning properties unset.
                sql = sql.Select("*").From("Service");
            }
            // NPoco joins successive Where calls with AND, so all three conditions must hold.
            sql = sql.Where("Service.ServiceType = @0", serviceType);
            sql = sql.Where("Service.Visible = @0", true);
            sql = sql.Where("Service.DisplayName = @0", displayName);
            // Display names are all equal here, so rows effectively come back in Sequence order.
            sql = sql.OrderBy("Service.Sequence, Service.DisplayName");

            List<Service> services;
            if (includeTunings)
            {
                // The type list here must match the five-table SELECT above, because NPoco splits
                // each row by it before the lambda attaches the tunings.
                services = db.Context.Fetch<Service, AtscTuning, DvbCTuning, DvbSTuning, DvbTTuning, Service>((s, at, ct, st, tt) => { s.AtscTuning = at; s.DvbCTuning = ct; s.DvbSTuning = st; s.DvbTTuning = tt; return s; }, sql);
            }
            else
            {
                services = db.Context.Fetch<Service>(sql);
            }

            return services;
        }
    }
}
