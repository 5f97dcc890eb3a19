/*
 * Builds, from a chart series, the sheet cell ranges that the series reads its category, name and
 * values from, so that a changed sheet range can be matched against them through Intersects. All
 * the work is done once in the constructor: surface series are read one value collection at a
 * time, and other series go through a data source that SpreadChartExtension creates. Two flags
 * result: _IsDataSourceBindToAnotherSpread, set for reference errors, fields without a Spread and
 * some data entries that cannot be mapped, and _IsValid, cleared when a value layout cannot be
 * expressed as a single-row sheet range. RaiseIndicatorChanged calls the IndicatorChanged
 * handlers, using the spread the caller passes as the sender.
 */
using System;
using FarPoint.Win.Chart;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Chart;
using System.Collections.Generic;

internal class IIndicatorChangeListener : IIndicator
{
    // Fields
    private SheetCellRange category;
    private SheetCellRange seriesName;
    private SheetCellRange[] data;
    /// <summary>
    /// True when a source cannot be tied to this sheet's ranges: a reference error, a surface field
    /// with no Spread, or, for other series, a missing data entry or one split into several
    /// segments.
    /// </summary>
    private bool isDataSourceBindToAnotherSpread;
    private FarPoint.Win.Chart.Series series;
    private IndicatorChangedEventHandler indicatorChanged;

    // Events
    public event IndicatorChangedEventHandler IndicatorChanged
    {
        // Compare-and-swap retry loop: if another thread changes the delegate between the read and
        // the swap, CompareExchange returns the newer value and the combine is redone, so
        // concurrent subscriptions do not drop handlers.
        add
        {
            IndicatorChangedEventHandler handler2;
            IndicatorChangedEventHandler current = this.indicatorChanged;
            do
            {
                handler2 = current;
                IndicatorChangedEventHandler handler3 = (IndicatorChangedEventHandler) Delegate.Combine(handler2, value);
                current = System.Threading.Interlocked.CompareExchange<IndicatorChangedEventHandler>(ref this.indicatorChanged, handler3, handler2);
            }
            while (current != handler2);
            
        }
        remove
        {
            IndicatorChangedEventHandler handler2;
            IndicatorChangedEventHandler current = this.indicatorChanged;
            do
            {
                handler2 = current;
                IndicatorChangedEventHandler handler3 = (IndicatorChangedEventHandler) Delegate.Remove(handler2, value);
                current = System.Threading.Interlocked.CompareExchange<IndicatorChangedEventHandler>(ref this.indicatorChanged, handler3, handler2);
            }
            while (current != handler2);
        }
    }

    public SheetCellRange Category
    {
        get
        {
            return this.category;
        }
        // Assigning does not raise IndicatorChanged; notification happens only through
        // RaiseIndicatorChanged.
        set
        {
            this.category = value;
        }
    }
    public SheetCellRange SeriesName
    {
        get
        {
            return this.seriesName;
        }
        set
        {
            this.seriesName = value;
        }
    }
    public SheetCellRange[] Data
    {
        get { return this.data; }
        // Only the constructor assigns Data; its length is the number of value collections for a
        // surface series, or the number of data entries otherwise.
        private set { data = value; }
    }
    internal bool _IsDataSourceBindToAnotherSpread
    {
        get { return this.isDataSourceBindToAnotherSpread; }
    }

    internal bool _IsValid
    {
        get
        {
            return this.isValid;
        }
    }

    internal FarPoint.Win.Chart.Series Series
    {
        get
        {
            return this.series;
        }
    }

    public IIndicatorChangeListener(FarPoint.Win.Chart.Series series)
        : this(series, false)
    {
    }

    /// <summary>
    /// Starts true; the constructor can only clear it, and nothing sets it back.
    /// </summary>
    private bool isValid = true;
    /// <summary>
    /// skipArraySegmentCheck skips only the length and all-ones checks on an array-segment value
    /// collection; the other shape rules still apply.
    /// </summary>
    internal IIndicatorChangeListener(FarPoint.Win.Chart.Series series, bool skipArraySegmentCheck)
    {
        this.series = series;

        if(this.series is XYZSurfaceSeries)
        {
            XYZSurfaceSeries first = (XYZSurfaceSeries)series;
            this.Data = new SheetCellRange[first.Values.Count];
            int index = 0;
            // Set once an ArraySegmentData collection has been seen; any later collection backed
            // by a plain sheet range then makes the listener invalid.
            bool flag = false;
            for (int i = 0, j = first.Values.Count; i < j; i++)
            {
                if (!this.isValid)
                    break;
                DoubleCollection second = first.Values[i];
                if (second.DataSource is SeriesDataField)
                {
                    SeriesDataField field = (SeriesDataField)second.DataSource;
                    // Returning here leaves the remaining slots null and SeriesName unset.
                    if (field.Spread == null)
                    {
                        this.isDataSourceBindToAnotherSpread = true;
                        return;
                    }
                    // Each value collection must map to exactly one sheet row.
                    if (field.RowCount != 1)
                    {
                        this.isValid = false;
                        this.Data[index++] = null;
                    }
                    else if (field.ReferenceError)
                    {
                        // A reference error writes no slot and does not advance index.
                        this.isDataSourceBindToAnotherSpread = true;
                    }
                    else if (field.Segments.Count != 1)
                    {
                        this.isValid = false;
                        this.Data[index++] = null;
                    }
                    else if (field.Segments[0] is SheetCellRange)
                    {
                        // A sheet-range collection coming after an array-segment collection is
                        // rejected: a null slot is written and the loop moves on.
                        if (flag)
                        {
                            this.isValid = false;
                            this.Data[index++] = null;
                            continue;
                        }
                        else
                            this.Data[index++] = ((SheetCellRange)field.Segments[0]).Clone();
                    }
                    else if(field.Segments.Count == 1 && field.Segments[0] is ArraySegmentData)
                    {
                        flag = true;
                        if (!skipArraySegmentCheck)
                        {
                            ArraySegmentData arraySegment = (field.Segments[0] as ArraySegmentData);

                            // Compares the array's length with every collection except the last;
                            // for example, with 3 collections only indexes 0 and 1 are checked,
                            // and a null DataSource also fails.
                            for (int i2 = 0, j2 = first.Values.Count - 1; i2 < j2; i2++)
                            {
                                if (first.Values[i2].DataSource == null
                                    || arraySegment.Count != ((SeriesDataField)(first.Values[i2].DataSource)).Count)
                                {
                                    this.isValid = false;
                                    this.Data[index++] = null;
                                    break;
                                }
                            }
                            if (this.isValid)
                            {
                                SpreadChartExtension extension = SpreadChartExtension.Instance;
                                for (int i3 = 0, k = arraySegment.Count; i3 < k; i3++)
                                {
                                    // Every array element must read as 1.0: {1, 1, 1} passes,
                                    // while {1, 2} fails at the second element.
                                    if (extension.GetDoubleValue(arraySegment.GetValue(i3)) != 1.0)
                                    {
                                        this.isValid = false;
                                        this.Data[index++] = null;
                                        break;
                                    }
                                }
                                if (!this.isValid)
                                    continue;
                            }
                        }
                    }
                    else
                    {
                        this.isValid = false;
                        this.Data[index++] = null;
                    }
                }
                else
                {
                    // A collection with some other data source, or with literal values, makes the
                    // listener invalid; an empty, unbound collection just gets a null slot.
                    if (second.DataSource != null || second.Count > 0)
                    {
                        this.isValid = false;
                    }
                    this.Data[index++] = null;
                }
            }
            // The series name is kept only when it is one row held in one sheet range; a reference
            // error flags the listener and stops the constructor.
            if (first.SeriesNameDataSource is SeriesDataField)
            {
                SeriesDataField field2 = (SeriesDataField)first.SeriesNameDataSource;
                if (field2.ReferenceError)
                {
                    this.isDataSourceBindToAnotherSpread = true;
                    return;
                }
                if ((field2.RowCount == 1) &&
                    ( (field2.Segments.Count == 1) && (field2.Segments[0] is SheetCellRange)))
                {
                    this.SeriesName = ((SheetCellRange)field2.Segments[0]).Clone();
                }
            }
        }
        else
        {
            SpreadChartExtension extension2 = SpreadChartExtension.Instance;
            // Passing null as the second argument creates the source for the series alone; a null
            // result marks the listener invalid below.
            SeriesDataSource source = extension2.CreateSeriesDataSource(this.series, null);
            if (source != null)
            {
                if (source.Category != null)
                {
                    // Only a category held in exactly one sheet-range segment is cloned; otherwise
                    // Category stays null, but a reference error is still recorded.
                    if ((source.Category.Segments != null) && ((source.Category.Segments.Count == 1) && (source.Category.Segments[0] is SheetCellRange)))
                    {
                        this.Category = ((SheetCellRange)source.Category.Segments[0]).Clone();
                    }
                    this.isDataSourceBindToAnotherSpread |= source.Category.ReferenceError;
                }
                if (source.SeriesName != null)
                {
                    if ((source.SeriesName.Segments != null) && ((source.SeriesName.Segments.Count == 1) && (source.SeriesName.Segments[0] is SheetCellRange)))
                    {
                        this.SeriesName = ((SheetCellRange)source.SeriesName.Segments[0]).Clone();
                    }
                    this.isDataSourceBindToAnotherSpread |= source.SeriesName.ReferenceError;
                }
                // One slot per data entry, filled with a clone only when the entry is exactly one
                // sheet range.
                this.Data = new SheetCellRange[source.Data.Count];
                for (int i4 = 0, j4 = this.Data.GetLength(0); i4 < j4; i4++)
                {
                    int num5 = 1;
                    if ((source.Data[i4] != null) && (source.Data[i4].Segments != null))
                    {
                        num5 = source.Data[i4].Segments.Count;
                        this.Data[i4] = ((num5 == 1) && (source.Data[i4].Segments[0] is SheetCellRange)) ? ((SheetCellRange)source.Data[i4].Segments[0]).Clone() : null;
                    }
                    // Flags when the entry is null, has a reference error, or has more than one
                    // segment (num5 above 1 with a null slot). An entry with null Segments keeps
                    // num5 at 1, so its null slot alone does not flag. The || order checks for
                    // null before ReferenceError is read.
                    this.isDataSourceBindToAnotherSpread |=(((source.Data[i4] == null) || ((this.Data[i4] == null) && (num5 != 1))) || source.Data[i4].ReferenceError);
                    // The loop stops at the first flagged entry, so any later slots stay null.
                    if (this.isDataSourceBindToAnotherSpread)
                        break;
                }
            }
            else
            {
                this.isValid = false;
            }
        }
    }

    /// <summary>
    /// The sender is the spread passed in by the caller, not this listener.
    /// </summary>
    internal void RaiseIndicatorChanged(RalraNo spread, IndicatorChangedEventArgs args)
    {
        if (this.indicatorChanged != null)
        {
            this.indicatorChanged(spread, args);
        }
    }

    /// <summary>
    /// Checks Category, then SeriesName, then each Data slot in order, and returns true at the
    /// first range that overlaps cellRange.
    /// </summary>
    public bool Intersects(SheetCellRange cellRange)
    {
        if ((this.Category != null) && cellRange.Intersects(this.Category))
        {
            return true;
        }
        if ((this.SeriesName != null) && cellRange.Intersects(this.SeriesName))
        {
            return true;
        }
        if (this.Data != null)
        {
            foreach (SheetCellRange range in this.Data)
            {
                if (cellRange.Intersects(range))
                {
                    return true;
                }
            }
        }
        return false;
    }
}
