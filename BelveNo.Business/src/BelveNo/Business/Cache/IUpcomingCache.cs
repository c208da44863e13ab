using System;
using BelveNo.Business.Common;
using BelveNo.DataContracts;

namespace BelveNo.Business.Cache
{
  public interface IUpcomingCache
  {
    object SyncLock { get; }
    void Invalidate();
    void Invalidate(bool notifyRecordingSchedulerThread);
    void Invalidate(Guid scheduleId, bool notifyRecordingSchedulerThread);
    UpcomingProgram[] GetUpcomingPrograms(Guid scheduleId, string md5, Func<UpcomingProgram[]> getPrograms);
    UpcomingProgram[] GetAllUpcomingPrograms(ScheduleType type, bool includeCancelled, bool cancelAlreadyQueuedRecordings);
    UpcomingProgram[] GetAllUpcomingProgramsUntil(ScheduleType type, DateTime untilDateTime, bool includeCancelled);
    UpcomingProgram[] GetAllUpcomingPrograms(ISessionContext context, ScheduleType type, bool includeCancelled, bool cancelAlreadyQueuedRecordings);
    UpcomingGuideProgram[] GetUpcomingGuidePrograms(ScheduleType type, bool includeCancelled);
    UpcomingRecording[] GetAllUpcomingRecordings(UpcomingRecordingsFilter filter, bool includeActive);
    UpcomingRecording GetNextUpcomingRecording(bool includeActive);
    UpcomingRecording[] GetUpcomingRecordings(Guid scheduleId, bool includeCancelled);
  }
}
