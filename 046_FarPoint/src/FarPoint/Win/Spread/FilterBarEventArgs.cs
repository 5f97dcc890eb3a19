/*
 * Data for a mouse action on the filter bar of one column: the view, the column index, pixel X and
 * Y, and the mouse button, all fixed at construction. Cancel is the only writable member and
 * starts false.
 */
namespace FarPoint.Win.Spread;

using System;
using System.Windows.Forms;

public class FilterBarEventArgs : EventArgs
{
	private SpreadView _view;

	private int _column;

	private bool _cancel;

	private int _x;

	private int _y;

	private MouseButtons _button;

	public SpreadView View => _view;

	public int Column => _column;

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

	public int X => _x;

	public int Y => _y;

	public MouseButtons Button => _button;

	public FilterBarEventArgs(SpreadView view, int column, int x, int y, MouseButtons button)
	{
		_view = view;
		_column = column;
		_x = x;
		_y = y;
		_button = button;
	}
}
