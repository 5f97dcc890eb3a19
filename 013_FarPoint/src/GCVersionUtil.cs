/// <summary>
/// Common shared file for Version-related information
/// </summary>
internal static class GCVersionUtil
{
    /// <summary>
    /// The prefix for all assembly products.
    /// </summary>
    public const string AssemblyProductPrefix = "Spread";

    /// <summary>
    /// Assembly product name suffix for Windows Forms.
    /// </summary>
    public const string ForWindowsForms = "for Windows Forms";

    #region  Uninstall

    public const string MAIN_PRODUCT_VERSION = "19.1";
    /// <summary>
    /// Appended after a space to AssemblyProduct_Name, giving "Spread for Windows Forms 19" for the
    /// designer and InputMan product names.
    /// </summary>
    public const string MAIN_VERSION = "19";


    /// <summary>
    /// Relative subkey with no hive. The root key is chosen by whatever code opens it.
    /// </summary>
    public const string WINDOW_HELP_REGISTRYKEY = @"Software\Microsoft\Windows\HTML Help";
    /// <summary>
    /// The same key under Wow6432Node, which is where 32-bit registry views appear on 64-bit
    /// Windows.
    /// </summary>
    public const string WINDOW_HELP_REGISTRYKEY_WIN64 = @"Software\Wow6432Node\Microsoft\Windows\HTML Help";
    /// <summary>
    /// The trailing backslash lets a file or subfolder name be appended directly.
    /// </summary>
    public const string SPREAD_DOCS_FOLDER = @"Docs\Windows Forms\";
    /// <summary>
    /// Leading and trailing backslashes let this join a base path and a file name without adding
    /// separators.
    /// </summary>
    public const string SPREAD_DOCS_HELP_FOLDER = @"\SpreadWin19\Help\";
    /// <summary>
    /// Assembly product name.
    /// </summary>
    public const string AssemblyProduct_Name = AssemblyProductPrefix + " " + ForWindowsForms;
    /// <summary>
    /// COMMON FOLDER for Spread product SETUP ('Spread.Net').
    /// </summary>
    public const string SPREAD_INSTALLATION_FOLDER = @"\MESCIUS\Spread.NET 19";


    /// <summary>
    /// Name of stand-alone Spread Designer.
    /// </summary>
    public const string SpreadDesigner_AssemblyProduct_Name = AssemblyProduct_Name + " " + MAIN_VERSION;

    /// <summary>
    /// Copyright of the stand-alone Spread Designer.
    /// </summary>
    public const string SpreadDesigner_AssemblyCopyright = "Copyright © 2004-2026 SOLDENIX inc.";

    /// <summary>
    /// The start year of release.
    /// </summary>
    public const string START_YEAR_RELEASE = "2002";
    /// <summary>
    /// InputMan product name.
    /// </summary>
    public const string InputMan_AssemblyProduct_Name = AssemblyProduct_Name + " " + MAIN_VERSION;
    /// <summary>
    /// the new version's copy right info is here. 
    /// if a new dll and component is added, the copyright info is here also.
    /// </summary>
    public const string AssemblyCopyright = "Copyright © 2004-2026 SOLDENIX inc.";

    /// <summary>
    /// copyright info
    /// </summary>
    public const string Ribbon_AssemblyCopyright = $"Copyright © 2003-{GrapeCity.Copyright.ReleaseYear} SOLDENIX inc.";

    /// <summary>
    /// copyright info
    /// </summary>
    public const string FarPoint_PluginCalendar_AssemblyCopyright = $"Copyright © 2002-{GrapeCity.Copyright.ReleaseYear} SOLDENIX inc.";
    /// <summary>
    /// copyright info
    /// </summary>
    public const string FarPoint_CalcEngine_AssemblyCopyright = $"Copyright © 2003-{GrapeCity.Copyright.ReleaseYear} SOLDENIX inc.";
    /// <summary>
    /// copyright info
    /// </summary>
    public const string FarPoint_Win_Chart_AssemblyCopyright = $"Copyright © 2007-{GrapeCity.Copyright.ReleaseYear} SOLDENIX inc.";
    /// <summary>
    /// copyright info
    /// </summary>
    public const string FarPoint_Win_Spread_AssemblyCopyright = $"Copyright © 2002-{GrapeCity.Copyright.ReleaseYear} SOLDENIX inc.";
    /// <summary>
    /// copyright info
    /// </summary>
    public const string FarPoint_Win_TextRenderer_AssemblyCopyright = $"Copyright © 2006-{GrapeCity.Copyright.ReleaseYear} SOLDENIX inc.";

    /// <summary>
    /// copyright info.
    /// </summary>
    public const string FarPoint_Win_AssemblyCopyright = $"Copyright © 2002-{GrapeCity.Copyright.ReleaseYear} SOLDENIX inc.";
    /// <summary>
    /// copyright info
    /// </summary>
    public const string FarPoint_Win_Spread_Design_Time_AssemblyCopyright = AssemblyCopyright;
    /// <summary>
    /// copyright info
    /// </summary>
    public const string FarPoint_Win_Design_AssemblyCopyright = AssemblyCopyright;
    /// <summary>
    /// copyright info
    /// </summary>
    public const string FarPoint_Win_Spread_Html_AssemblyCopyright = AssemblyCopyright;
    /// <summary>
    /// copyright info
    /// </summary>
    public const string GrapeCity_Win_PluginInputMan_AssemblyCopyright = AssemblyCopyright;
    /// <summary>
    /// copyright info
    /// </summary>
    public const string FarPoint_Win_Ink_AssemblyCopyright = $"Copyright © 2005-{GrapeCity.Copyright.ReleaseYear} SOLDENIX inc.";

    #endregion  Uninstall

    /// <summary>
    /// General copyright info.
    /// </summary>
    public const string SPREAD_ASSEMBLY_COPYRIGHT = "Copyright © 2002-2026 SOLDENIX inc.";

    /// <summary>
    /// Registry path for Spread installed location.
    /// </summary>
    public const string SPREAD_PATH_INSTALL = @"FarPoint.Win.Spread\v19.1.20264.0\InstallDir";

    /// <summary>
    /// Defines the .NET framework base version value required by Spread Product.
    /// </summary>
    private const string DOT_NET_FRAME_WORK = "4.5";

    /// <summary>
    /// Standalone TITLE ('.exe' program).
    /// </summary>
    public const string StandAlone_AssemblyTitle = "Spread Designer for Windows Forms";
}
