/*
 * Lists the cards mapped to one service, optionally only enabled ones, ordered by card number. One
 * overload opens and disposes its own RecorderDatabase, and the other runs on a database the
 * caller passes in.
 */
using System;
using System.Collections.Generic;

using BelveNo.Recorder.Business.Common;
using BelveNo.Recorder.Business.Data;
using BelveNo.Recorder.DataContracts;

namespace BelveNo.Recorder.Business.Cards
{
  internal class GetCardsForServiceOperation : DbOperation
  {
    public IList<Card> Execute(Guid serviceId, bool enabledOnly)
    {
      using (var db = new RecorderDatabase())
      {
        return Execute(db, serviceId, enabledOnly);
      }
    }

    public List<Card> Execute(RecorderDatabase db, Guid serviceId, bool enabledOnly)
    {
      // The ServiceId test sits in the inner join's ON clause, so cards with no CardService row
      // for serviceId are dropped.
      var sql = NPoco.Sql.Builder.Select("Card.*")
                       .From("Card")
                       .InnerJoin("CardService").On("Card.CardId = CardService.CardId AND CardService.ServiceId = @0", serviceId);
      if (enabledOnly)
      {
        sql = sql.Where("Card.IsEnabled = 1");
      }
      sql = sql.OrderBy("Card.CardNumber");

      return db.Context.Fetch<Card>(sql);
    }
  }
}
