using System;
using System.Collections.Generic;
using System.Linq;
using BelveNo.Recorder.BusinessEntities;
using BelveNo.Recorder.Business.Common;
using BelveNo.Recorder.Business.Tuning.Configuration;
using BelveNo.Recorder.Constants;
using BelveNo.Recorder.Entities;

namespace BelveNo.Recorder.Business.Services
{
    /// <summary>
    /// The import of one scanned service per tuning kind: an existing service matches on its
    /// network ids within the frequency window (the closest first) and takes over the scanned
    /// tuning values; an unknown one is inserted.
    /// </summary>
    internal partial class ImportScannedServicesOperation
    {
        private Service ImportDvbSService(RecorderTunerEntities db, Service scannedService, IList<Service> newServices, IList<Service> updatedServices)
        {
            DvbSTuning scanned = scannedService.DvbSTuning;
            // Snap a "similar" orbital position (within 5) to the configured satellite's, and take
            // DVB-S2 pilot tones from the known transponder when the card detected none; the lookup
            // below then matches the snapped position that the stored services hold.
            var satelliteConfig = IoC.Get<ISatelliteConfigs>().AllSatelliteConfigs.Aggregate((s1, s2) => (Math.Abs(s1.OrbitalPosition - scanned.OrbitalPosition) < Math.Abs(s2.OrbitalPosition - scanned.OrbitalPosition)) ? s1 : s2);
            if (Math.Abs(satelliteConfig.OrbitalPosition - scanned.OrbitalPosition) <= 5)
            {
                scanned.OrbitalPosition = satelliteConfig.OrbitalPosition;
                if (scanned.Pilot == Pilot.NotSet || scanned.Pilot == Pilot.Off)
                {
                    scanned.Pilot = Pilot.Off;
                    var knownTransponder = (IDvbSTransponder)satelliteConfig.Transponders.FirstOrDefault(t => (((IDvbSTransponder)t).SignalPolarisation == scanned.SignalPolarisation) && (Math.Abs(t.Frequency - scanned.Frequency) <= _frequencyFudgeValue));
                    if (knownTransponder != null && knownTransponder.IsDvbS2 && knownTransponder.Pilot != Pilot.NotSet && knownTransponder.Pilot != Pilot.Off)
                    {
                        scanned.IsDvbS2 = true;
                        scanned.Pilot = knownTransponder.Pilot;
                    }
                }
            }

            Service service = (from t in db.DvbSTunings
                               where t.OrbitalPosition == scanned.OrbitalPosition && Math.Abs(t.Frequency - scanned.Frequency) < _frequencyFudgeValue
                                  && t.SignalPolarisationValue == scanned.SignalPolarisationValue && t.ONID == scanned.ONID && t.TSID == scanned.TSID && t.SID == scanned.SID
                               orderby Math.Abs(t.Frequency - scanned.Frequency)
                               select t.Service).FirstOrDefault();

            if (service == null)
            {
                scanned.DvbSTuningId = InsertService(db, scannedService, TuningFlags.DvbS, newServices);
                return scannedService;
            }
            DvbSTuning tuning = service.DvbSTuning;
            tuning.PropertyChanged += TuningPropertyChanged;
            tuning.InnerFecRate = scanned.InnerFecRate;
            tuning.IsDvbS2 = scanned.IsDvbS2;
            tuning.IsFreeToAir = scanned.IsFreeToAir;
            tuning.LogicalChannelNumber = scanned.LogicalChannelNumber;
            tuning.Modulation = scanned.Modulation;
            tuning.SymbolRate = scanned.SymbolRate;
            tuning.Pilot = scanned.IsDvbS2 ? scanned.Pilot : Pilot.Off;
            tuning.RollOff = scanned.IsDvbS2 ? scanned.RollOff : RollOff.NotSet;
            return UpdateService(service, tuning, scannedService, scanned, TuningFlags.DvbS, updatedServices);
        }

        private Service ImportDvbTService(RecorderTunerEntities db, Service scannedService, IList<Service> newServices, IList<Service> updatedServices)
        {
            DvbTTuning scanned = scannedService.DvbTTuning;
            Service service = (from t in db.DvbTTunings
                               where Math.Abs(t.Frequency - scanned.Frequency) < _frequencyFudgeValue && t.ModulationValue == scanned.ModulationValue
                                  && t.ONID == scanned.ONID && t.TSID == scanned.TSID && t.SID == scanned.SID
                               orderby Math.Abs(t.Frequency - scanned.Frequency)
                               select t.Service).FirstOrDefault();
            if (service == null)
            {
                scanned.DvbTTuningId = InsertService(db, scannedService, TuningFlags.DvbT, newServices);
                return scannedService;
            }
            DvbTTuning tuning = service.DvbTTuning;
            tuning.PropertyChanged += TuningPropertyChanged;
            tuning.Bandwidth = scanned.Bandwidth;
            tuning.GuardInterval = scanned.GuardInterval;
            tuning.HierarchyAlpha = scanned.HierarchyAlpha;
            tuning.InnerFecRate = scanned.InnerFecRate;
            tuning.IsFreeToAir = scanned.IsFreeToAir;
            tuning.LPInnerFecRate = scanned.LPInnerFecRate;
            tuning.LogicalChannelNumber = scanned.LogicalChannelNumber;
            tuning.TransmissionMode = scanned.TransmissionMode;
            return UpdateService(service, tuning, scannedService, scanned, TuningFlags.DvbT, updatedServices);
        }

        private Service ImportDvbCService(RecorderTunerEntities db, Service scannedService, IList<Service> newServices, IList<Service> updatedServices)
        {
            DvbCTuning scanned = scannedService.DvbCTuning;
            Service service = (from t in db.DvbCTunings
                               where Math.Abs(t.Frequency - scanned.Frequency) < _frequencyFudgeValue && t.ModulationValue == scanned.ModulationValue
                                  && t.ONID == scanned.ONID && t.TSID == scanned.TSID && t.SID == scanned.SID
                               orderby Math.Abs(t.Frequency - scanned.Frequency)
                               select t.Service).FirstOrDefault();
            if (service == null)
            {
                scanned.DvbCTuningId = InsertService(db, scannedService, TuningFlags.DvbC, newServices);
                return scannedService;
            }
            DvbCTuning tuning = service.DvbCTuning;
            tuning.PropertyChanged += TuningPropertyChanged;
            tuning.InnerFecRate = scanned.InnerFecRate;
            tuning.IsFreeToAir = scanned.IsFreeToAir;
            tuning.LogicalChannelNumber = scanned.LogicalChannelNumber;
            tuning.OuterFecRate = scanned.OuterFecRate;
            tuning.SymbolRate = scanned.SymbolRate;
            return UpdateService(service, tuning, scannedService, scanned, TuningFlags.DvbC, updatedServices);
        }

        private Service ImportAtscService(RecorderTunerEntities db, Service scannedService, IList<Service> newServices, IList<Service> updatedServices)
        {
            AtscTuning scanned = scannedService.AtscTuning;
            Service service = (from t in db.AtscTunings
                               where Math.Abs(t.Frequency - scanned.Frequency) < _frequencyFudgeValue && t.ModulationValue == scanned.ModulationValue
                                  && t.ONID == scanned.ONID && t.TSID == scanned.TSID && t.SID == scanned.SID
                               orderby Math.Abs(t.Frequency - scanned.Frequency)
                               select t.Service).FirstOrDefault();
            if (service == null)
            {
                scanned.AtscTuningId = InsertService(db, scannedService, TuningFlags.Atsc, newServices);
                return scannedService;
            }
            AtscTuning tuning = service.AtscTuning;
            tuning.PropertyChanged += TuningPropertyChanged;
            tuning.InnerFecRate = scanned.InnerFecRate;
            tuning.IsFreeToAir = scanned.IsFreeToAir;
            tuning.LogicalChannelNumber = scanned.LogicalChannelNumber;
            tuning.PhysicalChannel = scanned.PhysicalChannel;
            tuning.SymbolRate = scanned.SymbolRate;
            return UpdateService(service, tuning, scannedService, scanned, TuningFlags.Atsc, updatedServices);
        }

        /// <summary>
        /// The scanned service becomes the stored one, with its tuning under the same new id (the
        /// tuning's ServiceId follows its Service on submit).
        /// </summary>
        private static Guid InsertService(RecorderTunerEntities db, Service scannedService, TuningFlags tuningFlags, IList<Service> newServices)
        {
            scannedService.ServiceId = Guid.NewGuid();
            scannedService.Visible = true;
            scannedService.TuningFlags = tuningFlags;
            db.Services.InsertOnSubmit(scannedService);
            newServices.Add(scannedService);
            return scannedService.ServiceId;
        }

        /// <summary>
        /// Names and the service's empty channel number follow the scan; a service whose tuning
        /// changed is reported as updated with the scan time.
        /// </summary>
        private Service UpdateService(Service service, ITuning tuning, Service scannedService, ITuning scanned, TuningFlags tuningFlags, IList<Service> updatedServices)
        {
            bool nameUpdated = !tuning.Name.Equals(scanned.Name, StringComparison.CurrentCultureIgnoreCase);
            SetServiceTuningName(tuning, scanned.Name);
            SetServiceTuningProviderName(tuning, scanned.ProviderName);
            bool updated = ((ITuningChangedOnScan)tuning).IsModifiedOnScan;
            if (!service.LogicalChannelNumber.HasValue && scanned.LogicalChannelNumber.HasValue)
            {
                updated = true;
                service.LogicalChannelNumber = scanned.LogicalChannelNumber;
            }
            if (updated)
            {
                if (nameUpdated)
                {
                    service.DisplayName = tuning.Name.Trim();
                }
                service.TuningFlags |= tuningFlags;
                service.LastScanUpdateTime = scannedService.LastScanUpdateTime;
                updatedServices.Add(service);
            }
            return service;
        }
    }
}
