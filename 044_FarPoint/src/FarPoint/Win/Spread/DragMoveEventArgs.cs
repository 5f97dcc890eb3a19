namespace FarPoint.Win.Spread {

	using System;

    /// <summary>
    /// Provides data for the <see cref="SpreadView.RowMoving"/> and <see cref="SpreadView.ColumnMoving"/> events.
    /// </summary>
	public class DragMoveEventArgs : EventArgs {

		/// <summary>
		/// Describes a pending row or column move that starts at Index. MoveContent and Cancel can
		/// be set by handlers.
		/// </summary>
		SpreadView _view;
		int _index;
		bool _moveContent;
		bool _cancel;
		/// <summary>
		/// The shorter constructor fixes the count at 1, for a single row or column.
		/// </summary>
		int _count;

		/// <summary>
		/// Initializes a new instance of the <see cref="FarPoint.Win.Spread.DragMoveEventArgs" /> class.
		/// </summary>
		/// <param name="view">The view.</param>
		/// <param name="index">The index.</param>
		/// <param name="moveContent">if set to <c>true</c> [move content].</param>
		/// <param name="cancel">if set to <c>true</c> [cancel].</param>
		public DragMoveEventArgs(SpreadView view, int index, bool moveContent, bool cancel)
            : this(view, index, 1, moveContent, cancel) {
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="FarPoint.Win.Spread.DragMoveEventArgs" /> class.
		/// </summary>
		/// <param name="view">The view.</param>
		/// <param name="index">The index.</param>
		/// <param name="count">The number of rows or columns moving.</param>
		/// <param name="moveContent">if set to <c>true</c> [move content].</param>
		/// <param name="cancel">if set to <c>true</c> [cancel].</param>
		public DragMoveEventArgs(SpreadView view, int index, int count, bool moveContent, bool cancel)
		{
			_view = view;
			_index = index;
			_moveContent = moveContent;
			_cancel = cancel;
			// The count is stored without a check, so zero or negative values pass through
			// unchanged.
			_count = count;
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
		/// Gets the index.
		/// </summary>
		/// <value>The index.</value>
		public int Index
		{
			get
			{
				return _index;
			}
		}

		/// <summary>
		/// Gets the number of rows or columns moving.
		/// </summary>
		public int Count
		{
			get
			{
				return _count;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether [move content].
		/// </summary>
		/// <value><c>true</c> if [move content]; otherwise, <c>false</c>.</value>
		public bool MoveContent
		{
			get
			{
				return _moveContent;
			}
			set
			{
				// A handler may change this before the move is applied.
				_moveContent = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="DragMoveEventArgs"/> is cancel.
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
				// Setting this to true asks the caller to abandon the move.
				_cancel = value;
			}
		}
	}
}
