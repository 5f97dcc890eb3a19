/*
 * Renders spreadsheet page headers and footers for printing, either through a parsed rich-text
 * section model or through a slash-code string split into lines. PaintHeaderFooter and
 * DrawHeaderFooterToPdf both build a PagePrintInfo from the page setup, parse the stored header or
 * footer into left, center and right sections, and draw each section into one rectangle with its
 * own horizontal alignment, with footers anchored at the bottom. PrintHeaderFooterPage picks the
 * first-page, even-page or default image and color set for the sheet view's current page and hands
 * the string to LayoutHeaderFooterLines. That method splits the string at line, right and center
 * codes and sums the tallest section of each line through MeasureFormattedText.
 * ExpandHeaderFooterCodes replaces page, page-count, time and date codes in a plain string.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Text;
using System.Drawing;
using FarPoint.PDF;
using FarPoint.Win.Spread.DrawingSpace;
using FarPoint.Win.Touch;

namespace FarPoint.Win.Spread {
	/// <summary>
	/// Displays the contents of a spreadsheet in a table-like format.
	/// </summary>
	public partial class RalraNo : Control, ISerializeSupport
		, ISerializeSettings, ISerializeStyles, ISerializeData
		, ISerializePresentation2
		, ISerializePresentation
		, IInternalCommunication
		, ISupportInitialize
		, ISerializeSupport3
		, ISerializeStyles2
		, ISerializeDrawing
		, IWindowlessChildSupport
		, IHostChildControls
		, IManipulationEvents
		, ITouchEvents
		, ITouchStatusProvider
		, ISheetViewInitializer
		, System.ComponentModel.ICustomTypeDescriptor
		{
		/// <summary>
		/// Expands the page number, page count, date and time codes of a header or footer string.
		/// </summary>
		/// <param name="str">
		/// The text and printing formatting codes that make up the header or footer. A slash is written
		/// directly in the string by using two (//) consecutive slashes.
		/// </param>
		/// <param name="length">The expected length of the string after it has been formatted.</param>
		/// <param name="pageNumber">The number of the current page.</param>
		/// <param name="pageCount">The total number of pages.</param>
		/// <remarks>
		/// The codes are /p (current page), /pc (page count), /ts and /tl (short and long time),
		/// /ds and /dl (short and long date).
		/// </remarks>
		private string ExpandHeaderFooterCodes(string str, int length, int pageNumber, int pageCount)
		{
			StringBuilder output = null;
			StringBuilder s2 = new StringBuilder();

			// sum starts at length, grows by the printed length of each recognised code, and drops
			// by one for each "//". It is only compared with zero later, so this first pass
			// decides whether the second pass runs at all.
			int sum = length;
			output = new StringBuilder(str);
			int first = output.ToString().IndexOf("/");
			while (first != -1)
			{
				// str.Length - output.Length is the number of source characters already consumed,
				// so scanning stops once length characters of str have been read.
				if (str.Length - output.Length >= length) break;

				// Drops everything up to and including the slash, leaving the code letter at
				// output[0]; a slash at the very end ends the scan.
				output.Remove(0, first + 1);
				if (output.Length == 0) break;

				// A /p at the very end of the string adds nothing, because the length check after
				// removing 'p' fails.
				if (output[0] == 'p' || output[0] == 'P')
				{ // /p or /pc
					output.Remove(0, 1);
                    if (output.Length != 0)
					{
						if (output[0] == 'c' || output[0] == 'C')
						{ // /pc
							output.Remove(0, 1);
							sum += pageCount.ToString(System.Globalization.CultureInfo.InvariantCulture).Length;
						}
						else
						{
							sum += pageNumber.ToString(System.Globalization.CultureInfo.InvariantCulture).Length;
						}
					}
				}
				else if (output[0] == 't' || output[0] == 'T')
				{ // /tl or /ts
					// A /t or /d followed by a letter other than s or l adds nothing; only the
					// code letter is removed and the scan moves on to the next slash.
					output.Remove(0, 1);
					if (output.Length != 0)
					{
						if (output[0] == 's' || output[0] == 'S')
						{ // /ts
							output.Remove(0, 1);
							sum += System.DateTime.Now.ToString(System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern).Length;
						}
						else if (output[0] == 'l' || output[0] == 'L')
						{ // /tl
							output.Remove(0, 1);
							sum += System.DateTime.Now.ToString(System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.LongTimePattern).Length;
						}
					}
				}
				else if (output[0] == 'd' || output[0] == 'D')
				{ // /ds or /dl
					output.Remove(0, 1);
					if (output.Length != 0)
					{
						if (output[0] == 's' || output[0] == 'S')
						{ // /ds
							output.Remove(0, 1);
							sum += System.DateTime.Now.ToString(System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern).Length;
						}
						else if (output[0] == 'l' || output[0] == 'L')
						{ // /dl
							output.Remove(0, 1);
							sum += System.DateTime.Now.ToString(System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.LongDatePattern).Length;
						}
					}
				}
				else if (output.Length != 0 && output[0] == '/')
				{
                    // An escaped slash counts one less, and its second slash is removed so it is
                    // not read as the start of another code.
                    sum--;
					output.Remove(0, 1);
				}

				first = output.ToString().IndexOf("/");
			}

			// When sum ends at zero, for example when length is 0 and the first loop stops at
			// once, the second pass is skipped and an empty string is returned.
			if (sum != 0)
			{
    			output = new StringBuilder(str);
    			s2 = new StringBuilder(null);

    			// i counts source characters consumed, codes included: each branch adds one per
    			// extra character it removes and the loop header adds the last one, so exactly
    			// length characters of str are read. Each step reads output[0], so the loop relies
    			// on length being no larger than str.Length.
    			for (int i = 0; i < length; i++)
    			{
    				// Example: str "Page /p of /pc", length 14, pageNumber 3, pageCount 10. "Page
    				// " is copied, "/p" becomes "3" because a space follows, " of " is copied and
    				// "/pc" becomes "10", giving "Page 3 of 10".
    				if (output[0] == '/' && output.Length > 1 && (output[1] == 'p' || output[1] == 'P'))
    				{ // /p or /pc
    					output.Remove(0, 1);
    					i++;

    					// After the slash is removed, output[0] is the code letter and output[1]
    					// the character after it; a /p at the very end of str prints the page
    					// number.
    					if (output.Length > 1)
    					{
    						if (output[1] == 'c' || output[1] == 'C')
    						{ // /pc
    							output.Remove(0, 1);
    							i++;
    							s2.Append(pageCount.ToString(System.Globalization.CultureInfo.InvariantCulture));
    						}
    						else
    						{
    							s2.Append(pageNumber.ToString(System.Globalization.CultureInfo.InvariantCulture));
    						}
    					}
    					else
    					{
    						s2.Append(pageNumber.ToString(System.Globalization.CultureInfo.InvariantCulture));
    					}

    					// Removes the last character of the code, 'p' or 'c'; continue skips the
    					// literal copy below.
    					output.Remove(0, 1);
    					continue;
    				}

    				// A /t not followed by s or l is dropped with no output, and the next
    				// character is then copied as ordinary text.
    				if (output[0] == '/' && output.Length > 1 && (output[1] == 't' || output[1] == 'T'))
    				{ // /tl or /ts
    					output.Remove(0, 1);
    					i++;

    					if (output.Length > 1)
    					{
    						if (output[1] == 's' || output[1] == 'S')
    						{ // /ts
    							output.Remove(0, 1);
    							i++;
    							s2.Append(System.DateTime.Now.ToString(System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern));
    						}
    						else if (output[1] == 'l' || output[1] == 'L')
    						{ // /tl
    							output.Remove(0, 1);
    							i++;
    							s2.Append(System.DateTime.Now.ToString(System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.LongTimePattern));
    						}
    					}

    					output.Remove(0, 1);
    					continue;
    				}

		// Handled like the time codes, using the current culture's short or long date pattern.
		if (output[0] == '/' && output.Length > 1 && (output[1] == 'd' || output[1] == 'D'))
		{ // /ds or /dl
			output.Remove(0, 1);
			i++;

			if (output.Length > 1)
			{
				if (output[1] == 's' || output[1] == 'S')
				{ // /ds
					output.Remove(0, 1);
					i++;
					s2.Append(System.DateTime.Now.ToString(System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern));
				}
				else if (output[1] == 'l' || output[1] == 'L')
				{ // /dl
					output.Remove(0, 1);
					i++;
					s2.Append(System.DateTime.Now.ToString(System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.LongDatePattern));
				}
			}

			output.Remove(0, 1);
			continue;
		}

		// "//" writes one slash and consumes both characters; any other character, including a
		// lone slash before an unknown letter, is copied as is.
		if (output[0] == '/' && output.Length > 1 && output[1] == '/')
		{
			s2.Append('/');
			i++;
			output.Remove(0, 1);
		}
		else s2.Append(output[0]);

		output.Remove(0, 1);
	}
			}

			return s2.ToString();
		}

        internal void PaintHeaderFooter(GrapeCity.Spreadsheet.Win.SpreadWindowGraphics g, GrapeCity.Spreadsheet.Printing.PageSetup page,
            System.Drawing.RectangleF rect, System.Drawing.Font font, int pageNumber, int pageCount, float zoomFactor, GrapeCity.Spreadsheet.Worksheet worksheet, bool isHeader, bool gdiWrapper = true)
	    {
            // pageInfo is handed to the parser with the source text and carries the sheet name,
            // current page and page count.
            GrapeCity.Spreadsheet.Printing.PagePrintInfo pageInfo = isHeader ? GrapeCity.Spreadsheet.Printing.PagePrintInfo.FromHeader(page)
                : GrapeCity.Spreadsheet.Printing.PagePrintInfo.FromFooter(page);
            pageInfo.WorksheetName = worksheet.Name;
            pageInfo.Page = pageNumber;
            pageInfo.Pages = pageCount;

            string source = page.GetHeaderFooter(isHeader, false);
            if (!gdiWrapper)
            {
                pageInfo.Page = pageNumber;
            }
            GrapeCity.Spreadsheet.Printing.RichTextHeaderFooterParser parser = new GrapeCity.Spreadsheet.Printing.RichTextHeaderFooterParser(this.Workbook, source, pageInfo);
            parser.ParseSection(GrapeCity.Spreadsheet.Printing.HeaderFooterParser.Section.All);

            // Edges are truncated to whole units, and the right and bottom edges are passed as the
            // last two arguments.
            var r = new GrapeCity.Drawing.Rect((int)rect.X, (int)rect.Y, (int)rect.Right, (int)rect.Bottom);

            var paintingData = GrapeCity.Native.WindowsGraphics.TextPaintingData.Empty;
            // flatten styles
            if (Workbook.Styles.IsFlattenStyles && Workbook.SpreadControl.FeatureSet.ExcelCompatiblePrinting)
            {
                // With flattened styles under Excel-compatible printing, the workbook's Normal
                // style font is used and the font argument is ignored; otherwise the given font is
                // converted with black as its color.
                paintingData.Font = Workbook.Styles.NormalStyle.Font;
            }
            else
            {
                paintingData.Font = GrapeCity.Spreadsheet.Win.SCStyleExtensions.ToSCFont(font,
                    GrapeCity.Spreadsheet.Color.FromKnownColor(GrapeCity.Core.KnownColor.Black, 0d));
            }
            // The zoom is only set when it differs from 1, leaving the default in paintingData
            // otherwise.
            if (zoomFactor != 1f)
                paintingData.ZoomFactor = zoomFactor;

            var flags = default(GrapeCity.Native.TextFormatFlags);
            // Footers add the Bottom flag so their text sits at the bottom of the rectangle;
            // headers carry no vertical flag.
            if (isHeader == false)
                flags |= GrapeCity.Native.TextFormatFlags.Bottom;
            // With gdiWrapper, drawing is bracketed by StartGdiPrinting and StopGdiPrinting, and
            // the page's BlackAndWhite setting turns on grayscale.
            if (gdiWrapper)
                g.StartGdiPrinting();
            if (gdiWrapper)
                paintingData.IsGrayscale = page.BlackAndWhite;

            // All three sections are drawn into the same rectangle r with only the horizontal flag
            // differing; a null section is skipped.
            if (parser.LeftText != null)
            {
                var ft = GrapeCity.Spreadsheet.FormatResult.Create(parser.LeftText);
                g.DrawText(this.workbook, ref ft, ref r, ref paintingData, flags | GrapeCity.Native.TextFormatFlags.Left);
            }
            if (parser.CenterText != null)
            {
                var ft = GrapeCity.Spreadsheet.FormatResult.Create(parser.CenterText);
                g.DrawText(this.workbook, ref ft, ref r, ref paintingData, flags | GrapeCity.Native.TextFormatFlags.Center);
            }
            if (parser.RightText != null)
            {
                var ft = GrapeCity.Spreadsheet.FormatResult.Create(parser.RightText);
                g.DrawText(this.workbook, ref ft, ref r, ref paintingData, flags | GrapeCity.Native.TextFormatFlags.Right);
            }

            if (gdiWrapper)
                g.StopGdiPrinting();
		}

        /// <summary>
        /// Chooses the image and color arrays for the current page and lays out str through
        /// LayoutHeaderFooterLines; the returned height is discarded.
        /// </summary>
        internal void PrintHeaderFooterPage(Graphics g, SheetView v, string str, RectangleF rect, float zoomFactor, bool isHeader, PdfGraphics pdfGraphics, int pageNumber)
        {
            Image[] images;
            System.Drawing.Color[] colors;

            GrapeCity.Spreadsheet.Worksheet ws = v.Worksheet;
            // CurrentPage + PageOffset is treated as a zero-based index. Index 0 uses the
            // first-page set when DifferentFirstPageHeaderFooter is on, and an odd index, such as
            // 1 for the second page, uses the even-page set; the first-page test wins when both
            // apply.
            if (ws.PageSetup.DifferentFirstPageHeaderFooter && v.PrintInfo.CurrentPage + v.PrintInfo.PageOffset == 0)
            {
                images = v.PrintInfo.FirstImages;
                colors = v.PrintInfo.FirstColors;
            }
            else if (ws.PageSetup.OddAndEvenPagesHeaderFooter && (v.PrintInfo.CurrentPage + v.PrintInfo.PageOffset) % 2 == 1)
            {
                images = v.PrintInfo.EvenImages;
                colors = v.PrintInfo.EvenColors;
            }
            else
            {
                images = v.PrintInfo.Images;
                colors = v.PrintInfo.Colors;
            }

            // The displayed page number adds FirstPageNumber to that index, so index 1 with
            // FirstPageNumber 1 gives 2. This method's pageNumber argument fills the pageCount
            // position, and the control's own Font is used.
            LayoutHeaderFooterLines(g, str, rect, this.Font, v.PrintInfo.CurrentPage + v.PrintInfo.PageOffset + v.PrintInfo.FirstPageNumber, pageNumber, zoomFactor, isHeader, images, colors, pdfGraphics, v.PrintInfo.ShowColor);
        }

        /// <summary>
        /// Parses like PaintHeaderFooter, but each section is drawn on the PDF graphics through
        /// DrawingHelper.DrawWrappedText as ft.Text in black, so only the section's plain text
        /// reaches the page.
        /// </summary>
        internal void DrawHeaderFooterToPdf(PdfGraphics g, GrapeCity.Spreadsheet.Printing.PageSetup page, RectangleF rect, Font font, int pageNumber, int pageCount, float zoomFactor, GrapeCity.Spreadsheet.Worksheet worksheet, bool isHeader)
	    {
            GrapeCity.Spreadsheet.Printing.PagePrintInfo pageInfo = isHeader ? GrapeCity.Spreadsheet.Printing.PagePrintInfo.FromHeader(page)
                : GrapeCity.Spreadsheet.Printing.PagePrintInfo.FromFooter(page);
            pageInfo.WorksheetName = worksheet.Name;
            pageInfo.Page = pageNumber;
            pageInfo.Pages = pageCount;

            string source = page.GetHeaderFooter(isHeader, false);
            GrapeCity.Spreadsheet.Printing.RichTextHeaderFooterParser parser = new GrapeCity.Spreadsheet.Printing.RichTextHeaderFooterParser(this.Workbook, source, pageInfo);
            parser.ParseSection(GrapeCity.Spreadsheet.Printing.HeaderFooterParser.Section.All);

            System.Drawing.Color color = System.Drawing.Color.Black;
            System.Drawing.Brush brush = new SolidBrush(color);
            // One StringFormat is shared by the three sections: its line alignment puts headers at
            // the top and footers at the bottom, and Alignment is reset before each draw.
            StringFormat stringFormat = new StringFormat(StringFormatFlags.NoWrap);
            stringFormat.LineAlignment = isHeader ? StringAlignment.Near : StringAlignment.Far;

            if (parser.LeftText != null)
            {
                var ft = GrapeCity.Spreadsheet.FormatResult.Create(parser.LeftText);
                stringFormat.Alignment = StringAlignment.Near;
                DrawingHelper.DrawWrappedText(g, ft.Text, font, stringFormat, color, rect, System.Drawing.Text.HotkeyPrefix.None);
            }
            if (parser.CenterText != null)
            {
                var ft = GrapeCity.Spreadsheet.FormatResult.Create(parser.CenterText);
                stringFormat.Alignment = StringAlignment.Center;
                DrawingHelper.DrawWrappedText(g, ft.Text, font, stringFormat, color, rect, System.Drawing.Text.HotkeyPrefix.None);
            }
            if (parser.RightText != null)
            {
                var ft = GrapeCity.Spreadsheet.FormatResult.Create(parser.RightText);
                stringFormat.Alignment = StringAlignment.Far;
                DrawingHelper.DrawWrappedText(g, ft.Text, font, stringFormat, color, rect, System.Drawing.Text.HotkeyPrefix.None);
            }
		}

        /// <summary>
        /// Splits str into lines and sections and returns the summed height of the lines as
        /// MeasureFormattedText reports it; null or empty input returns 0.
        /// </summary>
        internal int LayoutHeaderFooterLines(Graphics graphics, string str, RectangleF rect, Font font, int pageNumber, int pageCount, float zoomFactor, bool isHeader, Image[] images, System.Drawing.Color[] colors, PdfGraphics pdfGraphics, bool showColor)
        {
            if (str == null || str.Length == 0)
                return 0;

            System.Drawing.Color[] extColors = colors;

            // When color is off, the caller's colors are copied before conversion to grayscale, so
            // the caller's array is left unchanged.
            if (!showColor && colors != null)
            {
                extColors = new System.Drawing.Color[colors.Length];
                colors.CopyTo(extColors, 0);
                for (int ix = 0; ix < extColors.Length; ix++)
                {
                    extColors[ix] = ElementWindowless.ToGrayscale(extColors[ix]);
                }

            }
            Image[] extImages = images;
            // Grayscale images are made into a new array here and disposed once all lines are
            // done.
            if (!showColor && images != null && images.Length != 0)
            {
                extImages = new Image[images.Length];
                for (int ix = 0; ix < images.Length; ix++)
                {
                    extImages[ix] = ElementWindowless.ToGrayscale(images[ix]);
                }
            }

            int totalHeight = 0;

            // Each pass consumes one line of str, and the loop ends when nothing is left.
            while (str.Length > 0)
            {
                String newStr = null;
                String rightStr = null;
                String centerStr = null;

                // A code occupies two characters at the returned index: if FindCode returns 5,
                // characters 0 to 4 form this line and the rest resumes at index 7.
                int index = HeaderFooterCodes.FindCode(str, "n");
                if (index == -1)
                {
                    newStr = str;
                    str = String.Empty;
                }
                else
                {
                    newStr = str.Substring(0, index);
                    str = str.Remove(0, index + 2);
                }

                // Text after the right code is the right section; what precedes it still holds the
                // left and center sections.
                index = HeaderFooterCodes.FindCode(newStr, "r");
                if (index != -1)
                {
                    rightStr = newStr.Substring(index + 2);
                    newStr = newStr.Substring(0, index);
                }

                // Starting at -2 makes the first search begin at 0. A match that is also the start
                // of a "cl" code is skipped and the search resumes two characters later, so only a
                // standalone center code splits the line.
                index = -2;
                do
                {
                    index = HeaderFooterCodes.FindCodeFrom(newStr, "c", index + 2);
                }
                while (index != -1 && index == HeaderFooterCodes.FindCodeFrom(newStr, "cl", index));

                if (index != -1)
                {
                    centerStr = newStr.Substring(index + 2);
                    newStr = newStr.Substring(0, index);
                }

                int maxHeight = 0;

                // Each line is placed below the earlier ones by offsetting Y and shrinking the
                // height by totalHeight.
                RectangleF r = new RectangleF(rect.X, rect.Y + totalHeight, rect.Width, rect.Height - totalHeight);

                int width = MeasureFormattedText(graphics, newStr, r, font, pageNumber, pageCount, zoomFactor, true, extImages, extColors, pdfGraphics).Width;
                // The left section uses the whole line rectangle; its height comes from the call
                // that passes isHeader, while the width call passes true in that position.
                maxHeight = Math.Max(maxHeight, MeasureFormattedText(graphics, newStr, r, font, pageNumber, pageCount, zoomFactor, isHeader, extImages, extColors, pdfGraphics).Height);

                if (centerStr != null && centerStr.Length > 0)
                {
                    int centerWidth = MeasureFormattedText(graphics, centerStr, r, font, pageNumber, pageCount, zoomFactor, true, extImages, extColors, pdfGraphics).Width;

                    // The center rectangle has the section's own width, centred on the line: with
                    // r.X 0, r.Width 600 and centerWidth 101 the left edge is 300 - 50 = 250,
                    // since centerWidth / 2 is integer division.
                    RectangleF rectCenter = new RectangleF(r.X + (r.Width / 2f - centerWidth / 2),
                        r.Y,
                        centerWidth,
                        r.Height);

                    maxHeight = Math.Max(maxHeight, MeasureFormattedText(graphics, centerStr, rectCenter, font, pageNumber, pageCount, zoomFactor, isHeader, extImages, extColors, pdfGraphics).Height);
                }

                if (rightStr != null && rightStr.Length > 0)
                {
                    int rightWidth = MeasureFormattedText(graphics, rightStr, r, font, pageNumber, pageCount, zoomFactor, true, extImages, extColors, pdfGraphics).Width;

                    // The right section's rectangle ends at r.Right, so its text is aligned to the
                    // right edge.
                    RectangleF rectRight = new RectangleF(r.Right - rightWidth,
                        r.Y,
                        rightWidth,
                        r.Height);

                    maxHeight = Math.Max(maxHeight, MeasureFormattedText(graphics, rightStr, rectRight, font, pageNumber, pageCount, zoomFactor, isHeader, extImages, extColors, pdfGraphics).Height);
                }
                // A line is as tall as its tallest section.
                totalHeight += maxHeight;
            }
            if (!showColor && images != null && images.Length != 0)
            {
                foreach (Image image in extImages)
                    image.Dispose();
            }

            return totalHeight;
        }

        /// <summary>
        /// Forwards to MeasureFormattedText with no PDF graphics; the int zoomFactor widens to
        /// float.
        /// </summary>
        internal Size GetHeaderFooterSize(Graphics g, string str, RectangleF rect, Font font, int pageNumber, int pageCount, int zoomFactor, bool isHeader, Image[] images, System.Drawing.Color[] colors)
        {
            return MeasureFormattedText(g, str, rect, font, pageNumber, pageCount, zoomFactor, isHeader, images, colors, null);
        }
        }
}
