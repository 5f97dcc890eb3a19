namespace FarPoint.Win.Spread {

	using System;

    /// <summary>
    /// Provides data for the <see cref="SpreadView.Advanced"/> event.
    /// </summary>
	public class AdvanceEventArgs : EventArgs {

		SpreadView _view;
		bool _advanceNext;
		/// <summary>
		/// Cancel defaults to true, the opposite of the other event args. Handlers must set it to
		/// false for the advance to proceed, if the caller honors it.
		/// </summary>
		bool _cancel = true;

		/// <summary>
		/// Initializes a new instance of the <see cref="FarPoint.Win.Spread.AdvanceEventArgs" /> class.
		/// </summary>
		/// <param name="view">The view.</param>
		/// <param name="advanceNext">if set to <c>true</c> [advance next].</param>
		public AdvanceEventArgs(SpreadView view, bool advanceNext){
			this._view = view;
			// AdvanceNext is read-only and fixed at construction.
			this._advanceNext = advanceNext;
		}

		/// <summary>
		/// Gets the <see cref="AdvanceNext"/> value.
		/// </summary>
		/// <value><c>true</c> if [advance next]; otherwise, <c>false</c>.</value>
		public bool AdvanceNext
		{
			get
			{
				return _advanceNext;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether [cancel].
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
				_cancel = value;
			}
		}
	}
}
