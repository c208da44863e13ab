/*
 * Connects to core services at a given server and port. Only on success does it save them as
 * CoreServicesServer and CoreServicesPort, which EnsureConnectedToCoreServicesOperation reads to
 * reconnect later. The static helper reports failure through its return value and error message
 * instead of throwing.
 */
using System;
using BelveNo.Recorder.Business.Common;
using BelveNo.Recorder.Business.Configuration;
using BelveNo.Recorder.BusinessEntities;
using BelveNo.ServiceAgents;

namespace BelveNo.Recorder.Business.RecorderTuner
{
    internal class ReconnectToCoreServicesOperation : DbOperation
    {
        public bool Execute(string serverName, int port, out string errorMessage)
        {
            if (ConnectToCoreServices(serverName, port, out errorMessage))
            {
                new SetStringValueOperation().Execute("CoreServicesServer", serverName);
                // The port is stored as its ToString text, which GetIntValueOperation parses back
                // with the invariant culture.
                new SetObjectValueOperation().Execute("CoreServicesPort", port);
                return true;
            }
            return false;
        }

        public static bool ConnectToCoreServices(string serverName, int port, out string errorMessage)
        {
            try
            {
                ServerSettings settings = new ServerSettings()
                {
                    Transport = ServiceTransport.Tcp,
                    ServerName = serverName,
                    Port = port
                };
                ServiceChannelFactories.Initialize(settings, true);
                errorMessage = null;
                return true;
            }
            catch (Exception ex)
            {
                // Any exception from building settings or initializing becomes false, with its
                // message handed back to the caller.
                errorMessage = ex.Message;
            }
            return false;
        }

    } // class
} // namespace
