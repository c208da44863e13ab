using System.Collections.Generic;
using System.Linq;
using BelveNo.Recorder.Business.Common;
using BelveNo.Recorder.DataContracts;

namespace BelveNo.Recorder.Business.Services
{
  /// <summary>
  /// DB operation class.
  /// </summary>
  /// <remarks>
  /// Load DVB-S(2), DVB-C, DVB-T and ATSC channel list from the database.
  /// </remarks>
  class GetServicesToGrabByCardTypeOperation : DbOperation
  {
    public List<Service> Execute(CardType cardType)
    {
      using (var db = new Data.RecorderDatabase())
      {
        List<Service> vr = null;
        string tuningTable = null;
        string[] additionalSortColumns = null;

        if (cardType == CardType.DvbC)
        {
          tuningTable = "DvbCTuning";
          additionalSortColumns = new string[] { "DvbCTuning.Frequency" };
        }
        else if (cardType == CardType.DvbS)
        {
          tuningTable = "DvbSTuning";
          additionalSortColumns = new string[] { "DvbSTuning.OrbitalPosition", "DvbSTuning.SignalPolarisation", "DvbSTuning.Frequency" };
        }
        else if (cardType == CardType.DvbT)
        {
          tuningTable = "DvbTTuning";
          additionalSortColumns = new string[] { "DvbTTuning.Frequency" };
        }
        else if (cardType == CardType.Atsc)
        {
          tuningTable = "AtscTuning";
          additionalSortColumns = new string[] { "AtscTuning.Frequency", "AtscTuning.PhysicalChannel" };
        }
        // tuningTable stays null for any other card type. Then no query runs and the caller gets
        // an empty list.
        if (tuningTable != null)
        {
          // The table name is concatenated into the SQL, so it must only ever be one of the four
          // literals set above. The inner joins drop services that lack a ServiceChannelLink row
          // or a row in the tuning table.
          var sql = NPoco.Sql.Builder
            .Select("ServiceChannelLink.*,Service.*," + tuningTable + ".*")
            .From("ServiceChannelLink")
            .InnerJoin("Service").On("ServiceChannelLink.ServiceId = Service.ServiceId")
            .InnerJoin(tuningTable).On("Service.ServiceId = " + tuningTable + ".ServiceId")
            .Where(tuningTable + ".GrabEpg = 1")
            .GroupBy(additionalSortColumns);
          if (cardType == CardType.DvbC)
          {
            // Each row maps to link, service and tuning objects. The link is dropped, and the
            // service is returned with its tuning attached.
            vr = db.Context.Fetch<ServiceChannelLink, Service, DvbCTuning, Service>((scl, s, t) =>
            {
              s.DvbCTuning = t;
              return s;
            },
              sql);
          }
          else if (cardType == CardType.DvbS)
          {
            vr = db.Context.Fetch<ServiceChannelLink, Service, DvbSTuning, Service>((scl, s, t) =>
            {
              s.DvbSTuning = t;
              return s;
            },
              sql);
          }
          else if (cardType == CardType.DvbT)
          {
            vr = db.Context.Fetch<ServiceChannelLink, Service, DvbTTuning, Service>((scl, s, t) =>
            {
              s.DvbTTuning = t;
              return s;
            },
              sql);
          }
          else if (cardType == CardType.Atsc)
          {
            vr = db.Context.Fetch<ServiceChannelLink, Service, AtscTuning, Service>((scl, s, t) =>
            {
              s.AtscTuning = t;
              return s;
            },
              sql);
          }
        }

        // Callers never receive null, even for an unsupported card type.
        if (vr == null)
        {
          vr = new List<Service>();
        }
        return vr;
      }
    }
  }
}
