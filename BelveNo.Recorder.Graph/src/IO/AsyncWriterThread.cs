using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using BelveNo.Common.Logging;
using BelveNo.Common.Threading;

namespace BelveNo.Recorder.Graph.IO
{
    /// <summary>
    /// Collects bytes in buffers of the given size and writes full buffers to the output file on
    /// its own thread, so the packet thread never waits for the disk. Stop writes what is left.
    /// </summary>
    public class AsyncWriterThread : WorkerThread
    {
        private readonly int _bufferSize;
        private readonly Queue<byte[]> _fullBuffers = new Queue<byte[]>();
        private readonly AutoResetEvent _buffersQueuedEvent = new AutoResetEvent(false);
        private readonly object _lock = new object();
        private byte[] _buffer;
        private int _bufferOffset;
        private string _fileName;
        private FileStream _file;

        public AsyncWriterThread(int bufferSize)
            : base("Async writer", ThreadPriority.AboveNormal)
        {
            _bufferSize = bufferSize;
            _buffer = new byte[bufferSize];
        }

        public void EnsureOutputFile(string fileName)
        {
            if (_fileName != fileName)
            {
                lock (_lock)
                {
                    _fileName = fileName;
                }
            }
        }

        public unsafe void WriteBytes(byte* bytes, int length)
        {
            while (length > 0)
            {
                int count = Math.Min(length, _bufferSize - _bufferOffset);
                Marshal.Copy(new IntPtr(bytes), _buffer, _bufferOffset, count);
                _bufferOffset += count;
                bytes += count;
                length -= count;
                if (_bufferOffset == _bufferSize)
                {
                    lock (_lock)
                    {
                        _fullBuffers.Enqueue(_buffer);
                    }
                    _buffer = new byte[_bufferSize];
                    _bufferOffset = 0;
                    _buffersQueuedEvent.Set();
                }
            }
        }

        public override void Stop(bool waitForExit)
        {
            base.Stop(waitForExit);
            if (waitForExit)
            {
                WriteQueuedBuffers();
                WriteToFile(_buffer, _bufferOffset);
                _bufferOffset = 0;
                if (_file != null)
                {
                    _file.Close();
                    _file = null;
                }
            }
        }

        protected override void Run()
        {
            while (WaitHandle.WaitAny(new WaitHandle[] { StopThreadEvent, _buffersQueuedEvent }) != 0)
            {
                WriteQueuedBuffers();
            }
        }

        private void WriteQueuedBuffers()
        {
            lock (_lock)
            {
                while (_fullBuffers.Count > 0)
                {
                    byte[] buffer = _fullBuffers.Dequeue();
                    WriteToFile(buffer, buffer.Length);
                }
            }
        }

        private void WriteToFile(byte[] buffer, int length)
        {
            try
            {
                if (_file == null && _fileName != null)
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(_fileName)));
                    _file = new FileStream(_fileName, FileMode.Create, FileAccess.Write, FileShare.Read);
                }
                if (_file != null && length > 0)
                {
                    _file.Write(buffer, 0, length);
                    _file.Flush();
                }
            }
            catch (Exception ex)
            {
                Logger.Error("AsyncWriterThread: " + ex.Message);
            }
        }
    }
}
