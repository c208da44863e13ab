using System;
using System.ServiceModel;

namespace BelveNo.ServiceAgents
{
    /// <summary>
    /// Base of the agents of a service on the server that ServiceChannelFactories points at.
    /// </summary>
    public abstract class ServiceAgentBase<T> : IDisposable
        where T : class
    {
        private readonly string _serviceName;
        private T _proxy;

        protected ServiceAgentBase(string serviceName)
        {
            _serviceName = serviceName;
        }

        protected T Proxy
        {
            get
            {
                // A faulted channel is only dropped: Mono's abort also disposes the shared channel factory.
                if (_proxy != null && ((ICommunicationObject)_proxy).State == CommunicationState.Faulted)
                {
                    _proxy = null;
                }
                if (_proxy == null)
                {
                    _proxy = ChannelOpener.Open(() => ServiceChannelFactories.GetFactory<T>(_serviceName).CreateChannel());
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
                try { channel.Close(); }
                catch { }
            }
        }
    }
}
