/*
 * Read-only data for a column width change: the view, an untyped ArrayList of affected columns
 * stored by reference rather than copied, and a header flag.
 */
namespace FarPoint.Win.Spread;

using System;
using System.Collections;

public class ColumnWidthChangedEventArgs : EventArgs
{
	private SpreadView _view;

	private ArrayList _columnList;

	private bool _header;

	public SpreadView View => _view;

	public ArrayList ColumnList => _columnList;

	public bool Header => _header;

	public ColumnWidthChangedEventArgs(SpreadView view, ArrayList columnList, bool header)
	{
		_view = view;
		_columnList = columnList;
		_header = header;
	}
}
