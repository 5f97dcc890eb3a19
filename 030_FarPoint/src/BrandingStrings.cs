internal static class BrandingStrings
{
    public const string ProductName = "Spread";
    public const string ProductEdition = "for Windows Forms";
    public const string VersionNumber = "19.1";
    /// <summary>
    /// MajorVersion repeats the part of VersionNumber before the dot, and InstallDirRegistryValue
    /// embeds the same two parts, so all three must change together.
    /// </summary>
    public const string MajorVersion = "19";
    public const string HtmlHelpRegistryKey = @"Software\Microsoft\Windows\HTML Help";
    /// <summary>
    /// Differs from HtmlHelpRegistryKey only by the Wow6432Node segment, the branch under which
    /// 64-bit Windows keeps the registry view seen by 32-bit processes.
    /// </summary>
    public const string HtmlHelpRegistryKeyWow64 = @"Software\Wow6432Node\Microsoft\Windows\HTML Help";
    public const string DocsFolder = @"Docs\Windows Forms\";
    /// <summary>
    /// HelpFolder and InstallFolderName start with a backslash, and DocsFolder and HelpFolder end
    /// with one, so joining them onto a root that already ends in a separator yields a doubled
    /// backslash.
    /// </summary>
    public const string HelpFolder = @"\SpreadWin19\Help\";
    public const string ProductDisplayName = "Spread for Windows Forms";
    public const string InstallFolderName = @"\MESCIUS\Spread.NET 19";
    public const string ProductFullName = "Spread for Windows Forms 19";
    public const string Copyright2004 = "Copyright © 2004-2026 SOLDENIX inc.";
    public const string FirstReleaseYear = "2002";
    public const string ProductTitle = "Spread for Windows Forms 19";
    public const string Copyright2004Notice = "Copyright © 2004-2026 SOLDENIX inc.";
    public const string Copyright2003 = "Copyright © 2003-2026 SOLDENIX inc.";
    public const string Copyright2002 = "Copyright © 2002-2026 SOLDENIX inc.";
    public const string Copyright2003Notice = "Copyright © 2003-2026 SOLDENIX inc.";
    public const string Copyright2007 = "Copyright © 2007-2026 SOLDENIX inc.";
    public const string Copyright2002Notice = "Copyright © 2002-2026 SOLDENIX inc.";
    public const string Copyright2006 = "Copyright © 2006-2026 SOLDENIX inc.";
    public const string Copyright2002Legal = "Copyright © 2002-2026 SOLDENIX inc.";
    public const string Copyright2004Legal = "Copyright © 2004-2026 SOLDENIX inc.";
    public const string Copyright2004Footer = "Copyright © 2004-2026 SOLDENIX inc.";
    public const string Copyright2004Text = "Copyright © 2004-2026 SOLDENIX inc.";
    public const string Copyright2004Short = "Copyright © 2004-2026 SOLDENIX inc.";
    public const string Copyright2005 = "Copyright © 2005-2026 SOLDENIX inc.";
    public const string Copyright2002Short = "Copyright © 2002-2026 SOLDENIX inc.";
    public const string InstallDirRegistryValue = @"FarPoint.Win.Spread\v19.1.20264.0\InstallDir";
    public const string DesignerProductName = "Spread Designer for Windows Forms";
}
