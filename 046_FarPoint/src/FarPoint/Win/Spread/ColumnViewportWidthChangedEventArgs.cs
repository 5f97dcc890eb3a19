/*
 * Read-only record of a column viewport width change: the view, the viewport's index and its
 * width. The constructor fixes all three and checks neither number.
 */
namespace FarPoint.Win.Spread;

using System;

public class ColumnViewportWidthChangedEventArgs : EventArgs
{
	private SpreadView _view;

	private int _viewportIndex;

	private int _viewportWidth;

	public SpreadView View => _view;

	public int ViewportIndex => _viewportIndex;

	public int ViewportWidth => _viewportWidth;

	public ColumnViewportWidthChangedEventArgs(SpreadView view, int viewportIndex, int viewportWidth)
	{
		_view = view;
		_viewportIndex = viewportIndex;
		_viewportWidth = viewportWidth;
	}
}
