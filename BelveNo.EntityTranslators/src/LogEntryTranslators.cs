using System;
using System.Collections.Generic;
using System.Linq;

namespace BelveNo.EntityTranslators
{
  public static class LogEntryTranslators
  {
    public static List<BelveNo.DataContracts.LogEntry> ToDataContracts(IEnumerable<BelveNo.BusinessEntities.LogEntry> logEntries)
    {
      if (logEntries == null)
      {
        return null;
      }
      return logEntries.Select(e => new BelveNo.DataContracts.LogEntry()
      {
        LogId = e.LogId,
        Module = e.Module,
        LogSeverity = e.LogSeverity,
        LogTime = e.LogTime,
        Message = e.Message
      }).ToList();
    }
  }
}
