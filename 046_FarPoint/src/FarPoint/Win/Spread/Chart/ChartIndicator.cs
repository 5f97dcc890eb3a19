/*
 * Tracks the sheet ranges behind one chart series: a category range, a series-name range and a
 * single data range. Each setter first classifies the change with SetChangeType while the old
 * range is still stored. It then stores the new value and raises IndicatorChanged. The event's
 * sender is the owning chart's Parent. Through IIndicator, the lone data range is exposed as a
 * one-element array. Intersects tells callers whether an edited sheet area touches any tracked
 * range.
 */
namespace FarPoint.Win.Spread.Chart {

  /// <summary>
  /// Represents the original cell range relative to the data of a <see cref="FarPoint.Win.Chart.Series"/> object.
  /// </summary>
  [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
  [System.ComponentModel.Browsable(false)]
  public class ChartIndicator : IIndicator {

    #region Fields

    /// <summary>
    /// Category and seriesName may stay null; Intersects skips either one when it is null.
    /// </summary>
    private SheetCellRange category;
    private SheetCellRange seriesName;
    private SheetCellRange data;

    /// <summary>
    /// Set only by the constructor; its Parent becomes the sender of IndicatorChanged.
    /// </summary>
    private SpreadChart chart;

    #endregion

    #region Properties

    public SheetCellRange Category{
      get{ return this.category; }
      set{
        if (this.category != value) {
          // Must run before the assignment because it compares against the old range. For example,
          // replacing a 3x1 range with another 3x1 range reports Category | Move.
          IndicatorChangeType changeType = SetChangeType( IndicatorChangeType.Category, this.category, value );
          this.category = value;

          RaiseIndicatorChanged( new IndicatorChangedEventArgs( this, changeType ) );
        }
      }
    }

    public SheetCellRange SeriesName{
      get{ return this.seriesName; }
      set{
        if (this.seriesName != value) {
          IndicatorChangeType changeType = SetChangeType( IndicatorChangeType.SeriesName, this.seriesName, value );
          this.seriesName = value;

          RaiseIndicatorChanged( new IndicatorChangedEventArgs( this, changeType ) );
        }
      }
    }

    public SheetCellRange Data{
      get{ return this.data; }
      set{
        if (this.data != value) {
          // This reports a data change as Data, so handlers can tell data and series-name
          // changes apart by ChangeType.
          IndicatorChangeType changeType = SetChangeType( IndicatorChangeType.Data, this.data, value );
          this.data = value;

          RaiseIndicatorChanged( new IndicatorChangedEventArgs( this, changeType ) );
        }
      }
    }

    SheetCellRange[] IIndicator.Data {
      get{
        // A new array is built on every read, so writing into the returned array leaves this.data
        // unchanged.
        SheetCellRange[] data = new SheetCellRange[1];
        data[0] = this.data;

        return data;
      }
    }
    #endregion

    #region Methods

    /// <summary>
    /// Tests category, then series name, then data, and returns true at the first overlap.
    /// </summary>
    public bool Intersects( SheetCellRange cellRange ) {
      if (Category != null && cellRange.Intersects( Category )) {
        return true;
      }
      if (SeriesName != null && cellRange.Intersects( SeriesName )) {
        return true;
      }
      if (cellRange.Intersects( Data )) {
        return true;
      }
      return false;
    }
    #endregion

    #region Inplementation

    /// <summary>
    /// Adds Resize when there was no earlier range or when its row or column count differs, and
    /// Move otherwise. For example, a null range replaced by a 5x1 range gives Resize, and a 5x1
    /// range replaced by a 6x1 range also gives Resize.
    /// </summary>
    private IndicatorChangeType SetChangeType( IndicatorChangeType changeType, SheetCellRange initialRange, SheetCellRange newRange ) {
      if (initialRange == null || initialRange.RowCount != newRange.RowCount || initialRange.ColumnCount != newRange.ColumnCount) {
        changeType |= IndicatorChangeType.Resize;
      } else {
        changeType |= IndicatorChangeType.Move;
      }
      return changeType;
    }
    #endregion

    #region Constructors
    public ChartIndicator( SpreadChart chart ) {
      this.chart = chart;
    }
    #endregion

    #region IndicatorChanged

    /// <summary>
    /// The indicator itself reaches handlers only inside the event args, not as the sender.
    /// </summary>
    internal void RaiseIndicatorChanged( IndicatorChangedEventArgs e ) {
      if (this.IndicatorChanged != null) {
        this.IndicatorChanged( this.chart.Parent, e );
      }
    }

    /// <summary>
    /// Occurs after the indicator is re-created for a <see cref="FarPoint.Win.Chart.Series"/> object bound to a range object.
    /// </summary>
    public event IndicatorChangedEventHandler IndicatorChanged;

    #endregion
  }

}
