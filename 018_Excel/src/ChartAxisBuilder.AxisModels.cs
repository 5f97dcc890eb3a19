/*
 * Reads chart axis and legend settings from a chart writer and turns them into DrawingML chart
 * elements. The Build*Model methods query the writer and collect the answers into settings objects
 * and a CellStyle. In that CellStyle, TopBorder, BottomBorder and LeftBorder carry the axis line,
 * the major gridlines and the minor gridlines, and the Apply*Formatting methods read those three
 * borders back into tick marks, spPr and gridline elements. How much the writer can report is
 * chosen by runtime type checks against JalneFenChartWriter2, 3, 4 and 6; when the richer call is
 * unavailable, local defaults stay in effect. A null writer gives a null model, and pie plot areas
 * get no value or category axis, so callers must handle null results.
 */
using System;
using System.Drawing;

using FarPoint.Excel.EntityClassLibrary.DrawingML;

internal partial class ChartAxisBuilder
{
    /// <summary>
    /// Maps a display-unit divisor to the dispUnits element. Exact matches of nine powers of ten
    /// (100 through 1e9, then 1e12) become a built-in unit. Any other value, for example 50 or
    /// 0.01, is written as a CT_Double that holds the value unchanged. The comparisons use exact
    /// double equality, so 999.9999 takes the custom branch.
    /// </summary>
    private static CT_DispUnits BuildDispUnits(double unit)
    {
        CT_DispUnits disp = new CT_DispUnits();
        if (unit == 100.0)
        {
            CT_BuiltInUnit builtInUnit = new CT_BuiltInUnit();
            builtInUnit.val = ST_BuiltInUnit.hundreds;
            disp.Item = builtInUnit;
        }
        else if (unit == 1000.0)
        {
            CT_BuiltInUnit builtInUnit = new CT_BuiltInUnit();
            builtInUnit.val = ST_BuiltInUnit.thousands;
            disp.Item = builtInUnit;
        }
        else if (unit == 10000.0)
        {
            CT_BuiltInUnit builtInUnit = new CT_BuiltInUnit();
            builtInUnit.val = ST_BuiltInUnit.tenThousands;
            disp.Item = builtInUnit;
        }
        else if (unit == 100000.0)
        {
            CT_BuiltInUnit builtInUnit = new CT_BuiltInUnit();
            builtInUnit.val = ST_BuiltInUnit.hundredThousands;
            disp.Item = builtInUnit;
        }
        else if (unit == 1000000.0)
        {
            CT_BuiltInUnit builtInUnit = new CT_BuiltInUnit();
            builtInUnit.val = ST_BuiltInUnit.millions;
            disp.Item = builtInUnit;
        }
        else if (unit == 10000000.0)
        {
            CT_BuiltInUnit builtInUnit = new CT_BuiltInUnit();
            builtInUnit.val = ST_BuiltInUnit.tenMillions;
            disp.Item = builtInUnit;
        }
        else if (unit == 100000000.0)
        {
            CT_BuiltInUnit builtInUnit = new CT_BuiltInUnit();
            builtInUnit.val = ST_BuiltInUnit.hundredMillions;
            disp.Item = builtInUnit;
        }
        else if (unit == 1000000000.0)
        {
            CT_BuiltInUnit builtInUnit = new CT_BuiltInUnit();
            builtInUnit.val = ST_BuiltInUnit.billions;
            disp.Item = builtInUnit;
        }
        else if (unit == 1000000000000.0)
        {
            CT_BuiltInUnit builtInUnit = new CT_BuiltInUnit();
            builtInUnit.val = ST_BuiltInUnit.trillions;
            disp.Item = builtInUnit;
        }
        else
        {
            // Fallback custom unit. The divisor is stored as given, and no range check is made
            // here, so zero or a negative value passes through.
            CT_Double doubleUnit = new CT_Double();
            doubleUnit.val = unit;
            disp.Item = doubleUnit;
        }
        return disp;
    }

    /// <summary>
    /// Does the same mapping for the extended axis-units element, and also maps 0.01 to percentage.
    /// This element has no custom form, so an unmatched value such as 50 returns an object with
    /// unitSpecified false and unit left at its default.
    /// </summary>
    private static FarPoint.Excel.EntityClassLibrary.DrawingEx.CT_AxisUnits BuildAxisUnits(double unit)
    {
        FarPoint.Excel.EntityClassLibrary.DrawingEx.CT_AxisUnits axisUnits = new FarPoint.Excel.EntityClassLibrary.DrawingEx.CT_AxisUnits();
        // Set true up front so each matched branch only has to assign the enum. The final else is
        // the only place that turns it off.
        axisUnits.unitSpecified = true;
        if (unit == 0.01)
            axisUnits.unit = FarPoint.Excel.EntityClassLibrary.DrawingEx.ST_AxisUnit.percentage;
        else if (unit == 100.0)
            axisUnits.unit = FarPoint.Excel.EntityClassLibrary.DrawingEx.ST_AxisUnit.hundreds;
        else if (unit == 1000.0)
            axisUnits.unit = FarPoint.Excel.EntityClassLibrary.DrawingEx.ST_AxisUnit.thousands;
        else if (unit == 10000.0)
            axisUnits.unit = FarPoint.Excel.EntityClassLibrary.DrawingEx.ST_AxisUnit.tenThousands;
        else if (unit == 100000.0)
            axisUnits.unit = FarPoint.Excel.EntityClassLibrary.DrawingEx.ST_AxisUnit.hundredThousands;
        else if (unit == 1000000.0)
            axisUnits.unit = FarPoint.Excel.EntityClassLibrary.DrawingEx.ST_AxisUnit.millions;
        else if (unit == 10000000.0)
            axisUnits.unit = FarPoint.Excel.EntityClassLibrary.DrawingEx.ST_AxisUnit.tenMillions;
        else if (unit == 100000000.0)
            axisUnits.unit = FarPoint.Excel.EntityClassLibrary.DrawingEx.ST_AxisUnit.hundredMillions;
        else if (unit == 1000000000.0)
            axisUnits.unit = FarPoint.Excel.EntityClassLibrary.DrawingEx.ST_AxisUnit.billions;
        else if (unit == 1000000000000.0)
            axisUnits.unit = FarPoint.Excel.EntityClassLibrary.DrawingEx.ST_AxisUnit.trillions;
        else
            axisUnits.unitSpecified = false;
        return axisUnits;
    }

    /// <summary>
    /// Copies a CellStyle built by BuildAxisTickModel onto a value axis element, reading the
    /// borders in the roles that method gives them. A null style leaves valAx untouched.
    /// </summary>
    private static void ApplyValueAxisFormatting(CT_ValAx valAx, CellStyle style)
    {
        if (style != null)
        {
            CT_TickMark major;
            CT_TickMark minor;
            CT_TickLblPos tickLblPos;
            // GetTickMarkSettings derives all three tick values from the style in one call. They
            // are assigned unconditionally and overwrite any earlier values on valAx.
            GetTickMarkSettings(style, out major, out minor, out tickLblPos);
            valAx.majorTickMark = major;
            valAx.minorTickMark = minor;
            valAx.tickLblPos = tickLblPos;
            // The axis line gets shape properties whenever the border object exists. IsVisible is
            // not checked here, unlike the two gridline borders below.
            if (style.TopBorder != null)
            {
                valAx.spPr = new CT_ShapeProperties();
                ApplyLineStyle(style.TopBorder, valAx.spPr);
            }
            // Gridlines are emitted only for a visible border. A visible border whose Line is null
            // still produces an empty majorGridlines element with no spPr.
            if (style.BottomBorder != null && style.BottomBorder.IsVisible)
            {
                valAx.majorGridlines = new CT_ChartLines();
                if (style.BottomBorder.Line != null)
                {
                    valAx.majorGridlines.spPr = new CT_ShapeProperties();
                    ApplyLineStyle(style.BottomBorder, valAx.majorGridlines.spPr);
                }
            }
            if (style.LeftBorder != null && style.LeftBorder.IsVisible)
            {
                valAx.minorGridlines = new CT_ChartLines();
                if (style.LeftBorder.Line != null)
                {
                    valAx.minorGridlines.spPr = new CT_ShapeProperties();
                    ApplyLineStyle(style.LeftBorder, valAx.minorGridlines.spPr);
                }
            }
            // Text properties are written only when a font is present. Without one, ForeColor,
            // VerticalText and TextRotation are not written.
            if (style.Font != null)
            {
                valAx.txPr = CreateTextBody(style.Font, style.ForeColor, style.VerticalText, style.TextRotation);
            }
        }
    }

    /// <summary>
    /// Queries the writer for one value axis and stores the answers in a CategoryAxisSettings
    /// object. Returns null for a null writer or a pie plot area. The queries run in a fixed
    /// sequence: visibility, scale, spacing and location, label format, and last the tick and line
    /// style from BuildAxisTickModel.
    /// </summary>
    private static AxisBase BuildValueAxisModel(FarPoint.Excel.JalneFenChartWriter writer, short sheetIndex, int chartIndex, int axisIndex, FarPoint.Excel.PlotAreaType plotAreaType)
    {
        CategoryAxisSettings axis = null;
        if (writer != null && plotAreaType != FarPoint.Excel.PlotAreaType.PiePlotArea)
        {
            axis = new CategoryAxisSettings();
            // IsAutoMin is forced false, and no later writer call in this method sets it.
            axis.IsAutoMin = false;
            axis.Index = axisIndex;
            bool visible;
            writer.ExcelGetAxisVisible(sheetIndex, chartIndex, plotAreaType, FarPoint.Excel.AxisType.ValueAxis, axisIndex, out visible);
            axis.IsReversed = visible;
            bool autoMax;
            bool autoMinor;
            bool logarithmic;
            bool autoMajor;
            bool inverted;
            double maximum;
            double minimum;
            double minorUnit;
            double majorUnit;
            double origin;
            // One call returns ten out values, and each is copied straight onto the settings
            // object below without conversion.
            writer.ExcelGetYAxisScale(sheetIndex, chartIndex, axisIndex, plotAreaType, out autoMax, out maximum, out autoMinor, out minimum, out logarithmic, out minorUnit, out autoMajor, out majorUnit, out inverted, out origin);
            axis.IsAutoMax = autoMax;
            axis.Maximum = maximum;
            axis.IsAutoMinor = autoMinor;
            axis.Minimum = minimum;
            axis.IsLogarithmic = logarithmic;
            axis.MinorUnit = minorUnit;
            axis.IsAutoMajor = autoMajor;
            axis.MajorUnit = majorUnit;
            axis.IsInverted = inverted;
            axis.Origin = origin;
            double offset;
            double width;
            bool autoSpacing;
            bool labelsVisible;
            FarPoint.Excel.AxisLocation axisLocation;
            // Spacing and tick mark visibility come only from JalneFenChartWriter2. Other writers
            // leave those settings at their defaults.
            if (writer is FarPoint.Excel.JalneFenChartWriter2)
            {
                double spacing = 0.0;
                bool tickMarksVisible = true;
                ((FarPoint.Excel.JalneFenChartWriter2)writer).ExcelGetYAxisScale(sheetIndex, chartIndex, axisIndex, plotAreaType, FarPoint.Excel.AxisType.ValueAxis, out offset, out autoSpacing, out width, out labelsVisible, out axisLocation, out spacing, out tickMarksVisible);
                axis.Spacing = spacing;
                axis.IsTickMarksVisible = tickMarksVisible;
            }
            else
            {
                writer.ExcelGetYAxisScale(sheetIndex, chartIndex, axisIndex, plotAreaType, FarPoint.Excel.AxisType.ValueAxis, out offset, out autoSpacing, out width, out labelsVisible, out axisLocation);
            }
            axis.Offset = offset;
            axis.IsAutoSpacing = autoSpacing;
            axis.Width = width;
            axis.IsLabelsVisible = labelsVisible;
            axis.Location = axisLocation;
            // The string returned here is stored in Title. For series axes, BuildSeriesAxis writes
            // that same property as a numFmt format code.
            writer.ExcelGetAxisLabelFormat(sheetIndex, chartIndex, plotAreaType, FarPoint.Excel.AxisType.ValueAxis, axisIndex, false, out int labelSkip, out string text);
            axis.LabelSkip = labelSkip;
            axis.Title = text;
            // Format is never null here, because BuildAxisTickModel makes the same writer and
            // plot-area checks that have already passed.
            axis.Format = BuildAxisTickModel(writer, plotAreaType, FarPoint.Excel.AxisType.ValueAxis, sheetIndex, chartIndex, axisIndex);
        }
        return axis;
    }

    /// <summary>
    /// Packs one axis's tick, label and line appearance into a CellStyle for the Apply*Formatting
    /// methods to read. Returns null for a null writer or a pie plot area. TopBorder holds the axis
    /// line, BottomBorder the major gridlines and LeftBorder the minor gridlines.
    /// </summary>
    private static CellStyle BuildAxisTickModel(FarPoint.Excel.JalneFenChartWriter writer, FarPoint.Excel.PlotAreaType plotAreaType, FarPoint.Excel.AxisType axisType, short sheetIndex, int chartIndex, int axisIndex)
    {
        CellStyle style = null;
        if (writer != null && plotAreaType != FarPoint.Excel.PlotAreaType.PiePlotArea)
        {
            style = new CellStyle();
            writer.ExcelGetAxisTick(sheetIndex, chartIndex, plotAreaType, axisType, axisIndex, out bool hidden, out bool locked, out bool merged);
            style.IsHidden = hidden;
            style.IsLocked = locked;
            style.IsMerged = merged;
            Font font;
            Color color;
            // These defaults remain in effect when the writer lacks JalneFenChartWriter2, which
            // returns only font and color.
            FarPoint.Excel.TextVerticalType textVerticalType = FarPoint.Excel.TextVerticalType.horz;
            int rotation = 0;
            if (writer is FarPoint.Excel.JalneFenChartWriter2)
            {
                ((FarPoint.Excel.JalneFenChartWriter2)writer).ExcelGetAxisLabel(sheetIndex, chartIndex, plotAreaType, axisType, axisIndex, out font, out color, out textVerticalType, out rotation);
            }
            else
            {
                writer.ExcelGetAxisLabel(sheetIndex, chartIndex, plotAreaType, axisType, axisIndex, out font, out color);
            }
            style.Font = font;
            style.ForeColor = color;
            style.VerticalText = textVerticalType;
            // The stored rotation is the result of NormalizeRotation for the writer's angle and
            // vertical type, not the raw angle.
            style.TextRotation = NormalizeRotation(rotation, textVerticalType);
            // Each border helper makes its own writer call. All three return a non-null border
            // here because writer is non-null, but the Line inside a border can still be null.
            style.TopBorder = BuildAxisLine(writer, plotAreaType, axisType, sheetIndex, chartIndex, axisIndex);
            style.BottomBorder = BuildMajorGridLines(writer, plotAreaType, axisType, sheetIndex, chartIndex, axisIndex);
            style.LeftBorder = BuildMinorGridLines(writer, plotAreaType, axisType, sheetIndex, chartIndex, axisIndex);
        }
        return style;
    }

    /// <summary>
    /// Wraps the writer's minor gridline query in a CellBorder. Returns null only for a null
    /// writer; otherwise the border carries the visibility flag and the line exactly as returned,
    /// and that line may be null.
    /// </summary>
    private static CellBorder BuildMinorGridLines(FarPoint.Excel.JalneFenChartWriter writer, FarPoint.Excel.PlotAreaType plotAreaType, FarPoint.Excel.AxisType axisType, short sheetIndex, int chartIndex, int axisIndex)
    {
        CellBorder border = null;
        if (writer != null)
        {
            border = new CellBorder();
            writer.ExcelGetAxisMinorGridLine(sheetIndex, chartIndex, plotAreaType, axisType, axisIndex, out FarPoint.Excel.BorderLine borderLine, out bool visible);
            border.IsVisible = visible;
            border.Line = borderLine;
        }
        return border;
    }

    /// <summary>
    /// Major gridline counterpart of BuildMinorGridLines. The formatting methods read its result
    /// from BottomBorder and emit gridlines only when IsVisible is true.
    /// </summary>
    private static CellBorder BuildMajorGridLines(FarPoint.Excel.JalneFenChartWriter writer, FarPoint.Excel.PlotAreaType plotAreaType, FarPoint.Excel.AxisType axisType, short sheetIndex, int chartIndex, int axisIndex)
    {
        CellBorder border = null;
        if (writer != null)
        {
            border = new CellBorder();
            writer.ExcelGetAxisMajorGridLine(sheetIndex, chartIndex, plotAreaType, axisType, axisIndex, out FarPoint.Excel.BorderLine borderLine, out bool visible);
            border.IsVisible = visible;
            border.Line = borderLine;
        }
        return border;
    }

    /// <summary>
    /// Axis line counterpart. Its result goes into TopBorder, which the formatting methods apply
    /// even when IsVisible is false.
    /// </summary>
    private static CellBorder BuildAxisLine(FarPoint.Excel.JalneFenChartWriter writer, FarPoint.Excel.PlotAreaType plotAreaType, FarPoint.Excel.AxisType axisType, short sheetIndex, int chartIndex, int axisIndex)
    {
        CellBorder border = null;
        if (writer != null)
        {
            border = new CellBorder();
            writer.ExcelGetAxisLine(sheetIndex, chartIndex, plotAreaType, axisType, axisIndex, out FarPoint.Excel.BorderLine borderLine, out bool visible);
            border.IsVisible = visible;
            border.Line = borderLine;
        }
        return border;
    }

    /// <summary>
    /// Builds the title format for one axis. Returns null when the writer is null, when the writer
    /// says not to include the title, or when the text is null or empty. Font and color come from
    /// every writer. Vertical type and rotation come only from JalneFenChartWriter4 and
    /// JalneFenChartWriter2. Locked and hidden come only from JalneFenChartWriter4. Coordinates
    /// come only from JalneFenChartWriter4 and JalneFenChartWriter3.
    /// </summary>
    private static CellTextFormat BuildAxisTitle(FarPoint.Excel.JalneFenChartWriter writer, short sheetIndex, int chartIndex, FarPoint.Excel.AxisType axisType, int axisIndex)
    {
        CellTextFormat title = null;
        // Computed before the writer check. It only decides whether locked and hidden are copied
        // onto the title.
        bool isSpreadWin = supportedProduct != null && supportedProduct.Product == FarPoint.Excel.SupportedProduct.SpreadWin;
        if (writer != null)
        {
            string text;
            Font font;
            Color color;
            bool include;
            // These defaults are what the title receives from any writer whose overload lacks the
            // matching out parameter.
            float x = 0f;
            float y = 0f;
            FarPoint.Excel.TextVerticalType textVerticalType = FarPoint.Excel.TextVerticalType.horz;
            int rotation = 0;
            bool locked = false;
            bool hidden = false;
            // The interface checks run from richest to poorest. A writer that implements both
            // JalneFenChartWriter2 and JalneFenChartWriter3 takes the JalneFenChartWriter2 path, which
            // leaves x and y at 0, so no title position is stored.
            if (writer is FarPoint.Excel.JalneFenChartWriter4)
            {
                ((FarPoint.Excel.JalneFenChartWriter4)writer).ExcelGetAxisTitle(sheetIndex, chartIndex, axisType, axisIndex, out text, out font, out color, out include, out textVerticalType, out rotation, out locked, out hidden, out x, out y);
            }
            else if (writer is FarPoint.Excel.JalneFenChartWriter2)
            {
                ((FarPoint.Excel.JalneFenChartWriter2)writer).ExcelGetAxisTitle(sheetIndex, chartIndex, axisType, axisIndex, out text, out font, out color, out include, out textVerticalType, out rotation);
            }
            else if (writer is FarPoint.Excel.JalneFenChartWriter3)
            {
                ((FarPoint.Excel.JalneFenChartWriter3)writer).ExcelGetAxisTitle(sheetIndex, chartIndex, axisType, axisIndex, out text, out font, out color, out include, out x, out y, true);
            }
            else
            {
                writer.ExcelGetAxisTitle(sheetIndex, chartIndex, axisType, axisIndex, out text, out font, out color, out include);
            }
            // Example: include true with empty text returns null, so a title with no text is
            // dropped even when the writer asks to include it.
            if (include && !string.IsNullOrEmpty(text))
            {
                title = new CellTextFormat();
                // A new default Pattern is attached to every title built here, and the writer's
                // text goes into FormulaText.
                title.Pattern = new FarPoint.Excel.Pattern();
                title.FormulaText = text;
                title.Font = font;
                title.ForeColor = color;
                // Locked and hidden reach the title only in the SpreadWin case. For writers other
                // than JalneFenChartWriter4 both are still false at this point.
                if (isSpreadWin)
                {
                    title.IsLocked = locked;
                    title.IsHidden = hidden;
                }
                title.VerticalText = textVerticalType;
                title.TextRotation = NormalizeRotation(rotation, textVerticalType);
                // A position is stored only when the writer is not an JalneFenChartWriter4 and both
                // coordinates are non-zero. A title at x = 0 or y = 0 keeps its automatic
                // placement.
                if (!(writer is FarPoint.Excel.JalneFenChartWriter4) && x != 0f && y != 0f)
                {
                    title.Position = new PositionInfo();
                    title.Position.Location = new PointF(x, y);
                }
            }
        }
        return title;
    }

    /// <summary>
    /// Queries the writer for one category axis. XY plot areas, and XYZ plot areas whose series are
    /// not surfaces, get CategoryAxisSettings; every other non-pie plot gets ValueAxisSettings.
    /// Returns null for a null writer or a pie plot area.
    /// </summary>
    private static AxisBase BuildCategoryAxisModel(FarPoint.Excel.JalneFenChartWriter writer, short sheetIndex, int chartIndex, int axisIndex, FarPoint.Excel.PlotAreaType plotAreaType, FarPoint.Excel.SeriesType seriesType)
    {
        AxisBase axis = null;
        if (writer != null && plotAreaType != FarPoint.Excel.PlotAreaType.PiePlotArea)
        {
            bool isXYAxis = false;
            // && binds tighter than ||, so the series-type test applies only to XYZ. An XYPlotArea
            // with a Surface series still takes this branch, while an XYZPlotArea with a Surface
            // series gets ValueAxisSettings.
            if (plotAreaType == FarPoint.Excel.PlotAreaType.XYPlotArea || plotAreaType == FarPoint.Excel.PlotAreaType.XYZPlotArea && seriesType != FarPoint.Excel.SeriesType.Surface && seriesType != FarPoint.Excel.SeriesType.SurfaceWireFrame)
            {
                isXYAxis = true;
                axis = new CategoryAxisSettings();
            }
            else
            {
                axis = new ValueAxisSettings();
            }
            bool forceAutoSkip = false;
            bool axisVisible = true;
            // Without JalneFenChartWriter2 the axis is treated as visible and forceAutoSkip stays
            // false.
            if (writer is FarPoint.Excel.JalneFenChartWriter2)
            {
                ((FarPoint.Excel.JalneFenChartWriter2)writer).ExcelCheckCatAxisType(sheetIndex, chartIndex, plotAreaType, FarPoint.Excel.AxisType.CategoryAxis, axisIndex, out forceAutoSkip, out axisVisible);
            }
            // forceAutoSkip is stored here and is also passed to the JalneFenChartWriter2
            // label-format call below, so the check above must run before that call.
            axis.IsAutoMin = forceAutoSkip;
            axis.IsVisible = axisVisible;
            writer.ExcelGetAxisVisible(sheetIndex, chartIndex, plotAreaType, FarPoint.Excel.AxisType.CategoryAxis, axisIndex, out bool visible);
            axis.IsLogarithmic = visible;
            bool autoMajor;
            bool gridLinesVisible;
            bool crossingAtMax;
            bool autoMinor;
            bool inverted;
            double maximum;
            double minimum;
            double logBase;
            double origin;
            double crossesAt;
            writer.ExcelGetAxisScale(sheetIndex, chartIndex, axisIndex, plotAreaType, FarPoint.Excel.AxisType.CategoryAxis, out autoMajor, out maximum, out gridLinesVisible, out minimum, out crossingAtMax, out logBase, out autoMinor, out origin, out inverted, out crossesAt);
            axis.IsAutoMajor = autoMajor;
            axis.Maximum = maximum;
            axis.IsGridLinesVisible = gridLinesVisible;
            axis.Minimum = minimum;
            axis.IsCrossingAtMax = crossingAtMax;
            axis.LogBase = logBase;
            axis.IsAutoMinor = autoMinor;
            axis.Origin = origin;
            axis.IsInverted = inverted;
            axis.CrossesAt = crossesAt;
            int labelSkip;
            string text;
            if (writer is FarPoint.Excel.JalneFenChartWriter2)
            {
                ((FarPoint.Excel.JalneFenChartWriter2)writer).ExcelGetAxisLabelFormat(sheetIndex, chartIndex, plotAreaType, FarPoint.Excel.AxisType.CategoryAxis, axisIndex, false, out labelSkip, out text, forceAutoSkip);
            }
            else
            {
                writer.ExcelGetAxisLabelFormat(sheetIndex, chartIndex, plotAreaType, FarPoint.Excel.AxisType.CategoryAxis, axisIndex, false, out labelSkip, out text);
            }
            axis.LabelSkip = labelSkip;
            axis.Title = text;
            // isXYAxis is true exactly when axis was created as CategoryAxisSettings, so the type
            // test always agrees with the flag. The CategoryAxisSettings casts in this branch
            // depend on that.
            if (isXYAxis && axis is CategoryAxisSettings)
            {
                double offset;
                bool autoSpacing;
                double width;
                bool reversed;
                FarPoint.Excel.AxisLocation axisLocation;
                if (writer is FarPoint.Excel.JalneFenChartWriter2)
                {
                    double majorUnit = 0.0;
                    bool autoMax = true;
                    ((FarPoint.Excel.JalneFenChartWriter2)writer).ExcelGetYAxisScale(sheetIndex, chartIndex, axisIndex, plotAreaType, FarPoint.Excel.AxisType.CategoryAxis, out offset, out autoSpacing, out width, out reversed, out axisLocation, out majorUnit, out autoMax);
                    axis.MajorUnit = majorUnit;
                    axis.IsAutoMax = autoMax;
                }
                else
                {
                    writer.ExcelGetYAxisScale(sheetIndex, chartIndex, axisIndex, plotAreaType, FarPoint.Excel.AxisType.CategoryAxis, out offset, out autoSpacing, out width, out reversed, out axisLocation);
                }
                ((CategoryAxisSettings)axis).Offset = offset;
                ((CategoryAxisSettings)axis).IsAutoSpacing = autoSpacing;
                ((CategoryAxisSettings)axis).Width = width;
                axis.IsReversed = reversed;
                axis.Location = axisLocation;
            }
            else
            {
                // Non-XY axes take reversal, auto-max and location from the shorter
                // ExcelGetAxisScale overload. JalneFenChartWriter2 also supplies the major unit.
                bool reversed;
                bool autoMax;
                FarPoint.Excel.AxisLocation axisLocation;
                if (writer is FarPoint.Excel.JalneFenChartWriter2)
                {
                    double majorUnit = 0.0;
                    ((FarPoint.Excel.JalneFenChartWriter2)writer).ExcelGetAxisScale(sheetIndex, chartIndex, axisIndex, plotAreaType, FarPoint.Excel.AxisType.CategoryAxis, out reversed, out autoMax, out axisLocation, out majorUnit);
                    axis.MajorUnit = majorUnit;
                }
                else
                {
                    writer.ExcelGetAxisScale(sheetIndex, chartIndex, axisIndex, plotAreaType, FarPoint.Excel.AxisType.CategoryAxis, out reversed, out autoMax, out axisLocation);
                }
                axis.IsReversed = reversed;
                // IsAutoMax is copied only for a writer that is an JalneFenChart and reports no
                // cross axis support. In every other case it keeps whatever the settings object
                // already held.
                if (writer is FarPoint.Excel.JalneFenChart && !((FarPoint.Excel.JalneFenChart)writer).SupportCrossAxis())
                {
                    axis.IsAutoMax = autoMax;
                }
                axis.Location = axisLocation;
                // For a Y plot area the writer must implement JalneFenChartWriter6. Otherwise the
                // cast throws InvalidCastException.
                if (plotAreaType == FarPoint.Excel.PlotAreaType.YPlotArea)
                {
                    ((FarPoint.Excel.JalneFenChartWriter6)writer).ExcelGetAxisLabelInfo(sheetIndex, chartIndex, axisIndex, plotAreaType, FarPoint.Excel.AxisType.CategoryAxis, out short labelInterval, out bool textTickBetween);
                    ((ValueAxisSettings)axis).TickLabelRotation = labelInterval;
                    ((ValueAxisSettings)axis).IsTickMarksVisible = textTickBetween;
                }
            }
            // Tick, label and line styling is read last, after all scale queries, and is never
            // null on this path.
            axis.Format = BuildAxisTickModel(writer, plotAreaType, FarPoint.Excel.AxisType.CategoryAxis, sheetIndex, chartIndex, axisIndex);
        }
        return axis;
    }

    /// <summary>
    /// Builds the serAx element for the series axis of the main plot area, always as axis index 0.
    /// Returns null when BuildSeriesAxisModel gives no settings, which happens for a null writer or
    /// for a plot and series pair that IsSeriesAxisSupported rejects. The title query runs before
    /// that check, so its writer call happens even when the result is discarded.
    /// </summary>
    private static object BuildSeriesAxis(FarPoint.Excel.JalneFenChartWriter writer, short sheetIndex, int chartIndex, FarPoint.Excel.SeriesType seriesType)
    {
        FarPoint.Excel.PlotAreaType mainPlotAreaType = GetMainPlotAreaType();
        SeriesAxisSettings settings = BuildSeriesAxisModel(writer, sheetIndex, chartIndex, 0, mainPlotAreaType, seriesType);
        CellTextFormat title = BuildAxisTitle(writer, sheetIndex, chartIndex, FarPoint.Excel.AxisType.SeriesAxis, 0);
        if (settings != null)
        {
            CT_SerAx serAx = new CT_SerAx();
            // The id is 0 plus ChartIdOffset through BuildUnsignedInt. crossAx comes from
            // CreateAxisId with the same index 0.
            serAx.axId = BuildUnsignedInt(0);
            serAx.scaling = new CT_Scaling();
            serAx.scaling.orientation = new CT_Orientation();
            serAx.scaling.orientation.val = (settings.IsReversed ? ST_Orientation.maxMin : ST_Orientation.minMax);
            serAx.axPos = new CT_AxPos();
            CT_Crosses crosses = new CT_Crosses();
            // AtMaximum puts the axis at the top and makes it cross at the maximum. Every other
            // location falls to the bottom with an autoZero crossing.
            if (settings.Location == FarPoint.Excel.AxisLocation.AtMaximum)
            {
                serAx.axPos.val = ST_AxPos.t;
                crosses.val = ST_Crosses.max;
            }
            else
            {
                serAx.axPos.val = ST_AxPos.b;
                crosses.val = ST_Crosses.autoZero;
            }
            serAx.Item = crosses;
            serAx.crossAx = CreateAxisId(0, true);
            serAx.tickMarkSkip = new CT_Skip();
            // A manual major unit of at least 1 becomes the tick mark skip, capped at 31999 and
            // truncated by the ushort cast: 2.7 gives 2, and 50000 gives 31999. An automatic major
            // unit, or one below 1, writes 1.
            if (!settings.IsAutoMajor && settings.MajorUnit >= 1.0)
            {
                serAx.tickMarkSkip.val = (ushort)Math.Min(31999.0, settings.MajorUnit);
            }
            else
            {
                serAx.tickMarkSkip.val = 1;
            }
            // The label skip uses Origin first, then the manual major unit, each capped at 255.
            // Origin 300 with IsInverted false gives 255. Origin 0.5 with a manual MajorUnit of 4
            // gives 4. If neither case applies, tickLblSkip stays null.
            if (!settings.IsInverted && settings.Origin >= 1.0)
            {
                serAx.tickLblSkip = new CT_Skip();
                serAx.tickLblSkip.val = (ushort)Math.Min(255.0, settings.Origin);
            }
            else if (!settings.IsAutoMajor && settings.MajorUnit >= 1.0)
            {
                serAx.tickLblSkip = new CT_Skip();
                serAx.tickLblSkip.val = (ushort)Math.Min(255.0, settings.MajorUnit);
            }
            // settings.Format is non-null whenever settings is, so tick marks, axis line,
            // gridlines and text properties are filled from it here.
            ApplySeriesAxisTickFormatting(serAx, settings.Format);
            if (title != null)
            {
                // The as cast yields null for a writer that is not a JalneFenChart, and
                // CreateChartTitle receives that null as is.
                serAx.title = CreateChartTitle(writer as FarPoint.Excel.JalneFenChart, title, false);
            }
            serAx.delete = new CT_Boolean();
            // delete is the inverse of IsStacked, so the axis is marked deleted unless the
            // settings say stacked.
            serAx.delete.val = !settings.IsStacked;
            // Title here holds the label-format string from ExcelGetAxisLabelFormat and is written
            // as the number format code. A null or empty string writes no numFmt.
            if (!string.IsNullOrEmpty(settings.Title))
            {
                serAx.numFmt = new CT_NumFmt();
                serAx.numFmt.formatCode = settings.Title;
            }
            return serAx;
        }
        return null;
    }

    /// <summary>
    /// Series-axis twin of ApplyValueAxisFormatting, with the same border roles. It also does
    /// nothing when serAx is null.
    /// </summary>
    private static void ApplySeriesAxisTickFormatting(CT_SerAx serAx, CellStyle style)
    {
        if (serAx != null && style != null)
        {
            CT_TickMark major;
            CT_TickMark minor;
            CT_TickLblPos tickLblPos;
            GetTickMarkSettings(style, out major, out minor, out tickLblPos);
            serAx.majorTickMark = major;
            serAx.minorTickMark = minor;
            serAx.tickLblPos = tickLblPos;
            if (style.TopBorder != null)
            {
                serAx.spPr = new CT_ShapeProperties();
                ApplyLineStyle(style.TopBorder, serAx.spPr);
            }
            // Gridline elements appear only for visible borders. A visible border with no Line
            // yields an element without spPr.
            if (style.BottomBorder != null && style.BottomBorder.IsVisible)
            {
                serAx.majorGridlines = new CT_ChartLines();
                if (style.BottomBorder.Line != null)
                {
                    serAx.majorGridlines.spPr = new CT_ShapeProperties();
                    ApplyLineStyle(style.BottomBorder, serAx.majorGridlines.spPr);
                }
            }
            if (style.LeftBorder != null && style.LeftBorder.IsVisible)
            {
                serAx.minorGridlines = new CT_ChartLines();
                if (style.LeftBorder.Line != null)
                {
                    serAx.minorGridlines.spPr = new CT_ShapeProperties();
                    ApplyLineStyle(style.LeftBorder, serAx.minorGridlines.spPr);
                }
            }
            if (style.Font != null)
            {
                serAx.txPr = CreateTextBody(style.Font, style.ForeColor, style.VerticalText, style.TextRotation);
            }
        }
    }

    /// <summary>
    /// Gathers series-axis settings from two ExcelGetAxisScale overloads and the label format.
    /// Returns null for a null writer or an unsupported plot and series pair, and that null is how
    /// BuildSeriesAxis decides to emit nothing.
    /// </summary>
    private static SeriesAxisSettings BuildSeriesAxisModel(FarPoint.Excel.JalneFenChartWriter writer, short sheetIndex, int chartIndex, int axisIndex, FarPoint.Excel.PlotAreaType plotAreaType, FarPoint.Excel.SeriesType seriesType)
    {
        SeriesAxisSettings settings = null;
        if (writer != null && IsSeriesAxisSupported(plotAreaType, seriesType))
        {
            settings = new SeriesAxisSettings();
            bool autoMin;
            bool autoMax;
            bool logarithmic;
            bool autoMajor;
            bool inverted;
            double maximum;
            double minimum;
            double minorUnit;
            double majorUnit;
            double origin;
            writer.ExcelGetAxisScale(sheetIndex, chartIndex, axisIndex, plotAreaType, FarPoint.Excel.AxisType.SeriesAxis, out autoMin, out maximum, out autoMax, out minimum, out logarithmic, out minorUnit, out autoMajor, out majorUnit, out inverted, out origin);
            settings.IsAutoMin = autoMin;
            settings.Maximum = maximum;
            settings.IsAutoMax = autoMax;
            settings.Minimum = minimum;
            settings.IsLogarithmic = logarithmic;
            settings.MinorUnit = minorUnit;
            settings.IsAutoMajor = autoMajor;
            settings.MajorUnit = majorUnit;
            settings.IsInverted = inverted;
            settings.Origin = origin;
            // The three-value overload supplies reversal, label visibility and location.
            // BuildSeriesAxis later turns the location into the axis position and crossing.
            writer.ExcelGetAxisScale(sheetIndex, chartIndex, axisIndex, plotAreaType, FarPoint.Excel.AxisType.SeriesAxis, out bool reversed, out bool labelsVisible, out FarPoint.Excel.AxisLocation axisLocation);
            settings.IsReversed = reversed;
            settings.IsLabelsVisible = labelsVisible;
            settings.Location = axisLocation;
            writer.ExcelGetAxisLabelFormat(sheetIndex, chartIndex, plotAreaType, FarPoint.Excel.AxisType.SeriesAxis, axisIndex, false, out int labelSkip, out string text);
            settings.LabelSkip = labelSkip;
            settings.Title = text;
            settings.Format = BuildAxisTickModel(writer, plotAreaType, FarPoint.Excel.AxisType.SeriesAxis, sheetIndex, chartIndex, 0);
        }
        return settings;
    }

    /// <summary>
    /// Returns true for a Y plot area with one of eight bar, area or line series types, or for an
    /// XYZ plot area with a surface or wireframe series. Every other pair is false, for example an
    /// XY plot area with any series type.
    /// </summary>
    private static bool IsSeriesAxisSupported(FarPoint.Excel.PlotAreaType type, FarPoint.Excel.SeriesType seriesType)
    {
        if (type == FarPoint.Excel.PlotAreaType.YPlotArea)
        {
            // Unlisted series types fall out of the switch into the XYZ check, which also fails
            // for a Y plot area, so they end at false.
            switch (seriesType)
            {
                case FarPoint.Excel.SeriesType.Bar:
                case FarPoint.Excel.SeriesType.StackedBar:
                case FarPoint.Excel.SeriesType.StackedBar100:
                case FarPoint.Excel.SeriesType.ClusteredBar:
                case FarPoint.Excel.SeriesType.Area:
                case FarPoint.Excel.SeriesType.StackedArea:
                case FarPoint.Excel.SeriesType.StackedArea100:
                case FarPoint.Excel.SeriesType.Line:
                    return true;
            }
        }
        if (type == FarPoint.Excel.PlotAreaType.XYZPlotArea && (seriesType == FarPoint.Excel.SeriesType.Surface || seriesType == FarPoint.Excel.SeriesType.SurfaceWireFrame))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Shifts a local axis index by the shared ChartIdOffset to form an axis id, so that index 0
    /// becomes ChartIdOffset itself. The sum is computed as an int and then cast to uint.
    /// </summary>
    private static CT_UnsignedInt BuildUnsignedInt(int id)
    {
        return new CT_UnsignedInt
        {
            val = (uint)(id + ChartIdOffset)
        };
    }

    /// <summary>
    /// Default scaling with minMax orientation, the same value BuildSeriesAxis writes when
    /// IsReversed is false.
    /// </summary>
    private static CT_Scaling BuildDefaultScaling()
    {
        return new CT_Scaling
        {
            orientation = new CT_Orientation
            {
                val = ST_Orientation.minMax
            }
        };
    }

    /// <summary>
    /// Returns an empty extended scaling element with every field left at its default.
    /// </summary>
    private static FarPoint.Excel.EntityClassLibrary.DrawingEx.CT_ValueAxisScaling BuildValueAxisScaling()
    {
        return new FarPoint.Excel.EntityClassLibrary.DrawingEx.CT_ValueAxisScaling();
    }

    /// <summary>
    /// Fills an existing legend element from the writer in this order: layout from the legend
    /// position, overlay, position or layout mode, then font, fill and border. Nothing happens when
    /// the writer or the legend is null. The SpreadWin case writes legendPos and calls
    /// SetManualLayout with the manual-layout flag; any other product only gets SetLayoutPosition.
    /// </summary>
    private static void ApplyLegend(FarPoint.Excel.JalneFenChartWriter writer, CT_Legend legend, short sheetIndex, int chartIndex)
    {
        if (writer == null)
        {
            return;
        }
        bool isSpreadWin = supportedProduct != null && supportedProduct.Product == FarPoint.Excel.SupportedProduct.SpreadWin;
        bool overlay = false;
        bool manualLayout = false;
        // 2 maps to right and stays in effect when the writer is not an JalneFenChartWriter4, which
        // is the only source of a position.
        int legendPosition = 2;
        // Checked before any writer call, so a null legend returns without querying the writer.
        if (legend == null)
        {
            return;
        }
        PointF location = PointF.Empty;
        SizeF size = SizeF.Empty;
        writer.ExcelGetLegendPosition(sheetIndex, chartIndex, out location, out size);
        // Any existing layout is replaced with a new one on every call, so the legend.layout null
        // check below always passes.
        legend.layout = new CT_Layout();
        // overlay is written only for JalneFenChartWriter4 writers. Other writers emit no overlay
        // element.
        if (writer is FarPoint.Excel.JalneFenChartWriter4)
        {
            ((FarPoint.Excel.JalneFenChartWriter4)writer).ExcelGetLegendOverlay(sheetIndex, chartIndex, out overlay, out manualLayout, out legendPosition);
            legend.overlay = new CT_Boolean();
            legend.overlay.val = overlay;
        }
        if (isSpreadWin)
        {
            if (legend.layout != null)
            {
                legend.legendPos = new CT_LegendPos();
                // Writer positions 0 to 4 map to top, left, right, bottom and top-right. Any other
                // number, for example 7 or -1, falls back to bottom.
                switch (legendPosition)
                {
                    case 0:
                        legend.legendPos.val = ST_LegendPos.t;
                        break;
                    case 1:
                        legend.legendPos.val = ST_LegendPos.l;
                        break;
                    case 2:
                        legend.legendPos.val = ST_LegendPos.r;
                        break;
                    case 3:
                        legend.legendPos.val = ST_LegendPos.b;
                        break;
                    case 4:
                        legend.legendPos.val = ST_LegendPos.tr;
                        break;
                    default:
                        legend.legendPos.val = ST_LegendPos.b;
                        break;
                }
            }
            // Unlike the other branch, this one also passes manualLayout, which stays false unless
            // a JalneFenChartWriter4 set it.
            SetManualLayout(legend.layout, location, size, false, manualLayout);
        }
        else
        {
            SetLayoutPosition(legend.layout, location, size, false);
        }
        writer.ExcelGetLegendFont(sheetIndex, chartIndex, out Font font, out Color color);
        // Text properties are built only when there is a font; a color on its own is not written.
        if (font != null)
        {
            legend.txPr = CreateEmptyTextBody(true);
            SetTextBody(legend.txPr, string.Empty, font, color);
        }
        writer.ExcelGetLegendArea(sheetIndex, chartIndex, out FarPoint.Excel.FillInfo fillInfo);
        if (fillInfo != null)
        {
            // The fill must be applied before the border. The border reuses the spPr created here
            // and creates its own only when there was no fill, so both end up in one
            // shape-properties object.
            legend.spPr = new CT_ShapeProperties();
            ApplyFillToShape(legend.spPr, fillInfo);
        }
        writer.ExcelGetLegendBorder(sheetIndex, chartIndex, out FarPoint.Excel.BorderLine borderLine, out bool borderVisible);
        if (borderLine != null)
        {
            if (legend.spPr == null)
            {
                legend.spPr = new CT_ShapeProperties();
            }
            ApplyBorderLine(legend.spPr, borderLine);
        }
    }
}
