// 19.1.20264.0
/// <summary>
/// Version Utility
/// </summary>
internal static class GCVersionUtil
{
    #region Product Release Year Copyright
    public const string AssemblyProductPrefix = "Spread";
    public const string ForWindowsForms = "for Windows Forms";

    // Full Version Text Properties
    public const string MAIN_PRODUCT_VERSION = "19.1";
    // Short Main Version
    public const string MAIN_VERSION = "19";
    #endregion

    #region Windows Help
    /// <summary>
    /// Registry subkeys for HTML Help; on 64-bit Windows, keys of 32-bit applications appear under
    /// the Wow6432Node branch.
    /// </summary>
    public const string WINDOW_HELP_REGISTRYKEY = @"Software\Microsoft\Windows\HTML Help";
    public const string WINDOW_HELP_REGISTRYKEY_WIN64 = @"Software\Wow6432Node\Microsoft\Windows\HTML Help";
    public const string SPREAD_DOCS_FOLDER = @"Docs\Windows Forms\";
    /// <summary>
    /// Concatenated at compile time to "\SpreadWin19\Help\"; the leading and trailing backslashes
    /// let it sit between two path parts.
    /// </summary>
    public const string SPREAD_DOCS_HELP_FOLDER = @"\SpreadWin19\" + "Help" + @"\";
    #endregion

    #region Windows Registry Keys and Values

    /// <summary>
    /// AssemblyInfo uses this as the ink assembly's AssemblyProduct.
    /// </summary>
    public const string AssemblyProduct_Name = "Spread for Windows Forms";
    public const string SPREAD_INSTALLATION_FOLDER = @"\MESCIUS\Spread.NET 19";
    #endregion

    #region Design Time
    /// <summary>
    /// The same product name with the major version appended, unlike AssemblyProduct_Name.
    /// </summary>
    public const string SpreadDesigner_AssemblyProduct_Name = "Spread for Windows Forms 19";
    public const string SpreadDesigner_AssemblyCopyright = "Copyright © 2004-2026 SOLDENIX inc.";
    #endregion

    #region Start Year
    public const string START_YEAR_RELEASE = "2002";
    #endregion

    #region PluginInputMan
    public const string InputMan_AssemblyProduct_Name = "Spread for Windows Forms 19";
    #endregion

    #region For AssemblyCopyright
    public const string AssemblyCopyright              = "Copyright © 2004-2026 SOLDENIX inc.";

            // Add Ribbon
    public const string Ribbon_AssemblyCopyright = "Copyright © 2003-2026 SOLDENIX inc.";
            public const string FarPoint_PluginCalendar_AssemblyCopyright = "Copyright © 2002-2026 SOLDENIX inc.";
            public const string FarPoint_CalcEngine_AssemblyCopyright = "Copyright © 2003-2026 SOLDENIX inc.";
            public const string FarPoint_Win_Chart_AssemblyCopyright = "Copyright © 2007-2026 SOLDENIX inc.";
            public const string FarPoint_Win_Spread_AssemblyCopyright = "Copyright © 2002-2026 SOLDENIX inc.";
            public const string FarPoint_Win_TextRenderer_AssemblyCopyright = "Copyright © 2006-2026 SOLDENIX inc.";
            public const string FarPoint_Win_AssemblyCopyright = "Copyright © 2002-2026 SOLDENIX inc.";
            public const string FarPoint_Win_Spread_Design_Time_AssemblyCopyright = "Copyright © 2004-2026 SOLDENIX inc.";
            public const string FarPoint_Win_Design_AssemblyCopyright = "Copyright © 2004-2026 SOLDENIX inc.";
            public const string FarPoint_Win_Spread_Html_AssemblyCopyright = "Copyright © 2004-2026 SOLDENIX inc.";

            public const string GrapeCity_Win_PluginInputMan_AssemblyCopyright = "Copyright © 2004-2026 SOLDENIX inc.";

            // Companion Ink
            public const string FarPoint_Win_Ink_AssemblyCopyright = "Copyright © 2005-2026 SOLDENIX inc.";

    /// <summary>
    /// Same text as FarPoint_Win_Spread_AssemblyCopyright; the two are separate literals and must
    /// be kept alike by hand.
    /// </summary>
    public const string SPREAD_ASSEMBLY_COPYRIGHT = "Copyright © 2002-2026 SOLDENIX inc.";
    #endregion

    public const string SPREAD_PATH_INSTALL = @"FarPoint.Win.Spread\v19.1.20264.0\InstallDir";
    private const string DOT_NET_FRAME_WORK = "4.5";
    public const string StandAlone_AssemblyTitle = "Spread Designer for Windows Forms";

}
