/*
 * Cursor shapes for grid regions, resizing, dragging, shape editing and picture cropping, numbered
 * 0 to 47.
 */
namespace FarPoint.Win.Spread
{
	public enum CursorType
	{
		Normal = 0,
		RowResize = 1,
		ColumnResize = 2,
		LockedCell = 3,
		ColumnHeader = 4,
		FilterBar = 5,
		FilterBarHeader = 6,
		ColumnFooter = 7,
		FooterCorner = 8,
		RowHeader = 9,
		DragDropArea = 10,
		Corner = 11,
		TabStrip = 12,
		DragFill = 13,
		RowColumnSplitBar = 14,
		RowSplitBar = 15,
		ColumnSplitBar = 16,
		RowSplitBox = 17,
		ColumnSplitBox = 18,
		TabStripSplitBox = 19,
		RangeGroup = 20,
		TitleBar = 21,
		GrayArea = 22,
		/// <summary>
		/// ColumnOutResize and RowOutResize sit at 23 and 24, away from RowResize and ColumnResize
		/// at 1 and 2.
		/// </summary>
		ColumnOutResize = 23,
		RowOutResize = 24,
		DragFillSeries = 25,
		Duplicate = 26,
		Move = 27,
		Moving = 28,
		Rotate = 29,
		Rotating = 30,
		AdjustmentArrow = 31,
		Unavailable = 32,
		ShapeNodeMove = 33,
		ShapeNodeAdd = 34,
		ShapeNodeDelete = 35,
		ShapeStartAdding = 36,
		ShapeFreeform = 37,
		ShapeScribble = 38,
		/// <summary>
		/// The eight crop cursors run clockwise from Top (39) to TopLeft (46), each one following
		/// its neighbouring edge or corner.
		/// </summary>
		CropPictureTop = 39,
		CropPictureTopRight = 40,
		CropPictureRight = 41,
		CropPictureBottomRight = 42,
		CropPictureBottom = 43,
		CropPictureBottomLeft = 44,
		CropPictureLeft = 45,
		CropPictureTopLeft = 46,
		ColorPicker = 47
	}
}
