/*
 * Parses a program map section into program-level CA descriptors and a list of elementary streams,
 * each holding a copy of its descriptor bytes. AC-3, teletext and subtitle flags are set from the
 * stream type and descriptor tags. All parsing happens in the constructor, and ProgramNumber,
 * PcrPid and RawData read the array that was passed in. A section shorter than 12 bytes or with
 * another table id leaves both lists empty. A descriptor or stream that would run past its bounds
 * ends that loop instead of throwing.
 */
using System;
using System.Collections.Generic;

namespace BelveNo.Recorder.Graph.TransportStream
{
    /// <summary>
    /// Models an DVB Program Map Table Section.
    /// </summary>
    internal class PmtSection
    {
        private byte[] _sectionData;

        public PmtSection(byte[] sectionData)
        {
            _sectionData = sectionData;
            this.Streams = new List<TsProgramStream>();
            this.CaDescriptors = new List<CaDescriptor>();
            // Twelve bytes cover the header up to the program info length at bytes 10 and 11.
            if (sectionData.Length >= 12 && sectionData[0] == 0x02) // TableId
            {
                int position = 10;
                int pil = ((sectionData[position] & 0xF) << 8) + sectionData[position + 1];
                position += 2;
                // Clamped to the array length so a bad length cannot push reads past the end.
                int endOfProgramDescriptors = Math.Min(position + pil, sectionData.Length);
                while (position + 2 <= endOfProgramDescriptors)
                {
                    int ptag = sectionData[position];
                    int plen = sectionData[position + 1];
                    // A descriptor whose body would cross the end stops the loop, and the
                    // remaining program descriptors are skipped.
                    if (position + plen + 2 > endOfProgramDescriptors)
                    {
                        break;
                    }
                    // CA descriptor body: two bytes CA system id, then a 13-bit PID. The stored
                    // copy includes the tag and length bytes, so a length of 4 gives 6 bytes.
                    if (ptag == 0x09 && plen >= 4) // Ca_descriptor
                    {
                        int caId = ((sectionData[position + 2]) << 8) + sectionData[position + 3];
                        int caPid = ((sectionData[position + 4] << 8) & 0x1F00) + sectionData[position + 5];
                        byte[] cad = new byte[plen + 2];
                        Array.Copy(sectionData, position, cad, 0, cad.Length);
                        this.CaDescriptors.Add(new CaDescriptor(caId, caPid, cad));
                    }
                    position += plen + 2;
                }
                // Moves to the end of the program info even if the loop stopped early, so the
                // stream loop starts at the right byte.
                position = Math.Max(position, endOfProgramDescriptors);

                // On CYFRA +, one stream is marked as private data while it carries H.264 video.
                bool cyfraOverride = false;
                int sid = (sectionData[3] << 8) + sectionData[4];
                if (sid == 10510)
                    cyfraOverride = true;

                // Stops before the four-byte CRC at the end of the section.
                while (position < sectionData.Length - 4)
                {
                    byte streamTypeId = sectionData[position];
                    // Each stream header is five bytes: type, a 13-bit PID and a 12-bit ES info
                    // length.
                    int elementaryPid = (((sectionData[position + 1]) & 0x1F) << 8) + sectionData[position + 2];
                    int esInfoLength = (((sectionData[position + 3]) & 0xF) << 8) + sectionData[position + 4];
                    position += 5;

                    if (streamTypeId == 6 && elementaryPid == 0x0D49 && cyfraOverride == true)
                        streamTypeId = 0x1B; // Change stream type to h264 video stream

                    // ES info that would cross the array end stops all further stream parsing, and
                    // this stream is not added.
                    if (position + esInfoLength > sectionData.Length)
                    {
                        break;
                    }

                    byte[] esInfo = new byte[esInfoLength];
                    Array.Copy(sectionData, position, esInfo, 0, esInfoLength);
                    TsProgramStream info = new TsProgramStream(streamTypeId, elementaryPid, esInfo);
                    this.Streams.Add(info);

                    // Stream types 0x81 and 0x84 count as AC-3 by type alone, before any
                    // descriptor is read.
                    if (streamTypeId == 0x81 || streamTypeId == 0x84)
                    {
                        info.IsAC3 = true;
                    }

                    int pos2 = position + esInfoLength;
                    while (position + 2 <= pos2)
                    {
                        int tag = sectionData[position];
                        int len = sectionData[position + 1];

                        if (position + len + 2 > pos2)
                        {
                            break;
                        }

                        // Tag 5 is the registration descriptor; the stream is flagged when the
                        // first four body bytes match the listed values.
                        if (tag == 0x05 && len >= 4)
                        {
                            if (sectionData[position + 2] == 0x41 &&
                                sectionData[position + 3] == 0x43 &&
                                sectionData[position + 4] == 0x2D &&
                                sectionData[position + 5] == 0x33)
                            {
                                info.IsAC3 = true;
                            }
                        }
                        else if (tag == 0x09 && len >= 4) // Ca_descriptor
                        {
                            int caId = ((sectionData[position + 2]) << 8) + sectionData[position + 3];
                            int caPid = ((sectionData[position + 4] << 8) & 0x1F00) + sectionData[position + 5];
                            byte[] cad = new byte[len + 2];
                            Array.Copy(sectionData, position, cad, 0, cad.Length);
                            info.CaDescriptors.Add(new CaDescriptor(caId, caPid, cad));
                        }
                        else if (tag == 0x6A || tag == 0x7A) // AC-3 or Enhanced AC-3 descriptor
                        {
                            info.IsAC3 = true;
                        }
                        else if (tag == 0x56)
                        {
                            info.IsTeletext = true;
                        }
                        else if (tag == 0x59 && info.StreamType == TsProgramStreamType.ItuH222PesPrivateData) // Normal and Hard of hearing subs
                        {
                            info.IsSubtitling = true;
                        }
                        position += len + 2;
                    }
                    // Jumps to the end of the ES info whatever the descriptor loop did, so the
                    // next stream header stays aligned.
                    position = pos2;

                }
            }
        }

        public int ProgramNumber
        {
            // Bytes 3 and 4 hold the program number.
            get { return ((_sectionData[3] << 8) + _sectionData[4]); }
        }

        public int PcrPid
        {
            // The PCR PID is 13 bits over bytes 8 and 9.
            get { return (((_sectionData[8] & 0x1F) << 8) + _sectionData[9]); }
        }

        public List<TsProgramStream> Streams { get; private set; }

        public List<CaDescriptor> CaDescriptors { get; private set; }

        /// <summary>
        /// Returns the same array given to the constructor.
        /// </summary>
        public byte[] RawData
        {
            get { return _sectionData; }
        }
    }
}
