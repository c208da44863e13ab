using System;
using System.ServiceModel;
using BelveNo.DataContracts;

namespace BelveNo.ServiceContracts
{
    [ServiceContract(Namespace = "http://www.belveno.com")]
    public interface ILogService
    {
        [OperationContract]
        void LogMessage(string module, LogSeverity logSeverity, string message);

        [OperationContract]
        LogEntry[] GetLogEntriesByModule(string module, DateTime lowerDate, DateTime upperDate, int maxEntries, out bool maxEntriesReached);

        [OperationContract]
        LogEntry[] GetLogEntriesBySeverity(LogSeverity severity, DateTime lowerDate, DateTime upperDate, int maxEntries, out bool maxEntriesReached);

        [OperationContract]
        LogEntry[] GetLogEntriesByModuleAndSeverity(string module, LogSeverity severity, DateTime lowerDate, DateTime upperDate, int maxEntries, out bool maxEntriesReached);

        [OperationContract]
        string[] GetAllModules();

        [OperationContract]
        void SendTestMail();
    }
}
