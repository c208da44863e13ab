/*
 * Lists the channels of one core channel group, each paired with the recorder service linked to it
 * and a short text summary of that service's tuning. Execute gets the channels from CoreFacade and
 * runs one database query joining services to their channel links for those channel ids. It keys
 * the rows by channel id, then walks the channels in their original order. Each channel yields
 * either its linked entry or a placeholder with an empty service id. BuildServiceDisplayName
 * composes the service text from the per-standard formatting helpers.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.Globalization;
using System.Linq;
using System.Text;
using BelveNo.DataContracts;
using BelveNo.Recorder.BusinessEntities;
using BelveNo.Recorder.Business.Common;
using BelveNo.Recorder.Constants;
using BelveNo.Recorder.Entities;

namespace BelveNo.Recorder.Business.Services
{
    /// <summary>
    /// Gets a list of <see cref="ChannelLinkInfo"/> for all channels in <see cref="Channel"/>.
    /// </summary>
    /// <returns>A list of <see cref="ChannelLinkInfo"/>.</returns>
    /// <remarks>For all core channels not linked to a service, a <see cref="ChannelLinkInfo"/> will be created with an Empty service id.</remarks>
    internal class GetChannelLinkInfosOperation : DbOperation
    {
        public IList<ChannelLinkInfo> Execute(Guid coreChannelGroupId, bool visibleOnly)
        {
            Channel[] channels = CoreFacade.GetCoreChannelsInGroup(coreChannelGroupId, visibleOnly);
            // A null or empty channel array returns an empty list before any database context is
            // opened.
            if (channels == null || channels.Length == 0)
            {
                return new List<ChannelLinkInfo>();
            }

            using (var context = new RecorderTunerEntities())
            {
                Dictionary<Guid, Channel> channelsById = new Dictionary<Guid, Channel>();
                foreach (Channel channel in channels)
                {
                    // Assigning through the indexer means a repeated ChannelId keeps the last
                    // channel rather than throwing.
                    channelsById[channel.ChannelId] = channel;
                }

                IEnumerable<Guid> coreChannelIds = channels.Select(c => c.ChannelId);

                // The inner join drops services that have no link, and the Contains filter keeps
                // only links to this group's channels.
                var query = from s in context.Services
                            join cl in context.ServiceChannelLinks
                            on s.ServiceId equals cl.ServiceId
                            where coreChannelIds.Contains(cl.LinkedChannelId)
                            select new
                                       {
                                           // Each nullable cast makes a missing tuning record
                                           // count as false, so the EPG flags are true when any
                                           // tuning standard of the service sets them.
                                           ServiceId = cl.ServiceId,
                                           CoreChannelId = cl.LinkedChannelId,
                                           DisplayName = s.DisplayName,
                                           AtscTuning = s.AtscTuning,
                                           DvbCTuning = s.DvbCTuning,
                                           DvbSTuning = s.DvbSTuning,
                                           DvbTTuning = s.DvbTTuning,
                                           GrabEpg = ((bool?)s.AtscTuning.GrabEpg ?? false) || ((bool?)s.DvbCTuning.GrabEpg ?? false) || ((bool?)s.DvbSTuning.GrabEpg ?? false) || ((bool?)s.DvbTTuning.GrabEpg ?? false),
                                           IncludeInEpg = ((bool?)s.AtscTuning.IncludeInEpg ?? false) || ((bool?)s.DvbCTuning.IncludeInEpg ?? false) || ((bool?)s.DvbSTuning.IncludeInEpg ?? false) || ((bool?)s.DvbTTuning.IncludeInEpg ?? false),
                                       };

                var links = query.ToList();
                Dictionary<Guid, ChannelLinkInfo> result = new Dictionary<Guid, ChannelLinkInfo>();
                foreach (var item in links)
                {
                    // When several services link to the same channel, the row read last overwrites
                    // earlier ones, and the query sets no order.
                    result[item.CoreChannelId] = new ChannelLinkInfo
                    {
                        ServiceId = item.ServiceId,
                        CoreChannelId = item.CoreChannelId,
                        Lcn = channelsById[item.CoreChannelId].LogicalChannelNumber,
                        CoreChannelName = channelsById[item.CoreChannelId].DisplayName,
                        ServiceName = BuildServiceDisplayName(item.DisplayName, item.AtscTuning, item.DvbCTuning, item.DvbSTuning, item.DvbTTuning),
                        GrabEpg = item.GrabEpg,
                        IncludeInEpg = item.IncludeInEpg
                    };
                }

                // The output has one entry per element of channels, in that array's order, not in
                // query order.
                List<ChannelLinkInfo> infos = new List<ChannelLinkInfo>();
                foreach (Channel channel in channels)
                {
                    if (result.ContainsKey(channel.ChannelId))
                    {
                        infos.Add(result[channel.ChannelId]);
                    }
                    else
                    {
                        // An unlinked channel keeps default Lcn, ServiceName and EPG flags, and
                        // only gets its id and name.
                        infos.Add(new ChannelLinkInfo
                        {
                            CoreChannelId = channel.ChannelId,
                            CoreChannelName = channel.DisplayName,
                            ServiceId = Guid.Empty
                        });
                    }
                }

                return infos;
            }
        }

        private string BuildServiceDisplayName(string displayName, AtscTuning atscTuning, DvbCTuning dvbCTuning, DvbSTuning dvbSTuning, DvbTTuning dvbTTuning)
        {
            StringBuilder name = new StringBuilder();

            // The separator is added even when no tuning follows.
            name.Append(displayName + " - ");

            if (dvbCTuning != null)
            {
                name.Append(DvbCToString(dvbCTuning));
                name.Append("; ");
            }

            if (dvbSTuning != null)
            {
                name.Append(DvbSToString(dvbSTuning));
                name.Append("; ");
            }

            if (dvbTTuning != null)
            {
                name.Append(DvbTToString(dvbTTuning));
                name.Append("; ");
            }

            if (atscTuning != null)
            {
                name.Append(AtscToString(atscTuning));
                name.Append("; ");
            }

            if (name.Length > 1)
            {
                // Removing the last two characters drops the trailing "; ", e.g. "News - 474 MHz;
                // " becomes "News - 474 MHz".
                name.Remove(name.Length - 2, 2);
                return name.ToString();
            }

            return string.Empty;
        }
    
        private string AtscToString(IAtscTransponder transponder)
        {
            // The frequency is divided by 1000 and shown with no decimals in the current culture,
            // e.g. 474000 gives "474 MHz".
            return String.Format(CultureInfo.CurrentCulture, "{0:N0} MHz", transponder.Frequency / 1000.0);
        }

        private static string DvbCToString(IDvbCTransponder transponder)
        {
            return String.Format(CultureInfo.CurrentCulture, "{0:N0} MHz", transponder.Frequency / 1000.0);
        }

        private static string DvbSToString(IDvbSTransponder transponder)
        {
            // A polarisation not matched below leaves the letter empty.
            string pol = string.Empty;
            switch (transponder.SignalPolarisation)
            {
                case SignalPolarisation.Horizontal:
                    pol = "H";
                    break;
                case SignalPolarisation.Vertical:
                    pol = "V";
                    break;
                case SignalPolarisation.Left:
                    pol = "L";
                    break;
                case SignalPolarisation.Right:
                    pol = "R";
                    break;
            }
            // OrbitalPosition is in tenths of a degree, and its sign picks W or E. For example,
            // 192, 11778000, Horizontal and DVB-S2 give "19.2E 11,778 MHz/H S2" in an English
            // culture, and -50 gives "5.0W".
            return String.Format(CultureInfo.CurrentCulture, "{0:N1}{1} {2:N0} MHz/{3}{4}", 
                Math.Abs(transponder.OrbitalPosition / 10.0),
                transponder.OrbitalPosition < 0 ? "W" : "E",
                transponder.Frequency / 1000.0, 
                pol,
                transponder.IsDvbS2 ? " S2":string.Empty);
        }

        private static string DvbTToString(IDvbTTransponder transponder)
        {
            // Three decimals keep sub-megahertz precision, e.g. 474000 and bandwidth 8 give
            // "474.000 MHz/8 MHz".
            return String.Format(CultureInfo.CurrentCulture, "{0:N3} MHz/{1} MHz", transponder.Frequency / 1000.0, transponder.Bandwidth);
        }
    }
}
