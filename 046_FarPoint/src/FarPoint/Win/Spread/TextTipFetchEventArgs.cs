/*
 * Data for a text tip over a cell, header or footer. The view, row, column and area flags are
 * fixed, while tip text, width, wrapping and visibility can be changed by a handler. Three
 * constructors chain to the eleven-argument one.
 */
namespace FarPoint.Win.Spread;

using System;

public class TextTipFetchEventArgs : EventArgs
{
	private SpreadView _view;

	private int _row;

	private int _column;

	private bool _wrapText;

	private int _tipWidth;

	private string _tipText;

	private bool _showTip;

	private bool _rowHeader;

	private bool _columnHeader;

	private bool _columnFooter;

	private bool _fetchCellNote;

	public SpreadView View => _view;

	public int Row => _row;

	public int Column => _column;

	public string TipText
	{
		get
		{
			return _tipText;
		}
		set
		{
			_tipText = value;
		}
	}

	public int TipWidth
	{
		get
		{
			return _tipWidth;
		}
		set
		{
			// Zero or negative widths are ignored, so setting -5 keeps the previous width; the
			// constructor, by contrast, stores any width, including 0.
			if (value > 0)
			{
				_tipWidth = value;
			}
		}
	}

	public bool WrapText
	{
		get
		{
			return _wrapText;
		}
		set
		{
			_wrapText = value;
		}
	}

	public bool ShowTip
	{
		get
		{
			return _showTip;
		}
		set
		{
			_showTip = value;
		}
	}

	public bool RowHeader => _rowHeader;

	public bool ColumnHeader => _columnHeader;

	public bool ColumnFooter => _columnFooter;

	public bool FetchCellNote => _fetchCellNote;

	/// <summary>
	/// The short form passes false for rowHeader, columnHeader, columnFooter and fetchCellNote.
	/// </summary>
	public TextTipFetchEventArgs(SpreadView view, string text, int row, int column, bool wrapText, int width, bool showTip)
		: this(view, text, row, column, wrapText, width, showTip, false, false, false, false)
	{
	}

	/// <summary>
	/// The ten-argument form inserts false for columnFooter just before fetchCellNote in the full
	/// call.
	/// </summary>
	public TextTipFetchEventArgs(SpreadView view, string text, int row, int column, bool wrapText, int width, bool showTip, bool rowHeader, bool columnHeader, bool fetchCellNote)
		: this(view, text, row, column, wrapText, width, showTip, rowHeader, columnHeader, false, fetchCellNote)
	{
	}

	public TextTipFetchEventArgs(SpreadView view, string text, int row, int column, bool wrapText, int width, bool showTip, bool rowHeader, bool columnHeader, bool columnFooter, bool fetchCellNote)
	{
		_view = view;
		_tipText = text;
		_row = row;
		_column = column;
		_wrapText = wrapText;
		_showTip = showTip;
		_tipWidth = width;
		_rowHeader = rowHeader;
		_columnHeader = columnHeader;
		_fetchCellNote = fetchCellNote;
		_columnFooter = columnFooter;
	}
}
