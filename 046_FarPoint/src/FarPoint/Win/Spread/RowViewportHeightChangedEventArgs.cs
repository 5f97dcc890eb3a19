/*
 * Read-only record of a row viewport height change: the view, the viewport's index and its height,
 * all stored as passed with no range checks.
 */
namespace FarPoint.Win.Spread;

using System;

public class RowViewportHeightChangedEventArgs : EventArgs
{
	private SpreadView _view;

	private int _viewportIndex;

	private int _viewportHeight;

	public SpreadView View => _view;

	public int ViewportIndex => _viewportIndex;

	public int ViewportHeight => _viewportHeight;

	public RowViewportHeightChangedEventArgs(SpreadView view, int viewportIndex, int viewportHeight)
	{
		_view = view;
		_viewportIndex = viewportIndex;
		_viewportHeight = viewportHeight;
	}
}
