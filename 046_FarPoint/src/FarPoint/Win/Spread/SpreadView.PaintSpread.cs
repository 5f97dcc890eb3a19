/*
 * Paints the spread view and, while drawMoveMarkers is set or a column group bar is shown,
 * overlays a bitmap of a band of columns or rows drawn at the anchor position minus an offset. The
 * bitmap is held in the shared snapshot field and built only when that field is null, so later
 * paints reuse it. It is built in one of three ways: header cells only, a capture of the live view
 * with headers suppressed through headerPaintingDisabled, or header cells drawn over a translucent
 * yellow tint. PaintTitle draws a title band across the viewport. The remaining methods turn pane
 * segments, layout bands and a scaled per-level width into pixel positions for range group
 * (outline) bars.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

using FarPoint.Win.Spread.CellType;


namespace FarPoint.Win.Spread
{
    public partial class SpreadView
    {
        /// <summary>Paint routines</summary>
        /// <param name="g"></param>
        internal void PaintSpread(Graphics g)
        {
            // While the clipboard handler is active, only a gray area and the handler's own
            // painting cover clipBounds; the normal view and the overlay are both skipped.
            if (clipboardHandler.IsActive)
            {
                PaintGrayArea(g, clipBounds.X, clipBounds.Y, clipBounds.Width, clipBounds.Height);
                clipboardHandler.Paint(g, clipBounds.X, clipBounds.Y);
                return;
            }
            // The state is saved so that transforms or clips set inside PaintView do not carry
            // over into the overlay drawn afterwards.
            GraphicsState gs = g.Save();

            // Clearing VisibleRegion before the full paint keeps region data from an earlier paint
            // out of this one.
            VisibleRegion.MakeEmpty();

            PaintView(g);

            // The state is restored before the overlay, so the snapshot is positioned in the
            // untransformed coordinate space of g.
            g.Restore(gs);

            // The column overlay runs when columnGroupBar is true; otherwise the row overlay runs
            // only when columnIndicatorActive is also set.
            if (drawMoveMarkers || (GroupBarVisible && columnGroupBar))
            {
                SheetView view = GetSheetView();

                if (columnGroupBar)
                {
                    // In this code, pane index -1 addresses leading frozen columns and
                    // layout.ColumnCount addresses trailing frozen columns, so _current is
                    // compared with columnGroupAnchor to pick a pane.
                    GridLayout2 layout = GetViewportLayout(true);
                    int _current = layout.ColumnCount;
                    int w;
                    int x;

                    // The bitmap is built only once; every later paint redraws the same snapshot
                    // until the field is set back to null.
                    if (snapshot == null)
                    {
                        bool isFirstColumn = false;
                        int columnHeaderX = 0;
                        int columnHeaderWidth = 0;
                        bool _isLastColumnVisible = false;

                        List<int> columnWidths = new List<int>();
                        int lastColumnRight = 0;

                        // The row header rectangle of the active row viewport is used below to
                        // drop segments that would sit under the row header.
                        Rectangle viewportHeaderRect = GetRowHeaderRectangle(GetActiveRowViewportIndex());
                        // Each of the columnPaneWidth columns, starting at clickedViewColumn, gets
                        // its width recorded in columnWidths, while columnHeaderX collects the
                        // band's starting pixel and columnHeaderWidth its total span.
                        for (int i = 0; i < columnPaneWidth; i++)
                        {
                            int columnWidth = 60;

                            ColumnSegment _colInfo = null;
                            // Pane choice: leading frozen columns use -1, trailing frozen columns
                            // use _current, and other columns use columnGroupAnchor, or anchor
                            // minus one when the anchor equals _current and trailing frozen
                            // columns exist. Otherwise anchor plus one is used, so an anchor of -1
                            // resolves to pane 0.
                            if (clickedViewColumn + i < view.FrozenColumnCount)
                            {
                                _colInfo = GetColumnPaneSegment(-1, clickedViewColumn + i);
                            }
                            else if (view.FrozenTrailingColumnCount > 0 && clickedViewColumn + i >= view.ColumnCount - view.FrozenTrailingColumnCount)
                            {
                                // we're still painting fixed columns
                                _colInfo = GetColumnPaneSegment(_current, clickedViewColumn + i);
                            }
                            else if (columnGroupAnchor != -1 && columnGroupAnchor != _current)
                            {
                                _colInfo = GetColumnPaneSegment(columnGroupAnchor, clickedViewColumn + i);
                            }
                            else if (columnGroupAnchor == _current && view.FrozenTrailingColumnCount > 0)
                            {
                                _colInfo = GetColumnPaneSegment(columnGroupAnchor - 1, clickedViewColumn + i);
                            }
                            else
                            {
                                _colInfo = GetColumnPaneSegment(columnGroupAnchor + 1, clickedViewColumn + i);
                            }

                            //visual fix for overlapping Row Header in one of the colViewports while scrolling:
                            if (_colInfo != null)
                            {
                                // A segment that starts left of the row header's right edge or
                                // runs past the right of clipBounds counts as not visible, and the
                                // sheet width is used for it instead.
                                if (viewportHeaderRect.Right > _colInfo.Start || _colInfo.Start + _colInfo.Width > clipBounds.Right)
                                {
                                    _colInfo = null;
                                }
                            }

                            if (_colInfo != null)
                            {
                                // Left to right, columnHeaderX is the Start of the first visible
                                // segment. Right to left, it is the Start of the last column's
                                // segment, and only when that segment is visible.
                                if (IsLeftToRight())
                                {
                                    if (!_isLastColumnVisible)
                                    {
                                        columnHeaderX = _colInfo.Start;
                                        _isLastColumnVisible = true;
                                    }
                                }
                                else
                                {
                                    if (i == columnPaneWidth - 1)
                                        columnHeaderX = _colInfo.Start;
                                }

                                if (columnHeaderX + columnHeaderWidth < _colInfo.Start &&
                                    IsLeftToRight())
                                {
                                    columnHeaderWidth = _colInfo.Start - columnHeaderX;
                                }
                                else if (!IsLeftToRight()
                                         && i != 0
                                         && lastColumnRight - _colInfo.Width > _colInfo.Start)
                                {
                                    columnHeaderWidth = ((lastColumnRight - _colInfo.Start) + columnHeaderWidth) - _colInfo.Width;
                                }

                                lastColumnRight = _colInfo.Start;
                                columnWidth = _colInfo.Width;
                            }
                            else
                            {
                                // For a hidden or clipped column the sheet's width is used, and
                                // any nonzero width sets isFirstColumn, which later rules out
                                // capturing the live view.
                                columnWidth = GetSheetView().GetColumnWidth(clickedViewColumn + i);
                                if (columnWidth != 0)
                                {
                                    isFirstColumn = true;
                                }
                            }

                            columnWidths.Add(columnWidth);
                            columnHeaderWidth += columnWidth;
                        }
                        // With the group bar shown, only header cells are drawn, with the height
                        // of a header row. Otherwise the live view is captured when every column
                        // was visible and the span is nonzero, and in all remaining cases header
                        // cells are drawn over a yellow tint.
                        if (GroupBarVisible)
                        {
                            //ColumnHeader Paint
                            int headerIndex = view.ColumnHeader.AutoTextIndex;
                            // An AutoTextIndex of -1 falls back to the last column header row for
                            // the labels.
                            if (headerIndex == -1)
                            {
                                headerIndex = view.ColumnHeaderDataModel.RowCount - 1;
                            }

                            // The row height is scaled by ControlScaleDimension. A result of zero
                            // or less falls back to the header row axis default, and then to the
                            // skin's default header height.
                            int height = (int)(view.GetColumnHeaderRowHeightOrDefault(headerIndex, spreadControl.ActiveSkin.DefaultColumnHeaderRowHeight) * ControlScaleDimension);

                            if (height <= 0)
                            {
                                height = (int)(view.Models.ColumnHeaderRowAxis.GetSize(-1) * ControlScaleDimension);
                                //if not deep enough - we need a minimum column header height
                                if (height <= 0)
                                {
                                    height = (int)(spreadControl.ActiveSkin.DefaultColumnHeaderRowHeight * ControlScaleDimension);
                                }
                            }

                            //columnHeaderWidth won't be set if there isn't a columnheader. It has to be calculated.
                            if (columnHeaderWidth == 0)
                            {
                                // The entries in columnWidths are overwritten here, so the
                                // painting loop below uses the same widths that make up the
                                // bitmap's width; a zero-width column takes the axis default
                                // (index -1).
                                for (int i = 0; i < columnPaneWidth; i++)
                                {
                                    columnWidths[i] = view.Models.ColumnAxis.GetSize(clickedViewColumn + i);
                                    if (columnWidths[i] == 0)
                                    {
                                        columnWidths[i] = view.Models.ColumnAxis.GetSize(-1);
                                    }
                                    columnHeaderWidth += columnWidths[i];
                                }
                            }

                            // The Bitmap constructor requires both dimensions to be positive, so
                            // columnHeaderWidth and height must both be above zero here.
                            snapshot = new Bitmap(columnHeaderWidth, height);
                            Graphics g1 = Graphics.FromImage(snapshot);

                            GridLine rowGridLine = view.ColumnHeaderHorizontalGridLine;
                            GridLine columnGridLine = view.ColumnHeaderVerticalGridLine;
                            int k = 0;
                            // k is the running x offset, so the header cells are laid side by side
                            // in column order, each kw pixels wide.
                            for (int j = 0; j < columnPaneWidth; j++)
                            {
                                int kw = columnWidths[j];
                                int kk = clickedViewColumn + j;
                                StyleInfo si = new StyleInfo();
                                // The style comes from header row 0 of the column when both header
                                // rows and columns exist, and from the all-default entry (-1, -1)
                                // otherwise; the label still comes from headerIndex.
                                if (view.ColumnHeader.RowCount > 0 && view.ColumnCount > 0)
                                {
                                    view.ColumnHeaderStyleModel.GetCompositeInfo(0, kk, 0, si);
                                }
                                else
                                {
                                    view.ColumnHeaderStyleModel.GetCompositeInfo(-1, -1, -1, si);
                                }
                                IRenderer renderer2 = si.Renderer;
                                if (renderer2 == null)
                                {
                                    renderer2 = new ColumnHeaderRenderer();
                                }
                                IBorder border = si.Border;
                                Appearance appearance = new Appearance();
                                si.GetAppearance(appearance);
                                if (appearance.Font == null)
                                {
                                    appearance.Font = spreadControl.Font;
                                }
                                // A ColumnHeaderRenderer is given the label text, and any other
                                // renderer is given the header cell's value.
                                object sobj = (renderer2 is ColumnHeaderRenderer) ? view.GetColumnLabel(headerIndex, kk) : view.GetColumnHeaderCell<object>(headerIndex, kk);

                                // When ScaleDimensionX differs from ZoomFactor, the fonts are
                                // backed up before the cell is painted and restored right after,
                                // so the zoom-scaled fonts last only for this one call.
                                bool doTmpScale = (ScaleDimensionX != ZoomFactor);
                                appearance.ScaleDimensionX = spreadControl.EffectiveZoomFactor;
                                if (doTmpScale)
                                {
                                    appearance.BackupFonts();
                                }
                                // An empty fore color falls back to the skin's header fore color,
                                // so the text is not painted with an empty color.
                                if (appearance.ForeColor.IsEmpty)
                                {
                                    appearance.ForeColor = Owner.ActiveSkin.GetHeaderForeColor();
                                }

                                if (renderer2 != null)
                                {
                                    CellPainter.PaintCell(renderer2, view, PaintingLocation.Viewport, 0, kk, g1, new Rectangle(k, 0, kw, height), appearance, sobj, false, false, view.ScaleDimensionX, null);
                                }
                                if (doTmpScale)
                                {
                                    appearance.RestoreFonts();
                                }

                                // Grid lines go after the cell content and the border goes last,
                                // so each one is drawn on top of what came before it.
                                PaintGridLines(g1, k, 0, kw, height, rowGridLine, columnGridLine, appearance.BackColor, false);
                                if (border != null)
                                {
                                    border.Paint(g1, k, 0, kw, height);
                                }

                                k += kw;
                            }
                            g1.Dispose();
                        }
                        else if (!isFirstColumn && columnHeaderWidth != 0)
                        {
                            // The capture bitmap is columnHeaderX plus the span wide, so the view
                            // can be painted at its normal x positions. It is as tall as the
                            // viewport minus the row header and split heights.
                            snapshot = new Bitmap(columnHeaderWidth + columnHeaderX, layout != null ? layout.ViewportHeight - layout.RowHeaderHeight - layout.SplitHeight : Bounds.Height);
                            Graphics g1 = Graphics.FromImage(snapshot);
                            int num1 = clipBounds.Y;

                            num1 += layout.SplitHeight;

                            g1.TranslateTransform(0, -(num1));

                            // Headers are suppressed only around this PaintView call, so the
                            // capture holds cells only, and the flag is cleared straight after.
                            headerPaintingDisabled = true;
                            PaintView(g1);
                            headerPaintingDisabled = false;

                            g1.DrawRectangle(Pens.Blue, columnHeaderX, num1, columnHeaderWidth - 1, layout != null ? layout.ViewportHeight - layout.RowHeaderHeight - 1 : Bounds.Height);
                            g1.Dispose();

                            // The capture is copied into a bitmap exactly as wide as the span,
                            // shifted left by columnHeaderX. Example: X 120 and span 200 give a
                            // 320-wide capture cropped to 200.
                            Bitmap b = new Bitmap(columnHeaderWidth, layout != null ? layout.ViewportHeight - layout.RowHeaderHeight - layout.SplitHeight : Bounds.Height);
                            g1 = Graphics.FromImage((Image)b);
                            g1.DrawImage(snapshot, new Point(-columnHeaderX, 0));
                            g1.Dispose();
                            snapshot.Dispose();
                            snapshot = b;
                        }
                        else
                        {
                            //don't use a random standard width for one of the columns - use the defaults of the defaults.
                            int defaultWidth = view.GetColumnWidth(-1);
                            // With no measured width at all, the span becomes the default width
                            // times the column count. Example: 3 columns of 64 give 192.
                            if (columnHeaderWidth == 0)
                            {
                                columnHeaderWidth = defaultWidth * columnPaneWidth;
                            }
                            snapshot = new Bitmap(columnHeaderWidth, layout != null ? layout.ViewportHeight - layout.RowHeaderHeight - layout.SplitHeight : Bounds.Height);
                            Graphics g1 = Graphics.FromImage(snapshot);
                            headerPaintingDisabled = true;

                            // The whole bitmap is first filled with yellow at alpha 60, and the
                            // selection look is painted over it before any cells are drawn.
                            using (Brush brush = new SolidBrush(Color.FromArgb(60, Color.Yellow)))
                            {
                                g1.FillRectangle(brush, new Rectangle(new Point(0, 0), new Size(snapshot.Width, snapshot.Height)));
                            }
                            SelectionRenderer.PaintSelection(g1, 0, 0, snapshot.Width, snapshot.Height);

                            int cellX = 0;
                            int columnHeaderHeightTmp = 0;
                            int columnHeaderHeight = 0;
                            int columnWidthTmp = 0;
                            int DefaultColumnFooterRowHeight = spreadControl.ActiveSkin.DefaultColumnFooterRowHeight;
                            // The outer loop stacks the header rows at columnHeaderHeightTmp, and
                            // the inner loop places columns at cellX. Row heights fall back to the
                            // skin's default column footer row height.
                            for (int l = 0; l < view.ColumnHeader.RowCount; l++)
                            {
                                cellX = 0;
                                for (int i = 0; i < columnPaneWidth; i++)
                                {
                                    columnHeaderHeight = view.GetColumnHeaderRowHeightOrDefault(l, DefaultColumnFooterRowHeight);
                                    columnWidthTmp = columnWidths[i];

                                    if (columnWidthTmp == 0)
                                    {
                                        columnWidthTmp = defaultWidth;
                                    }

                                    int kk = clickedViewColumn + i;
                                    StyleInfo si = new StyleInfo();
                                    if (view.ColumnHeader.RowCount > 0 && view.ColumnCount > 0)
                                    {
                                        view.ColumnHeaderStyleModel.GetCompositeInfo(l, kk, 0, si);
                                    }
                                    else
                                    {
                                        view.ColumnHeaderStyleModel.GetCompositeInfo(-1, -1, -1, si);
                                    }

                                    IRenderer roleRendererGroupBarCol = si.Renderer;
                                    if (roleRendererGroupBarCol == null)
                                    {
                                        roleRendererGroupBarCol = new ColumnHeaderRenderer();
                                    }
                                    IBorder border = si.Border;

                                    Appearance appearance = new Appearance();
                                    si.GetAppearance(appearance);
                                    if (appearance.Font == null)
                                    {
                                        appearance.Font = spreadControl.Font;
                                    }

                                    // Back, selection and lock colors are all forced to the same
                                    // translucent yellow, so the cells blend with the tinted
                                    // background whatever their own style says.
                                    appearance.BackColor = Color.FromArgb(60, Color.Yellow);
                                    appearance.SelectionBackColor = Color.FromArgb(60, Color.Yellow);
                                    appearance.LockBackColor = Color.FromArgb(60, Color.Yellow);
                                    object obj1 = (roleRendererGroupBarCol is ColumnHeaderRenderer) ? view.GetColumnLabel(l, kk) : view.GetColumnHeaderCell<object>(l, kk);

                                    bool doTmpScale = (ScaleDimensionX != ZoomFactor);
                                    appearance.ScaleDimensionX = spreadControl.EffectiveZoomFactor;
                                    if (doTmpScale)
                                    {
                                        appearance.BackupFonts();
                                    }

                                    if (roleRendererGroupBarCol != null)
                                    {
                                        CellPainter.PaintCell(roleRendererGroupBarCol, view, PaintingLocation.ColumnHeader, l, kk, g1, new Rectangle(cellX, columnHeaderHeightTmp, columnWidthTmp, columnHeaderHeight), appearance, obj1, false, false, view.ScaleDimensionX, null);
                                    }
                                    if (doTmpScale)
                                    {
                                        appearance.RestoreFonts();
                                    }

                                    cellX += columnWidthTmp;
                                    // The blue outline is drawn again after every cell, so it ends
                                    // up on top of every painted cell.
                                    g1.DrawRectangle(Pens.Blue, 0, 0, columnHeaderWidth - 1, layout != null ? layout.ViewportHeight - layout.RowHeaderHeight - 1 : Bounds.Height);
                                }
                                columnHeaderHeightTmp = columnHeaderHeightTmp + columnHeaderHeight;
                            }

                            headerPaintingDisabled = false;
                            g1.Dispose();
                        }
                    }

                    // The snapshot's left edge is anchorX minus dragOffsetX. Its top is anchorY
                    // minus 8 when the group bar is shown, and otherwise clipBounds.Y plus the
                    // split height, the same offset used for the capture.
                    w = anchorX - dragOffsetX;
                    x = clipBounds.Y;
                    if (GroupBarVisible)
                    {
                        x = anchorY - 8;
                    }
                    else
                    {
                        x += layout.SplitHeight;
                    }
                    if (snapshot != null)
                    {
                        g.DrawImage(snapshot, w, x);
                    }
                }
                else
                {
                    if (columnIndicatorActive)
                    {
                        int y;

                        GridLayout2 layout = GetViewportLayout(true);
                        // As on the column side, pane -1 addresses leading frozen rows and
                        // layout.RowCount addresses trailing frozen rows.
                        int _groupBarColumnCount = layout.RowCount;
                        bool flag1 = false;
                        // Maps each row index to the pixel height used for it, and is read back
                        // when row header cells are drawn without a capture.
                        Hashtable rowHeaderHeightList = new Hashtable();
                        if (snapshot == null)
                        {
                            int rowHeaderPosition = 0;
                            int rowHeaderHeight = 0;
                            bool isFirstRow = false;
                            Rectangle colHeaderRect = GetColumnHeaderRectangle(GetActiveColumnViewportIndex());
                            int frozenRowCount = view.FrozenRowCount;
                            // Starting at anchorRow, one row is measured for each of the
                            // columnViewportCount steps. Unlike the column side there is no final
                            // fallback pane, so a row that matches none of the cases gets no
                            // segment and counts as not visible.
                            for (int i = 0; i < columnViewportCount; i++)
                            {
                                BandRange rowInfos = null;
                                if (anchorRow + i < frozenRowCount)
                                {
                                    rowInfos = GetRowPaneSegment(-1, anchorRow + i);
                                }
                                else if (view.FrozenTrailingRowCount > 0 && anchorRow + i >= view.RowCount - view.FrozenTrailingRowCount)
                                {
                                    // we're still painting fixed rows
                                    rowInfos = GetRowPaneSegment(_groupBarColumnCount, anchorRow + i);
                                }
                                else if (anchorViewIndex != -1 && anchorViewIndex != _groupBarColumnCount)
                                {
                                    rowInfos = GetRowPaneSegment(anchorViewIndex, anchorRow + i);
                                }
                                else if (anchorViewIndex == _groupBarColumnCount && view.FrozenTrailingRowCount > 0)
                                {
                                    rowInfos = GetRowPaneSegment(anchorViewIndex - 1, anchorRow + i);
                                }

                                if (rowInfos != null)
                                {
                                    // A segment that starts above the column header's bottom or
                                    // runs past the bottom of clipBounds counts as not visible.
                                    if (colHeaderRect.Bottom > rowInfos.Start || rowInfos.Start + rowInfos.Count > clipBounds.Bottom)
                                    {
                                        rowInfos = null;
                                    }
                                }

                                // A single row that is not visible is enough to switch from the
                                // live capture to drawn row header cells.
                                if (rowInfos == null)
                                    flag1 = true;

                                int trH = anchorRow + i;
                                if (rowInfos != null)
                                {
                                    rowHeaderHeightList[trH] = rowInfos.Count;

                                    // rowHeaderPosition is the Start of the first visible row, and
                                    // the height is stretched across gaps. Example: position 40
                                    // and height 20, then Start 90 with Count 20; height becomes
                                    // 40, and 80 is below 90, so it becomes 90 - 40 + 20 = 70.
                                    if (!isFirstRow)
                                    {
                                        rowHeaderPosition = rowInfos.Start;
                                        isFirstRow = true;
                                    }

                                    rowHeaderHeight += rowInfos.Count;
                                    if (rowHeaderPosition + rowHeaderHeight < rowInfos.Start)
                                    {
                                        rowHeaderHeight = rowInfos.Start - rowHeaderPosition + rowInfos.Count;
                                    }
                                }
                                else
                                {
                                    int num1 = view.GetRowHeight(trH);
                                    rowHeaderHeight += num1;
                                    rowHeaderHeightList[trH] = num1;
                                }
                                // When preview rows are visible, the preview row height is added
                                // once for every row.
                                if (view.PreviewRowInfo.Visible)
                                {
                                    rowHeaderHeight += view.PreviewRowInfo.Height;
                                }
                            }

                            // The bitmap starts after the row header when laid out left to right,
                            // and at 0 when laid out right to left.
                            int groupBarColumnHeaderX = layout.RowHeaderWidth;

                            if (IsRightToLeftLayout())
                            {
                                groupBarColumnHeaderX = 0;
                            }

                            int defaultHeight = view.RowAxisModel.GetSize(-1);
                            // When every row measured zero, drawn cells are forced and each row
                            // gets the axis default. Example: default 20 and 3 rows give 60.
                            if (rowHeaderHeight == 0)
                            {
                                flag1 = true;
                                rowHeaderHeight = defaultHeight * columnViewportCount;

                                for (int i = anchorRow; i < anchorRow + columnViewportCount; i++)
                                    rowHeaderHeightList[i] = defaultHeight;
                            }

                            // Adding rowHeaderPosition to the height lets PaintView draw rows at
                            // their normal y positions. The capture is then cropped by shifting it
                            // up by rowHeaderPosition.
                            snapshot = new Bitmap(layout != null ? layout.ViewportWidth - groupBarColumnHeaderX + clipBounds.X : Bounds.Width, rowHeaderHeight + rowHeaderPosition);
                            Graphics g1 = Graphics.FromImage(snapshot);

                            headerPaintingDisabled = true;
                            if (flag1 == false)
                            {
                                PaintView(g1);

                                g1.DrawRectangle(Pens.Blue, clipBounds.X, rowHeaderPosition, layout != null ? layout.ViewportWidth - groupBarColumnHeaderX - 1 : Bounds.Width, rowHeaderHeight - 1);
                                g1.Dispose();

                                Bitmap b1 = new Bitmap(layout != null ? layout.ViewportWidth - groupBarColumnHeaderX + clipBounds.X : Bounds.Width, rowHeaderHeight);
                                g1 = Graphics.FromImage((Image)b1);
                                g1.DrawImage(snapshot, new Point(0, -rowHeaderPosition));
                                snapshot.Dispose();
                                snapshot = b1;
                                g1.Dispose();
                            }
                            else
                            {
                                // Here rowHeaderHeightNew holds the width of each row header
                                // column; rowHeaderWidthTmp moves across those columns and
                                // rowHeaderY moves down the rows.
                                int rowHeaderWidthTmp = 0;
                                int rowHeaderHeightTmp = 0;
                                int rowHeaderY = 0;
                                int rowHeaderHeightNew = 0;

                                StyleInfo tmpRoleStyleHier = new StyleInfo();
                                Brush brush = new SolidBrush(Color.FromArgb(60, Color.Yellow));
                                int maxRowHeaderWidthFromGrid = spreadControl.ActiveSkin.DefaultRowHeaderColumnWidth;
                                for (int i = 0; i < columnViewportCount; i++)
                                {
                                    rowHeaderWidthTmp = 0;
                                    int trH = anchorRow + i;
                                    rowHeaderHeightTmp = (int)rowHeaderHeightList[trH];
                                    // Rows that map to zero height are skipped entirely and do not
                                    // move rowHeaderY down.
                                    if (rowHeaderHeightTmp != 0)
                                    {
                                        for (int l = 0; l < view.RowHeader.ColumnCount; l++)
                                        {
                                            view.RowHeaderStyleModel.GetCompositeInfo(trH, l, 0, tmpRoleStyleHier);
                                            Cell cell = view.RowHeader.Cells[trH, l];
                                            // The renderer is taken from the first source that is
                                            // not null: the cell, the composite style, the skin's
                                            // row header renderer, and finally a new
                                            // RowHeaderRenderer.
                                            IRenderer rolerendererGrp2 = cell.Renderer;
                                            if (rolerendererGrp2 == null)
                                            {
                                                rolerendererGrp2 = tmpRoleStyleHier.Renderer;
                                            }
                                            if (rolerendererGrp2 == null)
                                            {
                                                rolerendererGrp2 = Owner.ActiveSkin.RowHeaderRenderer;
                                            }
                                            if (rolerendererGrp2 == null)
                                            {
                                                rolerendererGrp2 = new RowHeaderRenderer();
                                            }

                                            rowHeaderHeightNew = view.GetRowHeaderColumnWidthOrDefault(l, maxRowHeaderWidthFromGrid);

                                            object value = (rolerendererGrp2 is RowHeaderRenderer) ? view.GetRowLabel(trH, l) : view.GetRowHeaderValue<object>(trH, l);

                                            Appearance appearance1 = new Appearance();
                                            tmpRoleStyleHier.GetAppearance(appearance1);
                                            if (appearance1.Font == null)
                                            {
                                                appearance1.Font = spreadControl.Font;
                                            }

                                            // The owner's Skin is used when set, and ActiveSkin
                                            // otherwise.
                                            SpreadSkin activeSKin = Owner.Skin ?? Owner.ActiveSkin;
                                            if (appearance1.BackColor.IsEmpty)
                                            {
                                                appearance1.BackColor = activeSKin.GetHeaderBackColor();
                                            }
                                            if (appearance1.ForeColor.IsEmpty)
                                            {
                                                // An empty fore color is filled in from the skin on
                                                // both the appearance and the shared style object.
                                                tmpRoleStyleHier.ForeColor = appearance1.ForeColor = activeSKin.GetHeaderForeColor();
                                            }

                                            appearance1.BackColor = Color.FromArgb(60, Color.Yellow);
                                            appearance1.SelectionBackColor = Color.FromArgb(60, Color.Yellow);
                                            appearance1.LockBackColor = Color.FromArgb(60, Color.Yellow);

                                            bool doTmpScale = (ScaleDimensionX != ZoomFactor);
                                            appearance1.ScaleDimensionX = spreadControl.EffectiveZoomFactor;
                                            if (doTmpScale)
                                            {
                                                appearance1.BackupFonts();
                                            }

                                            if (rolerendererGrp2 != null)
                                            {
                                                CellPainter.PaintCell(rolerendererGrp2, view, PaintingLocation.RowHeader, trH, l, g1, new Rectangle(rowHeaderWidthTmp, rowHeaderY, rowHeaderHeightNew, rowHeaderHeightTmp), appearance1, value, false, false, view.ScaleDimensionX, null);
                                            }
                                            if (doTmpScale)
                                            {
                                                appearance1.RestoreFonts();
                                            }

                                            rowHeaderWidthTmp += rowHeaderHeightNew;
                                            // tmpRoleStyleHier is reused for every row header
                                            // cell, so it is reset after each one.
                                            tmpRoleStyleHier.Reset();
                                        }

                                        rowHeaderY += rowHeaderHeightTmp;
                                    }
                                }

                                // The translucent tint is filled after the cells, over them, and
                                // both the tint and the outline cover only the rows actually drawn
                                // (height rowHeaderY).
                                g1.FillRectangle(brush, new Rectangle(0, 0, layout != null ? layout.ViewportWidth - groupBarColumnHeaderX - 1 : Bounds.Width, rowHeaderY));
                                g1.DrawRectangle(Pens.Blue, 0, 0, layout != null ? layout.ViewportWidth - groupBarColumnHeaderX - 1 : Bounds.Width, rowHeaderY - 1);
                                brush.Dispose();
                                g1.Dispose();
                            }
                            headerPaintingDisabled = false;
                        }

                        // The row snapshot is drawn at x 0, with its top at anchorY minus
                        // anchorYOffset.
                        y = anchorY - anchorYOffset;
                        g.DrawImage(snapshot, 0, y);
                    }
                }
            }
        }

        /// <summary>
        /// Draws the sheet's title at layout.SplitBottom when sheetTitle is true, and the view's
        /// own TitleInfo at SplitTop otherwise, across the viewport width. Style comes from the
        /// title's StyleInfo with a General cell type as fallback, Auto visual styles replaced by
        /// defaultVisualStyles, and black as the fallback fore color.
        /// </summary>
        private void PaintTitle(Graphics g, bool sheetTitle)
        {
            SheetView view = GetSheetView();
            GridLayout2 layout = GetViewportLayout(true);
            StyleInfo tmpRoleStyleHier = new StyleInfo();
            object value;
            TitleInfo titleInfo = sheetTitle ? view.TitleInfo : TitleInfo;
            tmpRoleStyleHier.CopyFrom(titleInfo.StyleInfo);
            if (tmpRoleStyleHier.CellType == null)
            {
                tmpRoleStyleHier.CellType = new GeneralCellType();
            }
            Appearance _tmpAppearance = new Appearance();
            if (!tmpRoleStyleHier.CellPadding.IsEmpty)
            {
                // Any nonzero cell padding is set to 0, so the content uses the whole area inside
                // the border.
                tmpRoleStyleHier.CellPadding.All = 0;
            }
            tmpRoleStyleHier.GetAppearance(_tmpAppearance);

            _tmpAppearance.VisualStyles = (_tmpAppearance.VisualStyles == VisualStyles.Auto) ? defaultVisualStyles : _tmpAppearance.VisualStyles;
            _tmpAppearance.DrawPrimaryButton = true;
            _tmpAppearance.DrawSecondaryButton = true;
            _tmpAppearance.DisplayZero = true;

            _tmpAppearance.HorizontalAlignment = titleInfo.HorizontalAlign;
            _tmpAppearance.VerticalAlignment = titleInfo.VerticalAlign;
            _tmpAppearance.BackColor = titleInfo.BackColor;
            _tmpAppearance.Font = (titleInfo.Font != null) ? titleInfo.Font : spreadControl.Font;
            _tmpAppearance.RightToLeft = this.IsRightToLeftLayout();
            if (titleInfo.ForeColor.IsEmpty)
            {
                _tmpAppearance.ForeColor = Color.Black;
            }
            else
            {
                _tmpAppearance.ForeColor = titleInfo.ForeColor;
            }
            value = titleInfo.Value;

            int titleX = layout.ViewportX;
            int titleY = sheetTitle ? layout.SplitBottom : layout.SplitTop;
            // The title height is scaled by ScaleDimensionX and rounded up by CeilingRounded.
            int titleHeight = DoubleMath.CeilingRounded(titleInfo.Height * ScaleDimensionX);
            int titleWidth = layout.ViewportWidth;
            IBorder border = tmpRoleStyleHier.Border;

            int thickness = GetBorderLeftInset(border, IsRightToLeftLayout());
            int thicknessRt = GetBorderRightInset(border, IsRightToLeftLayout());
            int thicknessTop = GetBorderTopInset(border);
            int thicknessBtm = GetBorderBottomInset(border);

            int lineXpos = titleX + thickness;
            int lineYpos = titleY + thicknessTop;
            // The content rectangle is inset by the border on each side and never goes below 0.
            // Example: width 500 with insets of 1 and 2 gives 497.
            int cellWidth = System.Math.Max(0, titleWidth - thickness - thicknessRt);
            int cellHeight = System.Math.Max(0, titleHeight - thicknessTop - thicknessBtm);
            Rectangle _paintRectangle = new Rectangle(lineXpos, lineYpos, cellWidth, cellHeight);

            GraphicsState state = g.Save();
            // Clipping to the title band keeps the renderer and the border inside it until the
            // state is restored at the end.
            g.SetClip(new Rectangle(titleX, titleY, titleWidth, titleHeight));

            bool doTmpScale = (ScaleDimensionX != ZoomFactor);
            _tmpAppearance.ScaleDimensionX = spreadControl.EffectiveZoomFactor;
            if (doTmpScale)
            {
                _tmpAppearance.BackupFonts();
            }

            if (tmpRoleStyleHier.Renderer != null)
                tmpRoleStyleHier.Renderer.PaintCell(g, _paintRectangle, _tmpAppearance, value, false, false, ScaleDimensionX);

            _tmpAppearance.RestoreFonts();
            if (border != null)
            {
                // The border is painted after the content, so it is drawn on top of it.
                PaintBorder(g, titleX, titleY, titleWidth, titleHeight, border, IsRightToLeftLayout(), _tmpAppearance.IsGrayscale, false);
            }
            g.Restore(state);
        }

        /// <summary>
        /// Places an item of group level width at the center of the row's segment. Example: Start
        /// 100, Count 24, level 18 give 103. A missing or zero-height segment returns false with
        /// int.MinValue.
        /// </summary>
        internal bool TryGetRowGroupCenter(int row, int viewportIndex, out int center)
        {
            RowSegmentList pane = GetRowPane(viewportIndex, true);
            BandRange segment = pane.GetSegment(row);
            bool hasSegment = (segment != null) && (segment.Count != 0);
            if (hasSegment)
            {
                center = segment.Start + (segment.Count - GetGroupLevelWidth()) / 2;
            }
            else
            {
                center = int.MinValue;
            }
            return hasSegment;
        }

        /// <summary>
        /// Same as the row version but uses the segment's Width. Example: Start 200, Width 64,
        /// level 18 give 223.
        /// </summary>
        internal bool TryGetColumnGroupCenter(int column, int viewportIndex, out int center)
        {
            ColumnSegmentList pane = GetColumnPane(viewportIndex, true);
            ColumnSegment segment = pane.GetSegment(column);
            bool hasSegment = (segment != null) && (segment.Width != 0);
            if (hasSegment)
            {
                center = segment.Start + (segment.Width - GetGroupLevelWidth()) / 2;
            }
            else
            {
                center = int.MinValue;
            }
            return hasSegment;
        }

        /// <summary>
        /// The row rectangle spans the outline band, from ColumnBandLeft and GetRowRangeGroupWidth
        /// wide, over the row's pixels. The column rectangle spans the column's pixels from
        /// RowBandTop and is GetColumnRangeGroupHeight tall. A missing segment returns false with
        /// an empty rectangle.
        /// </summary>
        private bool TryGetGroupRectangle(int index, bool isRow, int viewportIndex, out Rectangle bounds)
        {
            GridLayout2 layout = GetViewportLayout(true);
            if (isRow)
            {
                RowSegmentList pane = GetRowPane(viewportIndex, true);
                BandRange segment = pane.GetSegment(index);
                if (segment == null)
                {
                    bounds = default(Rectangle);
                    return false;
                }
                bounds = new Rectangle(layout.ColumnBandLeft, segment.Start, GetRowRangeGroupWidth(), segment.Count);
                return true;
            }
            else
            {
                ColumnSegmentList pane = GetColumnPane(viewportIndex, true);
                ColumnSegment segment = pane.GetSegment(index);
                if (segment == null)
                {
                    bounds = default(Rectangle);
                    return false;
                }
                bounds = new Rectangle(segment.Start, layout.RowBandTop, segment.Width, GetColumnRangeGroupHeight());
                return true;
            }
        }

        /// <summary>
        /// Scans forward from group.Start through End + 1, or backward from End through Start - 1,
        /// for the first segment with nonzero height. Position is that segment's Start going
        /// forward, or its Start plus Count going backward. It returns true only if the row found
        /// is index itself.
        /// </summary>
        private bool TryFindRowGroupEdge(RangeGroupInfo group, int index, int viewportIndex, out int position, bool forward)
        {
            int foundIndex = -1;
            RowSegmentList pane = GetRowPane(viewportIndex, true);
            int startIndex = forward ? group.Start : group.End;
            int endIndex = forward ? group.End + 1 : group.Start - 1;
            int step = forward ? 1 : -1;
            // A group with Start above End is never scanned, so it yields false with position -1.
            if (group.Start <= group.End)
            {
                for (int i = startIndex; forward ? (i <= endIndex) : (i >= endIndex); i += step)
                {
                    BandRange segment = pane.GetSegment(i);
                    if (segment != null && segment.Count != 0)
                    {
                        foundIndex = i;
                        break;
                    }
                }
            }
            if (foundIndex < 0)
            {
                position = -1;
                return false;
            }
            else
            {
                BandRange segment = pane.GetSegment(foundIndex);
                position = segment.Start + (forward ? 0 : segment.Count);
                return foundIndex == index;
            }
        }

        /// <summary>
        /// Scans the same way as the row version, one past the group included.
        /// </summary>
        private bool TryFindColumnGroupEdge(RangeGroupInfo group, int index, int viewportIndex, out int position, bool forward)
        {
            ColumnSegmentList pane = GetColumnPane(viewportIndex, true);
            int foundIndex = -1;
            int startIndex = forward ? group.Start : group.End;
            int endIndex = forward ? group.End + 1 : group.Start - 1;
            int step = forward ? 1 : -1;
            if (group.Start <= group.End)
            {
                for (int i = startIndex; forward ? (i <= endIndex) : (i >= endIndex); i += step)
                {
                    ColumnSegment segment = pane.GetSegment(i);
                    if (segment != null && segment.Width != 0)
                    {
                        foundIndex = i;
                        break;
                    }
                }
            }
            if (foundIndex < 0)
            {
                position = -1;
                return false;
            }
            else
            {
                ColumnSegment segment = pane.GetSegment(foundIndex);
                // The expression is true when direction and layout agree, that is, left to right
                // going forward or right to left going backward; then the near edge Start is used,
                // otherwise the far edge Start plus Width.
                if (!(IsLeftToRight() ^ forward))
                {
                    position = segment.Start;
                }
                else
                {
                    position = segment.Start + segment.Width;
                }
                return foundIndex == index;
            }
        }

        /// <summary>
        /// Finds the edge from the row just outside the group (End + 1 going forward, Start - 1
        /// going backward). It returns int.MinValue with found false when no segment gives an edge.
        /// </summary>
        private int GetRowGroupEdge(RangeGroupInfo group, int viewportIndex, out bool found, bool forward)
        {
            bool hasEdge = false;
            int edge = int.MinValue;
            RowSegmentList pane = GetRowPane(viewportIndex, true);
            RowSegmentList cachedPane = GetCachedRowPane(viewportIndex);
            int endIndex = forward ? group.End + 1 : group.Start - 1;
            BandRange segment = pane.GetSegment(endIndex);
            SheetView _sheetView = GetSheetView();
            // When that row has no segment, the outermost segment of the pane decides: if the row
            // lies at or beyond it, that segment's far edge (Start + Count + Trailing going
            // forward, Start going backward) is used; otherwise the group's own last or first row
            // gives the edge.
            if (segment == null)
            {
                BandRange edgeSegment = forward ? pane.GetBottommost(true) : pane.GetTopmost(true);
                if (edgeSegment != null)
                {
                    if (forward && endIndex >= edgeSegment.Origin || !forward && endIndex <= edgeSegment.Origin)
                    {
                        // For an expanded row, a cached pane segment with the same Origin takes
                        // the place of the current one when one exists.
                        if (_sheetView != null && _sheetView.IsRowExpanded(edgeSegment.Origin) && cachedPane != null)
                        {
                            for (int i = 0; i < cachedPane.Count; i++)
                            {
                                if (cachedPane[i] != null && cachedPane[i].Origin == edgeSegment.Origin)
                                {
                                    edgeSegment = cachedPane[i];
                                    break;
                                }
                            }
                        }
                        edge = edgeSegment.Start + (forward ? (edgeSegment.Count + edgeSegment.Trailing) : 0);
                        hasEdge = true;
                    }
                    else
                    {
                        edgeSegment = pane.GetSegment(forward ? group.End : group.Start);
                        if (edgeSegment != null)
                        {
                            edge = edgeSegment.Start + (forward ? (edgeSegment.Count + edgeSegment.Trailing) : 0);
                            hasEdge = true;
                        }
                    }
                }
            }
            else if (segment.Count == 0)
            {
                // A neighbor with zero height takes its edge from the group's own last or first
                // row, and from the neighbor's Start when that row has no segment.
                BandRange edgeSegment = pane.GetSegment(forward ? group.End : group.Start);
                if (edgeSegment != null)
                {
                    edge = edgeSegment.Start + (forward ? (edgeSegment.Count + edgeSegment.Trailing) : 0);
                }
                else
                {
                    edge = segment.Start;
                }
                hasEdge = true;
            }
            else
            {
                // A visible neighbor gives its near edge, moved toward its center by half the
                // spare height. Example going forward: Start 300, Count 24, level 18 give 303.
                // Going backward: Start 100 gives 124 - 3 = 121.
                edge = segment.Start + (forward ? 0 : segment.Count);
                if (segment.Count >= GetGroupLevelWidth())
                {
                    edge += (segment.Count - GetGroupLevelWidth()) / 2 * (forward ? 1 : -1);
                }
                hasEdge = true;
            }
            found = hasEdge;
            return edge;
        }

        /// <summary>
        /// Works like GetRowGroupEdge for columns, but with no cached pane and with left and right
        /// swapped under right to left layout.
        /// </summary>
        private int GetColumnGroupEdge(RangeGroupInfo group, int viewportIndex, out bool found, bool forward)
        {
            int edge = int.MinValue;
            bool hasEdge = false;
            ColumnSegmentList pane = GetColumnPane(viewportIndex, true);
            int endIndex = forward ? group.End + 1 : group.Start - 1;
            ColumnSegment segment = pane.GetSegment(endIndex);
            if (segment == null)
            {
                ColumnSegment edgeSegment = !(IsLeftToRight() ^ forward) ? pane.GetRightmost(true) : pane.GetLeftmost(true);
                if (edgeSegment != null)
                {
                    // This test compares group.End + 1 with the outermost segment's Index whatever
                    // the direction.
                    if (group.End + 1 >= edgeSegment.Index)
                    {
                        edge = !(IsLeftToRight() ^ forward) ? (edgeSegment.Start + edgeSegment.Width) : edgeSegment.Start;
                        hasEdge = true;
                    }
                    else
                    {
                        edgeSegment = pane.GetSegment(forward ? group.End : group.Start);
                        if (edgeSegment != null)
                        {
                            // In this branch the side of the group's own segment depends only on
                            // the layout direction: the right edge for left to right, the Start
                            // otherwise.
                            edge = (IsLeftToRight() ? (edgeSegment.Start + edgeSegment.Width) : edgeSegment.Start);
                            hasEdge = true;
                        }
                    }
                }
            }
            else if (segment.Width == 0)
            {
                ColumnSegment edgeSegment = pane.GetSegment(forward ? group.End : group.Start);
                if (edgeSegment != null)
                {
                    edge = !(IsLeftToRight() ^ forward) ? (edgeSegment.Start + edgeSegment.Width) : edgeSegment.Start;
                }
                else
                {
                    edge = segment.Start;
                }
                hasEdge = true;
            }
            else
            {
                // Left to right going forward, or right to left going backward, the edge moves
                // right from Start. Otherwise it moves left from the last pixel, Start + Width -
                // 1. Example: Width 64 and level 18 give a move of 23.
                if (!(IsLeftToRight() ^ forward))
                {
                    edge = segment.Start;
                    if (GetGroupLevelWidth() <= segment.Width)
                    {
                        edge += (segment.Width - GetGroupLevelWidth()) / 2;
                    }
                }
                else
                {
                    edge = segment.Start + segment.Width - 1;
                    if (GetGroupLevelWidth() <= segment.Width)
                    {
                        edge -= (segment.Width - GetGroupLevelWidth()) / 2;
                    }
                }
                hasEdge = true;
            }
            found = hasEdge;
            return edge;
        }

        /// <summary>
        /// The level width always comes from the current sheet view.
        /// </summary>
        internal int GetGroupLevelWidth() => GetScaledGroupLevelWidth(GetSheetView());

        private int GetScaledGroupLevelWidth(SheetView sheet)
        {
            // Eighteen pixels scaled by the smaller of the sheet and owner scales, then truncated.
            // Example: 1.25 against 1.5 gives 22.5, which becomes 22.
            return (int)((sheet.ScaleDimensionX < OwnerScaleDimension) ? (18f * sheet.ScaleDimensionX) : (18f * OwnerScaleDimension));
        }

        #region -------------------------------------- RangeGroups

        /// <summary>
        /// Gets the width of the bar of the row part.
        /// </summary>
        /// <returns></returns>
        public int GetRowRangeGroupWidth()
        {
            // When row outlines are on and the sheet has n levels, the width is 2 + (n + 1) level
            // widths. Example: 2 levels at 18 give 56. Otherwise the width is 0.
            if ((this.ShowOutline & RowCol.Rows) != 0)
            {
                SheetView sheet = GetSheetView();
                int level = sheet == null ? 0 : ((IRangeGroupSupport)sheet).GetRangeGroupLevels(true);
                level = level == 0 ? 0 : level + 1;
                if (level != 0)
                {
                    return 2 + level * this.GetGroupLevelWidth();
                }
                return 0;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Gets the height of the column part bar.
        /// </summary>
        /// <returns></returns>
        public int GetColumnRangeGroupHeight()
        {
            SheetView sheet = GetSheetView();
            return this.CalcColumnRangeGroupHeight(sheet);
        }

        internal RowCol ShowOutline
        {
            // The outline setting is stored in the anchorCell field, and the layout is reset only
            // when the value actually changes.
            get { return anchorCell; }
            set { if (value != anchorCell) { anchorCell = value; ResetLayout(); } }
        }

        private int CalcColumnRangeGroupHeight(SheetView sheet)
        {
            // Uses the same formula as the row width, based on column group levels and the Columns
            // flag.
            if ((this.ShowOutline & RowCol.Columns) != 0)
            {
                int levels = (sheet == null) ? 0 : ((IRangeGroupSupport)sheet).GetRangeGroupLevels(false);
                levels = (levels == 0) ? 0 : (levels + 1);
                if (levels != 0)
                {
                    return 2 + levels * this.GetGroupLevelWidth();
                }
                return 0;
            }
            return 0;
        }

        internal int GetColumnGroupBarY()
        {
            GridLayout2 layout = GetViewportLayout(true);
            // Centers a level-width bar vertically in the content height, below the column outline
            // band.
            return layout.RowBandTop + this.GetColumnRangeGroupHeight() + (layout.ContentHeight - this.GetGroupLevelWidth()) / 2;
        }

        private int GetGroupLinePosition(RangeGroupInfo group)
        {
            GridLayout2 layout = GetViewportLayout(true);
            // Level slots start at RowBandTop + 1 and are one level width apart, with the line
            // offset by (width - 5) / 2 inside its slot. Example: level 2 at width 18 gives top +
            // 25.
            return layout.RowBandTop + 1 + (group.Level - 1) * GetGroupLevelWidth() + (GetGroupLevelWidth() - 5) / 2;
        }

        internal int GetGroupLevelPosition(int level)
        {
            GridLayout2 layout = GetViewportLayout(true);
            // Top of the slot for a 1-based level; level 1 is at RowBandTop + 1.
            return layout.RowBandTop + 1 + (level - 1) * GetGroupLevelWidth();
        }

        private int GetOutermostGroupPosition(RangeGroupInfo group, bool atEnd)
        {
            GridLayout2 layout = GetViewportLayout(true);
            // Climbs to the parent while the group shares its End (atEnd) or its Start with it, so
            // nested groups ending on the same row report the slot of the outermost one.
            if (group.Parent != null)
            {
                if (atEnd && group.End == group.Parent.End || !atEnd && group.Start == group.Parent.Start)
                {
                    return this.GetOutermostGroupPosition(group.Parent, atEnd);
                }
            }
            return layout.RowBandTop + 1 + (group.Level - 1) * GetGroupLevelWidth();
        }

        internal int GetRowGroupBarX()
        {
            GridLayout2 layout = GetViewportLayout(true);
            // Centers a level-width bar horizontally within ContentWidth, measured from LeftEdge.
            return layout.LeftEdge + (layout.ContentWidth - this.GetGroupLevelWidth()) / 2;
        }
        #endregion
    }
}
