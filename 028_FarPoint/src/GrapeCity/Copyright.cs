using System.ComponentModel;

namespace GrapeCity
{
    /// <summary>
    /// Copyright Information
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal static class Copyright
    {
        #region CompanyName
        public const string CompanyName = "SOLDENIX";
        public const string AssemblyCompanyName = "SOLDENIX inc.";
        #endregion
        #region LastChangesYear
        public const string ReleaseYear = "2026";
        private const string ReleaseNumberInYear = "4";
        #endregion
        #region Product versions
        public const string MajorVersion = "19";
        public const string MinorVersion = "1";
        public const string Build = "20264";
        public const string Revision = "0";
        public const string MajorVersionText = MajorVersion + "." + MinorVersion;
        /// <summary>
        /// Joins "19", "1", "20264" and "0" into "19.1.20264.0", which serves as both
        /// AssemblyVersion and AssemblyFileVersion.
        /// </summary>
        public const string Version = MajorVersion + "." + MinorVersion + "." + Build + "." + Revision;
        public const string FileVersion = Version;
        #endregion
        #region CopyrightString
        public const string AssemblySuffixCopyright = "-" + ReleaseYear + " " + AssemblyCompanyName;
        /// <summary>
        /// Concatenates the fixed start year with AssemblySuffixCopyright, so changing ReleaseYear
        /// updates only the end of the range.
        /// </summary>
        public const string AssemblyCopyright = "Copyright © 2004" + AssemblySuffixCopyright;
        public const string AssemblyProductName = GCVersionUtil.AssemblyProductPrefix + " for .NET";
        #endregion
    }
}
