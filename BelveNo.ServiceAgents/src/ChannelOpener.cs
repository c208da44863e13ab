using System;
using System.Runtime.ExceptionServices;
using System.ServiceModel;
using System.Threading;

namespace BelveNo.ServiceAgents
{
    /// <summary>
    /// Opens new net.tcp channels. Mono's listener drops a connection it accepts while it closes
    /// another session (it reads the closed session's socket and fails), and the client then waits
    /// for the preamble ack for good. A channel not open within a few seconds is left behind and
    /// made anew (nothing has been sent on it yet); it is not aborted, because Mono's abort also
    /// disposes the channel factory that the next channels need.
    /// </summary>
    public static class ChannelOpener
    {
        private const int _openWaitMilliseconds = 5000;
        private const int _attempts = 3;

        public static T Open<T>(Func<T> createChannel)
        {
            for (int attempt = 1; ; attempt++)
            {
                T channel = createChannel();
                Exception error = null;
                Thread open = new Thread(() => { try { ((ICommunicationObject)channel).Open(); } catch (Exception ex) { error = ex; } }) { IsBackground = true };
                open.Start();
                if (open.Join(_openWaitMilliseconds))
                {
                    if (error != null)
                    {
                        ExceptionDispatchInfo.Capture(error).Throw();
                    }
                    return channel;
                }
                if (attempt == _attempts)
                {
                    throw new TimeoutException("The channel to " + ((IClientChannel)channel).RemoteAddress + " did not open.");
                }
            }
        }
    }
}
