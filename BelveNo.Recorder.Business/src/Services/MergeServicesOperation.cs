/*
 * Merges several services into the first one listed, inside one transaction. For each later
 * service, every tuning type the first service lacks is moved to it by changing the tuning's
 * ServiceId, and the matching flag is set. The later service and its channel links are then
 * deleted, and its card links are moved to the first service without creating duplicates. Lists
 * with fewer than two IDs do nothing, and the linked-services cache is invalidated only after the
 * transaction completes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BelveNo.Recorder.Business.Common;
using BelveNo.Recorder.Business.Data;
using BelveNo.Recorder.DataContracts;

namespace BelveNo.Recorder.Business.Services
{
  internal class MergeServicesOperation : DbOperation
  {
    public void Execute(IList<Guid> services)
    {
      if (services != null && services.Count > 1)
      {
        using (var db = new RecorderDatabase(true))
        {
          Service mergedService = null;
          // The first ID becomes the merge target; each later ID is folded into it one at a time.
          foreach (var serviceId in services)
          {
            if (mergedService == null)
            {
              mergedService = new GetServiceByIdOperation().Execute(db, serviceId);
            }
            else
            {
              var service = new GetServiceByIdOperation().Execute(db, serviceId);
              // Take over tuning for the service that has it. This can happen because of
              // overlapping service tuning between different tuners.
              if (mergedService.AtscTuning == null && service.AtscTuning != null)
              {
                // Changing ServiceId moves the existing tuning row instead of copying it; e.g.
                // merging a service with DVB-S into one with only DVB-T moves the DVB-S row and
                // adds the DvbS flag.
                service.AtscTuning.ServiceId = mergedService.ServiceId;
                db.Context.Update(service.AtscTuning);
                mergedService.TuningFlags |= TuningFlags.Atsc;
              }
              if (mergedService.DvbCTuning == null && service.DvbCTuning != null)
              {
                service.DvbCTuning.ServiceId = mergedService.ServiceId;
                db.Context.Update(service.DvbCTuning);
                mergedService.TuningFlags |= TuningFlags.DvbC;
              }
              if (mergedService.DvbSTuning == null && service.DvbSTuning != null)
              {
                service.DvbSTuning.ServiceId = mergedService.ServiceId;
                db.Context.Update(service.DvbSTuning);
                mergedService.TuningFlags |= TuningFlags.DvbS;
              }
              if (mergedService.DvbTTuning == null && service.DvbTTuning != null)
              {
                service.DvbTTuning.ServiceId = mergedService.ServiceId;
                db.Context.Update(service.DvbTTuning);
                mergedService.TuningFlags |= TuningFlags.DvbT;
              }
              // Remove the service we're merging into the merged service.
              db.Context.Delete(service);
              // Update the merged service tuning flags.
              db.Context.Update(mergedService);
              // Get rid of the channel links of the service we're merging.
              db.Context.DeleteWhere((ServiceChannelLink cl) => cl.ServiceId == service.ServiceId);
              // Move the card links of the service we're merging to the merged service.
              var cardIdsList = db.Context.FetchWhere<CardService>((CardService cs) => cs.ServiceId == service.ServiceId);
              // For each card linked to the absorbed service, a link to the target is added unless
              // one exists, then the old link is removed, so a card linked to both ends with a
              // single link.
              foreach (var cardService in cardIdsList)
              {
                if (!db.Context.FetchWhere<CardService>((CardService cs) => cs.CardId == cardService.CardId && cs.ServiceId == mergedService.ServiceId).Any())
                {
                  db.Context.Insert(new CardService() {  CardId = cardService.CardId, ServiceId = mergedService.ServiceId });
                }
                db.Context.DeleteWhere((CardService cs) => cs.CardId == cardService.CardId && cs.ServiceId == cardService.ServiceId);
              }
            }
          }

          db.CompleteTransaction();
        }
        // Runs after the using block, so the cache is cleared only once the transaction has
        // completed.
        RecorderService.LinkedServicesCache.Invalidate();
      }
    }

  }
}
