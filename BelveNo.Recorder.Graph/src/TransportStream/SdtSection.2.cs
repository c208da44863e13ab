/*
 * Parses a DVB service description section, or a section with table id 0x4A, into service entries
 * and logical channel number entries. For table ids 0x42 and 0x46 each service loop entry is read:
 * its service descriptor becomes an SdtEntry, and any tag 0x83 descriptor adds channel number
 * entries. For table id 0x4A only tag 0x83 descriptors inside the transport stream loop are read.
 * Other table ids leave both lists empty, and caught exceptions keep whatever entries were added
 * before the failure.
 */
using System.Collections.Generic;
using System.Text;

namespace BelveNo.Recorder.Graph.TransportStream
{
    public class SdtEntry
    {
        public SdtEntry(int serviceType, string providerName, string serviceName)
        {
            this.ServiceType = serviceType;
            this.ProviderName = providerName;
            this.ServiceName = serviceName;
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
    /// Models an DVB Service Description Table Section.
    /// </summary>
    internal class SdtSection
    {
        private List<SdtEntry> _sdtEntries = new List<SdtEntry>();
        private List<LogicalChannelEntry> _logicalChannelEntries = new List<LogicalChannelEntry>();

        public SdtSection(byte[] sectionData, Encoding defaultTextEncoding)
        {
            byte tableId = sectionData[0];
            if (tableId == 0x42 || tableId == 0x46)
            {
                try
                {
                    // Bytes 8 and 9 hold the original network id, which is stamped on every entry
                    // from this section.
                    int networkId = (sectionData[8] << 8) + sectionData[9];
                    {
                        // Services start at byte 11, after the header and one reserved byte.
                        int offset = 11;
                        // Stops before the trailing four-byte CRC.
                        while (offset < sectionData.Length - 4)
                        {
                            int serviceId = (sectionData[offset] << 8) + sectionData[offset + 1];
                            // Bit 4 of byte 3 is the free CA mode flag; set means scrambled, so
                            // FreeToAir is its inverse.
                            bool freeCaMode = ((sectionData[offset + 3] & 0x10) != 0);
                            // The descriptor loop length is 12 bits; byte 3 of 0x80 and byte 4 of
                            // 0x14 give 20 bytes, with free CA mode clear.
                            int desLength = ((sectionData[offset + 3] & 0x0F) << 8) + sectionData[offset + 4];
                            offset += 5;
                            int endOffset = offset + desLength;
                            while (offset < endOffset)
                            {
                                int tag = sectionData[offset];
                                int len = sectionData[offset + 1];
                                // Extract data from service descriptor
                                if (tag == 0x48)
                                {
                                    int serviceType = sectionData[offset + 2];
                                    // offset + 3 is the provider name's length byte. The same ref
                                    // variable is passed to both calls, so the service name is
                                    // read from where the provider name ended.
                                    int offset2 = offset + 3;
                                    string providerName = DvbUtility.ParseDescriptorString(sectionData, defaultTextEncoding, ref offset2);
                                    string serviceName = DvbUtility.ParseDescriptorString(sectionData, defaultTextEncoding, ref offset2);
                                    SdtEntry sdtEntry = new SdtEntry(serviceType, providerName, serviceName);
                                    sdtEntry.NetworkId = networkId;
                                    sdtEntry.ServiceId = serviceId;
                                    sdtEntry.FreeToAir = !freeCaMode;
                                    // Table 0x46 describes another transport stream, 0x42 the
                                    // actual one.
                                    sdtEntry.OnOtherMux = (tableId == 0x46);
                                    _sdtEntries.Add(sdtEntry);
                                }
                                // Extract data from logical channel descriptor.
                                else if (tag == 0x83)
                                {
                                    ProcessLogicalChannelNumberDescriptor(_logicalChannelEntries, sectionData, offset, len, networkId);
                                }
                                // Skips tag, length and body to reach the next descriptor of this
                                // service.
                                offset += len + 2;
                            }
                        }
                    }
                }
                catch
                {
                }
            }
            // Logical channel number section.
            else if (tableId == 0x4A)
            {
                try
                {
                    // The 12-bit value held in networkId is added to 10 to reach the transport
                    // stream loop length field.
                    int networkId = (sectionData[8] & 0xF) << 8 | sectionData[9];
                    int offset = 10 + networkId;

                    int transportStreamLoopLength = (sectionData[offset] & 0xF) << 8 | sectionData[offset + 1];
                    offset += 2;
                    int endOffset = offset + transportStreamLoopLength;
                    while (offset < endOffset)
                    {
                        // The entry header is six bytes; the first two are not read, and channel
                        // entries take this entry's original network id.
                        int originalNetworkId = (sectionData[offset + 2] << 8) + sectionData[offset + 3];
                        int transportDescriptorsLength = ((sectionData[offset + 4] & 0xf) << 8) + sectionData[offset + 5];
                        offset += 6;
                        int endTransportOffset = offset + transportDescriptorsLength;
                        while (offset < endTransportOffset)
                        {
                            int tag = sectionData[offset];
                            int len = sectionData[offset + 1];
                            // Extract data from logical channel descriptor.
                            if (tag == 0x83)
                            {
                                ProcessLogicalChannelNumberDescriptor(_logicalChannelEntries, sectionData, offset, len, originalNetworkId);
                            }
                            offset += len + 2;
                        }
                    }
                }
                catch
                {
                }
            }
        }

        private static void ProcessLogicalChannelNumberDescriptor(IList<LogicalChannelEntry> logicalChannelEntries, byte[] sectionData, int offset, int descriptorLength, int originalNetworkId)
        {
            // Skips the tag and length bytes; the body is a run of four-byte records.
            offset += 2;
            int endOffset = offset + descriptorLength;
            while (offset < endOffset)
            {
                int serviceId = (sectionData[offset] << 8) + sectionData[offset + 1];
                // The channel number is 10 bits, the low two bits of byte 2 followed by byte 3; 00
                // 01 FC 05 gives service 1 on channel 5, and the upper six bits of byte 2 are
                // ignored.
                int lcn = ((sectionData[offset + 2] & 0x3) << 8) + sectionData[offset + 3];
                offset += 4;
                // Only numbers 1 to 999 are kept, so 0 and 1000 to 1023 are dropped; repeated
                // services are not merged.
                if (lcn >= 1 && lcn <= 999)
                {
                    LogicalChannelEntry logicalChannelEntry = new LogicalChannelEntry();
                    logicalChannelEntry.NetworkId = originalNetworkId;
                    logicalChannelEntry.ServiceId = serviceId;
                    logicalChannelEntry.Number = lcn;
                    logicalChannelEntries.Add(logicalChannelEntry);
                }
            }
        }

        public List<SdtEntry> SdtEntries
        {
            get { return _sdtEntries; }
        }

        public List<LogicalChannelEntry> LogicalChannelEntries
        {
            get { return _logicalChannelEntries; }
        }
    }
}
