using System;
using System.Diagnostics;
using System.Globalization;

namespace BelveNo.Common.Logging
{
    /// <summary>
    /// Writes timestamped log lines through the "BelveNo" trace source; by default they go to the console.
    /// </summary>
    public static class Logger
    {
        private static readonly TraceSource _source = CreateSource();

        private static TraceSource CreateSource()
        {
            var source = new TraceSource("BelveNo", SourceLevels.Information);
            source.Listeners.Remove("Default");
            source.Listeners.Add(new ConsoleTraceListener());
            return source;
        }

        public static SourceLevels Level
        {
            get { return _source.Switch.Level; }
            set { _source.Switch.Level = value; }
        }

        /// <summary>
        /// NHibernate writes to no log until a logger factory is given to it, and none is: its
        /// messages stay out of this log, whatever the level.
        /// </summary>
        public static void ConfigureNHibernateLoggers()
        {
        }

        public static void Write(string format, params object[] args)
        {
            Write(TraceEventType.Information, format, args);
        }

        public static void Write(TraceEventType severity, string format, params object[] args)
        {
            if (_source.Switch.ShouldTrace(severity))
            {
                string message = args == null || args.Length == 0 ? format : String.Format(CultureInfo.InvariantCulture, format, args);
                lock (_source)
                {
                    foreach (TraceListener listener in _source.Listeners)
                    {
                        listener.WriteLine(String.Format("{0:yyyy-MM-dd HH:mm:ss.fff} [{1}] {2}", DateTime.Now, severity, message));
                        listener.Flush();
                    }
                }
            }
        }

        public static void Info(string format, params object[] args)
        {
            Write(TraceEventType.Information, format, args);
        }

        public static void Warn(string format, params object[] args)
        {
            Write(TraceEventType.Warning, format, args);
        }

        public static void Error(string format, params object[] args)
        {
            Write(TraceEventType.Error, format, args);
        }

        public static void Verbose(string format, params object[] args)
        {
            Write(TraceEventType.Verbose, format, args);
        }
    }
}
