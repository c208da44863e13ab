/*
 * Registers the business components in a Funq container and points each tuning-configuration
 * reader at its XML file in the given folder. The four paths are made absolute once, at
 * registration, so a later change of working directory does not move them.
 */
using System.IO;
using BelveNo.Recorder.Business.Common;
using BelveNo.Recorder.Business.Tuning.Configuration;

namespace BelveNo.Recorder.Business.Components
{
  public static class BusinessComponents
  {
    public static void Register(Funq.Container container, string tuningConfigPath)
    {
      string satellitesXmlPath = Path.GetFullPath(Path.Combine(tuningConfigPath, "Satellites.xml"));
      string terrestrialXmlPath = Path.GetFullPath(Path.Combine(tuningConfigPath, "Terrestrial.xml"));
      string cableXmlPath = Path.GetFullPath(Path.Combine(tuningConfigPath, "Cables.xml"));
      string atscXmlPath = Path.GetFullPath(Path.Combine(tuningConfigPath, "Atsc.xml"));

      container.Register<ICardDetector>(c => new CardDetector());
      container.Register<ICardController>(c => new CardController());
      container.Register<IEpgChannelsProvider>(c => new EpgChannelsProvider());
      container.Register<IEpgChecksumCache>(c => new EpgChecksumCache());
      // The lambdas capture the computed paths, so every instance they build reads the same file.
      container.Register<ISatelliteConfigs>(c => new SatelliteConfigs(satellitesXmlPath));
      container.Register<ITerrestrialRegions>(c => new TerrestrialRegions(terrestrialXmlPath));
      container.Register<ICableRegions>(c => new CableRegions(cableXmlPath));
      container.Register<IAtscRegions>(c => new AtscRegions(atscXmlPath));
    }
  }
}
