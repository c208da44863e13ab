/*
 * Extracts one selected service from an incoming MPEG transport stream and re-emits it as a
 * single-program stream. The output uses fixed PIDs, carries its own PAT and PMT, and has its PCR,
 * PTS and DTS values rebased onto a continuous timeline that starts near zero. SetServiceToDemux
 * picks the service id, and the first matching PMT given to OnPmtReceived maps each supported
 * elementary stream to an ElementaryStream buffer and adds its PIDs to the filter. ProcessPacket
 * then routes every input packet: PES starts are buffered until their header timestamps can be
 * patched, PCR PID packets are re-stamped, and other mapped packets are renamed and passed on.
 * Nothing reaches the abstract WriteBytes through WritePacket until _recordingStarted is set, and
 * WritePacket interleaves PAT/PMT packets, a held-back PCR packet and an optional channel-switch
 * marker into the output.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

using BelveNo.Common.Logging;
using BelveNo.Recorder.Constants;

namespace BelveNo.Recorder.Graph.TransportStream.Processors
{
    public abstract class TsDemuxProcessorBase : TsProcessor
    {
        #region Types

        /// <summary>
        /// Buffers the TS packets of one source PID from a PES start until enough of the PES header
        /// is collected to rewrite its PTS and DTS, holding at most PayloadStarts.Length (10)
        /// packets. Each buffered packet is a full copy with its PID already changed to DemuxedPid;
        /// ProcessPesPacket in the outer class patches and writes the buffer and then calls Reset.
        /// </summary>
        private class ElementaryStream
        {
            /// <summary>
            /// Allocates two unmanaged blocks: 19 bytes for the longest header prefix read (fixed
            /// PES header, PTS and DTS) and room for ten packets. ClearElementaryStreams frees
            /// both, so instances must only be dropped through it.
            /// </summary>
            public unsafe ElementaryStream(TsDemuxProcessorBase demuxer, TsProgramStream stream, int demuxedPid)
            {
                _demuxer = demuxer;
                this.Stream = stream;
                this.DemuxedPid = demuxedPid;
                this.PayloadStarts = new int[10];
                this.HeaderBytes = (byte*)Marshal.AllocHGlobal(19).ToPointer();
                this.Bytes = (byte*)Marshal.AllocHGlobal(TsPacket.Length * this.PayloadStarts.Length).ToPointer();
            }

            private TsDemuxProcessorBase _demuxer = null;

            public int DemuxedPid { get; private set; }

            public TsProgramStream Stream { get; private set; }

            /// <summary>
            /// Copy of the first payload bytes of the current PES, gathered across packets;
            /// HeaderOffset is how many of the 19 are valid.
            /// </summary>
            public unsafe byte* HeaderBytes { get; private set; }
            public int HeaderOffset { get; private set; }
            public bool HasPts { get; private set; }
            public bool HasDts { get; private set; }

            public unsafe byte* Bytes { get; private set; }
            public int NumPackets { get; private set; }
            /// <summary>
            /// Payload offset of each buffered packet, parallel to the packet slots in Bytes, so
            /// the patched header can be scattered back to the right positions.
            /// </summary>
            public int[] PayloadStarts { get; private set; }

            /// <summary>
            /// Adds one packet and returns true when the buffer should go to ProcessPesPacket: once
            /// the PTS (and DTS if flagged) bytes are complete, when the PES header carries
            /// neither, or when all ten slots are full. False means keep buffering, or that the
            /// packet had no payload and the buffer was discarded.
            /// </summary>
            internal unsafe bool ProcessPacket(byte* packet, bool payloadUnitStart)
            {
                // A new PES drops anything still buffered from the previous one, so only the
                // current unit is ever held.
                if (payloadUnitStart)
                {
                    this.Reset();
                }

                int startOfPayload = TsPacket.HeaderLength;
                if (TsPacket.GetHasAdaptationFields(packet))
                {
                    // The adaptation field length byte plus the length byte itself; a length of 7
                    // gives a payload start of HeaderLength + 8, which is 12 for the standard
                    // 4-byte header.
                    startOfPayload += *(packet + TsPacket.HeaderLength) + 1;
                }

                // An adaptation field filling the whole packet leaves no payload, so the partial
                // PES is abandoned rather than written with a header that can no longer be
                // completed.
                if (startOfPayload >= TsPacket.Length)
                {
                    this.Reset();
                    return false;
                }

                // Slot NumPackets of the ten-packet buffer; the copy is what gets renamed and
                // later written, while the input packet is left untouched.
                byte* source = this.Bytes + (this.NumPackets * TsPacket.Length);
                Win32Invoke.CopyMemory(source, packet, TsPacket.Length);
                TsPacket.SetPid(source, this.DemuxedPid);
                this.PayloadStarts[this.NumPackets] = startOfPayload;
                this.NumPackets++;

                // When this stream also carries the PCR, its clock is re-stamped here because
                // these packets do not pass through ProcessPcrPacket.
                if (this.DemuxedPid == TsDemuxProcessorBase.DemuxedPid.Pcr)
                {
                    _demuxer.PatchPcrClock(source);
                }

                // Takes payload bytes until 19 header bytes are held; a 184-byte payload fills it
                // at once, while a packet whose payload starts at 178 of 188 contributes 10 and
                // the next packet supplies the rest.
                int numFirstBytes = Math.Min(TsPacket.Length - startOfPayload, 19 - this.HeaderOffset);
                Win32Invoke.CopyMemory(this.HeaderBytes + this.HeaderOffset, packet + startOfPayload, numFirstBytes);
                this.HeaderOffset += numFirstBytes;

                // At least 8 bytes are needed to read the flags byte at index 7, and the 00 00 01
                // start code to treat the bytes as a PES header; without the start code the buffer
                // is only released when it fills.
                if (this.HeaderOffset > 7
                    && *this.HeaderBytes == 0 && *(this.HeaderBytes + 1) == 0 && *(this.HeaderBytes + 2) == 1)
                {
                    // Byte 6 must have its top two bits set to 10 (the MPEG-2 PES header form),
                    // and bit 7 of byte 7 is the PTS flag; bit 6 is the DTS flag, honoured only
                    // together with a PTS.
                    this.HasPts = ((*(this.HeaderBytes + 6) & 0xC0) == 0x80) && ((*(this.HeaderBytes + 7) & 0x80) != 0);
                    this.HasDts = this.HasPts && ((*(this.HeaderBytes + 7) & 0x40) != 0);

                    // With no timestamps, HeaderOffset is cleared so ProcessPesPacket writes the
                    // packets unpatched. With timestamps, the buffer is released once 14 bytes (9
                    // fixed plus 5 of PTS) or 19 bytes (plus 5 of DTS) are held; otherwise
                    // collection continues.
                    if (!this.HasPts && !this.HasDts)
                    {
                        this.HeaderOffset = 0;
                        return true;
                    }
                    else if ((this.HasDts && this.HeaderOffset > 18) || (!this.HasDts && this.HasPts && this.HeaderOffset > 13))
                    {
                        return true;
                    }
                }

                // A full buffer is released with HeaderOffset cleared, so the packets go out
                // without timestamp patching instead of overrunning the ten slots.
                if (this.NumPackets == this.PayloadStarts.Length)
                {
                    this.HeaderOffset = 0;
                    return true;
                }

                return false;
            }

            /// <summary>
            /// Only the counters are cleared; the unmanaged buffers are kept and reused.
            /// </summary>
            internal void Reset()
            {
                this.NumPackets = 0;
                this.HeaderOffset = 0;
            }
        }

        /// <summary>
        /// Identifiers written into the generated tables; Service becomes the output program number
        /// in the PAT.
        /// </summary>
        private static class DemuxedId
        {
            public const int Network = 1;
            public const int Transport = 2;
            public const int Service = 3;
        }

        /// <summary>
        /// Fixed output PIDs. Each stream category counts upward from its base, so a second audio
        /// stream gets 0x121.
        /// </summary>
        private static class DemuxedPid
        {
            public const int Pmt = 0x42;

            public const int Video = 0x100;
            public const int Audio = 0x120;
            public const int AC3 = 0x140;
            public const int Teletext = 0x160;
            public const int Subtitles = 0x180;

            /// <summary>
            /// Given to whichever elementary stream carries the program's PCR and to rewritten PCR
            /// PID packets; the generated PMT names it as the PCR PID.
            /// </summary>
            public const int Pcr = 0x1FF;

            /// <summary>
            /// Used only by the channel-switch marker PMT and its PCR PID field, apart from the
            /// real program's PIDs.
            /// </summary>
            public const int ChannelSwitchPmt = 0x1EAD;
            public const int ChannelSwitchPcr = 0x1EAE;
        }

        #endregion

        #region ctor

        /// <summary>
        /// Two scratch packets in unmanaged memory: one for renamed or PCR-patched copies, one for
        /// the PCR packet held back until recording starts; Dispose frees them.
        /// </summary>
        public TsDemuxProcessorBase()
        {
            unsafe
            {
                _patchedPacket = (byte*)Marshal.AllocHGlobal(TsPacket.Length).ToPointer();
                _pendingPcrPacket = (byte*)Marshal.AllocHGlobal(TsPacket.Length).ToPointer();
            }
        }

        /// <summary>
        /// Attaching or detaching this processor drops any current program so the PIDs it added are
        /// removed from the filter.
        /// </summary>
        internal override void OnBeforeAdded()
        {
            this.ClearTsProgram();
        }

        internal override void OnAfterRemoved()
        {
            this.ClearTsProgram();
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Compared with each PMT's service id to choose the program to extract.
        /// </summary>
        public int ServiceId { get; private set; }

        /// <summary>
        /// Reflects the scrambling bit of the most recent packet of a mapped stream or the PCR PID,
        /// not a running summary.
        /// </summary>
        public bool IsScrambled { get; protected set; }

        #endregion

        #region Public members

        /// <summary>
        /// Selects the service to extract; StopServiceDemuxing clears the current program, so the
        /// new one is only picked up by the next matching PMT. With skipDecoding, packets are
        /// passed through with renamed PIDs and no timestamp patching.
        /// </summary>
        public void SetServiceToDemux(ServiceType serviceType, int serviceId, bool skipDecoding,
                                      bool writeNewServiceMarker = false, bool allowScrambled = false)
        {
            StopServiceDemuxing();
            _skipDecoding = skipDecoding;
            // Scrambled input is tolerated whenever decoding is skipped, because pass-through does
            // not need readable PES headers.
            _allowScrambled = (allowScrambled == true ? true : skipDecoding);
            // After this two-second grace period, a service still reported as scrambled switches
            // to skip-decoding mode in ProcessPacket.
            _allowScrambledTimeout = DateTime.UtcNow.AddSeconds(2);
            _timeCheckCounter = 0;
            _writeNewServiceMarker = writeNewServiceMarker;
            _ensureFileNow = false;
            _serviceType = serviceType;
            this.ServiceId = serviceId;
        }

        public void StopServiceDemuxing()
        {
            // After an active recording, the next packet bumps the PAT and PMT versions and
            // restarts the table cadence, and the processing-started notice can be sent again for
            // the new service.
            if (_recordingStarted)
            {
                _recordingStarted = false;
                _resetPat = true;
                this.ClearProcessingStartedSent();
            }
            // _lastPcrClock and its time are kept, so PatchPcrClock offsets the next service's PCR
            // to continue from them.
            this.ClearTsProgram();
            _pcrClockDetected = false;
            _pcrPacketIsPending = false;
        }

        /// <summary>
        /// Set by EnsureRecordingStarted when a timestamped video PES is seen; neither
        /// SetServiceToDemux nor StopServiceDemuxing resets it.
        /// </summary>
        public bool VideoFound { get; set; }

        public bool AudioFound { get; set; }

        #endregion

        #region Private fields

        /// <summary>
        /// Scratch buffer for generated PAT packets and PMT continuation packets.
        /// </summary>
        private readonly byte[] _packet = TsPacket.NewTsPacket();
        /// <summary>
        /// Holds a PMT section built together with its TS packet header at the front, so its first
        /// TsPacket.Length bytes can be written directly as a packet.
        /// </summary>
        private readonly byte[] _pmtSection = new byte[4300];
        private unsafe byte* _patchedPacket = null;
        private unsafe byte* _pendingPcrPacket = null;
        private bool _pcrPacketIsPending = false;
        /// <summary>
        /// Source PIDs written unchanged; filled with the CA PIDs of the program's streams when
        /// decoding is skipped.
        /// </summary>
        private HashSet<int> _includePids = new HashSet<int>();
        /// <summary>
        /// Keyed by source elementary PID; each value owns unmanaged buffers.
        /// </summary>
        private Dictionary<int, ElementaryStream> _elementaryStreams = new Dictionary<int, ElementaryStream>();
        private ServiceType _serviceType;
        private TsProgram _tsProgram = null;
        /// <summary>
        /// True when no mapped elementary stream carries the PCR, so PCR packets arrive on their
        /// own PID and one may be held back before recording starts.
        /// </summary>
        private bool _usingSeparatePcr = false;
        /// <summary>
        /// Consumed on the next packet to bump table versions and restart the PAT/PMT cadence.
        /// </summary>
        private bool _resetPat = false;
        private bool _recordingStarted = false;
        /// <summary>
        /// Set by CreateOutputFile and acted on at the next processed packet.
        /// </summary>
        private bool _ensureFileNow = false;
        private bool _skipDecoding = false;
        private bool _allowScrambled = false;
        private bool _writeNewServiceMarker = false;
        /// <summary>
        /// Deadline after which still-scrambled input makes ProcessPacket switch to skip decoding.
        /// </summary>
        private DateTime _allowScrambledTimeout;
        private int _timeCheckCounter = 0;
        private int _packetsWritten = 0;

        #endregion

        #region PCR clock handling

        /// <summary>
        /// False until the first PCR of the current service is seen; PES timestamps are only
        /// rebased after that.
        /// </summary>
        private bool _pcrClockDetected = false;
        private long _lastPcrClock;
        private DateTime _lastPcrClockTime;
        private int _badPcrClockCounter = 0;
        /// <summary>
        /// Raw PCR of the service's first sample; subtracting it makes the output timeline start at
        /// _pcrClockOffset.
        /// </summary>
        private long _firstPcrClock;
        /// <summary>
        /// Where the output timeline resumes after a service change: the previous output clock plus
        /// the wall-clock time elapsed, in 90 kHz ticks.
        /// </summary>
        private long _pcrClockOffset;

        #endregion

        #region PAT/PMT

        /// <summary>
        /// Versions grow on every table reset and are written masked to 5 bits, so 32 increments
        /// wrap back to 0.
        /// </summary>
        private int _patVersion = 0;
        private int _patContinuityCounter = 0;
        private int _pmtVersion = 0;
        private int _pmtContinuityCounter = 0;

        #endregion

        #region Abstract methods

        /// <summary>
        /// EnsureOutputFile is called before each packet WritePacket writes, WriteBytes receives
        /// whole packets, and Flush follows each PAT/PMT pair.
        /// </summary>
        protected abstract void EnsureOutputFile();
        protected abstract void Flush();
        protected abstract unsafe void WriteBytes(byte* buffer, int length);

        #endregion

        #region TsProcessor overrides

        /// <summary>
        /// Routes one input packet; it does nothing until a program has been taken from a PMT.
        /// </summary>
        internal override unsafe void ProcessPacket(byte* packet)
        {
            if (_tsProgram != null)
            {
                if (_ensureFileNow)
                {
                    this.EnsureOutputFile();
                    _ensureFileNow = false;
                }

                // Restarting the count at zero makes the next written packet be preceded by a PAT
                // and PMT carrying the new versions.
                if (_resetPat)
                {
                    _packetsWritten = 0;
                    _patVersion++;
                    _pmtVersion++;
                    _resetPat = false;
                }

                // The first 100 packets skip the clock read; after that each packet compares
                // against the deadline, and once it has passed while the stream is scrambled the
                // demuxer falls back to pass-through.
                if (!_skipDecoding && _allowScrambled && ++_timeCheckCounter > 100)
                {
                    if (DateTime.UtcNow > _allowScrambledTimeout && this.IsScrambled)
                    {
                        _skipDecoding = true;
                    }
                }

                bool demuxed = false;
                int pid = TsPacket.GetPid(packet);
                ElementaryStream stream;
                if (_elementaryStreams.TryGetValue(pid, out stream))
                {
                    this.IsScrambled = TsPacket.IsScrambled(packet);

                    // A start flag without payload cannot begin a PES, so it is not treated as
                    // one.
                    bool payloadUnitStart = TsPacket.GetPayloadUnitStart(packet) && TsPacket.GetHasPayload(packet);
                    // Packets go through PES buffering only when decoding and either a PES starts
                    // here or one is already buffered; continuation packets before the first start
                    // take the direct path below.
                    if (!_skipDecoding && (payloadUnitStart || stream.NumPackets > 0))
                    {
                        if (stream.ProcessPacket(packet, payloadUnitStart))
                        {
                            this.ProcessPesPacket(stream);
                        }
                    }
                    else
                    {
                        // The PCR-carrying stream between PES starts is still re-stamped through
                        // ProcessPcrPacket.
                        if (pid == _tsProgram.PcrPid)
                        {
                            this.ProcessPcrPacket(packet);
                        }
                        else
                        {
                            // Pass-through has no timestamps to wait for, so recording starts with
                            // the first stream packet.
                            if (_skipDecoding)
                            {
                                _recordingStarted = true;
                                this.EnsureProcessingStartedSent();
                            }
                            // The input is copied before renaming so its buffer keeps the original
                            // PID; WritePacket drops the copy if recording has not started.
                            Win32Invoke.CopyMemory(_patchedPacket, packet, TsPacket.Length);
                            TsPacket.SetPid(_patchedPacket, stream.DemuxedPid);
                            this.WritePacket(_patchedPacket);
                        }
                    }
                    demuxed = true;
                }
                if (!demuxed)
                {
                    // A separate PCR PID has no entry in _elementaryStreams, so it is handled
                    // here.
                    if (pid == _tsProgram.PcrPid)
                    {
                        this.IsScrambled = TsPacket.IsScrambled(packet);
                        this.ProcessPcrPacket(packet);
                    }
                    else if (_includePids.Contains(pid))
                    {
                        // CA packets are written with their original PID.
                        WritePacket(packet);
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Only sets a flag; EnsureOutputFile runs at the next processed packet.
        /// </summary>
        public void CreateOutputFile()
        {
            _ensureFileNow = true;
        }

        protected bool ServiceFound
        {
            get { return (_tsProgram != null); }
        }

        /// <summary>
        /// Only the first PMT for the selected service is accepted here; later versions arrive
        /// through OnPmtChanged.
        /// </summary>
        public override void OnPmtReceived(TsProgram tsProgram)
        {
            if (_tsProgram == null && tsProgram.ServiceId == this.ServiceId)
            {
                _tsProgram = tsProgram;
                this.InitializeElementaryStreams();
                this.AddPidsToFilter(this.GetPidsForCurrentService());
            }
        }

        public override void OnPmtChanged(TsProgram tsProgram)
        {
            if (_tsProgram != null && _tsProgram.ServiceId == tsProgram.ServiceId)
            {
                List<int> oldPids = this.GetPidsForCurrentService();
                _tsProgram = tsProgram;
                this.InitializeElementaryStreams();
                List<int> newPids = this.GetPidsForCurrentService();
                // Only the difference is applied to the filter, so PIDs kept across the change
                // stay filtered. The stream map is rebuilt, so any partly buffered PES is dropped.
                this.AddPidsToFilter(newPids.Except(oldPids));
                this.RemovePidsFromFilter(oldPids.Except(newPids));
                _resetPat = true;
            }
        }

        /// <summary>
        /// The filter PIDs are gathered before _tsProgram and the stream map are cleared, because
        /// GetPidsForCurrentService reads both.
        /// </summary>
        private void ClearTsProgram()
        {
            if (_tsProgram != null)
            {
                this.RemovePidsFromFilter(this.GetPidsForCurrentService());
                _tsProgram = null;
                _usingSeparatePcr = false;
                this.ClearElementaryStreams();
            }
        }

        /// <summary>
        /// Source PIDs of mapped streams plus the PCR PID, which is added once even when a mapped
        /// stream also carries it.
        /// </summary>
        private List<int> GetPidsForCurrentService()
        {
            List<int> pids = new List<int>();
            foreach (ElementaryStream stream in _elementaryStreams.Values)
            {
                pids.Add(stream.Stream.ElementaryPid);
            }
            if (!pids.Contains(_tsProgram.PcrPid))
            {
                pids.Add(_tsProgram.PcrPid);
            }
            return pids;
        }

        /// <summary>
        /// All output except the table packets goes through here, and packets are silently dropped
        /// before recording starts.
        /// </summary>
        private unsafe void WritePacket(byte* packet)
        {
            if (_recordingStarted)
            {
                this.EnsureOutputFile();
                // The channel-switch marker is written once, ahead of the first packet after
                // SetServiceToDemux asked for it.
                if (_writeNewServiceMarker == true)
                {
                    this.WriteChannelSwitchFakePmtSection();
                    _writeNewServiceMarker = false;
                }
                // && binds tighter than ||, so tables go out every 128 packets while fewer than
                // 385024 have been written and every 1024 after that; packet 0 always gets them,
                // including right after a reset.
                if (_packetsWritten < 385024 && (_packetsWritten % 128) == 0 || (_packetsWritten % 1024) == 0)
                {
                    this.WritePatSection();
                    this.WritePmtSection();

                    this.Flush();
                }

                // A PCR packet held back before recording started goes out ahead of the first data
                // packet, so the output begins with a clock reference.
                if (_pcrPacketIsPending)
                {
                    this.WriteBytes(_pendingPcrPacket, TsPacket.Length);
                    _pcrPacketIsPending = false;
                }

                this.WriteBytes(packet, TsPacket.Length);

                _packetsWritten++;
            }
        }

        #region PES packets

        /// <summary>
        /// Patches the buffered PES header timestamps when possible, writes the buffered packets if
        /// recording is on, and empties the buffer in every case.
        /// </summary>
        private unsafe void ProcessPesPacket(ElementaryStream elementaryStream)
        {
            // Patching needs a header with a PTS and a known PCR base; without them the packets go
            // out as received apart from the PID change.
            if (elementaryStream.HeaderOffset > 0 && elementaryStream.HasPts && _pcrClockDetected == true)
            {
                // For a TV service, a video PES with a PTS is what starts recording, so the output
                // opens on a timestamped PES.
                this.EnsureRecordingStarted(elementaryStream);

                // The PTS sits after the 9-byte fixed PES header and the DTS 5 bytes later; both
                // are shifted by the same base as the PCR.
                long pts = GetPatchedClock(GetPesClock(elementaryStream.HeaderBytes + (7 + 2)));
                SetPesClock(elementaryStream.HeaderBytes + (7 + 2), pts);

                long dts = -1;
                if (elementaryStream.HasDts)
                {
                    dts = GetPatchedClock(GetPesClock(elementaryStream.HeaderBytes + (7 + 2 + 5)));
                    SetPesClock(elementaryStream.HeaderBytes + (7 + 2 + 5), dts);
                }

                // Scatters the patched header back over the buffered packets in order: with
                // payload starts 178 and 4 and 19 header bytes, packet 0 gets 10 bytes and packet
                // 1 the other 9.
                int copyOffset = 0;
                for (int i = 0; i < elementaryStream.NumPackets; i++)
                {
                    int payloadStart = elementaryStream.PayloadStarts[i];
                    int headerBytesToCopy = Math.Min(TsPacket.Length - payloadStart, (elementaryStream.HeaderOffset - copyOffset));
                    if (headerBytesToCopy > 0)
                    {
                        Win32Invoke.CopyMemory(elementaryStream.Bytes + (i * TsPacket.Length) + payloadStart,
                                               elementaryStream.HeaderBytes + copyOffset,
                                               headerBytesToCopy);
                        copyOffset += headerBytesToCopy;
                    }
                }
            }

            if (_recordingStarted)
            {
                byte* currentPacket = elementaryStream.Bytes;
                for (int i = 0; i < elementaryStream.NumPackets; i++)
                {
                    WritePacket(currentPacket);
                    currentPacket += TsPacket.Length;
                }
            }

            // Reset even when nothing was written, so packets buffered before recording are
            // discarded.
            elementaryStream.Reset();
        }

        /// <summary>
        /// Video starts recording for any service; audio or AC-3 sets AudioFound but starts
        /// recording only for a radio service. The processing-started notice is sent once recording
        /// begins.
        /// </summary>
        private void EnsureRecordingStarted(ElementaryStream elementaryStream)
        {
            if (!_recordingStarted)
            {
                if (elementaryStream.Stream.IsVideo)
                {
                    this.VideoFound = true;
                    _recordingStarted = true;
                }
                else if (elementaryStream.Stream.IsAudio || elementaryStream.Stream.IsAC3)
                {
                    this.AudioFound = true;
                    _recordingStarted = (_serviceType == ServiceType.Radio);
                }
                if (_recordingStarted)
                {
                    this.EnsureProcessingStartedSent();
                }
            }
        }

        /// <summary>
        /// Reads a 33-bit PES timestamp from 5 bytes: 3 bits from the first byte, then two 15-bit
        /// groups, each a full byte plus a byte whose lowest bit is a marker that is skipped.
        /// </summary>
        private static unsafe long GetPesClock(byte* packet)
        {
            return ((long)((*packet >> 1) & 7) << 30)
                   | ((long)(*(packet + 1)) << 22)
                   | ((long)(*(packet + 2) & 0xFE) << 14)
                   | ((long)(*(packet + 3)) << 7)
                   | ((long)(*(packet + 4)) >> 1);
        }

        /// <summary>
        /// Inverse of GetPesClock: writes the low 33 bits of clock back, preserving each marker bit
        /// and the upper four bits of the first byte, which hold the PTS/DTS prefix.
        /// </summary>
        private static unsafe void SetPesClock(byte* packet, long clock)
        {
            *(packet + 4) = (byte)(((clock & 0x007F) << 1) + (*(packet + 4) & 0x01));
            clock >>= 7;
            *(packet + 3) = (byte)(clock & 0x00FF);
            clock >>= 8;
            *(packet + 2) = (byte)(((clock & 0x007F) << 1) + (*(packet + 2) & 0x01));
            clock >>= 7;
            *(packet + 1) = (byte)(clock & 0x00FF);
            clock >>= 8;
            *packet = (byte)(((clock & 0x0007) << 1) + (*packet & 0xF1));
        }

        /// <summary>
        /// Compares with the last output PCR using a sign-aware 33-bit difference; more than 450000
        /// ticks, five seconds at 90 kHz, in either direction counts as bad.
        /// </summary>
        private bool IsBadPesClock(long clock)
        {
            long diffPcr = Math.Abs(this.GetPcrDiff(clock, _lastPcrClock));
            if (diffPcr > 450000)
            {
                Logger.Verbose("Bad PTS/DTS clock detected 0x{0:X} (last PCR: 0x{1:X})", clock, _lastPcrClock);
                return true;
            }
            return false;
        }

        #endregion

        #region Initialize/reset

        /// <summary>
        /// Rebuilds the stream map from _tsProgram; types other than the five listed get no output
        /// PID and are left out of the output and the generated PMT, and a repeated source PID
        /// keeps its first entry. Example: video, audio and AC-3 with the PCR on the video PID map
        /// to 0x1FF, 0x120 and 0x140.
        /// </summary>
        private void InitializeElementaryStreams()
        {
            const int baseVideoPid = DemuxedPid.Video;
            const int baseAudioPid = DemuxedPid.Audio;
            const int baseAC3Pid = DemuxedPid.AC3;
            const int baseSubtitlePid = DemuxedPid.Subtitles;
            const int baseTeletextPid = DemuxedPid.Teletext;

            this.ClearElementaryStreams();

            int videoPid = baseVideoPid;
            int audioPid = baseAudioPid;
            int AC3Pid = baseAC3Pid;
            int subtitlePid = baseSubtitlePid;
            int teletextPid = baseTeletextPid;

            // Assumed separate until a stream is found on the PCR PID.
            _usingSeparatePcr = true;
            foreach (TsProgramStream stream in _tsProgram.Streams)
            {
                // In skip-decoding mode the CA PIDs listed by the streams are passed through
                // unchanged.
                if (_skipDecoding && stream.CaDescriptors.Count > 0)
                {
                    stream.CaDescriptors.ForEach(d => _includePids.Add(d.CaPid));
                }

                int pid = 0;
                // The PCR carrier takes the fixed PCR PID whatever its type, and uses up no number
                // from its category.
                if (stream.ElementaryPid == _tsProgram.PcrPid)
                {
                    pid = DemuxedPid.Pcr;
                    _usingSeparatePcr = false;
                }
                else if (stream.IsVideo)
                {
                    pid = videoPid++;
                }
                else if (stream.IsAudio)
                {
                    pid = audioPid++;
                }
                else if (stream.IsAC3)
                {
                    pid = AC3Pid++;
                }
                else if (stream.IsSubtitling)
                {
                    pid = subtitlePid++;
                }
                else if (stream.IsTeletext)
                {
                    pid = teletextPid++;
                }
                if (pid > 0 && !_elementaryStreams.ContainsKey(stream.ElementaryPid))
                {
                    _elementaryStreams.Add(stream.ElementaryPid, new ElementaryStream(this, stream, pid));
                }
            }
        }

        /// <summary>
        /// Frees the unmanaged buffers of every ElementaryStream before dropping them; entries
        /// should only leave the dictionary through here so their buffers are released.
        /// </summary>
        private unsafe void ClearElementaryStreams()
        {
            foreach (ElementaryStream stream in _elementaryStreams.Values)
            {
                Marshal.FreeHGlobal(new IntPtr(stream.Bytes));
                Marshal.FreeHGlobal(new IntPtr(stream.HeaderBytes));
            }
            _elementaryStreams.Clear();
        }

        #endregion

        #region PCR processing

        /// <summary>
        /// Re-stamps a PCR PID packet in the shared scratch buffer under the fixed PCR PID, then
        /// writes it or holds it for later.
        /// </summary>
        private unsafe void ProcessPcrPacket(byte* packet)
        {
            Win32Invoke.CopyMemory(_patchedPacket, packet, TsPacket.Length);
            TsPacket.SetPid(_patchedPacket, DemuxedPid.Pcr);

            bool clockPatched = this.PatchPcrClock(_patchedPacket);

            // Before recording starts, only the latest PCR packet is kept, and only when it
            // carried a clock and the PCR has its own PID; an earlier pending one is overwritten.
            if (_recordingStarted)
            {
                this.WritePacket(_patchedPacket);
            }
            else if (clockPatched && _usingSeparatePcr)
            {
                Win32Invoke.CopyMemory(_pendingPcrPacket, _patchedPacket, TsPacket.Length);
                _pcrPacketIsPending = true;
            }
        }

        /// <summary>
        /// Rewrites the 33-bit PCR base in bytes 6 to 10 onto the output timeline and returns
        /// whether the packet carried a PCR; in skip-decoding mode it returns true and leaves the
        /// packet as is. The low 7 bits of byte 10, holding reserved bits and the extension's top
        /// bit, are kept when the new base is written back.
        /// </summary>
        private unsafe bool PatchPcrClock(byte* packet)
        {
            if (_skipDecoding)
            {
                return true;
            }
            // Requires an adaptation field at least 7 bytes long with its PCR flag (0x10) set.
            if (TsPacket.GetHasAdaptationFields(packet)
                && *(packet + 4) > 6
                && (*(packet + 5) & 0x10) != 0)
            {
                // Only the 33-bit base is read; the 9-bit extension in bytes 10 and 11 stays as
                // received.
                long clock = (long)(*(packet + 6)) << 25
                           | (long)(*(packet + 7)) << 17
                           | (long)(*(packet + 8)) << 9
                           | (long)(*(packet + 9)) << 1
                           | (long)(*(packet + 10) >> 7);

                if (!_pcrClockDetected)
                {
                    // When a previous service left a clock, the new timeline resumes where that
                    // clock would be by now; for the first service ever, the offset stays 0 so
                    // output starts at 0.
                    if (_lastPcrClock > 0)
                    {
                        _pcrClockOffset = (_lastPcrClock
                                           + (long)((DateTime.UtcNow - _lastPcrClockTime).TotalMilliseconds * 90))
                                          & 0x1FFFFFFFFL;
                    }
                    _firstPcrClock = clock;
                    _pcrClockDetected = true;
                    _badPcrClockCounter = 0;
                }

                long originalClock = clock;

                // Make sure PCR clock starts at zero.
                clock = this.GetPatchedClock(clock);

                // Masked to 33 bits so small backward steps wrap to values near 0x1FFFFFFFF and
                // are accepted: last 1000 and new 900 give 0x1FFFFFF9C, while new 501000 gives
                // 500000 and counts as a jump.
                long diff = (clock - _lastPcrClock) & 0x1FFFFFFFFL;
                if (diff > 450000 && diff <= (0x1FFFFFFFFL - 450000))
                // 5 second tolerance, in case of (data) loss (only forward)
                {
                    long badClock = clock;
                    long lastClock = _lastPcrClock;
                    DateTime now = DateTime.UtcNow;
                    // A jump is replaced by the last clock extrapolated with wall time, keeping
                    // the output continuous.
                    clock = (_lastPcrClock
                             + (long)((now - _lastPcrClockTime).TotalMilliseconds * 90))
                            & 0x1FFFFFFFFL;
                    _lastPcrClock = clock;
                    _lastPcrClockTime = now;
                    _badPcrClockCounter++;
                    // After three consecutive jumps, _firstPcrClock is rebased from the gap
                    // between this raw clock and the substituted one; any accepted clock resets
                    // the count.
                    if (_badPcrClockCounter >= 3)
                    {
                        // Reset, it seems items on the timeline were skipped..
                        _firstPcrClock = (originalClock - clock) & 0x1FFFFFFFFL;
                        _badPcrClockCounter = 0;
                        Logger.Verbose("Resynced PCR clock to {0} (from {1}) [0x{2:X}]", clock / 90000.0, badClock / 90000.0, originalClock);
                    }
                    else
                    {
                        Logger.Verbose("Fixed bad PCR clock {0} to {1} (last PCR: {2}) [0x{3:X}]", badClock / 90000.0, clock / 90000.0, lastClock / 90000.0, originalClock);
                    }
                }
                else
                {
                    _lastPcrClock = clock;
                    _lastPcrClockTime = DateTime.UtcNow;
                    _badPcrClockCounter = 0;
                }

                *(packet + 6) = (byte)((clock >> 25) & 0xFF);
                *(packet + 7) = (byte)((clock >> 17) & 0xFF);
                *(packet + 8) = (byte)((clock >> 9) & 0xFF);
                *(packet + 9) = (byte)((clock >> 1) & 0xFF);
                *(packet + 10) = (byte)(((clock & 0x01) << 7) + (*(packet + 10) & 0x7F));

                return true;
            }
            return false;
        }

        /// <summary>
        /// Maps a raw 33-bit clock onto the output timeline, with the mask absorbing input wrap:
        /// first 0x1FFFFFF00 and a wrapped clock 0x10 give 0x110 when the offset is zero.
        /// </summary>
        private long GetPatchedClock(long clock)
        {
            clock -= _firstPcrClock;
            clock += _pcrClockOffset;
            return clock & 0x1FFFFFFFFL;
        }

        /// <summary>
        /// Treats bit 32 as a sign bit and sign-extends it, so 0x1FFFFFFFF becomes -1.
        /// </summary>
        private long SignedPcr(long pcr)
        {
            if ((pcr & 0x100000000L) != 0)  // Negative
            {
                return pcr | unchecked((long)0xFFFFFFFF00000000L);
            }
            else
            {
                return pcr;
            }
        }

        /// <summary>
        /// Signed difference of two 33-bit clocks, so values on either side of the wrap differ by a
        /// small amount: 0x1 and 0x1FFFFFFFF give 2.
        /// </summary>
        private long GetPcrDiff(long pcr1, long pcr2)
        {
            return (this.SignedPcr(pcr1) - this.SignedPcr(pcr2));
        }

        #endregion

        #region PAT

        /// <summary>
        /// Returns the current 4-bit counter and advances it, wrapping 15 to 0, so each PAT packet
        /// carries the next value.
        /// </summary>
        private int GetNextPatContinuityCounter()
        {
            int crtn = _patContinuityCounter;
            _patContinuityCounter = ((_patContinuityCounter + 1) & 0xF);
            return crtn;
        }

        /// <summary>
        /// Builds and writes a one-program PAT pointing program DemuxedId.Service at PID 0x42. It
        /// goes straight to WriteBytes, so it is not counted in _packetsWritten.
        /// </summary>
        private unsafe void WritePatSection()
        {
            // Section length counts the bytes after the length field: 5 of fixed fields, 4 for the
            // single program entry and 4 of CRC, 13 in all with a 4-byte header.
            int sectionLength = TsPacket.HeaderLength + 9;  // PAT fixed length, 1 PMT

            fixed (byte* pPacket = &_packet[0])
            {
                TsPacket.Reset(pPacket);
                TsPacket.SetHasPayload(pPacket, true);
                TsPacket.SetPayloadUnitStart(pPacket, true);
                TsPacket.SetContinuityCounter(pPacket, this.GetNextPatContinuityCounter());
                TsPacket.SetHasAdaptationFields(pPacket, false);
                TsPacket.SetPid(pPacket, 0);

                *(pPacket + 4) = 0x00;                                          // Pointer
                *(pPacket + 5) = 0x00;                                          // start PAT
                *(pPacket + 6) = (byte)(0xB0 + ((sectionLength >> 8) & 0x0F));
                *(pPacket + 7) = (byte)(sectionLength & 0xFF);
                *(pPacket + 8) = 0x00;                                          // Transport Stream ID = 2

                *(pPacket + (8 + 1 + 0)) = 0x02;
                *(pPacket + (8 + 1 + 1)) = (byte)(((_patVersion & 0x1F) << 1) | 0x01);    // Version and CurrentNextIndicator (1)
                *(pPacket + (8 + 1 + 2)) = 0x00;                                // Section number = 0
                *(pPacket + (8 + 1 + 3)) = 0x00;                                // Last section number = 0

                *(pPacket + (8 + 1 + 4)) = 0x00;                                // Program number
                *(pPacket + (8 + 1 + 5)) = (byte)DemuxedId.Service;
                *(pPacket + (8 + 1 + 6)) = (byte)(0xE0 + ((DemuxedPid.Pmt >> 8) & 0x1F));
                *(pPacket + (8 + 1 + 7)) = (byte)(DemuxedPid.Pmt & 0xFF);

                // The CRC covers the 12 section bytes from the table id after the pointer field
                // through the PMT PID.
                uint crc32 = DvbCrc32.ComputeHash(_packet, TsPacket.HeaderLength + 1, 12);
                *(pPacket + (8 + 1 + 8)) = (byte)(crc32 >> 24 & 0xFF);          // CRC32
                *(pPacket + (8 + 1 + 9)) = (byte)(crc32 >> 16 & 0xFF);
                *(pPacket + (8 + 1 + 10)) = (byte)(crc32 >> 8 & 0xFF);
                *(pPacket + (8 + 1 + 11)) = (byte)(crc32 & 0xFF);

                this.WriteBytes(pPacket, TsPacket.Length);
            }
        }

        #endregion

        #region PMT

        private int GetNextPmtContinuityCounter()
        {
            int crtn = _pmtContinuityCounter;
            _pmtContinuityCounter = ((_pmtContinuityCounter + 1) & 0xF);
            return crtn;
        }

        private unsafe void WritePmtSection()
        {
            _pmtSection[0] = TsPacket.SyncByte;
            // Header byte 1 carries the payload-unit-start flag (0x40) and the PID's top bits;
            // byte 3 marks payload only (0x10) plus the counter.
            _pmtSection[1] = (byte)((DemuxedPid.Pmt >> 8) & 0x1F) | 0x40;
            _pmtSection[2] = (byte)(DemuxedPid.Pmt & 0xFF);
            _pmtSection[3] = (byte)(0x10 | this.GetNextPmtContinuityCounter());
            _pmtSection[4] = 0x00;      // Pointer
            _pmtSection[5] = 0x02;      // 590.xml says 02
            _pmtSection[8] = 0x00;
            _pmtSection[9] = 0x03;      // 590.xml says 03
            _pmtSection[10] = (byte)(((_pmtVersion & 0x1F) << 1) + 0xC1); // Version and Current/Next
            _pmtSection[11] = 0x00;
            _pmtSection[12] = 0x00;
            // PCR PID field: reserved bits plus 0x1FF, the fixed PCR output PID; bytes 15 and 16
            // give a zero program-info length.
            _pmtSection[13] = 0xE1;
            _pmtSection[14] = 0xFF;
            _pmtSection[15] = 0xF0;
            _pmtSection[16] = 0x00;

            int bufferPos = 17;      // 13 + 4

            // Each entry holds the stream type, the output PID, a 12-bit descriptor length and the
            // stream's original descriptor bytes as received.
            foreach (ElementaryStream stream in _elementaryStreams.Values)
            {
                _pmtSection[bufferPos++] = (byte)stream.Stream.StreamType;
                _pmtSection[bufferPos++] = (byte)(0xE0 + ((stream.DemuxedPid >> 8) & 0x1F));
                _pmtSection[bufferPos++] = (byte)(stream.DemuxedPid & 0xFF);
                int dataLength = (stream.Stream.RawStreamData != null ? stream.Stream.RawStreamData.Length : 0);
                _pmtSection[bufferPos++] = (byte)(0xF0 + ((dataLength >> 8) & 0xF));
                _pmtSection[bufferPos++] = (byte)(dataLength & 0xFF);

                if (dataLength > 0)
                {
                    Array.Copy(stream.Stream.RawStreamData, 0, _pmtSection, bufferPos, dataLength);
                    bufferPos += dataLength;
                }
            }

            // section_length counts from after the length bytes through the CRC: bufferPos
            // includes 8 bytes up to that point, and the 4 CRC bytes are added, giving bufferPos -
            // 4.
            int sectionLength = bufferPos - 4;
            _pmtSection[6] = (byte)(0xB0 + ((sectionLength >> 8) & 0x0F));
            _pmtSection[7] = (byte)(sectionLength & 0xFF);

            // The CRC runs from the table id at index 5 to the end of the last stream entry and is
            // appended big-endian.
            uint crc32 = DvbCrc32.ComputeHash(_pmtSection, TsPacket.HeaderLength + 1, bufferPos - (TsPacket.HeaderLength + 1));
            _pmtSection[bufferPos++] = (byte)(crc32 >> 24 & 0xFF);
            _pmtSection[bufferPos++] = (byte)(crc32 >> 16 & 0xFF);
            _pmtSection[bufferPos++] = (byte)(crc32 >> 8 & 0xFF);
            _pmtSection[bufferPos++] = (byte)(crc32 & 0xFF);

            // The first TsPacket.Length bytes of the section buffer are written as the first
            // packet; the rest is split into continuation packets of up to Length - HeaderLength
            // payload bytes, each padded with 0xFF. A section ending at 250 bytes with 188-byte
            // packets needs one continuation packet carrying 62 bytes.
            fixed (byte* pSection = &_pmtSection[0])
            {
                fixed (byte* pPacket = &_packet[0])
                {
                    int numSingleBytes = bufferPos;
                    PadPacketWithFF(pSection, numSingleBytes);
                    this.WriteBytes(pSection, TsPacket.Length);

                    bufferPos = TsPacket.Length;

                    while (numSingleBytes - bufferPos > 0)
                    {
                        TsPacket.Reset(pPacket);
                        TsPacket.SetHasPayload(pPacket, true);
                        TsPacket.SetPayloadUnitStart(pPacket, false);
                        // Each continuation packet takes the next counter, so the PMT PID sequence
                        // stays continuous.
                        TsPacket.SetContinuityCounter(pPacket, this.GetNextPmtContinuityCounter());
                        TsPacket.SetHasAdaptationFields(pPacket, false);
                        TsPacket.SetPid(pPacket, DemuxedPid.Pmt);

                        int numBytesToCopy = Math.Min(numSingleBytes - bufferPos, TsPacket.Length - TsPacket.HeaderLength);
                        Array.Copy(_pmtSection, bufferPos, _packet, TsPacket.HeaderLength, numBytesToCopy);

                        PadPacketWithFF(pPacket, numBytesToCopy + TsPacket.HeaderLength);
                        this.WriteBytes(pPacket, TsPacket.Length);

                        bufferPos += numBytesToCopy;
                    }
                }
            }
        }

        /// <summary>
        /// Fills from offset to the end of the packet with 0xFF; an offset at or past the end
        /// changes nothing.
        /// </summary>
        private static unsafe void PadPacketWithFF(byte* packet, int offset)
        {
            packet += offset;
            while (offset++ < TsPacket.Length)
            {
                *packet++ = 0xFF;
            }
        }

        #endregion

        #region Channel Switch Markers

        /// <summary>
        /// Writes a marker PMT on its own PID with no streams, version 0 and its own PCR PID,
        /// placed in the output by WritePacket after a service change that requested it. It shares
        /// _pmtSection and _packet with WritePmtSection.
        /// </summary>
        private unsafe void WriteChannelSwitchFakePmtSection()
        {
            _pmtSection[0] = TsPacket.SyncByte;
            _pmtSection[1] = 0x40 + ((DemuxedPid.ChannelSwitchPmt >> 8) & 0x1F);
            _pmtSection[2] = (DemuxedPid.ChannelSwitchPmt & 0xFF);
            _pmtSection[3] = 0x10;
            _pmtSection[4] = 0x00;      // Pointer
            _pmtSection[5] = 0x02;      // 590.xml says 02
            _pmtSection[8] = 0x00;
            _pmtSection[9] = 0x03;      // 590.xml says 03
            _pmtSection[10] = 0xC1;     // Version and Current/Next
            _pmtSection[11] = 0x00;
            _pmtSection[12] = 0x00;
            _pmtSection[13] = 0xE0 + ((DemuxedPid.ChannelSwitchPcr >> 8) & 0x1F);
            _pmtSection[14] = (DemuxedPid.ChannelSwitchPcr & 0xFF);

            _pmtSection[15] = 0xF0;
            _pmtSection[16] = 0x00;

            int bufferPos = 17;      // 13 + 4

            int sectionLength = bufferPos - 4;
            _pmtSection[6] = (byte)(0xB0 + ((sectionLength >> 8) & 0x0F));
            _pmtSection[7] = (byte)(sectionLength & 0xFF);

            uint crc32 = DvbCrc32.ComputeHash(_pmtSection, TsPacket.HeaderLength + 1, bufferPos - (TsPacket.HeaderLength + 1));
            _pmtSection[bufferPos++] = (byte)(crc32 >> 24 & 0xFF);
            _pmtSection[bufferPos++] = (byte)(crc32 >> 16 & 0xFF);
            _pmtSection[bufferPos++] = (byte)(crc32 >> 8 & 0xFF);
            _pmtSection[bufferPos++] = (byte)(crc32 & 0xFF);

            fixed (byte* pSection = &_pmtSection[0])
            {
                fixed (byte* pPacket = &_packet[0])
                {
                    // With no stream entries the section is 21 bytes, so it always fits in the
                    // first packet and the continuation loop is never entered.
                    int numSingleBytes = bufferPos;
                    PadPacketWithFF(pSection, numSingleBytes);
                    this.WriteBytes(pSection, TsPacket.Length);

                    bufferPos = TsPacket.Length;

                    while (numSingleBytes - bufferPos > 0)
                    {
                        TsPacket.Reset(pPacket);
                        TsPacket.SetHasPayload(pPacket, true);
                        TsPacket.SetPayloadUnitStart(pPacket, false);
                        TsPacket.SetContinuityCounter(pPacket, 0);
                        TsPacket.SetHasAdaptationFields(pPacket, false);
                        TsPacket.SetPid(pPacket, DemuxedPid.ChannelSwitchPmt);

                        int numBytesToCopy = Math.Min(numSingleBytes - bufferPos, TsPacket.Length - TsPacket.HeaderLength);
                        Array.Copy(_pmtSection, bufferPos, _packet, TsPacket.HeaderLength, numBytesToCopy);

                        PadPacketWithFF(pPacket, numBytesToCopy + TsPacket.HeaderLength);
                        this.WriteBytes(pPacket, TsPacket.Length);

                        bufferPos += numBytesToCopy;
                    }
                }
            }
        }

        #endregion

        #region IDisposable implementation

        /// <summary>
        /// Unmanaged buffers are freed only on an explicit dispose, and only once, as guarded by
        /// IsDisposed.
        /// </summary>
        protected override unsafe void Dispose(bool disposing)
        {
            if (!base.IsDisposed)
            {
                if (disposing)
                {
                    Marshal.FreeHGlobal(new IntPtr(_patchedPacket));
                    Marshal.FreeHGlobal(new IntPtr(_pendingPcrPacket));
                    this.ClearElementaryStreams();
                }
            }

            base.Dispose(disposing);
        }

        #endregion
    }
}
