/*
 * Collects EPG sections from a set of PIDs on the packet thread and hands the complete section
 * bytes to a low-priority worker thread. The worker parses them into EpgChannel lists and raises
 * EpgProcessed in batches. OnBeforeAdded queues a reset marker and registers the PIDs.
 * ProcessPacket checks timeouts every 101 packets; once no new section has been parsed for 30
 * seconds, or 5 minutes have passed since the reset, it queues a send-remaining marker, which
 * fires a final IsDone batch, and stops grabbing. The worker skips sections it has already seen,
 * keyed by their MD5 hash.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

using BelveNo.Common;
using BelveNo.Common.Logging;
using BelveNo.Common.Threading;
using BelveNo.DataContracts;
using BelveNo.Recorder.Graph.TransportStream.Epg;

namespace BelveNo.Recorder.Graph.TransportStream.Processors
{
    public class EpgProcessor : TsProcessor
    {
        /// <summary>
        /// Carries one batch of parsed channels. IsDone is true only for the final batch queued
        /// when grabbing stops, and that batch may hold an empty list.
        /// </summary>
        public class EpgEventArgs : EventArgs
        {
            public EpgEventArgs(List<EpgChannel> epgChannels, bool isDone)
            {
                this.EpgChannels = epgChannels;
                this.IsDone = isDone;
            }

            public List<EpgChannel> EpgChannels { get; private set; }

            public bool IsDone { get; private set; }
        }

        /// <summary>
        /// Only consumer of the section queue. Parsing, deduplication, batching and raising
        /// EpgProcessed all happen on this thread, so _epgChannels and the hash dictionary are
        /// touched by no other code in this class.
        /// </summary>
        private class EpgProcessingThread : WorkerThread
        {
            /// <summary>
            /// Milliseconds Run waits for a stop request or a wake-up before it polls the queue
            /// again. New data normally wakes it earlier through _sectionsChangedEvent.
            /// </summary>
            private const int _interval = 5000;

            /// <summary>
            /// Total program count across all channels that triggers a partial EpgProcessed event.
            /// For example, channels holding 100, 90 and 70 programs (260 in all) flush at once.
            /// </summary>
            private const int _programsBatchSize = 250;

            private EpgProcessor _epgProcessor;
            
            private Encoding _defaultTextEncoding;
            private string _epgCountry;
            private string[] _epgLanguages;

            /// <summary>
            /// Gathers parsed channels until FireEpgProcessed hands the list to subscribers and
            /// replaces it with a new one, so a handed-off list is never changed again here.
            /// </summary>
            private List<EpgChannel> _epgChannels = new List<EpgChannel>();

            /// <summary>
            /// Shared with the packet thread under _sectionsToImportLock. It holds the raw section
            /// bytes and also the zero- and one-byte marker arrays.
            /// </summary>
            private List<byte[]> _sectionsToImport = new List<byte[]>();
            private object _sectionsToImportLock = new object();

            private MD5CryptoServiceProvider _md5;
            private AutoResetEvent _sectionsChangedEvent;
            private bool _processedNewSection;

            /// <summary>
            /// Hex MD5 of each section seen, mapped to the UTC time it was first seen. Repeated
            /// sections are skipped, and entries are pruned only during a reset.
            /// </summary>
            private Dictionary<string, DateTime> _processedSectionMd5s = new Dictionary<string, DateTime>();

            // NOTE: trigger reset when section data length == 0!
            private byte[] _resetGrabberSection = new byte[0];
            /// <summary>
            /// Marker that makes Run flush the remaining channels with IsDone true. Markers are
            /// told apart by length alone, so sections of length 0 or 1 are never parsed.
            /// </summary>
            private byte[] _sendRemainingDataSection = new byte[1];

            public EpgProcessingThread(EpgProcessor epgProcessor) : base("EPG Processing", System.Threading.ThreadPriority.Lowest)
            {
                _epgProcessor = epgProcessor;
            }

            /// <summary>
            /// The settings are assigned at once, so sections still queued ahead of the reset
            /// marker are also parsed with the new values.
            /// </summary>
            public void ResetGrabberAsync(Encoding encoding, string epgCountry, string[] epgLanguages)
            {
                _defaultTextEncoding = encoding;
                _epgCountry = epgCountry;
                _epgLanguages = epgLanguages;
                this.ImportSectionAsync(_resetGrabberSection);
                // The event stays null until Run creates it. The queued marker is still picked up
                // on the worker's first pass, because Run drains the queue before its first wait.
                if (_sectionsChangedEvent != null)
                {
                    _sectionsChangedEvent.Set();
                }
            }

            public void SendRemainingDataAsync()
            {
                this.ImportSectionAsync(_sendRemainingDataSection);
                if (_sectionsChangedEvent != null)
                {
                    _sectionsChangedEvent.Set();
                }
            }

            /// <summary>
            /// Called from the packet thread. Adding the item and signalling happen under the same
            /// lock that Run takes to swap out the queue, so no item is lost between the swap and
            /// the wait.
            /// </summary>
            public void ImportSectionAsync(byte[] sectionData)
            {
                lock (_sectionsToImportLock)
                {
                    _sectionsToImport.Add(sectionData);
                    if (_sectionsChangedEvent != null)
                    {
                        _sectionsChangedEvent.Set();
                    }
                }
            }

            /// <summary>
            /// The getter returns true at most once after a new section was parsed and clears the
            /// flag on that read, so ProcessPacket's periodic check sees only sections parsed since
            /// its previous check.
            /// </summary>
            public bool ProcessedNewSection
            {
                get
                {
                    if (_processedNewSection)
                    {
                        _processedNewSection = false;
                        return true;
                    }
                    return false;
                }
                set
                {
                    _processedNewSection = true;
                }
            }

            protected override void Run()
            {
                // Creating the hash provider and the event under the queue lock pairs with the
                // null checks in the producers: a producer sees either no event or a fully created
                // one.
                lock (_sectionsToImportLock)
                {
                    _md5 = new MD5CryptoServiceProvider();
                    _sectionsChangedEvent = new AutoResetEvent(false);
                }
                try
                {
                    bool stop = false;
                    while (!stop)
                    {
                        List<byte[]> datas = null;
                        lock (_sectionsToImportLock)
                        {
                            if (_sectionsToImport.Count > 0)
                            {
                                // The queue is copied and cleared under the lock, and the items
                                // are processed outside it, so the packet thread is not blocked
                                // while sections are parsed.
                                datas = new List<byte[]>(_sectionsToImport);
                                _sectionsToImport.Clear();
                            }
                        }
                        if (datas != null)
                        {
                            foreach (byte[] data in datas)
                            {
                                // A reset first flushes what was gathered as a partial batch, then
                                // clears the channels and prunes old hashes.
                                if (data.Length == _resetGrabberSection.Length)
                                {
                                    this.FireEpgProcessed(false);
                                    this.ResetGrabber();
                                }
                                else if (data.Length == _sendRemainingDataSection.Length)
                                {
                                    this.FireEpgProcessed(true);
                                }
                                else
                                {
                                    this.ProcessSection(data);
                                }

                                // Stop is checked after each item, so a stop request ends a long
                                // batch early; the rest of the copied list is dropped.
                                stop = this.StopThreadEvent.WaitOne(0);
                                if (stop)
                                {
                                    break;
                                }
                            }
                        }

                        if (!stop)
                        {
                            // WaitAny returns 0 only when the stop event is signalled. A signalled
                            // _sectionsChangedEvent and the 5-second timeout both loop back to
                            // drain the queue.
                            stop = (0 == WaitHandle.WaitAny(new WaitHandle[] { this.StopThreadEvent, _sectionsChangedEvent }, _interval, false));
                        }
                    }
                }
                    catch (Exception ex)
                {
                    // Any exception that reaches this point ends the worker thread, and only its
                    // message is logged.
                    Logger.Error("EpgProcessor: fatal error grabbing EPG: " + ex.Message);
                }
                finally
                {
                    _sectionsChangedEvent.Close();
                    _md5.Clear();
                }
            }

            private void ResetGrabber()
            {
                _epgChannels.Clear();
                this.RemoveOldMd5Checksums();
            }

            private void ProcessSection(byte[] sectionData)
            {
                // The key is the hex text of the MD5 of the full section bytes, so only
                // byte-identical sections count as duplicates.
                string md5 = BelveNo.Common.Utility.ByteArrayToHex(_md5.ComputeHash(sectionData));
                if (!_processedSectionMd5s.ContainsKey(md5))
                {
                    try
                    {
                        // The hash is recorded before parsing, so a section whose parse throws
                        // stays marked as seen and is skipped on repeats until it is pruned.
                        _processedSectionMd5s.Add(md5, DateTime.UtcNow);

                        // The constructed object is not kept. Results are read back from
                        // _epgChannels, which the constructor receives.
                        new EitSection(_epgChannels, sectionData, _defaultTextEncoding, _epgCountry, _epgLanguages);

                        this.ProcessedNewSection = true;

                        int count = 0;
                        _epgChannels.ForEach(delegate(EpgChannel c) { count += c.Programs.Count; });
                        if (count >= _programsBatchSize)
                        {
                            this.FireEpgProcessed(false);
                        }
                    }
                    catch
                    {
                    }
                }
            }

            private void FireEpgProcessed(bool isDone)
            {
                // A partial flush is skipped when nothing was gathered, but a done flush always
                // fires so that subscribers learn grabbing has ended.
                if (isDone || _epgChannels.Count > 0)
                {
                    EpgEventArgs args = new EpgEventArgs(_epgChannels, isDone);
                    // The list is replaced rather than cleared, because the args keep a reference
                    // to the old one.
                    _epgChannels = new List<EpgChannel>();
                    if (_epgProcessor.EpgProcessed != null)
                    {
                        // Subscribers run on the worker thread, not on the thread that feeds
                        // packets.
                        _epgProcessor.EpgProcessed(_epgProcessor, args);
                    }
                }
            }

            private void RemoveOldMd5Checksums()
            {
                // Only entries first seen more than 12 hours ago are dropped. For example, a reset
                // at 20:00 UTC keeps hashes first seen after 08:00, and those sections are still
                // skipped when they repeat.
                DateTime removeMd5sBeforeTime = DateTime.UtcNow.AddHours(-12);
                List<string> oldMd5s = _processedSectionMd5s.Where(kv => kv.Value < removeMd5sBeforeTime).Select(kv => kv.Key).ToList();
                oldMd5s.ForEach(delegate(string md5)
                {
                    _processedSectionMd5s.Remove(md5);
                });
            }
        }

        /// <summary>
        /// Seconds without a newly parsed section after which ProcessPacket ends grabbing.
        /// </summary>
        private const int _epgIdleTimeoutSeconds = 30;
        /// <summary>
        /// Limit counted from the last reset. ClearGrabber sets it to DateTime.MaxValue, so it
        /// applies only between ResetGrabber and the next clear.
        /// </summary>
        private const int _epgGrabbingTimeoutMinutes = 5;

        /// <summary>
        /// Maps each filtered EPG PID to the TsSection that assembles its packets into sections.
        /// </summary>
        private Dictionary<int, TsSection> _epgSections = new Dictionary<int, TsSection>();

        private EpgProcessingThread _epgProcessingThread;

        private DateTime _epgIdleTimeout;
        private DateTime _epgGrabbingTimeout;

        private object _syncLock = new object();

        /// <summary>
        /// Counts packets between timeout checks, so the clock and the worker flag are read only
        /// once per 101 packets.
        /// </summary>
        private int _timeCheckCounter;

        /// <summary>
        /// The worker starts here and runs until Dispose, even while the processor is not attached
        /// to a parser.
        /// </summary>
        public EpgProcessor()
        {
            _epgProcessingThread = new EpgProcessingThread(this);
            _epgProcessingThread.Start();
        }

        internal override void OnBeforeAdded()
        {
            lock (_syncLock)
            {
                // The reset marker is queued before the PIDs are registered again, so sections
                // from the new PID set land behind it and fill a cleared channel list.
                _epgProcessingThread.ResetGrabberAsync(this.TsParser.CurrentTextEncoding, this.EpgCountry, this.EpgLanguages);
                this.ResetGrabber();
            }
        }

        internal override void OnAfterRemoved()
        {
            lock (_syncLock)
            {
                this.ClearGrabber();
            }
        }

        private void ResetGrabber()
        {
            // ClearGrabber leaves the idle timeout at now plus 30 seconds, which the first 30
            // seconds of grabbing rely on.
            this.ClearGrabber();

            // A PID that is already present is added only once.
            this.AddEpgPid(this.TsParser.CurrentEpgPid);
            this.AddEpgPid(3842);
            this.AddEpgPid(3003);

            // A copy of the keys is passed, so the filter does not hold the live dictionary key
            // collection.
            this.AddPidsToFilter(new List<int>(_epgSections.Keys));

            // Overrides the DateTime.MaxValue set by ClearGrabber above.
            _epgGrabbingTimeout = DateTime.UtcNow.AddMinutes(EpgProcessor._epgGrabbingTimeoutMinutes);

            this.GrabEpg = true;
            _timeCheckCounter = 0;
        }

        private void AddEpgPid(int pid)
        {
            if (!_epgSections.ContainsKey(pid))
            {
                _epgSections.Add(pid, new TsSection(pid));
            }
        }

        private void ClearGrabber()
        {
            // Removes every EPG PID from the filter before forgetting them, then disables the
            // overall limit. GrabEpg is left unchanged.
            this.RemovePidsFromFilter(new List<int>(_epgSections.Keys));
            _epgSections.Clear();

            _epgIdleTimeout = DateTime.UtcNow.AddSeconds(_epgIdleTimeoutSeconds);
            _epgGrabbingTimeout = DateTime.MaxValue;
        }

        public event EventHandler<EpgEventArgs> EpgProcessed;

        public bool GrabEpg { get; private set; }

        public string EpgCountry { get; set; }

        public string[] EpgLanguages { get; set; }

        private void StopEpgGrabbing()
        {
            lock (_syncLock)
            {
                this.GrabEpg = false;
                this.ClearGrabber();
            }
        }

        internal override unsafe void ProcessPacket(byte* packet)
        {
            if (this.GrabEpg)
            {
                // Pre-increment: the counter passes 100 on the 101st packet after the last check.
                if (++_timeCheckCounter > 100)
                {
                    DateTime now = DateTime.UtcNow;
                    // Reading the property clears the worker's flag, so each check looks only at
                    // sections parsed since the previous check.
                    if (_epgProcessingThread.ProcessedNewSection)
                    {
                        _epgIdleTimeout = now.AddSeconds(_epgIdleTimeoutSeconds);
                    }
                    else if (now > _epgIdleTimeout || now > _epgGrabbingTimeout)
                    {
                        // Reached only when no section arrived since the previous check and a
                        // limit has passed, so the 5-minute limit is tested only on such checks.
                        // The done marker is queued before the PIDs are cleared.
                        _epgProcessingThread.SendRemainingDataAsync();
                        this.StopEpgGrabbing();
                    }
                    _timeCheckCounter = 0;
                }
            }

            // Tested again because the check above may just have stopped grabbing and cleared
            // _epgSections.
            if (this.GrabEpg)
            {
                int pid = TsPacket.GetPid(packet);
                if (_epgSections.ContainsKey(pid))
                {
                    // TsSection calls back with its state, and only complete sections are queued
                    // for the worker.
                    _epgSections[pid].ProcessPacket(packet, (TsSection s) =>
                    {
                        if (s.IsComplete)
                        {
                            _epgProcessingThread.ImportSectionAsync(s.SectionData);
                        }
                    });
                }
            }
        }

        #region IDisposable members

        protected override void Dispose(bool disposing)
        {
            if (!this.IsDisposed)
            {
                if (disposing)
                {
                    // Stops the worker thread only on an explicit dispose; the finalizer path
                    // leaves it running.
                    _epgProcessingThread.Stop(true);
                }
            }
            base.Dispose(disposing);
        }

        #endregion
    }
}
