using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.Win32.SafeHandles;

namespace BelveNo.Recorder.Graph
{
    /// <summary>
    /// The kernel32/msvcrt calls of the graph layer. Mono has no kernel32, so file I/O is a
    /// managed replacement behind the same members: each handle handed out belongs to a FileStream.
    /// </summary>
    internal static class Win32Invoke
    {
        public const uint FILE_BEGIN = 0;
        public const uint FILE_FLAG_OVERLAPPED = 0x40000000;

        private static readonly Dictionary<SafeFileHandle, FileStream> _files = new Dictionary<SafeFileHandle, FileStream>();

        public static unsafe void CopyMemory(byte* destination, byte* source, int length)
        {
            Buffer.MemoryCopy(source, destination, length, length);
        }

        public static SafeFileHandle CreateFile(string fileName, FileAccess access, FileShare share, IntPtr securityAttributes, FileMode mode, uint flagsAndAttributes, IntPtr templateFile)
        {
            FileStream file = new FileStream(fileName, mode, access, share, 1);
            // The handle's owner closes it; the stream must not flush or close it later.
            GC.SuppressFinalize(file);
            lock (_files)
            {
                foreach (SafeFileHandle closed in _files.Keys.Where(h => h.IsClosed).ToList())
                {
                    _files.Remove(closed);
                }
                _files[file.SafeFileHandle] = file;
            }
            return file.SafeFileHandle;
        }

        private static FileStream GetFile(SafeFileHandle handle)
        {
            lock (_files)
            {
                return _files[handle];
            }
        }

        public static bool SetFilePointerEx(SafeFileHandle handle, long distanceToMove, long[] newFilePointer, uint moveMethod)
        {
            GetFile(handle).Seek(distanceToMove, (SeekOrigin)moveMethod);
            return true;
        }

        public static bool SetEndOfFile(SafeFileHandle handle)
        {
            FileStream file = GetFile(handle);
            file.SetLength(file.Position);
            return true;
        }

        /// <summary>With an overlapped structure the write goes to its offset and completes at once.</summary>
        public static unsafe bool WriteFile(SafeFileHandle handle, byte* buffer, int numberOfBytesToWrite, uint* numberOfBytesWritten, NativeOverlapped* overlapped)
        {
            FileStream file = GetFile(handle);
            if (overlapped != null)
            {
                file.Seek(((long)overlapped->OffsetHigh << 32) | (uint)overlapped->OffsetLow, SeekOrigin.Begin);
            }
            byte[] bytes = new byte[numberOfBytesToWrite];
            Marshal.Copy(new IntPtr(buffer), bytes, 0, numberOfBytesToWrite);
            file.Write(bytes, 0, numberOfBytesToWrite);
            file.Flush();
            if (numberOfBytesWritten != null)
            {
                *numberOfBytesWritten = (uint)numberOfBytesToWrite;
            }
            return true;
        }

        public static unsafe bool GetOverlappedResult(SafeFileHandle handle, NativeOverlapped* overlapped, uint* numberOfBytesTransferred, bool wait)
        {
            return true;
        }
    }
}
