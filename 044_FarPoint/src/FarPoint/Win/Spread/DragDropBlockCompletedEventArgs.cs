namespace FarPoint.Win.Spread
{
	using System;

    /// <summary>
	/// Provides data for the <see cref="SpreadView.DragDropBlockCompleted"/> event.
	/// Provides data for the <see cref="SpreadView.DragDropBlockCompleting"/> event.
	/// </summary>
	public class DragDropBlockCompletedEventArgs : EventArgs {

		/// <summary>
		/// Carries the same fields as DragDropBlockEventArgs but all are read-only, because the
		/// values describe the drop after a decision has been made.
		/// </summary>
		SpreadView _view;
		int _rowBegin;
		int _columnBegin;
		int _rowEnd;
		int _columnEnd;
		int _destRowBegin;
		int _destRowEnd;
		int _destColumnBegin;
		int _destColumnEnd;
		bool _overwrite;
		/// <summary>
		/// Action has no default here and no 0 to 1 guard. It holds whatever value the caller
		/// passes in.
		/// </summary>
		int _action;
		bool _dataOnly;

		/// <summary>
		/// Initializes a new instance of the <see cref="DragDropBlockCompletedEventArgs"/> class.
		/// </summary>
		/// <param name="view">The view.</param>
		/// <param name="rowBegin">The row begin.</param>
		/// <param name="columnBegin">The column begin.</param>
		/// <param name="rowEnd">The row end.</param>
		/// <param name="columnEnd">The column end.</param>
		/// <param name="destRowBegin">The dest row begin.</param>
		/// <param name="destColumnBegin">The dest column begin.</param>
		/// <param name="destRowEnd">The dest row end.</param>
		/// <param name="destColumnEnd">The dest column end.</param>
		/// <param name="overwrite">if set to <c>true</c> [overwrite].</param>
		/// <param name="action">The action.</param>
		/// <param name="dataOnly">if set to <c>true</c> [data only].</param>
		public DragDropBlockCompletedEventArgs(SpreadView view, int rowBegin, int columnBegin, int rowEnd, int columnEnd, int destRowBegin, int destColumnBegin, int destRowEnd, int destColumnEnd, bool overwrite, int action, bool dataOnly) {
			// The values are copied as passed, with no check that begin is not greater than end.
			this._view = view;
			this._rowBegin = rowBegin;
			this._rowEnd = rowEnd;
			this._columnBegin = columnBegin;
			this._columnEnd = columnEnd;
			this._destRowBegin = destRowBegin;
			this._destRowEnd = destRowEnd;
			this._destColumnBegin = destColumnBegin;
			this._destColumnEnd = destColumnEnd;
			this._overwrite = overwrite;
			this._action = action;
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
		/// Gets the <see cref="DestinationRowBegin"/> value.
		/// </summary>
		/// <value>The destination row begin.</value>
		public int DestinationRowBegin
		{
			get
			{
				return _destRowBegin;
			}
		}

		/// <summary>
		/// Gets the <see cref="DestinationRowEnd"/> value.
		/// </summary>
		/// <value>The destination row end.</value>
		public int DestinationRowEnd
		{
			get
			{
				return _destRowEnd;
			}
		}

		/// <summary>
		/// Gets the <see cref="DestinationColumnBegin"/> value.
		/// </summary>
		/// <value>The destination column begin.</value>
		public int DestinationColumnBegin
		{
			get
			{
				return _destColumnBegin;
			}
		}

		/// <summary>
		/// Gets the <see cref="DestinationColumnEnd"/> value.
		/// </summary>
		/// <value>The destination column end.</value>
		public int DestinationColumnEnd
		{
			get
			{
				return _destColumnEnd;
			}
		}

		/// <summary>
		/// Gets the <see cref="Overwrite"/> value.
		/// </summary>
		/// <value><c>true</c> if [overwrite]; otherwise, <c>false</c>.</value>
		public bool Overwrite
		{
			get
			{
				return _overwrite;
			}
		}

		/// <summary>
		/// Gets the <see cref="Action"/> value.
		/// </summary>
		/// <value>The action.</value>
		public int Action
		{
			get
			{
				return _action;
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
