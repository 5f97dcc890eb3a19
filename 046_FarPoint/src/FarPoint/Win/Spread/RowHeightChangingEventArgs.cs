/*
 * Data for a row height change: the view, the affected rows as an ArrayList, a height, header and
 * footer flags, and a Cancel flag that starts false and is the only writable member.
 */
namespace FarPoint.Win.Spread;

using System;
using System.Collections;

public class RowHeightChangingEventArgs : EventArgs
{
	private SpreadView _view;

	private ArrayList _rowList;

	private bool _header;

	private bool _footer;

	private int _height;

	private bool _cancel;

	public SpreadView View => _view;

	public ArrayList RowList => _rowList;

	public bool Header => _header;

	public bool Footer => _footer;

	public int Height => _height;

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

	public RowHeightChangingEventArgs(SpreadView view, ArrayList rowList, int height, bool header, bool footer)
	{
		_view = view;
		_rowList = rowList;
		_height = height;
		_header = header;
		_footer = footer;
	}

	/// <summary>
	/// The shorter form chains to the full constructor with footer false, so every field is still
	/// assigned in one place.
	/// </summary>
	public RowHeightChangingEventArgs(SpreadView view, ArrayList rowList, int height, bool header)
		: this(view, rowList, height, header, false)
	{
	}
}
