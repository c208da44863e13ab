/*
 * Serializable state shared by the satellite editor: every DVB-S card, the card being edited with
 * its satellites, and the configs and LNB types offered as choices. The collection setters are
 * internal, so only code in this assembly, such as the controller, replaces them.
 */
using System;
using System.Collections.Generic;
using BelveNo.Recorder.DataContracts;
using BelveNo.Recorder.Entities;
using BelveNo.Recorder.ServiceContracts;

namespace BelveNo.Recorder.UI.Process.Satellites
{
  [Serializable()]
  public class EditSatellitesModel
    {        
      public List<Card> Cards { get; internal set; }

      public Card SelectedCard { get; set; }

      public List<Satellite> Satellites { get; internal set; }

      public SortableBindingList<SatelliteConfig> SatelliteConfigs { get; internal set; }

      public SortableBindingList<LnbType> LnbTypes { get; internal set; }
    }
}
