/*
 * Carries one DVB-C service as plain settable properties: its identity (ONID, TSID, SID), its
 * cable transponder parameters and its guide-grabbing options. Implementing both ITuning and
 * IDvbCTransponder lets the same object be passed as a service tuning or as a bare transponder.
 * ToString hands the transponder view to DvbCTransponder for formatting.
 */
namespace BelveNo.Recorder.DataContracts
{
   using System;

   /// <summary>
   /// Describes a DVB-C transponder with tuning criteria and tuning to audio/video streams on it.
   /// </summary>
   public class DvbCTuning : ITuning, IDvbCTransponder
   {
       public Guid DvbCTuningId { get; set; }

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

       public FecCodeRate OuterFecRate { get; set; }

       public int SymbolRate { get; set; }

       public bool GrabEpg { get; set; }

       public bool IncludeInEpg { get; set; }

       public int EpgPid { get; set; }

       public int? TextEncodingCodePage { get; set; }

       public override string ToString()
       {
           return DvbCTransponder.ToString((IDvbCTransponder)this);
       }

       public object Clone()
       {
           // MemberwiseClone gives a shallow copy. Every field here is a value type, a nullable
           // int or a string, so setting a property on the copy never changes the original.
           return this.MemberwiseClone();
       }
   }
}
