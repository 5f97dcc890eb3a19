using System;
using System.Collections.Generic;

namespace FarPoint.Win.Spread
{
	/// <summary>
	/// The event arguments represent information about the <see cref="SheetView.Sorting"/> event that occurs when you try to sort columns and rows before sorting these columns and rows.
	/// </summary>
	public class SortingEventArgs : EventArgs
	{
		/// <summary>
		/// Cancel is the only writable member. The range, sort keys, mode and direction are fixed
		/// at construction.
		/// </summary>
		bool _cancel;
		/// <summary>
		/// Holds the caller's array reference, not a copy, so later changes to that array show
		/// through SortInfo.
		/// </summary>
		IEnumerable<SortArgs> _sortInfo;
		int _row;
		int _column;
		int _rowCount;
		int _columnCount;
		SheetView _view;
		SortingMode _sortingMode;
		bool _byRows;
		/// <summary>
		/// Represents information about the <see cref="SheetView.Sorting"/> event of the worksheet.
		/// </summary>
		/// <param name="sheetView">The worksheet.</param>
		/// <param name="row">The row index of the range.</param>
		/// <param name="column">The column index of the range.</param>
		/// <param name="rowCount">The row count of the range.</param>
		/// <param name="columnCount">The column count of the range.</param>
		/// <param name="sortInfo">The sorting parameters.</param>
		/// <param name="sortingMode">The sort mode.</param>
		/// <param name="byRows">sorts by row if true; otherwise sorts by column.</param>
		public SortingEventArgs(SheetView sheetView, int row, int column, int rowCount, int columnCount, SortArgs[] sortInfo, SortingMode sortingMode, bool byRows)
		{ 
			// The range is stored as passed, with no check that it fits the sheet. Example: row 2,
			// column 1, rowCount 10, columnCount 3 covers rows 2 to 11 and columns 1 to 3.
			_view = sheetView;
			this._sortInfo = sortInfo;
			this._row = row;
			this._column = column;
			this._rowCount = rowCount;
			this._columnCount = columnCount;
			this._sortingMode = sortingMode;
			this._byRows = byRows;
		}
		/// <summary>
		/// Gets or sets a value indicating whether to cancel the sorting event.
		/// </summary>
		/// <value><b>true</b> to cancel the sorting event; otherwise, <b>false</b>.</value>
		public bool Cancel
		{
			get
			{
				return _cancel;
			}
			set
			{
				this._cancel = value;
			}
		}
		/// <summary>
		/// Gets the sorting parameters.
		/// </summary>
		/// <value>An enumeration of sorting parameters.</value>
		public IEnumerable<SortArgs> SortInfo
		{
			get
			{
				// The iterator hides the array type, so callers cannot cast SortInfo back to
				// SortArgs[] and change it. A null array fails only when the sequence is
				// enumerated, not when the property is read, and each enumeration walks the array
				// again.
				foreach (var a in this._sortInfo)
				{
					yield return a;
				}
			}
		}
		/// <summary>
		/// Gets the row count of the range.
		/// </summary>
		/// <value>The row count of the range.</value>
		public int RowCount
		{
			get
			{
				return this._rowCount;
			}
		}
		/// <summary>
		/// Gets the row index of the range.
		/// </summary>
		/// <value>The row index of the range.</value>
		public int Row
		{
			get
			{
				return this._row;
			}
		}
		/// <summary>
		/// Gets the column index of the range.
		/// </summary>
		/// <value>The column index of the range.</value>
		public int Column
		{
			get
			{
				return this._column;
			}
		}
		/// <summary>
		/// Gets the column count of the range.
		/// </summary>
		/// <value>The column count of the range.</value>
		public int ColumnCount
		{
			get
			{
				return this._columnCount;
			}
		}

		/// <summary>
		/// Gets the worksheet.
		/// </summary>
		public SheetView SheetView
		{
			get
			{
				return _view;
			}
		}
		/// <summary>
		/// Gets the sorting mode.
		/// </summary>
		public SortingMode SortingMode 
		{ 
			get 
			{ 
				return this._sortingMode; 
			} 
		}
		/// <summary>
		/// Gets whether sorting is by row (true) or by column (false).
		/// </summary>
		public bool ByRows
		{
			get
			{
				return this._byRows;
			} 
		}
	}
	/// <summary>
	/// Represents sorting information.
	/// </summary>
	public class SortArgs
	{
		/// <summary>
		/// Immutable once built. Color and Icon are stored whatever SortBy is, and this class does
		/// not check that they match it.
		/// </summary>
		private SortBy _sort;
		private int _index;
		private bool _ascending;
		private System.Drawing.Color _color;
		private ConditionalFormattingIcon _icon;
		/// <summary>
		/// Initializes a new instance of the <see cref="SortArgs"/> class.
		/// </summary>
		/// <param name="index">The sort index.</param>
		/// <param name="sortBy">The sort by criterion.</param>
		/// <param name="ascending">Sorts by <b>ascending</b> when <b>true</b>; otherwise, sorts by <b>descending</b>.</param>
		/// <param name="icon">Data bar icon. Used when sorting values in column with ConditionalFormatting or only icon.</param>
		/// <param name="color">Data bar background color. Used when sorting values in column with color ConditionalFormatting.</param>
		public SortArgs(int index, SortBy sortBy, bool ascending, ConditionalFormattingIcon icon, System.Drawing.Color color)
		{
			this._index = index;
			this._ascending = ascending;
			this._sort = sortBy;
			this._color = color;
			this._icon = icon;

		}
		/// <summary>
		/// Gets the sort by criterion.
		/// </summary>
		/// <value>The sort by criterion.</value>
		public SortBy SortBy 
		{
			get
			{
				return this._sort;
			}
		}

		/// <summary>
		/// Gets the index within the sorted column or row.
		/// </summary>
		/// <value>The sort index.</value>
		public int Index
		{
			get
			{
				return this._index;
			}
		}
		/// <summary>
		/// Gets a value indicating whether sorting is ascending.
		/// </summary>
		/// <value><b>true</b> if sorting is ascending; otherwise, <b>false</b>.</value>
		public bool Ascending 
		{ 
			get 
			{ 
				return this._ascending; 
			} 
		}
		/// <summary>
		/// Gets Conditional Formatting DataBar color.
		/// </summary>
		public System.Drawing.Color Color
		{
			get
			{
				return this._color;
			}
		}
		/// <summary>
		/// Gets Conditional Formatting DataBar icon.
		/// </summary>
		public ConditionalFormattingIcon Icon
		{
			get
			{
				return this._icon;
			}
		}
	}
}
