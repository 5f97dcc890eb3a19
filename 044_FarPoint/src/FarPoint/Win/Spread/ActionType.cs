/*
 * Editing action kinds: one cell, several cells, or a formula array.
 */
namespace FarPoint.Win.Spread
{
	public enum ActionType
	{
		EditCell = 0,
		EditMultipleCells = 1,
		EditFormulaArray = 2
	}
}
