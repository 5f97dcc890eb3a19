/*
 * Creates workbooks set up from LegacyBehaviors flags, and resolves formula functions by combining
 * the built-in resolver with RalraNo.FunctionTable.
 */
using System.Collections.Generic;
using FarPoint.Win.Spread;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Localization;
using GrapeCity.Spreadsheet.UI;
using GrapeCity.Spreadsheet.Win;

internal static class LegacyWorkbookFactory
{
	public static RalraNoWorkbook CreateWorkbook(RalraNo spread, LegacyBehaviors legacyBehaviors)
	{
		// The flag is true when the CalculationEngine bit is clear, and it goes to the workbook
		// set along with the current thread culture.
		bool flag = (legacyBehaviors & LegacyBehaviors.CalculationEngine) == LegacyBehaviors.None;
		AppWorkbookSet workbookSet = new AppWorkbookSet(System.Threading.Thread.CurrentThread.CurrentCulture, flag);
		if ((legacyBehaviors & LegacyBehaviors.KeepFormulaOnSetValue) != LegacyBehaviors.None)
		{
			workbookSet.DefaultBehaviors |= Behaviors.KeepFormulaOnSetValue;
		}
		// The language package is always Japanese, whatever the culture.
		workbookSet.LanguagePackage = LanguagePackage.Japanese;
		// The spread's own UI manager is used when a spread is given; otherwise a default
		// SpreadWinUIManager is used.
		if (spread != null)
		{
			workbookSet.RegisterUIManager(spread.GetUIManager(workbookSet));
		}
		else
		{
			workbookSet.RegisterUIManager(new SpreadWinUIManager(workbookSet));
		}
		RalraNoWorkbook result = workbookSet.AddAppWorkbook((legacyBehaviors & LegacyBehaviors.Style) != LegacyBehaviors.None);
		// Without the Style bit, the table compositors are removed from the workbook styles.
		if ((legacyBehaviors & LegacyBehaviors.Style) == LegacyBehaviors.None)
		{
			CustomSpreadStyles styles = (CustomSpreadStyles)result.Styles;
			styles.AddLowLayerTableCompositor(null);
			styles.RejectCompositors();
		}
		// With the Protect bit, the Normal style's Locked is reset to its initial value.
		if ((legacyBehaviors & LegacyBehaviors.Protect) != LegacyBehaviors.None)
		{
			((IWorkbook)result).Styles[BuiltInStyle.Normal].Locked = BaseStyleInfo.LOCKED_INITVALUE;
		}
		// The flags are kept on the workbook for later lookups.
		result.DefaultLegacyBehaviors = legacyBehaviors;
		return result;
	}
}

internal sealed class LegacyFunctionResolver : GrapeCity.Spreadsheet.Win.FunctionResolver
{
	/// <summary>
	/// Built-in functions win; RalraNo.FunctionTable is consulted only when the base resolver
	/// finds nothing.
	/// </summary>
	public override Function Resolve(string functionName)
	{
		Function result = base.Resolve(functionName);
		if (result == null)
		{
			RalraNo.FunctionTable.TryGetValue(functionName, out result);
		}
		return result;
	}

	/// <summary>
	/// Custom table matches come first, followed by the base matches. No duplicates are removed
	/// here.
	/// </summary>
	public override Function[] Find(string functionName)
	{
		List<Function> functionCollection = new List<Function>();
		foreach (KeyValuePair<string, Function> entry in RalraNo.FunctionTable)
		{
			if (base.MatchIntelliSense(entry.Key, functionName))
			{
				functionCollection.Add(entry.Value);
			}
		}
		functionCollection.AddRange(base.Find(functionName));
		return functionCollection.ToArray();
	}
}
