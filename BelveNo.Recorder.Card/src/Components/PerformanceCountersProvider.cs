using System.Diagnostics;
using BelveNo.Recorder.Graph.Diagnostics;

namespace BelveNo.Recorder.Card.Components
{
    /// <summary>
    /// The packets-per-second counters of the card hosts, one instance per card stream.
    /// </summary>
    internal class PerformanceCountersProvider : IPerformanceCountersProvider
    {
        internal const string CategoryName = "BelveNo Card Host";
        internal const string PacketsPerSecondCounterName = "Packets/sec";

        public PerformanceCounter GetPacketsPerSecondCounter(string instanceName)
        {
            return new PerformanceCounter(CategoryName, PacketsPerSecondCounterName, instanceName, false);
        }
    }
}
