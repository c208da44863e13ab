using System;
using System.Collections.Generic;
using System.Linq;
using BelveNo.Recorder.Constants;
using BelveNo.Recorder.Entities;
using BelveNo.Recorder.ServiceAgents;
using SqlServer;
using Xunit;
using BE = BelveNo.Recorder.BusinessEntities;

namespace BelveNo.Recorder.Tests
{
    /// <summary>
    /// The rules the jobs rest on: the SQL Server stand-in's rewrites, configuration defaults and
    /// the paging of the card mapping filter.
    /// </summary>
    [Collection("Recorder")]
    public class RecorderRulesTests
    {
        private readonly RecorderProcess _recorder;

        public RecorderRulesTests(RecorderProcess recorder)
        {
            _recorder = recorder;
        }

        [Fact]
        public void TopAndConvertAreRewrittenForSqlite()
        {
            Assert.Equal("SELECT [t0].[a] FROM (SELECT [b] FROM [T] WHERE [c] = 'x)' LIMIT 2) AS [t0] WHERE CAST([t0].[d] AS NVarChar) = @p0 LIMIT 1",
                SqlServerCommand.Rewrite("SELECT TOP (1) [t0].[a] FROM (SELECT TOP (2) [b] FROM [T] WHERE [c] = 'x)') AS [t0] WHERE CONVERT(NVarChar(MAX), [t0].[d]) = @p0"));

            using (var db = new BE.RecorderTunerEntities())
            {
                var keys = db.Configurations.OrderBy(c => c.ConfigKey).Select(c => c.ConfigKey).ToList();
                Assert.Equal(keys[0], db.Configurations.OrderBy(c => c.ConfigKey).First().ConfigKey);
                Assert.Equal(keys.Skip(2).Take(3), db.Configurations.OrderBy(c => c.ConfigKey).Skip(2).Take(3).Select(c => c.ConfigKey));
                Assert.Contains("5", db.Configurations.Where(c => c.ConfigKey == "DelayAfterResumeSeconds").Select(c => c.Value.Substring(0, 1)));
            }
        }

        [Fact]
        public void ConfigurationHasStartDefaultsAndMissingKeysReadEmpty()
        {
            using (RecorderAdminServiceAgent agent = _recorder.Agent())
            {
                Assert.Equal(5, agent.GetConfigurationIntValue("DelayAfterResumeSeconds"));
                Assert.Equal("28605", agent.GetConfigurationStringValue("DefaultTSTextEncoding"));
                Assert.EndsWith("BELVENO", agent.GetConfigurationStringValue("RecordingFolder"));
                Assert.Equal(0, agent.GetConfigurationIntValue("NoSuchKey"));
                Assert.False(agent.GetConfigurationBooleanValue("NoSuchKey"));
                Assert.Equal(String.Empty, agent.GetConfigurationStringValue("NoSuchKey"));
            }
        }

        [Fact]
        public void MappingFilterReturnsTheRequestedPageOrNothingWhenTooManyMatch()
        {
            using (RecorderAdminServiceAgent agent = _recorder.Agent())
            {
                Guid cardId = ScannedServices.AddCard(agent, CardType.DvbS, "/dev/none/Paging");
                ScannedServices.Add(cardId, "Page A", "Paging Provider", 11494000);
                ScannedServices.Add(cardId, "Page B", "Paging Provider", 11494000);
                var filter = new CardMappingFilter { CardId = cardId, Mapped = true, ProviderName = "Paging Provider", ServiceDisplayName = "Page", MaxResults = 5 };
                int count;

                Assert.Equal(new[] { "Page A", "Page B" }, agent.GetServicesByCardMappingFilter(filter, out count).Select(s => s.DisplayName));
                filter.CurrentPageIndex = 1;
                Assert.Empty(agent.GetServicesByCardMappingFilter(filter, out count));
                Assert.Equal(2, count);
                filter.CurrentPageIndex = 0;
                filter.MaxResults = 1;
                Assert.Empty(agent.GetServicesByCardMappingFilter(filter, out count));
                Assert.Equal(2, count);
            }
        }
    }
}
