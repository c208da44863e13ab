/*
 * Renumbers the configured cards to 1, 2, 3 and so on in load order, using two separately
 * committed passes.
 */
using System.Collections.Generic;
using System.Linq;

using BelveNo.Recorder.Business.Common;
using BelveNo.Recorder.BusinessEntities;

namespace BelveNo.Recorder.Business.Cards
{
  internal class UpdateCardNumbersOperation : DbOperation
  {
    public void Execute()
    {
      List<Card> cards = (new InternalGetConfiguredCardsOperation()).Execute(false, false);
      using (RecorderTunerEntities db = new RecorderTunerEntities(true))
      {
        db.Cards.AttachAll(cards);
        // The first pass moves every card above the current maximum. For example, numbers 2 and 5
        // become 6 and 7, so the second pass's numbers never equal one still held by another card.
        // With no cards, Max yields null, giving 0 + 1.
        int nextCardNumber = (cards.Max(c => (int?)c.CardNumber) ?? 0) + 1;
        foreach (Card card in cards)
        {
          card.CardNumber = nextCardNumber++;
        }
        db.SubmitChanges();
        db.CommitTransaction();
      }
      // Reloads so the second pass works on the numbers just committed.
      cards = (new InternalGetConfiguredCardsOperation()).Execute(false, false);
      using (RecorderTunerEntities db = new RecorderTunerEntities(true))
      {
        db.Cards.AttachAll(cards);
        int cardNumber = 1;
        foreach (Card card in cards)
        {
          card.CardNumber = cardNumber++;
        }
        db.SubmitChanges();
        db.CommitTransaction();
      }
    }
  }
}
