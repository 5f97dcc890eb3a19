/*
 * Copies chart settings from the FarPoint.Excel side onto Spread chart models: 3D view angles and
 * projection, wall borders and fills, the chart title, and the legend. Most public setters find
 * the target SpreadChart the same way, change its Model in place and return true. When Spread is
 * set, the sheet comes from Spread and ResolveSheetIndex; otherwise ActiveSheet is used and
 * sheetIndex is ignored. The title setters act on the first LabelArea, so ExcelSetChartTitle must
 * run before the title position, border and fill setters have anything to change. The legend
 * setters share GetOrCreateLegendArea, which adds a legend when none exists, and every border
 * conversion goes through CreateChartLine.
 */
using System;
using System.Drawing;
using System.IO;
using FarPoint.Excel;
using FarPoint.Win;
using FarPoint.Win.VirtualScrolling;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Chart;
using FarPoint.Excel.Chart;
using FarPoint.Win.Chart;

internal partial class ExcelChartAdapter : JalneFenChartReader2, JalneFenChartReader, JalneFenChartWriter2, JalneFenChartWriter, JalneFenChartWriter6, JalneFenChartWriter5, JalneFenChartWriter4, JalneFenChartReader4, JalneFenChartReader3, JalneFenChartReader7, JalneFenChartReader8, JalneFenChartReader9, JalneFenChartReader6, JalneFenChartWriter7, JalneFenChartReaderSetting, JalneFenChartWriterSupportCustomNames, JalneFenChartDesingTime
{
    #region IChartExcel

    /// <summary>
    /// Maps a stored 3D view (rotation, elevation, depth and distance) onto the plot area's
    /// Rotation, Elevation, Depth and Projection. Depth is derived from seriesType, and rotation is
    /// folded into the range the chosen projection expects. useQuadrantProjection selects between
    /// the quadrant scheme and the right-angle/perspective scheme.
    /// </summary>
    private void ApplyView3DSettings(PlotArea plotArea, Type seriesType, View3DInfo view3D, bool useQuadrantProjection)
    {
        float rotation = view3D.anRot;
        float elevation = view3D.anElev;

        // The depth percentage is scaled by a divisor that depends on the series type. pcDepth 100
        // gives 0.5 for bar, line, area and surface series, and 0.1 for every other type.
        float depth;
        if (seriesType == typeof(BarSeries) || seriesType == typeof(LineSeries) || seriesType == typeof(AreaSeries) || seriesType == typeof(XYZSurfaceSeries))
        {
            depth = view3D.pcDepth / 200f;
        }
        else
        {
            depth = view3D.pcDepth / 1000f;
        }

        // The quadrant scheme picks a projection for each 90-degree sector centred on the axes,
        // then rewrites rotation relative to that sector.
        if (useQuadrantProjection)
        {
            // Worked cases: 90 becomes -90 with orthogonal, 150 becomes 30 with oblique, 270
            // becomes 90 with orthogonal, and 330 becomes 30 with oblique. Anything below 45
            // (including negatives) or above 360 is negated with oblique, so 20 becomes -20.
            if (45 <= rotation && rotation < 135)
            {
                rotation *= -1;
                plotArea.Projection = new OrthogonalProjection();
            }
            else if (135 <= rotation && rotation < 225)
            {
                rotation = 180 - rotation;
                plotArea.Projection = new ObliqueProjection();
            }
            else if (225 <= rotation && rotation < 315)
            {
                rotation = 360 - rotation;
                plotArea.Projection = new OrthogonalProjection();
            }
            else if (315 <= rotation && rotation <= 360)
            {
                rotation = 360 - rotation;
                plotArea.Projection = new ObliqueProjection();
            }
            else
            {
                rotation *= -1;
                plotArea.Projection = new ObliqueProjection();
            }

            // The perspective flag replaces whichever projection the sector chose, but the
            // rewritten rotation is kept.
            if (view3D.FPerspective == 1)
            {
                // The distance is floored at 0.01 so a zero distance is never passed on. Values
                // above 100 are halved and then capped: 0 gives 0.01, 150 gives 75, and 300 gives
                // 100.
                float pcDist = Math.Max(0.01f, (float)view3D.pcDist);
                if (pcDist > 100)
                {
                    pcDist /= 2;
                    pcDist = Math.Min(100f, pcDist);
                } 

                PerspectiveProjection projection = new PerspectiveProjection(pcDist);
                plotArea.Projection = projection;
            }
        }
        else
        {
            // Right-angle axes use an oblique projection with the rotation shifted by half a turn,
            // so 20 becomes -160.
            if (view3D.RightAngle)
            {
                rotation -= 180; //right angle axis
                plotArea.Projection = new ObliqueProjection();
            }
            else
            {
                // Without right-angle axes the chart is always drawn in perspective at half the
                // stored distance, floored at 0.01 (pcDist 60 gives 30).
                float distance = Math.Max(0.01f, view3D.pcDist / 2f);

                PerspectiveProjection projection = new PerspectiveProjection(distance);
                plotArea.Projection = projection;

                // Rotations below 180 are negated and the rest are measured back from 360: 30
                // becomes -30, and 200 becomes 160.
                if (rotation < 180)
                {
                    rotation *= -1;
                }
                else
                {
                    rotation = 360 - rotation;
                }
            }
        }

        // These are assigned last so each branch above only has to settle the local values.
        plotArea.Elevation = elevation;
        plotArea.Rotation = rotation;
        plotArea.Depth = depth;
    }

    /// <summary>
    /// Sets the border line of the walls chosen by the wallType flags on every plot area of the
    /// chart that has walls. A null border converts to a null line and leaves all walls unchanged;
    /// the method returns true either way.
    /// </summary>
    public bool ExcelSetWallBorder(short sheetIndex, int chartIndex, WallType wallType, BorderLine border)
    {
        // Resolves the sheet through ResolveSheetIndex when Spread is set; otherwise the chart
        // comes from ActiveSheet and sheetIndex is unused. The same lookup is repeated in most
        // setters below.
        SpreadChart spreadChart = null;
        if (Spread != null)
        {
            spreadChart = Spread.Sheets[ResolveSheetIndex(sheetIndex)].Charts[chartIndex];
        }
        else
        {
            spreadChart = ActiveSheet.Charts[chartIndex];
        }
        Line line = ToDefaultChartLine(border);
        if (line != null && spreadChart.Model != null && spreadChart.Model.PlotAreas != null && spreadChart.Model.PlotAreas.Count > 0)
        {
            // Each plot area is handled by its concrete type; plot areas matching none of the
            // tested types are skipped.
            foreach (PlotArea plotArea in spreadChart.Model.PlotAreas)
            {
                if (plotArea is YPlotArea)
                {
                    YPlotArea yPlotArea = plotArea as YPlotArea;
                    if (yPlotArea.SideWall != null && (wallType & WallType.Side) == WallType.Side)
                    {
                        yPlotArea.SideWall.Border = line;
                    }
                    // Because of the else, the bottom wall is considered only when the back-wall
                    // branch is not taken, and only for WallType.None. None also matches neither
                    // flag test, so None styles the bottom wall alone.
                    if (yPlotArea.BackWall != null && (wallType & WallType.Back) == WallType.Back)
                    {
                        yPlotArea.BackWall.Border = line;
                    }
                    else if (yPlotArea.BottomWall != null && wallType == WallType.None)
                    {
                        yPlotArea.BottomWall.Border = line;
                    }
                }
                else if (plotArea is XYPlotArea)
                {
                    XYPlotArea xYPlotArea = plotArea as XYPlotArea;
                    if (xYPlotArea.SideWall != null && (wallType & WallType.Side) == WallType.Side)
                    {
                        xYPlotArea.SideWall.Border = line;
                    }
                    if (xYPlotArea.BackWall != null && (wallType & WallType.Back) == WallType.Back)
                    {
                        xYPlotArea.BackWall.Border = line;
                    }
                    else if (xYPlotArea.BottomWall != null && wallType == WallType.None)
                    {
                        xYPlotArea.BottomWall.Border = line;
                    }
                }
                else if (plotArea is XYZPlotArea)
                {
                    XYZPlotArea xYZPlotArea = plotArea as XYZPlotArea;
                    if (xYZPlotArea.SideWall != null && (wallType & WallType.Side) == WallType.Side)
                    {
                        xYZPlotArea.SideWall.Border = line;
                    }
                    if (xYZPlotArea.BackWall != null && (wallType & WallType.Back) == WallType.Back)
                    {
                        xYZPlotArea.BackWall.Border = line;
                    }
                    else if (xYZPlotArea.BottomWall != null && wallType == WallType.None)
                    {
                        xYZPlotArea.BottomWall.Border = line;
                    }
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Applies the fill built from fillInfo to the selected walls. The back wall is filled only
    /// while it has no fill, so the first fill applied to it wins. Sunburst, treemap and radar plot
    /// areas have only their back wall considered.
    /// </summary>
    public bool ExcelSetWallArea(short sheetIndex, int chartIndex, WallType wallType, FillInfo fillInfo)
    {
        SpreadChart spreadChart = null;
        if (Spread != null)
        {
            spreadChart = Spread.Sheets[ResolveSheetIndex(sheetIndex)].Charts[chartIndex];
        }
        else
        {
            spreadChart = ActiveSheet.Charts[chartIndex];
        }

        // A null fill from CreateFill skips all walls and leaves existing fills in place.
        Fill fill = this.CreateFill(fillInfo);

        if (fill != null && spreadChart.Model != null && spreadChart.Model.PlotAreas != null && spreadChart.Model.PlotAreas.Count > 0)
        {
            foreach (PlotArea plotArea in spreadChart.Model.PlotAreas)
            {
                if (plotArea is YPlotArea)
                {
                    YPlotArea yPlotArea = plotArea as YPlotArea;
                    if (yPlotArea.SideWall != null && (wallType & WallType.Side) == WallType.Side)
                    {
                        yPlotArea.SideWall.Fill = fill;
                    }
                    // The Fill == null test keeps any fill already on the back wall. With
                    // WallType.None the bottom-wall branch runs instead, as in ExcelSetWallBorder.
                    if (yPlotArea.BackWall != null && yPlotArea.BackWall.Fill == null && (wallType & WallType.Back) == WallType.Back)
                    {
                        yPlotArea.BackWall.Fill = fill;
                    }
                    else if (yPlotArea.BottomWall != null && wallType == WallType.None)
                    {
                        yPlotArea.BottomWall.Fill = fill;
                    }
                }
                else if (plotArea is SunburstPlotArea)
                {
                    SunburstPlotArea sunburstPlotArea = plotArea as SunburstPlotArea;
                    if (sunburstPlotArea.BackWall != null && sunburstPlotArea.BackWall.Fill == null && (wallType & WallType.Back) == WallType.Back)
                    {
                        sunburstPlotArea.BackWall.Fill = fill;
                    }
                }
                else if (plotArea is TreemapPlotArea)
                {
                    TreemapPlotArea treemapPlotArea = plotArea as TreemapPlotArea;
                    if (treemapPlotArea.BackWall != null && treemapPlotArea.BackWall.Fill == null && (wallType & WallType.Back) == WallType.Back)
                    {
                        treemapPlotArea.BackWall.Fill = fill;
                    }
                }
                else if (plotArea is XYPlotArea)
                {
                    XYPlotArea xYPlotArea = plotArea as XYPlotArea;
                    if (xYPlotArea.SideWall != null && (wallType & WallType.Side) == WallType.Side)
                    {
                        xYPlotArea.SideWall.Fill = fill;
                    }
                    if (xYPlotArea.BackWall != null && xYPlotArea.BackWall.Fill == null && (wallType & WallType.Back) == WallType.Back)
                    {
                        xYPlotArea.BackWall.Fill = fill;
                    }
                    else if (xYPlotArea.BottomWall != null && wallType == WallType.None)
                    {
                        xYPlotArea.BottomWall.Fill = fill;
                    }
                }
                else if (plotArea is XYZPlotArea)
                {
                    XYZPlotArea xYZPlotArea = plotArea as XYZPlotArea;
                    if (xYZPlotArea.SideWall != null && (wallType & WallType.Side) == WallType.Side)
                    {
                        xYZPlotArea.SideWall.Fill = fill;
                    }
                    if (xYZPlotArea.BackWall != null && xYZPlotArea.BackWall.Fill == null && (wallType & WallType.Back) == WallType.Back)
                    {
                        xYZPlotArea.BackWall.Fill = fill;
                    }
                    else if (xYZPlotArea.BottomWall != null && wallType == WallType.None)
                    {
                        xYZPlotArea.BottomWall.Fill = fill;
                    }
                }
                else if (plotArea is RadarPlotArea)
                {
                    RadarPlotArea radarPlotArea = plotArea as RadarPlotArea;
                    if (radarPlotArea.BackWall != null && radarPlotArea.BackWall.Fill == null && (wallType & WallType.Back) == WallType.Back)
                    {
                        radarPlotArea.BackWall.Fill = fill;
                    }
                }
            }
        }

        return true;
    }
    /// <summary>
    /// Accepts the default-wall call without changing the chart and reports success.
    /// </summary>
    public bool ExcelSetDefaultWall(short sheetIndex, int chartIndex, FarPoint.Excel.WallType wallType) 
    { 
        return true; 
    }
    /// <summary>
    /// Convenience overload for a horizontal, unrotated title.
    /// </summary>
    public bool ExcelSetChartTitle(short sheetIndex, int chartIndex, string formula, BinaryReader reader, string text, Font font, Color color)
    {
        return ExcelSetChartTitle(sheetIndex, chartIndex, formula, reader, text, font, color, TextVerticalType.Horizontal, 0);
    }

    /// <summary>
    /// Adds a new LabelArea as the chart title. A formula string or binary formula record binds the
    /// title to a data field; otherwise the literal text is used. It returns false only when none
    /// of the three sources is given, and a null chart still yields true.
    /// </summary>
    public bool ExcelSetChartTitle(short sheetIndex, int chartIndex, string formula, BinaryReader reader, string text, Font font, Color color, TextVerticalType vt, int rotAngle)
    {
        if (string.IsNullOrEmpty(text) && string.IsNullOrEmpty(formula) && reader == null)
        { 
            //e.g Excludes the illegally defined title object
            return false;
        }
        // Unlike the other setters, this one gets its sheet from GetSheetView rather than from
        // Spread or ActiveSheet.
        SheetView sheetView = GetSheetView(sheetIndex);

        SpreadChart spreadChart = sheetView.Charts[chartIndex];

        if (spreadChart != null)
        {
            LabelArea labelArea = new LabelArea();

            if (!string.IsNullOrEmpty(formula) || reader != null)
            {
                // Any text supplied is ignored on this path, because the data field supplies the
                // displayed title.
                labelArea.TextDataSource = CreateTitleDataField(sheetIndex, sheetView, formula, reader);
            }
            else
            { 
                labelArea.Text = text; 
            }
            labelArea.TextFont = font;
            labelArea.TextFill = CreateSolidFill(color);
            labelArea.TextDirection = ToTextDirection(vt);
            labelArea.TextRotationAngle = rotAngle;
            // Each call appends another label area, but the title position, border and fill
            // setters style only the first one in the list.
            spreadChart.Model.LabelAreas.Add(labelArea);
        }
        return true;
    }

    /// <summary>
    /// Inverse of ToTextDirection for its seven named cases; any other direction maps to
    /// Horizontal.
    /// </summary>
    private TextVerticalType ToVerticalTextType(TextDirection direction)
    {
        switch (direction)
        {
            case TextDirection.Horizontal:
                return TextVerticalType.Horizontal; //0

            case TextDirection.RotateCounterclockwise:
                return TextVerticalType.RotateCounterclockwise;  //4

            case TextDirection.RotateAllText90:
                return TextVerticalType.RotateTextDown;  //1

            case TextDirection.RotateAllText270:
                return TextVerticalType.RotateTextUp; //2

            case TextDirection.StackedTextArea:
                return TextVerticalType.Stacked; //3

            case TextDirection.Rotate270:
                return TextVerticalType.RotateText270; //6

            case TextDirection.Rotate90:
                return TextVerticalType.RotateDown; //5

            default:
                return TextVerticalType.Horizontal; //0
        }
    }
    
    /// <summary>
    /// Maps each of the seven named vertical-text values to a TextDirection, for example RotateDown
    /// to Rotate90 and RotateTextDown to RotateAllText90. Unknown values fall back to Horizontal.
    /// </summary>
    private TextDirection ToTextDirection(TextVerticalType verticalType)
    {
        switch(verticalType)
        {
            case TextVerticalType.Horizontal:
                return TextDirection.Horizontal; //0

            case TextVerticalType.RotateTextDown:
                return TextDirection.RotateAllText90;  //3

            case TextVerticalType.RotateTextUp:
                return TextDirection.RotateAllText270; //4

            case TextVerticalType.Stacked:
                return TextDirection.StackedTextArea; //5

            case TextVerticalType.RotateCounterclockwise:
                return TextDirection.RotateCounterclockwise; //1

            case TextVerticalType.RotateDown:
                return TextDirection.Rotate90; //2

            case TextVerticalType.RotateText270:
                return TextDirection.Rotate270; //6

            default:
                return TextDirection.Horizontal; //0
        }
    }

    /// <summary>
    /// Builds a text data field keyed by ChartTitleKey, and a non-empty formula string takes
    /// precedence over the binary reader. Returns null when ResolveSpread yields null or neither
    /// source is given.
    /// </summary>
    private SeriesDataField CreateTitleDataField(short sheetIndex, SheetView sheetView, string formulaText, BinaryReader reader)
    {
        SeriesDataField dataField = null;
        RalraNo ralraNo = ResolveSpread(sheetView);
        if (ralraNo != null)
        {
            if (!string.IsNullOrEmpty(formulaText))
            {
                string formula = this.ParseSeriesFormulaText(sheetIndex, sheetView, formulaText);
                dataField = new SeriesDataField(ralraNo, ChartTitleKey, formula, SegmentDataType.Text);
            }
            else if (reader != null)
            {
                string formula2 = this.GetSeriesFormulaTextFromBinary(sheetIndex, sheetView, reader);
                dataField = new SeriesDataField(ralraNo, ChartTitleKey, formula2, SegmentDataType.Text);
            }
        }
        return dataField;
    }

    /// <summary>
    /// Positions the first title with top-centre alignment, treating the incoming location as the
    /// title's left edge and converting it to a centre point. Returns true whether or not a title
    /// exists.
    /// </summary>
    public bool ExcelSetChartTitlePostion(short sheetIndex, int chartIndex, PointF location, SizeF size)
    {
        //This is an example that center the ChartTitle horizontally
        //                       and align to the top of the chart
        SpreadChart spreadChart = null;
        if (Spread != null)
        {
            spreadChart = Spread.Sheets[ResolveSheetIndex(sheetIndex)].Charts[chartIndex];
        }
        else
        {
            spreadChart = ActiveSheet.Charts[chartIndex];
        }

        if (spreadChart.Model != null && spreadChart.Model.LabelAreas != null &&
            spreadChart.Model.LabelAreas.Count > 0)
        {   // work with first title only
            LabelArea labelArea = spreadChart.Model.LabelAreas[0];

            //align to the top center
            labelArea.AlignmentX = 0.5f;
            labelArea.AlignmentY = 0.0f;

            // (0.5, 0.02) is the default spot that is also written below, so only other locations
            // count as custom.
            bool hasCustomLocation = !location.Equals(new PointF(0.5f, 0.02f));

            // An empty size is measured from the rendered title, as a fraction of the chart size.
            if (size.IsEmpty)
            {
                size = this.MeasureChartTitleSize(spreadChart, 0);
            }

            //move to the center:  left + w/2
            float width = size.IsEmpty ? 0f : size.Width;

            // The centre is the left edge plus half the width, so location (0.3, 0.05) with width
            // 0.2 gives (0.4, 0.05). A negative Y is clamped to 0.
            float x = location.X + width / 2;
            float y = location.Y >= 0 ? location.Y : 0f;

            // The default is written first. A location that is not custom, or for which
            // LabelArea.m_d returns false, leaves the title at this spot.
            labelArea.LocationInternal = new PointF(0.5f, 0.02f);

            if (hasCustomLocation && LabelArea.m_d(new PointF(x, y)))
            {
                labelArea.LocationInternal = new PointF(x, y);
            }
        }
        return true;
    }

    /// <summary>
    /// Returns the rendered size of the label area at index as a fraction of the chart bounds; a
    /// 120-pixel-wide title in a 400-pixel-wide chart gives width 0.3. A null chart, empty bounds
    /// or a zero-sized label give zero components.
    /// </summary>
    private SizeF MeasureChartTitleSize(SpreadChart chart, int index)
    {
        SizeF result = default(SizeF);
        if (chart != null)
        {
            RectangleF bounds = new RectangleF(chart.Location, chart.Size);
            if (bounds.IsEmpty)
            {
                return result;
            }
            // The 1x1 bitmap only supplies a Graphics object for layout measurement; nothing is
            // drawn onto it.
            Bitmap image = new Bitmap(1, 1);
            Graphics graphics = Graphics.FromImage(image);
            RectangleF rectangleF;
            // Uses the renderer that matches the chart's view type, so 2D and 3D charts are
            // measured by the layout they are drawn with.
            if (chart.ViewType == ChartViewType.Chart2D)
            {
                Chart2DRenderer chart2DRenderer = new Chart2DRenderer();
                rectangleF = chart2DRenderer.GetLabelAreaRectangle(graphics, bounds, chart.Model, index);
            }
            else
            {
                Chart3DRenderer chart3DRenderer = new Chart3DRenderer();
                rectangleF = chart3DRenderer.GetLabelAreaRectangle(graphics, bounds, chart.Model, index);
            }
            image.Dispose();
            graphics.Dispose();
            // Zero or negative rectangle sizes leave that component at 0 instead of dividing.
            if (rectangleF.Width > 0f)
            {
                result.Width = rectangleF.Width / bounds.Width;
            }
            if (rectangleF.Height > 0f)
            {
                result.Height = rectangleF.Height / bounds.Height;
            }
        }
        return result;
    }

    /// <summary>
    /// Converts border to a chart line and sets it on the first title. Nothing changes when there
    /// is no title yet or the border is null.
    /// </summary>
    public bool ExcelSetChartTitleBorder(short sheetIndex, int chartIndex, BorderLine border, bool isAuto)
    {
        SpreadChart spreadChart = null;
        if (Spread != null)
        {
            spreadChart = Spread.Sheets[ResolveSheetIndex(sheetIndex)].Charts[chartIndex];
        }
        else
        {
            spreadChart = ActiveSheet.Charts[chartIndex];
        }

        if (spreadChart.Model.LabelAreas.Count > 0 && border != null)
        {
            LabelArea la = spreadChart.Model.LabelAreas[0];            
            la.Border = this.ToDefaultChartLine(border);
        }
        return true;
    }

    /// <summary>
    /// Fills the first title with the converted fill; a null fill from CreateFill keeps the current
    /// one.
    /// </summary>
    public bool ExcelSetChartTitleArea(short sheetIndex, int chartIndex, FillInfo fillInfo)
    {
        SpreadChart spreadChart = null;
        if (Spread != null)
        {
            spreadChart = Spread.Sheets[ResolveSheetIndex(sheetIndex)].Charts[chartIndex];
        }
        else
        {
            spreadChart = ActiveSheet.Charts[chartIndex];
        }

        if (spreadChart.Model.LabelAreas.Count > 0)
        {
            LabelArea la = spreadChart.Model.LabelAreas[0];
            Fill fill = this.CreateFill(fillInfo);
            if (fill != null)
            {
                la.Fill = fill;
            }
        }
        return true;
    }

    /// <summary>
    /// Removes every legend from the chart. A later legend setter adds a fresh legend through
    /// GetOrCreateLegendArea, so the order of calls decides whether a legend exists.
    /// </summary>
    public bool ExcelSetNoLegend(short sheetIndex, int chartIndex)
    {
        SpreadChart spreadChart = null;
        if (Spread != null)
        {
            spreadChart = Spread.Sheets[ResolveSheetIndex(sheetIndex)].Charts[chartIndex];
        }
        else
        {
            spreadChart = ActiveSheet.Charts[chartIndex];
        }

        if (spreadChart.Model != null && spreadChart.Model.LegendAreas != null)
        {
            spreadChart.Model.LegendAreas.Clear();
        }
        return true;
    }

    /// <summary>
    /// Sets the overlay and manual-layout flags on the first legend, creating one if the list is
    /// empty.
    /// </summary>
    public bool ExcelSetChartLegendLayoutInfo(short sheetIndex, int chartIndex, bool overlay, bool manualLayout)
    {
        SpreadChart spreadChart = null;
        if (Spread != null)
        {
            spreadChart = Spread.Sheets[ResolveSheetIndex(sheetIndex)].Charts[chartIndex];
        }
        else
        {
            spreadChart = ActiveSheet.Charts[chartIndex];
        }

        if (spreadChart.Model != null && spreadChart.Model.LegendAreas != null)
        {
            LegendArea legendArea = GetOrCreateLegendArea(spreadChart.Model.LegendAreas, true);
            if (legendArea != null)
            {
                legendArea.Overlay = overlay;
                legendArea.ManualLayout = manualLayout;
            }
        }

        return true;
    }

    /// <summary>
    /// Sets the legend font and a solid text fill built from color on the first legend, creating
    /// the legend when it is missing.
    /// </summary>
    public bool ExcelSetLegendFont(short sheetIndex, int chartIndex, Font font, Color color)
    {
        SpreadChart spreadChart = null;
        if (Spread != null)
        {
            spreadChart = Spread.Sheets[ResolveSheetIndex(sheetIndex)].Charts[chartIndex];
        }
        else
        {
            spreadChart = ActiveSheet.Charts[chartIndex];
        }

        Fill fill = this.CreateSolidFill(color);
        if (spreadChart.Model != null && spreadChart.Model.LegendAreas != null)
        {
            LegendArea legendArea = GetOrCreateLegendArea(spreadChart.Model.LegendAreas, true);
            if (legendArea != null)
            {
                legendArea.TextFont = font;
                legendArea.TextFill = fill;
            }
        }
        return true;
    }

    /// <summary>
    /// Defaults manualLayout to true.
    /// </summary>
    public bool ExcelSetLegendPosition(short sheetIndex, int chartIndex, PointF location, SizeF size, FarPoint.Excel.LegendPosition position, bool vertical)
    {
        return ExcelSetLegendPosition(sheetIndex, chartIndex, location, size, position, vertical, true);
    }

    /// <summary>
    /// Defaults alignment to Center.
    /// </summary>
    public bool ExcelSetLegendPosition(short sheetIndex, int chartIndex, PointF location, SizeF size, FarPoint.Excel.LegendPosition position, bool vertical, bool manualLayout)
    {
        return ExcelSetLegendPosition(sheetIndex, chartIndex, location, size, position, LegendPositionAlign.Center, vertical, manualLayout);
    }

    /// <summary>
    /// Places the first legend, creating it if needed, by converting the incoming left-edge
    /// location into a centre point kept inside the chart. It then maps the position value to
    /// LegendPos and returns true.
    /// </summary>
    public bool ExcelSetLegendPosition(short sheetIndex, int chartIndex, PointF location, SizeF size, FarPoint.Excel.LegendPosition position, FarPoint.Excel.LegendPositionAlign align, bool vertical, bool manualLayout)
    {
        SpreadChart spreadChart = null;
        if (Spread != null)
        {
            spreadChart = Spread.Sheets[ResolveSheetIndex(sheetIndex)].Charts[chartIndex];
        }
        else
        {
            spreadChart = ActiveSheet.Charts[chartIndex];
        }

        if (spreadChart.Model != null && spreadChart.Model.LegendAreas != null)
        {
            LegendArea legendArea = GetOrCreateLegendArea(spreadChart.Model.LegendAreas, true);
            if (legendArea != null)
            {
                // Set before the position switch, because Corner and Bottom override it with
                // false.
                legendArea.Vertical = vertical;

                // This is an example that center the legend horizontally
                legendArea.AlignmentX = 0.5f;

                // The measured size is a fraction of the chart size, as with the title.
                if (size.IsEmpty)
                {
                    size = this.MeasureLegendSize(spreadChart, 0);
                }

                float width = size.IsEmpty ? 0f : size.Width;

                // The centre is the left edge plus half the width, clamped to the chart. X 0.9
                // with width 0.3 gives 1.05, so x becomes 0.85, while X 0.2 with width 0.3 gives
                // 0.35. A centre at or left of 0 (X 0, width 0) falls back to 0.9.
                float x = location.X;
                if (location.X + width / 2 > 1f)
                {
                    x = 1f - width/2;
                }
                else if (location.X + width / 2 > 0)
                {
                    x = location.X + width/2;
                }
                else
                {
                    x = 0.9f;
                }

                // A Y at or below 0 falls back to the vertical centre, 0.5.
                float y = location.Y > 0 ? location.Y : 0.5f;

                // If assigning the computed point throws, the legend goes to (0.98, 0.5) instead.
                // manualLayout writes Location; otherwise LocationInternal is written.
                try
                {
                    if (manualLayout)
                    {
                        legendArea.Location = new PointF(x, y);
                    }
                    else
                    {
                        legendArea.LocationInternal = new PointF(x, y);
                    }
                }
                catch
                {
                    if (manualLayout)
                    {
                        legendArea.Location = new PointF(0.98f, 0.5f);
                    }
                    else
                    {
                        legendArea.LocationInternal = new PointF(0.98f, 0.5f);
                    }
                }

                // Corner maps to BottomLeft and Left to TopLeft, and Top becomes TopLeft when
                // align is BottomMax. Any other position leaves LegendPos as it was.
                switch (position)
                {
                    case LegendPosition.Corner:
                        legendArea.LegendPos = LegendPos.BottomLeft;
                        legendArea.Vertical = false;
                        break;

                    case LegendPosition.Bottom:
                        legendArea.LegendPos = LegendPos.Bottom;
                        legendArea.Vertical = false;
                        break;

                    case LegendPosition.Right:
                        legendArea.LegendPos = LegendPos.Right;
                        break;

                    case LegendPosition.Top:
                        legendArea.LegendPos = LegendPos.Top;
                        if (align == LegendPositionAlign.BottomMax)
                            legendArea.LegendPos = LegendPos.TopLeft; // made top horizontal legend at the top left corner
                        break;

                    case LegendPosition.Left:                        
                        legendArea.LegendPos = LegendPos.TopLeft;
                        break;

                    default:
                        break;
                }
            }
        }
        return true;
    }        
       
    /// <summary>
    /// Measures the legend rectangle the same way MeasureChartTitleSize measures the title, except
    /// that the guards test the chart bounds rather than the measured rectangle.
    /// </summary>
    private SizeF MeasureLegendSize(SpreadChart chart, int index)
    {
        SizeF result = default(SizeF);
        if (chart != null)
        {
            RectangleF bounds = new RectangleF(chart.Location, chart.Size);
            if (bounds.IsEmpty)
            {
                return result;
            }
            Bitmap image = new Bitmap(1, 1);
            Graphics graphics = Graphics.FromImage(image);
            RectangleF rectangleF;
            if (chart.ViewType == ChartViewType.Chart2D)
            {
                Chart2DRenderer chart2DRenderer = new Chart2DRenderer();
                rectangleF = chart2DRenderer.GetLegendAreaRectangle(graphics, bounds, chart.Model, index);
            }
            else
            {
                Chart3DRenderer chart3DRenderer = new Chart3DRenderer();
                rectangleF = chart3DRenderer.GetLegendAreaRectangle(graphics, bounds, chart.Model, index);
            }
            image.Dispose();
            graphics.Dispose();
            if (bounds.Width > 0f)
            {
                result.Width = rectangleF.Width / bounds.Width;
            }
            if (bounds.Height > 0f)
            {
                result.Height = rectangleF.Height / bounds.Height;
            }
        }
        return result;
    }

    /// <summary>
    /// Sets the converted border on the first legend; the create call guarantees that index 0
    /// exists before it is written. A null border changes nothing.
    /// </summary>
    public bool ExcelSetLegendBorder(short sheetIndex, int chartIndex, BorderLine border, bool isAuto)
    {
        SpreadChart spreadChart = null;
        if (Spread != null)
        {
            spreadChart = Spread.Sheets[ResolveSheetIndex(sheetIndex)].Charts[chartIndex];
        }
        else
        {
            spreadChart = ActiveSheet.Charts[chartIndex];
        }

        if (border != null && spreadChart.Model != null && spreadChart.Model.LegendAreas != null)
        {
            LegendArea legendArea = GetOrCreateLegendArea(spreadChart.Model.LegendAreas, true);
            if (legendArea != null)
            {
                spreadChart.Model.LegendAreas[0].Border = this.ToDefaultChartLine(border);
            }
        }

        return true;
    }

    /// <summary>
    /// Replaces the first legend's fill with the one converted from fillInfo, creating the legend
    /// when none exists. Unlike the title fill, a null result is assigned too.
    /// </summary>
    public bool ExcelSetLegendArea(short sheetIndex, int chartIndex, FillInfo fillInfo)
    {
        SpreadChart spreadChart = null;
        if (Spread != null)
        {
            spreadChart = Spread.Sheets[ResolveSheetIndex(sheetIndex)].Charts[chartIndex];
        }
        else
        {
            spreadChart = ActiveSheet.Charts[chartIndex];
        }

        if (spreadChart.Model != null && spreadChart.Model.LegendAreas != null)
        {
            LegendArea legendArea = GetOrCreateLegendArea(spreadChart.Model.LegendAreas, true);
            if (legendArea != null)
            {
                legendArea.Fill = this.CreateFill(fillInfo);
            }
        }

        return true;
    }

    /// <summary>
    /// Every caller in this code passes create as true, so a non-null collection gets a legend
    /// added when empty and its first entry returned. A null collection returns null.
    /// </summary>
    private LegendArea GetOrCreateLegendArea(LegendAreaCollection legendAreas, bool create)
    {
        if (legendAreas == null)
        {
            return null;
        }
        if (legendAreas.Count == 0 && create)
        {
            LegendArea legendArea = new LegendArea();
            legendAreas.Add(legendArea);
        }
        return legendAreas[0];
    }

    /// <summary>
    /// Converts a border, using a fixed fallback colour when the border's colour is empty.
    /// </summary>
    private Line ToDefaultChartLine(BorderLine border)
    {
        return this.CreateChartLine(border, false, Color.FromArgb(79, 129, 189));
    }

    /// <summary>
    /// Converts a border description into a chart line: null gives null, style None gives NoLine,
    /// and anything else gives an EnhancedSolidLine. The line's arrow, cap, join, dash and compound
    /// settings are then mapped case by case.
    /// </summary>
    private Line CreateChartLine(BorderLine border, bool keepLineColor, Color defaultColor)
    {
        Line result = null;
        if (border != null && border.Style == LineStyle.None)
        {
            result = new NoLine();
        }
        else if (border != null)
        {
            // The width is floored and capped: 0 or less becomes 0.75, 5 becomes 3, and 1.5 stays
            // 1.5.
            float width = (border.Width <= 0f) ? 0.75f : Math.Min(3f, border.Width);
            // With keepLineColor the border colour is used even when empty; otherwise an empty
            // colour falls back to defaultColor.
            Color lineColor = keepLineColor ? border.LineColor : (border.LineColor.IsEmpty ? defaultColor : border.LineColor);

            // The constructor values act as defaults. Any arrow, cap, join or compound value not
            // listed in the switches below keeps NoArrow, Flat, Round or Single.
            EnhancedSolidLine solidLine = new EnhancedSolidLine(lineColor, width, CompoundType.Single, DashType.Solid, CapType.Flat,
                JoinType.Round, ArrowType.NoArrow, ArrowType.NoArrow, 4, 4);
            // Arrow sizes are copied as given; only the arrow shapes are translated below.
            solidLine.BeginArrowSize = border.StartArrowSize;
            solidLine.EndArrowSize = border.EndArrowSize;
            switch (border.StartArrowType)
            {
                case LineStartEndType.Diamond:
                    solidLine.BeginArrowType = ArrowType.Diamond;
                    break;
                case LineStartEndType.Oval:
                    solidLine.BeginArrowType = ArrowType.Oval;
                    break;
                case LineStartEndType.None:
                    solidLine.BeginArrowType = ArrowType.NoArrow;
                    break;
                case LineStartEndType.Stealth:
                    solidLine.BeginArrowType = ArrowType.Stealth;
                    break;
                case LineStartEndType.Triangle:
                    solidLine.BeginArrowType = ArrowType.Triangle;
                    break;
                case LineStartEndType.Arrow:
                    solidLine.BeginArrowType = ArrowType.Block;
                    break;
            }
            switch (border.EndArrowType)
            {
                case LineStartEndType.Diamond:
                    solidLine.EndArrowType = ArrowType.Diamond;
                    break;
                case LineStartEndType.Oval:
                    solidLine.EndArrowType = ArrowType.Oval;
                    break;
                case LineStartEndType.None:
                    solidLine.EndArrowType = ArrowType.NoArrow;
                    break;
                case LineStartEndType.Stealth:
                    solidLine.EndArrowType = ArrowType.Stealth;
                    break;
                case LineStartEndType.Triangle:
                    solidLine.EndArrowType = ArrowType.Triangle;
                    break;
                case LineStartEndType.Arrow:
                    solidLine.EndArrowType = ArrowType.Block;
                    break;
            }
            switch (border.CapType)
            {
                case LineCapType.Round:
                    solidLine.CapType = CapType.Round;
                    break;
                case LineCapType.Flat:
                    solidLine.CapType = CapType.Flat;
                    break;
                case LineCapType.Square:
                    solidLine.CapType = CapType.Square;
                    break;
            }
            switch (border.JoinType)
            {
                case LineJoinType.Round:
                    solidLine.JoinType = JoinType.Round;
                    break;
                case LineJoinType.Bevel:
                    solidLine.JoinType = JoinType.Bevel;
                    break;
                case LineJoinType.Miter:
                    solidLine.JoinType = JoinType.Miter;
                    break;
            }
            // Dash styles are not mapped one to one. Several source styles share a target
            // (LongDash and LongDashDot both give DashDot), and unknown values give Solid.
            switch (border.DashType)
            {
                case LineDashType.Dot:
                    solidLine.DashType = DashType.Dot;
                    break;
                case LineDashType.LongDash:
                case LineDashType.LongDashDot:
                    solidLine.DashType = DashType.DashDot;
                    break;
                case LineDashType.RoundDot:
                case LineDashType.ShortDot:
                    solidLine.DashType = DashType.DashDotDot;
                    break;
                case LineDashType.ShortDash:
                    solidLine.DashType = DashType.ShortDashDot;
                    break;
                case LineDashType.LongDashDotDot:
                    solidLine.DashType = DashType.ShortDashDotDot;
                    break;
                case LineDashType.ShortDashDotDot:
                    solidLine.DashType = DashType.SolidDot;
                    break;
                case LineDashType.Solid:
                    solidLine.DashType = DashType.Solid;
                    break;
                case LineDashType.SolidDot:
                    solidLine.DashType = DashType.SystemDash;
                    break;
                default:
                    solidLine.DashType = DashType.Solid;
                    break;
            }

            switch (border.CompoundType)
            {
                case LineCompoundType.Double:
                    solidLine.CompoundType = CompoundType.Double;
                    break;
                case LineCompoundType.Single:
                    solidLine.CompoundType = CompoundType.Single;
                    break;
                case LineCompoundType.ThickThin:
                    solidLine.CompoundType = CompoundType.ThickThick;
                    break;
                case LineCompoundType.ThinThick:
                    solidLine.CompoundType = CompoundType.ThickThin;
                    break;
                case LineCompoundType.ThinThin:
                    solidLine.CompoundType = CompoundType.ThinThin;
                    break;
            }
            result = solidLine;
        }

        return result;
    }
    #endregion
}
