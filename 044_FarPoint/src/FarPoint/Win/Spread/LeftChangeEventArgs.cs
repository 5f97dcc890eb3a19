using System;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Provides data for the <see cref="SpreadView.LeftChange"/> event.
    /// </summary>
    public class LeftChangeEventArgs : EventArgs
    {
        /// <summary>
        /// The view is kept but not exposed. Only the column positions and the viewport index are
        /// readable.
        /// </summary>
        SpreadView _spreadView;
	    int _oldLeft;
	    int _newLeft;
	    int _viewportIndex;

	    /// <summary>
	    /// Initializes a new instance of the <see cref="FarPoint.Win.Spread.LeftChangeEventArgs" /> class.
	    /// </summary>
	    /// <param name="view">The view.</param>
	    /// <param name="oldLeft">The old left.</param>
	    /// <param name="newLeft">The new left.</param>
	    /// <param name="columnViewportIndex">Index of the column viewport.</param>
	    public LeftChangeEventArgs(SpreadView view, int oldLeft, int newLeft, int columnViewportIndex)
	    {
		    _spreadView = view;
		    // NewLeft minus OldLeft is the horizontal shift in columns. For example, 0 and 4 give
		    // a shift of four columns to the right.
		    _oldLeft = oldLeft;
		    _newLeft = newLeft;
		    _viewportIndex = columnViewportIndex;
	    }

	    /// <summary>
	    /// Gets the old left.
	    /// </summary>
	    /// <value>The old left.</value>
	    public int OldLeft
	    {
		    get
		    {
			    return _oldLeft;
		    }
	    }

	    /// <summary>
	    /// Gets the new left.
	    /// </summary>
	    /// <value>The new left.</value>
	    public int NewLeft
	    {
		    get
		    {
			    return _newLeft;
		    }
		    }

	    /// <summary>
	    /// Gets the index of the column viewport.
	    /// </summary>
	    /// <value>The index of the column viewport.</value>
	    public int ColumnViewportIndex{
		    get
		    {
			    // Returns the index passed in as the columnViewportIndex constructor argument.
			    return _viewportIndex;
		    }
		    }
	    }
}
