/*
 * Picks, for one card type, the services to tune for EPG grabbing: services that have a channel
 * link and whose tuning for that type has GrabEpg set. The filter runs in the database, and
 * grouping by the tuning's transponder fields then happens in memory. Only the first service of
 * each group is kept, so each transponder is tuned once. The list is ordered by those fields, and
 * its entities are detached before the context is disposed.
 */
using System.Collections.Generic;
using System.Linq;
using BelveNo.Recorder.Business.Common;
using System.Data.Linq;
using BelveNo.Recorder.BusinessEntities;
using BelveNo.Recorder.Constants;

namespace BelveNo.Recorder.Business.Services
{
  /// <summary>
  /// DB operation class.
  /// </summary>
  /// <remarks>
  /// Load DVB-S(2), DVB-C, DVB-T and ATSC channel list from the database (ported to LINQ to SQL).
  /// </remarks>
  class GetServicesToGrabByCardTypeOperation : DbOperation
  {
    public List<Service> Execute(CardType cardType)
    {
      using (var db = new RecorderTunerEntities())
      {
        List<Service> vr = null;
        string tuningTable = null;

        if (cardType == CardType.DvbC)
        {
          tuningTable = "DvbCTuning";
        }
        else if (cardType == CardType.DvbS)
        {
          tuningTable = "DvbSTuning";
        }
        else if (cardType == CardType.DvbT)
        {
          tuningTable = "DvbTTuning";
        }
        else if (cardType == CardType.Atsc)
        {
          tuningTable = "AtscTuning";
        }
        if (tuningTable != null)
        {
          // Only linked services whose tuning grabs EPG; one service per transponder (the groups
          // of the sort columns), each returned with its tuning attached.
          var loadOptions = new DataLoadOptions();
          // LoadWith fetches all four tunings in the same query as each service, so the in-memory
          // grouping reads them without further loads. LINQ to SQL accepts LoadOptions only before
          // the context runs any query, which is why they are set first.
          loadOptions.LoadWith<Service>(s => s.DvbCTuning);
          loadOptions.LoadWith<Service>(s => s.DvbSTuning);
          loadOptions.LoadWith<Service>(s => s.DvbTTuning);
          loadOptions.LoadWith<Service>(s => s.AtscTuning);
          db.LoadOptions = loadOptions;
          var linked = from s in db.Services
                       where db.ServiceChannelLinks.Any(l => l.ServiceId == s.ServiceId)
                       select s;
          if (cardType == CardType.DvbC)
          {
            // For example, linked DVB-C services at 346000, 346000 and 354000 yield two services,
            // one per frequency. Which service of a group is kept follows the order the rows
            // arrive in, since nothing sorts them before grouping.
            vr = linked.Where(s => s.DvbCTuning != null && s.DvbCTuning.GrabEpg).AsEnumerable()
              .GroupBy(s => s.DvbCTuning.Frequency).OrderBy(g => g.Key).Select(g => g.First()).ToList();
          }
          else if (cardType == CardType.DvbS)
          {
            // For satellite, a transponder is told apart by orbital position and polarisation as
            // well as frequency.
            vr = linked.Where(s => s.DvbSTuning != null && s.DvbSTuning.GrabEpg).AsEnumerable()
              .GroupBy(s => new { s.DvbSTuning.OrbitalPosition, s.DvbSTuning.SignalPolarisation, s.DvbSTuning.Frequency })
              .OrderBy(g => g.Key.OrbitalPosition).ThenBy(g => g.Key.SignalPolarisation).ThenBy(g => g.Key.Frequency).Select(g => g.First()).ToList();
          }
          else if (cardType == CardType.DvbT)
          {
            vr = linked.Where(s => s.DvbTTuning != null && s.DvbTTuning.GrabEpg).AsEnumerable()
              .GroupBy(s => s.DvbTTuning.Frequency).OrderBy(g => g.Key).Select(g => g.First()).ToList();
          }
          else if (cardType == CardType.Atsc)
          {
            vr = linked.Where(s => s.AtscTuning != null && s.AtscTuning.GrabEpg).AsEnumerable()
              .GroupBy(s => new { s.AtscTuning.Frequency, s.AtscTuning.PhysicalChannel })
              .OrderBy(g => g.Key.Frequency).ThenBy(g => g.Key.PhysicalChannel).Select(g => g.First()).ToList();
          }
        }

        // Still null only for a card type other than the four above, which then gets an empty
        // list.
        if (vr == null)
        {
          vr = new List<Service>();
        }
        // Detached, so that no link is loaded later through the disposed context.
        vr.ForEach(s => s.Detach());
        return vr;
      }
    }
  }
}
