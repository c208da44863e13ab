using System;
using System.Threading;
using Mono.Unix;
using Mono.Unix.Native;

namespace BelveNo.Recorder
{
    /// <summary>
    /// Runs the recorder's main thread until the process is asked to stop: Enter, Ctrl+C or SIGTERM.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            MainThread mainThread = new MainThread(false);
            mainThread.Start();

            ManualResetEvent stopEvent = new ManualResetEvent(false);
            UnixSignal[] signals = new UnixSignal[] { new UnixSignal(Signum.SIGINT), new UnixSignal(Signum.SIGTERM) };
            new Thread(() => { UnixSignal.WaitAny(signals); stopEvent.Set(); }) { IsBackground = true }.Start();
            // Without a console (input at its end) only the signals stop the process.
            new Thread(() => { if (Console.ReadLine() != null) stopEvent.Set(); }) { IsBackground = true }.Start();
            stopEvent.WaitOne();

            mainThread.Stop(true);
        }
    }
}
