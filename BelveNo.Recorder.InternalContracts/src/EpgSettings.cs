/*
 * Serializable EPG settings: a country and an array of language codes.
 */
using System.Runtime.Serialization;

namespace BelveNo.Recorder.InternalContracts
{
  [DataContract]
  public class EpgSettings
  {
    [DataMember]
    public string Country { get; set; }

    [DataMember]
    public string[] Languages { get; set; }
  }
}
