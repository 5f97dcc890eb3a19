namespace GrapeCity
{
    using System;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// pack copyright information
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public static class Copyright
    {
        /// <summary>
        /// Gets Company Name
        /// </summary>
        public const string CompanyName = "SOLDENIX";

        /// <summary>
        /// Gets Assembly Company Name
        /// </summary>
        public const string AssemblyCompanyName = "SOLDENIX inc.";

        /// <summary>
        /// Gets Release Year
        /// </summary>
        public const string ReleaseYear = "2026";

        /// <summary>
        /// Gets Product Version
        /// </summary>
        private const string ProductVersion = "4";

        /// <summary>
        /// Gets Major Version
        /// </summary>
        public const string MajorVersion = "19";

        /// <summary>
        /// Gets Minor Version
        /// </summary>
        public const string MinorVersion = "1";

        /// <summary>
        /// Gets Build
        /// </summary>
        public const string Build = "20264";

        /// <summary>
        /// Gets Revision
        /// </summary>
        public const string Revision = "0";

        /// <summary>
        /// Gets Major Version Text
        /// </summary>
        public const string MajorVersionText = MajorVersion + "." + MinorVersion;

        /// <summary>
        /// Gets Version
        /// </summary>
        public const string Version = MajorVersion + "." + MinorVersion + "." + Build + "." + Revision;

        /// <summary>
        /// Gets File Version
        /// </summary>
        public const string FileVersion = MajorVersion + "." + MinorVersion + "." + Build + "." + Revision;

        /// <summary>
        /// Gets Assembly Suffix Copyright
        /// </summary>
        public const string AssemblySuffixCopyright = "-" + ReleaseYear + " " + AssemblyCompanyName;

        /// <summary>
        /// Gets Assembly Copyright
        /// </summary>
        public const string AssemblyCopyright = "Copyright © 2004" + AssemblySuffixCopyright;

        /// <summary>
        /// Gets Assembly Product Name
        /// </summary>
        public const string AssemblyProductName = "Spread for .NET";
    }
}
