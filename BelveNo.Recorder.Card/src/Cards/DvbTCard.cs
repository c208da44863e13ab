/*
 * Handles DVB-T tuning for a card driven by a DvbTGraph. Scanned transponder values, including
 * bandwidth, guard interval, hierarchy and transmission mode, become a DvbTTuning stored on the
 * service. NIT delivery data overwrites all of these in place, and tunings agreeing on frequency,
 * modulation and bandwidth count as one transponder.
 */
using System.Collections.Generic;
using BelveNo.Recorder.Constants;
using BelveNo.Recorder.DataContracts;
using BelveNo.Recorder.Entities;
using BelveNo.Recorder.Graph;
using BelveNo.Recorder.Graph.TransportStream;

namespace BelveNo.Recorder.Card.Cards
{
  internal class DvbTCard : CardBase<DvbTGraph>
  {
    #region ctor

    public DvbTCard(BelveNo.Recorder.DataContracts.Card card, List<CardSetting> settings, List<BdaDeviceInfo> allDevices, bool useVirtualGraph)
      : base(card, settings, allDevices, useVirtualGraph)
    {
    }

    #endregion

    protected override ITuning InitAndGetScannedServiceTuning(Service service, ITransponder transponder)
    {
      // Precondition: transponder is a DvbTTransponder, as its fields are read straight from the
      // cast result.
      var dvbtTransponder = transponder as DvbTTransponder;
      service.DvbTTuning = new DvbTTuning()
      {
        Frequency = dvbtTransponder.Frequency,
        Bandwidth = dvbtTransponder.Bandwidth,
        GuardInterval = dvbtTransponder.GuardInterval,
        HierarchyAlpha = dvbtTransponder.HierarchyAlpha,
        LPInnerFecRate = dvbtTransponder.LPInnerFecRate,
        InnerFecRate = dvbtTransponder.InnerFecRate,
        Modulation = dvbtTransponder.Modulation,
        TransmissionMode = dvbtTransponder.TransmissionMode,
        EpgPid = 18
      };
      return service.DvbTTuning;
    }

    protected override void UpdateServiceTuningForNit(ITuning tuning, NitDeliverySystem nitDeliverySystem)
    {
      var dvbtTuning = tuning as DvbTTuning;
      // Other tuning types are ignored. Numeric NIT values for guard interval, hierarchy, FEC
      // rates, modulation and transmission mode are cast directly to their enums, so the NIT
      // values must follow the same numbering.
      if (dvbtTuning != null)
      {
        dvbtTuning.Bandwidth = nitDeliverySystem.Bandwidth;
        dvbtTuning.Frequency = nitDeliverySystem.Frequency;
        dvbtTuning.GuardInterval = (GuardInterval)nitDeliverySystem.GuardInterval;
        dvbtTuning.HierarchyAlpha = (HAlpha)nitDeliverySystem.HAlpha;
        dvbtTuning.InnerFecRate = (FecCodeRate)nitDeliverySystem.InnerFec;
        dvbtTuning.LPInnerFecRate = (FecCodeRate)nitDeliverySystem.LPInnerFec;
        dvbtTuning.Modulation = (Modulation)nitDeliverySystem.Modulation;
        dvbtTuning.TransmissionMode = (TransmissionMode)nitDeliverySystem.TransmissionMode;
      }
    }

    protected override ITuning GetTuningForService(Service service)
    {
      return service.DvbTTuning;
    }

    protected override bool CanShareTransponder(ITuning tuning1, ITuning tuning2)
    {
      var dvbtTuning1 = tuning1 as DvbTTuning;
      var dvbtTuning2 = tuning2 as DvbTTuning;
      // Guard interval, FEC and transmission mode are not compared. Two tunings with equal
      // frequency and modulation but bandwidths of 7 and 8 do not match.
      return dvbtTuning1 != null && dvbtTuning2 != null &&
          dvbtTuning1.Frequency == dvbtTuning2.Frequency && dvbtTuning1.Modulation == dvbtTuning2.Modulation && dvbtTuning1.Bandwidth == dvbtTuning2.Bandwidth;
    }
  }
}
