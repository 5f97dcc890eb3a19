/*
 * Converts cell styles in both directions between the spreadsheet control's StyleInfo and Excel
 * extended-format (XF) records. On import, ToStyleInfo and ToStyleInfoWithOptions both call
 * BuildStyleInfo, which turns an XF's fill, font, numeric border codes, alignment codes, rotation,
 * wrap, shrink and indent into a StyleInfo, using CreateBorderSide for each border edge. On
 * export, ToExcelXf and ToExcelXfFull build a new ExcelXFormat from a StyleInfo, with
 * ApplyBorderToXf and TryGetBorderStyle turning border objects back into numeric edge codes. The
 * numeric codes used on import mirror those written on export, so a change to one mapping needs
 * the matching change in its partner.
 */
using System;
using System.Drawing;
using FarPoint.Excel;
using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using System.Globalization;

internal partial class SpreadExcelBridge :
    FarPoint.Excel.JalneFenRead,
    FarPoint.Excel.JalneFenXml,
    FarPoint.Excel.JalneFenBiffRead,
    FarPoint.Excel.JalneFenWrite,
    FarPoint.Excel.JalneFenBiffWrite,
    IFormattedValueWriter,
    FarPoint.Excel.JalneFenBiffRead3,
    FarPoint.Excel.JalneFenBiffRead2,
    FarPoint.Excel.JalneFenXml2,
    FarPoint.Excel.JalneFenWrite2,
    FarPoint.Excel.JalneFenRead3,
    FarPoint.Excel.JalneFenReadOptimized,
    FarPoint.Excel.JalneFenXMlOptimized,
    FarPoint.Excel.JalneFenLossless2,
    FarPoint.Excel.JalneFenLossless,
    FarPoint.Excel.JalneFenXml3,
    FarPoint.Excel.ISupportedProduct,
    FarPoint.Excel.IProtectionSupport2,
    FarPoint.Excel.IProtectionSupport,
    FarPoint.Excel.JalneFenBiffWrite3,
    FarPoint.Excel.JalneFenBiffWrite2,
    FarPoint.Excel.JalneFenBiffWrite4,
    FarPoint.Excel.JalneFenBiffWrite5,
    FarPoint.Excel.JalneFenBiffWrite6,
    FarPoint.Excel.JalneFenXml7,
    FarPoint.Excel.JalneFenXml6,
    FarPoint.Excel.JalneFenSheetBackgroundSupport,
    FarPoint.Excel.IOptimizedExcel,
    FarPoint.Excel.ISupportMultiThreading,
    FarPoint.Excel.JalneFenXml5,
    FarPoint.Excel.IOptimizedExcel3,
    FarPoint.Excel.IOptimizedExcel2,
    FarPoint.Excel.IOptimizedMemoryExcelExport,
    FarPoint.Excel.JalneFenRangeGroupSupport,
    FarPoint.Excel.JalneFenBiffRead8,
    FarPoint.Excel.EntityClassLibrary.DrawingML.IUnsupportedData,
    FarPoint.Excel.IBackwardCompatibility,
    FarPoint.Excel.IOptimizedExcel4
{
    /// <summary>
    /// Import entry for ordinary cell formats: the XF is read as a plain cell style, not a
    /// conditional-format style.
    /// </summary>
    private StyleInfo ToStyleInfo(JalneFenXF xf)
    {
        return ToStyleInfoWithOptions(xf, false);
    }
    /// <summary>
    /// Passes false for the fill-empty and window-text options, so a missing fill stays Color.Empty
    /// instead of being replaced by a system color.
    /// </summary>
    private StyleInfo ToStyleInfoWithOptions(JalneFenXF xf, bool isConditionalFormat)
    {

        return BuildStyleInfo(xf, isConditionalFormat, false, false);
    }
    /// <summary>
    /// isConditionalFormat switches the fill and font-style rules to their conditional-format
    /// forms. fillEmptyBackColor forces a back color even when the XF has none, and
    /// useWindowTextColor chooses which system color fills that gap. A null XF gives a null result.
    /// </summary>
    private StyleInfo BuildStyleInfo(JalneFenXF xf, bool isConditionalFormat, bool fillEmptyBackColor, bool useWindowTextColor)
    {
        if (xf == null)
            return null;
        StyleInfo styleInfo = new StyleInfo();
        // The converter is given this bridge and the shared warnings collection, and is used below
        // by ApplyCellFormat.
        ExcelFormatConverter converter = new ExcelFormatConverter(this, warnings);
        // Reset clears the new StyleInfo, so only the properties assigned below count as set.
        styleInfo.Reset();

        // Only ExcelXFormat records carry a FillPattern, so other XF types never take the
        // transparent branch.
        ExcelXFormat excelXFormat = xf as ExcelXFormat;
        if (isConditionalFormat && excelXFormat != null && 
            excelXFormat.FillPattern == FillPattern.None)
        {
            // In a conditional format, an XF with no fill pattern is stored as Transparent instead
            // of a color. Export writes FillPattern.None for a Transparent back color when
            // keepTransparent is on.
            styleInfo.BackColor = Color.Transparent;
        }
        else if (isConditionalFormat || xf.BackForeColor.A != 0 || fillEmptyBackColor)
        {
            // Alpha is added to the color.
            styleInfo.BackColor = isConditionalFormat 
                ? (xf.BackForeColor.IsEmpty 
                ? Color.Empty : Color.FromArgb(255, xf.BackForeColor))
                : xf.BackForeColor;
        }
        else if (xf.IsBackSet)
        {
            // Reached only when the primary fill color has zero alpha and no conditional or forced
            // fill applies; the secondary fill color is used only if the XF flags it as set.
            styleInfo.BackColor = xf.BackBackColor;
        }
        else
        {
            styleInfo.BackColor = Color.Empty;
        }
        // With fillEmptyBackColor, an empty back color is replaced by a system color, so such
        // callers never get Color.Empty back.
        if(fillEmptyBackColor)
        {
            if(styleInfo.BackColor.IsEmpty)
            {
                if(useWindowTextColor)
                {
                    styleInfo.BackColor = SystemColors.WindowText;
                }
                else
                {
                    styleInfo.BackColor = SystemColors.Window;
                }
            }
        }

        // An empty XF fore color leaves ForeColor as Reset left it instead of overwriting it.
        if (!xf.ForeColor.IsEmpty)
            styleInfo.ForeColor = xf.ForeColor;
        styleInfo.Locked = xf.Locked;

        // The rotation, wrap, shrink and indent steps below act on styleInfo.CellType as it stands
        // after this call, so this call must come before them.
        converter.ApplyCellFormat(xf, styleInfo, isConditionalFormat);
        // Without the BorderSet flag the border arrays are ignored and Border keeps its reset
        // value.
        if (xf.BorderSet)
        {
            // Both arrays are indexed left, top, right, bottom, diagonal, the same order in which
            // ApplyBorderToXf fills them.
            int[] style = xf.GetBorderStyle();
            Color[] color = xf.GetBorderColor();
            ComplexBorderSide left = CreateBorderSide(style[0], color[0]);
            ComplexBorderSide top = CreateBorderSide(style[1], color[1]);
            ComplexBorderSide right = CreateBorderSide(style[2], color[2]);
            ComplexBorderSide bottom = CreateBorderSide(style[3], color[3]);
            ComplexBorderSide diagonal = CreateBorderSide(style[4], color[4]);
            // Bit 2 of DiagonalStyle sets the first diagonal flag and bit 1 sets the second.
            // ApplyBorderToXf writes 2 for DiagonalUp and 1 for DiagonalDown, so a value of 3
            // turns on both.
            styleInfo.Border = new ComplexBorder(left, top, right,   
                bottom, diagonal, (xf.DiagonalStyle & 2) == 2
                , (xf.DiagonalStyle & 1) == 1);
        }
        // The XF font is assigned as it is, including a null font.
        styleInfo.Font = xf.Font;
        // The separate conditional-format font style is read only for conditional formats, and
        // only from XF types that implement JalneFenSupportFontStyle.
        if (isConditionalFormat && xf is JalneFenSupportFontStyle)
        {
            styleInfo.ECFFontStyle =
                BuildFontStyle((JalneFenSupportFontStyle)xf);
        }

        // Codes outside 0 to 7 leave HorizontalAlignment at its reset value. Codes 4 and 6
        // collapse onto General and Center, which ToExcelXfFull writes back as 0 and 2, so those
        // two codes do not survive a round trip.
        switch (xf.AlignHorz)
        {
            case 0:
                styleInfo.HorizontalAlignment = CellHorizontalAlignment.General;
                break;
            case 1:
                styleInfo.HorizontalAlignment = CellHorizontalAlignment.Left;
                break;
            case 2:
                styleInfo.HorizontalAlignment = CellHorizontalAlignment.Center;
                break;
            case 3:
                styleInfo.HorizontalAlignment = CellHorizontalAlignment.Right;
                break;
            case 4:
                styleInfo.HorizontalAlignment = CellHorizontalAlignment.General;
                break;
            case 5:
                styleInfo.HorizontalAlignment = CellHorizontalAlignment.Justify;
                break;
            case 6:
                styleInfo.HorizontalAlignment = CellHorizontalAlignment.Center;
                break;
            case 7:
                styleInfo.HorizontalAlignment = CellHorizontalAlignment.Distributed;
                break;
        }
        // Codes outside 0 to 4 leave VerticalAlignment unchanged. Code 0 maps to Top, which export
        // also writes as 0 because it starts AlignVert at 0.
        switch (xf.AlignVert)
        {
            case 0:
                styleInfo.VerticalAlignment = CellVerticalAlignment.Top;
                break;
            case 1:
                styleInfo.VerticalAlignment = CellVerticalAlignment.Center;
                break;
            case 2:
                styleInfo.VerticalAlignment = CellVerticalAlignment.Bottom;
                break;
            case 3:
                styleInfo.VerticalAlignment = CellVerticalAlignment.Justify;
                break;
            case 4:
                styleInfo.VerticalAlignment = CellVerticalAlignment.Distributed;
                break;
        }
        // Rotation, wrap, shrink and indent are applied only when the cell type is edit-based; any
        // other cell type, or none, gets none of them.
        if (styleInfo.CellType is FarPoint.Win.Spread.CellType.EditBaseCellType)
        {
            // The codes 90, 180 and 255 are fixed orientations, and ToExcelXfFull writes these
            // orientations back as the same three codes.
            if (xf.Rotation == 90)
            {
                ((FarPoint.Win.Spread.CellType.EditBaseCellType)styleInfo.CellType).TextOrientation = FarPoint.Win.TextOrientation.TextBottomUp;
            }
            else if (xf.Rotation == 180)
            {
                ((FarPoint.Win.Spread.CellType.EditBaseCellType)styleInfo.CellType).TextOrientation = FarPoint.Win.TextOrientation.TextTopDown;
            }
            else if (xf.Rotation == 255)
            {
                ((FarPoint.Win.Spread.CellType.EditBaseCellType)styleInfo.CellType).TextOrientation = FarPoint.Win.TextOrientation.TextVerticalFlipped;
            }
            else
            {
                // Any other rotation is treated as an angle. Values up to 90 are used directly,
                // and values above 90 become negative through 90 - angle: for example, 135 gives
                // -45. Export reverses this with the absolute value of angle - 90, so -45 gives
                // 135 again.
                int angle = xf.Rotation;
                if (angle > 90)
                    angle = 90 - angle;
                // An angle of zero keeps the default orientation. Only results from -90 to 90 are
                // applied as a custom rotation.
                if (angle != 0 && angle >= -90 && angle <= 90 && styleInfo.CellType is FarPoint.Win.Spread.CellType.EditBaseCellType)
                {
                    ((FarPoint.Win.Spread.CellType.EditBaseCellType)styleInfo.CellType).TextRotationAngle = angle;
                    ((FarPoint.Win.Spread.CellType.EditBaseCellType)styleInfo.CellType).TextOrientation = FarPoint.Win.TextOrientation.TextRotateCustom;
                }
            }

            // Wrap turns on both word wrap and multiline where the cell type supports them. On
            // export, either flag produces Wrap again.
            if (xf.Wrap)
            {
                if (styleInfo.CellType is IWordWrapSupport)
                {
                    ((IWordWrapSupport)styleInfo.CellType).WordWrap = true;
                }
                if (styleInfo.CellType is IMultilineSupport)
                {
                    ((IMultilineSupport)styleInfo.CellType).Multiline = true;
                }
            }

            // Shrink-to-fit is set only through IShrinkToFitSupport, or by creating a general cell
            // type when none is present.
            if (xf.ShrinkToFit)
            {
                if ((styleInfo.CellType is IShrinkToFitSupport))
                {
                    ((IShrinkToFitSupport)styleInfo.CellType).ShrinkToFit = true;
                }
                // shrink to fit only works on general cell type in Excel. So if the cell type
                // is Null, lets create a general cell type and set shrinkToFit to true.
                else if (styleInfo.CellType == null)
                {
                    GeneralCellType gct = new GeneralCellType();
                    gct.ShrinkToFit = true;
                    styleInfo.CellType = gct;
                }
            }

            // Excel counts indent in levels, while TextIndent is a width. The conversion factor is
            // three times the truncated width of one space in a fixed 8.25-point font, measured on
            // a throwaway 1x1 bitmap. For example, a measured width of 5.6 truncates to 5, giving
            // a factor of 15, so an indent of 2 becomes a TextIndent of 30.
            if (xf.Indent != 0)
            {
                int numspaces = 0;

                Font f = new Font("Microsoft Sans Serif", 8.25f);
                Bitmap b1 = new Bitmap(1, 1);
                Graphics g = Graphics.FromImage(b1);
                // The cast applies to Width before the multiplication, so the fraction is dropped
                // first and then multiplied by three. ToExcelXfFull uses the same expression,
                // which keeps the factor equal in both directions.
                numspaces = (int)g.MeasureString(" ", f).Width * 3;
                // The Graphics object is disposed before its bitmap because it was created from
                // that bitmap.
                g.Dispose();
                b1.Dispose();


                // The indent is kept only for horizontal text aligned left, right or distributed.
                // The non-short-circuit & still evaluates both checks.
                bool check1 = ((EditBaseCellType)styleInfo.CellType).TextOrientation == TextOrientation.TextHorizontal
                    || ((EditBaseCellType)styleInfo.CellType).TextOrientation == TextOrientation.TextHorizontalFlipped;
                bool check2 = styleInfo.HorizontalAlignment
                    == CellHorizontalAlignment.Left
                    || styleInfo.HorizontalAlignment == CellHorizontalAlignment.Right
                    || styleInfo.HorizontalAlignment == CellHorizontalAlignment.Distributed;

                if (check1 & check2)
                {
                    styleInfo.TextIndent = xf.Indent * numspaces;
                }

                // For vertical text, the indent is kept only with top, bottom or distributed
                // vertical alignment. If both checks pass, the same value is assigned again.
                bool check3 = ((EditBaseCellType)styleInfo.CellType).TextOrientation == TextOrientation.TextVertical
                    || ((EditBaseCellType)styleInfo.CellType).TextOrientation == TextOrientation.TextVerticalFlipped;
                bool check4 = styleInfo.VerticalAlignment == CellVerticalAlignment.Top
                    || styleInfo.VerticalAlignment == CellVerticalAlignment.Bottom
                    || styleInfo.VerticalAlignment == CellVerticalAlignment.Distributed;

                if (check3 & check4)
                {
                    styleInfo.TextIndent = xf.Indent * numspaces;
                }

            }

        }
        return styleInfo;
    }
    /// <summary>
    /// Maps an Excel border code to a side style and keeps the given color. Codes outside 0 to 13
    /// return null, so that edge of the ComplexBorder is null.
    /// </summary>
    private static ComplexBorderSide CreateBorderSide(int excelStyle, Color color)
    {
        switch (excelStyle)
        {
            case 0:
                return new ComplexBorderSide(ComplexBorderSideStyle.None, color);
            case 1:
                return new ComplexBorderSide(ComplexBorderSideStyle.ThinLine, color);
            case 2:
                return new ComplexBorderSide(ComplexBorderSideStyle.MediumLine, color);
            case 5:
                return new ComplexBorderSide(ComplexBorderSideStyle.ThickLine, color);
            case 7:
                return new ComplexBorderSide(ComplexBorderSideStyle.HairLine, color);
            case 3:
                return new ComplexBorderSide(ComplexBorderSideStyle.Dashed, color);
            case 8:
                return new ComplexBorderSide(ComplexBorderSideStyle.MediumDashed, color);
            case 9:
                return new ComplexBorderSide(ComplexBorderSideStyle.DashDot, color);
            case 10:
                return new ComplexBorderSide(ComplexBorderSideStyle.MediumDashDot, color);
            case 13:
                return new ComplexBorderSide(ComplexBorderSideStyle.SlantedDashDot, color);
            case 4:
                return new ComplexBorderSide(ComplexBorderSideStyle.Dotted, color);
            case 11:
                return new ComplexBorderSide(ComplexBorderSideStyle.DashDotDot, color);
            case 12:
                return new ComplexBorderSide(ComplexBorderSideStyle.MediumDashDotDot, color);
            case 6:
                return new ComplexBorderSide(ComplexBorderSideStyle.DoubleLine, color);
        }
        return null;
    }

    /// <summary>
    /// Reverse of CreateBorderSide. A null or undrawn side returns false with code 0 and
    /// Color.Empty. Otherwise it returns true with the side's color, even when no branch picks a
    /// code and the code stays 0.
    /// </summary>
    internal static bool TryGetBorderStyle(ComplexBorderSide side, out int excelStyle, out Color color)
    {
        excelStyle = 0;
        color = Color.Empty;
        if (side == null || !(side.Draw))
            return false;
        // Width chooses between the thin and medium code for the same dash: below 3 gives the thin
        // code and 3 or more gives the medium one. For example, a dashed width 2 gives 3, while
        // width 4 gives 8.
        int width = side.Width;
        color = side.Color;
        if (side.DashStyle == System.Drawing.Drawing2D.DashStyle.Dash)
        {
            if (width < 3)
                excelStyle = 3;
            else
                excelStyle = 8;
        }

        else if (side.DashStyle == System.Drawing.Drawing2D.DashStyle.Dot)
            excelStyle = 4;

        else if (side.DashStyle == System.Drawing.Drawing2D.DashStyle.DashDot)
        {
            // For a wide dash-dot, only the SlantedDashDot style gives 13, so a slanted side
            // narrower than 3 is written as 9 and comes back as a plain dash-dot.
            if (width >= 3)
            {              
                    if (side.Style == ComplexBorderSideStyle.SlantedDashDot)
                    {
                        excelStyle = 13;
                    }
                    else
                    {
                        excelStyle = 10;
                    }
            }
            else
            {
                excelStyle = 9;              
            }
            
        }

        else if (side.DashStyle == System.Drawing.Drawing2D.DashStyle.DashDotDot)
        {
            // Dash-dot-dot uses the same width threshold: 3 or more gives 12, otherwise 11.
            if (width >= 3)
                excelStyle = 12;
            else
            {
                excelStyle = 11;
            }
        }

        else if ((int)side.DashStyle == 
            (int)System.Drawing.Drawing2D.DashStyle.Solid)
        {
            // A compound array of four or more entries is checked before the width, so a double
            // line of any width is written as 6. Otherwise widths 1, 2 and 3 or more give 1, 2 and
            // 5, and a width of 0 or less leaves 0.
            if (side.CompoundArray != null && side.CompoundArray.Length >= 4)
                excelStyle = 6;
            else if (width == 1)
                excelStyle = 1;
            else if (width == 2)
                excelStyle = 2;
            else if (width >= 3)
                excelStyle = 5;
        }

        else if (side.DashStyle == System.Drawing.Drawing2D.DashStyle.Custom)
        {
            int borderstyle = -1;
            // A custom dash with no pattern returns true with code 0.
            if (side.DashPattern == null)
            {
                return true;
            }
            
            // FindXLIndex matches the dash pattern and compound array. A result of -1 leaves the
            // code at 0.
            borderstyle = BorderPattern.FindXLIndex(side.DashPattern, side.CompoundArray);

            if (borderstyle != -1)
            {
                // The results 136, 138 and 140 are split by width into the thin or medium forms of
                // the codes that CreateBorderSide reads as dashed, dash-dot and dash-dot-dot. Any
                // other matched value is used as the code directly.
                switch (borderstyle)
                {
                    case 136:
                        if (width >= 3)
                            borderstyle = 8;
                        else
                            borderstyle = 3;
                        break;

                    case 138:
                        if (width >= 3)
                            borderstyle = 10;
                        else
                            borderstyle = 9;
                        break;

                    case 140:
                        if (width >= 3)
                            borderstyle = 12;
                        else
                            borderstyle = 11;
                        break;
                }
                excelStyle = borderstyle;
            }
        }
        return true;
    }

/// <summary>
/// Fills five-slot style and color arrays in the same left, top, right, bottom, diagonal order that
/// BuildStyleInfo reads, then stores them on the XF. It returns early, leaving the XF untouched,
/// when the border is null or is neither a ComplexBorder nor a LineBorder.
/// </summary>
private static void ApplyBorderToXf(StyleInfo styleInfo, JalneFenXF xf)
{
    // Slots that no branch fills keep code 0 and Color.Empty.
    int[] style = new int[5];
    Color[] color = new Color[5];
    if (styleInfo.Border == null || (!(styleInfo.Border is ComplexBorder) 
        && !(styleInfo.Border is LineBorder)))
        return;
    if (styleInfo.Border is ComplexBorder)
    {
        int xlStyle;
        Color xlColor;
        ComplexBorder cb = (ComplexBorder)styleInfo.Border;
        // BorderSet is only ever turned on here, never cleared. Each edge's code and color are
        // stored even when the call returns false, in which case they are 0 and Color.Empty.
        if (TryGetBorderStyle(cb.Left, out xlStyle, out xlColor))
            xf.BorderSet = true;
        style[0] = xlStyle;
        color[0] = xlColor;
        if (TryGetBorderStyle(cb.Top, out xlStyle, out xlColor))
            xf.BorderSet = true;
        style[1] = xlStyle;
        color[1] = xlColor;
        if (TryGetBorderStyle(cb.Right, out xlStyle, out xlColor))
            xf.BorderSet = true;
        style[2] = xlStyle;
        color[2] = xlColor;
        if (TryGetBorderStyle(cb.Bottom, out xlStyle, out xlColor))
            xf.BorderSet = true;
        style[3] = xlStyle;
        color[3] = xlColor;

        // The diagonal sets BorderSet and DiagonalStyle only when it is drawn and at least one
        // direction flag is on. Its code and color still go into slot 4 either way.
        if (TryGetBorderStyle(cb.Diagonal, out xlStyle, out xlColor))
        {
            if (cb.DiagonalUp || cb.DiagonalDown)
            {
                xf.BorderSet = true;
                // DiagonalUp becomes bit 2 and DiagonalDown bit 1, which is the bit layout
                // BuildStyleInfo reads back.
                if (cb.DiagonalUp && cb.DiagonalDown)
                    xf.DiagonalStyle = 3;
                else if (cb.DiagonalUp)
                    xf.DiagonalStyle = 2;
                else
                    xf.DiagonalStyle = 1;
            }
        }
        style[4] = xlStyle;
        color[4] = xlColor;
    }
    else if (styleInfo.Border is DoubleLineBorder)
    {
        // Each enabled edge of a DoubleLineBorder gets code 6 and the border color. BorderSet is
        // turned on even when no edge is enabled.
        DoubleLineBorder dlb = (DoubleLineBorder)styleInfo.Border;
        if (dlb.Left)
        {
            color[0] = dlb.Color;
            style[0] = 6;
        }
        if (dlb.Top)
        {
            color[1] = dlb.Color;
            style[1] = 6;
        }
        if (dlb.Right)
        {
            color[2] = dlb.Color;
            style[2] = 6;
        }
        if (dlb.Bottom)
        {
            color[3] = dlb.Color;
            style[3] = 6;
        }
        xf.BorderSet = true;
        
    }
    else if (styleInfo.Border is LineBorder)
    {
        // Line thickness maps to codes the same way as the solid case in TryGetBorderStyle: 1, 2
        // and 3 or more give 1, 2 and 5. A thickness of 0 or less leaves an enabled edge at code 0
        // but still sets its color.
        LineBorder lb = (LineBorder)styleInfo.Border;
        if (lb.Left)
        {
            color[0] = lb.Color;
            if (lb.Thickness == 1)
                style[0] = 1;
            else if (lb.Thickness == 2)
                style[0] = 2;
            else if (lb.Thickness >= 3)
                style[0] = 5;
        }
        if (lb.Top)
        {
            color[1] = lb.Color;
            if (lb.Thickness == 1)
                style[1] = 1;
            else if (lb.Thickness == 2)
                style[1] = 2;
            else if (lb.Thickness >= 3)
                style[1] = 5;
        }
        if (lb.Right)
        {
            color[2] = lb.Color;
            if (lb.Thickness == 1)
                style[2] = 1;
            else if (lb.Thickness == 2)
                style[2] = 2;
            else if (lb.Thickness >= 3)
                style[2] = 5;
        }
        if (lb.Bottom)
        {
            color[3] = lb.Color;
            if (lb.Thickness == 1)
                style[3] = 1;
            else if (lb.Thickness == 2)
                style[3] = 2;
            else if (lb.Thickness >= 3)
                style[3] = 5;
        }
        xf.BorderSet = true;
    }
    // The arrays are written even when every slot is still 0 and Color.Empty.
    xf.SetBorderStyle(style);
    xf.SetBorderColor(color);
}
    /// <summary>
    /// Public export entry for ordinary cell styles; it never applies the conditional-format font
    /// rules.
    /// </summary>
    public static JalneFenXF ToExcelXf(StyleInfo styleInfo, StyleInfo defaultStyle, bool setAll, bool keepTransparent, bool minimalFontSize)
    {
        return ToExcelXfFull(styleInfo, defaultStyle, setAll, keepTransparent, minimalFontSize, false);
    }
    /// <summary>
    /// Builds a new ExcelXFormat. defaultStyle supplies the font only when styleInfo has none,
    /// setAll forces the border, back and font flags on, keepTransparent keeps transparent fills as
    /// no fill pattern, and minimalFontSize writes float.Epsilon as the font size.
    /// </summary>
    internal static JalneFenXF ToExcelXfFull(StyleInfo styleInfo, StyleInfo defaultStyle, bool setAll, bool keepTransparent, bool minimalFontSize, bool isConditionalFormat)
    {
        bool isComposite = false;
        bool multiline = false;

        // For a composite cell type, its formatter, editor and renderer are copied onto the
        // styleInfo passed in. The caller's object is therefore changed, and the format, rotation
        // and wrap steps below see the composite's parts.
        if (styleInfo.CellType is CompositeCellType)
        {
            CompositeCellType compositeCellType = (CompositeCellType)styleInfo.CellType;
            styleInfo.Formatter = compositeCellType.Formatter;
            styleInfo.Editor = compositeCellType.Editor;
            styleInfo.Renderer = compositeCellType.Renderer;
            isComposite = true;
            multiline = compositeCellType.Multiline;
        }
        ExcelXFormat excelXFormat = new ExcelXFormat();
        // -1 means no format id has been chosen yet. ResolveFormatString can replace it, and the
        // end of the method maps it to 0 when no format string exists either.
        short formatId = -1;
        excelXFormat.ForeColor = styleInfo.ForeColor;

        excelXFormat.BackForeColor = styleInfo.BackColor;
        
        // When keepBackColor is set, the back color is written as it is, without the normalizing
        // below.
        if (!styleInfo.keepBackColor)
        {
            // The && binds tighter than ||, so Transparent and SystemColors.Window always become
            // Empty, and an empty color stays empty either way. Only Transparent with
            // keepTransparent also writes FillPattern.None.
            if (keepTransparent && excelXFormat.BackForeColor.IsEmpty || excelXFormat.BackForeColor == Color.Transparent || excelXFormat.BackForeColor == SystemColors.Window)
            {
                if (keepTransparent && excelXFormat.BackForeColor == Color.Transparent)
                {
                    excelXFormat.FillPattern = FillPattern.None;
                }

                excelXFormat.BackForeColor = Color.Empty;
            }
            else if (excelXFormat.BackForeColor == SystemColors.Control)
            {
                // SystemColors.Control is written as an empty color with IsBackSet on, unlike
                // Window, which leaves IsBackSet off.
                excelXFormat.BackForeColor = Color.Empty;
                excelXFormat.IsBackSet = true;
            }
        }

        // Transparent and the system text colors become Empty, so a default text color is not
        // written as an explicit color.
        if (excelXFormat.ForeColor == Color.Transparent || excelXFormat.ForeColor == SystemColors.WindowText || excelXFormat.ForeColor == SystemColors.ControlText)
        {
            excelXFormat.ForeColor = Color.Empty;
        }

        // Export never sets a secondary fill color.
        excelXFormat.BackBackColor = Color.Empty;
        // Borders are applied before setAll, so setAll can force BorderSet on even when
        // ApplyBorderToXf left it off.
        ApplyBorderToXf(styleInfo, excelXFormat);
        if (setAll)
        {
            excelXFormat.BorderSet = true;
            excelXFormat.IsBackSet = true;
            excelXFormat.IsFontSet = true;
        }
        // A conditional format exports only the separate font-style flags and never the Font
        // object. The HighlightConditionalFormattingStyle instance serves only to read those
        // flags.
        if(isConditionalFormat)
        {
            if(styleInfo.IsECFFontStyleSet())
            {
                HighlightConditionalFormattingStyle hcfs = new HighlightConditionalFormattingStyle();
                hcfs.FontStyle = styleInfo.ECFFontStyle;
                excelXFormat.IsRegularFontStyleSet = hcfs.IsRegularFont();
                excelXFormat.IsBoldFontStyleSet = hcfs.IsBoldFont();
                excelXFormat.IsItalicFontStyleSet = hcfs.IsItalicFont();
                excelXFormat.IsUnderlineFontStyleSet = hcfs.IsUnderlineFont();
                excelXFormat.IsNoUnderlineFontStyleSet = hcfs.IsNoUnderline();
                excelXFormat.IsStrikeoutFontStyleSet = hcfs.IsStrikeoutFont();
                excelXFormat.IsNoStrikeoutFontStyle = hcfs.IsNoStrikeout();
                excelXFormat.UseFontStyle = true;
            }
        }
        else if (styleInfo.Font != null)
        {
            // Regular is zero, so each flag that is not set adds nothing to the combined style.
            FontStyle fontStyle = (styleInfo.Font.Bold ? FontStyle.Bold : FontStyle.Regular) | (styleInfo.Font.Italic ? FontStyle.Italic : FontStyle.Regular) | (styleInfo.Font.Strikeout ? FontStyle.Strikeout : FontStyle.Regular) | (styleInfo.Font.Underline ? FontStyle.Underline : FontStyle.Regular);
            // Because > binds tighter than |, and | binds tighter than &&, this reads as: a name
            // is present AND (the size is positive OR minimalFontSize is on). Otherwise no font is
            // written.
            if (styleInfo.Font.Name != null && styleInfo.Font.Size > 0f | minimalFontSize)
            {
                // The family name is taken in the current culture. The size is in points, or
                // float.Epsilon when minimalFontSize is on.
                excelXFormat.Font = new Font(styleInfo.Font.FontFamily.GetName(CultureInfo.CurrentCulture.LCID), minimalFontSize ? float.Epsilon : styleInfo.Font.SizeInPoints, fontStyle, GraphicsUnit.Point, styleInfo.Font.GdiCharSet);
            }
            else
            {
                excelXFormat.Font = null;
            }
        }
        else if (defaultStyle != null)
        {
            // The default style's font is used only when styleInfo has no font at all. Its style
            // is kept as a whole instead of being rebuilt from flags.
            if (defaultStyle.Font != null)
            {
                excelXFormat.Font = new Font(defaultStyle.Font.FontFamily.GetName(CultureInfo.CurrentCulture.LCID), minimalFontSize ? float.Epsilon : defaultStyle.Font.SizeInPoints, defaultStyle.Font.Style, GraphicsUnit.Point, defaultStyle.Font.GdiCharSet);
            }
            else
            {
                excelXFormat.Font = defaultStyle.Font;
            }
        }

        // Set alignment horizontal
        excelXFormat.AlignHorz = 0;
        // Locked is copied only when it was set explicitly; otherwise the XF keeps its own
        // default.
        if(styleInfo.IsLockedSet())
        {
            excelXFormat.Locked = styleInfo.Locked;
        }
        // Top, and any alignment not listed below, stay at 0.
        excelXFormat.AlignVert = 0;
        // This mapping is the inverse of the import switch, so General is written as 0 and Center
        // as 2.
        if (styleInfo.HorizontalAlignment == CellHorizontalAlignment.Left)
        {
            excelXFormat.AlignHorz = 1;
        }
        else if (styleInfo.HorizontalAlignment == CellHorizontalAlignment.Center)
        {
            excelXFormat.AlignHorz = 2;
        }
        else if (styleInfo.HorizontalAlignment == CellHorizontalAlignment.Right)
        {
            excelXFormat.AlignHorz = 3;
        }
        else if (styleInfo.HorizontalAlignment == CellHorizontalAlignment.General)
        {
            excelXFormat.AlignHorz = 0;
        }
        else if (styleInfo.HorizontalAlignment == CellHorizontalAlignment.Justify)
        {
            excelXFormat.AlignHorz = 5;
        }
        else if (styleInfo.HorizontalAlignment == CellHorizontalAlignment.Distributed)
        {
            excelXFormat.AlignHorz = 7;
        }

        // Set alignment vertical
        if (styleInfo.VerticalAlignment == CellVerticalAlignment.Center)
        {
            excelXFormat.AlignVert = 1;
        }
        else if (styleInfo.VerticalAlignment == CellVerticalAlignment.Bottom)
        {
            excelXFormat.AlignVert = 2;
        }
        else if (styleInfo.VerticalAlignment == CellVerticalAlignment.Justify)
        {
            excelXFormat.AlignVert = 3;
        }
        else if (styleInfo.VerticalAlignment == CellVerticalAlignment.Distributed)
        {
            excelXFormat.AlignVert = 4;
        }

        // Set format
        string formatString = string.Empty;
        // ResolveFormatString fills both the format string and the id from the formatter, the cell
        // type and keepTransparent. The string starts empty.
        IFormatter formatter = styleInfo.Formatter;
        ResolveFormatString(ref formatString, ref formatId, formatter, styleInfo.CellType, keepTransparent);
        excelXFormat.Format = formatString;


        // Everything from here on comes from the formatter. With no formatter, rotation, indent,
        // wrap and shrink keep the ExcelXFormat defaults.
        if (formatter != null)
        {

            if (formatter is FarPoint.Win.Spread.CellType.EditBaseCellType 
                || formatter is IOOXmlSupport
                || formatter is FarPoint.Win.Spread.Model.GeneralFormatter)
            {
                FarPoint.Win.TextOrientation
                textOrientation = TextOrientation.TextHorizontal;
                int rotationAngle = 0;
                // EditBaseCellType is tested first, so a formatter that also implements
                // IOOXmlSupport uses its own orientation, not the Excel-specific one.
                if (formatter is EditBaseCellType)
                {
                    textOrientation = ((EditBaseCellType)formatter).TextOrientation;
                    rotationAngle = (int)((EditBaseCellType)formatter).TextRotationAngle;

                }

                else if (formatter is FarPoint.Win.Spread.CellType.IOOXmlSupport)
                {
                    textOrientation = ((IOOXmlSupport)formatter).ExcelTextOrientation;
                    rotationAngle = (int)((IOOXmlSupport)formatter).ExcelTextRotationAngle;
                }

                // Horizontal orientations, and any value not listed, leave Rotation unset.
                switch (textOrientation)
                {
                    case TextOrientation.TextBottomUp:
                        excelXFormat.Rotation = 90;
                        break;
                    case TextOrientation.TextTopDown:
                        excelXFormat.Rotation = 180;
                        break;
                    case TextOrientation.TextVertical:
                    case TextOrientation.TextVerticalFlipped:
                        excelXFormat.Rotation = 255;
                        break;
                    case TextOrientation.TextRotateCustom:
                        // A negative angle is mapped into Excel's range above 90: -30 becomes the
                        // absolute value of -120, which is 120. Positive angles are stored
                        // directly.
                        if (rotationAngle < 0)
                        {
                            rotationAngle = Math.Abs(rotationAngle - 90);
                        }
                        excelXFormat.Rotation = (byte)rotationAngle;
                        break;
                }

                // Reverses the import indent using the same factor, with integer division. For
                // example, with a factor of 15, a TextIndent of 30 gives 2, while 20 gives 1.
                if (styleInfo.TextIndent != 0)
                {
                    int numspaces = 0;
                    Font f = new Font("Microsoft Sans Serif", 8.25f);
                    Bitmap b1 = new Bitmap(1, 1);
                    Graphics g = Graphics.FromImage(b1);
                    numspaces = (int)g.MeasureString(" ", f).Width * 3;
                    g.Dispose();
                    b1.Dispose();

                    bool check1 = textOrientation == TextOrientation.TextHorizontal
                        || textOrientation == TextOrientation.TextHorizontalFlipped;
                    // Unlike import, General is also accepted here. When it is, the alignment is
                    // then written as Left (code 1), so the indent stays attached to left-aligned
                    // text.
                    bool check2 = styleInfo.HorizontalAlignment
                        == CellHorizontalAlignment.Left
                        || styleInfo.HorizontalAlignment
                        == CellHorizontalAlignment.Right
                        || styleInfo.HorizontalAlignment
                        == CellHorizontalAlignment.Distributed
                        || styleInfo.HorizontalAlignment
                        == CellHorizontalAlignment.General;

                    if (check1 & check2)
                    {
                        excelXFormat.Indent
                            = (byte)(styleInfo.TextIndent / numspaces);

                        if (styleInfo.HorizontalAlignment == CellHorizontalAlignment.General)
                            excelXFormat.AlignHorz = 1;
                    }

                    // For vertical text, the indent is written with top, bottom, distributed or
                    // general vertical alignment, and General is written as 0.
                    bool check3 = textOrientation == TextOrientation.TextVertical
                        || textOrientation == TextOrientation.TextVerticalFlipped;
                    bool check4 = styleInfo.VerticalAlignment
                        == CellVerticalAlignment.Top
                        || styleInfo.VerticalAlignment
                        == CellVerticalAlignment.Bottom
                        || styleInfo.VerticalAlignment
                        == CellVerticalAlignment.Distributed
                        || styleInfo.VerticalAlignment
                        == CellVerticalAlignment.General;

                    if (check3 & check4)
                    {
                        excelXFormat.Indent
                            = (byte)(styleInfo.TextIndent / numspaces);

                        if (styleInfo.VerticalAlignment == CellVerticalAlignment.General)
                            excelXFormat.AlignVert = 0;
                    }

                }
            }

            // Wrap and ShrinkToFit are written as false whenever the formatter lacks support for
            // them or has them off.
            if (formatter is IWordWrapSupport
                && ((IWordWrapSupport)formatter).WordWrap)
            {
                excelXFormat.Wrap = true;
            }
            else
                excelXFormat.Wrap = false;

            if (formatter is IShrinkToFitSupport
                && ((IShrinkToFitSupport)formatter).ShrinkToFit)
            {
                excelXFormat.ShrinkToFit = true;
            }
            else
                excelXFormat.ShrinkToFit = false;

            // Multiline is a fallback for wrap when word wrap gave false; the composite's
            // multiline flag is the last fallback.
            if (excelXFormat.Wrap == false
                && formatter is IMultilineSupport)
            {
                if (((IMultilineSupport)formatter).Multiline)
                {
                    excelXFormat.Wrap = true;
                }
                else
                    excelXFormat.Wrap = false;
            }
            if (excelXFormat.Wrap == false && isComposite == true)
            {
                excelXFormat.Wrap = multiline;
            }

        }

        // FormatID becomes 0 only when there is no format string and no id was chosen. Otherwise
        // the resolved id is kept, and it can remain -1 when a format string exists.
        if (excelXFormat.Format == null && formatId == -1)
            excelXFormat.FormatID = 0;
        else
            excelXFormat.FormatID = formatId;
        return excelXFormat;
    }
    /// <summary>
    /// Delegates to a new ExcelNumberFormatter, always passing true as its final argument. formatId
    /// is passed by reference, so ToExcelFormat can change the caller's id along with returning the
    /// Excel format string.
    /// </summary>
    internal static void FormatNumberText(string format, bool dateFlag, DateTimeFormatInfo dateTimeFormat, NumberFormatInfo numberFormat, bool localeFlag, ref string excelFormat, ref short formatId)
    {
        ExcelNumberFormatter working_to_excel_FormatVarrierFs = new ExcelNumberFormatter();
        excelFormat = working_to_excel_FormatVarrierFs.ToExcelFormat(format, dateFlag, dateTimeFormat, numberFormat, localeFlag, ref formatId, true);
    }
}
