using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using BelveNo.DataContracts;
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

        private static Guid AddDvbSService(int orbitalPosition, int sid, params BE.Card[] cards)
        {
            var service = new BE.Service { ServiceId = Guid.NewGuid(), DisplayName = "Rules " + sid, Visible = true, LastScanUpdateTime = DateTime.Today, ServiceType = ServiceType.Television, TuningFlags = TuningFlags.DvbS };
            service.DvbSTuning = new BE.DvbSTuning { DvbSTuningId = service.ServiceId, ServiceId = service.ServiceId, Name = service.DisplayName, ProviderName = "Rules", Frequency = 11494000, SymbolRate = 22000, OrbitalPosition = orbitalPosition, SID = sid, IsFreeToAir = true };
            using (var db = new BE.RecorderTunerEntities(true))
            {
                db.Services.InsertOnSubmit(service);
                db.CardServices.InsertAllOnSubmit(cards.Select(c => new BE.CardService { CardId = c.CardId, ServiceId = service.ServiceId }));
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
    
        /// <summary>
        /// Gives the allocation the cards of the test in place of the card hosts' controller.
        /// </summary>
        private sealed class CardsOnly : RealProxy
        {
            private readonly IList<BE.Card> _cards;

            public CardsOnly(IList<BE.Card> cards) : base(typeof(ICardController))
            {
                _cards = cards;
            }

            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                return call.MethodName == "get_Cards" ? new ReturnMessage(_cards, null, 0, null, call) : new ReturnMessage(new NotSupportedException(call.MethodName), call);
            }
        }

        /// <summary>
        /// Three cards numbered 91 to 93 on one dish, and channels linked to services on them: A and B
        /// on one transponder, C on another.
        /// </summary>
        private static Func<Channel, bool, CardChannelAllocation[], string> Allocator(int camLimit, Guid? hybridKey, out Channel a, out Channel b, out Channel c)
        {
            var cards = Enumerable.Range(91, 3).Select(n => new BE.Card { CardId = Guid.NewGuid(), CardNumber = n, CardType = CardType.DvbS, Name = "Rules " + n, DevicePath = "rules-" + Guid.NewGuid(),
                IsEnabled = true, CamLimit = n == 92 ? camLimit : 0, HybridUniqueKey = n < 93 ? hybridKey : null }).ToList();
            using (var db = new BE.RecorderTunerEntities(true))
            {
                db.Cards.InsertAllOnSubmit(cards);
                db.SubmitChanges();
                db.CommitTransaction();
            }
            Func<int, Channel> channel = orbitalPosition =>
            {
                Guid serviceId = AddDvbSService(orbitalPosition, 200, cards.ToArray());
                var link = new BE.ServiceChannelLink { ServiceId = serviceId, LinkedChannelId = Guid.NewGuid(), LinkedChannelName = "Rules" };
                using (var db = new BE.RecorderTunerEntities(true))
                {
                    db.ServiceChannelLinks.InsertOnSubmit(link);
                    db.SubmitChanges();
                    db.CommitTransaction();
                }
                return new Channel { ChannelId = link.LinkedChannelId, ChannelType = ChannelType.Television, DisplayName = "Rules" };
            };
            a = channel(192);
            b = channel(192);
            c = channel(130);
            IoC.Container.Register<ICardController>(x => (ICardController)new CardsOnly(cards).GetTransparentProxy());
            var service = Activator.CreateInstance(typeof(ServicesFacade).Assembly.GetType("BelveNo.Recorder.Business.RecorderTuner.ArgusRecorderService"), true);
            MethodInfo allocate = service.GetType().GetMethod("AllocateCard");
            return (channel1, reverse, allocated) => (string)allocate.Invoke(service, new object[] { channel1, allocated, reverse });
        }

        private static CardChannelAllocation On(string cardNumber, Channel channel)
        {
            return new CardChannelAllocation { CardId = cardNumber, ChannelId = channel.ChannelId, ChannelType = channel.ChannelType };
        }

        [Fact]
        public void CardIsChosenByPriorityUnlessAnAllocationOnTheSameTransponderCanBeShared()
        {
            Channel a, b, c;
            var allocate = Allocator(0, null, out a, out b, out c);

            Assert.Equal("93", allocate(a, false, new CardChannelAllocation[0]));
            Assert.Equal("91", allocate(a, true, new CardChannelAllocation[0]));
            Assert.Equal("92", allocate(b, true, new[] { On("92", a) }));
            // A card busy on another transponder is passed over, and with every card busy none is given.
            Assert.Equal("92", allocate(c, false, new[] { On("93", a) }));
            Assert.Null(allocate(c, false, new[] { On("91", a), On("92", b), On("93", a) }));
        }

        [Fact]
        public void CamLimitAndHybridKeyMakeACardBusy()
        {
            Channel a, b, c;
            var allocate = Allocator(1, Guid.NewGuid(), out a, out b, out c);

            // Card 92 decrypts one service: a second channel cannot share it, the same channel again can;
            // cards 91 and 92 are one hybrid tuner: an allocation on either takes both.
            Assert.Equal("93", allocate(b, true, new[] { On("92", a) }));
            Assert.Equal("92", allocate(a, true, new[] { On("92", a) }));
            Assert.Equal("93", allocate(c, true, new[] { On("92", b) }));
            Assert.Null(allocate(c, true, new[] { On("91", a), On("93", b) }));
        }
    }
}
