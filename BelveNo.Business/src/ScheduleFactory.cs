using BelveNo.Business.Common;
using System;
using System.Net.Sockets;

using BelveNo.BusinessEntities;
using BelveNo.DataContracts;
using BelveNo.ServiceContracts;
using BelveNo.Common;

internal sealed class ScheduleFactory : ServiceBase
{
    public ScheduleFactory(ISessionContext context)
      : base(context)
    {
    }

    public Schedule CreateSchedule(ChannelType channelType, ScheduleType scheduleType)
    {
        Schedule schedule = new Schedule();
        schedule.ChannelType = channelType;
        schedule.ScheduleType = scheduleType;
        schedule.LastModifiedTime = DateTime.Now;

        // Only recording schedules get default processing commands; other schedule types start
        // with none.
        if (scheduleType == ScheduleType.Recording)
        {
            var processingCommands = new ProcessingCommandLister(GetContext()).GetAllProcessingCommands();
            foreach (var command in processingCommands)
            {
                // A command is copied only when it is flagged as a default for this schedule's
                // channel type, TV or radio.
                if ((channelType == ChannelType.Television && command.IsDefaultTelevision)
                    || (channelType == ChannelType.Radio && command.IsDefaultRadio))
                {
                    schedule.ProcessingCommands.Add(new ScheduleProcessingCommand
                                                        {
                                                            ProcessingCommandId = command.ProcessingCommandId,
                                                            Name = command.Name
                                                        });
                }
            }
        }

        string keepUntilString = new StringSettingReader(GetContext()).ReadStringSetting(StringLookup.Get(-2013745896), "DefaultKeepUntilMode", false);
        // When no default keep-until mode is stored, the Schedule's own defaults stay; the value
        // is read only alongside a mode.
        if (!String.IsNullOrEmpty(keepUntilString))
        {
            // Enum.Parse throws if the stored text names no KeepUntilMode member.
            schedule.KeepUntilMode = (KeepUntilMode)Enum.Parse(typeof(KeepUntilMode), keepUntilString);
            schedule.KeepUntilValue = new IntegerSettingReader(GetContext()).ReadIntSetting(StringLookup.Get(-2013745896), "DefaultKeepUntilValue", false);
        }

        return schedule;
    }
}
