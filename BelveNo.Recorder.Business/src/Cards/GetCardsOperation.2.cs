/*
 * Resolves the card controller from the IoC container on each call and returns its EnabledCards or
 * its Cards list, depending on enabledOnly.
 */
using System.Collections.Generic;
using BelveNo.Recorder.Business.Common;
using BelveNo.Recorder.Business.Components;
using BelveNo.Recorder.BusinessEntities;
using BelveNo.Recorder.Constants;

namespace BelveNo.Recorder.Business.Cards
{
    internal class GetCardsOperation : Operation
    {
        public IList<Card> Execute(bool enabledOnly)
        {
            ICardController cardController = IoC.Get<ICardController>();
            if (enabledOnly)
            {
                // The property value is returned as is, with no copy made here, so callers that
                // filter it copy it first.
                return cardController.EnabledCards;
            }
            return cardController.Cards;
        }
    }
}
