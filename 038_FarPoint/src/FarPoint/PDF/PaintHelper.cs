/*
 * Paints spreadsheet parts onto a PdfGraphics surface: filled rectangles, lines with arrowheads,
 * dashes scaled to pen width and compound pens split into solid strips, text wrapped and aligned
 * by hand with optional '&' hotkey markers, arcs, imitation buttons, combo boxes, check boxes,
 * radio buttons and notes. Text measurement and screen resolution come from a GDI+ Graphics on a
 * 1x1 bitmap, created on first use and kept in static fields. DrawButton, DrawComboBox and
 * DrawNote build on DrawControlBorder, DrawText and DrawLine. Unit conversion always passes
 * through inches, and Pixel needs a direction that picks DpiX or DpiY. MakeTransparent rewrites
 * the palette of an indexed image.
 */
using System.Text;
using System.Runtime.InteropServices;
using System.IO;
namespace FarPoint.PDF
{



    using System;
    using System.Drawing.Imaging;
    using System.Drawing;
    using System.Collections;
    using System.Drawing.Drawing2D;
    using System.Drawing.Text;

    ///<summary>
    ///The PaintHelper class is a helper class that provides methods to paint the spreadsheet.
    ///</summary>
    internal class PaintHelper
    {
        /// <summary>
        /// The PDF_SMART_DISTANCE
        /// </summary>
        static public readonly float PDF_SMART_DISTANCE = 0;

        static public Color ShadeColor = Color.Gray;
        static public Color LightColor = Color.White;
        /// <summary>
        /// MakeTransparent searches an image palette for an entry whose ARGB value equals this
        /// colour exactly and gives that entry alpha 0, so assigning a different colour here
        /// changes which entry becomes transparent.
        /// </summary>
        static public Color TransparentColor = Color.FromArgb(255, 255, 255, 204);
        /// <summary>
        /// The value -1 means "not read yet"; DpiX and DpiY replace these fields with the real
        /// resolution on first access and keep it from then on.
        /// </summary>
        private static float _dpiX = -1f;
        private static float _dpiY = -1f;
        /// <summary>
        /// Direction codes for Convert: pixel values need HorizontalDirection (uses DpiX) or
        /// VerticalDirection (uses DpiY), while IgnoredDirection (0) makes any conversion to or
        /// from Pixel throw.
        /// </summary>
        public const int IgnoredDirection = 0;
        public const int VerticalDirection = 1;
        public const int HorizontalDirection = 2;

        /// <summary>
        /// The internal graphics
        /// </summary>
        static private Graphics _internalGraphics = null;

        #region Methods

        ///<summary>
        ///Fills the overlapping part between the rectangle and the clipping rectangle on the specified graphics with the specified two forecolors.
        ///</summary>
        ///<param name="g">The graphic</param>
        ///<param name="rect">The given rectangle</param>
        ///<param name="color1">The first forecolor</param>
        ///<param name="color2">The second forecolor</param>
        ///<overloads>
        ///<summary>
        ///Fills the overlapping part between the rectangle and the clipping rectangle on the specified graphics with the specified two forecolors.
        ///</summary>
        ///<param name="g">The graphic</param>
        ///<param name="rect">The given rectangle</param>
        ///<param name="color1">The first forecolor</param>
        ///<param name="color2">The second forecolor</param>
        ///</overloads>
        static public void FillMergeRectangle(PdfGraphics g, Rectangle rect, Color color1, Color color2)
        {
            if (g == null)
            {
                return;
            }
            // Copies into a float rectangle because the half-unit shift on the next line cannot be
            // held by the integer Rectangle.
            RectangleF rectangle = rect;
            rectangle.Offset(-0.5f, -0.5f);
            // Each channel is the bitwise AND of the two colours, e.g. red (255,255,0,0) with blue
            // (255,0,0,255) gives (255,0,0,0), black; white combined with any colour yields that
            // colour.
            Color color = Color.FromArgb(color1.A & color2.A, color1.R & color2.R, color1.G & color2.G, color1.B & color2.B);
            Brush brush = new SolidBrush(color);
            g.FillRectangle(brush, rectangle);
            brush.Dispose();
        }

        /// <summary>
        /// Fills the rectangle.
        /// </summary>
        /// <param name="g">The g.</param>
        /// <param name="rect">The rect.</param>
        /// <param name="color">The color.</param>
        static public void FillRectangle(PdfGraphics g, RectangleF rect, Color color)
        {
            if (g == null)
            {
                return;
            }
            RectangleF rectangle = rect;
            // A new brush is made for each call and disposed straight after the fill.
            Brush brush = new SolidBrush(color);
            g.FillRectangle(brush, rectangle);
            brush.Dispose();

        }
        /// <summary>
        /// Draws an arrowhead only when the pen's EndCap is ArrowAnchor. It builds a triangle with
        /// its tip at the origin and its base at x = 2, rotates it to point from (x1,y1) back
        /// toward (x,y), and moves the tip onto (x1,y1), so the head sits on the line's end point.
        /// </summary>
        static private void DrawLineEndCap(PdfGraphics g, Pen p, float x, float y, float x1, float y1)
        {
            if (g == null)
            {
                return;
            }
            if (p.EndCap == LineCap.ArrowAnchor)
            {
                float length = 2;
                PointF[] points = new PointF[] { new PointF(0, 0), new PointF(length, length), new PointF(length, -length) };
                // (dx, dy) points from the end point back to the start, which is the direction the
                // triangle's base must face.
                double dx = x - x1;
                double dy = y - y1;
                double n = System.Math.Sqrt(dx * dx + dy * dy);
                double sin = dy / n;
                // Asin only returns -90..90 degrees, and Matrix.Rotate takes degrees, hence the
                // conversion from radians.
                double angle = Math.Asin(sin) * 180 / System.Math.PI;
                // For a start point to the left of the end, the angle is mirrored: dx = -3, dy = 0
                // gives Asin 0, then 180, turning the base toward -x; dx = 0, dy = 5 gives 90 with
                // no mirroring.
                if ((double)dx < 0)
                {
                    angle = 180 - angle;
                }
                Matrix m = new Matrix();
                m.Rotate((float)angle);
                m.TransformPoints(points);
                // The rotation is applied first, about the origin where the tip sits, and only
                // then is the translation applied; doing both in one matrix in the other order
                // would swing the tip away from (x1,y1).
                m.Reset();
                m.Translate(x1, y1);
                m.TransformPoints(points);
                g.FillPolygon(new SolidBrush(p.Color), points);
                m.Dispose();
            }
        }

        ///<summary>
        ///Draws a line connecting the two points specfied by the coordinate pairs.
        ///</summary>
        ///<param name="g">The graphic</param>
        ///<param name="p">The Pen</param>
        ///<param name="y">The y</param>
        ///<param name="x1">The x1</param>
        ///<param name="y1">The y1</param>
        ///<param name="x">The x</param>
        static public void DrawLine(PdfGraphics g, Pen p, float x, float y, float x1, float y1)
        {
            // Order matters: the arrowhead is drawn from the original coordinates first, then the
            // pen itself is changed in place by AdjustPenForDashPattern, so the caller's pen
            // leaves this method with a Custom dash style.
            if (g == null)
            {
                return;
            }
            DrawLineEndCap(g, p, x, y, x1, y1);
            AdjustPenForDashPattern(p);
            // The compound-pen path runs only for an untransformed pen with a non-empty
            // CompoundArray; every other pen goes straight to the PDF surface.
            if (p.Transform.IsIdentity
                && p.CompoundArray != null
                && p.CompoundArray.Length > 0)
            {
                DrawLineWithCompoundPen(g, p, x, y, x1, y1);
                return;
            }
            g.DrawLine(p, x, y, x1, y1);
        }

        /// <summary>
        /// Dash lengths are scaled by the pen width and the style is switched to Custom, e.g. width
        /// 3 with pattern {1, 1} becomes {3, 3}. Solid pens are left unchanged.
        /// </summary>
        static private void AdjustPenForDashPattern(Pen p)
        {
            if (p.DashStyle == DashStyle.Solid)
            {
                return;
            }
            p.DashStyle = DashStyle.Custom;
            if (p.DashPattern != null)
            {
                float[] dashPattern = new float[p.DashPattern.Length];
                for (int i = 0; i < p.DashPattern.Length; i++)
                {
                    dashPattern[i] = p.DashPattern[i] * p.Width;
                }
                p.DashPattern = dashPattern;
            }
        }

        static private void DrawLineWithCompoundPen(PdfGraphics g, Pen p, float x, float y, float x1, float y1)
        {
            // CompoundArray holds fractions of the pen width, from 0 to 1, that alternately start
            // and end filled bands across the line.
            float[] array = p.CompoundArray;
            bool mustDivide = false;
            float[] array2 = null;
            bool insertedZeroPoint = true;
            // An array already spanning 0..1 is used as it is; otherwise it is copied, with a 0
            // put in front when the first entry is above 0. insertedZeroPoint stays true unless
            // that 0 is added.
            if (array[0] == 0 && array[array.Length - 1] == 1)
            {
                array2 = array;
            }
            else
            {
                ArrayList list = new ArrayList();
                list.AddRange(array);
                if (array[0] > 0)
                {
                    list.Insert(0, (float)0);
                    insertedZeroPoint = false;
                }
                array2 = new float[list.Count];
                list.CopyTo(array2);
            }
            float totalArrayWidth = 0;
            // With exactly two entries the line is always split. With more, the sum of
            // neighbouring differences equals last minus first, e.g. {0, 0.25, 0.75, 1} sums to 1
            // and is split, while {0.2, 0.4} becomes {0, 0.2, 0.4}, sums to 0.4 and is drawn with
            // the original pen.
            if (array2.Length == 2)
            {
                mustDivide = true;
            }
            else if (array2.Length > 2)
            {
                for (int i = array2.Length - 1; i > 0; i--)
                {
                    totalArrayWidth += array2[i] - array2[i - 1];
                }
            }
            if (!mustDivide)
            {
                if (totalArrayWidth >= 0.99f && totalArrayWidth <= 1.01f)
                {
                    mustDivide = true;
                }
            }
            if (mustDivide == false)
            {
                g.DrawLine(p, x, y, x1, y1);
                return;
            }
            // The strip pen copies colour, caps, dashes and join from the original but not its
            // width; each strip sets its own width below, and Center alignment keeps strips
            // centred on their coordinate.
            Pen newPen = new Pen(p.Color);
            newPen.DashCap = p.DashCap;
            newPen.DashOffset = p.DashOffset;
            newPen.DashStyle = p.DashStyle;
            newPen.EndCap = p.EndCap;
            newPen.LineJoin = p.LineJoin;
            newPen.MiterLimit = p.MiterLimit;
            newPen.StartCap = p.StartCap;
            newPen.Alignment = PenAlignment.Center;
            // lineCounts[i] is the number of whole units of pen width that fall into interval i of
            // the compound array.
            int[] lineCounts = new int[array2.Length - 1];
            // Each unit of width is this fraction of the pen, so unit i sits at fraction i *
            // space.
            float space = 1 / p.Width;
            int intWidth = (int)System.Math.Ceiling(p.Width);
            int intIndex = 0;
            // Unit 0 always goes to the first interval; a later unit stays in the current interval
            // while that interval's upper bound is above its fraction plus 0.01, otherwise the
            // index moves on, never past the last interval. Width 4 with {0, 0.25, 0.75, 1}: space
            // 0.25, counts end as {1, 2, 1}.
            for (int i = 0; i < intWidth; i++)
            {
                if (i == 0)
                {
                    lineCounts[intIndex]++;
                    continue;
                }
                else
                {
                    float destValue = i * space;
                    if (array2[intIndex + 1] > destValue + 0.01)
                    {
                        lineCounts[intIndex]++;
                        continue;
                    }
                    else
                    {
                        if (intIndex < lineCounts.Length - 1)
                        {
                            intIndex++;
                        }
                        lineCounts[intIndex]++;
                        continue;
                    }
                }
            }
            // Vertical line: strips are laid side by side in x, starting width/2 - 1 left of the
            // line. With counts {1, 2, 1}, width 4 and x = 10, x starts at 9, a 1-wide strip is
            // drawn at 9, the gap moves x to 12, and a 1-wide strip is drawn at 12.
            if (x == x1 && y != y1)
            {
                x -= p.Width / 2 - 1;
                // With the array used as given, intervals 0, 2, 4, ... are bands and odd ones are
                // gaps; after a prepended 0 the first interval is a gap, so odd intervals are
                // drawn instead. x advances by each count either way.
                if (insertedZeroPoint)
                {
                    for (int i = 0; i < lineCounts.Length; i++)
                    {
                        if (i % 2 == 0)
                        {
                            newPen.Width = lineCounts[i];
                            g.DrawLine(newPen, x, y, x, y1);
                            x += lineCounts[i];
                            continue;
                        }
                        else
                        {
                            x += lineCounts[i];
                            continue;
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < lineCounts.Length; i++)
                    {
                        if (i % 2 != 0)
                        {
                            newPen.Width = lineCounts[i];
                            g.DrawLine(newPen, x, y, x, y1);
                            x += lineCounts[i];
                            continue;
                        }
                        else
                        {
                            x += lineCounts[i];
                            continue;
                        }
                    }
                }
            }
            else if (x != x1 && y == y1)
            {
                // Horizontal line: the same strip layout as the vertical case, stacked in y
                // instead of x.
                y -= p.Width / 2 - 1;
                if (insertedZeroPoint)
                {
                    for (int i = 0; i < lineCounts.Length; i++)
                    {
                        if (i % 2 == 0)
                        {
                            newPen.Width = lineCounts[i];
                            g.DrawLine(newPen, x, y, x1, y);
                            y += lineCounts[i];
                            continue;
                        }
                        else
                        {
                            y += lineCounts[i];
                            continue;
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < lineCounts.Length; i++)
                    {
                        if (i % 2 != 0)
                        {
                            newPen.Width = lineCounts[i];
                            g.DrawLine(newPen, x, y, x1, y);
                            y += lineCounts[i];
                            continue;
                        }
                        else
                        {
                            y += lineCounts[i];
                            continue;
                        }
                    }
                }
            }
            else
            {
                // Diagonal lines and lines whose ends coincide are not split and use the original
                // pen.
                g.DrawLine(p, x, y, x1, y1);
            }
            newPen.Dispose();
        }

        /// <summary>
        /// Draws the text.
        /// </summary>
        /// <param name="graphics">The graphics.</param>
        /// <param name="text">The text.</param>
        /// <param name="font">The font.</param>
        /// <param name="format">The format.</param>
        /// <param name="color">The color.</param>
        /// <param name="rect">The rect.</param>

        public static void DrawText(
            PdfGraphics graphics,
            string text,
            System.Drawing.Font font,
            StringFormat format,
            Color color,
            RectangleF rect,
            HotkeyPrefix hotkeyPrefix)
        {
            // Nothing is drawn for a null surface or for null or empty text.
            if (graphics == null)
            {
                return;
            }

            if (text == null || text == string.Empty)
            {
                return;
            }

            Brush brush = new SolidBrush(color);

            int charactersFitted, linesFilled;
            // Measurement uses the shared GDI+ Graphics rather than the PDF surface, limited to
            // the rectangle's size and rounded up to whole units; only the height is used, to
            // place the text vertically.
            Size sizeFromSpec = Size.Ceiling(InternalGDIPlusGraphics.MeasureString(text, font, rect.Size, format, out charactersFitted, out linesFilled));
            linesFilled = (linesFilled == 0) ? 1 : linesFilled;

            // Vertical alignment is done by hand on the layout rectangle. With height 40 and
            // measured height 16, Center moves the top down 12 and leaves height 28, and Far moves
            // it down 24 and leaves 16. Text taller than the rectangle gives a negative spare,
            // moving the top up.
            switch (format.LineAlignment)
            {
                case StringAlignment.Center:
                    rect = new RectangleF(rect.X, rect.Top + (rect.Height - sizeFromSpec.Height) / 2, rect.Width, rect.Height - (rect.Height - sizeFromSpec.Height) / 2);
                    break;

                case StringAlignment.Far:
                    rect = new RectangleF(rect.X, rect.Top + (rect.Height - sizeFromSpec.Height), rect.Width, rect.Height - (rect.Height - sizeFromSpec.Height));
                    break;

                case StringAlignment.Near:
                default:
                    break;
            }


            // Lines are wrapped here unless the format carries NoWrap; the format's own wrapping
            // is not relied on, because each piece is drawn into a rectangle one font height tall.
            bool wrapping = (format.FormatFlags & StringFormatFlags.NoWrap) == 0;
            // StringReader splits the text at its own line breaks; each resulting line is then
            // wrapped on its own.
            StringReader stringReader = new StringReader(text);
            string line;
            // Each output line gets a rectangle as wide as the layout and one font height tall,
            // starting at the layout's top.
            RectangleF lineRect = new RectangleF(rect.Location, new SizeF(rect.Width, font.Height));
            //handle italic fonts on right aligned text by increasing line height
            if (font.Italic && format.Alignment == StringAlignment.Far)
            {
                //just raise by one pixel - this shouldn't be such a big deal
                lineRect.Height += 1;
            }
            // The line rectangle is cut off at the layout's bottom, never going below zero height.
            if (lineRect.Bottom > rect.Bottom)
            {
                lineRect.Height = Math.Max(0, rect.Bottom - lineRect.Top);
            }

            while ((line = stringReader.ReadLine()) != null)
            {
                if (wrapping)
                {
                    // Grows a prefix one character at a time and measures it without width limit;
                    // the first prefix wider than the line rectangle sets the break point k.
                    for (int k = 1; k < line.Length; k++)
                    {
                        string str = line.Substring(0, k);
                        if (InternalGDIPlusGraphics.MeasureString(str, font, PointF.Empty, format).Width > lineRect.Width)
                        {
                            // When the break falls inside a word, it moves back to just after the
                            // last space so the space ends the emitted piece; if the line has no
                            // space before k, the break stays at k and the word is split.
                            if (line[k - 1] != ' ')
                            {
                                for (int j = k - 1; j >= 0; j--)
                                {
                                    if (line[j] == ' ')
                                    {
                                        k = j + 1;
                                        break;
                                    }
                                }
                            }

                            str = line.Substring(0, k);
                            line = line.Substring(k);
                            // Resetting k to 0 lets the loop's k++ restart measuring from the
                            // first character of the remaining text.
                            k = 0;
                            // Pieces whose rectangle no longer overlaps the layout (after clipping
                            // to zero height at its bottom) are still consumed but not drawn.
                            if (rect.IntersectsWith(lineRect))
                            {
                                if (hotkeyPrefix == HotkeyPrefix.None)
                                {
                                    graphics.DrawString(str, font, brush, lineRect, format);
                                }

                                else
                                {
                                    DrawHotKeyPrefixText(graphics, str, font, brush, lineRect, format, hotkeyPrefix);
                                }
                            }
                            // Moves down by the current line height, which may already be clipped.
                            lineRect.Offset(0, lineRect.Height);
                        }
                        if (lineRect.Bottom > rect.Bottom)
                        {
                            lineRect.Height = Math.Max(0, rect.Bottom - lineRect.Top);
                        }

                    }
                }
                // The rest of the line after wrapping, or the whole line when wrapping is off, is
                // drawn in the current line rectangle.
                if (lineRect.Bottom > rect.Bottom)
                {
                    lineRect.Height = Math.Max(0, rect.Bottom - lineRect.Top);
                }
                if (rect.IntersectsWith(lineRect))
                {
                    if (hotkeyPrefix == HotkeyPrefix.None)
                    {
                        graphics.DrawString(line, font, brush, lineRect, format);
                    }
                    else
                    {
                        DrawHotKeyPrefixText(
                            graphics,
                            line,
                            font,
                            brush,
                            lineRect,
                            format,
                            hotkeyPrefix);
                    }
                }
                // Each hard line break also advances one line height, so an empty line in the text
                // leaves a blank line.
                lineRect.Offset(0, lineRect.Height);
            }
            // The one brush made for this call is disposed only after all lines are drawn.
            brush.Dispose();
        }

        /// <summary>
        /// Measures the width of the characters from startIndex for length characters by setting
        /// one measurable range on the given format and taking the width of the first returned
        /// region's bounds; the caller's StringFormat keeps that range afterwards.
        /// </summary>
        private static float stringwidth(string text, int startIndex, int length, Graphics g, StringFormat format, System.Drawing.Font f, RectangleF layoutRect)
        {
            CharacterRange[] characterRanges = new CharacterRange[1];
            characterRanges[0] = new CharacterRange(startIndex, length);
            format.SetMeasurableCharacterRanges(characterRanges);
            Region[] regions = new Region[1];
            regions = g.MeasureCharacterRanges(text, f, layoutRect, format);
            return regions[0].GetBounds(g).Width;
        }

        /// <summary>
        /// Draws one line left to right in pieces at the rectangle's top-left, adding each piece's
        /// measured width, cut to whole units, to drawedWidth. Text before '&amp;' is drawn
        /// plainly, "&amp;&amp;" draws one '&amp;', and '&amp;' followed by a character draws that
        /// character, underlined when hotkeyPrefix is Show and plain otherwise. "a&amp;&amp;b"
        /// draws "a", "&amp;", "b"; "&amp;File" with Show draws an underlined "F", then "ile".
        /// </summary>
        private static void DrawHotKeyPrefixText(
            PdfGraphics g, string line, System.Drawing.Font font, Brush brush,
            RectangleF lineRect, StringFormat format, HotkeyPrefix hotkeyPrefix)
        {
            float offsetX; float Y;

            float drawedWidth = 0;
            offsetX = lineRect.X; Y = lineRect.Y;
            System.Drawing.RectangleF layoutRectangle = new System.Drawing.RectangleF(lineRect.X, lineRect.Y, lineRect.Width, lineRect.Height);
            string lineString = string.Empty;
            StringBuilder sb = new StringBuilder(line);

            while (true)
            {
                lineString = sb.ToString();
                if (lineString == string.Empty)
                {
                    return;
                }

                // Without any '&' the rest of the line is drawn in one call and the method ends.
                int nPos = lineString.IndexOf('&');
                if (nPos == -1)
                {
                    g.DrawString(lineString, font, brush, offsetX + drawedWidth, Y, format);
                    return;
                }

                else
                {
                    if (nPos > 0)
                    {
                        lineString = lineString.Substring(0, nPos);
                        g.DrawString(lineString, font, brush, offsetX + drawedWidth, Y, format);
                        // The width is measured within the whole remaining text, not the cut-off
                        // piece, so kerning with the following character counts; the drawn piece
                        // is then removed so the buffer starts at '&'.
                        drawedWidth += (int)stringwidth(sb.ToString(), 0, nPos, InternalGDIPlusGraphics, format, font, layoutRectangle);
                        sb.Remove(0, nPos);
                    }

                    if (sb.Length > 1)
                    {
                        if (sb[1] == '&')
                        {
                            // The leading '&' is removed first so the measurement covers the
                            // second '&', which is then removed as well.
                            g.DrawString("&", font, brush, offsetX + drawedWidth, Y, format);
                            sb.Remove(0, 1);
                            drawedWidth += (int)stringwidth(sb.ToString(), 0, 1, InternalGDIPlusGraphics, format, font, layoutRectangle);
                            sb.Remove(0, 1);
                            continue;
                        }

                        System.Drawing.Font tmpFont;
                        if (hotkeyPrefix == HotkeyPrefix.Show) //set lined
                        {
                            // A new font with the same name, size and style plus Underline is
                            // created for each marked character.
                            tmpFont = new System.Drawing.Font(font.Name, font.Size, font.Style | FontStyle.Underline);
                        }

                        else
                        {
                            tmpFont = font;
                        }

                        // sb[1] is the character right after '&'; it is drawn, then the '&' and
                        // that character are removed one at a time around the width measurement.
                        g.DrawString(sb[1].ToString(), tmpFont, brush, offsetX + drawedWidth, Y, format);
                        sb.Remove(0, 1);
                        drawedWidth += (int)stringwidth(sb.ToString(), 0, 1, InternalGDIPlusGraphics, format, tmpFont, layoutRectangle);
                        sb.Remove(0, 1);
                    }
                    else
                    {
                        // A lone '&' at the end of the line is dropped and drawing stops.
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Draws the arc.
        /// </summary>
        /// <param name="g">The g.</param>
        /// <param name="pen">The pen.</param>
        /// <param name="x">The x.</param>
        /// <param name="y">The y.</param>
        /// <param name="width">The width.</param>
        /// <param name="height">The height.</param>
        /// <param name="startAngle">The start angle.</param>
        /// <param name="sweepAngle">The sweep angle.</param>
        static public void DrawArc(PdfGraphics g, Pen pen, float x, float y, float width, float height, float startAngle, float sweepAngle)
        {
            // Passes straight to the PDF surface after the null check that every drawing method
            // here shares.
            if (g == null)
            {
                return;
            }
            g.DrawArc(pen, x, y, width, height, startAngle, sweepAngle);
        }


        #endregion

        #region Internal Properties
        /// <summary>
        /// Gets the internal GDI plus graphics.
        /// </summary>
        /// <value>The internal GDI plus graphics.</value>
        static public Graphics InternalGDIPlusGraphics
        {
            // Created on first access from a 1x1 bitmap and cached in a static field; DrawText,
            // stringwidth, the MeasureString overloads and DrawNote all measure through this same
            // instance.
            get
            {
                if (_internalGraphics == null)
                {
                    _internalGraphics = Graphics.FromImage(new Bitmap(1, 1));
                }
                return _internalGraphics;
            }
        }
        #endregion


        internal static SizeF MeasureString(string p, System.Drawing.Font font)
        {
            // Measures without any width limit, so the text only breaks at its own line breaks.
            return InternalGDIPlusGraphics.MeasureString(p, font);
        }

        internal static SizeF MeasureString(string note, System.Drawing.Font pfNote, int p)
        {
            // The integer is passed as the maximum layout width, so longer text wraps and grows in
            // height.
            return PaintHelper.InternalGDIPlusGraphics.MeasureString(note, pfNote, p);

        }

        internal static SizeF MeasureString(string note, System.Drawing.Font pfNote, System.Drawing.SizeF size)
        {
            // Measures within the given layout size, wrapping to its width.
            return PaintHelper.InternalGDIPlusGraphics.MeasureString(note, pfNote, size);
        }

        /// <summary>
        /// Change the transparent color to the color specific by the user.
        /// </summary>
        /// <returns>The new Bitmap.</returns>
        static public MemoryStream MakeTransparent(MemoryStream origBitmapMemoryStream)
        {
            // Compares whole ARGB values, so a palette entry with the same RGB but a different
            // alpha does not match.
            int transparentColor = TransparentColor.ToArgb();

            using (Bitmap origBitmap = new Bitmap(origBitmapMemoryStream))
            {
                // Create a Bitmap the same size.
                using (Bitmap newBitmap = new Bitmap(origBitmap.Width, origBitmap.Height, origBitmap.PixelFormat))
                {
                    // Get the color table of the two bitmaps.
                    ColorPalette origBitmapColorTable = origBitmap.Palette;
                    // Palette returns a copy, which is why the edited table is assigned back to
                    // newBitmap.Palette further down.
                    ColorPalette newBitmapColorTable = newBitmap.Palette;

                    // Find the transparent color. Copy the color table of the
                    // original bitmap and sets all color opaque except the
                    // transparent color.
                    int index = 0;
                    int transparentIndex = -1;
                    foreach (Color color in origBitmapColorTable.Entries)
                    {
                        // Every copied entry is forced to alpha 255. If the transparent colour
                        // occurs more than once, the last matching index is used.
                        newBitmapColorTable.Entries[index] = Color.FromArgb(255, color);

                        if (color.ToArgb() == transparentColor)
                        {
                            transparentIndex = index;
                        }

                        index++;
                    }

                    // If you can't find the transparent color, return .
                    // It means that it doesn't need to change the transparent color.
                    if (-1 == transparentIndex)
                    {
                        // Images without a palette have no entries, so they also come back here as
                        // the same stream object that was passed in.
                        return origBitmapMemoryStream;
                    }

                    // Set the transparent color in the destition color table.
                    newBitmapColorTable.Entries[transparentIndex] = Color.FromArgb(0, TransparentColor);

                    // Update the color table.
                    newBitmap.Palette = newBitmapColorTable;

                    // Copy the pixels from the original bitmap into the new bitmap.
                    Rectangle rect = new Rectangle(0, 0, origBitmap.Width, origBitmap.Height);
                    // The raw index bytes are copied row for row (stride times height), so each
                    // pixel keeps pointing at the same palette slot, now with the new alpha.
                    BitmapData origBitmapData = origBitmap.LockBits(rect, ImageLockMode.ReadOnly, origBitmap.PixelFormat);
                    BitmapData newBitmapData = newBitmap.LockBits(rect, ImageLockMode.WriteOnly, newBitmap.PixelFormat);
                    byte[] pixel = new byte[origBitmapData.Stride * origBitmapData.Height];

                    Marshal.Copy(origBitmapData.Scan0, pixel, 0, pixel.Length);
                    Marshal.Copy(pixel, 0, newBitmapData.Scan0, pixel.Length);

                    newBitmap.UnlockBits(newBitmapData);
                    origBitmap.UnlockBits(origBitmapData);

                    newBitmapData = null;
                    origBitmapData = null;

                    //Return MemoryStream.
                    MemoryStream NewBitmapMemoryStream = new MemoryStream();
                    // The result is written as GIF to a new stream, whose position is left at its
                    // end after Save.
                    newBitmap.Save(NewBitmapMemoryStream, System.Drawing.Imaging.ImageFormat.Gif);
                    return NewBitmapMemoryStream;
                }
            }
        }

        ///<summary>
        ///Calculates and returns a value converted to the target unit from the specified value in the specified unit.
        ///</summary>
        ///<param name="value">The specified value</param>
        ///<param name="unit">The unit specified for the specified value</param>
        ///<param name="targetUnit">The unit that value will be converted to</param>
        static public float Convert(float value, GraphicsUnit unit, GraphicsUnit targetUnit)
        {
            // Passes IgnoredDirection, so a Pixel source or target throws unless both units are
            // equal.
            return (float)Convert((double)value, unit, targetUnit, 0);
        }


        static public double Convert(double value, GraphicsUnit unit, GraphicsUnit targetUnit)
        {
            return Convert(value, unit, targetUnit, 0);
        }


        static public double Convert(double value, GraphicsUnit unit, GraphicsUnit targetUnit, int direction)
        {
            // Equal units return the value unchanged, even for Pixel without a direction.
            if (unit == targetUnit)
            {
                return value;
            }
            // Every conversion goes through inches: 10 mm is 10 * 5 / 127 = 0.3937 inch, which is
            // then 28.35 points.
            double valueInInch = ConvertToInch(value, unit, direction);
            return ConvertFromInch(valueInInch, targetUnit, direction);
        }

        /// <summary>
        /// Turns a value in any GraphicsUnit into inches; units outside the listed cases throw
        /// ArgumentException.
        /// </summary>
        static private double ConvertToInch(double value, GraphicsUnit unit, int direction)
        {
            GraphicsUnit graphicsUnit = unit;
            switch (graphicsUnit)
            {
                case GraphicsUnit.Display: //0.01inch
                    return value / 100;
                case GraphicsUnit.Document: //"1/300 inch
                    return value / 300;
                case GraphicsUnit.Inch:
                    return value;
                case GraphicsUnit.Millimeter:
                    // Multiplying by 5/127 is dividing by 25.4 millimetres per inch.
                    return value * 5 / 127;
                case GraphicsUnit.Pixel:
                    // Pixels need a direction to choose between horizontal and vertical
                    // resolution; any other direction throws ArithmeticException.
                    if (direction == HorizontalDirection)
                    {
                        return value / DpiX;
                    }
                    else if (direction == VerticalDirection)
                    {
                        return value / DpiY;
                    }
                    else
                    {
                        throw new ArithmeticException("User must give a value direction(HorizontalDirection or VerticalDirection) for converting value between Pixel and other unit");
                    }

                    //You cannot convert a pixel value because you do not know the resolutions of the device the image is intended for. 

                case GraphicsUnit.Point: //"1/72 inch;
                    return value / 72;
                case GraphicsUnit.World: //1/96;
                    // Works out to value / 96, so World is treated as 1/96 inch: 96 World units
                    // give 1 inch.
                    return value * (72d / 96d) / 72;
                default:
                    throw new ArgumentException("Invalid unit.");
            }

        }

        /// <summary>
        /// Inverse of ConvertToInch for each unit, with the same direction rule for Pixel.
        /// </summary>
        static private double ConvertFromInch(double value, GraphicsUnit targetUnit, int direction)
        {
            GraphicsUnit graphicsUnit = targetUnit;
            switch (graphicsUnit)
            {
                case GraphicsUnit.Display:
                    return value * 100;
                case GraphicsUnit.Document:
                    return value * 300;
                case GraphicsUnit.Inch:
                    return value;
                case GraphicsUnit.Millimeter:
                    return value * 127 / 5;
                case GraphicsUnit.Pixel:
                    if (direction == HorizontalDirection)
                    {
                        // One inch at a horizontal resolution of 96 gives 96 pixels.
                        return value * DpiX;
                    }
                    else if (direction == VerticalDirection)
                    {
                        return value * DpiY;
                    }
                    else
                    {
                        throw new ArithmeticException("User must give a value direction(HorizontalDirection or VerticalDirection) for converting value between Pixel and other unit");
                    }


                //You cannot convert a pixel value because you do not know the resolutions of the device the image is intended for. 

                case GraphicsUnit.Point:
                    return value * 72;
                case GraphicsUnit.World:
                    // Works out to value * 96, matching the 1/96 inch used for World in
                    // ConvertToInch.
                    return value * (96d / 72d) * 72;
                default:
                    throw new ArgumentException("Invalid unit.");
            }

        }

        ///<summary>
        ///Calculates and returns a value converted to the target unit from the specified Font size in the specified unit.
        ///</summary>
        static public float FontUnitConvert(float value, GraphicsUnit unit, GraphicsUnit targetUnit)
        {
            // Font sizes always use the vertical resolution for pixels: 12 points is 12/72 inch,
            // which at DpiY 96 gives 16 pixels.
            return (float)Convert((double)value, unit, targetUnit, VerticalDirection);
        }

        /// <summary>
        /// Gets the dpi X.
        /// </summary>
        /// <value>The dpi X.</value>
        static public float DpiX
        {
            get
            {
                // On first access reads the resolution of a Graphics made from a 1x1 bitmap and
                // caches it, so later calls return the same value.
                if (_dpiX < 0)
                {
                    Image dpiImage = new Bitmap(1, 1);
                    _dpiX = Graphics.FromImage(dpiImage).DpiX;
                }
                return _dpiX;
            }
        }

        /// <summary>
        /// Gets the dpi Y.
        /// </summary>
        /// <value>The dpi Y.</value>
        static public float DpiY
        {
            get
            {
                // Same lazy read and caching as DpiX, for the vertical resolution.
                if (_dpiY < 0)
                {
                    Image dpiImage = new Bitmap(1, 1);
                    _dpiY = Graphics.FromImage(dpiImage).DpiY;
                }
                return _dpiY;
            }
        }

        ///<summary>
        ///Draws a button with the specified text, color, and font on the specified graphics .
        ///</summary>
        ///<param name="foreColor">The specified fore color</param>
        /// <param name="g">The g.</param>
        /// <param name="rect">The rect.</param>
        /// <param name="text">The text.</param>
        /// <param name="font">The font.</param>
        /// <param name="backColor">The background color.</param>
        static public void DrawButton(PdfGraphics g, RectangleF rect, string text, System.Drawing.Font font, Color backColor, Color foreColor)
        {
            // Draws a raised look from two 1-unit bevel borders, white/black outside and light
            // gray/gray inside, each step shrinking the rectangle by 1 per side; a 100x20
            // rectangle at (0,0) ends as (2,2,96,16) for the fill and text.
            if (g == null)
            {
                return;
            }
            int borderWidth = 1;
            DrawControlBorder(g, rect, borderWidth, Color.White, Color.Black);
            rect.Inflate(-borderWidth, -borderWidth);
            DrawControlBorder(g, rect, borderWidth, Color.LightGray, Color.Gray);
            // Only Color.Empty counts as empty here, so the default grey fill and black text apply
            // when no colour was given.
            if (backColor.IsEmpty)
            {
                backColor = ControlBackColor;
            }
            if (foreColor.IsEmpty)
            {
                foreColor = ControlForeColor;
            }
            rect.Inflate(-borderWidth, -borderWidth);
            using (SolidBrush backBrush = new SolidBrush(backColor))
            {
                g.FillRectangle(backBrush, rect.X, rect.Y, rect.Width, rect.Height);
            }
            {
                StringFormat sf = new StringFormat();
                sf.Alignment = StringAlignment.Center;
                sf.LineAlignment = StringAlignment.Center;
                sf.FormatFlags |= StringFormatFlags.NoWrap;
                // The caption is centred both ways on a single line because the format is set to
                // NoWrap.
                DrawText(g, text, font, sf, foreColor, rect, HotkeyPrefix.None);
            }
        }


        /// <summary>
        /// Paints top and left with color1 and right and bottom with color2; the horizontal and
        /// vertical lines run half a unit past their ends so the corners close.
        /// </summary>
        static private void DrawControlBorder(PdfGraphics g, RectangleF rect, int borderWidth, Color color1, Color color2)
        {
            if (g == null)
            {
                return;
            }
            Pen penTop = new Pen(color1, borderWidth);
            Pen penBottom = new Pen(color2, borderWidth);
            g.DrawLine(penTop, rect.Left - 0.5f, rect.Top, rect.Right + 0.5f, rect.Top);
            g.DrawLine(penBottom, rect.Right, rect.Top - 0.5f, rect.Right, rect.Bottom + 0.5f);
            g.DrawLine(penTop, rect.Left, rect.Top - 0.5f, rect.Left, rect.Bottom + 0.5f);
            g.DrawLine(penBottom, rect.Left - 0.5f, rect.Bottom, rect.Right + 0.5f, rect.Bottom);
            penTop.Dispose();
            penBottom.Dispose();
        }

        /// <summary>
        /// One shared symbol font, used for check box, radio button and drop-down glyphs; its
        /// Height is compared with the cell height to centre them.
        /// </summary>
        public static readonly System.Drawing.Font ControlSymbolFont = new System.Drawing.Font("Marlett", 9);

        ///<summary>
        ///Draws a check box with the specified attributes on the specified graphics.
        ///</summary>
        ///<param name="g">The graphic</param>
        ///<param name="rect">The rect</param>
        ///<param name="isChecked">The bool value to indicate if check box is checked</param>
        ///<param name="clip">The area to paint</param>
        static public void DrawCheckBox(PdfGraphics g, RectangleF rect, bool isChecked, RectangleF clip)
        {
            if (g == null)
            {
                return;
            }
            StringFormat sf = new StringFormat();
            // When the symbol font is shorter than the cell, the box is moved down by half the
            // spare height, e.g. height 30 with font height 12 moves it 9 down, before the fixed
            // 1-unit nudge.
            if (ControlSymbolFont.Height < rect.Height)
            {
                rect.Y += (rect.Height - ControlSymbolFont.Height) / 2;
            }
            rect.Y += 1;
            rect.Height -= 2;
            // A square of side width/2 + 1, placed 3 right and 2 above the glyph area, is painted
            // white first and cut to the clip area, so no part of it is drawn outside clip.
            RectangleF backgroundRect = new RectangleF(rect.X + 3, rect.Y - 2, rect.Width / 2 + 1, rect.Width / 2 + 1);
            backgroundRect.Intersect(clip);
            g.FillRectangle(Brushes.White, backgroundRect.X, backgroundRect.Y, backgroundRect.Width, backgroundRect.Height);
            sf.Alignment = StringAlignment.Center;
            // Four glyphs are layered in this order, each over the previous one in its own colour,
            // and a fifth only when checked; changing the order changes which colour ends up on
            // top.
            g.DrawString(CheckBoxSymbols[4], ControlSymbolFont, Brushes.LightGray, rect, sf);
            g.DrawString(CheckBoxSymbols[2], ControlSymbolFont, Brushes.White, rect, sf);
            g.DrawString(CheckBoxSymbols[3], ControlSymbolFont, Brushes.Black, rect, sf);
            g.DrawString(CheckBoxSymbols[1], ControlSymbolFont, Brushes.Gray, rect, sf);
            if (isChecked)
            {
                g.DrawString(CheckBoxSymbols[0], ControlSymbolFont, Brushes.Black, rect, sf);
            }
        }

        /// <summary>
        /// Glyph strings in ControlSymbolFont, indexed 0 to 4 by DrawCheckBox; index 0 is drawn
        /// only when checked.
        /// </summary>
        private static string[] CheckBoxSymbols = new string[] { "b", "c", "d", "e", "f" };

        ///<summary>
        ///Draws a combobox on the specified graphics and returns the rectangle of the cell excluding the combobox part drew.
        ///</summary>
        ///<param name="g">The graphic</param>
        ///<param name="rect">The rectangle</param>
        static public RectangleF DrawComboBox(PdfGraphics g, RectangleF rect)
        {
            // Returns an empty rectangle for a null surface; otherwise draws a sunken frame with a
            // drop-down button at its right edge and returns the space left for cell text.
            if (g == null)
            {
                return RectangleF.Empty;
            }
            float buttonWidth = 15;
            int borderWidth = 1;
            DrawControlBorder(g, rect, borderWidth, Color.Gray, Color.White);
            rect.Inflate(-borderWidth, -borderWidth);
            DrawControlBorder(g, rect, borderWidth, Color.Black, Color.LightGray);
            rect.Inflate(-borderWidth, -borderWidth);
            // The button is 15 wide, or narrower when the inner area is; with no positive width no
            // button is drawn.
            buttonWidth = Math.Min(buttonWidth, rect.Width);
            if (buttonWidth > 0)
            {
                RectangleF buttonRect = new RectangleF(rect.Right - buttonWidth, rect.Top, buttonWidth, rect.Height);
                // With PDF_SMART_DISTANCE at 0 this inflation leaves the button rectangle
                // unchanged.
                buttonRect.Inflate(-PDF_SMART_DISTANCE, -PDF_SMART_DISTANCE);
                DrawControlBorder(g, buttonRect, borderWidth, ControlBackColor, Color.Black);
                buttonRect.Inflate(-borderWidth, -borderWidth);
                DrawControlBorder(g, buttonRect, borderWidth, Color.White, Color.Gray);
                buttonRect.Inflate(-borderWidth, -borderWidth);
                using (SolidBrush backBrush = new SolidBrush(ControlBackColor))
                {
                    g.FillRectangle(backBrush, buttonRect.X, buttonRect.Y, buttonRect.Width, buttonRect.Height);
                }
                {
                    StringFormat sf = new StringFormat();
                    sf.Alignment = StringAlignment.Center;
                    sf.LineAlignment = StringAlignment.Center;
                    sf.FormatFlags |= StringFormatFlags.NoWrap;
                    // The drop-down glyph is shifted 1 right and 3 down within the button before
                    // being centred.
                    buttonRect.X += 1;
                    buttonRect.Y += 3;
                    DrawText(g, DropDownButtonSymbol, ControlSymbolFont, sf, ControlForeColor, buttonRect, HotkeyPrefix.None);
                }
            }
            // Removes the button plus one border unit from the inner area: a 100-wide rectangle is
            // 96 inside the two borders and 96 - 16 = 80 is returned.
            rect.Width -= buttonWidth + borderWidth;
            return rect;
        }

        ///<summary>
        ///Draws a radio button with the specified attributes on the specified graphics.
        ///</summary>
        ///<param name="g">The graphic</param>
        ///<param name="rect">The rect</param>
        ///<param name="isChecked">The bool value to indicate if button is checked</param>
        ///<param name="clip">The area to paint</param>
        static public void DrawRadioButton(PdfGraphics g, RectangleF rect, bool isChecked, RectangleF clip)
        {
            if (g == null)
            {
                return;
            }
            // Near line alignment keeps the glyphs at the top of the shifted rectangle.
            StringFormat sf = new StringFormat();
            sf.LineAlignment = StringAlignment.Near;
            if (ControlSymbolFont.Height < rect.Height)
            {
                rect.Y += (rect.Height - ControlSymbolFont.Height) / 2;
            }
            rect.Y += 2;
            rect.Height -= 2;
            // Unlike the check box, the white circle behind the button is drawn only when it lies
            // wholly inside clip, never cut to it.
            RectangleF backgroundRect = new RectangleF(rect.X + 1, rect.Y - 2, rect.Width / 2 + 1, rect.Width / 2 + 1);
            if (clip.Contains(backgroundRect))
            {
                g.FillEllipse(Brushes.White, backgroundRect.X, backgroundRect.Y, backgroundRect.Width, backgroundRect.Height);
            }
            // Same layering as the check box: four glyphs in fixed order and colours, the fifth
            // only when checked.
            g.DrawString(RadioButtonSymbols[4], ControlSymbolFont, Brushes.LightGray, rect, sf);
            g.DrawString(RadioButtonSymbols[2], ControlSymbolFont, Brushes.White, rect, sf);
            g.DrawString(RadioButtonSymbols[3], ControlSymbolFont, Brushes.Black, rect, sf);
            g.DrawString(RadioButtonSymbols[1], ControlSymbolFont, Brushes.Gray, rect, sf);
            if (isChecked)
            {
                g.DrawString(RadioButtonSymbols[0], ControlSymbolFont, Brushes.Black, rect, sf);
            }
        }

        /// <summary>
        /// Glyph strings in ControlSymbolFont, indexed 0 to 4 by DrawRadioButton; index 0 is drawn
        /// only when checked.
        /// </summary>
        static private string[] RadioButtonSymbols = new string[] { "i", "j", "k", "l", "m" };

        /// <summary>
        /// Glyph drawn in ControlSymbolFont on the combo box button.
        /// </summary>
        static private readonly string DropDownButtonSymbol = "6";
        /// <summary>
        /// Default fill for buttons and the combo box button, also used when DrawButton gets an
        /// empty back colour.
        /// </summary>
        static private Color ControlBackColor = Color.FromArgb(212, 208, 200);
        static private Color ControlForeColor = Color.Black;

        ///<summary>
        ///Draws a note with the specified text and attributes on the specified graphics.
        ///</summary>
        ///<param name="font">The specified font</param>
        ///<param name="note">The specified note string</param>
        ///<param name="g">The graphic</param>
        ///<param name="rect">The specified rect</param>
        ///<param name="zoomFactor">The zoom factor</param>
        static public void DrawNote(PdfGraphics g, RectangleF rect, string note, System.Drawing.Font font, float zoomFactor)
        {
            if (g == null)
            {
                return;
            }
            // A null or empty note draws nothing.
            if (note != null && note.Length > 0)
            {
                // The note box sits 10 units right and 10 below the cell's top-right corner,
                // scaled by zoom: at zoom 2 it is 20 and the font size doubles.
                float offset = 10 * zoomFactor;
                if (zoomFactor != 1)
                {
                    font = new System.Drawing.Font(font.FontFamily, font.Size * zoomFactor);
                }
                // The box is exactly the measured size of the note text at the scaled font.
                RectangleF noteRect = new RectangleF(new PointF(rect.Right + offset, rect.Top + offset), InternalGDIPlusGraphics.MeasureString(note, font));
                using (Pen penNote = new Pen(Color.Black))
                {
                    penNote.EndCap = LineCap.ArrowAnchor;
                    // The line runs from the box's top-left to the cell's top-right corner; the
                    // ArrowAnchor cap makes DrawLine put the arrowhead at the cell corner.
                    DrawLine(g, penNote, noteRect.Left, noteRect.Top, rect.Right, rect.Top);
                }
                // Fill, then border, then text, so the border and text are not covered by the
                // background.
                g.FillRectangle(Brushes.Cornsilk, noteRect);
                g.DrawRectangle(Pens.Black, noteRect.X, noteRect.Y, noteRect.Width, noteRect.Height);
                using (StringFormat sf = new StringFormat())
                {
                    DrawText(g, note, font, sf, Color.Black, noteRect, HotkeyPrefix.None);
                }
            }
        }

    }
}
