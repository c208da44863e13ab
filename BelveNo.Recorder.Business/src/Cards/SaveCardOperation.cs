/*
 * Updates a card's row inside a transaction, then has the card controller invalidate its cards.
 * The invalidation comes after the using block, so it runs after the commit.
 */
using BelveNo.Recorder.Business.Common;
using BelveNo.Recorder.DataContracts;
using BelveNo.Recorder.Business.Components;
using BelveNo.Recorder.Business.Configuration;
using BelveNo.Recorder.Business.SignalStatus;
using NPoco;

namespace BelveNo.Recorder.Business.Cards
{
  internal class SaveCardOperation : DbOperation
  {
    public void Execute(Card card)
    {
      using (Data.RecorderDatabase db = new Data.RecorderDatabase(true))
      {
        db.Context.Update(card);
        db.CompleteTransaction();
      }

      var cardController = IoC.Get<ICardController>();
      cardController.InvalidateCards();
    }
  }
}
