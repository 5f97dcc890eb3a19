/*
 * Reads each ConfigKeys setting from appSettings once, when the class is first used, and caches it
 * in an array indexed by the enum value. GetValue serves lookups from that cache.
 */
using System;
using System.Configuration;

namespace AccountManager
{
    public class ConfigReader
    {
        private struct StrucConfigData
        {
            public string Key;
            public string Value;
        }

        private static StrucConfigData[] ConfigData;

        static ConfigReader()
        {
            // The array has one slot per enum member. Indexing by (int)Item only works while the
            // members stay numbered 0 to n-1 without gaps.
            ConfigData = new StrucConfigData[Enum.GetValues(typeof(ConfigKeys)).Length - 1 + 1];
            foreach (ConfigKeys Item in Enum.GetValues(typeof(ConfigKeys)))
            {
                ConfigData[(int)Item].Key = Item.ToString();
                // The setting name is the enum member's name, such as "DBPath". Later changes to
                // the config are not seen.
                ConfigData[(int)Item].Value = ConfigurationManager.AppSettings.Get(Item.ToString());
            }
        }

        public enum ConfigKeys : int
        {
            DBPath,
        }

        public static string GetValue(ConfigKeys Key)
        {
            string Value = ConfigData[(int)Key].Value;
            // A setting missing from appSettings comes back as null, so callers get "" instead.
            if (Value == null)
            {
                Value = "";
            }
            return Value;
        }
    }
}
