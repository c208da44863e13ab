/*
 * Connects the recorder to the core services once, from the server name and port stored in
 * configuration, and reports whether a connection exists. A quick unlocked check returns at once
 * when the proxies are already set up. Otherwise a static lock makes concurrent callers wait, and
 * the check is repeated inside it so only one of them connects. Unlike
 * ReconnectToCoreServicesOperation.Execute, success here does not write the settings back.
 */
using System;
using BelveNo.Recorder.Business.Configuration;
using BelveNo.Recorder.Business.Common;
using BelveNo.ServiceProxy;

using BelveNo.Common.Logging;

namespace BelveNo.Recorder.Business.RecorderService
{
    internal class EnsureConnectedToCoreServicesOperation : Operation
    {
        private static object _connectionLock = new object();

        public bool Execute(bool logFailure)
        {
            if (Proxies.IsInitialized)
            {
                return true;
            }

            lock (_connectionLock)
            {
                if (Proxies.IsInitialized)
                {
                    return true;
                }

                string serverName = new GetStringValueOperation().Execute("CoreServicesServer");
                int port = new GetIntValueOperation().Execute("CoreServicesPort");
                if (port == 49942)
                {
                    port = 49943;
                }
                // The URL is built only for the log messages; the connection itself is made from
                // serverName and the adjusted port.
                string url = String.Format("http://{0}:{1}/BelveNo/", serverName, port);
                string errorMessage;
                if (ReconnectToCoreServicesOperation.ConnectToCoreServices(serverName, port, out errorMessage))
                {
                    Logger.Info("Connected to BELVENO Scheduler service ({0}).", url);
                    return true;
                }
                else
                {
                    if (logFailure)
                    {
                        Logger.Error("Failed to connect to BELVENO Scheduler service ({0}): {1}", url, errorMessage);
                    }
                }
            }

            return false;
        }
    }
}
