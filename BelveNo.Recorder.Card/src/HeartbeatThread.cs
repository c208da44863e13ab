/*
 * Runs a below-normal-priority worker loop that sends the card's id through the callback proxy
 * about every 25 seconds until the stop event is signalled. A failed send is logged and retried
 * after two seconds. A stop signal during either wait ends the loop.
 */
using System;
using System.Threading;
using BelveNo.Common.Logging;
using BelveNo.Common.Threading;
using BelveNo.Recorder.Card.Proxies;

namespace BelveNo.Recorder.Card
{
    public class HeartbeatThread : WorkerThread
    {
        private const string _threadName = "Heartbeat";
        private const int _sendEverySeconds = 25;

        private Guid _cardId;
        private CardCallbackProxy _cardCallbackProxy;

        public HeartbeatThread(Guid cardId, CardCallbackProxy cardCallbackProxy)
            : base(_threadName, ThreadPriority.BelowNormal)
        {
            _cardId = cardId;
            _cardCallbackProxy = cardCallbackProxy;
        }

        protected override void Run()
        {
            Logger.Write("Heartbeat thread started.");

            var quit = false;
            while (!quit)
            {
                try
                {
                    // Taken before the call so the 25-second period includes the call's duration.
                    // A call lasting 3 seconds leaves a 22-second wait, and one lasting over 25
                    // seconds skips the wait and sends again at once.
                    var endTime = DateTime.UtcNow;
                    _cardCallbackProxy.Heartbeat(_cardId);
                    var waitTime = endTime.AddSeconds(_sendEverySeconds) - DateTime.UtcNow;
                    if (waitTime.TotalMilliseconds > 0)
                    {
                        // WaitAny returns 0 when the stop event fires and WaitHandle.WaitTimeout
                        // when the wait elapses.
                        var waitHandleIndex = WaitHandle.WaitAny(new WaitHandle[] { StopThreadEvent }, waitTime, false);
                        if (waitHandleIndex == 0)
                        {
                            // Stop thread event was signalled
                            quit = true;
                        }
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
