using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.XPath;
using BelveNo.Common.Logging;
using BelveNo.Recorder.Constants;
using BelveNo.Recorder.Entities;

namespace BelveNo.Recorder.Business.Tuning.Configuration
{
    /// <summary>
    /// ATSC regions read from Atsc.xml: /regions/region (name) with transponder elements
    /// (channel, frequency in Hz). Region ids are numbered from 1 in document order on each load.
    /// </summary>
    public class AtscRegions : IAtscRegions
    {
        private string _atscXmlPath;
        private List<TransponderGroup> _groups = new List<TransponderGroup>();

        public AtscRegions(string atscXmlPath)
        {
            _atscXmlPath = atscXmlPath;
        }

        public IList<Region> Regions
        {
            get
            {
                // Every read reloads the file, as the other region lists do.
                Load(_atscXmlPath);
                List<Region> regions = new List<Region>();
                foreach (TransponderGroup group in _groups)
                {
                    regions.Add(group.Region);
                }
                return regions;
            }
        }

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

        private void Load(string atscXmlPath)
        {
            try
            {
                _groups.Clear();
                XmlDocument xmldoc = new XmlDocument();
                xmldoc.Load(atscXmlPath);
                XPathNodeIterator iterator = xmldoc.CreateNavigator().Select("/regions/region");
                int regionId = 1;
                while (iterator.MoveNext())
                {
                    TransponderGroup group = new TransponderGroup(regionId++);
                    group.Region.Name = iterator.Current.GetAttribute("name", String.Empty);
                    XPathNodeIterator transponders = iterator.Current.Select("transponder");
                    while (transponders.MoveNext())
                    {
                        try
                        {
                            group.Transponders.Add(new AtscTransponder()
                            {
                                PhysicalChannel = int.Parse(transponders.Current.GetAttribute("channel", String.Empty)),
                                Frequency = int.Parse(transponders.Current.GetAttribute("frequency", String.Empty)) / 1000,
                                Modulation = Modulation.ModulationType8Vsb
                            });
                        }
                        catch
                        {
                            Logger.Warn("Skipping bad entry in Atsc.xml: {0}", transponders.Current.OuterXml);
                        }
                    }
                    _groups.Add(group);
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Failed to load ATSC XML: " + ex.Message);
            }
        }
    }
}
