/*
 * Turns Excel-style reference strings into chart data-source expressions, checks whether a chart
 * series holds any data, and answers Excel export queries about a chart's axes: visibility, tick
 * flags, label font, color, text direction, rotation and number format. The value-axis lookups
 * share the fields firstRow, firstColumn and axisIds. FindValueAxis and FindRadarValueAxis fill
 * them lazily through ResolvePrimaryAxis or ResolveRadarPrimaryAxis, but only while firstRow is
 * -1, and later lookups reuse the stored ids. The public query methods set their out parameters to
 * defaults, overwrite them only when the matching plot area and axis exist, and then return true.
 * Tick and label queries read the plot area at PlotAreaIndex, while visibility queries locate the
 * plot area through the Find*PlotArea helpers.
 */
#region Using

using System;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;
using FarPoint.CalcEngine;
using FarPoint.Excel;
using FarPoint.Win.Spread;
using Chart = FarPoint.Win.Chart;
using Model = FarPoint.Win.Spread.Model;

#endregion //Using

internal partial class ExcelChartHandler : JalneFenChartReader2, JalneFenChartReader, JalneFenChartWriter2, JalneFenChartWriter, JalneFenChartWriter6, JalneFenChartWriter5, JalneFenChartWriter4, JalneFenChartReader4, JalneFenChartReader3, JalneFenChartReader7, JalneFenChartReader8, JalneFenChartReader9, JalneFenChartReader6, JalneFenChartWriter7, JalneFenChartReaderSetting, JalneFenChartWriterSupportCustomNames, JalneFenChartDesingTime
{
    /// <summary>
    /// Returns null when the sheet is not found, when argument is null or empty, or when the
    /// sheet's data model does not implement INameSupport. Otherwise it parses first with the
    /// sheet's own reference style, then with the other style, and falls back to a reference error
    /// expression if both attempts throw.
    /// </summary>
    private Expression ParseDataSource(short sheetIndex, string argument)
    {
        SheetView sheet = GetSheetView(sheetIndex);
        Expression exp = null;
        if (sheet != null && !string.IsNullOrEmpty(argument))
        {
            // The first parse attempt follows the sheet's displayed reference style (R1C1 or A1);
            // the catch block below retries with the opposite style.
            bool isR1C1 = (sheet.ReferenceStyle == FarPoint.Win.Spread.Model.ReferenceStyle.R1C1);
            Model.Parser parser = new FarPoint.Win.Spread.Model.Parser();
            parser.IsExcel12 = true;
            // If either option bit is set, the parser is told that references may count custom
            // header rows or columns. The same parser flag also gates the search for a named sheet
            // further down.
            if (this.HasOptionBitTwo() || this.HasOptionBitFour())
            {
                parser.ContainCustomRowOrColumnHeaders = true;
            }
            Model.ISheetDataModel dataModel = sheet.DataModel;
            if (dataModel is Model.INameSupport)
            {
                // Both name tables start out empty and are replaced only in the workbook-wide
                // branch below.
                Hashtable customNames = new Hashtable();
                Hashtable customFunctionNames = new Hashtable();
                ArrayList dataModels = new ArrayList();

                // When SpreadSheetIndex is set or there is no Spread, only this sheet's model is
                // handed to the parser. Otherwise, for a DefaultSheetDataModel, every sheet's
                // model in Spread is passed so that references to other sheets can resolve, and
                // the custom names come from this sheet's model.
                if (SpreadSheetIndex != -1 || Spread == null)
                {
                    dataModels.Add(dataModel);
                }
                else if (dataModel is Model.DefaultSheetDataModel)
                {
                    Model.DefaultSheetDataModel model = dataModel as Model.DefaultSheetDataModel;
                    for (int i = 0; i < Spread.Sheets.Count; i++)
                    {
                        dataModels.Add(Spread.Sheets[i].DataModel);
                    }

                    // model cannot be null here because the type test on the enclosing branch
                    // already passed, so the null fallbacks never apply in this branch.
                    customNames = model != null ? model.GetCustomNames() : null;
                    customFunctionNames = model != null ? model.GetCustomNames() : null;
                }
                else
                {
                    dataModels.Add(dataModel);
                }

                // Picks the first data model, in dataModels order, whose sheet name appears in
                // argument in either the plain form Name! or the quoted form 'Name'!. For example,
                // a sheet named Data matches the argument 'Data'!$A$1:$B$4 through the quoted
                // form.
                SheetView containCustomRowHeaderSheet = null;
                if (Spread != null && parser.ContainCustomRowOrColumnHeaders)
                {
                    for (int i = 0; i < dataModels.Count; i++)
                    {
                        if (dataModels[i] is Model.INameSupport)
                        {
                            FarPoint.Win.Spread.Model.INameSupport ns = (FarPoint.Win.Spread.Model.INameSupport)dataModels[i];
                            if (!string.IsNullOrEmpty(ns.Name))
                            {
                                string innerName = ns.Name + "!";
                                string outName = "'" + ns.Name + "'!";
                                if (argument.Contains(innerName) || argument.Contains(outName))
                                {
                                    // The sheet is fetched from Spread by name so that its header
                                    // sizes can be read.
                                    containCustomRowHeaderSheet = Spread.Sheets[ns.Name];
                                    break;
                                }
                            }
                        }
                    }
                }
                if (containCustomRowHeaderSheet != null)
                {
                    // Header sizes are passed as negative counts, and only for the dimension whose
                    // option bit is set; the other dimension gets 0. For example, a sheet with 2
                    // column-header rows and bit four set gives ColumnHeaderRowCount = -2. If no
                    // sheet matched, the parser keeps its default counts.
                    parser.ColumnHeaderRowCount = HasOptionBitFour() ? -containCustomRowHeaderSheet.ColumnHeader.RowCount : 0;
                    parser.RowHeaderColumnCount = HasOptionBitTwo() ? -containCustomRowHeaderSheet.RowHeader.ColumnCount : 0;
                }

                // The row and column arguments are both -1, so no base cell is supplied for
                // relative references.
                try
                {
                    exp = parser.ParseChartDataSource(argument, -1, -1, isR1C1, customNames, customFunctionNames, dataModels);
                }
                catch
                {
                    //retry with the other reference style
                    try
                    {
                        exp = parser.ParseChartDataSource(argument, -1, -1, !isR1C1, customNames, customFunctionNames, dataModels);
                    }
                    catch
                    {
                        // When both reference styles fail, a reference error expression is
                        // returned instead of letting the exception escape, so the result is
                        // non-null whenever this branch is reached.
                        exp = new ErrorExpression(CalcError.Reference); 
                    }
                }
            }
        }
        return exp;
    }

    /// <summary>
    /// Clears axisIds and refills it with every value axis id in collection order. It then sets
    /// firstRow to the smallest id and firstColumn to the second smallest. Afterwards, if the
    /// smallest Y axis id used by the series is a known axis id that differs from firstRow,
    /// firstRow moves to that id.
    /// </summary>
    private void ResolvePrimaryAxis(Chart.ValueAxisCollection valueAxis, Chart.SeriesCollection series)
    {
        axisIds.Clear();

        // With no axes, firstRow becomes -1 and firstColumn keeps whatever value it had before.
        if (valueAxis == null || valueAxis.Count == 0)
        {
            firstRow = -1;
        }
        else if (valueAxis.Count == 1)
        {
            firstRow = valueAxis[0].AxisId;
            axisIds.Add(firstRow);
        }
        else
        {
            int id1 = valueAxis[0].AxisId;
            int id2 = valueAxis[1].AxisId;
            axisIds.Add(valueAxis[0].AxisId);
            axisIds.Add(valueAxis[1].AxisId);
            // Orders the first two ids so that id1 <= id2 before scanning the rest of the axes.
            if (id2 < id1)
            {
                id1 = id2;
                id2 = valueAxis[0].AxisId;
            }

            // Keeps the two smallest ids seen so far; a new minimum pushes the old minimum into
            // id2. Trace with ids [5, 2, 7]: the swap gives id1=2 and id2=5, then 7 changes
            // neither, so firstRow=2 and firstColumn=5. With ids [3, 3], both end up as 3.
            for (int i = 2; i < valueAxis.Count; i++)
            {
                int id = valueAxis[i].AxisId;
                axisIds.Add(id);
                if (id < id1)
                {
                    id2 = id1;
                    id1 = id;
                }
                else if (id < id2)
                {
                    id2 = id;
                }
            }

            firstRow = id1;
            firstColumn = id2;
        }


        // Second pass: ids collects the YAxisId of every Y, XY and XYZ series, and oldId tracks
        // the smallest of these ids starting from the first series.
        if (axisIds.Count > 0 && series != null && series.Count > 0)
        {
            //if primary Y axis doesn't contain series, should change...
            int oldId = -1;


            List<int> ids = new List<int>();
            for (int i = 0; i < series.Count; i++)
            {
                Chart.Series s = series[i];
                if (s is Chart.YSeries)
                {
                    ids.Add(((s as Chart.YSeries)).YAxisId);
                    // The first series seeds oldId, and each later series can only lower it
                    // through Math.Min.
                    if (i == 0)
                    {
                        oldId = (s as Chart.YSeries).YAxisId;
                    }
                    else
                    {
                        oldId = Math.Min(oldId, (s as Chart.YSeries).YAxisId);
                    }

                }
                else if (s is Chart.XYSeries)
                {
                    ids.Add(((s as Chart.XYSeries)).YAxisId);
                    if (i == 0)
                    {
                        oldId = (s as Chart.XYSeries).YAxisId;
                    }
                    else
                    {
                        oldId = Math.Min(oldId, (s as Chart.XYSeries).YAxisId);
                    }

                }
                else if (s is Chart.XYZSeries)
                {
                    ids.Add(((s as Chart.XYZSeries)).YAxisId);
                    if (i == 0)
                    {
                        oldId = (s as Chart.XYZSeries).YAxisId;
                    }
                    else
                    {
                        oldId = Math.Min(oldId, (s as Chart.XYZSeries).YAxisId);
                    }

                }
            }
            // The primary axis is switched only when the series' smallest axis id belongs to an
            // existing value axis. firstColumn is then cleared to -1 if it is not above the new
            // primary id or if no series uses it. Example: axes [1, 4] with all series on axis 4
            // gives oldId=4, so firstRow changes from 1 to 4, and firstColumn (4 >= 4) becomes -1.
            if (oldId != -1 && axisIds.Contains(oldId))
            {
                if (oldId != firstRow)
                {
                    firstRow = oldId;
                    if (firstColumn >= oldId || !ids.Contains(firstColumn))
                    {
                        firstColumn = -1;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Uses the same two-smallest-ids algorithm as ResolvePrimaryAxis, applied to radar value axes.
    /// Only RadarSeries entries contribute series axis ids, and the same shared fields firstRow,
    /// firstColumn and axisIds are written.
    /// </summary>
    private void ResolveRadarPrimaryAxis(Chart.RadarValueAxisCollection valueAxis, Chart.SeriesCollection series)
    {
        axisIds.Clear();

        if (valueAxis == null || valueAxis.Count == 0)
        {
            firstRow = -1;
        }
        else if (valueAxis.Count == 1)
        {
            firstRow = valueAxis[0].AxisId;
            axisIds.Add(valueAxis[0].AxisId);
        }
        else
        {
            int id1 = valueAxis[0].AxisId;
            int id2 = valueAxis[1].AxisId;
            axisIds.Add(valueAxis[0].AxisId);
            axisIds.Add(valueAxis[1].AxisId);
            if (id2 < id1)
            {
                id1 = id2;
                id2 = valueAxis[0].AxisId;
            }

            for (int i = 2; i < valueAxis.Count; i++)
            {
                int id = valueAxis[i].AxisId;
                axisIds.Add(id);
                if (id < id1)
                {
                    id2 = id1;
                    id1 = id;
                }
                else if (id < id2)
                {
                    id2 = id;
                }
            }

            firstRow = id1;
            firstColumn = id2;
        }


        // Same series check as the non-radar version: the smallest RadarSeries YAxisId becomes the
        // primary axis if it belongs to an existing axis.
        if (axisIds.Count > 0 && series != null && series.Count > 0)
        {
            //if primary Y axis doesn't contain series, should change...
            int oldId = -1;


            List<int> ids = new List<int>();
            for (int i = 0; i < series.Count; i++)
            {
                Chart.Series s = series[i];
                if (s is Chart.RadarSeries)
                {
                    ids.Add(((s as Chart.RadarSeries)).YAxisId);
                    if (i == 0)
                    {
                        oldId = (s as Chart.RadarSeries).YAxisId;
                    }
                    else
                    {
                        oldId = Math.Min(oldId, (s as Chart.RadarSeries).YAxisId);
                    }
                }
            }
            if (oldId != -1 && axisIds.Contains(oldId))
            {
                if (oldId != firstRow)
                {
                    firstRow = oldId;
                    // Clears the secondary id when it does not lie above the new primary id or
                    // when no radar series uses it.
                    if (firstColumn >= oldId || !ids.Contains(firstColumn))
                    {
                        firstColumn = -1;
                    }
                }
            }
        }
    }
  
    /// <summary>
    /// Replaces the contents of columnIndexes with the AxisId of each value axis, in collection
    /// order. Duplicate ids are kept, and a null or empty collection leaves the list cleared.
    /// </summary>
    private void CollectValueAxisIds(Chart.ValueAxisCollection valueAxis)
    {
        if (columnIndexes != null)
        {
            columnIndexes.Clear();
        }
        if (valueAxis != null && valueAxis.Count > 0)
        {
            foreach (Chart.ValueAxis va in valueAxis)
            {
                columnIndexes.Add(va.AxisId);
            }
        }
    }

    /// <summary>
    /// Asks SpreadChartExtension for a data source bound to the series. If it returns one, the
    /// series counts as having data when any data field is non-null. If it returns none, the check
    /// falls back to counting the values stored in the series itself, chosen by series type.
    /// </summary>
    private bool HasSeriesData(Chart.Series s)
    {
        FarPoint.Win.Spread.Chart.SeriesDataSource ds = FarPoint.Win.Spread.Chart.SpreadChartExtension.Instance.CreateSeriesDataSource(s, null);
        if (ds == null)
        {
            // High-low-close series use the largest of the high, low and close counts, so one
            // non-empty list is enough. Candlestick series also include open values in that
            // maximum.
            if (s is Chart.HighLowCloseSeries)
            {
                Chart.HighLowCloseSeries hls = (Chart.HighLowCloseSeries)s;
                int count = Math.Max(Math.Max(hls.HighValues.Count, hls.LowValues.Count), hls.CloseValues.Count);
                if (count > 0)
                {
                    return true;
                }
            }
            else if (s is Chart.CandlestickSeries)
            {
                Chart.CandlestickSeries scs = (Chart.CandlestickSeries)s;
                int count = Math.Max(Math.Max(scs.HighValues.Count, scs.LowValues.Count), Math.Max(scs.CloseValues.Count, scs.OpenValues.Count));
                if (count > 0)
                {
                    return true;
                }
            }
            else if (s is Chart.XYLineSeries)
            {
                // All XY and XYZ line, point and bubble series are judged by their Y values alone;
                // X, Z and size values are not counted.
                Chart.XYLineSeries sl = (Chart.XYLineSeries)s;
                int count = sl.YValues.Count;
                if (count > 0)
                {
                    return true;
                }
            }
            else if (s is Chart.XYPointSeries)
            {
                Chart.XYPointSeries sp = (Chart.XYPointSeries)s;
                int count = sp.YValues.Count;
                if (count > 0)
                {
                    return true;
                }
            }
            else if (s is Chart.XYBubbleSeries)
            {
                Chart.XYBubbleSeries sb = (Chart.XYBubbleSeries)s;
                int count = sb.YValues.Count;
                if (count > 0)
                {
                    return true;
                }
            }
            else if (s is Chart.XYZLineSeries)
            {
                Chart.XYZLineSeries sr = (Chart.XYZLineSeries)s;
                int count = sr.YValues.Count;
                if (count > 0)
                {
                    return true;
                }
            }
            else if (s is Chart.XYZPointSeries)
            {
                Chart.XYZPointSeries sp = (Chart.XYZPointSeries)s;
                int count = sp.YValues.Count;
                if (count > 0)
                {
                    return true;
                }
            }
            else
            {
                // Any other series type falls back to its own Count.
                if (s.Count > 0) return true;
            }
            return false;
        }

        // A data source whose fields are all null counts as having no data.
        foreach (FarPoint.Win.Spread.Chart.SeriesDataField df in ds.Data)
        {
            if (df != null) return true;
        }
        return false;
    }

    /// <summary>
    /// visible stays false unless the chart has plot areas and the helper for the requested plot
    /// area type finds a visible axis. Any other enum value leaves it false. The method always
    /// returns true, so the result travels only through visible.
    /// </summary>
    public bool ExcelGetAxisVisible(short sheetIndex, int chartIndex, FarPoint.Excel.PlotAreaType type, FarPoint.Excel.AxisType axis, int index, out bool visible)
    {
        visible = false;
        FarPoint.Win.Spread.Chart.SpreadChart chart = this.GetSpreadChart(sheetIndex, chartIndex);
        if (chart != null && chart.Model.PlotAreas != null && chart.Model.PlotAreas.Count > 0)
        {
            switch (type)
            {
                case FarPoint.Excel.PlotAreaType.YPlotArea:
                    GetYPlotAxisVisible(chart.Model.PlotAreas, axis, index, out visible);
                    break;
                case FarPoint.Excel.PlotAreaType.XYPlotArea:
                    GetXYPlotAxisVisible(chart.Model.PlotAreas, axis, index, out visible);
                    break;
                case FarPoint.Excel.PlotAreaType.XYZPlotArea:
                    GetXYZPlotAxisVisible(chart.Model.PlotAreas, axis, index, out visible);
                    break;
                case FarPoint.Excel.PlotAreaType.RadarPlotArea:
                    GetRadarPlotAxisVisible(chart.Model.PlotAreas, axis, index, out visible);
                    break;
            }
        }
        return true;
    }

    /// <summary>
    /// The out value, named is3DChart here, holds the visibility result: it is true when the axis
    /// shows either its labels or its ruler. The category and series axes answer only for index 0.
    /// For value axes, FindValueAxis maps index 0 to the firstRow id and any other index to the
    /// firstColumn id.
    /// </summary>
    private void GetYPlotAxisVisible(Chart.PlotAreaCollection plotAreaCollection, FarPoint.Excel.AxisType axistype, int index, out bool is3DChart)
    {
        is3DChart = false;
        Chart.YPlotArea pl = this.FindYPlotArea(plotAreaCollection);
        if (pl != null)
        {
            if (axistype == FarPoint.Excel.AxisType.CategoryAxis)
            {
                if (pl.XAxis != null)
                {
                    if (index == 0)
                    {
						is3DChart = pl.XAxis.LabelVisible || pl.XAxis.RulerVisible;
                    }
                }
            }
            else if (axistype == FarPoint.Excel.AxisType.ValueAxis)
            {
                if (pl.YAxes != null && pl.YAxes.Count > 0)
                {
                    Chart.ValueAxis axis = this.FindValueAxis(pl.YAxes, pl.Series, index);
                    if (axis != null)
                    {
                        is3DChart = axis.LabelVisible || axis.RulerVisible;
                    }
                }
            }
            else if (axistype == FarPoint.Excel.AxisType.SeriesAxis)
            {
                if (pl.ZAxis != null)
                {
                    if (index == 0)
                    {
						is3DChart = pl.ZAxis.LabelVisible || pl.ZAxis.RulerVisible;
					}
                }
            }
        }
    }

    /// <summary>
    /// On XY plot areas, the category axis is taken directly as XAxes[index], while the series axis
    /// is the single ZAxis and answers only for index 0.
    /// </summary>
    private void GetXYPlotAxisVisible(Chart.PlotAreaCollection plotAreaCollection, FarPoint.Excel.AxisType axistype, int index, out bool is3DChart)
    {
        is3DChart = false;
        Chart.XYPlotArea pl = this.FindXYPlotArea(plotAreaCollection);
        if (pl != null)
        {
            if (axistype == FarPoint.Excel.AxisType.CategoryAxis)
            {
                if (pl.XAxes != null && index < pl.XAxes.Count)
                {
                    Chart.ValueAxis axis = pl.XAxes[index];
                    if (axis != null)
                    {
						is3DChart = axis.RulerVisible || axis.LabelVisible;
					}
                }
            }
            else if (axistype == FarPoint.Excel.AxisType.ValueAxis)
            {
                if (pl.YAxes != null && pl.YAxes.Count > 0)
                {
                    Chart.ValueAxis axis = this.FindValueAxis(pl.YAxes, pl.Series, index);
                    if (axis != null)
                    {
						is3DChart = axis.RulerVisible || axis.LabelVisible;
					}
                }
            }
            else if (axistype == FarPoint.Excel.AxisType.SeriesAxis)
            {
                if (pl.ZAxis != null)
                {
                    if (index == 0)
                    {
						is3DChart = pl.ZAxis.LabelVisible || pl.ZAxis.RulerVisible;
					}
                }
            }
        }
    }

    /// <summary>
    /// On XYZ plot areas, both the category and the series axes are selected by position, from
    /// XAxes and ZAxes respectively.
    /// </summary>
    private void GetXYZPlotAxisVisible(Chart.PlotAreaCollection plotAreaCollection, FarPoint.Excel.AxisType axistype, int index, out bool is3DChart)
    {
        is3DChart = false;
        Chart.XYZPlotArea pl = this.FindXYZPlotArea(plotAreaCollection);
        if (pl != null)
        {
            if (axistype == FarPoint.Excel.AxisType.CategoryAxis)
            {
                if (pl.XAxes != null && index < pl.XAxes.Count)
                {
                    Chart.ValueAxis axis = pl.XAxes[index];
                    if (axis != null)
                    {
						is3DChart = axis.RulerVisible || axis.LabelVisible;
					}
                }
            }
            else if (axistype == FarPoint.Excel.AxisType.ValueAxis)
            {
                if (pl.YAxes != null && pl.YAxes.Count > 0)
                {
                    Chart.ValueAxis axis = this.FindValueAxis(pl.YAxes, pl.Series, index);
                    if (axis != null)
                    {
						is3DChart = axis.RulerVisible || axis.LabelVisible;
					}
                }
            }
            else if (axistype == FarPoint.Excel.AxisType.SeriesAxis)
            {
                if (index < pl.ZAxes.Count)
                {
                    Chart.ValueAxis axis = pl.ZAxes[index];
                    if (axis != null)
                    {
						is3DChart = axis.RulerVisible || axis.LabelVisible;
					}
                }
            }
        }
    }

    /// <summary>
    /// Radar plot areas answer only for category and value axes; a series-axis query leaves the
    /// result false.
    /// </summary>
    private void GetRadarPlotAxisVisible(Chart.PlotAreaCollection plotAreaCollection, FarPoint.Excel.AxisType axistype, int index, out bool is3DChart)
    {
        is3DChart = false;
        Chart.RadarPlotArea pl = this.FindRadarPlotArea(plotAreaCollection);
        if (pl != null)
        {
            if (axistype == FarPoint.Excel.AxisType.CategoryAxis)
            {
                if (pl.XAxis != null)
                {
                    // A category index other than 0 yields false even when the radar category axis
                    // is visible.
                    is3DChart = index != 0 ? false : pl.XAxis.LabelVisible || pl.XAxis.RulerVisible;
                }
            }
            else if (axistype == FarPoint.Excel.AxisType.ValueAxis)
            {
                if (pl.YAxes != null && pl.YAxes.Count > 0)
                {
                    Chart.RadarValueAxis axis = this.FindRadarValueAxis(pl.YAxes, pl.Series, index);
                    if (axis != null)
                    {
                        is3DChart = axis.RulerVisible || axis.LabelVisible;
                    }
                }
            }
        }

    }

    /// <summary>
    /// Defaults are visible=true, minor=false and labelVisible=true. They are kept when
    /// PlotAreaIndex is out of range, when the plot area at that index is not of the requested
    /// type, or when the axis is missing. Unlike ExcelGetAxisVisible, this method reads the plot
    /// area at PlotAreaIndex instead of searching for one by type.
    /// </summary>
    public bool ExcelGetAxisTick(short sheetIndex, int chartIndex, FarPoint.Excel.PlotAreaType type, FarPoint.Excel.AxisType axis, int index, out bool visible, out bool minor, out bool labelVisible)
    {
        visible = true;
        minor = false;
        labelVisible = true;
        FarPoint.Win.Spread.Chart.SpreadChart chart = this.GetSpreadChart(sheetIndex, chartIndex);
        if (chart != null && chart.Model.PlotAreas != null && chart.Model.PlotAreas.Count > 0 && this.PlotAreaIndex != -1 && this.PlotAreaIndex < chart.Model.PlotAreas.Count)
        {
            Chart.YPlotArea yPlotArea;
            Chart.XYPlotArea xyPlotArea;
            Chart.XYZPlotArea xyzPlotArea;
            Chart.RadarPlotArea radarPlotArea;
            switch (type)
            {
                case FarPoint.Excel.PlotAreaType.YPlotArea:
                    yPlotArea = chart.Model.PlotAreas[this.PlotAreaIndex] as Chart.YPlotArea;
                    // A failed as-cast means the plot area at PlotAreaIndex is a different kind,
                    // so the default flags are returned unchanged.
                    if (yPlotArea == null) break;
                    if (axis == FarPoint.Excel.AxisType.CategoryAxis)
                    {
                        ReadAxisTickFlags(yPlotArea.XAxis, ref visible, ref minor, ref labelVisible);
                    }
                    else if (axis == FarPoint.Excel.AxisType.ValueAxis && yPlotArea.YAxes != null && yPlotArea.YAxes.Count > 0)
                    {
                        // FindValueAxis may return null; ReadAxisTickFlags ignores a null axis, so
                        // the defaults stay in place.
                        Chart.ValueAxis a = FindValueAxis(yPlotArea.YAxes, yPlotArea.Series, index);
                        ReadAxisTickFlags(a, ref visible, ref minor, ref labelVisible);
                    }
                    else if (axis == FarPoint.Excel.AxisType.SeriesAxis)
                    {
                        ReadAxisTickFlags(yPlotArea.ZAxis, ref visible, ref minor, ref labelVisible);
                    }
                    break;
                case FarPoint.Excel.PlotAreaType.XYPlotArea:
                    xyPlotArea = chart.Model.PlotAreas[this.PlotAreaIndex] as Chart.XYPlotArea;
                    if (xyPlotArea == null) break;
                    // The category axis is picked by position, and an index at or past XAxes.Count
                    // keeps the defaults.
                    if (axis == FarPoint.Excel.AxisType.CategoryAxis && xyPlotArea.XAxes != null && index < xyPlotArea.XAxes.Count)
                    {
                        ReadAxisTickFlags(xyPlotArea.XAxes[index], ref visible, ref minor, ref labelVisible);
                    }
                    else if (axis == FarPoint.Excel.AxisType.ValueAxis && xyPlotArea.YAxes != null && xyPlotArea.YAxes.Count > 0)
                    {
                        Chart.ValueAxis a = FindValueAxis(xyPlotArea.YAxes, xyPlotArea.Series, index);
                        ReadAxisTickFlags(a, ref visible, ref minor, ref labelVisible);
                    }
                    else if (axis == FarPoint.Excel.AxisType.SeriesAxis)
                    {
                        ReadAxisTickFlags(xyPlotArea.ZAxis, ref visible, ref minor, ref labelVisible);
                    }
                    break;
                case FarPoint.Excel.PlotAreaType.XYZPlotArea:
                    xyzPlotArea = chart.Model.PlotAreas[this.PlotAreaIndex] as Chart.XYZPlotArea;
                    if (xyzPlotArea == null) break;
                    if (axis == FarPoint.Excel.AxisType.CategoryAxis && xyzPlotArea.XAxes != null && index < xyzPlotArea.XAxes.Count)
                    {
                        ReadAxisTickFlags(xyzPlotArea.XAxes[index], ref visible, ref minor, ref labelVisible);
                    }
                    else if (axis == FarPoint.Excel.AxisType.ValueAxis && xyzPlotArea.YAxes != null && xyzPlotArea.YAxes.Count > 0)
                    {
                        Chart.ValueAxis a = FindValueAxis(xyzPlotArea.YAxes, xyzPlotArea.Series, index);
                        ReadAxisTickFlags(a, ref visible, ref minor, ref labelVisible);
                    }
                    else if (axis == FarPoint.Excel.AxisType.SeriesAxis && index < xyzPlotArea.ZAxes.Count)
                    {
                        // XYZ plot areas select the series axis by position in ZAxes, while Y and
                        // XY plot areas use their single ZAxis for every index.
                        ReadAxisTickFlags(xyzPlotArea.ZAxes[index], ref visible, ref minor, ref labelVisible);
                    }
                    break;
                case FarPoint.Excel.PlotAreaType.RadarPlotArea:
                    radarPlotArea = chart.Model.PlotAreas[this.PlotAreaIndex] as Chart.RadarPlotArea;
                    if (radarPlotArea != null)
                    {
                        if (axis == FarPoint.Excel.AxisType.CategoryAxis)
                        {
                            ReadAxisTickFlags(radarPlotArea.XAxis, ref visible, ref minor, ref labelVisible);
                        }
                        else if (axis == FarPoint.Excel.AxisType.ValueAxis && radarPlotArea.YAxes != null && radarPlotArea.YAxes.Count > 0)
                        {
                            Chart.RadarValueAxis a = FindRadarValueAxis(radarPlotArea.YAxes, radarPlotArea.Series, index);
                            ReadAxisTickFlags(a, ref visible, ref minor, ref labelVisible);
                        }
                    }
                    break;
            }
        }
        return true;
    }


    /// <summary>
    /// Maps index 0 to the primary value axis id and any other index to the secondary id, as
    /// FindRadarValueAxis does for radar axes. Returns null when no axis has that id.
    /// </summary>
    private Chart.ValueAxis FindValueAxis(Chart.ValueAxisCollection valueAxes, Chart.SeriesCollection series, int index)
    {
        if (valueAxes != null && valueAxes.Count > 0)
        {
            // Resolution runs only while firstRow is -1. Once it has been set, the stored ids are
            // reused for every later call, whichever axis collection is passed. When firstColumn
            // is -1, a nonzero index matches only an axis whose id is -1.
            if (this.firstRow == -1)
            {
                ResolvePrimaryAxis(valueAxes, series);
            }
            int axisId = index == 0 ? this.firstRow : this.firstColumn;
            foreach (Chart.ValueAxis a in valueAxes)
            {
                if (a.AxisId == axisId)
                {
                    return a;
                }
            }
        }
        return null;
    }

    private Chart.RadarValueAxis FindRadarValueAxis(Chart.RadarValueAxisCollection valueAxes, Chart.SeriesCollection series, int index)
    {
        if (valueAxes != null && valueAxes.Count > 0)
        {
            // firstRow is shared with FindValueAxis, so an id already resolved by either method
            // suppresses resolution in the other.
            if (this.firstRow == -1)
            {
                ResolveRadarPrimaryAxis(valueAxes, series);
            }
            int axisId = index == 0 ? this.firstRow : this.firstColumn;
            foreach (Chart.RadarValueAxis a in valueAxes)
            {
                if (a.AxisId == axisId)
                {
                    return a;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Copies MajorTickVisible, MinorTickVisible and LabelVisible into v, m and l for the first
    /// matching axis type. A null axis or any other axis type leaves the caller's values unchanged.
    /// </summary>
    private void ReadAxisTickFlags(Chart.Axis axis, ref bool v, ref bool m, ref bool l)
    {
        if (axis != null)
        {
            if (axis is Chart.IndexAxis)
            {
                Chart.IndexAxis a = axis as Chart.IndexAxis;
                v = a.MajorTickVisible;
                m = a.MinorTickVisible;

                l = a.LabelVisible;
            }
            else if (axis is Chart.ValueAxis)
            {
                Chart.ValueAxis a = axis as Chart.ValueAxis;
                v = a.MajorTickVisible;
                m = a.MinorTickVisible;
                l = a.LabelVisible;
            }
            else if (axis is Chart.RadarIndexAxis)
            {
                Chart.RadarIndexAxis a = axis as Chart.RadarIndexAxis;
                v = a.MajorTickVisible;
                m = a.MinorTickVisible;

                l = a.LabelVisible;
            }
            else if (axis is Chart.RadarValueAxis)
            {
                Chart.RadarValueAxis a = axis as Chart.RadarValueAxis;
                v = a.MajorTickVisible;
                m = a.MinorTickVisible;
                l = a.LabelVisible;
            }
        }
    }
    /// <summary>
    /// Convenience overload that calls the full version and discards the text direction and
    /// rotation angle.
    /// </summary>
    public bool ExcelGetAxisLabel(short sheetIndex, int chartIndex, FarPoint.Excel.PlotAreaType type, FarPoint.Excel.AxisType axis, int index, out System.Drawing.Font font, out Color color)
    {
        FarPoint.Excel.TextVerticalType verTextType;
        int angle;
        return this.ExcelGetAxisLabel(sheetIndex, chartIndex, type, axis, index, out font, out color, out verTextType, out angle);
    }

    /// <summary>
    /// Defaults are font=null, color=Color.Empty, horizontal text and angle 0. When an axis is
    /// found, its label font is cloned, or TitleFont is used if it has none. Y plot areas always
    /// report the axis rotation, whereas XY, XYZ and radar plot areas report 0 unless the text
    /// direction maps to horizontal. For example, an XY axis with vertical text and a 45-degree
    /// rotation reports 0.
    /// </summary>
    public bool ExcelGetAxisLabel(short sheetIndex, int chartIndex, FarPoint.Excel.PlotAreaType type, FarPoint.Excel.AxisType axis, int index, out System.Drawing.Font font, out Color color, out FarPoint.Excel.TextVerticalType textVerType, out int labelRotationAngle)
    {
        font = null;
        color = Color.Empty;
        textVerType = FarPoint.Excel.TextVerticalType.horz;
        labelRotationAngle = 0;

        FarPoint.Win.Spread.Chart.SpreadChart chart = this.GetSpreadChart(sheetIndex, chartIndex);
        if (chart != null && chart.Model.PlotAreas != null && chart.Model.PlotAreas.Count > 0)
        {

            if (this.PlotAreaIndex != -1 && this.PlotAreaIndex < chart.Model.PlotAreas.Count)
            {
                Chart.PlotArea p = chart.Model.PlotAreas[this.PlotAreaIndex];
                switch (type)
                {
                    case FarPoint.Excel.PlotAreaType.YPlotArea:
                        // The requested plot area type must also match the plot area actually
                        // stored at PlotAreaIndex; otherwise the defaults are returned.
                        if (p is Chart.YPlotArea)
                        {
                            Chart.YPlotArea yPlotArea = p as Chart.YPlotArea;
                            if (axis == FarPoint.Excel.AxisType.CategoryAxis && yPlotArea.XAxis != null)
                            {
                                font = yPlotArea.XAxis.LabelTextFont == null ? TitleFont : this.CloneFont(yPlotArea.XAxis.LabelTextFont);
                                color = this.GetFillColor(yPlotArea.XAxis.LabelTextFill);
                                textVerType = this.ToTextVerticalType(yPlotArea.XAxis.LabelTextDirection);
                                labelRotationAngle = yPlotArea.XAxis.LabelRotationAngle;
                                break;
                            }
                            else if (axis == FarPoint.Excel.AxisType.ValueAxis && yPlotArea.YAxes != null && yPlotArea.YAxes.Count > 0)
                            {
                                Chart.ValueAxis a = FindValueAxis(yPlotArea.YAxes, yPlotArea.Series, index);
                                if (a != null)
                                {
                                    font = a.LabelTextFont == null ? TitleFont : this.CloneFont(a.LabelTextFont);
                                    color = this.GetFillColor(a.LabelTextFill);
                                    textVerType = this.ToTextVerticalType(a.LabelTextDirection);
                                    labelRotationAngle = a.LabelRotationAngle;
                                }
                                break;
                            }
                            else if (axis == FarPoint.Excel.AxisType.SeriesAxis && yPlotArea.ZAxis != null)
                            {
                                font = yPlotArea.ZAxis.LabelTextFont == null ? TitleFont : this.CloneFont(yPlotArea.ZAxis.LabelTextFont);
                                color = this.GetFillColor(yPlotArea.ZAxis.LabelTextFill);
                                textVerType = this.ToTextVerticalType(yPlotArea.ZAxis.LabelTextDirection);
                                labelRotationAngle = yPlotArea.ZAxis.LabelRotationAngle;
                                break;
                            }
                        }
                        break;
                    case FarPoint.Excel.PlotAreaType.XYPlotArea:
                        if (p is Chart.XYPlotArea)
                        {
                            Chart.XYPlotArea xyPlotArea = p as Chart.XYPlotArea;
                            // The XY category axis is chosen by position, while the value axis
                            // goes through FindValueAxis, which uses the shared primary and
                            // secondary ids.
                            if (axis == FarPoint.Excel.AxisType.CategoryAxis && xyPlotArea.XAxes != null && index < xyPlotArea.XAxes.Count)
                            {
                                font = xyPlotArea.XAxes[index].LabelTextFont == null ? TitleFont : this.CloneFont(xyPlotArea.XAxes[index].LabelTextFont);
                                color = this.GetFillColor(xyPlotArea.XAxes[index].LabelTextFill);
                                textVerType = this.ToTextVerticalType(xyPlotArea.XAxes[index].LabelTextDirection);
                                labelRotationAngle = textVerType == FarPoint.Excel.TextVerticalType.horz ? xyPlotArea.XAxes[index].LabelRotationAngle : 0;
                                break;
                            }
                            else if (axis == FarPoint.Excel.AxisType.ValueAxis && xyPlotArea.YAxes != null && xyPlotArea.YAxes.Count > 0)
                            {
                                Chart.ValueAxis a = FindValueAxis(xyPlotArea.YAxes, xyPlotArea.Series, index);
                                if (a != null)
                                {
                                    font = a.LabelTextFont == null ? TitleFont : this.CloneFont(a.LabelTextFont);
                                    color = this.GetFillColor(a.LabelTextFill);
                                    textVerType = this.ToTextVerticalType(a.LabelTextDirection);
                                    labelRotationAngle = textVerType == FarPoint.Excel.TextVerticalType.horz ? a.LabelRotationAngle : 0;
                                }
                                break;
                            }
                            else if (axis == FarPoint.Excel.AxisType.SeriesAxis && xyPlotArea.ZAxis != null)
                            {
                                font = xyPlotArea.ZAxis.LabelTextFont == null ? TitleFont : this.CloneFont(xyPlotArea.ZAxis.LabelTextFont);
                                color = this.GetFillColor(xyPlotArea.ZAxis.LabelTextFill);
                                textVerType = this.ToTextVerticalType(xyPlotArea.ZAxis.LabelTextDirection);
                                labelRotationAngle = textVerType == FarPoint.Excel.TextVerticalType.horz ? xyPlotArea.ZAxis.LabelRotationAngle : 0;
                                break;
                            }
                        }
                        break;
                    case FarPoint.Excel.PlotAreaType.XYZPlotArea:
                        if (p is Chart.XYZPlotArea)
                        {
                            Chart.XYZPlotArea xyzPlotArea = p as Chart.XYZPlotArea;
                            if (axis == FarPoint.Excel.AxisType.CategoryAxis && xyzPlotArea.XAxes != null && index < xyzPlotArea.XAxes.Count)
                            {
                                font = xyzPlotArea.XAxes[index].LabelTextFont == null ? TitleFont : this.CloneFont(xyzPlotArea.XAxes[index].LabelTextFont);
                                color = this.GetFillColor(xyzPlotArea.XAxes[index].LabelTextFill);
                                textVerType = this.ToTextVerticalType(xyzPlotArea.XAxes[index].LabelTextDirection);
                                labelRotationAngle = textVerType == FarPoint.Excel.TextVerticalType.horz ? xyzPlotArea.XAxes[index].LabelRotationAngle : 0;
                            }
                            else if (axis == FarPoint.Excel.AxisType.ValueAxis && xyzPlotArea.YAxes != null && xyzPlotArea.YAxes.Count > 0)
                            {
                                Chart.ValueAxis a = FindValueAxis(xyzPlotArea.YAxes, xyzPlotArea.Series, index);
                                if (a != null)
                                {
                                    font = a.LabelTextFont == null ? TitleFont : this.CloneFont(a.LabelTextFont);
                                    color = this.GetFillColor(a.LabelTextFill);
                                    textVerType = this.ToTextVerticalType(a.LabelTextDirection);
                                    labelRotationAngle = textVerType == FarPoint.Excel.TextVerticalType.horz ? a.LabelRotationAngle : 0;
                                }
                            }
                            // This is a separate if rather than an else-if, but it matches only
                            // series-axis queries, so it never overwrites a category or value
                            // result set just above.
                            if (axis == FarPoint.Excel.AxisType.SeriesAxis && xyzPlotArea.ZAxes != null && index < xyzPlotArea.ZAxes.Count)
                            {
                                font = xyzPlotArea.ZAxes[index].LabelTextFont == null ? TitleFont : this.CloneFont(xyzPlotArea.ZAxes[index].LabelTextFont);
                                color = this.GetFillColor(xyzPlotArea.ZAxes[index].LabelTextFill);
                                textVerType = this.ToTextVerticalType(xyzPlotArea.ZAxes[index].LabelTextDirection);
                                labelRotationAngle = textVerType == FarPoint.Excel.TextVerticalType.horz ? xyzPlotArea.ZAxes[index].LabelRotationAngle : 0;
                                break;
                            }
                        }
                        break;
                    // The radar case does nothing inside the switch; radar axes are handled in the
                    // block after it.
                    case FarPoint.Excel.PlotAreaType.RadarPlotArea:
                        break;
                    default:
                        break;
                }
                // The radar handling repeats the type check because it sits outside the switch;
                // category and value axes follow the same font, color and rotation rules as the XY
                // case.
                if (type == FarPoint.Excel.PlotAreaType.RadarPlotArea && p is Chart.RadarPlotArea)
                {
                    Chart.RadarPlotArea radarPlotArea = p as Chart.RadarPlotArea;
                    if (axis == FarPoint.Excel.AxisType.CategoryAxis && radarPlotArea.XAxis != null)
                    {
                        font = radarPlotArea.XAxis.LabelTextFont == null ? TitleFont : this.CloneFont(radarPlotArea.XAxis.LabelTextFont);
                        color = this.GetFillColor(radarPlotArea.XAxis.LabelTextFill);
                        textVerType = this.ToTextVerticalType(radarPlotArea.XAxis.LabelTextDirection);

                        labelRotationAngle = textVerType == FarPoint.Excel.TextVerticalType.horz ? radarPlotArea.XAxis.LabelRotationAngle : 0;
                    }
                    else if (axis == FarPoint.Excel.AxisType.ValueAxis && radarPlotArea.YAxes != null && radarPlotArea.YAxes.Count > 0)
                    {
                        Chart.RadarValueAxis valueAxis = FindRadarValueAxis(radarPlotArea.YAxes, radarPlotArea.Series, index);
                        if (valueAxis != null)
                        {
                            font = valueAxis.LabelTextFont == null ? TitleFont : this.CloneFont(valueAxis.LabelTextFont);
                            color = this.GetFillColor(valueAxis.LabelTextFill);
                            textVerType = this.ToTextVerticalType(valueAxis.LabelTextDirection);
                            labelRotationAngle = textVerType == FarPoint.Excel.TextVerticalType.horz ? valueAxis.LabelRotationAngle : 0;
                        }
                    }
                }
            }

            // An oversized label font only adds a warning when a warnings collection exists; the
            // font is still returned to the caller as is.
            if (font != null && font.Size > 4000)
            {
                if (this.warnings != null)
                {
                    this.warnings.AddWarning("The size of font is too large in Axis Label", ExcelWarningCode.InvalidData);
                }
            }
        }
        return true;
    }

    /// <summary>
    /// First determines whether the category axis is a date axis through ExcelCheckCatAxisType,
    /// then forwards that flag to the overload that produces the number format id and format code.
    /// </summary>
    public bool ExcelGetAxisLabelFormat(short sheetIndex, int chartIndex, FarPoint.Excel.PlotAreaType type, FarPoint.Excel.AxisType axis, int index, bool isPercentStacked, out int numFormatId, out string formatcode)
    {
        bool dateAxis = false;
        bool textAxis = false;
        this.ExcelCheckCatAxisType(sheetIndex, chartIndex, type, axis, index, out dateAxis, out textAxis);
        return this.ExcelGetAxisLabelFormat(sheetIndex, chartIndex, type, axis, index, isPercentStacked, out numFormatId, out formatcode, dateAxis);
    }
}
