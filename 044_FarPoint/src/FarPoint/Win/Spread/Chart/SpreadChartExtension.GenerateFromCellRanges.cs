/*
 * Binds spreadsheet cell ranges to chart series and rebuilds the chart when ranges are given or
 * the row/column orientation is switched. AssignDataSource takes a prepared SeriesDataSource and
 * hands its category and data fields to the collections that belong to each series type. It pads
 * missing value fields first. Both GenerateFromCellRanges overloads normalise the ranges they
 * receive and set IsUpdateSuspended to true while they work. They then bind the data, put back the
 * caller's suspension flag, reset the chart area and update the layout. SwitchRowColumn reads the
 * current ranges through a ChartIndicatorAdapter, swaps the roles of the category and series-name
 * ranges, and lays the chart out again in the other orientation. All three record the resulting
 * orientation in chart.lastSwitchStatus.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using FarPoint.Win.Chart;
using FarPoint.Win.Spread.Chart;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread.Chart
{
    public partial class SpreadChartExtension
    {
        /// <summary>
        /// A null data source is a no-op. Otherwise the method works in four phases: it sets the
        /// category data type, promotes or pads data fields, wires the fields into the series'
        /// type-specific collections, and finally reshapes the data source again. The phases change
        /// the passed SeriesDataSource in place, so callers see its Category and Data changed
        /// afterwards.
        /// </summary>
        public void AssignDataSource(FarPoint.Win.Chart.Series series, SeriesDataSource dataSource)
        {
            if (dataSource == null)
            {
                return;
            }

            Type seriesType = series.GetType();
            // Series with category names, and XYZ surface series, treat the category as text
            // labels. Every other type treats it as a numeric X position, so its category is
            // marked AutoIndex in the else branch.
            if (HasCategoryNames(seriesType) || typeof(XYZSurfaceSeries).IsAssignableFrom(seriesType))
            {                
                if (dataSource.Category != null)
                {
                    dataSource.Category.DataType = SegmentDataType.Text;
                }
            }
            else
            {                
                // When a type without category names gets exactly as many fields as it needs in
                // total, the first field becomes the category. For example, if GetDataRowCount
                // reports 3 and three fields arrive with no category, field 0 becomes Category and
                // two value fields remain.
                if (GetDataRowCount(series.GetType()) == dataSource.Data.Count && dataSource.Category == null)
                {
                    dataSource.Category = dataSource.Data[0];
                    dataSource.Data._RemoveAt(0);
                }

                if (dataSource.Category != null)
                {
                    dataSource.Category.DataType = SegmentDataType.AutoIndex;
                }

            }


            // The count of value fields the series needs. For types without category names, one of
            // the counted rows is the category/X row, so it is subtracted. A result of -1 skips
            // the decrement, and since Data.Count is never below -1, no padding happens in that
            // case.
            int dataRowCount = GetDataRowCount(seriesType);
            if (dataRowCount != -1 && !HasCategoryNames(seriesType))
            {
                dataRowCount--;
            }
            // Pads short data sources with constant fields so that the indexed Data[n] reads below
            // stay within range. The constant array is as long as the shortest existing field and
            // has at least one element. For example, one field of 5 values against a need of 2
            // gives a formula over [1,1,1,1,1] and appends a single field named DataFieldValue1.
            if (dataSource.Data.Count < dataRowCount)
            {
                int minCountInDataSource = int.MaxValue;
                foreach (SeriesDataField dataField in dataSource.Data)
                {
                    minCountInDataSource = Math.Min(minCountInDataSource, dataField.Count);
                }
                ArraySegmentData newFormulaValues = new ArraySegmentData(CreateConstantValues(minCountInDataSource, 1.0));
                String formula = GetFormula(newFormulaValues);
                while (dataSource.Data.Count < dataRowCount)
                {
                    // Each padding field borrows the Spread of the first field. Its name suffix is
                    // the field's index at the time it is added.
                    dataSource.AddData(new SeriesDataField(dataSource.Data[0].Spread, "DataFieldValue"
                        + dataSource.Data.Count.ToString(), formula, SegmentDataType.Number, dataSource.DataSetting));
                }
            }

            // The name source is assigned even when it is null. Only a non-null source blanks
            // SeriesNameDataField.
            series.SeriesNameDataSource = dataSource.SeriesName;
            if (dataSource.SeriesName != null)
            {
                series.SeriesNameDataField = string.Empty;
            }

            // The branches are tested in order with 'is', so the first type that matches wins. A
            // subclass of a later type is handled by the earliest branch its base satisfies. Any
            // type not listed throws NotSupportedException after the data source has already been
            // modified above.
            if (series is LineSeries)
            {
                LineSeries lineSeries = (LineSeries)series;
                lineSeries.CategoryNames.DataSource = dataSource.Category;
                lineSeries.Values.DataSource = dataSource.Data[0];
            }
            else if (series is PointSeries)
            {
                PointSeries pointSeries = (PointSeries)series;
                pointSeries.CategoryNames.DataSource = dataSource.Category;
                pointSeries.Values.DataSource = dataSource.Data[0];
            }
            else if (series is HistogramSeries)
            {
                HistogramSeries histogramSeries = (HistogramSeries)series;
                histogramSeries.CategoryNames.DataSource = dataSource.Category;
                histogramSeries.Values.DataSource = dataSource.Data[0];
            }
            else if (series is BarSeries)
            {
                BarSeries barSeries = (BarSeries)series;
                barSeries.CategoryNames.DataSource = dataSource.Category;
                barSeries.Values.DataSource = dataSource.Data[0];
            }
            else if (series is HighLowBarSeries)
            {
                HighLowBarSeries barSeries = (HighLowBarSeries)series;
                barSeries.CategoryNames.DataSource = dataSource.Category;
                // High/low series read high values from field 0 and low values from field 1.
                barSeries.HighValues.DataSource = dataSource.Data[0];
                barSeries.LowValues.DataSource = dataSource.Data[1];
            }
            else if (series is HighLowCloseSeries)
            {
                HighLowCloseSeries hlcSeries = (HighLowCloseSeries)series;
                hlcSeries.CategoryNames.DataSource = dataSource.Category;
                // Field order is high, low, close. This requires at least three data fields.
                hlcSeries.HighValues.DataSource = dataSource.Data[0];
                hlcSeries.LowValues.DataSource = dataSource.Data[1];
                hlcSeries.CloseValues.DataSource = dataSource.Data[2];
            }
            else if (series is OpenHighLowCloseSeries)
            {
                OpenHighLowCloseSeries ohlcSeries = (OpenHighLowCloseSeries)series;
                ohlcSeries.CategoryNames.DataSource = dataSource.Category;
                // Open/high/low/close series take fields 0 to 3 in that order, so four data fields
                // are required.
                ohlcSeries.OpenValues.DataSource = dataSource.Data[0];
                ohlcSeries.HighValues.DataSource = dataSource.Data[1];
                ohlcSeries.LowValues.DataSource = dataSource.Data[2];
                ohlcSeries.CloseValues.DataSource = dataSource.Data[3];
            }
            else if (series is CandlestickSeries)
            {
                CandlestickSeries csSeries = (CandlestickSeries)series;
                csSeries.CategoryNames.DataSource = dataSource.Category;
                csSeries.OpenValues.DataSource = dataSource.Data[0];
                csSeries.HighValues.DataSource = dataSource.Data[1];
                csSeries.LowValues.DataSource = dataSource.Data[2];
                csSeries.CloseValues.DataSource = dataSource.Data[3];
            }
            else if (series is AreaSeries)
            {
                AreaSeries cartesianSeries = (AreaSeries)series;
                cartesianSeries.CategoryNames.DataSource = dataSource.Category;
                cartesianSeries.Values.DataSource = dataSource.Data[0];
            }
            else if (series is HighLowAreaSeries)
            {
                HighLowAreaSeries hlSeries = (HighLowAreaSeries)series;
                hlSeries.CategoryNames.DataSource = dataSource.Category;
                hlSeries.HighValues.DataSource = dataSource.Data[0];
                hlSeries.LowValues.DataSource = dataSource.Data[1];
            }
            else if (series is XYLineSeries)
            {
                XYLineSeries xySeries = (XYLineSeries)series;
                // XY series have no category names, so the category field supplies the X values
                // and field 0 supplies the Y values.
                xySeries.XValues.DataSource = dataSource.Category;
                xySeries.YValues.DataSource = dataSource.Data[0];
            }
            else if (series is XYPointSeries)
            {
                XYPointSeries xySeries = (XYPointSeries)series;
                xySeries.XValues.DataSource = dataSource.Category;
                xySeries.YValues.DataSource = dataSource.Data[0];
            }
            else if (series is XYBubbleSeries)
            {
                XYBubbleSeries bubbleSeries = (XYBubbleSeries)series;
                bubbleSeries.XValues.DataSource = dataSource.Category;
                bubbleSeries.YValues.DataSource = dataSource.Data[0];
                // The bubble size comes from the second data field.
                bubbleSeries.SizeValues.DataSource = dataSource.Data[1];
            }
            else if (series is XYZLineSeries)
            {
                XYZLineSeries xyzSeries = (XYZLineSeries)series;
                xyzSeries.XValues.DataSource = dataSource.Category;
                xyzSeries.YValues.DataSource = dataSource.Data[0];
                // The XYZ line and point types take Y from field 0 and Z from field 1, with X
                // coming from the category.
                xyzSeries.ZValues.DataSource = dataSource.Data[1];
            }
            else if (series is XYZPointSeries)
            {
                XYZPointSeries xyzSeries = (XYZPointSeries)series;
                xyzSeries.XValues.DataSource = dataSource.Category;
                xyzSeries.YValues.DataSource = dataSource.Data[0];
                xyzSeries.ZValues.DataSource = dataSource.Data[1];
            }
            else if (series is XYZSurfaceSeries)
            {
                XYZSurfaceSeries surfaceSeries = (XYZSurfaceSeries)series;
                // The surface rows are rebuilt from scratch, with one DoubleCollection per data
                // field in Data order. Clearing first keeps repeated calls from stacking old rows
                // under the new ones.
                surfaceSeries.Values.Clear();
                foreach (SeriesDataField dataField in dataSource.Data)
                {
                    FarPoint.Win.Chart.DoubleCollection doubles = new FarPoint.Win.Chart.DoubleCollection();
                    doubles.DataSource = dataField;
                    surfaceSeries.Values.Add(doubles);
                }
            }
            else if (series is PieSeries)
            {
                PieSeries pieSeries = (PieSeries)series;
                pieSeries.CategoryNames.DataSource = dataSource.Category;
                pieSeries.Values.DataSource = dataSource.Data[0];
            }
            else if (series is SunburstSeries)
            {
                SunburstSeries sunburstSeries = (SunburstSeries)series;
                sunburstSeries.CategoryNames.DataSource = dataSource.Category;
                sunburstSeries.Values.DataSource = dataSource.Data[0];
            }
            else if (series is TreemapSeries)
            {
                TreemapSeries treemapSeries = (TreemapSeries)series;
                treemapSeries.CategoryNames.DataSource = dataSource.Category;
                treemapSeries.Values.DataSource = dataSource.Data[0];
            }
            else if (series is PolarLineSeries)
            {
                PolarLineSeries polarSeries = (PolarLineSeries)series;
                // Polar series, like XY series, use the category as their X values.
                polarSeries.XValues.DataSource = dataSource.Category;
                polarSeries.YValues.DataSource = dataSource.Data[0];
            }
            else if (series is PolarPointSeries)
            {
                PolarPointSeries polarSeries = (PolarPointSeries)series;
                polarSeries.XValues.DataSource = dataSource.Category;
                polarSeries.YValues.DataSource = dataSource.Data[0];
            }
            else if (series is PolarAreaSeries)
            {
                PolarAreaSeries polarSeries = (PolarAreaSeries)series;
                polarSeries.XValues.DataSource = dataSource.Category;
                polarSeries.YValues.DataSource = dataSource.Data[0];
            }
            else if (series is RadarLineSeries)
            {
                RadarLineSeries radarSeries = (RadarLineSeries)series;
                radarSeries.CategoryNames.DataSource = dataSource.Category;
                radarSeries.Values.DataSource = dataSource.Data[0];
            }
            else if (series is RadarPointSeries)
            {
                RadarPointSeries radarSeries = (RadarPointSeries)series;
                radarSeries.CategoryNames.DataSource = dataSource.Category;
                radarSeries.Values.DataSource = dataSource.Data[0];
            }
            else if (series is RadarAreaSeries)
            {
                RadarAreaSeries radarSeries = (RadarAreaSeries)series;
                radarSeries.CategoryNames.DataSource = dataSource.Category;
                radarSeries.Values.DataSource = dataSource.Data[0];
            }
            else if (series is WaterfallSeries)
            {
                WaterfallSeries waterfallSeries = (WaterfallSeries)series;
                waterfallSeries.CategoryNames.DataSource = dataSource.Category;
                waterfallSeries.Values.DataSource = dataSource.Data[0];
            }
            else if (series is BoxWhiskerSeries)
            {
                BoxWhiskerSeries boxWhiskerSeries = (BoxWhiskerSeries)series;
                // The box-whisker values are cleared before the new source is attached.
                boxWhiskerSeries.Values.Clear();
                boxWhiskerSeries.Values.DataSource = dataSource.Data[0];
                boxWhiskerSeries.CategoryNames.DataSource = dataSource.Category;
            }
            else
            {
                throw new NotSupportedException();
            }

            // For types without category names, the first field is promoted to category again if
            // the count still matches. The series keeps the field references it was given above;
            // only the SeriesDataSource object is reshaped here.
            if (!HasCategoryNames(seriesType) && !typeof(XYZSurfaceSeries).IsAssignableFrom(seriesType))
            {
                if (Instance.GetDataRowCount(seriesType) == dataSource.Data.Count)
                {
                    dataSource.Category = dataSource.Data[0];
                    dataSource.Data._RemoveAt(0);
                }
            }
        }

        /// <summary>
        /// Builds an array filled with value. A count of zero or less becomes 1, so the result is
        /// never empty. For example, count 0 and value 1.0 give [1.0], and count 3 gives [1.0, 1.0,
        /// 1.0].
        /// </summary>
        public double[] CreateConstantValues(int count, double value)
        {
            if (count <= 0)
            {
                count = 1;
            }

            double[] dataSummaryValues = new double[count];
            for (int i = 0; i < count; i++)
            {
                dataSummaryValues[i] = value;
            }                

            return dataSummaryValues; ;
        }

        /// <summary>
        /// Scans every plot area for sourceSeries using ==. A composite series is searched one
        /// level deep through its Series collection, and the composite object itself is never
        /// compared with sourceSeries.
        /// </summary>
        public bool ContainsSeries(SpreadChart chart, FarPoint.Win.Chart.Series sourceSeries)
        {
            foreach (var chartArea in chart.Model.PlotAreas)
            {
                foreach (var series in chartArea.Series)
                {
                    if (series is FarPoint.Win.Chart.ICompositeSeries)
                    {
                        foreach (var subSeries in ((FarPoint.Win.Chart.ICompositeSeries)series).Series)
                        {
                            if (subSeries == sourceSeries)
                            {
                                return true;
                            }
                        }
                    }
                    else if (series == sourceSeries)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Public entry point. It always passes autoSwitchFixed as false.
        /// </summary>
        public void GenerateFromCellRanges(SpreadChart chart, SheetView sheetView, FarPoint.Win.Spread.Model.CellRange category, 
            FarPoint.Win.Spread.Model.CellRange seriesName, FarPoint.Win.Spread.Model.CellRange data, bool autoSwitch, bool autoCreateCategory)
        {
            GenerateFromCellRangesInternal(chart, sheetView, category, seriesName, data, autoSwitch, autoCreateCategory, false);
        }

        internal void GenerateFromCellRangesInternal(SpreadChart chart, SheetView sheetView, FarPoint.Win.Spread.Model.CellRange category,
            FarPoint.Win.Spread.Model.CellRange seriesName, FarPoint.Win.Spread.Model.CellRange data, bool autoSwitch, bool autoCreateCategory, bool autoSwitchFixed)
        {
            // A null sheet view throws before any chart state is touched.
            if (sheetView == null)
            {
                throw new ArgumentNullException("sheetView");
            }
            // The caller's suspension flag is saved and restored at the end, so nested callers
            // keep their own suspended state.
            Boolean suspended = chart.IsUpdateSuspended;
            chart.IsUpdateSuspended = true;
            
            // The spread is the chart's parent when that parent is a RalraNo; otherwise it is the
            // sheet's first owner. It can be null, and then indicator handling is skipped.
            RalraNo spread = chart.Parent is RalraNo ? (RalraNo)chart.Parent : sheetView.GetFirstOwnerSpread();
            // The selection indicator is hidden only while the chart object is selected and no
            // modeless form is showing. The same flag decides whether it is shown again after the
            // rebuild.
            bool shouldReshowIndicator = spread != null && chart.IsChartObjectSelected() && !spread.ActiveView.IsModelessFormShowing;            
            if (shouldReshowIndicator)
            {
                spread.ActiveView.HideChartIndicator();
            }

            SpreadChartExtension extension = SpreadChartExtension.Instance;

            // With all three ranges null the chart is emptied. The current orientation is saved
            // first, because clearing the plot areas removes the series it is read from.
            if (category == null && seriesName == null && data == null)
            {
                chart.lastSwitchStatus = extension.GetSwapRowColumnStatus(chart);
                bool hasAutomatedLabelArea = extension.HasAutomatedLabelArea(chart);

                chart.Model.PlotAreas.Clear();
                chart.Model.LegendAreas.Clear();
                // Label areas are cleared only when the chart has an automated label area, so
                // label areas without one are kept.
                if (hasAutomatedLabelArea)
                {
                    chart.Model.LabelAreas.Clear();
                }
            }
            else
            {                
                bool swapRowColumn = false;
                // A chart that still has series keeps its current orientation. An empty chart
                // falls back to the remembered status. It also turns on autoSwitch unless
                // useLastSwitchStatus is set or series remain internally.
                if (extension.GetSeriesCount(chart.Model) > 0)
                {
                    swapRowColumn = GetSwapRowColumnStatus(chart);
                }
                else
                {
                    swapRowColumn = chart.lastSwitchStatus;

                    if (!chart.useLastSwitchStatus && chart.GetSeriesCountInternal() == 0)
                    {
                        autoSwitch = true;
                    }
                }

                // BindSeriesData returns the orientation it actually used. That value becomes the
                // remembered status and drives the segment orientation below.
                swapRowColumn = extension.BindSeriesData(chart, sheetView, category, seriesName, data, swapRowColumn, swapRowColumn, autoSwitch, autoCreateCategory, autoSwitchFixed);

                chart.lastSwitchStatus = swapRowColumn;
                extension.ClearInvalidSelection(chart);

                // Each series that holds data gets its cell-range segments set to match the final
                // orientation.
                foreach (FarPoint.Win.Chart.Series series in chart.SeriesContainsData)
                {
                    SeriesDataSource dataSource = extension.CreateSeriesDataSource(series, chart);
                    if (dataSource != null)
                    {
                        dataSource.SetVerticalForCellRangeSegment(swapRowColumn);
                    }
                }
            }

            // Suspension is restored before ResetChartArea, so the reset can take effect unless an
            // outer caller still holds the chart suspended.
            chart.IsUpdateSuspended = suspended;
            chart.ResetChartArea();

            if (shouldReshowIndicator)
            {
                spread.ActiveView.ShowChartIndicator(chart);
            }

            // The layout is updated after the indicator is shown again. It receives the ranges as
            // passed, which are nulls in the clearing case.
            extension.UpdateLayoutForRanges(chart, sheetView, data, category, seriesName);
        }

        public void GenerateFromCellRanges(SpreadChart chart, SheetView sheetView, FarPoint.Win.Spread.Model.CellRange[] cellRanges, bool autoSwitch)
        {
            // A null or empty array is rejected before the chart is touched.
            if (cellRanges == null || cellRanges.Length == 0)
            {
                throw new ArgumentException(FarPoint.Win.Spread.DesignTime.RalraNoResource.DesignTimeExceptionStrings.GetString("RalraNo.SpreadChart.NullOrEmptyCellRanges"), "cellRanges");
            }

            SpreadChartExtension extension = SpreadChartExtension.Instance;

            List<FarPoint.Win.Spread.Model.CellRange> list = new List<FarPoint.Win.Spread.Model.CellRange>();
            // Each range is trimmed via TrimCellRange and written back into the caller's CellRange
            // objects, so the passed array's elements change. Ranges that trim to zero rows or
            // columns are dropped. A null element throws.
            foreach (FarPoint.Win.Spread.Model.CellRange cr in cellRanges)
            {
                if (cr == null)
                {
                    throw new ArgumentException(FarPoint.Win.Spread.DesignTime.RalraNoResource.DesignTimeExceptionStrings.GetString("RalraNo.CellRange.NullElement"));
                }

                int row = cr.Row;
                int col = cr.Column;
                int rowCount = cr.RowCount;
                int colCount = cr.ColumnCount;
                extension.TrimCellRange(sheetView, ref row, ref col, ref rowCount, ref colCount);
                cr.Row = row;
                cr.Column = col;
                cr.RowCount = rowCount;
                cr.ColumnCount = colCount;

                if (cr.RowCount > 0 && cr.ColumnCount > 0)
                {
                    list.Add(cr);
                }
            }
            cellRanges = list.ToArray();

            Boolean suspended = chart.IsUpdateSuspended;
            chart.IsUpdateSuspended = true;

            bool validRange = false;
            FarPoint.Win.Spread.Model.CellRange cat = null;
            FarPoint.Win.Spread.Model.CellRange sName = null;
            FarPoint.Win.Spread.Model.CellRange data = null;

            // Two or three ranges are first read as data, category and optional series name, in
            // that order. Their roles are then corrected by position: the category must lie left
            // of the data, and the name must lie above both.
            if (cellRanges.Length <= 3 && cellRanges.Length > 1)
            {
                cat = cellRanges[1];
                sName = null;
                data = cellRanges[0];
                if (cellRanges.Length > 2)
                {
                    sName = cellRanges[2];
                }

                // Example: if A2:A5 comes first and B2:C5 second, cat starts as B2:C5 (column 1)
                // and data as A2:A5 (column 0). Since 1 > 0 they swap, leaving A2:A5 as the
                // category.
                if (cat.Column > data.Column)
                {
                    FarPoint.Win.Spread.Model.CellRange temp = cat;
                    cat = data;
                    data = temp;
                }

                if (sName != null)
                {
                    if (sName.Row > data.Row)
                    {
                        FarPoint.Win.Spread.Model.CellRange temp = sName;
                        sName = data;
                        data = temp;
                    }

                    if (sName.Row > cat.Row)
                    {
                        FarPoint.Win.Spread.Model.CellRange temp = sName;
                        sName = cat;
                        cat = temp;
                    }
                }

                // The category is valid only if it ends at or before the data's first column and
                // spans exactly the data's rows. The name must end above the data and span exactly
                // its columns. For example, A2:A5 with B2:C5 gives 0+1 <= 1, and rows 1 == 1 and
                // counts 4 == 4, so the pair is valid.
                validRange = cat.Column + cat.ColumnCount <= data.Column && cat.Row == data.Row && cat.RowCount == data.RowCount;
                if (validRange && sName != null)
                {
                    validRange = sName.Row + sName.RowCount <= data.Row && sName.Column == data.Column && sName.ColumnCount == data.ColumnCount;
                }
            }

            if (validRange)
            {
                // The orientation is fixed by shape when autoSwitch is on and the data is taller
                // than it is wide. For example, B2:C5 has 2 columns and 4 rows, so it qualifies.
                bool autoSwitchFixed = autoSwitch && data.ColumnCount < data.RowCount;
                if (cat != null)
                {
                    // validRange already requires cat.Row == data.Row, so the swap happens
                    // whenever the shape fixes the orientation or the chart is already swapped.
                    // When there was no name range, the left-hand range then becomes the series
                    // name and the category becomes null.
                    if ((autoSwitchFixed && cat.Row == data.Row) || SpreadChartExtension.Instance.GetSwapRowColumnStatus(chart))
                    {
                        FarPoint.Win.Spread.Model.CellRange temp = cat;
                        cat = sName;
                        sName = temp;
                    }                    
                }
                else if (sName != null)
                {
                    if ((autoSwitchFixed && sName.Column == data.Column) || SpreadChartExtension.Instance.GetSwapRowColumnStatus(chart))
                    {
                        FarPoint.Win.Spread.Model.CellRange temp = sName;
                        sName = cat;
                        cat = temp;
                    }
                }

                chart.GenerateFromCellRanges(sheetView, sName, cat, data, autoSwitch);
            }
            else
            {
                // Fallback for layouts that are not a single clean data/category/name arrangement.
                // Each range is copied rather than changed, and a row or column of -1 is widened
                // to the whole sheet in that direction.
                list = new List<FarPoint.Win.Spread.Model.CellRange>();
                foreach (FarPoint.Win.Spread.Model.CellRange cr in cellRanges)
                {
                    FarPoint.Win.Spread.Model.CellRange r = new FarPoint.Win.Spread.Model.CellRange(cr.Row, cr.Column, cr.RowCount, cr.ColumnCount);
                    if (r.Row == -1)
                    {
                        r.Row = 0;
                        r.RowCount = sheetView.RowCount;
                    }
                    if (r.Column == -1)
                    {
                        r.Column = 0;
                        r.ColumnCount = sheetView.ColumnCount;
                    }

                    // A single-cell range is kept only if the cell is not empty. Larger ranges are
                    // always kept.
                    if (r.ColumnCount == 1 && r.RowCount == 1)
                    {
                        if (!extension.IsEmptyCell(sheetView, r.Row, r.Column))
                        {
                            list.Add(r);
                        }
                    }
                    else
                    {
                        list.Add(r);
                    }

                }
                cellRanges = list.ToArray();

                // When nothing usable remains, the label, legend and plot areas are all cleared
                // instead of binding data.
                if (cellRanges.Length == 0)
                {
                    chart.Model.LabelAreas.Clear();
                    chart.Model.LegendAreas.Clear();
                    chart.Model.PlotAreas.Clear();
                }
                else
                {
                    Type seriesType = chart.LastModifiedSeries.GetType();
                    // The first range is split into category, name and data by
                    // DetectRangesForIndicator, which is given the type of the last modified
                    // series. The bool it returns is the orientation the split implies.
                    bool detectDirection = extension.DetectRangesForIndicator(sheetView, cellRanges[0].Row, cellRanges[0].Column, cellRanges[0].RowCount, cellRanges[0].ColumnCount, seriesType, out cat, out sName, out data);

                    // If the detected orientation differs from the chart's current one, category
                    // and name are exchanged. This happens only when the chart remembers its
                    // switch status or still holds series, so an empty chart adopts the detected
                    // orientation.
                    if (extension.GetSwapRowColumnStatus(chart) != detectDirection)
                    {
                        if (chart.useLastSwitchStatus || chart.GetSeriesCountInternal() > 0)
                        {
                            FarPoint.Win.Spread.Model.CellRange temp = cat;
                            cat = sName;
                            sName = temp;
                        }
                    }

                    chart.GenerateFromCellRanges(sheetView, sName, cat, data, autoSwitch);

                    // Every range after the first is added as extra data through
                    // GenerateChartFromMultipleCellRange. Series names and a default label area
                    // are then regenerated to cover the added series.
                    if (cellRanges.Length > 1)
                    {
                        FarPoint.Win.Spread.Model.CellRange[] anotherDataRanges = new FarPoint.Win.Spread.Model.CellRange[cellRanges.Length - 1];
                        Array.Copy(cellRanges, 1, anotherDataRanges, 0, anotherDataRanges.Length);
                        extension.GenerateChartFromMultipleCellRange(chart, sheetView, anotherDataRanges);
                        SpreadChartExtension.Instance.GenerateSeriesNames(chart);
                        extension.CreateDefaultLabelArea(chart);
                    }
                }

                // The layout update runs only in this fallback branch, with the ranges from
                // detection or from the earlier positional pass.
                UpdateLayoutForRanges(chart, sheetView, data, sName, cat);
            }

            chart.IsUpdateSuspended = suspended;
            chart.ResetChartArea();
        }

        /// <summary>
        /// Returns false only when the adapter can combine the ranges in neither orientation. If
        /// only the current orientation combines, originalStatus is inverted. For example, with
        /// status false, CanCombine(true) false and CanCombine(false) true, originalStatus becomes
        /// true, so the target !originalStatus passed below is false and the layout keeps its
        /// orientation.
        /// </summary>
        public bool SwitchRowColumn(SpreadChart chart)
        {
            SpreadChartExtension extension = SpreadChartExtension.Instance;
            bool originalStatus = extension.GetSwapRowColumnStatus(chart);

            ChartIndicatorAdapter adp = new ChartIndicatorAdapter(chart);

            if (!adp.CanCombine(!originalStatus))
            {
                if (!adp.CanCombine(originalStatus))
                {
                    return false;
                }
                else
                {
                    originalStatus = !originalStatus;
                }
            }

            // The indicator's ranges are captured before the adapter destroys it. When the
            // indicator is null nothing is rebuilt, but the method still returns true.
            ChartIndicator indicator = (ChartIndicator)adp.CreateIndicator();
            SheetCellRange cat = null;
            SheetCellRange sName = null;
            SheetCellRange data = null;
            if (indicator != null)
            {
                cat = indicator.Category;
                sName = indicator.SeriesName;
                data = indicator.Data;                
            }
            adp.DestoryIndicator();

            RalraNo spread = chart.SheetView.GetFirstOwnerSpread();
            SpreadView view = spread.ActiveView;
            // The on-screen indicator is hidden only when this chart is the spread's active
            // windowless object, and the same test decides whether it is shown again at the end.
            if (spread.ActiveWindowlessObject == chart)
            {
                view.HideChartIndicator();
            }

            if (indicator != null)
            {
                Boolean suspended = chart.IsUpdateSuspended;
                chart.IsUpdateSuspended = true;
                
                bool swapRowColumnStatus = false;
                // && binds tighter than ||. This is true when the indicator found neither a
                // category nor a name, or when it found a category but the chart draws no category
                // names. Either way, the ranges must change roles for the new orientation.
                bool hasSeriesName = cat == null && sName == null || (cat != null && extension.DoNotHaveCategoryNames(chart));

                if (hasSeriesName)
                {
                    // An existing name range simply trades places with the category.
                    if (sName != null)
                    {
                        SheetCellRange temp = sName;
                        sName = cat;
                        cat = temp;
                    }
                    else if (cat != null)
                    {
                        // A numeric category is turned into the series-name range. A new category
                        // is then cut from the data by SplitCellRange along the target
                        // orientation, !originalStatus.
                        if (extension.IsNumeric(cat))
                        {
                            // Combine returning null means the category and the data cannot be
                            // merged into one range.
                            SheetCellRange combinedRange = indicator.Data.Combine(cat);
                            if (combinedRange == null)
                            {
                                if (sName == null)
                                {
                                    sName = cat;
                                    cat = extension.SplitCellRange(indicator.Data, sName, !originalStatus);
                                }
                                else
                                {
                                    combinedRange = sName;
                                    sName = cat;
                                    cat = combinedRange;
                                }                                
                            }
                            else
                            {
                                if (sName == null)
                                {
                                    sName = cat;
                                    cat = extension.SplitCellRange(indicator.Data, sName, !originalStatus);
                                }
                                else
                                {
                                    cat = sName;
                                    // The reused range keeps its own rows or columns and takes the
                                    // data's extent in the other direction, chosen by the current
                                    // orientation.
                                    if (originalStatus)
                                    {
                                        cat.Column = indicator.Data.Column;
                                        cat.ColumnCount = indicator.Data.ColumnCount;
                                    }
                                    else
                                    {
                                        cat.Row = indicator.Data.Row;
                                        cat.RowCount = indicator.Data.RowCount;
                                    }

                                    sName = null;
                                }
                                
                            }
                        }
                        else
                        {
                            // A non-numeric category becomes the series-name range, and a new
                            // category is cut from the data along the target orientation.
                            sName = cat;
                            cat = extension.SplitCellRange(indicator.Data, sName, !originalStatus);
                        }
                    }
                    else
                    {
                        FarPoint.Win.Spread.Model.CellRange tmpCat = null;
                        FarPoint.Win.Spread.Model.CellRange tmpSName = null;
                        FarPoint.Win.Spread.Model.CellRange tmpData = null;
                        Type seriesType = chart.LastModifiedSeries.GetType();
                        // With no category or name known, the data range is analysed again and the
                        // detected ranges are rebuilt as SheetCellRanges on the indicator's sheet.
                        bool detectDirection = DetectRangesForIndicator(indicator.Data.SheetView, indicator.Data.Row, indicator.Data.Column, indicator.Data.RowCount, indicator.Data.ColumnCount, seriesType, out tmpCat, out tmpSName, out tmpData);
                        if (tmpCat != null || tmpSName != null)
                        {
                            // The detected category goes to sName and the detected name goes to
                            // cat, which crosses their roles for the switch. When the detected
                            // direction already equals the current status, the two are swapped
                            // back.
                            sName = (tmpCat == null ? null : new SheetCellRange(indicator.Data.SheetView, tmpCat.Row, tmpCat.Column, tmpCat.RowCount, tmpCat.ColumnCount));
                            cat = (tmpSName == null ? null : new SheetCellRange(indicator.Data.SheetView, tmpSName.Row, tmpSName.Column, tmpSName.RowCount, tmpSName.ColumnCount));
                            data = new SheetCellRange(indicator.Data.SheetView, tmpData.Row, tmpData.Column, tmpData.RowCount, tmpData.ColumnCount);

                            if (detectDirection == originalStatus)
                            {
                                SheetCellRange temp = sName;
                                sName = cat;
                                cat = temp;
                            }
                        }

                        // If detection found no data range, the remembered status is kept, and
                        // data is cleared so the layout call below is skipped.
                        if (tmpData == null)
                        {
                            swapRowColumnStatus = chart.lastSwitchStatus;
                            data = null;
                        }
                    }

                    if (data != null)
                    {
                        // UpdateLayoutWithOptions gets the current status and its inverse as the
                        // target. It returns the orientation that was actually applied.
                        swapRowColumnStatus = extension.UpdateLayoutWithOptions(chart, data.SheetView, cat, sName, data, originalStatus, !originalStatus, false, true);
                    }
                }
                else
                {
                    // When the indicator's category feeds real category names, it is passed in the
                    // name position and the name in the category position.
                    swapRowColumnStatus = extension.UpdateLayoutWithOptions(chart, indicator.Data.SheetView, sName, cat, indicator.Data, originalStatus, !originalStatus, false, true);
                }

                chart.lastSwitchStatus = swapRowColumnStatus;
                extension.ClearInvalidSelection(chart);

                // Segments are reoriented only when the orientation really changed. Pie series
                // also get their detachments corrected at that point.
                if (swapRowColumnStatus != originalStatus)
                {
                    foreach (FarPoint.Win.Chart.Series series in chart.SeriesContainsData)
                    {
                        SeriesDataSource dataSource = extension.CreateSeriesDataSource(series, chart);
                        if (dataSource != null)
                        {
                            dataSource.SetVerticalForCellRangeSegment(swapRowColumnStatus);
                        }
                        
                        if (series is PieSeries)
                        {
                            CorrectPieDetachmentsAfterChangeChartType(series as PieSeries);
                        }
                    }
                }
                
                chart.IsUpdateSuspended = suspended;
                // Setting the selection to null and back makes the setter run again with the same
                // object against the rebuilt series.
                if (chart.SelectedObject != null)
                {
                    Object selectedObjct = chart.SelectedObject;
                    chart.SelectedObject = null;
                    chart.SelectedObject = selectedObjct;
                }
                chart.ResetChartArea();
            }

            if (spread.ActiveWindowlessObject == chart)
            {
                view.ShowChartIndicator(chart);
            }

            return true;
        }

        /// <summary>
        /// The axis type is forced to Automatic before the check, so the Text test is never true
        /// here. A formatter is only added when none is set and autoSetIndex is true.
        /// </summary>
        private static void ApplyIndexAxisFormatter(FarPoint.Win.Chart.IndexAxis axis, bool autoSetIndex)
        {
            axis.AxisType = IndexAxisType.Automatic;
            if (axis.LabelFormatter == null)
            {
                if (axis.AxisType == IndexAxisType.Text || axis.AxisType == IndexAxisType.Automatic && autoSetIndex)
                {
                    axis.LabelFormatter = new GeneralFormatter(string.Empty, true, true);
                }
            }
        }

        /// <summary>
        /// Copies axis settings pairwise by index up to the shorter collection, always including
        /// the auto range. For example, 2 destination axes and 3 source axes copy 2, and the third
        /// source axis is ignored.
        /// </summary>
        private static void CopyValueAxes(FarPoint.Win.Chart.ValueAxisCollection dest, FarPoint.Win.Chart.ValueAxisCollection src)
        {
            for (int i = 0; i < dest.Count && i < src.Count; i++)
            {
                FarPoint.Win.Chart.ValueAxis axis1 = dest[i];
                FarPoint.Win.Chart.ValueAxis axis2 = src[i];

                CopyValueAxis(axis1, axis2, true);
            }
        }

        /// <summary>
        /// Same pairing as CopyValueAxes, but the auto minimum and maximum are copied only when
        /// autoMax is true.
        /// </summary>
        private static void CopyValueAxesWithOptionalRange(FarPoint.Win.Chart.ValueAxisCollection dest, FarPoint.Win.Chart.ValueAxisCollection src, bool autoMax)
        {
            for (int i = 0; i < dest.Count && i < src.Count; i++)
            {
                FarPoint.Win.Chart.ValueAxis axis1 = dest[i];
                FarPoint.Win.Chart.ValueAxis axis2 = src[i];

                CopyValueAxis(axis1, axis2, autoMax);
            }
        }

        /// <summary>
        /// Copies the location, the custom location value, the optional auto range and the
        /// negative-red flag. A formatter that implements ICloneable is cloned, so each axis gets
        /// its own instance; any other formatter, including null, is shared by reference.
        /// </summary>
        private static void CopyValueAxis(FarPoint.Win.Chart.ValueAxis dest, FarPoint.Win.Chart.ValueAxis src, bool autoMax)
        {
            dest.Location = src.Location;
            dest.LocationCustomValue = src.LocationCustomValue;
            if (autoMax)
            {
                dest.AutoMaximum = src.AutoMaximum;
                dest.AutoMinimum = src.AutoMinimum;
            }

            if (src.LabelFormatter is ICloneable)
            {
                dest.LabelFormatter = (ILabelFormatter)((ICloneable)src.LabelFormatter).Clone();
            }
            else
            {
                dest.LabelFormatter = src.LabelFormatter;
            }

            dest.LabelNegativeRed = src.LabelNegativeRed;
        }        

        /// <summary>
        /// Also copies the axis type and the multi-level flag, but no auto range. The formatter is
        /// cloned when it implements ICloneable and shared otherwise.
        /// </summary>
        private static void CopyIndexAxis(FarPoint.Win.Chart.IndexAxis dest, FarPoint.Win.Chart.IndexAxis src)
        {
            dest.AxisType = src.AxisType;
            dest.Location = src.Location;
            dest.LocationCustomValue = src.LocationCustomValue;

            if (src.LabelFormatter is ICloneable)
            {
                dest.LabelFormatter = (ILabelFormatter)((ICloneable)src.LabelFormatter).Clone();
            }
            else
            {
                dest.LabelFormatter = src.LabelFormatter;
            }

            dest.MultiLevel = src.MultiLevel;
        }
    }
}
