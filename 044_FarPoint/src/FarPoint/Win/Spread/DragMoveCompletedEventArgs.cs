namespace FarPoint.Win.Spread
{
	using System;

    /// <summary>
	/// Provides data for the <see cref="SpreadView.RowMoved"/> and <see cref="SpreadView.ColumnMoved"/> events.
	/// </summary>
	public class DragMoveCompletedEventArgs : EventArgs {

		/// <summary>
		/// Read-only record of a finished move of Count rows or columns, from FromIndex to ToIndex.
		/// </summary>
		SpreadView _view;
		int _fromIndex;
		int _toIndex;
		int _count;

        /// <summary>
        /// Gets the number of columns or rows that were moved.
        /// </summary>
        public int Count
        {
            // Set only in the constructor. The three-argument constructor uses 1.
            get { return _count; }
        }

		/// <summary>
		/// Initializes a new instance of the <see cref="FarPoint.Win.Spread.DragMoveCompletedEventArgs" /> class.
		/// </summary>
		/// <param name="view">The view.</param>
		/// <param name="fromIndex">From index.</param>
		/// <param name="count">The number of columns or rows that were moved.</param>
		/// <param name="toIndex">To index.</param>
		public DragMoveCompletedEventArgs(SpreadView view, int fromIndex, int count, int toIndex)
		{
			_view = view;
			_fromIndex = fromIndex;
			_toIndex = toIndex;
            // The count is stored after the indexes. Order does not matter here because these are
            // independent fields.
            _count = count;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DragMoveCompletedEventArgs"/> class.
		/// </summary>
		/// <param name="view">The view.</param>
		/// <param name="fromIndex">From index.</param>
		/// <param name="toIndex">To index.</param>
		public DragMoveCompletedEventArgs(SpreadView view, int fromIndex, int toIndex)
            : this(view, fromIndex, 1, toIndex)
		{
		}

		/// <summary>
		/// Gets the view.
		/// </summary>
		/// <value>The view.</value>
		public SpreadView View
		{
			get
			{
				return _view;
			}
		}

		/// <summary>
		/// Gets from index.
		/// </summary>
		/// <value>From index.</value>
		public int FromIndex
		{
			get
			{
				return _fromIndex;
			}
		}

		/// <summary>
		/// Gets to index.
		/// </summary>
		/// <value>To index.</value>
		public int ToIndex
		{
			get
			{
				return _toIndex;
			}
		}
	}
}
