using System;
using System.Collections.Generic;
using System.Linq;

using BelveNo.Business.Cache;
using BelveNo.Business.Common;
using BelveNo.Business.Control.RecorderTuners;
using BelveNo.BusinessEntities;
using BelveNo.DataContracts;
using BelveNo.DataContracts.Tuning;
using Channel = BelveNo.DataContracts.Channel;
using Recording = BelveNo.BusinessEntities.Recording;
using ScheduleRecordedProgram = BelveNo.BusinessEntities.ScheduleRecordedProgram;

namespace BelveNo.Business
{
  /// <summary>
  /// Facade class for the Control service.
  /// </summary>
  public static class ControlFacade
  {
    #region Plugin services

    /// <summary>
    /// Get all plugin services from the database.
    /// </summary>
    /// <param name="activeOnly">True if only non-removed plugin services should be returned.</param>
    /// <returns>An IList with entities.</returns>
    public static IList<PluginService> GetAllPluginServices(bool activeOnly)
    {
      IList<PluginService> pluginServices;
      // Read sessions are opened with false and are never committed. The result is stored in an
      // outer variable inside the block and returned after the session has been disposed. Every
      // query method below follows this same shape.
      using (UpdateSession session = new UpdateSession(false))
      {
        List<PluginService> uowPluginServices = new PluginServiceLister(session).GetAllPluginServices(activeOnly);
        pluginServices = uowPluginServices;
      }
      return pluginServices;
    }

    /// <summary>
    /// Save the given plugin service.
    /// </summary>
    /// <param name="pluginService">The plugin service to save.</param>
    /// <returns>The saved plugin service.</returns>
    public static PluginService SavePluginService(PluginService pluginService)
    {
      PluginService savedPluginService;
      // Write sessions are opened with true and call Commit before the using block ends. Every
      // method below that changes data follows this shape.
      using (UpdateSession session = new UpdateSession(true))
      {
        PluginService uowPluginService = new PluginServiceSaver(session).SavePluginService(pluginService);
        session.Commit();
        // The refresh comes after Commit, so the tuner manager refreshes only once the saved
        // plugin service is committed. If Commit throws, no refresh happens and the tuner list is
        // left as it was.
        RecorderTunerManager.Refresh();
        // Explicitly use the saved record.
        savedPluginService = uowPluginService;
      }
      return savedPluginService;
    }

    /// <summary>
    /// Delete the given plugin service
    /// </summary>
    /// <param name="pluginServiceId">The plugin service's id</param>
    public static void DeletePluginService(Guid pluginServiceId)
    {
      using (UpdateSession session = new UpdateSession(true))
      {
        new PluginServiceDeleter(session).DeletePluginService(pluginServiceId);
        session.Commit();
        // As with saving, the refresh runs only after the delete is committed. A failed Commit
        // leaves the tuner list untouched.
        RecorderTunerManager.Refresh();
      }
    }

    /// <summary>
    /// Ping a plugin service
    /// </summary>
    /// <param name="pluginService"></param>
    public static void PingPluginService(PluginService pluginService)
    {
      RecorderTunerManager.PingPluginService(pluginService);
    }

    #endregion

    #region Recorders and tuners

    /// <summary>
    /// Indicates that a recorder/tuner has added itself to BelveNo.
    /// </summary>
    /// <param name="recorderTunerId">Unique recorder tuner id</param>
    /// <param name="name">Descriptive unique name</param>
    /// <param name="version">The recorder/tuner's version</param>
    public static void RegisterRecorderTuner(Guid recorderTunerId, string name, string version)
    {
      RecorderTunerManager.RegisterRecorderTuner(recorderTunerId, name, version);
    }

    /// <summary>
    /// Gets a registered RecorderTuner.
    /// </summary>
    /// <param name="recorderTunerId">Id of the RecorderTuner to get</param>
    /// <returns>The RecorderTuner or null if it's not registered.</returns>
    public static RecorderTuner GetRecorderTuner(Guid recorderTunerId)
    {
      return RecorderTunerManager.GetRecorderTuner(recorderTunerId);
    }

    /// <summary>
    /// Refresh the list of available recorder/tuners.
    /// </summary>
    /// <param name="forceFullRefresh">True to perform a full refresh, by disconnecting from all recorder/tuners. Otherwise only when the last refresh had errors.</param>
    /// <returns></returns>
    public static bool RefreshRecorderTuners(bool forceFullRefresh)
    {
      // A refresh runs only when it is forced or when the previous refresh reported errors.
      // Otherwise nothing is refreshed and true is returned.
      if (RecorderTunerManager.LastRefreshHadErrors || forceFullRefresh)
      {
        return RecorderTunerManager.Refresh(forceFullRefresh);
      }
      return true;
    }

    /// <summary>
    /// Clear all recorder tuners.
    /// </summary>
    public static void ClearRecorderTuners()
    {
      RecorderTunerManager.Clear();
    }

    /// <summary>
    /// Indicates that starting the recording has failed.
    /// </summary>
    /// <param name="channelAllocation">The UpcomingProgram for which the recording has failed to start.</param>
    /// <param name="reason">An error describing why the recording has failed to start.</param>
    /// <param name="recordingProgram">The recording program that failed to record.</param>
    public static void StartRecordingFailed(CardChannelAllocation channelAllocation,
      UpcomingProgram recordingProgram, string reason)
    {
      // The program is ended in the tuner manager before anything is logged, so it is released
      // even if logging throws. channelAllocation is read only after this call, so a null
      // allocation throws after the program has already been ended.
      RecorderTunerManager.EndRecording(recordingProgram);
      LogRecorderTunerMessage(channelAllocation.RecorderTunerId, LogSeverity.Error, reason);
    }

    /// <summary>
    /// Log a message for a recorder/tuner.
    /// </summary>
    /// <param name="recorderTunerId">The recorder/tuner id for the message</param>
    /// <param name="logSeverity">Severity of the error</param>
    /// <param name="message">The message to log</param>
    public static void LogRecorderTunerMessage(Guid recorderTunerId, LogSeverity logSeverity, string message)
    {
      RecorderTuner recorderTuner = RecorderTunerManager.GetRecorderTuner(recorderTunerId);
      // An unknown or unregistered id still logs, with the source "TV Engine" alone. A registered
      // tuner named "Tuner 1" gives the source "TV Engine Tuner 1".
      string source = "TV Engine" + (recorderTuner != null ? " " + recorderTuner.Name : String.Empty);
      LogFacade.LogMessage(source, logSeverity, message);
    }

    #endregion

    #region Recording shares

    /// <summary>
    /// Get recording share accessibility info for a plugin service.
    /// </summary>
    /// <param name="pluginService">The plugin service to use.</param>
    /// <returns>An array of recording share information, showing which shares are accessible.</returns>
    public static RecordingShareAccessibilityInfo[] AreRecordingSharesAccessible(PluginService pluginService)
    {
      RecordingShareAccessibilityChecker accessibilityChecker = new RecordingShareAccessibilityChecker();
      return accessibilityChecker.AreRecordingSharesAccessible(pluginService);
    }

    /// <summary>
    /// Get recording disk info for the recorders.
    /// </summary>
    /// <returns>The RecordingDisksInfo object.</returns>
    public static RecordingDisksInfo GetRecordingDisksInfo()
    {
      return new RecordingDisksInfoReader().GetRecordingDisksInfo();
    }

    /// <summary>
    /// Get all network recording shares.
    /// </summary>
    /// <returns></returns>
    public static string[] GetRecordingShares()
    {
      // ToArray builds a new array, so changing the returned array does not affect the list the
      // reader returned.
      return new RecordingSharesReader().GetRecordingShares().ToArray();
    }

    internal static bool RefreshAllRecorderTuners(bool forceFullRefresh)
    {
      // The flag is handed straight to Refresh. Unlike RefreshRecorderTuners, this path does not
      // check LastRefreshHadErrors first, so Refresh is always called.
      return RecorderTunerManager.Refresh(forceFullRefresh);
    }

    #endregion

    #region Recordings

    #region Recording groups

    /// <summary>
    /// Get all recording groups for a given channel type.
    /// </summary>
    /// <param name="channelType">The channel type.</param>
    /// <param name="recordingGroupMode">The mode to return</param>
    /// <returns>A list of recording groups</returns>
    public static List<RecordingGroup> GetAllRecordingGroups(ChannelType channelType, RecordingGroupMode recordingGroupMode)
    {
      List<RecordingGroup> recordings;
      using (UpdateSession session = new UpdateSession(false))
      {
        switch (recordingGroupMode)
        {
          case RecordingGroupMode.GroupByChannel:
            List<RecordingGroup> uowRecordingGroups = new RecordingGroupsByChannelQuery(session).GetRecordingGroupsByChannel(channelType);
            recordings = uowRecordingGroups;
            break;
          case RecordingGroupMode.GroupByRecordingDay:
            recordings = new RecordingGroupsByDateQuery(session).GetRecordingGroupsByDate(channelType);
            break;
          case RecordingGroupMode.GroupBySchedule:
            recordings = new RecordingGroupsByScheduleQuery(session).GetRecordingGroupsBySchedule(channelType);
            break;
          case RecordingGroupMode.GroupByProgramTitle:
            recordings = new RecordingGroupsByTitleQuery(session).GetRecordingGroupsByTitle(channelType);
            break;
          case RecordingGroupMode.GroupByCategory:
            recordings = new RecordingGroupsByCategoryQuery(session).GetRecordingGroupsByCategory(channelType);
            break;
          // An unrecognized mode yields null rather than an empty list, so callers must check for
          // null before using the result.
          default:
            recordings = null;
            break;
        }
      }
      // The session is disposed before the groups are returned, so callers work with the list
      // after the session has been closed.
      return recordings;
    }

    #endregion

    #region Recording lists

    #region All recordings

    /// <summary>
    /// Get full <see cref="Recording">recordings</see> based on several criteria.
    /// </summary>
    /// <param name="channelType">Channel type to use for searching.</param>
    /// <param name="scheduleId">Schedule id</param>
    /// <param name="programTitle">Program title</param>
    /// <param name="category">Category</param>
    /// <param name="channelId">Channel id</param>
    /// <param name="includeNonExisting">Include non-existing recordings or not.</param>
    /// <returns>A list of <see cref="Recording"/> objects.</returns>
    public static List<Recording> GetFullRecordings(ChannelType channelType, Guid? scheduleId, string programTitle, string category, Guid? channelId, bool includeNonExisting)
    {
      List<Recording> recordings;
      using (UpdateSession session = new UpdateSession(false))
      {
        List<Recording> uowRecordings = new RecordingQuery(session).FindRecordings(channelType, scheduleId, programTitle, category, channelId, includeNonExisting);
        recordings = uowRecordings;
      }
      return recordings;
    }

    /// <summary>
    /// Get non-expensive <see cref="RecordingSummary">recording summaries</see> based on several criteria.
    /// </summary>
    /// <param name="scheduleId">Schedule id</param>
    /// <param name="includeNonExisting">Include non-existing recordings or not.</param>
    /// <returns>A list of <see cref="RecordingSummary"/> objects.</returns>
    public static List<RecordingSummary> GetRecordingsForSchedule(Guid scheduleId, bool includeNonExisting)
    {
      List<RecordingSummary> recordings;
      using (UpdateSession session = new UpdateSession(false))
      {
        List<RecordingSummary> uowRecordings = new RecordingSummaryFilter(session).FindRecordingSummaries(scheduleId, includeNonExisting);
        recordings = uowRecordings;
      }
      return recordings;
    }

    /// <summary>
    /// Get non-expensive <see cref="RecordingSummary">recording summaries</see> based on several criteria.
    /// </summary>
    /// <param name="channelType">Channel type to use for searching.</param>
    /// <param name="programTitle">Program title</param>
    /// <param name="includeNonExisting">Include non-existing recordings or not.</param>
    /// <returns>A list of <see cref="RecordingSummary"/> objects.</returns>
    public static List<RecordingSummary> GetRecordingsForProgramTitle(ChannelType channelType, string programTitle, bool includeNonExisting)
    {
      List<RecordingSummary> recordings;
      using (UpdateSession session = new UpdateSession(false))
      {
        List<RecordingSummary> uowRecordings = new ChannelRecordingSummaryQuery(session).FindRecordingSummaries(channelType, programTitle, includeNonExisting);
        recordings = uowRecordings;
      }
      return recordings;
    }

    /// <summary>
    /// Get non-expensive <see cref="RecordingSummary">recording summaries</see> based on several criteria.
    /// </summary>
    /// <param name="channelType">Channel type to use for searching.</param>
    /// <param name="category">Category</param>
    /// <param name="includeNonExisting">Include non-existing recordings or not.</param>
    /// <returns>A list of <see cref="RecordingSummary"/> objects.</returns>
    public static List<RecordingSummary> GetRecordingsForCategory(ChannelType channelType, string category, bool includeNonExisting)
    {
      List<RecordingSummary> recordings;
      using (UpdateSession session = new UpdateSession(false))
      {
        List<RecordingSummary> uowRecordings = new CategoryRecordingSummaryQuery(session).FindRecordingSummaries(channelType, category, includeNonExisting);
        recordings = uowRecordings;
      }
      return recordings;
    }

    internal static List<RecordingSummary> GetRecordingsByKeepUntilMode(KeepUntilMode keepUntilMode)
    {
      List<RecordingSummary> recordings;
      using (UpdateSession session = new UpdateSession(false))
      {
        List<RecordingSummary> uowRecordings = new KeepUntilRecordingSummaryQuery(session).FindRecordingSummaries(keepUntilMode);
        recordings = uowRecordings;
      }
      return recordings;
    }

    /// <summary>
    /// Get non-expensive <see cref="RecordingSummary">recording summaries</see> based on several criteria.
    /// </summary>
    /// <param name="channelId">Channel id</param>
    /// <param name="includeNonExisting">Include non-existing recordings or not.</param>
    /// <returns>A list of <see cref="RecordingSummary"/> objects.</returns>
    public static List<RecordingSummary> GetRecordingsOnChannel(Guid channelId, bool includeNonExisting)
    {
      List<RecordingSummary> recordings;
      using (UpdateSession session = new UpdateSession(false))
      {
        List<RecordingSummary> uowRecordings = new ChannelIdRecordingSummaryQuery(session).FindRecordingSummaries(channelId, includeNonExisting);
        recordings = uowRecordings;
      }
      return recordings;
    }

    /// <summary>
    /// Get non-expensive <see cref="RecordingSummary">recording summaries</see> based on several criteria.
    /// </summary>
    /// <param name="channelType">Channel type to use for searching.</param>
    /// <param name="recordingDay">The day to search for</param>
    /// <param name="includeNonExisting">Include non-existing recordings or not.</param>
    /// <returns>A list of <see cref="RecordingSummary"/> objects.</returns>
    public static List<RecordingSummary> GetRecordingsForOneDay(ChannelType channelType, DateTime recordingDay, bool includeNonExisting)
    {
      List<RecordingSummary> recordings;
      using (UpdateSession session = new UpdateSession(false))
      {
        List<RecordingSummary> uowRecordings = new DayRecordingSummaryQuery(session).FindRecordingSummaries(channelType, recordingDay, includeNonExisting);
        recordings = uowRecordings;
      }
      return recordings;
    }

    #endregion

    #region Recordings

    /// <summary>
    /// Add new Recording to the database.
    /// </summary>
    /// <param name="recordingProgram">The recording program.</param>
    /// <param name="recordingStartTimeUtc">The actual start time the recording in UTC time.</param>
    /// <param name="recordingFileName">The file name of the recording.</param>
    public static void AddNewRecording(UpcomingProgram recordingProgram, DateTime recordingStartTimeUtc, string recordingFileName)
    {
      Recording recording;
      using (UpdateSession session = new UpdateSession(true))
      {
        Recording uowRecording = new RecordingCreator(session).AddNewRecording(recordingProgram, recordingStartTimeUtc, recordingFileName);
        recording = uowRecording;
        session.Commit();
      }
      // This runs only after Commit has succeeded and the session has been disposed, so the tuner
      // manager is told about a recording that is already stored. If AddNewRecording or Commit
      // throws, the recording is never marked active. Both the RecordingId and the Id of the new
      // row are passed on.
      RecorderTunerManager.EnsureRecordingIsActive(recording.RecordingId, recording.Id,
                                                   recordingProgram, recordingStartTimeUtc, recordingFileName);
    }

    /// <summary>
    /// Get the <see cref="Recording"/> for a given file name.
    /// </summary>
    /// <param name="recordingFileName">File name of the recording.</param>
    /// <returns>A <see cref="Recording"/> object.</returns>
    public static Recording GetRecordingByFileName(string recordingFileName)
    {
      Recording recording;
      using (UpdateSession session = new UpdateSession(false))
      {
        Recording uowRecording = new RecordingFinder(session).FindRecording(recordingFileName);
        recording = uowRecording;
      }
      // The lookup is by file name only. Whatever the finder returns for an unknown name is passed
      // back unchanged.
      return recording;
    }

    /// <summary>
    /// Get the <see cref="Recording"/> for a given id.
    /// </summary>
    /// <param name="recordingid"></param>
    /// <returns>A <see cref="Recording"/> object.</returns>
    public static Recording GetRecordingById(Guid recordingid)
    {
      Recording recording;
      using (UpdateSession session = new UpdateSession(false))
      {
        Recording uowRecording = new RecordingByIdLoader(session).GetRecording(recordingid);
        recording = uowRecording;
      }
      // No null check is done here. Whatever the loader returns for an unknown id is handed back
      // as is.
      return recording;
    }

    /// <summary>
    /// End a recording.
    /// </summary>
    /// <param name="recordingFileName">The file name of the recording.</param>
    /// <param name="recordingStopTimeUtc">The stop time of the recording in UTC time.</param>
    /// <param name="isPartialRecording">Indicates if the recording is partial because it was aborted or the source stopped.</param>
    /// <param name="okToMoveFile">True if recording may be moved if a "graduated" recording folder is applicable.</param>
    public static void EndRecording(string recordingFileName, DateTime recordingStopTimeUtc, bool isPartialRecording, bool okToMoveFile)
    {
      // The tuner manager stops tracking this recording before the database work starts. If
      // FinishRecording or Commit throws, the recording has already left the active set but its
      // finalizing changes are not committed. Keep this order in mind when adding steps here.
      RecorderTunerManager.EndRecording(recordingFileName);
      using (UpdateSession session = new UpdateSession(true))
      {
        new RecordingFinalizer(session).FinishRecording(recordingFileName,
          recordingStopTimeUtc, isPartialRecording, okToMoveFile);
        session.Commit();
      }
    }

    /// <summary>
    /// Indicates that the live stream has been aborted.
    /// </summary>
    /// <param name="abortedStream">The stream that has been aborted.</param>
    /// <param name="reason">The reason why the stream has been aborted.</param>
    /// <param name="program">The program the stream is related to.</param>
    public static void LiveStreamAborted(LiveStream abortedStream, LiveStreamAbortReason reason, UpcomingProgram program)
    {
      LiveStreamAbortHandler abortHandler = new LiveStreamAbortHandler();
      // A new handler is created per call. The stream, reason and program go to it unchanged.
      abortHandler.LiveStreamAborted(abortedStream, reason, program);
    }

    /// <summary>
    /// Get the last watched position of a recording in seconds.
    /// </summary>
    /// <param name="recordingFileName"></param>
    /// <returns>The last watched position ot the recording in seconds.</returns>
    public static int? GetRecordingLastWatchedPosition(string recordingFileName)
    {
      int? lastWatchedPositionSeconds;
      using (UpdateSession session = new UpdateSession(false))
      {
        int? uowLastWatchedPositionSeconds = new LastWatchedPositionReader(session).GetLastWatchedPosition(recordingFileName);
        lastWatchedPositionSeconds = uowLastWatchedPositionSeconds;
      }
      return lastWatchedPositionSeconds;
    }

    /// <summary>
    /// Set the last watched position of a recording in seconds.
    /// </summary>
    /// <param name="recordingFileName"></param>
    /// <param name="lastWatchedPositionSeconds">The last watched position ot the recording in seconds.</param>
    public static void SetRecordingLastWatchedPosition(string recordingFileName, int? lastWatchedPositionSeconds)
    {
      using (UpdateSession session = new UpdateSession(true))
      {
        // A null position is passed through unchanged. Non-null values are in seconds.
        new LastWatchedPositionWriter(session).SetLastWatchedPosition(recordingFileName, lastWatchedPositionSeconds);
        session.Commit();
      }
    }

    /// <summary>
    /// Update the number of times a recording has been fully watched.
    /// </summary>
    /// <param name="recordingFileName"></param>
    /// <param name="fullyWatchedCount">The number of times the recording has been fully watched (can be zero).</param>
    public static void SetRecordingFullyWatchedCount(string recordingFileName, int fullyWatchedCount)
    {
      using (UpdateSession session = new UpdateSession(true))
      {
        // Zero is a valid count and is written as given.
        new FullyWatchedCountWriter(session).SetFullyWatchedCount(recordingFileName, fullyWatchedCount);
        session.Commit();
      }
    }

    /// <summary>
    /// Update the last watched date time of a recording to now.
    /// </summary>
    /// <param name="recordingFileName"></param>
    public static void SetRecordingLastWatched(string recordingFileName)
    {
      using (UpdateSession session = new UpdateSession(true))
      {
        new LastWatchedWriter(session).SetLastWatched(recordingFileName);
        session.Commit();
      }
    }

    /// <summary>
    /// Save the keep until details for a recording.
    /// </summary>
    /// <param name="recordingFileName"></param>
    /// <param name="keepUntilMode">The new keep until mode</param>
    /// <param name="keepUntilValue">The keep until value</param>
    public static void SetRecordingKeepUntil(string recordingFileName, KeepUntilMode keepUntilMode, int? keepUntilValue)
    {
      using (UpdateSession session = new UpdateSession(true))
      {
        new KeepUntilWriter(session).SetKeepUntil(recordingFileName, keepUntilMode, keepUntilValue);
        session.Commit();
      }
    }

    /// <summary>
    /// Delete the given Recording from the database.
    /// </summary>
    /// <param name="recordingFileName">The recording's file name</param>
    /// <param name="deleteRecordingFile">Indicates if the recording file should also be deleted.</param>
    public static void DeleteRecording(string recordingFileName, bool deleteRecordingFile)
    {
      using (UpdateSession session = new UpdateSession(true))
      {
        new RecordingDeleter(session).DeleteRecording(recordingFileName, deleteRecordingFile);
        session.Commit();
      }
    }

    #endregion

    #region Previously recorded programs

    /// <summary>
    /// Get all entries from the previously recorded history for a given schedule
    /// </summary>
    /// <param name="scheduleId">The schedule id</param>
    /// <returns>List of <see cref="ScheduleRecordedProgram"/> entities</returns>
    public static IList<ScheduleRecordedProgram> GetPreviouslyRecordedHistory(Guid scheduleId)
    {
      IList<ScheduleRecordedProgram> scheduleRecordedPrograms;
      using (UpdateSession session = new UpdateSession(false))
      {
        List<ScheduleRecordedProgram> uowScheduleRecordedPrograms = new ScheduledRecordingLister(session).GetRecordedProgramsForSchedule(scheduleId);
        scheduleRecordedPrograms = uowScheduleRecordedPrograms;
      }
      return scheduleRecordedPrograms;
    }

    /// <summary>
    /// Add the program to the recorded history.
    /// </summary>
    /// <param name="upcomingProgram">The program</param>
    public static void AddToPreviouslyRecordedHistory(UpcomingProgram upcomingProgram)
    {
      using (UpdateSession session = new UpdateSession(true))
      {
        new RecordingUpdater(session).AddToPreviouslyRecordedHistory(upcomingProgram);
        session.Commit();
      }
    }

    /// <summary>
    /// Remove one program from history by program and schedule id's.
    /// </summary>
    /// <param name="upcomingProgram">The program</param>
    public static void RemoveFromPreviouslyRecordedHistory(UpcomingProgram upcomingProgram)
    {
      using (UpdateSession session = new UpdateSession(true))
      {
        // This overload identifies the history entry from an upcoming program.
        // RemoveRecordingSummaryFromHistory uses the same remover, keyed from a stored recording
        // summary.
        new RecordedHistoryRemover(session).RemoveFromHistory(upcomingProgram);
        session.Commit();
      }
    }

    /// <summary>
    /// Remove one program from history by program and schedule id's.
    /// </summary>
    /// <param name="recordingSummary">The recording</param>
    internal static void RemoveRecordingSummaryFromHistory(RecordingSummary recordingSummary)
    {
      using (UpdateSession session = new UpdateSession(true))
      {
        // This is the same remover as RemoveFromPreviouslyRecordedHistory, fed a recording summary
        // instead of an upcoming program.
        new RecordedHistoryRemover(session).RemoveFromHistory(recordingSummary);
        session.Commit();
      }
    }

    /// <summary>
    /// Import previously recorded programs for a schedule.
    /// </summary>
    /// <param name="scheduleId">The schedule ID</param>
    /// <param name="history">The history items to import.</param>
    public static void ImportPreviouslyRecordedHistory(Guid scheduleId, List<ScheduleRecordedProgram> history)
    {
      using (UpdateSession session = new UpdateSession(true))
      {
        // The whole list is imported for one schedule and committed together. A failure before
        // Commit leaves none of it committed by this method.
        new RecordedHistoryImporter(session).ImportHistory(scheduleId, history);
        session.Commit();
      }
    }

    /// <summary>
    /// Remove one program from history by its id.
    /// </summary>
    /// <param name="scheduleRecordedProgramId">Primary key of the <see cref="ScheduleRecordedProgram"/> table.</param>
    public static void DeleteFromPreviouslyRecordedHistory(int scheduleRecordedProgramId)
    {
      using (UpdateSession session = new UpdateSession(true))
      {
        // This history entry is addressed by its integer primary key, while the other history
        // methods use Guid ids or program objects.
        new ScheduleCleanupById(session).ClearByIdInt(scheduleRecordedProgramId);
        session.Commit();
      }
    }

    /// <summary>
    /// Remove all programs from history for a given schedule.
    /// </summary>
    /// <param name="scheduleId"></param>
    public static void ClearPreviouslyRecordedHistory(Guid scheduleId)
    {
      using (UpdateSession session = new UpdateSession(true))
      {
        // Every history entry of the given schedule is removed within one session and one commit.
        new RecordingCleanup(session).ClearForRecording(scheduleId);
        session.Commit();
      }
    }

    #endregion

    #region Graduated recordings

    /// <summary>
    /// Move eligible recordings to their next location.
    /// </summary>
    public static void ReorganizeRecordings()
    {
      GraduatedRecordingsManager reorganizer = new GraduatedRecordingsManager();
      // A new manager is created on each call. Every call reorganizes again from scratch, with no
      // state kept from earlier runs.
      reorganizer.ReorganizeRecordings();
    }

    #endregion

    #endregion

    #region Upcoming recordings

    /// <summary>
    /// Get all upcoming recordings.
    /// </summary>
    /// <param name="filter">Filter variables.</param>
    /// <param name="includeActive">Include active recordings or not.</param>
    /// <returns>An array of upcoming recordings.</returns>
    public static UpcomingRecording[] GetAllUpcomingRecordings(UpcomingRecordingsFilter filter, bool includeActive)
    {
      // The cache is resolved from the container on every call rather than kept in a field.
      // Whatever IUpcomingCache is registered at the time of the call is the one used.
      IUpcomingCache upcomingCache = IoC.Get<IUpcomingCache>();
      return upcomingCache.GetAllUpcomingRecordings(filter, includeActive);
    }

    /// <summary>
    /// Get the next upcoming recording.
    /// </summary>
    /// <param name="includeActive">Indicates if an active recording may be included.</param>
    /// <returns>An upcoming recording.</returns>
    public static UpcomingRecording GetNextUpcomingRecording(bool includeActive)
    {
      IUpcomingCache upcomingCache = IoC.Get<IUpcomingCache>();
      return upcomingCache.GetNextUpcomingRecording(includeActive);
    }

    /// <summary>
    /// Get all upcoming recordings for a schedule.
    /// </summary>
    /// <param name="scheduleId">The schedule's id.</param>
    /// <param name="includeCancelled">Indicates if upcoming recordings that will not record should be included.</param>
    /// <returns>An array of upcoming recordings.</returns>
    public static UpcomingRecording[] GetUpcomingRecordings(Guid scheduleId, bool includeCancelled)
    {
      IUpcomingCache upcomingCache = IoC.Get<IUpcomingCache>();
      return upcomingCache.GetUpcomingRecordings(scheduleId,  includeCancelled);
    }

    #endregion

    #region Active recordings

    /// <summary>
    /// Get all active recordings.
    /// </summary>
    /// <returns>An array of active recordings.</returns>
    public static ActiveRecording[] GetActiveRecordings()
    {
      return RecorderTunerManager.GetActiveRecordings();
    }

    /// <summary>
    /// Check if a recording is pending, ie. scheduled, or active.
    /// </summary>
    /// <param name="upcomingProgramId">The upcoming program ID.</param>
    /// <returns>True if the recording is either pending or active.</returns>
    public static bool IsRecordingPendingOrActive(Guid upcomingProgramId)
    {
      return RecorderTunerManager.IsRecordingPendingOrActive(upcomingProgramId);
    }

    /// <summary>
    /// Check if a recording is pending, ie. scheduled, or active.
    /// </summary>
    /// <param name="upcomingRecording">The upcoming recording.</param>
    /// <returns>True if the recording is either pending or active.</returns>
    public static bool IsRecordingPendingOrActive(UpcomingRecording upcomingRecording)
    {
      // upcomingRecording and its Program must not be null. Only the program's UpcomingProgramId
      // is used, the same key as in the Guid overload.
      return RecorderTunerManager.IsRecordingPendingOrActive(upcomingRecording.Program.UpcomingProgramId);
    }

    /// <summary>
    /// Abort an active recording.
    /// </summary>
    /// <param name="activeRecording">The active recording to abort.</param>
    public static void AbortActiveRecording(ActiveRecording activeRecording)
    {
      using (UpdateSession session = new UpdateSession(true))
      {
        // Other active-recording calls go straight to the tuner manager, but aborting runs inside
        // a write session. The stopper's database changes take effect only when Commit runs.
        new ActiveRecordingStopper(session).AbortActiveRecording(activeRecording);
        session.Commit();
      }
    }

    #endregion

    #region Maintenance

    /// <summary>
    /// Import a recording
    /// </summary>
    /// <param name="recording">The recording to import.</param>
    /// <returns>True if the recording was succesfully imported, otherwise false.</returns>
    public static bool ImportRecording(Recording recording)
    {
      bool imported;
      using (UpdateSession session = new UpdateSession(true))
      {
        bool uowImported = new RecordingImporter(session).ImportRecording(recording);
        // Commit runs whether the import reports true or false. The flag is only passed back to
        // the caller and does not decide whether the session is committed.
        session.Commit();
        // Explicitly use the saved record.
        imported = uowImported;
      }
      return imported;
    }

    /// <summary>
    /// Change details of the recording file.
    /// </summary>
    /// <param name="recordingFileName">The existing file name.</param>
    /// <param name="newRecordingFileName">The new file name.</param>
    /// <param name="newRecordingStartTime">The new recording start time (optional).</param>
    /// <param name="newRecordingStopTime">The new recording stop time (optional).</param>
    /// <returns>True if the change was succesful.</returns>
    public static bool ChangeRecordingFile(string recordingFileName, string newRecordingFileName, DateTime? newRecordingStartTime, DateTime? newRecordingStopTime)
    {
      bool changed;
      using (UpdateSession session = new UpdateSession(true))
      {
        bool uowChanged = new RecordingEditor(session).UpdateRecording(recordingFileName, newRecordingFileName, newRecordingStartTime, newRecordingStopTime);
        // Commit runs on both outcomes of UpdateRecording. The returned flag is only reported and
        // never stops the commit.
        session.Commit();
        // Explicitly use the saved record.
        changed = uowChanged;
      }
      return changed;
    }

    #endregion

    #region Command processing

    /// <summary>
    /// Run a processing command on a recording.
    /// </summary>
    /// <param name="recordingId">The recording's id</param>
    /// <param name="processingCommandId">The processing command's id</param>
    /// <param name="runAtTime">At what time to run the command</param>
    public static void RunProcessingCommandOnRecording(Guid recordingId, Guid processingCommandId, DateTime runAtTime)
    {
      using (UpdateSession session = new UpdateSession(true))
      {
        new ProcessingCommandScheduler(session).UpsertQueueItem(recordingId, processingCommandId, runAtTime);
        session.Commit();
      }
    }

    #endregion

    /// <summary>
    /// Read the thumbnail image for a recording.
    /// </summary>
    /// <param name="recordingId">The recording id.</param>
    /// <param name="width">The desired width of the image.</param>
    /// <param name="height">The desired height of the image.</param>
    /// <param name="argbBackground">The ARGB value for the background color of the image or null to use the default color.</param>
    /// <param name="modifiedAfterTime">The last known time the thumbnail was fetched.</param>
    /// <returns>The thumbnail image data if the image is available, otherwise null.</returns>
    public static byte[] GetRecordingThumbnail(Guid recordingId, int width, int height, int? argbBackground, DateTime modifiedAfterTime)
    {
      byte[] thumbnailData;
      using (UpdateSession session = new UpdateSession(false))
      {
        // Width, height, background and the modified-after time are handed to the reader
        // unchanged, inside a read-only session.
        byte[] uowThumbnailData = new RecordingThumbnailReader(session).GetRecordingThumbnail(recordingId, width, height, argbBackground, modifiedAfterTime);
        thumbnailData = uowThumbnailData;
      }
      return thumbnailData;
    }

    /// <summary>
    /// Create a RTSP url to access a recording.
    /// </summary>
    /// <param name="recordingFileName"></param>
    /// <returns>A RTSP url to access the recording.</returns>
    public static string StartRecordingStream(string recordingFileName)
    {
      RecordingStreamStarter streamStarter = new RecordingStreamStarter();
      // A new starter is created per call. The file name goes to it unchanged.
      return streamStarter.StartRecordingStream(recordingFileName);
    }

    /// <summary>
    /// Stop a recording stream by RTSP url, so the client can get recording control again.
    /// </summary>
    /// <param name="rtspUrl"></param>
    public static void StopRecordingStream(string rtspUrl)
    {
      StreamStopper streamStopper = new StreamStopper();
      // The stream is identified only by its RTSP url. Stopping it is what lets the client take
      // control of the recording again.
      streamStopper.StopStream(rtspUrl);
    }

    #endregion

    internal static void CancelUpcomingRecording(UpcomingRecording upcomingRecording)
    {
      // Only the tuner manager is told. No session is opened here, so this call stores nothing
      // about the cancelled recording in the database.
      RecorderTunerManager.EndRecording(upcomingRecording);
    }

    #region StreamingServer

    /// <summary>
    /// A public const is copied into every assembly that reads it at compile time. After changing
    /// this text, those assemblies must be rebuilt to pick up the new value.
    /// </summary>
    public const string StreamingServerApplicationName = "BELVENO Scheduler";

    internal static string GetRecordingFolderForChannel(Guid? recorderTunerId, ChannelType channelType, bool isLiveStreaming)
    {
      string applicationName;
      using (UpdateSession session = new UpdateSession(false))
      {
        // recorderTunerId may be null and is passed to the resolver unchanged, together with the
        // channel type and the live-streaming flag.
        string uowApplicationName = new RecordingFileFormatResolver(session).ResolveFileFormat(recorderTunerId, channelType, isLiveStreaming);
        applicationName = uowApplicationName;
      }
      return applicationName;
    }

    #endregion

    #region Power management

    /// <summary>
    /// Keep the server alive when it's idle. Needed by clients to keep the server alive while they are using it.
    /// </summary>
    public static void KeepServerAlive()
    {
      // Each call only resets the standby timer. Clients have to keep calling this for as long as
      // they need the server to stay awake.
      PowerManagement.ThreadResetStandbyTimer();
    }

    #endregion

    #region Live video

    /// <summary>
    /// Tune a channel to be viewed live.
    /// </summary>
    /// <param name="channel"></param>
    /// <param name="liveStream">A pre-built live stream (upcoming programs have to be set), or new instance to fill with the tuning result.</param>
    /// <returns>The tuning result</returns>
    public static LiveStreamResult TuneLiveStream(Channel channel, ref LiveStream liveStream)
    {
      LiveStreamTuner liveStreamTuner = new LiveStreamTuner();
      // liveStream is passed by ref, so the tuner may replace the caller's instance. Callers must
      // use the variable as it stands after the call, not a copy taken before it.
      return liveStreamTuner.TuneLiveStream(channel, ref liveStream);
    }

    /// <summary>
    /// Stop a live stream.
    /// </summary>
    /// <param name="liveStream"></param>
    public static void StopLiveStream(LiveStream liveStream)
    {
      LiveStreamStopper liveStreamStopper = new LiveStreamStopper();
      liveStreamStopper.StopLiveStream(liveStream);
    }

    /// <summary>
    /// Get active <see cref="LiveStream" />s.
    /// </summary>
    /// <returns></returns>
    public static LiveStream[] GetLiveStreams()
    {
      // ToArray gives the caller its own array of the streams listed at the time of the call.
      return new LiveStreamLister().GetLiveStreams().ToArray();
    }

    /// <summary>
    /// Keep the live stream alive. Needed by clients to keep the live stream alive while they are using it.
    /// </summary>
    /// <param name="liveStream"></param>
    /// <returns>True if keeping the stream open is ok, or false if the client should stop using the stream immediately.</returns>
    public static bool KeepLiveStreamAlive(LiveStream liveStream)
    {
      LiveStreamKeeper liveStreamKeeper = new LiveStreamKeeper();
      return liveStreamKeeper.KeepLiveStreamAlive(liveStream);
    }

    /// <summary>
    /// Get tuning details for a live stream.
    /// </summary>
    /// <param name="liveStream"></param>
    /// <returns></returns>
    public static ServiceTuning GetLiveStreamTuningDetails(LiveStream liveStream)
    {
      LiveStreamTuningDetailsReader tuningDetailsReader = new LiveStreamTuningDetailsReader();
      return tuningDetailsReader.GetTuningDetails(liveStream);
    }

    /// <summary>
    /// Find a live stream by RTSP url.
    /// </summary>
    /// <param name="rtspUrl"></param>
    /// <returns>The live stream.</returns>
    public static LiveStream GetLiveStreamByRtspUrl(string rtspUrl)
    {
      LiveStreamByRtspUrlFinder liveStreamFinder = new LiveStreamByRtspUrlFinder();
      // The lookup is by RTSP url only. Whatever the finder returns for an unknown url is passed
      // back as is.
      return liveStreamFinder.FindLiveStream(rtspUrl);
    }

    #endregion

    #region Channel live state

    /// <summary>
    /// Get live state of a list of channels.
    /// </summary>
    /// <param name="channels">The list of channels</param>
    /// <param name="liveStream">The live stream currently viewing, or null</param>
    /// <returns>An array of <see cref="ChannelLiveState"/> structures.</returns>
    public static ChannelLiveState[] GetChannelsLiveState(List<Channel> channels, LiveStream liveStream)
    {
      ChannelLiveStateProvider liveStateProvider = new ChannelLiveStateProvider();
      // The provider's result is turned into a new array. Its order and length are whatever the
      // provider returned.
      return liveStateProvider.GetLiveStates(channels, liveStream).ToArray();
    }

    #endregion

    #region Teletext

    /// <summary>
    /// Indicates if teletext is available on the channel for a live stream.
    /// </summary>
    /// <param name="liveStream"></param>
    /// <returns>True if teletext is available on the channel.</returns>
    public static bool HasTeletext(LiveStream liveStream)
    {
      TeletextAvailabilityChecker availabilityChecker = new TeletextAvailabilityChecker();
      // A new checker is created on every call. No state is kept between calls from this facade.
      return availabilityChecker.HasTeletext(liveStream);
    }

    /// <summary>
    /// Start grabbing teletext in the recorder for the specified live stream.
    /// </summary>
    /// <param name="liveStream"></param>
    public static void StartGrabbingTeletext(LiveStream liveStream)
    {
      TeletextGrabber teletextGrabber = new TeletextGrabber();
      teletextGrabber.StartTeletextGrabbing(liveStream);
    }

    /// <summary>
    /// Stop grabbing teletext in the recorder for the specified live stream.
    /// </summary>
    /// <param name="liveStream"></param>
    public static void StopGrabbingTeletext(LiveStream liveStream)
    {
      TeletextGrabStopper grabStopper = new TeletextGrabStopper();
      grabStopper.StopTeletextGrabbing(liveStream);
    }

    /// <summary>
    /// Indicates if teletext is currently being grabbed in the recorder for the specified live stream.
    /// </summary>
    /// <param name="liveStream"></param>
    /// <returns></returns>
    public static bool IsGrabbingTeletext(LiveStream liveStream)
    {
      TeletextGrabChecker grabChecker = new TeletextGrabChecker();
      return grabChecker.IsGrabbingTeletext(liveStream);
    }

    /// <summary>
    /// Get teletext page data.
    /// </summary>
    /// <param name="liveStream"></param>
    /// <param name="pageNumber"></param>
    /// <param name="subPageNumber"></param>
    /// <returns></returns>
    public static TeletextPage GetTeletextPage(LiveStream liveStream, int pageNumber, int subPageNumber)
    {
      TeletextPageProvider pageProvider = new TeletextPageProvider();
      return pageProvider.GetTeletextPage(liveStream, pageNumber, subPageNumber);
    }

    /// <summary>
    /// Get teletext page image.
    /// </summary>
    /// <param name="liveStream"></param>
    /// <param name="pageNumber"></param>
    /// <param name="subPageNumber"></param>
    /// <param name="imageWidth"></param>
    /// <param name="imageHeight"></param>
    /// <param name="useTransparentBackground"></param>
    /// <param name="showHidden"></param>
    /// <returns></returns>
    public static TeletextPage GetTeletextPageImage(LiveStream liveStream, int pageNumber, int subPageNumber,
      int imageWidth, int imageHeight, bool useTransparentBackground, bool showHidden)
    {
      TeletextPageService pageService = new TeletextPageService();
      // Width, height and the page numbers go to the page service without any check here.
      return pageService.GetTeletextPage(liveStream, pageNumber, subPageNumber,
        imageWidth, imageHeight, useTransparentBackground, showHidden);
    }

    #endregion
  }
}
