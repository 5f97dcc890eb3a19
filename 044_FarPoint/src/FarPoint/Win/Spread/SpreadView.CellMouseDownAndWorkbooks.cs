/*
 * Turns a mouse press on a sheet view into one of several actions: starting a row resize,
 * auto-fitting a row, toggling a row's child expansion, or raising click events and moving the
 * active cell and selection. HandleCellMouseDown hit-tests the pointer against row-resize zones,
 * the autofill and split-box handles, and cells. For touch input, ResolveRowHit and
 * ResolveColumnHit use FindRowHit and FindColumnHit to decide whether a press near zero-size rows
 * or columns is a resize or a cell press. Nested views form a tree through parentView, and only
 * the root stores the active view in activeSpreadView. The touch anchor fields written by
 * UpdateSelectionAnchor, such as cachedSpanValid and cachedSpanStart, are read by the hit
 * resolvers.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using FarPoint.Win.Spread.DrawingSpace;
using FarPoint.Win.Spread.Model;
using GrapeCity.Spreadsheet;

namespace FarPoint.Win.Spread
{
    public partial class SpreadView
    {
        #region Methods
        #region Common events
        /// <summary>
        /// Decides the action from the hits in this order: a resize zone in viewport a, then a
        /// resize zone in viewport -1 (checked only when a is 0), then the autofill handle, then
        /// the split-box handle, and finally the cell. The parameter a is the viewport index passed
        /// to every hit test, and b supplies the button, click count and pointer position.
        /// </summary>
        private void HandleCellMouseDown(int a, MouseEventArgs b)
        {
            SheetView activeSheetView = GetSheetView();
            // With no active sheet nothing happens. A right press ends shape editing and then goes
            // through the same hit tests as a left press.
            if (activeSheetView == null)
            {
                return;
            }
            else if (b.Button == MouseButtons.Right)
            {
                EndShapeEditing();
            }

            // canSelect allows resizing and auto-fit. It is true when the LegacyBehaviors.Protect
            // bit is set in the worksheet's flag value, when the control has designer behaviour,
            // or when editing with FormatRows is allowed. When it is false, a press on a resize
            // zone or handle is treated as a cell press instead.
            bool supportsSheetSetValue = (activeSheetView.Worksheet.p_f.p_f & LegacyBehaviors.Protect) != 0;
            bool canSelect = supportsSheetSetValue || spreadControl.HasDesignerBehavior || this.IsEditAllowed(activeSheetView.Worksheet, WorksheetLocks.FormatRows);
            // Set once LeaveCell has been raised for a row selection. EnterCell is then raised at
            // the end, so the two events always come as a pair.
            bool bForceSelect = false;

            // viewColumn receives the row segment under the pointer's Y and viewRow the column
            // band under its X, both in viewport a. viewCell is the cell span at that point, if
            // there is one.
            SheetSegment viewColumn = GetRowSegmentByViewport(a, b.Y);
            AxisBand viewRow = GetColumnSegmentEnd(b.X);
            CellSpan viewCell = GetRowHeaderCellEnd(a, b.X, b.Y);

            SheetSegment viewRowCurrent = FindRowResizeInternal(a, b.Y, IsTouchStatus);

            // Only the first viewport (a == 0) also probes viewport -1 for a resize zone at the
            // same Y, so a boundary the two viewports share can be grabbed from either side.
            SheetSegment zeroViewRowCurrent = (a == 0) ? FindRowResizeInternal(-1, b.Y, IsTouchStatus) : null;
            
#region "Adjustment to viewRowCurrent & zeroViewRowCurrent"            
            // For touch input this may clear the resize hits in favour of a cell press, or replace
            // them with a better row. It receives whichever resize hit exists, preferring viewport
            // a.
            ResolveRowHit(IsTouchStatus, (viewRowCurrent != null) ? viewRowCurrent : zeroViewRowCurrent, activeSheetView, a, viewRow, ref viewColumn, ref viewCell, ref viewRowCurrent, ref zeroViewRowCurrent);
#endregion
            
            // The autofill and split-box handles are only looked for when a is -1 or 0. In any
            // other viewport both stay null.
            SheetSegment viewAutoFillHandle = ((a == -1) || (a == 0)) ? FindRowResizeHandle(b.Y) : null;
            SheetSegment viewSplitBoxHandle = ((a == -1) || (a == 0)) ? FindRowResizeHandleAt(b.Y) : null;

            int modelRow;
            int modelColumn;
            bool isViewportUpdated = false;
            GridLine mainHeaderHGrid = activeSheetView.RowHeaderHorizontalGridLine;
            GridLine mainHeaderVGrid = activeSheetView.RowHeaderVerticalGridLine;
            bool compatible = IsRightToLeft();
            GetGridLineSizes(activeSheetView, mainHeaderVGrid, mainHeaderHGrid, out int left, out int column1Width, out int column2Width, out int column4Width);
            GetCollapsedBorderSizes(column1Width, column2Width, column4Width, out int collapsedTop, out int collapsedMiddle, out int collapsedBottom);
            InvalidateHoveredHeader();
            // selectedCell differs from viewCell only when a single left click hits a resize zone
            // and no cell. It is then taken from the resize row and the column band, so
            // TryBeginTouchStrip below can use the cell's row index.
            CellSpan selectedCell = viewCell;

            if (selectedCell == null && b.Button == MouseButtons.Left)
            {
                if (b.Clicks == 1 && viewRow != null)
                {
                    if (viewRowCurrent != null)
                    {
                        selectedCell = GetRowHeaderCellStart(a, viewRowCurrent.Index, viewRow.Index);
                    }
                    else if (zeroViewRowCurrent != null)
                    {
                        selectedCell = GetRowHeaderCellStart(-1, zeroViewRowCurrent.Index, viewRow.Index);
                    }
                }
            }

            // Becomes true when the press is not consumed by resizing: there is no zone or handle
            // hit, or there is one but canSelect is false.
            bool handleAsCell = false;
            if (viewRowCurrent != null)
            {
                if (b.Button == MouseButtons.Left)
                {
                    if (b.Clicks == 1)
                    {                        
                        if (canSelect)
                        {         
                            // Starts resizing the zone's row in viewport a, then offers the press
                            // to the touch strip using the cell's row when one was found. When
                            // there is no column band, -1 is passed as the column.
                            StartRowResizing(a, viewRowCurrent.Index, b.Y);

                            TryBeginTouchStrip(((selectedCell != null) ? selectedCell.p_f : viewRowCurrent.Index), ((viewRow != null) ? viewRow.Index : -1), a, true, false);
                        }
                        else
                        {
                            handleAsCell = true;
                        }
                    }
                    else if (b.Clicks == 2)
                    {
                        if (canSelect)
                        {
                            // A double click on a resize zone refreshes volatile cells and then
                            // auto-fits that row. A cell double click is raised only when
                            // canSelect is false.
                            Owner.RefreshVolatileCells();
                            AutoFitRow(viewRowCurrent.Index);
                        }
                        else
                        {
                            handleAsCell = true;
                        }
                    }
                }
                else
                {
                    // Any other button on a resize zone returns without touching cell handling. A
                    // right press during touch fires the touch strip only when overflow editing is
                    // not allowed.
                    if (b.Button == MouseButtons.Right && IsTouchStatus)
                    {
                        if (!spreadControl.GetRootWorkbook().EffectiveAllowEditOverflow)
                        {
                            this.UpdateTouchStripFiring(true, true);
                        }

                    }
                    return;
                }
            }
            else if (zeroViewRowCurrent != null)
            {
                if (b.Button == MouseButtons.Left)
                {
                    if (b.Clicks == 1)
                    {
                        if (canSelect)
                        {                            

                            // This is the same as the branch above, except the zone belongs to
                            // viewport -1, so -1 is passed as the viewport to the resize and
                            // touch-strip calls.
                            StartRowResizing(-1, zeroViewRowCurrent.Index, b.Y);

                            TryBeginTouchStrip(((selectedCell != null) ? selectedCell.p_f : zeroViewRowCurrent.Index), ((viewRow != null) ? viewRow.Index : -1), -1, true, false);
                        }
                        else
                        {
                            handleAsCell = true;
                        }
                    }
                    else if (b.Clicks == 2)
                    {
                        if (canSelect)
                        {
                            Owner.RefreshVolatileCells();
                            AutoFitRow(zeroViewRowCurrent.Index);
                        }
                        else
                        {
                            handleAsCell = true;
                        }
                    }
                }
                else
                {
                    if (b.Button == MouseButtons.Right && IsTouchStatus)
                    {
                        if (!spreadControl.GetRootWorkbook().EffectiveAllowEditOverflow)
                        {
                            UpdateTouchStripFiring(true, true);
                        }
                    }
                    return;
                }
            }
            else if (viewAutoFillHandle != null)
            {
                // Both handles react only to the left button. The viewport argument -2 marks an
                // autofill-handle resize and -3 (below) a split-box-handle resize, so
                // StartRowResizing can tell the two apart.
                if (b.Button != MouseButtons.Left)
                {
                    return;
                }
                if (canSelect)
                {
                    StartRowResizing(-2, viewAutoFillHandle.Index, b.Y);
                }
                else
                {
                    handleAsCell = true;
                }
            }
            else if (viewSplitBoxHandle != null)
            {
                if (b.Button != MouseButtons.Left)
                {
                    return;
                }
                if (canSelect)
                {
                    StartRowResizing(-3, viewSplitBoxHandle.Index, b.Y);
                }
                else
                {
                    handleAsCell = true;
                }
            }
            else
            {
                handleAsCell = true;
            }            
            
            // Cell handling needs both a row segment and a column band. Without them the press
            // only reaches the focus check at the end.
            if (handleAsCell && viewColumn != null && viewRow != null)
            {
                // Inside a span the model position comes from the span. Otherwise it comes from
                // the hit indexes: a plain cell hit on row segment 5 and column band 3 gives
                // modelRow 5 and modelColumn 3.
                if (viewCell != null)
                {
                    modelRow = viewCell.p_c;
                    modelColumn = viewCell.p_d;
                }
                else
                {
                    modelRow = viewColumn.Index;
                    modelColumn = viewRow.Index;
                }

                // Any click count above one raises a double click, and a count of one raises a
                // click. If the handler returns true, processing stops here, before editing is
                // stopped or the selection changes.
                if (b.Clicks > 1)
                {
                    isViewportUpdated = spreadControl.RaiseCellDoubleClick(this, modelRow, modelColumn, b.X, b.Y, b.Button, false, true, false, viewColumn.Index, viewRow.Index);
                }
                else if (b.Clicks == 1)
                {
                    isViewportUpdated = spreadControl.RaiseCellClick(this, modelRow, modelColumn, b.X, b.Y, b.Button, false, true, false, viewColumn.Index, viewRow.Index);
                }
                

                if (isViewportUpdated)
                {
                    return;
                }

                // After the click events, only the left button goes on to editing and selection. A
                // right touch press fires the touch strip when overflow editing is not allowed.
                if (b.Button != MouseButtons.Left)
                {
                    if (b.Button == MouseButtons.Right)
                    {
                        if (IsTouchStatus && !spreadControl.GetRootWorkbook().EffectiveAllowEditOverflow)
                        {
                            this.UpdateTouchStripFiring(true, true);
                        }                        
                    }
                    return;
                }
                IFormulaEditor2 dd = this.ActiveCellEditor;
                // When the active editor reports its caret at the end, editing is kept open, and
                // the later branch hands the press to StartRangePointerSelection. In every other
                // case, editing must stop successfully or the press is dropped.
                if ((dd == null) || !(dd.IsCaretAtEnd))
                {
                    if (!StopCellEditing())
                    {
                        return;
                    }
                }
                if (!StopFilterBarEditing())
                {
                    return;
                }                
                // Pressing a row makes the first visible column the active column, whichever
                // column was clicked.
                int col = GetVisibleColumnIndex(0, false, false);
                bool mouseDownSelection = false;
                if (activeSheetView != null)
                {                    

                    // corner is true when the press lands on the row's expand glyph. That press
                    // toggles the row's expansion instead of selecting.
                    bool corner = IsRowHeaderExpandHit(b.X, b.Y, viewCell, viewColumn, viewRow, mainHeaderVGrid, mainHeaderHGrid);
                    // Because of short-circuit evaluation, TryBeginTouchStrip runs, with its side
                    // effects, only when every earlier condition holds. If it starts, the
                    // active-cell change and the selection click are skipped.
                    bool cellResizeInProgress = !corner && !this.EffectiveAllowEditOverflow && !this.IsModelessFormShowing
                        && (dd == null || !dd.IsCaretAtEnd) && this.TryBeginTouchStrip(viewColumn.Index, viewRow.Index, a, true, false);
                                        
                    if (!cellResizeInProgress)
                    {
                        // The row is moved to the first row of the span range that contains it, so
                        // the active row is the top of a row span.
                        CellRange homeRange = GetRowSpanRange(activeSheetView, modelRow, modelColumn, viewColumn.Index);
                        modelRow = homeRange.Row;                       
                        

                        // LeaveCell is raised only when the target differs from the current active
                        // cell and row selection is permitted: either the glyph was hit, or row
                        // block selection and multi-select are allowed and the full row from
                        // column 0 to the last column may be selected.
                        if (activeSheetView.ColumnCount > 0
                            && (activeSheetView.ActiveColumnIndex != col || activeSheetView.ActiveRowIndex != modelRow))
                        {
                            if ((corner
                                || ((this.SelectionBlockFlags & SelectionBlockOptions.Rows) == SelectionBlockOptions.Rows
                                        && (dd == null || !dd.IsCaretAtEnd)
                                            && !this.IsModelessFormShowing))
                                && !this.IsModelessFormShowing
                                && (corner || (!EffectiveAllowEditOverflow && this.IsMultiSelectAllowed()))
                                && this.IsCellSelectionAllowed(activeSheetView, modelRow, modelColumn, modelRow, activeSheetView.ColumnCount - 1))
                            {
                                bForceSelect = true;

                                // modelRow and col are passed by reference, so a handler can
                                // redirect the target. A true return cancels the press.
                                isViewportUpdated = spreadControl.RaiseLeaveCell(this, activeSheetView.ActiveRowIndex, activeSheetView.ActiveColumnIndex, ref modelRow, ref col);
                               
                                if (isViewportUpdated)
                                {
                                    return;
                                }
                            }
                        }
                    }
                    SetActivePane(a, 0, true);

                    if (corner)
                    {
                        ToggleRowExpanded(modelRow, col);
                        mouseDownSelection |= corner;
                    }
                    else if (this.HasRightInset && activeSheetView.EffectiveOperationMode != OperationMode.ReadOnly
                        && !this.IsModelessFormShowing && !this.spreadControl._shapeRenderer.p_l)
                    {
                        bool flag2 = activeSheetView.SelectionModel.IsSelected(modelRow, -1);                        
                                               
                        if (this.IsBoxDragging)
                        {
                            if ((this.EffectiveAllowEditOverflow || flag2) || (activeSheetView.EffectiveOperationMode == OperationMode.RowMode || activeSheetView.EffectiveOperationMode == OperationMode.SingleSelect)
                                        || (this.SelectionBlockFlags & SelectionBlockOptions.Rows) == 0)
                            {
                                this.ColumnSplitIndex = modelRow;
                            }
                        }
                        else
                        {
                            this.ColumnSplitIndex = modelRow;
                        }
                        this.pressedRegion = a;
                        this.MouseDownX = b.X;
                        this.MouseDownY = b.Y;
                        this.pressOffsetY = b.Y - viewColumn.Origin; // distance between current mouse position and the segment's leading edge
                        if (!this.EffectiveAllowEditOverflow && !cellResizeInProgress)
                        {
                            // In MultiSelect, clicking a row that is already selected can deselect
                            // it. mouseDownSelection then becomes true, and that keeps
                            // SetSelectionAnchor below from re-anchoring on a row that is no
                            // longer selected.
                            this.HandleCellSelectionClick(a, modelRow, col, modelColumn, viewColumn.Index);

                            if (flag2 && this.OperationMode == OperationMode.MultiSelect)
                            {
                                mouseDownSelection = !activeSheetView.SelectionModel.IsSelected(modelRow, -1);

                            }
                            
                        }

                    }
                    else if (!this.EffectiveAllowEditOverflow)
                    {
                        // With the caret at the end, the press starts a pointer range selection
                        // for the editor. Segment and cell hits are passed only for touch. When a
                        // drawing layer and a modeless form are present and the editor selects by
                        // column, the press is ignored.
                        if (dd != null && dd.IsCaretAtEnd)
                        {                            
                            if (HasDrawingLayer && IsModelessFormShowing && (dd.SelectionUnit == SelectionUnit.Column))
                            {
                                return;
                            }
                            mouseDownSelection = true;
                            this.StartRangePointerSelection(a, -1, modelRow, -1, null, IsTouchStatus ? viewColumn : null, (IsTouchStatus ? viewCell : null));                                
                        }
                        else if (!cellResizeInProgress)
                        {
                            bool IsSelected = activeSheetView.SelectionModel.IsSelected(modelRow, -1);
                            this.HandleCellSelectionClick(a, modelRow, col, modelColumn, viewColumn.Index);
                            if (IsSelected && this.OperationMode == OperationMode.MultiSelect)
                            {
                                mouseDownSelection = !activeSheetView.SelectionModel.IsSelected(modelRow, -1);
                            }

                        }
                    }
                    else if (bForceSelect)
                    {
                        // With overflow editing allowed, the selection is left alone. The active
                        // cell is moved only when LeaveCell was raised and not cancelled.
                        activeSheetView.SetActiveCell(modelRow, col);
                    }
                }
                // Skipped when the glyph was toggled or the press removed a selection, so the
                // anchor is set only for an ordinary selecting press.
                if (!mouseDownSelection)
                    this.SetSelectionAnchor(activeSheetView, viewColumn.Index, viewRow.Index);

                if (bForceSelect)
                {
                    spreadControl.RaiseEnterCell(this, activeSheetView.ActiveRowIndex, activeSheetView.ActiveColumnIndex);
                }
            }
            // Every path that does not return early ends here. With overflow editing allowed, the
            // control takes focus if it does not already contain it.
            if (this.EffectiveAllowEditOverflow && !this.spreadControl.ContainsFocus)
            {
                this.spreadControl.Focus();
            }
        }

        
        /// <summary>
        /// Maps each cell alignment one to one onto the layout enumeration. Any value outside the
        /// five named cases becomes Center.
        /// </summary>
        protected virtual HorizontalAlignment ToHorizontalAlignment(CellHorizontalAlignment alignment)
        {
            switch (alignment)
            {
                case CellHorizontalAlignment.Left:
                    return HorizontalAlignment.Left;
                case CellHorizontalAlignment.Center:
                    return HorizontalAlignment.Center;
                case CellHorizontalAlignment.Right:
                    return HorizontalAlignment.Right;
                case CellHorizontalAlignment.Justify:
                    return HorizontalAlignment.Justify;
                case CellHorizontalAlignment.Distributed:
                    return HorizontalAlignment.Distributed;
                default:
                    return HorizontalAlignment.Center;
            }
        }

        /// <summary>
        /// Maps the vertical cell alignment the same way, and unknown values also fall back to
        /// Center.
        /// </summary>
        protected virtual VerticalAlignment ToVerticalAlignment(CellVerticalAlignment alignment)
        {
            switch (alignment)
            {
                case CellVerticalAlignment.Top:
                    return VerticalAlignment.Top;
                case CellVerticalAlignment.Center:
                    return VerticalAlignment.Center;
                case CellVerticalAlignment.Bottom:
                    return VerticalAlignment.Bottom;
                case CellVerticalAlignment.Justify:
                    return VerticalAlignment.Justify;
                case CellVerticalAlignment.Distributed:
                    return VerticalAlignment.Distributed;
                default:
                    return VerticalAlignment.Center;
            }
        }
        #endregion
        #region Gridlines event
        /// <summary>
        /// The public entry point always selects column 0 of the row after the change.
        /// </summary>
        public void ExpandRow(int row, bool expand)
        {
            SetRowExpanded(row, expand, 0);
        }

        private void SetRowExpanded(int row, bool expand, int selectCol)
        {
            SheetView activeSheetView = GetSheetView();

            if (activeSheetView == null)
            {
                return;
            }

            // This call comes before the child-relation check, so it runs even for sheets whose
            // rows have nothing to expand.
            BeginDragFill(false, true);
            if (activeSheetView.ChildRelationCount <= 0)
            {
                return;
            }

            // While a sheet view is being edited, the call cancels cell and filter-bar editing and
            // returns without expanding. The caller has to repeat the request.
            if (this.EditingSheetViewIndex != -1)
            {
                this.CancelCellEditing();
                this.CancelFilterBarEditing();
                return;
            }

            // Editing is stopped on the root view, which covers every nested view. A refusal
            // aborts the change.
            SpreadView spreadView = this.GetRootWorkbook();
            if (!spreadView.StopCellEditing())
            {
                return;
            }
            if (!spreadView.StopFilterBarEditing())
            {
                return;
            }

            // Asking for the state the row already has returns before the Expand event, so the
            // event is only raised for real changes.
            bool isExpand = activeSheetView.IsRowExpanded(row);
            if (expand == isExpand)
            {
                return;
            }

            // A true result from the Expand handler cancels the change.
            bool isCancelled = spreadControl.RaiseExpand(this, expand, row);
            if (isCancelled)
            {
                return;
            }

            if (!this.IsModelessFormShowing)
            {
                this.GetRootWorkbook().GetActiveWorkbook().GetSheetView().ClearSelection();
            }

            GridLayout visibleRange;

            visibleRange = GetRowHeaderPane(true);

            SpreadView portView;

            // isExpand is the current state, so true means the row is collapsing. For each pane
            // position of the row-header layout, every visible child view of the row detaches its
            // scroll bars.
            if (isExpand)
            {
                // close nested child views.
                for (int r = 0; r < visibleRange.ColumnCount; r++)
                {
                    for (int c = 0; c < visibleRange.RowCount; c++)
                    {
                        for (int i = 0; i < activeSheetView.ChildRelationCount; i++)
                        {
                            SheetView childView = activeSheetView.FindChildView(row, i);
                            if (childView != null)
                            {
                                portView = this.GetSpreadView(childView, r, c);
                                if (portView != null && activeSheetView.GetChildVisible(portView.GetSheetView()))
                                {
                                    portView.DetachScrollBars();
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // open nested child views.
                StatusBarSkin statusBarSkin = spreadControl.StatusBar2.Skin;

                //open child view of the current sheet view.
                for (int i = 0; i < activeSheetView.ChildRelationCount; i++)
                {
                    // When expanding, only relations whose child view cannot be found yet get one
                    // through GetChildView. Each newly obtained child is then passed to m_aha.
                    SheetView childView = activeSheetView.FindChildView(row, i);
                    if (childView == null)
                    {
                        childView = activeSheetView.GetChildView(row, i);
                        if (childView != null)
                        {
                            m_aha(activeSheetView, 0, 0, row, i, 0, 0, 0, 0);
                        }
                    }
                }
                // The skin read from StatusBar2 before the loop is assigned to StatusBar once the
                // child views have been obtained.
                spreadControl.StatusBar.Skin = statusBarSkin;
            }

            // The active cell and the root's active view are set before the model row changes.
            // Rows at or beyond RowCount are skipped.
            activeSheetView.SetActiveCell(row, selectCol, false);

            portView = this.GetRootWorkbook();
            portView.activeSpreadView = this;
            if (row < activeSheetView.RowCount)
            {
                activeSheetView.ExpandRow(row, expand);
            }
        }

        /// <summary>
        /// Flips the row's current expansion state and passes the clicked column, so that column
        /// becomes active.
        /// </summary>
        private void ToggleRowExpanded(int row, int column)
        {
            SheetView worksheet = GetSheetView();
            if (worksheet == null)
                return;
            bool expand = worksheet.IsRowExpanded(row);           
            bool targetFromTouch = this.IsTouchStatus;
            try
            {
                this.SetRowExpanded(row, !expand, column);
            } finally
            {
                // IsTouchStatus is restored in the finally block, so the mouse-down handler sees
                // its original touch state even if the expansion changes it or throws.
                this.IsTouchStatus = targetFromTouch;

            }

        }

        /// <summary>
        /// Removes the scroll bars of this view and of its nested child views.
        /// </summary>
        private void DetachScrollBars()
        {
            // Returns without doing anything while layout is suspended, invalidation is deferred,
            // or there is no owning control.
            if (this.LayoutSuspended || this.invalidationDeferred)
            {
                return;
            }
            if (spreadControl == null)
            {
                return;
            }
            // Only nested views (those with a parent) lose their bars, so the root keeps its
            // scroll bars. Each handler is unsubscribed before the bar is removed from the control
            // and disposed, and the array is then set to null.
            if (this.horizontalScrollBars != null && parentView != null)
            {
                for (int i = 0; i < this.horizontalScrollBars.Length; i++)
                {
                    this.horizontalScrollBars[i].Scroll -= new ScrollEventHandler(this.HandleScrollBarScroll);
                    spreadControl.Controls.Remove(this.horizontalScrollBars[i]);
                    this.horizontalScrollBars[i].Dispose();
                }
                this.horizontalScrollBars = null;
            }
            if (this.VerticalScrollBars != null && parentView != null)
            {
                for (int j = 0; j < this.VerticalScrollBars.Length; j++)
                {
                    this.VerticalScrollBars[j].Scroll -= new ScrollEventHandler(this.HandleScrollBarScroll2);
                    spreadControl.Controls.Remove(this.VerticalScrollBars[j]);
                    this.VerticalScrollBars[j].Dispose();
                }
                this.VerticalScrollBars = null;
            }
            // Walks the child tree depth first: each child resets its layout and then detaches its
            // own bars and its children's bars.
            this.childViewsEnabled = true;
            for (int i = 0; i < childViews.Count; i++)
            {
                SpreadView sv = this.GetChildSpreadView(i);
                if (sv != null)
                {
                    sv.ResetLayout();
                    sv.DetachScrollBars();
                }
            }
        }
        #endregion
        #region workbook

        /// <summary>
        /// Follows parentView links until a view has no parent. A view without a parent returns
        /// itself.
        /// </summary>
        public SpreadView GetRootWorkbook()
        {
            SpreadView root = this;
            while (root.parentView != null)
            {
                root = root.parentView;
            }
            return root;
        }
        public SpreadView Parent
        {
            get { return this.parentView; }
        }
        /// <summary>
        /// Each childViews entry is an object array whose first element is the child view. A new
        /// list is built on every call.
        /// </summary>
        public ArrayList GetChildWorkbooks()
        {
            ArrayList children = new ArrayList();
            for (int i = this.childViews.Count, k = 0; k < i; ++k)
            {                
                object[] os = (object[])this.childViews[k];                
                SpreadView child = (SpreadView)os[0];
                children.Add(child);
            }
            return children;
        }
        /// <summary>
        /// The active view is stored only on the root. When none is set, the root itself is the
        /// active view.
        /// </summary>
        public SpreadView GetActiveWorkbook()
        {
            SpreadView root = this.GetRootWorkbook().activeSpreadView;
            if (root != null)
            {
                return root;
            }
            return this.GetRootWorkbook();
        }
        /// <summary>
        /// A null argument selects this view. If the old active view refuses to stop cell or
        /// filter-bar editing, false is returned and the old view stays active.
        /// </summary>
        public bool SetActiveWorkbook(SpreadView workbook)
        {
            if (workbook == null)
            {
                workbook = this;
            }
            SpreadView root = this.GetRootWorkbook();
            SpreadView old = root.GetActiveWorkbook();
            if (workbook != old)
            {
                SheetView sheetView = old.GetSheetView();
                old.InvalidateActiveCells();

                if (old != null)
                {
                    if (!old.StopCellEditing())
                    {
                        return false;
                    }
                    if (!old.StopFilterBarEditing())
                    {
                        return false;
                    }
                    old.StopCellSelecting();
                }
                root.activeSpreadView = workbook;
                sheetView = workbook.GetSheetView();
                int viewIndex = root.GetActiveRowViewportIndex();
                int viewIndex2 = root.GetActiveColumnViewportIndex();
                // Walks up the sheet hierarchy from the new view's sheet. At each level, every
                // view of the parent sheet scrolls the parent row to the top and expands it if it
                // is collapsed, so the nested sheet ends up visible.
                SheetView oldView = sheetView;
                do
                {
                    SheetView parent = sheetView.Parent;
                    SpreadView sv = workbook.Parent;
                    if (parent != null)
                    {
                        int num3 = parent.GetViewRowFromModelRow(sheetView.ParentRowIndex);
                        foreach (SpreadView view in parent.SpreadViews)
                        {
                            view.ShowRow(0, num3, VerticalPosition.Top);
                            if (!parent.IsRowExpanded(num3))
                            {
                                parent.ExpandRow(num3, true);
                            }
                        }
                    }
                    sheetView = parent;
                }
                while (sheetView != null);
                // Finally scrolls the new view to its sheet's active cell, using oldView, which
                // holds that sheet.
                workbook.ShowCell(0, 0, oldView.ActiveRowIndex, oldView.ActiveColumnIndex, VerticalPosition.Top, HorizontalPosition.Nearest);
            }
            return true;
        }
        #endregion

        #region new Skin API

        /// <summary>
        /// Hidden from designer serialization, and checks the shape conditions as well as the state
        /// flags.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        internal bool IsWorking
        {
            get { return this.IsWorkingState(true); }
        }
        /// <summary>
        /// Control's states do not allow optimized shape moving.
        /// </summary>
        internal bool IsWorkingState(bool a)
        {
            SheetView activeSheetView = GetSheetView();
            if (this.IsLayoutSuspended || this.isClipboardBusy || this.isColumnSelecting || this.isEditingCell || this.isDragging || this.isResizing || this.isRowSelecting2 || this.IsDragFilling || this.isTableResizing || IsPointerBusy
                || ((this.spreadControl.ActiveWindowlessObject as PSObject)?.m_a(this) == true)
                || this.IsNoteVisible || this.IsDragFilling2)
            {
                return true;
            }
            if (a && this.spreadControl.Features.EnhancedShapeEngine && ((this.spreadControl._shapeRenderer._aj != 0) ||
                (activeSheetView != null && ((Worksheet)activeSheetView.Worksheet).Drawing.ContainsSelectedDrawingObjects)))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reports a theme only on Win32NT at or above the version compared against.
        /// VisualStyles.Off, an inactive button theme or a zero theme handle all give false.
        /// </summary>
        private bool IsVisualStyleActive(VisualStyles a)
        {
            PlatformID platform = System.Environment.OSVersion.Platform;
            Version version = Environment.OSVersion.Version;
            Version minver = new Version("5.1.2600.0");
            bool IsThemeActive = false;            
            if (version >= minver && platform == PlatformID.Win32NT)
            {
                IntPtr hTheme = IntPtr.Zero;                
                IntPtr zero = new IntPtr(0);                
                IsThemeActive = buttonTheme.IsThemeActive && !(a == VisualStyles.Off);
                if (IsThemeActive)
                {
                    hTheme = buttonTheme.hTheme;

                    if (hTheme.Equals(IntPtr.Zero))
                        IsThemeActive = false;
                }
            }
            return IsThemeActive;
        }

        /// <summary>
        /// For touch input only, decides whether a press on a row boundary resizes or selects. The
        /// first segment is the resize hit chosen by the caller. viewRowCurrent2 and
        /// zeroViewRowCurrent are the caller's hits in viewport a and viewport -1. If the hit row
        /// already matches the row GetTouchResizeIndex reports, nothing is changed.
        /// </summary>
        private void ResolveRowHit(bool IsTouchStatus, SheetSegment viewRowCurrent, SheetView activeSheetView, int a, AxisBand viewRow, ref SheetSegment viewColumn, ref CellSpan viewCell, ref SheetSegment viewRowCurrent2, ref SheetSegment zeroViewRowCurrent)
        {
            int currentRowOnMouseDown = a;
            bool isBetweenMergedRowsOnMouseDown = false;            
            if (IsTouchStatus && viewRow != null && viewRowCurrent != null)
            {
                int rowOnPosition = (viewRowCurrent2 != null) ? GetTouchResizeIndex(activeSheetView, a, true) : ((a == 0) ? GetTouchResizeIndex(activeSheetView, -1, true) : -1);

                if (viewRowCurrent.Index != rowOnPosition)
                {
                    // A negative touch index, or a hit row with nonzero size, is treated as a
                    // press between rows, which makes it a cell press.
                    if ((rowOnPosition < 0) || (viewRowCurrent.Size != 0))
                    {
                        isBetweenMergedRowsOnMouseDown = true;
                    }
                    else if ((zeroViewRowCurrent != null) && (zeroViewRowCurrent.Index == GetTouchResizeIndex(activeSheetView, -1, true)))
                    {
                        // When the viewport -1 hit is the reported touch row, the viewport a hit
                        // and the row segment are cleared, so the resize in viewport -1 wins.
                        viewColumn = null;
                        viewRowCurrent2 = null;
                    }
                    else
                    {
                        SegmentList columns = null;
                        if (viewRowCurrent2 != null)
                        {
                            columns = GetRowPane(a, true);
                        }
                        else if (a == 0)
                        {
                            columns = GetRowPane(-1, true);
                            currentRowOnMouseDown = -1;
                        }

                        if (columns != null)
                        {
                            int ic = columns.Count - 1;
                            // Searches the pane backward from the hit row for the nearest row that
                            // can be resized. ic < 0 means none was found.
                            FindRowHit(columns, viewRowCurrent, ref ic, rowOnPosition);
                            if (ic < 0)
                            {
                                // From viewport 0 with a zero-size hit in viewport -1, the search
                                // is repeated in viewport -1's pane. It succeeds only if the row
                                // it finds is that viewport's touch row.
                                if ((viewRowCurrent2 != null) && (a == 0) && (zeroViewRowCurrent != null) && (zeroViewRowCurrent.Size == 0))
                                {
                                    columns = GetRowPane(-1, true);
                                    currentRowOnMouseDown = -1;
                                    if (columns != null)
                                    {
                                        ic = columns.Count - 1;
                                        FindRowHit(columns, zeroViewRowCurrent, ref ic, rowOnPosition);
                                        if (ic < 0)
                                        {
                                            isBetweenMergedRowsOnMouseDown = true;
                                        }
                                        else
                                        {
                                            if ((columns[ic].Index == GetTouchResizeIndex(activeSheetView, -1, true)))
                                            {
                                                viewColumn = null;
                                                viewRowCurrent2 = null;
                                                zeroViewRowCurrent = columns[ic];
                                            }
                                            else
                                            {
                                                isBetweenMergedRowsOnMouseDown = true;
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    isBetweenMergedRowsOnMouseDown = true;
                                }
                            }
                            else if (columns[ic].Index == rowOnPosition)
                            {
                                viewColumn = null;
                                if (viewRowCurrent2 != null)
                                {
                                    viewRowCurrent2 = columns[ic];
                                }
                                else
                                {
                                    zeroViewRowCurrent = columns[ic];
                                }
                            }
                            else {
                                isBetweenMergedRowsOnMouseDown = true;
                            }
                        }
                    }                           

                    // A press between rows becomes a cell press: the row segment becomes the hit
                    // row, and both resize hits are cleared.
                    if (isBetweenMergedRowsOnMouseDown)
                    {
                        if ((viewColumn == null) || (viewColumn.Index != viewRowCurrent.Index))
                        {
                            viewColumn = viewRowCurrent;
                        }

                        if (viewRowCurrent2 != null)
                        {
                            viewRowCurrent2 = null;
                        }

                        if (zeroViewRowCurrent != null)
                        {
                            zeroViewRowCurrent = null;
                        }
                        
                    }
                }
            }

            // For a touch cell press, cachedSpanStart records the viewport, or -1 when the search
            // fell back to viewport -1. A missing viewCell is derived from it. A viewCell whose
            // p_f is beyond the row index is dropped.
            if (IsTouchStatus && (viewRow != null) && (viewColumn != null) && (viewRowCurrent2 == null) && (zeroViewRowCurrent == null))
            {

                this.cachedSpanStart = isBetweenMergedRowsOnMouseDown ? currentRowOnMouseDown : a;

                if (viewCell == null)
                {
                    viewCell = GetRowHeaderCellStart(this.cachedSpanStart, viewColumn.Index, viewRow.Index);
                    return;
                }
                if (viewCell.p_f > viewColumn.Index)
                {
                    viewCell = null;
                }
            }                
        }

        /// <summary>
        /// First moves initIdx to the slot before the entry whose Index matches viewRow, then skips
        /// zero-size entries. With sizes [20, 0, 0] for rows 4, 5 and 6, viewRow 6 and initIdx 2,
        /// it ends at 0 (row 4). With a non-default ResizeZeroIndicator and rowOnPosition 5, it
        /// stops at 1. If every entry is zero-size, the result is -1.
        /// </summary>
        private void FindRowHit(SegmentList bestFitPositions, SheetSegment viewRow, ref int initIdx, int rowOnPosition)
        {
            int idx = initIdx;
            for (int i = idx; i >= 0; i--)
            {
                if (bestFitPositions[i].Index == viewRow.Index)
                {
                    initIdx = i - 1;
                    break;
                }
            }

            while (initIdx >= 0)
            {
                if ((bestFitPositions[initIdx].Size != 0) || ((this.ResizeZeroIndicator != ResizeZeroIndicator.Default) && (bestFitPositions[initIdx].Index == rowOnPosition)))
                {
                    break;
                }
                initIdx--;
            }
        }

        /// <summary>
        /// This is the column version of FindRowHit, with the same backward scan and the same
        /// stopping rules.
        /// </summary>
        private void FindColumnHit(AxisBandList columnBestFitPositions, AxisBand viewColumn, ref int currCol, int columnOnPosition)
        {
            int idx = currCol;
            for (int i = idx; i >= 0; i--)
            {
                if (columnBestFitPositions[i].Index == viewColumn.Index)
                {
                    currCol = i - 1;
                    break;
                }
            }

            while (currCol >= 0)
            {
                if ((columnBestFitPositions[currCol].Size != 0) || ((this.ResizeZeroIndicator != ResizeZeroIndicator.Default) && (columnBestFitPositions[currCol].Index == columnOnPosition)))
                {
                    break;
                }
                currCol--;
            }
        }

        /// <summary>
        /// Mirrors ResolveRowHit for columns. forHeader chooses between header and cell lookups,
        /// and the results go to cachedColumnOffset.
        /// </summary>
        private void ResolveColumnHit(bool IsTouchStatus, AxisBand viewColumn, SheetView activeSheetView, int a, SheetSegment viewRow, ref AxisBand viewRowCurrent, ref CellSpan viewCell, ref AxisBand viewColumnCurrnet, ref AxisBand zeroViewColumnCurrent, bool forHeader)
        {
            int currentColumnOnMouseDown = a;
            bool isBetweenMergedColumnsOnMouseDown = false;
            if (IsTouchStatus && viewRow != null && viewColumn != null)
            {
                int columnOnPosition = -1;
                // The touch column is looked up only when forHeader equals cachedSpanValid.
                // Otherwise it stays -1, which makes any press on a nonzero column index a cell
                // press.
                if (!(forHeader ^ cachedSpanValid))
                {
                    columnOnPosition = (viewColumnCurrnet != null) ? GetTouchResizeIndex(activeSheetView, a, false) : ((a == 0) ? GetTouchResizeIndex(activeSheetView, -1, false) : -1);
                }

                if (viewColumn.Index != columnOnPosition)
                {
                    if ((columnOnPosition < 0) || (viewColumn.Size != 0))
                    {
                        isBetweenMergedColumnsOnMouseDown = true;
                    }
                    else if ((zeroViewColumnCurrent != null) && (zeroViewColumnCurrent.Index == GetTouchResizeIndex(activeSheetView, -1, false)))
                    {
                        viewRowCurrent = null;
                        viewColumnCurrnet = null;
                    }
                    else
                    {
                        AxisBandList rows = null;
                        if (viewColumnCurrnet != null)
                        {
                            rows = GetColumnPane(a, true);
                        }
                        else if (a == 0)
                        {
                            rows = GetColumnPane(-1, true);
                            currentColumnOnMouseDown = -1;
                        }

                        if (rows != null)
                        {
                            int ir = rows.Count - 1;
                            FindColumnHit(rows, viewColumn, ref ir, columnOnPosition);
                            if (ir < 0)
                            {
                                if ((viewColumnCurrnet != null) && (a == 0) && (zeroViewColumnCurrent != null) && (zeroViewColumnCurrent.Size == 0))
                                {
                                    rows = GetColumnPane(-1, true);
                                    currentColumnOnMouseDown = -1;
                                    if (rows != null)
                                    {
                                        ir = rows.Count - 1;
                                        FindColumnHit(rows, zeroViewColumnCurrent, ref ir, columnOnPosition);
                                        if (ir < 0)
                                        {
                                            isBetweenMergedColumnsOnMouseDown = true;
                                        }
                                        else
                                        {
                                            if ((rows[ir].Index == GetTouchResizeIndex(activeSheetView, -1, false)))
                                            {
                                                viewRowCurrent = null;
                                                viewColumnCurrnet = null;
                                                zeroViewColumnCurrent = rows[ir];
                                            }
                                            else
                                            {
                                                isBetweenMergedColumnsOnMouseDown = true;
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    isBetweenMergedColumnsOnMouseDown = true;
                                }
                            }
                            else if (rows[ir].Index == columnOnPosition)
                            {
                                viewRowCurrent = null;
                                if (viewColumnCurrnet != null)
                                {
                                    viewColumnCurrnet = rows[ir];
                                }
                                else
                                {
                                    zeroViewColumnCurrent = rows[ir];
                                }
                            }
                            else
                            {
                                isBetweenMergedColumnsOnMouseDown = true;
                            }
                        }
                    }

                    if (isBetweenMergedColumnsOnMouseDown)
                    {
                        if ((viewRowCurrent == null) || (viewRowCurrent.Index != viewColumn.Index))
                        {
                            viewRowCurrent = viewColumn;
                        }

                        if (viewColumnCurrnet != null)
                        {
                            viewColumnCurrnet = null;
                        }

                        if (zeroViewColumnCurrent != null)
                        {
                            zeroViewColumnCurrent = null;
                        }

                    }
                }
            }

            // cachedColumnOffset records the viewport used, or -1 after falling back. A missing
            // viewCell is derived from the column header or the row header depending on forHeader.
            // A span whose p_i is past the column index is dropped.
            if (IsTouchStatus && (viewRow != null) && (viewRowCurrent != null) && (viewColumnCurrnet == null) && (zeroViewColumnCurrent == null))
            {
                this.cachedColumnOffset = isBetweenMergedColumnsOnMouseDown ? currentColumnOnMouseDown : a;
                if (viewCell == null)
                {
                    viewCell = forHeader ? GetColumnHeaderCellStart(this.cachedColumnOffset, viewRow.Index, viewRowCurrent.Index) : GetRowHeaderCellRowStart(this.cachedColumnOffset, viewRow.Index, viewRowCurrent.Index);
                    return;
                }
                if (viewCell.p_i > viewRowCurrent.Index)
                {
                    viewCell = null;
                }
            }
        }
        #endregion

        #region touch feature

        /// <summary>
        /// Clears the anchor for the given row without recording any header or cell anchor, because
        /// flushOnCell is true.
        /// </summary>
        private void ResetSelectionAnchor(int viewRow)
        {
            UpdateSelectionAnchor(this.GetSheetView(), viewRow, -1, true, true);
        }
        private void UpdateSelectionAnchor(SheetView sheetView, int viewRow, int viewColumn, bool flushOnCell, bool forHeader)
        {
            InvalidateHoveredHeader();
            // A non-negative row clears the active row and row anchor, and sets cachedSpanStart to
            // -2.
            if (viewRow > -1)
            {
                this.activeRowIndex = -1;
                this.anchorRow = -1;
                this.cachedSpanStart = -2;
            }
            this.activeColumnIndex = viewRow;
            // The row argument is stored in activeColumnIndex and adjusted when the last selection
            // range has Row -1. A Column of -1 resets it to -1. If it falls inside the range it
            // moves to the range's last column: a range from column 3 with count 4 maps 5 to 6.
            if (sheetView != null && sheetView.SelectionModel.Count > 0)
            {
                CellRange lastSpan = sheetView.SelectionModel[sheetView.SelectionModel.Count - 1];
                if (lastSpan != (CellRange)null && lastSpan.Row == -1)
                {
                    if (lastSpan.Column == -1)
                    {
                        this.activeColumnIndex = -1;
                    }
                    else if (this.activeColumnIndex >= lastSpan.Column && this.activeColumnIndex <= lastSpan.Column + lastSpan.ColumnCount - 1)
                    {
                        this.activeColumnIndex = lastSpan.Column + lastSpan.ColumnCount - 1;
                    }

                }
            }

            // Only when flushOnCell is false and the index is set: cachedSpanValid takes
            // forHeader, which ResolveColumnHit compares later. Header mode stores a non-negative
            // viewColumn in anchorColumn and clears cachedSpanRow. Cell mode clears anchorColumn
            // and stores a non-negative viewColumn in cachedSpanRow.
            if (!flushOnCell && this.activeColumnIndex != -1)
            {
                cachedSpanValid = forHeader;
                if (cachedSpanValid)
                {
                    if (viewColumn > -1)
                    {
                        anchorColumn = viewColumn;
                    }
                    this.cachedSpanRow = -1;
                }
                else { anchorColumn = -1; if (viewColumn > -1) { this.cachedSpanRow = viewColumn; } }

            }
        }
        #endregion

        #endregion
    }
}
