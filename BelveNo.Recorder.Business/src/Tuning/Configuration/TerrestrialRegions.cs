/*
 * Reads terrestrial regions and their DVB-T transponders from an XML file. Regions reloads the
 * file on each call and numbers the regions 1, 2, 3 in document order, so a region id is only a
 * position in the file. GetTransponders does not load: it searches the groups from the most recent
 * Regions call, so it finds nothing until Regions has been read. Load errors are logged and keep
 * the groups parsed so far, and a bad transponder is skipped with a warning.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.XPath;
using BelveNo.Recorder.BusinessEntities;
using BelveNo.Recorder.Constants;
using BelveNo.Recorder.Entities;
using BelveNo.Common.Logging;

namespace BelveNo.Recorder.Business.Tuning.Configuration
{
  public class TerrestrialRegions : ITerrestrialRegions
  {
    #region Private fields

    private string _terrestrialXmlPath;
    private List<TransponderGroup> _groups = new List<TransponderGroup>();

    #endregion

    #region Constructor

    public TerrestrialRegions()
    {
    }

    public TerrestrialRegions(string terrestrialXmlPath)
    {
      _terrestrialXmlPath = terrestrialXmlPath;
    }

    #endregion

    #region Public properties

    public IList<Region> Regions
    {
      get
      {
        Load(_terrestrialXmlPath);
        List<Region> regions = new List<Region>();
        foreach (var group in _groups)
        {
          regions.Add(group.Region);
        }
        return regions;
      }
    }

    #endregion

    #region Public methods

    /// <summary>
    /// An id with no matching group, such as 0 or one past the last region, returns a new empty
    /// list rather than null.
    /// </summary>
    public IList<ITransponder> GetTransponders(int regionId)
    {
      foreach (var group in _groups)
      {
        if (group.Region.RegionId == regionId)
        {
          return group.Transponders;
        }
      }
      return new List<ITransponder>();
    }

    #endregion

    #region Private methods

    private void Load(string terrestrialXmlPath)
    {
      try
      {
        _groups.Clear();

        XmlDocument xmldoc = new XmlDocument();
        xmldoc.Load(terrestrialXmlPath);
        XPathNavigator navigator = xmldoc.CreateNavigator();
        XPathNodeIterator iterator = navigator.Select("/locations/terrestrial");
        int regionId = 1;
        while (iterator.MoveNext())
        {
          // regionId++ passes the current id and then advances it, so the first element gets 1.
          _groups.Add(ParseLocation(iterator.Current, regionId++));
        }
      }
      catch (Exception ex)
      {
        Logger.Error("Failed to load terrestrial XML: " + ex.Message);
      }
    }

    private TransponderGroup ParseLocation(XPathNavigator navigator, int regionId)
    {
      TransponderGroup group = new TransponderGroup(regionId);
      group.Region.Name = navigator.GetAttribute("name", String.Empty);

      XPathNodeIterator iterator = navigator.Select("transponder");
      while (iterator.MoveNext())
      {
        try
        {
          DvbTTransponder transponder = new DvbTTransponder();
          // centre_frequency is required and divided by 1000 with integer division, e.g. 474000000
          // becomes 474000. A missing or bad value throws to the catch below.
          transponder.Frequency = int.Parse(iterator.Current.GetAttribute("centre_frequency", String.Empty)) / 1000;
          // The default modulation, kept when constellation is absent, not an integer, or not 0, 2
          // or 3.
          transponder.Modulation = Modulation.ModCoFdmQpsk;
          int bandwidth;
          string bandwidthStr = iterator.Current.GetAttribute("bandwidth", String.Empty);
          if (!string.IsNullOrEmpty(bandwidthStr) && int.TryParse(bandwidthStr, out bandwidth))
          {
            // Stored as 8 minus the attribute, e.g. 0 gives 8, 1 gives 7, 2 gives 6. A missing or
            // bad bandwidth leaves the property at its default.
            transponder.Bandwidth = 8 - bandwidth;
          }
          int constellation;
          string constellationStr = iterator.Current.GetAttribute("constellation", String.Empty);
          if (!string.IsNullOrEmpty(constellationStr) && int.TryParse(constellationStr, out constellation))
          {
            // Value 1 has no case here and keeps the default set above.
            switch (constellation)
            {
              case 0: transponder.Modulation = Modulation.ModQpsk;
                break;
              case 2: transponder.Modulation = Modulation.ModCoFdm16Qam;
                break;
              case 3: transponder.Modulation = Modulation.BdaModNotSet;
                break;
            }
          }

          group.Transponders.Add(transponder);
        }
        catch
        {
          Logger.Warn("Skipping bad entry in Terrestrial.xml: {0}", iterator.Current.OuterXml);
        }
      }
      return group;
    }

    #endregion
  }
}
