/*
 * Prints the column footer band and its corner cell to a GDI+ Graphics and, when a PdfGraphics is
 * passed in, also to PDF. PaintColumnFooter swaps footer rows, print columns and span data into
 * the shared CellPaintingContext, then walks every footer row and column that overlaps the print
 * rectangle. For each cell it resolves a style, renderer and value, then paints grid lines,
 * content and borders. It restores the context fields when it finishes. PaintColumnFooterCorner
 * builds one style for the corner cell from the sheet corner's parent model and the footer corner
 * style, then paints it the same way. The corner also draws the footer's top grid line across its
 * own width.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
namespace FarPoint.Win.Spread
{
    public partial class SpreadView
    {
        /// <summary>
        /// Both output targets can be active at once. When pdfGraphics is non-null, some steps go
        /// to PDF (clipping, grid lines, IPdfSupport renderers, IBorder3 borders). Other steps
        /// still go to context.Graphics.
        /// </summary>
        private void PaintColumnFooter(global::CellPaintingContext context, SheetView sheetView, int columnPage, FarPoint.PDF.PdfGraphics pdfGraphics)
        {
            Graphics graphics = context.Graphics;

            GridLine gridLine;
            GridLine gridLine2;
            bool rightToLeftState;

            gridLine = sheetView.ColumnFooterHorizontalGridLine;
            gridLine2 = sheetView.ColumnFooterVerticalGridLine;
            rightToLeftState = this.IsRightToLeft();
            int paintClipLeft = 0;
            int paintClipTop = 0;
            int paintClipRight = 0;
            int paintClipBottom = 0;
            // The clip sizes come from the footer's vertical and horizontal grid lines.
            // GetCollapsedBorderSizes turns them into the left, right and top insets that let
            // borders extend outside a cell's own rectangle.
            this.GetGridLineSizes(sheetView, gridLine2, gridLine, out paintClipBottom, out paintClipLeft, out paintClipTop, out paintClipRight);
            int insetLeft = 0;
            int insetRight = 0;
            int insetTop = 0;
            this.GetCollapsedBorderSizes(paintClipLeft, paintClipTop, paintClipRight, out insetLeft, out insetRight, out insetTop);
            global::SegmentList rows = this.GetFooterRows(sheetView);
            // Only the first column page can reuse the cached print columns. Any other page builds
            // its own column segments for that page.
            global::AxisBandList columns = (columnPage == 0) ? context.columnCache : null;
            if (columns == null)
                columns = this.BuildColumnPrintSegments(context, null, sheetView, columnPage);
            // The span list is computed from the same rows and columns that are painted below.
            // Span lookups by row and column index therefore match the loop.
            global::SpanList2 spans = this.CalculateColumnFooterSpans(graphics, sheetView, columnPage, rows, columns);
            // The context is shared with other paint passes. Its offsets, caches, merge state and
            // sub type are saved here and must be put back at the end of the method, or the next
            // pass would see footer data.
            int savedFirstRowOffset = context.firstRowOffset;
            int savedFirstColumnOffset = context.firstColumnOffset;
            global::SegmentList savedRowCache = context.rowCache;
            global::AxisBandList savedColumnCache = context.columnCache;
            global::SpanList2 savedMergeState = context.mergeState;
            GrapeCity.Spreadsheet.WorksheetSubType savedSubType = context.subType;

            // Pointing the context at footer rows, the current column page and the ColumnFooter
            // sub type lets helpers that read the context resolve footer cells rather than body
            // cells.
            context.firstRowOffset = 0;
            context.firstColumnOffset = columnPage;
            context.rowCache = rows;
            context.columnCache = columns;
            context.mergeState = spans;
            context.subType = GrapeCity.Spreadsheet.WorksheetSubType.ColumnFooter;
            global::SheetSegment row;
            global::AxisBand column;
            global::CellSpan span;
            GraphicsState cellState = null;
            StyleInfo info = new StyleInfo();
            Appearance appearance = new Appearance();
            // Grayscale output is used whenever the print settings turn color off. Both cell
            // content and borders honour this flag.
            appearance.IsGrayscale = !sheetView.PrintInfo.ShowColor;
            Color transparent = Color.Transparent;
            // The brush is transparent. It is used only for the gap fills after the cell loop and
            // is disposed near the end.
            SolidBrush brush = new SolidBrush(transparent);
            RectangleF footerBounds = this.spreadControl.GetColumnFooterPrintBounds(sheetView, sheetView.PrintInfo.UseDataModel, true);
            Rectangle rect;
            // The footer rectangle takes its width from the print area and its vertical extent
            // from the footer print bounds. The horizontal offset is added left to right and
            // subtracted right to left. Example: print area X 50, offset 10 gives X 60 left to
            // right and X 40 right to left.
            if (this.IsLeftToRight())
                rect = new Rectangle((int)sheetView.PrintInfo.printArea.X + (int)sheetView.PrintInfo.printAreaOffsetX, (int)footerBounds.Y, (int)sheetView.PrintInfo.printArea.Width, (int)footerBounds.Height);
            else
                rect = new Rectangle((int)sheetView.PrintInfo.printArea.X - (int)sheetView.PrintInfo.printAreaOffsetX, (int)footerBounds.Y, (int)sheetView.PrintInfo.printArea.Width, (int)footerBounds.Height);
            Rectangle intersectClipBounds = Rectangle.Empty;
            Rectangle cellClipBounds = Rectangle.Empty;
            // For PDF output the clip is set once to the part of the footer that the rows and
            // columns cover. Unless enhanced border collapse is used, all footer grid lines are
            // printed here in one pass rather than cell by cell.
            if (pdfGraphics != null)
            {
                intersectClipBounds = this.GetIntersectionRect(rows, columns, rect);
                pdfGraphics.SetClip(intersectClipBounds);
                if (!this.spreadControl.UsesEnhancedBorderCollapse())
                    this.PrintGridLines(pdfGraphics, sheetView, gridLine, gridLine2, rows, columns, spans, rect, rightToLeftState);
            }
            int rowIndex;
            int columnIndex;
            int cellX;
            int cellY;
            int cellWidth;
            int cellHeight;
            int contentX;
            int contentY;
            int contentWidth;
            int contentHeight;
            object value;
            IBorder borders = null;
            // This state is restored after the loop. It undoes the footer-wide clip and any
            // per-cell clip left from spanned cells.
            GraphicsState gstate = graphics.Save();
            // The clip is half a pixel narrower than the footer rectangle.
            RectangleF clipRect = new RectangleF((float)rect.X, (float)rect.Y, (float)(rect.Width - 0.5f), (float)rect.Height);
            graphics.IntersectClip(clipRect);
            // When the footer has no rows or no columns, no cells are painted. The else branch
            // fills the whole footer strip instead.
            if ((rows.Count > 0) && (columns.Count > 0))
            {
                // This is true only when borders are not printed and the row header is hidden,
                // either explicitly or by default because it is not visible. In that case the
                // cells get an extra edge line.
                bool noLeadingHeader = !sheetView.PrintInfo.ShowBorder && ((sheetView.PrintInfo.ShowRowHeader == PrintHeader.Hide) || ((sheetView.PrintInfo.ShowRowHeader == PrintHeader.Default) && !sheetView.RowHeader.Visible));
                GridLine line = noLeadingHeader ? new GridLine(GridLineType.None) : null;
                // The sub-model style path is taken only when the Style legacy behavior flag is
                // clear.
                bool useSubModel = (this.spreadControl.LegacyBehaviors & LegacyBehaviors.Style) == LegacyBehaviors.None;
                SpreadSkin activeSkin = this.Owner.ActiveSkin;
                for (int i = 0; i < rows.Count; i++)
                {
                    row = rows[i];
                    // Rows and columns outside the print rectangle are skipped. Every painted cell
                    // therefore lies at least partly in the footer being printed.
                    if (row.OverlapsBody(rect))
                    {
                        for (int j = 0; j < columns.Count; j++)
                        {
                            column = columns[j];
                            if (column.Intersects(rect))
                            {
                                int firstColumnMarker = -1;
                                // A cell inside a merged span is painted with the span's anchor
                                // row, anchor column and full span geometry. The clip limits
                                // output to the current row and column piece.
                                span = spans.FindFirstSpan(row.Index, column.Index);
                                FarPoint.Win.Spread.CellType.IRenderer renderer;
                                bool wordWrap;
                                FarPoint.Win.Spread.Model.SubDefaultSheetStyleModel model;
                                VisualStyles visualStyles;
                                GrapeCity.CalcEngine.CalcError error;
                                Rectangle contentBounds;
                                if (span != null)
                                {
                                    // Insets apply only on the span's first column and top row, so
                                    // a border drawn outside the span is not cut off. Example:
                                    // insets 1, column start 100 width 60, row origin 500 height
                                    // 20. On the span's left column the clip is (99, 499, 62, 21).
                                    // On a later column it is (160, 500, 60, 20) when that column
                                    // starts at 160.
                                    int spanInsetLeft = (span.LeftColumn == column.Index) ? insetLeft : 0;
                                    int spanInsetRight = (span.LeftColumn == column.Index) ? insetRight : 0;
                                    int spanInsetTop = (span.TopRow == row.Index) ? insetTop : 0;
                                    rowIndex = span.Row;
                                    columnIndex = span.Column;
                                    cellX = span.X;
                                    cellY = span.Y;
                                    cellWidth = span.Width;
                                    cellHeight = span.Height;
                                    // The state saved here is restored after the cell's borders
                                    // are drawn. The span clip is therefore only in effect for
                                    // this one piece.
                                    cellState = graphics.Save();
                                    if (pdfGraphics != null)
                                    {
                                        cellClipBounds = new Rectangle(column.Start - spanInsetLeft, row.Origin - spanInsetTop, (column.Size + spanInsetLeft) + spanInsetRight, row.Size + spanInsetTop);
                                        cellClipBounds.Intersect(intersectClipBounds);
                                        pdfGraphics.SetClip(cellClipBounds, CombineMode.Replace);
                                    }
                                    else
                                        graphics.IntersectClip(new Rectangle(column.Start - spanInsetLeft, row.Origin - spanInsetTop, (column.Size + spanInsetLeft) + spanInsetRight, row.Size + spanInsetTop));
                                }
                                else
                                {
                                    rowIndex = row.Index;
                                    columnIndex = column.Index;
                                    cellX = column.Start;
                                    cellY = row.Origin;
                                    cellWidth = column.Size;
                                    cellHeight = row.Size;
                                    // For cells that are not spanned the PDF clip stays at the
                                    // footer-wide bounds. The reset after PrintBorder then goes
                                    // back to that clip.
                                    if (pdfGraphics != null)
                                        cellClipBounds = intersectClipBounds;
                                }
                                // The marker is declared inside the column loop, so it starts at
                                // -1 here for each cell.
                                if (noLeadingHeader)
                                {
                                    if (-1 == firstColumnMarker)
                                        firstColumnMarker = j;
                                    else
                                        firstColumnMarker = -2;
                                }
                                wordWrap = true;
                                // The sub model returns the word-wrap setting through an out
                                // parameter. The other path instead uses the alternate row index,
                                // then takes word wrap from a ColumnHeaderRenderer and falls back
                                // to true when its value is null. Example: AltRowCount 2 and
                                // rowIndex 3 give alternate row 1.
                                model = useSubModel ? sheetView.ColumnFooterStyleModel as FarPoint.Win.Spread.Model.SubDefaultSheetStyleModel : null;
                                if (model != null)
                                {
                                    // Styles and data are looked up by model column, so the view
                                    // column index is mapped first.
                                    model.GetCompositeInfo(rowIndex, sheetView.GetModelColumnFromViewColumn(columnIndex), info, out wordWrap);
                                    renderer = info.Renderer;
                                    if (renderer == null)
                                        renderer = activeSkin.ColumnFooterRenderer;
                                }
                                else
                                {
                                    sheetView.ColumnFooterStyleModel.GetCompositeInfo(rowIndex, sheetView.GetModelColumnFromViewColumn(columnIndex), rowIndex % sheetView.ColumnFooterStyleModel.AltRowCount, info);
                                    renderer = info.Renderer;
                                    if (renderer == null)
                                        renderer = activeSkin.ColumnFooterRenderer;
                                    FarPoint.Win.Spread.CellType.ColumnHeaderRenderer headerRenderer = info.Renderer as FarPoint.Win.Spread.CellType.ColumnHeaderRenderer;
                                    if (headerRenderer != null)
                                        wordWrap = headerRenderer.WordWrap2 ?? true;
                                }
                                // Footer cells are painted with no cell padding whenever any
                                // padding was set in the style.
                                if (!info.CellPadding.IsEmpty)
                                    info.CellPadding.All = 0;
                                // Under enhanced border collapse the border is left null, which
                                // skips the per-cell border step further down.
                                borders = this.spreadControl.UsesEnhancedBorderCollapse() ? null : info.Border;
                                // The visual style is taken from the cell's appearance unless that
                                // is Inherit. Otherwise the sheet's setting is used, and if that
                                // is also Inherit the control default.
                                visualStyles = this.defaultVisualStyles;
                                if ((sheetView != null) && (sheetView.VisualStyles != VisualStyles.Inherit))
                                    visualStyles = sheetView.VisualStyles;
                                // The appearance object is reused for every cell, so each field is
                                // refilled from the current style. Empty colors, General
                                // alignments and a missing font then fall back to skin or control
                                // defaults.
                                info.GetAppearance(appearance);
                                // The word-wrap result from the style lookup is carried to the
                                // renderer through this field.
                                appearance.IsPreferredSizeCached = wordWrap;
                                appearance.isAlignmentSet = this.spreadControl.UsesEnhancedBorderCollapse();
                                if (!this.IsLeftToRight())
                                    appearance.RightToLeft = true;
                                if (appearance.BackColor.IsEmpty)
                                    appearance.BackColor = activeSkin.GetHeaderBackColor();
                                if (appearance.ForeColor.IsEmpty)
                                    appearance.ForeColor = activeSkin.GetHeaderForeColor();
                                if (appearance.HorizontalAlignment == CellHorizontalAlignment.General)
                                    appearance.HorizontalAlignment = CellHorizontalAlignment.Center;
                                if (appearance.VerticalAlignment == CellVerticalAlignment.General)
                                    appearance.VerticalAlignment = CellVerticalAlignment.Center;
                                appearance.DisplayZero = true;
                                if (appearance.Font == null)
                                    appearance.Font = this.spreadControl.Font;
                                appearance.DrawPrimaryButton = true;
                                appearance.DrawSecondaryButton = true;
                                appearance.VisualStyles = (appearance.VisualStyles == VisualStyles.Inherit) ? visualStyles : appearance.VisualStyles;
                                // Calculation errors in footer values are mapped through
                                // CalcValueHelper before painting. The renderer then receives the
                                // mapped value in place of the raw CalcError.
                                value = sheetView.ColumnFooterDataModel.GetValue(rowIndex, sheetView.GetModelColumnFromViewColumn(columnIndex));
                                if ((value != null) && (value is GrapeCity.CalcEngine.CalcError))
                                {
                                    error = (GrapeCity.CalcEngine.CalcError)value;
                                    value = global::CalcValueHelper.MapError(error);
                                }
                                // GetCellBounds derives the content rectangle from the cell
                                // rectangle, the border and both grid lines. Grid lines and
                                // borders are drawn in the area around it.
                                contentBounds = this.GetCellBounds(sheetView, borders, gridLine2, gridLine, cellX, cellY, cellWidth, cellHeight);
                                contentX = contentBounds.X;
                                contentY = contentBounds.Y;
                                contentWidth = contentBounds.Width;
                                contentHeight = contentBounds.Height;
                                // With shadows off the back color is cleared before the grid lines
                                // are drawn. Grid line drawing below therefore also gets an empty
                                // back color.
                                if (!sheetView.PrintInfo.ShowShadows)
                                    appearance.BackColor = Color.Empty;
                                // On the GDI path grid lines are drawn per cell. The PDF path
                                // printed them all before the loop.
                                if ((pdfGraphics == null) && !this.spreadControl.UsesEnhancedBorderCollapse())
                                {
                                    this.DrawGridLine(graphics, cellX, cellY, cellWidth, cellHeight, gridLine, gridLine2, appearance.BackColor, appearance.IsGrayscale);
                                    if (noLeadingHeader && (firstColumnMarker >= 0))
                                        this.DrawGridLineBevel(graphics, cellX - cellWidth + gridLine2.TopInset(), cellY, cellWidth, cellHeight, line, gridLine2, appearance.BackColor, rightToLeftState, appearance.IsGrayscale);
                                }
                                // Cells whose content area collapses to zero or less after
                                // removing grid lines and borders get no content. Their borders
                                // and span clip are still handled below.
                                if ((contentWidth > 0) && (contentHeight > 0))
                                {
                                    Rectangle paintBounds = new Rectangle(contentX, contentY, contentWidth, contentHeight);
                                    // Renderers that draw their own grid line are given the full
                                    // cell rectangle rather than the content area.
                                    if (renderer is FarPoint.Win.Spread.CellType.IRenderCellGridLine)
                                        paintBounds = new Rectangle(cellX, cellY, cellWidth, cellHeight);
                                    // Only renderers that implement IPdfSupport draw to PDF. Any
                                    // other renderer paints to the GDI Graphics even when PDF
                                    // output is active.
                                    if ((pdfGraphics != null) && (renderer is FarPoint.Win.Spread.CellType.IPdfSupport))
                                        ((FarPoint.Win.Spread.CellType.IPdfSupport)renderer).PaintCell(pdfGraphics, new RectangleF(contentX + 0f, contentY + 0f, contentWidth - 0f, contentHeight - 0f), appearance, value, false, sheetView.Protect && info.Locked, sheetView.PrintInfo.ZoomFactor);
                                    else
                                    {
                                        if (renderer != null)
                                            global::StyleBridge.PaintCellWithSettings(renderer, sheetView, FarPoint.Win.Spread.CellType.PaintingLocation.ColumnFooter, rowIndex, columnIndex, graphics, paintBounds, appearance, value, false, sheetView.Protect && info.Locked, sheetView.PrintInfo.ZoomFactor, null);
                                        if (noLeadingHeader && (firstColumnMarker >= 0) && (renderer is FarPoint.Win.Spread.CellType.IRenderCellGridLine))
                                        {
                                            FarPoint.Win.Spread.CellType.IRenderCellGridLine gridLineRenderer = (FarPoint.Win.Spread.CellType.IRenderCellGridLine)renderer;
                                            int gridLineWidth = gridLine2.TopInset();
                                            gridLineRenderer.PaintCellGridLine(graphics, paintBounds.X, paintBounds.Y, gridLineWidth, paintBounds.Height, appearance);
                                        }
                                    }
                                    // Any cell image set on the shared appearance is disposed and
                                    // cleared. This keeps it from carrying over to the next cell.
                                    if (appearance.CellImage != null)
                                    {
                                        appearance.CellImage.Dispose();
                                        appearance.CellImage = null;
                                    }
                                }
                                // Borders are drawn around the cell rectangle widened by the
                                // collapsed insets, so they can cover the shared edge with
                                // neighbours.
                                if (borders != null)
                                {
                                    bool wasGrayscale = false;
                                    // GetBorderGrayscale returns the border's previous grayscale
                                    // state. The second call after drawing puts that state back.
                                    if (appearance.IsGrayscale)
                                        wasGrayscale = this.GetBorderGrayscale(borders, appearance.IsGrayscale);
                                    if ((pdfGraphics != null) && (borders is IBorder3))
                                    {
                                        this.PrintBorder(pdfGraphics, cellX - insetLeft, cellY - insetTop, (cellWidth + insetLeft) + insetRight, cellHeight + insetTop, borders, this.IsRightToLeft());
                                        // PrintBorder can change the PDF clip, so the clip for
                                        // this cell is set again.
                                        pdfGraphics.SetClip(cellClipBounds, CombineMode.Replace);
                                    }
                                    else
                                        this.PaintBorder(graphics, cellX - insetLeft, cellY - insetTop, (cellWidth + insetLeft) + insetRight, cellHeight + insetTop, borders, this.IsRightToLeft(), appearance.IsGrayscale, true);
                                    if (appearance.IsGrayscale)
                                        this.GetBorderGrayscale(borders, wasGrayscale);
                                }
                                // Spanned cells narrowed the clip for their piece. Here it is
                                // widened back to the footer bounds, or the saved GDI state is
                                // restored.
                                if (span != null)
                                {
                                    if (pdfGraphics != null)
                                        pdfGraphics.SetClip(intersectClipBounds);
                                    else
                                        graphics.Restore(cellState);
                                }
                            }
                        }
                    }
                }
                // After the cells are painted, a bevel line is drawn along the top of the footer
                // from the first column to the last. Example: first column start 50 width 40 and
                // last column start 250 width 80 give a line from X 50 with width 280.
                column = columns[columns.Count - 1];
                row = rows[0];
                global::AxisBand column2 = columns[0];
                int lineX = column2.Start;
                int lineY = row.Origin;
                int lineWidth = column2.Size;
                if (columns.Count > 1)
                    lineWidth = ((column.Start - lineX) + column.Size);
                // Right to left, the columns run the other way. The line starts at the last
                // column's start, clamped at 0, and is as wide as the first column's end. Example:
                // last column start 20, first column start 300 width 40 gives X 20 and width 340.
                if (this.IsRightToLeft())
                {
                    lineX = (column.Start > 0) ? column.Start : 0;
                    lineWidth = column2.Start + column2.Size;
                }
                // A negative grid line width is treated as 1, so the top line is always at least
                // one unit high.
                int lineHeight = (gridLine.Width < 0) ? 1 : gridLine.Width;
                if (!this.spreadControl.UsesEnhancedBorderCollapse())
                {
                    if (pdfGraphics == null)
                        this.DrawGridLineBevel(graphics, lineX, lineY, lineWidth, lineHeight, gridLine, gridLine2, appearance.BackColor, rightToLeftState, appearance.IsGrayscale);
                    else
                        this.PrintGridLines(pdfGraphics, sheetView, gridLine, gridLine2, null, null, null, new RectangleF((float)lineX, (float)lineY, (float)lineWidth, (float)lineHeight), rightToLeftState);
                }
                // The last row is used below to find how much of the footer lies below the painted
                // rows.
                row = rows[rows.Count - 1];
                // If the painted columns end before the right edge of the print area, the
                // remaining strip is filled with the brush across the footer's height.
                if ((column.Start + column.Size) < ((sheetView.PrintInfo.printArea.X + sheetView.PrintInfo.printAreaOffsetX) + sheetView.PrintInfo.printArea.Width))
                {
                    float fillY = footerBounds.Y;
                    float fillHeight = footerBounds.Height;
                    if (pdfGraphics != null)
                        pdfGraphics.FillRectangle(brush, (float)(column.Start + column.Size), fillY, ((sheetView.PrintInfo.printArea.X + sheetView.PrintInfo.printAreaOffsetX) + sheetView.PrintInfo.printArea.Width) - (column.Start + column.Size), fillHeight);
                    else
                        graphics.FillRectangle(brush, (float)(column.Start + column.Size), fillY, ((sheetView.PrintInfo.printArea.X + sheetView.PrintInfo.printAreaOffsetX) + sheetView.PrintInfo.printArea.Width) - (column.Start + column.Size), fillHeight);
                }
                // If the painted rows end above the bottom of the print area, the space down to
                // the footer's bottom is filled with the brush.
                if ((row.Origin + row.Size) < ((sheetView.PrintInfo.printArea.Y + sheetView.PrintInfo.printAreaOffsetY) + sheetView.PrintInfo.printArea.Height))
                {
                    float remainingHeight = footerBounds.Bottom - (row.Origin + row.Size);
                    if (pdfGraphics != null)
                        pdfGraphics.FillRectangle(brush, (float)(sheetView.PrintInfo.printArea.X + sheetView.PrintInfo.printAreaOffsetX), (float)(row.Origin + row.Size), (float)sheetView.PrintInfo.pageArea.Width, remainingHeight);
                    else
                        graphics.FillRectangle(brush, (float)(sheetView.PrintInfo.printArea.X + sheetView.PrintInfo.printAreaOffsetX), (float)(row.Origin + row.Size), (float)sheetView.PrintInfo.pageArea.Width, remainingHeight);
                }
            }
            else
            {
                // With no footer rows or columns, the whole footer strip of the print area is
                // filled with the brush.
                float fillY = footerBounds.Y;
                float fillHeight = footerBounds.Height;
                if (pdfGraphics != null)
                    pdfGraphics.FillRectangle(brush, (float)(sheetView.PrintInfo.printArea.X + sheetView.PrintInfo.printAreaOffsetX), fillY, (float)sheetView.PrintInfo.printArea.Width, fillHeight);
                else
                    graphics.FillRectangle(brush, (float)(sheetView.PrintInfo.printArea.X + sheetView.PrintInfo.printAreaOffsetX), fillY, (float)sheetView.PrintInfo.printArea.Width, fillHeight);
            }
            brush.Dispose();
            // This restore comes after all drawing. It removes the footer clip from the shared
            // Graphics before the context fields are restored.
            graphics.Restore(gstate);
            if (pdfGraphics != null)
                pdfGraphics.ResetClip();
            context.firstRowOffset = savedFirstRowOffset;
            context.firstColumnOffset = savedFirstColumnOffset;
            context.rowCache = savedRowCache;
            context.columnCache = savedColumnCache;
            context.mergeState = savedMergeState;
            context.subType = savedSubType;
        }
        #region 页尾角
        /// <summary>
        /// The corner has a single cell. Its rows and columns are fetched only to check that both
        /// the footer and the row header columns are non-empty.
        /// </summary>
        private void PaintColumnFooterCorner(global::CellPaintingContext context, SheetView sheetView, FarPoint.PDF.PdfGraphics pdfGraphics)
        {
            GridLine columnFooterSheetCornerHorizontalGridLine = sheetView.ColumnFooterSheetCornerHorizontalGridLine;
            GridLine columnFooterSheetCornerVerticalGridLine = sheetView.ColumnFooterSheetCornerVerticalGridLine;
            bool rightToLeftState = this.IsRightToLeft();
            int paintClipLeft = 0;
            int paintClipTop = 0;
            int paintClipBottom = 0;
            int paintClipRight = 0;
            this.GetGridLineSizes(sheetView, columnFooterSheetCornerVerticalGridLine, columnFooterSheetCornerHorizontalGridLine, out paintClipBottom, out paintClipLeft, out paintClipTop, out paintClipRight);
            int insetLeft = 0;
            int insetRight = 0;
            int insetTop = 0;
            // The insets come from the corner's own grid lines. They widen the corner's border
            // rectangle in the same way as the footer cells.
            this.GetCollapsedBorderSizes(paintClipLeft, paintClipTop, paintClipRight, out insetLeft, out insetRight, out insetTop);
            Graphics graphics = context.Graphics;
            global::SegmentList allRow = this.GetFooterRows(sheetView);
            global::AxisBandList allCol = this.GetRowHeaderColumns(sheetView);
            GraphicsState gstate = null;
            IBorder borders;
            Appearance appearance = new Appearance();
            appearance.IsGrayscale = !sheetView.PrintInfo.ShowColor;
            // For PDF printing the appearance carries the PDF quality mode, and its skipSerialize
            // flag is set.
            bool state = sheetView.PrintInfo.PrintToPdf;
            appearance.skipSerialize = sheetView.PrintInfo.PrintToPdf;
            if (state)
            {
                appearance.renderQuality = sheetView.PrintInfo.PdfQualityMode;
            }
            StyleInfo info = new StyleInfo();
            Color transparent = Color.Transparent;
            SolidBrush brush = new SolidBrush(transparent);
            int x;
            int y;
            int width;
            int height;
            RectangleF bounds = this.spreadControl.GetColumnFooterCornerPrintBounds(sheetView, sheetView.PrintInfo.UseDataModel, true);
            x = (int)bounds.X;
            y = (int)bounds.Y;
            width = (int)bounds.Width;
            height = (int)bounds.Height;
            // Right to left, the corner is shifted left by the print area's horizontal offset,
            // matching the footer's shift.
            if (!this.IsLeftToRight())
            {
                x = ((int)bounds.X) - (int)sheetView.PrintInfo.printAreaOffsetX;
            }
            RectangleF ef2 = new RectangleF((float)x, (float)y, (float)width, (float)height);
            // The style is built in layers. First comes the composite info of the sheet corner
            // model's parent for row, column and alternate index -1. Then the footer corner style
            // is composed over it, through the named styles when the sheet has them.
            FarPoint.Win.Spread.Model.IParentStyleModelSupport sheetCornerStyleModel = sheetView.SheetCornerStyleModel as FarPoint.Win.Spread.Model.IParentStyleModelSupport;
            if (sheetCornerStyleModel != null)
            {
                FarPoint.Win.Spread.Model.ISheetStyleModel parent = sheetCornerStyleModel.Parent;
                if (parent != null)
                {
                    parent.GetCompositeInfo(-1, -1, -1, info);
                }
            }
            if (sheetView.NamedStyles != null)
            {
                sheetView.NamedStyles.Compose(sheetView.ColumnFooterSheetCornerStyleInternal, info);
            }
            else
            {
                info.Compose(sheetView.ColumnFooterSheetCornerStyleInternal);
            }

            // The saved state is restored at the end of the method, which removes this corner
            // clip.
            gstate = graphics.Save();
            graphics.IntersectClip(ef2);
            if ((allRow.Count > 0) && (allCol.Count > 0))
            {
                global::BorderPainter borderPainter = this.BaseImeSentenceMode;
                // As in the footer cells, any padding on the corner is cleared so content uses the
                // whole content area.
                if (!info.CellPadding.IsEmpty)
                {
                    info.CellPadding.All = 0;
                }
                // Unlike the footer cells, the corner keeps its style border under enhanced border
                // collapse as well.
                borders = info.Border;
                VisualStyles visualStyles = this.defaultVisualStyles;
                if (sheetView != null && sheetView.VisualStyles != VisualStyles.Inherit)
                {
                    visualStyles = sheetView.VisualStyles;
                }
                info.GetAppearance(appearance);
                appearance.isAlignmentSet = this.spreadControl.UsesEnhancedBorderCollapse();
                SpreadSkin activeSkin = this.Owner.ActiveSkin;
                if (appearance.BackColor.IsEmpty)
                {
                    appearance.BackColor = activeSkin.GetHeaderBackColor();
                }
                if (appearance.ForeColor.IsEmpty)
                {
                    appearance.ForeColor = activeSkin.GetHeaderForeColor();
                }
                appearance.DisplayZero = true;
                if (appearance.Font == null)
                {
                    appearance.Font = this.spreadControl.Font;
                }
                appearance.DrawPrimaryButton = true;
                appearance.DrawSecondaryButton = true;
                appearance.VisualStyles = (appearance.VisualStyles == VisualStyles.Inherit) ? visualStyles : appearance.VisualStyles;
                if (!this.IsLeftToRight())
                {
                    appearance.RightToLeft = true;
                }
                object value = null;
                // The content rectangle is the corner rectangle less the space that GetCellBounds
                // gives to the border and the corner grid lines.
                Rectangle rectangle = this.GetCellBounds(sheetView, borders, columnFooterSheetCornerVerticalGridLine, columnFooterSheetCornerHorizontalGridLine, x, y, width, height);
                int contentX = rectangle.X;
                int contentY = rectangle.Y;
                int contentWidth = rectangle.Width;
                int contentHeight = rectangle.Height;
                bool noBorder = !sheetView.PrintInfo.ShowBorder;
                // Under enhanced border collapse the right and bottom edges are drawn through the
                // border painter with BorderLine.NoLine, half a unit inside the corner. Example: x
                // 0 and width 40 put the right edge at 39.5. Otherwise the corner's grid lines are
                // printed or drawn as a bevel.
                if (pdfGraphics != null)
                {
                    if (this.spreadControl.UsesEnhancedBorderCollapse())
                    {
                        borderPainter.DrawBorderLine(context, GrapeCity.Spreadsheet.BorderLine.NoLine, new double[] { (x + width) - 0.5, (x + width) - 0.5 }, new double[] { y, y + height }, null, null, null, GrapeCity.Spreadsheet.Color.Empty, GrapeCity.Spreadsheet.BordersIndex.EdgeRight, null);
                        borderPainter.DrawBorderLine(context, GrapeCity.Spreadsheet.BorderLine.NoLine, new double[] { x, x + width }, new double[] { (y + height) - 0.5, (y + height) - 0.5 }, null, null, null, GrapeCity.Spreadsheet.Color.Empty, GrapeCity.Spreadsheet.BordersIndex.EdgeBottom, null);
                    }
                    else
                    {
                        this.PrintGridLines(pdfGraphics, sheetView, columnFooterSheetCornerHorizontalGridLine, columnFooterSheetCornerVerticalGridLine, null, null, null, new RectangleF(x, y, width, height), rightToLeftState);
                    }
                }
                else
                {
                    if (this.spreadControl.UsesEnhancedBorderCollapse())
                    {
                        borderPainter.DrawBorderLine(context, GrapeCity.Spreadsheet.BorderLine.NoLine, new double[] { (x + width) - 0.5, (x + width) - 0.5 }, new double[] { y, y + height }, null, null, null, GrapeCity.Spreadsheet.Color.Empty, GrapeCity.Spreadsheet.BordersIndex.EdgeRight, null);
                        borderPainter.DrawBorderLine(context, GrapeCity.Spreadsheet.BorderLine.NoLine, new double[] { x, x + width }, new double[] { (y + height) - 0.5, (y + height) - 0.5 }, null, null, null, GrapeCity.Spreadsheet.Color.Empty, GrapeCity.Spreadsheet.BordersIndex.EdgeBottom, null);
                    }
                    else
                    {
                        this.DrawGridLineBevel(graphics, x, y, width, height, columnFooterSheetCornerHorizontalGridLine, columnFooterSheetCornerVerticalGridLine, appearance.BackColor, rightToLeftState, appearance.IsGrayscale);
                    }
                    // When borders are not printed, an extra edge line is drawn on the GDI path
                    // only.
                    if (noBorder)
                    {
                        this.DrawGridLine(graphics, x - width + columnFooterSheetCornerVerticalGridLine.TopInset(), y, width, height, new GridLine(GridLineType.None), columnFooterSheetCornerVerticalGridLine, appearance.BackColor, rightToLeftState);
                    }
                }
                if (!sheetView.PrintInfo.ShowShadows)
                {
                    appearance.BackColor = Color.Empty;
                }
                // 页尾角渲染器 左下角
                if ((contentWidth > 0) && (contentHeight > 0))
                {
                    // The paint rectangle starts as the content area. Renderers that draw their
                    // own grid line get the whole corner instead.
                    Rectangle visibleClipBounds = new Rectangle(contentX, contentY, contentWidth, contentHeight);
                    FarPoint.Win.Spread.CellType.IRenderer renderer = info.Renderer;
                    if (renderer == null)
                    {
                        renderer = activeSkin.FooterCornerRenderer;
                    }
                    if (renderer is FarPoint.Win.Spread.CellType.IRenderCellGridLine)
                    {
                        visibleClipBounds = new Rectangle(x, y, width, height);
                    }
                    // This flag mirrors enhanced border collapse, set above. The rectangle then
                    // grows one unit up and left. Example: corner (10, 20, 40, 18) becomes (9, 19,
                    // 41, 19).
                    if (appearance.isAlignmentSet)
                    {
                        visibleClipBounds = new Rectangle(x - 1, y - 1, width + 1, height + 1);
                    }
                    if ((pdfGraphics != null) && (renderer is FarPoint.Win.Spread.CellType.IPdfSupport))
                    {
                        ((FarPoint.Win.Spread.CellType.IPdfSupport)renderer).PaintCell(pdfGraphics, new RectangleF(contentX + 0f, contentY + 0f, (contentWidth - 0f), (contentHeight - 0f)), appearance, value, false, sheetView.Protect && info.Locked, sheetView.PrintInfo.ZoomFactor);
                    }
                    else
                    {
                        if (renderer != null)
                        {
                            // The corner has no cell value. It is painted as row 0, column 0 with
                            // the Viewport painting location.
                            global::StyleBridge.PaintCellWithSettings(renderer, sheetView, FarPoint.Win.Spread.CellType.PaintingLocation.Viewport, 0, 0, graphics, visibleClipBounds, appearance, value, false, sheetView.Protect && info.Locked, sheetView.PrintInfo.ZoomFactor, null);
                        }
                        if ((renderer is FarPoint.Win.Spread.CellType.IRenderCellGridLine) && noBorder)
                        {
                            FarPoint.Win.Spread.CellType.IRenderCellGridLine gridLineRenderer = (FarPoint.Win.Spread.CellType.IRenderCellGridLine)renderer;
                            int gridLineWidth = columnFooterSheetCornerVerticalGridLine.TopInset();
                            gridLineRenderer.PaintCellGridLine(graphics, visibleClipBounds.X, visibleClipBounds.Y, gridLineWidth, visibleClipBounds.Height, appearance);
                        }
                    }
                    // Any cell image set by the renderer is disposed so it is not held after the
                    // corner is painted.
                    if (appearance.CellImage != null)
                    {
                        appearance.CellImage.Dispose();
                        appearance.CellImage = null;
                    }
                }

                // The border is drawn around the corner widened by the collapsed insets. The
                // border's grayscale state is saved and put back around the draw.
                if (borders != null)
                {
                    bool isGrayscale = false;
                    if (appearance.IsGrayscale)
                    {
                        isGrayscale = this.GetBorderGrayscale(borders, appearance.IsGrayscale);
                    }
                    if ((pdfGraphics != null) && (borders is IBorder3))
                    {
                        this.PrintBorder(pdfGraphics, x - insetLeft, y - insetTop, width + insetLeft + insetRight, height + insetTop, borders, this.IsRightToLeft());

                    }
                    else
                    {
                        this.PaintBorder(graphics, x - insetLeft, y - insetTop, width + insetLeft + insetRight, height + insetTop, borders, this.IsRightToLeft(), appearance.IsGrayscale, true);

                    }
                    if (appearance.IsGrayscale)
                    {
                        this.GetBorderGrayscale(borders, isGrayscale);
                    }
                }
                // The footer's own horizontal grid line is drawn across the top of the corner in
                // every mode. It lines up with the bevel drawn along the top of the footer
                // columns.
                GridLine columnFooterHorizontalGridLine = sheetView.ColumnFooterHorizontalGridLine;
                GridLine columnFooterVerticalGridLine = sheetView.ColumnFooterVerticalGridLine;
                int lineHeight = (columnFooterHorizontalGridLine.Width < 0) ? 1 : columnFooterHorizontalGridLine.Width;
                if (pdfGraphics != null)
                {
                    this.PrintGridLines(pdfGraphics, sheetView, columnFooterHorizontalGridLine, columnFooterVerticalGridLine, null, null, null, new RectangleF(x, y, width, lineHeight), rightToLeftState);
                }
                else
                {
                    this.DrawGridLineBevel(graphics, x, y, width, lineHeight, columnFooterHorizontalGridLine, columnFooterVerticalGridLine, appearance.BackColor, rightToLeftState, appearance.IsGrayscale);
                }
            }
            else
            {
                // With no footer rows or no row header columns, the corner bounds are only filled
                // with the brush.
                graphics.FillRectangle(brush, bounds.X, bounds.Y, bounds.Width, bounds.Height);

            }
            brush.Dispose();
            // Unlike PaintColumnFooter, this method changes no context fields, so only the
            // Graphics state needs restoring.
            graphics.Restore(gstate);
        }
        #endregion
    }
}
