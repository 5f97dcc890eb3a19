using System.Drawing;
using FarPoint.Excel;
using Dml = FarPoint.Excel.EntityClassLibrary.DrawingML;
using Ex = FarPoint.Excel.EntityClassLibrary.DrawingEx;

internal partial class ChartAxisBuilder
{
    /// <summary>
    /// The text colour of chart parts that name none: black until a chart's own text colour has
    /// been read (the reader keeps the last chart space's text colour here).
    /// </summary>
    internal static Color DefaultTextColor = Color.Black;

    /// <summary>The width, in points, a style border of no width is widened to (a hairline).</summary>
    private const float DefaultBorderWidth = 0.75f;

    /// <summary>The plot area the chart being written is mainly of: the first of its plot areas; without any, the plain plot area of bar and line charts.</summary>
    private static PlotAreaType GetMainPlotAreaType()
    {
        return PlotAreaTypes != null && PlotAreaTypes.Count > 0 ? PlotAreaTypes[0] : PlotAreaType.YPlotArea;
    }

    /// <summary>The colour of a solid fill, whichever colour form it holds, resolved against the theme; empty for none.</summary>
    internal static Color GetSolidFillColor(Dml.CT_SolidColorFillProperties fill, Dml.CT_OfficeStyleSheet theme)
    {
        if (fill == null)
            return Color.Empty;
        Dml.CT_Color color = new Dml.CT_Color { srgbClr = fill.srgbClr, schemeClr = fill.schemeClr, sysClr = fill.sysClr, scrgbClr = fill.scrgbClr, hslClr = fill.hslClr, prstClr = fill.prstClr };
        return ExcelXMLHelpers.GetColorByDrawingColor(color, theme) ?? Color.Empty;
    }

    /// <summary>The colour of a solid fill of an extended chart: its theme colour or its own; empty for none.</summary>
    internal static Color GetSolidFillColor(Ex.CT_SolidColorFillProperties fill, Dml.CT_OfficeStyleSheet theme)
    {
        if (fill == null)
            return Color.Empty;
        if (fill.schemeClr != null)
            return ExcelXMLHelpers.ChartEx_GetColorByDrawingColor(fill.schemeClr, theme);
        return GetRgbColor(fill.srgbClr);
    }

    /// <summary>The colour of one gradient stop, resolved against the theme; empty for none.</summary>
    internal static Color GetGradientStopColor(Dml.CT_GradientStop stop, Dml.CT_OfficeStyleSheet theme)
    {
        if (stop == null)
            return Color.Empty;
        Dml.CT_Color color = new Dml.CT_Color { srgbClr = stop.srgbClr, schemeClr = stop.schemeClr, sysClr = stop.sysClr, scrgbClr = stop.scrgbClr, hslClr = stop.hslClr, prstClr = stop.prstClr };
        return ExcelXMLHelpers.GetColorByDrawingColor(color, theme) ?? Color.Empty;
    }

    /// <summary>The colour of one gradient stop of an extended chart; empty for none.</summary>
    internal static Color GetGradientStopColor(Ex.CT_GradientStop stop, Dml.CT_OfficeStyleSheet theme)
    {
        if (stop == null)
            return Color.Empty;
        if (stop.schemeClr != null)
            return ExcelXMLHelpers.ChartEx_GetColorByDrawingColor(stop.schemeClr, theme);
        return GetRgbColor(stop.srgbClr);
    }

    /// <summary>The colours of the first and the last stop of a gradient; empty when it has none.</summary>
    internal static void GetGradientStopColors(Dml.CT_GradientStop[] stops, Dml.CT_OfficeStyleSheet theme, out Color startColor, out Color endColor)
    {
        startColor = Color.Empty;
        endColor = Color.Empty;
        if (stops == null || stops.Length == 0)
            return;
        startColor = GetGradientStopColor(stops[0], theme);
        endColor = GetGradientStopColor(stops[stops.Length - 1], theme);
    }

    private static Color GetRgbColor(Ex.CT_SRgbColor color)
    {
        if (color == null || color.val == null || color.val.Length < 3)
            return Color.Empty;
        return Color.FromArgb(color.val[0], color.val[1], color.val[2]);
    }

    /// <summary>
    /// The border, shadow and fill of a chart part's shape properties. The line gives the border
    /// (as the line pattern of a series reads it); an outer shadow effect gives the shadow; the
    /// fill is empty for no fill, one colour for a solid fill, the first and last stops for a
    /// gradient (shaded by its angle) and the foreground and background colours for a pattern.
    /// Nothing given leaves all three unset. The series and label flags are those of the callers'
    /// pattern reading, which takes the colours as the file gives them.
    /// </summary>
    private static void ReadShapeBorderAndFill(Dml.CT_ShapeProperties shapeProperties, Dml.CT_OfficeStyleSheet theme, out BorderLine lineStyle, out bool shadow, out FillInfo fillStyle,
        bool applyAllColors, SeriesCache owningSeries, bool isDataLabel)
    {
        lineStyle = null;
        shadow = false;
        fillStyle = null;
        if (shapeProperties == null)
            return;
        if (shapeProperties.ln != null)
        {
            Pattern linePattern;
            CreateLinePattern(shapeProperties.ln, theme, out linePattern);
            if (linePattern != null)
                lineStyle = linePattern.Border;
        }
        shadow = shapeProperties.effectLst != null && shapeProperties.effectLst.outerShdw != null;
        if (shapeProperties.noFill != null)
        {
            fillStyle = new FillInfo();
        }
        else if (shapeProperties.solidFill != null)
        {
            fillStyle = new FillInfo(GetSolidFillColor(shapeProperties.solidFill, theme));
        }
        else if (shapeProperties.gradFill != null)
        {
            Color startColor, endColor;
            GetGradientStopColors(shapeProperties.gradFill.gsLst, theme, out startColor, out endColor);
            int angle = shapeProperties.gradFill.lin != null ? shapeProperties.gradFill.lin.ang / (60 * 1000) : 0;
            ShadingStyle shading = angle == 90 ? ShadingStyle.Vertical : angle == 45 ? ShadingStyle.DiagonalUp : angle == 135 ? ShadingStyle.DiagonalDown
                : angle == 225 ? ShadingStyle.FromCorner : angle == 315 ? ShadingStyle.FromCenter : ShadingStyle.Horizontal;
            fillStyle = new FillInfo(startColor, endColor, shading);
        }
        else if (shapeProperties.pattFill != null)
        {
            Color fore = ExcelXMLHelpers.GetColorByDrawingColor(shapeProperties.pattFill.fgClr, theme) ?? Color.Empty;
            Color back = ExcelXMLHelpers.GetColorByDrawingColor(shapeProperties.pattFill.bgClr, theme) ?? Color.Empty;
            fillStyle = new FillInfo(fore, back);
        }
    }

    /// <summary>
    /// The border a chart style entry gives: its line width (EMU to points) and colour (its theme
    /// colour or its own), solid; an entry line with no fill gives no line. With solidOnly, a line
    /// of a gradient takes the colour of its first stop. No line in the entry gives no border.
    /// </summary>
    private static void GetStyleBorder(Dml.CT_OfficeStyleSheet theme, Ex.CT_StyleEntry styleEntry, out BorderLine border, Ex.CT_ColorStyle colorStyle, bool solidOnly)
    {
        border = null;
        Ex.CT_LineProperties line = styleEntry != null && styleEntry.spPr != null ? styleEntry.spPr.ln : null;
        if (line == null)
            return;
        border = new BorderLine();
        if (line.noFill != null)
        {
            border.Style = LineStyle.None;
            return;
        }
        border.Style = LineStyle.Solid;
        if (line.wSpecified)
            border.Width = line.w / EmuPerPoint;
        if (line.solidFill != null)
            border.LineColor = GetSolidFillColor(line.solidFill, theme);
        else if (solidOnly && line.gradFill != null && line.gradFill.gsLst != null && line.gradFill.gsLst.Length > 0)
            border.LineColor = GetGradientStopColor(line.gradFill.gsLst[0], theme);
    }

    /// <summary>
    /// What a chart style entry gives a chart part: its fill, its border, its font (the theme's
    /// major or minor font the entry names, at the entry's size, 10 pt without one) and its text
    /// colour (the entry's font colour; the default text colour without one).
    /// </summary>
    private static void ReadStyleEntry(Dml.CT_OfficeStyleSheet theme, Ex.CT_StyleEntry styleEntry, Ex.CT_ColorStyle colorStyle, out FillInfo fill, out BorderLine border, out Font font, out Color foreColor)
    {
        GetStyleEntryFill(theme, styleEntry, colorStyle, out fill);
        GetStyleBorder(theme, styleEntry, out border, colorStyle, false);
        font = null;
        foreColor = DefaultTextColor;
        if (styleEntry == null)
            return;
        float size = styleEntry.defRPr != null && styleEntry.defRPr.szSpecified ? styleEntry.defRPr.sz / 100f : 10f;
        FontStyle style = FontStyle.Regular;
        if (styleEntry.defRPr != null && styleEntry.defRPr.bSpecified && styleEntry.defRPr.b)
            style |= FontStyle.Bold;
        if (styleEntry.defRPr != null && styleEntry.defRPr.iSpecified && styleEntry.defRPr.i)
            style |= FontStyle.Italic;
        string name = styleEntry.fontRef != null && styleEntry.fontRef.idx == Ex.ST_FontCollectionIndex.major ? GetMajorFontName(theme) : GetMinorFontName(theme);
        font = CreateFont(name, size, style);
        if (styleEntry.fontRef != null && styleEntry.fontRef.schemeClr != null)
            foreColor = ExcelXMLHelpers.ChartEx_GetColorByDrawingColor(styleEntry.fontRef.schemeClr, theme);
    }
}
