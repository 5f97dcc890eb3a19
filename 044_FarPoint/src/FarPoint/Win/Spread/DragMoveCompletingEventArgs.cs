namespace FarPoint.Win.Spread
{

    /// <summary>
    /// Provides data for the <see cref="SpreadView.RowMoveCompleting"/> and <see cref="SpreadView.ColumnMoveCompleting"/> events.
    /// </summary>
	public class DragMoveCompletingEventArgs : DragMoveCompletedEventArgs {
		/// <summary>
		/// Adds a settable Cancel to the completed-move data, so a handler can veto the move before
		/// it is applied. Cancel starts false.
		/// </summary>
		bool _cancel;

		/// <summary>
		/// Gets or sets the <see cref="Cancel"/> value.
		/// </summary>
		/// <value><c>true</c> if cancel; otherwise, <c>false</c>.</value>
		public bool Cancel
		{
			get
			{
				return this._cancel;
			}
			set
			{
				this._cancel = value;
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DragMoveCompletingEventArgs"/> class.
		/// </summary>
		/// <param name="view">The view.</param>
		/// <param name="fromIndex">From index.</param>
		/// <param name="count">The count.</param>
		/// <param name="toIndex">To index.</param>
		public DragMoveCompletingEventArgs(SpreadView view, int fromIndex, int count, int toIndex) : base(view, fromIndex, count, toIndex) {}

		/// <summary>
		/// Initializes a new instance of the <see cref="DragMoveCompletingEventArgs"/> class.
		/// </summary>
		/// <param name="view">The view.</param>
		/// <param name="fromIndex">From index.</param>
		/// <param name="toIndex">To index.</param>
		public DragMoveCompletingEventArgs(SpreadView view, int fromIndex, int toIndex)
            : this(view, fromIndex, 1, toIndex) { }
	}
}
