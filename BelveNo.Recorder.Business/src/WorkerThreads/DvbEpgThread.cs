using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using System.IO;

using BelveNo.ServiceAgents;
using BelveNo.DataContracts;
using BelveNo.Common.Logging;
using BelveNo.Recorder.InternalContracts;
using BelveNo.Recorders.Common;
using BelveNo.Common.Threading;

namespace BelveNo.Recorder.Business.WorkerThreads
{
  /// <summary>
  /// Worker thread updating DVB EPG data.
  /// </summary>
  public class DvbEpgThread : WorkerThread
  {
    #region Private members

    /// <summary>
    /// Shared by every instance; the queue and event are static so tuner code can enqueue without a
    /// reference to the worker.
    /// </summary>
    private const string _threadName = "DVB-EPG";

    private static object _syncLock = new object();
    private static Queue<EpgChannel> _epgChannelsToImport = new Queue<EpgChannel>();
    private static AutoResetEvent _newChannelsToImportEvent;

    /// <summary>
    /// Starts in the past so the first imported channel triggers a checksum cleanup.
    /// </summary>
    private DateTime _lastEpgChecksumCleanupDate = new DateTime(2000, 1, 1);

    /// <summary>
    /// The MD5 objects are reused for every program and only touched from the worker thread.
    /// </summary>
    private MD5 _md5;
    private MemoryStream _md5MemoryStream;
    private BinaryFormatter _md5Formatter = new BinaryFormatter();

    #endregion

    #region ctor

    /// <summary>
    /// Initializes a new instance of the <see cref="DvbEpgThread"/> class.
    /// </summary>
    public DvbEpgThread()
      : base(_threadName, ThreadPriority.Lowest)
    {
    }

    #endregion

    #region Public & private methods

    /// <summary>
    /// Imports an EPG channel in the background.
    /// </summary>
    /// <param name="cardId">Card id.</param>
    /// <param name="epgChannel">EPG channel.</param>
    public static void ImportEpgChannelAsync(Guid cardId, EpgChannel epgChannel)
    {
      // Channels without programs are never queued, so the worker has no empty channels to skip.
      if (epgChannel != null && epgChannel.Programs.Count > 0)
      {
        lock (_syncLock)
        {
          _epgChannelsToImport.Enqueue(epgChannel);
          // The AutoResetEvent collapses several enqueues into one wake-up, which is enough
          // because the worker drains the whole queue before waiting again.
          if (_newChannelsToImportEvent != null)
          {
            _newChannelsToImportEvent.Set();
          }
        }
      }
    }

    /// <summary>
    /// Returns null when the queue is empty. The unlocked count test only avoids locking on the
    /// empty path; the count is tested again under the lock before dequeuing.
    /// </summary>
    private EpgChannel GetEpgChannelToImport()
    {
      if (_epgChannelsToImport.Count > 0)
      {
        lock (_syncLock)
        {
          if (_epgChannelsToImport.Count > 0)
          {
            return _epgChannelsToImport.Dequeue();
          }
        }
      }
      return null;
    }

    protected override void Run()
    {
      Logger.Write("DVB-EPG thread started.");
      lock (_syncLock)
      {
        _newChannelsToImportEvent = new AutoResetEvent(false);
      }
      Thread.Sleep(5000);

      _md5 = new MD5CryptoServiceProvider();
      _md5MemoryStream = new MemoryStream(20000);

      try
      {
        // Even without a signal, the queue is checked again every 60 seconds, for example after
        // core services were unreachable.
        int timeout = 60000;
        bool stopping = false;
        while (!stopping)
        {
          try
          {
            EpgChannel epgChannelToImport = null;
            // When not connected nothing is dequeued, so queued channels wait for a later pass.
            if (RecorderTunerFacade.EnsureConnectedToCoreServices(true))
            {
              epgChannelToImport = GetEpgChannelToImport();
            }
            while (epgChannelToImport != null)
            {
              // Import an EPG channel.
              using (var tvSchedulerAgent = new SchedulerServiceAgent())
              using (var tvGuideAgent = new GuideServiceAgent())
              {
                // A channel with no linked core channel is dequeued and dropped.
                Guid? linkedCoreChannelId = ServicesFacade.GetLinkedChannelForEpgImport(epgChannelToImport.CardType,
                                                                                        epgChannelToImport.NetworkId, epgChannelToImport.TransportStreamId,
                                                                                        epgChannelToImport.ServiceId);
                if (linkedCoreChannelId.HasValue)
                {
                  Channel channel = tvSchedulerAgent.GetChannelById(linkedCoreChannelId.Value);
                  if (channel != null)
                  {
                    // Must come before ConvertToGuideProgram, which reads
                    // channel.GuideChannelId.Value.
                    this.EnsureGuideChannelForDvbEpg(tvSchedulerAgent, tvGuideAgent, channel);
                    // Old checksums are purged at most once per calendar day, and only during an
                    // import.
                    if (_lastEpgChecksumCleanupDate < DateTime.Today)
                    {
                      ServicesFacade.DeleteOldEpgChecksums();
                      _lastEpgChecksumCleanupDate = DateTime.Today;
                    }
                    int imported = 0;
                    foreach (EpgProgram epgProgram in epgChannelToImport.Programs)
                    {
                      string checksum = null;
                      try
                      {
                        GuideProgram guideProgram = this.ConvertToGuideProgram(epgProgram, channel);
                        if (guideProgram != null)
                        {
                          checksum = this.GetMD5Checksum(guideProgram);
                          // This call also stores the checksum, so an identical program received
                          // later is skipped. Changing any serialized field gives a new checksum
                          // and a new import.
                          if (ServicesFacade.CheckEpgImportRequired(checksum, guideProgram.StopTime))
                          {
                            // Guide program not available, or it has changed, so import it.
                            tvGuideAgent.ImportProgram(guideProgram, GuideSource.Dvb);
                            imported++;
                          }
                        }
                      }
                      catch (Exception ex)
                      {
                        Logger.Error("DVB-EPG error: " + ex.Message);
                        // The checksum was stored before the import failed. Deleting it lets the
                        // same program be tried again when it next arrives.
                        if (checksum != null)
                        {
                          ServicesFacade.DeleteEpgChecksum(checksum);
                        }
                      }
                      // Stop is checked after each program so a long channel does not delay
                      // shutdown. Programs not yet handled are not queued again.
                      stopping = StopThreadEvent.WaitOne(0, false);
                      if (stopping)
                      {
                        break;
                      }
                    }
                    if (imported > 0)
                    {
                      Logger.Info("Imported {0} EPG programs for channel {1}", imported, channel.DisplayName);
                    }
                  }
                }
              }

              stopping = StopThreadEvent.WaitOne(0);
              if (stopping)
              {
                break;
              }
              epgChannelToImport = GetEpgChannelToImport();
            }
            if (!stopping)
            {
              // No EPG channel to import.
              stopping = 0 == WaitHandle.WaitAny(new WaitHandle[] { StopThreadEvent, _newChannelsToImportEvent }, timeout, false);
            }
          }
          catch (Exception ex)
          {
            Logger.Error("DVB-EPG error: " + ex.Message);
            // Attempt again 30 seconds later.
            stopping = StopThreadEvent.WaitOne(30000, false);
          }
        }
      }
      finally
      {
        lock (_syncLock)
        {
          _newChannelsToImportEvent.Close();
          _newChannelsToImportEvent = null;
        }
        _md5.Clear();
        _md5MemoryStream.Close();
        _md5MemoryStream.Dispose();
      }
      Logger.Write("DVB-EPG thread ended.");
    }

    /// <summary>
    /// Returns null for programs to skip: no language info, no title, end before today (UTC) or not
    /// after start, or end a month or more ahead. For example, on 15 Jan UTC, stop times from 15
    /// Jan 00:00 up to but not including 15 Feb 00:00 pass.
    /// </summary>
    private GuideProgram ConvertToGuideProgram(EpgProgram program, Channel channel)
    {
      GuideProgram guideProgram = null;
      if (program != null && program.LanguageInfo != null)
      {
        // Don't bother with stuff older than today, or with programs that don't end after they start.
        if (program.StopTimeUtc >= DateTime.UtcNow.Date && program.StopTimeUtc > program.StartTimeUtc)
        {
          // Only try to import programs that end at most one month hence.
          if (program.StopTimeUtc < DateTime.UtcNow.Date.AddMonths(1))
          {
            // Only process available language (for now).
            EpgLanguageInfo languageInfo = program.LanguageInfo;
            string title = (languageInfo.Title == null ? null : languageInfo.Title.Trim());
            if (!string.IsNullOrEmpty(title))
            {
              // Local times come from the UTC times in this machine's time zone.
              guideProgram = new GuideProgram()
                             {
                               GuideChannelId = channel.GuideChannelId.Value,
                               StartTime = program.StartTimeUtc.ToLocalTime(),
                               StopTime = program.StopTimeUtc.ToLocalTime(),
                               StartTimeUtc = program.StartTimeUtc,
                               StopTimeUtc = program.StopTimeUtc,
                               Title = title,
                               Description = (languageInfo.Description == null ? null : languageInfo.Description.Trim())
                             };
              if (program.CountryInfo != null && program.CountryInfo.ParentalRatingAge > 0)
              {
                // An age of 12 gives "12+". Zero or missing country info leaves Rating unset.
                guideProgram.Rating = program.CountryInfo.ParentalRatingAge.ToString() + "+";
              }
            }
          }
        }
      }
      return guideProgram;
    }

    private void EnsureGuideChannelForDvbEpg(SchedulerServiceAgent tvSchedulerAgent, GuideServiceAgent tvGuideAgent, Channel channel)
    {
      if (channel.GuideChannelId == null)
      {
        // "N" formats the Guid as 32 hex digits without hyphens.
        string internalProviderId = channel.ChannelId.ToString("N");

        // The new guide id is stored on this Channel and attached in the scheduler, so later
        // channels with it already set skip this block.
        channel.GuideChannelId = tvGuideAgent.EnsureChannel(internalProviderId, channel.DisplayName, channel.ChannelType);
        tvSchedulerAgent.AttachChannelToGuide(channel.ChannelId, channel.GuideChannelId.Value);
      }
    }

    /// <summary>
    /// SetLength(0) drops the previous program's bytes so the hash covers only this one. Seek
    /// rewinds because ComputeHash reads from the current position.
    /// </summary>
    private string GetMD5Checksum(GuideProgram program)
    {
      _md5MemoryStream.SetLength(0);
      _md5Formatter.Serialize(_md5MemoryStream, program);
      _md5MemoryStream.Seek(0, SeekOrigin.Begin);
      return BelveNo.Common.Utility.ByteArrayToHex(_md5.ComputeHash(_md5MemoryStream));
    }

    #endregion
  }
}
