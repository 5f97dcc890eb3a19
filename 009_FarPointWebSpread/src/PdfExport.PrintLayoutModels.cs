/*
 * Lays out one PDF print page of a sheet: it turns row, column and header sizes into position
 * lists, places spanned header cells over them, and records automatic row merges into a span
 * model. The viewport builders read the page's row and column range from PrintInfo.pageLayoutModel
 * at PrintInfo.page, start from offsets taken from PrintInfo rectangles, and scale by ZoomFactor,
 * where 0 counts as 1. Sizes are either stored sizes or sizes measured through IPdfSupport
 * renderers. The cell-layout builders need the row and column layouts built first, because spans
 * are positioned from their first entries. Column footer rows are carried in row layouts as
 * indexes of RowCount and above.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using FarPoint.Web.Spread;
using FarPoint.Web.Spread.Model;
using FarPoint.Web.Spread.Renderer;

namespace FarPoint.Web.Spread
{
    internal partial class PdfExport
    {
        #region FindAutoMergeRowBase
        /// <summary>
        /// Adds a one-row span to mergeModel for each run of two or more adjacent cells in a row
        /// that share the same non-empty text. This covers every row from topRow to bottomRow whose
        /// merge policy is not None. A cell already covered by the sheet's SpanModel or by
        /// mergeModel ends a run. Under Restricted policy, for rows after the first, a run is kept
        /// only where the row above lies under the same mergeModel range as the run's first cell.
        /// Example: texts A, A, A, B in columns 0 to 3 under Always add one range at column 0
        /// spanning 3 columns.
        /// </summary>
        internal static void FindAutoMergeRowBase(SheetView sheetView, ISheetSpanModel mergeModel, int topRow, int leftColumn, int bottomRow, int rightColumn)
        {
            // find first parent
            while (topRow > 0)
            {
                // topRow is a view row, so the policy is looked up through its model row.
                MergePolicy parentMergePolicy = sheetView.RowAxisModel.GetMergePolicy(sheetView.GetModelRowFromViewRow(topRow));
                if (parentMergePolicy == MergePolicy.None ||
                    parentMergePolicy == MergePolicy.Always)
                {
                    break;
                }
                topRow--;
            }

            // Rows are handled top to bottom, so merges added for one row are already in
            // mergeModel when the Restricted check of the next row reads them.
            for (int row = topRow; row <= bottomRow; row++)
            {
                MergePolicy mergePolicy = sheetView.RowAxisModel.GetMergePolicy(sheetView.GetModelRowFromViewRow(row));
                if (mergePolicy != MergePolicy.None)
                {
                    // index is where the scan starts. It is column 0 when the text at leftColumn
                    // is empty; otherwise it is leftColumn moved left over equal-text cells, so a
                    // run that begins before leftColumn is merged from its own start.
                    int index = 0;
                    string text = sheetView.GetText(row, leftColumn);

                    if (text != null && text.Length > 0)
                    {
                        index = leftColumn;
                        while (index > 0)
                        {
                            // find parent restricted merge
                            string compareText = sheetView.GetText(row, index - 1);
                            if (compareText == null || compareText.Length == 0 ||
                                !(text.Equals(compareText)))
                            {
                                break;
                            }

                            // On row 0 the span lookups are skipped, so only the text comparison
                            // ends the walk to the left.
                            if (row > 0)
                            {
                                CellRange spanCell = sheetView.SpanModel.Find(row, index - 1);
                                if (spanCell == null)
                                {
                                    spanCell = mergeModel.Find(row, index - 1);
                                }

                                // A cell to the left that is already spanned stops the walk,
                                // leaving index on the first cell after it.
                                if (spanCell != null)
                                {
                                    break;
                                }
                            }

                            index--;
                        }
                    }

                    // count is the number of cells past index in the current run. index advances
                    // by count + 1 on each pass, so a merged run is skipped as a whole and an
                    // unmerged cell moves the scan one column.
                    int count = 0;
                    while (index <= rightColumn)
                    {
                        CellRange mr;
                        mr = sheetView.SpanModel.Find(row, index);
                        if (mr == null)
                        {
                            mr = mergeModel.Find(row, index);
                        }


                        // A cell already in a span is not merged again; the scan moves on by one
                        // column.
                        if (mr != null)
                        {
                            count = 0;
                        }
                        else
                        {
                            text = sheetView.GetText(row, index);

                            if (text == null || text.Length == 0)
                            {
                                count = 0; ;
                            }
                            else
                            {
                                // Under Restricted policy, a cell with no mergeModel range
                                // directly above it cannot start a run and is skipped.
                                if (mergePolicy == MergePolicy.Restricted && row > 0)
                                {
                                    mr = mergeModel.Find(row - 1, index);
                                    if (mr == null)
                                    {
                                        count = 0;
                                        index += count + 1;
                                        continue;
                                    }
                                }

                                CellRange parentMR = null;
                                count = 0;
                                // The run grows while the next column exists in the sheet and
                                // holds the same non-empty text. Only ColumnCount bounds this
                                // loop, so a run that starts inside the range may extend past
                                // rightColumn.
                                while (index + count + 1 < sheetView.ColumnCount)
                                {
                                    string compareText = sheetView.GetText(row, index + count + 1);
                                    if (compareText == null || compareText.Length == 0 ||
                                        !(text.Equals(compareText)))
                                    {
                                        break;
                                    }

                                    if (row > 0)
                                    {
                                        parentMR = sheetView.SpanModel.Find(row, index + count + 1);
                                        if (parentMR == null)
                                        {
                                            parentMR = mergeModel.Find(row, index + count + 1);
                                        }

                                        if (parentMR != null)
                                        {
                                            break;
                                        }

                                        // The next cell must lie under the same range in the row
                                        // above as the run's first cell, which keeps the new merge
                                        // inside its parent merge.
                                        if (mergePolicy == MergePolicy.Restricted && row > 0)
                                        {
                                            parentMR = mergeModel.Find(row - 1, index + count + 1);
                                            if (parentMR == null || mr == null || !((object)parentMR).Equals(mr))
                                            {
                                                break;
                                            }
                                        }

                                    }
                                    count++;
                                }
                                // A run of a single cell adds nothing. With count 2, a range of
                                // one row and three columns is added at index.
                                if (count > 0)
                                {
                                    mergeModel.Add(row, index, 1, count + 1);
                                }
                            }
                        }
                        index += count + 1;
                    }
                }
            }
        }
        #endregion

        #region FindAutoMergeRow
        /// <summary>
        /// Forwards all arguments unchanged to FindAutoMergeRowBase.
        /// </summary>
        internal static void FindAutoMergeRow(SheetView sheetView, ISheetSpanModel mergeModel, int topRow, int leftColumn, int bottomRow, int rightColumn)
        {

            FindAutoMergeRowBase(sheetView, mergeModel, topRow, leftColumn, bottomRow, rightColumn);
        }
        #endregion

        #region GetPreferredPrintRowHeight
        /// <summary>
        /// Returns the printed height a row needs: the tallest preferred height among its
        /// row-header cells and its first NonEmptyColumnCount data cells. Each cell is measured by
        /// its renderer's IPdfSupport.GetPreferredSize at the column width minus horizontal
        /// borders. The result is then grown by the vertical borders, the vertical margins and the
        /// fixed values column and row2, which are 1 each. Example: a measured height of 14 with
        /// borders 1+1 and margins 2+2 gives 14 + 2 + 1 + 1 + 4 = 22.
        /// </summary>
        private float GetPreferredPrintRowHeight(SheetView sheetView, Graphics g, int row)
        {
            float rowHeight = 0;
            int hborder = 0;
            int vborder = 0;
            int vMargin = 0;

            FarPoint.Web.Spread.StyleInfo style = new FarPoint.Web.Spread.StyleInfo();
            Appearance cs = new Appearance();

            IRenderer r;

            int rowHeaderAutoText = sheetView.RowHeaderAutoTextIndex;
            // The row-header loop below runs when GetRowHeaderPrinted returns true, because this
            // flag holds its negation.
            bool isRowHeaderPrinted = !sheetView.PrintInfo.GetRowHeaderPrinted(sheetView.RowHeaderVisible);
            Size size;
            int column = 1;
            int row2 = 1;
            // A RowHeaderAutoTextIndex of -1 is treated as the last row-header column, which then
            // takes the generated row label.
            if (rowHeaderAutoText == -1)
            {
                rowHeaderAutoText = sheetView.RowHeaderColumnCount - 1;
            }

            // Clip and transform are cleared so the page's drawing state cannot change the
            // measurement; the saved state is restored before each return.
            GraphicsState state = g.Save();
            g.ResetClip();
            g.ResetTransform();
            if (!isRowHeaderPrinted)
            {
                // Each row-header cell's composite style is loaded into the same style and cs
                // objects, which are reused for every cell; the alternating-row index is row
                // modulo AltRowCount.
                for (int j = 0; j < sheetView.RowHeader.ColumnCount; j++)
                {
                    sheetView.RowHeaderStyleModel.GetCompositeInfo(row, j,
                        row % sheetView.RowHeaderStyleModel.AltRowCount, style);
                    style.GetAppearance(cs);
                    cs.Page = sheetView.RalraNo.Page;
                    cs.Spread = sheetView.RalraNo;
                    // A cell without its own font is measured with spread.Font.
                    if (cs.Font == null)
                    {
                        cs.Font = spread.Font;
                    }
                    // A header cell without a renderer is measured with the sheet's default cell
                    // type.
                    r = style.Renderer;
                    if (r == null)
                    {
                        r = sheetView.GetDefaultCellType();
                    }
                    // Border sizes are taken off the space offered to the renderer and added back
                    // to the result, so the height covers the content plus its borders.
                    if (style.Border != null)
                    {
                        hborder = style.Border.LeftSize + style.Border.RightSize;
                        vborder = style.Border.TopSize + style.Border.BottomSize;
                    }
                    else
                    {
                        hborder = 0;
                        vborder = 0;
                    }
                    if (style.Margin != null && !style.Margin.IsEmpty)
                    {
                        vMargin = style.Margin.Top + style.Margin.Bottom;
                    }
                    else
                    {
                        vMargin = 0;
                    }
                    if (r != null)
                    {
                        size = new Size((sheetView.RowHeaderColumnAxisModel.GetVisible(j) ? sheetView.RowHeaderColumnAxisModel.GetSize(j) : 0) - hborder, (sheetView.RowAxisModel.GetVisible(row) ? sheetView.RowAxisModel.GetSize(row) : 0) - vborder);
                        // Height is opened to int.MaxValue so only the width limits the renderer,
                        // and it can report the full height of the content.
                        size.Height = int.MaxValue;
                        if (r is IPdfSupport)
                        {
                            IPdfSupport pdfSupport = r as IPdfSupport;
                            // Only the auto-text column is measured with the generated label from
                            // GetRowLabel; the other header columns use their stored cell value.
                            if (j == rowHeaderAutoText)
                            {
                                size = pdfSupport.GetPreferredSize(g, size, cs, sheetView.GetRowLabel(row, j), 1f, sheetView.PrintInfo.BestFitCols, sheetView.PrintInfo.BestFitRows);
                            }
                            else
                            {
                                size = pdfSupport.GetPreferredSize(g, size, cs, sheetView.RowHeader.Cells[row, j].Value, 1f, sheetView.PrintInfo.BestFitCols, sheetView.PrintInfo.BestFitRows);
                            }
                        }


                        // rowHeight keeps the largest total over the header cells, each grown by
                        // its own borders and margins.
                        rowHeight = Math.Max(size.Height + vborder + column + row2 + vMargin, rowHeight);
                    }
                }
            }
            // With no columns, only the row-header height is returned.
            if (sheetView.ColumnCount == 0)
            {
                g.Restore(state);
                return rowHeight;
            }

            column = 1;
            row2 = 1;
            // Data cells use the row index as given for both the style lookup and the value. A
            // cell whose renderer is null or lacks IPdfSupport adds nothing here.
            for (int i = 0; i < sheetView.NonEmptyColumnCount; i++)
            {
                sheetView.StyleModel.GetCompositeInfo(row, i,
                     row % sheetView.StyleModel.AltRowCount, style);
                style.GetAppearance(cs);
                cs.Page = sheetView.RalraNo.Page;
                cs.Spread = sheetView.RalraNo;
                if (cs.Font == null)
                {
                    cs.Font = spread.Font;
                }
                r = style.Renderer;

                if (style.Border != null)
                {
                    hborder = style.Border.LeftSize + style.Border.RightSize;
                    vborder = style.Border.TopSize + style.Border.BottomSize;
                }
                else
                {
                    hborder = 0;
                    vborder = 0;
                }
                if (style.Margin != null && !style.Margin.IsEmpty)
                {
                    vMargin = style.Margin.Top + style.Margin.Bottom;
                }
                else
                {
                    vMargin = 0;
                }
                if (r != null && r is IPdfSupport)
                {
                    size = new Size((sheetView.ColumnAxisModel.GetVisible(i) ? sheetView.ColumnAxisModel.GetSize(i) : 0) - hborder,
                        (sheetView.RowAxisModel.GetVisible(row) ? sheetView.RowAxisModel.GetSize(row) : 0) - vborder);
                    size.Height = int.MaxValue;
                    size = ((IPdfSupport)r).GetPreferredSize(g, size, cs, sheetView.Cells[row, i].Value, 1f, sheetView.PrintInfo.BestFitCols, sheetView.PrintInfo.BestFitRows);
                    // A measured height of zero adds nothing, so an empty cell does not contribute
                    // its borders and margins on their own.
                    if (size.Height > 0)
                    {
                        rowHeight = Math.Max(size.Height + vborder + column + row2 + vMargin, rowHeight);
                    }
                }
            }

            g.Restore(state);
            return rowHeight;
        }
        #endregion

        #region GetPreferredPrintColumnWidth
        /// <summary>
        /// Returns the printed width a view column needs: the widest preferred width among its
        /// column-header cells and data cells, measured through IPdfSupport. The width is then
        /// grown by the horizontal borders, the horizontal margins and column2 and row2, which are
        /// 1 each. Example: a measured width of 50 with borders 1+1 and margins 3+3 gives 50 + 2 +
        /// 1 + 1 + 6 = 60.
        /// </summary>
        private float GetPreferredPrintColumnWidth(SheetView sheetView, Graphics g, int column)
        {
            float columnWidth = 0;
            int hborder = 0;
            int vborder = 0;
            int hMargin = 0;

            FarPoint.Web.Spread.StyleInfo style = new FarPoint.Web.Spread.StyleInfo();
            Appearance cs = new Appearance();

            // The column-header loop below runs when GetColumnHeaderPrinted returns true, because
            // this flag holds its negation.
            bool printColumnHeader = !sheetView.PrintInfo.GetColumnHeaderPrinted(sheetView.ColumnHeaderVisible);
            IRenderer r;
            Size size;
            int columnHeaderAutoText = sheetView.ColumnHeaderAutoTextIndex;
            int mColumn, mRow2;
            int column2 = 1;
            int row2 = 1;

            GraphicsState state = g.Save();
            g.ResetClip();
            g.ResetTransform();

            // A value of -1 makes the last column-header row the one measured with the generated
            // column label.
            if (columnHeaderAutoText == -1)
            {
                columnHeaderAutoText = sheetView.ColumnHeaderRowCount - 1;
            }
            // Styles and axis sizes are read by model column, while header cells, labels and data
            // cells are indexed by the view column passed in.
            mColumn = sheetView.GetModelColumnFromViewColumn(column);
            if (!printColumnHeader)
            {
                for (int j = 0; j < sheetView.ColumnHeader.RowCount; j++)
                {
                    sheetView.ColumnHeaderStyleModel.GetCompositeInfo(j, mColumn,
                        j % sheetView.ColumnHeaderStyleModel.AltRowCount, style);
                    style.GetAppearance(cs);
                    cs.Page = sheetView.RalraNo.Page;
                    cs.Spread = sheetView.RalraNo;
                    if (cs.Font == null)
                    {
                        cs.Font = spread.Font;
                    }
                    r = style.Renderer;
                    if (r == null)
                    {
                        r = sheetView.GetDefaultCellType();
                    }
                    if (style.Border != null)
                    {
                        hborder = style.Border.LeftSize + style.Border.RightSize;
                        vborder = style.Border.TopSize + style.Border.BottomSize;
                    }
                    else
                    {
                        hborder = 0;
                    }
                    if (style.Margin != null && !style.Margin.IsEmpty)
                    {
                        hMargin = style.Margin.Left + style.Margin.Right;
                    }
                    else
                    {
                        hMargin = 0;
                    }
                    if (r != null)
                    {
                        size = new Size((sheetView.ColumnAxisModel.GetVisible(mColumn) ?
                            sheetView.ColumnAxisModel.GetSize(mColumn) : 0), (sheetView.ColumnHeaderRowAxisModel.GetVisible(j) ?
                            sheetView.ColumnHeaderRowAxisModel.GetSize(j) : 0));
                        // The width offered to the renderer is never less than the widest result
                        // so far, so each later cell is measured at least that wide.
                        size.Width = Math.Max(size.Width, (int)columnWidth);

                        if (r is IPdfSupport)
                        {
                            IPdfSupport pdfSupport = r as IPdfSupport;
                            if (j == columnHeaderAutoText)
                            {
                                size = pdfSupport.GetPreferredSize(g, size, cs, sheetView.GetColumnLabel(j, column), 1f, sheetView.PrintInfo.BestFitCols, sheetView.PrintInfo.BestFitRows);
                            }
                            else
                            {
                                size = pdfSupport.GetPreferredSize(g, size, cs, sheetView.ColumnHeader.Cells[j, column].Value, 1f, sheetView.PrintInfo.BestFitCols, sheetView.PrintInfo.BestFitRows);
                            }

                        }
                        if (size.Width > 0)
                        {
                            columnWidth = Math.Max(size.Width + hborder + column2 + row2 + hMargin, columnWidth);
                        }
                    }
                }
            }
            // With no rows, only the column-header width is returned.
            if (sheetView.RowCount == 0)
            {
                g.Restore(state);
                return columnWidth;
            }
            column2 = 1;
            row2 = 1;

            StyleInfo lastRowStyle = null;
            // Reads the style set directly on this column at row -1. When one exists and
            // NonEmptyRowCount is -1, the loop bound becomes 0.
            lastRowStyle = sheetView.StyleModel.GetDirectInfo(-1, column, lastRowStyle);

            int rowEnd = sheetView.NonEmptyRowCount;
            if (lastRowStyle != null)
                if (rowEnd == -1)
                    rowEnd = 0;

            // Rows are walked in model order. The view row from GetViewRowFromModelRow picks the
            // alternating style and the cell value, while the model row picks the style and the
            // row size.
            for (mRow2 = 0; mRow2 < rowEnd; mRow2++)
            {
                int actualVRow2 = sheetView.GetViewRowFromModelRow(mRow2);
                sheetView.StyleModel.GetCompositeInfo(mRow2, mColumn,
                    actualVRow2 % sheetView.StyleModel.AltRowCount, style);
                style.GetAppearance(cs);
                cs.Page = sheetView.RalraNo.Page;
                cs.Spread = sheetView.RalraNo;
                if (cs.Font == null)
                {
                    cs.Font = spread.Font;
                }
                r = style.Renderer;
                if (style.Border != null)
                {
                    hborder = style.Border.LeftSize + style.Border.RightSize;
                    vborder = style.Border.TopSize + style.Border.BottomSize;
                }
                else
                {
                    hborder = 0;
                }
                if (style.Margin != null && !style.Margin.IsEmpty)
                {
                    hMargin = style.Margin.Left + style.Margin.Right;
                }
                else
                {
                    hMargin = 0;
                }
                if (r != null && r is IPdfSupport)
                {
                    size = new Size((sheetView.ColumnAxisModel.GetVisible(mColumn) ?
                        sheetView.ColumnAxisModel.GetSize(mColumn) : 0), (sheetView.RowAxisModel.GetVisible(mRow2) ?
                        sheetView.RowAxisModel.GetSize(mRow2) : 0));
                    size.Width = Math.Max(size.Width, (int)columnWidth);
                    // The renderer is cast once the type check above has passed.
                    size = ((IPdfSupport)r).GetPreferredSize(g, size, cs, sheetView.Cells[actualVRow2, column].Value, 1f, sheetView.PrintInfo.BestFitCols, sheetView.PrintInfo.BestFitRows);
                    // Only positive measured widths count, so an empty cell does not add its
                    // borders and margins on their own.
                    if (size.Width > 0)
                    {
                        columnWidth = Math.Max(size.Width + hborder + column2 + row2 + hMargin, columnWidth);
                    }
                }
            }
            g.Restore(state);
            return columnWidth;
        }
        #endregion

        #region CreatePrintColumnHeaderRowLayoutModel
        /// <summary>
        /// Lays out the column-header rows top to bottom from colHeadRect.Y plus offsetY, giving
        /// each row its zoomed height, or 0 when hidden. It stops when the rows run out or the next
        /// row would start at or below the rectangle's bottom. Example: heights 20 and 24 at zoom
        /// 1.5 starting at y 100 give rows at 100, 30 tall, and at 130, 36 tall.
        /// </summary>
        private FarPoint.Web.Spread.RowLayoutModel CreatePrintColumnHeaderRowLayoutModel(SheetView sheetView)
        {
            RowLayoutModel rowLayoutModel = new RowLayoutModel();
            int rowStart;
            int rowEnd = sheetView.ColumnHeaderRowCount;
            {
                int viewY;
                int height;
                float factorZoom = (sheetView.PrintInfo.ZoomFactor != 0) ? sheetView.PrintInfo.ZoomFactor : 1;
                for (rowStart = 0, viewY = (int)sheetView.PrintInfo.colHeadRect.Y + (int)sheetView.PrintInfo.offsetY;
                     rowStart < rowEnd && viewY < sheetView.PrintInfo.colHeadRect.Y + sheetView.PrintInfo.offsetY + sheetView.PrintInfo.colHeadRect.Height;
                     rowStart++, viewY += height)
                {
                    // Convert.ToInt32 rounds to the nearest integer, with halves going to the even
                    // value, rather than truncating.
                    height = System.Convert.ToInt32(GetColumnHeaderRowHeight(sheetView, rowStart) * factorZoom);
                    rowLayoutModel.Add(new RowLayout(rowStart, viewY, height));
                }
            }
            return rowLayoutModel;
        }
        #endregion

        #region GetColumnHeaderRowHeight
        /// <summary>
        /// Hidden column-header rows count as 0 tall, so they take no space in the layout.
        /// </summary>
        private int GetColumnHeaderRowHeight(SheetView sheetView, int row)
        {
            if (!sheetView.ColumnHeaderRowAxisModel.GetVisible(row))
            {
                return 0;
            }
            else
            {
                return sheetView.ColumnHeaderRowAxisModel.GetSize(row);
            }
        }
        #endregion

        #region CreatePrintRowHeaderColumnLayoutModel
        /// <summary>
        /// Works like the column-header row layout but across the page: row-header columns start at
        /// rowHeadRect.X plus offsetX and stop at the rectangle's right edge or after the last
        /// row-header column.
        /// </summary>
        private FarPoint.Web.Spread.ColumnLayoutModel CreatePrintRowHeaderColumnLayoutModel(SheetView sheetView)
        {
            ColumnLayoutModel columnLayoutModel = new ColumnLayoutModel();
            int columnStart;
            int columnEnd = sheetView.RowHeaderColumnCount;
            {
                int viewX;
                int columnWidth;
                float factorZoom = (sheetView.PrintInfo.ZoomFactor != 0) ? sheetView.PrintInfo.ZoomFactor : 1;
                for (columnStart = 0, viewX = (int)sheetView.PrintInfo.rowHeadRect.X + (int)sheetView.PrintInfo.offsetX;
                     columnStart < columnEnd && viewX < sheetView.PrintInfo.rowHeadRect.X + sheetView.PrintInfo.rowHeadRect.Width + (int)sheetView.PrintInfo.offsetX;
                     columnStart++, viewX += columnWidth)
                {
                    columnWidth = System.Convert.ToInt32(GetRowHeaderColumnWidth(sheetView, columnStart) * factorZoom);
                    columnLayoutModel.Add(new ColumnLayout(columnStart, viewX, columnWidth));
                }
            }
            return columnLayoutModel;
        }
        #endregion

        #region GetRowHeaderColumnWidth
        /// <summary>
        /// Hidden row-header columns give width 0, so callers in this class use it without a
        /// separate visibility check.
        /// </summary>
        private int GetRowHeaderColumnWidth(SheetView sheetView, int column)
        {
            if (!sheetView.RowHeaderColumnAxisModel.GetVisible(column))
            {
                return 0;
            }
            else
            {
                return sheetView.RowHeaderColumnAxisModel.GetSize(column);
            }
        }
        #endregion

        #region CreatePrintViewportColumnLayoutModel
        /// <summary>
        /// Lays out the data columns for one page, or for the frozen band when i is -1. The frozen
        /// band starts at frozenX, is frozenWidth wide and covers columns 0 to
        /// min(FrozenColumnCount, ColumnCount) - 1. A page places its ColumnStart to ColumnEnd from
        /// pageLayoutModel, starting at viewRect.X (rounded) plus offsetX, within viewRect.Width.
        /// Each column gets its zoomed stored width, or its measured width when useBestFitCols or
        /// BestFitCols is set; hidden columns get 0.
        /// </summary>
        private FarPoint.Web.Spread.ColumnLayoutModel CreatePrintViewportColumnLayoutModel(Graphics g, SheetView sheetView, int i)
        {
            ColumnLayoutModel columnLayoutModel = new ColumnLayoutModel();
            int x = (i == -1) ? sheetView.PrintInfo.frozenX : (int)Math.Round(sheetView.PrintInfo.viewRect.X) + (int)sheetView.PrintInfo.offsetX;
            int width = (i == -1) ? sheetView.PrintInfo.frozenWidth : (int)sheetView.PrintInfo.viewRect.Width;
            int columnStart;
            int viewX;
            int columnWidth;
            float factorZoom = (sheetView.PrintInfo.ZoomFactor != 0) ? sheetView.PrintInfo.ZoomFactor : 1;
            // pageLayoutModel must have an entry at PrintInfo.page even for the frozen band,
            // because pl is read before i is checked.
            PageLayout pl = sheetView.PrintInfo.pageLayoutModel[sheetView.PrintInfo.page];
            int columnStartModel = (i == -1) ? 0 : pl.ColumnStart;
            int columnEndModel = (i == -1) ? Math.Min(sheetView.FrozenColumnCount, sheetView.ColumnCount) - 1 : pl.ColumnEnd;
            int colRepeatWidth = 0;

            // Repeated columns are laid first only when the page starts past both RepeatColStart
            // and the frozen columns. The frozen band starts at column 0, so it never gets them.
            if (sheetView.PrintInfo.RepeatColStart != -1 && columnStartModel > Math.Max(sheetView.PrintInfo.RepeatColStart, sheetView.FrozenColumnCount))
            {
                for (columnStart = sheetView.PrintInfo.RepeatColStart, viewX = x;
                     columnStart <= sheetView.PrintInfo.RepeatColEnd && viewX < x + width;
                     columnStart++, viewX += columnWidth)
                {
                    if (sheetView.PrintInfo.useBestFitCols || sheetView.PrintInfo.BestFitCols)
                    {
                        float fltWidth = sheetView.GetColumnVisible(columnStart) ? GetPreferredPrintColumnWidth(sheetView, g, columnStart) * factorZoom : 0;
                        columnWidth = System.Convert.ToInt32(fltWidth);
                        // A single column is clamped to the band width so it cannot be wider than
                        // the band; the loop still adds any column that starts before the right
                        // edge.
                        if (columnWidth > width)
                        {
                            columnWidth = width;
                        }
                    }
                    else
                    {
                        float fltWidth = sheetView.GetColumnVisible(columnStart) ? sheetView.GetColumnWidth(columnStart) * factorZoom : 0;
                        columnWidth = System.Convert.ToInt32(fltWidth);
                        if (columnWidth > width)
                        {
                            columnWidth = width;
                        }
                    }
                    // colRepeatWidth shifts the page's own columns right past the repeated ones.
                    // Example: repeated widths 40 and 60 make the page's first column start at x +
                    // 100.
                    colRepeatWidth = colRepeatWidth + columnWidth;
                    columnLayoutModel.Add(new ColumnLayout(columnStart, viewX, columnWidth));
                }
            }


            // Columns are added only while they start before x + width, so a page range with more
            // columns than fit keeps just the ones that start inside the band.
            for (columnStart = columnStartModel, viewX = x + colRepeatWidth;
                 columnStart <= columnEndModel && viewX < x + width;
                 columnStart++, viewX += columnWidth)
            {
                if (sheetView.PrintInfo.useBestFitCols || sheetView.PrintInfo.BestFitCols)
                {
                    float fltWidth = sheetView.GetColumnVisible(columnStart) ? GetPreferredPrintColumnWidth(sheetView, g, columnStart) * factorZoom : 0;
                    columnWidth = System.Convert.ToInt32(fltWidth);
                    if (columnWidth > width)
                    {
                        columnWidth = width;
                    }
                }
                else
                {
                    float fltWidth = sheetView.GetColumnVisible(columnStart) ? sheetView.GetColumnWidth(columnStart) * factorZoom : 0;
                    columnWidth = System.Convert.ToInt32(fltWidth);
                    if (columnWidth > width)
                    {
                        columnWidth = width;
                    }
                }
                columnLayoutModel.Add(new ColumnLayout(columnStart, viewX, columnWidth));
            }
            return columnLayoutModel;
        }
        #endregion

        #region CreatePrintColumnHeaderCellLayoutModel
        /// <summary>
        /// Places the column-header spans that overlap the laid-out header rows and columns, giving
        /// each its top-left position and total zoomed size. Positions are measured from the first
        /// laid-out row and column: the code moves back over the rows or columns a span starts
        /// before, and forward over those between the first entry and the span. Returns an empty
        /// model when either layout is empty or the header has no spans.
        /// </summary>
        private FarPoint.Web.Spread.CellLayoutModel CreatePrintColumnHeaderCellLayoutModel(Graphics g, SheetView sheetView, RowLayoutModel rowLayoutModel, ColumnLayoutModel columnLayoutModel, int i)
        {
            ISheetSpanModel cm = sheetView.ColumnHeaderSpanModel;
            CellLayoutModel cellLayoutModel = new CellLayoutModel();
            if ((rowLayoutModel.Count > 0) && (columnLayoutModel.Count > 0) && !cm.IsEmpty())
            {
                int rowStart = rowLayoutModel[0].Row;
                int columnStart = columnLayoutModel[0].Column;
                int rowEnd = rowLayoutModel[rowLayoutModel.Count - 1].Row;
                int columnEnd = columnLayoutModel[columnLayoutModel.Count - 1].Column;
                // When ColumnIndexes holds data, the spans are copied into a new model with each
                // start column mapped from model to view order; the sheet's own span model is not
                // changed.
                if (sheetView.ColumnIndexes.DataLength > 0)
                {
                    ISheetSpanModel ocm = cm;
                    cm = new DefaultSheetSpanModel();
                    IEnumerator eCm = ocm.GetEnumerator(0, 0, sheetView.RowCount, sheetView.ColumnCount);
                    while (eCm.MoveNext())
                    {
                        CellRange mr = (CellRange)eCm.Current;
                        if (mr.Column != sheetView.GetViewColumnFromModelColumn(mr.Column))
                        {
                            mr = new CellRange(mr.Row, sheetView.GetViewColumnFromModelColumn(mr.Column), mr.RowCount, mr.ColumnCount);
                        }
                        cm.Add(mr.Row, mr.Column, mr.RowCount, mr.ColumnCount);
                    }
                }
                // Only spans in the block from the first to the last laid-out row and column are
                // enumerated. The size arguments are inclusive counts, so rows 2 to 4 give 3.
                IEnumerator e = cm.GetEnumerator(rowStart, columnStart, rowEnd - rowStart + 1, columnEnd - columnStart + 1);
                while (e.MoveNext())
                {
                    CellRange mr = (CellRange)e.Current;
                    // A span is skipped when its first column or first header row is hidden, even
                    // if the rest of the span is visible.
                    if (sheetView.GetColumnVisible(mr.Column) && sheetView.ColumnHeaderRowAxisModel.GetVisible(mr.Row) && mr.Intersects(rowStart, columnStart, rowEnd - rowStart + 1, columnEnd - columnStart + 1))
                    {
                        int viewX = columnLayoutModel[0].X;
                        int viewY = rowLayoutModel[0].Y;
                        int left = 0;
                        int top = 0;
                        float factorZoom = (sheetView.PrintInfo.ZoomFactor != 0) ? sheetView.PrintInfo.ZoomFactor : 1;
                        // Example: with columnStart 3, a span starting at column 1, and visible
                        // widths 40 and 60 for columns 1 and 2, the span starts at viewX - 100,
                        // left of the page edge.
                        for (int j = mr.Column; j < columnStart; j++)
                        {
                            if (sheetView.GetColumnVisible(j))
                            {
                                // Column widths follow the same best-fit choice and zoom as the
                                // viewport columns, so span edges line up with the laid-out
                                // columns.
                                viewX -= System.Convert.ToInt32(((sheetView.PrintInfo.BestFitCols || sheetView.PrintInfo.useBestFitCols) ? GetPreferredPrintColumnWidth(sheetView, g, j) : sheetView.GetColumnWidth(j)) * factorZoom);
                            }
                        }
                        for (int j = columnStart; j < mr.Column; j++)
                        {
                            if (sheetView.GetColumnVisible(j))
                            {
                                viewX += System.Convert.ToInt32(((sheetView.PrintInfo.BestFitCols || sheetView.PrintInfo.useBestFitCols) ? GetPreferredPrintColumnWidth(sheetView, g, j) : sheetView.GetColumnWidth(j)) * factorZoom);
                            }
                        }
                        for (int j = mr.Row; j < rowStart; j++)
                        {
                            if (sheetView.ColumnHeaderRowAxisModel.GetVisible(j))
                            {
                                viewY -= System.Convert.ToInt32(GetColumnHeaderRowHeight(sheetView, j) * factorZoom);
                            }
                        }
                        for (int j = rowStart; j < mr.Row; j++)
                        {
                            if (sheetView.ColumnHeaderRowAxisModel.GetVisible(j))
                            {
                                viewY += System.Convert.ToInt32(GetColumnHeaderRowHeight(sheetView, j) * factorZoom);
                            }
                        }
                        // left and top collect the span's total visible width and height, bounded
                        // by the sheet's column count and the header's row count; they are passed
                        // as the last two CellLayout values.
                        for (int j = mr.Column; j < mr.Column + mr.ColumnCount && j < sheetView.ColumnCount; j++)
                        {
                            if (sheetView.GetColumnVisible(j))
                            {
                                int width = System.Convert.ToInt32(((sheetView.PrintInfo.BestFitCols || sheetView.PrintInfo.useBestFitCols) ? GetPreferredPrintColumnWidth(sheetView, g, j) : sheetView.GetColumnWidth(j)) * factorZoom);
                                left += width;
                            }
                        }
                        for (int j = mr.Row; j < mr.Row + mr.RowCount && j < sheetView.ColumnHeader.RowCount; j++)
                        {
                            if (sheetView.ColumnHeaderRowAxisModel.GetVisible(j))
                            {
                                top += System.Convert.ToInt32(GetColumnHeaderRowHeight(sheetView, j) * factorZoom);
                            }
                        }

                        cellLayoutModel.Add(new CellLayout(mr.Row, mr.Column, mr.RowCount, mr.ColumnCount, viewX, viewY, left, top));
                    }
                }

            }
            return cellLayoutModel;
        }
        #endregion

        #region CreatePrintViewportRowLayoutModel
        /// <summary>
        /// Lays out the data rows for one page, or for the frozen band when i is -1, and then
        /// appends the column footer rows. Each row gets its zoomed stored height, or its measured
        /// height when BestFitRows is set; hidden rows get 0. A page takes its row range from
        /// pageLayoutModel, while the frozen band covers rows 0 to min(FrozenRowCount, RowCount) -
        /// 1 starting from frozenY.
        /// </summary>
        private FarPoint.Web.Spread.RowLayoutModel CreatePrintViewportRowLayoutModel(Graphics g, SheetView sheetView, int i)
        {
            RowLayoutModel rowLayoutModel = new RowLayoutModel();
            int rowStart;
            int startY = ((i == -1) ? sheetView.PrintInfo.frozenY : (int)sheetView.PrintInfo.viewRect.Y) + (int)sheetView.PrintInfo.offsetY;
            int viewY;
            // height is frozenHeight for the frozen band. For a page it is viewRect.Y +
            // viewRect.Height + offsetY, and the loops accept rows that start at or before startY
            // + height.
            int height = (i == -1) ? sheetView.PrintInfo.frozenHeight : (int)sheetView.PrintInfo.viewRect.Y + (int)sheetView.PrintInfo.viewRect.Height + (int)sheetView.PrintInfo.offsetY;
            if (i != -1)
            {
                // Footer space is taken off when footers print on every page, on the last page of
                // the layout, or on the last page of a PageRange print; it is added back before
                // the footer rows are laid.
                if (sheetView.PrintInfo.ShowColumnFooterEachPage ||
                    sheetView.PrintInfo.page == sheetView.PrintInfo.pageLayoutModel.Count - 1 ||
                    (sheetView.PrintInfo.PrintType == PrintType.PageRange &&
                    sheetView.PrintInfo.page == sheetView.PrintInfo.PageEnd - 1))
                {
                    height -= (int)sheetView.PrintInfo.footCornerRect.Height;
                }
            }

            int rowH;
            float factorZoom = (sheetView.PrintInfo.ZoomFactor != 0) ? sheetView.PrintInfo.ZoomFactor : 1;
            // pageLayoutModel must have an entry at PrintInfo.page even for the frozen band,
            // because pl is read before i is checked.
            PageLayout pl = sheetView.PrintInfo.pageLayoutModel[sheetView.PrintInfo.page];
            int rowStartModel = (i == -1) ? 0 : pl.RowStart;
            int rowEndModel = (i == -1) ? Math.Min(sheetView.FrozenRowCount, sheetView.RowCount) - 1 : pl.RowEnd;
            int repeatHeight = 0;

            // Repeated rows are laid first only when the page begins past both RepeatRowStart and
            // the frozen rows; the frozen band starts at row 0, so it never repeats them. Their
            // total height pushes the page's own rows down.
            if (sheetView.PrintInfo.RepeatRowStart != -1 && rowStartModel > Math.Max(sheetView.PrintInfo.RepeatRowStart, sheetView.FrozenRowCount))
            {
                for (rowStart = sheetView.PrintInfo.RepeatRowStart, viewY = startY;
                     rowStart <= sheetView.PrintInfo.RepeatRowEnd && viewY <= startY + height;
                     rowStart++, viewY += rowH)
                {
                    if (sheetView.PrintInfo.BestFitRows)
                    {
                        float fltHeight = sheetView.GetRowVisible(rowStart) ? GetPreferredPrintRowHeight(sheetView, g, rowStart) * factorZoom : 0;
                        rowH = System.Convert.ToInt32(fltHeight);
                        // A single row is clamped to height so one very tall row cannot be taller
                        // than the band.
                        if (rowH > height)
                        {
                            rowH = height;
                        }
                    }
                    else
                    {
                        float fltHeight = sheetView.GetRowVisible(rowStart) ? sheetView.GetRowHeight(rowStart) * factorZoom : 0;
                        rowH = System.Convert.ToInt32(fltHeight);
                        if (rowH > height)
                        {
                            rowH = height;
                        }
                    }
                    repeatHeight = repeatHeight + rowH;
                    rowLayoutModel.Add(new RowLayout(rowStart, viewY, rowH));
                }
            }

            // Unlike the column layout, a row that starts exactly at the bottom limit is still
            // added.
            for (rowStart = rowStartModel, viewY = startY + repeatHeight;
                 rowStart <= rowEndModel && viewY <= startY + height;
                 rowStart++, viewY += rowH)
            {
                if (sheetView.PrintInfo.BestFitRows)
                {
                    float fltHeight = sheetView.GetRowVisible(rowStart) ? GetPreferredPrintRowHeight(sheetView, g, rowStart) * factorZoom : 0;
                    rowH = System.Convert.ToInt32(fltHeight);
                    if (rowH > height)
                    {
                        rowH = height;
                    }
                }
                else
                {
                    float fltHeight = sheetView.GetRowVisible(rowStart) ? sheetView.GetRowHeight(rowStart) * factorZoom : 0;
                    rowH = System.Convert.ToInt32(fltHeight);
                    if (rowH > height)
                    {
                        rowH = height;
                    }
                }
                rowLayoutModel.Add(new RowLayout(rowStart, viewY, rowH));
            }
            // Footer rows follow on this page unless footers print only once and this page's last
            // laid-out row is before PrintInfo.row2. With no rows laid out, the footer is added.
            if (i != -1 && sheetView.PrintInfo.GetColumnFooterPrinted(sheetView.ColumnFooterVisible))
            {
                bool addColFooter = true;
                if (!sheetView.PrintInfo.ShowColumnFooterEachPage
                    && rowLayoutModel.Count > 0
                    && rowLayoutModel[rowLayoutModel.Count - 1].Row < sheetView.PrintInfo.row2)
                {
                    addColFooter = false;
                }

                if (addColFooter)
                {
                    int rowFooterStart;
                    int rowFooterEnd;
                    int currentHeight;
                    height = height + (int)sheetView.PrintInfo.footCornerRect.Height;
                    for (rowFooterStart = 0, rowFooterEnd = sheetView.ColumnFooter.RowCount;
                         rowFooterStart < rowFooterEnd && viewY < startY + height;
                         rowFooterStart++, viewY += currentHeight)
                    {
                        currentHeight = System.Convert.ToInt32(sheetView.ColumnFooterRowAxisModel.GetVisible(rowFooterStart) ?
                            (sheetView.ColumnFooterRowAxisModel.GetSize(rowFooterStart) * factorZoom) : 0);
                        if (currentHeight > height)
                        {
                            currentHeight = height;
                        }
                        rowH = currentHeight;
                        // Footer rows are numbered from RowCount upward so
                        // CreatePrintRowHeaderCellLayoutModel can tell them from data rows; with
                        // RowCount 50, footer row 0 becomes row 50.
                        rowLayoutModel.Add(new RowLayout(rowFooterStart + sheetView.RowCount, viewY, rowH));
                    }
                }
            }
            return rowLayoutModel;
        }
        #endregion

        #region CreatePrintRowHeaderCellLayoutModel
        /// <summary>
        /// The zoomed height a row takes in a row-header span: measured or set depending on
        /// BestFitRows, and 0 for a hidden row, as the viewport gives it.
        /// </summary>
        private int GetPrintSpanRowHeight(SheetView sheetView, Graphics g, int row, float factorZoom)
        {
            // Unlike the viewport rows, the result is not clamped to the page height.
            return sheetView.GetRowVisible(row) ? System.Convert.ToInt32(((sheetView.PrintInfo.BestFitRows) ? GetPreferredPrintRowHeight(sheetView, g, row) : sheetView.GetRowHeight(row)) * factorZoom) : 0;
        }

        /// <summary>
        /// Places the row-header spans that overlap the laid-out rows and row-header columns, and
        /// adds one corner cell beside the column footer rows when the footer prints on this page.
        /// Span positions are computed as for the column-header spans, but from row heights that
        /// follow BestFitRows and from row-header widths that are 0 when hidden.
        /// </summary>
        private FarPoint.Web.Spread.CellLayoutModel CreatePrintRowHeaderCellLayoutModel(Graphics g, SheetView sheetView, RowLayoutModel rowLayoutModel, ColumnLayoutModel columnLayoutModel, int i)
        {
            ISheetSpanModel rm = sheetView.RowHeaderSpanModel;
            CellLayoutModel cellLayoutModel = new CellLayoutModel();

            float factorZoom = (sheetView.PrintInfo.ZoomFactor != 0) ? sheetView.PrintInfo.ZoomFactor : 1;

            // With no laid-out rows or columns, nothing is placed, not even the footer corner.
            if ((rowLayoutModel.Count > 0) && (columnLayoutModel.Count > 0))
            {
                int rowStart = rowLayoutModel[0].Row;
                int columnStart = columnLayoutModel[0].Column;
                int rowEnd = rowLayoutModel[rowLayoutModel.Count - 1].Row;
                // rowEnd becomes the last laid-out row below RowCount, so the footer rows appended
                // by the viewport row layout do not widen the span search.
                for (int j = rowLayoutModel.Count - 1; j >= 0; j--)
                {
                    if (rowLayoutModel[j].Row >= sheetView.RowCount)
                    {
                        continue;
                    }
                    rowEnd = rowLayoutModel[j].Row;
                    break;
                }

                int columnEnd = columnLayoutModel[columnLayoutModel.Count - 1].Column;

                if (!rm.IsEmpty())
                {
                    IEnumerator e = rm.GetEnumerator(rowStart, columnStart, rowEnd - rowStart + 1, columnEnd - columnStart + 1);
                    while (e.MoveNext())
                    {
                        CellRange mr = (CellRange)e.Current;
                        if (sheetView.GetRowVisible(mr.Row) && sheetView.RowHeaderColumnAxisModel.GetVisible(mr.Column) && mr.Intersects(rowStart, columnStart, rowEnd - rowStart + 1, columnEnd - columnStart + 1))
                        {
                            int viewX = columnLayoutModel[0].X;
                            int viewY = rowLayoutModel[0].Y;
                            int left = 0;
                            int top = 0;
                            for (int j = mr.Column; j < columnStart; j++)
                            {
                                viewX -= System.Convert.ToInt32(GetRowHeaderColumnWidth(sheetView, j) * factorZoom);
                            }
                            for (int j = columnStart; j < mr.Column; j++)
                            {
                                viewX += System.Convert.ToInt32(GetRowHeaderColumnWidth(sheetView, j) * factorZoom);
                            }
                            for (int j = mr.Row; j < rowStart; j++)
                            {
                                viewY -= GetPrintSpanRowHeight(sheetView, g, j, factorZoom);
                            }
                            for (int j = rowStart; j < mr.Row; j++)
                            {
                                viewY += GetPrintSpanRowHeight(sheetView, g, j, factorZoom);
                            }
                            for (int j = mr.Column; j < mr.Column + mr.ColumnCount && j < sheetView.RowHeader.ColumnCount; j++)
                            {
                                int width = System.Convert.ToInt32(GetRowHeaderColumnWidth(sheetView, j) * factorZoom);
                                left += width;
                            }
                            for (int j = mr.Row; j < mr.Row + mr.RowCount && j < sheetView.RowCount; j++)
                            {
                                top += GetPrintSpanRowHeight(sheetView, g, j, factorZoom);
                            }

                            int cellRowCount = mr.RowCount;
                            // A span reaching past PrintInfo.row2 is cut to end at row2. Example:
                            // a span at row 8 that is 5 rows long, with row2 at 10, keeps 3 rows,
                            // while its height in top is not cut.
                            if ((cellRowCount + mr.Row) > sheetView.PrintInfo.row2)
                            {
                                cellRowCount = sheetView.PrintInfo.row2 - mr.Row + 1;
                            }
                            cellLayoutModel.Add(new CellLayout(mr.Row, mr.Column, cellRowCount, mr.ColumnCount, viewX, viewY, left, top));
                        }
                    }
                }
                // Uses the same rule as the viewport row layout for whether the footer follows on
                // this page.
                if (i != -1 && sheetView.PrintInfo.GetColumnFooterPrinted(sheetView.ColumnFooterVisible))
                {
                    bool addColFooter = true;
                    if (!sheetView.PrintInfo.ShowColumnFooterEachPage
                        && rowLayoutModel.Count > 0
                        && rowLayoutModel[rowLayoutModel.Count - 1].Row < sheetView.PrintInfo.row2)
                    {
                        addColFooter = false;
                    }

                    if (addColFooter)
                    {
                        int viewX = columnLayoutModel[0].X;
                        int left = 0;
                        int top = 0;
                        int rowH = 0;

                        // The corner cell is as wide as all row-header columns together, with
                        // hidden ones counting 0.
                        for (int j = 0; j < sheetView.RowHeader.ColumnCount; j++)
                        {
                            int width = System.Convert.ToInt32(GetRowHeaderColumnWidth(sheetView, j) * factorZoom);
                            left += width;
                        }
                        RowLayout tmpLayout = null;
                        // Walking back from the end over the footer rows leaves tmpLayout on the
                        // first footer row laid out, which gives the corner cell its row and y.
                        for (int j = rowLayoutModel.Count - 1; j >= 0; j--)
                        {
                            if (rowLayoutModel[j].Row < sheetView.RowCount)
                                break;
                            tmpLayout = rowLayoutModel[j];
                        }

                        // rowH counts the visible footer rows and top sums their zoomed heights.
                        // The counter becomes the corner cell's row count, and its column count is
                        // the number of laid-out row-header columns.
                        for (int j = 0; j < sheetView.ColumnFooterRowCount; j++)
                        {
                            if (sheetView.ColumnFooterRowAxisModel.GetVisible(j))
                            {
                                top += System.Convert.ToInt32(sheetView.ColumnFooterRowAxisModel.GetSize(j) * factorZoom);
                                rowH++;
                            }
                        }
                        // With no visible footer rows, or none laid out, no corner cell is added.
                        if (rowH > 0 && tmpLayout != null)
                        {
                            cellLayoutModel.Add(new CellLayout(tmpLayout.Row, columnLayoutModel[0].Column, rowH, columnLayoutModel.Count, viewX, tmpLayout.Y, left, top));
                        }
                    }
                }
            }
            return cellLayoutModel;
        }
        #endregion
    }
}
