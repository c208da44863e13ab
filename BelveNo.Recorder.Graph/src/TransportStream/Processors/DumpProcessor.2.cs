/*
 * Writes every packet it receives to a file through an AsyncWriterThread sized from the recording
 * buffer setting and started in the constructor. The PID filter is turned off while the processor
 * is attached and back on after removal, so packets of all PIDs reach it. Disposal stops the
 * writer thread.
 */
using BelveNo.Recorder.Graph.IO;
using BelveNo.Recorder.Graph.Properties;

namespace BelveNo.Recorder.Graph.TransportStream.Processors
{
    public class DumpProcessor :
        TsProcessor
    {
        private AsyncWriterThread _writerThread;

        public DumpProcessor()
        {
            _writerThread = new AsyncWriterThread(Settings.Default.RecordingBufferSize);
            _writerThread.Start();
        }

        public string OutputFileName { get; set; }

        internal override void OnBeforeAdded()
        {
            this.DisablePidFilter();
        }

        internal override void OnAfterRemoved()
        {
            this.EnablePidFilter();
        }

        internal override unsafe void ProcessPacket(byte* packet)
        {
            // OutputFileName is handed to the writer before every 188-byte packet.
            _writerThread.EnsureOutputFile(this.OutputFileName);
            _writerThread.WriteBytes(packet, TsPacket.Length);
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
