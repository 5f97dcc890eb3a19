using System.Configuration;

namespace CommonUtils.Properties {
    /// <summary>
    /// Where the network addresses of Costanti and RemoteConnections point: applicationSettings of the
    /// program's config file, this machine by default.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase {
        private static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default {
            get {
                return defaultInstance;
            }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("127.0.0.1")]
        public string ServerAddress {
            get {
                return (string)this["ServerAddress"];
            }
        }
    }
}
