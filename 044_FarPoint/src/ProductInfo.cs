internal static class ProductInfo
{
    public const string ProductName = "Spread";
    public const string ProductSubtitle = "for Windows Forms";
    public const string ProductVersion = "19.0";
    /// <summary>
    /// Repeats the leading part of ProductVersion, so the two must stay consistent.
    /// </summary>
    public const string ProductMajorVersion = "19";
    /// <summary>
    /// The two help keys differ only by the Wow6432Node segment, which is the 32-bit registry view
    /// on 64-bit Windows.
    /// </summary>
    public const string HelpRegistryKey = @"Software\Microsoft\Windows\HTML Help";
    public const string HelpRegistryKeyWow64 = @"Software\Wow6432Node\Microsoft\Windows\HTML Help";
    /// <summary>
    /// DocsFolder ends with a backslash, HelpFolder starts and ends with one, and BinFolder only
    /// starts with one; this matters when paths are concatenated.
    /// </summary>
    public const string DocsFolder = @"Docs\Windows Forms\";
    public const string HelpFolder = @"\SpreadWin19\Help\";
    /// <summary>
    /// Equals ProductName, a space, then ProductSubtitle.
    /// </summary>
    public const string ProductFullName = "Spread for Windows Forms";
    public const string BinFolder = @"\SpreadWin19\Bin\v19.0.4800.2026";
    /// <summary>
    /// ProductFullName followed by a space and ProductMajorVersion.
    /// </summary>
    public const string ProductNameWithVersion = "Spread for Windows Forms 19";
    public const string ProductYear = "2004";
    /// <summary>
    /// The base file name matches the folder segment used in HelpFolder and BinFolder.
    /// </summary>
    public const string HelpFileName = "SpreadWin19.chm";
    public const string CopyrightNotice = "© SOLDENIX inc. All rights reserved.";
    public const string CopyrightNotice2 = "© SOLDENIX inc. All rights reserved.";
    public const string CopyrightNotice3 = "© SOLDENIX inc. All rights reserved.";
    public const string CopyrightNotice4 = "© SOLDENIX inc. All rights reserved.";
    public const string CopyrightNotice5 = "© SOLDENIX inc. All rights reserved.";
    public const string CopyrightNotice6 = "© SOLDENIX inc. All rights reserved.";
    public const string CopyrightNotice7 = "© SOLDENIX inc. All rights reserved.";
    public const string CopyrightNotice8 = "© SOLDENIX inc. All rights reserved.";
    public const string CopyrightNotice9 = "© SOLDENIX inc. All rights reserved.";
    public const string CopyrightNotice10 = "© SOLDENIX inc. All rights reserved.";
    public const string CopyrightNotice11 = "© SOLDENIX inc. All rights reserved.";
    public const string CopyrightNotice12 = "© SOLDENIX inc. All rights reserved.";
    public const string CopyrightNotice13 = "© SOLDENIX inc. All rights reserved.";
    public const string CopyrightNotice14 = "© SOLDENIX inc. All rights reserved.";
    public const string CopyrightNotice15 = "© SOLDENIX inc. All rights reserved.";
    public const string CopyrightNotice16 = "© SOLDENIX inc. All rights reserved.";
    /// <summary>
    /// Carries the same build string as BinFolder, so both must be changed together.
    /// </summary>
    public const string InstallDirKey = @"FarPoint.Win.Spread\v19.0.4800.2026\InstallDir";
    private const string FrameworkVersion = "4.5";
    public const string DesignerName = "Spread Designer for Windows Forms";
}
