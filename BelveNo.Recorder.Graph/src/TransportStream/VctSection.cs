using System.Collections.Generic;
using System.Text;

namespace BelveNo.Recorder.Graph.TransportStream
{
    /// <summary>
    /// An ATSC virtual channel table section (terrestrial 0xC8 or cable 0xC9): one entry per
    /// virtual channel, 32 bytes plus its descriptors.
    /// </summary>
    internal class VctSection
    {
        public VctSection(byte[] sectionData)
        {
            VctEntries = new List<VctEntry>();
            if (sectionData[0] != 0xC8 && sectionData[0] != 0xC9)
            {
                return;
            }
            int channels = sectionData[9];
            int index = 10;
            for (int i = 0; i < channels && index + 32 <= sectionData.Length - 4; i++)
            {
                VctEntries.Add(new VctEntry()
                {
                    ShortName = Encoding.BigEndianUnicode.GetString(sectionData, index, 14).TrimEnd('\0'),
                    MajorChannelNumber = ((sectionData[index + 14] & 0x0F) << 6) | (sectionData[index + 15] >> 2),
                    MinorChannelNumber = ((sectionData[index + 15] & 0x03) << 8) | sectionData[index + 16],
                    TransportStreamId = (sectionData[index + 22] << 8) | sectionData[index + 23],
                    ServiceId = (sectionData[index + 24] << 8) | sectionData[index + 25],
                    FreeToAir = (sectionData[index + 26] & 0x20) == 0,
                    ServiceType = sectionData[index + 27] & 0x3F
                });
                index += 32 + (((sectionData[index + 30] & 0x03) << 8) | sectionData[index + 31]);
            }
        }

        public List<VctEntry> VctEntries { get; private set; }
    }
}
