using System;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using BelveNo.Recorder.ServiceAgents;
using BelveNo.Recorder.ServiceContracts;
using BelveNo.ServiceAgents;

namespace BelveNo.Console.Tests
{
    /// <summary>
    /// Hosts the recording admin service at the address the console's agent connects to.
    /// </summary>
    public class AdminServiceFixture : IDisposable
    {
        private readonly ServiceHost _host;

        public AdminServiceFixture()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            Service = new RecordingAdminService();
            NetTcpBinding binding = new NetTcpBinding(SecurityMode.None) { Namespace = "http://www.belveno.com", MaxReceivedMessageSize = 256 * 1048576 };
            _host = new ServiceHost(Service);
            KnownTypesOperationBehavior.Apply(_host.AddServiceEndpoint(typeof(IRecorderAdminService), binding,
                "net.tcp://localhost:" + port + "/BelveNo/RecorderAdminService").Contract);
            _host.Open();
            ServiceChannelFactories.Initialize(new ServerSettings() { ServerName = "localhost", Port = port }, true);
            Agent = new RecorderAdminServiceAgent();
        }

        public RecordingAdminService Service { get; private set; }

        public RecorderAdminServiceAgent Agent { get; private set; }

        public void Dispose()
        {
            Agent.Dispose();
            _host.Close();
        }
    }
}
