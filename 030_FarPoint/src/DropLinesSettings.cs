/*
 * A helper that holds a series' drop-line visibility and line in two fields, exchanging them with
 * the series through the two overrides. Initialize copies the values out of the series and Draw
 * copies them back, each by testing the series' runtime type against LineSeries, PointSeries,
 * AreaSeries and HighLowAreaSeries in that order and using only the first match. For any other
 * series type neither method reads or writes anything. The property setters only change the
 * fields; the series is not touched until Draw is called.
 */
using FarPoint.Win.Chart;

  /// <summary>
  /// Helper class for DropLinesControl.
  /// </summary>
  internal class DropLinesSettings : SeriesRendererBase
  {
    private bool dropLinesVisible;
    private Line dropLinesLine;

    /// <summary>
    /// Indicates if drop lines should be shown.
    /// </summary>
    public bool DropLinesVisible
    {
      get
      {
        return this.dropLinesVisible;
      }
      set
      {
        this.dropLinesVisible = value;
      }
    }

    /// <summary>
    /// The line used to draw the drop lines.
    /// </summary>
    public Line DropLinesLine
    {
      get
      {
        return this.dropLinesLine;
      }
      set
      {
        this.dropLinesLine = value;
      }
    }

    /// <summary>
    /// Only hands the series to the base class; the fields are filled by Initialize.
    /// </summary>
    internal DropLinesSettings(Series externalSeries)
      : base(externalSeries)
    {

    }

    /// <summary>
    /// Reads the drop line settings from the series.
    /// </summary>
    internal override void Initialize()
    {

      // If the series matches none of the four types, the fields keep their defaults: false and
      // null.
      if (this.Series is LineSeries)
      {
        LineSeries _myLineSeries = (LineSeries)this.Series;
        this.dropLinesVisible = _myLineSeries.DropLinesVisible;
        // Keeps whatever Line object the series' DropLinesLine property returns.
        this.dropLinesLine = _myLineSeries.DropLinesLine;
      }
      else if (this.Series is PointSeries)
      {
        PointSeries _myPointSeries = (PointSeries)this.Series;
        this.dropLinesVisible = _myPointSeries.DropLinesVisible;
        this.dropLinesLine = _myPointSeries.DropLinesLine;
      }
      else if (this.Series is AreaSeries)
      {
        AreaSeries _myAreaSeries = (AreaSeries)this.Series;
        this.dropLinesVisible = _myAreaSeries.DropLinesVisible;
        this.dropLinesLine = _myAreaSeries.DropLinesLine;
      }
      else if (this.Series is HighLowAreaSeries)
      {
        HighLowAreaSeries _myHighLowAreaSeries = (HighLowAreaSeries)this.Series;
        this.dropLinesVisible = _myHighLowAreaSeries.DropLinesVisible;
        this.dropLinesLine = _myHighLowAreaSeries.DropLinesLine;
      }
    }

    internal override void Draw()
    {


      // Same type order as Initialize, so values are written back to the same kind of series they
      // were read from.
      if (this.Series is LineSeries)
      {
        LineSeries _myLineSeries = (LineSeries)this.Series;
        _myLineSeries.DropLinesVisible = this.dropLinesVisible;
        _myLineSeries.DropLinesLine = this.dropLinesLine;
      }
      else if (this.Series is PointSeries)
      {
        PointSeries _myPointSeries = (PointSeries)this.Series;
        _myPointSeries.DropLinesVisible = this.dropLinesVisible;
        _myPointSeries.DropLinesLine = this.dropLinesLine;
      }
      else if (this.Series is AreaSeries)
      {
        AreaSeries _myAreaSeries = (AreaSeries)this.Series;
        _myAreaSeries.DropLinesVisible = this.dropLinesVisible;
        _myAreaSeries.DropLinesLine = this.dropLinesLine;
      }
      else if (this.Series is HighLowAreaSeries)
      {
        HighLowAreaSeries _myHighLowAreaSeries = (HighLowAreaSeries)this.Series;
        _myHighLowAreaSeries.DropLinesVisible = this.dropLinesVisible;
        _myHighLowAreaSeries.DropLinesLine = this.dropLinesLine;
      }
    }
  }
