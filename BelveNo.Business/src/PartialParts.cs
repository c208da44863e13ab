using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using BelveNo.Business.Common;
using BelveNo.DataContracts;
using NHibernate.Criterion;
using Channel = BelveNo.BusinessEntities.Channel;
using GuideProgram = BelveNo.BusinessEntities.GuideProgram;
using Schedule = BelveNo.BusinessEntities.Schedule;
using UpcomingProgramOverrides = BelveNo.BusinessEntities.UpcomingProgramOverrides;

// The lost parts of the partial classes: their constructors and the members their callers use.

internal sealed partial class CacheInvalidator
{
  public CacheInvalidator(ISessionContext context)
    : base(context)
  {
  }
}

internal sealed partial class ChannelCreator
{
  public ChannelCreator(ISessionContext context)
    : base(context)
  {
  }
}

internal sealed partial class ChannelGroupQuery
{
  public ChannelGroupQuery(ISessionContext context)
    : base(context)
  {
  }
}

internal sealed partial class ChannelGuideAssigner
{
  public ChannelGuideAssigner(ISessionContext context)
    : base(context)
  {
  }
}

internal sealed partial class ChannelQuery
{
  public ChannelQuery(ISessionContext context)
    : base(context)
  {
  }
}

internal sealed partial class GuideChannelCreator
{
  public GuideChannelCreator(ISessionContext context)
    : base(context)
  {
  }
}

internal sealed partial class GuideChannelSaver
{
  public GuideChannelSaver(ISessionContext context)
    : base(context)
  {
  }
}

internal sealed partial class IntegerSettingReader
{
  public IntegerSettingReader(ISessionContext context)
    : base(context)
  {
  }
}

internal sealed partial class LastWatchedPositionReader
{
  public LastWatchedPositionReader(ISessionContext context)
    : base(context)
  {
  }
}

internal sealed partial class LatestOutboxLoader
{
  public LatestOutboxLoader(ISessionContext context)
    : base(context)
  {
  }
}

internal sealed partial class MailNotifier
{
  public MailNotifier(ISessionContext context)
    : base(context)
  {
  }
}

internal sealed partial class RecordingByIdLoader
{
  public RecordingByIdLoader(ISessionContext context)
    : base(context)
  {
  }
}

internal sealed partial class RecordingFileFormatResolver
{
  public RecordingFileFormatResolver(ISessionContext context)
    : base(context)
  {
  }
}

internal sealed partial class RecordingFinder
{
  public RecordingFinder(ISessionContext context)
    : base(context)
  {
  }
}

internal sealed partial class SettingSaver
{
  public SettingSaver(ISessionContext context)
    : base(context)
  {
  }
}

internal sealed partial class SettingUpdater
{
  public SettingUpdater(ISessionContext context)
    : base(context)
  {
  }
}

internal sealed partial class SettingWriter
{
  public SettingWriter(ISessionContext context)
    : base(context)
  {
  }
}

internal sealed partial class StringSettingReader
{
  public StringSettingReader(ISessionContext context)
    : base(context)
  {
  }
}

internal sealed partial class VersionChecker
{
  public VersionChecker(ISessionContext context)
    : base(context)
  {
  }
}
internal sealed partial class EventPublisher
{
  /// <summary>
  /// Delivers the queued events now.
  /// </summary>
  private void Flush()
  {
    DeliverQueuedEvents();
  }
}

internal sealed partial class UpcomingProgramScheduler
{
  /// <summary>
  /// Adds the program of a manual schedule that starts at startTime on the channel.
  /// </summary>
  private void AddManualUpcomingProgram(List<UpcomingProgram> upcomingPrograms, Schedule schedule, int preRecordSeconds, int postRecordSeconds,
                  Channel channel, DateTime startTime, ScheduleTime duration, bool isRecurring)
  {
    var upcomingProgram = new UpcomingProgram()
    {
      UpcomingProgramId = CreateUpcomingProgramId(schedule.ScheduleId, channel.ChannelId, startTime),
      ScheduleId = schedule.ScheduleId,
      Channel = BelveNo.EntityTranslators.ChannelTranslators.ToDataContract(channel),
      Title = schedule.Name,
      StartTime = startTime,
      StopTime = startTime.AddTicks(duration.Ticks),
      StartTimeUtc = startTime.ToUniversalTime(),
      StopTimeUtc = startTime.AddTicks(duration.Ticks).ToUniversalTime(),
      IsPartOfSeries = isRecurring
    };
    ApplyRecordSeconds(upcomingProgram, preRecordSeconds, postRecordSeconds);
    upcomingPrograms.Add(upcomingProgram);
  }

  /// <summary>
  /// The upcoming program of a guide program on a channel; its id is the one
  /// UpcomingGuideProgram.GetUniqueUpcomingProgramId gives for them.
  /// </summary>
  private UpcomingProgram CreateUpcomingProgram(GuideProgram guideProgram, Channel channel, Schedule schedule, bool isRecurring)
  {
    var upcomingGuideProgram = new UpcomingGuideProgram() { GuideProgramId = guideProgram.GuideProgramId, ChannelId = channel.ChannelId };
    var upcomingProgram = new UpcomingProgram()
    {
      UpcomingProgramId = upcomingGuideProgram.GetUniqueUpcomingProgramId(),
      ScheduleId = schedule.ScheduleId,
      GuideProgramId = guideProgram.GuideProgramId,
      Channel = BelveNo.EntityTranslators.ChannelTranslators.ToDataContract(channel),
      Title = guideProgram.Title,
      SubTitle = guideProgram.SubTitle,
      EpisodeNumberDisplay = guideProgram.EpisodeNumberDisplay,
      DescriptionChecksum = String.IsNullOrEmpty(guideProgram.Description) ? null : BelveNo.Common.Utility.StringToMD5(guideProgram.Description),
      StartTime = guideProgram.StartTime,
      StopTime = guideProgram.StopTime,
      StartTimeUtc = guideProgram.StartTimeUtc,
      StopTimeUtc = guideProgram.StopTimeUtc,
      IsPartOfSeries = isRecurring
    };
    ApplyRecordSeconds(upcomingProgram, GetPreRecordSeconds(schedule, channel), GetPostRecordSeconds(schedule, channel));
    return upcomingProgram;
  }

  /// <summary>
  /// Sets the pre- and post-record seconds and the priority, taking the program's overrides first.
  /// </summary>
  private void ApplyRecordSeconds(UpcomingProgram upcomingProgram, int preRecordSeconds, int postRecordSeconds)
  {
    UpcomingProgramOverrides overrides = FindUpcomingProgramOverrides(upcomingProgram.UpcomingProgramId, upcomingProgram.StartTime);
    upcomingProgram.PreRecordSeconds = overrides != null && overrides.PreRecordSeconds.HasValue ? overrides.PreRecordSeconds.Value : preRecordSeconds;
    upcomingProgram.PostRecordSeconds = overrides != null && overrides.PostRecordSeconds.HasValue ? overrides.PostRecordSeconds.Value : postRecordSeconds;
    upcomingProgram.Priority = overrides != null && overrides.Priority.HasValue ? overrides.Priority.Value : UpcomingProgramPriority.Normal;
    upcomingProgram.ActualStartTimeUtc = upcomingProgram.StartTimeUtc.AddSeconds(-upcomingProgram.PreRecordSeconds);
    upcomingProgram.ActualStopTimeUtc = upcomingProgram.StopTimeUtc.AddSeconds(upcomingProgram.PostRecordSeconds);
  }

  private static Guid CreateUpcomingProgramId(Guid scheduleId, Guid channelId, DateTime startTime)
  {
    using (var md5 = System.Security.Cryptography.MD5.Create())
    {
      return new Guid(md5.ComputeHash(Encoding.UTF8.GetBytes(scheduleId.ToString() + channelId.ToString() + startTime.Ticks.ToString(CultureInfo.InvariantCulture))));
    }
  }

  // The HQL conditions below are each followed by " OR ", which the callers trim after the last one.
  private sealed partial class FunctionCallBuilder
  {
    public void AppendCategoryEquals(object argument)
    {
      Owner.Where.Append("lower(").Append(FieldName).Append(") = lower(:").Append(Owner.AddParameter((string)argument)).Append(") OR ");
    }
  }

  private sealed partial class ArgumentCollector
  {
    public void AppendCategoryNotEqual(object argument)
    {
      Owner.Where.Append(" AND (").Append(FieldName).Append(" IS NULL OR lower(").Append(FieldName).Append(") <> lower(:")
        .Append(Owner.AddParameter((string)argument)).Append("))");
    }
  }

  private sealed partial class ChannelIdFilter
  {
    public void AddChannelId(object argument)
    {
      IdFilter.Add(Restrictions.Eq("ChannelId", (Guid)argument));
    }
  }

  private sealed partial class ArgumentFormatter
  {
    public void AppendEquals(object argument)
    {
      Owner.Where.Append(FieldName).Append(" = :").Append(Owner.AddParameter((string)argument)).Append(" OR ");
    }
  }

  private sealed partial class ProgramListHolder
  {
    public void RemoveProgram(UpcomingProgram upcomingProgram)
    {
      Programs.Remove(upcomingProgram);
    }
  }

  private sealed partial class OptionalArgumentFormatter
  {
    public void AppendStartsWith(object argument)
    {
      Owner.Where.Append(FieldName).Append(" LIKE :").Append(Owner.AddParameter((string)argument + "%")).Append(" OR ");
    }
  }

  private sealed partial class NamedArgumentFormatter
  {
    public void AppendContains(object argument)
    {
      Owner.Where.Append(FieldName).Append(" LIKE :").Append(Owner.AddParameter("%" + (string)argument + "%")).Append(" OR ");
    }
  }
}
