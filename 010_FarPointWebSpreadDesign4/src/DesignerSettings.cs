/*
 * Holds the designer's user preferences in a name-keyed dictionary seeded with defaults, plus a
 * recent-file list, and persists both under the current user's registry hive. The constructor
 * records each default together with its runtime type. LoadSettings later uses that type to turn
 * registry values back into typed values, and it ignores registry names that have no default. The
 * typed properties read and write the same dictionary entries, casting on read. SaveSettings
 * writes every entry back, and CopyFrom replaces all state with that of another instance.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Microsoft.Win32;

namespace FarPoint.Web.Spread.Design4
{
    class DesignerSettings
    {
        internal const string SettingKey = @"Software\FarPoint\Spread Web\V4.0";
        internal const string RecentFilesSubKeyName = @"Software\FarPoint\Spread Web\V4.0\RecentFileList";
        internal const string StartupSubKeyName = @"Software\FarPoint\Spread Web\V4.0\Startup";
        internal const int DefaultRecentFilesCount = 8;
        internal const string DefaultFpClient = "fpdesign:res:";

        private readonly List<string> _recentFileList = new List<string>();
        private readonly Dictionary<string, object> _startupSettings = new Dictionary<string, object>();
        /// <summary>
        /// Maps each setting name to the type of its default value. It is filled by AddItem and
        /// CopyFrom and read only by LoadSettings to choose a TypeConverter.
        /// </summary>
        private readonly Dictionary<string, Type> _types = new Dictionary<string, Type>();
        

        /// <summary>
        /// Each default goes through AddItem, which uses Dictionary.Add, so every name must be
        /// unique. The default value also fixes the recorded type; for example, RecentFilesCount
        /// becomes Int32 from the constant 8.
        /// </summary>
        public DesignerSettings()
        {
            AddItem("ShowStartupScreen", true);
            AddItem("GeneralToolStrip", true);
            AddItem("CellTypeToolStrip", true);
            AddItem("StyleToolStrip", true);
            AddItem("FormulaToolStrip", true);
            AddItem("StatusStrip", true);
            AddItem("MinablePanel", false);
            AddItem("DoubleClickToHideToolbars", false);
            AddItem("AutoLaunchDesigner", true);
            AddItem("RecentFilesCount", DefaultRecentFilesCount);
            AddItem("FpClient", DefaultFpClient);
            AddItem("ImportedCss", new string[] { });
            AddItem("BaseUrl", "");
            AddItem("SaveSelection", true);
            AddItem("CustomSizeMode", false);
        }

        [Description("Maximum number of Recent Files.")]
        [DefaultValue(DefaultRecentFilesCount)]
        public int MaximumRecentFiles
        {
            get { return (int)_startupSettings["RecentFilesCount"]; }
            // Negative values are clamped to zero, so -3 is stored as 0; no upper bound is
            // applied. The getter unboxes to int, so the stored object must be an Int32.
            set{ _startupSettings["RecentFilesCount"] = value<0?0:value; }
        }

        [Description("The 'fp_client' url used by designer. This may cause unexpected results.")]
        [DefaultValue(DefaultFpClient)]
        public string FpClient
        {
            get { return (string)_startupSettings["FpClient"]; }
            // Null or empty input resets to the default prefix instead of storing an empty string.
            set { _startupSettings["FpClient"] = string.IsNullOrEmpty(value) ? DefaultFpClient : value; }
        }

        [Description("The imported css files of designer.")]
        public string[] ImportedCss
        {
            get { return (string[])_startupSettings["ImportedCss"]; }
            set { _startupSettings["ImportedCss"] = value; }
        }

        [Description("The base url for relative resources.")]
        [DefaultValue("")]
        public string BaseUrl
        {
            get { return (string)_startupSettings["BaseUrl"]; }
            set
            {
                // Empty input clears the value to "" without any URL check.
                if (string.IsNullOrEmpty(value))
                {
                    _startupSettings["BaseUrl"] = "";
                    return;
                }
                Uri uri;
                if (Uri.TryCreate(value, UriKind.Absolute, out uri))
                {
                    string s = uri.AbsoluteUri;
                    if (!s.EndsWith("/"))
                    {
                        s += '/';
                    }
                    _startupSettings["BaseUrl"] = s;
                    return;
                }
                // Any other string, including a relative path, throws and leaves the previous
                // value unchanged.
                throw new ArgumentException("BaseUrl must be an absolute url.");
            }
        }

        [Description("Whether save client selection.")]
        [DefaultValue(true)]
        public bool SaveSelection
        {
            get { return(bool) _startupSettings["SaveSelection"]; }
            set{ _startupSettings["SaveSelection"] = value; }
        }

        [Browsable(false)]
        public bool CustomSizeMode
        {
            get { return (bool)_startupSettings["CustomSizeMode"]; }
            set { _startupSettings["CustomSizeMode"] = value; }
        }

        [Browsable(false)]
        public IList<string> RecentFilesList
        {
            // Returns the live list, so whatever callers add or remove here is what SaveSettings
            // writes.
            get { return _recentFileList; }
        }

        [Browsable(false)]
        public IDictionary<string, object> StartupSettings
        {
            // Exposes the underlying dictionary, so entries set through it bypass the clamping and
            // URL checks in the properties.
            get { return _startupSettings; }
        }

        private void AddItem(string name, Type type, object value)
        {
            _startupSettings.Add(name, value);
            _types.Add(name, type);
        }

        private void AddItem(string name, object value)
        {
            // The type is taken from the value itself, so the value must not be null; for example,
            // ImportedCss is recorded as string[].
            AddItem(name, value.GetType(), value);
        }

        public bool LoadSettings()
        {
            try
            {
                using (RegistryKey userKey = Registry.CurrentUser.OpenSubKey(StartupSubKeyName))
                {
                    if (userKey != null)
                    {
                        foreach (string valueName in userKey.GetValueNames())
                        {
                            object value = userKey.GetValue(valueName);
                            // Registry names without a matching default are skipped, as are null
                            // values.
                            if (_startupSettings.ContainsKey(valueName) && value != null)
                            {
                                try
                                {
                                    // The converter for the default's type turns the registry
                                    // value into that type, for example the string "False" into a
                                    // bool. If it cannot convert from the registry value's type,
                                    // the raw value is kept. If conversion throws, the existing
                                    // value stays.
                                    TypeConverter converter = TypeDescriptor.GetConverter(_types[valueName]);
                                    _startupSettings[valueName] = converter != null && converter.CanConvertFrom(value.GetType()) 
                                        ? converter.ConvertFrom(value) : value;
                                }
                                catch
                                {}
                            }
                        }
                    }
                }

                // Recent files are appended to whatever the list already holds, in the order
                // GetValueNames returns them, and empty entries are dropped.
                using (var recentFilelKey = Registry.CurrentUser.OpenSubKey(RecentFilesSubKeyName))
                {
                    if (recentFilelKey != null)
                    {
                        foreach (var valueName in recentFilelKey.GetValueNames())
                        {
                            // A value that is not a string throws here, which ends the whole load
                            // with false.
                            var value = (string) recentFilelKey.GetValue(valueName);
                            if (!string.IsNullOrEmpty(value))
                            {
                                _recentFileList.Add(value);
                            }
                        }
                    }
                }
            }
            catch
            {
                // Any registry failure returns false, and settings read before the failure stay
                // applied.
                return false;
            }
            return true;
        }

        public bool SaveSettings()
        {
            try
            {
                foreach (var setting in _startupSettings)
                {
                    // Registry.SetValue creates the key if it is absent and picks the registry
                    // kind from the .NET type: an int becomes a DWORD, a string[] a multi-string,
                    // and a bool its string form.
                    Registry.SetValue(Registry.CurrentUser.Name + @"\" + StartupSubKeyName, setting.Key,setting.Value);
                }

                if (_recentFileList.Count > 0)
                {
                    for (int i = 0; i < _recentFileList.Count; i++)
                    {
                        // Each entry is named RecentFile followed by its index, so the third file
                        // is written as RecentFile2.
                        Registry.SetValue(Registry.CurrentUser.Name + @"\" + RecentFilesSubKeyName, "RecentFile" + i, _recentFileList[i]);
                    }
                }
                else if (Registry.CurrentUser.OpenSubKey(RecentFilesSubKeyName) != null)
                {
                    // When the list is empty, the whole subkey is deleted instead of being
                    // written.
                    Registry.CurrentUser.DeleteSubKey(RecentFilesSubKeyName);
                }
            }
            catch
            {
                // Any failure returns false, and values written before it stay in the registry.
                return false;
            }
            return true;
        }

        /// <summary>
        /// Clears all three collections and then copies entries one by one. The result is a shallow
        /// copy: the collections are this instance's own, but reference values such as the
        /// ImportedCss array are shared with the source.
        /// </summary>
        public void CopyFrom(DesignerSettings settings)
        {
            _types.Clear();
            _recentFileList.Clear();
            _startupSettings.Clear();
            foreach (var item in settings._types)
            {
                _types[item.Key] = item.Value;
            }
            foreach (var item in settings._startupSettings)
            {
                _startupSettings[item.Key] = item.Value;
            }
            foreach (var s in settings._recentFileList)
            {
                _recentFileList.Add(s);
            }
        }
    }
}
