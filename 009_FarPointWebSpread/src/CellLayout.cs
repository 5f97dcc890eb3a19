namespace FarPoint.Web.Spread
{
	/// <summary>
	/// Where a printed block of cells (a span or a merge) lies on the page. Row, Column and the
	/// counts give the block; CellRow and CellColumn the cell whose content is painted in it.
	/// </summary>
	internal class CellLayout
	{
		private int row;
		private int column;
		private int rowCount;
		private int columnCount;
		private int x;
		private int y;
		private int width;
		private int height;
		private int cellRow;
		private int cellColumn;
		private CellLayoutType type;

		public CellLayout(int row, int column, int rowCount, int columnCount, int x, int y, int width, int height)
			: this(row, column, rowCount, columnCount, x, y, width, height, row, column, (int)CellLayoutType.SpanCell)
		{
		}

		/// <summary>
		/// type is a CellLayoutType value (1 for a merge).
		/// </summary>
		public CellLayout(int row, int column, int rowCount, int columnCount, int x, int y, int width, int height, int cellRow, int cellColumn, int type)
		{
			this.row = row;
			this.column = column;
			this.rowCount = rowCount;
			this.columnCount = columnCount;
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
			this.cellRow = cellRow;
			this.cellColumn = cellColumn;
			this.type = (CellLayoutType)type;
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

		public int X
		{
			get { return x; }
		}

		public int Y
		{
			get { return y; }
		}

		public int Width
		{
			get { return width; }
		}

		public int Height
		{
			get { return height; }
		}

		public int CellRow
		{
			get { return cellRow; }
		}

		public int CellColumn
		{
			get { return cellColumn; }
		}

		public CellLayoutType Type
		{
			get { return type; }
		}

		public bool Contains(int row, int column)
		{
			return this.row <= row && row < this.row + rowCount && this.column <= column && column < this.column + columnCount;
		}
	}
}
