/*
 * Reads the tuning row for one service from the table that matches the given card type. The first
 * overload opens and disposes its own context. The second takes a caller's context, so the read
 * can share that caller's work. The result is null when the service has no row for that card type,
 * or when the card type has no case.
 */
using System;
using System.Linq;
using BelveNo.Recorder.Business.Common;
using BelveNo.Recorder.BusinessEntities;
using BelveNo.Recorder.Entities;
using BelveNo.Recorder.Constants;

namespace BelveNo.Recorder.Business.Services
{
    class GetServiceTuningOperation : DbOperation
    {
        public ITuning Execute(Guid serviceId, CardType cardType)
        {
            using (RecorderTunerEntities db = new RecorderTunerEntities())
            {
                // The context is disposed only after the nested call returns, so any tuning handed
                // back has already gone through Detach.
                return Execute(db, serviceId, cardType);
            }
        }

        public ITuning Execute(RecorderTunerEntities db, Guid serviceId, CardType cardType)
        {
            // Each case queries only its own tuning table by ServiceId. SingleOrDefault gives null
            // when the service has no row there and throws when it has more than one, so the four
            // cases behave alike.
            switch (cardType)
            {
                case CardType.Atsc:
                    AtscTuning atscTuning
                        = (from t in db.AtscTunings
                           where t.ServiceId == serviceId
                           select t).SingleOrDefault<AtscTuning>();
                    if (atscTuning != null)
                    {
                        atscTuning.Detach();
                    }
                    return atscTuning;
                case CardType.DvbC:
                    DvbCTuning dvbcTuning
                        = (from t in db.DvbCTunings
                           where t.ServiceId == serviceId
                           select t).SingleOrDefault<DvbCTuning>();
                    if (dvbcTuning != null)
                    {
                        dvbcTuning.Detach();
                    }
                    return dvbcTuning;
                case CardType.DvbS:
                    DvbSTuning dvbsTuning
                        = (from t in db.DvbSTunings
                           where t.ServiceId == serviceId
                           select t).SingleOrDefault<DvbSTuning>();
                    if (dvbsTuning != null)
                    {
                        dvbsTuning.Detach();
                    }
                    return dvbsTuning;
                case CardType.DvbT:
                    DvbTTuning dvbttuning
                        = (from t in db.DvbTTunings
                           where t.ServiceId == serviceId
                           select t).SingleOrDefault<DvbTTuning>();
                    if (dvbttuning != null)
                    {
                        dvbttuning.Detach();
                    }
                    return dvbttuning;
            }
            // A CardType value without a case gives the same null as a missing row, so callers
            // cannot tell the two apart.
            return null;
        }
    }
}
