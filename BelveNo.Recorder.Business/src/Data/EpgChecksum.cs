/*
 * Pairs an MD5 string with an EPG time as one stored record.
 */
using System;

using BelveNo.Common;
using BelveNo.Common.Logging;

namespace BelveNo.Recorder.Business.Data
{
  public class EpgChecksum
  {
    public string MD5 { get; set; }

    public DateTime EpgTime { get; set; }
  }
}
