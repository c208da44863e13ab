using System;
using System.ServiceModel;
using BelveNo.DataContracts;
using BelveNo.ServiceContracts;
using Xunit;

namespace BelveNo.Core.Tests
{
    [Collection("core host")]
    public class LogServiceTests : IDisposable
    {
        private readonly ILogService _log;
        private readonly CoreHostFixture _host;

        public LogServiceTests(CoreHostFixture host)
        {
            _host = host;
            _log = host.Client<ILogService>("LogService");
        }

        public void Dispose()
        {
            ((ICommunicationObject)_log).Abort();
        }

        [Fact]
        public void MessagesAreListedByModuleAndSeverity()
        {
            _log.LogMessage("Importer", LogSeverity.Information, "started");
            _log.LogMessage("Importer", LogSeverity.Error, "no file");
            _log.LogMessage("Scheduler", LogSeverity.Error, "no card");
            bool reached;

            LogEntry[] importer = _log.GetLogEntriesByModule("Importer", DateTime.Today, DateTime.Now.AddMinutes(1), 10, out reached);
            Assert.Equal(new[] { "no file", "started" }, Array.ConvertAll(importer, e => e.Message));
            Assert.False(reached);

            LogEntry[] errors = _log.GetLogEntriesByModuleAndSeverity("Scheduler", LogSeverity.Error, DateTime.Today, DateTime.Now.AddMinutes(1), 10, out reached);
            Assert.Equal("no card", Assert.Single(errors).Message);
            Assert.Contains("Importer", _log.GetAllModules());
        }

        [Fact]
        public void ErrorsAreMailedOnceRecipientAndSenderAreSet()
        {
            _log.LogMessage("Mailer", LogSeverity.Error, "disk full before");
            foreach (string key in new[] { "LogAlarmRecipient", "LogAlarmSender" })
            {
                _host.Sql("INSERT INTO configurations (module, configkey, value, lastmodifiedtime) VALUES ('BelveNo', '" + key + "', 'admin@example.org', now())");
            }
            _log.LogMessage("Mailer", LogSeverity.Information, "disk almost full");
            _log.LogMessage("Mailer", LogSeverity.Error, "disk full");

            Assert.Equal(1L, _host.Sql("SELECT count(*) FROM mailoutbox WHERE body LIKE '%disk%'"));
            Assert.Contains("Module:    Mailer", (string)_host.Sql("SELECT body FROM mailoutbox WHERE body LIKE '%disk full%'"));
        }

        [Fact]
        public void MaxEntriesCutsTheListAndSaysSo()
        {
            for (int i = 0; i < 3; i++)
            {
                _log.LogMessage("Counter", LogSeverity.Fatal, "message " + i);
            }
            bool reached;

            LogEntry[] entries = _log.GetLogEntriesBySeverity(LogSeverity.Fatal, DateTime.Today, DateTime.Now.AddMinutes(1), 2, out reached);

            Assert.Equal(2, entries.Length);
            Assert.True(reached);
        }
    }
}
