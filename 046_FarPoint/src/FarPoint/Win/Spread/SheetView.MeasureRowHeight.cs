/*
 * Measures how tall a sheet row must be, and how big one cell must be, to fit its content when
 * printed or auto-fitted. GetPreferredPrintRowHeight wraps a Graphics in a SpreadCellPainter and
 * passes it to GetRowHeightForRender. That method works out how far a row span starting at or
 * above the row reaches, then calls MeasureRowHeight for each covered row, bottom row first.
 * MeasureRowHeight resolves style, value and renderer for the row header cells and the data
 * columns up to the last non-empty one, and keeps the largest preferred height net of the span
 * rows below. Results go into a rowHeights dictionary shared across those calls;
 * GetPreferredCellSize measures a single cell at the sheet zoom factor on its own.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.CellType;

namespace FarPoint.Win.Spread
{
    #region SheetView Class

    /// <summary>
    /// Represents a worksheet.
    /// </summary>
    public partial class SheetView
    {
        #region internal methods
        /// <summary>
        /// Returns the column's width in printed pixels: 0 for a hidden column, the measured
        /// best-fit width when PrintInfo.BestFitCols is set, otherwise the axis model size at
        /// viewcol. The result is scaled by zoomFactor and truncated, so a width of 64 at zoom 1.5
        /// gives 96, and 65 at 1.5 gives 97 (97.5 truncated).
        /// </summary>
        private int ComputeColumnWidth(bool ignoreSpans, SpreadCellPainter painter, int column, int viewcol, float zoomFactor, Dictionary<int, float> columnWidths)
        {
            if (!GetColumnVisible(column))
            {
                return 0;
            }

            float width = PrintInfo.BestFitCols
                            ? MeasureColumnWidth(painter, column, ignoreSpans, columnWidths)
                            : ColumnAxisModel.GetSize(viewcol);
            return (int)(width * zoomFactor);
        }

        /// <summary>
        /// Works out the height of a cell's row, adding the rows below it that the same span
        /// covers. The two replace flags choose the column header models, then the column footer
        /// models, and otherwise the sheet's own row axis, span model and row count. Returns true
        /// only when span is set and the cell lies inside a span; maxrow ends as the span's last
        /// row, or row itself when no span applies.
        /// </summary>
        private bool ResolveRowSpan(bool ignoreSpans, bool span, bool replaceSpanModel, bool replaceColSpanModel, int row, int col, SpreadSkin skin, out int height, out int maxrow)
        {           
            FarPoint.Win.Spread.Model.ISheetAxisModel rowAxisModel = replaceSpanModel ? ColumnHeaderRowAxisModel : replaceColSpanModel ? ColumnFooterRowAxisModel : RowAxisModel;
            FarPoint.Win.Spread.Model.ISheetSpanModel spanModel = replaceSpanModel ? ColumnHeaderSpanModel : replaceColSpanModel ? ColumnFooterSpanModel: SpanModel;
            int numRows = replaceSpanModel ? ColumnHeader.RowCount : replaceColSpanModel ? ColumnFooter.RowCount : RowCount;
            bool spanned = false;

            maxrow = row;

            // A skin supplies a default height only for header and footer rows; sheet rows pass -1
            // to GetSizeOrDefault.
            int defaultHeight = skin == null ? -1
                : replaceSpanModel ? skin.DefaultColumnHeaderRowHeight
                : replaceColSpanModel ? skin.DefaultColumnFooterRowHeight
                : -1;
            height = rowAxisModel.GetVisible(row) ? GetSizeOrDefault(rowAxisModel, row, defaultHeight) : 0;

            if (!ignoreSpans && !spanModel.IsEmpty())
            {                        
                CellRange cellRange = spanModel.Find(row, col);
                int spanRowHeight;
                if (cellRange != null)
                {                    
                    maxrow = cellRange.Row + cellRange.RowCount - 1;

                    // Only the top-left cell of a one-column span gets the extra rows added. The
                    // loop also stops at numRows, so a span that claims rows past the end adds
                    // nothing for them, and hidden rows add 0.
                    if (!span && cellRange.Row == row && cellRange.Column == col && cellRange.ColumnCount == 1)
                    {
                        for (int r = cellRange.Row + 1; r <= maxrow && r < numRows; r++)
                        {
                            spanRowHeight = rowAxisModel.GetVisible(r) ? GetSizeOrDefault(rowAxisModel, r, defaultHeight) : 0;
                            height += spanRowHeight;

                        }
                    }
                    else if (span)
                    {
                        spanned = true;
                    }
                }
            }
            return spanned;
        }

        /// <summary>
        /// Computes the printed height of a cell's row and, for spans, the extra size the rest of
        /// the span contributes: size.Height sums the span rows after the first visible one, and
        /// size.Width sums the span columns after the first visible one. Heights and widths are
        /// scaled by the printing zoom, or by 1 when printing to PDF. Returns true when the cell is
        /// inside a span but is not the cell that measures it, so callers can skip the whole
        /// cellRange.
        /// </summary>
        private bool GetPrintCellSize(bool span, int row, int col, bool replaceSpanModel, bool replaceColSpanModel, Dictionary<int, float> columnWidths, SpreadSkin skin, out int height, out Size size, out FarPoint.Win.Spread.Model.CellRange cellRange)
        {
            int viewRow = replaceSpanModel || replaceColSpanModel ? row : GetViewRowFromModelRow(row);
            size = Size.Empty;
            cellRange = new CellRange(row, col, 1, 1);
            float zoomFactor = PrintInfo.PrintToPdf ? 1 : PrintInfo.PrintingZoomFactor;
            FarPoint.Win.Spread.Model.ISheetAxisModel rowAxisModel = replaceSpanModel ? ColumnHeaderRowAxisModel : replaceColSpanModel ? ColumnFooterRowAxisModel : RowAxisModel;
            int defaultHeight = skin == null ? -1
                : replaceSpanModel ? skin.DefaultColumnHeaderRowHeight
                : replaceColSpanModel ? skin.DefaultColumnFooterRowHeight
                : -1;

            // Header and footer rows are indexed directly; sheet rows check visibility through the
            // view row mapped from the model row.
            height = ((replaceSpanModel || replaceColSpanModel) ? rowAxisModel.GetVisible(row) : GetRowVisible(viewRow))
                ? (int)(GetSizeOrDefault(rowAxisModel, row, defaultHeight) * zoomFactor)
                : 0;

            // When any column view index is set, or any row view index is set for sheet rows,
            // spans are not resolved and the cell is treated as a single 1x1 range.
            if (Models.IsAnyColumnViewIndexSet() || (!replaceSpanModel && !replaceColSpanModel && Models.IsAnyRowViewIndexSet()))
            {
                return false;
            }

            FarPoint.Win.Spread.Model.ISheetAxisModel colAxisModel = ColumnAxisModel;
            FarPoint.Win.Spread.Model.ISheetSpanModel spanModel = replaceSpanModel ? ColumnHeaderSpanModel : replaceColSpanModel ? ColumnFooterSpanModel : SpanModel;
            int numRows = replaceSpanModel ? ColumnHeader.RowCount : replaceColSpanModel ? ColumnFooter.RowCount : RowCount;
            int numCols = ColumnCount;
            if (!spanModel.IsEmpty())
            {
                FarPoint.Win.Spread.Model.CellRange cr = spanModel.Find(row, col);
                if (cr != null)
                {
                    cellRange = cr;

                    int rr = cr.Row + cr.RowCount - 1;
                    int cr2 = cr.Column + cr.ColumnCount - 1;
                    int r = cr.Row;
                    int c = cr.Column;

                    // Advances r and c to the first visible row and column of the span. They can
                    // end past the span's end when every row or column in it is hidden.
                    for (; r <= rr && !((replaceSpanModel || replaceColSpanModel) ? rowAxisModel.GetVisible(r) : GetRowVisible(r)); r++)
                    {
                    }

                    for (; c <= cr2 && !GetColumnVisible(c); c++)
                    {
                    }

                    // In non-span mode, the measuring cell is the one in the first visible column
                    // whose row falls between the span's top row and its first visible row. Height
                    // restarts from that first visible row; the remaining rows and columns go into
                    // size. For example, a span of rows 3 to 5 with row 3 hidden measures from row
                    // 4 and puts row 5's height into size.Height.
                    if (!span && r >= row && cr.Row <= row && c == col)
                    {
                        height = ((replaceSpanModel || replaceColSpanModel) ? rowAxisModel.GetVisible(r) : GetRowVisible(r))
                            ? (int)(GetSizeOrDefault(rowAxisModel, r, defaultHeight) * zoomFactor)
                            : 0;
                        for (int rr2 = r + 1; rr2 <= rr && rr2 < numRows; rr2++)
                        {
                            int spanRowHeight = ((replaceSpanModel || replaceColSpanModel) ? rowAxisModel.GetVisible(rr2) : GetRowVisible(rr2))
                                ? (int)(GetSizeOrDefault(rowAxisModel, rr2, defaultHeight) * zoomFactor)
                                : 0;
                            size.Height += spanRowHeight;
                        }

                        for (int cc = c + 1; cc <= cr2 && cc < numCols; cc++)
                        {
                            // A width already stored in columnWidths takes precedence over the
                            // axis model size.
                            size.Width += GetColumnVisible(cc)
                                ? (int)((columnWidths.ContainsKey(cc) ? columnWidths[cc] : colAxisModel.GetSize(cc)) * zoomFactor)
                                : 0;
                        }
                        return false;
                    }
                    // In span mode, only the top-left cell of a one-column span measures it, and
                    // the following rows add directly to height rather than to size.
                    if (span && cr.Row == row && cr.Column == col && cr.ColumnCount == 1)
                    {
                        for (int rr2 = cr.Row + 1; rr2 <= rr && rr2 < numRows; rr2++)
                        {
                            height += ((replaceSpanModel || replaceColSpanModel) ? rowAxisModel.GetVisible(rr2) : GetRowVisible(rr2)) ? (int)(GetSizeOrDefault(rowAxisModel, rr2, defaultHeight) * zoomFactor) : 0;
                        }

                        return false;
                    }

                    // Any other cell inside a span is covered by another cell's measurement.
                    return true;

                }

            }


            return false;
        }

        #endregion

        #region public methods
        ///<overloads>
        ///<summary>Gets the height needed for printing a row.  This method will return the preferred height of a row if it
        ///was printed using the current settings and it does not take into account paging.  The used space from a previously printed page
        ///is not known when calling this method and the value returned does not take this into account.</summary>
        ///<param name="g">The graphics object that the height will be drawn on.</param>
        ///<param name="row">The index of the row to get the preferred height of.</param>
        ///<returns>The preferred height of the row.</returns>
        ///<remarks>If the row contains a cell with a row span greater than one, the returned value will also take into account
        ///the remaining single span rows due to the cell with the multiple row span.</remarks>
        ///</overloads>
        public float GetPreferredPrintRowHeight(Graphics g, int row)
        {
            // The painter is built at 96 DPI, and the printing zoom is applied only when it is
            // non-zero. Spans are honoured only when PrintInfo.BestFitWithSpan is set.
            GrapeCity.Native.WindowsGraphics windowsGraphics = new GrapeCity.Spreadsheet.Win.SpreadWindowGraphics(g, 96);
            SpreadCellPainter graphicsP = new SpreadCellPainter(windowsGraphics, g, this, true, null, false);
            float zoomFactor = PrintInfo.PrintingZoomFactor;
            if (zoomFactor != 0)
            {
                graphicsP.ZoomFactorIncludeDpi = zoomFactor;
            }
            return GetRowHeightForRender(graphicsP, row, !PrintInfo.BestFitWithSpan);
        }
        #endregion

        /// <summary>
        /// Returns the measured height of a view row, first measuring any later rows that a span
        /// reaching this row covers. With spans honoured, spanCount comes from rowSpanCache when
        /// hasRowCache is set, and otherwise from SpanHelper over the sheet's row span models. The
        /// rowHeights cache is the sheet's RowHeights when hasRowCache is set, or a fresh
        /// dictionary for this call.
        /// </summary>
        internal float GetRowHeightForRender(SpreadCellPainter painter, int row, bool ignoreSpans)
        {
            int spanCount = 1;
            Dictionary<int, float> columnWidths = null;
            Dictionary<int, float> rowHeights = null;
            float result;
            if (!ignoreSpans)
            {
                if (hasRowCache)
                {
                    columnWidths = this.ColumnWidths;
                    rowHeights = this.RowHeights;
                    if (!this.rowSpanCache.TryGetValue(row, out spanCount))
                    {
                        spanCount = 1;
                    }
                    // A span can start on a hidden row above this one and still reach it. Walking
                    // up through the contiguous hidden rows extends spanCount: a span of 4
                    // starting at hidden row 8, seen from row 10, gives 8 + 4 - 10 = 2, so rows 10
                    // and 11 are measured.
                    for (int previousRow = row - 1; previousRow >= 0 && !GetRowVisible(previousRow); previousRow--)
                    {
                        int previousSpan;
                        if (this.rowSpanCache.TryGetValue(previousRow, out previousSpan))
                        {
                            spanCount = Math.Max(spanCount, previousRow + previousSpan - row);
                        }
                    }
                }
                else
                {
                    columnWidths = new Dictionary<int, float>();
                    rowHeights = new Dictionary<int, float>();
                    spanCount = SpanHelper.RowSpanLength(row, SpanHelper.GetRowSpanModels(this));
                    for (int previousRow = row - 1; previousRow >= 0 && !GetRowVisible(previousRow); previousRow--)
                    {
                        spanCount = Math.Max(spanCount, previousRow + SpanHelper.RowSpanLength(previousRow, SpanHelper.GetRowSpanModels(this)) - row);
                    }
                }
            }
            else if (hasRowCache)
            {
                columnWidths = this.ColumnWidths;
                rowHeights = this.RowHeights;
            }
            else
            {
                columnWidths = new Dictionary<int, float>();
                rowHeights = new Dictionary<int, float>();
            }
            result = 0;
            // Rows are measured from the last spanned row up to row. Each call stores its height
            // in rowHeights, so the lower rows are cached before row is measured, and only row's
            // own height is returned. With spanCount 3 and row 5, rows 7, 6 and 5 are measured in
            // that order.
            for (int currentRow = row + spanCount - 1; currentRow >= row; currentRow--)
            {
                result = MeasureRowHeight(painter, currentRow, ignoreSpans, columnWidths, rowHeights);
            }

            return result;
        }

        /// <summary>
        /// The third parameter receives GetRowHeightForRender's ignoreSpans flag. When it is true,
        /// cells are looked up at their own model position rather than through their span range. A
        /// height already in rowHeights is returned at once. The Graphics state is saved and its
        /// clip and transform are reset for measuring, and that state is restored before either
        /// return.
        /// </summary>
        private float MeasureRowHeight(SpreadCellPainter painter, int row, bool replaceColSpanModel, Dictionary<int, float> columnWidths, Dictionary<int, float> rowHeights)
        {
            Graphics graphics = painter.Graphics;
            float height = 0f;

            if (rowHeights.TryGetValue(row, out height))
            {
                return height;
            }

            int modelRow = GetModelRowFromViewRow(row);
            int column;
            int cellWidth = 0;
            int cellHeight = 0;
            StyleInfo styleInfo = new StyleInfo();
            // legacyStyle is true when RalraNo's LegacyBehaviors lacks the Style flag. It selects
            // the sub-default row header style path and the PDF image/text handling further down.
            RalraNo ralraNo = RalraNo;
            SpreadView spreadView = ralraNo?.GetRootWorkbook();
            bool rightToLeft = ralraNo != null && ralraNo.RightToLeft == System.Windows.Forms.RightToLeft.Yes;
            bool legacyStyle = ralraNo != null && (ralraNo.LegacyBehaviors & LegacyBehaviors.Style) == 0;
            Appearance appearance = new Appearance();
            // IsInitialized mirrors PrintToPdf here and later gates the universal-cell-type branch
            // for data cells. AutoSizeDirection set to Column is kept for every cell of the row.
            appearance.IsInitialized = printInfo.PrintToPdf;
            appearance.AutoSizeDirection = FarPoint.Win.Text.PreferredSizeDirection.Column;
            IRenderer renderer;
            ExtraRendererSettings extraRendererSettings = null;
            int rowHeaderAutoTextIndex = RowHeaderAutoTextIndex;
            bool hideRowHeader = !this.PrintInfo.GetRowHeaderVisible(RowHeaderVisible);
            Size size;

            int hTop = RowHeaderHorizontalGridLine.GetTopInset(), hBottom = RowHeaderHorizontalGridLine.GetBottomInset();
            CellRange cellRange;
            Size spanSize;
            float zoomFactor = this.PrintInfo.PrintToPdf ? 1 : this.PrintInfo.PrintingZoomFactor;
            // An auto text index of -1 means the label goes in the last row header column.
            if (rowHeaderAutoTextIndex == -1)
            {
                rowHeaderAutoTextIndex = RowHeaderColumnCount - 1;
            }

            int columnWidth;
            var state = graphics.Save();

            graphics.ResetClip();
            graphics.ResetTransform();

            // The row's current model height is passed as the available height when preferred cell
            // sizes are computed.
            int rowHeight = RowAxisModel.GetSize(modelRow);
            SpreadSkin skin = ralraNo?.ActiveSkin;
            int viewColumn;
            GrapeCity.Spreadsheet.CfExecutedResult cfResult;

            // The row header is measured only when the print settings show it; each header cell's
            // renderer comes from its style, or else from the skin's RowHeaderRenderer.
            if (!hideRowHeader)
            {
                for (int col = 0; col < RowHeader.ColumnCount; col++)
                {
                    // Cells that GetCellPrintSize reports as covered by another cell's span are
                    // skipped by jumping col to the span's last column.
                    if (GetCellPrintSize(replaceColSpanModel, true, painter, modelRow, col, columnWidths, rowHeights, skin, out columnWidth, out spanSize, out cellRange))
                    {
                        col = cellRange.Column + cellRange.ColumnCount - 1;
                        continue;
                    }

                    var rowIndex = modelRow;
                    var colIndex = col;
                    if (!replaceColSpanModel)
                    {
                        rowIndex = cellRange.Row;
                        colIndex = cellRange.Column;
                    }

                    bool wordWrap = true;
                    FarPoint.Win.Spread.Model.SubDefaultSheetStyleModel subDefaultSheetStyleModel = legacyStyle
                        ? RowHeaderStyleModel as FarPoint.Win.Spread.Model.SubDefaultSheetStyleModel
                        : null;
                    if (subDefaultSheetStyleModel != null)
                    {
                        subDefaultSheetStyleModel.GetCompositeInfo(rowIndex, colIndex, styleInfo, out wordWrap);
                        ApplyConditionalFormat(rowIndex, colIndex, RowHeaderStyleModel, RowHeaderDataModel, styleInfo);
                        renderer = styleInfo.Renderer;
                        if (renderer == null)
                        {
                            renderer = skin?.RowHeaderRenderer;
                        }
                    }
                    else
                    {
                        // Alternating row styles are picked by the view row index modulo
                        // AltRowCount.
                        RowHeaderStyleModel.GetCompositeInfo(rowIndex, colIndex, GetViewRowFromModelRow(rowIndex) % RowHeaderStyleModel.AltRowCount, styleInfo);
                        ApplyConditionalFormat(rowIndex, colIndex, RowHeaderStyleModel, RowHeaderDataModel, styleInfo);
                        renderer = styleInfo.Renderer;
                        if (renderer == null)
                        {
                            renderer = skin?.RowHeaderRenderer;
                        }

                        // On this path word wrap comes from a ColumnHeaderRenderer's WordWrap2
                        // setting, defaulting to true when it is unset or the renderer is of
                        // another type.
                        var ch = renderer as ColumnHeaderRenderer;
                        if (ch != null)
                        {
                            wordWrap = ch.WordWrap2 ?? true;
                        }
                    }

                    // Padding is zeroed on the style copy before the appearance is taken, so it
                    // does not add to the measured header height.
                    if (!styleInfo.CellPadding.IsEmpty)
                    {
                        styleInfo.CellPadding.All = 0;
                    }

                    styleInfo.GetAppearance(appearance);
                    appearance.NeedsRefresh = wordWrap;
                    appearance.RightToLeft = rightToLeft;
                    appearance.DrawPrimaryButton = (appearance.DrawSecondaryButton = true);
                    // A missing font falls back to the first SpreadView owner's font, or to
                    // Control.DefaultFont when there is none.
                    if (appearance.Font == null)
                    {
                        if (spreadViews.Count > 0)
                        {
                            appearance.Font = ((SpreadView)(spreadViews[0])).Owner.Font;
                        }
                        else
                        {
                            appearance.Font = System.Windows.Forms.Control.DefaultFont;
                        }
                    }

                    if (renderer != null)
                    {
                        GetCellPreferredSize(spreadView, rightToLeft, styleInfo, RowHeaderVerticalGridLine, RowHeaderHorizontalGridLine, columnWidth, rowHeight, false, out cellWidth, out cellHeight);
                        size = new Size(cellWidth + spanSize.Width, cellHeight);
                        appearance.BackupFonts();
                        object value = null;

                        // The auto text column shows a row label from GetRowLabel when its
                        // renderer is a RowHeaderRenderer, and otherwise a header value. The
                        // remaining columns read the row header data model, with calc errors
                        // converted by ValueConverter.ToFarPointError.
                        if (replaceColSpanModel)
                        {
                            if (col == rowHeaderAutoTextIndex)
                            {
                                value = renderer is RowHeaderRenderer ? GetRowLabel(row, col) : GetRowHeaderValue<Object>(row, col);
                            }
                            else
                            {
                                value = RowHeaderDataModel.GetValue(modelRow, col);
                                if (value != null && value is GrapeCity.CalcEngine.CalcError)
                                {
                                    GrapeCity.CalcEngine.CalcError calcError = (GrapeCity.CalcEngine.CalcError)value;
                                    value = ValueConverter.ToFarPointError(calcError);
                                }
                            }
                        }
                        else if (cellRange.Column == rowHeaderAutoTextIndex)
                        {
                            value = renderer is RowHeaderRenderer ? GetRowLabel(GetViewRowFromModelRow(cellRange.Row), cellRange.Column) : GetRowHeaderValue<Object>(GetViewRowFromModelRow(cellRange.Row), cellRange.Column);
                        }
                        else
                        {
                            value = RowHeaderDataModel.GetValue(cellRange.Row, cellRange.Column);
                            if (value != null && value is GrapeCity.CalcEngine.CalcError)
                            {
                                GrapeCity.CalcEngine.CalcError calcError = (GrapeCity.CalcEngine.CalcError)value;
                                value = ValueConverter.ToFarPointError(calcError);
                            }
                        }

                        size = renderer.GetPreferredSize(graphics, size, appearance, value, zoomFactor);
                        appearance.RestoreFonts();
                        // The renderer's preferred height is expanded by grid line insets through
                        // GetCellPreferredSize. The height the span rows below already provide is
                        // then subtracted: a 60-pixel cell with spanSize.Height 40 needs only 20
                        // on this row.
                        if (size.Height > 0)
                        {
                            GetCellPreferredSize(spreadView, rightToLeft, styleInfo, ColumnHeaderVerticalGridLine, RowHeaderHorizontalGridLine, 0, size.Height, true, out cellWidth, out cellHeight);
                            height = Math.Max((cellHeight - spanSize.Height), height);
                        }
                    }

                    //move to the next column
                    col = cellRange.Column + cellRange.ColumnCount - 1;
                }
            }

            // A sheet without data columns returns the row header height; the height is neither
            // cached nor zoom-corrected on this path.
            if (ColumnCount == 0)
            {
                graphics.Restore(state);
                return height;
            }

            // Data columns are scanned only up to the last one holding data or style. A row with a
            // direct style but no such column still has column 0 measured.
            int lastColumn = GetLastNonEmptyColumn(NonEmptyItemFlag.Data | NonEmptyItemFlag.Style);
            if (HasDirectStyle(row, -1) && lastColumn == -1)
            {
                lastColumn = 0;
            }

            cfResult = GrapeCity.Spreadsheet.CfExecutedResult.Empty;
            for (column = 0; column <= lastColumn; column++)
            {
                if (GetCellPrintSize(replaceColSpanModel, false, painter, modelRow, column, columnWidths, rowHeights, skin, out columnWidth, out spanSize, out cellRange))
                {
                    column = cellRange.Column + cellRange.ColumnCount - 1;
                }
                else
                {
                    int viewRow = GetViewRowFromModelRow(cellRange.Row);
                    
                    if (replaceColSpanModel)
                    {
                        viewColumn = GetViewColumnFromModelColumn(column);
                        // When spans are ignored, style comes from this cell's own position.
                        // Otherwise it comes from the span range's top-left cell, and the value is
                        // read the same way.
                        styleInfo = ComputeStyleInfo(row, viewColumn, styleInfo, GetTable(modelRow, column), modelRow, column, out cfResult, true);
                    }
                    else
                    {
                        viewColumn = GetViewColumnFromModelColumn(cellRange.Column);
                        styleInfo = ComputeStyleInfo(viewRow, viewColumn, styleInfo, GetTable(cellRange.Row, cellRange.Column), cellRange.Row, cellRange.Column, out cfResult, true);
                    }

                    object cellValue = replaceColSpanModel ? DataModel.GetValue(modelRow, column) : DataModel.GetValue(cellRange.Row, cellRange.Column);
                    if (cellValue != null && cellValue is GrapeCity.CalcEngine.CalcError)
                    {
                        GrapeCity.CalcEngine.CalcError calcError = (GrapeCity.CalcEngine.CalcError)cellValue;
                        cellValue = ValueConverter.ToFarPointError(calcError);
                    }

                    // Conditional formatting results feed extra renderer settings, which only an
                    // IEnhancedRenderer receives.
                    extraRendererSettings = CfValueConverter.GetRendererSettings(cfResult, this, modelRow, column, ref extraRendererSettings);

                    renderer = styleInfo.Renderer;

                    if (renderer == null)
                    {
                        renderer = skin?.Renderer;
                    }

                    System.Drawing.Image image = null;
                    bool isImageDisposeNeeded = false;

                    // This branch runs only on the legacy style path when printing to PDF with a
                    // UniversalCellType renderer. A value that yields an image is measured with
                    // imageCellType; anything else is measured as formatted text through a lazily
                    // created GeneralCellType with the conditional format's text orientation.
                    if (legacyStyle && appearance.IsInitialized 
                        && renderer is UniversalCellType)
                    {      
                        image = cellValue != null
                            ? SpreadView.TryGetImageFromValue(ref imageCellType, ref cellValue, out isImageDisposeNeeded)
                            : null;

                        if (image != null)
                        {
                            renderer = this.imageCellType;
                        }
                        else
                        {
                            if (generalCellType == null)
                            {
                                generalCellType = new GeneralCellType();
                            }
                            renderer = SpreadView.ApplyTextOrientation(generalCellType, ref cfResult.Format);
                            if (cellValue != null)
                            {
                                cellValue = spreadView.FormatCellValue(cellValue, ref cfResult.Format, Worksheet);
                            }
                        }
                    }
                    styleInfo.GetAppearance(appearance);
                    appearance.RightToLeft = rightToLeft;
                    appearance.DrawPrimaryButton = true;
                    appearance.DrawSecondaryButton = true;
                    appearance.DisplayZero = DisplayZero;

                    if (appearance.Font == null)
                    {
                        if (spreadViews.Count > 0)
                        {
                            appearance.Font = ((SpreadView)(spreadViews[0])).Owner.Font;
                        }
                        else
                        {
                            appearance.Font = System.Windows.Forms.Control.DefaultFont;
                        }
                    }

                    // Locked cells use the style's LockFont, falling back to the sheet's LockFont;
                    // the font fallback above still applies when neither is set.
                    if (styleInfo.Locked)
                    {
                        if (styleInfo.LockFont != null)
                        {
                            appearance.Font = styleInfo.LockFont;
                        }
                        else if (LockFont != null)
                        {
                            appearance.Font = LockFont;
                        }
                    }

                    if (renderer != null)
                    {
                        GetCellPreferredSize(spreadView, rightToLeft, styleInfo, VerticalGridLine, HorizontalGridLine, columnWidth, rowHeight, false, out cellWidth, out cellHeight);
                        size = new Size(cellWidth + spanSize.Width, cellHeight);

                        appearance.BackupFonts();

                        IUniversalCellType ict = renderer as IUniversalCellType;

                        // A universal cell type receives the size with its height negated, the
                        // same sign convention GetPreferredCellSize uses. A null value yields an
                        // empty size and so adds no height.
                        if (ict != null)
                        {
                            if (cellValue != null)
                            {
                                size.Height = -size.Height;
                                size = ict.GetPreferredSize(painter, size, cellValue, ref cfResult);
                            }
                            else
                            {
                                size = Size.Empty;
                            }
                        }
                        else
                        {
                            IEnhancedRenderer er = renderer as IEnhancedRenderer;
                            if (er != null)
                            {
                                size = er.GetPreferredSize(graphics, size, appearance, cellValue, zoomFactor, extraRendererSettings);
                            }
                            else
                            {
                                size = renderer.GetPreferredSize(graphics, size, appearance, cellValue, zoomFactor);
                            }

                        }

                        appearance.RestoreFonts();
                        if (size.Height > 0)
                        {
                            GetCellPreferredSize(spreadView, rightToLeft, styleInfo, VerticalGridLine, HorizontalGridLine, 0, size.Height, true, out cellWidth, out cellHeight);
                            height = Math.Max((cellHeight - spanSize.Height), height);
                        }
                    }

                    // The image is disposed only when TryGetImageFromValue reported that it needs
                    // disposing.
                    if (isImageDisposeNeeded)
                    {
                        image.Dispose();
                    }

                    //move to the next column
                    column = cellRange.Column + cellRange.ColumnCount - 1;
                }
            }

            graphics.Restore(state);
            // A visible row with no measured content takes the axis model's default size from
            // GetSize(-1), unscaled. Otherwise the printed pixel height is divided back by the
            // zoom: 90 at zoom 1.5 becomes 60.
            if (height == 0
                && GetRowVisible(row))
            {
                height = (float)RowAxisModel.GetSize(-1);
            }
            else
            {
                height /= zoomFactor;
            }
            // The cached height lets later calls, including GetRowHeightForRender's span loop,
            // reuse it without measuring again.
            rowHeights[row] = height;

            return height;
        }

        #region internal methods
        /// <summary>
        /// Gets the preferred size of a cell for printing.
        /// </summary>
        /// <param name="row">The view index of the row.</param>
        /// <param name="col">The view index of the column.</param>
        /// <returns>The preferred size of the cell.</returns>
        public Size GetPreferredCellSize(int row, int col)
        {
            // Measures one cell at the sheet's ZoomFactor, taking view indexes and mapping them to
            // model indexes. Style comes from ComputeStyleInfo for a WorksheetStyleModel and from
            // the style model's composite info otherwise. The preferred size is returned with grid
            // line insets added, or as 0 by 0 when there is no renderer or the renderer reports an
            // empty size.
            int width = 0;
            int height = 0;
            int modelRow = GetModelRowFromViewRow(row);
            int modelCol = GetModelColumnFromViewColumn(col);
            int cellWidth = 0;
            int cellHeight = 0;
            FarPoint.Win.Spread.CellType.IRenderer renderer;
            int modelRowHeight = 0;
            int modelColumnWidth = 0;
            StyleInfo strInfo = new StyleInfo();
            RalraNo ralraNo = RalraNo;
            bool isRightToLeft = ralraNo != null ? ralraNo.RightToLeft == System.Windows.Forms.RightToLeft.Yes : false;
            Appearance appearance = new Appearance();
            Rectangle primaryScreenWorkingArea;
            System.Drawing.Bitmap image = null;

            float zoomFactor = worksheet.ZoomFactor;
            Graphics graphics = null;
            Size size;

            GridLine hgl = HorizontalGridLine, vgl = VerticalGridLine;
            var vleft = isRightToLeft ? vgl.GetRightInset() : vgl.GetLeftInset();
            var vright = isRightToLeft ? vgl.GetLeftInset() : vgl.GetRightInset();
            var hTop = hgl.GetTopInset();
            var hBottom = hgl.GetBottomInset();

            primaryScreenWorkingArea = Screen.GetWorkingArea(new System.Drawing.Point(0, 0));
            bool legacyStyle = ralraNo != null && (ralraNo.LegacyBehaviors & LegacyBehaviors.Style) == 0;
            SpreadWorkbookImpl workbook = worksheet.WorkbookImpl;
            GrapeCity.Spreadsheet.CfExecutedResult cfExecutedResult;
            if (styleModel is WorksheetStyleModel)
            {
                ComputeStyleInfo(row, col, strInfo, GetTable(row, col), modelRow, modelCol, out cfExecutedResult, true);
                if (!legacyStyle)
                {
                    workbook.ConvertToStyleInfo(ref cfExecutedResult.Format, strInfo);
                }
            }
            else
            {
                styleModel.GetCompositeInfo(modelRow, modelCol, row % StyleModel.AltRowCount, strInfo);
                cfExecutedResult = default(GrapeCity.Spreadsheet.CfExecutedResult);
            }
            if (!legacyStyle)
            {
                ApplyConditionalFormat(modelRow, modelCol, StyleModel, DataModel, strInfo);
            }
            // The legacy path builds the appearance from the conditional format result; the other
            // path copies it from the composed StyleInfo.
            if (legacyStyle)
            {
                CellPainter.ApplyAppearance(ref cfExecutedResult.Format, workbook, ref appearance, true);
            }
            else
            {
                strInfo.GetAppearance(appearance);
            }

            appearance.RightToLeft = isRightToLeft;

            var spreadView = ralraNo?.GetRootWorkbook();
            if (spreadView != null)
            {
                appearance.DrawPrimaryButton = spreadView.ShouldDrawPrimaryButtonAt(this, row, col);
                appearance.DrawSecondaryButton = spreadView.ShouldDrawSecondaryButtonAt(this, row, col);
            }
            else
            {
                appearance.DrawPrimaryButton = appearance.DrawSecondaryButton = true;
            }

            if (appearance.Font == null)
            {
                // ScaleDimensionX follows the first SpreadView owner's effective zoom when one
                // exists; otherwise it is the sheet's ScaleDimensionX divided by the zoom factor.
                if (spreadViews.Count > 0)
                {
                    appearance.ScaleDimensionX = ((SpreadView)(spreadViews[0])).Owner.EffectiveZoomFactor;
                    appearance.Font = ((SpreadView)(spreadViews[0])).Owner.Font;
                }
                else
                {
                    appearance.ScaleDimensionX = ScaleDimensionX / zoomFactor; 
                    appearance.Font = System.Windows.Forms.Control.DefaultFont;
                }
            }
            else
            {
                appearance.ScaleDimensionX = ScaleDimensionX / zoomFactor;
            }
            renderer = strInfo.Renderer;
            // On the legacy style path a cell without a renderer is measured with the shared
            // UniversalCellType instance.
            if (legacyStyle && renderer == null)
            {
                renderer = FarPoint.Win.Spread.CellType.UniversalCellType.Instance;
            }
            if (renderer != null)
            {
                modelColumnWidth = ColumnAxisModel.GetVisible(modelCol) ? ColumnAxisModel.GetSize(modelCol) : 0;
                modelRowHeight = RowAxisModel.GetVisible(modelRow) ? RowAxisModel.GetSize(modelRow) : 0;

                // The starting size is the visible model size scaled by zoom and rounded up;
                // hidden rows or columns start at 0.
                var width0 = DoubleMath.CeilingRounded(modelColumnWidth * zoomFactor);
                var height0 = DoubleMath.CeilingRounded(modelRowHeight * zoomFactor);

                GetCellPreferredSize(spreadView, isRightToLeft, strInfo, VerticalGridLine, HorizontalGridLine, width0, height0, false, out cellWidth, out cellHeight);

                size = new Size(cellWidth, cellHeight);
                appearance.BackupFonts();
                object value = DataModel.GetValue(modelRow, modelCol);
                if (value != null && value is GrapeCity.CalcEngine.CalcError)
                {
                    GrapeCity.CalcEngine.CalcError calcError = (GrapeCity.CalcEngine.CalcError)value;
                    value = ValueConverter.ToFarPointError(calcError);
                }
                UniversalCellType universalCellType = renderer as UniversalCellType;
                // A Graphics is created from a bitmap the size of the primary screen's working
                // area only for non-universal renderers or when an icon set rule applies. The
                // bitmap and its Graphics are disposed at the end of the method.
                if (universalCellType == null
                    || cfExecutedResult.IconSetRule != null)
                {
                    image = new Bitmap(primaryScreenWorkingArea.Width, primaryScreenWorkingArea.Height);
                    graphics = Graphics.FromImage(image);
                }
                if (universalCellType != null)
                {
                    GrapeCity.Native.WindowsGraphics wg = new GrapeCity.Spreadsheet.Win.SpreadWindowGraphics(graphics, 0);

                    SpreadCellPainter graphicsP = new SpreadCellPainter(wg, graphics, this, ralraNo != null && ralraNo.SpreadScaleMode == ScaleMode.ZoomDpiSupport, null, false);
                    // The size is converted into ScaleDimensionX units before the universal cell
                    // type measures it, with both dimensions passed negated, and converted back
                    // afterwards. With ScaleDimensionX 1.5 and zoom 1, a width of 100 is sent as
                    // 150.
                    if (ScaleDimensionX != zoomFactor)
                    {
                        size.Width = DoubleMath.CeilingRounded(size.Width * ScaleDimensionX / zoomFactor);
                        size.Height = DoubleMath.CeilingRounded(size.Height * ScaleDimensionX / zoomFactor);
                    }
                    size = universalCellType.GetPreferredSize(graphicsP, new System.Drawing.Size(-size.Width, -size.Height), ref cfExecutedResult, value, out GrapeCity.Spreadsheet.HorizontalAlignment alignment);
                    if (ScaleDimensionX != zoomFactor)
                    {
                        size.Width = DoubleMath.CeilingRounded(size.Width * zoomFactor / ScaleDimensionX);
                        size.Height = DoubleMath.CeilingRounded(size.Height * zoomFactor / ScaleDimensionX);
                    }
                    wg.Dispose();
                }
                else
                {
                    size = renderer.GetPreferredSize(graphics, size, appearance, value, zoomFactor);
                }

                // round up to integers when custom zoom is used
                if (!zoomFactor.Equals(1f))
                {
                    size = new Size((int)Math.Ceiling(size.Width / zoomFactor), (int)Math.Ceiling(size.Height / zoomFactor));
                }

                appearance.RestoreFonts();
                if (size.IsEmpty)
                    width = height = 0;
                else
                {
                    GetCellPreferredSize(spreadView, isRightToLeft, strInfo, VerticalGridLine, HorizontalGridLine, size.Width, size.Height, true, out cellWidth, out cellHeight);
                    width = Math.Max(cellWidth, width);
                    height = Math.Max(cellHeight, height);
                }
            }
            if (image != null)
            {
                image.Dispose();
                graphics.Dispose();
            }

            return new Size(width, height);
        }
        #endregion
	}
	#endregion
    
}
