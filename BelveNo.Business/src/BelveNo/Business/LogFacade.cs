using System;
using System.Collections.Generic;
using System.Linq;
using BelveNo.DataContracts;
using NHibernate.Criterion;
using LogEntry = BelveNo.BusinessEntities.LogEntry;

namespace BelveNo.Business
{
  public static class LogFacade
  {
    public static void LogMessage(string module, LogSeverity logSeverity, string message)
    {
      using (var t = new UpdateSession(true))
      {
        new LogWriter(t).SaveLogEntry(module, logSeverity, message);
        t.Commit();
      }
    }

    public static List<LogEntry> GetLogEntriesByModule(string module, DateTime lowerDate, DateTime upperDate, int maxEntries, out bool maxEntriesReached)
    {
      return GetLogEntries(Restrictions.Eq("Module", module), lowerDate, upperDate, maxEntries, out maxEntriesReached);
    }

    public static List<LogEntry> GetLogEntriesBySeverity(LogSeverity severity, DateTime lowerDate, DateTime upperDate, int maxEntries, out bool maxEntriesReached)
    {
      return GetLogEntries(Restrictions.Eq("LogSeverity", severity), lowerDate, upperDate, maxEntries, out maxEntriesReached);
    }

    public static List<LogEntry> GetLogEntriesByModuleAndSeverity(string module, LogSeverity severity, DateTime lowerDate, DateTime upperDate, int maxEntries, out bool maxEntriesReached)
    {
      return GetLogEntries(Restrictions.And(Restrictions.Eq("Module", module), Restrictions.Eq("LogSeverity", severity)), lowerDate, upperDate, maxEntries, out maxEntriesReached);
    }

    public static string[] GetAllModules()
    {
      using (var t = new UpdateSession(false))
      {
        return new LogSourceLister(t).GetLogSources();
      }
    }

    public static void SendTestMail()
    {
      using (var t = new UpdateSession(true))
      {
        new MailNotifier(t).QueueLogMail("This is a test mail.", "Mail");
        t.Commit();
      }
    }

    /// <summary>
    /// The newest entries first, from lowerDate up to but not including upperDate; at most
    /// maxEntries, and maxEntriesReached tells whether more were there.
    /// </summary>
    private static List<LogEntry> GetLogEntries(ICriterion criterion, DateTime lowerDate, DateTime upperDate, int maxEntries, out bool maxEntriesReached)
    {
      using (var t = new UpdateSession(false))
      {
        var entries = t.Session.CreateCriteria<LogEntry>()
          .Add(criterion)
          .Add(Restrictions.Ge("LogTime", lowerDate))
          .Add(Restrictions.Lt("LogTime", upperDate))
          .AddOrder(Order.Desc("LogTime"))
          .SetMaxResults(maxEntries + 1)
          .List<LogEntry>().ToList();
        maxEntriesReached = entries.Count > maxEntries;
        if (maxEntriesReached)
        {
          entries.RemoveAt(maxEntries);
        }
        return entries;
      }
    }
  }
}
