/*
 * Turns chart formatting read from a chart writer into DrawingML chart objects: legend fill,
 * border, font and placement, single-run text bodies, manual layout positions, and gradient, solid
 * or empty fills. ApplyChartLegend asks the writer for one chart, addressed by sheet and chart
 * index, and passes each result to the fill, border and text helpers below. The fill code exists
 * twice, once for the standard shape-property types and once for the DrawingEx types, and both
 * pick the same fill kind. A product check on supportedProduct decides how the legend position is
 * found and whether SetLayoutPosition writes anything.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml.Serialization;
using System.Configuration.Assemblies;
using FarPoint.Excel.EntityClassLibrary;
using FarPoint.Excel.EntityClassLibrary.DrawingML;
using DrawingEx = FarPoint.Excel.EntityClassLibrary.DrawingEx;

using FarPoint.Excel;
    partial class ChartAxisBuilder
    {

        /// <summary>
        /// Does nothing when the writer is null, and queries nothing when the legend is null. Fill,
        /// border, font and position are read one after another. Each part is written only when the
        /// writer returns a value for it, so any part left unset keeps its earlier value on the
        /// legend.
        /// </summary>
        private static void ApplyChartLegend(JalneFenChartWriter writer, DrawingEx.CT_Legend legend, short sheetIndex, int chartIndex)
        {
            if (writer == null)
            {
                return;
            }
            // Chooses between two placement sources: on SpreadWin the writer's overlay query gives
            // a position code, otherwise the code is inferred from the legend's relative location.
            bool isSpreadWin = supportedProduct != null && supportedProduct.Product == SupportedProduct.SpreadWin;

            bool overlay = false;
            bool excludeFromCleanLayout = false;
            int leg_pos = 0;

            if (legend != null)
            {

                FillInfo fi;
                writer.ExcelGetLegendArea(sheetIndex, chartIndex, out fi);
                if (fi != null)
                {
                    // This assigns a new spPr and replaces any spPr already on the legend, so the
                    // fill must come before the border step, which reuses this object.
                    legend.spPr = new CT_ShapeProperties();
                    ApplyFillToShape(legend.spPr, fi);
                }

                BorderLine bl;
                bool bAutomatic;
                writer.ExcelGetLegendBorder(sheetIndex, chartIndex, out bl, out bAutomatic);
                if (bl != null)
                {
                    // Without a fill, spPr is still null here and the border needs its own
                    // container.
                    if (legend.spPr == null)
                    {
                        legend.spPr = new CT_ShapeProperties();
                    }
                    ApplyBorderLine(legend.spPr, bl);
                }

                Font font;
                Color color;
                writer.ExcelGetLegendFont(sheetIndex, chartIndex, out font, out color);
                if (font != null)
                {
                    // txPr is built only when a font is returned; with empty text, SetTextBody
                    // writes a paragraph that holds only the default run properties.
                    legend.txPr = CreateEmptyTextBody(true);
                    SetTextBody(legend.txPr, string.Empty, font, color);
                }

                if (isSpreadWin)
                {
                    // If the writer does not implement JalneFenChartWriter4, leg_pos stays 0 and the
                    // legend is placed at the top.
                    if (writer is JalneFenChartWriter4)
                    {
                        ((JalneFenChartWriter4)writer).ExcelGetLegendOverlay(sheetIndex, chartIndex, out overlay, out excludeFromCleanLayout, out leg_pos);
                        // overlay is written only on this path; on other products the legend's
                        // overlay value is left as it was.
                        legend.overlay = overlay;
                    }
                }
                else
                {
                    PointF location;
                    SizeF size;
                    // Only location is used below, and it is matched exactly against fractions, so
                    // a value such as 0.4999 counts as neither centered case. For example, (0.5,
                    // 0.9) gives bottom (3), (0.1, 0.5) gives left (1), and (0.3, 0.3) falls
                    // through to right (2).
                    writer.ExcelGetLegendPosition(sheetIndex, chartIndex, out location, out size);

                    if (location.X == 0.5f)
                    {
                        if (location.Y < 0.5f)
                        {
                            leg_pos = 0;
                        }
                        else
                        {
                            leg_pos = 3;
                        }

                    }
                    else if (location.Y == 0.5f)
                    {
                        if (location.X < 0.5f)
                        {
                            leg_pos = 1;
                        }
                        else
                        {
                            leg_pos = 2;
                        }
                    }
                    else if (location.X == 1.0f && location.Y == 0.02f)
                    {
                        leg_pos = 4;
                    }
                    else
                    {
                        leg_pos = 2;
                    }
                }

                legend.pos = DrawingEx.ST_SidePos.l;
                legend.align = DrawingEx.ST_PosAlign.min;

                switch (leg_pos)
                {
                    case 0: //top
                        {
                            legend.pos = DrawingEx.ST_SidePos.t;
                            legend.align = DrawingEx.ST_PosAlign.ctr;
                            break;
                        }
                    case 1://left
                        {
                            legend.pos = DrawingEx.ST_SidePos.l;
                            legend.align = DrawingEx.ST_PosAlign.ctr;
                            break;
                        }
                    case 2://right
                        {
                            legend.pos = DrawingEx.ST_SidePos.r;
                            legend.align = DrawingEx.ST_PosAlign.ctr;
                            break;
                        }
                    case 3://bottom
                        {
                            legend.pos = DrawingEx.ST_SidePos.b;
                            legend.align = DrawingEx.ST_PosAlign.ctr;
                            break;
                        }
                    // Code 4 puts the legend on the right side with min alignment, i.e. at the top
                    // of the right edge rather than centered.
                    case 4:
                        {
                            legend.pos = DrawingEx.ST_SidePos.r;
                            legend.align = DrawingEx.ST_PosAlign.min;
                            break;
                        }
                    // Any code outside 0–4 from the overlay query gets the same top-centered
                    // result as code 0.
                    default:
                        {
                            legend.pos = DrawingEx.ST_SidePos.t;
                            legend.align = DrawingEx.ST_PosAlign.ctr;
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// A null strRef is ignored. The formula is always assigned. The cache is written only for
        /// a non-empty cachedValue, as a one-entry string list, and an empty value leaves any
        /// existing strCache as it was.
        /// </summary>
        private static void SetStringReference(CT_StrRef strRef, string formula, string cachedValue)
        {
            if (strRef != null)
            {
                strRef.f = formula;
                if (!string.IsNullOrEmpty(cachedValue))
                {
                    List<string> values = new List<string>();
                    values.Add(cachedValue);
                    strRef.strCache = CreateStringData(values);
                }
            }
        }
        
        /// <summary>
        /// Returns with nothing changed only when there is neither text nor a font. Past that point
        /// pPr has just been assigned, so one paragraph is always added and textBody.p is replaced
        /// by a one-element array. With text but no font, the paragraph has an empty pPr and no
        /// defRPr.
        /// </summary>
        private static void SetTextBody(CT_TextBody textBody, string text, Font font, Color color)
        {
            if (string.IsNullOrEmpty(text) && (font == null))
            {
                return;
            }
            

            List<CT_TextParagraph> paragraphs = new List<CT_TextParagraph>();
            CT_TextParagraph paragraph = new CT_TextParagraph();
            paragraph.pPr = new CT_TextParagraphProperties();
            SetParagraphFont(paragraph.pPr, font, color);
            paragraph.r = CreateTextRuns(text);
            if (paragraph.pPr != null || (paragraph.r != null && paragraph.r.Length != 0))
            {
                paragraphs.Add(paragraph);
            }
            if (paragraphs.Count > 0)
            {
                textBody.p = paragraphs.ToArray();
            }
        }

        /// <summary>
        /// Returns null for null or empty text; otherwise the whole string becomes one run, with no
        /// splitting on line breaks.
        /// </summary>
        private static CT_RegularTextRun[] CreateTextRuns(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return null;
            }
            List<CT_RegularTextRun> runs = new List<CT_RegularTextRun>();
            CT_RegularTextRun run = new CT_RegularTextRun();
            run.t = text;
            runs.Add(run);
            return runs.ToArray();    
        }


        /// <summary>
        /// A null font leaves properties untouched. Otherwise it builds default run properties that
        /// replace any defRPr already there.
        /// </summary>
        private static void SetParagraphFont(CT_TextParagraphProperties properties, Font font, Color color)
        {
            if (font != null)
            {
                CT_TextCharacterProperties cp = new CT_TextCharacterProperties();
                // Size is stored in hundredths of a point. Math.Round rounds halves to even, so
                // 10.5pt gives 1050 and 10.125pt gives 1012.
                cp.sz = (int)Math.Round(font.Size * 100f);
                cp.szSpecified = true;
                cp.i = font.Italic;
                // Each Specified flag is set so that false values for italic, bold, strike and
                // underline are still written explicitly rather than inherited.
                cp.iSpecified = true;
                cp.b = font.Bold;
                cp.bSpecified = true;

                if (font.Strikeout)
                {
                    cp.strike = ST_TextStrikeType.sngStrike;
                }
                else
                {
                    cp.strike = ST_TextStrikeType.noStrike;
                }
                cp.strikeSpecified = true;

                if (font.Underline)
                {
                    cp.u = ST_TextUnderlineType.sng;
                }
                else
                {
                    cp.u = ST_TextUnderlineType.none;
                }
                cp.uSpecified = true;

                cp.latin = new CT_TextFont();
                cp.latin.typeface = font.Name;
                // GdiCharSet is a byte, so values above 127 wrap when cast to sbyte, e.g. 128
                // becomes -128; the same typeface and charset go into all four font slots.
                cp.latin.charset = (sbyte)font.GdiCharSet;

                cp.ea = new CT_TextFont();
                cp.ea.typeface = font.Name;
                cp.ea.charset = (sbyte)font.GdiCharSet;

                cp.sym = new CT_TextFont();
                cp.sym.typeface = font.Name;
                cp.sym.charset = (sbyte)font.GdiCharSet;

                cp.cs = new CT_TextFont();
                cp.cs.typeface = font.Name;
                cp.cs.charset = (sbyte)font.GdiCharSet;

                // Only Color.Empty skips the fill; a named or ARGB-zero color still differs from
                // Color.Empty and is written.
                if (color != Color.Empty)
                {
                    cp.solidFill = new CT_SolidColorFillProperties();
                    cp.solidFill.srgbClr = ExcelXMLHelpers.GetDrawingColorByColor(color);
                }
                properties.defRPr = cp;
            }
        }

        /// <summary>
        /// Passes force as false, so on SpreadWin this writes no layout at all.
        /// </summary>
        private static void SetLayoutPosition(CT_Layout layout, PointF location, SizeF size, bool innerTarget)
        {
            SetManualLayout(layout, location, size, innerTarget, false);
        }

        /// <summary>
        /// On SpreadWin it returns early unless force is true. A null layout is ignored. Otherwise
        /// a new manualLayout replaces any existing one, using edge mode so x and y are read as
        /// positions rather than offsets from the default place.
        /// </summary>
        private static void SetManualLayout(CT_Layout layout, PointF location, SizeF size, bool innerTarget, bool force)
        {
            bool isSpreadWin = supportedProduct != null && supportedProduct.Product == SupportedProduct.SpreadWin;
            if (isSpreadWin && !force)
            {
                return;
            }
            if (layout != null)
            {
                layout.manualLayout = new CT_ManualLayout();
                // The same mode instance is assigned to both xMode and yMode, so a later change to
                // one also changes the other.
                CT_LayoutMode mode = new CT_LayoutMode();
                // When innerTarget is false, no layoutTarget element is written.
                if (innerTarget)
                {
                    layout.manualLayout.layoutTarget = new CT_LayoutTarget();
                    layout.manualLayout.layoutTarget.val = ST_LayoutTarget.inner;
                }
                mode.val = ST_LayoutMode.edge;
                layout.manualLayout.xMode = mode;
                layout.manualLayout.yMode = mode;
                layout.manualLayout.x = new CT_Double();
                layout.manualLayout.x.val = location.X;
                layout.manualLayout.y = new CT_Double();
                layout.manualLayout.y.val = location.Y;
                // SizeF.IsEmpty is true only when both width and height are zero, so a size of (0,
                // 0.3) still writes w = 0 and h = 0.3.
                if (!size.IsEmpty)
                {
                    layout.manualLayout.w = new CT_Double();
                    layout.manualLayout.w.val = size.Width;
                    layout.manualLayout.h = new CT_Double();
                    layout.manualLayout.h.val = size.Height;
                }
            }
        }

        /// <summary>
        /// Does nothing unless both arguments are non-null; it applies the border first and then
        /// the fill to the same shape properties.
        /// </summary>
        private static void ApplyPatternFormat(CT_ShapeProperties shapeProperties, Pattern pattern)
        {
            if (pattern != null && shapeProperties != null)
            {
                ApplyBorderLine(shapeProperties, pattern.Border);
                ApplyFillToShape(shapeProperties, pattern.Fill);
            }
        }

        /// <summary>
        /// Image fills are skipped entirely. Both colors set gives a two-stop gradient, e.g. fore
        /// red and back blue run from red at 0% to blue at 100%. Empty colors with no shading give
        /// an explicit no-fill, and a foreground color alone gives a solid fill. Fill members set
        /// earlier are not cleared.
        /// </summary>
        private static void ApplyFillToShape(CT_ShapeProperties shapeProperties, FillInfo fill)
        {
            if (fill == null)
            {
                return;
            }
            if (shapeProperties != null && fill.Image == null)
            {
                if (!fill.BackColor.IsEmpty && !fill.ForeColor.IsEmpty)
                {
                    shapeProperties.gradFill = new CT_GradientFillProperties();
                    List<CT_GradientStop> stops = new List<CT_GradientStop>();
                    CT_GradientStop from = CreateGradientStop(fill.ForeColor, 0);
                    stops.Add(from);
                    CT_GradientStop to = CreateGradientStop(fill.BackColor, 100);
                    stops.Add(to);
                    shapeProperties.gradFill.gsLst = stops.ToArray();
                    // With ShadingStyle.None the gradient is written without a linear angle.
                    if (fill.ShadingStyle != ShadingStyle.None)
                    {
                        shapeProperties.gradFill.lin = new CT_LinearShadeProperties();
                        shapeProperties.gradFill.lin.ang = GetShadingAngle(fill.ShadingStyle);
                        shapeProperties.gradFill.lin.angSpecified = true;
                    }
                }
                else if (fill.EmptyColors && fill.ShadingStyle == ShadingStyle.None)
                {
                    shapeProperties.noFill = new CT_NoFillProperties();
                }
                else if (!fill.ForeColor.IsEmpty)
                {
                    shapeProperties.solidFill = new CT_SolidColorFillProperties();
                    shapeProperties.solidFill.srgbClr = ExcelXMLHelpers.GetDrawingColorByColor(fill.ForeColor);
                }
            }
        }

        /// <summary>
        /// Uses the same decision order as ApplyFillToShape but builds DrawingEx types and converts
        /// colors with the ChartEx helper.
        /// </summary>
        private static void ApplyFillToExShape(DrawingEx.CT_ShapeProperties shapeProperties, FillInfo fill)
        {
            if (fill == null)
            {
                return;
            }
            if (shapeProperties != null && fill.Image == null)
            {
                if (!fill.BackColor.IsEmpty && !fill.ForeColor.IsEmpty)
                {
                    shapeProperties.gradFill = new DrawingEx.CT_GradientFillProperties();
                    List<DrawingEx.CT_GradientStop> stops = new List<DrawingEx.CT_GradientStop>();
                    DrawingEx.CT_GradientStop from = CreateExGradientStop(fill.ForeColor, 0);
                    stops.Add(from);
                    DrawingEx.CT_GradientStop to = CreateExGradientStop(fill.BackColor, 100);
                    stops.Add(to);
                    shapeProperties.gradFill.gsLst = stops.ToArray();
                    if (fill.ShadingStyle != ShadingStyle.None)
                    {
                        shapeProperties.gradFill.lin = new DrawingEx.CT_LinearShadeProperties();
                        shapeProperties.gradFill.lin.ang = GetShadingAngle(fill.ShadingStyle);
                        shapeProperties.gradFill.lin.angSpecified = true;
                    }
                }
                else if (fill.EmptyColors && fill.ShadingStyle == ShadingStyle.None)
                {
                    shapeProperties.noFill = new DrawingEx.CT_NoFillProperties();
                }
                else if (!fill.ForeColor.IsEmpty)
                {
                    shapeProperties.solidFill = new DrawingEx.CT_SolidColorFillProperties();
                    shapeProperties.solidFill.srgbClr = ExcelXMLHelpers.ChartEx_GetDrawingColorByColor(fill.ForeColor);
                }
            }
        }

        /// <summary>
        /// The angle is returned in 60000ths of a degree, so Vertical gives 90 × 60000 = 5,400,000
        /// and FromCenter, the largest, gives 18,900,000, which still fits in an int. None and any
        /// style not listed return 0, the same as Horizontal.
        /// </summary>
        private static int GetShadingAngle(ShadingStyle style)
        {
            int angle = 0;
            switch (style)
            {
                case ShadingStyle.Horizontal:
                    {
                        angle = 0;
                        break;
                    }
                case ShadingStyle.Vertical:
                    {
                        angle = 90;
                        break;
                    }
                case ShadingStyle.DiagonalUp:
                    {
                        angle = 45;
                        break;
                    }
                case ShadingStyle.DiagonalDown:
                    {
                        angle = 135;
                        break;
                    }
                case ShadingStyle.FromCorner:
                    {
                        angle = 225;
                        break;
                    }
                case ShadingStyle.FromCenter:
                    {
                        angle = 315;
                        break;
                    }

            }
            return angle * 1000 * 60;
        }

        /// <summary>
        /// Returns null for an empty color; the gradient branches call it only after checking that
        /// both colors are non-empty. A percent of 0 always gives position 0.
        /// </summary>
        private static CT_GradientStop CreateGradientStop(Color color, int percent)
        {
            if (color.IsEmpty)
            {
                return null;
            }
            CT_GradientStop stop = new CT_GradientStop();
            stop.pos = percent * PositionScale;
            stop.srgbClr = ExcelXMLHelpers.GetDrawingColorByColor(color);
            return stop;
        }

        private static DrawingEx.CT_GradientStop CreateExGradientStop(Color color, int percent)
        {
            if (color.IsEmpty)
            {
                return null;
            }
            DrawingEx.CT_GradientStop stop = new DrawingEx.CT_GradientStop();
            // The DrawingEx stop stores its position as text, so the scaled integer is turned into
            // a string here.
            stop.pos = (percent * PositionScale).ToString();
            stop.srgbClr = ExcelXMLHelpers.ChartEx_GetDrawingColorByColor(color);
            return stop;
        }

        /// <summary>
        /// Forwards to ApplyLineProperties with the flag set to false.
        /// </summary>
        private static void ApplyBorderToExShape(DrawingEx.CT_ShapeProperties shapeProperties, BorderLine border)
        {
            ApplyLineProperties(shapeProperties, border, false);
        }
        
    }
