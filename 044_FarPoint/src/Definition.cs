/*
 * SheetSegment records one band on a single axis: a caller-supplied Index, a pixel Origin, a body
 * Size and an optional Extra that follows the body. SegmentList is a List of these bands and finds
 * them by Index, by pixel, by nearest neighbour or by the nearest one with a nonzero Size, always
 * by linear scan. GridLayout works on its own and keeps row and column geometry in parallel start
 * and size arrays plus many scalar fields. Its accessors send slot -1, slot equal to the count
 * and, for columns, slot -3 to scalar fields instead of the arrays. Its Find methods scan slots
 * from -1 through the count and return NotFound when nothing matches.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

/// <summary>
/// All fields are set only by the constructors. With the three-argument constructor, Extra stays 0,
/// so TotalEnd equals BodyEnd.
/// </summary>
class SheetSegment
{
	private int _position;
	private int _start;
	private int _size;
	private int _innerSize;

	/// <summary>
	/// Calls the three-argument constructor first, which sets position, start and size. Only after
	/// that does it store the extra length.
	/// </summary>
	public SheetSegment(int position, int start, int size, int innerSize)
		: this(position, start, size)
	{
		_innerSize = innerSize;
	}

	public SheetSegment(int position, int start, int size)
	{
		_position = position;
		_start = start;
		_size = size;
	}

	public int Index
	{
		get { return _position; }
	}

	public int Origin
	{
		get { return _start; }
	}

	/// <summary>
	/// Exclusive end of the body. For example, start 10 and size 20 give 30, so pixel 30 already
	/// lies outside the body.
	/// </summary>
	internal int BodyEnd
	{
		get { return _start + _size; }
	}

	/// <summary>
	/// Exclusive end including the extra length. Start 10, size 20 and extra 5 give 35.
	/// </summary>
	internal int TotalEnd
	{
		get { return _start + _size + _innerSize; }
	}

	public int Size
	{
		get { return _size; }
	}

	public int Extra
	{
		get { return _innerSize; }
	}

	/// <summary>
	/// Half-open test against the body only. A zero-size segment never contains any pixel, and the
	/// extra region is not included.
	/// </summary>
	public bool ContainsIndex(int pixel)
	{
		return _start <= pixel && pixel < _start + _size;
	}

	/// <summary>
	/// Half-open test for the extra region right after the body. With start 10, size 20 and extra
	/// 5, pixels 30 through 34 match. If extra is 0, nothing matches.
	/// </summary>
	public bool ContainsTail(int pixel)
	{
		return _start + Size <= pixel && pixel < _start + _size + _innerSize;
	}

	/// <summary>
	/// Compares only against the rectangle's Y and Height, and includes the extra region. A segment
	/// with zero total length never overlaps, and edges that only touch do not count as
	/// overlapping.
	/// </summary>
	public bool OverlapsTotal(Rectangle rect)
	{
		return _size + _innerSize > 0 && _start < rect.Y + rect.Height && rect.Y < _start + _size + _innerSize;
	}

	/// <summary>
	/// Same test as OverlapsTotal but limited to the body. Zero-size segments are skipped even if
	/// they have extra length.
	/// </summary>
	public bool OverlapsBody(Rectangle rect)
	{
		return _size > 0 && _start < rect.Y + rect.Height && rect.Y < _start + _size;
	}
}

/// <summary>
/// Searches walk the list in its stored order, and for duplicate matches the first one found wins.
/// Most methods assume the entries are sorted by Origin.
/// </summary>
class SegmentList : List<SheetSegment>
{
	#region Basic properties
	public int Span
	{
		get
		{
			if (this.Count > 0)
			{
				SheetSegment start = GetFirst();
				if (start != null)
				{
					SheetSegment end = GetLast();
					// Measures from the first non-null entry's Origin to the last non-null entry's
					// body end, leaving out the last entry's Extra. For example, the first at
					// origin 0 and the last at origin 100 with size 20 give a Span of 120. List
					// order is used, not Origin order.
					return end.Origin - start.Origin + end.Size;
				}
			}
			return 0;
		}
	}
	#endregion Basic properties

	/// <summary>
	/// Matches on each segment's Index property, not on its slot in the list.
	/// </summary>
	public SheetSegment FindSegment(int position)
	{
		int index;
		return FindSegmentIndex(position, out index);
	}

	// return the index
	internal SheetSegment FindSegmentIndex(int position, out int i)
	{
		// The out index stays -1 when nothing matches. When several segments share an Index, the
		// first slot is returned.
		i = -1;
		for (int j = 0, count = this.Count; j < count; j++)
		{
			SheetSegment item = this[j];
			if (item.Index == position)
			{
				i = j;
				return item;
			}
		}
		return null;
	}

	internal SheetSegment FindPreviousVisible(int position)
	{
		int index;
		return FindPreviousVisibleSegment(position, out index);
	}

	// Return the previous item that is visible
	// O(N)
	internal SheetSegment FindPreviousVisibleSegment(int position, out int i)
	{
		// If the requested segment has a nonzero size, it is returned as it is. Otherwise the scan
		// walks backward to the closest earlier entry with a nonzero size and updates i to that
		// slot.
		SheetSegment ret = FindSegmentIndex(position, out i);
		if (i == -1)
		{
			return null;
		}
		else if (ret.Size > 0)
		{
			return ret;
		}
		else if (i - 1 >= 0)
		{
			for (int j = i - 1; j >= 0; j--)
			{
				ret = this[j];
				if (ret.Size > 0)
				{
					i = j;
					return ret;
				}
			}
		}
		// No earlier visible entry exists. The result is null, while i still holds the slot of the
		// requested zero-size segment.
		return null;
	}

	internal SheetSegment FindNextVisible(int position)
	{
		int i;
		return FindNextVisibleSegment(position, out i);
	}

	// Return the next item that is visible
	// O(N)
	internal SheetSegment FindNextVisibleSegment(int position, out int i)
	{
		// Mirror of the backward search. A zero-size match makes the scan walk forward to the next
		// entry with a nonzero size, and i is updated only when one is found.
		SheetSegment ret = FindSegmentIndex(position, out i);
		if (i == -1)
		{
			return null;
		}
		if (ret.Size > 0)
		{
			return ret;
		}
		int count = this.Count;
		if (i + 1 < count)
		{
			for (int j = i + 1; j < count; j++)
			{
				ret = this[j];
				if (ret.Size > 0)
				{
					i = j;
					return ret;
				}
			}
		}
		return null;
	}

	// Find item at pixel, only one candidate is returned 
	// O(N)
	public SheetSegment GetSegmentAt(int pixel)
	{
		// Returns the first entry in list order whose body holds the pixel. Null entries are
		// skipped, and the Extra region is not checked.
		for (int i = 0, count = this.Count; i < count; i++)
		{
			SheetSegment item = this[i];
			if (item != null && item.ContainsIndex(pixel))
			{
				return item;
			}
		}
		return null;
	}

	public SheetSegment GetNearest(int pixel)
	{
		return GetNearestSegment(pixel, false);
	}

	/// <summary>
	/// The first pass accepts a segment whose range, including Extra, holds the pixel. If none
	/// does, pixels before the first entry snap to that entry, and pixels at or past the last
	/// entry's body end snap to the last entry. When next is true, the snap moves inward past
	/// zero-size entries, and null is returned if all of them are zero-size. For example, with
	/// segments [0,10) and [10,20), pixel -5 gives the first and pixel 25 gives the last.
	/// </summary>
	internal SheetSegment GetNearestSegment(int pixel, bool next)
	{
		int count = this.Count;
		for (int i = 0; i < count; i++)
		{
			SheetSegment item = this[i];
			if (item.Origin <= pixel && item.TotalEnd > pixel)
			{
				return item;
			}
		}
		if (0 < count)
		{

			// get the first
			if (pixel < this[0].Origin)
			{
				if (next)
				{
					int startIndex = 0;
					while (startIndex < count && this[startIndex].Size == 0)
					{
						startIndex++;
					}
					if (startIndex == count)
					{
						return null;
					}
					return this[startIndex];
				}
				return this[0];
			}
			// get the last
			else if (this[count - 1].Origin + this[count - 1].Size <= pixel)
			{
				if (next)
				{
					int endIndex = count - 1;
					while (endIndex > -1 && this[endIndex].Size == 0)
					{
						endIndex--;
					}
					if (endIndex == -1)
					{
						return null;
					}
					return this[endIndex];
				}
				return this[count - 1];
			}
			// The pixel lies inside the covered range but in a gap between segments, so it has no
			// nearest result.
			return null;
		}
		return null;
	}

	// return null if no such appropriate item
	internal SheetSegment GetFirst()
	{
		for (int i = 0, count = this.Count; i < count; i++)
		{
			if (this[i] != null)
			{
				return this[i];
			}
		}
		return null;
	}

	internal SheetSegment GetLast()
	{
		for (int i = this.Count - 1; i >= 0; i--)
		{
			if (this[i] != null)
			{
				return this[i];
			}
		}
		return null;
	}

	// return the starting item
	public SheetSegment GetFirstByOrigin(bool leadingFirst = true)
	{
		int index = -1;
		for (int i = 0, count = this.Count; i < count; i++)
		{
			if (-1 == index
				 || this[i].Origin < this[index].Origin
				 || (!leadingFirst && this[i].Origin == this[index].Origin && this[i].Index > this[index].Index))
			{
				index = i;
			}
		}
		if (index == -1)
		{
			return null;
		}
		return this[index];
	}

	/// <summary>
	/// Picks the largest Origin, with the tie rule reversed. Using the same A and B, leadingFirst
	/// true gives B and false gives A.
	/// </summary>
	public SheetSegment GetLastByOrigin(bool leadingFirst = true)
	{
		int index = -1;
		for (int i = 0, count = this.Count; i < count; i++)
		{
			if (-1 == index
				 || this[i].Origin > this[index].Origin
				 || (leadingFirst && this[i].Origin == this[index].Origin && this[i].Index > this[index].Index))
			{
				index = i;
			}
		}
		if (-1 == index)
		{
			return null;
		}
		return this[index];
	}
}

/// <summary>
/// Holds row and column geometry as indexed arrays. The scalar fields act as pseudo-slots that the
/// accessors and hit tests reach through special indexes.
/// </summary>
class GridLayout
{
	private int _extraHeight;
	internal int frozenCount;
	private int _rowCount;
	private int _columnCount;
	private int _frozenRows;
	private int _frozenColumns;
	private int _viewportRows;
	private int _viewportColumns;
	private int _originX;
	private int _rowCountPerPage;
	private int _rowsScrolled;
	private int _columnsScrolled;
	private int _scrollRowOrigin;
	private int _scrollX;
	private int _scrollY;
	private int _scrollViewportY;
	private int _widthTotal;
	private int _trailingX;
	private int _trailingY;
	private int _trailingWidth;
	private int _trailingHeight;
	private int _columnAreaX;
	private int _rowAreaY;
	private int _columnAreaWidth;
	private int _rowAreaHeight;
	private int _frameX;
	private int _frameY;
	private int _frameWidth;
	private int[] _rowStarts;
	private int[] _columnStarts;
	private int[] _rowSizes;
	private int[] _columnSizes;
	private int[] _rowSpanStarts;
	private int[] _rowSpanSizes;
	private int[] _columnSpanStarts;
	private int[] _columnSpanSizes;
	private int[] _rowBandStarts;
	private int[] _rowBandSizes;
	private int[] _columnBandStarts;
	private int[] _columnBandSizes;
	private int[] _rowAltStarts;
	private int[] _rowAltSizes;
	private int[] _columnAltStarts;
	private int[] _columnAltSizes;
	private int _leftEdge;
	private int _topEdge;
	private int _rightEdge;
	private int _bottomEdge;
	private int _hitWidth;
	private int _hitHeight;
	private int _trailerHeight;
	private int _trailerWidth;
	private int _trailerEnd;
	private int _trailerY;
	private int _headerWidth;
	private int _headerY;
	private int _headerHeight;
	/// <summary>
	/// The constructor does not allocate these arrays, so they stay null until assigned.
	/// </summary>
	internal int[] columnOrder;
	internal int[] rowOrder;
	/// <summary>
	/// Set to -2 because -1 and the row or column count are valid results of the Find scans.
	/// </summary>
	public const int NotFound = -2;
	private int _selectionStart;
	private int _selectionEnd;
	private int _leftHit;
	private int _scrollFrameY;
	private int _rightHit;
	private int _bottomHit;
	private int _hitOriginX;
	private int _hitOriginY;

	public int ExtraHeight
	{
		get { return this._extraHeight; }
		set { this._extraHeight = value; }
	}

	/// <summary>
	/// The span arrays are one shorter than the counts, so both counts must be at least 1. A count
	/// of 0 would ask for a length of -1, and the array creation throws.
	/// </summary>
	public GridLayout(int columnCount, int rowCount)
	{
		this._columnCount = columnCount;
		this._rowCount = rowCount;
		this._rowStarts = new int[rowCount];
		this._columnStarts = new int[columnCount];
		this._rowSizes = new int[rowCount];
		this._columnSizes = new int[columnCount];
		this._rowAltStarts = new int[rowCount];
		this._rowAltSizes = new int[rowCount];
		this._columnAltStarts = new int[columnCount];
		this._columnAltSizes = new int[columnCount];
		this._rowSpanStarts = new int[rowCount - 1];
		this._rowSpanSizes = new int[rowCount - 1];
		this._columnSpanStarts = new int[columnCount - 1];
		this._columnSpanSizes = new int[columnCount - 1];
		this._rowBandStarts = new int[rowCount];
		this._rowBandSizes = new int[rowCount];
		this._columnBandStarts = new int[columnCount];
		this._columnBandSizes = new int[columnCount];
	}

	/// <summary>
	/// Both branches lower _rowSizes[0] by value and raise _rowsScrolled and _scrollY by value.
	/// When isRow is true it also lowers _originX, _widthTotal and _scrollRowOrigin. Otherwise it
	/// raises _rowStarts[0] and _widthTotal. This needs at least one row.
	/// </summary>
	internal void ShiftOrigins(int value, bool isRow)
	{
		if (isRow)
		{
			this._originX -= value;
			this._widthTotal -= value;
			this._scrollRowOrigin -= value;
			this._rowSizes[0] -= value;
		}
		else
		{
			this._rowStarts[0] += value;
			this._rowSizes[0] -= value;
			this._widthTotal += value;
		}
		this._rowsScrolled += value;
		this._scrollY += value;
	}

	public int RowCount
	{
		get { return this._rowCount; }
	}

	public int ColumnCount
	{
		get { return this._columnCount; }
	}

	public int FrozenRows
	{
		get { return this._frozenRows; }
		set { this._frozenRows = value; }
	}

	public int FrozenColumns
	{
		get { return this._frozenColumns; }
		set { this._frozenColumns = value; }
	}

	public int ViewportRows
	{
		get { return this._viewportRows; }
		set { this._viewportRows = value; }
	}

	public int ViewportColumns
	{
		get { return this._viewportColumns; }
		set { this._viewportColumns = value; }
	}

	public int ScrollRowOrigin
	{
		get { return this._scrollRowOrigin; }
		set { this._scrollRowOrigin = value; }
	}

	public int ScrollX
	{
		get { return this._scrollX; }
		set { this._scrollX = value; }
	}

	public int ScrollY
	{
		get { return this._scrollY; }
		set { this._scrollY = value; }
	}

	public int ScrollViewportY
	{
		get { return this._scrollViewportY; }
		set { this._scrollViewportY = value; }
	}

	public int OriginX
	{
		get { return this._originX; }
		set { this._originX = value; }
	}

	public int RowCountPerPage
	{
		get { return this._rowCountPerPage; }
		set { this._rowCountPerPage = value; }
	}

	public int RowsScrolled
	{
		get { return this._rowsScrolled; }
		set { this._rowsScrolled = value; }
	}

	public int ColumnsScrolled
	{
		get { return this._columnsScrolled; }
		set { this._columnsScrolled = value; }
	}

	public int WidthTotal
	{
		get { return this._widthTotal; }
		set { this._widthTotal = value; }
	}

	public int TrailingX
	{
		get { return this._trailingX; }
		set { this._trailingX = value; }
	}

	public int TrailingY
	{
		get { return this._trailingY; }
		set { this._trailingY = value; }
	}

	public int TrailingWidth
	{
		get { return this._trailingWidth; }
		set { this._trailingWidth = value; }
	}

	public int TrailingHeight
	{
		get { return this._trailingHeight; }
		set { this._trailingHeight = value; }
	}

	public int ColumnAreaX
	{
		get { return this._columnAreaX; }
		set { this._columnAreaX = value; }
	}

	public int RowAreaY
	{
		get { return this._rowAreaY; }
		set { this._rowAreaY = value; }
	}

	public int ColumnAreaWidth
	{
		get { return this._columnAreaWidth; }
		set { this._columnAreaWidth = value; }
	}

	public int RowAreaHeight
	{
		get { return this._rowAreaHeight; }
		set { this._rowAreaHeight = value; }
	}

	public int FrameX
	{
		get { return this._frameX; }
		set { this._frameX = value; }
	}

	public int FrameY
	{
		get { return this._frameY; }
		set { this._frameY = value; }
	}

	public int FrameWidth
	{
		get { return this._frameWidth; }
		set { this._frameWidth = value; }
	}

	public int HeaderWidth
	{
		get { return this._headerWidth; }
		set { this._headerWidth = value; }
	}

	public int HeaderY
	{
		get { return this._headerY; }
		set { this._headerY = value; }
	}

	public int HeaderHeight
	{
		get { return this._headerHeight; }
		set { this._headerHeight = value; }
	}

	public int TrailerWidth
	{
		get { return this._trailerWidth; }
		set { this._trailerWidth = value; }
	}

	public int TrailerHeight
	{
		get { return this._trailerHeight; }
		set { this._trailerHeight = value; }
	}

	public int TrailerY
	{
		get { return this._trailerY; }
		set { this._trailerY = value; }
	}

	public int TrailerEnd
	{
		get { return this._trailerEnd; }
		set { this._trailerEnd = value; }
	}

	/// <summary>
	/// Slot -1 maps to _widthTotal and slot rowCount maps to _trailingHeight. Any other index
	/// outside 0..rowCount-1 throws IndexOutOfRangeException.
	/// </summary>
	public int GetRowStart(int index)
	{
		if (index == -1)
		{
			return this._widthTotal;
		}
		if (index == this._rowCount)
		{
			return this._trailingHeight;
		}
		return this._rowStarts[index];
	}

	/// <summary>
	/// Uses the same slot mapping as GetRowStart, so reading a slot back after setting it returns
	/// the stored value.
	/// </summary>
	public void SetRowStart(int index, int value)
	{
		if (index == -1)
		{
			this._widthTotal = value;
			return;
		}
		if (index == this._rowCount)
		{
			this._trailingHeight = value;
			return;
		}
		this._rowStarts[index] = value;
	}

	/// <summary>
	/// Slot -1 maps to _trailingX, slot columnCount to _columnAreaX and slot -3 to _scrollX.
	/// SetColumnStart has no -3 case, so passing -3 there indexes the array and throws.
	/// </summary>
	public int GetColumnStart(int index)
	{
		if (index == -1)
		{
			return this._trailingX;
		}
		if (index == this._columnCount)
		{
			return this._columnAreaX;
		}
		if (index == -3)
		{
			return this._scrollX;
		}
		return this._columnStarts[index];
	}

	/// <summary>
	/// Builds the rectangle from the row slots for X and Width and the column slots for Y and
	/// Height. For example, _widthTotal 0, _trailingHeight 200 and _rowAreaY 20 give X 0 and Width
	/// 220.
	/// </summary>
	internal Rectangle GetBounds()
	{
		int x = this._widthTotal;
		int y = this._trailingX;
		int width = GetRowStart(this._rowCount) + GetRowSize(this._rowCount) - x;
		int height = GetColumnStart(this._columnCount) + GetColumnSize(this._columnCount) - y;
		return new Rectangle(x, y, width, height);
	}

	public void SetColumnStart(int index, int value)
	{
		if (index == -1)
		{
			this._trailingX = value;
			return;
		}
		if (index == this._columnCount)
		{
			this._columnAreaX = value;
			return;
		}
		this._columnStarts[index] = value;
	}

	/// <summary>
	/// Slot -1 maps to _trailingY and slot rowCount maps to _rowAreaY, which pairs these with the
	/// starts GetRowStart returns.
	/// </summary>
	public int GetRowSize(int index)
	{
		if (index == -1)
		{
			return this._trailingY;
		}
		if (index == this._rowCount)
		{
			return this._rowAreaY;
		}
		return this._rowSizes[index];
	}

	public void SetRowSize(int index, int value)
	{
		if (index == -1)
		{
			this._trailingY = value;
			return;
		}
		if (index == this._rowCount)
		{
			this._rowAreaY = value;
			return;
		}
		this._rowSizes[index] = value;
	}

	/// <summary>
	/// Slot -3 maps to _scrollViewportY, paired with _scrollX from GetColumnStart. Like
	/// SetColumnStart, the setter has no -3 case.
	/// </summary>
	public int GetColumnSize(int index)
	{
		if (index == -1)
		{
			return this._trailingWidth;
		}
		if (index == this._columnCount)
		{
			return this._columnAreaWidth;
		}
		if (index == -3)
		{
			return this._scrollViewportY;
		}
		return this._columnSizes[index];
	}

	public void SetColumnSize(int index, int value)
	{
		if (index == -1)
		{
			this._trailingWidth = value;
			return;
		}
		if (index == this._columnCount)
		{
			this._columnAreaWidth = value;
			return;
		}
		this._columnSizes[index] = value;
	}

	/// <summary>
	/// The span arrays have rowCount-1 or columnCount-1 entries and no pseudo-slots, so the last
	/// row or column index throws.
	/// </summary>
	public int GetRowSpanStart(int index)
	{
		return this._rowSpanStarts[index];
	}

	public void SetRowSpanStart(int index, int value)
	{
		this._rowSpanStarts[index] = value;
	}

	public int GetRowSpanSize(int index)
	{
		return this._rowSpanSizes[index];
	}

	public void SetRowSpanSize(int index, int value)
	{
		this._rowSpanSizes[index] = value;
	}

	public int GetColumnSpanStart(int index)
	{
		return this._columnSpanStarts[index];
	}

	public void SetColumnSpanStart(int index, int value)
	{
		this._columnSpanStarts[index] = value;
	}

	public int GetColumnSpanSize(int index)
	{
		return this._columnSpanSizes[index];
	}

	public void SetColumnSpanSize(int index, int value)
	{
		this._columnSpanSizes[index] = value;
	}

	public int GetRowBandStart(int index)
	{
		return this._rowBandStarts[index];
	}

	public void SetRowBandStart(int index, int value)
	{
		this._rowBandStarts[index] = value;
	}

	public int GetRowBandSize(int index)
	{
		return this._rowBandSizes[index];
	}

	public void SetRowBandSize(int index, int value)
	{
		this._rowBandSizes[index] = value;
	}

	public int GetColumnBandStart(int index)
	{
		return this._columnBandStarts[index];
	}

	public void SetColumnBandStart(int index, int value)
	{
		this._columnBandStarts[index] = value;
	}

	public int GetColumnBandSize(int index)
	{
		return this._columnBandSizes[index];
	}

	public void SetColumnBandSize(int index, int value)
	{
		this._columnBandSizes[index] = value;
	}

	public int GetRowAltStart(int index)
	{
		return this._rowAltStarts[index];
	}

	public void SetRowAltStart(int index, int value)
	{
		this._rowAltStarts[index] = value;
	}

	public int GetRowAltSize(int index)
	{
		return this._rowAltSizes[index];
	}

	public void SetRowAltSize(int index, int value)
	{
		this._rowAltSizes[index] = value;
	}

	public int GetColumnAltStart(int index)
	{
		return this._columnAltStarts[index];
	}

	public void SetColumnAltStart(int index, int value)
	{
		this._columnAltStarts[index] = value;
	}

	public int GetColumnAltSize(int index)
	{
		return this._columnAltSizes[index];
	}

	public void SetColumnAltSize(int index, int value)
	{
		this._columnAltSizes[index] = value;
	}

	public int SelectionStart
	{
		get { return this._selectionStart; }
		set { this._selectionStart = value; }
	}

	public int SelectionEnd
	{
		get { return this._selectionEnd; }
		set { this._selectionEnd = value; }
	}

	public int LeftEdge
	{
		get { return this._leftEdge; }
		set { this._leftEdge = value; }
	}

	public int TopEdge
	{
		get { return this._topEdge; }
		set { this._topEdge = value; }
	}

	public int RightEdge
	{
		get { return this._rightEdge; }
		set { this._rightEdge = value; }
	}

	public int BottomEdge
	{
		get { return this._bottomEdge; }
		set { this._bottomEdge = value; }
	}

	public int HitWidth
	{
		get { return this._hitWidth; }
		set { this._hitWidth = value; }
	}

	public int HitHeight
	{
		get { return this._hitHeight; }
		set { this._hitHeight = value; }
	}

	/// <summary>
	/// Uses the frozen and viewport row fields as the X range and the column fields as the Y range,
	/// all half-open. A size of zero or less never intersects.
	/// </summary>
	public bool IntersectsViewport(Rectangle rect)
	{
		return this._viewportRows > 0 && this._viewportColumns > 0
			&& this._frozenRows < rect.X + rect.Width && rect.X < this._frozenRows + this._viewportRows
			&& this._frozenColumns < rect.Y + rect.Height && rect.Y < this._frozenColumns + this._viewportColumns;
	}

	/// <summary>
	/// X must be in [_originX, _originX+_rowsScrolled) and Y in [_rowCountPerPage,
	/// _rowCountPerPage+_columnsScrolled).
	/// </summary>
	public bool ContainsInViewport(int x, int y)
	{
		return this._originX <= x && x < this._originX + this._rowsScrolled
			&& this._rowCountPerPage <= y && y < this._rowCountPerPage + this._columnsScrolled;
	}

	public bool ContainsInScrollArea(int x, int y)
	{
		return this._originX <= x && x < this._originX + this._rowsScrolled
			&& this._scrollX <= y && y < this._scrollX + this._scrollViewportY;
	}

	/// <summary>
	/// The X test does not depend on i, so an X outside the viewport always gives NotFound.
	/// Otherwise the first column slot from -1 upward whose range holds Y wins.
	/// </summary>
	public int FindColumnInViewport(int x, int y)
	{
		for (int i = -1; i <= this._columnCount; i++)
		{
			if (this._originX <= x && x < this._originX + this._rowsScrolled && IsInColumnRange(i, y))
			{
				return i;
			}
		}
		return NotFound;
	}

	/// <summary>
	/// The Y band starts where the viewport's Y range ends and is _extraHeight tall. For example,
	/// 10, 50 and 20 give Y values 60 through 79. Row slots are matched against X.
	/// </summary>
	public int FindRowInViewport(int x, int y)
	{
		int top = this._rowCountPerPage + this._columnsScrolled;
		for (int i = -1; i <= this._rowCount; i++)
		{
			if (IsInRowRange(i, x) && top <= y && y < top + this._extraHeight)
			{
				return i;
			}
		}
		return NotFound;
	}

	public bool ContainsInFrame(int x, int y)
	{
		int top = this._rowCountPerPage + this._columnsScrolled;
		return this._originX <= x && x < this._originX + this._rowsScrolled && top <= y && y < top + this._extraHeight;
	}

	/// <summary>
	/// Scans row slots against X and requires Y to fall inside the viewport's Y range from
	/// ContainsInViewport.
	/// </summary>
	public int FindColumnInFrame(int x, int y)
	{
		for (int i = -1; i <= this._rowCount; i++)
		{
			if (IsInRowRange(i, x) && this._rowCountPerPage <= y && y < this._rowCountPerPage + this._columnsScrolled)
			{
				return i;
			}
		}
		return NotFound;
	}

	public int FindColumnInScrollArea(int x, int y)
	{
		for (int i = -1; i <= this._rowCount; i++)
		{
			if (IsInRowRange(i, x) && this._scrollX <= y && y < this._scrollX + this._scrollViewportY)
			{
				return i;
			}
		}
		return NotFound;
	}

	/// <summary>
	/// Repeats the slot mapping of GetRowStart and GetRowSize inline. For slot -1, a positive
	/// BottomHit makes the end inclusive, so with start 0 and size 10, pixel 10 matches. Without
	/// it, pixel 10 does not match.
	/// </summary>
	private bool IsInRowRange(int index, int pixel)
	{
		int start = index == -1 ? this._widthTotal : index == this._rowCount ? this._trailingHeight : this._rowStarts[index];
		int size = index == -1 ? this._trailingY : index == this._rowCount ? this._rowAreaY : this._rowSizes[index];
		if (index == -1 && BottomHit > 0)
		{
			if (start <= pixel && pixel <= start + size)
			{
				return true;
			}
		}
		else if (start <= pixel && pixel < start + size)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Returns a row slot even though the name refers to columns. The first slot from -1 through
	/// rowCount that holds the pixel wins.
	/// </summary>
	internal int FindColumnAtPosition(int pixel)
	{
		for (int i = -1; i <= this._rowCount; i++)
		{
			if (IsInRowRange(i, pixel))
			{
				return i;
			}
		}
		return NotFound;
	}

	/// <summary>
	/// Mirror of IsInRowRange for column slots, where RightHit widens slot -1. Slot -3 is not
	/// handled here, and the scans that call this start at -1.
	/// </summary>
	private bool IsInColumnRange(int index, int pixel)
	{
		int start = index == -1 ? this._trailingX : index == this._columnCount ? this._columnAreaX : this._columnStarts[index];
		int size = index == -1 ? this._trailingWidth : index == this._columnCount ? this._columnAreaWidth : this._columnSizes[index];
		if (index == -1 && RightHit > 0 && start <= pixel && pixel <= start + size)
		{
			return true;
		}
		if (start <= pixel && pixel < start + size)
		{
			return true;
		}
		return false;
	}

	internal int FindRowAtPosition(int pixel)
	{
		for (int i = -1; i <= this._columnCount; i++)
		{
			if (IsInColumnRange(i, pixel))
			{
				return i;
			}
		}
		return NotFound;
	}

	/// <summary>
	/// Returns the first column slot holding Y, but only if some row slot holds X. If no row slot
	/// matches, the column scan moves on and the inner row scan runs again for the next candidate.
	/// </summary>
	public int FindRowForCell(int x, int y)
	{
		for (int i = -1; i <= this._columnCount; i++)
		{
			if (IsInColumnRange(i, y))
			{
				for (int j = -1; j <= this._rowCount; j++)
				{
					if (IsInRowRange(j, x))
					{
						return i;
					}
				}
			}
		}
		return NotFound;
	}

	/// <summary>
	/// Same double scan as FindRowForCell, but returns the matching row slot instead of the column
	/// slot.
	/// </summary>
	public int FindColumnForCell(int x, int y)
	{
		for (int i = -1; i <= this._columnCount; i++)
		{
			if (IsInColumnRange(i, y))
			{
				for (int j = -1; j <= this._rowCount; j++)
				{
					if (IsInRowRange(j, x))
					{
						return j;
					}
				}
			}
		}
		return NotFound;
	}

	public int FindRowSpanIndex(int x, int y)
	{
		for (int i = 0; i < this._rowCount - 1; i++)
		{
			// X must fall within the span, and Y must be at or beyond HeaderWidth+HeaderY. There
			// is no upper Y bound.
			if (this._rowSpanStarts[i] <= x && x < this._rowSpanStarts[i] + this._rowSpanSizes[i] && y >= HeaderWidth + HeaderY)
			{
				return i;
			}
		}
		return NotFound;
	}

	public int FindColumnSpanIndex(int x, int y)
	{
		// Only Y is tested, and X is ignored.
		for (int i = 0; i < this._columnCount - 1; i++)
		{
			if (this._columnSpanStarts[i] <= y && y < this._columnSpanStarts[i] + this._columnSpanSizes[i])
			{
				return i;
			}
		}
		return NotFound;
	}

	public int FindRowBandIndex(int x, int y)
	{
		for (int i = 0; i < this._rowCount; i++)
		{
			// X is tested against the row band, and Y must fall in [_frameX, _frameX+_frameWidth),
			// the same range ContainsInHeader uses.
			if (this._rowBandStarts[i] <= x && x < this._rowBandStarts[i] + this._rowBandSizes[i]
				&& this._frameX <= y && y < this._frameX + this._frameWidth)
			{
				return i;
			}
		}
		return NotFound;
	}

	public int FindColumnBandIndex(int x, int y)
	{
		for (int i = 0; i < this._columnCount; i++)
		{
			// The X condition does not depend on i, so an X outside [_rowAreaHeight,
			// _rowAreaHeight+_frameY) gives NotFound for every band.
			if (this._rowAreaHeight <= x && x < this._rowAreaHeight + this._frameY
				&& this._columnBandStarts[i] <= y && y < this._columnBandStarts[i] + this._columnBandSizes[i])
			{
				return i;
			}
		}
		return NotFound;
	}

	public bool ContainsInSelection(int x, int y)
	{
		// _rightEdge and _bottomEdge act as width and height measured from the left and top edges,
		// with half-open bounds.
		return this._leftEdge <= x && x < this._leftEdge + this._rightEdge
			&& this._topEdge <= y && y < this._topEdge + this._bottomEdge;
	}

	public bool ContainsInHeader(int x, int y)
	{
		// _hitWidth is the left bound and _hitHeight the width on X. Y uses the same frame range
		// as FindRowBandIndex.
		return this._hitWidth <= x && x < this._hitWidth + this._hitHeight
			&& this._frameX <= y && y < this._frameX + this._frameWidth;
	}

	public bool IntersectsSelection(Rectangle rect)
	{
		// A selection with zero or negative width or height never intersects. Edges that only
		// touch do not count.
		return this._rightEdge > 0 && this._bottomEdge > 0
			&& this._leftEdge < rect.X + rect.Width && rect.X < this._leftEdge + this._rightEdge
			&& this._topEdge < rect.Y + rect.Height && rect.Y < this._topEdge + this._bottomEdge;
	}

	internal bool IsInTrailerColumn(int x, int y)
	{
		// Both ranges are closed at both ends. X must be in [_trailerEnd, _trailerEnd+_trailerY]
		// and Y in [_trailerHeight, _trailerHeight+_trailerWidth].
		return x >= this._trailerEnd && x <= this._trailerEnd + this._trailerY
			&& (y >= this._trailerHeight && !(y > this._trailerHeight + this._trailerWidth));
	}

	internal bool IsInTrailerArea(int x, int y)
	{
		// Same closed ranges as IsInTrailerColumn, but joined with OR because && binds tighter
		// than ||. A point inside either strip matches.
		return x >= this._trailerEnd && x <= this._trailerEnd + this._trailerY
			|| y >= this._trailerHeight && !(y > this._trailerHeight + this._trailerWidth);
	}

	internal bool IsInTrailerRow(int x, int y)
	{
		// X is ignored. Y must lie in the closed range [HeaderY, HeaderY+HeaderWidth].
		return HeaderY <= y && !(y > HeaderY + HeaderWidth);
	}

	internal bool IsInTrailerEnd(int x, int y)
	{
		// The lower bound is HeaderHeight, while the upper bound is still HeaderY+HeaderWidth. X
		// is ignored.
		return HeaderHeight <= y && !(y > HeaderY + HeaderWidth);
	}

	internal int LeftHit
	{
		get { return this._leftHit; }
		set { this._leftHit = value; }
	}

	internal int ScrollFrameY
	{
		get { return this._scrollFrameY; }
		set { this._scrollFrameY = value; }
	}

	internal int RightHit
	{
		// Only a positive value changes behaviour. It makes column slot -1 include its end pixel
		// in IsInColumnRange.
		get { return this._rightHit; }
		set { this._rightHit = value; }
	}

	internal int BottomHit
	{
		// Only a positive value changes behaviour. It makes row slot -1 include its end pixel in
		// IsInRowRange.
		get { return this._bottomHit; }
		set { this._bottomHit = value; }
	}

	internal int HitOriginX
	{
		get { return this._hitOriginX; }
		set { this._hitOriginX = value; }
	}

	internal int HitOriginY
	{
		get { return this._hitOriginY; }
		set { this._hitOriginY = value; }
	}
}
