/*
 * Prints the row-header area of a sheet for one page, either to a GDI+ Graphics or, when a
 * PdfGraphics is passed, to a PDF surface. The painter's base row, base column, row and column
 * layouts, merge layout and sheet subtype are switched to row-header values, and every row band
 * and header column overlapping the computed header rectangle is walked. For each cell the style,
 * appearance, value and renderer are resolved, then grid lines, content and borders are painted.
 * Leftover space is then filled with a transparent brush, and the saved Graphics state, PDF clip
 * and the painter's original settings are restored.
 */
using System;
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows.Forms;
using FarPoint.PDF;
using FarPoint.Win.Spread.CellType;
using GrapeCity.CalcEngine;

using Drawing2D = System.Drawing.Drawing2D;

namespace FarPoint.Win.Spread
{
    public partial class SpreadView : ISerializable, IDisposable, IPageLayoutMetrics
    {
        #region methods

        /// <summary>
        /// topViewRow becomes the painter's BaseRow for the whole call and seeds the band layout; a
        /// null pdfGraphics selects GDI+ painting through painter.Graphics.
        /// </summary>
        private void PaintRowHeaders(SpreadCellPainter painter, SheetView sheetView, int topViewRow, PdfGraphics pdfGraphics = null)
        {
            // All painting goes to cell; graphics falls back to it when SecondaryGraphics is null
            // and is used only to build the span layout.
            Graphics cell = painter.Graphics;
            Graphics graphics = (painter.SecondaryGraphics ?? cell);
            GridLine gridLine = sheetView.RowHeaderHorizontalGridLine;
            GridLine gridLine2 = sheetView.RowHeaderVerticalGridLine;
            // isLeft holds the right-to-left layout flag; it is handed to grid-line drawing and
            // chooses which header column starts a preview row.
            bool isLeft = IsRightToLeftLayout();
            int leftLineSize = 0;
            int rightLineSize = 0;
            int lineSize = 0;
            int topLineSize = 0;
            // The grid-line sizes are turned into outward extensions (borderLeft, borderRight,
            // borderTop) that widen the clip and border of a span's origin cell.
            this.GetGridLineSizes(sheetView, gridLine2, gridLine, out lineSize, out leftLineSize, out rightLineSize, out topLineSize);
            int borderLeft = 0;
            int borderRight = 0;
            int borderTop = 0;
            this.ComputeBorderSizes(leftLineSize, rightLineSize, topLineSize, out borderLeft, out borderRight, out borderTop);
            // aryColumn holds the page's row bands starting at topViewRow, aryRow holds the header
            // column segments, and viewInfo maps spans across both.
            RowSegmentList aryColumn = this.GetRowPrintLayout(painter, sheetView, topViewRow);
            ColumnSegmentList aryRow = this.GetRowHeaderColumnBands(sheetView);
            CellLayout viewInfo = this.GetRowHeaderSpans(graphics, sheetView, aryColumn, aryRow, topViewRow);
            // The painter's current settings are kept in locals and written back at the end, so
            // the caller's cell-area painting continues with its own layouts.
            int baseRow = painter.BaseRow;
            int baseColumn = painter.BaseColumn;
            RowSegmentList rowLayout = painter.RowLayout;
            ColumnSegmentList columnLayout = painter.ColumnLayout;
            CellLayout mergeLayout = painter.MergeLayout;
            GrapeCity.Spreadsheet.WorksheetSubType sheetSubType = painter.SheetSubType;
            // From here the painter addresses header cells: base column 0, the header layouts
            // built above, and the RowHeader subtype.
            painter.BaseRow = topViewRow;
            painter.BaseColumn = 0;
            painter.RowLayout = aryColumn;
            painter.ColumnLayout = aryRow;
            painter.MergeLayout = viewInfo;
            painter.SheetSubType = GrapeCity.Spreadsheet.WorksheetSubType.RowHeader;
            BandRange column;
            ColumnSegment row;
            CellSpanInfo cellInfo;
            Drawing2D.GraphicsState state = null;
            Drawing2D.GraphicsState state2 = null;
            // One StyleInfo and one Appearance are reused for every cell, so a value set on them
            // for one cell stays unless it is overwritten for the next.
            StyleInfo styleInfo = new StyleInfo();
            Appearance appearance = new Appearance();

            // Grayscale output follows ShowColor being off; PDF printing marks the appearance
            // initialized and copies the PDF quality mode.
            appearance.IsGrayscale = !sheetView.PrintInfo.ShowColor;
            bool isPdfGenerating = sheetView.PrintInfo.PrintToPdf;
            appearance.IsInitialized = sheetView.PrintInfo.PrintToPdf;
            if (isPdfGenerating)
            {
                appearance.RenderQuality = sheetView.PrintInfo.PdfQualityMode;
            }

            // Alpha 0 makes this brush fully transparent; it fills the unused header space after
            // the cells.
            Color backColor = Color.FromArgb(0, 255, 255, 255);
            SolidBrush brush = new SolidBrush(backColor);
            Rectangle headerBounds;

            // The header's top and rounded height come from GetHeaderBounds with true; the later
            // call with false supplies the bottom used for the gap check.
            RectangleF pageBounds = spreadControl.GetHeaderBounds(sheetView, sheetView.PrintInfo.currentPageIndex, true);
            int top = (int)pageBounds.Y;
            int height = RoundToInt(pageBounds.Height);

            // HeaderOffset moves the header right in left-to-right layout and left otherwise; with
            // SpanBounds.X 100 and HeaderOffset 20, X is 120 or 80, and the width is
            // SpanBounds.Width rounded in both cases.
            if (IsLeftToRight())
            {
                headerBounds = new Rectangle(
                    (int)sheetView.PrintInfo.SpanBounds.X + (int)sheetView.PrintInfo.HeaderOffset,
                    top,
                    RoundToInt(sheetView.PrintInfo.SpanBounds.Width),
                    height);
            }
            else
            {
                headerBounds = new Rectangle(
                    (int)sheetView.PrintInfo.SpanBounds.X - (int)sheetView.PrintInfo.HeaderOffset,
                    top,
                    RoundToInt(sheetView.PrintInfo.SpanBounds.Width),
                    height);
            }

            // pdfClip is the visible header area on the PDF surface; cellClip tracks the clip of
            // the current cell so border printing can put it back.
            Rectangle pdfClip = Rectangle.Empty;
            Rectangle cellClip = Rectangle.Empty;
            if (pdfGraphics != null)
            {
                pdfClip = ComputeVisibleBounds(aryColumn, aryRow, headerBounds);
                pdfGraphics.SetClip(pdfClip);
                // In PDF mode the grid lines are printed once for the whole header before the
                // cells; GDI+ draws them per cell inside the loop, and enhanced borders skip both.
                if (!this.spreadControl.UsesEnhancedBorders())
                {
                    PaintPrintGridLines(pdfGraphics, sheetView, gridLine, gridLine2, aryColumn, aryRow, viewInfo, headerBounds, isLeft);
                }
            }
            int cellY = 0;
            int cellHeight = 0;

            int autoTextRowIndex = sheetView.RowHeader.AutoTextIndex;

            IBorder border = null;
            // The state is saved before clipping to headerBounds, so the final Restore undoes that
            // clip; PDF mode clips with SetClip instead.
            state = cell.Save();
            if (pdfGraphics == null)
            {
                cell.IntersectClip(headerBounds);
            }

            // An AutoTextIndex of -1 resolves to the last row-header column, e.g. 3 header columns
            // give index 2.
            if (autoTextRowIndex == -1)
            {
                autoTextRowIndex = sheetView.RowHeaderDataModel.ColumnCount - 1;
            }

            // With no bands or no header columns the cell loop is skipped and the else branches
            // fill the whole header area with the brush.
            if ((aryColumn.Count > 0) && (aryRow.Count > 0))
            {
                // showColumnHeaderBackground is true whenever ShowBorder is off;
                // showRowHeaderBackground also needs the column header hidden (Hide, or Inherit
                // with it invisible) and empty ShapeBounds.
                bool topLeftBorderEmpty = sheetView.PrintInfo.ShapeBounds.IsEmpty;
                bool showColumnHeaderBackground = !sheetView.PrintInfo.ShowBorder;
                bool showRowHeaderBackground = false;
                if (sheetView.PrintInfo.ShowBorder == false && (sheetView.PrintInfo.ShowColumnHeader == PrintHeader.Hide || (sheetView.PrintInfo.ShowColumnHeader == PrintHeader.Inherit && sheetView.ColumnHeader.Visible == false)))
                {
                    showRowHeaderBackground = topLeftBorderEmpty;
                }
                // Sentinel values: -1 means no overlapping band yet, an index marks the first
                // overlapping band, and -2 any later one. With bands 0 and 1 overlapping, band 0
                // sets it to 0 and gets the extra line, and band 1 sets it to -2.
                int firstRowCountSentinel = -1;
                // A GridLine of type None stands in for one side of the extra edge lines; it stays
                // null when neither background flag is set.
                GridLine bolderColumnHeaderBackground = showColumnHeaderBackground || showRowHeaderBackground ? new GridLine(GridLineType.None) : null;
                // Clearing the Style bit of LegacyBehaviors selects the SubDefaultSheetStyleModel
                // path for style lookup below.
                bool forceColumnBorderAndStyle = (spreadControl.LegacyBehaviors & LegacyBehaviors.Style) == 0;
                int headerBottom;
                for (int i = 0; i < aryColumn.Count; i++)
                {
                    column = aryColumn[i];
                    // Bands that do not overlap headerBounds are skipped entirely, including their
                    // preview rows.
                    if (column.OverlapsCoreBands(headerBounds))
                    {
                        if (showRowHeaderBackground)
                        {
                            if (firstRowCountSentinel == -1)
                            {
                                firstRowCountSentinel = i;
                            }
                            else
                            {
                                firstRowCountSentinel = -2;
                            }
                        }
                        // Reset for each band, so the extra column line goes to the first
                        // overlapping header column of every band.
                        int firstColumnCountSentinel = -1;
                        for (int j = 0; j < aryRow.Count; j++)
                        {
                            row = aryRow[j];
                            if (row.Intersects(headerBounds))
                            {
                                // A non-null span means the position and size stored in the span
                                // replace the band's and column's own values.
                                cellInfo = viewInfo.GetSpan(column.Origin, row.Index);
                                FarPoint.Win.Spread.CellType.IRenderer renderer;
                                int spanLeft, spanRight, spanTop;
                                int viewRow, viewColumn, cellX, cellWidth;
                                if (cellInfo != null)
                                {
                                    // The border extensions apply only at the span's origin: left
                                    // and right when the span's Row equals row.Index, top when its
                                    // Column equals the band origin.
                                    spanLeft = ((cellInfo.Row == row.Index) ? borderLeft : 0);
                                    spanRight = ((cellInfo.Row == row.Index) ? borderRight : 0);
                                    spanTop = ((cellInfo.Column == column.Origin) ? borderTop : 0);
                                    viewRow = cellInfo.Level;
                                    viewColumn = cellInfo.Depth;
                                    cellX = cellInfo.ViewColumn;
                                    cellY = cellInfo.ViewRow;
                                    cellWidth = cellInfo.ViewColumnCount;
                                    cellHeight = cellInfo.ViewRowCount;
                                    // state2 is restored after this cell; in PDF mode the clip is
                                    // replaced instead and later reset to pdfClip.
                                    state2 = cell.Save();
                                    if (pdfGraphics != null)
                                    {
                                        // With row.Start 50, Width 40, spanLeft and spanRight 1,
                                        // column.Start 200, Count 20 and spanTop 1, the clip is
                                        // (49, 199, 42, 21) before intersecting pdfClip.
                                        cellClip = new Rectangle(row.Start - spanLeft, column.Start - spanTop, row.Width + spanLeft + spanRight, column.Count + spanTop);
                                        cellClip.Intersect(pdfClip);
                                        pdfGraphics.SetClip(cellClip, Drawing2D.CombineMode.Replace);
                                    }
                                    else
                                    {
                                        cell.IntersectClip(new Rectangle(row.Start - spanLeft, column.Start - spanTop, row.Width + spanLeft + spanRight, column.Count + spanTop));
                                    }
                                }
                                else
                                {
                                    // Without a span the band gives the y position and height
                                    // (Start, Count) and the header column gives x and width.
                                    viewRow = column.Origin;
                                    viewColumn = row.Index;
                                    cellX = row.Start;
                                    cellY = column.Start;
                                    cellWidth = row.Width;
                                    cellHeight = column.Count;
                                    if (pdfGraphics != null)
                                    {
                                        cellClip = pdfClip;
                                    }
                                }
                                // Same sentinel scheme as the band sentinel, counted over header
                                // columns within the current band.
                                if (showColumnHeaderBackground)
                                {
                                    if (firstColumnCountSentinel == -1)
                                    {
                                        firstColumnCountSentinel = j;
                                    }
                                    else
                                    {
                                        firstColumnCountSentinel = -2;
                                    }
                                }
                                bool wordWrap = true;
                                SpreadSkin activeSkin = this.Owner.ActiveSkin;

                                // The model is used only when the cast succeeds; otherwise the
                                // older lookup below runs.
                                FarPoint.Win.Spread.Model.SubDefaultSheetStyleModel sheetStyleModel = forceColumnBorderAndStyle ? sheetView.RowHeaderStyleModel as Model.SubDefaultSheetStyleModel : null;
                                if (sheetStyleModel != null)
                                {
                                    // Fills styleInfo and wordWrap; a missing renderer is taken
                                    // from the skin and stored back into styleInfo, so later type
                                    // checks on styleInfo.Renderer see it.
                                    sheetStyleModel.GetCompositeInfo(sheetView.GetModelRowFromViewRow(viewRow), viewColumn, styleInfo, out wordWrap);
                                    if (styleInfo.Renderer == null)
                                    {
                                        styleInfo.Renderer = this.Owner.ActiveSkin.RowHeaderRenderer;
                                    }
                                    renderer = styleInfo.Renderer;
                                    if (renderer == null)
                                    {
                                        renderer = activeSkin.RowHeaderRenderer;
                                    }
                                }
                                else
                                {
                                    // The older lookup passes an alternating-row index; with
                                    // AltRowCount 2, view row 7 gives 1. Word wrap comes from a
                                    // ColumnHeaderRenderer's WordWrap2, defaulting to true.
                                    sheetView.RowHeaderStyleModel.GetCompositeInfo(sheetView.GetModelRowFromViewRow(viewRow), viewColumn, viewRow % sheetView.RowHeaderStyleModel.AltRowCount, styleInfo);
                                    renderer = styleInfo.Renderer;
                                    if (renderer == null)
                                    {
                                        renderer = activeSkin.RowHeaderRenderer;
                                    }
                                    if (styleInfo.Renderer is ColumnHeaderRenderer)
                                    {
                                        wordWrap = ((ColumnHeaderRenderer)styleInfo.Renderer).WordWrap2 ?? true;
                                    }
                                }
                                // Any cell padding set for header cells is cleared to 0 before
                                // painting.
                                if (!styleInfo.CellPadding.IsEmpty)
                                {
                                    styleInfo.CellPadding.All = 0;
                                }
                                // With enhanced borders no per-cell border is painted.
                                border = spreadControl.UsesEnhancedBorders() ? null : styleInfo.Border;
                                VisualStyles visualStyles = this.defaultVisualStyles;

                                // The sheet's VisualStyles overrides the control default unless it
                                // is Auto; the appearance's own value still wins unless it is
                                // Auto.
                                if (sheetView != null && sheetView.VisualStyles != VisualStyles.Auto)
                                {
                                    visualStyles = sheetView.VisualStyles;
                                }

                                // Appearance starts from the style, then fills gaps: empty colors
                                // from the skin, General alignments become Center, a missing font
                                // becomes the control's font.
                                styleInfo.GetAppearance(appearance);
                                appearance.NeedsRefresh = wordWrap;
                                appearance.IsFocused = this.spreadControl.UsesEnhancedBorders();
                                if (!IsLeftToRight())
                                {
                                    appearance.RightToLeft = true;
                                }
                                if (appearance.BackColor.IsEmpty)
                                {
                                    appearance.BackColor = activeSkin.GetHeaderBackColor();
                                }
                                if (appearance.ForeColor.IsEmpty)
                                {
                                    appearance.ForeColor = activeSkin.GetHeaderForeColor();
                                }
                                if (appearance.HorizontalAlignment == CellHorizontalAlignment.General)
                                {
                                    appearance.HorizontalAlignment = CellHorizontalAlignment.Center;
                                }
                                if (appearance.VerticalAlignment == CellVerticalAlignment.General)
                                {
                                    appearance.VerticalAlignment = CellVerticalAlignment.Center;
                                }
                                appearance.DisplayZero = true;
                                if (appearance.Font == null)
                                {
                                    appearance.Font = this.spreadControl.Font;
                                }

                                appearance.DrawPrimaryButton = true;
                                appearance.DrawSecondaryButton = true;
                                appearance.VisualStyles = (appearance.VisualStyles == VisualStyles.Auto) ? visualStyles : appearance.VisualStyles;

                                // Value order: the header data model first; if null, GetRowLabel
                                // when the renderer is a RowHeaderRenderer, else
                                // GetRowHeaderValue; CalcError values are converted for display.
                                object value = sheetView.RowHeaderDataModel.GetValue(sheetView.GetModelRowFromViewRow(viewRow), viewColumn);

                                if (value == null)
                                {
                                    value = (styleInfo.Renderer is RowHeaderRenderer) ? sheetView.GetRowLabel(viewRow, viewColumn) : sheetView.GetRowHeaderValue<object>(viewRow, viewColumn);
                                }
                                else if (value is CalcError)
                                {
                                    CalcError error = (CalcError)value;
                                    value = ValueConverter.ToFarPointError(error);
                                }

                                // cellRectangle is the content area inside grid lines and border;
                                // cellX, cellY, cellWidth and cellHeight stay the outer area used
                                // for grid lines and borders.
                                Rectangle cellRectangle = this.GetCellRectangle2(sheetView, styleInfo.Border, gridLine2, gridLine, cellX, cellY, cellWidth, cellHeight);
                                int paintX = cellRectangle.X;
                                int paintY = cellRectangle.Y;
                                int paintWidth = cellRectangle.Width;
                                int paintHeight = cellRectangle.Height;
                                // GDI+ draws grid lines per cell. The extra column line is shifted
                                // left by cellWidth less the right inset, e.g. cellX 100, width 40
                                // and inset 1 give 61; the row line is shifted up the same way by
                                // height.
                                if (pdfGraphics == null && !this.spreadControl.UsesEnhancedBorders())
                                {
                                    this.DrawGridLines(cell, cellX, cellY, cellWidth, cellHeight, gridLine, gridLine2, appearance.BackColor, isLeft, appearance.IsGrayscale);
                                    if (showColumnHeaderBackground && firstColumnCountSentinel >= 0)
                                    {
                                        this.PaintGridLines(cell, cellX - cellWidth + gridLine2.GetRightInset(), cellY, cellWidth, cellHeight, bolderColumnHeaderBackground, gridLine2, appearance.BackColor, isLeft);
                                    }
                                    if (showRowHeaderBackground && firstRowCountSentinel >= 0)
                                    {
                                        this.DrawGridLines(cell, cellX, cellY - cellHeight + gridLine.GetBottomInset(), cellWidth, cellHeight, gridLine, bolderColumnHeaderBackground, appearance.BackColor, isLeft, appearance.IsGrayscale);
                                    }
                                }
                                // With shadows off the back color is cleared after grid lines used
                                // it, so the renderer paints no background.
                                if (!sheetView.PrintInfo.ShowShadows) appearance.BackColor = System.Drawing.Color.Empty;

                                // A zero-sized content area skips the content but still paints the
                                // border.
                                if (paintWidth > 0 && paintHeight > 0)
                                {
                                    Rectangle hoverRectangle = new Rectangle(paintX, paintY, paintWidth, paintHeight);
                                    // MouseOver compares the current mouse position, in control
                                    // client coordinates, with the content rectangle;
                                    // range-selection renderers always get false.
                                    appearance.MouseOver = hoverRectangle.Contains(spreadControl.PointToClient(Control.MousePosition));
                                    if (renderer is IRangeSelectionRenderer)
                                    {
                                        appearance.MouseOver = false;
                                    }
                                    Rectangle paintRectangle = new Rectangle(paintX, paintY, paintWidth, paintHeight);
                                    // Renderers that draw their own grid lines receive the full
                                    // outer cell rectangle.
                                    if (renderer is IRenderCellGridLine)
                                    {
                                        paintRectangle = new Rectangle(cellX, cellY, cellWidth, cellHeight);
                                    }
                                    // PDF output goes through the renderer only when it supports
                                    // PDF; the background image is then disposed and cleared so
                                    // the next cell does not reuse it. Other renderers paint
                                    // through the GDI+ Graphics.
                                    if (pdfGraphics != null && renderer is IPdfSupport)
                                    {
                                        ((IPdfSupport)renderer).PaintCell(pdfGraphics, new RectangleF(paintX + 0f, paintY + 0f, paintWidth - 0f, paintHeight - 0f), appearance, value, false, sheetView.Protect && styleInfo.Locked, sheetView.PrintInfo.PrintingZoomFactor);
                                        if (appearance.BackgroundImage != null)
                                        {
                                            appearance.BackgroundImage.Dispose();
                                            appearance.BackgroundImage = null;
                                        }
                                    }
                                    else
                                    {
                                        if (renderer != null)
                                        {
                                            CellPainter.PaintCell(renderer, sheetView, CellType.PaintingLocation.RowHeader, viewRow, viewColumn, cell, paintRectangle, appearance, value, false, sheetView.Protect && styleInfo.Locked, sheetView.PrintInfo.PrintingZoomFactor, null);
                                        }
                                        // The extra edge lines are drawn by the renderer itself: a
                                        // right-inset-wide strip for the first header column, and
                                        // a strip as wide as the header for the first band.
                                        if (showColumnHeaderBackground && firstColumnCountSentinel >= 0 && renderer is IRenderCellGridLine)
                                        {
                                            IRenderCellGridLine renderCellGridLine = (IRenderCellGridLine)renderer;
                                            int lineWidth = gridLine2.GetRightInset();
                                            renderCellGridLine.PaintCellGridLine(cell, paintRectangle.X, paintRectangle.Y, lineWidth, paintRectangle.Height, appearance);
                                        }
                                        if (showRowHeaderBackground && firstRowCountSentinel >= 0 && renderer is IRenderCellGridLine)
                                        {
                                            IRenderCellGridLine renderCellGridLine2 = (IRenderCellGridLine)renderer;
                                            int lineHeight = gridLine2.GetBottomInset();
                                            renderCellGridLine2.PaintCellGridLine(cell, paintRectangle.X, paintRectangle.Y, headerBounds.Width, lineHeight, appearance);
                                        }
                                    }
                                }
                                // With grayscale on, the value returned by the first
                                // GetBorderGrayscale call is passed back after painting.
                                if (border != null)
                                {
                                    bool previousGrayscale = false;
                                    if (appearance.IsGrayscale)
                                    {
                                        previousGrayscale = GetBorderGrayscale(border, appearance.IsGrayscale);
                                    }
                                    // The border rectangle is widened by the border sizes on the
                                    // left, right and top; after PrintBorder the PDF clip is set
                                    // back to cellClip.
                                    if ((pdfGraphics != null) && (border is IBorder3))
                                    {
                                        this.PrintBorder(pdfGraphics, cellX - borderLeft, cellY - borderTop, cellWidth + borderLeft + borderRight, cellHeight + borderTop, border, this.IsRightToLeftLayout());
                                        pdfGraphics.SetClip(cellClip, Drawing2D.CombineMode.Replace);
                                    }
                                    else
                                    {
                                        this.PaintBorder(cell, cellX - borderLeft, cellY - borderTop, cellWidth + borderLeft + borderRight, cellHeight + borderTop, border, this.IsRightToLeftLayout(), appearance.IsGrayscale, true);
                                    }
                                    if (appearance.IsGrayscale)
                                    {
                                        GetBorderGrayscale(border, previousGrayscale);
                                    }
                                }

                                // Span cells undo their clip here so the next cell starts from the
                                // header clip.
                                if (cellInfo != null)
                                {
                                    if (pdfGraphics != null)
                                    {
                                        pdfGraphics.SetClip(pdfClip);
                                    }
                                    else
                                    {
                                        cell.Restore(state2);
                                    }
                                }
                            }
                        }

                        // The preview row sits under the band: its height is the band's Trailing,
                        // its width the sum of header column widths, and its top the bottom of the
                        // last cell painted in the band.
                        if (sheetView.PreviewRowInfo.Visible)
                        {
                            int previewHeight = column.Trailing;
                            int totalWidth = 0;
                            for (int k = 0; k < aryRow.Count; k++)
                            {
                                totalWidth += aryRow[k].Width;
                            }

                            if (previewHeight > 0 && totalWidth > 0)
                            {
                                int left;
                                if (isLeft)
                                {
                                    left = aryRow[aryRow.Count - 1].Start;
                                }
                                else
                                {
                                    left = aryRow[0].Start;
                                }

                                Rectangle previewRectangle = new Rectangle(left, cellY + cellHeight, totalWidth, previewHeight);
                                if (pdfGraphics == null)
                                {
                                    // GDI+ paints the preview row directly onto the page.
                                    PaintPreviewRow(cell, sheetView, previewRectangle, column.Origin, 0, true, true, false);
                                }
                                else
                                {
                                    // For PDF the preview row is painted into a bitmap of the same
                                    // size with anti-aliased text and drawn as an image at the
                                    // preview rectangle.
                                    if (previewRectangle.Width > 0 && previewRectangle.Height > 0)
                                    {
                                        using (Bitmap bitMap = new Bitmap(previewRectangle.Width, previewRectangle.Height))
                                        {
                                            using (Graphics bitmapGraphics = Graphics.FromImage(bitMap))
                                            {
                                                bitmapGraphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;

                                                Rectangle rectBitmap = new Rectangle(0, 0, previewRectangle.Width, previewRectangle.Height);

                                                PaintPreviewRow(bitmapGraphics, sheetView, rectBitmap, column.Origin, 0, true, true, true);

                                                pdfGraphics.DrawImage(bitMap, previewRectangle);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // The last band and last header column mark where painted cells end. With
                // SpanBounds.X 100, HeaderOffset 20 and Width 60 the right edge is 180; a last
                // column ending at 170 leaves a 10-wide strip to fill.
                column = aryColumn[aryColumn.Count - 1];
                row = aryRow[aryRow.Count - 1];
                if (row.Start + row.Width < sheetView.PrintInfo.SpanBounds.X + sheetView.PrintInfo.HeaderOffset + sheetView.PrintInfo.SpanBounds.Width)
                {
                    if (pdfGraphics != null)
                    {
                        pdfGraphics.FillRectangle(brush, row.Start + row.Width, top, (sheetView.PrintInfo.SpanBounds.X + sheetView.PrintInfo.HeaderOffset + sheetView.PrintInfo.SpanBounds.Width) - (row.Start + row.Width), height);
                    }
                    else
                    {
                        cell.FillRectangle(brush, row.Start + row.Width, top, (sheetView.PrintInfo.SpanBounds.X + sheetView.PrintInfo.HeaderOffset + sheetView.PrintInfo.SpanBounds.Width) - (row.Start + row.Width), height);
                    }
                }
                // The strip below the last band is filled only when the band ends above the bottom
                // returned by GetHeaderBounds with false.
                headerBottom = (int)spreadControl.GetHeaderBounds(sheetView, sheetView.PrintInfo.currentPageIndex, false).Bottom;
                if (column.Start + column.Count < headerBottom)
                {
                    if (pdfGraphics != null)
                    {
                        pdfGraphics.FillRectangle(brush, sheetView.PrintInfo.SpanBounds.X + sheetView.PrintInfo.HeaderOffset, column.Start + column.Count, sheetView.PrintInfo.SpanBounds.Width, pageBounds.Bottom - (column.Start + column.Count));
                    }
                    else
                    {
                        cell.FillRectangle(brush, sheetView.PrintInfo.SpanBounds.X + sheetView.PrintInfo.HeaderOffset, column.Start + column.Count, sheetView.PrintInfo.SpanBounds.Width, pageBounds.Bottom - (column.Start + column.Count));
                    }
                }
            }
            else if (pdfGraphics != null)
            {
                pdfGraphics.FillRectangle(brush, sheetView.PrintInfo.SpanBounds.X + sheetView.PrintInfo.HeaderOffset, top, sheetView.PrintInfo.SpanBounds.Width, height);
            }
            else
            {
                cell.FillRectangle(brush, sheetView.PrintInfo.SpanBounds.X + sheetView.PrintInfo.HeaderOffset, top, sheetView.PrintInfo.SpanBounds.Width, height);
            }
            // Cleanup runs in reverse: brush disposed, Graphics state restored (dropping the
            // header clip), PDF clip reset, then painter settings written back.
            brush.Dispose();
            cell.Restore(state);
            if (pdfGraphics != null)
            {
                pdfGraphics.ResetClip();
            }
            painter.BaseRow = baseRow;
            painter.BaseColumn = baseColumn;
            painter.RowLayout = rowLayout;
            painter.ColumnLayout = columnLayout;
            painter.MergeLayout = mergeLayout;
            painter.SheetSubType = sheetSubType;
        }
        #endregion methods
    }
}
