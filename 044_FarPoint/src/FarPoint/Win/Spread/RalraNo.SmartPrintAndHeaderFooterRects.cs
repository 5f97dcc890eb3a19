/*
 * Works out which cells of a sheet get printed and splits that range into pages, then picks the
 * header and footer rectangles and page setup for a given page. m_CalcPrintRange writes the
 * inclusive bounds aq, ap, @as and ar into sheet.PrintInfo according to the print type, and can
 * widen them for spans, cell overflow, shapes, notes and sparklines. It then copies aq and ap into
 * au and av. m_TrySmartPrintPage resets the page counters and runs two mutually recursive loops,
 * one over row bands and one over column bands. These loops move ap and aq forward page by page,
 * record each page as a CellLayout, and put ap and aq back from av and au when they finish. The
 * header/footer helpers and m_GetIPageSetup all choose their case with the same checks: PDF export
 * first, then the first page, then odd zero-based page indexes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;
namespace FarPoint.Win.Spread {
    public partial class RalraNo
    {
        private void m_CalcPrintRange(global::CellPaintingContext e, SheetView sheet)
        {
            Graphics g = e.Graphics;
            int sheetIndex = sheet.RalraNo.Sheets.IndexOf(sheet);
            // The starting column is read from LayoutCache.RowHeights and the starting row from
            // LayoutCache.ColumnWidths, both indexed by the sheet's position in Sheets. These same
            // arrays give the frozen-pane starts in the CurrentPage branch below.
            int startCol = LayoutCache.RowHeights[sheetIndex];
            int startRow = LayoutCache.ColumnWidths[sheetIndex];
            int columnCount = sheet.ColumnCount;
            int rowCount = sheet.RowCount;
            // The start values are clamped first to the count, and then firstCol/firstRow to
            // count-1. With zero columns, firstCol comes out as -1.
            startCol = Math.Min(startCol, columnCount);
            startRow = Math.Min(startRow, rowCount);
            int firstCol = Math.Min(startCol, columnCount - 1);
            int firstRow = Math.Min(startRow, rowCount - 1);
            bool printShapes = sheet.PrintInfo.PrintShapes;
            // Notes take part in the range only when PrintNotes is AsDisplayed and comment storage
            // exists. Shapes need PrintShapes and a non-zero IShapes count.
            bool printNotes = sheet.PrintInfo.PrintNotes == PrintNotes.AsDisplayed;
            global::RTree<GrapeCity.Spreadsheet.Drawing.DrawingObject> drawingTree = LayoutCache.DrawingObjects[sheetIndex];
            sheet.PrintInfo.at = 0;
            GeneralCellType defaultCellType = spreadView.DefaultCellType;

            // CellRange mode. A -1 end means the last row or column and a -1 start means 0. The
            // result is clipped to the sheet size.
            if (sheet.PrintInfo.PrintType == PrintType.CellRange)
            {
                int colEnd = sheet.PrintInfo.ColEnd == -1 ? columnCount - 1 : sheet.PrintInfo.ColEnd;
                int colStart = sheet.PrintInfo.ColStart == -1 ? 0 : sheet.PrintInfo.ColStart;
                int rowEnd = sheet.PrintInfo.RowEnd == -1 ? rowCount - 1 : sheet.PrintInfo.RowEnd;
                int rowStart = sheet.PrintInfo.RowStart == -1 ? 0 : sheet.PrintInfo.RowStart;
                sheet.PrintInfo.aq = Math.Max(firstCol, colStart);
                sheet.PrintInfo.ap = Math.Max(firstRow, rowStart);
                // If the end is before the start, the end falls back to the last index. For
                // example, ColStart 5 and ColEnd 2 on a 10-column sheet give @as = 9.
                sheet.PrintInfo.@as = Math.Min(columnCount - 1, colEnd >= colStart ? colEnd : columnCount - 1);
                sheet.PrintInfo.ar = Math.Min(rowCount - 1, rowEnd >= rowStart ? rowEnd : rowCount - 1);
                int top = sheet.PrintInfo.ap;
                int bottom = sheet.PrintInfo.ar;
                int left = sheet.PrintInfo.aq;
                int right = sheet.PrintInfo.@as;

                // With UseMax on and a model that reports non-empty counts, the end bounds are
                // pulled in to the used area, widened by shape and drawing extents.
                if (sheet.DataModel is INonEmptyCells && sheet.PrintInfo.UseMax)
                {
                    Model.CellRange shapeRange = null;
                    if (printShapes)
                    {
                        if (sheet.DrawingContainer.ContainedObjects.Count > 0)
                        {
                            // With best fit on, the drawing container's extent is used as counts.
                            // Those counts are stored in the Row/Column fields of a 1x1 CellRange,
                            // so shapeRange.Row holds a row count and not an index.
                            if (sheet.PrintInfo.BestFitRows || sheet.PrintInfo.BestFitCols)
                            {
                                Model.CellRange extent = sheet.DrawingContainer.m_cu(spreadView, sheet, g);
                                shapeRange = new Model.CellRange(extent.RowCount, extent.ColumnCount, 1, 1);
                            }
                            else
                            {
                                // The pixel extent is scaled by p_i and truncated. A zero width or
                                // height leaves shapeRange null, so no shape limit applies.
                                Point maxExtent = sheet.DrawingContainer.GetPrintMaxExtent();
                                float zoom = sheet.PrintInfo.p_i;
                                maxExtent.X = (int)(maxExtent.X * zoom);
                                maxExtent.Y = (int)(maxExtent.Y * zoom);
                                if (maxExtent.X != 0 && maxExtent.Y != 0)
                                    shapeRange = spreadView.GetPrintableCellRange(g, sheet, maxExtent.X, maxExtent.Y);
                            }
                        }
                        // Worksheet drawings add the union of their anchor points. toAnchor.Row +
                        // 1 turns the last anchored index into a count, for example anchor row 7
                        // gives 8, and that count is merged with any shape count by taking the
                        // larger value.
                        if (sheet.Worksheet.Drawing.IsAvailable())
                        {
                            GrapeCity.Spreadsheet.Drawing.WorksheetDrawing drawing = sheet.Worksheet.Drawing;
                            GrapeCity.Spreadsheet.Drawing.AnchorPoint fromAnchor = default(GrapeCity.Spreadsheet.Drawing.AnchorPoint);
                            GrapeCity.Spreadsheet.Drawing.AnchorPoint toAnchor = default(GrapeCity.Spreadsheet.Drawing.AnchorPoint);
                            drawing.UnionAnchorPoints(ref fromAnchor, ref toAnchor);
                            int anchorRows = toAnchor.Row + 1;
                            int anchorCols = toAnchor.Column + 1;
                            if (shapeRange != null)
                            {
                                shapeRange.Row = Math.Max(shapeRange.Row, anchorRows);
                                shapeRange.Column = Math.Max(shapeRange.Column, anchorCols);
                            }
                            else
                            {
                                shapeRange = new Model.CellRange(anchorRows, anchorCols, 1, 1);
                            }
                        }
                    }

                    // The model's non-empty counts are the starting point. The scans below replace
                    // them only when a used row or column is found at index p_f-1 or lower.
                    int usedRows = ((INonEmptyCells)sheet.DataModel).NonEmptyRowCount;
                    int usedCols = ((INonEmptyCells)sheet.DataModel).NonEmptyColumnCount;
                    // When a row layout is present and the used count does not exceed p_f, the
                    // scan runs backward from p_f-1. Each position is checked through the mapped
                    // model row when the entry is non-null, or directly otherwise, and the first
                    // hit gives usedRows = i + 1. If nothing is found, the model count is kept.
                    if (sheet.rowLayout != null && sheet.rowLayout.p_f != 0 && usedRows <= sheet.rowLayout.p_f)
                    {
                        for (int i = sheet.rowLayout.p_f - 1; i >= 0; i--)
                        {
                            if (sheet.rowLayout[i] != null)
                            {
                                if (sheet.DataModel.IsRowUsed((int)sheet.rowLayout[i]))
                                {
                                    usedRows = i + 1;
                                    break;
                                }
                            }
                            else if (sheet.DataModel.IsRowUsed(i))
                            {
                                usedRows = i + 1;
                                break;
                            }
                        }
                    }
                    // Same backward scan for columns, with HasNonEmptyCellAt as the test. For
                    // example, p_f 12 with only position 4 non-empty gives usedCols = 5.
                    if (sheet.columnLayout != null && sheet.columnLayout.p_f != 0 && usedCols <= sheet.columnLayout.p_f)
                    {
                        for (int i = sheet.columnLayout.p_f - 1; i >= 0; i--)
                        {
                            if (sheet.columnLayout[i] != null)
                            {
                                if (HasNonEmptyCellAt(sheet, (int)sheet.columnLayout[i]))
                                {
                                    usedCols = i + 1;
                                    break;
                                }
                            }
                            else if (HasNonEmptyCellAt(sheet, i))
                            {
                                usedCols = i + 1;
                                break;
                            }
                        }
                    }
                    // Counts become last indexes, and the shape counts are merged in by taking the
                    // larger value. For example, usedRows 20 and shapeRange.Row 25 give lastRow
                    // 24.
                    int lastRow = shapeRange != null ? Math.Max(usedRows - 1, shapeRange.Row - 1) : usedRows - 1;
                    int lastCol = shapeRange != null ? Math.Max(usedCols - 1, shapeRange.Column - 1) : usedCols - 1;
                    // Sparkline positions reported by the worksheet's sparkline storage can push
                    // lastRow/lastCol further out.
                    if (sheet.Worksheet.IsSparklineAvailable())
                    {
                        GrapeCity.Spreadsheet.SparklineStorage sparklines = sheet.Worksheet.Sparklines;
                        lastRow = Math.Max(lastRow, ((GrapeCity.Spreadsheet.CellMatrix<GrapeCity.Spreadsheet.Sparkline>)sparklines).PreviousNonEmptyRow(-1));
                        lastCol = Math.Max(lastCol, ((GrapeCity.Spreadsheet.CellMatrix<GrapeCity.Spreadsheet.Sparkline>)sparklines).LastNonEmptyColumn());
                    }
                    // The used area can only shrink the bounds chosen from the range settings,
                    // never grow them.
                    bottom = Math.Min(bottom, lastRow);
                    right = Math.Min(right, lastCol);
                    if (printShapes && ((GrapeCity.Spreadsheet.Drawing.IShapes)sheet.Worksheet.Drawing).Count > 0 || printNotes && sheet.Worksheet.IsCommentStorageAvailable())
                    {
                        // Shapes and notes are measured from top/left up to the stored ar/@as. The
                        // returned Reference's Row2/Column2 can grow bottom/right beyond the used
                        // area. The call also fills PrintInfo.ce.
                        GrapeCity.Spreadsheet.Reference drawingRange = _shapeRenderer.EditHistory.m_ac(g, sheet, drawingTree, top, left, sheet.PrintInfo.ar, sheet.PrintInfo.@as, out sheet.PrintInfo.ce);
                        bottom = Math.Max(bottom, drawingRange.Row2);
                        right = Math.Max(right, drawingRange.Column2);
                    }
                }
                else if (printShapes && ((GrapeCity.Spreadsheet.Drawing.IShapes)sheet.Worksheet.Drawing).Count > 0 || printNotes && sheet.Worksheet.IsCommentStorageAvailable())
                {
                    // Without UseMax the bounds stay as chosen and only PrintInfo.ce is filled.
                    // Here the end arguments are passed as exclusive (bottom + 1, right + 1).
                    _shapeRenderer.EditHistory.m_ac(g, sheet, drawingTree, top, left, bottom + 1, right + 1, out sheet.PrintInfo.ce);
                }

                // endCol/endRow are exclusive ends from here on, and the spans and overflows below
                // can only push them outward.
                int endCol = right + 1;
                int endRow = bottom + 1;
                // Automatic merges and overflow are computed into fresh local models, so the
                // sheet's own span model is not changed. Chart sheets and sheets not contained
                // here skip this step and leave both empty.
                ISheetSpanModel autoSpans = new DefaultSheetSpanModel();
                global::CellOverflowMap overflowMap = new global::CellOverflowMap();
                if (((GrapeCity.Spreadsheet.ISheet)sheet.AsWorksheet()).Type != GrapeCity.Spreadsheet.WorksheetType.Chart && ContainsSheet(sheet))
                {
                    SpreadView.MergeIdenticalCells(sheet, autoSpans, top, left, bottom, right);
                    SpreadView.SpanSameValueCells(sheet, autoSpans, top, left, bottom, right);
                    if (AllowCellOverflow)
                    {
                        // PaintVisibleCells runs with IsPrintMode switched off, and the caller's
                        // value is put back right after. overflowMap is passed in and is
                        // enumerated below.
                        bool printMode = e.IsPrintMode;
                        e.IsPrintMode = false;
                        SpreadView.PaintVisibleCells(e, sheet, overflowMap, top, left, bottom, right, autoSpans, 1, 1, ref spreadView.CellBlockGrid, ref spreadView.RowBands, ref spreadView.ColumnBands, spreadView.GetMaximumCellOverflowWidth(), Font, null, true, defaultCellType, null);
                        e.IsPrintMode = printMode;
                    }
                }

                // Each span that touches the area from the origin to the current exclusive end
                // extends that end to its far edge. For example, endRow 10 and a span at row 8
                // with RowCount 5 give endRow 13.
                IEnumerator spans = sheet.SpanModel.GetEnumerator(0, 0, endRow, endCol);
                while (spans.MoveNext())
                {
                    Model.CellRange span = (Model.CellRange)spans.Current;
                    if (span.Intersects(0, 0, endRow, endCol))
                    {
                        endCol = Math.Max(span.Column + span.ColumnCount, endCol);
                        endRow = Math.Max(span.Row + span.RowCount, endRow);
                    }
                }
                // Automatic spans are checked after the sheet spans, against the already-extended
                // ends.
                IEnumerator autoSpanItems = autoSpans.GetEnumerator(0, 0, endRow, endCol);
                while (autoSpanItems.MoveNext())
                {
                    Model.CellRange span = (Model.CellRange)autoSpanItems.Current;
                    if (span.Intersects(0, 0, endRow, endCol))
                    {
                        endCol = Math.Max(span.Column + span.ColumnCount, endCol);
                        endRow = Math.Max(span.Row + span.RowCount, endRow);
                    }
                }
                // Cell overflow extends the ends in the same way.
                IEnumerator overflows = overflowMap.m_c(0, 0, endRow, endCol);
                while (overflows.MoveNext())
                {
                    global::ExtendedCellRange overflow = (global::ExtendedCellRange)overflows.Current;
                    Model.CellRange owner = sheet.SpanModel.Find(overflow.Row, overflow.Column);
                    // The scan stops entirely at the first overflow whose cell lies inside a span
                    // anchored at a different cell. Overflows after it are not checked.
                    if (owner != null && (owner.Row != overflow.Row || owner.Column != overflow.Column))
                        break;
                    if (overflow.Intersects(0, 0, endRow, endCol))
                    {
                        endCol = Math.Max(overflow.Column + overflow.ColumnCount, endCol);
                        endRow = Math.Max(overflow.Row + overflow.RowCount, endRow);
                    }
                }
                // The exclusive ends go back to inclusive bounds. The start bounds aq/ap set
                // earlier are left as they are.
                sheet.PrintInfo.@as = endCol - 1;
                sheet.PrintInfo.ar = endRow - 1;
            }
            else if (sheet.PrintInfo.PrintType == PrintType.CurrentPage)
            {
                // CurrentPage: with frozen rows or columns the start comes from the same cached
                // arrays as startRow/startCol, otherwise from the top row or left column of
                // viewport 0. The ends are the last row and column.
                if (sheet.FrozenRowCount != 0)
                    sheet.PrintInfo.ap = LayoutCache.ColumnWidths[sheetIndex];
                else
                    sheet.PrintInfo.ap = GetViewportTopRow(sheetIndex, 0);
                if (sheet.FrozenColumnCount != 0)
                    sheet.PrintInfo.aq = LayoutCache.RowHeights[sheetIndex];
                else
                    sheet.PrintInfo.aq = GetViewportLeftColumn(sheetIndex, 0);
                sheet.PrintInfo.@as = columnCount - 1;
                sheet.PrintInfo.ar = rowCount - 1;
                // PrintInfo.ce is filled from the current bounds, passed with exclusive ends.
                if (printShapes && ((GrapeCity.Spreadsheet.Drawing.IShapes)sheet.Worksheet.Drawing).Count > 0 || printNotes && sheet.Worksheet.IsCommentStorageAvailable())
                {
                    _shapeRenderer.EditHistory.m_ac(g, sheet, drawingTree, sheet.PrintInfo.ap, sheet.PrintInfo.aq, sheet.PrintInfo.ar + 1, sheet.PrintInfo.@as + 1, out sheet.PrintInfo.ce);
                }
            }
            else
            {
                // All other print types start from the clamped first cell and run to the last row
                // and column.
                sheet.PrintInfo.aq = firstCol;
                sheet.PrintInfo.ap = firstRow;
                sheet.PrintInfo.@as = columnCount - 1;
                sheet.PrintInfo.ar = rowCount - 1;
                // For a page range, at becomes the zero-based start page: PageStart 3 gives 2, and
                // PageStart 0 or less gives 0. This is skipped while an enhanced preview is active
                // or _skipFirstPageStart is set.
                if (sheet.PrintInfo.PrintType == PrintType.PageRange)
                {
                    if (!_isPrintPreviewActive || !sheet.PrintInfo.EnhancePreview)
                    {
                        if (!_skipFirstPageStart)
                            sheet.PrintInfo.at = sheet.PrintInfo.PageStart <= 0 ? 0 : sheet.PrintInfo.PageStart - 1;
                    }
                }
                // Without UseMax, shapes and notes only fill PrintInfo.ce. With UseMax, the block
                // below handles them.
                if (!sheet.PrintInfo.UseMax)
                {
                    if (printShapes && ((GrapeCity.Spreadsheet.Drawing.IShapes)sheet.Worksheet.Drawing).Count > 0 || printNotes && sheet.Worksheet.IsCommentStorageAvailable())
                    {
                        _shapeRenderer.EditHistory.m_ac(g, sheet, drawingTree, sheet.PrintInfo.ap, sheet.PrintInfo.aq, sheet.PrintInfo.ar + 1, sheet.PrintInfo.@as + 1, out sheet.PrintInfo.ce);
                    }
                }
            }

            // UseMax for every type except CellRange, which already trimmed itself above. This
            // computes exclusive maxima maxCol/maxRow and can only lower @as/ar.
            if (sheet.PrintInfo.UseMax && sheet.PrintInfo.PrintType != PrintType.CellRange)
            {
                int maxCol, maxRow;
                bool isChart = ((GrapeCity.Spreadsheet.ISheet)sheet.Worksheet).Type == GrapeCity.Spreadsheet.WorksheetType.Chart;
                // Chart sheets and models without non-empty counts skip the used-area trimming and
                // take the full model size instead.
                if (!isChart && sheet.DataModel is INonEmptyCells)
                {
                    int top = sheet.PrintInfo.ap;
                    int bottom = sheet.PrintInfo.ar;
                    int left = sheet.PrintInfo.aq;
                    int right = sheet.PrintInfo.@as;
                    int usedRows = ((INonEmptyCells)sheet.DataModel).NonEmptyRowCount;
                    int usedCols = ((INonEmptyCells)sheet.DataModel).NonEmptyColumnCount;
                    if (sheet.rowLayout != null && sheet.rowLayout.p_f != 0 && usedRows <= sheet.rowLayout.p_f)
                    {
                        for (int i = sheet.rowLayout.p_f - 1; i >= 0; i--)
                        {
                            if (sheet.rowLayout[i] != null)
                            {
                                if (sheet.DataModel.IsRowUsed((int)sheet.rowLayout[i]))
                                {
                                    usedRows = i + 1;
                                    break;
                                }
                            }
                            else if (sheet.DataModel.IsRowUsed(i))
                            {
                                usedRows = i + 1;
                                break;
                            }
                        }
                    }
                    // bottom/right are clamped to the used counts produced by the same backward
                    // scans as in the CellRange branch.
                    bottom = Math.Min(bottom, usedRows - 1);
                    if (sheet.columnLayout != null && sheet.columnLayout.p_f != 0 && usedCols <= sheet.columnLayout.p_f)
                    {
                        for (int i = sheet.columnLayout.p_f - 1; i >= 0; i--)
                        {
                            if (sheet.columnLayout[i] != null)
                            {
                                if (HasNonEmptyCellAt(sheet, (int)sheet.columnLayout[i]))
                                {
                                    usedCols = i + 1;
                                    break;
                                }
                            }
                            else if (HasNonEmptyCellAt(sheet, i))
                            {
                                usedCols = i + 1;
                                break;
                            }
                        }
                    }
                    right = Math.Min(right, usedCols - 1);
                    // Automatic merges and overflow are computed over the trimmed area. Unlike the
                    // CellRange branch, this does not check for chart sheets here, because the
                    // enclosing condition already excludes them.
                    ISheetSpanModel autoSpans = new DefaultSheetSpanModel();
                    global::CellOverflowMap overflowMap = new global::CellOverflowMap();
                    if (ContainsSheet(sheet))
                    {
                        SpreadView.MergeIdenticalCells(sheet, autoSpans, top, left, bottom, right);
                        SpreadView.SpanSameValueCells(sheet, autoSpans, top, left, bottom, right);
                        if (AllowCellOverflow)
                        {
                            bool printMode = e.IsPrintMode;
                            e.IsPrintMode = false;
                            SpreadView.PaintVisibleCells(e, sheet, overflowMap, top, left, bottom, right, autoSpans, 1, 1, ref spreadView.CellBlockGrid, ref spreadView.RowBands, ref spreadView.ColumnBands, spreadView.GetMaximumCellOverflowWidth(), Font, null, true, defaultCellType, null);
                            e.IsPrintMode = printMode;
                        }
                    }
                    maxCol = right + 1;
                    maxRow = bottom + 1;
                    // Sparklines in ExcelSparklineGroup groups extend the maxima to their row and
                    // column plus one. Other group kinds are ignored.
                    if (sheet.SparklineContainer != null && !sheet.SparklineContainer.IsEmpty)
                    {
                        foreach (ISparklineGroup group in (IEnumerable<ISparklineGroup>)sheet.SparklineContainer)
                        {
                            if (group is ExcelSparklineGroup)
                            {
                                foreach (ISparkline sparkline in (IEnumerable<ISparkline>)group)
                                {
                                    maxCol = Math.Max(maxCol, sparkline.Column + 1);
                                    maxRow = Math.Max(maxRow, sparkline.Row + 1);
                                }
                            }
                        }
                    }
                    // Sheet spans and then automatic spans extend the exclusive maxima, the same
                    // way as in the CellRange branch.
                    IEnumerator spans = sheet.SpanModel.GetEnumerator(0, 0, maxRow, maxCol);
                    while (spans.MoveNext())
                    {
                        Model.CellRange span = (Model.CellRange)spans.Current;
                        if (span.Intersects(0, 0, maxRow, maxCol))
                        {
                            maxCol = Math.Max(span.Column + span.ColumnCount, maxCol);
                            maxRow = Math.Max(span.Row + span.RowCount, maxRow);
                        }
                    }
                    IEnumerator autoSpanItems = autoSpans.GetEnumerator(0, 0, maxRow, maxCol);
                    while (autoSpanItems.MoveNext())
                    {
                        Model.CellRange span = (Model.CellRange)autoSpanItems.Current;
                        if (span.Intersects(0, 0, maxRow, maxCol))
                        {
                            maxCol = Math.Max(span.Column + span.ColumnCount, maxCol);
                            maxRow = Math.Max(span.Row + span.RowCount, maxRow);
                        }
                    }
                    // Overflow extension is skipped when BestFitCols or aw is set. Otherwise it
                    // keeps the same early stop at an overflow inside a span anchored elsewhere.
                    if (!sheet.PrintInfo.BestFitCols && !sheet.PrintInfo.aw)
                    {
                        IEnumerator overflows = overflowMap.m_c(0, 0, maxRow, maxCol);
                        while (overflows.MoveNext())
                        {
                            global::ExtendedCellRange overflow = (global::ExtendedCellRange)overflows.Current;
                            Model.CellRange owner = sheet.SpanModel.Find(overflow.Row, overflow.Column);
                            if (owner != null && (owner.Row != overflow.Row || owner.Column != overflow.Column))
                                break;
                            if (overflow.Intersects(0, 0, maxRow, maxCol))
                            {
                                maxCol = Math.Max(overflow.Column + overflow.ColumnCount, maxCol);
                                maxRow = Math.Max(overflow.Row + overflow.RowCount, maxRow);
                            }
                        }
                    }
                }
                else
                {
                    // The full model size is used, so the clamp at the end leaves @as/ar unchanged
                    // unless shapes or drawings come into play.
                    maxCol = sheet.DataModel.ColumnCount;
                    maxRow = sheet.DataModel.RowCount;
                }
                // Best fit takes the drawing container extent as counts. Otherwise the zoomed
                // pixel extent is turned into a cell range whose Row/Column are compared as
                // counts.
                if (printShapes && sheet.DrawingContainer.ContainedObjects.Count > 0)
                {
                    if (sheet.PrintInfo.BestFitRows || sheet.PrintInfo.BestFitCols)
                    {
                        Model.CellRange extent = sheet.DrawingContainer.m_cu(spreadView, sheet, g);
                        maxCol = Math.Max(extent.ColumnCount, maxCol);
                        maxRow = Math.Max(extent.RowCount, maxRow);
                    }
                    else
                    {
                        Point maxExtent = sheet.DrawingContainer.GetPrintMaxExtent();
                        float zoom = sheet.PrintInfo.p_i;
                        maxExtent.X = (int)(maxExtent.X * zoom);
                        maxExtent.Y = (int)(maxExtent.Y * zoom);
                        Model.CellRange extentRange = null;
                        if (maxExtent.X != 0 && maxExtent.Y != 0)
                            extentRange = spreadView.GetPrintableCellRange(g, sheet, maxExtent.X, maxExtent.Y);
                        maxCol = extentRange != null ? Math.Max(maxCol, extentRange.Column) : maxCol;
                        maxRow = extentRange != null ? Math.Max(maxRow, extentRange.Row) : maxRow;
                    }
                }
                // Here shapes and notes are measured across the whole sheet from (0,0) with
                // RowCount/ColumnCount as ends. Row2/Column2 + 1 are merged into the maxima.
                if (printShapes && ((GrapeCity.Spreadsheet.Drawing.IShapes)sheet.Worksheet.Drawing).Count > 0 || printNotes && sheet.Worksheet.IsCommentStorageAvailable())
                {
                    GrapeCity.Spreadsheet.Reference drawingRange = _shapeRenderer.EditHistory.m_ac(g, sheet, drawingTree, 0, 0, sheet.RowCount, sheet.ColumnCount, out sheet.PrintInfo.ce);
                    int drawingRows = drawingRange.Row2 + 1;
                    int drawingCols = drawingRange.Column2 + 1;
                    maxCol = Math.Max(maxCol, drawingCols);
                    maxRow = Math.Max(maxRow, drawingRows);
                }
                // Math.Min means UseMax can only shrink the end bounds set earlier, for example
                // @as 49 and maxCol 12 give @as 11.
                sheet.PrintInfo.@as = Math.Min(sheet.PrintInfo.@as, maxCol - 1);
                sheet.PrintInfo.ar = Math.Min(sheet.PrintInfo.ar, maxRow - 1);
            }
            // These copies are where m_UpdAutoPrintHeaderFooterRect/v reset ap and aq after each
            // pass.
            sheet.PrintInfo.au = sheet.PrintInfo.aq;
            sheet.PrintInfo.av = sheet.PrintInfo.ap;
        }

        /// <summary>
        /// Returns the rectangle for a page. PDF export and the default case use bo. The first page
        /// (index 0) uses _ad when DifferentFirstPageHeaderFooter is set. Odd zero-based indexes
        /// use _ae when OddAndEvenPagesHeaderFooter is set. Headers are shifted by bg horizontally
        /// and by bh, _dx or _dy vertically to match the chosen case, and footers are not moved.
        /// </summary>
        internal System.Drawing.RectangleF GetHeaderFooterRectPosition(SheetView sheet, int pageNumber, bool isHeader)
        {
            System.Drawing.RectangleF newRect;
            // PDF export always takes the default rectangle, whatever the first-page or odd/even
            // settings say.
            bool useExcelLayout = IsPdfExport;
            GrapeCity.Spreadsheet.Worksheet activeSheet = sheet.Worksheet;
            if (useExcelLayout)
            {
                newRect = sheet.PrintInfo.bo;
                if (isHeader)
                    newRect.Offset(sheet.PrintInfo.bg, sheet.PrintInfo.bh);
            }
            else if (activeSheet.PageSetup.DifferentFirstPageHeaderFooter && pageNumber == 0)
            {
                newRect = sheet.PrintInfo._ad;
                if (isHeader)
                    newRect.Offset(sheet.PrintInfo.bg, sheet.PrintInfo._dx);
            }
            else if (activeSheet.PageSetup.OddAndEvenPagesHeaderFooter && pageNumber % 2 == 1)
            {
                // pageNumber % 2 == 1 matches indexes 1, 3, 5…, which are the 2nd, 4th and 6th
                // printed pages.
                newRect = sheet.PrintInfo._ae;
                if (isHeader)
                    newRect.Offset(sheet.PrintInfo.bg, sheet.PrintInfo._dy);
            }
            else
            {

                newRect = sheet.PrintInfo.bo;
                if (isHeader)
                    newRect.Offset(sheet.PrintInfo.bg, sheet.PrintInfo.bh);
            }

            return newRect;
        }

        /// <summary>
        /// Same selection and offsets as GetHeaderFooterRectPosition, but it reads bp, _ag and _ah.
        /// </summary>
        internal System.Drawing.RectangleF GetHeaderFooterRectPosition2(SheetView sheet, int pageNumber, bool isHeader)
        {
            System.Drawing.RectangleF newRect;
            bool useExcelLayout = IsPdfExport;
            GrapeCity.Spreadsheet.Worksheet activeSheet = sheet.Worksheet;
            if (useExcelLayout)
            {
                newRect = sheet.PrintInfo.bp;
                if (isHeader)
                    newRect.Offset(sheet.PrintInfo.bg, sheet.PrintInfo.bh);
            }
            else if (activeSheet.PageSetup.DifferentFirstPageHeaderFooter && pageNumber == 0)
            {
                newRect = sheet.PrintInfo._ag;
                if (isHeader)
                    newRect.Offset(sheet.PrintInfo.bg, sheet.PrintInfo._dx);
            }
            else if (activeSheet.PageSetup.OddAndEvenPagesHeaderFooter && pageNumber % 2 == 1)
            {
                newRect = sheet.PrintInfo._ah;
                if (isHeader)
                    newRect.Offset(sheet.PrintInfo.bg, sheet.PrintInfo._dy);
            }
            else
            {

                newRect = sheet.PrintInfo.bp;
                if (isHeader)
                    newRect.Offset(sheet.PrintInfo.bg, sheet.PrintInfo.bh);
            }

            return newRect;
        }

        /// <summary>
        /// Reads aj, _cb and _cc. Both the header and the footer are shifted here: the header right
        /// by bg, the footer left by bg, and both down by the vertical value for the case. The
        /// offsets are truncated to int first, so bg 12.7 moves the rectangle by 12.
        /// </summary>
        internal System.Drawing.RectangleF GetHeaderFooterRectPositionExcel(SheetView sheet, int pageNumber, bool isHeader)
        {
            System.Drawing.RectangleF newRect;
            bool useExcelLayout = IsPdfExport;
            GrapeCity.Spreadsheet.Worksheet activeSheet = sheet.Worksheet;
            if (useExcelLayout)
            {
                newRect = sheet.PrintInfo.aj;
                if (isHeader)
                    newRect.Offset((int)sheet.PrintInfo.bg, (int)sheet.PrintInfo.bh);
                else
                    newRect.Offset(-(int)sheet.PrintInfo.bg, (int)sheet.PrintInfo.bh);
            }
            else if (activeSheet.PageSetup.DifferentFirstPageHeaderFooter && pageNumber == 0)
            {
                newRect = sheet.PrintInfo._cb;
                if (isHeader)
                    newRect.Offset((int)sheet.PrintInfo.bg, (int)sheet.PrintInfo._dx);
                else
                    newRect.Offset(-(int)sheet.PrintInfo.bg, (int)sheet.PrintInfo._dx);
            }
            else if (activeSheet.PageSetup.OddAndEvenPagesHeaderFooter && pageNumber % 2 == 1)
            {
                newRect = sheet.PrintInfo._cc;
                if (isHeader)
                    newRect.Offset((int)sheet.PrintInfo.bg, (int)sheet.PrintInfo._dy);
                else
                    newRect.Offset(-(int)sheet.PrintInfo.bg, (int)sheet.PrintInfo._dy);
            }
            else
            {

                newRect = sheet.PrintInfo.aj;
                if (isHeader)
                    newRect.Offset((int)sheet.PrintInfo.bg, (int)sheet.PrintInfo.bh);
                else
                    newRect.Offset(-(int)sheet.PrintInfo.bg, (int)sheet.PrintInfo.bh);
            }

            return newRect;
        }

        /// <summary>
        /// Same selection and header-only offsets as GetHeaderFooterRectPosition, but it reads ai,
        /// _by and _bz.
        /// </summary>
        internal System.Drawing.RectangleF GetHeaderFooterRectPositionChineseExcel(SheetView sheet, int pageNumber, bool isHeader)
        {
            System.Drawing.RectangleF newRect;
            bool useExcelLayout = IsPdfExport;
            GrapeCity.Spreadsheet.Worksheet activeSheet = sheet.Worksheet;
            if (useExcelLayout)
            {
                newRect = sheet.PrintInfo.ai;
                if (isHeader)
                    newRect.Offset(sheet.PrintInfo.bg, sheet.PrintInfo.bh);
            }
            else if (activeSheet.PageSetup.DifferentFirstPageHeaderFooter && pageNumber == 0)
            {
                newRect = sheet.PrintInfo._by;
                if (isHeader)
                    newRect.Offset(sheet.PrintInfo.bg, sheet.PrintInfo._dx);
            }
            else if (activeSheet.PageSetup.OddAndEvenPagesHeaderFooter && pageNumber % 2 == 1)
            {
                newRect = sheet.PrintInfo._bz;
                if (isHeader)
                    newRect.Offset(sheet.PrintInfo.bg, sheet.PrintInfo._dy);
            }
            else
            {

                newRect = sheet.PrintInfo.ai;
                if (isHeader)
                    newRect.Offset(sheet.PrintInfo.bg, sheet.PrintInfo.bh);
            }

            return newRect;
        }

        /// <summary>
        /// Lays the sheet out into pages and reports whether the page counts fit. When checkFirst
        /// is false both limits are int.MaxValue, so the result is true. The recorded pages end up
        /// in PrintInfo._dc and their count in _ej.
        /// </summary>
        bool m_TrySmartPrintPage(global::CellPaintingContext e, bool checkFirst)
        {
            Graphics g = e.Graphics; SheetView sheet = e.sheetView; int viewIndex = sheet.RalraNo.Sheets.IndexOf(sheet);
            HybridDictionary rowDict = null;
            HybridDictionary colDict = null;
            // A fresh row dictionary is made for best-fit rows, and the per-sheet cache array is
            // created lazily with one slot per sheet. At the end it is stored in
            // LayoutCache.ColumnDictionaries.
            if (sheet.PrintInfo.BestFitRows)
            {
                if (LayoutCache.ColumnDictionaries == null)
                    LayoutCache.ColumnDictionaries = new HybridDictionary[Sheets.Count];
                rowDict = new HybridDictionary();
            }

            // aw or BestFitCols gives a column dictionary, which is stored in
            // LayoutCache.RowDictionaries.
            if (sheet.PrintInfo.aw || sheet.PrintInfo.BestFitCols)
            {
                if (LayoutCache.RowDictionaries == null)
                    LayoutCache.RowDictionaries = new HybridDictionary[Sheets.Count];
                colDict = new HybridDictionary();
            }
            // Any existing per-sheet page measure lists are emptied before the new layout. A null
            // list is left alone.
            List<float> col_height = GetPageMeasures(sheet, false, false);
            if (col_height != null)
                col_height.Clear();
            List<float> row_width = GetPageMeasures(sheet, true, false);
            if (row_width != null)
                row_width.Clear();
            // A non-positive SmartPrintPagesTall/Wide counts as 1. widthCount is later compared
            // with bi and rowCount with bj.
            int widthCount = checkFirst ? (sheet.PrintInfo.SmartPrintPagesTall <= 0 ? 1 : sheet.PrintInfo.SmartPrintPagesTall) : int.MaxValue;
            int rowCount = checkFirst ? (sheet.PrintInfo.SmartPrintPagesWide <= 0 ? 1 : sheet.PrintInfo.SmartPrintPagesWide) : int.MaxValue;
            sheet.PrintInfo.bi = 0;
            sheet.PrintInfo.bj = 0;
            // PageOrder 0 is treated as 1. A value of 2 makes the row-band loop the outer one, and
            // anything else makes the column-band loop the outer one.
            int tmp = (int)sheet.PrintInfo.PageOrder;
            if (tmp == 0)
                tmp = 1;
            sheet.PrintInfo._ej = 0;
            sheet.PrintInfo._dc = new global::CellLayoutCollection();
            // A chart sheet becomes exactly one page sized by PrintInfo.ae. It spans from ap/aq to
            // the last row and column, and all three counters become 1.
            if (((GrapeCity.Spreadsheet.ISheet)sheet.Worksheet).Type == GrapeCity.Spreadsheet.WorksheetType.Chart)
            {
                float tmp_h;
                tmp_h = sheet.PrintInfo.be = sheet.PrintInfo.ae.Height;
                col_height = GetPageMeasures(sheet, false, true);
                col_height.Add(tmp_h);
                float tmp_w;
                tmp_w = sheet.PrintInfo.bf = sheet.PrintInfo.ae.Width;
                row_width = GetPageMeasures(sheet, true, true);
                row_width.Add(tmp_w);
                sheet.PrintInfo._dc.Add(
                    new global::CellLayout(sheet.PrintInfo.ap, sheet.PrintInfo.aq, sheet.RowCount - 1, sheet.ColumnCount - 1,
                    tmp_w, tmp_h));
                sheet.PrintInfo._ej++;
                sheet.PrintInfo.bi++;
                sheet.PrintInfo.bj++;
            }
            else if (tmp == 2)
            {
                m_UpdAutoPrintHeaderFooterRect(e, tmp, -1, -1, rowDict, colDict, checkFirst);
            }
            else
            {
                m_UpdAutoPrintHeaderFooterv(e, tmp, -1, -1, rowDict, colDict, checkFirst);
            }
            // The dictionaries filled during pagination are cached under the sheet's index.
            if (rowDict != null)
                LayoutCache.ColumnDictionaries[viewIndex] = rowDict;
            if (colDict != null)
                LayoutCache.RowDictionaries[viewIndex] = colDict;

            // Fails when more row passes (bi) or column passes (bj) were counted than allowed. For
            // example, SmartPrintPagesWide 1 with bj 2 returns false.
            if (sheet.PrintInfo.bi > widthCount || sheet.PrintInfo.bj > rowCount)
                return false;
            else
                return true;
        }

        /// <summary>
        /// Records one page covering the current start aq/ap up to the given end column and row,
        /// with size bf × be, and counts it in _ej. It returns false when the start is past the
        /// end, which stops the calling loops.
        /// </summary>
        bool m_InnerTrySmartPrintPage(SheetView sheet, int endCol, int endRow)
        {
            bool retPrint = true;
            // The check comes before the range test, so a second CurrentPage call returns true
            // without recording or changing anything.
            if (sheet.PrintInfo.PrintType == PrintType.CurrentPage)
            {
                if (sheet.PrintInfo._dc.Count == 1)//CurrentPageの場合は、1ページしか印刷されない。
                    return true;
            }
            if (sheet.PrintInfo.aq <= sheet.PrintInfo.@as && sheet.PrintInfo.ap <= sheet.PrintInfo.ar)
            {
                //現在見えているページを記録
                sheet.PrintInfo._dc.Add(new global::CellLayout(sheet.PrintInfo.ap, sheet.PrintInfo.aq, endRow, endCol, sheet.PrintInfo.bf, sheet.PrintInfo.be));
                sheet.PrintInfo._ej++;
            }
            else
            {
                retPrint = false;
            }

            return retPrint;
        }

        /// <summary>
        /// Row-band loop. It asks PaginateRows for the last row that fits on a page, records a band
        /// when it is the inner loop or runs the column loop for that band when tmp is 2, then
        /// moves ap past the band. bi is reset on every entry, so when this is the inner loop it
        /// holds the count from the most recent pass.
        /// </summary>
        bool m_UpdAutoPrintHeaderFooterRect(global::CellPaintingContext e, int tmp, int col, int row, HybridDictionary rowDict, HybridDictionary colDict, bool checkFirst)
        {
            int endRow;
            bool retPrint = true;
            SheetView sheet = e.sheetView;
            sheet.PrintInfo.bi = 0;

            do
            {
                // The page end is clamped to ar and to the sheet's last row. For example, ap 0,
                // PaginateRows 45 and ar 30 give one band 0–30, after which ap becomes 31 and the
                // loop ends.
                endRow = PaginateRows(e, rowDict, checkFirst);
                endRow = Math.Min(endRow, sheet.PrintInfo.ar);
                endRow = Math.Min(endRow, sheet.RowCount - 1);
                // A negative end or a start past the end means no rows are left, so the loop ends
                // without recording a band.
                if (sheet.PrintInfo.ap > endRow || endRow < 0)
                    break;
                if (tmp == 2)
                {
                    retPrint = m_UpdAutoPrintHeaderFooterv(e, tmp, col, endRow, rowDict, colDict, checkFirst);
                }
                else
                {
                    retPrint = m_InnerTrySmartPrintPage(sheet, col, endRow);
                }
                // Stops after this band if the inner step returned false.
                sheet.PrintInfo.ap = endRow + 1;
                sheet.PrintInfo.bi++;
            }
            while (retPrint && sheet.PrintInfo.ap <= sheet.PrintInfo.ar);
            // ap is put back to the start copied in m_CalcPrintRange so that the next outer band
            // starts its rows from the top again.
            sheet.PrintInfo.ap = sheet.PrintInfo.av;
            return retPrint;
        }

        bool m_UpdAutoPrintHeaderFooterv(global::CellPaintingContext e, int tmp, int col, int row, HybridDictionary rowDict, HybridDictionary colDict, bool checkFirst)
        {
            int endCol;
            bool retPrint = true;
            SheetView sheet = e.sheetView;
            sheet.PrintInfo.bj = 0;
            do
            {
                endCol = PaginateColumns(e, colDict, checkFirst);
                endCol = Math.Min(endCol, sheet.PrintInfo.@as);
                endCol = Math.Min(endCol, sheet.ColumnCount - 1);
                if (sheet.PrintInfo.aq > endCol || endCol < 0)
                    break;

                // When the column loop is outer, col is -1 in the first call from
                // m_TrySmartPrintPage. The real end column comes from this loop and is passed down
                // to the row loop.
                if (tmp != 2)
                {
                    retPrint = m_UpdAutoPrintHeaderFooterRect(e, tmp, endCol, row, rowDict, colDict, checkFirst);
                }
                else
                {
                    retPrint = m_InnerTrySmartPrintPage(sheet, endCol, row);
                }
                // The next column band starts just past this one, for example endCol 7 gives aq 8.
                sheet.PrintInfo.aq = endCol + 1;
                sheet.PrintInfo.bj++;


            }
            while (retPrint && sheet.PrintInfo.aq <= sheet.PrintInfo.@as);
            sheet.PrintInfo.aq = sheet.PrintInfo.au;
            return retPrint;
        }

        #region iPageSetup取得
        /// <summary>
        /// Picks the page setup for a zero-based page number with the same order as the
        /// header/footer helpers. It returns FirstPage for index 0 when that is enabled, EvenPage
        /// for odd indexes when odd/even is enabled, and otherwise the worksheet's PageSetup
        /// itself.
        /// </summary>
        internal GrapeCity.Spreadsheet.Printing.IPageSetup m_GetIPageSetup(GrapeCity.Spreadsheet.Worksheet workSheet, int pageNo)
        {
            GrapeCity.Spreadsheet.Printing.PageSetup pageData;
            if (workSheet.PageSetup.DifferentFirstPageHeaderFooter && pageNo == 0)
            {
                pageData = workSheet.PageSetup.FirstPage;
            }
            else if (workSheet.PageSetup.OddAndEvenPagesHeaderFooter && pageNo % 2 == 1) // Left.Page
            {
                // Index 1 is the 2nd printed page, so odd zero-based indexes map to EvenPage.
                pageData = workSheet.PageSetup.EvenPage;
            }
            else
            {
                pageData = workSheet.PageSetup;
            }

            return pageData;
        }
        #endregion iPageSetup取得
    }
}
