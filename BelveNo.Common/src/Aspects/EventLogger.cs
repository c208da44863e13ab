using System;
using System.Diagnostics;
using BelveNo.Common.Logging;

namespace BelveNo.Aspects
{
    /// <summary>
    /// Entries for the system's event log. Managed replacement: Mono has no Windows event log, so the
    /// entries go to the Logger.
    /// </summary>
    public static class EventLogger
    {
        public static void WriteEntry(Exception ex)
        {
            WriteEntry(ex.ToString(), EventLogEntryType.Error);
        }

        public static void WriteEntry(string message, EventLogEntryType type)
        {
            Logger.Write(type == EventLogEntryType.Error ? TraceEventType.Error
                : type == EventLogEntryType.Warning ? TraceEventType.Warning : TraceEventType.Information, message);
        }
    }
}
