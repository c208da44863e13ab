/*
 * Looks up one card by id through a LINQ to SQL query compiled once and shared by every instance,
 * and returns it detached from the data context, or null when no row matches.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Data.Linq;
using System.ServiceModel;
using BelveNo.Recorder.Business.Common;
using BelveNo.Recorder.BusinessEntities;
using BelveNo.Recorder.Constants;
using BelveNo.Recorder.Entities;

namespace BelveNo.Recorder.Business.Cards
{
  internal class GetCardByIdOperation : DbOperation
  {
    private static readonly Func<RecorderTunerEntities, Guid, IQueryable<Card>> _compiledQuery
      = CompiledQuery.Compile((RecorderTunerEntities db, Guid cardId) =>
        db.Cards.Where(c => c.CardId == cardId));

    /// <summary>
    /// Opens and disposes its own context; the other overload reuses a context the caller already
    /// holds.
    /// </summary>
    public Card Execute(Guid cardId)
    {
      using (var db = new RecorderTunerEntities())
      {
        return Execute(db, cardId);
      }
    }

    public Card Execute(RecorderTunerEntities db, Guid cardId)
    {
      var card = _compiledQuery(db, cardId).SingleOrDefault();
      if (card != null)
      {
        card.Detach();
      }
      return card;
    }
  }
}
