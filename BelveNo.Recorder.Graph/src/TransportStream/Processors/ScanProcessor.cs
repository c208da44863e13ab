/*
 * Finds the programs carried on one transport stream by following its service tables. Each PAT
 * supplies service ids with their PMT PIDs and the NIT PID; any PIDs not seen before are added to
 * the filter so that their sections reach this processor. PMT sections fill in programs. SDT, VCT
 * and logical channel entries are stored and merged into every known program after each table
 * arrives. NIT delivery systems are merged only for the network whose NIT lists the PAT's
 * transport stream id. MaxScanningUntilTime is pushed forward whenever new delivery systems, new
 * NIT programs or new SDT data for them turn up; callers then read the results through
 * GetFoundTsPrograms and GetFoundNitDeliverySystems.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BelveNo.Common.Logging;
using BelveNo.Recorder.Entities;
using BelveNo.Recorder.Constants;

namespace BelveNo.Recorder.Graph.TransportStream.Processors
{
    /// <summary>
    /// Collects programs from the PAT, PMT, SDT, VCT and NIT. The scan deadline moves forward
    /// whenever something new turns up.
    /// </summary>
    public class ScanProcessor : TsProcessor
    {
        /// <summary>
        /// Keyed by service id. The first SDT entry for a service is kept, and later entries for
        /// the same id are ignored.
        /// </summary>
        private Dictionary<int, SdtEntry> _sdtEntries = new Dictionary<int, SdtEntry>();

        /// <summary>
        /// Holds delivery systems only from the NIT of the network chosen in
        /// ProcessCompleteSection. GetFoundNitDeliverySystems prunes the program lists of these
        /// stored objects in place.
        /// </summary>
        private List<NitDeliverySystem> _nitDeliverySystems = new List<NitDeliverySystem>();

        private List<VctEntry> _vctEntries = new List<VctEntry>();

        private List<LogicalChannelEntry> _logicalChannelEntries = new List<LogicalChannelEntry>();

        private Dictionary<int, TsSection> _tsSections = new Dictionary<int, TsSection>();

        /// <summary>
        /// Keyed by service id and filled from PAT entries. The first PAT entry for a service fixes
        /// its PMT PID and TSID.
        /// </summary>
        private Dictionary<int, TsProgram> _tsPrograms = new Dictionary<int, TsProgram>();

        /// <summary>
        /// Records the PMT PIDs this processor added to the filter, so Reset can remove exactly
        /// those again.
        /// </summary>
        private HashSet<int> _pmtPids = new HashSet<int>();

        /// <summary>
        /// NIT PIDs announced by PATs. Membership here both routes packets to section parsing and
        /// sends completed sections to the NIT branch.
        /// </summary>
        private HashSet<int> _networkPids = new HashSet<int>();

        /// <summary>
        /// Holds the TSID from the latest PAT and stays null until a PAT is parsed. While it is
        /// null, no NIT can be chosen.
        /// </summary>
        private int? _nitTransportStreamId;

        /// <summary>
        /// Stays null until a NIT lists the PAT's TSID, so no NIT data is merged before that.
        /// </summary>
        private int? _nitNetworkId;

        /// <summary>
        /// Stays 0 until SetScanningTimeoutSeconds is called. With 0, every reset sets the deadline
        /// to the current time.
        /// </summary>
        private double _scanningTimeoutSeconds;

        private DateTime _maxScanningUntilTime;

        /// <summary>
        /// This lock guards only the deadline field. None of the collections are accessed under it.
        /// </summary>
        private object _lock = new object();

        /// <summary>
        /// Stores the timeout and restarts the deadline at once. For example, a call with 5 sets
        /// the deadline to the current UTC time plus 5 seconds.
        /// </summary>
        public void SetScanningTimeoutSeconds(double seconds)
        {
            _scanningTimeoutSeconds = seconds;
            ResetMaxScanningTime();
        }

        /// <summary>
        /// The value is in UTC because every write to it comes from DateTime.UtcNow.
        /// </summary>
        public DateTime MaxScanningUntilTime
        {
            get
            {
                lock (_lock)
                    return _maxScanningUntilTime;
            }
            private set
            {
                lock (_lock)
                    _maxScanningUntilTime = value;
            }
        }

        /// <summary>
        /// Each reset measures from now rather than adding to the old deadline. Scanning therefore
        /// ends one timeout after the last new find.
        /// </summary>
        private void ResetMaxScanningTime()
        {
            lock (_lock)
                _maxScanningUntilTime = DateTime.UtcNow.AddSeconds(_scanningTimeoutSeconds);
        }

        /// <summary>
        /// Only the fixed SDT and VCT PIDs are added here. NIT and PMT PIDs are added later, as
        /// ProcessPatSection discovers them.
        /// </summary>
        internal override void OnBeforeAdded()
        {
            AddPidsToFilter(new List<int>() { Pids.SDT, Pids.VCT });
        }

        /// <summary>
        /// Reset also removes the NIT and PMT PIDs that were added during the scan.
        /// </summary>
        internal override void OnAfterRemoved()
        {
            RemovePidsFromFilter(new List<int>() { Pids.SDT, Pids.VCT });
            Reset();
        }

        /// <summary>
        /// Packets on any other PID are ignored without being parsed.
        /// </summary>
        internal override unsafe void ProcessPacket(byte* packet)
        {
            int pid = TsPacket.GetPid(packet);
            // PID 1 is also passed through for section parsing.
            if (pid == Pids.PAT || pid == 1 || pid == Pids.SDT || pid == Pids.VCT
                || _networkPids.Contains(pid) || _pmtPids.Contains(pid))
                ProcessSectionPacket(packet, pid);
        }

        /// <summary>
        /// PAT, VCT and PMT sections are handled only once complete; a PID that is both PMT and VCT
        /// goes to the VCT handler.
        /// </summary>
        protected override void ProcessCompleteSection(TsSection section)
        {
            if (section.IsComplete)
            {
                if (section.Pid == Pids.PAT)
                {
                    ProcessPatSection(section);
                }
                else if (section.Pid == Pids.VCT)
                {
                    ProcessVctSection(section);
                }
                else if (_pmtPids.Contains(section.Pid))
                {
                    ProcessPmtSection(section);
                }
            }
            // NIT sections are handled even when IsComplete is false; an else on the same chain
            // sends SDT sections, complete or not, to the SDT handler.
            if (_networkPids.Contains(section.Pid))
            {
                // Text in the NIT is decoded with the parser's current encoding.
                NitSection nitSection = new NitSection(section.SectionData, this.TsParser.CurrentTextEncoding);
                LogDebug("Found NIT for network {0} (0x{0:x4})", nitSection.NetworkId);
                // The network is chosen only while no delivery systems are known: the first NIT
                // listing this stream's TSID from the PAT fixes the network id, and until then no
                // NIT is merged.
                if (_nitDeliverySystems.Count == 0 && _nitTransportStreamId.HasValue)
                {
                    // Only the first delivery system with the matching TSID is tested. Its
                    // presence alone fixes the network.
                    NitDeliverySystem nitDeliverySystem = nitSection.DeliverySystems.FirstOrDefault(s => (s.TransportStreamId == _nitTransportStreamId.Value));
                    if (nitDeliverySystem != null)
                    {
                        LogDebug("NIT matched the TSID: {0} (0x{0:x4})", _nitTransportStreamId.Value);
                        // From this point, only NITs carrying this network id are merged; NITs
                        // from other networks are logged and skipped.
                        _nitNetworkId = nitSection.NetworkId;
                    }
                    else
                    {
                        LogDebug("NIT did not match the TSID: {0} (0x{0:x4})", _nitTransportStreamId.Value);
                        LogDebug("Delivery systems in NIT...");
                        foreach (NitDeliverySystem s in nitSection.DeliverySystems)
                        {
                            LogDebug("  Type: {0}, Freq: {1}, TSID: {2}",
                                s.DeliverySystem, s.Frequency, s.TransportStreamId);
                        }
                    }
                }
                if (_nitNetworkId.HasValue && nitSection.NetworkId == _nitNetworkId.Value)
                {
                    LogDebug("Processing all delivery systems in NIT...");
                    foreach (NitDeliverySystem deliverySystem in nitSection.DeliverySystems)
                    {
                        LogDebug("  Type: {0}, Freq: {1}, TSID: {2}",
                            deliverySystem.DeliverySystem, deliverySystem.Frequency, deliverySystem.TransportStreamId);
                        bool somethingWasAdded = false;
                        // Delivery systems count as duplicates when TSID, type, frequency and
                        // polarisation all match; a duplicate only contributes programs not
                        // already listed.
                        NitDeliverySystem foundDeliverySystem = _nitDeliverySystems.FirstOrDefault(s =>
                            (s.TransportStreamId == deliverySystem.TransportStreamId
                             && s.DeliverySystem == deliverySystem.DeliverySystem && s.Frequency == deliverySystem.Frequency
                             && s.Polarisation == deliverySystem.Polarisation));
                        if (foundDeliverySystem == null)
                        {
                            _nitDeliverySystems.Add(deliverySystem);
                            somethingWasAdded = true;
                        }
                        else
                        {
                            foreach (TsProgram program in deliverySystem.TsPrograms)
                            {
                                // Programs count as the same when both service id and TSID match.
                                if (foundDeliverySystem.TsPrograms.FirstOrDefault(p => (p.ServiceId == program.ServiceId && p.TransportStreamId == program.TransportStreamId)) == null)
                                {
                                    foundDeliverySystem.TsPrograms.Add(program);
                                    somethingWasAdded = true;
                                }
                            }
                        }
                        if (somethingWasAdded)
                        {
                            // The deadline restarts once for each delivery system that contributed
                            // something new.
                            ResetMaxScanningTime();
                        }
                    }
                    // Runs after every NIT from the chosen network, even when nothing was added.
                    MergeSdtNitAndPrograms();
                }
            }
            else if (section.Pid == Pids.SDT)
            {
                ProcessSdtSection(section);
            }
        }

        private void ProcessPatSection(TsSection section)
        {
            PatSection patSection = new PatSection(section.SectionData);
            LogDebug("Found PAT section TSID: {0} (0x{0:x4})", patSection.TransportStreamId);
            // The latest PAT replaces the TSID used to match the NIT.
            _nitTransportStreamId = patSection.TransportStreamId;
            List<int> newPids = new List<int>();
            // Each new NIT PID is added once. If a later PAT names a different PID, the old one
            // stays in the set and in the filter.
            if (!_networkPids.Contains(patSection.NetworkInformationTablePid))
            {
                _networkPids.Add(patSection.NetworkInformationTablePid);
                newPids.Add(patSection.NetworkInformationTablePid);
            }
            foreach (PatEntry entry in patSection.PatEntries)
            {
                LogDebug("    SID: {0} (0x{0:x4})", entry.ServiceId);
                // Service id 0 and PMT PIDs of 18 or below are skipped.
                if (entry.ServiceId > 0 && entry.PmtPid > 18)
                {
                    // An existing program is not updated, so a later PAT that gives the same
                    // service a new PMT PID has no effect on it.
                    if (!_tsPrograms.ContainsKey(entry.ServiceId))
                        _tsPrograms.Add(entry.ServiceId, new TsProgram(entry.ServiceId, entry.PmtPid, patSection.TransportStreamId));
                    if (!_pmtPids.Contains(entry.PmtPid))
                    {
                        _pmtPids.Add(entry.PmtPid);
                        newPids.Add(entry.PmtPid);
                    }
                }
            }
            // Only PIDs not seen before are passed on. A repeated PAT therefore adds an empty
            // list.
            AddPidsToFilter(newPids);
            MergeSdtNitAndPrograms();
        }

        private void ProcessSdtSection(TsSection section)
        {
            SdtSection sdtSection = new SdtSection(section.SectionData, this.TsParser.CurrentTextEncoding);
            foreach (SdtEntry entry in sdtSection.SdtEntries)
            {
                LogDebug("Found SDT entry SID: {0} (0x{0:x4}) {1} {2}",
                    entry.ServiceId, entry.ServiceName, entry.ProviderName);
                // Repeated SDT sections do not replace stored entries, so the first service and
                // provider names seen for a service are kept.
                if (!_sdtEntries.ContainsKey(entry.ServiceId))
                    _sdtEntries.Add(entry.ServiceId, entry);
            }
            foreach (LogicalChannelEntry logicalChannelEntry in sdtSection.LogicalChannelEntries)
            {
                // Logical channel entries count as duplicates when both network id and service id
                // match.
                if (_logicalChannelEntries.FindIndex(e => e.NetworkId == logicalChannelEntry.NetworkId && e.ServiceId == logicalChannelEntry.ServiceId) < 0)
                    _logicalChannelEntries.Add(logicalChannelEntry);
            }
            MergeSdtNitAndPrograms();
        }

        private void ProcessVctSection(TsSection section)
        {
            VctSection vctSection = new VctSection(section.SectionData);
            foreach (VctEntry vctEntry in vctSection.VctEntries)
            {
                LogDebug("Found VCT entry SID: {0} (0x{0:x4}) {1}",
                    vctEntry.ServiceId, vctEntry.ShortName);
                // VCT entries are de-duplicated by service id alone, and the first one seen is
                // kept.
                if (_vctEntries.FindIndex(e => e.ServiceId == vctEntry.ServiceId) < 0)
                    _vctEntries.Add(vctEntry);
            }
            MergeSdtNitAndPrograms();
        }

        private void ProcessPmtSection(TsSection section)
        {
            // Sections that hold several section data blocks are parsed block by block; otherwise
            // the single block is parsed.
            if (section.SectionDatas != null)
            {
                foreach (byte[] secdata in section.SectionDatas)
                {
                    ProcessPmtSectionData(secdata);
                }
            }
            else
            {
                ProcessPmtSectionData(section.SectionData);
            }

            // The section stays buffered while a program on this PID still lacks a processed PMT,
            // so it can be collected again.
            foreach (TsProgram tsProgram in _tsPrograms.Values)
            {
                if (tsProgram.PmtPid == section.Pid && !tsProgram.PmtProcessed)
                {
                    _tsSections.Remove(section.Pid);
                    break;
                }
            }
        }

        private void ProcessPmtSectionData(byte[] sectionData)
        {
            PmtSection pmtSection = new PmtSection(sectionData);

            // A PMT whose program number has no PAT entry is ignored.
            if (_tsPrograms.ContainsKey(pmtSection.ProgramNumber))
            {
                TsProgram tsProgram = _tsPrograms[pmtSection.ProgramNumber];
                // OnPmtReceived fires only when the program reports that it accepted this PMT.
                if (tsProgram.ProcessPmtSection(pmtSection))
                {
                    LogDebug("Found PMT section SID: {0} (0x{0:x4})", tsProgram.ServiceId);
                    OnPmtReceived(tsProgram);
                }
            }
        }

        private void MergeSdtNitAndPrograms()
        {
            // Every PAT program gets all three sources again on each call, so SDT or VCT data that
            // arrives before its PMT still reaches the program.
            foreach (TsProgram tsProgram in _tsPrograms.Values)
            {
                tsProgram.ProcessLogicalChannelEntries(_logicalChannelEntries);
                if (_sdtEntries.ContainsKey(tsProgram.ServiceId))
                    tsProgram.ProcessSdtEntry(_sdtEntries[tsProgram.ServiceId]);
                tsProgram.ProcessVctEntries(_vctEntries);
            }
            foreach (NitDeliverySystem deliverySystem in _nitDeliverySystems)
            {
                foreach (TsProgram tsProgram in deliverySystem.TsPrograms)
                {
                    tsProgram.ProcessLogicalChannelEntries(_logicalChannelEntries);
                    // Only SDT data reaching a NIT program pushes the deadline back; the program's
                    // own list does not.
                    if (_sdtEntries.ContainsKey(tsProgram.ServiceId) && tsProgram.ProcessSdtEntry(_sdtEntries[tsProgram.ServiceId]))
                        ResetMaxScanningTime();
                    tsProgram.ProcessVctEntries(_vctEntries);
                }
            }
        }

        /// <summary>
        /// The VCT entries are cleared here as well.
        /// </summary>
        public override void Reset()
        {
            // Copies are passed to the filter, and then the sets are cleared. The SDT and VCT PIDs
            // stay in the filter, and the timeout and deadline are left unchanged.
            RemovePidsFromFilter(new List<int>(_networkPids));
            RemovePidsFromFilter(new List<int>(_pmtPids));
            _pmtPids.Clear();
            _tsSections.Clear();
            _tsPrograms.Clear();
            _networkPids.Clear();
            _nitDeliverySystems.Clear();
            _sdtEntries.Clear();
            _logicalChannelEntries.Clear();
            _vctEntries.Clear();
            _nitTransportStreamId = null;
            _nitNetworkId = null;
        }

        /// <summary>
        /// A program with a PMT but no SDT or VCT entry gets placeholder names built from its
        /// network and service ids, and is free to air when it has no CA descriptors.
        /// </summary>
        public IList<TsProgram> GetFoundTsPrograms()
        {
            // Programs with neither a complete state nor a processed PMT are left out.
            List<TsProgram> foundTsPrograms = new List<TsProgram>();
            foreach (TsProgram tsProgram in _tsPrograms.Values)
            {
                if (tsProgram.IsComplete)
                {
                    foundTsPrograms.Add(tsProgram);
                }
                else if (tsProgram.PmtProcessed)
                {
                    // The first text is empty when NetworkId is 0 and otherwise reads, for
                    // example, "ONID: 1234"; service 7 gets "SID: 7".
                    SdtEntry sdtEntry = new SdtEntry(tsProgram.ServiceType,
                        ((tsProgram.NetworkId == 0) ? string.Empty : "ONID: " + tsProgram.NetworkId.ToString()),
                        "SID: " + tsProgram.ServiceId.ToString());
                    sdtEntry.ServiceId = tsProgram.ServiceId;
                    sdtEntry.OnOtherMux = false;
                    sdtEntry.FreeToAir = (tsProgram.CaDescriptors.Count == 0);
                    // The program is listed only if it accepts the placeholder entry.
                    if (tsProgram.ProcessSdtEntry(sdtEntry))
                    {
                        foundTsPrograms.Add(tsProgram);
                    }
                }
            }
            return foundTsPrograms;
        }

        /// <summary>
        /// This call removes programs without SDT data from the stored lists themselves, so later
        /// calls see the reduced lists.
        /// </summary>
        public IList<NitDeliverySystem> GetFoundNitDeliverySystems()
        {
            foreach (NitDeliverySystem deliverySystem in _nitDeliverySystems)
            {
                // A program is dropped when no SDT entry was ever applied to it.
                deliverySystem.TsPrograms.RemoveAll(p => (p.SdtProcessed == false));
            }
            return _nitDeliverySystems;
        }

        private void LogDebug(string message, params object[] args)
        {
        }
    }
}
