using System;
using System.Collections.Generic;
using System.IO;
using BelveNo.Recorder.Constants;
using BelveNo.Recorder.ServiceAgents;
using BE = BelveNo.Recorder.BusinessEntities;
using DC = BelveNo.Recorder.DataContracts;

namespace BelveNo.Recorder.Tests
{
    /// <summary>
    /// What a scan leaves in the recorder's database (the tests have no tuner to scan with), and
    /// the cards a user adds.
    /// </summary>
    public static class ScannedServices
    {
        public static Guid AddCard(RecorderAdminServiceAgent agent, CardType cardType, string devicePath)
        {
            var card = new DC.Card { CardId = Guid.NewGuid(), CardType = cardType, Name = Path.GetFileName(devicePath), DevicePath = devicePath, CardSettings = new List<DC.CardSetting>() };
            agent.SaveCards(new List<DC.Card> { card }, false);
            return card.CardId;
        }

        public static Guid Add(Guid cardId, string name, string provider, int frequency, int orbitalPosition = 192, bool dvbT = false)
        {
            var service = new BE.Service { ServiceId = Guid.NewGuid(), DisplayName = name, Visible = true, LastScanUpdateTime = new DateTime(2026, 12, 1, 20, 0, 0), ServiceType = ServiceType.Television };
            if (dvbT)
            {
                service.TuningFlags = TuningFlags.DvbT;
                service.DvbTTuning = new BE.DvbTTuning { DvbTTuningId = service.ServiceId, ServiceId = service.ServiceId, Name = name, ProviderName = provider, Frequency = frequency, SID = frequency % 1000, GrabEpg = true };
            }
            else
            {
                service.TuningFlags = TuningFlags.DvbS;
                service.DvbSTuning = new BE.DvbSTuning { DvbSTuningId = service.ServiceId, ServiceId = service.ServiceId, Name = name, ProviderName = provider, Frequency = frequency, OrbitalPosition = orbitalPosition, SID = frequency % 1000, IsFreeToAir = true, GrabEpg = true };
            }
            using (var db = new BE.RecorderTunerEntities(true))
            {
                db.Services.InsertOnSubmit(service);
                db.CardServices.InsertOnSubmit(new BE.CardService { CardId = cardId, ServiceId = service.ServiceId });
                db.SubmitChanges();
                db.CommitTransaction();
            }
            return service.ServiceId;
        }
    }
}
