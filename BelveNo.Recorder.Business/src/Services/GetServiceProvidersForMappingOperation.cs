/*
 * Lists the distinct provider names of visible services for one card. The names come from the
 * tuning table that matches the card's type, and the list can be limited to services that are, or
 * are not, mapped to that card. The table name is built from the card type, so each CardType used
 * needs a matching table.
 */
using System;
using System.Collections.Generic;

using BelveNo.Recorder.Business.Common;
using BelveNo.Recorder.Business.Data;
using BelveNo.Recorder.DataContracts;

namespace BelveNo.Recorder.Business.Services
{
  internal class GetServiceProvidersForMappingOperation : DbOperation
  {
    public IList<string> Execute(Guid cardId, bool? mapped)
    {
      using (var db = new RecorderDatabase())
      {
        return Execute(db, cardId, mapped);
      }
    }

    public IList<string> Execute(RecorderDatabase db, Guid cardId, bool? mapped)
    {
      var card = db.Context.SingleById<Card>(cardId);
      if (card != null)
      {
        // Example: a card whose CardType is DvbS reads provider names from the table DvbSTuning.
        return GetProviderNamesForCard(db, card.CardType.ToString() + "Tuning", cardId, mapped);
      }
      return new List<string>();
    }

    private static IList<string> GetProviderNamesForCard(RecorderDatabase db, string tuningTableName, Guid cardId, bool? mapped)
    {
      // The card id sits in the CardService left join's ON clause, so CardService.ServiceId is
      // non-null exactly when the service is mapped to this card. mapped filters on that column,
      // and null keeps both kinds.
      var sql = NPoco.Sql.Builder.Select($"DISTINCT {tuningTableName}.ProviderName")
        .From("Service")
        .InnerJoin(tuningTableName).On($"Service.ServiceId = {tuningTableName}.ServiceId")
        .LeftJoin("CardService").On("Service.ServiceId = CardService.ServiceId AND CardService.CardId = @0", cardId)
        .Where("Service.Visible");
      if (mapped != null)
      {
        if (mapped == true)
        {
          sql = sql.Where("CardService.ServiceId IS NOT NULL");
        }
        else
        {
          sql = sql.Where("CardService.ServiceId IS NULL");
        }
      }

      return db.Context.Fetch<string>(sql.OrderBy($"{tuningTableName}.ProviderName"));
    }
  }
}
