using System;

namespace FarPoint.Web.Spread.Model
{
	/// <summary>
	/// Carries an aggregation of a block of cells to the Aggregate handlers, who may change its
	/// formula or set its result.
	/// </summary>
	public class AggregateArgs : EventArgs
	{
		private int row;
		private int column;
		private int rowCount;
		private int columnCount;
		private AggregationType aggregationType;
		private string formula = string.Empty;
		private object result = string.Empty;

		public AggregateArgs(int row, int column, int rowCount, int columnCount, AggregationType aggregationType)
		{
			this.row = row;
			this.column = column;
			this.rowCount = rowCount;
			this.columnCount = columnCount;
			this.aggregationType = aggregationType;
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

		public AggregationType AggregationType
		{
			get { return aggregationType; }
		}

		public string Formula
		{
			get { return formula; }
			set { formula = value; }
		}

		public object Result
		{
			get { return result; }
			set { result = value; }
		}
	}
}
