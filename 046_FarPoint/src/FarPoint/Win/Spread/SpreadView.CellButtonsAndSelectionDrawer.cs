/*
 * Paints the overlays that depend on the current selection: the highlight on column header cells
 * above selected columns, the drag-fill button, and the table corner marks, table drop-downs and
 * auto-filter drop-downs with their sort state. It also decides whether cell buttons appear for a
 * given cell. A group of small predicates reads the operation mode, whether the owner has focus,
 * RetainSelectionBlock and the owner's active windowless object. PaintCellAt passes their results,
 * together with the row and column segment lists of one pane, to PaintCellGrid. The other paint
 * methods take pane indices, fetch that pane's segment lists and map sheet row and column indexes
 * to pixel bounds through them. PaintColumnSelectionHeader saves the graphics clip and restores it
 * before returning, and PaintDragFillButton always clears the showDragFillButton field at its end.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.Serialization;
using FarPoint.Win.Spread.DrawingSpace;
using GrapeCity.Spreadsheet;
using WindowsGraphics = GrapeCity.Native.WindowsGraphics;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Represents the actual rectangular area in which characters, ralraNo and objects are displayed.
    /// </summary>
    public partial class SpreadView : ISerializable, System.IDisposable, global::IPageLayoutMetrics
    {
        #region focus drawer
        /// <summary>
        /// Highlights header cells above the selected columns inside the column pane given by
        /// invisibleColumn, which is a pane index. For each selection, an overlapping merged cell
        /// replaces the range. A range whose Column is -1 is expanded to every column, and its ends
        /// are moved onto visible columns. The pixel x and width then come from the pane's first
        /// and last segments, or from FindFrom/FindTo when the selection starts or ends inside the
        /// pane. Each rectangle is painted through the active skin palette.
        /// </summary>
        private void PaintColumnSelectionHeader(global::SpreadCellPainter paintEvent, int invisibleColumn)
        {
            SheetView activeSheetView = GetSheetView();
            bool flag = CanPaintSelectionBlock();
            // Nothing is painted when any of these holds: there is no sheet; header painting is
            // off; there is no skin palette; the mode is ReadOnly; the selection block may not be
            // painted; another sheet is being edited; or the Protect legacy flag is clear and the
            // worksheet does not allow selecting locked cells.
            if (activeSheetView == null || !this.spreadControl.PaintSelectionHeader || this.spreadControl.ActiveSkinPalette == null || activeSheetView.OperationModeInternal == OperationMode.ReadOnly || !flag || (this.EditingSheetViewIndex != -1 && this.EditingSheetViewIndex != this.ActiveSheetIndex) || (((activeSheetView.RalraNo.LegacyBehaviors & LegacyBehaviors.Protect) == 0) && !IsSheetUnlockedFor(activeSheetView.Worksheet, WorksheetLocks.SelectLockedCells)))
            {
                return;
            }
            Graphics g = paintEvent.Graphics;
            // Only the first row segment is used (row at the next use), and it supplies the
            // vertical position and height of every highlight rectangle.
            global::RowSegmentList rowCollection = GetRowResizePanes(true);
            global::ColumnSegmentList columnCollection = GetColumnPane(invisibleColumn, true);
            int rowCollectionCount = rowCollection.Count;
            int columnCollectionCount = columnCollection.Count;
            // Returning here, before the clip is changed, means no restore is needed on this path.
            if (rowCollectionCount <= 0 || columnCollectionCount <= 0)
            {
                return;
            }
            // Graphics.Clip returns a separate Region, so the saved copy can be put back with
            // SetClip and must be disposed afterwards.
            Region oldClip = g.Clip;
            // The clip covers the pane's columns and the header band, starting one pixel above the
            // band and one pixel taller, so highlights cannot spill into neighbouring panes.
            Rectangle rectangle = new Rectangle(GetColumnPaneX(invisibleColumn), GetColumnHeaderBandWidth() - 1, GetColumnPaneWidthAt(invisibleColumn), GetColumnHeaderTotalHeight() + 1);
            g.IntersectClip(rectangle);
            global::IContentPainter activeSkin = this.spreadControl.ActiveSkinPalette;
            global::BandRange row = rowCollection[0];
            Model.CellRange[] selections = activeSheetView.GetSelections();
            int num = selections.Length;
            // With no selection, the active cell is treated as a 1x1 selection so that its column
            // header is still highlighted.
            if (num == 0)
            {
                selections = new Model.CellRange[] { new Model.CellRange(activeSheetView.ActiveRowIndex, activeSheetView.ActiveColumnIndex, 1, 1) };
            }
            GrapeCity.Spreadsheet.Win.SpreadWinLayoutManager layoutManager = activeSheetView.Worksheet.Layout;
            global::ColumnSegment item;
            global::ColumnSegment item2;
            int bottomRow = 0;
            bool lastRowVisible = false;
            // lastRowVisible is true only when there are no frozen trailing rows, the bottom row
            // of the last row pane is the sheet's last row, and that pane's last segment starts on
            // that row. It gates selections whose Row is -1 further down.
            if (activeSheetView.FrozenTrailingRowCount == 0)
            {
                // Pane indices run from 0, so the last row pane is the count minus one.
                int lastPane = GetActiveSheetRowPaneCount() - 1;
                bottomRow = GetViewportBottomRow(lastPane);
                if (bottomRow == activeSheetView.RowCount - 1)
                {
                    global::RowSegmentList rowCollection2 = GetRowPane(lastPane, true);
                    if (rowCollection2.Count > 0)
                    {
                        global::BandRange row3 = rowCollection2[rowCollection2.Count - 1];
                        if (row3.Origin == bottomRow)
                        {
                            lastRowVisible = true;
                        }
                    }
                }
            }
            for (int j = 0; j < selections.Length; j++)
            {
                // The first and last segments are reloaded on every pass because the branches
                // below overwrite item and item2 with FindFrom/FindTo results for the previous
                // selection.
                item = columnCollection[0];
                item2 = columnCollection[columnCollectionCount - 1];
                Model.CellRange range = selections[j];
                // The layout is cast to its base LayoutManager type to call FindOverlapMergedCell;
                // an empty Reference means no merged cell overlaps the range.
                Reference mergedCellRange = ((GrapeCity.Spreadsheet.LayoutManager)layoutManager).FindOverlapMergedCell(range.Row, range.Column, range.Row2, range.Column2);
                if (!mergedCellRange.IsEmpty())
                {
                    range = new Model.CellRange(mergedCellRange);
                }
                int columnIdx = range.Column;
                int lastColumnIdx = range.Column2;
                // Column -1 marks a range that spans all columns, so it is turned into
                // 0..ColumnCount-1 before it is mapped to visible columns.
                if (columnIdx == -1)
                {
                    columnIdx = 0;
                    lastColumnIdx = activeSheetView.ColumnCount - 1;
                }
                // The start goes to GetVisibleColumn and the end to FindPreviousVisibleColumn; if
                // the start then lies past the end, the range has no visible column and is
                // skipped.
                columnIdx = GetVisibleColumn(columnIdx, false, false);
                lastColumnIdx = FindPreviousVisibleColumn(lastColumnIdx, false, false);
                if (columnIdx > lastColumnIdx)
                {
                    continue;
                }
                // A range with Row -1 is only highlighted while the sheet's last row is visible in
                // the last row pane, as worked out above.
                if (range.Row == -1 && !lastRowVisible)
                {
                    continue;
                }
                // Overlap test against the pane. For example, if the pane shows columns 5..12 and
                // the selection is 3..7, drawing starts at the pane's first segment (column 5) and
                // FindTo(7) trims the end.
                if (columnIdx <= item2.Index && lastColumnIdx >= item.Index && columnIdx <= lastColumnIdx)
                {
                    // When the range spans all columns, no search is done and the full span of the
                    // pane's segments is painted.
                    bool wholeColumns = range.Column == -1;
                    int x;
                    int width;
                    int firstIndex = 0;
                    int lastIndex = columnCollectionCount - 1;
                    Rectangle bounds;
                    // In right-to-left layout, later columns sit to the left, so x comes from the
                    // trailing segment and the width runs to the right edge of the leading
                    // segment; the left-to-right branch mirrors this.
                    if (paintEvent.RightToLeft)
                    {
                        int lastOrigin = item2.Index;
                        x = item2.Start;
                        if (!wholeColumns && lastColumnIdx < lastOrigin)
                        {
                            // FindTo returns the segment for the last selected column and puts its
                            // list position in lastIndex. If no segment is found, or it lies
                            // before the start, the selection has nothing in this pane.
                            item2 = columnCollection.FindTo(lastColumnIdx, out lastIndex);
                            if (item2 == null || item2.Index < columnIdx)
                            {
                                continue;
                            }
                            x = item2.Start;
                        }
                        int firstOrigin = item.Index;
                        width = item.Start + item.Width - x;
                        if (!wholeColumns && firstOrigin < columnIdx)
                        {
                            // FindFrom returns the segment for the first selected column and its
                            // list position in firstIndex, which the zero-width checks below use
                            // to look at neighbouring segments.
                            item = columnCollection.FindFrom(columnIdx, out firstIndex);
                            if (item == null || item.Index > lastColumnIdx)
                            {
                                continue;
                            }
                            width = item.Start + item.Width - x;
                        }
                    }
                    else
                    {
                        int firstOrigin = item.Index;
                        x = item.Start;
                        if (!wholeColumns && firstOrigin < columnIdx)
                        {
                            // The left edge moves to the first selected column when that column
                            // lies to the right of the pane's first column.
                            item = columnCollection.FindFrom(columnIdx, out firstIndex);
                            if (item == null || item.Index > lastColumnIdx)
                            {
                                continue;
                            }
                            x = item.Start;
                        }
                        int lastOrigin = item2.Index;
                        width = item2.Start + item2.Width - x;
                        if (!wholeColumns && lastColumnIdx < lastOrigin)
                        {
                            // The right edge is cut back to the last selected column when that
                            // column lies before the pane's last column.
                            item2 = columnCollection.FindTo(lastColumnIdx, out lastIndex);
                            if (item2 == null || item2.Index < columnIdx)
                            {
                                continue;
                            }
                            width = item2.Start + item2.Width - x;
                        }
                    }
                    // With the Enhanced indicator, the edges shift by HitTestWidth next to
                    // zero-width columns. A zero-width first column followed by a visible one, or
                    // at the pane's end, grows the rectangle. A zero-width column just before a
                    // visible first column shrinks it. A zero-width column just after a visible
                    // last column trims the other edge.
                    if (this.ResizeZeroIndicator == ResizeZeroIndicator.Enhanced)
                    {
                        if (item.Width == 0)
                        {
                            if (firstIndex < columnCollectionCount - 1 && columnCollection[firstIndex + 1].Width > 0 || firstIndex == columnCollectionCount - 1)
                            {
                                if (paintEvent.RightToLeft)
                                {
                                    width += HitTestWidth;
                                }
                                else
                                {
                                    // Left-to-right example: x 100 and width 50, with HitTestWidth
                                    // 3, become x 97 and width 53, so the highlight reaches over
                                    // the hidden column's grip.
                                    x -= HitTestWidth;
                                    width += HitTestWidth;
                                }
                            }
                        }
                        else if (firstIndex > 0 && columnCollection[firstIndex - 1].Width == 0)
                        {
                            if (paintEvent.RightToLeft)
                            {
                                width -= HitTestWidth;
                            }
                            else
                            {
                                // Left-to-right example: x 100 and width 50 become x 103 and width
                                // 47 when the column before the selection has zero width.
                                x += HitTestWidth;
                                width -= HitTestWidth;
                            }
                        }
                        if (item2.Width > 0 && lastIndex < columnCollectionCount - 1 && columnCollection[lastIndex + 1].Width == 0)
                        {
                            if (paintEvent.RightToLeft)
                            {
                                width -= HitTestWidth;
                                x += HitTestWidth;
                            }
                            else
                            {
                                width -= HitTestWidth;
                            }
                        }
                    }
                    // row.Count serves as the pixel height, in the same way the filter code below
                    // uses a row segment's Count as cell height.
                    bounds = new Rectangle(x, row.Start, width, row.Count);
                    activeSkin.PaintCellContent(paintEvent, bounds, global::Shape2.Shape1);
                }
            }
            // Restores the clip saved at the start and releases the saved region; the loop's
            // continue statements all lead here.
            g.SetClip(oldClip, CombineMode.Replace);
            oldClip.Dispose();
        }

        /// <summary>
        /// Uses the view returned by GetSheetView; callers that already hold a view use
        /// ShouldDrawPrimaryButtonAt.
        /// </summary>
        internal bool ShouldDrawPrimaryButton(int nVisualRow, int nVisualColumn)
        {
            SheetView view = GetSheetView();

            return ShouldDrawPrimaryButtonAt(view, nVisualRow, nVisualColumn);
        }

        /// <summary>
        /// Returns true when drawModes equals Always or has the AlwaysPrimaryButton flag. Otherwise
        /// it returns true when the CurrentCell flag is set and the cell is the active cell, or
        /// when CurrentColumn matches the active column, or when CurrentRow matches the active row.
        /// A null view gives false. Example: with drawModes CurrentRow and active row 4, (4, 9)
        /// gives true and (5, 2) gives false.
        /// </summary>
        internal bool ShouldDrawPrimaryButtonAt(SheetView view, int nVisualRow, int nVisualColumn)
        {
            bool result = false;

            if (view == null)
                return result;

            // Always is compared for equality, while the other modes are tested as bit flags.
            if (drawModes != ButtonDrawModes.Always && (drawModes & ButtonDrawModes.AlwaysPrimaryButton) == 0)
            {
                if ((drawModes & ButtonDrawModes.CurrentCell) == 0 || nVisualRow != view.ActiveRowIndex || nVisualColumn != view.ActiveColumnIndex)
                {
                    if ((drawModes & ButtonDrawModes.CurrentColumn) == 0 || nVisualColumn != view.ActiveColumnIndex)
                    {
                        if ((drawModes & ButtonDrawModes.CurrentRow) == 0 || nVisualRow != view.ActiveRowIndex)
                        {
                            return result;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Same as ShouldDrawPrimaryButton, for the secondary button.
        /// </summary>
        internal bool ShouldDrawSecondaryButton(int nVisualRow, int nVisualColumn)
        {
            SheetView view = GetSheetView();

            return ShouldDrawSecondaryButtonAt(view, nVisualRow, nVisualColumn);
        }

        /// <summary>
        /// Same decision as ShouldDrawPrimaryButtonAt, except that the flag that forces drawing
        /// everywhere is AlwaysSecondaryButton.
        /// </summary>
        internal bool ShouldDrawSecondaryButtonAt(SheetView view, int nVisualRow, int nVisualColumn)
        {
            bool result = false;

            if (view == null)
                return result;

            if (drawModes != ButtonDrawModes.Always && (drawModes & ButtonDrawModes.AlwaysSecondaryButton) == 0)
            {
                if ((drawModes & ButtonDrawModes.CurrentCell) == 0 || nVisualRow != view.ActiveRowIndex || nVisualColumn != view.ActiveColumnIndex)
                {
                    if ((drawModes & ButtonDrawModes.CurrentColumn) == 0 || nVisualColumn != view.ActiveColumnIndex)
                    {
                        if ((drawModes & ButtonDrawModes.CurrentRow) == 0 || nVisualRow != view.ActiveRowIndex)
                        {
                            return result;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Same as ShouldDrawPrimaryButton, for edit buttons.
        /// </summary>
        internal bool ShouldDrawEditButton(int nVisualRow, int nVisualColumn)
        {
            SheetView view = GetSheetView();

            return ShouldDrawEditButtonAt(view, nVisualRow, nVisualColumn);
        }

        /// <summary>
        /// Same decision as ShouldDrawPrimaryButtonAt, except that the flag that forces drawing
        /// everywhere is AlwaysEditButtons.
        /// </summary>
        internal bool ShouldDrawEditButtonAt(SheetView view, int nVisualRow, int nVisualColumn)
        {
            bool result = false;

            if (view == null)
                return result;

            if (drawModes != ButtonDrawModes.Always && (drawModes & ButtonDrawModes.AlwaysEditButtons) == 0)
            {
                if ((drawModes & ButtonDrawModes.CurrentCell) == 0 || nVisualRow != view.ActiveRowIndex || nVisualColumn != view.ActiveColumnIndex)
                {
                    if ((drawModes & ButtonDrawModes.CurrentColumn) == 0 || nVisualColumn != view.ActiveColumnIndex)
                    {
                        if ((drawModes & ButtonDrawModes.CurrentRow) == 0 || nVisualRow != view.ActiveRowIndex)
                        {
                            return result;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// True for the SingleSelect, MultiSelect and ExtendedSelect modes when the sheet is not in
        /// design mode. It reads this view's OperationMode property, not the sheet's, and returns
        /// false when there is no sheet.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected bool IsListSelection()
        {
            SheetView sheetView = GetSheetView();

            if (sheetView == null)
                return false;

            OperationMode mode = OperationMode;
            return !sheetView.DesignMode && (mode == OperationMode.SingleSelect || mode == OperationMode.MultiSelect || mode == OperationMode.ExtendedSelect);
        }
        #endregion

        #region selection drawer
        /// <summary>
        /// Result is passed to PaintCellGrid as an active-selection flag. With no windowless object
        /// and IsSheetViewMissing true, Normal and RowMode show the selection while
        /// RetainSelectionBlock is set or the owner contains focus; every other mode gives false.
        /// An active DataValidationNote forces true.
        /// </summary>
        private bool HasActiveSelectionFocus()
        {
            if (Owner.ActiveWindowlessObject == null && IsSheetViewMissing())
            {
                switch (OperationMode)
                {
                    case OperationMode.Normal:
                        return RetainSelectionBlock || Owner.ContainsFocus;
                    case OperationMode.ReadOnly:
                        return false;
                    case OperationMode.RowMode:
                        return RetainSelectionBlock || Owner.ContainsFocus;
                    case OperationMode.SingleSelect:
                        return false;
                    case OperationMode.MultiSelect:
                        return false;
                    case OperationMode.ExtendedSelect:
                        return false;
                    default:
                        break;
                }
            }
            else if (Owner.ActiveWindowlessObject is DataValidationNote)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Stricter than CanPaintSelectionBlock: this view must also be the control's ActiveView2,
        /// and only the Normal and RowMode modes, with no windowless object, can return true.
        /// </summary>
        private bool ShouldShowSelectionBlock()
        {
            if (spreadControl.ActiveView2 != this || HasSheetView())
            {
                return false;
            }
            Worksheet sheet = ((Workbook)Owner.Workbook).ActiveSheet;
            // A missing active sheet, or any selected drawing object, hides the cell selection
            // block.
            if (sheet == null || sheet.Drawing.ContainsSelectedDrawingObjects)
            {
                return false;
            }
            if (Owner.ActiveWindowlessObject == null)
            {
                OperationMode mode = OperationMode;
                if (mode == OperationMode.Normal || mode == OperationMode.RowMode)
                {
                    return RetainSelectionBlock || Owner.ContainsFocus;
                }
            }
            return false;
        }

        /// <summary>
        /// True only for the list-selection modes while no windowless object is active. Unlike
        /// IsListSelection, it does not check design mode or whether a sheet exists.
        /// </summary>
        private bool IsSelectionModeActive()
        {
            if (Owner.ActiveWindowlessObject == null)
            {
                switch (OperationMode)
                {
                    case OperationMode.Normal:
                        return false;
                    case OperationMode.ReadOnly:
                        return false;
                    case OperationMode.RowMode:
                        return false;
                    case OperationMode.SingleSelect:
                        return true;
                    case OperationMode.MultiSelect:
                        return true;
                    case OperationMode.ExtendedSelect:
                        return true;
                    default:
                        break;
                }
            }
            return false;
        }

        /// <summary>
        /// Used as PaintCellGrid's focused-selection flag. The list-selection modes report focus
        /// only while the owner contains focus; Normal, ReadOnly and RowMode always give false
        /// here.
        /// </summary>
        private bool HasFocusedSelectionMode()
        {
            if (Owner.ActiveWindowlessObject == null && IsSheetViewMissing())
            {
                switch (OperationMode)
                {
                    case OperationMode.Normal:
                        return false;
                    case OperationMode.ReadOnly:
                        return false;
                    case OperationMode.RowMode:
                        return false;
                    case OperationMode.SingleSelect:
                        return Owner.ContainsFocus;
                    case OperationMode.MultiSelect:
                        return Owner.ContainsFocus;
                    case OperationMode.ExtendedSelect:
                        return Owner.ContainsFocus;
                    default:
                        break;
                }
            }
            return false;
        }
        /// <summary>
        /// The fill handle is hidden while a modeless form is showing. With no windowless object it
        /// follows the owner's focus, and an active DataValidationNote keeps it visible.
        /// </summary>
        private bool CanShowFillHandle()
        {
            if (IsModelessFormShowing)
            { return false; }
            if (Owner.ActiveWindowlessObject == null)
            {
                return Owner.ContainsFocus;
            }
            else if (Owner.ActiveWindowlessObject is DataValidationNote)
                return true;
            return false;
        }

        /// <summary>
        /// Shared by PaintColumnSelectionHeader and PaintCellAt. It does not check the operation
        /// mode or ActiveView2. Whether there is a sheet and whether drawing objects are selected
        /// are checked as in ShouldShowSelectionBlock; then the result follows focus or
        /// RetainSelectionBlock, or is true for an active DataValidationNote.
        /// </summary>
        private bool CanPaintSelectionBlock()
        {
            if (HasSheetView())
            {
                return false;
            }
            Worksheet sheet = ((Workbook)Owner.Workbook).ActiveSheet;
            if (sheet == null || sheet.Drawing.ContainsSelectedDrawingObjects)
            {
                return false;
            }
            if (Owner.ActiveWindowlessObject == null)
            { return RetainSelectionBlock || Owner.ContainsFocus; }
            else if (Owner.ActiveWindowlessObject is DataValidationNote)
                return true;
            return false;
        }

        /// <summary>
        /// Runs for the cell stored in BaseRow/BaseColumn. When drag fill is armed, undo is
        /// allowed, fill is not suppressed and the fill range belongs to the current sheet, the
        /// button is enabled if the cell is the range's start cell and the button's bounds touch
        /// the widened clip. It is then drawn from a cached bitmap, and the flag is cleared for the
        /// next call.
        /// </summary>
        private void PaintDragFillButton(global::SpreadCellPainter paintEvent)
        {
            Graphics g = paintEvent.Graphics;
            global::FillRange fillRange = GetActiveDragFill();
            RalraNo owner = Owner;
            int row = paintEvent.BaseRow;
            int column = paintEvent.BaseColumn;
            SheetView sheetView = paintEvent.SourceSheetView;
            GridLine verticalGridLine = sheetView.VerticalGridLine;
            GridLine horizontalGridLine = sheetView.HorizontalGridLine;
            global::GridLayout2 layout = GetViewportLayout(true);
            int gridLineWidth = 0;
            int gridLineHeight = 0;
            int focusBorderWidth = 0;
            int focusBorderHeight = 0;
            // Fetches the grid line and focus border sizes; ComputeBorderSizes turns them into the
            // three margins used to widen the clip.
            GetGridLineSizes(sheetView, verticalGridLine, horizontalGridLine, out focusBorderWidth, out gridLineWidth, out gridLineHeight, out focusBorderHeight);
            int num5 = 0;
            int num6 = 0;
            int num7 = 0;
            ComputeBorderSizes(gridLineWidth, gridLineHeight, focusBorderHeight, out num5, out num6, out num7);
            Rectangle rectangle = new Rectangle(layout.GetColumnStart(column), layout.GetRowStart(row), layout.GetColumnSize(column), layout.GetRowSize(row));
            Rectangle rectangle2 = Rectangle.Truncate(g.ClipBounds);
            // Widens the clip by the border margins. Example: clip (10, 20, 100, 50) with num5 1,
            // num6 2 and num7 1 becomes (8, 20, 103, 51), so a button at the cell's edge still
            // counts as intersecting.
            Rectangle rectangle3 = new Rectangle(rectangle2.X - num6, rectangle2.Y, rectangle2.Width + num5 + num6, rectangle2.Height + num7);
            if (this.dragFillArmed && this.AllowUndoInternal && !this.dragFillSuppressed && (fillRange != null) && ((object)fillRange.Sheet == (object)GetSheetView()))
            {
                // && binds before ||. The start cell matches, or, when the range starts at row -1
                // or column -1, row 0 or column 0 stands in for it.
                if ((row == fillRange.StartRow && column == fillRange.StartColumn) || (fillRange.StartRow == -1 && row == 0 || fillRange.StartColumn == -1 && column == 0))
                {
                    // The intersection test always uses the bounds for the active state, whatever
                    // the range's current IsActive value.
                    Rectangle rectangle4 = GetDragFillBounds(fillRange, true);
                    if (rectangle3.IntersectsWith(rectangle4))
                    {
                        this.showDragFillButton = true;
                    }
                }
            }
            // The button is also hidden while any filter is applied on the fill range's sheet, and
            // showDragFillButton must already be true, either from the check above or from earlier
            // code.
            if (CanShowFillHandle() && !dragFillSuppressed && (fillRange != null && showDragFillButton && !fillRange.Sheet.IsAnyFilterApplied))
            {
                Bitmap image = null;
                if (fillRange.IsActive)
                {
                    // Each bitmap is loaded from the assembly's embedded resources at
                    // OwnerScaleDimension on first use and kept in its field for later paints.
                    if (dragFillActiveImage == null)
                        dragFillActiveImage = FarPoint.Win.DPISupporting.DPIUtils.GetBitmap(typeof(SpreadView).Assembly, "FarPoint.Win.Spread.SpreadResources.DragFillButton_Active.png", OwnerScaleDimension);
                    image = dragFillActiveImage;
                }
                else
                {
                    if (dragFillNormalImage == null)
                        dragFillNormalImage = FarPoint.Win.DPISupporting.DPIUtils.GetBitmap(typeof(SpreadView).Assembly, "FarPoint.Win.Spread.SpreadResources.DragFillButton_Normal.png", OwnerScaleDimension);
                    image = dragFillNormalImage;
                }
                // The drawing position uses bounds that match the range's current active state.
                Rectangle rectangle5 = GetDragFillBounds(fillRange, fillRange.IsActive);
                g.DrawImage(image, rectangle5.X, rectangle5.Y);
            }
            // Cleared unconditionally, so the button only appears on a paint pass where it is
            // switched on again.
            showDragFillButton = false;
        }

        /// <summary>
        /// Paints cells into the caller's layouts and clip rectangle instead of the pane caches.
        /// The selection and focus flags are false, the pane indices and counts are 0, and there
        /// are no snapped columns, so no live-view pane state is involved.
        /// </summary>
        internal void PaintCellBounds(global::SpreadCellPainter paintEvent, Rectangle clipRect1, global::CellRenderContext focusRect, global::RowSegmentList visibleRows, global::ColumnSegmentList visibleColumns, global::CellLayout viewportCells, RalraNo owner, SheetView sheetView, bool paintSelections, float sizeFactor, float zoomFactorDpiIncluded, bool paintReadOnlyCellSkin)
        {
            PaintCellGrid(false, paintEvent, 0, 0, focusRect, null, null, visibleRows, visibleColumns, viewportCells, clipRect1, sheetView, paintSelections, owner, false, false, false, 0, 0, 0, 0, null, 0, owner.VisualStyles, sizeFactor, zoomFactorDpiIncluded, paintReadOnlyCellSkin, true);
        }

        /// <summary>
        /// Paints the pane at (visualRow, visualColumn). It gathers that pane's layouts and the
        /// selection predicates, records the layouts and factors on paintEvent, and hands
        /// everything to PaintCellGrid. It does nothing when there is no sheet.
        /// </summary>
        private void PaintCellAt(global::SpreadCellPainter paintEvent, int visualRow, int visualColumn, float scaleFactor, float zoomFactorDpiIncluded, bool paintReadOnlyCellSkin)
        {
            SheetView sheetView = GetSheetView();
            if (sheetView == null)
            {
                return;
            }
            WindowsGraphics windowsGraphics = paintEvent.WindowGraphics;
            Graphics g = paintEvent.Graphics;
            global::GridLayout2 viewRangeBounds = GetViewportLayout(true);
            global::RowSegmentList selectionViewRows = GetRowPane(visualRow, true);
            // Cached rows exist only for non-negative pane indices; a negative visualRow passes
            // null.
            global::RowSegmentList cachedRows = 0 <= visualRow ? GetCachedRowPane(visualRow) : null;
            global::ColumnSegmentList selectionViewColumns = GetColumnPane(visualColumn, true);
            global::CellLayout spans = GetSpanCache(visualRow, visualColumn, true);
            // No diagonal-line context is built when diagonal lines are off or the data model
            // implements Model.IGroupSupport.
            global::CellRenderContext diagonalLine = !sheetView.EnableDiagonalLine || sheetView.DataModel is Model.IGroupSupport ? null : GetDiagonalLine(visualRow);
            bool flag = IsRightToLeftLayout();
            bool flag2 = HasActiveSelectionFocus();
            bool flag3 = HasFocusedSelectionMode();
            bool flag4 = CanPaintSelectionBlock();
            int ftr = GetActiveRowPaneIndex();
            int ftrc = GetActiveColumnPaneIndex();
            int fffr = GetActiveSheetRowPaneCount();
            int fffc = GetActiveSheetColumnPaneCount();
            global::ColumnSegmentList snappedColumns = null;
            // The column list of pane -1 is fetched only for the first column pane, and null is
            // passed for every other pane.
            if (visualColumn == 0)
            {
                snappedColumns = GetColumnPane(-1, true);
            }
            int leftColumn = GetCachedLeftColumn();
            // Setting SheetSubType to None makes PaintHeaderRenderer pick the cell-area renderers
            // for this pass.
            paintEvent.SheetSubType = WorksheetSubType.None;
            paintEvent.BaseRow = visualRow;
            paintEvent.BaseColumn = visualColumn;
            paintEvent.EnableDiagonalLine = sheetView.EnableDiagonalLine;
            paintEvent.ZoomFactorIncludeDpi = scaleFactor;
            paintEvent.HeaderLayout = viewRangeBounds;
            paintEvent.RowLayout = selectionViewRows;
            paintEvent.ColumnLayout = selectionViewColumns;
            paintEvent.MergeLayout = spans;
            PaintCellGrid(true, paintEvent, visualRow, visualColumn, diagonalLine, viewRangeBounds, cachedRows, selectionViewRows, selectionViewColumns, spans, Rectangle.Empty, sheetView, flag, spreadControl, flag2, flag3, flag4, ftr, ftrc, fffr, fffc, snappedColumns, leftColumn, defaultVisualStyles, scaleFactor, zoomFactorDpiIncluded, true, paintReadOnlyCellSkin);
        }

        /// <summary>
        /// Draws filter-related buttons in one pane. For each table that intersects the visible
        /// block, it paints a corner mark on the table's last visible cell and drop-down buttons on
        /// its header row. It then paints the worksheet auto-filter's buttons, each carrying its
        /// filter and sort state.
        /// </summary>
        private void PaintFilterButtons(Graphics g, int visualRow, int visualColumn)
        {
            SheetView sheetView = GetSheetView();
            global::SpreadWorksheet2 worksheet = sheetView.Worksheet;
            Workbook book = worksheet.WorkbookImpl;
            global::RowSegmentList selectionViewRows = GetRowPane(visualRow, true);
            global::RowSegmentList cachedRows = 0 <= visualRow ? GetCachedRowPane(visualRow) : null;
            global::ColumnSegmentList selectionViewColumns = GetColumnPane(visualColumn, true);
            global::CellLayout spans = GetSpanCache(visualRow, visualColumn, true);
            int numBorderWidth = Math.Max(2, (int)(spreadControl.ActiveSkin.CornerMarkSize * ScaleDimensionX));
            if (selectionViewRows.Count > 0 && selectionViewColumns.Count > 0)
            {
                // Visible block of the pane. For example, row segments starting at rows 10..40 and
                // column segments 2..9 bound the table query and every later clamp.
                int firstRow = selectionViewRows[0].Origin;
                int firstColumn = selectionViewColumns[0].Index;
                int lastRow = selectionViewRows[selectionViewRows.Count - 1].Origin;
                int lastColumn = selectionViewColumns[selectionViewColumns.Count - 1].Index;
                GrapeCity.Spreadsheet.Table[] tables = ((Worksheet)worksheet).Tables.Query(firstRow, firstColumn, lastRow, lastColumn, true);
                // noStyle is true when the Style legacy flag is clear; it is passed to
                // CellPainter.IsLocked.
                bool noStyle = (spreadControl.LegacyBehaviors & LegacyBehaviors.Style) == 0;
                // prot selects how lock state is decided: the sheet's Protect property when the
                // Protect legacy flag is set, otherwise the worksheet's FormatColumns/FormatRows
                // locks.
                bool prot = (worksheet.WorkbookImpl.LegacyBehaviors & LegacyBehaviors.Protect) != 0;
                if (tables.Length != 0)
                {
                    global::CellSpanInfo cell;
                    int left, top, width, height;
                    IBorder border;
                    Rectangle cellRectangle;
                    int row, column;
                    BorderSides leadingSides, trailingSides;
                    for (int i = 0; i < tables.Length; i++)
                    {
                        global::TableHandle table = (global::TableHandle)(object)tables[i];
                        Reference tableRange = ((GrapeCity.Spreadsheet.Table)table).Location;
                        int column2 = tableRange.Column2;
                        int row2 = tableRange.Row2;
                        // The out values are reset for each table, so a table whose bounds are
                        // never read starts from zero instead of the previous table's cell bounds.
                        column = 0;
                        row = 0;
                        height = 0;
                        width = 0;
                        top = 0;
                        left = 0;
                        // The corner mark goes on the last visible row and column at or before the
                        // table's end. It is drawn only if that cell lies inside the visible block
                        // and not before the table's start.
                        int lastVisibleRow = FindPreviousVisibleRow(row2, false);
                        int lastVisibleColumn = FindPreviousVisibleColumn(column2, false, false);
                        if (lastVisibleRow >= Math.Max(tableRange.Row, firstRow) && lastVisibleRow <= lastRow && lastVisibleColumn >= Math.Max(tableRange.Column, firstColumn) && lastVisibleColumn <= lastColumn)
                        {
                            cell = spans.GetSpan(row2, column2);
                            GrapeCity.Spreadsheet.LayoutManager lay = worksheet.Layout;
                            if (!lay.GetRowAxisVisibility().IsFilled(tableRange.Row, row2) && !lay.GetColumnAxisVisibility().IsFilled(tableRange.Column, column2))
                            {
                                // A span entry means the cell is part of a merged block, so the
                                // bounds come from the span; otherwise they come from the row and
                                // column segments.
                                if (cell != null)
                                {
                                    ReadSpanBounds(ref row, ref column, ref left, ref top, ref width, ref height, cell);
                                }
                                else
                                {
                                    global::BandRange bandRow = selectionViewRows.GetSegment(lastVisibleRow);
                                    global::ColumnSegment bandColumn = selectionViewColumns.GetSegment(lastVisibleColumn);
                                    if (bandRow != null && bandColumn != null)
                                    {
                                        ReadCellBounds(ref row, ref column, ref left, ref top, ref width, ref height, bandColumn, bandRow);
                                    }
                                }
                                // The border comes from the cell style when enhanced borders are
                                // off, or from the flat render border converted to a complex
                                // border when they are on. GetCellRectangle2 uses it to size the
                                // button area.
                                if (!spreadControl.UsesEnhancedBorders())
                                {
                                    StyleFormat style = sheetView.GetStyleFormat(row, column);
                                    border = global::CellPainter.GetBorder(ref style, spreadControl.Workbook, false);
                                }
                                else
                                {
                                    GrapeCity.Spreadsheet.Border border0 = book.Styles.GetFlatRenderBorder((Worksheet)worksheet, row, column, out leadingSides, out trailingSides, true);
                                    border = global::CellPainter.ToComplexBorder(ref border0, book, false, false);
                                }
                                cellRectangle = GetCellRectangle2(sheetView, border, sheetView.VerticalGridLine, sheetView.HorizontalGridLine, left, top, width, height);
                                // The corner mark is drawn only when the worksheet is not
                                // protected and the computed rectangle is not empty.
                                if (((Worksheet)worksheet).ProtectionMode == ProtectionMode.None && cellRectangle.Width != 0 && cellRectangle.Height != 0)
                                {
                                    PaintCornerButton(cellRectangle, g, row2, column2, visualRow, visualColumn);
                                }
                            }
                        }
                        // Drop-downs appear on the table's first row, and only if that row is not
                        // scrolled above the pane. Columns are clamped to the overlap; for
                        // example, table columns 3..8 with a visible block of 5..12 give 5..8.
                        if (((GrapeCity.Spreadsheet.Table)table).ShowHeaders && ((GrapeCity.Spreadsheet.Table)table).ShowAutoFilterDropDown)
                        {
                            int headerRow = tableRange.Row;
                            if (headerRow >= firstRow)
                            {
                                int startCol = Math.Max(firstColumn, tableRange.Column);
                                int endCol = Math.Min(lastColumn, tableRange.Column2);
                                for (int col = startCol; col <= endCol; col++)
                                {
                                    cell = spans.GetSpan(headerRow, col);
                                    CfExecutedResult result;
                                    bool flag;
                                    if (cell != null)
                                    {
                                        ReadSpanBounds(ref row, ref column, ref left, ref top, ref width, ref height, cell);
                                    }
                                    else
                                    {
                                        global::BandRange bandRow = selectionViewRows.GetSegment(headerRow);
                                        global::ColumnSegment bandColumn = selectionViewColumns.GetSegment(col);
                                        // A header cell with no segment in this pane is skipped;
                                        // the loop moves on to the next column.
                                        if (bandRow == null || bandColumn == null)
                                            continue;

                                        ReadCellBounds(ref row, ref column, ref left, ref top, ref width, ref height, bandColumn, bandRow);
                                    }

                                    if (!spreadControl.UsesEnhancedBorders())
                                    {
                                        StyleFormat style2 = sheetView.GetStyleFormat(row, column);
                                        border = global::CellPainter.GetBorder(ref style2, spreadControl.Workbook, false);
                                    }
                                    else
                                    {
                                        GrapeCity.Spreadsheet.Border border2 = book.Styles.GetFlatRenderBorder((Worksheet)worksheet, row, column, out trailingSides, out leadingSides, true);
                                        border = global::CellPainter.ToComplexBorder(ref border2, book, false, false);
                                    }
                                    cellRectangle = GetCellRectangle2(sheetView, border, sheetView.VerticalGridLine, sheetView.HorizontalGridLine, left, top, width, height);
                                    book.Styles.GetRenderStyle((Worksheet)worksheet, row, column, CellRenderOptions.None, out result);
                                    // With the Protect legacy flag the sheet counts as unlocked
                                    // when Protect is false; otherwise it counts as unlocked when
                                    // formatting columns or rows is allowed. The button is drawn
                                    // as locked only when the sheet is not unlocked and the cell's
                                    // format is locked.
                                    flag = prot ? !sheetView.Protect : IsSheetUnlockedFor(worksheet, WorksheetLocks.FormatColumns) || IsSheetUnlockedFor(worksheet, WorksheetLocks.FormatRows);
                                    DrawFilterSortButton(g, visualRow, visualColumn, FilterState.None, SortState.None, table.TableView, cellRectangle, row, column, !flag && global::CellPainter.IsLocked(ref result.Format, noStyle));
                                }
                            }
                        }
                    }
                }
                if (((Worksheet)sheetView.Worksheet).AutoFilter != null)
                {
                    global::AutoFilterAdapter af = (global::AutoFilterAdapter)(object)((Worksheet)sheetView.Worksheet).AutoFilter;
                    // With column mapping, sort key columns are model columns and are converted to
                    // view columns before they are compared.
                    bool reversed = sheetView.HasColumnMapping;
                    Reference range = ((GrapeCity.Spreadsheet.AutoFilter)af).Range;
                    int row = ((GrapeCity.Spreadsheet.AutoFilter)af).Range.Row;
                    // A header row outside the pane ends the method, since the auto-filter is the
                    // last thing painted.
                    if (row < firstRow || row > lastRow)
                        return;

                    // Columns are clamped to the overlap of the filter range and the visible
                    // block, and columns with no segment in this pane are skipped.
                    int startColumn = Math.Max(firstColumn, range.Column);
                    int endColumn = Math.Min(lastColumn, range.Column2);
                    global::BandRange wm = selectionViewRows.GetSegment(row);
                    if (wm == null)
                        return;
                    for (int i = startColumn; i <= endColumn; i++)
                    {
                        global::ColumnSegment vy = selectionViewColumns.GetSegment(i);
                        if (vy == null)
                            continue;

                        int nSheetViewRow = wm.Origin;
                        int nSheetViewColumn = vy.Index;
                        int left = vy.Start;
                        int top = wm.Start;
                        int width = vy.Width;
                        int height = wm.Count;
                        StyleFormat style = sheetView.GetStyleFormat(nSheetViewRow, nSheetViewColumn);
                        IBorder border = global::CellPainter.GetBorder(ref style, spreadControl.Workbook, false);
                        Rectangle cellRectangle = GetCellRectangle2(sheetView, border, sheetView.VerticalGridLine, sheetView.HorizontalGridLine, left, top, width, height);
                        CfExecutedResult result;
                        book.Styles.GetRenderStyle((Worksheet)worksheet, nSheetViewRow, nSheetViewColumn, CellRenderOptions.None, out result);
                        FilterState filterState = FilterState.None;
                        // The filter column is the view column minus the range's first column; for
                        // example, a range starting at column 2 gives filter column 3 for column
                        // 5. The Disabled variants are used while the control is disabled.
                        if (((GrapeCity.Spreadsheet.AutoFilter)af)[nSheetViewColumn - ((GrapeCity.Spreadsheet.AutoFilter)af).Range.Column].ActiveFilter != null)
                        {
                            if (spreadControl.Enabled)
                                filterState = FilterState.FilterActive;
                            else
                                filterState = FilterState.FilterActiveDisabled;
                        }
                        else
                        {
                            if (spreadControl.Enabled)
                                filterState = FilterState.FilterInactive;
                            else
                                filterState = FilterState.FilterInactiveDisabled;
                        }
                        SortState order = SortState.None;
                        GrapeCity.Spreadsheet.Sort s = ((GrapeCity.Spreadsheet.AutoFilter)af).Sort;
                        // Every sort field is checked, so when several fields match this column
                        // the last one decides the arrow. When the sort Range is empty, every
                        // field is mapped to the auto-filter's first column.
                        if (s.Count != 0)
                        {
                            int col = s.Range.Column;
                            int ci;
                            bool unsorted = s.Range.IsEmpty();
                            for (int x = 0, count = s.Count; x < count; x++)
                            {
                                ISortField sf = ((ISort)s).SortFields[x];
                                ci = unsorted ? ((GrapeCity.Spreadsheet.AutoFilter)af).Range.Column : reversed ? sheetView.GetViewColumnFromModelColumn(sf.Key.Column) : sf.Key.Column;
                                if (ci == nSheetViewColumn)
                                {
                                    order = sf.Order == GrapeCity.Spreadsheet.SortOrder.Ascending ? SortState.Ascending : SortState.Descending;
                                }
                            }
                        }

                        // Same lock rule as for table headers; wordwrap holds the resulting locked
                        // state, which is passed as the last argument.
                        bool flag = prot ? !sheetView.Protect : IsSheetUnlockedFor(worksheet, WorksheetLocks.FormatColumns) || IsSheetUnlockedFor(worksheet, WorksheetLocks.FormatRows);
                        var wordwrap = !flag && global::CellPainter.IsLocked(ref result.Format, noStyle);

                        DrawFilterSortButton(g, visualRow, visualColumn, filterState, order, null, cellRectangle, nSheetViewRow, nSheetViewColumn, wordwrap);
                    }
                }
            }
        }

        /// <summary>
        /// Paints the outline row header using only the first column segment. The column layout is
        /// swapped for a one-entry list during PaintSheetView and put back afterwards. At least one
        /// column segment must exist.
        /// </summary>
        private void PaintOutlineRowHeader(global::SpreadCellPainter paintEvent)
        {
            global::ColumnSegmentList savedColumns = paintEvent.ColumnLayout;
            global::ColumnSegmentList firstColumnOnly = new global::ColumnSegmentList();
            firstColumnOnly.Add(paintEvent.ColumnLayout[0]);
            paintEvent.ColumnLayout = firstColumnOnly;
            this.PaintSheetView(paintEvent, false, this.EnhanceOutlineRowHeaderRenderer, false);
            paintEvent.ColumnLayout = savedColumns;
        }

        /// <summary>
        /// Chooses a renderer from SheetSubType: None gives the cell area, RowHeader and
        /// ColumnHeader give their own, and any other value uses the column footer pair.
        /// paintGridlines picks the gridline variant over the border variant.
        /// </summary>
        private void PaintHeaderRenderer(global::SpreadCellPainter paintEvent, bool paintBorders, bool alertIfEditable, bool paintGridlines = false)
        {
            global::BorderPainter visualStyle;
            var type = paintEvent.SheetSubType;
            if (type == WorksheetSubType.None)
            {
                visualStyle = paintGridlines ? EnhancedGridlineRenderer : EnhancedBorderRenderer;
            }
            else if (type == WorksheetSubType.RowHeader)
            {
                visualStyle = paintGridlines ? EnhanceGridlineRowHeaderRenderer : EnhanceBorderRowHeaderRenderer;
            }
            else if (type == (WorksheetSubType.ColumnHeader))
            {
                visualStyle = paintGridlines ? EnhanceGridlineColumnHeaderRenderer : EnhanceBorderColumnHeaderRenderer;
            }
            else
            {
                visualStyle = paintGridlines ? EnhanceGridlineColumnFooterRenderer : EnhanceBorderColumnFooterRenderer;
            }
            this.PaintSheetView(paintEvent, paintBorders, visualStyle, alertIfEditable);
        }

        #endregion
    }
}
