/*
 * Holds a cell range that reloads its formula, reports reference errors and raises FormulaChanged.
 */
namespace FarPoint.Win.Spread
{
	public interface ISheetCellRangeSupport
	{
		event ReloadSheetCellRangeEventHandler FormulaChanged;
		bool ReferenceError { get; }
		void ReLoadFormula(RalraNo spread, SheetView ownerSheetView);
	}
}
