using System.Collections.Generic;
using System.Linq;
using BelveNo.Recorder.Business.Common;
using BelveNo.Recorder.BusinessEntities;
using BelveNo.Recorder.Constants;
using BelveNo.Recorder.Entities;

namespace BelveNo.Recorder.Business.Services
{
    /// <summary>
    /// The transponders that carry services of one type, read from the tuning table of the card
    /// type: each transponder once, as the card type's transponder class.
    /// </summary>
    class GetServiceTranspondersOperation : DbOperation
    {
        public IList<ITransponder> Execute(CardType cardType, ServiceType serviceType)
        {
            using (RecorderTunerEntities db = new RecorderTunerEntities())
            {
                // Distinct runs on the transponder columns alone, so the services of one
                // transponder give one row.
                switch (cardType)
                {
                    case CardType.Atsc:
                        return (from t in db.AtscTunings
                                join s in db.Services on t.ServiceId equals s.ServiceId
                                where s.ServiceTypeValue == (int)serviceType
                                select new { t.Frequency, t.PhysicalChannel, t.ModulationValue, t.SymbolRate, t.InnerFecRateValue }).Distinct().AsEnumerable()
                               .OrderBy(t => t.Frequency).ThenBy(t => t.PhysicalChannel)
                               .Select(t => (ITransponder)new AtscTransponder
                               {
                                   Frequency = t.Frequency, PhysicalChannel = t.PhysicalChannel, Modulation = (Modulation)t.ModulationValue,
                                   SymbolRate = t.SymbolRate, InnerFecRate = (FecCodeRate)t.InnerFecRateValue
                               }).ToList();
                    case CardType.DvbC:
                        return (from t in db.DvbCTunings
                                join s in db.Services on t.ServiceId equals s.ServiceId
                                where s.ServiceTypeValue == (int)serviceType
                                select new { t.Frequency, t.ModulationValue, t.SymbolRate, t.InnerFecRateValue, t.OuterFecRateValue }).Distinct().AsEnumerable()
                               .OrderBy(t => t.Frequency)
                               .Select(t => (ITransponder)new DvbCTransponder
                               {
                                   Frequency = t.Frequency, Modulation = (Modulation)t.ModulationValue, SymbolRate = t.SymbolRate,
                                   InnerFecRate = (FecCodeRate)t.InnerFecRateValue, OuterFecRate = (FecCodeRate)t.OuterFecRateValue
                               }).ToList();
                    case CardType.DvbS:
                        return (from t in db.DvbSTunings
                                join s in db.Services on t.ServiceId equals s.ServiceId
                                where s.ServiceTypeValue == (int)serviceType
                                select new { t.OrbitalPosition, t.Frequency, t.SignalPolarisationValue, t.ModulationValue, t.SymbolRate, t.InnerFecRateValue, t.IsDvbS2, t.PilotValue, t.RollOffValue }).Distinct().AsEnumerable()
                               .OrderBy(t => t.OrbitalPosition).ThenBy(t => t.Frequency).ThenBy(t => t.SignalPolarisationValue)
                               .Select(t => (ITransponder)new DvbSTransponder
                               {
                                   OrbitalPosition = t.OrbitalPosition, Frequency = t.Frequency, SignalPolarisation = (SignalPolarisation)t.SignalPolarisationValue,
                                   Modulation = (Modulation)t.ModulationValue, SymbolRate = t.SymbolRate, InnerFecRate = (FecCodeRate)t.InnerFecRateValue,
                                   IsDvbS2 = t.IsDvbS2, Pilot = (Pilot)t.PilotValue, RollOff = (RollOff)t.RollOffValue
                               }).ToList();
                    case CardType.DvbT:
                        return (from t in db.DvbTTunings
                                join s in db.Services on t.ServiceId equals s.ServiceId
                                where s.ServiceTypeValue == (int)serviceType
                                select new { t.Frequency, t.ModulationValue, t.InnerFecRateValue, t.Bandwidth, t.LPInnerFecRateValue, t.GuardIntervalValue, t.TransmissionModeValue, t.HierarchyAlphaValue }).Distinct().AsEnumerable()
                               .OrderBy(t => t.Frequency)
                               .Select(t => (ITransponder)new DvbTTransponder
                               {
                                   Frequency = t.Frequency, Modulation = (Modulation)t.ModulationValue, InnerFecRate = (FecCodeRate)t.InnerFecRateValue,
                                   Bandwidth = t.Bandwidth, LPInnerFecRate = (FecCodeRate)t.LPInnerFecRateValue, GuardInterval = (GuardInterval)t.GuardIntervalValue,
                                   TransmissionMode = (TransmissionMode)t.TransmissionModeValue, HierarchyAlpha = (HAlpha)t.HierarchyAlphaValue
                               }).ToList();
                }
                // Any other card type has no tuning table and no transponders.
                return new List<ITransponder>();
            }
        }
    }
}
