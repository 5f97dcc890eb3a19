/*
 * Routes a mouse press inside a sheet viewport to the first layer that claims it, in a fixed
 * order: a visible validation note, the shape renderer, the notes, drawing and control containers,
 * and finally the cell under the pointer. For a cell hit it resolves the row, column and pixel
 * bounds, preferring a merged span's anchor. It then raises the control's click or double-click
 * event and stops if a handler reports the press as handled. Otherwise it picks one action:
 * drag-fill, table resize, drag-and-drop, a filter, totals or validation dropdown, table-part
 * selection, formula-reference editing, reserved-object handling by the cell type, or plain
 * selection and editing. A press with no row or column segment but a valid row pane is passed to
 * an expanded child view under the point. Wherever the result of StopCellEditing is checked, a
 * false return ends the handler before any selection or state change.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows.Forms;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.UndoRedo;

namespace FarPoint.Win.Spread
{
    public partial class SpreadView : ISerializable, IDisposable, IFormulaContext
    {
        /// <summary>
        /// rowPane and columnPane pick the split pane that was pressed, and e.X and e.Y are used
        /// directly with that pane's viewport geometry. Throughout the method, e.Clicks greater
        /// than one is treated as a double click and e.Clicks equal to one as a single click. Most
        /// branches end with a return, so at most one action runs for each press.
        /// </summary>
        private void HandleMouseDown(int rowPane, int columnPane, MouseEventArgs e)
        {
            RalraNo spread = this.spreadControl;
            // Set to true only after RaiseLeaveCell lets the active cell change. It is cleared
            // again when formula pointer selection starts, so EnterCell is raised only when the
            // active cell really moved to the clicked cell.
            bool raiseEnterCell = false;
            SheetView sheet = this.GetSheetView();
            // Without a sheet or a control there is nothing to hit-test, so the press is ignored.
            if (sheet == null || spread == null)
            {
                return;
            }
            bool legacyProtect = (sheet.Worksheet.Document.LegacyBehaviors & LegacyBehaviors.Protect) != LegacyBehaviors.None;
            bool filterAllowed = legacyProtect || this.IsEditAllowed(sheet.Worksheet, (GrapeCity.Spreadsheet.WorksheetLocks)4096);
            // With any row or column view index set, both merged-span lookups below are bypassed,
            // so the clicked row and column come straight from the segment and band under the
            // pointer.
            bool hasViewIndex = sheet.Models.IsAnyColumnViewIndexSet() || sheet.Models.IsAnyRowViewIndexSet();
            // Each lookup yields null when the sheet has no visibility data for that axis. If
            // either rowSegment or columnBand is null, the cell branch is skipped and only the
            // row-pane branch at the end can run.
            SheetSegment rowSegment = sheet.IsRowVisibleAvailable ? this.GetRowSegmentByViewport(rowPane, e.Y) : null;
            AxisBand columnBand = sheet.IsColumnVisibleAvailable ? this.GetColumnSegmentByViewport(columnPane, e.X) : null;
            // span is looked up only when both axes have visibility data. It carries the merged
            // block's anchor cell and its pixel rectangle.
            CellSpan span = (sheet.IsRowVisibleAvailable && sheet.IsColumnVisibleAvailable) ? this.GetCellEnd(rowPane, columnPane, e.X, e.Y) : null;
            int row = 0;
            int column = 0;
            int cellX = 0;
            int cellY = 0;
            int cellWidth = 0;
            int cellHeight = 0;
            bool handled = false;
            bool reservedHit = false;
            bool onAutoFillIndicator = false;
            if (this.IsTouchStatus && spread.isPrintPreviewOpen)
            {
                FillDirection fillDirection;
                if (this.GetAutoFillIndicatorBounds(true, out fillDirection).Contains(e.Location))
                {
                    onAutoFillIndicator = true;
                }
            }
            // A visible validation note sees the press first. After DoMouseDown,
            // spread.isNoteVisible being true means the note claimed the press. This check on
            // isNoteVisible is reused for every container below.
            if (sheet.validationNote != null && sheet.validationNote.Visible)
            {
                sheet.validationNote.DoMouseDown(spread, e);
                if (spread.isNoteVisible)
                {
                    if (this.UndoEnabled)
                    {
                        // The undo action captures the active windowless object, and its
                        // UIChangeComplete event is hooked to OnChildChangeUIComplete. The same
                        // setup is repeated for the notes and drawing containers.
                        ChildChangeUndoAction childChangeUndoAction = new ChildChangeUndoAction(sheet, spread.ActiveWindowlessObject, true);
                        childChangeUndoAction.Enabled = true;
                        childChangeUndoAction.UIChangeComplete += new EventHandler(this.OnChildChangeUIComplete);
                    }
                    spread.Focus();
                    return;
                }
            }
            bool onNoteSplitBox = this.CanPaintNote(sheet) && this.IsPointOverSplitBox(e.Location, rowPane, columnPane);
            bool enhancedShapeEngine = spread.Features.EnhancedShapeEngine;
            bool hadSelectedShapes = enhancedShapeEngine && ((GrapeCity.Spreadsheet.Worksheet)sheet.Worksheet).Drawing.ContainsSelectedDrawingObjects;
            // The shape renderer returns true when it consumed the press. Cell editing then stops
            // and focus goes back to the control, whichever way the rest of this block goes.
            if (!onAutoFillIndicator && !onNoteSplitBox && spread._shapeRenderer.ProcessMouseDown(this, rowPane, columnPane, sheet.Worksheet, e))
            {
                this.StopCellEditing();
                this.RestoreFocusToSpread();
                // When the press changed the sheet from having no selected shapes to having some,
                // the layout hierarchy, sparkline state, formula bar and selection borders are
                // refreshed for the current active cell. The pane is then activated.
                if (!hadSelectedShapes && enhancedShapeEngine && ((GrapeCity.Spreadsheet.Worksheet)sheet.Worksheet).Drawing.ContainsSelectedDrawingObjects)
                {
                    this.RefreshLayoutHierarchy(true, false);
                    this.ProcessSparklineClick(sheet.ActiveRowIndex, sheet.ActiveColumnIndex, false);
                    this.RefreshFormulaTextBox(false);
                    if (this.IsTouchStatus || this.PaintSelectionBorder)
                    {
                        this.UpdateSelectionBorders();
                    }
                    this.SetActiveViewport(rowPane, columnPane);
                    return;
                }
                // When the press did not newly select a shape, the pane is activated only if the
                // sheet has a default style.
                if (sheet.HasDefaultStyle)
                {
                    this.SetActiveViewport(rowPane, columnPane);
                }
                return;
            }
            // The object containers are consulted only when both the drawing and the notes
            // containers exist and the press is not on the touch auto-fill indicator.
            if (sheet.DrawingContainer != null && sheet.NotesContainer != null && !onAutoFillIndicator)
            {
                if (sheet.NotesContainer.ContainedObjects.Count > 0)
                {
                    // Before DoMouseDown, each container is given this pane's origin, its visible
                    // first and last rows and columns, and its scroll offsets, so it can map
                    // e.Location onto the objects it holds. The drawing and control containers get
                    // the same set of values below.
                    sheet.NotesContainer.XOffset = this.GetViewportX(columnPane);
                    sheet.NotesContainer.YOffset = this.GetViewportY(rowPane);
                    sheet.NotesContainer.RowPane = rowPane;
                    sheet.NotesContainer.ColumnPane = columnPane;
                    sheet.NotesContainer.LeftColumn = this.GetViewportLeftColumn(columnPane);
                    sheet.NotesContainer.TopRow = this.GetViewportTopRow(rowPane);
                    sheet.NotesContainer.RightColumn = this.GetViewportRightColumn(columnPane);
                    sheet.NotesContainer.BottomRow = this.GetViewportBottomRow(rowPane);
                    sheet.NotesContainer.LeftOffset = this.GetViewportLeftOffset(columnPane);
                    sheet.NotesContainer.TopOffset = this.GetViewportTopOffset(rowPane);
                    sheet.NotesContainer.DoMouseDown(spread, e);
                    // A double click is forwarded after the mouse down, so the container sees both
                    // calls for the same press.
                    if (e.Clicks > 1)
                    {
                        sheet.NotesContainer.DoDoubleClick(spread, (EventArgs)e);
                    }
                    if (spread.isNoteVisible)
                    {
                        if (this.UndoEnabled)
                        {
                            ChildChangeUndoAction childChangeUndoAction2 = new ChildChangeUndoAction(sheet, spread.ActiveWindowlessObject, true);
                            childChangeUndoAction2.Enabled = true;
                            childChangeUndoAction2.UIChangeComplete += new EventHandler(this.OnChildChangeUIComplete);
                        }
                        // Focus returns to the control only when IsDrawingFocusAndDataDirty
                        // reports false.
                        if (!sheet.NotesContainer.IsDrawingFocusAndDataDirty())
                        {
                            spread.Focus();
                        }
                        return;
                    }
                }
                if (sheet.DrawingContainer.Count > 0)
                {
                    sheet.DrawingContainer.XOffset = this.GetViewportX(columnPane);
                    sheet.DrawingContainer.YOffset = this.GetViewportY(rowPane);
                    sheet.DrawingContainer.RowPane = rowPane;
                    sheet.DrawingContainer.ColumnPane = columnPane;
                    sheet.DrawingContainer.SetViewportBounds(this.GetViewportLeftColumn(columnPane), this.GetViewportTopRow(rowPane), this.GetViewportRightColumn(columnPane), this.GetViewportBottomRow(rowPane), this.GetViewportTopOffset(rowPane), this.GetViewportLeftOffset(columnPane));
                    sheet.DrawingContainer.DoMouseDown(spread, e);
                    if (spread.isNoteVisible)
                    {
                        // Any shape-renderer drag in progress is cancelled before the drawing
                        // object keeps the press, so the renderer and the container do not both
                        // move with the pointer.
                        if (spread._shapeRenderer.IsDragging)
                        {
                            spread._shapeRenderer.CancelDrag(this, false);
                        }
                        if (spread.ActiveWindowlessObject != null && spread.AllowChildControlDesign)
                        {
                            sheet.ControlContainer.DeactivateChildren();
                        }
                        // The undo action is created only for a PSObject that is not ViewOnly.
                        if (this.UndoEnabled && spread.ActiveWindowlessObject is DrawingSpace.PSObject && !((DrawingSpace.PSObject)spread.ActiveWindowlessObject).ViewOnly)
                        {
                            ChildChangeUndoAction childChangeUndoAction3 = new ChildChangeUndoAction(sheet, spread.ActiveWindowlessObject, true);
                            childChangeUndoAction3.Enabled = true;
                            childChangeUndoAction3.UIChangeComplete += new EventHandler(this.OnChildChangeUIComplete);
                        }
                        // While a modeless form is open, that form is reactivated instead of
                        // refocusing the control. If no form is found, the code falls through to
                        // RestoreFocusToSpread.
                        if (this.IsModelessFormShowing)
                        {
                            Form currentModelessForm = this.FindModelessForm(null);
                            if (currentModelessForm != null)
                            {
                                currentModelessForm.Activate();
                                return;
                            }
                        }
                        this.RestoreFocusToSpread();
                        return;
                    }
                }
                if (sheet.ControlContainer != null && sheet.ControlContainer.Count > 0)
                {
                    sheet.ControlContainer.XOffset = this.GetViewportX(columnPane);
                    sheet.ControlContainer.YOffset = this.GetViewportY(rowPane);
                    sheet.ControlContainer.RowPane = rowPane;
                    sheet.ControlContainer.ColumnPane = columnPane;
                    sheet.ControlContainer.LeftColumn = this.GetViewportLeftColumn(columnPane);
                    sheet.ControlContainer.TopRow = this.GetViewportTopRow(rowPane);
                    sheet.ControlContainer.RightColumn = this.GetViewportRightColumn(columnPane);
                    sheet.ControlContainer.BottomRow = this.GetViewportBottomRow(rowPane);
                    sheet.ControlContainer.TopOffset = this.GetViewportTopOffset(rowPane);
                    sheet.ControlContainer.LeftOffset = this.GetViewportLeftOffset(columnPane);
                    sheet.ControlContainer.DoMouseDown(spread, e);
                    if (e.Clicks > 1)
                    {
                        sheet.ControlContainer.DoDoubleClick(spread, e);
                    }
                    // When a hosted control claimed the press, design mode clears the active
                    // windowless object. With isFocusLocked set, focus is left alone. Otherwise
                    // the control takes focus only if its parent form already contains the focus.
                    if (spread.isNoteVisible)
                    {
                        if (spread.AllowChildControlDesign)
                        {
                            spread.ActiveWindowlessObject = null;
                        }
                        if (spread.isFocusLocked)
                        {
                            return;
                        }
                        Form form = spread.FindForm();
                        if (form != null && form.ContainsFocus)
                        {
                            spread.Focus();
                        }
                        return;
                    }
                    // A press that no hosted control claimed detaches the active child control
                    // before the cell handling goes on.
                    this.DetachActiveChildControl(sheet);
                }
                // Deactivating the active windowless object is done only when no modeless form is
                // showing and this view is the root workbook's active workbook.
                if (!this.IsModelessFormShowing && (object)spread.GetRootWorkbook().GetActiveWorkbook() == this)
                {
                    if (spread.GetRootWorkbook().AxisModel && spread.ActiveWindowlessObject is DrawingSpace.Internal.CellNote)
                    {
                        spread.ActiveWindowlessObject.Update();
                    }
                    // The active windowless object is cleared by default. It is kept when the
                    // chart element consumes the press, or when the active sheet has selected
                    // drawing objects and either a shape drag is running or the cell editor's
                    // caret is at the end.
                    if (this.hoveringType == ChartDataIndicatorHoveringType.None)
                    {
                        bool deactivate = true;
                        if (spread != null && spread.windowlessElement != null && this.ForwardChartMouseDown(spread.windowlessElement, e))
                        {
                            deactivate = false;
                        }
                        if (spread != null && ((GrapeCity.Spreadsheet.Worksheet)spread.ActiveSheet.Worksheet).Drawing.ContainsSelectedDrawingObjects)
                        {
                            if (spread._shapeRenderer.IsDragging || (this.ActiveCellEditor != null && this.ActiveCellEditor.IsCaretAtEnd))
                            {
                                deactivate = false;
                            }
                        }
                        if (deactivate)
                        {
                            spread.ActiveWindowlessObject = null;
                        }
                    }
                }
            }
            // On a read-only sheet the split-box menu is not shown, and the press falls through to
            // the cell handling below.
            if (onNoteSplitBox && sheet.EffectiveOperationMode != OperationMode.ReadOnly)
            {
                this.ShowSplitBoxMenu(sheet, Screen.GetWorkingArea(spread));
                return;
            }
            // The cell branch needs both a row segment and a column band under the pointer.
            if (rowSegment != null && columnBand != null)
            {
                // When the span's own cell starts a merged range, the whole merged block is the
                // target. For example, a press in row 4 of a span covering rows 3 to 5 and columns
                // 2 to 3 resolves to row 3, column 2, with the span's full rectangle as the cell
                // bounds.
                if (!hasViewIndex && span != null && sheet.SpanModel.Find(span.Row, span.Column) != null)
                {
                    row = span.Row;
                    column = span.Column;
                    cellX = span.X;
                    cellY = span.Y;
                    cellWidth = span.Width;
                    cellHeight = span.Height;
                }
                else
                {
                    // Without a merged block, the target is the single cell at the intersection,
                    // with its bounds taken from the band's start and size and the segment's
                    // origin and size.
                    row = rowSegment.Index;
                    column = columnBand.Index;
                    cellX = columnBand.Start;
                    cellY = rowSegment.Origin;
                    cellWidth = columnBand.Size;
                    cellHeight = rowSegment.Size;
                }
                if (!hasViewIndex && span != null)
                {
                    CellRange spanRange = sheet.SpanModel.Find(row, column);
                    if (spanRange != null && spanRange.Row != row && !sheet.PreviewRowInfo.Visible)
                    {
                        row = spanRange.Row;
                        column = spanRange.Column;
                    }
                }
                // The drag-fill handle counts only when the sheet is editable, no shape drag is
                // running and the cell may be selected. Only then is the handle hit-tested.
                bool onDragFill = this.CanEditActiveSheet() && !spread._shapeRenderer.IsDragging && this.IsCellSelectionAllowed(sheet, row, column, row, column) && this.IsDragFillIndicatorHit(rowPane, columnPane, e.X, e.Y);
                // The click events receive both the resolved anchor cell and the raw cell under
                // the pointer (rowSegment.Index, columnBand.Index). A double click raises
                // CellDoubleClick even on the fill handle, but a single click on the fill handle
                // raises no CellClick. A handler returning true ends the press.
                if (e.Clicks > 1)
                {
                    handled = spread.RaiseCellDoubleClick(this, row, column, e.X, e.Y, e.Button, false, false, false, rowSegment.Index, columnBand.Index);
                }
                else if (e.Clicks == 1 && !onDragFill)
                {
                    handled = spread.RaiseCellClick(this, row, column, e.X, e.Y, e.Button, false, false, false, rowSegment.Index, columnBand.Index);
                }
                if (handled)
                {
                    return;
                }
                bool showTouchMenu = false;
                // The first test is implied by the second, so showTouchMenu is true exactly for a
                // right press in touch mode when the root workbook's AxisModel is off.
                if (e.Button != MouseButtons.Left && e.Button == MouseButtons.Right && this.IsTouchStatus && !spread.GetRootWorkbook().AxisModel)
                {
                    showTouchMenu = true;
                }
                // A span anchor or segment index beyond the sheet's row or column count cannot be
                // styled or edited, so the press stops here.
                if (row >= sheet.RowCount || column >= sheet.ColumnCount)
                {
                    return;
                }
                GrapeCity.Spreadsheet.StyleFormat styleFormat = sheet.GetStyleFormat(row, column);
                bool modernStyle = (spread.LegacyBehaviors & LegacyBehaviors.Style) == LegacyBehaviors.None;
                StyleInfo styleInfo;
                // With modern styles on a worksheet data model, the cell's StyleInfo is built from
                // the style format. When no editor results, a cell type is derived from the
                // format, and UniversalCellType is used if even that is null.
                if (modernStyle && sheet.IsWorksheetDataModel)
                {
                    styleInfo = new StyleInfo();
                    sheet.Worksheet.Document.ConvertToStyleInfo(ref styleFormat, styleInfo);
                    if (styleInfo.Editor == null)
                    {
                        ICellType cellType = StyleBridge.GetCellType(ref styleFormat);
                        if (cellType == null)
                        {
                            cellType = UniversalCellType.Instance;
                        }
                        styleInfo.CellType = cellType;
                    }
                }
                else
                {
                    styleInfo = this.GetCellStyleInfo(sheet, row, column);
                }
                // A cell is treated as locked when it cannot take focus, when it is locked on a
                // protected sheet with edit overflow allowed, or when it has no editor and edit
                // overflow is allowed.
                if (!styleInfo.CanFocus || (styleInfo.Locked && sheet.Protect && this.EffectiveAllowEditOverflow) || (styleInfo.Editor == null && this.EffectiveAllowEditOverflow))
                {
                    if (e.Button == MouseButtons.Left)
                    {
                        // The CellIsLocked error is raised with its resource message. If that
                        // FireError call returns false, the three-argument overload is called as
                        // well. Editing then stops and the press ends for the left button.
                        if (!spread.FireError(this, true, EditError.CellIsLocked, row, column, ResourceHolder.Resources.GetString("EditError.CellIsLocked"), null, false))
                        {
                            spread.FireError(this, EditError.CellIsLocked, row, column);
                        }
                        this.StopCellEditing();
                        if (this.IsTouchStatus && e.Button == MouseButtons.Left && e.Clicks == 1 && this.IsTouchPointOnSelection(e.X, e.Y))
                        {
                            this.UpdateTouchStripState(false);
                        }
                        return;
                    }
                    // For a right press on a locked cell, the touch menu is withheld when the
                    // point is outside the current selection.
                    if (e.Button == MouseButtons.Right && this.IsTouchStatus && e.Clicks == 1 && !this.IsTouchPointOnSelection(e.X, e.Y))
                    {
                        showTouchMenu = false;
                    }
                }
                // Every button other than the left one ends here. A right press in touch mode only
                // consumes the touch-strip suppression and may fire the touch strip.
                if (e.Button != MouseButtons.Left)
                {
                    if (e.Button == MouseButtons.Right && this.IsTouchStatus && !spread.GetRootWorkbook().AxisModel)
                    {
                        this.ConsumeTouchStripSuppression();
                        if (showTouchMenu)
                        {
                            this.UpdateTouchStripFiring(false, true);
                        }
                    }
                    return;
                }
                // Dropdowns are allowed only when no modeless form is open and the active editor's
                // caret is not at the end. The table lookup is skipped entirely while a modeless
                // form is open.
                bool canShowDropDown = !this.IsModelessFormShowing;
                TableView table = canShowDropDown ? sheet.GetTable(row, column) : null;
                canShowDropDown &= this.ActiveCellEditor == null || !this.ActiveCellEditor.IsCaretAtEnd;
                TableView activeTable = null;
                if (table != null)
                {
                    activeTable = sheet.GetTable(sheet.ActiveRowIndex, sheet.ActiveColumnIndex);
                }
                // tablePart tells which part of the table the point falls on (filter buttons,
                // banded rows, totals, header). It is null when the cell belongs to no table.
                CellStateFlags tablePart = (table != null) ? this.GetFilterHitInfo(table, row, column, cellX, cellY, cellWidth, cellHeight, e.Location) : null;
                bool actionDone = false;
                if (onDragFill)
                {
                    if (!this.StopCellEditing())
                    {
                        return;
                    }
                    this.SetActivePane(rowPane, columnPane, true);
                    if (e.Clicks > 1)
                    {
                        // With no selection, the source is the clicked cell alone. Otherwise it is
                        // the last selection range, and GetAutoFillRange works out how far down it
                        // extends.
                        GrapeCity.Spreadsheet.Reference fillSource = (sheet.SelectionModel.Count == 0) ? new GrapeCity.Spreadsheet.Reference(row, column) : sheet.GetSelection(sheet.SelectionCount - 1).ToReference();
                        GrapeCity.Spreadsheet.Reference fillTarget = sheet.GetAutoFillRange(fillSource);
                        if (!fillTarget.IsEmpty())
                        {
                            // fillCount is the number of extra rows. For example, a 3-row source
                            // at row 5 with a 10-row target gives fillCount 7, startRow 8 and
                            // endRow 15, across the source's columns. Negative ends are clamped to
                            // 0.
                            int fillCount = fillTarget.RowCount - fillSource.RowCount;
                            DragFillMode rangeDragFillMode = this.GetRootWorkbook().RangeDragFillMode;
                            bool modernFill = (spread.LegacyBehaviors & LegacyBehaviors.Style) == LegacyBehaviors.None;
                            if (rangeDragFillMode != DragFillMode.None)
                            {
                                int startRow = fillSource.Row + fillSource.RowCount;
                                int endRow = startRow + fillCount;
                                int startColumn = fillSource.Column;
                                int endColumn = fillSource.Column + fillSource.ColumnCount;
                                endRow = (endRow < 0) ? 0 : endRow;
                                endColumn = (endColumn < 0) ? 0 : endColumn;
                                if (rangeDragFillMode != DragFillMode.None)
                                {
                                    string text = "";
                                    // FillCellRange updates IsSeriesFill through its ref argument.
                                    // A series fill sets FillState to Actual, and a drag-fill mode
                                    // of None sets it to Fit before the fill is applied.
                                    this.FillCellRange(new GeneralFormatter(), sheet, new CellRange(fillSource), startColumn, endColumn, startRow, endRow, modernFill, true, this.IsAutoFitEnabled, false, FillDirection.Down, fillCount, ref this.IsSeriesFill, ref text, true);
                                    if (this.IsSeriesFill)
                                    {
                                        this.FillState = ZoomMode.Actual;
                                    }
                                }
                            }
                            else
                            {
                                this.FillState = ZoomMode.Fit;
                            }
                            // With modern styles on a top-level view, the fill is applied
                            // directly. Otherwise it goes through a CellDragFillUndoAction that
                            // carries the FillState set above.
                            if (modernFill && this.parentView == null)
                            {
                                this.ApplyAutoFill(sheet, fillSource.Row, fillSource.Column, fillSource.RowCount, fillSource.ColumnCount, fillTarget.RowCount, FillDirection.Down);
                            }
                            else
                            {
                                UndoManager.PerformUndoAction(new CellDragFillUndoAction(sheet, fillSource.Row, fillSource.Column, fillSource.RowCount, fillSource.ColumnCount, fillTarget.RowCount, FillDirection.Down, false, this.FillState));
                            }
                        }
                    }
                    else
                    {
                        this.StartDragFilling(rowPane, columnPane, row, column);
                    }
                    actionDone = true;
                }
                else if (canShowDropDown && tablePart != null && tablePart.FilterButtons && !this.EffectiveAllowEditOverflow && sheet.EffectiveOperationMode != OperationMode.ReadOnly)
                {
                    // On a filter-button hit, the action needs either legacy protection or the
                    // sheet lock check to pass. It then stops editing, activates the pane, cancels
                    // any shape drag and calls StartTableResizing. When the check fails,
                    // actionDone stays false and the general path below runs.
                    if (legacyProtect || this.IsEditAllowed(sheet.Worksheet, (GrapeCity.Spreadsheet.WorksheetLocks)4))
                    {
                        if (!this.StopCellEditing())
                        {
                            return;
                        }
                        this.SetActivePane(rowPane, columnPane, true);
                        if (spread._shapeRenderer.IsDragging)
                        {
                            spread._shapeRenderer.CancelDrag(this, false);
                        }
                        this.StartTableResizing(rowPane, columnPane, row, column);
                        actionDone = true;
                    }
                }
                else if (!this.IsModelessFormShowing && this.EffectiveAllowDragDrop && !spread._shapeRenderer.IsDragging && this.IsCellSelectionAllowed(sheet, row, column, row, column) && sheet.EffectiveOperationMode != OperationMode.ReadOnly && this.ApplyActiveSelectionRange(e.X, e.Y, row, column, cellX, cellY, cellWidth, cellHeight))
                {
                    // Drag-and-drop starts only after ApplyActiveSelectionRange returns true for
                    // this point and cell bounds. It starts from the raw cell under the pointer,
                    // not from a span anchor.
                    if (!this.StopCellEditing())
                    {
                        return;
                    }
                    this.SetActivePane(rowPane, columnPane, true);
                    this.StartDragDropping(rowPane, columnPane, rowSegment.Index, columnBand.Index);
                    actionDone = true;
                }
                else
                {
                    bool filterButtonHit = false;
                    if (canShowDropDown && sheet.EffectiveOperationMode != OperationMode.ReadOnly)
                    {
                        // Dropdown buttons are keyed by pane and raw cell indexes. A press counts
                        // only when the stored button's IsVisible is false and its Bounds2 contain
                        // the point.
                        CellKey buttonKey = new CellKey(rowPane, columnPane, rowSegment.Index, columnBand.Index);
                        if (this.buttonsByCell.ContainsKey(buttonKey) && !this.buttonsByCell[buttonKey].IsVisible)
                        {
                            Rectangle buttonBounds = this.buttonsByCell[buttonKey].Bounds2;
                            if (buttonBounds.Contains(e.Location))
                            {
                                // Both a failed StopCellEditing and a filter lock that forbids the
                                // action end the press before the dropdown appears.
                                if (!this.StopCellEditing() || !filterAllowed)
                                {
                                    return;
                                }
                                if (spread._shapeRenderer.IsDragging)
                                {
                                    spread._shapeRenderer.CancelDrag(this, false);
                                }
                                // The dropdown is drawn against the button's bounds and the
                                // working area of the screen under the point. The button area is
                                // then repainted and the cursor reset to an arrow.
                                this.RenderAutoFillIndicator(sheet, buttonBounds, Screen.FromPoint(e.Location).WorkingArea, rowSegment, columnBand, table);
                                spread.Invalidate(buttonBounds);
                                spread.Cursor = Cursors.Arrow;
                                actionDone = true;
                                filterButtonHit = true;
                            }
                        }
                    }
                    if (!filterButtonHit)
                    {
                        // A press over a table's total row cancels any shape drag and opens the
                        // totals menu for the table at the active cell.
                        if (canShowDropDown && sheet.EffectiveOperationMode != OperationMode.ReadOnly && this.IsPointOverTotalRow(e.Location))
                        {
                            if (spread._shapeRenderer.IsDragging)
                            {
                                spread._shapeRenderer.CancelDrag(this, false);
                            }
                            this.ShowTotalsMenu(sheet, activeTable, Screen.FromPoint(e.Location).WorkingArea);
                            actionDone = true;
                        }
                        else if (!this.IsModelessFormShowing && sheet.EffectiveOperationMode != OperationMode.ReadOnly && this.IsPointOverValidationHit(e.Location))
                        {
                            SheetView validationSheet = this.GetSheetView();
                            // Validation is evaluated for the active cell, not the clicked one,
                            // with view indexes mapped to model indexes when the sheet has mapped
                            // rows or columns.
                            int modelColumn = validationSheet.HasMappedColumn ? validationSheet.GetModelColumnFromViewColumn(validationSheet.ActiveColumnIndex) : validationSheet.ActiveColumnIndex;
                            int modelRow = validationSheet.HasMappedRow ? validationSheet.GetModelRowFromViewRow(validationSheet.ActiveRowIndex) : validationSheet.ActiveRowIndex;
                            ValidateActionContext actionContext = new ValidateActionContext
                            {
                                sheetView = validationSheet,
                                column = modelColumn,
                                row = modelRow
                            };
                            GrapeCity.Spreadsheet.DataValidationExecutedResult validationResult = ((GrapeCity.Spreadsheet.Conditional.ConditionalObjects<GrapeCity.Spreadsheet.DataValidator, GrapeCity.Spreadsheet.DataValidation, GrapeCity.Spreadsheet.DataValidationExecutedResult>)validationSheet.Validations).Execute(modelRow, modelColumn, actionContext);
                            GrapeCity.Spreadsheet.BuiltInDataValidation builtInDataValidation = validationResult.DataValidation as GrapeCity.Spreadsheet.BuiltInDataValidation;
                            // Only a built-in validation of this type opens a suggestion list, and
                            // that path returns at once. For any other validation result,
                            // actionDone is set and no further action is taken.
                            if (builtInDataValidation != null && builtInDataValidation.Type == (GrapeCity.Spreadsheet.DataValidationType)3)
                            {
                                if (spread._shapeRenderer.IsDragging)
                                {
                                    spread._shapeRenderer.CancelDrag(this, false);
                                }
                                GrapeCity.Spreadsheet.DataValidationSuggestionList suggestionList = ((GrapeCity.Spreadsheet.DataValidation)builtInDataValidation).GetSuggestionList(modelRow, modelColumn);
                                this.ShowValidationSuggestionList(validationSheet, Screen.FromPoint(e.Location).WorkingArea, suggestionList);
                                return;
                            }
                            actionDone = true;
                        }
                    }
                }
                bool selectionAllowed = this.IsCellSelectionAllowed(sheet, row, column, row, column);
                if (!actionDone)
                {
                    IFormulaEditor2 formulaEditor = this.ActiveCellEditor;
                    // A banded-rows hit while a formula is being entered with the caret at the end
                    // inserts a reference to the table's data block. If the editor's active
                    // reference already equals that block, the wider DataRange is used instead, so
                    // a repeated press widens the reference.
                    if (!this.IsTouchStatus && tablePart != null && tablePart.BandedRows)
                    {
                        if (!this.EffectiveAllowEditOverflow && formulaEditor != null && formulaEditor.IsCaretAtEnd)
                        {
                            CellRange targetRange = new CellRange(table.FirstDataRowIndex, table.FirstColumnIndex, table.DataRowCount, table.ColumnCount);
                            GrapeCity.CalcEngine.RangeReference activeReference = formulaEditor.ActiveReference;
                            if (activeReference.Row == targetRange.Row && activeReference.Column == targetRange.Column && activeReference.Row2 == targetRange.Row2 && activeReference.Column2 == targetRange.Column2)
                            {
                                targetRange = table.DataRange;
                            }
                            GrapeCity.CalcEngine.RangeReference tableReference = new GrapeCity.CalcEngine.RangeReference(targetRange.Row, targetRange.Column, (GrapeCity.CalcEngine.CellRelation)3, targetRange.Row2, targetRange.Column2, (GrapeCity.CalcEngine.CellRelation)3);
                            this.isCellSelecting = true;
                            this.UpdateFormulaReference(rowPane, columnPane, tableReference, null);
                            this.RefreshFormulaEditState();
                            return;
                        }
                        // Outside formula entry, the same toggle applies to the selection. The
                        // data block is selected, or DataRange if the last selection already
                        // equals the data block.
                        if (!this.StopCellEditing())
                        {
                            return;
                        }
                        this.SetActivePane(rowPane, columnPane, true);
                        CellRange tableRange = new CellRange(table.FirstDataRowIndex, table.FirstColumnIndex, table.DataRowCount, table.ColumnCount);
                        if (sheet.SelectionModel.Count > 0)
                        {
                            CellRange lastSelection = sheet.SelectionModel[sheet.SelectionModel.Count - 1];
                            if (lastSelection.Equals((object)tableRange))
                            {
                                tableRange = table.DataRange;
                            }
                        }
                        this.isCellSelecting = true;
                        this.SelectBlock(rowPane, columnPane, tableRange.Row, tableRange.Column, tableRange.RowCount, tableRange.ColumnCount);
                        this.StopCellSelecting();
                        return;
                    }
                    // A totals hit during formula entry references the clicked row across the
                    // table's data columns. For example, column 2 and 4 data columns give columns
                    // 2 to 5. Otherwise the same row block is selected, and columnScrollLocked is
                    // set in both cases.
                    if (!this.IsTouchStatus && tablePart != null && tablePart.TotalsShown)
                    {
                        if (!this.EffectiveAllowEditOverflow && formulaEditor != null && formulaEditor.IsCaretAtEnd)
                        {
                            this.columnScrollLocked = true;
                            GrapeCity.CalcEngine.RangeReference rowReference = new GrapeCity.CalcEngine.RangeReference(row, column, (GrapeCity.CalcEngine.CellRelation)3, row, column + table.DataRange.ColumnCount - 1, (GrapeCity.CalcEngine.CellRelation)3);
                            this.UpdateFormulaReference(rowPane, columnPane, rowReference, true);
                            return;
                        }
                        if (!this.StopCellEditing())
                        {
                            return;
                        }
                        this.SetActivePane(rowPane, columnPane, true);
                        this.columnScrollLocked = true;
                        this.SelectBlock(rowPane, columnPane, row, column, -1, table.DataRange.ColumnCount);
                        return;
                    }
                    // A header hit during formula entry references the clicked column's data rows,
                    // widening to DataRange when the active reference already covers exactly those
                    // rows. isRowSelecting is set before the reference is updated.
                    if (!this.IsTouchStatus && tablePart != null && tablePart.HeaderShown)
                    {
                        if (!this.EffectiveAllowEditOverflow && formulaEditor != null && formulaEditor.IsCaretAtEnd)
                        {
                            int firstRow = table.FirstDataRowIndex;
                            int rowCount = table.DataRowCount;
                            GrapeCity.CalcEngine.RangeReference activeReference = formulaEditor.ActiveReference;
                            if (activeReference.Row == firstRow && activeReference.Column == column && activeReference.Row2 == firstRow + rowCount - 1 && activeReference.Column2 == column)
                            {
                                firstRow = table.DataRange.Row;
                                rowCount = table.DataRange.RowCount;
                            }
                            this.isRowSelecting = true;
                            GrapeCity.CalcEngine.RangeReference columnReference = new GrapeCity.CalcEngine.RangeReference(firstRow, column, (GrapeCity.CalcEngine.CellRelation)3, firstRow + rowCount - 1, column, (GrapeCity.CalcEngine.CellRelation)3);
                            this.UpdateFormulaReference(rowPane, columnPane, columnReference, false);
                            return;
                        }
                        if (!this.StopCellEditing())
                        {
                            return;
                        }
                        this.SetActivePane(rowPane, columnPane, true);
                        int startRow = table.FirstDataRowIndex;
                        int dataRowCount = table.DataRowCount;
                        // Outside formula entry, any existing selection that equals the column's
                        // data cells widens the new selection to DataRange. The scan stops at the
                        // first match or at a null entry.
                        if (sheet.SelectionModel.Count > 0)
                        {
                            IEnumerator enumerator = sheet.SelectionModel.GetEnumerator();
                            bool found = false;
                            while (enumerator.MoveNext() && enumerator.Current != null && !found)
                            {
                                found = ((CellRange)enumerator.Current).Equals(startRow, column, dataRowCount, 1);
                            }
                            if (found)
                            {
                                startRow = table.DataRange.Row;
                                dataRowCount = table.DataRange.RowCount;
                            }
                        }
                        this.isRowSelecting = true;
                        this.SelectBlock(rowPane, columnPane, startRow, column, dataRowCount, -1);
                        return;
                    }
                    bool referenceHit = false;
                    bool checkReferences = false;
                    FormulaReference hitReference = null;
                    // Formula reference hit-testing needs an active editor, no formula holding and
                    // a drawing layer. It also needs references to exist, the editing sheet to be
                    // unset or the active one, and no shape drag.
                    if (formulaEditor != null && !this.IsFormulaHolding && this.HasDrawingLayer)
                    {
                        checkReferences = true;
                        if (this.FormulaReferences != null && this.FormulaReferences.Length != 0)
                        {
                            if (this.EditingSheetViewIndex == -1 || this.EditingSheetViewIndex == this.ActiveSheetIndex)
                            {
                                if (!spread._shapeRenderer.IsDragging)
                                {
                                    foreach (FormulaReference formulaReference in this.FormulaReferences)
                                    {
                                        if (!formulaReference.IsRemoved)
                                        {
                                            CellRange referenceRange = formulaReference.GetRange(this.Owner);
                                            if (referenceRange != null && !FormulaReference.IsOutOfView(this.Owner, referenceRange))
                                            {
                                                Rectangle referenceBounds = this.GetRangeRectangle(rowPane, columnPane, referenceRange);
                                                this.hitResult = this.GetSplitBoxHitArea(e.X, e.Y, rowPane, columnPane, row, column, referenceBounds.Left, referenceBounds.Top, referenceBounds.Width, referenceBounds.Height, true, true, true, true);
                                                if (this.hitResult != ChartDataSource.None2)
                                                {
                                                    referenceHit = true;
                                                    hitReference = formulaReference;
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // Editing stops unless a reference was hit or the caret is at the end. In
                    // EditMode, pending messages are processed first, and a failed stop ends the
                    // press.
                    if (formulaEditor == null || (!referenceHit && !formulaEditor.IsCaretAtEnd))
                    {
                        if (this.EditMode)
                        {
                            Application.DoEvents();
                        }
                        if (!this.StopCellEditing())
                        {
                            return;
                        }
                    }
                    OperationMode operationMode = sheet.EffectiveOperationMode;
                    // touchTap starts true only for a single left tap in touch mode while no touch
                    // strip exists or is visible.
                    bool touchTap = this.IsTouchStatus && e.Button == MouseButtons.Left && e.Clicks == 1 && spread.touchStrip == null && !spread.isTouchStripVisible;
                    StyleInfo compositeStyle = null;
                    if (row >= 0 && column >= 0)
                    {
                        if (sheet.StyleModel is WorksheetStyleModel)
                        {
                            compositeStyle = styleInfo;
                        }
                        else
                        {
                            compositeStyle = sheet.StyleModel.GetCompositeInfo(sheet.GetModelRowFromViewRow(row), sheet.GetModelColumnFromViewColumn(column), -1, null);
                        }
                    }
                    // The tap stays a touch tap only if the point is outside the cell bounds, the
                    // cell has no editor, edit overflow or row mode is off, or a modeless form is
                    // open. In other words, a press that would start editing is not treated as a
                    // tap.
                    touchTap &= cellX > e.X || e.X >= cellX + cellWidth || cellY > e.Y || e.Y >= cellY + cellHeight || (compositeStyle != null && compositeStyle.Editor == null) || (!this.EffectiveAllowEditOverflow || !this.IsRowModeActive()) || this.IsModelessFormShowing;
                    bool onTouchSelection = touchTap && this.IsTouchPointOnSelection(e.X, e.Y);
                    // Indexes past the end are pulled back to the last row or column. On an empty
                    // sheet this yields -1, and the press ends.
                    if (row >= sheet.RowCount)
                    {
                        row = sheet.RowCount - 1;
                    }
                    if (column >= sheet.ColumnCount)
                    {
                        column = sheet.ColumnCount - 1;
                    }
                    if (row < 0 || column < 0)
                    {
                        return;
                    }
                    object reservedObject = null;
                    if (!(sheet.StyleModel is WorksheetStyleModel))
                    {
                        // Non-worksheet style models are read again with the alternating-row
                        // index. For example, row 5 with AltRowCount 2 passes 1.
                        styleInfo = sheet.StyleModel.GetCompositeInfo(sheet.GetModelRowFromViewRow(row), sheet.GetModelColumnFromViewColumn(column), row % sheet.StyleModel.AltRowCount, null);
                    }
                    IReservedMouseSupport mouseSupport;
                    // With modern styles and no editor, UniversalCellType serves as both the cell
                    // type and the reserved-mouse handler.
                    if (styleInfo.Editor == null && (spread.LegacyBehaviors & LegacyBehaviors.Style) == LegacyBehaviors.None)
                    {
                        styleInfo.CellType = UniversalCellType.Instance;
                        mouseSupport = UniversalCellType.Instance;
                    }
                    else
                    {
                        mouseSupport = styleInfo.CellType as IReservedMouseSupport;
                    }
                    Appearance appearance;
                    // A worksheet data model builds the appearance from the style format, and a
                    // cell with mouse support gets none. Otherwise the appearance comes from the
                    // style, falling back to the control's font, and is flagged right-to-left when
                    // the view is.
                    if (sheet.IsWorksheetDataModel)
                    {
                        appearance = this.CreateAppearance(ref styleFormat);
                    }
                    else if (mouseSupport != null)
                    {
                        appearance = null;
                    }
                    else
                    {
                        appearance = styleInfo.GetAppearance(null);
                        appearance.OwnerView = this;
                        if (appearance.Font == null)
                        {
                            appearance.Font = spread.Font;
                        }
                        if (!this.IsLeftToRight())
                        {
                            appearance.RightToLeft = true;
                        }
                    }
                    GridLine horizontalGridLine = sheet.HorizontalGridLine;
                    GridLine verticalGridLine = sheet.VerticalGridLine;
                    // The cell rectangle is adjusted for the cell border and the sheet's grid
                    // lines before it is used as the editor's hit area.
                    Rectangle cellBounds = this.GetCellBounds(sheet, styleInfo.Border, verticalGridLine, horizontalGridLine, cellX, cellY, cellWidth, cellHeight);
                    int x = cellBounds.X;
                    int y = cellBounds.Y;
                    int width = cellBounds.Width;
                    int height = cellBounds.Height;
                    // Inside a span the value is read from the span's column while keeping the
                    // resolved row.
                    object value = sheet.GetValue(row, (span == null) ? column : span.Column);
                    bool singleClick = e.Clicks == 1;
                    // Reserved-object detection runs for single clicks, or for any click when the
                    // cell type offers mouse support. It never runs when the tap is on the touch
                    // selection.
                    if (singleClick || mouseSupport != null)
                    {
                        if (!onTouchSelection)
                        {
                            // reservedHit starts true only in row mode on a pivot cell. Mouse
                            // support or an editor then decides whether a reserved object is
                            // actually under the pointer.
                            reservedHit = this.IsRowModeActive();
                            reservedHit &= this.HasPivotCellAt(sheet, row, column);
                            IEditor editor = styleInfo.Editor;
                            if ((reservedHit && editor != null) || mouseSupport != null)
                            {
                                int hitX = x;
                                int hitY = y;
                                int hitWidth = width;
                                int hitHeight = height;
                                // During animation the hit area is the part of the cell inside the
                                // viewport. For example, a cell starting 10 pixels left of the
                                // viewport's edge loses those 10 pixels.
                                if (this.IsAnimating)
                                {
                                    Rectangle viewportBounds = default(Rectangle);
                                    viewportBounds.X = this.GetViewportX(columnPane);
                                    viewportBounds.Width = this.GetViewportWidth(columnPane, true);
                                    viewportBounds.Y = this.GetViewportY(rowPane);
                                    viewportBounds.Height = this.GetViewportHeight(rowPane, true);
                                    Rectangle visibleCell = new Rectangle(cellX, cellY, cellWidth, cellHeight);
                                    visibleCell.Intersect(viewportBounds);
                                    hitX = visibleCell.X;
                                    hitY = visibleCell.Y;
                                    hitWidth = visibleCell.Width;
                                    hitHeight = visibleCell.Height;
                                }
                                bool reservedResolved = false;
                                // Mouse support is asked first, with the span's rectangle and
                                // anchor when there is a span. A non-null object marks a reserved
                                // hit and may swap in the object's own mouse support.
                                if (mouseSupport != null && value != null)
                                {
                                    if (span == null)
                                    {
                                        reservedObject = mouseSupport.GetReservedObject(e, Control.ModifierKeys, new Rectangle(hitX, hitY, hitWidth, hitHeight), sheet, row, column, value);
                                    }
                                    else
                                    {
                                        reservedObject = mouseSupport.GetReservedObject(e, Control.ModifierKeys, new Rectangle(span.X, span.Y, span.Width, span.Height), sheet, span.Row, span.Column, value);
                                    }
                                    if (reservedObject != null)
                                    {
                                        reservedHit = true;
                                        IReservedMouseSupport nestedSupport = reservedObject as IReservedMouseSupport;
                                        if (nestedSupport != null)
                                        {
                                            mouseSupport = nestedSupport;
                                        }
                                        reservedResolved = true;
                                    }
                                }
                                if (!reservedResolved && editor != null)
                                {
                                    // If mouse support found nothing, the editor tests the
                                    // location with a temporary Graphics that is disposed right
                                    // after. reservedHit then stays true only if an object came
                                    // back.
                                    Graphics g = spread.CreateGraphics();
                                    reservedObject = editor.IsReservedLocation(g, e.X, e.Y, new Rectangle(hitX, hitY, hitWidth, hitHeight), appearance, value, this.ScaleDimensionX);
                                    IReservedMouseSupport locationSupport = reservedObject as IReservedMouseSupport;
                                    if (locationSupport != null)
                                    {
                                        mouseSupport = locationSupport;
                                    }
                                    g.Dispose();
                                    reservedHit &= reservedObject != null;
                                }
                            }
                            if (reservedHit)
                            {
                                // Group rows never count as reserved hits.
                                IGroupSupport groupSupport = sheet.Models.Data as IGroupSupport;
                                if (groupSupport != null && groupSupport.IsGroup(row))
                                {
                                    reservedHit = false;
                                }
                            }
                        }
                    }
                    // A cell type with ICellMouseSupport can turn off mouse selection for its
                    // cells.
                    ICellMouseSupport cellMouseSupport = mouseSupport as ICellMouseSupport;
                    if (cellMouseSupport != null)
                    {
                        selectionAllowed &= cellMouseSupport.SupportsMouseSelection;
                    }
                    bool onChartIndicator = false;
                    // While a chart data indicator is hovered, its ranges are hit-tested in order
                    // until one reports a hit. Only hit kinds up to Body set onChartIndicator.
                    if (this.hoveringType != ChartDataIndicatorHoveringType.None)
                    {
                        IEnumerable<Chart.SheetCellRange> indicatorRanges = this.EnumerateIndicatorRanges(this.hoveringType);
                        this.chartIndicatorHit = ChartDataSource.None2;
                        foreach (Chart.SheetCellRange indicatorRange in indicatorRanges)
                        {
                            Rectangle indicatorBounds = this.GetRangeRectangle(rowPane, columnPane, indicatorRange);
                            this.chartIndicatorHit = this.GetSplitBoxHitArea(e.X, e.Y, rowPane, columnPane, row, column, indicatorBounds.Left, indicatorBounds.Top, indicatorBounds.Width, indicatorBounds.Height, true, true, true, true);
                            if (this.chartIndicatorHit != ChartDataSource.None2)
                            {
                                break;
                            }
                        }
                        if (this.chartIndicatorHit != ChartDataSource.None2 && this.chartIndicatorHit <= ChartDataSource.Body)
                        {
                            onChartIndicator = true;
                        }
                    }
                    if (selectionAllowed)
                    {
                        // The leave-cell decision is made only when the clicked cell differs from
                        // the active cell and no modeless form is open.
                        if (sheet.ActiveColumnIndex != column || sheet.ActiveRowIndex != row)
                        {
                            if (!this.IsModelessFormShowing)
                            {
                                bool insideEditor = cellX <= e.X && e.X < cellX + cellWidth && cellY <= e.Y && e.Y < cellY + cellHeight && styleInfo.Editor != null && (this.EffectiveAllowEditOverflow || (e.Clicks == 2 && this.EditingSheetViewIndex == -1 && !spread._shapeRenderer.IsDragging) || (e.Clicks == 1 && reservedHit)) && this.IsRowModeActive();
                                bool leaveCell;
                                if (insideEditor)
                                {
                                    leaveCell = !this.HasOverflowCells(sheet, row, column);
                                }
                                else if (!onChartIndicator && !referenceHit && (formulaEditor == null || !formulaEditor.IsCaretAtEnd) && !onTouchSelection)
                                {
                                    // Otherwise the active cell moves unless a chart indicator, a
                                    // formula reference, caret-at-end formula entry or a
                                    // touch-selection tap claims the press. Without multi-select,
                                    // it moves only when Shift alone is held and the Cells block
                                    // flag is off.
                                    if (this.IsMultiSelectAllowed())
                                    {
                                        leaveCell = true;
                                    }
                                    else
                                    {
                                        leaveCell = (this.SelectionBlockFlags & SelectionBlockOptions.Cells) != SelectionBlockOptions.Cells && Control.ModifierKeys == Keys.Shift;
                                    }
                                }
                                else
                                {
                                    leaveCell = false;
                                }
                                if (leaveCell && selectionAllowed)
                                {
                                    int previousRow = row;
                                    int previousColumn = column;
                                    // RaiseLeaveCell may change row and column by reference, and a
                                    // true return cancels the press. A reserved hit survives only
                                    // if the handler left the target unchanged.
                                    if (spread.RaiseLeaveCell(this, sheet.ActiveRowIndex, sheet.ActiveColumnIndex, ref row, ref column))
                                    {
                                        return;
                                    }
                                    raiseEnterCell = true;
                                    reservedHit = reservedHit && previousRow == row && previousColumn == column;
                                }
                            }
                        }
                    }
                    // A touch double tap on a cell other than the cached active one, in an
                    // inactive pane, sets the active cell directly.
                    if (row >= 0 && column >= 0 && this.IsTouchStatus && !singleClick)
                    {
                        if (this.cachedActiveRow != row || this.cachedActiveColumn != column)
                        {
                            SpreadViewportInfo viewportInfo = this.GetActiveViewportInfo();
                            if (viewportInfo.ActiveRowPane != rowPane || viewportInfo.ActiveColumnPane != columnPane)
                            {
                                sheet.SetActiveCellInternal(row, column, false, true);
                            }
                        }
                    }
                    this.SetActivePane(rowPane, columnPane, true);
                    // Editing starts when the point is inside the cell, the cell has an editor,
                    // row mode is active and no modeless form is open. It also needs one of: edit
                    // overflow allowed, a double click with no editing sheet and no shape drag, or
                    // a single click on a reserved object.
                    bool startEditing = cellX <= e.X && e.X < cellX + cellWidth && cellY <= e.Y && e.Y < cellY + cellHeight && styleInfo.Editor != null && (this.EffectiveAllowEditOverflow || (!singleClick && this.EditingSheetViewIndex == -1 && !spread._shapeRenderer.IsDragging) || (singleClick && reservedHit)) && this.IsRowModeActive() && !this.IsModelessFormShowing;
                    if (startEditing)
                    {
                        // With data restrictions, the limits are the data model's counts, or its
                        // non-empty counts when it provides them. For example, with 10 data rows a
                        // press on row 11 or more is refused with RowRestricted, while row 10
                        // passes the strict comparison.
                        if (sheet.IsColumnDataRestricted || sheet.RuntimeAllowFlag)
                        {
                            int dataColumnCount = sheet.DataModel.ColumnCount;
                            int dataRowCount = sheet.DataModel.RowCount;
                            if (sheet.DataModel is INonEmptyCells)
                            {
                                dataColumnCount = ((INonEmptyCells)sheet.DataModel).NonEmptyColumnCount;
                                dataRowCount = ((INonEmptyCells)sheet.DataModel).NonEmptyRowCount;
                            }
                            if (sheet.RuntimeAllowFlag && sheet.IsColumnDataRestricted && dataRowCount < row && dataColumnCount < column)
                            {
                                if (!spread.FireError(this, true, EditError.ColumnAndRowRestricted, row, column, ResourceHolder.Resources.GetString("EditError.ColumnAndRowRestricted"), null, false))
                                {
                                    spread.FireError(this, EditError.ColumnAndRowRestricted, row, column);
                                }
                                return;
                            }
                            if (sheet.RuntimeAllowFlag && dataRowCount < row)
                            {
                                if (!spread.FireError(this, true, EditError.RowRestricted, row, column, ResourceHolder.Resources.GetString("EditError.RowRestricted"), null, false))
                                {
                                    spread.FireError(this, EditError.RowRestricted, row, column);
                                }
                                return;
                            }
                            if (sheet.IsColumnDataRestricted && dataColumnCount < column)
                            {
                                if (!spread.FireError(this, true, EditError.ColumnRestricted, row, column, ResourceHolder.Resources.GetString("EditError.ColumnRestricted"), null, false))
                                {
                                    spread.FireError(this, EditError.ColumnRestricted, row, column);
                                }
                                return;
                            }
                        }
                        int activeRowIndex = sheet.ActiveRowIndex;
                        int activeColumnIndex = sheet.ActiveColumnIndex;
                        CellRange[] selections = sheet.GetSelections();
                        // A reserved hit while another sheet view is editing cancels that edit
                        // first.
                        if (reservedHit && this.EditingSheetViewIndex != -1)
                        {
                            this.EditingSheetViewIndex = -1;
                            this.CancelCellEditing();
                        }
                        if (selectionAllowed)
                        {
                            if (singleClick)
                            {
                                ISheetSelectionModel selectionModel = sheet.SelectionModel;
                                OperationMode viewOperationMode = this.OperationMode;
                                // In Normal or ReadOnly mode with Cells block selection, the
                                // single-cell range is resolved through the preview helpers.
                                // SelectionChanging may cancel it, and otherwise it replaces the
                                // selection, sets the anchor and active cell and raises
                                // SelectionChanged.
                                if (viewOperationMode == OperationMode.Normal || viewOperationMode == OperationMode.ReadOnly)
                                {
                                    if ((this.SelectionBlockMode & SelectionBlockOptions.Cells) == SelectionBlockOptions.Cells)
                                    {
                                        CellRange selectionRange;
                                        if (this.IsTouchStatus)
                                        {
                                            selectionRange = new CellRange(row, column, 1, 1);
                                            selectionRange = sheet.ResolvePreviewAwareRange(selectionRange);
                                        }
                                        else
                                        {
                                            selectionRange = sheet.ResolvePreviewRange(new CellRange(row, column, 1, 1));
                                        }
                                        if (this.Owner.RaiseSelectionChanging(this, selectionRange, sheet.ActiveRowIndex, sheet.ActiveColumnIndex))
                                        {
                                            return;
                                        }
                                        sheet.SelectionModel.ClearSelection();
                                        selectionModel.SetSelection(selectionRange.Row, selectionRange.Column, selectionRange.RowCount, selectionRange.ColumnCount);
                                        selectionModel.SetAnchor(selectionRange.Row, selectionRange.Column);
                                        sheet.SetActiveCellInternal(selectionRange.Row, selectionRange.Column, false, true);
                                        if (selectionModel.Count > 0)
                                        {
                                            this.Owner.RaiseSelectionChanged(this, selectionModel[sheet.SelectionModel.Count - 1]);
                                        }
                                    }
                                    else
                                    {
                                        // Without Cells block selection, the selection is cleared
                                        // and only the anchor and active cell move.
                                        sheet.SelectionModel.ClearSelection();
                                        sheet.SelectionModel.SetAnchor(row, column);
                                        sheet.SetActiveCellInternal(row, column, false, true);
                                        selectionModel.SetAnchor(row, column);
                                    }
                                }
                                else if (viewOperationMode == OperationMode.RowMode || viewOperationMode == OperationMode.SingleSelect || viewOperationMode == OperationMode.MultiSelect || viewOperationMode == OperationMode.ExtendedSelect)
                                {
                                    // Row-style modes select the whole clicked row, with the same
                                    // cancel-then-replace sequence.
                                    if (this.Owner.RaiseSelectionChanging(this, new CellRange(row, -1, 1, -1), sheet.ActiveRowIndex, -1))
                                    {
                                        return;
                                    }
                                    selectionModel.ClearSelection();
                                    selectionModel.AddSelection(row, -1, 1, -1);
                                    selectionModel.SetAnchor(row, column);
                                    sheet.SetActiveCellInternal(row, column, false, true);
                                    if (selectionModel.Count > 0)
                                    {
                                        this.Owner.RaiseSelectionChanged(this, selectionModel[sheet.SelectionModel.Count - 1]);
                                    }
                                }
                            }
                            sheet.SelectionModel.SetAnchor(row, column);
                        }
                        this.ResetDragState();
                        if (raiseEnterCell)
                        {
                            spread.RaiseEnterCell(this, sheet.ActiveRowIndex, sheet.ActiveColumnIndex);
                        }
                        // The headers and footers of each old selection, or of the old active cell
                        // with padding when there was none, are invalidated along with those of
                        // the new cell.
                        if (selectionAllowed)
                        {
                            if (selections != null && selections.Length != 0)
                            {
                                foreach (CellRange selection in selections)
                                {
                                    this.InvalidateRowHeaderCells(selection.Row, -1, selection.RowCount, -1);
                                    this.InvalidateColumnHeaderCells(-1, selection.Column, -1, selection.ColumnCount);
                                    this.InvalidateColumnFooterCells(-1, selection.Column, -1, selection.ColumnCount);
                                }
                            }
                            else
                            {
                                this.InvalidateRowHeaderCells(activeRowIndex, -1, 1, -1);
                                this.InvalidateColumnHeaderCells(-1, activeColumnIndex, -1, 1);
                                this.InvalidateColumnFooterCells(-1, activeColumnIndex, -1, 1);
                                this.InvalidateRangeWithPadding(activeRowIndex, activeColumnIndex, 1, 1, false, false, 2, 2);
                            }
                            this.InvalidateRowHeaderCells(row, -1, 1, -1);
                            this.InvalidateColumnHeaderCells(-1, column, -1, 1);
                            this.InvalidateColumnFooterCells(-1, column, -1, 1);
                        }
                        if (mouseSupport != null && reservedObject != null)
                        {
                            // A reserved object other than the control itself marks the control
                            // not initialized. Pressing the cell whose rich-value dropdown is open
                            // closes that dropdown, and nothing else is done for the object.
                            if (reservedObject != spread)
                            {
                                spread.IsInitialized = false;
                                bool dropDownClosed = false;
                                if (reservedObject is GrapeCity.CalcEngine.IRichValue && this.richValueDropDown != null)
                                {
                                    Tuple<SheetView, int, int> dropDownCell = (Tuple<SheetView, int, int>)this.richValueDropDown.Tag;
                                    if (dropDownCell.Item1 == sheet && dropDownCell.Item2 == row && dropDownCell.Item3 == column)
                                    {
                                        this.richValueDropDown.Close();
                                        dropDownClosed = true;
                                    }
                                }
                                else if (reservedObject is Tuple<GrapeCity.Spreadsheet.WorksheetReference, GrapeCity.Spreadsheet.Hyperlink, object, Rectangle, Point> && singleClick && reservedHit)
                                {
                                    // For a hyperlink tuple, the first press only sets
                                    // IsCellSelectionStarted. StartCellSelecting runs when the
                                    // flag is already set.
                                    if (this.IsCellSelectionStarted)
                                    {
                                        this.StartCellSelecting(rowPane, columnPane, row, column);
                                    }
                                    else
                                    {
                                        this.IsCellSelectionStarted = true;
                                    }
                                }
                                if (!dropDownClosed)
                                {
                                    // The handler is kept on the control for the matching
                                    // mouse-up. For hold-to-skip objects, the pane indexes and
                                    // cell go into PrintStartPage, PrintEndPage, ScrollOffsetX and
                                    // Generation before a 1000 ms timer starts OnMouseHoldTick.
                                    spread.reservedMouseSupport = mouseSupport;
                                    if (mouseSupport.IsHoldToSkipAction(reservedObject))
                                    {
                                        spread.PrintStartPage = rowPane;
                                        spread.PrintEndPage = columnPane;
                                        spread.ScrollOffsetX = row;
                                        spread.Generation = column;
                                        spread.StartTickTimer(new EventHandler(this.OnMouseHoldTick), 1000);
                                    }
                                }
                            }
                            // After a reserved press, an empty selection is refilled with the
                            // clicked cell, or with its row in row-style modes.
                            if (sheet.SelectionModel.Count == 0)
                            {
                                OperationMode sheetOperationMode = sheet.EffectiveOperationMode;
                                if (sheetOperationMode == OperationMode.Normal || sheetOperationMode == OperationMode.ReadOnly)
                                {
                                    sheet.SelectionModel.AddSelection(row, column, 1, 1);
                                }
                                else if (sheetOperationMode == OperationMode.RowMode || sheetOperationMode == OperationMode.SingleSelect || sheetOperationMode == OperationMode.MultiSelect || sheetOperationMode == OperationMode.ExtendedSelect)
                                {
                                    sheet.SelectionModel.AddSelection(row, -1, 1, -1);
                                }
                            }
                        }
                        else
                        {
                            // resendMouse carries the press into the new editor. It is true for a
                            // single click with edit overflow allowed while editing is on or the
                            // owner is not capturing the mouse.
                            bool resendMouse = singleClick && this.EffectiveAllowEditOverflow && (this.EditMode || !this.Owner.Capture);
                            if (selectionAllowed)
                            {
                                this.StartCellEditing(e, this.IsFormulaEditing3());
                            }
                            if (this.editorControl is FpCombo && this.activeEditor is ComboBoxCellType)
                            {
                                ComboBoxCellType comboBoxCellType = (ComboBoxCellType)this.activeEditor;
                                if (comboBoxCellType.DropDownOptions != (DropDownOptions)2 || !comboBoxCellType.DoubleClickTextToDropDown || comboBoxCellType.Editable)
                                {
                                    ((FpCombo)this.editorControl).DropDownOptions = ((ComboBoxCellType)this.activeEditor).DropDownOptions;
                                }
                            }
                            // Rich text editors never get the press resent. An IEditorSupport
                            // editor decides from the point converted to its own client
                            // coordinates through screen coordinates.
                            resendMouse &= !(this.editorControl is RichTextEditor) && this.EffectiveAllowEditOverflow;
                            if (resendMouse && this.editorControl is IEditorSupport)
                            {
                                Point location = this.editorControl.PointToClient(spread.PointToScreen(new Point(e.X, e.Y)));
                                resendMouse = ((IEditorSupport)this.editorControl).ShouldResentMouseEvent(location);
                            }
                            // A double click on a combo editor while the owner is not capturing is
                            // always resent.
                            resendMouse |= !this.Owner.Capture && !singleClick && this.editorControl is FpCombo;
                            if (resendMouse && this.editorControl != null)
                            {
                                this.SendMouseDownMessage(this.editorControl, e);
                            }
                            if (this.editorControl is FpCombo)
                            {
                                ((FpCombo)this.editorControl).DropDownOptions = (DropDownOptions)1;
                            }
                        }
                    }
                    else
                    {
                        // The non-editing path focuses the control unless it is already focused or
                        // the press was cancelled.
                        if (!spread.Focused && !this.IsCancelled)
                        {
                            spread.Focus();
                        }
                        if (checkReferences)
                        {
                            if (referenceHit)
                            {
                                // Hit kinds from BottomRight2 to BottomRight3 start resizing the
                                // formula reference, and Body starts moving it.
                                if (this.hitResult >= ChartDataSource.BottomRight2 && this.hitResult <= ChartDataSource.BottomRight3)
                                {
                                    this.BeginFormulaRangeResize(rowPane, columnPane, hitReference);
                                }
                                else if (this.hitResult == ChartDataSource.Body)
                                {
                                    this.BeginFormulaRangeMove(rowPane, columnPane, row, column, hitReference);
                                }
                            }
                            // With the caret at the end and no reference hit, the press starts
                            // pointer selection for a new reference. Row units clear the column
                            // and column units clear the row, and EnterCell is suppressed.
                            if (!referenceHit && formulaEditor.IsCaretAtEnd)
                            {
                                if (formulaEditor.SelectionUnit == SelectionUnit.Row)
                                {
                                    column = -1;
                                }
                                else if (formulaEditor.SelectionUnit == SelectionUnit.Column)
                                {
                                    row = -1;
                                }
                                this.StartPointerSelection(rowPane, columnPane, row, column);
                                raiseEnterCell = false;
                            }
                            // While a formula is held, only EnterCell may fire before the press
                            // ends.
                            if (this.IsFormulaHolding)
                            {
                                if (raiseEnterCell)
                                {
                                    spread.RaiseEnterCell(this, sheet.ActiveRowIndex, sheet.ActiveColumnIndex);
                                }
                                return;
                            }
                            if (this.IsModelessFormShowing)
                            {
                                if (sheet.Models.IsAnyColumnViewIndexSet() || sheet.Models.IsAnyRowViewIndexSet())
                                {
                                    return;
                                }
                            }
                        }
                        // Corner hit kinds on a chart indicator update the hover, and Body starts
                        // dragging the indicator. Both return before any cell selection.
                        if (onChartIndicator)
                        {
                            if (this.chartIndicatorHit >= ChartDataSource.BottomRight2 && this.chartIndicatorHit <= ChartDataSource.BottomRight3)
                            {
                                this.UpdateChartIndicatorHover(rowPane, columnPane, row, column, e.X, e.Y);
                                return;
                            }
                            if (this.chartIndicatorHit == ChartDataSource.Body)
                            {
                                this.BeginIndicatorDrag(rowPane, columnPane, row, column, e.X, e.Y);
                                return;
                            }
                        }
                        this.StopCellEditing();
                        // A single touch tap on the current selection toggles the touch strip
                        // instead of selecting. In row-style modes the drag state is reset too.
                        if (this.IsTouchStatus && e.Button == MouseButtons.Left && e.Clicks == 1 && this.IsTouchPointOnSelection(e.X, e.Y) && !this.suppressTouchStrip && this.UpdateTouchStripState(false))
                        {
                            switch (operationMode)
                            {
                                case OperationMode.RowMode:
                                case OperationMode.ExtendedSelect:
                                case OperationMode.MultiSelect:
                                case OperationMode.SingleSelect:
                                    this.ResetDragState();
                                    break;
                            }
                            return;
                        }
                        // The indexes are clamped again because LeaveCell handlers may have
                        // changed them. A sheet with no rows or columns ends the press.
                        if (row >= sheet.RowCount)
                        {
                            row = sheet.RowCount - 1;
                            if (row < 0)
                            {
                                return;
                            }
                        }
                        if (column >= sheet.ColumnCount)
                        {
                            column = sheet.ColumnCount - 1;
                            if (column < 0)
                            {
                                return;
                            }
                        }
                        // The first press only arms IsCellSelectionStarted. Later presses start
                        // cell selecting from the clicked cell.
                        if (this.IsCellSelectionStarted)
                        {
                            this.StartCellSelecting(rowPane, columnPane, row, column);
                        }
                        else
                        {
                            this.IsCellSelectionStarted = true;
                        }
                        if (raiseEnterCell)
                        {
                            spread.RaiseEnterCell(this, sheet.ActiveRowIndex, sheet.ActiveColumnIndex);
                        }
                    }
                    // When no reserved object was found, the common cell mouse-down handling runs
                    // for the pane and row.
                    if (reservedObject == null)
                    {
                        this.ProcessCellMouseDown(e, rowPane, columnPane, row);
                        return;
                    }
                }
            }
            else if (0 <= rowPane && rowPane < this.GetRowPaneCount())
            {
                // Without a column band, the row is found from this pane's row cells alone.
                rowSegment = sheet.IsRowVisibleAvailable ? this.GetRowCell(rowPane).GetSegmentAt(e.Y) : null;
                if (rowSegment != null)
                {
                    row = rowSegment.Index;
                    // An expanded row can host a child view. A press inside a visible child's
                    // bounds makes that child the active view, is handled by it, and refreshes its
                    // formula bar.
                    if (sheet.IsRowExpanded(row))
                    {
                        SpreadView childView = this.FindViewAtPoint(e.X, e.Y);
                        if (childView != null && childView != this && sheet.GetChildVisible(childView.GetSheetView()))
                        {
                            if (childView.Bounds.Contains(e.X, e.Y))
                            {
                                this.GetRootWorkbook().activeSpreadView = childView;
                                childView.HandleMouseDown(e);
                                childView.RefreshFormulaTextBox(false);
                                return;
                            }
                        }
                    }
                }
                else if (sheet.IsCalculationSuspended && this.IsTouchStatus && e.Clicks == 1 && this.IsTouchPointOnSelection(e.X, e.Y))
                {
                    if (e.Button == MouseButtons.Left)
                    {
                        this.UpdateTouchStripState(false);
                        return;
                    }
                    if (e.Button == MouseButtons.Right)
                    {
                        this.UpdateTouchStripFiring(false, true);
                    }
                }
            }
        }
    }
}
