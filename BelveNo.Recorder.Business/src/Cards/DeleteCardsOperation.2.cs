/*
 * Deletes the requested cards from the database, skipping any that the card controller currently
 * reports as present. It then renumbers the remaining cards and tells the controller to drop its
 * cached card list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using BelveNo.Recorder.Business.Common;
using BelveNo.Recorder.Business.Components;
using BelveNo.Recorder.BusinessEntities;

namespace BelveNo.Recorder.Business.Cards
{
  internal class DeleteCardsOperation : DbOperation
  {
    public void Execute(IList<Guid> cardIds)
    {
      List<Card> cards = (new GetConfiguredCardsOperation()).Execute(false);
      using (RecorderTunerEntities db = new RecorderTunerEntities(true))
      {
        db.Cards.AttachAll(cards);
        foreach (Card card in cards)
        {
          // A requested card that is present is silently kept, and requested ids matching no
          // configured card are ignored.
          if (cardIds.Contains(card.CardId) && !card.IsPresent)
          {
            db.Cards.DeleteOnSubmit(card);
          }
        }
        db.SubmitChanges();
        db.CommitTransaction();
      }
      (new UpdateCardNumbersOperation()).Execute();
      ICardController cardController = IoC.Get<ICardController>();
      cardController.InvalidateCards();
    }
  }
}
