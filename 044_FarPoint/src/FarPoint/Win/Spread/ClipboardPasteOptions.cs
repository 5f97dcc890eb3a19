/*
 * Paste options 0 to 7; the names it shares with ClipboardCopyOptions carry the same numbers.
 */
namespace FarPoint.Win.Spread
{
	public enum ClipboardPasteOptions
	{
		All = 0,
		Values = 1,
		Formatting = 2,
		Formulas = 3,
		AsLink = 4,
		AsString = 5,
		AsStringSkipHidden = 6,
		Shape = 7
	}
}
