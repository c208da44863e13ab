using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.Win32.SafeHandles;

namespace BelveNo.Recorder.Graph.IO
{
    /// <summary>
    /// Wraps one unmanaged buffer with at most one overlapped write in flight. A new write and
    /// Dispose both wait for the previous one first.
    /// </summary>
    internal class AsyncPacketsIOBuffer : IPacketsIOBuffer, IDisposable
    {
        private const int ERROR_IO_PENDING = 997;

        ManualResetEvent _doneEvent;
        IntPtr _doneEventIntPtr;
        unsafe NativeOverlapped* _overlapped;
        SafeFileHandle _tsFileHandle;
        private bool _isDisposed;

        public unsafe AsyncPacketsIOBuffer(int packetsBufferLength)
        {
            Bytes = (byte*)Marshal.AllocHGlobal(packetsBufferLength);
            // Created signalled, so IsComplete is true before the first write.
            _doneEvent = new ManualResetEvent(true);
            _doneEventIntPtr = _doneEvent.SafeWaitHandle.DangerousGetHandle();
        }

        public unsafe byte* Bytes { get; private set; }

        public bool IsComplete
        {
            get { return _doneEvent.WaitOne(0); }
        }

        public long EndPosition { get; private set; }

        public unsafe bool WriteBuffer(SafeFileHandle tsFileHandle, int length, ref long tsFilePosition)
        {
            // Waits for the previous write and frees its overlapped structure before _overlapped
            // is replaced.
            WaitForIOComplete();

            _doneEvent.Reset();
            _tsFileHandle = tsFileHandle;
            // EndPosition is the file offset just past this write. tsFilePosition advances by
            // length whether the write finishes now or later.
            EndPosition = tsFilePosition + length;

            Overlapped offsetOverlapped = new Overlapped();
            // Splits the 64-bit offset into two 32-bit halves. For example, 0x100000010 gives
            // OffsetHigh 1 and OffsetLow 0x10.
            offsetOverlapped.OffsetHigh = (int)(tsFilePosition >> 32);
            offsetOverlapped.OffsetLow = (int)(tsFilePosition & 0xFFFFFFFF);
            offsetOverlapped.EventHandleIntPtr = _doneEventIntPtr;
            _overlapped = offsetOverlapped.UnsafePack(null, null);

            // Nasty stuff, because we can't use a pointer as a ref or out parameter. Pointers need messy "&" syntax.
            uint writtenBytes;
            bool written = Win32Invoke.WriteFile(tsFileHandle, Bytes, length, &writtenBytes, _overlapped);
            int error = written ? 0 : Marshal.GetLastWin32Error();
            if (!written && error != ERROR_IO_PENDING)
            {
                Overlapped.Free(_overlapped);
                _overlapped = null;
                _doneEvent.Set();
                throw new Win32Exception(error);
            }
            tsFilePosition += length;

            // A write that succeeds at once counts as finished: the overlapped is
            // freed, the event is set, and true is returned. false means the write is still
            // running.
            if (written)
            {
                Overlapped.Free(_overlapped);
                _overlapped = null;
                _doneEvent.Set();
                return true;
            }
            return false;
        }

        private unsafe void WaitForIOComplete()
        {
            if (_overlapped != null)
            {
                uint numBytes;
                // do not remove - will reset overlapped event
                Win32Invoke.GetOverlappedResult(_tsFileHandle, _overlapped, &numBytes, true);
                Overlapped.Free(_overlapped);
                _overlapped = null;
            }
        }

        /// <summary>
        /// The finalizer neither waits for I/O nor frees Bytes. Only Dispose does.
        /// </summary>
        ~AsyncPacketsIOBuffer()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            WaitForIOComplete();

            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual unsafe void Dispose(bool disposing)
        {
            if (!_isDisposed)
            {
                if (disposing)
                {
                    _doneEvent.Close();
                    Marshal.FreeHGlobal(new IntPtr(Bytes));
                }
                _isDisposed = true;
            }
        }
    }
}
