/*
 * Fetches one service by id together with its ATSC, DVB-C, DVB-S and DVB-T tuning rows. Left joins
 * are used, so a service that has only some tuning types still comes back.
 */
using System;
using System.Linq;
using BelveNo.DataContracts;
using BelveNo.Recorder.Business.Common;
using BelveNo.Recorder.Business.Data;
using BelveNo.Recorder.DataContracts;

namespace BelveNo.Recorder.Business.Services
{
    internal class GetServiceByIdOperation : DbOperation
    {
        public Service Execute(Guid serviceId)
        {
            using (var db = new RecorderDatabase())
            {
                return Execute(db, serviceId);
            }
        }

        public Service Execute(RecorderDatabase db, Guid serviceId)
        {
            var sql = NPoco.Sql.Builder
                .Select("Service.*, AtscTuning.*, DvbCTuning.*, DvbSTuning.*, DvbTTuning.*")
                .From("Service")
                .LeftJoin("AtscTuning").On("Service.ServiceId = AtscTuning.ServiceId")
                .LeftJoin("DvbCTuning").On("Service.ServiceId = DvbCTuning.ServiceId")
                .LeftJoin("DvbSTuning").On("Service.ServiceId = DvbSTuning.ServiceId")
                .LeftJoin("DvbTTuning").On("Service.ServiceId = DvbTTuning.ServiceId")
                .Where("Service.ServiceId = @0", serviceId);
            // NPoco splits each joined row into the five objects, and the lambda attaches the four
            // tunings to the service. SingleOrDefault yields null when no row matches and throws
            // if the joins produce more than one row.
            return db.Context.Fetch<Service, AtscTuning, DvbCTuning, DvbSTuning, DvbTTuning, Service>((s, at, ct, st, tt) => { s.AtscTuning = at; s.DvbCTuning = ct; s.DvbSTuning = st; s.DvbTTuning = tt; return s; }, sql)
                .SingleOrDefault();
        }
    }
}
