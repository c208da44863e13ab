/*
 * Writes every incoming transport stream packet, unchanged, to OutputFileName through a background
 * writer. While the processor is attached, the parser's PID filter is off, so packets of every PID
 * reach it. ProcessPacket goes straight to the writer, so the base class output hooks are left
 * empty.
 */
using System;

using BelveNo.Recorder.Graph.IO;
using BelveNo.Recorder.Graph.Properties;

namespace BelveNo.Recorder.Graph.TransportStream.Processors
{
    /// <summary>
    /// Transponder dump processor.
    /// </summary>
    /// <remarks>
    /// This one writes full Transport Streams.
    /// </remarks>
    public class TransponderDumpProcessor : TsDemuxProcessorBase
    {
        #region Variables

        /// <summary>
        /// Buffered writer started in the constructor, with a buffer size taken from the
        /// RecordingBufferSize setting. It is stopped in Dispose.
        /// </summary>
        AsyncWriterThread _writerThread;

        #endregion

        #region Constructors

        public TransponderDumpProcessor()
        {
            _writerThread = new AsyncWriterThread(Settings.Default.RecordingBufferSize);
            _writerThread.Start();
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Gets or sets the file to which the output will be/must be written.
        /// </summary>
        public string OutputFileName { get; set; }

        #endregion

        #region Protected & internal methods

        internal override void OnBeforeAdded()
        {
            // With the filter off, every PID is passed in, and OnAfterRemoved turns it back on.
            DisablePidFilter();
        }

        internal override void OnAfterRemoved()
        {
            EnablePidFilter();
        }

        internal override unsafe void ProcessPacket(byte* packet)
        {
            // The writer is asked for the file on every packet, so OutputFileName must be set
            // before the first packet arrives.
            _writerThread.EnsureOutputFile(this.OutputFileName);
            _writerThread.WriteBytes(packet, TsSection.PacketSize);
        }

        /// <summary>
        /// The base hooks are left empty because ProcessPacket bypasses the base class packet path.
        /// </summary>
        protected override void EnsureOutputFile()
        {
        }

        protected override unsafe void WriteBytes(byte* buffer, int length)
        {
        }

        protected override void Flush()
        {
        }
        #endregion

        #region IDisposable members

        protected override void Dispose(bool disposing)
        {
            if (!this.IsDisposed)
            {
                if (disposing)
                {
                    if (_writerThread != null)
                    {
                        // Stops the writer only on an explicit dispose.
                        _writerThread.Stop(true);
                    }
                }
            }
            base.Dispose(disposing);
        }

        #endregion
    }
}
