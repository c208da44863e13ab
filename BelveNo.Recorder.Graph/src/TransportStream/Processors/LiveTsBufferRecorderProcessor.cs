/*
 * Records a live transport stream into a ring of fixed-size .ts files plus a small index file that
 * lists the ring's names and the latest write offset. Bytes handed down by the demux base arrive
 * in WriteBytes and are gathered into one of a pool of I/O buffers. Each full chunk goes to
 * WriteBuffer, which splits it across the end of the current file, rotates to the already opened
 * next file and rewrites the index. WriteBuffer relies on the handles and base name set up by
 * EnsureOutputFile, which needs OutputFileName. The chunk starts small, grows by one packet per
 * second, and shrinks back after a PMT for this service.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using BelveNo.Common.Logging;
using BelveNo.Recorder.Constants;
using BelveNo.Recorder.Graph.IO;
using BelveNo.Recorder.Graph.Properties;
using Microsoft.Win32.SafeHandles;
using System.Text;

namespace BelveNo.Recorder.Graph.TransportStream.Processors
{
    public class LiveTsBufferRecorderProcessor : TsDemuxProcessorBase
    {
        public const string Extension = ".tsbuffer";

        /// <summary>
        /// Delay before the first one-packet growth of the chunk, counted from opening the output
        /// or from a PMT for this service.
        /// </summary>
        private const int _firstBufferIncreaseAfterSeconds = 10;

        /// <summary>
        /// Delay between later growth steps; growth is only checked after a write, so it happens at
        /// most once per second.
        /// </summary>
        private const int _nextBufferIncreaseAfterSeconds = 1;

        private bool _useAsyncIO;

        /// <summary>
        /// Pool of packet buffers used round robin; each is sized to _maxTsBufferSize, so the chunk
        /// can grow to that size without reallocating.
        /// </summary>
        private List<IPacketsIOBuffer> _ioBuffers = new List<IPacketsIOBuffer>(20);

        private int _ioBufferIndex;

        private int _tsBufferSize;

        private int _maxTsBufferSize;

        private IntPtr _tsBuffer;

        private int _tsBufferCapacity = 20000;

        private TsBufferData _tsBufferData = new TsBufferData();

        private int _tsFilesCount;

        private long _tsFileLength;

        /// <summary>
        /// Current chunk size in bytes, the fill level at which WriteBytes hands a buffer to
        /// WriteBuffer; it stays between _tsBufferSize and _maxTsBufferSize.
        /// </summary>
        private int _packetsBufferLength;

        /// <summary>
        /// Bytes already gathered in the current I/O buffer and not yet written.
        /// </summary>
        private int _packetsBufferOffset;

        private bool _flushBuffer;

        private DateTime _increaseBufferTime;

        private SafeFileHandle _tsBufferHandle;

        private SafeFileHandle _previousTsFileHandle;

        /// <summary>
        /// Write offset inside the current ring file; reset to 0 on each switch and compared with
        /// _tsFileLength.
        /// </summary>
        private long _tsFilePosition;

        private string _baseFileName;

        private int _currentFileNameCounter;

        /// <summary>
        /// State for the next ring file, opened ahead of time; null until the first switch, and its
        /// name list runs one file ahead of _tsBufferData.
        /// </summary>
        private TsBufferData _nextTsBufferData;

        public LiveTsBufferRecorderProcessor(ServiceType serviceType, bool useAsyncIO, Dictionary<string, string> settings)
        {
            bool isTv = (serviceType == ServiceType.Tv);

            _useAsyncIO = useAsyncIO;

            // Both keys must be present: a missing key makes the indexer throw, and a non-numeric
            // value makes Convert throw.
            int timeshiftFilesCount = Convert.ToInt32(settings["TimeshiftFilesCount"]);
            int fileSizeInMb = Convert.ToInt32(settings["TimeshiftFileSizeInMB"]);
            _tsBufferSize = (isTv ? Properties.Settings.Default.LiveTvBufferSize : Properties.Settings.Default.LiveRadioBufferSize);
            int maxBufferSize = (isTv ? Properties.Settings.Default.LiveTvMaxBufferSize : Properties.Settings.Default.LiveRadioMaxBufferSize);
            int numBuffers = (isTv ? Properties.Settings.Default.NumLiveTvBuffers : Properties.Settings.Default.NumLiveRadioBuffers);

            // At least three ring files are kept, whatever the setting says.
            _tsFilesCount = Math.Max(timeshiftFilesCount, 3);
            // Files are at least 100 units of 5578 packets; e.g. 100 gives 100 × 5578 × 188 =
            // 104,866,400 bytes.
            _tsFileLength = (long)Math.Max(fileSizeInMb, 100) * 5578L * 188L;  // A multiple of 188

            // Index scratch area: an 8-byte position, two counters, the null-terminated UTF-16
            // file names and a trailing copy of the counters start in 20000 bytes, grown when needed.
            _tsBuffer = Marshal.AllocHGlobal(_tsBufferCapacity);
            // The maximum is never below the starting size, so the Min on the next line always
            // yields _tsBufferSize.
            _maxTsBufferSize = Math.Max(_tsBufferSize, maxBufferSize);
            _packetsBufferLength = Math.Min(_tsBufferSize, _maxTsBufferSize);

            // Synchronous mode uses a single buffer; asynchronous mode adds the configured number,
            // e.g. 4 gives 5 buffers.
            int bufferCount = 1 + (_useAsyncIO ? numBuffers : 0);
            for (int i = 0; i < bufferCount; i++)
            {
                if (!_useAsyncIO)
                {
                    _ioBuffers.Add(new PacketsIOBuffer(_maxTsBufferSize));
                }
                else
                {
                    _ioBuffers.Add(new AsyncPacketsIOBuffer(_maxTsBufferSize));
                }
            }
            _ioBufferIndex = 0;
        }

        public override void OnPmtReceived(TsProgram tsProgram)
        {
            base.OnPmtReceived(tsProgram);
            if (tsProgram.ServiceId == this.ServiceId)
            {
                // Restarts growth after the 10-second delay and makes the next ProcessPacket flush
                // and shrink the chunk back to its starting size.
                _increaseBufferTime = DateTime.UtcNow.AddSeconds(_firstBufferIncreaseAfterSeconds);
                _flushBuffer = true;
            }
        }

        public string OutputFileName { get; set; }

        protected override void EnsureOutputFile()
        {
            // A null handle means no ring file is open yet; the index is opened first because
            // AddFileToTsBuffer needs _baseFileName and WriteTsBufferFile needs the index handle.
            if (_tsBufferData.TsFileHandle == null)
            {
                EnsureTsBufferHandle();
                SwitchToNextTsFile();
                // The first index write records position 0 and, since the data starts dirty, the
                // full name list.
                WriteTsBufferFile(0L);
                _increaseBufferTime = DateTime.UtcNow.AddSeconds(_firstBufferIncreaseAfterSeconds);
            }
        }

        private SafeFileHandle TsBufferHandle
        {
            get { return _tsBufferHandle; }
        }

        /// <summary>
        /// Does nothing: buffered bytes reach disk only when a chunk fills in WriteBytes or on the
        /// flush after a PMT.
        /// </summary>
        protected override void Flush()
        {
        }

        internal override unsafe void ProcessPacket(byte* packet)
        {
            if (_flushBuffer)
            {
                // Pending bytes are written as a short chunk before the size is reset, so the
                // offset never exceeds the new, smaller limit.
                if (_tsBufferData.TsFileHandle != null && _packetsBufferOffset > 0)
                {
                    WriteBuffer(_packetsBufferOffset);
                    _packetsBufferOffset = 0;
                }
                _packetsBufferLength = Math.Min(_tsBufferSize, _maxTsBufferSize);
                _flushBuffer = false;
            }
            base.ProcessPacket(packet);
        }

        protected unsafe override void WriteBytes(byte* buffer, int length)
        {
            // The buffer is topped up to exactly the chunk size, written, and the rest starts the
            // next buffer; e.g. chunk 1880, offset 1800, length 188 copies 80 bytes, writes 1880
            // and leaves offset 108.
            if ((_packetsBufferOffset + length) > _packetsBufferLength)
            {
                int firstHalfLength = _packetsBufferLength - _packetsBufferOffset;
                if (firstHalfLength > 0)
                {
                    Win32Invoke.CopyMemory(_ioBuffers[_ioBufferIndex].Bytes + _packetsBufferOffset, buffer, firstHalfLength);
                }
                WriteBuffer(_packetsBufferLength);
                _packetsBufferOffset = length - firstHalfLength;
                // WriteBuffer has already moved _ioBufferIndex, so this copy lands at the start of
                // the next buffer in the pool.
                Win32Invoke.CopyMemory(_ioBuffers[_ioBufferIndex].Bytes, buffer + firstHalfLength, _packetsBufferOffset);
            }
            else
            {
                Win32Invoke.CopyMemory(_ioBuffers[_ioBufferIndex].Bytes + _packetsBufferOffset, buffer, length);
                _packetsBufferOffset += length;
            }

        }

        private void WriteBuffer(int length)
        {
            // A chunk crossing the file end is split: the part that fits ends the current file and
            // the rest starts the next one at offset 0.
            if ((_tsFilePosition + (uint)length) > _tsFileLength)
            {
                int firstHalfLength = (int)(_tsFileLength - _tsFilePosition);
                int secondHalfLength = length - firstHalfLength;

                if (firstHalfLength > 0)
                {
                    unsafe
                    {
                        // The tail's address is taken from the buffer just written, before the
                        // index moves on.
                        byte* buffer2nd = _ioBuffers[_ioBufferIndex].Bytes + firstHalfLength;
                        _ioBuffers[_ioBufferIndex].WriteBuffer(_tsBufferData.TsFileHandle, firstHalfLength, ref _tsFilePosition);
                        MoveToNextIoBuffer();
                        Win32Invoke.CopyMemory(_ioBuffers[_ioBufferIndex].Bytes, buffer2nd, secondHalfLength);
                    }
                }
                // When the position already sits at the file end, firstHalfLength is 0 and the
                // whole chunk goes to the new file from the same buffer.
                SwitchToNextTsFile();
                _ioBuffers[_ioBufferIndex].WriteBuffer(_tsBufferData.TsFileHandle, secondHalfLength, ref _tsFilePosition);
            }
            else
            {
                _ioBuffers[_ioBufferIndex].WriteBuffer(_tsBufferData.TsFileHandle, length, ref _tsFilePosition);
            }
            // Records where this chunk starts in the current file; after a split the result is
            // negative and WriteTsBufferFile stores 0.
            WriteTsBufferFile(_tsFilePosition - length);

            MoveToNextIoBuffer();
            // Growth adds one TsPacket.Length per step and stops at _maxTsBufferSize.
            if ((_packetsBufferLength < _maxTsBufferSize) && (DateTime.UtcNow >= _increaseBufferTime))
            {
                _packetsBufferLength = Math.Min(_maxTsBufferSize, _packetsBufferLength + TsPacket.Length);
                _increaseBufferTime = DateTime.UtcNow.AddSeconds(_nextBufferIncreaseAfterSeconds);
            }
        }

        private void MoveToNextIoBuffer()
        {
            // With a single buffer the index stays at 0 and the same memory is reused for every
            // chunk.
            if (_ioBuffers.Count > 1)
            {
                if (++_ioBufferIndex >= _ioBuffers.Count)
                {
                    _ioBufferIndex = 0;
                }
            }
        }

        private void SwitchToNextTsFile()
        {
            // The file being left stays open as _previousTsFileHandle until the following switch;
            // the one held before it is closed first, so by the time the ring wraps round to a
            // name, no handle here still writes it.
            if (_tsBufferData.TsFileHandle != null)
            {
                if (_previousTsFileHandle != null)
                    _previousTsFileHandle.Close();
                _previousTsFileHandle = _tsBufferData.TsFileHandle;
                _tsBufferData.TsFileHandle = null;
            }

            if (_nextTsBufferData == null)
            {
                // First call
                AddFileToTsBuffer(_tsBufferData);
                _nextTsBufferData = (TsBufferData)_tsBufferData.Clone();
                AddFileToTsBuffer(_nextTsBufferData);
            }
            else
            {
                // Swap
                _tsBufferData = (TsBufferData)_nextTsBufferData.Clone();
                _tsBufferData.TsFileHandle = _nextTsBufferData.TsFileHandle;
                _nextTsBufferData.TsFileHandle = null;
                AddFileToTsBuffer(_nextTsBufferData);
            }

            _tsFilePosition = 0L;
        }

        /// <summary>
        /// Once the ring is full, the oldest name is reopened and overwritten and that name moves
        /// to the end of the list; otherwise, and also when reopening fails, up to one
        /// counter-numbered name per ring file is tried, and an IOException follows if none opens.
        /// </summary>
        private void AddFileToTsBuffer(TsBufferData tsBufferData)
        {
            string fileName = null;
            // The list is full once it holds _tsFilesCount names; reusing the oldest then keeps it
            // at that length.
            if (tsBufferData.FileNames.Count >= _tsFilesCount)
            {
                fileName = tsBufferData.FileNames[0];  // Next overwrite file
                tsBufferData.TsFileHandle = CreateOrOpenCurrentTsFile(fileName);
            }
            if (tsBufferData.TsFileHandle == null)
            {
                // This loop ends when a file opens, or throws after one try per ring file, so
                // failures raise the counter and create new names a bounded number of times.
                int attempts = 0;
                while (tsBufferData.TsFileHandle == null)
                {
                    if (attempts++ >= _tsFilesCount)
                        throw new IOException("Failed to open timeshift file " + fileName);
                    _currentFileNameCounter++;
                    fileName = _baseFileName + _currentFileNameCounter.ToString() + ".ts";  // Append counter to base filename
                    tsBufferData.TsFileHandle = CreateOrOpenCurrentTsFile(fileName);
                }
            }
            else
            {
                tsBufferData.RemoveFile();  // Oldest file in filenames list
            }
            // On the reuse path this puts the oldest name back at the end; on the new-name path
            // the list grows by one.
            tsBufferData.AddFile(fileName);
        }


        private SafeFileHandle CreateOrOpenCurrentTsFile(string fileName)
        {
            // Up to five tries, 20 ms apart, including a wait after the last failure before null
            // is returned.
            for (int tryCount = 0; tryCount < 5; tryCount++)
            {
                SafeFileHandle fileHandle = null;
                try
                {
                    uint flagsAndAttributes = (uint)(_useAsyncIO ? 0x40000000 : 0);
                    fileHandle = Win32Invoke.CreateFile(
                                    fileName,
                                    FileAccess.Write,
                                    FileShare.Read,
                                    IntPtr.Zero,
                                    FileMode.OpenOrCreate,
                                    flagsAndAttributes,
                                    IntPtr.Zero
                    );
                    // Moving to _tsFileLength and setting the end gives every ring file exactly
                    // that size, growing a new file or cutting a longer one, before rewinding to 0
                    // for writing.
                    Win32Invoke.SetFilePointerEx(fileHandle, _tsFileLength, null, Win32Invoke.FILE_BEGIN);
                    Win32Invoke.SetEndOfFile(fileHandle);
                    Win32Invoke.SetFilePointerEx(fileHandle, 0L, null, Win32Invoke.FILE_BEGIN);

                    return fileHandle;
                }
                catch
                {
                    Logger.Verbose("Failed to open timeshift file " + fileName);
                    // Any exception in these steps closes a handle that was already opened, so a
                    // failed try holds nothing open.
                    if (fileHandle != null)
                    {
                        fileHandle.Close();
                        fileHandle = null;
                    }
                }
                Thread.Sleep(20);
            }
            return null;
        }

        private void EnsureTsBufferHandle()
        {
            if (_tsBufferHandle == null)
            {
                // Ring names derive from OutputFileName: a directory D and name live.tsbuffer give
                // D\live1.ts, D\live2.ts and so on.
                string fileDir = Path.GetDirectoryName(OutputFileName);
                if (!Directory.Exists(fileDir))
                    Directory.CreateDirectory(fileDir);
                // FileMode.Create replaces any earlier index file.
                _tsBufferHandle = Win32Invoke.CreateFile(
                                    OutputFileName,
                                    FileAccess.Write,
                                    FileShare.Read,
                                    IntPtr.Zero,
                                    FileMode.Create,
                                    0,
                                    IntPtr.Zero);
                _baseFileName = Path.Combine(fileDir, Path.GetFileNameWithoutExtension(OutputFileName));
                _currentFileNameCounter = 0;
            }
        }

        private unsafe void WriteTsBufferFile(long currentTsPosition)
        {
            if (currentTsPosition < 0L)
            {
                currentTsPosition = 0L;
            }
            // Offset 0 of the scratch area holds the position, written before either branch so
            // both writes include it.
            Marshal.WriteInt64(_tsBuffer, currentTsPosition);

            if (_tsBufferData.IsDirty)
            {
                // 26 bytes are the fixed parts: 8 for the position, 8 for the leading counters, 2
                // for the list terminator and 8 for the trailing counters; each name adds its
                // UTF-16 bytes plus 2, e.g. two 10-character names need 26 + 2 × 22 = 70.
                int required = 26;
                foreach (string name in _tsBufferData.FileNames)
                    required += Encoding.Unicode.GetByteCount(name) + 2;
                if (required > _tsBufferCapacity)
                {
                    _tsBuffer = Marshal.ReAllocHGlobal(_tsBuffer, (IntPtr)required);
                    _tsBufferCapacity = required;
                }
                byte* bPos = (byte*)_tsBuffer;

                int filePos = 8;
                Marshal.WriteInt32(_tsBuffer, filePos, _tsBufferData.FilesAdded);
                Marshal.WriteInt32(_tsBuffer, filePos + 4, _tsBufferData.FilesRemoved);
                filePos += 8;

                foreach (string fileName in _tsBufferData.FileNames)
                {
                    byte[] bytes = Encoding.Unicode.GetBytes(fileName);
                    Marshal.Copy(bytes, 0, (IntPtr)(bPos + filePos), bytes.Length);
                    Marshal.WriteInt16(_tsBuffer, filePos + bytes.Length, 0);
                    filePos += bytes.Length + 2;
                }

                // An extra empty string ends the name list.
                Marshal.WriteInt16(_tsBuffer, filePos, 0);
                filePos += 2;

                Marshal.WriteInt32(_tsBuffer, filePos, _tsBufferData.FilesAdded);
                Marshal.WriteInt32(_tsBuffer, filePos + 4, _tsBufferData.FilesRemoved);
                filePos += 8;

                // The record is rewritten from file offset 0 each time; a shorter record leaves
                // older bytes past its end in place.
                Win32Invoke.SetFilePointerEx(this.TsBufferHandle, 0L, null, Win32Invoke.FILE_BEGIN);

                uint bytesWritten;
                Win32Invoke.WriteFile(_tsBufferHandle, bPos, filePos, &bytesWritten, null);
                _tsBufferData.IsDirty = false;
            }
            else
            {
                // With an unchanged list only the 8-byte position is rewritten.
                Win32Invoke.SetFilePointerEx(this.TsBufferHandle, 0L, null, Win32Invoke.FILE_BEGIN);

                uint bytesWritten;
                Win32Invoke.WriteFile(_tsBufferHandle, (byte*)_tsBuffer, 8, &bytesWritten, null);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (!IsDisposed)
            {
                if (disposing)
                {
                    // Closes the index, the pooled buffers and the previous, current and next ring
                    // file handles, then frees the scratch memory.
                    if (_tsBufferHandle != null)
                    {
                        _tsBufferHandle.Close();
                        _tsBufferHandle = null;
                    }
                    foreach (IPacketsIOBuffer ioBuffer in _ioBuffers)
                        ioBuffer.Dispose();
                    _ioBuffers.Clear();
                    if (_previousTsFileHandle != null)
                    {
                        _previousTsFileHandle.Close();
                        _previousTsFileHandle = null;
                    }
                    _tsBufferData.CloseTsFile();
                    if (_nextTsBufferData != null)
                        _nextTsBufferData.CloseTsFile();
                    Marshal.FreeHGlobal(_tsBuffer);
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// AddFile and RemoveFile move a counter with each list change and Clone copies both, so
        /// FilesAdded minus FilesRemoved stays equal to the list length.
        /// </summary>
        private class TsBufferData : ICloneable
        {
            public TsBufferData()
            {
                this.FileNames = new List<string>();
                // A new instance starts dirty, so its first index write includes the full list.
                this.IsDirty = true;
            }

            public List<string> FileNames { get; set; }

            public bool IsDirty { get; set; }

            public int FilesAdded { get; set; }

            public int FilesRemoved { get; set; }

            public SafeFileHandle TsFileHandle { get; set; }

            public void AddFile(string fileName)
            {
                this.FileNames.Add(fileName);
                this.FilesAdded++;
                this.IsDirty = true;
            }

            public void RemoveFile()
            {
                // Called only once the list holds at least _tsFilesCount names, so index 0 exists.
                this.FileNames.RemoveAt(0);
                this.FilesRemoved++;
                this.IsDirty = true;
            }

            public void CloseTsFile()
            {
                if (TsFileHandle != null)
                {
                    TsFileHandle.Close();
                    TsFileHandle = null;
                }
            }

            /// <summary>
            /// The handle is not copied, so a clone starts with no open file; the list is a new
            /// copy, so later adds leave the source unchanged.
            /// </summary>
            public object Clone()
            {
                TsBufferData clone = new TsBufferData();
                clone.FileNames = new List<string>(this.FileNames);
                clone.FilesAdded = this.FilesAdded;
                clone.FilesRemoved = this.FilesRemoved;
                return clone;
            }
        }
    }
}
