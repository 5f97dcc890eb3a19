/*
 * Puts the active cell of the active sheet into edit mode: a chain of guard checks returns early,
 * then the cell's on-screen rectangle is worked out inside the active row and column panes,
 * including merged or spanned cells and clipping at the frozen line. Restriction, lock, protection
 * and static-editor checks follow; the editor is chosen from the cell style, or a shared general
 * cell type in formula mode, and an Appearance is built for it. The editor control is created,
 * sized over an overlay control and started, and the triggering key, mouse or window message is
 * forwarded to it. The formula text box is then synchronised. The finally block always resets
 * skipEditorCleanup, EditingSheetViewIndex, any DPI-scaled fonts and a pending copy selection.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace FarPoint.Win.Spread
{
    public partial class SpreadView : System.Runtime.Serialization.ISerializable, IDisposable, IFormulaContext
    {
        #region methods

        /// <summary>
        /// eventArgs is the event that triggered the edit and decides how focus and input are
        /// forwarded at the end. formulaMode may be switched off here. When message.HWnd is
        /// non-zero, the window message is posted to the editor once it exists. initialValue
        /// replaces the cell value only for UniversalCellType editors. fromFormulaBar suppresses
        /// every move of focus away from the formula bar. Any guard that fails returns before an
        /// editor is built, but the finally block still runs.
        /// </summary>
        internal void BeginCellEdit(EventArgs eventArgs, bool formulaMode, ref System.Windows.Forms.Message message, object initialValue = null, bool fromFormulaBar = false, bool isEnabled = false)
        {
            // Read before the try so that the finally block can compute EditingSheetViewIndex from
            // it even when an early return happens inside the try.
            SheetView activeSheetView = GetSheetView();
            // True while the Appearance fonts have been DPI-scaled at 654. It is cleared after the
            // reset at 983, so the finally block resets the fonts only if an early return or an
            // exception skipped that point.
            bool ctsMode = false;
            // Filled from the cell style and passed to the editor factory. It is declared outside
            // the try so that the finally block can call ResetFonts on it.
            Appearance field = new Appearance();
            try
            {
                if (IsModelessFormShowing)
                {
                    return;
                }

                // Refuses to nest edits: no edit starts while an edit is stopping, while a
                // windowless object is active, or while any view is already editing.
                if (this.spreadControl._kf || this.IsStoppingEdit || ((this.spreadControl != null) && (this.spreadControl.ActiveWindowlessObject != null)) || this.spreadControl.p_d.IsAnyViewEditing())
                {
                    return;
                }

                // An empty sheet, or one with no visible row or column available, has no cell that
                // could host an editor.
                if (activeSheetView == null || activeSheetView.RowCount == 0 || !activeSheetView.IsRowVisibleAvailable || !activeSheetView.IsColumnVisibleAvailable)
                {
                    return;
                }

                // Other states in which editing is refused: the form is closing, the enhanced
                // shape engine has drawing objects selected, or IsRowModeActive returns false.
                if (this.formClosing || spreadControl == null || (spreadControl.Features.EnhancedShapeEngine && Sheets.Count !=0 && ((GrapeCity.Spreadsheet.Worksheet)activeSheetView.Worksheet).Drawing.ContainsSelectedDrawingObjects) || this.IsRowModeActive() == false)
                {
                    return;
                }

                // These active indices are read once here. The scroll, segment and span lookups
                // below all work from them.
                int rowActive = activeSheetView.ActiveRowIndex;
                int columnActive = activeSheetView.ActiveColumnIndex;

                // The active cell is checked as a one-cell selection rectangle (same start and end
                // row and column).
                if (!IsCellSelectionAllowed(activeSheetView, rowActive, columnActive, rowActive, columnActive))
                {
                    return;
                }

                // Stays true for the whole setup. The finally block always puts it back to false,
                // whatever path leaves the method.
                this.skipEditorCleanup = true;
                this.BeginDragFill(true, true);

                this.ClearActiveEditState();

                this.UpdatePanelState(true);

                if (this.spreadControl._kt)
                {
                    this.spreadControl._kt = false;
                }

                if (spreadControl._ks != null)
                {
                    spreadControl._ks.Close();
                }

                if (ShouldFireTouchStripOpening)
                {
                    this.ShouldFireTouchStripOpening = false;
                }

                // the active cell is already being edited: only move the focus into the editor
                if (!(eventArgs is System.Windows.Forms.KeyPressEventArgs))
                {
                    // A QueryValueEventArgs supplies the starting text from its Result, but only
                    // when the caller passed no initialValue. For example, Result 42 gives "42"; a
                    // null Result leaves initialValue null.
                    QueryValueEventArgs queryArgs = eventArgs as QueryValueEventArgs;
                    System.Windows.Forms.MouseEventArgs mouseArgs = eventArgs as System.Windows.Forms.MouseEventArgs;
                    if (queryArgs != null)
                    {
                        if (initialValue == null)
                        {
                            initialValue = queryArgs.Result?.ToString();
                        }
                    }
                    else if (mouseArgs == null || mouseArgs.Clicks == 1)
                    {
                        // Reached for non-key events other than queries, with no mouse or a single
                        // click. If the same cell is already in edit mode, no new editor is built;
                        // a double click (Clicks 2) skips this and rebuilds the editor.
                        if (EditMode && ActiveRow == rowActive && ActiveColumn == columnActive)
                        {
                            // If the formula text box holds the focus, it keeps it and nothing
                            // else happens.
                            if (formulaTextBox == null || !formulaTextBox.ContainsFocus)
                            {
                                // The editor takes focus and the method ends. The owner is only
                                // touched when the editor cannot take focus.
                                if (!editorControl.ContainsFocus && editorControl.CanFocus)
                                {
                                    editorControl.Focus();
                                    return;
                                }
                                // PostMessage is asynchronous, so the owner handles the message
                                // after this call has unwound.
                                if (!Owner.CanFocus)
                                {
                                    // WM_SETFOCUS
                                    PostMessage(Owner.Handle, 7u, 0, 0);
                                }
                            }
                            // Every path through the already-editing branch ends here without
                            // rebuilding the editor.
                            return;
                        }
                    }
                }

                // Any row or column view index means the view order differs from the model order.
                // In that case the merged-span rectangle path at 196 is skipped and the cell is
                // taken from plain row and column segments.
                bool isFilterApplied = activeSheetView.Models.IsAnyColumnViewIndexSet() || activeSheetView.Models.IsAnyRowViewIndexSet();

                // Re-entrancy guard. The flag is true only during the spreadControl.Focus call at
                // 114, so a BeginCellEdit raised from that focus change returns here.
                if (isFocusingEditor)
                {
                    return;
                }

                //move focus to spread
                if (fromFormulaBar == false && !spreadControl.Focused)
                {
                    isFocusingEditor = true;
                    spreadControl.Focus();
                    isFocusingEditor = false;

                    // If focusing the spread failed and edit overflow is in effect, the edit is
                    // abandoned.
                    if (!spreadControl.ContainsFocus && EffectiveAllowEditOverflow)
                    {
                        return;
                    }
                }

                GridLine horLines = activeSheetView.HorizontalGridLine;
                GridLine vertLines = activeSheetView.VerticalGridLine;

                bool isRTL = IsRightToLeft();

                int columnViewportCount = 0;
                int rowViewportCount = 0;
                int frozenColumnCount = 0;
                int frozenRowCount = 0;
                // Provides the frozen row and column counts and the viewport counts that the
                // collapsed-border calculation below needs.
                GetGridLineSizes(activeSheetView, vertLines, horLines, out frozenColumnCount, out frozenRowCount, out columnViewportCount, out rowViewportCount);

                int frozenColumnViewportLastWidth = 0, actualFrozenRowCount = 0, actualFrozenColumnCount = 0;
                this.GetCollapsedBorderSizes(frozenRowCount, columnViewportCount, rowViewportCount, out actualFrozenColumnCount, out actualFrozenRowCount, out frozenColumnViewportLastWidth);

                OperationMode operationMode = this.OperationMode;
                // Index, origin and size of the active row and column panes. These bound the
                // editor rectangle and drive the clipping at 300–316.
                int rowViewport = this.GetActiveRowPane();
                int columnViewport = this.GetActiveColumnPane();
                int columnViewportX = this.GetViewportX(columnViewport);
                int rowViewportY = this.GetViewportY(rowViewport);
                int columnViewportWidth = this.GetViewportWidth(columnViewport, true);
                int rowViewportHeight = this.GetViewportHeight(rowViewport, true);

                // When the active row pane is the last one (index equal to the pane count) and has
                // zero height, frozen rows are not stuck to the edge, and the previous pane holds
                // the active row, the previous pane is used instead. Example: pane count 2, pane 2
                // height 0, row found in pane 1, so Y and height come from pane 1.
                if ((rowViewportHeight == 0) && (rowViewport == this.GetRowPaneCount()) && (!activeSheetView.StickFrozenRowsToEdge()) && (this.GetRowSegmentInPane(rowViewport - 1, rowActive) != null))
                {
                    rowViewport--;
                    rowViewportY = this.GetViewportY(rowViewport);
                    rowViewportHeight = this.GetViewportHeight(rowViewport, true);
                }

                // The same fallback for a zero-width last column pane, using the previous column
                // pane when it contains the active column.
                if ((columnViewportWidth == 0) && (columnViewport == this.GetColumnPaneCount()) && (!activeSheetView.StickFrozenColumnsToEdge()) && (this.GetColumnSegmentInPane(columnViewport - 1, columnActive) != null))
                {
                    columnViewport--;
                    columnViewportX = this.GetViewportX(columnViewport);
                    columnViewportWidth = this.GetViewportWidth(columnViewport, true);
                }

                //no editing in read-only and selection-only modes, except at design time
                if (!activeSheetView.DesignMode && ((operationMode == OperationMode.ReadOnly) || (operationMode == OperationMode.SingleSelect) || (operationMode == OperationMode.MultiSelect) || (operationMode == OperationMode.ExtendedSelect)))
                {
                    // Normal, row-mode and other operation modes not listed here fall through and
                    // allow editing.
                    return;
                }

                // Scrolls the active cell into view before the segments are read, so the lookups
                // below find it inside the pane.
                if (this.HasVerticalChildRelations() || (activeSheetView.DataModel.IsEditable(rowActive, columnActive)))
                {
                    this.ShowActiveCell(VerticalPosition.Nearest, HorizontalPosition.Nearest);
                }

                // Either segment is null when the active row or column is not laid out in the
                // chosen pane. cellRectangleData is non-null when the cell belongs to a span.
                var rowData = this.GetRowSegmentInPane(rowViewport, rowActive);
                var colData = this.GetColumnSegmentInPane(columnViewport, columnActive);
                var cellRectangleData = this.GetCellStart(rowViewport, columnViewport, rowActive, columnActive);

                GrapeCity.Spreadsheet.StyleFormat s = GrapeCity.Spreadsheet.StyleFormat.Empty;

                // Stay -1 when no rectangle can be found at 179. In that case the formula bar sync
                // at 1142 still reads these values.
                int row = -1;
                int column = -1;

                // The editor can only be placed when a span rectangle exists or both segments were
                // found.
                if (((cellRectangleData != null) || ((rowData != null) && (colData != null))))
                {
                    // An editor that is already open must stop successfully first. If
                    // StopCellEditing returns false, the new edit is dropped and the old editor
                    // stays open.
                    if ((this.editorControl != null) && (!this.StopCellEditing()))
                    {
                        return;
                    }
                    // The filter bar editor must likewise stop, or the edit is dropped.
                    if ((this.filterBarControl != null) && (!this.StopFilterBarEditing()))
                    {
                        return;
                    }

                    int x = 0;
                    int y = 0;
                    int width = 0;
                    int height = 0;
                    bool cellFound = false;

                    if (isFilterApplied == false && cellRectangleData != null)
                    {
                        // A span with p_e 0 is always handled. Any other p_e needs
                        // AllowEditOverflow. Only p_e values 0 and 2 are handled; others leave
                        // cellFound false and use the single-cell fallback at 272.
                        if ((cellRectangleData.p_e == 0) || AllowEditOverflow)
                        {
                            switch (cellRectangleData.p_e)
                            {
                                case 0:
                                    {
                                        // Case 0 uses the span's own anchor (p_c, p_d) as the
                                        // edited cell, which need not be the active indices.
                                        row = cellRectangleData.p_c;
                                        column = cellRectangleData.p_d;

                                        AxisBandList viewportSplitInfo = this.GetColumnPane(columnViewport, true);
                                        // The left edge is clamped to the start of the pane's
                                        // first band; right-to-left uses Min instead of Max.
                                        // Example, left to right: p_l 40, band start 60, p_p 100
                                        // gives x 60 and width 100 − 20 = 80, so the part scrolled
                                        // out of the pane is removed from the width.
                                        if (IsLeftToRight())
                                        {
                                            x = Math.Max(viewportSplitInfo[0].Start, cellRectangleData.p_l);
                                        }
                                        else
                                        {
                                            x = Math.Min(viewportSplitInfo[0].Start, cellRectangleData.p_l);
                                        }
                                        int y2 = this.GetViewportY(rowViewport);

                                        // The top is clamped to the pane's Y in the same way. The
                                        // height is clipped against the pane bottom later, at 316.
                                        y = Math.Max(cellRectangleData.p_m, y2);
                                        width = (cellRectangleData.p_p - (x - cellRectangleData.p_l));
                                        height = cellRectangleData.p_q;

                                        // The span is kept so later code knows the editor covers a
                                        // merged area.
                                        this.mergedCellInfo = cellRectangleData;
                                        cellFound = true;
                                        break;
                                    }
                                case 2:
                                    // With p_a of -1, the span counts only when its anchor is
                                    // exactly the active row and column segment. A 1×1 CellSpan
                                    // sized from the segments is then built.
                                    if (cellRectangleData.p_a == -1)
                                    {
                                        if ((cellRectangleData.p_c == rowData.Index) && (cellRectangleData.p_d == colData.Index))
                                        {
                                            row = rowData.Index;
                                            column = colData.Index;

                                            x = colData.Start;
                                            y = rowData.Origin;
                                            width = colData.Size;
                                            height = rowData.Size;
                                            this.mergedCellInfo = new CellSpan(row, column, 1, 1, x, y, width, height, cellRectangleData.p_c, cellRectangleData.p_d, 2, -1, -1, -1, -1, -1, -1);

                                            cellFound = true;
                                        }
                                    }
                                    else
                                    {
                                        // Otherwise the active column must lie in [p_a, p_b).
                                        // Example: p_a 3 and p_b 6 accept columns 3, 4 and 5;
                                        // column 6 falls through to the fallback.
                                        column = colData.Index;

                                        if ((column >= cellRectangleData.p_a) && (column < cellRectangleData.p_b))
                                        {
                                            row = cellRectangleData.p_c;
                                            x = colData.Start;
                                            y = cellRectangleData.p_m;
                                            height = cellRectangleData.p_q;

                                            int span_Right = cellRectangleData.p_b;
                                            // If p_b equals p_h, the width runs to the span's end
                                            // (p_p minus the offset of x from p_l). Otherwise it
                                            // runs to the right edge of column p_b's segment in
                                            // this pane.
                                            if (span_Right == cellRectangleData.p_h)
                                            {
                                                width = cellRectangleData.p_p - (x - cellRectangleData.p_l);
                                            }
                                            else
                                            {
                                                AxisBand columnViewInfo = this.GetColumnSegmentInPane(columnViewport, span_Right);
                                                width = (columnViewInfo.Start + columnViewInfo.Size) - x;
                                            }
                                            // The column count is span_Right − column + 1; for
                                            // example, column 4 and span_Right 6 give 3.
                                            // cellRectangleData is replaced too, so the rebuild at
                                            // 319 reads the new anchor.
                                            this.mergedCellInfo = cellRectangleData = new CellSpan(row, column, cellRectangleData.p_j, ((span_Right - column) + 1), x, y, width, height, row, column, 2, cellRectangleData.p_r, cellRectangleData.p_s, cellRectangleData.p_t, cellRectangleData.p_u, column, span_Right);
                                            cellFound = true;
                                        }
                                    }
                                    break;
                            }
                        }
                    }
                    // Single-cell fallback: the rectangle comes straight from the active row and
                    // column segments, and no merged info is kept.
                    if (!cellFound)
                    {
                        row = rowData.Index;
                        column = colData.Index;
                        x = colData.Start;
                        y = rowData.Origin;
                        width = colData.Size;
                        height = rowData.Size;
                        this.mergedCellInfo = null;
                    }

                    GrapeCity.Spreadsheet.WorksheetOptions sheetOptions = ((GrapeCity.Spreadsheet.Worksheet)activeSheetView.Worksheet).Options;
                    // Extra pixels of a frozen line thicker than 1. Example: thickness 3 gives 2,
                    // and the frozen pane loses 2 + 1 = 3 pixels on the side next to the line.
                    int frozenLineExtra = (sheetOptions.FrozenLineThickness > 1) ? (sheetOptions.FrozenLineThickness - 1) : 0;
                    int viewportLeft = columnViewportX;
                    int viewportRight = columnViewportX + columnViewportWidth;

                    // Pane -1 is trimmed on the side that meets the frozen line: the right side
                    // when left to right, the left side when right to left.
                    if ((columnViewport == -1) && (frozenLineExtra > 0))
                    {
                        if (this.IsRightToLeft())
                        {
                            viewportLeft += frozenLineExtra + 1;
                        }
                        else
                        {
                            viewportRight -= frozenLineExtra + 1;
                        }
                    }

                    if (this.IsLeftToRight())
                    {
                        // Left to right, only the right edge is clipped, never below zero.
                        // Example: x 500, width 120, viewportRight 580 gives width 80.
                        width = Math.Max(0, Math.Min(width, viewportRight - x));
                    }
                    else
                    {
                        // Right to left, the left edge is pulled in to viewportLeft while the
                        // right edge stays. Example: x 10, width 50, viewportLeft 20 gives
                        // curRight 60, x 20, width 40.
                        int curRight = x + width;
                        x = Math.Max(x, viewportLeft);
                        width = Math.Max(0, Math.Min(width, curRight - x));
                    }
                    int viewportBottom = rowViewportY + rowViewportHeight;

                    if ((rowViewport == -1) && (frozenLineExtra > 0))
                    {
                        viewportBottom -= frozenLineExtra + 1;
                    }
                    // The height is clipped to the pane bottom, or to the trimmed bottom in pane
                    // -1, and never goes negative.
                    height = Math.Max(0, Math.Min(height, viewportBottom - y));
                    if (this.mergedCellInfo != null)
                    {
                        // Rebuilt with the clipped rectangle while keeping the span's p_f, p_i,
                        // p_j and p_k. mergedCellInfo is only ever set when cellRectangleData is
                        // non-null, so reading cellRectangleData here follows from that.
                        this.mergedCellInfo = new CellSpan(this.mergedCellInfo.p_f, this.mergedCellInfo.p_i, this.mergedCellInfo.p_j, this.mergedCellInfo.p_k, x, y, width, height, cellRectangleData.p_c, cellRectangleData.p_d, cellRectangleData.p_e, -1, -1, -1, -1, -1, -1);
                    }

                    //if column or row data is restricted, check if row and column are in range
                    if (activeSheetView.IsColumnDataRestricted || activeSheetView.RuntimeAllowFlag)
                    {
                        // By default, the limits are the data model's full row and column counts.
                        // A model implementing INonEmptyCells narrows them to its non-empty
                        // counts.
                        int NonEmptyColumnCount = activeSheetView.DataModel.ColumnCount;
                        int NonEmptyRowCount = activeSheetView.DataModel.RowCount;

                        if (activeSheetView.DataModel is FarPoint.Win.Spread.Model.INonEmptyCells)
                        {
                            FarPoint.Win.Spread.Model.INonEmptyCells nonEmptyModel = (FarPoint.Win.Spread.Model.INonEmptyCells)activeSheetView.DataModel;
                            NonEmptyColumnCount = nonEmptyModel.NonEmptyColumnCount;
                            NonEmptyRowCount = nonEmptyModel.NonEmptyRowCount;
                        }

                        //if edit restricted
                        if (activeSheetView.RuntimeAllowFlag && activeSheetView.IsColumnDataRestricted && NonEmptyRowCount < row && NonEmptyColumnCount < column)
                        {
                            // Both limits are tested first, so a cell past both reports
                            // ColumnAndRowRestricted rather than one of the single errors. The
                            // comparisons are strict: with NonEmptyRowCount 10, row 10 passes and
                            // row 11 is refused. m_kr runs only when m_kv returns false; the edit
                            // ends either way.
                            if (this.spreadControl.m_kv(this, true, FarPoint.Win.Spread.EditError.ColumnAndRowRestricted, row, column, ResourceHolder.Resources.GetString("EditError.ColumnAndRowRestricted")) == false)
                            {
                                this.spreadControl.m_kr(this, FarPoint.Win.Spread.EditError.ColumnAndRowRestricted, row, column);
                            }
                            return;
                        }
                        // Row limit alone, applied when the runtime flag is set.
                        if (activeSheetView.RuntimeAllowFlag && NonEmptyRowCount < row)
                        {
                            if (this.spreadControl.m_kv(this, true, FarPoint.Win.Spread.EditError.RowRestricted, row, column, ResourceHolder.Resources.GetString("EditError.RowRestricted")) == false)
                            {
                                this.spreadControl.m_kr(this, FarPoint.Win.Spread.EditError.RowRestricted, row, column);
                            }
                            return;
                        }
                        // Column limit alone, applied when column data is restricted.
                        if (activeSheetView.IsColumnDataRestricted && NonEmptyColumnCount < column)
                        {
                            if (this.spreadControl.m_kv(this, true, FarPoint.Win.Spread.EditError.ColumnRestricted, row, column, ResourceHolder.Resources.GetString("EditError.ColumnRestricted")) == false)
                            {
                                this.spreadControl.m_kr(this, FarPoint.Win.Spread.EditError.ColumnRestricted, row, column);
                            }
                            return;
                        }
                    }
                    // Converts view to model indices, since filtering or sorting can reorder the
                    // view. The editability test and the value read below both use the model
                    // position.
                    int modelRowFromViewRow = activeSheetView.GetModelRowFromViewRow(row);
                    int modelColumnFromViewColumn = activeSheetView.GetModelColumnFromViewColumn(column);
                    // Only checked in debug builds; release builds go straight to IsEditable.
                    System.Diagnostics.Debug.Assert(activeSheetView.DataModel != null);

                    // A cell the model reports as not editable is refused with CellIsLocked, using
                    // the same m_kv / m_kr sequence as the restriction checks.
                    if (activeSheetView.DataModel.IsEditable(modelRowFromViewRow, modelColumnFromViewColumn) == false)
                    {
                        if (this.spreadControl.m_kv(this, true, FarPoint.Win.Spread.EditError.CellIsLocked, row, column, ResourceHolder.Resources.GetString("EditError.CellIsLocked")) == false)
                        {
                            this.spreadControl.m_kr(this, FarPoint.Win.Spread.EditError.CellIsLocked, row, column);
                        }
                        return;
                    }

                    s = activeSheetView.GetStyleFormat(row, column);

                    bool legacyStyle = (this.spreadControl.LegacyBehaviors & FarPoint.Win.Spread.LegacyBehaviors.Style) == LegacyBehaviors.None;

                    // On a protected sheet, a style marked locked is refused. The legacyStyle flag
                    // is passed into StyleBridge.IsLocked.
                    if (activeSheetView.Protect && StyleBridge.IsLocked(ref s, legacyStyle))
                    {
                        if (this.spreadControl.m_kv(this, true, FarPoint.Win.Spread.EditError.CellIsLocked, row, column, ResourceHolder.Resources.GetString("EditError.CellIsLocked")) == false)
                        {
                            this.spreadControl.m_kr(this, FarPoint.Win.Spread.EditError.CellIsLocked, row, column);
                        }
                        return;
                    }
                    // The style provides the editor. When it has none and legacyStyle is true, the
                    // shared UniversalCellType instance is used.
                    this.activeEditor = StyleBridge.GetEditor(ref s);
                    if (this.activeEditor == null && legacyStyle)
                    {
                        activeEditor = FarPoint.Win.Spread.CellType.UniversalCellType.Instance;
                    }

                    // Prevent editing on cell styles with a static editor
                    if (this.activeEditor is FarPoint.Win.Spread.CellType.IStaticSupport && ((FarPoint.Win.Spread.CellType.IStaticSupport)activeEditor).Static)
                    {
                        if (this.spreadControl.m_kv(this, true, FarPoint.Win.Spread.EditError.CellIsLocked, row, column, ResourceHolder.Resources.GetString("EditError.CellIsLocked")) == false)
                        {
                            this.spreadControl.m_kr(this, FarPoint.Win.Spread.EditError.CellIsLocked, row, column);
                        }
                        return;
                    }

                    // Progress cells never get an editor. This message is a literal string, not a
                    // resource lookup.
                    if (StyleBridge.GetCellType(ref s) is FarPoint.Win.Spread.CellType.ProgressCellType)
                    {
                        if (this.spreadControl.m_kv(this, true, FarPoint.Win.Spread.EditError.CellIsLocked, row, column, "Progress cell has no editor") == false)
                        {
                            this.spreadControl.m_kr(this, FarPoint.Win.Spread.EditError.CellIsLocked, row, column);
                        }
                        return;
                    }
                    var richText = false;

                    // A WorksheetDataModel is read through GetUnspilledValue at model indices.
                    // Other models use GetValue at view indices.
                    object text = activeSheetView.DataModel is FarPoint.Win.Spread.Model.WorksheetDataModel
                        ? ((GrapeCity.Spreadsheet.WorksheetBase)activeSheetView.Worksheet).GetUnspilledValue(modelRowFromViewRow, modelColumnFromViewColumn)
                        : activeSheetView.GetValue(row, column);

                    // formulaMode is replaced by m_bi's result, which is told whether the value is
                    // RichText. The richText flag, set by reference, ends the edit when true.
                    // editOnEnter is used at 677 when RichTextEditMode is Unspecified.
                    formulaMode = spreadControl.m_bi(formulaMode, text is GrapeCity.Spreadsheet.RichText, ref richText, out var editOnEnter);

                    if (richText == true)
                    {
                        return;
                    }

                    bool readOnly = false;
                    // In formula mode, an editor that is neither a formula editor nor universal is
                    // swapped for the shared GeneralCellType. That type is recreated when it is
                    // missing or its b is null or disposed. The original editor's read-only state
                    // is carried across, preferring its b's ReadOnly when b exists.
                    if (formulaMode && !(activeEditor is FarPoint.Win.Spread.CellType.IFormulaEditor) && !(activeEditor is FarPoint.Win.Spread.CellType.IUniversalCellType))
                    {
                        if ((this.defaultCellType == null) || (this.defaultCellType.b == null) || this.defaultCellType.b.IsDisposed)
                        {
                            this.defaultCellType = new FarPoint.Win.Spread.CellType.GeneralCellType();
                        }

                        readOnly = defaultCellType.ReadOnly;

                        if (activeEditor is FarPoint.Win.Spread.CellType.EditBaseCellType)
                        {
                            if (((FarPoint.Win.Spread.CellType.EditBaseCellType)activeEditor).b != null)
                            {
                                readOnly = ((FarPoint.Win.Spread.CellType.EditBaseCellType)activeEditor).b.ReadOnly;
                            }
                            else
                            {
                                readOnly = ((FarPoint.Win.Spread.CellType.EditBaseCellType)activeEditor).ReadOnly;
                            }
                        }
                        // Holds the original editor's arrow-key setting before activeEditor is
                        // replaced on the next line.
                        this.ArrowKeyHandler = activeEditor as IAllowArrowKeysMoveActiveCell;
                        this.activeEditor = this.defaultCellType;

                        // The reused general cell type takes the original editor's arrow-key
                        // setting. When the original had none, the setting is reset to None so
                        // that a value from an earlier edit does not carry over.
                        if (this.ArrowKeyHandler != null && activeEditor is IAllowArrowKeysMoveActiveCell)
                        {
                            ((IAllowArrowKeysMoveActiveCell)activeEditor).AllowArrowKeysMoveActiveCell = this.ArrowKeyHandler.AllowArrowKeysMoveActiveCell;
                        }
                        else if (activeEditor is IAllowArrowKeysMoveActiveCell)
                        {
                            ((IAllowArrowKeysMoveActiveCell)activeEditor).AllowArrowKeysMoveActiveCell = FlagArrowKeys.None;
                        }
                        ((FarPoint.Win.Spread.CellType.GeneralCellType)this.activeEditor).ReadOnly = readOnly;
                    }
                    else if (this.activeEditor is FarPoint.Win.Spread.CellType.EditBaseCellType)
                    {
                        // Outside the formula swap, an EditBaseCellType's read-only state comes
                        // from its b when b has an editor text box, and otherwise from the cell
                        // type itself.
                        if (((FarPoint.Win.Spread.CellType.EditBaseCellType)this.activeEditor).b != null
                            && ((FarPoint.Win.Spread.CellType.EditBaseCellType)this.activeEditor).b.EditorTextBox != null)
                        {
                            readOnly = ((FarPoint.Win.Spread.CellType.EditBaseCellType)this.activeEditor).b.ReadOnly;
                        }
                        else
                        {
                            readOnly = ((FarPoint.Win.Spread.CellType.EditBaseCellType)this.activeEditor).ReadOnly;
                        }
                    }

                    // Right to left, the style's left and right padding are swapped and written
                    // back into s. Example: Left 2 and Right 8 become Left 8 and Right 2.
                    if (IsRightToLeft())
                    {
                        CellPadding cellPadding = StyleBridge.GetCellPadding(ref s);

                        if (cellPadding != null)
                        {
                            int left = cellPadding.Left;
                            cellPadding.Left = cellPadding.Right;
                            cellPadding.Right = left;
                            StyleBridge.SetCellPadding(ref s, cellPadding);
                        }
                    }

                    AppearanceStyleInfo dynaAppear = null;

                    // The validation matrix holds, per model cell, a list of ConditionalAction
                    // entries.
                    SparseMatrix validationMatrix = activeSheetView.ValidationsInternal?._a;
                    List<CellDecoration> validationList = null;
                    bool no1 = false, no2 = false, no3 = false;

                    if (validationMatrix != null && validationMatrix.ElementCount > 0)
                    {
                        validationList = new List<CellDecoration>();
                        List<ConditionalAction> validationListForAutomatic = validationMatrix[activeSheetView.GetModelRowFromViewRow(row), activeSheetView.GetModelColumnFromViewColumn(column)] as List<ConditionalAction>;
                        if (validationListForAutomatic != null && validationListForAutomatic.Count > 0)
                        {
                            int n = validationListForAutomatic.Count;
                            // Scans from the last entry to the first and takes at most one entry
                            // per LayoutMode. Flexible supplies the invalid-cell style; Auto and
                            // Fixed go to validationList. Because the scan runs from the end,
                            // later entries win. Example: [Auto A, Flexible F, Auto B] keeps B and
                            // F and skips A. The loop stops once all three modes are found.
                            for (int i = n - 1; i >= 0; i--)
                            {
                                ConditionalAction dataValidationOnAutomaticUi = validationListForAutomatic[i];
                                if (!no1 && dataValidationOnAutomaticUi._a == LayoutMode.Flexible)
                                {
                                    dynaAppear = ((IInvalidStyleSource)dataValidationOnAutomaticUi._b).InvalidCellStyle;
                                    no1 = true;
                                }
                                else if (!no2 && dataValidationOnAutomaticUi._a == LayoutMode.Auto)
                                {
                                    validationList.Add((CellDecoration)dataValidationOnAutomaticUi);
                                    no2 = true;
                                }
                                else if (!no3 && dataValidationOnAutomaticUi._a == LayoutMode.Fixed)
                                {
                                    validationList.Add((CellDecoration)dataValidationOnAutomaticUi);
                                    no3 = true;
                                }
                                if (no1 & no2 & no3)
                                {
                                    break;
                                }
                            }
                        }
                    }

                    // The Flexible entry's invalid style is resolved against the owner and the
                    // cell value, then merged into the cell style before the appearance is built.
                    if (dynaAppear != null)
                    {
                        StyleBridge.ApplyStyleInfo(ref s, dynaAppear.GetActualStyle(new DynamicStyleInfoContext(Owner, text)));
                    }

                    var sWorksheet = activeSheetView.Worksheet;
                    var book = sWorksheet.Workbook;
                    var uct = activeEditor as FarPoint.Win.Spread.CellType.UniversalCellType;
                    // UniversalCellType editors skip building the Appearance and are created
                    // through CreateEditorControl at 680 instead of the shared editor factories.
                    bool doNotReuse = (uct != null);

                    if (!doNotReuse)
                    {
                        // The Appearance is filled from the style. The font falls back to the
                        // spread's font. Visual styles fall back from the appearance's own value,
                        // to the sheet's, to defaultVisualStyles, skipping Nonspecific at each
                        // step.
                        StyleBridge.ApplyToAppearance(ref s, book, ref field, false);

                        if (field.Font == null)
                        {
                            field.Font = this.spreadControl.Font;
                        }

                        VisualStyles finalvisualStyle = this.defaultVisualStyles;
                        if (activeSheetView != null && activeSheetView.VisualStyles != FarPoint.Win.VisualStyles.Nonspecific)
                        {
                            finalvisualStyle = activeSheetView.VisualStyles;
                        }

                        field.VisualStyles = (field.VisualStyles == FarPoint.Win.VisualStyles.Nonspecific) ? finalvisualStyle : field.VisualStyles;
                    }

                    var richTextStyleProvider = activeEditor as IPreferredSizeProvider;
                    // An editor implementing IPreferredSizeProvider can veto the edit:
                    // HandleCellEvent returning false ends it. It receives model indices of the
                    // active cell.
                    if (richTextStyleProvider != null && !richTextStyleProvider.HandleCellEvent(activeSheetView.Worksheet, activeSheetView.GetModelRowFromViewRow(rowActive), activeSheetView.GetModelColumnFromViewColumn(columnActive), eventArgs))
                    {
                        return;
                    }

                    // With no editor, none of the creation steps run, but the windowless-object,
                    // formula-bar and sparkline steps after 1129 still do.
                    if (activeEditor != null)
                    {
                        object value = null;
                        object clipValue = null;

                        if (formulaMode)
                        {
                            // If the cell lies inside a dynamic array whose anchor is another
                            // cell, formula mode is turned off and value stays null.
                            var arrayRangeInfo = sWorksheet.GetDynamicArrayRange(modelRowFromViewRow, modelColumnFromViewColumn, expandingOnly: false, autoResize: false);
                            if (false == arrayRangeInfo.IsEmpty() && arrayRangeInfo.Column >= 0
                                && (arrayRangeInfo.Column != modelColumnFromViewColumn || arrayRangeInfo.Row != modelRowFromViewRow))
                            {
                                formulaMode = false;
                            }
                            else
                            {
                                // The formula comes from the sheet, unless a UniversalCellType
                                // editor was given an initialValue. An empty formula replaces
                                // eventArgs with a '=' key press, which is forwarded at 1046. A
                                // formula such as "SUM(A1)" becomes the value "=SUM(A1)".
                                string formula = (initialValue == null || !doNotReuse) ? activeSheetView.ReadFormula(row, column, false) : initialValue.ToString();

                                if (string.IsNullOrEmpty(formula))
                                {
                                    eventArgs = new System.Windows.Forms.KeyPressEventArgs('=');
                                }
                                else
                                {
                                    value = "=" + formula;
                                }
                            }
                        }
                        else
                        {
                            // Outside formula mode, the value read at 412 is used. A null value on
                            // a spilled cell stays null and, for universal editors with a focused
                            // formula text box, clears that box. Any other null value is read
                            // again through GetValue.
                            if (text != null)
                            {
                                value = text;
                            }
                            else
                            {
                                if (sWorksheet.IsSpilledCell(modelRowFromViewRow, modelColumnFromViewColumn))
                                {
                                    if (doNotReuse && formulaTextBox != null && formulaTextBox.Focused)
                                    {
                                        formulaTextBox.m_bp("", false, true);
                                    }
                                }
                                else
                                {
                                    value = activeSheetView.GetValue(row, column);
                                }
                            }
                            // clipValue keeps the cell's own value before any initialValue
                            // override. It is passed to ICellEditor controls as EditorState.Value.
                            clipValue = value;
                            // initialValue replaces the value only for universal editors that are
                            // not read-only.
                            if (doNotReuse && !readOnly && initialValue != null)
                            {
                                value = initialValue;
                            }
                        }

                        // General horizontal alignment is resolved from the renderer for this
                        // value: either through IRenderAlignment or through UniversalCellType's
                        // general alignment.
                        if (field.HorizontalAlignment == CellHorizontalAlignment.General)
                        {
                            CellType.IRenderer renderer = StyleBridge.GetRendererOrDefault(ref s, this.spreadControl.LegacyBehaviors, this.spreadControl.ActiveSkin.Renderer, DefaultCellType, false, false);
                            if (renderer is FarPoint.Win.Spread.CellType.IRenderAlignment)
                            {
                                field.HorizontalAlignment = ((FarPoint.Win.Spread.CellType.IRenderAlignment)renderer).GetHorizontalAlignment(value);
                            }
                            else if (renderer is FarPoint.Win.Spread.CellType.UniversalCellType)
                            {
                                FarPoint.Win.Spread.CellType.UniversalCellType uht = ((FarPoint.Win.Spread.CellType.UniversalCellType)renderer);
                                field.HorizontalAlignment = DifferentialFormatExtensions.ToCellHorizontalAlignment(uht.GetGeneralAlignment(ref s, value, spreadControl.p_b));
                            }
                        }
                        m_aks(false);

                        if (IsLeftToRight() == false)
                        {
                            field.RightToLeft = true;
                        }

                        bool autoCompleteCustomSource = false;
                        System.Windows.Forms.AutoCompleteStringCollection autoCompleteStringCollection = null;
                        CellType.IAutoCompleteSupport autoCompleteSupport = this.activeEditor as FarPoint.Win.Spread.CellType.IAutoCompleteSupport;

                        // When the editor fills its custom autocomplete source, the existing
                        // collection is saved. A list is built from the column and the saved items
                        // are appended to it. The saved collection is put back at 814, after the
                        // editor control has been created with the combined list.
                        if (autoCompleteSupport != null && autoCompleteSupport.AutoFillAutoCompleteCustomSource && autoCompleteSupport.AutoCompleteSource == System.Windows.Forms.AutoCompleteSource.CustomSource)
                        {
                            autoCompleteStringCollection = autoCompleteSupport.AutoCompleteCustomSource;
                            autoCompleteSupport.AutoCompleteCustomSource = this.BuildAutoCompleteItems(row, column, (FarPoint.Win.Spread.CellType.ICellType)this.activeEditor);
                            if (autoCompleteStringCollection != null && autoCompleteStringCollection.Count > 0)
                            {
                                for (int nItem = 0; nItem < autoCompleteStringCollection.Count; nItem++)
                                {
                                    autoCompleteSupport.AutoCompleteCustomSource.Add(autoCompleteStringCollection[nItem].ToString());
                                }
                            }
                            autoCompleteCustomSource = true;
                        }
                        // DPI scaling applies when ScaleDimensionX differs from ZoomFactor. The
                        // scaled fonts are reset after StartEditing at 983, or in the finally
                        // block on an early exit.
                        ctsMode = ScaleDimensionX != ZoomFactor;

                        field.ScaleDimensionX = this.spreadControl.p_al;
                        field.TouchDropDownScale = TouchDropDownScale;

                        if (ctsMode)
                        {
                            this.cachedFonts = field.ApplyDpiScaling();
                        }

                        // Over a sheet background image, an empty back color becomes Transparent
                        // so the image shows through the editor.
                        if (activeSheetView.BackgroundImage != null)
                        {
                            if (field.BackColor.IsEmpty)
                            {
                                field.BackColor = System.Drawing.Color.Transparent;
                            }
                        }

                        if (doNotReuse)
                        {
                            var isRichTextCell = false;
                            // Legacy gives false, On gives true, Unspecified uses the editOnEnter
                            // value from m_bi. Any other value keeps false.
                            switch (spreadControl.Features.RichTextEdit)
                            {
                                case RichTextEditMode.Legacy:
                                    isRichTextCell = false;
                                    break;
                                case RichTextEditMode.On:
                                    isRichTextCell = true;
                                    break;
                                case RichTextEditMode.Unspecified:
                                    isRichTextCell = editOnEnter;
                                    break;
                            }
                            this.editorControl = uct.CreateEditorControl(ref s, value, (this.ScaleDimensionX / this.spreadControl.p_al), isRichTextCell);
                        }
                        else if (activeEditor is FarPoint.Win.Spread.CellType.IReuseEditorControl)
                        {
                            // Reusable editors also receive the spread control. All other editors
                            // get their control from the plain GetEditorControl factory.
                            this.editorControl = ((FarPoint.Win.Spread.CellType.IReuseEditorControl)activeEditor).GetEditorControl(this.spreadControl, field, ScaleDimensionX);
                        }
                        else
                        {
                            this.editorControl = activeEditor.GetEditorControl(field, ScaleDimensionX);
                        }

                        this.ArrowKeyHandler = activeEditor as IAllowArrowKeysMoveActiveCell;

                        ImeMode imeMode = ImeMode.Inherit;
                        InputScopeNameValue inputScopeNameValue = 0;
                        if (this.editorControl != null)
                        {
                            // A created or reused control is always enabled before use.
                            if (!this.editorControl.Enabled)
                            {
                                this.editorControl.Enabled = true;
                            }

                            if (this.editorControl is ITouchEditor)
                            {
                                ((ITouchEditor)this.editorControl).ShowGrippers = this.ShowGrippersInEditingStatus;
                            }

                            imeMode = this.spreadControl.m_mh();

                            bool isIMECell = false;

                            FarPoint.Win.Spread.CellType.IEditor celltype = this.activeEditor;

                            var textCell = celltype as CellType.TextCellType;

                            // TextCellType and ComboBoxCellType count as IME cells only for the
                            // AllIME or KanjiOnly character sets. Any other editor type always
                            // counts as an IME cell.
                            if (textCell != null)
                            {
                                var cs = textCell.CharacterSet;
                                if (cs == FarPoint.Win.Spread.CellType.CharacterSet.AllIME
                                    || cs == FarPoint.Win.Spread.CellType.CharacterSet.KanjiOnly)
                                {
                                    isIMECell = true;
                                }
                            }
                            else
                            {
                                var comboCell = celltype as CellType.ComboBoxCellType;

                                if (comboCell != null)
                                {
                                    var cs = comboCell.CharacterSet;
                                    if (cs == ComboCharacterSet.AllIME || cs == ComboCharacterSet.KanjiOnly)
                                    {
                                        isIMECell = true;
                                    }
                                }
                                else
                                {
                                    isIMECell = true;
                                }
                            }

                            ImeMode cellIme = ImeMode.Inherit;
                            DataValidationManager validationManager = activeSheetView.ValidationsInternal;

                            // A data validation's IME mode takes priority unless it is None. In
                            // every other case the IME mode comes from the cell style.
                            if (validationManager != null && validationManager.Count > 0)
                            {
                                GrapeCity.Spreadsheet.DataValidation validation = ((GrapeCity.Spreadsheet.DataValidations)validationManager)[activeSheetView.ActiveRowIndex, activeSheetView.ActiveColumnIndex];

                                if (validation != null && validation.IMEMode != GrapeCity.Spreadsheet.ImeMode.None)
                                {
                                    cellIme = validation.IMEMode;
                                }
                                else
                                {
                                    cellIme = StyleBridge.GetImeMode(ref s);
                                }
                            }
                            else
                            {
                                cellIme = StyleBridge.GetImeMode(ref s);
                            }

                            // With IME settings applied, the spread's IME mode is copied to the
                            // editor when the cell asks for a specific mode or is an IME cell.
                            // Unless that mode is Disable, the sentence mode is copied from the
                            // spread's window, through the interface or through the editor's
                            // handle if it exists. Otherwise, IME cells are reset to Inherit.
                            if (this.applyImeSettings)
                            {
                                if ((cellIme != ImeMode.Inherit) || isIMECell)
                                {
                                    this.editorControl.ImeMode = imeMode;
                                }

                                if (imeMode != ImeMode.Disable)
                                {
                                    if (this.editorControl is IEditorImeSenteceModeSupport)
                                    {
                                        ((IEditorImeSenteceModeSupport)this.editorControl).ImeSentenceMode = spreadImeHelper.GetImeSentenceMode(this.spreadControl.Handle);
                                    }
                                    else if (this.editorControl.IsHandleCreated)
                                    {
                                        spreadImeHelper.SetImeSentenceMode(this.editorControl.Handle, spreadImeHelper.GetImeSentenceMode(this.spreadControl.Handle));
                                    }
                                }
                            }
                            else
                            {
                                if (isIMECell)
                                {
                                    this.editorControl.ImeMode = ImeMode.Inherit;
                                }
                            }

                            // The message filter is created once and cached in nt, then registered
                            // with the application each time an editor opens while the option is
                            // on.
                            if (spreadControl.AutoScrollWhenKeyboardShowing)
                            {
                                if (nt == null)
                                {
                                    nt = new SpreadView.AutoScrollMessageFilter(spreadControl);
                                }
                                System.Windows.Forms.Application.AddMessageFilter(nt);
                            }

                            if (this.editorControl is IInputScopeSupport)
                            {
                                // The input scope can also force the IME mode onto the editor: a
                                // non-zero scope sets the mode even when the IME conditions fail.
                                // The scope is then mapped from the IME mode and applied, and
                                // applied again at 1122.
                                inputScopeNameValue = this.GetActiveInputScope();

                                if ((this.applyImeSettings && imeMode != ImeMode.NoControl) && (cellIme != ImeMode.Inherit || isIMECell) || (inputScopeNameValue != 0))
                                {
                                    this.editorControl.ImeMode = imeMode;
                                }
                                inputScopeNameValue = this.MapImeModeToInputScope(imeMode, inputScopeNameValue);

                                ((IInputScopeSupport)this.editorControl).InputScope(inputScopeNameValue);
                            }

                            if (autoCompleteCustomSource)
                            {
                                autoCompleteSupport.AutoCompleteCustomSource = autoCompleteStringCollection;
                            }
                        }
                        else
                        {
                            // No editor control means no edit. The finally block still restores
                            // the shared state.
                            return;
                        }

                        this.AttachEditorHandlers();

                        this.editorControl.CausesValidation = this.spreadControl.CausesValidation;

                        this.editorAlignment = field.HorizontalAlignment;

                        // The active position becomes the resolved cell. For a case 0 span this is
                        // the span anchor, not necessarily the cell the user was on.
                        this.ActiveRow = row;
                        this.ActiveColumn = column;
                        // True in formula mode. It is also set at 1147, and decides at 1170
                        // whether formula references are refreshed.
                        this.SkipListSync = formulaMode;

                        ICellEditor rtExtCtrl = this.editorControl as ICellEditor;

                        // ICellEditor controls receive the value through EditorState.Tag at 943
                        // instead. Nothing is set while an unbound row is being added.
                        if (!this.isAddingUnboundRow && rtExtCtrl == null)
                        {
                            activeEditor.SetEditorValue(value);
                        }

                        // Checked again after SetEditorValue, since the edit ends if no control
                        // remains.
                        if (this.editorControl == null)
                        {
                            return;
                        }
                        IBorder borderCell = StyleBridge.GetBorderFromStyle(ref s, activeSheetView.Worksheet.p_f, false);
                        System.Drawing.Rectangle rectangle;

                        // Editors with enhanced border support compute the rectangle from the
                        // cell's render style, shifting x by 1 in right-to-left. All others get
                        // the cell bounds adjusted for borders and grid lines.
                        if (spreadControl.m_mz())
                        {
                            FarPoint.Win.Spread.CellType.IEditorBorderEnhancedSupport borderEditor = this.activeEditor as FarPoint.Win.Spread.CellType.IEditorBorderEnhancedSupport;
                            if (borderEditor != null)
                            {
                                System.Drawing.Rectangle originalBoundary = new System.Drawing.Rectangle(isRTL ? x + 1 : x, y, width, height);
                                GrapeCity.Spreadsheet.CfExecutedResult renderResult;
                                book.Styles.GetRenderStyle(sWorksheet, this.ActiveRow, this.ActiveColumn, GrapeCity.Spreadsheet.CellRenderOptions.Default, out renderResult);
                                rectangle = borderEditor.GetEditorRectangle(originalBoundary, value, ref renderResult);
                            }
                            else
                            {
                                rectangle = this.GetCellBounds(activeSheetView, borderCell, vertLines, horLines, x, y, width, height);
                            }
                        }
                        else
                        {
                            rectangle = this.GetCellBounds(activeSheetView, borderCell, vertLines, horLines, x, y, width, height);
                        }

                        int x2 = rectangle.X;
                        int y1 = rectangle.Y;
                        int width1 = rectangle.Width;
                        int height1 = rectangle.Height;

                        // Only a fully opaque back color (alpha 255) is copied to the overlay. A
                        // translucent color leaves the overlay's previous color.
                        if (field.BackColor.A == 255)
                        {
                            this.overlayControl.BackColor = field.BackColor;
                        }

                        this.overlayControl.TabStop = false;
                        this.overlayControl.SetBounds(x2, y1, width1, height1);
                        this.spreadControl.Controls.Add(this.overlayControl);

                        // The overlay covers the whole cell while the editor sits inside the
                        // scaled padding, rounded by adding 0.5 and truncating. Example: padding
                        // Left 2 and Right 3 at scale 1.5 gives x += 3 and width −= 8.
                        x2 = x2 + ((int)((field.CellPadding.Left * activeSheetView.ScaleDimensionX) + 0.5));
                        y1 = y1 + ((int)((field.CellPadding.Top * activeSheetView.ScaleDimensionX) + 0.5));
                        width1 -= (int)((field.CellPadding.Left + field.CellPadding.Right) * activeSheetView.ScaleDimensionX + 0.5);
                        height1 -= (int)((field.CellPadding.Top + field.CellPadding.Bottom) * activeSheetView.ScaleDimensionX + 0.5);

                        this.editorControl.SetBounds(x2, y1, width1, height1);
                        this.editorControl.Visible = true;
                        var aliPanel = this.editorControl as IVerticalAlignmentSupport;
                        if (aliPanel != null)
                        {
                            aliPanel.UpdateEditorBounds();
                        }

                        // Decorations are drawn only for the Auto or Fixed validation entries
                        // found at 496.
                        if (no2 | no3)
                        {
                            m_azi(activeSheetView, row, column, field, validationList);
                        }

                        // Capture is released before the editor appears. The earlier state decides
                        // at 1050 whether the mouse-down is forwarded.
                        bool oldCaptured = this.Owner.Capture;
                        if (oldCaptured)
                        {
                            this.Owner.Capture = false;
                        }

                        this.IsCancelled = false;

                        // While the editor is added and focused, the container's AutoValidate is
                        // disabled so the focus change does not start validation. A Form container
                        // is left untouched. The previous value is restored in the finally block
                        // at 1116, even on early return.
                        ContainerControl containerControl = this.spreadControl.GetContainerControl() as ContainerControl;
                        AutoValidate updatedAutoValidate = AutoValidate.Disable;
                        try
                        {
                            if (containerControl != null)
                            {
                                if (containerControl is Form)
                                {
                                    containerControl = null;
                                }
                                else
                                {
                                    updatedAutoValidate = containerControl.AutoValidate;
                                    containerControl.AutoValidate = AutoValidate.Disable;
                                }
                            }

                            // The overlay is sent to the back so the editor draws above it.
                            this.spreadControl.Controls.Add(this.editorControl);
                            this.overlayControl.SendToBack();

                            // Non-universal editors get their control handlers here. ICellEditor
                            // controls get them at 961, after BeginEditWithOptions.
                            if (!doNotReuse)
                            {
                                this.AttachControlHandlers();
                            }

                            // The current formula-editing flag is saved and forced true while the
                            // editor starts, if the formula box has focus or a range selection is
                            // active. It is restored at 974.
                            bool formulaEditing = IsFormulaEditing2;

                            if (formulaTextBox != null && (activeEditor is IFormulaEditingSupport))
                            {
                                if (formulaTextBox.Focused || hasActiveRangeSelection)
                                {
                                    IsFormulaEditing2 = true;
                                }
                            }

                            if (rtExtCtrl != null)
                            {
                                // When a window message is being forwarded and there is no event,
                                // a KeyPressEventArgs with '\0' is supplied. The overflow action
                                // is passed only while IsCellEditing.
                                EditorState args = new EditorState(!fromFormulaBar)
                                {
                                    IsEditing = IsOverlayVisible,
                                    IsCommitting = formulaMode,
                                    EventData = (message.HWnd != System.IntPtr.Zero && eventArgs == null) ? new System.Windows.Forms.KeyPressEventArgs('\0') : eventArgs,
                                    Tag = value,
                                    ControlAction = IsCellEditing ? new Action<Control>(ApplyEditorOverflow) : null,
                                    IsEnabled = isEnabled,
                                    Value = clipValue
                                };
                                rtExtCtrl.BeginEditWithOptions(sWorksheet, this.ActiveEditRow, ActiveEditColumn, args);

                                ICellEditor RTextExt = editorControl as ICellEditor;
                                // The invalid-cell style from validation is applied to the editor
                                // only when such a style was merged at 522.
                                if (RTextExt != null && dynaAppear != null)
                                {
                                    RTextExt.ApplyStyle(ref s);
                                }
                                this.cellNumberFormat = sWorksheet.GetNumberFormat(this.ActiveRow, this.ActiveColumn);
                                AttachControlHandlers();
                            }
                            else
                            {
                                activeEditor.StartEditing(eventArgs, IsOverlayVisible, ShowRowHeaders);
                            }

                            //if entering edit mode has been cancelled, stop here
                            if (editorControl == null)
                            {
                                return;
                            }

                            IsFormulaEditing2 = formulaEditing;

                            // A multi-click mouse event is dropped so that it is not resent to the
                            // editor below.
                            if ((eventArgs is System.Windows.Forms.MouseEventArgs) && ((System.Windows.Forms.MouseEventArgs)eventArgs).Clicks != 1)
                            {
                                eventArgs = null;
                            }

                            // ctsMode is cleared after the reset so the finally block does not
                            // reset the fonts a second time.
                            if (ctsMode)
                            {
                                field.ResetFonts(false);
                                ctsMode = false;
                            }

                            if (this.IsTouchStatus || this.PaintSelectionBorder)
                            {
                                GetActiveWorkbook().UpdateSelectionBorders();
                            }

                            // Invalidate followed by Update repaints the overlay and editor at
                            // once, before focus moves.
                            overlayControl.Invalidate();
                            editorControl.Invalidate();
                            overlayControl.Update();
                            editorControl.Update();

                            HideTooltipForMouse(null, 200);

                            HideCellNote();

                            // Holds the index of the sheet being edited, or -1 when edit mode did
                            // not start. The finally block sets it again on every exit.
                            EditingSheetViewIndex = EditMode ? Sheets.IndexOf(activeSheetView) : -1;

                            // The triggering window message is replayed in the editor. Focus is
                            // set through the native handle; if the editor then contains focus,
                            // its deepest active child receives the posted message.
                            if (message.HWnd != System.IntPtr.Zero)
                            {
                                SetFocus(new System.Runtime.InteropServices.HandleRef(editorControl, editorControl.Handle));
                                Control ctrl2 = editorControl;
                                if (editorControl.ContainsFocus)
                                {
                                    ctrl2 = GetDeepestActiveControl(ctrl2);
                                }
                                PostMessage(ctrl2.Handle, (uint)message.Msg, (int)message.WParam, (int)message.LParam);
                            }

                            this.spreadControl.m_bj();

                            // m_bj can leave edit mode. In that case nothing further is attached.
                            if (spreadControl.EditMode == false)
                            {
                                return;
                            }

                            // Removing the handler before adding it keeps exactly one Validating
                            // subscription, even when a reused editor already had one.
                            editorControl.Validating -= new System.ComponentModel.CancelEventHandler(m_all);
                            editorControl.Validating += new System.ComponentModel.CancelEventHandler(m_all);

                            InvalidateRange(ActiveRow, ActiveColumn, 1, 1, true);

                            // A key-down is resent only when edit overflow is not in effect.
                            if (eventArgs is System.Windows.Forms.KeyEventArgs)
                            {

                                editorControl.Focus();

                                if ((editorControl != null) && (!EffectiveAllowEditOverflow))
                                {
                                    SendKeyDownMessage(editorControl, (System.Windows.Forms.KeyEventArgs)eventArgs);
                                }

                            }
                            else if (eventArgs is System.Windows.Forms.KeyPressEventArgs)
                            {
                                // Focus is skipped while an editor key is pending. The key press,
                                // including the '=' created at 575, is always resent.
                                if (!isEditorKeyPending)
                                {
                                    editorControl.Focus();
                                }

                                if (editorControl != null)
                                {
                                    SendKeyPressMessage(editorControl, (System.Windows.Forms.KeyPressEventArgs)eventArgs);
                                }

                            }
                            else if ((eventArgs is System.Windows.Forms.MouseEventArgs) && (oldCaptured || this.editorControl is FarPoint.Win.Spread.CellType.RichTextEditor))
                            {
                                if (!editorControl.Focused)
                                {
                                    if (editorControl is FarPoint.Win.Spread.CellType.GeneralEditor && ((FarPoint.Win.Spread.CellType.GeneralEditor)editorControl).IsSubEditorShown)
                                    {
                                    }
                                    else if ((editorControl is FpCombo) && ((FpCombo)editorControl).DroppedDown)
                                    {
                                    }
                                    else
                                    {
                                        editorControl.Focus();
                                    }
                                }

                                // A combo gets the cell type's drop-down options just before the
                                // mouse-down is resent, and ResetPosition just after.
                                if ((editorControl is FpCombo) && (activeEditor is FarPoint.Win.Spread.CellType.ComboBoxCellType))
                                {
                                    ((FpCombo)editorControl).DropDownOptions = ((FarPoint.Win.Spread.CellType.ComboBoxCellType)activeEditor).DropDownOptions;
                                }

                                // RichTextBox editors never get the mouse-down. IEditorSupport
                                // editors decide from the mouse position in their client
                                // coordinates.
                                bool e0 = !(editorControl is System.Windows.Forms.RichTextBox);
                                if (e0 && (editorControl is FarPoint.Win.Spread.CellType.IEditorSupport))
                                {
                                    System.Drawing.Point mousePos = editorControl.PointToClient(System.Windows.Forms.Control.MousePosition);
                                    e0 = ((FarPoint.Win.Spread.CellType.IEditorSupport)editorControl).ShouldResentMouseEvent(mousePos);
                                }
                                if (e0)
                                {
                                    SendMouseDownMessage(editorControl, (System.Windows.Forms.MouseEventArgs)eventArgs);
                                }

                                if (editorControl is FpCombo)
                                {
                                    ((FpCombo)editorControl).DropDownOptions = DropDownOptions.ResetPosition;
                                }
                            }
                            else
                            {
                                // Every other case focuses the editor, unless the edit came from
                                // the formula bar. The native SetFocus is used for a forwarded
                                // message, when focus is not already inside, or for a
                                // FormattedCellEditor; Control.Focus is used otherwise.
                                if (!fromFormulaBar)
                                {
                                    if (message.HWnd != System.IntPtr.Zero)
                                    {
                                        if (!editorControl.ContainsFocus)
                                        {
                                            SetFocus(new System.Runtime.InteropServices.HandleRef(editorControl, editorControl.Handle));
                                        }
                                    }
                                    else if (editorControl is FormattedCellEditor)
                                    {
                                        SetFocus(new System.Runtime.InteropServices.HandleRef(editorControl, editorControl.Handle));
                                    }
                                    else
                                    {
                                        editorControl.Focus();
                                    }
                                }
                                // A supplied initial value leaves the editor flagged as modified.
                                if (initialValue != null)
                                {
                                    CellEditorModifiedState.SetControlModified(editorControl, true);
                                }
                            }

                        }
                        finally
                        {
                            if (containerControl != null)
                            {
                                containerControl.AutoValidate = updatedAutoValidate;
                            }
                        }

                        if (this.editorControl is IInputScopeSupport && inputScopeNameValue != 0)
                        {
                            ((IInputScopeSupport)this.editorControl).InputScope(inputScopeNameValue);
                        }
                    }
                }

                // Once editing has started, any active windowless object is cleared and the spread
                // is repainted at once.
                if (this.spreadControl.EditMode && this.spreadControl.ActiveWindowlessObject != null)
                {
                    this.spreadControl.ActiveWindowlessObject = null;
                    this.spreadControl.Invalidate();
                    this.spreadControl.Update();
                }

                if (fromFormulaBar == false)
                {
                    if (formulaTextBox != null)
                    {
                        // For slider, check box, button, list, option, combo and multi-column
                        // combo editors, the formula bar shows "=" plus the cell formula when one
                        // exists and the control qualifies. Otherwise it shows the control's text.
                        // Showing the formula also sets SkipListSync for the reference refresh
                        // below.
                        if ((this.editorControl is FpSlider) || (this.editorControl is FpCheckBox) || (this.editorControl is FpButton) || (this.editorControl is FarPoint.Win.Spread.CellType.FpList) || (this.editorControl is FpMultiOption) || (this.editorControl is FpCombo) || (this.editorControl is FarPoint.Win.Spread.CellType.GeneralEditor && (this.activeEditor is FarPoint.Win.Spread.CellType.MultiColumnComboBoxCellType)))
                        {
                            string f6 = activeSheetView.GetFormula(row, column);
                            if (f6 != null && f6 != String.Empty
                                && (IsInteractive || this.editorControl is FpButton || (this.editorControl is FarPoint.Win.Spread.CellType.GeneralEditor && (this.activeEditor is FarPoint.Win.Spread.CellType.MultiColumnComboBoxCellType))))
                            {
                                formulaTextBox.m_bp("=" + f6, false, true);
                                this.SkipListSync = true;
                            }
                            else
                            {
                                string text2 = this.GetControlText(this.editorControl);
                                formulaTextBox.m_bp(text2, false, true);
                            }
                        }
                        else if (this.editorControl != null)
                        {
                            // Other editors copy their Text to the formula bar.
                            formulaTextBox.m_bp(this.editorControl.Text, false, true);
                        }
                    }
                }
                else if ((fromFormulaBar == true) && (this.editorControl != null) && (this.formulaTextBox != null) && (this.formulaTextBox.Focused) && (!this.formulaTextBox.p_l))
                {
                    // When the edit came from the focused formula bar, the box is rewritten only
                    // if its text differs from the editor's, and only while p_l is false.
                    string text2 = this.GetControlText(this.editorControl);
                    if (!this.formulaTextBox.Text.Equals(text2))
                    {
                        this.formulaTextBox.m_bp(text2, false, true);
                    }
                }

                // After a formula edit, or after a formula was shown in the bar, the active cell
                // editor's references are stored and their ranges refreshed, unless the sheet
                // reports a state change.
                if (SkipListSync && !activeSheetView.isStateChanged)
                {
                    var localDataModel = ActiveCellEditor;
                    if (localDataModel != null)
                    {
                        this.FormulaReferences = localDataModel.References;
                        this.RefreshRanges(this.FormulaReferences);
                    }
                }
                // Runs on every path that reaches the end of the try, including when no editor was
                // created.
                ProcessSparklineClick(activeSheetView.ActiveRowIndex, activeSheetView.ActiveColumnIndex, false);
            }
            finally
            {
                // The finally block runs for every early return above, so these resets happen
                // whether or not an editor opened.
                this.skipEditorCleanup = false;

                EditingSheetViewIndex = EditMode ? Sheets.IndexOf(activeSheetView) : -1;
                if (ctsMode == true)
                {
                    field.ResetFonts(false);
                }
                // A pending copy selection is always dropped when this method exits: the clipboard
                // is cleared and the copy state reset.
                if (IsCopyingSelection())
                {
                    GrapeCity.Spreadsheet.UI.Clipboard.Clear();
                    ResetCopySelecting();
                }
            }
        }
        #endregion
    }
}
