/*
 * Loads the services a named provider carries on the tuner card types chosen in a filter, and
 * returns each service once with every matching tuning attached. Execute opens one database
 * context and, for each card-type bit set in the filter, runs a query against that type's tuning
 * table, gathering all rows into one list. Each query joins a tuning to its service and applies
 * the same service-type, encryption and visibility rules. The rows are then folded by ServiceId,
 * so a service found through several tuning tables comes back as one object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using BelveNo.Recorder.BusinessEntities;
using BelveNo.Recorder.Entities;

namespace BelveNo.Recorder.Business.Services
{
  internal class GetServicesForProviderOperation : Common.DbOperation
  {
    /// <summary>
    /// Returns an empty list when the filter's CardType sets none of the four handled bits, or when
    /// no rows pass the filters.
    /// </summary>
    public IList<Service> Execute(string providerName, ServiceFilter serviceFilter)
    {
      using (RecorderTunerEntities db = new RecorderTunerEntities())
      {
        // AddRange enumerates each query, so the database is read here while the context is still
        // open; the queries cannot be left for enumeration after the using block ends.
        List<QueryResult> queryResult = new List<QueryResult>();
        // Each card type is a separate flag bit. For example, a CardType holding both the DvbS and
        // DvbT bits runs the satellite and terrestrial queries and skips the cable and ATSC ones.
        if ((serviceFilter.CardType & Constants.CardType.DvbS) == Constants.CardType.DvbS)
        {
          queryResult.AddRange(GetDvbSServicesQuery(db, providerName, serviceFilter));
        }
        if ((serviceFilter.CardType & Constants.CardType.DvbC) == Constants.CardType.DvbC)
        {
          queryResult.AddRange(GetDvbCServicesQuery(db, providerName, serviceFilter));
        }
        if ((serviceFilter.CardType & Constants.CardType.DvbT) == Constants.CardType.DvbT)
        {
          queryResult.AddRange(GetDvbTServicesQuery(db, providerName, serviceFilter));
        }
        if ((serviceFilter.CardType & Constants.CardType.Atsc) == Constants.CardType.Atsc)
        {
          queryResult.AddRange(GetAtscServicesQuery(db, providerName, serviceFilter));
        }
        // Combine services with multiple tunings.
        Dictionary<Guid, Service> services = new Dictionary<Guid, Service>();
        foreach (var row in queryResult)
        {
          row.Service.AtscTuning = row.AtscTuning;
          row.Service.DvbCTuning = row.DvbCTuning;
          row.Service.DvbSTuning = row.DvbSTuning;
          row.Service.DvbTTuning = row.DvbTTuning;
          // A service carried on more than one card type yields one row per tuning table, all with
          // the same ServiceId. The first row's service becomes the stored object; later rows only
          // fill tuning slots that are still null, so a tuning already set is not replaced.
          if (services.ContainsKey(row.Service.ServiceId))
          {
            if (services[row.Service.ServiceId].AtscTuning == null)
            {
              services[row.Service.ServiceId].AtscTuning = row.AtscTuning;
            }
            if (services[row.Service.ServiceId].DvbCTuning == null)
            {
              services[row.Service.ServiceId].DvbCTuning = row.DvbCTuning;
            }
            if (services[row.Service.ServiceId].DvbSTuning == null)
            {
              services[row.Service.ServiceId].DvbSTuning = row.DvbSTuning;
            }
            if (services[row.Service.ServiceId].DvbTTuning == null)
            {
              services[row.Service.ServiceId].DvbTTuning = row.DvbTTuning;
            }
          }
          else
          {
            // Detach is called only for the first row of each ServiceId, just before that service
            // is stored as the one returned.
            row.Service.Detach();
            services.Add(row.Service.ServiceId, row.Service);
          }
        }
        return services.Values.ToList();
      }
    }

    #region Private helper classe

    /// <summary>
    /// Holds one query row: the service and the single tuning that matched it, with the other three
    /// tuning properties left null.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    private class QueryResult
    {
      public Service Service { get; set; }
      public AtscTuning AtscTuning { get; set; }
      public DvbCTuning DvbCTuning { get; set; }
      public DvbSTuning DvbSTuning { get; set; }
      public DvbTTuning DvbTTuning { get; set; }
    }

    #endregion

    #region Private helper methods

    private static IQueryable<QueryResult> GetAtscServicesQuery(RecorderTunerEntities db, string providerName, ServiceFilter serviceFilter)
    {
      // EncryptionFilter 0 keeps every tuning, 1 keeps tunings that are not free-to-air, and 2
      // keeps free-to-air ones. VisibilityFilter 0, 1 and 2 likewise mean all, visible and hidden
      // services. Any other value makes every branch false, so no rows come back.
      return from at in db.AtscTunings
             let s = at.Service
             where at.ProviderName == providerName
             where s.ServiceTypeValue == (int)serviceFilter.ServiceType
             where (int)serviceFilter.EncryptionFilter == 0
                   || ((int)serviceFilter.EncryptionFilter == 1 && !at.IsFreeToAir)
                   || ((int)serviceFilter.EncryptionFilter == 2 && at.IsFreeToAir)
             where (int)serviceFilter.VisibilityFilter == 0
                   || ((int)serviceFilter.VisibilityFilter == 1 && s.Visible)
                   || ((int)serviceFilter.VisibilityFilter == 2 && !s.Visible)
             orderby s.Sequence, s.DisplayName
             select new QueryResult
             {
               // The sort by Sequence, then DisplayName, applies only within this card type's
               // rows.
               Service = s,
               AtscTuning = at
             };
    }

    private static IQueryable<QueryResult> GetDvbTServicesQuery(RecorderTunerEntities db, string providerName, ServiceFilter serviceFilter)
    {
      // Applies the same provider, service-type, encryption and visibility rules as the ATSC query
      // to terrestrial tunings; only DvbTTuning is set on each result.
      return from tt in db.DvbTTunings
             let s = tt.Service
             where tt.ProviderName == providerName
             where s.ServiceTypeValue == (int)serviceFilter.ServiceType
             where (int)serviceFilter.EncryptionFilter == 0
                   || ((int)serviceFilter.EncryptionFilter == 1 && !tt.IsFreeToAir)
                   || ((int)serviceFilter.EncryptionFilter == 2 && tt.IsFreeToAir)
             where (int)serviceFilter.VisibilityFilter == 0
                   || ((int)serviceFilter.VisibilityFilter == 1 && s.Visible)
                   || ((int)serviceFilter.VisibilityFilter == 2 && !s.Visible)
             orderby s.Sequence, s.DisplayName
             select new QueryResult
             {
               Service = s,
               DvbTTuning = tt
             };
    }

    private static IQueryable<QueryResult> GetDvbCServicesQuery(RecorderTunerEntities db, string providerName, ServiceFilter serviceFilter)
    {
      // Same rules, applied to cable tunings; only DvbCTuning is set on each result.
      return from ct in db.DvbCTunings
             let s = ct.Service
             where ct.ProviderName == providerName
             where s.ServiceTypeValue == (int)serviceFilter.ServiceType
             where (int)serviceFilter.EncryptionFilter == 0
                   || ((int)serviceFilter.EncryptionFilter == 1 && !ct.IsFreeToAir)
                   || ((int)serviceFilter.EncryptionFilter == 2 && ct.IsFreeToAir)
             where (int)serviceFilter.VisibilityFilter == 0
                   || ((int)serviceFilter.VisibilityFilter == 1 && s.Visible)
                   || ((int)serviceFilter.VisibilityFilter == 2 && !s.Visible)
             orderby s.Sequence, s.DisplayName
             select new QueryResult
             {
               Service = s,
               DvbCTuning = ct
             };
    }

    private static IQueryable<QueryResult> GetDvbSServicesQuery(RecorderTunerEntities db, string providerName, ServiceFilter serviceFilter)
    {
      // Same rules, applied to satellite tunings; only DvbSTuning is set on each result.
      return from st in db.DvbSTunings
             let s = st.Service
             where st.ProviderName == providerName
             where s.ServiceTypeValue == (int)serviceFilter.ServiceType
             where (int)serviceFilter.EncryptionFilter == 0
                   || ((int)serviceFilter.EncryptionFilter == 1 && !st.IsFreeToAir)
                   || ((int)serviceFilter.EncryptionFilter == 2 && st.IsFreeToAir)
             where (int)serviceFilter.VisibilityFilter == 0
                   || ((int)serviceFilter.VisibilityFilter == 1 && s.Visible)
                   || ((int)serviceFilter.VisibilityFilter == 2 && !s.Visible)
             orderby s.Sequence, s.DisplayName
             select new QueryResult
             {
               Service = s,
               DvbSTuning = st
             };
    }

    #endregion
  }
}
