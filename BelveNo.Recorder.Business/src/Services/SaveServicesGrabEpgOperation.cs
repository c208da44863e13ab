/*
 * Sets the GrabEpg and IncludeInEpg flags on the tuning rows of given services. Execute makes four
 * passes, each writing one flag value for one list, and each pass runs its own transaction with an
 * UPDATE on all four tuning tables. Null or empty lists are skipped. After each pass that writes,
 * the EPG channels provider cache and the linked-services cache are cleared.
 */
using BelveNo.Recorder.Business.Data;
using NPoco;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BelveNo.Recorder.Business.Services
{
  internal class SaveServicesGrabEpgOperation : Common.DbOperation
  {
    public void Execute(IList<Guid> serviceIdsToGrab, IList<Guid> serviceIdsNotToGrab, IList<Guid> servicesToIncludeEpg, IList<Guid> servicesNotToIncludeEpg)
    {
      // Passes run in this order, so a service listed both to grab and not to grab ends with
      // GrabEpg false.
      UpdateAllTunings(serviceIdsToGrab, true, null);
      UpdateAllTunings(serviceIdsNotToGrab, false, null);
      UpdateAllTunings(servicesToIncludeEpg, null, true);
      UpdateAllTunings(servicesNotToIncludeEpg, null, false);
    }

    private static void UpdateAllTunings(IList<Guid> serviceIds, bool? grabEpg, bool? includeInEpg)
    {
      if (serviceIds != null && serviceIds.Count > 0)
      {
        using (var db = new RecorderDatabase(true))
        {
          UpdateTunings(db, "DvbCTuning", serviceIds, grabEpg, includeInEpg);
          UpdateTunings(db, "DvbSTuning", serviceIds, grabEpg, includeInEpg);
          UpdateTunings(db, "DvbTTuning", serviceIds, grabEpg, includeInEpg);
          UpdateTunings(db, "AtscTuning", serviceIds, grabEpg, includeInEpg);
          db.CompleteTransaction();
        }
        Common.IoC.Get<Recorder.Business.Components.IEpgChannelsProvider>().ClearCache();
        RecorderService.LinkedServicesCache.Invalidate();
      }
    }

    /// <summary>
    /// Does nothing when both values are null.
    /// </summary>
    private static void UpdateTunings(RecorderDatabase db, string tableName, IEnumerable<Guid> serviceIds, bool? grabEpg, bool? includeInEpg)
    {
      if (grabEpg.HasValue || includeInEpg.HasValue)
      {

        var sql = Sql.Builder.Append("UPDATE ").Append(tableName).Append(" SET ");
        if (grabEpg.HasValue)
        {
          sql.Append("GrabEpg = @0", grabEpg.Value);
        }
        if (includeInEpg.HasValue)
        {
          // The comma is added only when both columns are set; NPoco renumbers the second @0 when
          // appending, giving "SET GrabEpg = @0,IncludeInEpg = @1".
          if (grabEpg.HasValue) sql.Append(",");
          sql.Append("IncludeInEpg = @0", includeInEpg.Value);
        }
        // Rows for services without a tuning of this table's type simply match nothing.
        sql.Where("ServiceId IN (@0)", serviceIds);
        db.Context.Execute(sql);
      }
    }

  }
}
