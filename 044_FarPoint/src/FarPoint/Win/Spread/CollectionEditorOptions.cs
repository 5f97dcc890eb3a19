/*
 * Collection editor targets Sheets, NamedStyles, AlternatingRow and GroupInfo, numbered 0 to 3.
 */
namespace FarPoint.Win.Spread
{
	public enum CollectionEditorOptions
	{
		Sheets = 0,
		NamedStyles = 1,
		AlternatingRow = 2,
		GroupInfo = 3
	}
}
