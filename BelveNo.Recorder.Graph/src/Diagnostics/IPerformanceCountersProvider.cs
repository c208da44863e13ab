using System.Diagnostics;

namespace BelveNo.Recorder.Graph.Diagnostics
{
    public interface IPerformanceCountersProvider
    {
        PerformanceCounter GetPacketsPerSecondCounter(string instanceName);
    }
}
