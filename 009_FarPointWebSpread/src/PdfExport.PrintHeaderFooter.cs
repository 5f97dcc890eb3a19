/*
 * Draws page decorations for the PDF export: grid lines gathered per row and column, a background
 * bitmap faded toward white, header and footer text driven by slash codes, and pages of cell
 * notes. PrintSheetNotes drives the note pages. In draw mode it paints the background with opacity
 * forced to 0 and prints the header and footer for its first note. It resumes from the
 * printNoteRow and printNoteCol fields that earlier calls and ResumeNoteStart leave behind.
 * PrintHeaderFooter cuts its text into segments and has CreatePrintString expand each one; with
 * bCalc set, both methods measure without drawing.
 */
namespace FarPoint.Web.Spread
{
    internal partial class PdfExport
    {
        /// <summary>
        /// Collects line segments in a GridLinePainter and paints them in a single call. Without
        /// all three layout models, only the outline of rect is drawn. Otherwise every row
        /// intersecting rect adds a top and a bottom line, and every intersecting column adds a
        /// left and a right line, each only when its line kind is enabled. After that, each cell
        /// rectangle is passed to SplitGridLineByRectangle.
        /// </summary>
        private void PrintGridLine(FarPoint.PDF.PdfGraphics g,
            FarPoint.Web.Spread.GridLine hGridLine,
            FarPoint.Web.Spread.GridLine vGridLine,
            RowLayoutModel rowLayoutModel,
            ColumnLayoutModel colLayoutModel,
            CellLayoutModel cellLayoutModel,
            System.Drawing.RectangleF rect)
        {
            // A line kind is drawn only when its Type is not None; a None horizontal type
            // suppresses every top and bottom segment in both the outline path and the per-row
            // path.
            bool hasHGridLine = hGridLine.Type != FarPoint.Web.Spread.GridLineType.None;
            bool hasVGridLine = vGridLine.Type != FarPoint.Web.Spread.GridLineType.None;
            PdfExport.GridLinePainter painter = new PdfExport.GridLinePainter();
            if (painter == null)
            {
                return;
            }

            // Fallback when any layout model is missing: p1 to p4 run clockwise from the top-left
            // corner, so the top edge is p1 to p2, the right edge p2 to p3, the bottom edge p4 to
            // p3 and the left edge p1 to p4.
            if (rowLayoutModel == null || colLayoutModel == null || cellLayoutModel == null)
            {
                System.Drawing.PointF p1 = new System.Drawing.PointF(rect.X, rect.Y);
                System.Drawing.PointF p2 = new System.Drawing.PointF(rect.X + rect.Width, rect.Y);
                System.Drawing.PointF p3 = new System.Drawing.PointF(rect.X + rect.Width, rect.Y + rect.Height);
                System.Drawing.PointF p4 = new System.Drawing.PointF(rect.X, rect.Y + rect.Height);
                if (hasHGridLine)
                {
                    painter.AddTopGridLine(p1, p2, rect.Width, rect.Height);
                    painter.AddBottomGridLine(p4, p3, rect.Width, rect.Height);
                }
                if (hasVGridLine)
                {
                    painter.AddLeftGridLine(p1, p4, rect.Width, rect.Height);
                    painter.AddRightGridLine(p2, p3, rect.Width, rect.Height);
                }
                // The early return keeps the outline path from also running the row, column and
                // cell loops, which would dereference the missing models.
                painter.Paint(g, hGridLine, vGridLine, System.Drawing.Color.Empty);
                return;
            }

            if (hasHGridLine)
            {
                for (int rowIndex = 0; rowIndex < rowLayoutModel.Count; rowIndex++)
                {
                    RowLayout row = rowLayoutModel[rowIndex];
                    // Rectangle.Truncate cuts each float component toward zero, so a rect at X
                    // 10.7 with width 5.9 is tested as X 10, width 5; rows outside that integer
                    // rectangle add no lines.
                    if (!row.Intersects(System.Drawing.Rectangle.Truncate(rect)))
                    {
                        continue;
                    }
                    // Horizontal segments span the whole width of rect; the row supplies only the
                    // Y positions, row.Y for the top line and row.Y + row.Height for the bottom
                    // line, and its height is passed alongside.
                    System.Drawing.PointF point = new System.Drawing.PointF(rect.X, row.Y);
                    System.Drawing.PointF point2 = new System.Drawing.PointF(rect.X + rect.Width, row.Y);
                    painter.AddTopGridLine(point, point2, rect.Width, row.Height);
                    point = new System.Drawing.PointF(rect.X, row.Y + row.Height);
                    point2 = new System.Drawing.PointF(rect.X + rect.Width, row.Y + row.Height);
                    painter.AddBottomGridLine(point, point2, rect.Width, row.Height);
                }
            }
            if (hasVGridLine)
            {
                for (int colIndex = 0; colIndex < colLayoutModel.Count; colIndex++)
                {
                    ColumnLayout column = colLayoutModel[colIndex];
                    if (!column.Intersects(System.Drawing.Rectangle.Truncate(rect)))
                    {
                        continue;
                    }
                    // Vertical segments mirror the row case: X comes from column.X and column.X +
                    // column.Width, and each segment runs from rect.Y to the bottom edge of rect.
                    System.Drawing.PointF point3 = new System.Drawing.PointF(column.X, rect.Y);
                    System.Drawing.PointF point4 = new System.Drawing.PointF(column.X, rect.Y + rect.Height);
                    painter.AddLeftGridLine(point3, point4, column.Width, rect.Height);
                    point3 = new System.Drawing.PointF(column.X + column.Width, rect.Y);
                    point4 = new System.Drawing.PointF(column.X + column.Width, rect.Y + rect.Height);
                    painter.AddRightGridLine(point3, point4, column.Width, rect.Height);
                }
            }
            if (hasHGridLine || hasVGridLine)
            {
                // The cell rectangles reach the painter only after every row and column segment
                // has been added, and only when at least one line kind is enabled.
                for (int i = 0; i < cellLayoutModel.Count; i++)
                {
                    CellLayout layout = cellLayoutModel[i];
                    painter.SplitGridLineByRectangle(new System.Drawing.RectangleF(layout.X, layout.Y, layout.Width, layout.Height));
                }
            }    
            painter.Paint(g, hGridLine, vGridLine, System.Drawing.Color.Empty);
        }

        /// <summary>
        /// Renders the background through FirePrintBackground into an offscreen bitmap the size of
        /// vr. When PrintInfo.Opacity is below 255, it then rewrites the pixels and draws the
        /// bitmap onto the PDF at vr's position, provided some pixel has nonzero alpha.
        /// </summary>
        private void PrintBackgroundForPdf(SheetView sheetView, FarPoint.PDF.PdfGraphics g, System.Drawing.Rectangle vr)
        {
            // A zero or negative size would make the Bitmap constructor throw, so empty regions
            // return before any bitmap is created.
            if (vr.Width <= 0 || vr.Height <= 0)
            {
                return;
            }

            using (System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(vr.Width, vr.Height))
            {            
                using (System.Drawing.Graphics graph = System.Drawing.Graphics.FromImage(bitmap))
                {
                    // Shifting by -vr.X and -vr.Y lets the handler draw in page coordinates: a
                    // point at vr's top-left corner lands at bitmap pixel (0, 0).
                    graph.TranslateTransform(-vr.X, -vr.Y);
                    // The handler receives PrintInfo.page plus one as its page number.
                    FirePrintBackground(graph, vr, sheetView.PrintInfo.page + 1);
                }

                // Only opacities below 255 reach the pixel pass and the DrawImage call inside this
                // block, so at 255 nothing is drawn onto the PDF.
                if (sheetView.PrintInfo.Opacity < 255)
                {
                    // Locking as Format32bppArgb gives four bytes per pixel in blue, green, red,
                    // alpha order, so the loop treats pixel[i + 3] as alpha. At four bytes per
                    // pixel, Stride times Height covers the whole image.
                    System.Drawing.Imaging.BitmapData sourceData = bitmap.LockBits(new System.Drawing.Rectangle(0, 0, bitmap.Width, bitmap.Height),
                                                                                   System.Drawing.Imaging.ImageLockMode.ReadWrite,
                                                                                   System.Drawing.Imaging.PixelFormat.Format32bppArgb);
                    System.IntPtr scan0 = sourceData.Scan0;
                    byte[] pixel = new byte[sourceData.Stride * sourceData.Height];
                    System.Runtime.InteropServices.Marshal.Copy(scan0, pixel, 0, pixel.Length);
                    // isBlank becomes true at the first pixel whose alpha is nonzero and gates the
                    // final DrawImage, so a fully transparent background adds nothing to the PDF.
                    bool isBlank = false;
                    for (int i = 0; i < pixel.Length; i += 4)
                    {
                        if (pixel[i + 3] != 0)
                        {
                            if (isBlank == false)
                            {
                                isBlank = true;
                            }
                            // Each colour channel c is blended toward white as c * (255 - o) / 255
                            // + o with integer division. For o = 128, c = 0 becomes 128, and c =
                            // 255 stays 255 (255 * 127 / 255 = 127, plus 128). The result never
                            // exceeds 255, so Convert.ToByte cannot overflow. Alpha is left as it
                            // was, and o = 0 skips the step and leaves the colours unchanged.
                            if (sheetView.PrintInfo.Opacity > 0)
                            {
                                pixel[i] = System.Convert.ToByte(pixel[i] * (255 - sheetView.PrintInfo.Opacity) / 255 + sheetView.PrintInfo.Opacity);
                                pixel[i + 1] = System.Convert.ToByte(pixel[i + 1] * (255 - sheetView.PrintInfo.Opacity) / 255 + sheetView.PrintInfo.Opacity);
                                pixel[i + 2] = System.Convert.ToByte(pixel[i + 2] * (255 - sheetView.PrintInfo.Opacity) / 255 + sheetView.PrintInfo.Opacity);
                            }
                        }
                        else if (pixel[i + 3] == 0)
                        {
                            // Fully transparent pixels get white colour channels while their alpha
                            // stays zero.
                            pixel[i] = 255;
                            pixel[i + 1] = 255;
                            pixel[i + 2] = 255;
                        }
                    }
                    // The edited bytes are copied back before UnlockBits, which commits them to
                    // the bitmap that DrawImage then reads.
                    System.Runtime.InteropServices.Marshal.Copy(pixel, 0, scan0, pixel.Length);
                    bitmap.UnlockBits(sourceData);
                    sourceData = null;

                    if (isBlank)
                    {
                        // The bitmap is placed at vr.X, vr.Y, matching the offset that
                        // TranslateTransform removed while rendering.
                        g.DrawImage(bitmap, vr.X, vr.Y);
                    }
                }
            }
        }

        /// <summary>
        /// Walks text as segments separated by slash codes and returns the total height of all
        /// lines in whole units. Codes that change layout or style end the current segment, which
        /// is drawn before the code takes effect. Page, date, time and doubled-slash codes stay
        /// inside the segment for CreatePrintString to expand. With bCalc set, nothing is drawn and
        /// only line heights are measured. Otherwise text goes to gPDF when it is given and to g
        /// when it is not, while every measurement uses g.
        /// </summary>
        internal int PrintHeaderFooter(System.Drawing.Graphics g, string text, System.Drawing.RectangleF rcHeaderFooter, System.Drawing.Font hBaseFont, int nPageNum, int nPageCount, int nZoom, bool bCalc, System.Drawing.Image[] imgList, System.Drawing.Color[] colorList, FarPoint.PDF.PdfGraphics gPDF)
        {
            bool newline = false;
            int tempWidth;
            int nHeight = 0;
            int nWidth = 0;
            int newWidth;
            int height = 0;
            int areaWidth = 0;
            string work;
            string sign;
            // phFont holds fonts saved by /fs1 to /fs9 for recall with /f1 to /f9; slot 0 receives
            // the base font, but no code can address it.
            System.Drawing.Font[] phFont = new System.Drawing.Font[10];
            System.Drawing.Font hWorkFont;
            System.Drawing.Font hPrintFont;
            // Alignment values are 0 left, 1 centre and 2 right. sAlign holds the latest code's
            // value, sAlignW the value that applies to the text after it, and sAlignPrint the
            // value used for the segment being drawn now.
            short sAlign = 0;
            short sAlignN = 0;
            short sAlignW;
            short sAlignPrint;
            bool signflg = false;
            bool @checked = false;
            bool printflg = false;
            System.Drawing.SizeF s;
            float numHeight;
            string workFontName = null;
            float workFontSize = 0;
            bool workFontBold = false;
            bool workFontItalic = false;
            bool workFontUnderline = false;
            bool workFontStrikeout = false;
            System.Drawing.FontStyle fontstyle;

            // iFsetgraph and iCsetcol hold indexes into imgList and colorList parsed from /g and
            // /cl codes; -1 means none has been parsed yet.
            int iFlg = 0;
            int iFsetgraph = -1;
            int iCsetcol = -1;
            // setColor is the brush colour for the next drawn segment. It goes back to black after
            // each drawn segment and is reassigned from colorList at the end of each pass once
            // bSetColor is set.
            System.Drawing.Color setColor = System.Drawing.Color.Black;
            bool bSetImg = false;
            bool bSetColor = false;

            System.Text.StringBuilder workText;

            if (text == null || text.Length == 0)
            {
                return 0;
            }
            if (g == null)
            {
                return 0;
            }

            // Text beginning with a NUL character is treated like empty text and yields height 0.
            if (text[0] == '\0')
            {
                return 0;
            }

            // The working style starts as a copy of hBaseFont's properties. /f codes edit these
            // copies, and a new Font is built from all six whenever any of them changes.
            workFontName = hBaseFont.Name;
            workFontSize = hBaseFont.Size;
            workFontBold = hBaseFont.Bold;
            workFontItalic = hBaseFont.Italic;
            workFontUnderline = hBaseFont.Underline;
            workFontStrikeout = hBaseFont.Strikeout;

            hPrintFont = hBaseFont;
            phFont[0] = hPrintFont;
            // workText is consumed from the front as codes are parsed. work keeps the text from
            // the start of the current unprinted segment, so the difference in their lengths
            // locates the next code inside work.
            workText = new System.Text.StringBuilder(text);
            work = text;
            sAlignW = sAlign;
            // areaWidth is needed only for centring and right alignment while drawing; in measure
            // mode it stays 0.
            if(!bCalc)
                areaWidth = (int)(rcHeaderFooter.Right - rcHeaderFooter.Left);

            do
            {
                // Each pass finds the next slash. Text before it is dropped from workText but
                // still sits in work, waiting to be printed when a segment ends.
                iFlg = workText.ToString().IndexOf("/");
                if (iFlg != -1)
                {
                    workText.Remove(0, iFlg);
                }
                @checked = false;
                if (workText.Length != 0 && iFlg != -1)
                {
                    // tempWidth is the number of characters of work before this slash. With work
                    // "Title/rPage" and workText now "/rPage", tempWidth is 11 - 6 = 5, the length
                    // of "Title".
                    tempWidth = work.Length - workText.Length;
                    workText.Remove(0, 1);
                    if (workText.Length == 0)
                    {
                        // A slash at the very end closes the segment before it and is not printed.
                        signflg = true;
                        work = work.Substring(0, tempWidth);
                    }
                    // After the slash is dropped, the next character selects the code, with both
                    // letter cases listed; a trailing slash switches on NUL and falls into the
                    // default branch.
                    switch (workText.Length != 0 ? workText[0] : '\0')
                    {
                        // /n ends the segment, starts a new line after it and resets alignment to
                        // left.
                        case 'N':
                        case 'n':
                            // newline
                            signflg = true;
                            newline = true;
                            workText.Remove(0, 1);
                            sAlign = 0;
                            break;

                        // /l and /r end the segment and set left or right alignment for the text
                        // that follows them.
                        case 'L':
                        case 'l':
                            signflg = true;
                            sAlign = 0;
                            workText.Remove(0, 1);
                            break;

                        case 'R':
                        case 'r':
                            signflg = true;
                            sAlign = 2;
                            workText.Remove(0, 1);
                            break;

                        // /c ends the segment and centres the following text. /cl"n" instead
                        // selects colour n from colorList, parsed with the invariant culture, and
                        // leaves alignment unchanged. Without an opening quote, or with no closing
                        // quote, no colour is set and the rest of the code stays in the text.
                        case 'C':
                        case 'c':
                            // center
                            workText.Remove(0, 1);
                            signflg = true;
                            if (workText.Length != 0)
                            {
                                if (workText[0] == 'l' || workText[0] == 'L')
                                {
                                    workText.Remove(0, 1);
                                    if (workText[0] != '"')
                                    {
                                        break;
                                    }
                                    workText.Remove(0, 1);
                                    newWidth = workText.ToString().IndexOf("\"");
                                    if (newWidth == -1)
                                    {
                                        break;
                                    }
                                    iCsetcol = System.Int32.Parse(workText.ToString().Substring(0, newWidth), System.Globalization.CultureInfo.InvariantCulture);
                                    bSetColor = true;
                                    workText.Remove(0, newWidth + 1);
                                    break;
                                }
                            }
                            sAlign = 1;
                            break;

                        // /p, /pc, /t, /ts, /tl, /d, /ds, /dl and // leave signflg false, so the
                        // segment continues. Only the code letters are consumed from workText;
                        // work keeps the code for CreatePrintString to replace with the page
                        // number, page count, time, date or a single slash.
                        case 'P':
                        case 'p':
                            signflg = false;
                            workText.Remove(0, 1);
                            if (workText.Length == 0 || (workText[0] != 'c' && workText[0] != 'C'))
                            {
                                break;
                            }
                            workText.Remove(0, 1);
                            break;

                        case 'T':
                        case 't':
                            signflg = false;
                            workText.Remove(0, 1);
                            if (workText.Length == 0 || (workText[0] != 's' && workText[0] != 'S' && workText[0] != 'l' && workText[0] != 'L'))
                            {
                                break;
                            }
                            workText.Remove(0, 1);
                            break;

                        case 'D':
                        case 'd':
                            signflg = false;
                            workText.Remove(0, 1);
                            if (workText.Length == 0 || (workText[0] != 's' && workText[0] != 'S' && workText[0] != 'l' && workText[0] != 'L'))
                            {
                                break;
                            }
                            workText.Remove(0, 1);
                            break;

                        case '/':
                            signflg = false;
                            workText.Remove(0, 1);
                            break;

                        // /g"n" ends the segment and queues image n to be drawn right after it,
                        // but only when n is a valid index into a non-null imgList. An
                        // out-of-range index is parsed and consumed, yet bSetImg stays false and
                        // no image is drawn.
                        case 'G':
                        case 'g':
                            signflg = true;
                            workText.Remove(0, 1);
                            if (workText.Length == 0 || workText[0] != '"')
                            {
                                break;
                            }
                            workText.Remove(0, 1);
                            newWidth = workText.ToString().IndexOf("\"");
                            if (newWidth == -1)
                            {
                                break;
                            }
                            iFsetgraph = System.Convert.ToInt32(workText.ToString().Substring(0, newWidth), System.Globalization.CultureInfo.InvariantCulture);
                            if (imgList != null)
                            {
                                if (iFsetgraph >= 0 && iFsetgraph < imgList.Length)
                                {
                                    bSetImg = true;
                                }
                            }
                            workText.Remove(0, newWidth + 1);
                            break;

                        // Every /f code ends the segment and resets alignment to left, so text
                        // after a font change continues from the running X position unless another
                        // alignment code follows.
                        case 'F':
                        case 'f':
                            sAlign = 0;
                            signflg = true;
                            workText.Remove(0, 1);
                            switch (workText[0])
                            {
                                // /fn"name" sets the font family name, taken verbatim from between
                                // the quotes.
                                case 'n':
                                case 'N':
                                    workText.Remove(0, 1);
                                    if (workText.Length == 0 || workText[0] != '"')
                                    {
                                        break;
                                    }
                                    workText.Remove(0, 1);
                                    newWidth = workText.ToString().IndexOf("\"");
                                    if (newWidth == -1)
                                    {
                                        break;
                                    }
                                    workFontName = workText.ToString().Substring(0, newWidth);
                                    workText.Remove(0, newWidth + 1);
                                    @checked = true;
                                    break;

                                // /fz"size" accepts only a positive float parsed with the
                                // invariant culture: /fz"12.5" gives 12.5 points, while /fz"0" is
                                // consumed but keeps the current size.
                                case 'Z':
                                case 'z':
                                    workText.Remove(0, 1);
                                    if (workText.Length == 0 || workText[0] != '"')
                                        break;
                                    workText.Remove(0, 1);
                                    newWidth = workText.ToString().IndexOf("\"");
                                    if (newWidth == -1)
                                    {
                                        break;
                                    }
                                    numHeight = float.Parse(workText.ToString().Substring(0, newWidth), System.Globalization.CultureInfo.InvariantCulture);
                                    if (numHeight > 0)
                                    {
                                        workFontSize = numHeight;
                                        @checked = true;
                                    }
                                    workText.Remove(0, newWidth + 1);
                                    break;

                                // /fb, /fi, /fu and /fk each take one following character: '0'
                                // turns bold, italic, underline or strikeout off, and any other
                                // character turns it on; the character is consumed either way.
                                case 'b':
                                case 'B':
                                    workText.Remove(0, 1);
                                    if (workText[0] == '0')
                                    {
                                        workFontBold = false;
                                    }
                                    else
                                    {
                                        workFontBold = true;
                                    }
                                    workText.Remove(0, 1);
                                    @checked = true;
                                    break;

                                case 'i':
                                case 'I':
                                    workText.Remove(0, 1);
                                    if (workText[0] == '0')
                                    {
                                        workFontItalic = false;
                                    }
                                    else
                                    {
                                        workFontItalic = true;
                                    }
                                    workText.Remove(0, 1);
                                    @checked = true;
                                    break;

                                case 'u':
                                case 'U':
                                    workText.Remove(0, 1);
                                    if (workText[0] == '0')
                                        workFontUnderline = false;
                                    else
                                        workFontUnderline = true;
                                    workText.Remove(0, 1);
                                    @checked = true;
                                    break;

                                case 'k':
                                case 'K':
                                    workText.Remove(0, 1);
                                    if (workText[0] == '0')
                                    {
                                        workFontStrikeout = false;
                                    }
                                    else
                                    {
                                        workFontStrikeout = true;
                                    }
                                    workText.Remove(0, 1);
                                    @checked = true;
                                    break;

                                // /fs followed by a digit from 1 to 9 stores the current print
                                // font in that slot; any other character is consumed without
                                // storing.
                                case 's':
                                case 'S':
                                    workText.Remove(0, 1);
                                    if (workText[0] >= '1' && workText[0] <= '9')
                                    {
                                        phFont[System.Int32.Parse(workText[0].ToString(System.Globalization.CultureInfo.InvariantCulture), System.Globalization.CultureInfo.InvariantCulture)] = hPrintFont;
                                    }
                                    workText.Remove(0, 1);
                                    break;

                                // A bare digit after /f switches to the font saved in that slot,
                                // if there is one. The digit is consumed only when it is 1 to 9.
                                // Recalling a slot leaves the workFont fields untouched, so a
                                // later /fb, /fz or similar code rebuilds the font from those
                                // fields rather than from the recalled font.
                                default:
                                    if (workText[0] < '1' || '9' < workText[0])
                                    {
                                        break;
                                    }
                                    if (phFont[System.Int32.Parse(workText[0].ToString(System.Globalization.CultureInfo.InvariantCulture), System.Globalization.CultureInfo.InvariantCulture)] != null)
                                    {
                                        hPrintFont = phFont[System.Int32.Parse(workText[0].ToString(System.Globalization.CultureInfo.InvariantCulture), System.Globalization.CultureInfo.InvariantCulture)];
                                    }
                                    workText.Remove(0, 1);
                                    break;
                            }
                            break;

                        default:
                            break;
                    }
                }
                else
                {
                    // No slash remains, so all of work is the final segment; the loop ends after
                    // this pass because iFlg is -1.
                    signflg = true;
                    tempWidth = work.Length;
                }
                // At a segment end, the text before the code is drawn with the alignment that was
                // in force before that code. Trace for "/cTitle/rPage": the first pass has an
                // empty segment and sets sAlignW to 1. The second pass draws "Title" centred and
                // sets sAlignW to 2. The last pass draws "Page" right-aligned.
                if (signflg)
                {
                    sAlignPrint = sAlignW;
                    // Left (0) never overrides sAlignW here; it takes effect only through the
                    // sAlignW = sAlign reset after a segment or image is drawn.
                    if (sAlign != 0)
                        sAlignW = sAlign;
                    // Empty segments, such as the one before a leading code, are skipped unless an
                    // image is queued.
                    if (tempWidth != 0 || bSetImg)
                    {
                        s = new System.Drawing.SizeF(0, 0);
                        // Measure mode records only the tallest item on the line: the queued
                        // image's height, or otherwise the height of "X" in the current font,
                        // whatever the segment's actual text.
                        if (bCalc)
                        {
                            if (iFsetgraph != -1 && bSetImg != false)
                            {
                                s = imgList[iFsetgraph].Size;
                            }
                            else
                            {
                                s = g.MeasureString("X", hPrintFont);
                            }
                            height = System.Math.Max(height, (int)System.Math.Round(s.Height, 0));
                            bSetImg = false;
                        }
                        else
                        {
                            // CreatePrintString expands the codes within the first tempWidth
                            // characters of work, and tempWidth then becomes the length of the
                            // expanded string.
                            if ((sign = CreatePrintString(work, tempWidth, nPageNum, nPageCount)) != null)
                            {
                                tempWidth = sign.Length;
                                switch (sAlignPrint)
                                {
                                    // Centre and right alignment place the segment absolutely
                                    // within areaWidth, using its measured width truncated plus
                                    // one. With areaWidth 600 and a width of 99.6, newWidth is
                                    // 100, so centre gives an X offset of 250 and right gives 500.
                                    // Left alignment leaves nWidth as it is, so the segment
                                    // follows whatever was drawn before it on the line.
                                    case 1:
                                        s = g.MeasureString(sign.Substring(0, tempWidth), hPrintFont);
                                        newWidth = (int)(s.Width) + 1;
                                        nWidth = (areaWidth - newWidth) / 2;
                                        break;

                                    case 2:
                                        s = g.MeasureString(sign.Substring(0, tempWidth), hPrintFont);
                                        newWidth = (int)(s.Width) + 1;
                                        nWidth = (areaWidth - newWidth);
                                        break;
                                }

                                // The layout box runs from the current X and line offset to the
                                // right and bottom edges of rcHeaderFooter; NoWrap keeps the
                                // segment on one line.
                                System.Drawing.RectangleF layoutRectangle = new System.Drawing.RectangleF(rcHeaderFooter.Left + nWidth, rcHeaderFooter.Top + nHeight, rcHeaderFooter.Right - rcHeaderFooter.Left - nWidth, rcHeaderFooter.Bottom - rcHeaderFooter.Top - nHeight);
                                System.Drawing.StringFormat stringFormat = new System.Drawing.StringFormat();
                                stringFormat.Alignment = System.Drawing.StringAlignment.Near;
                                stringFormat.LineAlignment = System.Drawing.StringAlignment.Near;
                                stringFormat.FormatFlags |= System.Drawing.StringFormatFlags.NoWrap;
                                System.Drawing.SolidBrush brush = new System.Drawing.SolidBrush(setColor);
                                if (gPDF != null)
                                {
                                    gPDF.DrawString(sign.Substring(0, tempWidth), hPrintFont, brush, layoutRectangle, stringFormat);
                                }
                                else
                                {
                                    g.DrawString(sign.Substring(0, tempWidth), hPrintFont, brush, layoutRectangle, stringFormat);
                                }
                                // The colour applies to this segment only; setColor stays black
                                // until the end-of-pass check reassigns it.
                                setColor = System.Drawing.Color.Black;
                                brush.Dispose(); 
                                stringFormat.Dispose();

                                // nWidth advances by the truncated measured width of the text, and
                                // the line height grows to at least the height of "X" in this
                                // font.
                                s = g.MeasureString(sign.Substring(0, tempWidth), hPrintFont);
                                nWidth += (int)s.Width;
                                s = g.MeasureString("X", hPrintFont);
                                height = System.Math.Max(height, (int)System.Math.Round(s.Height, 0));
                                sAlignW = sAlign;
                            }
                            // SET IMAGE
                            if (bSetImg == true && bCalc == false)
                            {
                                if (iFsetgraph != -1)
                                {
                                    if (bSetImg == true)
                                    {
                                        s = imgList[iFsetgraph].Size;
                                    }
                                }
                                // The image is placed right after the segment just drawn, at its
                                // own Size. Afterwards alignment drops back to left, so the
                                // following text continues after the image.
                                System.Drawing.RectangleF layoutRectangle = new System.Drawing.RectangleF(rcHeaderFooter.Left + nWidth, rcHeaderFooter.Top + nHeight, s.Width, s.Height);
                                System.Drawing.StringFormat stringFormat = new System.Drawing.StringFormat();
                                stringFormat.Alignment = System.Drawing.StringAlignment.Near;
                                stringFormat.LineAlignment = System.Drawing.StringAlignment.Near;
                                stringFormat.FormatFlags |= System.Drawing.StringFormatFlags.NoWrap;

                                System.Drawing.Image image = imgList[iFsetgraph];
                                if (gPDF != null)
                                {
                                    gPDF.DrawImage(image, new System.Drawing.Rectangle((int)layoutRectangle.X, (int)layoutRectangle.Y, (int)layoutRectangle.Width, (int)layoutRectangle.Height));
                                }
                                else
                                {
                                    g.DrawImage(image, (int)layoutRectangle.X, (int)layoutRectangle.Y, (int)layoutRectangle.Width, (int)layoutRectangle.Height);
                                }
                                nWidth += (int)s.Width;
                                height = System.Math.Max(height, (int)System.Math.Round(s.Height, 0));
                                sAlignW = sAlign = 0;
                                bSetImg = false;
                            }
                        }
                    }
                    // work restarts at the first character after the parsed code, beginning the
                    // next segment.
                    work = workText.ToString();
                }
                // bSetColor is never cleared, so once a /cl code has been parsed, this reapplies
                // colorList[iCsetcol] at the end of every later pass and every later segment is
                // drawn in that colour. A null list or an out-of-range index leaves black.
                if (bSetColor && colorList != null && iCsetcol >= 0 && iCsetcol < colorList.Length)
                {
                    setColor = colorList[iCsetcol];
                }
                // A font change builds a new Font from all six working properties and uses it from
                // the next segment on; the segment that ended at this code was already drawn with
                // the old font.
                if (@checked != false)
                {
                    fontstyle = System.Drawing.FontStyle.Regular;
                    if (workFontBold != false)
                        fontstyle |= System.Drawing.FontStyle.Bold;
                    if (workFontItalic != false)
                        fontstyle |= System.Drawing.FontStyle.Italic;
                    if (workFontUnderline != false)
                        fontstyle |= System.Drawing.FontStyle.Underline;
                    if (workFontStrikeout != false)
                        fontstyle |= System.Drawing.FontStyle.Strikeout;
                    hWorkFont = new System.Drawing.Font(workFontName, workFontSize, fontstyle);
                    if (hWorkFont != null)
                    {
                        hPrintFont = hWorkFont;
                    }
                }
                // A newline moves the line offset down by the tallest item on the finished line
                // and returns X to the left edge. sAlignN is never reassigned, so the running
                // height restarts at 0.
                if (newline)
                {
                    nHeight += height;
                    nWidth = 0;
                    height = sAlignN;
                }
                // signflg is cleared so that a following page, date, time or doubled-slash code
                // extends the next segment instead of ending it.
                signflg = false;
                newline = false;
            } while (iFlg != -1);

            // The last line's height is added, so the result is the sum of all line heights: two
            // lines whose tallest items measure 15 and 20 return 35.
            nHeight += height;
            if (printflg != false)
            {
                g.Dispose();
                g = null;
            }
            return nHeight;
        }

        /// <summary>
        /// Returns the first iLen characters of lpszStart with /p replaced by nPageNum, /pc by
        /// nPageCount, /ts, /tl, /ds and /dl by the current time or date in the current culture's
        /// short or long pattern, and // by one slash. A /t or /d with an unrecognised letter drops
        /// those two characters, and any other slash is copied literally. For example, "Page /p of
        /// /pc" with iLen 14, page 3 and count 10 gives "Page 3 of 10".
        /// </summary>
        string CreatePrintString(string lpszStart, int iLen, int nPageNum, int nPageCount)
        {
            System.Text.StringBuilder work;
            string s = null;
            System.Text.StringBuilder workSign = new System.Text.StringBuilder();
            int n2 = iLen;

            // calc start to print data len
            work = new System.Text.StringBuilder(lpszStart);
            // The first pass walks the codes that start within the first iLen characters and adds
            // the length each will expand to. It subtracts one and skips the slash whenever a
            // slash directly follows the code letters, as in //. n2 is only tested for zero, and
            // when it is zero an empty string is returned.
            int i = work.ToString().IndexOf("/");
            while (i != -1)
            {
                // The walk stops once the characters already consumed reach iLen, so codes beyond
                // the segment are not counted.
                if (lpszStart.Length - work.Length >= iLen)
                    break;
                work.Remove(0, i + 1);
                switch (work[0])
                {
                    case 'p':
                    case 'P':
                        work.Remove(0, 1);
                        if (work.Length != 0)
                        {
                            if (work[0] == 'c' || work[0] == 'C')
                            {
                                work.Remove(0, 1);
                                n2 += (nPageCount.ToString(System.Globalization.CultureInfo.InvariantCulture)).Length;
                            }
                            else
                            {
                                n2 += nPageNum.ToString(System.Globalization.CultureInfo.InvariantCulture).Length;
                            }
                        }
                        break;
                    case 't':
                    case 'T':
                        work.Remove(0, 1);
                        if (work.Length != 0)
                        {
                            if (work[0] == 's' || work[0] == 'S')
                            {
                                work.Remove(0, 1);
                                n2 += (System.DateTime.Now.ToString(System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern)).Length;
                            }
                            else if (work[0] == 'l' || work[0] == 'L')
                            {
                                work.Remove(0, 1);
                                n2 += (System.DateTime.Now.ToString(System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.LongTimePattern)).Length;

                            }
                        }
                        break;
                    case 'd':
                    case 'D':
                        work.Remove(0, 1);
                        if (work.Length != 0)
                        {
                            if (work[0] == 's' || work[0] == 'S')
                            {
                                work.Remove(0, 1);
                                n2 += (System.DateTime.Now.ToString(System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern)).Length;
                            }
                            else if (work[0] == 'l' || work[0] == 'L')
                            {
                                work.Remove(0, 1);
                                n2 += (System.DateTime.Now.ToString(System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.LongDatePattern)).Length;
                            }
                        }
                        break;
                    default:
                        break;
                }
                if (work.Length != 0 && work[0] == '/')
                {
                    n2--;
                    work.Remove(0, 1);
                }
                i = work.ToString().IndexOf("/");
            }
            int j;
            if (n2 != 0)
            {
                work = new System.Text.StringBuilder(lpszStart);
                // s is null here, so workSign starts empty.
                workSign = new System.Text.StringBuilder(s);
                // j counts source characters consumed and runs up to iLen. Each code branch adds
                // one to j per extra character it removes, and the loop's own increment, together
                // with the Remove at the bottom, accounts for the last one.
                for (j = 0; j < iLen; j++)
                {
                    // For /p the slash is removed first, so work[1] is the character after the p
                    // and /pc is recognised by looking one past the letter. The p, or the c, is
                    // then removed by the Remove at the bottom of the loop.
                    if (work[0] == '/' && (work[1] == 'p' || work[1] == 'P'))
                    {
                        work.Remove(0, 1);
                        j++;
                        if (work.Length > 1 && (work[1] == 'c' || work[1] == 'C'))
                        {
                            work.Remove(0, 1);
                            j++;
                            workSign.Append(nPageCount.ToString(System.Globalization.CultureInfo.InvariantCulture));
                        }
                        else
                        {
                            workSign.Append(nPageNum.ToString(System.Globalization.CultureInfo.InvariantCulture));
                        }
                    }
                    else if (work[0] == '/' && (work[1] == 't' || work[1] == 'T'))
                    {
                        // /t and /d follow the same pattern. When the letter after t or d is
                        // neither s nor l, nothing is appended and the t or d is dropped, so "/tx"
                        // yields "x".
                        work.Remove(0, 1);
                        j++;
                        if (work.Length != 0)
                        {
                            if (work[1] == 's' || work[1] == 'S')
                            {
                                work.Remove(0, 1);
                                j++;
                                workSign.Append(System.DateTime.Now.ToString(System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern));
                            }
                            else if (work[1] == 'l' || work[1] == 'L')
                            {
                                work.Remove(0, 1);
                                j++;
                                workSign.Append(System.DateTime.Now.ToString(System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.LongTimePattern));
                            }
                        }
                    }
                    else if (work[0] == '/' && (work[1] == 'd' || work[1] == 'D'))
                    {
                        work.Remove(0, 1);
                        j++;
                        if (work.Length != 0)
                        {
                            if (work[1] == 's' || work[1] == 'S')
                            {
                                work.Remove(0, 1);
                                j++;
                                workSign.Append(System.DateTime.Now.ToString(System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern));
                            }
                            else if (work[1] == 'l' || work[1] == 'L')
                            {
                                work.Remove(0, 1);
                                j++;
                                workSign.Append(System.DateTime.Now.ToString(System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.LongDatePattern));
                            }
                        }
                    }
                    else if (work[0] == '/' && work[1] == '/')
                    {
                        // A doubled slash emits one slash and skips the second.
                        workSign.Append('/');
                        j++;
                        work.Remove(0, 1);
                    }
                    else
                    {
                        // Any other character, including a slash followed by an unrecognised
                        // letter, is copied as it is.
                        workSign.Append(work[0]);
                    }

                    work.Remove(0, 1);
                }
            }
            return (workSign.ToString());
        }

        /// <summary>
        /// Lays out one page of cell notes. Each note is a bold "Cell: " label with the cell name,
        /// then a "Comment: " label with the wrapped note text, all in 8-point System fonts. The
        /// method resumes from printNoteRow and printNoteCol and advances them as notes are placed.
        /// It returns true while rows remain for another page, and false when none do or when the
        /// data model is not a BaseSheetDataModel. Labels and note text are drawn only to gPDF; g
        /// supplies measurements and is passed on to PrintHeaderFooter.
        /// </summary>
        private bool PrintSheetNotes(System.Drawing.Graphics g, SheetView sheetView, bool bCalc, FarPoint.PDF.PdfGraphics gPDF)
        {
            bool firstNote = true;
            System.Drawing.StringFormat textPrintStringFormat = new System.Drawing.StringFormat();

            if (!(sheetView.DataModel is FarPoint.Web.Spread.Model.BaseSheetDataModel))
                return false;

            // The notes area starts just below the header and takes the header's width; its height
            // is the sum of the view, column header, footer and frozen heights.
            System.Drawing.RectangleF notePrintRect = new System.Drawing.RectangleF(sheetView.PrintInfo.headRect.X,
                sheetView.PrintInfo.headRect.Y + sheetView.PrintInfo.headRect.Height,
                sheetView.PrintInfo.headRect.Width,
                sheetView.PrintInfo.viewRect.Height + sheetView.PrintInfo.colHeadRect.Height + sheetView.PrintInfo.footRect.Height + sheetView.PrintInfo.frozenHeight);

            // thisRect is the cursor: its Y moves down as notes are placed, while notePrintRect
            // keeps the fixed bounds.
            System.Drawing.RectangleF thisRect = new System.Drawing.RectangleF(notePrintRect.X, notePrintRect.Y, notePrintRect.Width, notePrintRect.Height);

            //Calculate start and stop row/column
            int printColCount = sheetView.ColumnCount;
            int printRowCount = sheetView.RowCount;

            // CellRange limits rows and columns to the range ends when they are above -1, and a
            // negative start counts as 0. CurrentPage uses the first page layout's bounds.
            // PageRange and any other type keep the whole sheet as the limit and leave the saved
            // position as it is.
            switch (sheetView.PrintInfo.PrintType)
            {
                case PrintType.CellRange:
                    if (sheetView.PrintInfo.RowEnd > -1)
                        printRowCount = sheetView.PrintInfo.RowEnd + 1;
                    if (sheetView.PrintInfo.ColEnd > -1)
                        printColCount = sheetView.PrintInfo.ColEnd + 1;
                    ResumeNoteStart(sheetView.PrintInfo.RowStart <= -1 ? 0 : sheetView.PrintInfo.RowStart,
                        sheetView.PrintInfo.ColStart <= -1 ? 0 : sheetView.PrintInfo.ColStart, printRowCount);
                    break;
                case PrintType.CurrentPage:
                    printRowCount = sheetView.PrintInfo.pageLayoutModel[0].RowEnd + 1;
                    printColCount = sheetView.PrintInfo.pageLayoutModel[0].ColumnEnd + 1;
                    ResumeNoteStart(sheetView.PrintInfo.pageLayoutModel[0].RowStart,
                        sheetView.PrintInfo.pageLayoutModel[0].ColumnStart, printRowCount);
                    break;
                case PrintType.PageRange:
                    break;
            }

            if (!bCalc)
            {
                System.Drawing.Rectangle vr = new System.Drawing.Rectangle((int)sheetView.PrintInfo.viewRect.X,
                                                                           (int)sheetView.PrintInfo.viewRect.Y,
                                                                           (int)sheetView.PrintInfo.viewRect.Width,
                                                                           (int)sheetView.PrintInfo.viewRect.Height);
                // With a PDF target, the background is painted with Opacity forced to 0, which
                // keeps its colours as rendered; the caller's value is restored afterwards.
                if (gPDF != null)
                {
                    int iOpacity = sheetView.PrintInfo.Opacity;
                    sheetView.PrintInfo.Opacity = 0;
                    PrintBackgroundForPdf(sheetView, gPDF, vr);
                    sheetView.PrintInfo.Opacity = iOpacity;
                }
            }

            string notesCellLabel = "Cell: ";
            string notesCommentLabel = "Comment: ";
            // Both loops also stop once the cursor reaches the bottom of the notes area. The
            // column loop starts from the saved printNoteCol only on the first row, because
            // printNoteCol is reset to 0 after each row.
            for (; printNoteRow < printRowCount && thisRect.Y < notePrintRect.Y + notePrintRect.Height; printNoteRow++)
            {
                for (; printNoteCol < printColCount && thisRect.Y < notePrintRect.Y + notePrintRect.Height; printNoteCol++)
                {
                    string noteText = sheetView.DataModel.GetNote(printNoteRow, printNoteCol);
                    // Cells without a note are skipped and take no space.
                    if (noteText == null)
                        continue;

                    System.Drawing.Font labelFont = new System.Drawing.Font("System", 8F, System.Drawing.FontStyle.Bold);
                    System.Drawing.Font textFont = new System.Drawing.Font("System", 8F);

                    // The first note placed in a call marks a new notes page. notePages is
                    // counted, and in draw mode the header and footer are printed with page number
                    // page + FirstPageNumber and page count pageLayoutModel.Count + notePageCount.
                    // A call that finds no note counts and draws none.
                    if (firstNote)
                    {
                        sheetView.PrintInfo.notePages++;
                        if (!bCalc)
                        {
                            PrintHeaderFooter(g, sheetView.PrintInfo.Header, sheetView.PrintInfo.headRect, GetFontFromFontInfo(null, null), sheetView.PrintInfo.page + sheetView.PrintInfo.FirstPageNumber, sheetView.PrintInfo.pageLayoutModel.Count + sheetView.PrintInfo.notePageCount, 100, false, sheetView.PrintInfo.Images, sheetView.PrintInfo.Colors, gPDF);
                            PrintHeaderFooter(g, sheetView.PrintInfo.Footer, sheetView.PrintInfo.footRect, GetFontFromFontInfo(null, null), sheetView.PrintInfo.page + sheetView.PrintInfo.FirstPageNumber, sheetView.PrintInfo.pageLayoutModel.Count + sheetView.PrintInfo.notePageCount, 100, false, sheetView.PrintInfo.Images, sheetView.PrintInfo.Colors, gPDF); 
                        }
                        firstNote = false;
                    }

                    //calculate note's size
                    System.Drawing.SizeF cellNoteSize = g.MeasureString(notesCellLabel, labelFont);
                    // noteSize.Height is seeded from the label measurement and then increased by
                    // the wrapped comment height; it is the space the fit test requires.
                    System.Drawing.SizeF noteSize = new System.Drawing.SizeF(cellNoteSize.Height, cellNoteSize.Width);
                    float commentLabelWidth = g.MeasureString(notesCommentLabel, labelFont).Width + 1;
                    // The comment is measured wrapped to the width left after the "Comment: "
                    // label plus one pixel.
                    System.Drawing.SizeF commentSize = g.MeasureString(noteText, textFont, (int)(notePrintRect.Width - commentLabelWidth));
                    noteSize.Height += commentSize.Height;

                    // When the note does not fit, the page counter advances and the method returns
                    // true with the saved position still on this note, so the next call starts
                    // with it. A note whose comment is at least as tall as the whole area is
                    // printed here anyway, since it could not fit on a fresh page either.
                    if (thisRect.Y + noteSize.Height > notePrintRect.Y + notePrintRect.Height)
                    {
                        sheetView.PrintInfo.page++;
                        if (commentSize.Height < notePrintRect.Height)
                        {
                            if (textPrintStringFormat != null)
                            {
                                textPrintStringFormat.Dispose();
                            }
                            return true;
                        }
                    }

                    System.Text.StringBuilder sb = null;
                    System.Drawing.SolidBrush labelBrushText = null;
                    string cellName = null;
                    if (!bCalc)
                    {
                        sb = new System.Text.StringBuilder();
                        // The cell name is the column label followed by the row label, so column
                        // label B and row label 3 give B3.
                        sb.Append(sheetView.GetColumnLabel(-1, printNoteCol));
                        sb.Append(sheetView.GetRowLabel(printNoteRow, -1));
                        cellName = sb.ToString();

                        labelBrushText = new System.Drawing.SolidBrush(System.Drawing.Color.Black);
                        if (gPDF != null)
                        {
                            gPDF.DrawString(notesCellLabel, labelFont, labelBrushText, thisRect, textPrintStringFormat);
                        }
                    }

                    // The cell name is drawn one pixel past the label's measured width; X and
                    // width are then restored for the comment line.
                    thisRect.X += cellNoteSize.Width + 1;
                    thisRect.Width -= cellNoteSize.Width + 1;
                    if (!bCalc && gPDF != null)
                    {
                        gPDF.DrawString(cellName, textFont, labelBrushText, thisRect, textPrintStringFormat);
                    }

                    thisRect.X = notePrintRect.X;
                    thisRect.Width = notePrintRect.Width;
                    // The comment line starts one pixel below the cell line, stepping down by the
                    // label's measured height.
                    thisRect.Y += cellNoteSize.Height + 1;
                    thisRect.Height -= cellNoteSize.Height + 1;
                    if (!bCalc && gPDF != null)
                    {
                        gPDF.DrawString(notesCommentLabel, labelFont, labelBrushText, thisRect, textPrintStringFormat);
                    }

                    // The note text sits to the right of the "Comment: " label and is drawn with
                    // PaintHelper.DrawText inside the remaining rectangle.
                    thisRect.X += commentLabelWidth;
                    thisRect.Width -= commentLabelWidth;
                    if (!bCalc && gPDF != null)
                    {
                        FarPoint.PDF.PaintHelper.DrawText(gPDF, noteText, textFont, textPrintStringFormat, System.Drawing.Color.Black, thisRect, System.Drawing.Text.HotkeyPrefix.None);
                    }

                    // Measuring again against the actual remaining width and height gives the
                    // cursor's advance; four extra units separate consecutive notes.
                    commentSize = g.MeasureString(noteText, textFont, new System.Drawing.SizeF(thisRect.Width, thisRect.Height));

                    thisRect.Y += commentSize.Height + 4;
                    thisRect.Height -= commentSize.Height + 4;
                    thisRect.X = notePrintRect.X;
                    thisRect.Width = notePrintRect.Width;
                    // The brush is created only in draw mode, so it is disposed only there.
                    if (!bCalc)
                    {
                        labelBrushText.Dispose();
                    }
                }
                // Rows after the first start at column 0.
                printNoteCol = 0;
            }
            // The page counter moves on whether the rows ran out or the area filled.
            sheetView.PrintInfo.page++;

            if (textPrintStringFormat != null)
            {
                textPrintStringFormat.Dispose();
            }

            // true means rows remain, so another notes page is needed.
            if (printNoteRow < printRowCount)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Starts at the range start unless the saved position lies inside the range, in which
        /// case printing continues from the saved position.
        /// </summary>
        private void ResumeNoteStart(int rowStart, int colStart, int rowCount)
        {
            // Example with rowStart 2, colStart 3 and rowCount 10: a saved position of row 5,
            // column 1 becomes row 5, column 3. A saved row of 12 or 0 restarts at row 2, column
            // 3, and row 5, column 4 is kept.
            if (printNoteRow < rowStart || printNoteRow >= rowCount)
            {
                printNoteRow = rowStart;
                printNoteCol = colStart;
            }
            else if (printNoteCol < colStart)
            {
                printNoteCol = colStart;
            }
        }
    }
}
