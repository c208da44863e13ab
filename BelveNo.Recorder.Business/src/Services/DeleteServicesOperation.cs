/*
 * Deletes services and the rows that refer to them in batches of up to 100 ids, each batch in its
 * own transaction. The linked-services cache is invalidated once, after all batches.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using NPoco;
using BelveNo.Recorder.DataContracts;
using BelveNo.Recorder.Business.Common;

namespace BelveNo.Recorder.Business.Services
{
    using Data;

    internal class DeleteServicesOperation : Operation
    {
        private const int _batchSize = 100;

        public void Execute(IList<Guid> serviceIds)
        {
            int index = 0;
            while (index < serviceIds.Count)
            {
                // With 250 ids the batches are 0–99, 100–199 and 200–249. The index advances by
                // the real batch length, so the short last batch ends the loop.
                var idsInBatch = serviceIds.Skip(index).Take(_batchSize).ToArray();
                using (var db = new RecorderDatabase(true))
                {
                    Execute(db, idsInBatch);

                    db.CompleteTransaction();
                }
                index += idsInBatch.Length;
            }
            RecorderService.LinkedServicesCache.Invalidate();
        }

        /// <summary>
        /// Runs inside the caller's transaction, which the caller completes. Tuning, link and
        /// card-service rows for the ids are deleted before the Service rows themselves.
        /// </summary>
        internal void Execute(RecorderDatabase db, Guid[] ids)
        {
            db.Context.DeleteWhere<AtscTuning>(t => ids.Contains(t.ServiceId));

            db.Context.DeleteWhere<DvbCTuning>(t => ids.Contains(t.ServiceId));

            db.Context.DeleteWhere<DvbSTuning>(t => ids.Contains(t.ServiceId));

            db.Context.DeleteWhere<DvbTTuning>(t => ids.Contains(t.ServiceId));

            db.Context.DeleteWhere<ServiceChannelLink>(l => ids.Contains(l.ServiceId));

            db.Context.DeleteWhere<CardService>(cs => ids.Contains(cs.ServiceId));

            db.Context.DeleteWhere<Service>(s => ids.Contains(s.ServiceId));
        }
    }
}
