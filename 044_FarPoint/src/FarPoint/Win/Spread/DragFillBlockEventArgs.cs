namespace FarPoint.Win.Spread {

	using System;

    /// <summary>
    /// Provides data for the <see cref="SpreadView.DragFillBlocking"/> event.
    /// </summary>
	public class DragFillBlockEventArgs : EventArgs {
    	/// <summary>
    	/// Describes a pending drag-fill from the source block. NumberToCopy and Direction are
    	/// read-only, while DataOnly and Cancel can be set by handlers.
    	/// </summary>
    	SpreadView _view;
		int _rowBegin;
		int _columnBegin;
		int _rowEnd;
		int _columnEnd;
		FillDirection _direction;
		int _count;
		bool _cancel;
		/// <summary>
		/// The true default is replaced by the dataOnly argument in both constructors.
		/// </summary>
		bool _dataOnly = true;

		/// <summary>
		/// Initializes a new instance of the <see cref="FarPoint.Win.Spread.DragFillBlockEventArgs" /> class.
		/// </summary>
		/// <param name="view">The view.</param>
		/// <param name="rowBegin">The row begin.</param>
		/// <param name="columnBegin">The column begin.</param>
		/// <param name="rowEnd">The row end.</param>
		/// <param name="columnEnd">The column end.</param>
		/// <param name="numberToCopy">The number to copy.</param>
		/// <param name="direction">The direction.</param>
		/// <param name="dataOnly">if set to <c>true</c> [data only].</param>
		public DragFillBlockEventArgs(SpreadView view, int rowBegin, int columnBegin, int rowEnd, int columnEnd, int numberToCopy, FillDirection direction, bool dataOnly) {
			this._view = view;
			this._rowBegin = rowBegin;
			this._rowEnd = rowEnd;
			this._columnBegin = columnBegin;
			this._columnEnd = columnEnd;
			// The count is stored with no range check, so zero or negative values pass through
			// unchanged.
			this._count = numberToCopy;
			this._direction = direction;
			this._dataOnly = dataOnly;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="FarPoint.Win.Spread.DragFillBlockEventArgs" /> class.
		/// </summary>
		/// <param name="view">The view.</param>
		/// <param name="rowBegin">The row begin.</param>
		/// <param name="columnBegin">The column begin.</param>
		/// <param name="rowEnd">The row end.</param>
		/// <param name="columnEnd">The column end.</param>
		/// <param name="numberToCopy">The number to copy.</param>
		/// <param name="direction">The direction.</param>
		/// <param name="dataOnly">if set to <c>true</c> [data only].</param>
		/// <param name="cancel">if set to <c>true</c> [cancel].</param>
		public DragFillBlockEventArgs(SpreadView view, int rowBegin, int columnBegin, int rowEnd, int columnEnd, int numberToCopy, FillDirection direction, bool dataOnly, bool cancel) {
			this._view = view;
			this._rowBegin = rowBegin;
			this._rowEnd = rowEnd;
			this._columnBegin = columnBegin;
			this._columnEnd = columnEnd;
			this._count = numberToCopy;
			this._direction = direction;
			this._dataOnly = dataOnly;
			this._cancel = cancel;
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
		/// Gets or sets the <see cref="DataOnly"/> value.
		/// </summary>
		/// <value><c>true</c> if [data only]; otherwise, <c>false</c>.</value>
		public bool DataOnly
		{
			get
			{
				return _dataOnly;
			}
			set
			{
				_dataOnly = value;
			}
		}

		/// <summary>
		/// Gets or sets the <see cref="Cancel"/> value.
		/// </summary>
		/// <value><c>true</c> if cancel; otherwise, <c>false</c>.</value>
		public bool Cancel
		{
			get
			{
				return _cancel;
			}
			set
			{
				// Setting this to true asks the caller to skip the fill.
				_cancel = value;
			}
		}
	}
}
