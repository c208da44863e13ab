/*
 * Records a cancellation for one occurrence of an existing schedule, identified by channel, start
 * time and optional guide program, then invalidates that schedule's cache entry.
 */
using BelveNo.Business.Common;
using System;
using BelveNo.BusinessEntities;

internal sealed class ScheduleCanceller : ServiceBase
{
    public ScheduleCanceller(ISessionContext context)
      : base(context)
    {
    }

    public void CancelSchedule(Guid scheduleId, Guid? guideProgramId, Guid channelId, DateTime startTime)
    {
        Schedule schedule = new ScheduleRepository(this.GetContext()).GetById(scheduleId);
        // An unknown schedule id is ignored silently: no cancellation is saved and the cache is
        // left alone.
        if (schedule == null)
        {
            return;
        }
        ScheduleCancellation scheduleCancellation = new ScheduleCancellation();
        scheduleCancellation.ScheduleId = scheduleId;
        scheduleCancellation.GuideProgramId = guideProgramId;
        scheduleCancellation.ChannelId = channelId;
        scheduleCancellation.StartTime = startTime;
        this.GetSession().Save(scheduleCancellation);
        this.GetSession().Flush();
        this.GetCacheProvider().Invalidate(scheduleId, true);
    }
}
