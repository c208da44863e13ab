/*
 * Exposes two read-only application-scoped settings from the configuration group named in the
 * attribute, through one shared synchronized instance; each getter fetches its value by a key
 * taken from StringLookup.Get.
 */
#pragma warning disable 1591

namespace BelveNo.Business.Common {
    
    
    [global::System.Configuration.SettingsGroupNameAttribute("BelveNo.Scheduler.Properties.Settings")]
    internal class WindowsServiceSettings : global::System.Configuration.ApplicationSettingsBase {
        
        /// <summary>
        /// Synchronized wraps the single instance so that concurrent reads through Default are
        /// thread-safe.
        /// </summary>
        private static WindowsServiceSettings defaultInstance = ((WindowsServiceSettings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new WindowsServiceSettings())));
        
        public static WindowsServiceSettings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string ServiceTcpBaseUri {
            get {
                return ((string)(this[StringLookup.Get(-2013746064)]));
            }
        }
        
        /// <summary>
        /// When the configuration supplies no value, this interval falls back to 30 seconds.
        /// </summary>
        [global::System.Configuration.DefaultSettingValueAttribute("30")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public int RecordingSchedulerIntervalSeconds {
            get {
                return ((int)(this[StringLookup.Get(-2013746072)]));
            }
        }
    }
}

#pragma warning restore 1591
