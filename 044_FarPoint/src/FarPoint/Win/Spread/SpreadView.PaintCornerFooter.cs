/*
 * Paints the sheet corner cell next to the column footer, and keeps a cached list of cell ranges
 * that join the active cell or the selection with overlapping spans. PaintCornerFooter builds a
 * style from three layers: the parent style model, a named style and the corner's own style. It
 * resolves colors, font and visual-style state, then draws gridlines, the cell renderer, the
 * border, a selection overlay and a top separator, all clipped to the corner rectangle.
 * BuildSpanRanges fills the shared cachedRanges list, either rebuilding it from the span model or
 * adding to it from a span-change event. InvalidateCachedRangeCells later walks that same list to
 * repaint the affected row header, column header and column footer cells.
 */
using System.Collections;
using System.Drawing;

namespace FarPoint.Win.Spread
{
    public partial class SpreadView
    {
        internal void PaintCornerFooter(Graphics g, float dx = 1)
        {
            // The corner rectangle takes these four values, in this order, as its left, top, width
            // and height. The same four values are reused below for gridlines, cell bounds,
            // border, selection and gray-area painting.
            int x = GetRowHeaderLeft();
            int y = GetColumnHeaderRight();
            int w = GetRowHeaderTop();
            int h = GetRowHeaderBottom();
            Rectangle corner = new Rectangle(x, y, w, h);
            SheetView sheet = GetSheetView();
            // Without a sheet there is nothing to style or paint; this return comes before the
            // graphics state is saved, so no restore is needed.
            if (sheet == null)
            {
                return;
            }
            VisualStyles visualStyles = defaultVisualStyles;
            SegmentList rowLayouts = GetRowLayoutsAll();
            AxisBandList columnLayouts = GetColumnLayoutsForCorner();

            GridLine horizontalGridLine = sheet.ColumnFooterSheetCornerHorizontalGridLine;
            GridLine verticalGridLine = sheet.ColumnFooterSheetCornerVerticalGridLine;

            Appearance appearance = new Appearance();
            StyleInfo styleInfo = new StyleInfo();
            // Style layers are applied in order: first the parent model's composite info for the
            // corner (all indexes -1), then the named style found by
            // ColumnFooterSheetCornerStyleName if one exists, then the corner's own internal
            // style.
            if (sheet.SheetCornerStyleModel is FarPoint.Win.Spread.Model.IParentStyleModelSupport)
            {
                FarPoint.Win.Spread.Model.ISheetStyleModel parentModel = (sheet.SheetCornerStyleModel as FarPoint.Win.Spread.Model.IParentStyleModelSupport).Parent;
                if (parentModel != null)
                {
                    parentModel.GetCompositeInfo(-1, -1, -1, styleInfo);
                }
            }
            if (sheet.NamedStyles != null)
            {
                NamedStyle namedStyle = sheet.NamedStyles.Find(sheet.ColumnFooterSheetCornerStyleName);
                if (namedStyle != null)
                {
                    sheet.NamedStyles.Compose(namedStyle, styleInfo);
                }
                sheet.NamedStyles.Compose(sheet.ColumnFooterSheetCornerStyleInternal, styleInfo);
            }
            else
            {
                // With no named-style collection only the internal style is composed onto the
                // parent layer.
                styleInfo.Compose(sheet.ColumnFooterSheetCornerStyleInternal);
            }

            // A renderer from any style layer wins; the active skin's footer-corner renderer is
            // only the fallback.
            if (styleInfo.Renderer == null) styleInfo.Renderer = Owner.ActiveSkin.FooterCornerRenderer;

            // The sheet's visual-style setting replaces the control default unless it is
            // Undefined.
            if (sheet != null && sheet.VisualStyles != FarPoint.Win.VisualStyles.Undefined)
            {
                visualStyles = sheet.VisualStyles;
            }

            bool useVisual = false;
            // Device capabilities are read through the raw HDC, which is released at once because
            // the Graphics object cannot be drawn on while its HDC is held. The queried value is
            // stored in appearance.State. The application's visual-style state is consulted only
            // when that value equals SpanKind.One; otherwise useVisual stays false.
            System.IntPtr hdc = g.GetHdc();
            appearance.State = (SpanKind)FarPoint.Win.VisualStyle.GetDeviceCaps(hdc, 2);
            bool  enableGrayScale = (appearance.State == SpanKind.One);
            g.ReleaseHdc(hdc);
            if (enableGrayScale)
            {
                useVisual = FarPoint.Win.VisualStyle.UseVisualStyles(System.Windows.Forms.Application.VisualStyleState, visualStyles);
            }
            styleInfo.GetAppearance(appearance);

            SpreadSkin sk = Owner.Skin ?? Owner.ActiveSkin;

            // Empty back and fore colors fall back to Owner.Skin, or to the active skin when
            // Owner.Skin is null.
            if (appearance.BackColor.IsEmpty) appearance.BackColor = sk.GetBackColor();
            if (appearance.ForeColor.IsEmpty) appearance.ForeColor = sk.GetForeColor();

            appearance.DisplayZero = true;
            appearance.DrawPrimaryButton = true;
            appearance.DrawSecondaryButton = true;
            // The appearance keeps its own visual-style value unless it is Undefined; in that case
            // the resolved sheet or control value is used.
            appearance.VisualStyles = (appearance.VisualStyles == FarPoint.Win.VisualStyles.Undefined) ? visualStyles : appearance.VisualStyles;
            appearance.RightToLeft = IsRightToLeft();

            // When visual styles are in use and the appearance's setting is not Off, both corner
            // gridlines become GridLineType.None, so the sizes computed next come from empty
            // lines.
            if ((useVisual && enableGrayScale) && (appearance.VisualStyles != FarPoint.Win.VisualStyles.Off))
            {
                horizontalGridLine = new GridLine(GridLineType.None);
                verticalGridLine = new GridLine(GridLineType.None);
            }

            int gridLeft = 0, gridRight = 0, gridWidth = 0, gridTop = 0;
            // Gridline sizes feed the collapsed border sizes, which later extend the border
            // rectangle left, right and upward; no bottom offset is computed.
            GetGridLineSizes(sheet, verticalGridLine, horizontalGridLine, out gridWidth, out gridLeft, out gridRight, out gridTop);
            int borderLeft = 0, borderRight = 0, borderTop = 0;
            GetCollapsedBorderSizes(gridLeft, gridRight, gridTop, out borderLeft, out borderRight, out borderTop);
            bool isFillHandleVisible = IsFillHandleVisible();
            System.Drawing.Drawing2D.GraphicsState savedState = null;

            // All painting from here is clipped to the corner; the saved state is restored at the
            // end, so the caller's clip region comes back unchanged.
            savedState = g.Save();
            g.IntersectClip(corner);
            // Any non-empty padding on the composed style is zeroed before the style's renderer
            // paints the corner.
            if (styleInfo.CellPadding.IsEmpty == false)
            {
                styleInfo.CellPadding.All = 0;
            }
            IBorder border = styleInfo.Border;
            // GetCellBounds adjusts the corner rectangle for the border and both gridlines; a
            // renderer that does not draw its own gridlines paints into these inner bounds.
            Rectangle cellBounds = GetCellBounds(sheet, border, verticalGridLine, horizontalGridLine, x, y, w, h);
            int cellX = cellBounds.X;
            int cellY = cellBounds.Y;
            int cellWidth = cellBounds.Width;
            int cellHeight = cellBounds.Height;
            // The corner is looked up in the selection model as row -1, column -1.
            bool isSelected = sheet.SelectionModel.IsSelected(-1, -1);
            appearance.SelectionBackColor = sheet.SelectionBackColor;
            appearance.SelectionForeColor = sheet.SelectionForeColor;
            // Selection colors always come from the sheet, but lock colors and lock font only fill
            // in values the composed style left empty.
            if (appearance.LockBackColor == Color.Empty)
            {
                appearance.LockBackColor = sheet.LockBackColor;
            }
            if (appearance.LockForeColor == Color.Empty)
            {
                appearance.LockForeColor = sheet.LockForeColor;
            }
            if (appearance.LockFont == null)
            {
                appearance.LockFont = sheet.LockFont;
            }
            // ShowActive is set only for renderers that handle selection themselves, and is true
            // only when the fill handle is visible and the corner is selected.
            if (styleInfo.Renderer is ISpecialSelectionRenderer)
            {
                appearance.ShowActive = isFillHandleVisible && isSelected;
            }

            appearance.isBackColorSet = true;
            appearance.isForeColorSet = true;
            appearance.isFontSet = true;
            appearance.isContainsSelectionSet = true;
            // A missing font falls back to the control's font.
            if (appearance.Font == null)
            {
                appearance.Font = spreadControl.Font;
            }
            // A cell is drawn only when both row and column layouts exist; otherwise the final
            // branch fills the corner with the gray area.
            if ((rowLayouts.Count > 0) && (columnLayouts.Count > 0))
            {
                // Renderers implementing IRenderCellGridLine draw their own gridlines, so the
                // bevel is skipped for them, both here and for the separator below.
                if (!(styleInfo.Renderer is FarPoint.Win.Spread.CellType.IRenderCellGridLine))
                {
                    DrawGridLineBevel(g, x, y, w, h, horizontalGridLine, verticalGridLine, appearance.BackColor, IsRightToLeft(), appearance.IsGrayscale);
                }

                if ((cellWidth > 0) && (cellHeight > 0))
                {
                    if ((styleInfo.Renderer != null))
                    {
                        if (isSelected)
                        {
                            // For SelectionRenderer and Undefined styles the cell renderer is told
                            // the corner is not selected; with SelectionRenderer the overlay
                            // further down can draw the selection instead. For example,
                            // SelectionStyle Both keeps isSelected true, so the renderer and the
                            // overlay both show it.
                            if ((sheet.SelectionStyle == FarPoint.Win.Spread.SelectionStyles.SelectionRenderer) || (sheet.SelectionStyle == FarPoint.Win.Spread.SelectionStyles.Undefined))
                            {
                                isSelected = false;
                            }
                        }
                        Rectangle paintBounds = new Rectangle(cellX, cellY, cellWidth, cellHeight);
                        // A gridline-drawing renderer gets the full corner rectangle rather than
                        // the inner cell bounds, because it paints the lines itself.
                        if (styleInfo.Renderer is FarPoint.Win.Spread.CellType.IRenderCellGridLine)
                        {
                            paintBounds = new Rectangle(x, y, w, h);
                        }

                        // The corner is painted as FooterCorner at row 0, column 0. It shows as
                        // selected only when the fill handle is visible. It is drawn as locked
                        // when the control is disabled, or when the sheet is protected and the
                        // style is locked.
                        StyleBridge.PaintCellWithSettings(styleInfo.Renderer, sheet, FarPoint.Win.Spread.CellType.PaintingLocation.FooterCorner, 0, 0, g, paintBounds, appearance, null, (isFillHandleVisible && isSelected), ((spreadControl != null && !spreadControl.Enabled) || (sheet.Protect == true && (styleInfo.Locked == true))), this.ScaleDimensionX, null);
                    }
                }

                // Exceptions from border painting are swallowed, so the selection overlay, the
                // separator and the state restore still run.
                try
                {
                    PaintBorder(g, x - borderLeft, y - borderTop, w + borderLeft + borderRight, h + borderTop, border, IsRightToLeft(), appearance.IsGrayscale, false);
                }
                catch { }

                // The selection model is queried again because isSelected may have been cleared
                // above for the cell renderer. The overlay runs only for SelectionRenderer or
                // Both, and prefers the painter's dedicated corner-footer method when the renderer
                // offers one.
                if (isFillHandleVisible && sheet.SelectionModel.IsSelected(-1, -1))
                {
                    if ((sheet.SelectionStyle == SelectionStyles.SelectionRenderer) || (sheet.SelectionStyle == SelectionStyles.Both))
                    {
                        if (SelectionRenderer != null)
                        {
                            if (SelectionRenderer is ISelectionPainter)
                            {
                                (SelectionRenderer as ISelectionPainter).PaintCornerFooterSelection(g, x, y, w, h);
                            }
                            else
                            {
                                SelectionRenderer.PaintSelection(g, x, y, w, h);
                            }
                        }
                    }
                }

                // The separator along the corner's top edge uses the column footer's gridlines,
                // not the corner's, and is skipped for special selection renderers. A negative
                // horizontal width is drawn 1 pixel high; width 2, for example, gives a 2-pixel
                // strip across the corner's width. A gridline renderer always gets height 1.
                if (!(styleInfo.Renderer is ISpecialSelectionRenderer))
                {
                    horizontalGridLine = sheet.ColumnFooterHorizontalGridLine;
                    verticalGridLine = sheet.ColumnFooterVerticalGridLine;
                    int lineWidth = (horizontalGridLine.Width < 0) ? 1 : horizontalGridLine.Width;
                    if (!(styleInfo.Renderer is FarPoint.Win.Spread.CellType.IRenderCellGridLine))
                    {
                        DrawGridLineBevel(g, corner.X, corner.Y, corner.Width, lineWidth, horizontalGridLine, verticalGridLine, appearance.BackColor, IsRightToLeft(), appearance.IsGrayscale);
                    }
                    else
                    {
                        (styleInfo.Renderer as FarPoint.Win.Spread.CellType.IRenderCellGridLine).PaintCellGridLine(g, corner.X, corner.Y, corner.Width, 1, appearance);
                    }
                }
            }
            else
            {
                // Without row or column layouts the whole corner is filled with the gray area
                // instead of a cell, still inside the clip.
                PaintGrayArea(g, corner.X, corner.Y, corner.Width, corner.Height);
            }
            g.Restore(savedState);
        }

        void InvalidateCachedRangeCells()
        {
            // Invalidation is skipped while layout is suspended, invalidation is deferred or a
            // sheet change is pending; the cached list is left as it is.
            if ((LayoutSuspended) || (invalidationDeferred) || (pendingSheet != null))
            {
                return;
            }
            if (cachedRanges != null && cachedRanges.Count > 0)
            {
                // Each cached range repaints the column header and column footer cells across its
                // columns, and the row header cells across its rows. The row arguments of the
                // column calls and the column arguments of the row call are passed as -1.
                for (int i = 0; i < cachedRanges.Count; i++)
                {
                    FarPoint.Win.Spread.Model.CellRange r = (FarPoint.Win.Spread.Model.CellRange)cachedRanges[i];
                    InvalidateColumnHeaderCells(-1, r.Column, -1, r.ColumnCount);
                    InvalidateColumnFooterCells(-1, r.Column, -1, r.ColumnCount);
                    InvalidateRowHeaderCells(r.Row, -1, r.RowCount, -1);
                }
            }
        }

        ArrayList GetSpanRanges()
        {
            // Without an event the incremental branch is never taken, so the result is either null
            // or a freshly rebuilt list.
            return BuildSpanRanges(null);
        }

        ArrayList BuildSpanRanges(FarPoint.Win.Spread.Model.SheetSpanModelEventArgs e)
        {
            SheetView sheet = GetSheetView();
            // When any row or column view index is set, no ranges are cached and null is returned.
            bool fastModel = sheet.Models.IsAnyColumnViewIndexSet() || sheet.Models.IsAnyRowViewIndexSet();

            // With an event and an existing list, ranges are appended to cachedRanges rather than
            // rebuilt. With no event, or with no list yet, control falls through to the full
            // rebuild below.
            if (fastModel == false && cachedRanges != null && e != null)
            {
                // do span calculation:
                // have to test for single selection model
                if (selectionModel == null || selectionModel.Count == 0)
                {
                    // first find the union of updated cells and the current cell to calculate what to change
                    FarPoint.Win.Spread.Model.CellRange activeCell = new FarPoint.Win.Spread.Model.CellRange(cachedActiveRow, cachedActiveColumn, 1, 1);
                    // The active cell counts only when it lies on the event's top-left cell, and
                    // the range added is the bounding box of the two. For example, active cell
                    // (4,2) and event (4,2,3,3) give top 4, left 2, bottom max(5,7)=7 and right
                    // max(3,5)=5, which is range (4,2,3,3).
                    if (activeCell.Intersects(e.Row, e.Column, 1, 1))
                    {
                        int top = activeCell.Row >= e.Row ? e.Row : activeCell.Row;
                        int left = activeCell.Column >= e.Column ? e.Column : activeCell.Column;
                        int bottom = activeCell.Row + activeCell.RowCount >= e.Row + e.RowCount ? activeCell.Row + activeCell.RowCount : e.Row + e.RowCount;
                        int right = activeCell.Column + activeCell.ColumnCount >= e.Column + e.ColumnCount ? activeCell.Column + activeCell.ColumnCount : e.Column + e.ColumnCount;

                        cachedRanges.Add(new FarPoint.Win.Spread.Model.CellRange(top, left, bottom - top, right - left));
                    }
                }
                else
                {
                    for (int i = 0; i < selectionModel.Count; i++)
                    {
                        FarPoint.Win.Spread.Model.CellRange range = selectionModel[i];
                        // Selection entries that use -1 for any part are skipped.
                        if ((range != null) && (range.Row != -1 && range.RowCount != -1 && range.Column != -1 && range.ColumnCount != -1))
                        {
                            if (range.Intersects(e.Row, e.Column, 1, 1))
                            {
                                // For example, selection (2,1,4,4) and event (3,2,2,6) meet at
                                // cell (3,2). That gives top 2, left 1, bottom max(6,5)=6 and
                                // right max(5,8)=8, so range (2,1,4,7) is appended.
                                int top = range.Row >= e.Row ? e.Row : range.Row;
                                int left = range.Column >= e.Column ? e.Column : range.Column;
                                int bottom = range.Row + range.RowCount >= e.Row + e.RowCount ? range.Row + range.RowCount : e.Row + e.RowCount;
                                int right = range.Column + range.ColumnCount >= e.Column + e.ColumnCount ? range.Column + range.ColumnCount : e.Column + e.ColumnCount;

                                cachedRanges.Add(new FarPoint.Win.Spread.Model.CellRange(top, left, bottom - top, right - left));
                            }
                        }
                    }
                }
                // Appended entries build up; nothing in this branch removes older ranges from the
                // list.
                return cachedRanges;
            }
            else if (fastModel)
            {
                return null;
            }

            // A null or empty span model returns null and leaves the previous cachedRanges list in
            // place for InvalidateCachedRangeCells.
            if (spanModel != null && !spanModel.IsEmpty())
            {
                FarPoint.Win.Spread.Model.DefaultSheetSpanModel defaultSpanModel = spanModel as FarPoint.Win.Spread.Model.DefaultSheetSpanModel;
                bool isDefaultModel = defaultSpanModel != null;

                // A full rebuild starts a new list and replaces the one InvalidateCachedRangeCells
                // would otherwise walk.
                cachedRanges = new ArrayList();

                // do span calculation:
                // have to test for single selection model
                if (selectionModel == null || selectionModel.Count == 0)
                {
                    // With no selection only the span at the active cell is used. The default
                    // model looks it up directly; other models take just the first span their
                    // enumerator yields for the 1x1 active cell. The result is the bounding box of
                    // cell and span, which equals the span whenever the cell lies inside it.
                    if (isDefaultModel)
                    {
                        FarPoint.Win.Spread.Model.CellRange activeCell = new FarPoint.Win.Spread.Model.CellRange(cachedActiveRow, cachedActiveColumn, 1, 1);

                        FarPoint.Win.Spread.Model.CellRange span = defaultSpanModel.Find(cachedActiveRow, cachedActiveColumn);
                        if (span != (FarPoint.Win.Spread.Model.CellRange)null)
                        {
                            int top = activeCell.Row >= span.Row ? span.Row : activeCell.Row;
                            int left = activeCell.Column >= span.Column ? span.Column : activeCell.Column;
                            int bottom = activeCell.Row + activeCell.RowCount >= span.Row + span.RowCount ? activeCell.Row + activeCell.RowCount : span.Row + span.RowCount;
                            int right = activeCell.Column + activeCell.ColumnCount >= span.Column + span.ColumnCount ? activeCell.Column + activeCell.ColumnCount : span.Column + span.ColumnCount;

                            cachedRanges.Add(new FarPoint.Win.Spread.Model.CellRange(top, left, bottom - top, right - left));
                        }
                    }
                    else
                    {
                        IEnumerator spans = spanModel.GetEnumerator(cachedActiveRow, cachedActiveColumn, 1, 1);
                        if (spans.MoveNext())
                        {
                            FarPoint.Win.Spread.Model.CellRange span = (FarPoint.Win.Spread.Model.CellRange)spans.Current;
                            FarPoint.Win.Spread.Model.CellRange activeCell = new FarPoint.Win.Spread.Model.CellRange(cachedActiveRow, cachedActiveColumn, 1, 1);

                            int top = activeCell.Row >= span.Row ? span.Row : activeCell.Row;
                            int left = activeCell.Column >= span.Column ? span.Column : activeCell.Column;
                            int bottom = activeCell.Row + activeCell.RowCount >= span.Row + span.RowCount ? activeCell.Row + activeCell.RowCount : span.Row + span.RowCount;
                            int right = activeCell.Column + activeCell.ColumnCount >= span.Column + span.ColumnCount ? activeCell.Column + activeCell.ColumnCount : span.Column + span.ColumnCount;

                            cachedRanges.Add(new FarPoint.Win.Spread.Model.CellRange(top, left, bottom - top, right - left));
                        }
                    }
                    // Returned even when empty, which happens when no span covers the active cell.
                    return cachedRanges;
                }
                // With a selection, each span the model reports over a fully specified selection
                // range adds the bounding box of that range and span, so one range can add several
                // entries.
                for (int i = 0; i < selectionModel.Count; i++)
                {
                    FarPoint.Win.Spread.Model.CellRange range = selectionModel[i];
                    if ((range != null) && (range.Row != -1 && range.RowCount != -1 && range.Column != -1 && range.ColumnCount != -1))
                    {

                        IEnumerator spans = spanModel.GetEnumerator(range.Row, range.Column, range.RowCount, range.ColumnCount);
                        while (spans.MoveNext())
                        {
                            FarPoint.Win.Spread.Model.CellRange span = (FarPoint.Win.Spread.Model.CellRange)spans.Current;
                            int top = range.Row >= span.Row ? span.Row : range.Row;
                            int left = range.Column >= span.Column ? span.Column : range.Column;
                            int bottom = range.Row + range.RowCount >= span.Row + span.RowCount ? range.Row + range.RowCount : span.Row + span.RowCount;
                            int right = range.Column + range.ColumnCount >= span.Column + span.ColumnCount ? range.Column + range.ColumnCount : span.Column + span.ColumnCount;

                            cachedRanges.Add(new FarPoint.Win.Spread.Model.CellRange(top, left, bottom - top, right - left));
                        }
                    }
                }
                return cachedRanges;
            }
            return null;
        }

    }
}
