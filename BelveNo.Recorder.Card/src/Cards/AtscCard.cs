/*
 * Builds and compares ATSC tuning data for a card driven by an AtscGraph. Scanned transponder
 * values are copied into a new AtscTuning stored on the service, and the service lookup returns
 * that same object. NIT updates are ignored. Two tunings count as one transponder either by
 * physical channel or by frequency, modulation and symbol rate.
 */
using System.Collections.Generic;
using BelveNo.Recorder.DataContracts;
using BelveNo.Recorder.Entities;
using BelveNo.Recorder.Graph;
using BelveNo.Recorder.Graph.TransportStream;

namespace BelveNo.Recorder.Card.Cards
{
  internal class AtscCard : CardBase<AtscGraph>
  {
    #region ctor

    public AtscCard(BelveNo.Recorder.DataContracts.Card card, List<CardSetting> settings, List<BdaDeviceInfo> allDevices, bool useVirtualGraph)
      : base(card, settings, allDevices, useVirtualGraph)
    {
    }

    #endregion

    protected override ITuning InitAndGetScannedServiceTuning(Service service, ITransponder transponder)
    {
      // Precondition: transponder is an AtscTransponder, since its fields are read straight from
      // the cast result.
      var atscTransponder = transponder as AtscTransponder;
      // The tuning is stored on the service and the same instance is returned, so later changes
      // through either reference are shared.
      service.AtscTuning = new AtscTuning()
      {
        Frequency = atscTransponder.Frequency,
        InnerFecRate = atscTransponder.InnerFecRate,
        Modulation = atscTransponder.Modulation,
        SymbolRate = atscTransponder.SymbolRate,
        PhysicalChannel = atscTransponder.PhysicalChannel,
        EpgPid = 18
      };
      return service.AtscTuning;
    }

    protected override void UpdateServiceTuningForNit(ITuning tuning, NitDeliverySystem nitDeliverySystem)
    {
      // NIT should not be relevant for ATSC!? 
    }

    protected override ITuning GetTuningForService(Service service)
    {
      return service.AtscTuning;
    }

    protected override bool CanShareTransponder(ITuning tuning1, ITuning tuning2)
    {
      var atscTuning1 = tuning1 as AtscTuning;
      var atscTuning2 = tuning2 as AtscTuning;
      if (atscTuning1 != null && atscTuning2 != null)
      {
        // A negative frequency marks a tuning addressed by physical channel. For example, two
        // tunings with frequency -1 and channel 7 match, while frequency -1 against 474000 does
        // not.
        if (atscTuning1.Frequency < 0)
        {
          return atscTuning2.Frequency < 0 && atscTuning1.PhysicalChannel == atscTuning2.PhysicalChannel;
        }
        else
        {
          return atscTuning1.Frequency == atscTuning2.Frequency && atscTuning1.Modulation == atscTuning2.Modulation && atscTuning1.SymbolRate == atscTuning2.SymbolRate;
        }
      }
      return false;
    }
  }
}
