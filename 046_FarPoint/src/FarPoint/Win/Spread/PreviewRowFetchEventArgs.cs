/*
 * The view and row are fixed, while PreviewRowContent starts as the constructor's string and a
 * handler can replace it, including with null.
 */
namespace FarPoint.Win.Spread;

using System;

public class PreviewRowFetchEventArgs : EventArgs
{
	private SpreadView _view;

	private string _previewRowContent;

	private int _row;

	public SpreadView View => _view;

	public int Row => _row;

	public string PreviewRowContent
	{
		get
		{
			return _previewRowContent;
		}
		set
		{
			_previewRowContent = value;
		}
	}

	public PreviewRowFetchEventArgs(SpreadView spreadView, int row, string previewRowContent)
	{
		_view = spreadView;
		_row = row;
		_previewRowContent = previewRowContent;
	}
}
