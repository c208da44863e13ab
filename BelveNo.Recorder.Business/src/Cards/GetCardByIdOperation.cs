/*
 * Looks up one card by its id and returns null when no card matches. The overload without a
 * database opens and disposes its own RecorderDatabase, while the other reuses the caller's so
 * several operations can share one.
 */
using System;
using BelveNo.Recorder.Business.Common;
using BelveNo.Recorder.Business.Data;
using BelveNo.Recorder.DataContracts;

namespace BelveNo.Recorder.Business.Cards
{
    internal class GetCardByIdOperation : DbOperation
    {
        public Card Execute(Guid cardId)
        {
            using (var db = new RecorderDatabase())
            {
                return Execute(db, cardId);
            }
        }

        public Card Execute(RecorderDatabase db, Guid cardId)
        {
            return db.Context.SingleOrDefaultById<Card>(cardId);
        }
    }
}
