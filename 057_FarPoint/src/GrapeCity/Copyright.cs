using System.ComponentModel;
using System.Reflection;
using System.Runtime.CompilerServices;
namespace GrapeCity
{
    /// <summary>
    /// Hides the class from editor code completion.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public static class Copyright
    {
        public const string CompanyName = "SOLDENIX";
        public const string AssemblyCompanyName = "SOLDENIX inc.";
        public const string ReleaseYear = "2026";
        const string InternalRevision = "4";
        public const string MajorVersion = "19";
        public const string MinorVersion = "1";
        public const string Build = "20264";
        public const string Revision = "0";
        public const string MajorVersionText = $"{MajorVersion}.{MinorVersion}";
        /// <summary>
        /// Joins the four parts with dots in major, minor, build, revision order.
        /// </summary>
        public const string Version = $"{MajorVersion}.{MinorVersion}.{Build}.{Revision}";
        public const string FileVersion = Version;
        public const string AssemblySuffixCopyright = $"-{ReleaseYear} {AssemblyCompanyName}";
        /// <summary>
        /// The suffix adds a dash, the release year and the company name after the fixed start
        /// year, forming a year range.
        /// </summary>
        public const string AssemblyCopyright = $"Copyright © 2004{AssemblySuffixCopyright}";
        public const string AssemblyProductName = "Spread for .NET";
    }
}
