/*
 * Brings the spread view in line with a property change raised by a SheetView: its panes, caches,
 * editors, scroll bars and data binding. One handler tests the property name down a long chain of
 * cases. Changes to the sheet this view currently shows take the first part. There, most model
 * swaps detach and reattach the sheet models, then reset layout or repaint. Changes to any other
 * sheet only adjust that sheet's stored viewport info or the choice of active sheet. Shared state
 * includes the frozen counts, the cached active row and column, the active sheet index and the
 * binding manager position.
 */
using System;
using System.Collections;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Data;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using System.Text;
using FarPoint.Win.Spread.Design;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Chart;
using System.Security.Permissions;
using System.Windows.Forms;
using System.ComponentModel;
using System.Resources;
using System.Reflection.Emit;
using Microsoft.Win32;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Represents the view that is displayed by the control.
    /// </summary>
    public partial class SpreadView : ISerializable, IDisposable, IPageLayoutMetrics
    {
        /// <summary>
        /// The property name and whether the sender is the sheet this view shows pick the work to
        /// do. A name that no branch and no title handler accepts falls through with nothing more
        /// done. The sender is cast to SheetView, so a sender of any other type throws
        /// InvalidCastException.
        /// </summary>
        internal void OnSheetViewPropertyChanged(object sender, SheetViewPropertyChangeEventArgs e)
        {
            // Nothing is done while the control defers layout. With no owning control, only
            // ParentRowRemoved gets through, so a view with no control can still remove itself
            // from its parent view in the ParentRowRemoved branch further down.
            if ((spreadControl != null && spreadControl.LayoutDeferred) ||
                (spreadControl == null && !(e.PropertyName.Equals("ParentRowRemoved"))))
            {
                return;
            }

            SheetView sender1 = (SheetView)sender;
            bool isChartSheet = sender1.IsChartsheet;
            // For a chart sheet, only ZoomFactor, Visible and SheetName go further, and every
            // other property name returns here. ZoomFactor passes the outer test directly and
            // never reaches the switch.
            if (isChartSheet && e.PropertyName != "ZoomFactor")
            {
                switch (e.PropertyName)
                {
                    case "ZoomFactor":
                    case "Visible":
                    case "SheetName":
                        break;
                    default:
                        return;
                }
            }
            // The sheet-name event is raised before any branching, so it fires whether the renamed
            // sheet is the one shown here or another sheet of the workbook.
            if (e.PropertyName == "SheetName") spreadControl.RaiseSheetNameChanged(sender1);

            // The shown sheet, the active pane indices and the pane counts are read once here. The
            // Visible and ActiveCell branches keep using these entry values even after
            // SetActiveViewportInternal has moved the active pane.
            SheetView sheetView = GetSheetView();
            int activeRowPane = GetActiveRowPaneIndex();
            int activeColumnPane = GetActiveColumnPaneIndex();
            int rowPaneCount = GetActiveSheetRowPaneCount();
            int columnPaneCount = GetActiveSheetColumnPaneCount();
            // This is a reference comparison. The first part handles the sheet this view currently
            // shows, and the else part handles any other sheet in the workbook.
            if (sender == sheetView)
            {
                // An empty or null name takes the same full rebuild path as Visible.
                if (e.PropertyName == string.Empty || e.PropertyName == null || e.PropertyName == "Visible")
                {
                    // When hidden sheets are shown anyway, a Visible change needs no rebuild, and
                    // the method falls through to its end with nothing more done. Empty or null
                    // names always rebuild.
                    if (e.PropertyName != "Visible" || !ShowHiddenSheets)
                    {
                        // The rebuild first drops the views tied to the sheet. It then copies the
                        // sheet's frozen counts and active cell into the view's cached fields,
                        // which the pane checks below and later ActiveCell notices compare
                        // against.
                        RemoveViewsForSheet(sheetView);
                        SpreadViewportInfo viewportInfo = GetCurrentViewportInfo();
                        frozenRowCount = sheetView.FrozenRowCount;
                        frozenColumnCount = sheetView.FrozenColumnCount;
                        frozenTrailingRowCount = sheetView.FrozenTrailingRowCount;
                        frozenTrailingColumnCount = sheetView.FrozenTrailingColumnCount;
                        cachedActiveRow = sheetView.ActiveRowIndex;
                        cachedActiveColumn = sheetView.ActiveColumnIndex;

                        // Scrollable panes may not start inside the frozen area. Each pane's top
                        // row and left column is raised to at least the frozen count, and the
                        // virtual offsets are recomputed from the sheet after each axis. For
                        // example, with 3 frozen rows, a pane whose top row is 1 moves to 3, while
                        // one at 10 stays. Chart sheets skip this step.
                        if (!isChartSheet)
                        {
                            //Adjust viewport regions
                            for (int i = 0; i < viewportInfo.RowPaneCount; i++)
                            {
                                viewportInfo.TopRow[i] = Math.Max(frozenRowCount, viewportInfo.TopRow[i]);
                            }
                            viewportInfo.UpdatedViewportVirtualY(sheetView);
                            for (int i = 0; i < viewportInfo.ColumnPaneCount; i++)
                            {
                                viewportInfo.LeftColumn[i] = Math.Max(frozenColumnCount, viewportInfo.LeftColumn[i]);
                            }
                            viewportInfo.UpdatedViewportVirtualX(sheetView);
                        }

                        //Adjust ActivePane
                        if (cachedActiveRow >= 0 && cachedActiveRow < frozenRowCount && activeRowPane != -1)
                        {
                            SetActiveViewportInternal(-1, activeColumnPane, true);
                        }
                        else if ((sheetView.RowCount - frozenTrailingRowCount) <= cachedActiveRow && activeRowPane != rowPaneCount)
                        {
                            SetActiveViewportInternal(rowPaneCount, activeColumnPane, true);
                        }
                        else if (frozenRowCount <= cachedActiveRow && activeRowPane == -1)
                        {
                            SetActiveViewportInternal(0, activeColumnPane, true);
                        }
                        else if (cachedActiveRow >= 0 && cachedActiveRow < (sheetView.RowCount - frozenTrailingRowCount) && activeRowPane == rowPaneCount)
                        {
                            SetActiveViewportInternal(rowPaneCount - 1, activeColumnPane, true);
                        }

                        // Columns follow the same rule. The row pane passed here is the value read
                        // at entry, not a pane the row block above may just have set.
                        if (cachedActiveColumn >= 0 && cachedActiveColumn < frozenColumnCount && activeColumnPane != -1)
                        {
                            SetActiveViewportInternal(activeRowPane, -1, true);
                        }
                        else if ((sheetView.ColumnCount - frozenTrailingColumnCount) <= cachedActiveColumn && activeColumnPane != columnPaneCount)
                        {
                            SetActiveViewportInternal(activeRowPane, columnPaneCount, true);
                        }
                        else if (frozenColumnCount <= cachedActiveColumn && activeColumnPane == -1)
                        {
                            SetActiveViewportInternal(activeRowPane, 0, true);
                        }
                        else if (cachedActiveColumn >= 0 && cachedActiveColumn < (sheetView.ColumnCount - frozenTrailingColumnCount) && activeColumnPane == columnPaneCount)
                        {
                            SetActiveViewportInternal(activeRowPane, columnPaneCount - 1, true);
                        }

                        // This is read before the models are detached and the active sheet index
                        // changes. Only a visibility change on a sheet other than activeSheetView
                        // asks the owner to refresh its active sheet afterwards.
                        bool needUpdateScrollBar = (e.PropertyName == "Visible" && sheetView != activeSheetView);
                        DetachSheetViewModels();

                        // The first sheet in sheetViews that IsSheetShown accepts becomes the
                        // active sheet, and the index is -1 if none qualifies. For example, with
                        // sheets 0 and 1 hidden and sheet 2 shown, activeSheet becomes 2. Models
                        // are reattached only after this choice.
                        if (e.PropertyName == "Visible")
                        {
                            bool atLeastOneVisibleSheet = false;
                            foreach (SheetView sheet in sheetViews)
                            {
                                if (IsSheetShown(sheet))
                                {
                                    activeSheet = sheetViews.IndexOf(sheet);
                                    atLeastOneVisibleSheet = true;
                                    break;
                                }
                            }
                            if (!atLeastOneVisibleSheet)
                            {
                                activeSheet = -1;
                            }
                        }
                        AttachSheetViewModels();
                        // Layout is reset on this view and then on every ancestor reached through
                        // parentView2, stopping at the view whose parentView2 is null.
                        for (SpreadView spread = this; spread != null; spread = spread.parentView2)
                        {
                            spread.ResetLayout();
                        }
                        if (needUpdateScrollBar)
                        {
                            Owner.RefreshActiveSheet(true);
                        }

                        // The formula editor is given the active cell after the sheet converts its
                        // view indices into model indices.
                        if (formulaEditor != null)
                        {
                            int row = sheetView.GetModelRowFromViewRow(sheetView.ActiveRowIndex);
                            int column = sheetView.GetModelColumnFromViewColumn(sheetView.ActiveColumnIndex);
                            ShowFormulaAt(row, column);
                        }

                        // IME mode is recomputed and applied last, after the new active sheet and
                        // its models are in place; the rebuild then returns.
                        this.SetAutoImeMode();
                        this.ApplyImeMode();

                        return;
                    }
                }
                else if (e.PropertyName == "SheetName")
                {
                    // Renaming the shown sheet invalidates the sheet layout. With a formula
                    // editor, the formula text box is refreshed as well.
                    InvalidateSheetLayout();
                    if (formulaEditor != null)
                    {
                        this.UpdateFormulaTextBox(true);
                        return;
                    }
                }
                else if (e.PropertyName == "RowHeaderDataModel")
                {
                    // Each model-swap branch runs DetachSheetViewModels and then
                    // AttachSheetViewModels, so the view is hooked to whichever models the sheet
                    // now holds. The follow-up call depends on the model: ResetLayout for data and
                    // axis models, Invalidate for style models, and a bounds cache clear for span
                    // models.
                    DetachSheetViewModels();
                    AttachSheetViewModels();
                    ResetLayout();
                }
                else if (e.PropertyName.Equals("RowHeaderStyleModel"))
                {
                    DetachSheetViewModels();
                    AttachSheetViewModels();
                    Invalidate();
                }
                else if (e.PropertyName == "RowHeaderColumnAxisModel")
                {
                    DetachSheetViewModels();
                    AttachSheetViewModels();
                    ResetLayout();
                }
                else if (e.PropertyName.Equals("RowHeaderSpanModel"))
                {
                    DetachSheetViewModels();
                    AttachSheetViewModels();
                    // Row header spans clear the column bounds cache. The column header span
                    // branch clears the row bounds cache, and the footer span branch clears the
                    // pane bounds cache.
                    ClearColumnBoundsCache();
                }
                else if (e.PropertyName.Equals("SheetCornerSpanModel"))
                {
                    DetachSheetViewModels();
                    AttachSheetViewModels();
                    // Corner spans invalidate the layout instead of only repainting.
                    InvalidateLayout();
                }
                else if (e.PropertyName == "SheetCornerDataModel")
                {
                    DetachSheetViewModels();
                    AttachSheetViewModels();
                    ResetLayout();
                }
                else if (e.PropertyName.Equals("SheetCornerStyleModel"))
                {
                    DetachSheetViewModels();
                    AttachSheetViewModels();
                    Invalidate();
                }
                else if (e.PropertyName == "ColumnHeaderDataModel")
                {
                    DetachSheetViewModels();
                    AttachSheetViewModels();
                    ResetLayout();
                }
                else if (e.PropertyName.Equals("ColumnHeaderStyleModel"))
                {
                    DetachSheetViewModels();
                    AttachSheetViewModels();
                    Invalidate();
                }
                else if (e.PropertyName.Equals("FilterBarStyleContainer"))
                {
                    DetachSheetViewModels();
                    AttachSheetViewModels();
                    Invalidate();
                }
                else if (e.PropertyName == "ColumnHeaderRowAxisModel")
                {
                    DetachSheetViewModels();
                    AttachSheetViewModels();
                    ResetLayout();
                }
                else if (e.PropertyName.Equals("ColumnHeaderSpanModel"))
                {
                    DetachSheetViewModels();
                    AttachSheetViewModels();
                    ClearRowBoundsCache();
                }
                else if (e.PropertyName == "ColumnFooterDataModel")
                {
                    DetachSheetViewModels();
                    AttachSheetViewModels();
                    ResetLayout();
                }
                else if (e.PropertyName.Equals("ColumnFooterStyleModel"))
                {
                    DetachSheetViewModels();
                    AttachSheetViewModels();
                    Invalidate();
                }
                else if (e.PropertyName == "ColumnFooterRowAxisModel")
                {
                    DetachSheetViewModels();
                    AttachSheetViewModels();
                    ResetLayout();
                }
                else if (e.PropertyName.Equals("ColumnFooterSpanModel"))
                {
                    DetachSheetViewModels();
                    AttachSheetViewModels();
                    ClearPaneBoundsCache();
                }
                else if (e.PropertyName.Equals("DataModel"))
                {
                    // A new data model also refreshes both sets of scroll bars and removes every
                    // child workbook view that GetChildWorkbooks returns.
                    DetachSheetViewModels();
                    AttachSheetViewModels();
                    ResetLayout();
                    RefreshHorizontalScrollBars();
                    RefreshVerticalScrollBars();

                    ArrayList allChildWorkbook = GetChildWorkbooks();
                    foreach (SpreadView childSpread in allChildWorkbook)
                    {
                        RemoveSpreadView(childSpread);
                    }
                }
                else if (e.PropertyName.Equals("DataSource"))
                {
                    // A new data source clears the drag-fill origin and the active drag fill. The
                    // models are not reattached here.
                    dragFillOrigin = Point.Empty;
                    activeDragFill = null;
                }
                else if (e.PropertyName.Equals("StyleModel"))
                {
                    // A style model swap repaints and also recomputes IME mode. It is the only
                    // model swap in this chain that touches IME mode.
                    DetachSheetViewModels();
                    AttachSheetViewModels();
                    Invalidate();
                    this.SetAutoImeMode();
                    this.ApplyImeMode();
                }
                else if (e.PropertyName.Equals("ConditionalFormatting"))
                {
                    DetachSheetViewModels();
                    AttachSheetViewModels();
                    Invalidate();
                }
                else if (e.PropertyName.Equals("RowAxisModel"))
                {
                    DetachSheetViewModels();
                    AttachSheetViewModels();
                    InvalidateRowLayout();
                }
                else if (e.PropertyName.Equals("ColumnAxisModel"))
                {
                    DetachSheetViewModels();
                    AttachSheetViewModels();
                    InvalidateColumnLayout();
                }
                else if (e.PropertyName.Equals("SelectionModel"))
                {
                    DetachSheetViewModels();
                    AttachSheetViewModels();
                    Invalidate();
                }
                else if (e.PropertyName.Equals("SpanModel"))
                {
                    DetachSheetViewModels();
                    AttachSheetViewModels();
                    // A new span model clears the whole layout state rather than a single bounds
                    // cache.
                    ClearLayoutState();
                }
                else if (e.PropertyName.Equals("AllowTableCorner"))
                {
                    // The table corner setting repaints only the corner.
                    InvalidateCorner();
                }
                else if (e.PropertyName.Equals("VisualStyles"))
                {
                    // The sheet's VisualStyles is copied to every scroll bar that exists. Either
                    // array may be null, and null entries are skipped.
                    if (verticalScrollBars != null)
                    {
                        for (int i = 0; i < verticalScrollBars.Length; i++)
                        {
                            if (verticalScrollBars[i] != null)
                            {
                                verticalScrollBars[i].VisualStyles = sheetView.VisualStyles;
                            }
                        }
                    }
                    if (horizontalScrollBars != null)
                    {
                        for (int i = 0; i < horizontalScrollBars.Length; i++)
                        {
                            if (horizontalScrollBars[i] != null)
                            {
                                horizontalScrollBars[i].VisualStyles = sheetView.VisualStyles;
                            }
                        }
                    }
                }
                else if (e.PropertyName.Equals("DataAllowAddNew"))
                {
                    // For DataAllowAddNew, only the column bounds cache is cleared.
                    ClearColumnBoundsCache();
                }
                else if (e.PropertyName.Equals("ActiveCell"))
                {
                    // With no columns, the sheet's activeRow field is used instead of
                    // ActiveRowIndex. With no rows, its activeColumn field replaces
                    // ActiveColumnIndex.
                    int activeRow = sheetView.ColumnCount == 0 ? sheetView.activeRow : sheetView.ActiveRowIndex;
                    int activeColumn = sheetView.RowCount == 0 ? sheetView.activeColumn : sheetView.ActiveColumnIndex;
                    // An active cell outside the sheet ends the handler and leaves the cached
                    // position untouched. For example, with 10 rows an active row of 10 returns
                    // here, and with 0 rows any active row of 0 or more does too.
                    if (activeRow >= sheetView.RowCount || activeColumn >= sheetView.ColumnCount)
                    {
                        return;
                    }
                    // Camera shapes and the editor overlay are refreshed even when the cell has
                    // not moved.
                    RefreshCameraShapes(sheetView);
                    UpdateEditorOverlay(sheetView, false, false);
                    // All repaint, editing and binding work below runs only when the active cell
                    // differs from cachedActiveRow and cachedActiveColumn.
                    if (cachedActiveRow != activeRow || cachedActiveColumn != activeColumn)
                    {
                        // Any open cell editor is stopped, and pending formula ranges are cleared,
                        // before the move is painted.
                        if (activeEditor != null)
                        {
                            StopCellEditing();
                        }
                        if (formulaEditor != null)
                        {
                            ClearPendingRanges();
                        }
                        // Each draw-mode flag repaints its old and new target. CurrentCell
                        // repaints the single cells, CurrentRow the whole rows by passing -1 for
                        // column and count, and CurrentColumn the whole columns by passing -1 for
                        // row and count. A row or column repaint is skipped when only the other
                        // axis changed.
                        if ((drawModes & ButtonDrawModes.CurrentCell) != 0)
                        {
                            if (cachedActiveRow != activeRow
                                || cachedActiveColumn != activeColumn)
                            {
                                InvalidateCellRange(cachedActiveRow, cachedActiveColumn, 1, 1, true);
                                InvalidateCellRange(activeRow, activeColumn, 1, 1, true);
                            }
                        }
                        if ((drawModes & ButtonDrawModes.CurrentRow) != 0)
                        {
                            if (cachedActiveRow != activeRow)
                            {
                                InvalidateCellRange(cachedActiveRow, -1, 1, -1, true);
                                InvalidateCellRange(activeRow, -1, 1, -1, true);
                            }
                        }
                        if ((drawModes & ButtonDrawModes.CurrentColumn) != 0)
                        {
                            if (cachedActiveColumn != activeColumn)
                            {
                                InvalidateCellRange(-1, cachedActiveColumn, -1, 1, true);
                                InvalidateCellRange(-1, activeColumn, -1, 1, true);
                            }
                        }
                        // In row mode, a row change repaints the old and new row headers and rows.
                        // The old row gets two extra delta arguments. When IsTouchStatus or
                        // PaintSelectionBorder holds, they are 17 if touch selection is allowed
                        // and 3 otherwise. Without either, they are 0. The new row uses the
                        // shorter overload with no delta.
                        if (this.OperationMode == OperationMode.RowMode && cachedActiveRow != activeRow)
                        {
                            this.InvalidateRowHeaderCells(cachedActiveRow, -1, 1, -1);
                            int delta = IsTouchStatus || PaintSelectionBorder ? (IsTouchSelectionAllowed() ? 17 : 3) : 0;
                            this.InvalidateCellRange(cachedActiveRow, -1, 1, -1, true, false, delta, delta);
                            this.InvalidateRowHeaderCells(activeRow, -1, 1, -1);
                            this.InvalidateCellRange(activeRow, -1, 1, -1, true);
                        }

                        // Selection and the focus cell are repainted, and both row headers are
                        // repainted whatever the operation mode.
                        RefreshSelection(false);
                        this.InvalidateFocusCellRange(spreadControl.FocusCellMode);
                        this.InvalidateRowHeaderCells(cachedActiveRow, -1, 1, -1);
                        this.InvalidateRowHeaderCells(activeRow, -1, 1, -1);

                        // When the move crosses from one table to another, the column headers
                        // repaint over a table's whole data range if IsHeaderRowAtTop is true for
                        // it, and over the single column otherwise. sameColumnSpan is switched off
                        // only around those range repaints, then restored to its previous value.
                        // publicStateByCellKey is cleared when either table qualifies. Within one
                        // table, only the two columns' headers repaint.
                        TableView oldTableView = sheetView.GetTable(cachedActiveRow, cachedActiveColumn);
                        TableView newTableView = sheetView.GetTable(activeRow, activeColumn);
                        if (oldTableView != newTableView)
                        {
                            bool oldScrollableValue = sheetView.sameColumnSpan;
                            bool supported1 = IsHeaderRowAtTop(sheetView, oldTableView);
                            bool supported2 = IsHeaderRowAtTop(sheetView, newTableView);
                            if (supported1 || supported2)
                            {
                                publicStateByCellKey.Clear();
                            }

                            if (supported1)
                            {
                                sheetView.sameColumnSpan = false;
                                this.InvalidateColumnHeaderCells(-1, oldTableView.DataRange.Column, -1, oldTableView.DataRange.ColumnCount);
                                sheetView.sameColumnSpan = oldScrollableValue;
                            }
                            else
                            {
                                this.InvalidateColumnHeaderCells(-1, cachedActiveColumn, -1, 1);
                            }

                            if (supported2)
                            {
                                sheetView.sameColumnSpan = false;
                                this.InvalidateColumnHeaderCells(-1, newTableView.DataRange.Column, -1, newTableView.DataRange.ColumnCount);
                                sheetView.sameColumnSpan = oldScrollableValue;
                            }
                            else
                            {
                                this.InvalidateColumnHeaderCells(-1, activeColumn, -1, 1);
                            }
                        }
                        else
                        {
                            this.InvalidateColumnHeaderCells(-1, cachedActiveColumn, -1, 1);
                            this.InvalidateColumnHeaderCells(-1, activeColumn, -1, 1);
                        }
                        // Footer cells of the old and new column are always repainted.
                        this.InvalidateColumnFooterCells(-1, cachedActiveColumn, -1, 1);
                        this.InvalidateColumnFooterCells(-1, activeColumn, -1, 1);

                        // Quick-complete data is rebuilt for the new cell only when there is an
                        // auto-completing formula editor, a valid cell and no deferred layout. In
                        // every other case the list is dropped.
                        if (formulaEditor != null && formulaEditor.AutoComplete
                            && activeRow != -1 && activeColumn != -1 && !this.spreadControl.LayoutDeferred)
                        {
                            ResetQuickCompleteCache(activeRow, activeColumn);
                        }
                        else
                        {
                            quickCompleteList = null;
                        }
                        // A row change moves the binding manager of a view with no Parent to the
                        // new row's data row. Nothing is synced while positionSyncing is set or
                        // when there is no binding manager or data-source model.
                        if (cachedActiveRow != activeRow)
                        {
                            if (Parent == null)
                            {
                                if (bindingManager != null && !this.positionSyncing)
                                {
                                    IDataSourceSupport dataSourceSupport = null;
                                    // The view row is mapped to a model row, then to a data row.
                                    // For an unbound row, pos becomes the manager's current
                                    // Position, so the set below changes nothing. A pos outside 0
                                    // to Count-1 is dropped, for example -1 or a pos equal to
                                    // Count.
                                    if (sheetView.DataModel is IDataSourceSupport)
                                    {
                                        dataSourceSupport = ((IDataSourceSupport)sheetView.DataModel);
                                        int pos = dataSourceSupport.GetDataRowFromModelRow(sheetView.GetModelRowFromViewRow(activeRow));
                                        if (dataSourceSupport != null
                                            && dataSourceSupport is IUnboundRowSupport
                                            && !((IUnboundRowSupport)dataSourceSupport).IsRowBound(sheetView.GetModelRowFromViewRow(activeRow)))
                                        {
                                            pos = bindingManager.Position;
                                        }
                                        if (pos >= 0 && pos < bindingManager.Count)
                                        {
                                            try
                                            {
                                                // The set is skipped when the manager already sits
                                                // at pos.
                                                this.suppressPositionSync = true;
                                                if (bindingManager.Position != pos)
                                                {
                                                    bindingManager.Position = pos;
                                                }
                                            }
                                            catch (Exception exception)
                                            {
                                                // For argument, index or constraint failures, the
                                                // position is set again and the error is reported as
                                                // a cell data-binding error. If no handler takes it,
                                                // an invalid-cell-data error is raised. Other
                                                // exceptions repaint the old row and are rethrown
                                                // wrapped unless a handler takes them, and the
                                                // handler then returns early. A failure of the
                                                // second position set is ignored, as the error is
                                                // reported next; suppressPositionSync is reset in
                                                // every case.
                                                if (exception is ArgumentException
                                                    || exception is IndexOutOfRangeException
                                                    || exception is ArgumentOutOfRangeException
                                                    || exception is ConstraintException
                                                    || exception is InvalidConstraintException
                                                    || exception is NoNullAllowedException)
                                                {
                                                    try
                                                    {
                                                        bindingManager.Position = pos;
                                                    }
                                                    catch (Exception)
                                                    {
                                                    }
                                                    if (!this.spreadControl.RaiseErrorWithDefaults(this, true, default(EditError),
                                                        cachedActiveRow, cachedActiveColumn, exception.Message, exception, false))
                                                    {
                                                        this.spreadControl.RaiseEditError(this, EditError.InvalidCellData, cachedActiveRow, cachedActiveColumn);
                                                    }
                                                }
                                                else
                                                {
                                                    this.InvalidateCells(cachedActiveRow, -1, 1, -1);
                                                    if (!this.spreadControl.RaiseErrorWithDefaults(this, false, default(EditError), cachedActiveRow, -1,
                                                        exception.Message, exception, false))
                                                    {
                                                        throw new Exception(SpreadResources.ResourceStrings2.GetString("RalraNo.ErrorSettingPositionInBindingManager"), exception);
                                                    }
                                                    // This return leaves cachedActiveRow and
                                                    // cachedActiveColumn at the old cell, so the next
                                                    // ActiveCell notice compares against them again.
                                                    return;
                                                }
                                                // After a binding error that the first catch case
                                                // handles, the old row is repainted and the rest of
                                                // the move continues.
                                                this.InvalidateCells(cachedActiveRow, -1, 1, -1);
                                            }
                                            finally
                                            {
                                                this.suppressPositionSync = false;
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // A view that has a Parent commits the active row data of its
                                // sheet instead of moving a binding manager.
                                CommitActiveRowData(sheetView);
                            }
                        }
                        // Sparklines at the old and new cells are repainted.
                        InvalidateSparklineRange(cachedActiveRow, cachedActiveColumn, false);
                        InvalidateSparklineRange(activeRow, activeColumn, false);

                        // Both cells are mapped to model indices. Dynamic array ranges at them are
                        // repainted only for a data model that is not IGroupSupport and when both
                        // indices are 0 or greater; an old cell of -1, for example, is skipped.
                        int modelRow = sheetView.GetModelRowFromViewRow(cachedActiveRow);
                        int modelColumn = sheetView.GetModelColumnFromViewColumn(cachedActiveColumn);
                        if (!(sheetView.DataModel is IGroupSupport) && modelRow >= 0 && modelColumn >= 0)
                        {
                            InvalidateDynamicArrayRange(sheetView.Worksheet, modelRow, modelColumn);
                        }
                        modelRow = sheetView.GetModelRowFromViewRow(activeRow);
                        modelColumn = sheetView.GetModelColumnFromViewColumn(activeColumn);
                        if (!(sheetView.DataModel is IGroupSupport) && modelRow >= 0 && modelColumn >= 0)
                        {
                            InvalidateDynamicArrayRange(sheetView.Worksheet, modelRow, modelColumn);
                        }
                        // The move is tested again before the cached fields are overwritten. When
                        // it holds, the cell edit ends and the split boxes are repainted.
                        bool positionChanged = cachedActiveRow != activeRow
                            || cachedActiveColumn != activeColumn;
                        if (positionChanged)
                        {
                            EndCellEdit();
                            RepaintSplitBoxes();
                        }

                        // The cache now holds the new cell. Span cells are repainted on both sides
                        // of GetSpanRanges, with pendingSelections cleared before it. Selection is
                        // then refreshed against the updated cache.
                        cachedActiveRow = activeRow;
                        cachedActiveColumn = activeColumn;
                        InvalidateSpanCells();
                        pendingSelections = null;
                        GetSpanRanges();
                        InvalidateSpanCells();
                        RefreshSelection(false);

                        // Scrolling is adjusted on each axis, using the pane indices and counts
                        // read at entry together with the sheet's current leading and trailing
                        // frozen counts.
                        AdjustRowScroll(sheetView, activeRowPane, activeColumnPane, rowPaneCount, sheetView.FrozenRowCount,
                            sheetView.FrozenTrailingRowCount, activeRow);
                        AdjustColumnScroll(sheetView, activeRowPane, activeColumnPane, columnPaneCount, sheetView.FrozenColumnCount,
                            sheetView.FrozenTrailingColumnCount, activeColumn);

                        UpdateFormulaTextBox(false);

                        // With a formula editor on a protected sheet that is editable or has an
                        // editing sheet index, the editor becomes read-only when the active cell
                        // exists and its style is locked. On an unprotected sheet, the editor's
                        // state is left as it was here.
                        if (formulaEditor != null)
                        {
                            if (sheetView.OperationModeInternal != OperationMode.ReadOnly || EditingSheetViewIndex != -1)
                            {
                                if (sheetView.Protect)
                                {
                                    Cell cell = sheetView.ActiveCell;
                                    ((TextBoxBase)this.formulaEditor).ReadOnly = (cell != null && sheetView.GetStyleFormat(sheetView.ActiveRowIndex, sheetView.ActiveColumnIndex, false).Protection.Locked);
                                }
                            }
                        }
                        // The old hover area is repainted if it is not empty, and the hover state
                        // is then reset to a new BoundsInfo. The editor overlay is updated again,
                        // and the sheet layout is refreshed.
                        if (!HoverButton.Area2.IsEmpty)
                        {
                            Invalidate(HoverButton.Area2);
                        }
                        HoverButton = new BoundsInfo();
                        UpdateEditorOverlay(sheetView, true, false);
                        RefreshSheetLayout();

                    }
                    // This is reached whether or not the cell moved. When layout is not deferred
                    // and the control reports that it is not initialized, IME mode is recomputed
                    // before returning.
                    if (!this.spreadControl.LayoutDeferred && !this.spreadControl.IsInitialized)
                    {
                        this.SetAutoImeMode();
                        this.ApplyImeMode();
                        return;
                    }
                }
                else if (e.PropertyName.Equals("FrozenRowCount") || e.PropertyName.Equals("FrozenTrailingRowCount"))
                {
                    // A change to the leading or trailing frozen row count updates the row
                    // viewport, and the column viewport too when columns are frozen, before a full
                    // layout reset. The column branch below mirrors this.
                    UpdateRowViewport(sheetView);
                    if (sheetView.FrozenColumnCount > 0)
                    {
                        UpdateColumnViewport(sheetView);
                    }

                    ResetLayout();
                }
                else if (e.PropertyName.Equals("FrozenColumnCount") || e.PropertyName.Equals("FrozenTrailingColumnCount"))
                {
                    UpdateColumnViewport(sheetView);
                    if (sheetView.FrozenRowCount > 0)
                    {
                        UpdateRowViewport(sheetView);
                    }
                    ResetLayout();
                }
                else if (e.PropertyName.Equals("FrozenTrailingStickToEdge"))
                {
                    ResetLayout();
                }
                else if (e.PropertyName.Equals("RowHeaderAutoText"))
                {
                    // The auto-text, starting-number, color, style and grid-line branches from
                    // here on only repaint the whole view.
                    Invalidate();
                }
                else if (e.PropertyName.Equals("StartingRowNumber"))
                {
                    Invalidate();
                }
                else if (e.PropertyName.Equals("RowHeaderAutoTextIndex"))
                {
                    Invalidate();
                }
                else if (e.PropertyName.Equals("ColumnHeaderAutoText"))
                {
                    Invalidate();

                }
                else if (e.PropertyName.Equals("DataAutoHeadings"))
                {
                    Invalidate();

                }
                else if (e.PropertyName.Equals("StartingColumnNumber"))
                {
                    Invalidate();
                }
                else if (e.PropertyName.Equals("ColumnHeaderAutoTextIndex"))
                {
                    Invalidate();
                }
                else if (e.PropertyName.Equals("Protect"))
                {
                    // A protection change updates the formula editor as an ActiveCell move does,
                    // except that turning protection off makes the editor writable. The whole view
                    // is repainted either way.
                    if (formulaEditor != null)
                    {
                        if (sheetView.OperationModeInternal != OperationMode.ReadOnly || EditingSheetViewIndex != -1)
                        {
                            if (sheetView.Protect)
                            {
                                Cell cell = sheetView.ActiveCell;
                                ((TextBoxBase)this.formulaEditor).ReadOnly = (cell != null && sheetView.GetStyleFormat(sheetView.ActiveRowIndex, sheetView.ActiveColumnIndex, false).Protection.Locked);
                            }
                            else
                            {
                                ((TextBoxBase)this.formulaEditor).ReadOnly = false;
                            }
                        }
                    }
                    Invalidate();
                }
                else if (e.PropertyName.Equals("EnableDiagonalLine"))
                {
                    // Diagonal lines clear the layout state before repainting.
                    ClearLayoutState();
                    Invalidate();
                }
                else if (e.PropertyName.Equals("GrayAreaBackColor"))
                {
                    Invalidate();
                }
                else if (e.PropertyName.Equals("LockBackColor"))
                {
                    Invalidate();
                }
                else if (e.PropertyName.Equals("LockForeColor"))
                {
                    Invalidate();
                }
                else if (e.PropertyName.Equals("SelectionBackColor"))
                {
                    Invalidate();
                }
                else if (e.PropertyName.Equals("SelectionForeColor"))
                {
                    Invalidate();
                }
                else if (e.PropertyName.Equals("SelectionStyle"))
                {
                    Invalidate();
                }
                else if (e.PropertyName.Equals("NamedStyles"))
                {
                    Invalidate();
                }
                else if (e.PropertyName.Equals("ZoomFactor"))
                {
                    // A zoom change rescales the viewport offsets by the sheet's X scale and drops
                    // both content layout engines. It also disposes the sheet metrics and sets
                    // them to null, so no disposed instance stays referenced. Cell and filter bar
                    // editing stop before the layout reset and repaint.
                    RescaleViewportOffsets(sheetView.ScaleDimensionX);
                    contentHorizonLayoutEngine = null;
                    contentVerticalLayoutEngine = null;
                    if (sheetMetrics != null)
                    {
                        sheetMetrics.Dispose();
                    }
                    sheetMetrics = null;
                    StopCellEditing();
                    StopFilterBarEditing();
                    ResetLayout();
                    Invalidate();
                }
                else if (e.PropertyName.Equals("ExpandState") || e.PropertyName.Equals("ChildVisible"))
                {
                    // Editing stops and layout resets on the root view from GetRootWorkbook, not
                    // on this view.
                    SpreadView rootSpread = GetRootWorkbook();
                    rootSpread.StopCellEditing();
                    rootSpread.StopFilterBarEditing();
                    rootSpread.ResetLayout();
                }
                else if (e.PropertyName.Equals("OperationMode"))
                {
                    // The formula editor is made read-only only in ReadOnly mode with an editing
                    // sheet index of -1. Any other mode makes it writable.
                    if (sheetView.OperationModeInternal == OperationMode.ReadOnly && EditingSheetViewIndex == -1 && formulaEditor != null)
                    {
                        ((TextBoxBase)this.formulaEditor).ReadOnly = true;
                    }
                    else if (formulaEditor != null)
                    {
                        ((TextBoxBase)this.formulaEditor).ReadOnly = false;
                    }
                    Invalidate();
                }
                else if (e.PropertyName.Equals("CornerHorizontalGridLine"))
                {
                    Invalidate();
                }
                else if (e.PropertyName.Equals("CornerVerticalGridLine"))
                {
                    Invalidate();
                }
                else if (e.PropertyName.Equals("ColumnFooterSheetCornerHorizontalGridLine"))
                {
                    Invalidate();
                }
                else if (e.PropertyName.Equals("ColumnFooterSheetCornerVerticalGridLine"))
                {
                    Invalidate();
                }
                else if (e.PropertyName.Equals("RowHeaderHorizontalGridLine"))
                {
                    Invalidate();
                }
                else if (e.PropertyName.Equals("RowHeaderVerticalGridLine"))
                {
                    Invalidate();
                }
                else if (e.PropertyName.Equals("ColumnHeaderHorizontalGridLine"))
                {
                    Invalidate();
                }
                else if (e.PropertyName.Equals("ColumnHeaderVerticalGridLine"))
                {
                    Invalidate();
                }
                else if (e.PropertyName.Equals("FilterBarVerticalGridLine") || e.PropertyName.Equals("FilterBarHorizontalGridLine"))
                {
                    // Filter bar grid lines repaint only the filter bar, and filter bar header
                    // lines or style repaint only that header.
                    InvalidateFilterBar();
                }
                else if (e.PropertyName.Equals("FilterBarHeaderHorizontalGridLine") || e.PropertyName.Equals("FilterBarHeaderVerticalGridLine") || e.PropertyName.Equals("FilterBarHeaderStyle"))
                {
                    InvalidateFilterBarHeader();
                }
                else if (e.PropertyName.Equals("AutoFilterMode"))
                {
                    // A filter mode change clears the row span table and the auto-sort columns and
                    // stops filter bar editing. A positive Flags value in the viewport layout is
                    // compared with whether the mode is now FilterBar. When they disagree, layout
                    // is reset here and on the root view, the drawing container is refreshed, and
                    // the handler returns. For example, Flags 0 with the mode switched to
                    // FilterBar triggers the reset.
                    rowSpanTable.Clear();
                    autoSortColumns.Clear();
                    if (FilterBarEditMode)
                    {
                        StopFilterBarEditing();
                    }
                    GridLayout2 layout = GetViewportLayout(true);
                    int layoutFlags = layout.Flags;
                    if ((layoutFlags > 0 && sheetView.AutoFilterMode != AutoFilterMode.FilterBar)
                        || (layoutFlags <= 0 && sheetView.AutoFilterMode == AutoFilterMode.FilterBar))
                    {
                        // ResetLayout on this view runs only when a viewport layout exists. The
                        // root view is reset regardless.
                        if (viewportLayout != null)
                        {
                            ResetLayout();
                        }

                        SpreadView rootView = GetRootWorkbook();
                        rootView.ResetLayout();
                        RefreshDrawingContainer();
                        return;
                    }
                }
                else if (e.PropertyName.Equals("ColumnFooterHorizontalGridLine"))
                {
                    Invalidate();
                }
                else if (e.PropertyName.Equals("ColumnFooterVerticalGridLine"))
                {
                    Invalidate();
                }
                else if (e.PropertyName.Equals("HorizontalGridLine"))
                {
                    Invalidate();
                }
                else if (e.PropertyName.Equals("VerticalGridLine"))
                {
                    Invalidate();
                }
                else if (e.PropertyName.Equals("SheetCornerStyle"))
                {
                    // The sheet corner style repaints only the corner, and the footer corner style
                    // only the footer corner.
                    InvalidateCorner();
                }
                else if (e.PropertyName.Equals("ColumnFooterSheetCornerStyle"))
                {
                    InvalidateFooterCorner();
                }
                else if (e.PropertyName.Equals("ColumnHeaderVisible") || e.PropertyName.Equals("RowHeaderVisible") || e.PropertyName.Equals("ColumnFooterVisible"))
                {
                    // A header or footer visibility change resets the layout of this view and of
                    // the root view, then refreshes the drawing container.
                    ResetLayout();
                    SpreadView rootView = GetRootWorkbook();
                    rootView.ResetLayout();
                    RefreshDrawingContainer();
                    return;
                }
                else if (e.PropertyName.Equals("ParentRowRemoved"))
                {
                    // On ParentRowRemoved, the view removes itself from its parent view. A view
                    // with no parentView2 does nothing.
                    if (this.parentView2 != null)
                    {
                        parentView2.RemoveSpreadView(this);
                    }
                }
                else if (e.PropertyName.Equals("AutoSortEnhancedContextMenu"))
                {
                    // The auto-sort context menu setting clears the row span table and the
                    // auto-sort columns without repainting.
                    rowSpanTable.Clear();
                    autoSortColumns.Clear();
                }
                else if (e.PropertyName.Equals("rowIndexes") || e.PropertyName.Equals("columnIndexes"))
                {
                    // A change to the row or column index mapping disposes the scroll bars, resets
                    // layout and recomputes IME mode. A column mapping change also clears each
                    // per-cell and per-table-range cache, resets the active and hover buttons, and
                    // ends cell editing.
                    DisposeScrollBars();
                    ResetLayout();

                    this.SetAutoImeMode();
                    this.ApplyImeMode();
                    if (e.PropertyName.Equals("columnIndexes"))
                    {
                        rowSpanTable.Clear();
                        autoSortColumns.Clear();
                        publicStateByCellKey.Clear();
                        ActiveButton = new BoundsInfo();
                        rangeInfoByTableRange.Clear();
                        HoverButton = new BoundsInfo();
                        stateByCellKey.Clear();
                        EndCellEdit();
                    }
                    // After a row mapping change with a data-source model, the binding manager
                    // moves to the active row's data row. suppressPositionSync is set only around
                    // that assignment. A data row of -1 leaves the position alone and falls
                    // through to the end.
                    if (bindingManager != null && e.PropertyName.Equals("rowIndexes") && sheetView.DataModel is IDataSourceSupport)
                    {
                        int viewPosition = sheetView.ActiveRowIndex;
                        int modelPosition = sheetView.GetModelRowFromViewRow(viewPosition);
                        int dataIndex = ((IDataSourceSupport)sheetView.DataModel).GetDataRowFromModelRow(modelPosition);
                        if (dataIndex != -1)
                        {
                            this.suppressPositionSync = true;
                            bindingManager.Position = dataIndex;
                            this.suppressPositionSync = false;
                            return;
                        }
                    }
                }
                else if (e.PropertyName.Equals("OpenExcel"))
                {
                    // OpenExcel acts only when the sender is found among the control's sheets and
                    // cross-sheet references are enabled. In that case the setting is turned off
                    // and on again. Every path returns.
                    foreach (SheetView tmpSheetView in this.spreadControl.Sheets)
                    {
                        if (tmpSheetView == sender1)
                        {
                            if (!this.spreadControl.EnableCrossSheetReference)
                                break;

                            this.spreadControl.EnableCrossSheetReference = false;
                            this.spreadControl.EnableCrossSheetReference = true;
                            return;
                        }
                    }
                    return;
                }
                else if (!ApplyTitlePropertyChange(e.PropertyName))
                {
                    if (e.PropertyName.Equals("DisplayZero"))
                    {
                        this.Invalidate();
                        return;
                    }
                    else if (e.PropertyName.StartsWith("GroupBarInfo"))
                    {
                        this.ResetLayout();
                        this.RefreshDrawingContainer();
                        return;
                    }
                    else if (e.PropertyName.Equals("GroupAppearance") ||
                        e.PropertyName.Equals("GroupBarBackColor"))
                    {
                        this.Invalidate();
                        return;
                    }
                    else if (e.PropertyName.StartsWith("PreviewRowInfo"))
                    {
                        SpreadView rootSpread = GetRootWorkbook();
                        rootSpread.StopCellEditing();
                        rootSpread.StopFilterBarEditing();
                        rootSpread.ResetLayout();
                        return;
                    }
                    else if (e.PropertyName.Equals("ShowRowSelector") ||
                        (sheetView.ShowRowSelector && (e.PropertyName.Equals("RowHeaderSelectorIndex"))))
                    {
                        this.Invalidate();
                        return;
                    }
                    else if (e.PropertyName.Equals("ShowEditingRowSelector"))
                    {
                        this.Invalidate();
                        return;
                    }
                    else if (e.PropertyName.Equals("NullBackColor"))
                    {
                        this.Invalidate();
                        return;
                    }
                    else if (e.PropertyName.Equals("NullForeColor"))
                    {
                        this.Invalidate();
                        return;
                    }
                    else if (e.PropertyName.Equals("NullFont"))
                    {
                        this.Invalidate();
                        return;
                    }
                    else if (e.PropertyName.Equals("SelectionFont"))
                    {
                        this.Invalidate();
                        return;
                    }
                    else if (e.PropertyName.Equals("LockFont"))
                    {
                        this.Invalidate();
                        return;
                    }
                    else if (e.PropertyName.Equals("BackgroundImage") ||
                        e.PropertyName.Equals("BackgroundImageLayout"))
                    {
                        this.Invalidate();
                        return;
                    }
                    else if (e.PropertyName.Equals("RangeGroupModel"))
                    {
                        // A new range group model only resets layout.
                        this.ResetLayout();
                        return;
                    }
                }
            }
            else
            {
                // this part is about the other normal spreadsheet which hasn't selected.
                sheetView = sender1;
                // For a sheet this view does not show, an empty, null or Visible name works on
                // that sheet's stored viewport info, with no ShowHiddenSheets check, and may
                // change which sheet is active.
                if (e.PropertyName == string.Empty || e.PropertyName == null || e.PropertyName == "Visible")
                {
                    {
                        RemoveViewsForSheet(sheetView);
                        // Top rows and left columns are clamped to the frozen counts, as for the
                        // shown sheet. Here, though, the change goes into the viewport info kept
                        // for this sheet, and the active panes are written into that info instead
                        // of through SetActiveViewportInternal. No cached field of the view is
                        // written.
                        SpreadViewportInfo viewportInfo = GetViewportInfo(sheetView);
                        int frozenRows = sheetView.FrozenRowCount;
                        int frozenColumns = sheetView.FrozenColumnCount;

                        int[] pinnedRows = sheetView.GetPinnedIndexesAfterFrozen(true);
                        int[] pinnedColumns = sheetView.GetPinnedIndexesAfterFrozen(false);

                        int frozenTrailingRows = sheetView.FrozenTrailingRowCount;
                        int frozenTrailingColumns = sheetView.FrozenTrailingColumnCount;

                        int row = sheetView.ActiveRowIndex;
                        int col = sheetView.ActiveColumnIndex;

                        //Adjust viewport regions
                        for (int i = 0; i < viewportInfo.RowPaneCount; i++)
                        {
                            viewportInfo.TopRow[i] = Math.Max(frozenRows, viewportInfo.TopRow[i]);
                        }
                        viewportInfo.UpdatedViewportVirtualY(sheetView);
                        for (int i = 0; i < viewportInfo.ColumnPaneCount; i++)
                        {
                            viewportInfo.LeftColumn[i] = Math.Max(frozenColumns, viewportInfo.LeftColumn[i]);
                        }
                        viewportInfo.UpdatedViewportVirtualX(sheetView);

                        // Rows pinned after the frozen area count as frozen. A pinned active row
                        // goes to pane -1, and the other cases are skipped for it. For example,
                        // with 2 frozen rows and pinned rows {5}, active row 5 selects pane -1.
                        // Otherwise the same four cases as for the shown sheet apply.
                        bool rowIsPinned = ContainsPinnedIndex(row, pinnedRows);
                        if ((row < frozenRows || rowIsPinned) && viewportInfo.ActiveRowPane != -1)
                        {
                            viewportInfo.ActiveRowPane = -1;
                        }
                        else if ((sheetView.RowCount - frozenTrailingRows) <= row && viewportInfo.ActiveRowPane != viewportInfo.RowPaneCount && !rowIsPinned)
                        {
                            viewportInfo.ActiveRowPane = viewportInfo.RowPaneCount;
                        }
                        else if (frozenRows <= row && viewportInfo.ActiveRowPane == -1 && !rowIsPinned)
                        {
                            viewportInfo.ActiveRowPane = 0;
                        }
                        else if (row < (sheetView.RowCount - frozenTrailingRows) && viewportInfo.ActiveRowPane == viewportInfo.RowPaneCount && !rowIsPinned)
                        {
                            viewportInfo.ActiveRowPane = viewportInfo.RowPaneCount - 1;
                        }

                        // Columns follow the same rule, using the pinned columns.
                        bool colIsPinned = ContainsPinnedIndex(col, pinnedColumns);
                        if ((col < frozenColumns || colIsPinned) && viewportInfo.ActiveColumnPane != -1)
                        {
                            viewportInfo.ActiveColumnPane = -1;
                        }
                        else if ((sheetView.ColumnCount - frozenTrailingColumns) <= col && viewportInfo.ActiveColumnPane != viewportInfo.ColumnPaneCount && !colIsPinned)
                        {
                            viewportInfo.ActiveColumnPane = viewportInfo.ColumnPaneCount;
                        }
                        else if (frozenColumns <= col && viewportInfo.ActiveColumnPane == -1 && !colIsPinned)
                        {
                            viewportInfo.ActiveColumnPane = 0;
                        }
                        else if (col < (sheetView.ColumnCount - frozenTrailingColumns) && viewportInfo.ActiveColumnPane == viewportInfo.ColumnPaneCount && !colIsPinned)
                        {
                            viewportInfo.ActiveColumnPane = viewportInfo.ColumnPaneCount - 1;
                        }

                        // A sheet that is not shown gives up the active slot if it held it. When
                        // it is activeSheetView and activeSheet still points at it, the first
                        // shown sheet takes over, or -1 if none is shown. If activeSheet already
                        // points elsewhere, or the sheet is not activeSheetView, the index stays.
                        if (!IsSheetShown(sheetView))
                        {
                            bool needUpdateChild = (sheetView == activeSheetView);
                            DetachSheetViewModels();
                            bool activeSheetUpdated = false;

                            if (needUpdateChild)
                            {
                                if (activeSheet != sheetViews.IndexOf(sheetView))
                                {
                                    activeSheetUpdated = true;
                                }
                                else
                                {
                                    foreach (SheetView sheet in sheetViews)
                                    {
                                        if (IsSheetShown(sheet))
                                        {
                                            activeSheet = sheetViews.IndexOf(sheet);
                                            activeSheetUpdated = true;
                                            break;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                activeSheetUpdated = true;
                            }

                            if (!activeSheetUpdated)
                            {
                                activeSheet = -1;
                            }
                            AttachSheetViewModels();
                            ResetLayout();
                            // This view was reset just above, so the loop starts at the parent and
                            // resets every ancestor.
                            for (SpreadView spread = parentView2; spread != null; spread = spread.parentView2)
                            {
                                spread.ResetLayout();
                            }
                            // The owner refreshes its active sheet only when the hidden sheet was
                            // activeSheetView. The formula editor then shows the active cell of
                            // whatever sheet GetSheetView returns, if there is one.
                            if (needUpdateChild)
                            {
                                Owner.RefreshActiveSheet(true);
                            }
                            if (formulaEditor != null)
                            {
                                SheetView currentSheetView = GetSheetView();
                                if (currentSheetView != null)
                                {
                                    int row1 = currentSheetView.GetModelRowFromViewRow(currentSheetView.ActiveRowIndex);
                                    int column = currentSheetView.GetModelColumnFromViewColumn(currentSheetView.ActiveColumnIndex);
                                    ShowFormulaAt(row1, column);
                                }
                            }
                        }
                        else if (activeSheet == -1)
                        {
                            ActiveSheetIndex = sheetViews.IndexOf(sheetView);
                            AttachSheetViewModels();
                            ResetLayout();
                            for (SpreadView spread = parentView2; spread != null; spread = spread.parentView2)
                            {
                                spread.ResetLayout();
                            }
                            Owner.RefreshActiveSheet(true);
                        }
                        // Both cases end by invalidating the sheet layout and refreshing both sets
                        // of scroll bars, then return.
                        InvalidateSheetLayout();
                        RefreshVerticalScrollBars();
                        RefreshHorizontalScrollBars();

                        return;
                    }
                }
                else if (e.PropertyName == "SheetName")
                {
                    InvalidateSheetLayout();
                }
                else if (e.PropertyName.Equals("FrozenRowCount"))
                {
                    // For another sheet, a leading frozen row change clamps the stored top rows.
                    // It also moves the active row pane to -1 or back to 0, with pinned rows
                    // counted as frozen.
                    SpreadViewportInfo viewportInfo = GetViewportInfo(sheetView);
                    int frozenRows = sheetView.FrozenRowCount;
                    int row = sheetView.ActiveRowIndex;
                    int[] pinnedRows = sheetView.GetPinnedIndexesAfterFrozen(true);
                    bool rowIsInFrozenRows = ContainsPinnedIndex(row, pinnedRows);
                    for (int i = 0; i < viewportInfo.RowPaneCount; i++)
                    {
                        viewportInfo.TopRow[i] = Math.Max(frozenRows, viewportInfo.TopRow[i]);
                    }
                    viewportInfo.UpdatedViewportVirtualY(sheetView);
                    if ((row < frozenRows || rowIsInFrozenRows) && viewportInfo.ActiveRowPane != -1)
                    {
                        viewportInfo.ActiveRowPane = -1;
                    }
                    else if (frozenRows <= row && viewportInfo.ActiveRowPane == -1 && !rowIsInFrozenRows)
                    {
                        viewportInfo.ActiveRowPane = 0;
                    }
                }
                else if (e.PropertyName.Equals("FrozenColumnCount"))
                {
                    // Columns work the same way: the left columns are clamped to the frozen column
                    // count, and the active column pane is set to -1 or 0, with pinned columns
                    // counted as frozen.
                    SpreadViewportInfo viewportInfo = GetViewportInfo(sheetView);
                    int frozenColumns = sheetView.FrozenColumnCount;
                    int col = sheetView.ActiveColumnIndex;
                    int[] pinnedColumns = sheetView.GetPinnedIndexesAfterFrozen(false);
                    for (int i = 0; i < viewportInfo.ColumnPaneCount; i++)
                    {
                        viewportInfo.LeftColumn[i] = Math.Max(frozenColumns, viewportInfo.LeftColumn[i]);
                    }
                    viewportInfo.UpdatedViewportVirtualX(sheetView);
                    bool colIsInFrozenCols = ContainsPinnedIndex(col, pinnedColumns);
                    if ((col < frozenColumns || colIsInFrozenCols) && viewportInfo.ActiveColumnPane != -1)
                    {
                        viewportInfo.ActiveColumnPane = -1;
                    }
                    else if (frozenColumns <= col && viewportInfo.ActiveColumnPane == -1 && !colIsInFrozenCols)
                    {
                        viewportInfo.ActiveColumnPane = 0;
                    }
                }
            }
        }

    }
}
