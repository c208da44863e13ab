/*
 * Splits a merged service back into one service per card type linked to it, inside one
 * transaction. For each card link, the card's type chooses a tuning. The first card of a type
 * creates a new service that takes over that tuning and clears that flag on the merged service.
 * Later cards of the same type reuse the new service through a dictionary keyed by tuning flag.
 * Each card link is moved to its new service, the merged service is deleted at the end, and the
 * linked-services cache is invalidated after the transaction completes.
 */
using System;
using System.Collections.Generic;
using BelveNo.Common;
using BelveNo.DataContracts;
using BelveNo.Recorder.Business.Common;
using BelveNo.Recorder.Business.Data;
using BelveNo.Recorder.DataContracts;

namespace BelveNo.Recorder.Business.Services
{
  internal class UndoMergeServiceOperation : DbOperation
  {
    public void Execute(Guid serviceId)
    {
      using (var db = new RecorderDatabase(true))
      {
        var mergedService = new GetServiceByIdOperation().Execute(db, serviceId);

        // Clearing a flag on mergedService sends later cards of that type to the else branch,
        // which reads the service created for that type from here.
        var differentServices = new Dictionary<TuningFlags, Service>();

        // Links to cards that no longer exist are skipped and not moved.
        var cardIdsList = db.Context.FetchWhere<CardService>((CardService cs) => cs.ServiceId == mergedService.ServiceId);
        foreach (var cardService in cardIdsList)
        {
          var card = db.Context.SingleOrDefaultById<Card>(cardService.CardId);
          if (card != null)
          {
            Service differentService = null;
            switch (card.CardType)
            {
              case CardType.Atsc:
                if ((mergedService.TuningFlags & TuningFlags.Atsc) == TuningFlags.Atsc)
                {
                  // The tuning is read again by its ID; when found it is re-pointed to the new
                  // service and its Name becomes the new service's display name.
                  var atscTuning = db.Context.SingleOrDefaultById<AtscTuning>(mergedService.AtscTuning.AtscTuningId);
                  differentService = CreateService(mergedService, atscTuning, TuningFlags.Atsc);
                  db.Context.Insert(differentService);
                  if (atscTuning != null)
                  {
                    atscTuning.ServiceId = differentService.ServiceId;
                    db.Context.Update(atscTuning);
                  }
                  // Once cleared, the flag makes a second ATSC card reuse the service made here;
                  // e.g. two ATSC cards produce one new service with two card links.
                  mergedService.TuningFlags &= ~TuningFlags.Atsc;
                  differentServices.Add(TuningFlags.Atsc, differentService);
                }
                else
                {
                  // Depends on the branch above having run for an earlier card; if the merged
                  // service never had the flag, the key is missing and the indexer throws.
                  differentService = differentServices[TuningFlags.Atsc];
                }
                break;

              case CardType.DvbC:
                if ((mergedService.TuningFlags & TuningFlags.DvbC) == TuningFlags.DvbC)
                {
                  var dvbCTuning = db.Context.SingleOrDefaultById<DvbCTuning>(mergedService.DvbCTuning.DvbCTuningId);
                  differentService = CreateService(mergedService, dvbCTuning, TuningFlags.DvbC);
                  db.Context.Insert(differentService);
                  if (dvbCTuning != null)
                  {
                    dvbCTuning.ServiceId = differentService.ServiceId;
                    db.Context.Update(dvbCTuning);
                  }
                  mergedService.TuningFlags &= ~TuningFlags.DvbC;
                  differentServices.Add(TuningFlags.DvbC, differentService);
                }
                else
                {
                  differentService = differentServices[TuningFlags.DvbC];
                }
                break;

              case CardType.DvbT:
                if ((mergedService.TuningFlags & TuningFlags.DvbT) == TuningFlags.DvbT)
                {
                  var dvbTTuning = db.Context.SingleOrDefaultById<DvbTTuning>(mergedService.DvbTTuning.DvbTTuningId);
                  differentService = CreateService(mergedService, dvbTTuning, TuningFlags.DvbT);
                  db.Context.Insert(differentService);
                  if (dvbTTuning != null)
                  {
                    dvbTTuning.ServiceId = differentService.ServiceId;
                    db.Context.Update(dvbTTuning);
                  }
                  mergedService.TuningFlags &= ~TuningFlags.DvbT;
                  differentServices.Add(TuningFlags.DvbT, differentService);
                }
                else
                {
                  differentService = differentServices[TuningFlags.DvbT];
                }
                break;

              case CardType.DvbS:
                if ((mergedService.TuningFlags & TuningFlags.DvbS) == TuningFlags.DvbS)
                {
                  var dvbSTuning = db.Context.SingleOrDefaultById<DvbSTuning>(mergedService.DvbSTuning.DvbSTuningId);
                  differentService = CreateService(mergedService, dvbSTuning, TuningFlags.DvbS);
                  db.Context.Insert(differentService);
                  if (dvbSTuning != null)
                  {
                    dvbSTuning.ServiceId = differentService.ServiceId;
                    db.Context.Update(dvbSTuning);
                  }
                  mergedService.TuningFlags &= ~TuningFlags.DvbS;
                  differentServices.Add(TuningFlags.DvbS, differentService);
                }
                else
                {
                  differentService = differentServices[TuningFlags.DvbS];
                }
                break;
            }

            // Cards of other types leave differentService null, so their link is not moved.
            if (differentService != null)
            {
              // Link card to new service.
              db.Context.Insert(new CardService() { CardId = cardService.CardId, ServiceId = differentService.ServiceId });
              db.Context.DeleteWhere((CardService cs) => cs.CardId == cardService.CardId && cs.ServiceId == cardService.ServiceId);
            }
          }
        }

        // Get rid of the service we just un-merged.
        db.Context.Delete(mergedService);

        db.CompleteTransaction();
      }
      RecorderService.LinkedServicesCache.Invalidate();
    }

    /// <summary>
    /// The new service copies type, LCN, sequence and scan time from the merged service. It gets a
    /// fresh sequential GUID, only the one tuning flag, and is always visible. The name comes from
    /// the tuning, or from the merged service when no tuning was found.
    /// </summary>
    private Service CreateService(Service mergedService, ITuning tuning, TuningFlags tuningFlags)
    {
      return new Service()
      {
        ServiceId = Utility.NewSequentialGuid(false),
        ServiceType = mergedService.ServiceType,
        DisplayName = (tuning == null) ? mergedService.DisplayName : tuning.Name,
        LastScanUpdateTime = mergedService.LastScanUpdateTime,
        LogicalChannelNumber = mergedService.LogicalChannelNumber,
        Sequence = mergedService.Sequence,
        TuningFlags = tuningFlags,
        Visible = true
      };
    }

  }
}
