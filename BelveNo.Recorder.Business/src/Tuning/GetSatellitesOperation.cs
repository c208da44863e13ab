/*
 * Loads a card's satellites sorted by DiSEqC and then by orbital position, either in a new context
 * or the caller's.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BelveNo.Recorder.BusinessEntities;
using BelveNo.Recorder.Business.Common;
using BelveNo.Recorder.Business.Components;
using BelveNo.Recorder.Business.Tuning.Configuration;

namespace BelveNo.Recorder.Business.Tuning
{
    internal class GetSatellitesOperation : DbOperation
    {
        public IList<Satellite> Execute(Guid cardId)
        {
            using (RecorderTunerEntities db = new RecorderTunerEntities())
            {
                return Execute(db, cardId);
            }
        }

        public IList<Satellite> Execute(RecorderTunerEntities db, Guid cardId)
        {
            List<Satellite> satellites = (from s in db.Satellites where s.CardId == cardId orderby s.DiSEqC, s.OrbitalPosition select s).ToList();
            // Detaching lets callers keep using the entities after the context is disposed and
            // attach them to another context later, as SaveSatellitesOperation does.
            satellites.ForEach(s => s.Detach());
            return satellites;
        }

    } // class
} // namespace
