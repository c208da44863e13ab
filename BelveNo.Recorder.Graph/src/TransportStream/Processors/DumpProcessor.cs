using BelveNo.Recorder.Graph.IO;
using BelveNo.Recorder.Graph.Properties;

namespace BelveNo.Recorder.Graph.TransportStream.Processors
{
    /// <summary>
    /// Writes every packet it receives, unchanged, to OutputFileName through a background writer
    /// thread started in the constructor.
    /// </summary>
    public class DumpProcessor : TsProcessor
    {
        #region Constructor

        private AsyncWriterThread _writerThread;
        
        public DumpProcessor()
        {
            _writerThread = new AsyncWriterThread(Settings.Default.RecordingBufferSize);
            _writerThread.Start();
        }
        #endregion

        #region Properties

        public string OutputFileName { get; set; }

        #endregion

        #region process methods

        /// <summary>
        /// Paired with OnAfterRemoved, so the PID filter is enabled again once this processor is
        /// removed.
        /// </summary>
        internal override void OnBeforeAdded()
        {
            DisablePidFilter();
        }

        internal override void OnAfterRemoved()
        {
            EnablePidFilter();
        }

        internal override unsafe void ProcessPacket(byte* packet)
        {
            // Done per packet because OutputFileName is only assigned after construction.
            _writerThread.EnsureOutputFile(OutputFileName);

            // packet must point at a full 188-byte packet.
            _writerThread.WriteBytes(packet, TsPacket.Length);
        }

        #endregion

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
