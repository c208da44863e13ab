/*
 * ATSC transponder contract adding a physical channel number and a symbol rate.
 */
using BelveNo.Recorder.Constants;

namespace BelveNo.Recorder.Entities
{
  public interface IAtscTransponder : ITransponder
  {
    int PhysicalChannel { get; set; }
    int SymbolRate { get; set; }
  }
} 
