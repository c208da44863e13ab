/*
 * Handles DVB-S and DVB-S2 tuning for a card driven by a DvbSGraph. Scanned transponder values,
 * including orbital position and polarisation, become a DvbSTuning stored on the service, and NIT
 * delivery data overwrites it in place. During scanning the graph is restarted when the satellite
 * position changes. Transponders are matched by frequency, symbol rate, orbital position and
 * polarisation.
 */
using System.Collections.Generic;
using System.Threading;
using BelveNo.Recorder.Constants;
using BelveNo.Recorder.DataContracts;
using BelveNo.Recorder.Entities;
using BelveNo.Recorder.Graph;
using BelveNo.Recorder.Graph.TransportStream;

namespace BelveNo.Recorder.Card.Cards
{
  internal class DvbSCard : CardBase<DvbSGraph>
  {
    #region ctor

    public DvbSCard(BelveNo.Recorder.DataContracts.Card card, List<CardSetting> settings, List<BdaDeviceInfo> allDevices, bool useVirtualGraph)
      : base(card, settings, allDevices, useVirtualGraph)
    {
    }

    #endregion

    protected override ITuning InitAndGetScannedServiceTuning(Service service, ITransponder transponder)
    {
      // Precondition: transponder is a DvbSTransponder, as its fields are read straight from the
      // cast result.
      var dvbsTransponder = transponder as DvbSTransponder;
      service.DvbSTuning = new DvbSTuning()
      {
        Frequency = dvbsTransponder.Frequency,
        InnerFecRate = dvbsTransponder.InnerFecRate,
        IsDvbS2 = dvbsTransponder.IsDvbS2,
        Modulation = dvbsTransponder.Modulation,
        OrbitalPosition = dvbsTransponder.OrbitalPosition,
        Pilot = dvbsTransponder.Pilot,
        SignalPolarisation = dvbsTransponder.SignalPolarisation,
        RollOff = dvbsTransponder.RollOff,
        SymbolRate = dvbsTransponder.SymbolRate,
        EpgPid = 18
      };
      return service.DvbSTuning;
    }

    protected override void UpdateServiceTuningForNit(ITuning tuning, NitDeliverySystem nitDeliverySystem)
    {
      var dvbsTuning = tuning as DvbSTuning;
      if (dvbsTuning != null)
      {
        dvbsTuning.Frequency = nitDeliverySystem.Frequency;
        dvbsTuning.RollOff = nitDeliverySystem.RollOff;
        dvbsTuning.SymbolRate = nitDeliverySystem.SymbolRate;
        dvbsTuning.SignalPolarisation = (SignalPolarisation)nitDeliverySystem.Polarisation;
        dvbsTuning.InnerFecRate = (FecCodeRate)nitDeliverySystem.InnerFec;
        dvbsTuning.IsDvbS2 = nitDeliverySystem.IsDvbS2;
        dvbsTuning.Modulation = (Modulation)nitDeliverySystem.Modulation;
        dvbsTuning.OrbitalPosition = nitDeliverySystem.OrbitalPosition;
        // Pilot is reset only for DVB-S2; for DVB-S the Pilot value already on the tuning is kept.
        if (nitDeliverySystem.IsDvbS2)
        {
          dvbsTuning.Pilot = Pilot.NotSet;
        }
      }
    }

    protected override void CheckGraphStateDuringScanning(Satellite satellite, ITransponder transponder)
    {
      // The restart happens only when PauseGraphWhenIdle is off and both a current and a target
      // satellite are known. For example, a graph at position 192 scanning a satellite at 130 is
      // stopped and rerun, while equal positions or a null satellite leave it running.
      if (!BdaGraph.PauseGraphWhenIdle && BdaGraph.CurrentSatellite != null && satellite != null &&
          BdaGraph.CurrentSatellite.OrbitalPosition != satellite.OrbitalPosition)
      {
        BdaGraph.StopGraph();
        // A 100 ms pause separates stopping and running the graph, blocking the calling thread
        // meanwhile.
        Thread.Sleep(100);
        BdaGraph.RunGraph();
      }
    }

    protected override ITuning GetTuningForService(Service service)
    {
      return service.DvbSTuning;
    }

    protected override bool CanShareTransponder(ITuning tuning1, ITuning tuning2)
    {
      var dvbsTuning1 = tuning1 as DvbSTuning;
      var dvbsTuning2 = tuning2 as DvbSTuning;
      // Modulation and FEC are not compared, so a DVB-S and a DVB-S2 tuning with equal frequency,
      // symbol rate, position and polarisation count as one transponder.
      return dvbsTuning1 != null && dvbsTuning2 != null &&
          dvbsTuning1.Frequency == dvbsTuning2.Frequency && dvbsTuning1.SymbolRate == dvbsTuning2.SymbolRate &&
          dvbsTuning1.OrbitalPosition == dvbsTuning2.OrbitalPosition && dvbsTuning1.SignalPolarisation == dvbsTuning2.SignalPolarisation;
    }
  }
}
