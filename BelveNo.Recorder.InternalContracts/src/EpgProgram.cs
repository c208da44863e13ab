/*
 * Serializable data for one EPG program: its start and stop times, integer category codes, and
 * optional language and country details.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BelveNo.Recorder.InternalContracts
{
  [DataContract]
  public class EpgProgram
  {
    public EpgProgram()
    {
      // Starts empty; the language and country details stay null until set.
      this.CategoryCodes = new List<int>();
    }

    [DataMember]
    public DateTime StartTimeUtc { get; set; }

    [DataMember]
    public DateTime StopTimeUtc { get; set; }

    [DataMember]
    public List<int> CategoryCodes { get; set; }

    [DataMember]
    public EpgLanguageInfo LanguageInfo { get; set; }

    [DataMember]
    public EpgCountryInfo CountryInfo { get; set; }
  }
}
