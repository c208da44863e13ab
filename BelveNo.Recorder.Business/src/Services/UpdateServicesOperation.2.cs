/*
 * Writes back a batch of services, with any tunings they carry, by attaching each one to a new
 * transactional context as modified. Everything is then submitted and committed together. After
 * that, the linked-services cache is cleared so it reloads the new values.
 */
using System.Collections.Generic;
using BelveNo.Recorder.Business.Common;
using BelveNo.Recorder.BusinessEntities;

namespace BelveNo.Recorder.Business.Services
{
    class UpdateServicesOperation : DbOperation
    {
        public void Execute(IList<Service> services)
        {
            using (RecorderTunerEntities db = new RecorderTunerEntities(true))
            {
                foreach (Service service in services)
                {
                    // Attach with true marks the entity as modified, so SubmitChanges issues an
                    // update for it and does not expect to find it tracked.
                    db.Services.Attach(service, true);
                    // Only tunings that are present are attached. A null tuning leaves its row as
                    // it is and does not delete it.
                    if (service.AtscTuning != null)
                    {
                        db.AtscTunings.Attach(service.AtscTuning, true);
                    }
                    if (service.DvbCTuning != null)
                    {
                        db.DvbCTunings.Attach(service.DvbCTuning, true);
                    }
                    if (service.DvbSTuning != null)
                    {
                        db.DvbSTunings.Attach(service.DvbSTuning, true);
                    }
                    if (service.DvbTTuning != null)
                    {
                        db.DvbTTunings.Attach(service.DvbTTuning, true);
                    }
                }
                db.SubmitChanges();
                db.CommitTransaction();
            }

            // This runs only after the commit has succeeded and the context is disposed. If
            // SubmitChanges throws, the cache is left alone.
            RecorderTuner.LinkedServicesCache.Invalidate();
        }
    }
}
