namespace GrapeCity
{
    /// <summary>
    /// Copyright class. Information for Copyright document.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    internal static class Copyright
    {
        /// <summary>
        /// Company name assembly information.
        /// </summary>
        public const string CompanyName = @"SOLDENIX";

        /// <summary>
        /// Company name used in Version information.
        /// </summary>
        public const string AssemblyCompanyName = @"SOLDENIX inc.";

        /// <summary>
        /// Year.
        /// </summary>
        public const string ReleaseYear = @"2026";

        private const string VersionSuffix = @"4";

        /// <summary>
        /// Main Ver.
        /// </summary>
        public const string MajorVersion = @"19";

        /// <summary>
        /// { "1", "2" }
        /// </summary>
        public const string MinorVersion = @"1";

        /// <summary>
        /// { build }
        /// </summary>
        public const string Build = @"20264";

        /// <summary>
        /// { 0 }
        /// </summary>
        public const string Revision = @"0";

        /// <summary>
        /// { MajorVersion + "." + MinorVersion }
        /// </summary>
        public const string MajorVersionText = @"19.1";

        /// <summary>
        /// { MajorVersion + "." + MinorVersion + "." + Build + "." + Revision }
        /// </summary>
        public const string Version = MajorVersionText + "." + Build +
                                      "." + Revision;

        /// <summary>
        /// Assembly File version
        /// </summary>
        public const string FileVersion = Version;

        /// <summary>
        /// Starts with an empty string, so the result is "-2026 SOLDENIX inc." with no starting
        /// year in front.
        /// </summary>
        public const string AssemblySuffixCopyright = "" + "-" +
                                                       ReleaseYear + " " +
                                                       AssemblyCompanyName;

        /// <summary>
        /// Used in Version information.
        /// </summary>
        public const string AssemblyCopyright = @"Copyright © 2004-2026 SOLDENIX inc.";

        /// <summary>
        /// Product name.
        /// </summary>
        public const string AssemblyProductName = @"Spread for .NET";
    }
}
