/*
 * Reads axis titles, legends, borders and fills from a Spread chart model and turns them into the
 * Excel-side values the exporter asks for: title text, font, color, fractional positions,
 * BorderLine, FillInfo and Pattern. Each public getter first finds the chart with GetSpreadChart.
 * It then uses the shared plotAreaIndex field to pick a plot area, so that field must be set
 * before any getter runs. For legends, the getters find the legend linked to that plot area's
 * series. Line and fill converters map chart-library enums onto Excel-side ones and give null when
 * nothing maps. Fonts larger than 4000 add a warning to warningList when one exists.
 */
using System;
using System.Drawing;

using FarPoint.Excel;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Chart;
using FarPoint.Win.Chart;

internal partial class ExcelChartAdapter : JalneFenChartReader2, JalneFenChartReader, JalneFenChartWriter2, JalneFenChartWriter, JalneFenChartWriter6, JalneFenChartWriter5, JalneFenChartWriter4, JalneFenChartReader4, JalneFenChartReader3, JalneFenChartReader7, JalneFenChartReader8, JalneFenChartReader9, JalneFenChartReader6, JalneFenChartWriter7, JalneFenChartReaderSetting, JalneFenChartWriterSupportCustomNames, JalneFenChartDesingTime
{
    #region JalneFenChartWriter2 Members

    /// <summary>
    /// Returns the title settings for one axis of the selected plot area, plus a position that
    /// places the title outside that plot area. The plot area comes from the plotAreaIndex field,
    /// not from a parameter. The method returns true on every path. When the chart, plot area or
    /// axis is missing, the outputs keep the defaults assigned below.
    /// </summary>
    public bool ExcelGetAxisTitle(short sheetIndex, int chartIndex, AxisType type, int index,
        out string title, out System.Drawing.Font font, out System.Drawing.Color color,
        out bool visible, out TextVerticalType verticalType, out int rotationAngle,
        out bool overLap, out bool manualLayout, out float posX, out float posY)
    {
        // Every out parameter gets a value up front because many branches below assign none of
        // them, for example a Z axis on a radar plot area or a plot area of an unhandled type.
        title = string.Empty;
        font = null;
        color = Color.Empty;
        overLap = false;
        visible = false;
        manualLayout = false;
        posX = 0;
        posY = 0;
        verticalType = TextVerticalType.Level;
        rotationAngle = 0;

        SpreadChart chart = GetSpreadChart(sheetIndex, chartIndex);
        if (chart != null && chart.Model.PlotAreas != null && chart.Model.PlotAreas.Count > 0)
        {
            // Client rectangle in pixels. Offsets and measured title sizes are divided by its
            // height or width so they can be added to the plot area's Location and Size.
            RectangleF r = chart.GetClientRectangle();
            // Only the plot area chosen by plotAreaIndex is examined. A value of -1, or an index
            // past the end, produces no title.
            if (plotAreaIndex != -1 && plotAreaIndex < chart.Model.PlotAreas.Count)
            {
                // The as-cast gives null for anything that is not a PlotArea, and then none of the
                // type tests below match.
                PlotArea plotArea = chart.Model.PlotAreas[plotAreaIndex] as PlotArea;
                if (plotArea is YPlotArea)
                {
                    YPlotArea model = plotArea as YPlotArea;
                    if (type == AxisType.XAxis)
                    {
                        if (model.XAxis != null)
                        {
                            overLap = model.XAxis.TitleOverlay;
                            manualLayout = model.XAxis.TitleManualLayout;
                            ReadIndexAxisTitle(model.XAxis, ref title, ref font, ref color, ref visible, ref verticalType, ref rotationAngle);
                            // The point sits below the plot area: its bottom edge plus both
                            // offsets as fractions of the client height. Example: Location.Y 0.1,
                            // Size.Height 0.7, client height 400 and offsets of 20 and 20 give 0.8
                            // + 0.05 + 0.05 = 0.9.
                            posY = model.Location.Y + model.Size.Height + model.XAxis.TitleOffset / r.Height + model.XAxis.LabelOffset/r.Height;
                            SizeF titleSize = this.MeasureAxisTitleSize(model, chart, model.XAxis.Title, font, model.XAxis.TitleTextDirection, rotationAngle);
                            // Adding the measured title height moves the point down by one title
                            // height. A title 20 pixels high turns 0.9 from the example above into
                            // 0.95.
                            posY += (titleSize.Height / r.Height);
                            // Centres the title horizontally. A title 100 pixels wide on a client
                            // width of 500 gives 0.5 - 0.5 * 0.2 = 0.4, so the title spans 0.4 to
                            // 0.6.
                            posX = .5f - .5f * titleSize.Width / r.Width;
                        }
                    }
                    else if (type == AxisType.YAxis)
                    {
                        if (model.YAxes != null && model.YAxes.Count > 0)
                        {
                            // The text, font and color come from the axis chosen by
                            // GetYAxisByIndex. Overlay, manual layout, offsets and the text that
                            // gets measured all come from the first Y axis.
                            ValueAxis va = GetYAxisByIndex(model.YAxes, model.Series, index);
                            overLap = model.YAxes[0].TitleOverlay;
                            manualLayout = model.YAxes[0].TitleManualLayout;
                            ReadValueAxisTitle(va, ref title, ref font, ref color, ref visible, ref verticalType, ref rotationAngle);
                            // The point sits left of the plot area: its left edge minus both
                            // offsets as fractions of the client width. Example: Location.X 0.15,
                            // width 500 and offsets of 10 and 15 give 0.15 - 0.02 - 0.03 = 0.10.
                            posX = model.Location.X - model.YAxes[0].TitleOffset / chart.GetClientRectangle().Width
                                - model.YAxes[0].LabelOffset / chart.GetClientRectangle().Width;
                            SizeF titleSize = this.MeasureAxisTitleSize(model, chart, model.YAxes[0].Title, font, model.YAxes[0].TitleTextDirection, rotationAngle);
                            // Subtracting the title width puts the title's right edge at that
                            // point. A title 25 pixels wide turns 0.10 into 0.05.
                            posX = posX - titleSize.Width/r.Width;
                            // Centres the title vertically, in the same way the X title is centred
                            // horizontally.
                            posY = .5f - .5f * titleSize.Height /r.Height ;
                        }
                    }
                    else if (type == AxisType.ZAxis)
                    {
                        if (model.ZAxis != null)
                        {
                            overLap = model.ZAxis.TitleOverlay;
                            manualLayout = model.ZAxis.TitleManualLayout;
                            // The Z axis title is placed below the plot area, with the same
                            // arithmetic as the X axis title.
                            ReadIndexAxisTitle(model.ZAxis, ref title, ref font, ref color, ref visible, ref verticalType, ref rotationAngle);
                            posY = model.Location.Y + model.Size.Height + model.ZAxis.TitleOffset / r.Height + model.ZAxis.LabelOffset / r.Height;
                            SizeF titleSize = this.MeasureAxisTitleSize(model, chart, model.ZAxis.Title, font, model.ZAxis.TitleTextDirection, rotationAngle);
                            posY += (titleSize.Height / r.Height);
                            posX = .5f - .5f * titleSize.Width / r.Width;
                        }
                    }
                }

                else if (plotArea is XYPlotArea)
                {
                    XYPlotArea model = plotArea as XYPlotArea;
                    if (type == AxisType.XAxis)
                    {
                        // Only XAxes[0] is read here. The index only has to fall within the list
                        // count for anything to be returned.
                        if (model.XAxes != null && index < model.XAxes.Count)
                        {
                            overLap = model.XAxes[0].TitleOverlay;
                            manualLayout = model.XAxes[0].TitleManualLayout;
                            ReadValueAxisTitle(model.XAxes[0], ref title, ref font, ref color, ref visible, ref verticalType, ref rotationAngle);
                            posY = model.Location.Y + model.Size.Height + model.XAxes[0].TitleOffset / r.Height + model.XAxes[0].LabelOffset/r.Height;
                            SizeF titleSize = this.MeasureAxisTitleSize(model, chart, model.XAxes[0].Title, font, model.XAxes[0].TitleTextDirection, rotationAngle);
                            posY += (titleSize.Height/r.Height);
                            posX = .5f - .5f * titleSize.Width / r.Width;
                        }
                    }
                    else if (type == AxisType.YAxis)
                    {
                        if (model.YAxes != null && model.YAxes.Count > 0)
                        {
                            // As with the Y plot area, the text comes from the axis that
                            // GetYAxisByIndex picks, and the layout values come from YAxes[0].
                            ValueAxis va = GetYAxisByIndex(model.YAxes, model.Series, index);
                            overLap = model.YAxes[0].TitleOverlay;
                            manualLayout = model.YAxes[0].TitleManualLayout;
                            ReadValueAxisTitle(va, ref title, ref font, ref color, ref visible, ref verticalType, ref rotationAngle);
                            posX = model.Location.X - model.YAxes[0].TitleOffset / chart.GetClientRectangle().Width - model.YAxes[0].LabelOffset / chart.GetClientRectangle().Width;
                            SizeF titleSize = this.MeasureAxisTitleSize(model, chart, model.YAxes[0].Title, font, model.YAxes[0].TitleTextDirection, rotationAngle);
                            posX = posX - titleSize.Width/r.Width;
                            posY = .5f - .5f * titleSize.Height/r.Height;
                        }
                    }
                    else if (type == AxisType.ZAxis)
                    {
                        if (model.ZAxis != null)
                        {
                            overLap = model.ZAxis.TitleOverlay;
                            manualLayout = model.ZAxis.TitleManualLayout;
                            ReadIndexAxisTitle(model.ZAxis, ref title, ref font, ref color, ref visible, ref verticalType, ref rotationAngle);
                            posY = model.Location.Y + model.Size.Height + model.ZAxis.TitleOffset / r.Height + model.ZAxis.LabelOffset / r.Height;
                            SizeF titleSize = this.MeasureAxisTitleSize(model, chart, model.ZAxis.Title, font, model.ZAxis.TitleTextDirection, rotationAngle);
                            posY += (titleSize.Height / r.Height);
                            posX = .5f - .5f * titleSize.Width / r.Width;
                        }

                    }
                }
                else if (plotArea is XYZPlotArea)
                {
                    XYZPlotArea model = plotArea as XYZPlotArea;
                    // When the count check fails, control falls into the Y and Z tests. Neither
                    // matches an X request, so the defaults stay.
                    if (type == AxisType.XAxis && model.XAxes != null && index < model.XAxes.Count)
                    {
                        overLap = model.XAxes[0].TitleOverlay;
                        manualLayout = model.XAxes[0].TitleManualLayout;
                        ReadValueAxisTitle(model.XAxes[0], ref title, ref font, ref color, ref visible, ref verticalType, ref rotationAngle);
                        posY = model.Location.Y + model.Size.Height + model.XAxes[0].TitleOffset / r.Height + model.XAxes[0].LabelOffset/r.Height;
                        SizeF titleSize = this.MeasureAxisTitleSize(model, chart, model.XAxes[0].Title, font, model.XAxes[0].TitleTextDirection, rotationAngle);
                        posY += (titleSize.Height/r.Height);
                        posX = .5f - .5f * titleSize.Width/r.Width;
                    }
                    else if (type == AxisType.YAxis)
                    {
                        if (model.YAxes != null && model.YAxes.Count > 0)
                        {
                            ValueAxis va = GetYAxisByIndex(model.YAxes, model.Series, index);
                            overLap = model.YAxes[0].TitleOverlay;
                            manualLayout = model.YAxes[0].TitleManualLayout;
                            ReadValueAxisTitle(va, ref title, ref font, ref color, ref visible, ref verticalType, ref rotationAngle);
                            posX = model.Location.X - model.YAxes[0].TitleOffset / chart.GetClientRectangle().Width
                                - model.YAxes[0].LabelOffset / chart.GetClientRectangle().Width;
                            SizeF titleSize = this.MeasureAxisTitleSize(model, chart, model.YAxes[0].Title, font, model.YAxes[0].TitleTextDirection, rotationAngle);
                            posX = posX - titleSize.Width/r.Width;
                            posY = .5f - .5f * titleSize.Height/r.Height;
                        }
                    }
                    else if (type == AxisType.ZAxis && model.ZAxes != null && index < model.ZAxes.Count)
                    {
                        // In this plot area, Z titles come from ZAxes[0] and are placed below the
                        // plot area like X titles.
                        overLap = model.ZAxes[0].TitleOverlay;
                        manualLayout = model.ZAxes[0].TitleManualLayout;
                        ReadValueAxisTitle(model.ZAxes[0], ref title, ref font, ref color, ref visible, ref verticalType, ref rotationAngle);
                        posY = model.Location.Y + model.Size.Height + model.ZAxes[0].TitleOffset / r.Height + model.ZAxes[0].LabelOffset/r.Height;
                        SizeF titleSize = this.MeasureAxisTitleSize(model, chart, model.ZAxes[0].Title, font, model.ZAxes[0].TitleTextDirection, rotationAngle);
                        posY += (titleSize.Height/r.Height);
                        posX = .5f - .5f * titleSize.Width/r.Width;
                    }
                }
                else if (plotArea is RadarPlotArea)
                {
                    RadarPlotArea model = plotArea as RadarPlotArea;
                    // Radar titles are read without a position, so posX and posY stay 0.
                    if (type == AxisType.XAxis && model.XAxis != null)
                    {
                        overLap = model.XAxis.TitleOverlay;
                        manualLayout = model.XAxis.TitleManualLayout;
                        ReadRadarIndexAxisTitle(model.XAxis, ref title, ref font, ref color, ref visible, ref verticalType, ref rotationAngle);
                    }
                    else if (type == AxisType.YAxis)
                    {
                        if (model.YAxes != null && model.YAxes.Count > 0)
                        {
                            // FindRadarValueAxis picks which axis supplies the text, font and
                            // color. Overlay and manual layout still come from the first Y axis.
                            RadarValueAxis va = FindRadarValueAxis(model.YAxes, model.Series, index);
                            overLap = model.YAxes[0].TitleOverlay;
                            manualLayout = model.YAxes[0].TitleManualLayout;
                            ReadRadarValueAxisTitle(va, ref title, ref font, ref color, ref visible, ref verticalType, ref rotationAngle);
                        }
                    }
                }
            }
        }
        // A font larger than 4000 is still returned. A warning is also recorded, but only when a
        // warning list exists.
        if (font != null && font.Size > 4000 && warningList != null)
        {
            warningList.AddWarning("The size of font is too large in Axis Title", ExcelWarningCode.ShapeMayHasExceptionIntheExcel);
        }
        return true;
    }

    /// <summary>
    /// Shorter form of ReadIndexAxisTitle for callers that need only text, font, color and
    /// visibility. The vertical type and angle go into locals and are discarded.
    /// </summary>
    private void GetIndexAxisTitle(IndexAxis axis, ref string title, ref Font font, ref Color color, ref bool visible)
    {
        TextVerticalType verType = TextVerticalType.Level;
        int angle = 0;
        ReadIndexAxisTitle(axis, ref title, ref font, ref color, ref visible, ref verType, ref angle);
    }

    /// <summary>
    /// Copies the index axis title settings into the caller's ref variables. For a null axis it
    /// leaves them as they were passed in, which is why callers set defaults first. A missing title
    /// font falls back to the shared defaultFont instead of a copy.
    /// </summary>
    private void ReadIndexAxisTitle(IndexAxis axis, ref string title, ref Font font, ref Color color, ref bool visible, ref TextVerticalType verticalType, ref int rotationAngle)
    {
        if (axis != null)
        {
            title = axis.Title;
            if (axis.TitleTextFont != null) font = CopyFontStyle(axis.TitleTextFont);
            else font = defaultFont;
            color = GetFillColor(axis.TitleTextFill);
            verticalType = ToVerticalTextType(axis.TitleTextDirection);
            rotationAngle = axis.TitleRotationAngle;
            visible = axis.TitleVisible;
        }
    }

    /// <summary>
    /// Same shortcut as GetIndexAxisTitle, but for a value axis.
    /// </summary>
    private void GetValueAxisTitle(ValueAxis axis, ref string title, ref Font font, ref Color color, ref bool visible)
    {
        TextVerticalType verType = TextVerticalType.Level;
        int angle=0;
        ReadValueAxisTitle(axis, ref title, ref font, ref color, ref visible, ref verType, ref angle);
    }


    private void ReadValueAxisTitle(ValueAxis axis, ref string title, ref Font font, ref Color color, ref bool visible, ref TextVerticalType verticalType, ref int rotationAngle)
    {
        if (axis != null)
        {
            title = axis.Title;
            if (axis.TitleTextFont != null) font = CopyFontStyle(axis.TitleTextFont);
            else font = defaultFont;
            color = GetFillColor(axis.TitleTextFill);
            verticalType=ToVerticalTextType(axis.TitleTextDirection);
            // The axis rotation is kept only for Level text. Any other vertical type reports an
            // angle of 0, so an axis rotated 45 with a non-Level direction yields 0.
            rotationAngle = ((int)verticalType == (int)TextVerticalType.Level) ? axis.TitleRotationAngle : 0;
            visible = axis.TitleVisible;
        }
    }

    /// <summary>
    /// Same shortcut, here for a radar index axis.
    /// </summary>
    private void GetRadarIndexAxisTitle(RadarIndexAxis axis, ref string title, ref Font font, ref Color color, ref bool visible)
    {
        TextVerticalType verType = TextVerticalType.Level;
        int angle=0;
        ReadRadarIndexAxisTitle(axis, ref title, ref font, ref color, ref visible, ref verType, ref angle);
    }

    /// <summary>
    /// Unlike the value axis reader, this copies the rotation angle whatever the text direction is.
    /// </summary>
    private void ReadRadarIndexAxisTitle(RadarIndexAxis axis, ref string title, ref Font font, ref Color color, ref bool visible, ref TextVerticalType verticalType, ref int rotationAngle)
    {
        if (axis != null)
        {
            title = axis.Title;
            if (axis.TitleTextFont != null) font = CopyFontStyle(axis.TitleTextFont);
            else font = defaultFont;
            color = GetFillColor(axis.TitleTextFill);
            verticalType = ToVerticalTextType(axis.TitleTextDirection);
            rotationAngle = axis.TitleRotationAngle;
            visible = axis.TitleVisible;
        }
    }

    /// <summary>
    /// Same shortcut, here for a radar value axis.
    /// </summary>
    private void GetRadarValueAxisTitle(RadarValueAxis axis, ref string title, ref Font font, ref Color color, ref bool visible)
    {
        TextVerticalType verType = TextVerticalType.Level;
        int angle=0;
        ReadRadarValueAxisTitle(axis, ref title, ref font, ref color, ref visible, ref verType, ref angle);
    }

    /// <summary>
    /// Like ReadRadarIndexAxisTitle, this copies rotation whatever the direction. A null axis
    /// leaves every ref value untouched.
    /// </summary>
    private void ReadRadarValueAxisTitle(RadarValueAxis axis, ref string title, ref Font font, ref Color color, ref bool visible,
        ref TextVerticalType verticalType, ref int rotationAngle)
    {
        if (axis != null)
        {
            title = axis.Title;
            visible = axis.TitleVisible;
            if (axis.TitleTextFont != null) font = CopyFontStyle(axis.TitleTextFont);
            else font = defaultFont;
            color = GetFillColor(axis.TitleTextFill);
            verticalType = ToVerticalTextType(axis.TitleTextDirection);
            rotationAngle = axis.TitleRotationAngle;
        }
    }

    /// <summary>
    /// Returns true only when a legend area is linked through a series of the selected plot area. A
    /// chart whose legends belong only to other plot areas reports false.
    /// </summary>
    public bool ExcelGetLegend(short sheetIndex, int chartIndex)
    {
        SpreadChart chart = GetSpreadChart(sheetIndex, chartIndex);
        LegendArea legend = FindLegendArea(chart);
        if (legend != null)
        {
            return true;
        }
        return false;
    }

    public bool ExcelGetLegendFont(short sheetIndex, int chartIndex, out System.Drawing.Font font, out System.Drawing.Color color)
    {
        font = null;
        color = Color.Empty;
        SpreadChart chart = GetSpreadChart(sheetIndex, chartIndex);
        LegendArea legend = FindLegendArea(chart);
        if (legend != null)
        {
            // Uses defaultLegendFont when the legend has no text font, and otherwise a copy made
            // by CopyFontStyle.
            font = legend.TextFont == null ? defaultLegendFont : CopyFontStyle(legend.TextFont);
            if (font != null && font.Size > 4000 && warningList != null)
            {
                warningList.AddWarning("The Size of Font is too large in Legend", ExcelWarningCode.ShapeMayHasExceptionIntheExcel);
            }
            color = GetFillColor(legend.TextFill);
        }
        // Returns true whether or not a legend was found. A missing legend shows only as font
        // staying null and color staying Empty.
        return true;
    }

    /// <summary>
    /// Computes the legend's location and size, but only when the legend uses manual layout or the
    /// bridge writer's ExportMode is 0. Otherwise both outputs stay zero.
    /// </summary>
    public bool ExcelGetLegendPosition(short sheetIndex, int chartIndex, out System.Drawing.PointF location, out System.Drawing.SizeF size)
    {
        location = new PointF();
        size = new SizeF();
        SpreadChart chart = GetSpreadChart(sheetIndex, chartIndex);
        int legendindex;
        LegendArea legend = FindLegendAreaWithIndex(chart, out legendindex);
        // The as-cast gives null when biffWriter is some other type, and then only ManualLayout
        // decides.
        SpreadExcelBridge writer = biffWriter as SpreadExcelBridge;
        if (legend != null)
        {
            if (legend.ManualLayout || (writer != null && writer.ExportMode == 0))
            {

                size = this.MeasureLegendSize(chart, legendindex);
                // The width is widened by 20 percent and the height is left as measured.
                size = new SizeF(size.Width * 1.2f, size.Height);
                if (legend.AlignmentX == 0 && legend.AlignmentY == 0)
                {
                    location = legend.Location;
                }
                else
                {


                    // Alignment shifts the anchor back by that fraction of the size. Location.X
                    // 0.6, width 0.2 and AlignmentX 0.5 give 0.6 - 0.1 = 0.5.
                    float posX = legend.Location.X - size.Width * legend.AlignmentX;
                    float posY = legend.Location.Y - size.Height * legend.AlignmentY;
                    location = new PointF(posX, posY);
                }
                // Negative coordinates are clamped to 0 before the upper-edge checks.
                location = new PointF(Math.Max(0, location.X), Math.Max(0, location.Y));


                // An X at or past 1 is replaced by a position whose right edge sits at 0.98. A
                // width of 0.2 gives 0.78.
                if (location.X >= 1)
                {
                    location.X = .98f - size.Width;
                }
                // A Y at or past 1 centres the legend vertically. A height of 0.3 gives 0.5 - 0.15
                // = 0.35.
                if (location.Y >= 1)
                {
                    location.Y = .5f - size.Height * .5f;
                }
                // A hidden chart with a width or height of 1 reports an empty size but keeps the
                // computed location.
                if (!chart.Visible)
                {
                    if (chart.Width == 1 || chart.Height == 1)
                    {
                        size = SizeF.Empty;

                    }

                }
            }
        }
        return true;
    }

    /// <summary>
    /// Gives the legend size as integers measured against the chart's own bounds. The size stays
    /// zero when no legend is linked to the selected plot area.
    /// </summary>
    public bool ExcelGetLegendSizeInPoint(short sheetIndex, int chartIndex, out System.Drawing.Size size)
    {
        size = new Size();

        SpreadChart chart = GetSpreadChart(sheetIndex, chartIndex);
        int legendindex;
        LegendArea legend = FindLegendAreaWithIndex(chart, out legendindex);
        if (legend != null)
        {
            size = MeasureLegendSize2(chart, legendindex);
        }
        return true;
    }

    /// <summary>
    /// Measures the legend rectangle with the renderer that matches the chart's view type, drawing
    /// into a 1×1 bitmap only to get a Graphics object. Both sides are scaled by 0.75 and rounded.
    /// For example, 201 × 98 gives 150.75 × 73.5, which Math.Round turns into 151 × 74 because 73.5
    /// rounds to the even 74. A null chart gives an empty size.
    /// </summary>
    private Size MeasureLegendSize2(SpreadChart chart, int indx)
    {
        Size size;
        size = new Size();
        if (chart != null)
        {
            // The chart's location and size form the rectangle handed to the renderer, so the
            // legend is measured at the chart's actual dimensions.
            System.Drawing.RectangleF r = new RectangleF(chart.Location, chart.Size);
            Bitmap image = new Bitmap(1, 1);
            Graphics g = Graphics.FromImage(image);
            if (chart.ViewType == ChartViewType.Chart2D)
            {
                Chart2DRenderer renderer = new Chart2DRenderer();
                // indx is the legend's position in LegendAreas, as found by
                // FindLegendAreaWithIndex.
                RectangleF legendR = renderer.GetLegendAreaRectangle(g, r, chart.Model, indx);
                size.Width = (int)Math.Round(legendR.Width * 0.75f);
                size.Height = (int)Math.Round(legendR.Height * 0.75f);
            }
            else
            {
                Chart3DRenderer renderer = new Chart3DRenderer();
                RectangleF legendR = renderer.GetLegendAreaRectangle(g, r, chart.Model, indx);
                size.Width = (int)Math.Round(legendR.Width * 0.75f);
                size.Height = (int)Math.Round(legendR.Height * 0.75f);
            }
            image.Dispose();
            g.Dispose();
        }
        return size;

    }

    /// <summary>
    /// Converts the legend border with ConvertLine. The border stays null when the legend has no
    /// Border or its line type is one ConvertLine does not handle. The visible flag keeps its
    /// initial false.
    /// </summary>
    public bool ExcelGetLegendBorder(short sheetIndex, int chartIndex, out BorderLine border, out bool visible)
    {

        border = null;
        visible = false;
        SpreadChart chart = GetSpreadChart(sheetIndex, chartIndex);
        LegendArea legend = FindLegendArea(chart);

        // The legend from FindLegendArea is used without a null test, so a legend linked to the
        // selected plot area is a precondition here.
        if (legend.Border != null)
        {
            ConvertLine(legend.Border, out border);
        }

        return true;
    }

    /// <summary>
    /// Converts the legend fill with ConvertFillOut. An image fill, or a legend with no fill,
    /// leaves area null. A linked legend is a precondition, as for the border.
    /// </summary>
    public bool ExcelGetLegendArea(short sheetIndex, int chartIndex, out FillInfo area)
    {
        area = null;
        SpreadChart chart = GetSpreadChart(sheetIndex, chartIndex);
        LegendArea legend = FindLegendArea(chart);
        if (legend.Fill != null)
        {
            ConvertFillOut(legend.Fill, out area);
        }

        return true;
    }

    #endregion

    /// <summary>
    /// Returns the first legend area, in list order, whose LegendAreaId equals that of any series
    /// in the plot area chosen by plotAreaIndex. It returns null when there are no legend areas, no
    /// plot area is selected or no series matches. Example: legends with ids 3 and 5 and series
    /// with ids 5 and 3 return the legend with id 3, because the outer loop runs over legends.
    /// </summary>
    private LegendArea FindLegendArea(SpreadChart chart)
    {
        if (chart != null && chart.Model != null && chart.Model.LegendAreas != null
                        && chart.Model.LegendAreas.Count > 0)
        {
            PlotArea plotArea = null; ;
            if (plotAreaIndex != -1 && plotAreaIndex < chart.Model.PlotAreas.Count)
            {
                plotArea = chart.Model.PlotAreas[plotAreaIndex];
            }
            if (plotArea != null)
            {
                for (int i = 0; i < chart.Model.LegendAreas.Count; i++)
                {
                    LegendArea l = chart.Model.LegendAreas[i];
                    foreach (Series s in plotArea.Series)
                    {
                        if (s.LegendAreaId == l.LegendAreaId) return l;
                    }
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Same search as FindLegendArea, and it also reports the match's position in LegendAreas,
    /// which the legend measuring needs. legendindex stays 0 when nothing matches, so only the null
    /// result tells a miss from a match at position 0.
    /// </summary>
    private LegendArea FindLegendAreaWithIndex(SpreadChart chart, out int legendindex)
    {
        legendindex = 0;
        if (chart != null && chart.Model != null && chart.Model.LegendAreas != null
            && chart.Model.LegendAreas.Count > 0)
        {

            PlotArea plotArea = null; ;
            if (plotAreaIndex != -1 && plotAreaIndex < chart.Model.PlotAreas.Count)
            {
                plotArea = chart.Model.PlotAreas[plotAreaIndex];
            }
            if (plotArea != null)
            {
                for (int i = 0; i < chart.Model.LegendAreas.Count; i++)
                {
                    LegendArea l = chart.Model.LegendAreas[i];
                    foreach (Series s in plotArea.Series)
                    {
                        if (s.LegendAreaId == l.LegendAreaId)
                        {
                            legendindex = i;
                            return l;
                        }
                    }
                }
            }
        }
        return null;
    }

    /// <summary>
    /// When a Spread control is set, the sheet is chosen by sheetIndex. Otherwise ActiveSheet is
    /// used and sheetIndex is ignored.
    /// </summary>
    private SpreadChart GetSpreadChart(short sheetIndex, int chartIndex)
    {
        SpreadChart chart = null;
        if (Spread != null)
        {
            chart = Spread.Sheets[sheetIndex].Charts[chartIndex];

        }
        else
        {
            chart = ActiveSheet.Charts[chartIndex];
        }
        return chart;
    }

    /// <summary>
    /// Builds a Pattern from a line and a fill, and returns null when both convert to null. When
    /// tran is true and there is no line, the border becomes an explicit None-style line, so a
    /// Pattern is produced even without a fill.
    /// </summary>
    private Pattern BuildPatternWithDefaultBorder(bool tran, Line b, Fill a)
    {
        Pattern p = null;
        BorderLine border = GetBorderLineWithDefault(tran, b);
        FillInfo fillinfo = ConvertFill(a);
        if (border != null || fillinfo != null)
        {
            p = new Pattern();
            p.Border = border;
            p.Fill = fillinfo;
        }
        return p;

    }


    /// <summary>
    /// A transparent request with no line yields a BorderLine styled None instead of null. Every
    /// other case goes to ConvertLine, which gives null for a null line.
    /// </summary>
    private BorderLine GetBorderLineWithDefault(bool tran, Line a)
    {
        BorderLine border = null;
        if (tran && a == null)
        {
            border = new BorderLine();
            border.Style = LineStyle.None;
        }
        else ConvertLine(a, out border);
        return border;
    }
    /// <summary>
    /// Same as BuildPatternWithDefaultBorder but without the default border. A null line together
    /// with a fill that converts to null gives null.
    /// </summary>
    private Pattern BuildPattern(Line b, Fill a)
    {
        Pattern p = null;
        BorderLine border = ConvertBorderLine(b);
        FillInfo fillinfo = ConvertFill(a);
        if (border != null || fillinfo != null)
        {
            p = new Pattern();
            p.Border = border;
            p.Fill = fillinfo;
        }
        return p;

    }

    /// <summary>
    /// Return-value form of ConvertLine, for use inside expressions such as BuildPattern.
    /// </summary>
    private BorderLine ConvertBorderLine(Line a)
    {
        BorderLine border = null;
        ConvertLine(a, out border);
        return border;
    }

    /// <summary>
    /// Maps a chart line onto an Excel BorderLine. An EnhancedSolidLine is tested first and gets
    /// color, width, compound type, cap, both arrows with sizes, join and dash. A line reaching the
    /// SolidLine branch gets only color and width. A null line or any other type leaves b null.
    /// </summary>
    private void ConvertLine(Line a, out BorderLine b)
    {
        b = null;
        if (a != null && a is EnhancedSolidLine)
        {
            b = new BorderLine();
            EnhancedSolidLine l = a as EnhancedSolidLine;
            b.LineColor = l.Color;
            b.Width = l.Width;
            // Enum values with no case leave the BorderLine property at its initial value. The
            // same holds for each switch below.
            switch (l.CompoundType)
            {
                case CompoundType.Double:
                    b.CompoundType = LineCompoundType.Double;
                    break;
                case CompoundType.Single:
                    b.CompoundType = LineCompoundType.Single;
                    break;
                case CompoundType.ThickThin:
                    b.CompoundType = LineCompoundType.ThickThin;
                    break;
                case CompoundType.ThinThick:
                    b.CompoundType = LineCompoundType.ThinThick;
                    break;
                case CompoundType.Triple:
                    b.CompoundType = LineCompoundType.Triple;
                    break;
            }
            switch (l.CapType)
            {

                case CapType.Round:
                    b.CapType = LineCapType.Round;
                    break;
                case CapType.Square:
                    b.CapType = LineCapType.Square;
                    break;
                case CapType.Flat:
                    b.CapType = LineCapType.Flat;
                    break;
            }
            ArrowType at = l.BeginArrowType;
            switch (at)
            {

                case ArrowType.Diamond:
                    b.StartArrowType = LineStartEndType.Diamond;
                    break;
                case ArrowType.Oval:
                    b.StartArrowType = LineStartEndType.Oval;
                    break;
                case ArrowType.None:
                    b.StartArrowType = LineStartEndType.None;
                    break;
                // The chart's Open arrow maps to the Excel-side Arrow value. The other arrow types
                // keep their names.
                case ArrowType.Open:
                    b.StartArrowType = LineStartEndType.Arrow;
                    break;
                case ArrowType.Stealth:
                    b.StartArrowType = LineStartEndType.Stealth;
                    break;
                case ArrowType.Triangle:
                    b.StartArrowType = LineStartEndType.Triangle;
                    break;
            }
            b.StartArrowSize = l.BeginArrowSize;
            switch (l.EndArrowType)
            {
                case ArrowType.Diamond:
                    b.EndArrowType = LineStartEndType.Diamond;
                    break;
                case ArrowType.Oval:
                    b.EndArrowType = LineStartEndType.Oval;
                    break;
                case ArrowType.None:
                    b.EndArrowType = LineStartEndType.None;
                    break;
                case ArrowType.Open:
                    b.EndArrowType = LineStartEndType.Arrow;
                    break;
                case ArrowType.Stealth:
                    b.EndArrowType = LineStartEndType.Stealth;
                    break;
                case ArrowType.Triangle:
                    b.EndArrowType = LineStartEndType.Triangle;
                    break;
            }

            b.EndArrowSize = l.EndArrowSize;
            switch (l.JoinType)
            {
                case JoinType.Bevel:
                    b.JoinType = LineJoinType.Bevel;
                    break;
                // The chart library spells this Mitre and the Excel side spells it Miter.
                case JoinType.Mitre:
                    b.JoinType = LineJoinType.Miter;
                    break;
                case JoinType.Round:
                    b.JoinType = LineJoinType.Round;
                    break;
            }

            switch (l.DashType)
            {
                case DashType.Dash:
                    b.DashType = LineDashType.Dash;
                    break;
                case DashType.DashDot:
                    b.DashType = LineDashType.DashDot;
                    break;
                case DashType.DashDotDot:
                    b.DashType = LineDashType.DashDotDot;
                    break;
                case DashType.Dot:
                    b.DashType = LineDashType.Dot;
                    break;
                case DashType.Long:
                    b.DashType = LineDashType.Long;
                    break;
                case DashType.LongDash:
                    b.DashType = LineDashType.LongDash;
                    break;
                case DashType.Solid:
                    b.DashType = LineDashType.Solid;
                    break;
                case DashType.Short:
                    b.DashType = LineDashType.Short;
                    break;
            }
        }
        else if (a != null && a is SolidLine)
        {
            b = new BorderLine();
            b.LineColor = ((SolidLine)a).Color;
            b.Width = ((SolidLine)a).Width;
        }
        else if (a != null && a is NoLine)
        {
            // NoLine yields a BorderLine with style None and width -1 instead of null, so a
            // Pattern built from it still carries a border.
            b = new BorderLine();
            b.Style = LineStyle.None;
            b.Width = -1;
        }
    }

    /// <summary>
    /// Return-value form of ConvertFillOut, used by both pattern builders.
    /// </summary>
    private FillInfo ConvertFill(Fill a)
    {
        FillInfo fillinfo = null;
        ConvertFillOut(a, out fillinfo);
        return fillinfo;
    }
    /// <summary>
    /// A null fill gives null. A solid fill sets only ForeColor. A gradient sets both colors and
    /// maps its style through MapGradientStyle. An image fill is dropped by resetting to null. Any
    /// other Fill subtype gives a FillInfo with nothing set.
    /// </summary>
    private void ConvertFillOut(Fill a, out FillInfo f)
    {
        f = null;
        if (a != null)
        {
            f = new FillInfo();
            if (a is SolidFill)
            {
                f.ForeColor = ((SolidFill)a).Color;
            }
            else if (a is GradientFill)
            {

                // Color0 becomes the fore color and Color1 the back color, which keeps the
                // gradient's start and end in that order.
                f.ForeColor = ((GradientFill)a).Color0;
                f.BackColor = ((GradientFill)a).Color1;
                f.ShadingStyle = MapGradientStyle(((GradientFill)a).Style);
            }
            else if (a is ImageFill)
            {
                f = null;
            }
        }
    }
}
