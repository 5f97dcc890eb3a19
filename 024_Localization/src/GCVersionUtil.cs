/// <summary>
///  This is a class for utilities to get product version for release and product installation folder in registry
/// </summary>
internal static class GCVersionUtil
{
	public const string AssemblyCompany_Name = "GrapeCity Inc.";
	// model version of year, for each SP release have to update it
	public const string YEAR_RELEASE = "2022";


	/// <summary>
	/// Forms the last field of both ProductVersion and ProductFileVersion.
	/// </summary>
	public const string FRAME_WORK_VERSION = "0";

	// The subnumber of Spread, sub1 = 2012 
	private const string SUB_NUMBER_RELEASE = "0";
	/// <summary>
	/// Used for product names; MAIN_PRODUCT_VERSION repeats this value as its own literal, so the
	/// two must be edited together.
	/// </summary>
	public const string MAIN_VERSION = "15";
	/// <summary>
	/// Leads both version strings and sits inside the help file name, which therefore reads as the
	/// prefix, then this value, then ".chm".
	/// </summary>
	public const string MAIN_PRODUCT_VERSION = "15.0";
	//---for Windows help -------------------
	public const string WINDOW_HELP_REGISTRYKEY = @"Software\Microsoft\Windows\HTML Help";
	// For 64 bit Machine
	public const string WINDOW_HELP_REGISTRYKEY_WIN64 = @"Software\Wow6432Node\Microsoft\Windows\HTML Help";
	public const string SPREAD_DOCS_FOLDER = @"Docs\Windows Forms\";
	/// <summary>
	/// The leading and trailing backslashes let this be placed between other path parts without
	/// adding separators.
	/// </summary>
	public const string SPREAD_DOCS_HELP_FOLDER = @"\SpreadWin15\Help\";
	//  end help
	// for registry
	public const string AssemblyProduct_Name = "GrapeCity Spread for Windows Forms";
	/// <summary>
	/// Starts with a backslash but does not end with one, so it can be appended to a root folder,
	/// and anything appended after it needs its own separator.
	/// </summary>
	public const string SPREAD_INSTALLATION_FOLDER = @"\GrapeCity\Spread.NET 15";

	public const string NET_FRAME_WORK_VERSION = "4.5";

	public const string SpreadDesigner_AssemblyCopyright = "Copyright ©  2004-2022 " + AssemblyCompany_Name;
	public const string SpreadDesigner_AssemblyProduct_Name = AssemblyProduct_Name + " " + MAIN_VERSION;
	public const string SPREAD_HELP_FILE_NAME = "FarPoint.Win.Spread." + MAIN_PRODUCT_VERSION + ".chm";
	/// <summary>
	/// Appended straight after YEAR_RELEASE with no dot, so both form one version field; a
	/// two-digit value here would lengthen that field.
	/// </summary>
	private const string NUMBER_RELEASE = "5";

	/// <summary>
	/// The result has four dot-separated fields: the two from MAIN_PRODUCT_VERSION, the
	/// year-plus-release field, then FRAME_WORK_VERSION. ProductFileVersion uses the same
	/// expression, so the two differ only if one is edited.
	/// </summary>
	public const string ProductVersion = MAIN_PRODUCT_VERSION +  "." + YEAR_RELEASE + NUMBER_RELEASE + "." + FRAME_WORK_VERSION;
	public const string ProductFileVersion = MAIN_PRODUCT_VERSION +  "." + YEAR_RELEASE + NUMBER_RELEASE + "." + FRAME_WORK_VERSION;

	/// <summary>
	/// Built by the same expression as SpreadDesigner_AssemblyProduct_Name, so the two values are
	/// equal.
	/// </summary>
	public const string InputMan_AssemblyProduct_Name = AssemblyProduct_Name + " " + MAIN_VERSION;

	public const string Ribbon_AssemblyCopyright = "Copyright © 2003-2022 " + AssemblyCompany_Name;
	public const string FarPoint_PluginCalendar_AssemblyCopyright = "Copyright © 2002-2022 " + AssemblyCompany_Name;
	public const string FarPoint_CalcEngine_AssemblyCopyright = "Copyright © 2003-2022 " + AssemblyCompany_Name;
	public const string FarPoint_Win_Chart_AssemblyCopyright = "Copyright © 2007-2022 " + AssemblyCompany_Name;
	public const string FarPoint_Win_Spread_AssemblyCopyright = "Copyright © 2002-2022 " + AssemblyCompany_Name;
	public const string FarPoint_Win_TextRenderer_AssemblyCopyright = "Copyright © 2006-2022 " + AssemblyCompany_Name;
	public const string FarPoint_Win_AssemblyCopyright = "Copyright © 2002-2022 " + AssemblyCompany_Name;
	public const string FarPoint_Win_Spread_Design_Time_AssemblyCopyright = "Copyright © 2004-2022 " + AssemblyCompany_Name;
	public const string FarPoint_Win_Design_AssemblyCopyright = "Copyright © 2004-2022 " + AssemblyCompany_Name;
	public const string FarPoint_Win_Spread_Html_AssemblyCopyright = "Copyright © 2004-2022 " + AssemblyCompany_Name;
	public const string GrapeCity_Win_PluginInputMan_AssemblyCopyright = "Copyright © 2004-2022 " + AssemblyCompany_Name;
	public const string FarPoint_Win_Ink_AssemblyCopyright = "Copyright © 2005-2022 " + AssemblyCompany_Name;

	public const string FarPoint_Localization_AssemblyCopyright = "Copyright © 2004-2022 " + AssemblyCompany_Name;

	// no company name allowed 
	public const string SPREAD_PATH_INSTALL = @"FarPoint.Win.Spread\v"+ ProductVersion + @"\InstallDir";
}
