using System;
using FarPoint.Web.Spread.Model;

namespace FarPoint.Web.Spread
{
	/// <summary>
	/// The cells of one area of a sheet (data area, row header, column header, corner or
	/// column footer), addressed by view row and column. Each access builds a new Cell over the
	/// sheet's models. -1 is allowed for a row or column, naming the whole column or row.
	/// </summary>
	public class Cells
	{
		private SheetView sheetView;
		private bool rowheader;
		private bool columnheader;
		private bool sheetCorner;
		private bool columnFooter;

		internal Cells(SheetView sheetView, bool rowheader, bool columnheader, bool corner, bool columnFooter)
		{
			this.sheetView = sheetView;
			this.rowheader = rowheader;
			this.columnheader = columnheader;
			this.sheetCorner = corner;
			this.columnFooter = columnFooter;
		}

		private ISheetDataModel GetDataModel()
		{
			if (rowheader)
				return sheetView.RowHeaderDataModel;
			if (columnheader)
				return sheetView.ColumnHeaderDataModel;
			if (sheetCorner)
				return sheetView.SheetCornerDataModel;
			if (columnFooter)
				return sheetView.ColumnFooterDataModel;
			return sheetView.DataModel;
		}

		public Cell this[int row, int column]
		{
			get
			{
				ISheetDataModel dm = GetDataModel();
				if (dm != null && -1 <= row && row < dm.RowCount && -1 <= column && column < dm.ColumnCount)
					return new Cell(sheetView, row, column, rowheader, columnheader, sheetCorner, columnFooter);
				throw new IndexOutOfRangeException("Invalid cell index: " + row + ", " + column);
			}
		}

		/// <summary>
		/// The block from (row, column) to (row2, column2), both corners included.
		/// </summary>
		public Cell this[int row, int column, int row2, int column2]
		{
			get
			{
				ISheetDataModel dm = GetDataModel();
				if (dm != null && -1 <= row && row <= row2 && row2 < dm.RowCount && -1 <= column && column <= column2 && column2 < dm.ColumnCount)
					return new Cell(sheetView, row, column, row2, column2, rowheader, columnheader, sheetCorner, columnFooter);
				throw new IndexOutOfRangeException("Invalid cell index: " + row + ", " + column + " or " + row2 + ", " + column2);
			}
		}
	}
}
