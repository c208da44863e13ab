/*
 * Declares the ITransponder base contract (frequency, modulation, inner FEC rate and cloning) and
 * one data contract class for each derived transponder interface. Each class's ToString calls an
 * internal static ToString that takes the interface, so code in the assembly can format other
 * implementations of that interface the same way. All formatting uses the current culture and
 * shows Frequency divided by 1000 as MHz. Clone is MemberwiseClone, a shallow copy of the fields.
 */
using System;
using System.Globalization;
using System.Runtime.Serialization;

using BelveNo.Recorder.Constants;

namespace BelveNo.Recorder.Entities
{
  public interface ITransponder : ICloneable
  {
    int Frequency { get; set; }
    Modulation Modulation { get; set; }
    FecCodeRate InnerFecRate { get; set; }
  }

  [DataContract]
  public class AtscTransponder : IAtscTransponder
  {
    #region IAtscTransponder Members

    [DataMember]
    public int Frequency { get; set; }

    [DataMember]
    public FecCodeRate InnerFecRate { get; set; }

    [DataMember]
    public Modulation Modulation { get; set; }

    [DataMember]
    public int PhysicalChannel { get; set; }

    [DataMember]
    public int SymbolRate { get; set; }

    public override string ToString()
    {
      return ToString(this);
    }

    internal static string ToString(IAtscTransponder transponder)
    {
      // A negative Frequency prints the channel alone: channel 7 with -1 gives CH7, while 177000
      // gives CH7 177.000 MHz.
      if (transponder.Frequency < 0)
        return string.Format(CultureInfo.CurrentCulture, "CH{0}", transponder.PhysicalChannel);
      else
        return string.Format(CultureInfo.CurrentCulture, "CH{0} {1:N3} MHz", transponder.PhysicalChannel, transponder.Frequency / 1000.0);
    }

    #endregion

    #region ICloneable Members

    public object Clone()
    {
      // MemberwiseClone keeps the runtime type, so cloning through ITransponder returns the same
      // concrete class with copied field values.
      return MemberwiseClone();
    }

    #endregion
  }

  [DataContract]
  public class DvbCTransponder : IDvbCTransponder
  {
    #region IDvbCTransponder Members

    [DataMember]
    public int Frequency { get; set; }

    [DataMember]
    public FecCodeRate InnerFecRate { get; set; }

    [DataMember]
    public Modulation Modulation { get; set; }

    [DataMember]
    public FecCodeRate OuterFecRate { get; set; }

    [DataMember]
    public int SymbolRate { get; set; }

    public override string ToString()
    {
      return ToString(this);
    }

    internal static string ToString(IDvbCTransponder transponder)
    {
      // N0 rounds to whole MHz: 346250 shows as 346 MHz and 346750 as 347 MHz.
      return string.Format(CultureInfo.CurrentCulture, "{0:N0} MHz", transponder.Frequency / 1000.0);
    }

    #endregion

    #region ICloneable Members

    public object Clone()
    {
      return MemberwiseClone();
    }

    #endregion
  }

  [DataContract]
  public class DvbSTransponder : IDvbSTransponder
  {
    #region IDvbSTransponder Members

    [DataMember]
    public int OrbitalPosition { get; set; }

    [DataMember]
    public int Frequency { get; set; }

    [DataMember]
    public FecCodeRate InnerFecRate { get; set; }

    [DataMember]
    public Modulation Modulation { get; set; }

    [DataMember]
    public int SymbolRate { get; set; }

    [DataMember]
    public SignalPolarisation SignalPolarisation { get; set; }

    [DataMember]
    public bool IsDvbS2 { get; set; }

    [DataMember]
    public RollOff RollOff { get; set; }

    [DataMember]
    public Pilot Pilot { get; set; }

    public override string ToString()
    {
      return ToString(this);
    }

    internal static string ToString(IDvbSTransponder transponder)
    {
      // A polarisation with no case below leaves the letter empty, so the text ends in a bare
      // slash or slash and S2.
      string polarisation = String.Empty;
      switch (transponder.SignalPolarisation)
      {
        case SignalPolarisation.Horizontal:
          polarisation = "H";
          break;
        case SignalPolarisation.Vertical:
          polarisation = "V";
          break;
        case SignalPolarisation.CircularLeft:
          polarisation = "L";
          break;
        case SignalPolarisation.CircularRight:
          polarisation = "R";
          break;
      }
      // Example under en-US: OrbitalPosition 192, Frequency 11362000, horizontal, S2 gives 19.2E
      // 11,362 MHz/H S2; -50 gives 5.0W. Taking Math.Abs after dividing gives the same digits as
      // before it.
      return string.Format(CultureInfo.CurrentCulture, "{0:N1}{1} {2:N0} MHz/{3}{4}",
        Math.Abs(transponder.OrbitalPosition / 10.0), (transponder.OrbitalPosition < 0) ? "W" : "E",
        transponder.Frequency / 1000.0, polarisation, transponder.IsDvbS2 ? " S2" : String.Empty);
    }

    #endregion

    #region ICloneable Members

    public object Clone()
    {
      return MemberwiseClone();
    }

    #endregion
  }

  [DataContract]
  public class DvbTTransponder : IDvbTTransponder
  {
    #region IDvbTTransponder Members

    [DataMember]
    public int Frequency { get; set; }

    [DataMember]
    public FecCodeRate InnerFecRate { get; set; }

    [DataMember]
    public Modulation Modulation { get; set; }

    [DataMember]
    public int Bandwidth { get; set; }

    [DataMember]
    public FecCodeRate LPInnerFecRate { get; set; }

    [DataMember]
    public GuardInterval GuardInterval { get; set; }

    [DataMember]
    public TransmissionMode TransmissionMode { get; set; }

    [DataMember]
    public HAlpha HierarchyAlpha { get; set; }

    public override string ToString()
    {
      return ToString(this);
    }

    internal static string ToString(IDvbTTransponder transponder)
    {
      // Bandwidth is printed as stored while Frequency is divided by 1000: 522000 with bandwidth 8
      // gives 522.000 MHz/8 MHz.
      return string.Format(CultureInfo.CurrentCulture, "{0:N3} MHz/{1} MHz", transponder.Frequency / 1000.0, transponder.Bandwidth);
    }

    #endregion

    #region ICloneable Members

    public object Clone()
    {
      return MemberwiseClone();
    }

    #endregion
  }
} 
