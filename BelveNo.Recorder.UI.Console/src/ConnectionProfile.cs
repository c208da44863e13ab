using BelveNo.ServiceAgents;

namespace BelveNo.Recorder.UI.Console
{
  /// <summary>
  /// A named recorder server to connect to.
  /// </summary>
  public class ConnectionProfile
  {
    public string Name { get; set; }

    public ServerSettings ServerSettings { get; set; }

    public bool SavePassword { get; set; }
  }
}
