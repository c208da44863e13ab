using System;

namespace BelveNo.StreamingServer.ServiceAgents
{
    /// <summary>
    /// Registers the applications that use the streaming server with it, so that it keeps running
    /// while one of them needs it.
    /// </summary>
    public class StreamingServerHost
    {
        public static readonly StreamingServerHost Instance = new StreamingServerHost();

        /// <returns>False when the streaming server could not be reached.</returns>
        public bool RegisterApplication(string applicationName)
        {
            try
            {
                using (StreamingServiceAgent agent = new StreamingServiceAgent())
                {
                    agent.RegisterApplication(applicationName);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public void UnregisterApplication(string applicationName)
        {
            try
            {
                using (StreamingServiceAgent agent = new StreamingServiceAgent())
                {
                    agent.UnregisterApplication(applicationName);
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
