/*
 * Builds legacy-configured workbooks and resolves formula function names. LegacyWorkbookFactory
 * turns LegacyBehaviors flags into workbook set settings, UI manager registration, style handling
 * and protection defaults. SpreadFunctionResolver looks names up in built-in, control and
 * older-engine function tables in turn.
 */
using System.Collections.Generic;
using System.Globalization;
using FarPoint.Win.Spread;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet;
using LegacyBehaviors = FarPoint.Win.Spread.LegacyBehaviors;

internal static class LegacyWorkbookFactory
{
    public static SpreadWorkbookImpl CreateWorkbook(RalraNo spread, LegacyBehaviors behavior)
    {
        // True when the CalculationEngine flag is absent, and passed to the workbook set.
        var sBehavior = (behavior & LegacyBehaviors.CalculationEngine) == 0;
        var workbookSet = new CustomWorkbookSet(CultureInfo.CurrentCulture, sBehavior);

        if((behavior & LegacyBehaviors.KeepFormulaOnSetValue)!=0)
            workbookSet.DefaultBehaviors |= GrapeCity.Spreadsheet.Behaviors.KeepFormulaOnSetValue;

        // The control provides its own UI manager when given; otherwise a default
        // SpreadWinUIManager is registered.
        if (spread != null)
            workbookSet.RegisterUIManager(spread.GetUIManager(workbookSet));
        else workbookSet.RegisterUIManager(new SpreadWinUIManager(workbookSet));
        var book = workbookSet.AddSpreadWorkbook((behavior & LegacyBehaviors.Style) != 0);
        // Without the Style flag, a null low-layer compositor is added to the style table and then
        // compositors are rejected.
        if ((behavior & LegacyBehaviors.Style) == 0)
        {
            var bookStyle = (GrapeCity.Spreadsheet.StyleTable)(book).Styles;
            bookStyle.AddLowLayerTableCompositor(null);
            bookStyle.RejectCompositors();
        }
        bool protect = (behavior & LegacyBehaviors.Protect) != 0;
        // With Protect, the Normal style's Locked value is set to the legacy initial value.
        if (protect)
        {
            ((GrapeCity.Spreadsheet.IWorkbook)book).Styles[BuiltInStyle.Normal].Locked = GrapeCity.Spreadsheet.Win.BaseStyleInfo.LOCKED_INITVALUE;
        }

        // The flags are stored on the workbook so later code can read the legacy configuration.
        book.legacyBehaviors = behavior;
        return book;
    }
}

internal sealed class SpreadFunctionResolver : FunctionResolver, IFunctionResolver
{
	/// <summary>
	/// Shared by all resolvers and matched case-insensitively, it also caches null results so an
	/// unknown name is looked up only once; access is serialized by locking it.
	/// </summary>
	private static readonly Dictionary<string, Function> legacyFunctions = new Dictionary<string, Function>(System.StringComparer.OrdinalIgnoreCase);

	Function IFunctionResolver.Resolve(string name)
	{
		// Built-in functions take priority, and the control's table is used only when the name is
		// not found there; a name neither knows is the older engine's function of that name.
		var f = base.Resolve(name);
		if (f == null)
			RalraNo.FunctionTable.TryGetValue(name, out f);
		if (f == null && name != null)
			lock (legacyFunctions)
				if (!legacyFunctions.TryGetValue(name, out f))
				{
					FarPoint.CalcEngine.FunctionInfo info = FarPoint.CalcEngine.Parser.FindFunction(name);
					legacyFunctions[name] = f = info == null ? null : new FunctionInfoAdapter(info);
				}
		return f;
	}

	Function[] IFunctionResolver.Find(string name)
	{
		var funcs = new List<Function>();
        // Control functions come first, then built-in matches; older-engine functions are not
        // offered, and duplicates are kept.
        foreach (var kv in RalraNo.FunctionTable)
            if (MatchIntelliSense(kv.Key, name))
				funcs.Add(kv.Value);
		funcs.AddRange(base.Find(name));
		return funcs.ToArray();
	}
}
