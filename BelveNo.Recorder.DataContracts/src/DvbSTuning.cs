/*
 * Carries one DVB-S service as plain settable properties: its identity (ONID, TSID, SID), its
 * satellite transponder parameters (orbital position, polarisation, DVB-S2 roll-off and pilot) and
 * its guide-grabbing options. Implementing both ITuning and IDvbSTransponder lets callers treat it
 * as a service tuning or as a bare transponder. ToString formats it through DvbSTransponder.
 */
namespace BelveNo.Recorder.DataContracts
{
   using System;

   /// <summary>
   /// Describes a DVB-S transponder with tuning criteria and tuning to audio/video streams on it.
   /// </summary>
   public class DvbSTuning : ITuning, IDvbSTransponder
   {
       public Guid DvbSTuningId { get; set; }

       public Guid ServiceId { get; set; }

       public string Name { get; set; }

       public string ProviderName { get; set; }

       public bool IsFreeToAir { get; set; }

       public int? LogicalChannelNumber { get; set; }

       public int ONID { get; set; }

       public int TSID { get; set; }

       public int SID { get; set; }

       public int Frequency { get; set; }

       public FecCodeRate InnerFecRate { get; set; }

       public Modulation Modulation { get; set; }

       public int OrbitalPosition { get; set; }

       public int SymbolRate { get; set; }

       public SignalPolarisation SignalPolarisation { get; set; }

       public bool IsDvbS2 { get; set; }

       public RollOff RollOff { get; set; }

       public Pilot Pilot { get; set; }

       public bool GrabEpg { get; set; }

       public bool IncludeInEpg { get; set; }

       public int EpgPid { get; set; }

       public int? TextEncodingCodePage { get; set; }

       public override string ToString()
       {
           return DvbSTransponder.ToString((IDvbSTransponder)this);
       }

       public object Clone()
       {
           // The shallow copy holds only value-typed fields, nullable ints and strings, so later
           // property changes on the clone or on the original stay separate.
           return this.MemberwiseClone();
       }
   }
}
