using System;
using DirectShowLib;
using DirectShowLib.BDA;
using BelveNo.Common.Logging;
using BelveNo.Recorder.DataContracts;
using BelveNo.Recorder.Entities;

namespace BelveNo.Recorder.Graph
{
    /// <summary>
    /// DVB-T form of the BDA graph. It creates the terrestrial tuning space and, on each tune,
    /// fills that space's default locator from an IDvbTTransponder.
    /// </summary>
    public class DvbTGraph : BdaGraphBase
    {
        #region Overrides

        protected override string TuningSpaceName { get { return "DVBT TuningSpace (BELVENO)"; } }

        protected override ITuningSpace CreateTuningSpace(string tuningSpaceName)
        {
            IDVBTuningSpace tuningSpace = (IDVBTuningSpace)new DVBTuningSpace();
            tuningSpace.put_UniqueName(tuningSpaceName);
            tuningSpace.put_FriendlyName(tuningSpaceName);
            tuningSpace.put__NetworkType(typeof(DVBTNetworkProvider).GUID);
            tuningSpace.put_SystemType(DVBSystemType.Terrestrial);

            IDVBTLocator locator = (IDVBTLocator)new DVBTLocator();
            // -1 and the NotSet values leave every carrier parameter unspecified in the default
            // locator, so TuneService has to supply the terrestrial ones on each tune.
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
            return true;
        }

        protected override bool TuneService(Satellite satellite, ITransponder transponder, ITuning tuning)
        {
            var dvbTTransponder = transponder as IDvbTTransponder;
            if (dvbTTransponder == null)
            {
                // Only an IDvbTTransponder carries the bandwidth, guard interval, hierarchy and
                // mode values that the DVB-T locator needs.
                throw new ArgumentException("Not a DVB-T transponder", "transponder");
            }

            ILocator locator;
            // All eight DVB-T fields below are set on every tune, so none of them keeps a value
            // from an earlier transponder.
            this.TuningSpace.get_DefaultLocator(out locator);
            IDVBTLocator dvbLocator = (IDVBTLocator)locator;
            dvbLocator.put_Bandwidth(dvbTTransponder.Bandwidth);
            dvbLocator.put_CarrierFrequency(dvbTTransponder.Frequency);
            dvbLocator.put_Guard((GuardInterval)dvbTTransponder.GuardInterval);
            dvbLocator.put_HAlpha((HierarchyAlpha)dvbTTransponder.HierarchyAlpha);
            dvbLocator.put_InnerFECRate((BinaryConvolutionCodeRate)dvbTTransponder.InnerFecRate);
            dvbLocator.put_LPInnerFECRate((BinaryConvolutionCodeRate)dvbTTransponder.LPInnerFecRate);
            dvbLocator.put_Mode((TransmissionMode)dvbTTransponder.TransmissionMode);
            dvbLocator.put_Modulation((ModulationType)dvbTTransponder.Modulation);
            SetDvbTuneRequest(locator, tuning);
            Logger.Verbose("Tuning to {0} {1}MHz {2} {3}", dvbTTransponder.Frequency, dvbTTransponder.Bandwidth, dvbTTransponder.InnerFecRate, dvbTTransponder.Modulation);
            return SubmitTuneRequest(satellite, transponder, tuning);
        }

        #endregion
    }
}
