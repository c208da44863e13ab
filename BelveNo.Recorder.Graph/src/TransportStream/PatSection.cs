using System.Collections.Generic;

namespace BelveNo.Recorder.Graph.TransportStream
{
    /// <summary>
    /// One program from the PAT: the service ID and the PID that carries its PMT.
    /// </summary>
    public class PatEntry
    {
        public PatEntry(int serviceId, int pmtPid)
        {
            ServiceId = serviceId;
            PmtPid = pmtPid;
        }

        public int ServiceId { get; set; }

        public int PmtPid { get; set; }
    }

    internal class PatSection
    {
        private byte[] _sectionData;

        private List<PatEntry> _patEntries = new List<PatEntry>();

        public PatSection(byte[] sectionData)
        {
            _sectionData = sectionData;

            // This default stays when the section has no service-ID-0 entry.
            NetworkInformationTablePid = 0x10;

            // Entries are 4 bytes each, starting at offset 8. The loop stops before the trailing
            // 4-byte CRC.
            for (int index = 8; index < (_sectionData.Length - 4); index += 4)
            {
                int serviceId = (_sectionData[index + 0] << 8) | _sectionData[index + 1];
                // Only the low 13 bits form the PID, e.g. bytes 0xE1 0x00 give 0x0100 = 256.
                int pmtPid = ((_sectionData[index + 2] << 8) & 0x1F00) | _sectionData[index + 3];
                // Service ID 0 marks the network PID rather than a program.
                if (serviceId == 0)
                {
                    NetworkInformationTablePid = pmtPid;
                }
                else
                {
                    PatEntries.Add(new PatEntry(serviceId, pmtPid));
                }
            }
        }

        public int TransportStreamId
        {
            get
            {
                return (_sectionData[3] << 8) | _sectionData[4];
            }
        }

        public int NetworkInformationTablePid { get; set; }

        public IList<PatEntry> PatEntries
        {
            get { return _patEntries; }
        }
    }
}
