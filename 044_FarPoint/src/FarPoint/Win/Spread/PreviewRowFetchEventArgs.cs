using System;

namespace FarPoint.Win.Spread
{
	/// <summary>
	/// Represents the PreviewRowFetch event arguments.
	/// </summary>
  public class PreviewRowFetchEventArgs : EventArgs
  {
	// fields
	SpreadView _aView;
	/// <summary>
	/// This is the preview text. It is the one value a handler can replace.
	/// </summary>
	string _aContent;
	/// <summary>
	/// This row index is read-only.
	/// </summary>
	int _aRowIndex;
	
	/// <summary>
	/// Initializes a new instance of the <see cref="FarPoint.Win.Spread.PreviewRowFetchEventArgs"/> class using
	/// the specified <see cref="FarPoint.Win.Spread.SpreadView"/>, row, and preview row.
	/// </summary>
	/// <param name="spreadView">The <see cref="FarPoint.Win.Spread.SpreadView"/> that raised the event.</param>
	/// <param name="row">The index of the row.</param>
	/// <param name="previewRowContent">The preview row text.</param>
    public PreviewRowFetchEventArgs(SpreadView spreadView, int row, string previewRowContent)
    {
		// The initial content can be null. A handler may also set it to null.
		this._aView = spreadView;
		this._aRowIndex = row;
		this._aContent = previewRowContent;
    }	
	
	/// <summary>
	/// Gets the <see cref="FarPoint.Win.Spread.SpreadView"/>.
	/// </summary>
    public SpreadView View
    {
      get{return this._aView;}
    }

	/// <summary>
	/// Gets the index of the row.
	/// </summary>
    public int Row
    {
      get{return this._aRowIndex;}
    }

	/// <summary>
	/// Gets or sets the preview row text.
	/// </summary>
    public string PreviewRowContent
    {
      get{return this._aContent;}
      // The raiser reads this value back after the handlers have run.
      set{this._aContent = value;}
    }
  }
}
