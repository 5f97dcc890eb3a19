using System;
using System.ComponentModel;

namespace FarPoint.Win.Spread
{
	/// <summary>
	/// Provides data for the <see cref="SheetView.Scrolling"/> event.
	/// </summary>
	public class SheetAutoScrollingEventArg : CancelEventArgs
	{
		/// <summary>
		/// Derives from CancelEventArgs, so setting Cancel to true lets a handler stop the
		/// automatic scroll. The positions here are read-only.
		/// </summary>
		int _topRow;
		int _newTopRow;
		int _rowViewportIndex;
		/// <summary>
		/// The field and property names use "Lef" as spelled. Renaming them would break callers of
		/// the public API.
		/// </summary>
		int _lefColumn;
		int _newLefColumn;
		int _columnViewportIndex;

		/// <summary>
		/// Initializes a new instance of the <see cref="FarPoint.Win.Spread.SheetAutoScrollingEventArg" /> class.
		/// </summary>
		/// <param name="topRow">The top row.</param>
		/// <param name="newTopRow">The new top row.</param>
		/// <param name="rowViewportIndex">Index of the row viewport.</param>
		/// <param name="lefColumn">The lef column.</param>
		/// <param name="newLefColumn">The new lef column.</param>
		/// <param name="columnViewportIndex">Index of the column viewport.</param>
		public SheetAutoScrollingEventArg(int topRow, int newTopRow, int rowViewportIndex, int lefColumn, int newLefColumn, int columnViewportIndex)
		{
			// Old and new positions are kept side by side. A handler can compare them, for example
			// top row 10 and new top row 13 means a scroll of three rows down.
			_topRow = topRow;
			_newTopRow = newTopRow;
			_rowViewportIndex = rowViewportIndex;
			_lefColumn = lefColumn;
			_newLefColumn = newLefColumn;
			// Viewport indexes tell split panes apart, so a handler can act on one pane only.
			_columnViewportIndex = columnViewportIndex;
		}

		/// <summary>
		/// Gets the top row.
		/// </summary>
		/// <value>The top row.</value>
		public int TopRow
		{
			get
			{
				return _topRow;
			}
		}

		/// <summary>
		/// Gets the new top row.
		/// </summary>
		/// <value>The new top row.</value>
		public int NewTopRow
		{
			get
			{
				return _newTopRow;
			}
		}

		/// <summary>
		/// Gets the left column.
		/// </summary>
		/// <value>The left column.</value>
		public int LefColumn
		{
			get
			{
				return _lefColumn;
			}
		}

		/// <summary>
		/// Gets the new left column.
		/// </summary>
		/// <value>The new left column.</value>
		public int NewLefColumn
		{
			get
			{
				return _newLefColumn;
			}
		}

		/// <summary>
		/// Gets the index of the column viewport.
		/// </summary>
		/// <value>The index of the column viewport.</value>
		public int ColumnViewportIndex{
			get
			{
				return _columnViewportIndex;
			}
		}

		/// <summary>
		/// Gets the index of the row viewport.
		/// </summary>
		/// <value>The index of the row viewport.</value>
		public int RowViewportIndex{
			get
			{
				return _rowViewportIndex;
			}
		}
	}
}
