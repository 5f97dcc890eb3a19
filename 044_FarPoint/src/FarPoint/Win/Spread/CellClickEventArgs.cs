using System;

using System.Windows.Forms;

namespace FarPoint.Win.Spread
{
	/// <summary>
	/// Represents the CellClick event arguments.
	/// </summary>
	public class CellClickEventArgs : EventArgs
	{
		// Fields
		private SpreadView spreadView;
		/// <summary>
		/// Row and column are the indices given to the constructor. The ActualRowLayoutIndex and
		/// ActualColumnLayoutIndex values are kept separately.
		/// </summary>
		private int row;
		private int column;
		private bool colheader;
		private bool rowheader;
		private bool columnfooter;
		/// <summary>
		/// This field is not assigned in any constructor, so every instance starts uncancelled.
		/// </summary>
		private bool cancel;
		private int cellX;
		private int cellY;
		private MouseButtons buttons;
		/// <summary>
		/// This holds the layout column index. The three shorter constructors copy it from the
		/// column argument.
		/// </summary>
		private int viewColumnIndex;
 private int viewRowIndex;
		
		/// <summary>
		/// Initializes a new instance of the <see cref="FarPoint.Win.Spread.CellClickEventArgs"/> class using
		/// the specified <see cref="FarPoint.Win.Spread.SpreadView"/>, row and column index, location of the click,
		/// whether the click is on a  column header or row header, a mouse button, 
		/// and a value indicating whether the event should be cancelled.
		/// </summary>
		/// <param name="view">The <see cref="FarPoint.Win.Spread.SpreadView"/> that raised the event.</param>
		/// <param name="row">The index of the row that raised this event.</param>
		/// <param name="column">The index of the column that raised this event.</param>
		/// <param name="x">The x-coordinate of the mouse click within the cell.</param>
		/// <param name="y">The y-coordinate of the mouse click within the cell.</param>
		/// <param name="button">The System.Windows.Forms.MouseButtons that indicates which mouse button was pressed.</param>
		/// <param name="columnHeader">A value indicating whether the event was raised on a column header.</param>
		/// <param name="rowHeader">A value indicating whether the event was raised on a row header.</param>
		public CellClickEventArgs(SpreadView view, int row, int column, int x, int y, 
			MouseButtons button, bool columnHeader, bool rowHeader) : this(view, row, column, x, y, button, columnHeader, rowHeader, false)
		{
		}

		/// <summary>
		/// This overload passes row and column again as the layout indices. For example, row 4 and
		/// column 2 give ActualRowLayoutIndex 4 and ActualColumnLayoutIndex 2.
		/// </summary>
		public CellClickEventArgs(SpreadView view, int row, int column, int x, int y, 
			MouseButtons button, bool columnHeader, bool rowHeader, bool columnFooter):
			this(view, row, column,  x,  y,  button,  columnHeader,  rowHeader,  columnFooter, 
			row, column)
		{
   
		}

  /// <summary>
  /// All overloads end here. It is the only constructor that lets the layout indices differ from
  /// Row and Column.
  /// </summary>
  public CellClickEventArgs(SpreadView view, int row, int column, int x, int y,
   MouseButtons button, bool columnHeader, bool rowHeader, bool columnFooter,
   int actualRowLayoutIndex, int actualColumnLayoutIndex)
  {
   spreadView = view;
   this.row = row;
   this.column = column;
   // Nothing here stops the column header, row header and column footer flags from all being true
   // together.
   colheader = columnHeader;
   rowheader = rowHeader;
   // X and Y are stored as given, with no bounds check against the cell.
   cellX = x;
   cellY = y;
   buttons = button;
   columnfooter = columnFooter;
   // The parameters come in row-then-column order, but the fields are assigned column first. Both
   // orders give the same result.
   viewColumnIndex = actualColumnLayoutIndex;
   viewRowIndex = actualRowLayoutIndex;
  }

		/// <summary>
		/// Gets <see cref="SpreadView"/> that raised the CellClick event.
		/// </summary>
	  public SpreadView View
		{
			get { return spreadView; }
		}

		/// <summary>
		/// Gets the index of the row that raised this event.
		/// </summary>
		public int Row
		{
			get { return row; }			
		}

		/// <summary>
		/// Gets the index of the column that raised this event.
		/// </summary>
		public int Column
		{
			get { return column; }
		}

		/// <summary>
		/// Gets a value indicating whether the event was raised on a column header.
		/// </summary>
		public bool ColumnHeader
		{
			get { return colheader; }
		}

		/// <summary>
		/// Gets a value indicating whether the event was raised on a column footer.
		/// </summary>
		public bool ColumnFooter
		{
			get { return columnfooter; }			
		}

		/// <summary>
		/// Gets a value indicating whether the event was raised on a row header.
		/// </summary>
		public bool RowHeader
		{
			get { return rowheader; }
		}

		/// <summary>
		/// Gets the x-coordinate of the mouse click within the cell.
		/// </summary>
		public int X
		{
			get { return cellX; }
		}

		/// <summary>
		/// Gets the y-coordinate of the mouse click within the cell.
		/// </summary>
		public int Y
		{
			get { return cellY; }
		}

		/// <summary>
		/// Gets which mouse button was pressed.
		/// </summary>
		public MouseButtons Button
		{
			get { return buttons; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the event should be cancelled. Default is false.
		/// </summary>
		public bool Cancel 
		{
			// Handlers can only set this flag. Whether cancelling stops the click is decided by
			// the code that raises the event.
			get { return cancel; }
			set { cancel = value; }
		}

  /// <summary>
  /// Gets the index of the column.
  /// </summary>
  public int ActualColumnLayoutIndex
  {
   // This returns the layout index, which can differ from Column only when the longest constructor
   // is used.
   get { return viewColumnIndex; }
  }

  /// <summary>
  /// Gets the index of the row.
  /// </summary>
  public int ActualRowLayoutIndex
  {
   get { return viewRowIndex; }
  }
 } 
}
