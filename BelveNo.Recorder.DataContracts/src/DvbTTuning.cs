/*
 * Carries one DVB-T service as plain settable properties: its identity (ONID, TSID, SID), its
 * terrestrial transponder parameters (bandwidth, low-priority FEC, guard interval, transmission
 * mode, hierarchy) and its guide-grabbing options. Implementing both ITuning and IDvbTTransponder
 * lets it serve as a service tuning or as a bare transponder. ToString formats it through
 * DvbTTransponder.
 */
namespace BelveNo.Recorder.DataContracts
{
   using System;

   /// <summary>
   /// Describes a DVB-T transponder with tuning criteria and tuning to audio/video streams on it.
   /// </summary>
   public class DvbTTuning : ITuning, IDvbTTransponder
   {
       public Guid DvbTTuningId { get; set; }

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

       public int Bandwidth { get; set; }

       public FecCodeRate LPInnerFecRate { get; set; }

       public GuardInterval GuardInterval { get; set; }

       public TransmissionMode TransmissionMode { get; set; }

       public HAlpha HierarchyAlpha { get; set; }

       public bool GrabEpg { get; set; }

       public bool IncludeInEpg { get; set; }

       public int EpgPid { get; set; }

       public int? TextEncodingCodePage { get; set; }

       public override string ToString()
       {
           return DvbTTransponder.ToString((IDvbTTransponder)this);
       }

       public object Clone()
       {
           // The copy is shallow, but every field is a value type, a nullable int or a string, so
           // edits to one instance's properties do not show on the other.
           return this.MemberwiseClone();
       }
   }
}
