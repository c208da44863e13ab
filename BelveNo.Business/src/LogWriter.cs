using System;
using BelveNo.BusinessEntities;
using BelveNo.DataContracts;
using BelveNo.Business.Common;
using LogEntry = BelveNo.BusinessEntities.LogEntry;

internal sealed class LogWriter : ServiceBase
{
  public LogWriter(ISessionContext context)
    : base(context)
  {
  }

  /// <summary>
  /// Creates an entry in the logging table.
  /// </summary>
  /// <param name="module">The log module (e.g. Console, Service, Scheduler, ...)</param>
  /// <param name="severity">The severity of the log entry (e.g. Error, Fatal, Information, ...)</param>
  /// <param name="message">
  /// The log message. Note that if the message is longer than 4000 characters,
  /// it will be truncated.
  /// </param>
  /// <remarks>
  /// This method will commit the change to the database immediately.
  /// </remarks>
  public int SaveLogEntry(string module, LogSeverity severity, string message)
  {
    // Keeps the first 4000 characters; null passes through.
    message = message != null ? message.Substring(0, Math.Min(4000, message.Length)) : message;

    var entry = new LogEntry()
    {
      Module = module,
      LogSeverity = severity,
      LogTime = DateTime.Now,
      Message = message
    };

    this.GetSession().Save(entry);
    // Saved and flushed before mailing, so the entry has its id.
    this.GetSession().Flush();

    // Only Error and Fatal entries are mailed.
    if (entry.LogSeverity == LogSeverity.Error || entry.LogSeverity == LogSeverity.Fatal)
      new LogMailer(this.GetContext()).SendLogMail(entry);

    return entry.LogId;
  }
}
