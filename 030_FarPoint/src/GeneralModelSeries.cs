#region "Imports"

using System;
using FarPoint.Win.Chart;

#endregion "Imports"

internal partial class GeneralSeriesControl
{
    #region "Field"

    // Model for series
    private WaterfallSeriesState _waterfallDtObj;

    #endregion "Field"
}

/// <summary>
/// Copy of one waterfall point's settings: Initialize reads them from the series and Draw writes
/// them back.
/// </summary>
internal class WaterfallSeriesState : SeriesRendererBase
{
    #region "Fields"

    #region "General"

    // Store value which indicate whether to show connector lines or not
    private bool _baseShowConnectorLine;

    // Store value which specifies whether the selected point is shown
    // as total or not
    private bool _baseFirstValueAsTotal;

    #endregion "General"

    #endregion "Fields"

    #region "Properties"

    #region "General"

    // Show connector lines or not
    public bool IsConnectorLineVisible
    {
        get
        {
            return _baseShowConnectorLine;
        }
        set
        {
            _baseShowConnectorLine = value;
        }
    }

    // Specify if the selected point should be displayed as a total or not
    public bool IsTotal
    {
        get
        {
            return _baseFirstValueAsTotal;
        }
        set
        {
            _baseFirstValueAsTotal = value;
        }
    }

    #endregion "General"

    #endregion "Properties"

    // Index of the selected point
    private int _selectedRow = -1;

    #region "Constructor"

    // Our default constructor
    internal WaterfallSeriesState(Series series, int selectedRow) : base(series)
    {
        _selectedRow = selectedRow;
        Initialize();
    }

    #endregion "Constructor"

    #region "Overide base function"

    internal override void Initialize()
    {
        // For a series that is not a waterfall both flags stay false and Draw writes nothing.
        if (base.Series is WaterfallSeries)
        {
            // If we have waterfall series
            WaterfallSeries wfSeries = base.Series as WaterfallSeries;

            // Do this only when the series is waterfall series
            _baseShowConnectorLine = wfSeries.ShowConnectorLine;
            // The total flag belongs to one point, so it depends on the row given at construction;
            // connector lines belong to the whole series.
            _baseFirstValueAsTotal = wfSeries.IsTotal(_selectedRow);
        }
    }

    internal override void Draw()
    {
        if (base.Series is WaterfallSeries)
        {
            // If we have waterfall series
            WaterfallSeries wfSeries = base.Series as WaterfallSeries;

            // Do this only when the series is waterfall series
            wfSeries.ShowConnectorLine = _baseShowConnectorLine;
            // Writes back to the same row that Initialize read from, with no range check here.
            wfSeries.SetTotal(_selectedRow, this.IsTotal);
        }
    }

    #endregion "Overide base function"
}
