using System;

namespace BelveNo.Business
{
  public static class ConfigurationFacade
  {
    public static int? GetIntValue(string module, string key, bool isGlobalSetting)
    {
      using (var session = new UpdateSession(false))
      {
        return new IntegerSettingReader(session).ReadIntSetting(module, key, isGlobalSetting);
      }
    }
  }
}
