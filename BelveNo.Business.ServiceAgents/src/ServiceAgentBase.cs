using System;
using System.ServiceModel;

namespace BelveNo.Business.ServiceAgents
{
  /// <summary>
  /// Base of the core's WCF clients: a channel to the service at the given net.tcp URL.
  /// </summary>
  public abstract class ServiceAgentBase<T> : IDisposable
  {
    private ChannelFactory<T> _factory;
    private T _proxy;

    protected ServiceAgentBase(string serviceUrl, object clientCredentials, object behavior)
    {
      var binding = new NetTcpBinding(SecurityMode.None) { MaxReceivedMessageSize = int.MaxValue };
      _factory = new ChannelFactory<T>(binding, new EndpointAddress(serviceUrl));
      _proxy = BelveNo.ServiceAgents.ChannelOpener.Open(() => _factory.CreateChannel());
    }

    protected T Proxy
    {
      get { return _proxy; }
    }

    public void Dispose()
    {
      try
      {
        ((IClientChannel)_proxy).Close();
        _factory.Close();
      }
      catch (Exception)
      {
        _factory.Abort();
      }
    }
  }
}
