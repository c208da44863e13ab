/*
 * Renumbers all configured cards as 1, 2, 3 and so on, keeping their current card-number order. It
 * does this in two passes, each committed separately.
 */
using System.Linq;
using BelveNo.Recorder.Business.Common;
using BelveNo.Recorder.DataContracts;

namespace BelveNo.Recorder.Business.Cards
{
  internal class UpdateCardNumbersOperation : DbOperation
  {
    public void Execute()
    {
      var configuredCards = new InternalGetConfiguredCardsOperation().Execute(false, false);

      // Set to outside range, because of unique index on CardNumber and arbitrary index updates. (it does incremental updates)
      using (var db = new Data.RecorderDatabase(true))
      {
        // Example: three cards numbered 1, 4 and 7 become 8, 9 and 10, then 1, 2 and 3. With no
        // cards, the maximum falls back to 0 and both loops do nothing.
        var cardNumber = (configuredCards.Max(c => (int?)c.CardNumber) ?? 0) + 1;
        foreach (var card in configuredCards)
        {
          card.CardNumber = cardNumber++;
          db.Context.Update(card);
        }
        db.CompleteTransaction();
      }

      // The cards are reloaded so the second pass orders by the new numbers, which keep the
      // original order.
      configuredCards = new InternalGetConfiguredCardsOperation().Execute(false, false);
      using (var db = new Data.RecorderDatabase(true))
      {
        int cardNumber = 1;
        foreach (var card in configuredCards)
        {
          card.CardNumber = cardNumber++;
          db.Context.Update(card);
        }
        db.CompleteTransaction();
      }
    }
  }
}
