using System.Collections.Generic;
using System.Text;

namespace BelveNo.Recorder.Graph.TransportStream
{
    /// <summary>
    /// One service from an SDT service descriptor. NetworkId, ServiceId and the flags are set after
    /// construction.
    /// </summary>
    public class SdtEntry
    {
        public SdtEntry(int serviceType, string providerName, string serviceName)
        {
            ServiceType = serviceType;
            ProviderName = providerName;
            ServiceName = serviceName;
        }

        public int NetworkId { get; set; }

        public int ServiceId { get; set; }

        public int ServiceType { get; set; }

        public string ProviderName { get; set; }

        public string ServiceName { get; set; }

        public bool FreeToAir { get; set; }

        public bool OnOtherMux { get; set; }
    }

    /// <summary>
    /// Parses an SDT section (0x42 current, 0x46 other transport stream) or a BAT section (0x4A)
    /// into service entries and logical channel numbers. Any other table ID yields empty lists.
    /// </summary>
    internal class SdtSection
    {
        private List<SdtEntry> _sdtEntries = new List<SdtEntry>();
        private List<LogicalChannelEntry> _logicalChannelEntries = new List<LogicalChannelEntry>();

        public SdtSection(byte[] sectionData, Encoding defaultTextEncoding)
        {
            int tableId = (int)sectionData[0];
            if (tableId == 0x42 || tableId == 0x46)
            {
                // An out-of-range read from a truncated section ends parsing, and entries added
                // before it are kept.
                try
                {
                    // Bytes 8-9 give the network ID applied to every entry of the section.
                    int networkId = (sectionData[8] << 8) + sectionData[9];

                    int index = 11;
                    // Each service has a 5-byte header. The loop stops before the trailing 4-byte
                    // CRC.
                    while (index < (sectionData.Length - 4))
                    {
                        int serviceId = (sectionData[index + 0] << 8) + sectionData[index + 1];
                        // A set bit means CA is required, so FreeToAir stores its inverse.
                        bool freeCAMode = ((sectionData[index + 3] & 0x10) != 0);
                        int descriptorsLoopLength = ((sectionData[index + 3] & 0x0F) << 8) + sectionData[index + 4];
                        index += 5;

                        int totalLength = index + descriptorsLoopLength;
                        while (index < totalLength)
                        {
                            int descriptorTag = (int)sectionData[index];
                            int descriptorLength = (int)sectionData[index + 1];
                            if (descriptorTag == 0x48)
                            {
                                //service descriptor
                                int serviceType = (int)sectionData[index + 2];

                                // Provider and service names are consecutive length-prefixed
                                // strings. Each call advances spos past the string it read.
                                int spos = index + 3;

                                string providerName = DvbUtility.ParseDescriptorString(sectionData, defaultTextEncoding, ref spos);
                                string serviceName = DvbUtility.ParseDescriptorString(sectionData, defaultTextEncoding, ref spos);
                                SdtEntry sdtEntry = new SdtEntry(serviceType, providerName, serviceName);
                                sdtEntry.NetworkId = networkId;
                                sdtEntry.ServiceId = serviceId;
                                sdtEntry.FreeToAir = !freeCAMode;
                                sdtEntry.OnOtherMux = (tableId == 0x46);
                                _sdtEntries.Add(sdtEntry);
                            }
                            else if (descriptorTag == 0x83)
                            {
                                ProcessLogicalChannelNumberDescriptor(_logicalChannelEntries, sectionData, index, descriptorLength, networkId);
                            }
                            index += descriptorLength + 2;
                        }
                        // Resync to the end of the declared loop even if a descriptor length
                        // overshot it.
                        index = totalLength;
                    }
                }
                catch
                {
                }
            }
            else if (tableId == 0x4A)
            {
                // As in the SDT branch, a bad length ends parsing with partial results.
                try
                {
                    // The bouquet descriptors are skipped, and the transport stream loop follows
                    // them.
                    int ptr = 8;
                    int bouquetDescriptorsLength = ((sectionData[ptr] & 0xF) << 8) | sectionData[ptr + 1];
                    ptr = 10 + bouquetDescriptorsLength;
                    int transportStreamLoopLength = ((sectionData[ptr] & 0xF) << 8) | sectionData[ptr + 1];
                    ptr += 2;
                    int totalLength = ptr + transportStreamLoopLength;

                    while (ptr < totalLength)
                    {
                        // Each transport stream entry has a 6-byte header. Bytes 2-3 hold the
                        // original network ID used for its channel numbers.
                        int originalNetworkId = (sectionData[ptr + 2] << 8) + sectionData[ptr + 3];
                        int descriptorLength = ((sectionData[ptr + 4] & 0xf) << 8) + sectionData[ptr + 5];
                        ptr += 6;
                        int descrEnd = ptr + descriptorLength;
                        while (ptr < descrEnd)
                        {
                            int descriptorTag = sectionData[ptr];
                            int descriptorLen = sectionData[ptr + 1];
                            if (descriptorTag == 0x83)
                            {
                                ProcessLogicalChannelNumberDescriptor(_logicalChannelEntries, sectionData, ptr, descriptorLen, originalNetworkId);
                            }
                            ptr += descriptorLen + 2;
                        }
                        ptr = descrEnd;
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// offset points at the descriptor tag. The body is read as 4-byte entries of service ID
        /// and channel number.
        /// </summary>
        private static void ProcessLogicalChannelNumberDescriptor(IList<LogicalChannelEntry> logicalChannelEntries, byte[] sectionData, int offset, int descriptorLength, int originalNetworkId)
        {
            offset += 2;
            int totalLength = offset + descriptorLength;
            while (offset < totalLength)
            {
                int serviceId = (sectionData[offset + 0] << 8) + sectionData[offset + 1];
                // The channel number is the low 10 bits. For example, bytes 0xFC 0x0A give 10 and
                // bytes 0x02 0x58 give 600.
                int channelNumber = ((sectionData[offset + 2] & 3) << 8) | sectionData[offset + 3];
                offset += 4;
                // Numbers 0 and 1000 to 1023 are dropped.
                if (channelNumber >= 1 && channelNumber <= 999)
                {
                    logicalChannelEntries.Add(new LogicalChannelEntry
                    {
                        NetworkId = originalNetworkId,
                        ServiceId = serviceId,
                        Number = channelNumber
                    });
                }
            }
        }

        public List<SdtEntry> SdtEntries
        {
            get
            {
                return _sdtEntries;
            }
        }

        public List<LogicalChannelEntry> LogicalChannelEntries
        {
            get
            {
                return _logicalChannelEntries;
            }
        }

    }
}
