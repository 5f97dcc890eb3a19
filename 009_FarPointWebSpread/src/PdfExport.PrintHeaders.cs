/*
 * Paints three parts of a print page for a sheet view: the sheet corner, the column header band
 * and the row header band. Cell content and borders go only to the PDF graphics when one is
 * passed. Each method follows the same path. It converts the web grid lines into insets and builds
 * row, column and cell layout models for its area. It then clips to the area, draws grid lines,
 * and walks every layout row and column that intersects the area, resolving style and value from
 * that area's models before calling the renderer and the border. PrintInfo rectangles plus
 * offsetX/offsetY place each area, and without a PDF graphics the header methods only fill areas
 * on the Graphics.
 */
using System;
using System.Drawing;

namespace FarPoint.Web.Spread
{
    internal partial class PdfExport
    {
        /// <summary>
        /// Paints the top-left corner. Its rows are the column header's rows and its columns are
        /// the row header's columns, so the corner lines up with both header bands; style and value
        /// come from the sheet corner models. Every drawing call here is PDF-only, so with a null
        /// gPDF nothing is drawn, though layouts and styles are still resolved.
        /// </summary>
        private void PrintCorner(Graphics g, SheetView sheetview, FarPoint.PDF.PdfGraphics gPDF)
        {
            GridLine verticalGridLine = null;
            GridLine horizontalGridLine = null;

            // Both grid lines come back through out parameters and are dereferenced right below,
            // so the conversion must return non-null lines.
            ConvertWebGrid2WinGrid(sheetview, out verticalGridLine, out horizontalGridLine); 

            // The horizontal line supplies the left and right insets and the vertical line the top
            // and bottom ones; they reserve room for grid lines inside each cell's content box.
            int gridInsetLeft = horizontalGridLine.GetInsetLeft();
            int gridInsetTop = verticalGridLine.GetInsetTop();
            int gridInsetRight = horizontalGridLine.GetInsetRight();
            int gridInsetBottom = verticalGridLine.GetInsetBottom();
            bool isShowOutline = true;            
            // With isShowOutline fixed at true these equal the right and bottom grid insets. They
            // are subtracted from the left and top border sizes and used to grow each border box
            // up and left, e.g. insets of 1 turn a cell at (100,20,60,18) into a border box at
            // (99,19,61,19).
            int pageSettingInsetRight = isShowOutline ? gridInsetRight : 0;
            int pageSettingInsetBottom = isShowOutline ? gridInsetBottom : 0;

            // The corner borrows the column header's rows and the row header's columns, so its
            // grid matches the header bands beside and below it.
            RowLayoutModel layoutRows = CreatePrintColumnHeaderRowLayoutModel(sheetview);
            ColumnLayoutModel layoutColumns = CreatePrintRowHeaderColumnLayoutModel(sheetview);
            // The cell layout model is consulted per row/column slot; a slot without an entry is
            // painted as a plain cell from its row and column layouts.
            CellLayoutModel layoutCells = CreatePrintSheetCornerCellLayoutModel(g, sheetview, layoutRows, layoutColumns);

            RowLayout layoutRow;
            ColumnLayout layoutColumn;
            CellLayout layoutCell;

            Border border;
            // si and appearance are allocated once and refilled for every cell, which is why the
            // lock colors, page, font fallback, background and Spread are assigned again on each
            // iteration.
            Appearance appearance = new Appearance();
            StyleInfo si = new StyleInfo();
            // Alpha 0 makes this white brush fully transparent; it is used for the fill when the
            // corner has no layout rows or columns.
            Color bg = Color.FromArgb(0, 255, 255, 255);
            SolidBrush brush = new SolidBrush(bg);
            int row;
            int col;
            // The corner rectangle shifted by the page offsets becomes the clip; x, y, width and
            // height are reused later as each cell's paint box.
            int x = (int)sheetview.PrintInfo.cornerRect.X + (int)sheetview.PrintInfo.offsetX;
            int y = (int)sheetview.PrintInfo.cornerRect.Y + (int)sheetview.PrintInfo.offsetY;
            int width = (int)sheetview.PrintInfo.cornerRect.Width;
            int height = (int)sheetview.PrintInfo.cornerRect.Height;
            int offsetX;
            int offsetY;
            int offsetRight;
            int offsetBottom;
            object value;

            Rectangle clip = new Rectangle(x, y, width, height);
            // Both clips stay Empty when gPDF is null, since only the PDF branches set or read
            // them.
            Rectangle parentClip = Rectangle.Empty;
            Rectangle cellClip = Rectangle.Empty;

            // Grid lines are drawn before any cell, inside the parent clip, so cell backgrounds
            // and borders painted afterward land over them.
            if (gPDF != null)
            {
                // parentClip is the area rectangle adjusted by the two layout models; every
                // per-cell clip below is intersected with it so nothing is drawn outside it.
                parentClip = AdjustRectangeByLayoutModel(layoutRows, layoutColumns, clip);
                gPDF.SetClip(parentClip);
                PrintGridLine(gPDF, verticalGridLine, horizontalGridLine, layoutRows, layoutColumns, layoutCells, clip);
            }

            // With no rows or no columns there are no cells to paint, and the else branch fills
            // the whole corner instead.
            if ((layoutRows.Count > 0) && (layoutColumns.Count > 0))
            {
                for (int i = 0; i < layoutRows.Count; i++)
                {
                    layoutRow = layoutRows[i];
                    // Rows and columns that miss the clip rectangle are skipped, so only slots
                    // overlapping the corner are painted.
                    if (layoutRow.Intersects(clip))
                    {
                        for (int j = 0; j < layoutColumns.Count; j++)
                        {
                            layoutColumn = layoutColumns[j];

                            if (layoutColumn.Intersects(clip))
                            {
                                // A found cell supplies its own index and full rectangle as the
                                // paint box, while the clip is narrowed to the current row and
                                // column slot, so each slot shows only the part of that rectangle
                                // inside it.
                                layoutCell = layoutCells.FindCell(layoutRow.Row, layoutColumn.Column);
                                if (layoutCell != null)
                                {
                                    row = layoutCell.CellRow;
                                    col = layoutCell.CellColumn;
                                    x = layoutCell.X;
                                    y = layoutCell.Y;
                                    width = layoutCell.Width;
                                    height = layoutCell.Height;

                                    if (gPDF != null)
                                    {
                                        // CombineMode.Replace is used so the previous slot's clip
                                        // does not carry over; the slot is first trimmed to
                                        // parentClip to stay inside the corner.
                                        cellClip = new Rectangle(layoutColumn.X, layoutRow.Y, layoutColumn.Width, layoutRow.Height);
                                        cellClip.Intersect(parentClip);
                                        gPDF.SetClip(cellClip, System.Drawing.Drawing2D.CombineMode.Replace);
                                    }
                                }
                                else
                                {
                                    // Plain slot: the row and column layouts give the index and
                                    // box, and the parent clip already in force stays in effect.
                                    row = layoutRow.Row;
                                    col = layoutColumn.Column;
                                    x = layoutColumn.X;
                                    y = layoutRow.Y;
                                    width = layoutColumn.Width;
                                    height = layoutRow.Height;

                                    if (gPDF != null)
                                    {
                                        cellClip = parentClip;
                                    }
                                }

                                // The third argument picks the alternating style as row modulo
                                // AltRowCount, so AltRowCount must be non-zero; e.g. row 5 with
                                // AltRowCount 2 gives alternating index 1.
                                sheetview.SheetCornerStyleModel.GetCompositeInfo(row, col, row % sheetview.SheetCornerStyleModel.AltRowCount, si);
                                border = si.Border;
                                si.GetAppearance(appearance);
                                appearance.LockBackColor = sheetview.LockBackColor;
                                appearance.LockForeColor = sheetview.LockForeColor;
                                appearance.Page = spread.Page;
                                // Styles without their own font fall back to the spread's font so
                                // the renderer always receives one.
                                if (appearance.Font == null)
                                {
                                    appearance.Font = spread.Font;
                                }
                                appearance.Background = si.Background;
                                appearance.Spread = sheetview.RalraNo;
                                value = sheetview.SheetCornerDataModel.GetValue(row, col);

                                // Content origin: each side steps in by the larger of its grid
                                // inset and its border size, with the left and top border reduced
                                // by the right and bottom insets because the border box is grown
                                // by those. Example: gridInsetLeft 1, LeftSize 2,
                                // pageSettingInsetRight 1 gives max(1, 1) = 1, so offsetX = x + 1.
                                offsetX = x + Math.Max(gridInsetLeft, border != null ? border.LeftSize - pageSettingInsetRight : 0);
                                offsetY = y + Math.Max(gridInsetTop, border != null ? border.TopSize - pageSettingInsetBottom : 0);
                                // offsetRight and offsetBottom are the content width and height,
                                // not edges, and are clamped at 0. Example: width 60, left step 1,
                                // gridInsetRight 1, RightSize 2 gives 60 - 1 - max(1, 2) = 57.
                                offsetRight = Math.Max(0, width - Math.Max(gridInsetLeft, border != null ? border.LeftSize - pageSettingInsetRight : 0) - Math.Max(gridInsetRight, border != null ? border.RightSize : 0));
                                offsetBottom = Math.Max(0, height - Math.Max(gridInsetTop, border != null ? border.TopSize - pageSettingInsetBottom : 0) - Math.Max(gridInsetBottom, border != null ? border.BottomSize : 0));
                                appearance.Margin = si.Margin;
                                // The back color is cleared after GetAppearance has refilled the
                                // appearance, so this must run for every cell to keep shadows off.
                                if (!sheetview.PrintInfo.ShowShadows)
                                    appearance.BackColor = Color.Empty;
                                // When borders and insets leave no room, content painting is
                                // skipped but the border below is still painted.
                                if (offsetRight > 0 && offsetBottom > 0)
                                {
                                    FarPoint.Web.Spread.Renderer.IRenderer renderer = si.Renderer;
                                    if (renderer == null)
                                    {
                                        // A style without a renderer falls back to the sheet's
                                        // default cell type.
                                        renderer = sheetview.GetDefaultCellType();
                                    }
                                    if (gPDF != null)
                                    {
                                        // Only renderers implementing IPdfSupport produce output;
                                        // the content box is shrunk by PDF_SMART_DISTANCE on every
                                        // side, and a zoom factor of 0 is passed as 1.
                                        if (renderer is IPdfSupport)
                                        {
                                            ((IPdfSupport) renderer).PaintCell(
                                                gPDF,
                                                new RectangleF(offsetX + PDF_SMART_DISTANCE, offsetY + PDF_SMART_DISTANCE, offsetRight - PDF_SMART_DISTANCE * 2, offsetBottom - PDF_SMART_DISTANCE * 2),
                                                appearance,
                                                value,
                                                false,
                                                sheetview.Protect && si.Locked,
                                                sheetview.PrintInfo.ZoomFactor != 0 ? sheetview.PrintInfo.ZoomFactor : 1);
                                        }
                                    }
                                }

                                // The border is painted over the grown box, with ClipRect set to
                                // the cell clip only while it paints; afterward the clip is
                                // applied again and ClipRect is cleared so the next cell starts
                                // with an empty ClipRect.
                                if (border != null && gPDF != null)
                                {
                                    gPDF.ClipRect = cellClip;
                                    ((IPdfBorderSupport)border).Paint(gPDF, x - pageSettingInsetRight, y - pageSettingInsetBottom, width + pageSettingInsetRight, height + pageSettingInsetBottom, false);

                                    gPDF.SetClip(cellClip, System.Drawing.Drawing2D.CombineMode.Replace);
                                    gPDF.ClipRect = RectangleF.Empty;
                                }

                                // After a found cell the slot clip is widened back to parentClip
                                // before the next slot is examined.
                                if (layoutCell != null && gPDF != null)
                                {
                                    gPDF.SetClip(parentClip);
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // The whole cornerRect, taken without the page offsets, is filled with the
                // transparent brush.
                if (gPDF != null)
                    gPDF.FillRectangle(brush, sheetview.PrintInfo.cornerRect.X, sheetview.PrintInfo.cornerRect.Y, sheetview.PrintInfo.cornerRect.Width, sheetview.PrintInfo.cornerRect.Height);
            }
            // The brush belongs to this method and is disposed here; ResetClip then lifts the PDF
            // clip so later output is not confined to the corner.
            brush.Dispose();

            if (gPDF != null)
            {
                gPDF.ResetClip();
            }
        }

        /// <summary>
        /// Paints the column header band for one column pane. Rows come from the column header and
        /// columns from the viewport of columnPane, so header cells line up with that pane's data
        /// columns. Style and value lookups map the view column to its model column, and a missing
        /// value is replaced by the column label. After the cell loop, any part of colHeadRect the
        /// layout does not cover is filled on the PDF graphics when given, otherwise on g.
        /// </summary>
        private void PrintColumnHeader(Graphics g, SheetView sheetview, int columnPane, FarPoint.PDF.PdfGraphics gPDF)
        {
            GridLine verticalGridLine = null;
            GridLine horizontalGridLine = null;

            ConvertWebGrid2WinGrid(sheetview, out verticalGridLine, out horizontalGridLine);

            // Insets are derived as in the corner: left and right from the horizontal line, top
            // and bottom from the vertical line.
            int gridInsetLeft = horizontalGridLine.GetInsetLeft();
            int gridInsetTop = verticalGridLine.GetInsetTop();
            int gridInsetRight = horizontalGridLine.GetInsetRight();
            int gridInsetBottom = verticalGridLine.GetInsetBottom();
            bool isShowOutline = true;
            int pageSettingInsetRight = isShowOutline ? gridInsetRight : 0;
            int pageSettingInsetBottom = isShowOutline ? gridInsetBottom : 0;

            RowLayoutModel layoutRows = CreatePrintColumnHeaderRowLayoutModel(sheetview);
            // Columns follow the printed viewport of the given pane rather than the header's own
            // column set.
            ColumnLayoutModel layoutColumns = CreatePrintViewportColumnLayoutModel(g, sheetview, columnPane);
            CellLayoutModel layoutCells = CreatePrintColumnHeaderCellLayoutModel(g, sheetview, layoutRows, layoutColumns, columnPane);

            RowLayout layoutRow;
            ColumnLayout layoutColumn;
            CellLayout layoutCell;

            System.Drawing.Drawing2D.GraphicsState state = null;

            StyleInfo si = new StyleInfo();
            Appearance appearance = new Appearance();
            Color bg = Color.FromArgb(0, 255, 255, 255);
            SolidBrush brush = new SolidBrush(bg);
            // viewPane is colHeadRect shifted by the page offsets; it is both the intersection
            // test for rows and columns and the base of the parent clip.
            Rectangle viewPane = new Rectangle((int)sheetview.PrintInfo.colHeadRect.X + (int)sheetview.PrintInfo.offsetX, (int)sheetview.PrintInfo.colHeadRect.Y + (int)sheetview.PrintInfo.offsetY, (int)sheetview.PrintInfo.colHeadRect.Width, (int)sheetview.PrintInfo.colHeadRect.Height);
            Rectangle parentClip = Rectangle.Empty;
            Rectangle cellClip = Rectangle.Empty;

            if (gPDF != null)
            {
                // The same clip and grid-line sequence as the corner runs here, bounded by
                // viewPane.
                parentClip = AdjustRectangeByLayoutModel(layoutRows, layoutColumns, viewPane);
                gPDF.SetClip(parentClip);
                PrintGridLine(gPDF, verticalGridLine, horizontalGridLine, layoutRows, layoutColumns, layoutCells, viewPane);
            }

            int row;
            int col;
            int x;
            int y;
            int width;
            int height;
            int offsetX;
            int offsetY;
            int offsetRight;
            int offsetBottom;
            object value;
            int autotextIndex = sheetview.ColumnHeader.AutoTextIndex;
            Border border = null;

            // The Graphics state is saved before any clip change on g and restored at the end,
            // which undoes the IntersectClip applied to found cells when no PDF graphics is given.
            state = g.Save();

            if (autotextIndex == -1)
            {
                autotextIndex = sheetview.ColumnHeaderDataModel.RowCount - 1;
            }

            // With no layout rows or columns the else branch fills the whole header band instead
            // of painting cells.
            if ((layoutRows.Count > 0) && (layoutColumns.Count > 0))
            {
                for (int i = 0; i < layoutRows.Count; i++)
                {
                    layoutRow = layoutRows[i];

                    if (layoutRow.Intersects(viewPane))
                    {
                        for (int j = 0; j < layoutColumns.Count; j++)
                        {
                            layoutColumn = layoutColumns[j];

                            if (layoutColumn.Intersects(viewPane))
                            {
                                // A found cell paints its full rectangle, clipped on the PDF to
                                // the slot trimmed by parentClip, or on g to the slot alone.
                                layoutCell = layoutCells.FindCell(layoutRow.Row, layoutColumn.Column);

                                if (layoutCell != null)
                                {
                                    row = layoutCell.CellRow;
                                    col = layoutCell.CellColumn;
                                    x = layoutCell.X;
                                    y = layoutCell.Y;
                                    width = layoutCell.Width;
                                    height = layoutCell.Height;

                                    g.Save();
                                    if (gPDF != null)
                                    {
                                        cellClip = new Rectangle(layoutColumn.X, layoutRow.Y, layoutColumn.Width, layoutRow.Height);
                                        cellClip.Intersect(parentClip);
                                        gPDF.SetClip(cellClip, System.Drawing.Drawing2D.CombineMode.Replace);
                                    }
                                    else
                                    {
                                        // On the GDI+ path the slot is intersected into g's clip;
                                        // the final Restore returns g to the state saved before
                                        // the loop.
                                        g.IntersectClip(new Rectangle(layoutColumn.X, layoutRow.Y, layoutColumn.Width, layoutRow.Height));
                                    }
                                }
                                else
                                {
                                    // Plain slot: index and box come straight from the row and
                                    // column layouts, and the parent clip stays in effect.
                                    row = layoutRow.Row;
                                    col = layoutColumn.Column;
                                    x = layoutColumn.X;
                                    y = layoutRow.Y;
                                    width = layoutColumn.Width;
                                    height = layoutRow.Height;

                                    if (gPDF != null)
                                    {
                                        cellClip = parentClip;
                                    }
                                }

                                // The row is used as is but the view column is mapped to its model
                                // column, so the style follows the model column rather than the
                                // printed position; alternation uses row modulo AltRowCount.
                                sheetview.ColumnHeaderStyleModel.GetCompositeInfo(row, sheetview.GetModelColumnFromViewColumn(col), row % sheetview.ColumnHeaderStyleModel.AltRowCount, si);
                                border = si.Border;
                                si.GetAppearance(appearance);
                                appearance.LockBackColor = sheetview.LockBackColor;
                                appearance.LockForeColor = sheetview.LockForeColor;
                                appearance.Page = spread.Page;
                                if (appearance.Font == null)
                                {
                                    appearance.Font = spread.Font;
                                }
                                appearance.Background = si.Background;
                                appearance.Spread = sheetview.RalraNo;

                                // The value is read at the same model column as the style, so data
                                // and style stay paired for each printed column.
                                value = sheetview.ColumnHeaderDataModel.GetValue(row, sheetview.GetModelColumnFromViewColumn(col));
                                // Only a null value falls back to the column label for this row
                                // and view column; any non-null stored value is printed instead of
                                // the label.
                                if (value == null)
                                {
                                    //Notice: If there is no AutoText we will use Excel column label as some kind of additional text
                                    //it means Excel column label could not overwrite Excel AutoText if both of them are specifie at the same time
                                    value = sheetview.GetColumnLabel(row, col);
                                }

                                // Same inset arithmetic as in the corner: each side steps in by
                                // the larger of grid inset and border, and the resulting size is
                                // clamped at zero.
                                offsetX = x + Math.Max(gridInsetLeft, border != null ? border.LeftSize - pageSettingInsetRight : 0);
                                offsetY = y + Math.Max(gridInsetTop, border != null ? border.TopSize - pageSettingInsetBottom : 0);
                                offsetRight = Math.Max(0, width - Math.Max(gridInsetLeft, border != null ? border.LeftSize - pageSettingInsetRight : 0) - Math.Max(gridInsetRight, border != null ? border.RightSize : 0));
                                offsetBottom = Math.Max(0, height - Math.Max(gridInsetTop, border != null ? border.TopSize - pageSettingInsetBottom : 0) - Math.Max(gridInsetBottom, border != null ? border.BottomSize : 0));
                                appearance.Margin = si.Margin;
                                // Shadows off clears the back color per cell, after the appearance
                                // has been refilled.
                                if (!sheetview.PrintInfo.ShowShadows)
                                    appearance.BackColor = Color.Empty;
                                if (offsetRight > 0 && offsetBottom > 0)
                                {
                                    FarPoint.Web.Spread.Renderer.IRenderer renderer = si.Renderer;

                                    if (renderer == null)
                                    {
                                        renderer = sheetview.GetDefaultCellType();
                                    }

                                     // Cell content reaches only the PDF graphics; on the GDI+
                                     // path no content is painted here.
                                     if (gPDF != null)
                                    {
                                        if (renderer is IPdfSupport)
                                        {
                                            ((IPdfSupport) renderer).PaintCell(
                                                gPDF, 
                                                new RectangleF(offsetX + PDF_SMART_DISTANCE, offsetY + PDF_SMART_DISTANCE, offsetRight - PDF_SMART_DISTANCE * 2, offsetBottom - PDF_SMART_DISTANCE * 2), 
                                                appearance,
                                                value,
                                                false,
                                                sheetview.Protect && si.Locked,
                                                sheetview.PrintInfo.ZoomFactor != 0 ? sheetview.PrintInfo.ZoomFactor : 1);
                                        }
                                    }
                                }

                                // Border painting uses the grown box, sets ClipRect only for the
                                // paint, then applies the cell clip again and clears ClipRect.
                                if (border != null && gPDF != null)
                                {
                                    gPDF.ClipRect = cellClip;
                                    ((IPdfBorderSupport)border).Paint(gPDF, x - pageSettingInsetRight, y - pageSettingInsetBottom, width + pageSettingInsetRight, height + pageSettingInsetBottom, false);

                                    gPDF.SetClip(cellClip, System.Drawing.Drawing2D.CombineMode.Replace);
                                    gPDF.ClipRect = RectangleF.Empty;
                                }

                                if (layoutCell != null && gPDF != null)
                                {
                                    // The clip is widened back to parentClip so the next slot
                                    // starts from the header-wide clip.
                                    gPDF.SetClip(parentClip);
                                }
                            }
                        }
                    }
                }

                //render rectangle on the right side for filling the gap between layout columns and
                //column header area
                layoutRow = layoutRows[layoutRows.Count - 1];
                // The last layout row and column mark how far the cells reach; they are compared
                // with the offset header rectangle to find uncovered strips.
                layoutColumn = layoutColumns[layoutColumns.Count - 1];
                // If the last column ends short of the header's right edge, the strip from its
                // right edge to that edge is filled at full header height; e.g. columns ending at
                // 300 in a band from 50 to 400 fill a strip 100 wide starting at 300.
                if (layoutColumn.X + layoutColumn.Width < sheetview.PrintInfo.colHeadRect.X + sheetview.PrintInfo.offsetX + sheetview.PrintInfo.colHeadRect.Width)
                {
                    if (gPDF != null)
                    {
                        gPDF.FillRectangle(
                            brush,
                            layoutColumn.X + layoutColumn.Width,
                            sheetview.PrintInfo.colHeadRect.Y + sheetview.PrintInfo.offsetY,
                            sheetview.PrintInfo.colHeadRect.X + sheetview.PrintInfo.offsetX + sheetview.PrintInfo.colHeadRect.Width - (layoutColumn.X + layoutColumn.Width),
                            sheetview.PrintInfo.colHeadRect.Height);
                    }
                    else
                    {
                        g.FillRectangle(
                            brush,
                            layoutColumn.X + layoutColumn.Width,
                            sheetview.PrintInfo.colHeadRect.Y + sheetview.PrintInfo.offsetY,
                            sheetview.PrintInfo.colHeadRect.X + sheetview.PrintInfo.offsetX + sheetview.PrintInfo.colHeadRect.Width - (layoutColumn.X + layoutColumn.Width),
                            sheetview.PrintInfo.colHeadRect.Height);
                    }
                }

                //render rectangle on the bottom for filling the gap between layout columns and
                //column header area
                if (layoutRow.Y + layoutRow.Height < sheetview.PrintInfo.colHeadRect.Y + sheetview.PrintInfo.offsetY + sheetview.PrintInfo.colHeadRect.Height)
                {
                    // A strip below the last row is filled across the full header width, down to
                    // the offset header bottom, on the PDF when present and on g otherwise.
                    if (gPDF != null)
                    {
                        gPDF.FillRectangle(
                            brush,
                            sheetview.PrintInfo.colHeadRect.X + sheetview.PrintInfo.offsetX,
                            layoutRow.Y + layoutRow.Height,
                            sheetview.PrintInfo.colHeadRect.Width,
                            sheetview.PrintInfo.colHeadRect.Y + sheetview.PrintInfo.offsetY + sheetview.PrintInfo.colHeadRect.Height - (layoutRow.Y + layoutRow.Height));
                    }
                    else
                    {
                        g.FillRectangle(
                            brush,
                            sheetview.PrintInfo.colHeadRect.X + sheetview.PrintInfo.offsetX,
                            layoutRow.Y + layoutRow.Height,
                            sheetview.PrintInfo.colHeadRect.Width,
                            sheetview.PrintInfo.colHeadRect.Y + sheetview.PrintInfo.offsetY + sheetview.PrintInfo.colHeadRect.Height - (layoutRow.Y + layoutRow.Height));
                    }
                }
            }
            else
            {
                // Empty layout: the whole offset header rectangle is filled with the transparent
                // brush.
                if (gPDF != null)
                {
                    gPDF.FillRectangle(
                        brush,
                        sheetview.PrintInfo.colHeadRect.X + sheetview.PrintInfo.offsetX,
                        sheetview.PrintInfo.colHeadRect.Y + sheetview.PrintInfo.offsetY,
                        sheetview.PrintInfo.colHeadRect.Width,
                        sheetview.PrintInfo.colHeadRect.Height);
                }
                else
                {
                    g.FillRectangle(
                        brush,
                        sheetview.PrintInfo.colHeadRect.X + sheetview.PrintInfo.offsetX,
                        sheetview.PrintInfo.colHeadRect.Y + sheetview.PrintInfo.offsetY,
                        sheetview.PrintInfo.colHeadRect.Width,
                        sheetview.PrintInfo.colHeadRect.Height);
                }
            }
            // The brush is owned here and disposed before g is restored to the state saved before
            // the loop.
            brush.Dispose();
            g.Restore(state);

            if (gPDF != null)
            {
                // Lifting the PDF clip keeps the next area from being confined to the column
                // header band.
                gPDF.ResetClip();
            }
        }

        /// <summary>
        /// Paints the row header band for one row pane. Rows come from the viewport of rowPane and
        /// columns from the row header, so header cells line up with that pane's data rows. View
        /// rows are mapped to model rows for style and value lookups. Rows at or past the sheet's
        /// RowCount get a footer default style and no value. Any uncovered part of rowHeadRect is
        /// filled after the loop.
        /// </summary>
        private void PrintRowHeader(Graphics g, SheetView sheetview, int rowPane, FarPoint.PDF.PdfGraphics gPDF)
        {
            GridLine verticalGridLine = null;
            GridLine horizontalGridLine = null;

            ConvertWebGrid2WinGrid(sheetview, out verticalGridLine, out horizontalGridLine);

            int gridInsetLeft = horizontalGridLine.GetInsetLeft();
            int gridInsetTop = verticalGridLine.GetInsetTop();
            int gridInsetRight = horizontalGridLine.GetInsetRight();
            int gridInsetBottom = verticalGridLine.GetInsetBottom();
            bool isShowOutline = true;
            int pageSettingInsetRight = isShowOutline ? gridInsetRight : 0;
            int pageSettingInsetBottom = isShowOutline ? gridInsetBottom : 0;

            // Rows follow the printed viewport of the given pane, while columns are the row
            // header's own columns.
            RowLayoutModel layoutRows = CreatePrintViewportRowLayoutModel(g, sheetview, rowPane);
            ColumnLayoutModel layoutColumns = CreatePrintRowHeaderColumnLayoutModel(sheetview);
            CellLayoutModel layoutCells = CreatePrintRowHeaderCellLayoutModel(g, sheetview, layoutRows, layoutColumns, rowPane);

            RowLayout layoutRow;
            ColumnLayout layoutColumn;
            CellLayout layoutCell;

            System.Drawing.Drawing2D.GraphicsState state = null;

            StyleInfo si = new StyleInfo();
            Appearance appearance = new Appearance();
            Color bg = Color.FromArgb(0, 255, 255, 255);
            SolidBrush brush = new SolidBrush(bg);
            // viewPane is rowHeadRect shifted by the page offsets and serves as the intersection
            // test and the parent clip base.
            Rectangle viewPane = new Rectangle((int)sheetview.PrintInfo.rowHeadRect.X + (int)sheetview.PrintInfo.offsetX, (int)sheetview.PrintInfo.rowHeadRect.Y + (int)sheetview.PrintInfo.offsetY, (int)sheetview.PrintInfo.rowHeadRect.Width, (int)sheetview.PrintInfo.rowHeadRect.Height);
            Rectangle parentClip = Rectangle.Empty;
            Rectangle cellClip = Rectangle.Empty;

            if (gPDF != null)
            {
                // The clip and grid-line sequence matches the other two areas, bounded by
                // viewPane.
                parentClip = AdjustRectangeByLayoutModel(layoutRows, layoutColumns, viewPane);
                gPDF.SetClip(parentClip);
                PrintGridLine(gPDF, verticalGridLine, horizontalGridLine, layoutRows, layoutColumns, layoutCells, viewPane);
            }

            int row;
            int col;
            int x;
            int y;
            int width;
            int height;
            int offsetX;
            int offsetY;
            int offsetRight;
            int offsetBottom;
            object value;
            int autotextIndex = sheetview.RowHeader.AutoTextIndex;
            Border border = null;

            // The Graphics state is saved here and restored after the fills at the end.
            state = g.Save();

            if (autotextIndex == -1)
            {
                autotextIndex = sheetview.RowHeaderDataModel.ColumnCount - 1;
            }

            if ((layoutRows.Count > 0) && (layoutColumns.Count > 0))
            {
                for (int i = 0; i < layoutRows.Count; i++)
                {
                    layoutRow = layoutRows[i];

                    if (layoutRow.Intersects(viewPane))
                    {
                        for (int j = 0; j < layoutColumns.Count; j++)
                        {
                            layoutColumn = layoutColumns[j];

                            if (layoutColumn.Intersects(viewPane))
                            {
                                layoutCell = layoutCells.FindCell(layoutRow.Row, layoutColumn.Column);

                                // A found cell paints its full rectangle clipped to the slot
                                // trimmed by parentClip; plain slots keep the parent clip.
                                if (layoutCell != null)
                                {
                                    row = layoutCell.CellRow;
                                    col = layoutCell.CellColumn;
                                    x = layoutCell.X;
                                    y = layoutCell.Y;
                                    width = layoutCell.Width;
                                    height = layoutCell.Height;

                                    g.Save();
                                    if (gPDF != null)
                                    {
                                        cellClip = new Rectangle(layoutColumn.X, layoutRow.Y, layoutColumn.Width, layoutRow.Height);
                                        cellClip.Intersect(parentClip);
                                        gPDF.SetClip(cellClip, System.Drawing.Drawing2D.CombineMode.Replace);
                                    }
                                }
                                else
                                {
                                    row = layoutRow.Row;
                                    col = layoutColumn.Column;
                                    x = layoutColumn.X;
                                    y = layoutRow.Y;
                                    width = layoutColumn.Width;
                                    height = layoutRow.Height;

                                    if (gPDF != null)
                                    {
                                        cellClip = parentClip;
                                    }
                                }

                                // Rows at or past RowCount have no header model row, so they take
                                // the column footer style model's composite info at (-1,-1,-1) and
                                // print no value.
                                if (row >= sheetview.RowCount)
                                {
                                    sheetview.ColumnFooterStyleModel.GetCompositeInfo(-1, -1, -1, si);
                                }
                                else
                                {
                                    // The view row is mapped to its model row for the style
                                    // lookup, but the alternating index uses the view row, so
                                    // alternation follows printed order; e.g. view row 3 with
                                    // AltRowCount 2 gives index 1.
                                    sheetview.RowHeaderStyleModel.GetCompositeInfo(sheetview.GetModelRowFromViewRow(row), col, row % sheetview.RowHeaderStyleModel.AltRowCount, si);
                                }
                                border = si.Border;
                                si.GetAppearance(appearance);
                                appearance.LockBackColor = sheetview.LockBackColor;
                                appearance.LockForeColor = sheetview.LockForeColor;
                                appearance.Page = spread.Page;
                                if (appearance.Font == null)
                                {
                                    appearance.Font = spread.Font;
                                }
                                appearance.Background = si.Background;
                                appearance.Spread = sheetview.RalraNo;

                                if (row >= sheetview.RowCount)
                                {
                                    value = null;
                                }
                                else
                                {
                                    // The value is read at the model row, and only a null value
                                    // falls back to the row label built from the view row and
                                    // column.
                                    value = sheetview.RowHeaderDataModel.GetValue(sheetview.GetModelRowFromViewRow(row), col);
                                    if (value == null)
                                    {
                                        //Notice: If there is no AutoText we will use Excel row label as some kind of additional text
                                        //it means Excel row label could not overwrite Excel AutoText if both of them are specifie at the same time
                                        value = sheetview.GetRowLabel(row, col);
                                    }
                                }

                                // Same inset arithmetic as the other areas: content box inset by
                                // the larger of grid inset and border on each side, size clamped
                                // at zero.
                                offsetX = x + Math.Max(gridInsetLeft, border != null ? border.LeftSize - pageSettingInsetRight : 0);
                                offsetY = y + Math.Max(gridInsetTop, border != null ? border.TopSize - pageSettingInsetBottom : 0);
                                offsetRight = Math.Max(0, width - Math.Max(gridInsetLeft, border != null ? border.LeftSize - pageSettingInsetRight : 0) - Math.Max(gridInsetRight, border != null ? border.RightSize : 0));
                                offsetBottom = Math.Max(0, height - Math.Max(gridInsetTop, border != null ? border.TopSize - pageSettingInsetBottom : 0) - Math.Max(gridInsetBottom, border != null ? border.BottomSize : 0));
                                appearance.Margin = si.Margin;
                                // With shadows off the back color is cleared per cell after the
                                // appearance is refilled.
                                if (!sheetview.PrintInfo.ShowShadows)
                                    appearance.BackColor = Color.Empty;
                                if (offsetRight > 0 && offsetBottom > 0)
                                {
                                    FarPoint.Web.Spread.Renderer.IRenderer renderer = si.Renderer;

                                    if (renderer == null)
                                    {
                                        renderer = sheetview.GetDefaultCellType();
                                    }

                                    // Content is painted only through an IPdfSupport renderer on
                                    // the PDF graphics.
                                    if (gPDF != null)
                                    {
                                        if (renderer is IPdfSupport)
                                        {
                                            ((IPdfSupport)renderer).PaintCell(
                                                gPDF,
                                                new RectangleF(offsetX + PDF_SMART_DISTANCE, offsetY + PDF_SMART_DISTANCE, offsetRight - PDF_SMART_DISTANCE * 2, offsetBottom - PDF_SMART_DISTANCE * 2),
                                                appearance,
                                                value,
                                                false,
                                                sheetview.Protect && si.Locked,
                                                sheetview.PrintInfo.ZoomFactor != 0 ? sheetview.PrintInfo.ZoomFactor : 1);
                                        }
                                    }
                                }

                                // The border paints over the grown box with ClipRect set only for
                                // the paint; then the cell clip is applied again and ClipRect
                                // cleared.
                                if (border != null && gPDF != null)
                                {
                                    gPDF.ClipRect = cellClip;
                                    ((IPdfBorderSupport)border).Paint(gPDF, x - pageSettingInsetRight, y - pageSettingInsetBottom, width + pageSettingInsetRight, height + pageSettingInsetBottom, false);

                                    gPDF.SetClip(cellClip, System.Drawing.Drawing2D.CombineMode.Replace);
                                    gPDF.ClipRect = RectangleF.Empty;
                                }

                                if (layoutCell != null && gPDF != null)
                                {
                                    // Widening back to parentClip keeps the next slot from
                                    // inheriting this cell's narrowed clip.
                                    gPDF.SetClip(parentClip);
                                }
                            }
                        }
                    }
                }

                //render rectangle on the right side for filling the gap between layout columns and
                //row header area
                layoutRow = layoutRows[layoutRows.Count - 1];
                // The last layout row and column give the right and bottom edges reached by the
                // cells.
                layoutColumn = layoutColumns[layoutColumns.Count - 1];
                // A strip from the last column's right edge to the offset header's right edge is
                // filled at full header height when the columns end short.
                if (layoutColumn.X + layoutColumn.Width < sheetview.PrintInfo.rowHeadRect.X + sheetview.PrintInfo.offsetX + sheetview.PrintInfo.rowHeadRect.Width)
                {
                    if (gPDF != null)
                    {
                        gPDF.FillRectangle(
                            brush,
                            layoutColumn.X + layoutColumn.Width,
                            sheetview.PrintInfo.rowHeadRect.Y + sheetview.PrintInfo.offsetY,
                            sheetview.PrintInfo.rowHeadRect.X + sheetview.PrintInfo.offsetX + sheetview.PrintInfo.rowHeadRect.Width - (layoutColumn.X + layoutColumn.Width),
                            sheetview.PrintInfo.rowHeadRect.Height);
                    }
                    else
                    {
                        g.FillRectangle(
                            brush,
                            layoutColumn.X + layoutColumn.Width,
                            sheetview.PrintInfo.rowHeadRect.Y + sheetview.PrintInfo.offsetY,
                            sheetview.PrintInfo.rowHeadRect.X + sheetview.PrintInfo.offsetX + sheetview.PrintInfo.rowHeadRect.Width - (layoutColumn.X + layoutColumn.Width),
                            sheetview.PrintInfo.rowHeadRect.Height);
                    }
                }

                //render rectangle on the bottom for filling the gap between layout columns and
                //row header area
                if (layoutRow.Y + layoutRow.Height < sheetview.PrintInfo.rowHeadRect.Y + sheetview.PrintInfo.rowHeadRect.Height)
                {
                    // The bottom strip runs from the last row's bottom edge to the header bottom
                    // including offsetY, across the full header width, on the PDF when present and
                    // on g otherwise.
                    if (gPDF != null)
                    {
                        gPDF.FillRectangle(
                            brush,
                            sheetview.PrintInfo.rowHeadRect.X + sheetview.PrintInfo.offsetX,
                            layoutRow.Y + layoutRow.Height,
                            sheetview.PrintInfo.rowHeadRect.Width,
                            sheetview.PrintInfo.rowHeadRect.Y + sheetview.PrintInfo.offsetY + sheetview.PrintInfo.rowHeadRect.Height - (layoutRow.Y + layoutRow.Height));
                    }
                    else
                    {
                        g.FillRectangle(
                            brush,
                            sheetview.PrintInfo.rowHeadRect.X + sheetview.PrintInfo.offsetX,
                            layoutRow.Y + layoutRow.Height,
                            sheetview.PrintInfo.rowHeadRect.Width,
                            sheetview.PrintInfo.rowHeadRect.Y + sheetview.PrintInfo.offsetY + sheetview.PrintInfo.rowHeadRect.Height - (layoutRow.Y + layoutRow.Height));
                    }
                }
            }
            else
            {
                // Empty layout: the whole offset row header rectangle is filled with the
                // transparent brush.
                if (gPDF != null)
                {
                    gPDF.FillRectangle(
                        brush,
                        sheetview.PrintInfo.rowHeadRect.X + sheetview.PrintInfo.offsetX,
                        sheetview.PrintInfo.rowHeadRect.Y + sheetview.PrintInfo.offsetY,
                        sheetview.PrintInfo.rowHeadRect.Width,
                        sheetview.PrintInfo.rowHeadRect.Height);
                }
                else
                {
                    g.FillRectangle(
                        brush,
                        sheetview.PrintInfo.rowHeadRect.X + sheetview.PrintInfo.offsetX,
                        sheetview.PrintInfo.rowHeadRect.Y + sheetview.PrintInfo.offsetY,
                        sheetview.PrintInfo.rowHeadRect.Width,
                        sheetview.PrintInfo.rowHeadRect.Height);
                }
            }
            // The brush is disposed here and g goes back to the state saved before the loop.
            brush.Dispose();
            g.Restore(state);

            if (gPDF != null)
            {
                // Lifting the PDF clip keeps later output from being confined to the row header
                // band.
                gPDF.ResetClip();
            }
        }
    }
}
