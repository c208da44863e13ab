/*
 * DVB-C transponder contract adding an outer FEC code rate and a symbol rate.
 */
using BelveNo.Recorder.Constants;

namespace BelveNo.Recorder.Entities
{
  public interface IDvbCTransponder : ITransponder
  {
    FecCodeRate OuterFecRate { get; set; }
    int SymbolRate { get; set; }
  }
} 
