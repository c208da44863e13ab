/*
 * Serializable state for the scan screen. Whether Satellites or Regions applies depends on the
 * selected card's type, and Transponders holds the result of the last satellite or region
 * selection. Every property except SelectedCard is set only within this assembly.
 */
using System;
using System.Collections.Generic;

using BelveNo.Recorder.DataContracts;
using BelveNo.Recorder.Entities;
using BelveNo.Recorder.ServiceContracts;

namespace BelveNo.Recorder.UI.Process.Scan
{
    [Serializable()]
    public class ScanModel
    {
        public List<Card> Cards { get; internal set; }

        public Card SelectedCard { get; set; }

        public IList<Satellite> Satellites { get; internal set; }

        public IList<Region> Regions { get; internal set; }

        public List<ITransponder> Transponders { get; internal set; }
    }
}
