using System;
using System.Globalization;
using System.Collections.Generic;
using System.Drawing;
using FarPoint.Excel;
using FarPoint.Excel.EntityClassLibrary.DrawingML;
using FarPoint.Excel.EntityClassLibrary.DrawingEx;
using CT_TextBody = FarPoint.Excel.EntityClassLibrary.DrawingML.CT_TextBody;

#region Excel Chart Read/Write

internal partial class ChartAxisBuilder
{
    #region Methods

    private static void ApplyNumberFormat(FarPoint.Excel.EntityClassLibrary.DrawingEx.CT_NumberFormat numFmt, AxisBase axisScaleAndTicksInfo)
    {
        if (numFmt == null || axisScaleAndTicksInfo == null)
            return;
        axisScaleAndTicksInfo.LabelSkip = ChartFormat2.FromFormatCode(numFmt.formatCode);
        axisScaleAndTicksInfo.Title = numFmt.formatCode;
    }

    private static uint GetTickLabelSkip(CT_Skip value)
    {
        // Absent skip element means a skip of 1, so every label is shown; the stored value is used
        // as is otherwise.
        uint ret = 1;
        if (value != null)
        {
            ret = value.val;
        }
        return ret;
    }

    /// <summary>
    /// Callers seed both ref values with the axis's current settings, so anything not matched here
    /// leaves them as they were. A "min" crossing and any item that is neither crosses nor a double
    /// change nothing.
    /// </summary>
    private static void ReadCrossesValue(object axisLocationType, ref AxisLocation axisLocation, ref double axisAt)
    {
        if (axisLocationType is CT_Crosses)
        {
            CT_Crosses crosses = (CT_Crosses)axisLocationType;
            switch (crosses.val)
            {
                case ST_Crosses.min:
                    break;
                case ST_Crosses.autoZero:
                    axisLocation = AxisLocation.Auto;
                    break;
                case ST_Crosses.max:
                    axisLocation = AxisLocation.AtMaximum;
                    break;
            }

        }
        else if (axisLocationType is CT_Double)
        {
            CT_Double scaleAt = (CT_Double)axisLocationType;
            axisAt = scaleAt.val;
            // A numeric crossing point always switches the location to Custom, so the value stored
            // in axisAt takes effect.
            axisLocation = AxisLocation.Custom;
        }
    }

    /// <summary>
    /// Both outputs are null when the axis element is null. d stays null when the axis has no
    /// title, so callers must check both.
    /// </summary>
    private static void BuildDateAxis(CT_DateAx a, CT_OfficeStyleSheet b, out ValueAxisSettings c, out CellTextFormat d)
    {
        c = null;
        d = null;
        if (a != null)
        {
            if (a.title != null)
            {
                d = new CellTextFormat();
                d.FormulaText = ChartAxisBuilder.DefaultTitleText2;
                FontStyle fontStyle;
                ReadTitleProperties(a.title, b, d, 10F, out fontStyle);
                // With a Regular style the shared DefaultFont instance is reused; any other style
                // builds a new font with the same name and size. Without a DefaultFont,
                // DefaultFontName at 10 points is used.
                if (d.Font == null)
                    if (ChartAxisBuilder.DefaultFont != null)
                        d.Font = fontStyle == FontStyle.Regular ? ChartAxisBuilder.DefaultFont : CreateFont(ChartAxisBuilder.DefaultFont.Name, ChartAxisBuilder.DefaultFont.Size, fontStyle);
                    else
                        d.Font = CreateFont(ChartAxisBuilder.DefaultFontName, 10F, fontStyle);
                if (d.ForeColor.IsEmpty)
                    d.ForeColor = ChartAxisBuilder.DefaultTextColor;
            }
            c = new ValueAxisSettings();
            c.IsAutoMin = true;
            // -1 marks an element that was absent from the file.
            c.Precision = a.axId == null ? -1 : (int)a.axId.val;
            c.TickCount = a.crossAx == null ? -1 : (int)a.crossAx.val;
            c.Format = new CellStyle();
            if (a.delete != null && a.delete.val)
                c.IsLogarithmic = false;
            if (a.Item != null)
            {
                // The current values are passed in so that an unrecognised crossing leaves them
                // unchanged.
                double axisAt = c.MajorUnit;
                AxisLocation axisLocation = c.Location;
                ReadCrossesValue(a.Item, ref axisLocation, ref axisAt);
                c.MajorUnit = axisAt;
                c.Location = axisLocation;
            }
            // Units and scaling are read only when the base time unit is absent or is day; other
            // base units leave these settings at their defaults.
            if ((a.baseTimeUnit == null || (a.baseTimeUnit != null && a.baseTimeUnit.val == ST_TimeUnit.days)))
            {
                ApplyAxisUnits(a.majorUnit, a.minorUnit, c);
            }
            ApplyAutoFlag(a.auto, c);
            if ((a.baseTimeUnit == null || (a.baseTimeUnit != null && a.baseTimeUnit.val == ST_TimeUnit.days)))
            {
                ApplyScaling(a.scaling, c);
            }
            ApplyLabelOffset(a.lblOffset, c);
            ApplyAxisNumberFormat(a.numFmt, c);
            // The date axis always gets a CrossesAt of 1.0, whatever the file holds.
            c.CrossesAt = 1.0;
            c.IsInverted = true;
            // ParseTickMark returns false for a missing element, so a date axis with no major tick
            // mark element ends up with IsHidden false. The value and series axes handle this case
            // differently.
            c.Format.IsHidden = ParseTickMark(a.majorTickMark);
            c.Format.IsLocked = ParseTickMark(a.minorTickMark);
            c.Format.IsMerged = ParseTickLabelVisible(a.tickLblPos);
            c.Format.TopBorder = CreateLineBorder(a.spPr, b);
            // A gridlines element without shape properties still turns the gridlines on, with a
            // default visible border.
            if (a.majorGridlines != null)
            {
                if (a.majorGridlines.spPr != null)
                    c.Format.BottomBorder = CreateLineBorder(a.majorGridlines.spPr, b);
                else
                    c.Format.BottomBorder = new CellBorder(true);
            }
            if (a.minorGridlines != null)
            {
                if (a.minorGridlines.spPr != null)
                    c.Format.LeftBorder = CreateLineBorder(a.minorGridlines.spPr, b);
                else
                    c.Format.LeftBorder = new CellBorder(true);
            }
            ApplyTextProperties(a.txPr, a.spPr, b, c.Format);
        }
    }

    /// <summary>
    /// Same layout as BuildDateAxis. In addition, this reads display units, the crossBetween
    /// setting and, for SpreadWin only, the title overlay and manual layout.
    /// </summary>
    private static void BuildValueAxis(CT_ValAx a, CT_OfficeStyleSheet b, out CategoryAxisSettings c, out CellTextFormat d)
    {
        // Computed once, because the SpreadWin-only branch below depends on it.
        bool isSupportSpreadWin = supportedProduct != null && supportedProduct.Product == SupportedProduct.SpreadWin;
        c = null;
        d = null;
        if (a != null)
        {
            if (a.title != null)
            {
                d = new CellTextFormat();
                d.FormulaText = ChartAxisBuilder.DefaultTitleText2;
                FontStyle fontStyle;
                ReadTitleProperties(a.title, b, d, 10F, out fontStyle);
                if (d.Font == null)
                    if (ChartAxisBuilder.DefaultFont != null)
                        d.Font = fontStyle == FontStyle.Regular ? ChartAxisBuilder.DefaultFont : CreateFont(ChartAxisBuilder.DefaultFont.Name, ChartAxisBuilder.DefaultFont.Size, fontStyle);
                    else
                        d.Font = CreateFont(ChartAxisBuilder.DefaultFontName, 10F, fontStyle);
                if (d.ForeColor.IsEmpty)
                    d.ForeColor = ChartAxisBuilder.DefaultTextColor;
            }
            c = new CategoryAxisSettings();
            c.Index = a.axId == null ? -1 : (int)a.axId.val;
            c.Count = a.crossAx == null ? -1 : (int)a.crossAx.val;
            if (isSupportSpreadWin)
            {
                if (a.title != null && a.title.overlay != null)
                    d.IsLocked = c.IsOpposite = a.title.overlay.val;
                if (a.title!=null && a.title.layout!=null&&a.title.layout.manualLayout != null)
                    c.IsCrossingAtMax = true;
            }
            if (a.delete != null && a.delete.val)
                c.IsReversed = false;
            if (a.Item != null)
            {
                // Seeded with the current values, so an unrecognised crossing leaves them
                // unchanged.
                double axisAt = c.Spacing;
                AxisLocation axisLocation = c.Location;
                ReadCrossesValue(a.Item, ref axisLocation, ref axisAt);
                c.Spacing = axisAt;
                c.Location = axisLocation;
            }
            c.Format = new CellStyle();
            ApplyScaling(a.scaling, c);
            ApplyAxisUnits(a.majorUnit, a.minorUnit, c);
            ApplyDisplayUnits(a.dispUnits, c);
            ApplyAxisNumberFormat(a.numFmt, c);
            // For value axes a missing major tick mark element sets IsHidden to true, unlike the
            // date axis.
            if (a.majorTickMark == null)
                c.Format.IsHidden = true;
            else
                c.Format.IsHidden = ParseTickMark(a.majorTickMark);
            c.Format.IsLocked = ParseTickMark(a.minorTickMark);
            c.Format.IsMerged = ParseTickLabelVisible(a.tickLblPos);
            if (a.crossBetween != null)
            {
                // midCat gives false; every other crossBetween value gives true.
                c.IsTickMarksVisible = (a.crossBetween.val == ST_CrossBetween.midCat ? false : true);
            }
            c.Format.TopBorder = CreateLineBorder(a.spPr, b);
            if (a.majorGridlines != null)
            {
                if (a.majorGridlines.spPr != null)
                    c.Format.BottomBorder = CreateLineBorder(a.majorGridlines.spPr, b);
                else
                    c.Format.BottomBorder = new CellBorder(true);
            }
            if (a.minorGridlines != null)
            {
                if (a.minorGridlines.spPr != null)
                    c.Format.LeftBorder = CreateLineBorder(a.minorGridlines.spPr, b);
                else
                    c.Format.LeftBorder = new CellBorder(true);
            }
            ApplyTextProperties(a.txPr, a.spPr, b, c.Format);
        }
    }

    /// <summary>
    /// Each unit, when present, turns off the matching auto flag before the explicit value is
    /// stored. A missing unit keeps the auto setting.
    /// </summary>
    private static void ApplyAxisUnits(CT_AxisUnit majorUnit, CT_AxisUnit minorUnit, AxisBase axis)
    {
        if (majorUnit != null)
        {
            axis.IsAutoMajor = false;
            axis.MajorUnit = majorUnit.val;
        }
        if (minorUnit != null)
        {
            axis.IsLogarithmic = false;
            axis.MinorUnit = minorUnit.val;
        }
    }

    /// <summary>
    /// Built-in display units become their multiplier, for example thousands gives 1000. A custom
    /// unit is stored as given. An unknown built-in value leaves Width unchanged.
    /// </summary>
    private static void ApplyDisplayUnits(CT_DispUnits dispUnits, CategoryAxisSettings axis)
    {
        if (dispUnits != null)
        {
            if (dispUnits.Item is CT_BuiltInUnit)
            {
                CT_BuiltInUnit builtInUnit = dispUnits.Item as CT_BuiltInUnit;
                switch (builtInUnit.val)
                {
                    case ST_BuiltInUnit.hundreds:
                        axis.Width = 100;
                        break;
                    case ST_BuiltInUnit.thousands:
                        axis.Width = 1000;
                        break;
                    case ST_BuiltInUnit.tenThousands:
                        axis.Width = 10000;
                        break;
                    case ST_BuiltInUnit.hundredThousands:
                        axis.Width = 100000;
                        break;
                    case ST_BuiltInUnit.millions:
                        axis.Width = 1000000;
                        break;
                    case ST_BuiltInUnit.tenMillions:
                        axis.Width = 10000000;
                        break;
                    case ST_BuiltInUnit.hundredMillions:
                        axis.Width = 100000000;
                        break;
                    case ST_BuiltInUnit.billions:
                        axis.Width = 1000000000;
                        break;
                    case ST_BuiltInUnit.trillions:
                        // One trillion is beyond int range, so the literal is a long; it is
                        // converted to Width's type when assigned.
                        axis.Width = 1000000000000;
                        break;
                }
            }
            else if (dispUnits.Item is CT_Double)
            {
                CT_Double dispUnit = dispUnits.Item as CT_Double;
                axis.Width = dispUnit.val;
            }
        }
    }

    /// <summary>
    /// Same mapping as ApplyDisplayUnits, for the extended format, which adds percentage.
    /// </summary>
    private static void ApplyExtDisplayUnits(CT_AxisUnits dispUnits, CategoryAxisSettings axis)
    {
        if (dispUnits != null)
        {
            switch (dispUnits.unit)
            {
                case ST_AxisUnit.hundreds:
                    axis.Width = 100;
                    break;
                case ST_AxisUnit.thousands:
                    axis.Width = 1000;
                    break;
                case ST_AxisUnit.tenThousands:
                    axis.Width = 10000;
                    break;
                case ST_AxisUnit.hundredThousands:
                    axis.Width = 100000;
                    break;
                case ST_AxisUnit.millions:
                    axis.Width = 1000000;
                    break;
                case ST_AxisUnit.tenMillions:
                    axis.Width = 10000000;
                    break;
                case ST_AxisUnit.hundredMillions:
                    axis.Width = 100000000;
                    break;
                case ST_AxisUnit.billions:
                    axis.Width = 1000000000;
                    break;
                case ST_AxisUnit.trillions:
                    axis.Width = 1000000000000;
                    break;
                case ST_AxisUnit.percentage:
                    // Percentage scales by one hundredth, so 0.5 would be shown as 50.
                    axis.Width = 1.0 / 100;
                    break;
            }
        }
    }

    /// <summary>
    /// Same layout as BuildDateAxis, plus label and tick-mark skip and the axis position.
    /// </summary>
    private static void BuildSeriesAxis(CT_SerAx a, CT_OfficeStyleSheet b, out SeriesAxisSettings c, out CellTextFormat d)
    {
        c = null;
        d = null;
        if (a != null)
        {
            if (a.title != null)
            {
                d = new CellTextFormat();
                d.FormulaText = ChartAxisBuilder.DefaultTitleText2;
                FontStyle fontStyle;
                ReadTitleProperties(a.title, b, d, 10F, out fontStyle);
                if (d.Font == null)
                    if (ChartAxisBuilder.DefaultFont != null)
                        d.Font = fontStyle == FontStyle.Regular ? ChartAxisBuilder.DefaultFont : CreateFont(ChartAxisBuilder.DefaultFont.Name, ChartAxisBuilder.DefaultFont.Size, fontStyle);
                    else
                        d.Font = CreateFont(ChartAxisBuilder.DefaultFontName, 10F, fontStyle);
                if (d.ForeColor.IsEmpty)
                    d.ForeColor = ChartAxisBuilder.DefaultTextColor;
            }
            c = new SeriesAxisSettings();
            if (a.delete != null && a.delete.val)
                c.IsStacked = false;
            ApplyScaling(a.scaling, c);
            ApplyAxisNumberFormat(a.numFmt, c);
            // The label skip is set before tickMarkSkip is read, so a tick-mark skip above 1
            // overrides the IsInverted value set here.
            c.Origin = GetTickLabelSkip(a.tickLblSkip);
            if (c.Origin == 1)
            {
                c.IsInverted = true;
            }

            if (a.axPos != null)
            {
                // Right and top positions map to AtMaximum; every other position, including bottom
                // and left, maps to AtMinimum.
                c.Location = a.axPos.val == ST_AxPos.r || a.axPos.val == ST_AxPos.t ? AxisLocation.AtMaximum : AxisLocation.AtMinimum;
            }

            // A skip of 0 or 1 keeps the automatic tick spacing.
            if (a.tickMarkSkip != null && a.tickMarkSkip.val > 1)
            {
                c.IsAutoMajor = false;
                c.IsInverted = false;
                c.MajorUnit = (int)a.tickMarkSkip.val;

            }
            c.Format = new CellStyle();
            if (a.majorTickMark == null)
                c.Format.IsHidden = true;
            else
                c.Format.IsHidden = ParseTickMark(a.majorTickMark);
            c.Format.IsLocked = ParseTickMark(a.minorTickMark);
            c.Format.IsMerged = ParseTickLabelVisible(a.tickLblPos);
            c.Format.TopBorder = CreateLineBorder(a.spPr, b);
            if (a.majorGridlines != null)
            {
                if (a.majorGridlines.spPr != null)
                    c.Format.BottomBorder = CreateLineBorder(a.majorGridlines.spPr, b);
                else
                    c.Format.BottomBorder = new CellBorder(true);
            }
            if (a.minorGridlines != null)
            {
                if (a.minorGridlines.spPr != null)
                    c.Format.LeftBorder = CreateLineBorder(a.minorGridlines.spPr, b);
                else
                    c.Format.LeftBorder = new CellBorder(true);
            }
            ApplyTextProperties(a.txPr, a.spPr, b, c.Format);
        }
    }

    /// <summary>
    /// Each bound, when present, turns off its auto flag. Orientation values other than minMax and
    /// maxMin leave IsReversed unchanged.
    /// </summary>
    private static void ApplyScaling(CT_Scaling a, AxisBase b)
    {
        if (a != null)
        {
            if (a.max != null)
            {
                b.IsAutoMax = false;
                b.Minimum = a.max.val;
            }
            if (a.min != null)
            {
                b.IsAutoMin = false;
                b.Maximum = a.min.val;
            }
            if (a.orientation != null)
            {
                var v = a.orientation.val;
                if (v == ST_Orientation.minMax)
                    b.IsReversed = false;
                else if (v == ST_Orientation.maxMin)
                    b.IsReversed = true;
            }
            // The log base is applied only to CategoryAxisSettings; other axis kinds ignore it.
            if (a.logBase != null && b is CategoryAxisSettings)
            {
                var o = b as CategoryAxisSettings;
                o.IsAutoSpacing = true;
                o.Offset = a.logBase.val;
            }
        }
    }

    /// <summary>
    /// Applies the extended-format scaling. A category scaling sets a gap width on every series in
    /// the list, and a value scaling sets explicit bounds. A null item, or an item of another type,
    /// changes nothing.
    /// </summary>
    private static void ApplyExtScaling(object ax, AxisBase axis, List<SeriesCache> seriesList)
    {
        if (ax != null)
        {
            if (ax is CT_CategoryAxisScaling)
            {
                var mCT_CategoryAxisScaling = ax as CT_CategoryAxisScaling;
                if (seriesList != null)
                {
                    // All series get the same gap width; an empty or missing gapWidth gives 0
                    // rather than leaving each series' value as it was.
                    foreach (var item in seriesList)
                    {
                        // The invariant culture keeps "150.5" readable as 150.5 whatever the
                        // thread culture is. A non-numeric string makes float.Parse throw.
                        item.GapWidth = !string.IsNullOrEmpty(mCT_CategoryAxisScaling.gapWidth) ? float.Parse(mCT_CategoryAxisScaling.gapWidth, System.Globalization.CultureInfo.InvariantCulture) : 0;
                    }
                }
            }
            else if (ax is CT_ValueAxisScaling)
            {
                var mCT_ValueAxisScaling = ax as CT_ValueAxisScaling;
                // Empty or null strings leave the bound on auto. Values are parsed with the
                // invariant culture for the same reason as the gap width.
                if (!string.IsNullOrEmpty(mCT_ValueAxisScaling.max))
                {
                    axis.IsAutoMax = false;
                    axis.Minimum = double.Parse(mCT_ValueAxisScaling.max, System.Globalization.CultureInfo.InvariantCulture);
                }
                if (!string.IsNullOrEmpty(mCT_ValueAxisScaling.min))
                {
                    axis.IsAutoMin = false;
                    axis.Maximum = double.Parse(mCT_ValueAxisScaling.min, System.Globalization.CultureInfo.InvariantCulture);
                }
            }
        }
    }

    /// <summary>
    /// Every kind of tick mark except none counts as visible. A missing element counts as no tick
    /// marks.
    /// </summary>
    private static bool ParseTickMark(CT_TickMark a)
    {
        if (a != null)
            switch (a.val)
            {
                case ST_TickMark.cross:
                    return true;
                case ST_TickMark.@in:
                    return true;
                case ST_TickMark.none:
                    return false;
                case ST_TickMark.@out:
                    return true;
            }
        return false;
    }

    private static bool ParseExtTickMarks(CT_TickMarks a)
    {
        if (a != null)
            switch (a.type)
            {
                case ST_TickMarksType.cross:
                    return true;
                case ST_TickMarksType.@in:
                    return true;
                case ST_TickMarksType.none:
                    return false;
                case ST_TickMarksType.@out:
                    return true;
            }
        return false;
    }

    /// <summary>
    /// Labels count as shown unless the position is none. A missing element also means shown,
    /// unlike tick marks.
    /// </summary>
    private static bool ParseTickLabelVisible(CT_TickLblPos a)
    {
        if (a != null)
            switch (a.val)
            {
                case ST_TickLblPos.high:
                    return true;
                case ST_TickLblPos.low:
                    return true;
                case ST_TickLblPos.nextTo:
                    return true;
                case ST_TickLblPos.none:
                    return false;
            }
        return true;
    }

    private static CellBorder CreateLineBorder(FarPoint.Excel.EntityClassLibrary.DrawingML.CT_ShapeProperties a, CT_OfficeStyleSheet b)
    {

        // Returns null when there are no shape properties or no line element. The writers then
        // skip the rule line, or turn off the major gridline.
        CellBorder ret = null;
        if (a != null && a.ln != null)
        {
            ret = new CellBorder();
            // The fill checks run in order, so noFill wins over solidFill and solidFill wins over
            // gradFill. A line with none of these gets a border with no Line set.
            if (a.ln.noFill != null)
            {
                ret.IsVisible = false;
                BorderLine borderLine = new BorderLine();
                borderLine.Style = LineStyle.None;
                ret.Line = borderLine;
            }
            else if (a.ln.solidFill != null)
            {
                ret.IsVisible = true;
                BorderLine borderLine = new BorderLine();
                borderLine.LineColor = GetSolidFillColor(a.ln.solidFill, b);
                // The line width is stored in EMUs and converted to points. If EmuPerPoint is
                // 12700, a width of 25400 gives 2 points.
                borderLine.Width = a.ln.w / ChartAxisBuilder.EmuPerPoint;
                borderLine.Style = LineStyle.Solid;
                ret.Line = borderLine;
            }
            else if (a.ln.gradFill != null)
            {
                ret.IsVisible = true;
                BorderLine borderLine = new BorderLine();
                // A line can't show a gradient, so the first gradient stop with a non-empty color
                // becomes the line color. If every stop is empty, LineColor keeps its default.
                for (int i = 0; i < a.ln.gradFill.gsLst.Length; i++)
                {
                    Color color = GetGradientStopColor(a.ln.gradFill.gsLst[i], b);
                    if (!color.IsEmpty)
                    {
                        borderLine.LineColor = color;
                        break;
                    }
                }
                borderLine.Width = a.ln.w / ChartAxisBuilder.EmuPerPoint;
                borderLine.Style = LineStyle.Solid;
                ret.Line = borderLine;
            }
        }
        return ret;
    }

    /// <summary>
    /// Same rules as CreateLineBorder, but for the extended-format shape properties and their color
    /// helpers.
    /// </summary>
    private static CellBorder CreateExtLineBorder(FarPoint.Excel.EntityClassLibrary.DrawingEx.CT_ShapeProperties a, CT_OfficeStyleSheet b)
    {

        CellBorder ret = null;
        if (a != null && a.ln != null)
        {
            ret = new CellBorder();
            if (a.ln.noFill != null)
            {
                ret.IsVisible = false;
                BorderLine borderLine = new BorderLine();
                borderLine.Style = LineStyle.None;
                ret.Line = borderLine;
            }
            else if (a.ln.solidFill != null)
            {
                ret.IsVisible = true;
                BorderLine borderLine = new BorderLine();
                borderLine.LineColor = GetSolidFillColor(a.ln.solidFill, b);
                // The width is again converted from EMUs to points.
                borderLine.Width = a.ln.w / ChartAxisBuilder.EmuPerPoint;
                borderLine.Style = LineStyle.Solid;
                ret.Line = borderLine;
            }
            else if (a.ln.gradFill != null)
            {
                ret.IsVisible = true;
                BorderLine borderLine = new BorderLine();
                // The first gradient stop with a non-empty color wins, as in CreateLineBorder.
                for (int i = 0; i < a.ln.gradFill.gsLst.Length; i++)
                {
                    Color color = GetGradientStopColor(a.ln.gradFill.gsLst[i], b);
                    if (!color.IsEmpty)
                    {
                        borderLine.LineColor = color;
                        break;
                    }
                }
                borderLine.Width = a.ln.w / ChartAxisBuilder.EmuPerPoint;
                borderLine.Style = LineStyle.Solid;
                ret.Line = borderLine;
            }
        }
        return ret;
    }

    /// <summary>
    /// The text defaults come first, so that the shape fill and body properties are applied to a
    /// style that already has its font and color.
    /// </summary>
    private static void ApplyTextProperties(CT_TextBody a, FarPoint.Excel.EntityClassLibrary.DrawingML.CT_ShapeProperties b, CT_OfficeStyleSheet c, CellStyle style)
    {
        ApplyTextDefaults(a, c, style);
        if (b != null)
        {
            Pattern pattern;
            GetShapePattern(b, c, out pattern);
            if (pattern != null)
                style.Fill = pattern.Fill;
        }
        if (a != null)
            ApplyBodyProperties(style, a.bodyPr);
    }

    /// <summary>
    /// When the text body is null, only the fallback font and color at the end are applied.
    /// </summary>
    private static void ApplyTextDefaults(CT_TextBody a, CT_OfficeStyleSheet b, CellStyle style)
    {
        if (a != null)
        {
            FontStyle fontstyle;
            style.Font = GetTextBodyFont(a, b, 10F, out fontstyle);
            if (style.Font == null)
            {
                if (ChartAxisBuilder.DefaultFont != null)
                    style.Font = CreateFont(ChartAxisBuilder.DefaultFont.Name, ChartAxisBuilder.DefaultFont.Size, fontstyle);
                else
                    style.Font = CreateFont(ChartAxisBuilder.DefaultFontName, 10F, fontstyle);
            }
            // Only the default run fill of the first paragraph sets the label color; later
            // paragraphs are ignored.
            if (a != null && a.p != null && a.p.Length > 0 && a.p[0].pPr != null && a.p[0].pPr.defRPr != null && a.p[0].pPr.defRPr.solidFill != null)
            {
                style.ForeColor = GetSolidFillColor(a.p[0].pPr.defRPr.solidFill, b);
            }
        }
        // This fallback also covers a null text body, so style.Font is never left null.
        if (style.Font == null)
            style.Font = GetDefaultFont();
        if (style.ForeColor.IsEmpty)
            style.ForeColor = ChartAxisBuilder.DefaultTextColor;
    }

    /// <summary>
    /// Sends a date axis to the reader as the category axis with index 0. Readers that implement
    /// JalneFenChartReader2 get the overloads that take more settings.
    /// </summary>
    private static void WriteCategoryAxis(JalneFenChartReader a, short b, int c, PlotAreaType d, ValueAxisSettings axis)
    {
        bool isSupportSpreadWin = supportedProduct != null && supportedProduct.Product == SupportedProduct.SpreadWin;
        if (axis != null)
        {
            if (a is JalneFenChartReader2)
            {
                ((JalneFenChartReader2)a).ExcelCreateXAxis(b, c, 0, d, axis.Location, axis.MajorUnit, axis.IsAutoMin, axis.IsVisible);
            }
            else
            {
                a.ExcelCreateXAxis(b, c, 0, d, axis.Location);
            }

            // This overload of ExcelSetAxisScale takes the reversal, auto and crossing settings.
            // The later call with more arguments sends the bounds and units.
            a.ExcelSetAxisScale(b, c, d, AxisType.CategoryAxis, 0, axis.IsReversed, axis.IsAutoMax, axis.IsInverted, axis.CrossesAt);
            if (a is JalneFenChartReader2)
            {
                ((JalneFenChartReader2)a).ExcelSetAxisLabelFormat(b, c, d, AxisType.CategoryAxis, 0, false, axis.LabelSkip, axis.Title, axis.IsAutoMin);
            }
            else
            {
                a.ExcelSetAxisLabelFormat(b, c, d, AxisType.CategoryAxis, 0, false, axis.LabelSkip, axis.Title);
            }
            //According the spec
            //Competitive "A notable problem with this element is that it can only
            //               offset the labels by a certain percentage (between 0 and 100) of the space between two category gridlines,
            //               so unless the distance between two category gridlines is set to 2 mm, this element is unable to offset labels by 1 mm.
            if ((isSupportSpreadWin && d == PlotAreaType.YPlotArea && axis.TickLabelRotation > 0 && (a is JalneFenChartReader8 || axis.TickLabelRotation != 100)) ||
               d == PlotAreaType.YPlotArea && axis.TickLabelRotation > 0 && axis.TickLabelRotation != 100 ||
               axis.IsTickMarksVisible)
            {
                // The receiver reads these entries by their string keys, so changing the key names
                // changes what the reader gets.
                Dictionary<string, object> axisTest = new Dictionary<string, object>();
                Dictionary<string, object> axisSetting = new Dictionary<string, object>();
                axisSetting.Add("PlotAreaType", d);
                axisSetting.Add("AxisType", AxisType.CategoryAxis);
                axisSetting.Add("Index", 0);
                axisSetting.Add("LabelOffset", axis.TickLabelRotation);
                axisSetting.Add("MultiLevel", axis.IsTickMarksVisible);
                axisTest.Add("ExcelSetAxisInfo", axisSetting);
                ((JalneFenChartReaderSetting)a).SetChartInfo(b, c, axisTest, null);//only Spread set axis info to chart according to user specified value.or only chart has the multilevel axis.
            }

            JalneFenChart excelChart = a as JalneFenChart;
            // The crossing and scale call is made unless the reader is an JalneFenChart that reports
            // no cross-axis support.
            if (excelChart == null || excelChart.SupportCrossAxis())
            {
                a.ExcelSetAxisScale(b, c, d, AxisType.CategoryAxis, 0, axis.IsAutoMajor, axis.Maximum, axis.IsGridLinesVisible, axis.Minimum, axis.IsCrossingAtMax, axis.LogBase, axis.IsAutoMinor, axis.Origin);
            }
            if (axis.Format != null)
            {
                if (axis.Format != null)
                {
                    if (axis.Format.BottomBorder != null)
                    {
                        CellBorder line = axis.Format.BottomBorder;
                        a.ExcelSetAxisMajorGridLine(b, c, d, AxisType.CategoryAxis, 0, line.Line, line.IsVisible);
                    }
                    else
                    {
                        // An axis without major gridlines sends an explicit off, so gridlines the
                        // reader shows by default get turned off.
                        a.ExcelSetAxisMajorGridLine(b, c, d, AxisType.CategoryAxis, 0, null, false);
                    }
                    if (axis.Format.LeftBorder != null)
                    {
                        CellBorder line = axis.Format.LeftBorder;
                        a.ExcelSetAxisMinorGridLine(b, c, d, AxisType.CategoryAxis, 0, line.Line, line.IsVisible);
                    }
                    if (axis.Format.TopBorder != null)
                    {
                        CellBorder line = axis.Format.TopBorder;
                        a.ExcelSetAxisRuleLine(b, c, d, AxisType.CategoryAxis, 0, line.Line, line.IsVisible);
                    }
                }
                a.ExcelSetAxisTick(b, c, d, AxisType.CategoryAxis, 0, axis.Format.IsHidden, axis.Format.IsLocked, axis.Format.IsMerged);
                if (axis.Format.Font != null)
                {
                    if (a is JalneFenChartReader2)
                    {
                        ((JalneFenChartReader2)a).ExcelSetAxisLabels(b, c, d, AxisType.CategoryAxis, 0, axis.Format.Font, axis.Format.ForeColor, axis.Format.VerticalText, axis.Format.TextRotation);
                    }
                    else
                    {
                        a.ExcelSetAxisLabels(b, c, d, AxisType.CategoryAxis, 0, axis.Format.Font, axis.Format.ForeColor);
                    }
                }
            }
            // The visibility call is made only when the flag is false, so visible axes keep the
            // reader's default.
            if (!axis.IsLogarithmic)
                a.ExcelSetAxisVisible(b, c, d, AxisType.CategoryAxis, 0, axis.IsLogarithmic);
        }
    }

    /// <summary>
    /// Creates a value or category axis at the given index and sends its scale, labels, gridlines,
    /// ticks and fonts to the reader.
    /// </summary>
    private static void WriteAxis(JalneFenChartReader a, short b, int c, CategoryAxisSettings axis, PlotAreaType _PlotAreaType, AxisType _AxisType, int _AxisIndex)
    {
        if (axis != null)
        {
            if (_AxisType == AxisType.ValueAxis)
            {
                if (a is JalneFenChartReader2)
                {
                    ((JalneFenChartReader2)a).ExcelCreateYAxis(b, c, _AxisIndex, _PlotAreaType, axis.Location, axis.Spacing);
                }
                else
                {
                    a.ExcelCreateYAxis(b, c, _AxisIndex, _PlotAreaType, axis.Location);
                }
            }
            else if (a is JalneFenChartReader2)
            {
                ((JalneFenChartReader2)a).ExcelCreateXAxis(b, c, _AxisIndex, _PlotAreaType, axis.Location, axis.Spacing, axis.IsAutoMin, axis.IsVisible);
            }
            else
            {
                a.ExcelCreateXAxis(b, c, _AxisIndex, _PlotAreaType, axis.Location);
            }
            // The last two arguments are always true and 1.0 for these axes.
            a.ExcelSetAxisScale(b, c, _PlotAreaType, _AxisType, _AxisIndex, axis.IsLabelsVisible, axis.IsTickMarksVisible, true, 1.0);

            JalneFenChart excelChart = a as JalneFenChart;
            // The full scale call is always made for value axes. Category axes get it when
            // IsAutoMin is set, or when the reader is an JalneFenChart without cross-axis support.
            if (_AxisType == AxisType.ValueAxis ||
               (_AxisType != AxisType.ValueAxis && axis.IsAutoMin) ||
               (excelChart != null && !excelChart.SupportCrossAxis()))
            {
                a.ExcelSetAxisScale(b, c, _PlotAreaType, _AxisType, _AxisIndex, axis.IsAutoMax, axis.Maximum, axis.IsAutoMinor, axis.Minimum, axis.IsLogarithmic, axis.MinorUnit, axis.IsAutoMajor, axis.MajorUnit);
            }
            if (a is JalneFenChartReader2)
            {
                ((JalneFenChartReader2)a).ExcelSetAxisLabelFormat(b, c, _PlotAreaType, _AxisType, _AxisIndex, false, axis.LabelSkip, axis.Title, axis.IsAutoMin);
            }
            else
            {
                a.ExcelSetAxisLabelFormat(b, c, _PlotAreaType, _AxisType, _AxisIndex, false, axis.LabelSkip, axis.Title);
            }

            // Skipped when spacing is not automatic and Width is 0, which is the case when the
            // file had no display units.
            if (axis.IsAutoSpacing || axis.Width != 0)
            {
                a.ExcelSetYAxisScale(b, c, _PlotAreaType, _AxisType, _AxisIndex, axis.IsAutoSpacing, axis.Offset, axis.Width);
            }
            if (axis.Format != null)
            {
                if (axis.Format.BottomBorder != null)
                {
                    CellBorder line = axis.Format.BottomBorder;
                    a.ExcelSetAxisMajorGridLine(b, c, _PlotAreaType, _AxisType, _AxisIndex, line.Line, line.IsVisible);
                }
                else
                {
                    // An axis without major gridlines sends an explicit off, so gridlines the
                    // reader shows by default get turned off.
                    a.ExcelSetAxisMajorGridLine(b, c, _PlotAreaType, _AxisType, _AxisIndex, null, false);
                }
                if (axis.Format.LeftBorder != null)
                {
                    CellBorder line = axis.Format.LeftBorder;
                    a.ExcelSetAxisMinorGridLine(b, c, _PlotAreaType, _AxisType, _AxisIndex, line.Line, line.IsVisible);
                }
                if (axis.Format.TopBorder != null)
                {
                    CellBorder line = axis.Format.TopBorder;
                    a.ExcelSetAxisRuleLine(b, c, _PlotAreaType, _AxisType, _AxisIndex, line.Line, line.IsVisible);
                }
                a.ExcelSetAxisTick(b, c, _PlotAreaType, _AxisType, _AxisIndex, axis.Format.IsHidden, axis.Format.IsLocked, axis.Format.IsMerged);
                if (axis.Format.Font != null)
                {
                    if (a is JalneFenChartReader2)
                    {
                        ((JalneFenChartReader2)a).ExcelSetAxisLabels(b, c, _PlotAreaType, _AxisType, _AxisIndex, axis.Format.Font, axis.Format.ForeColor, axis.Format.VerticalText, axis.Format.TextRotation);
                    }
                    else
                    {
                        a.ExcelSetAxisLabels(b, c, _PlotAreaType, _AxisType, _AxisIndex, axis.Format.Font, axis.Format.ForeColor);
                    }
                }
            }
            // The visibility call is made only when the flag is false, so visible axes keep the
            // reader's default.
            if (!axis.IsReversed)
                a.ExcelSetAxisVisible(b, c, _PlotAreaType, _AxisType, _AxisIndex, axis.IsReversed);
        }
    }

    #endregion
}

#endregion
