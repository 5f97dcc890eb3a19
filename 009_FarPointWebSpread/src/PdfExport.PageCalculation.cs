/*
 * Works out how a sheet is split into printed PDF pages. CalcRange picks the block of rows and
 * columns to print from the print type. It widens that block over cell spans and auto-merged runs,
 * trims it to the populated data when UseMax is set, and saves the starting row and column in
 * temprow1 and tempcol1. CalcRects lays out the header, footer, row and column headers, frozen
 * area, column footer and the scrolling view rectangle on the page. CalcPages then walks the range
 * in bands, using CalcVPage and CalcHPage to find how many rows and columns fit in the view
 * rectangle, and records one PageLayout per page. All results live on the sheet's PrintInfo, so
 * CalcRange and CalcRects must run before CalcPages reads them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;
using System.Web.UI;
using FarPoint.CalcEngine;
using FarPoint.Web.Spread.Model;
using FarPoint.Web.Spread;

namespace FarPoint.Web.Spread
{
    internal partial class PdfExport
    {
    #region Private API

    /// <summary>
    /// Calculates the rect for various parts.
    /// </summary>
    /// <param name="g">The graphics.</param>
    /// <param name="pageRect">The print rect.</param>
    /// <param name="sheetView">The sheetview.</param>
    private void CalcRects(Graphics g, RectangleF pageRect, SheetView sheetView)
    {
        // RectangleF is a struct, so this is an independent copy of the page rectangle; every area
        // computed below is derived from it and stored on PrintInfo.
        RectangleF printRect = new RectangleF(pageRect.X, pageRect.Y, pageRect.Width, pageRect.Height);
        if (sheetView.PrintInfo.ShowBorder)
        {
            // Inflate with -1 shrinks the rectangle by one unit on every side, so a 500 wide area
            // becomes 498 wide, starting one unit further in.
            printRect.Inflate(-1, -1);
        }
        // The page header band spans the full print width at the top of the printable area.
        sheetView.PrintInfo.headRect.X = printRect.X;
        sheetView.PrintInfo.headRect.Y = printRect.Y;
        sheetView.PrintInfo.headRect.Width = printRect.Width;
        // A headerHeight of -1 or less means the height is measured: it is the value
        // PrintHeaderFooter returns for the Header with the font from GetFontFromFontInfo(null,
        // null), plus Margin.Header when a header is set. Any other value is used as the height
        // directly.
        if (sheetView.PrintInfo.headerHeight <= -1)
        {
            sheetView.PrintInfo.headRect.Height = PrintHeaderFooter(g, sheetView.PrintInfo.Header, sheetView.PrintInfo.headRect, GetFontFromFontInfo(null, null), 0, 0, 100, true, sheetView.PrintInfo.Images, sheetView.PrintInfo.Colors, null) + ((sheetView.PrintInfo.Header == null) ? 0 : sheetView.PrintInfo.Margin.Header);
        }
        else
        {
            sheetView.PrintInfo.headRect.Height = sheetView.PrintInfo.headerHeight;
        }
        // The footer height follows the same rule with Footer and Margin.Footer; only X, Width and
        // Height are set here, because its Y depends on the view rectangle and is filled in
        // further down.
        sheetView.PrintInfo.footRect.X = printRect.X;
        sheetView.PrintInfo.footRect.Width = printRect.Width;
        if (sheetView.PrintInfo.footerHeight <= -1)
        {
            sheetView.PrintInfo.footRect.Height = PrintHeaderFooter(g, sheetView.PrintInfo.Footer, sheetView.PrintInfo.footRect, GetFontFromFontInfo(null, null), 0, 0, 100, true, sheetView.PrintInfo.Images, sheetView.PrintInfo.Colors, null) + ((sheetView.PrintInfo.Footer == null) ? 0 : sheetView.PrintInfo.Margin.Footer);
        }
        else
        {
            sheetView.PrintInfo.footRect.Height = sheetView.PrintInfo.footerHeight;
        }
        // Column and row header rectangles both start directly under the page header; their sizes
        // start at zero and are summed from the header axis models below.
        sheetView.PrintInfo.colHeadRect.X = sheetView.PrintInfo.headRect.X;
        sheetView.PrintInfo.colHeadRect.Y = sheetView.PrintInfo.headRect.Y + sheetView.PrintInfo.headRect.Height;
        sheetView.PrintInfo.rowHeadRect.X = sheetView.PrintInfo.headRect.X;
        sheetView.PrintInfo.rowHeadRect.Y = sheetView.PrintInfo.colHeadRect.Y;
        sheetView.PrintInfo.rowHeadRect.Width = 0;
        sheetView.PrintInfo.colHeadRect.Height = 0;
        // Frozen counts are capped at the actual column and row counts, so the loops below never
        // index past the sheet.
        int frozenColCount = Math.Min(sheetView.FrozenColumnCount, sheetView.ColumnCount);
        int frozenRowCount = Math.Min(sheetView.FrozenRowCount, sheetView.RowCount);
        if (frozenColCount > 0)
        {
            // Each visible frozen column's width, scaled by printCalcZoom, is rounded to a whole
            // number before it is added, and hidden columns count as zero. For example, widths
            // 50.4 and 60.6 at zoom 1 give 50 + 61 = 111.
            float width = 0;
            sheetView.PrintInfo.frozenWidth = 0;
            for (int i = 0; i < frozenColCount; i++)
            {
                // Preferred widths are used when either BestFitCols or useBestFitCols is set, the
                // same test CalcHPage applies to the scrolling columns.
                if (sheetView.PrintInfo.BestFitCols || sheetView.PrintInfo.useBestFitCols)
                    width += Convert.ToInt32((sheetView.GetColumnVisible(i) ? GetPreferredPrintColumnWidth(sheetView, g, i) * printCalcZoom : 0));
                else
                    width += Convert.ToInt32((sheetView.GetColumnVisible(i) ? sheetView.ColumnAxisModel.GetSize(i) * printCalcZoom : 0));
            }

            sheetView.PrintInfo.frozenWidth = Convert.ToInt32(width);
        }
        if (frozenRowCount > 0)
        {
            // Frozen rows use the same rounding as columns, but only BestFitRows switches to
            // preferred heights.
            sheetView.PrintInfo.frozenHeight = 0;
            float height = 0;
            for (int i = 0; i < frozenRowCount; i++)
            {
                if (sheetView.PrintInfo.BestFitRows)
                    height += Convert.ToInt32((sheetView.GetRowVisible(i) ? GetPreferredPrintRowHeight(sheetView, g, i) * printCalcZoom : 0));
                else
                    height += Convert.ToInt32((sheetView.GetRowVisible(i) ? sheetView.RowAxisModel.GetSize(i) * printCalcZoom : 0));

                sheetView.PrintInfo.frozenHeight = Convert.ToInt32(height);
            }
        }

        // frozenX and frozenY start at the top-left corner under the page header. They are moved
        // right and down below, once it is known whether row and column headers print and how tall
        // the title is.
        sheetView.PrintInfo.frozenX = Convert.ToInt32(sheetView.PrintInfo.rowHeadRect.X);
        sheetView.PrintInfo.frozenY = Convert.ToInt32(sheetView.PrintInfo.colHeadRect.Y);

        // The scrolling view starts after the frozen block; header offsets are added to it only
        // when those headers print.
        sheetView.PrintInfo.viewRect.X = sheetView.PrintInfo.rowHeadRect.X + sheetView.PrintInfo.frozenWidth;
        sheetView.PrintInfo.viewRect.Y = sheetView.PrintInfo.colHeadRect.Y + sheetView.PrintInfo.frozenHeight;
        // Row header width and column header height are summed from their axis models, with hidden
        // entries as zero, even when the headers do not print; the corner rectangle takes its size
        // from these sums.
        for (int i = 0; i < sheetView.RowHeaderColumnCount; i++)
        {
            float subWidth = ((sheetView.RowHeaderColumnAxisModel.GetVisible(i) ? sheetView.RowHeaderColumnAxisModel.GetSize(i) : 0) * printCalcZoom);
            sheetView.PrintInfo.rowHeadRect.Width = sheetView.PrintInfo.rowHeadRect.Width + subWidth;
        }

        for (int i = 0; i < sheetView.ColumnHeaderRowCount; i++)
        {
            float subHeight = ((sheetView.ColumnHeaderRowAxisModel.GetVisible(i) ? sheetView.ColumnHeaderRowAxisModel.GetSize(i) : 0) * printCalcZoom);
            sheetView.PrintInfo.colHeadRect.Height = sheetView.PrintInfo.colHeadRect.Height + subHeight;
        }

        // The view height is what remains after the header, footer and frozen rows. Because
        // viewRect.Y already includes the header and frozen offsets, its bottom lands right above
        // the footer band. Example: page height 1000, header 50, footer 40 and frozen 60 give 850;
        // a printed column header 20 high leaves 830.
        sheetView.PrintInfo.viewRect.Height = printRect.Height - (sheetView.PrintInfo.headRect.Height + sheetView.PrintInfo.footRect.Height + sheetView.PrintInfo.frozenHeight);
        // A printed column header moves the view and the frozen origin down by its height and
        // takes that height out of the view, so the view's bottom edge stays where it was.
        if (sheetView.PrintInfo.GetColumnHeaderPrinted(sheetView.ColumnHeaderVisible))
        {
            sheetView.PrintInfo.viewRect.Height = sheetView.PrintInfo.viewRect.Height - sheetView.PrintInfo.colHeadRect.Height;
            sheetView.PrintInfo.viewRect.Y = sheetView.PrintInfo.viewRect.Y + sheetView.PrintInfo.colHeadRect.Height;
            sheetView.PrintInfo.frozenY = sheetView.PrintInfo.frozenY + Convert.ToInt32(sheetView.PrintInfo.colHeadRect.Height);
        }

        // The column footer height is summed into footCornerRect.Height and later copied to
        // colFootRect. It is not subtracted from the view here, because CalcVPage reserves it
        // while filling each page.
        if (sheetView.PrintInfo.GetColumnFooterPrinted(sheetView.ColumnFooterVisible))
        {
            sheetView.PrintInfo.footCornerRect.Height = 0;
            for (int i = 0; i < sheetView.ColumnFooterRowCount; i++)
            {
                float subHeight = ((sheetView.ColumnFooterRowAxisModel.GetVisible(i) ? sheetView.ColumnFooterRowAxisModel.GetSize(i) : 0) * printCalcZoom);
                sheetView.PrintInfo.footCornerRect.Height = sheetView.PrintInfo.footCornerRect.Height + subHeight;
            }
        }

        // The view width starts as the full print width minus the frozen columns; the row header
        // width is taken off only when row headers print.
        sheetView.PrintInfo.viewRect.Width = printRect.Width - sheetView.PrintInfo.frozenWidth;
        if (sheetView.PrintInfo.GetRowHeaderPrinted(sheetView.RowHeaderVisible))
        {
            sheetView.PrintInfo.viewRect.X = sheetView.PrintInfo.viewRect.X + sheetView.PrintInfo.rowHeadRect.Width;
            sheetView.PrintInfo.frozenX = sheetView.PrintInfo.frozenX + Convert.ToInt32(sheetView.PrintInfo.rowHeadRect.Width);
            sheetView.PrintInfo.viewRect.Width = sheetView.PrintInfo.viewRect.Width - sheetView.PrintInfo.rowHeadRect.Width;
        }

        // The footer band sits just below the view, plus Margin.Footer when a footer is set. It is
        // placed before the title offset, which moves the view's top edge but not its bottom.
        sheetView.PrintInfo.footRect.Y = sheetView.PrintInfo.viewRect.Y + sheetView.PrintInfo.viewRect.Height + ((sheetView.PrintInfo.Footer == null) ? 0 : sheetView.PrintInfo.Margin.Footer);
        // Row headers run alongside both the frozen rows and the view, and the column headers
        // shift right past the row header column.
        if (sheetView.PrintInfo.GetRowHeaderPrinted(sheetView.RowHeaderVisible))
        {
            sheetView.PrintInfo.rowHeadRect.Height = sheetView.PrintInfo.viewRect.Height + sheetView.PrintInfo.frozenHeight;
            sheetView.PrintInfo.colHeadRect.X = sheetView.PrintInfo.colHeadRect.X + sheetView.PrintInfo.rowHeadRect.Width;
        }

        if (sheetView.PrintInfo.GetColumnHeaderPrinted(sheetView.ColumnHeaderVisible))
        {
            sheetView.PrintInfo.colHeadRect.Width = sheetView.PrintInfo.viewRect.Width + sheetView.PrintInfo.frozenWidth;
            sheetView.PrintInfo.rowHeadRect.Y = sheetView.PrintInfo.rowHeadRect.Y + sheetView.PrintInfo.colHeadRect.Height;
        }

        // The top-left corner sits under the page header, sized by the row header width and the
        // column header height whether or not those headers print.
        sheetView.PrintInfo.cornerRect.X = sheetView.PrintInfo.headRect.X;
        sheetView.PrintInfo.cornerRect.Y = sheetView.PrintInfo.headRect.Y + sheetView.PrintInfo.headRect.Height;
        sheetView.PrintInfo.cornerRect.Width = sheetView.PrintInfo.rowHeadRect.Width;
        sheetView.PrintInfo.cornerRect.Height = sheetView.PrintInfo.colHeadRect.Height;
        // The column footer strip lines up horizontally with the view and its corner with the row
        // headers; its Y is not set here.
        if (sheetView.PrintInfo.GetColumnFooterPrinted(sheetView.ColumnFooterVisible))
        {
            sheetView.PrintInfo.footCornerRect.X = sheetView.PrintInfo.cornerRect.X;
            sheetView.PrintInfo.footCornerRect.Width = sheetView.PrintInfo.cornerRect.Width;
            sheetView.PrintInfo.colFootRect.X = sheetView.PrintInfo.viewRect.X;
            sheetView.PrintInfo.colFootRect.Width = sheetView.PrintInfo.viewRect.Width;
            sheetView.PrintInfo.colFootRect.Height = sheetView.PrintInfo.footCornerRect.Height;
        }
        // The sheet title height moves the corner, column headers, view, row headers and frozenY
        // down, truncated to an int for frozenY. View and row header heights shrink by the same
        // amount, so their bottoms stay fixed, while the header and footer bands do not move.
        float titleHeight = GetTitleHeight(sheetView);
        sheetView.PrintInfo.cornerRect.Y = sheetView.PrintInfo.cornerRect.Y + titleHeight;
        sheetView.PrintInfo.colHeadRect.Y = sheetView.PrintInfo.colHeadRect.Y + titleHeight;
        sheetView.PrintInfo.viewRect.Y = sheetView.PrintInfo.viewRect.Y + titleHeight;
        sheetView.PrintInfo.viewRect.Height = sheetView.PrintInfo.viewRect.Height - titleHeight;
        sheetView.PrintInfo.rowHeadRect.Y = sheetView.PrintInfo.rowHeadRect.Y + titleHeight;
        sheetView.PrintInfo.rowHeadRect.Height = sheetView.PrintInfo.rowHeadRect.Height - titleHeight;
        sheetView.PrintInfo.frozenY = sheetView.PrintInfo.frozenY + (int)titleHeight;
    }

    /// <summary>
    /// Gets the non empty column count.
    /// </summary>
    /// <param name="sheet">The sheet.</param>
    /// <param name="startRow">The start row.</param>
    /// <param name="endRow">The end row.</param>
    /// <returns></returns>
    private int GetNonEmptyColumnCount(SheetView sheet, int startRow, int endRow)
    {
        // The cast requires DataModel to implement INonEmptyCells, which callers check first. A
        // count of zero or less is returned unchanged.
        int nValue = ((INonEmptyCells)sheet.DataModel).NonEmptyColumnCount;
        if (nValue <= 0)
        {
            return nValue;
        }

        // When the requested rows are not exactly 0 to NonEmptyRowCount, trailing columns are
        // dropped from the right. A column is dropped if it has no non-null value in rows startRow
        // through endRow inclusive, and the scan stops at the first column that has one. If every
        // column is empty in that band, nValue ends at 0 and the method returns 0.
        if (startRow != 0 || endRow != ((INonEmptyCells)sheet.DataModel).NonEmptyRowCount)
        {
            bool bIsEmpty = false;
            for (int i = nValue - 1; i >= 0; i--)
            {
                for (int j = startRow; j <= endRow; j++)
                {
                    if (sheet.DataModel.GetValue(j, i) != null)
                    {
                        bIsEmpty = true;
                        break;
                    }
                }
                if (bIsEmpty)
                {
                    break;
                }
                nValue--;
            }
        }

        // Model columns can sit at other positions in the view, so the result is one past the
        // highest view column that any of the first nValue model columns maps to, and never less
        // than nValue. Example: nValue 3 with model column 1 shown at view column 5 returns 6.
        int nMaxValue = nValue - 1;
        int nViewCol = -1;
        for (int i = 0; i < nValue; i++)
        {
            nViewCol = sheet.GetViewColumnFromModelColumn(i);
            if (nViewCol > nMaxValue)
            {
                nMaxValue = nViewCol;
            }
        }
        return nMaxValue + 1;
    }

    /// <summary>
    /// Calculates the range.
    /// </summary>
    /// <param name="g">The graphics.</param>
    /// <param name="sheetView">The sheet view.</param>
    private void CalcRange(Graphics g, SheetView sheetView)
    {
        int frozenCols = sheetView.FrozenColumnCount;
        int frozenRows = sheetView.FrozenRowCount;
        int colCount = sheetView.ColumnCount;
        int rowCount = sheetView.RowCount;

        // fix them in case they are bigger than actual rows and columns.
        frozenCols = Math.Min(frozenCols, colCount);
        frozenRows = Math.Min(frozenRows, rowCount);
        // page is reset to zero unless a page range sets a starting page below.
        sheetView.PrintInfo.page = 0;
        // For a cell range, -1 in ColStart, ColEnd, RowStart or RowEnd means the sheet's first or
        // last index, and an end before its start falls back to the last index. The start is then
        // raised past the frozen columns and rows. Example: ColStart 2, ColEnd -1, 3 frozen
        // columns and 10 columns give col1 3 and col2 9.
        if (sheetView.PrintInfo.PrintType == PrintType.CellRange)
        {
            int cCol = ((sheetView.PrintInfo.ColEnd == -1) ? colCount - 1 : sheetView.PrintInfo.ColEnd);
            int sCol = ((sheetView.PrintInfo.ColStart == -1) ? 0 : sheetView.PrintInfo.ColStart);
            int cRow = ((sheetView.PrintInfo.RowEnd == -1) ? rowCount - 1 : sheetView.PrintInfo.RowEnd);
            int sRow = ((sheetView.PrintInfo.RowStart == -1) ? 0 : sheetView.PrintInfo.RowStart);
            sheetView.PrintInfo.col1 = Math.Max(frozenCols, sCol);
            sheetView.PrintInfo.row1 = Math.Max(frozenRows, sRow);
            sheetView.PrintInfo.col2 = Math.Min(colCount - 1, ((cCol >= sCol) ? cCol : colCount - 1));
            sheetView.PrintInfo.row2 = Math.Min(rowCount - 1, ((cRow >= sRow) ? cRow : rowCount - 1));

            // colMax and rowMax are exclusive bounds, one past col2 and row2. They are widened or
            // trimmed only when the data model implements INonEmptyCells; otherwise col2 and row2
            // come out unchanged.
            int colMax = sheetView.PrintInfo.col2 + 1;
            int rowMax = sheetView.PrintInfo.row2 + 1;
            if (sheetView.DataModel is INonEmptyCells)
            {
                int rRow = sheetView.PrintInfo.row1;
                int sRow1 = sheetView.PrintInfo.row2;
                int sCol2 = sheetView.PrintInfo.col1;
                int cCol2 = sheetView.PrintInfo.col2;
                // A new span model collects the auto-merged runs found in the print block. It is
                // filled only when the sheet is Visible and is used here only to widen the bounds.
                ISheetSpanModel MergeSpanModel = new DefaultSheetSpanModel();
                if (sheetView.Visible)
                {
                    FindAutoMergeRowBase(sheetView, MergeSpanModel, rRow, sCol2, sRow1, cCol2);
                    FindAutoMergeColBase(sheetView, MergeSpanModel, rRow, sCol2, sRow1, cCol2);
                }
                // Any cell span that touches the area from 0,0 to the bounds pushes the bounds out
                // to its far edge, so a span is not cut at the edge of the block. Example: col2 4
                // gives colMax 5; a span at column 3 covering 4 columns raises colMax to 7, so
                // col2 ends as 6.
                IEnumerator enSpaningCells = sheetView.SpanModel.GetEnumerator(0, 0, rowMax, colMax);
                while (enSpaningCells.MoveNext())
                {
                    CellRange range = (CellRange)enSpaningCells.Current;
                    if (range.Intersects(0, 0, rowMax, colMax))
                    {
                        colMax = Math.Max((range.Column + range.ColumnCount), colMax);
                        rowMax = Math.Max((range.Row + range.RowCount), rowMax);
                    }
                }
                // Auto-merged blocks are checked after the cell spans, against bounds the spans
                // may already have widened.
                IEnumerator enMergeSpaningCells = MergeSpanModel.GetEnumerator(0, 0, rowMax, colMax);
                while (enMergeSpaningCells.MoveNext())
                {
                    CellRange range = (CellRange)enMergeSpaningCells.Current;
                    if (range.Intersects(0, 0, rowMax, colMax))
                    {
                        colMax = Math.Max((range.Column + range.ColumnCount), colMax);
                        rowMax = Math.Max((range.Row + range.RowCount), rowMax);
                    }
                }
                // With UseMax the bounds are cut back to the populated data: rows to
                // NonEmptyRowCount, and columns to GetNonEmptyColumnCount over rows row1 through
                // that count.
                if (sheetView.PrintInfo.UseMax)
                {
                    int MaxRow = ((INonEmptyCells)sheetView.DataModel).NonEmptyRowCount;
                    int nMaxCol = GetNonEmptyColumnCount(sheetView, rRow, MaxRow);
                    // When RowIndexes is set, the row limit becomes one past the last position in
                    // it whose model row, through GetModelRowFromViewRow, is below the non-empty
                    // row count. Columns are handled the same way through ColumnIndexes.
                    if (sheetView.RowIndexes != null)
                    {
                        for (int i = sheetView.RowIndexes.DataLength - 1; i >= 0; i--)
                        {
                            if (sheetView.GetModelRowFromViewRow(Convert.ToInt32(sheetView.RowIndexes[i])) < MaxRow)
                            {
                                MaxRow = i + 1;
                                break;
                            }
                        }
                    }
                    if (sheetView.ColumnIndexes != null)
                    {
                        for (int i = sheetView.ColumnIndexes.DataLength - 1; i >= 0; i--)
                        {
                            if (sheetView.GetModelColumnFromViewColumn(Convert.ToInt32(sheetView.ColumnIndexes[i])) < nMaxCol)
                            {
                                nMaxCol = i + 1;
                                break;
                            }
                        }
                    }
                    // These checks only lower the bounds, so UseMax can shrink the widened block
                    // but never extend it.
                    if (colMax > nMaxCol)
                    {
                        colMax = nMaxCol;
                    }
                    if (rowMax > MaxRow)
                    {
                        rowMax = MaxRow;
                    }
                }
            }

            // The exclusive bounds are turned back into inclusive last indexes.
            sheetView.PrintInfo.col2 = colMax - 1;
            sheetView.PrintInfo.row2 = rowMax - 1;
        }
        else if (sheetView.PrintInfo.PrintType == PrintType.CurrentPage)
        {
            // Current page printing starts at column 0 and at the TopRow of the spread's active
            // sheet, not of the sheetView argument, and runs to the last row and column.
            sheetView.PrintInfo.col1 = GetViewportLeftColumn(0);
            sheetView.PrintInfo.row1 = GetViewportTopRow(0);
            sheetView.PrintInfo.col2 = colCount - 1;
            sheetView.PrintInfo.row2 = rowCount - 1;
        }
        else
        {
            // All other print types start after the frozen rows and columns and run to the end of
            // the sheet. For a page range, PageStart is one-based and is stored zero-based in
            // page, and a value of 0 or less means the first page.
            sheetView.PrintInfo.col1 = frozenCols;
            sheetView.PrintInfo.row1 = frozenRows;
            sheetView.PrintInfo.col2 = colCount - 1;
            sheetView.PrintInfo.row2 = rowCount - 1;
            if (sheetView.PrintInfo.PrintType == PrintType.PageRange)
            {
                sheetView.PrintInfo.page = ((sheetView.PrintInfo.PageStart <= 0) ? 0 : sheetView.PrintInfo.PageStart - 1);
            }
        }
        // Outside cell-range printing, UseMax caps col2 and row2 at the populated data, widened by
        // any span or auto-merged block that reaches into it. A data model without INonEmptyCells
        // is capped at its own ColumnCount and RowCount.
        if (sheetView.PrintInfo.UseMax && sheetView.PrintInfo.PrintType != PrintType.CellRange)
        {
            int nMaxCol;
            int MaxRow;
            if (sheetView.DataModel is INonEmptyCells)
            {
                int rRow1 = sheetView.PrintInfo.row1;
                int sRow2 = sheetView.PrintInfo.row2;
                int sCol2 = sheetView.PrintInfo.col1;
                int cCol2 = sheetView.PrintInfo.col2;
                ISheetSpanModel MergeSpanModel = new DefaultSheetSpanModel();
                if (sheetView.Visible)
                {
                    FindAutoMergeRowBase(sheetView, MergeSpanModel, rRow1, sCol2, sRow2, cCol2);
                    FindAutoMergeColBase(sheetView, MergeSpanModel, rRow1, sCol2, sRow2, cCol2);
                }
                MaxRow = ((INonEmptyCells)sheetView.DataModel).NonEmptyRowCount;
                nMaxCol = GetNonEmptyColumnCount(sheetView, rRow1, MaxRow);
                // Unlike the cell-range branch, empty RowIndexes and ColumnIndexes are skipped,
                // and spans are applied after the index scans, so a span can lift the limit past
                // the trimmed count.
                if (sheetView.RowIndexes != null && sheetView.RowIndexes.DataLength != 0)
                {
                    for (int i = sheetView.RowIndexes.Length - 1; i >= 0; i--)
                    {
                        if (sheetView.GetModelRowFromViewRow(Convert.ToInt32(sheetView.RowIndexes[i])) < MaxRow)
                        {
                            MaxRow = i + 1;
                            break;
                        }
                    }
                }
                if (sheetView.ColumnIndexes != null && sheetView.ColumnIndexes.DataLength != 0)
                {
                    for (int i = sheetView.ColumnIndexes.Length - 1; i >= 0; i--)
                    {
                        if (sheetView.GetModelColumnFromViewColumn(Convert.ToInt32(sheetView.ColumnIndexes[i])) < nMaxCol)
                        {
                            nMaxCol = i + 1;
                            break;
                        }
                    }
                }
                IEnumerator enSpaningCells = sheetView.SpanModel.GetEnumerator(0, 0, MaxRow, nMaxCol);
                while (enSpaningCells.MoveNext())
                {
                    CellRange range = (CellRange)enSpaningCells.Current;
                    if (range.Intersects(0, 0, MaxRow, nMaxCol))
                    {
                        nMaxCol = Math.Max((range.Column + range.ColumnCount), nMaxCol);
                        MaxRow = Math.Max((range.Row + range.RowCount), MaxRow);
                    }
                }
                IEnumerator enMergeSpaningCells = MergeSpanModel.GetEnumerator(0, 0, MaxRow, nMaxCol);
                while (enMergeSpaningCells.MoveNext())
                {
                    CellRange range = (CellRange)enMergeSpaningCells.Current;
                    if (range.Intersects(0, 0, MaxRow, nMaxCol))
                    {
                        nMaxCol = Math.Max((range.Column + range.ColumnCount), nMaxCol);
                        MaxRow = Math.Max((range.Row + range.RowCount), MaxRow);
                    }
                }
            }
            else
            {
                nMaxCol = sheetView.DataModel.ColumnCount;
                MaxRow = sheetView.DataModel.RowCount;
            }
            // Math.Min means the limit can only pull col2 and row2 in. Example: col2 19 with 8
            // populated columns becomes 7.
            sheetView.PrintInfo.col2 = Math.Min(sheetView.PrintInfo.col2, nMaxCol - 1);
            
            sheetView.PrintInfo.row2 = Math.Min(sheetView.PrintInfo.row2, MaxRow - 1);
        }
        // The starting column and row are saved because CalcPagesRight and CalcPagesDown advance
        // col1 and row1 while paging and restore them from these copies.
        sheetView.PrintInfo.tempcol1 = sheetView.PrintInfo.col1;
        sheetView.PrintInfo.temprow1 = sheetView.PrintInfo.row1;

    }

    #region Page Count calculation

    /// <summary>
    /// Calculates the pages.
    /// </summary>
    /// <param name="g">The graphics.</param>
    /// <param name="sheetView">The sheet view.</param>
    /// <returns></returns>
    private bool CalcPages(Graphics g, SheetView sheetView)
    {
        // Both page counters are cleared and a new PageLayoutModel replaces any earlier one, so
        // each call rebuilds the page list from scratch.
        sheetView.PrintInfo.currentPagesTall = 0;
        sheetView.PrintInfo.currentPagesWide = 0;
        // A PageOrder of 0 is handled as 1. With 2, rows form the outer loop, and each band of
        // rows is split across the columns before moving down. Any other value makes columns the
        // outer loop, so each band of columns is split down the rows first.
        int nOrder = (int)sheetView.PrintInfo.PageOrder;
        if (nOrder == 0)
        {
            nOrder = 1;
        }

        sheetView.PrintInfo.pageLayoutModel = new PageLayoutModel();
        if (nOrder == 2)
        {
            CalcPagesDown(g, sheetView, nOrder, -1, -1);
        }
        else
        {
            CalcPagesRight(g, sheetView, nOrder, -1, -1);
        }
        // see if we are using Best Fit
        if (sheetView.PrintInfo.currentPagesTall > sheetView.PrintInfo.SmartPrintPagesTall || sheetView.PrintInfo.currentPagesWide > sheetView.PrintInfo.SmartPrintPagesWide)
        {
            // Returns false when the layout needs more pages tall or wide than SmartPrintPagesTall
            // or SmartPrintPagesWide allow. The inner loop resets its counter on every call, so
            // its count here is the one from the last outer band.
            return false;
        }

        return true;
    }

    /// <summary>
    /// Calculates the pages down.
    /// </summary>
    /// <param name="g">The graphics.</param>
    /// <param name="sheetView">The sheet view.</param>
    /// <param name="nPageOrder">The page order.</param>
    /// <param name="colLast">The col last.</param>
    /// <param name="rowLast">The row last.</param>
    /// <returns></returns>
    private bool CalcPagesDown(Graphics g, SheetView sheetView, int nPageOrder, int colLast, int rowLast)
    {
        int row2;
        bool result = true;
        // The tall count restarts at zero on every call, including each call made from
        // CalcPagesRight.
        sheetView.PrintInfo.currentPagesTall = 0;
        do
        {
            // CalcVPage returns the last row that fits from row1, which is then capped at the
            // range end and at the sheet's last row. A result below row1 means nothing more fits,
            // and the loop stops.
            row2 = CalcVPage(g, sheetView);
            row2 = Math.Min(row2, sheetView.PrintInfo.row2);
            row2 = Math.Min(row2, sheetView.RowCount - 1);
            if (sheetView.PrintInfo.row1 > row2)
            {
                break;
            }
            // As the outer loop (order 2), each row band is paged across by CalcPagesRight with
            // the band's last row. As the inner loop, the band becomes one page that ends at
            // colLast, the column band chosen by the caller.
            if (nPageOrder == 2)
            {
                result = CalcPagesRight(g, sheetView, nPageOrder, colLast, row2);
            }
            else
            {
                result = CalcPage(sheetView, colLast, row2);
            }
            // The next band starts after this one; the loop ends when CalcPage reports an empty
            // range or the rows run out.
            sheetView.PrintInfo.row1 = row2 + 1;
            sheetView.PrintInfo.currentPagesTall++;
        }
        while (result && sheetView.PrintInfo.row1 <= sheetView.PrintInfo.row2);
        // row1 goes back to the saved start, so that when this is the inner loop the next column
        // band pages from the top again.
        sheetView.PrintInfo.row1 = sheetView.PrintInfo.temprow1;
        return result;
    }

    /// <summary>
    /// Calculates the pages right.
    /// </summary>
    /// <param name="g">The g.</param>
    /// <param name="sheetView">The sheet view.</param>
    /// <param name="nPageOrder">The n page order.</param>
    /// <param name="colLast">The col last.</param>
    /// <param name="rowLast">The row last.</param>
    /// <returns></returns>
    private bool CalcPagesRight(Graphics g, SheetView sheetView, int nPageOrder, int colLast, int rowLast)
    {
        int col2;
        bool result = true;
        // The wide count restarts at zero on every call, including each call made from
        // CalcPagesDown.
        sheetView.PrintInfo.currentPagesWide = 0;
        do
        {
            // CalcHPage returns the last column that fits from col1, which is then capped at the
            // range end and the sheet's last column. A result below col1 ends the loop.
            col2 = CalcHPage(g, sheetView);
            col2 = Math.Min(col2, sheetView.PrintInfo.col2);
            col2 = Math.Min(col2, sheetView.ColumnCount - 1);
            if (sheetView.PrintInfo.col1 > col2)
            {
                break;
            }
            // For any order other than 2 this is the outer loop, and each column band is paged
            // downward. For order 2 it is the inner loop, and the band becomes one page ending at
            // rowLast.
            if (nPageOrder != 2)
            {
                result = CalcPagesDown(g, sheetView, nPageOrder, col2, rowLast);
            }
            else
            {
                result = CalcPage(sheetView, col2, rowLast);
            }
            // The next band starts after this one; the loop stops when CalcPage reports an empty
            // range or the columns run out.
            sheetView.PrintInfo.col1 = col2 + 1;
            sheetView.PrintInfo.currentPagesWide++;
        }
        while (result && ((sheetView.PrintInfo.col1 <= sheetView.PrintInfo.col2)));
        // col1 goes back to the saved start, so the next row band, when this is the inner loop,
        // begins at the first column again.
        sheetView.PrintInfo.col1 = sheetView.PrintInfo.tempcol1;
        return result;
    }

    /// <summary>
    /// Calculates the vertical pages.
    /// </summary>
    /// <param name="g">The g.</param>
    /// <param name="sheetView">The sheet view.</param>
    /// <returns></returns>
    private int CalcVPage(Graphics g, SheetView sheetView)
    {
        // Fills one page downward from row1 inside viewRect, with pos as the running bottom edge
        // and pageHeight as the content height. It returns the last row index that fits and stores
        // pageHeight on PrintInfo for CalcPage.
        float pHeight = sheetView.PrintInfo.viewRect.Bottom;
        float pos = sheetView.PrintInfo.viewRect.Y;
        int nRow = sheetView.PrintInfo.row1;
        float height = 0;
        float pageHeight = 0;
        // Repeated rows from RepeatRowStart to RepeatRowEnd take space at the top of the page only
        // when row1 lies past both RepeatRowStart and the frozen rows. Their heights follow
        // BestFitRows alone.
        if (sheetView.PrintInfo.RepeatRowStart != -1 && nRow > Math.Max(sheetView.PrintInfo.RepeatRowStart, sheetView.FrozenRowCount))
        {
            for (int rr = sheetView.PrintInfo.RepeatRowStart; rr <= sheetView.PrintInfo.RepeatRowEnd; rr++)
            {
                if (sheetView.PrintInfo.BestFitRows)
                    height = ((sheetView.GetRowVisible(rr) ? GetPreferredPrintRowHeight(sheetView, g, rr) * printCalcZoom : 0));
                else
                    height = ((sheetView.GetRowVisible(rr) ? sheetView.RowAxisModel.GetSize(rr) * printCalcZoom : 0));

                pos = pos + height;
                pageHeight = pageHeight + height;
            }
        }
        // bReachMax ends the loop after a row taller than the whole view; that row is clipped to
        // the view height so it still fits on a page of its own.
        bool bReachMax = false;
        while (pos <= pHeight && nRow <= sheetView.PrintInfo.row2 && !bReachMax)
        {
            if (sheetView.PrintInfo.BestFitRows)
                height = ((sheetView.GetRowVisible(nRow) ? GetPreferredPrintRowHeight(sheetView, g, nRow) * printCalcZoom : 0));
            else
                height = ((sheetView.GetRowVisible(nRow) ? sheetView.RowAxisModel.GetSize(nRow) * printCalcZoom : 0));

            if (height > sheetView.PrintInfo.viewRect.Height)
            {
                height = (float)sheetView.PrintInfo.viewRect.Height;
                bReachMax = true;
            }
            // With ShowColumnFooterEachPage, if this row plus the column footer would pass the
            // bottom, the footer height is reserved and the page ends before this row; on the
            // range's last row the footer height is added as well. Otherwise the footer prints
            // once, and if the last row plus the footer does not fit, that row is left for the
            // next page.
            if (sheetView.PrintInfo.GetColumnFooterPrinted(sheetView.ColumnFooterVisible))
            {
                if (sheetView.PrintInfo.ShowColumnFooterEachPage)
                {
                    if (pos + height + sheetView.PrintInfo.colFootRect.Height > pHeight)
                    {
                        pos = pos + sheetView.PrintInfo.colFootRect.Height;
                        pageHeight = pageHeight + sheetView.PrintInfo.colFootRect.Height;
                        break;
                    }
                    if (nRow == sheetView.PrintInfo.row2)
                    {
                        pos = pos + sheetView.PrintInfo.colFootRect.Height;
                        pageHeight = pageHeight + sheetView.PrintInfo.colFootRect.Height;
                    }
                }
                else if (((pos + height) + sheetView.PrintInfo.colFootRect.Height) > pHeight)
                {
                    if (nRow == sheetView.PrintInfo.row2)
                    {
                        break;
                    }
                }
            }
            pos = pos + height;
            pageHeight = pageHeight + height;
            nRow++;
        }
        // The loop adds one row past the bottom before its test fails, so an overshoot takes that
        // row's height back and steps nRow back. Example: view Y 100 and height 300, rows of 120
        // from row 5: pos goes 220, 340, 460 and nRow reaches 8. Since 460 exceeds 400, pageHeight
        // drops from 360 to 240 and row 6 is returned.
        if (pos > ((sheetView.PrintInfo.viewRect.Y) + (sheetView.PrintInfo.viewRect.Height)))
        {
            pageHeight -= height;
            nRow--;
        }
        sheetView.PrintInfo.pageHeight = pageHeight;
        // nRow is one past the last fitting row, hence the minus one.
        return (nRow - 1);
    }

    /// <summary>
    /// Calculates the horizontal pages.
    /// </summary>
    /// <param name="g">The g.</param>
    /// <param name="sheetView">The sheet view.</param>
    /// <returns></returns>
    private int CalcHPage(Graphics g, SheetView sheetView)
    {
        // Uses the same walk as CalcVPage, but across columns inside viewRect and without the
        // column footer step. It returns the last fitting column and stores pageWidth for
        // CalcPage.
        float pWidth = sheetView.PrintInfo.viewRect.Right;
        float pos = sheetView.PrintInfo.viewRect.X;
        int nCol = sheetView.PrintInfo.col1;
        float width = 0;
        float pageWidth = 0;
        // Repeated columns are counted only when col1 lies past both RepeatColStart and the frozen
        // columns. They are sized by BestFitCols alone, while the scrolling columns also honour
        // useBestFitCols.
        if (sheetView.PrintInfo.RepeatColStart != -1 && nCol > Math.Max(sheetView.PrintInfo.RepeatColStart, sheetView.FrozenColumnCount))
        {
            for (int cc = sheetView.PrintInfo.RepeatColStart; cc <= sheetView.PrintInfo.RepeatColEnd; cc++)
            {
                if (sheetView.PrintInfo.BestFitCols)
                    width = sheetView.GetColumnVisible(cc) ? GetPreferredPrintColumnWidth(sheetView, g, cc) * printCalcZoom : 0;
                else
                    width = ((sheetView.GetColumnVisible(cc) ? sheetView.ColumnAxisModel.GetSize(cc) * printCalcZoom : 0));

                pos = pos + width;
                pageWidth = pageWidth + width;
            }
        }
        bool bReachMax = false;
        while (pos <= pWidth && nCol <= sheetView.PrintInfo.col2 && !bReachMax)
        {
            if (sheetView.PrintInfo.BestFitCols || sheetView.PrintInfo.useBestFitCols)
                width = sheetView.GetColumnVisible(nCol) ? GetPreferredPrintColumnWidth(sheetView, g, nCol) * printCalcZoom : 0;
            else
                width = (sheetView.GetColumnVisible(nCol) ? sheetView.ColumnAxisModel.GetSize(nCol) * printCalcZoom : 0);

            // A column wider than the view is clipped to the view width and ends the page, so it
            // gets a page to itself.
            if (width > sheetView.PrintInfo.viewRect.Width)
            {
                width = (float)sheetView.PrintInfo.viewRect.Width;
                bReachMax = true;
            }
            pos = pos + width;
            pageWidth = pageWidth + width;
            nCol++;
        }
        // This takes back the column that crossed the right edge. Example: columns 200 wide in a
        // view from X 0 to 500, starting at col1 0: pos reaches 600 after three columns, so column
        // 1 is returned with pageWidth 400.
        if (pos > ((sheetView.PrintInfo.viewRect.X) + (sheetView.PrintInfo.viewRect.Width)))
        {
            nCol--;
            pageWidth -= width;
        }
        sheetView.PrintInfo.pageWidth = pageWidth;
        return (nCol - 1);
    }

    /// <summary>
    /// Calculates the page.
    /// </summary>
    /// <param name="sheetView">The sheet view.</param>
    /// <param name="colLast">The col last.</param>
    /// <param name="rowLast">The row last.</param>
    /// <returns></returns>
    private bool CalcPage(SheetView sheetView, int colLast, int rowLast)
    {
        // Records one page from the current row1 and col1 to the given last row and column, with
        // the width and height last stored by CalcHPage and CalcVPage. An empty current range adds
        // nothing and returns false, which stops both paging loops.
        bool result = true;
        if (sheetView.PrintInfo.col1 <= sheetView.PrintInfo.col2 && sheetView.PrintInfo.row1 <= sheetView.PrintInfo.row2)
        {
            sheetView.PrintInfo.pageLayoutModel.Add(
                new PageLayout(sheetView.PrintInfo.row1, sheetView.PrintInfo.col1, rowLast, colLast, sheetView.PrintInfo.pageWidth, sheetView.PrintInfo.pageHeight));
        }
        else
        {
            result = false;
        }
        return result;
    }

    /// <summary>
    /// Returns topRow on Viewport coordinates
    /// </summary>
    /// <param name="p"></param>
    /// <returns></returns>
    private int GetViewportTopRow(int p)
    {
        // The argument is not used; the row comes from the spread's active sheet.
        return spread.ActiveSheetView.TopRow;
    }

    /// <summary>
    /// Returns leftCol on Viewport coordinates
    /// </summary>
    /// <param name="p"></param>
    /// <returns></returns>
    private int GetViewportLeftColumn(int p)
    {
        // Returns column 0 whatever the argument.
        return 0;
    }
    #endregion
    #endregion
    #region Internal API

    /// <summary>
    /// Finds vertical auto-merge runs. In each column from leftColumn to rightColumn whose merge
    /// policy is not None, consecutive rows with the same non-empty text are added to mergeModel as
    /// one-column blocks. Cells already covered by a sheet span or an earlier block are not merged
    /// again.
    /// </summary>
    internal static void FindAutoMergeColBase(SheetView sheetView, ISheetSpanModel mergeModel, int topRow, int leftColumn, int bottomRow, int rightColumn)
    {
        // leftColumn first moves left past columns whose policy is neither None nor Always, such
        // as Restricted, stopping at column 0 at most. This way the left neighbours' runs, which a
        // Restricted column depends on, are computed first.
        for (; leftColumn > 0; leftColumn--)
        {
            MergePolicy policy = sheetView.ColumnAxisModel.GetMergePolicy(sheetView.GetModelColumnFromViewColumn(leftColumn));
            if (policy == MergePolicy.None || policy == MergePolicy.Always)
            {
                break;
            }
        }
        for (int j = leftColumn; j <= rightColumn; j++)
        {
            MergePolicy policy = sheetView.ColumnAxisModel.GetMergePolicy(sheetView.GetModelColumnFromViewColumn(j));
            if (policy != MergePolicy.None)
            {
                // If the top cell has text, k walks upward while the cell above holds the same
                // non-empty text and, for columns past 0, lies in no span or merge block. A run
                // that begins above topRow is therefore merged from its first row.
                int k = topRow;
                string s = sheetView.GetText(topRow, j);
                if ((s != null) && (s.Length > 0))
                {
                    k = topRow;
                    for (; k > 0; k--)
                    {
                        string text;
                        text = sheetView.GetText(k - 1, j);
                        if (text == null || text.Length == 0 || !s.Equals(text))
                        {
                            break;
                        }
                        if (j > 0)
                        {
                            CellRange range = sheetView.SpanModel.Find(k - 1, j);
                            if (range == null)
                            {
                                range = mergeModel.Find(k - 1, j);
                            }
                            if (range != null)
                            {
                                break;
                            }
                        }
                    }
                }
                int count = 0;
                // k advances by count + 1, skipping the rows just merged. Cells inside an existing
                // block, empty cells and Restricted cells with no block to their left advance by
                // one.
                for (; k <= bottomRow; k += count + 1)
                {
                    CellRange range1 = sheetView.SpanModel.Find(k, j);
                    if (range1 == null)
                    {
                        range1 = mergeModel.Find(k, j);
                    }
                    if (range1 != null)
                    {
                        count = 0;
                    }
                    else
                    {
                        s = sheetView.GetText(k, j);
                        if ((s == null) || (s.Length == 0))
                        {
                            count = 0;
                        }
                        else
                        {
                            // Under Restricted, a run may start only where the column to the left
                            // already has a merge block at row k. It stops as soon as the next row
                            // falls outside that same block, so merges never cross the left
                            // column's block boundaries.
                            if ((policy == MergePolicy.Restricted) && (j > 0))
                            {
                                range1 = mergeModel.Find(k, j - 1);
                                if (range1 == null)
                                {
                                    count = 0;
                                    continue;
                                }
                            }
                            CellRange range2 = null;
                            // count is how many following rows repeat the text. It stops at the
                            // sheet's last row, at an empty or different cell, or at a cell
                            // already in a span or merge block.
                            for (count = 0; (k + count) + 1 < sheetView.RowCount; count++)
                            {
                                string s2 = sheetView.GetText((k + count) + 1, j);
                                if (s2 == null || s2.Length == 0 || !s.Equals(s2))
                                {
                                    break;
                                }
                                if ((j >= 0))
                                {
                                    range2 = sheetView.SpanModel.Find((k + count) + 1, j);
                                    if (range2 == null)
                                    {
                                        range2 = mergeModel.Find((k + count) + 1, j);
                                    }
                                    if (range2 != null)
                                    {
                                        break;
                                    }
                                }
                                if ((policy == MergePolicy.Restricted) && (j > 0))
                                {
                                    range2 = mergeModel.Find((k + count) + 1, j - 1);
                                    if (range2 == null || range1 == null || !range2.Equals(range1))
                                    {
                                        break;
                                    }
                                }

                            }
                            // Only runs of two or more rows are recorded. Example: texts A, A, A,
                            // B from row 0 give a three-row block at row 0; k then jumps to row 3,
                            // where the single B is not merged.
                            if (count > 0)
                            {
                                mergeModel.Add(k, j, count + 1, 1);
                            }
                        }
                    }
                }
            }
        }
    }


    /// <summary>
    /// Passes its arguments unchanged to FindAutoMergeColBase.
    /// </summary>
    internal static void FindAutoMergeCol(SheetView sheetView, ISheetSpanModel mergeModel, int topRow, int leftColumn, int bottomRow, int rightColumn)
    {
        FindAutoMergeColBase(sheetView, mergeModel, topRow, leftColumn, bottomRow, rightColumn);
    }
    #endregion
    }
}
