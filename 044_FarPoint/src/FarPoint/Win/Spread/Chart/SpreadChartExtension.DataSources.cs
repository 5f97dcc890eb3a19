/*
 * Inspects, clears and copies the data sources behind chart series. HasVisibleData,
 * HasSeriesDataSource and the ContainsNonSeriesDataSource overloads rest on whether
 * CreateSeriesDataSource can build a SeriesDataSource for a series. HasBoundDataSource and
 * ClearDataSource walk the same per-type list of value collections: one detects any bound
 * DataSource and the other nulls them. CopyDataSource picks one of three paths: reshape a
 * SeriesDataSource to fit the target's row count, copy unbound values through CopyChartValues, or
 * copy bound values through CopyChartValues. Composite series are rejected as a source and
 * replaced by their first inner series as a target.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Xml.Serialization;

using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Design;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Chart;
using FarPoint.Excel;
using Series = FarPoint.Win.Chart.Series;
using FarPoint.CalcEngine;

namespace FarPoint.Win.Spread.Chart
{
    /// <summary>
    /// This class is used to declare the extended methods for EditSeriesAdvance methods/SpreadChart class.
    /// </summary>
    public partial class SpreadChartExtension
    {
        /// <summary>
        /// Decides whether a series has anything to draw. An invisible series gives false at once,
        /// and a composite series, or one whose data can't be built as a SeriesDataSource, counts
        /// as visible. Otherwise the series is visible when at least one non-null data field is
        /// shown, and also when every slot in Data is null.
        /// </summary>
        internal bool HasVisibleData(Series series)
        {
            if (!series.Visible)
                return false;
            SeriesDataSource ds = null;
            // Composite series are never passed to CreateSeriesDataSource, so ds stays null for
            // them and they reach the true result below.
            if (!(series is ICompositeSeries))
                ds = CreateSeriesDataSource(series, null);
            if (ds == null)
                return true;
            bool bSource = false;

            // Null slots in Data are skipped; bSource records whether any real field was seen.
            foreach (SeriesDataField source in ds.Data)
            {
                if (source != null)
                {
                    bSource = true;
                    // A field counts as shown when it has no DataSetting, when its setting has
                    // ShowHiddenData set, or when the field itself is Visible. For example, a
                    // field with Visible false under a setting with ShowHiddenData false is
                    // skipped and the loop moves on.
                    bool visibleSData=(source.DataSetting == null || source.DataSetting.ShowHiddenData || source.Visible);
                    if (visibleSData)
                    {
                        return true;
                    }
                }
            }
            // Reached only when no shown field was found; if no non-null field was seen at all,
            // including an empty Data list, the series is treated as visible rather than hidden.
            if (!bSource)
            {
                return true;
            }
            // Every non-null field is hidden under its data setting, so the series has nothing to
            // draw.
            return false;
        }

        /// <summary>
        /// Returns true if this series' DataSource can be represented as a SeriesDataSource.
        /// </summary>
        /// <param name="series">The series to be tested.</param>
        /// <returns>true if this series' DataSource can be represented as a SeriesDataSource; otherwise, false.</returns>
        private bool HasSeriesDataSource(Series series)
        {
            // Builds a SeriesDataSource only to test whether one can be made, with no chart
            // supplied.
            return CreateSeriesDataSource(series, null) != null;
        }

        /// <summary>
        /// Returns true if this chart contains a series that contains non-SeriesDataSource.
        /// </summary>
        /// <param name="chart">The SpreadChart to be tested.</param>
        /// <returns>true if this chart contains a series that contains non-SeriesDataSource; otherwise, false.</returns>
        public bool ContainsNonSeriesDataSource(SpreadChart chart)
        {
            // Returns true on the first series that can't be represented; a chart whose
            // SeriesContainsData is empty gives false.
            foreach (Series series in chart.SeriesContainsData)
            {
                if (!HasSeriesDataSource(series))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Returns true if this series contains non-SeriesDataSource.
        /// </summary>
        /// <param name="series"> The series to be tested.</param>
        /// <returns>true if this series contains non-SeriesDataSource; otherwise, false.</returns>
        public bool ContainsNonSeriesDataSource(Series series)
        {
            return !HasSeriesDataSource(series);
        }

        /// <summary>
        /// Reports whether any collection on the series is bound to a DataSource. The series-name
        /// source, and for YSeries and RadarSeries the category-name source, are checked first for
        /// any type. Then a single type branch checks that type's own value collections, where one
        /// bound collection is enough. Types not listed give false unless the name or category
        /// checks matched. The branches use 'is' in order, so a series matching more than one
        /// listed type is tested only by the first.
        /// </summary>
        private bool HasBoundDataSource(Series sourceSeries)
        {
            if (sourceSeries.SeriesNameDataSource != null)
                return true;
            if (sourceSeries is YSeries && ((YSeries)sourceSeries).CategoryNames.DataSource != null)
                return true;
            if (sourceSeries is RadarSeries && ((RadarSeries)sourceSeries).CategoryNames.DataSource != null)
                return true;

            if (sourceSeries is LineSeries)
            {
                LineSeries ls = (LineSeries)sourceSeries;
                return (ls.Values.DataSource != null);
            }
            else if (sourceSeries is PointSeries)
            {
                PointSeries ps = (PointSeries)sourceSeries;
                return (ps.Values.DataSource != null);
            }
            else if (sourceSeries is BarSeries)
            {
                BarSeries bs = (BarSeries)sourceSeries;
                return (bs.Values.DataSource != null);
            }
            else if (sourceSeries is HighLowBarSeries)
            {
                // The high/low, high/low/close, open/high/low/close and candlestick series are
                // bound as soon as any one of their price collections is bound.
                HighLowBarSeries hlbs = (HighLowBarSeries)sourceSeries;
                return (hlbs.HighValues.DataSource != null || hlbs.LowValues.DataSource != null);
            }
            else if (sourceSeries is HighLowCloseSeries)
            {
                HighLowCloseSeries hlcs = (HighLowCloseSeries)sourceSeries;
                return (hlcs.HighValues.DataSource != null || hlcs.LowValues.DataSource != null || hlcs.CloseValues.DataSource != null);
            }
            else if (sourceSeries is OpenHighLowCloseSeries)
            {
                OpenHighLowCloseSeries ohlcs = (OpenHighLowCloseSeries)sourceSeries;
                return (ohlcs.HighValues.DataSource != null ||
                        ohlcs.LowValues.DataSource != null ||
                        ohlcs.CloseValues.DataSource != null ||
                        ohlcs.OpenValues.DataSource != null);
            }
            else if (sourceSeries is CandlestickSeries)
            {
                CandlestickSeries cs = (CandlestickSeries)sourceSeries;
                return (cs.HighValues.DataSource != null ||
                        cs.LowValues.DataSource != null ||
                        cs.CloseValues.DataSource != null ||
                        cs.OpenValues.DataSource != null);
            }
            else if (sourceSeries is AreaSeries)
            {
                AreaSeries ars = (AreaSeries)sourceSeries;
                return (ars.Values.DataSource != null);
            }
            else if (sourceSeries is HighLowAreaSeries)
            {
                HighLowAreaSeries hlars = (HighLowAreaSeries)sourceSeries;
                return (hlars.HighValues.DataSource != null || hlars.LowValues.DataSource != null);
            }
            else if (sourceSeries is XYLineSeries)
            {
                XYLineSeries xyls = (XYLineSeries)sourceSeries;
                return (xyls.XValues.DataSource != null || xyls.YValues.DataSource != null);
            }
            else if (sourceSeries is XYPointSeries)
            {
                XYPointSeries xyps = (XYPointSeries)sourceSeries;
                return (xyps.XValues.DataSource != null || xyps.YValues.DataSource != null);
            }
            else if (sourceSeries is XYBubbleSeries)
            {
                XYBubbleSeries xybls = (XYBubbleSeries)sourceSeries;
                return (xybls.XValues.DataSource != null || xybls.YValues.DataSource != null || xybls.SizeValues.DataSource != null);
            }
            else if (sourceSeries is XYZLineSeries)
            {
                XYZLineSeries xyzls = (XYZLineSeries)sourceSeries;
                return (xyzls.XValues.DataSource != null || xyzls.YValues.DataSource != null || xyzls.ZValues.DataSource != null);
            }
            else if (sourceSeries is XYZPointSeries)
            {
                XYZPointSeries xyzps = (XYZPointSeries)sourceSeries;
                return (xyzps.XValues.DataSource != null || xyzps.YValues.DataSource != null || xyzps.ZValues.DataSource != null);
            }
            else if (sourceSeries is XYZSurfaceSeries)
            {
                XYZSurfaceSeries xyzss = (XYZSurfaceSeries)sourceSeries;
                // A surface series keeps a list of value collections rather than fixed X/Y/Z
                // members, so any one bound collection makes it bound; an empty list gives false.
                foreach (DoubleCollection values in xyzss.Values)
                {
                    if (values.DataSource != null)
                        return true;
                }
                return false;
            }
            else if (sourceSeries is PieSeries)
            {
                PieSeries ps = (PieSeries)sourceSeries;
                return (ps.CategoryNames.DataSource != null || ps.Values.DataSource != null);
            }
            else if (sourceSeries is PolarLineSeries)
            {
                PolarLineSeries pls = (PolarLineSeries)sourceSeries;
                return (pls.XValues.DataSource != null || pls.YValues.DataSource != null);
            }
            else if (sourceSeries is PolarPointSeries)
            {
                PolarPointSeries pps = (PolarPointSeries)sourceSeries;
                return (pps.XValues.DataSource != null || pps.YValues.DataSource != null);
            }
            else if (sourceSeries is PolarAreaSeries)
            {
                PolarAreaSeries pas = (PolarAreaSeries)sourceSeries;
                return (pas.XValues.DataSource != null || pas.YValues.DataSource != null);
            }
            else if (sourceSeries is RadarLineSeries)
            {
                RadarLineSeries rls = (RadarLineSeries)sourceSeries;
                return (rls.Values.DataSource != null);
            }
            else if (sourceSeries is RadarPointSeries)
            {
                RadarPointSeries rps = (RadarPointSeries)sourceSeries;
                return (rps.Values.DataSource != null);
            }
            else if (sourceSeries is RadarAreaSeries)
            {
                RadarAreaSeries ras = (RadarAreaSeries)sourceSeries;
                return (ras.Values.DataSource != null);
            }
            return false;
        }

        /// <summary>
        /// Clears the DataSource of the specified series.
        /// </summary>
        /// <param name="sourceSeries">The series to clear.</param>
        public void ClearDataSource(Series sourceSeries)
        {
            // A null series is ignored rather than raising an exception.
            if (sourceSeries == null)
                return;

            // Clears in the same order HasBoundDataSource checks. The name source goes first, then
            // the category-name source of a YSeries or else a RadarSeries, then the value
            // collections of only the first matching type branch.
            if (sourceSeries.SeriesNameDataSource != null)
                sourceSeries.SeriesNameDataSource = null;
            if (sourceSeries is YSeries)
                ((YSeries)sourceSeries).CategoryNames.DataSource = null;
            else if (sourceSeries is RadarSeries)
                ((RadarSeries)sourceSeries).CategoryNames.DataSource = null;

            if (sourceSeries is LineSeries)
            {
                LineSeries ls = (LineSeries)sourceSeries;
                ls.Values.DataSource = null;
            }
            else if (sourceSeries is PointSeries)
            {
                PointSeries ps = (PointSeries)sourceSeries;
                ps.Values.DataSource = null;
            }
            else if (sourceSeries is BarSeries)
            {
                BarSeries bs = (BarSeries)sourceSeries;
                bs.Values.DataSource = null;
            }
            else if (sourceSeries is HighLowBarSeries)
            {
                HighLowBarSeries hlbs = (HighLowBarSeries)sourceSeries;
                hlbs.HighValues.DataSource = null;
                hlbs.LowValues.DataSource = null;
            }
            else if (sourceSeries is HighLowCloseSeries)
            {
                HighLowCloseSeries hlcs = (HighLowCloseSeries)sourceSeries;
                hlcs.HighValues.DataSource = null;
                hlcs.LowValues.DataSource = null;
                hlcs.CloseValues.DataSource = null;
            }
            else if (sourceSeries is OpenHighLowCloseSeries)
            {
                OpenHighLowCloseSeries ohlcs = (OpenHighLowCloseSeries)sourceSeries;
                ohlcs.HighValues.DataSource = null;
                ohlcs.LowValues.DataSource = null;
                ohlcs.CloseValues.DataSource = null;
                ohlcs.OpenValues.DataSource = null;
            }
            else if (sourceSeries is CandlestickSeries)
            {
                CandlestickSeries cs = (CandlestickSeries)sourceSeries;
                cs.HighValues.DataSource = null;
                cs.LowValues.DataSource = null;
                cs.CloseValues.DataSource = null;
                cs.OpenValues.DataSource = null;
            }
            else if (sourceSeries is AreaSeries)
            {
                AreaSeries ars = (AreaSeries)sourceSeries;
                ars.Values.DataSource = null;
            }
            else if (sourceSeries is HighLowAreaSeries)
            {
                HighLowAreaSeries hlars = (HighLowAreaSeries)sourceSeries;
                hlars.HighValues.DataSource = null;
                hlars.LowValues.DataSource = null;
            }
            else if (sourceSeries is XYLineSeries)
            {
                XYLineSeries xyls = (XYLineSeries)sourceSeries;
                xyls.XValues.DataSource = null;
                xyls.YValues.DataSource = null;
            }
            else if (sourceSeries is XYPointSeries)
            {
                XYPointSeries xyps = (XYPointSeries)sourceSeries;
                xyps.XValues.DataSource = null;
                xyps.YValues.DataSource = null;
            }
            else if (sourceSeries is XYBubbleSeries)
            {
                XYBubbleSeries xybls = (XYBubbleSeries)sourceSeries;
                xybls.XValues.DataSource = null;
                xybls.YValues.DataSource = null;
                xybls.SizeValues.DataSource = null;
            }
            else if (sourceSeries is XYZLineSeries)
            {
                XYZLineSeries xyzls = (XYZLineSeries)sourceSeries;
                xyzls.XValues.DataSource = null;
                xyzls.YValues.DataSource = null;
                xyzls.ZValues.DataSource = null;
            }
            else if (sourceSeries is XYZPointSeries)
            {
                XYZPointSeries xyzps = (XYZPointSeries)sourceSeries;
                xyzps.XValues.DataSource = null;
                xyzps.YValues.DataSource = null;
                xyzps.ZValues.DataSource = null;
            }
            else if (sourceSeries is XYZSurfaceSeries)
            {
                XYZSurfaceSeries xyzss = (XYZSurfaceSeries)sourceSeries;
                // Only each collection's binding is cleared; the collections themselves stay in
                // Values.
                foreach (DoubleCollection values in xyzss.Values)
                {
                    values.DataSource = null;
                }
            }
            else if (sourceSeries is PieSeries)
            {
                PieSeries ps = (PieSeries)sourceSeries;
                ps.CategoryNames.DataSource = null;
                ps.Values.DataSource = null;
            }
            else if (sourceSeries is PolarLineSeries)
            {
                PolarLineSeries pls = (PolarLineSeries)sourceSeries;
                pls.XValues.DataSource = null;
                pls.YValues.DataSource = null;
            }
            else if (sourceSeries is PolarPointSeries)
            {
                PolarPointSeries pps = (PolarPointSeries)sourceSeries;
                pps.XValues.DataSource = null;
                pps.YValues.DataSource = null;
            }
            else if (sourceSeries is PolarAreaSeries)
            {
                PolarAreaSeries pas = (PolarAreaSeries)sourceSeries;
                pas.XValues.DataSource = null;
                pas.YValues.DataSource = null;
            }
            else if (sourceSeries is RadarLineSeries)
            {
                RadarLineSeries rls = (RadarLineSeries)sourceSeries;
                rls.Values.DataSource = null;
            }
            else if (sourceSeries is RadarPointSeries)
            {
                RadarPointSeries rps = (RadarPointSeries)sourceSeries;
                rps.Values.DataSource = null;
            }
            else if (sourceSeries is RadarAreaSeries)
            {
                RadarAreaSeries ras = (RadarAreaSeries)sourceSeries;
                ras.Values.DataSource = null;
            }
        }

        /// <summary>
        /// Copy the DataSource in the source series to the target series. The charts of these series are connected to the same spread.
        /// </summary>
        /// <param name="sourceSeries">The series from which the DataSource is copied.</param>
        /// <param name="targetSeries">The series to which the DataSource is copied.</param>
        /// <param name="chart">The SpreadChart of the source series and the target series.</param>
        public void CopyDataSource(Series sourceSeries, Series targetSeries, SpreadChart chart)
        {
            // A composite source has no single data source to copy, so it is rejected before
            // anything is changed.
            if (sourceSeries is ICompositeSeries)
                throw new ArgumentException(FarPoint.Win.Spread.DesignTime.RalraNoResource.DesignTimeExceptionStrings.GetString("RalraNo.DataSourceNotSupportedByCompositeSeries"), "sourceSeries");

            // A composite target receives the data through its first inner series, and an empty
            // composite is rejected because there is nothing to copy into.
            if (targetSeries is ICompositeSeries)
            {
                ICompositeSeries composite = (ICompositeSeries)targetSeries;
                if (composite.Series.Count == 0)
                    throw new ArgumentException(FarPoint.Win.Spread.DesignTime.RalraNoResource.DesignTimeExceptionStrings.GetString("RalraNo.CompositeSeries.InnerSeriesRequired"), "targetSeries");
                targetSeries = composite.Series[0];
            }

            // Instance supplies HasCategoryNames, which decides below whether each row count is
            // reduced.
            SpreadChartExtension ex = Instance;
            // The chart is passed here, unlike in the test methods above. A null result sends
            // control to the CopyChartValues paths at the end of the method.
            SeriesDataSource sDataSource = CreateSeriesDataSource(sourceSeries, chart);
            if (sDataSource != null)
            {
                Type sourceType = sourceSeries.GetType();
                Type targetType = targetSeries.GetType();
                // GetDataRowCount returns a per-type count. A result of -1 is handled below as an
                // XYZSurfaceSeries, since those branches cast to that type.
                int sourceDataRowCount = GetDataRowCount(sourceSeries.GetType());
                // For types without category names, one is subtracted so that both counts measure
                // the same rows before they are compared; for example, a count of 3 becomes 2. The
                // data source is cloned first when it carries a Category, so later edits to
                // Category and Data, such as those in the surface branch, act on the copy.
                if (!ex.HasCategoryNames(sourceType) && sourceDataRowCount != -1)
                {
                    if (sDataSource.Category != null)
                        sDataSource = sDataSource.Clone();
                    sourceDataRowCount--;
                }
                int targetDataRowCount = GetDataRowCount(targetSeries.GetType());
                // The target count is reduced by the same rule, with no clone because only the
                // number changes.
                if (!ex.HasCategoryNames(targetType) && targetDataRowCount != -1)
                    targetDataRowCount--;
                // A target count of -1 means a surface target, and the inner test tells
                // surface-to-surface apart from other-to-surface.
                if (targetDataRowCount == -1)
                {
                    // Surface to surface: the name source is copied, the target's value list is
                    // emptied, and each source collection is added in order. The target ends with
                    // as many collections as the source.
                    if (sourceDataRowCount == -1)
                    {
                        XYZSurfaceSeries xyzss = (XYZSurfaceSeries)sourceSeries;
                        XYZSurfaceSeries txyzss = (XYZSurfaceSeries)targetSeries;
                        txyzss.SeriesNameDataSource = xyzss.SeriesNameDataSource;
                        if (sourceSeries.SeriesNameDataSource == null)
                            targetSeries.SeriesName = sourceSeries.SeriesName;
                        txyzss.Values.Clear();
                        foreach (DoubleCollection data in xyzss.Values)
                        {
                            txyzss.Values.Add(data);
                        }
                        return;
                    }
                    else
                    {
                        // Non-surface to surface: the category is removed from the data source. It
                        // comes back, typed AutoIndex, as the first data field only when no sheet
                        // range in it spans more than one row and more than one column. For
                        // example, A1:A10 (10 rows, 1 column) is kept, while B2:D5 (4 rows, 3
                        // columns) is dropped. A category with no segments is dropped too.
                        SeriesDataField category = sDataSource.Category;
                        if (category != null)
                        {
                            sDataSource.Category = null;
                            if (category.Segments != null && category.Segments.Count > 0)
                            {
                                bool isMultiDimensional = false;
                                foreach (ISegmentData segment in category.Segments)
                                {
                                    if (segment is SheetCellRange)
                                    {
                                        // The range is cloned so that filling in -1 positions
                                        // leaves the category's own segment unchanged; the clone
                                        // is used only for the shape test.
                                        SheetCellRange range = ((SheetCellRange)segment).Clone();
                                        if (range.SheetView != null)
                                        {
                                            // A Column of -1 is measured as spanning all of the
                                            // sheet's columns, and a Row of -1 as spanning all of
                                            // its rows. A range with both at -1 therefore counts
                                            // as multi-dimensional whenever the sheet has more
                                            // than one row and more than one column. Without a
                                            // SheetView, the counts are tested as they stand.
                                            if (range.Column == -1)
                                            {
                                                range.Column = 0;
                                                range.ColumnCount = range.SheetView.ColumnCount;
                                            }
                                            if (range.Row == -1)
                                            {
                                                range.Row = 0;
                                                range.RowCount = range.SheetView.RowCount;
                                            }
                                        }
                                        isMultiDimensional |= range.ColumnCount > 1 && range.RowCount > 1;
                                    }
                                }
                                if (!isMultiDimensional)
                                {
                                    category.DataType = SegmentDataType.AutoIndex;
                                    sDataSource.InsertData(0, category);
                                }
                            }
                        }
                        AssignDataSource(targetSeries, sDataSource);
                        // The plain series name is copied only when the source has no name data
                        // source, the same rule every assigning branch below follows.
                        if (sourceSeries.SeriesNameDataSource == null)
                            targetSeries.SeriesName = sourceSeries.SeriesName;
                        return;
                    }
                }
                else if (sourceDataRowCount == -1)
                {
                    // Surface to non-surface: the data setting comes from the first value
                    // collection's field, so the source needs at least one collection whose
                    // DataSource is a SeriesDataField. With more than one collection, the first
                    // becomes the X field and the rest the Y/Z fields; with one, it becomes the
                    // only Y/Z field and X is null. For example, four collections give start 1 and
                    // Values[1..3]; one gives start 0 and a single field.
                    XYZSurfaceSeries sourceSuf = (XYZSurfaceSeries)sourceSeries;
                    ChartDataSetting setting = ((SeriesDataField)sourceSuf.Values[0].DataSource).DataSetting;

                    SeriesDataField xDataField;
                    if (sourceSuf.Values.Count > 1)
                        xDataField = (SeriesDataField)sourceSuf.Values[0].DataSource;
                    else
                        xDataField = null;
                    SeriesDataField[] yzDataFields = new SeriesDataField[sourceSuf.Values.Count>1?sourceSuf.Values.Count - 1:sourceSuf.Values.Count];
                    int start = sourceSuf.Values.Count-yzDataFields.Length;
                    for (int i = 0, count = yzDataFields.Length; i < count; i++)
                        yzDataFields[i] = (SeriesDataField)sourceSuf.Values[i + start].DataSource;

                    // The name field is the surface series' SeriesNameDataSource, cast to
                    // SeriesDataField.
                    sDataSource = new SeriesDataSource(setting, (SeriesDataField)sourceSuf.SeriesNameDataSource, xDataField, yzDataFields);
                    AssignDataSource(targetSeries, sDataSource);
                    if (sourceSeries.SeriesNameDataSource == null)
                        targetSeries.SeriesName = sourceSeries.SeriesName;
                    return;
                }
                else if (sourceDataRowCount == targetDataRowCount)
                {                    
                    // Equal counts need no reshaping, so the data source is assigned as it is.
                    AssignDataSource(targetSeries, sDataSource);
                    if (sourceSeries.SeriesNameDataSource == null)
                        targetSeries.SeriesName = sourceSeries.SeriesName;
                    return;
                }
                else if (sourceDataRowCount < targetDataRowCount)
                {
                    // Fewer source rows than the target needs: constant fields are appended until
                    // Data holds targetDataRowCount entries. The loop starts at Data.Count rather
                    // than at the adjusted source count; for example, with Data.Count 1 and a
                    // target count of 3, two fields are added, at j = 1 and j = 2.
                    int i = sourceDataRowCount;
                    if (i < targetDataRowCount)
                    {
                        // The spread for the new fields comes from the first existing field. If
                        // that field is null, it comes from the chart's parent, when the parent is
                        // an RalraNo.
                        RalraNo spread = sDataSource.Data[0] != null ? sDataSource.Data[0].Spread : (chart.Parent is RalraNo ? (RalraNo)chart.Parent : null);
                        i = sDataSource.Data.Count;
                        // Each padding field is built from CreateConstantValues using the existing
                        // point count, so it has as many points as the fields already present. It
                        // gets a free field name and the data source's own DataSetting.
                        int count = sDataSource.GetDataPointCount();
                        for (int j = i; j < targetDataRowCount; j++)
                        {
                            double[] values = CreateConstantValues(count, 1);
                            ArraySegmentData constant = new ArraySegmentData(values);
                            // GetFormula turns the wrapped constant array into the formula text
                            // the new field is built from, typed as Number.
                            SeriesDataField sDataRange = new SeriesDataField(spread, sDataSource.GetAvailableDataFieldName(), GetFormula(constant), SegmentDataType.Number);
                            sDataRange.DataSetting = sDataSource.DataSetting;
                            sDataSource.AddData(sDataRange);
                        }
                    }
                    AssignDataSource(targetSeries, sDataSource);
                    if (sourceSeries.SeriesNameDataSource == null)
                        targetSeries.SeriesName = sourceSeries.SeriesName;
                    return;
                }
                else
                {
                    // More source rows than the target uses: the data source is assigned without
                    // trimming.
                    AssignDataSource(targetSeries, sDataSource);
                    if (sourceSeries.SeriesNameDataSource == null)
                        targetSeries.SeriesName = sourceSeries.SeriesName;
                    return;
                }                
            }
            else if (HasBoundDataSource(sourceSeries)==false)
            {
                // No SeriesDataSource could be made and nothing is bound, so the values are copied
                // directly. The name is then copied either as plain text or, when present, as the
                // name data source together with its data field.
                CopyChartValues(sourceSeries, targetSeries, false, false);
                if (sourceSeries.SeriesNameDataSource == null)
                    targetSeries.SeriesName = sourceSeries.SeriesName;
                else
                {
                    targetSeries.SeriesNameDataSource = sourceSeries.SeriesNameDataSource;
                    targetSeries.SeriesNameDataField = sourceSeries.SeriesNameDataField;
                }
            }
            else if (GetDataRowCount(sourceSeries.GetType()) == GetDataRowCount(targetSeries.GetType()))
            {
                CopyChartValues(sourceSeries, targetSeries, false, false);
            }
            else
            {
                CopyChartValues(sourceSeries, targetSeries, false, false);
            }
        }

        /// <summary>
        /// Copies values through CopyChartValues, passing the caller's bIgnoreBinding and true as
        /// the last argument, whereas CopyDataSource always passes false for both.
        /// </summary>
        private void CopyDataSourceWithFlag(Series sourceSeries, Series targetSeries, bool bIgnoreBinding)
        {
            CopyChartValues(sourceSeries, targetSeries, bIgnoreBinding, true);
        }

    }
}
