/*
 * Carries scan choices between ScanController and the UI; Satellites or Regions is filled
 * depending on the selected card's type, and Transponders holds what was picked.
 */
using System;
using System.Collections.Generic;

using BelveNo.Recorder.DataContracts;

namespace BelveNo.Recorder.UI.Process.Scan
{
    [Serializable]
    public class ScanModel
    {
        public List<Card> Cards { get; internal set; }

        public Card SelectedCard { get; set; }

        public IList<Satellite> Satellites { get; internal set; }

        public IList<Region> Regions { get; internal set; }

        public List<ITransponder> Transponders { get; internal set; }
    }
}
