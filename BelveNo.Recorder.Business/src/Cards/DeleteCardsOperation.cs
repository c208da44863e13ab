/*
 * Removes the requested cards from the database, but only those that are in the configured card
 * list and are not currently present; other requested ids are skipped without error. All deletes
 * share one transaction.
 */
using System;
using System.Collections.Generic;
using NPoco;
using BelveNo.Recorder.DataContracts;
using BelveNo.Recorder.Business.Common;
using BelveNo.Recorder.Business.Components;

namespace BelveNo.Recorder.Business.Cards
{
    using Data;

    internal class DeleteCardsOperation : DbOperation
    {

        public void Execute(IList<Guid> cardIds)
        {
            var operation = new GetConfiguredCardsOperation();
            var configuredCards = operation.Execute(false);

            using (var db = new RecorderDatabase(true))
            {
                foreach (var configuredCard in configuredCards)
                {
                    var cardId = configuredCard.CardId;
                    if (cardIds.Contains(cardId) && !configuredCard.IsPresent)
                    {
                        db.Context.DeleteWhere<Card>(c => c.CardId == cardId);
                    }
                }

                db.CompleteTransaction();
            }

            {
                // Renumbering and cache invalidation run only after the delete transaction has
                // completed, so they see the cards as they are after the deletes.
                var operation1 = new UpdateCardNumbersOperation();
                operation1.Execute();
            }

            {
                var cardController = IoC.Get<ICardController>();
                cardController.InvalidateCards();
            }
        }
    }
}
