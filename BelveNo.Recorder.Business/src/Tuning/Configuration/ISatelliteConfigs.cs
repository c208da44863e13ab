using System.Collections.Generic;
using System.Xml.Serialization;
using BelveNo.Common;
using BelveNo.Recorder.Constants;
using BelveNo.Recorder.BusinessEntities;
using BelveNo.Recorder.Entities;
using BelveNo.Recorder.Business.Components;
using BelveNo.Recorders.Common;

namespace BelveNo.Recorder.Business.Tuning.Configuration
{
  /// <summary>
  /// Interface to satellite configuration
  /// </summary>
  public interface ISatelliteConfigs
  {
    /// <summary>
    /// Gets all satellite configs.
    /// </summary>
    /// <value>The all satellite configs.</value>
    IList<SatelliteConfig> AllSatelliteConfigs { get; }

    /// <summary>
    /// Gets the transponders for the given satellite.
    /// </summary>
    /// <param name="satellite">Satellite to get the transponders for.</param>
    /// <returns>A list of transponders.</returns>
    IList<ITransponder> GetTransponders(Satellite satellite);
  }
}
