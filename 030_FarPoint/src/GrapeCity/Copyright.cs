using System;

namespace GrapeCity
{
    /// <summary>
    /// Hides this class from editor member lists, though code can still reference it.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public static class Copyright
    {
        public const string CompanyName = "SOLDENIX";
        public const string AssemblyCompanyName = CompanyName + " inc.";
        public const string ReleaseYear = "2026";

        private const string ReleaseNumberInYear = "4";
        public const string MajorVersion = "19";
        public const string MinorVersion = "1";
        public const string Build = "20264";
        public const string Revision = "0";
        public const string MajorVersionText = MajorVersion + "." + MinorVersion;
        public const string Version = MajorVersion + "." + MinorVersion + "." + Build + "." + Revision;
        public const string FileVersion = MajorVersion + "." + MinorVersion + "." + Build + "." + Revision;
        public const string AssemblySuffixCopyright = "-" + ReleaseYear + " " + CompanyName + " inc.";
        public const string AssemblyCopyright = "Copyright © 2004" + AssemblySuffixCopyright;
        public const string AssemblyProductName = "Spread for .NET";
    }
}
