/*
 * Computes the printed layout of one sheet page: where each row and column sits on the page and
 * how big it is, plus the spans, merges and group rows to draw there. GetRowPrintLayout and
 * GetColumnPrintLayout take the page's range from printSession[currentPageIndex] and build the row
 * and column lists. Each first places a repeated band of rows or columns whose bounds come from
 * the per-sheet PageState arrays, then fills the rest of the printable area. BuildSpanPrintList
 * takes both finished lists and adds span entries whose pixel offsets are measured from the first
 * entry of each list. Sizes are scaled by PrintingZoomFactor and rounded to whole units, and
 * best-fit sizes can come from per-sheet HybridDictionary caches in PageState.
 */
using GrapeCity.Spreadsheet;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.Runtime.Serialization;
using FarPoint.Win.Spread.CellType;

namespace FarPoint.Win.Spread
{
    public partial class SpreadView : ISerializable, IDisposable, global::IPageLayoutMetrics
    {
        #region CacheManager

        /// <summary>
        /// Returns one BandRange per laid-out row: its index, its top position, its height and, for
        /// preview rows, the preview height. When loc is -1 the rows run from 0 up to the PageState
        /// limit; otherwise they come from the current page's StartRow..EndRow. Placement stops
        /// once the running top reaches pagetop + height. The check comes before a row is added, so
        /// the last row can reach past the bottom edge. BuildSpanPrintList reads the first and last
        /// entries of this list as the page's row bounds.
        /// </summary>
        internal RowSegmentList GetRowPrintLayout(SpreadCellPainter printContext, SheetView view, int loc)
        {
            // Chart sheets have no cell grid, so an empty list is returned and nothing is
            // measured for them.
            if (((GrapeCity.Spreadsheet.ISheet)view.Worksheet).Type == GrapeCity.Spreadsheet.WorksheetType.ChartSheet) return new RowSegmentList();
            // The page graphics is used only as the default measuring surface for preview rows.
            // Row heights themselves are measured through printContext.
            Graphics g = printContext.Graphics;
            // spanBestfit is the inverse of PrintInfo.BestFitWithSpan. It is passed to
            // GetRowHeightForRender for each best-fit row whose height is not cached.
            bool spanBestfit = !view.PrintInfo.BestFitWithSpan;
            bool excelLayout = spreadControl.IsExcelLayout;
            GrapeCity.Spreadsheet.Worksheet workbookSheet = view.Worksheet;

            RowSegmentList rows = new RowSegmentList();
            int top, height, pagetop;
            // sheetIndex selects this sheet's entry in every PageState array read below, so it
            // must match the order of the sheet collection.
            int sheetIndex = view.RalraNo.Sheets.IndexOf(view);

            // The page rectangle depends on the header/footer layout. In order of priority: the
            // control layout, a separate first page when currentPageIndex is 0, odd/even pages when currentPageIndex is odd,
            // then the default. loc == -1 always takes the height from an.
            if (excelLayout)
            {
                // The control-layout branch uses the same expressions as the default branch.
                // Example: PrintableBounds.Y = 50.4 and FooterOffset = 10 give Math.Round(60.4) =
                // 60 as pagetop.
                pagetop = (int)Math.Round((double)((loc == -1 ? view.PrintInfo.ColumnsOnPage : view.PrintInfo.PrintableBounds.Y) + view.PrintInfo.FooterOffset));
                // height is the usable page height. Every row height below is clamped to it, and
                // it bounds both placement loops.
                height = (int)Math.Round((double)((loc == -1) ? view.PrintInfo.CurrentColumn : view.PrintInfo.PrintableBounds.Height));
            }
            else if ((workbookSheet.PageSetup.DifferentFirstPageHeaderFooter && view.PrintInfo.currentPageIndex == 0))
            {
                // When a different first page is set up and this is page index 0, the body bounds
                // and ContentWidth replace the printable bounds and FooterOffset.
                pagetop = (int)Math.Round((double)((loc == -1 ? view.PrintInfo.TotalColumns : view.PrintInfo.PageBodyBounds.Y) + view.PrintInfo.ContentWidth));
                height = (int)Math.Round((double)((loc == -1 ? view.PrintInfo.CurrentColumn : view.PrintInfo.PageBodyBounds.Height)));
            }
            else if (workbookSheet.PageSetup.OddAndEvenPagesHeaderFooter && ((view.PrintInfo.currentPageIndex) % 2 == 1))
            {
                // Index 1, 3, 5 and so on (the second, fourth, sixth page) take the margin bounds
                // and ContentHeight when odd/even headers differ.
                pagetop = (int)Math.Round((double)((loc == -1 ? view.PrintInfo.TotalRows : view.PrintInfo.PageMarginBounds.Y) + view.PrintInfo.ContentHeight));
                height = (int)Math.Round((double)((loc == -1 ? view.PrintInfo.CurrentColumn : view.PrintInfo.PageMarginBounds.Height)));

            }
            else
            {
                pagetop = (int)Math.Round((double)((loc == -1 ? view.PrintInfo.ColumnsOnPage : view.PrintInfo.PrintableBounds.Y) + view.PrintInfo.FooterOffset));
                height = (int)Math.Round((double)((loc == -1) ? view.PrintInfo.CurrentColumn : view.PrintInfo.PrintableBounds.Height));
            }

            // Stays null when PageState.ColumnDictionaries is not set. It is only read when best-fit rows are on.
            HybridDictionary rowHeightCache = null;
            // This method only reads rowHeightCache and never adds to it. A cached entry must be a
            // boxed float, because it is unboxed with a float cast.
            if (spreadControl.PageState.ColumnDictionaries != null)
            {
                rowHeightCache = spreadControl.PageState.ColumnDictionaries[sheetIndex];
            }

            int print_height, add;
            // wb scales each measured height before rounding. Example: a 20-unit row at zoom 1.5
            // becomes 30.
            float wb = view.PrintInfo.PrintingZoomFactor;
            // printarea is the current page's entry from the print session. Its StartRow and
            // EndRow are used only when loc is not -1.
            ListItem printarea = view.PrintInfo.printSession[view.PrintInfo.currentPageIndex];
            
            int i;
            // rowHeaders_span is reused across rows. It is read only in the same iteration that
            // set it: directly in the band loop, and through the previewrows flag in the main
            // loop.
            int rowHeaders_span = 0;
            bool previewrows = false;

            // bestfitsum adds up the band's row and preview heights, so the main loop starts right
            // under the band instead of overlapping it.
            int bestfitsum = 0;

            int printrow_start;
            int printrow_end;

            // frozenrow1..frozenrow2 bound the band of rows laid out ahead of the page's own rows.
            // noprintrowframe is the limit that trims that band and ends the rows of a loc == -1
            // call.
            int frozenrow1 = spreadControl.PageState.RowStarts[sheetIndex];
            int frozenrow2 = spreadControl.PageState.ColumnStarts[sheetIndex];
            int noprintrowframe = spreadControl.PageState.ColumnWidths[sheetIndex];

            // Example for loc == -1: noprintrowframe = 3 and RowCount = 100 lay out rows 0..2.
            // With noprintrowframe = 0 the end is -1 and no rows are produced.
            if (loc == -1)
            {
                printrow_start = 0;
                printrow_end = Math.Min(noprintrowframe, view.RowCount) - 1;
            }
            else
            {
                printrow_start = printarea.StartRow;
                printrow_end = printarea.EndRow;
            }

            // A positive limit moves the band start up to it, or drops the band when the band ends
            // before it. Example: band 1..5 with limit 3 becomes 3..5. Band 1..2 with limit 3 sets
            // both bounds to -1.
            if (noprintrowframe > 0)
            {
                if (frozenrow2 >= noprintrowframe)
                    frozenrow1 = Math.Max(frozenrow1, noprintrowframe);
                else
                    frozenrow1 = frozenrow2 = -1;
            }

            Graphics tempGraphics = g;
            // For PDF output, preview-row heights are measured on GraphicsRenderer.MeasureGraphics
            // instead of the page graphics.
            if (view.PrintInfo.PrintToPdf)
                tempGraphics = GraphicsRenderer.MeasureGraphics;

            // The band is added only when the page begins after frozenrow1. A page whose range
            // starts at or before the band start lays its rows out through the main loop alone.
            if (frozenrow1 != -1 && printrow_start > frozenrow1)
            {
                // The band end is capped at the last row, so a band bound past RowCount cannot
                // index a missing row.
                int end = Math.Min(frozenrow2, view.RowCount - 1);
                for (i = frozenrow1, top = pagetop; i <= end && top < (pagetop + height); i++)
                {
                    if (view.PrintInfo.BestFitRows)
                    {
                        // With best-fit rows a cached height wins. Only a cache miss measures the
                        // row through GetRowHeightForRender.
                        object rh = rowHeightCache[i];
                        if (rh != null)
                        {
                            print_height = RoundToInt((float)rh);
                        }
                        else
                        {
                            // A hidden row measures 0 but still gets a BandRange of height 0,
                            // keeping its index in the list.
                            float rowHeight = (view.GetRowVisible(i) ? (view.GetRowHeightForRender(printContext, i, spanBestfit) * wb) : 0);
                            print_height = RoundToInt(rowHeight);
                        }
                        // A row taller than the page is cut to the page height. Example: a
                        // 900-unit row on a 700-unit page is placed as 700.
                        if (print_height > height)
                        {
                            print_height = height;
                        }
                        add = print_height;                        
                    }
                    else
                    {
                        int rowHeight = RoundToInt((view.GetRowVisible(i) ? (view.GetRowHeight(i) * wb) : 0));
                        if (rowHeight > height)
                        {
                            rowHeight = height;
                        }
                        add = rowHeight;
                    }
                    // A preview row is attached only to a visible (non-zero) row that is not
                    // grouped. Its height is measured in best-fit mode and taken from
                    // PreviewRowInfo.Height otherwise.
                    if (view.PreviewRowInfo.Visible && add != 0 && !IsRowGrouped(view, i))
                    {
                        if (view.PrintInfo.BestFitRows)
                        {
                            rowHeaders_span = (int)(view.MeasurePreviewRowHeight(tempGraphics, i) * wb);
                        }
                        else
                        {
                            rowHeaders_span = (int)(view.PreviewRowInfo.Height * wb);
                        }
                        // Both the row and its preview height go into bestfitsum, matching the two
                        // steps top takes below.
                        bestfitsum += add + rowHeaders_span;

                        // The fourth argument records the preview height. top then moves past the
                        // preview and the row, so the next row starts under both.
                        rows.Add(new BandRange(i, top, add, rowHeaders_span));

                        top += rowHeaders_span;
                    }
                    else
                    {
                        bestfitsum += add;
                        rows.Add(new BandRange(i, top, add));
                    }
                    top += add;
                }
                // The main loop resumes after the band. Example: band 0..2 and page start 1 give a
                // start of 3, so rows 1 and 2 are not laid out twice.
                printrow_start = Math.Max(printrow_start, (end + 1));
            }
            // top restarts at pagetop + bestfitsum, the same value the band loop ended on, so page
            // rows follow the band without a gap.
            for (i = printrow_start, top = (pagetop + bestfitsum); i <= printrow_end && top < (pagetop + height); i++)
            {
                if (view.PrintInfo.BestFitRows)
                {
                    // Same cached or measured height rule as in the band loop, clamped to the page
                    // height below.
                    object rh = rowHeightCache[i];
                    if (rh != null)
                    {
                        print_height = RoundToInt((float)rh);
                    }
                    else
                    {
                        float rowHeight = RoundToInt((view.GetRowVisible(i) ? (view.GetRowHeightForRender(printContext, i, spanBestfit) * wb) : 0));
                        print_height = RoundToInt(rowHeight);
                    }
                    if (print_height > height)
                    {
                        print_height = height;
                    }
                    add = print_height;
                }
                else
                {
                    int rowHeight = RoundToInt((view.GetRowVisible(i) ? (view.GetRowHeight(i) * wb) : 0));
                    if (rowHeight > height)
                    {
                        rowHeight = height;
                    }
                    add = rowHeight;
                }

                // previewrows is reset for each row, so a preview height left in rowHeaders_span
                // by an earlier row is not added to this one.
                previewrows = false;
                if (view.PreviewRowInfo.Visible && add != 0 && !IsRowGrouped(view, i))
                {
                    if (view.PrintInfo.BestFitRows)
                    {
                        rowHeaders_span = (int)(view.MeasurePreviewRowHeight(tempGraphics, i) * wb);
                    }
                    else
                    {
                        rowHeaders_span = (int)(view.PreviewRowInfo.Height * wb);
                    }
                    // The preview height is stored with the row, and top is advanced by it after
                    // the entry is added.
                    rows.Add(new BandRange(i, top, add, rowHeaders_span));
                    previewrows = true;
                }
                else
                {
                    rows.Add(new BandRange(i, top, add));
                }
                if (previewrows)
                {
                    top += rowHeaders_span;
                }
                // Advancing after the entry means each BandRange's top is the running total of all
                // heights placed before it.
                top += add;

            }
            return rows;

        }

        /// <summary>
        /// Returns a CellLayout of CellSpanInfo entries for the page described by pr and pcInfo.
        /// Group rows span all columns. Spans from the sheet's span model and from a freshly built
        /// display model cover row merges, auto merges and overflow. Merged ranges come from
        /// cellIterator when column best-fit is off. The result is empty when either list is empty
        /// or the sheet is a chart sheet. Offsets of cells that start off the page are measured
        /// back from pr[0].Start and pcInfo[0].Start and can be negative.
        /// </summary>
        private CellLayout BuildSpanPrintList(SpreadCellPainter printContext, SheetView view, int rowLoc, int colLoc, RowSegmentList pr, ColumnSegmentList pcInfo, CellRenderContext printFont, GeneralCellType defaultCellType)
        {
            if (((GrapeCity.Spreadsheet.ISheet)view.Worksheet).Type == GrapeCity.Spreadsheet.WorksheetType.ChartSheet) return new CellLayout();
            // axisSecondaryMode is true once any row or column view index is set. It turns off the
            // span-model pass and the span-model check on merged ranges.
            bool axisSecondaryMode = view.Models.IsAnyColumnViewIndexSet() || view.Models.IsAnyRowViewIndexSet();
            FarPoint.Win.Spread.Model.ISheetSpanModel spanModel = view.SpanModel;
            // displayModel is new on every call and is filled only by the merge and overflow steps
            // below, so display spans never carry over between pages.
            FarPoint.Win.Spread.Model.ISheetSpanModel displayModel = new FarPoint.Win.Spread.Model.DefaultSheetSpanModel();

            // cellIterator starts empty here. It is handed to ExpandCellOverflow, and the ranges
            // it then holds are enumerated in the merged-range pass.
            CellIterator cellIterator = new CellIterator();
            CellLayout cells = new CellLayout();
            float wb = view.PrintInfo.PrintingZoomFactor;
            if ((pr.Count > 0) && (pcInfo.Count > 0))
            {
                Graphics g = printContext.Graphics;
                bool showFormulas = (view.Worksheet as GrapeCity.Spreadsheet.Worksheet).View.DisplayFormulas;
                // While formulas are shown, column widths in the group-row sums are doubled.
                // Example: a 64-unit column counts as 128.
                int overflowSpan = showFormulas ? 2 : 1;
                int sheetIndex = view.RalraNo.Sheets.IndexOf(view);
                int frozenrow1 = spreadControl.PageState.RowStarts[sheetIndex];
                int frozenrow2 = spreadControl.PageState.ColumnStarts[sheetIndex];
                int frozencol1 = spreadControl.PageState.RowBreaks[sheetIndex];
                int frozencol2 = spreadControl.PageState.ColumnBreaks[sheetIndex];
                // When both bounds are set they are ordered so frozenrow1 <= frozenrow2. Example:
                // 5 and 2 become 2..5. Columns get the same treatment below.
                if (frozenrow1 > -1 && frozenrow2 > -1)
                {
                    frozenrow1 = Math.Min(spreadControl.PageState.RowStarts[sheetIndex], spreadControl.PageState.ColumnStarts[sheetIndex]);
                    frozenrow2 = Math.Max(spreadControl.PageState.RowStarts[sheetIndex], spreadControl.PageState.ColumnStarts[sheetIndex]);
                }
                if (frozencol1 > -1 && frozencol2 > -1)
                {
                    frozencol1 = Math.Min(spreadControl.PageState.RowBreaks[sheetIndex], spreadControl.PageState.ColumnBreaks[sheetIndex]);
                    frozencol2 = Math.Max(spreadControl.PageState.RowBreaks[sheetIndex], spreadControl.PageState.ColumnBreaks[sheetIndex]);
                }
                int noprintrowFrames = spreadControl.PageState.ColumnWidths[sheetIndex];
                int noprintcolFrames = spreadControl.PageState.RowHeights[sheetIndex];

                // The same limit rule as in the row and column layouts is applied here. A bound is
                // moved up to the limit, or the band is dropped by setting both ends to -1.
                if (noprintrowFrames > 0)
                {
                    if (frozenrow2 >= noprintrowFrames)
                        frozenrow1 = Math.Max(frozenrow1, noprintrowFrames);
                    else
                        frozenrow1 = frozenrow2 = -1;
                }
                if (noprintcolFrames > 0)
                {
                    if (frozencol2 >= noprintcolFrames)
                        frozencol1 = Math.Max(frozencol1, noprintcolFrames);
                    else
                        frozencol1 = frozencol2 = -1;
                }
                // colWidthCache is this sheet's ColumnDictionaries entry, the dictionary
                // GetRowPrintLayout reads row heights from. It is looked up by row index when
                // group rows are sized.
                HybridDictionary colWidthCache = null;
                if (spreadControl.PageState.ColumnDictionaries != null)
                {
                    colWidthCache = spreadControl.PageState.ColumnDictionaries[sheetIndex];
                }

                int target;
                // target is the number of frozen rows repeated on this page. It is only non-zero
                // when currentPageIndex is above zero, the band exists and the call is not for the frame (rowLoc
                // > -1). target2 is the same count for columns.
                if (view.PrintInfo.currentPageIndex > 0 && frozenrow1 > -1 && rowLoc > -1)
                {
                    // Example: band rows 0..2 give target = 3. On the first page, or for a loc ==
                    // -1 call, target stays 0 and no band regions are split off.
                    target = frozenrow2 - frozenrow1 + 1;
                }
                else
                {
                    target = 0;
                }

                int target2;
                if (view.PrintInfo.currentPageIndex > 0 && frozencol1 > -1 && colLoc > -1)
                {
                    target2 = frozencol2 - frozencol1 + 1;
                }
                else
                {
                    target2 = 0;
                }
				
                // first/last hold the page's outer row and column indexes, taken from the ends of
                // the two lists. start/end begin equal to them and may be widened below.
                int firstRow = pr[0].Origin;
                int firstColumn = pcInfo[0].Index;
                int lastRow = pr[pr.Count - 1].Origin;
                int lastColumn = pcInfo[pcInfo.Count - 1].Index;
                int startRow = firstRow;
                int startColumn = firstColumn;
                int endRow = lastRow;
                int endColumn = lastColumn;
                // With enhanced borders, the range reaches out to the nearest row and column found
                // by the Find/Get helpers on each side, when they return one. firstRow..lastColumn
                // keep the page bounds for the collect calls.
                bool enhancedBorders = this.spreadControl.UsesEnhancedBorders();
                if (enhancedBorders)
                {
                    int row;
                    if (firstRow > 0)
                    {
                        row = FindPreviousVisibleRow(firstRow - 1, false);
                        if (row >= 0)
                        {
                            startRow = row;
                        }
                    }
                    if (firstColumn > 0)
                    {
                        row = FindPreviousVisibleColumn(firstColumn - 1, false, false);
                        if (row >= 0)
                        {
                            startColumn = row;
                        }
                    }
                    if (lastRow < view.RowCount - 1)
                    {
                        row = FindVisibleRow(lastRow + 1, false);
                        if (row >= 0)
                        {
                            endRow = row;
                        }
                    }
                    if (lastColumn < view.ColumnCount - 1)
                    {
                        row = GetVisibleColumn(lastColumn + 1, false, false);
                        if (row >= 0)
                        {
                            endColumn = row;
                        }
                    }
                }
                // range covers the widened block. It is rebuilt for each region passed to the
                // collect calls below.
                var range = new FarPoint.Win.Spread.Model.CellRange(startRow, startColumn, endRow - startRow + 1, endColumn - startColumn + 1);
                // frozenRowIndex is the position in pr of the first row after the repeated band,
                // capped at the last entry. Example: target 3 and pr.Count 10 give pr[3].
                int frozenRowIndex = Math.Min(target, pr.Count - 1);
                int frozenColumnIndex = Math.Min(target2, pcInfo.Count - 1);
                int j;
                // Group rows and display-model spans are built only when IsSheetShown is true. The
                // span passes after this block run either way.
                if (IsSheetShown(view))
                {
                    // While formulas are displayed, row spans, auto merges and overflow are
                    // skipped, so cells print unmerged.
                    if (!showFormulas)
                    {
                        MergeRowSpans(view, displayModel, startRow, startColumn, endRow, endColumn);
                        AutoMergeCells(view, displayModel, startRow, startColumn, endRow, endColumn);
                        if (this.AllowCellOverflow)
                        {
                            // IsPrinting is turned off only for the ExpandCellOverflow call and
                            // then restored from wasPrinting. Both lines must stay around that
                            // call. rowLoc + 1 and colLoc + 1 turn a -1 location into 0.
                            bool wasPrinting = printContext.IsPrinting;
                            printContext.IsPrinting = false;
                            ExpandCellOverflow(printContext, view, cellIterator, startRow, startColumn, endRow, endColumn, displayModel, rowLoc + 1, colLoc + 1, ref RenderCells, ref RowPrintInfos, ref ColumnPrintInfos, (this.GetMaximumCellOverflowWidth()), this.spreadControl.Font, printFont, true, defaultCellType, null);
                            printContext.IsPrinting = wasPrinting;
                        }
                    }
                    for (int i = 0; i < pr.Count; i++)
                    {
                        // Group rows are available only when the data model implements
                        // IGroupSupport. Each page row that IsGroup reports becomes one entry
                        // spanning all columns.
                        if (view.Models.Data is FarPoint.Win.Spread.Model.IGroupSupport)
                        {
                            FarPoint.Win.Spread.Model.IGroupSupport isSupportGroup = view.Models.Data as FarPoint.Win.Spread.Model.IGroupSupport;
                            int row = pr[i].Origin;
                            if (isSupportGroup.IsGroup(row))
                            {
                                int groupX = 0;
                                int groupY = pr[i].Start;
                                int acuWidth = 0;
                                int acuHeight = 0;
                                int currentColViewIndex = 0;
                                // groupX is the negative total width of columns left of
                                // firstColumn, so the entry starts where column 0 would be.
                                // Example: two 64-unit columns off the page at zoom 1 give groupX
                                // = -128.
                                for (j = currentColViewIndex; j < firstColumn; j++)
                                    groupX -= RoundToInt((view.PrintInfo.BestFitCols || view.PrintInfo.useBestFitCols ? view.GetPreferredPrintColumnWidth(g, j) : view.GetColumnWidth(j) * overflowSpan) * wb);

                                // acuWidth adds up all columns of the sheet, on or off the page,
                                // giving the full width of the group entry.
                                for (j = currentColViewIndex; j < view.ColumnCount; j++)
                                    acuWidth += RoundToInt((view.PrintInfo.BestFitCols || view.PrintInfo.useBestFitCols ? view.GetPreferredPrintColumnWidth(g, j) : view.GetColumnWidth(j) * overflowSpan) * wb);

                                int rowIndex= pr[i].Origin;
                                // In best-fit row mode a cached height is used when present.
                                // Otherwise the height is measured, or read from the row height,
                                // and zoomed.
                                object rh = view.PrintInfo.BestFitRows ? colWidthCache[rowIndex] : null;
                                if (rh != null)
                                {
                                    acuHeight = (int)(float)rh;
                                }
                                else
                                {
                                    float rowHeight = view.GetRowVisible(rowIndex) ?
                                        (view.PrintInfo.BestFitRows ? view.GetPreferredPrintRowHeight(g, rowIndex) * wb : view.GetRowHeight(rowIndex) * wb) : 0;
                                    acuHeight = (int)rowHeight;
                                }

                                // Left-to-right places the entry at pcInfo[0].Start + groupX.
                                // Right-to-left mirrors it from the right edge of the first
                                // column. Example: Start 500, Width 80, groupX -128, acuWidth 1000
                                // give 500 + 80 + 128 - 1000 = -292.
                                if (IsLeftToRight())
                                {
                                    cells.Add(new CellSpanInfo(pr[i].Origin, 0, 1, view.ColumnCount, pcInfo[0].Start + groupX, groupY, acuWidth, acuHeight));
                                }
                                else
                                {
                                    cells.Add(new CellSpanInfo(pr[i].Origin, 0, 1, view.ColumnCount, pcInfo[0].Start + pcInfo[0].Width - groupX - acuWidth, groupY, acuWidth, acuHeight));
                                }
                            }
                        }
                    }
                }
                // The span-model pass runs only without view indexes. It uses
                // CollectRangeSpansReversed with the sheet's span model.
                if (!axisSecondaryMode)
                {
                    // After the first page, a band is split off. With both row and column bands
                    // there are three calls: the corner, the top band across the page's columns,
                    // and the left band down the page's rows.
                    if (view.PrintInfo.currentPageIndex > 0)
                    {
                        if ((target > 0) && (target2 > 0))
                        {
                            range = new FarPoint.Win.Spread.Model.CellRange(startRow, startColumn, (frozenrow2 - startRow) + 1, (frozencol2 - (startColumn)) + 1);
                            CollectRangeSpansReversed(g, cells, spanModel, view, firstRow, frozenrow2, firstColumn, frozencol2, pr, pcInfo, wb, rowLoc, colLoc, range);
                            range = new FarPoint.Win.Spread.Model.CellRange(startRow, pcInfo[frozenColumnIndex].Index, frozenrow2 - startRow + 1, endColumn - pcInfo[frozenColumnIndex].Index + 1);
                            CollectRangeSpansReversed(g, cells, spanModel, view, firstRow, frozenrow2, pcInfo[frozenColumnIndex].Index, lastColumn, pr, pcInfo, wb, rowLoc, colLoc, range);
                            range = new FarPoint.Win.Spread.Model.CellRange(pr[frozenRowIndex].Origin, startColumn, endRow - pr[frozenRowIndex].Origin + 1, (frozencol2 - (startColumn)) + 1);
                            CollectRangeSpansReversed(g, cells, spanModel, view, pr[frozenRowIndex].Origin, lastRow, firstColumn, frozencol2, pr, pcInfo, wb, rowLoc, colLoc, range);
                        }
                        else if (target > 0)
                        {
                            // With only a row band, the region covers rows startRow..frozenrow2 +
                            // 1. Example: startRow 0 and frozenrow2 2 give a height of (2 + 1 - 0)
                            // + 1 = 4 rows.
                            range = new FarPoint.Win.Spread.Model.CellRange(startRow, startColumn, (frozenrow2 + 1 - startRow) + 1, endColumn - startColumn + 1);
                            CollectRangeSpansReversed(g, cells, spanModel, view, firstRow, frozenrow2 + 1, firstColumn, lastColumn, pr, pcInfo, wb, rowLoc, colLoc, range);
                        }
                        else if (target2 > 0)
                        {
                            range = new FarPoint.Win.Spread.Model.CellRange(startRow, startColumn, endRow - startRow + 1, (frozencol2 + 1 - (startColumn)) + 1);
                            CollectRangeSpansReversed(g, cells, spanModel, view, firstRow, lastRow, firstColumn, frozencol2 + 1, pr, pcInfo, wb, rowLoc, colLoc, range);
                        }
                    }
                    // With a band, target4 is the row of the first page entry after it, and the
                    // body range starts there. Without a band, the body runs from firstRow, and
                    // its range from the widened startRow.
                    int target4, target4_2;
                    if (target > 0)
                    {
                        target4 = pr[Math.Min(pr.Count - 1, target)].Origin;
                        target4_2 = target4;
                    }
                    else
                    {
                        target4 = firstRow;
                        target4_2 = startRow;
                    }
                    int target5, target5_2;
                    if (target2 > 0)
                    {
                        target5 = pcInfo[Math.Min(pcInfo.Count - 1, target2)].Index;
                        target5_2 = target5;
                    }
                    else
                    {
                        target5 = firstColumn;
                        target5_2 = startColumn;
                    }
                    // The body region runs from the row and column after the bands to the widened
                    // end of the page. It is the final region for the span-model pass.
                    range = new FarPoint.Win.Spread.Model.CellRange(target4_2, target5_2, endRow - target4_2 + 1, endColumn - target5_2 + 1);
                    CollectRangeSpansReversed(g, cells, spanModel, view, target4, lastRow, target5, lastColumn, pr, pcInfo, wb, rowLoc, colLoc, range);
                }

                // The display model goes through the same band and body regions via
                // CollectRangeSpans. This runs whether or not view indexes are set.
                if (view.PrintInfo.currentPageIndex > 0)
                {
                    if ((target > 0) && (target2 > 0))
                    {
                        range = new FarPoint.Win.Spread.Model.CellRange(startRow, startColumn, (frozenrow2 - startRow) + 1, (frozencol2 - (startColumn)) + 1);
                        CollectRangeSpans(g, cells, displayModel, view, firstRow, frozenrow2, firstColumn, frozencol2, pr, pcInfo, wb, rowLoc, colLoc, range);
                        range = new FarPoint.Win.Spread.Model.CellRange(startRow, pcInfo[frozenColumnIndex].Index, frozenrow2 - startRow + 1, endColumn - pcInfo[frozenColumnIndex].Index + 1);
                        CollectRangeSpans(g, cells, displayModel, view, firstRow, frozenrow2, pcInfo[frozenColumnIndex].Index, lastColumn, pr, pcInfo, wb, rowLoc, colLoc, range);
                        range = new FarPoint.Win.Spread.Model.CellRange(pr[frozenRowIndex].Origin, startColumn, endRow - pr[frozenRowIndex].Origin + 1, (frozencol2 - (startColumn)) + 1);
                        CollectRangeSpans(g, cells, displayModel, view, pr[frozenRowIndex].Origin, lastRow, firstColumn, frozencol2, pr, pcInfo, wb, rowLoc, colLoc, range);
                    }
                    else if (target > 0)
                    {
                        range = new FarPoint.Win.Spread.Model.CellRange(startRow, startColumn, (frozenrow2 + 1 - startRow) + 1, endColumn - startColumn + 1);
                        CollectRangeSpans(g, cells, displayModel, view, firstRow, frozenrow2 + 1, firstColumn, lastColumn, pr, pcInfo, wb, rowLoc, colLoc, range);
                    }
                    else if (target2 > 0)
                    {
                        range = new FarPoint.Win.Spread.Model.CellRange(startRow, startColumn, endRow - startRow + 1, (frozencol2 + 1 - (startColumn)) + 1);
                        CollectRangeSpans(g, cells, displayModel, view, firstRow, lastRow, firstColumn, frozencol2 + 1, pr, pcInfo, wb, rowLoc, colLoc, range);
                    }
                }
                int target2b, target2b_2;
                if (target > 0)
                {
                    target2b = target2b_2 = pr[Math.Min(pr.Count - 1, target)].Origin;
                }
                else
                {
                    target2b = firstRow;
                    target2b_2 = startRow;
                }
                int target3b, target3b_2;
                if (target2 > 0)
                {
                    target3b = target3b_2 = pcInfo[Math.Min(pcInfo.Count - 1, target2)].Index;
                }
                else
                {
                    target3b = firstColumn;
                    target3b_2 = startColumn;
                }
                range = new FarPoint.Win.Spread.Model.CellRange(target2b_2, target3b_2, endRow - target2b_2 + 1, endColumn - target3b_2 + 1);
                CollectRangeSpans(g, cells, displayModel, view, target2b, lastRow, target3b, lastColumn, pr, pcInfo, wb, rowLoc, colLoc, range);


                // Merged ranges from cellIterator are placed only when column best-fit is off.
                // With best-fit columns this pass adds nothing.
                if (!view.PrintInfo.BestFitCols && !view.PrintInfo.useBestFitCols)
                {
                    System.Collections.IEnumerator en = cellIterator.GetEnumerator(startRow, startColumn, endRow - startRow + 1, endColumn - startColumn + 1);
                    while (en.MoveNext())
                    {
                        ExtendedCellRange merged = (ExtendedCellRange)en.Current;
                        // If the span model has a span covering the merged range's top-left cell
                        // that starts at another cell, the whole enumeration stops. Any later
                        // merged ranges are then not added.
                        if (!axisSecondaryMode)
                        {
                            var displayRange = spanModel.Find(merged.Row, merged.Column);
                            if ((displayRange != null) && (displayRange.Row != merged.Row || displayRange.Column != merged.Column))
                            {
                                break;
                            }
                        }
                        // Only merged ranges touching the widened page range are placed. Their
                        // position is found by walking from the first page row and column.
                        if (merged.Intersects(startRow, startColumn, (endRow - startRow) + 1, (endColumn - startColumn) + 1))
                        {
                            // displayx and y_2 start at the first listed column and row, and are
                            // moved by the zoomed widths and heights of visible rows and columns
                            // between that point and the merged cell.
                            int displayx = pcInfo[0].Start;
                            int y_2 = pr[0].Start;
                            int width = 0;
                            int height = 0;

                            // In right-to-left order, columns between the merged cell and
                            // firstColumn move x right. Columns past firstColumn move it left when
                            // they are counted.
                            if (!IsLeftToRight())
                            {
                                for (j = merged.Column + 1; j <= firstColumn; j++)
                                {
                                    if (!view.GetColumnVisible(j))
                                    {
                                        continue;
                                    }
                                    displayx += RoundToInt((view.PrintInfo.BestFitCols || view.PrintInfo.useBestFitCols ? view.GetPreferredPrintColumnWidth(g, j) : view.GetColumnWidth(j)) * wb);
                                }
                                for (j = firstColumn + 1; j <= merged.Column; j++)
                                {
                                    if (!view.GetColumnVisible(j))
                                    {
                                        continue;
                                    }
                                    // A column past firstColumn counts only if it is at or after
                                    // the page's StartColumn, at or before the
                                    // PageState.ColumnBreaks bound, or the call has colLoc == -1.
                                    // This leaves out columns skipped between the band and the
                                    // page.
                                    if ((j >= view.PrintInfo.printSession[view.PrintInfo.currentPageIndex].StartColumn) || (j <= spreadControl.PageState.ColumnBreaks[sheetIndex]) || (colLoc == -1))
                                    {
                                        displayx -= RoundToInt((view.PrintInfo.BestFitCols || view.PrintInfo.useBestFitCols ? view.GetPreferredPrintColumnWidth(g, j) : view.GetColumnWidth(j)) * wb);
                                    }
                                }
                            }
                            else
                            {
                                // A merged cell starting before firstColumn gets a negative
                                // offset. Example: two hidden-free 64-unit columns before the page
                                // at zoom 1 give pcInfo[0].Start - 128.
                                for (j = merged.Column; j < firstColumn; j++)
                                {
                                    if (!view.GetColumnVisible(j))
                                    {
                                        continue;
                                    }
                                    displayx -= RoundToInt((view.PrintInfo.BestFitCols || view.PrintInfo.useBestFitCols ? view.GetPreferredPrintColumnWidth(g, j) : view.GetColumnWidth(j)) * wb);
                                }
                                for (j = firstColumn; j < merged.Column; j++)
                                {
                                    if (!view.GetColumnVisible(j))
                                    {
                                        continue;
                                    }
                                    // Same counting rule as the right-to-left branch, here bounded
                                    // by the normalized frozencol2.
                                    if ((j >= view.PrintInfo.printSession[view.PrintInfo.currentPageIndex].StartColumn) || (j <= frozencol2) || (colLoc == -1))
                                    {
                                        displayx += RoundToInt((view.PrintInfo.BestFitCols || view.PrintInfo.useBestFitCols ? view.GetPreferredPrintColumnWidth(g, j) : view.GetColumnWidth(j)) * wb);
                                    }
                                }
                            }
                            // Row offsets include preview heights, measured in best-fit mode or
                            // taken from GetRowHeightWithPreview. That matches how preview rows
                            // advance the row layout.
                            for (j = merged.Row; j < firstRow; j++)
                            {
                                if (!view.GetRowVisible(j))
                                {
                                    continue;
                                }
                                y_2 -= RoundToInt((view.PrintInfo.BestFitRows ? (view.GetPreferredPrintRowHeight(g, j) + view.MeasurePreviewRowHeight(g, j)) : view.GetRowHeightWithPreview(j)) * wb);
                            }
                            for (j = firstRow; j < merged.Row; j++)
                            {
                                if (!view.GetRowVisible(j))
                                {
                                    continue;
                                }
                                // Rows between firstRow and the merged cell count only when they
                                // belong to the page, fall in the row band, or the call has rowLoc
                                // == -1.
                                if ((j >= view.PrintInfo.printSession[view.PrintInfo.currentPageIndex].StartRow) || (j <= frozenrow2) || (rowLoc == -1))
                                {
                                    y_2 += RoundToInt((view.PrintInfo.BestFitRows ? (view.GetPreferredPrintRowHeight(g, j) + view.MeasurePreviewRowHeight(g, j)) : view.GetRowHeightWithPreview(j)) * wb);
                                }
                            }
                            // width sums the merged range's visible columns. In right-to-left
                            // order x also moves left by each column after the first, so x ends at
                            // the range's left edge.
                            for (j = merged.Column; j < (merged.Column + merged.ColumnCount); j++)
                            {
                                if (!view.GetColumnVisible(j))
                                {
                                    continue;
                                }
                                int num3 = RoundToInt((view.PrintInfo.BestFitCols || view.PrintInfo.useBestFitCols ? view.GetPreferredPrintColumnWidth(g, j) : view.GetColumnWidth(j)) * wb);
                                if (!IsLeftToRight() && (j != merged.Column))
                                {
                                    displayx -= num3;
                                }
                                width += num3;
                            }
                            // With preview rows visible, only the first row of a merged range is
                            // sized and a single-column range is not added. Example: a 3×1 merge
                            // is skipped, and a 3×2 merge is added with a row count of 1.
                            int target6 = 0;
                            bool isBestRowHeight = true;
                            if (view.PreviewRowInfo.Visible)
                            {
                                target6 = 1;
                                if (merged.ColumnCount < 2)
                                {
                                    isBestRowHeight = false;
                                }
                            }
                            else
                            {
                                target6 = merged.RowCount;
                            }
                            // height sums the zoomed heights of the visible rows counted by
                            // target6. Hidden rows add nothing.
                            for (j = merged.Row; j < (merged.Row + target6); j++)
                            {
                                if (!view.GetRowVisible(j))
                                {
                                    continue;
                                }
                                height += RoundToInt((view.PrintInfo.BestFitRows ? view.GetPreferredPrintRowHeight(g, j) : view.GetRowHeight(j)) * wb);
                            }
                            if (isBestRowHeight)
                            {
                                // The entry carries both model and view coordinates and counts of
                                // the merged range. It is added only when isBestRowHeight stayed
                                // true.
                                cells.Add(new CellSpanInfo(merged.Row, merged.Column, target6, merged.ColumnCount, displayx, y_2, width, height, merged.ViewColumn, merged.ViewRow, 2, -1, -1, -1, -1, merged.ViewColumnCount, merged.ViewRowCount));
                            }
                        }
                    }
                }
            }
            return cells;
        }

       

        /// <summary>
        /// Returns one ColumnSegment per visible laid-out column: its index, x position and width.
        /// Hidden columns advance nothing and get no segment. A band of repeated columns is placed
        /// first, then the page's range, until the printable width is used up. Right-to-left pages
        /// are filled from the right edge leftwards. Widths are clamped to the printable width, so
        /// one wide column cannot exceed it.
        /// </summary>
        internal ColumnSegmentList GetColumnPrintLayout(SpreadCellPainter printContext, Graphics g, SheetView view, int loc)
        {
            if (((GrapeCity.Spreadsheet.ISheet)view.Worksheet).Type == GrapeCity.Spreadsheet.WorksheetType.ChartSheet) return new ColumnSegmentList();
            // adjustedColumnWidthCache is passed to each MeasureColumnWidth call in best-fit mode.
            Dictionary<int, float> adjustedColumnWidthCache = view.GetCachedColumnWidths();
            bool spanBestfit = !view.PrintInfo.BestFitWithSpan;
            ColumnSegmentList cols = new ColumnSegmentList();
            bool showFormulas = (view.Worksheet as GrapeCity.Spreadsheet.Worksheet).View.DisplayFormulas;
            int overflowSpan = showFormulas ? 2 : 1;
            // md is true when either best-fit column flag is set. Only then is the per-sheet width
            // cache fetched from PageState.RowDictionaries.
            bool md = view.PrintInfo.useBestFitCols || view.PrintInfo.BestFitCols;
            HybridDictionary columnwidthCache = null;
            int sheetIndex = view.RalraNo.Sheets.IndexOf(view);
            if (md)
            {
                columnwidthCache = view.RalraNo.PageState.RowDictionaries[sheetIndex];
            }

            if (!IsLeftToRight())
            {
                // Right-to-left starts at the right edge of the area, orgx + locwidth, and moves
                // leftwards. Here HeaderOffset is subtracted from the origin, where the left-to-right branch
                // adds it.
                int orgx = (loc == -1 ? view.PrintInfo.RowsOnPage : (int)view.PrintInfo.PrintableBounds.X) - (int)view.PrintInfo.HeaderOffset;
                // locwidth is the usable width: CurrentRow for a loc == -1 call, the printable
                // bounds width otherwise.
                int locwidth = (loc == -1 ? view.PrintInfo.CurrentRow : (int)view.PrintInfo.PrintableBounds.Width);
                int i, column_width, testx;
                int bestfitsum = 0;
                float wb = view.PrintInfo.PrintingZoomFactor;
                ListItem printarea = view.PrintInfo.printSession[view.PrintInfo.currentPageIndex];
                int colview_start;
                int colview_end;
                int frozencol1 = spreadControl.PageState.RowBreaks[sheetIndex];
                int frozencol2 = spreadControl.PageState.ColumnBreaks[sheetIndex];
                // frozencol1..frozencol2 bound the band of repeated columns. noprintColFrame
                // limits both that band and the columns of a loc == -1 call, by the same rule as
                // rows.
                int noprintColFrame = spreadControl.PageState.RowHeights[sheetIndex];

                if (loc == -1)
                {
                    colview_start = 0;
                    colview_end = Math.Min(noprintColFrame, view.ColumnCount) - 1;
                }
                else
                {
                    colview_start = printarea.StartColumn;
                    colview_end = printarea.EndColumn;
                }

                if (noprintColFrame > 0)
                {
                    if (frozencol2 >= noprintColFrame)
                        frozencol1 = Math.Max(frozencol1, noprintColFrame);
                    else
                        frozencol1 = frozencol2 = -1;
                }

                if ((frozencol1 != -1) && (colview_start > frozencol1))
                {
                    int index = Math.Min(frozencol2, view.ColumnCount - 1);
                    // x is testx - width, and testx then moves left. Example: orgx 100 and
                    // locwidth 500 start testx at 600, and an 80-unit column is placed at 520. The
                    // loop stops once testx reaches orgx.
                    for (i = frozencol1, testx = orgx + locwidth; (i <= index) && (testx > orgx); i++)
                    {
                        // A hidden column contributes width 0 and no segment, unlike the row
                        // layout, which keeps zero-height rows.
                        if (!view.GetColumnVisible(i))
                        {
                            column_width = 0;
                        }
                        else
                        {
                            if (view.PrintInfo.useBestFitCols || view.PrintInfo.BestFitCols)
                            {
                                int iPrintColumnWidth;
                                RalraNo fp = this.spreadControl;
                                // The cache is used only while spreadControl.IsPrinting is true. A
                                // miss is measured and stored so later pages reuse it. Outside
                                // printing each column is measured every call and nothing is
                                // stored.
                                if ((fp != null) && fp.IsPrinting)
                                {
                                    object rh = columnwidthCache[i];
                                    if (rh != null)
                                    {
                                        iPrintColumnWidth = RoundToInt((float)rh);
                                    }
                                    else
                                    {
                                        float columnWidth = view.GetColumnVisible(i) ? view.MeasureColumnWidth(printContext, i, spanBestfit, adjustedColumnWidthCache) * wb : 0;
                                        columnwidthCache[i] = columnWidth;
                                        iPrintColumnWidth = RoundToInt(columnWidth);
                                    }
                                }
                                else
                                {
                                    float columnWidth = view.GetColumnVisible(i) ? view.MeasureColumnWidth(printContext, i, spanBestfit, adjustedColumnWidthCache) * wb : 0;
                                    iPrintColumnWidth = RoundToInt(columnWidth);
                                }
                                // A best-fit width wider than the printable area is cut to
                                // locwidth.
                                if (iPrintColumnWidth > locwidth)
                                {
                                    iPrintColumnWidth = locwidth;
                                }
                                column_width = iPrintColumnWidth;
                            }
                            else
                            {
                                int iPrintColumnWidth;
                                {
                                    // Without best fit the width is the column width times zoom
                                    // times overflowSpan. Example: 64 at zoom 1 with formulas
                                    // shown gives 128.
                                    float columnWidth = view.GetColumnVisible(i) ? view.GetColumnWidth(i) * wb * overflowSpan : 0;
                                    iPrintColumnWidth = RoundToInt(columnWidth);
                                }
                                if (iPrintColumnWidth > locwidth)
                                {
                                    iPrintColumnWidth = locwidth;
                                }
                                column_width = iPrintColumnWidth;


                            }
                            // bestfitsum collects the band's width. The main loop then starts at
                            // orgx + locwidth - bestfitsum, directly left of the band.
                            bestfitsum += column_width;
                            cols.Add(new ColumnSegment(i, testx - column_width, column_width));
                        }
                        testx -= column_width;
                    }
                    // The page range resumes after the band end, so columns already placed in the
                    // band are not repeated.
                    colview_start = Math.Max(colview_start, index + 1);
                }
                for (i = colview_start, testx = orgx + locwidth - bestfitsum;
                     ((i <= colview_end) && (testx > orgx));
                    ++i)
                {
                    if (!view.GetColumnVisible(i))
                    {
                        column_width = 0;
                    }
                    else
                    {
                        if (view.PrintInfo.useBestFitCols || view.PrintInfo.BestFitCols)
                        {
                            int iPrintColumnWidth;
                            RalraNo fp = this.spreadControl;
                            if ((fp != null) && fp.IsPrinting)
                            {
                                object rh = columnwidthCache[i];
                                if (rh != null)
                                {
                                    iPrintColumnWidth = RoundToInt((float)rh);
                                }
                                else
                                {
                                    float columnWidth = view.GetColumnVisible(i) ? view.MeasureColumnWidth(printContext, i, spanBestfit, adjustedColumnWidthCache) * wb : 0;
                                    columnwidthCache[i] = columnWidth;
                                    iPrintColumnWidth = RoundToInt(columnWidth);
                                }
                            }
                            else
                            {
                                float columnWidth = view.GetColumnVisible(i) ? view.MeasureColumnWidth(printContext, i, spanBestfit, adjustedColumnWidthCache) * wb : 0;
                                iPrintColumnWidth = RoundToInt(columnWidth);
                            }
                            if (iPrintColumnWidth > locwidth)
                            {
                                iPrintColumnWidth = locwidth;
                            }
                            column_width = iPrintColumnWidth;
                        }
                        else
                        {
                            int iPrintColumnWidth;
                            {
                                float columnWidth = view.GetColumnVisible(i) ? (view.GetColumnWidth(i) * wb * overflowSpan) : 0;
                                iPrintColumnWidth = RoundToInt(columnWidth);
                            }
                            if (iPrintColumnWidth > locwidth)
                            {
                                iPrintColumnWidth = locwidth;
                            }
                            column_width = iPrintColumnWidth;
                        }
                        cols.Add(new ColumnSegment(i, testx - column_width, column_width));
                    }
                    // testx moves by 0 for hidden columns, so the next visible column takes the
                    // same place.
                    testx -= column_width;
                }
            }
            else
            {
                // Left-to-right starts at the left edge plus HeaderOffset, and the loop stops once end
                // reaches the right edge of the area.
                int orgx = (loc == -1 ? view.PrintInfo.RowsOnPage : (int)view.PrintInfo.PrintableBounds.X) + (int)view.PrintInfo.HeaderOffset;
                // The left-to-right branch uses the same width source as the right-to-left branch
                // and grows to the right from orgx.
                int locwidth = (loc == -1 ? view.PrintInfo.CurrentRow : (int)view.PrintInfo.PrintableBounds.Width);
                int i, column_width, end;
                int bestfitsum = 0;
                float wb = view.PrintInfo.PrintingZoomFactor;
                ListItem printarea = view.PrintInfo.printSession[view.PrintInfo.currentPageIndex];
                int colview_start;
                int colview_end;
                int frozencol1 = spreadControl.PageState.RowBreaks[sheetIndex];
                int frozencol2 = spreadControl.PageState.ColumnBreaks[sheetIndex];
                int noprintColFrame = spreadControl.PageState.RowHeights[sheetIndex];

                if (loc == -1)
                {
                    colview_start = 0;
                    colview_end = Math.Min(noprintColFrame, view.ColumnCount) - 1;
                }
                else
                {
                    colview_start = printarea.StartColumn;
                    colview_end = printarea.EndColumn;
                }

                // Same trim-or-drop rule for the column band as the right-to-left branch.
                // RowHeights is the same limit as noprintColFrame.
                if (noprintColFrame > 0)
                {
                    if (frozencol2 >= noprintColFrame)
                        frozencol1 = Math.Max(frozencol1, spreadControl.PageState.RowHeights[sheetIndex]);
                    else
                        frozencol1 = frozencol2 = -1;
                }

                if ((frozencol1 != -1) && (colview_start > frozencol1))
                {
                    int index = Math.Min(frozencol2, view.ColumnCount - 1);
                    // Each column is placed at end, and end then grows by its width. Example: orgx
                    // 100 and widths 80 and 64 give x = 100 and 180. The loop stops once end
                    // reaches orgx + locwidth.
                    for (i = frozencol1, end = orgx; (i <= index) && (end < (orgx + locwidth)); i++)
                    {
                        if (!view.GetColumnVisible(i))
                        {
                            column_width = 0;
                        }
                        else
                        {
                            if (view.PrintInfo.useBestFitCols || view.PrintInfo.BestFitCols)
                            {
                                int iPrintColumnWidth;
                                RalraNo fp = this.spreadControl;
                                // Cached widths are read or stored only while printing. Otherwise
                                // the column is measured each time.
                                if ((fp != null) && fp.IsPrinting)
                                {
                                    object rh = columnwidthCache[i];
                                    if (rh != null)
                                    {
                                        iPrintColumnWidth = RoundToInt((float)rh);
                                    }
                                    else
                                    {
                                        float columnWidth = view.GetColumnVisible(i) ? view.MeasureColumnWidth(printContext, i, spanBestfit, adjustedColumnWidthCache) * wb : 0;
                                        columnwidthCache[i] = columnWidth;
                                        iPrintColumnWidth = RoundToInt(columnWidth);
                                    }
                                }
                                else
                                {
                                    float columnWidth = view.GetColumnVisible(i) ? view.MeasureColumnWidth(printContext, i, spanBestfit, adjustedColumnWidthCache) * wb : 0;
                                    iPrintColumnWidth = RoundToInt(columnWidth);
                                }
                                if (iPrintColumnWidth > locwidth)
                                {
                                    iPrintColumnWidth = locwidth;
                                }
                                column_width = iPrintColumnWidth;
                            }
                            else
                            {
                                int iPrintColumnWidth;
                                {
                                    float columnWidth = view.GetColumnVisible(i) ? view.GetColumnWidth(i) * wb * overflowSpan : 0;
                                    iPrintColumnWidth = RoundToInt(columnWidth);
                                }
                                if (iPrintColumnWidth > locwidth)
                                {
                                    iPrintColumnWidth = locwidth;
                                }
                                column_width = iPrintColumnWidth;
                            }

                            bestfitsum += column_width;
                            cols.Add(new ColumnSegment(i, end, column_width));
                        }
                        end += column_width;
                    }
                    colview_start = Math.Max(colview_start, index + 1);
                }
                // end restarts at orgx + bestfitsum, the right edge of the band. The last column
                // placed can reach past the right edge, because the check happens before it is
                // added.
                for (i = colview_start, end = orgx + bestfitsum;
                     ((i <= colview_end) && (end < (orgx + locwidth)));
                    ++i)
                {
                    if (!view.GetColumnVisible(i))
                    {
                        column_width = 0;
                    }
                    else
                    {
                        if (view.PrintInfo.useBestFitCols || view.PrintInfo.BestFitCols)
                        {
                            int iPrintColumnWidth;
                            RalraNo fp = this.spreadControl;
                            if ((fp != null) && fp.IsPrinting)
                            {
                                // A cache entry must be a boxed float, because it is unboxed with
                                // a float cast.
                                object rh = columnwidthCache[i];
                                if (rh != null)
                                {
                                    iPrintColumnWidth = RoundToInt((float)rh);
                                }
                                else
                                {
                                    float columnWidth = view.GetColumnVisible(i) ? view.MeasureColumnWidth(printContext, i, spanBestfit, adjustedColumnWidthCache) * wb : 0;
                                    columnwidthCache[i] = columnWidth;
                                    iPrintColumnWidth = RoundToInt(columnWidth);
                                }
                            }
                            else
                            {
                                float columnWidth = view.GetColumnVisible(i) ? view.MeasureColumnWidth(printContext, i, spanBestfit, adjustedColumnWidthCache) * wb : 0;
                                iPrintColumnWidth = RoundToInt(columnWidth);
                            }
                            if (iPrintColumnWidth > locwidth)
                            {
                                iPrintColumnWidth = locwidth;
                            }
                            column_width = iPrintColumnWidth;
                        }
                        else
                        {
                            int iPrintColumnWidth;
                            {
                                float columnWidth = view.GetColumnVisible(i) ? view.GetColumnWidth(i) * wb * overflowSpan : 0;
                                iPrintColumnWidth = RoundToInt(columnWidth);
                            }
                            if (iPrintColumnWidth > locwidth)
                            {
                                iPrintColumnWidth = locwidth;
                            }
                            column_width = iPrintColumnWidth;
                        }


                        // Only visible columns get a segment, so BuildSpanPrintList reads its
                        // first and last columns from visible ones.
                        cols.Add(new ColumnSegment(i, end, column_width));
                    }
                    end += column_width;
                }
            }

            return cols;
        }
        #endregion
        #region Internal related
        /// <summary>  The workbook reference that represents the temporary expanded comment cell.
        /// 
        /// </summary>
        /// <returns> WorksheetReference
        /// </returns>
        internal WorksheetReference TemporaryExpandedCommentCell
        {
            get
            {
                return temporaryCommentCell;
            }

            set
            {
                temporaryCommentCell = value;
            }
        }

        /// <summary>
        /// True while any of the three selection flags is set: cell selecting, column selecting or
        /// mouse range selecting.
        /// </summary>
        internal bool IsRangeSelectingByMouse
        {
            get { return cellSelecting || columnSelecting || isMouseRangeSelecting; }
        }
        #endregion
    }
}
