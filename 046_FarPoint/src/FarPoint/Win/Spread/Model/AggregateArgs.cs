namespace FarPoint.Win.Spread.Model
{
	using System;

	/// <summary>
	/// Provides the event parameter for an aggregate operation event.
	/// </summary>
	public class AggregateArgs : EventArgs
	{
		private int _startRow;
		private int _startCol;
		private int _rowCount;
		private int _columnCount;
		private AggregationType _aggregationType;
		private string _formula;
		private object _result;

		/// <summary>
		/// Initializes a new instance of the <see cref="AggregateArgs"/> class.
		/// </summary>
		/// <param name="row">The row index.</param>
		/// <param name="column">The column index.</param>
		/// <param name="rowCount">The number of rows.</param>
		/// <param name="columnCount">The number of columns.</param>
		/// <param name="aggregationType">The type of aggregation.</param>
		public AggregateArgs(int row, int column, int rowCount, int columnCount, AggregationType aggregationType)
		{
			this._startRow = row;
			this._startCol = column;
			this._rowCount = rowCount;
			this._columnCount = columnCount;
			this._aggregationType = aggregationType;
			// Formula and Result start as empty strings, not null, so handlers that test for null
			// will not see an unset value.
			_formula = string.Empty;
			_result = string.Empty;
		}

		/// <summary>
		/// Gets the row index.
		/// </summary>
		public int Row
		{
			get
			{
				return this._startRow;
			}
		}

		/// <summary>
		/// Gets the column index.
		/// </summary>
		public int Column
		{
			get
			{
				return this._startCol;
			}
		}

		/// <summary>
		/// Gets the number of rows.
		/// </summary>
		public int RowCount
		{
			get
			{
				return this._rowCount;
			}
		}

		/// <summary>
		/// Gets the number of columns.
		/// </summary>
		public int ColumnCount
		{
			get
			{
				return this._columnCount;
			}
		}

		/// <summary>
		/// Gets the type of aggregation performed.
		/// </summary>
		public AggregationType AggregationType
		{
			get
			{
				return this._aggregationType;
			}
		}

		/// <summary>
		/// Gets or sets the formula.
		/// </summary>
		public string Formula
		{
			get
			{
				return this._formula;
			}
			set
			{
				this._formula = value;
			}
		}

        /// <summary>
        /// Gets or sets the result.
        /// </summary>
        public object Result
        {
            get
            {
                return this._result;
            }
            set
            {
                this._result = value;
            }
        }
	}
}
