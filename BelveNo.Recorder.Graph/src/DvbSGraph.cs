using System;
using DirectShowLib;
using DirectShowLib.BDA;
using BelveNo.Common.Logging;
using BelveNo.Recorder.DataContracts;
using BelveNo.Recorder.Entities;

namespace BelveNo.Recorder.Graph
{
    /// <summary>
    /// DVB-S form of the BDA graph: the satellite tuning space carries the card's LNB
    /// frequencies; each tune fills the default locator from an IDvbSTransponder.
    /// </summary>
    public class DvbSGraph : BdaGraphBase
    {
        protected override string TuningSpaceName { get { return "DVBS TuningSpace (BELVENO)"; } }

        protected override ITuningSpace CreateTuningSpace(string tuningSpaceName)
        {
            IDVBSTuningSpace tuningSpace = (IDVBSTuningSpace)new DVBSTuningSpace();
            tuningSpace.put_UniqueName(tuningSpaceName);
            tuningSpace.put_FriendlyName(tuningSpaceName);
            tuningSpace.put__NetworkType(typeof(DVBSNetworkProvider).GUID);
            tuningSpace.put_SystemType(DVBSystemType.Satellite);
            tuningSpace.put_LowOscillator(this.Card.LowOscillatorFrequency);
            tuningSpace.put_HighOscillator(this.Card.HighOscillatorFrequency);
            tuningSpace.put_LNBSwitch(this.Card.LnbSwitchFrequency);

            IDVBSLocator locator = (IDVBSLocator)new DVBSLocator();
            locator.put_CarrierFrequency(-1);
            locator.put_InnerFEC(FECMethod.MethodNotSet);
            locator.put_InnerFECRate(BinaryConvolutionCodeRate.RateNotSet);
            locator.put_Modulation(ModulationType.ModNotSet);
            locator.put_OuterFEC(FECMethod.MethodNotSet);
            locator.put_OuterFECRate(BinaryConvolutionCodeRate.RateNotSet);
            locator.put_SymbolRate(-1);
            tuningSpace.put_DefaultLocator((ILocator)locator);
            return tuningSpace;
        }

        protected override bool IsCorrectTuningSpace(ITuningSpace tuningSpace)
        {
            return tuningSpace is IDVBSTuningSpace;
        }

        protected override bool TuneService(Satellite satellite, ITransponder transponder, ITuning tuning)
        {
            var dvbSTransponder = transponder as IDvbSTransponder;
            if (dvbSTransponder == null)
            {
                throw new ArgumentException("Not a DVB-S transponder", "transponder");
            }

            ILocator locator;
            this.TuningSpace.get_DefaultLocator(out locator);
            IDVBSLocator dvbLocator = (IDVBSLocator)locator;
            dvbLocator.put_CarrierFrequency(dvbSTransponder.Frequency);
            dvbLocator.put_SymbolRate(dvbSTransponder.SymbolRate);
            dvbLocator.put_SignalPolarisation((Polarisation)dvbSTransponder.SignalPolarisation);
            dvbLocator.put_InnerFECRate((BinaryConvolutionCodeRate)dvbSTransponder.InnerFecRate);
            dvbLocator.put_Modulation((ModulationType)dvbSTransponder.Modulation);
            dvbLocator.put_WestPosition(dvbSTransponder.OrbitalPosition < 0);
            dvbLocator.put_OrbitalPosition(Math.Abs(dvbSTransponder.OrbitalPosition));
            SetDvbTuneRequest(locator, tuning);
            Logger.Verbose("Tuning to {0} {1} {2} {3}", dvbSTransponder.Frequency, dvbSTransponder.SymbolRate, dvbSTransponder.SignalPolarisation, dvbSTransponder.Modulation);
            return SubmitTuneRequest(satellite, transponder, tuning);
        }
    }
}
