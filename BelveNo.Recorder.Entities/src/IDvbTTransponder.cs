/*
 * DVB-T transponder contract adding bandwidth, an LP inner FEC rate, guard interval, transmission
 * mode and hierarchy alpha.
 */
using BelveNo.Recorder.Constants;

namespace BelveNo.Recorder.Entities
{
  public interface IDvbTTransponder : ITransponder
  {
    int Bandwidth { get; set; }
    FecCodeRate LPInnerFecRate { get; set; }
    GuardInterval GuardInterval { get; set; }
    TransmissionMode TransmissionMode { get; set; }
    HAlpha HierarchyAlpha { get; set; }
  }
} 
