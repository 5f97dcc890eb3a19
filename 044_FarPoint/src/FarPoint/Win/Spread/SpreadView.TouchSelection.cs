/*
 * Drives touch selection in the spread view: it finds which selection gripper a touch lands on,
 * starts a gripper drag, moves the active cell and selection anchor to match, grows selections to
 * their preview-aware extent, repaints the area around each selection and draws the grippers.
 * Gripper types 0 to 5 are indexes into the six rectangles built by ComputeTouchGripperRects, so
 * hit testing (HitTestTouchSelection → HitTestSelectionCells → HitTestTouchGripper →
 * HitTestGripper) and painting share one geometry. Types 0 and 1 are the top-left and bottom-right
 * corners of a cell block, 2 and 3 sit above and below whole-row blocks, and 4 and 5 sit left and
 * right of whole-column blocks. Type 7 means a hit inside a range rectangle on a pane. Cached
 * highlight rectangles and rows, the touchSnapshot, the drag flag isDragging3 and the
 * spreadControl's mouse-capture flag are shared between these steps.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.Serialization;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread
{
    public partial class SpreadView : System.Runtime.Serialization.ISerializable, System.IDisposable, IFormulaContext
    {
        #region message handlers

        /// <summary>
        /// Forwards the gripper fill color from the owning control and falls back to
        /// RalraNo.defaultForeColor when there is no control; DrawTouchGripper still replaces an
        /// empty color with white.
        /// </summary>
        internal System.Drawing.Color TouchSelectionGripperBackColor
        {
            get
            {
                if (spreadControl == null)
                    return RalraNo.defaultForeColor;
                return spreadControl.TouchSelectionGripperBackColor;
            }
        }
        /// <summary>
        /// Gates CanAddTouchSelectionRange; without an owning control, tapping never adds a range.
        /// </summary>
        internal bool TapToAddSelection
        {
            get
            {
                if (spreadControl == null)
                    return false;
                return spreadControl.TapToAddSelection;
            }
        }
        /// <summary>
        /// Without an owning control the value comes from RalraNo.isEditingAllowed rather than from
        /// a control setting.
        /// </summary>
        internal bool AutoScrollWhenKeyboardShowing
        {
            get
            {
                if (spreadControl == null)
                    return RalraNo.isEditingAllowed;
                return spreadControl.AutoScrollWhenKeyboardShowing;
            }
        }

        /// <summary>
        /// True only when grippers or the selection border are painted, the span kind is 0, the
        /// sheet has a selection, and the last block is not the whole sheet; then RowMode,
        /// MultiSelect, or a last block covering whole rows or whole columns starts a drag.
        /// </summary>
        private bool ShouldStartSelectionDrag(CellSpan a)
        {
            SheetView sheetView = GetSheetView();
            if (paintTouchSelection || this.spreadControl.PaintSelectionBorder)
            {
                if (a.Kind == 0 && sheetView != null && sheetView.SelectionModel.Count > 0)
                {
                    // The most recently added block is the one whose grippers are shown, so only
                    // it is checked.
                    CellRange range = sheetView.GetSelection(sheetView.SelectionCount - 1);
                    // Row and Column both -1 means every cell is selected, and there is nothing to
                    // drag.
                    if (range == null || range.Row == -1 && range.Column == -1)
                        return false;
                    return sheetView.EffectiveOperationMode == OperationMode.RowMode || sheetView.EffectiveOperationMode == OperationMode.MultiSelect || range.Row == -1 || range.Column == -1;
                }
            }
            return false;
        }

        /// <summary>
        /// Turns a drag target into a rectangle with the anchor, lets merged or preview content
        /// widen it, then puts the new point on the far edge and the anchor on the near edge of
        /// each axis. Example: anchor (5,2), target (3,4) gives rows 3..5 and columns 2..4. If the
        /// resolved range is rows 2..6, then newRow becomes 2 and anchorRow becomes max(5,6)=6. The
        /// columns stay unchanged, so newColumn becomes 4 and anchorColumn becomes 2. The results
        /// are then clamped, and the anchor is written back to the selection model.
        /// </summary>
        private void ClampExtendedSelection(ref int newRow, ref int newColumn, bool doScroll)
        {
            SheetView sheetView = GetSheetView();
            if (sheetView == null)
                return;

            int anchorRow, anchorColumn;
            // While a modeless form is showing, the view's own selection model is adjusted instead
            // of the sheet's.
            ISheetSelectionModel selection = !this.IsModelessFormShowing ? sheetView.SelectionModel : SelectionModel;
            if (this.IsModelessFormShowing)
            {
                anchorRow = selection.AnchorRow;
                anchorColumn = selection.AnchorColumn;
            }
            else
            {
                // When scrolling, the active cell serves as the anchor, so the selection grows
                // from where the cursor sits rather than from the stored anchor.
                anchorRow = doScroll ? sheetView.ActiveRowIndex : selection.AnchorRow;
                anchorColumn = doScroll ? sheetView.ActiveColumnIndex : selection.AnchorColumn;
            }
            int oldCount = selection.Count;

            int minRow = Math.Min(newRow, anchorRow);
            int minColumn = Math.Min(newColumn, anchorColumn);
            int maxRow = Math.Max(newRow, anchorRow);
            int maxColumn = Math.Max(newColumn, anchorColumn);
            // The bounds are inclusive, so a count is max - min + 1; a target equal to the anchor
            // gives a 1x1 range.
            var newRange = new CellRange(minRow, minColumn, maxRow - minRow + 1, maxColumn - minColumn + 1);
            // Preview resolution is skipped when rows or columns are remapped through view
            // indexes.
            if (!sheetView.Models.IsAnyColumnViewIndexSet() && !sheetView.Models.IsAnyRowViewIndexSet())
                newRange = sheetView.ResolvePreviewAwareRange(newRange);
            // Dragging upward puts the new row on the top edge of the resolved range and pushes
            // the anchor down to at least its bottom edge; dragging downward does the reverse.
            if (newRow < anchorRow)
            {
                newRow = newRange.Row;
                anchorRow = Math.Max(anchorRow, newRange.Row + newRange.RowCount - 1);
            }
            else
            {
                newRow = newRange.Row + newRange.RowCount - 1;
                anchorRow = Math.Min(anchorRow, newRange.Row);
            }
            if (newColumn < anchorColumn)
            {
                newColumn = newRange.Column;
                anchorColumn = Math.Max(anchorColumn, newRange.Column + newRange.ColumnCount - 1);
            }
            else
            {
                newColumn = newRange.Column + newRange.ColumnCount - 1;
                anchorColumn = Math.Min(anchorColumn, newRange.Column);
            }
            
            // The new point may not pass the last visible row or column, found by searching
            // backward from the final index.
            int maxScrollRow = FindVisibleRowBackward(sheetView.RowCount - 1, false);
            int maxScrollColumn = FindVisibleColumnBackward(sheetView.ColumnCount - 1, false, false);

            // The anchor is clamped only to the sheet size, not to visibility, so it can stay on a
            // hidden last row.
            anchorRow = Math.Min(sheetView.RowCount - 1, anchorRow);
            anchorColumn = Math.Min(sheetView.ColumnCount - 1, anchorColumn);

            newRow = Math.Min(maxScrollRow, newRow);
            newColumn = Math.Min(maxScrollColumn, newColumn);

            // The anchor is written only when it moved, which avoids a needless model update.
            if (anchorRow != selection.AnchorRow || anchorColumn != selection.AnchorColumn)
                selection.SetAnchor(anchorRow, anchorColumn);
        }
        private void SyncActiveSelection()
        {
            // The drag flag is cleared before the early returns, so a drag always ends here even
            // when there is nothing to sync.
            this.isDragging3 = false;
            SheetView sheetView = GetSheetView();
            if (sheetView == null || sheetView.SelectionModel.Count == 0)
                return;
            // Outside ExtendedSelect, the active cell follows the top-left of the gripper range
            // once a drag ends.
            if (sheetView.EffectiveOperationMode != OperationMode.ExtendedSelect)
            {
                CellRange range = this.GetGripRange(false);
                this.SetActiveCellClamped(sheetView, range.Row, range.Column);
            }
            // Grippers are shown again only on touch input, and the borders are invalidated so
            // they redraw.
            touchSelectionGripperShouldBePainted = this.IsTouchStatus;
            this.GetActiveWorkbook().UpdateSelectionBorders();
        }
        private void SetActiveCellClamped(SheetView a, int b, int c)
        {
            // Whole-row or whole-column indexes (-1) are raised to 0 before comparing. For
            // example, (-1,3) becomes (0,3). No events fire when the active cell would not move.
            int num = a.ActiveRowIndex;
            int num1 = a.ActiveColumnIndex;
            int num2 = Math.Max(b, 0);
            int num3 = Math.Max(c, 0);
            int num4 = num2;
            int num5 = num3;
            if (num4 != num || num5 != num1)
            {
                // The leave-cell handler gets the target by ref and can redirect it; a true result
                // cancels the move and skips the enter event.
                if (!this.spreadControl.RaiseLeaveCell(this, num, num1, ref num4, ref num5))
                {
                    a.SetActiveCell(num4, num5, false);
                    // The enter event reports the indexes read back from the sheet, so it reflects
                    // where SetActiveCell actually placed the cell.
                    this.spreadControl.RaiseEnterCell(this, a.ActiveRowIndex, a.ActiveColumnIndex);
                }
            }
        }
        internal bool BeginTouchDrag(int touchX, int touchY)
        {
            SheetView worksheet = GetSheetView();
            if (worksheet == null)
                return false;
            int rowUnderThumb = 0;
            int columnUnderThumb = 0;

            // rowUnderThumb and columnUnderThumb receive the row and column stored with the
            // gripper that was hit.
            int thumbType = HitTestTouchSelection(touchX, touchY, ref rowUnderThumb, ref columnUnderThumb);
            bool rightToLeft = IsRightToLeft();
            // In right-to-left layout the left and right column grippers trade sides, so types 4
            // and 5 are swapped back to their logical meaning.
            if (rightToLeft)
            {
                switch (thumbType)
                {
                    case 5:
                        thumbType = 4; break;
                    case 4:
                        thumbType = 5; break;
                }
            }
            // Only the six real grippers start a drag; -1 (no hit) and 7 (a hit inside a range)
            // return false and leave touchSnapshot untouched.
            if (thumbType >= 0 && thumbType < 6)
            {
                // The snapshot records the sheet, the cell under the thumb, the gripper type and
                // whether the owner holds mouse capture; each new drag replaces it.
                touchSnapshot = new SheetRangeSnapshot(worksheet, rowUnderThumb, columnUnderThumb, thumbType, (Owner != null && Owner.Capture));
                return true;
            }
            return false;
        }

        /// <summary>
        /// Converts a gripper press into selection state: the opposite corner or edge of the
        /// gripper range becomes the fixed anchor, and the active cell moves there unless in
        /// ExtendedSelect. The shift flag becomes the Mode3 view mode for cells, or the row or
        /// column selecting flags. Grippers are hidden and borders invalidated first so the old
        /// grippers disappear. isDragging3 is set even when no branch matches, for example when the
        /// block options forbid the gripper type.
        /// </summary>
        private void ApplyTouchSelectionAction(SheetView argSheetView, int row, int column, int gripperType, bool shift)
        {
            touchSelectionGripperShouldBePainted = false;
            this.GetActiveWorkbook().UpdateSelectionBorders();
            CellRange range = this.GetGripRange(false);
            // Top-left cell gripper with cell blocks allowed, or the top row gripper in
            // ExtendedSelect, which is handled like a cell corner.
            if (((gripperType == 0)
                        && ((this.SelectionBlockFlags & SelectionBlockOptions.Cells) == SelectionBlockOptions.Cells)) ||
                        (gripperType == 2 && this.OperationMode == OperationMode.ExtendedSelect))
            {
                if (gripperType == 2 && this.OperationMode == OperationMode.ExtendedSelect)
                {
                    // ExtendedSelect drops earlier selection state before the touched block is
                    // reset below.
                    ResetSelectionState(true);
                }

                if (shift)
                {
                    Owner.AddViewMode(ViewMode.Mode3);
                }
                else
                {
                    Owner.RemoveViewMode(ViewMode.Mode3);
                }
                // The pane indexes record where the cell selection started, for the drag that
                // follows.
                cellSelectingColumnPane = column;
                cellSelectingRowPane = row;

                // The anchor is the bottom-right corner, so dragging the top-left gripper moves
                // only the other end. For example, Row 3 with RowCount 4 gives anchorRow 6.
                int anchorRow = range.Row + range.RowCount - 1;
                int anchorColumn = range.Column + range.ColumnCount - 1;

                // A whole-column range has Row -1 and RowCount -1, so anchorRow is -3 and the far
                // point becomes the last sheet row; otherwise newRow equals anchorRow.
                int newRow = anchorRow < 0 ? argSheetView.RowCount - 1 : (range.Row + range.RowCount - 1);
                int newColumn = anchorColumn < 0 ? argSheetView.ColumnCount - 1 : (range.Column + range.ColumnCount - 1);

                // The negative results are raised to 0 before the span lookup, so the active cell
                // is never placed at -1.
                anchorColumn = Math.Max(anchorColumn, 0);
                anchorRow = Math.Max(anchorRow, 0);

                // When the anchor falls inside a merged span, it moves to the span's top-left
                // cell, which is where an active cell can sit.
                CellRange span = argSheetView.SpanModel.Find(anchorRow, anchorColumn);
                if (span != null)
                {
                    anchorRow = span.Row;
                    anchorColumn = span.Column;
                }

                if (this.OperationMode != OperationMode.ExtendedSelect)
                    SetActiveCellClamped(argSheetView, anchorRow, anchorColumn);
                
                // need to deselect the selection block set by touch to avoid two selection blocks. only once
                // once extended selection mode - the previous selection is cleared 
                if (this.OperationMode == OperationMode.ExtendedSelect)
                {
                    // Row index with column -1 and counts 1 and -1 describe one whole row at the
                    // anchor.
                    argSheetView.SelectionModel.SetSelection(anchorRow, -1, 1, -1);
                }

                // The anchor goes to the far corner, which is either the range's bottom-right or
                // the sheet's last row and column when the range was open-ended.
                argSheetView.SelectionModel.SetAnchor(newRow, newColumn);
            }
            else if (((gripperType == 1)
                        && ((this.SelectionBlockFlags & SelectionBlockOptions.Cells) == SelectionBlockOptions.Cells)) ||
                        (gripperType == 3 && this.OperationMode == OperationMode.ExtendedSelect))
            {
                if (gripperType == 3 && this.OperationMode == OperationMode.ExtendedSelect)
                {
                    ResetSelectionState(true);
                }

                if (shift)
                {
                    Owner.AddViewMode(ViewMode.Mode3);
                }
                else
                {
                    Owner.RemoveViewMode(ViewMode.Mode3);
                }
                cellSelectingColumnPane = column;
                cellSelectingRowPane = row;

                // Whole-row or whole-column ranges have -1 here, which is raised to 0 so the
                // anchor is a real cell.
                int anchorRow = Math.Max(range.Row, 0);
                int anchorColumn = Math.Max(range.Column, 0);

                if (this.OperationMode == OperationMode.ExtendedSelect)
                {
                    // need to deselect the selection block set by touch to avoid two selection blocks. only once
                    // once extended selection mode - the previous selection is cleared 
                    argSheetView.SelectionModel.SetSelection(anchorRow, -1, 1, -1);
                }
                else
                    SetActiveCellClamped(argSheetView, anchorRow, anchorColumn);

                argSheetView.SelectionModel.SetAnchor(anchorRow, anchorColumn);
            }
            else if (gripperType == 2 && (this.SelectionBlockFlags & SelectionBlockOptions.Rows) == SelectionBlockOptions.Rows)
            {
                ResetSelectionState(true);
                SetActiveCellClamped(argSheetView, range.Row + range.RowCount - 1, range.Column);
                isRowSelecting2 = shift;
                selectingRowPane = row;
                argSheetView.SelectionModel.SetAnchor(range.Row + range.RowCount - 1, range.Column);
            }
            else if (gripperType == 3 && (this.SelectionBlockFlags & SelectionBlockOptions.Rows) == SelectionBlockOptions.Rows)
            {
                ResetSelectionState(true);
                SetActiveCellClamped(argSheetView, range.Row, range.Column);
                isRowSelecting2 = shift;
                selectingRowPane = row;
                argSheetView.SelectionModel.SetAnchor(range.Row, range.Column);
            }
            else if (gripperType == 4 && (this.SelectionBlockFlags & SelectionBlockOptions.Columns) == SelectionBlockOptions.Columns)
            {
                ResetSelectionState(true);
                isColumnSelecting = shift;
                selectingColumnPane = column;
                SetActiveCellClamped(argSheetView, range.Row, range.Column + range.ColumnCount - 1);
                argSheetView.SelectionModel.SetAnchor(range.Row, range.Column + range.ColumnCount - 1);
            }
            else if (gripperType == 5 && (this.SelectionBlockFlags & SelectionBlockOptions.Columns) == SelectionBlockOptions.Columns)
            {
                ResetSelectionState(true);
                isColumnSelecting = shift;
                selectingColumnPane = column;
                SetActiveCellClamped(argSheetView, range.Row, range.Column);
                argSheetView.SelectionModel.SetAnchor(range.Row, range.Column);
            }
            // Marks a gripper drag as active until SyncActiveSelection clears it.
            this.isDragging3 = true;
        }

        private bool ShouldPaintTouchSelection()
        {
            SheetView worksheet = GetSheetView();

            // Only the workbook view that is currently active paints grippers; ReadOnly mode is
            // not in the list and never paints them.
            if (this.GetActiveWorkbook() == this && worksheet != null)
            {
                if (    
                        (worksheet.EffectiveOperationMode == OperationMode.Normal) ||
                        (worksheet.EffectiveOperationMode == OperationMode.MultiSelect) ||
                            (worksheet.EffectiveOperationMode == OperationMode.SingleSelect) ||
                            (worksheet.EffectiveOperationMode == OperationMode.RowMode) ||
                            (worksheet.EffectiveOperationMode == OperationMode.ExtendedSelect))
                {
                    // && binds before ||, so a painted selection border enables this on its own,
                    // while the grippers need touch input together with the capture flag.
                    return (IsTouchStatus && paintTouchSelection || PaintSelectionBorder);
                }
            }
            return false;
        }
        // determine whether we should consider the optimized selection for touch
        private bool UsesOptimizedTouchSelection()
        {
            // Returns true only when calculation is suspended, the optimized touch flag is set,
            // the selection policy allows more than one cell, and the mode is Normal, ReadOnly or
            // ExtendedSelect. Print preview with edits on touch, and edit mode, both turn it off
            // first.
            if (AllowEdits && IsTouchStatus && spreadControl.isPrintPreviewOpen)
                return false;
            if (EditMode) return false;
            SheetView sheetView = GetSheetView();
            if (sheetView != null && sheetView.IsCalculationSuspended && UseOptimizedSelectionForTouch && sheetView.EffectiveSelectionPolicy != SelectionPolicy.Single)
            {
                if (sheetView.EffectiveOperationMode == OperationMode.Normal || 
                    sheetView.EffectiveOperationMode == OperationMode.ReadOnly ||
                    sheetView.EffectiveOperationMode == OperationMode.ExtendedSelect)
                    return true;
                return false;
            }
            return false;
        }

        /// <summary>
        /// Grows one block to cover what ResolvePreviewAwareRange reports, first toward the
        /// bottom-right and then toward the top-left, each step through the selection model's
        /// anchor and extend calls. Example: a block of rows 4..5 resolved to rows 3..6 is anchored
        /// at row 4 and extended to row 6, then anchored at row 6 and extended back to row 3.
        /// </summary>
        private void ExtendSelectionToRange(SheetView a, CellRange b)
        {
            // Whole-row or whole-column ranges and remapped view indexes are left alone, because
            // the preview resolution below works on concrete cells.
            if (b.Row == -1 || b.Column == -1 || a.Models.IsAnyColumnViewIndexSet() || a.Models.IsAnyRowViewIndexSet())
                return;

            var d = new CellRange(b.Row, b.Column, b.RowCount, b.ColumnCount);
            d = a.ResolvePreviewAwareRange(b);
            int num = b.Row;
            int num1 = b.Column;
            int num2 = b.RowCount;
            int num3 = b.ColumnCount;

            // Only changed values are taken from the resolved range, and only when its row or
            // column is a real index.
            if (d.Row > -1)
            {
                if (d.Row != b.Row)
                    num = d.Row;
                if (d.RowCount != b.RowCount)
                    num2 = d.RowCount;
            }
            if (d.Column > -1)
            {
                if (d.Column != b.Column)
                    num1 = d.Column;
                if (d.ColumnCount != b.ColumnCount)
                    num3 = d.ColumnCount;
            }
            // handle the extended range
            CellRange cellRange1 = null;
            // num4 and num5 are the original bottom-right corner; they track the far corner
            // through both steps.
            int num4 = b.Column + b.ColumnCount - 1;
            int num5 = b.Row + b.RowCount - 1;
            if (num + num2 - 1 > num5 || num1 + num3 - 1 > num4)
            {
                num4 = Math.Max(num1 + num3 - 1, num4);
                num5 = Math.Max(num + num2 - 1, num5);
                // Anchoring at the original top-left makes ExtendSelection grow the block toward
                // the new far corner.
                a.SelectionModel.SetAnchor(b.Row, b.Column);

                if (a.SelectionModel is IQuerySelection)
                    cellRange1 = ((IQuerySelection)a.SelectionModel).GetExtendedSelection(num5, num4);

                if (cellRange1 != null)
                {
                    // Permission is checked on the original block, and a true result from the
                    // selection-changing event cancels the growth.
                    if (this.IsCellSelectionAllowed(a, b.Row, b.Column, b.Row2, b.Column2) && !this.spreadControl.RaiseSelectionChanging(this, cellRange1, num4, num5))
                    {
                        a.SelectionModel.ExtendSelection(num5, num4);
                    }
                    else
                    {
                        // On refusal the far corner goes back to the original, so the top-left
                        // step below anchors at the unchanged corner.
                        num4 = b.Column + b.ColumnCount - 1;
                        num5 = b.Row + b.RowCount - 1;
                    }
                }
            }
            // handle the anchor
            if (num < b.Row || num1 < b.Column)
            {
                cellRange1 = null;
                int num6 = b.Row;
                int num7 = b.Column;
                num6 = Math.Min(num6, d.Row);
                num7 = Math.Min(num7, d.Column);
                a.SelectionModel.SetAnchor(num5, num4);

                if (a.SelectionModel is IQuerySelection)
                    cellRange1 = ((IQuerySelection)a.SelectionModel).GetExtendedSelection(num6, num7);

                if (cellRange1 != null && this.IsCellSelectionAllowed(a, b.Row, b.Column, b.Row2, b.Column2) && !this.spreadControl.RaiseSelectionChanging(this, cellRange1, num6, num7))
                {
                    a.SelectionModel.ExtendSelection(num6, num7);
                }
            }
        }
        internal void ExtendAllSelectedRanges()
        {
            SheetView worksheet = GetSheetView();
            // Runs only while calculation is suspended, the same condition the optimized touch
            // selection requires.
            if (worksheet == null || !worksheet.IsCalculationSuspended || worksheet.SelectionModel.Count == 0)
                return;

            // The blocks are copied first, so the loop walks a fixed list while
            // ExtendSelectionToRange changes the selection model.
            var cellRangesToFix = new System.Collections.Generic.List<CellRange>();
            foreach (CellRange cellRange in worksheet.SelectionModel)
            {
                cellRangesToFix.Add(cellRange.Clone2());
            }
            foreach (CellRange cellRange in cellRangesToFix)
            {
                ExtendSelectionToRange(worksheet, cellRange);
            }
        }

        /// <summary>
        /// Stored in the owning control's mouse-capture flag; without a control it reads false and
        /// writes are dropped.
        /// </summary>
        private bool paintTouchSelection
        {
            get
            {
                if (spreadControl == null)
                    return false;
                return spreadControl.isMouseCaptured;
            }
            set
            {
                if (spreadControl != null)
                    spreadControl.isMouseCaptured = value;
            }
        }

        private void InvalidateSelectionRange(CellRange a)
        {
            SheetView sheetView = GetSheetView();

            // Touch grippers are 16 pixels wide and stick out past the range, so touch needs a
            // 17-pixel margin, while the plain border needs 3.
            int thumbReach = IsTouchStatus ? 17 : 3;

            // Only cell blocks are resolved to their preview extent; whole rows and columns keep
            // their -1 markers.
            if (a.Row != -1 && a.Column != -1)
                a = sheetView.ResolvePreviewRange(a);
            int reachTop = 3;
            int reachLeft = 3;
            // Whole-column blocks (Row -1) get reachTop = reach + 2, whole rows get reachLeft =
            // reach + 2, and cell blocks use the reach on both sides. For example, a touch cell
            // block uses 17, or 19 once a focus overlay and a drop-down button are both showing.
            if (a.Row == -1)
            {
                reachTop = thumbReach + 2;
            }
            else if (a.Column == -1)
            {
                reachLeft = thumbReach + 2;
            }
            else
            {
                reachTop = thumbReach;
                reachLeft = thumbReach;
            }
            if (!this.focusOverlay.Bounds2.IsEmpty)
            {
                ++reachTop;
                ++reachLeft;
            }
            if (!this.DropDownButton.Bounds2.IsEmpty)
            {
                ++reachTop;
                ++reachLeft;
            }

            // The editor's stored bounds are repainted too, so an active edit state redraws along
            // with the selection.
            if (ActiveEditStateValue != null && ActiveEditStateValue.HasFields)
                Invalidate(ActiveEditStateValue.bounds);

            InvalidateRangeWithPadding(a.Row, a.Column, a.RowCount, a.ColumnCount, true, true, reachTop, reachLeft);
        }
        internal void UpdateSelectionBorders()
        {
            SheetView sheetView = GetSheetView();
            // Nothing is invalidated for the pending sheet or for a sheet with no rows or columns.
            if (sheetView == this.pendingSheet || sheetView.RowCount == 0 || sheetView.ColumnCount == 0)
                return;
            
            if (sheetView.SelectionModel.Count > 0)
            {
                foreach (CellRange l_model1 in sheetView.SelectionModel)
                {
                    var l_range = new CellRange(l_model1.Row, l_model1.Column, l_model1.RowCount, l_model1.ColumnCount);
                    InvalidateSelectionRange(l_range);
                }
                // The gripper range is invalidated separately when it differs from the last block,
                // because grippers are drawn around it.
                var k = GetGripRange(false);
                if (!k.Equals(sheetView.SelectionModel[sheetView.SelectionModel.Count - 1]))
                    InvalidateSelectionRange(k);
            }
            else
            {
                // With no selection, only the active cell area and the anchor need repainting,
                // with a margin of 17 on touch and 2 otherwise.
                int thumbReach = IsTouchStatus ? 17 : 2;
                CellRange activeRange;
                // These modes highlight the whole active row, so the range uses column -1.
                if (sheetView.EffectiveOperationMode == OperationMode.RowMode || sheetView.EffectiveOperationMode == OperationMode.ExtendedSelect ||
                    sheetView.EffectiveOperationMode == OperationMode.MultiSelect || sheetView.EffectiveOperationMode == OperationMode.SingleSelect)
                {
                    activeRange = new CellRange(sheetView.ActiveRowIndex, -1, 1, -1);
                }
                else
                {
                    activeRange = new CellRange(sheetView.ActiveRowIndex, sheetView.ActiveColumnIndex, 1, 1);
                }

                CellRange anchor = new CellRange(sheetView.SelectionModel.AnchorRow, sheetView.SelectionModel.AnchorColumn, 1, 1);
                // When the anchor is not the active range, the anchor cell is repainted too.
                if (!activeRange.Equals(anchor))
                {
                    InvalidateRangeWithPadding(anchor.Row, anchor.Column, anchor.RowCount, anchor.ColumnCount, true, true, thumbReach, thumbReach);
                    anchor = sheetView.ResolvePreviewRange(anchor);
                }
                activeRange = sheetView.ResolvePreviewRange(activeRange);

                // RowMode with a selection border needs one extra pixel of margin.
                if (sheetView.EffectiveOperationMode == OperationMode.RowMode && this.PaintSelectionBorder)
                    thumbReach++;
                InvalidateRangeWithPadding(activeRange.Row, activeRange.Column, activeRange.RowCount, activeRange.ColumnCount, true, true, thumbReach, thumbReach);
            }
            RefreshSelectionPreview(sheetView, false, false);
        }

        /// <summary>
        /// With g false, the point is tested against the cached top and bottom highlight
        /// rectangles. A hit counts only when its type fits the range shape: 0 or 1 for cells, 4 or
        /// 5 for whole columns (swapped in right-to-left), and 2 or 3 for whole rows. On a hit, d
        /// and e receive the cached highlight row and column. With g true, d and e are pane
        /// indexes: the pane rectangle, grown by 2 pixels, is intersected with the range's
        /// rectangle, and a hit returns 7. A miss returns -1.
        /// </summary>
        private int HitTestTouchGripper(SheetView a, int b, int c, ref int d, ref int e, CellRange f, bool g)
        {
            // Tricky to do a Character HitTest becuase coordinate is in pixels around a single cell
            // This "smallRectangle" will exist around one or more characters in the cell
            var smallRectangle = Rectangle.Empty;
            int gripperType = -1;

            var l_model1 = new CellRange(f.Row, f.Column, f.RowCount, f.ColumnCount);

            if (!g)
            {
                bool rightToLeft = IsRightToLeft();

                if (l_model1.Row != -1 && l_model1.Column != -1)
                {
                    // place circle for selection block startx,starty
                    if (lastDragRect != Rectangle.Empty && this.topHighlightRange != null)
                    {
                        int gripperTypeLocal = HitTestGripper(b, c, lastDragRect, this.topHighlightRange);
                        if (gripperTypeLocal == 0)
                        {
                            d = this.topHighlightRow;
                            e = topHighlightColumn;
                            return gripperTypeLocal;
                        }
                    }

                    // place circle for selection block endx,endy
                    if (bottomHighlightBounds != Rectangle.Empty && bottomHighlightRange != null)
                    {
                        int gripperTypeLocal = HitTestGripper(b, c, bottomHighlightBounds, bottomHighlightRange);
                        if (gripperTypeLocal == 1)
                        {
                            d = bottomHighlightRow;
                            e = bottomHighlightColumn;
                            return gripperTypeLocal;
                        }
                    }
                }
                else if (l_model1.Row == -1)
                {
                    if (lastDragRect != Rectangle.Empty && this.topHighlightRange != null)
                    {
                        int gripperTypeLocal = HitTestGripper(b, c, lastDragRect, this.topHighlightRange);
                        if ((!rightToLeft && gripperTypeLocal == 4) || (rightToLeft && gripperTypeLocal == 5))
                        {
                            d = this.topHighlightRow;
                            e = topHighlightColumn;
                            return gripperTypeLocal;
                        }
                    }

                    if (bottomHighlightBounds != Rectangle.Empty && bottomHighlightRange != null)
                    {
                        int gripperTypeLocal = HitTestGripper(b, c, bottomHighlightBounds, bottomHighlightRange);
                        if ((!rightToLeft && gripperTypeLocal == 5) || (rightToLeft && gripperTypeLocal == 4))
                        {
                            d = bottomHighlightRow;
                            e = bottomHighlightColumn;
                            return gripperTypeLocal;
                        }
                    }
                }
                else if (l_model1.Column == -1)
                {
                    if (lastDragRect != Rectangle.Empty && this.topHighlightRange != null)
                    {
                        int gripperTypeLocal = HitTestGripper(b, c, lastDragRect, this.topHighlightRange);
                        if (gripperTypeLocal == 2)
                        {
                            d = this.topHighlightRow;
                            e = topHighlightColumn;
                            return gripperTypeLocal;
                        }
                    }

                    if (bottomHighlightBounds != Rectangle.Empty && bottomHighlightRange != null)
                    {
                        int gripperTypeLocal = HitTestGripper(b, c, bottomHighlightBounds, bottomHighlightRange);
                        if (gripperTypeLocal == 3)
                        {
                            d = bottomHighlightRow;
                            e = bottomHighlightColumn;
                            return gripperTypeLocal;
                        }
                    }
                }
            }
            else
            {
                // Cell blocks are widened to their preview extent so the inside test matches what
                // is drawn.
                if (l_model1.Row != -1 && l_model1.Column != -1)
                    l_model1 = a.ResolvePreviewRange(l_model1);

                var viewport = GetRowHeaderPane(true);
                var header = new Rectangle(viewport.GetRowStart(e), viewport.GetColumnStart(d), viewport.GetRowSize(e), viewport.GetColumnSize(d));
                header.Inflate(2, 2);
                smallRectangle = GetRangeRectangle(d, e, l_model1);
                smallRectangle.Intersect(header);
                if (smallRectangle.Contains(b, c))
                {
                    gripperType = 7;
                }
            }
            return gripperType;
        }
        /// <summary>
        /// With g false, a single test is made against the cached highlight rectangles, with d and
        /// e preset to the active row and column pane. With g true, every pane pair from -1 through
        /// the column and row counts is tried, and the first hit returns. For example, 2 columns by
        /// 1 row gives 4 x 3 = 12 pairs. On a miss, d and e are left one past their last index.
        /// </summary>
        private int HitTestSelectionCells(SheetView a, int b, int c, ref int d, ref int e, CellRange f, bool g)
        {
            var viewport = GetRowHeaderPane(true);
            int gripperType = -1;

            if (!g)
            {
                int d1 = GetActiveColumnPane();
                int e1 = GetActiveRowPane();
                d = e1;
                e = d1;
                gripperType = HitTestTouchGripper(a, b, c, ref d, ref e, f, false);
                return gripperType;
            }

            for (d = -1; d <= viewport.ColumnCount; ++d)
            {
                for (e = -1; e <= viewport.RowCount; ++e)
                {
                    gripperType = HitTestTouchGripper(a, b, c, ref d, ref e, f, g);
                    if (gripperType >= 0)
                        return gripperType;
                }
            }
            return gripperType;
        }
        /// <summary>
        /// True when index r lies inside the gripper block along the asked axis, and only on touch
        /// input with a selection present. MultiSelect rows ask the sheet directly. Otherwise the
        /// block has to span whole rows (for isRow) or whole columns. A count of -1 starting at -1
        /// covers everything. Example: Row 4 with RowCount 3 covers rows 4..6, so r=6 gives true
        /// and r=7 gives false.
        /// </summary>
        private bool IsRowOrColumnFullySelected(int r, bool isRow)
        {
            SheetView sheetView = GetSheetView();

            if (!IsTouchStatus || sheetView == null || sheetView.SelectionModel.Count == 0)
                return false;
            if (isRow && this.OperationMode == OperationMode.MultiSelect)  // support multi-select drawing of gripper via touch
                return sheetView.IsSelected(r, -1);
            var selection = GetGripRange(false);
            if (selection == null || (isRow ? selection.Column : selection.Row) != -1)
                return false;  // wrong dimension for column or row header
            if (isRow)
            {   // Row Header
                if ((selection.Row == -1) && (selection.RowCount == -1))
                    return true;
            }
            else
            {   // Column Header
                if ((selection.Column == -1) && (selection.ColumnCount) == -1)
                    return true;
            }
            var row = isRow ? selection.Row : selection.Column;
            // rowCount holds the last included index, not a count.
            var rowCount = isRow ? selection.Row + selection.RowCount - 1 : selection.Column + selection.ColumnCount - 1;
            return row <= r && rowCount >= r;
        }
        // return true if the point hits a selection gripper and not a table cell
        private bool IsTouchPointOnSelection(int r, int c)
        {
            // Any non-negative hit counts, including 7. The table-cell test runs only after a
            // gripper hit, and its out values are discarded.
            int outD = 0, outE = 0;
            global::SheetSegment viewportInfo;
            global::AxisBand headerInfo;
            Rectangle headerRectangle;

            return
                    HitTestTouchSelection(r, c, ref outD, ref outE) >= 0 &&
                    !TryHitTestTableCell(r, c, out viewportInfo, out headerInfo, out headerRectangle);
        }
        private int HitTestTouchSelection(int touchX, int touchY, ref int rowUnderThumb, ref int columnUnderThumb)
        {
            SheetView sheetView = GetSheetView();
            // No gripper responds while a windowless object, modeless form, edit overflow, editor
            // or filter-bar editor is active, or when there is no sheet.
            if (this.spreadControl.ActiveWindowlessObject != null || this.IsModelessFormShowing || sheetView == null || this.EffectiveAllowEditOverflow
                || this.editorControl != null || this.FilterBarEditingControl != null)
            {
                return -1;
            }
            int gripperType = -1;
            // Both outputs reset to 0 so a miss never leaves stale indexes.
            rowUnderThumb = columnUnderThumb = 0;

            // Give preference to test characters within an optimized selection block
            CellRange itemToTestInsideOfSelection = null;
            // In optimized mode, the gripper range is tried first against the cached highlight
            // rectangles and then pane by pane. The pane scan of the gripper range runs only when
            // this branch found a range.
            if (this.UsesOptimizedTouchSelection())
            {
                itemToTestInsideOfSelection = this.GetGripRange(false);
                if (itemToTestInsideOfSelection != null)
                {
                    // The hit tests work on a copy, so the gripper range itself is not touched.
                    itemToTestInsideOfSelection = itemToTestInsideOfSelection.Clone2();
                    gripperType = HitTestSelectionCells(sheetView, touchX, touchY, ref rowUnderThumb, ref columnUnderThumb, itemToTestInsideOfSelection, false);
                    if (gripperType >= 0) return gripperType;
                }
            }

            if (itemToTestInsideOfSelection != null)
            {
                gripperType = HitTestSelectionCells(sheetView, touchX, touchY, ref rowUnderThumb, ref columnUnderThumb, itemToTestInsideOfSelection, true);
                if (gripperType >= 0) return gripperType;
            }

            // Lastly, test each selection block
            foreach (CellRange cellRange in sheetView.SelectionModel)
            {
                gripperType = HitTestSelectionCells(sheetView, touchX, touchY, ref rowUnderThumb, ref columnUnderThumb, cellRange, true);
                if (gripperType >= 0) return gripperType;
            }
            return gripperType;
        }

        private bool CanAddTouchSelectionRange()
        {
            if (TapToAddSelection)
            {
                SheetView s = GetSheetView();
                // Adding ranges by tap needs the multi-range policy and no touch strip about to
                // open.
                return s != null && s.EffectiveSelectionPolicy == SelectionPolicy.MultiRange && !ShouldFireTouchStripOpening;
            }
            return false;
        }

        private bool IsTouchOverSelection(int tx, int ty)
        {
            var activeSheet = GetSheetView();
            // Only touch input in optimized mode asks this, under the same editor and form guards
            // as HitTestTouchSelection.
            if (activeSheet == null || !IsTouchStatus || !this.UsesOptimizedTouchSelection() || this.IsModelessFormShowing
                || this.EffectiveAllowEditOverflow || this.editorControl != null || this.FilterBarEditingControl != null || this.spreadControl.ActiveWindowlessObject != null)
                return false;

            int gripperType = -1;
            int hitTestRowUnderThumb = 0, hitTestColumnUnderThumb = 0;
            CellRange itemToTestInsideOfSelection = null;
            itemToTestInsideOfSelection = this.GetGripRange(false);
            // A single test against the cached highlight rectangles; the pane scan is not used.
            gripperType = HitTestSelectionCells(activeSheet, tx, ty, ref hitTestRowUnderThumb, ref hitTestColumnUnderThumb, itemToTestInsideOfSelection, false);

            return gripperType >= 0;
        }

        /// <summary>
        /// Fills b[0..5] with 16x16 squares: 0 centred on the top-left corner and 1 on the
        /// bottom-right (each shifted 1 pixel up and left), 2 above and 3 below the middle of the
        /// top and bottom edges, and 4 left and 5 right of the middle of the side edges. Example: a
        /// = (100,50,80,20) gives square 0 at (91,41), square 1 at (171,61) and square 2 at
        /// (132,33). In right-to-left layout squares 0 and 1 trade x positions by moving one width,
        /// to 171 and 91. b needs at least six slots.
        /// </summary>
        private void ComputeTouchGripperRects(Rectangle a, ref Rectangle[] b)
        {
            const int gripperWidth = 16;
            Rectangle rectTop = new Rectangle(a.Left - gripperWidth / 2 - 1, a.Top - gripperWidth / 2 - 1, gripperWidth, gripperWidth);
            Rectangle rectBottom = new Rectangle(a.Right - gripperWidth / 2 - 1, a.Bottom - gripperWidth / 2 - 1, gripperWidth, gripperWidth);

            Rectangle rectColumnTop = new Rectangle(a.Left + a.Width / 2 - gripperWidth / 2, a.Top - 1 - gripperWidth, gripperWidth, gripperWidth);
            Rectangle rectColumnBottom = new Rectangle(a.Left + a.Width / 2 - gripperWidth / 2, a.Bottom, gripperWidth, gripperWidth);

            Rectangle rectRowLeft = new Rectangle(a.Left - 1 - gripperWidth, a.Top + a.Height / 2 - gripperWidth / 2, gripperWidth, gripperWidth);
            Rectangle rectRowRight = new Rectangle(a.Right, a.Top + a.Height / 2 - gripperWidth / 2, gripperWidth, gripperWidth);

            bool rightToLeft = IsRightToLeft();
            if (rightToLeft)
            {
                rectTop.X += a.Width;
                rectBottom.X -= a.Width;
            }

            b[0] = rectTop; b[1] = rectBottom; b[2] = rectColumnTop; b[3] = rectColumnBottom; b[4] = rectRowLeft; b[5] = rectRowRight;
        }

        private int HitTestGripper(int touchX, int touchY, Rectangle thumbRect, CellRange selectionRange)
        {
            Rectangle[] contextRectTop = new Rectangle[6];
            int gripperType = -1;

            Rectangle mouseCtrl = new Rectangle(touchX, touchY, 16, 16);

            this.ComputeTouchGripperRects(thumbRect, ref contextRectTop);

            int start = 0, end = 0;

            // determine which thumbs to test (horizontally-only or vertically-only or both)
            if (selectionRange.Row != -1 && selectionRange.Column != -1)
            {  // full range
                start = 0;
                end = 1;
            }
            else if (selectionRange.Column == -1 && selectionRange.Row != -1)
            {  // row selections only
                start = 2;
                end = 3;
            }
            else if (selectionRange.Row == -1 && selectionRange.Column != -1)
            {  // column selections only
                start = 4;
                end = 5;
            }
            if (start < end)
            {
                for (int i = start; i <= end; i++)
                {
                    Rectangle rectTop = contextRectTop[i];

                    // The first square that contains the point wins, and its index is the gripper
                    // type.
                    if (rectTop.Contains(new Point(touchX, touchY)))
                    {
                        gripperType = i;
                        break;
                    }
                }
            }
            return gripperType;
        }
        private void PaintTouchSelectionGrippers(Graphics g, int x, int y, int width, int height, int rowCrossSectionIndex, int colCrossSectionIndex, bool topLeft, bool topRight, bool bottomLeft, bool bottomRight)
        {
            SheetView sheetView = GetSheetView();

            Rectangle r = new Rectangle(x, y, width, height);
            Rectangle rectangle2 = r;
            // Grippers reach 8 pixels past the cell, so the cell is grown by 8 before the clip
            // test, and painting is skipped when none of it is visible.
            rectangle2.Inflate(8, 8);
            if (!g.IsVisible(rectangle2))   // All selection information is drawn outside the cell
                return;
            bool rightToLeft = IsRightToLeft();

            Rectangle[] contextRectTop = new Rectangle[6];
            this.ComputeTouchGripperRects(r, ref contextRectTop);

            Rectangle rectTop = contextRectTop[0];
            Rectangle rectBottom = contextRectTop[1];


            // A focus renderer that supports touch grippers paints them with the configured
            // thickness and colors; otherwise simple circles are drawn.
            var gripPainter1 = FocusRenderer as IFocusIndicatorRenderer2;

            // Cell blocks get a corner gripper only when both top flags, or both bottom flags, are
            // set.
            if (colCrossSectionIndex != -1 && rowCrossSectionIndex != -1 && (this.SelectionBlockFlags & SelectionBlockOptions.Cells) == SelectionBlockOptions.Cells)
            {   // Cells
                if (topLeft && topRight)
                {
                    if (gripPainter1 != null)
                    {
                        gripPainter1.PaintTouchGripper(g, rectTop, TouchSelectionGripperThickness, TouchSelectionGripperBackColor, TouchSelectionGripperLineColor);
                    }
                    else
                        DrawTouchGripper(g, rectTop);
                }
                if (bottomLeft && bottomRight)
                {
                    if (gripPainter1 != null)
                    {
                        gripPainter1.PaintTouchGripper(g, rectBottom, TouchSelectionGripperThickness, TouchSelectionGripperBackColor, TouchSelectionGripperLineColor);
                    }
                    else
                        DrawTouchGripper(g, rectBottom);
                }
            }
            else if (colCrossSectionIndex == -1 && (this.SelectionBlockFlags & SelectionBlockOptions.Columns) == SelectionBlockOptions.Columns)
            {   // Column (per column if in ExtendedSelection mode)
                if (topLeft)
                {
                    if (gripPainter1 != null)
                    {
                        gripPainter1.PaintTouchGripper(g, contextRectTop[4], TouchSelectionGripperThickness, TouchSelectionGripperBackColor, TouchSelectionGripperLineColor);
                    }
                    else
                        DrawTouchGripper(g, contextRectTop[4]);
                }
                if (bottomLeft)
                {
                    if (gripPainter1 != null)
                    {
                        gripPainter1.PaintTouchGripper(g, contextRectTop[5], TouchSelectionGripperThickness, TouchSelectionGripperBackColor, TouchSelectionGripperLineColor);
                    }
                    else
                        DrawTouchGripper(g, contextRectTop[5]);
                }
            }
            else if (rowCrossSectionIndex == -1 && (this.SelectionBlockFlags & SelectionBlockOptions.Rows) == SelectionBlockOptions.Rows || sheetView.EffectiveOperationMode == OperationMode.ExtendedSelect)
            {   // Rows or Entire Range Selected
                if (topRight)
                {
                    if (gripPainter1 != null)
                    {
                        gripPainter1.PaintTouchGripper(g, contextRectTop[2], TouchSelectionGripperThickness, TouchSelectionGripperBackColor, TouchSelectionGripperLineColor);
                    }
                    else
                        DrawTouchGripper(g, contextRectTop[2]);
                }
                if (bottomRight)
                {
                    if (gripPainter1 != null)
                    {
                        gripPainter1.PaintTouchGripper(g, contextRectTop[3], TouchSelectionGripperThickness, TouchSelectionGripperBackColor, TouchSelectionGripperLineColor);
                    }
                    else
                        DrawTouchGripper(g, contextRectTop[3]);
                }
            }
        }
        // paint simple grippers
        private void DrawTouchGripper(Graphics g, Rectangle thumbRectangle)
        {
            // A thickness of 0 becomes 2, and empty colors become black for the line and white for
            // the fill.
            int gripperThickness = TouchSelectionGripperThickness;
            if (gripperThickness == 0)
                gripperThickness = 2;
            Color lineColor = TouchSelectionGripperLineColor;
            if (lineColor.IsEmpty)
                lineColor = Color.Black;
            Color intColor = TouchSelectionGripperBackColor;
            if (intColor.IsEmpty)
                intColor = Color.White;

            // The ring is drawn inset by half the pen width so the stroke stays inside the square,
            // then the fill is inset again to sit inside the ring. For example, a 16-pixel square
            // with thickness 2 gives a 14-pixel ring and a 12-pixel fill. A negative thickness
            // draws no ring and fills the whole square.
            if (gripperThickness > 0)
            {
                thumbRectangle.Inflate(-gripperThickness / 2, -gripperThickness / 2);
                using (Pen p = new Pen(lineColor, gripperThickness))
                {
                    g.DrawEllipse(p, thumbRectangle);
                }
                thumbRectangle.Inflate(-gripperThickness / 2, -gripperThickness / 2);
            }
            using (Brush b = new SolidBrush(intColor))
                g.FillEllipse(b, thumbRectangle);
        }

        /// <summary>
        /// Sets start and end to the active pane index on one axis and then widens them at the
        /// edges. Index -1 ends at cellCount when there is one pane and at 0 otherwise. Index 0
        /// starts at -1 and ends at cellCount when there is one pane. The last index ends at
        /// cellCount. Index equal to cellCount starts at -1 when cellCount is 1. Example: 3 panes
        /// and index 2 give start 2 and end 3.
        /// </summary>
        private void GetFocusIndexBounds(bool column, ref int crossSectionStart, ref int crossSectionEnd)
        {
            var viewport = GetRowHeaderPane(true);
            int crossSectionIndexNew = column ? GetActiveRowPane() : GetActiveColumnPane();
            int cellCount = column ? viewport.ColumnCount : viewport.RowCount;
            crossSectionStart = crossSectionIndexNew;
            crossSectionEnd = crossSectionIndexNew;
            if (crossSectionIndexNew == -1)
            {
                if (crossSectionIndexNew + 2 == cellCount)
                {
                    crossSectionEnd = cellCount;
                }
                else
                {
                    crossSectionEnd = 0;
                }
            }
            else if (crossSectionIndexNew == 0)
            {
                crossSectionStart = -1;
                if (crossSectionIndexNew + 1 == cellCount)
                {
                    crossSectionEnd = cellCount;
                }
            }
            else if (crossSectionIndexNew == cellCount - 1)
            {
                crossSectionEnd = cellCount;
            }
            else if (crossSectionIndexNew == cellCount && crossSectionIndexNew - 1 == 0)
            {
                crossSectionStart = -1;
            }
        }
    }
    #endregion
}
