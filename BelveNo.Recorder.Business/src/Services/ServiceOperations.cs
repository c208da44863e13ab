/*
 * Merges and unmerges tuner services in the recorder database. MergeServicesOperation keeps the
 * first service of a list. It moves onto that service each tuning kind it lacks from the later
 * services, together with their card links, and deletes those services. UndoMergeServiceOperation
 * goes the other way: for each card linked to a merged service it creates one new service per card
 * type holding that type's tuning, relinks the card to it, and then deletes the merged service.
 * Both submit all changes through one context, commit, and invalidate LinkedServicesCache once the
 * context is disposed.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using BelveNo.Recorder.Business.Common;
using BelveNo.Recorder.BusinessEntities;
using BelveNo.Recorder.Constants;

namespace BelveNo.Recorder.Business.Services
{
  internal class UndoMergeServiceOperation : DbOperation
  {
    /// <summary>
    /// The merged service is read through a separate operation rather than from db, so it has to be
    /// attached to db further down before it can be deleted.
    /// </summary>
    public void Execute(Guid serviceId)
    {
      Service mergedService = new GetServiceByIdOperation().Execute(serviceId);

      using (var db = new RecorderTunerEntities(true))
      {
        // Holds one new service per tuning kind: the first card of a type creates it, and later
        // cards of the same type reuse it from here.
        Dictionary<TuningFlags, Service> splitServices = new Dictionary<TuningFlags, Service>();

        List<CardService> cardServices = db.CardServices.Where(cs => (cs.ServiceId == mergedService.ServiceId)).ToList();
        foreach (CardService cardService in cardServices)
        {
          Card card = db.Cards.First(c => c.CardId == cardService.CardId);
          if (card != null)
          {
            Service splitService = null;
            switch (card.CardType)
            {
              case CardType.DvbC:
                // The flag doubles as a first-time marker, because it is cleared once the DvbC
                // service is split off, so a second DvbC card takes the else branch. Example:
                // flags DvbC|DvbT with two DvbC cards give one split service and leave the flags
                // at DvbT.
                if ((mergedService.TuningFlags & TuningFlags.DvbC) == TuningFlags.DvbC)
                {
                  splitService = CreateService(mergedService, TuningFlags.DvbC);
                  db.Services.InsertOnSubmit(splitService);
                  DvbCTuning tuning = db.DvbCTunings.First(t => (t.DvbCTuningId == mergedService.DvbCTuning.DvbCTuningId));
                  if (tuning != null)
                  {
                    // The tuning row is handed over to the new service, and the new service takes
                    // the tuning's own name instead of the merged display name copied by
                    // CreateService.
                    tuning.ServiceId = splitService.ServiceId;
                    splitService.DisplayName = tuning.Name;
                  }
                  mergedService.TuningFlags &= ~TuningFlags.DvbC;
                  splitServices.Add(TuningFlags.DvbC, splitService);
                }
                else
                {
                  splitService = splitServices[TuningFlags.DvbC];
                }
                break;
              case CardType.DvbS:
                if ((mergedService.TuningFlags & TuningFlags.DvbS) == TuningFlags.DvbS)
                {
                  splitService = CreateService(mergedService, TuningFlags.DvbS);
                  db.Services.InsertOnSubmit(splitService);
                  DvbSTuning tuning = db.DvbSTunings.First(t => (t.DvbSTuningId == mergedService.DvbSTuning.DvbSTuningId));
                  if (tuning != null)
                  {
                    tuning.ServiceId = splitService.ServiceId;
                    splitService.DisplayName = tuning.Name;
                  }
                  mergedService.TuningFlags &= ~TuningFlags.DvbS;
                  splitServices.Add(TuningFlags.DvbS, splitService);
                }
                else
                {
                  splitService = splitServices[TuningFlags.DvbS];
                }
                break;
              case CardType.DvbT:
                if ((mergedService.TuningFlags & TuningFlags.DvbT) == TuningFlags.DvbT)
                {
                  splitService = CreateService(mergedService, TuningFlags.DvbT);
                  db.Services.InsertOnSubmit(splitService);
                  DvbTTuning tuning = db.DvbTTunings.First(t => (t.DvbTTuningId == mergedService.DvbTTuning.DvbTTuningId));
                  if (tuning != null)
                  {
                    tuning.ServiceId = splitService.ServiceId;
                    splitService.DisplayName = tuning.Name;
                  }
                  mergedService.TuningFlags &= ~TuningFlags.DvbT;
                  splitServices.Add(TuningFlags.DvbT, splitService);
                }
                else
                {
                  splitService = splitServices[TuningFlags.DvbT];
                }
                break;
              case CardType.Atsc:
                if ((mergedService.TuningFlags & TuningFlags.Atsc) == TuningFlags.Atsc)
                {
                  splitService = CreateService(mergedService, TuningFlags.Atsc);
                  db.Services.InsertOnSubmit(splitService);
                  AtscTuning tuning = db.AtscTunings.First(t => (t.AtscTuningId == mergedService.AtscTuning.AtscTuningId));
                  if (tuning != null)
                  {
                    tuning.ServiceId = splitService.ServiceId;
                    splitService.DisplayName = tuning.Name;
                  }
                  mergedService.TuningFlags &= ~TuningFlags.Atsc;
                  splitServices.Add(TuningFlags.Atsc, splitService);
                }
                else
                {
                  splitService = splitServices[TuningFlags.Atsc];
                }
                break;
              case CardType.Analog:
                // Can't undo as they're never merged.
                break;
            }
            // Only cards whose type matched one of the four digital cases get a split service;
            // their link is replaced by a new one to it, and other links are left untouched.
            if (splitService != null)
            {
              db.CardServices.InsertOnSubmit(new CardService()
              {
                CardId = cardService.CardId,
                ServiceId = splitService.ServiceId
              });
              db.CardServices.DeleteOnSubmit(cardService);
            }
          }
        }

        // Attach with asModified true registers the externally loaded entity with this context,
        // including the flags cleared above, so DeleteOnSubmit can act on it.
        db.Services.Attach(mergedService, true);
        db.Services.DeleteOnSubmit(mergedService);

        // The inserts, tuning moves, link changes and delete all go out in one SubmitChanges, and
        // CommitTransaction follows it.
        db.SubmitChanges();
        db.CommitTransaction();
      }

      // The cache is invalidated after the using block, once the context is committed and
      // disposed.
      RecorderTuner.LinkedServicesCache.Invalidate();
    }

    /// <summary>
    /// Builds a copy of the merged service under a fresh id whose TuningFlags hold only the one
    /// kind being split off.
    /// </summary>
    private Service CreateService(Service mergedService, TuningFlags tuningFlags)
    {
      return new Service()
      {
        ServiceId = Guid.NewGuid(), // Generate new ID, we don't want to undo the merge so that both (new) services are used in existing recording schedules.
        ServiceType = mergedService.ServiceType,
        DisplayName = mergedService.DisplayName,
        LastScanUpdateTime = mergedService.LastScanUpdateTime,
        LogicalChannelNumber = mergedService.LogicalChannelNumber,
        Sequence = mergedService.Sequence,
        TuningFlags = tuningFlags,
        Visible = true // Just turn always visible ON now.
      };
    }
  }

  internal class MergeServicesOperation : DbOperation
  {
    public void Execute(IList<Guid> services)
    {
      // A null list or a single id has nothing to merge and leaves the database unchanged.
      if ((services == null) || (services.Count <= 1))
      {
        return;
      }

      using (var db = new RecorderTunerEntities(true))
      {
        Service mergedService = null;
        // Holds the cards already linked to the kept service; it grows as links are moved, so no
        // card ends up linked twice.
        HashSet<Guid> linkedCardIds = null;
        foreach (var serviceId in services)
        {
          if (mergedService == null)
          {
            // Read attached (GetServiceByIdOperation detaches), so the merge's changes are submitted.
            mergedService = db.Services.Single(s => s.ServiceId == serviceId);
            linkedCardIds = new HashSet<Guid>(db.CardServices.Where(cs => cs.ServiceId == serviceId).Select(cs => cs.CardId));
          }
          else
          {
            var service = db.Services.Single(s => s.ServiceId == serviceId);
            // Each tuning kind is moved only if the kept service has none of it; when both have
            // one, the kept service's tuning stays and the flag is not changed.
            if ((mergedService.AtscTuning == null) && (service.AtscTuning != null))
            {
              service.AtscTuning.Service = mergedService;
              mergedService.TuningFlags |= BelveNo.Recorder.Constants.TuningFlags.Atsc;
            }
            if ((mergedService.DvbCTuning == null) && (service.DvbCTuning != null))
            {
              service.DvbCTuning.Service = mergedService;
              mergedService.TuningFlags |= BelveNo.Recorder.Constants.TuningFlags.DvbC;
            }
            if ((mergedService.DvbSTuning == null) && (service.DvbSTuning != null))
            {
              service.DvbSTuning.Service = mergedService;
              mergedService.TuningFlags |= BelveNo.Recorder.Constants.TuningFlags.DvbS;
            }
            if ((mergedService.DvbTTuning == null) && (service.DvbTTuning != null))
            {
              service.DvbTTuning.Service = mergedService;
              mergedService.TuningFlags |= BelveNo.Recorder.Constants.TuningFlags.DvbT;
            }

            db.Services.DeleteOnSubmit(service);

            // Tuner links of the deleted service are moved onto the kept service so its cards can
            // still tune it; a card that already has a link to the kept service keeps that one.
            List<CardService> cardServices = db.CardServices.Where(cs => (cs.ServiceId == service.ServiceId)).ToList();
            foreach (CardService cardService in cardServices)
            {
              // HashSet.Add returns false for a card already in the set. Example: the kept service
              // is on card A and this service is on cards A and B, so the A link is only deleted,
              // while B gets a new link to the kept service and joins the set.
              if (linkedCardIds.Add(cardService.CardId))
              {
                db.CardServices.InsertOnSubmit(new CardService()
                {
                  CardId = cardService.CardId,
                  ServiceId = mergedService.ServiceId
                });
              }
              db.CardServices.DeleteOnSubmit(cardService);
            }
          }
        }

        // All merges in the list are submitted together and then committed.
        db.SubmitChanges();
        db.CommitTransaction();
      }

      RecorderTuner.LinkedServicesCache.Invalidate();
    }
  }
}
