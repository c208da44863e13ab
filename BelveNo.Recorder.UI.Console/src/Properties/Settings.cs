using System.Configuration;
using System.Drawing;

namespace BelveNo.Recorder.UI.Console.Properties
{
  /// <summary>
  /// The console's per-user settings.
  /// </summary>
  internal sealed class Settings : ApplicationSettingsBase
  {
    private static Settings _default = (Settings)Synchronized(new Settings());

    public static Settings Default
    {
      get { return _default; }
    }

    [UserScopedSetting]
    [DefaultSettingValue("0, 0")]
    public Point ConsoleWindowPosition
    {
      get { return (Point)this["ConsoleWindowPosition"]; }
      set { this["ConsoleWindowPosition"] = value; }
    }

    [UserScopedSetting]
    [DefaultSettingValue("0, 0")]
    public Size ConsoleWindowSize
    {
      get { return (Size)this["ConsoleWindowSize"]; }
      set { this["ConsoleWindowSize"] = value; }
    }

    [UserScopedSetting]
    [DefaultSettingValue("")]
    public string LastUsedConnectionProfile
    {
      get { return (string)this["LastUsedConnectionProfile"]; }
      set { this["LastUsedConnectionProfile"] = value; }
    }
  }
}
