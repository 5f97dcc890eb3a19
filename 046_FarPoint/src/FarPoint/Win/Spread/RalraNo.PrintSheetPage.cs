/*
 * Prints spreadsheet pages in two ways: one method lays out a page of a sheet's cells with its
 * header and footer, and another pair lists cell notes and comments as text pages. PrintSheetPage
 * chooses the window of cells to scan from the print type and the page list in
 * PrintInfo.printSession. It gathers note and comment text and hands each item to DrawCommentNote,
 * which writes it at a moving cursor rectangle and signals when the page is full. The fields
 * lastClickRow and lastClickColumn carry the scan position from one call to the next, so repeated
 * calls continue the listing until PrintSheetPage returns false. PrintPageWithHeaderFooter raises
 * the header, footer and background events, centers the page's cell block and paints it.
 */
using System;
using System.Drawing;
using System.Text;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread
{
    public partial class RalraNo : System.Windows.Forms.Control, ISerializeSupport, ISerializeSettings, ISerializeStyles, ISerializeData, ISerializePresentation2, ISerializePresentation, IInternalCommunication, System.ComponentModel.ISupportInitialize, ISerializeSupport3, ISerializeStyles2, ISerializeDrawing, IWindowlessChildSupport, FarPoint.Win.Spread.DrawingSpace.IHostChildControls, FarPoint.Win.Touch.IManipulationEvents, FarPoint.Win.Touch.ITouchEvents, ITouchStatusProvider, ISheetViewInitializer, System.ComponentModel.ICustomTypeDescriptor
    {
        /// <summary>
        /// Lists the notes and comments of one sheet onto the current page. Returns true while more
        /// remain, and false when the listing is complete or cannot be produced. It also returns
        /// true as soon as DrawCommentNote reports the page is full, leaving the cursor fields
        /// where the scan stopped. With keepCount true nothing is drawn, but the cursor and page
        /// counters still move, so a counting pass sees the same page breaks as a printing pass.
        /// </summary>
        private bool PrintSheetPage(System.Drawing.Graphics pg, SheetView spread, bool keepCount, FarPoint.PDF.PdfGraphics pdfGraphics)
        {
            var result = true;

            // Only sheets backed by a BaseSheetDataModel and having a computed page list can be
            // listed; otherwise nothing is printed and false ends the listing.
            if (!(spread.Models.Data is BaseSheetDataModel))
                return false;

            if (spread.PrintInfo.printSession == null)
                return false;
            var x = spread.PrintInfo.SpanBounds.X;
            var y = spread.PrintInfo.ShapeBounds.Y;
            var width = spread.PrintInfo.SpanBounds.Width + spread.PrintInfo.PrintableBounds.Width + spread.PrintInfo.CurrentRow;
            var height = spread.PrintInfo.PrintableBounds.Height + spread.PrintInfo.ShapeBounds.Height + spread.PrintInfo.FirstPageBounds.Height + spread.PrintInfo.CurrentColumn;

            // rc is the page area that notes may fill; its width and height are sums of several
            // PrintInfo extents. rectangleF starts as a copy of it and acts as the write cursor:
            // DrawCommentNote moves its Y down as notes are drawn, and every scan loop below stops
            // once that Y reaches rc's bottom.
            var rc = new RectangleF(x, y, width, height);
            var rectangleF = new RectangleF(rc.X, rc.Y, rc.Width, rc.Height);

            // rowCount and columnCount start as the whole sheet and are replaced per print type;
            // y3 and y2 become the first row and column of the scanned window. hyperLinkTabCount
            // is the number of pages in the computed page list.
            var columnCount = spread.ColumnCount;
            var rowCount = spread.RowCount;
            var y2 = -1;
            var y3 = -1;
            var hyperLinkTabCount = spread.PrintInfo.printSession.Count;
            switch (spread.PrintInfo.PrintType)
            {
                // Starts at the first listed page's top-left cell and sums the row and column
                // spans of every page; for example, pages covering rows 0-39 and 40-79 give
                // rowCount 80. With no pages, the whole sheet from cell 0,0 is used.
                case PrintType.All:
                    rowCount = 0;
                    columnCount = 0;
                    y2 = ((hyperLinkTabCount == 0) ? 0 : spread.PrintInfo.printSession[0].StartColumn);
                    y3 = ((hyperLinkTabCount == 0) ? 0 : spread.PrintInfo.printSession[0].StartRow);
                    // The cursor moves to the window start unless notes print AtEnd and a listing
                    // is already under way (cursor not -1). In that case the previous call's
                    // position is kept, so the listing continues across pages. The same rule
                    // repeats in each case below.
                    if (lastClickRow == -1 || spread.PrintInfo.PrintNotes != PrintNotes.AtEnd)
                    {
                        lastClickRow = y3;
                    }
                    if (lastClickColumn == -1 || spread.PrintInfo.PrintNotes != PrintNotes.AtEnd)
                    {
                        lastClickColumn = y2;
                    }
                    if (hyperLinkTabCount == 0)
                    {
                        rowCount = spread.RowCount;
                        columnCount = spread.ColumnCount;
                    }
                    else
                    {
                        for (var j = 0; j < hyperLinkTabCount; j++)
                        {
                            rowCount += spread.PrintInfo.printSession[j].EndRow - spread.PrintInfo.printSession[j].StartRow + 1;
                            columnCount += spread.PrintInfo.printSession[j].EndColumn - spread.PrintInfo.printSession[j].StartColumn + 1;
                        }
                    }
                    break;
                // A value of -1 in RowStart or ColStart means start at 0, and -1 in RowEnd or
                // ColEnd means the sheet's full count. Otherwise the count becomes the end index
                // plus one, so RowEnd 9 gives rowCount 10.
                case PrintType.CellRange:
                    y2 = ((spread.PrintInfo.ColStart == -1) ? 0 : spread.PrintInfo.ColStart);
                    y3 = ((spread.PrintInfo.RowStart == -1) ? 0 : spread.PrintInfo.RowStart);
                    if (lastClickRow == -1 || spread.PrintInfo.PrintNotes != PrintNotes.AtEnd)
                    {
                        lastClickRow = y3;
                    }
                    if (lastClickColumn == -1 || spread.PrintInfo.PrintNotes != PrintNotes.AtEnd)
                    {
                        lastClickColumn = y2;
                    }
                    rowCount = ((spread.PrintInfo.RowEnd == -1) ? spread.RowCount : (spread.PrintInfo.RowEnd + 1));
                    columnCount = ((spread.PrintInfo.ColEnd == -1) ? spread.ColumnCount : (spread.PrintInfo.ColEnd + 1));
                    break;
                case PrintType.CurrentPage:
                    // Proceeds only while currentPageIndex is 0 or 1 and a page list exists;
                    // otherwise the listing ends at once. The window uses the first page's start
                    // cell, with its end index plus one as the count.
                    if (hyperLinkTabCount == 0 || spread.PrintInfo.currentPageIndex > 1)
                    {
                        return false;
                    }
                    y2 = spread.PrintInfo.printSession[0].StartColumn;
                    y3 = spread.PrintInfo.printSession[0].StartRow;
                    if (lastClickRow == -1 || spread.PrintInfo.PrintNotes != PrintNotes.AtEnd)
                    {
                        lastClickRow = y3;
                    }
                    if (lastClickColumn == -1 || spread.PrintInfo.PrintNotes != PrintNotes.AtEnd)
                    {
                        lastClickColumn = y2;
                    }
                    rowCount = spread.PrintInfo.printSession[0].EndRow + 1;
                    columnCount = spread.PrintInfo.printSession[0].EndColumn + 1;
                    break;
                case PrintType.PageRange:
                    // With no page list there is nothing to select, so the listing ends.
                    if (hyperLinkTabCount == 0)
                    {
                        return false;
                    }
                    rowCount = 0;
                    columnCount = 0;
                    var printInfo = this.PageState.PrintInfo;

                    // PageStart and PageEnd are read from PageState.PrintInfo, not from the
                    // sheet's PrintInfo. They are 1-based, -1 means the first or the last page,
                    // and the start is clamped to the page count. For PageStart 2 and PageEnd -1
                    // with five pages, the pages at indexes 1 to 4 are used.
                    var num = Math.Min((printInfo.PageStart == -1) ? 1 : printInfo.PageStart, spread.PrintInfo.printSession.Count);
                    var num2 = ((printInfo.PageEnd == -1) ? spread.PrintInfo.printSession.Count : printInfo.PageEnd);
                    y3 = spread.PrintInfo.printSession[num - 1].StartRow;
                    y2 = spread.PrintInfo.printSession[num - 1].StartColumn;
                    var num3 = Math.Min(spread.PrintInfo.printSession.Count, num2);
                    // The window starts at the smallest start row and the smallest start column
                    // over the selected pages; these need not come from the same page.
                    for (var i = num - 1; i < num3; i++)
                    {
                        if (y3 > spread.PrintInfo.printSession[i].StartRow)
                        {
                            y3 = spread.PrintInfo.printSession[i].StartRow;
                        }
                        if (y2 > spread.PrintInfo.printSession[i].StartColumn)
                        {
                            y2 = spread.PrintInfo.printSession[i].StartColumn;
                        }
                    }

                    if (lastClickRow == -1 || spread.PrintInfo.PrintNotes != PrintNotes.AtEnd)
                    {
                        lastClickRow = y3;
                    }
                    if (lastClickColumn == -1 || spread.PrintInfo.PrintNotes != PrintNotes.AtEnd)
                    {
                        lastClickColumn = y2;
                    }
                    // The counts are the summed spans of the selected pages, as in the All case.
                    for (var j = num - 1; j < num3; j++)
                    {
                        rowCount += spread.PrintInfo.printSession[j].EndRow - spread.PrintInfo.printSession[j].StartRow + 1;
                        columnCount += spread.PrintInfo.printSession[j].EndColumn - spread.PrintInfo.printSession[j].StartColumn + 1;
                    }
                    break;
            }
            // The page background is prepared only when actually drawing. For PDF output the
            // background bitmap is printed with Opacity forced to 0, and the setting is restored
            // right after so the change does not carry into later pages. Otherwise the
            // PrintBackground event is raised with the 1-based page number.
            if (!keepCount)
            {
                var rect = new Rectangle((int)spread.PrintInfo.PrintableBounds.X, (int)spread.PrintInfo.PrintableBounds.Y, (int)spread.PrintInfo.PrintableBounds.Width, (int)spread.PrintInfo.PrintableBounds.Height);
                if (pdfGraphics != null)
                {
                    var opacity = spread.PrintInfo.Opacity;
                    spread.PrintInfo.Opacity = 0;
                    this.PrintPageBitmap(spread, pdfGraphics, rect);
                    spread.PrintInfo.Opacity = opacity;
                }
                else
                {
                    this.RaisePrintBackground(ActiveView, pg, rect, spread.PrintInfo.currentPageIndex + 1);
                }
            }

            // Localized labels: the first is drawn before each cell address and the second before
            // each note's text.
            var fpDescriptionAttribute = new FpDescriptionAttribute("PrintNotes.Cell");
            var description = fpDescriptionAttribute.Description;
            fpDescriptionAttribute = new FpDescriptionAttribute("PrintNotes.Comment");
            var description2 = fpDescriptionAttribute.Description;

            // Snapshot of the window and cursor computed above. The four passes below overwrite
            // lastClickRow, lastClickColumn, rowCount and columnCount, and the later passes
            // rebuild their values from these copies.
            var num4 = y3;
            var num5 = y2;
            var num6 = this.lastClickColumn;
            var num7 = lastClickRow;
            var num8 = rowCount;
            var num9 = columnCount;
            var index = spread.RalraNo.Sheets.IndexOf(spread);
            // Read per sheet index from PageState. Below, num10 is used as a count of leading rows
            // and num11 as a count of leading columns.
            var num10 = this.PageState.ColumnWidths[index];
            var num11 = this.PageState.RowHeights[index];
            var num12 = -1;
            var num13 = -1;
            // Scans four windows in turn: leading rows by leading columns, leading rows by the
            // main columns, main rows by leading columns, and finally the main window. Passes 0 to
            // 2 are skipped through continue when the band they need is empty, while pass 3 always
            // runs. num13 and num12 hold each pass's first row and first column.
            for (var k = 0; k < 4; k++)
            {
                switch (k)
                {
                    case 0:
                        if (num10 == 0 || num11 == 0)
                        {
                            continue;
                        }
                        lastClickColumn = 0;
                        lastClickRow = 0;
                        rowCount = num10;
                        columnCount = num11;
                        num12 = 0;
                        num13 = 0;
                        break;
                    case 1:
                        if (num10 == 0)
                        {
                            continue;
                        }
                        lastClickRow = 0;
                        // When the saved start column or cursor is 0 or less, the main columns
                        // begin right after the leading band, so no cell of pass 0 is listed
                        // again. With num11 = 3 and a start of 0, pass 1 starts at column 3.
                        lastClickColumn = ((num6 <= 0) ? num11 : num6);
                        rowCount = num10;
                        columnCount = num9;
                        num12 = ((num5 <= 0) ? num11 : num5);
                        num13 = 0;
                        break;
                    case 2:
                        if (num11 == 0)
                        {
                            continue;
                        }
                        // Same rule for rows: a start of 0 or less becomes num10, the first row
                        // after the leading band.
                        lastClickRow = ((num7 <= 0) ? num10 : num7);
                        lastClickColumn = 0;
                        rowCount = num8;
                        columnCount = num11;
                        num12 = 0;
                        num13 = ((num4 <= 0) ? num10 : num4);
                        break;
                    case 3:
                        // The main window resumes from the cursor saved before the passes and
                        // falls back to the band ends when that cursor is 0 or less.
                        lastClickRow = ((num7 <= 0) ? num10 : num7);
                        lastClickColumn = ((num6 <= 0) ? num11 : num6);
                        rowCount = num8;
                        columnCount = num9;
                        num12 = ((num5 <= 0) ? num11 : num5);
                        num13 = ((num4 <= 0) ? num10 : num4);
                        break;
                }

                var worksheet = (GrapeCity.Spreadsheet.Worksheet)spread.AsWorksheet();
                int num14 = num13, num15 = num12;
                // When the worksheet keeps comment storage, comment and note texts in the window
                // are first merged into one sparse matrix, then walked in row-major order.
                // Otherwise every cell of the window is probed with GetNote.
                if (worksheet.IsCommentStorageAvailable())
                {
                    // These are the exclusive end row and end column of the window; for num13 = 2
                    // and rowCount = 5, rows 2 to 6 are scanned.
                    int viewReqRowCount = num13 + rowCount;
                    int viewReqColCount = num12 + columnCount;
                    GrapeCity.Spreadsheet.CellMatrix<string> viewRepItems = new GrapeCity.Spreadsheet.CellMatrix<string>();
                    GrapeCity.Spreadsheet.CellMatrix<GrapeCity.Spreadsheet.CommentBase> modelRepItems = worksheet.GetCommentStorage();

                    // The search calls are given the index after which to look, so passing the
                    // start minus one includes the start itself. A negative result means nothing
                    // is left, which ends the loops.
                    num14 = modelRepItems.NextNonEmptyRow(num13 - 1);
                    while (num14 >= 0 && num14 < viewReqRowCount)
                    {
                        num15 = modelRepItems.NextNonEmptyColumnInRow(num14, num12 - 1);
                        while (num15 >= 0 && num15 < viewReqColCount)
                        {
                            // A plain Comment contributes its Text. Any other stored item is
                            // treated as a threaded comment, and its Text() result is used.
                            viewRepItems[num14, num15] = modelRepItems[num14, num15] is GrapeCity.Spreadsheet.Comment note ? note.Text : ((GrapeCity.Spreadsheet.ICommentThreaded)modelRepItems[num14, num15]).Text();
                            num15 = modelRepItems.NextNonEmptyColumnInRow(num14, num15);
                        }
                        num14 = modelRepItems.NextNonEmptyRow(num14);
                    }

                    // Notes are copied after comments, so where a cell has both, the note text
                    // replaces the comment text in the merged matrix. The default model's sparse
                    // note store is walked directly, and only when the sheet reports at least one
                    // non-empty note row and note column.
                    if (spread.DataModel is DefaultSheetDataModel sheetDataModel)
                    {
                        int notesRowCount = spread.GetNonEmptyNotesRowCount();
                        int notesColumnCount = spread.GetNonEmptyNotesColumnCount();
                        if (notesRowCount > 0 && notesColumnCount > 0)
                        {
                            SparseMatrix repItems = sheetDataModel.cellNotes;

                            num14 = repItems.GetNextRow(num13 - 1);
                            while (num14 >= 0 && num14 < viewReqRowCount)
                            {
                                num15 = repItems.GetNextOccupiedColumn(num12 - 1);
                                while (num15 >= 0 && num15 < viewReqColCount)
                                {
                                    viewRepItems[num14, num15] = (string)repItems[num14, num15];
                                    num15 = repItems.GetNextOccupiedColumn(num15);
                                }
                                num14 = repItems.GetNextRow(num14);
                            }
                        }
                    }
                    else
                    {
                        // Other data models get no sparse walk, so every cell of the window is
                        // read through GetNote, null results included.
                        var model = spread.DataModel;
                        for (num14 = num13; num14 < viewReqRowCount; num14++)
                        {
                            for (num15 = num12; num15 < viewReqColCount; num15++)
                            {
                                viewRepItems[num14, num15] = model.GetNote(num14, num15);
                            }
                        }
                    }

                    // Walks the merged texts starting from the current cursor row, listing each
                    // row from the window's first column. When DrawCommentNote returns true the
                    // page is full, and true is returned at once with lastClickRow still on the
                    // row being listed.
                    var lastRow = num13;
                    while (lastClickRow >= 0 && lastClickRow < viewReqRowCount && rectangleF.Y < rc.Y + rc.Height)
                    {
                        lastClickColumn = viewRepItems.NextNonEmptyColumnInRow(lastClickRow, num12 - 1);
                        while (lastClickColumn >= 0 && lastClickColumn < viewReqColCount && rectangleF.Y < rc.Y + rc.Height)
                        {
                            var text = viewRepItems[lastClickRow, lastClickColumn];
                            if (this.DrawCommentNote(pg, spread, keepCount, pdfGraphics, result, description, description2, text, ref rc, ref rectangleF))
                            {
                                return true;
                            }
                            lastClickColumn = viewRepItems.NextNonEmptyColumnInRow(lastClickRow, lastClickColumn);
                        }
                        // lastRow keeps the last row actually walked. If the walk stopped because
                        // rectangleF reached the page bottom, the cursor is put back to this row
                        // below.
                        lastRow = lastClickRow;
                        lastClickRow = viewRepItems.NextNonEmptyRow(lastClickRow);
                    }

                    // currentCol is bumped once for every pass that reaches this point, whether or
                    // not any text was found.
                    spread.PrintInfo.currentCol++;

                    // A negative cursor or one past the window means no non-empty row is left.
                    // Setting it to rowCount makes the final test report the listing as finished.
                    if (lastClickRow < 0 || lastClickRow >= viewReqRowCount)
                    {
                        lastClickRow = rowCount;
                    }
                    else
                    {
                        lastClickRow = lastRow;
                    }

                    // The column cursor goes back to the window's first column, since each row is
                    // listed from its start.
                    lastClickColumn = num12;
                }
                else
                {
                    // Here the for loops advance the cursor fields directly and reset the column
                    // to num12 at each new row. When DrawCommentNote returns true, the method
                    // returns at once with the cursor on the cell whose note did not fit.
                    var model = spread.DataModel;
                    var currHyperlink = false;
                    for (; lastClickRow < num13 + rowCount && rectangleF.Y < rc.Y + rc.Height; lastClickRow++, lastClickColumn = num12)
                    {
                        for (; lastClickColumn < num12 + columnCount && rectangleF.Y < rc.Y + rc.Height; lastClickColumn++)
                        {
                            var text = model.GetNote(lastClickRow, lastClickColumn);
                            if (text != null)
                            {
                                currHyperlink = true;
                                if (DrawCommentNote(pg, spread, keepCount, pdfGraphics, result, description, description2, text, ref rc, ref rectangleF))
                                {
                                    return true;
                                }
                            }
                        }
                    }

                    // For this pass, currentCol moves only if at least one note was found.
                    if (currHyperlink)
                    {
                        spread.PrintInfo.currentCol++;
                    }
                }

            }


            // Reached when all passes finished within the page. The result compares lastClickRow
            // with rowCount as left by the last pass that ran. Once the cursor is no longer below
            // it, the listing is complete, and both cursor fields go back to -1 so the next
            // listing starts from its window start.
            spread.PrintInfo.currentPageIndex++;
            if (lastClickRow < rowCount)
            {
                return true;
            }
            lastClickRow = -1;
            lastClickColumn = -1;
            return false;
        }
        /// <summary>
        /// Draws the note of the cell at lastClickRow, lastClickColumn as two lines at rc2: the
        /// cell label with the cell's A1 reference, then the comment label with the wrapped note
        /// text. text and text2 are the two labels and text3 is the note. rc is the page area and
        /// rc2 the cursor, both passed by ref so the caller sees the moved cursor. Returns true
        /// only when the note does not fit below rc2 and is shorter than a page. Otherwise it
        /// returns false, including when the cell lies outside the printed pages and nothing is
        /// drawn.
        /// </summary>
        private bool DrawCommentNote(System.Drawing.Graphics pg, SheetView spread, bool keepCount, FarPoint.PDF.PdfGraphics pdfGraphics, bool firstCell, string text, string text2, string text3, ref System.Drawing.RectangleF rc, ref System.Drawing.RectangleF rc2)
        {
            var flag = false;
            var flag2 = false;

            // Total page count, passed on to the header and footer printer.
            int hyperLinkTabCount = this.CountPrintPages(null);
            // For a page-range print, outside preview or while IsLayoutSuspended2 is set, a note
            // is listed only if its cell lies on one of the selected pages. flag becomes true once
            // the row fits any selected page and then stays true; flag2 needs the column to fit a
            // page checked while flag is true. In every other case all cells qualify.
            if (spread.PrintInfo.PrintType == PrintType.PageRange && (!spread.PrintInfo.Preview || IsLayoutSuspended2))
            {
                var num = Math.Min(spread.PrintInfo.printSession.Count, spread.PrintInfo.PageEnd);
                var num2 = spread.PrintInfo.PageStart - 1;
                while (num2 < num)
                {
                    if (lastClickRow >= spread.PrintInfo.printSession[num2].StartRow && lastClickRow <= spread.PrintInfo.printSession[num2].EndRow)
                    {
                        flag = true;
                    }
                    if (flag && lastClickColumn >= spread.PrintInfo.printSession[num2].StartColumn && lastClickColumn <= spread.PrintInfo.printSession[num2].EndColumn)
                    {
                        flag2 = true;
                    }
                    num2++;
                }
            }
            else
            {
                flag2 = (flag = true);
            }
            if (flag2 && flag)
            {
                // Labels are drawn in 8-point bold, and the address and note in 8-point regular,
                // both in the font family named "System".
                var boldFont = new System.Drawing.Font("System", 8f, System.Drawing.FontStyle.Bold);
                var font = new System.Drawing.Font("System", 8f);
                // When firstCell is true and output is being drawn, the page header and footer are
                // printed before the note. Clearing firstCell afterwards changes only this call's
                // copy.
                if (firstCell)
                {
                    if (!keepCount)
                    {
                        this.PrintPageHeaderFooter(pg, spread, spread.PrintInfo.Header, spread.PrintInfo.HeaderAreaBounds, 1f, false, pdfGraphics, hyperLinkTabCount);
                        this.PrintPageHeaderFooter(pg, spread, spread.PrintInfo.Footer, spread.PrintInfo.FirstPageBounds, 1f, false, pdfGraphics, hyperLinkTabCount);
                    }
                    firstCell = false;
                }
                // The needed height is sizeF2.Height. It is built from the cell label's height and
                // width in that order, so it starts as the label's width, and then gains the
                // height of the note wrapped to the width left after the comment label. For a
                // label measuring 40 by 12 and a note wrapping to 30, 70 units are needed below
                // rc2.Y.
                var sizeF = pg.MeasureString(text, boldFont);
                var sizeF2 = new System.Drawing.SizeF(sizeF.Height, sizeF.Width);
                var num3 = pg.MeasureString(text2, boldFont).Width + 1f;
                var sizeF3 = pg.MeasureString(text3, font, (int)(rc.Width - num3));
                sizeF2.Height += sizeF3.Height;
                // When the note would cross the page bottom, the page index and currentCol
                // advance. A note shorter than a whole page returns true so it is retried on the
                // next page; a taller one is drawn here anyway, since no page could hold it.
                if (rc2.Y + sizeF2.Height > rc.Y + rc.Height)
                {
                    spread.PrintInfo.currentPageIndex++;
                    spread.PrintInfo.currentCol++;
                    if (sizeF3.Height < rc.Height)
                    {
                        return true;
                    }
                }
                // sb, solidBrush and s are created only when drawing. With keepCount true, the
                // measuring and cursor moves below still run, so counting and printing paginate
                // alike.
                StringBuilder sb = null;
                System.Drawing.SolidBrush solidBrush = null;
                string s = null;
                if (!keepCount)
                {
                    sb = new StringBuilder();
                    var cell = spread.Cells[lastClickRow, lastClickColumn];
                    // The cell's reference text in A1 style, drawn to the right of the cell label.
                    sb.Append(cell.ToString(cell, FarPoint.Win.Spread.Model.ReferenceStyle.A1));
                    s = sb.ToString();
                    solidBrush = new System.Drawing.SolidBrush(System.Drawing.Color.Black);
                    if (pdfGraphics != null)
                    {
                        pdfGraphics.DrawString(text, boldFont, solidBrush, rc2);
                    }
                    else
                    {
                        pg.DrawString(text, boldFont, solidBrush, rc2);
                    }
                }
                // For the address, rc2 shifts right by the label width plus a 1-unit gap. It then
                // returns to the left edge and moves down by the label height plus 1 for the
                // second line.
                rc2.X += sizeF.Width + 1f;
                rc2.Width -= sizeF.Width + 1f;
                if (!keepCount)
                {
                    if (pdfGraphics != null)
                    {
                        pdfGraphics.DrawString(s, font, solidBrush, rc2);
                    }
                    else
                    {
                        pg.DrawString(s, font, solidBrush, rc2);
                    }
                }
                rc2.X = rc.X;
                rc2.Width = rc.Width;
                rc2.Y += sizeF.Height + 1f;
                rc2.Height -= sizeF.Height + 1f;
                if (!keepCount)
                {
                    if (pdfGraphics != null)
                    {
                        pdfGraphics.DrawString(text2, boldFont, solidBrush, rc2);
                    }
                    else
                    {
                        pg.DrawString(text2, boldFont, solidBrush, rc2);
                    }
                }
                // The note body is indented by num3, which is the comment label's width plus 1 and
                // matches the width the note was wrapped to in the fit test.
                rc2.X += num3;
                rc2.Width -= num3;
                if (!keepCount)
                {
                    if (pdfGraphics != null)
                    {
                        // PDF output uses the renderer's wrapped-text routine, while Graphics
                        // output relies on DrawString wrapping inside rc2.
                        GraphicsRenderer.DrawWrappedText(pdfGraphics, text3, font, new System.Drawing.StringFormat(), System.Drawing.Color.Black, rc2, System.Drawing.Text.HotkeyPrefix.None);
                    }
                    else
                    {
                        pg.DrawString(text3, font, solidBrush, rc2);
                    }
                }
                // The note is re-measured against the space actually left in rc2. The cursor then
                // moves below it with a 4-unit gap and goes back to the left edge, ready for the
                // next note.
                sizeF3 = pg.MeasureString(text3, font, new System.Drawing.SizeF(rc2.Width, rc2.Height));
                rc2.Y += sizeF3.Height + 4f;
                rc2.Height -= sizeF3.Height + 4f;
                rc2.X = rc.X;
                rc2.Width = rc.Width;
                // The brush exists only when drawing, so it is disposed only then.
                if (!keepCount)
                {
                    solidBrush.Dispose();
                }
            }
            return false;
        }
        /// <summary>
        /// Prints the page at currentPageIndex of the page list in this order: header, footer,
        /// background, then the cells, and finally advances currentPageIndex. When a header or
        /// footer event returns true, the page layout is recomputed for that area and the standard
        /// header or footer is not printed.
        /// </summary>
        private bool PrintPageWithHeaderFooter(GrapeCity.Spreadsheet.Win.SpreadWindowGraphics pg, SheetView spread, System.Drawing.Graphics g, bool pe)
        {
            // Header and footer text is scaled by the print zoom only when Excel-compatible
            // printing is on and the sheet scales them with the document. The zoom is
            // printZoomOverride if nonzero, else PrintingZoomFactor; in every other case it is 1.
            bool flag = this.Features.ExcelCompatiblePrinting && spread.PrintInfo.ScaleWithDocHeaderFooter;
            var flag2 = false;
            var flag3 = false;
            RectangleF rectangle = new RectangleF();
            // IsExcelLayout selects the windowless path, which prints the header and footer
            // through PrintHeaderFooter on pg rather than through a plain Graphics.
            bool useWindowlessGraphics = IsExcelLayout;

            var worksheet = spread.Worksheet;
            // The range passed to the events starts at the page's model start row and column,
            // while its counts come from view positions. For a start and end at view rows 10 and
            // 24, the range has 15 rows.
            var cellRange = new FarPoint.Win.Spread.Model.CellRange(spread.PrintInfo.printSession[spread.PrintInfo.currentPageIndex].StartRow, spread.PrintInfo.printSession[spread.PrintInfo.currentPageIndex].StartColumn, spread.GetViewRowFromModelRow(spread.PrintInfo.printSession[spread.PrintInfo.currentPageIndex].EndRow) - spread.GetViewRowFromModelRow(spread.PrintInfo.printSession[spread.PrintInfo.currentPageIndex].StartRow) + 1, spread.GetViewColumnFromModelColumn(spread.PrintInfo.printSession[spread.PrintInfo.currentPageIndex].EndColumn) - spread.GetViewColumnFromModelColumn(spread.PrintInfo.printSession[spread.PrintInfo.currentPageIndex].StartColumn) + 1);
            // The cast uses as, so graphics is null when the device context is not a
            // System.Drawing.Graphics.
            System.Drawing.Graphics graphics = pg.DeviceContext as System.Drawing.Graphics;
            // Pages are numbered across sheets by adding totalPages to the page index; the same
            // sum plus FirstPageNumber is the number printed in the header and footer.
            var pageSetup = (GrapeCity.Spreadsheet.Printing.PageSetup)this.GetPageSetupForPage(spread.Worksheet, spread.PrintInfo.totalPages + spread.PrintInfo.currentPageIndex);
            int hyperLinkTabCount = this.CountPrintPages(null);
            // The header event receives the header area as integer bounds, with headerHeightValue
            // as its height, plus the 1-based page number. When the event returns false, the
            // standard header is printed here.
            if (!this.RaisePrintHeaderFooterArea(ActiveView, graphics, true, new System.Drawing.Rectangle(FarPoint.Win.Spread.SpreadView.RoundToInt(spread.PrintInfo.HeaderAreaBounds.X), FarPoint.Win.Spread.SpreadView.RoundToInt(spread.PrintInfo.HeaderAreaBounds.Y), FarPoint.Win.Spread.SpreadView.RoundToInt(spread.PrintInfo.HeaderAreaBounds.Width), spread.PrintInfo.headerHeightValue), spread.PrintInfo.currentPageIndex + 1, cellRange))
            {
                if (useWindowlessGraphics)
                {
                    this.PrintHeaderFooter(pg, pageSetup, spread.PrintInfo.HeaderAreaBounds, this.Font, spread.PrintInfo.totalPages + spread.PrintInfo.currentPageIndex + spread.PrintInfo.FirstPageNumber, hyperLinkTabCount, (flag ? ((printZoomOverride != 0f) ? printZoomOverride : spread.PrintInfo.PrintingZoomFactor) : 1f), spread.Worksheet, true, true);
                }
                else
                {
                    // The true argument requests header text, which is drawn in the rectangle that
                    // GetFooterArea returns for this page.
                    var text = spread.PrintInfo.GetHeaderFooterText(pageSetup, true);
                    var ms = this.GetFooterArea(spread, spread.PrintInfo.totalPages + spread.PrintInfo.currentPageIndex);
                    this.PrintPageHeaderFooter(graphics, spread, text, ms, (flag ? ((printZoomOverride != 0f) ? printZoomOverride : spread.PrintInfo.PrintingZoomFactor) : 1f), false, null, hyperLinkTabCount);
                }
            }
            else
            {
                // The page layout is recomputed with the zoom override set to PrintingZoomFactor,
                // and the override is restored afterwards. The rectangle used depends on the
                // layout mode: windowless, a distinct first page at index 0, an odd zero-based
                // index when odd and even pages differ, or the default bounds.
                var bp = printZoomOverride;
                printZoomOverride = spread.PrintInfo.PrintingZoomFactor;
                if (useWindowlessGraphics)
                {
                    rectangle.X = spread.PrintInfo.SpanBounds.X;
                    rectangle.Y = spread.PrintInfo.ShapeBounds.Y;
                    rectangle.Width = spread.PrintInfo.HeaderAreaBounds.Width;
                    rectangle.Height = spread.PrintInfo.CurrentColumn + spread.PrintInfo.PrintableBounds.Height + spread.PrintInfo.ShapeBounds.Height;
                }
                else if (worksheet.PageSetup.DifferentFirstPageHeaderFooter && spread.PrintInfo.currentPageIndex == 0)
                {
                    rectangle.X = spread.PrintInfo.FooterAreaBounds.X;
                    rectangle.Y = spread.PrintInfo.FooterAreaBounds.Y;
                    rectangle.Width = spread.PrintInfo.FooterAreaBounds.Width;
                    rectangle.Height = spread.PrintInfo.FooterAreaBounds.Height + spread.PrintInfo.CurrentColumn + spread.PrintInfo.PageBodyBounds.Height + spread.PrintInfo.CornerBounds.Height + spread.PrintInfo.EvenPageBounds.Height;
                }
                else if (worksheet.PageSetup.OddAndEvenPagesHeaderFooter && spread.PrintInfo.currentPageIndex % 2 == 1)
                {
                    rectangle.X = spread.PrintInfo.ContentBounds.X;
                    rectangle.Y = spread.PrintInfo.ContentBounds.Y;
                    rectangle.Width = spread.PrintInfo.ContentBounds.Width;
                    rectangle.Height = spread.PrintInfo.ContentBounds.Height + spread.PrintInfo.CurrentColumn + spread.PrintInfo.PageMarginBounds.Height + spread.PrintInfo.ContentAreaBounds.Height + spread.PrintInfo.OddPageBounds.Height;
                }
                else
                {
                    rectangle.X = spread.PrintInfo.HeaderAreaBounds.X;
                    rectangle.Y = spread.PrintInfo.HeaderAreaBounds.Y;
                    rectangle.Width = spread.PrintInfo.HeaderAreaBounds.Width;
                    rectangle.Height = spread.PrintInfo.HeaderAreaBounds.Height + spread.PrintInfo.CurrentColumn + spread.PrintInfo.PrintableBounds.Height + spread.PrintInfo.ShapeBounds.Height + spread.PrintInfo.FirstPageBounds.Height;
                }
                // With a border shown, the rectangle grows by 1 on every side.
                if (spread.PrintInfo.ShowBorder)
                {
                    rectangle.Inflate(1f, 1f);
                }
                // flag2 records that the header branch ran the layout, and it is passed to the
                // footer's layout call.
                flag2 = true;
                this.CalculatePrintLayout(graphics, rectangle, spread, flag2, false);

                printZoomOverride = bp;
            }

            // The footer follows the same pattern, using FirstPageBounds and footerHeightValue.
            if (!this.RaisePrintHeaderFooterArea(ActiveView, graphics, false, new System.Drawing.Rectangle(FarPoint.Win.Spread.SpreadView.RoundToInt(spread.PrintInfo.FirstPageBounds.X), FarPoint.Win.Spread.SpreadView.RoundToInt(spread.PrintInfo.FirstPageBounds.Y), FarPoint.Win.Spread.SpreadView.RoundToInt(spread.PrintInfo.FirstPageBounds.Width), spread.PrintInfo.footerHeightValue), spread.PrintInfo.currentPageIndex + 1, cellRange))
            {
                if (useWindowlessGraphics)
                {
                    this.PrintHeaderFooter(pg, pageSetup, spread.PrintInfo.FirstPageBounds, this.Font, spread.PrintInfo.totalPages + spread.PrintInfo.currentPageIndex + spread.PrintInfo.FirstPageNumber, hyperLinkTabCount, (flag ? ((printZoomOverride != 0f) ? printZoomOverride : spread.PrintInfo.PrintingZoomFactor) : 1f), spread.Worksheet, false, true);
                }
                else
                {
                    // The false argument requests footer text, which is drawn in the rectangle
                    // that GetHeaderArea returns.
                    var text2 = spread.PrintInfo.GetHeaderFooterText(pageSetup, false);
                    var ms2 = this.GetHeaderArea(spread, spread.PrintInfo.totalPages + spread.PrintInfo.currentPageIndex);
                    this.PrintPageHeaderFooter(graphics, spread, text2, ms2, (flag ? ((printZoomOverride != 0f) ? printZoomOverride : spread.PrintInfo.PrintingZoomFactor) : 1f), false, null, hyperLinkTabCount);
                }
            }
            else
            {
                float bp2 = printZoomOverride;
                printZoomOverride = spread.PrintInfo.PrintingZoomFactor;

                if (useWindowlessGraphics)
                {
                    rectangle.X = spread.PrintInfo.SpanBounds.X;
                    rectangle.Y = spread.PrintInfo.ShapeBounds.Y;
                    rectangle.Width = spread.PrintInfo.HeaderAreaBounds.Width;
                    rectangle.Height = spread.PrintInfo.CurrentColumn + spread.PrintInfo.PrintableBounds.Height + spread.PrintInfo.ShapeBounds.Height;
                }
                else if (worksheet.PageSetup.DifferentFirstPageHeaderFooter && spread.PrintInfo.currentPageIndex == 0)
                {
                    rectangle.X = spread.PrintInfo.FooterAreaBounds.X;
                    rectangle.Y = spread.PrintInfo.FooterAreaBounds.Y;
                    rectangle.Width = spread.PrintInfo.FooterAreaBounds.Width;
                    rectangle.Height = spread.PrintInfo.FooterAreaBounds.Height + spread.PrintInfo.CurrentColumn + spread.PrintInfo.PageBodyBounds.Height + spread.PrintInfo.CornerBounds.Height + spread.PrintInfo.EvenPageBounds.Height;
                }
                else if (worksheet.PageSetup.OddAndEvenPagesHeaderFooter && spread.PrintInfo.currentPageIndex % 2 == 1)
                {
                    rectangle.X = spread.PrintInfo.ContentBounds.X;
                    rectangle.Y = spread.PrintInfo.ContentBounds.Y;
                    rectangle.Width = spread.PrintInfo.ContentBounds.Width;
                    rectangle.Height = spread.PrintInfo.ContentBounds.Height + spread.PrintInfo.CurrentColumn + spread.PrintInfo.PageMarginBounds.Height + spread.PrintInfo.ContentAreaBounds.Height + spread.PrintInfo.OddPageBounds.Height;
                }
                else
                {
                    rectangle.X = spread.PrintInfo.HeaderAreaBounds.X;
                    rectangle.Y = spread.PrintInfo.HeaderAreaBounds.Y;
                    rectangle.Width = spread.PrintInfo.HeaderAreaBounds.Width;
                    rectangle.Height = spread.PrintInfo.HeaderAreaBounds.Height + spread.PrintInfo.CurrentColumn + spread.PrintInfo.PrintableBounds.Height + spread.PrintInfo.ShapeBounds.Height + spread.PrintInfo.FirstPageBounds.Height;
                }
                if (spread.PrintInfo.ShowBorder)
                {
                    rectangle.Inflate(1f, 1f);
                }
                // This call passes flag2 and true as its last two arguments, whereas the header's
                // call passed true and false.
                this.CalculatePrintLayout(graphics, rectangle, spread, flag2, true);
                printZoomOverride = bp2;
            }

            // num and num2 are the horizontal and vertical offsets that center the page's cell
            // block within its area; both stay 0 when centering is off.
            int num = 0;
            int num2 = 0;

            // The shared terms cancel, leaving half the spare width. With PrintableBounds.Width
            // 700 and a page 500 wide, num is 100.
            if (spread.PrintInfo.Centering == Centering.Both || spread.PrintInfo.Centering == Centering.Horizontal)
            {
                if (useWindowlessGraphics)
                {
                    num = FarPoint.Win.Spread.SpreadView.RoundToInt((spread.PrintInfo.SpanBounds.Width + spread.PrintInfo.PrintableBounds.Width + spread.PrintInfo.CurrentRow - (spread.PrintInfo.SpanBounds.Width + spread.PrintInfo.CurrentRow + spread.PrintInfo.printSession[spread.PrintInfo.currentPageIndex].Width)) / 2f);
                }
                else if (worksheet.PageSetup.DifferentFirstPageHeaderFooter && spread.PrintInfo.currentPageIndex == 0)
                {
                    num = FarPoint.Win.Spread.SpreadView.RoundToInt((spread.PrintInfo.PaperBounds.Width + spread.PrintInfo.PageBodyBounds.Width + spread.PrintInfo.CurrentRow - (spread.PrintInfo.PaperBounds.Width + spread.PrintInfo.CurrentRow + spread.PrintInfo.printSession[spread.PrintInfo.currentPageIndex].Width)) / 2f);
                }
                else if (worksheet.PageSetup.OddAndEvenPagesHeaderFooter && spread.PrintInfo.currentPageIndex % 2 == 1)
                {
                    num = FarPoint.Win.Spread.SpreadView.RoundToInt((spread.PrintInfo.SpreadBounds.Width + spread.PrintInfo.PageMarginBounds.Width + spread.PrintInfo.CurrentRow - (spread.PrintInfo.SpreadBounds.Width + spread.PrintInfo.CurrentRow + spread.PrintInfo.printSession[spread.PrintInfo.currentPageIndex].Width)) / 2f);
                }
                else
                {
                    num = FarPoint.Win.Spread.SpreadView.RoundToInt((spread.PrintInfo.SpanBounds.Width + spread.PrintInfo.PrintableBounds.Width + spread.PrintInfo.CurrentRow - (spread.PrintInfo.SpanBounds.Width + spread.PrintInfo.CurrentRow + spread.PrintInfo.printSession[spread.PrintInfo.currentPageIndex].Width)) / 2f);
                }
            }

            // Vertically, the windowless and default cases reduce to half of
            // PrintableBounds.Height minus the page height. The first-page and odd-index cases
            // also subtract ShapeBounds.Height from their area sum.
            if (spread.PrintInfo.Centering == Centering.Both || spread.PrintInfo.Centering == Centering.Vertical)
            {
                if (useWindowlessGraphics)
                {
                    num2 = FarPoint.Win.Spread.SpreadView.RoundToInt((spread.PrintInfo.ShapeBounds.Height + spread.PrintInfo.PrintableBounds.Height + spread.PrintInfo.CurrentColumn - (spread.PrintInfo.ShapeBounds.Height + spread.PrintInfo.CurrentColumn + spread.PrintInfo.printSession[spread.PrintInfo.currentPageIndex].Height)) / 2f);
                }
                else if (worksheet.PageSetup.DifferentFirstPageHeaderFooter && spread.PrintInfo.currentPageIndex == 0)
                {
                    num2 = FarPoint.Win.Spread.SpreadView.RoundToInt((spread.PrintInfo.CornerBounds.Height + spread.PrintInfo.PageBodyBounds.Height + spread.PrintInfo.CurrentColumn - (spread.PrintInfo.ShapeBounds.Height + spread.PrintInfo.CurrentColumn + spread.PrintInfo.printSession[spread.PrintInfo.currentPageIndex].Height)) / 2f);
                }
                else if (worksheet.PageSetup.OddAndEvenPagesHeaderFooter && spread.PrintInfo.currentPageIndex % 2 == 1)
                {
                    num2 = FarPoint.Win.Spread.SpreadView.RoundToInt((spread.PrintInfo.ContentAreaBounds.Height + spread.PrintInfo.PageMarginBounds.Height + spread.PrintInfo.CurrentColumn - (spread.PrintInfo.ShapeBounds.Height + spread.PrintInfo.CurrentColumn + spread.PrintInfo.printSession[spread.PrintInfo.currentPageIndex].Height)) / 2f);
                }
                else
                {
                    num2 = FarPoint.Win.Spread.SpreadView.RoundToInt((spread.PrintInfo.ShapeBounds.Height + spread.PrintInfo.PrintableBounds.Height + spread.PrintInfo.CurrentColumn - (spread.PrintInfo.ShapeBounds.Height + spread.PrintInfo.CurrentColumn + spread.PrintInfo.printSession[spread.PrintInfo.currentPageIndex].Height)) / 2f);
                }
            }

            System.Drawing.Rectangle rc;
            // Right to left, the block is anchored to the area's right edge and the centering
            // offset moves it left. Left to right, it is placed at the area's left edge plus the
            // offset. Width and height are always the page's own size.
            if (this.RightToLeft == System.Windows.Forms.RightToLeft.Yes)
            {
                if (useWindowlessGraphics)
                {
                    rc = new System.Drawing.Rectangle((int)spread.PrintInfo.PrintableBounds.X + (int)spread.PrintInfo.PrintableBounds.Width - (int)spread.PrintInfo.printSession[spread.PrintInfo.currentPageIndex].Width - num, (int)spread.PrintInfo.PrintableBounds.Y + num2, (int)spread.PrintInfo.printSession[spread.PrintInfo.currentPageIndex].Width, (int)spread.PrintInfo.printSession[spread.PrintInfo.currentPageIndex].Height);
                }
                else if (worksheet.PageSetup.DifferentFirstPageHeaderFooter && spread.PrintInfo.currentPageIndex == 0)
                {
                    rc = new System.Drawing.Rectangle((int)spread.PrintInfo.PageBodyBounds.X + (int)spread.PrintInfo.PageBodyBounds.Width - (int)spread.PrintInfo.printSession[spread.PrintInfo.currentPageIndex].Width - num, (int)spread.PrintInfo.PageBodyBounds.Y + num2, (int)spread.PrintInfo.printSession[spread.PrintInfo.currentPageIndex].Width, (int)spread.PrintInfo.printSession[spread.PrintInfo.currentPageIndex].Height);
                }
                else if (worksheet.PageSetup.OddAndEvenPagesHeaderFooter && spread.PrintInfo.currentPageIndex % 2 == 1)
                {
                    rc = new System.Drawing.Rectangle((int)spread.PrintInfo.PageMarginBounds.X + (int)spread.PrintInfo.PageMarginBounds.Width - (int)spread.PrintInfo.printSession[spread.PrintInfo.currentPageIndex].Width - num, (int)spread.PrintInfo.PageMarginBounds.Y + num2, (int)spread.PrintInfo.printSession[spread.PrintInfo.currentPageIndex].Width, (int)spread.PrintInfo.printSession[spread.PrintInfo.currentPageIndex].Height);
                }
                else
                {
                    rc = new System.Drawing.Rectangle((int)spread.PrintInfo.PrintableBounds.X + (int)spread.PrintInfo.PrintableBounds.Width - (int)spread.PrintInfo.printSession[spread.PrintInfo.currentPageIndex].Width - num, (int)spread.PrintInfo.PrintableBounds.Y + num2, (int)spread.PrintInfo.printSession[spread.PrintInfo.currentPageIndex].Width, (int)spread.PrintInfo.printSession[spread.PrintInfo.currentPageIndex].Height);
                }
            }
            else
            {
                if (useWindowlessGraphics)
                {
                    rc = new System.Drawing.Rectangle((int)spread.PrintInfo.PrintableBounds.X + num, (int)spread.PrintInfo.PrintableBounds.Y + num2, (int)spread.PrintInfo.printSession[spread.PrintInfo.currentPageIndex].Width, (int)spread.PrintInfo.printSession[spread.PrintInfo.currentPageIndex].Height);
                }
                else if (worksheet.PageSetup.DifferentFirstPageHeaderFooter && spread.PrintInfo.currentPageIndex == 0)
                {
                    rc = new System.Drawing.Rectangle((int)spread.PrintInfo.PageBodyBounds.X + num, (int)spread.PrintInfo.PageBodyBounds.Y + num2, (int)spread.PrintInfo.printSession[spread.PrintInfo.currentPageIndex].Width, (int)spread.PrintInfo.printSession[spread.PrintInfo.currentPageIndex].Height);
                }
                else if (worksheet.PageSetup.OddAndEvenPagesHeaderFooter && spread.PrintInfo.currentPageIndex % 2 == 1)
                {
                    rc = new System.Drawing.Rectangle((int)spread.PrintInfo.PageMarginBounds.X + num, (int)spread.PrintInfo.PageMarginBounds.Y + num2, (int)spread.PrintInfo.printSession[spread.PrintInfo.currentPageIndex].Width, (int)spread.PrintInfo.printSession[spread.PrintInfo.currentPageIndex].Height);
                }
                else
                {
                    rc = new System.Drawing.Rectangle((int)spread.PrintInfo.PrintableBounds.X + num, (int)spread.PrintInfo.PrintableBounds.Y + num2, (int)spread.PrintInfo.printSession[spread.PrintInfo.currentPageIndex].Width, (int)spread.PrintInfo.printSession[spread.PrintInfo.currentPageIndex].Height);
                }
            }

            // The background event receives the final page rectangle and the 1-based page number
            // before the cells are painted over it.
            this.RaisePrintBackground(ActiveView, graphics, rc, spread.PrintInfo.currentPageIndex + 1);

            this.spreadView.PaintSheetPage(graphics, spread, g, null);
            // Advancing the index after painting makes the next call print the following page.
            spread.PrintInfo.currentPageIndex++;
            return flag3;
        }
    }
}
