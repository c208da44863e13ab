using System;
using System.Reflection;
using BelveNo.Recorder.Business;
using BelveNo.Recorder.Business.Common;
using BelveNo.Recorder.Business.Components;
using Xunit;

namespace BelveNo.Link.Tests
{
    /// <summary>
    /// The EPG import rules the DVB-EPG thread rests on, run in-process on the recorder's own
    /// database: a programme's checksum decides whether it is imported again.
    /// </summary>
    public class LinkRulesTests
    {
        private readonly IEpgChecksumCache _cache;

        public LinkRulesTests()
        {
            IoC.Container = new Funq.Container();
            BusinessComponents.Register(IoC.Container, AppDomain.CurrentDomain.BaseDirectory);
            _cache = IoC.Get<IEpgChecksumCache>();
        }

        private static object Call(string name, params object[] args)
        {
            return typeof(ServicesFacade).GetMethod(name, BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, args);
        }

        private static bool ImportRequired(string md5, DateTime epgTime)
        {
            return (bool)Call("CheckEpgImportRequired", md5, epgTime);
        }

        [Fact]
        public void UnchangedProgrammeIsSkippedByItsChecksumUntilTheChecksumIsDeleted()
        {
            string md5 = Guid.NewGuid().ToString("N");
            DateTime stop = DateTime.Today.AddDays(1);

            Assert.True(ImportRequired(md5, stop));
            Assert.False(ImportRequired(md5, stop));
            // Without the cache the stored checksum still stops a second import.
            _cache.Clear();
            Assert.False(ImportRequired(md5, stop));

            // A failed import deletes its checksum, so the same programme is imported next time.
            Call("DeleteEpgChecksum", md5);
            Assert.True(ImportRequired(md5, stop));
        }

        [Fact]
        public void ChecksumsOfProgrammesEndedBeforeTodayAreDropped()
        {
            string old = Guid.NewGuid().ToString("N"), current = Guid.NewGuid().ToString("N");
            Assert.True(ImportRequired(old, DateTime.Today.AddMinutes(-1)));
            Assert.True(ImportRequired(current, DateTime.Today));

            Call("DeleteOldEpgChecksums");
            _cache.Clear();

            Assert.True(ImportRequired(old, DateTime.Today.AddMinutes(-1)));
            Assert.False(ImportRequired(current, DateTime.Today));
        }
    }
}
