/*
 * Wraps a data-contract Card for display and editing: CardId and Name pass straight through to the
 * wrapped card, and FullName builds a display name from it. ToUiCards wraps each card of a list in
 * order.
 */
using System;
using System.Collections.Generic;

namespace BelveNo.Recorder.UI.Process
{
    // Late bound version of Card
    public class UiCard
    {
        public UiCard(Recorder.DataContracts.Card card)
        {
            Card = card;
        }

        /// <summary>
        /// This is the same Card object passed to the constructor, so the setters change it
        /// directly.
        /// </summary>
        public Recorder.DataContracts.Card Card { get; private set; }

        public Guid CardId
        {
            get { return Card.CardId; }
            set { Card.CardId = value; }
        }

        public String Name
        {
            get { return Card.Name; }
            set { Card.Name = value; }
        }

        public String FullName
        {
          get
          {
            String result = Card.Name;
            // For example, name "Tuner" with number 2 on a card that is not present gives "Tuner
            // #2 [not installed]"; a number of 0 or below adds nothing.
            if (Card.CardNumber > 0)
            {
              result = result + " #" + Card.CardNumber;
            }
            if (Card.IsPresent == false)
            {
              result = result + " [not installed]";
            }
            return result;
          }
        }

        #region Static methods

        public static IList<UiCard> ToUiCards(IList<Recorder.DataContracts.Card> cards)
        {
            List<UiCard> result = new List<UiCard>();
            foreach (Recorder.DataContracts.Card card in cards)
            {
                result.Add(new UiCard(card));
            }
            return result;
        }

        #endregion
    }
}
