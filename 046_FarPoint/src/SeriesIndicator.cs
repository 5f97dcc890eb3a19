/*
 * Derives, from a chart series, the sheet cell ranges its category, name and values come from, so
 * that overlap with edited cells can be tested. The constructor does all of the work. For an XYZ
 * surface series, it walks each value collection and keeps one cloned range per collection. For
 * any other series, it asks SpreadChartExtension for a SeriesDataSource and clones each
 * single-range segment. Along the way it sets hasReference for broken references and clears
 * arraySegments for data that is not a plain range; IsValidIndicator combines the two flags.
 */
using FarPoint.Win.Spread.Chart;

  internal class SeriesIndicator:IIndicator {

    private SheetCellRange category;
    private SheetCellRange seriesName;
    /// <summary>
    /// Holds one slot per value collection or data entry. A null slot marks a position whose data
    /// is not a single cell range, which keeps indexes aligned with the series.
    /// </summary>
    private SheetCellRange[] data;
    /// <summary>
    /// Set when a source reports a reference error or a surface data field has no spread. For
    /// non-surface series, it is also set when a data entry is missing or split across several
    /// segments.
    /// </summary>
    private bool hasReference;
    /// <summary>
    /// Starts true and is only ever cleared, never set back to true.
    /// </summary>
    private bool arraySegments = true;
    private FarPoint.Win.Chart.Series series;

    public SheetCellRange Category{
      get { return this.category; }
      set { this.category = value; }
    }

    public SheetCellRange SeriesName{
      get { return this.seriesName; }
      set { this.seriesName = value; }
    }

    public SheetCellRange[] Data{
      get { return this.data; }
      private set { this.data = value; }
    }
    internal bool HasReferenceError {
      get { return this.hasReference; }
    }

    internal bool IsConvertible {
      get { return this.arraySegments; }
    }

    /// <summary>
    /// Whether the series can be outlined on a sheet: its references are intact and its data are
    /// cell ranges (not arrays or mixed data).
    /// </summary>
    internal bool IsValidIndicator {
      get { return !this.hasReference && this.arraySegments; }
    }

    /// <summary>Whether no range is set at all: no category, no series name and no data range.</summary>
    internal bool IsAllNull {
      get {
        if (this.category != null || this.seriesName != null) {
          return false;
        }
        if (this.data != null) {
          foreach (SheetCellRange range in this.data) {
            if (range != null) {
              return false;
            }
          }
        }
        return true;
      }
    }
    internal FarPoint.Win.Chart.Series Series{
      get { return series; }
    }

    /// <summary>
    /// The public constructor always runs the full array checks, because useCache is false.
    /// </summary>
    public SeriesIndicator(FarPoint.Win.Chart.Series series):this(series, false){}

    /// <summary>
    /// Passing useCache as true skips the ArraySegmentData count and value checks for surface
    /// series.
    /// </summary>
    internal SeriesIndicator(FarPoint.Win.Chart.Series series, bool useCache) {
      this.series = series;
      if (this.series is FarPoint.Win.Chart.XYZSurfaceSeries) {
        FarPoint.Win.Chart.XYZSurfaceSeries surfaceSeries = (FarPoint.Win.Chart.XYZSurfaceSeries)this.series;
        Data = new SheetCellRange[surfaceSeries.Values.Count];
        int index = 0;
        bool containsImplicitSegmentData = false;

        for (int i = 0, count = surfaceSeries.Values.Count; i < count; i++) {
          // Once a collection disqualifies the series, the loop stops and later slots keep their
          // default null.
          if (!this.arraySegments) {
            break;
          }
          FarPoint.Win.Chart.DoubleCollection valueCollection = surfaceSeries.Values[i];
          if (valueCollection.DataSource is SeriesDataField) {
            SeriesDataField valueDataField = (SeriesDataField)valueCollection.DataSource;

            //when the workbook is not accessible, an empty instance of SeriesDataField is returned
            if (valueDataField.Spread == null) {
              // Returns at once, so the series name is never read.
              this.hasReference = true;
              return;
            }
            // A field spanning more than one row cannot map to one range per surface row.
            if (valueDataField.RowCount != 1) {
              this.arraySegments = false;
              Data[index++] = null;    // indicies must match in series
              continue;
            }
            if (valueDataField.ReferenceError) {
              this.hasReference = true;
              continue;
            }
            if (valueDataField.Segments.Count != 1) {
              this.arraySegments = false;
              Data[index++] = null; // indicies must match in series
              continue;
            }
            if (!(valueDataField.Segments[0] is SheetCellRange)) {
              // The only accepted non-range segment is a single ArraySegmentData, which is
              // recorded as implicit data.
              if (valueDataField.Segments.Count == 1 && valueDataField.Segments[0] is ArraySegmentData) {
                containsImplicitSegmentData = true;
                if (!useCache) {
                  ArraySegmentData segmentData = (ArraySegmentData)valueDataField.Segments[0];
                  // Compares this segment's element count with the Count of the data fields of all
                  // collections except the last. For example, with 4 collections, j runs from 0 to
                  // 2. A missing source or a count mismatch disqualifies the series.
                  for (int j = 0, count2 = surfaceSeries.Values.Count - 1; j < count2; j++) {
                    // need to check count against other series (value.Count == 1 for all the series)
                    if (surfaceSeries.Values[j].DataSource == null || segmentData.Count != ((SeriesDataField)surfaceSeries.Values[j].DataSource).Count) {
                      this.arraySegments = false;
                      Data[index++] = null; // indicies must match in series
                      break;  // break out of the inner for loop
                    }
                  }
                  if (this.arraySegments) {
                    SpreadChartExtension extension = SpreadChartExtension.Instance;
                    // Every element must convert to exactly 1.0. Elements {1, 1, 1} keep the
                    // series convertible, while {1, 2, 1} clear the flag.
                    for (int j = 0, count2 = segmentData.Count; j < count2; j++) {
                      double value = extension.GetDoubleValue(segmentData.GetValue(j));
                      if (value != 1.0) {
                         this.arraySegments = false;
                         Data[index++] = null; // indicies must match in series
                         break;  // break out of the inner for loop
                      }
                    }
                  }
                }
              } else {
                this.arraySegments = false;
                Data[index++] = null; // indicies must match in series
                continue;
              }
            } else {
              // Once an implicit array segment has been seen, a later real range cannot be mixed
              // with it, so that slot becomes null.
              if (containsImplicitSegmentData) {
                this.arraySegments = false;
                Data[index++] = null; // indicies must match in series
                continue;
              } else {
                Data[index++] = ((SheetCellRange)valueDataField.Segments[0]).Clone();
                continue;
              }
            }
          } else {
            // A collection without a SeriesDataField is tolerated only when it has neither a
            // source nor values. In either case its slot is null.
            if (valueCollection.DataSource != null || valueCollection.Count > 0) {
              this.arraySegments = false;
            }
            Data[index++] = null; // Indicies must match in series.
          }
        }
        if (surfaceSeries.SeriesNameDataSource is SeriesDataField) {
          SeriesDataField seriesNameDataSource = (SeriesDataField)surfaceSeries.SeriesNameDataSource;

          if (seriesNameDataSource.ReferenceError) {
            this.hasReference = true;
            return;
          }
          // The name is kept only when it is one row made of one cell-range segment; any other
          // shape leaves SeriesName null.
          if (seriesNameDataSource.RowCount == 1 && seriesNameDataSource.Segments.Count == 1 && seriesNameDataSource.Segments[0] is SheetCellRange) {
            SeriesName = ((SheetCellRange)seriesNameDataSource.Segments[0]).Clone();
          }
        }
      } else{
        // A null result means no data source could be built, which clears arraySegments further
        // down.
        FarPoint.Win.Spread.Chart.SeriesDataSource dataSource = SpreadChartExtension.Instance.CreateSeriesDataSource(series, null);
        if (dataSource != null) {
          if (dataSource.Category != null) {
            if (dataSource.Category.Segments != null && dataSource.Category.Segments.Count == 1 && dataSource.Category.Segments[0] is SheetCellRange) {
              Category = ((SheetCellRange)dataSource.Category.Segments[0]).Clone();
            }
            // A reference error is recorded even when the range itself was not kept.
            this.hasReference |= dataSource.Category.ReferenceError;
          }
          if (dataSource.SeriesName != null) {
            if (dataSource.SeriesName.Segments != null && dataSource.SeriesName.Segments.Count == 1 && dataSource.SeriesName.Segments[0] is SheetCellRange) {
              SeriesName = ((SheetCellRange)dataSource.SeriesName.Segments[0]).Clone();
            }
            this.hasReference |= dataSource.SeriesName.ReferenceError;
          }
          Data = new SheetCellRange[dataSource.Data.Count];
          for (int i = 0, datalength = Data.GetLength(0); i < datalength; i++) {
            // Defaults to 1 so that a non-null entry whose Segments list is null is not counted as
            // split.
            int count = 1;
            if (dataSource.Data[i] != null) {
              if (dataSource.Data[i].Segments != null) {
                count = dataSource.Data[i].Segments.Count;
                Data[i] = count == 1 && dataSource.Data[i].Segments[0] is SheetCellRange ? ((SheetCellRange)dataSource.Data[i].Segments[0]).Clone() : null;
              }
            }
            // Flags the entry when it is missing, when it is split (count is not 1, so its slot is
            // null) or when it reports ReferenceError. For example, a two-segment entry gives
            // count 2 and a null slot, so hasReference becomes true and the loop stops.
            this.hasReference |= dataSource.Data[i] == null || (Data[i] == null && count != 1) || dataSource.Data[i].ReferenceError;
            if (this.hasReference) {
              break;
            }
          }
        } else {
          this.arraySegments = false;
        }
      }
    }

    /// <summary>
    /// The sender is the spread supplied by the caller, not this indicator.
    /// </summary>
    internal void RaiseIndicatorChanged(FarPoint.Win.Spread.RalraNo spread, IndicatorChangedEventArgs e) {
      if (this.IndicatorChanged != null) {
        this.IndicatorChanged(spread, e);
      }
    }

    public event IndicatorChangedEventHandler IndicatorChanged;

    /// <summary>
    /// Checks category, then series name, then each data slot in order, and returns true at the
    /// first overlap.
    /// </summary>
    public bool Intersects(SheetCellRange cellRange) {
      if (Category != null && cellRange.Intersects(Category)) {
        return true;
      }
      if (SeriesName != null && cellRange.Intersects(SeriesName)) {
        return true;
      }
      if (Data != null) {
        foreach (SheetCellRange range in Data) {
          if (cellRange.Intersects(range)) {
            return true;
          }
        }
      }
      return false;
    }

  }
