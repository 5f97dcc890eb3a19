/*
 * Splits a sheet into printed pages and lists cell notes page by page. PaginateRows and
 * PaginateColumns each start at the current page's first row or column and add scaled, rounded
 * sizes until the printable rectangle is full or a page break is reached. Each then records the
 * page's height or width in per-sheet lists reached through GetPageMeasures. The header, footer
 * and bounds getters pick rectangles from the sheet's PrintInfo by PDF export, first-page and
 * odd/even settings, and PaginateRows takes its vertical limits from GetFooterRectangle.
 * HandleBeginPrint clears print caches, counts pages through CountPrintPages and GetPageCount,
 * then raises the begin event or cancels, and PaintSheetPage keeps its place in the note listing
 * between calls in the pendingCount and pendingOddPageCount fields.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.Drawing.Printing;
using FarPoint.Win.Spread.Model;
using FarPoint.PDF;
using GrapeCity.Spreadsheet;

namespace FarPoint.Win.Spread
{
    public partial class RalraNo
    {
        /// <summary>
        /// Chooses the rectangle by a fixed precedence: PDF export always gets titleRect; otherwise
        /// page 0 with DifferentFirstPageHeaderFooter gets _bv, an odd pageIndex with
        /// OddAndEvenPagesHeaderFooter gets _bw, and any other page gets titleRect. pageIndex is
        /// zero-based, so indexes 1 and 3 are the second and fourth pages, and page 0 never reaches
        /// the odd/even test. With offset set, the returned copy moves right by headerMarginValue
        /// and down by a value that depends on the branch; RectangleF is a struct, so the stored
        /// PrintInfo field does not move.
        /// </summary>
        internal RectangleF GetHeaderRectangle(SheetView sheet, int pageIndex, bool offset)
        {
            bool isPdfExport = IsPdfExport;
            Worksheet worksheet = sheet.Worksheet;
            RectangleF rect;
            if (isPdfExport)
            {
                rect = sheet.PrintInfo.titleRect;
                if (offset)
                {
                    rect.Offset(sheet.PrintInfo.headerMarginValue, sheet.PrintInfo.footerMarginValue);
                }
            }
            else if (worksheet.PageSetup.DifferentFirstPageHeaderFooter && pageIndex == 0)
            {
                rect = sheet.PrintInfo._bv;
                if (offset)
                {
                    rect.Offset(sheet.PrintInfo.headerMarginValue, sheet.PrintInfo.cachedWidth);
                }
            }
            else if (worksheet.PageSetup.OddAndEvenPagesHeaderFooter && pageIndex % 2 == 1)
            {
                rect = sheet.PrintInfo._bw;
                if (offset)
                {
                    rect.Offset(sheet.PrintInfo.headerMarginValue, sheet.PrintInfo.cachedHeight);
                }
            }
            else
            {
                rect = sheet.PrintInfo.titleRect;
                if (offset)
                {
                    rect.Offset(sheet.PrintInfo.headerMarginValue, sheet.PrintInfo.footerMarginValue);
                }
            }
            return rect;
        }

        /// <summary>
        /// Returns a Y coordinate using the same branch precedence as GetHeaderRectangle. A row of
        /// -1 selects the branch's plain offset field (printOffsetRow, _cf or _cg); any other row
        /// value uses the Y of the branch's footer-side rectangle, and the row number is not
        /// otherwise used. Each result adds the vertical shift that the matching rectangle getter
        /// applies when offset is true: footerMarginValue on the default path, cachedWidth for the
        /// first page and cachedHeight for odd pages.
        /// </summary>
        internal float GetHeaderTextY(SheetView sheet, int pageIndex, int row)
        {
            bool isPdfExport = IsPdfExport;
            Worksheet worksheet = sheet.Worksheet;
            if (isPdfExport)
            {
                if (row == -1)
                {
                    return sheet.PrintInfo.printOffsetRow + sheet.PrintInfo.footerMarginValue;
                }
                return sheet.PrintInfo.columnHeaderRect.Y + sheet.PrintInfo.footerMarginValue;
            }
            if (worksheet.PageSetup.DifferentFirstPageHeaderFooter && pageIndex == 0)
            {
                if (row == -1)
                {
                    return sheet.PrintInfo._cf + sheet.PrintInfo.cachedWidth;
                }
                return sheet.PrintInfo._bf.Y + sheet.PrintInfo.cachedWidth;
            }
            if (worksheet.PageSetup.OddAndEvenPagesHeaderFooter && pageIndex % 2 == 1)
            {
                if (row == -1)
                {
                    return sheet.PrintInfo._cg + sheet.PrintInfo.cachedHeight;
                }
                return sheet.PrintInfo._bg.Y + sheet.PrintInfo.cachedHeight;
            }
            if (row == -1)
            {
                return sheet.PrintInfo.printOffsetRow + sheet.PrintInfo.footerMarginValue;
            }
            return sheet.PrintInfo.columnHeaderRect.Y + sheet.PrintInfo.footerMarginValue;
        }

        /// <summary>
        /// Mirrors GetHeaderRectangle's branching but returns columnHeaderRect, _bf or _bg.
        /// PaginateRows calls it with offset false and uses its Y and Bottom as the vertical space
        /// a page's rows may fill, so changing the branch order here changes where pages break.
        /// Example: with DifferentFirstPageHeaderFooter on and no PDF export, page 0 uses _bf and
        /// page 2 falls through to columnHeaderRect.
        /// </summary>
        internal RectangleF GetFooterRectangle(SheetView sheet, int pageIndex, bool offset)
        {
            bool isPdfExport = IsPdfExport;
            Worksheet worksheet = sheet.Worksheet;
            RectangleF rect;
            if (isPdfExport)
            {
                rect = sheet.PrintInfo.columnHeaderRect;
                if (offset)
                {
                    rect.Offset(sheet.PrintInfo.headerMarginValue, sheet.PrintInfo.footerMarginValue);
                }
            }
            else if (worksheet.PageSetup.DifferentFirstPageHeaderFooter && pageIndex == 0)
            {
                rect = sheet.PrintInfo._bf;
                if (offset)
                {
                    rect.Offset(sheet.PrintInfo.headerMarginValue, sheet.PrintInfo.cachedWidth);
                }
            }
            else if (worksheet.PageSetup.OddAndEvenPagesHeaderFooter && pageIndex % 2 == 1)
            {
                rect = sheet.PrintInfo._bg;
                if (offset)
                {
                    rect.Offset(sheet.PrintInfo.headerMarginValue, sheet.PrintInfo.cachedHeight);
                }
            }
            else
            {
                rect = sheet.PrintInfo.columnHeaderRect;
                if (offset)
                {
                    rect.Offset(sheet.PrintInfo.headerMarginValue, sheet.PrintInfo.footerMarginValue);
                }
            }
            return rect;
        }

        /// <summary>
        /// Returns colFooterRect, _bs or _bt by the same precedence as the other getters, without
        /// any offset; the result is a copy of the stored struct.
        /// </summary>
        internal RectangleF GetHeaderBounds(SheetView sheet, int pageIndex)
        {
            bool isPdfExport = IsPdfExport;
            Worksheet worksheet = sheet.Worksheet;
            if (isPdfExport)
            {
                return sheet.PrintInfo.colFooterRect;
            }
            if (worksheet.PageSetup.DifferentFirstPageHeaderFooter && pageIndex == 0)
            {
                return sheet.PrintInfo._bs;
            }
            if (worksheet.PageSetup.OddAndEvenPagesHeaderFooter && pageIndex % 2 == 1)
            {
                return sheet.PrintInfo._bt;
            }
            return sheet.PrintInfo.colFooterRect;
        }

        /// <summary>
        /// Returns rowHeaderRect, _bi or _bj by the same precedence, unshifted.
        /// </summary>
        internal RectangleF GetFooterBounds(SheetView sheet, int pageIndex)
        {
            bool isPdfExport = IsPdfExport;
            Worksheet worksheet = sheet.Worksheet;
            if (isPdfExport)
            {
                return sheet.PrintInfo.rowHeaderRect;
            }
            if (worksheet.PageSetup.DifferentFirstPageHeaderFooter && pageIndex == 0)
            {
                return sheet.PrintInfo._bi;
            }
            if (worksheet.PageSetup.OddAndEvenPagesHeaderFooter && pageIndex % 2 == 1)
            {
                return sheet.PrintInfo._bj;
            }
            return sheet.PrintInfo.rowHeaderRect;
        }

        /// <summary>
        /// Finds the last row that fits on the current page, starting at PrintInfo.row1 and never
        /// going past row2, and returns it, or -1 for a Gantt sheet, whose page height is simply
        /// columnHeaderRect.Height. Heights come from the row model, or with BestFitRows from
        /// CalcPreferredRowHeight cached per row in d, and each is scaled by printScale and rounded
        /// before being summed. The page's total height goes into PrintInfo.marginLeft and is
        /// appended to the GetPageMeasures(false) list, and the page-order steps at the end keep
        /// that list and the width list aligned.
        /// </summary>
        private int PaginateRows(CellPaintingContext context, HybridDictionary d, bool checkLastColumnPage)
        {
            Graphics g = context.Graphics;
            SheetView sheetView = context.sheetView;
            Worksheet sheet = sheetView.Worksheet;
            // bestFit is the inverse of BestFitWithSpan and is passed unchanged to
            // CalcPreferredRowHeight.
            bool bestFit = !sheetView.PrintInfo.BestFitWithSpan; 
            bool isPdfExport = IsPdfExport;
            // The rectangle is taken for page _ej with offset false, so top and bottom are
            // unshifted coordinates; top then grows as each row is added.
            RectangleF printRect = GetFooterRectangle(sheetView, sheetView.PrintInfo._ej, false);
            float top = printRect.Y;
            float bottom = printRect.Bottom;
            // When checkLastColumnPage is false the limit is int.MaxValue, so row page breaks are
            // honored on practically every page. When it is true, a SmartPrintPagesTall of 0 or
            // less counts as 1, which gives a limit of 0 and honors no breaks for non-negative
            // pageCountAcross; with 3 pages tall, breaks are honored only while pageCountAcross is
            // 0 or 1.
            int totalSmartPrintVertPages = checkLastColumnPage ? (sheetView.PrintInfo.SmartPrintPagesTall <= 0 ? 1 : sheetView.PrintInfo.SmartPrintPagesTall) : int.MaxValue;
            bool checkLastRowPage = sheetView.PrintInfo.pageCountAcross < (totalSmartPrintVertPages - 1);

            int rowIndex = sheetView.PrintInfo.row1;

            float rowHeight = 0;
            float pageHeight = 0;
            // getBlackSpace is true only for Gantt sheets; they skip all measuring and report -1
            // as their last row.
            bool getBlackSpace = ((ISheet)sheetView.Worksheet).Type == WorksheetType.GanttSheet;
            if (getBlackSpace)
            {
                pageHeight = sheetView.PrintInfo.columnHeaderRect.Height;
            }
            else
            {
                // firstRow, lastRow and maxRowCount are read from three per-sheet arrays in
                // LayoutCache, indexed by the sheet's position in Sheets.
                int spreadIndex = sheetView.RalraNo.Sheets.IndexOf(sheetView);
                int firstRow = LayoutCache.RowStarts[spreadIndex];
                int lastRow = LayoutCache.ColumnStarts[spreadIndex];
                int maxRowCount = LayoutCache.ColumnWidths[spreadIndex];
                // When maxRowCount is positive, the block is kept only if lastRow reaches
                // maxRowCount, and its start is raised to at least maxRowCount; otherwise both
                // ends become -1 and the block below is skipped. Example: firstRow 0, lastRow 5,
                // maxRowCount 3 gives firstRow 3, while lastRow 2 with the same count disables the
                // block. A maxRowCount of 0 leaves both values as read.
                if (maxRowCount > 0)
                {
                    if (lastRow >= maxRowCount)
                    {
                        firstRow = Math.Max(firstRow, maxRowCount);
                    }
                    else
                    {
                        firstRow = lastRow = -1;
                    }
                }
                bool alreadyPageBreak = false;

                #region Print Affected Rows
                // The block from firstRow to lastRow is measured and added to top and pageHeight
                // before the page's own rows, but only when the page begins after firstRow.
                // Example: firstRow 2, lastRow 4, row1 6 adds rows 2 to 4 and leaves rowIndex at
                // 6; with row1 3 instead, rowIndex moves on to 5, so rows 3 and 4 are not measured
                // again below.
                if (firstRow != -1 && rowIndex > firstRow)
                {
                    bool printRowInfo = sheetView.PreviewRowInfo.Visible;
                    int tempIndex = rowIndex;
                    int y;
                    // lastRowAffected is capped at the last existing row so the loop never asks
                    // for rows past RowCount.
                    int lastRowAffected = Math.Min(lastRow, sheetView.RowCount - 1);
                    for (y = firstRow; y <= lastRowAffected; y++)
                    {
                        // A page break inside the block, at a row other than where the page began,
                        // ends the page there. rowIndex jumps to that row y, the main loop is
                        // skipped, and the method returns y - 1 as the last row.
                        if (checkLastRowPage
                            && (rowIndex < lastRowAffected)
                            && (rowIndex != y)
                            && sheetView.RowAxisModel.GetPageBreak(y))
                        {
                            rowIndex = y;
                            alreadyPageBreak = true;
                            break;
                        }
                        // Cached values hold the row height alone, as in the main loop, so the
                        // preview height is added on every pass.
                        if (sheetView.PrintInfo.BestFitRows)
                        {
                            object ht = d[y];
                            if (ht != null)
                            {
                                rowHeight = (float)ht;
                            }
                            else
                            {
                                // A hidden row measures 0, and that 0 is cached too, so later
                                // passes skip the measurement.
                                rowHeight = sheetView.GetRowVisible(y) ? sheetView.CalcPreferredRowHeight(context, y, bestFit) * printScale : 0;
                                d[y] = rowHeight;
                            }
                        }
                        else
                            rowHeight = sheetView.GetRowVisible(y) ? sheetView.GetRowHeight(y) * printScale : 0;
                        // Get preview row height if visible
                        if (printRowInfo && rowHeight != 0 && !spreadView.IsRowGrouped(sheetView, y))
                        {
                            // Preview heights are added only to visible, ungrouped rows: the
                            // measured height with BestFitRows, the fixed PreviewRowInfo.Height
                            // otherwise.
                            if (sheetView.PrintInfo.BestFitRows)
                            {
                                rowHeight += (sheetView.MeasurePreviewRowHeight(g, y) * printScale);
                            }
                            else
                            {
                                rowHeight += (sheetView.PreviewRowInfo.Height * printScale);
                            }
                        }
                        // Each row is rounded before it is summed, as in the main loop, so the
                        // totals stay whole numbers.
                        rowHeight = (float)Math.Round(rowHeight);
                        top += rowHeight;
                        pageHeight += rowHeight;
                    }

                    if (!alreadyPageBreak)
                    {
                        // rowIndex advances past the block only when the block fit; Math.Max keeps
                        // a page that already starts beyond the block where it is.
                        if(top <= bottom)
                        {
                            rowIndex = Math.Max(rowIndex, Math.Min(y, lastRowAffected) + 1);
                        }

                        // A page break on the row the page now starts at ends the page right after
                        // the block, so the main loop adds no rows.
                        if (checkLastRowPage
                            && (rowIndex != tempIndex)
                            && sheetView.RowAxisModel.GetPageBreak(rowIndex))
                        {
                            alreadyPageBreak = true;
                        }
                    }
                }
                #endregion

                // mainPrintRectHeight is the full height available to rows on this page and is
                // used below as the cap for a single row.
                float mainPrintRectHeight = printRect.Height;

                // colFooterHeight is the height of the rectangle m_dc returns for page _ej; it is
                // reserved only when column footers are shown.
                float colFooterHeight = m_dc(sheetView, sheetView.PrintInfo._ej, false).Height;
                bool needsToPrintColFooters = sheetView.PrintInfo.GetShowColumnFooter(sheetView.ColumnFooterVisible);

                // The loop stops once top passes bottom, row2 has been passed, or any step has set
                // alreadyPageBreak. A row that pushes top past bottom is still added here and is
                // taken off again after the loop.
                while (top <= bottom && rowIndex <= sheetView.PrintInfo.row2 && !alreadyPageBreak)
                {
                    #region BestFit

                    // Cached best-fit heights in d exclude the preview height, which is measured
                    // again on every pass.
                    if (sheetView.PrintInfo.BestFitRows)
                    {
                        object ht = d[rowIndex];
                        if (ht != null)
                        {
                            rowHeight = (float)ht;
                        }
                        else
                        {
                            rowHeight = sheetView.GetRowVisible(rowIndex) ? sheetView.CalcPreferredRowHeight(context, rowIndex, bestFit) * printScale : 0;
                            d[rowIndex] = rowHeight;
                        }
                    }
                    else
                        rowHeight = sheetView.GetRowVisible(rowIndex) ? sheetView.GetRowHeight(rowIndex) * printScale : 0;
                    #endregion

                    float previewRowHeight = 0f;

                    // Get preview row height if visible
                    if (sheetView.PreviewRowInfo.Visible && rowHeight != 0 && !spreadView.IsRowGrouped(sheetView, rowIndex))
                    {
                        // previewRowHeight is kept separate from rowHeight so a group row below
                        // can add it on top of its own height.
                        if (sheetView.PrintInfo.BestFitRows)
                            previewRowHeight = (sheetView.MeasurePreviewRowHeight(g, rowIndex) * printScale);
                        else
                            previewRowHeight += (sheetView.PreviewRowInfo.Height * printScale);
                    }

                    rowHeight += previewRowHeight;

                    // The cap also sets alreadyPageBreak, so the capped row is the last one on
                    // this page.
                    if (rowHeight > mainPrintRectHeight) // When row is too tall... force it to print.. it will get cut off...
                    {
                        rowHeight = mainPrintRectHeight;
                        alreadyPageBreak = true;
                    }

                    // Rounding comes after the cap, so a capped row becomes the rounded page
                    // height.
                    rowHeight = (float)Math.Round(rowHeight);

                    // Check to see if we need to print the
                    // column footers (and the height of those
                    // footers) if this row's needs to be printed
                    // on the next page... 
                    if (needsToPrintColFooters)
                    {
                        // This test runs before the row is added. If the row plus the footer would
                        // overflow, or this is the final row of the range, the footer height is
                        // reserved now and the page ends after this row. Example: top 260, row 30,
                        // footer 20 and bottom 300 give 310, so a footer is reserved when
                        // ShowColumnFooterEachPage is set; without that setting it is reserved
                        // only on row2.
                        if ((top + rowHeight + colFooterHeight > bottom) || (rowIndex == sheetView.PrintInfo.row2))
                        {
                            if (sheetView.PrintInfo.ShowColumnFooterEachPage || rowIndex == sheetView.PrintInfo.row2)
                            {
                                top += colFooterHeight;
                                pageHeight += colFooterHeight;
                                alreadyPageBreak = true;
                            }
                        }
                    }

                    // Rows the data model reports as groups use their plain GetRowHeight, scaled
                    // and rounded, plus any preview height, in place of the best-fit or capped
                    // rowHeight computed above.
                    IGroupSupport isheet = sheetView.Models.Data as IGroupSupport;
                    bool isGroup = false;

                    if (isheet != null && isheet.IsGroup(rowIndex))
                    {
                        float groupHeight = (float)Math.Round(sheetView.GetRowHeight(rowIndex) * printScale);

                        top += groupHeight;
                        pageHeight += groupHeight;
                        top += previewRowHeight;
                        pageHeight += previewRowHeight;
                        isGroup = true;
                    }

                    if (!isGroup)
                    {
                        top += rowHeight;
                        pageHeight += rowHeight;
                    }
               
                    // rowIndex moves past the row just added, so after the loop it names the first
                    // row not on this page.
                    rowIndex++;

                    if (checkLastRowPage)
                    {
                        // A page break on the next row ends the page. The footer height is added
                        // here only when footers are shown, none has been reserved yet, and
                        // footers either repeat on every page or the next row is row2.
                        if (sheetView.RowAxisModel.GetPageBreak(rowIndex))
                        {
                            if (alreadyPageBreak ||
                                !needsToPrintColFooters ||
                                (!sheetView.PrintInfo.ShowColumnFooterEachPage && rowIndex != sheetView.PrintInfo.row2))
                                break;
                            top += colFooterHeight;
                            pageHeight += colFooterHeight;
                            break;
                        }
                    }
                }

                // If the rounded top ended past the rounded bottom, the last row did not fit: its
                // rowHeight is taken off pageHeight and rowIndex steps back onto it, so it starts
                // the next page. Example: top 100, bottom 300 and 50-unit rows from row 0; five
                // rows raise top to 350, row 4 is removed, pageHeight becomes 200 and the method
                // returns 3.
                float tmpBottom = printRect.Bottom;
                if (Math.Round(top) > Math.Round(tmpBottom))
                {
                    pageHeight -= rowHeight;
                    rowIndex--;
                }
            }

            // PrintInfo.marginLeft receives the page height measured here.
            sheetView.PrintInfo.marginLeft = pageHeight;
            // createList true ensures the per-sheet list exists before the height is appended;
            // each call adds one entry.
            List<float> temp = GetPageMeasures(sheetView, false, true);
            temp.Add(pageHeight);

            // heightPageIndex marks the current height entry: the newest for OverThenDown, the
            // first otherwise. PaginateColumns reads it when it copies heights.
            if (sheetView.PrintInfo.PageOrder == RalraNo.PrintPageOrder.OverThenDown)
            {
                heightPageIndex = temp.Count - 1;
            }
            else
            {
                heightPageIndex = 0;
            }
            // For other page orders, the width list from GetPageMeasures(true) gains at most one
            // entry per call, a copy of the width at leftOffset, while it is shorter than the
            // height list. Nothing is created when that list does not exist yet.
            if (sheetView.PrintInfo.PageOrder != RalraNo.PrintPageOrder.OverThenDown)
            {
                List<float> temp1 = GetPageMeasures(sheetView, true);
                if (temp1 != null && temp1.Count < temp.Count && temp1.Count > leftOffset)
                {
                    temp1.Add(temp1[leftOffset++]);
                }
            }
            
            // Returns the last row on the page, one less than the first row left over.
            return getBlackSpace ? -1 : rowIndex - 1;
        }

        /// <summary>
        /// Returns the float list kept for the sheet at its index in Sheets: from pageWidths when
        /// tallPages is true, which PaginateColumns fills with page widths, or from
        /// columnWidthsCache otherwise, which PaginateRows fills with page heights. With createList
        /// false it only looks up, returning null when the dictionary or the sheet's entry is
        /// missing. With createList true it creates the dictionary and an empty list as needed, so
        /// the result is never null and later calls get the same list instance.
        /// </summary>
        internal List<float> GetPageMeasures(SheetView sheet, bool tallPages, bool createList = false)
        {
            if (createList)
            {
                if (tallPages)
                {                    
                    if (pageWidths == null)
                    {
                        pageWidths = new Dictionary<int, List<float>>();
                    }
                }
                else
                {
                    if (columnWidthsCache == null)
                    {
                        columnWidthsCache = new Dictionary<int, List<float>>();
                    }
                }
            }
            Dictionary<int, List<float>> tCP = tallPages ? pageWidths : columnWidthsCache;
            List<float> tmp = null;
            // Entries are keyed by sheet position, so moving a sheet within Sheets changes which
            // list it receives.
            if (tCP != null && tCP.TryGetValue(Sheets.IndexOf(sheet), out tmp))
            {
                return tmp;
            }
            else if (createList)
            {
                tmp = new List<float>();
                tCP.Add(Sheets.IndexOf(sheet), tmp);
            }
            return tmp;
        }

        private int PaginateColumns(CellPaintingContext context, HybridDictionary d, bool checkLastRowPage)
        {
            Graphics g = context.Graphics;
            SheetView sheetView = context.sheetView;
            // d2 is passed to every MeasureColumnWidthForRendering call in this pass.
            Dictionary<int, float> d2 = sheetView.m_af();
            bool bestFit = !sheetView.PrintInfo.BestFitWithSpan;
            bool printDisplayFormula = ((Worksheet)sheetView.Worksheet).View.DisplayFormulas;
            // With DisplayFormulas on, plain widths are doubled: a column 60 wide at printScale 1
            // measures 120. Best-fit widths are not doubled.
            int displayFormulaFactor = printDisplayFormula ? 2 : 1;
            float right = sheetView.PrintInfo.columnHeaderRect.Right;
            float left = sheetView.PrintInfo.columnHeaderRect.X;
            int columnIndex = sheetView.PrintInfo.col1;
            float colWidth = 0f;
            int totalSmartPrintHorizPages = checkLastRowPage ? (sheetView.PrintInfo.SmartPrintPagesWide <= 0 ? 1 : sheetView.PrintInfo.SmartPrintPagesWide) : int.MaxValue;
            // Same rule as in PaginateRows with the axes swapped: SmartPrintPagesWide limits which
            // pages honor column page breaks, judged by pageCountDown.
            bool checkLastColumnPage = sheetView.PrintInfo.pageCountDown < (totalSmartPrintHorizPages - 1);

            float pageWidth = 0f;       
            bool getBlackSpace = ((ISheet)sheetView.Worksheet).Type == WorksheetType.GanttSheet;
            if (getBlackSpace)
            {
                pageWidth = sheetView.PrintInfo.columnHeaderRect.Width;
            }
            else
            {
                int spreadIndex = sheetView.RalraNo.Sheets.IndexOf(sheetView);
                // The column block reads RowBreaks, ColumnBreaks and RowHeights from LayoutCache
                // and is trimmed against maxColCount in the same way as the row block.
                int firstCol = LayoutCache.RowBreaks[spreadIndex];
                int lastCol = LayoutCache.ColumnBreaks[spreadIndex];
                int maxColCount = LayoutCache.RowHeights[spreadIndex];
                if (maxColCount > 0)
                {
                    if (lastCol >= maxColCount)
                    {
                        firstCol = Math.Max(firstCol, maxColCount);
                    }
                    else
                    {
                        firstCol = lastCol = -1;
                    }
                }
                bool alreadyPageBreak = false;

                // Block widths are added before the page's own columns only when the page starts
                // after firstCol; unlike the main loop, these widths are always measured afresh
                // and never stored in d.
                if (firstCol != -1 && columnIndex > firstCol)
                {
                    int tempIndex = columnIndex;
                    int lastColAffected = Math.Min(lastCol, sheetView.ColumnCount - 1);
                    int x;
                    for (x = firstCol; x <= lastColAffected; x++)
                    {
                        if (checkLastColumnPage
                            && (columnIndex < lastColAffected)
                            && (columnIndex != x)
                            && sheetView.ColumnAxisModel.GetPageBreak(x))
                        {
                            columnIndex = x;
                            alreadyPageBreak = true;
                            break;
                        }
                        if (sheetView.PrintInfo.BestFitCols || sheetView.PrintInfo.useBestFitCols)
                        {
                            colWidth = sheetView.GetColumnVisible(x) ? sheetView.MeasureColumnWidthForRendering(context, x, bestFit, d2) * printScale : 0;
                        }
                        else
                            colWidth = sheetView.GetColumnVisible(x) ? sheetView.GetColumnWidth(x) * printScale * displayFormulaFactor : 0;
                        colWidth = (float)Math.Round(colWidth);
                        left += colWidth;
                        pageWidth += colWidth;
                    }
                    if (!alreadyPageBreak)
                    {
                        // columnIndex advances past the block only when the block fit, and it
                        // never moves backwards.
                        if(left <= right)
                        {
                            columnIndex = Math.Max(columnIndex, Math.Min(x, lastColAffected) + 1);
                        }
                        if (checkLastColumnPage
                            && (columnIndex != tempIndex)
                            && sheetView.ColumnAxisModel.GetPageBreak(columnIndex))
                        {
                            alreadyPageBreak = true;
                        }
                    }
                }

                // The loop stops once left passes right, @as has been passed, or a break has been
                // flagged; a column that overflows is undone after the loop.
                while (left <= right && columnIndex <= sheetView.PrintInfo.@as && !alreadyPageBreak)
                {
                    #region BestFit
                    bool columnVisible = sheetView.GetColumnVisible(columnIndex);
                    if (sheetView.PrintInfo.BestFitCols || sheetView.PrintInfo.useBestFitCols)
                    {
                        // While printing, each best-fit width is measured once and kept in d, with
                        // a hidden column stored as 0; outside printing, every pass measures
                        // again.
                        if (IsPrinting)
                        {
                            if (d[columnIndex] == null)
                                d.Add(columnIndex, columnVisible ? sheetView.MeasureColumnWidthForRendering(context, columnIndex, bestFit, d2) * printScale : 0);
                            colWidth = columnVisible ? Convert.ToSingle(d[columnIndex]) : 0;
                        }
                        else
                        {
                            colWidth = columnVisible ? sheetView.MeasureColumnWidthForRendering(context, columnIndex, bestFit, d2) * printScale : 0;
                        }
                    }
                    else
                        colWidth = columnVisible ? sheetView.GetColumnWidth(columnIndex) * printScale * displayFormulaFactor : 0;
                    #endregion

                    // A column wider than the whole printable width is cut to that width and ends
                    // the page, so it is the last column on this page.
                    if (colWidth > sheetView.PrintInfo.columnHeaderRect.Width)
                    {
                        colWidth = sheetView.PrintInfo.columnHeaderRect.Width;
                        alreadyPageBreak = true;
                    }

                    colWidth = (float)Math.Round(colWidth);

                    left += colWidth;
                    pageWidth += colWidth;

                    columnIndex++;

                    // After moving past the column just added, a page break on the next column
                    // ends the page; no footer space is involved for columns.
                    if (checkLastColumnPage)
                        if (sheetView.ColumnAxisModel.GetPageBreak(columnIndex))
                            break;
                }

                // Both sides are rounded, and the right edge is rebuilt from X plus the rounded
                // width. Example: X 50 and width 400.4 give 450, so columns reaching 450 all stay
                // while reaching 451 removes the last one.
                double tmpRight = sheetView.PrintInfo.columnHeaderRect.X + Math.Round(sheetView.PrintInfo.columnHeaderRect.Width);
                if (Math.Round(left) > Math.Round(tmpRight))
                {
                    columnIndex--;
                    pageWidth -= colWidth;
                }
            }

            // PrintInfo.marginTop receives the page width measured here.
            sheetView.PrintInfo.marginTop = pageWidth;
            List<float> temp = GetPageMeasures(sheetView, true, true);
            temp.Add(pageWidth);
            // leftOffset marks the current width entry: the newest unless the order is
            // OverThenDown, where it resets to 0.
            if (sheetView.PrintInfo.PageOrder != RalraNo.PrintPageOrder.OverThenDown)
            {
                leftOffset = temp.Count - 1;
            }
            else
            {
                leftOffset = 0;
            }
            // For OverThenDown, the height list gains at most one entry per call, a copy of the
            // height at heightPageIndex, while it is shorter than the width list.
            if (sheetView.PrintInfo.PageOrder == RalraNo.PrintPageOrder.OverThenDown)
            {
                List<float> temp1 = GetPageMeasures(sheetView, false);
                if (temp1 != null && temp1.Count < temp.Count && temp1.Count > heightPageIndex)
                {
                    temp1.Add(temp1[heightPageIndex++]);
                }
            }
            
            // Returns one less than the first column left for the next page.
            return getBlackSpace ? -1 : columnIndex - 1;
        }

        /// <summary>
        /// Turns a sheet's full page count i into the number actually printed. Only a SomePages
        /// range changes it: ToPage is capped at i and the result is end - start + 1. Example: with
        /// i 5, FromPage 3 and ToPage 10 give 3 pages, while FromPage 7 makes start exceed end and
        /// returns the full 5 rather than zero. Null settings or any other PrintRange return i.
        /// </summary>
        private static int GetPageCount(PrinterSettings ps, int i)
        {
            if (ps != null && ps.PrintRange == PrintRange.SomePages)
            {
                int start = ps.FromPage;
                int end = Math.Min(ps.ToPage, i);
                if (start > end)
                {
                    return i;
                }
                else
                {
                    return end - start + 1;
                }
            }
            return i;
        }

        /// <summary>
        /// Totals the pages of the sheets listed in printSheetOrder: the first currentPrintSheet
        /// entries, or just the first when currentPrintSheet is 0. Each sheet adds its printState
        /// count, narrowed by the sender's page range when the sender is a PrintDocument, plus its
        /// pageStartCache; a sheet with no printState adds only pageStartCache.
        /// </summary>
        private int CountPrintPages(object sender)
        {
            int pageCount = 0;
            int count;
            if (currentPrintSheet != 0)
            {
                count = currentPrintSheet;
            }
            else
            {
                count = 1;
            }

            for (int i = 0; i < count; i++)
            {
                SheetView sheetView = Sheets[printSheetOrder[i]];
                CellLayoutCollection ranges = sheetView.PrintInfo.printState;
                if (ranges != null)
                {
                    PrinterSettings ps = sender is PrintDocument ? ((PrintDocument)sender).PrinterSettings : null;

                    pageCount += GetPageCount(ps, ranges.Count);
                }
                pageCount += sheetView.PrintInfo.pageStartCache;
            }

            return pageCount;
        }

        /// <summary>
        /// BeginPrint handler. It marks printing active, clears the target sheet's print caches,
        /// and cancels the job when the count comes out as zero pages. A preview run while
        /// _isPrintPreviewActive is false is not announced through RaisePrintDocument, and the last
        /// branch can cancel the run and call PrintSheet again. That branch sets IsAbortRequested,
        /// so while the flag stays set, later runs skip both final branches.
        /// </summary>
        private void HandleBeginPrint(object sender, PrintEventArgs e)
        {
            IsPrinting = true;
            SheetView sheetView = Sheets[printSheetIndex];
            // The caches are cleared before the page count is taken.
            sheetView.ClearPrintCaches();
            isNewSheetPage = true;

            printPageCount = CountPrintPages(sender);

            // The begin event is raised only when there are pages and the run is either not a
            // preview or a preview while _isPrintPreviewActive is set.
            if ((e.PrintAction != PrintAction.PrintToPreview || _isPrintPreviewActive) && printPageCount != 0)
            {
                // currentPageIndex starts one below PageStart from LayoutCache.PrintInfo, and the
                // event receives a value one lower still.
                currentPageIndex = LayoutCache.PrintInfo.PageStart - 1;

                printAction = e.PrintAction;

                PrinterSettings ps = sender is PrintDocument ? ((PrintDocument)sender).PrinterSettings : null;

                if (e.PrintAction == PrintAction.PrintToPreview)
                {
                    isPrintToPreview = true;
                }

                // The non-short-circuit | calls RaisePrintDocument even when cancelPrint is
                // already set, so the event is always raised in this branch; either a true result
                // or cancelPrint cancels the job.
                if (RaisePrintDocument(printAction, PrintDocumentEventType.BeginPrintDocument, printPageCount, currentPageIndex - 1, e.Cancel | cancelPrint, printSheetIndex) | cancelPrint)
                {
                    e.Cancel = true;
                    return;
                }
            }
            else
            {
                isPrintToPreview = false;
            }

            // With no pages, the preview control's ForeColor is set to ControlText and printing is
            // cancelled; otherwise the colour is reset below.
            if (printPageCount == 0)
            {
                if (printPreviewDialog != null)
                    printPreviewDialog.PrintPreviewControl.ForeColor = SystemColors.ControlText;
                e.Cancel = true;
                return;
            }

            if (printPreviewDialog != null)
                printPreviewDialog.PrintPreviewControl.ResetForeColor();

            // A positive pageStartCache marks notes as pending for this run.
            if (sheetView.PrintInfo.pageStartCache > 0)
                hasPendingNotes = true;

            // When _isPrintPreviewActive is set, it is cleared and printing continues. When it is
            // not, this run is cancelled and PrintSheet is called again, passing -1 as the sheet
            // when printSheetSelection is -1 and PrintSelectedSheetsOnly holds, together with
            // !EnhancePreview and printArea.
            if (isInitialized && _isPrintPreviewActive && !IsAbortRequested)
            {
                _isPrintPreviewActive = false;
            }
            else if (isInitialized && !_isPrintPreviewActive && !IsAbortRequested)
            {
                IsAbortRequested = true;
                e.Cancel = true;
                PrintSheet((printSheetSelection == -1 && PrintSelectedSheetsOnly ? -1 : printSheetNumber),
                    !sheetView.PrintInfo.EnhancePreview, printArea);
            }
        }

        /// <summary>
        /// Printer path of PaintSheetPage with no PDF target; the result is passed through
        /// unchanged.
        /// </summary>
        private bool PrintSheetPage(Graphics g, SheetView sheet, bool fromKeyboard)
        {
            return PaintSheetPage(g, sheet, fromKeyboard, null);
        }

        /// <summary>
        /// Paints one page of the cell-note listing and reports whether more remains. It returns
        /// false at once for data models that are not BaseSheetDataModel, for a sheet without
        /// printState, and for a CurrentPage request past the first page. The switch sets the row
        /// and column range for the PrintType and seeds the cursors pendingCount and
        /// pendingOddPageCount. Four passes then walk the note cells of four blocks, handing each
        /// note to m_du until m_du returns true or printRect.Y reaches headerInfo's bottom.
        /// </summary>
        private bool PaintSheetPage(Graphics g, SheetView sheet, bool fromKeyboard, PdfGraphics pdfGraphics)
        {
            bool success = true;

            if (!(sheet.Models.Data is BaseSheetDataModel))
            {
                return false;
            }

            if (sheet.PrintInfo.printState == null)
            {
                return false;
            }

            // headerInfo starts at subtitleRect's left and titleRect's top and spans the summed
            // widths and heights; the note loops treat its bottom as the end of the page.
            RectangleF headerInfo = new RectangleF(sheet.PrintInfo.subtitleRect.X, sheet.PrintInfo.titleRect.Y, sheet.PrintInfo.subtitleRect.Width + sheet.PrintInfo.columnHeaderRect.Width + sheet.PrintInfo.printOffsetCol2, sheet.PrintInfo.columnHeaderRect.Height + sheet.PrintInfo.titleRect.Height + sheet.PrintInfo.colFooterRect.Height + sheet.PrintInfo.printOffsetRow2);

            // printRect starts as a copy of headerInfo and is passed by ref to m_du; the loops
            // compare its Y with headerInfo's bottom.
            RectangleF printRect = new RectangleF(headerInfo.X, headerInfo.Y, headerInfo.Width, headerInfo.Height);

            int colCount = sheet.ColumnCount;
            int rowCount = sheet.RowCount;
            int noteStartCol = -1;
            int noteStartRow = -1;
            int pageTotal = sheet.PrintInfo.printState.Count;

            switch (sheet.PrintInfo.PrintType)
            {
                case PrintType.All:
                    rowCount = 0; colCount = 0;
                    // With no pages, the start becomes row 0, column 0 and the sheet's full row
                    // and column counts are used.
                    noteStartCol = pageTotal == 0 ? 0 : sheet.PrintInfo.printState[0].p_b;
                    noteStartRow = pageTotal == 0 ? 0 : sheet.PrintInfo.printState[0].p_a;

                    //We don't want to keep resetting these inside the loop...
                    //But we need to make sure that our current value is valid
                    //This fix was made for when we have a range of pages set
                    //If the previous range changed our variables to the number
                    //of rows/columns on a page not in the range we print the new
                    //page. The issue is that some pages would be blank.
                    //This fixes the issue.
                    if (pendingCount == -1 || sheet.PrintInfo.PrintNotes != PrintNotes.AtEnd)
                    {
                        pendingCount = noteStartRow;
                    }
                    if (pendingOddPageCount == -1 || sheet.PrintInfo.PrintNotes != PrintNotes.AtEnd)
                    {
                        pendingOddPageCount = noteStartCol;
                    }

                    if (pageTotal == 0)
                    {
                        rowCount = sheet.RowCount;
                        colCount = sheet.ColumnCount;
                    }
                    else
                    {
                        // rowCount and colCount sum each page's span: p_c - p_a + 1 rows and p_d -
                        // p_b + 1 columns. Example: pages with p_a 0, p_c 19 and p_a 20, p_c 39
                        // give 40 rows.
                        for (int i = 0; i < pageTotal; i++)
                        {
                            rowCount += sheet.PrintInfo.printState[i].p_c - sheet.PrintInfo.printState[i].p_a + 1;
                            colCount += sheet.PrintInfo.printState[i].p_d - sheet.PrintInfo.printState[i].p_b + 1;
                        }
                    }
                    break;
                case PrintType.CellRange:
                    // A start of -1 means the first row or column. An end of -1 means the sheet's
                    // full count, and a set end gives RowEnd + 1, a count measured from row 0
                    // rather than from RowStart.
                    noteStartCol = sheet.PrintInfo.ColStart == -1 ? 0 : sheet.PrintInfo.ColStart;
                    noteStartRow = sheet.PrintInfo.RowStart == -1 ? 0 : sheet.PrintInfo.RowStart;
                    // As in the All case, the cursors are reseeded unless notes print at the end
                    // and a listing is already under way.
                    if (pendingCount == -1 || sheet.PrintInfo.PrintNotes != PrintNotes.AtEnd)
                    {
                        pendingCount = noteStartRow;
                    }
                    if (pendingOddPageCount == -1 || sheet.PrintInfo.PrintNotes != PrintNotes.AtEnd)
                    {
                        pendingOddPageCount = noteStartCol;
                    }
                    rowCount = sheet.PrintInfo.RowEnd == -1 ? sheet.RowCount : sheet.PrintInfo.RowEnd + 1;
                    colCount = sheet.PrintInfo.ColEnd == -1 ? sheet.ColumnCount : sheet.PrintInfo.ColEnd + 1;
                    break;
                case PrintType.CurrentPage:
                    // CurrentPage lists only the first page; any later call returns false.
                    if (pageTotal == 0 || sheet.PrintInfo.pageNumber > 1) return false;
                    noteStartCol = sheet.PrintInfo.printState[0].p_b;
                    noteStartRow = sheet.PrintInfo.printState[0].p_a;

                    if (pendingCount == -1 || sheet.PrintInfo.PrintNotes != PrintNotes.AtEnd)
                    {
                        pendingCount = noteStartRow;
                    }
                    if (pendingOddPageCount == -1 || sheet.PrintInfo.PrintNotes != PrintNotes.AtEnd)
                    {
                        pendingOddPageCount = noteStartCol;
                    }

                    rowCount = sheet.PrintInfo.printState[0].p_c + 1;
                    colCount = sheet.PrintInfo.printState[0].p_d + 1;
                    break;
                case PrintType.PageRange:
                    {
                        if (pageTotal == 0) return false;
                        rowCount = colCount = 0;
                        PrintInfo pi = LayoutCache.PrintInfo;
                        // PageStart defaults to 1 and is capped at the number of pages; PageEnd
                        // defaults to the last page, and the loops stop at whichever is smaller.
                        int start = Math.Min(pi.PageStart == -1 ? 1 : pi.PageStart, sheet.PrintInfo.printState.Count);
                        int end = pi.PageEnd == -1 ? sheet.PrintInfo.printState.Count : pi.PageEnd;
                        noteStartRow = sheet.PrintInfo.printState[start - 1].p_a;
                        noteStartCol = sheet.PrintInfo.printState[start - 1].p_b;
                        int lastPage = Math.Min(sheet.PrintInfo.printState.Count, end);
                        // The note start is the smallest p_a and p_b over the pages in range.
                        for (int i = (start - 1); i < lastPage; i++)
                        {
                            if (noteStartRow > sheet.PrintInfo.printState[i].p_a)
                            {
                                noteStartRow = sheet.PrintInfo.printState[i].p_a;
                            }
                            if (noteStartCol > sheet.PrintInfo.printState[i].p_b)
                            {
                                noteStartCol = sheet.PrintInfo.printState[i].p_b;
                            }
                        }
                        if (pendingCount == -1 || sheet.PrintInfo.PrintNotes != PrintNotes.AtEnd)
                        {
                            pendingCount = noteStartRow;
                        }
                        if (pendingOddPageCount == -1 || sheet.PrintInfo.PrintNotes != PrintNotes.AtEnd)
                        {
                            pendingOddPageCount = noteStartCol;
                        }

                        for (int i = (start - 1); i < lastPage; i++)
                        {
                            rowCount += sheet.PrintInfo.printState[i].p_c - sheet.PrintInfo.printState[i].p_a + 1;
                            colCount += sheet.PrintInfo.printState[i].p_d - sheet.PrintInfo.printState[i].p_b + 1;
                        }
                        break;
                    }
            }

            // The background is painted only when the call does not come from the keyboard. For
            // PDF, Opacity is set to 0 around PrintSheetToPdf and then restored; for printing,
            // RaisePrintBackground gets a one-based page number.
            if (!fromKeyboard)
            {
                Rectangle r = new Rectangle((int)sheet.PrintInfo.columnHeaderRect.X, (int)sheet.PrintInfo.columnHeaderRect.Y, (int)sheet.PrintInfo.columnHeaderRect.Width, (int)sheet.PrintInfo.columnHeaderRect.Height);
                if (pdfGraphics != null)
                {
                    int opacity = sheet.PrintInfo.Opacity;
                    sheet.PrintInfo.Opacity = 0;
                    PrintSheetToPdf(sheet, pdfGraphics, r);
                    sheet.PrintInfo.Opacity = opacity;
                }
                else
                {
                    RaisePrintBackground(this.ActiveView, g, r, sheet.PrintInfo.pageNumber + 1);
                }
            }

            // cellNote and commentNote are descriptions looked up by key and passed to m_du with
            // every note.
            FpDescriptionAttribute attrib = new FpDescriptionAttribute("PrintNotes.Cell");
            string cellNote = attrib.Description;
            attrib = new FpDescriptionAttribute("PrintNotes.Comment");
            string commentNote = attrib.Description;

            int row = noteStartRow;
            int col = noteStartCol;

            // The cursors and counts from the switch are saved because each pass overwrites them.
            int savedNoteCol = pendingOddPageCount;
            int savedNoteRow = pendingCount;

            int desRowCount = rowCount;
            int desColCount = colCount;

            int spreadIndex = sheet.RalraNo.Sheets.IndexOf(sheet);
            // maxRowCount and maxColCount come from LayoutCache.ColumnWidths and RowHeights, as in
            // the pagination methods, and divide the sheet into four blocks.
            int maxRowCount = LayoutCache.ColumnWidths[spreadIndex];
            int maxColCount = LayoutCache.RowHeights[spreadIndex];

            int startCol = -1;
            int startRow = -1;

            // Pass 0 covers the rows and columns below maxRowCount and maxColCount, pass 1 those
            // rows with the requested columns, pass 2 the requested rows with those columns, and
            // pass 3 the requested range. A pass whose leading block is empty is skipped, but pass
            // 3 always runs. A requested start at or below 0 moves to the max count so it does not
            // overlap the leading block; with maxRowCount 2 and start row 0, passes 2 and 3 begin
            // at row 2.
            for (int i = 0; i < 4; i++)
            {
                switch (i)
                {
                    case 0:
                        if (maxRowCount == 0 || maxColCount == 0) continue;
                        pendingOddPageCount = 0;
                        pendingCount = 0;
                        rowCount = maxRowCount;
                        colCount = maxColCount;
                        startCol = 0;
                        startRow = 0;
                        break;
                    case 1:
                        if (maxRowCount == 0) continue;
                        pendingCount = 0;
                        pendingOddPageCount = savedNoteCol <= 0 ? maxColCount : savedNoteCol;
                        rowCount = maxRowCount;
                        colCount = desColCount;
                        startCol = col <= 0 ? maxColCount : col;
                        startRow = 0;
                        break;
                    case 2:
                        if (maxColCount == 0) continue;
                        pendingCount = savedNoteRow <= 0 ? maxRowCount : savedNoteRow;
                        pendingOddPageCount = 0;
                        rowCount = desRowCount;
                        colCount = maxColCount;
                        startCol = 0;
                        startRow = row <= 0 ? maxRowCount : row;
                        break;
                    case 3:
                        pendingCount = savedNoteRow <= 0 ? maxRowCount : savedNoteRow;
                        pendingOddPageCount = savedNoteCol <= 0 ? maxColCount : savedNoteCol;
                        rowCount = desRowCount;
                        colCount = desColCount;
                        startCol = col <= 0 ? maxColCount : col;
                        startRow = row <= 0 ? maxRowCount : row;
                        break;
                }

                // The sheet is cast to Worksheet to reach comment storage. When storage is
                // available, comments and notes are merged into one matrix; otherwise notes are
                // read cell by cell.
                Worksheet sheet1 = (Worksheet)sheet.AsWorksheet();
                int noteRow = startRow;
                int noteCol = startCol;
                if (sheet1.IsCommentStorageAvailable())
                {
                    // lastRowToPrint and lastColToPrint are exclusive ends. Example: startRow 2
                    // with rowCount 5 covers rows 2 to 6.
                    int lastRowToPrint = startRow + rowCount;
                    int lastColToPrint = startCol + colCount;
                    var commentDataModel = new CellMatrix<string>();
                    var comments = sheet1.GetCommentStorage();
                    // NextNonEmptyRow and NextNonEmptyColumnInRow take the index before the first
                    // one to search, hence startRow - 1 and startCol - 1; a negative result ends
                    // the walk.
                    noteRow = comments.NextNonEmptyRow(startRow - 1);
                    while (noteRow >= 0 && noteRow < lastRowToPrint)
                    {
                        noteCol = comments.NextNonEmptyColumnInRow(noteRow, startCol - 1);
                        while (noteCol >= 0 && noteCol < lastColToPrint)
                        {
                            commentDataModel[noteRow, noteCol] = comments[noteRow, noteCol].Text();
                            noteCol = comments.NextNonEmptyColumnInRow(noteRow, noteCol);
                        }
                        noteRow = comments.NextNonEmptyRow(noteRow);
                    }
                    // Data-model notes are written after the comments, so a cell with both keeps
                    // the note text.
                    if (sheet.DataModel is DefaultSheetDataModel)
                    {
                        int nRows = sheet.GetNonEmptyNotesRowCount2();
                        int nCols = sheet.GetNonEmptyNotesColumnCount2();
                        if (nRows > 0 && nCols > 0)
                        {
                            SparseMatrix model = ((DefaultSheetDataModel)sheet.DataModel).cellNotes;
                            noteRow = model.FindNextRow(startRow - 1);
                            while (noteRow >= 0 && noteRow < lastRowToPrint)
                            {
                                // Columns are found with FindNextColumnInHeader, which takes no
                                // row, and each hit is read at the current noteRow.
                                noteCol = model.FindNextColumnInHeader(startCol - 1);
                                while (noteCol >= 0 && noteCol < lastColToPrint)
                                {
                                    commentDataModel[noteRow, noteCol] = (string)model[noteRow, noteCol];
                                    noteCol = model.FindNextColumnInHeader(noteCol);
                                }
                                noteRow = model.FindNextRow(noteRow);
                            }
                        }
                    }
                    else
                    {
                        ISheetDataModel sheetDataModel = sheet.DataModel;
                        // Other data models are read through GetNote for every cell of the block.
                        for (noteRow = startRow; noteRow < lastRowToPrint; ++noteRow)
                        {
                            for (noteCol = startCol; noteCol < lastColToPrint; ++noteCol)
                            {
                                commentDataModel[noteRow, noteCol] = sheetDataModel.GetNote(noteRow, noteCol);
                            }
                        }

                    }

                    int lastNoteRow;
                    lastNoteRow = startRow;
                    // The walk resumes at pendingCount and moves through non-empty cells in row
                    // order. It stops at the page bottom or past the block, and returns true at
                    // once when m_du does.
                    while (pendingCount >= 0 && pendingCount < lastRowToPrint && printRect.Y < headerInfo.Y + headerInfo.Height)
                    {
                        pendingOddPageCount = commentDataModel.NextNonEmptyColumnInRow(pendingCount, startCol - 1);
                        while (pendingOddPageCount >= 0 && pendingOddPageCount < lastColToPrint && printRect.Y < headerInfo.Y + headerInfo.Height)
                        {
                            if (m_du(g, sheet, fromKeyboard, pdfGraphics, success, cellNote, commentNote, commentDataModel[pendingCount, pendingOddPageCount], ref headerInfo, ref printRect))
                            {
                                return true;
                            }
                            pendingOddPageCount = commentDataModel.NextNonEmptyColumnInRow(pendingCount, pendingOddPageCount);
                        }
                        // lastNoteRow holds the row just visited, which is where a filled page
                        // resumes.
                        lastNoteRow = pendingCount;
                        pendingCount = commentDataModel.NextNonEmptyRow(pendingCount);
                    }
                    // zoomFactorCache is incremented once for every pass through this branch,
                    // whether or not any note was found.
                    sheet.PrintInfo.zoomFactorCache++;
                    // The row loop ends either because it ran out of notes (cursor < 0 or past the
                    // block) or because the page filled. In the second case the cursor goes back
                    // to the last row visited.
                    if (pendingCount < 0 || pendingCount >= lastRowToPrint)
                    {
                        pendingCount = rowCount;
                    }
                    else
                    {
                        pendingCount = lastNoteRow;
                    }
                    // The column cursor returns to the block's first column either way.
                    pendingOddPageCount = startCol;
                }
                else
                {
                    ISheetDataModel dataModel = sheet.DataModel;

                    bool success2 = false;

                    // Without comment storage, the cursors scan every cell of the block in row
                    // order, with the same page-bottom limit; the column cursor wraps to startCol
                    // after each row.
                    while (pendingCount < (startRow + rowCount) && printRect.Y < headerInfo.Y + headerInfo.Height)
                    {
                        while (pendingOddPageCount < (startCol + colCount) && printRect.Y < headerInfo.Y + headerInfo.Height)
                        {
                            string note = dataModel.GetNote(pendingCount, pendingOddPageCount);
                            if (note != null)
                            {
                                success2 = true;
                                if (m_du(g, sheet, fromKeyboard, pdfGraphics, success, cellNote, commentNote, note, ref headerInfo, ref printRect))
                                {
                                    return true;
                                }
                            }
                            pendingOddPageCount++;
                        }
                        pendingCount++;
                        pendingOddPageCount = startCol;
                    }

                    // Here zoomFactorCache counts the pass only when it found at least one note.
                    if (success2)
                        sheet.PrintInfo.zoomFactorCache++;
                }
                
            }

            // pageNumber advances once for each call that reaches this point; an early return
            // after m_du skips it.
            sheet.PrintInfo.pageNumber++;
            // The test uses rowCount as left by pass 3, the requested row count. Example: rowCount
            // 40 with the cursor stopped at row 12 returns true and keeps both cursors; a cursor
            // at 40 or beyond resets both to -1 and returns false.
            if (pendingCount < rowCount)
            {
                return true;
            }
            else
            {
                pendingCount = -1;
                pendingOddPageCount = -1;
            }
            return false;
        }
    }
}
