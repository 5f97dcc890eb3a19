using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace TAX.HTKK.Utilities.Core
{
    public static class Functions
    {
        /// <summary>
        /// Reads a catalogue of InterfaceIni whose Item elements hold "code###text" (optionally
        /// "group###code###text") into a text → code dictionary. A missing file gives an empty
        /// dictionary.
        /// </summary>
        public static Dictionary<string, string> getDictionary(string fileName)
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            string path = Path.Combine(HTKKConfig.INTERFACE_INI, fileName);
            if (!File.Exists(path))
                return dic;
            XmlDocument doc = new XmlDocument();
            doc.Load(path);
            foreach (XmlNode item in doc.GetElementsByTagName("Item"))
            {
                if (item.Attributes["Value"] == null) continue;
                string[] parts = item.Attributes["Value"].Value.Split(new string[] { "###" }, System.StringSplitOptions.None);
                if (parts.Length < 2) continue;
                dic[parts[parts.Length - 1]] = parts[parts.Length - 2];
            }
            return dic;
        }
    }
}
