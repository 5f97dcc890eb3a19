/*
 * Lays out and draws printed page headers and footers, and adds up the size of a sheet's printed
 * area. DrawHeaderFooter gives the header or footer string to a rich-text parser and draws its
 * left, center and right sections into PDF graphics. MeasureHeaderFooterHeight splits a
 * slash-coded string into lines, and each line into left, center and right parts, then sums line
 * heights from MeasureTextSize. MeasureTextSize reads the slash codes in one pass, either
 * measuring or drawing text runs and images, and stores fonts in the shared HeaderFooterFonts
 * slots, which keep them between calls. SetHeaderFooterRects fills the header and footer
 * rectangles that ComputePrintArea passes to the measurer before it adds header rows, columns,
 * rows, borders and margins.
 */
using System;
using System.Drawing;
using System.Drawing.Text;
using System.Globalization;
using System.Text;
using GrapeCity.Spreadsheet.Printing;

namespace FarPoint.Win.Spread
{
    public partial class RalraNo
    {
        // Methods
        internal void DrawHeaderFooter(FarPoint.PDF.PdfGraphics graphics, GrapeCity.Spreadsheet.Printing.PageSetup pageSetup, RectangleF area, System.Drawing.Font font, int currentPage, int totalPages, float zoom, GrapeCity.Spreadsheet.Worksheet worksheet, bool isHeader)
        {
            // The page info comes from the header or the footer settings. The worksheet name, page
            // number and page count are filled in before the info is handed to the parser with the
            // workbook and the raw string.
            PagePrintInfo info = isHeader ? PagePrintInfo.FromHeader(pageSetup) : PagePrintInfo.FromFooter(pageSetup);
            info.WorksheetName = ((GrapeCity.Spreadsheet.WorksheetBase)worksheet).Name;
            info.Page = currentPage;
            info.Pages = totalPages;
            string headerFooter = pageSetup.GetHeaderFooter(isHeader, false);
            RichTextHeaderFooterParser parser = new RichTextHeaderFooterParser(this.Workbook, headerFooter, info);
            ((HeaderFooterParser)parser).ParseSection((HeaderFooterParser.Section)65);
            Color foreColor = Color.Black;
            // One StringFormat is reused for all three sections and only Alignment changes between
            // them. NoWrap keeps each section on one line. LineAlignment puts header text at the
            // top of the area and footer text at the bottom.
            StringFormat format = new StringFormat(StringFormatFlags.NoWrap);
            format.LineAlignment = isHeader ? StringAlignment.Near : StringAlignment.Far;
            GrapeCity.Spreadsheet.FormatResult result;
            GrapeCity.Spreadsheet.RichText text = parser.LeftText;
            // A section is drawn only when the parser produced text for it. All three are drawn
            // into the whole area rather than a third each, so horizontal alignment alone places
            // them.
            if (text != null)
            {
                // Only the plain result.Text is drawn, in the passed font and black, so run
                // formatting held in the rich text is not used here.
                result = GrapeCity.Spreadsheet.FormatResult.Create(text);
                format.Alignment = StringAlignment.Near;
                GraphicsRenderer.DrawWrappedText(graphics, result.Text, font, format, foreColor, area, HotkeyPrefix.None);
            }
            text = parser.CenterText;
            if (text != null)
            {
                result = GrapeCity.Spreadsheet.FormatResult.Create(text);
                format.Alignment = StringAlignment.Center;
                GraphicsRenderer.DrawWrappedText(graphics, result.Text, font, format, foreColor, area, HotkeyPrefix.None);
            }
            text = parser.RightText;
            if (text != null)
            {
                result = GrapeCity.Spreadsheet.FormatResult.Create(text);
                format.Alignment = StringAlignment.Far;
                GraphicsRenderer.DrawWrappedText(graphics, result.Text, font, format, foreColor, area, HotkeyPrefix.None);
            }
        }

        /// <summary>
        /// Returns the total height of a header or footer string, which is 0 for null or empty
        /// text. measureOnly is passed to the final MeasureTextSize calls, so when it is false the
        /// same walk also draws each part.
        /// </summary>
        internal int MeasureHeaderFooterHeight(Graphics graphics, string text, RectangleF area, Font font, int currentPage, int totalPages, float zoom, bool measureOnly, Image[] images, Color[] colors, FarPoint.PDF.PdfGraphics pdfGraphics, bool showColor)
        {
            if (((text == null) || (text.Length == 0)))
            {
                return 0;
            }
            Color[] colorArray = colors;
            // With showColor false, a grayscale copy of the color array is used, so the caller's
            // array stays unchanged.
            if (((!showColor && (colors != null))))
            {
                colorArray = new Color[colors.Length];
                colors.CopyTo(colorArray, 0);
                int num = 0;
                while ((num < colorArray.Length))
                {
                    colorArray[num] = ElementWindowless.ToGrayscale(colorArray[num]);
                    num = (num + 1);
                }
            }
            Image[] imageArray = images;
            // Grayscale images are new objects in a new array. The same condition at the end
            // disposes only these copies and never the caller's images.
            if (((!showColor && (images != null)) && (images.Length != 0)))
            {
                imageArray = new Image[images.Length];
                int num2 = 0;
                while ((num2 < images.Length))
                {
                    imageArray[num2] = ElementWindowless.ToGrayscale(images[num2]);
                    num2 = (num2 + 1);
                }
            }
            int num3 = 0;
            // Each pass takes one line, ending at the next unescaped "n" code, off the front of
            // text.
            while (text.Length > 0)
            {
                string str = null;
                string str2 = null;
                string str3 = null;
                int num = SlashEscapeHelper.IndexOfUnescaped(text, "n");
                if (num == -1)
                {
                    str = text;
                    text = string.Empty;
                }
                else
                {
                    str = text.Substring(0, num);
                    // Removing num + 2 drops the line and the two-character code after it. For
                    // example, "ab/ncd" gives num 2, str "ab", and text becomes "cd".
                    text = text.Remove(0, (num + 2));
                }
                // The right part is split off first, so the center search below only looks at text
                // before the right code.
                num = SlashEscapeHelper.IndexOfUnescaped(str, "r");
                if (num != -1)
                {
                    str2 = str.Substring((num + 2));
                    str = str.Substring(0, num);
                }
                // Starting at -2 makes the first search begin at index 0. The loop skips any "c"
                // match where a "cl" color code starts at the same place. For "/cl\"1\"x/cy", the
                // match at 0 is "cl", so the search moves on and finds the later "/c".
                num = -2;
                do
                {
                    num = (SlashEscapeHelper.IndexOfUnescapedFrom(str, "c", (num + 2)));
                }
                while (((num != -1) && (num == SlashEscapeHelper.IndexOfUnescapedFrom(str, "cl", num))));
                if (num != -1)
                {
                    str3 = str.Substring((num + 2));
                    str = str.Substring(0, num);
                }
                int num4 = 0;
                // Each new line is measured in the space left below the lines already counted. For
                // example, with area.Y = 100 and 30 units used, bounds start at 130 and are 30
                // shorter.
                RectangleF bounds = new RectangleF(area.X, (area.Y + num3), area.Width, (area.Height - num3));
                // The left part is measured in the full remaining bounds. The line's height is the
                // tallest of its left, center and right parts.
                num4 = Math.Max(num4, MeasureTextSize(graphics, str, bounds, font, currentPage, totalPages, zoom, measureOnly, imageArray, colorArray, pdfGraphics).Height);
                if (((str3 != null) && (str3.Length > 0)))
                {
                    // The center part is measured once with measureOnly true to get its width. It
                    // is then measured again, or drawn, in a rectangle of that width centered in
                    // bounds. With X 0, Width 200 and width 60, the rectangle starts at 0 + 100 -
                    // 30 = 70.
                    int num5 = this.MeasureTextSize(graphics, str3, bounds, font, currentPage, totalPages, zoom, true, imageArray, colorArray, pdfGraphics).Width;
                    RectangleF ef2 = new RectangleF((bounds.X + ((bounds.Width / 2f) - num5 / 2)), bounds.Y, (float)num5, bounds.Height);
                    num4 = Math.Max(num4, this.MeasureTextSize(graphics, str3, ef2, font, currentPage, totalPages, zoom, measureOnly, imageArray, colorArray, pdfGraphics).Height);
                }
                if (((str2 != null) && (str2.Length > 0)))
                {
                    // The right part gets a rectangle that ends at bounds.Right. With Right 200
                    // and width 60, it starts at 140.
                    int num6 = this.MeasureTextSize(graphics, str2, bounds, font, currentPage, totalPages, zoom, true, imageArray, colorArray, pdfGraphics).Width;
                    RectangleF ef3 = new RectangleF((bounds.Right - num6), bounds.Y, (float)num6, bounds.Height);
                    num4 = Math.Max(num4, this.MeasureTextSize(graphics, str2, ef3, font, currentPage, totalPages, zoom, measureOnly, imageArray, colorArray, pdfGraphics).Height);
                }
                // The next line starts below this one by the height of its tallest part.
                num3 = (num3 + num4);
            }
            if (((!showColor && (images != null)) && (images.Length != 0)))
            {
                foreach (Image image in imageArray)
                {
                    image.Dispose();
                }
            }
            return num3;
        }

        /// <summary>
        /// Walks the slash codes from left to right and returns the summed width of all text runs
        /// and images on all lines, not the widest line, and the summed height of all lines. When
        /// measureOnly is false, it also draws each run and image at a running offset inside area.
        /// </summary>
        internal Size MeasureTextSize(Graphics graphics, string text, RectangleF area, Font baseFont, int currentPage, int totalPages, float zoom, bool measureOnly, Image[] images, Color[] colors, FarPoint.PDF.PdfGraphics pdfGraphics)
        {
            // num3 is the total width, num4 the height of finished lines, num2 the tallest item on
            // the current line, num the current x offset in the line, and num5 the area width used
            // for alignment.
            int length = 0;
            int num = 0;
            int num2 = 0;
            int num3 = 0;
            int num4 = 0;
            int num5 = 0;
            int num8 = 0;
            int num9 = 0;
            int index = 0;
            string s = null;
            string str2;
            System.Drawing.Font font;
            System.Drawing.Font font2;
            System.Drawing.Font font4;
            // Alignment values are 0 for left, 1 for center and 2 for right. num15 is the latest
            // code's choice. num16 carries the alignment in force. num17 is the alignment used by
            // the run being flushed.
            short num15 = 0;
            short num16 = 0;
            short num17 = 0;
            // flag marks a line break, flag2 that the pending run must be flushed, flag3 that font
            // attributes changed, flag4 that an image is pending, and flag5 that graphics were
            // created here and must be disposed. flag6 marks that a color index was read.
            bool flag = false;
            bool flag2 = false;
            bool flag3 = false;
            bool flag4 = false;


            StringBuilder builder = new StringBuilder();
            bool flag5 = false;
            // num18 is the image index from a G code and num19 the color index from a cl code. -1
            // means none was read.
            int num18 = -1;
            int num19 = -1;
            Color brushColor = Color.Black;
            bool flag6 = false;
            // A zero-height area ends the work only when drawing; measuring (measureOnly true) does not need
            // the rectangle's height.
            if ((((text == null) || (text.Length == 0)) || ((area.Height == 0f) && !measureOnly)))
            {
                return new Size(0, 0);
            }
            // Without graphics, one is created for measuring and disposed at the end through
            // flag5. If creating it throws, an empty size is returned.
            if (graphics == null)
            {
                try
                {
                    graphics = CreateGraphics();
                    flag5 = true;
                }
                catch
                {
                    return new Size(0, 0);
                }
            }
            char character = '/';
            // An odd number of trailing slashes means the last one starts no code, so it is
            // dropped. "ab//" is kept as it is, while "ab///" loses its last slash.
            if ((SlashEscapeHelper.CountTrailingChars(character, text) % 2) == 1)
            {
                text = text.Substring(0, (text.Length - 1));
            }
            // Text that starts with a NUL character is treated like empty text, and the result is
            // a zero height.
            if (text.Length != 0 && text[0] != '\0')
            {
                // These font attribute copies start from baseFont, and F codes change them. Slot 0
                // of HeaderFooterFonts is reset to the base font on every call.
                float num22 = baseFont.Size;
                bool bold = baseFont.Bold;
                bool italic = baseFont.Italic;
                bool underline = baseFont.Underline;
                bool strikeout = baseFont.Strikeout;
                string familyName = baseFont.Name;
                font4 = baseFont;
                this.HeaderFooterFonts[0] = font4;
                // builder holds the part not yet parsed. str2 holds the pending run, starting
                // where the last flushed code ended.
                builder = new StringBuilder(text);
                str2 = text;
                num16 = num15;
                // The area width is only needed to align drawn runs, so it stays 0 while
                // measuring.
                if (!measureOnly)
                {
                    num5 = (int)(area.Right - area.Left);
                }
                do
                {
                    // The builder is cut so it starts at the next slash. Codes are then read from
                    // builder[1].
                    index = builder.ToString().IndexOf("/");
                    if (index != -1)
                    {
                        builder.Remove(0, index);
                    }
                    flag3 = false;
                    if ((builder.Length != 0) && (index != -1))
                    {
                        // The pending run is the text before this slash. If str2 is "ab/rcd" and
                        // builder is "/rcd", length is 2, so the run is "ab".
                        length = (str2.Length - builder.Length);
                        builder.Remove(0, 1);
                        // A slash with nothing after it ends the walk at once and returns the
                        // totals reached so far.
                        if (builder.Length == 0)
                        {
                            return new Size(num3, num4);
                        }
                        switch (builder[0])
                        {
                            // A line break also resets the next alignment to left.
                            case 'N':
                            case 'n':
                                flag2 = true;
                                flag = true;
                                builder.Remove(0, 1);
                                num15 = 0;
                                break;
                            case 'L':
                            case 'l':
                                flag2 = true;
                                builder.Remove(0, 1);
                                num15 = 0;
                                break;
                            case 'R':
                            case 'r':
                                flag2 = true;
                                builder.Remove(0, 1);
                                num15 = 2;
                                break;
                            case 'C':
                            case 'c':
                                builder.Remove(0, 1);
                                flag2 = true;
                                // "cl" followed by a quoted number selects a color index, and a
                                // number that does not parse gives index 0. This code leaves
                                // alignment unchanged. A plain "c" selects center alignment
                                // instead.
                                if (builder.Length != 0 && (builder[0] == 'l' || builder[0] == 'L'))
                                {
                                    builder.Remove(0, 1);
                                    if (builder.Length > 0 && builder[0] == '"')
                                    {
                                        builder.Remove(0, 1);
                                        int length3 = builder.ToString().IndexOf("\"");
                                        if (length3 != -1)
                                        {
                                            if (!int.TryParse(builder.ToString().Substring(0, length3), NumberStyles.None, CultureInfo.InvariantCulture, out num19))
                                            {
                                                num19 = 0;
                                            }
                                            flag6 = true;
                                            builder.Remove(0, length3 + 1);
                                        }
                                    }
                                }
                                else
                                {
                                    num15 = 1;
                                }
                                break;
                            case 'P':
                            case 'p':
                                // Page codes, the T and D codes and an escaped "//" leave flag2
                                // false. They stay inside the pending run, which is passed to
                                // FormatHeaderFooterText together with the page numbers.
                                flag2 = false;
                                builder.Remove(0, 1);
                                if ((builder.Length != 0) && ((builder[0] == 'c') || (builder[0] == 'C')))
                                {
                                    builder.Remove(0, 1);
                                }
                                break;
                            case 'T':
                            case 't':
                                flag2 = false;
                                builder.Remove(0, 1);
                                if ((builder.Length != 0) && (((builder[0] == 'S') || (builder[0] == 's')) || ((builder[0] == 'L') || (builder[0] == 'l'))))
                                {
                                    builder.Remove(0, 1);
                                }
                                break;
                            case 'D':
                            case 'd':
                                flag2 = false;
                                builder.Remove(0, 1);
                                if ((builder.Length != 0) && (((builder[0] == 'S') || (builder[0] == 's')) || ((builder[0] == 'L') || (builder[0] == 'l'))))
                                {
                                    builder.Remove(0, 1);
                                }
                                break;
                            case '/':
                                flag2 = false;
                                builder.Remove(0, 1);
                                break;
                            case 'G':
                            case 'g':
                                flag2 = true;
                                builder.Remove(0, 1);
                                if (builder.Length != 0 && builder[0] == '"')
                                {
                                    builder.Remove(0, 1);
                                    int num26 = builder.ToString().IndexOf("\"");
                                    if (num26 != -1)
                                    {
                                        // The image becomes pending only if the quoted index
                                        // parses and falls inside images. For example, /G"0" with
                                        // one image sets num18 to 0 and flag4 to true.
                                        if (!int.TryParse(builder.ToString().Substring(0, num26), NumberStyles.None, CultureInfo.InvariantCulture, out num18))
                                        {
                                            flag4 = false;
                                        }
                                        else if (images != null && num18 >= 0 && num18 < images.Length)
                                        {
                                            flag4 = true;
                                        }
                                        builder.Remove(0, num26 + 1);
                                    }
                                }
                                break;
                            case 'F':
                            case 'f':
                                // A font code sets the next alignment to left. Because num16 only
                                // takes non-zero values, an earlier center or right setting still
                                // holds until a run is actually drawn.
                                num15 = 0;
                                flag2 = true;
                                builder.Remove(0, 1);
                                if (builder.Length != 0)
                                {
                                    char ch3 = builder[0];
                                    switch (ch3)
                                    {
                                        case 'N':
                                        case 'n':
                                            builder.Remove(0, 1);
                                            if ((builder.Length != 0) && (builder[0] == '"'))
                                            {
                                                builder.Remove(0, 1);
                                                int num23 = builder.ToString().IndexOf("\"");
                                                if (num23 != -1)
                                                {
                                                    // The quoted family name is used the next time the
                                                    // font is rebuilt through flag3.
                                                    familyName = builder.ToString().Substring(0, num23);
                                                    builder.Remove(0, num23 + 1);
                                                    flag3 = true;
                                                }
                                            }
                                            break;
                                        case 'Z':
                                        case 'z':
                                            builder.Remove(0, 1);
                                            if ((builder.Length != 0) && (builder[0] == '"'))
                                            {
                                                builder.Remove(0, 1);
                                                int index2 = builder.ToString().IndexOf("\"");
                                                if (index2 != -1)
                                                {
                                                    string str3 = builder.ToString().Substring(0, index2);
                                                    float num25;
                                                    // Only a size that parses and is greater than 0 is
                                                    // accepted. Otherwise the quoted value is skipped
                                                    // and the size is kept.
                                                    if (float.TryParse(str3, NumberStyles.Any, CultureInfo.InvariantCulture, out num25) && (num25 > 0f))
                                                    {
                                                        num22 = num25;
                                                        flag3 = true;
                                                    }
                                                    builder.Remove(0, index2 + 1);
                                                }
                                            }
                                            break;
                                        case 'B':
                                        case 'I':
                                        case 'K':
                                        case 'U':
                                        case 'b':
                                        case 'i':
                                        case 'k':
                                        case 'u':
                                            char ch4 = builder[0];
                                            builder.Remove(0, 1);
                                            // Only the digits 0 and 1 are read. 1 turns the
                                            // attribute on. K sets strikeout.
                                            if ((builder.Length != 0) && ((builder[0] >= '0') && (builder[0] <= '1')))
                                            {
                                                bool flag9 = builder[0] != '0';
                                                if ((ch4 == 'U') || (ch4 == 'u'))
                                                {
                                                    underline = flag9;
                                                }
                                                else if ((ch4 == 'B') || (ch4 == 'b'))
                                                {
                                                    bold = flag9;
                                                }
                                                else if ((ch4 == 'I') || (ch4 == 'i'))
                                                {
                                                    italic = flag9;
                                                }
                                                else if ((ch4 == 'K') || (ch4 == 'k'))
                                                {
                                                    strikeout = flag9;
                                                }
                                                flag3 = true;
                                                builder.Remove(0, 1);
                                            }
                                            break;
                                        case 'S':
                                        case 's':
                                            builder.Remove(0, 1);
                                            if (builder.Length != 0)
                                            {
                                                if ((builder[0] >= '1') && (builder[0] <= '9'))
                                                {
                                                    char ch5 = builder[0];
                                                    // FS plus a digit from 1 to 9 stores the current
                                                    // font in that slot. The slot is on the instance, so
                                                    // it stays filled for later calls.
                                                    this.HeaderFooterFonts[int.Parse(ch5.ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture)] = font4;
                                                }
                                                builder.Remove(0, 1);
                                            }
                                            break;
                                        default:
                                            // F plus a digit from 1 to 9 restores a stored font if
                                            // the slot is filled. familyName, the size and the
                                            // style flags are left unchanged, so a later attribute
                                            // code rebuilds the font from those values and not
                                            // from the restored font.
                                            if ((ch3 >= '1') && (ch3 <= '9'))
                                            {
                                                int num24 = int.Parse(ch3.ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
                                                if (this.HeaderFooterFonts[num24] != null)
                                                {
                                                    font4 = this.HeaderFooterFonts[num24];
                                                }
                                                builder.Remove(0, 1);
                                            }
                                            break;
                                    }
                                }
                                break;
                            default:
                                break;
                        }
                    }
                    else
                    {
                        // With no slash left, the whole remainder is flushed as the last run, and
                        // the loop then ends because index is -1.
                        flag2 = true;
                        length = str2.Length;
                    }
                    if (flag2)
                    {
                        // The run is aligned by num17, the alignment in force before this code.
                        // For "/cab/rcd", "ab" is drawn centered and "cd" right-aligned, because
                        // each code's alignment applies to the run that follows it.
                        num17 = num16;
                        if (num15 != 0)
                        {
                            num16 = num15;
                        }
                        if (length != 0 || flag4)
                        {
                            StringFormat format = new StringFormat(StringFormatFlags.MeasureTrailingSpaces);
                            System.Drawing.SizeF ef;
                            ef = new SizeF(0f, 0f);
                            // While measuring, a pending image adds its own pixel width to the
                            // total. The line height then takes the taller of the image and an "X"
                            // in the current font.
                            if (measureOnly)
                            {
                                if ((num18 != -1) && flag4)
                                {
                                    ef = images[num18].Size;
                                    num3 += images[num18].Size.Width;
                                    s = null;
                                    num2 = Math.Max(num2, (int)Math.Ceiling((double)ef.Height));
                                }
                                else
                                {
                                    s = FormatHeaderFooterText(str2, length, currentPage, totalPages);
                                }
                                font = font4;
                                // A temporary font scaled by zoom is used for measuring and
                                // disposed right after.
                                if (zoom != 1)
                                {
                                    font = new Font(font4.FontFamily, font4.Size * zoom, font4.Style);
                                }
                                if (s == null)
                                {
                                    ef = graphics.MeasureString("X", font);
                                }
                                else
                                {
                                    ef = graphics.MeasureString(s, font, PointF.Empty, format);
                                    num3 += (int)ef.Width;
                                }
                                num2 = Math.Max(num2, (int)Math.Ceiling((double)ef.Height));
                                flag4 = false;
                                if (zoom != 1)
                                {
                                    font.Dispose();
                                }
                            }
                            else
                            {
                                if ((s = FormatHeaderFooterText(str2, length, currentPage, totalPages)) != null)
                                {
                                    length = s.Length;
                                    font2 = font4;
                                    if (zoom != 1)
                                    {
                                        font2 = new Font(font4.FontFamily, font4.Size * zoom, font4.Style);
                                    }
                                    // When drawing, the run width is the measured width plus 1.
                                    ef = (length == 0) ? SizeF.Empty : graphics.MeasureString(s.Substring(0, length), font2, PointF.Empty, format);
                                    num8 = (int)ef.Width + 1;
                                    // In pixel units, the extra space is twice the width of "X"
                                    // minus the width of "XX". With 10 and 17, the run width is
                                    // the rounded-up measured width plus 3.
                                    if (graphics.PageUnit == GraphicsUnit.Pixel)
                                    {
                                        float num10 = 2f;
                                        SizeF ef2 = graphics.MeasureString("X", font2, PointF.Empty, format);
                                        float num20 = num10 * ef2.Width;
                                        ef2 = graphics.MeasureString("XX", font2, PointF.Empty, format);
                                        float num21 = num20 - ef2.Width;
                                        num8 = ((int)Math.Ceiling((double)ef.Width)) + ((int)Math.Ceiling((double)num21));
                                    }
                                    num3 += num8;
                                    // Center puts the run at (num5 - num8) / 2 and right at num5 -
                                    // num8. With 200 and 50, that is 75 or 150. Left keeps the
                                    // current x offset.
                                    switch (num17)
                                    {
                                        case 1:
                                            num = (num5 - num8) / 2;
                                            break;
                                        case 2:
                                            num = num5 - num8;
                                            break;
                                    }
                                    // The run is drawn at the current x offset and below the
                                    // finished lines. Its width is the running total num3, and
                                    // NoWrap keeps it on one line.
                                    RectangleF layoutRectangle = new RectangleF(area.Left + num, area.Top + num4, (float)num3, (area.Bottom - area.Top) - num4);
                                    StringFormat format2 = new StringFormat();
                                    format2.Alignment = StringAlignment.Near;
                                    format2.LineAlignment = StringAlignment.Near;
                                    format2.FormatFlags |= StringFormatFlags.NoWrap;
                                    SolidBrush brush = new SolidBrush(brushColor);
                                    if (length > 0)
                                    {
                                        if (pdfGraphics != null)
                                        {
                                            GraphicsRenderer.DrawWrappedText(pdfGraphics, s.Substring(0, length), font2, format2, brushColor, layoutRectangle, format2.HotkeyPrefix);
                                        }
                                        else
                                        {
                                            graphics.DrawString(s.Substring(0, length), font2, brush, layoutRectangle, format2);
                                        }
                                    }
                                    // brushColor goes back to black after each drawn run. Because
                                    // flag6 stays set, the check below applies the selected color
                                    // again on every later pass.
                                    brushColor = Color.Black;
                                    brush.Dispose();
                                    format2.Dispose();
                                    ef = (length == 0) ? SizeF.Empty : graphics.MeasureString(s.Substring(0, length), font2, PointF.Empty, format);
                                    // x moves on by the measured width, without the extra space
                                    // added above. The line height comes from an "X" in the font
                                    // the run was drawn in.
                                    num += (int)ef.Width;
                                    ef = graphics.MeasureString("X", font2);
                                    num2 = Math.Max(num2, (int)Math.Ceiling((double)ef.Height));
                                    // After a run is drawn, the alignment in force becomes the
                                    // latest code's choice.
                                    num16 = num15;
                                    if (zoom != 1)
                                    {
                                        font2.Dispose();
                                    }
                                }
                            }
                            if (flag4 && (!measureOnly))
                            {
                                if ((num18 != -1) && flag4)
                                {
                                    ef = images[num18].Size;
                                    if (zoom != 1)
                                    {
                                        // The image size is scaled by zoom before the image is
                                        // placed at the current x offset.
                                        ef = new SizeF(ef.Width * zoom, ef.Height * zoom);
                                    }
                                }
                                RectangleF ef4 = new RectangleF(area.Left + num, area.Top + num4, ef.Width, ef.Height);
                                // A centered image is shifted left by half its width and a
                                // right-aligned one by its full width. With x 100 and width 40,
                                // centered gives 80. After drawing, alignment goes back to left.
                                if (num15 == 1)
                                {
                                    ef4.X = ef4.X - (ef.Width / 2f);
                                }
                                else if (num15 == 2)
                                {
                                    ef4.X = ef4.X - ef.Width;
                                }
                                Picture picture = new Picture(images[num18], RenderStyle.Normal, Color.Empty);
                                if (pdfGraphics != null)
                                {
                                    // The image is locked while it is written to the PDF graphics.
                                    lock (picture.Image)
                                    {
                                        pdfGraphics.DrawImage(picture.Image, new Rectangle((int)ef4.X, (int)ef4.Y, (int)ef4.Width, (int)ef4.Height));
                                    }
                                }
                                else
                                {
                                    picture.Paint(graphics, (int)ef4.X, (int)ef4.Y, (int)ef4.Width, (int)ef4.Height);
                                }
                                num += (int)ef.Width;
                                num2 = Math.Max(num2, (int)Math.Ceiling((double)ef.Height));
                                num15 = 0;
                                num16 = 0;
                                flag4 = false;
                            }
                        }
                        // The next pending run starts just after the code that caused this flush.
                        str2 = builder.ToString();
                    }
                    if (flag6 && colors != null && (num19 >= 0 && num19 < colors.Length))
                    {
                        brushColor = colors[num19];
                    }
                    if (flag3)
                    {
                        // The font is rebuilt from the current family, size and style flags. If
                        // the family name is rejected with an ArgumentException, the previous font
                        // is kept.
                        FontStyle style = FontStyle.Regular;
                        if (bold)
                        {
                            style |= FontStyle.Bold;
                        }
                        if (italic)
                        {
                            style |= FontStyle.Italic;
                        }
                        if (underline)
                        {
                            style |= FontStyle.Underline;
                        }
                        if (strikeout)
                        {
                            style |= FontStyle.Strikeout;
                        }
                        try
                        {
                            font = new Font(familyName, num22, style);
                            if (font != null)
                            {
                                font4 = font;
                            }
                        }
                        catch (ArgumentException)
                        {
                        }
                    }
                    if (flag)
                    {
                        // At a line break, the finished line's height is added, x goes back to 0
                        // and the line height is reset to 0.
                        num4 = (num4 + num2);
                        num = 0;
                        num2 = num9;
                    }
                    flag2 = false;
                    flag = false;
                }
                while (index != -1);
            }
            // The last line's height is added. With lines of 14 and 16, num4 ends at 30.
            num4 = (num4 + num2);
            if (flag5)
            {
                graphics.Dispose();
                graphics = null;
            }
            return new System.Drawing.Size(num3, num4);
        }

        private RectangleF ComputePrintArea(SpreadCellPainter painter, SheetView sheet)
        {
            // Header and footer heights are measured with zoom only when Excel-compatible printing
            // and ScaleWithDocHeaderFooter are both on. The zoom is then printZoomOverride if it
            // is non-zero, otherwise PrintingZoomFactor; in all other cases it is 1.
            bool flag = this.Features.ExcelCompatiblePrinting ? sheet.PrintInfo.ScaleWithDocHeaderFooter : false;
            bool displayFormulas = ((GrapeCity.Spreadsheet.Worksheet)sheet.Worksheet).View.DisplayFormulas;
            int num6;
            Graphics drawingSurface = painter.Graphics;
            RectangleF empty = (RectangleF)Rectangle.Empty;
            empty.X = 0f;
            empty.Y = 0f;
            // When formulas are displayed, column widths and row header widths are doubled, but
            // only where best-fit is not used for columns.
            if (displayFormulas)
                num6 = 2;
            else
                num6 = 1;
            // The header is measured against HeaderAreaBounds and the footer against
            // FirstPageBounds, both set by SetHeaderFooterRects. A margin is added whenever the
            // string is not null, even when it is empty and measures 0.
            empty.Height += (this.MeasureHeaderFooterHeight(drawingSurface, sheet.PrintInfo.Header, sheet.PrintInfo.HeaderAreaBounds, this.Font, 0, 0, flag ? ((this.printZoomOverride != 0f) ? this.printZoomOverride : sheet.PrintInfo.PrintingZoomFactor) : 1f, true, sheet.PrintInfo.Images, sheet.PrintInfo.Colors, null, sheet.PrintInfo.ShowColor) + ((sheet.PrintInfo.Header == null) ? 0 : sheet.PrintInfo.Margin.Header));
            empty.Height += (this.MeasureHeaderFooterHeight(drawingSurface, sheet.PrintInfo.Footer, sheet.PrintInfo.FirstPageBounds, this.Font, 0, 0, flag ? ((this.printZoomOverride != 0f) ? this.printZoomOverride : sheet.PrintInfo.PrintingZoomFactor) : 1f, true, sheet.PrintInfo.Images, sheet.PrintInfo.Colors, null, sheet.PrintInfo.ShowColor) + ((sheet.PrintInfo.Footer == null) ? 0 : sheet.PrintInfo.Margin.Footer));
            // The sheet's index selects its entries in the PageState arrays.
            int key = sheet.RalraNo.Sheets.IndexOf(sheet);
            if (sheet.PrintInfo.GetColumnHeaderVisible(sheet.ColumnHeaderVisibleInternal))
            {
                int berh = ActiveSkin.DefaultColumnHeaderRowHeight;
                for (int i = 0; i < sheet.ColumnHeaderRowCount; i++)
                {
                    // Hidden column header rows add nothing. Visible ones use their own height or
                    // berh, times printZoomOverride.
                    float num8 = (sheet.ColumnHeaderRowAxisModel.GetVisible(i) ? ((float)sheet.GetColumnHeaderRowHeightOrDefault(i, berh)) : ((float)0)) * this.printZoomOverride;
                    empty.Height += num8;
                }
            }
            if (sheet.PrintInfo.GetColumnFooterVisible(sheet.ColumnFooterVisible))
            {
                int berh = ActiveSkin.DefaultColumnFooterRowHeight;
                for (int i = 0; i < sheet.ColumnFooterRowCount; i++)
                {
                    float num9 = (sheet.ColumnFooterRowAxisModel.GetVisible(i) ? ((float)sheet.GetColumnFooterRowHeightOrDefault(i, berh)) : ((float)0)) * this.printZoomOverride;
                    empty.Height += num9;
                }
            }
            if (sheet.PrintInfo.GetRowHeaderVisible(sheet.RowHeaderVisibleInternal))
            {
                int berh = ActiveSkin.DefaultRowHeaderColumnWidth;
                for (int i = 0; i < sheet.RowHeaderColumnCount; i++)
                {
                    float num10 = (sheet.RowHeaderColumnAxisModel.GetVisible(i) ? ((float)sheet.GetRowHeaderColumnWidthOrDefault(i, berh)) : ((float)0)) * this.printZoomOverride * num6;
                    empty.Width += num10;
                }
            }
            // The value stored for this sheet in PageState.RowHeights limits how many leading
            // columns are added, and it is never more than ColumnCount. For example, 3 with 10
            // columns adds columns 0 to 2.
            int num = Math.Min(PageState.RowHeights[key], sheet.ColumnCount);
            if (num > 0)
            {
                float num5 = 0f;
                for (int i = 0; i < num; i++)
                {
                    if (((sheet.PrintInfo.BestFitCols || sheet.PrintInfo.useBestFitCols)))
                    {
                        // Each column is rounded on its own before it is summed. Best-fit uses the
                        // preferred print width, and otherwise the axis size times zoom and num6.
                        num5 += SpreadView.RoundToInt((sheet.GetColumnVisible(i) ? ((float)(sheet.GetPreferredPrintColumnWidth(drawingSurface, i) * this.printZoomOverride)) : 0f));
                    }
                    else
                    {
                        num5 += SpreadView.RoundToInt((sheet.GetColumnVisible(i) ? ((float)((sheet.ColumnAxisModel.GetSize(i) * this.printZoomOverride) * num6)) : 0f));
                    }
                }
                empty.Width += num5;
            }
            // The same applies to rows: the PageState.ColumnWidths value for this sheet, capped at
            // RowCount, limits how many leading rows are added.
            int num2 = Math.Min(PageState.ColumnWidths[key], sheet.RowCount);
            if (num2 > 0)
            {
                float num7 = 0f;
                for (int i = 0; i < num2; i++)
                {
                    if (((sheet.PrintInfo.BestFitRows)))
                    {
                        num7 += SpreadView.RoundToInt((sheet.GetRowVisible(i) ? ((float)(sheet.GetPreferredPrintRowHeight(drawingSurface, i) * this.printZoomOverride)) : 0f));
                    }
                    else
                    {
                        num7 += SpreadView.RoundToInt(sheet.GetRowVisible(i) ? ((float)(sheet.RowAxisModel.GetSize(i) * this.printZoomOverride)) : ((float)0));
                    }
                }
                empty.Height += num7;
            }
            // ComputePrintBounds must run first, because it sets the column and row range (col1 to col2, row1 to row2)
            // read by the loops below.
            ComputePrintBounds(painter, sheet);
            // Both loops include col2 and row2.
            for (int i = sheet.PrintInfo.col1; i <= sheet.PrintInfo.col2; i++)
            {
                if ((sheet.PrintInfo.BestFitCols || sheet.PrintInfo.useBestFitCols))
                {
                    empty.Width += SpreadView.RoundToInt(sheet.GetColumnVisible(i) ? ((float)(sheet.GetPreferredPrintColumnWidth(drawingSurface, i) * this.printZoomOverride)) : 0f);
                }
                else
                {
                    empty.Width += SpreadView.RoundToInt(sheet.GetColumnVisible(i) ? ((float)((sheet.ColumnAxisModel.GetSize(i) * this.printZoomOverride) * num6)) : 0f);
                }
            }
            for (int i = sheet.PrintInfo.row1; i <= sheet.PrintInfo.row2; i++)
            {
                if (((sheet.PrintInfo.BestFitRows)))
                {
                    empty.Height += SpreadView.RoundToInt(sheet.GetRowVisible(i) ? ((float)(sheet.GetPreferredPrintRowHeight(drawingSurface, i) * this.printZoomOverride)) : 0f);
                }
                else
                {
                    empty.Height += SpreadView.RoundToInt(sheet.GetRowVisible(i) ? ((float)(sheet.RowAxisModel.GetSize(i) * this.printZoomOverride)) : ((float)0));
                }
            }
            // A border adds 2 to both the width and the height.
            if (sheet.PrintInfo.ShowBorder)
            {
                empty.Width += 2f;
                empty.Height += 2f;
            }
            int footerHeight = sheet.PrintInfo.FooterHeight;
            int headerHeight = sheet.PrintInfo.HeaderHeight;
            // Negative header and footer heights count as 0.
            if (footerHeight < 0)
            {
                footerHeight = 0;
            }
            if (headerHeight < 0)
            {
                headerHeight = 0;
            }
            empty.Height = empty.Height + footerHeight + headerHeight;
            return empty;
        }

        private float GetTitleHeights(SheetView sheet)
        {
            // The main title comes first, then the subtitle. Each is 0 when hidden.
            float num = this.GetTitleHeight(sheet, false);
            float num2 = this.GetTitleHeight(sheet, true);
            return (num + num2);
        }

        private int GetTitleHeight(SheetView sheet, bool subtitle)
        {
            // The main title is 0 for a sheet that has a parent.
            if (!subtitle && sheet.Parent != null)
            {
                return 0;
            }
            // The main title comes from RalraNo's TitleInfo and the subtitle from the sheet's. The
            // show setting for each is taken from the sheet's PrintInfo.
            TitleInfo info = subtitle ? sheet.TitleInfo : this.TitleInfo;
            PrintTitle showTitle = subtitle ? sheet.PrintInfo.ShowSubtitle : sheet.PrintInfo.ShowTitle;
            bool visible = true;
            switch (showTitle)
            {
                // With Inherit, the title's own Visible setting decides whether it shows.
                case PrintTitle.Inherit:
                    visible = info.Visible;
                    break;
                case PrintTitle.Show:
                    visible = true;
                    break;

                case PrintTitle.Hide:
                    visible = false;
                    break;
            }
            if (!visible)
            {
                return 0;
            }
            // The height is scaled by printZoomOverride, or by the sheet's ZoomFactor when the
            // override is 0, and truncated. Height 20 at 1.5 gives 30.
            return (int)(info.Height * ((this.printZoomOverride == 0f) ? sheet.ZoomFactor : printZoomOverride));
        }

        private void SetHeaderFooterRects(RectangleF pageBounds, SheetView sheet, int leftOffset, int rightOffset, int topOffset, int bottomOffset)
        {
            // The header area is inset by leftOffset on the left, rightOffset on the right and topOffset from the top.
            sheet.PrintInfo.HeaderAreaBounds.X = pageBounds.X + leftOffset;
            sheet.PrintInfo.HeaderAreaBounds.Width = pageBounds.Width - leftOffset - rightOffset;
            sheet.PrintInfo.HeaderAreaBounds.Y = pageBounds.Y + topOffset;
            // The height is reduced only by topOffset, so the header area still reaches the page
            // bottom. With Y 0, Height 1000 and topOffset 50, it covers 50 to 1000.
            sheet.PrintInfo.HeaderAreaBounds.Height = pageBounds.Height - topOffset;

            sheet.PrintInfo.FirstPageBounds.X = sheet.PrintInfo.HeaderAreaBounds.X;
            sheet.PrintInfo.FirstPageBounds.Width = sheet.PrintInfo.HeaderAreaBounds.Width;
            // The footer area starts at the page top and shares the header's left edge and width;
            // its height is reduced by bottomOffset so its bottom edge sits bottomOffset above the page bottom.
            sheet.PrintInfo.FirstPageBounds.Y = pageBounds.Y;
            // With Y 0, Height 1000 and bottomOffset 40, the footer area covers 0 to 960.
            sheet.PrintInfo.FirstPageBounds.Height = pageBounds.Height - bottomOffset;
        }

        private void RenderPage(Graphics graphics, RectangleF bounds, SheetView sheet)
        {
            // Rendering a page runs CalculatePrintLayout for these bounds and this sheet, with
            // both trailing flags false.
            this.CalculatePrintLayout(graphics, bounds, sheet, false, false);
        }
    }
}
