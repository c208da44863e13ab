using System;
using System.Collections.Generic;

namespace BelveNo.Business.Common
{
  /// <summary>
  /// Keeps the machine awake and sets wake-up times. Mono has no Windows power calls
  /// (SetThreadExecutionState, waitable timers), so this managed replacement only keeps the
  /// requested wake-up times and the last keep-alive time.
  /// </summary>
  public static class PowerManagement
  {
    private static readonly Dictionary<string, DateTime> _wakeupTimes = new Dictionary<string, DateTime>();

    public static DateTime LastKeepAliveTime { get; private set; }

    public static void ThreadResetStandbyTimer()
    {
      LastKeepAliveTime = DateTime.Now;
    }

    public static void SetWakeupTime(string owner, DateTime wakeupTimeUtc)
    {
      lock (_wakeupTimes)
      {
        _wakeupTimes[owner] = wakeupTimeUtc;
      }
    }

    public static void ClearWakeupTime(string owner)
    {
      lock (_wakeupTimes)
      {
        _wakeupTimes.Remove(owner);
      }
    }
  }
}
