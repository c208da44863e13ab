/*
 * Holds the services screen's lists, filled by ServicesController, and derives card-type answers
 * from the loaded cards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BelveNo.Recorder.Constants;
using BelveNo.Recorder.DataContracts;
using BelveNo.Recorder.Entities;

namespace BelveNo.Recorder.UI.Process.Services
{
    [Serializable]
    public class ServicesModel
    {
        #region Public Members

        /// <summary>
        /// Cards operating on.
        /// </summary>
        public List<Card> Cards { get; internal set; }

        /// <summary>
        /// Service search list.
        /// </summary>
        public List<Service> Services { get; internal set; }

        /// <summary>
        /// List of service provider names.
        /// </summary>
        public List<string> ServiceProviders { get; set; }

        #endregion


        public bool HasCardType(CardType cardType)
        {
            // True when at least one card has exactly this CardType; a combined flag value matches
            // only a card whose type equals that whole value.
            return Cards.FirstOrDefault(c => c.CardType == cardType) != null;
        }

        public CardType AllCardTypes
        {
            get
            {
                // Starts at None and ORs in each card's type: cards of DvbT, DvbS and DvbT give
                // DvbT | DvbS, and no cards give None.
                CardType allCardTypes = CardType.None;
                foreach (Card card in Cards)
                {
                    allCardTypes |= card.CardType;
                }

                return allCardTypes;
            }
        }

        public IList<DateTime> ScanDates { get; internal set; }

        public CreateChannelOptions CreateChannelOptions { get; internal set; }
    }
}
