/*
 * Handles the touch strip, menu-close follow-ups, mouse-down in the column and footer areas,
 * formula-bar syncing and the repainting of formula-reference highlights for a SpreadView. On
 * mouse-down, TryBeginTouchStrip runs UpdateTouchStripFiring and ConsumeTouchStripSuppression,
 * which share the spreadControl.isTouchStripVisible flag and the
 * ShouldFireTouchStripOpening/pendingTouchStripState pair. ShowTouchStripAt raises the opening
 * event and then places the chosen strip with PositionAndShowTouchStrip. SyncFormulaEditor copies
 * text between the formula text box and the in-cell editor, then repaints the old and new
 * FormulaReferences through RefreshRanges, RefreshFormulaReference and RefreshRangeInViewports.
 * ValidateFormulaEdit fills the shared validationCompleted and validationContext fields, and
 * OnFormulaEditorValidating reads them and always resets them.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using FarPoint.Win;
using System.Windows.Forms;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.UndoRedo;
using EventArgs = System.EventArgs;
using Control = System.Windows.Forms.Control;
using Color = System.Drawing.Color;
using Rectangle = System.Drawing.Rectangle;
using Point = System.Drawing.Point;
using GrapeCity.Spreadsheet.Extensions;
using GrapeCity.Spreadsheet.Conversion;
using System.Linq;
using GrapeCity.Spreadsheet.Win;
using GrapeCity.Drawing;

namespace FarPoint.Win.Spread
{
    public partial class SpreadView
    {
        /// <summary>
        /// Maps a showing area to its strip instance. Any area without a strip of its own, such as
        /// Note, ChildControl or an unlisted value, falls back to the cell strip.
        /// </summary>
        private SpreadTouchStrip GetTouchStripForArea(TouchStripShowingArea a)
        {
            switch (a)
            {
                case TouchStripShowingArea.Cell:
                    return this.CellTouchStrip;
                case TouchStripShowingArea.Row:
                    return this.RowTouchStrip;
                case TouchStripShowingArea.Column:
                    return this.ColumnTouchStrip;
                case TouchStripShowingArea.Shape:
                    return this.ShapeTouchStrip;
                case TouchStripShowingArea.Chart:
                    return this.ChartTouchStrip;
                default:
                    return this.CellTouchStrip;
            }
        }
        /// <summary>
        /// Works only in touch status and only when IsRowOrColumnFullySelected agrees. It otherwise
        /// returns false and leaves the pending state alone. When UpdateTouchStripState is reached
        /// it returns true on every path, because it passes true as findTouchStripDerivedControl.
        /// </summary>
        private bool TryBeginTouchStrip(int nViewportIndex, int nRowHeaderCols, int nColHeaderRows, bool bColHeaderClick, bool fireRecord)
        {

            if (IsTouchStatus)
            {
                // The selection test gets nViewportIndex when bColHeaderClick is true, otherwise
                // nRowHeaderCols. bColHeaderClick also tells it which axis to check.
                if (IsRowOrColumnFullySelected(bColHeaderClick ? nViewportIndex : nRowHeaderCols, bColHeaderClick))
                {
                    var bfRet = UpdateTouchStripState(true);
                    if (bfRet && ShouldFireTouchStripOpening)
                    {
                        // Stores the mouse-down arguments for later use by the opening. The fields
                        // are reused as plain holders: ScrollColumn keeps nViewportIndex,
                        // SheetIndex keeps nRowHeaderCols, IsSelecting keeps the header flag,
                        // IsDragging keeps fireRecord and ScrollRow keeps nColHeaderRows.
                        pendingTouchStripState = new EditState();
                        pendingTouchStripState.ScrollColumn = nViewportIndex;
                        pendingTouchStripState.SheetIndex = nRowHeaderCols;
                        pendingTouchStripState.IsSelecting = bColHeaderClick;
                        pendingTouchStripState.IsDragging = fireRecord;
                        pendingTouchStripState.ScrollRow = nColHeaderRows;
                    }
                    else
                    {
                        // Clears the holder whenever no opening is due, so stale arguments from an
                        // earlier press cannot be picked up.
                        pendingTouchStripState = null;
                    }
                    return bfRet;
                }

            }
            return false;
        }
        /// <summary>
        /// Classifies a range by its -1 sentinels. Row -1 with a real column gives Column, and a
        /// real row with column -1 gives Row. Both -1 (the whole sheet) or both real gives Cell, so
        /// (-1, 3, ...) is Column and (2, 3, ...) is Cell.
        /// </summary>
        private TouchStripShowingArea GetTouchStripArea(CellRange range)
        {
            if (range.Row == -1 && range.Column != -1)
            {
                return TouchStripShowingArea.Column;
            }
            else if (range.Row != -1 && range.Column == -1)
            {
                return TouchStripShowingArea.Row;
            }
            else
            {
                return TouchStripShowingArea.Cell;
            }
        }
        /// <summary>
        /// Same decision as UpdateTouchStripFiring, for a press that is not a right-button press.
        /// </summary>
        private bool UpdateTouchStripState(bool findTouchStripDerivedControl)
        {
            return UpdateTouchStripFiring(findTouchStripDerivedControl, false);
        }
        /// <summary>
        /// When a strip is marked visible and the whole sheet is selected, it hides the flag,
        /// cancels any pending opening and returns findTouchStripDerivedControl. Otherwise the flag
        /// is consumed: a visible strip and a non-right press gives no opening, and every other
        /// case asks for one. The method then returns true.
        /// </summary>
        private bool UpdateTouchStripFiring(bool findTouchStripDerivedControl, bool forRMouse)
        {
            if (spreadControl.isTouchStripVisible)
            {
                if (HasFullSheetSelection())
                {
                    spreadControl.isTouchStripVisible = false;
                    ShouldFireTouchStripOpening = false;
                    return findTouchStripDerivedControl ? true : false;
                }
            }
            // ConsumeTouchStripSuppression is evaluated before forRMouse, so the visible flag is
            // cleared even for right presses. A second tap while the strip is shown turns the
            // opening off, while a right press still requests it.
            if (!ConsumeTouchStripSuppression() && !forRMouse)
            {
                ShouldFireTouchStripOpening = false;
            }
            else
            {
                ShouldFireTouchStripOpening = true;
            }
            return true;
        }
        /// <summary>
        /// Builds the all-sheet range (-1, -1, -1, -1) and returns true as soon as any selected
        /// range Contains it. An empty selection model yields false.
        /// </summary>
        private bool HasFullSheetSelection()
        {
            FarPoint.Win.Spread.Model.ISheetSelectionModel selectionModel = this.GetSheetView().SelectionModel;
            FarPoint.Win.Spread.Model.CellRange wholeSelectionRange = new CellRange(-1, -1, -1, -1);
            foreach (CellRange range in selectionModel)
            {
                if (range.Contains(wholeSelectionRange))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// The visible flag is one-shot. When set, it is cleared and false is returned, so the
        /// current press is treated as closing the strip. When clear, true means nothing was shown
        /// and the press may open a strip.
        /// </summary>
        internal bool ConsumeTouchStripSuppression()
        {
            // if changed the selection on mouse down event not to invoke touch strip
            if (spreadControl.isTouchStripVisible)
            {
                spreadControl.isTouchStripVisible = false;
                return false;
            }
            return true;
        }
        /// <summary>
        /// Wraps touchStripOpeningPending. A change to false also discards pendingTouchStripState,
        /// so the holder never outlives the flag. Setting true leaves the holder untouched, which
        /// is why TryBeginTouchStrip fills it only after this flag is set.
        /// </summary>
        private bool ShouldFireTouchStripOpening
        {
            get
            {
                return this.touchStripOpeningPending;
            }
            set
            {
                if (this.touchStripOpeningPending != value)
                {
                    this.touchStripOpeningPending = value;
                    if (!this.touchStripOpeningPending)
                    {
                        this.pendingTouchStripState = null;
                    }
                }
            }
        }
        /// <summary>
        /// Raises TouchStripOpening, whose handler may cancel it, replace Area or set
        /// KeepSelection. The result is true only for KeepSelection or for a Note or ChildControl
        /// area. A disabled AutoClipboard or a sheet outside Normal operation mode returns false
        /// without showing anything.
        /// </summary>
        internal bool ShowTouchStripAt(System.Drawing.Point p, TouchStripShowingArea area)
        {
            bool returnVal = false;
            TouchStripOpeningEventArgs args = new TouchStripOpeningEventArgs(p.X, p.Y, area);
            Owner.RaiseTouchStripOpening(args);
            // Even a cancelled opening marks the strip visible when a touchStrip exists. The next
            // ConsumeTouchStripSuppression call therefore clears the flag and reports a shown
            // strip.
            if (args.Cancel)
            {
                if (spreadControl.touchStrip != null)
                {
                    spreadControl.isTouchStripVisible = true;
                }
                if (args.KeepSelection)
                {
                    return true;
                }
            }
            else
            {
                // Note and ChildControl are left to the event handler. No strip is shown here, and
                // true is returned.
                if (args.Area == TouchStripShowingArea.Note || args.Area == TouchStripShowingArea.ChildControl)
                {
                    return true;
                }
                if (!spreadControl.AutoClipboard)
                {
                    return false;
                }

                // A null sheet view passes this check, so only a known non-Normal operation mode
                // blocks the strip.
                SheetView sheetView = this.GetSheetView();
                if (sheetView != null && sheetView.EffectiveOperationMode != OperationMode.Normal)
                {
                    return false;
                }
                // Uses args.Area rather than the area argument, so a handler that changed the area
                // gets the matching strip.
                SpreadTouchStrip tempStrip = GetTouchStripForArea(args.Area);
                PositionAndShowTouchStrip(p, tempStrip);
                if (args.KeepSelection)
                {
                    return true;
                }

            }
            return returnVal;
        }

        /// <summary>
        /// Places the strip 20 px to the left of the point (20 px to the right in right-to-left
        /// layout) and strip height plus 35 px above it. With height 40 and p = (100, 200) in
        /// left-to-right layout, this gives (80, 125). If that point lies above the top of the
        /// screen holding p, the strip moves below: (80, 235).
        /// </summary>
        private void PositionAndShowTouchStrip(System.Drawing.Point p, SpreadTouchStrip tempStrip)
        {
            int dropshadow = -20;
            int takeHome = -tempStrip.Height - 35;
            if (spreadControl.RightToLeft == RightToLeft.Yes)
            {
                dropshadow = 20;
            }
            System.Drawing.Point newp = new System.Drawing.Point(p.X + dropshadow, p.Y + takeHome);
            // Copies the control's right-to-left setting before Show, so the strip lays out in the
            // same direction.
            tempStrip.RightToLeft = spreadControl.RightToLeft;
            // Only the screen containing the press point is checked, and the loop stops at the
            // first match. If no screen contains p, the position above is kept.
            System.Drawing.Point pt = spreadControl.PointToScreen(newp);
            foreach (Screen item in Screen.AllScreens)
            {
                if (item.Bounds.Contains(spreadControl.PointToScreen(p)))
                {
                    if (pt.Y >= item.Bounds.Top)
                        break;
                    newp = new System.Drawing.Point(newp.X, p.Y + 35);
                    break;
                }
            }
            // newp is in spreadControl client coordinates, because Show is called relative to the
            // control.
            tempStrip.Show(spreadControl, newp);
            if (spreadControl.touchStrip != null)
            {
                spreadControl.isTouchStripVisible = true;
            }
        }
        /// <summary>
        /// Unhooks itself, so each subscription to Closed runs once.
        /// </summary>
        private void OnContextMenuClosed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            var ccms = sender as ContextMenuStrip;
            if (ccms != null)
            {
                ccms.Closed -= OnContextMenuClosed;
            }
            // Invalidates and forgets cachedBounds unless the menu closed through an application
            // click inside those bounds. If the control is null or the bounds are empty, it also
            // invalidates and resets. Short-circuiting means PointToClient is only called when
            // spreadControl is non-null.
            if (e.CloseReason != ToolStripDropDownCloseReason.AppClicked
                || this.spreadControl == null || !(this.cachedBounds != Rectangle.Empty)
                || !cachedBounds.Contains(spreadControl.PointToClient(System.Windows.Forms.Cursor.Position)))
            {
                this.Invalidate(cachedBounds);
                cachedBounds = System.Drawing.Rectangle.Empty;
            }
            // Runs on every close, whatever happened to cachedBounds.
            this.RefreshSelectionPreview(this.GetSheetView(), true, false);
        }
        /// <summary>
        /// Handles FilterChanged from a filter dropdown and unhooks itself before anything else. A
        /// null EventArgs ends here, after the unhook. The branches below handle sorting or
        /// filtering for a table, a worksheet AutoFilter with undo, the enhanced sort menu, a
        /// worksheet RangeAutoFilter without undo, and a fallback. Every branch ends with a refresh
        /// of the sheet's views.
        /// </summary>
        private void OnFilterMenuClosed(object sender, EventArgs e)
        {
            FilterDropDown afd = sender as FilterDropDown;
            afd.FilterChanged -= OnFilterMenuClosed;
            if (e == null)
            {
                return;
            }
            SheetView activeSheetView = this.GetSheetView();
            if (activeSheetView == null || this.spreadControl == null)
            {
                return;
            }
            GrapeCity.Spreadsheet.AutoFilter af = null;
            // isNew requires undo enabled, no table view, no sort mode and a worksheet AutoFilter
            // whose Range.Row is not -1. af is assigned inside the expression, so it is non-null
            // whenever isNew is true. It stays null when an earlier term fails.
            bool isNew = UndoEnabled && afd.tableView == null && !afd.sortMode
                        && (af = ((GrapeCity.Spreadsheet.Worksheet)activeSheetView.Worksheet).AutoFilter) != null && af.Range.Row != -1;
            if (afd.tableView != null || isNew)
            {
                // isNew excludes sort mode, so this sort path is reached only with a table view.
                if (afd.sortMode)
                {
                    if (UndoEnabled)
                    {
                        UndoAction aa = new SortUndoAction(activeSheetView, afd.tableView, afd.UseFixedWidth as GrapeCity.Spreadsheet.Sort);
                        this.UndoManager.PerformUndoAction(aa);
                    }
                    else
                    {
                        // Runs only with a table view, because isNew can be true only while undo
                        // is enabled.
                        afd.tableView.m_at(afd.UseFixedWidth as GrapeCity.Spreadsheet.Sort, null, true);
                    }
                }
                else
                {
                    if (UndoEnabled)
                    {
                        FilterUndoAction aa;
                        if (isNew)
                        {
                            // For the worksheet AutoFilter, the undo action uses the filter
                            // range's row and passes the dropdown's filter as is. The table case
                            // uses tableView.DataRange.Row and converts the filter through
                            // FilterConverter.
                            aa = new FilterUndoAction(activeSheetView, af.Range.Row, afd.PaddingScale, afd.UseFixedWidth as GrapeCity.Spreadsheet.Filter);
                        }
                        else
                        {
                            aa = new FilterUndoAction(activeSheetView, afd.tableView.DataRange.Row, afd.PaddingScale, FilterConverter.ConvertFilter(activeSheetView.Worksheet, afd.UseFixedWidth as GrapeCity.Spreadsheet.Filter));
                        }
                        this.UndoManager.PerformUndoAction(aa);
                    }
                    else
                        afd.tableView.m_ax(afd.PaddingScale, FilterConverter.ConvertFilter(activeSheetView.Worksheet, afd.UseFixedWidth as GrapeCity.Spreadsheet.Filter));
                }
            }
            else if (afd.enhancedMenuEnabled && afd.sortMode)
            {
                // sortRange is preferred and GetSortRange is the fallback. If both give null,
                // nothing is sorted but the views are still refreshed.
                CellRange range = afd.sortRange;
                if (range == null)
                    range = afd.GetSortRange();
                if (range != null)
                {
                    // The same action object serves both cases. With undo enabled it goes through
                    // UndoManager; otherwise its PerformUndoAction(null) is called directly, with
                    // no undo record.
                    var undoAction = new SortUndoAction2(activeSheetView, range, afd.UseFixedWidth as GrapeCity.Spreadsheet.Sort, true);
                    if (UndoEnabled)
                    {
                        this.UndoManager.PerformUndoAction(undoAction);
                    }
                    else
                        undoAction.PerformUndoAction(null);
                }
            }
            else if (((GrapeCity.Spreadsheet.Worksheet)activeSheetView.Worksheet).AutoFilter is RangeAutoFilter af2 &&
                     af2.Range.Row != -1)
            {
                // Subtracts the filter range's first column from PaddingScale to index a column of
                // the filter. For example, PaddingScale 5 and Range.Column 2 give index 3.
                var rowIndex = afd.PaddingScale - af2.Range.Column;
                GrapeCity.Spreadsheet.Filter filter = afd.UseFixedWidth as GrapeCity.Spreadsheet.Filter;
                // A null filter means clear. The column is cleared only when it currently has an
                // ActiveFilter, so clearing an unfiltered column does nothing.
                if (filter == null)
                {
                    var column = af2[rowIndex];
                    if (column.ActiveFilter != null)
                    {
                        af2.Clear(rowIndex, true, true, false);
                    }
                }
                else
                {
                    // Filter objects that hold a filter item get the active sheet view before
                    // being added.
                    if ((object)filter is IFilterItemHolder filterItemHolder)
                        filterItemHolder.FilterItem.SheetView = activeSheetView;
                    af2.AddFilter(rowIndex, filter, true, true, false, false);
                }

                //Notify UI
                if ((object)((GrapeCity.Spreadsheet.WorkbookBase)activeSheetView.GetFirstOwner().Workbook).WorkbookSet.UIManager is SpreadWinUIManager uiManager)
                {
                    // The UI is told about a filter state change only when the workbook set's
                    // UIManager is a SpreadWinUIManager. This branch adds or clears directly and
                    // creates no undo action.
                    GrapeCity.Spreadsheet.UI.WorksheetStateEventArgs e1 = new GrapeCity.Spreadsheet.UI.WorksheetStateEventArgs();
                    e1.Filter = true;
                    uiManager.RaiseStateChanged(e1);
                }
            }
            else
            {
                // Fallback when no table, no enhanced sort and no usable RangeAutoFilter apply.
                // Row -1 is passed together with the converted filter, and PerformAction(null) is
                // used when undo is disabled.
                var undoAction = new FilterUndoAction(activeSheetView, -1, afd.PaddingScale,
                                                          FilterConverter.ConvertFilter(activeSheetView.Worksheet, afd.UseFixedWidth as GrapeCity.Spreadsheet.Filter));
                if (UndoEnabled)
                {
                    this.UndoManager.PerformUndoAction(undoAction);
                }
                else
                    undoAction.PerformAction(null);
            }
            // Reached after every branch that did not return early, so all views of the sheet
            // repaint once.
            activeSheetView.RefreshSpreadViews();
        }
        /// <summary>
        /// Hit-tests the press against the row segment (by Y), the column band, the cell span and
        /// the column resize handles. It then handles, in priority order: a main-area resize
        /// handle, a sizeable resize handle in the row-header column area, another header resize
        /// handle, and finally the cell area. Each branch may start resizing, auto-fit a column,
        /// request a touch strip, raise click events, change the selection or set up a column drag.
        /// </summary>
        private void HandleSpreadMouseDown(int nViewportIndex, MouseEventArgs e)
        {
            SheetView sheetView = GetSheetView();
            if (sheetView == null || spreadControl == null)
            {
                return;
            }
            // A right press ends shape editing before any hit-testing.
            if (e.Button == MouseButtons.Right)
            {
                EndShapeEditing();
            }
            SheetSegment rowHit = GetRowHeaderSegmentEnd(e.Y);
            AxisBand colHit = GetColumnSegmentByViewport(nViewportIndex, e.X);
            CellSpan ri = GetRowHeaderCellRowEnd(nViewportIndex, e.X, e.Y);
            AxisBand mainColumn = FindColumnResizeInternal(nViewportIndex, e.X, IsTouchStatus);

            // Only viewport 0 also looks in viewport -1 for a resize edge, so a handle on the
            // boundary with the row header is still found.
            AxisBand rowHeaderColumnColumnHit = nViewportIndex == 0? FindColumnResizeInternal(nViewportIndex - 1, e.X, IsTouchStatus):null;
            
            // ResolveColumnHit may replace colHit, ri, mainColumn and rowHeaderColumnColumnHit
            // through ref. All later code sees the adjusted hits.
            ResolveColumnHit(IsTouchStatus, mainColumn ?? rowHeaderColumnColumnHit, sheetView, nViewportIndex, rowHit, ref colHit, ref ri, ref mainColumn, ref rowHeaderColumnColumnHit,false);

            // This third resize lookup runs only for viewport -1 or 0 and is used only when
            // neither earlier handle matched.
            AxisBand rowHeaderColumnHit = (nViewportIndex == -1) || (nViewportIndex == 0) ? FindColumnResizeHandle(e.X) : null;

            // Lead indices stay 0 unless both a row and a column were hit. A found span then
            // supplies p_c and p_d; otherwise the row and column hit indices are used.
            int leadRowIndex = 0, leadColIndex = 0;
            bool fireRecord = false;
            bool leaveCellRaised = false;
            if (rowHit != null && colHit != null)
            {
                if (ri != null)
                {
                    leadRowIndex = ri.p_c;
                    leadColIndex = ri.p_d;
                }
                else
                {
                    leadRowIndex = rowHit.Index;
                    leadColIndex = colHit.Index;
                }
            }
            // Focus is taken only when EffectiveAllowEditOverflow is set and the control doesn't
            // already contain it.
            if (EffectiveAllowEditOverflow && !spreadControl.ContainsFocus)
            {
                spreadControl.Focus();
            }
            InvalidateHoveredHeader();

            // ri1 only feeds the second touch-strip argument. For a plain single left click on a
            // resize handle with no span hit, it is computed for the handle's column. The viewport
            // argument is -1 when the press is in viewport 0 and -2 otherwise.
            var ri1 = ri;
            if (ri1 == null &&  e.Button == MouseButtons.Left && e.Clicks == 1 && rowHit != null)
            {
                if (mainColumn != null)
                {
                    ri1 = GetRowHeaderCellRowStart(nViewportIndex, rowHit.Index, mainColumn.Index);
                }
                else if (rowHeaderColumnColumnHit != null && sheetView.GetColumnSizeable(rowHeaderColumnColumnHit.Index))
                {
                    ri1 = GetRowHeaderCellRowStart(nViewportIndex == 0 ? -1 : -2, rowHit.Index, rowHeaderColumnColumnHit.Index);
                }
            }

            //Vertical splitter in main sheet
            if (mainColumn != null)
            {
                // A single left click starts resizing and then tries the touch strip. A double
                // click auto-fits the column. A right press in touch status, when the root
                // workbook's p_aa is false, asks for a touch-strip opening. Other buttons fall out
                // of the method unhandled.
                if (e.Button == MouseButtons.Left)
                {
                    if (e.Clicks == 1)
                    {
                        StartColumnResizing(nViewportIndex, mainColumn.Index, e.X);
                        // Passes the row hit index (or -1), then ri1.p_i or the resize column
                        // index, then the viewport. The header flag is false and fireRecord is
                        // true.
                        TryBeginTouchStrip(rowHit != null ? rowHit.Index : -1, ri1 != null? ri1.p_i: mainColumn.Index, nViewportIndex, false, true);

                        return;
                    }
                    else if (e.Clicks == 2)
                    {
                        AutoFitColumn(mainColumn.Index);
                        return;
                    }
                }
                else if (e.Button == MouseButtons.Right && IsTouchStatus && !spreadControl.GetRootWorkbook().p_aa)
                {
                    UpdateTouchStripFiring(true, true);
                    return;
                }
            }
            //Vertical splitter in row header
            else if (rowHeaderColumnColumnHit != null && sheetView.GetColumnSizeable(rowHeaderColumnColumnHit.Index))
            {
                // Mirrors the main-area branch, but resizing uses viewport -1 and the touch strip
                // is given -1 as its viewport.
                if (e.Button == MouseButtons.Left)
                {
                    if (e.Clicks == 1)
                    {
                        StartColumnResizing(-1, rowHeaderColumnColumnHit.Index, e.X);
                        TryBeginTouchStrip(rowHit != null ? rowHit.Index : -1, ri1 != null ? ri1.p_i : rowHeaderColumnColumnHit.Index, -1, false, true);
                        return;
                    }
                    else if (e.Clicks == 2)
                    {
                        AutoFitColumn(rowHeaderColumnColumnHit.Index);
                    }
                }
                else if (e.Button == MouseButtons.Right && IsTouchStatus && !spreadControl.GetRootWorkbook().p_aa)
                {
                    UpdateTouchStripFiring(true, true);
                    return;
                }
            }
            else if (rowHeaderColumnHit != null)
            {
                // Only a single left click starts resizing here, with viewport -2. No touch strip
                // is involved.
                if (e.Button == MouseButtons.Left && e.Clicks == 1)
                {
                    StartColumnResizing(-2, rowHeaderColumnHit.Index, e.X);
                    return;
                }
            }
            //Footer
            else if (rowHit != null && colHit != null)
            {
                // If the hit falls in a footer span whose top row differs, the click is moved to
                // the span's top-left cell. With a span starting at (2, 4), a hit at (3, 5)
                // becomes (2, 4), while a hit at (2, 5) stays at (2, 5) because the rows already
                // match.
                if (ri != null)
                {
                    leadRowIndex = ri.p_c;
                    leadColIndex = ri.p_d;
                }
                else
                {
                    leadRowIndex = rowHit.Index;
                    leadColIndex = colHit.Index;
                }
                CellRange footerSpan = sheetView.ColumnFooterSpanModel.Find(leadRowIndex, leadColIndex);
                if (footerSpan != null && footerSpan.Row != leadRowIndex)
                {
                    leadRowIndex = footerSpan.Row;
                    leadColIndex = footerSpan.Column;
                }
                // A double click raises CellDoubleClick and a single click raises CellClick. A
                // true result means a handler took the click and processing stops. A Clicks value
                // of 0 raises neither.
                if (e.Clicks > 1)
                {
                    fireRecord = spreadControl.RaiseCellDoubleClick(this, leadRowIndex, leadColIndex, e.X, e.Y, e.Button, false, false, true, rowHit.Index, colHit.Index);
                    
                }
                else if (e.Clicks == 1)
                {
                    fireRecord = spreadControl.RaiseCellClick(this, leadRowIndex, leadColIndex, e.X, e.Y, e.Button, false, false, true, rowHit.Index, colHit.Index);
                }
                // Also stops if spreadControl became null while the event ran.
                if (fireRecord || spreadControl == null)
                {
                    return;
                }
                else if (e.Button != MouseButtons.Left)
                {
                    if (e.Button == MouseButtons.Right && IsTouchStatus && !spreadControl.GetRootWorkbook().p_aa)
                    {
                        UpdateTouchStripFiring(true, true);
                    }
                    return;
                }
                // Cell editing must end unless the formula box is inserting a reference.
                // Filter-bar editing must end too, and a false from either aborts the click with
                // no selection change.
                if ((formulaTextBox == null || !formulaTextBox.IsReferenceInsertPoint) && !StopCellEditing())
                {
                    return;
                }
                if (!StopFilterBarEditing())
                {
                    return;
                }
                // This row, not the lead row, is compared with the active row, handed to LeaveCell
                // and used for the column selection.
                var activeRowBeforeSelectionModelMove = FindVisibleRowForward(0, false);
                // Short-circuiting means TryBeginTouchStrip runs only for a single click with no
                // overflow editing, no modeless form and no reference insertion. When it succeeds,
                // LeaveCell and the selection change below are skipped.
                bool noChangeActive = e.Clicks == 1 && !EffectiveAllowEditOverflow && !IsModelessFormShowing &&
                        !(formulaTextBox != null && formulaTextBox.IsReferenceInsertPoint) &&
                        TryBeginTouchStrip(rowHit.Index, colHit.Index, nViewportIndex, false, true);

                if (!noChangeActive)
                {
                    //Selection model mouse down

                    CellRange adjustedRange = GetColumnSpanRange(sheetView, leadRowIndex, leadColIndex, true, colHit.Index);
                    leadColIndex = adjustedRange.Column;
                    // LeaveCell is raised only when rows exist and the active cell would change,
                    // with no reference insertion, no modeless form and a single click. Overflow
                    // editing must be off and the modifiers must not be exactly Shift. Column
                    // selection blocks must be allowed and the mode must be Normal or ReadOnly.
                    // The handler may change the row and column through ref, and a true result
                    // cancels the click.
                    if (sheetView.RowCount > 0 &&
                                (sheetView.ActiveColumnIndex != leadColIndex || sheetView.ActiveRowIndex != activeRowBeforeSelectionModelMove))
                    {
                        if (formulaTextBox == null || !formulaTextBox.IsReferenceInsertPoint)
                        {
                            if (!IsModelessFormShowing && e.Clicks == 1 && !EffectiveAllowEditOverflow && Control.ModifierKeys != Keys.Shift)
                            {
                                if ((SelectionBlockFlags & SelectionBlockOptions.Columns) == SelectionBlockOptions.Columns)
                                {
                                    if (OperationMode == FarPoint.Win.Spread.OperationMode.Normal || OperationMode == OperationMode.ReadOnly)
                                    {
                                        leaveCellRaised = true;
                                        fireRecord = spreadControl.RaiseLeaveCell(this, sheetView.ActiveRowIndex, sheetView.ActiveColumnIndex, ref activeRowBeforeSelectionModelMove, ref leadColIndex);
                                        if (fireRecord)
                                        {
                                            return;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // Activates this viewport's pane before the selection or drag state is set up.
                SetActivePane(0, nViewportIndex, true);

                // Set when a range-pointer selection for reference insertion starts, so the anchor
                // update below is skipped.
                bool skipStart = false;
                if (e.Clicks == 1)
                {
                    // With column drag focus outside ReadOnly, an open modeless form is activated
                    // instead of selecting. Otherwise the press position is recorded for a later
                    // drag, and RowSplitIndex gets the lead column. When IsShiftAnchored holds,
                    // that happens only with overflow editing or when the whole column is already
                    // selected.
                    if (HasColumnDragFocus && sheetView.EffectiveOperationMode != OperationMode.ReadOnly)
                    {
                        if (!IsModelessFormShowing)
                        {
                            if (IsShiftAnchored)
                            {
                                if (EffectiveAllowEditOverflow || sheetView.SelectionModel.IsSelected(-1, leadColIndex))
                                {
                                    RowSplitIndex = leadColIndex;
                                }
                            }
                            else
                            {
                                RowSplitIndex = leadColIndex;
                            }
                            MouseDownViewport = nViewportIndex;
                            MouseDownX = e.X;
                            MouseDownY = e.Y;
                            // Offset of the press inside the column band. For example, e.X 130
                            // with colHit.Start 100 gives 30.
                            MouseDownOffsetX = (e.X - colHit.Start);
                            if (!EffectiveAllowEditOverflow && !noChangeActive)
                            {
                                //Selection model pos changed
                                SelectColumnRange(nViewportIndex, activeRowBeforeSelectionModelMove, leadColIndex, leadRowIndex, true, colHit.Index);
                            }
                        }
                        else
                        {
                            Form form = this.FindModelessForm(null);
                            if (form != null)
                            {
                                form.Activate();
                            }
                        }
                    }
                    else
                    {
                        if (!EffectiveAllowEditOverflow)
                        {
                            if (formulaTextBox != null && formulaTextBox.IsReferenceInsertPoint)
                            {
                                // While inserting a reference, a press is ignored when a drawing
                                // layer and a modeless form are present and the formula box's
                                // selection unit is Row.
                                if (HasDrawingLayer && IsModelessFormShowing && formulaTextBox.SelectionUnitValue == FarPoint.Win.Spread.Model.SelectionUnit.Row)
                                {
                                    return;
                                }
                                
                                skipStart = true;
                                // Starts a pointer selection of the whole column (row -1). Column
                                // hit and span information are passed only in touch status.
                                StartRangePointerSelection(-1, nViewportIndex, -1, leadColIndex, IsTouchStatus ? colHit : null, null, IsTouchStatus ? ri : null);
                            }
                            //Selection model pos changed
                            else if (!noChangeActive)
                            {
                                SelectColumnRange(nViewportIndex, activeRowBeforeSelectionModelMove, leadColIndex, leadRowIndex, true, colHit.Index);
                            }
                        }
                    }
                    if (!skipStart)
                    {
                        UpdateSelectionAnchor(sheetView, colHit.Index, rowHit.Index, false, false);
                    }
                    // After a LeaveCell that was not cancelled, EnterCell is raised for the
                    // sheet's now-active cell, but only when the row and column chosen for
                    // LeaveCell are inside the sheet. With RowCount 10, a row of 10 raises
                    // nothing.
                    if (leaveCellRaised
                        && 0 <= activeRowBeforeSelectionModelMove && activeRowBeforeSelectionModelMove < sheetView.RowCount
                        && 0 <= leadColIndex && leadColIndex < sheetView.ColumnCount)
                    {
                        spreadControl.RaiseEnterCell(this, sheetView.ActiveRowIndex, sheetView.ActiveColumnIndex);
                    }
                }
            }
        }
        

        /// <summary>
        /// A null array is ignored. Each element is handed on, and null elements are skipped there.
        /// </summary>
        internal void RefreshRanges(FormulaReference[] overlaps)
        {
            if (overlaps == null)
            {
                return;
            }
            foreach (FormulaReference range in overlaps)
            {
                RefreshFormulaReference(range);
            }
        }
        /// <summary>
        /// Converts each CellRange from m_g(Owner) to a range reference and repaints it, limited
        /// through constrainRange.
        /// </summary>
        private void RefreshFormulaReference(FormulaReference range)
        {
            if (range != null)
            {
                CellRange[] rangeArray = range.m_g(Owner);
                if (rangeArray != null)
                {
                    foreach (CellRange rg in rangeArray)
                    {
                        RefreshRangeInViewports(rg.ToRangeReference(), true);
                    }
                }
            }
        }

        /// <summary>
        /// Runs only when the sheet has data validations and fctb._cg is false. The rule must be a
        /// BuiltInDataValidation. The view row and column are mapped to model indices, the stored
        /// value is compared with the typed text (or the editor value when not interactive), and
        /// the outcome goes into validationCompleted and validationContext. Any exception is
        /// swallowed and leaves both fields as they were.
        /// </summary>
        internal void ValidateFormulaEdit(FormulaTextBox fctb)
        {
            var sheetView = GetSheetView();
            if (sheetView != null && sheetView.ValidationsInternal != null && !fctb._cg)
            {
                var conditions = ((GrapeCity.Spreadsheet.Conditional.ConditionalObjects<GrapeCity.Spreadsheet.DataValidator, GrapeCity.Spreadsheet.DataValidation, GrapeCity.Spreadsheet.DataValidationExecutedResult>)sheetView.ValidationsInternal).DumpConditions(this.ActiveRow, this.ActiveColumn, ActiveRow, this.ActiveColumn);    // for one cell only
                if (conditions.Length > 0 && (object)conditions[0].Container is GrapeCity.Spreadsheet.BuiltInDataValidation)
                {
                    try
                    {
                        var row = sheetView.GetModelRowFromViewRow(ActiveRow);
                        var col = sheetView.GetModelColumnFromViewColumn(this.ActiveColumn);
                        validationCompleted = sheetView.ValidationsInternal.m_a(row, col, true, ValidateReasons.CellValidating, sheetView.GetValue(ActiveRow, this.ActiveColumn), IsInteractive ? ResolveEditValue(fctb.Text) : GetEditorCellValue(activeEditor, editorControl, ActiveRow, this.ActiveColumn), out validationContext, GrapeCity.Spreadsheet.Win.DataValidationEnum.FormulaBar);
                    }
                    catch
                    {
                    }
                }
            }
        }

        /// <summary>
        /// The sender must be a FormulaTextBox. Nothing is checked when the event is already
        /// cancelled or the sheet has no validations. If the result failed and pending errors
        /// exist, m_e shows them at the bottom centre of the active cell: a rectangle at x 100, y
        /// 50, 80 wide and 20 high gives (140, 70).
        /// </summary>
        internal void OnFormulaEditorValidating(object sender, System.ComponentModel.CancelEventArgs args)
        {
            var sheetView = GetSheetView();
            if (sheetView != null)
            {
                FormulaTextBox fctb = (FormulaTextBox)sender;
                if (!args.Cancel)
                {
                    if (sheetView.ValidationsInternal != null && sheetView.ValidationsInternal.Count != 0 && !fctb._cg)
                    {
                        // Validation is rerun here only when fctb._bh is false; otherwise the
                        // fields already set are used.
                        if (fctb._bh == false)
                        {
                            ValidateFormulaEdit(fctb);
                        }
                        if (!validationCompleted && validationContext != null)
                        {
                            var r = GetCellRectangle(GetActiveRowViewportIndex(), GetActiveColumnViewportIndex(), ActiveRow, this.ActiveColumn);
                            if (validationContext.pending != null && validationContext.pending.Count > 0)
                            {
                                ValidationErrorResult ed;
                                System.Windows.Forms.DialogResult ds;
                                sheetView.ValidationsInternal.m_e(validationContext.pending, Owner, new System.Drawing.Point(r.Right - (r.Width / 2), r.Bottom), out ed, out ds);
                                if (this.FormulaTextBox != null && ed != null)
                                {
                                    // ed._u is compared with DataValidationErrorStyle values. For
                                    // Warning or Information, Yes commits and leaves the edit, No
                                    // keeps focus in the box, and Cancel drops the edit. Any other
                                    // style keeps focus on Retry and drops the edit on Cancel.
                                    switch (ed._u)
                                    {
                                        case GrapeCity.Spreadsheet.DataValidationErrorStyle.Warning:
                                        case GrapeCity.Spreadsheet.DataValidationErrorStyle.Information:
                                            if (ds == System.Windows.Forms.DialogResult.Yes)
                                            {
                                                fctb.CommitAndLeaveEdit();
                                            }
                                            else if (ds == System.Windows.Forms.DialogResult.No)
                                            {
                                                validationContext.keepFocusFlag = true;
                                                fctb.Focus();
                                            }
                                            else if (ds == System.Windows.Forms.DialogResult.Cancel)
                                            {
                                                validationContext.keepFocusFlag = false;
                                                // cancel edit
                                                fctb.CancelEdit2();
                                                // After the box edit is cancelled, an ICellEditor
                                                // restarts editing at the edit cell; otherwise the
                                                // active editor cancels its edit.
                                                var celleditor = this.editorControl as ICellEditor;
                                                if (celleditor != null)
                                                    celleditor.BeginEdit(sheetView.Worksheet, ActiveEditRow, ActiveEditColumn);
                                                else if (this.activeEditor != null)
                                                    this.activeEditor.CancelEditing();
                                            }
                                            break;
                                        default:
                                            if (ds == System.Windows.Forms.DialogResult.Retry)
                                            {
                                                validationContext.keepFocusFlag = true;
                                                this.FormulaTextBox.Focus();
                                            }
                                            else if (ds == System.Windows.Forms.DialogResult.Cancel)
                                            {
                                                validationContext.keepFocusFlag = false;
                                                // cancel edit
                                                fctb.CancelEdit2();
                                                var celleditor = this.editorControl as ICellEditor;
                                                if (celleditor != null)
                                                    celleditor.BeginEdit(sheetView.Worksheet, ActiveEditRow, ActiveEditColumn);
                                                else if (this.activeEditor != null)
                                                    this.activeEditor.CancelEditing();
                                            }
                                            break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Reset on every path, even with no sheet view or a cancelled event, so each
            // validation result is used at most once.
            validationCompleted = true;
            validationContext = null;
        }

        /// <summary>
        /// Leaves at once in ReadOnly mode when no sheet is being edited, or while the sheet
        /// reports a state change. Without a cell editor, a focused box may start a shape formula
        /// edit or a cell edit, and a held formula is written into the active cell. With a cell
        /// editor, text flows into the box, or from the box into the editor. Afterwards, while any
        /// editing is active, the formula reference highlights are repainted.
        /// </summary>
        internal void SyncFormulaEditor(object sender, System.EventArgs args)
        {
            SheetView sheetView = this.GetSheetView();
            if ((((this.OperationMode == FarPoint.Win.Spread.OperationMode.ReadOnly) && (this.EditingSheetViewIndex == -1))
                || (sheetView != null && sheetView.isStateChanged)))
            {
                return;
            }
            if (this.IsFormulaAttached)
            {
                if (this.editorControl == null)
                {
                    if (!this.IsFormulaHolding && this.formulaTextBox.Focused)
                    {
                        // A shape formula edit starts only with the enhanced shape engine, an
                        // available drawing and exactly one selected drawing object whose shape
                        // supports formulas. The box text becomes its starting formula.
                        bool b = spreadControl.Features.EnhancedShapeEngine && sheetView != null &&
                                 ((GrapeCity.Spreadsheet.Worksheet)sheetView.Worksheet).Drawing.IsAvailable();
                        if (b && ((GrapeCity.Spreadsheet.Worksheet)sheetView.Worksheet).Drawing.ContainsSelectedDrawingObjects)
                        {
                            var drawing = ((GrapeCity.Spreadsheet.Worksheet)sheetView.Worksheet).Drawing;
                            if (drawing.SelectedDrawingObjectCount == 1)
                            {
                                var shape =
                                    SheetDrawingController.GetSelectedShapes(drawing.SelectedDrawingObjects, false)[
                                        0];
                                if (shape.IsSupportedFormula())
                                    spreadControl._shapeRenderer.BeginFormulaEdit(spreadControl.ActiveView, sheetView.Worksheet, shape, formulaTextBox.Text);
                            }
                        }
                        else if (this.IsRowModeActive() && !spreadControl._shapeRenderer.IsFormulaEditing)
                        {
                            this.StartEditing(null, IsFormulaEditing3(), true);
                            this.formulaTextBox.FocusEditor();
                        }
                    }
                    // Writes the held text only when the active row and column are both
                    // non-negative. The formula is cleared first so the cell is left with the box
                    // text rather than its old formula.
                    if (this.IsFormulaHolding && !spreadControl._shapeRenderer.IsFormulaEditing)
                    {
                        int activeColumnIndex = sheetView.ActiveColumnIndex;
                        int activeRowIndex = sheetView.ActiveRowIndex;
                        if ((activeRowIndex >= 0) && (activeColumnIndex >= 0))
                        {
                            string text = this.formulaTextBox.Text;

                            sheetView.SetFormula(activeRowIndex, activeColumnIndex, string.Empty);
                            sheetView.SetText(activeRowIndex, activeColumnIndex, text);
                        }
                    }
                }
                else
                {
                    IFormulaEditor2 pad = this.ActiveCellEditor;
                    // Identity check: when the box is not itself the active cell editor, the
                    // editor's text is copied into the box, the opposite direction from the
                    // branches below.
                    if ((object)this.formulaTextBox != (object)pad)
                    {
                        this.formulaTextBox.Text = pad.Text;
                    }
                        // Formula bar data needs to be syncd to the cell
                    else if (this.activeEditor is IFormulaEditingSupport || 
                             this.activeEditor is IFormulaEditingSupport2 && ((IFormulaEditingSupport2)(this.activeEditor)).CanSupportFormulaEditing)
                    {
#region FormulaEdtingSupport
                        // Copies happen only while the box has focus. IsFormulaEditing2 is raised
                        // meanwhile so ForwardMessageToEditor returns at once and does not echo
                        // the change back.
                        if (this.formulaTextBox.ContainsFocus)
                        {
                            this.IsFormulaEditing2 = true;
                            bool currentSelectedTextAndCellEditorTextAreSame = false;
                            string multilineCorrectText = null;
                            // With AutoIndent on, the box text is normalised and compared with the
                            // editor's text. Otherwise the editor's CRLF and CR endings are turned
                            // into LF before comparing, so editor text "a\r\nb" matches box text
                            // "a\nb" and nothing is written.
                            if (this.formulaTextBox.AutoIndent)
                            {
                                multilineCorrectText = this.formulaTextBox.NormalizeNewlines(this.formulaTextBox.Text);
                                currentSelectedTextAndCellEditorTextAreSame = string.Equals(multilineCorrectText, this.editorControl.Text);
                            }
                            if (!currentSelectedTextAndCellEditorTextAreSame)
                            {
                                if ((this.editorControl.Text != null) && this.editorControl.Text.Replace("\r\n", "\n").Replace("\r", "\n") == this.formulaTextBox.Text)
                                {
                                    currentSelectedTextAndCellEditorTextAreSame = true;
                                }
                            }
                            if (!currentSelectedTextAndCellEditorTextAreSame)
                            {
                                var se = this.editorControl as IFormulaEditor2;
                                // Writes only when the editor is not an IFormulaEditor2 or is in
                                // formula mode. Without AutoIndent, LF is expanded to
                                // Environment.NewLine for the editor.
                                if (se == null || se.IsFormulaMode)
                                {
                                    if (this.formulaTextBox.AutoIndent)
                                    {
                                        editorControl.Text = multilineCorrectText;

                                    }
                                    else
                                    {
                                        this.editorControl.Text = this.formulaTextBox.Text.Replace("\n", System.Environment.NewLine);
                                    }
                                    // Flags the editor as modified so the copied text is treated
                                    // as a user change.
                                    CellEditorModifiedState.SetControlModified(this.editorControl, true);
                                }
                            }
                            this.IsFormulaEditing2 = false;
                        }
#endregion
                    }
                    else
                    {
                        FarPoint.Win.Spread.CellType.IEditorModifiedStatusSupport2 modifiedStatusNotified = this.editorControl as FarPoint.Win.Spread.CellType.IEditorModifiedStatusSupport2;
                        if (modifiedStatusNotified != null)
                        {
                            this.IsFormulaEditing2 = true;
                            // some editors only looked at some events for data validation, so we need to notify of differences in text
                            if (this.editorControl.Text == null || this.editorControl.Text != this.formulaTextBox.Text)
                            {
                                // A DropDownFormulaTextBox is not given the text but is still
                                // flagged as modified. If the Text setter throws, the editor is
                                // left empty instead.
                                if (!(this.editorControl is DropDownFormulaTextBox))
                                {
                                    try
                                    {
                                        this.editorControl.Text = this.formulaTextBox.Text;
                                    }
                                    catch
                                    {
                                        this.editorControl.Text = string.Empty;
                                    }
                                }

                                CellEditorModifiedState.SetControlModified(this.editorControl, true);
                            }
                            this.IsFormulaEditing2 = false;
                        }
                    }
                }
            }
            // Repaints the old references, replaces them with the active editor's References, and
            // then repaints those. Old highlights are erased and new ones drawn, in that order.
            if (this.editorControl != null || spreadControl._shapeRenderer.IsFormulaEditing)
            {
                RefreshRanges(this.FormulaReferences);
                this.FormulaReferences = this.ActiveCellEditor.References;
                RefreshRanges(this.FormulaReferences);
            }
        }
        /// <summary>
        /// n2 is a length turned into an end index: n 3 and n2 4 style positions 3 to 7. An editor
        /// that is not a rich-text editor is left unchanged.
        /// </summary>
        internal void ApplyRichTextFont(GrapeCity.Spreadsheet.Font font, int n, int n2)
        {
            FarPoint.Win.Spread.CellType.IRichTextEditor editor = this.editorControl as FarPoint.Win.Spread.CellType.IRichTextEditor;
            if (editor != null)
            {
                editor.ApplyFont(font, n, n + n2);
            }
        }
        /// <summary>
        /// Send messages to hosted in-place editor controls.
        /// </summary>
        /// <param name="m"></param>
        internal void ForwardMessageToEditor(Message m, bool isExternal = false)
        {
            // IsFormulaEditing2 is set while syncing or forwarding, and this check stops messages
            // produced by that work from being forwarded again.
            if (IsFormulaEditing2)
            {
                return;
            }
            // Forwarding only happens between the formula box and a live DropDownFormulaTextBox
            // editor. Whichever of the two has focus pushes its selection to the other, and the
            // message goes to the other's handle, keeping both controls mirrored.
            if (formulaTextBox != null)
            {
                var dropDownEditor = editorControl as DropDownFormulaTextBox;
                if (dropDownEditor != null && !dropDownEditor.IsDisposed)
                {
                    bool bFormulaBox = formulaTextBox.Focused;
                    IsFormulaEditing2 = true;
                    Message message;
                    if (bFormulaBox)
                    {
                        if (!formulaTextBox.isLoadingText)
                        {
                            if ((dropDownEditor.SelectionStart != formulaTextBox.SelectionStart)
                                || (dropDownEditor.SelectionLength != formulaTextBox.SelectionLength))
                            {
                                dropDownEditor.SelectionStart = formulaTextBox.SelectionStart;
                                dropDownEditor.SelectionLength = formulaTextBox.SelectionLength;
                            }
                        }
                        // Message.Create keeps Msg, WParam and LParam but targets the drop-down
                        // editor's handle.
                        message = Message.Create(dropDownEditor.Handle, m.Msg, m.WParam, m.LParam);
                        dropDownEditor.ProcessMessageFromSpread(ref message);
                    }
                    else if (formulaTextBox != null)
                    {
                        if (!dropDownEditor.isLoadingText)
                        {
                            if ((dropDownEditor.SelectionStart != formulaTextBox.SelectionStart)
                                || (dropDownEditor.SelectionLength != formulaTextBox.SelectionLength))
                            {
                                formulaTextBox.SelectionStart = dropDownEditor.SelectionStart;
                                formulaTextBox.SelectionLength = dropDownEditor.SelectionLength;
                            }
                        }

                        // Same as above in reverse: the drop-down editor had focus, so the box
                        // receives the message.
                        message = Message.Create(formulaTextBox.Handle, m.Msg, m.WParam, m.LParam);
                        formulaTextBox.ProcessMessageFromSpread(ref message);

                    }
                    IsFormulaEditing2 = false;
                }
            }
        }
        /// <summary>
        /// Always limits the range through constrainRange.
        /// </summary>
        internal void RefreshRangeReference(GrapeCity.CalcEngine.RangeReference rr)
        {
            RefreshRangeInViewports(rr, true);
        }
        /// <summary>
        /// Does nothing while layout is suspended, invalidation is deferred or there is no pane
        /// layout. With constrainRange, FormulaReference.m_a may narrow the range or return null,
        /// which skips the repaint. The loops run from -1 up to and including the layout's column
        /// and row counts, so a layout with 2 columns and 1 row gives 4 × 3 = 12 invalidations.
        /// </summary>
        internal void RefreshRangeInViewports(GrapeCity.CalcEngine.RangeReference rr, bool constrainRange)
        {
            if (LayoutSuspended || invalidationDeferred)
            {
                return;
            }
            GridLayout viewportBounds = GetRowHeaderPane(true);
            if (viewportBounds == null)
            {
                return;
            }
            CellRange range = new CellRange(rr);
            if (constrainRange)
            {
                range = FormulaReference.m_a(Owner, range);
            }
            if (range != null)
            {
                for (int zViewportPart = -1; zViewportPart <= viewportBounds.ColumnCount; zViewportPart++)
                {
                    for (int columnViewportPart = -1; columnViewportPart <= viewportBounds.RowCount; columnViewportPart++)
                    {
                        int row = range.Row;
                        int col = range.Column;
                        int rowCount = range.RowCount;
                        int columnCount = range.ColumnCount;
                        // A whole-column reference (row -1) takes its rows from the viewport at
                        // the outer index. A whole-row reference (column -1) takes its columns
                        // from the inner index. When both are -1, only the row is filled in.
                        if ((row == -1) || (col == -1))
                        {
                            if (row == -1)
                            {
                                row = GetViewportTopRow(zViewportPart);
                                rowCount = (GetViewportBottomRow(zViewportPart) - row) + 1;
                            }
                            else if (col == -1)
                            {
                                col = GetViewportLeftColumn(columnViewportPart);
                                columnCount = (GetViewportRightColumn(columnViewportPart) - col) + 1;
                            }
                        }

                        // The padding comes from the skin's ggo style, or defaultHighlightState
                        // when that is null. Its fms width is scaled and truncated: 2 at scale 1.5
                        // gives 3, and 2 at 1.25 gives 2.
                        ChartPaintStyle cs = spreadControl.ActiveSkin.ggo ?? defaultHighlightState;
                        int skinFocusIndicatorWidth = cs.fms;

                        var borderWidth = (int) (skinFocusIndicatorWidth*OwnerScaleDimension);
                        InvalidateRangeWithPadding(
                            row, 
                            col, 
                            rowCount, 
                            columnCount, 
                            true, 
                            false,
                            borderWidth,
                            borderWidth
                            );
                    }
                }

            }

        }

        /// <summary>
        /// Invalidates related viewport parts.
        /// </summary>
        internal void RefreshCurrentRanges()
        {
            // The references stay in place; ClearAndRefreshRanges also drops them.
            RefreshRanges(this.FormulaReferences);
        }

        /// <summary>
        /// Clears the tracked formula references and invalidates their ranges.
        /// </summary>
        internal void ClearAndRefreshRanges()
        {
            // Copied before nulling so the old ranges can still be repainted. Clearing the field
            // first and then refreshing it would repaint nothing.
            var spanOverlaps = this.FormulaReferences;
            this.FormulaReferences = null;
            RefreshRanges(spanOverlaps);
        }

        /// <summary>
        /// Takes the last selection range, or a 1 × 1 range at the anchor when nothing is selected.
        /// A single cell grows to its covering span, and -1 sentinels become the whole sheet. The
        /// result of IsCellAtRangeEdge for the given indices is returned. A null sheet gives false.
        /// </summary>
        private bool ApplyActiveSelectionRange(int rowHeaderIndex, int rowheaderColumnIndex, int rowViewportIndex, int colHeaderViewportIndex, int horizontalViewportIndex, int verticalViewportIndex, int rowHeaderColumns, int columnHeaderRows)
        {
            bool hasViewIndex = false;
            SheetView sheet = this.GetSheetView();
            if (sheet == null)
            {
                return false;
            }
            ISheetSelectionModel model = sheet.SelectionModel;
            int row = sheet.RowCount;
            int columnCount = sheet.ColumnCount;
            // Span lookup is skipped whenever row or column view indexes are set.
            bool flag = sheet.Models.IsAnyRowViewIndexSet() || sheet.Models.IsAnyColumnViewIndexSet();
            CellRange unit = (model.Count > 0) ? model[model.Count - 1] : new CellRange(model.AnchorRow, model.AnchorColumn, 1, 1);
            if (!flag && ((unit.RowCount == 1) && (unit.ColumnCount == 1)))
            {
                CellRange range2 = sheet.SpanModel.Find(unit.Row, unit.Column);
                // The span replaces the cell only if it really contains it.
                if ((range2 != null) && range2.Contains(unit))
                {
                    unit = range2;
                }
            }
            int unit_row = unit.Row;
            int unit_column = unit.Column;
            int unit_rowCount = unit.RowCount;
            int unit_columnCount = unit.ColumnCount;
            // A -1 row means whole columns. In a 100-row sheet, (-1, 3, -1, 2) becomes (0, 3, 100,
            // 2). A -1 column is filled in the same way from ColumnCount.
            if (unit_row == -1)
            {
                unit_row = 0;
                unit_rowCount = row;
            }
            if (unit_column == -1)
            {
                unit_column = 0;
                unit_columnCount = columnCount;
            }
            hasViewIndex = this.IsCellAtRangeEdge(sheet, rowHeaderIndex, rowheaderColumnIndex, rowViewportIndex,colHeaderViewportIndex,horizontalViewportIndex, verticalViewportIndex, rowHeaderColumns, columnHeaderRows, new CellRange(unit_row, unit_column, unit_rowCount, unit_columnCount));
            return hasViewIndex;
        }

    }


}
