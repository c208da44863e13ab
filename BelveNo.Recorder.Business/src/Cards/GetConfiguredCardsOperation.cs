/*
 * Loads the configured cards from the database and marks as present each card that the card
 * controller currently lists. The overload without a database owns its RecorderDatabase, while the
 * other lets a caller share one.
 */
using System.Collections.Generic;
using System.Linq;
using BelveNo.Recorder.Business.Common;
using BelveNo.Recorder.Business.Components;
using BelveNo.Recorder.Business.Data;
using BelveNo.Recorder.DataContracts;

namespace BelveNo.Recorder.Business.Cards
{
    internal class GetConfiguredCardsOperation : DbOperation
    {
        public List<Card> Execute(bool includeCardSettings)
        {
            using (var db = new RecorderDatabase())
            {
                return Execute(db, includeCardSettings);
            }
        }

        public List<Card> Execute(RecorderDatabase db, bool includeCardSettings)
        {
            var cards = new InternalGetConfiguredCardsOperation().Execute(db, includeCardSettings, true);
            var controller = IoC.Get<ICardController>();
            foreach (var card in cards)
            {
                // Cards are matched by CardId. Cards not found keep the IsPresent value the
                // internal operation gave them, because this loop only ever sets it to true.
                var cardPresent = controller.Cards.Where(c => c.CardId == card.CardId).FirstOrDefault();
                if (cardPresent != null)
                {
                    card.IsPresent = true;
                }
            }
            return cards;
        }
    }
}
