/*
 * Holds one configuration entry as a string key with a string value.
 */
using BelveNo.Common;
using BelveNo.Common.Logging;

namespace BelveNo.Recorder.Business.Data
{
  public class Configuration
  {
    public string ConfigKey { get; set; }

    public string Value { get; set; }
  }
}
