/*
 * Handler signature used by FormulaChanged; it carries ReloadSheetCellRangeFormulaEventArgs.
 */
using System.Runtime.CompilerServices;

namespace FarPoint.Win.Spread
{
	public delegate void ReloadSheetCellRangeEventHandler(object sender, ReloadSheetCellRangeFormulaEventArgs e);
}
