/*
 * Sets the GrabEpg and IncludeInEpg flags for lists of service ids across the DVB-C, DVB-S, DVB-T
 * and ATSC tuning tables, all in one database context. It then commits, clears the EPG channels
 * cache and invalidates the linked services cache. Each list drives one flag to one value. The
 * four table helpers share the same logic and leave a flag unchanged when its argument is null.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using BelveNo.Recorder.Business.Common;
using BelveNo.Recorder.Business.Components;
using BelveNo.Recorder.Business.RecorderTuner;
using BelveNo.Recorder.BusinessEntities;

namespace BelveNo.Recorder.Business.Services
{
  class SaveServicesGrabEpgOperation : DbOperation
  {
    public void Execute(IList<Guid> serviceIdsToGrab, IList<Guid> serviceIdsNotToGrab, IList<Guid> servicesToIncludeEpg, IList<Guid> servicesNotToIncludeEpg)
    {
      using (var db = new RecorderTunerEntities(true))
      {
        // Null or empty lists are skipped, so passing null for every list still commits and resets
        // both caches.
        if (serviceIdsToGrab != null && serviceIdsToGrab.Count > 0)
        {
          // Copied into a List<Guid>, the type the helpers take for their Contains filter.
          var ids = new List<Guid>(serviceIdsToGrab);
          // Each id is tried against every tuning table because its input type is not known here.
          // An id with no row in a table changes nothing there.
          UpdateDvbCTunings(db, ids, true, null);
          UpdateDvbSTunings(db, ids, true, null);
          UpdateDvbTTunings(db, ids, true, null);
          UpdateAtscTunings(db, ids, true, null);
        }
        if (serviceIdsNotToGrab != null && serviceIdsNotToGrab.Count > 0)
        {
          var ids = new List<Guid>(serviceIdsNotToGrab);
          UpdateDvbCTunings(db, ids, false, null);
          UpdateDvbSTunings(db, ids, false, null);
          UpdateDvbTTunings(db, ids, false, null);
          UpdateAtscTunings(db, ids, false, null);
        }
        // The blocks run in order, so an id that is in both an include list and a not-include list
        // ends up false. For example, an id in both servicesToIncludeEpg and
        // servicesNotToIncludeEpg gets IncludeInEpg false.
        if (servicesToIncludeEpg != null && servicesToIncludeEpg.Count > 0)
        {
          var ids = new List<Guid>(servicesToIncludeEpg);
          UpdateDvbCTunings(db, ids, null, true);
          UpdateDvbSTunings(db, ids, null, true);
          UpdateDvbTTunings(db, ids, null, true);
          UpdateAtscTunings(db, ids, null, true);
        }
        if (servicesNotToIncludeEpg != null && servicesNotToIncludeEpg.Count > 0)
        {
          var ids = new List<Guid>(servicesNotToIncludeEpg);
          UpdateDvbCTunings(db, ids, null, false);
          UpdateDvbSTunings(db, ids, null, false);
          UpdateDvbTTunings(db, ids, null, false);
          UpdateAtscTunings(db, ids, null, false);
        }

        // If any update throws, this commit and the cache resets below are skipped.
        db.CommitTransaction();
      }

      // The caches are reset only after the commit completes.
      IoC.Get<IEpgChannelsProvider>().ClearCache();
      LinkedServicesCache.Invalidate();
    }

    /// <summary>
    /// A null flag argument leaves that column unchanged. With grabEpg true and includeInEpg null,
    /// only GrabEpg is written on each matching row.
    /// </summary>
    private static void UpdateDvbCTunings(RecorderTunerEntities db, List<Guid> serviceIds, bool? grabEpg, bool? includeInEpg)
    {
      var tunings = from t in db.DvbCTunings
                    where serviceIds.Contains(t.ServiceId)
                    select t;
      foreach (var tuning in tunings)
      {
        if (grabEpg.HasValue)
        {
          tuning.GrabEpg = grabEpg.Value;
        }
        if (includeInEpg.HasValue)
        {
          tuning.IncludeInEpg = includeInEpg.Value;
        }
      }
      // Changes are submitted once per table, even when no rows matched.
      db.SubmitChanges();
    }

    private static void UpdateDvbSTunings(RecorderTunerEntities db, List<Guid> serviceIds, bool? grabEpg, bool? includeInEpg)
    {
      var tunings = from t in db.DvbSTunings
                    where serviceIds.Contains(t.ServiceId)
                    select t;
      foreach (var tuning in tunings)
      {
        if (grabEpg.HasValue)
        {
          tuning.GrabEpg = grabEpg.Value;
        }
        if (includeInEpg.HasValue)
        {
          tuning.IncludeInEpg = includeInEpg.Value;
        }
      }
      db.SubmitChanges();
    }

    private static void UpdateDvbTTunings(RecorderTunerEntities db, List<Guid> serviceIds, bool? grabEpg, bool? includeInEpg)
    {
      var tunings = from t in db.DvbTTunings
                    where serviceIds.Contains(t.ServiceId)
                    select t;
      foreach (var tuning in tunings)
      {
        if (grabEpg.HasValue)
        {
          tuning.GrabEpg = grabEpg.Value;
        }
        if (includeInEpg.HasValue)
        {
          tuning.IncludeInEpg = includeInEpg.Value;
        }
      }
      db.SubmitChanges();
    }

    private static void UpdateAtscTunings(RecorderTunerEntities db, List<Guid> serviceIds, bool? grabEpg, bool? includeInEpg)
    {
      var tunings = from t in db.AtscTunings
                    where serviceIds.Contains(t.ServiceId)
                    select t;
      foreach (var tuning in tunings)
      {
        if (grabEpg.HasValue)
        {
          tuning.GrabEpg = grabEpg.Value;
        }
        if (includeInEpg.HasValue)
        {
          tuning.IncludeInEpg = includeInEpg.Value;
        }
      }
      db.SubmitChanges();
    }
  }
}
