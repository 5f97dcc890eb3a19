/*
 * Builds DrawingML chart axis elements from axis settings objects: classic axes (CT_ValAx and
 * other ICT_Ax types) and the DrawingEx CT_Axis variant. It also builds the tick marks, gridlines,
 * line styles, text bodies and titles attached to them. BuildValueAxis takes the first
 * CategoryAxisSettings key from its dictionary, configures a CT_ValAx through ConfigureValueAxis,
 * then adds formatting and a title made by CreateChartTitle. ApplyAxisFormatting and its Ex
 * variants map a CellStyle onto an axis, sharing ApplyLineStyle, CreateTextBody and the
 * GetTickMarkSettings helpers. When the static supportedProduct is SpreadWin, extra rules decide
 * axis position, title layout and title overlay.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using FarPoint.Excel;
using FarPoint.Excel.EntityClassLibrary.DrawingML;

internal partial class ChartAxisBuilder
{
    #region internal methods

    /// <summary>
    /// Fills an ICT_Ax from ValueAxisSettings: orientation, optional scaling bounds, position,
    /// label offset, crossing point, crossAx and number format. otherAxis and
    /// isIntersectionAtMaximum only take part in the SpreadWin position test; they are not read
    /// anywhere else.
    /// </summary>
    private static void FillAxis(ICT_Ax axis, ValueAxisSettings settings, AxisBase otherAxis, bool isIntersectionAtMaximum)
    {
        axis.scaling = new CT_Scaling();
        axis.scaling.orientation = new CT_Orientation();
        // maxMin runs the axis from its maximum to its minimum, so IsReversed flips the direction.
        axis.scaling.orientation.val = settings.IsReversed ? ST_Orientation.maxMin : ST_Orientation.minMax;
        if (!settings.IsGridLinesVisible)
        {
            axis.scaling.max = new CT_Double();
            axis.scaling.max.val = settings.Minimum;
        }
        if (!settings.IsAutoMajor)
        {
            axis.scaling.min = new CT_Double();
            axis.scaling.min.val = settings.Maximum;
        }
        axis.axPos = new CT_AxPos();
        // A null supportedProduct counts as not SpreadWin, so every other product takes the
        // bottom/top branch below.
        bool isSpread = supportedProduct != null && supportedProduct.Product == SupportedProduct.SpreadWin;
        // && binds tighter than ||, so for SpreadWin with an other axis a false
        // isIntersectionAtMaximum alone selects the left/right branch. Without an other axis the
        // bottom/top branch is used.
        if (isSpread && otherAxis != null && ((otherAxis.p_h || (settings.Location == AxisLocation.AtMaximum)) && !settings.IsReversed || !isIntersectionAtMaximum))
        {
            axis.axPos.val = ST_AxPos.l;
            // Starts from l and switches to r in two cases: Location is AtMaximum and
            // otherAxis.p_h is false, or otherAxis.p_h is true and Location is Auto. For example,
            // p_h true with AtMaximum stays l.
            axis.axPos.val = (settings.Location == AxisLocation.AtMaximum && !otherAxis.p_h) || ((otherAxis.p_h && settings.Location == AxisLocation.Auto)) ? ST_AxPos.r : axis.axPos.val;
        }
        else
        {
            // The axis goes on top exactly when IsReversed and Location == AtMaximum disagree.
            // Reversed with Auto gives t, reversed with AtMaximum gives b, and non-reversed with
            // AtMaximum gives t.
            axis.axPos.val = ST_AxPos.b;
            if (settings.IsReversed)
            {
                if (settings.Location != AxisLocation.AtMaximum)
                {
                    axis.axPos.val = ST_AxPos.t;
                }
            }
            else
            {
                if (settings.Location == AxisLocation.AtMaximum)
                {
                    axis.axPos.val = ST_AxPos.t;
                }
            }
        }
        axis.lblOffset = new CT_LblOffset();
        // -1 marks an unset rotation and becomes 100. Any other value is cast straight to ushort,
        // so it must lie in 0..65535 to keep its meaning.
        axis.lblOffset.val = settings.TickLabelRotation != -1 ? (ushort)settings.TickLabelRotation : (ushort)100;
        // noMultiLvlLbl exists only on category axes, so other ICT_Ax types skip it. It is true
        // when tick marks are not visible.
        if (axis is CT_CatAx)
        {
            (axis as CT_CatAx).noMultiLvlLbl = new CT_Boolean();
            (axis as CT_CatAx).noMultiLvlLbl.val = !settings.IsTickMarksVisible;
        }
        // Auto writes autoZero and AtMaximum writes max, both as a CT_Crosses. Custom writes
        // MajorUnit as a numeric crossing value. Any other Location leaves axis.Item unset.
        switch (settings.Location)
        {
            case AxisLocation.Auto:
            case AxisLocation.AtMaximum:
                CT_Crosses crosses = new CT_Crosses();
                if (settings.Location == AxisLocation.Auto)
                {
                    crosses.val = ST_Crosses.autoZero;
                }
                else
                {
                    crosses.val = ST_Crosses.max;
                }
                axis.Item = crosses;
                break;
            case AxisLocation.Custom:
                CT_Double customValue = new CT_Double();
                customValue.val = settings.MajorUnit;
                axis.Item = customValue;
                break;
        }
        axis.auto = new CT_Boolean();
        axis.auto.val = settings.IsVisible;
        // The crossAx id is derived from Precision through CreateAxisId with the flag true.
        // ConfigureValueAxis uses the same call pattern, passing settings.Index with true for
        // category axes and false for value axes.
        axis.crossAx = CreateAxisId(settings.Precision, true);
        axis.numFmt = new CT_NumFmt();
        axis.numFmt.sourceLinkedSpecified = true;
        // An empty or null Title gives "General" linked to the source data. A non-empty Title is
        // used verbatim as the format code with sourceLinked false. sourceLinkedSpecified is set
        // first so the attribute is serialized in both cases.
        if (string.IsNullOrEmpty(settings.Title))
        {
            axis.numFmt.sourceLinked = true;
            axis.numFmt.formatCode = "General";
        }
        else
        {
            axis.numFmt.sourceLinked = false;
            axis.numFmt.formatCode = settings.Title;
        }
    }

    /// <summary>
    /// Fills a DrawingEx category axis. gapWidth comes from the first series only and is formatted
    /// with the invariant culture, so a GapWidth of 150 becomes "150"; a null or empty list gives
    /// "0". numFmt is written only for a non-empty Title.
    /// </summary>
    private static void FillCategoryAxisEx(FarPoint.Excel.EntityClassLibrary.DrawingEx.CT_Axis axis, ValueAxisSettings settings, List<SeriesCache> seriesList)
    {
        axis.Item = new FarPoint.Excel.EntityClassLibrary.DrawingEx.CT_CategoryAxisScaling();
        (axis.Item as FarPoint.Excel.EntityClassLibrary.DrawingEx.CT_CategoryAxisScaling).gapWidth = seriesList != null && seriesList.Count > 0 ? seriesList[0].GapWidth.ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat) : "0";
        if (!string.IsNullOrEmpty(settings.Title))
        {
            axis.numFmt = new FarPoint.Excel.EntityClassLibrary.DrawingEx.CT_NumberFormat();
            axis.numFmt.sourceLinkedSpecified = true;
            axis.numFmt = new FarPoint.Excel.EntityClassLibrary.DrawingEx.CT_NumberFormat();
            axis.numFmt.sourceLinkedSpecified = true;
            axis.numFmt.sourceLinked = false;
            axis.numFmt.formatCode = settings.Title;
        }
    }

    /// <summary>
    /// Fills a DrawingEx value axis. Each scaling field is a string in invariant-culture format, so
    /// 0.5 is written "0.5" under any thread culture. A field is set only when its guarding flag is
    /// false; unset fields stay null and are omitted.
    /// </summary>
    private static void FillValueAxisEx(FarPoint.Excel.EntityClassLibrary.DrawingEx.CT_Axis axis, CategoryAxisSettings settings)
    {
        FarPoint.Excel.EntityClassLibrary.DrawingEx.CT_ValueAxisScaling scaling = new FarPoint.Excel.EntityClassLibrary.DrawingEx.CT_ValueAxisScaling();
        if (!settings.IsAutoMinor)
        {
            scaling.max = settings.Minimum.ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
        }
        if (!settings.IsAutoMax)
        {
            scaling.min = settings.Maximum.ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
        }
        if (!settings.IsAutoMajor)
        {
            scaling.majorUnit = settings.MajorUnit.ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
        }
        if (!settings.IsLogarithmic)
        {
            scaling.minorUnit = settings.MinorUnit.ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
        }
        axis.Item = scaling;
        // A Width of exactly 1 leaves units unset; any other Width goes to BuildAxisUnits.
        if (settings.Width != 1)
        {
            axis.units = BuildAxisUnits(settings.Width);
        }
        if (!string.IsNullOrEmpty(settings.Title))
        {
            axis.numFmt = new FarPoint.Excel.EntityClassLibrary.DrawingEx.CT_NumberFormat();
            axis.numFmt.sourceLinkedSpecified = true;
            axis.numFmt = new FarPoint.Excel.EntityClassLibrary.DrawingEx.CT_NumberFormat();
            axis.numFmt.sourceLinkedSpecified = true;
            axis.numFmt.sourceLinked = false;
            axis.numFmt.formatCode = settings.Title;
        }
    }

    /// <summary>
    /// Maps a CellStyle onto a classic axis. TopBorder styles the axis line, BottomBorder the major
    /// gridlines, LeftBorder the minor gridlines, and Font the tick-label text. A null style leaves
    /// the axis untouched, including its tick-mark fields.
    /// </summary>
    private static void ApplyAxisFormatting(ICT_Ax axis, CellStyle style)
    {
        if (style != null)
        {
            CT_TickMark major;
            CT_TickMark minor;
            CT_TickLblPos tickLabelPos;
            GetTickMarkSettings(style, out major, out minor, out tickLabelPos);
            axis.majorTickMark = major;
            axis.minorTickMark = minor;
            axis.tickLblPos = tickLabelPos;
            // TopBorder is applied even when invisible, because ApplyLineStyle then writes an
            // explicit no-fill line that hides the axis line.
            if (style.TopBorder != null)
            {
                axis.spPr = new CT_ShapeProperties();
                ApplyLineStyle(style.TopBorder, axis.spPr);
            }
            // An invisible or null border adds no gridlines element. A visible border whose Line
            // is null adds gridlines without spPr, so they keep their default look.
            if (style.BottomBorder != null && style.BottomBorder.IsVisible)
            {
                axis.majorGridlines = new CT_ChartLines();
                if (style.BottomBorder.Line != null)
                {
                    axis.majorGridlines.spPr = new CT_ShapeProperties();
                    ApplyLineStyle(style.BottomBorder, axis.majorGridlines.spPr);
                }
            }
            if (style.LeftBorder != null && style.LeftBorder.IsVisible)
            {
                axis.minorGridlines = new CT_ChartLines();
                if (style.LeftBorder.Line != null)
                {
                    axis.minorGridlines.spPr = new CT_ShapeProperties();
                    ApplyLineStyle(style.LeftBorder, axis.minorGridlines.spPr);
                }
            }
            if (style.Font != null)
            {
                axis.txPr = CreateTextBody(style.Font, style.ForeColor, style.VerticalText, style.TextRotation);
            }
        }
    }

    /// <summary>
    /// Applies the same border, font and tick-mark mapping as ApplyAxisFormatting, but to the
    /// DrawingEx axis type with its own gridline and tick-mark classes.
    /// </summary>
    private static void ApplyAxisFormattingEx(FarPoint.Excel.EntityClassLibrary.DrawingEx.CT_Axis axis, CellStyle style)
    {
        if (style != null)
        {
            FarPoint.Excel.EntityClassLibrary.DrawingEx.CT_TickMarks major;
            FarPoint.Excel.EntityClassLibrary.DrawingEx.CT_TickMarks minor;
            FarPoint.Excel.EntityClassLibrary.DrawingEx.CT_TickLabels tickLabels;
            GetTickMarkSettingsEx(style, out major, out minor, out tickLabels);
            axis.majorTickMarks = major;
            axis.minorTickMarks = minor;
            axis.tickLabels = tickLabels;
            if (style.TopBorder != null)
            {
                axis.spPr = new CT_ShapeProperties();
                ApplyLineStyle(style.TopBorder, axis.spPr);
            }
            if (style.BottomBorder != null && style.BottomBorder.IsVisible)
            {
                axis.majorGridlines = new FarPoint.Excel.EntityClassLibrary.DrawingEx.CT_Gridlines();
                if (style.BottomBorder.Line != null)
                {
                    axis.majorGridlines.spPr = new CT_ShapeProperties();
                    ApplyLineStyle(style.BottomBorder, axis.majorGridlines.spPr);
                }
            }
            if (style.LeftBorder != null && style.LeftBorder.IsVisible)
            {
                axis.minorGridlines = new FarPoint.Excel.EntityClassLibrary.DrawingEx.CT_Gridlines();
                if (style.LeftBorder.Line != null)
                {
                    axis.minorGridlines.spPr = new CT_ShapeProperties();
                    ApplyLineStyle(style.LeftBorder, axis.minorGridlines.spPr);
                }
            }
            if (style.Font != null)
            {
                axis.txPr = CreateTextBody(style.Font, style.ForeColor, style.VerticalText, style.TextRotation);
            }
        }
    }

    /// <summary>
    /// Performs the same steps as ApplyAxisFormattingEx on a DrawingEx axis.
    /// </summary>
    private static void ApplyAxisFormattingExCopy(FarPoint.Excel.EntityClassLibrary.DrawingEx.CT_Axis axis, CellStyle style)
    {
        if (style != null)
        {
            FarPoint.Excel.EntityClassLibrary.DrawingEx.CT_TickMarks major;
            FarPoint.Excel.EntityClassLibrary.DrawingEx.CT_TickMarks minor;
            FarPoint.Excel.EntityClassLibrary.DrawingEx.CT_TickLabels tickLabels;
            GetTickMarkSettingsEx(style, out major, out minor, out tickLabels);
            axis.majorTickMarks = major;
            axis.minorTickMarks = minor;
            axis.tickLabels = tickLabels;
            if (style.TopBorder != null)
            {
                axis.spPr = new CT_ShapeProperties();
                ApplyLineStyle(style.TopBorder, axis.spPr);
            }
            if (style.BottomBorder != null && style.BottomBorder.IsVisible)
            {
                axis.majorGridlines = new FarPoint.Excel.EntityClassLibrary.DrawingEx.CT_Gridlines();
                if (style.BottomBorder.Line != null)
                {
                    axis.majorGridlines.spPr = new CT_ShapeProperties();
                    ApplyLineStyle(style.BottomBorder, axis.majorGridlines.spPr);
                }
            }
            if (style.LeftBorder != null && style.LeftBorder.IsVisible)
            {
                axis.minorGridlines = new FarPoint.Excel.EntityClassLibrary.DrawingEx.CT_Gridlines();
                if (style.LeftBorder.Line != null)
                {
                    axis.minorGridlines.spPr = new CT_ShapeProperties();
                    ApplyLineStyle(style.LeftBorder, axis.minorGridlines.spPr);
                }
            }
            if (style.Font != null)
            {
                axis.txPr = CreateTextBody(style.Font, style.ForeColor, style.VerticalText, style.TextRotation);
            }
        }
    }

    /// <summary>
    /// Returns null for a null font, otherwise a body holding one paragraph whose properties
    /// SetParagraphFont fills from the font and color. vert comes from
    /// ExcelXMLHelpers.GetDrawingTextVerticalType.
    /// </summary>
    private static CT_TextBody CreateTextBody(System.Drawing.Font fontType, System.Drawing.Color fontColor, TextVerticalType verticalType, int rotation)
    {
        CT_TextBody bodyType = null;
        if (fontType != null)
        {
            bodyType = new CT_TextBody();
            bodyType.bodyPr = new CT_TextBodyProperties();
            bodyType.bodyPr.vert = ExcelXMLHelpers.GetDrawingTextVerticalType(verticalType);
            // The rotation is scaled by ExcelXMLHelpers.RotationUnit per unit before it is stored in rot.
            bodyType.bodyPr.rot = ExcelXMLHelpers.RotationUnit * rotation;
            ExcelXMLHelpers.SetTextBodySpecified(bodyType.bodyPr);
            List<CT_TextParagraph> paragraphList = new List<CT_TextParagraph>();
            CT_TextParagraph paragraphType = new CT_TextParagraph();
            paragraphType.pPr = new CT_TextParagraphProperties();
            SetParagraphFont(paragraphType.pPr, fontType, fontColor);
            paragraphList.Add(paragraphType);
            bodyType.p = paragraphList.ToArray();
        }
        return bodyType;
    }

    /// <summary>
    /// Reuses CellStyle flags as tick-mark options. IsHidden gives an outward major mark, IsLocked
    /// an inward minor mark, and IsMerged labels nextTo the axis; each false flag gives none. A
    /// null style yields three nulls.
    /// </summary>
    private static void GetTickMarkSettings(CellStyle tickMarkProperties, out CT_TickMark major, out CT_TickMark minor, out CT_TickLblPos tickLabelPos)
    {
        major = null;
        minor = null;
        tickLabelPos = null;
        if (tickMarkProperties != null)
        {
            major = new CT_TickMark();
            major.val = tickMarkProperties.IsHidden ? ST_TickMark.@out : ST_TickMark.none;
            minor = new CT_TickMark();
            minor.val = tickMarkProperties.IsLocked ? ST_TickMark.@in : ST_TickMark.none;
            tickLabelPos = new CT_TickLblPos();
            tickLabelPos.val = tickMarkProperties.IsMerged ? ST_TickLblPos.nextTo : ST_TickLblPos.none;
        }
    }

    /// <summary>
    /// Major and minor use the same flags as GetTickMarkSettings. typeSpecified is set because
    /// XmlSerializer writes a value-type member only when its matching Specified flag is true.
    /// tickLabels is created empty and no flag controls it.
    /// </summary>
    private static void GetTickMarkSettingsEx(CellStyle tickMarkProperties, out FarPoint.Excel.EntityClassLibrary.DrawingEx.CT_TickMarks major, out FarPoint.Excel.EntityClassLibrary.DrawingEx.CT_TickMarks minor, out FarPoint.Excel.EntityClassLibrary.DrawingEx.CT_TickLabels tickLabels)
    {
        major = null;
        minor = null;
        tickLabels = null;
        if (tickMarkProperties != null)
        {
            major = new FarPoint.Excel.EntityClassLibrary.DrawingEx.CT_TickMarks();
            major.type = tickMarkProperties.IsHidden ? FarPoint.Excel.EntityClassLibrary.DrawingEx.ST_TickMarksType.@out : FarPoint.Excel.EntityClassLibrary.DrawingEx.ST_TickMarksType.none;
            major.typeSpecified = true;
            minor = new FarPoint.Excel.EntityClassLibrary.DrawingEx.CT_TickMarks();
            minor.type = tickMarkProperties.IsLocked ? FarPoint.Excel.EntityClassLibrary.DrawingEx.ST_TickMarksType.@in : FarPoint.Excel.EntityClassLibrary.DrawingEx.ST_TickMarksType.none;
            minor.typeSpecified = true;
            tickLabels = new FarPoint.Excel.EntityClassLibrary.DrawingEx.CT_TickLabels();
        }
    }

    /// <summary>
    /// An invisible border is written as an explicit no-fill line, so no line is drawn where a
    /// default line would otherwise appear. A visible border passes its Line on to ApplyBorderLine. The border
    /// is read before any null check, so callers pass a non-null border.
    /// </summary>
    private static void ApplyLineStyle(CellBorder border, CT_ShapeProperties shapeProperties)
    {
        if (!border.IsVisible)
        {
            shapeProperties.ln = new CT_LineProperties();
            shapeProperties.ln.noFill = new CT_NoFillProperties();
        }
        else if (border != null)
        {
            if (border.IsVisible)
            {
                ApplyBorderLine(shapeProperties, border.Line);
            }
        }
    }

    /// <summary>
    /// Returns null when titleSetting is null or supplies no text, font, pattern border or fill, or
    /// qualifying position. Otherwise it builds whichever of text body, shape properties and manual
    /// layout apply, creating the CT_Title on first need.
    /// </summary>
    private static CT_Title CreateChartTitle(JalneFenChart chart, CellTextFormat titleSetting, bool isHorizontalAxis)
    {
        bool isSpread = supportedProduct != null && supportedProduct.Product == SupportedProduct.SpreadWin;
        CT_Title title = null;
        if (titleSetting != null)
        {
            if (!string.IsNullOrEmpty(titleSetting.FormulaText) || titleSetting.Font != null)
            {
                title = new CT_Title();
                title.tx = new CT_Tx();
                CT_TextBody bodyType;
                // Charts that do not support cross axes get a bare body from CreateEmptyTextBody.
                // Other charts, or a null chart, get a body carrying the setting's rotation and
                // vertical type.
                if (chart != null && !chart.SupportCrossAxis())
                {
                    bodyType = CreateEmptyTextBody(isHorizontalAxis);
                }
                else
                {
                    bodyType = CreateRotatedTextBody(titleSetting.VerticalText, titleSetting.TextRotation);
                }
                SetTextBody(bodyType, titleSetting.FormulaText, titleSetting.Font, titleSetting.ForeColor);
                title.tx.Item = bodyType;
            }
            if (titleSetting.Pattern != null)
            {
                if (titleSetting.Pattern.Border != null || titleSetting.Pattern.Fill != null)
                {
                    if (title == null)
                    {
                        title = new CT_Title();
                    }
                    title.spPr = new CT_ShapeProperties();
                    ApplyPatternFormat(title.spPr, titleSetting.Pattern);
                }
            }
            // && binds tighter than ||, so for SpreadWin the layout is written only when Position
            // is set and IsHidden is true. For other products a set Position is enough.
            if (isSpread && titleSetting.Position != null && titleSetting.IsHidden || !isSpread && titleSetting.Position != null)
            {
                if (title == null)
                {
                    title = new CT_Title();
                }
                title.layout = new CT_Layout();
                title.layout.manualLayout = new CT_ManualLayout();
                title.layout.manualLayout.xMode = new CT_LayoutMode();
                // Edge mode makes x and y absolute positions in the chart rather than offsets from
                // the default position.
                title.layout.manualLayout.xMode.val = ST_LayoutMode.edge;
                title.layout.manualLayout.x = new CT_Double();
                title.layout.manualLayout.x.val = titleSetting.Position.Location.X;
                title.layout.manualLayout.yMode = new CT_LayoutMode();
                title.layout.manualLayout.yMode.val = ST_LayoutMode.edge;
                title.layout.manualLayout.y = new CT_Double();
                title.layout.manualLayout.y.val = titleSetting.Position.Location.Y;
            }
        }
        // Overlay is written only for SpreadWin and takes its value from IsLocked. A non-null
        // title implies a non-null titleSetting here, so the dereference is reached only with a
        // setting.
        if (isSpread && title != null)
        {
            title.overlay = new CT_Boolean();
            title.overlay.val = titleSetting.IsLocked;
        }
        return title;
    }

    /// <summary>
    /// Builds a DrawingEx axis title. It stores FormulaText twice: as the single item of the
    /// CT_TextData and in the centered txPr text body. Pattern border or fill adds spPr. Unlike
    /// CreateChartTitle, it writes no layout or overlay.
    /// </summary>
    private static FarPoint.Excel.EntityClassLibrary.DrawingEx.CT_AxisTitle CreateAxisTitle(JalneFenChart chart, CellTextFormat titleSetting, bool isHorizontalAxis)
    {
        FarPoint.Excel.EntityClassLibrary.DrawingEx.CT_AxisTitle title = null;
        if (titleSetting != null)
        {
            if (!string.IsNullOrEmpty(titleSetting.FormulaText) || titleSetting.Font != null)
            {
                title = new FarPoint.Excel.EntityClassLibrary.DrawingEx.CT_AxisTitle();
                title.tx = new FarPoint.Excel.EntityClassLibrary.DrawingEx.CT_Text();
                title.tx.Item = new FarPoint.Excel.EntityClassLibrary.DrawingEx.CT_TextData();
                (title.tx.Item as FarPoint.Excel.EntityClassLibrary.DrawingEx.CT_TextData).Items = new string[] { titleSetting.FormulaText };
                // The body always comes from CreateEmptyTextBody, whatever the chart supports.
                CT_TextBody bodyType = CreateEmptyTextBody(isHorizontalAxis);
                SetTextBody(bodyType, titleSetting.FormulaText, titleSetting.Font, titleSetting.ForeColor);
                bodyType.bodyPr.anchor = FarPoint.Excel.EntityClassLibrary.DrawingML.ST_TextAnchoringType.ctr;
                bodyType.bodyPr.anchorCtr = true;
                bodyType.bodyPr.anchorCtrSpecified = true;
                title.txPr = bodyType;
            }
            if (titleSetting.Pattern != null)
            {
                if (titleSetting.Pattern.Border != null || titleSetting.Pattern.Fill != null)
                {
                    if (title == null)
                    {
                        title = new FarPoint.Excel.EntityClassLibrary.DrawingEx.CT_AxisTitle();
                    }
                    title.spPr = new CT_ShapeProperties();
                    ApplyPatternFormat(title.spPr, titleSetting.Pattern);
                }
            }
        }
        return title;
    }

    /// <summary>
    /// For a non-horizontal axis, rotation 0 and horizontal vertical-type are written explicitly;
    /// rotSpecified is needed for rot to be serialized. For a horizontal axis both are left unset.
    /// The body has a list style but no paragraphs.
    /// </summary>
    private static CT_TextBody CreateEmptyTextBody(bool isHorizontalAxis)
    {
        CT_TextBody bodyType = new CT_TextBody();
        bodyType.bodyPr = new CT_TextBodyProperties();
        if (!isHorizontalAxis)
        {
            bodyType.bodyPr.rot = 0;
            bodyType.bodyPr.rotSpecified = true;
            bodyType.bodyPr.vert = ST_TextVerticalType.horz;
        }
        bodyType.lstStyle = new CT_TextListStyle();
        return bodyType;
    }

    /// <summary>
    /// rot is rotation times ExcelXMLHelpers.RotationUnit. The body holds one paragraph with empty
    /// endParaRPr and defRPr objects, ready for SetTextBody to fill.
    /// </summary>
    private static CT_TextBody CreateRotatedTextBody(TextVerticalType verticalType, int rotation)
    {
        CT_TextBody bodyType = new CT_TextBody();
        bodyType.bodyPr = new CT_TextBodyProperties();
        bodyType.bodyPr.rot = rotation * ExcelXMLHelpers.RotationUnit;
        bodyType.bodyPr.vert = ExcelXMLHelpers.GetDrawingTextVerticalType(verticalType);
        ExcelXMLHelpers.SetTextBodySpecified(bodyType.bodyPr);
        bodyType.lstStyle = new CT_TextListStyle();
        bodyType.p = new CT_TextParagraph[] { new CT_TextParagraph() };
        bodyType.p[0].endParaRPr = new CT_TextCharacterProperties();
        bodyType.p[0].pPr = new CT_TextParagraphProperties();
        bodyType.p[0].pPr.defRPr = new CT_TextCharacterProperties();
        return bodyType;
    }

    /// <summary>
    /// Returns the first axisList entry whose key is CategoryAxisSettings, built as a CT_ValAx.
    /// Later entries are ignored, and the result is null when axisList is null or no key matches.
    /// </summary>
    private static object BuildValueAxis(JalneFenChart chart, Dictionary<AxisBase, CellTextFormat> axisList, bool isIntersectionAtMaximum, Dictionary<AxisBase, CellTextFormat> axisList2, bool isIntersectionAtMaximum2)
    {
        if (axisList != null)
        {
            AxisBase otherAxis = null;
            bool isSpread = supportedProduct != null && supportedProduct.Product == SupportedProduct.SpreadWin;
            CellTextFormat otherAxisSetting = null;
            if (isSpread && axisList2 != null)
            {
                // The loop keeps overwriting, so otherAxis and otherAxisSetting end up as the last
                // entry of axisList2. Both stay null unless the product is SpreadWin.
                foreach (KeyValuePair<AxisBase, CellTextFormat> pair in axisList2)
                {
                    otherAxis = pair.Key;
                    otherAxisSetting = pair.Value;
                }
            }
            foreach (KeyValuePair<AxisBase, CellTextFormat> pair in axisList)
            {
                AxisBase key = pair.Key;
                CellTextFormat axisSetting = pair.Value;
                if (key != null)
                {
                    if (key is CategoryAxisSettings)
                    {
                        CategoryAxisSettings pocket = key as CategoryAxisSettings;
#region CT_ValAx (Numerical Axis)


                        CT_ValAx valueAxisType = new CT_ValAx();
                        valueAxisType.axId = CreateAxisId(pocket.Index, true);
                        // crossBetween normally follows IsTickMarksVisible. For a chart without
                        // cross-axis support it follows isIntersectionAtMaximum instead.
                        bool isCrossBetween = pocket.IsTickMarksVisible;
                        if (chart != null && !chart.SupportCrossAxis())
                        {
                            isCrossBetween = isIntersectionAtMaximum;
                        }
                        ConfigureValueAxis(valueAxisType, pocket, AxisType.ValueAxis, isCrossBetween, otherAxis, isIntersectionAtMaximum2);
                        ApplyValueAxisFormatting(valueAxisType, pocket.Format);
                        if (axisSetting != null)
                        {
                            // Swaps Position between the two caller-owned CellTextFormat objects.
                            // The change persists after this method returns, and a second call
                            // with the same objects swaps them back.
                            if (isSpread && !isIntersectionAtMaximum2 && otherAxisSetting != null)
                            {
                                PositionInfo tempPart = axisSetting.Position;
                                axisSetting.Position = otherAxisSetting.Position;
                                otherAxisSetting.Position = tempPart;
                            }
                            if (isSpread)
                            {
                                // For SpreadWin, the other axis's setting supplies the title when
                                // isIntersectionAtMaximum2 is false and that setting exists.
                                // Otherwise this axis's own setting is used.
                                valueAxisType.title = CreateChartTitle(chart, (isIntersectionAtMaximum2 || otherAxisSetting == null) ? axisSetting : otherAxisSetting, true);
                            }
                            else
                            {
                                valueAxisType.title = CreateChartTitle(chart, axisSetting, true);
                            }
                        }
                        valueAxisType.delete = new CT_Boolean();
                        // delete is the negation of key.p_g.
                        valueAxisType.delete.val = !key.p_g;
                        return valueAxisType;
#endregion CT_ValAx (Numerical Axis)
                    }
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Configures a CT_ValAx from CategoryAxisSettings. IsLabelsVisible drives orientation and
    /// position, IsAutoSpacing adds a logBase taken from Offset, and each unit or bound is written
    /// only when its guarding flag is false. axisType chooses between the category and value
    /// position rules.
    /// </summary>
    private static void ConfigureValueAxis(CT_ValAx axis, CategoryAxisSettings settings, AxisType axisType, bool isCrossBetween, AxisBase otherAxis, bool isIntersectionAtMaximum)
    {
        axis.scaling = new CT_Scaling();
        axis.scaling.orientation = new CT_Orientation();
        axis.scaling.orientation.val = settings.IsLabelsVisible ? ST_Orientation.maxMin : ST_Orientation.minMax;
        if (!settings.IsAutoMinor)
        {
            axis.scaling.max = new CT_Double();
            axis.scaling.max.val = settings.Minimum;
        }
        if (!settings.IsAutoMax)
        {
            axis.scaling.min = new CT_Double();
            axis.scaling.min.val = settings.Maximum;
        }
        if (settings.IsAutoSpacing)
        {
            axis.scaling.logBase = new CT_LogBase();
            axis.scaling.logBase.val = settings.Offset;
        }
        if (!settings.IsAutoMajor)
        {
            axis.majorUnit = new CT_AxisUnit();
            axis.majorUnit.val = settings.MajorUnit;
        }
        if (!settings.IsLogarithmic)
        {
            axis.minorUnit = new CT_AxisUnit();
            axis.minorUnit.val = settings.MinorUnit;
        }
        axis.axPos = new CT_AxPos();
        // For a category axis the result is t exactly when IsLabelsVisible and Location ==
        // AtMaximum disagree, otherwise b.
        if (axisType == AxisType.CategoryAxis)
        {
            axis.axPos.val = ST_AxPos.b;
            if (settings.IsLabelsVisible)
            {
                if (settings.Location != AxisLocation.AtMaximum)
                {
                    axis.axPos.val = ST_AxPos.t;
                }
            }
            else
            {
                if (settings.Location == AxisLocation.AtMaximum)
                {
                    axis.axPos.val = ST_AxPos.t;
                }
            }
            // Category axes pass true and value axes pass false to CreateAxisId along with the same Index.
            axis.crossAx = CreateAxisId(settings.Index, true);
        }
        else if (axisType == AxisType.ValueAxis)
        {
            bool isSpread = supportedProduct != null && supportedProduct.Product == SupportedProduct.SpreadWin;
            // This has the same precedence as FillAxis, so for SpreadWin with an other axis a false
            // isIntersectionAtMaximum alone selects the bottom/top branch. Without an other axis
            // the left/right branch is used.
            if (isSpread && otherAxis != null && ((otherAxis.p_h || (settings.Location == AxisLocation.AtMaximum)) && !settings.IsLabelsVisible || !isIntersectionAtMaximum))
            {
                axis.axPos.val = ST_AxPos.b;
                // Becomes t when otherAxis.p_h is true and Location is not AtMaximum, or when p_h
                // is false and Location is AtMaximum. p_h true with AtMaximum stays b.
                axis.axPos.val = otherAxis.p_h && settings.Location != AxisLocation.AtMaximum || (settings.Location == AxisLocation.AtMaximum && !otherAxis.p_h) ? ST_AxPos.t : axis.axPos.val;
            }
            else
            {
                // Right side exactly when IsLabelsVisible and Location == AtMaximum disagree,
                // otherwise left.
                axis.axPos.val = ST_AxPos.l;
                if (settings.IsLabelsVisible)
                {
                    if (settings.Location != AxisLocation.AtMaximum)
                    {
                        axis.axPos.val = ST_AxPos.r;
                    }
                }
                else
                {
                    if (settings.Location == AxisLocation.AtMaximum)
                    {
                        axis.axPos.val = ST_AxPos.r;
                    }
                }
            }
            axis.crossAx = CreateAxisId(settings.Index, false);
        }
        // Same crossing mapping as FillAxis, except that the Custom crossing value comes from
        // Spacing.
        switch (settings.Location)
        {
            case AxisLocation.Auto:
            case AxisLocation.AtMaximum:
                CT_Crosses crosses = new CT_Crosses();
                if (settings.Location == AxisLocation.Auto)
                {
                    crosses.val = ST_Crosses.autoZero;
                }
                else
                {
                    crosses.val = ST_Crosses.max;
                }
                axis.Item = crosses;
                break;
            case AxisLocation.Custom:
                CT_Double customValue = new CT_Double();
                customValue.val = settings.Spacing;
                axis.Item = customValue;
                break;
        }
        axis.crossBetween = new CT_CrossBetween();
        // true writes between and false writes midCat.
        axis.crossBetween.val = isCrossBetween ? ST_CrossBetween.between : ST_CrossBetween.midCat;
        // Widths of 1, zero or below write no display units. Any other positive Width goes to
        // BuildDispUnits.
        if (settings.Width != 1 && settings.Width > 0)
        {
            axis.dispUnits = BuildDispUnits(settings.Width);
        }
        // Same number-format rule as FillAxis: an empty Title gives "General" linked to the
        // source, otherwise the Title is used as the format code.
        axis.numFmt = new CT_NumFmt();
        axis.numFmt.sourceLinkedSpecified = true;
        if (string.IsNullOrEmpty(settings.Title))
        {
            axis.numFmt.sourceLinked = true;
            axis.numFmt.formatCode = "General";
        }
        else
        {
            axis.numFmt.sourceLinked = false;
            axis.numFmt.formatCode = settings.Title;
        }
    }

    #endregion
}
