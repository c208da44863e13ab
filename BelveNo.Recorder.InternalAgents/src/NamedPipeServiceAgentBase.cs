using System;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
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
        private TimeSpan? _operationTimeout;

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

        /// <summary>
        /// Each call goes over a channel of its own: Mono's net.tcp keeps a channel whose
        /// connection broke (the other process restarted) Opened, and every later call on it fails.
        /// </summary>
        protected T Proxy
        {
            get
            {
                if (_proxy == null)
                {
                    _proxy = (T)new ChannelPerCallProxy(this).GetTransparentProxy();
                }
                return _proxy;
            }
        }

        public void SetOperationTimeout(int timeoutSeconds)
        {
            _operationTimeout = TimeSpan.FromSeconds(timeoutSeconds);
        }

        public void Dispose()
        {
            _channelFactory.Abort();
        }

        private sealed class ChannelPerCallProxy : RealProxy
        {
            private readonly NamedPipeServiceAgentBase<T> _agent;

            public ChannelPerCallProxy(NamedPipeServiceAgentBase<T> agent)
                : base(typeof(T))
            {
                _agent = agent;
            }

            public override IMessage Invoke(IMessage message)
            {
                IMethodCallMessage call = (IMethodCallMessage)message;
                T channel = ChannelOpener.Open(() => _agent._channelFactory.CreateChannel());
                ICommunicationObject communicationObject = (ICommunicationObject)channel;
                if (_agent._operationTimeout.HasValue)
                {
                    ((IContextChannel)channel).OperationTimeout = _agent._operationTimeout.Value;
                }
                try
                {
                    object[] args = call.Args;
                    object result = call.MethodBase.Invoke(channel, args);
                    return new ReturnMessage(result, args, args.Length, call.LogicalCallContext, call);
                }
                catch (TargetInvocationException ex)
                {
                    return new ReturnMessage(ex.InnerException, call);
                }
                finally
                {
                    // Closed, not aborted, also after a failed call: Mono's abort also disposes the agent's channel factory.
                    try
                    {
                        communicationObject.Close();
                    }
                    catch
                    {
                    }
                }
            }
        }
    }
}
