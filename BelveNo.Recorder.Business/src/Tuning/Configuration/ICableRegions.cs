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
  /// Interface to cable regions configuration
  /// </summary>
  public interface ICableRegions
  {
    /// <summary>
    /// Gets the list of regions configured.
    /// </summary>
    /// <value>The regions list.</value>
    IList<Region> Regions { get; }

    /// <summary>
    /// Gets the transponders for the given region.
    /// </summary>
    /// <param name="regionId">Identifier of the region.</param>
    /// <returns>A list of transponders.</returns>
    IList<ITransponder> GetTransponders(int regionId);
  }
}
