using System;
using System.ServiceModel;
using BelveNo.StreamingServer.ServiceContracts;

namespace BelveNo.StreamingServer.ServiceAgents
{
    /// <summary>
    /// Client of the streaming service, which the core services host on this machine.
    /// </summary>
    public class StreamingServiceAgent : IDisposable
    {
        public static string ServiceUrl = "net.tcp://localhost:49942/BelveNo/StreamingService";

        private ChannelFactory<IStreamingService> _factory;
        private IStreamingService _proxy;

        public StreamingServiceAgent()
        {
            _factory = new ChannelFactory<IStreamingService>(new NetTcpBinding(SecurityMode.None), new EndpointAddress(ServiceUrl));
            _proxy = BelveNo.ServiceAgents.ChannelOpener.Open(() => _factory.CreateChannel());
        }

        public void RegisterApplication(string applicationName)
        {
            _proxy.RegisterApplication(applicationName);
        }

        public void UnregisterApplication(string applicationName)
        {
            _proxy.UnregisterApplication(applicationName);
        }

        public string AddStream(string filePath, string rtspUrlSuffix)
        {
            return _proxy.AddStream(filePath, rtspUrlSuffix);
        }

        public void RemoveStream(string rtspUrl)
        {
            _proxy.RemoveStream(rtspUrl);
        }

        public void Dispose()
        {
            try
            {
                ((IClientChannel)_proxy).Close();
                _factory.Close();
            }
            catch (CommunicationException)
            {
                _factory.Abort();
            }
            catch (TimeoutException)
            {
                _factory.Abort();
            }
        }
    }
}
