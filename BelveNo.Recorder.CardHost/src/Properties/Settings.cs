/*
 * Holds the app's settings in one shared instance reached through Default, so every caller reads
 * the same values; LogLevel comes from the "LogLevel" entry and falls back to Verbose when none is
 * configured.
 */
namespace BelveNo.Recorder.CardHost.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "11.0.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        /// <summary>
        /// Synchronized wraps the new instance so access to its values from several threads is
        /// serialized.
        /// </summary>
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Verbose")]
        public global::System.Diagnostics.SourceLevels LogLevel {
            get {
                // The indexer returns an object, so it is cast back to SourceLevels.
                return ((global::System.Diagnostics.SourceLevels)(this["LogLevel"]));
            }
        }
    }
}
