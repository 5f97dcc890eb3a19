/*
 * Records the cell a sparkline sits in, in model coordinates, with an optional sheet view. ViewRow
 * and ViewColumn map through the view on each read and fall back to the model values when there is
 * no view.
 */
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread;

/// <summary>
/// representative of referenced target information
/// </summary>
internal class SparklineOrigin
{
    private int _row;
    private int _column;
    private FarPoint.Win.Spread.SheetView _view;

    #region Constructors
    public SparklineOrigin(int row, int column, FarPoint.Win.Spread.SheetView view)
    {
        _row = row;
        _column = column;
        _view = view;
    }
    #endregion

    #region Properties

    /// <summary>
    /// Gets/Sets row
    /// </summary>
    public int Row
    {
        get
        {
            return _row; 
        }
        set
        {
            // Changes only the model row; ViewRow reflects it on its next read.
            _row = value;
        }
    }

    /// <summary>
    /// Gets/Sets column
    /// </summary>
    public int Column
    {
        get 
        {
            return _column; 
        }
        set
        {
            _column = value; 
        }
    }

    public int ViewRow
    {
        get
        {
            // With no view, the model row is returned unchanged.
            if (_view == null)
            {
                return _row;
            }
            else
            {
                return _view.GetViewRowFromModelRow(_row);
            }
        }
    }

    public int ViewColumn
    {
        get
        {
            if (_view == null)
            {
                return _column;
            }
            else
            {
                return _view.GetViewColumnFromModelColumn(_column);
            }
        }
    }

    public FarPoint.Win.Spread.SheetView SheetView
    {
        get
        {
            return _view;
        }
    }
    #endregion
}
