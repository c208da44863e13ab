/*
 * Builds a list describing, for each core channel in a channel group, the recorder service linked
 * to it, or a placeholder with an empty ServiceId when no service is linked. The group's channels
 * come from RecorderAdminFacade, and one SQL query joins services, their channel links and all
 * four tuning tables. Each row becomes a ChannelLinkData whose EPG flags combine those of every
 * tuning present. The rows are then keyed by core channel and emitted in the group's own channel
 * order. Service names pair the display name with a short current-culture description of each
 * tuning.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using BelveNo.DataContracts;
using BelveNo.Recorder.Business.Common;
using BelveNo.Recorder.Business.Data;
using BelveNo.Recorder.DataContracts;
using NPoco;

namespace BelveNo.Recorder.Business.Services
{
  internal class GetChannelLinkInfosOperation : DbOperation
  {

    public IList<ChannelLinkInfo> Execute(Guid coreChannelGroupId, bool visibleOnly)
    {
      // A null or empty group returns an empty list without opening the database.
      var channelsInGroup = RecorderAdminFacade.GetCoreChannelsInGroup(coreChannelGroupId, visibleOnly);
      if (channelsInGroup != null && channelsInGroup.Count > 0)
      {
        using (var db = new RecorderDatabase())
        {
          // Lookup for the LCN and name of each linked channel; every fetched row's
          // LinkedChannelId comes from this same set, so the indexers below find their key.
          var allChannels = new Dictionary<Guid, Channel>();
          foreach (var channel in channelsInGroup)
          {
            allChannels[channel.ChannelId] = channel;
          }
          var allChannelIds = channelsInGroup.Select((Channel c) => c.ChannelId).ToArray();
          var sql = Sql.Builder.Select("Service.*, ServiceChannelLink.*, AtscTuning.*, DvbCTuning.*, DvbSTuning.*, DvbTTuning.*")
                        .From("Service")
                        .InnerJoin("ServiceChannelLink").On("Service.ServiceId = ServiceChannelLink.ServiceId")
                        .LeftJoin("AtscTuning").On("Service.ServiceId = AtscTuning.ServiceId")
                        .LeftJoin("DvbCTuning").On("Service.ServiceId = DvbCTuning.ServiceId")
                        .LeftJoin("DvbSTuning").On("Service.ServiceId = DvbSTuning.ServiceId")
                        .LeftJoin("DvbTTuning").On("Service.ServiceId = DvbTTuning.ServiceId");
          // NPoco expands the array into one parameter per channel ID for the IN list.
          var query = sql.Where("ServiceChannelLink.LinkedChannelId in (@0)", allChannelIds);
          // The left joins yield a null tuning object for each type a service lacks, so each flag
          // is true if any present tuning has it set; e.g. a service with only a DVB-S tuning
          // whose GrabEpg is true gets GrabEpg true.
          var allLinkInfos = db.Context.Fetch<Service, ServiceChannelLink, AtscTuning, DvbCTuning, DvbSTuning, DvbTTuning, ChannelLinkData>(
            (s, l, at, ct, st, tt) =>
            {
              var cld = new ChannelLinkData
              {
                ServiceId = s.ServiceId,
                CoreChannelId = l.LinkedChannelId,
                DisplayName = s.DisplayName,
                AtscTuning = at,
                DvbCTuning = ct,
                DvbSTuning = st,
                DvbTTuning = tt,
                GrabEpg = (at != null && at.GrabEpg) || (ct != null && ct.GrabEpg) || (st != null && st.GrabEpg) || (tt != null && tt.GrabEpg),
                IncludeInEpg = (at != null && at.IncludeInEpg) || (ct != null && ct.IncludeInEpg) || (st != null && st.IncludeInEpg) || (tt != null && tt.IncludeInEpg)
              };
              return cld;
            }, query);
          var filteredLinkInfos = new Dictionary<Guid, ChannelLinkInfo>();
          foreach (var linkInfo in allLinkInfos)
          {
            // Keyed by core channel, so when several services link to one channel only the last
            // row fetched is kept, and the query sets no order.
            filteredLinkInfos[linkInfo.CoreChannelId] = new ChannelLinkInfo()
            {
              ServiceId = linkInfo.ServiceId,
              CoreChannelId = linkInfo.CoreChannelId,
              Lcn = allChannels[linkInfo.CoreChannelId].LogicalChannelNumber,
              CoreChannelName = allChannels[linkInfo.CoreChannelId].DisplayName,
              ServiceName = BuildServiceDisplayName(linkInfo.DisplayName, linkInfo.AtscTuning, linkInfo.DvbCTuning, linkInfo.DvbSTuning, linkInfo.DvbTTuning),
              GrabEpg = linkInfo.GrabEpg,
              IncludeInEpg = linkInfo.IncludeInEpg
            };
          }
          var result = new List<ChannelLinkInfo>();
          // Walking the group list keeps the group's channel order; a channel without a link gets
          // an entry with only its ID and name, and ServiceId set to Guid.Empty.
          foreach (var channel in channelsInGroup)
          {
            if (filteredLinkInfos.ContainsKey(channel.ChannelId))
            {
              result.Add(filteredLinkInfos[channel.ChannelId]);
            }
            else
            {
              result.Add(new ChannelLinkInfo() { CoreChannelId = channel.ChannelId, CoreChannelName = channel.DisplayName, ServiceId = Guid.Empty });
            }
          }
          return result;
        }
      }
      return new List<ChannelLinkInfo>();
    }

    /// <summary>
    /// Tunings are always appended in the order DVB-C, DVB-S, DVB-T, ATSC, each followed by "; ".
    /// </summary>
    private string BuildServiceDisplayName(string displayName, AtscTuning atscTuning, DvbCTuning dvbCTuning, DvbSTuning dvbSTuning, DvbTTuning dvbTTuning)
    {
      var sb = new StringBuilder();
      sb.Append(displayName + " - ");
      if (dvbCTuning != null)
      {
        sb.Append(DvbCToString(dvbCTuning));
        sb.Append("; ");
      }
      if (dvbSTuning != null)
      {
        sb.Append(DvbSToString(dvbSTuning));
        sb.Append("; ");
      }
      if (dvbTTuning != null)
      {
        sb.Append(DvbTToString(dvbTTuning));
        sb.Append("; ");
      }
      if (atscTuning != null)
      {
        sb.Append(AtscToString(atscTuning));
        sb.Append("; ");
      }
      // Drops the separator after the last tuning, so "News - 474 MHz; " becomes "News - 474 MHz".
      if (sb.Length > 1)
      {
        sb.Remove(sb.Length - 2, 2);
        return sb.ToString();
      }
      return String.Empty;
    }

    private string AtscToString(IAtscTransponder transponder)
    {
      // Divides by 1000 and rounds to a whole number, e.g. a Frequency of 474000 gives "474 MHz".
      var freq = (double)transponder.Frequency / 1000.0;
      return String.Format(CultureInfo.CurrentCulture, "{0:N0} MHz", freq);
    }

    private static string DvbCToString(IDvbCTransponder transponder)
    {
      double freq = (double)transponder.Frequency / 1000.0;
      return String.Format(CultureInfo.CurrentCulture, "{0:N0} MHz", freq);
    }

    private static string DvbSToString(IDvbSTransponder transponder)
    {
      var polarisation = String.Empty;
      // Any other polarisation value leaves the letter empty.
      switch (transponder.SignalPolarisation)
      {
        case SignalPolarisation.Horizontal:
          polarisation = "H";
          break;
        case SignalPolarisation.Vertical:
          polarisation = "V";
          break;
        case SignalPolarisation.CircularLeft:
          polarisation = "L";
          break;
        case SignalPolarisation.CircularRight:
          polarisation = "R";
          break;
      }
      // The position is divided by ten, and its sign picks east or west; e.g. 192 gives "19.2E"
      // and -300 gives "30.0W".
      double orbitalPos = Math.Abs((double)transponder.OrbitalPosition / 10.0);
      string eastWest = transponder.OrbitalPosition < 0 ? "W" : "E";
      double freq = (double)transponder.Frequency / 1000.0;
      // With Frequency 11362000, horizontal polarisation and DVB-S2, the en-US result is "19.2E
      // 11,362 MHz/H S2".
      return String.Format(
        CultureInfo.CurrentCulture,
        "{0:N1}{1} {2:N0} MHz/{3}{4}", orbitalPos, eastWest, freq, polarisation,
        (transponder.IsDvbS2) ? " S2" : String.Empty);
    }

    private static string DvbTToString(IDvbTTransponder transponder)
    {
      double freq = (double)transponder.Frequency / 1000.0;
      // Three decimals keep the remainder of the division by 1000; e.g. Frequency 522000 and
      // Bandwidth 8 give "522.000 MHz/8 MHz".
      return String.Format(CultureInfo.CurrentCulture, "{0:N3} MHz/{1} MHz", freq, transponder.Bandwidth);
    }

    /// <summary>
    /// Flat row produced by the joined fetch, held until the group's channel data is added to it.
    /// </summary>
    class ChannelLinkData
    {
      public Guid ServiceId { get; set; }
      public Guid CoreChannelId { get; set; }
      public string DisplayName { get; set; }
      public AtscTuning AtscTuning { get; set; }
      public DvbCTuning DvbCTuning { get; set; }
      public DvbSTuning DvbSTuning { get; set; }
      public DvbTTuning DvbTTuning { get; set; }
      public bool GrabEpg { get; set; }
      public bool IncludeInEpg { get; set; }
    }


  }
}
