/*
 * Parses a program association section into service id and PMT PID pairs, plus the network
 * information PID taken from the entry whose service id is zero. All entries are decoded in the
 * constructor, while TransportStreamId reads the stored array on each call.
 */
using System.Collections.Generic;

namespace BelveNo.Recorder.Graph.TransportStream
{
    public class PatEntry
    {
        public PatEntry(int serviceId, int pmtPid)
        {
            this.ServiceId = serviceId;
            this.PmtPid = pmtPid;
        }
        public int ServiceId { get; set; }
        public int PmtPid { get; set; }
    }

    /// <summary>
    /// Models an DVB Program Association Table Section.
    /// </summary>
    internal class PatSection
    {
        private byte[] _sectionData;
        
        private List<PatEntry> _patEntries = new List<PatEntry>();

        public PatSection(byte[] sectionData)
        {
            _sectionData = sectionData;
            this.NetworkInformationTablePid = 0x10;
            // Four-byte entries run from byte 8 up to the trailing four-byte CRC, and the PID is
            // the low 13 bits; if no entry has service id zero, 0x10 is kept.
            for (int i = 8; i < (_sectionData.Length - 4); i += 4)
            {
                int serviceId = (_sectionData[i] << 8) + _sectionData[i + 1];
                int pid = ((_sectionData[i + 2] << 8) & 0x1F00) + _sectionData[i + 3];
                if (serviceId == 0)
                {
                    this.NetworkInformationTablePid = pid;
                }
                else
                {
                    this.PatEntries.Add(new PatEntry(serviceId, pid));
                }
            }
        }

        public int TransportStreamId
        {
            get { return (_sectionData[3] << 8) + _sectionData[4]; }
        }

        public int NetworkInformationTablePid { get; set; }

        public IList<PatEntry> PatEntries
        {
            get { return _patEntries; }
        }
    }
}
