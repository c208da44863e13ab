using System;
using System.ServiceModel;
using System.Xml;
using BelveNo.ServiceAgents;

namespace BelveNo.Recorder.InternalAgents
{
    /// <summary>
    /// Base of the agents that call a service of another recorder process on this machine. Named
    /// pipes do not work under Mono, so the channel is net.tcp on localhost with the same quotas.
    /// </summary>
    public abstract class NamedPipeServiceAgentBase<T> : IDisposable
        where T : class
    {
        private ChannelFactory<T> _channelFactory;
        private T _proxy;

        protected NamedPipeServiceAgentBase(string serviceUrl)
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

            _channelFactory = new ChannelFactory<T>(binding, new EndpointAddress(serviceUrl));
            KnownTypesOperationBehavior.Apply(_channelFactory.Endpoint.Contract);
        }

        protected T Proxy
        {
            get
            {
                if (_proxy != null && ((ICommunicationObject)_proxy).State == CommunicationState.Faulted)
                {
                    ((ICommunicationObject)_proxy).Abort();
                    _proxy = null;
                }
                if (_proxy == null)
                {
                    _proxy = _channelFactory.CreateChannel();
                }
                return _proxy;
            }
        }

        public void SetOperationTimeout(int timeoutSeconds)
        {
            ((IContextChannel)this.Proxy).OperationTimeout = TimeSpan.FromSeconds(timeoutSeconds);
        }

        public void Dispose()
        {
            if (_proxy != null)
            {
                ICommunicationObject channel = (ICommunicationObject)_proxy;
                _proxy = null;
                if (channel.State == CommunicationState.Faulted)
                {
                    channel.Abort();
                }
                else
                {
                    try { channel.Close(); }
                    catch { channel.Abort(); }
                }
            }
            _channelFactory.Abort();
        }
    }
}
