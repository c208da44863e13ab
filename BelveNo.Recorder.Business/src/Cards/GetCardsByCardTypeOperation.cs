/*
 * Narrows the card list from GetCardsOperation to cards whose type flags overlap the requested
 * ones, and returns the result as a read-only list.
 */
using System.Collections.Generic;
using BelveNo.DataContracts;
using BelveNo.Recorder.Business.Common;
using BelveNo.Recorder.DataContracts;

namespace BelveNo.Recorder.Business.Cards
{
    internal class GetCardsByCardTypeOperation : Operation
    {
        public IList<Card> Execute(bool enabledOnly, CardType cardTypes)
        {
            // The cards are copied into a new list, so RemoveAll below leaves the source list
            // unchanged.
            var cards = new List<Card>(new GetCardsOperation().Execute(enabledOnly));
            // A card stays if it shares any flag bit: asking for DvbS|DvbT keeps a DvbS card and
            // drops a DvbC card, and None drops every card.
            cards.RemoveAll(c => (c.CardType & cardTypes) == CardType.None);
            return cards.AsReadOnly();
        }
    }
}
