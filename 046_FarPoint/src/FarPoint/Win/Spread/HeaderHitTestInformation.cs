/*
 * Result of a hit test over a header area: seven flags for resize, filter, sort, expansion and
 * note regions, plus row, column and resizing indexes. Code in this assembly fills the internal
 * fields, and the public properties only read them.
 */
namespace FarPoint.Win.Spread;

public class HeaderHitTestInformation
{
	internal bool ColumnResizeHit;

	internal bool RowResizeHit;

	internal bool FilterHit;

	internal bool SortHit;

	internal bool RowExpansionHit;

	internal bool NoteHit;

	internal bool NoteIndicatorHit;

	internal int RowIndex;

	internal int ColumnIndex;

	internal int ResizingColumnIndex;

	internal int ResizingRowIndex;

	public bool InRowResize => RowResizeHit;

	public bool InColumnResize => ColumnResizeHit;

	public bool InFilter => FilterHit;

	public bool InSort => SortHit;

	public bool InRowExpansion => RowExpansionHit;

	public bool InNoteIndicator => NoteIndicatorHit;

	public bool InNote => NoteHit;

	public int Row => RowIndex;

	public int Column => ColumnIndex;

	public int ResizingRow => ResizingRowIndex;

	public int ResizingColumn => ResizingColumnIndex;

	/// <summary>
	/// Every flag starts false and every index starts at -1, so an untouched instance reports no
	/// hit and no row or column.
	/// </summary>
	public HeaderHitTestInformation()
	{
		ColumnResizeHit = false;
		RowResizeHit = false;
		FilterHit = false;
		SortHit = false;
		RowExpansionHit = false;
		NoteHit = false;
		NoteIndicatorHit = false;
		RowIndex = -1;
		ColumnIndex = -1;
		ResizingColumnIndex = -1;
		ResizingRowIndex = -1;
	}
}
