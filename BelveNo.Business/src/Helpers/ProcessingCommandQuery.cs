using System;
using System.Collections.Generic;
using System.Linq;
using BelveNo.Business.Common;
using BelveNo.BusinessEntities;
using BelveNo.DataContracts;
using NHibernate;
using NHibernate.Criterion;
using Recording = BelveNo.BusinessEntities.Recording;

internal sealed class ProcessingCommandQuery : ServiceBase
{
  public ProcessingCommandQuery(ISessionContext context)
    : base(context)
  {
  }

  /// <summary>
  /// The processing commands of the schedule that made the recording.
  /// </summary>
  public List<ProcessingCommand> GetForRecording(Guid recordingId)
  {
    var commands = new List<ProcessingCommand>();
    Recording recording = GetSession().Get<Recording>(recordingId);
    Schedule schedule = recording == null ? null : GetSession().Get<Schedule>(recording.ScheduleId);
    if (schedule != null)
    {
      foreach (ScheduleProcessingCommand command in schedule.ProcessingCommands)
      {
        ProcessingCommand processingCommand = GetSession().Get<ProcessingCommand>(command.ProcessingCommandId);
        if (processingCommand != null)
        {
          commands.Add(processingCommand);
        }
      }
    }
    return commands;
  }
}
