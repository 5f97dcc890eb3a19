/*
 * Print scope: SelectedSheets (0, the default) or EntireWorkbook (1).
 */
namespace FarPoint.Win.Spread
{
	public enum PrintArea
    {
        SelectedSheets,
        EntireWorkbook
    }
}
