using System.Configuration;

namespace BelveNo.Recorder.Properties
{
    /// <summary>
    /// The recorder's settings, from the applicationSettings section of its config file.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        private static Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("49943")]
        public int ServiceTcpPort
        {
            get { return (int)this["ServiceTcpPort"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("http://localhost:49946/BelveNo/")]
        public string ServiceHttpBaseUri
        {
            get { return (string)this["ServiceHttpBaseUri"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("net.tcp://localhost:49944/BelveNo/")]
        public string ServiceTcpBaseUri
        {
            get { return (string)this["ServiceTcpBaseUri"]; }
        }
    }
}
