using System.Collections.Generic;
using System.Linq;
using BelveNo.Recorder.BusinessEntities;
using BelveNo.Recorder.Business.Common;
using BelveNo.Recorder.Business.Components;

namespace BelveNo.Recorder.Business.Cards
{
    /// <summary>
    /// Matches incoming cards to stored ones by DevicePath, updating matches and inserting the
    /// rest, then refreshes the card controller.
    /// </summary>
    internal class SaveCardsOperation : DbOperation
    {
        public void Execute(IList<Card> cards, bool saveCardSettings = false)
        {
            bool needsCardNumberUpdate = false;
            List<Card> types = new InternalGetConfiguredCardsOperation().Execute(saveCardSettings, false);
            using (RecorderTunerEntities db = new RecorderTunerEntities(true))
            {
                // New cards continue after the highest stored number, starting at 1 when none
                // exist; stored 1..3 gives new cards 4, 5.
                int newCardSeqNr = (types.Max(c => (int?)c.CardNumber) ?? 0) + 1;
                // Matched cards get numbers below the current minimum so they cannot clash with
                // stored numbers. For example, minimum 1 with 3 incoming cards gives -2, -1, 0.
                // UpdateCardNumbersOperation runs afterwards whenever this happened.
                int cardSeqNr = (types.Min(c => (int?)c.CardNumber) ?? 0) - cards.Count;
                foreach (var card in cards)
                {
                    Card dbCard = types.Find(c => c.DevicePath == card.DevicePath);
                    if (dbCard != null)
                    {
                        card.CardNumber = cardSeqNr++;
                        // The stored id replaces whatever id the incoming card carried, since
                        // matching is by DevicePath.
                        card.CardId = dbCard.CardId;
                        // NOTE: Attach(entity, false) sets the entity as Not Modified, so Attach(entity, true) instead as we need to save changes
                        // however, this does the following bizarre thing, which means we need Attach(entity, false) and thus need to Attach stuff
                        // as detached, instead of treating them as new objects:
                        //     When AttachAsModified returns, the entity will be considered to have no changes pending. Submitting changes after 
                        //     the call, therefore, will not cause any updates to be sent to the database. This method must be called on a DataContext which 
                        //     was not using optimistic concurrency when the entity was retrieved. Use AttachAll to bring a collection back into 
                        //     the DataContext.
                        db.Cards.Attach(card, true);
                        needsCardNumberUpdate = true;
                        if (saveCardSettings)
                        {
                            foreach (CardSetting setting in card.CardSettings)
                            {
                                CardSetting dbSetting = dbCard.CardSettings.FirstOrDefault(cs => cs.Name == setting.Name);
                                if (dbSetting != null)
                                {
                                    // Only settings whose value actually changed are attached as
                                    // modified. Unchanged ones send no update, and names not
                                    // stored yet are inserted.
                                    if (dbCard.CardSettings.Any(cs => cs.Name == setting.Name && cs.Value != setting.Value))
                                    {
                                        db.CardSettings.Attach(setting, true);
                                    }
                                }
                                else
                                {
                                    db.CardSettings.InsertOnSubmit(setting);
                                }
                            }
                        }
                    }
                    else
                    {
                        card.CardNumber = newCardSeqNr++;
                        db.Cards.InsertOnSubmit(card);
                        if (saveCardSettings)
                        {
                            foreach (CardSetting setting in card.CardSettings)
                            {
                                db.CardSettings.InsertOnSubmit(setting);
                            }
                        }
                    }
                }
                db.SubmitChanges();
                db.CommitTransaction();
            }
            if (needsCardNumberUpdate)
            {
                new UpdateCardNumbersOperation().Execute();
            }
            {
                // Runs after every save, even when no card matched.
                ICardController controller = IoC.Get<ICardController>();
                controller.InvalidateCards();
            }
        }
    }
}
