/*
 * Lists the cards linked to a service through CardServices rows, ordered by card number and
 * optionally limited to enabled cards. Both overloads run one shared compiled query; the first
 * opens its own context and disposes it afterwards.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.Linq;

using BelveNo.Recorder.Business.Common;
using BelveNo.Recorder.BusinessEntities;

namespace BelveNo.Recorder.Business.Cards
{
  internal class GetCardsForServiceOperation : DbOperation
  {
    /// <summary>
    /// Compiled once and shared by every instance; when enabledOnly is false the where clause is
    /// always true, so every joined card is kept.
    /// </summary>
    private static readonly Func<RecorderTunerEntities, Guid, bool, IQueryable<Card>> _compiledQuery =
      CompiledQuery.Compile((RecorderTunerEntities db, Guid serviceId, bool enabledOnly) =>
        from c in db.Cards
        join cs in db.CardServices on new { CardId = c.CardId, ServiceId = serviceId } equals new { CardId = cs.CardId, ServiceId = cs.ServiceId }
        where enabledOnly ? c.IsEnabled : true
        orderby c.CardNumber
        select c);

    public IList<Card> Execute(Guid serviceId, bool enabledOnly)
    {
      using (var db = new RecorderTunerEntities())
      {
        return Execute(db, serviceId, enabledOnly);
      }
    }

    public IList<Card> Execute(RecorderTunerEntities db, Guid serviceId, bool enabledOnly)
    {
      // ToList runs the query at this point, while db is still open, so the caller's using block
      // can dispose it afterwards; Detach is then called on each loaded card.
      var cards = _compiledQuery(db, serviceId, enabledOnly).ToList();
      cards.ForEach(c => c.Detach());
      return cards;
    }
  }
}
