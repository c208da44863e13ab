using System;
using System.Threading;
using BelveNo.Common.Logging;
using Mono.Unix;
using Mono.Unix.Native;

namespace BelveNo.CoreServices
{
    public static class Program
    {
        /// <summary>
        /// Runs the core services until Enter, Ctrl+C or SIGTERM.
        /// </summary>
        public static void Main(string[] args)
        {
            var host = new CoreHost();
            host.Start(CoreHost.ConfiguredPort);
            Logger.Info("Core services started on port {0}; press Enter to stop.", CoreHost.ConfiguredPort);

            var stop = new ManualResetEvent(false);
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
            new Thread(() => { if (Console.ReadLine() != null) stop.Set(); }) { IsBackground = true }.Start();
            new Thread(() => { new UnixSignal(Signum.SIGTERM).WaitOne(); stop.Set(); }) { IsBackground = true }.Start();
            stop.WaitOne();

            host.Stop();
            Logger.Info("Core services stopped.");
        }
    }
}
