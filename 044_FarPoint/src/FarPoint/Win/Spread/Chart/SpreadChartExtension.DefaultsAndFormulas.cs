/*
 * Supplies default chart parts, series lookup, cell-range detection and formula building for
 * spreadsheet-bound charts. Legend areas, lights and a single-series title label are added only
 * when missing. Series are counted and indexed with composite series replaced by their member
 * series. A data block is found by growing outward from a cell, or by trimming blank edge rows and
 * columns. GenerateChartFromMultipleCellRange turns each range into formula-bound SeriesDataField
 * objects and attaches them to new or reused series. Formula text goes both ways through Parser:
 * ranges, arrays and strings are unparsed, and chart formulas are parsed with a fallback to the
 * other reference style.
 */
using System;
using System.Data;
using System.Drawing;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

using FarPoint.Win.Chart;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using FarPoint.CalcEngine;
using Parser = FarPoint.Win.Spread.Model.Parser;

namespace FarPoint.Win.Spread.Chart
{
    public partial class SpreadChartExtension
    {
        #region Methods


        /// <summary>
        /// Appends every item of value to copy in order; copy is not cleared first, so any entries
        /// it already holds stay ahead of the appended ones.
        /// </summary>
        private void CopyStrings(StringCollection value, StringCollection copy)
        {
            foreach (string temp in value)
            {
                copy.Add(temp);
            }
        }

        /// <summary>
        /// Same appending copy as CopyStrings, for doubles; existing items in copy are kept.
        /// </summary>
        private void CopyDoubles(DoubleCollection value, DoubleCollection copy)
        {
            foreach (double temp in value)
            {
                copy.Add(temp);
            }
        }

        /// <summary>
        /// Acts only when the model has no legend area, so calling it again leaves an existing
        /// legend untouched.
        /// </summary>
        public void CreateDefaultLegendArea(SpreadChart chart)
        {
            if (chart.Model.LegendAreas.Count == 0)
            {
                // create default legend area
                LegendArea legendArea = new LegendArea();
                legendArea.LocationInternal = new PointF(0.995F, 0.5F);
                legendArea.AlignmentX = 1F;
                legendArea.AlignmentY = 0.5F;
                chart.Model.LegendAreas.Add(legendArea);
            }
        }

        /// <summary>
        /// Each plot area is handled by the PlotArea overload, which adds a light only where that
        /// plot area has none.
        /// </summary>
        public void CreateDefaultLight(SpreadChart chart)
        {
            foreach (PlotArea plotArea in chart.Model.PlotAreas)
            {
                CreateDefaultLight(plotArea);
            }
        }

        /// <summary>
        /// Uses the same series count as CreateDefaultLabelArea, where composite series count once
        /// per member. A chart whose only entry is a composite with two members therefore counts as
        /// two series and returns false.
        /// </summary>
        public bool ShouldCreateAutomatedLabelArea(SpreadChart chart)
        {
            return (Instance.GetSeriesCount(chart.Model) == 1 && chart.Model.LabelAreas.Count == 0);
        }
        /// <summary>
        /// Returns true only for a chart with exactly one leaf series whose SeriesNameDataSource is
        /// a SeriesDataField. That name source becomes the text of a new label area, or of the
        /// first existing one. In every other case, such as zero or several series, a null series,
        /// or a name source of another type, no label area changes and false is returned.
        /// </summary>
        public bool CreateDefaultLabelArea(SpreadChart chart)
        {
            if (Instance.GetSeriesCount(chart.Model) == 1)
            {
                Series series = chart.GetSeries(0);
                if (series != null)
                {
                    object seriesName = series.SeriesNameDataSource;
                    if (seriesName is SeriesDataField)
                    {
                        if (chart.Model.LabelAreas.Count == 0)
                        {
                            LabelArea labelArea = new LabelArea();
                            labelArea.AlignmentX = 0.5F;
                            labelArea.LocationInternal = new PointF(0.5f, 0.02F);
                            // Each side is padded by 5 * 0.15 = 0.75.
                            labelArea.Padding = new PaddingF(5 * 0.15F, 5 * 0.15F, 5 * 0.15F, 5 * 0.15F);
                            labelArea.TextDataSource = seriesName;
                            chart.Model.LabelAreas.Add(labelArea);
                        }
                        else
                        {
                            // Only the label area at index 0 is rebound to the series name; any
                            // further label areas keep their text sources.
                            LabelArea labelArea = chart.Model.LabelAreas[0];
                            if(labelArea != null)
                                labelArea.TextDataSource = seriesName;
                        }

                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// A plot area that already has any light keeps its lights. Otherwise one directional light
        /// is added, with grey channels that fall from ambient 120 through diffuse 110 to specular
        /// 90.
        /// </summary>
        public void CreateDefaultLight(PlotArea plotArea)
        {
            if (plotArea.Lights.Count == 0)
            {
                // create default directional light
                DirectionalLight light = new DirectionalLight();
                light.AmbientColor = Color.FromArgb(120, 120, 120);
                light.DiffuseColor = Color.FromArgb(110, 110, 110);
                light.SpecularColor = Color.FromArgb(90, 90, 90);
                light.DirectionX = 30F;
                light.DirectionY = 70F;
                light.DirectionZ = 100F;
                plotArea.Lights.Add(light);
            }
        }

        /// <summary>
        /// Yields series lazily, in plot-area order and then series order. A composite series is
        /// replaced by its member series, and only one level is expanded, so a composite nested
        /// inside a composite is yielded as it is.
        /// </summary>
        public IEnumerable<Series> GetSeriesContainsData(ChartModel model)
        {
            foreach (PlotArea plotArea in model.PlotAreas)
            {
                foreach (Series series in plotArea.Series)
                {
                    if (series is ICompositeSeries)
                    {
                        foreach (Series s in ((ICompositeSeries)series).Series)
                        {
                            yield return s;
                        }
                    }
                    else
                    {
                        yield return series;
                    }
                }
            }
        }

        /// <summary>
        /// Unlike GetSeriesContainsData, composite series are yielded as single entries and their
        /// members are not visited.
        /// </summary>
        public IEnumerable<Series> GetTopLevelSeries(ChartModel model)
        {
            foreach (PlotArea plotArea in model.PlotAreas)
            {
                foreach (Series series in plotArea.Series)
                {
                    yield return series;
                }
            }
        }

        /// <summary>
        /// Matching uses IsAssignableFrom, so a subclass of seriesType also counts. Only leaf
        /// series are tested, so a type found only as a composite wrapper is not matched. The
        /// search stops at the first hit.
        /// </summary>
        public bool ContainsSeriesType(ChartModel model, Type seriesType)
        {
            foreach (Series series in this.GetSeriesContainsData(model))
            {
                if (seriesType.IsAssignableFrom(series.GetType()))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// For each leaf series whose type has category names, the category segment of the data
        /// source built by CreateSeriesDataSource is set to Text. Series whose source or category
        /// is null are skipped.
        /// </summary>
        public void CorrectCategoryNamesDataSource(SpreadChart chart)
        {
            foreach (Series series in chart.SeriesContainsData)
            {
                if (this.HasCategoryNames(series.GetType()))
                {
                    SeriesDataSource seriesDataSource = this.CreateSeriesDataSource(series, chart);
                    if (seriesDataSource != null && seriesDataSource.Category != null)
                    {
                        seriesDataSource.Category.DataType = SegmentDataType.Text;
                    }
                }
            }
        }

        /// <summary>
        /// Narrows the range in place. Rows are trimmed only when no row was given (row -1) or the
        /// range covers every row from 0; columns follow the same rule afterwards. On a sheet with
        /// no rows or no columns the arguments come back unchanged. Example: a 10x5 sheet with data
        /// only in rows 2-4 and columns 1-2, called with row = column = -1, ends with row 2,
        /// rowCount 3, column 1, columnCount 2.
        /// </summary>
        public void TrimCellRange(SheetView sheetView, ref int row, ref int column, ref int rowCount, ref int columnCount)
        {
            int rowSize = sheetView.RowCount;
            int columnSize = sheetView.ColumnCount;

            if (rowSize == 0 || columnSize == 0)
            {
                return;
            }

            if (row == -1 || (row == 0 && rowCount == rowSize))
            {
                // Remembers that no column was given, so column can be set back to -1 after the
                // row pass and the column pass below still treats it as whole-width.
                bool noColumnSpecified = column == -1;

                if (noColumnSpecified)
                {
                    // The row scan needs a concrete width, so the full sheet width is used for
                    // now.
                    column = 0;
                    columnCount = columnSize;
                }

                row = 0;
                rowCount = rowSize;

                bool isEmpty;

                // strip blank top rows
                while (true)
                {
                    isEmpty = true;
                    for (int c = column, cn = column + columnCount; c < cn; c++)
                    {
                        if (!this.IsEmptyCell(sheetView, row, c))
                        {
                            isEmpty = false;
                            break;
                        }
                    }
                    if (!isEmpty)
                    {
                        break;
                    }
                    row++; rowCount--;

                    // If every row is blank, the method returns here with rowCount 0 and the
                    // column pass is skipped.
                    if (rowCount == 0) { return; }
                }

                // strip blank bottom rows
                int bottomRow = row + rowCount - 1;
                while (true)
                {
                    isEmpty = true;
                    for (int c = column, cn = column + columnCount; c < cn; c++)
                    {
                        if (!this.IsEmptyCell(sheetView, bottomRow, c))
                        {
                            isEmpty = false;
                            break;
                        }
                    }
                    if (!isEmpty)
                    {
                        break;
                    }
                    rowCount--; bottomRow--;

                    if (rowCount == 0) { return; }
                }

                // Restores -1 so that the following column check takes the whole-width branch.
                if (noColumnSpecified)
                {
                    column = -1;
                }
            }

            // If a column range narrower than the sheet was given, the column pass is skipped and
            // only the rows were trimmed.
            if (column == -1 || (column == 0 && columnCount == columnSize))
            {
                column = 0;
                columnCount = columnSize;

                bool isEmpty;

                // strip blank left columns
                while (true)
                {
                    isEmpty = true;
                    // Columns are judged only over the rows kept by the row pass (or the caller's
                    // rows if that pass did not run).
                    for (int r = row, rn = row + rowCount; r < rn; r++)
                    {
                        if (!this.IsEmptyCell(sheetView, r, column))
                        {
                            isEmpty = false;
                            break;
                        }
                    }
                    if (!isEmpty)
                    {
                        break;
                    }
                    column++; columnCount--;

                    // If every column is blank within those rows, the method returns with
                    // columnCount 0.
                    if (columnCount == 0) { return; }
                }

                // strip blank right columns
                int rightColumn = column + columnCount - 1;
                while (true)
                {
                    isEmpty = true;
                    for (int r = row, rn = row + rowCount; r < rn; r++)
                    {
                        if (!this.IsEmptyCell(sheetView, r, rightColumn))
                        {
                            isEmpty = false;
                            break;
                        }
                    }
                    if (!isEmpty)
                    {
                        break;
                    }
                    columnCount--; rightColumn--;

                    if (columnCount == 0) { return; }
                }
            }
        }

        /// <summary>
        /// Grows a rectangle from a start cell until the line just outside each side is empty, and
        /// returns that block. A row or column of -1 means the active cell. The method returns null
        /// when there is still no active index. It throws for a sheet that has no name but has a
        /// parent.
        /// </summary>
        public CellRange DetectRangeForIndicator(
            SheetView sheetView,
            int row,
            int column,
            Type seriesType)
        {
            if (string.IsNullOrEmpty(sheetView.SheetName) && sheetView.Parent != null)
            {
                throw new ArgumentException(SpreadResources.ResourceStrings2.GetString("RalraNo.ChartFromChildView"));
            }
            else
            {
                int columnCount = sheetView.ColumnCount;
                int rowCount = sheetView.RowCount;

                // Indexes past the sheet end are rejected before indexes below -1, so each case
                // gets its own resource message.
                if (row >= rowCount || column >= columnCount)
                {
                    throw new ArgumentOutOfRangeException(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidRowColIndex1"));
                }
                else if (row < -1 || column < -1)
                {
                    throw new ArgumentOutOfRangeException(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidRowColIndex2"));
                }

                if (row == -1)
                {
                    row = sheetView.ActiveRowIndex;
                }
                if (column == -1)
                {
                    column = sheetView.ActiveColumnIndex;
                }

                if (row == -1 || column == -1)
                {
                    return null;
                }

                int top = row;
                int bottom = row;
                int left = column;
                int right = column;

                // Each pass grows exactly one side, tried in the order top, bottom, left, right,
                // and the next pass starts again from the top. Example: with data in rows 1-4 and
                // columns 1-3 and a start at (3,3), top moves to 1, bottom to 4 and left to 1, and
                // the result is CellRange(1, 1, 4, 3).
                bool reverseChecking = true;

                while (reverseChecking)
                {
                    if (!this.IsSideEmpty(sheetView, top, left, bottom, right, 0))
                    {
                        top--;
                    }
                    else if (!this.IsSideEmpty(sheetView, top, left, bottom, right, 1))
                    {
                        bottom++;
                    }
                    else if (!this.IsSideEmpty(sheetView, top, left, bottom, right, 2))
                    {
                        left--;
                    }
                    else if (!this.IsSideEmpty(sheetView, top, left, bottom, right, 3))
                    {
                        right++;
                    }
                    else
                    {
                        reverseChecking = false;
                    }
                }

                // The row and column counts are inclusive spans, so a block that never grew is
                // 1x1.
                return new CellRange(top, left, bottom - top + 1, right - left + 1);
            }
        }

        /// <summary>
        /// Adds one series for each group of sheet lines in each range. The series type comes from
        /// chart.LastModifiedSeries. The first series of the first plot area (its first member if
        /// composite) supplies the category formula and the number of series-name cells. The chart
        /// therefore needs at least one plot area holding a series before this is called.
        /// </summary>
        public void GenerateChartFromMultipleCellRange(
            SpreadChart chart,
            SheetView sheetView,
            CellRange[] cellRanges)
        {
            SpreadChartExtension instance = SpreadChartExtension.Instance;

            // This stays 1 only until reassigned. For non-surface types it becomes the number of
            // lines per series; for one surface series it becomes each range's full length below.
            int seriesRowCount = 1;

            Type seriesType = chart.LastModifiedSeries.GetType();

            bool seriesIsXYZSurface = typeof(XYZSurfaceSeries).IsAssignableFrom(seriesType);

            if (!seriesIsXYZSurface)
            {
                // Takes the data row count for the type and removes one line when the type has no
                // category names. Example: a count of 2 for a type without category names gives 1
                // line per series.
                seriesRowCount = instance.GetDataRowCount(seriesType);
                bool containsCategoryData = instance.HasCategoryNames(seriesType);
                if (!containsCategoryData) { seriesRowCount--; }
            }

            // All new data fields are bound to this host: the chart's parent when it is of that
            // type, otherwise the sheet's first owning spread.
            RalraNo spreadHost = (chart.Parent is RalraNo) ? (RalraNo)chart.Parent : sheetView.GetFirstOwnerSpread();

            Parser parser = new Parser();
            // Generated range formulas are written in the sheet's own reference style, so they
            // match what the user sees.
            bool isR1C1 = sheetView.ReferenceStyle == ReferenceStyle.R1C1;

            Series effectiveSeries = chart.Model.PlotAreas[0].Series[0];
            if (effectiveSeries is ICompositeSeries)
            {
                effectiveSeries = ((ICompositeSeries)effectiveSeries).Series[0];
            }

            int seriesCount = SpreadChartExtension.Instance.GetSeriesCount(chart.Model);

            SeriesDataSource templateSeriesDataSource = this.CreateSeriesDataSource(effectiveSeries, chart);
            // The template's category formula is copied unchanged into every generated series. The
            // name count is how many leading cells of each line hold the series name.
            string categoryFormula = templateSeriesDataSource.Category == null ? null : templateSeriesDataSource.Category.Formula;
            int seriesNameCount = templateSeriesDataSource.SeriesName == null ? 0 : templateSeriesDataSource.SeriesName.Count;

            // When swapped, each series runs down a column and the name cells are the top rows.
            // Otherwise each series is a row whose first columns hold the name.
            bool swapRowColumnStatus = instance.GetSwapRowColumnStatus(chart);

            foreach (CellRange cellRange in cellRanges)
            {
                // Whole-row or whole-column markers are replaced in the caller's CellRange objects
                // themselves, so the array comes back changed.
                if (cellRange.Row == -1)
                {
                    cellRange.Row = 0;
                    cellRange.RowCount = sheetView.RowCount;
                }
                if (cellRange.Column == -1)
                {
                    cellRange.Column = 0;
                    cellRange.ColumnCount = sheetView.ColumnCount;
                }

                // A range that is no longer than the name cells along the name direction has no
                // value cells, so it is skipped. Example: with one name cell and no swap, a
                // one-column range is ignored.
                if (swapRowColumnStatus)
                {
                    if (cellRange.RowCount <= seriesNameCount) { continue; }
                }
                else
                {
                    if (cellRange.ColumnCount <= seriesNameCount) { continue; }
                }


                // A lone surface series takes the whole range as one group, so its loop below runs
                // once.
                if (seriesCount == 1 &&
                    seriesIsXYZSurface)
                {
                    seriesRowCount = swapRowColumnStatus
                        ? cellRange.ColumnCount
                        : cellRange.RowCount;
                }

                // Steps through lines in groups of seriesRowCount. Example: 5 rows with
                // seriesRowCount 2 gives groups at i = 0, 2 and 4. The last group has only one
                // real line, so its second field is padded below.
                for (int i = 0; i < (swapRowColumnStatus ? cellRange.ColumnCount : cellRange.RowCount); i += seriesRowCount)
                {
                    SeriesDataField seriesName = null;

                    if (seriesNameCount > 0)
                    {
                        // A lone surface series gets no name field; every other case references
                        // the name cells of the group's first line.
                        if (seriesCount != 1 || !seriesIsXYZSurface)
                        {
                            ExternalRangeExpression exp =
                                swapRowColumnStatus
                                ? new ExternalRangeExpression(sheetView.DataModel, cellRange.Row, cellRange.Column + i, seriesNameCount, 1)
                                : new ExternalRangeExpression(sheetView.DataModel, cellRange.Row + i, cellRange.Column, 1, seriesNameCount);

                            seriesName = new SeriesDataField(spreadHost, "DataFieldSeriesName", parser.Unparse(exp, 0, 0, isR1C1), SegmentDataType.Text, new ChartDataSetting(), swapRowColumnStatus ? DataOrientation.Horizontal : DataOrientation.Vertical);
                        }
                    }

                    List<SeriesDataField> dataFields = new List<SeriesDataField>();
                    for (int j = 0; j < seriesRowCount; j++)
                    {
                        ExternalRangeExpression exp = null;

                        if (i + j < (swapRowColumnStatus ? cellRange.ColumnCount : cellRange.RowCount))
                        {
                            if (swapRowColumnStatus)
                            {
                                // A swapped value field covers the column below the name cells,
                                // one column wide.
                                exp = new ExternalRangeExpression(sheetView.DataModel, cellRange.Row + seriesNameCount, cellRange.Column + i + j, cellRange.RowCount - seriesNameCount, 1);
                            }
                            else
                            {
                                exp = new ExternalRangeExpression(sheetView.DataModel, cellRange.Row + i + j, cellRange.Column + seriesNameCount, 1, cellRange.ColumnCount - seriesNameCount);
                            }

                            string expression = parser.Unparse(exp, 0, 0, isR1C1);

                            dataFields.Add(new SeriesDataField(spreadHost, "DataFieldValue" + j.ToString(), expression, SegmentDataType.Number, new ChartDataSetting(), swapRowColumnStatus ? DataOrientation.Horizontal : DataOrientation.Vertical));
                        }
                        else
                        {
                            // Padding for a line past the end of the range. Its length is the
                            // shortest Count among the fields already built for this group, or
                            // comes from the range size when none exist yet. Every padded value is
                            // 1.0.
                            int count = Int32.MaxValue;
                            if (dataFields.Count > 0)
                            {
                                foreach (SeriesDataField field in dataFields)
                                {
                                    count = Math.Min(count, field.Count);
                                }
                                // Count can still be Int32.MaxValue only if every existing field
                                // reported that Count; 1 is used instead.
                                if (count == Int32.MaxValue) { count = 1; }
                            }
                            else
                            {
                                count = swapRowColumnStatus ? cellRange.RowCount : cellRange.ColumnCount - seriesNameCount;
                            }

                            ArraySegmentData dataSource = new ArraySegmentData(this.CreateConstantValues(count, 1.0));
                            // The constant values are turned into array-formula text, so the
                            // padded field is bound like the others.
                            string expression = this.GetFormula(dataSource);

                            dataFields.Add(new SeriesDataField(spreadHost, "DataFieldValue" + j.ToString(), expression, SegmentDataType.Number, new ChartDataSetting(), swapRowColumnStatus ? DataOrientation.Horizontal : DataOrientation.Vertical));
                        }
                    }

                    SeriesDataField categoryName = String.IsNullOrEmpty(categoryFormula) ? null : new SeriesDataField(spreadHost, "DataFieldCategoryName", categoryFormula, SegmentDataType.Text, new ChartDataSetting(), swapRowColumnStatus ? DataOrientation.Horizontal : DataOrientation.Vertical);

                    // A lone surface series gets no SeriesDataSource, because its values are
                    // attached straight to surfaceSeries.Values below.
                    SeriesDataSource seriesDataSource = seriesCount == 1 && seriesIsXYZSurface
                        ? null
                        : new SeriesDataSource(chart.DataSetting, seriesName, categoryName, dataFields);

                    // Label areas are cleared before each non-surface series is added whenever
                    // HasAutomatedLabelArea reports true for the chart.
                    if (!(seriesCount == 1 && seriesIsXYZSurface) &&
                        this.HasAutomatedLabelArea(chart))
                    {
                        chart.Model.LabelAreas.Clear();
                    }


                    if (seriesIsXYZSurface)
                    {
                        // The last leaf series is reused if it is already a surface series;
                        // otherwise a new series is generated and cast to one.
                        Series series = chart.GetSeries(Instance.GetSeriesCount(chart.Model) - 1);

                        XYZSurfaceSeries surfaceSeries = series is XYZSurfaceSeries
                            ? (XYZSurfaceSeries)series
                            : (XYZSurfaceSeries)Instance.GenerateNewSeries(chart);

                        // Each data field becomes one DoubleCollection bound to that field and
                        // appended to the surface's Values, one entry per line.
                        foreach (SeriesDataField field in dataFields)
                        {
                            DoubleCollection c = new DoubleCollection();
                            c.DataSource = field;
                            surfaceSeries.Values.Add(c);
                        }
                    }
                    else
                    {
                        Series s = this.GenerateNewSeries(chart);

                        // A composite series receives the data on its last member, the one just
                        // added.
                        if (s is ICompositeSeries)
                        {
                            ICompositeSeries cs = (ICompositeSeries)s;
                            this.AssignDataSource(cs.Series[cs.Series.Count - 1], seriesDataSource);
                        }
                        else
                        {
                            this.AssignDataSource(s, seriesDataSource);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A cell counts as empty only when its value is null or has empty text. Whitespace or a
        /// numeric 0 makes it non-empty.
        /// </summary>
        public bool IsEmptyCell(SheetView sheetView, int r, int c)
        {
            object value = sheetView.GetValue(r, c);

            if (value != null && value.ToString().Length > 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Null values, DateTime cell types, numeric primitives, TimeSpan, DateTime and empty text
        /// all count as numeric. Any other value is tested with decimal.TryParse, which uses the
        /// current culture. Example: "12.5" passes and "abc" fails.
        /// </summary>
        public bool IsNumericData(object value, CellType.ICellType cellType)
        {
            if (value == null || cellType is CellType.DateTimeCellType)
            {
                return true;
            }

            if (value is byte || value is short || value is int || value is long || value is ushort || value is uint || value is ulong || value is float || value is double || value is decimal || value is TimeSpan || value is DateTime)
            {
                return true;
            }

            string text = value.ToString();
            if (text.Length == 0)
            {
                return true;
            }

            decimal result;
            return decimal.TryParse(text, out result);
        }

        /// <summary>
        /// side selects the line checked: 0 above, 1 below, 2 left, 3 right. A side already at the
        /// sheet edge counts as empty. The line checked is widened by one cell at each end and
        /// clamped to the sheet, so diagonal neighbours also block the rectangle from stopping.
        /// </summary>
        private bool IsSideEmpty(SheetView sheetView, int r1, int c1, int r2, int c2, int side)
        {
            int columnCount = sheetView.ColumnCount;
            int rowCount = sheetView.RowCount;

            switch (side)
            {
                case 0:
                    if (r1 == 0)
                    {
                        return true;
                    }
                    else
                    {
                        int c1Min = Math.Max(0, c1 - 1);
                        int c1Max = Math.Min(columnCount - 1, c2 + 1);

                        int rowIndex = r1 - 1;
                        for (int j = c1Min; j <= c1Max; j++)
                        {
                            if (!this.IsEmptyCell(sheetView, rowIndex, j))
                            {
                                return false;
                            }
                        }

                        return true;
                    }
                case 1:
                    if (r2 == (rowCount - 1))
                    {
                        return true;
                    }
                    else
                    {
                        int c1Min = Math.Max(0, c1 - 1);
                        int c1Max = Math.Min(columnCount - 1, c2 + 1);

                        int rowIndex = r2 + 1;
                        for (int j = c1Min; j <= c1Max; j++)
                        {
                            if (!this.IsEmptyCell(sheetView, rowIndex, j))
                            {
                                return false;
                            }
                        }

                        return true;
                    }
                case 2:
                    if (c1 == 0)
                    {
                        return true;
                    }
                    else
                    {
                        int r1Min = Math.Max(0, r1 - 1);
                        int r1Max = Math.Min(rowCount - 1, r2 + 1);

                        int columnIndex = c1 - 1;
                        for (int i = r1Min; i <= r1Max; i++)
                        {
                            if (!this.IsEmptyCell(sheetView, i, columnIndex))
                            {
                                return false;
                            }
                        }

                        return true;
                    }
                case 3:
                    if (c2 == (columnCount - 1))
                    {
                        return true;
                    }
                    else
                    {
                        int r1Min = Math.Max(0, r1 - 1);
                        int r1Max = Math.Min(rowCount - 1, r2 + 1);

                        int columnIndex = c2 + 1;
                        for (int i = r1Min; i <= r1Max; i++)
                        {
                            if (!this.IsEmptyCell(sheetView, i, columnIndex))
                            {
                                return false;
                            }
                        }

                        return true;
                    }
                default:
                    throw new ArgumentOutOfRangeException("side");
            }
        }

        /// <summary>
        /// Indexes past the end return 1.0 instead of throwing. Negative indexes still go to the
        /// indexer.
        /// </summary>
        private double GetValueOrOne(DoubleCollection parameters, int index)
        {
            if (index < parameters.Count)
            {
                return parameters[index];
            }
            else
            {
                return 1.0;
            }
        }

        /// <summary>
        /// Only box-whisker series give a value here, computed by the series; every other type gets
        /// null.
        /// </summary>
        public object GetSeriesTooltipValue(Series series, int index, int elementIndex)
        {
            if (series is BoxWhiskerSeries)
            {
                BoxWhiskerSeries boxWhiskerSeries = (BoxWhiskerSeries)series;
                return boxWhiskerSeries.GetCalculatedValue(index, elementIndex);
            }

            return null;
        }

        /// <summary>
        /// The type checks run in order and the first match wins, so a class deriving from two
        /// listed types is handled by the earlier branch. Single-value types return a boxed double;
        /// multi-value types return a ", "-joined string. Example: a HighLowBar point with high 5
        /// and no low value gives "5, 1". A surface series returns the index itself, and unlisted
        /// types return null.
        /// </summary>
        public object GetSeriesTooltipValue(Series series, int index)
        {
            if (series is LineSeries)
            {
                LineSeries s = (LineSeries)series;
                return this.GetValueOrOne(s.Values, index);
            }
            else if (series is PointSeries)
            {
                PointSeries s = (PointSeries)series;
                return this.GetValueOrOne(s.Values, index);
            }
            else if (series is BarSeries)
            {
                BarSeries s = (BarSeries)series;
                return this.GetValueOrOne(s.Values, index);
            }
            else if (series is HighLowBarSeries)
            {
                HighLowBarSeries s = (HighLowBarSeries)series;
                return this.GetValueOrOne(s.HighValues, index) + ", " + this.GetValueOrOne(s.LowValues, index);
            }
            else if (series is HighLowCloseSeries)
            {
                HighLowCloseSeries s = (HighLowCloseSeries)series;
                return this.GetValueOrOne(s.HighValues, index) + ", " + this.GetValueOrOne(s.LowValues, index) + ", " + this.GetValueOrOne(s.CloseValues, index);
            }
            else if (series is OpenHighLowCloseSeries)
            {
                OpenHighLowCloseSeries s = (OpenHighLowCloseSeries)series;
                return this.GetValueOrOne(s.OpenValues, index) + ", " + this.GetValueOrOne(s.HighValues, index) + ", " + this.GetValueOrOne(s.LowValues, index) + ", " + this.GetValueOrOne(s.CloseValues, index);
            }
            else if (series is CandlestickSeries)
            {
                CandlestickSeries s = (CandlestickSeries)series;
                return this.GetValueOrOne(s.OpenValues, index) + ", " + this.GetValueOrOne(s.HighValues, index) + ", " + this.GetValueOrOne(s.LowValues, index) + ", " + this.GetValueOrOne(s.CloseValues, index);
            }
            else if (series is AreaSeries)
            {
                AreaSeries s = (AreaSeries)series;
                return this.GetValueOrOne(s.Values, index);
            }
            else if (series is HighLowAreaSeries)
            {
                HighLowAreaSeries s = (HighLowAreaSeries)series;
                return this.GetValueOrOne(s.HighValues, index) + ", " + this.GetValueOrOne(s.LowValues, index);
            }
            else if (series is XYLineSeries)
            {
                XYLineSeries s = (XYLineSeries)series;
                return this.GetValueOrOne(s.XValues, index) + ", " + this.GetValueOrOne(s.YValues, index);
            }
            else if (series is XYPointSeries)
            {
                XYPointSeries s = (XYPointSeries)series;
                return this.GetValueOrOne(s.XValues, index) + ", " + this.GetValueOrOne(s.YValues, index);
            }
            else if (series is XYBubbleSeries)
            {
                XYBubbleSeries s = (XYBubbleSeries)series;
                return this.GetValueOrOne(s.XValues, index) + ", " + this.GetValueOrOne(s.YValues, index);
            }
            else if (series is XYZLineSeries)
            {
                XYZLineSeries s = (XYZLineSeries)series;
                return this.GetValueOrOne(s.XValues, index) + ", " + this.GetValueOrOne(s.YValues, index) + ", " + this.GetValueOrOne(s.ZValues, index);
            }
            else if (series is XYZPointSeries)
            {
                XYZPointSeries s = (XYZPointSeries)series;
                return this.GetValueOrOne(s.XValues, index) + ", " + this.GetValueOrOne(s.YValues, index) + ", " + this.GetValueOrOne(s.ZValues, index);
            }
            else if (series is XYZSurfaceSeries)
            {
                return index;
            }
            else if (series is PieSeries)
            {
                PieSeries s = (PieSeries)series;
                return this.GetValueOrOne(s.Values, index);
            }
            else if (series is PolarLineSeries)
            {
                PolarLineSeries s = (PolarLineSeries)series;
                return this.GetValueOrOne(s.XValues, index) + ", " + this.GetValueOrOne(s.YValues, index);
            }
            else if (series is PolarPointSeries)
            {
                PolarPointSeries s = (PolarPointSeries)series;
                return this.GetValueOrOne(s.XValues, index) + ", " + this.GetValueOrOne(s.YValues, index);
            }
            else if (series is PolarAreaSeries)
            {
                PolarAreaSeries s = (PolarAreaSeries)series;
                return this.GetValueOrOne(s.XValues, index) + ", " + this.GetValueOrOne(s.YValues, index);
            }
            else if (series is RadarLineSeries)
            {
                RadarLineSeries s = (RadarLineSeries)series;
                return this.GetValueOrOne(s.Values, index);
            }
            else if (series is RadarPointSeries)
            {
                RadarPointSeries s = (RadarPointSeries)series;
                return this.GetValueOrOne(s.Values, index);
            }
            else if (series is RadarAreaSeries)
            {
                RadarAreaSeries s = (RadarAreaSeries)series;
                return this.GetValueOrOne(s.Values, index);
            }
            else if (series is WaterfallSeries)
            {
                WaterfallSeries s = (WaterfallSeries)series;
                return this.GetValueOrOne(s.Values, index);
            }

            return null;
        }

        /// <summary>
        /// Public wrapper that keeps the caller's flag unchanged and drops which reference style
        /// finally parsed.
        /// </summary>
        public List<Expression> ParseChartFormula(string formula, bool useR1C1, INameSupport source, ArrayList dataModels, out bool referenceError)
        {
            bool usingR1C1 = useR1C1;
            return this.ParseFormulaWithFallback(formula, ref usingR1C1, source, dataModels, out referenceError);
        }

        /// <summary>
        /// Tries the requested reference style first and the opposite one second. On fallback
        /// success, useR1C1 is flipped so the caller learns the style that worked. If both fail,
        /// referenceError is set and null is returned. A successful result is flattened into one
        /// expression per union operand.
        /// </summary>
        internal List<Expression> ParseFormulaWithFallback(string formula, ref bool useR1C1, INameSupport source, ArrayList dataModels, out bool referenceError)
        {
            Parser parser = new Parser();
            Hashtable namedStyles = null;
            parser.Source = source;
            Expression exp = null;

            try
            {
                exp = parser.ParseChartDataSource(formula, 0, 0, useR1C1, null, namedStyles, dataModels);
            }
            catch
            {
                try
                {
                    exp = parser.ParseChartDataSource(formula, 0, 0, !useR1C1, null, namedStyles, dataModels);
                    useR1C1 = !useR1C1;
                }
                catch
                {
                    referenceError = true;
                    return null;
                }
            }

            List<Expression> expressions = new List<Expression>();
            if (exp is BinaryOperatorExpression)
            {
                AddUnionOperands(expressions, exp);
            }
            else
            {
                expressions.Add(exp);
            }

            referenceError = false;
            return expressions;
        }

        /// <summary>
        /// Walks union-operator nodes recursively, left operand first, so a union of three ranges
        /// gives three expressions in source order. Any other binary operator is kept as a single
        /// expression.
        /// </summary>
        private void AddUnionOperands(List<Expression> expressions, Expression exp)
        {
            if (exp is BinaryOperatorExpression)
            {
                BinaryOperatorExpression binaryOperatorExp = (BinaryOperatorExpression)exp;

                if (binaryOperatorExp.Operator is UnionOperatorInfo)
                {
                    Expression arg0 = binaryOperatorExp.Arg0;
                    Expression arg1 = binaryOperatorExp.Arg1;

                    this.AddUnionOperands(expressions, arg0);
                    this.AddUnionOperands(expressions, arg1);
                }
                else
                {
                    expressions.Add(exp);
                }
            }
            else
            {
                expressions.Add(exp);
            }
        }

        /// <summary>
        /// A null range gives an empty string. The sheet's data model is unwrapped through
        /// IGroupSupport to its target model, and is left out of the expression unless it supports
        /// names. The text uses the sheet's reference style, or A1 when there is no sheet.
        /// </summary>
        public string GetFormula(SheetCellRange scr)
        {
            if (scr == null)
            {
                return String.Empty;
            }
            else
            {
                object dataModel = scr.SheetView == null ? null : scr.SheetView.DataModel;
                if (dataModel is IGroupSupport)
                {
                    dataModel = ((IGroupSupport)dataModel).TargetModel;
                }
                if (!(dataModel is INameSupport))
                {
                    dataModel = null;
                }

                ExternalRangeExpression exp = new ExternalRangeExpression(dataModel, scr.Row, scr.Column, scr.RowCount, scr.ColumnCount);
                Parser parser = new Parser();
                return parser.Unparse(exp, 0, 0, scr.SheetView != null && scr.SheetView.ReferenceStyle == ReferenceStyle.R1C1).Replace("$?", string.Empty);
            }
        }

        /// <summary>
        /// Sheet ranges use the overload above. Array data becomes a single-column array constant
        /// of Count rows, and string data becomes a string literal. Any other segment type gives an
        /// empty string.
        /// </summary>
        public string GetFormula(ISegmentData segment)
        {
            if (segment is SheetCellRange)
            {
                return this.GetFormula((SheetCellRange)segment);
            }
            else if (segment is ArraySegmentData)
            {
                ArraySegmentData arraySegment = (ArraySegmentData)segment;
                int count = arraySegment.Count;
                object[,] values = new object[count, 1];
                for (int i = 0; i < count; i++)
                {
                    values[i, 0] = arraySegment.GetValue(i);
                }

                ArrayExpression exp = new ArrayExpression(values);
                Parser parser = new Parser();
                return parser.Unparse(exp, 0, 0, false);
            }
            else if (segment is StringSegmentData)
            {
                StringSegmentData stringSegmentData = (StringSegmentData)segment;
                StringExpression exp = new StringExpression(stringSegmentData.Value);
                Parser parser = new Parser();
                return parser.Unparse(exp, 0, 0, false);
            }
            else
            {
                return String.Empty;
            }
        }

        /// <summary>
        /// Sums leaf series over all plot areas, so a composite adds its member count rather than
        /// 1.
        /// </summary>
        public int GetSeriesCount(ChartModel model)
        {
            int count = 0;
            foreach (PlotArea area in model.PlotAreas)
            {
                count += this.GetSeriesCount(area);
            }
            return count;
        }

        public int GetSeriesCount(PlotArea plotArea)
        {
            int count = 0;
            foreach (Series series in plotArea.Series)
            {
                if (series is ICompositeSeries)
                {
                    count += ((ICompositeSeries)series).Series.Count;
                }
                else
                {
                    count += 1;
                }
            }
            return count;
        }

        /// <summary>
        /// index counts leaf series in the same flattened order as GetSeriesCount(PlotArea). An
        /// index that is out of range, including a negative one, gives null.
        /// </summary>
        public Series GetSeries(PlotArea plotArea, int index)
        {
            int currentIndex = 0;
            foreach (Series series in plotArea.Series)
            {
                if (series is ICompositeSeries)
                {
                    foreach (Series s in ((ICompositeSeries)series).Series)
                    {
                        if (currentIndex == index)
                        {
                            return s;
                        }
                        currentIndex++;
                    }
                }
                else
                {
                    if (currentIndex == index)
                    {
                        return series;
                    }
                    currentIndex++;
                }
            }
            return null;
        }

        /// <summary>
        /// Narrower than IsNumericData: only the boxed numeric primitives pass, so DateTime,
        /// TimeSpan, null and numeric strings return false.
        /// </summary>
        public bool IsNumeric(object value)
        {
            return value is byte || value is short || value is int || value is long || value is ushort || value is uint || value is ulong || value is float || value is decimal || value is double;
        }

        /// <summary>
        /// Every cell must pass IsNumericData, so blank cells do not fail the check, and a range
        /// with no cells returns true.
        /// </summary>
        public bool IsNumeric(SheetCellRange cellRange)
        {
            SheetView sheetView = cellRange.SheetView;
            for (int i = cellRange.Row, rowLimit = cellRange.Row + cellRange.RowCount; i < rowLimit; i++)
            {
                for (int j = cellRange.Column, columnLimit = cellRange.Column + cellRange.ColumnCount; j < columnLimit; j++)
                {
                    if (!this.IsNumericData(sheetView.GetValue(i, j), sheetView.GetCellType(i, j)))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Doubles pass through, other numeric primitives are converted, and DateTime becomes its
        /// OLE Automation date. An overflow there gives 0. Null or empty strings give NaN. Anything
        /// else is parsed from its text with the current culture, and NaN is returned when parsing
        /// fails. Example: "3.5" gives 3.5 and true gives NaN.
        /// </summary>
        public double GetDoubleValue(object value)
        {
            if (value is double)
            {
                return (double)value;
            }
            else if (this.IsNumeric(value))
            {
                return Convert.ToDouble(value);
            }
            else if (value is DateTime)
            {
                double rc = 0;
                try
                {
                    rc = ((DateTime)value).ToOADate();
                }
                catch (OverflowException)
                {
                    // Do nothing
                }

                return rc;
            }
            else if (value == null || (value is string && ((string)value).Length == 0))
            {
                return double.NaN;
            }
            else
            {
                double v;
                if (double.TryParse(value.ToString(), out v))
                {
                    return v;
                }
                else
                {
                    return double.NaN;
                }
            }
        }

        /// <summary>
        /// Any type derived from Series is created through Activator.CreateInstance, which requires
        /// a public parameterless constructor. Types not derived from Series raise
        /// ArgumentException.
        /// </summary>
        public Series CreateSeries(Type seriesType)
        {
            if (typeof(Series).IsAssignableFrom(seriesType))
            {
                return (Series)Activator.CreateInstance(seriesType);
            }

            throw new ArgumentException("seriesType", FarPoint.Win.Spread.DesignTime.RalraNoResource.DesignTimeExceptionStrings.GetString("RalraNo.InvalidSeriesType"));
        }

        #endregion
    }
}
