/*
 * Returns service summaries for the card named in a filter, choosing the query by card type and
 * reporting a count through resultCount. The first overload opens its own context.
 * SaveCardMappingsOperation calls the second overload and passes its own context.
 */
using System.Collections.Generic;
using System.Linq;
using BelveNo.Common.Logging;
using BelveNo.Recorder.Business.Cards;
using BelveNo.Recorder.BusinessEntities;
using BelveNo.Recorder.Constants;
using BelveNo.Recorder.Business.Common;
using BelveNo.Recorder.Entities;

namespace BelveNo.Recorder.Business.Services
{
    internal partial class GetServicesByCardMappingFilterOperation : DbOperation
    {
        public IList<ServiceSummary> Execute(CardMappingFilter cardMappingFilter, out int resultCount)
        {
            using (RecorderTunerEntities db = new RecorderTunerEntities())
            {
                return Execute(db, cardMappingFilter, out resultCount);
            }
        }

        public IList<ServiceSummary> Execute(RecorderTunerEntities db, CardMappingFilter cardMappingFilter, out int resultCount)
        {
            List<ServiceSummary> results = new List<ServiceSummary>();
            // Assigned first so the out value is zero when the card isn't found or has another
            // type.
            resultCount = 0;

            Card card = new GetCardByIdOperation().Execute(db, cardMappingFilter.CardId);
            if (card != null)
            {
                IQueryable<ServiceSummary> serviceSummaryQuery = null;
                if (card.CardType == CardType.DvbC)
                {
                    serviceSummaryQuery = this.GetDvbCServicesQuery(db, cardMappingFilter, out resultCount);                    
                }
                else if (card.CardType == CardType.DvbS)
                {
                    serviceSummaryQuery = this.GetDvbSServicesQuery(db, cardMappingFilter, out resultCount);
                }
                else if (card.CardType == CardType.DvbT)
                {
                    serviceSummaryQuery = this.GetDvbTServicesQuery(db, cardMappingFilter, out resultCount);
                }
                else if (card.CardType == CardType.ATSC)
                {
                    serviceSummaryQuery = this.GetAtscServicesQuery(db, cardMappingFilter, out resultCount);
                }
                // The query runs only when MaxResults is null or the count fits within it. With
                // MaxResults 50 and resultCount 120, the result is an empty list while resultCount
                // still reports 120.
                if (serviceSummaryQuery != null && (cardMappingFilter.MaxResults == null || (resultCount <= cardMappingFilter.MaxResults || cardMappingFilter.MaxResults == null)))
                {
                    results = serviceSummaryQuery.ToList<ServiceSummary>();
                }
            }            
            return results;
        }
    }
}
