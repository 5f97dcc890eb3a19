using System;

namespace FarPoint.Web.Spread.Model
{
	/// <summary>
	/// Describes a change of a sheet data model: the block of cells, rows or columns affected
	/// and the kind of change. A count of -1 (with an index of -1) stands for "all".
	/// </summary>
	public class SheetDataModelEventArgs : EventArgs
	{
		private int row;
		private int column;
		private int rowCount;
		private int columnCount;
		private SheetDataModelEventType type;

		public SheetDataModelEventArgs(int row, int column, int rowCount, int columnCount, SheetDataModelEventType type)
		{
			this.row = row;
			this.column = column;
			this.rowCount = rowCount;
			this.columnCount = columnCount;
			this.type = type;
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

		public SheetDataModelEventType Type
		{
			get { return type; }
		}
	}
}
