/*
 * Starts, finds and stops a separate card host process for one card, and talks to it over HTTP.
 * EnsureCardHostRunning hashes the card's device path, reads a per-card info file to find a
 * running host's URL and process id, and reconnects if Ping answers with that id. Otherwise it
 * kills any leftover process, launches a new host, and polls the info file for up to 15 seconds
 * until Initialize succeeds. A successful reconnect or start stores a CardHostApi in Api. Shutdown
 * takes two calls in order: InitiateShutdownCardServiceHost sends Quit, then
 * FinalizeShutdownCardServiceHost waits, kills the process if it is still running and releases the
 * handle.
 */
using System;
using System.Collections.Generic;
using Process = System.Diagnostics.Process;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

using BelveNo.Common;
using BelveNo.Common.Logging;
using BelveNo.DataContracts;
using BelveNo.Recorder.DataContracts;
using BelveNo.Recorder.InternalContracts;
using BelveNo.Recorder.Business.Components;

namespace BelveNo.Recorder.Business.Proxies
{
  public class CardHostProxy : IDisposable
  {
    /// <summary>
    /// Passed to every CardHostApi this proxy creates; when true, Initialize adds a useVirtualGraph
    /// parameter to its request.
    /// </summary>
    bool _useVirtualGraph;
    /// <summary>
    /// Set together with Api by SetCardHostBaseUrl, so it holds the URL of the host Api talks to.
    /// </summary>
    string _cardHostBaseUrl;

    /// <summary>
    /// No process is started here; both timestamps begin at the current UTC time, and the host is
    /// only launched by EnsureCardHostRunning.
    /// </summary>
    public CardHostProxy(Card card, List<CardSetting> settings, bool useVirtualGraph)
    {
      Card = card;
      Settings = settings;
      LastHeartbeatTimeUtc = DateTime.UtcNow;
      LastScanTimeUtc = DateTime.UtcNow;
      _useVirtualGraph = useVirtualGraph;
    }

    /// <summary>
    /// The new card and settings reach a host only when EnsureCardHostRunning starts a new one,
    /// because the reconnect path never calls Initialize.
    /// </summary>
    public void Update(Card card, List<CardSetting> settings)
    {
      Card = card;
      Settings = settings;
    }

    public Card Card { get; private set; }
    public List<CardSetting> Settings { get; private set; }
    public Process CardHostProcess { get; private set; }
    /// <summary>
    /// This timestamp, IsRestarting and LastScanTimeUtc are kept for callers; inside this class
    /// only the constructor sets the two timestamps.
    /// </summary>
    public DateTime LastHeartbeatTimeUtc { get; set; }
    public bool IsRestarting { get; set; }
    public DateTime LastScanTimeUtc { get; set; }

    /// <summary>
    /// Returns true once Api points at a live host, either a reconnected one or a newly started and
    /// initialized one; returns false when the start attempt fails or times out.
    /// </summary>
    public bool EnsureCardHostRunning(List<BdaDeviceInfo> allDetectedDevices)
    {
      string hash;
      using (var md5Crypto = new MD5CryptoServiceProvider())
      {
        // The hex MD5 of the device path, using the system default encoding, names the info file
        // and is passed to a new host as an argument. Both uses must produce the same value.
        hash = Utility.ByteArrayToHex(md5Crypto.ComputeHash(Encoding.Default.GetBytes(this.Card.DevicePath)));
      }
      var oldProcessId = 0;
      // Gets 0 when the info file is missing, unreadable or has no second line.
      string serviceUrl = GetServiceUrl(hash, out oldProcessId);

      // First try to re-connect to a service that is already running.
      if (!String.IsNullOrEmpty(serviceUrl))
      {
        try
        {
          CardHostApi cardHostApi = new CardHostApi(serviceUrl, _useVirtualGraph);
          // Tries up to 10 pings and sleeps 50 ms after each failed one, so ten failures add about
          // 500 ms of waiting before the restart path runs.
          for (int i = 0; i < 10; i++)
          {
            try
            {
              // Ping returns the host's process id. Matching the id from the info file shows that
              // the answering host is the one the file describes.
              if (cardHostApi.Ping() == oldProcessId)
              {
                Logger.Info("Reconnected to running card service for card #{0} '{1}' ({2})", this.Card.CardNumber, this.Card.Name, this.Card.DevicePath);
                // If the process is already gone, this throws; the outer catch swallows it and the
                // code falls through to a restart.
                CardHostProcess = Process.GetProcessById(oldProcessId);
                SetCardHostBaseUrl(serviceUrl, cardHostApi);
                return true;
              }
              else // Some other service answered on this port, we're out of luck.
              {
                break;
              }
            }
            catch (Exception)
            {
              Thread.Sleep(50);
            }
          }
        }
        catch { }
      }

      // Really kill the old service process;
      // This may fail due to insufficient rights or because the process already died.
      KillProcess(oldProcessId);
      // Also kills the process this proxy itself started earlier, if its handle is still held,
      // before the handle is dropped.
      if (CardHostProcess != null)
      {
        KillProcess(CardHostProcess.Id);
        CardHostProcess = null;
      }

      // Then start a new one.
      try
      {
        // Resolved against the current working directory, so the host executable must sit in that
        // directory.
        string path = Path.Combine(".", "BelveNo.Recorder.CardHost.exe");
        path = Path.GetFullPath(path);

        // Start the service and wait for the result.
        var applicationFileName = path;
        // The arguments are the card number, the hash and the business service base URI, separated
        // by spaces; for card 3 this gives "3 <hash> <uri>".
        var arguments = this.Card.CardNumber + " " + hash + " " + BusinessComponents.ServiceHttpBaseUri;
        // On Unix the executable is run through mono, with its quoted path put in front of the
        // other arguments.
        if (Environment.OSVersion.Platform == PlatformID.Unix)
        {
          applicationFileName = "/usr/bin/mono";
          arguments = "\"" + path + "\" " + arguments;
        }
        var cardHostProcess = new System.Diagnostics.Process();
        cardHostProcess.StartInfo.FileName = applicationFileName;
        cardHostProcess.StartInfo.Arguments = arguments;
        cardHostProcess.StartInfo.CreateNoWindow = true;
        cardHostProcess.StartInfo.UseShellExecute = false;
        cardHostProcess.StartInfo.WorkingDirectory = Path.GetDirectoryName(path);
        cardHostProcess.Start();
        // The priority is set after Start because a priority class can only be applied to a
        // running process.
        cardHostProcess.PriorityClass = Properties.Settings.Default.CardHostPriorityClass;

        Exception ex = null;
        // The loop ends at the 15-second deadline or as soon as the new process exits, whichever
        // comes first.
        DateTime retryTime = DateTime.UtcNow.AddSeconds(15);
        while (!cardHostProcess.HasExited && DateTime.UtcNow < retryTime)
        {
          try
          {
            // Waits for the info file to contain a URL. The process id read here overwrites
            // oldProcessId but is not compared with the new process.
            serviceUrl = GetServiceUrl(hash, out oldProcessId);
            if (!String.IsNullOrEmpty(serviceUrl))
            {
              CardHostApi proxy = new CardHostApi(serviceUrl, _useVirtualGraph);
              // If Initialize throws, for example because the host does not answer yet, the catch
              // below sleeps 50 ms, keeps the exception and the loop tries again.
              proxy.Initialize(this.Card, this.Settings, allDetectedDevices);
              // The process handle is stored only after Initialize succeeds, so a failed start
              // leaves CardHostProcess null.
              CardHostProcess = cardHostProcess;
              SetCardHostBaseUrl(serviceUrl, proxy);
              Logger.Info("Started card service for card #{0} '{1}' ({2})", this.Card.CardNumber, this.Card.Name, this.Card.DevicePath);
              return true;
            }
          }
          catch (Exception e)
          {
            Thread.Sleep(50);
            ex = e;
          }
        }

        try
        {
          // Kill may throw if the process has already exited; the error is ignored so the handle
          // is still disposed.
          cardHostProcess.Kill();
        }
        catch { }
        cardHostProcess.Dispose();
        CardHostProcess = null;
        Logger.Error("Failed to start card host for card #{0} '{1}' ({2})", this.Card.CardNumber, this.Card.Name, this.Card.DevicePath);
        // Only the last exception from the polling loop is logged.
        if (ex != null)
        {
          Logger.Error(ex.ToString());
        }
      }
      catch (Exception ex)
      {
        Logger.Error("Failed to start card host: " + ex);
      }
      return false;
    }

    private void SetCardHostBaseUrl(string serviceBaseUrl, CardHostApi proxy)
    {
      _cardHostBaseUrl = serviceBaseUrl;
      this.Api = proxy;
    }

    /// <summary>
    /// Only asks the host to quit, and ignores any error. FinalizeShutdownCardServiceHost must
    /// follow it to wait, force-kill and release the handle.
    /// </summary>
    public void InitiateShutdownCardServiceHost()
    {
      if (CardHostProcess != null)
      {
        try
        {
          this.Api.Quit();
        }
        catch { }
      }
    }

    /// <summary>
    /// Checks HasExited every 50 ms until the local-time deadline; with 5 seconds that is about 100
    /// checks. With 0 there is no wait, and a still-running host is killed at once.
    /// </summary>
    public void FinalizeShutdownCardServiceHost(int maxShutdownWaitTimeSeconds)
    {
      if (CardHostProcess != null)
      {
        try
        {
          DateTime retryTime = DateTime.Now.AddSeconds(maxShutdownWaitTimeSeconds);
          while (!CardHostProcess.HasExited && DateTime.Now < retryTime)
          {
            Thread.Sleep(50);
          }

          if (!CardHostProcess.HasExited)
          {
            CardHostProcess.Kill();
          }
        }
        catch { }
      }

      // The handle is released even when waiting or killing threw inside the try above.
      if (CardHostProcess != null)
      {
        CardHostProcess.Dispose();
        CardHostProcess = null;
      }
    }

    /// <summary>
    /// Ids of 0 or less are skipped. Any failure, such as a missing process or denied access, is
    /// ignored.
    /// </summary>
    private static void KillProcess(int processId)
    {
      try
      {
        if (processId > 0)
        {
          using (System.Diagnostics.Process proc = Process.GetProcessById(processId))
          {
            if (!proc.HasExited)
            {
              proc.Kill();
            }
          }
        }
      }
      catch { }
    }

    /// <summary>
    /// Reads Card-&lt;hash&gt;.txt under CommonApplicationData\BELVENO\Services. The first line is
    /// the service URL and the second line is the process id; a missing second line converts to 0.
    /// </summary>
    private static string GetServiceUrl(string hash, out int processId)
    {
      processId = 0;
      string basePath = Path.Combine(
              Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
              "BELVENO", "Services");
      string servInfoFile = Path.Combine(basePath, "Card-" + hash + ".txt");
      string result = null;
      try
      {
        if (File.Exists(servInfoFile))
        {
          // FileShare.ReadWrite lets the file be read while another process still has it open for
          // writing.
          using (FileStream stream = new FileStream(servInfoFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
          using (StreamReader reader = new StreamReader(stream, Encoding.ASCII))
          {
            result = reader.ReadLine();
            processId = Convert.ToInt32(reader.ReadLine());
          }
        }
      }
      catch
      {
        // On a read or parse error, the method returns null. processId stays 0 unless the second
        // line was already parsed.
        result = null;
      }
      return result;
    }

    /// <summary>
    /// Stays null until a reconnect or start succeeds. InitiateShutdownCardServiceHost checks
    /// CardHostProcess, not this property.
    /// </summary>
    public CardHostApi Api { get; private set; }

    #region IDisposable Members

    /// <summary>
    /// The finalizer passes false, so it never touches the process handle.
    /// </summary>
    ~CardHostProxy()
    {
      Dispose(false);
    }

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Only releases the local process handle; it neither sends Quit to the host nor kills it.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
      if (!_disposed)
      {
        if (disposing)
        {
          if (CardHostProcess != null)
          {
            CardHostProcess.Dispose();
            CardHostProcess = null;
          }
        }
      }
      _disposed = true;
    }
    #endregion

    bool _disposed;

    /// <summary>
    /// Each method builds a request for one route relative to the service URL, sends the arguments
    /// as a body or URL parameters, and unpacks the reply.
    /// </summary>
    public class CardHostApi : RestProxyBase
    {
      bool _useVirtualGraph;
      public CardHostApi(string serviceUrl, bool useVirtualGraph)
        : base(serviceUrl, 120)
      {
        _useVirtualGraph = useVirtualGraph;
      }

      public void Initialize(Card card, List<CardSetting> settings, List<BdaDeviceInfo> allDevices)
      {
        var request = this.NewRequest(System.Net.Http.HttpMethod.Put, "Initialize");
        if (_useVirtualGraph)
        {
          // The parameter is added only when it is true; otherwise it is left out of the request
          // entirely.
          request.AddParameter("useVirtualGraph", true);
        }
        // The card, its settings and the full list of detected devices are sent together in one
        // body.
        request.AddBody(new { card = card, settings = settings, allDevices = allDevices });
        this.Execute(request, true);
      }

      public int Ping()
      {
        var request = this.NewRequest(System.Net.Http.HttpMethod.Get, "Ping");
        return this.ExecuteResult<int>(request, false);
      }

      public void Quit()
      {
        var request = this.NewRequest(System.Net.Http.HttpMethod.Put, "Quit");
        this.Execute(request, true);
      }

      public CardError StartScanning()
      {
        var request = this.NewRequest(System.Net.Http.HttpMethod.Post, "StartScan");
        return this.ExecuteResult<CardError>(request, true);
      }

      public CardError ScanTransponder(Satellite satellite, ITransponder transponder, ScanTransponderMode mode, int frequencyOffset, out IList<Service> services, out int signalQuality, out int signalStrength)
      {
        var request = this.NewRequest(System.Net.Http.HttpMethod.Post, "ScanTransponder");
        request.AddBody(new { satellite = satellite, transponder = transponder, mode = mode, frequencyOffset = frequencyOffset });
        // The single reply object is split into the out parameters and the returned error.
        var result = this.Execute<ScanTransponderResult>(request, true);
        services = result.services;
        signalQuality = result.signalQuality;
        signalStrength = result.signalStrength;
        return result.error;
      }
      /// <summary>
      /// Holds the combined reply of a transponder scan, which callers receive split into out
      /// parameters.
      /// </summary>
      class ScanTransponderResult
      {
        public List<Service> services { get; set; }
        public int signalQuality { get; set; }
        public int signalStrength { get; set; }
        public CardError error { get; set; }
      }

      public CardError StopScanning()
      {
        var request = this.NewRequest(System.Net.Http.HttpMethod.Post, "StopScan");
        return this.ExecuteResult<CardError>(request, true);
      }

      public CardError StartTransponderDump(Service service, Satellite satellite, string dumpFolder, int maximumDurationSeconds, out CardDumpStream cardStream)
      {
        var request = this.NewRequest(System.Net.Http.HttpMethod.Post, "Streams/TransponderDump/Start");
        request.AddBody(new { service = service, satellite = satellite, dumpFolder = dumpFolder, maximumDurationSeconds = maximumDurationSeconds });
        var result = this.Execute<StreamResult<CardDumpStream>>(request, true);
        cardStream = result.stream;
        return result.result;
      }

      public CardError StartRecording(Service service, Satellite satellite, string filePath, int maximumDurationSeconds, bool skipDecoding, out CardRecordingStream cardStream)
      {
        var request = this.NewRequest(System.Net.Http.HttpMethod.Post, "Streams/Recording/Start");
        request.AddBody(new { service = service, satellite = satellite, filePath = filePath, maximumDurationSeconds = maximumDurationSeconds, skipDecoding = skipDecoding });
        var result = this.Execute<StreamResult<CardRecordingStream>>(request, true);
        cardStream = result.stream;
        return result.result;
      }

      public CardError StartLiveStream(Service service, Satellite satellite, LiveStreamMode mode, string timeshiftFolder, out CardLiveStream cardStream)
      {
        var request = this.NewRequest(System.Net.Http.HttpMethod.Post, "Streams/Live/Start");
        request.AddBody(new { service = service, satellite = satellite, mode = mode, timeshiftFolder = timeshiftFolder });
        var result = this.Execute<StreamResult<CardLiveStream>>(request, true);
        cardStream = result.stream;
        return result.result;
      }

      /// <summary>
      /// The stream passed in by ref is replaced with the stream object the host returns.
      /// </summary>
      public CardError TuneLiveStream(ref CardLiveStream cardStream, Service service, Satellite satellite)
      {
        var request = this.NewRequest(System.Net.Http.HttpMethod.Post, "Streams/Live/Tune");
        request.AddBody(new { cardStream = cardStream, service = service, satellite = satellite });
        var result = this.Execute<StreamResult<CardLiveStream>>(request, true);
        cardStream = result.stream;
        return result.result;
      }

      public CardError StopStream(Guid cardStreamId)
      {
        // The stream id fills the {0} placeholder in the route.
        var request = this.NewRequest(System.Net.Http.HttpMethod.Put, "Streams/{0}/Stop", cardStreamId);
        return this.ExecuteResult<CardError>(request, true);
      }

      /// <summary>
      /// A shared reply shape for the stream start and tune calls: the stream object together with
      /// its CardError.
      /// </summary>
      class StreamResult<T>
      {
        public T stream { get; set; }
        public CardError result { get; set; }
      }

      public CardError GetSignalQuality(out int quality, out int strength)
      {
        var request = this.NewRequest(System.Net.Http.HttpMethod.Get, "SignalQuality");
        var result = this.Execute<GetSignalQualityResult>(request, true);
        quality = result.quality;
        strength = result.strength;
        return result.result;
      }
      private class GetSignalQualityResult
      {
        public int quality { get; set; }
        public int strength { get; set; }
        public CardError result { get; set; }
      }

      public void AbortEpgGrabbing()
      {
        var request = this.NewRequest(System.Net.Http.HttpMethod.Put, "Epg/AbortGrabbing");
        this.Execute(request, true);
      }

      /// <summary>
      /// Asks the host to keep the given stream alive, and returns the host's bool reply.
      /// </summary>
      public bool KeepStreamAlive(Guid cardStreamId)
      {
        var request = this.NewRequest(System.Net.Http.HttpMethod.Put, "Streams/{0}/KeepAlive", cardStreamId);
        return this.ExecuteResult<bool>(request, true);
      }

      public bool IsStreamActive(Guid cardStreamId)
      {
        var request = this.NewRequest(System.Net.Http.HttpMethod.Get, "Streams/{0}/Active", cardStreamId);
        return this.ExecuteResult<bool>(request, true);
      }

      /// <summary>
      /// Fetches every stream the host reports as active, in one call.
      /// </summary>
      public List<CardStream> GetActiveStreams()
      {
        var request = this.NewRequest(System.Net.Http.HttpMethod.Get, "Streams/Active");
        return this.ExecuteResult<List<CardStream>>(request, true);
      }
    }
  }
}
