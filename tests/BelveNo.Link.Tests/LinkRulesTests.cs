using System;
using System.Reflection;
using BelveNo.Recorder.Business;
using BelveNo.Recorder.Business.Common;
using BelveNo.Recorder.Business.Components;
using BelveNo.Recorder.Constants;
using BelveNo.Recorder.Entities;
using BE = BelveNo.Recorder.BusinessEntities;
using Xunit;

namespace BelveNo.Link.Tests
{
    /// <summary>
    /// The EPG import rules the DVB-EPG thread rests on and the transponder rule of card allocation,
    /// run in-process on the recorder's own database.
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

        private static Guid AddDvbSService(int orbitalPosition, int sid)
        {
            var service = new BE.Service { ServiceId = Guid.NewGuid(), DisplayName = "Rules " + sid, Visible = true, LastScanUpdateTime = DateTime.Today, ServiceType = ServiceType.Television, TuningFlags = TuningFlags.DvbS };
            service.DvbSTuning = new BE.DvbSTuning { DvbSTuningId = service.ServiceId, ServiceId = service.ServiceId, Name = service.DisplayName, ProviderName = "Rules", Frequency = 11494000, SymbolRate = 22000, OrbitalPosition = orbitalPosition, SID = sid, IsFreeToAir = true };
            using (var db = new BE.RecorderTunerEntities(true))
            {
                db.Services.InsertOnSubmit(service);
                db.SubmitChanges();
                db.CommitTransaction();
            }
            return service.ServiceId;
        }

        [Fact]
        public void CardIsSharedOnlyWithServicesOnTheSameTransponder()
        {
            MethodInfo isSameTransponder = typeof(ServicesFacade).Assembly.GetType("BelveNo.Recorder.Business.RecorderTuner.ArgusRecorderService")
                .GetMethod("IsSameTransponder", BindingFlags.Static | BindingFlags.NonPublic, null, new[] { typeof(CardType), typeof(ITuning), typeof(Guid) }, null);
            ITuning tuned = ServicesFacade.GetServiceById(AddDvbSService(192, 101)).GetTuning(CardType.DvbS);

            Assert.True((bool)isSameTransponder.Invoke(null, new object[] { CardType.DvbS, tuned, AddDvbSService(192, 102) }));
            // Same frequency from another satellite is another transponder.
            Assert.False((bool)isSameTransponder.Invoke(null, new object[] { CardType.DvbS, tuned, AddDvbSService(130, 103) }));
        }
    }
}
