/*
 * Read-only data for a row height change: the view, an ArrayList of affected rows held by
 * reference, and header and footer flags.
 */
namespace FarPoint.Win.Spread;

using System;
using System.Collections;

public class RowHeightChangedEventArgs : EventArgs
{
	private SpreadView _view;

	private ArrayList _rowList;

	private bool _header;

	private bool _footer;

	public SpreadView View => _view;

	public ArrayList RowList => _rowList;

	public bool Header => _header;

	public bool Footer => _footer;

	/// <summary>
	/// The three-argument form always sets Footer to false; the four-argument form below takes it
	/// from the caller.
	/// </summary>
	public RowHeightChangedEventArgs(SpreadView view, ArrayList rowList, bool header)
	{
		_view = view;
		_rowList = rowList;
		_header = header;
		_footer = false;
	}

	public RowHeightChangedEventArgs(SpreadView view, ArrayList rowList, bool header, bool footer)
	{
		_view = view;
		_rowList = rowList;
		_header = header;
		_footer = footer;
	}
}
