/*
 * Paints the filter bar row for one column pane and works out the hit and grip rectangles used to
 * resize rows and columns. PaintFilterBar walks the pane's visible column segments and builds an
 * Appearance for each cell from the filter bar style model and sheet settings. It lets the cell's
 * renderer paint the cell, then adds grid lines, borders, a selection overlay and gray fill for
 * unused width. GetResizeTargetIndex reads and may set the shared cachedRowIndex and
 * cachedColumnIndex fields, and the bounds and resizable-index helpers call it to decide where a
 * touch gripper goes. The grip helpers widen or shrink hit areas by HitTestWidth or HitTestHeight
 * around hidden zero-size neighbours and spans.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread
{
    public partial class SpreadView
    {
        /// <summary>
        /// Draws the filter bar cells of the column pane paneIndex into graphics. It does nothing
        /// unless the sheet's AutoFilterMode is FilterBar and the bar has a nonzero height that
        /// reaches the widened clip area.
        /// </summary>
        private void PaintFilterBar(Graphics graphics, int paneIndex)
        {
            SheetView sheetView = GetSheetView();
            if (sheetView == null || sheetView.AutoFilterMode != AutoFilterMode.FilterBar)
                return;
            GridLine horizontalLine = sheetView.FilterBarHorizontalGridLine;
            GridLine verticalLine = sheetView.FilterBarVerticalGridLine;
            bool isExposeHCellBorder = IsRightToLeftLayout();
            int marginTop = 0;
            int marginLeft = 0;
            int hIntersectionWidth = 0;
            int vIntersectionHeight = 0;
            // Grid line thicknesses feed ComputeBorderSizes. Its results widen the paint area and
            // the border rectangle, so borders that spill past a cell edge are still repainted.
            GetGridLineSizes(sheetView, verticalLine, horizontalLine, out hIntersectionWidth, out marginTop, out marginLeft, out vIntersectionHeight);
            int cliplength;
            int hVLength;
            int hVLength2;
            ComputeBorderSizes(marginTop, marginLeft, vIntersectionHeight, out cliplength, out hVLength, out hVLength2);
            GridLayout2 layout = GetViewportLayout(true);
            // The bar spans the pane's x offset and width. Its top is GetRowHeaderTotalWidth plus
            // GetColumnHeaderHeight, and its height is layout.Flags, which the loop below also
            // uses as each cell's height.
            Rectangle barBounds = new Rectangle(GetColumnPaneXOffset(paneIndex), GetRowHeaderTotalWidth() + GetColumnHeaderHeight(), GetColumnPaneWidth(paneIndex), layout.Flags);
            Rectangle clipBounds = Rectangle.Truncate(graphics.ClipBounds);
            // The clip rectangle is widened by the border sizes. For example, a clip of (100, 20,
            // 50, 10) with hVLength 1, cliplength 2 and hVLength2 1 becomes (99, 20, 53, 11), so a
            // cell whose border alone touches the clip is still painted.
            Rectangle paintArea = new Rectangle(clipBounds.X - hVLength, clipBounds.Y, clipBounds.Width + cliplength + hVLength, clipBounds.Height + hVLength2);
            // A Flags value of zero means the bar has no height, so there is nothing to draw.
            if (layout.Flags == 0 || !paintArea.IntersectsWith(barBounds))
                return;
            ColumnSegmentList segments = GetColumnPane(paneIndex, true);
            StyleInfo styleInfo = null;
            var appearance = new Appearance();
            // Visual style precedence: the view default, then Off when header painting is
            // disabled, then the sheet's own setting whenever it is not Auto.
            VisualStyles visualStyles = defaultVisualStyles;
            if (headerPaintingDisabled)
                visualStyles = VisualStyles.Off;
            if (sheetView != null && sheetView.VisualStyles != VisualStyles.Auto)
                visualStyles = sheetView.VisualStyles;
            // GetHdc locks the Graphics for GDI+ drawing until ReleaseHdc, so the device handle is
            // released right after the single query.
            IntPtr hdc = graphics.GetHdc();
            appearance.Style = (LevelKind)VisualStyle.GetDeviceCaps(hdc, 2);
            graphics.ReleaseHdc(hdc);
            bool canPaintSelection = CanPaintSelectionBlock();
            // The saved state is restored at the end of the method. That undoes the clip to the
            // bar bounds set on the next line, whichever branch runs.
            GraphicsState graphicsState = graphics.Save();
            graphics.IntersectClip(barBounds);
            int segmentCount = segments.Count;
            if (segmentCount > 0)
            {
                DefaultSheetStyleModel filterBarInnerStyleModel = sheetView.FilterBarInnerStyleModel;
                for (int i = 0; i < segmentCount; i++)
                {
                    ColumnSegment segment = segments[i];
                    int viewColumn = segment.Index;
                    int left = segment.Start;
                    int top = barBounds.Y;
                    int width = segment.Width;
                    int height = layout.Flags;
                    // Zero-width segments are hidden columns and get no cell, grid lines or
                    // border.
                    if (width == 0)
                        continue;
                    Rectangle cellRect = new Rectangle(left, top, width, height);
                    if (!paintArea.IntersectsWith(cellRect))
                        continue;
                    // A fresh StyleInfo is made for each cell, but the same Appearance object is
                    // reused across cells. Each GetAppearance call refills it from the cell's
                    // style before the per-cell overrides below are applied.
                    styleInfo = new StyleInfo();
                    if (filterBarInnerStyleModel != null)
                    {
                        // The filter bar style model is looked up by model column in row 0, so the
                        // view column is mapped first. With no model, the cell keeps a default
                        // StyleInfo.
                        int modelColumnFromViewColumn = sheetView.GetModelColumnFromViewColumn(viewColumn);
                        filterBarInnerStyleModel.GetCompositeInfo(0, modelColumnFromViewColumn, -1, styleInfo);
                    }
                    IBorder border = styleInfo.Border;
                    // The inner rectangle excludes grid lines and the cell border. It replaces the
                    // full cell rectangle only when it has area and the renderer does not draw its
                    // own grid lines.
                    Rectangle innerRect = GetCellRectangle2(sheetView, border, verticalLine, horizontalLine, left, top, width, height);
                    int x = innerRect.X;
                    int y = innerRect.Y;
                    int innerWidth = innerRect.Width;
                    int innerHeight = innerRect.Height;
                    if (innerWidth > 0 && innerHeight > 0 && !(styleInfo.Renderer is IRenderCellGridLine))
                        cellRect = new Rectangle(x, y, innerWidth, innerHeight);
                    // Padding is cleared so the renderer gets the whole inner rectangle.
                    styleInfo.CellPadding.Reset();
                    styleInfo.GetAppearance(appearance);
                    appearance.DisplayZero = true;
                    // Cells without a style font fall back to the control's font.
                    if (appearance.Font == null)
                        appearance.Font = spreadControl.Font;
                    appearance.DrawPrimaryButton = true;
                    appearance.DrawSecondaryButton = true;
                    appearance.VisualStyles = (appearance.VisualStyles == VisualStyles.Auto) ? visualStyles : appearance.VisualStyles;
                    if (!IsLeftToRight())
                        appearance.RightToLeft = true;
                    // The value handed to the renderer is the column's current filter item, not
                    // cell data.
                    object value = sheetView.GetColumnFilterItem(viewColumn);
                    bool isColumnSelected = sheetView.SelectionModel.IsSelected(-1, viewColumn);
                    appearance.SelectionBackColor = sheetView.SelectionBackColor;
                    appearance.SelectionForeColor = sheetView.SelectionForeColor;
                    appearance.SelectionFont = sheetView.SelectionFont;
                    if (appearance.LockBackColor == Color.Empty)
                        appearance.LockBackColor = sheetView.LockBackColor;
                    if (appearance.LockForeColor == Color.Empty)
                        appearance.LockForeColor = sheetView.LockForeColor;
                    if (appearance.LockFont == null)
                        appearance.LockFont = sheetView.LockFont;
                    // The renderer is skipped when the inner area is empty. Grid lines, border and
                    // selection below are still drawn on the full cell.
                    if (innerWidth > 0 && innerHeight > 0)
                    {
                        bool mouseOver = false;
                        // Hover comes from hit-testing the live mouse position. It holds only when
                        // that position is over this column's filter cell, the mouse is active,
                        // the filter bar is active and the pointer is in the same column pane.
                        var point = spreadControl.PointToClient(Control.MousePosition);
                        HitTestInformation hitTestInformation = HitTestAt(point.X, point.Y, true, HitTestType.FilterCellBar);
                        if (hitTestInformation.Type == HitTestType.FilterCellBar)
                            mouseOver = hitTestInformation.FilterBarInfo.Column == viewColumn;
                        mouseOver &= IsMouseActive;
                        appearance.MouseOver = mouseOver && isFilterBarActive && FindColumnViewportAt(point.X) == paneIndex;
                        appearance.ShowActive = appearance.MouseOver;
                        // When ScaleDimensionX differs from ZoomFactor, the fonts are backed up
                        // before painting and restored afterwards. The scale applied to appearance
                        // is the control's effective zoom either way.
                        bool scaleChanged = !(ScaleDimensionX == ZoomFactor);
                        appearance.ScaleDimensionX = spreadControl.EffectiveZoomFactor;
                        if (scaleChanged)
                            appearance.BackupFonts();
                        var renderer = styleInfo.Renderer;
                        // For a FilterBarCellType renderer, the three button images are replaced
                        // on every cell paint. Any previous images are disposed first, so only the
                        // newest set is held.
                        if (renderer is FarPoint.Win.Spread.CellType.FilterBarCellType)
                        {
                            var filterBarCellType = (renderer as FarPoint.Win.Spread.CellType.FilterBarCellType);
                            if (filterBarCellType.customDropDownButtonImageActive != null)
                                filterBarCellType.customDropDownButtonImageActive.Dispose();
                            if (filterBarCellType.customDropDownButtonImage != null)
                                filterBarCellType.customDropDownButtonImage.Dispose();
                            if (filterBarCellType.customDatePickerButtonImage != null)
                                filterBarCellType.customDatePickerButtonImage.Dispose();
                            filterBarCellType.customDropDownButtonImageActive = GetImage(16);
                            filterBarCellType.customDropDownButtonImage = GetImage(17);
                            filterBarCellType.customDatePickerButtonImage = GetImage(18);
                        }
                        // A cell is painted disabled when the control is disabled, or when the
                        // sheet is protected and the cell is locked.
                        bool disabled = (spreadControl != null && !spreadControl.Enabled) || (sheetView.Protect && styleInfo.Locked);
                        // When the selection style includes the selection renderer, the cell is
                        // painted unselected and the renderer overlay is drawn after it. Otherwise
                        // the renderer itself draws the selected look.
                        if (canPaintSelection && isColumnSelected && (sheetView.SelectionStyle == SelectionStyles.SelectionRenderer || sheetView.SelectionStyle == SelectionStyles.Both))
                            renderer?.PaintCell(graphics, cellRect, appearance, value, false, disabled, ScaleDimensionX);
                        else
                            renderer?.PaintCell(graphics, cellRect, appearance, value, canPaintSelection && isColumnSelected, disabled, ScaleDimensionX);
                        if (scaleChanged)
                            appearance.RestoreFonts();
                    }
                    // Grid lines are drawn here only when the renderer does not draw them itself.
                    if (!(styleInfo.Renderer is IRenderCellGridLine))
                        DrawGridLines(graphics, left, top, width, height, horizontalLine, verticalLine, appearance.BackColor, IsRightToLeftLayout(), appearance.IsGrayscale);
                    // The border rectangle is grown by the same border sizes used for the paint
                    // area, so a thick border overlaps its neighbours the same way in every cell.
                    PaintBorder(graphics, left - cliplength, top - hVLength2, width + cliplength + hVLength, height + hVLength2, border, isExposeHCellBorder, appearance.IsGrayscale, false);
                    // The selection overlay comes last so it sits above the cell, grid lines and
                    // border. An ISelectionPainter gets its filter-bar-specific call; any other
                    // renderer gets the plain PaintSelection.
                    if (canPaintSelection && isColumnSelected)
                    {
                        if (sheetView.SelectionStyle == SelectionStyles.SelectionRenderer || sheetView.SelectionStyle == SelectionStyles.Both)
                        {
                            if (SelectionRenderer != null)
                            {
                                if (SelectionRenderer is ISelectionPainter selectionPainter)
                                    selectionPainter.PaintFilterBarSelection(graphics, left, top, width, height);
                                else
                                    SelectionRenderer.PaintSelection(graphics, left, top, width, height);
                            }
                        }
                    }
                }
                // The segments may not fill the pane width, and the uncovered parts of the bar are
                // filled gray. In left-to-right layout the first segment is leftmost; otherwise
                // the last segment is leftmost and the first is rightmost.
                var lastSegment = segments[segments.Count - 1];
                if (IsLeftToRight())
                {
                    // For example, a bar from x 0 to 300 whose last segment ends at 250 gets a
                    // gray strip at x 250 with width 50.
                    if (lastSegment.Start + lastSegment.Width < barBounds.X + barBounds.Width)
                        PaintGrayArea(graphics, lastSegment.Start + lastSegment.Width, barBounds.Y, barBounds.X + barBounds.Width - (lastSegment.Start + lastSegment.Width), barBounds.Height);
                    var firstSegment = segments[0];
                    if (firstSegment.Start > barBounds.X)
                        PaintGrayArea(graphics, barBounds.X, barBounds.Y, firstSegment.Start - barBounds.X, barBounds.Height);
                }
                else
                {
                    if (barBounds.X < lastSegment.Start)
                        PaintGrayArea(graphics, barBounds.X, barBounds.Y, lastSegment.Start - barBounds.X, barBounds.Height);
                    var firstSegment = segments[0];
                    if (firstSegment.Start + firstSegment.Width < barBounds.X + barBounds.Width)
                        PaintGrayArea(graphics, firstSegment.Start + firstSegment.Width, barBounds.Y, barBounds.X + barBounds.Width - (firstSegment.Start + firstSegment.Width), barBounds.Height);
                }
            }
            else
            {
                // With no visible segments, the whole bar is filled gray.
                PaintGrayArea(graphics, barBounds.X, barBounds.Y, barBounds.Width, barBounds.Height);
            }
            graphics.Restore(graphicsState);
        }

        /// <summary>
        /// Single-segment form of GetColumnResizeBoundsCore, with the same segment as both ends of
        /// the range.
        /// </summary>
        private void GetColumnResizeBounds(ColumnSegment segment, ref int offset, ref int size, SheetView sheet, ref bool touchGrip, ref int selectionState)
        {
            GetColumnResizeBoundsCore(segment, segment, ref offset, ref size, sheet, ref touchGrip, ref selectionState);
        }

        /// <summary>
        /// Widens offset and size for a column resize hit area. In touch mode it may mark the range
        /// as holding the touch gripper; otherwise it sets selectionState when the sheet has any
        /// selection.
        /// </summary>
        private void GetColumnResizeBoundsCore(ColumnSegment first, ColumnSegment last, ref int offset, ref int size, SheetView sheet, ref bool touchGrip, ref int selectionState)
        {
            // With the Enhanced indicator, a zero-width end column still gets a grabbable area.
            // With HitTestWidth 4, offset becomes at least 4 and size at least 8.
            if (ResizeZeroIndicator == ResizeZeroIndicator.Enhanced && (first.Width == 0 || last.Width == 0))
            {
                offset = Math.Max(HitTestWidth, offset);
                size = Math.Max(2 * HitTestWidth, size);
            }
            // The gripper image is loaded only to read its size at the current base zoom. Size
            // grows to at least the image width and offset to at least half of it, so the image is
            // centred on the edge.
            if (IsTouchStatus)
            {
                int target = GetResizeTargetIndex(false, sheet);
                // Only the range holding the current resize target, from GetResizeTargetIndex,
                // gets the touch gripper. The early return skips the selection step.
                if (first.Index <= target && last.Index >= target)
                {
                    Image bitmap = FarPoint.Win.DPISupporting.DPIUtils.GetBitmap(typeof(SpreadView).Assembly, "FarPoint.Win.Spread.SpreadResources.ResizeGripperHor.png", spreadControl.BaseZoomFactor);
                    size = Math.Max(size, bitmap.Width);
                    offset = Math.Max(offset, bitmap.Width / 2);
                    touchGrip = true;
                    bitmap.Dispose();
                    bitmap = null;
                    return;
                }
            }
            else if (sheet.SelectionModel.Count > 0)
            {
                // The loop body runs once per selected range, and each run stores 2. So
                // selectionState ends as 2 whenever the selection model holds at least one range.
                foreach (CellRange item in sheet.SelectionModel)
                {
                    selectionState = 2;
                }
            }
        }

        /// <summary>
        /// Single-band form of GetRowResizeBoundsCore.
        /// </summary>
        private void GetRowResizeBounds(BandRange band, ref int offset, ref int size, SheetView sheet, ref bool touchGrip, ref int selectionState)
        {
            GetRowResizeBoundsCore(band, band, ref offset, ref size, sheet, ref touchGrip, ref selectionState);
        }

        /// <summary>
        /// Row counterpart of GetColumnResizeBoundsCore. It tests band Count instead of width, uses
        /// HitTestHeight, and uses the vertical gripper image's height.
        /// </summary>
        private void GetRowResizeBoundsCore(BandRange first, BandRange last, ref int offset, ref int size, SheetView sheet, ref bool touchGrip, ref int selectionState)
        {
            if (ResizeZeroIndicator == ResizeZeroIndicator.Enhanced && (first.Count == 0 || last.Count == 0))
            {
                offset = Math.Max(HitTestHeight, offset);
                size = Math.Max(2 * HitTestHeight, size);
            }
            if (IsTouchStatus)
            {
                int target = GetResizeTargetIndex(true, sheet);
                if (first.Origin <= target && last.Origin >= target)
                {
                    Image bitmap = FarPoint.Win.DPISupporting.DPIUtils.GetBitmap(typeof(SpreadView).Assembly, "FarPoint.Win.Spread.SpreadResources.ResizeGripperVer.png", spreadControl.BaseZoomFactor);
                    size = Math.Max(size, bitmap.Height);
                    offset = Math.Max(offset, bitmap.Height / 2);
                    touchGrip = true;
                    bitmap.Dispose();
                    bitmap = null;
                    return;
                }
            }
            else if (sheet.SelectionModel.Count > 0)
            {
                foreach (CellRange item in sheet.SelectionModel)
                {
                    selectionState = 2;
                }
            }
        }

        /// <summary>
        /// Returns the row or column that a touch resize applies to, or -1. It prefers the cached
        /// indices. If they are unusable, it falls back to the active row in RowMode, or to the
        /// last whole-row or whole-column selection, whose far end it caches.
        /// </summary>
        private int GetResizeTargetIndex(bool forRow, SheetView sheet)
        {
            int count = sheet.SelectionModel.Count;
            if (forRow)
            {
                // In permanent edit mode, or when a valid column is cached, the cached row is
                // returned as is, unless it is past the last row. That means a negative cached
                // value passes through unchanged.
                if (EditModePermanentInternal || (cachedColumnIndex > -1 && cachedColumnIndex < sheet.ColumnCount))
                {
                    if (cachedRowIndex >= sheet.RowCount)
                        return -1;
                    return cachedRowIndex;
                }
                // In RowMode, with no selection and no editor open, the active row is the target.
                if (count == 0 && OperationMode == OperationMode.RowMode && editorControl == null && activeEditorControl == null)
                    return sheet.ActiveRowIndex;
                if (cachedRowIndex >= 0 && cachedRowIndex < sheet.RowCount)
                    return cachedRowIndex;
                // A last selection range with Column -1 covers whole rows, and its bottom row
                // becomes the target. For example, Row 5 with RowCount 3 caches and returns 7.
                if (count > 0 && sheet.SelectionModel[count - 1].Column == -1)
                {
                    cachedRowIndex = sheet.SelectionModel[count - 1].Row + sheet.SelectionModel[count - 1].RowCount - 1;
                    return cachedRowIndex;
                }
                return -1;
            }
            // For columns, any of these selection-oriented operation modes, permanent edit mode or
            // a valid cached row make the cached column the answer. It is rejected only when it is
            // past the last column.
            if (EditModePermanentInternal || OperationMode == OperationMode.RowMode || OperationMode == OperationMode.SingleSelect || OperationMode == OperationMode.MultiSelect || OperationMode == OperationMode.ExtendedSelect || (cachedRowIndex >= 0 && cachedRowIndex < sheet.RowCount))
            {
                if (cachedColumnIndex >= sheet.ColumnCount)
                    return -1;
                return cachedColumnIndex;
            }
            if (cachedColumnIndex >= 0 && cachedColumnIndex < sheet.ColumnCount)
                return cachedColumnIndex;
            // A last selection range with Row -1 covers whole columns, and its rightmost column is
            // cached and returned.
            if (count > 0 && sheet.SelectionModel[count - 1].Row == -1)
            {
                cachedColumnIndex = sheet.SelectionModel[count - 1].Column + sheet.SelectionModel[count - 1].ColumnCount - 1;
                return cachedColumnIndex;
            }
            return -1;
        }

        /// <summary>
        /// Maps a touched header boundary index to the row or column it resizes, or -1. This
        /// happens only in touch mode with no active windowless object. The target must also be
        /// sizeable on the sheet.
        /// </summary>
        private int GetResizableIndexAt(SheetView sheet, int index, bool forRow)
        {
            if (spreadControl == null || spreadControl.ActiveWindowlessObject == null)
            {
                if (IsTouchStatus)
                {
                    int target = -1;
                    // A target is looked up only in permanent edit mode, on a MultiSelect header
                    // row, or at the active pane boundary tested by IsAtFrozenBoundary.
                    if (EditModePermanentInternal || IsMultiSelectHeaderRow(index, forRow) || IsAtFrozenBoundary(index, forRow))
                    {
                        target = GetResizeTargetIndex(forRow, sheet);
                        // In permanent edit mode, the boundary index must also match a cached
                        // boundary value: cachedColumnBoundary for rows and cachedRowBoundary for
                        // columns.
                        if (target > -1 && EditModePermanentInternal)
                        {
                            if (forRow)
                            {
                                if (index != cachedColumnBoundary)
                                    return -1;
                            }
                            else if (index != cachedRowBoundary)
                                return -1;
                        }
                    }
                    if (target > -1)
                    {
                        if (!(forRow ? sheet.GetRowSizeable(target) : sheet.GetColumnSizeable(target)))
                            return -1;
                        return target;
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// True only for rows in MultiSelect mode. The index must be -1, or equal to the viewport
        /// layout's row count while the sheet has frozen trailing rows whose first index is below
        /// RowCount.
        /// </summary>
        private bool IsMultiSelectHeaderRow(int index, bool forRow)
        {
            if (forRow && OperationMode == OperationMode.MultiSelect)
            {
                SheetView sheetView = GetSheetView();
                if (index == -1 || (sheetView != null && sheetView.FrozenTrailingRowCount > 0 && sheetView.FirstFrozenTrailingRowIndex < sheetView.RowCount && index == GetViewportLayout(true).RowCount))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// True when index lies on the active row or column pane boundary. With no active pane
        /// (-1), that means the first or last boundary, 0 or the pane count. With the last pane
        /// active, the far boundary also counts. Otherwise index must equal the active pane index.
        /// For example, with 2 row panes and pane 1 active, indices 1 and 2 are true and 0 is
        /// false.
        /// </summary>
        private bool IsAtFrozenBoundary(int index, bool forRow)
        {
            GridLayout2 layout = GetViewportLayout(true);
            if (forRow)
            {
                if (GetActiveRowPaneIndex() != -1 || (index != 0 && index != layout.RowCount))
                {
                    if (GetActiveRowPaneIndex() != layout.RowCount - 1 || index != layout.RowCount)
                    {
                        return index == GetActiveRowPaneIndex();
                    }
                    return true;
                }
                return true;
            }
            if (GetActiveColumnPaneIndex() != -1 || (index != 0 && index != layout.ColumnCount))
            {
                if (GetActiveColumnPaneIndex() != layout.ColumnCount - 1 || index != layout.ColumnCount)
                {
                    return index == GetActiveColumnPaneIndex();
                }
                return true;
            }
            return true;
        }

        /// <summary>
        /// Builds the resize hit rectangle for the row band at index within a column segment,
        /// updating the hit and grip start and size. It returns false when the band's top edge lies
        /// inside a span and a visible band of that span comes before it, so no grip is shown
        /// there. The span is compared through its Column fields against band origins.
        /// </summary>
        private bool CalculateRowGripRect(bool atTop, int index, CellSpanInfo span, BandRange band, ColumnSegment segment, ref int hitStart, ref int gripStart, ref int hitSize, ref int gripSize, ref bool touchGrip, int bandCount, RowSegmentList bands, bool extendToHidden, out GrapeCity.Drawing.Rect rect)
        {
            // The default rectangle is the band itself, given by edge coordinates: segment start
            // and end horizontally, band start and end vertically.
            rect = new GrapeCity.Drawing.Rect(segment.Start, band.Start, segment.End, band.StartPlusCount);
            if (atTop)
            {
                // Inside means strictly after the span's first index and before its last. Hidden
                // zero-count bands are then skipped backwards, and the edge stays suppressed only
                // if a band at or after the span's start remains before it.
                bool insideSpan = span.Column < band.Origin && band.Origin < span.Column + span.ColumnCount - 1;
                if (insideSpan)
                {
                    int previous = index - 1;
                    while (previous > -1 && bands[previous].Origin >= span.Column && bands[previous].Count == 0)
                        previous--;
                    insideSpan = previous > -1 && span.Column <= bands[previous].Origin;
                }
                if (insideSpan)
                    return false;
                // The top grip straddles the band's top edge. With HitTestHeight 3 and band.Start
                // 100, it starts at 97 and is 6 high, or only 3 for the last band, so it stays
                // within the area.
                hitStart = (gripStart = band.Start - HitTestHeight);
                if (index < bandCount - 1)
                {
                    hitSize = (gripSize = 2 * HitTestHeight);
                }
                else
                {
                    hitSize = (gripSize = HitTestHeight);
                }
                touchGrip = false;
                rect = new GrapeCity.Drawing.Rect(segment.Start, gripStart, segment.End, gripStart + gripSize);
            }
            else
            {
                // In the body case, the grip is trimmed beside hidden bands so it does not steal
                // the hidden band's own hit area. firstVisible walks back through bands still
                // inside the span to the earliest one with nonzero height.
                int start = band.Start;
                int length = band.Count;
                int firstVisible = index;
                if (index > 0)
                {
                    for (int n = firstVisible; n >= 0 && bands[n].Origin >= span.Column; n--)
                    {
                        if (bands[n].Count != 0)
                            firstVisible = n;
                    }
                }
                bool previousHidden = firstVisible > 0 ? (bands[firstVisible - 1].Count == 0) : false;
                // A hidden band just before the first visible one moves the grip start down and
                // shrinks it by HitTestHeight. The band rectangle is trimmed too only when
                // extendToHidden is set and this band is that first visible one.
                if (previousHidden)
                {
                    hitSize = (gripSize = gripSize - HitTestHeight);
                    hitStart = (gripStart = gripStart + HitTestHeight);
                    if (extendToHidden && firstVisible == index)
                    {
                        start += HitTestHeight;
                        length -= HitTestHeight;
                    }
                }
                int hiddenCount = 1;
                bool nextHidden = false;
                int lastVisible = index;
                // lastVisible is the last nonzero band from index up to the span's last index.
                // hiddenCount then counts the zero-height bands right after it: starting at 1, it
                // grows while the next band is hidden and drops back by one when a visible band
                // stops the loop. Two hidden bands followed by a visible one give 2.
                for (int n = index; n < bandCount && bands[n].Origin <= span.LastColumn; n++)
                {
                    if (bands[n].Count != 0)
                        lastVisible = n;
                }
                while (lastVisible + hiddenCount < bandCount && (nextHidden = (bands[lastVisible + hiddenCount].Count == 0)))
                    hiddenCount++;
                if (!nextHidden)
                    hiddenCount--;
                int reach = bands[lastVisible].Origin + hiddenCount;
                // When the hidden bands after lastVisible reach the span's end, the grip's far
                // side is shortened. The band rectangle loses HitTestHeight at the bottom only if
                // this band is that last visible one.
                if (hiddenCount > 0 && reach >= span.Column + span.ColumnCount - 1)
                {
                    hitSize = (gripSize = gripSize - HitTestHeight);
                    if (lastVisible == index)
                        length -= HitTestHeight;
                }
                rect = new GrapeCity.Drawing.Rect(segment.Start, start, segment.End, start + length);
            }
            return true;
        }


        /// <summary>
        /// Column counterpart of CalculateRowGripRect. It compares segment indices with the span's
        /// Row fields and uses HitTestWidth. When reversed is set, the trimming for hidden
        /// neighbours swaps ends: a hidden previous segment shortens the far end, and hidden
        /// following segments move the start.
        /// </summary>
        private bool CalculateColumnGripRect(bool atLeft, int index, CellSpanInfo span, ColumnSegment segment, BandRange band, ref int hitStart, ref int gripStart, ref int hitSize, ref int gripSize, ref bool touchGrip, int segmentCount, ColumnSegmentList segments, bool reversed, bool extendToHidden, out GrapeCity.Drawing.Rect rect)
        {
            rect = new GrapeCity.Drawing.Rect(segment.Start, band.Start, segment.End, band.StartPlusCount);
            if (atLeft)
            {
                // As with rows, a left edge strictly inside a span is suppressed when a visible
                // segment of the same span comes before it, after hidden zero-width segments are
                // skipped.
                bool insideSpan = span.Row < segment.Index && segment.Index < span.Row + span.RowCount - 1;
                if (insideSpan)
                {
                    int previous = index - 1;
                    while (previous > -1 && segments[previous].Index >= span.Row && segments[previous].Width == 0)
                        previous--;
                    insideSpan = previous > -1 && span.Row <= segments[previous].Index;
                }
                if (insideSpan)
                    return false;
                // The left grip straddles the segment's left edge: HitTestWidth on each side, or
                // only inward for the last segment.
                hitStart = (gripStart = segment.Start - HitTestWidth);
                if (index < segmentCount - 1)
                {
                    hitSize = (gripSize = 2 * HitTestWidth);
                }
                else
                {
                    hitSize = (gripSize = HitTestWidth);
                }
                touchGrip = false;
                rect = new GrapeCity.Drawing.Rect(gripStart, band.Start, gripStart + gripSize, band.StartPlusCount);
            }
            else
            {
                int start = segment.Start;
                int length = segment.Width;
                int firstVisible = index;
                if (index > 0)
                {
                    for (int position = firstVisible; position >= 0 && segments[position].Index >= span.Row; position--)
                    {
                        if (segments[position].Width != 0)
                            firstVisible = position;
                    }
                }
                bool previousHidden = firstVisible > 0 ? (segments[firstVisible - 1].Width == 0) : false;
                if (previousHidden)
                {
                    // In reversed order, a hidden previous segment only shrinks the grip and the
                    // segment's length. The start stays put, and extendToHidden is not checked
                    // here.
                    if (reversed)
                    {
                        hitSize = (gripSize = gripSize - HitTestWidth);
                        if (firstVisible == index)
                        {
                            length -= HitTestWidth;
                        }
                    }
                    else
                    {
                        hitSize = (gripSize = gripSize - HitTestWidth);
                        hitStart = (gripStart = gripStart + HitTestWidth);
                        if (extendToHidden && firstVisible == index)
                        {
                            start += HitTestWidth;
                            length -= HitTestWidth;
                        }
                    }
                }
                int hiddenCount = 1;
                bool nextHidden = false;
                int lastVisible = index;
                for (int position = index; position < segmentCount && segments[position].Index <= span.LastRow; position++)
                {
                    if (segments[position].Width != 0)
                        lastVisible = position;
                }
                // Counts hidden segments after lastVisible the same way as the row version. A
                // count that reaches the span's last index trims the grip on the side that
                // reversed selects.
                while (lastVisible + hiddenCount < segmentCount && (nextHidden = (segments[lastVisible + hiddenCount].Width == 0)))
                    hiddenCount++;
                if (!nextHidden)
                    hiddenCount--;
                int reach = segments[lastVisible].Index + hiddenCount;
                if (hiddenCount > 0 && reach >= span.Row + span.RowCount - 1)
                {
                    if (reversed)
                    {
                        hitSize = (gripSize = gripSize - HitTestWidth);
                        hitStart = (gripStart = gripStart + HitTestWidth);
                        if (lastVisible == index)
                        {
                            start += HitTestWidth;
                            length -= HitTestWidth;
                        }
                    }
                    else
                    {
                        hitSize = (gripSize = gripSize - HitTestWidth);
                        if (lastVisible == index)
                            length -= HitTestWidth;
                    }
                }
                rect = new GrapeCity.Drawing.Rect(start, band.Start, start + length, band.StartPlusCount);
            }
            return true;
        }

        /// <summary>
        /// Adjusts a row grip's start and size in place. A top grip is widened around the edge; a
        /// body grip is trimmed by HitTestHeight next to a hidden previous or next band. A body
        /// grip of zero or negative size is left alone.
        /// </summary>
        private void AdjustRowGripBounds(bool atTop, int index, int row, int bandCount, RowSegmentList bands, ref int start, ref int size)
        {
            if (atTop)
            {
                // Same straddle as CalculateRowGripRect: up by HitTestHeight, with size growing by
                // 2·HitTestHeight, or by one HitTestHeight on the last band.
                start -= HitTestHeight;
                if (index < bandCount - 1)
                {
                    size += 2 * HitTestHeight;
                }
                else
                {
                    size += HitTestHeight;
                }
            }
            else if (size > 0)
            {
                bool previousHidden = false;
                // The first band of a pane has no previous band in the list. With enhanced
                // borders, the previous sheet row is checked directly, skipping pinned rows when
                // they are available.
                if (index == 0)
                {
                    if (spreadControl.UsesEnhancedBorders())
                    {
                        SheetView sheetView = GetSheetView();
                        // The first trailing frozen row is not checked when trailing rows stick to
                        // the edge. With 10 rows and 2 frozen trailing rows, that is row 8.
                        if (!sheetView.IsTrailingRowStickToEdge() || row != Math.Max(0, sheetView.RowCount - sheetView.FrozenTrailingRowCount))
                        {
                            int previousRow = IsPinnedRowAvailable() ? PreviousNonPinnedIndex(row, sheetView.FrozenRowCount, GetViewportLayout(true).ColumnBands) : row - 1;
                            if (previousRow >= 0 && sheetView.GetRowHeight(previousRow) == 0)
                                previousHidden = true;
                        }
                    }
                }
                else
                    previousHidden = (bands[index - 1].Count == 0);
                if (previousHidden)
                {
                    size -= HitTestHeight;
                    start += HitTestHeight;
                }
                // A hidden next band also shrinks the grip by HitTestHeight, from the bottom.
                if (index < bandCount - 1 && bands[index + 1].Count == 0)
                    size -= HitTestHeight;
            }
        }

        /// <summary>
        /// Column counterpart of AdjustRowGripBounds, using HitTestWidth and the column-side
        /// pinned, frozen and enhanced-border checks. When reversed is set, a hidden previous
        /// column only shrinks the grip, and a hidden next column both shrinks it and moves its
        /// start.
        /// </summary>
        private void AdjustColumnGripBounds(bool atLeft, int index, int column, int segmentCount, ColumnSegmentList segments, ref int start, ref int size, bool reversed)
        {
            if (atLeft)
            {
                start -= HitTestWidth;
                if (index < segmentCount - 1)
                {
                    size += 2 * HitTestWidth;
                }
                else
                {
                    size += HitTestWidth;
                }
            }
            else
            {
                if (size <= 0)
                    return;
                bool previousHidden = false;
                if (index == 0)
                {
                    if (spreadControl.UsesEnhancedBorders())
                    {
                        SheetView sheetView = GetSheetView();
                        if (!sheetView.IsTrailingColumnStickToEdge() || column != Math.Max(0, sheetView.ColumnCount - sheetView.FrozenTrailingColumnCount))
                        {
                            int previousColumn = IsPinnedColumnAvailable() ? PreviousNonPinnedIndex(column, sheetView.FrozenColumnCount, GetViewportLayout(true).RowBands) : column - 1;
                            if (previousColumn >= 0 && sheetView.GetColumnWidth(previousColumn) == 0)
                                previousHidden = true;
                        }
                    }
                }
                else
                    previousHidden = (segments[index - 1].Width == 0);
                if (previousHidden)
                {
                    if (reversed)
                    {
                        size -= HitTestWidth;
                    }
                    else
                    {
                        size -= HitTestWidth;
                        start += HitTestWidth;
                    }
                }
                // Past this point the next segment exists and is hidden, so the grip is trimmed on
                // the side facing it.
                if (index >= segmentCount - 1 || segments[index + 1].Width != 0)
                    return;
                if (reversed)
                {
                    size -= HitTestWidth;
                    start += HitTestWidth;
                }
                else
                    size -= HitTestWidth;
            }
        }

        /// <summary>
        /// Decides whether a row grip is shown. hiddenGrip is set, and never cleared, when this
        /// band has zero height and is either the last band or followed by a visible one. The grip
        /// shows when enabled and not a hidden grip, or whenever bounds has zero height.
        /// </summary>
        private bool ShouldShowRowGrip(BandRange band, bool enabled, int bandCount, RowSegmentList bands, int index, ref bool hiddenGrip, Rectangle bounds)
        {
            if (band.Count == 0 && (index < bandCount - 1 && bands[index + 1].Count > 0 || index == bandCount - 1))
            {
                hiddenGrip = true;
            }
            if ((enabled && !hiddenGrip) || bounds.Height == 0)
                return true;
            return false;
        }

        /// <summary>
        /// Same test as ShouldShowRowGrip for column segments, using width in place of band count
        /// and bounds width in place of height.
        /// </summary>
        private bool ShouldShowColumnGrip(ColumnSegment segment, bool enabled, int segmentCount, ColumnSegmentList segments, int index, ref bool hiddenGrip, Rectangle bounds)
        {
            if (segment.Width == 0 && (index < segmentCount - 1 && segments[index + 1].Width > 0 || index == segmentCount - 1))
            {
                hiddenGrip = true;
            }
            if ((enabled && !hiddenGrip) || bounds.Width == 0)
                return true;
            return false;
        }
    }
}
