using System;
using System.ComponentModel;

namespace GrapeCity
{
    /// <summary>
    /// Represents the About informations of the related product.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public static class Copyright
    {
        /// <summary>
        /// Company name.
        /// </summary>
        public const string CompanyName = "SOLDENIX";

        /// <summary>
        /// Company name used in the assembly information.
        /// </summary>
        public const string AssemblyCompanyName = "SOLDENIX inc.";

        /// <summary>
        /// Returns release year of software.
        /// </summary>
        public const string ReleaseYear = "2026";

        /// <summary>
        /// Returns 19.
        /// </summary>
        public const string MajorVersion = "19";

        /// <summary>
        /// Returns 0.
        /// </summary>
        public const string MinorVersion = "0";

        /// <summary>
        /// Returns 2026.
        /// </summary>
        public const string Revision = "2026";

        /// <summary>
        /// Returns 19.0J.
        /// </summary>
        public const string MajorVersionText = "19.0J";

        /// <summary>
        /// Returns the build number.
        /// </summary>
        public const string Build = "4800";

        /// <summary>
        /// 19.0.4800.2026
        /// </summary>
        public const string Version = "19.0.4800.2026";

        /// <summary>
        /// Returns version information of software.
        /// formatted as [MajorVersion].[MinorVersion].[Build].[Revision]
        /// </summary>
        public const string FileVersion = Version;

        /// <summary>
        /// Represents the suffix that indicates assembly copyright. Formatted as "-2026 SOLDENIX inc.".
        /// </summary>
        public const string AssemblySuffixCopyright = "-" + ReleaseYear + " " + AssemblyCompanyName;

        /// <summary>
        /// Represents the notice of copyright in assembly. Formatted as "© SOLDENIX inc. All rights reserved.".
        /// </summary>
        public const string AssemblyCopyright = "© " + AssemblyCompanyName + " All rights reserved.";

        /// <summary>
        /// Product name string used for the assembly information. It is a const, so callers that
        /// use it get the literal compiled into their own assemblies and must be rebuilt to see a
        /// change.
        /// </summary>
        public const string AssemblyProductName = "Spread for .NET";
    }
}
