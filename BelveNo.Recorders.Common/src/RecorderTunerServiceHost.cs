using System;
using System.Net;
using System.ServiceModel;
using System.Xml;
using BelveNo.ServiceContracts;

namespace BelveNo.Recorders.Common
{
    /// <summary>
    /// Hosts a recorder-tuner service for the core at net.tcp://{host}:{tcpPort}/BelveNo/RecorderTunerService.
    /// </summary>
    public class RecorderTunerServiceHost : ServiceHost
    {
        public RecorderTunerServiceHost(Type serviceType, int tcpPort)
            : base(serviceType, new Uri(String.Format("net.tcp://{0}:{1}/BelveNo/RecorderTunerService", Dns.GetHostName(), tcpPort)))
        {
            XmlDictionaryReaderQuotas readerQuotas = new XmlDictionaryReaderQuotas();
            readerQuotas.MaxStringContentLength = Int32.MaxValue;
            readerQuotas.MaxArrayLength = Int32.MaxValue;
            readerQuotas.MaxBytesPerRead = Int32.MaxValue;

            NetTcpBinding binding = new NetTcpBinding(SecurityMode.None);
            binding.ReceiveTimeout = new TimeSpan(0, 30, 0);
            binding.SendTimeout = new TimeSpan(0, 30, 0);
            binding.MaxReceivedMessageSize = 256 * 1048576;
            binding.ReaderQuotas = readerQuotas;
            binding.Namespace = "http://www.belveno.com";
            this.AddServiceEndpoint(typeof(IRecorderTunerService), binding, String.Empty);
        }
    }
}
