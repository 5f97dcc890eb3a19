/// <summary>
/// Holds compile-time string constants about the product: display titles, About and message text,
/// help-file and install-folder fragments, and registry paths. Nothing here is computed at run
/// time. Because every member is const, each use is inlined where it is compiled, so changing a
/// value means rebuilding the code that uses it.
/// </summary>
internal static class ProductStrings     // Spread info
{
    /// <summary>
    /// spread
    /// </summary>
    public const string ProductShortName = @"Spread";
    /// <summary>
    /// for Windows Forms
    /// </summary>
    public const string PlatformSuffix = @"for Windows Forms";
    /// <summary>
    /// Ver.
    /// </summary>
    public const string VersionNumber = @"19.1";
    /// <summary>
    /// Main Ver.
    /// </summary>
    public const string MajorVersion = @"19";
    // Help file top directory
    public const string HtmlHelpRegistryKey = @"Software\Microsoft\Windows\HTML Help";
    /// <summary>
    /// This is the same key as above, under the node where 32-bit registrations appear when the
    /// registry is read natively on 64-bit Windows.
    /// </summary>
    public const string HtmlHelpRegistryKeyWow64 = @"Software\Wow6432Node\Microsoft\Windows\HTML Help";
    // Help file internal directory
    public const string DocsRelativePath = @"Docs\Windows Forms\";
    /// <summary>
    /// The path starts and ends with a backslash, so it can be joined onto a folder that has no
    /// trailing separator and followed directly by a file name.
    /// </summary>
    public const string HelpRelativePath = @"\SpreadWin19\Help\";
    public const string ProductTitle = @"Spread for Windows Forms";
    /// <summary>
    /// Unlike the help path, this starts with a backslash but has no trailing one, so a separator
    /// is needed before anything is appended.
    /// </summary>
    public const string InstallFolderRelativePath = @"\MESCIUS\Spread.NET 19";

    // About
    public const string ProductTitleWithVersion = @"Spread for Windows Forms 19";

    public const string CopyrightNotice = @"Copyright © 2004-2026 SOLDENIX inc.";
    public const string FirstReleaseYear = @"2002";

    // Spread message string
    public const string ProductFullName = @"Spread for Windows Forms 19";
    public const string CopyrightNoticeExtended = @"Copyright © 2004-2026 SOLDENIX inc.";
    /// <summary>
    /// Names with an Alt suffix hold the same text as the unsuffixed name for that year, but they
    /// are separate constants, so editing one does not change the others.
    /// </summary>
    public const string CopyrightSince2003 = @"Copyright © 2003-2026 SOLDENIX inc.";
    public const string CopyrightSince2002 = @"Copyright © 2002-2026 SOLDENIX inc.";
    public const string CopyrightSince2003Alt = @"Copyright © 2003-2026 SOLDENIX inc.";
    public const string CopyrightSince2007 = @"Copyright © 2007-2026 SOLDENIX inc.";
    public const string CopyrightSince2002Alt = @"Copyright © 2002-2026 SOLDENIX inc.";
    public const string CopyrightSince2006 = @"Copyright © 2006-2026 SOLDENIX inc.";
    public const string CopyrightSince2002Alt2 = @"Copyright © 2002-2026 SOLDENIX inc.";
    public const string CopyrightSince2004Alt = @"Copyright © 2004-2026 SOLDENIX inc.";
    public const string CopyrightSince2004Alt2 = @"Copyright © 2004-2026 SOLDENIX inc.";
    public const string CopyrightSince2004Alt3 = @"Copyright © 2004-2026 SOLDENIX inc.";
    public const string CopyrightSince2004Alt4 = @"Copyright © 2004-2026 SOLDENIX inc.";
    public const string CopyrightSince2005 = @"Copyright © 2005-2026 SOLDENIX inc.";
    public const string CopyrightSince2002Alt3 = @"Copyright © 2002-2026 SOLDENIX inc.";

    /// <summary>
    /// This is a relative subkey with no root hive, so whoever reads it supplies the hive. It
    /// embeds the full four-part version, so it must change whenever the version does.
    /// </summary>
    public const string InstallDirRegistryPath = @"FarPoint.Win.Spread\v19.1.20264.0\InstallDir";

    private const string FrameworkVersion = @"4.5";

    public const string DesignerProductName = "Spread Designer for Windows Forms";
}
