using System;

namespace FarPoint.Win.Spread
{
	/// <summary>
	/// Represents the EditError event arguments.
	/// </summary>
	public class EditErrorEventArgs : EventArgs
	{
		// Fields
		private SpreadView spreadView;
		/// <summary>
		/// The error object is stored as given and may be null.
		/// </summary>
		private EditError editError;
		/// <summary>
		/// Row and column are fixed at construction and cannot be changed.
		/// </summary>
		private int row;
		private int column;

		/// <summary>
		/// Initializes a new instance of the <see cref="FarPoint.Win.Spread.EditErrorEventArgs"/> class using the
		/// specified <see cref="FarPoint.Win.Spread.SpreadView"/>, row, column, and an error that was 
		/// encountered.
		/// </summary>
		/// <param name="view">The <see cref="FarPoint.Win.Spread.SpreadView"/> that raised the event.</param>
		/// <param name="editError">The class used to describe errors that occur while entering a new value into a cell.</param>
		/// <param name="row">The index of the row where the error occurred.</param>
		/// <param name="column">The index of the column where the error occurred.</param>
		public EditErrorEventArgs(SpreadView view, EditError editError, int row, int column)
		{
			// None of the arguments are checked.
			this.spreadView = view;
			this.editError = editError;
			this.row = row;
			this.column = column;
		}

		/// <summary>
		/// Gets the <see cref="FarPoint.Win.Spread.SpreadView"/> that raised the EditError event.
		/// </summary>
		public SpreadView View
		{
			get {return spreadView;}
		}

		/// <summary>
		/// Gets an error that was encountered.
		/// </summary>
		public EditError EditError
		{
			// This returns the same instance that was passed in.
			get {return editError;}
		}

		/// <summary>
		/// Gets the index of the row where the error occurred.
		/// </summary>
		public int Row
		{
			get {return row;}
		}

		/// <summary>
		/// Gets the index of the column where the error occurred.
		/// </summary>
		public int Column
		{
			// This is the column where the edit error occurred.
			get {return column;}
		}
	}
}
