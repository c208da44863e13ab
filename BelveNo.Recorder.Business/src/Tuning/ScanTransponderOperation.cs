using System;
using System.Collections.Generic;
using BelveNo.Recorder.Business.Common;
using BelveNo.Recorder.Business.Components;
using BelveNo.Recorder.Business.Services;
using BelveNo.Recorder.BusinessEntities;
using BelveNo.Recorder.Constants;
using BelveNo.Recorder.Entities;

namespace BelveNo.Recorder.Business.Tuning
{
    internal class ScanTransponderOperation : Operation
    {
        /// <summary>
        /// Scans one transponder on the card (a DVB-S transponder through the card's satellite at
        /// its orbital position) and imports the services found.
        /// </summary>
        public CardError Execute(Guid cardId, ITransponder transponder, ScanTransponderMode mode, int frequencyOffset,
                                 out IList<Service> newServices, out IList<Service> updatedServices,
                                 out int signalQuality, out int signalStrength)
        {
            newServices = new List<Service>();
            updatedServices = new List<Service>();
            Satellite satellite = null;
            IDvbSTransponder dvbSTransponder = transponder as IDvbSTransponder;
            if (dvbSTransponder != null)
            {
                satellite = new GetSatelliteOperation().Execute(cardId, dvbSTransponder.OrbitalPosition);
                if (satellite == null)
                {
                    signalQuality = signalStrength = 0;
                    return CardError.NoSatelliteForOrbitalPosition;
                }
            }
            IList<Service> services;
            CardError result = IoC.Get<ICardController>().ScanTransponder(cardId, satellite, transponder, mode, frequencyOffset,
                out services, out signalQuality, out signalStrength);
            if (result == CardError.Success && services != null)
            {
                new ImportScannedServicesOperation().Execute(cardId, services, out newServices, out updatedServices);
            }
            return result;
        }
    }
}
