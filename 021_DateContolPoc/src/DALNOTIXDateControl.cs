using System;
using System.ComponentModel;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;

namespace DateContolPoc
{
	/// <summary>
	/// A date entry box built on the grid: one sheet of a single date cell, no headers. Value is the date in
	/// the cell (null when empty); MinDate and MaxDate bound what the cell accepts.
	/// </summary>
	public class DALNOTIXDateControl : RalraNo
	{
		private readonly DateTimeCellType dateCellType = new DateTimeCellType();

		public DALNOTIXDateControl(IContainer container) : base()
		{
			if (container != null)
				container.Add(this);
			if (Sheets.Count == 0)
				Sheets.Add(new SheetView());
			SheetView sheet = Sheets[0];
			sheet.RowCount = 1;
			sheet.ColumnCount = 1;
			sheet.ColumnHeaderVisible = false;
			sheet.RowHeaderVisible = false;
			sheet.Cells[0, 0].CellType = dateCellType;
		}

		public DateTime MinDate
		{
			get { return dateCellType.MinimumDate; }
			set { dateCellType.MinimumDate = value; }
		}

		public DateTime MaxDate
		{
			get { return dateCellType.MaximumDate; }
			set { dateCellType.MaximumDate = value; }
		}

		/// <summary>
		/// The date in the cell, or null when it is empty.
		/// </summary>
		public object Value
		{
			get { return Sheets[0].Cells[0, 0].Value; }
			set { Sheets[0].Cells[0, 0].Value = value; }
		}
	}
}
