using System;
using System.Collections.Generic;
using BelveNo.Recorder.Constants;
using BelveNo.Recorder.EntityTranslators;
using Xunit;
using Contracts = BelveNo.Recorder.DataContracts;

namespace BelveNo.Recorder.Tests
{
    public class TranslatorTests
    {
        [Fact]
        public void CardWithSettingsRoundTripsAndComesBackUnmodified()
        {
            var card = new Contracts.Card
            {
                CardId = Guid.NewGuid(), CardNumber = 2, CardType = CardType.DvbS, Name = "Tuner", DevicePath = @"\\?\tuner",
                CardSettings = new List<Contracts.CardSetting> { new Contracts.CardSetting { Name = "RecordingFolder", Value = "/rec" } }
            };
            Assert.True(card.IsModified);

            Contracts.Card back = card.ToBusinessEntity().ToDataContract();

            Assert.Equal(card.CardId, back.CardId);
            Assert.Equal(CardType.DvbS, back.CardType);
            Assert.Equal("/rec", Assert.Single(back.CardSettings).Value);
            Assert.False(back.IsModified);
        }

        [Fact]
        public void ServiceWithDvbTTuningRoundTrips()
        {
            var service = new Contracts.Service
            {
                ServiceId = Guid.NewGuid(), DisplayName = "One", ServiceType = ServiceType.Radio,
                DvbTTuning = new Contracts.DvbTTuning { Frequency = 506000, Bandwidth = 8, GuardInterval = GuardInterval.GuardInterval1_4, HierarchyAlpha = HAlpha.HAlpha2 }
            };

            Contracts.Service back = service.ToBusinessEntity().ToDataContract();

            Assert.Equal(ServiceType.Radio, back.ServiceType);
            Assert.Equal(506000, back.DvbTTuning.Frequency);
            Assert.Equal(GuardInterval.GuardInterval1_4, back.DvbTTuning.GuardInterval);
            Assert.Equal(HAlpha.HAlpha2, back.DvbTTuning.HierarchyAlpha);
            Assert.Null(back.DvbSTuning);
        }
    }
}
