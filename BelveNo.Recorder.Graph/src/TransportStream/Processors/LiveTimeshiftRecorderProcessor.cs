/*
 * Records one live service into a single preallocated .ts file that is written in a circle, plus a
 * small .tshift index file. The index records the current write position, how many times the .ts
 * file was started, and the .ts file's name. Packets from the base class arrive through WriteBytes
 * and are copied into a rotating set of I/O buffers; WriteBuffer writes a full buffer, wraps to
 * offset 0 when the file size is reached, updates the index and grows the buffer. The buffer
 * starts at LiveTvBufferSize and grows one packet per second, beginning 10 seconds after start. A
 * PMT for the recorded service flushes the pending bytes and resets the buffer size.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.AccessControl;
using System.Text;

using Microsoft.Win32.SafeHandles;

using BelveNo.Common.Logging;
using BelveNo.Recorder.Constants;
using BelveNo.Recorder.Graph.TransportStream;

namespace BelveNo.Recorder.Graph.TransportStream.Processors
{
    /// <summary>
    /// Live Timeshift recorder processor.
    /// </summary>
    /// <remarks>
    /// Supported extensions:
    /// * .tshift: Timeshift filename with file chaining support
    /// </remarks>
    public class LiveTimeshiftRecorderProcessor : TsDemuxProcessorBase
    {
        #region Variables

        /// <summary>
        /// Output paths with this extension make Create choose this class. Any other path gets a
        /// LiveTsBufferRecorderProcessor.
        /// </summary>
        public const string Extension = ".tshift";

        /// <summary>
        /// Seconds after start or after a PMT before the buffer first grows by one packet.
        /// </summary>
        private const int _firstBufferIncreaseAfterSeconds = 10;
        /// <summary>
        /// Seconds between later one-packet growth steps.
        /// </summary>
        private const int _nextBufferIncreaseAfterSeconds = 1;

        private bool _useAsyncIO;
        /// <summary>
        /// Async mode uses 1 + NumLiveTvBuffers buffers in rotation, and sync mode uses one. Each
        /// buffer holds _maxTsBufferSize bytes, so any fill limit fits.
        /// </summary>
        private List<BelveNo.Recorder.Graph.IO.IPacketsIOBuffer> _ioBuffers = new List<BelveNo.Recorder.Graph.IO.IPacketsIOBuffer>(20);
        private int _ioBufferIndex;

        /// <summary>
        /// Upper bound of _packetsBufferLength, taken from the larger of the two buffer-size
        /// settings.
        /// </summary>
        private int _maxTsBufferSize;

        /// <summary>
        /// 20000-byte unmanaged block holding the .tshift contents: an 8-byte position, then, when
        /// dirty, a 4-byte counter and a UTF-16 file name.
        /// </summary>
        private IntPtr _tshiftData;
        /// <summary>
        /// Set by SwitchToNextTsFile, so the next index write includes the counter and name instead
        /// of only the position.
        /// </summary>
        private bool _tshiftDataDirty;

        /// <summary>
        /// Size that each .ts file is preallocated to. Writing wraps back to offset 0 when this
        /// size is reached.
        /// </summary>
        private long _timeshiftFileLength;

        /// <summary>
        /// Current fill limit of a buffer. A full buffer is written once this many bytes are
        /// queued.
        /// </summary>
        private int _packetsBufferLength;
        /// <summary>
        /// Bytes already copied into the current buffer.
        /// </summary>
        private int _packetsBufferOffset;

        private bool _flushBuffer;
        private DateTime _increaseBufferTime;

        private SafeFileHandle _tshiftHandle;

        private SafeFileHandle _tsFileHandle;
        private long _tsFilePosition;

        private string _tsFileName;
        private string _baseFileName;
        /// <summary>
        /// Incremented on every start or wrap of the .ts file. The index stores it minus one, so
        /// the first pass is 0.
        /// </summary>
        private int _fileUseCounter;

        #endregion

        #region Constructors

        public LiveTimeshiftRecorderProcessor(Dictionary<string, string> settings)
        {
            int timeshiftFileSize = Convert.ToInt32(settings["TimeshiftFileSizeInMB"]);
            unchecked
            {
                // For example, 100 MB gives 100 * 188 * 5578 = 104,866,400 bytes, a whole number
                // of 188-byte packets. Values below 100 are raised to 100.
                _timeshiftFileLength = (long)Math.Max(timeshiftFileSize, 100) * 188 * 5578;
            }
            _tshiftData = Marshal.AllocHGlobal(20000);

            // Taking the maximum keeps the starting size on the next line from exceeding the
            // buffer capacity.
            _maxTsBufferSize = Math.Max(BelveNo.Recorder.Graph.Properties.Settings.Default.LiveTvBufferSize, BelveNo.Recorder.Graph.Properties.Settings.Default.LiveTvMaxBufferSize);
            _packetsBufferLength = Math.Min(BelveNo.Recorder.Graph.Properties.Settings.Default.LiveTvBufferSize, _maxTsBufferSize);

            _useAsyncIO = BelveNo.Recorder.Graph.Properties.Settings.Default.UseLiveTvAsyncIO;
            // For example, NumLiveTvBuffers = 3 with async I/O gives 4 buffers.
            int numberOfBuffers = (_useAsyncIO ? 1 + BelveNo.Recorder.Graph.Properties.Settings.Default.NumLiveTvBuffers : 1);
            for (int buffer = 0; buffer < numberOfBuffers; buffer++)
            {
                _ioBuffers.Add(_useAsyncIO ? 
                    new BelveNo.Recorder.Graph.IO.AsyncPacketsIOBuffer(_maxTsBufferSize) :
                    (BelveNo.Recorder.Graph.IO.IPacketsIOBuffer)new BelveNo.Recorder.Graph.IO.PacketsIOBuffer(_maxTsBufferSize));
            }
            _ioBufferIndex = 0;
        }

        public static TsDemuxProcessorBase Create(string filePath, ServiceType serviceType, Dictionary<string, string> settings)
        {
            TsDemuxProcessorBase liveRecorder;
            // The extension check is case-sensitive. For other files, the I/O mode comes from the
            // TV or radio setting, chosen by service type.
            if (filePath.EndsWith(LiveTimeshiftRecorderProcessor.Extension))
            {
                Logger.Verbose("Using .tshift format for live TV " + (BelveNo.Recorder.Graph.Properties.Settings.Default.UseLiveTvAsyncIO ? "(asynchronous I/O)" : "(synchronous I/O)"));
                liveRecorder = new LiveTimeshiftRecorderProcessor(settings) { OutputFileName = filePath };
            }
            else
            {
                bool isTV = (serviceType == ServiceType.Television);
                bool useAsync = (isTV ? BelveNo.Recorder.Graph.Properties.Settings.Default.UseLiveTvAsyncIO : BelveNo.Recorder.Graph.Properties.Settings.Default.UseLiveRadioAsyncIO);
                Logger.Verbose("Using .tsbuffer format for live TV " + (useAsync ? "(asynchronous I/O)" : "(synchronous I/O)"));
                liveRecorder = new LiveTsBufferRecorderProcessor(serviceType, useAsync, settings) { OutputFileName = filePath };
            }
            return liveRecorder;
        }

        #endregion

        public override void OnPmtReceived(TsProgram tsProgram)
        {
            base.OnPmtReceived(tsProgram);
            // Only a PMT for the recorded service schedules a flush and restarts the 10-second
            // growth delay.
            if (tsProgram.ServiceId == ServiceId)
            {
                _increaseBufferTime = DateTime.UtcNow.AddSeconds(_firstBufferIncreaseAfterSeconds);
                _flushBuffer = true;
            }
        }

        #region Public properties

        /// <summary>
        /// Gets or sets the file to which the output will be/must be written.
        /// </summary>
        public string OutputFileName { get; set; }

        #endregion

        #region Protected & internal methods

        protected override void EnsureOutputFile()
        {
            if (_tsFileHandle == null)
            {
                // The .tshift handle must exist first, because it sets _baseFileName, which
                // SwitchToNextTsFile uses to build the .ts name.
                EnsureTshiftHandle();

                SwitchToNextTsFile();

                // SwitchToNextTsFile marked the data dirty, so this writes the full index with
                // position 0, counter 0 and the file name.
                WriteTshiftFile(0);

                _increaseBufferTime = DateTime.UtcNow.AddSeconds(_firstBufferIncreaseAfterSeconds);
            }
        }

        protected override void Flush()
        {
        }

        internal override unsafe void ProcessPacket(byte* packet)
        {
            // Pending bytes are written before the packet is handled, so data from before the PMT
            // lands in the file first and the buffer shrinks back to its starting size.
            if (_flushBuffer)
            {
                if (_tsFileHandle != null && _packetsBufferOffset > 0)
                {
                    WriteBuffer(_packetsBufferOffset);
                    _packetsBufferOffset = 0;
                }
                _packetsBufferLength = Math.Min(BelveNo.Recorder.Graph.Properties.Settings.Default.LiveTvBufferSize, _maxTsBufferSize);
                _flushBuffer = false;
            }

            base.ProcessPacket(packet);
        }

        protected override unsafe void WriteBytes(byte* buffer, int length)
        {
            // Split case: fill the current buffer to its limit, write it, and put the rest at the
            // start of the next buffer. For example, with limit 1000, offset 900 and 188 bytes,
            // 100 bytes complete the buffer and 88 begin the next one.
            if (_packetsBufferOffset + length > _packetsBufferLength)
            {
                int remaining = _packetsBufferLength - _packetsBufferOffset;
                if (remaining > 0)
                {
                    Win32Invoke.CopyMemory(_ioBuffers[_ioBufferIndex].Bytes + _packetsBufferOffset, buffer, remaining);
                }
                WriteBuffer(_packetsBufferLength);
                _packetsBufferOffset = length - remaining;
                // WriteBuffer has already advanced _ioBufferIndex, so the remainder goes to the
                // next buffer in the rotation.
                Win32Invoke.CopyMemory(_ioBuffers[_ioBufferIndex].Bytes, buffer + remaining, _packetsBufferOffset);
            }
            else
            {
                Win32Invoke.CopyMemory(_ioBuffers[_ioBufferIndex].Bytes + _packetsBufferOffset, buffer, length);
                _packetsBufferOffset += length;
            }
        }

        #endregion

        #region Private methods

        private unsafe void WriteBuffer(int length)
        {
            // Wrap case. For example, with a file of 1000 bytes, position 900 and 250 bytes to
            // write, 100 bytes go to the end of the file and 150 go to offset 0.
            if (_tsFilePosition + length > _timeshiftFileLength)
            {
                unchecked
                {
                    int oldFileRemaining = (int)(_timeshiftFileLength - _tsFilePosition);
                    int newFileRemaining = length - oldFileRemaining;
                    if (oldFileRemaining > 0)
                    {
                        // The address is taken before the index moves, because the tail of this
                        // buffer is copied into the next one.
                        byte* newFileStart = _ioBuffers[_ioBufferIndex].Bytes + oldFileRemaining;
                        _ioBuffers[_ioBufferIndex].WriteBuffer(_tsFileHandle, oldFileRemaining, ref _tsFilePosition);
                        MoveToNextIoBuffer();
                        Win32Invoke.CopyMemory(_ioBuffers[_ioBufferIndex].Bytes, newFileStart, newFileRemaining);
                    }

                    // Rewinds the same file handle to offset 0 and marks the index dirty.
                    SwitchToNextTsFile();

                    // When oldFileRemaining is 0, newFileRemaining equals length and the whole
                    // current buffer is written at offset 0.
                    _ioBuffers[_ioBufferIndex].WriteBuffer(_tsFileHandle, newFileRemaining, ref _tsFilePosition);
                }
            }
            else
            {
                _ioBuffers[_ioBufferIndex].WriteBuffer(_tsFileHandle, length, ref _tsFilePosition);
            }
            // WriteBuffer takes _tsFilePosition by reference. In async mode, the position stored
            // in the index is reduced by the length just handed to WriteBuffer.
            WriteTshiftFile(_tsFilePosition - (_useAsyncIO ? length : 0));

            MoveToNextIoBuffer();

            // Growth is one packet per step and is capped at _maxTsBufferSize. For example, a
            // 50,000-byte limit becomes 50,188 bytes one second after the previous step.
            if (_packetsBufferLength < _maxTsBufferSize &&
                DateTime.UtcNow >= _increaseBufferTime)
            {
                _packetsBufferLength = Math.Min(_maxTsBufferSize, _packetsBufferLength + TsSection.PacketSize);
                _increaseBufferTime = DateTime.UtcNow.AddSeconds(_nextBufferIncreaseAfterSeconds);
            }
        }

        private void MoveToNextIoBuffer()
        {
            // With a single buffer (sync mode), the index stays 0.
            if (_ioBuffers.Count > 1)
            {
                if (++_ioBufferIndex >= _ioBuffers.Count)
                {
                    _ioBufferIndex = 0;
                }
            }
        }

        private unsafe void SwitchToNextTsFile()
        {
            // On the first call, probes base1.ts, base2.ts and so on. A number is skipped only
            // when that file already existed and could not be opened; a new file that cannot be
            // created throws.
            if (_tsFileHandle == null)
            {
                // First file, check which files are already there.
                string fileName = null;
                int fileNumber = 0;
                while (_tsFileHandle == null)
                {
                    fileNumber++;
                    fileName = _baseFileName + fileNumber.ToString() + ".ts";
                    bool existed = File.Exists(fileName);
                    CreateOrOpenCurrentTsFile(fileName);
                    if (_tsFileHandle == null && !existed)
                    {
                        throw new IOException("Failed to create timeshift file " + fileName);
                    }
                }
                _tsFileName = fileName;
            }
            else
            {
                // Later calls reuse the same handle and only rewind it, so the recording wraps
                // inside one file.
                Win32Invoke.SetFilePointerEx(_tsFileHandle, 0, null, 0);
                _tsFilePosition = 0;
            }
            _fileUseCounter++;
            _tshiftDataDirty = true;
        }

        private unsafe void CreateOrOpenCurrentTsFile(string fileName)
        {
            // Up to five tries 20 ms apart. If all fail the handle stays null; the caller moves to
            // the next file number only when the file already existed, else it throws.
            for (int tries = 0; tries < 5; tries++)
            {
                try
                {
                    uint overlapped = _useAsyncIO ? Win32Invoke.FILE_FLAG_OVERLAPPED : 0;
                    // FileMode.Create truncates any old contents. The file is then extended to
                    // _timeshiftFileLength and rewound to offset 0.
                    _tsFileHandle = Win32Invoke.CreateFile(fileName, FileAccess.Write, FileShare.Read, IntPtr.Zero, FileMode.Create, overlapped, IntPtr.Zero);
                    Win32Invoke.SetFilePointerEx(_tsFileHandle, _timeshiftFileLength, null, 0);
                    Win32Invoke.SetEndOfFile(_tsFileHandle);
                    Win32Invoke.SetFilePointerEx(_tsFileHandle, 0, null, 0);
                    _tsFilePosition = 0;
                }
                catch 
                {
                    Logger.Verbose("Failed to open timeshift file " + fileName);
                    if (_tsFileHandle != null)
                    {
                        _tsFileHandle.Close();
                        _tsFileHandle = null;
                    }
                }
                if (_tsFileHandle != null)
                {
                    break;
                }
                System.Threading.Thread.Sleep(20);
            }
        }

        private void EnsureTshiftHandle()
        {
            if (_tshiftHandle == null)
            {
                // The .tshift file's directory is created when missing, and the .ts files are
                // placed in it too.
                string dir = Path.GetDirectoryName(OutputFileName);
                if (!Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }

                _tshiftHandle = Win32Invoke.CreateFile(OutputFileName, FileAccess.Write, FileShare.Read, IntPtr.Zero, FileMode.Create, 0, IntPtr.Zero);

                // For example, an output of C:\rec\live.tshift gives the base C:\rec\live, so the
                // first file is C:\rec\live1.ts.
                _baseFileName = Path.Combine(dir, Path.GetFileNameWithoutExtension(OutputFileName));
            }
        }

        private unsafe void WriteTshiftFile(long currentTsPosition)
        {
            // In async mode, the position minus the length can be negative right after a wrap. For
            // example, 150 - 1000 = -850 is stored as 0.
            if (currentTsPosition < 0)
            {
                currentTsPosition = 0;
            }
            Marshal.WriteInt64(_tshiftData, currentTsPosition);
            if (_tshiftDataDirty)
            {
                byte* pTshiftData = (byte*)_tshiftData;
                int offset = 8;
                // The counter, the name, its terminator and the zero-length field follow the
                // 8-byte position.
                Marshal.WriteInt32(_tshiftData, offset, _fileUseCounter - 1);
                offset += 4;
                byte[] bytes = System.Text.Encoding.Unicode.GetBytes(_tsFileName);
                Marshal.Copy(bytes, 0, new IntPtr(pTshiftData + offset), bytes.Length);
                Marshal.WriteInt16(_tshiftData, offset + bytes.Length, 0);
                // For example, a 40-character name takes 80 bytes, so the full record is 8 + 4 +
                // 80 + 2 + 2 = 96 bytes.
                offset += bytes.Length + 2;
                Marshal.WriteInt16(_tshiftData, offset, 0); // Length of analog cookie
                offset += 2;

                // Write complete buffer
                Win32Invoke.SetFilePointerEx(_tshiftHandle, 0, null, 0);
                uint bytesWritten;
                // The whole record is written at offset 0 of the .tshift file and overwrites the
                // previous record.
                Win32Invoke.WriteFile(_tshiftHandle, pTshiftData, offset, &bytesWritten, null);
                _tshiftDataDirty = false;
            }
            else
            {
                // Write update to file pointer value only.
                uint bytesWritten;
                Win32Invoke.SetFilePointerEx(_tshiftHandle, 0, null, 0);
                // Only the first 8 bytes are rewritten, leaving the counter and name from the last
                // full write in place.
                Win32Invoke.WriteFile(_tshiftHandle, (byte*)_tshiftData, 8, &bytesWritten, null);
            }
        }

        #endregion

        #region IDisposable members

        protected override void Dispose(bool disposing)
        {
            if (!this.IsDisposed)
            {
                if (disposing)
                {
                    // Handles and buffers are released only on an explicit dispose.
                    if (_tshiftHandle != null)
                    {
                        _tshiftHandle.Close();
                        _tshiftHandle = null;
                    }
                    foreach (BelveNo.Recorder.Graph.IO.IPacketsIOBuffer ioBuffer in _ioBuffers)
                    {
                        ioBuffer.Dispose();
                    }
                    _ioBuffers.Clear();
                    if (_tsFileHandle != null)
                    {
                        _tsFileHandle.Close();
                        _tsFileHandle = null;
                    }
                    // The unmanaged index block is freed only on this path as well.
                    Marshal.FreeHGlobal(_tshiftData);
                }
            }
            base.Dispose(disposing);
        }

        #endregion
    }
}
