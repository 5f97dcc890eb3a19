/*
 * Data for a column width change: the view, the affected columns as an ArrayList held by
 * reference, a width, a header flag, and a Cancel flag that starts false and is the only writable
 * member.
 */
namespace FarPoint.Win.Spread;

using System;
using System.Collections;

public class ColumnWidthChangingEventArgs : EventArgs
{
	private SpreadView _view;

	private ArrayList _columnList;

	private bool _header;

	private int _width;

	private bool _cancel;

	public SpreadView View => _view;

	public ArrayList ColumnList => _columnList;

	public bool Header => _header;

	public int Width => _width;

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
	/// Width comes before header in the parameters, unlike the field order; Cancel is left at its
	/// default.
	/// </summary>
	public ColumnWidthChangingEventArgs(SpreadView view, ArrayList columnList, int width, bool header)
	{
		_view = view;
		_columnList = columnList;
		_width = width;
		_header = header;
	}
}
