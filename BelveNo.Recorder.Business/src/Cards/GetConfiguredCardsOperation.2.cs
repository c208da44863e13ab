/*
 * Loads the configured cards and marks as present each one whose id also appears in the card
 * controller's current card list. The overload without a database context opens its own context
 * and delegates to the overload that works on the caller's context.
 */
using System.Collections.Generic;
using System.Linq;

using BelveNo.Recorder.Business.Common;
using BelveNo.Recorder.Business.Components;
using BelveNo.Recorder.BusinessEntities;


namespace BelveNo.Recorder.Business.Cards
{
  internal class GetConfiguredCardsOperation : DbOperation
  {
    public List<Card> Execute(bool includeCardSettings)
    {
      using (RecorderTunerEntities db = new RecorderTunerEntities())
      {
        return this.Execute(db, includeCardSettings);
      }
    }

    public List<Card> Execute(RecorderTunerEntities db, bool includeCardSettings)
    {
      List<Card> cards = (new InternalGetConfiguredCardsOperation()).Execute(db, includeCardSettings, true);
      ICardController cardController = IoC.Get<ICardController>();
      foreach (Card card in cards)
      {
        {
          // This is a linear search of the controller's list for every card. This method only ever
          // sets IsPresent to true, so unmatched cards keep whatever value the load gave them.
          Card presentCard = cardController.Cards.Where(c => c.CardId == card.CardId).FirstOrDefault();
          if (presentCard != null)
          {
            card.IsPresent = true;
          }
        }
      }
      return cards;
    }
  }
}
