using System;

namespace FarPoint.Win.Spread
{
	/// <summary>
	/// Represents the InvalidOperation event arguments.
	/// </summary>
	public class ErrorEventArgs : EventArgs
	{
		// Fields
		private SpreadView spreadView;
		/// <summary>
		/// When isEditError is true, editError describes the failure. Nothing here checks that the
		/// two are consistent.
		/// </summary>
		private bool isEditError;
		private EditError editError;
		private int row;
		private int column;
		/// <summary>
		/// row2 and column2 mark the end of the range. The shorter constructor copies row and
		/// column into them.
		/// </summary>
		private int row2;
		private int column2;
		private string errorMessage;
		/// <summary>
		/// This may be null, because the constructor stores whatever it is given.
		/// </summary>
		private Exception exception;
		/// <summary>
		/// The constructor sets this explicitly to false.
		/// </summary>
		private bool cancel;

		/// <summary>
		/// Initializes a new instance of the <see cref="FarPoint.Win.Spread.ErrorEventArgs"/> class
		/// using the specified <see cref="FarPoint.Win.Spread.SpreadView"/>,
		/// a value indicating whether the error is an edit error, <see cref="FarPoint.Win.Spread.EditError"/>,
		/// location of the error, error message and the exception.
		/// </summary>
		/// <param name="view">The <see cref="FarPoint.Win.Spread.SpreadView"/> that raised the event.</param>
		/// <param name="isEditError">A value indicating whether an error occurred while editing.</param>
		/// <param name="editError"><see cref="FarPoint.Win.Spread.EditError"/> that caused the error.</param>
		/// <param name="row">The index of the row where the error occurred.</param>
		/// <param name="column">The index of the column where the error occurred.</param>
		/// <param name="errorMessage">The error string.</param>
		/// <param name="exception">The exception that caused the error.</param>
		public ErrorEventArgs(SpreadView view, bool isEditError, EditError editError, int row, int column, string errorMessage, Exception exception) : this(view, isEditError, editError, row, column, row, column, errorMessage, exception)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="FarPoint.Win.Spread.ErrorEventArgs"/> class
		/// using the specified <see cref="FarPoint.Win.Spread.SpreadView"/>,
		/// a value indicating whether the error is an edit error, <see cref="FarPoint.Win.Spread.EditError"/>,
		/// location of the error, error message and the exception.
		/// </summary>
		/// <param name="view">The <see cref="FarPoint.Win.Spread.SpreadView"/> that raised the event.</param>
		/// <param name="isEditError">A value indicating whether an error occurred while editing.</param>
		/// <param name="editError"><see cref="FarPoint.Win.Spread.EditError"/> that caused the error.</param>
		/// <param name="row">The index of the starting row where the error occurred.</param>
		/// <param name="column">The index of the starting column where the error occurred.</param>
		/// <param name="row2">The index of the ending row where the error occurred.</param>
		/// <param name="column2">The index of the ending column where the error occurred.</param>
		/// <param name="errorMessage">The error string.</param>
		/// <param name="exception">The exception that caused the error.</param>
		public ErrorEventArgs(SpreadView view, bool isEditError, EditError editError, int row, int column, int row2, int column2, string errorMessage, Exception exception)
		{
			// All overloads end here. For example, a single cell at row 3, column 5 gives Row 3,
			// Row2 3, Column 5 and Column2 5.
			this.spreadView = view;
			this.isEditError = isEditError;
			this.editError = editError;
			this.row = row;
			this.column = column;
			// The order of the range ends is not checked, so row2 can be less than row.
			this.row2 = row2;
			this.column2 = column2;
			this.errorMessage = errorMessage;
			this.exception = exception;
			// Cancel starts as false. Handlers set it to true to take the action described on the
			// Cancel property.
			this.cancel = false;
		}

		/// <summary>
		/// Gets the <see cref="FarPoint.Win.Spread.SpreadView"/> that raised the InvalidOperation event.
		/// </summary>
		public SpreadView View
		{
			get {return spreadView;}
		}

		/// <summary>
		/// Gets the <see cref="FarPoint.Win.Spread.EditError"/> that was used to cause the error.
		/// </summary>
		public EditError EditError
		{
			// The edit error object is returned as given. It can be null when isEditError is
			// false.
			get {return editError;}
		}

		/// <summary>
		/// Gets a value indicating whether an error occurred while editing.
		/// </summary>
		public bool IsEditError
		{
			get {return isEditError;}
		}

		/// <summary>
		/// Gets the index of the starting row where the error occurred.
		/// </summary>
		public int Row
		{
			get {return row;}
		}

		/// <summary>
		/// Gets the index of the starting column where the error occurred.
		/// </summary>
		public int Column
		{
			get {return column;}
		}

		/// <summary>
		/// Gets the index of the ending row where the error occurred.
		/// </summary>
		public int Row2
		{
			get {return row2;}
		}

		/// <summary>
		/// Gets the index of the ending column where the error occurred.
		/// </summary>
		public int Column2
		{
			get {return column2;}
		}

		/// <summary>
		/// Gets the error message that caused the exception to occur.
		/// </summary>
		public string ErrorMessage
		{
			// This may be null if the caller did not supply a message.
			get {return errorMessage;}
		}

		/// <summary>
		/// Gets the exception that caused the error to occur.
		/// </summary>
		public Exception Exception
		{
			get {return exception;}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the exception should be handled 
		/// by changing the value in the cell.
		/// </summary>
		public bool Cancel
		{
			get {return cancel;}
			// Only a handler changes this value.
			set {cancel = value;}
		}
	}
}
