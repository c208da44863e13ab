/*
 * Makes sure the core services channel factories are set up, connecting on demand with the server
 * and port saved in configuration. Returns true when they are already initialized or the
 * connection succeeds, otherwise false. A failure is logged only when the caller asks for it.
 */
using System;
using BelveNo.Common.Logging;
using BelveNo.Recorder.Business.Common;
using BelveNo.Recorder.Business.Configuration;
using BelveNo.ServiceAgents;

namespace BelveNo.Recorder.Business.RecorderTuner
{
    internal class EnsureConnectedToCoreServicesOperation : Operation
    {
        public bool Execute(bool logFailure)
        {
            if (!ServiceChannelFactories.IsInitialized)
            {
                string serverName = new GetStringValueOperation().Execute("CoreServicesServer");
                // A missing or unparsable port reads as 0.
                int port = new GetIntValueOperation().Execute("CoreServicesPort");
                string serverPath = String.Format("net.tcp://{0}:{1}/BelveNo/", serverName, port);
                string errorMessage;
                if (!ReconnectToCoreServicesOperation.ConnectToCoreServices(serverName, port, out errorMessage))
                {
                    if (logFailure)
                    {
                        Logger.Error("Failed to connect to core BELVENO scheduler service ({0}): {1}", serverPath, errorMessage);
                    }
                    return false;
                }
                Logger.Info("Connected to core BELVENO scheduler service ({0}).", serverPath);
            }
            return true;
        }

    } // class
} // namespace
