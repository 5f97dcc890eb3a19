/*
 * Copy options that match ClipboardPasteOptions number for number by name; value 4 (AsLink there)
 * is absent.
 */
namespace FarPoint.Win.Spread
{
	public enum ClipboardCopyOptions
	{
		All = 0,
		Values = 1,
		Formatting = 2,
		Formulas = 3,
		AsString = 5,
		AsStringSkipHidden = 6
	}
}
