/*
 * Public entry point for tuning tasks. Each method creates a new operation object, runs it once
 * and returns its result, keeping no state between calls. Satellites are read from and saved to
 * the database. Regions and transponders come from providers chosen by card type, with DVB-S
 * served through the satellite methods.
 */
using System;
using System.Collections.Generic;
using BelveNo.Recorder.Business.Common;
using BelveNo.Recorder.Business.Configuration;
using BelveNo.Recorder.Business.Tuning;
using BelveNo.Recorder.Business.Tuning.Configuration;
using BelveNo.Recorder.Constants;
using BelveNo.Recorder.Entities;
using BelveNo.Recorder.BusinessEntities;

namespace BelveNo.Recorder.Business
{
    public static class TuningFacade
    {
        /// <summary>
        /// Gets all configured satellites for the given tuner card
        /// </summary>
        public static IList<Satellite> GetSatellites(Guid cardId)
        {
            // The returned satellites are detached, so they can be edited and passed back to
            // SaveSatellites.
            GetSatellitesOperation command = new GetSatellitesOperation();
            return command.Execute(cardId);
        }

        /// <summary>
        /// Get the satelite for the specific position
        /// </summary>
        public static Satellite GetSatellite(Guid cardId, int orbitalPosition)
        {
            GetSatelliteOperation command = new GetSatelliteOperation();
            return command.Execute(cardId, orbitalPosition);
        }

        /// <summary>
        /// Save the given list of satellites for the given tuner card
        /// </summary>
        public static void SaveSatellites(Guid cardId, IList<Satellite> satellites)
        {
            // Replaces the card's whole satellite set: stored satellites missing from the list are
            // deleted.
            SaveSatellitesOperation command = new SaveSatellitesOperation();
            command.Execute(cardId, satellites);
        }

        /// <summary>
        /// Throws for DVB-S and for unsupported card types; DVB-S cards use GetSatellites instead.
        /// </summary>
        public static IList<Region> GetRegions(CardType cardType)
        {
            GetRegionsOperation command = new GetRegionsOperation();
            return command.Execute(cardType);
        }

        public static IList<ITransponder> GetSatelliteTransponders(Satellite satellite)
        {
            GetSatelliteTranspondersOperation command = new GetSatelliteTranspondersOperation();
            return command.Execute(satellite);
        }

        /// <summary>
        /// Throws for DVB-S and for unsupported card types; regionId goes unchanged to the provider
        /// for that card type.
        /// </summary>
        public static IList<ITransponder> GetTransponders(CardType cardType, int regionId)
        {
            GetTranspondersOperation command = new GetTranspondersOperation();
            return command.Execute(cardType, regionId);
        }

        public static CardError StartScanning(Guid cardId)
        {
            // The card controller is resolved from the IoC container on each call, and its error
            // code is returned as is.
            StartScanningOperation command = new StartScanningOperation();
            return command.Execute(cardId);
        }

        public static CardError ScanTransponder(Guid cardId, ITransponder transponder, ScanTransponderMode mode, int frequencyOffset,
                                                out IList<Service> newServices, out IList<Service> updatedServices,
                                                out int signalQuality, out int signalStrength)
        {
            ScanTransponderOperation command = new ScanTransponderOperation();
            return command.Execute(cardId, transponder, mode, frequencyOffset, out newServices, out updatedServices,
                                                out signalQuality, out signalStrength);
        }

        public static CardError StopScanning(Guid cardId)
        {
            StopScanningOperation command = new StopScanningOperation();
            return command.Execute(cardId);
        }

        /// <summary>
        /// The return type is fully qualified because Business.Tuning.Configuration also declares a
        /// SatelliteConfig class, and that namespace is imported here.
        /// </summary>
        public static IList<BelveNo.Recorder.Entities.SatelliteConfig> GetSatelliteConfigs()
        {
            GetSatelliteConfigsOperation command = new GetSatelliteConfigsOperation();
            return command.Execute();
        }

        public static IList<LnbType> GetLnbTypes()
        {
            GetLnbTypesOperation command = new GetLnbTypesOperation();
            return command.Execute();
        }

    } // class
} // namespace
