/*
 * Lists up to ten of the most recent distinct LastScanUpdateTime values from the Service table,
 * newest first. NPoco's paged Fetch takes page 1 with 10 items per page.
 */
using System;
using System.Collections.Generic;
using BelveNo.Recorder.Business.Common;
using BelveNo.Recorder.Business.Data;
using BelveNo.Recorder.DataContracts;
using NPoco;

namespace BelveNo.Recorder.Business.Services
{
    internal class GetServiceScanDatesByCardTypeOperation : DbOperation
    {
        public IList<DateTime> Execute(CardType cardType)
        {
            using (var db = new RecorderDatabase())
            {
                // This overload opens and disposes its own RecorderDatabase.
                return Execute(db, cardType);
            }
        }

        public IList<DateTime> Execute(RecorderDatabase db, CardType cardType)
        {
            return db.Context.Fetch<DateTime>(1, 10, Sql.Builder.Select("DISTINCT LastScanUpdateTime").From("Service").OrderBy("LastScanUpdateTime DESC"));
        }
    }
}
