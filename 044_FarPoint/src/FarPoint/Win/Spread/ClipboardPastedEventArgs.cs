namespace FarPoint.Win.Spread
{
	using System;
	using System.Windows.Forms;

	/// <summary>
	/// Provides data for the <see cref="Spread.Pasted"/> event.
	/// </summary>
	public class ClipboardPastedEventArgs : EventArgs
	{
		/// <summary>
		/// All four values are fixed at construction and exposed as read-only, so handlers can
		/// inspect the finished paste but cannot change it.
		/// </summary>
		SheetView _sheet;
		ClipboardPasteOptions _option;
		FarPoint.Win.Spread.Model.CellRange _range;
		/// <summary>
		/// This is the clipboard data object as passed in, and may be null if the caller supplied
		/// none.
		/// </summary>
		IDataObject _dataObject;

		/// <summary>
		/// Initializes a new instance of the <see cref="ClipboardPastedEventArgs"/> class.
		/// </summary>
		/// <param name="sheetView">The worksheet.</param>
		/// <param name="pasteOption">The <see cref="ClipboardPasteOptions"/> of the paste operation.</param>
		/// <param name="cellRange">The <see cref="FarPoint.Win.Spread.Model.CellRange"/> of the pasted cell range.</param>
		/// <param name="dataObject">The <see cref="IDataObject"/> in the clipboard.</param>
		public ClipboardPastedEventArgs(SheetView sheetView, ClipboardPasteOptions pasteOption, FarPoint.Win.Spread.Model.CellRange cellRange, IDataObject dataObject)
		{
			_sheet = sheetView;
			_option = pasteOption;
			// The range is stored as passed, without any check against the sheet's bounds.
			_range = cellRange;
			_dataObject = dataObject;
		}

		/// <summary>
		/// Gets the sheet on which the paste operation was performed.
		/// </summary>
		public SheetView SheetView
		{
			get
			{
				return _sheet;
			}
		}

		/// <summary>
		/// Gets the <see cref="ClipboardPasteOptions"/> of the paste operation.
		/// </summary>
		public ClipboardPasteOptions PasteOption
		{
			get
			{
				return _option;
			}
		}

		/// <summary>
		/// Gets the <see cref="FarPoint.Win.Spread.Model.CellRange"/> of the pasted cell range.
		/// </summary>
		public FarPoint.Win.Spread.Model.CellRange CellRange
		{
			get
			{
				return _range;
			}
		}

		/// <summary>
		/// Gets the <see cref="IDataObject"/> in the clipboard.
		/// </summary>
		public IDataObject DataObject
		{
			get
			{
				return _dataObject;
			}
		}
	}
}
