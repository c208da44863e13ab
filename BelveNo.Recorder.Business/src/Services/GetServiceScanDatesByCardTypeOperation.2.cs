/*
 * Returns the distinct last-scan update times of all services, newest first, either through its
 * own database context or through one the caller supplies.
 */
namespace BelveNo.Recorder.Business.Services
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using BelveNo.Recorder.BusinessEntities;
    using BelveNo.Recorder.Business.Common;
    using BelveNo.Recorder.Constants;

    internal class GetServiceScanDatesByCardTypeOperation : DbOperation
    {
        public IList<DateTime> Execute(CardType cardType)
        {
            // The context is disposed when the using block ends, so the list must already be
            // filled before returning.
            using (RecorderTunerEntities db = new RecorderTunerEntities())
            {
                return Execute(db, cardType);
            }
        }

        public IList<DateTime> Execute(RecorderTunerEntities db, CardType cardType)
        {
            var serviceDates = (from s in db.Services select s.LastScanUpdateTime).Distinct();
            // Copying into a List runs the query now; a lazy result would fail once the context is
            // disposed.
            return new List<DateTime>(from s in serviceDates orderby s descending select s);
        }
    }
}
