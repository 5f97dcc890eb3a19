/*
 * Holds a view, an Expand flag and a row index, and inherits Cancel from CancelEventArgs; the
 * constructor sets Cancel to false.
 */
namespace FarPoint.Win.Spread;

using System.ComponentModel;

public class ExpandEventArgs : CancelEventArgs
{
	private SpreadView _view;

	private bool _expand;

	private int _row;

	public SpreadView View => _view;

	public bool Expand => _expand;

	public int Row => _row;

	public ExpandEventArgs(SpreadView view, bool expand, int row)
	{
		_view = view;
		_expand = expand;
		_row = row;
		base.Cancel = false;
	}
}
