using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Xml.Serialization;
using BelveNo.ServiceAgents;

namespace BelveNo.Recorder.UI.Console
{
  /// <summary>
  /// The stored connection profiles, kept in ConnectionProfiles.xml in the folder of the per-user configuration file.
  /// A password is stored only for a profile that asks to save it.
  /// </summary>
  public static class ConnectionProfiles
  {
    private static List<ConnectionProfile> _profiles;

    private static string FilePath
    {
      get
      {
        string userConfigPath = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoamingAndLocal).FilePath;
        return Path.Combine(Path.GetDirectoryName(userConfigPath), "ConnectionProfiles.xml");
      }
    }

    public static IList<ConnectionProfile> GetList()
    {
      if (_profiles == null)
      {
        _profiles = new List<ConnectionProfile>();
        if (File.Exists(FilePath))
        {
          using (StreamReader reader = new StreamReader(FilePath))
          {
            _profiles = (List<ConnectionProfile>)new XmlSerializer(typeof(List<ConnectionProfile>)).Deserialize(reader);
          }
        }
      }
      return _profiles;
    }

    /// <summary>
    /// A profile of the same name is replaced.
    /// </summary>
    public static void Add(ConnectionProfile profile)
    {
      GetList();
      _profiles.RemoveAll(p => String.Equals(p.Name, profile.Name, StringComparison.CurrentCultureIgnoreCase));
      _profiles.Add(profile);
      Save();
    }

    public static void Save()
    {
      List<ConnectionProfile> profiles = new List<ConnectionProfile>();
      foreach (ConnectionProfile profile in GetList())
      {
        ServerSettings settings = profile.ServerSettings;
        profiles.Add(new ConnectionProfile()
        {
          Name = profile.Name,
          SavePassword = profile.SavePassword,
          ServerSettings = new ServerSettings()
          {
            Transport = settings.Transport,
            ServerName = settings.ServerName,
            Port = settings.Port,
            UserName = settings.UserName,
            Password = profile.SavePassword ? settings.Password : null,
            WakeOnLan = settings.WakeOnLan
          }
        });
      }
      Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
      using (StreamWriter writer = new StreamWriter(FilePath))
      {
        new XmlSerializer(typeof(List<ConnectionProfile>)).Serialize(writer, profiles);
      }
    }
  }
}
