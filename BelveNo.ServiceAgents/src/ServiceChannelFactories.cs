using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.ServiceModel;
using System.Xml;

namespace BelveNo.ServiceAgents
{
    /// <summary>
    /// The channel factories of the services on the server last initialized: each service listens at
    /// net.tcp://{ServerName}:{Port}/BelveNo/{service name}.
    /// </summary>
    public static class ServiceChannelFactories
    {
        private static readonly Dictionary<string, ChannelFactory> _factories = new Dictionary<string, ChannelFactory>();
        private static ServerSettings _serverSettings;

        public static bool IsInitialized { get; private set; }

        /// <summary>
        /// Points the factories at the server and checks that it answers; false (or the exception
        /// when throwError is set) when it does not.
        /// </summary>
        public static bool Initialize(ServerSettings serverSettings, bool throwError)
        {
            lock (_factories)
            {
                IsInitialized = false;
                foreach (ChannelFactory factory in _factories.Values)
                {
                    factory.Abort();
                }
                _factories.Clear();
                try
                {
                    if (serverSettings.Transport != ServiceTransport.Tcp)
                    {
                        throw new NotSupportedException("Only the net.tcp transport is supported.");
                    }
                    using (TcpClient client = new TcpClient())
                    {
                        client.Connect(serverSettings.ServerName, serverSettings.Port);
                    }
                    _serverSettings = serverSettings;
                    IsInitialized = true;
                }
                catch
                {
                    if (throwError)
                    {
                        throw;
                    }
                }
                return IsInitialized;
            }
        }

        internal static ChannelFactory<T> GetFactory<T>(string serviceName)
        {
            lock (_factories)
            {
                if (!IsInitialized)
                {
                    throw new InvalidOperationException("ServiceChannelFactories not initialized.");
                }
                ChannelFactory factory;
                if (!_factories.TryGetValue(serviceName, out factory))
                {
                    XmlDictionaryReaderQuotas readerQuotas = new XmlDictionaryReaderQuotas();
                    readerQuotas.MaxStringContentLength = Int32.MaxValue;
                    readerQuotas.MaxDepth = Int32.MaxValue;
                    readerQuotas.MaxArrayLength = Int32.MaxValue;
                    readerQuotas.MaxNameTableCharCount = Int32.MaxValue;
                    readerQuotas.MaxBytesPerRead = Int32.MaxValue;

                    NetTcpBinding binding = new NetTcpBinding(SecurityMode.None);
                    binding.ReceiveTimeout = new TimeSpan(0, 30, 0);
                    binding.SendTimeout = new TimeSpan(0, 30, 0);
                    binding.MaxReceivedMessageSize = 256 * 1048576;
                    binding.ReaderQuotas = readerQuotas;
                    binding.Namespace = "http://www.belveno.com";

                    string address = String.Format("net.tcp://{0}:{1}/BelveNo/{2}", _serverSettings.ServerName, _serverSettings.Port, serviceName);
                    factory = new ChannelFactory<T>(binding, new EndpointAddress(address));
                    KnownTypesOperationBehavior.Apply(factory.Endpoint.Contract);
                    _factories[serviceName] = factory;
                }
                return (ChannelFactory<T>)factory;
            }
        }
    }
}
