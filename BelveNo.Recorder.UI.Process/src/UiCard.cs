using System;
using System.Collections.Generic;

using BelveNo.Recorder.DataContracts;

namespace BelveNo.Recorder.UI.Process
{
    /// <summary>
    /// Class that is used for the Card UI lists, allows for setting the Name property.
    /// </summary>
    public class UiCard
    {
        /// <summary>
        /// Creates a new instance.
        /// </summary>
        /// <param name="card">The Card that is wrapped by the UI class.</param>
        public UiCard(Card card)
        {
            this.Card = card;
        }

        /// <summary>
        /// Gets the Card object.
        /// </summary>
        public Card Card { get; private set; }

        /// <summary>
        /// Gets or sets the CardId (also used for sorting).
        /// </summary>
        public Guid CardId
        {
            get { return this.Card.CardId; }
            // Writes through to the wrapped Card, changing its identity as well as the sort key.
            set { this.Card.CardId = value; }
        }

        /// <summary>
        /// Gets and sets the Card name.
        /// </summary>
        public string Name
        {
            get { return this.Card.Name; }
            set { this.Card.Name = value; }
        }

        /// <summary>
        /// Gets the full name of the Card (name plus number).
        /// </summary>
        public string FullName
        {
            get
            {
                string fullName = this.Card.Name;
                // The number is appended only when above zero. For example, "Tuner", number 2, not
                // present gives "Tuner #2 [not installed]"; number 0 and present gives just
                // "Tuner".
                if (this.Card.CardNumber > 0)
                {
                    fullName = fullName + " #" + this.Card.CardNumber.ToString();
                }
                if (!this.Card.IsPresent)
                {
                    fullName += " [not installed]";
                }
                return fullName;
            }
        }

        /// <summary>
        /// Wraps each card in input order. A null list throws.
        /// </summary>
        public static IList<UiCard> ToUiCards(IList<Card> cards)
        {
            List<UiCard> list = new List<UiCard>();
            foreach (Card item in cards)
            {
                list.Add(new UiCard(item));
            }
            return list;
        }
    }
}
