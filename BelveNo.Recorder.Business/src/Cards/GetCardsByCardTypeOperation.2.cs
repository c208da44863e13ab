/*
 * Keeps only the cards whose CardType shares at least one flag with the requested mask, starting
 * from the all-cards or enabled-cards list that GetCardsOperation returns, and hands back a
 * read-only list.
 */
using System.Collections.Generic;
using BelveNo.Recorder.Business.Common;
using BelveNo.Recorder.Business.Components;
using BelveNo.Recorder.BusinessEntities;
using BelveNo.Recorder.Constants;

namespace BelveNo.Recorder.Business.Cards
{
    internal class GetCardsByCardTypeOperation : Operation
    {
        public IList<Card> Execute(bool enabledOnly, CardType cardTypes)
        {
            // Copying into a new List lets RemoveAll run on this copy rather than on the list the
            // controller handed out.
            var cards = new List<Card>(new GetCardsOperation().Execute(enabledOnly));
            cards.ForEach(c => c.Detach());
            // A card is dropped when the bitwise AND with the mask equals CardType.Unknown; with a
            // mask of DvbC | DvbT, a DvbT card stays and a DvbS card goes.
            cards.RemoveAll(c => (c.CardType & cardTypes) == CardType.Unknown);
            return cards.AsReadOnly();
        }
    }
}
