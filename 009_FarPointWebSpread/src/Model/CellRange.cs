using System;
using System.ComponentModel;

namespace FarPoint.Web.Spread.Model
{
	/// <summary>
	/// A block of cells: its first row and column and its size. A row (column) of -1 stands for
	/// all rows (columns); such a range then overlaps any row (column).
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(CellRangeConverter))]
	public class CellRange
	{
		private int row;
		private int column;
		private int rowCount;
		private int columnCount;

		public CellRange(int row, int column, int rowCount, int columnCount)
		{
			this.row = row;
			this.column = column;
			this.rowCount = rowCount;
			this.columnCount = columnCount;
		}

		public int Row
		{
			get { return row; }
		}

		public int Column
		{
			get { return column; }
		}

		public int RowCount
		{
			get { return rowCount; }
		}

		public int ColumnCount
		{
			get { return columnCount; }
		}

		/// <summary>
		/// True when the cell lies in the range; -1 on an axis of this range takes in every value.
		/// </summary>
		public bool Contains(int row, int column)
		{
			return (this.row == -1 || (this.row <= row && row < this.row + rowCount)) &&
				(this.column == -1 || (this.column <= column && column < this.column + columnCount));
		}

		/// <summary>
		/// True when the range overlaps the block given; -1 on an axis of either overlaps everything.
		/// </summary>
		public bool Intersects(int row, int column, int rowCount, int columnCount)
		{
			return (row == -1 || this.row == -1 || (this.row < row + rowCount && row < this.row + this.rowCount)) &&
				(column == -1 || this.column == -1 || (this.column < column + columnCount && column < this.column + this.columnCount));
		}

		public bool IntersectRow(int row)
		{
			return Intersects(row, -1, 1, -1);
		}

		public bool IntersectColumn(int column)
		{
			return Intersects(-1, column, -1, 1);
		}

		/// <summary>
		/// True when the range lies within the rows and columns of the sheet.
		/// </summary>
		public bool IsValidRange(SheetView sheetView)
		{
			if (sheetView == null)
				return false;
			bool rowsValid = row == -1 || (row >= 0 && rowCount >= 0 && row + rowCount <= sheetView.RowCount);
			bool columnsValid = column == -1 || (column >= 0 && columnCount >= 0 && column + columnCount <= sheetView.ColumnCount);
			return rowsValid && columnsValid;
		}

		public bool Equals(int row, int column, int rowCount, int columnCount)
		{
			return this.row == row && this.column == column && this.rowCount == rowCount && this.columnCount == columnCount;
		}

		public override bool Equals(object o)
		{
			CellRange r = o as CellRange;
			return r != null && Equals(r.row, r.column, r.rowCount, r.columnCount);
		}

		public override int GetHashCode()
		{
			return row ^ (column << 8) ^ (rowCount << 16) ^ (columnCount << 24);
		}
	}
}
