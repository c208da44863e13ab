/*
 * Finalizes a recording once its recorder stops. Under a process-wide lock it publishes a
 * RecordingEnded event and discards the recording if its file is missing or under 1 KB. Otherwise
 * it stores the stop times, logs, writes the recording's XML beside the file, and either verifies
 * the file for auto-delete or runs its processing commands. It then deletes a one-time schedule
 * the recording completed, or updates the recording. Outside the lock it flushes the session and
 * invalidates the schedule's cache entry.
 */
using System;
using System.Globalization;
using BelveNo.BusinessEntities;
using BelveNo.DataContracts;
using BelveNo.Business.Common;
using System.IO;
using System.Xml.Serialization;
using BelveNo.Common.Logging;
using BelveNo.Common;
using BelveNo.Business.WorkerThreads;
using BelveNo.EntityTranslators;
using NHibernate;
using Recording = BelveNo.BusinessEntities.Recording;
using ProcessingCommand = BelveNo.BusinessEntities.ProcessingCommand;

internal sealed class RecordingFinalizer : ServiceBase
{
  /// <summary>
  /// Built once in the static constructor and reused for every XML write of any instance.
  /// </summary>
  private static XmlSerializer serializer;
  /// <summary>
  /// Static, so FinishRecording calls from different instances and threads run one at a time.
  /// </summary>
  private static object lockObject = new object();

  //
  // Static constructor
  //
  static RecordingFinalizer()
  {
    RecordingFinalizer.serializer = new XmlSerializer(typeof(Recording));
  }

  public RecordingFinalizer(ISessionContext context)
    : base(context)
  {
  }

  public void FinishRecording(string recordingName, DateTime recordingStopTime, bool isPartialRecording, bool enableAutoDelete)
  {
    Recording recording = null;
    string programTitle = null;

    bool stop = false;
    Guid scheduleId = Guid.Empty;

    lock (RecordingFinalizer.lockObject)
    {
      recording = new RecordingFinder(this.GetContext()).FindRecording(recordingName);

      // Missing, pending-delete or already stopped recordings are ignored, so a repeated call for
      // the same file does nothing. These early returns also skip the final flush.
      if (recording == null || recording.PendingDelete || recording.RecordingStopTime.HasValue)
      {
        return;
      }

      EventPublisher.DispatchEvent(EventKind.RecordingEnded, new object[] { RecordingTranslators.ToDataContract(recording) });

      programTitle = BelveNo.DataContracts.GuideProgram.CreateProgramTitle(recording.Title, recording.SubTitle, recording.EpisodeNumberDisplay);

      var filePath = ShareExplorer.TryConvertUncToLocal(recordingName);
      var recordingFile = new FileInfo(filePath);
      // A file under 1024 bytes counts as a failed recording. It is deleted, and the error goes
      // both to the logger and to the log table.
      if (recordingFile.Exists == false || recordingFile.Length < 1024)
      {
        var logMessage = String.Format(CultureInfo.CurrentCulture, "The recorder '{0}' did not create a valid file for '{1}' from {2}. No recording saved.",
          recording.ChannelDisplayName, programTitle, recording.ProgramStartTime);

        Logger.Error(logMessage);
        new RecordingDeleter(this.GetContext()).DeleteRecording(recordingName, true);
        new LogWriter(this.GetContext()).SaveLogEntry(StringLookup.Get(-2013746661), LogSeverity.Error, logMessage);

        return;
      }

      recording.RecordingStopTimeUtc = recordingStopTime;
      recording.RecordingStopTime = recordingStopTime.ToLocalTime();
      recording.IsPartialRecording = isPartialRecording;
      this.GetSession().Update(recording);

      var logPreMessage = String.Format(CultureInfo.CurrentCulture, "Recording '{1}' for channel '{0}' finished.",
        recording.ChannelDisplayName, programTitle);

      Logger.Info(logPreMessage);
      new LogWriter(this.GetContext()).SaveLogEntry(StringLookup.Get(-2013746661), LogSeverity.Information, logPreMessage);

      // A failed XML write is only logged; finishing carries on.
      if (!CreateRecordingXmlFile(recording, filePath))
      {
        string logPostMessage = String.Format(CultureInfo.CurrentCulture, "Unable to create recording xml, you will need a new guide next time I schedule recordings - {0}",
          Path.GetDirectoryName(filePath));
        Logger.Error(logPostMessage);
        new LogWriter(this.GetContext()).SaveLogEntry(StringLookup.Get(-2013746661), LogSeverity.Error, logPostMessage);
      }

      // With auto-delete on, a recording whose file fails verification is marked pending delete,
      // and no processing commands run in that branch.
      if (enableAutoDelete == true)
      {
        if (new RecordingFileChecker(this.GetContext()).VerifyRecordingFile(recording) == false)
        {
          new RecordingDeleter2(this.GetContext()).SetPendingDelete(recording.RecordingId);
        }
      }
      else
      {
        RunProcessingCommands(this.GetContext(), recording);
      }

      // Schedule one-time schedule completed?
      var schedule = new ScheduleRepository(this.GetContext()).GetById(recording.ScheduleId);
      if (schedule != null)
      {
        scheduleId = schedule.ScheduleId;
        // Allow for 30 seconds leniency in case the show ended a bit early. Or the recorder stopped early.
        if (schedule.IsOneTime && (recordingStopTime.ToLocalTime() > recording.ProgramStopTime.AddSeconds(-30)))
        {
          new DeleteScheduleCommand(this.GetContext()).DeleteSchedule(schedule.ScheduleId);
          stop = true;
        }
        else if (!isPartialRecording)
        {
          new RecordingUpdater(this.GetContext()).UpdateRecording(recording);
        }
      }
    }

    // stop skips this after a schedule deletion. scheduleId stays Guid.Empty when the recording
    // has no schedule.
    if (!stop)
    {
      this.GetSession().Flush();
      this.GetCacheProvider().Invalidate(scheduleId, true);
    }
  }

  private bool CreateRecordingXmlFile(Recording recording, string recordingPath)
  {
    bool created = false;

    if (File.Exists(recordingPath))
    {
      // The setting defaults to true, so unless configured otherwise the sidecar file below is
      // written as well.
      var overWrite = new SettingsReader(this.GetContext()).GetBooleanValue(StringLookup.Get(-2013745896),
          StringLookup.Get(-2013748190), true).Value;

      // Always first write ADS stream
      try
      {
        FileAdsStreams ads = new FileAdsStreams(recordingPath);
        ads.Add(StringLookup.Get(-2013748158));
        using (FileStream stream = ads[StringLookup.Get(-2013748158)].Open(FileMode.Create, FileAccess.ReadWrite, FileShare.Read))
        {
          serializer.Serialize(stream, recording);
          created = true;
        }
      }
      catch
      {
        // Nothing we can do.
      }

      // The sidecar file is the fallback when the stream write failed. created ends true if either
      // write succeeded.
      if (created == false || overWrite == true)
      {
        // Also write ".tvrecord.xml" file in folder (for this recording).
        try
        {
          var path = Path.Combine(Path.GetDirectoryName(recordingPath),
              Path.GetFileNameWithoutExtension(recordingPath) + StringLookup.Get(-2013748108));
          using (Stream stream = new FileStream(path, FileMode.Create, FileAccess.ReadWrite, FileShare.Read))
          {
            serializer.Serialize(stream, recording);
            created = true;
          }
        }
        catch
        {
        }
      }
    }

    return created;
  }

  internal static void RunProcessingCommands(ISessionContext context, Recording recording)
  {
    ThumbnailCreatorThread.RecordingAdded(recording);

    var commands = new ProcessingCommandQuery(context).GetForRecording(recording.RecordingId);
    foreach (var command in commands)
    {
      // Post commands run at once, Schedule commands go to the scheduler, and other run modes are
      // skipped. Each handled command is then passed to UpdateRecordingXmlRegionNode.
      if (command.RunMode == ProcessingRunMode.Post)
      {
        CommandRunner.RunCommand(command, recording);
        UpdateRecordingXmlRegionNode(context.Session, recording, command);
        continue;
      }

      if (command.RunMode == ProcessingRunMode.Schedule)
      {
        new ProcessingCommandScheduler(context).ScheduleCommand(recording, command);
        UpdateRecordingXmlRegionNode(context.Session, recording, command);
      }
    }
  }

  private static void UpdateRecordingXmlRegionNode(NHibernate.ISession session, Recording recording, ProcessingCommand command)
  {
    // Runs a looked-up SQL statement with the recording and command ids as named parameters, then
    // flushes the session straight away.
    session
        .CreateSQLQuery(StringLookup.Get(-2013748127))
        .SetGuid("RecordingId", recording.RecordingId)
        .SetGuid("ProcessingCommandId", command.ProcessingCommandId)
        .ExecuteUpdate();
    session.Flush();
  }
}
