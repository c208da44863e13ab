/*
 * Serializable text for a program in one language: a language code, title, description and a list
 * of credit strings.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BelveNo.Recorder.InternalContracts
{
  [DataContract]
  public class EpgLanguageInfo
  {
    public EpgLanguageInfo()
    {
      // Starts empty for instances built in code.
      this.Credits = new List<string>();
    }

    [DataMember]
    public string LanguageCode { get; set; }

    [DataMember]
    public string Title { get; set; }

    [DataMember]
    public string Description { get; set; }

    [DataMember]
    public List<string> Credits { get; set; }
  }
}
