/*
 * Carries a view, a row and a column, plus tip text and a ShowTip flag. Both start from the
 * constructor's values and a handler can replace either.
 */
namespace FarPoint.Win.Spread;

using System;

public class ScrollTipFetchEventArgs : EventArgs
{
	private SpreadView _view;

	private int _row;

	private int _column;

	private string _tipText;

	private bool _showTip;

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

	/// <summary>
	/// The text argument comes second, before row and column, unlike the property order.
	/// </summary>
	public ScrollTipFetchEventArgs(SpreadView view, string text, int row, int column, bool showTip)
	{
		_view = view;
		_tipText = text;
		_row = row;
		_column = column;
		_showTip = showTip;
	}
}
