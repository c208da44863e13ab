/*
 * Controls one tuner card: it tunes a BDA graph, passes the card's transport stream packets
 * through a background thread into a TS parser, and keeps track of the streams that run on the
 * card, which can be recordings, live timeshift streams, transponder dumps and EPG grabbing, as
 * well as transponder scans. Packets enter through OnPacketsReceived and are gathered into
 * unmanaged blocks by AsyncPacketsThread, which hands them to TsParser. The parser's PMT,
 * PID-filter and processing-started events set AutoResetEvents, and the start methods block on
 * those events. Every started stream is recorded in the active streams controller. When only the
 * EPG stream is left, or no stream at all, the graph goes idle and the Idle event is raised.
 * CardState moves between Idle, Running, Scanning, GrabbingEpg and Error.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using BelveNo.Common;
using BelveNo.Common.Logging;
using BelveNo.Common.Threading;
using BelveNo.Recorder.Card.Components;
using BelveNo.Recorder.Card.Properties;
using BelveNo.Recorder.Constants;
using BelveNo.Recorder.DataContracts;
using BelveNo.Recorder.Entities;
using BelveNo.Recorder.Graph;
using BelveNo.Recorder.Graph.Diagnostics;
using BelveNo.Recorder.Graph.TransportStream;
using BelveNo.Recorder.Graph.TransportStream.Processors;
using BelveNo.Recorder.InternalAgents;
using BelveNo.Recorder.InternalContracts;
using BelveNo.StreamingServer.ServiceAgents;

namespace BelveNo.Recorder.Card.Cards
{
    /// <summary>
    /// Base class for one card. It leaves four tuning decisions to subclasses through abstract
    /// methods, and it reads packets from the card through IStreamProcessorCallback. Nothing in
    /// this class assigns BdaGraph, yet nearly every tuning, streaming and scanning method calls
    /// it.
    /// </summary>
    internal abstract class CardBase : IStreamProcessorCallback, IDisposable
    {
        /// <summary>
        /// Scanning stops on its own once this much time has passed without activity. StartScanning
        /// and each completed InternalScanTransponder move _scanningAutoStopDateTime this far into
        /// the future, and CheckAutoStopScanning idles the graph once that moment is reached.
        /// </summary>
        private const double _autoStopScanningSeconds = 10.0; 

        // Note: if the format of the timeshift filename change, also update the RecorderHost!
        private const string _timeshiftFilePrefixFormat = "Card{0}-";
        /// <summary>
        /// The full timeshift file name is card, stream number, collision counter, then an
        /// extension that already starts with a dot. Card 2, stream 5, counter 0 and ".tsbuffer"
        /// give "Card2-5-0.ts.tsbuffer". CleanupOldTimeshiftFiles matches files by the prefix
        /// format above.
        /// </summary>
        private const string _timeshiftFileFormat = "Card{0}-{1}-{2}.ts{3}";

        // Note: if the format of the RTSP URL suffix change, also update the StreamingAgent!
        private const string _rtspUrlSuffixFormat = "stream-live-{0}-{1}";

        /// <summary>
        /// IsLiveStreamDead reports a stream as dead once its last keep-alive is older than this
        /// many seconds. KeepStreamAlive, a successful start and a retune all refresh that
        /// timestamp.
        /// </summary>
        internal const int KeepAliveIntervalSeconds = 30;

        /// <summary>
        /// Arguments for the Idle event. They tell listeners why the card went idle.
        /// </summary>
        public class IdleEventArgs : EventArgs
        {
            /// <summary>
            /// True only when the EPG processor reports that it is done. It is false when the graph
            /// was idled because the last stream stopped or scanning was stopped.
            /// </summary>
            public bool IdleAfterEpgProcessed { get; set; }
        }

        /// <summary>
        /// Raised by StopGraphGoIdle(true) and when EPG processing finishes. Internal idling, such
        /// as auto-stop, CloseAllStreams or restarting a scan, does not raise it.
        /// </summary>
        public event EventHandler<IdleEventArgs> Idle;

        /// <summary>
        /// Arguments for ActiveStreamUpdated. They carry the id of the stream whose PMT changed.
        /// </summary>
        public class ActiveStreamUpdatedEventArgs : EventArgs
        {
            public Guid CardStreamId { get; set; }
        }

        /// <summary>
        /// Raised from TsParser_PmtChanged. It fires only when a handler is attached and the
        /// controller matched the changed program to an active stream.
        /// </summary>
        public event EventHandler<ActiveStreamUpdatedEventArgs> ActiveStreamUpdated;

        /// <summary>
        /// Separates the card's packet callback from parsing. Incoming bytes are copied into
        /// fixed-size unmanaged blocks of bufferPacketsCount packets. Each full block is queued and
        /// parsed on this thread. Parsed blocks are kept in a free pool for reuse, up to
        /// bufferMaxFree blocks, and any further ones are released.
        /// </summary>
        internal class AsyncPacketsThread : WorkerThread
        {
            /// <summary>
            /// Full blocks waiting to be parsed. Only the caller of ProcessPackets adds to this
            /// queue, and only Run and Reset take from it.
            /// </summary>
            private ConcurrentQueue<IntPtr> _queuedBuffers = new ConcurrentQueue<IntPtr>();
            /// <summary>
            /// Parsed blocks kept for reuse, which avoids an AllocHGlobal for every block.
            /// GetNextQueuedBuffer keeps its size at or below _bufferMaxFree.
            /// </summary>
            private ConcurrentQueue<IntPtr> _freeBuffers = new ConcurrentQueue<IntPtr>();

            private TsParser _tsParser;
            /// <summary>
            /// Signalled each time a block is queued, so that Run wakes up to parse it. It is
            /// disposed in Run's finally block.
            /// </summary>
            private AutoResetEvent _buffersEvent;
            /// <summary>
            /// Upper limit for the free pool. Returned blocks beyond this count are freed at once.
            /// </summary>
            private int _bufferMaxFree;
            private int _bufferPacketsCount;

            /// <summary>
            /// The block currently being filled by ProcessPackets. The thread frees it when it
            /// ends.
            /// </summary>
            private IntPtr _packetsBuffer;
            /// <summary>
            /// Write position in the current block and the block size in bytes. The size is always
            /// bufferPacketsCount times TsPacket.Length.
            /// </summary>
            private int _bufferOffset, _bufferLength;

            /// <summary>
            /// Uses the C runtime memcpy through P/Invoke to copy raw packet bytes between
            /// unmanaged pointers without going through managed arrays.
            /// </summary>
            [DllImport("msvcrt.dll", EntryPoint = "memcpy", CallingConvention = CallingConvention.Cdecl)]
            private static extern unsafe void CopyMemory(byte* pDest, byte* pSrc, int length);

            /// <summary>
            /// Allocates the first block straight away, so ProcessPackets always has a block to
            /// write into. The thread itself runs only after Start is called.
            /// </summary>
            public AsyncPacketsThread(TsParser tsParser, int bufferPacketsCount, int bufferMaxFree)
                : base("TS Processor", ThreadPriority.Normal, ApartmentState.STA)
            {
                _tsParser = tsParser;
                _bufferMaxFree = bufferMaxFree;
                _bufferLength = bufferPacketsCount * TsPacket.Length;
                _buffersEvent = new AutoResetEvent(false);
                _packetsBuffer = Marshal.AllocHGlobal(_bufferLength);
                _bufferOffset = 0;
                _bufferPacketsCount = bufferPacketsCount;
            }

            /// <summary>
            /// Copies length bytes into the current block, and queues the block each time it fills.
            /// Example with a block of 4 packets, write position 3 packets and 3 incoming packets:
            /// the loop copies 1 packet, queues the full block, switches to a new one and resets
            /// the position. The remaining 2 packets then go into the new block, leaving the
            /// position at 2 packets. A partly filled block is never queued and waits for later
            /// data.
            /// </summary>
            public unsafe void ProcessPackets(byte* buffer, int length)
            {
                // Loops while the incoming data does not fit in the room left in the current
                // block, which can take several blocks for one large call.
                while ((_bufferOffset + length) > _bufferLength)
                {
                    int lengthToCopy = _bufferLength - _bufferOffset;
                    // lengthToCopy is zero when an earlier call filled the block exactly. The full
                    // block is then only queued, with nothing copied into it.
                    if (lengthToCopy > 0)
                    {
                        CopyMemory((byte*)_packetsBuffer + _bufferOffset, buffer, lengthToCopy);
                    }
                    // The queued block now belongs to the parsing thread, and the caller continues
                    // with a free or newly allocated block.
                    _packetsBuffer = QueueBufferForAsyncProcessing(_packetsBuffer);
                    length -= lengthToCopy;
                    buffer += lengthToCopy;
                    _bufferOffset = 0;
                }
                // What is left fits in the current block without filling it, so it stays there
                // until more data arrives.
                if (length > 0)
                {
                    CopyMemory((byte*)_packetsBuffer + _bufferOffset, buffer, length);
                    _bufferOffset += length;
                }
            }

            /// <summary>
            /// Throws away every queued block without parsing it, and clears the partly filled
            /// block by resetting the write position. It is used after a retune so that packets
            /// from the old frequency never reach the parser.
            /// </summary>
            public void Reset()
            {
                // Each call to GetNextQueuedBuffer recycles the block handed out by the call
                // before it. The final, failing call recycles the last one, so every dropped block
                // goes back to the free pool or is freed.
                IntPtr buffer = IntPtr.Zero;
                while (GetNextQueuedBuffer(ref buffer)) ;
                _bufferOffset = 0;
            }

            /// <summary>
            /// Parses whatever is queued, then waits. Index 0 of WaitAny is the stop event, so a
            /// stop ends the loop, and the drain after the loop still parses blocks queued before
            /// the stop. The finally block releases all unmanaged memory the thread owns.
            /// </summary>
            protected override void Run()
            {
                try
                {
                    bool stopThread = false;
                    while (!stopThread)
                    {
                        ProcessAllQueuedBuffers();
                        // When both handles are signalled, WaitAny reports the lowest index, so a
                        // stop wins. The extra ProcessAllQueuedBuffers call after the loop makes
                        // sure no full block is lost.
                        stopThread = (0 == WaitHandle.WaitAny(new WaitHandle[] { this.StopThreadEvent, _buffersEvent }));
                    }
                    ProcessAllQueuedBuffers();
                }
                finally
                {
                    _buffersEvent.Dispose();
                    // The partly filled block is parsed as well. Integer division counts only
                    // whole packets, so a write position of 2 packets parses exactly 2.
                    if (_bufferOffset > 0)
                    {
                        ProcessQueuedBuffer(_packetsBuffer, _bufferOffset / TsPacket.Length);
                    }
                    // The free pool and the current block are released here. The queue was drained
                    // just before, so those blocks were already recycled into the pool or freed.
                    foreach (IntPtr buffer in _freeBuffers)
                    {
                        Marshal.FreeHGlobal(buffer);
                    }
                    Marshal.FreeHGlobal(_packetsBuffer);
                }
            }

            /// <summary>
            /// Hands a full block to the parser and returns the next block to fill. It takes one
            /// from the free pool when one is available and allocates a new one otherwise, so a
            /// parser that falls behind causes more allocations.
            /// </summary>
            private IntPtr QueueBufferForAsyncProcessing(IntPtr buffer)
            {
                _queuedBuffers.Enqueue(buffer);
                _buffersEvent.Set();
                IntPtr newBuffer;
                if (!_freeBuffers.TryDequeue(out newBuffer))
                {
                    newBuffer = Marshal.AllocHGlobal(_bufferLength);
                }
                return newBuffer;
            }

            /// <summary>
            /// Dequeues the next block into buffer and recycles the block that buffer held before.
            /// It returns false when the queue is empty, in which case buffer becomes IntPtr.Zero.
            /// </summary>
            private bool GetNextQueuedBuffer(ref IntPtr buffer)
            {
                var previousbuffer = buffer;
                bool success = _queuedBuffers.TryDequeue(out buffer);

                // IntPtr.Zero marks the first call of a drain loop, when there is no previous
                // block to recycle.
                if (previousbuffer != IntPtr.Zero)
                {
                    // Returned blocks are kept only while the pool is below its limit. Example
                    // with a limit of 4: a fifth returned block is freed at once.
                    if (_freeBuffers.Count < _bufferMaxFree)
                    {
                        _freeBuffers.Enqueue(previousbuffer);
                    }
                    else
                    {
                        Marshal.FreeHGlobal(previousbuffer);
                    }
                }

                return success;
            }

            /// <summary>
            /// Parses every queued block as a full block of _bufferPacketsCount packets, because
            /// only full blocks are ever queued.
            /// </summary>
            private void ProcessAllQueuedBuffers()
            {
                IntPtr buffer = IntPtr.Zero;
                while (GetNextQueuedBuffer(ref buffer))
                {
                    ProcessQueuedBuffer(buffer, _bufferPacketsCount);
                }
            }

            /// <summary>
            /// Walks the block packet by packet. Packets that fail TsPacket.IsValid are skipped,
            /// but the pointer still moves by one packet length, so later packets stay aligned.
            /// </summary>
            private unsafe void ProcessQueuedBuffer(IntPtr buffer, int count)
            {
                byte* pPacket = (byte*)buffer;
                while (count-- > 0)
                {
                    if (TsPacket.IsValid(pPacket))
                    {
                        _tsParser.ProcessPacket(pPacket);
                    }
                    pPacket += TsPacket.Length;
                }
            }
        }

        /// <summary>
        /// Resolved from IoC in the constructor. It holds every ActiveCardStream of this card, the
        /// EPG stream included, and supplies free stream numbers.
        /// </summary>
        private readonly IActiveStreamsController _activeStreamsController = null;

        /// <summary>
        /// Moment after which CheckAutoStopScanning idles a card that is still scanning. It only
        /// matters while CardState is Scanning.
        /// </summary>
        private DateTime _scanningAutoStopDateTime = DateTime.UtcNow;

        /// <summary>
        /// The EPG stream while EPG grabbing is registered, and null otherwise. It is also held in
        /// the controller, and CloseStream clears it.
        /// </summary>
        private ActiveCardStream _cardEpgStream;
        /// <summary>
        /// Read once from the settings. It enables EPG grabbing on the transponder of a started
        /// live stream or recording.
        /// </summary>
        private bool _grabEpgOnLiveTvAndRecordings;
        /// <summary>
        /// One EPG processor for the card's whole lifetime. Each EPG stream reuses it, and
        /// EnsureEpgGrabbing removes it from the parser and adds it again.
        /// </summary>
        private EpgProcessor _epgProcessor = new EpgProcessor();

        /// <summary>
        /// Null unless performance counters are enabled. It counts the packets received by
        /// OnPacketsReceived.
        /// </summary>
        private PerformanceCounter _packetsPerSecondPerformanceCounter;

        /// <summary>
        /// Name under which this card registers with the RTSP streaming server. It is built from
        /// the card number.
        /// </summary>
        private string _rtspApplicationName;

        /// <summary>
        /// Keeps the parser event handlers apart from InitializeServicePmtLookup and SetPidFilter,
        /// so that resetting the lookup state and signalling events cannot interleave.
        /// </summary>
        private object _eventLock = new object();
        /// <summary>
        /// SID of the service whose PMT is awaited. At -1, which is the initial value,
        /// TsParser_PmtReceived ignores every PMT.
        /// </summary>
        private int _pmtRequestedServiceId = -1;
        /// <summary>
        /// First PMT received for the requested SID. It stays null until that PMT arrives and is
        /// reset by each new lookup.
        /// </summary>
        private TsProgram _foundTsProgramPmt = null;
        /// <summary>
        /// Set when _foundTsProgramPmt has been filled. WaitForPmtEvent waits on it.
        /// </summary>
        private AutoResetEvent _foundTsProgramPmtEvent;
        /// <summary>
        /// Set when the stream processor reports that processing has started. StartTsServiceStream
        /// waits on it.
        /// </summary>
        private AutoResetEvent _processingStartedEvent;
        /// <summary>
        /// Set when the parser's PID filter changes. Waiting code clears it by calling
        /// SetPidFilter.
        /// </summary>
        private AutoResetEvent _pidFilterChangedEvent = null;
        /// <summary>
        /// Set after the graph is tuned. The next OnPacketsReceived call then empties the packet
        /// thread's buffers before adding new data, and clears the flag.
        /// </summary>
        private bool _resetAsyncPacketsBuffer = false;

        /// <summary>
        /// Packet thread started in the constructor and stopped in Dispose.
        /// </summary>
        private AsyncPacketsThread _asyncPacketsThread;

        /// <summary>
        /// Makes sure a failed RTSP registration is logged only once for the lifetime of this card
        /// object.
        /// </summary>
        private bool _logRtspError = true;

        #region Constructors

        /// <summary>
        /// Copies the settings into a dictionary and creates the parser, its event hooks, the
        /// optional counter and the packet thread, which is started here. The settings
        /// GrabEpgOnLiveTvAndRecordings and DefaultTSTextEncoding must both be present, or the
        /// dictionary lookup throws KeyNotFoundException.
        /// </summary>
        internal CardBase(Recorder.DataContracts.Card card, List<CardSetting> settings)
        {
            Settings = new Dictionary<string, string>();
            // Dictionary.Add throws ArgumentException when two settings share a name, so the list
            // must not contain duplicate names.
            settings.ForEach(s => Settings.Add(s.Name, s.Value));
            _grabEpgOnLiveTvAndRecordings = GetBooleanSetting("GrabEpgOnLiveTvAndRecordings");

            Card = card;
            CardState = CardState.Idle;

            // The controller must be resolvable from IoC at this point, because it is used by
            // every start and stop operation.
            _activeStreamsController = IoC.Get<IActiveStreamsController>();

            _foundTsProgramPmtEvent = new AutoResetEvent(false);
            _pidFilterChangedEvent = new AutoResetEvent(false);
            _processingStartedEvent = new AutoResetEvent(false);
            // The parser is created before the handlers are attached and before the packet thread
            // starts, so the thread always has a parser to feed.
            TsParser = new TsParser(Settings["DefaultTSTextEncoding"]);
            TsParser.PmtReceived += new EventHandler<TsParser.TsProgramEventArgs>(TsParser_PmtReceived);
            TsParser.PidFilterChanged += new EventHandler(TsParser_PidFilterChanged);
            TsParser.PmtChanged += new EventHandler<TsParser.TsProgramEventArgs>(TsParser_PmtChanged);
            // The counter is named per card, for example "Card-3-Main" for card 3.
            if (Properties.Settings.Default.EnablePerformanceCounters)
            {
                _packetsPerSecondPerformanceCounter = IoC.Get<IPerformanceCountersProvider>().
                    GetPacketsPerSecondCounter(String.Format("Card-{0}-Main", Card.CardNumber));
            }

            // Block size and free-pool limit come from application settings. A larger packet count
            // gives fewer, bigger hand-offs to the parser.
            _asyncPacketsThread = new AsyncPacketsThread(
                TsParser,
                Properties.Settings.Default.AsyncBufferPacketsCount, Properties.Settings.Default.AsyncBufferMaxFree);
            _asyncPacketsThread.Start();

            // EPG results are forwarded to the host, and completion raises Idle(true).
            _epgProcessor.EpgProcessed += new EventHandler<EpgProcessor.EpgEventArgs>(_epgProcessor_EpgProcessed);

            _rtspApplicationName = String.Format("Argus-CardHost{0}", Card.CardNumber);
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Parser shared by the packet thread, the stream processors and the PMT lookup. Dispose
        /// sets it to null.
        /// </summary>
        protected TsParser TsParser { get; private set; }
        internal Recorder.DataContracts.Card Card { get; private set; }
        /// <summary>
        /// Only this class changes the state. StartStream accepts Running or Idle, StartScanning
        /// needs Idle, and ScanTransponder sets Error when it fails.
        /// </summary>
        internal CardState CardState { get; private set; }
        protected IBdaGraph BdaGraph { get; set; }
        /// <summary>
        /// Card settings by name. The typed getters below throw KeyNotFoundException when a name is
        /// missing.
        /// </summary>
        protected Dictionary<string, string> Settings { get; private set; }

        /// <summary>
        /// Convert.ToBoolean accepts "True" or "false" in any case and throws FormatException for
        /// any other text.
        /// </summary>
        protected bool GetBooleanSetting(string settingName)
        {
            return Convert.ToBoolean(Settings[settingName]);
        }

        /// <summary>
        /// Parsed with the invariant culture, so "2.5" means 2.5 whatever the machine's locale. All
        /// timeout settings are read through this method.
        /// </summary>
        protected double GetDoubleSetting(string settingName)
        {
            return Convert.ToDouble(Settings[settingName], CultureInfo.InvariantCulture);
        }

        protected decimal GetDecimalSetting(string settingName)
        {
            return Convert.ToDecimal(Settings[settingName], CultureInfo.InvariantCulture);
        }

        #endregion Properties

        #region Abstract Methods

        /// <summary>
        /// Returns the card-specific tuning for a service, or null when this card cannot receive
        /// it. Callers turn null into UsedForOtherTransponder.
        /// </summary>
        protected abstract ITuning GetTuningForService(Service service);

        /// <summary>
        /// Decides whether two tunings can be served at the same time from the frequency the graph
        /// is tuned to. A false result blocks a second stream, or forces a retune in
        /// TuneLiveStream.
        /// </summary>
        protected abstract bool CanShareTransponder(ITuning tuning1, ITuning tuning2);

        /// <summary>
        /// Builds the tuning for a service found by a scan. ProcessScannedServices then fills in
        /// the IDs, name and encryption flag taken from the program.
        /// </summary>
        protected abstract ITuning InitAndGetScannedServiceTuning(Service service, ITransponder transponder);

        /// <summary>
        /// Adjusts a scanned tuning with delivery-system data from the NIT. It is called only for
        /// services found through NIT scanning.
        /// </summary>
        protected abstract void UpdateServiceTuningForNit(ITuning tuning, NitDeliverySystem nitDeliverySystem);

        #endregion Abstract Methods

        #region Event Handlers

        /// <summary>
        /// Stores only the first PMT whose SID matches the pending lookup, and wakes
        /// WaitForPmtEvent. PMTs for other services, and repeat PMTs, are ignored until
        /// InitializeServicePmtLookup starts a new lookup.
        /// </summary>
        private void TsParser_PmtReceived(object sender, TsParser.TsProgramEventArgs e)
        {
            lock (_eventLock)
            {
                if ((_pmtRequestedServiceId >= 0) &&
                    (_pmtRequestedServiceId == e.TsProgram.ServiceId) &&
                    (_foundTsProgramPmt == null))
                {
                    _foundTsProgramPmt = e.TsProgram;
                    _foundTsProgramPmtEvent.Set();
                }
            }
        }

        /// <summary>
        /// Only signals the change. The waiting code applies the new filter to the graph through
        /// SetPidFilter.
        /// </summary>
        private void TsParser_PidFilterChanged(object sender, EventArgs e)
        {
            lock (_eventLock)
            {
                _pidFilterChangedEvent.Set();
            }
        }

        /// <summary>
        /// Skips the controller lookup when nobody listens. Otherwise it updates the program stored
        /// for the matching stream and reports that stream's id.
        /// </summary>
        private void TsParser_PmtChanged(object sender, TsParser.TsProgramEventArgs e)
        {
            if (ActiveStreamUpdated != null)
            {
                var activeStream = _activeStreamsController.FindAndUpdateTsProgram(e.TsProgram);
                if (activeStream != null)
                {
                    ActiveStreamUpdated(this, new ActiveStreamUpdatedEventArgs()
                        {
                            CardStreamId = activeStream.CardStream.CardStreamId
                        }
                    );
                }
            }
        }

        /// <summary>
        /// Wakes StartTsServiceStream, which uses this signal as proof that the service is really
        /// producing data.
        /// </summary>
        private void tsProcessor_ProcessingStarted(object sender, EventArgs e)
        {
            lock (_eventLock)
            {
                _processingStartedEvent.Set();
            }
        }

        #endregion Event Handlers
        #region Methods

        /// <summary>
        /// Dumps the whole transponder of a service to a file in dumpFolder. Decoding is skipped
        /// and scrambled data is allowed, and StartStream also skips the PMT wait for dump streams.
        /// The file name joins "dump-", the tuning text and a sortable local timestamp.
        /// </summary>
        internal CardError StartTransponderDump(Service service, Satellite satellite, string dumpFolder, out CardDumpStream cardStream)
        {
            // If the card cannot tune the service, the tuning is null, StartStream is never
            // called, and this initial value is what gets returned.
            CardError error = CardError.UsedForOtherTransponder;
            cardStream = null;

            var serviceTuning = GetTuningForService(service);
            if (serviceTuning != null)
            {
                string filePath = Path.Combine(dumpFolder,
                    Utility.MakeValidFileName("dump-" + serviceTuning.ToString() + "-" + DateTime.Now.ToString("s") + ".ts"));

                var dumpProcessor = new TransponderDumpProcessor()
                {
                    OutputFileName = filePath
                };

                error = StartStream<CardDumpStream>(service, satellite, dumpProcessor,
                    true, true, out cardStream); // Skip decoding, allow scrambled

                // The out stream is set only on success. On failure the caller always gets null.
                if (error == CardError.Succes)
                {
                    cardStream.FilePath = filePath;
                    Logger.Info("Transponder dump started for {0} to {1}",
                        service.DisplayName, filePath);
                }
                else
                {
                    cardStream = null;
                }
            }

            return error;
        }

        /// <summary>
        /// Records a single service to filePath. allowScrambled is false for this call, and
        /// skipDecoding comes from the caller.
        /// </summary>
        internal CardError StartRecording(Service service, Satellite satellite, string filePath, bool skipDecoding, out CardRecordingStream cardStream)
        {
            var tsRecorder = new TsRecorderProcessor()
            {
                OutputFileName = filePath
            };

            CardError error = StartStream<CardRecordingStream>(service, satellite, tsRecorder,
                skipDecoding, false, out cardStream); // Any scrambled setting
            if (error == CardError.Succes)
            {
                cardStream.FilePath = filePath;
                Logger.Info("Recording started for {0} to {1}",
                    service.DisplayName, filePath);
            }
            else
            {
                cardStream = null;
            }

            return error;
        }

        /// <summary>
        /// Starts a live stream that writes to a timeshift file, and, when possible, publishes that
        /// file through the RTSP server. StreamUri starts as the file path and is replaced by the
        /// RTSP URL when registration and AddStream both succeed.
        /// </summary>
        internal CardError StartLiveStream(Service service, Satellite satellite, LiveStreamMode mode,
            string timeshiftFolder,
            out CardLiveStream cardStream)
        {
            // Removes this card's timeshift files that were last written more than a day ago,
            // before a new one is created.
            if (!string.IsNullOrEmpty(timeshiftFolder))
            {
                CleanupOldTimeshiftFiles(timeshiftFolder, Card.CardNumber);
            }

            // Lets an expired scan or an idle EPG grab release the card before StartStream checks
            // the state.
            CheckAutoStopScanning();

            string timeshiftExt = Properties.Settings.Default.UseSingleTimeshiftFile ? ".tshift" : ".tsbuffer";

            int streamNumber = _activeStreamsController.GetFreeStreamNumber();
            string filePath;
            int count = 0;
            // Tries counters 0, 1, 2 and so on until the name is free. If "Card1-3-0.ts.tsbuffer"
            // already exists, the file becomes "Card1-3-1.ts.tsbuffer".
            do
            {
                filePath = Path.Combine(timeshiftFolder, String.Format(_timeshiftFileFormat, Card.CardNumber, streamNumber, count, timeshiftExt));
                ++count;
            }
            while (File.Exists(filePath));

            // The processor writes the timeshift file and reads its format options from the card
            // settings.
            var timeshiftProcessor = LiveTimeshiftRecorderProcessor.Create(filePath, service.ServiceType, Settings);

            CardError error = StartStream<CardLiveStream>(service, satellite, timeshiftProcessor,
                false, true, out cardStream); // Don't skip decoding, allow scrambled
            if (error == CardError.Succes)
            {
                cardStream.Mode = mode;
                cardStream.StreamUri = filePath;
                cardStream.TimeshiftFile = filePath;
                // The RTSP suffix uses the stream number that StartStream assigned, for example
                // "stream-live-1-4" for card 1, stream 4.
                string rtspUrlSuffix = String.Format(_rtspUrlSuffixFormat, Card.CardNumber, cardStream.CardStreamNumber);
                var rtspUrl = StartRtspStream(filePath, rtspUrlSuffix);
                if (!String.IsNullOrEmpty(rtspUrl))
                {
                    cardStream.StreamUri = rtspUrl;
                    Logger.Info("Live stream started for {0} to {1}",
                        service.DisplayName, cardStream.StreamUri);
                }
                else
                {
                    Logger.Info("Live stream started for {0} to {1}",
                        service.DisplayName, filePath);
                }
            }
            else
            {
                cardStream = null;
            }
            return error;
        }

        /// <summary>
        /// Shared start sequence for every stream type. It tunes, or checks that the current
        /// frequency can be shared, registers the stream processor with the parser, waits for the
        /// service's PMT (dumps skip this wait), and then waits for processing to start. On success
        /// the stream is registered in the controller and CardState becomes Running. On failure the
        /// processor is removed, the failed-tuning dump is kept, and a graph tuned only for this
        /// attempt is idled again.
        /// </summary>
        private CardError StartStream<TCardStream>(Service service, Satellite satellite,
            TsDemuxProcessorBase tsProcessor, bool skipDecoding, bool allowScrambled, out TCardStream cardStream)
            where TCardStream : CardStream, new()
        {
            CardError error = CardError.Unknown;
            cardStream = null;

            // An expired scan or an idle EPG grab is stopped first, which leaves the card Idle so
            // it can be tuned.
            CheckAutoStopScanning();

            // Scanning, GrabbingEpg and Error all make the card refuse new streams.
            if ((CardState != CardState.Running) &&
                (CardState != CardState.Idle))
            {
                Logger.Error("Can't tune to {0}, card is in use", service.DisplayName);
                error = CardError.CardInUse;
            }
            else
            {
                try
                {
                    // Tune to service.
                    ITuning serviceTuning;
                    // From Idle this tunes and starts the graph. From Running it only checks that
                    // the service shares the current frequency and that the signal is locked.
                    error = TuneToService(service, satellite, out serviceTuning);

                    if (error == CardError.Succes)
                    {

                        // Construct card stream.
                        var newCardStream = new TCardStream()
                        {
                            CardStreamId = Guid.NewGuid(),
                            CardStreamNumber = _activeStreamsController.GetFreeStreamNumber(),
                            Created = DateTime.Now,
                            ServiceId = service.ServiceId,
                            ServiceType = service.ServiceType,
                            ServiceDisplayName = service.DisplayName,
                            ServiceLogicalChannelNumber = service.LogicalChannelNumber,
                            Tuning = serviceTuning,
                            CardId = Card.CardId,
                            CardType = Card.CardType,
                            CardNumber = Card.CardNumber,
                            CardName = Card.Name,
                        };

                        DumpProcessor dumpFailedTuningProcessor = null;

                        // Attached before the PMT lookup resets _processingStartedEvent, so a
                        // start signal from this processor cannot be missed. Both exit paths
                        // detach the handler.
                        tsProcessor.ProcessingStarted += new EventHandler(tsProcessor_ProcessingStarted);
                        try
                        {
                            // Tell TS multiplexer to demux the correct audio & video pids.
                            InitializeServicePmtLookup(serviceTuning);
                            // The lookup is set up before the processor is given the service and
                            // added to the parser, so a PMT that arrives quickly is not ignored.
                            tsProcessor.SetServiceToDemux(service.ServiceType, serviceTuning.SID, skipDecoding, false, allowScrambled);

                            TsParser.AddProcessor(tsProcessor);

                            // Writes the raw stream to a file while tuning is uncertain. The file
                            // is deleted on success and kept on failure.
                            dumpFailedTuningProcessor = AddFailedTuningDumpProcessor(serviceTuning);

                            // Dumps take in the whole transponder, so they do not wait for a PMT.
                            // Their ActiveCardStream may therefore get a null program.
                            if ((newCardStream.Type == CardStreamType.Dump) ||
                                (WaitForTsServicePmt(service, serviceTuning, skipDecoding, ref error)))
                            {
                                var activeStream = new ActiveCardStream(newCardStream,
                                    serviceTuning,
                                    satellite,
                                    _foundTsProgramPmt,
                                    tsProcessor)
                                {
                                    SkipDecoding = skipDecoding
                                };

                                // Start the stream.
                                error = StartTsServiceStream(activeStream, tsProcessor, allowScrambled);
                                if (error == CardError.Succes)
                                {
                                    // The output file is created only after the stream has
                                    // started, so failed attempts leave no empty recordings
                                    // behind.
                                    tsProcessor.CreateOutputFile();

                                    RemoveFailedTuningDumpProcessor(ref dumpFailedTuningProcessor, true);

                                    CardState = CardState.Running;
                                    cardStream = newCardStream;
                                    activeStream.LastKeepAliveTime = DateTime.UtcNow;

                                    _activeStreamsController.Add(activeStream);

                                    StartEpgGrabbingWithStream(service, satellite, serviceTuning, _foundTsProgramPmt);

                                    // Setting tsProcessor to null tells the finally block that the
                                    // controller now owns the processor and that it must not be
                                    // removed from the parser.
                                    tsProcessor.ProcessingStarted -= new EventHandler(tsProcessor_ProcessingStarted);
                                    tsProcessor = null;
                                }
                            }
                        }
                        finally
                        {
                            // Reached on every failed path. The processor is detached, removed
                            // from the parser and released.
                            if (tsProcessor != null)
                            {
                                tsProcessor.ProcessingStarted -= new EventHandler(tsProcessor_ProcessingStarted);
                                TsParser.RemoveProcessor(tsProcessor, true);
                                tsProcessor = null;
                            }

                            // Does nothing after success, because that path already set the
                            // reference to null. After a failure the dump file is kept and its
                            // path is logged.
                            RemoveFailedTuningDumpProcessor(ref dumpFailedTuningProcessor, false);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error("StartRecording: " + ex.ToString());
                    // A processor that was already handed over is null here, so only an unfinished
                    // processor is removed.
                    if (tsProcessor != null)
                    {
                        TsParser.RemoveProcessor(tsProcessor, true);
                    }
                    error = CardError.Unknown;
                }
                finally
                {
                    // CardState stays Idle only when no stream was running before, so the graph
                    // tuned by this attempt is idled again. A card that was already Running keeps
                    // its graph.
                    if ((error != CardError.Succes) && (CardState == CardState.Idle))
                    {
                        // Return graph to idle state if there's no more stream active.
                        BdaGraph.IdleGraph();
                    }
                }
            }
            return error;
        }

        /// <summary>
        /// Switches an existing live stream to another service in place, keeping its id and
        /// CardStream object. On the same frequency only demuxing changes. A new frequency is
        /// allowed only when GetCount(true) reports a single stream, in which case EPG grabbing is
        /// stopped and the graph is retuned. On any failure the stream is stopped completely.
        /// </summary>
        internal CardError TuneLiveStream(ref CardLiveStream cardStream, Service service, Satellite satellite)
        {
            var error = CardError.UsedForOtherTransponder;

            // For an unknown stream id nothing is stopped, and the initial UsedForOtherTransponder
            // result is returned.
            var activeStream = _activeStreamsController.Get(cardStream.CardStreamId);
            if (activeStream != null)
            {
                // Refreshed at once, so a slow retune does not make IsLiveStreamDead report the
                // stream as dead.
                activeStream.LastKeepAliveTime = DateTime.UtcNow;

                // If the processor is not a demux processor, or the card cannot tune the service,
                // the initial error stays and the stream is stopped at the end.
                var tsProcessor = activeStream.Processor as TsDemuxProcessorBase;
                var serviceTuning = GetTuningForService(service);
                if ((tsProcessor != null) && (serviceTuning != null))
                {
                    bool alreadyHandled = false;
                    if (CanShareTransponder(BdaGraph.CurrentServiceTuning, serviceTuning))
                    {
                        // Transponder stays the same.
                        Logger.Info("Tuning from {0} to {1} on the same frequency",
                            activeStream.CardStream.ServiceDisplayName, service.DisplayName);
                        // The old service stops demuxing, and the graph is told so while the
                        // stream is still registered.
                        tsProcessor.StopServiceDemuxing();
                        BdaGraph.OnServiceStreamStopped(activeStream, _activeStreamsController.AllStreams);
                    }
                    else
                    {
                        // Transponder changes.
                        if (_activeStreamsController.GetCount(true) == 1)
                        {
                            // The EPG stream belongs to the old frequency, so it is closed before
                            // the retune.
                            EnsureEpgGrabberInactive();
                            tsProcessor.StopServiceDemuxing();
                            BdaGraph.OnServiceStreamStopped(activeStream, _activeStreamsController.AllStreams);
                            Logger.Info("Tuning from {0} to {1} on a different frequency",
                                activeStream.CardStream.ServiceDisplayName, service.DisplayName);

                            // Tune to the new transponder.
                            if (!TuneGraphTo(satellite, serviceTuning, serviceTuning))
                            {
                                // alreadyHandled keeps the demux setup below from running after a
                                // failed tune.
                                error = CardError.NoSignal;
                                alreadyHandled = true;
                            }
                            else
                            {
                                // After a retune, any packets still buffered from the old
                                // frequency are dropped on the next callback.
                                BdaGraph.WaitForSignalLock();
                                _resetAsyncPacketsBuffer = true;
                            }
                        }
                        else
                        {
                            // More then 1 stream is active, and transponder changes: not allowed!
                            error = CardError.UsedForOtherTransponder;
                            // Changing frequency would break the other streams, so the request is
                            // refused and the live stream is stopped.
                            alreadyHandled = true;
                        }
                    }

                    // Even on the same frequency, a signal that is not locked leads to NoSignal.
                    if (!alreadyHandled && BdaGraph.SignalLocked)
                    {
                        // Hooked up again for the new service. The finally block detaches it
                        // whatever the outcome.
                        tsProcessor.ProcessingStarted += new EventHandler(tsProcessor_ProcessingStarted);

                        DumpProcessor dumpFailedTuningProcessor = null;
                        try
                        {
                            // Tell TS multiplexer to demux the correct audio & video pids.
                            tsProcessor.SetServiceToDemux(service.ServiceType, serviceTuning.SID, false, true, true); // Don't skip decoding, allow transponder change, allow scrambled
                            InitializeServicePmtLookup(serviceTuning);

                            // The dump captures only this retune attempt. It is deleted on success
                            // and kept otherwise.
                            dumpFailedTuningProcessor = AddFailedTuningDumpProcessor(serviceTuning);

                            // skipDecoding is false here, so the graph is asked to prepare
                            // decoding for the new service.
                            if (WaitForTsServicePmt(service, serviceTuning, false, ref error))
                            {
                                // Kept so that the old registration can be added back if the new
                                // start fails.
                                var previousActiveStream = activeStream;

                                // Remove the active stream.
                                _activeStreamsController.Remove(cardStream.CardStreamId);

                                // Update the CardStream.
                                cardStream = activeStream.CardStream as CardLiveStream; // For return value.
                                // These fields are changed on the same CardLiveStream object the
                                // caller holds, so its id, number and file stay the same.
                                cardStream.ServiceId = service.ServiceId;
                                cardStream.ServiceType = service.ServiceType;
                                cardStream.ServiceDisplayName = service.DisplayName;
                                cardStream.ServiceLogicalChannelNumber = service.LogicalChannelNumber;
                                cardStream.Tuning = serviceTuning;

                                // Create ActiveCardStream with updated data.
                                activeStream = new ActiveCardStream(cardStream,
                                    serviceTuning,
                                    satellite,
                                    _foundTsProgramPmt,
                                    tsProcessor);

                                // Apply changes and start new stream.
                                error = StartTsServiceStream(activeStream, tsProcessor, true); // Allow scrambled
                                // On success the new ActiveCardStream replaces the old one in the
                                // controller, and EPG grabbing is restarted for the new frequency
                                // when enabled.
                                if (error == CardError.Succes)
                                {
                                    RemoveFailedTuningDumpProcessor(ref dumpFailedTuningProcessor, true);

                                    _activeStreamsController.Add(activeStream);
                                    activeStream.LastKeepAliveTime = DateTime.UtcNow;
                                    StartEpgGrabbingWithStream(service, satellite, serviceTuning, _foundTsProgramPmt);
                                }
                                else
                                {
                                    // Restore the previous stream.
                                    _activeStreamsController.Add(previousActiveStream);
                                }
                            }
                        }
                        finally
                        {
                            if (tsProcessor != null)
                            {
                                tsProcessor.ProcessingStarted -= new EventHandler(tsProcessor_ProcessingStarted);
                            }

                            RemoveFailedTuningDumpProcessor(ref dumpFailedTuningProcessor, false);
                        }
                    }
                    else
                    {
                        error = CardError.NoSignal;
                    }
                }

                // skipOnStreamStopped is true because the graph was already told about the stop
                // during the retune.
                if (error != CardError.Succes)
                {
                    // Stop the stream.
                    StopStream(cardStream.CardStreamId, true);
                }
            }

            return error;
        }

        /// <summary>
        /// Resolves the tuning and makes sure the graph delivers it. From Idle it tunes, runs the
        /// graph, waits for lock and requests a buffer reset. When the card is busy it only checks
        /// that the frequency can be shared. Every path that succeeds ends with a signal-lock
        /// check.
        /// </summary>
        private CardError TuneToService(Service service, Satellite satellite, out ITuning serviceTuning)
        {
            CardError error = CardError.Succes;

            serviceTuning = GetTuningForService(service);
            // A null tuning means this card cannot receive the service.
            if (serviceTuning == null)
            {
                error = CardError.UsedForOtherTransponder;
            }
            else if (CardState == CardState.Idle)
            {
                Logger.Info("Tuning to {0}", service.DisplayName);
                // TuneGraphTo also switches the parser's text encoding to the tuning's code page,
                // or resets it.
                if (!TuneGraphTo(satellite, serviceTuning, serviceTuning))
                {
                    error = CardError.NoSignal;
                }
                else
                {
                    // RunGraph comes before WaitForSignalLock because a stopped graph delivers no
                    // signal. The reset flag makes sure no stale data is parsed.
                    BdaGraph.RunGraph();
                    BdaGraph.WaitForSignalLock();
                    _resetAsyncPacketsBuffer = true;
                }
            }
            else if ((_activeStreamsController.Count > 0) &&
                !CanShareTransponder(BdaGraph.CurrentServiceTuning, serviceTuning))
            {
                // Example: the card is Running on one frequency with one stream, and a service on
                // another frequency is requested. It is refused instead of disturbing that stream.
                Logger.Error("Can't tune to {0}, card is tuned to a different frequency", service.DisplayName);
                error = CardError.UsedForOtherTransponder;
            }

            // Catches a signal that dropped even when no tune was needed, for instance while
            // Running.
            if ((error == CardError.Succes) && !BdaGraph.SignalLocked)
            {
                error = CardError.NoSignal;
            }

            return error;
        }

        /// <summary>
        /// Adds a raw dump processor when the DumpFailedTuningToFolder setting names a folder that
        /// exists. The file name is built from "tuningdump-", the tuning and a timestamp. Any
        /// failure while setting it up is logged as a warning and returns null, so tuning goes on
        /// without a dump.
        /// </summary>
        private DumpProcessor AddFailedTuningDumpProcessor(ITuning serviceTuning)
        {
            DumpProcessor dumpProcessor = null;
            if (!String.IsNullOrEmpty(Properties.Settings.Default.DumpFailedTuningToFolder)
                && Directory.Exists(Properties.Settings.Default.DumpFailedTuningToFolder))
            {
                string fileName = Path.Combine(Properties.Settings.Default.DumpFailedTuningToFolder,
                    Utility.MakeValidFileName("tuningdump-" + serviceTuning.ToString() + "-" + DateTime.Now.ToString("s") + ".ts"));

                try
                {
                    // A file with the same name from an earlier attempt is deleted, so the dump
                    // starts empty.
                    if (File.Exists(fileName))
                    {
                        File.Delete(fileName);
                    }
                    dumpProcessor = new DumpProcessor()
                    {
                        OutputFileName = fileName
                    };
                    TsParser.AddProcessor(dumpProcessor);
                }
                catch (Exception ex)
                {
                    Logger.Warn("Failed to set up failed tuning dump file '{0}': " + ex.Message, fileName);
                    dumpProcessor = null;
                }
            }

            return dumpProcessor;
        }

        /// <summary>
        /// Removes and releases the dump processor, then sets the caller's reference to null, so a
        /// later call with the same variable does nothing. With deleteDump true the file is deleted
        /// and any delete error is ignored. Otherwise the file is kept and its path is logged.
        /// </summary>
        private void RemoveFailedTuningDumpProcessor(ref DumpProcessor dumpProcessor, bool deleteDump)
        {
            if (dumpProcessor != null)
            {
                TsParser.RemoveProcessor(dumpProcessor, true);
                if (deleteDump)
                {
                    try
                    {
                        File.Delete(dumpProcessor.OutputFileName);
                    }
                    catch
                    {
                    }
                }
                else
                {
                    Logger.Verbose("Dumped failed tuning to '{0}'", dumpProcessor.OutputFileName);
                }
                dumpProcessor = null;
            }
        }

        /// <summary>
        /// Starts a PMT lookup for the tuning's SID. Under the lock, the stored program and both
        /// events are cleared before the parser begins looking, so a PMT or start signal left over
        /// from an earlier service cannot satisfy this lookup.
        /// </summary>
        private void InitializeServicePmtLookup(ITuning serviceTuning)
        {
            lock (_eventLock)
            {
                _foundTsProgramPmtEvent.Reset();
                _pmtRequestedServiceId = serviceTuning.SID;
                _foundTsProgramPmt = null;
                _processingStartedEvent.Reset();
                TsParser.StartServiceLookup(serviceTuning);
            }
        }

        /// <summary>
        /// Waits for the service's PMT in two phases. Example: with TimeoutNoSignalSeconds 5 and
        /// TimeoutServiceDiscoverySeconds 20 it waits up to 5 s. If no PMT has arrived and the
        /// parser reports NoSignal, the result is NoSignal. Otherwise it waits max(1, 20 - 5) = 15
        /// s more. With both timeouts set to 5, the second wait is 1 s. result is changed only on
        /// failure.
        /// </summary>
        private bool WaitForTsServicePmt(Service service, ITuning serviceTuning, bool skipDecoding, ref CardError result)
        {
            // Decoding is prepared before the PID filter is set, with all currently active streams
            // taken into account.
            if (!skipDecoding)
            {
                BdaGraph.InitializeDecodingPrograms(service, serviceTuning, _activeStreamsController.AllStreams);
            }
            // The first filter is applied so that the PMT can get through.
            SetPidFilter();

            Logger.Verbose("Looking for service 0x{0:x4} for {1}...", serviceTuning.SID, service.DisplayName);
            bool pmtFound = WaitForPmtEvent(GetDoubleSetting("TimeoutNoSignalSeconds"));
            if (!pmtFound && TsParser.NoSignal)
            {
                result = CardError.NoSignal;
            }
            else if (!pmtFound)
            {
                // There is a signal, so wait for the rest of the service discovery time.
                pmtFound = WaitForPmtEvent(Math.Max(1.0,
                    GetDoubleSetting("TimeoutServiceDiscoverySeconds") - GetDoubleSetting("TimeoutNoSignalSeconds")));
            }

            if (pmtFound)
            {
                // WaitOne(0) checks without blocking and clears the auto-reset signal. A filter
                // change that arrived together with the PMT is still applied to the graph.
                if (_pidFilterChangedEvent.WaitOne(0))
                {
                    SetPidFilter();
                }
                // When no SDT was parsed for this program, its service data is filled in from the
                // tuning.
                if (!_foundTsProgramPmt.SdtProcessed)
                {
                    _foundTsProgramPmt.ProcessTuningAsSdt(service.ServiceType, serviceTuning);
                }
            }
            else
            {
                Logger.Error("Service was not found");
                // A NoSignal result from the first phase is kept. Only a timeout with a signal
                // present is reported as ServiceNotFound.
                if (result != CardError.NoSignal)
                {
                    result = CardError.ServiceNotFound;
                }
            }
            return pmtFound;
        }

        /// <summary>
        /// Waits for the PMT and applies each PID filter change that arrives meanwhile. Every
        /// filter change starts the full timeout again, so the total wait can be longer than
        /// timeoutSeconds. A timeout returns WaitHandle.WaitTimeout, which is neither 0 nor 1, and
        /// ends the wait with false.
        /// </summary>
        private bool WaitForPmtEvent(double timeoutSeconds)
        {
            TimeSpan timeout = TimeSpan.FromSeconds(timeoutSeconds);
            bool pmtFound = false;
            while (!pmtFound)
            {
                int signaledIndex = WaitHandle.WaitAny(new WaitHandle[] { _foundTsProgramPmtEvent, _pidFilterChangedEvent }, timeout, false);
                if (signaledIndex == 1)
                {
                    // The PID filter changed, apply it and keep waiting.
                    SetPidFilter();
                }
                else
                {
                    // Index 0 wins when both events are set, so an arrived PMT is never missed
                    // because of a filter change.
                    pmtFound = (signaledIndex == 0);
                    break;
                }
            }
            return pmtFound;
        }

        /// <summary>
        /// Tells the graph the stream has started, then waits up to TimeoutDescrambleSeconds for
        /// the processor to report that processing started. Dumps do not wait. On timeout the graph
        /// is told the stream stopped, and the processor's IsScrambled flag decides between
        /// ServiceScrambled and ServiceNotFound.
        /// </summary>
        private CardError StartTsServiceStream(ActiveCardStream activeStream, TsDemuxProcessorBase tsProcessor, bool allowScrambled)
        {
            Logger.Verbose("Starting stream for service 0x{0:x4}", activeStream.Tuning.SID);
            BdaGraph.OnServiceStreamStarted(activeStream, _activeStreamsController.AllStreams);

            CardError error;
            if ((activeStream.CardStream.Type == CardStreamType.Dump) ||
                _processingStartedEvent.WaitOne(TimeSpan.FromSeconds(GetDoubleSetting("TimeoutDescrambleSeconds"))))
            {
                Logger.Verbose("Stream started");
                error = CardError.Succes;
            }
            else
            {
                BdaGraph.OnServiceStreamStopped(activeStream, _activeStreamsController.AllStreams);
                if (tsProcessor.IsScrambled)
                {
                    Logger.Error("Stream didn't start, service is scrambled");
                    error = CardError.ServiceScrambled;
                }
                else
                {
                    Logger.Error("Stream didn't start");
                    error = CardError.ServiceNotFound;
                }
            }
            return error;
        }

        /// <summary>
        /// The event is cleared and the filter read under the same lock, so a change raised after
        /// the read leaves the event set for the next check. The graph call happens outside the
        /// lock.
        /// </summary>
        private void SetPidFilter()
        {
            IList<int> pidFilter;
            lock (_eventLock)
            {
                _pidFilterChangedEvent.Reset();
                pidFilter = TsParser.GetPidFilter();
            }
            BdaGraph.SetPidFilter(pidFilter);
        }

        /// <summary>
        /// Gives the graph the updated stream and the full stream list, for example after a PMT
        /// change reported through ActiveStreamUpdated. Unknown ids are ignored.
        /// </summary>
        internal void OnActiveStreamUpdated(Guid cardStreamId)
        {
            var activeStream = _activeStreamsController.Get(cardStreamId);
            if (activeStream != null)
            {
                BdaGraph.OnServiceStreamUpdated(activeStream, _activeStreamsController.AllStreams);
            }
        }

        internal CardError StopStream(Guid cardStreamId)
        {
            return StopStream(cardStreamId, false, false);
        }

        internal CardError StopStream(Guid cardStreamId, bool skipOnStreamStopped)
        {
            return StopStream(cardStreamId, skipOnStreamStopped, false);
        }

        /// <summary>
        /// Stops one stream. RTSP publication is removed first, then the stream is taken out of the
        /// controller, so the graph notification in CloseStream sees the remaining streams. Last,
        /// the graph is idled if nothing but EPG grabbing is left. Unknown ids return Succes
        /// without doing anything, and exceptions are logged and returned as Unknown.
        /// </summary>
        internal CardError StopStream(Guid cardStreamId, bool skipOnStreamStopped, bool logReachedMaximumDuration)
        {
            CardError error = CardError.Succes;
            try
            {
                var activeStream = _activeStreamsController.Get(cardStreamId);
                if (activeStream != null)
                {
                    StopRtspStream(activeStream);
                    if (logReachedMaximumDuration)
                    {
                        Logger.Warn("Recording stream {0} has reached maximum duration, so stopping it now", cardStreamId);
                    }
                    _activeStreamsController.Remove(cardStreamId);
                    CloseStream(activeStream, skipOnStreamStopped);
                    CheckStopGraph();
                }
            }
            catch (Exception ex)
            {
                Logger.Error("StopStream: " + ex.ToString());
                error = CardError.Unknown;
            }
            return error;
        }

        /// <summary>
        /// Reads the graph only in states where it is tuned. Idle and Error give 0 for both values.
        /// The result is always Succes.
        /// </summary>
        internal CardError GetSignalQuality(out int quality, out int strength)
        {
            if ((CardState == CardState.Running) ||
                (CardState == CardState.Scanning) ||
                (CardState == CardState.GrabbingEpg))
            {
                quality = BdaGraph.SignalQuality;
                strength = BdaGraph.SignalStrength;
            }
            else
            {
                quality = 0;
                strength = 0;
            }
            return CardError.Succes;
        }

        /// <summary>
        /// Stops only an EPG grab that runs on an idle card, meaning state GrabbingEpg. EPG
        /// grabbing next to a running stream continues. An expired scan is stopped as well.
        /// </summary>
        internal void AbortEpgGrabbing()
        {
            CheckAutoStopScanning();
        }

        /// <summary>
        /// Refreshes the timestamp read by IsLiveStreamDead. Unknown ids are ignored and return
        /// Succes.
        /// </summary>
        internal CardError KeepStreamAlive(Guid cardStreamId)
        {
            CardError error = CardError.Succes;
            try
            {
                var activeStream = _activeStreamsController.Get(cardStreamId);
                if (activeStream != null)
                {
                    activeStream.LastKeepAliveTime = DateTime.UtcNow;
                }
            }
            catch (Exception ex)
            {
                Logger.Error("KeepStreamAlive: " + ex.ToString());
                error = CardError.Unknown;
            }
            return error;
        }

        /// <summary>
        /// Example: with a last keep-alive at 12:00:00, the stream counts as dead after 12:00:30.
        /// Unknown ids return false, and the check applies to any stream type.
        /// </summary>
        internal bool IsLiveStreamDead(Guid cardStreamId)
        {
            var activeStream = _activeStreamsController.Get(cardStreamId);
            if (activeStream != null)
            {
                return (activeStream.LastKeepAliveTime.AddSeconds(KeepAliveIntervalSeconds) < DateTime.UtcNow);
            }
            return false;
        }

        internal bool IsStreamActive(Guid cardStreamId)
        {
            return _activeStreamsController.Contains(cardStreamId);
        }

        /// <summary>
        /// The list includes the EPG stream while grabbing is active.
        /// </summary>
        internal IList<CardStream> GetActiveStreams()
        {
            var cardStreams = new List<CardStream>();
            foreach (var stream in _activeStreamsController.AllStreams)
            {
                cardStreams.Add(stream.CardStream);
            }
            return cardStreams;
        }

        /// <summary>
        /// Releases one stream that the caller has already removed from the controller. It removes
        /// its processor from the parser, tells the graph unless skipOnStreamStopped is set, logs
        /// the ending by stream type, and disposes the ActiveCardStream. Timeshift files are then
        /// deleted in the background, and the PID filter is narrowed again.
        /// </summary>
        private void CloseStream(ActiveCardStream activeStream, bool skipOnStreamStopped)
        {
            string timeshiftFile = null;
            try
            {
                if (activeStream.Processor != null)
                {
                    TsParser.RemoveProcessor(activeStream.Processor, false);
                }

                if (!skipOnStreamStopped)
                {
                    Logger.Verbose("Stopping stream for service 0x{0:x4}", activeStream.Tuning.SID);
                    BdaGraph.OnServiceStreamStopped(activeStream, _activeStreamsController.AllStreams);
                }

                CardRecordingStream recordingStream = activeStream.CardStream as CardRecordingStream;
                if (recordingStream != null)
                {
                    Logger.Write("Recording ended for {0} to {1}",
                        recordingStream.ServiceDisplayName, recordingStream.FilePath);
                }
                else
                {
                    CardLiveStream liveStream = activeStream.CardStream as CardLiveStream;
                    if (liveStream != null)
                    {
                        Logger.Write("Live streaming ended for {0} to {1}",
                            liveStream.ServiceDisplayName, liveStream.StreamUri);
                        timeshiftFile = liveStream.TimeshiftFile;
                    }
                    else
                    {
                        CardEpgStream epgStream = activeStream.CardStream as CardEpgStream;
                        if (epgStream != null)
                        {
                            // Processor is the shared instance, so dispose will get called twice.
                            // Setting the processor to null prevents calling remove twice later to.
                            activeStream.Processor = null;
                            Logger.Write("EPG grabbing ended on {0}",
                                epgStream.ServiceDisplayName);
                        }
                        else
                        {
                            CardDumpStream dumpStream = activeStream.CardStream as CardDumpStream;
                            if (dumpStream != null)
                            {
                                Logger.Write("Transponder dump ended for {0} to {1}",
                                    dumpStream.ServiceDisplayName, dumpStream.FilePath);
                            }
                        }
                    }
                }
            }
            finally
            {
                // Clearing the EPG reference in finally means that even a failing close cannot
                // leave _cardEpgStream pointing at a disposed stream.
                if (activeStream == _cardEpgStream)
                {
                    _cardEpgStream = null;
                }
                activeStream.Dispose();
            }

            // Deletion runs on the thread pool, because the files may still be locked for up to 30
            // s and the caller must not wait.
            if (!String.IsNullOrEmpty(timeshiftFile))
            {
                System.Threading.ThreadPool.QueueUserWorkItem(new WaitCallback(CleanupTimeshiftFiles), timeshiftFile);
            }

            // The parser's filter no longer includes this stream's PIDs, so the graph is updated.
            SetPidFilter();
        }

        /// <summary>
        /// Deletes a timeshift file together with every file whose name starts with its name minus
        /// the extension. "Card1-3-0.ts.tsbuffer" gives the pattern "Card1-3-0.ts*". The .tsbuffer
        /// file is moved to the end and deleted last. Each file is retried every 50 ms until a
        /// deadline shared by the whole batch.
        /// </summary>
        private static void CleanupTimeshiftFiles(object arg)
        {
            string timeshiftFile = (string)arg;
            var folderInfo = new DirectoryInfo(Path.GetDirectoryName(timeshiftFile));
            var files = new List<FileInfo>(folderInfo.GetFiles(Path.GetFileNameWithoutExtension(timeshiftFile) + "*"));
            // Moving the .tsbuffer file to the end of the list makes it the last file deleted.
            var expendBuffer = files.FirstOrDefault(f => f.Name.EndsWith(".tsbuffer", StringComparison.InvariantCultureIgnoreCase));
            if (expendBuffer != null)
            {
                files.Remove(expendBuffer);
                files.Add(expendBuffer);
            }

            // The deadline starts 30 s from now and covers all files, not each file separately.
            DateTime deleteBeforeUtc = DateTime.UtcNow.AddSeconds(30.0);
            foreach (var file in files)
            {
                bool deleted = false;
                while (!deleted && (DateTime.UtcNow < deleteBeforeUtc))
                {
                    try
                    {
                        File.Delete(file.FullName);
                        deleted = true;
                        break;
                    }
                    catch
                    {
                        Thread.Sleep(50);
                    }
                }
                if (!deleted)
                {
                    Logger.Warn("Failed to delete timeshift file {0}", file.FullName);
                    // After one failure, the files that follow get only 5 s more in total, so a
                    // locked batch does not keep the worker busy for 30 s per file.
                    deleteBeforeUtc = DateTime.UtcNow.AddSeconds(5.0);
                }
            }
        }

        /// <summary>
        /// Deletes this card's timeshift files that were last written more than a day ago. Delete
        /// errors are ignored. The pattern ends in a dash, so "Card1-*" matches card 1's files but
        /// not card 12's.
        /// </summary>
        private static void CleanupOldTimeshiftFiles(string timeshiftFolder, int cardNumber)
        {
            DateTime deleteOlderThanUtc = DateTime.UtcNow.AddDays(-1.0);
            var folderInfo = new DirectoryInfo(timeshiftFolder);
            foreach (var file in folderInfo.GetFiles(String.Format(_timeshiftFilePrefixFormat, cardNumber) + "*"))
            {
                if (file.LastWriteTimeUtc < deleteOlderThanUtc)
                {
                    try
                    {
                        File.Delete(file.FullName);
                    }
                    catch
                    {  // Don't if fails
                    }
                }
            }
        }

        /// <summary>
        /// Removes and closes streams one at a time until the controller is empty, the EPG stream
        /// included. It then idles the graph without raising Idle.
        /// </summary>
        private void CloseAllStreams()
        {
            while (true)
            {
                var stream = _activeStreamsController.GetFirstStream();
                if (stream == null)
                {
                    break;
                }
                _activeStreamsController.Remove(stream.CardStream.CardStreamId);
                CloseStream(stream, false);
            }
            // The Idle event is not raised, because this runs during Dispose.
            StopGraphGoIdle(false);
        }

        /// <summary>
        /// Idles the graph when no stream is left, or when only the EPG stream is. Example: with a
        /// recording and EPG grabbing active, stopping the recording leaves a count of 1, which is
        /// the EPG stream, so the graph idles and EPG grabbing is closed too.
        /// </summary>
        private void CheckStopGraph()
        {
            var stream = _activeStreamsController.GetFirstStream();
            if ((stream == null) ||
                ((_activeStreamsController.Count == 1) && (stream == _cardEpgStream)))
            {
                StopGraphGoIdle();
            }
        }

        private void StopGraphGoIdle()
        {
            StopGraphGoIdle(true);
        }

        /// <summary>
        /// The EPG stream is closed before the graph is idled, so the graph gets its stop
        /// notification while it is still running. CardState then becomes Idle.
        /// </summary>
        private void StopGraphGoIdle(bool fireIdleEvent)
        {
            EnsureEpgGrabberInactive();
            if (BdaGraph.GraphState != BdaGraphState.Idle)
            {
                BdaGraph.IdleGraph();
            }
            CardState = CardState.Idle;
            if (fireIdleEvent)
            {
                FireIdleEvent(false);
            }
        }

        /// <summary>
        /// Returns false when RTSP is disabled or registration fails, and callers then skip all
        /// RTSP calls. It is called before each add and remove.
        /// </summary>
        private bool RegisterApplicationInRtspServer()
        {
            if (Properties.Settings.Default.RtspStreamingEnabled)
            {
                bool success = StreamingServerHost.Instance.RegisterApplication(_rtspApplicationName);
                if (!success && _logRtspError)
                {
                    Logger.Error("Couldn't reach RTSP-server to register {0}.", _rtspApplicationName);
                    _logRtspError = false;
                }
                return success;
            }

            return false;
        }

        /// <summary>
        /// Returns null when RTSP is disabled, registration fails or AddStream throws. The caller
        /// then keeps the timeshift file path as the stream URI. A new service agent is created and
        /// disposed for each call.
        /// </summary>
        private string StartRtspStream(string filePath, string rtspUrlSuffix)
        {
            string rtspUrl = null;
            if (Properties.Settings.Default.RtspStreamingEnabled && RegisterApplicationInRtspServer())
            {
                try
                {
                    using (StreamingServiceAgent rtspServer = new StreamingServiceAgent())
                    {
                        rtspUrl = rtspServer.AddStream(filePath, rtspUrlSuffix);
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error(ex.ToString());
                }
            }
            return rtspUrl;
        }

        /// <summary>
        /// Removes the live stream from the RTSP server, using the last part of its URI as the
        /// token. A StreamUri ending in "/stream-live-1-3" gives "stream-live-1-3". A URI with no
        /// '/' gives -1 + 1 = 0, so the whole string is used. Other stream types and errors are
        /// skipped, and errors are logged.
        /// </summary>
        private void StopRtspStream(ActiveCardStream stream)
        {
            if (Properties.Settings.Default.RtspStreamingEnabled && RegisterApplicationInRtspServer())
            {
                CardLiveStream liveStream = stream.CardStream as CardLiveStream;
                if (liveStream != null)
                {
                    try
                    {
                        using (StreamingServiceAgent rtspServer = new StreamingServiceAgent())
                        {
                            int urlIndex = liveStream.StreamUri.LastIndexOf('/') + 1;
                            string streamToken = liveStream.StreamUri.Substring(urlIndex);
                            rtspServer.RemoveStream(streamToken);
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.Error(ex.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Starts EPG grabbing on an idle card. A null service, or a card that is already Running,
        /// counts as success without any tuning. Scanning or Error returns false. When tuning
        /// fails, or grabbing throws, the graph is idled again.
        /// </summary>
        public bool StartEpgGrabbingOnIdle(Service service, Satellite satellite,
            string epgCountry, string[] epgLanguages)
        {
            bool started = false;

            // Any earlier idle EPG grab is stopped first, which turns GrabbingEpg into Idle, so
            // the Idle branch below can tune again.
            CheckAutoStopEpgGrabbing();

            if (service == null)
            {
                started = true; // Just idle
            }
            else if (CardState == CardState.Running)
            {
                // A running card already streams, so it reports success without starting another
                // grab here.
                started = true;
            }
            else if (CardState == CardState.Idle)
            {
                try
                {
                    // Tune to service.
                    ITuning serviceTuning;
                    var error = TuneToService(service, satellite, out serviceTuning);
                    if (error == CardError.Succes)
                    {
                        EnsureEpgGrabbing(service, satellite, serviceTuning, null, epgCountry, epgLanguages);
                        // This state is the marker that lets CheckAutoStopEpgGrabbing and
                        // StartScanning take the card back.
                        CardState = CardState.GrabbingEpg;
                        started = true;
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error("StartEpgGrabbingOnIdle: " + ex.ToString());
                    started = false;
                }
                finally
                {
                    if (!started && (CardState == CardState.Idle))
                    {
                        BdaGraph.IdleGraph();
                    }
                }
            }

            return started;
        }

        /// <summary>
        /// Grabs EPG from the transponder of a stream that just started, but only when the tuning
        /// allows it and the card setting is enabled. Country and languages are fetched from the
        /// host on each call.
        /// </summary>
        private void StartEpgGrabbingWithStream(Service service, Satellite satellite,
            ITuning serviceTuning, TsProgram tsProgram)
        {
            if (serviceTuning.GrabEpg && _grabEpgOnLiveTvAndRecordings)
            {
                EpgSettings epgSettings;
                using (var callback = new CardHostCallbackServiceAgent())
                {
                    epgSettings = callback.GetEpgSettings();
                }
                EnsureEpgGrabbing(service, satellite, serviceTuning, tsProgram,
                    epgSettings.Country, epgSettings.Languages);
            }
        }

        /// <summary>
        /// Creates and registers the EPG stream unless one already exists, so repeated calls keep a
        /// single EPG grab. tsProgram is null when the grab starts on an idle card. The processor
        /// is removed before it is added, so it is never registered with the parser twice.
        /// </summary>
        private void EnsureEpgGrabbing(Service service, Satellite satellite,
            ITuning tuning, TsProgram tsProgram, string epgCountry, string[] epgLanguages)
        {
            if (_cardEpgStream == null)
            {
                var cardStream = new CardEpgStream()
                {
                    CardStreamId = Guid.NewGuid(),
                    CardStreamNumber = _activeStreamsController.GetFreeStreamNumber(),
                    Created = DateTime.Now,
                    ServiceId = service.ServiceId,
                    ServiceType = service.ServiceType,
                    ServiceDisplayName = service.DisplayName,
                    ServiceLogicalChannelNumber = service.LogicalChannelNumber,
                    Tuning = tuning,
                    CardId = Card.CardId,
                    CardType = Card.CardType,
                    CardNumber = Card.CardNumber,
                    CardName = Card.Name,
                };

                // SkipDecoding is true because EPG data only has to be parsed.
                _cardEpgStream = new ActiveCardStream(cardStream,
                    tuning,
                    satellite,
                    tsProgram,
                    _epgProcessor)
                {
                    SkipDecoding = true
                };

                Logger.Verbose("Starting EPG grabbing for service 0x{0:x4}, PID 0x{1:x2}",
                    tuning.SID, tuning.EpgPid);
                // The graph is notified before the stream is added to the controller, so the
                // stream list passed to it does not yet include this stream.
                BdaGraph.OnServiceStreamStarted(_cardEpgStream, _activeStreamsController.AllStreams);
                // The parser is told which PID carries the EPG data for this tuning.
                TsParser.CurrentEpgPid = tuning.EpgPid;

                TsParser.RemoveProcessor(_epgProcessor, false);
                _epgProcessor.EpgCountry = epgCountry;
                _epgProcessor.EpgLanguages = epgLanguages;
                TsParser.AddProcessor(_epgProcessor);

                _activeStreamsController.Add(_cardEpgStream);

                Logger.Info("EPG grabbing started");
            }
        }

        /// <summary>
        /// Closes the EPG stream and detaches the processor. CloseStream sets _cardEpgStream to
        /// null, so later calls do nothing.
        /// </summary>
        private void EnsureEpgGrabberInactive()
        {
            if (_cardEpgStream != null)
            {
                _activeStreamsController.Remove(_cardEpgStream.CardStream.CardStreamId);
                CloseStream(_cardEpgStream, false);
                TsParser.RemoveProcessor(_epgProcessor, false);
            }
        }

        private void FireIdleEvent(bool idleAfterEpgProcessed)
        {
            if (Idle != null)
            {
                Idle(this, new IdleEventArgs()
                    {
                        IdleAfterEpgProcessed = idleAfterEpgProcessed
                    }
                );
            }
        }

        /// <summary>
        /// Converts each EPG channel using the card type and sends the batch to the host. Empty
        /// batches are not sent. When the processor reports that it is done, Idle(true) is raised.
        /// Exceptions are logged and do not reach the parser.
        /// </summary>
        private void _epgProcessor_EpgProcessed(object sender, EpgProcessor.EpgEventArgs e)
        {
            try
            {
                if (e.EpgChannels.Count > 0)
                {
                    using (var callback = new CardHostCallbackServiceAgent())
                    {
                        var epgChannels = new List<EpgChannel>();
                        e.EpgChannels.ForEach(c => epgChannels.Add(c.ToDataContract(Card.CardType)));
                        callback.OnEpgGrabbed(Card.CardId, epgChannels);
                    }
                }

                if (e.IsDone)
                {
                    FireIdleEvent(true);
                }
            }
            catch (Exception ex)
            {
                Logger.Error("SendEpgDataToCallback: " + ex.ToString());
            }
        }

        /// <summary>
        /// Prepares the card for ScanTransponder. A scan that is already running is restarted, and
        /// an idle EPG grab gives way, but a card with running streams is refused with CardInUse.
        /// The graph is started, the auto-stop deadline is set, and the graph is paused after a 100
        /// ms run when it is configured to pause while idle.
        /// </summary>
        internal CardError StartScanning()
        {
            CardError error = CardError.Succes;

            if (CardState == CardState.Scanning)
            {
                StopGraphGoIdle(false);
            }
            // GrabbingEpg is turned into Idle here, so only running streams block a scan.
            CheckAutoStopEpgGrabbing();

            if (CardState != CardState.Idle)
            {
                Logger.Error("Can't start scanning for services, card is in use.");
                error = CardError.CardInUse;
            }
            else
            {
                Logger.Info("Start scanning.");
                BdaGraph.RunGraph();
                CardState = CardState.Scanning;
                _scanningAutoStopDateTime = DateTime.UtcNow.AddSeconds(_autoStopScanningSeconds);
                // Running the graph for 100 ms before pausing it leaves the graph in a started
                // state that InternalScanTransponder can later run again.
                if (BdaGraph.PauseGraphWhenIdle)
                {
                    Thread.Sleep(100);
                    BdaGraph.PauseGraph();
                }
            }

            return error;
        }

        /// <summary>
        /// Hook for subclasses, called between transponders when the graph is already tuned. The
        /// default does nothing.
        /// </summary>
        protected virtual void CheckGraphStateDuringScanning(Satellite satellite, ITransponder transponder)
        {
        }

        /// <summary>
        /// Scans one transponder and collects its services and signal values. When frequencyOffset
        /// is above 0 it also scans frequency minus offset, then plus offset, and keeps the best
        /// quality and strength. The final scan at the nominal frequency starts from those values.
        /// Any exception sets CardState to Error, which makes StartStream and StartScanning refuse
        /// the card.
        /// </summary>
        internal CardError ScanTransponder(Satellite satellite, ITransponder transponder, ScanTransponderMode mode,
            int frequencyOffset, out IList<Service> services, out int signalQuality, out int signalStrength)
        {
            CardError error = CardError.Succes;
            services = new List<Service>();
            signalQuality = 0;
            signalStrength = 0;
            try
            {
                CheckAutoStopEpgGrabbing();

                if (CardState != CardState.Scanning)
                {
                    error = StartScanning();
                }

                // These hold the best values from the offset scans. They stay 0 when no offset is
                // used.
                int frequencyOffsetSignalQuality = 0;
                int frequencyOffsetSignalStrength = 0;
                CardError frequencyOffsetError = CardError.Succes;
                ITransponder frequencyOffsetTransponder = null;
                if (frequencyOffset > 0)
                {
                    // First scan a lower frequency.
                    frequencyOffsetTransponder = (ITransponder)transponder.Clone();
                    // Example: a frequency of 394000 with an offset of 2000 scans 392000 first,
                    // then 396000, then 394000. The same services list collects all three results.
                    frequencyOffsetTransponder.Frequency = transponder.Frequency - frequencyOffset;
                    frequencyOffsetError =
                        InternalScanTransponder(satellite, frequencyOffsetTransponder, mode, services,
                        ref frequencyOffsetSignalQuality, ref frequencyOffsetSignalStrength);
                    // The higher side is tried only when the lower scan either worked or found no
                    // signal. Errors such as CardInUse skip it and the final scan.
                    if ((frequencyOffsetError == CardError.Succes) || (frequencyOffsetError == CardError.NoSignal))
                    {
                        // Then scan higher frequency, don't parse services again.
                        int higherSignalQuality = frequencyOffsetSignalQuality;
                        int higherSignalStrength = frequencyOffsetSignalStrength;
                        // Clone keeps every other transponder parameter. Only the frequency moves.
                        frequencyOffsetTransponder.Frequency = transponder.Frequency + frequencyOffset;
                        if (InternalScanTransponder(satellite, frequencyOffsetTransponder, mode, services,
                            ref higherSignalQuality, ref higherSignalStrength) == CardError.Succes)
                        {
                            frequencyOffsetError = CardError.Succes;
                        }
                        // Use best results for final scan.
                        frequencyOffsetSignalQuality = Math.Max(frequencyOffsetSignalQuality, higherSignalQuality);
                        frequencyOffsetSignalStrength = Math.Max(frequencyOffsetSignalStrength, higherSignalStrength);
                    }
                }

                // When an offset scan failed with another error, no final scan is made and that
                // error is not copied into error.
                if ((frequencyOffsetError == CardError.Succes) || (frequencyOffsetError == CardError.NoSignal))
                {
                    // Do final scan. Prime the result signals with good results of a possible earlier offset scan.
                    signalQuality = frequencyOffsetSignalQuality;
                    signalStrength = frequencyOffsetSignalStrength;
                    // Passing the primed values lets ProcessScannedService replace services only
                    // when this scan's signal is at least as good.
                    error = InternalScanTransponder(satellite, transponder, mode, services,
                        ref signalQuality, ref signalStrength);
                    // Example: the lower offset had no signal, the higher one locked, and the
                    // final scan reports NoSignal. The higher scan set frequencyOffsetError to
                    // Succes, so the result becomes Succes.
                    if ((frequencyOffset > 0) && (frequencyOffsetError == CardError.Succes))
                    {
                        // If the frequency offset scan did get a signal on either side, let's ignore
                        // a NoSignal error for the final transponder result.
                        error = CardError.Succes;
                    }
                }

                // Both values are capped at 100. Example: a final quality of 40 and an offset best
                // of 70 give 70.
                signalQuality = Math.Min(100, Math.Max(signalQuality, frequencyOffsetSignalQuality));
                signalStrength = Math.Min(100, Math.Max(signalStrength, frequencyOffsetSignalStrength));
            }
            catch (Exception ex)
            {
                Logger.Error("ScanTransponder: " + ex.ToString());
                CardState = CardState.Error;
                error = CardError.Unknown;
            }

            return error;
        }

        /// <summary>
        /// Tunes one frequency and gathers services. The PID filter is off so every table reaches
        /// the parser. It waits until the scan processor's deadline, stopping early on NoSignal.
        /// Services are read from the NIT or from PAT/SDT according to mode. Afterwards the filter
        /// is restored, EPG grabbing is stopped and the graph may be paused. It needs CardState
        /// Scanning.
        /// </summary>
        private CardError InternalScanTransponder(Satellite satellite, ITransponder transponder, ScanTransponderMode mode,
            IList<Service> services, ref int signalQuality, ref int signalStrength)
        {
            CardError error = CardError.Succes;

            // DVB-C cards always use PAT/SDT, whatever mode the caller asked for.
            if (Card.CardType == CardType.DvbC)
            {
                mode = ScanTransponderMode.PatSdt;
            }

            if (CardState != CardState.Scanning)
            {
                Logger.Error("Can't scan transponder, StartScanning() was not called.");
                error = CardError.CardInUse;
            }
            else
            {
                try
                {
                    // A graph that is not in the Tuned state is run first. Otherwise subclasses
                    // get a chance to check it between transponders.
                    if (BdaGraph.GraphState != BdaGraphState.Tuned)
                    {
                        BdaGraph.RunGraph();
                    }
                    else
                    {
                        CheckGraphStateDuringScanning(satellite, transponder);
                    }
                    // Without the filter, the PAT, SDT, NIT and PMT of the whole transponder reach
                    // the scan processor.
                    TsParser.DisablePidFilter();

                    // Tune to the frequency.
                    if (!TuneGraphTo(satellite, transponder, null))
                    {
                        // A null tuning leaves the parser's text encoding at its default for the
                        // scan.
                        error = CardError.NoSignal;
                    }

                    if (error == CardError.Succes)
                    {
                        if (BdaGraph.WaitForSignalLock())
                        {
                            // The values passed in are kept as the comparison baseline, and this
                            // scan's own values are reported back to the caller.
                            int previousSignalQuality = signalQuality;
                            int previousSignalStrength = signalStrength;
                            signalQuality = BdaGraph.SignalQuality;
                            signalStrength = BdaGraph.SignalStrength;

                            TsProcessor rawDataDumpProcessor = null;
                            var scanProcessor = new ScanProcessor();
                            // The raw dump happens only when DumpScanTSToFolder names a folder
                            // that exists. An older dump of the same transponder is deleted first,
                            // so the file holds only this scan.
                            if (!String.IsNullOrEmpty(Properties.Settings.Default.DumpScanTSToFolder)
                                && Directory.Exists(Properties.Settings.Default.DumpScanTSToFolder))
                            {
                                string fileName = Path.Combine(Properties.Settings.Default.DumpScanTSToFolder,
                                    Utility.MakeValidFileName("scandump-" + transponder.ToString() + ".ts"));
                                if (File.Exists(fileName))
                                {
                                    File.Delete(fileName);
                                }
                                rawDataDumpProcessor = new DumpProcessor()
                                {
                                    OutputFileName = fileName
                                };
                                Logger.Verbose("Dumping raw TS data to '{0}'", fileName);
                            }

                            try
                            {
                                // Set up TS multiplexer.
                                SetPidFilter();
                                // Clears parser state from the previous frequency, so tables from
                                // it are not mixed into this scan.
                                TsParser.Reset();
                                scanProcessor.SetScanningTimeoutSeconds(GetDoubleSetting("TimeoutScanTransponderSeconds"));
                                TsParser.AddProcessor(scanProcessor);
                                if (rawDataDumpProcessor != null)
                                {
                                    TsParser.AddProcessor(rawDataDumpProcessor);
                                }
                                // Packets buffered before the retune are dropped on the next
                                // callback.
                                _resetAsyncPacketsBuffer = true;

                                // Wait for NIT and/or PAT/SDT info..
                                var noSignalUntilTime = DateTime.UtcNow.Add(TimeSpan.FromSeconds(GetDoubleSetting("TimeoutNoSignalSeconds")));
                                // Polls every 100 ms until the scan processor's deadline. NoSignal
                                // is reported only after the no-signal grace period, so a slow
                                // lock is not treated as a dead frequency.
                                while (DateTime.UtcNow < scanProcessor.MaxScanningUntilTime)
                                {
                                    if (TsParser.NoSignal && (DateTime.UtcNow > noSignalUntilTime))
                                    {
                                        Logger.Info("No signal");
                                        error = CardError.NoSignal;
                                        break;
                                    }
                                    Thread.Sleep(100);
                                }

                                // Even after a NoSignal break, the services found so far are still
                                // processed below.
                                bool processPat = ((mode & ScanTransponderMode.PatSdt) != 0); // Default
                                // NitOnly uses NIT results when any exist. With no NIT data it
                                // falls back to PAT/SDT when PatSdt is also set in mode.
                                if ((mode & ScanTransponderMode.NitOnly) != 0)
                                {
                                    var foundNitDeliverySystems = scanProcessor.GetFoundNitDeliverySystems();
                                    if (foundNitDeliverySystems.Count > 0)
                                    {
                                        processPat = false;
                                        foreach (var foundNitDeliverySystem in foundNitDeliverySystems)
                                        {
                                            ProcessScannedServices(services, foundNitDeliverySystem.TsPrograms,
                                                transponder,
                                                foundNitDeliverySystem,
                                                signalQuality, signalStrength,
                                                previousSignalQuality, previousSignalStrength);
                                        }
                                    }
                                }

                                if (processPat)
                                {
                                    var foundTsPrograms = scanProcessor.GetFoundTsPrograms();
                                    ProcessScannedServices(services, foundTsPrograms,
                                        transponder, null, // No NIT for PAT
                                        signalQuality, signalStrength,
                                        previousSignalQuality, previousSignalStrength);
                                }

                                // A successful scan moves the auto-stop deadline, so a scan
                                // session that keeps going stays in Scanning.
                                _scanningAutoStopDateTime = DateTime.UtcNow.AddSeconds(_autoStopScanningSeconds);
                            }
                            finally
                            {
                                // Both processors are removed even when an exception is thrown, so
                                // the next scan starts with a clean parser.
                                TsParser.RemoveProcessor(scanProcessor, true);
                                if (rawDataDumpProcessor != null)
                                {
                                    TsParser.RemoveProcessor(rawDataDumpProcessor, true);
                                }
                            }
                        }
                        else
                        {
                            error = CardError.NoSignal;
                        }
                    }
                }
                finally
                {
                    // Runs for every tuned attempt, so the filter, the EPG state and the pause
                    // policy are restored even after an exception.
                    TsParser.EnablePidFilter();
                    EnsureEpgGrabberInactive();
                    if (BdaGraph.PauseGraphWhenIdle)
                    {
                        BdaGraph.PauseGraph();
                    }
                }
            }
            return error;
        }

        /// <summary>
        /// Turns scanned programs into services. Services found through the NIT are typed by their
        /// service-type code into Tv or Radio. Services found through PAT/SDT are typed by their
        /// streams: any video stream makes a Tv service, audio alone makes a Radio service.
        /// Programs that match neither are skipped. Each kept service gets a tuning filled from the
        /// program and is then merged into services.
        /// </summary>
        private void ProcessScannedServices(IList<Service> services, IList<TsProgram> programs,
            ITransponder transponder, NitDeliverySystem nitDeliverySystem,
            int signalQuality, int signalStrength,
            int previousSignalQuality, int previousSignalStrength)
        {
            if (programs.Count > 0)
            {
                Logger.Verbose("Found {0} services on {1}:", programs.Count, transponder.ToString());
                // The NIT tuning header is logged once, before the first kept service of this
                // delivery system.
                bool firstNitTuning = (nitDeliverySystem != null);
                foreach (var program in programs)
                {
                    // A missing or blank name becomes "SID:" plus the decimal service id, so
                    // ServiceId 1234 is shown as "SID:1234".
                    string name = (program.ServiceName == null ? String.Empty : program.ServiceName.Trim());
                    var service = new Service()
                    {
                        DisplayName = (String.IsNullOrEmpty(name) ? "SID:" + program.ServiceId.ToString() : name),
                        LogicalChannelNumber = program.LogicalChannelNumber
                    };

                    bool skip = true;
                    if (nitDeliverySystem != null)
                    {
                        // Only the listed service-type codes are kept, mapped either to Tv or to
                        // Radio. Any other code is skipped.
                        if ((program.ServiceType == 25) ||
                            (program.ServiceType == 22) ||
                            (program.ServiceType == 1) ||
                            (program.ServiceType == 17) ||
                            (program.ServiceType == 164) ||
                            (program.ServiceType == 168) ||
                            (program.ServiceType == 154) ||
                            (program.ServiceType == 138))
                        {
                            service.ServiceType = ServiceType.Tv;
                            skip = false;
                        }
                        else if ((program.ServiceType == 10) ||
                            (program.ServiceType == 2))
                        {
                            service.ServiceType = ServiceType.Radio;
                            skip = false;
                        }
                        else
                        {
                            skip = true;
                        }
                    }
                    else
                    {
                        // Video takes priority: the loop stops at the first video stream, while
                        // audio only sets Radio and keeps looking.
                        foreach (var tsStream in program.Streams)
                        {
                            if (tsStream.IsVideo)
                            {
                                service.ServiceType = ServiceType.Tv;
                                skip = false;
                                break;
                            }
                            else if (tsStream.IsAudio)
                            {
                                service.ServiceType = ServiceType.Radio;
                                skip = false;
                            }
                        }
                    }

                    if (!skip)
                    {
                        // The subclass builds the base tuning, and the program's ids, name and
                        // encryption flag are written over it below.
                        var tuning = InitAndGetScannedServiceTuning(service, transponder);
                        if (nitDeliverySystem != null)
                        {
                            UpdateServiceTuningForNit(tuning, nitDeliverySystem);
                        }
                        tuning.IsFreeToAir = program.FreeToAir;
                        tuning.Name = service.DisplayName;
                        tuning.ONID = program.NetworkId;
                        tuning.ProviderName = program.ProviderName;
                        tuning.SID = program.ServiceId;
                        tuning.TSID = program.TransportStreamId;
                        tuning.LogicalChannelNumber = program.LogicalChannelNumber;

                        if (firstNitTuning)
                        {
                            Logger.Verbose("NIT services on: {0}", tuning.ToString());
                            firstNitTuning = false;
                        }
                        Logger.Verbose("  ONID:0x{0:x4} TSID:0x{1:x4} SID:0x{2:x4} {3}{4}{5}",
                            program.NetworkId,
                            program.TransportStreamId,
                            program.ServiceId,
                            program.LogicalChannelNumber.HasValue ? "#" + program.LogicalChannelNumber.ToString() + " - " : String.Empty,
                            program.ServiceName,
                            String.IsNullOrEmpty(program.ProviderName) ? String.Empty : " (" + program.ProviderName + ")");
                        // Merged into the list instead of simply appended, because offset scans
                        // can report the same service more than once.
                        ProcessScannedService(services, service, tuning,
                            signalQuality, signalStrength,
                            previousSignalQuality, previousSignalStrength);
                    }
                }
            }
        }

        /// <summary>
        /// Merges one service into the list, identifying services by ONID, SID and TSID. An
        /// existing entry is replaced when this scan's quality or strength is at least as good as
        /// the baseline, and new services are appended. Example: found first with quality 60, then
        /// again by the final scan with quality 70 against a baseline of 60, the service is
        /// replaced.
        /// </summary>
        private void ProcessScannedService(IList<Service> services,
            Service service, ITuning tuning,
            int signalQuality, int signalStrength,
            int previousSignalQuality, int previousSignalStrength)
        {
            Service foundService = null;
            foreach (var foundCurrentService in services)
            {
                // The stored tuning is looked up again through the subclass for each comparison.
                var foundTuning = GetTuningForService(foundCurrentService);
                if (foundTuning.ONID == tuning.ONID &&
                    foundTuning.SID == tuning.SID &&
                    foundTuning.TSID == tuning.TSID)
                {
                    foundService = foundCurrentService;
                    break;
                }
            }

            if (foundService != null)
            {
                if ((signalQuality >= previousSignalQuality) || (signalStrength >= previousSignalStrength))
                {
                    services.Remove(foundService);
                    services.Add(service);
                }
            }
            else
            {
                services.Add(service);
            }
        }

        /// <summary>
        /// Tune graph to frequency and program.
        /// </summary>
        private bool TuneGraphTo(Satellite satellite, ITransponder transponder, ITuning tuning)
        {
            // The text encoding is set from the tuning's code page only when tuning succeeded and
            // a code page is given. In every other case, scans included, the parser's encoding is
            // reset.
            bool tuned = BdaGraph.Tune(satellite, transponder, tuning);
            if (tuned && (tuning != null) && (tuning.TextEncodingCodePage != null))
            {
                TsParser.SetCurrentTextEncoding(tuning.TextEncodingCodePage.Value);
            }
            else
            {
                TsParser.ResetCurrentTextEncoding();
            }
            return tuned;
        }

        /// <summary>
        /// Stops a scan whose deadline has passed, without raising Idle, and then also lets an idle
        /// EPG grab give way.
        /// </summary>
        private void CheckAutoStopScanning()
        {
            if ((CardState == CardState.Scanning) && (DateTime.UtcNow >= _scanningAutoStopDateTime))
            {
                StopGraphGoIdle(false);
            }

            CheckAutoStopEpgGrabbing();
        }

        /// <summary>
        /// An EPG grab on an idle card is stopped as soon as any other request arrives, so it never
        /// blocks streams or scans.
        /// </summary>
        private void CheckAutoStopEpgGrabbing()
        {
            if (CardState == CardState.GrabbingEpg)
            {
                StopGraphGoIdle(false);
            }
        }

        /// <summary>
        /// Unlike the auto-stop, this raises Idle. Calling it when the card is not scanning has no
        /// effect and still returns Succes.
        /// </summary>
        internal CardError StopScanning()
        {
            if (CardState == CardState.Scanning)
            {
                Logger.Info("Stop scanning.");
                StopGraphGoIdle();
            }
            return CardError.Succes;
        }
        #endregion Methods

        #region Unmanaged

        #region IStreamProcessorCallback Members

        /// <summary>
        /// Called with count whole packets, so count times TsPacket.Length bytes are passed on. A
        /// pending reset is applied here, before the new packets are copied, which drops anything
        /// buffered from before the last tune. It always returns 0.
        /// </summary>
        public unsafe int OnPacketsReceived(IntPtr data, int count)
        {
            if (_packetsPerSecondPerformanceCounter != null)
            {
                _packetsPerSecondPerformanceCounter.IncrementBy(count);
            }

            // The flag is set on tuning threads and cleared here, so the reset happens only once,
            // right before the first packets after a tune.
            if (_resetAsyncPacketsBuffer)
            {
                _asyncPacketsThread.Reset();
                _resetAsyncPacketsBuffer = false;
            }

            _asyncPacketsThread.ProcessPackets((byte*)data, count * TsPacket.Length);

            return 0;
        }

        /// <summary>
        /// Clears the parser state when the stream source reports a reset. It returns 0.
        /// </summary>
        public int OnReset()
        {
            TsParser.Reset();

            return 0;
        }

        #endregion

        #endregion Unmanaged

        #region IDisposable Members

        /// <summary>
        /// Dispose(false) only marks the object as disposed. The unmanaged packet blocks belong to
        /// the packet thread and are freed when that thread ends.
        /// </summary>
        ~CardBase()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected bool IsDisposed { get; set; }

        /// <summary>
        /// Releases everything, and the order matters: RTSP registration is dropped first, then all
        /// streams are closed while graph and parser still exist, then the graph is disposed, then
        /// the packet thread is stopped. Only after that are the parser, events and counter
        /// released. The events are closed after the thread stops because parser handlers set them.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!IsDisposed)
            {
                if (disposing)
                {
                    // We don't need to track the RTSP streams anymore, because we're closing everything here.
                    if (Properties.Settings.Default.RtspStreamingEnabled)
                    {
                        StreamingServerHost.Instance.UnregisterApplication(_rtspApplicationName);
                    }
                    // Streams are closed before the graph is disposed, because CloseStream
                    // notifies the graph and updates its PID filter.
                    CloseAllStreams();
                    if (BdaGraph != null)
                    {
                        BdaGraph.Dispose();
                        BdaGraph = null;
                    }
                    // With the graph gone no packets arrive; the packet thread's last drain still
                    // reaches the parser before it is disposed, and its own finally block frees the
                    // unmanaged buffers.
                    _asyncPacketsThread.Stop(true);
                    // The EPG processor is removed separately because no stream may be holding it
                    // at this point.
                    if (TsParser != null)
                    {
                        TsParser.RemoveProcessor(_epgProcessor, true);
                        TsParser.PmtReceived -= new EventHandler<TsParser.TsProgramEventArgs>(TsParser_PmtReceived);
                        TsParser.PidFilterChanged -= new EventHandler(TsParser_PidFilterChanged);
                        TsParser.Dispose();
                        TsParser = null;
                    }
                    if (_processingStartedEvent != null)
                    {
                        _processingStartedEvent.Close();
                        _processingStartedEvent = null;
                    }
                    if (_pidFilterChangedEvent != null)
                    {
                        _pidFilterChangedEvent.Close();
                        _pidFilterChangedEvent = null;
                    }
                    if (_foundTsProgramPmtEvent != null)
                    {
                        _foundTsProgramPmtEvent.Close();
                        _foundTsProgramPmtEvent = null;
                    }
                    _epgProcessor.EpgProcessed -= new EventHandler<EpgProcessor.EpgEventArgs>(_epgProcessor_EpgProcessed);
                    if (_packetsPerSecondPerformanceCounter != null)
                    {
                        _packetsPerSecondPerformanceCounter.Dispose();
                    }
                }
            }
            // Set outside the disposing check, so a finalizer run also marks the object as
            // disposed and a later Dispose call does nothing.
            IsDisposed = true;
        }

        #endregion IDisposable Members
    }
}
