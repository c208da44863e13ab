/*
 * Receives demuxed output from TsDemuxProcessorBase through the EnsureOutputFile and WriteBytes
 * overrides and forwards it to an AsyncWriterThread, which is started in the constructor with the
 * recording buffer size. Flush has no body here. The thread is stopped on disposal when disposing
 * is true and the object is not yet disposed.
 */
using BelveNo.Recorder.Graph.Properties;
using BelveNo.Recorder.Graph.IO;

namespace BelveNo.Recorder.Graph.TransportStream.Processors
{
    public class TsRecorderProcessor :
        TsDemuxProcessorBase
    {
        private AsyncWriterThread _writerThread;

        public TsRecorderProcessor()
        {
            _writerThread = new AsyncWriterThread(Settings.Default.RecordingBufferSize);
            _writerThread.Start();
        }

        public string OutputFileName { get; set; }

        protected override void EnsureOutputFile()
        {
            _writerThread.EnsureOutputFile(this.OutputFileName);
        }

        protected override void Flush()
        {
        }

        protected override unsafe void WriteBytes(byte* buffer, int length)
        {
            _writerThread.WriteBytes(buffer, length);
        }

        protected override void Dispose(bool disposing)
        {
            if (!this.IsDisposed)
            {
                if (disposing)
                {
                    if (_writerThread != null)
                    {
                        _writerThread.Stop(true);
                    }
                }
            }
            base.Dispose(disposing);
        }
    }
}
