using System;
using System.Configuration;
using System.IO;

namespace TAX.HTKK.Utilities.Core
{
    /// <summary>
    /// Folders of an installation. ROOT is the folder of HTKK.exe unless the application setting
    /// "HTKK.Root" names another; below it live Project (form catalogue and messages, the working
    /// folder of the program), InterfaceIni (catalogues), InterfaceTemplates (form templates and
    /// schemas), DataFiles (one folder of saved declarations per tax code) and Log.
    /// </summary>
    public static class HTKKConfig
    {
        public static string ROOT = RootFolder();
        public static string PROJECT = Path.Combine(ROOT, "Project");
        public static string DATAFILES = Path.Combine(ROOT, "DataFiles");
        public static string INTERFACE_INI = Path.Combine(ROOT, "InterfaceIni");
        public static string INTERFACE_TEMPLATE = Path.Combine(ROOT, "InterfaceTemplates");
        public static string LOGFILES = Path.Combine(ROOT, "Log");
        /// <summary>Joins a form's class name to its template version to name its business class.</summary>
        public static string APP_PREFIX = "_";

        private static string RootFolder()
        {
            string root = null;
            try
            {
                root = ConfigurationManager.AppSettings["HTKK.Root"];
            }
            catch (ConfigurationException)
            {
            }
            if (string.IsNullOrEmpty(root))
                root = AppDomain.CurrentDomain.BaseDirectory;
            return Path.GetFullPath(root);
        }
    }
}
