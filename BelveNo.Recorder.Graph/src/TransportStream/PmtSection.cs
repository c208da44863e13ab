using System;
using System.Collections.Generic;

namespace BelveNo.Recorder.Graph.TransportStream
{
    /// <summary>
    /// Parses a PMT section (table ID 0x02) into program-level CA descriptors and elementary
    /// streams. A shorter section or another table leaves both lists empty.
    /// </summary>
    internal class PmtSection
    {
        private byte[] _sectionData;

        public PmtSection(byte[] sectionData)
        {
            _sectionData = sectionData;
            Streams = new List<TsProgramStream>();
            this.CaDescriptors = new List<CaDescriptor>();

            if (sectionData.Length >= 12 && sectionData[0] == 0x02)
            {
                int index = 10;

                // This is a 12-bit length. For example, bytes 0xF0 0x06 give 6 descriptor bytes
                // starting at offset 12.
                int programInfoLength = ((sectionData[index] & 0x0f) << 8) + sectionData[index + 1];
                index += 2;
                // Clamped so that a length running past the buffer cannot drive reads beyond it.
                int totalLength = Math.Min(index + programInfoLength, sectionData.Length);
                while (index + 2 <= totalLength)
                {
                    int tag = (int)sectionData[index];
                    int len = (int)sectionData[index + 1];
                    // A descriptor that would run past the program info area ends the loop instead
                    // of being read.
                    if (index + 2 + len > totalLength)
                    {
                        break;
                    }
                    if (tag == 0x09 && len >= 4)
                    {
                        int caSystemId = (sectionData[index + 2] << 8) + sectionData[index + 3];
                        int caPid = ((sectionData[index + 4] << 8) & 0x1F00) + sectionData[index + 5];
                        // The copy keeps the tag and length bytes, hence len + 2.
                        byte[] caData = new byte[len + 2];
                        Array.Copy(sectionData, index, caData, 0, caData.Length);
                        this.CaDescriptors.Add(new CaDescriptor(caSystemId, caPid, caData));
                    }
                    index += 2 + len;
                }
                // Jump to the end of the program info even if the loop stopped early, so the
                // stream loop starts at the right offset.
                index = totalLength;

                // Stops before the trailing 4-byte CRC.
                while (index < (sectionData.Length - 4))
                {
                    //ES stuff
                    byte streamType         = sectionData[index + 0];     //8bits
                    int elementaryPid      = ((sectionData[index + 1] & 0x1F) <<8) + sectionData[index + 2];     //13 bits
                    int esInfoLength       = ((sectionData[index + 3] & 0x0F) <<8) + sectionData[index + 4];     //12 bits
                    index += 5;
                    //German MHW changed from 6/3401 (AC3? Atsc?) to 27/10510 (MPEG H.264).
                    if (streamType == 6 && elementaryPid == 3401)
                    {
                        // Bytes 3-4 are the same field that ProgramNumber returns.
                        int networkId = (sectionData[3] << 8) + sectionData[4];
                        if (networkId == 10510)
                        {
                            streamType = 27;
                        }
                    }

                    // Truncated ES info is cut down to the bytes actually present.
                    if (esInfoLength > sectionData.Length - index)
                    {
                        esInfoLength = sectionData.Length - index;
                    }

                    byte[] arrayProgData = new byte[esInfoLength];
                    System.Array.Copy(sectionData, index, arrayProgData, 0, esInfoLength);
                    // Built after the stream type remap above, so the stream carries the adjusted
                    // type.
                    TsProgramStream stream = new TsProgramStream(streamType, elementaryPid, arrayProgData);
                    Streams.Add(stream);
                    // The stream type sets the flag first. Descriptors below can also set it but
                    // never clear it.
                    if (streamType == 0x81 || streamType == 0x84)
                    {
                        //0x81=AC3, 0x84=E-AC3
                        stream.IsAC3 = true;
                    }
                    
                    totalLength = index + esInfoLength;
                    while (index + 2 <= totalLength)
                    {
                        //Dvb descriptors
                        byte descriptorTag              = sectionData[index];
                        int  descriptorLength           = (int)sectionData[index + 1];
                        if (index + 2 + descriptorLength > totalLength)
                        {
                            break;
                        }
                        if (descriptorTag == 0x05)
                        {
                            // Too short to hold the four-character format identifier, so it is
                            // skipped.
                            if (descriptorLength < 4)
                            {
                                index += 2 + descriptorLength;
                                continue;
                            }
                            //AC3
                            if (sectionData[index + 2] == (byte)'A' && sectionData[index + 3] == (byte)'C' && sectionData[index + 4] == (byte)'-' && sectionData[index + 5] == (byte)'3')
                            {
                                stream.IsAC3 = true;
                            }
                        }
                        else if (descriptorTag == 0x09 && descriptorLength >= 4)
                        {
                            //ca descriptor
                            int caSystemId = (sectionData[index + 2] << 8) + sectionData[index + 3];
                            int caPid = ((sectionData[index + 4] << 8) & 0x1F00) + sectionData[index + 5];
                            byte [] caData = new byte[descriptorLength + 2];
                            Array.Copy(sectionData, index, caData, 0, caData.Length);
                            stream.CaDescriptors.Add(new CaDescriptor(caSystemId, caPid, caData));
                        }
                        else if (descriptorTag == 0x6a)
                        {
                            //AC3 descriptor
                            stream.IsAC3 = true;
                        }
                        else if (descriptorTag == 0x7A)
                        {
                            //E-AC3 descriptor
                            stream.IsAC3 = true;
                        }
                        else
                        {
                            // Subtitling only counts on private-data PES streams; teletext has no
                            // such check.
                            if (descriptorTag == 0x56)
                            {
                                //teletext stream
                                stream.IsTeletext = true;
                            }
                            else if (descriptorTag == 0x59 && stream.StreamType == TsProgramStreamType.ItuH222PesPrivateData)
                            {
                                //subtitling descriptor
                                stream.IsSubtitling = true;
                            }
                        }
                        index += 2 + descriptorLength;
                    }
                    // Resync to the end of this stream's ES info, whatever the descriptor loop
                    // consumed.
                    index = totalLength;
                }
            }
        }

        /// <summary>
        /// Read from bytes 3-4 of the section.
        /// </summary>
        public int ProgramNumber
        {
            get
            {
                return ((_sectionData[3] << 8) + _sectionData[4]);
            }
        }

        /// <summary>
        /// PID that contains the PCR
        /// </summary>
        public int PcrPid
        {
            get
            {
                // 13-bit PID taken from bytes 8-9.
                return ((_sectionData[8] & 0x1F) << 8) + _sectionData[9];
            }
        }

        /// <summary>
        /// Filled once in the constructor; neither list is ever replaced.
        /// </summary>
        public List<TsProgramStream> Streams { get; private set; }

        public List<CaDescriptor> CaDescriptors { get; private set; }

        /// <summary>
        /// Returns the raw section data bytes
        /// </summary>
        /// <value>Bytes comrpising the section</value>
        public byte[] RawData
        {
            get
            {
                return _sectionData;
            }
        }

    }
}
