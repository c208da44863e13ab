/*
 * Writes a changed card back to the database inside a transaction, then asks the card controller
 * to invalidate its cards.
 */
using BelveNo.Recorder.Business.Common;
using BelveNo.Recorder.BusinessEntities;
using BelveNo.Recorder.Business.Components;

namespace BelveNo.Recorder.Business.Cards
{
  internal class SaveCardOperation : DbOperation
  {
    public void Execute(Card card)
    {
      using (var db = new RecorderTunerEntities(true))
      {
        db.Cards.Attach(card, true);
        db.SubmitChanges();
        db.CommitTransaction();
      }
      var cardController = IoC.Get<ICardController>();
      // Runs only after the context is disposed, so after the update has been committed.
      cardController.InvalidateCards();
    }
  }
}
