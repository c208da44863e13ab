/*
 * Data contract carrying a device's name and device path as serialized members.
 */
using System.Runtime.Serialization;

namespace BelveNo.Recorder.Entities
{
  [DataContract]
  public class BdaDeviceInfo
  {
    [DataMember]
    public string Name { get; set; }

    [DataMember]
    public string DevicePath { get; set; }
  }
} 
