/*
 * Data contract pairing a numeric region ID with a region name.
 */
using System.Runtime.Serialization;

namespace BelveNo.Recorder.Entities
{
  [DataContract]
  public class Region
  {
    [DataMember]
    public int RegionId { get; set; }

    [DataMember]
    public string Name { get; set; }
  }
} 
