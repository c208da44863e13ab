/*
 * DVB-S transponder contract adding orbital position, symbol rate, polarisation, an S2 flag,
 * roll-off and pilot settings.
 */
using BelveNo.Recorder.Constants;

namespace BelveNo.Recorder.Entities
{
  public interface IDvbSTransponder : ITransponder
  {
    int OrbitalPosition { get; set; }
    int SymbolRate { get; set; }
    SignalPolarisation SignalPolarisation { get; set; }
    bool IsDvbS2 { get; set; }
    RollOff RollOff { get; set; }
    Pilot Pilot { get; set; }
  }
} 
