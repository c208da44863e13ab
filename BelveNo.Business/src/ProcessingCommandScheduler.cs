/*
 * Works out when a processing command should run for a recording and stores that time in the
 * queue. It creates a queue entry for the recording and command pair, or updates one that already
 * exists.
 */
using BelveNo.Business.Common;
using System;
using System.Collections.Generic;
using BelveNo.BusinessEntities;

internal sealed class ProcessingCommandScheduler : ServiceBase
{
  public ProcessingCommandScheduler(ISessionContext context)
    : base(context)
  {
  }

  public void ScheduleCommand(Recording recording, ProcessingCommand cmd)
  {
    DateTime runAtTime = DateTime.Now;
    if (cmd.RunMode == BelveNo.DataContracts.ProcessingRunMode.AtGivenTime)
    {
      // AtGivenTime runs at the next occurrence of the configured clock time. Example: hours 2 and
      // minutes 30 at 14:00 give today 02:30, which is past, so the run moves to tomorrow 02:30.
      // Any other mode runs now.
      runAtTime = DateTime.Today;
      if (cmd.RunAtHours != null) runAtTime = runAtTime.AddHours((int)cmd.RunAtHours);
      if (cmd.RunAtMinutes != null) runAtTime = runAtTime.AddMinutes((int)cmd.RunAtMinutes);
      if (runAtTime < DateTime.Now) runAtTime = runAtTime.AddDays(1);
    }

    this.UpsertQueueItem(recording.RecordingId, cmd.ProcessingCommandId, runAtTime);
  }

  internal void UpsertQueueItem(Guid recordingId, Guid processingCommandId, DateTime runAtTime)
  {
    IList<ProcessingCommandQueue> commands =
      GetSession().CreateCriteria<ProcessingCommandQueue>()
        .Add(NHibernate.Criterion.Restrictions.Eq("Recording.RecordingId", recordingId))
        .Add(NHibernate.Criterion.Restrictions.Eq("ProcessingCommand.ProcessingCommandId", processingCommandId))
        .List<ProcessingCommandQueue>();
    if (commands.Count == 0)
    {
      ProcessingCommandQueue queueItem = new ProcessingCommandQueue();
      queueItem.RunAtTime = runAtTime;
      queueItem.ProcessingCommandId = processingCommandId;
      queueItem.RecordingId = recordingId;
      GetSession().Save(queueItem);
    }
    else
    {
      // When rows exist, only the first one is rescheduled, and the new time replaces the old one.
      commands[0].RunAtTime = runAtTime;
      GetSession().Update(commands[0]);
    }
  }
}
