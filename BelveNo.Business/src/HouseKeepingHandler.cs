/*
 * Housekeeping services, each built on a session context: clearing two caches, deleting aged rows,
 * listing log modules, and turning a log entry into a queued alert mail. The mail body is rendered
 * from embedded text and HTML templates. The raw SQL statements run through the shared session,
 * and the session is flushed right after each one.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Reflection;
using System.Web;

using NHibernate;
using NHibernate.Criterion;

using BelveNo.Business.Cache;
using BelveNo.Business.Common;
using BelveNo.BusinessEntities;
using BelveNo.Business.WorkerThreads;

using LogEntry = BelveNo.BusinessEntities.LogEntry;

internal sealed class CacheClearer: ServiceBase
{
  public CacheClearer(ISessionContext context)
    : base(context)
  {
  }

  public void ClearCaches()
  {
    // Both caches are resolved through IoC.Get on every call; the session context plays no part
    // here.
    IoC.Get<IWordFragmentsCache>().Clear();
    IoC.Get<ICreditsCache>().Clear();
  }
}

internal sealed class OldEntryPurger: ServiceBase
{
  public OldEntryPurger(ISessionContext context)
    : base(context)
  {
  }

  public void PurgeOldEntries()
  {
    // The cutoff is today's local midnight two calendar months back. AddMonths clamps the day, so
    // a run on the 31st lands on the last day of a shorter month.
    DateTime tooOld = DateTime.Today.AddMonths( -2 );
    ISQLQuery query = GetSession().CreateSQLQuery( "DELETE FROM ActiveRecordings WHERE RecordingStartTime < :DeleteDate" );
    query.SetDateTime( "DeleteDate", tooOld ).ExecuteUpdate();

    GetSession().Flush();
  }
}

internal sealed class LogMailer: ServiceBase
{
  public LogMailer(ISessionContext context)
    : base(context)
  {
  }

  public void SendLogMail( LogEntry logEntry )
  {
    // Mail is queued only when both the recipient and sender settings are non-empty. If either is
    // empty, nothing is saved and the mailer thread is not signalled.
    string mailTo = new StringSettingReader(GetContext()).ReadStringSetting( BelveNoConstants.SettingsGroupName, BelveNoConstants.LogAlarmRecipient, true );
    string mailFrom = new StringSettingReader(GetContext()).ReadStringSetting( BelveNoConstants.SettingsGroupName, BelveNoConstants.LogAlarmSender, true );
    if (string.IsNullOrEmpty( mailTo ) == false && string.IsNullOrEmpty( mailFrom ) == false)
    {
      MailOutbox mailItem = new MailOutbox();
      mailItem.MailType = MailType.WarningOrError;
      mailItem.ToAddresses = mailTo;
      mailItem.Subject = "BelveNo reports a warning or error";
      // The plain and HTML bodies come from two embedded templates, and only the HTML one gets its
      // values encoded.
      mailItem.Body = BuildMailBody( logEntry, "BelveNo.Business.Control.Templates.EntityTranslators.Templates.WarningErrorMailBody.txt", false );
      mailItem.HtmlBody = BuildMailBody( logEntry, "BelveNo.Business.Control.Templates.EntityTranslators.Templates.WarningErrorMailBody.htm", true );
      mailItem.MailCreatedTime = DateTime.Now;

      // Save it to db and let the Mailer thread know that there is work to do
      GetSession().Save( mailItem );
      MailerThread.OutboxHasChanged();
    }
  }

  /// <summary>
  /// Loads the named manifest resource from this assembly as UTF-8 text and fills its placeholders;
  /// StringBuilder.Replace swaps every occurrence of each one. The machine value is the local DNS
  /// host name, not a field of the log entry.
  /// </summary>
  internal static string BuildMailBody( LogEntry log, string resourceName, bool htmlEncode )
  {
    StringBuilder sb = new StringBuilder();
    using (StreamReader reader = new StreamReader(Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName), Encoding.UTF8))
    {
      sb.Append( reader.ReadToEnd() );
    }
    string message = log.Message;
    string module = log.Module;
    string machine = System.Net.Dns.GetHostName();
    string loggedAt = log.LogTime.ToString();
    // Encoding is applied only to the inserted values, never to the template, so the markup of the
    // .htm template survives intact.
    if (htmlEncode)
    {
      message = HttpUtility.HtmlEncode( message );
      module = HttpUtility.HtmlEncode( module );
      machine = HttpUtility.HtmlEncode( machine );
      loggedAt = HttpUtility.HtmlEncode( loggedAt );
    }
    sb.Replace( "%%Module%%", module );
    sb.Replace( "%%Machine%%", machine );
    sb.Replace( "%%LogTime%%", loggedAt );
    // Message goes in last, so placeholder-like text inside a message stays as written instead of
    // being substituted.
    sb.Replace( "%%Message%%", message );
    return sb.ToString();
  }
}

internal sealed class RecordingStatusUpdater: ServiceBase
{
  public RecordingStatusUpdater(ISessionContext context)
    : base(context)
  {
  }

  /// <summary>
  /// Runs the query text kept in BelveNoConstants with the day count bound to DaysToKeepLogEntries,
  /// then flushes.
  /// </summary>
  public void UpdateStatusById( int daysToKeepLogEntries )
  {
    ISQLQuery query = GetSession().CreateSQLQuery( BelveNoConstants.SchedulingQueryRunnerRemoveOldLogEntries );
    query.SetInt32( "DaysToKeepLogEntries", daysToKeepLogEntries ).ExecuteUpdate();
    GetSession().Flush();
  }
}

internal sealed class LogSourceLister: ServiceBase
{
  public LogSourceLister(ISessionContext context)
    : base(context)
  {
  }

  /// <summary>
  /// Returns each distinct Module value once, sorted ascending; entries with an empty module are
  /// filtered out in the query itself.
  /// </summary>
  public string[] GetLogSources()
  {
    List<string> results = GetSession().CreateCriteria(typeof(LogEntry))
      .Add(Restrictions.Not(Restrictions.Eq("Module", string.Empty)))
      .SetProjection(Projections.Distinct(Projections.Property("Module")))
      .AddOrder(Order.Asc("Module")).List<string>() as List<string>;
    return results.ToArray();
  }
}
