/*
 * Returns service provider names for a card, choosing the query by the card's type and running it
 * inside a context opened and disposed here. A card that isn't found, or whose type is none of
 * DvbC, DvbS, DvbT or ATSC, yields an empty list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BelveNo.Recorder.Business.Common;
using BelveNo.Recorder.BusinessEntities;
using BelveNo.Recorder.Business.Cards;
using BelveNo.Recorder.Constants;

namespace BelveNo.Recorder.Business.Services
{
    internal partial class GetServiceProvidersForMappingOperation : DbOperation
    {
        public IList<string> Execute(Guid cardId, bool? mapped)
        {
            List<string> results = new List<string>();
            using (RecorderTunerEntities db = new RecorderTunerEntities())
            {
                Card card = new GetCardByIdOperation().Execute(db, cardId);
                if (card != null)
                {

                    IQueryable<string> serviceProvidersQuery = null;
                    if (card.CardType == CardType.DvbC)
                    {
                        serviceProvidersQuery = this.GetDvbCServicesQuery(db, cardId, mapped);
                    }
                    else if (card.CardType == CardType.DvbS)
                    {
                        serviceProvidersQuery = this.GetDvbSServicesQuery(db, cardId, mapped);
                    }
                    else if (card.CardType == CardType.DvbT)
                    {
                        serviceProvidersQuery = this.GetDvbTServicesQuery(db, cardId, mapped);
                    }
                    else if (card.CardType == CardType.ATSC)
                    {
                        serviceProvidersQuery = this.GetAtscServicesQuery(db, cardId, mapped);
                    }
                    // ToList runs the query before the using block ends, because the context it
                    // reads from is disposed afterwards. The mapped argument is passed to the
                    // type-specific query unchanged.
                    if (serviceProvidersQuery != null)
                    {
                        results = serviceProvidersQuery.ToList<string>();
                    }
                }
            }
            return results;
        }
    }
}
