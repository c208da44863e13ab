using System;
using DirectShowLib;
using DirectShowLib.BDA;
using BelveNo.Common.Logging;
using BelveNo.Recorder.DataContracts;
using BelveNo.Recorder.Entities;

namespace BelveNo.Recorder.Graph
{
    /// <summary>
    /// DVB-C form of the BDA graph; each tune fills the default locator from an IDvbCTransponder.
    /// </summary>
    public class DvbCGraph : BdaGraphBase
    {
        protected override string TuningSpaceName { get { return "DVBC TuningSpace (BELVENO)"; } }

        protected override ITuningSpace CreateTuningSpace(string tuningSpaceName)
        {
            IDVBTuningSpace tuningSpace = (IDVBTuningSpace)new DVBTuningSpace();
            tuningSpace.put_UniqueName(tuningSpaceName);
            tuningSpace.put_FriendlyName(tuningSpaceName);
            tuningSpace.put__NetworkType(typeof(DVBCNetworkProvider).GUID);
            tuningSpace.put_SystemType(DVBSystemType.Cable);

            IDVBCLocator locator = (IDVBCLocator)new DVBCLocator();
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
            return tuningSpace is IDVBTuningSpace;
        }

        protected override bool TuneService(Satellite satellite, ITransponder transponder, ITuning tuning)
        {
            var dvbCTransponder = transponder as IDvbCTransponder;
            if (dvbCTransponder == null)
            {
                throw new ArgumentException("Not a DVB-C transponder", "transponder");
            }

            ILocator locator;
            this.TuningSpace.get_DefaultLocator(out locator);
            locator.put_CarrierFrequency(dvbCTransponder.Frequency);
            locator.put_SymbolRate(dvbCTransponder.SymbolRate);
            locator.put_Modulation((ModulationType)dvbCTransponder.Modulation);
            locator.put_InnerFECRate((BinaryConvolutionCodeRate)dvbCTransponder.InnerFecRate);
            locator.put_OuterFECRate((BinaryConvolutionCodeRate)dvbCTransponder.OuterFecRate);
            SetDvbTuneRequest(locator, tuning);
            Logger.Verbose("Tuning to {0} {1} {2}", dvbCTransponder.Frequency, dvbCTransponder.SymbolRate, dvbCTransponder.Modulation);
            return SubmitTuneRequest(satellite, transponder, tuning);
        }
    }
}
