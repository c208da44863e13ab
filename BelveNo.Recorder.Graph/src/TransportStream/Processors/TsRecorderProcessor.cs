using BelveNo.Recorder.Graph.IO;
using BelveNo.Recorder.Graph.Properties;

namespace BelveNo.Recorder.Graph.TransportStream.Processors
{
    /// <summary>
    /// Sends the byte output of the demux base class to OutputFileName through a background writer
    /// thread started in the constructor.
    /// </summary>
    public class TsRecorderProcessor : TsDemuxProcessorBase
    {
        private AsyncWriterThread _writerThread;
        
        //Constructor
        public TsRecorderProcessor()
        {
            _writerThread = new AsyncWriterThread(Settings.Default.RecordingBufferSize);
            _writerThread.Start();
        }

        #region Properties

        /// <summary>
        /// Property to store the name of the TS file
        /// </summary>
        public string OutputFileName { get; set; }

        #endregion

        protected override void EnsureOutputFile()
        {
            _writerThread.EnsureOutputFile(OutputFileName);
        }

        /// <summary>
        /// Nothing is held here, since bytes go straight to the writer thread.
        /// </summary>
        protected override void Flush()
        {
            //NOOP
        }

        protected override unsafe void WriteBytes(byte* buffer, int length)
        {
            _writerThread.WriteBytes(buffer, length);
        }

        protected override void Dispose(bool disposing)
        {
            // The writer thread is stopped at most once, and only on explicit disposal. The base
            // class is disposed either way.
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
