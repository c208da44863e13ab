using System;
using System.Threading;
using BelveNo.Common.Logging;
using BelveNo.Common.Threading;
using BelveNo.Recorder.InternalAgents;

namespace BelveNo.Recorder.Card
{
    /// <summary>
    /// The heartbeat of the built line: tells the recorder's card callback service every 25 s
    /// that this card host lives.
    /// </summary>
    public class HeartbeatThread : WorkerThread
    {
        private const string _threadName = "Heartbeat";
        private const int _sendEverySeconds = 25;

        private Guid _cardId;

        public HeartbeatThread(Guid cardId)
            : base(_threadName, ThreadPriority.BelowNormal)
        {
            _cardId = cardId;
        }

        protected override void Run()
        {
            Logger.Write("Heartbeat thread started.");

            var quit = false;
            while (!quit)
            {
                try
                {
                    var endTime = DateTime.UtcNow;
                    using (var callback = new CardHostCallbackServiceAgent())
                    {
                        callback.Heartbeat(_cardId);
                    }
                    var waitTime = endTime.AddSeconds(_sendEverySeconds) - DateTime.UtcNow;
                    if (waitTime.TotalMilliseconds > 0)
                    {
                        quit = (0 == WaitHandle.WaitAny(new WaitHandle[] { StopThreadEvent }, waitTime, false));
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error(ex.Message);
                    quit = (0 == WaitHandle.WaitAny(new WaitHandle[] { StopThreadEvent }, 2000, false));
                }
            }

            Logger.Write("Heartbeat thread ended.");
        }
    }
}
