/*
 * Viewport hit result with row and column indexes and optional shape details. One internal
 * Sequence2 value decides which of the seven In properties is true, so at most one is true at a
 * time.
 */
namespace FarPoint.Win.Spread;

using GrapeCity.Spreadsheet.Drawing;

public class ViewportHitTestInformation
{
	internal Sequence2 HitKind;

	internal int RowIndex;

	internal int ColumnIndex;

	internal object Payload;

	private HitTestInfo _enhancedShapeInfo;

	public bool InDragFillButton => HitKind == Sequence2.Item1;

	public bool InDragFill => HitKind == Sequence2.Item2;

	public bool InDragDrop => HitKind == Sequence2.Item3;

	public bool InNoteIndicator => HitKind == Sequence2.Item5;

	public bool InNote => HitKind == Sequence2.Item4;

	public bool InShape => HitKind == Sequence2.Item6;

	public bool InReservedLocation => HitKind == Sequence2.Item7;

	public int Row => RowIndex;

	public int Column => ColumnIndex;

	public HitTestInfo EnhancedShapeInfo
	{
		get
		{
			return _enhancedShapeInfo;
		}
		internal set
		{
			_enhancedShapeInfo = value;
		}
	}

	/// <summary>
	/// Defaults to Sequence2.Item0, which none of the In properties test, so all of them report
	/// false; row and column start at -1.
	/// </summary>
	public ViewportHitTestInformation()
	{
		HitKind = Sequence2.Item0;
		RowIndex = -1;
		ColumnIndex = -1;
	}
}
