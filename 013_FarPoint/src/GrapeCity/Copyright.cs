using System.ComponentModel;

namespace GrapeCity
{
  /// <summary>
  /// Common properties for Copyright and Version info.
  /// </summary>
  [EditorBrowsable( EditorBrowsableState.Never )]
  public static class Copyright
  {
    public const string CompanyName = "SOLDENIX";
    public const string AssemblyCompanyName = "SOLDENIX inc.";
    public const string ReleaseYear = $"2026";
    private const string ReleaseNumberInYear = $"4";

    public const string MajorVersion = "19";
    public const string MinorVersion = "1";
    public const string Build = "20264";
    public const string Revision = "0";

    public const string MajorVersionText = MajorVersion + "." + MinorVersion;
    /// <summary>
    /// Build and Revision each add a dotted segment only when non-empty, so the current values give
    /// 19.1.20264.0, while an empty Revision would give 19.1.20264.
    /// </summary>
    public const string Version = MajorVersionText + (Build == null || Build == "" ? "" : "." + Build) + (Revision == null || Revision == "" ? "" : "." + Revision);
    public const string FileVersion = Version;

    public const string AssemblySuffixCopyright = $"-{ReleaseYear} SOLDENIX inc.";
    public const string AssemblyCopyright = "Copyright © 2004-2026 SOLDENIX inc.";

    public const string AssemblyProductName = "Spread for .NET";
  }
}
