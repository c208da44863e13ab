/*
 * Static entry point for channels, channel groups, schedules, upcoming programs, guide searches,
 * processing commands and recording file formats. Most methods open an UpdateSession, hand it to
 * one helper object, return that helper's result and dispose the session when the using block
 * ends. Sessions created with true are followed by Commit before the method returns; sessions
 * created with false are never committed here. The upcoming program listings skip sessions and
 * read from an IUpcomingCache resolved through IoC, and DeleteChannelGroup and DeleteChannel build
 * their helpers without any session.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BelveNo.BusinessEntities;
using BelveNo.Business.Cache;
using BelveNo.Business.Common;
using BelveNo.DataContracts;
using Channel = BelveNo.BusinessEntities.Channel;
using ChannelGroup = BelveNo.BusinessEntities.ChannelGroup;
using NHibernate;

namespace BelveNo.Business
{
  /// <summary>
  /// Declares no fields, so calls share no state of their own. Each call works in a fresh session
  /// or goes through the cache, and separate calls never share a session.
  /// </summary>
  public static class SchedulerFacade
  {
    public static List<ChannelGroup> GetAllChannelGroups(ChannelType channelType, bool visibleOnly)
    {
      // The result is returned from inside the using block, so the query finishes before the
      // session is disposed. The session is opened with false and never committed.
      using (var t = new UpdateSession(false))
      {
        return new ChannelGroupQuery(t).GetChannelGroups(channelType, visibleOnly);
      }
    }

    public static List<Channel> GetAllChannels(ChannelType channelType, bool visibleOnly)
    {
      using (var t = new UpdateSession(false))
      {
        return new ChannelQuery(t).GetChannels(channelType, visibleOnly);
      }
    }

    public static Channel GetChannelById(Guid channelId)
    {
      using (var t = new UpdateSession(false))
      {
        return new ChannelByIdQuery(t).GetChannel(channelId);
      }
    }

    public static Channel GetChannelByDisplayName(ChannelType channelType, string displayName)
    {
      using (var t = new UpdateSession(false))
      {
        return new ChannelByNameFinder(t).FindByDisplayName(channelType, displayName);
      }
    }

    public static Channel GetChannelByLogicalChannelNumber(ChannelType channelType, int logicalChannelNumber)
    {
      using (var t = new UpdateSession(false))
      {
        return new ChannelByTypeAndNumberQuery(t).FindChannel(channelType, logicalChannelNumber);
      }
    }

    public static List<Channel> GetChannelsInGroup(Guid channelGroupId, bool visibleOnly)
    {
      using (var t = new UpdateSession(false))
      {
        return new ChannelLister(t).GetChannelsInGroup(channelGroupId, visibleOnly);
      }
    }

    public static IList<Channel> GetChannelsForGuideChannel(Guid guideChannelId)
    {
      using (var t = new UpdateSession(false))
      {
        return new GuideChannelQuery(t).GetChannelsForGuideChannel(guideChannelId);
      }
    }

    public static Guid EnsureChannel(ChannelType channelType, string displayName, string channelGroupName)
    {
      using (var t = new UpdateSession(true))
      {
        // Commit sits between the work and the return. If EnsureChannel throws, Commit is skipped
        // and the session is disposed uncommitted, and the exception reaches the caller.
        var id = new ChannelProvider(t).EnsureChannel(channelType, displayName, channelGroupName);
        t.Commit();
        return id;
      }
    }

    public static void EnsureDefaultChannel(Guid guideChannelId, ChannelType channelType, string displayName, string channelGroupName)
    {
      using (var t = new UpdateSession(true))
      {
        // Unlike EnsureChannel, this returns nothing to the caller. The guide channel id goes to
        // the creator along with the type, display name and group name.
        new ChannelCreator(t).AddChannelIfMissing(guideChannelId, channelType, displayName, channelGroupName);
        t.Commit();
      }
    }

    public static void AttachChannelToGuide(Guid channelId, Guid guideChannelId)
    {
      using (var t = new UpdateSession(true))
      {
        new ChannelGuideAssigner(t).SetGuideChannel(channelId, guideChannelId);
        t.Commit();
      }
    }

    /// <summary>
    /// Delete a channel group.
    /// </summary>
    /// <param name="channelGroupId">The id of the channel group.</param>
    /// <param name="deleteOrphanedChannels">
    /// Flag to indicate if any channels that are not part of other channel groups should be deleted too.
    /// </param>
    public static void DeleteChannelGroup(Guid channelGroupId, bool deleteOrphanedChannels, bool deleteOrphanedGuideChannels)
    {
      // No session is opened or committed here. ChannelDeleter gets the group id and both orphan
      // flags and carries out the whole deletion itself.
      new ChannelDeleter().DeleteChannelData(channelGroupId, deleteOrphanedChannels, deleteOrphanedGuideChannels);
    }

    /// <summary>
    /// Delete a channel.
    /// </summary>
    /// <param name="channelId">The id of the channel.</param>
    public static void DeleteChannel(Guid channelId, bool deleteOrphanedGuideChannel)
    {
      // Like DeleteChannelGroup, this passes no session. The remover gets the channel id and the
      // orphaned guide channel flag.
      new ChannelRemover().RemoveChannel(channelId, deleteOrphanedGuideChannel);
    }

    public static Channel SaveChannel(Channel channel)
    {
      using (var t = new UpdateSession(true))
      {
        // The caller gets back the channel returned by the command, not the instance it passed in.
        var savedChannel = new SaveChannelCommand(t).SaveChannel(channel);
        t.Commit();
        return savedChannel;
      }
    }

    public static void SaveChannels(List<Channel> channels)
    {
      using (var t = new UpdateSession(true))
      {
        // The whole list is saved in one session with a single Commit. Calling SaveChannel once
        // per channel would commit once per channel instead.
        new SaveChannelsCommand(t).SaveChannels(channels);
        t.Commit();
      }
    }

    public static ChannelGroup SaveChannelGroup(ChannelGroup channelGroup)
    {
      using (var t = new UpdateSession(true))
      {
        var savedGroup = new SaveChannelGroupCommand(t).SaveChannelGroup(channelGroup);
        t.Commit();
        return savedGroup;
      }
    }

    public static Guid[] GetChannelGroupMembers(Guid channelGroupId)
    {
      using (var t = new UpdateSession(false))
      {
        // The member ids come back as a plain array. Reading the members here and writing them
        // back through SetChannelGroupMembers uses two separate sessions, so nothing ties the two
        // calls together.
        return new ChannelGroupMembersQuery(t).GetMembers(channelGroupId);
      }
    }

    public static void SetChannelGroupMembers(Guid channelGroupId, Guid[] channelIds)
    {
      using (var t = new UpdateSession(true))
      {
        // The command receives the full array of channel ids for the group, not a list of changes.
        new SetChannelGroupMembersCommand(t).SetMembers(channelGroupId, channelIds);
        t.Commit();
      }
    }

    public static List<ChannelGroup> GetChannelGroupsForChannel(Guid channelId, bool visibleOnly)
    {
      using (var t = new UpdateSession(false))
      {
        return new ChannelGroupsForChannelQuery(t).GetChannelGroups(channelId, visibleOnly);
      }
    }

    public static byte[] GetChannelLogo(Guid channelId, int width, int height, bool useTransparentBackground, DateTime modifiedAfterTime)
    {
      // Forwards to the overload below with null for argbBackground. The int width and height
      // convert implicitly to int?, so this overload always passes concrete sizes.
      return GetChannelLogo(channelId, width, height, useTransparentBackground, null, modifiedAfterTime);
    }

    public static byte[] GetChannelLogo(Guid channelId, int? width, int? height, bool useTransparentBackground, int? argbBackground, DateTime modifiedAfterTime)
    {
      using (var t = new UpdateSession(false))
      {
        return new ChannelLogoQuery(t).GetLogo(channelId, width, height, useTransparentBackground, argbBackground, modifiedAfterTime);
      }
    }

    public static Schedule CreateNewSchedule(ChannelType channelType, ScheduleType type)
    {
      using (var t = new UpdateSession(false))
      {
        // The session is opened with false and never committed. The Schedule built here is only
        // returned and is not stored by this method.
        return new ScheduleFactory(t).CreateSchedule(channelType, type);
      }
    }

    public static Schedule AddSchedule(
      ChannelType channelType,
      string name,
      ScheduleType type,
      SchedulePriority priority,
      ScheduleRules rules,
      int? preRecordSeconds,
      int? postRecordSeconds)
    {
      using (var t = new UpdateSession(true))
      {
        var schedule = new AddScheduleCommand(t).AddSchedule(channelType, name, type, priority, rules, preRecordSeconds, postRecordSeconds);
        t.Commit();
        return schedule;
      }
    }

    public static List<ScheduleSummary> GetAllSchedules(ChannelType channelType, ScheduleType type, bool deleteObsoleteSchedules)
    {
      using (var t = new UpdateSession(true))
      {
        // The query gets deleteObsoleteSchedules along with the session, and Commit follows
        // whether that flag is true or false. That is why this read opens its session with true.
        var schedules = new ScheduleSummariesQuery(t).GetScheduleSummaries(channelType, type, deleteObsoleteSchedules);
        t.Commit();
        return schedules;
      }
    }

    public static Schedule GetScheduleById(Guid scheduleId)
    {
      using (var t = new UpdateSession(false))
      {
        return new ScheduleRepository(t).GetById(scheduleId);
      }
    }

    public static Schedule SaveSchedule(Schedule schedule)
    {
      using (var t = new UpdateSession(true))
      {
        var retval = new SaveScheduleCommand(t).SaveSchedule(schedule);
        t.Commit();
        return retval;
      }
    }

    public static void DeleteSchedule(Guid scheduleId)
    {
      using (var t = new UpdateSession(true))
      {
        new DeleteScheduleCommand(t).DeleteSchedule(scheduleId);
        t.Commit();
      }
    }

    public static void DeleteSchedules(Guid[] scheduleIds)
    {
      using (var t = new UpdateSession(true))
      {
        new DeleteSchedulesCommand(t).DeleteSchedules(scheduleIds);
        t.Commit();
      }
    }

    public static ScheduleSummary SaveScheduleSummary(ScheduleSummary scheduleSummary)
    {
      using (var t = new UpdateSession(true))
      {
        var schedule = new SaveScheduleSummaryCommand(t).SaveScheduleSummary(scheduleSummary);
        t.Commit();
        return schedule;
      }
    }

    public static UpcomingProgram GetNextUpcomingProgram(ScheduleType type)
    {
      // The third argument is true here, as in GetAllUpcomingPrograms, and includeCancelled is
      // fixed to false. Element 0 of the cache's array is returned, so the cache's ordering
      // decides which program counts as next.
      var programs = IoC.Get<IUpcomingCache>().GetAllUpcomingPrograms(type, false, true);
      if (programs.Length > 0)
      {
        return programs[0];
      }
      // An empty array from the cache yields null rather than an exception.
      return null;
    }

    public static UpcomingProgram[] GetAllUpcomingPrograms(ScheduleType type, bool includeCancelled)
    {
      return IoC.Get<IUpcomingCache>().GetAllUpcomingPrograms(type, includeCancelled, true);
    }

    public static UpcomingProgram[] GetAllUpcomingProgramsUntil(ScheduleType type, DateTime untilDateTime, bool includeCancelled)
    {
      // Unlike the call above, this passes the cut-off time and includeCancelled straight through
      // and adds no third flag.
      return IoC.Get<IUpcomingCache>().GetAllUpcomingProgramsUntil(type, untilDateTime, includeCancelled);
    }

    public static UpcomingGuideProgram[] GetUpcomingGuidePrograms(ScheduleType type, bool includeCancelled)
    {
      return IoC.Get<IUpcomingCache>().GetUpcomingGuidePrograms(type, includeCancelled);
    }

    public static UpcomingProgram[] GetUpcomingPrograms(Schedule schedule, bool includeCancelled)
    {
      using (var t = new UpdateSession(false))
      {
        // ToArray runs before the session is disposed, so any deferred enumeration finishes while
        // the session is still open. Unlike the cache-based listings, this computes the programs
        // for one given schedule.
        return new UpcomingProgramScheduler(t).GetUpcomingPrograms(schedule, includeCancelled, true).ToArray();
      }
    }

    public static void CancelUpcomingProgram(Guid scheduleId, Guid? guideProgramId, Guid channelId, DateTime startTime)
    {
      using (var t = new UpdateSession(true))
      {
        // A cancellation is keyed by schedule id, optional guide program id, channel id and start
        // time. UncancelUpcomingProgram below uses the same four values but a different class.
        new ScheduleCanceller(t).CancelSchedule(scheduleId, guideProgramId, channelId, startTime);
        t.Commit();
      }
    }

    public static void UncancelUpcomingProgram(Guid scheduleId, Guid? guideProgramId, Guid channelId, DateTime startTime)
    {
      using (var t = new UpdateSession(true))
      {
        // The four values must match those used when cancelling for the same program to be
        // addressed.
        new ScheduleCancellationRepository(t).UncancelSchedule(scheduleId, guideProgramId, channelId, startTime);
        t.Commit();
      }
    }

    public static void SetUpcomingProgramPriority(Guid upcomingProgramId, DateTime startTime, UpcomingProgramPriority? priority)
    {
      using (var t = new UpdateSession(true))
      {
        // This overload takes only the priority. The pre-record and post-record setters below use
        // the longer overload instead.
        new SetUpcomingProgramCommand(t).Update(upcomingProgramId, startTime, priority);
        t.Commit();
      }
    }

    public static void SetUpcomingProgramPreRecord(Guid upcomingProgramId, DateTime startTime, int? preRecordSeconds)
    {
      using (var t = new UpdateSession(true))
      {
        // Each seconds value is paired with a flag. Here the pre-record value goes with true and
        // the post-record slot gets null with false, and SetUpcomingProgramPostRecord below swaps
        // the two pairs.
        new SetUpcomingProgramCommand(t).Update(upcomingProgramId, startTime, preRecordSeconds, true, null, false);
        t.Commit();
      }
    }

    public static void SetUpcomingProgramPostRecord(Guid upcomingProgramId, DateTime startTime, int? postRecordSeconds)
    {
      using (var t = new UpdateSession(true))
      {
        new SetUpcomingProgramCommand(t).Update(upcomingProgramId, startTime, null, false, postRecordSeconds, true);
        t.Commit();
      }
    }

    /// <summary>
    /// Internal, so only this assembly calls it. The shift runs in a session opened with true and
    /// is committed as a single unit.
    /// </summary>
    internal static void RunStartupTask()
    {
      using (var t = new UpdateSession(true))
      {
        new StartTimeShifter(t).ShiftStartTimesBack();
        t.Commit();
      }
    }

    public static string[] GetTitlesByPartialTitle(ChannelType? channelType, string partialTitle, bool includeProgramsInPast)
    {
      using (var t = new UpdateSession(false))
      {
        // ToArray forces the title results while the session is open, so the caller gets a
        // finished string array.
        return new GuideProgramTitleSearch(t).FindTitles(channelType, partialTitle, includeProgramsInPast).ToArray();
      }
    }
    
    public static List<ChannelProgram> SearchGuideByPartialTitle(ChannelType? channelType, string partialTitle, bool includeProgramsInPast)
    {
      using (var t = new UpdateSession(false))
      {
        // Shares ChannelProgramBuilder with SearchGuideByTitle. The only difference is the third
        // argument, which is true here and false there.
        return new ChannelProgramBuilder(t).GetChannelPrograms(channelType, partialTitle, true, includeProgramsInPast);
      }
    }

    public static List<ChannelProgram> SearchGuideByTitle(ChannelType? channelType, string title, bool includeProgramsInPast)
    {
      using (var t = new UpdateSession(false))
      {
        return new ChannelProgramBuilder(t).GetChannelPrograms(channelType, title, false, includeProgramsInPast);
      }
    }

    public static CurrentAndNextProgram GetCurrentAndNextForChannel(Guid channelId, bool includeLiveState, LiveStream liveStream)
    {
      using (var t = new UpdateSession(false))
      {
        // Single-channel overload of the provider method used by GetCurrentAndNextForChannels.
        // Live state is filled in only when includeLiveState is set, using the given liveStream.
        return new CurrentAndNextProgramProvider(t).GetCurrentAndNext(channelId, includeLiveState, liveStream);
      }
    }

    public static CurrentAndNextProgram[] GetCurrentAndNextForChannels(Guid[] channelIds, bool visibleOnly, bool includeLiveState, LiveStream liveStream)
    {
      using (var t = new UpdateSession(false))
      {
        // The array overload also takes visibleOnly, and ToArray runs before the session closes.
        return new CurrentAndNextProgramProvider(t).GetCurrentAndNext(channelIds, visibleOnly, includeLiveState, liveStream).ToArray();
      }
    }

    public static CurrentAndNextProgram[] GetCurrentAndNextForGroup(Guid channelGroupId, bool visibleOnly, bool includeLiveState, LiveStream liveStream)
    {
      using (var t = new UpdateSession(false))
      {
        // Group lookups use CurrentAndNextProgramLoader rather than the provider used by the two
        // methods above.
        return new CurrentAndNextProgramLoader(t).GetCurrentAndNextPrograms(channelGroupId, visibleOnly, includeLiveState, liveStream).ToArray();
      }
    }

    public static IList<ProcessingCommand> GetAllProcessingCommands()
    {
      using (var t = new UpdateSession(false))
      {
        return new ProcessingCommandLister(t).GetAllProcessingCommands();
      }
    }

    public static void SaveProcessingCommand(ProcessingCommand processingCommand)
    {
      using (var t = new UpdateSession(true))
      {
        new SaveProcessingCommandCommand(t).SaveProcessingCommand(processingCommand);
        t.Commit();
      }
    }

    public static void DeleteProcessingCommand(Guid processingCommandId)
    {
      using (var t = new UpdateSession(true))
      {
        // Only the id is passed to GuidDataRemover.DeleteDataByGuid, and the removal is committed
        // in its own session.
        new GuidDataRemover(t).DeleteDataByGuid(processingCommandId);
        t.Commit();
      }
    }

    internal static ProcessingCommand GetProcessingCommand(Guid id)
    {
      using (var t = new UpdateSession(false))
      {
        // Internal read that uses a session opened with false, so nothing is committed.
        return new ProcessingCommandGetter(t).GetProcessingCommand(id);
      }
    }

    internal static ProcessingCommandQueue GetProcessingCommandQueue()
    {
      using (var t = new UpdateSession(false))
      {
        // Returns whatever the reader yields as the next queue. Because nothing is committed,
        // reading a queue does not change it.
        return new ProcessingCommandQueueReader(t).GetNextProcessingCommandQueue();
      }
    }

    internal static void ClearProcessingQueue(int position)
    {
      using (var t = new UpdateSession(true))
      {
        // The position is handed unchanged to ExecuteIntParameterUpdate, and the update is
        // committed before returning.
        new IntParameterSqlUpdater(t).ExecuteIntParameterUpdate(position);
        t.Commit();
      }
    }

    #region Recording file formats

    public static List<RecordingFileFormat> GetAllRecordingFileFormats()
    {
      using (var t = new UpdateSession(false))
      {
        return new RecordingFileFormatLister(t).GetRecordingFileFormats();
      }
    }

    public static void SaveRecordingFileFormat(RecordingFileFormat recordingFileFormat)
    {
      using (var t = new UpdateSession(true))
      {
        // Unlike SaveChannel, this returns nothing to the caller, so any values the saver assigns
        // are not handed back.
        new RecordingFileFormatSaver(t).SaveRecordingFileFormat(recordingFileFormat);
        t.Commit();
      }
    }

    public static void DeleteRecordingFileFormat(Guid recordingFileFormatId)
    {
      using (var t = new UpdateSession(true))
      {
        // The format id goes to RecordingDataPurger.PurgeRecordingData, and the purge is committed
        // in one session.
        new RecordingDataPurger(t).PurgeRecordingData(recordingFileFormatId);
        t.Commit();
      }
    }

    #endregion
  }
}
