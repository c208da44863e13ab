/*
 * Connects the shared service proxies to the core services over HTTP. Execute stores the server
 * name and port in configuration only after the connection succeeded, so a failed attempt keeps
 * the previous settings. The static ConnectToCoreServices is also called directly by
 * EnsureConnectedToCoreServicesOperation, which connects from the stored settings without writing
 * them back.
 */
using System;
using System.Diagnostics;

using BelveNo.Recorder.Business.Common;
using BelveNo.Recorder.Business.Configuration;
using BelveNo.ServiceProxy;
using BelveNo.Common.Logging;

namespace BelveNo.Recorder.Business.RecorderService
{
    internal class ReconnectToCoreServicesOperation : DbOperation
    {
        public bool Execute(string serverName, int port, out string errorMessage)
        {
            if (ConnectToCoreServices(serverName, port, out errorMessage))
            {
                new SetStringValueOperation().Execute("CoreServicesServer", serverName);
                new SetObjectValueOperation().Execute("CoreServicesPort", port);
                return true;
            }

            return false;
        }

        public static bool ConnectToCoreServices(string serverName, int port, out string errorMessage)
        {
            try
            {
                var settings = new ServerSettings()
                {
                    Transport = ServiceTransport.Http,
                    ServerName = serverName,
                    Port = port
                };

                Proxies.Initialize(settings, true, (IServiceProxyLogger)null, SourceLevels.Error);

                errorMessage = null;
                return true;
            }
            catch (Exception ex)
            {
                // Any exception thrown while initializing ends here as a false result carrying its
                // message; errorMessage is null only on success.
                errorMessage = ex.Message;
            }

            return false;
        }
    }
}
