using System;
using BelveNo.Common.Threading;
using BelveNo.Recorder.Business.Common;
using BelveNo.Recorder.Business.Components;

namespace BelveNo.Recorder.Business.WorkerThreads
{
    /// <summary>
    /// Has the card controller check every 30 seconds that each card host (which sends one every
    /// 25 seconds) sent a heartbeat in the last 60 seconds.
    /// </summary>
    public class HeartbeatThread : WorkerThread
    {
        public HeartbeatThread()
            : base("Heartbeat")
        {
        }

        protected override void Run()
        {
            while (!this.StopThreadEvent.WaitOne(TimeSpan.FromSeconds(30)))
            {
                IoC.Get<ICardController>().CheckHeartbeats(DateTime.UtcNow.AddSeconds(-60));
            }
        }
    }
}
