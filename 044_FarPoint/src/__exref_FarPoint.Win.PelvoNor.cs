/*
 * Copies chart settings read from an Excel workbook onto Spread charts. Each public setter finds
 * its chart by sheet and shape index, through the Spread's sheets when Spread is set and through
 * the active sheet otherwise, then copies a border, fill, plot-area layout or series onto it.
 * ExcelSetPlotAreaLayout builds plot areas with the private Create helpers and
 * ApplyDefaultRotation. The plot-area border and fill setters change nothing until the chart has
 * at least one plot area. ExcelSetSeries hands each series to an add helper chosen by its type,
 * then rebuilds the chart's data setting from the shared EmptyValueMode and SkipHiddenValues
 * state.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using FarPoint.Win.Chart;

internal partial class ExcelChartAdapter : FarPoint.Excel.JalneFenChartReader2, FarPoint.Excel.JalneFenChartReader, FarPoint.Excel.JalneFenChartWriter2, FarPoint.Excel.JalneFenChartWriter, FarPoint.Excel.JalneFenChartWriter6, FarPoint.Excel.JalneFenChartWriter5, FarPoint.Excel.JalneFenChartWriter4, FarPoint.Excel.JalneFenChartReader4, FarPoint.Excel.JalneFenChartReader3, FarPoint.Excel.JalneFenChartReader7, FarPoint.Excel.JalneFenChartReader8, FarPoint.Excel.JalneFenChartReader9, FarPoint.Excel.JalneFenChartReader6, FarPoint.Excel.JalneFenChartWriter7, FarPoint.Excel.JalneFenChartReaderSetting, FarPoint.Excel.JalneFenChartWriterSupportCustomNames, FarPoint.Excel.JalneFenChartDesingTime
{
    /// <summary>
    /// Copies an Excel border onto the chart's outer shape outline and returns true in every case,
    /// including when border is null.
    /// </summary>
    public bool ExcelSetChartBorder(short index, int shapeIndex, FarPoint.Excel.BorderLine border, bool textMacroType, bool textMacroValue)
    {
        FarPoint.Win.Spread.Chart.SpreadChart chart;
        if (Spread != null)
        {
            // The workbook index goes through ResolveSheetIndex before it is used on
            // Spread.Sheets; without a Spread the index is ignored and the active sheet is used.
            chart = Spread.Sheets[ResolveSheetIndex(index)].Charts[shapeIndex];
        }
        else
        {
            chart = ActiveSheet.Charts[shapeIndex];
        }

        if (border != null)
        {
            // A negative width keeps the chart's current thickness, while a width of zero is still
            // applied.
            if (border.Width >= 0f)
            {
                chart.ShapeOutlineThickness = border.Width;
            }
            // The colour is set before the style switch, so the None case below can override both
            // the colour and the thickness.
            chart.ShapeOutlineColor = border.LineColor;

            switch (border.Style)
            {
                case FarPoint.Excel.LineStyle.Dash:
                    chart.ShapeOutlineStyle = DashStyle.Dash;
                    break;
                case FarPoint.Excel.LineStyle.DashDot:
                    chart.ShapeOutlineStyle = DashStyle.DashDot;
                    break;
                case FarPoint.Excel.LineStyle.DashDotDot:
                    chart.ShapeOutlineStyle = DashStyle.DashDotDot;
                    break;
                case FarPoint.Excel.LineStyle.Dot:
                    chart.ShapeOutlineStyle = DashStyle.Dot;
                    break;
                case FarPoint.Excel.LineStyle.Solid:
                    chart.ShapeOutlineStyle = DashStyle.Solid;
                    break;
                // None draws no dash style; it hides the outline by setting the thickness to 0 and
                // the colour to white, replacing the values set above.
                case FarPoint.Excel.LineStyle.None:
                    chart.ShapeOutlineThickness = 0f;
                    chart.ShapeOutlineColor = Color.White;
                    break;
                // Any other Excel line style falls back to a solid outline.
                default:
                    chart.ShapeOutlineStyle = DashStyle.Solid;
                    break;
            }
        }
        return true;
    }

    /// <summary>
    /// Applies the Excel fill of the whole chart area and returns true.
    /// </summary>
    public bool ExcelSetChartArea(short index, int shapeIndex, FarPoint.Excel.FillInfo fillInfo)
    {
        FarPoint.Win.Spread.Chart.SpreadChart chart;
        if (Spread != null)
        {
            chart = Spread.Sheets[ResolveSheetIndex(index)].Charts[shapeIndex];
        }
        else
        {
            chart = ActiveSheet.Charts[shapeIndex];
        }

        Fill fill = CreateFill(fillInfo);
        // When CreateFill returns null, the chart keeps the fill it already had.
        if (fill != null)
        {
            chart.Model.Fill = fill;
        }
        return true;
    }

    /// <summary>
    /// Adds one plot area of the requested kind at the given location and size, and sets the
    /// chart's 2D or 3D view type from is3DPlotArea. It returns true even when the chart or its
    /// plot-area collection is missing, and adds nothing when plotAreaType matches none of the
    /// branches.
    /// </summary>
    public bool ExcelSetPlotAreaLayout(short tabIndex, int shapeIndex, PointF point, SizeF size, bool visible, bool is3DPlotArea, FarPoint.Excel.PlotAreaType plotAreaType)
    {
        FarPoint.Win.Spread.Chart.SpreadChart chart;
        if (Spread != null)
        {
            chart = Spread.Sheets[ResolveSheetIndex(tabIndex)].Charts[shapeIndex];
        }
        else
        {
            chart = ActiveSheet.Charts[shapeIndex];
        }

        // A missing chart, model or plot-area collection ends the call quietly, so later series
        // calls find no area to use.
        if (chart == null || chart.Model == null || chart.Model.PlotAreas == null)
        {
            return true;
        }

        // The shared extension instance only supplies default lighting for 3D areas.
        FarPoint.Win.Spread.Chart.SpreadChartExtension extension = FarPoint.Win.Spread.Chart.SpreadChartExtension.Instance;
        chart.ViewType = is3DPlotArea ? ChartViewType.View3D : ChartViewType.View2D;

        if (plotAreaType == FarPoint.Excel.PlotAreaType.YPlotArea)
        {
            YPlotArea yPlotArea = CreateYPlotArea(point, size, visible);
            // CreateBackFill(0) returns null, because only a kind above 0 yields a NoFill, so the
            // back wall fill is set to null.
            yPlotArea.BackWall.Fill = CreateBackFill(0);
            // A 3D Y area gets default lighting and a 2D one gets the default rotation; it never
            // gets both.
            if (is3DPlotArea)
            {
                extension.CreateDefaultLight(yPlotArea);
            }
            else
            {
                ApplyDefaultRotation(yPlotArea);
            }
            chart.Model.PlotAreas.Add(yPlotArea);
        }
        else if (plotAreaType == FarPoint.Excel.PlotAreaType.XYPlotArea)
        {
            XYPlotArea xyPlotArea = CreateXYPlotArea(point, size);
            xyPlotArea.BackWall.Fill = CreateBackFill(0);
            // An XY area gets no lighting; only a 2D one gets the default rotation.
            if (!is3DPlotArea)
            {
                ApplyDefaultRotation(xyPlotArea);
            }
            chart.Model.PlotAreas.Add(xyPlotArea);
        }
        else if (plotAreaType == FarPoint.Excel.PlotAreaType.XYZPlotArea)
        {
            XYZPlotArea xyzPlotArea = CreateXYZPlotArea(point, size);
            xyzPlotArea.BackWall.Fill = CreateBackFill(0);
            // An XYZ area gets lighting in 3D and never gets a rotation.
            if (is3DPlotArea)
            {
                extension.CreateDefaultLight(xyzPlotArea);
            }
            chart.Model.PlotAreas.Add(xyzPlotArea);
        }
        else if (plotAreaType == FarPoint.Excel.PlotAreaType.PiePlotArea || plotAreaType == FarPoint.Excel.PlotAreaType.DoughnutPlotArea)
        {
            PiePlotArea piePlotArea = CreatePiePlotArea(point, size);
            if (is3DPlotArea)
            {
                extension.CreateDefaultLight(piePlotArea);
            }
            else
            {
                ApplyDefaultRotation(piePlotArea);
            }
            if (plotAreaType == FarPoint.Excel.PlotAreaType.DoughnutPlotArea)
            {
                // A doughnut starts with a hole size of 0.1, which makes HoleSize greater than 0
                // and lets FindDonutPieArea pick it.
                piePlotArea.HoleSize = 0.1f;
            }
            chart.Model.PlotAreas.Add(piePlotArea);
        }
        else if (plotAreaType == FarPoint.Excel.PlotAreaType.SunburstPlotArea)
        {
            // Sunburst and treemap areas get the rotation whatever is3DPlotArea says, and they get
            // no lighting.
            SunburstPlotArea sunburstPlotArea = CreateSunburstPlotArea(point, size);
            chart.Model.PlotAreas.Add(sunburstPlotArea);
            ApplyDefaultRotation(sunburstPlotArea);
            sunburstPlotArea.BackWall.Fill = CreateBackFill(0);
        }
        else if (plotAreaType == FarPoint.Excel.PlotAreaType.TreemapPlotArea)
        {
            TreemapPlotArea treemapPlotArea = CreateTreemapPlotArea(point, size);
            chart.Model.PlotAreas.Add(treemapPlotArea);
            ApplyDefaultRotation(treemapPlotArea);
            treemapPlotArea.BackWall.Fill = CreateBackFill(0);
        }
        else if (plotAreaType == FarPoint.Excel.PlotAreaType.RadarPlotArea)
        {
            RadarPlotArea radarPlotArea = CreateRadarPlotArea(point, size);
            radarPlotArea.BackWall.Fill = CreateBackFill(0);
            // A radar area gets a back fill and, only in 2D, the default rotation.
            if (!is3DPlotArea)
            {
                ApplyDefaultRotation(radarPlotArea);
            }
            chart.Model.PlotAreas.Add(radarPlotArea);
        }
        return true;
    }

    /// <summary>
    /// Pie, sunburst and treemap areas get elevation -53 and rotation -1. Every other kind gets
    /// rotation -21 and elevation 15.
    /// </summary>
    private void ApplyDefaultRotation(PlotArea plotArea)
    {
        if (plotArea is PiePlotArea || plotArea is SunburstPlotArea || plotArea is TreemapPlotArea)
        {
            plotArea.Elevation = -53f;
            plotArea.Rotation = -1f;
            return;
        }
        plotArea.Rotation = -21f;
        plotArea.Elevation = 15f;
    }

    /// <summary>
    /// Returns a NoFill only when kind is above 0, and null for 0 or below. For example,
    /// CreateBackFill(0) gives null and CreateBackFill(1) gives a NoFill.
    /// </summary>
    private Fill CreateBackFill(int kind)
    {
        Fill fill = null;
        if (kind > 0)
        {
            fill = new NoFill();
        }
        return fill;
    }

    /// <summary>
    /// The third argument becomes the area's Vertical flag.
    /// </summary>
    private YPlotArea CreateYPlotArea(PointF location, SizeF size, bool vertical)
    {
        YPlotArea plotArea = new YPlotArea();
        plotArea.Location = location;
        plotArea.Size = size;
        plotArea.Vertical = vertical;
        return plotArea;
    }

    private PiePlotArea CreatePiePlotArea(PointF location, SizeF size)
    {
        PiePlotArea plotArea = new PiePlotArea();
        // Pie areas are always created with Clockwise set to true.
        plotArea.Clockwise = true;
        plotArea.Location = location;
        plotArea.Size = size;
        return plotArea;
    }

    private SunburstPlotArea CreateSunburstPlotArea(PointF location, SizeF size)
    {
        SunburstPlotArea plotArea = new SunburstPlotArea();
        plotArea.Location = location;
        plotArea.Size = size;
        return plotArea;
    }

    private TreemapPlotArea CreateTreemapPlotArea(PointF location, SizeF size)
    {
        TreemapPlotArea plotArea = new TreemapPlotArea();
        plotArea.Location = location;
        plotArea.Size = size;
        return plotArea;
    }

    private RadarPlotArea CreateRadarPlotArea(PointF location, SizeF size)
    {
        RadarPlotArea plotArea = new RadarPlotArea();
        plotArea.Location = location;
        plotArea.Size = size;
        return plotArea;
    }

    private XYPlotArea CreateXYPlotArea(PointF location, SizeF size)
    {
        XYPlotArea plotArea = new XYPlotArea();
        // The default X axis is added only if a new XYPlotArea has no X axis of its own, so no
        // axis is ever duplicated.
        if (plotArea.XAxes.Count == 0)
        {
            plotArea.XAxes.Add(new ValueAxis());
        }
        plotArea.Location = location;
        plotArea.Size = size;
        return plotArea;
    }

    private XYZPlotArea CreateXYZPlotArea(PointF location, SizeF size)
    {
        // XYZ areas get the same guard for both the X axis and the Z axis.
        XYZPlotArea plotArea = new XYZPlotArea();
        if (plotArea.XAxes.Count == 0)
        {
            plotArea.XAxes.Add(new ValueAxis());
        }
        if (plotArea.ZAxes.Count == 0)
        {
            plotArea.ZAxes.Add(new ValueAxis());
        }
        plotArea.Location = location;
        plotArea.Size = size;
        return plotArea;
    }

    /// <summary>
    /// Sets the back-wall border of the chart's first plot area and always returns true.
    /// </summary>
    public bool ExcelSetPlotAreaBorder(short index, int shapeIndex, FarPoint.Excel.BorderLine border, bool textMacroType)
    {
        FarPoint.Win.Spread.Chart.SpreadChart chart;
        if (Spread != null)
        {
            chart = Spread.Sheets[ResolveSheetIndex(index)].Charts[shapeIndex];
        }
        else
        {
            chart = ActiveSheet.Charts[shapeIndex];
        }

        // Nothing changes unless the chart is in 2D view and has at least one plot area. A chart
        // set to View3D by ExcelSetPlotAreaLayout keeps its border.
        if (chart != null && chart.Model != null && chart.Model.PlotAreas != null && chart.Model.PlotAreas.Count > 0 && chart.ViewType == ChartViewType.View2D)
        {
            // Only index 0 is used; any plot areas added after it keep their borders.
            PlotArea plotArea = chart.Model.PlotAreas[0];
            if (plotArea is YPlotArea)
            {
                (plotArea as YPlotArea).BackWall.Border = ToDefaultChartLine(border);
            }
            // The Y and sunburst checks are separate if statements, and the if/else chain starts
            // again at treemap. A later branch can therefore still run for an area an earlier
            // check already handled.
            if (plotArea is SunburstPlotArea)
            {
                (plotArea as SunburstPlotArea).BackWall.Border = ToDefaultChartLine(border);
            }
            if (plotArea is TreemapPlotArea)
            {
                (plotArea as TreemapPlotArea).BackWall.Border = ToDefaultChartLine(border);
            }
            else if (plotArea is XYPlotArea)
            {
                (plotArea as XYPlotArea).BackWall.Border = ToDefaultChartLine(border);
            }
            else if (plotArea is XYZPlotArea)
            {
                (plotArea as XYZPlotArea).BackWall.Border = ToDefaultChartLine(border);
            }
            else if (plotArea is RadarPlotArea)
            {
                (plotArea as RadarPlotArea).BackWall.Border = ToDefaultChartLine(border);
            }
        }
        return true;
    }

    /// <summary>
    /// Applies the Excel fill to the back wall of the first plot area, under the same 2D and
    /// non-empty conditions as ExcelSetPlotAreaBorder, and always returns true.
    /// </summary>
    public bool ExcelSetPlotAreaArea(short index, int shapeIndex, FarPoint.Excel.FillInfo areaInfo)
    {
        FarPoint.Win.Spread.Chart.SpreadChart chart;
        if (Spread != null)
        {
            chart = Spread.Sheets[ResolveSheetIndex(index)].Charts[shapeIndex];
        }
        else
        {
            chart = ActiveSheet.Charts[shapeIndex];
        }

        if (chart != null && chart.Model != null && chart.Model.PlotAreas != null && chart.Model.PlotAreas.Count > 0 && chart.ViewType == ChartViewType.View2D)
        {
            PlotArea plotArea = chart.Model.PlotAreas[0];
            if (plotArea is YPlotArea)
            {
                (plotArea as YPlotArea).BackWall.Fill = CreateFill(areaInfo);
            }
            if (plotArea is SunburstPlotArea)
            {
                (plotArea as SunburstPlotArea).BackWall.Fill = CreateFill(areaInfo);
            }
            if (plotArea is TreemapPlotArea)
            {
                (plotArea as TreemapPlotArea).BackWall.Fill = CreateFill(areaInfo);
            }
            else if (plotArea is XYPlotArea)
            {
                (plotArea as XYPlotArea).BackWall.Fill = CreateFill(areaInfo);
            }
            else if (plotArea is XYZPlotArea)
            {
                (plotArea as XYZPlotArea).BackWall.Fill = CreateFill(areaInfo);
            }
            else if (plotArea is RadarPlotArea)
            {
                (plotArea as RadarPlotArea).BackWall.Fill = CreateFill(areaInfo);
            }
        }
        return true;
    }

    /// <summary>
    /// Returns the first pie area whose HoleSize is exactly 0, or null. The out values hold the
    /// location and size of the last pie visited. For example, with a doughnut (hole 0.1) and then
    /// a solid pie, the solid pie and its own bounds are returned. With only a doughnut, the result
    /// is null but the doughnut's bounds are still returned.
    /// </summary>
    private PiePlotArea FindSolidPieArea(PlotAreaCollection plotAreas, out PointF location, out SizeF size)
    {
        location = default(PointF);
        size = default(SizeF);
        if (plotAreas == null)
        {
            return null;
        }

        foreach (PlotArea plotArea in plotAreas)
        {
            PiePlotArea pie = plotArea as PiePlotArea;
            if (pie == null)
            {
                continue;
            }
            location = pie.Location;
            size = pie.Size;
            if (pie.HoleSize == 0f)
            {
                return pie;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the first pie area that either has a hole above 0 or has a non-null series
    /// collection that is still empty, so a solid pie with no series yet can also be returned. As
    /// in FindSolidPieArea, the out values hold the bounds of the last pie checked, even when the
    /// result is null.
    /// </summary>
    private PiePlotArea FindDonutPieArea(PlotAreaCollection plotAreas, out PointF location, out SizeF size)
    {
        location = default(PointF);
        size = default(SizeF);
        if (plotAreas == null)
        {
            return null;
        }

        foreach (PlotArea plotArea in plotAreas)
        {
            PiePlotArea pie = plotArea as PiePlotArea;
            if (pie == null)
            {
                continue;
            }
            location = pie.Location;
            size = pie.Size;
            if (pie.HoleSize > 0f || (pie.Series != null && pie.Series.Count == 0))
            {
                return pie;
            }
        }
        return null;
    }

    /// <summary>
    /// This and the other Find helpers return the first match in collection order, or null for a
    /// null collection or when there is no match.
    /// </summary>
    private RadarPlotArea FindRadarPlotArea(PlotAreaCollection plotAreas)
    {
        if (plotAreas != null)
        {
            foreach (PlotArea plotArea in plotAreas)
            {
                if (plotArea is RadarPlotArea)
                {
                    return plotArea as RadarPlotArea;
                }
            }
        }
        return null;
    }

    private YPlotArea FindYPlotArea(PlotAreaCollection plotAreas)
    {
        if (plotAreas != null)
        {
            foreach (PlotArea plotArea in plotAreas)
            {
                if (plotArea is YPlotArea)
                {
                    return plotArea as YPlotArea;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// The out values stay at their defaults (an empty point and size) unless a sunburst area is
    /// found.
    /// </summary>
    private SunburstPlotArea FindSunburstPlotArea(PlotAreaCollection plotAreas, out PointF location, out SizeF size)
    {
        location = default(PointF);
        size = default(SizeF);
        if (plotAreas != null)
        {
            foreach (PlotArea plotArea in plotAreas)
            {
                SunburstPlotArea sunburst = plotArea as SunburstPlotArea;
                if (sunburst != null)
                {
                    location = sunburst.Location;
                    size = sunburst.Size;
                    return sunburst;
                }
            }
        }
        return null;
    }

    private TreemapPlotArea FindTreemapPlotArea(PlotAreaCollection plotAreas, out PointF location, out SizeF size)
    {
        location = default(PointF);
        size = default(SizeF);
        if (plotAreas != null)
        {
            foreach (PlotArea plotArea in plotAreas)
            {
                TreemapPlotArea treemap = plotArea as TreemapPlotArea;
                if (treemap != null)
                {
                    location = treemap.Location;
                    size = treemap.Size;
                    return treemap;
                }
            }
        }
        return null;
    }

    private XYPlotArea FindXYPlotArea(PlotAreaCollection plotAreas)
    {
        if (plotAreas != null)
        {
            foreach (PlotArea plotArea in plotAreas)
            {
                if (plotArea is XYPlotArea)
                {
                    return plotArea as XYPlotArea;
                }
            }
        }
        return null;
    }

    private XYZPlotArea FindXYZPlotArea(PlotAreaCollection plotAreas)
    {
        if (plotAreas != null)
        {
            foreach (PlotArea plotArea in plotAreas)
            {
                if (plotArea is XYZPlotArea)
                {
                    return plotArea as XYZPlotArea;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Forwards to ExcelSetSeries with a written order of 1.
    /// </summary>
    public bool ExcelSetSeires(short index, int shapeIndex, bool is3DPlotArea, FarPoint.Excel.SeriesCache seriesCache)
    {
        return ExcelSetSeries(index, shapeIndex, is3DPlotArea, seriesCache, 1);
    }

    /// <summary>
    /// Adds one series from the Excel cache to the chart and returns whether one was added. It
    /// returns false at once for a missing chart or a null cache. Unlike the other setters, it
    /// finds the sheet through GetSheetView.
    /// </summary>
    public bool ExcelSetSeries(short index, int shapeIndex, bool is3DPlotArea, FarPoint.Excel.SeriesCache seriesCache, int writtenOrder)
    {
        bool added = false;
        FarPoint.Win.Spread.SheetView sheet = GetSheetView(index);
        FarPoint.Win.Spread.Chart.SpreadChart chart = sheet.Charts[shapeIndex];
        if (chart == null || seriesCache == null)
        {
            return added;
        }

        // The type is kept in the shared seriesType field, which the gap check below reads after
        // the switch.
        seriesType = seriesCache.SeriesType;
        // An unnamed series gets a one-based name and is marked automatic. For example,
        // SeriesIndex 0 gives "Series1" and SeriesIndex 4 gives "Series5".
        if (string.IsNullOrEmpty(seriesCache.SeriesName))
        {
            seriesCache.SeriesName = "Series" + (seriesCache.SeriesIndex + 1).ToString();
            seriesCache.IsAutoSeries = true;
        }
        else
        {
            seriesCache.IsAutoSeries = false;
        }

        switch (seriesCache.SeriesType)
        {
            // Bar and Funnel share one helper.
            case FarPoint.Excel.SeriesType.Bar:
            case FarPoint.Excel.SeriesType.Funnel:
                added = AddFunnelSeries(index, sheet, chart, is3DPlotArea, seriesCache);
                break;
            case FarPoint.Excel.SeriesType.ClusteredBar:
                added = AddClusteredBarSeries(index, sheet, chart, is3DPlotArea, seriesCache);
                break;
            case FarPoint.Excel.SeriesType.StackedBar:
                added = AddStackedBarSeries(index, sheet, chart, is3DPlotArea, seriesCache);
                break;
            case FarPoint.Excel.SeriesType.Line:
                added = AddLineSeries(index, sheet, chart, is3DPlotArea, seriesCache);
                break;
            case FarPoint.Excel.SeriesType.StackedLine:
                added = AddStackedLineSeries(index, sheet, chart, is3DPlotArea, seriesCache);
                break;
            case FarPoint.Excel.SeriesType.Pie:
                added = AddPieSeriesToPlotArea(index, sheet, chart, is3DPlotArea, seriesCache);
                break;
            case FarPoint.Excel.SeriesType.Doughnut:
                added = AddPieSeriesWithHole(index, sheet, chart, is3DPlotArea, seriesCache);
                break;
            case FarPoint.Excel.SeriesType.Area:
                added = AddAreaSeriesToYPlotArea(index, sheet, chart, is3DPlotArea, seriesCache);
                break;
            case FarPoint.Excel.SeriesType.StackedArea:
                added = AddStackedAreaSeries(index, sheet, chart, is3DPlotArea, seriesCache);
                break;
            case FarPoint.Excel.SeriesType.XYPoint:
                added = AddXYPointSeries(index, sheet, chart, is3DPlotArea, seriesCache);
                break;
            case FarPoint.Excel.SeriesType.XYLine:
            case FarPoint.Excel.SeriesType.XYSmoothLine:
                added = AddXYLineSeries(index, sheet, chart, is3DPlotArea, seriesCache);
                break;
            case FarPoint.Excel.SeriesType.HighLowClose:
                added = AddHighLowCloseSeries(index, sheet, chart, is3DPlotArea, seriesCache);
                break;
            case FarPoint.Excel.SeriesType.OpenHighLowClose:
            case FarPoint.Excel.SeriesType.Candlestick:
                added = AddOpenHighLowCloseSeries(index, sheet, chart, is3DPlotArea, seriesCache);
                break;
            // Surface and wireframe series are never added, so the call returns false for them.
            case FarPoint.Excel.SeriesType.Surface:
            case FarPoint.Excel.SeriesType.SurfaceWireframe:
                added = false;
                break;
            case FarPoint.Excel.SeriesType.Bubble:
                added = AddBubbleSeries(index, sheet, chart, is3DPlotArea, seriesCache);
                break;
            case FarPoint.Excel.SeriesType.Radar:
            case FarPoint.Excel.SeriesType.RadarWithMarkers:
                added = AddRadarLineSeries(index, sheet, chart, is3DPlotArea, seriesCache);
                break;
            case FarPoint.Excel.SeriesType.RadarArea:
                added = TryAddRadarAreaSeries(index, sheet, chart, is3DPlotArea, seriesCache);
                break;
            // Volume stock series only record an import warning for this chart and add nothing.
            case FarPoint.Excel.SeriesType.VolumeHighLowClose:
            case FarPoint.Excel.SeriesType.VolumeOpenHighLowClose:
                AddImportChartWaring(true, chart.Name, index, shapeIndex);
                added = false;
                break;
            // Histogram and Pareto share one helper; the final flag is true only for Pareto.
            case FarPoint.Excel.SeriesType.Histogram:
                added = TryAddHistogramSeries(index, sheet, chart, is3DPlotArea, seriesCache, false);
                break;
            case FarPoint.Excel.SeriesType.Pareto:
                added = TryAddHistogramSeries(index, sheet, chart, is3DPlotArea, seriesCache, true);
                break;
            case FarPoint.Excel.SeriesType.Waterfall:
                added = TryAddWaterfallSeries(index, sheet, chart, is3DPlotArea, seriesCache);
                break;
            case FarPoint.Excel.SeriesType.Sunburst:
                added = TryAddSunburstSeries(index, sheet, chart, is3DPlotArea, seriesCache);
                break;
            // Box-whisker helpers are the only ones that also receive writtenOrder.
            case FarPoint.Excel.SeriesType.BoxWhisker:
                added = TryAddStandaloneBoxWhiskerSeries(index, sheet, chart, is3DPlotArea, seriesCache, writtenOrder);
                break;
            case FarPoint.Excel.SeriesType.BoxWhiskerGrouped:
                added = TryAddBoxWhiskerSeriesToGroup(index, sheet, chart, is3DPlotArea, seriesCache, writtenOrder);
                break;
            case FarPoint.Excel.SeriesType.Treemap:
                added = TryAddTreemapSeries(index, sheet, chart, is3DPlotArea, seriesCache);
                break;
        }

        // When UsesGapSetting accepts the type, EmptyValueMode is switched to Gaps. That shared
        // state stays set for later calls that do not change it.
        bool showEmptyAsGaps = false;
        if (UsesGapSetting(seriesType))
        {
            showEmptyAsGaps = true;
            EmptyValueMode = FarPoint.Win.Spread.Chart.EmptyValueStyle.Gaps;
        }

        // A new data setting is built and applied on every call after the switch, including calls
        // where no series was added.
        DataSetting = new FarPoint.Win.Spread.Chart.ChartDataSetting(EmptyValueMode, SkipHiddenValues, showEmptyAsGaps);
        chart.SetDataSetting(DataSetting, false);
        return added;
    }
}
