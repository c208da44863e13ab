/*
 * Reads satellite definitions and their DVB-S transponders from an XML file and serves them by
 * orbital position. Both public members reload the whole file on every call, clearing the cached
 * list first, so results reflect the file as it is now. Load logs and swallows file and format
 * errors, keeping whatever was parsed before the error. A bad transponder element is skipped with
 * a warning, but a bad satellite position ends the rest of the load.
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
  public class SatelliteConfigs : ISatelliteConfigs
  {
    #region Private fields

    private string _satellitesXmlPath;
    private List<SatelliteConfig> _satelliteConfigs = new List<SatelliteConfig>();

    #endregion

    #region Constructor

    /// <summary>
    /// With no path, Load passes null to XmlDocument.Load, which throws; that is logged, and both
    /// public members then give empty results.
    /// </summary>
    public SatelliteConfigs()
    {
    }

    public SatelliteConfigs(string satellitesXmlPath)
    {
      _satellitesXmlPath = satellitesXmlPath;
    }

    #endregion

    #region Public properties

    /// <summary>
    /// Returns the internal list itself, so the next read of this property or call to
    /// GetTransponders clears it.
    /// </summary>
    public IList<SatelliteConfig> AllSatelliteConfigs
    {
      get
      {
        Load(_satellitesXmlPath);
        return _satelliteConfigs;
      }
    }

    #endregion

    #region Public methods

    /// <summary>
    /// The first config whose position matches wins, so a later duplicate position in the XML is
    /// never reached. An unknown position gives a new empty list.
    /// </summary>
    public IList<ITransponder> GetTransponders(Satellite satellite)
    {
      Load(_satellitesXmlPath);

      foreach (var config in _satelliteConfigs)
      {
        if (config.OrbitalPosition == satellite.OrbitalPosition)
        {
          return config.Transponders;
        }
      }
      return new List<ITransponder>();
    }

    #endregion

    #region Private methods

    private void Load(string satellitesXmlPath)
    {
      try
      {
        // Clearing first means a failed load leaves only the satellites parsed before the error.
        _satelliteConfigs.Clear();

        XmlDocument xmldoc = new XmlDocument();
        xmldoc.Load(satellitesXmlPath);
        XPathNavigator navigator = xmldoc.CreateNavigator();
        XPathNodeIterator iterator = navigator.Select("/satellites/sat");
        while (iterator.MoveNext())
        {
          SatelliteConfig config = ParseSatellite(iterator.Current);
          _satelliteConfigs.Add(config);
        }
      }
      catch (Exception ex)
      {
        Logger.Error("Failed to load satellites XML: " + ex.Message);
      }
    }

    private SatelliteConfig ParseSatellite(XPathNavigator navigator)
    {
      SatelliteConfig config = new SatelliteConfig();
      // The position attribute is required: a missing or non-numeric value throws here, outside
      // the per-transponder catch, so Load's catch ends the whole load.
      config.OrbitalPosition = int.Parse(navigator.GetAttribute("position", String.Empty));
      config.Name = navigator.GetAttribute("name", String.Empty);

      XPathNodeIterator iterator = navigator.Select("transponder");
      while (iterator.MoveNext())
      {
        try
        {
          DvbSTransponder transponder = new DvbSTransponder();
          transponder.OrbitalPosition = config.OrbitalPosition;
          transponder.Frequency = int.Parse(iterator.Current.GetAttribute("frequency", String.Empty));
          // Integer division by 1000 drops any remainder, e.g. 27500000 becomes 27500 and 27500999
          // also becomes 27500.
          transponder.SymbolRate = int.Parse(iterator.Current.GetAttribute("symbol_rate", String.Empty)) / 1000;
          // Only the exact text "1" marks DVB-S2; any other value, or none, leaves it false.
          transponder.IsDvbS2 = iterator.Current.GetAttribute("system", String.Empty) == "1";

          // The optional attributes go through ParseIntAttribute, so a missing or non-numeric
          // value acts as 0. A number outside a switch's cases leaves that property at its
          // default.
          int pol = ParseIntAttribute(iterator, "polarization", 0);
          switch (pol)
          {
            case 0: transponder.SignalPolarisation = SignalPolarisation.LinearH;
              break;
            case 1: transponder.SignalPolarisation = SignalPolarisation.LinearV;
              break;
            case 2: transponder.SignalPolarisation = SignalPolarisation.CircularL;
              break;
            case 3: transponder.SignalPolarisation = SignalPolarisation.CircularR;
              break;
          }

          int fec = ParseIntAttribute(iterator, "fec_inner", 0);
          switch (fec)
          {
            case 0: transponder.InnerFecRate = FecCodeRate.BdaBcsUndefined;
              break;
            case 1: transponder.InnerFecRate = FecCodeRate.Rate1_2;
              break;
            case 2: transponder.InnerFecRate = FecCodeRate.Rate2_3;
              break;
            case 3: transponder.InnerFecRate = FecCodeRate.Rate3_4;
              break;
            case 4: transponder.InnerFecRate = FecCodeRate.Rate5_6;
              break;
            case 5: transponder.InnerFecRate = FecCodeRate.Rate7_8;
              break;
            case 6: transponder.InnerFecRate = FecCodeRate.Rate8_9;
              break;
            case 7: transponder.InnerFecRate = FecCodeRate.Rate3_5;
              break;
            case 8: transponder.InnerFecRate = FecCodeRate.Rate4_5;
              break;
            case 9: transponder.InnerFecRate = FecCodeRate.Rate9_10;
              break;
          }
          int mod = ParseIntAttribute(iterator, "modulation", 0);
          switch (mod)
          {
            case 0: transponder.Modulation = Modulation.BdaModNotSet;
              break;
            case 1: transponder.Modulation = Modulation.ModQpsk;
              break;
            case 2: transponder.Modulation = Modulation.Mod8psk;
              break;
            case 3: transponder.Modulation = Modulation.ModNbcQpsk;
              break;
          }
          // Roll-off and pilot are read only for DVB-S2; DVB-S transponders keep their defaults.
          if (transponder.IsDvbS2)
          {
            int roll = ParseIntAttribute(iterator, "rolloff", 0);
            switch (roll)
            {
              case 0: transponder.RollOff = RollOff.Factor35;
                break;
              case 1: transponder.RollOff = RollOff.Factor25;
                break;
              case 2: transponder.RollOff = RollOff.Factor20;
                break;
              case 3: transponder.RollOff = RollOff.Autodetect;
                break;
            }
            int pilot = ParseIntAttribute(iterator, "pilot", 0);
            switch (pilot)
            {
              case 0: transponder.Pilot = Pilot.Off;
                break;
              case 1: transponder.Pilot = Pilot.On;
                break;
              case 2: transponder.Pilot = Pilot.Autodetect;
                break;
              default: break;
            }
          }
          config.Transponders.Add(transponder);
        }
        catch
        {
          // A missing or non-integer frequency or symbol_rate lands here. The transponder is
          // dropped and parsing goes on with the next one.
          Logger.Warn("Skipping bad transponder in Satellites.xml: {0}", iterator.Current.OuterXml);
        }
      }
      return config;
    }

    /// <summary>
    /// Returns defaultValue for a missing, empty or non-integer attribute instead of throwing, e.g.
    /// "abc" gives 0 with a default of 0.
    /// </summary>
    private int ParseIntAttribute(XPathNodeIterator iterator, string attr, int defaultValue)
    {
      string str = iterator.Current.GetAttribute(attr, String.Empty);
      if (!String.IsNullOrEmpty(str))
      {
        int result;
        if (int.TryParse(str, out result))
        {
          return result;
        }
      }
      return defaultValue;
    }

    #endregion
  }
}
