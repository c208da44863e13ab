/*
 * Makes the card's stored satellites match the given list in one transaction, matching them by
 * SatelliteId. For example, with A and B stored and B and C given, B is updated, A deleted and C
 * inserted.
 */
using System;
using System.Collections.Generic;
using BelveNo.Recorder.BusinessEntities;
using BelveNo.Recorder.Business.Common;
using BelveNo.Recorder.Business.Components;
using BelveNo.Recorder.Business.Tuning.Configuration;

namespace BelveNo.Recorder.Business.Tuning
{
    internal class SaveSatellitesOperation : DbOperation
    {
        public void Execute(Guid cardId, IList<Satellite> satellites)
        {
            // Copied so matched entries can be removed without changing the caller's list;
            // whatever is left afterwards gets inserted.
            List<Satellite> newSatellites = new List<Satellite>(satellites);
            // Read in a separate context before the transactional one opens; the results come back
            // detached, so they can be attached below.
            List<Satellite> dbSatellites = new List<Satellite>(new GetSatellitesOperation().Execute(cardId));
            using (RecorderTunerEntities db = new RecorderTunerEntities(true))
            {
                foreach (Satellite satellite in dbSatellites)
                {
                    Satellite newSatellite = newSatellites.Find(s => s.SatelliteId == satellite.SatelliteId);
                    if (newSatellite != null)
                    {
                        newSatellite.CardId = cardId;
                        newSatellites.Remove(newSatellite);
                        // Attaching with true marks the incoming entity as modified, so its values
                        // are written over the stored row.
                        db.Satellites.Attach(newSatellite, true);
                    }
                    else
                    {
                        db.Satellites.Attach(satellite);
                        // A stored satellite has to be attached to this context before it can be
                        // marked for deletion.
                        db.Satellites.DeleteOnSubmit(satellite);
                    }
                }
                foreach (Satellite satellite in newSatellites)
                {
                    satellite.CardId = cardId;
                    db.Satellites.InsertOnSubmit(satellite);
                }
                db.SubmitChanges();
                db.CommitTransaction();
            }
        }

    } // class
} // namespace
