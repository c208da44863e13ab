using System;
using BelveNo.Business.ServiceAgents;

namespace BelveNo.Business.Control.RecorderTuners
{
  /// <summary>
  /// A recorder tuner the core drives through its service.
  /// </summary>
  public class RecorderTuner
  {
    public Guid Id { get; set; }

    public string Name { get; set; }

    public string Version { get; set; }

    public RecorderTunerServiceAgent ServiceAgent { get; set; }
  }
}
