using System;
using System.Collections.Generic;
using System.Linq;
using BelveNo.Business.Common;
using BelveNo.BusinessEntities;
using BelveNo.DataContracts;
using NHibernate;
using NHibernate.Criterion;

internal sealed class AddScheduleCommand : ServiceBase
{
  public AddScheduleCommand(ISessionContext context)
    : base(context)
  {
  }

  public Schedule AddSchedule(ChannelType channelType, string name, ScheduleType type, SchedulePriority priority, ScheduleRules rules, int? preRecordSeconds, int? postRecordSeconds)
  {
    Schedule schedule = new ScheduleFactory(GetContext()).CreateSchedule(channelType, type);
    schedule.Name = name;
    schedule.SchedulePriority = priority;
    schedule.Rules = rules;
    schedule.PreRecordSeconds = preRecordSeconds;
    schedule.PostRecordSeconds = postRecordSeconds;
    schedule.IsActive = true;
    return new SaveScheduleCommand(GetContext()).SaveSchedule(schedule);
  }
}
