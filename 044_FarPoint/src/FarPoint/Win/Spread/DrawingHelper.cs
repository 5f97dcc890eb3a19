/*
 * Provides static drawing helpers that render cell borders, styled lines, wrapped text, buttons
 * and tooltips onto a PdfGraphics surface, plus unit conversion, text measurement and GIF palette
 * transparency, followed by the Action base types and a keyed ActionMap. Each drawing helper
 * returns at once when the target graphics is null, and most of them build on a few shared
 * primitives: Draw3DBorder for bevels, DrawStyledLine for lines, and DrawWrappedText for text.
 * Text is measured on one lazily created 96-dpi bitmap Graphics that all callers share, while the
 * surface is only drawn on. ActionMap keeps key/Action pairs in a list and falls back to a parent
 * map chain when a key is not bound locally.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using FarPoint.PDF;
using System.Runtime.InteropServices;
using System.Text;
using System.Drawing.Drawing2D;
using System.IO;
using System.Collections;
using System.Drawing.Text;

internal class DrawingHelper
{
    /// <summary>
    /// Created on first read of MeasureGraphics and reused by every later measurement.
    /// </summary>
    private static System.Drawing.Graphics measureGraphics;
    /// <summary>
    /// Zero, so the Inflate call in DrawRightButton currently leaves the button rectangle
    /// unchanged.
    /// </summary>
    public readonly static float BorderInset = 0;
    public static System.Drawing.Color ShadowColor = System.Drawing.Color.Gray;
    public static System.Drawing.Color HighlightColor = System.Drawing.Color.White;
    public const int StateZero = 0;
    public const int StateOne = 1;
    public const int StateTwo = 2;
    /// <summary>
    /// A negative value means the DPI has not been read yet; DpiX replaces it on first access and
    /// then keeps the cached value.
    /// </summary>
    private static float dpiX = -1;
    private static float dpiY = -1;
    /// <summary>
    /// MakeTransparentGif compares palette entries against this exact ARGB value to find the colour
    /// to make transparent.
    /// </summary>
    public static System.Drawing.Color TransparentColor = System.Drawing.Color.FromArgb(255, 255, 255, 204);
    public static readonly System.Drawing.Font ButtonSymbolFont = new System.Drawing.Font("Marlett", 9);
    public static readonly System.Drawing.Font UiFont = new System.Drawing.Font("Tahoma", 9);
    /// <summary>
    /// The entries are Marlett glyph letters; DrawGlyphButton draws indexes 5, 4, 2, 3 and 1 on top
    /// of each other in different colours, and index 0 only when the button is pressed.
    /// </summary>
    private static string[] glyphButtonSymbols = new string[] {"b", "c", "d", "e", "f", "g"};
    /// <summary>
    /// Counterpart of glyphButtonSymbols used by DrawDisabledGlyphButton, in the same index order
    /// and with the same layering.
    /// </summary>
    private static string[] disabledGlyphSymbols = new string[] {"i", "j", "k", "l", "m", "n"};
    private readonly static string rightButtonSymbol = "6";
    private static System.Drawing.Color controlLightColor = System.Drawing.SystemColors.ControlLight;
    private static System.Drawing.Color controlColor = System.Drawing.SystemColors.Control;
    private static System.Drawing.Color controlDarkDarkColor = System.Drawing.SystemColors.ControlDarkDark;
    /// <summary>
    /// Base button width in pixels at scale factor 1; DrawRightButton multiplies it by the factor,
    /// so a factor of 2 gives a 30-pixel button.
    /// </summary>
    public const float ButtonWidthScale = 15f;

    /// <summary>
    /// Fills rect with a colour made by ANDing each ARGB channel of background and foreground. For
    /// example, R 200 &amp; 15 = 8 and B 50 &amp; 240 = 48.
    /// </summary>
    public static void FillMaskedRectangle(PdfGraphics g, Rectangle rect, Color background, Color foreground)
    {
        if (g == null)
        {
            return;
        }

        RectangleF rect1 = rect;
        // Shifts the fill by half a unit up and left, so its edges line up with pixel boundaries
        // the same way the 0.5-offset border lines in Draw3DBorder do.
        rect1.Offset(-0.5f, -0.5f);

        {
            System.Drawing.Color color = System.Drawing.Color.FromArgb(background.A & foreground.A, background.R & foreground.R, background.G & foreground.G, background.B & foreground.B);
            System.Drawing.Brush brush = new System.Drawing.SolidBrush(color);
            g.FillRectangle(brush, rect1);
            brush.Dispose();
        }
    }
    /// <summary>
    /// Fills the rectangle with one colour; the brush exists only for this call and is disposed
    /// right after.
    /// </summary>
    public static void FillSolidRectangle(PdfGraphics g, RectangleF rect, Color color)
    {
        if (g == null)
        {
            return;
        }

        RectangleF rect1 = rect;

        System.Drawing.Brush brush = new System.Drawing.SolidBrush(color);
        g.FillRectangle(brush, rect1);
        brush.Dispose();

    }
    /// <summary>
    /// Draws a filled triangle at (x2, y2) when the pen ends in ArrowAnchor, because the PDF
    /// surface does not draw line caps; for any other end cap nothing is drawn.
    /// </summary>
    private static void DrawArrowHead(PdfGraphics g, Pen pen, float x1, float y1, float x2, float y2)
    {
        if (g == null)
        {
            return;
        }

        if (pen.EndCap == LineCap.ArrowAnchor)
        {
            //Do this manually as PdfGraphics has no support for arrowheads
            float arrowSize = 2f;
            // The template triangle has its tip at the origin and its base two units along +x, so
            // after rotation the base trails behind the tip, back along the line.
            PointF[] points = new System.Drawing.PointF[]{new PointF(0, 0), new PointF(arrowSize, arrowSize),   new PointF(arrowSize, -arrowSize)};

            // Calculate the length of the part to be used as the arrow head.
            double xportion = x1 - x2;
            double yportion = y1 - y2;
            double lineLength = System.Math.Sqrt(xportion*xportion + yportion*yportion);

            // Calculate the rotation within the unit circle
            double tempDegree = yportion/lineLength;
            double degree = System.Math.Asin(tempDegree)*180/System.Math.PI;

            // Worked case: for a line (0,0)->(10,0), xportion is -10 and the Asin result is 0, so
            // degree becomes 180. The template points (0,0),(2,2),(2,-2) rotate to
            // (0,0),(-2,-2),(-2,2) and translate to tip (10,0) with the base at x=8.
            if (xportion < 0)
            {
                degree = 180-degree;
            }

            // Apply the rotation
            Matrix matrix = new Matrix();
            matrix.Rotate((float)degree);
            matrix.TransformPoints(points);
            // Reset clears the rotation so the next step applies only the translation to points
            // that are already rotated.
            matrix.Reset();

            // Apply the translation
            matrix.Translate(x2, y2);
            matrix.TransformPoints(points);

            // The brush made here for the pen colour is never disposed within this method.
            g.FillPolygon(new SolidBrush(pen.Color), points);

            matrix.Dispose();
        }
    }
    /// <summary>
    /// Draws the arrow head first, then rescales any dash pattern, and finally either splits the
    /// line into compound bands or draws it as a single line.
    /// </summary>
    public static void DrawStyledLine(PdfGraphics g, Pen pen, float x1, float y1, float x2, float y2)
    {
        if (g == null)
        {
            return;
        }

        // The arrow head is placed at the exact (x2, y2) endpoint, before any compound banding
        // moves x1 or y1.
        DrawArrowHead(g, pen, x1, y1, x2, y2);
        ScaleDashPattern(pen);

        // Non-identity transformation matrices break compound arrays
        // emulate their behavior if this happens
        if (pen.Transform.IsIdentity && pen.CompoundArray != null && pen.CompoundArray.Length > 0)
        {
            DrawCompoundLine(g, pen, x1, y1, x2, y2);
        }
        else
        {
            g.DrawLine(pen, x1, y1, x2, y2);
        }
    }
    /// <summary>
    /// Turns the pen's dash lengths into absolute lengths by multiplying them by the pen width, for
    /// example {3,1} at width 2 becomes {6,2}. The caller's pen is changed in place, so each call
    /// on the same pen multiplies again.
    /// </summary>
    private static void ScaleDashPattern(Pen pen)
    {
        if (pen.DashStyle == DashStyle.Solid)
            return;

        // Sets the style to Custom before the pattern is replaced, so the scaled array is what the
        // surface uses.
        pen.DashStyle = DashStyle.Custom;
        if (pen.DashPattern != null)
        {
            float[] newPattern = new float[pen.DashPattern.Length];
            for (int x = 0; x < pen.DashPattern.Length; x++)
            {
                newPattern[x] = pen.DashPattern[x] * pen.Width;
            }
            pen.DashPattern = newPattern;
        }
    }
    /// <summary>
    /// Splits a thick pen into separate solid strokes, one per filled band of its CompoundArray,
    /// and handles only horizontal and vertical lines. Any line it cannot emulate is drawn with the
    /// original pen.
    /// </summary>
    private static void DrawCompoundLine(PdfGraphics g, Pen pen, float x1, float y1, float x2, float y2)
    {
        float width = pen.Width;
        float[] profile = pen.CompoundArray;

        bool emulate = false;
        float[] values = null;

        bool startIsOdd = true;

        // A profile that already runs from 0 to 1 is used as it is. Otherwise a leading 0 is
        // inserted when the first value is above 0, and startIsOdd is cleared so the first band
        // becomes a gap rather than a stroke.
        if (profile[0] == 0 && profile[profile.Length - 1] == 1)
        {
            values = profile;
        }
        else
        {
            ArrayList alist = new ArrayList();
            alist.AddRange(profile);
            if (profile[0] > 0)
            {
                alist.Insert(0, 0f);
                startIsOdd = false;
            }
            values = new float[alist.Count];
            alist.CopyTo(values);
        }

        float total = 0;

        // Two boundaries describe a single band, which is emulated directly.
        if (values.Length == 2)
        {
            emulate = true;
        }
        else if (values.Length > 2)
        {
            // The differences sum to values[last] - values[0], so with the leading 0 this total
            // reaches about 1 only when the profile ends at 1.
            for (int n = values.Length - 1; n > 0; n--)
            {
                total += values[n] - values[n - 1];
            }
        }

        if (!emulate && total >= 0.99f && total <= 1.01f)
        {
            emulate = true;
        }

        if (!emulate)
        {
            g.DrawLine(pen, x1, y1, x2, y2);
            return;
        }

        // Blocky pen shapes only are supported in PDF's, which we can only fill with a solid brush.
        // Also other fill types (gradient, etc.) don't support odd pen widths
        // We must emulate this by creating dotted lines using multiple pens of different sizes.

        Pen newPen = new Pen(pen.Color);
        newPen.DashCap = pen.DashCap;
        newPen.DashOffset = pen.DashOffset;
        newPen.DashStyle = pen.DashStyle;
        newPen.EndCap = pen.EndCap;
        newPen.LineJoin = pen.LineJoin;
        newPen.MiterLimit = pen.MiterLimit;
        newPen.StartCap = pen.StartCap;

        newPen.Alignment = PenAlignment.Center;

        // widths[n] holds how many whole pixels of the ceiling pen width fall into band n, the
        // span between values[n] and values[n+1].
        int[] widths = new int[values.Length - 1];

        float inc = 1 / pen.Width;

        int penWidth = (int)Math.Ceiling(pen.Width);
        int num = 0;

        // Each pixel row i sits at fraction i / width across the pen. The row goes to the current
        // band until the band's upper boundary is no longer past that fraction by more than 0.01,
        // and then the next band starts. For example, at width 3 with profile {0, 0.33, 0.67, 1},
        // rows 0, 1 and 2 land in bands 0, 1 and 2, which gives widths {1,1,1}.
        for (int i = 0; i < penWidth; i++)
        {
            if (i == 0)
            {
                widths[num] += 1;
            }
            else
            {
                float num2 = i * inc;
                if (values[num + 1] > num2 + 0.01f)
                {
                    widths[num] += 1;
                }
                else
                {
                    // The band index stops at the last band, so rows left over from rounding up
                    // the width all go to the last band instead of running past the end of the
                    // array.
                    if (num < widths.Length - 1)
                    {
                        num++;
                    }
                    widths[num] += 1;
                }
            }
        }

        // A vertical line: bands are laid side by side along x, starting half a pen width left of
        // the centre plus one. For width 3 that start is x1 - 0.5.
        if (x1 == x2 && y1 != y2)
        {
            x1 -= (pen.Width / 2) - 1;

            if (startIsOdd)
            {
                for (int n = 0; n < widths.Length; n++)
                {
                    if (n % 2 == 0)
                    {
                        newPen.Width = widths[n];
                        g.DrawLine(newPen, x1, y1, x1, y2);
                        x1 += widths[n];
                    }
                    else
                    {
                        x1 += widths[n];
                    }
                }
            }
            else
            {
                for (int n = 0; n < widths.Length; n++)
                {
                    if (n % 2 == 0)
                    {
                        x1 += widths[n];
                    }
                    else
                    {
                        newPen.Width = widths[n];
                        g.DrawLine(newPen, x1, y1, x1, y2);
                        x1 += widths[n];
                    }
                }
            }
        }
        else if (x1 != x2 && y1 == y2)
        {
            // A horizontal line, handled the same way as the vertical case but with the bands
            // stacked along y.
            y1 -= ((pen.Width / 2) - 1);

            if (startIsOdd)
            {
                for (int n = 0; n < widths.Length; n++)
                {
                    if (n % 2 == 0)
                    {
                        newPen.Width = widths[n];
                        g.DrawLine(newPen, x1, y1, x2, y1);
                        y1 += widths[n];
                    }
                    else
                    {
                        y1 += widths[n];
                    }
                }
            }
            else
            {
                for (int n = 0; n < widths.Length; n++)
                {
                    if (n % 2 == 0)
                    {
                        y1 += widths[n];
                    }
                    else
                    {
                        newPen.Width = widths[n];
                        g.DrawLine(newPen, x1, y1, x2, y1);
                        y1 += widths[n];
                    }
                }
            }
        }
        else
        {
            // Diagonal or zero-length lines cannot be split into axis-aligned bands, so they are
            // drawn with the original pen.
            g.DrawLine(pen, x1, y1, x2, y2);
        }
        newPen.Dispose();
    }
    /// <summary>
    /// Draws text inside rect, wrapping each line by hand at spaces to fit the width. Each wrapped
    /// part is drawn in its own slot, one line-height tall, going downward; line breaks in s begin
    /// new lines, and a '\r' is discarded.
    /// </summary>
    public static void DrawWrappedText(PdfGraphics g, string s, Font font, StringFormat format, Color foreColor, RectangleF rect, HotkeyPrefix hotKeyPrefix)
    {
        if (g == null)
        {
            return;
        }

        if (s == null || s == string.Empty)
            return;

        System.Drawing.Brush brush = new SolidBrush(foreColor);

        int charactersFitted;
        int linesFilled;
        Size sizeInt;

        SizeF sizef = DrawingHelper.MeasureGraphics.MeasureString(s, font, rect.Size, format, out charactersFitted, out linesFilled);
        sizeInt = Size.Ceiling(sizef);

        linesFilled = linesFilled == 0 ? 1 : linesFilled;

        switch (format.LineAlignment)
        {
            // For Center, the layout box is moved so the text block sits around the rectangle's
            // vertical middle. With height 40 and measured height 15, Top moves by 20 - 7.5 = 12.5
            // and the height becomes 27.5.
            case System.Drawing.StringAlignment.Center:
                rect = new RectangleF(rect.X, rect.Top + (float)Math.Ceiling(rect.Height / 2f) - sizef.Height / 2,
                    rect.Width, rect.Height - (rect.Height - sizef.Height) / 2);
                break;
            // For Far, the box is moved down so its bottom matches the rectangle's bottom. With
            // height 40 and rounded text height 15, Top moves by 25 and the height becomes 15.
            case System.Drawing.StringAlignment.Far:
                rect = new RectangleF(rect.X, rect.Top + (rect.Height - sizeInt.Height), rect.Width,
                    rect.Height - (rect.Height - sizeInt.Height));
                break;
            case System.Drawing.StringAlignment.Near:
                break;
        }

        rect = Rectangle.Ceiling(rect);

        bool wordWrap = (format.FormatFlags & StringFormatFlags.NoWrap) == 0;

        s = s.Replace("\r", "");

        StringReader sreader = new StringReader(s);
        string line;
        // Each slot is as tall as the rounded total text height divided by the line count, for
        // example 30 / 2 = 15.
        RectangleF lineRect = new RectangleF(rect.Location, new SizeF(rect.Width, (float)(((float)sizeInt.Height / (float)linesFilled))));

        while ((line = sreader.ReadLine()) != null)
        {
            if (wordWrap)
            {
                // Grows the prefix one character at a time until its floored measured width is
                // wider than the slot. The loop then breaks after the last space, or one character
                // earlier if no space exists, and starts over on the rest of the line.
                for (int i = 1; i <= line.Length; i++)
                {
                    string part = line.Substring(0, i);

                    float wd = (float)Math.Floor(DrawingHelper.MeasureGraphics.MeasureString(part, font, PointF.Empty, format).Width);
                    if (wd > lineRect.Width)
                    {
                        bool found = false;

                        if (line[i - 1] != ' ') // this is the typical case...
                        {
                            // look for something to break on...
                            for (int k = i - 1; k >= 0; k--)
                            {
                                if (line[k] == ' ')
                                {
                                    i = k + 1;
                                    found = true;
                                    break;
                                }
                            }
                        }
                        // With no space to break on, the line is cut before the character that
                        // overflowed. A single character that is already too wide stays alone on
                        // its line, so the loop still moves forward.
                        if ((!found) && (i > 1))
                            i--; // no better place to break this is a hard break

                        part = line.Substring(0, i);
                        line = line.Substring(i);
                        // Setting i to 0 lets the loop increment restart the prefix at length 1 on
                        // the remaining text.
                        i = 0;

                        // Slots outside the adjusted rectangle are not drawn, but they still move
                        // down, so the lines that follow keep their positions.
                        if (rect.IntersectsWith(lineRect))
                            if (hotKeyPrefix == HotkeyPrefix.None)
                                g.DrawString(part, font, brush, lineRect, format);
                            else
                                DrawStringWithPrefix(g, part, font, brush, lineRect, format, hotKeyPrefix);

                        lineRect.Offset(0, lineRect.Height);
                    }
                }
            }

            if (rect.IntersectsWith(lineRect))
                if (hotKeyPrefix == HotkeyPrefix.None)
                    g.DrawString(line, font, brush, lineRect, format);
                else
                    DrawStringWithPrefix(g, line, font, brush, lineRect, format, hotKeyPrefix);

            lineRect.Offset(0, lineRect.Height);
        }

        brush.Dispose();
    }
    /// <summary>
    /// Returns the width of the bounding box that MeasureCharacterRanges reports for one character
    /// range of s. The range's second argument is a length, so callers pass (0, count) to measure
    /// the first count characters.
    /// </summary>
    private static float MeasureCharWidth(string s, int start, int end, Graphics graphics, StringFormat format, Font font, RectangleF rect)
    {
        CharacterRange[] ranges = new CharacterRange[1];
        ranges[0] = new CharacterRange(start, end);
        // This replaces any measurable ranges already set on the caller's StringFormat.
        format.SetMeasurableCharacterRanges(ranges);
        Region[] sregions = new Region[] { null };
        sregions = graphics.MeasureCharacterRanges(s, font, rect, format);
        return sregions[0].GetBounds(graphics).Width;
    }
    /// <summary>
    /// Draws s piece by piece, using '&amp;' as a mnemonic marker: "&amp;&amp;" draws one '&amp;',
    /// "&amp;x" draws x (underlined when the prefix mode is Show), and a '&amp;' at the end is
    /// dropped. For example, "Sa&amp;ve" draws "Sa", then an underlined "v", then "e", each
    /// starting where the previous piece ended.
    /// </summary>
    private static void DrawStringWithPrefix(PdfGraphics g, string s, Font font, System.Drawing.Brush brush, RectangleF rect, StringFormat format, HotkeyPrefix hotKeyPrefix)
    {
        //Draws the string, indenting appropriately wherever the designated prefix appears.

        float xPos, yPos;
        float pos = 0f;

        xPos = rect.X;
        yPos = rect.Y;

        //Don't clip yet
        RectangleF newRect = new RectangleF(rect.X, rect.Y, rect.Width, rect.Height);

        string substr = string.Empty;
        StringBuilder rest = new StringBuilder(s);
        Region originalClip = g.Clip;
        Region newClip = new Region(newRect);
        newClip.Intersect(originalClip);
        g.Clip = newClip;

        while (true)
        {
            substr = rest.ToString();

            if (substr == String.Empty)
            {
                break;
            }

            // If there are no prefix chars in the reminder, just draw it and stop
            int prefixLoc = substr.IndexOf('&');
            if (prefixLoc == -1)
            {
                g.DrawString(substr, font, brush, (xPos + pos), yPos, format);
                break;
            }

            // Print out everything before the prefix char
            if (prefixLoc > 0)
            {
                substr = substr.Substring(0, prefixLoc);
                g.DrawString(substr, font, brush, (xPos + pos), yPos, format);

                // Update how much we printed and where the current position is
                pos = pos + (int)MeasureCharWidth(rest.ToString(), 0, prefixLoc,
                    MeasureGraphics, format, font, newRect);
                rest.Remove(0, prefixLoc);
            } // if

            // If the string is not long enough for there to be a char after the prefix,
            // stop altogether (the prefix itself will be stripped automatically)
            if (rest.Length <= 1)
            {
                break;
            }

            // Any double prefixes (&&) print as a single prefix char
            if (rest[1] == '&')
            {
                g.DrawString("&", font, brush, (xPos + pos), yPos, format);
                // First the leading '&' is removed, so measuring range (0,1) measures the '&' that
                // is drawn; then that character is removed as well.
                rest.Remove(0, 1);

                pos = pos + (int)MeasureCharWidth(rest.ToString(), 0, 1, MeasureGraphics, format, font, newRect);
                rest.Remove(0, 1);
            }
            else
            {
                // This is a hotkey prefix

                // Change to underline
                Font newFont = hotKeyPrefix == HotkeyPrefix.Show ? new Font(font.Name, font.Size, font.Style | FontStyle.Underline) : font;

                // Print the next char
                g.DrawString(rest[1].ToString(), newFont, brush, (xPos + pos), yPos, format);
                // The same two-step removal as above: take out the marker, measure the drawn
                // character, then take that character out.
                rest.Remove(0, 1);

                // Calculate the length of the printed char and adjust the position accordingly
                pos = pos + (int)MeasureCharWidth(rest.ToString(), 0, 1, MeasureGraphics, format, newFont, newRect);
                rest.Remove(0, 1);
            } // if..else
        } // while

        g.Clip = originalClip;
        newClip.Dispose();
    }

    /// <summary>
    /// Fills a pie segment with a brush in the pen's colour; the pen's width and style are not
    /// used.
    /// </summary>
    public static void FillPieSlice(PdfGraphics g, Pen pen, float x, float y, float width, float height, float startAngle, float sweepAngle)
    {
        if (g == null)
        {
            return;
        }

        g.FillPie(new SolidBrush(pen.Color), x, y, width, height, startAngle, sweepAngle);
    }
    /// <summary>
    /// Lazily creates a 1x1 bitmap set to 96 dpi and keeps a Graphics on it, so text measurements
    /// do not depend on the output surface's resolution.
    /// </summary>
    public static System.Drawing.Graphics MeasureGraphics
    {
        get
        {
            if (measureGraphics == null)
            {
                System.Drawing.Bitmap temp = new System.Drawing.Bitmap(1, 1);
                temp.SetResolution(96, 96);
                measureGraphics = System.Drawing.Graphics.FromImage(temp);
            }
            return measureGraphics;

        }
    }
    /// <summary>
    /// Measures text on the shared 96-dpi Graphics with no layout limit.
    /// </summary>
    internal static System.Drawing.SizeF MeasureText(string text, System.Drawing.Font font)
    {
        return DrawingHelper.MeasureGraphics.MeasureString(text, font);
    }
    /// <summary>
    /// Measures with the text wrapped to the given maximum width.
    /// </summary>
    internal static System.Drawing.SizeF MeasureTextByChars(string text, System.Drawing.Font font, int width)
    {
        return DrawingHelper.MeasureGraphics.MeasureString(text, font, width);
    }
    /// <summary>
    /// Measures with the text laid out inside the given area.
    /// </summary>
    internal static System.Drawing.SizeF MeasureTextInSize(string text, System.Drawing.Font font, System.Drawing.SizeF area)
    {
        return DrawingHelper.MeasureGraphics.MeasureString(text, font, area);
    }
    /// <summary>
    /// Re-encodes a paletted image as a GIF in which the palette entry equal to TransparentColor is
    /// fully transparent. If no entry matches, the input stream itself is returned; otherwise a new
    /// stream is returned.
    /// </summary>
    public static MemoryStream MakeTransparentGif(MemoryStream stream)
    {
        int backColor = TransparentColor.ToArgb();
        System.Drawing.Bitmap oldBitmap = new System.Drawing.Bitmap(stream);
        using (oldBitmap)
        {
            System.Drawing.Bitmap newBitmap = new System.Drawing.Bitmap(oldBitmap.Width, oldBitmap.Height, oldBitmap.PixelFormat);
            using (newBitmap)
            {
                ColorPalette oldPalette = oldBitmap.Palette;
                ColorPalette newPalette = newBitmap.Palette;
                int idx = 0;
                int transIdxBeforePalletChange = -1;
                // Copies every entry at full alpha. When several entries equal TransparentColor,
                // the last one found is the one made transparent.
                foreach (Color color in oldPalette.Entries)
                {
                    newPalette.Entries[idx] = System.Drawing.Color.FromArgb(255, color);

                    if (color.ToArgb() == backColor)
                    {
                        transIdxBeforePalletChange = idx;
                    }

                    idx++;
                }

                if (-1 == transIdxBeforePalletChange)
                {
                    // Not found, no transparent. Return old one.

                    return stream;
                }

                newPalette.Entries[transIdxBeforePalletChange] = System.Drawing.Color.FromArgb(0, TransparentColor);
                // The palette must be assigned back to the bitmap; changes made only to the
                // entries of the retrieved copy are not applied.
                newBitmap.Palette = newPalette;

                System.Drawing.Rectangle rect = new System.Drawing.Rectangle(0, 0, oldBitmap.Width, oldBitmap.Height);
                System.Drawing.Imaging.BitmapData oldBitmapData = oldBitmap.LockBits(rect, System.Drawing.Imaging.ImageLockMode.ReadOnly, oldBitmap.PixelFormat);
                System.Drawing.Imaging.BitmapData newBitmapData = newBitmap.LockBits(rect, System.Drawing.Imaging.ImageLockMode.WriteOnly, newBitmap.PixelFormat);

                // The pixel indexes are copied unchanged, row padding included, because both
                // bitmaps share the same size and pixel format and only the palette differs.
                byte[] newBits = new byte[oldBitmapData.Stride * oldBitmapData.Height];
                Marshal.Copy(oldBitmapData.Scan0, newBits, 0, newBits.Length);
                Marshal.Copy(newBits, 0, newBitmapData.Scan0, newBits.Length);
                newBitmap.UnlockBits(newBitmapData);
                oldBitmap.UnlockBits(oldBitmapData);
                newBitmapData = null;
                oldBitmapData = null;

                // Convert newBitmap to images
                MemoryStream st = new MemoryStream();
                newBitmap.Save(st, ImageFormat.Gif);

                return st;
            }

        }
    }

    /// <summary>
    /// Converts along no particular axis (direction 0), so any conversion to or from Pixel throws;
    /// ConvertUnitVertical passes 1 to use the vertical DPI.
    /// </summary>
    public static float ConvertUnit(float value, GraphicsUnit src, GraphicsUnit dst)
    {
        return (float)ConvertUnitWithDirection(value, src, dst, 0);
    }

    public static double ConvertUnitDouble(double value, GraphicsUnit src, GraphicsUnit dst)
    {
        return ConvertUnitWithDirection(value, src, dst, 0);
    }
    /// <summary>
    /// Converts by going through inches. dim 2 selects DpiX and dim 1 selects DpiY for Pixel units;
    /// other units ignore dim. For example, 10 mm becomes 10 * 5 / 127 = 0.394 in, which is 28.35
    /// points.
    /// </summary>
    public static double ConvertUnitWithDirection(double value, GraphicsUnit src, GraphicsUnit dst, int dim)
    {
        // Equal units return the value unchanged, even Pixel with dim 0, which would otherwise
        // throw.
        if (src == dst)
        {
            return value;
        }

        double inches = ToInches(value, src, dim);

        return FromInches(inches, dst, dim);
    }

    private static double ToInches(double value, GraphicsUnit unit, int dim)
    {
        switch (unit)
        {
            case GraphicsUnit.Display:
                // Display is taken as 1/100 inch, Document as 1/300 inch and Point as 1/72 inch.
                return value / 100.0;
            case GraphicsUnit.Document:
                return value / 300.0;
            case GraphicsUnit.Inch:
                return value;
            case GraphicsUnit.Millimeter:
                // 5/127 is 1/25.4, the number of inches in a millimetre.
                return value * 5.0 / 127.0;
            case GraphicsUnit.Pixel:
                if (dim == 2)
                {
                    return value / DpiX;
                }
                if (dim == 1)
                {
                    return value / DpiY;
                }
                throw new ArithmeticException(ErrorMessages._a.GetString("RalraNo.ValueDirectionRequired"));
            case GraphicsUnit.Point:
                return value / 72.0;
            case GraphicsUnit.World:
                // World units are scaled by 0.75 and then treated as points, so 96 World units
                // give 72 points, which is 1 inch.
                return value * (0.0075 / 0.01) / 72.0;
            default:
                throw new ArgumentException(ErrorMessages._a.GetString("RalraNo.InvalidInput"));
        }
    }

    private static double FromInches(double value, GraphicsUnit unit, int dim)
    {
        switch (unit)
        {
            case GraphicsUnit.Display:
                return value * 100.0;
            case GraphicsUnit.Document:
                return value * 300.0;
            case GraphicsUnit.Inch:
                return value;
            case GraphicsUnit.Millimeter:
                return value * 127.0 / 5.0;
            case GraphicsUnit.Pixel:
                if (dim == 2)
                {
                    return value * DpiX;
                }
                if (dim == 1)
                {
                    return value * DpiY;
                }
                throw new ArithmeticException(ErrorMessages._a.GetString("RalraNo.ValueDirectionRequired"));
            case GraphicsUnit.Point:
                return value * 72.0;
            case GraphicsUnit.World:
                // The exact inverse of the World case in ToInches, so a round trip returns the
                // starting value.
                return value * (0.01 / 0.0075) * 72.0;
            default:
                throw new ArgumentException(ErrorMessages._a.GetString("RalraNo.InvalidInput"));
        }
    }

    public static float ConvertUnitVertical(float value, GraphicsUnit src, GraphicsUnit dst)
    {
        return (float)ConvertUnitWithDirection(value, src, dst, 1);
    }

    /// <summary>
    /// Reads the horizontal DPI once from a Graphics on a new 1x1 bitmap and caches it in dpiX.
    /// This bitmap is separate from MeasureGraphics, whose resolution is set to 96.
    /// </summary>
    public static float DpiX
    {
        get
        {
            if (dpiX < 0)
            {
                System.Drawing.Image testImage = new Bitmap(1, 1);
                dpiX = Graphics.FromImage(testImage).DpiX;
            }
            return dpiX;
        }
    }

    /// <summary>
    /// Vertical counterpart of DpiX, cached in dpiY on first read.
    /// </summary>
    public static float DpiY
    {
        get
        {
            if (dpiY < 0)
            {
                System.Drawing.Image testImage = new Bitmap(1, 1);
                dpiY = Graphics.FromImage(testImage).DpiY;
            }
            return dpiY;
        }
    }

    /// <summary>
    /// Draws a raised two-ring bevel (white/black on the outside, light gray/gray on the inside),
    /// fills the inner area, and draws the text centred on one line. Empty colours fall back to the
    /// Control and ControlDarkDark system colours.
    /// </summary>
    public static void DrawLabelCell(PdfGraphics g, RectangleF r, string text, Font font, Color textColor, Color backColor)
    {
        if (g == null)
        {
            return;
        }

        int PEN_WIDTH = 1;

        Draw3DBorder(g, r, PEN_WIDTH, Color.White, Color.Black);
        // Each ring is one pixel wide, so the rectangle shrinks by one pixel on every side before
        // the next ring and again before the fill.
        r.Inflate(-PEN_WIDTH, -PEN_WIDTH);
        Draw3DBorder(g, r, PEN_WIDTH, Color.LightGray, Color.Gray);

        if (textColor.IsEmpty) textColor = controlColor;

        if (backColor.IsEmpty) backColor = controlDarkDarkColor;

        r.Inflate(-PEN_WIDTH, -PEN_WIDTH);
        using (System.Drawing.SolidBrush brush = new System.Drawing.SolidBrush(textColor))
        {
            g.FillRectangle(brush, r.X, r.Y, r.Width, r.Height);
        }

        StringFormat format = new StringFormat();
        format.Alignment = System.Drawing.StringAlignment.Center;
        format.LineAlignment = System.Drawing.StringAlignment.Center;
        // NoWrap makes DrawWrappedText skip its breaking loop, so each source line is drawn whole.
        format.FormatFlags = format.FormatFlags | System.Drawing.StringFormatFlags.NoWrap;

        DrawWrappedText(g, text, font, format, backColor, r, System.Drawing.Text.HotkeyPrefix.None);

    }
    /// <summary>
    /// Draws a one-ring bevel: the top and left edges in pen1, the right and bottom edges in pen2.
    /// Lines run half a unit past the corners so the edges meet without gaps.
    /// </summary>
    private static void Draw3DBorder(PdfGraphics g, RectangleF r, int penWidth, Color pen1, Color pen2)
    {
        if (g == null)
        {
            return;
        }

        Pen topLeft = new Pen(pen1, penWidth);
        Pen bottomRight = new Pen(pen2, penWidth);

        g.DrawLine(topLeft, r.Left - 0.5f, r.Top, r.Right + 0.5f, r.Top);
        g.DrawLine(bottomRight, r.Right, r.Top - 0.5f, r.Right, r.Bottom + 0.5f);
        g.DrawLine(topLeft, r.Left, r.Top - 0.5f, r.Left, r.Bottom + 0.5f);
        g.DrawLine(bottomRight, r.Left - 0.5f, r.Bottom, r.Right + 0.5f, r.Bottom);

        topLeft.Dispose();
        bottomRight.Dispose();
    }
    /// <summary>
    /// Stacks the glyph strings in the listed order, each in its own colour, so later layers cover
    /// earlier ones; the pressed layer is added last. clientRectangle and txtRect are not used in
    /// drawing.
    /// </summary>
    public static void DrawGlyphButton(PdfGraphics g, RectangleF arrowRect, bool isDown, RectangleF clientRectangle, float factor)
    {
        if (g == null)
        {
            return;
        }

        StringFormat format = new StringFormat();
        Font font = ButtonSymbolFont.Clone() as Font;
        RectangleF txtRect = arrowRect;

        AdjustGlyphLayout(ref font, ref arrowRect, factor);
        format.Alignment = StringAlignment.Center;
        g.DrawString(glyphButtonSymbols[5], font, Brushes.White, arrowRect, format);
        g.DrawString(glyphButtonSymbols[4], font, Brushes.LightGray, arrowRect, format);
        g.DrawString(glyphButtonSymbols[2], font, Brushes.White, arrowRect, format);
        g.DrawString(glyphButtonSymbols[3], font, Brushes.Black, arrowRect, format);
        g.DrawString(glyphButtonSymbols[1], font, Brushes.Gray, arrowRect, format);
        if (isDown == true)
        {
            g.DrawString(glyphButtonSymbols[0], font, Brushes.Black, arrowRect, format);
        }
        font.Dispose();

    }

    /// <summary>
    /// Draws a sunken frame, then a raised button of width min(15 * factor, inner width) at the
    /// right edge with a centred symbol. It returns the area left of the button. For example, with
    /// factor 1 and an inner width of 100, the button is 15 wide and 84 is returned.
    /// </summary>
    public static RectangleF DrawRightButton(PdfGraphics g, RectangleF r, float factor)
    {
        if (g == null)
        {
            return RectangleF.Empty;
        }

        int PEN_WIDTH = 1;

        Draw3DBorder(g, r, PEN_WIDTH, Color.Gray, Color.White);
        r.Inflate(-PEN_WIDTH, -PEN_WIDTH);
        Draw3DBorder(g, r, PEN_WIDTH, Color.Black, Color.LightGray);
        r.Inflate(-PEN_WIDTH, -PEN_WIDTH);

        float w = Math.Min(DrawingHelper.ButtonWidthScale * factor, r.Width);
        // The button is at least 6 high, even when the inner rectangle is shorter.
        float h = Math.Max(6, r.Height);

        if (w > 0)
        {
            RectangleF rect = new RectangleF(r.Right - w, r.Top, w, h);
            rect.Inflate(-BorderInset, -BorderInset);

            Draw3DBorder(g, rect, PEN_WIDTH, controlColor, Color.Black);
            rect.Inflate(-PEN_WIDTH, -PEN_WIDTH);

            Draw3DBorder(g, rect, PEN_WIDTH, Color.White, Color.Gray);
            rect.Inflate(-PEN_WIDTH, -PEN_WIDTH);

            using (System.Drawing.SolidBrush brush = new System.Drawing.SolidBrush(controlColor))
            {
                g.FillRectangle(brush, rect.X, rect.Y, rect.Width, rect.Height);

            }

            StringFormat format = new StringFormat();
            format.Alignment = StringAlignment.Center;
            format.LineAlignment = StringAlignment.Center;
            format.FormatFlags = format.FormatFlags | StringFormatFlags.NoWrap;

            // Moves the symbol right by 1 and down by 3 within the centred layout box.
            rect.X += 1f;
            rect.Y += 3f;

            DrawWrappedText(g, rightButtonSymbol, ScaleFont(ButtonSymbolFont, factor), format, controlDarkDarkColor, rect, HotkeyPrefix.None);
        }

        r.Width -= w + PEN_WIDTH;
        return r;
    }

    /// <summary>
    /// Draws flat control-light borders, fills the whole inner area as the button, and draws a
    /// V-shaped chevron in its centre, returning the area left of the button.
    /// </summary>
    public static RectangleF DrawDropDownButton(PdfGraphics g, RectangleF r, float factor)
    {
        if (g == null)
        {
            return RectangleF.Empty;
        }

        int PEN_WIDTH = 1;

        Draw3DBorder(g, r, PEN_WIDTH, controlLightColor, controlLightColor);
        r.Inflate(-PEN_WIDTH, -PEN_WIDTH);
        Draw3DBorder(g, r, PEN_WIDTH, controlLightColor, controlLightColor);

        float w = r.Width;
        float h = Math.Max(6, r.Height);

        if (w > 0)
        {
            RectangleF rect = new RectangleF(r.Right - w, r.Top, w, h);

            using (System.Drawing.SolidBrush brush = new System.Drawing.SolidBrush(controlColor))
            {
                g.FillRectangle(brush, rect.X, rect.Y, rect.Width, rect.Height);
            }

            StringFormat format = new StringFormat();
            format.Alignment = StringAlignment.Center;
            format.LineAlignment = StringAlignment.Center;
            format.FormatFlags = format.FormatFlags | StringFormatFlags.NoWrap;

            // The margins shrink the rectangle to a 10x5 box around the centre. The two lines then
            // run from its top corners to the middle of its bottom edge, forming the chevron.
            float marginX = (rect.Width - 10) / 2;
            float marginY = (rect.Height - 5) / 2;
            rect.Inflate(-marginX, -marginY);

            Pen pen1 = new Pen(controlDarkDarkColor, PEN_WIDTH);

            DrawStyledLine(g, pen1, rect.X, rect.Y, rect.X + (rect.Width / 2), rect.Bottom);
            DrawStyledLine(g, pen1, rect.Right, rect.Y, rect.X + (rect.Width / 2), rect.Bottom);
            pen1.Dispose();
        }

        r.Width -= w + PEN_WIDTH;
        return r;
    }

    /// <summary>
    /// Disabled counterpart of DrawGlyphButton, drawing the disabled glyph set with the same
    /// layering but Near line alignment and no horizontal centring.
    /// </summary>
    public static void DrawDisabledGlyphButton(PdfGraphics g, RectangleF arrowRect, bool isDown, RectangleF clientRectangle, float factor)
    {
        if (g == null)
        {
            return;
        }

        StringFormat format = new StringFormat();
        format.LineAlignment = StringAlignment.Near;
        Font font = ButtonSymbolFont.Clone() as Font;
        AdjustGlyphLayout(ref font, ref arrowRect, factor);
        g.DrawString(disabledGlyphSymbols[5], font, Brushes.White, arrowRect, format);
        g.DrawString(disabledGlyphSymbols[4], font, Brushes.LightGray, arrowRect, format);
        g.DrawString(disabledGlyphSymbols[2], font, Brushes.White, arrowRect, format);
        g.DrawString(disabledGlyphSymbols[3], font, Brushes.Black, arrowRect, format);
        g.DrawString(disabledGlyphSymbols[1], font, Brushes.Gray, arrowRect, format);
        if (isDown == true)
        {
            g.DrawString(disabledGlyphSymbols[0], font, Brushes.Black, arrowRect, format);
        }
        font.Dispose();

    }
    /// <summary>
    /// Replaces font with a scaled copy, then moves arrowRect down so the glyph sits near the
    /// bottom when the glyph is shorter than the rectangle. Finally it moves the top down by a
    /// margin of 3 * factor and shrinks the height by the same amount.
    /// </summary>
    private static void AdjustGlyphLayout(ref Font font, ref RectangleF arrowRect, float factor)
    {
        float height = ConvertUnitVertical(font.Height, font.Unit, System.Drawing.GraphicsUnit.Pixel);
        float mininumHeight = 6f;
        font = ScaleFont(font, factor);
        height = ConvertUnitVertical(font.Height, font.Unit, System.Drawing.GraphicsUnit.Pixel);
        // The measured glyph height is treated as at least 6 pixels when compared with the
        // rectangle height.
        height = Math.Max(height, mininumHeight);
        if (height < arrowRect.Height)
        {
            arrowRect.Y = arrowRect.Y + (arrowRect.Height - (float)font.Height);
        }
        float mgn = 1f * factor;
        arrowRect.Y = arrowRect.Y + (mgn * 3);
        arrowRect.Height = arrowRect.Height - (mgn * 3);

    }
    /// <summary>
    /// Returns the same font instance when factor is 1. Otherwise it returns a new font whose size
    /// is based on ButtonSymbolFont's size, not the passed font's size; for example, factor 1.5
    /// gives 13.5.
    /// </summary>
    private static Font ScaleFont(Font font, float factor)
    {

        if (factor != 1.0f)
        {
            float sz = ButtonSymbolFont.Size * factor;
            font = new Font(font.Name, sz, font.Style, font.Unit, font.GdiCharSet, font.GdiVerticalFont);
        }

        return font;
    }
    /// <summary>
    /// Draws a callout: a cornsilk box sized to the text, placed 10 * factor right of and below
    /// rect's top-right corner, with an arrow line from the box's top-left corner to that corner.
    /// Empty or null text draws nothing.
    /// </summary>
    public static void DrawTooltip(PdfGraphics g, RectangleF rect, string text, Font font, float factor)
    {
        if (g == null)
        {
            return;
        }

        if (text != null && text.Length > 0)
        {
            float margin = 10f * factor;
            if (factor != 1)
            {
                font = new Font(font.FontFamily, (font.Size * factor));
            }
            // The box is exactly the measured text size, with no padding, so the text fills it
            // edge to edge.
            RectangleF textRect = new RectangleF(new PointF(rect.Right + margin, rect.Top + margin), DrawingHelper.MeasureGraphics.MeasureString(text, font));

            using (System.Drawing.Pen pen = new System.Drawing.Pen(Color.Black))
            {
                pen.EndCap = LineCap.ArrowAnchor;
                // The line ends at rect's top-right corner, so DrawArrowHead puts the arrow tip on
                // the target corner.
                DrawStyledLine(g, pen, textRect.Left, textRect.Top, rect.Right, rect.Top);
            }

            g.FillRectangle(System.Drawing.Brushes.Cornsilk, textRect);
            g.DrawRectangle(System.Drawing.Pens.Black, textRect.X, textRect.Y, textRect.Width, textRect.Height);

            using (StringFormat format = new StringFormat())
            {
                DrawWrappedText(g, text, font, format, Color.Black, textRect, HotkeyPrefix.None);
            }
        }
    }
}

/// <summary>
/// An Action that starts out enabled, through the base constructor that sets Enabled.
/// </summary>
internal abstract class ActivatableAction : FarPoint.Win.Spread.Action
{
    public ActivatableAction()
        : base(true)
    {
    }
}

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Base type for commands stored in an ActionMap. Subclasses implement PerformAction, may
    /// override Enabled and IsExclusive, and start out disabled unless they use the internal
    /// constructor.
    /// </summary>
    public abstract class Action
    {
        private bool enabled;

        public abstract void PerformAction(object sender);

        public Action()
        {
        }

        internal Action(bool enabled)
        {
            Enabled = enabled;
        }

        internal virtual bool Enabled
        {
            get
            {
                return this.enabled;
            }
            set
            {
                this.enabled = value;
            }
        }

        /// <summary>
        /// Returns false in the base class; subclasses may override it to report true.
        /// </summary>
        internal virtual bool IsExclusive
        {
            get
            {
                return false;
            }
        }
    }
}

namespace FarPoint.Win.Spread
{
    public class ActionMap
    {
        /// <summary>
        /// The map to search when a key is not bound here; it may be null.
        /// </summary>
        private FarPoint.Win.Spread.ActionMap parent;
        /// <summary>
        /// Holds ActionMapEntry items in insertion order. Lookups scan the list linearly, so the
        /// cost grows with the number of bindings.
        /// </summary>
        private System.Collections.ArrayList entries = new System.Collections.ArrayList();
        /// <summary>
        /// Constructs a new, empty <code>ActionMap</code> with no parent <code>ActionMap</code>.
        /// </summary>
        public ActionMap()
        {
        }
        /// <summary>
        /// Returns the set of keys defined in this <code>ActionMap</code> and all parents.
        /// </summary>
        /// <returns>the set of keys, or an empty array if this action map has no keys</returns>
        public object[] AllKeys()
        {
            object[] keys = null;

            int n = 0;
            int k = 0;

            // The first pass counts the entries along the whole parent chain so the array can be
            // sized exactly. The second pass fills it with this map's keys first, then each
            // parent's keys in turn, so a key bound at several levels appears once per level.
            for (ActionMap map = this; map != null; map = map.Parent)
            {
                n += map.entries.Count;
            }

            keys = new object[n];

            for (ActionMap map = this; map != null; map = map.Parent)
            {
                for (int i = 0; i < map.entries.Count; i++)
                {
                    keys[k++] = ((ActionMapEntry)map.entries[i]).Key;
                }
            }

            return keys;
        }
        /// <summary>
        /// Returns the keys defined in this <code>ActionMap</code>. If there are no keys defined, returns an empty array.
        /// </summary> 
        /// <returns> the key set</returns>
        public object[] Keys()
        {
            object[] keys = new object[this.entries.Count];
            for (int i = 0; i < this.entries.Count; i++)
            {
                keys[i] = ((ActionMapEntry)this.entries[i]).Key;
            }
            return keys;
        }
        /// <summary>
        /// The parent of this <code>ActionMap</code>, which can be null. This is normally consulted to resolve an action if the <code>Action</code> can not be found in this <code>ActionMap</code>.
        /// </summary>
        /// <value>the map used to resolve an <code>Action</code> when the action can not be found in this <code>ActionMap</code></value>
        public FarPoint.Win.Spread.ActionMap Parent
        {
            get
            {
                return this.parent;
            }
            set
            {
                this.parent = value;
            }
        }
        /// <summary>
        /// Returns the number of bindings in this <code>ActionMap</code>.
        /// </summary>
        /// <returns>the number of bindings in this map</returns>
        public int Size
        {
            get
            {
                return this.entries.Count;
            }
        }
        /// <summary>
        /// Removes all the bindings in this <code>ActionMap</code>.
        /// </summary>
        public void Clear()
        {
            this.entries.Clear();
        }
        /// <summary>
        /// Returns the action for the specified key.
        /// </summary>
        /// <param name="key"></param>
        /// <returns>the object that a key maps to</returns>
        public Action Get(object key)
        {
            for (int i = 0; i < this.entries.Count; i++)
            {
                ActionMapEntry act = (ActionMapEntry)this.entries[i];
                // Lookup uses Equals, as Put and Remove do, so keys that are equal but different
                // objects match the same binding.
                if ((key == act.Key) || ((key != null) && key.Equals(act.Key)))
                {
                    // A bound action that implements ICloneable is returned as a fresh clone, so
                    // callers do not share its state with the map. Other actions are returned as
                    // the same instance.
                    ICloneable cloneable = act.BoundAction as ICloneable;
                    if (cloneable != null)
                    {
                        return (Action)cloneable.Clone();
                    }
                    return act.BoundAction;
                }
            }
            if (this.parent == null)
            {
                return null;
            }
            // Unbound keys are looked up in the parent chain, and null is returned once the chain
            // ends without a match.
            return this.parent.Get(key);
        }
        /// <summary>
        /// Sets the binding for <code>key</code> to <code>action</code>. If <code>action</code> is null, this will remove the binding from the <code>ActionMap</code>.
        /// </summary>
        /// <param name="key">an object representing a key stroke</param>
        /// <param name="action">the action to perform associated with key</param>
        public void Put(object key, Action action)
        {
            for (int i = 0; i < this.entries.Count; i++)
            {
                ActionMapEntry act = (ActionMapEntry)this.entries[i];
                // An existing binding is replaced in place, or removed when action is null, and
                // the method returns. Only keys with no existing binding fall through to be added.
                if ((key == act.Key) || ((key != null) && key.Equals(act.Key)))
                {
                    if (action != null)
                    {
                        act.BoundAction = action;
                    }
                    else
                    {
                        this.entries.RemoveAt(i);
                    }
                    return;
                }
            }
            // Putting null for an unbound key does nothing.
            if (action != null)
            {
                ActionMapEntry newKey = new ActionMapEntry(key, action);
                this.entries.Add(newKey);
            }
        }
        /// <summary>
        /// Removes the binding for <code>key</code> from this <code>ActionMap</code>.  Does nothing if <code>key</code> is not bound.
        /// </summary>
        /// <param name="key"></param>
        public void Remove(object key)
        {
            for (int i = 0; i < this.entries.Count; i++)
            {
                ActionMapEntry act = (ActionMapEntry)this.entries[i];
                // Only the first matching entry is removed. Put keeps one entry per key, so at
                // most one entry matches.
                if ((key == act.Key) || ((key != null) && key.Equals(act.Key)))
                {
                    this.entries.RemoveAt(i);
                    return;
                }
            }
        }

        /// <summary>
        /// Pairs a key with its bound action; the key cannot be changed after construction, while
        /// the action can be replaced by Put.
        /// </summary>
        [System.Diagnostics.DebuggerDisplay("{key,nq}")]
        private class ActionMapEntry
        {
            private object key;
            private Action action;
            public ActionMapEntry(object key, Action action)
            {
                this.key = key;
                this.action = action;
            }
            // Accessors
            public object Key
            {
                get
                {
                    return key;
                }
            }
            public Action BoundAction
            {
                get
                {
                    return this.action;
                }
                set
                {
                    this.action = value;
                }
            }
        }
    }
}
