using BelveNo.Common.Logging;
using BelveNo.Recorder.DataContracts;
using BelveNo.Recorder.Entities;
using DirectShowLib.BDA;

namespace BelveNo.Recorder.Graph
{
    /// <summary>
    /// The DVB-S graph that the recorder asks for in place of a card's own graph: every kind of
    /// transponder is tuned by its frequency alone.
    /// </summary>
    public class VirtualDvbSGraph : DvbSGraph
    {
        protected override bool TuneService(Satellite satellite, ITransponder transponder, ITuning tuning)
        {
            ILocator locator;
            this.TuningSpace.get_DefaultLocator(out locator);
            locator.put_CarrierFrequency(transponder.Frequency);
            SetDvbTuneRequest(locator, tuning);
            Logger.Verbose("Tuning virtual graph to {0}", transponder.Frequency);
            return SubmitTuneRequest(satellite, transponder, tuning);
        }
    }
}
