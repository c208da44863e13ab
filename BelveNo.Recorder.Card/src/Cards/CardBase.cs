/*
 * Runs one tuner card: it tunes the capture graph, feeds received packets through a TS parser and
 * keeps the card's active streams (recordings, live timeshift streams, transponder dumps and EPG
 * grabbing), and it also scans transponders for services. Each start method builds a processor,
 * and StartStream then tunes through TuneToService and TuneGraphTo, adds the processor to TsParser
 * and waits for the service's PMT. After that, StartTsServiceStream waits for processing to begin
 * and the stream is added to the active streams controller. Parser callbacks and the tuning code
 * share the PMT lookup fields and three AutoResetEvents under _eventLock. Packets arrive via
 * OnPacketsReceived, are copied into unmanaged buffers by AsyncPacketsThread and are parsed on
 * that worker thread. CardState moves between Idle, Running, Scanning, GrabbingEpg and Error, and
 * stopping the last non-EPG stream returns the graph to idle.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;

using BelveNo.Common;
using BelveNo.Common.Logging;
using BelveNo.Common.Threading;
using BelveNo.Recorder.InternalContracts;
using BelveNo.Recorder.Card.Components;
using BelveNo.Recorder.DataContracts;
using BelveNo.Recorder.Card.Proxies;
using BelveNo.Recorder.Card.Properties;
using BelveNo.Recorder.Graph;
using BelveNo.Recorder.Graph.Diagnostics;
using BelveNo.Recorder.Graph.TransportStream;
using BelveNo.Recorder.Graph.TransportStream.Processors;
using BelveNo.StreamingServer.ServiceProxy;

namespace BelveNo.Recorder.Card.Cards
{
  #region Base class

  /// <summary>
  /// Derived classes supply the tuning rules for their delivery system through the abstract members
  /// and must assign BdaGraph before any tuning, streaming or scanning call. The packet callbacks
  /// come in through IStreamProcessorCallback.
  /// </summary>
  abstract class CardBase : IStreamProcessorCallback, IDisposable
  {
    #region Consts

    /// <summary>
    /// Each StartScanning call and each completed InternalScanTransponder sets the deadline this
    /// many seconds ahead. CheckAutoStopScanning idles the graph once the deadline has passed.
    /// </summary>
    private const double _autoStopScanningSeconds = 10.0;
    private const string _timeshiftFilePrefixFormat = "Card{0}-";
    /// <summary>
    /// Format arguments are card number, stream number, collision counter and extension. For
    /// example, card 2, stream 5, counter 0 and ".tsbuffer" give "Card2-5-0.tsbuffer".
    /// CleanupOldTimeshiftFiles matches on the "Card2-" prefix alone.
    /// </summary>
    private const string _timeshiftFileFormat = _timeshiftFilePrefixFormat + "{1}-{2}.ts{3}";
    /// <summary>
    /// For card 2 and stream number 5 this gives "stream-live-2-5". StopRtspStream later recovers
    /// the suffix as the text after the last '/' of the stream URI.
    /// </summary>
    private const string _rtspUrlSuffixFormat = "stream-live-{0}-{1}";

    /// <summary>
    /// IsLiveStreamDead treats a stream as dead once this many seconds have passed since its
    /// LastKeepAliveTime.
    /// </summary>
    internal const int KeepAliveIntervalSeconds = 30;

    #endregion

    #region Fields

    private IActiveStreamsController _activeStreamsController;
    private StreamingServerHost _streamingServerHost;
    /// <summary>
    /// Meaningful only while CardState is Scanning.
    /// </summary>
    private DateTime _scanningAutoStopDateTime = DateTime.UtcNow;

    /// <summary>
    /// The single EPG stream, non-null only while EPG grabbing is active. CloseStream clears it, so
    /// that EnsureEpgGrabbing can create a new one.
    /// </summary>
    private ActiveCardStream _cardEpgStream;
    /// <summary>
    /// Read once in the constructor. StartEpgGrabbingWithStream checks it before piggybacking EPG
    /// grabbing on a recording or live stream.
    /// </summary>
    private bool _grabEpgOnLiveTvAndRecordings;
    /// <summary>
    /// One processor instance is reused for every EPG grab. EnsureEpgGrabbing removes it from the
    /// parser and then adds it again with the new country and languages.
    /// </summary>
    private EpgProcessor _epgProcessor = new EpgProcessor();
    /// <summary>
    /// Stays null unless performance counters are enabled in the settings.
    /// </summary>
    private System.Diagnostics.PerformanceCounter _packetsPerSecondPerformanceCounter = null;

    private string _rtspApplicationName;

    private AsyncPacketsThread _asyncPacketsThread;

    /// <summary>
    /// Guards _foundTsProgramPmt, _pmtRequestedServiceId and the Set/Reset calls on the three
    /// events. This keeps the parser callbacks and the tuning code from interleaving a lookup reset
    /// with a match.
    /// </summary>
    private object _eventLock = new object();
    /// <summary>
    /// Holds the first PMT that matched _pmtRequestedServiceId since the last
    /// InitializeServicePmtLookup. It is null until one arrives.
    /// </summary>
    private TsProgram _foundTsProgramPmt;
    private AutoResetEvent _foundTsProgramPmtEvent;
    private AutoResetEvent _processingStartedEvent;
    private AutoResetEvent _pidFilterChangedEvent;
    /// <summary>
    /// -1 means no lookup is running, so TsParser_PmtReceived ignores every PMT.
    /// </summary>
    private int _pmtRequestedServiceId = -1;
    /// <summary>
    /// Set after each retune. The next OnPacketsReceived then drops queued buffers and the partly
    /// filled buffer, so packets from the previous frequency are never parsed.
    /// </summary>
    private bool _resetAsyncPacketsBuffer;
    /// <summary>
    /// Cleared after the first failure to reach the RTSP server and never set again, so that error
    /// is logged once per card instance.
    /// </summary>
    private bool _logRtspError = true;

    #endregion

    #region Events

    public event EventHandler<IdleEventArgs> Idle;

    public event EventHandler<ActiveStreamUpdatedEventArgs> ActiveStreamUpdated;

    #endregion

    #region Abstract members

    protected abstract ITuning GetTuningForService(Service service);

    protected abstract bool CanShareTransponder(ITuning tuning1, ITuning tuning2);

    protected abstract ITuning InitAndGetScannedServiceTuning(Service service, ITransponder transponder);

    protected abstract void UpdateServiceTuningForNit(ITuning tuning, NitDeliverySystem nitDeliverySystem);

    #endregion

    #region Constructor

    /// <summary>
    /// Copies the setting list into a dictionary; a duplicate setting name makes Dictionary.Add
    /// throw. The settings must contain "GrabEpgOnLiveTvAndRecordings" and "DefaultTSTextEncoding",
    /// or a KeyNotFoundException is thrown. The card starts Idle, and the packet thread is started
    /// before the constructor returns, so it can parse as soon as packets arrive.
    /// </summary>
    internal CardBase(BelveNo.Recorder.DataContracts.Card card, List<CardSetting> settings)
    {
      Settings = new Dictionary<string, string>();
      settings.ForEach(s => Settings.Add(s.Name, s.Value));
      _grabEpgOnLiveTvAndRecordings = GetBooleanSetting("GrabEpgOnLiveTvAndRecordings");

      Card = card;
      CardState = CardState.Idle;

      _activeStreamsController = IoC.Get<IActiveStreamsController>();
      _foundTsProgramPmtEvent = new AutoResetEvent(false);
      _pidFilterChangedEvent = new AutoResetEvent(false);
      _processingStartedEvent = new AutoResetEvent(false);

      // The parser must exist before AsyncPacketsThread is built, because the thread keeps this
      // reference for its whole life.
      TsParser = new TsParser(Settings["DefaultTSTextEncoding"]);
      TsParser.PmtReceived += new EventHandler<TsParser.TsProgramEventArgs>(TsParser_PmtReceived);
      TsParser.PidFilterChanged += new EventHandler(TsParser_PidFilterChanged);
      TsParser.PmtChanged += new EventHandler<TsParser.TsProgramEventArgs>(TsParser_PmtChanged);

      if (Properties.Settings.Default.EnablePerformanceCounters)
      {
        _packetsPerSecondPerformanceCounter = IoC.Get<IPerformanceCountersProvider>().GetPacketsPerSecondCounter(
          String.Format("Card-{0}-Main", Card.CardNumber));
      }

      _asyncPacketsThread = new AsyncPacketsThread(
        TsParser, Properties.Settings.Default.AsyncBufferPacketsCount, Properties.Settings.Default.AsyncBufferMaxFree);
      _asyncPacketsThread.Start();

      _epgProcessor.EpgProcessed += new EventHandler<EpgProcessor.EpgEventArgs>(_epgProcessor_EpgProcessed);

      // The streaming server host is registered under this per-card name.
      _rtspApplicationName = String.Format("Argus-CardHost{0}", Card.CardNumber);
    }

    #endregion

    #region Properties

    /// <summary>
    /// Must be set before a stream with EPG grabbing starts and before EPG data is processed. Both
    /// StartEpgGrabbingWithStream and _epgProcessor_EpgProcessed call it without a null check.
    /// </summary>
    internal CardCallbackProxy CardCallbackProxy { get; set; }

    protected TsParser TsParser { get; private set; }

    internal BelveNo.Recorder.DataContracts.Card Card { get; private set; }

    internal CardState CardState { get; private set; }

    internal bool IsShuttingDown { get; set; }

    /// <summary>
    /// Assigned by the derived class. Almost every tuning, streaming and scanning path dereferences
    /// it.
    /// </summary>
    protected IBdaGraph BdaGraph { get; set; }

    protected Dictionary<string, string> Settings { get; private set; }

    /// <summary>
    /// A missing key throws. The value is parsed by Convert.ToBoolean, which accepts "True" or
    /// "false" in any letter case.
    /// </summary>
    protected bool GetBooleanSetting(string settingName)
    {
      return Convert.ToBoolean(Settings[settingName]);
    }

    /// <summary>
    /// Parsed with the invariant culture, so "2.5" means two and a half whatever the machine's
    /// locale is.
    /// </summary>
    protected double GetDoubleSetting(string settingName)
    {
      return Convert.ToDouble(Settings[settingName], CultureInfo.InvariantCulture);
    }

    protected decimal GetDecimalSetting(string settingName)
    {
      return Convert.ToDecimal(Settings[settingName], CultureInfo.InvariantCulture);
    }

    #endregion

    #region Parser events

    /// <summary>
    /// Only the first PMT whose service id matches the running lookup is kept and signalled. Later
    /// PMTs for the same service are ignored until InitializeServicePmtLookup clears the field.
    /// </summary>
    private void TsParser_PmtReceived(object sender, TsParser.TsProgramEventArgs e)
    {
      bool lockTaken = false;
      try
      {
        Monitor.Enter(_eventLock, ref lockTaken);
        if (_pmtRequestedServiceId >= 0 &&
          _pmtRequestedServiceId == e.TsProgram.ServiceId)
        {
          if (_foundTsProgramPmt == null)
          {
            _foundTsProgramPmt = e.TsProgram;
            _foundTsProgramPmtEvent.Set();
          }
        }
      }
      finally
      {
        if (lockTaken)
        {
          Monitor.Exit(_eventLock);
        }
      }
    }

    /// <summary>
    /// Wakes WaitForPmtEvent or WaitForTsServicePmt, which then push the parser's new PID filter to
    /// the graph.
    /// </summary>
    private void TsParser_PidFilterChanged(object sender, EventArgs e)
    {
      bool lockTaken = false;
      try
      {
        Monitor.Enter(_eventLock, ref lockTaken);
        _pidFilterChangedEvent.Set();
      }
      finally
      {
        if (lockTaken)
        {
          Monitor.Exit(_eventLock);
        }
      }
    }

    /// <summary>
    /// Runs only when someone subscribes to ActiveStreamUpdated. The controller swaps in the
    /// changed program for the matching stream, and the event carries that stream's id. Nothing is
    /// raised when no active stream matches.
    /// </summary>
    private void TsParser_PmtChanged(object sender, TsParser.TsProgramEventArgs e)
    {
      if (ActiveStreamUpdated != null)
      {
        ActiveCardStream activeStream = _activeStreamsController.FindAndUpdateTsProgram(e.TsProgram);
        if (activeStream != null)
        {
          ActiveStreamUpdated(this, new ActiveStreamUpdatedEventArgs { CardStreamId = activeStream.CardStream.CardStreamId });
        }
      }
    }

    /// <summary>
    /// Subscribed to each stream processor during setup. StartTsServiceStream waits for this signal
    /// to tell that data is flowing.
    /// </summary>
    private void tsProcessor_ProcessingStarted(object sender, EventArgs e)
    {
      bool lockTaken = false;
      try
      {
        Monitor.Enter(_eventLock, ref lockTaken);
        _processingStartedEvent.Set();
      }
      finally
      {
        if (lockTaken)
        {
          Monitor.Exit(_eventLock);
        }
      }
    }

    #endregion

    #region Public IController implementation methods

    /// <summary>
    /// Dumps the whole transponder of the service with decoding skipped and scrambled data allowed.
    /// The file name joins the tuning text and the local time in sortable "s" format, made
    /// file-name-safe. If the service has no tuning, TunerNotFound is returned and nothing is
    /// tuned.
    /// </summary>
    internal CardError StartTransponderDump(Service service, Satellite satellite, string dumpFolder, out CardDumpStream cardStream)
    {
      CardError result = CardError.TunerNotFound;
      cardStream = null;
      ITuning serviceTuning = GetTuningForService(service);
      if (serviceTuning != null)
      {
        string outputFilePath = Path.Combine(
          dumpFolder,
          Utility.MakeValidFileName("dump-" + serviceTuning.ToString() + "-" + DateTime.Now.ToString("s") + ".ts"));
        TransponderDumpProcessor tsProcessor = new TransponderDumpProcessor()
        {
          OutputFileName = outputFilePath
        };
        // Dump streams skip both the PMT wait and the processing-started wait inside StartStream.
        result = StartStream<CardDumpStream>(service, satellite, tsProcessor, true, true, out cardStream);
        if (result == CardError.Success)
        {
          cardStream.FilePath = outputFilePath;
          Logger.Info("Transponder dump started for {0} to {1}", service.DisplayName, outputFilePath);
        }
        else
        {
          cardStream = null;
        }
      }
      return result;
    }

    /// <summary>
    /// Passes allowScrambled as false. If a scrambled service does not start processing within the
    /// descramble timeout, the result is ServiceScrambled.
    /// </summary>
    internal CardError StartRecording(Service service, Satellite satellite, string filePath, bool skipDecoding, out CardRecordingStream cardStream)
    {
      TsRecorderProcessor tsProcessor = new TsRecorderProcessor()
      {
        OutputFileName = filePath
      };
      CardError result = StartStream<CardRecordingStream>(service, satellite, tsProcessor, skipDecoding, false, out cardStream);
      if (result == CardError.Success)
      {
        cardStream.FilePath = filePath;
        Logger.Info("Recording started for {0} to {1}", service.DisplayName, filePath);
      }
      else
      {
        cardStream = null;
      }
      return result;
    }

    /// <summary>
    /// Live streams are written to a timeshift buffer file and, when possible, published as an RTSP
    /// stream. On success StreamUri holds the RTSP URL, or the file path when RTSP is unavailable.
    /// </summary>
    internal CardError StartLiveStream(Service service, Satellite satellite, LiveStreamMode mode, string timeshiftFolder, out CardLiveStream cardStream)
    {
      if (!String.IsNullOrEmpty(timeshiftFolder))
      {
        // Clean up old temp files first, in case we are on a network share and not properly shut down earlier.
        CleanupOldTimeshiftFiles(timeshiftFolder, Card.CardNumber);
      }
      CheckAutoStopScanning();

      string fileExtension = ".tsbuffer";
      // Function 'LiveTsBufferRecorderProcessor.Create' chops any text after the first '.' in the filename,
      // so we can't use something like '.tsbuffer0' as our file extension.
      int streamNumber = _activeStreamsController.GetFreeStreamNumber();
      string outputFilePath;
      int extraNumber = 0;
      // Bumps the collision counter until the name is free. If "Card1-3-0.tsbuffer" exists, the
      // loop moves on and tries "Card1-3-1.tsbuffer".
      do
      {
        outputFilePath = Path.Combine(timeshiftFolder,
          String.Format(_timeshiftFileFormat, Card.CardNumber, streamNumber, extraNumber, fileExtension));
        ++extraNumber;
      } while (File.Exists(outputFilePath));
      TsDemuxProcessorBase tsProcessor = LiveTsBufferRecorderProcessor.Create(
        outputFilePath, service.ServiceType, Settings);
      // Live streams are decoded (skipDecoding false) and may be scrambled (allowScrambled true).
      CardError result = StartStream<CardLiveStream>(service, satellite, tsProcessor, false, true, out cardStream);
      if (result == CardError.Success)
      {
        cardStream.Mode = mode;
        cardStream.StreamUri = outputFilePath;
        cardStream.TimeshiftFile = outputFilePath;
        string rtspUrlSuffix = String.Format(_rtspUrlSuffixFormat, Card.CardNumber, cardStream.CardStreamNumber);
        // Returns null when RTSP streaming is disabled, the server cannot be reached or AddStream
        // throws. In those cases the file path kept in StreamUri is used instead.
        string streamUri = StartRtspStream(outputFilePath, rtspUrlSuffix);
        if (!String.IsNullOrEmpty(streamUri))
        {
          cardStream.StreamUri = streamUri;
          Logger.Info("Live stream started for {0} to {1}", service.DisplayName, cardStream.StreamUri);
        }
        else
        {
          Logger.Info("Live stream started for {0} to {1}", service.DisplayName, outputFilePath);
        }
      }
      else
      {
        cardStream = null;
      }
      return result;
    }

    /// <summary>
    /// Shared start path for dump, recording and live streams, allowed only when the card is Idle
    /// or Running. The order matters: tune, reset the PMT lookup, set up demuxing, add the
    /// processor, wait for the PMT (except for dumps), start the service stream, and only then
    /// register it. On success the processor is owned by the active stream; on any failure it is
    /// removed from the parser again.
    /// </summary>
    private CardError StartStream<TCardStream>(Service service, Satellite satellite, TsDemuxProcessorBase tsProcessor,
      bool skipDecoding, bool allowScrambled, out TCardStream cardStream)
      where TCardStream : CardStream, new()
    {
      CardError result = CardError.UnknownProblem;
      cardStream = null;
      CheckAutoStopScanning();
      // Scanning, GrabbingEpg and Error all count as busy here. CheckAutoStopScanning has already
      // cleared any expired scan and any idle EPG grab.
      if (this.CardState != CardState.Running && this.CardState != CardState.Idle)
      {
        Logger.Error("Can't tune to {0}, card is in use", service.DisplayName);
        result = CardError.TunerBusy;
      }
      else
      {
        try
        {
          ITuning serviceTuning;
          result = TuneToService(service, satellite, out serviceTuning);
          if (result == CardError.Success)
          {
            TCardStream newCardStream = new TCardStream();
            newCardStream.CardStreamId = Guid.NewGuid();
            // Asked of the controller again here, so it can differ from the number StartLiveStream
            // put in the timeshift file name.
            newCardStream.CardStreamNumber = _activeStreamsController.GetFreeStreamNumber();
            newCardStream.Created = DateTime.Now;
            newCardStream.ServiceId = service.ServiceId;
            newCardStream.ServiceType = service.ServiceType;
            newCardStream.ServiceDisplayName = service.DisplayName;
            newCardStream.ServiceLogicalChannelNumber = service.LogicalChannelNumber;
            newCardStream.SetTuning(serviceTuning);
            newCardStream.CardId = Card.CardId;
            newCardStream.CardType = Card.CardType;
            newCardStream.CardNumber = Card.CardNumber;
            newCardStream.CardName = Card.Name;

            DumpProcessor tuningDumpProcessor = null;
            // Subscribed before the processor is added to the parser, so a ProcessingStarted
            // raised straight after adding is not missed.
            tsProcessor.ProcessingStarted += new EventHandler(tsProcessor_ProcessingStarted);
            try
            {
              // Must run before the processor starts receiving packets, so the first matching PMT
              // is caught and any stale processing-started signal is cleared.
              InitializeServicePmtLookup(serviceTuning);
              tsProcessor.SetServiceToDemux(service.ServiceType, serviceTuning.SID, skipDecoding, false, allowScrambled);
              TsParser.AddProcessor(tsProcessor);

              // Returns null unless a dump folder is configured. On success the dump is deleted.
              // On failure it is left on disk for diagnosis.
              tuningDumpProcessor = AddFailedTuningDumpProcessor(serviceTuning);

              // Dump streams do not wait for a PMT. They go ahead with whatever the lookup has
              // found so far, which can be null.
              if (newCardStream.Type == CardStreamType.Dump
                || WaitForTsServicePmt(service, serviceTuning, skipDecoding, ref result))
              {
                ActiveCardStream activeCardStream = new ActiveCardStream(
                  newCardStream, serviceTuning, satellite, _foundTsProgramPmt, tsProcessor);
                activeCardStream.SkipDecoding = skipDecoding;
                result = StartTsServiceStream(activeCardStream, tsProcessor, allowScrambled);
                if (result == CardError.Success)
                {
                  // The output file is created only once the stream has really started, so a
                  // failed start leaves no empty recording file.
                  tsProcessor.CreateOutputFile();
                  // Passing true deletes the dump. Because the call also nulls the reference, the
                  // second call in the finally block does nothing.
                  RemoveFailedTuningDumpProcessor(ref tuningDumpProcessor, true);

                  CardState = CardState.Running;
                  cardStream = newCardStream;
                  activeCardStream.LastKeepAliveTime = DateTime.UtcNow;
                  _activeStreamsController.Add(activeCardStream);
                  StartEpgGrabbingWithStream(service, satellite, serviceTuning, _foundTsProgramPmt);
                  tsProcessor.ProcessingStarted -= new EventHandler(tsProcessor_ProcessingStarted);
                  // Setting this to null hands the processor to the active stream, so the finally
                  // block below does not remove it from the parser.
                  tsProcessor = null;
                }
              }
            }
            finally
            {
              // Reached with a non-null processor on every failed path, including
              // service-not-found and scrambled results. It unsubscribes and removes the processor
              // again.
              if (tsProcessor != null)
              {
                tsProcessor.ProcessingStarted -= new EventHandler(tsProcessor_ProcessingStarted);
                TsParser.RemoveProcessor(tsProcessor, true);
                tsProcessor = null;
              }

              RemoveFailedTuningDumpProcessor(ref tuningDumpProcessor, false);
            }
          }
        }
        catch (Exception exc)
        {
          // The "StartRecording" prefix is logged for dump and live streams as well.
          Logger.Error("StartRecording: " + exc.ToString());
          if (tsProcessor != null)
          {
            TsParser.RemoveProcessor(tsProcessor, true);
          }
          result = CardError.UnknownProblem;
        }
        finally
        {
          // CardState is still Idle only if this call did the tuning and then failed. Idling the
          // graph here keeps a tuned but unused graph from running on.
          if (result != CardError.Success && CardState == CardState.Idle)
          {
            BdaGraph.IdleGraph();
          }
        }
      }
      return result;
    }

    /// <summary>
    /// Changes the service of an existing live stream while keeping its id and CardLiveStream
    /// object. On the same transponder only the demux target changes. On another frequency the card
    /// retunes only when the controller's GetCount(true) is 1, after stopping EPG grabbing.
    /// Otherwise the result is TunerNotFound. Any result other than Success stops the whole stream.
    /// An unknown stream id returns TunerNotFound and stops nothing.
    /// </summary>
    internal CardError TuneLiveStream(ref CardLiveStream cardStream, Service service, Satellite satellite)
    {
      CardError result = CardError.TunerNotFound;

      ActiveCardStream activeCardStream = _activeStreamsController.Get(cardStream.CardStreamId);
      if (activeCardStream != null)
      {
        activeCardStream.LastKeepAliveTime = DateTime.UtcNow;
        TsDemuxProcessorBase tsProcessor = activeCardStream.Processor as TsDemuxProcessorBase;
        ITuning serviceTuning = GetTuningForService(service);
        if (tsProcessor != null && serviceTuning != null)
        {
          bool tuneResultFails = false;
          // Compares against what the graph is tuned to now, not against the stream's own stored
          // tuning.
          if (CanShareTransponder(BdaGraph.CurrentServiceTuning, serviceTuning))
          {
            Logger.Info("Tuning from {0} to {1} on the same frequency", activeCardStream.CardStream.ServiceDisplayName, service.DisplayName);

            tsProcessor.StopServiceDemuxing();
            BdaGraph.OnServiceStreamStopped(activeCardStream, _activeStreamsController.AllStreams);
          }
          else if (_activeStreamsController.GetCount(true) == 1)
          {
            EnsureEpgGrabberInactive();
            tsProcessor.StopServiceDemuxing();
            BdaGraph.OnServiceStreamStopped(activeCardStream, _activeStreamsController.AllStreams);

            Logger.Info("Tuning from {0} to {1} on a different frequency", activeCardStream.CardStream.ServiceDisplayName, service.DisplayName);

            if (!TuneGraphTo(satellite, serviceTuning, serviceTuning))
            {
              result = CardError.TuneToFrequencyFailed;
              tuneResultFails = true;
            }
            else
            {
              BdaGraph.WaitForSignalLock();
              // The retune makes any buffered packets stale, so the next packet callback discards
              // them.
              _resetAsyncPacketsBuffer = true;
            }
          }
          else
          {
            result = CardError.TunerNotFound;
            tuneResultFails = true;
          }

          // Even a same-transponder change needs signal lock. Without it the change ends as
          // TuneToFrequencyFailed and the stream is stopped.
          if (!tuneResultFails && BdaGraph.SignalLocked)
          {
            tsProcessor.ProcessingStarted += new EventHandler(tsProcessor_ProcessingStarted);
            DumpProcessor tuningDumpProcessor = null;
            try
            {
              // Unlike StartStream, the demux target is set before the PMT lookup is reset.
              // Decoding is not skipped, and scrambled data is allowed.
              tsProcessor.SetServiceToDemux(service.ServiceType, serviceTuning.SID, false, true, true);
              InitializeServicePmtLookup(serviceTuning);

              tuningDumpProcessor = AddFailedTuningDumpProcessor(serviceTuning);

              if (WaitForTsServicePmt(service, serviceTuning, false, ref result))
              {
                // The old entry is removed first so a new ActiveCardStream can be registered under
                // the same CardStreamId. If the start fails, the saved entry is added back.
                ActiveCardStream oldActiveStream = activeCardStream;
                _activeStreamsController.Remove(cardStream.CardStreamId);

                // The caller's ref argument is replaced with the stored stream object, which is
                // then updated with the new service's details.
                cardStream = activeCardStream.CardStream as CardLiveStream;
                cardStream.ServiceId = service.ServiceId;
                cardStream.ServiceType = service.ServiceType;
                cardStream.ServiceDisplayName = service.DisplayName;
                cardStream.ServiceLogicalChannelNumber = service.LogicalChannelNumber;
                cardStream.SetTuning(serviceTuning);
                activeCardStream = new ActiveCardStream(cardStream, serviceTuning, satellite, _foundTsProgramPmt, tsProcessor);

                result = StartTsServiceStream(activeCardStream, tsProcessor, true);
                if (result == CardError.Success)
                {
                  RemoveFailedTuningDumpProcessor(ref tuningDumpProcessor, true);

                  _activeStreamsController.Add(activeCardStream);
                  activeCardStream.LastKeepAliveTime = DateTime.UtcNow;
                  StartEpgGrabbingWithStream(service, satellite, serviceTuning, _foundTsProgramPmt);
                }
                else
                {
                  _activeStreamsController.Add(oldActiveStream);
                }
              }
            }
            finally
            {
              // Can never be null, but VS isn't smart enough to see this.
              if (tsProcessor != null)
              {
                tsProcessor.ProcessingStarted -= new EventHandler(tsProcessor_ProcessingStarted);
              }
              RemoveFailedTuningDumpProcessor(ref tuningDumpProcessor, false);
            }
          }
          else
          {
            result = CardError.TuneToFrequencyFailed;
          }
        }

        if (result != CardError.Success)
        {
          // skipOnStreamStopped is true, so CloseStream does not send another
          // OnServiceStreamStopped to the graph.
          StopStream(cardStream.CardStreamId, true);
        }
      }

      return result;
    }

    /// <summary>
    /// When the card is Idle, it tunes the graph, runs it, waits for lock and flags the packet
    /// buffer for reset. When the card is already in use, it does not retune, and it refuses with
    /// TunerNotFound if any stream is active on a transponder that cannot be shared. A successful
    /// result also needs signal lock. For example, with the card Running on transponder A, a
    /// service on A succeeds without retuning, but a service on B fails while a stream is active.
    /// </summary>
    private CardError TuneToService(Service service, Satellite satellite, out ITuning serviceTuning)
    {
      CardError result = CardError.Success;
      serviceTuning = GetTuningForService(service);
      if (serviceTuning == null)
      {
        result = CardError.TunerNotFound;
      }
      else if (CardState == CardState.Idle)
      {
        Logger.Info("Tuning to {0}", service.DisplayName);
        if (!TuneGraphTo(satellite, serviceTuning, serviceTuning))
        {
          result = CardError.TuneToFrequencyFailed;
        }
        else
        {
          BdaGraph.RunGraph();
          BdaGraph.WaitForSignalLock();
          _resetAsyncPacketsBuffer = true;
        }
      }
      else if (_activeStreamsController.Count > 0 && !CanShareTransponder(BdaGraph.CurrentServiceTuning, serviceTuning))
      {
        Logger.Error("Can't tune to {0}, card is tuned to a different frequency", service.DisplayName);
        result = CardError.TunerNotFound;
      }
      if (result == CardError.Success && !BdaGraph.SignalLocked)
      {
        result = CardError.TuneToFrequencyFailed;
      }
      return result;
    }

    /// <summary>
    /// Attaches a raw packet dump only when DumpFailedTuningToFolder names an existing folder. The
    /// file name is built from the tuning text and the local time, and an existing file of that
    /// name is deleted first. Setup errors are logged and turn into a null result, so tuning goes
    /// on without a dump.
    /// </summary>
    private DumpProcessor AddFailedTuningDumpProcessor(ITuning serviceTuning)
    {
      DumpProcessor result = null;
      if (!String.IsNullOrEmpty(Properties.Settings.Default.DumpFailedTuningToFolder)
        && Directory.Exists(Properties.Settings.Default.DumpFailedTuningToFolder))
      {
        string dumpFilePath = Path.Combine(
          Properties.Settings.Default.DumpFailedTuningToFolder,
          Utility.MakeValidFileName("tuningdump-" + serviceTuning.ToString() + "-" + DateTime.Now.ToString("s") + ".ts"));
        try
        {
          if (File.Exists(dumpFilePath))
          {
            File.Delete(dumpFilePath);
          }
          result = new DumpProcessor()
          {
            OutputFileName = dumpFilePath
          };
          TsParser.AddProcessor(result);
        }
        catch (Exception exc)
        {
          Logger.Warn("Failed to set up failed tuning dump file '{0}': " + exc.Message, dumpFilePath);
          result = null;
        }
      }
      return result;
    }

    /// <summary>
    /// Takes the processor by ref and nulls it, so a later call with the same variable does
    /// nothing. With deleteDump set, the file is deleted and any delete error is swallowed.
    /// Otherwise the kept path is logged.
    /// </summary>
    private void RemoveFailedTuningDumpProcessor(ref DumpProcessor dumpProcessor, bool deleteDump)
    {
      if (dumpProcessor != null)
      {
        TsParser.RemoveProcessor(dumpProcessor, true);
        if (deleteDump)
        {
          try
          {
            File.Delete(dumpProcessor.OutputFileName);
          }
          catch
          {
          }
        }
        else
        {
          Logger.Verbose("Dumped failed tuning to '{0}'", dumpProcessor.OutputFileName);
        }
        dumpProcessor = null;
      }
    }

    /// <summary>
    /// Resets the PMT result, the requested service id and the processing-started event, then
    /// starts the parser's lookup, all under one lock hold. A PMT arriving during this switch is
    /// matched against the new service id only.
    /// </summary>
    private void InitializeServicePmtLookup(ITuning serviceTuning)
    {
      bool lockTaken = false;
      try
      {
        Monitor.Enter(_eventLock, ref lockTaken);
        _foundTsProgramPmtEvent.Reset();
        _pmtRequestedServiceId = serviceTuning.SID;
        _foundTsProgramPmt = null;
        _processingStartedEvent.Reset();
        TsParser.StartServiceLookup(serviceTuning);
      }
      finally
      {
        if (lockTaken)
        {
          Monitor.Exit(_eventLock);
        }
      }
    }

    /// <summary>
    /// Waits in two phases. First it waits TimeoutNoSignalSeconds, and if no PMT came and the
    /// parser still reports a signal, it waits for the rest of TimeoutServiceDiscoverySeconds, at
    /// least 1 second. For example, settings of 5 and 20 give waits of 5 and then 15 seconds;
    /// settings of 5 and 4 give 5 and then 1. A wait without a PMT ends with ServiceNotFound logged
    /// and stored in result.
    /// </summary>
    private bool WaitForTsServicePmt(Service service, ITuning serviceTuning, bool skipDecoding, ref CardError result)
    {
      if (!skipDecoding)
      {
        // Decoding programs are set up only when decoding is not skipped. The graph is given every
        // active stream, so it can take the existing ones into account.
        BdaGraph.InitializeDecodingPrograms(service, serviceTuning, _activeStreamsController.AllStreams);
      }

      // Pushes the current PID filter before waiting, so the graph passes the packets needed to
      // find the PMT.
      SetPidFilter();

      Logger.Verbose(String.Format("Looking for service 0x{0:x4} for {1}...", serviceTuning.SID, service.DisplayName));

      bool success = WaitForPmtEvent(GetDoubleSetting("TimeoutNoSignalSeconds"));
      if (!success && TsParser.NoSignal)
      {
        result = CardError.TuneToFrequencyFailed;
      }
      else if (!success)
      {
        success = WaitForPmtEvent(Math.Max(1, GetDoubleSetting("TimeoutServiceDiscoverySeconds") - GetDoubleSetting("TimeoutNoSignalSeconds")));
      }

      if (success)
      {
        // WaitOne(0) checks without blocking whether the filter changed after the PMT arrived.
        // Because the event auto-resets, the check also consumes the signal.
        if (_pidFilterChangedEvent.WaitOne(0))
        {
          SetPidFilter();
        }
        // If no SDT has been seen for the program yet, the service type and tuning stand in for
        // it, so later code has names and ids to work with.
        if (!_foundTsProgramPmt.SdtProcessed)
        {
          _foundTsProgramPmt.ProcessTuningAsSdt(service.ServiceType, serviceTuning);
        }
      }
      else
      {
        Logger.Error("Service was not found");
        result = CardError.ServiceNotFound;
      }
      return success;
    }

    /// <summary>
    /// WaitAny reports the lowest signalled index, so a PMT at index 0 wins over a filter change at
    /// index 1. A filter change updates the graph and starts a new wait with the full timeout, so
    /// the total time can exceed timeoutSeconds. Only a timeout or a PMT ends the loop.
    /// </summary>
    private bool WaitForPmtEvent(double timeoutSeconds)
    {
      TimeSpan timeout = TimeSpan.FromSeconds(timeoutSeconds);
      bool success = false;
      while (!success)
      {
        int waitResult = WaitHandle.WaitAny(
          new WaitHandle[] { _foundTsProgramPmtEvent, _pidFilterChangedEvent },
          timeout, false);
        if (waitResult == 1)
        {
          SetPidFilter();
        }
        else
        {
          success = (waitResult == 0);
          break;
        }
      }
      return success;
    }

    /// <summary>
    /// Tells the graph the stream started and then waits up to TimeoutDescrambleSeconds for the
    /// processor's first output. Dump streams do not wait. On a timeout the graph is told the
    /// stream stopped. The result is ServiceScrambled if the processor saw scrambled data, and
    /// ServiceNotFound otherwise.
    /// </summary>
    private CardError StartTsServiceStream(ActiveCardStream activeStream, TsDemuxProcessorBase tsProcessor, bool allowScrambled)
    {
      Logger.Verbose(String.Format("Starting stream for service 0x{0:x4}", activeStream.Tuning.SID));
      BdaGraph.OnServiceStreamStarted(activeStream, _activeStreamsController.AllStreams);

      CardError result;
      if (activeStream.CardStream.Type == CardStreamType.Dump
        || _processingStartedEvent.WaitOne(TimeSpan.FromSeconds(GetDoubleSetting("TimeoutDescrambleSeconds"))))
      {
        Logger.Verbose("Stream started");
        result = CardError.Success;
      }
      else
      {
        BdaGraph.OnServiceStreamStopped(activeStream, _activeStreamsController.AllStreams);
        if (tsProcessor.IsScrambled)
        {
          Logger.Error("Stream didn't start, service is scrambled");
          result = CardError.ServiceScrambled;
        }
        else
        {
          Logger.Error("Stream didn't start");
          result = CardError.ServiceNotFound;
        }
      }
      return result;
    }

    /// <summary>
    /// The event is reset and the filter read in one lock hold. A parser change after the read sets
    /// the event again, so the next check sees it. The graph call happens outside the lock.
    /// </summary>
    private void SetPidFilter()
    {
      IList<int> pidFilter;
      bool lockTaken = false;
      try
      {
        Monitor.Enter(_eventLock, ref lockTaken);
        _pidFilterChangedEvent.Reset();
        pidFilter = TsParser.GetPidFilter();
      }
      finally
      {
        if (lockTaken)
        {
          Monitor.Exit(_eventLock);
        }
      }
      BdaGraph.SetPidFilter(pidFilter);
    }

    /// <summary>
    /// Gives the graph the updated stream plus all active streams. Unknown ids are ignored.
    /// </summary>
    internal void OnActiveStreamUpdated(Guid cardStreamId)
    {
      ActiveCardStream activeCardStream = _activeStreamsController.Get(cardStreamId);
      if (activeCardStream != null)
      {
        BdaGraph.OnServiceStreamUpdated(activeCardStream, _activeStreamsController.AllStreams);
      }
    }

    internal CardError StopStream(Guid cardStreamId)
    {
      return StopStream(cardStreamId, false);
    }

    internal CardError StopStream(Guid cardStreamId, bool skipOnStreamStopped)
    {
      return StopStream(cardStreamId, skipOnStreamStopped, false);
    }

    /// <summary>
    /// An unknown id is a no-op that returns Success. The RTSP entry is removed while the stream is
    /// still registered. The stream is then taken out of the controller, closed, and CheckStopGraph
    /// may idle the card. Exceptions are logged and reported as UnknownProblem.
    /// </summary>
    internal CardError StopStream(Guid cardStreamId, bool skipOnStreamStopped, bool logReachedMaximumDuration)
    {
      CardError result = CardError.Success;

      try
      {
        ActiveCardStream activeStream = _activeStreamsController.Get(cardStreamId);
        if (activeStream != null)
        {
          StopRtspStream(activeStream);

          if (logReachedMaximumDuration)
          {
            Logger.Warn("Recording stream {0} has reached maximum duration, so stopping it now", cardStreamId);
          }
          _activeStreamsController.Remove(cardStreamId);
          CloseStream(activeStream, skipOnStreamStopped);
          CheckStopGraph();
        }
      }
      catch (Exception exc)
      {
        Logger.Error("StopStream: " + exc.ToString());
        result = CardError.UnknownProblem;
      }

      return result;
    }

    /// <summary>
    /// Reads the graph only while it is in use. When Idle or Error, both values are 0. The result
    /// is always Success.
    /// </summary>
    internal CardError GetSignalQuality(out int quality, out int strength)
    {
      if (CardState == CardState.Running
        || CardState == CardState.Scanning
        || CardState == CardState.GrabbingEpg)
      {
        quality = BdaGraph.SignalQuality;
        strength = BdaGraph.SignalStrength;
      }
      else
      {
        quality = 0;
        strength = 0;
      }
      return CardError.Success;
    }

    /// <summary>
    /// Goes through CheckAutoStopScanning, so it also ends a scan whose auto-stop deadline has
    /// passed, besides stopping any idle EPG grab.
    /// </summary>
    internal void AbortEpgGrabbing()
    {
      CheckAutoStopScanning();
    }

    /// <summary>
    /// Unknown ids are ignored and still return Success.
    /// </summary>
    internal CardError KeepStreamAlive(Guid cardStreamId)
    {
      CardError result = CardError.Success;
      try
      {
        ActiveCardStream activeStream = _activeStreamsController.Get(cardStreamId);
        if (activeStream != null)
        {
          activeStream.LastKeepAliveTime = DateTime.UtcNow;
        }
      }
      catch (Exception exc)
      {
        Logger.Error("KeepStreamAlive: " + exc.ToString());
        result = CardError.UnknownProblem;
      }
      return result;
    }

    /// <summary>
    /// Adds the keep-alive interval to the last keep-alive time and checks whether that moment has
    /// passed. For example, a last keep-alive at t and now t+31 s gives -1 s, so the stream is
    /// dead; at t+29 s it gives +1 s, so it is alive. An unknown id returns false.
    /// </summary>
    internal bool IsLiveStreamDead(Guid cardStreamId)
    {
      ActiveCardStream activeStream = _activeStreamsController.Get(cardStreamId);
      if (activeStream != null)
      {
        double secondsSinceLastKeepAlive = activeStream.LastKeepAliveTime.AddSeconds(KeepAliveIntervalSeconds).Subtract(DateTime.UtcNow).TotalSeconds;
        return (secondsSinceLastKeepAlive < 0);
      }

      return false;
    }

    internal bool IsStreamActive(Guid cardStreamId)
    {
      return _activeStreamsController.Contains(cardStreamId);
    }

    /// <summary>
    /// Returns a new list of the CardStream contracts, so callers can enumerate it while streams
    /// start or stop.
    /// </summary>
    internal IList<CardStream> GetActiveStreams()
    {
      List<CardStream> cardStreams = new List<CardStream>();
      foreach (ActiveCardStream activeCardStream in _activeStreamsController.AllStreams)
      {
        cardStreams.Add(activeCardStream.CardStream);
      }
      return cardStreams;
    }

    #endregion

    #region Stream handling

    /// <summary>
    /// Takes the processor out of the parser, optionally tells the graph, and logs by stream kind.
    /// It then disposes the active stream and schedules live timeshift files for deletion. The
    /// caller must already have removed the stream from the controller, so the graph notification
    /// and the PID filter no longer include it.
    /// </summary>
    private void CloseStream(ActiveCardStream activeStream, bool skipOnStreamStopped)
    {
      string timeshiftFile = null;
      try
      {
        if (activeStream.Processor != null)
        {
          TsParser.RemoveProcessor(activeStream.Processor, false);
        }
        if (!skipOnStreamStopped)
        {
          Logger.Verbose(String.Format("Stopping stream for service 0x{0:x4}", activeStream.Tuning.SID));
          BdaGraph.OnServiceStreamStopped(activeStream, _activeStreamsController.AllStreams);
        }
        CardRecordingStream recordingStream = activeStream.CardStream as CardRecordingStream;
        if (recordingStream != null)
        {
          Logger.Write("Recording ended for {0} to {1}", recordingStream.ServiceDisplayName, recordingStream.FilePath);
        }
        else
        {
          CardLiveStream liveStream = activeStream.CardStream as CardLiveStream;
          if (liveStream != null)
          {
            Logger.Write("Live streaming ended for {0} to {1}", liveStream.ServiceDisplayName, liveStream.StreamUri);
            timeshiftFile = liveStream.TimeshiftFile;
          }
          else
          {
            CardEpgStream epgStream = activeStream.CardStream as CardEpgStream;
            if (epgStream != null)
            {
              // The shared EPG processor is detached from the stream before disposal, because the
              // same instance is reused for later grabs.
              activeStream.Processor = null;
              Logger.Write("EPG grabbing ended on {0}", epgStream.ServiceDisplayName);
            }
            else
            {
              CardDumpStream dumpStream = activeStream.CardStream as CardDumpStream;
              if (dumpStream != null)
              {
                Logger.Write("Transponder dump ended for {0} to {1}", dumpStream.ServiceDisplayName, dumpStream.FilePath);
              }
            }
          }
        }
      }
      finally
      {
        // Clearing the field lets EnsureEpgGrabbing create a new EPG stream later.
        if (activeStream == _cardEpgStream)
        {
          _cardEpgStream = null;
        }
        activeStream.Dispose();
      }

      if (!String.IsNullOrEmpty(timeshiftFile))
      {
        // Delete timeshift files in the background.
        ThreadPool.QueueUserWorkItem(new WaitCallback(CleanupTimeshiftFiles), (object)timeshiftFile);
      }

      // Pushes the parser's current PID filter to the graph now that this stream's processor is
      // gone.
      SetPidFilter();
    }

    /// <summary>
    /// Runs on a thread-pool thread. It deletes every file that starts with the timeshift file's
    /// name without its extension, leaving the ".tsbuffer" index file until last. All files share
    /// one 30-second retry window with 50 ms pauses. After a file fails, the next file gets a fresh
    /// 5-second window.
    /// </summary>
    private static void CleanupTimeshiftFiles(object arg)
    {
      string timeshiftFilePath = (string)arg;

      DirectoryInfo di = new DirectoryInfo(Path.GetDirectoryName(timeshiftFilePath));
      List<FileInfo> timeshiftFiles = new List<FileInfo>(
        di.GetFiles(Path.GetFileNameWithoutExtension(timeshiftFilePath) + "*"));

      // Last file to delete is the index file with extension ".tsbuffer".
      FileInfo indexFile = timeshiftFiles.FirstOrDefault(f => f.Name.EndsWith(".tsbuffer", StringComparison.InvariantCultureIgnoreCase));
      if (indexFile != null)
      {
        timeshiftFiles.Remove(indexFile);
        timeshiftFiles.Add(indexFile);
      }

      // Delete each timeshift file found, retrying for a while to allow
      // the UI to download the file before deleting it.
      DateTime until = DateTime.UtcNow.AddSeconds(30.0);
      foreach (FileInfo fi in timeshiftFiles)
      {
        bool success = false;
        while (!success && DateTime.UtcNow < until)
        {
          try
          {
            File.Delete(fi.FullName);
            success = true;
            break;
          }
          catch
          {
            Thread.Sleep(50);
          }
        }
        if (!success)
        {
          Logger.Warn(String.Format("Failed to delete timeshift file {0}", fi.FullName));
          until = DateTime.UtcNow.AddSeconds(5.0);
        }
      }
    }

    /// <summary>
    /// Deletes this card's timeshift files whose last write is more than a day old. The prefix
    /// "Card1-" does not match "Card10-" files. Failed deletes are skipped.
    /// </summary>
    private static void CleanupOldTimeshiftFiles(string timeshiftFolder, int cardNumber)
    {
      DateTime oldDate = DateTime.UtcNow.AddDays(-1.0);

      DirectoryInfo di = new DirectoryInfo(timeshiftFolder);
      foreach (FileInfo fi in di.GetFiles(String.Format(_timeshiftFilePrefixFormat, cardNumber) + "*"))
      {
        if (fi.LastWriteTimeUtc < oldDate)
        {
          try
          {
            File.Delete(fi.FullName);
          }
          catch
          {
            /* Best effort. */
          }
        }
      }
    }

    /// <summary>
    /// Closes streams one at a time until the controller is empty, then idles the graph without
    /// raising Idle. It is used on disposal.
    /// </summary>
    private void CloseAllStreams()
    {
      while (true)
      {
        ActiveCardStream activeStream = _activeStreamsController.GetFirstStream();
        if (activeStream == null)
        {
          break;
        }
        _activeStreamsController.Remove(activeStream.CardStream.CardStreamId);
        CloseStream(activeStream, false);
      }

      StopGraphGoIdle(false);
    }

    /// <summary>
    /// Idles the card when no streams remain, or when the only remaining stream is the EPG grabber.
    /// In that case the EPG grab is closed too, because EPG grabbing does not keep the tuner busy
    /// by itself.
    /// </summary>
    private void CheckStopGraph()
    {
      ActiveCardStream stream = _activeStreamsController.GetFirstStream();
      if (stream == null || (_activeStreamsController.Count == 1 && stream == _cardEpgStream))
      {
        StopGraphGoIdle();
      }
    }

    private void StopGraphGoIdle()
    {
      StopGraphGoIdle(true);
    }

    /// <summary>
    /// The EPG grabber is closed first, and the graph is idled only if it is not idle already. The
    /// Idle event is raised with IdleAfterEpgProcessed false unless the caller suppresses it.
    /// </summary>
    private void StopGraphGoIdle(bool fireIdleEvent)
    {
      EnsureEpgGrabberInactive();
      if (BdaGraph.GraphState != BdaGraphState.Idle)
      {
        BdaGraph.IdleGraph();
      }
      CardState = CardState.Idle;
      if (fireIdleEvent)
      {
        FireIdleEvent(false);
      }
    }

    #endregion

    #region Integration with Streaming Server

    /// <summary>
    /// Returns null when RTSP streaming is disabled. The host is created lazily and kept for the
    /// card's lifetime. A null proxy means the server could not be reached.
    /// </summary>
    private StreamingServerProxy GetStreamingServerProxy()
    {
      if (Properties.Settings.Default.RtspStreamingEnabled)
      {
        if (_streamingServerHost == null)
        {
          _streamingServerHost = new StreamingServerHost(_rtspApplicationName);
        }
        StreamingServerProxy proxy = _streamingServerHost.Proxy;
        if (proxy == null && _logRtspError)
        {
          Logger.Error("Couldn't reach RTSP-server to register {0}.", _rtspApplicationName);
          _logRtspError = false;
        }
        return proxy;
      }
      return null;
    }

    /// <summary>
    /// Registers the file under the given suffix and returns the server's URL. Returns null when no
    /// proxy is available or AddStream throws; the exception is logged.
    /// </summary>
    private string StartRtspStream(string filePath, string rtspUrlSuffix)
    {
      string rtspUrl = null;
      StreamingServerProxy proxy = GetStreamingServerProxy();
      if (proxy != null)
      {
        try
        {
          rtspUrl = proxy.AddStream(filePath, rtspUrlSuffix);
        }
        catch (Exception exc)
        {
          Logger.Error(exc.ToString());
        }
      }
      return rtspUrl;
    }

    /// <summary>
    /// Only live streams are registered with the server. The suffix is taken as the text after the
    /// last '/' of StreamUri; for example "…/stream-live-2-5" gives "stream-live-2-5". Errors are
    /// logged and swallowed.
    /// </summary>
    private void StopRtspStream(ActiveCardStream stream)
    {
      StreamingServerProxy proxy = GetStreamingServerProxy();
      if (proxy != null)
      {
        CardLiveStream cardStream = stream.CardStream as CardLiveStream;
        if (cardStream != null)
        {
          try
          {
            int index = cardStream.StreamUri.LastIndexOf('/') + 1;
            string rtspUrlSuffix = cardStream.StreamUri.Substring(index);
            proxy.RemoveStream(rtspUrlSuffix);
          }
          catch (Exception exc)
          {
            Logger.Error(exc.ToString());
          }
        }
      }
    }

    #endregion

    #region EPG Grabbing

    /// <summary>
    /// Any earlier idle EPG grab is stopped first. It returns true without tuning when no service
    /// is given or the card is Running, and false when the card is Scanning or in Error. From Idle,
    /// it tunes, starts the EPG grabber and moves to GrabbingEpg. A failure idles the graph again.
    /// </summary>
    public bool StartEpgGrabbingOnIdle(Service service, Satellite satellite, string epgCountry, IList<string> epgLanguages)
    {
      bool result = false;

      CheckAutoStopEpgGrabbing();
      if (service == null || CardState == CardState.Running)
      {
        result = true;
      }
      else if (CardState == CardState.Idle)
      {
        try
        {
          ITuning serviceTuning;
          CardError tuneResult = TuneToService(service, satellite, out serviceTuning);
          if (tuneResult == CardError.Success)
          {
            EnsureEpgGrabbing(service, satellite, serviceTuning, null, epgCountry, epgLanguages);
            CardState = CardState.GrabbingEpg;
            result = true;
          }
        }
        catch (Exception exc)
        {
          Logger.Error("StartEpgGrabbingOnIdle: " + exc.ToString());
          result = false;
        }
        finally
        {
          if (!result && CardState == CardState.Idle)
          {
            BdaGraph.IdleGraph();
          }
        }
      }
      return result;
    }

    /// <summary>
    /// Adds EPG grabbing to a newly started recording or live stream only if the tuning asks for
    /// EPG, the card setting allows it and the card is not shutting down. Country and languages
    /// come from the callback proxy.
    /// </summary>
    private void StartEpgGrabbingWithStream(Service service, Satellite satellite, ITuning serviceTuning, TsProgram tsProgram)
    {
      if (serviceTuning.GrabEpg && _grabEpgOnLiveTvAndRecordings && !IsShuttingDown)
      {
        EpgSettings epgSettings = CardCallbackProxy.GetEpgSettings();
        this.EnsureEpgGrabbing(service, satellite, serviceTuning, tsProgram,
          epgSettings.Country, epgSettings.Languages);
      }
    }

    /// <summary>
    /// Does nothing while an EPG stream exists, so the first service grabbed keeps being used.
    /// Otherwise it registers a new EPG stream with decoding skipped, tells the graph, points the
    /// parser at the tuning's EPG PID and re-adds the shared processor. Removing it before adding
    /// keeps it from being registered twice.
    /// </summary>
    private void EnsureEpgGrabbing(Service service, Satellite satellite, ITuning tuning, TsProgram tsProgram,
      string epgCountry, IList<string> epgLanguages)
    {
      if (_cardEpgStream == null)
      {
        CardEpgStream newCardStream = new CardEpgStream();
        newCardStream.CardStreamId = Guid.NewGuid();
        newCardStream.CardStreamNumber = _activeStreamsController.GetFreeStreamNumber();
        newCardStream.Created = DateTime.Now;
        newCardStream.ServiceId = service.ServiceId;
        newCardStream.ServiceType = service.ServiceType;
        newCardStream.ServiceDisplayName = service.DisplayName;
        newCardStream.ServiceLogicalChannelNumber = service.LogicalChannelNumber;
        newCardStream.CardId = Card.CardId;
        newCardStream.CardType = Card.CardType;
        newCardStream.CardNumber = Card.CardNumber;
        newCardStream.CardName = Card.Name;
        newCardStream.SetTuning(tuning);

        _cardEpgStream = new ActiveCardStream(newCardStream, tuning, satellite, tsProgram, _epgProcessor);
        _cardEpgStream.SkipDecoding = true;

        Logger.Verbose("Starting EPG grabbing for service 0x{0:x4}, PID 0x{1:x2}", tuning.SID, tuning.EpgPid);
        BdaGraph.OnServiceStreamStarted(_cardEpgStream, _activeStreamsController.AllStreams);

        TsParser.CurrentEpgPid = tuning.EpgPid;
        TsParser.RemoveProcessor(_epgProcessor, false);
        _epgProcessor.EpgCountry = epgCountry;
        _epgProcessor.EpgLanguages = epgLanguages.ToArray();
        TsParser.AddProcessor(_epgProcessor);

        _activeStreamsController.Add(_cardEpgStream);

        Logger.Info("EPG grabbing started");
      }
    }

    /// <summary>
    /// Closes the EPG stream through CloseStream, which clears _cardEpgStream, and detaches the
    /// shared processor from the parser.
    /// </summary>
    private void EnsureEpgGrabberInactive()
    {
      if (_cardEpgStream != null)
      {
        _activeStreamsController.Remove(_cardEpgStream.CardStream.CardStreamId);
        CloseStream(_cardEpgStream, false);
        TsParser.RemoveProcessor(_epgProcessor, false);
      }
    }

    /// <summary>
    /// IdleAfterEpgProcessed is true only when an EPG grab finished. Graph-driven idling passes
    /// false.
    /// </summary>
    private void FireIdleEvent(bool idleAfterEpgProcessed)
    {
      if (Idle != null)
      {
        Idle(this, new IdleEventArgs() { IdleAfterEpgProcessed = idleAfterEpgProcessed });
      }
    }

    #endregion

    #region EPG Grabbing and graph stop helpers

    /// <summary>
    /// Passed with the Idle event, telling listeners whether the card went idle because the EPG
    /// data was complete.
    /// </summary>
    public class IdleEventArgs : EventArgs
    {
      public bool IdleAfterEpgProcessed { get; set; }
    }

    /// <summary>
    /// Names the active stream whose program information changed after a PMT update.
    /// </summary>
    public class ActiveStreamUpdatedEventArgs : EventArgs
    {
      public Guid CardStreamId { get; set; }
    }

    #endregion

    #region EPG Processed callback

    /// <summary>
    /// Ignored during shutdown. Found channels are converted with the card type and handed to the
    /// callback proxy. When the processor reports it is done, Idle is raised with
    /// IdleAfterEpgProcessed true. Exceptions are only logged.
    /// </summary>
    private void _epgProcessor_EpgProcessed(object sender, EpgProcessor.EpgEventArgs e)
    {
      try
      {
        if (!IsShuttingDown)
        {
          if (e.EpgChannels.Count > 0)
          {
            List<EpgChannel> epgChannels = new List<EpgChannel>();
            e.EpgChannels.ForEach(c => epgChannels.Add(c.ToDataContract(Card.CardType)));
            CardCallbackProxy.OnEpgGrabbed(Card.CardId, epgChannels);
          }

          if (e.IsDone)
          {
            FireIdleEvent(true);
          }
        }
      }
      catch (Exception exc)
      {
        Logger.Error("SendEpgDataToCallback: " + exc.ToString());
      }
    }

    #endregion

    #region Scanning

    /// <summary>
    /// A scan already running is idled first, without an Idle event, so scanning restarts cleanly.
    /// An idle EPG grab is stopped too. Any other non-Idle state returns TunerBusy. On success the
    /// graph runs, the state becomes Scanning and the auto-stop deadline is set ten seconds ahead.
    /// </summary>
    internal CardError StartScanning()
    {
      CardError result = CardError.Success;

      if (CardState == CardState.Scanning)
      {
        StopGraphGoIdle(false);
      }
      CheckAutoStopEpgGrabbing();
      if (CardState != CardState.Idle)
      {
        Logger.Error("Can't start scanning for services, card is in use.");
        result = CardError.TunerBusy;
      }
      else
      {
        Logger.Info("Start scanning.");

        BdaGraph.RunGraph();
        CardState = CardState.Scanning;
        _scanningAutoStopDateTime = DateTime.UtcNow.AddSeconds(_autoStopScanningSeconds);

        // Go to Paused state after running the graph for a short while, so
        // there's no delay in scanning a new frequency later.
        if (BdaGraph.PauseGraphWhenIdle)
        {
          // Gives the graph 100 ms of running before it is paused, as the comment above explains.
          Thread.Sleep(100);
          BdaGraph.PauseGraph();
        }
      }

      return result;
    }

    /// <summary>
    /// Called by InternalScanTransponder only when the graph is already running. Derived classes
    /// can check or correct the graph before the next tune.
    /// </summary>
    protected virtual void CheckGraphStateDuringScanning(Satellite satellite, ITransponder transponder)
    {
    }

    /// <summary>
    /// Starts scanning if needed, then scans one transponder. With a positive frequencyOffset it
    /// first scans frequency−offset, then frequency+offset, then the nominal frequency, merging all
    /// services into one list. For example, 10000 with offset 125 gives 9875, 10125 and 10000. The
    /// nominal scan runs only if the lower scan succeeded or failed to tune. If either offset scan
    /// succeeded, the result is Success even when the nominal scan fails. Signal values are the
    /// best seen, capped at 100.
    /// </summary>
    internal CardError ScanTransponder(Satellite satellite, ITransponder transponder, ScanTransponderMode mode, int frequencyOffset,
                                       out IList<Service> services, out int signalQuality, out int signalStrength)
    {
      CardError result = CardError.Success;

      services = new List<Service>();
      signalQuality = 0;
      signalStrength = 0;
      try
      {
        CheckAutoStopEpgGrabbing();

        if (CardState != CardState.Scanning)
        {
          result = StartScanning();
        }

        int tempSignalQuality = 0;
        int tempSignalStrength = 0;
        CardError internalScanResult = CardError.Success;
        ITransponder tempOffsetTransponder = null;
        if (frequencyOffset > 0)
        {
          tempOffsetTransponder = (ITransponder)transponder.Clone();
          tempOffsetTransponder.Frequency = transponder.Frequency - frequencyOffset;
          internalScanResult = InternalScanTransponder(satellite, tempOffsetTransponder, mode, services,
                                                       ref tempSignalQuality, ref tempSignalStrength);
          if (internalScanResult == CardError.Success
            || internalScanResult == CardError.TuneToFrequencyFailed)
          {
            // Separate copies are used so that the upper scan compares against the lower scan's
            // values when replacing duplicates, and so both values survive for the maximum below.
            int tempSignalQuality1 = tempSignalQuality;
            int tempSignalStrength1 = tempSignalStrength;
            tempOffsetTransponder.Frequency = transponder.Frequency + frequencyOffset;
            if (InternalScanTransponder(satellite, tempOffsetTransponder, mode, services,
                                        ref tempSignalQuality1, ref tempSignalStrength1) == CardError.Success)
            {
              internalScanResult = CardError.Success;
            }
            tempSignalQuality = Math.Max(tempSignalQuality, tempSignalQuality1);
            tempSignalStrength = Math.Max(tempSignalStrength, tempSignalStrength1);
          }
        }

        if (internalScanResult == CardError.Success
          || internalScanResult == CardError.TuneToFrequencyFailed)
        {
          signalQuality = tempSignalQuality;
          signalStrength = tempSignalStrength;
          result = InternalScanTransponder(satellite, transponder, mode, services,
                                           ref signalQuality, ref signalStrength);
          if (frequencyOffset > 0 && internalScanResult == CardError.Success)
          {
            result = CardError.Success;
          }
        }

        signalQuality = Math.Min(100, Math.Max(signalQuality, tempSignalQuality));
        signalStrength = Math.Min(100, Math.Max(signalStrength, tempSignalStrength));
      }
      catch (Exception exc)
      {
        Logger.Error("ScanTransponder: " + exc.ToString());
        // Any exception leaves the card in Error. StartStream and StartScanning then refuse it
        // until something returns it to Idle.
        CardState = CardState.Error;
        result = CardError.UnknownProblem;
      }
      return result;
    }

    /// <summary>
    /// HdPvr cards are always scanned as a single transponder. The card must be Scanning. The PID
    /// filter is disabled for the tune and enabled again in the finally block, which also stops any
    /// EPG grabber and re-pauses the graph. The signal values passed in are kept as the "previous"
    /// values, which ProcessScannedService uses to decide whether a duplicate service is replaced.
    /// </summary>
    private CardError InternalScanTransponder(Satellite satellite, ITransponder transponder, ScanTransponderMode mode, IList<Service> services,
                                              ref int signalQuality, ref int signalStrength)
    {
      CardError result = CardError.Success;

      if (Card.CardType == CardType.HdPvr)
      {
        mode = ScanTransponderMode.LimitedToSingleTransponder;
      }

      if (CardState != CardState.Scanning)
      {
        Logger.Error("Can't scan transponder, StartScanning() was not called.");
        result = CardError.TunerBusy;
      }
      else
      {
        try
        {
          if (BdaGraph.GraphState != BdaGraphState.Running)
          {
            BdaGraph.RunGraph();
          }
          else
          {
            CheckGraphStateDuringScanning(satellite, transponder);
          }

          // The filter stays off through the tune, so a filter from an earlier stream cannot block
          // the tables the tune needs.
          TsParser.DisablePidFilter();

          if (!TuneGraphTo(satellite, transponder, null))
          {
            result = CardError.TuneToFrequencyFailed;
          }

          if (result == CardError.Success)
          {
            if (BdaGraph.WaitForSignalLock())
            {
              int previousSignalQuality = signalQuality;
              int previousSignalStrength = signalStrength;
              signalQuality = BdaGraph.SignalQuality;
              signalStrength = BdaGraph.SignalStrength;

              TsProcessor tsProcessor = null;
              ScanProcessor scanProcessor = new ScanProcessor();
              // An optional raw dump of the scanned transponder is written when DumpScanTSToFolder
              // names an existing folder. An earlier dump of the same transponder is overwritten.
              if (!String.IsNullOrEmpty(Properties.Settings.Default.DumpScanTSToFolder)
                && Directory.Exists(Properties.Settings.Default.DumpScanTSToFolder))
              {
                string dumpFilePath = Path.Combine(
                  Properties.Settings.Default.DumpScanTSToFolder,
                  Utility.MakeValidFileName("scandump-" + transponder.ToString() + ".ts"));

                if (File.Exists(dumpFilePath))
                {
                  File.Delete(dumpFilePath);
                }
                tsProcessor = new DumpProcessor()
                {
                  OutputFileName = dumpFilePath
                };
                Logger.Verbose("Dumping raw TS data to '{0}'", dumpFilePath);
              }
              try
              {
                SetPidFilter();
                // Clears the parser's state from the previous frequency before the scan processor
                // starts collecting tables.
                TsParser.Reset();

                scanProcessor.SetScanningTimeoutSeconds(GetDoubleSetting("TimeoutScanTransponderSeconds"));
                TsParser.AddProcessor(scanProcessor);
                if (tsProcessor != null)
                {
                  TsParser.AddProcessor(tsProcessor);
                }

                _resetAsyncPacketsBuffer = true;

                DateTime noSignalCheckUntil = DateTime.UtcNow.Add(TimeSpan.FromSeconds(GetDoubleSetting("TimeoutNoSignalSeconds")));
                // Polls every 100 ms until the scan processor's deadline. The loop stops early
                // with TuneToFrequencyFailed if the parser still reports no signal after
                // TimeoutNoSignalSeconds. Programs found before that are still processed below.
                while (DateTime.UtcNow < scanProcessor.MaxScanningUntilTime)
                {
                  if (TsParser.NoSignal && DateTime.UtcNow > noSignalCheckUntil)
                  {
                    Logger.Info("No signal");
                    result = CardError.TuneToFrequencyFailed;
                    break;
                  }

                  Thread.Sleep(100);
                }

                // The tuned transponder's own program list is used only when
                // LimitedToSingleTransponder is set and no NIT delivery systems were taken. With
                // UseNit alone and no NIT found, no services are added.
                bool stillScanForTsPrograms = ((mode & ScanTransponderMode.LimitedToSingleTransponder) != 0);
                if (((mode & ScanTransponderMode.UseNit) != 0))
                {
                  IList<NitDeliverySystem> deliverySystems = scanProcessor.GetFoundNitDeliverySystems();
                  if (deliverySystems.Count > 0)
                  {
                    stillScanForTsPrograms = false;
                    foreach (NitDeliverySystem ds in deliverySystems)
                    {
                      ProcessScannedServices(services, ds.TsPrograms, transponder, ds, signalQuality, signalStrength, previousSignalQuality, previousSignalStrength);
                    }
                  }
                }

                if (stillScanForTsPrograms)
                {
                  IList<TsProgram> tsPrograms = scanProcessor.GetFoundTsPrograms();
                  ProcessScannedServices(services, tsPrograms, transponder, null, signalQuality, signalStrength, previousSignalQuality, previousSignalStrength);
                }

                // Each completed scan pushes the auto-stop deadline back, so a caller scanning
                // transponders one after another keeps the card in Scanning.
                _scanningAutoStopDateTime = DateTime.UtcNow.AddSeconds(_autoStopScanningSeconds);
              }
              finally
              {
                // Both processors are removed even when the scan throws, so they never outlive
                // this call.
                TsParser.RemoveProcessor(scanProcessor, true);
                if (tsProcessor != null)
                {
                  TsParser.RemoveProcessor(tsProcessor, true);
                }
              }
            }
            else
            {
              result = CardError.TuneToFrequencyFailed;
            }
          }
        }
        finally
        {
          TsParser.EnablePidFilter();
          EnsureEpgGrabberInactive();
          if (BdaGraph.PauseGraphWhenIdle)
          {
            BdaGraph.PauseGraph();
          }
        }
      }

      return result;
    }

    /// <summary>
    /// Builds a Service for each program, named "SID:" plus the id when the program has no name.
    /// With a NIT delivery system, the video or audio type comes from a fixed list of service type
    /// codes and other programs are skipped. Without one, any video stream makes the service Video,
    /// and audio streams make it Audio only while no video stream appears. The derived class builds
    /// the tuning, which is then filled with the program's ids and names.
    /// </summary>
    private void ProcessScannedServices(IList<Service> services, IList<TsProgram> programs, ITransponder transponder, NitDeliverySystem nitDeliverySystem, int signalQuality, int signalStrength, int previousSignalQuality, int previousSignalStrength)
    {
      if (programs.Count > 0)
      {
        Logger.Info("Found {0} services on {1}", programs.Count, transponder.ToString());
        // Logs the NIT header line once per delivery system, before its first kept service.
        bool first = (nitDeliverySystem != null);
        foreach (TsProgram tsProgram in programs)
        {
          string serviceName = (tsProgram.ServiceName == null ? String.Empty : tsProgram.ServiceName.Trim());
          Service service = new Service()
          {
            DisplayName = String.IsNullOrEmpty(serviceName) ? "SID:" + tsProgram.ServiceId.ToString() : serviceName,
            LogicalChannelNumber = tsProgram.LogicalChannelNumber
          };

          bool processService = false;
          if (nitDeliverySystem != null)
          {
            if (tsProgram.ServiceType == 0x19 || tsProgram.ServiceType == 0x16 || tsProgram.ServiceType == 1
              || tsProgram.ServiceType == 0x11 || tsProgram.ServiceType == 0xa4 || tsProgram.ServiceType == 0xa8
              || tsProgram.ServiceType == 0x9a || tsProgram.ServiceType == 0x8a)
            {
              service.ServiceType = ServiceType.Video;
              processService = true;
            }
            else if (tsProgram.ServiceType == 0x0a || tsProgram.ServiceType == 2)
            {
              service.ServiceType = ServiceType.Audio;
              processService = true;
            }
          }
          else
          {
            foreach (TsProgramStream programStream in tsProgram.Streams)
            {
              if (programStream.IsVideo)
              {
                service.ServiceType = ServiceType.Video;
                processService = true;
                break;
              }
              else if (programStream.IsAudio)
              {
                service.ServiceType = ServiceType.Audio;
                processService = true;
              }
            }
          }

          if (processService)
          {
            ITuning tuning = InitAndGetScannedServiceTuning(service, transponder);
            if (nitDeliverySystem != null)
            {
              UpdateServiceTuningForNit(tuning, nitDeliverySystem);
            }
            tuning.IsFreeToAir = tsProgram.FreeToAir;
            tuning.Name = service.DisplayName;
            tuning.ONID = tsProgram.NetworkId;
            tuning.ProviderName = tsProgram.ProviderName;
            tuning.SID = tsProgram.ServiceId;
            tuning.TSID = tsProgram.TransportStreamId;
            tuning.LogicalChannelNumber = tsProgram.LogicalChannelNumber;

            if (first)
            {
              Logger.Verbose("NIT services on: {0}", tuning);
              first = false;
            }

            Logger.Verbose("  ONID:0x{0:x4} TSID:0x{1:x4} SID:0x{2:x4} {3}{4}{5}",
              tsProgram.NetworkId, tsProgram.TransportStreamId, tsProgram.ServiceId,
              tsProgram.LogicalChannelNumber != null ? "#" + tsProgram.LogicalChannelNumber.ToString() + " - " : String.Empty,
              tsProgram.ServiceName,
              String.IsNullOrEmpty(tsProgram.ProviderName) ? String.Empty : " (" + tsProgram.ProviderName + ")");

            ProcessScannedService(services, service, tuning, signalQuality, signalStrength, previousSignalQuality, previousSignalStrength);
          }
        }
      }
    }

    /// <summary>
    /// Services count as the same when ONID, SID and TSID all match. A duplicate is replaced when
    /// the new quality or strength is at least the previous scan's value. For example, a previous
    /// 60/70 and a new 55/72 replace it, because 72 ≥ 70. On a first scan the previous values are
    /// 0, so any duplicate is replaced.
    /// </summary>
    private void ProcessScannedService(IList<Service> services, Service service, ITuning tuning, int signalQuality, int signalStrength, int previousSignalQuality, int previousSignalStrength)
    {
      // Check if the program is already there, in which case we need to update it.
      Service existingService = null;
      foreach (Service someService in services)
      {
        ITuning someTuning = GetTuningForService(someService);
        if (someTuning.ONID == tuning.ONID
          && someTuning.SID == tuning.SID
          && someTuning.TSID == tuning.TSID)
        {
          existingService = someService;
          break;
        }
      }
      if (existingService != null)
      {
        if (signalQuality >= previousSignalQuality || signalStrength >= previousSignalStrength)
        {
          services.Remove(existingService);
          services.Add(service);
        }
      }
      else
      {
        services.Add(service);
      }
    }

    /// <summary>
    /// After a successful tune, the parser's text encoding is set from the tuning's code page.
    /// Otherwise it is reset. Scans pass a null tuning, so they always use the default encoding.
    /// </summary>
    private bool TuneGraphTo(Satellite satellite, ITransponder transponder, ITuning tuning)
    {
      bool tunedSuccessfully = BdaGraph.Tune(satellite, transponder, tuning);
      if (tunedSuccessfully && tuning != null && tuning.TextEncodingCodePage != null)
      {
        TsParser.SetCurrentTextEncoding(tuning.TextEncodingCodePage.Value);
      }
      else
      {
        TsParser.ResetCurrentTextEncoding();
      }
      return tunedSuccessfully;
    }

    /// <summary>
    /// Ends a scan whose deadline has passed, without raising Idle. It always also ends an idle EPG
    /// grab.
    /// </summary>
    private void CheckAutoStopScanning()
    {
      if (CardState == CardState.Scanning
        && DateTime.UtcNow >= _scanningAutoStopDateTime)
      {
        StopGraphGoIdle(false);
      }
      CheckAutoStopEpgGrabbing();
    }

    /// <summary>
    /// An idle EPG grab gives way to any new request. Whenever the card is GrabbingEpg, the graph
    /// is idled without an Idle event.
    /// </summary>
    private void CheckAutoStopEpgGrabbing()
    {
      if (CardState == CardState.GrabbingEpg)
      {
        StopGraphGoIdle(false);
      }
    }

    /// <summary>
    /// Unlike the automatic stop, this raises the Idle event. If the card is not scanning, it does
    /// nothing and still returns Success.
    /// </summary>
    internal CardError StopScanning()
    {
      if (CardState == CardState.Scanning)
      {
        Logger.Info("Stop scanning.");

        StopGraphGoIdle();
      }

      return CardError.Success;
    }

    #endregion

    #region Buffering of Tuner captured packets

    /// <summary>
    /// Called with a packet count. The count is added to the optional performance counter and
    /// converted to bytes for the buffer thread. A pending buffer reset is applied here, on the
    /// same thread that fills the buffers. It always returns 0.
    /// </summary>
    public unsafe int OnPacketsReceived(IntPtr data, int count)
    {
      if (_packetsPerSecondPerformanceCounter != null)
      {
        _packetsPerSecondPerformanceCounter.IncrementBy(count);
      }

      if (_resetAsyncPacketsBuffer)
      {
        _asyncPacketsThread.Reset();
        _resetAsyncPacketsBuffer = false;
      }

      _asyncPacketsThread.ProcessPackets((byte*)data, count * TsPacket.PacketLength);

      return 0;
    }

    /// <summary>
    /// Clears the parser's state. It always returns 0.
    /// </summary>
    public int OnReset()
    {
      TsParser.Reset();

      return 0;
    }

    #region AsyncPacketsThread class

    /// <summary>
    /// Moves packets from the capture callback to a separate parsing thread. The callback copies
    /// data into the current unmanaged buffer, and each full buffer is queued for the worker while
    /// a recycled or newly allocated buffer takes its place. At most bufferMaxFree spare buffers
    /// are kept; the rest are freed.
    /// </summary>
    internal class AsyncPacketsThread : WorkerThread
    {
      #region Members

      private TsParser _tsParser;
      private AutoResetEvent _buffersEvent;

      private ConcurrentQueue<IntPtr> _queuedBuffers = new ConcurrentQueue<IntPtr>();
      private ConcurrentQueue<IntPtr> _freeBuffers = new ConcurrentQueue<IntPtr>();
      private int _bufferMaxFree;

      private int _bufferPacketsCount;
      private IntPtr _packetsBuffer;
      private int _bufferOffset;
      private int _bufferLength;

      #endregion

      #region Constructor

      public AsyncPacketsThread(TsParser tsParser, int bufferPacketsCount, int bufferMaxFree)
        : base("TS Processor", ThreadPriority.Normal, ApartmentState.STA)
      {
        _tsParser = tsParser;
        _bufferMaxFree = bufferMaxFree;

        // Every buffer holds exactly bufferPacketsCount whole packets, so the worker can parse a
        // queued buffer without a length.
        _bufferLength = bufferPacketsCount * TsPacket.PacketLength;

        _buffersEvent = new AutoResetEvent(false);
        _packetsBuffer = System.Runtime.InteropServices.Marshal.AllocHGlobal(_bufferLength);
        _bufferOffset = 0;

        _bufferPacketsCount = bufferPacketsCount;
      }

      #endregion

      #region Public members

      /// <summary>
      /// Splits the incoming data across buffers. For example, with a capacity of 10 packets, an
      /// offset of 8 packets and 5 incoming packets, 2 packets fill the buffer, it is queued, and
      /// the remaining 3 start the next buffer at offset 3. The check is strict, so an exactly full
      /// buffer stays current until the next call queues it with a zero-length copy.
      /// </summary>
      public unsafe void ProcessPackets(byte* buffer, int length)
      {
        while (_bufferOffset + length > _bufferLength)
        {
          int fillLength = _bufferLength - _bufferOffset;
          if (fillLength > 0)
          {
            GraphUtil.CopyMemory((byte*)_packetsBuffer + _bufferOffset, buffer, fillLength);
          }
          _packetsBuffer = QueueBufferForAsyncProcessing(_packetsBuffer);

          length -= fillLength;
          buffer += fillLength;
          _bufferOffset = 0;
        }

        if (length > 0)
        {
          GraphUtil.CopyMemory((byte*)_packetsBuffer + _bufferOffset, buffer, length);
          _bufferOffset += length;
        }
      }

      /// <summary>
      /// Each GetNextQueuedBuffer call recycles the buffer from the previous call. Looping until
      /// the queue is empty therefore drops every queued buffer into the free pool or frees it.
      /// Setting the offset to 0 discards the partly filled current buffer.
      /// </summary>
      public void Reset()
      {
        IntPtr buffer = IntPtr.Zero;
        do
        {
        } while (GetNextQueuedBuffer(ref buffer));
        _bufferOffset = 0;
      }

      #endregion

      #region WorkerThread implementation

      /// <summary>
      /// Drains the queue whenever a buffer is queued, until the stop event is signalled, which is
      /// index 0. After a final drain, the partly filled buffer's whole packets are parsed, the
      /// spare buffers are freed, and then the current buffer is freed.
      /// </summary>
      protected override void Run()
      {
        try
        {
          bool quit = false;
          while (!quit)
          {
            ProcessAllQueuedBuffers();

            quit = (WaitHandle.WaitAny(new WaitHandle[] { StopThreadEvent, _buffersEvent }) == 0);
          }
          ProcessAllQueuedBuffers();
        }
        finally
        {
          _buffersEvent.Dispose();

          if (_bufferOffset > 0)
          {
            ProcessQueuedBuffer(_packetsBuffer, _bufferOffset / TsPacket.PacketLength);
          }

          foreach (IntPtr buffer in _freeBuffers)
          {
            System.Runtime.InteropServices.Marshal.FreeHGlobal(buffer);
          }
          System.Runtime.InteropServices.Marshal.FreeHGlobal(_packetsBuffer);
        }
      }

      #endregion

      #region Private members

      /// <summary>
      /// After enqueueing, the buffer belongs to the worker thread. The caller gets back a spare
      /// buffer, or a new allocation when none is free.
      /// </summary>
      private IntPtr QueueBufferForAsyncProcessing(IntPtr buffer)
      {
        _queuedBuffers.Enqueue(buffer);
        _buffersEvent.Set();
        IntPtr newBuffer;
        if (!_freeBuffers.TryDequeue(out newBuffer))
        {
          newBuffer = System.Runtime.InteropServices.Marshal.AllocHGlobal(_bufferLength);
        }
        return newBuffer;
      }

      /// <summary>
      /// The caller passes in the buffer it has just finished with, starting with IntPtr.Zero. That
      /// buffer goes to the free pool if the pool is below bufferMaxFree, and is freed otherwise.
      /// The result says whether a new buffer was dequeued; if not, buffer comes back as
      /// IntPtr.Zero.
      /// </summary>
      private bool GetNextQueuedBuffer(ref IntPtr buffer)
      {
        IntPtr lastBuffer = buffer;
        bool result = _queuedBuffers.TryDequeue(out buffer);
        if (lastBuffer != IntPtr.Zero)
        {
          if (_freeBuffers.Count < _bufferMaxFree)
          {
            _freeBuffers.Enqueue(lastBuffer);
          }
          else
          {
            System.Runtime.InteropServices.Marshal.FreeHGlobal(lastBuffer);
          }
        }
        return result;
      }

      private void ProcessAllQueuedBuffers()
      {
        IntPtr buffer = IntPtr.Zero;
        while (GetNextQueuedBuffer(ref buffer))
        {
          ProcessQueuedBuffer(buffer, _bufferPacketsCount);
        }
      }

      /// <summary>
      /// Walks the buffer one packet length at a time. Packets that fail TsPacket.IsValid are
      /// skipped but still advance the pointer, so packet alignment is kept.
      /// </summary>
      private unsafe void ProcessQueuedBuffer(IntPtr buffer, int count)
      {
        byte* bptr = (byte*)buffer;
        while (count-- > 0)
        {
          if (TsPacket.IsValid(bptr))
          {
            _tsParser.ProcessPacket(bptr);
          }
          bptr += TsPacket.PacketLength;
        }
      }

      #endregion
    }

    #endregion

    #endregion

    #region IDisposable Members

    /// <summary>
    /// The finalizer passes false, so no managed cleanup runs from it.
    /// </summary>
    ~CardBase()
    {
      Dispose(false);
    }

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }
    protected bool IsDisposed { get; set; }

    /// <summary>
    /// Streams are closed while BdaGraph and TsParser still exist, because CloseStream uses both.
    /// The packet thread is stopped before the parser is disposed, because its final drain still
    /// calls the parser. After that, the parser handlers are removed, and the events, the EPG
    /// handler and the performance counter are released.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
      if (!IsDisposed)
      {
        if (disposing)
        {
          if (_streamingServerHost != null)
            _streamingServerHost.Dispose();

          CloseAllStreams();

          if (BdaGraph != null)
          {
            BdaGraph.Dispose();
            BdaGraph = null;
          }

          _asyncPacketsThread.Stop(true);

          if (TsParser != null)
          {
            TsParser.RemoveProcessor(_epgProcessor, true);
            TsParser.PmtReceived -= new EventHandler<TsParser.TsProgramEventArgs>(TsParser_PmtReceived);
            TsParser.PidFilterChanged -= new EventHandler(TsParser_PidFilterChanged);
            TsParser.Dispose();
            TsParser = null;
          }

          if (_processingStartedEvent != null)
          {
            _processingStartedEvent.Close();
            _processingStartedEvent = null;
          }
          if (_pidFilterChangedEvent != null)
          {
            _pidFilterChangedEvent.Close();
            _pidFilterChangedEvent = null;
          }
          if (_foundTsProgramPmtEvent != null)
          {
            _foundTsProgramPmtEvent.Close();
            _foundTsProgramPmtEvent = null;
          }

          _epgProcessor.EpgProcessed -= new EventHandler<EpgProcessor.EpgEventArgs>(_epgProcessor_EpgProcessed);

          if (_packetsPerSecondPerformanceCounter != null)
          {
            _packetsPerSecondPerformanceCounter.Dispose();
          }
        }
      }
      IsDisposed = true;
    }

    #endregion
  }

  #endregion
}
