/*
 * Serializable LNB type record: a key, a name, two oscillator frequencies and a switch frequency;
 * the public constants hold the KuLinear values and the keys of the KuLinear and custom types.
 */
using System;
using System.Runtime.Serialization;

namespace BelveNo.Recorder.Entities
{
  [DataContract]
  public class LnbType
  {
    #region Public fields

    public const int KuLinearLowOscillatorFrequency = 9750000;
    public const int KuLinearHighOscillatorFrequency = 10600000;
    public const int KuLinearLnbSwitchFrequency = 11700000;

    /// <summary>
    /// Guid values cannot be const, so these keys are static readonly.
    /// </summary>
    public static readonly Guid KuLinearLnbTypeKey = new Guid("0555420B-BD6C-425d-B0F5-9661805A8DCB");
    public static readonly Guid CustomLnbTypeKey = new Guid("C9FA6D1E-4EF2-40c4-9F63-C4C4432FAA44");

    #endregion

    #region Properties

    [DataMember]
    public Guid Key { get; set; }

    [DataMember]
    public string Name { get; set; }

    [DataMember]
    public int LowOscillatorFrequency { get; set; }

    [DataMember]
    public int HighOscillatorFrequency { get; set; }

    [DataMember]
    public int LnbSwitchFrequency { get; set; }

    #endregion
  }
} 
