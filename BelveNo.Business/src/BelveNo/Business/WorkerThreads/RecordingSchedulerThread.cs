using System.Threading;

namespace BelveNo.Business.WorkerThreads
{
  /// <summary>
  /// Told when the schedule changed; the scheduler waits on ScheduleChangedEvent.
  /// </summary>
  public static class RecordingSchedulerThread
  {
    public static readonly AutoResetEvent ScheduleChangedEvent = new AutoResetEvent(false);

    public static void ScheduleHasChanged()
    {
      ScheduleChangedEvent.Set();
    }
  }
}
