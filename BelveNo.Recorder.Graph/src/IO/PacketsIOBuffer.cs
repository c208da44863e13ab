using System;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;

namespace BelveNo.Recorder.Graph.IO
{
    /// <summary>
    /// One unmanaged buffer written synchronously at the given file position.
    /// </summary>
    internal class PacketsIOBuffer : IPacketsIOBuffer
    {
        public unsafe PacketsIOBuffer(int packetsBufferLength)
        {
            Bytes = (byte*)Marshal.AllocHGlobal(packetsBufferLength);
        }

        public unsafe byte* Bytes { get; private set; }

        public unsafe bool WriteBuffer(SafeFileHandle tsFileHandle, int length, ref long tsFilePosition)
        {
            uint writtenBytes;
            Win32Invoke.SetFilePointerEx(tsFileHandle, tsFilePosition, null, Win32Invoke.FILE_BEGIN);
            Win32Invoke.WriteFile(tsFileHandle, Bytes, length, &writtenBytes, null);
            tsFilePosition += length;
            return true;
        }

        public unsafe void Dispose()
        {
            if (Bytes != null)
            {
                Marshal.FreeHGlobal(new IntPtr(Bytes));
                Bytes = null;
            }
        }
    }
}
