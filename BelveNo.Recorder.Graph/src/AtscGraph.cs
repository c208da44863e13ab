using System;
using DirectShowLib;
using DirectShowLib.BDA;
using BelveNo.Common.Logging;
using BelveNo.Recorder.DataContracts;
using BelveNo.Recorder.Entities;

namespace BelveNo.Recorder.Graph
{
    /// <summary>
    /// ATSC form of the BDA graph; each tune sets the physical channel (and the frequency when
    /// known) of the default locator from an IAtscTransponder.
    /// </summary>
    public class AtscGraph : BdaGraphBase
    {
        protected override string TuningSpaceName { get { return "ATSC TuningSpace (BELVENO)"; } }

        protected override ITuningSpace CreateTuningSpace(string tuningSpaceName)
        {
            IATSCTuningSpace tuningSpace = (IATSCTuningSpace)new ATSCTuningSpace();
            tuningSpace.put_UniqueName(tuningSpaceName);
            tuningSpace.put_FriendlyName(tuningSpaceName);
            tuningSpace.put__NetworkType(typeof(ATSCNetworkProvider).GUID);

            IATSCLocator locator = (IATSCLocator)new ATSCLocator();
            locator.put_CarrierFrequency(-1);
            locator.put_PhysicalChannel(-1);
            locator.put_Modulation(ModulationType.Mod8Vsb);
            tuningSpace.put_DefaultLocator((ILocator)locator);
            return tuningSpace;
        }

        protected override bool IsCorrectTuningSpace(ITuningSpace tuningSpace)
        {
            return tuningSpace is IATSCTuningSpace;
        }

        protected override bool TuneService(Satellite satellite, ITransponder transponder, ITuning tuning)
        {
            var atscTransponder = transponder as IAtscTransponder;
            if (atscTransponder == null)
            {
                throw new ArgumentException("Not an ATSC transponder", "transponder");
            }

            ILocator locator;
            this.TuningSpace.get_DefaultLocator(out locator);
            IATSCLocator atscLocator = (IATSCLocator)locator;
            atscLocator.put_PhysicalChannel(atscTransponder.PhysicalChannel);
            atscLocator.put_CarrierFrequency(atscTransponder.Frequency > 0 ? atscTransponder.Frequency : -1);
            atscLocator.put_Modulation((ModulationType)atscTransponder.Modulation);
            atscLocator.put_SymbolRate(atscTransponder.SymbolRate);

            SetDvbTuneRequest(locator, tuning);
            Logger.Verbose("Tuning to channel {0} ({1})", atscTransponder.PhysicalChannel, atscTransponder.Frequency);
            return SubmitTuneRequest(satellite, transponder, tuning);
        }
    }
}
