/*
 * Changes which services are mapped to a card inside one context created with true and committed
 * at the end. With a filter, services it matches are unmapped when filter.Mapped is true.
 * Otherwise they are mapped, except those listed in serviceIdsToMap. Next the explicit unmap and
 * map lists are applied, and the linked-services cache is invalidated. Nothing happens when the
 * card isn't found. Both id lists must be non-null, since their Count is read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BelveNo.Recorder.BusinessEntities;
using BelveNo.Recorder.Business.Common;
using BelveNo.Recorder.Business.RecorderTuner;
using BelveNo.Recorder.Business.Cards;
using BelveNo.Recorder.Entities;

namespace BelveNo.Recorder.Business.Services
{
    internal class SaveCardMappingsOperation : DbOperation
    {
        public void Execute(Guid targetCardId, CardMappingFilter filter, IList<Guid> serviceIdsToMap, IList<Guid> serviceIdsToUnmap)
        {
            Card card = new GetCardByIdOperation().Execute(targetCardId);
            if (card != null)
            {
                using (RecorderTunerEntities db = new RecorderTunerEntities(true))
                {
                    if (filter != null)
                    {
                        // Change the properties of the card mapping filter to always return all of the services in one time
                        filter.MaxResults = int.MaxValue;
                        // With MaxResults at int.MaxValue, the count check in
                        // GetServicesByCardMappingFilterOperation always passes, so every matching
                        // service comes back. These changes remain on the caller's filter object.
                        filter.CurrentPageIndex = 0; 
                        int resultsCount = 0;
                        IList<ServiceSummary> serviceSummaries = new GetServicesByCardMappingFilterOperation().Execute(db, filter, out resultsCount);

                        if (serviceSummaries.Count > 0)
                        {
                            // Mapped is nullable, so null as well as false takes the mapping
                            // branch.
                            if (filter.Mapped == true)
                            {
                                // Unmap the Services from the table - id, cardid where (serviceids = serviceids) and (cardid = cardid)
                                foreach (ServiceSummary serviceSummary in serviceSummaries)
                                {
                                    CardService cardService = db.CardServices.Where(c => (c.ServiceId == serviceSummary.ServiceId) && (c.CardId == card.CardId)).FirstOrDefault();
                                    if (cardService != null)
                                    {
                                        db.CardServices.DeleteOnSubmit(cardService);
                                    }
                                }
                                db.SubmitChanges();
                            }
                            else
                            {
                                // Map the Services to the table - id, cardid (ids in serviceIdsToMap are mapped below)
                                List<CardService> cardServices = new List<CardService>();
                                // Ids in serviceIdsToMap are skipped because the later block
                                // inserts them. Without this, a service in both sets would be
                                // queued for insertion twice.
                                foreach (ServiceSummary serviceSummary in serviceSummaries.Where(s => !serviceIdsToMap.Contains(s.ServiceId)))
                                {
                                    cardServices.Add(new CardService() { CardId = targetCardId, ServiceId = serviceSummary.ServiceId });
                                }
                                db.CardServices.InsertAllOnSubmit(cardServices);
                                db.SubmitChanges();
                            }
                        }
                    }

                    if (serviceIdsToUnmap.Count > 0)
                    {
                        // Unmap the Services from the table - id, cardid where (serviceids = serviceids) and (cardid = cardid)
                        foreach (Guid serviceId in serviceIdsToUnmap)
                        {
                            // Each id is looked up with its own query. An id with no existing
                            // mapping is skipped rather than failing.
                            CardService cardService = db.CardServices.Where(c => (c.ServiceId == serviceId) && (c.CardId == card.CardId)).FirstOrDefault();
                            if (cardService != null)
                            {
                                db.CardServices.DeleteOnSubmit(cardService);
                            }
                        }
                        db.SubmitChanges();

                    }
                    if (serviceIdsToMap.Count > 0)
                    {
                        // Map the Services to the table - id, cardid
                        IList<CardService> cardServices = this.CreateCardServiceList(targetCardId, serviceIdsToMap);
                        db.CardServices.InsertAllOnSubmit(cardServices);
                        db.SubmitChanges();
                    }
                    // Reached only after every SubmitChanges above succeeds. An exception leaves
                    // this commit uncalled and also skips the cache invalidation.
                    db.CommitTransaction();
                }
                LinkedServicesCache.Invalidate();
            }
            
        }

        /// <summary>
        /// Builds one CardService per id in list order, duplicates included, all for the same card.
        /// </summary>
        private IList<CardService> CreateCardServiceList(Guid cardId, IList<Guid> serviceIds)
        {
            IList<CardService> cardServices = new List<CardService>();
            foreach (Guid serviceId in serviceIds)
            {
                cardServices.Add(new CardService() { CardId = cardId, ServiceId = serviceId });
            }
            return cardServices;
        }
    }
}
