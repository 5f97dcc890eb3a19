/*
 * Converts fills and lines between DrawingML XML types and the spreadsheet's drawing objects, in
 * both directions. Reading a gradient classifies its linear angle with IsAngleWithin and turns its
 * stops into colors with ConvertGradientStopsToSections. Writing one goes through
 * ConvertSectionsToGradientStops, and in both directions a reversed color order stands in for
 * directions that have no style of their own. Line ends and dash styles are enum mappings that
 * fold several presets together, so a round trip can change the preset. Images are read by
 * CreatePicture through LoadBlipImage and FindBlip, and written by CreateBlipFillFromImage into
 * the caller's blips list; that list and refMap are the only state these static methods share.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Collections;
using System.IO;
using System;
using System.Collections.Generic;
using System.Linq;
using FarPoint.Excel;
using FarPoint.Excel.EntityClassLibrary.DrawingML;
using FarPoint.Win.Spread.DrawingSpace;

#nullable disable

internal partial class SpreadExcelExporter : JalneFenRead, JalneFenXml, JalneFenBiffRead, JalneFenWrite, JalneFenBiffWrite, IFormatApplier, JalneFenBiffRead3, JalneFenBiffRead2, JalneFenXml2, JalneFenWrite2, JalneFenRead3, JalneFenReadOptimized, JalneFenXMlOptimized, JalneFenLossless2, JalneFenLossless, JalneFenXml3, ISupportedProduct, IProtectionSupport2, IProtectionSupport, JalneFenBiffWrite3, JalneFenBiffWrite2, JalneFenBiffWrite4, JalneFenBiffWrite5, JalneFenBiffWrite6, JalneFenXml7, JalneFenXml6, JalneFenBiffRead4, JalneFenSheetBackgroundSupport, IOptimizedExcel, ISupportMultiThreading, JalneFenXml5, IOptimizedExcel3, IOptimizedExcel2, IOptimizedMemoryExcelExport, JalneFenRangeGroupSupport, JalneFenBiffRead8, IUnsupportedData, IBackwardCompatibility, IOptimizedExcel4
{
    /// <summary>
    /// Reads either the linear angle or the path rectangle, then converts the stops into sections.
    /// Returns null only when gradFill is null; otherwise it returns a gradient whose Style stays
    /// None if neither form is recognized.
    /// </summary>
    private static PSGradient ConvertGradientFromXml(CT_GradientFillProperties gradFill, CT_OfficeStyleSheet renderTheme)
    {
        if (gradFill == null)
        {
            return null;
        }

        PSGradient pSGradient = new PSGradient();
        // flag marks directions that have no GradientStyle of their own; they reuse the opposite
        // diagonal, and the sections are reversed at the end so the colors still run the right
        // way.
        bool flag = false;
        GradientStyle gradientStyle = GradientStyle.None;
        if (gradFill.lin != null && gradFill.lin.angSpecified)
        {
            // DrawingML angles are in 60000ths of a degree, and integer division truncates: ang
            // 5400000 gives 90, which selects LinearTopDown.
            int num = gradFill.lin.ang / 60000;
            // Each test accepts angles less than 23 degrees from a multiple of 45, so the bands
            // meet with no gap: 22 matches 0, 23 matches 45, 67 matches 45 and 68 matches 90. The
            // first match wins, so every whole angle gets a style.
            if (IsAngleWithin(num, 0, 23))
            {
                gradientStyle = GradientStyle.LinearLeftRight;
            }
            else if (IsAngleWithin(num, 45, 23))
            {
                gradientStyle = GradientStyle.LinearTopLeftBottomRight;
            }
            else if (IsAngleWithin(num, 90, 23))
            {
                gradientStyle = GradientStyle.LinearTopDown;
            }
            else if (IsAngleWithin(num, 135, 23))
            {
                gradientStyle = GradientStyle.LinearTopRightBottomLeft;
            }
            else if (IsAngleWithin(num, 180, 23))
            {
                gradientStyle = GradientStyle.LinearRightLeft;
            }
            else if (IsAngleWithin(num, 225, 23))
            {
                // 225 degrees runs opposite to 45, so it is written as the 45-degree style with
                // reversed sections; 315 below does the same with the 135-degree style.
                gradientStyle = GradientStyle.LinearTopLeftBottomRight;
                flag = true;
            }
            else if (IsAngleWithin(num, 270, 23))
            {
                gradientStyle = GradientStyle.LinearBottomUp;
            }
            else if (IsAngleWithin(num, 315, 23))
            {
                gradientStyle = GradientStyle.LinearTopRightBottomLeft;
                flag = true;
            }
        }
        else if (gradFill.path != null && gradFill.path.pathSpecified && gradFill.path.fillToRect != null)
        {
            // fillToRect values are thousandths of a percent, so 50000 on all four sides is a
            // focus at the center. Only these exact center and corner patterns are recognized; any
            // other rectangle leaves the style None.
            if (gradFill.path.fillToRect.l == 50000 && gradFill.path.fillToRect.r == 50000 && gradFill.path.fillToRect.t == 50000 && gradFill.path.fillToRect.b == 50000)
            {
                gradientStyle = GradientStyle.RadialFromCenter;
            }
            else if (gradFill.path.fillToRect.l == 100000 && gradFill.path.fillToRect.r == 0 && gradFill.path.fillToRect.t == 100000 && gradFill.path.fillToRect.b == 0)
            {
                gradientStyle = GradientStyle.LinearTopLeftBottomRight;
                flag = true;
            }
            else if (gradFill.path.fillToRect.l == 0 && gradFill.path.fillToRect.r == 100000 && gradFill.path.fillToRect.t == 0 && gradFill.path.fillToRect.b == 100000)
            {
                gradientStyle = GradientStyle.LinearTopLeftBottomRight;
            }
            else if (gradFill.path.fillToRect.l == 0 && gradFill.path.fillToRect.r == 100000 && gradFill.path.fillToRect.t == 100000 && gradFill.path.fillToRect.b == 0)
            {
                gradientStyle = GradientStyle.LinearTopRightBottomLeft;
                flag = true;
            }
            else if (gradFill.path.fillToRect.l == 100000 && gradFill.path.fillToRect.r == 0 && gradFill.path.fillToRect.t == 0 && gradFill.path.fillToRect.b == 100000)
            {
                gradientStyle = GradientStyle.LinearTopRightBottomLeft;
            }
        }

        pSGradient.Style = gradientStyle;
        // Stop positions are not carried over: sections come out in stop order, and stops whose
        // color cannot be resolved are dropped.
        GradientSection[] array = ConvertGradientStopsToSections(gradFill.gsLst, renderTheme);
        // array is null only when gsLst is null, and in that case Sections ends up null on either
        // branch.
        if (flag && array != null)
        {
            List<GradientSection> list = new List<GradientSection>();
            list.AddRange(array);
            list.Reverse();
            pSGradient.Sections = list.ToArray();
        }
        else
        {
            pSGradient.Sections = array;
        }

        return pSGradient;
    }

    /// <summary>
    /// Writes each linear style as a fixed angle and each radial style as a circle path. None and
    /// any style not listed give null rather than an empty fill.
    /// </summary>
    private static CT_GradientFillProperties ConvertGradientToXml(PSGradient gradient)
    {
        if (gradient == null)
        {
            return null;
        }

        CT_GradientFillProperties cT_GradientFillProperties = new CT_GradientFillProperties();
        bool flag = false;
        switch (gradient.Style)
        {
            case GradientStyle.None:
                return null;
            case GradientStyle.LinearTopDown:
                cT_GradientFillProperties.lin = new CT_LinearShadeProperties();
                // 5400000 is 90 degrees in 60000ths. The angles written here are 0, 45, 90, 135,
                // 180 and 270, so each falls back into its own band when ConvertGradientFromXml
                // reads it.
                cT_GradientFillProperties.lin.ang = 5400000;
                cT_GradientFillProperties.lin.angSpecified = true;
                break;
            case GradientStyle.LinearBottomUp:
                cT_GradientFillProperties.lin = new CT_LinearShadeProperties();
                cT_GradientFillProperties.lin.ang = 16200000;
                cT_GradientFillProperties.lin.angSpecified = true;
                break;
            case GradientStyle.LinearLeftRight:
                cT_GradientFillProperties.lin = new CT_LinearShadeProperties();
                cT_GradientFillProperties.lin.ang = 0;
                cT_GradientFillProperties.lin.angSpecified = true;
                break;
            case GradientStyle.LinearRightLeft:
                cT_GradientFillProperties.lin = new CT_LinearShadeProperties();
                cT_GradientFillProperties.lin.ang = 10800000;
                cT_GradientFillProperties.lin.angSpecified = true;
                break;
            case GradientStyle.LinearTopRightBottomLeft:
                cT_GradientFillProperties.lin = new CT_LinearShadeProperties();
                cT_GradientFillProperties.lin.ang = 8100000;
                cT_GradientFillProperties.lin.angSpecified = true;
                break;
            case GradientStyle.LinearTopLeftBottomRight:
                cT_GradientFillProperties.lin = new CT_LinearShadeProperties();
                cT_GradientFillProperties.lin.ang = 2700000;
                cT_GradientFillProperties.lin.angSpecified = true;
                break;
            case GradientStyle.RadialFromCenter:
                cT_GradientFillProperties.path = new CT_PathShadeProperties();
                cT_GradientFillProperties.path.path = ST_PathShadeType.circle;
                cT_GradientFillProperties.path.pathSpecified = true;
                cT_GradientFillProperties.path.fillToRect = new CT_RelativeRect();
                cT_GradientFillProperties.path.fillToRect.l = 50000;
                cT_GradientFillProperties.path.fillToRect.r = 50000;
                cT_GradientFillProperties.path.fillToRect.t = 50000;
                cT_GradientFillProperties.path.fillToRect.b = 50000;
                break;
            // No fillToRect is written for this style, and flag makes the stops below be written
            // in reverse order.
            case GradientStyle.RadialIntoCenter:
                cT_GradientFillProperties.path = new CT_PathShadeProperties();
                cT_GradientFillProperties.path.path = ST_PathShadeType.circle;
                cT_GradientFillProperties.path.pathSpecified = true;
                flag = true;
                break;
            default:
                return null;
        }

        CT_GradientStop[] array = ConvertSectionsToGradientStops(gradient.Sections);
        // Reversing only the order would leave the positions descending, so they are recomputed
        // evenly. Three stops still get 0, 50000 and 100000, now on the reversed colors; the stop
        // objects themselves are changed.
        if (flag)
        {
            List<CT_GradientStop> list = new List<CT_GradientStop>();
            list.AddRange(array);
            list.Reverse();
            for (int i = 0; i < list.Count; i++)
            {
                // With a single stop, Count - 1 would be zero, so that stop is placed at position
                // 0.
                list[i].pos = list.Count > 1 ? Convert.ToInt32((double)i / (double)(list.Count - 1) * 100000.0) : 0;
            }

            cT_GradientFillProperties.gsLst = list.ToArray();
        }
        else
        {
            cT_GradientFillProperties.gsLst = array;
        }

        // Every non-null result carries an empty tileRect.
        cT_GradientFillProperties.tileRect = new CT_RelativeRect();
        return cT_GradientFillProperties;
    }

    /// <summary>
    /// Tells whether angle lies less than protection degrees from cmpAngle on the circle. Both
    /// angles are first folded into 0..359 because C# % keeps the sign: -10 % 360 is -10, which
    /// then becomes 350.
    /// </summary>
    private static bool IsAngleWithin(int angle, int cmpAngle, int protection)
    {
        angle %= 360;
        if (angle < 0)
        {
            angle += 360;
        }

        cmpAngle %= 360;
        if (cmpAngle < 0)
        {
            cmpAngle += 360;
        }

        protection = Math.Abs(protection);
        // The direct difference is tried first, then the two wrap-around differences. For angle
        // 350 against 0 the difference here is 350, but |350 - 0 - 360| = 10 below, so it matches
        // with protection 23.
        if (Math.Abs(angle - cmpAngle) < protection)
        {
            return true;
        }

        if (Math.Abs(angle - cmpAngle - 360) < protection)
        {
            return true;
        }

        if (Math.Abs(angle - cmpAngle + 360) < protection)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Builds one section per stop whose color resolves through GetColorFromColorChoice with the
    /// theme. Each section gets 0 as its second argument and the color's own alpha as its third, so
    /// the stop positions are lost.
    /// </summary>
    private static GradientSection[] ConvertGradientStopsToSections(CT_GradientStop[] gradients, CT_OfficeStyleSheet renderTheme)
    {
        if (gradients == null)
        {
            return null;
        }

        List<GradientSection> list = new List<GradientSection>();
        for (int i = 0; gradients != null && i < gradients.Length; i++)
        {
            Color? colorFromColor = GetColorFromColorChoice(gradients[i].hslClr, gradients[i].prstClr, gradients[i].schemeClr, gradients[i].scrgbClr, gradients[i].srgbClr, gradients[i].sysClr, renderTheme);
            if (colorFromColor.HasValue)
            {
                list.Add(new GradientSection(colorFromColor.Value, 0, colorFromColor.Value.A));
            }
        }

        return list.ToArray();
    }

    /// <summary>
    /// Every section becomes an sRGB stop, and positions are spread evenly over 0..100000 with
    /// Convert.ToInt32 rounding. For example, four sections give 0, 33333, 66667 and 100000,
    /// whatever positions the sections held.
    /// </summary>
    private static CT_GradientStop[] ConvertSectionsToGradientStops(GradientSection[] sections)
    {
        if (sections == null)
        {
            return null;
        }

        List<CT_GradientStop> list = new List<CT_GradientStop>();
        for (int i = 0; i < sections.Length; i++)
        {
            CT_GradientStop cT_GradientStop = new CT_GradientStop();
            cT_GradientStop.srgbClr = ExcelXMLHelpers.GetDrawingColorByColor(sections[i].Color);
            cT_GradientStop.pos = sections.Length > 1 ? Convert.ToInt32((double)i / (double)(sections.Length - 1) * 100000.0) : 0;
            list.Add(cT_GradientStop);
        }

        return list.ToArray();
    }

    /// <summary>
    /// Returns null when the end has no type set, so callers can tell an absent end from an
    /// explicit none. Triangle, stealth and arrow all collapse to ArrowLineCap, and FromLineCap
    /// writes that back as triangle.
    /// </summary>
    private static System.Drawing.Drawing2D.LineCap? ToLineCap(CT_LineEndProperties end)
    {
        if (end == null || !end.typeSpecified)
        {
            return null;
        }

        switch (end.type)
        {
            case ST_LineEndType.none:
                return System.Drawing.Drawing2D.LineCap.NoAnchor;
            case ST_LineEndType.triangle:
                return (System.Drawing.Drawing2D.LineCap)ArrowLineCap;
            case ST_LineEndType.stealth:
                return (System.Drawing.Drawing2D.LineCap)ArrowLineCap;
            case ST_LineEndType.diamond:
                return System.Drawing.Drawing2D.LineCap.DiamondAnchor;
            case ST_LineEndType.oval:
                return System.Drawing.Drawing2D.LineCap.RoundAnchor;
            case ST_LineEndType.arrow:
                return (System.Drawing.Drawing2D.LineCap)ArrowLineCap;
            default:
                return null;
        }
    }

    /// <summary>
    /// Always returns an object, and any style not listed leaves typeSpecified false, so the type
    /// counts as unset. Flat, Square, SquareAnchor, Custom, NoAnchor and AnchorMask all become
    /// none, while Round and RoundAnchor both become oval.
    /// </summary>
    private static CT_LineEndProperties FromLineCap(System.Drawing.Drawing2D.LineCap style)
    {
        CT_LineEndProperties cT_LineEndProperties = new CT_LineEndProperties();
        switch (style)
        {
            case System.Drawing.Drawing2D.LineCap.AnchorMask:
                cT_LineEndProperties.type = ST_LineEndType.none;
                cT_LineEndProperties.typeSpecified = true;
                break;
            // ArrowLineCap is matched as a LineCap value here, and C# requires it to differ from
            // every other case label in this switch.
            case (System.Drawing.Drawing2D.LineCap)ArrowLineCap:
                cT_LineEndProperties.type = ST_LineEndType.triangle;
                cT_LineEndProperties.typeSpecified = true;
                break;
            case System.Drawing.Drawing2D.LineCap.Custom:
                cT_LineEndProperties.type = ST_LineEndType.none;
                cT_LineEndProperties.typeSpecified = true;
                break;
            case System.Drawing.Drawing2D.LineCap.DiamondAnchor:
                cT_LineEndProperties.type = ST_LineEndType.diamond;
                cT_LineEndProperties.typeSpecified = true;
                break;
            case System.Drawing.Drawing2D.LineCap.Flat:
                cT_LineEndProperties.type = ST_LineEndType.none;
                cT_LineEndProperties.typeSpecified = true;
                break;
            case System.Drawing.Drawing2D.LineCap.NoAnchor:
                cT_LineEndProperties.type = ST_LineEndType.none;
                cT_LineEndProperties.typeSpecified = true;
                break;
            case System.Drawing.Drawing2D.LineCap.Round:
                cT_LineEndProperties.type = ST_LineEndType.oval;
                cT_LineEndProperties.typeSpecified = true;
                break;
            case System.Drawing.Drawing2D.LineCap.RoundAnchor:
                cT_LineEndProperties.type = ST_LineEndType.oval;
                cT_LineEndProperties.typeSpecified = true;
                break;
            case System.Drawing.Drawing2D.LineCap.Square:
                cT_LineEndProperties.type = ST_LineEndType.none;
                cT_LineEndProperties.typeSpecified = true;
                break;
            case System.Drawing.Drawing2D.LineCap.SquareAnchor:
                cT_LineEndProperties.type = ST_LineEndType.none;
                cT_LineEndProperties.typeSpecified = true;
                break;
            case System.Drawing.Drawing2D.LineCap.Triangle:
                cT_LineEndProperties.type = ST_LineEndType.triangle;
                cT_LineEndProperties.typeSpecified = true;
                break;
        }

        return cT_LineEndProperties;
    }

    /// <summary>
    /// Returns null when no preset is set or the preset is not listed. Long and system variants
    /// fold into the nearest DashStyle, so dash, lgDash and sysDash all read as Dash.
    /// </summary>
    private static System.Drawing.Drawing2D.DashStyle? ToDashStyle(CT_PresetLineDashProperties prstDash)
    {
        if (prstDash == null || !prstDash.valSpecified)
        {
            return null;
        }

        switch (prstDash.val)
        {
            case ST_PresetLineDashVal.solid:
                return System.Drawing.Drawing2D.DashStyle.Solid;
            case ST_PresetLineDashVal.dot:
                return System.Drawing.Drawing2D.DashStyle.Dot;
            case ST_PresetLineDashVal.dash:
                return System.Drawing.Drawing2D.DashStyle.Dash;
            case ST_PresetLineDashVal.lgDash:
                return System.Drawing.Drawing2D.DashStyle.Dash;
            case ST_PresetLineDashVal.dashDot:
                return System.Drawing.Drawing2D.DashStyle.DashDot;
            case ST_PresetLineDashVal.lgDashDot:
                return System.Drawing.Drawing2D.DashStyle.DashDot;
            case ST_PresetLineDashVal.lgDashDotDot:
                return System.Drawing.Drawing2D.DashStyle.DashDotDot;
            case ST_PresetLineDashVal.sysDash:
                return System.Drawing.Drawing2D.DashStyle.Dash;
            case ST_PresetLineDashVal.sysDot:
                return System.Drawing.Drawing2D.DashStyle.Dot;
            case ST_PresetLineDashVal.sysDashDot:
                return System.Drawing.Drawing2D.DashStyle.DashDot;
            case ST_PresetLineDashVal.sysDashDotDot:
                return System.Drawing.Drawing2D.DashStyle.DashDotDot;
            default:
                return null;
        }
    }

    /// <summary>
    /// Each DashStyle is written as one chosen preset, for example Dot as sysDot and DashDotDot as
    /// lgDashDotDot, so a read-then-write can change the preset. Custom and any unlisted style
    /// return an object with valSpecified false.
    /// </summary>
    private static CT_PresetLineDashProperties FromDashStyle(System.Drawing.Drawing2D.DashStyle style)
    {
        CT_PresetLineDashProperties cT_PresetLineDashProperties = new CT_PresetLineDashProperties();
        switch (style)
        {
            case System.Drawing.Drawing2D.DashStyle.Dash:
                cT_PresetLineDashProperties.val = ST_PresetLineDashVal.dash;
                cT_PresetLineDashProperties.valSpecified = true;
                break;
            case System.Drawing.Drawing2D.DashStyle.DashDot:
                cT_PresetLineDashProperties.val = ST_PresetLineDashVal.dashDot;
                cT_PresetLineDashProperties.valSpecified = true;
                break;
            case System.Drawing.Drawing2D.DashStyle.DashDotDot:
                cT_PresetLineDashProperties.val = ST_PresetLineDashVal.lgDashDotDot;
                cT_PresetLineDashProperties.valSpecified = true;
                break;
            case System.Drawing.Drawing2D.DashStyle.Dot:
                cT_PresetLineDashProperties.val = ST_PresetLineDashVal.sysDot;
                cT_PresetLineDashProperties.valSpecified = true;
                break;
            case System.Drawing.Drawing2D.DashStyle.Solid:
                cT_PresetLineDashProperties.val = ST_PresetLineDashVal.solid;
                cT_PresetLineDashProperties.valSpecified = true;
                break;
            case System.Drawing.Drawing2D.DashStyle.Custom:
                break;
        }

        return cT_PresetLineDashProperties;
    }

    /// <summary>
    /// Takes the color from the line's own noFill, solidFill, pattFill and gradFill and passes null
    /// for every other argument. lnPr must not be null, since its members are read directly.
    /// </summary>
    private static Color? GetLineColor(CT_LineProperties lnPr, CT_OfficeStyleSheet renderTheme)
    {
        return GetColorFromFill(lnPr.noFill, lnPr.solidFill, lnPr.pattFill, lnPr.gradFill, null, renderTheme, null, null);
    }

    /// <summary>
    /// Decodes the referenced image and reports its alpha through pa, which is 255 unless an alpha
    /// effect is found. blipFill.blip must not be null, because its embed and Items are read
    /// directly.
    /// </summary>
    private static Image LoadBlipImage(CT_BlipFillProperties blipFill, CT_OfficeStyleSheet renderTheme, List<Blip> blips, out int pa, Hashtable refMap)
    {
        Image result = null;
        pa = 255;
        Blip blip = FindBlip(blips, blipFill.blip.embed, refMap);
        if (blip != null)
        {
            try
            {
                // The blip stream may already have been read, so it is rewound before decoding.
                // Any decoding error is swallowed, and the result then stays null.
                if (blip.Stream.Position != 0L)
                {
                    blip.Stream.Position = 0L;
                }

                result = Image.FromStream(blip.Stream);
            }
            catch
            {
            }
        }

        // The alpha scan runs even when no image was found, and the last alpha-modulate effect
        // wins: amt 50000 (50%) gives 255 * 0.5 = 127.5, which truncates to 127.
        for (int i = 0; blipFill.blip.Items != null && i < blipFill.blip.Items.Length; i++)
        {
            if (blipFill.blip.Items[i] is CT_AlphaModulateFixedEffect)
            {
                pa = (int)(255.0 * ((double)((CT_AlphaModulateFixedEffect)blipFill.blip.Items[i]).amt / 100000.0));
            }
        }

        return result;
    }

    /// <summary>
    /// Returns null when no image could be loaded. stretch takes precedence over tile; when neither
    /// is set, the Picture keeps the style its constructor gave it.
    /// </summary>
    private static FarPoint.Win.Picture CreatePicture(CT_BlipFillProperties blipFill, CT_OfficeStyleSheet renderTheme, List<Blip> blips, Hashtable refMap)
    {
        int newAlpha = 255;
        Image image = LoadBlipImage(blipFill, renderTheme, blips, out newAlpha, refMap);
        if (image == null)
        {
            return null;
        }

        FarPoint.Win.Picture picture = new FarPoint.Win.Picture(image);
        if (blipFill.stretch != null)
        {
            picture.Style = FarPoint.Win.RenderStyle.Stretch;
        }
        else if (blipFill.tile != null)
        {
            picture.Style = FarPoint.Win.RenderStyle.Tile;
            // Only the nine listed alignments are mapped; without algn, or with any other value,
            // the alignment stays as constructed.
            if (blipFill.tile.algnSpecified)
            {
                switch (blipFill.tile.algn)
                {
                    case ST_RectAlignment.tl:
                        picture.AlignVert = FarPoint.Win.VerticalAlignment.Top;
                        picture.AlignHorz = FarPoint.Win.HorizontalAlignment.Left;
                        break;
                    case ST_RectAlignment.t:
                        picture.AlignVert = FarPoint.Win.VerticalAlignment.Top;
                        picture.AlignHorz = FarPoint.Win.HorizontalAlignment.Center;
                        break;
                    case ST_RectAlignment.tr:
                        picture.AlignVert = FarPoint.Win.VerticalAlignment.Top;
                        picture.AlignHorz = FarPoint.Win.HorizontalAlignment.Right;
                        break;
                    case ST_RectAlignment.l:
                        picture.AlignVert = FarPoint.Win.VerticalAlignment.Center;
                        picture.AlignHorz = FarPoint.Win.HorizontalAlignment.Left;
                        break;
                    case ST_RectAlignment.ctr:
                        picture.AlignVert = FarPoint.Win.VerticalAlignment.Center;
                        picture.AlignHorz = FarPoint.Win.HorizontalAlignment.Center;
                        break;
                    case ST_RectAlignment.r:
                        picture.AlignVert = FarPoint.Win.VerticalAlignment.Center;
                        picture.AlignHorz = FarPoint.Win.HorizontalAlignment.Right;
                        break;
                    case ST_RectAlignment.bl:
                        picture.AlignVert = FarPoint.Win.VerticalAlignment.Bottom;
                        picture.AlignHorz = FarPoint.Win.HorizontalAlignment.Left;
                        break;
                    case ST_RectAlignment.b:
                        picture.AlignVert = FarPoint.Win.VerticalAlignment.Bottom;
                        picture.AlignHorz = FarPoint.Win.HorizontalAlignment.Center;
                        break;
                    case ST_RectAlignment.br:
                        picture.AlignVert = FarPoint.Win.VerticalAlignment.Bottom;
                        picture.AlignHorz = FarPoint.Win.HorizontalAlignment.Right;
                        break;
                }
            }
        }

        return picture;
    }

    /// <summary>
    /// When refMap is given, only it is consulted, so a missing id yields null without the list
    /// being searched. Otherwise the first blip whose Id equals id is returned.
    /// </summary>
    private static Blip FindBlip(List<Blip> blips, string id, Hashtable refMap)
    {
        if (refMap != null)
        {
            return (Blip)refMap[id];
        }

        for (int i = 0; blips != null && i < blips.Count; i++)
        {
            if (blips[i].Id == id)
            {
                return blips[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Only Metafile images are turned into bytes; any other image, and null, give null. The
    /// resulting fill is stretched to an empty fillRect and registered with a blip in the shared
    /// list.
    /// </summary>
    private static CT_BlipFillProperties CreateBlipFillFromImage(Image image, List<Blip> blips, bool packed)
    {
        if (image == null)
        {
            return null;
        }

        MemoryStream memoryStream = null;
        if (image is Metafile)
        {
            IntPtr henhmetafile = ((Metafile)image.Clone()).GetHenhmetafile();
            // The first call, with a null buffer, returns the size needed; the second copies the
            // bytes, and a result of zero or less raises an exception.
            uint num = GetEnhMetaFileBits(henhmetafile, 0u, null);
            byte[] array = new byte[num];
            if (GetEnhMetaFileBits(henhmetafile, num, array) <= 0)
            {
                throw new SystemException("ChartEffects.GetEnhMetaFileBits");
            }

            memoryStream = new MemoryStream(array);
            // GetHenhmetafile hands the handle to this code, so it is released here once the bytes
            // are copied; it is called on a copy, so the caller's Metafile can still be drawn.
            DeleteEnhMetaFile(henhmetafile);
        }

        if (memoryStream == null)
        {
            return null;
        }

        CT_BlipFillProperties cT_BlipFillProperties = new CT_BlipFillProperties();
        cT_BlipFillProperties.blip = new CT_Blip();
        cT_BlipFillProperties.stretch = new CT_StretchInfoProperties();
        cT_BlipFillProperties.stretch.fillRect = new CT_RelativeRect();
        Blip blip = null;
        // Existing blips are matched by comparing the full byte contents of each MemoryStream
        // blip, so identical images share one Blip. Each comparison copies both buffers, and blips
        // backed by other stream types never match.
        for (int i = 0; blip == null && i < blips.Count; i++)
        {
            if (blips[i].Stream is MemoryStream)
            {
                MemoryStream memoryStream2 = blips[i].Stream as MemoryStream;
                byte[] buffer = memoryStream2.ToArray();
                byte[] buffer2 = memoryStream.ToArray();
                if (buffer.SequenceEqual(buffer2))
                {
                    blip = blips[i];
                }
            }
        }

        // With no match, a new blip is appended to the caller's list, which therefore must not be
        // null.
        if (blip == null)
        {
            blip = new Blip();
            blip.Stream = memoryStream;
            blips.Add(blip);
        }

        // RefProperties collects every fill that points at this blip, whether the blip was shared
        // or new.
        blip.RefProperties.Add(cT_BlipFillProperties);
        return cT_BlipFillProperties;
    }

    /// <summary>
    /// Checks RawFormat against Bmp, Gif, Jpeg and Tiff. Every other format, including Png itself,
    /// falls through to Png, while a null image or RawFormat gives null.
    /// </summary>
    private static System.Drawing.Imaging.ImageFormat GetBlipImageFormat(Image image)
    {
        if (image == null)
        {
            return null;
        }

        if (image.RawFormat == null)
        {
            return null;
        }

        if (image.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.Bmp))
        {
            return System.Drawing.Imaging.ImageFormat.Bmp;
        }

        if (image.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.Gif))
        {
            return System.Drawing.Imaging.ImageFormat.Gif;
        }

        if (image.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.Jpeg))
        {
            return System.Drawing.Imaging.ImageFormat.Jpeg;
        }

        if (image.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.Tiff))
        {
            return System.Drawing.Imaging.ImageFormat.Tiff;
        }

        return System.Drawing.Imaging.ImageFormat.Png;
    }
}
