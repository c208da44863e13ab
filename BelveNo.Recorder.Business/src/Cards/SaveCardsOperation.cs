/*
 * Saves a batch of cards, matching each against the already configured cards by device path to
 * decide between update and insert, optionally writing their settings too. All writes share one
 * database transaction. Once it commits, card numbers are recomputed if any existing card was
 * updated, and the card controller's cards are invalidated.
 */
using System.Collections.Generic;
using System.Linq;
using BelveNo.Common;
using BelveNo.DataContracts;
using BelveNo.Recorder.Business.Common;
using BelveNo.Recorder.Business.Components;
using BelveNo.Recorder.Business.Data;
using BelveNo.Recorder.DataContracts;

namespace BelveNo.Recorder.Business.Cards
{
    internal class SaveCardsOperation : DbOperation
    {
        public void Execute(IList<Card> cards, bool saveCardSettings = false)
        {
            bool numbersUpdateNeeded = false;

            var dbCards = new InternalGetConfiguredCardsOperation().Execute(saveCardSettings, false);
            using (var db = new RecorderDatabase(true))
            {
                // New cards are numbered after the current highest number, starting at 1 when none
                // exist; with existing numbers 1..3, the first new card gets 4.
                int cardNumber = (dbCards.Max(c => (int?)c.CardNumber) ?? 0) + 1;
                // Updated cards get numbers strictly below the current minimum, so they cannot
                // clash with stored numbers. With a minimum of 1 and 3 incoming cards, they would
                // get -2, -1 and 0.
                int analogCardNumber = (dbCards.Min(c => (int?)c.CardNumber) ?? 0) - cards.Count;
                foreach (var card in cards)
                {
                    var dbCard = dbCards.Find(c => c.DevicePath == card.DevicePath);
                    if (dbCard != null)
                    {
                        card.CardId = dbCard.CardId;
                        card.CardNumber = analogCardNumber++;
                        db.Context.Update(card);
                        numbersUpdateNeeded = true;
                        if (saveCardSettings)
                        {
                            foreach (var cardSetting in card.CardSettings)
                            {
                                cardSetting.CardId = dbCard.CardId;
                                // Settings are matched by name. An existing setting is written
                                // only when its value differs, and an unknown name is inserted.
                                if (dbCard.CardSettings.Any(cs => cs.Name == cardSetting.Name))
                                {
                                    if (dbCard.CardSettings.Any(cs => cs.Name == cardSetting.Name && cs.Value != cardSetting.Value))
                                    {
                                        db.Context.Update(cardSetting);
                                    }
                                }
                                else
                                {
                                    db.Context.Insert(cardSetting);
                                }
                            }
                        }
                    }
                    else
                    {
                        card.CardId = Utility.NewSequentialGuid();
                        card.CardNumber = cardNumber++;
                        db.Context.Insert(card);
                        if (saveCardSettings)
                        {
                            foreach (var cardSetting in card.CardSettings)
                            {
                                cardSetting.CardId = card.CardId;
                                db.Context.Insert(cardSetting);
                            }
                        }
                    }
                }
                db.CompleteTransaction();
            }
            if (numbersUpdateNeeded)
            {
                // Runs after the commit, and only when updated cards received the below-minimum
                // numbers above.
                new UpdateCardNumbersOperation().Execute();
            }
            {
                // Reached on every call, even for an empty list.
                var cardController = IoC.Get<ICardController>();
                cardController.InvalidateCards();
            }
        }
    }
}
