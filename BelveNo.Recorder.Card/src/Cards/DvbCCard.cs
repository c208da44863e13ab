/*
 * Handles DVB-C tuning for a card driven by a DvbCGraph. A scanned transponder's values become a
 * DvbCTuning kept on the service, and NIT delivery data can overwrite that tuning in place.
 * Tunings with the same frequency, modulation and symbol rate are treated as one transponder.
 */
using System.Collections.Generic;
using BelveNo.Recorder.Constants;
using BelveNo.Recorder.DataContracts;
using BelveNo.Recorder.Entities;
using BelveNo.Recorder.Graph;
using BelveNo.Recorder.Graph.TransportStream;

namespace BelveNo.Recorder.Card.Cards
{
  internal class DvbCCard : CardBase<DvbCGraph>
  {
    #region ctor

    public DvbCCard(BelveNo.Recorder.DataContracts.Card card, List<CardSetting> settings, List<BdaDeviceInfo> allDevices, bool useVirtualGraph)
      : base(card, settings, allDevices, useVirtualGraph)
    {
    }

    #endregion

    protected override ITuning InitAndGetScannedServiceTuning(Service service, ITransponder transponder)
    {
      // Precondition: transponder is a DvbCTransponder, as its fields are read straight from the
      // cast result.
      var dvbcTransponder = transponder as DvbCTransponder;
      service.DvbCTuning = new DvbCTuning()
      {
        Frequency = dvbcTransponder.Frequency,
        InnerFecRate = dvbcTransponder.InnerFecRate,
        Modulation = dvbcTransponder.Modulation,
        OuterFecRate = dvbcTransponder.OuterFecRate,
        SymbolRate = dvbcTransponder.SymbolRate,
        EpgPid = 18
      };
      return service.DvbCTuning;
    }

    protected override void UpdateServiceTuningForNit(ITuning tuning, NitDeliverySystem nitDeliverySystem)
    {
      var dvbcTuning = tuning as DvbCTuning;
      // Tunings of another type are left untouched. Numeric NIT fields are cast straight into the
      // enum types, and the outer FEC rate is reset to NotSet rather than taken from the NIT.
      if (dvbcTuning != null)
      {
        dvbcTuning.Frequency = nitDeliverySystem.Frequency;
        dvbcTuning.InnerFecRate = (FecCodeRate)nitDeliverySystem.InnerFec;
        dvbcTuning.Modulation = (Modulation)nitDeliverySystem.Modulation;
        dvbcTuning.OuterFecRate = FecCodeRate.NotSet;
        dvbcTuning.SymbolRate = nitDeliverySystem.SymbolRate;
      }
    }

    protected override ITuning GetTuningForService(Service service)
    {
      return service.DvbCTuning;
    }

    protected override bool CanShareTransponder(ITuning tuning1, ITuning tuning2)
    {
      var dvbcTuning1 = tuning1 as DvbCTuning;
      var dvbcTuning2 = tuning2 as DvbCTuning;
      // Both tunings must be DvbCTuning. Inner and outer FEC rates are not compared.
      return dvbcTuning1 != null && dvbcTuning2 != null &&
          dvbcTuning1.Frequency == dvbcTuning2.Frequency && dvbcTuning1.Modulation == dvbcTuning2.Modulation && dvbcTuning1.SymbolRate == dvbcTuning2.SymbolRate;
    }
  }
}
