using System.Collections.Generic;
using System.Text;
using BelveNo.Recorder.DataContracts;

namespace BelveNo.Recorder.Graph.TransportStream
{
    internal class NitSection
    {
        public NitSection(byte[] sectionData, Encoding defaultTextEncoding)
        {
            int tableId = (int)sectionData[0];
            if (tableId == 64 || tableId == 65)
            {
                try
                {
                    this.NetworkId = sectionData[3] << 8 | sectionData[4];
                    int num = ((int)sectionData[8] & 15) << 8 | (int)sectionData[9];
                    string networkName = string.Empty;
                    this.DeliverySystems = new List<NitDeliverySystem>();
                    int index = 10;
                    int endOffset = index + num;
                    int descriptorTag;
                    int descriptorLength;
                    while (index < endOffset)
                    {
                        descriptorTag = (int)sectionData[index];
                        descriptorLength = (int)sectionData[index + 1];
                        if (descriptorTag == 64)
                        {
                            int spos = index + 1;
                            networkName = DvbUtility.ParseDescriptorString(sectionData, defaultTextEncoding, ref spos);
                        }
                        index += descriptorLength + 2;
                    }
                    int dataLength = ((int)sectionData[index] & 15) << 8 | (int)sectionData[index + 1];
                    index += 2;
                    int endOffsetTransportStreamDefinitions = index + dataLength;
                    while (index < endOffsetTransportStreamDefinitions && index + 6 < sectionData.Length)
                    {
                        int transportStreamId = (int)sectionData[index] << 8 | (int)sectionData[index + 1];
                        int currentNetworkId = (int)sectionData[index + 2] << 8 | (int)sectionData[index + 3];
                        int tsDescriptorsLength = ((int)sectionData[index + 4] & 15) << 8 | (int)sectionData[index + 5];
                        index += 6;
                        NitDeliverySystem currentDeliverySystem = (NitDeliverySystem)null;
                        Dictionary<int, int> serviceIds = new Dictionary<int, int>();
                        int endOfDescriptors = index + tsDescriptorsLength;
                        while (index < endOfDescriptors)
                        {
                            descriptorTag = (int)sectionData[index];
                            descriptorLength = (int)sectionData[index + 1];
                            if (descriptorTag == 67)
                                currentDeliverySystem = this.ParseSatelliteDeliverySystem(sectionData, index + 2);
                            else if (descriptorTag == 90)
                                currentDeliverySystem = this.ParseTerrestrialDeliverySystem(sectionData, index + 2);
                            else if (descriptorTag == 68)
                                currentDeliverySystem = this.ParseCableDeliverySystem(sectionData, index + 2);
                            else if (descriptorTag == 65)
                            {
                                for (int serviceDescriptorOffset = 0; serviceDescriptorOffset < descriptorLength; serviceDescriptorOffset += 3)
                                {
                                    int serviceId = (int)sectionData[index + serviceDescriptorOffset + 2] << 8 | (int)sectionData[index + serviceDescriptorOffset + 3];
                                    int serviceType = (int)sectionData[index + serviceDescriptorOffset + 4];
                                    serviceIds[serviceId] = serviceType;
                                }
                            }
                            index += descriptorLength + 2;
                        }
                        if (currentDeliverySystem != null)
                        {
                            currentDeliverySystem.IsCurrentNetwork = tableId == 64;
                            currentDeliverySystem.NetworkId = currentNetworkId;
                            currentDeliverySystem.TransportStreamId = transportStreamId;
                            currentDeliverySystem.NetworkName = networkName;
                            foreach (int serviceId in serviceIds.Keys)
                            {
                                TsProgram program = new TsProgram(serviceId, 0, transportStreamId)
                                {
                                    NetworkId = currentNetworkId,
                                    TransportStreamId = transportStreamId,
                                    ProviderName = networkName,
                                    ServiceId = serviceId,
                                    ServiceType = serviceIds[serviceId]
                                };
                                currentDeliverySystem.TsPrograms.Add(program);
                            }
                            this.DeliverySystems.Add(currentDeliverySystem);
                        }
                    }
                }
                catch
                {
                }
            }
        }

        public int NetworkId { get; set; }

        public List<NitDeliverySystem> DeliverySystems { get; set; }

        private NitDeliverySystem ParseTerrestrialDeliverySystem(byte[] sectionData, int offset)
        {
            NitDeliverySystem deliverySystem = new NitDeliverySystem(DeliverySystem.Terrestrial);
            deliverySystem.Frequency = (sectionData[offset] << 24 | sectionData[offset + 1] << 16 | sectionData[offset + 2] << 8 | sectionData[offset + 3]) / 100;
            if (deliverySystem.Frequency == 0)
            {
                return null;
            }
            deliverySystem.Bandwidth = 8 - (sectionData[offset + 4] >> 5);
            deliverySystem.Modulation = this.ParseConstellation(sectionData[offset + 5] >> 6);
            deliverySystem.HAlpha = this.ParseHierarchyInformation((sectionData[offset + 5] >> 3) & 7);
            deliverySystem.InnerFec = this.ParseTerrestrialInnerFecRate(sectionData[offset + 5] & 7);
            deliverySystem.LPInnerFec = this.ParseTerrestrialInnerFecRate(sectionData[offset + 6] >> 5);
            deliverySystem.GuardInterval = this.ParseGuardInterval((sectionData[offset + 6] >> 3) & 3);
            deliverySystem.TransmissionMode = this.ParseTransmissionMode((sectionData[offset + 6] >> 1) & 3);
            deliverySystem.OtherFrequencyInUse = ((sectionData[offset + 6] & 1) != 0);

            return deliverySystem;
        }

        private NitDeliverySystem ParseSatelliteDeliverySystem(byte[] sectionData, int offset)
        {
            NitDeliverySystem deliverySystem = new NitDeliverySystem(DeliverySystem.Satellite);
            deliverySystem.Frequency = Parse32BitBcd(sectionData, offset) * 10;
            if (deliverySystem.Frequency == 0)
            {
                return null;
            }
            deliverySystem.SymbolRate = Parse28BitBcd(sectionData, offset + 7) / 10;

            int dvbsOrbitalPosition = Parse16BitBcd(sectionData, offset + 4);
            if (((sectionData[offset + 6] & 0x80) >> 7) == 0)
            {
                dvbsOrbitalPosition = -dvbsOrbitalPosition;
            }
            deliverySystem.OrbitalPosition = dvbsOrbitalPosition;
            if (deliverySystem.OrbitalPosition == -4)
            {
                deliverySystem.OrbitalPosition = -40;
            }
            deliverySystem.IsDvbS2 = ((sectionData[offset + 6] & 4) != 0);
            if (deliverySystem.IsDvbS2)
            {
                deliverySystem.RollOff = ParseRollOff((sectionData[offset + 6] & 24) >> 3);
            }
            else
            {
                deliverySystem.RollOff = RollOff.NotDefined;
            }
            deliverySystem.Polarisation = ParsePolarisation((sectionData[offset + 6] & 96) >> 5);
            deliverySystem.Modulation = ParseSatelliteModulation(sectionData[offset + 6] & 3);
            deliverySystem.InnerFec = ParseSatelliteCableInnerFecRate(sectionData[offset + 10] & 15);

            return deliverySystem;
        }

        private NitDeliverySystem ParseCableDeliverySystem(byte[] sectionData, int offset)
        {
            NitDeliverySystem deliverySystem = new NitDeliverySystem(DeliverySystem.Cable);
            deliverySystem.Frequency = Parse32BitBcd(sectionData, offset) / 10;
            if (deliverySystem.Frequency == 0)
            {
                return null;
            }
            deliverySystem.OuterFecMethod = ParseCableOuterFecRate(sectionData[offset + 5] & 15);
            deliverySystem.Modulation = ParseCableModulation(sectionData[offset + 6]);
            deliverySystem.SymbolRate = Parse28BitBcd(sectionData, offset + 7) / 10;
            deliverySystem.InnerFec = this.ParseSatelliteCableInnerFecRate(sectionData[offset + 10] & 15);

            return deliverySystem;
        }

        private Modulation ParseSatelliteModulation(int value)
        {
            switch (value)
            {
                case 0: return Modulation.NotSet;
                case 1: return Modulation.ModulationTypeQpsk;
                case 2: return Modulation.ModulationType8Psk;
                case 3: return Modulation.ModulationType16Qam;
                default: return Modulation.NotSet;
            }
        }

        private Modulation ParseCableModulation(int value)
        {
            switch (value)
            {
                case 0: return Modulation.NotDefined;
                case 1: return Modulation.ModulationType16Qam;
                case 2: return Modulation.ModulationType32Qam;
                case 3: return Modulation.ModulationType64Qam;
                case 4: return Modulation.ModulationType128Qam;
                case 5: return Modulation.ModulationType256Qam;
                default: return Modulation.NotSet;
            }
        }

        private SignalPolarisation ParsePolarisation(int value)
        {
            switch (value)
            {
                case 0: return SignalPolarisation.Horizontal;
                case 1: return SignalPolarisation.Vertical;
                case 2: return SignalPolarisation.CircularLeft;
                case 3: return SignalPolarisation.CircularRight;
                default: return SignalPolarisation.NotSet;
            }
        }

        private RollOff ParseRollOff(int value)
        {
            switch (value)
            {
                case 0: return RollOff.RollOff35;
                case 1: return RollOff.RollOff25;
                case 2: return RollOff.RollOff20;
                default: return RollOff.NotSet;
            }
        }

        private FecCodeRate ParseTerrestrialInnerFecRate(int value)
        {
            switch (value)
            {
                case 0: return FecCodeRate.Rate_1_2;
                case 1: return FecCodeRate.Rate_2_3;
                case 2: return FecCodeRate.Rate_3_4;
                case 3: return FecCodeRate.Rate_5_6;
                case 4: return FecCodeRate.Rate_7_8;
                default: return FecCodeRate.NotSet;
            }
        }

        private FecCodeRate ParseSatelliteCableInnerFecRate(int value)
        {
            switch (value)
            {
                case 0: return FecCodeRate.Rate_Auto;
                case 1: return FecCodeRate.Rate_1_2;
                case 2: return FecCodeRate.Rate_2_3;
                case 3: return FecCodeRate.Rate_3_4;
                case 4: return FecCodeRate.Rate_5_6;
                case 5: return FecCodeRate.Rate_7_8;
                case 6: return FecCodeRate.Rate_8_9;
                case 7: return FecCodeRate.Rate_3_5;
                case 8: return FecCodeRate.Rate_4_5;
                case 9: return FecCodeRate.Rate_9_10;
                default: return FecCodeRate.NotSet;
            }
        }

        private FECMethod ParseCableOuterFecRate(int value)
        {
            switch (value)
            {
                case 0: return FECMethod.MethodNotDefined;
                case 1: return FECMethod.MethodNotSet;
                case 2: return FECMethod.RS204_188;
                default: return FECMethod.MethodNotSet;
            }
        }

        private Modulation ParseConstellation(int value)
        {
            switch (value)
            {
                case 0: return Modulation.ModulationTypeQpsk;
                case 1: return Modulation.ModulationType16Qam;
                case 2: return Modulation.ModulationType64Qam;
                default: return Modulation.NotSet;
            }
        }

        private HAlpha ParseHierarchyInformation(int value)
        {
            switch (value)
            {
                case 1: return HAlpha.HAlpha1;
                case 2: return HAlpha.HAlpha2;
                case 3: return HAlpha.HAlpha4;
                case 5: return HAlpha.HAlpha1;
                case 6: return HAlpha.HAlpha2;
                case 7: return HAlpha.HAlpha4;
                default: return HAlpha.NotSet;
            }
        }

        private GuardInterval ParseGuardInterval(int value)
        {
            switch (value)
            {
                case 0: return GuardInterval.GuardInterval1_32;
                case 1: return GuardInterval.GuardInterval1_16;
                case 2: return GuardInterval.GuardInterval1_8;
                case 3: return GuardInterval.GuardInterval1_4;
                default: return GuardInterval.NotSet;
            }
        }

        private TransmissionMode ParseTransmissionMode(int value)
        {
            switch (value)
            {
                case 0: return TransmissionMode.TransmissionMode2k;
                case 1: return TransmissionMode.TransmissionMode8k;
                case 2: return TransmissionMode.TransmissionMode4k;
                default: return TransmissionMode.NotSet;
            }
        }

        private static int Parse32BitBcd(byte[] sectionData, int offset)
        {
            int value = 10000000 * ((sectionData[offset] >> 4) & 0x0F);
            value += 1000000 * (sectionData[offset + 0] & 0x0F);
            value += 100000 * ((sectionData[offset + 1] >> 4) & 0x0F);
            value += 10000 * (sectionData[offset + 1] & 0x0F);
            value += 1000 * ((sectionData[offset + 2] >> 4) & 0x0F);
            value += 100 * (sectionData[offset + 2] & 0x0F);
            value += 10 * ((sectionData[offset + 3] >> 4) & 0x0F);
            value += ((sectionData[offset + 3] >> 0) & 0x0F);
            return value;
        }

        private static int Parse28BitBcd(byte[] sectionData, int offset)
        {
            int value = 1000000 * ((sectionData[offset] >> 4) & 0x0F);
            value += 100000 * ((sectionData[offset + 0] >> 0) & 0x0F);
            value += 10000 * ((sectionData[offset + 1] >> 4) & 0x0F);
            value += 1000 * ((sectionData[offset + 1] >> 0) & 0x0F);
            value += 100 * ((sectionData[offset + 2] >> 4) & 0x0F);
            value += 10 * ((sectionData[offset + 2] >> 0) & 0x0F);
            value += ((sectionData[offset + 3] >> 4) & 0x0F);
            return value;
        }

        private static int Parse16BitBcd(byte[] sectionData, int offset)
        {
            int value = 1000 * ((sectionData[offset] >> 4) & 0x0F);
            value += 100 * ((sectionData[offset] >> 0) & 0x0F);
            value += 10 * ((sectionData[offset + 1] >> 4) & 0x0F);
            value += ((sectionData[offset + 1] >> 0) & 0x0F);
            return value;
        }

    }
}
