/*
 * Parses one DVB network information section into a network id and a list of delivery systems.
 * Each transport stream entry gets a delivery system if it carries a satellite, terrestrial or
 * cable delivery descriptor with a nonzero frequency. The constructor first walks the network
 * descriptor loop for a network name, then the transport stream loop, where the Parse helpers
 * decode each delivery descriptor and the small mapping methods turn bit fields into BDA and
 * recorder enum values. Service list entries from the same transport entry become TsProgram
 * objects on that entry's delivery system. Parse exceptions are swallowed, so whatever was built
 * before the failure stays.
 */
using System.Collections.Generic;
using System.Text;
using BelveNo.Recorder.Constants;
using DirectShowLib.BDA;
using GuardInterval = DirectShowLib.BDA.GuardInterval;
using TransmissionMode = DirectShowLib.BDA.TransmissionMode;

namespace BelveNo.Recorder.Graph.TransportStream
{
    /// <summary>
    /// Models an DVB Network Information Table Section.
    /// </summary>
    internal class NitSection
    {
        /// <summary>
        /// Sections with any other table id return before DeliverySystems is assigned, so it stays
        /// null and NetworkId stays zero; callers must allow for a null list.
        /// </summary>
        public NitSection(byte[] sectionData, Encoding defaultTextEncoding)
        {
            // This read sits outside the try block, so an empty array throws to the caller instead
            // of being ignored.
            byte tableId = sectionData[0];
            if (tableId != 0x40 && tableId != 0x41)
            {
                return;
            }

            try
            {
                // Bytes 3 and 4 hold the network id big-endian, for example 0x00 and 0x55 give 85.
                this.NetworkId = (sectionData[3] << 8) + sectionData[4];

                // The network descriptors length is 12 bits: the low nibble of byte 8 followed by
                // byte 9, so 0xF0 and 0x1A give 26. The descriptor loop starts at byte 10, right
                // after the fixed header.
                int networkDescriptorsLength = ((sectionData[8] & 0xf) << 8) + sectionData[9];
                // Stays empty when no name descriptor is present; if several are present the last
                // one wins.
                string networkName = string.Empty;
                this.DeliverySystems = new List<NitDeliverySystem>();
                int offset = 10;
                int endOffset = offset + networkDescriptorsLength;
                int descriptorTag, descriptorLength;
                while (offset < endOffset)
                {
                    descriptorTag = sectionData[offset];
                    descriptorLength = sectionData[offset + 1];
                    if (descriptorTag == 0x40) // network_name_descriptor.
                    {
                        // Passes the index of the descriptor's length byte, so the string is read
                        // starting from that length. A separate variable is used so the outer
                        // offset is not moved by the call.
                        int os = offset + 1;
                        networkName = DvbUtility.ParseDescriptorString(sectionData, defaultTextEncoding, ref os);
                    }
                    // Each descriptor takes a tag byte, a length byte and its body, so a
                    // descriptor at offset 10 with length 5 puts the next one at 17. When the loop
                    // ends, offset points at the transport stream loop length field.
                    offset += descriptorLength + 2;
                }

                // The transport stream loop length is again 12 bits, split over a low nibble and a
                // full byte.
                int transportStreamLoopLength = ((sectionData[offset] & 0xf) << 8) + sectionData[offset + 1];
                offset += 2;
                endOffset = offset + transportStreamLoopLength;
                // The second test ends the loop when fewer than seven bytes remain, so the
                // six-byte entry header below stays inside the array.
                while (offset < endOffset
                    && (offset + 6) < sectionData.Length)
                {
                    // Entry header: two bytes transport stream id, two bytes original network id,
                    // then a 12-bit descriptor length; for example 00 01 00 55 F0 0F gives stream
                    // 1, network 85 and 15 descriptor bytes.
                    int transportStreamId = (sectionData[offset] << 8) + sectionData[offset + 1];
                    int originalNetworkId = (sectionData[offset + 2] << 8) + sectionData[offset + 3];
                    int transportDescriptorsLength = ((sectionData[offset + 4] & 0xf) << 8) + sectionData[offset + 5];
                    offset += 6;
                    NitDeliverySystem deliverySystem = null;
                    // Keyed by service id, so a service listed twice keeps the type from its last
                    // occurrence.
                    Dictionary<int, int> logicalChannels = new Dictionary<int, int>(); // ServiceId, ServiceType.
                    int endTransportOffset = offset + transportDescriptorsLength;
                    while (offset < endTransportOffset)
                    {
                        int transportTag = sectionData[offset];
                        int transportLength = sectionData[offset + 1];
                        // If an entry carries several delivery descriptors, the last one parsed
                        // replaces the earlier ones, and one with zero frequency resets the result
                        // to null.
                        if (transportTag == 0x43) // satellite_delivery_system_descriptor.
                        {
                            deliverySystem = ParseSatelliteDeliverySystem(sectionData, offset + 2);
                        }
                        else if (transportTag == 0x5A) // terrestrial_delivery_system_descriptor.
                        {
                            deliverySystem = ParseTerrestrialDeliverySystem(sectionData, offset + 2);
                        }
                        else if (transportTag == 0x44) // cable_delivery_system_descriptor.
                        {
                            deliverySystem = ParseCableDeliverySystem(sectionData, offset + 2);
                        }
                        else if (transportTag == 0x41) // service_list_descriptor.
                        {
                            // The service list body is a run of three-byte records, two bytes
                            // service id and one byte service type; the +2 skips the tag and
                            // length bytes. A length of 6 runs i through 0 and 3, giving two
                            // services.
                            for (int i = 0; i < transportLength; i += 3)
                            {
                                int serviceId = (sectionData[offset + i + 2] << 8) + sectionData[offset + i + 3];
                                int serviceType = sectionData[offset + i + 4];
                                logicalChannels[serviceId] = serviceType;
                            }
                        }
                        // Moves past tag, length and body to the next descriptor in this transport
                        // entry.
                        offset += transportLength + 2;
                    }
                    // Entries without a recognised delivery descriptor, or whose frequency decoded
                    // to zero, are dropped together with their service list.
                    if (deliverySystem != null)
                    {
                        // Table id 0x40 describes the actual network and 0x41 another network, so
                        // only sections of table 0x40 mark their delivery systems as current.
                        deliverySystem.IsCurrentNetwork = (tableId == 0x40);
                        // The delivery system takes the entry's original network id, not the
                        // section's own NetworkId.
                        deliverySystem.NetworkId = originalNetworkId;
                        deliverySystem.TransportStreamId = transportStreamId;
                        deliverySystem.NetworkName = networkName;
                        // Services are added in the dictionary's key order.
                        foreach (int serviceId in logicalChannels.Keys)
                        {
                            // Each listed service becomes a program carrying the entry's ids, its
                            // service type and the network name as provider name.
                            TsProgram program = new TsProgram(serviceId, 0, transportStreamId);
                            program.NetworkId = originalNetworkId;
                            program.TransportStreamId = transportStreamId;
                            program.ProviderName = networkName;
                            program.ServiceId = serviceId;
                            program.ServiceType = logicalChannels[serviceId];
                            deliverySystem.TsPrograms.Add(program);
                        }
                        this.DeliverySystems.Add(deliverySystem);
                    }
                }
            }
            catch
            {
                // Just ignore any parse exceptions.
            }
        }

        public int NetworkId { get; set; }

        public List<NitDeliverySystem> DeliverySystems { get; set; }

        /// <summary>
        /// Descriptor body layout: bytes 0 to 3 centre frequency, byte 4 bandwidth in its top three
        /// bits, byte 5 constellation, hierarchy and high-priority code rate, byte 6 low-priority
        /// code rate, guard interval, transmission mode and other-frequency flag.
        /// </summary>
        private NitDeliverySystem ParseTerrestrialDeliverySystem(byte[] sectionData, int offset)
        {
            NitDeliverySystem deliverySystem = new NitDeliverySystem(DeliverySystem.Terrestrial);
            // The centre frequency is a plain binary count of 10 Hz steps, so dividing by 100
            // gives kHz; 50,000,000 becomes 500,000, that is 500 MHz.
            deliverySystem.Frequency = ((sectionData[offset] << 24) + (sectionData[offset + 1] << 16) + (sectionData[offset + 2] << 8) + sectionData[offset + 3]) / 100;
            // A zero frequency yields null, which makes the caller drop the whole transport entry.
            if (deliverySystem.Frequency == 0)
            {
                return null;
            }
            // The three-bit bandwidth code n becomes 8 minus n, so code 0 gives 8, 1 gives 7 and 2
            // gives 6.
            deliverySystem.Bandwidth = 8 - (sectionData[offset + 4] >> 5);
            deliverySystem.Modulation = ParseConstellation(sectionData[offset + 5] >> 6);
            // Bits 5 to 3 of byte 5 hold the hierarchy information, the low three bits the
            // high-priority code rate.
            deliverySystem.HAlpha = ParseHierarchyInformation((sectionData[offset + 5] >> 3) & 7);
            deliverySystem.InnerFec = ParseTerrestrialInnerFecRate(sectionData[offset + 5] & 7);
            // The low-priority code rate sits in the top three bits of byte 6.
            deliverySystem.LPInnerFec = ParseTerrestrialInnerFecRate(sectionData[offset + 6] >> 5);
            deliverySystem.GuardInterval = ParseGuardInterval((sectionData[offset + 6] >> 3) & 3);
            deliverySystem.TransmissionMode = ParseTransmissionMode((sectionData[offset + 6] >> 1) & 3);
            // The lowest bit of byte 6 is the other-frequency flag.
            deliverySystem.OtherFrequencyInUse = (((sectionData[offset + 6] & 1) == 0) ? false : true);
            return deliverySystem;
        }

        /// <summary>
        /// Descriptor body layout: bytes 0 to 3 frequency in BCD, bytes 4 and 5 orbital position in
        /// BCD, byte 6 flags, bytes 7 to 10 symbol rate in BCD with the inner FEC in the final
        /// nibble.
        /// </summary>
        private NitDeliverySystem ParseSatelliteDeliverySystem(byte[] sectionData, int offset)
        {
            NitDeliverySystem deliverySystem = new NitDeliverySystem(DeliverySystem.Satellite);
            // Eight BCD digits count 10 kHz steps, so multiplying by 10 gives kHz; bytes 01 17 75
            // 00 give 1177500, which becomes 11775000.
            deliverySystem.Frequency = Parse32BitBcd(sectionData, offset) * 10;
            if (deliverySystem.Frequency == 0)
            {
                return null;
            }
            // Seven BCD digits count 100 symbols per second, so dividing by 10 gives ksym/s; bytes
            // 02 75 00 03 give 275000, which becomes 27500. The trailing nibble 3 is the FEC, read
            // separately below.
            deliverySystem.SymbolRate = Parse28BitBcd(sectionData, offset + 7) / 10;
            // Four BCD digits in tenths of a degree, so 01 92 gives 192.
            deliverySystem.OrbitalPosition = Parse16BitBcd(sectionData, offset + 4);
            // A clear bit 7 in byte 6 marks a western position, so 192 becomes -192; the sign must
            // be applied before the check that follows.
            if (((sectionData[offset + 6] & (1 << 7)) >> 7) == 0)
            {
                deliverySystem.OrbitalPosition = -deliverySystem.OrbitalPosition;
            }
            if (deliverySystem.OrbitalPosition == -4)
            {
                deliverySystem.OrbitalPosition = -40;
            }
            // Bit 2 of byte 6 is the modulation system flag; when set the transport is DVB-S2.
            deliverySystem.IsDvbS2 = (((sectionData[offset + 6] & (1 << 2)) >> 2) == 1);
            if (deliverySystem.IsDvbS2)
            {
                // Roll-off bits 4 and 3 are only read for DVB-S2; a DVB-S transport always gets
                // Automatic.
                deliverySystem.RollOff = ParseRollOff((sectionData[offset + 6] & 0x18) >> 3);
            }
            else
            {
                deliverySystem.RollOff = BelveNo.Recorder.Constants.RollOff.Automatic;
            }
            // Bits 6 and 5 of byte 6 give the polarisation.
            deliverySystem.Polarisation = ParsePolarisation((sectionData[offset + 6] & 0x60) >> 5);
            // The two lowest bits of byte 6 give the modulation.
            deliverySystem.Modulation = ParseSatelliteModulation((sectionData[offset + 6] & 0x3));
            // The inner FEC is the low nibble of the last symbol-rate byte, which Parse28BitBcd
            // leaves out.
            deliverySystem.InnerFec = ParseSatelliteCableInnerFecRate(sectionData[offset + 10] & 0xF);
            return deliverySystem;
        }

        /// <summary>
        /// Descriptor body layout: bytes 0 to 3 frequency in BCD, byte 5 outer FEC in its low
        /// nibble, byte 6 modulation, bytes 7 to 10 symbol rate in BCD with the inner FEC in the
        /// final nibble.
        /// </summary>
        private NitDeliverySystem ParseCableDeliverySystem(byte[] sectionData, int offset)
        {
            NitDeliverySystem deliverySystem = new NitDeliverySystem(DeliverySystem.Cable);
            // Eight BCD digits count 100 Hz steps, so dividing by 10 and truncating gives kHz;
            // bytes 03 46 00 00 give 3460000, which becomes 346000.
            deliverySystem.Frequency = (int)(Parse32BitBcd(sectionData, offset) / 10.0);
            if (deliverySystem.Frequency == 0)
            {
                return null;
            }
            deliverySystem.OuterFecMethod = ParseCableOuterFecRate(sectionData[offset + 5] & 0xF);
            deliverySystem.Modulation = ParseCableModulation(sectionData[offset + 6]);
            deliverySystem.SymbolRate = (int)(Parse28BitBcd(sectionData, offset + 7) / 10.0);
            deliverySystem.InnerFec = ParseSatelliteCableInnerFecRate(sectionData[offset + 10] & 0xF);
            return deliverySystem;
        }

        /// <summary>
        /// The field is two bits wide, so only 0 to 3 arrive; 0 gives ModNotSet.
        /// </summary>
        private ModulationType ParseSatelliteModulation(int value)
        {
            switch (value)
            {
                case 0:
                default:
                    return ModulationType.ModNotSet;
                case 1:
                    return ModulationType.ModQpsk;
                case 2:
                    return ModulationType.Mod8Psk;
                case 3:
                    return ModulationType.Mod16Qam;
            }
        }
        /// <summary>
        /// Reads a whole byte: 0 is not defined, 1 to 5 are 16 to 256 QAM, and any other value is
        /// not set.
        /// </summary>
        private ModulationType ParseCableModulation(int value)
        {
            switch (value)
            {
                case 0:
                    return ModulationType.ModNotDefined;
                case 1:
                    return ModulationType.Mod16Qam;
                case 2:
                    return ModulationType.Mod32Qam;
                case 3:
                    return ModulationType.Mod64Qam;
                case 4:
                    return ModulationType.Mod128Qam;
                case 5:
                    return ModulationType.Mod256Qam;
                default:
                    return ModulationType.ModNotSet;
            }
        }
        /// <summary>
        /// The field is two bits wide, so the default branch is not reached from the satellite
        /// parser.
        /// </summary>
        private Polarisation ParsePolarisation(int value)
        {
            switch (value)
            {
                case 0:
                    return Polarisation.LinearH;
                case 1:
                    return Polarisation.LinearV;
                case 2:
                    return Polarisation.CircularL;
                case 3:
                    return Polarisation.CircularR;
                default:
                    return Polarisation.NotSet;
            }
        }
        /// <summary>
        /// The two-bit code 3 has no case and gives NotSet.
        /// </summary>
        private BelveNo.Recorder.Constants.RollOff ParseRollOff(int value)
        {
            switch (value)
            {
                case 0:
                    return BelveNo.Recorder.Constants.RollOff.ThirtyFive;
                case 1:
                    return BelveNo.Recorder.Constants.RollOff.TwentyFive;
                case 2:
                    return BelveNo.Recorder.Constants.RollOff.TwentyPercent;
                default:
                    return BelveNo.Recorder.Constants.RollOff.NotSet;
            }
        }

        /// <summary>
        /// Only codes 0 to 4 map to a rate; 5 to 7 give RateNotSet.
        /// </summary>
        private BinaryConvolutionCodeRate ParseTerrestrialInnerFecRate(int value)
        {
            switch (value)
            {
                case 0:
                    return BinaryConvolutionCodeRate.Rate1_2;
                case 1:
                    return BinaryConvolutionCodeRate.Rate2_3;
                case 2:
                    return BinaryConvolutionCodeRate.Rate3_4;
                case 3:
                    return BinaryConvolutionCodeRate.Rate5_6;
                case 4:
                    return BinaryConvolutionCodeRate.Rate7_8;
                default:
                    return BinaryConvolutionCodeRate.RateNotSet;
            }
        }
        /// <summary>
        /// 0 is not defined, 1 to 9 map to rates in this table order, with 7 for 3/5 and 8 for 4/5,
        /// so the codes are not sorted by rate; 10 to 15 give RateNotSet.
        /// </summary>
        private BinaryConvolutionCodeRate ParseSatelliteCableInnerFecRate(int value)
        {
            switch (value)
            {
                case 0:
                    return BinaryConvolutionCodeRate.RateNotDefined;
                case 1:
                    return BinaryConvolutionCodeRate.Rate1_2;
                case 2:
                    return BinaryConvolutionCodeRate.Rate2_3;
                case 3:
                    return BinaryConvolutionCodeRate.Rate3_4;
                case 4:
                    return BinaryConvolutionCodeRate.Rate5_6;
                case 5:
                    return BinaryConvolutionCodeRate.Rate7_8;
                case 6:
                    return BinaryConvolutionCodeRate.Rate8_9;
                case 7:
                    return BinaryConvolutionCodeRate.Rate3_5;
                case 8:
                    return BinaryConvolutionCodeRate.Rate4_5;
                case 9:
                    return BinaryConvolutionCodeRate.Rate9_10;
                default:
                    return BinaryConvolutionCodeRate.RateNotSet;
            }
        }

        /// <summary>
        /// Code 1 and every unknown value both give MethodNotSet; only 2 names a concrete method.
        /// </summary>
        private FECMethod ParseCableOuterFecRate(int value)
        {
            switch (value)
            {
                case 0:
                    return FECMethod.MethodNotDefined;
                case 1:
                    return FECMethod.MethodNotSet;
                case 2:
                    return FECMethod.RS204_188;
                default:
                    return FECMethod.MethodNotSet;
            }
        }

        /// <summary>
        /// The two-bit code 3 gives ModNotSet.
        /// </summary>
        private ModulationType ParseConstellation(int value)
        {
            switch (value)
            {
                case 0:
                    return ModulationType.ModQpsk;
                case 1:
                    return ModulationType.Mod16Qam;
                case 2:
                    return ModulationType.Mod64Qam;
                default:
                    return ModulationType.ModNotSet;
            }
        }

        /// <summary>
        /// Codes 1 to 3 and 5 to 7 map to the same alphas, so the top bit of the three-bit field
        /// does not change the result; 0 and 4 give not set.
        /// </summary>
        private HierarchyAlpha ParseHierarchyInformation(int value)
        {
            switch (value)
            {
                case 1:
                    return HierarchyAlpha.HAlpha1;
                case 2:
                    return HierarchyAlpha.HAlpha2;
                case 3:
                    return HierarchyAlpha.HAlpha4;
                case 5:
                    return HierarchyAlpha.HAlpha1;
                case 6:
                    return HierarchyAlpha.HAlpha2;
                case 7:
                    return HierarchyAlpha.HAlpha4;
                default:
                    return HierarchyAlpha.HAlphaNotSet;
            }
        }

        private GuardInterval ParseGuardInterval(int value)
        {
            switch (value)
            {
                case 0:
                    return GuardInterval.Guard1_32;
                case 1:
                    return GuardInterval.Guard1_16;
                case 2:
                    return GuardInterval.Guard1_8;
                case 3:
                    return GuardInterval.Guard1_4;
                default:
                    return GuardInterval.GuardNotSet;
            }
        }

        /// <summary>
        /// Code 2 is 4K even though it follows 8K; code 3 gives ModeNotSet.
        /// </summary>
        private TransmissionMode ParseTransmissionMode(int value)
        {
            switch (value)
            {
                case 0:
                    return TransmissionMode.Mode2K;
                case 1:
                    return TransmissionMode.Mode8K;
                case 2:
                    return TransmissionMode.Mode4K;
                default:
                    return TransmissionMode.ModeNotSet;
            }
        }

        /// <summary>
        /// Adds eight nibbles, most significant first, each times its decimal weight. Nibbles above
        /// 9 are not rejected, so 0xA in the lowest nibble adds 10.
        /// </summary>
        private static int Parse32BitBcd(byte[] sectionData, int offset)
        {
            int value = 10000000 * ((sectionData[offset] >> 4) & 0xF);
            value += 1000000 * (sectionData[offset] & 0xF);
            value += 100000 * ((sectionData[offset + 1] >> 4) & 0xF);
            value += 10000 * (sectionData[offset + 1] & 0xF);
            value += 1000 * ((sectionData[offset + 2] >> 4) & 0xF);
            value += 100 * (sectionData[offset + 2] & 0xF);
            value += 10 * ((sectionData[offset + 3] >> 4) & 0xF);
            value += sectionData[offset + 3] & 0xF;
            return value;
        }

        /// <summary>
        /// Reads seven digits and ignores the low nibble of the fourth byte, which belongs to the
        /// following field; 02 75 00 03 gives 275000.
        /// </summary>
        private static int Parse28BitBcd(byte[] sectionData, int offset)
        {
            int value = 1000000 * ((sectionData[offset] >> 4) & 0xF);
            value += 100000 * (sectionData[offset] & 0xF);
            value += 10000 * ((sectionData[offset + 1] >> 4) & 0xF);
            value += 1000 * (sectionData[offset + 1] & 0xF);
            value += 100 * ((sectionData[offset + 2] >> 4) & 0xF);
            value += 10 * (sectionData[offset + 2] & 0xF);
            value += ((sectionData[offset + 3] >> 4) & 0xF);
            return value;
        }

        /// <summary>
        /// Four digits over two bytes, so 01 92 gives 192.
        /// </summary>
        private static int Parse16BitBcd(byte[] sectionData, int offset)
        {
            int value = 1000 * ((sectionData[offset] >> 4) & 0xF);
            value += 100 * (sectionData[offset] & 0xF);
            value += 10 * ((sectionData[offset + 1] >> 4) & 0xF);
            value += sectionData[offset + 1] & 0xF;
            return value;
        }
    }
}
