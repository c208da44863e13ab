using System.Threading;

namespace BelveNo.Business.WorkerThreads
{
  /// <summary>
  /// Told when mail was added to the outbox; the sender waits on OutboxChangedEvent.
  /// </summary>
  public static class MailerThread
  {
    public static readonly AutoResetEvent OutboxChangedEvent = new AutoResetEvent(false);

    public static void OutboxHasChanged()
    {
      OutboxChangedEvent.Set();
    }
  }
}
