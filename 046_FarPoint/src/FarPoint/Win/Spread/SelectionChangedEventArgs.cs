/*
 * Immutable pair of a view and a CellRange, both stored as passed.
 */
namespace FarPoint.Win.Spread;

using System;
using FarPoint.Win.Spread.Model;

public class SelectionChangedEventArgs : EventArgs
{
	private SpreadView _view;

	private CellRange _range;

	public SpreadView View => _view;

	public CellRange Range => _range;

	public SelectionChangedEventArgs(SpreadView view, CellRange cellRange)
	{
		_view = view;
		_range = cellRange;
	}
}
