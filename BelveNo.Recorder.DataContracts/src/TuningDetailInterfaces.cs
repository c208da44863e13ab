namespace BelveNo.Recorder.DataContracts
{
   using System;

   /// <summary>
   /// The base ATSC interface.
   /// </summary>
   public interface IAtscTransponder : ITransponder
   {
       /// <summary>
       /// Gets or sets the physical channel.
       /// </summary>
       int PhysicalChannel { get; set; }

       /// <summary>
       /// Gets or sets the symbol rate.
       /// </summary>
       int SymbolRate { get; set; }
   }

   /// <summary>
   /// The base DVB-C interface.
   /// </summary>
   public interface IDvbCTransponder : ITransponder
   {
       /// <summary>
       /// Gets or sets the symbol rate.
       /// </summary>
       int SymbolRate { get; set; }

       /// <summary>
       /// Gets or sets the outer FEC rate.
       /// </summary>
       FecCodeRate OuterFecRate { get; set; }
   }

   /// <summary>
   /// The base DVB-S interface.
   /// </summary>
   public interface IDvbSTransponder : ITransponder
   {
       /// <summary>
       /// Gets or sets the symbol rate.
       /// </summary>
       int SymbolRate { get; set; }

       /// <summary>
       /// Gets or sets the orbital position.
       /// </summary>
       int OrbitalPosition { get; set; }

       /// <summary>
       /// Gets or sets the signal polarisation.
       /// </summary>
       SignalPolarisation SignalPolarisation { get; set; }

       /// <summary>
       /// Gets or sets a value indicating whether the transponder is DVB-S2.
       /// </summary>
       /// <value><c>true</c> if DVB-S2; otherwise, <c>false</c>.</value>
       bool IsDvbS2 { get; set; }

       /// <summary>
       /// Gets or sets the roll off.
       /// </summary>
       /// <value>The roll off.</value>
       RollOff RollOff { get; set; }

       /// <summary>
       /// Gets or sets the pilot.
       /// </summary>
       /// <value>The pilot.</value>
       Pilot Pilot { get; set; }
   }

   /// <summary>
   /// The base DVB-T interface.
   /// </summary>
   public interface IDvbTTransponder : ITransponder
   {
       /// <summary>
       /// Gets or sets the bandwidth.
       /// </summary>
       int Bandwidth { get; set; }

       /// <summary>
       /// Gets or sets the LP inner FEC rate.
       /// </summary>
       FecCodeRate LPInnerFecRate { get; set; }

       /// <summary>
       /// Gets or sets the guard interval.
       /// </summary>
       GuardInterval GuardInterval { get; set; }

       /// <summary>
       /// Gets or sets the transmission mode.
       /// </summary>
       TransmissionMode TransmissionMode { get; set; }

       /// <summary>
       /// Gets or sets the hierarchy alpha.
       /// </summary>
       HAlpha HierarchyAlpha { get; set; }
   }

   /// <summary>
   /// The base transponder interface.
   /// </summary>
   public interface ITransponder : ICloneable
   {
       /// <summary>
       /// Gets or sets the frequency.
       /// </summary>
       int Frequency { get; set; }

       /// <summary>
       /// Gets or sets the modulation.
       /// </summary>
       Modulation Modulation { get; set; }

       /// <summary>
       /// Gets or sets the inner FEC rate.
       /// </summary>
       FecCodeRate InnerFecRate { get; set; }
   }

   /// <summary>
   /// The base service tuning info interface.
   /// </summary>
   public interface ITuning : ITransponder
   {
       /// <summary>
       /// ITuning extends ITransponder, which is ICloneable, so every tuning type must supply
       /// Clone. The DVB classes return a memberwise copy.
       /// </summary>
       string Name { get; set; }

       string ProviderName { get; set; }

       bool IsFreeToAir { get; set; }

       /// <summary>
       /// Nullable, so a missing channel number is null rather than 0. Service and ServiceSummary
       /// carry the same int? type.
       /// </summary>
       int? LogicalChannelNumber { get; set; }

       /// <summary>
       /// ONID, TSID and SID are plain ints with no range check in this interface.
       /// </summary>
       int ONID { get; set; }

       int TSID { get; set; }

       int SID { get; set; }

       /// <summary>
       /// GrabEpg and IncludeInEpg are independent flags. Nothing in this interface ties one to the
       /// other.
       /// </summary>
       bool GrabEpg { get; set; }

       bool IncludeInEpg { get; set; }

       int EpgPid { get; set; }

       /// <summary>
       /// Nullable, so "no code page given" is null rather than 0.
       /// </summary>
       int? TextEncodingCodePage { get; set; }
   }
}
