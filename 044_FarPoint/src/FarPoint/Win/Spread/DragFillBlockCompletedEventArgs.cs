namespace FarPoint.Win.Spread
{
	using System;

    /// <summary>
    /// Provides data for the <see cref="SpreadView.DragFillBlockCompleted"/> event.
    /// </summary>
	public class DragFillBlockCompletedEventArgs : EventArgs {
		/// <summary>
		/// Read-only snapshot of a finished fill, with the same fields as DragFillBlockEventArgs
		/// except Cancel.
		/// </summary>
		SpreadView _view;
        int _rowBegin;
		int _columnBegin;
		int _rowEnd;
		int _columnEnd;
		FillDirection _direction;
		int _count;
		/// <summary>
		/// Unlike DragFillBlockEventArgs, there is no true default here. The value always comes
		/// from the constructor.
		/// </summary>
		bool _dataOnly;

		/// <summary>
		/// Initializes a new instance of the <see cref="FarPoint.Win.Spread.DragFillBlockCompletedEventArgs" /> class.
		/// </summary>
		/// <param name="view">The view.</param>
		/// <param name="rowBegin">The row begin.</param>
		/// <param name="columnBegin">The column begin.</param>
		/// <param name="rowEnd">The row end.</param>
		/// <param name="columnEnd">The column end.</param>
		/// <param name="numberToCopy">The number to copy.</param>
		/// <param name="direction">The direction.</param>
		/// <param name="dataOnly">if set to <c>true</c> [data only].</param>
		public DragFillBlockCompletedEventArgs(SpreadView view, int rowBegin, int columnBegin, int rowEnd, int columnEnd, int numberToCopy, FillDirection direction, bool dataOnly) {
			this._view = view;
			this._rowBegin = rowBegin;
			this._rowEnd = rowEnd;
			this._columnBegin = columnBegin;
			this._columnEnd = columnEnd;
			// NumberToCopy holds the numberToCopy argument exactly as given.
			this._count = numberToCopy;
			this._direction = direction;
			this._dataOnly = dataOnly;
		}

		/// <summary>
		/// Gets the <see cref="RowBegin"/> value.
		/// </summary>
		/// <value>The row begin.</value>
		public int RowBegin
		{
			get
			{
				return _rowBegin;
			}
		}

		/// <summary>
		/// Gets the <see cref="RowEnd"/> value.
		/// </summary>
		/// <value>The row end.</value>
		public int RowEnd
		{
			get
			{
				return _rowEnd;
			}
		}

		/// <summary>
		/// Gets the <see cref="ColumnBegin"/> value.
		/// </summary>
		/// <value>The column begin.</value>
		public int ColumnBegin
		{
			get
			{
				return _columnBegin;
			}
		}

		/// <summary>
		/// Gets the <see cref="ColumnEnd"/> value.
		/// </summary>
		/// <value>The column end.</value>
		public int ColumnEnd
		{
			get
			{
				return _columnEnd;
			}
		}

		/// <summary>
		/// Gets the <see cref="NumberToCopy"/> value.
		/// </summary>
		/// <value>The number to copy.</value>
		public int NumberToCopy
		{
			get
			{
				return _count;
			}
		}

		/// <summary>
		/// Gets the <see cref="Direction"/> value.
		/// </summary>
		/// <value>The direction.</value>
		public FillDirection Direction
		{
			get
			{
				return _direction;
			}
		}

		/// <summary>
		/// Gets the <see cref="DataOnly"/> value.
		/// </summary>
		/// <value><c>true</c> if [data only]; otherwise, <c>false</c>.</value>
		public bool DataOnly
		{
			get
			{
				return _dataOnly;
			}
		}
	}
}
