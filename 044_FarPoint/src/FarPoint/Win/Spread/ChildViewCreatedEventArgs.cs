namespace FarPoint.Win.Spread
{
	using System;

    /// <summary>
    /// Provides data for the <see cref="RalraNo.ChildViewCreated"/> event.
    /// 为 ChildViewCreated 事件提供数据。
    /// </summary>
	public class ChildViewCreatedEventArgs : EventArgs {

		/// <summary>
		/// Holds only the newly created child sheet, which is fixed at construction.
		/// </summary>
		SheetView _sheet;

		/// <summary>
		/// Initializes a new instance of the <see cref="FarPoint.Win.Spread.ChildViewCreatedEventArgs" />class.
		/// </summary>
		/// <param name="sheet">The sheet.</param>
		public ChildViewCreatedEventArgs(SheetView sheet){
			// The sheet is stored as passed and may be null if the caller supplies null.
			this._sheet = sheet;
		}

		/// <summary>
		/// Gets the <see cref="SheetView"/> of the child view.
		/// </summary>
		/// <value>The child SheetView.</value>
		public SheetView SheetView
		{
			get
			{
				return _sheet;
			}
		}
	}

}
