using System;

namespace BelveNo.Recorder.Graph
{
    /// <summary>
    /// Sink of the native stream-processor filter: receives the transport-stream packets of the
    /// tuner, packetCount times 188 bytes at data, and a reset when the tuner retunes.
    /// </summary>
    public interface IStreamProcessorCallback
    {
        int OnPacketsReceived(IntPtr data, int packetCount);

        int OnReset();
    }
}
