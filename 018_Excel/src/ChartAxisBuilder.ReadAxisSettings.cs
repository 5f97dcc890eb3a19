/*
 * Turns the axis elements of a DrawingML chart (date, value and series axes, plus their extension
 * forms) into settings objects, then replays those settings to a chart reader host. Each Build
 * method fills a title CellTextFormat and a settings object whose CellStyle Format carries the
 * tick flags, the axis line and gridline borders, the label font, colour and fill. Small helpers
 * convert crossing, scaling, unit, display-unit, tick-mark and line elements into that shape. The
 * Write methods then make the host calls in a fixed order: create axis, scale, label format,
 * optional extra info, gridlines, ticks, labels and visibility. Shared static state is
 * supportedProduct and the ChartAxisBuilder defaults for font, text colour and title text.
 */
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

    /// <summary>
    /// Sets LabelSkip from the format code through ChartFormat2.FromFormatCode and keeps the raw
    /// code in Title. These are the same two values the Write methods pass to
    /// ExcelSetAxisLabelFormat. Does nothing if either argument is null.
    /// </summary>
    private static void ApplyNumberFormat(FarPoint.Excel.EntityClassLibrary.DrawingEx.CT_NumberFormat numFmt, AxisBase axisScaleAndTicksInfo)
    {
        if (numFmt == null || axisScaleAndTicksInfo == null)
            return;
        axisScaleAndTicksInfo.LabelSkip = ChartFormat2.FromFormatCode(numFmt.formatCode);
        axisScaleAndTicksInfo.Title = numFmt.formatCode;
    }

    /// <summary>
    /// Returns the tick label skip from the element, or 1 when the element is absent.
    /// BuildSeriesAxis relies on that 1 to decide IsInverted.
    /// </summary>
    private static uint GetTickLabelSkip(CT_Skip value)
    {
        uint ret = 1;
        if (value != null)
        {
            ret = value.val;
        }
        return ret;
    }

    /// <summary>
    /// Callers pass in the settings' current location and value and copy both back afterwards, so a
    /// case that sets nothing leaves the defaults as they were. ST_Crosses.min, any unlisted enum
    /// value and an item of any other type change nothing. autoZero gives Auto and max gives
    /// AtMaximum. A numeric crossing gives Custom plus that value: for example, 2.5 gives axisAt
    /// 2.5 and Custom.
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
            // A numeric crossing point is the only case that writes axisAt.
            CT_Double scaleAt = (CT_Double)axisLocationType;
            axisAt = scaleAt.val;
            axisLocation = AxisLocation.Custom;
        }
    }

    /// <summary>
    /// Both outputs are null when the axis element is null. axisTitle stays null when the axis has no
    /// title, so callers must check both.
    /// </summary>
    private static void BuildDateAxis(CT_DateAx dateAxis, CT_OfficeStyleSheet styleSheet, out ValueAxisSettings axisSettings, out CellTextFormat axisTitle)
    {
        // Both outputs start as null, so a null axis element returns nothing without an exception.
        axisSettings = null;
        axisTitle = null;
        if (dateAxis != null)
        {
            if (dateAxis.title != null)
            {
                // The title object exists only when the element has a title, so WriteCategoryAxis
                // callers get a null title otherwise.
                axisTitle = new CellTextFormat();
                // The default title text is set before reading, so it stays whenever
                // ReadTitleProperties sets no other text.
                axisTitle.FormulaText = ChartAxisBuilder.DefaultTitleText2;
                FontStyle fontStyle;
                ReadTitleProperties(dateAxis.title, styleSheet, axisTitle, 10F, out fontStyle);
                // Font fallback: with DefaultFont, the same instance is reused for regular text
                // and a new font with its name and size is made for other styles. Without
                // DefaultFont, DefaultFontName is used at 10 points.
                if (axisTitle.Font == null)
                    if (ChartAxisBuilder.DefaultFont != null)
                        axisTitle.Font = fontStyle == FontStyle.Regular ? ChartAxisBuilder.DefaultFont : CreateFont(ChartAxisBuilder.DefaultFont.Name, ChartAxisBuilder.DefaultFont.Size, fontStyle);
                    else
                        axisTitle.Font = CreateFont(ChartAxisBuilder.DefaultFontName, 10F, fontStyle);
                // An empty colour means the title gave none, so the default text colour is used.
                if (axisTitle.ForeColor.IsEmpty)
                    axisTitle.ForeColor = ChartAxisBuilder.DefaultTextColor;
            }
            axisSettings = new ValueAxisSettings();
            axisSettings.IsAutoMin = true;
            // The axis id is stored in Precision and the crossing axis id in TickCount; -1 marks
            // an absent element.
            axisSettings.Precision = dateAxis.axId == null ? -1 : (int)dateAxis.axId.val;
            axisSettings.TickCount = dateAxis.crossAx == null ? -1 : (int)dateAxis.crossAx.val;
            axisSettings.Format = new CellStyle();
            // The delete flag is recorded by clearing IsLogarithmic. WriteCategoryAxis reads
            // IsLogarithmic false as a request to hide the axis.
            if (dateAxis.delete != null && dateAxis.delete.val)
                axisSettings.IsLogarithmic = false;
            if (dateAxis.Item != null)
            {
                // The crossing value is held in MajorUnit. ApplyAxisUnits runs later and
                // overwrites it when a majorUnit element is present and the time unit allows
                // units.
                double axisAt = axisSettings.MajorUnit;
                AxisLocation axisLocation = axisSettings.Location;
                ReadCrossesValue(dateAxis.Item, ref axisLocation, ref axisAt);
                axisSettings.MajorUnit = axisAt;
                axisSettings.Location = axisLocation;
            }
            // Units and scaling are read only when the base time unit is days or absent. With
            // months or years both are skipped and the defaults stay.
            if ((dateAxis.baseTimeUnit == null || (dateAxis.baseTimeUnit != null && dateAxis.baseTimeUnit.val == ST_TimeUnit.days)))
            {
                ApplyAxisUnits(dateAxis.majorUnit, dateAxis.minorUnit, axisSettings);
            }
            ApplyAutoFlag(dateAxis.auto, axisSettings);
            if ((dateAxis.baseTimeUnit == null || (dateAxis.baseTimeUnit != null && dateAxis.baseTimeUnit.val == ST_TimeUnit.days)))
            {
                ApplyScaling(dateAxis.scaling, axisSettings);
            }
            ApplyLabelOffset(dateAxis.lblOffset, axisSettings);
            ApplyAxisNumberFormat(dateAxis.numFmt, axisSettings);
            // CrossesAt and IsInverted are fixed for every date axis. WriteCategoryAxis passes
            // both in its first ExcelSetAxisScale call.
            axisSettings.CrossesAt = 1.0;
            axisSettings.IsInverted = true;
            // A missing major or minor tick element reads as false here, because ParseTickMark
            // returns false on null. The value and series axes instead force IsHidden to true when
            // majorTickMark is absent.
            axisSettings.Format.IsHidden = ParseTickMark(dateAxis.majorTickMark);
            axisSettings.Format.IsLocked = ParseTickMark(dateAxis.minorTickMark);
            axisSettings.Format.IsMerged = ParseTickLabelVisible(dateAxis.tickLblPos);
            // TopBorder holds the axis line, BottomBorder the major gridlines and LeftBorder the
            // minor gridlines; the Write methods send each to the matching host call.
            axisSettings.Format.TopBorder = CreateLineBorder(dateAxis.spPr, styleSheet);
            if (dateAxis.majorGridlines != null)
            {
                // A gridline element without shape properties still yields a border, built with
                // CellBorder(true), so the gridline is still sent to the host.
                if (dateAxis.majorGridlines.spPr != null)
                    axisSettings.Format.BottomBorder = CreateLineBorder(dateAxis.majorGridlines.spPr, styleSheet);
                else
                    axisSettings.Format.BottomBorder = new CellBorder(true);
            }
            if (dateAxis.minorGridlines != null)
            {
                if (dateAxis.minorGridlines.spPr != null)
                    axisSettings.Format.LeftBorder = CreateLineBorder(dateAxis.minorGridlines.spPr, styleSheet);
                else
                    axisSettings.Format.LeftBorder = new CellBorder(true);
            }
            // This runs last so the font, colour and fill are filled in even when the axis has no
            // text body.
            ApplyTextProperties(dateAxis.txPr, dateAxis.spPr, styleSheet, axisSettings.Format);
        }
    }

    private static void BuildValueAxis(CT_ValAx valueAxis, CT_OfficeStyleSheet styleSheet, out CategoryAxisSettings axisSettings, out CellTextFormat axisTitle)
    {
        // Computed once up front; it only gates the title overlay and manual-layout reading below.
        bool isSupportSpreadWin = supportedProduct != null && supportedProduct.Product == SupportedProduct.SpreadWin;
        axisSettings = null;
        axisTitle = null;
        if (valueAxis != null)
        {
            if (valueAxis.title != null)
            {
                axisTitle = new CellTextFormat();
                axisTitle.FormulaText = ChartAxisBuilder.DefaultTitleText2;
                FontStyle fontStyle;
                ReadTitleProperties(valueAxis.title, styleSheet, axisTitle, 10F, out fontStyle);
                if (axisTitle.Font == null)
                    if (ChartAxisBuilder.DefaultFont != null)
                        axisTitle.Font = fontStyle == FontStyle.Regular ? ChartAxisBuilder.DefaultFont : CreateFont(ChartAxisBuilder.DefaultFont.Name, ChartAxisBuilder.DefaultFont.Size, fontStyle);
                    else
                        axisTitle.Font = CreateFont(ChartAxisBuilder.DefaultFontName, 10F, fontStyle);
                if (axisTitle.ForeColor.IsEmpty)
                    axisTitle.ForeColor = ChartAxisBuilder.DefaultTextColor;
            }
            axisSettings = new CategoryAxisSettings();
            // The axis id goes into Index and the crossing axis id into Count; -1 marks an absent
            // element.
            axisSettings.Index = valueAxis.axId == null ? -1 : (int)valueAxis.axId.val;
            axisSettings.Count = valueAxis.crossAx == null ? -1 : (int)valueAxis.crossAx.val;
            if (isSupportSpreadWin)
            {
                // Guarded by title != null, so axisTitle is known to exist here. The overlay value
                // is stored in both the title's IsLocked and the axis's IsOpposite.
                if (valueAxis.title != null && valueAxis.title.overlay != null)
                    axisTitle.IsLocked = axisSettings.IsOpposite = valueAxis.title.overlay.val;
                // Any manual layout on the title sets IsCrossingAtMax. Its values are not read.
                if (valueAxis.title!=null && valueAxis.title.layout!=null&&valueAxis.title.layout.manualLayout != null)
                    axisSettings.IsCrossingAtMax = true;
            }
            // The delete flag clears IsReversed, and WriteAxis hides the axis when IsReversed is
            // false. ApplyScaling runs later and writes IsReversed again whenever an orientation
            // element exists.
            if (valueAxis.delete != null && valueAxis.delete.val)
                axisSettings.IsReversed = false;
            if (valueAxis.Item != null)
            {
                // For this axis type the crossing value is carried in Spacing. WriteAxis hands it
                // to ExcelCreateYAxis for value axes.
                double axisAt = axisSettings.Spacing;
                AxisLocation axisLocation = axisSettings.Location;
                ReadCrossesValue(valueAxis.Item, ref axisLocation, ref axisAt);
                axisSettings.Spacing = axisAt;
                axisSettings.Location = axisLocation;
            }
            // Format must exist before the tick and border assignments below.
            axisSettings.Format = new CellStyle();
            ApplyScaling(valueAxis.scaling, axisSettings);
            ApplyAxisUnits(valueAxis.majorUnit, valueAxis.minorUnit, axisSettings);
            ApplyDisplayUnits(valueAxis.dispUnits, axisSettings);
            ApplyAxisNumberFormat(valueAxis.numFmt, axisSettings);
            if (valueAxis.majorTickMark == null)
                axisSettings.Format.IsHidden = true;
            else
                axisSettings.Format.IsHidden = ParseTickMark(valueAxis.majorTickMark);
            axisSettings.Format.IsLocked = ParseTickMark(valueAxis.minorTickMark);
            axisSettings.Format.IsMerged = ParseTickLabelVisible(valueAxis.tickLblPos);
            if (valueAxis.crossBetween != null)
            {
                // midCat clears IsTickMarksVisible and any other crossBetween value sets it. With
                // no element, the constructor's value stays.
                axisSettings.IsTickMarksVisible = (valueAxis.crossBetween.val == ST_CrossBetween.midCat ? false : true);
            }
            axisSettings.Format.TopBorder = CreateLineBorder(valueAxis.spPr, styleSheet);
            if (valueAxis.majorGridlines != null)
            {
                if (valueAxis.majorGridlines.spPr != null)
                    axisSettings.Format.BottomBorder = CreateLineBorder(valueAxis.majorGridlines.spPr, styleSheet);
                else
                    axisSettings.Format.BottomBorder = new CellBorder(true);
            }
            if (valueAxis.minorGridlines != null)
            {
                if (valueAxis.minorGridlines.spPr != null)
                    axisSettings.Format.LeftBorder = CreateLineBorder(valueAxis.minorGridlines.spPr, styleSheet);
                else
                    axisSettings.Format.LeftBorder = new CellBorder(true);
            }
            ApplyTextProperties(valueAxis.txPr, valueAxis.spPr, styleSheet, axisSettings.Format);
        }
    }

    /// <summary>
    /// Each element is applied only when present, so absent units keep their auto state. A major
    /// unit clears IsAutoMajor and stores the value. A minor unit clears IsLogarithmic and stores
    /// MinorUnit.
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
    /// Maps a built-in display unit to its power of ten in Width, for example thousands to 1000 and
    /// trillions to 1e12. A custom unit stores its number directly. Unlisted units and a null
    /// element leave Width unchanged. WriteAxis sends Width only when it is non-zero or
    /// IsAutoSpacing is set.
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
    /// Same mapping as ApplyDisplayUnits for the extension element, plus percentage, which maps to
    /// 0.01. Keep both tables in step when adding units.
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
                    axis.Width = 1.0 / 100;
                    break;
            }
        }
    }

    /// <summary>
    /// Builds series axis settings in the same manner as the other builders, but with no crossing
    /// or display units. It adds label skip, axis position and tick mark skip.
    /// </summary>
    private static void BuildSeriesAxis(CT_SerAx seriesAxis, CT_OfficeStyleSheet styleSheet, out SeriesAxisSettings axisSettings, out CellTextFormat axisTitle)
    {
        axisSettings = null;
        axisTitle = null;
        if (seriesAxis != null)
        {
            if (seriesAxis.title != null)
            {
                axisTitle = new CellTextFormat();
                axisTitle.FormulaText = ChartAxisBuilder.DefaultTitleText2;
                FontStyle fontStyle;
                ReadTitleProperties(seriesAxis.title, styleSheet, axisTitle, 10F, out fontStyle);
                if (axisTitle.Font == null)
                    if (ChartAxisBuilder.DefaultFont != null)
                        axisTitle.Font = fontStyle == FontStyle.Regular ? ChartAxisBuilder.DefaultFont : CreateFont(ChartAxisBuilder.DefaultFont.Name, ChartAxisBuilder.DefaultFont.Size, fontStyle);
                    else
                        axisTitle.Font = CreateFont(ChartAxisBuilder.DefaultFontName, 10F, fontStyle);
                if (axisTitle.ForeColor.IsEmpty)
                    axisTitle.ForeColor = ChartAxisBuilder.DefaultTextColor;
            }
            axisSettings = new SeriesAxisSettings();
            // The delete flag is recorded by clearing IsStacked.
            if (seriesAxis.delete != null && seriesAxis.delete.val)
                axisSettings.IsStacked = false;
            ApplyScaling(seriesAxis.scaling, axisSettings);
            ApplyAxisNumberFormat(seriesAxis.numFmt, axisSettings);
            // Origin holds the label skip. An absent element gives 1, which sets IsInverted.
            axisSettings.Origin = GetTickLabelSkip(seriesAxis.tickLblSkip);
            if (axisSettings.Origin == 1)
            {
                axisSettings.IsInverted = true;
            }

            if (seriesAxis.axPos != null)
            {
                // Right or top positions map to AtMaximum. Every other position, left or bottom,
                // maps to AtMinimum.
                axisSettings.Location = seriesAxis.axPos.val == ST_AxPos.r || seriesAxis.axPos.val == ST_AxPos.t ? AxisLocation.AtMaximum : AxisLocation.AtMinimum;
            }

            // Only a skip above 1 counts. It turns off auto major and IsInverted, so this block
            // overrides the IsInverted set above. For example, tickMarkSkip 3 gives MajorUnit 3
            // with IsInverted false.
            if (seriesAxis.tickMarkSkip != null && seriesAxis.tickMarkSkip.val > 1)
            {
                axisSettings.IsAutoMajor = false;
                axisSettings.IsInverted = false;
                axisSettings.MajorUnit = (int)seriesAxis.tickMarkSkip.val;

            }
            axisSettings.Format = new CellStyle();
            // An absent major tick element forces IsHidden to true instead of using
            // ParseTickMark's null result of false.
            if (seriesAxis.majorTickMark == null)
                axisSettings.Format.IsHidden = true;
            else
                axisSettings.Format.IsHidden = ParseTickMark(seriesAxis.majorTickMark);
            axisSettings.Format.IsLocked = ParseTickMark(seriesAxis.minorTickMark);
            axisSettings.Format.IsMerged = ParseTickLabelVisible(seriesAxis.tickLblPos);
            axisSettings.Format.TopBorder = CreateLineBorder(seriesAxis.spPr, styleSheet);
            if (seriesAxis.majorGridlines != null)
            {
                if (seriesAxis.majorGridlines.spPr != null)
                    axisSettings.Format.BottomBorder = CreateLineBorder(seriesAxis.majorGridlines.spPr, styleSheet);
                else
                    axisSettings.Format.BottomBorder = new CellBorder(true);
            }
            if (seriesAxis.minorGridlines != null)
            {
                if (seriesAxis.minorGridlines.spPr != null)
                    axisSettings.Format.LeftBorder = CreateLineBorder(seriesAxis.minorGridlines.spPr, styleSheet);
                else
                    axisSettings.Format.LeftBorder = new CellBorder(true);
            }
            ApplyTextProperties(seriesAxis.txPr, seriesAxis.spPr, styleSheet, axisSettings.Format);
        }
    }

    /// <summary>
    /// Reads the numeric axis bounds, orientation and log base. Each part is applied only when
    /// present, and a present bound clears the matching auto flag.
    /// </summary>
    private static void ApplyScaling(CT_Scaling scaling, AxisBase axis)
    {
        if (scaling != null)
        {
            if (scaling.max != null)
            {
                axis.IsAutoMax = false;
                // The scaling max is written to Minimum and the min to Maximum. WriteAxis and
                // WriteCategoryAxis pass these properties through as they are.
                axis.Minimum = scaling.max.val;
            }
            if (scaling.min != null)
            {
                axis.IsAutoMin = false;
                axis.Maximum = scaling.min.val;
            }
            if (scaling.orientation != null)
            {
                var v = scaling.orientation.val;
                // minMax clears IsReversed and maxMin sets it. Other values leave it alone.
                if (v == ST_Orientation.minMax)
                    axis.IsReversed = false;
                else if (v == ST_Orientation.maxMin)
                    axis.IsReversed = true;
            }
            // Log base is kept only for CategoryAxisSettings. It sets IsAutoSpacing and stores the
            // base in Offset, which makes WriteAxis call ExcelSetYAxisScale.
            if (scaling.logBase != null && axis is CategoryAxisSettings)
            {
                var o = axis as CategoryAxisSettings;
                o.IsAutoSpacing = true;
                o.Offset = scaling.logBase.val;
            }
        }
    }

    /// <summary>
    /// Handles the extension scaling forms, whose values arrive as strings. It parses them with the
    /// invariant culture so "1.5" reads the same under every locale. A non-numeric string makes
    /// Parse throw FormatException.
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
                    foreach (var item in seriesList)
                    {
                        // Every series in the list gets the same gap width. A null or empty string
                        // gives 0, and "150" gives 150. With no series list nothing is applied.
                        item.GapWidth = !string.IsNullOrEmpty(mCT_CategoryAxisScaling.gapWidth) ? float.Parse(mCT_CategoryAxisScaling.gapWidth, System.Globalization.CultureInfo.InvariantCulture) : 0;
                    }
                }
            }
            else if (ax is CT_ValueAxisScaling)
            {
                var mCT_ValueAxisScaling = ax as CT_ValueAxisScaling;
                // Mirrors ApplyScaling: max goes to Minimum and min to Maximum, each clearing its
                // auto flag.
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
    /// True for cross, in and out; false for none, a null element or any unlisted value. Callers
    /// store the result as a "tick shown" flag in the Format.
    /// </summary>
    private static bool ParseTickMark(CT_TickMark tickMark)
    {
        if (tickMark != null)
            switch (tickMark.val)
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

    /// <summary>
    /// Same rule as ParseTickMark for the extension tick-mark element.
    /// </summary>
    private static bool ParseExtTickMarks(CT_TickMarks tickMarks)
    {
        if (tickMarks != null)
            switch (tickMarks.type)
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
    /// Labels count as visible unless the position is none. A null element also returns true, so
    /// labels show by default.
    /// </summary>
    private static bool ParseTickLabelVisible(CT_TickLblPos tickLabelPosition)
    {
        if (tickLabelPosition != null)
            switch (tickLabelPosition.val)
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

    /// <summary>
    /// Returns null when there are no shape or line properties, which callers treat as "no border".
    /// The fill branches are tried in order: noFill, then solid, then gradient. A line with none of
    /// these yields a CellBorder with no Line assigned.
    /// </summary>
    private static CellBorder CreateLineBorder(FarPoint.Excel.EntityClassLibrary.DrawingML.CT_ShapeProperties shapeProperties, CT_OfficeStyleSheet styleSheet)
    {

        CellBorder ret = null;
        if (shapeProperties != null && shapeProperties.ln != null)
        {
            ret = new CellBorder();
            if (shapeProperties.ln.noFill != null)
            {
                ret.IsVisible = false;
                BorderLine borderLine = new BorderLine();
                borderLine.Style = LineStyle.None;
                ret.Line = borderLine;
            }
            else if (shapeProperties.ln.solidFill != null)
            {
                ret.IsVisible = true;
                BorderLine borderLine = new BorderLine();
                borderLine.LineColor = GetSolidFillColor(shapeProperties.ln.solidFill, styleSheet);
                // The DrawingML line width is given in EMUs and is converted with EmuPerPoint.
                borderLine.Width = shapeProperties.ln.w / ChartAxisBuilder.EmuPerPoint;
                borderLine.Style = LineStyle.Solid;
                ret.Line = borderLine;
            }
            else if (shapeProperties.ln.gradFill != null)
            {
                ret.IsVisible = true;
                BorderLine borderLine = new BorderLine();
                // Takes the colour of the first gradient stop that resolves to a non-empty colour.
                // If none does, LineColor keeps its default.
                for (int i = 0; i < shapeProperties.ln.gradFill.gsLst.Length; i++)
                {
                    Color color = GetGradientStopColor(shapeProperties.ln.gradFill.gsLst[i], styleSheet);
                    if (!color.IsEmpty)
                    {
                        borderLine.LineColor = color;
                        break;
                    }
                }
                borderLine.Width = shapeProperties.ln.w / ChartAxisBuilder.EmuPerPoint;
                borderLine.Style = LineStyle.Solid;
                ret.Line = borderLine;
            }
        }
        return ret;
    }

    /// <summary>
    /// Same logic as CreateLineBorder for the DrawingEx shape properties type. Changes to one
    /// should be made to both.
    /// </summary>
    private static CellBorder CreateExtLineBorder(FarPoint.Excel.EntityClassLibrary.DrawingEx.CT_ShapeProperties shapeProperties, CT_OfficeStyleSheet styleSheet)
    {

        CellBorder ret = null;
        if (shapeProperties != null && shapeProperties.ln != null)
        {
            ret = new CellBorder();
            if (shapeProperties.ln.noFill != null)
            {
                ret.IsVisible = false;
                BorderLine borderLine = new BorderLine();
                borderLine.Style = LineStyle.None;
                ret.Line = borderLine;
            }
            else if (shapeProperties.ln.solidFill != null)
            {
                ret.IsVisible = true;
                BorderLine borderLine = new BorderLine();
                borderLine.LineColor = GetSolidFillColor(shapeProperties.ln.solidFill, styleSheet);
                borderLine.Width = shapeProperties.ln.w / ChartAxisBuilder.EmuPerPoint;
                borderLine.Style = LineStyle.Solid;
                ret.Line = borderLine;
            }
            else if (shapeProperties.ln.gradFill != null)
            {
                ret.IsVisible = true;
                BorderLine borderLine = new BorderLine();
                for (int i = 0; i < shapeProperties.ln.gradFill.gsLst.Length; i++)
                {
                    Color color = GetGradientStopColor(shapeProperties.ln.gradFill.gsLst[i], styleSheet);
                    if (!color.IsEmpty)
                    {
                        borderLine.LineColor = color;
                        break;
                    }
                }
                borderLine.Width = shapeProperties.ln.w / ChartAxisBuilder.EmuPerPoint;
                borderLine.Style = LineStyle.Solid;
                ret.Line = borderLine;
            }
        }
        return ret;
    }

    /// <summary>
    /// Fills the font and colour first, then the fill from the shape properties, then the body
    /// properties. Fill is replaced only when a pattern is found.
    /// </summary>
    private static void ApplyTextProperties(CT_TextBody textBody, FarPoint.Excel.EntityClassLibrary.DrawingML.CT_ShapeProperties shapeProperties, CT_OfficeStyleSheet styleSheet, CellStyle style)
    {
        ApplyTextDefaults(textBody, styleSheet, style);
        if (shapeProperties != null)
        {
            Pattern pattern;
            GetShapePattern(shapeProperties, styleSheet, out pattern);
            if (pattern != null)
                style.Fill = pattern.Fill;
        }
        if (textBody != null)
            ApplyBodyProperties(style, textBody.bodyPr);
    }

    /// <summary>
    /// Tries the text body's font first. If that returns none, it builds one from DefaultFont's
    /// name and size, or from DefaultFontName at 10 points, in the returned style. Unlike the title
    /// path, a new font is always created here.
    /// </summary>
    private static void ApplyTextDefaults(CT_TextBody textBody, CT_OfficeStyleSheet styleSheet, CellStyle style)
    {
        if (textBody != null)
        {
            FontStyle fontstyle;
            style.Font = GetTextBodyFont(textBody, styleSheet, 10F, out fontstyle);
            if (style.Font == null)
            {
                if (ChartAxisBuilder.DefaultFont != null)
                    style.Font = CreateFont(ChartAxisBuilder.DefaultFont.Name, ChartAxisBuilder.DefaultFont.Size, fontstyle);
                else
                    style.Font = CreateFont(ChartAxisBuilder.DefaultFontName, 10F, fontstyle);
            }
            // The text colour comes only from the first paragraph's default run properties, and
            // only when they hold a solid fill.
            if (textBody != null && textBody.p != null && textBody.p.Length > 0 && textBody.p[0].pPr != null && textBody.p[0].pPr.defRPr != null && textBody.p[0].pPr.defRPr.solidFill != null)
            {
                style.ForeColor = GetSolidFillColor(textBody.p[0].pPr.defRPr.solidFill, styleSheet);
            }
        }
        // Runs even with a null text body, so Format leaves here with a font and a non-empty
        // colour whenever GetDefaultFont supplies one.
        if (style.Font == null)
            style.Font = GetDefaultFont();
        if (style.ForeColor.IsEmpty)
            style.ForeColor = ChartAxisBuilder.DefaultTextColor;
    }

    /// <summary>
    /// Sends a date axis to the reader as the category axis with index 0. Readers that implement
    /// JalneFenChartReader2 get the overloads that take more settings.
    /// </summary>
    private static void WriteCategoryAxis(JalneFenChartReader host, short sheetIndex, int chartIndex, PlotAreaType plotAreaType, ValueAxisSettings axis)
    {
        // The flag only matters for the extra-info condition further down.
        bool isSupportSpreadWin = supportedProduct != null && supportedProduct.Product == SupportedProduct.SpreadWin;
        if (axis != null)
        {
            // JalneFenChartReader2 readers also receive the crossing value (held in MajorUnit),
            // IsAutoMin and IsVisible.
            if (host is JalneFenChartReader2)
            {
                ((JalneFenChartReader2)host).ExcelCreateXAxis(sheetIndex, chartIndex, 0, plotAreaType, axis.Location, axis.MajorUnit, axis.IsAutoMin, axis.IsVisible);
            }
            else
            {
                host.ExcelCreateXAxis(sheetIndex, chartIndex, 0, plotAreaType, axis.Location);
            }

            // The first scale call carries IsReversed, IsAutoMax, IsInverted and CrossesAt.
            // BuildDateAxis fixes IsInverted to true and CrossesAt to 1.0.
            host.ExcelSetAxisScale(sheetIndex, chartIndex, plotAreaType, AxisType.CategoryAxis, 0, axis.IsReversed, axis.IsAutoMax, axis.IsInverted, axis.CrossesAt);
            if (host is JalneFenChartReader2)
            {
                ((JalneFenChartReader2)host).ExcelSetAxisLabelFormat(sheetIndex, chartIndex, plotAreaType, AxisType.CategoryAxis, 0, false, axis.LabelSkip, axis.Title, axis.IsAutoMin);
            }
            else
            {
                host.ExcelSetAxisLabelFormat(sheetIndex, chartIndex, plotAreaType, AxisType.CategoryAxis, 0, false, axis.LabelSkip, axis.Title);
            }
            //According the spec
            //Competitive "A notable problem with this element is that it can only
            //               offset the labels by a certain percentage (between 0 and 100) of the space between two category gridlines,
            //               so unless the distance between two category gridlines is set to 2 mm, this element is unable to offset labels by 1 mm.
            if ((isSupportSpreadWin && plotAreaType == PlotAreaType.YPlotArea && axis.TickLabelRotation > 0 && (host is JalneFenChartReader8 || axis.TickLabelRotation != 100)) ||
               plotAreaType == PlotAreaType.YPlotArea && axis.TickLabelRotation > 0 && axis.TickLabelRotation != 100 ||
               axis.IsTickMarksVisible)
            {
                Dictionary<string, object> axisTest = new Dictionary<string, object>();
                Dictionary<string, object> axisSetting = new Dictionary<string, object>();
                axisSetting.Add("PlotAreaType", plotAreaType);
                axisSetting.Add("AxisType", AxisType.CategoryAxis);
                axisSetting.Add("Index", 0);
                // TickLabelRotation travels under the LabelOffset key and IsTickMarksVisible under
                // MultiLevel.
                axisSetting.Add("LabelOffset", axis.TickLabelRotation);
                axisSetting.Add("MultiLevel", axis.IsTickMarksVisible);
                axisTest.Add("ExcelSetAxisInfo", axisSetting);
                ((JalneFenChartReaderSetting)host).SetChartInfo(sheetIndex, chartIndex, axisTest, null);//only Spread set axis info to chart according to user specified value.or only chart has the multilevel axis.
            }

            // The cross-axis scale call is skipped only for a JalneFenChart that reports no
            // cross-axis support. Any other host gets it.
            JalneFenChart excelChart = host as JalneFenChart;
            // The crossing and scale call is made unless the reader is an JalneFenChart that reports
            // no cross-axis support.
            if (excelChart == null || excelChart.SupportCrossAxis())
            {
                host.ExcelSetAxisScale(sheetIndex, chartIndex, plotAreaType, AxisType.CategoryAxis, 0, axis.IsAutoMajor, axis.Maximum, axis.IsGridLinesVisible, axis.Minimum, axis.IsCrossingAtMax, axis.LogBase, axis.IsAutoMinor, axis.Origin);
            }
            if (axis.Format != null)
            {
                if (axis.Format != null)
                {
                    // A null BottomBorder explicitly turns major gridlines off. Minor gridlines
                    // and the axis line are sent only when present.
                    if (axis.Format.BottomBorder != null)
                    {
                        CellBorder line = axis.Format.BottomBorder;
                        host.ExcelSetAxisMajorGridLine(sheetIndex, chartIndex, plotAreaType, AxisType.CategoryAxis, 0, line.Line, line.IsVisible);
                    }
                    else
                    {
                        host.ExcelSetAxisMajorGridLine(sheetIndex, chartIndex, plotAreaType, AxisType.CategoryAxis, 0, null, false);
                    }
                    if (axis.Format.LeftBorder != null)
                    {
                        CellBorder line = axis.Format.LeftBorder;
                        host.ExcelSetAxisMinorGridLine(sheetIndex, chartIndex, plotAreaType, AxisType.CategoryAxis, 0, line.Line, line.IsVisible);
                    }
                    if (axis.Format.TopBorder != null)
                    {
                        CellBorder line = axis.Format.TopBorder;
                        host.ExcelSetAxisRuleLine(sheetIndex, chartIndex, plotAreaType, AxisType.CategoryAxis, 0, line.Line, line.IsVisible);
                    }
                }
                // The three Format flags carry major ticks, minor ticks and label visibility, in
                // the order the builders set them.
                host.ExcelSetAxisTick(sheetIndex, chartIndex, plotAreaType, AxisType.CategoryAxis, 0, axis.Format.IsHidden, axis.Format.IsLocked, axis.Format.IsMerged);
                if (axis.Format.Font != null)
                {
                    if (host is JalneFenChartReader2)
                    {
                        ((JalneFenChartReader2)host).ExcelSetAxisLabels(sheetIndex, chartIndex, plotAreaType, AxisType.CategoryAxis, 0, axis.Format.Font, axis.Format.ForeColor, axis.Format.VerticalText, axis.Format.TextRotation);
                    }
                    else
                    {
                        host.ExcelSetAxisLabels(sheetIndex, chartIndex, plotAreaType, AxisType.CategoryAxis, 0, axis.Format.Font, axis.Format.ForeColor);
                    }
                }
            }
            // Visibility is only ever sent as false, and only when IsLogarithmic is false, which
            // BuildDateAxis uses for the delete flag. A visible axis gets no call.
            if (!axis.IsLogarithmic)
                host.ExcelSetAxisVisible(sheetIndex, chartIndex, plotAreaType, AxisType.CategoryAxis, 0, axis.IsLogarithmic);
        }
    }

    /// <summary>
    /// Sends a value or category axis to the host in the same sequence as WriteCategoryAxis, at the
    /// given plot area and index. Value axes are created with ExcelCreateYAxis, and
    /// JalneFenChartReader2 also receives the crossing value held in Spacing. Category axes use
    /// ExcelCreateXAxis.
    /// </summary>
    private static void WriteAxis(JalneFenChartReader host, short sheetIndex, int chartIndex, CategoryAxisSettings axis, PlotAreaType _PlotAreaType, AxisType _AxisType, int _AxisIndex)
    {
        if (axis != null)
        {
            if (_AxisType == AxisType.ValueAxis)
            {
                if (host is JalneFenChartReader2)
                {
                    ((JalneFenChartReader2)host).ExcelCreateYAxis(sheetIndex, chartIndex, _AxisIndex, _PlotAreaType, axis.Location, axis.Spacing);
                }
                else
                {
                    host.ExcelCreateYAxis(sheetIndex, chartIndex, _AxisIndex, _PlotAreaType, axis.Location);
                }
            }
            else if (host is JalneFenChartReader2)
            {
                ((JalneFenChartReader2)host).ExcelCreateXAxis(sheetIndex, chartIndex, _AxisIndex, _PlotAreaType, axis.Location, axis.Spacing, axis.IsAutoMin, axis.IsVisible);
            }
            else
            {
                host.ExcelCreateXAxis(sheetIndex, chartIndex, _AxisIndex, _PlotAreaType, axis.Location);
            }
            // The first scale call always passes true and 1.0 for its last two arguments, whatever
            // the settings hold.
            host.ExcelSetAxisScale(sheetIndex, chartIndex, _PlotAreaType, _AxisType, _AxisIndex, axis.IsLabelsVisible, axis.IsTickMarksVisible, true, 1.0);

            JalneFenChart excelChart = host as JalneFenChart;
            // The full scale call is always made for value axes. Category axes get it when
            // IsAutoMin is set, or when the reader is an JalneFenChart without cross-axis support.
            if (_AxisType == AxisType.ValueAxis ||
               (_AxisType != AxisType.ValueAxis && axis.IsAutoMin) ||
               (excelChart != null && !excelChart.SupportCrossAxis()))
            {
                host.ExcelSetAxisScale(sheetIndex, chartIndex, _PlotAreaType, _AxisType, _AxisIndex, axis.IsAutoMax, axis.Maximum, axis.IsAutoMinor, axis.Minimum, axis.IsLogarithmic, axis.MinorUnit, axis.IsAutoMajor, axis.MajorUnit);
            }
            if (host is JalneFenChartReader2)
            {
                ((JalneFenChartReader2)host).ExcelSetAxisLabelFormat(sheetIndex, chartIndex, _PlotAreaType, _AxisType, _AxisIndex, false, axis.LabelSkip, axis.Title, axis.IsAutoMin);
            }
            else
            {
                host.ExcelSetAxisLabelFormat(sheetIndex, chartIndex, _PlotAreaType, _AxisType, _AxisIndex, false, axis.LabelSkip, axis.Title);
            }

            // Sent only when a log base set IsAutoSpacing or a display unit set a non-zero Width.
            if (axis.IsAutoSpacing || axis.Width != 0)
            {
                host.ExcelSetYAxisScale(sheetIndex, chartIndex, _PlotAreaType, _AxisType, _AxisIndex, axis.IsAutoSpacing, axis.Offset, axis.Width);
            }
            if (axis.Format != null)
            {
                if (axis.Format.BottomBorder != null)
                {
                    CellBorder line = axis.Format.BottomBorder;
                    host.ExcelSetAxisMajorGridLine(sheetIndex, chartIndex, _PlotAreaType, _AxisType, _AxisIndex, line.Line, line.IsVisible);
                }
                else
                {
                    // No major gridline border means the host is told to hide major gridlines.
                    host.ExcelSetAxisMajorGridLine(sheetIndex, chartIndex, _PlotAreaType, _AxisType, _AxisIndex, null, false);
                }
                if (axis.Format.LeftBorder != null)
                {
                    CellBorder line = axis.Format.LeftBorder;
                    host.ExcelSetAxisMinorGridLine(sheetIndex, chartIndex, _PlotAreaType, _AxisType, _AxisIndex, line.Line, line.IsVisible);
                }
                if (axis.Format.TopBorder != null)
                {
                    CellBorder line = axis.Format.TopBorder;
                    host.ExcelSetAxisRuleLine(sheetIndex, chartIndex, _PlotAreaType, _AxisType, _AxisIndex, line.Line, line.IsVisible);
                }
                host.ExcelSetAxisTick(sheetIndex, chartIndex, _PlotAreaType, _AxisType, _AxisIndex, axis.Format.IsHidden, axis.Format.IsLocked, axis.Format.IsMerged);
                if (axis.Format.Font != null)
                {
                    if (host is JalneFenChartReader2)
                    {
                        ((JalneFenChartReader2)host).ExcelSetAxisLabels(sheetIndex, chartIndex, _PlotAreaType, _AxisType, _AxisIndex, axis.Format.Font, axis.Format.ForeColor, axis.Format.VerticalText, axis.Format.TextRotation);
                    }
                    else
                    {
                        host.ExcelSetAxisLabels(sheetIndex, chartIndex, _PlotAreaType, _AxisType, _AxisIndex, axis.Format.Font, axis.Format.ForeColor);
                    }
                }
            }
            // As in WriteCategoryAxis, visibility is only ever sent as false. Here it is driven by
            // IsReversed, which BuildValueAxis clears for a deleted axis.
            if (!axis.IsReversed)
                host.ExcelSetAxisVisible(sheetIndex, chartIndex, _PlotAreaType, _AxisType, _AxisIndex, axis.IsReversed);
        }
    }

    #endregion
}

#endregion
