using System.Collections.Generic;
using System.Linq;
using BelveNo.Recorder.Graph.Mdapi;
using BelveNo.Recorder.Graph.TransportStream;

namespace BelveNo.Recorder.Graph
{
    internal partial class MdapiSlot
    {
        /// <summary>
        /// The CA systems of a program, from its own and its streams' CA descriptors, one per
        /// system and ECM PID.
        /// </summary>
        public static List<CA_System82> GetCaSystems(TsProgram tsProgram)
        {
            return tsProgram.CaDescriptors.Concat(tsProgram.Streams.SelectMany(s => s.CaDescriptors))
                .Select(d => new CA_System82() { CA_Typ = (ushort)d.CaSystemId, ECM = (ushort)d.CaPid })
                .Distinct().ToList();
        }
    }
}
