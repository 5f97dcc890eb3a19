/*
 * Lays out and draws one PDF page of a sheet. PrintPdfPage draws the page header and footer and
 * the background. It then calls SpreadViewPrint and the title, and finally advances
 * sheetView.PrintInfo.page, which every other step uses to index pageLayoutModel, so each page
 * must finish before the counter moves on. SpreadViewPrint stores the centering offsets in
 * PrintInfo. It then prints the corner, the frozen and scrolling parts of the column and row
 * headers, and up to four viewports, and draws the collected notes last. The layout builders turn
 * span models, auto-merge ranges, column-footer spans and group rows into CellLayout rectangles
 * positioned relative to the first row and column layout.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Security;
using FarPoint.Web.Spread.Model;
using FarPoint.Web.Spread.Renderer;
using FarPoint.PDF;
using FarPoint.Web.Spread;
namespace FarPoint.Web.Spread
{
    internal partial class PdfExport
    {
        /// <summary>
        /// Builds the cell layouts for one print viewport from the span model, the auto-merge
        /// ranges, the column footer spans and the group rows. Positions are offsets from the X of
        /// the first column layout and the Y of the first row layout, so a span that starts before
        /// the viewport gets a smaller or negative coordinate. When i or j is -1, every row or
        /// column between the viewport start and a span start counts toward its position, whatever
        /// the page start. The result is empty when either layout model is empty.
        /// </summary>
        private  CellLayoutModel CreatePrintViewportCellLayoutModel(Graphics g, SheetView sheetView, RowLayoutModel rowLayoutModel, ColumnLayoutModel columnLayoutModel, int i, int j)
        {
            ISheetSpanModel sheetSpanModel = sheetView.SpanModel;
            ISheetSpanModel newSheetSpanModel = new DefaultSheetSpanModel();
            CellLayoutModel cellLayoutModel = new CellLayoutModel();
            if (rowLayoutModel.Count > 0 && columnLayoutModel.Count > 0)
            {
                // i2/j2 are the first row and column shown, and i3/j3 the last. They define the
                // rectangle used to enumerate and intersect spans.
                int i2 = rowLayoutModel[0].Row;
                int j2 = columnLayoutModel[0].Column;
                int i3 = rowLayoutModel[rowLayoutModel.Count - 1].Row;
                // Row layouts can also hold column-footer rows, numbered from RowCount upward, so
                // i3 is moved back to the last data row. For example, with RowCount 10 and layout
                // rows 7, 8, 9, 10, 11, i3 becomes 9.
                for (int m = rowLayoutModel.Count - 1; m >= 0; m--)
                {
                    if (rowLayoutModel[m].Row < sheetView.RowCount)
                    {
                        i3 = rowLayoutModel[m].Row;
                        break;
                    }
                }

                int j3 = columnLayoutModel[columnLayoutModel.Count - 1].Column;

                // Auto-merge ranges are collected into a separate span model, so they are laid out
                // in their own pass below and kept apart from the sheet's own spans.
                if (sheetView.Visible)
                {
                    FindAutoMergeRowBase(sheetView, newSheetSpanModel, i2, j2, i3, j3);
                    FindAutoMergeColBase(sheetView, newSheetSpanModel, i2, j2, i3, j3);
                }
                // When the column order has been remapped, each span's start column is moved from
                // model to view index. Its row, row count and column count are kept.
                if (sheetView.ColumnIndexes.DataLength > 0)
                {
                    ISheetSpanModel oldSpanModel = sheetSpanModel;
                    sheetSpanModel = new DefaultSheetSpanModel();
                    IEnumerator iter = oldSpanModel.GetEnumerator(0, 0, sheetView.RowCount, sheetView.ColumnCount);
                    while (iter.MoveNext())
                    {
                        CellRange cr = (CellRange)iter.Current;
                        if (cr.Column != sheetView.GetViewColumnFromModelColumn(cr.Column))
                        {
                            cr = new CellRange(cr.Row, sheetView.GetViewColumnFromModelColumn(cr.Column), cr.RowCount, cr.ColumnCount);
                        }
                        sheetSpanModel.Add(cr.Row, cr.Column, cr.RowCount, cr.ColumnCount);
                    }
                }

                int x;
                int y;
                int width;
                int height;
                float zf;

                // The span and intersect rectangles are given as start plus count, hence i3 - i2 +
                // 1 rows and j3 - j2 + 1 columns.
                IEnumerator enumerator = sheetSpanModel.GetEnumerator(i2, j2, i3 - i2 + 1, j3 - j2 + 1);
                while (enumerator.MoveNext())
                {
                    CellRange cellRange = (CellRange)enumerator.Current;
                    // Spans whose anchor row or anchor column is hidden are not laid out.
                    if (sheetView.GetColumnVisible(cellRange.Column)
                        && sheetView.GetRowVisible(cellRange.Row)
                        && cellRange.Intersects(i2, j2, i3 - i2 + 1, j3 - j2 + 1))
                    {
                        x = columnLayoutModel[0].X;
                        y = rowLayoutModel[0].Y;
                        width = 0;
                        height = 0;
                        // A zoom factor of 0 is treated as 1.
                        zf = sheetView.PrintInfo.ZoomFactor != 0 ? sheetView.PrintInfo.ZoomFactor : 1.0f;
                        // A span that starts left of the viewport moves x left by the scaled
                        // widths of its visible columns before j2. For example, with j2 = 3, a
                        // span at column 1, widths 50 and 60 and zoom 1, x becomes X0 - 110.
                        for (int c = cellRange.Column; c < j2; ++c)
                        {
                            if (sheetView.GetColumnVisible(c))
                            {
                                // Column widths come from GetPreferredPrintColumnWidth when
                                // best-fit is on, otherwise from the stored column width.
                                x -= Convert.ToInt32((sheetView.PrintInfo.BestFitCols || sheetView.PrintInfo.useBestFitCols ? GetPreferredPrintColumnWidth(sheetView, g, c) : sheetView.GetColumnWidth(c)) * zf);
                            }
                        }

                        // A visible column between j2 and the span start adds to x only if it lies
                        // at or after the page's ColumnStart, within the repeated columns (<=
                        // RepeatColEnd), or in the frozen part (j == -1). Other columns add
                        // nothing.
                        for (int c = j2; c < cellRange.Column; ++c)
                        {
                            if (sheetView.GetColumnVisible(c))
                            {
                                if (c >= sheetView.PrintInfo.pageLayoutModel[sheetView.PrintInfo.page].ColumnStart ||
                                    c <= sheetView.PrintInfo.RepeatColEnd || j == -1)
                                {
                                    x += Convert.ToInt32((sheetView.PrintInfo.BestFitCols || sheetView.PrintInfo.useBestFitCols ? GetPreferredPrintColumnWidth(sheetView, g, c) : sheetView.GetColumnWidth(c)) * zf);
                                }
                            }
                        }
                        // Rows are handled the same way: rows above i2 move y up, and rows between
                        // i2 and the span start move y down, subject to RowStart, RepeatRowEnd or
                        // the frozen part (i == -1).
                        for (int r = cellRange.Row; r < i2; ++r)
                        {
                            if (sheetView.GetRowVisible(r))
                            {
                                y -= Convert.ToInt32((sheetView.PrintInfo.BestFitRows ? GetPreferredPrintRowHeight(sheetView, g, r) : sheetView.GetRowHeight(r)) * zf);
                            }
                        }
                        for (int r = i2; r < cellRange.Row; ++r)
                        {
                            if (sheetView.GetRowVisible(r))
                            {
                                if (r >= sheetView.PrintInfo.pageLayoutModel[sheetView.PrintInfo.page].RowStart ||
                                    r <= sheetView.PrintInfo.RepeatRowEnd || i == -1)
                                {
                                    y += Convert.ToInt32((sheetView.PrintInfo.BestFitRows ? GetPreferredPrintRowHeight(sheetView, g, r) : sheetView.GetRowHeight(r)) * zf);
                                }
                            }
                        }

                        // Width and height add the scaled sizes of the span's visible columns and
                        // rows. The loops stop at ColumnCount and RowCount, so a span reaching
                        // past the sheet is cut at its edge.
                        for (int columnIndex = cellRange.Column; columnIndex < cellRange.Column + cellRange.ColumnCount && columnIndex < sheetView.ColumnCount; ++columnIndex)
                        {
                            if (sheetView.GetColumnVisible(columnIndex))
                            {
                                int h = Convert.ToInt32((sheetView.PrintInfo.BestFitCols || sheetView.PrintInfo.useBestFitCols ? GetPreferredPrintColumnWidth(sheetView, g, columnIndex) : sheetView.GetColumnWidth(columnIndex)) * zf);
                                width += h;
                            }
                        }
                        for (int rowIndex = cellRange.Row; rowIndex < cellRange.Row + cellRange.RowCount && rowIndex < sheetView.RowCount; ++rowIndex)
                        {
                            if (sheetView.GetRowVisible(rowIndex))
                            {
                                height += Convert.ToInt32((sheetView.PrintInfo.BestFitRows ? GetPreferredPrintRowHeight(sheetView, g, rowIndex) : sheetView.GetRowHeight(rowIndex)) * zf);
                            }
                        }
                        // The row count is trimmed so the span ends at PrintInfo.row2. For
                        // example, a span at row 8 with 5 rows and row2 10 gives 13 > 10, so rc =
                        // 10 - 8 + 1 = 3. Height is not changed by this step.
                        int rc = cellRange.RowCount;
                        if (rc + cellRange.Row > sheetView.PrintInfo.row2)
                        {
                            rc = sheetView.PrintInfo.row2 - cellRange.Row + 1;
                        }
                        cellLayoutModel.Add(new CellLayout(cellRange.Row, cellRange.Column, rc, cellRange.ColumnCount,
                            x, y, width, height));
                    }
                }

                // Second pass, over the auto-merge ranges. There is no anchor visibility check
                // here. The page-start test subtracts the frozen column and row counts, and the
                // size loops are not clipped to ColumnCount or RowCount. Each layout also carries
                // its anchor row and column and a trailing 1.
                enumerator = newSheetSpanModel.GetEnumerator(i2, j2, i3 - i2 + 1, j3 - j2 + 1);
                while (enumerator.MoveNext())
                {
                    CellRange cellRange = (CellRange)enumerator.Current;
                    if (cellRange.Intersects(i2, j2, i3 - i2 + 1, j3 - j2 + 1))
                    {
                        x = columnLayoutModel[0].X;
                        y = rowLayoutModel[0].Y;
                        width = 0;
                        height = 0;
                        zf = sheetView.PrintInfo.ZoomFactor != 0 ? sheetView.PrintInfo.ZoomFactor : 1.0f;
                        for (int c = cellRange.Column; c < j2; ++c)
                        {
                            if (sheetView.GetColumnVisible(c))
                            {
                                x -= Convert.ToInt32((sheetView.PrintInfo.BestFitCols || sheetView.PrintInfo.useBestFitCols ? GetPreferredPrintColumnWidth(sheetView, g, c) : sheetView.GetColumnWidth(c)) * zf);
                            }
                        }
                        for (int c = j2; c < cellRange.Column; ++c)
                        {
                            if (sheetView.GetColumnVisible(c))
                            {
                                // Here ColumnStart is lowered by FrozenColumnCount before
                                // comparing, unlike in the span pass above.
                                if (c >= sheetView.PrintInfo.pageLayoutModel[sheetView.PrintInfo.page].ColumnStart - sheetView.FrozenColumnCount ||
                                    c <= sheetView.PrintInfo.RepeatColEnd || j == -1)
                                {
                                    x += Convert.ToInt32((sheetView.PrintInfo.BestFitCols || sheetView.PrintInfo.useBestFitCols ? GetPreferredPrintColumnWidth(sheetView, g, c) : sheetView.GetColumnWidth(c)) * zf);
                                }
                            }
                        }                            
                        for (int r = cellRange.Row; r < i2; ++r)
                        {
                            if (sheetView.GetRowVisible(r))
                            {
                                y -= Convert.ToInt32((sheetView.PrintInfo.BestFitRows ? GetPreferredPrintRowHeight(sheetView, g, r) : sheetView.GetRowHeight(r)) * zf);
                            }
                        }
                        for (int r = i2; r < cellRange.Row; ++r)
                        {
                            if (sheetView.GetRowVisible(r))
                            {
                                // Likewise, RowStart is lowered by FrozenRowCount for the
                                // auto-merge ranges.
                                if (r >= sheetView.PrintInfo.pageLayoutModel[sheetView.PrintInfo.page].RowStart - sheetView.FrozenRowCount ||
                                r <= sheetView.PrintInfo.RepeatRowEnd || i == -1)
                                {
                                    y += Convert.ToInt32((sheetView.PrintInfo.BestFitRows ? GetPreferredPrintRowHeight(sheetView, g, r) : sheetView.GetRowHeight(r)) * zf);
                                }
                            }
                        }
                        for (int columnIndex = cellRange.Column; columnIndex < cellRange.Column + cellRange.ColumnCount; ++columnIndex)
                        {
                            if (sheetView.GetColumnVisible(columnIndex))
                            {
                                int h = Convert.ToInt32((sheetView.PrintInfo.BestFitCols || sheetView.PrintInfo.useBestFitCols ? GetPreferredPrintColumnWidth(sheetView, g, columnIndex) : sheetView.GetColumnWidth(columnIndex)) * zf);
                                width += h;
                            }
                        }
                        for (int rowIndex = cellRange.Row; rowIndex < cellRange.Row + cellRange.RowCount; ++rowIndex)
                        {
                            if (sheetView.GetRowVisible(rowIndex))
                            {
                                height += Convert.ToInt32((sheetView.PrintInfo.BestFitRows ? GetPreferredPrintRowHeight(sheetView, g, rowIndex) : sheetView.GetRowHeight(rowIndex)) * zf);
                            }
                        }
                        cellLayoutModel.Add(new CellLayout(cellRange.Row, cellRange.Column, cellRange.RowCount, cellRange.ColumnCount,
                            x, y, width, height, cellRange.Row, cellRange.Column, 1));
                    }
                }

                // Column-footer spans are laid out only outside the frozen row part (i != -1), and
                // only when the footer is printed and has rows.
                if (i != -1 && sheetView.PrintInfo.GetColumnFooterPrinted(sheetView.ColumnFooterVisible) && sheetView.ColumnFooter.RowCount > 0)
                {
                    bool printFooter = true;
                    // Without ShowColumnFooterEachPage, the footer appears only on the page whose
                    // last layout row reaches row2. For example, with row2 50 and a last row of
                    // 30, this page gets no footer spans.
                    if (!sheetView.PrintInfo.ShowColumnFooterEachPage && rowLayoutModel.Count > 0 && rowLayoutModel[rowLayoutModel.Count - 1].Row < sheetView.PrintInfo.row2)
                    {
                        printFooter = false;
                    }
                    if (printFooter)
                    {
                        sheetSpanModel = sheetView.ColumnFooterSpanModel;
                        RowLayout footerRowLayout = null;
                        // Walks back over the trailing footer rows (index >= RowCount) and stops
                        // at the first data row. footerRowLayout ends on the first footer row, and
                        // the next lines read it, so at least one footer row entry must be present
                        // here.
                        for (int k = rowLayoutModel.Count - 1; k >= 0; k--)
                        {
                            if (rowLayoutModel[k].Row < sheetView.RowCount)
                            {
                                break;
                            }
                            footerRowLayout = rowLayoutModel[k];
                        }
                        // Converts to footer-local row indices. For example, with RowCount 10 and
                        // footer layout rows 10 and 11, i2 = 0 and i3 = 1.
                        i2 = footerRowLayout.Row - sheetView.RowCount;
                        i3 = rowLayoutModel[rowLayoutModel.Count - 1].Row - sheetView.RowCount;
                        // Footer spans get the same model-to-view column remapping as the data
                        // spans.
                        if (sheetView.ColumnIndexes.DataLength > 0)
                        {
                            ISheetSpanModel oldFooterSpanModel = sheetSpanModel;
                            sheetSpanModel = new DefaultSheetSpanModel();
                            IEnumerator footerIter = oldFooterSpanModel.GetEnumerator(0, 0, sheetView.RowCount, sheetView.ColumnCount);
                            while (footerIter.MoveNext())
                            {
                                CellRange cr = (CellRange)footerIter.Current;
                                if (cr.Column != sheetView.GetViewColumnFromModelColumn(cr.Column))
                                {
                                    cr = new CellRange(cr.Row, sheetView.GetViewColumnFromModelColumn(cr.Column), cr.RowCount, cr.ColumnCount);
                                }
                                sheetSpanModel.Add(cr.Row, cr.Column, cr.RowCount, cr.ColumnCount);
                            }
                        }
                        enumerator = sheetSpanModel.GetEnumerator(i2, j2, i3 - i2 + 1, j3 - j2 + 1);
                        while (enumerator.MoveNext())
                        {
                            CellRange cellRange = (CellRange)enumerator.Current;
                            if (cellRange.Intersects(i2, j2, i3 - i2 + 1, j3 - j2 + 1))
                            {
                                x = columnLayoutModel[0].X;
                                // The footer y starts at the first footer row. Only footer rows
                                // from i2 up to the span start are added, using the footer row
                                // axis sizes and visibility.
                                y = footerRowLayout.Y;
                                width = 0;
                                height = 0;
                                zf = sheetView.PrintInfo.ZoomFactor != 0 ? sheetView.PrintInfo.ZoomFactor : 1.0f;
                                for (int c = cellRange.Column; c < j2; ++c)
                                {
                                    if (sheetView.GetColumnVisible(c))
                                    {
                                        x -= Convert.ToInt32((sheetView.PrintInfo.BestFitCols || sheetView.PrintInfo.useBestFitCols ? GetPreferredPrintColumnWidth(sheetView, g, c) : sheetView.GetColumnWidth(c)) * zf);
                                    }
                                }
                                for (int c = j2; c < cellRange.Column; ++c)
                                {
                                    if (sheetView.GetColumnVisible(c))
                                    {
                                        if (c >= sheetView.PrintInfo.pageLayoutModel[sheetView.PrintInfo.page].ColumnStart ||
                                            c <= sheetView.PrintInfo.RepeatColEnd || j == -1)
                                        {
                                            x += Convert.ToInt32((sheetView.PrintInfo.BestFitCols || sheetView.PrintInfo.useBestFitCols ? GetPreferredPrintColumnWidth(sheetView, g, c) : sheetView.GetColumnWidth(c)) * zf);
                                        }
                                    }
                                }
                                for (int r = i2; r < cellRange.Row; ++r)
                                {
                                    if (sheetView.ColumnFooterRowAxisModel.GetVisible(r))
                                    {
                                        y += Convert.ToInt32(sheetView.ColumnFooterRowAxisModel.GetSize(r) * zf);
                                    }
                                }
                                for (int columnIndex = cellRange.Column; columnIndex < cellRange.Column + cellRange.ColumnCount && columnIndex < sheetView.ColumnCount; ++columnIndex)
                                {
                                    if (sheetView.GetColumnVisible(columnIndex))
                                    {
                                        int h = Convert.ToInt32((sheetView.PrintInfo.BestFitCols || sheetView.PrintInfo.useBestFitCols ? GetPreferredPrintColumnWidth(sheetView, g, columnIndex) : sheetView.GetColumnWidth(columnIndex)) * zf);
                                        width += h;
                                    }
                                }
                                // Footer span height is capped at ColumnFooterRowCount and uses
                                // the footer axis sizes, not the data row heights.
                                for (int rowIndex = cellRange.Row; rowIndex < cellRange.Row + cellRange.RowCount && rowIndex < sheetView.ColumnFooterRowCount; ++rowIndex)
                                {
                                    if (sheetView.ColumnFooterRowAxisModel.GetVisible(rowIndex))
                                    {
                                        height += Convert.ToInt32(sheetView.ColumnFooterRowAxisModel.GetSize(rowIndex) * zf);
                                    }
                                }
                                // The row is shifted back up by RowCount so footer layouts use the
                                // same numbering as the row layout entries.
                                cellLayoutModel.Add(new CellLayout(cellRange.Row + sheetView.RowCount, cellRange.Column, cellRange.RowCount, cellRange.ColumnCount,
                                    x, y, width, height));
                            }
                        }
                    }
                }

                // When the data model supports grouping, each group row on the page gets one
                // layout that spans from PrintInfo.col1 across every visible column to
                // ColumnCount.
                IGroupSupport groupSupport = sheetView.DataModel as IGroupSupport;
                if (groupSupport != null)
                {
                    int groupColumnCount = 0;
                    int groupWidth = 0;
                    int groupX = columnLayoutModel[0].X;
                    float groupZoom = sheetView.PrintInfo.ZoomFactor != 0 ? sheetView.PrintInfo.ZoomFactor : 1.0f;
                    // groupX is moved left by the visible columns from col1 up to the first
                    // laid-out column. A group bar therefore starts at col1 even when the viewport
                    // starts further right.
                    for (int c = sheetView.PrintInfo.col1; c < j2; ++c)
                    {
                        if (sheetView.GetColumnVisible(c))
                        {
                            groupX -= Convert.ToInt32((sheetView.PrintInfo.BestFitCols || sheetView.PrintInfo.useBestFitCols ? GetPreferredPrintColumnWidth(sheetView, g, c) : sheetView.GetColumnWidth(c)) * groupZoom);
                        }
                    }
                    // groupColumnCount counts only visible columns, so the layout's column count
                    // can be smaller than the column range it covers.
                    for (int columnIndex = sheetView.PrintInfo.col1; columnIndex < sheetView.ColumnCount; ++columnIndex)
                    {
                        if (sheetView.GetColumnVisible(columnIndex))
                        {
                            int w = Convert.ToInt32((sheetView.PrintInfo.BestFitCols || sheetView.PrintInfo.useBestFitCols ? GetPreferredPrintColumnWidth(sheetView, g, columnIndex) : sheetView.GetColumnWidth(columnIndex)) * groupZoom);
                            groupWidth += w;
                            groupColumnCount++;
                        }
                    }
                    // Only data rows (index < RowCount) can be group rows. Footer rows in the
                    // layout are skipped.
                    for (int k = 0; k < rowLayoutModel.Count; k++)
                    {
                        if (rowLayoutModel[k].Row < sheetView.RowCount && groupSupport.IsGroup(rowLayoutModel[k].Row))
                        {
                            cellLayoutModel.Add(new CellLayout(rowLayoutModel[k].Row, sheetView.PrintInfo.col1, 1, groupColumnCount,
                                groupX, rowLayoutModel[k].Y, groupWidth, rowLayoutModel[k].Height));
                        }
                    }
                }
            }
            return cellLayoutModel;
        }
        /// <summary>
        /// Lays out the sheet corner spans. Widths come from row header column widths and heights
        /// from column header row heights, both scaled by zoom and with no visibility checks. It
        /// returns an empty model when either layout is empty or the corner span model has no
        /// spans.
        /// </summary>
        private CellLayoutModel CreatePrintSheetCornerCellLayoutModel(Graphics g, SheetView sheetView, RowLayoutModel rowLayoutModel, ColumnLayoutModel columnLayoutModel)
        {
            ISheetSpanModel sheetSpanModel = sheetView.SheetCornerSpanModel;
            CellLayoutModel cellLayoutModel = new CellLayoutModel();
            float zf = sheetView.PrintInfo.ZoomFactor != 0 ? sheetView.PrintInfo.ZoomFactor : 1.0f;
            if (rowLayoutModel.Count > 0 && columnLayoutModel.Count > 0 && !sheetSpanModel.IsEmpty())
            {
                int i2 = rowLayoutModel[0].Row;
                int j2 = columnLayoutModel[0].Column;
                int i3 = rowLayoutModel[rowLayoutModel.Count - 1].Row;
                int j3 = columnLayoutModel[columnLayoutModel.Count - 1].Column;
                IEnumerator enumerator = sheetSpanModel.GetEnumerator(i2, j2, i3 - i2 + 1, j3 - j2 + 1);
                while (enumerator.MoveNext())
                {
                    CellRange cellRange = (CellRange)enumerator.Current;
                    if (cellRange.Intersects(i2, j2, i3 - i2 + 1, j3 - j2 + 1))
                    {
                        int x = columnLayoutModel[0].X;
                        int y = rowLayoutModel[0].Y;
                        int width = 0;
                        int height = 0;
                        // The offset logic matches the viewport's: header sizes before the first
                        // shown index move the origin back, and sizes between it and the span
                        // start move it forward.
                        for (int c = cellRange.Column; c < j2; ++c)
                        {
                            x -= Convert.ToInt32(GetRowHeaderColumnWidth(sheetView, c) * zf);
                        }
                        for (int c = j2; c < cellRange.Column; ++c)
                        {
                            x += Convert.ToInt32(GetRowHeaderColumnWidth(sheetView, c) * zf);
                        }
                        for (int r = cellRange.Row; r < i2; ++r)
                        {
                            y -= Convert.ToInt32(GetColumnHeaderRowHeight(sheetView, r) * zf);
                        }
                        for (int r = i2; r < cellRange.Row; ++r)
                        {
                            y += Convert.ToInt32(GetColumnHeaderRowHeight(sheetView, r) * zf);
                        }
                        // Size loops stop at the row header's column count and the column header's
                        // row count.
                        for (int columnIndex = cellRange.Column; columnIndex < cellRange.Column + cellRange.ColumnCount && columnIndex < sheetView.RowHeader.ColumnCount; ++columnIndex)
                        {
                            int h = Convert.ToInt32(GetRowHeaderColumnWidth(sheetView, columnIndex) * zf);
                            width += h;
                        }
                        for (int rowIndex = cellRange.Row; rowIndex < cellRange.Row + cellRange.RowCount && rowIndex < sheetView.ColumnHeader.RowCount; ++rowIndex)
                        {
                            height += Convert.ToInt32(GetColumnHeaderRowHeight(sheetView, rowIndex) * zf);
                        }
                        cellLayoutModel.Add(new CellLayout(cellRange.Row, cellRange.Column, cellRange.RowCount, cellRange.ColumnCount,
                            x, y, width, height));
                    }
                }
            }
            return cellLayoutModel;
        }

        /// <summary>
        /// Maps the web GridLines setting to a horizontal and a vertical GridLine. Both gives two
        /// flat lines in GridLineColor with a final width argument of 1. Horizontal or Vertical
        /// makes only that direction flat and sets the other to None. Any other value gives None
        /// for both.
        /// </summary>
        private void ConvertWebGrid2WinGrid(SheetView sheetView, out GridLine horizontalGridLine, out GridLine verticalGridLine)
        {
            switch (sheetView.GridLines)
            {
                case System.Web.UI.WebControls.GridLines.Both:
                    horizontalGridLine = new GridLine(GridLineType.Flat, sheetView.GridLineColor, sheetView.GridLineColor, sheetView.GridLineColor, 1);
                    verticalGridLine = new GridLine(GridLineType.Flat, sheetView.GridLineColor, sheetView.GridLineColor, sheetView.GridLineColor, 1);
                    break;
                case System.Web.UI.WebControls.GridLines.Horizontal:
                    horizontalGridLine = new GridLine(GridLineType.Flat, sheetView.GridLineColor, sheetView.GridLineColor, sheetView.GridLineColor, 1);
                    verticalGridLine = new GridLine(GridLineType.None);
                    break;
                case System.Web.UI.WebControls.GridLines.Vertical:
                    horizontalGridLine = new GridLine(GridLineType.None);
                    verticalGridLine = new GridLine(GridLineType.Flat, sheetView.GridLineColor, sheetView.GridLineColor, sheetView.GridLineColor, 1);
                    break;
                default:
                    horizontalGridLine = new GridLine(GridLineType.None);
                    verticalGridLine = new GridLine(GridLineType.None);
                    break;
            }
        }

        /// <summary>
        /// Prints the current page. The header and footer get page number page + FirstPageNumber
        /// and a total of the layout pages plus the note pages. For example, page 0 with
        /// FirstPageNumber 1 prints as page 1.
        /// </summary>
        private void PrintPdfPage(PdfGraphics g, SheetView sheetView)
        {
            PrintHeaderFooter(PaintHelper.InternalGDIPlusGraphics, sheetView.PrintInfo.Header, sheetView.PrintInfo.headRect, GetFontFromFontInfo(null, null), sheetView.PrintInfo.page + sheetView.PrintInfo.FirstPageNumber, sheetView.PrintInfo.pageLayoutModel.Count + sheetView.PrintInfo.notePageCount, 100, false, sheetView.PrintInfo.Images, sheetView.PrintInfo.Colors, g);
            PrintHeaderFooter(PaintHelper.InternalGDIPlusGraphics, sheetView.PrintInfo.Footer, sheetView.PrintInfo.footRect, GetFontFromFontInfo(null, null), sheetView.PrintInfo.page + sheetView.PrintInfo.FirstPageNumber, sheetView.PrintInfo.pageLayoutModel.Count + sheetView.PrintInfo.notePageCount, 100, false, sheetView.PrintInfo.Images, sheetView.PrintInfo.Colors, g);

            int offsetX = 0;
            int offsetY = 0;
            // The centering expression reduces to (viewRect.Width - PageWidth) / 2. For example, a
            // 600-wide view area and a 400-wide page give offsetX = 100.
            if (sheetView.PrintInfo.Centering == Centering.Both || sheetView.PrintInfo.Centering == Centering.Horizontal)
            {
                offsetX = Convert.ToInt32((sheetView.PrintInfo.rowHeadRect.Width + sheetView.PrintInfo.viewRect.Width + sheetView.PrintInfo.frozenWidth - (sheetView.PrintInfo.rowHeadRect.Width + sheetView.PrintInfo.frozenWidth + sheetView.PrintInfo.pageLayoutModel[sheetView.PrintInfo.page].PageWidth)) / 2);
            }
            if (sheetView.PrintInfo.Centering == Centering.Both || sheetView.PrintInfo.Centering == Centering.Vertical)
            {
                // Vertical centering uses the same reduction on heights and then moves up by half
                // the title height, leaving room for the title.
                offsetY = Convert.ToInt32((sheetView.PrintInfo.colHeadRect.Height + sheetView.PrintInfo.viewRect.Height + sheetView.PrintInfo.frozenHeight - (sheetView.PrintInfo.colHeadRect.Height + sheetView.PrintInfo.frozenHeight + sheetView.PrintInfo.pageLayoutModel[sheetView.PrintInfo.page].PageHeight)) / 2);
                offsetY -= (int)(GetTitleHeight(sheetView) / 2);
            }

            // print data
            Rectangle dataRect = new Rectangle((int)sheetView.PrintInfo.viewRect.X + offsetX, (int)sheetView.PrintInfo.viewRect.Y + offsetY, (int)sheetView.PrintInfo.pageLayoutModel[sheetView.PrintInfo.page].PageWidth, (int)sheetView.PrintInfo.pageLayoutModel[sheetView.PrintInfo.page].PageHeight);
            // The background fills a rectangle the size of this page's layout, shifted by the
            // local centering offsets.
            PrintBackgroundForPdf(sheetView, g, dataRect);

            // The sheet and the title are drawn before page is incremented, so both still index
            // the current page's layout.
            SpreadViewPrint(PaintHelper.InternalGDIPlusGraphics, sheetView, g);
            PrintTitle(PaintHelper.InternalGDIPlusGraphics, sheetView, g);
            sheetView.PrintInfo.page++;
        }
        /// <summary>
        /// Draws the corner, the headers, the viewports and the notes for the current page.
        /// Centering offsets are written to PrintInfo.offsetX/offsetY only when centering applies
        /// on that axis; otherwise they keep their current values. PrintCornerOld reads them.
        /// </summary>
        internal void SpreadViewPrint(Graphics g, SheetView sheetView, PdfGraphics gPDF)
        {
            if (sheetView.PrintInfo.Centering == Centering.Both || sheetView.PrintInfo.Centering == Centering.Horizontal)
            {
                sheetView.PrintInfo.offsetX = (sheetView.PrintInfo.rowHeadRect.Width + sheetView.PrintInfo.viewRect.Width + sheetView.PrintInfo.frozenWidth - (sheetView.PrintInfo.rowHeadRect.Width + sheetView.PrintInfo.frozenWidth + sheetView.PrintInfo.pageLayoutModel[sheetView.PrintInfo.page].PageWidth)) / 2;
            }
            if (sheetView.PrintInfo.Centering == Centering.Both || sheetView.PrintInfo.Centering == Centering.Vertical)
            {
                sheetView.PrintInfo.offsetY = (sheetView.PrintInfo.colHeadRect.Height + sheetView.PrintInfo.viewRect.Height + sheetView.PrintInfo.frozenHeight - (sheetView.PrintInfo.colHeadRect.Height + sheetView.PrintInfo.frozenHeight + sheetView.PrintInfo.pageLayoutModel[sheetView.PrintInfo.page].PageHeight)) / 2;
            }

            // The corner is drawn only when both the column header and the row header are printed.
            // AllowTableCorner picks the corner painter.
            if (sheetView.PrintInfo.GetColumnHeaderPrinted(sheetView.ColumnHeaderVisible)
            && sheetView.PrintInfo.GetRowHeaderPrinted(sheetView.RowHeaderVisible))
            {
                if (sheetView.AllowTableCorner)
                {
                    PrintCorner(g, sheetView, gPDF);
                }
                else
                {
                    PrintCornerOld(g, sheetView, gPDF);
                }
            }

            // j = -1 is the frozen-column part and j = 0 the scrolling part. The frozen part is
            // skipped when there are no frozen columns.
            for (int j = -1; j < 1; ++j)
            {
                if (sheetView.PrintInfo.GetColumnHeaderPrinted(sheetView.ColumnHeaderVisible))
                {
                    if (j != -1 || sheetView.FrozenColumnCount != 0)
                    {
                        PrintColumnHeader(g, sheetView, j, gPDF);
                    }
                }
            }

            // Row headers follow the same pattern, with i = -1 for frozen rows.
            for (int i = -1; i < 1; ++i)
            {
                if (sheetView.PrintInfo.GetRowHeaderPrinted(sheetView.RowHeaderVisible))
                {
                    if (i != -1 || sheetView.FrozenRowCount != 0)
                    {
                        PrintRowHeader(g, sheetView, i, gPDF);
                    }
                }
            }
            // PrintViewport fills notePrinter with lists of object arrays, each holding the note
            // text and its RectangleF. Because they are drawn after all viewports, notes paint
            // over cell content.
            System.Collections.ArrayList notePrinter = new System.Collections.ArrayList();
            for (int j = -1; j < 1; ++j)
            {
                // Up to four viewports are printed: frozen and scrolling rows crossed with frozen
                // and scrolling columns. A frozen part is skipped when its frozen count is 0.
                for (int i = -1; i < 1; ++i)
                {
                    if (j != -1 || sheetView.FrozenColumnCount != 0)
                    {
                        if (i != -1 || sheetView.FrozenRowCount != 0)
                        {
                            PrintViewport(g, sheetView, i, j, gPDF, notePrinter);
                        }
                    }
                }
            }

            Font font = GetFontFromFontInfo(null, null);
            foreach (System.Collections.ArrayList al in notePrinter)
            {
                foreach (object[] notes in al)
                {

                    // Null entries and entries with fewer than two elements are skipped.
                    if (notes != null && notes.Length >= 2)
                    {
                        PaintHelper.DrawNote(gPDF, (RectangleF)notes[1], (string)notes[0], font, sheetView.PrintInfo.ZoomFactor != 0 ? sheetView.PrintInfo.ZoomFactor : 1.0f);

                    }
                }
            }
        }

        /// <summary>
        /// Draws the sheet corner as one cell filling cornerRect, shifted by the PrintInfo
        /// centering offsets. It draws the grid lines first, then the renderer content, then the
        /// border.
        /// </summary>
        private void PrintCornerOld(Graphics g, SheetView sheetView, PdfGraphics gPDF)
        {
            Border border = null;
            Appearance appearance = new Appearance();
            GridLine horizontalGridLine = null;
            GridLine verticalGridLine = null;
            ConvertWebGrid2WinGrid(sheetView, out horizontalGridLine, out verticalGridLine);

            int insetLeft = verticalGridLine.GetInsetLeft();
            int insetTop = horizontalGridLine.GetInsetTop();
            int insetRight = verticalGridLine.GetInsetRight();
            int insetBottom = horizontalGridLine.GetInsetBottom();
            // condition is always true, so deltaWidth and deltaHeight equal the right and bottom
            // grid insets.
            bool condition = true;
            int deltaWidth = condition ? insetRight : 0;
            int deltaHeight = condition ? insetBottom : 0;
            int x = (int)sheetView.PrintInfo.cornerRect.X + (int)sheetView.PrintInfo.offsetX;
            int y = (int)sheetView.PrintInfo.cornerRect.Y + (int)sheetView.PrintInfo.offsetY;
            int width = (int)sheetView.PrintInfo.cornerRect.Width;
            int height = (int)sheetView.PrintInfo.cornerRect.Height;
            int left;
            int top;
            int tempWidth;
            int tempHeight;


            // The corner style is composed through the named styles when they exist, otherwise
            // copied. It is then merged with the corner style model's composite info for (0, 0,
            // 0).
            StyleInfo currentStyle = new StyleInfo();
            if (sheetView.NamedStyles != null)
            {
                sheetView.NamedStyles.Compose(sheetView.SheetCornerStyle, currentStyle);
            }
            else
            {
                currentStyle.CopyFrom(sheetView.SheetCornerStyle);
            }
            StyleInfo defaultStyle = new StyleInfo();
            sheetView.SheetCornerStyleModel.GetCompositeInfo(0, 0, 0, defaultStyle);
            currentStyle.Merge(defaultStyle, true);
            // Without a style renderer, the sheet's default cell type paints the corner.
            IRenderer renderer = currentStyle.Renderer;
            if (renderer == null)
            {
                renderer = sheetView.GetDefaultCellType();
            }
            currentStyle.GetAppearance(appearance);

            // A missing font falls back to the spread's font, and an empty back color to
            // SystemColors.Control.
            if (appearance.Font == null)
            {
                appearance.Font = spread.Font;
            }
            if (appearance.BackColor.IsEmpty)
            {
                appearance.BackColor = SystemColors.Control;
            }

            // The style border is used only when grid printing is on. Otherwise border stays null
            // and the border inset terms fall back to 0.
            if (currentStyle.Border != null && sheetView.PrintInfo.ShowGrid)
            {
                border = currentStyle.Border;
            }
            object value = sheetView.SheetCornerDataModel.GetValue(0, 0);

            appearance.Page = this.spread.Page;
            appearance.Background = currentStyle.Background;
            appearance.Spread = sheetView.RalraNo;

            // With shadows off, the back color is cleared after the Control fallback, so the
            // corner prints without fill.
            if (!sheetView.PrintInfo.ShowShadows)
            {
                appearance.BackColor = Color.Empty;
            }

            // Each content edge is inset by the larger of the grid inset and the border size. Left
            // and top border sizes are reduced by the deltas. For example, with insetLeft 0,
            // border.LeftSize 2 and deltaWidth 1, left = x + 1. Width and height are clamped at 0.
            left = x + Math.Max(insetLeft, border != null ? border.LeftSize - deltaWidth : 0);
            top = y + Math.Max(insetTop, border != null ? border.TopSize - deltaHeight : 0);
            tempWidth = Math.Max(0, width - Math.Max(insetLeft, border != null ? border.LeftSize - deltaWidth : 0) - Math.Max(insetRight, border != null ? border.RightSize : 0));
            tempHeight = Math.Max(0, height - Math.Max(insetTop, border != null ? border.TopSize - deltaHeight : 0) - Math.Max(insetBottom, border != null ? border.BottomSize : 0));

            appearance.Margin = currentStyle.Margin;
            // Grid lines are drawn over the full corner rectangle before the content.
            if (gPDF != null)
            {
                PrintGridLine(gPDF, horizontalGridLine, verticalGridLine, null, null, null, new RectangleF(x, y, width, height));
            }
            // Content is painted only when the area is positive and the renderer supports PDF. The
            // rectangle is shrunk by PDF_SMART_DISTANCE on each side, and the cell counts as
            // locked only when the sheet is protected and the style is locked.
            if (tempWidth > 0 && tempHeight > 0 && gPDF != null && renderer is IPdfSupport)
            {
                // the area of the cell should minus the grid line in fact, but the condition is not suitable for header.
                ((IPdfSupport)renderer).PaintCell(gPDF, new RectangleF((float)left + PDF_SMART_DISTANCE, (float)top + PDF_SMART_DISTANCE, (float)tempWidth - PDF_SMART_DISTANCE * 2, (float)tempHeight - PDF_SMART_DISTANCE * 2), appearance, value, false, sheetView.Protect && currentStyle.Locked, sheetView.PrintInfo.ZoomFactor != 0 ? sheetView.PrintInfo.ZoomFactor : 1.0f);
            }
            // The border is painted last, with its rectangle extended up and left by the deltas.
            // The border is cast to IPdfBorderSupport here.
            if (border != null && gPDF != null)
            {
                ((IPdfBorderSupport)border).Paint(gPDF, x - deltaWidth, y - deltaHeight, width + deltaWidth, height + deltaHeight, false);
            }
        }
    }
}
