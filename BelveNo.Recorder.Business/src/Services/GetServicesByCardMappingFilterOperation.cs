/*
 * Lists the visible services that a card can be mapped to, filtered and sorted by name, and
 * reports how many services matched. Execute loads the card and picks one tuning table from its
 * CardType. For that table it runs a count query and then a row query. GetSql and GetSqlCount
 * share AppendSql for their joins and WHERE clauses, so the count always uses the same filter as
 * the rows. A result is returned only when the count is within MaxResults.
 */
using System.Collections.Generic;
using System.Linq;
using BelveNo.Recorder.Business.Common;
using BelveNo.Recorder.DataContracts;

namespace BelveNo.Recorder.Business.Services
{
  internal class GetServicesByCardMappingFilterOperation : DbOperation
  {
    public IList<ServiceSummary> Execute(CardMappingFilter cardMappingFilter, out int resultCount)
    {
      using (var db = new Data.RecorderDatabase())
      {
        return this.Execute(db, cardMappingFilter, out resultCount);
      }
    }

    /// <summary>
    /// resultCount is always set, and it is zero when the card is missing or its type is not
    /// handled.
    /// </summary>
    public IList<ServiceSummary> Execute(Data.RecorderDatabase db, CardMappingFilter cardMappingFilter, out int resultCount)
    {
      var summaries = new List<ServiceSummary>();
      resultCount = 0;

      // An unknown CardId leaves the list empty and the count at zero, with no error.
      var card = db.Context.SingleOrDefaultById<Card>(cardMappingFilter.CardId);
      if (card != null)
      {
        IList<ServiceSummary> serviceResult = null;
        // Any other CardType leaves serviceResult null, so an empty list is returned.
        if (card.CardType == CardType.DvbC)
        {
          serviceResult = GetDvbCServicesQuery(db, cardMappingFilter, out resultCount);
        }
        else if (card.CardType == CardType.DvbS)
        {
          serviceResult = GetDvbSServicesQuery(db, cardMappingFilter, out resultCount);
        }
        else if (card.CardType == CardType.DvbT)
        {
          serviceResult = GetDvbTServicesQuery(db, cardMappingFilter, out resultCount);
        }
        else if (card.CardType == CardType.Atsc)
        {
          serviceResult = GetAtscServicesQuery(db, cardMappingFilter, out resultCount);
        }

        // The count is still reported when the rows are withheld. For example, with 250 matches
        // and MaxResults 200, the caller gets an empty list and resultCount 250, and can ask for a
        // narrower filter.
        if (serviceResult != null && (cardMappingFilter.MaxResults == null || resultCount <= cardMappingFilter.MaxResults))
        {
          summaries = serviceResult.ToList();
        }
      }
      return summaries;
    }

    /// <summary>
    /// Each of the four per-type methods counts first and then fetches. They differ only in the
    /// table name and the tuning type, whose ProviderName is copied into the summary together with
    /// the Service fields.
    /// </summary>
    private static List<ServiceSummary> GetAtscServicesQuery(Data.RecorderDatabase db, CardMappingFilter cardMappingFilter, out int resultCount)
    {
      // The count query is a separate round trip, so a concurrent change between the two queries
      // can make the count differ from the rows fetched.
      resultCount = db.Context.ExecuteScalar<int>(GetSqlCount("AtscTuning", cardMappingFilter));
      var sql = GetSql("AtscTuning", cardMappingFilter);
      return db.Context.Fetch<Service, AtscTuning, ServiceSummary>((s, t) => { return new ServiceSummary { ServiceId = s.ServiceId, LogicalChannelNumber = s.LogicalChannelNumber, DisplayName = s.DisplayName, ProviderName = t.ProviderName, TuningFlags = s.TuningFlags, ServiceType = s.ServiceType }; }, sql);
    }

    private static List<ServiceSummary> GetDvbCServicesQuery(Data.RecorderDatabase db, CardMappingFilter cardMappingFilter, out int resultCount)
    {
      resultCount = db.Context.ExecuteScalar<int>(GetSqlCount("DvbCTuning", cardMappingFilter));
      var sql = GetSql("DvbCTuning", cardMappingFilter);
      return db.Context.Fetch<Service, DvbCTuning, ServiceSummary>((s, t) => { return new ServiceSummary { ServiceId = s.ServiceId, LogicalChannelNumber = s.LogicalChannelNumber, DisplayName = s.DisplayName, ProviderName = t.ProviderName, TuningFlags = s.TuningFlags, ServiceType = s.ServiceType }; }, sql);
    }

    private static List<ServiceSummary> GetDvbSServicesQuery(Data.RecorderDatabase db, CardMappingFilter cardMappingFilter, out int resultCount)
    {
      resultCount = db.Context.ExecuteScalar<int>(GetSqlCount("DvbSTuning", cardMappingFilter));
      var sql = GetSql("DvbSTuning", cardMappingFilter);
      return db.Context.Fetch<Service, DvbSTuning, ServiceSummary>((s, t) => { return new ServiceSummary { ServiceId = s.ServiceId, LogicalChannelNumber = s.LogicalChannelNumber, DisplayName = s.DisplayName, ProviderName = t.ProviderName, TuningFlags = s.TuningFlags, ServiceType = s.ServiceType }; }, sql);
    }

    private static List<ServiceSummary> GetDvbTServicesQuery(Data.RecorderDatabase db, CardMappingFilter cardMappingFilter, out int resultCount)
    {
      resultCount = db.Context.ExecuteScalar<int>(GetSqlCount("DvbTTuning", cardMappingFilter));
      var sql = GetSql("DvbTTuning", cardMappingFilter);
      return db.Context.Fetch<Service, DvbTTuning, ServiceSummary>((s, t) => { return new ServiceSummary { ServiceId = s.ServiceId, LogicalChannelNumber = s.LogicalChannelNumber, DisplayName = s.DisplayName, ProviderName = t.ProviderName, TuningFlags = s.TuningFlags, ServiceType = s.ServiceType }; }, sql);
    }

    /// <summary>
    /// Selects the Service and tuning columns so the multi-mapping Fetch can fill both objects from
    /// each row.
    /// </summary>
    private static NPoco.Sql GetSql(string tuningTableName, CardMappingFilter cardMappingFilter)
    {
      var sql = NPoco.Sql.Builder
        .Select("Service.*, " + tuningTableName + ".*")
        .From(tuningTableName);
      return AppendSql(sql, tuningTableName, cardMappingFilter).OrderBy("Service.DisplayName");
    }

    /// <summary>
    /// Counts Service.ServiceId under the same joins and filters, with no ORDER BY.
    /// </summary>
    private static NPoco.Sql GetSqlCount(string tuningTableName, CardMappingFilter cardMappingFilter)
    {
      var sql = NPoco.Sql.Builder
        .Select("COUNT(Service.ServiceId)")
        .From(tuningTableName);
      return AppendSql(sql, tuningTableName, cardMappingFilter);
    }

    /// <summary>
    /// The table name is concatenated directly into the SQL text, so callers pass only the fixed
    /// tuning table names. The filter values go in as parameters.
    /// </summary>
    private static NPoco.Sql AppendSql(NPoco.Sql sql, string tuningTableName, CardMappingFilter cardMappingFilter)
    {
      // The CardId test sits in the ON clause rather than WHERE. This keeps services that have no
      // mapping to this card, with null CardService columns, which the Mapped filter below relies
      // on.
      sql = sql.InnerJoin("Service").On(tuningTableName + ".ServiceId = Service.ServiceId")
        .LeftJoin("CardService").On("Service.ServiceId = CardService.ServiceId AND CardService.CardId = @0", cardMappingFilter.CardId)
        .Where("Service.Visible = 1");
      // An empty or null ProviderName applies no provider filter.
      if (!string.IsNullOrEmpty(cardMappingFilter.ProviderName))
      {
        sql = sql.Where(tuningTableName + ".ProviderName = @0", cardMappingFilter.ProviderName);
      }
      if (!string.IsNullOrEmpty(cardMappingFilter.ServiceDisplayName))
      {
        // This is a prefix match. For example, "News" becomes "News%" and matches "News 24" but
        // not "World News".
        sql = sql.Where("Service.DisplayName LIKE @0", cardMappingFilter.ServiceDisplayName + "%");
      }
      if (cardMappingFilter.ServiceType != null)
      {
        sql = sql.Where("Service.ServiceType = @0", cardMappingFilter.ServiceType.Value);
      }
      // Mapped picks services already assigned to this card. Otherwise it picks services not yet
      // assigned to it, so the two lists never overlap.
      if (cardMappingFilter.Mapped)
      {
        sql = sql.Where("CardService.ServiceId IS NOT NULL");
      }
      else
      {
        sql = sql.Where("CardService.ServiceId IS NULL");
      }
      if (cardMappingFilter.EncryptionFilter != EncryptionFilter.IncludeAll)
      {
        // IncludeOnlyClear compares IsFreeToAir with true. Any other non-IncludeAll value compares
        // it with false.
        sql = sql.Where(tuningTableName + ".IsFreeToAir=@0", (cardMappingFilter.EncryptionFilter == EncryptionFilter.IncludeOnlyClear));
      }
      return sql;
    }

  }
}
