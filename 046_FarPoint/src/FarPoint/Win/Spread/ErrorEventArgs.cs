/*
 * Describes an error at one cell or across a span: the view, whether it is an edit error and its
 * EditError value, two corner positions, a message and an optional Exception. Cancel is writable
 * and starts false. The shorter constructor gives the single-cell form.
 */
namespace FarPoint.Win.Spread;

using System;

public class ErrorEventArgs : EventArgs
{
	private SpreadView _view;

	private bool _isEditError;

	private EditError _editError;

	private int _row;

	private int _column;

	private string _errorMessage;

	private Exception _exception;

	private bool _cancel;

	private int _row2;

	private int _column2;

	public SpreadView View => _view;

	public EditError EditError => _editError;

	public bool IsEditError => _isEditError;

	public int Row => _row;

	public int Column => _column;

	public int Row2 => _row2;

	public int Column2 => _column2;

	public string ErrorMessage => _errorMessage;

	public Exception Exception => _exception;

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

	/// <summary>
	/// Single-cell form repeats row and column as Row2 and Column2, so an error at row 3, column 5
	/// yields the span from 3,5 to 3,5.
	/// </summary>
	public ErrorEventArgs(SpreadView view, bool isEditError, EditError editError, int row, int column, string errorMessage, Exception exception)
		: this(view, isEditError, editError, row, column, row, column, errorMessage, exception)
	{
	}

	/// <summary>
	/// Stores every argument as given, so a null message or exception stays null.
	/// </summary>
	public ErrorEventArgs(SpreadView view, bool isEditError, EditError editError, int row, int column, int row2, int column2, string errorMessage, Exception exception)
	{
		_view = view;
		_isEditError = isEditError;
		_editError = editError;
		_row = row;
		_column = column;
		_row2 = row2;
		_column2 = column2;
		_errorMessage = errorMessage;
		_exception = exception;
		_cancel = false;
	}
}
