/*
 * Reads cable-TV regions and their DVB-C transponders from an XML file and serves them through
 * ICableRegions. Each read of Regions reloads the file, clearing and rebuilding the shared _groups
 * list. GetTransponders only searches that list without loading, so it returns empty lists until
 * Regions has been read at least once. Each /cables/cable element becomes one group, and its
 * transponder children become the group's transponders; malformed transponders are skipped with a
 * warning, and a file that fails to load is only logged.
 */
using System.Collections.Generic;

using BelveNo.Common.Logging;
using BelveNo.DataContracts;
using BelveNo.Recorder.DataContracts;
using BelveNo.Recorder.Constants;
using BelveNo.Recorder.Entities;
using System.Xml.XPath;
using System;
using System.Xml;

namespace BelveNo.Recorder.Business.Tuning.Configuration
{
    public class CableRegions : ICableRegions
    {
        #region Private Fields

        /// <summary>
        /// Stays null when the parameterless constructor is used, so Load then fails and logs an
        /// error instead of throwing.
        /// </summary>
        private string _cableXmlPath;
        /// <summary>
        /// Holds the result of the most recent Load and is replaced on every read of Regions.
        /// </summary>
        private List<TransponderGroup> _groups = new List<TransponderGroup>();

        #endregion

        #region Constructor

        public CableRegions()
        { }

        public CableRegions(string cableXmlPath)
        {
            _cableXmlPath = cableXmlPath;
        }

        #endregion

        #region ICableRegions

        public IList<Region> Regions
        {
            get
            {
                // Reloads the file on each access, so file changes are picked up but every call
                // pays for parsing.
                this.Load(_cableXmlPath);
                List<Region> ret = new List<Region>();
                foreach (TransponderGroup group in _groups)
                {
                    ret.Add(group.Region);
                }
                return ret;
            }
        }

        /// <summary>
        /// Returns the first group whose id matches, or a new empty list for an unknown id or when
        /// nothing has been loaded yet.
        /// </summary>
        public IList<ITransponder> GetTransponders(int regionId)
        {
            foreach (TransponderGroup group in _groups)
            {
                if (group.Region.RegionId == regionId)
                {
                    return group.Transponders;
                }
            }
            return new List<ITransponder>();
        }

        #endregion

        #region Configuration loading

        void Load(string cableXmlPath)
        {
            try
            {
                // Clearing first means a failed load leaves no stale regions from an earlier read.
                _groups.Clear();
                var xmlDoc = new XmlDocument();
                xmlDoc.Load(cableXmlPath);
                XPathNavigator navigator = xmlDoc.CreateNavigator();

                // read all cables - cable
                XPathNodeIterator iterator = navigator.Select("/cables/cable");
                // Region ids are 1-based positions in document order, so the second cable element
                // gets id 2 and ids shift if cables are reordered.
                int locationCounter = 1;
                while (iterator.MoveNext())
                {
                    _groups.Add(ParseLocation(iterator.Current, locationCounter++));
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Failed to load cables XML: " + ex.Message);
            }
        }

        private TransponderGroup ParseLocation(XPathNavigator navigator, int regionId)
        {
            TransponderGroup group = new TransponderGroup(regionId);
            // A missing name attribute yields an empty string rather than null.
            group.Region.Name = navigator.GetAttribute("name", string.Empty);
            XPathNodeIterator iterator = navigator.Select("transponder");
            while (iterator.MoveNext())
            {
                try
                {
                    var transponder = new DvbCTransponder();
                    // Integer division truncates, so frequency 346500 becomes 346; a missing or
                    // non-numeric attribute makes int.Parse throw and the entry is skipped.
                    transponder.Frequency = int.Parse(iterator.Current.GetAttribute("frequency", string.Empty)) / 1000;
                    transponder.SymbolRate = int.Parse(iterator.Current.GetAttribute("symbol_rate", string.Empty)) / 1000;
                    transponder.OuterFecRate = ParseFeqRate(iterator, "fec_outer");
                    transponder.InnerFecRate = ParseFeqRate(iterator, "fec_inner");
                    int modulation;
                    var attrMod = iterator.Current.GetAttribute("modulation", string.Empty);
                    // A missing or non-numeric modulation leaves the value DvbCTransponder already
                    // holds; a number outside 1 to 5 sets NotSet instead.
                    if (!string.IsNullOrEmpty(attrMod) && int.TryParse(attrMod, out modulation))
                    {
                        switch (modulation)
                        {
                            case 1:
                                transponder.Modulation = Modulation.BdaMod16Qam;
                                break;
                            case 2:
                                transponder.Modulation = Modulation.BdaMod32Qam;
                                break;
                            case 3:
                                transponder.Modulation = Modulation.BdaMod64Qam;
                                break;
                            case 4:
                                transponder.Modulation = Modulation.BdaMod128Qam;
                                break;
                            case 5:
                                transponder.Modulation = Modulation.BdaMod256Qam;
                                break;
                            default:
                                transponder.Modulation = Modulation.NotSet;
                                break;
                        }
                    }
                    group.Transponders.Add(transponder);
                }
                catch
                {
                    // Any failure while parsing one transponder drops only that entry and logs its
                    // raw XML; the rest of the region still loads.
                    Logger.Warn("Skipping bad entry in Cables.xml: {0}", iterator.Current.OuterXml);
                }
            }
            return group;
        }

        /// <summary>
        /// Maps codes 1 to 9 onto the rates 1/2 through 9/10, so a value of 3 gives 3/4. A missing,
        /// non-numeric or out-of-range value gives NotSet.
        /// </summary>
        private static FecCodeRate ParseFeqRate(XPathNodeIterator iterator, string attr)
        {
            int fecRateData;
            var attrFecRateData = iterator.Current.GetAttribute(attr, string.Empty);
            if (!string.IsNullOrEmpty(attrFecRateData) &&
                int.TryParse(attrFecRateData, out fecRateData))
            {
                switch (fecRateData)
                {
                    case 1: return FecCodeRate.BdaBCC1_2;
                    case 2: return FecCodeRate.BdaBCC2_3;
                    case 3: return FecCodeRate.BdaBCC3_4;
                    case 4: return FecCodeRate.BdaBCC4_5;
                    case 5: return FecCodeRate.BdaBCC5_6;
                    case 6: return FecCodeRate.BdaBCC6_7;
                    case 7: return FecCodeRate.BdaBCC7_8;
                    case 8: return FecCodeRate.BdaBCC8_9;
                    case 9: return FecCodeRate.BdaBCC9_10;
                }
            }
            return FecCodeRate.NotSet;
        }

        #endregion
    }
}
