using System;
using Microsoft.Win32.SafeHandles;

namespace BelveNo.Recorder.Graph.IO
{
    internal interface IPacketsIOBuffer : IDisposable
    {
        unsafe byte* Bytes { get; }

        bool WriteBuffer(SafeFileHandle tsFileHandle, int length, ref long tsFilePosition);
    }
}
