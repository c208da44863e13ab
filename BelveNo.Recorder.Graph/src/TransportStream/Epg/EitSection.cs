using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BelveNo.Recorder.InternalContracts;

namespace BelveNo.Recorder.Graph.TransportStream.Epg
{
    /// <summary>
    /// Parses one event information section (table ids 0x4E-0x6F) into the programmes of its
    /// service's channel in the list. Titles come from the short event descriptor in the first
    /// preferred language found (else the first one), the rating from the given country.
    /// </summary>
    internal class EitSection
    {
        public EitSection(List<EpgChannel> epgChannels, byte[] sectionData, Encoding defaultTextEncoding, string epgCountry, string[] epgLanguages)
        {
            if (sectionData[0] < 0x4E || sectionData[0] > 0x6F)
            {
                return;
            }
            int serviceId = (sectionData[3] << 8) | sectionData[4];
            int transportStreamId = (sectionData[8] << 8) | sectionData[9];
            int networkId = (sectionData[10] << 8) | sectionData[11];
            EpgChannel channel = epgChannels.FirstOrDefault(c => c.ServiceId == serviceId && c.TransportStreamId == transportStreamId && c.NetworkId == networkId);
            if (channel == null)
            {
                channel = new EpgChannel() { NetworkId = networkId, TransportStreamId = transportStreamId, ServiceId = serviceId };
                epgChannels.Add(channel);
            }

            int index = 14;
            while (index + 12 <= sectionData.Length - 4)
            {
                DateTime start = ParseStartTime(sectionData, index + 2);
                TimeSpan duration = new TimeSpan(Bcd(sectionData[index + 7]), Bcd(sectionData[index + 8]), Bcd(sectionData[index + 9]));
                int descriptorsEnd = index + 12 + (((sectionData[index + 10] & 0x0F) << 8) | sectionData[index + 11]);
                EpgProgram program = new EpgProgram() { StartTimeUtc = start, StopTimeUtc = start + duration };
                List<EpgLanguageInfo> languages = new List<EpgLanguageInfo>();
                for (int pos = index + 12; pos + 2 <= descriptorsEnd && pos + 2 + sectionData[pos + 1] <= descriptorsEnd; pos += 2 + sectionData[pos + 1])
                {
                    int tag = sectionData[pos];
                    int end = pos + 2 + sectionData[pos + 1];
                    if (tag == 0x4D)
                    {
                        int spos = pos + 5;
                        EpgLanguageInfo info = GetLanguage(languages, Encoding.ASCII.GetString(sectionData, pos + 2, 3));
                        info.Title = DvbUtility.ParseDescriptorString(sectionData, defaultTextEncoding, ref spos);
                        info.Description = DvbUtility.ParseDescriptorString(sectionData, defaultTextEncoding, ref spos) + info.Description;
                    }
                    else if (tag == 0x4E)
                    {
                        int spos = pos + 7 + sectionData[pos + 6];
                        EpgLanguageInfo info = GetLanguage(languages, Encoding.ASCII.GetString(sectionData, pos + 3, 3));
                        info.Description += DvbUtility.ParseDescriptorString(sectionData, defaultTextEncoding, ref spos);
                    }
                    else if (tag == 0x54)
                    {
                        for (int c = pos + 2; c + 1 < end; c += 2)
                        {
                            program.CategoryCodes.Add(sectionData[c]);
                        }
                    }
                    else if (tag == 0x55)
                    {
                        for (int c = pos + 2; c + 3 < end; c += 4)
                        {
                            string country = Encoding.ASCII.GetString(sectionData, c, 3);
                            if (string.Equals(country, epgCountry, StringComparison.OrdinalIgnoreCase) && sectionData[c + 3] >= 0x01 && sectionData[c + 3] <= 0x0F)
                            {
                                program.CountryInfo = new EpgCountryInfo() { CountryCode = country, ParentalRatingAge = sectionData[c + 3] + 3 };
                            }
                        }
                    }
                }
                program.LanguageInfo = (epgLanguages ?? new string[0])
                    .Select(l => languages.FirstOrDefault(i => string.Equals(i.LanguageCode, l, StringComparison.OrdinalIgnoreCase)))
                    .FirstOrDefault(i => i != null) ?? languages.FirstOrDefault();
                if (program.LanguageInfo != null && !channel.Programs.Any(p => p.StartTimeUtc == start))
                {
                    channel.Programs.Add(program);
                }
                index = descriptorsEnd;
            }
        }

        private static EpgLanguageInfo GetLanguage(List<EpgLanguageInfo> languages, string code)
        {
            EpgLanguageInfo info = languages.FirstOrDefault(i => i.LanguageCode == code);
            if (info == null)
            {
                info = new EpgLanguageInfo() { LanguageCode = code, Description = string.Empty };
                languages.Add(info);
            }
            return info;
        }

        /// <summary>Start time: a 16-bit modified Julian date and hh mm ss in BCD, UTC.</summary>
        private static DateTime ParseStartTime(byte[] data, int offset)
        {
            int mjd = (data[offset] << 8) | data[offset + 1];
            return new DateTime(1858, 11, 17, 0, 0, 0, DateTimeKind.Utc).AddDays(mjd)
                .Add(new TimeSpan(Bcd(data[offset + 2]), Bcd(data[offset + 3]), Bcd(data[offset + 4])));
        }

        private static int Bcd(byte value)
        {
            return (value >> 4) * 10 + (value & 0x0F);
        }
    }
}
