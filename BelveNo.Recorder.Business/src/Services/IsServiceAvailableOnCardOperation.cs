/*
 * Reports whether a CardService row links the given card and service, asking NPoco's Exists with
 * both ids as the key. The overload without a database opens and disposes its own
 * RecorderDatabase.
 */
using System;
using BelveNo.Recorder.Business.Common;
using BelveNo.Recorder.Business.Data;

namespace BelveNo.Recorder.Business.Services
{
    internal class IsServiceAvailableOnCardOperation : DbOperation
    {
        public bool Execute(Guid cardId, Guid serviceId)
        {
            using (var db = new RecorderDatabase())
            {
                return Execute(db, cardId, serviceId);
            }
        }

        public bool Execute(RecorderDatabase db, Guid cardId, Guid serviceId)
        {
            return db.Context.Exists<CardService>(new { cardId, serviceId });
        }
    }
}
