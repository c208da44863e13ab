/*
 * Finds the satellite row for a card at a given orbital position and returns it detached, or null
 * if none exists. The two-argument overload wraps the other in its own data context.
 */
using System;
using System.Linq;
using BelveNo.Recorder.Business.Common;
using BelveNo.Recorder.BusinessEntities;
using BelveNo.Recorder.Business.Tuning.Configuration;
using BelveNo.Recorder.Entities;

namespace BelveNo.Recorder.Business.Tuning
{
  internal class GetSatelliteOperation : DbOperation
  {
    public Satellite Execute(Guid cardId, int orbitalPosition)
    {
      using (var db = new RecorderTunerEntities())
      {
        return Execute(db, cardId, orbitalPosition);
      }
    }

    public Satellite Execute(RecorderTunerEntities db, Guid cardId, int orbitalPosition)
    {
      // SingleOrDefault throws if more than one row matches the card and position.
      var satellite = db.Satellites.SingleOrDefault(s => s.CardId == cardId && s.OrbitalPosition == orbitalPosition);
      if (satellite != null)
      {
        satellite.Detach();
      }
      return satellite;
    }
  }
}
