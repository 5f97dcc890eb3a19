namespace FarPoint.Win.Spread.Chart {

  /// <summary>
  /// Provides the data for the <see cref="FarPoint.Win.Spread.Chart.IIndicator.IndicatorChanged"/> event.
  /// </summary>
  public class IndicatorChangedEventArgs : System.EventArgs {

    private IIndicator indicator;
    private IndicatorChangeType changeType;

    /// <summary>
    /// Initializes a new instance of the IndicatorChangedEventArgs class with a specified indicator and change type.
    /// </summary>
    /// <param name="indicator">Specifies the indicator for which the <see cref="IIndicator.IndicatorChanged"/> was fired.</param>
    /// <param name="changeType">Specifies the kind of change that caused the recreation of the <see cref="IndicatorChangedEventArgs"/> object.</param>
    public IndicatorChangedEventArgs( IIndicator indicator, IndicatorChangeType changeType ) {
      // The indicator is kept by reference, so the properties below return its current ranges when
      // read, not those at event time.
      this.indicator = indicator;
      this.changeType = changeType;
    }

    /// <summary>
    /// Gets a reference to the category range of the <see cref="IIndicator"/> for which this event was fired.
    /// </summary>
    public SheetCellRange Category {
      get{ return this.indicator.Category; }
    }

    /// <summary>
    /// Gets a reference to the series name range of the <see cref="IIndicator"/> for which this event was fired.
    /// </summary>
    public SheetCellRange SeriesName {
      get{ return this.indicator.SeriesName; }
    }

    /// <summary>
    /// Gets a reference to the data range of the <see cref="IIndicator"/> for which this event was fired.
    /// </summary>
    public SheetCellRange[] Data {
      // For a ChartIndicator this is a new one-element array on each read.
      get{ return this.indicator.Data; }
    }

    /// <summary>
    /// Gets an enumeration value indicating which property caused the recreation of the <see cref="IndicatorChangedEventArgs"/> object.
    /// </summary>
    public IndicatorChangeType ChangeType {
      get{ return this.changeType; }
    }
  }
}
