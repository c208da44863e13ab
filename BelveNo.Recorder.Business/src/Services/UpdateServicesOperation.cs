/*
 * Writes each given service back to the database, along with any tuning objects it carries, and
 * commits them together. It then invalidates the linked-services cache so later reads pick up the
 * new values.
 */
using System.Collections.Generic;
using BelveNo.Recorder.Business.Common;
using BelveNo.Recorder.DataContracts;

namespace BelveNo.Recorder.Business.Services
{
  internal class UpdateServicesOperation : DbOperation
  {
    public void Execute(IList<Service> services)
    {
      using (var db = new Data.RecorderDatabase(true))
      {
        foreach (var service in services)
        {
          db.Context.Update(service);
          // A null tuning object is skipped, and its stored row is left as it is.
          if (service.AtscTuning != null)
          {
            db.Context.Update(service.AtscTuning);
          }
          if (service.DvbCTuning != null)
          {
            db.Context.Update(service.DvbCTuning);
          }
          if (service.DvbSTuning != null)
          {
            db.Context.Update(service.DvbSTuning);
          }
          if (service.DvbTTuning != null)
          {
            db.Context.Update(service.DvbTTuning);
          }
        }
        // The commit runs only after every service has been written, so an exception in the loop
        // skips it.
        db.CompleteTransaction();
      }
      RecorderService.LinkedServicesCache.Invalidate();
    }
  }
}
