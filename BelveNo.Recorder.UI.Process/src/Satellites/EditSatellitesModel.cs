/*
 * Holds the state an EditSatellitesController reads and fills: the DVB-S cards, the chosen card,
 * its satellites, and the lists of satellite configs and LNB types to choose from.
 */
using System;
using System.Collections.Generic;

using BelveNo.Recorder.DataContracts;
using BelveNo.Recorder.ServiceProxy.Proxies;

namespace BelveNo.Recorder.UI.Process.Satellites
{
    [Serializable]
    public class EditSatellitesModel
    {
        public List<Card> Cards { get; internal set; }

        public Card SelectedCard { get; set; }

        public List<Satellite> Satellites { get; internal set; }

        public SortableBindingList<SatelliteConfig> SatelliteConfigs { get; internal set; }

        public SortableBindingList<LnbType> LnbTypes { get; internal set; }
    }
}
