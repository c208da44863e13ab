/*
 * Looks up the service linked to a channel by joining service-channel links to services on
 * ServiceId and filtering on LinkedChannelId. It returns null when no link exists, and
 * SingleOrDefault throws if the channel has more than one link.
 */
using System;
using System.Linq;
using BelveNo.Recorder.Business.Common;
using BelveNo.Recorder.BusinessEntities;

namespace BelveNo.Recorder.Business.Services
{
    class GetLinkedServiceOperation : DbOperation
    {
        public Service Execute(Guid channelId)
        {
            using (RecorderTunerEntities db = new RecorderTunerEntities())
            {
                Service linkedService
                    = db.ServiceChannelLinks
                    .Join(db.Services, cl => cl.ServiceId, s => s.ServiceId, (cl, s) => new { cl, s })
                    .Where(h => h.cl.LinkedChannelId == channelId)
                    .Select(h => h.s)
                    .SingleOrDefault();
                if (linkedService != null)
                {
                    // The tunings are loaded through the still-open context before Detach, because
                    // the context is disposed when the using block ends.
                    GetServiceByIdOperation.LoadServiceTunings(db, linkedService);
                    linkedService.Detach();
                }
                return linkedService;
            }
        }
    }
}
