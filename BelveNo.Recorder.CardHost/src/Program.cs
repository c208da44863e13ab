using System;
using System.ServiceModel;
using System.Threading;
using System.Windows.Forms;
using System.Xml;

using BelveNo.Common.Logging;
using BelveNo.Recorder.Card;
using BelveNo.Recorder.CardContract;
using BelveNo.ServiceAgents;

namespace BelveNo.Recorder.CardHost
{
  /// <summary>
  /// Main program of the Card Host console app.
  /// </summary>
  class Program
  {
    /// <summary>
    /// Main method.
    /// </summary>
    /// <param name="args"></param>
    static void Main(string[] args)
    {
      // Only "/install" as the first argument, in any case, creates counters. Any argument count
      // other than two exits without doing anything.
      if (args.Length > 0 && String.Equals(args[0], "/install", StringComparison.InvariantCultureIgnoreCase))
      {
        if (!CardService.CreatePerformanceCounters())
        {
          MessageBox.Show("Failed to create performance counters.", null, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
      }
      else if (args.Length == 2)
      {
        // A non-numeric card number throws here, before the crash handler below is attached.
        int cardNumber = int.Parse(args[0]);
        string serviceUrl = args[1];

        AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;

        CardService.InitializeLogger(cardNumber, Properties.Settings.Default.LogLevel);
        Logger.Write("Card host started for card #{0}.", cardNumber);

        // Nothing here sets this event. It is handed to the card service, and WaitOne below blocks
        // until it is set.
        using (ManualResetEvent mre = new ManualResetEvent(false))
        {
          CardService cardService = new CardService(serviceUrl, mre);
          CardStatusService cardStatusService = new CardStatusService();
          Logger.Write("Starting service host.");
          using (ServiceHost shCard = CreateCardServiceHost(cardService, serviceUrl))
          using (ServiceHost shStatus = CreateCardStatusServiceHost(cardStatusService, serviceUrl))
          {
            shCard.Open();
            shStatus.Open();
            mre.WaitOne();

            Logger.Write("Stopping service host.");
            // Each close waits at most 250 ms, so stopping takes about half a second before
            // disposal.
            shCard.Close(TimeSpan.FromMilliseconds(250));
            shStatus.Close(TimeSpan.FromMilliseconds(250));
          }
        }

        Logger.Write("Card host ended.");
      }
    }

    /// <summary>
    /// Create the proper .NET 4 WCF host, because the config file method doesn't fully work with the quotas.
    /// See: http://msdn.microsoft.com/en-us/library/ms751486(v=vs.100).aspx
    /// </summary>
    /// <param name="cardService"></param>
    /// <param name="serviceUrl">The service URL - an absolute path</param>
    private static ServiceHost CreateCardServiceHost(ICardService cardService, string serviceUrl)
    {
      // Passing an instance makes WCF host that one object, so the service type must use single
      // instance context mode.
      ServiceHost sh = new ServiceHost(cardService, new Uri(serviceUrl));
      XmlDictionaryReaderQuotas readerQuotas = new XmlDictionaryReaderQuotas();
      readerQuotas.MaxStringContentLength = int.MaxValue;
      readerQuotas.MaxDepth = int.MaxValue;
      readerQuotas.MaxArrayLength = int.MaxValue;
      readerQuotas.MaxNameTableCharCount = int.MaxValue;
      readerQuotas.MaxBytesPerRead = int.MaxValue;

      // Named pipes do not work under Mono; net.tcp on localhost stands in for them.
      var binding = new NetTcpBinding(SecurityMode.None);
      binding.ReceiveTimeout = new TimeSpan(0, 30, 0);
      binding.SendTimeout = new TimeSpan(0, 30, 0);
      // 268435456 bytes is 256 MB. The status binding keeps the default limit.
      binding.MaxReceivedMessageSize = 268435456L;
      binding.ReaderQuotas = readerQuotas;
      binding.Security.Transport.ProtectionLevel = System.Net.Security.ProtectionLevel.None;
      // An empty address puts the endpoint at the base URL itself.
      KnownTypesOperationBehavior.Apply(sh.AddServiceEndpoint(typeof(ICardService), binding, String.Empty).Contract);

      return sh;
    }

    /// <summary>
    /// Create the proper .NET 4 WCF host, because the config file method doesn't fully work with the quotas.
    /// See: http://msdn.microsoft.com/en-us/library/ms751486(v=vs.100).aspx
    /// </summary>
    /// <param name="cardStatusService"></param>
    /// <param name="serviceUrl">The service URL - an absolute path</param>
    private static ServiceHost CreateCardStatusServiceHost(ICardStatusService cardStatusService, string serviceUrl)
    {
      // Mono's net.tcp cannot serve two hosts on one port, so the status service takes the next one.
      UriBuilder statusUrl = new UriBuilder(serviceUrl + "/status");
      statusUrl.Port++;
      ServiceHost sh = new ServiceHost(cardStatusService, statusUrl.Uri);
      XmlDictionaryReaderQuotas readerQuotas = new XmlDictionaryReaderQuotas();
      readerQuotas.MaxStringContentLength = int.MaxValue;
      readerQuotas.MaxDepth = int.MaxValue;
      readerQuotas.MaxArrayLength = int.MaxValue;
      readerQuotas.MaxNameTableCharCount = int.MaxValue;
      readerQuotas.MaxBytesPerRead = int.MaxValue;

      var binding = new NetTcpBinding(SecurityMode.None);
      binding.ReceiveTimeout = new TimeSpan(0, 30, 0);
      binding.SendTimeout = new TimeSpan(0, 30, 0);
      binding.ReaderQuotas = readerQuotas;
      binding.Security.Transport.ProtectionLevel = System.Net.Security.ProtectionLevel.None;
      KnownTypesOperationBehavior.Apply(sh.AddServiceEndpoint(typeof(ICardStatusService), binding, String.Empty).Contract);

      return sh;
    }

    static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
    {
      Exception ex = e.ExceptionObject as Exception;
      if (ex != null)
      {
        Aspects.EventLogger.WriteEntry(ex);
      }
    }
  }
}
