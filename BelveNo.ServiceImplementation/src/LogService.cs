using System;
using System.CodeDom.Compiler;
using System.Linq;
using System.ServiceModel;
using BelveNo.DataContracts;
using BelveNo.Business;
using BelveNo.EntityTranslators;
using BelveNo.ServiceContracts;

namespace BelveNo.ServiceImplementation
{
	[GeneratedCode("SoaCodeGen", "1.0.0.0")]
	[ServiceBehavior(Namespace = "http://www.media-server.example", ConcurrencyMode = ConcurrencyMode.Multiple, InstanceContextMode = InstanceContextMode.Single)]
	public class LogService : ServiceBase, ILogService
	{
		#region ILogService Members

		public void LogMessage(string module, LogSeverity logSeverity, string message)
		{
			LogFacade.LogMessage(module, logSeverity, message);
		}

		public LogEntry[] GetLogEntriesByModule(string module, DateTime lowerDate, DateTime upperDate, int maxEntries, out bool maxEntriesReached)
		{
			return LogEntryTranslators.ToDataContracts(LogFacade.GetLogEntriesByModule(module, lowerDate, upperDate, maxEntries, out maxEntriesReached))?.ToArray();
		}

		public LogEntry[] GetLogEntriesBySeverity(LogSeverity severity, DateTime lowerDate, DateTime upperDate, int maxEntries, out bool maxEntriesReached)
		{
			return LogEntryTranslators.ToDataContracts(LogFacade.GetLogEntriesBySeverity(severity, lowerDate, upperDate, maxEntries, out maxEntriesReached))?.ToArray();
		}

		public LogEntry[] GetLogEntriesByModuleAndSeverity(string module, LogSeverity severity, DateTime lowerDate, DateTime upperDate, int maxEntries, out bool maxEntriesReached)
		{
			return LogEntryTranslators.ToDataContracts(LogFacade.GetLogEntriesByModuleAndSeverity(module, severity, lowerDate, upperDate, maxEntries, out maxEntriesReached))?.ToArray();
		}

		public string[] GetAllModules()
		{
			return LogFacade.GetAllModules();
		}

		public void SendTestMail()
		{
			LogFacade.SendTestMail();
		}

		#endregion
	}
}
