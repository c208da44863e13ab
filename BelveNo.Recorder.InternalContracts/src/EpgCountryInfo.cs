/*
 * Serializable data on a program's country: its country code and parental rating age.
 */
using System.Runtime.Serialization;

namespace BelveNo.Recorder.InternalContracts
{
  [DataContract]
  public class EpgCountryInfo
  {
    [DataMember]
    public string CountryCode { get; set; }

    [DataMember]
    public int ParentalRatingAge { get; set; }
  }
}
