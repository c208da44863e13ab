/*
 * Tells whether a service is linked to a card by counting the matching card-service rows.
 */
using System;
using System.Linq;
using BelveNo.Recorder.Business.Common;
using BelveNo.Recorder.BusinessEntities;

namespace BelveNo.Recorder.Business.Services
{
  internal class IsServiceAvailableOnCardOperation : DbOperation
  {
    public bool Execute(Guid cardId, Guid serviceId)
    {
      using (var db = new RecorderTunerEntities())
      {
        return Execute(db, cardId, serviceId);
      }
    }

    public bool Execute(RecorderTunerEntities db, Guid cardId, Guid serviceId)
    {
      int count = db.CardServices.Count(cc => cc.CardId == cardId && cc.ServiceId == serviceId);
      // Exactly one link counts as available; zero links, or duplicate links, return false.
      return count == 1;
    }
  }
}
