/*
 * Resolves the pointer or a given point to a cell, and acts on clicks that a cell type reserves:
 * following hyperlinks, showing rich-value details, opening pivot filter menus or running undoable
 * commands. It also builds a detached view that inherits the active view's settings, picks and
 * places context menus, and supplies tab strip tooltips. It holds a formula-input check and
 * comment popup helpers as well. TryHitTestCell and GetCellRectangle3 share the same span-aware
 * lookup. HandleReservedMouseClick uses GetCellRectangle3 and hands hyperlinks to OpenHyperlink.
 * OnSelectionTimerTick sets the control's IsPrintingPending flag, and that flag makes the next
 * reserved click be consumed instead of handled.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Commands;
using IReservedMouseSupport = FarPoint.Win.Spread.CellType.IReservedMouseSupport;
using IShape = GrapeCity.Spreadsheet.Drawing.Shape;

namespace FarPoint.Win.Spread
{
    public partial class SpreadView
    {
        /// <summary>
        /// Hit-tests the current cursor position, converted to the owner's client coordinates,
        /// against the viewport layout. A result of -2 from either pane lookup means no pane was
        /// hit. A cell is reported only when the sheet has at least one row and one column and both
        /// segments have a non-negative index. On every failure all outputs are zeroed or nulled
        /// and false is returned, so callers may read them without checking.
        /// </summary>
        private bool TryHitTestCell(out int row, out int column, out int left, out int top, out int width, out int height, out BandRange rowBand, out ColumnSegment columnSegment, out CellSpanInfo span)
        {
            Point p = this.Owner.PointToClient(Cursor.Position);

            GridLayout2 lw = this.GetViewportLayout(true);

            int x = p.X;
            int y = p.Y;
            int rowPane = lw.FindRowOfCell(x, y);
            int columnPane = lw.FindColumnOfCell(x, y);

            if ((rowPane != -2) && (columnPane != -2))
            {
                SheetView sheetView = this.GetSheetView();
                if ((sheetView != null) && ((sheetView.RowCount > 0) && (sheetView.ColumnCount > 0)))
                {
                    rowBand = this.FindRowPaneSegment(rowPane, y);
                    columnSegment = this.FindColumnPaneSegment(columnPane, x);
                    if ((rowBand != null) && (columnSegment != null))
                    {
                        span = this.GetSpanRange(rowPane, columnPane, x, y);
                        if ((rowBand.Origin > -1) && (columnSegment.Index > -1))
                        {
                            // A span in mode 0 replaces the hit cell with the span's anchor cell
                            // and the span's full view rectangle. Any other span, or none, leaves
                            // the single cell under the pointer and its segment bounds.
                            if ((span != null) && (span.Mode == 0))
                            {
                                row = span.Level;
                                column = span.Depth;
                                left = span.ViewColumn;
                                top = span.ViewRow;
                                width = span.ViewColumnCount;
                                height = span.ViewRowCount;
                            }
                            else
                            {
                                row = rowBand.Origin;
                                column = columnSegment.Index;
                                left = columnSegment.Start;
                                top = rowBand.Start;
                                width = columnSegment.Width;
                                height = rowBand.Count;
                            }
                            return true;
                        }
                    }
                }
            }
            row = column = left = top = width = height = 0;
            rowBand = null;
            columnSegment = null;
            span = null;
            return false;
        }

        /// <summary>
        /// Records the cell under the cursor as the active comment cell. If the hit test fails, the
        /// previous activeCommentRow and activeCommentColumn stay unchanged.
        /// </summary>
        internal void SaveHitCell()
        {
            int row, column, left, top, width, height;
            BandRange rowBand;
            ColumnSegment columnSegment;
            CellSpanInfo span;
            if (this.TryHitTestCell(out row, out column, out left, out top, out width, out height, out rowBand, out columnSegment, out span))
            {
                activeCommentRow = row;
                activeCommentColumn = column;
            }
        }

        /// <summary>
        /// Handles a click on a cell whose type takes part in reserved mouse handling. It resolves
        /// the clicked cell, asks the cell type for an object, and dispatches on that object's
        /// type. Every return path clears owner.ReservedMouseSupport, so the reserved handling
        /// lasts for this one click only.
        /// </summary>
        private void HandleReservedMouseClick(IReservedMouseSupport mouseSupport, SheetView sheet, int rowPane, int columnPane, MouseEventArgs e)
        {
            RalraNo owner = this.spreadControl;
            // While the pending flag set by OnSelectionTimerTick is on, the click only clears the
            // flag and refreshes the view through the workbook's UI manager. The cell type is
            // never consulted in that case.
            if (owner.IsPrintingPending)
            {
                owner.IsPrintingPending = false;
                SpreadWinUIManager uiManager = ((WorkbookBase)owner.Workbook).WorkbookSet.UIManager as SpreadWinUIManager;
                if (uiManager != null)
                    uiManager.RefreshSpreadView(owner);
                owner.ReservedMouseSupport = null;
                return;
            }

            Point location = e.Location;

            int row, column;
            // GetCellRectangle3 already accounts for spans found by the pane hit test. The span
            // cache lookup below can still move the result to a span anchor: for example, a click
            // inside a merged block is redirected to the block's top-left cell and its rectangle.
            var rect = GetCellRectangle3(rowPane, columnPane, location.X, location.Y, out row, out column);

            CellLayout vv = GetSpanCache(rowPane, columnPane, false);

            if (vv != null)
            {
                CellSpanInfo vs = vv.GetSpan(row, column);
                if (vs != null)
                {
                    row = vs.Level;
                    column = vs.Depth;
                    rect = new Rectangle(vs.ViewColumn, vs.ViewRow, vs.ViewColumnCount, vs.ViewRowCount);
                }
            }

            // An empty rectangle means the point did not resolve to a cell, which includes the
            // row=column=0 fallback from GetCellRectangle3.
            if (rect.IsEmpty)
            {
                owner.ReservedMouseSupport = null;
                return;
            }

            // The cell type is consulted only when the clicked cell may be selected. It receives
            // the current modifier keys, the cell rectangle and the cell's value.
            var reservedObject = this.CanSelectRange(sheet, row, column, row, column)
                                     ? mouseSupport.GetReservedObject(e, Control.ModifierKeys, rect, sheet, row, column,
                                                             sheet.GetValue(row, column))
                                     : null;
            // A result that is the control itself counts the same as no result.
            if (reservedObject == null || ReferenceEquals(reservedObject, owner))
            {
                owner.ReservedMouseSupport = null;
                return;
            }
            // ProcessReservedObject may transform the object or return null. A null result ends
            // the click with nothing dispatched.
            reservedObject = mouseSupport.ProcessReservedObject(reservedObject);

            if (reservedObject != null)
            {
                var hyperlink = reservedObject as GrapeCity.Spreadsheet.Hyperlink;
                if (hyperlink != null)
                    OpenHyperlink(sheet, row, column, hyperlink);
                else if (reservedObject is GrapeCity.CalcEngine.IRichValue)
                    ShowRichValueDetailsAtCell(sheet, rowPane, columnPane, row, column, (GrapeCity.CalcEngine.IRichValue) reservedObject);
                else if (reservedObject is PivotFilterMenuState)
                    ShowPivotFilterMenu(sheet, rowPane, columnPane, row, column, rect, (PivotFilterMenuState) reservedObject);
                else
                {
                    var command = reservedObject as Command;
                    if (command != null)
                        owner.UndoManager.Execute(command);
                }
            }
            // Reached after dispatch, and also when the processed object was null.
            owner.ReservedMouseSupport = null;
        }

        /// <summary>
        /// Follows a hyperlink from the given cell. The link text starts as SubAddress and is
        /// replaced by NavigationAddress whenever Address is non-empty. Text beginning with '#' is
        /// treated as local. The HyperLinkClicked event is raised at most once, guarded by flag,
        /// and its handler may rewrite the link. A rewrite can move navigation between the external
        /// and local paths through the loop.
        /// </summary>
        internal void OpenHyperlink(SheetView sheetview, int row, int column, GrapeCity.Spreadsheet.Hyperlink link)
        {
            SpreadWorksheet2 worksheet = sheetview.Worksheet;
            RalraNo ralraNo = sheetview.RalraNo;
            bool flag = false;
            bool isLocal = true;
            string text = link.SubAddress;
            if (!string.IsNullOrEmpty(link.Address))
            {
                text = link.NavigationAddress;
                isLocal = !string.IsNullOrEmpty(text) && text[0] == '#';
            }
            // Each pass handles one path. A continue switches paths after a rewrite. Because flag
            // is already set by then, the event is not raised a second time.
            while (true)
            {
                // External path: the text is opened through the shell, so the system's registered
                // handler decides how a URL or file path is opened.
                if (!isLocal)
                {
                    if (!flag)
                    {
                        flag = true;
                        HyperLinkClickedEventArgs hyperLinkClickedEventArgs = ralraNo.RaiseHyperLinkClicked(this, null, row, column, 0, text);
                        if (text != hyperLinkClickedEventArgs.Link)
                        {
                            text = hyperLinkClickedEventArgs.Link;
                            if (string.IsNullOrEmpty(text))
                                return;

                            if (text[0] == '#' || text.StartsWith("spread://", StringComparison.OrdinalIgnoreCase))
                            {
                                isLocal = true;
                                continue;
                            }
                        }
                    }
                    // An unchanged or still-external link is marked visited before launch. Any
                    // exception from starting the process is swallowed, so a bad target does not
                    // surface to the user.
                    if (!string.IsNullOrEmpty(text))
                    {
                        worksheet.VisitHyperlink(row, column);
                        try
                        {
                            ProcessStartInfo startInfo = new ProcessStartInfo(text);
                            startInfo.UseShellExecute = true;
                            System.Diagnostics.Process.Start(startInfo);
                        }
                        catch
                        {
                        }
                    }
                    return;
                }

                // Local path: an empty sub-address ends navigation without raising the event.
                if (string.IsNullOrEmpty(text))
                    return;

                if (!flag)
                {
                    flag = true;
                    HyperLinkClickedEventArgs hyperLinkClickedEventArgs2 = ralraNo.RaiseHyperLinkClicked(this, null, row, column, 0,
                                                                                          text);
                    if (text != hyperLinkClickedEventArgs2.Link)
                    {
                        text = hyperLinkClickedEventArgs2.Link;
                        if (string.IsNullOrEmpty(text))
                            return;

                        if (text[0] != '#' && !text.StartsWith("spread://", StringComparison.OrdinalIgnoreCase))
                        {
                            isLocal = false;
                            continue;
                        }
                    }
                }
                break;
            }

            if (text[0] == '#')
            {
                if (text.Length == 1)
                    return;
                text = text.Substring(1);
            }
            IWorksheet worksheet2;
            Reference[] array;
            // Resolves the text against the source worksheet into a target sheet and zero or more
            // references. The target sheet is activated even when no references come back.
            GrapeCity.Spreadsheet.UI.UIHelper.GetHyperlinkTarget(worksheet, row, column, text, out worksheet2, out array);
            if (worksheet2 != null)
            {
                worksheet2.Activate();
                if (array != null && array.Length != 0)
                {
                    SpreadWorksheet2 worksheet3 = (SpreadWorksheet2) worksheet2;
                    SheetView sheetView = worksheet3.SheetView;
                    bool selectable = true;
                    // Each reference that lies in a merged area is widened to the whole merged
                    // cell, and the result is written back into the array. If any reference cannot
                    // be selected, nothing is selected at all.
                    for (int i = 0; i < array.Length; i++)
                    {
                        Reference reference = array[i];
                        Reference reference2;
                        if (worksheet3.Layout.FindMergedCell(reference.Row, reference.Column, reference.Row2, reference.Column2,
                                                      out reference2))
                        {
                            reference = (array[i] = reference2);
                        }
                        if (!this.CanSelectRange(sheetView, reference.Row, reference.Column, reference.Row2, reference.Column2))
                        {
                            selectable = false;
                            break;
                        }
                    }
                    if (selectable)
                    {
                        worksheet2.Range(array).Select();
                        Reference reference3 = array[0];
                        var selectionModel = sheetView.SelectionModel;
                        if (selectionModel != null)
                        {
                            // The anchor goes to the first reference. Row or column -1 stands for
                            // a whole column or row and is mapped to index 0.
                            selectionModel.SetAnchor(reference3.Row == -1 ? 0 : reference3.Row,
                                                     reference3.Column == -1 ? 0 : reference3.Column);
                        }
                        // Scrolls the active cell into view, then raises one SelectionChanged per
                        // selected reference.
                        ralraNo.ActiveView.ShowActiveCell(VerticalPosition.Nearest, HorizontalPosition.Nearest);
                        for (int j = 0; j < array.Length; j++)
                        {
                            this.Owner.RaiseSelectionChanged(this, new FarPoint.Win.Spread.Model.CellRange(array[j]));
                        }
                    }
                }
            }
            // The source cell is marked visited here only when both row and column are greater
            // than zero.
            if (row > 0 && column > 0)
            {
                worksheet.VisitHyperlink(row, column);
            }
        }

        /// <summary>
        /// Same span-aware lookup as TryHitTestCell, but for an explicit client point and without
        /// the cursor or sheet-size checks. Returns the cell bounds, or Rectangle.Empty with row
        /// and column set to 0 when no valid row segment and column segment are found.
        /// </summary>
        internal Rectangle GetCellRectangle3(int rowPane, int columnPane, int x, int y, out int row, out int column)
        {
            GridLayout2 lw = this.GetViewportLayout(true);
            if (lw != null)
            {
                BandRange wf = this.FindRowPaneSegment(rowPane, y);
                ColumnSegment vf = this.FindColumnPaneSegment(columnPane, x);
                if ((wf != null) && ((vf != null) && ((wf.Origin > -1) && (vf.Index > -1))))
                {
                    int left;
                    int top;
                    int width;
                    int height;
                    CellSpanInfo vs = this.GetSpanRange(rowPane, columnPane, x, y);
                    if ((vs != null) && (vs.Mode == 0))
                    {
                        row = vs.Level;
                        column = vs.Depth;
                        left = vs.ViewColumn;
                        top = vs.ViewRow;
                        width = vs.ViewColumnCount;
                        height = vs.ViewRowCount;
                    }
                    else
                    {
                        row = wf.Origin;
                        column = vf.Index;
                        left = vf.Start;
                        top = wf.Start;
                        width = vf.Width;
                        height = wf.Count;
                    }
                    return new Rectangle(left, top, width, height);

                }
            }
            row = column = 0;
            return Rectangle.Empty;
        }

        /// <summary>
        /// Builds a view over the range from (row, column) to (row2, column2) that takes on the
        /// active view's state through CopyStateTo. It then turns off all interactive chrome, so
        /// the result suits rendering the range, for example to a bitmap. The attribute hides this
        /// constructor from IntelliSense.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public SpreadView(SheetView sheetView, int row, int column, int row2, int column2, GrapeCity.Spreadsheet.WorksheetSubType paintingIncludedAreas)
            : this(sheetView.RalraNo, true, sheetView)
        {
            var owner = sheetView.RalraNo.ActiveView;
            owner.CopyStateTo(this);
            lastTopRowIndex = row;
            lastLeftColumnIndex = column;
            lastRowIndex = row2;
            currentColumnIndex = column2;
            worksheetSubType = paintingIncludedAreas;
            lastZoomFactor = 1.0f;

            // The clip bounds are a square of MaxBitmapDimension on each side, so painting is
            // limited to that area.
            clipBounds = new Rectangle(0, 0, MaxBitmapDimension, MaxBitmapDimension);            
            dragFillArmed = false;

            // Scroll bars, split boxes, the tab strip and outlines are forced off after the copy,
            // overriding whatever the active view had.
            horizontalScrollBarPolicy = ScrollBarPolicy.Never;
            scrollBarPolicy = ScrollBarPolicy.Never;
            columnSplitBoxPolicy = splitBoxPolicy = SplitBoxPolicy.Never;
            tabStripPolicy = FarPoint.Win.Spread.TabStripPolicy.Never;

            ShowOutline = RowCol.None;
        }

        #region copy
        /// <summary>
        /// Copies view settings into tpt. Renderers, scroll bar objects, the action map, skin and
        /// similar objects are shared by reference. sharedState, the custom fill series and the
        /// sheet view collection are created fresh for tpt, so per-view state is not shared.
        /// </summary>
        internal void CopyStateTo(SpreadView tpt)
        {
            // shared obj references ( ie copy the refs )

            tpt.defaultNoteRenderer = defaultNoteRenderer;
            tpt.errorIconRenderer = errorIconRenderer;
            tpt.customGroupBarText = customGroupBarText;
            tpt.interfaceRenderer = interfaceRenderer;
            tpt.suppressNoteText = suppressNoteText;
            tpt.selectionRenderer = selectionRenderer;
            tpt.horizontalScrollBars = horizontalScrollBars;
            tpt.verticalScrollBars = verticalScrollBars;
            tpt.verticalScrollMode = verticalScrollMode;
            tpt.horizontalScrollMode = horizontalScrollMode;
            tpt.focusIndicatorRenderer = defaultFocusIndicatorRenderer;
            tpt.fallbackFocusIndicatorRenderer = fallbackFocusIndicatorRenderer;
            tpt.spareFocusIndicatorRenderer = spareFocusIndicatorRenderer;

            // A new Hashtable keeps tpt's shared state independent of this view.
            tpt.sharedState = new Hashtable();
            tpt.horizontalScrollBarPolicy = horizontalScrollBarPolicy;
            tpt.scrollBarPolicy = scrollBarPolicy;
            tpt.trackPolicy = trackPolicy;
            tpt.scrollTip = scrollTip;
            tpt.scrollBarMaxAlign = scrollBarMaxAlign;
            tpt.clampToColumnCount = clampToColumnCount;
            tpt.anchorCell = anchorCell;
            tpt.tabPlacement = tabPlacement;
            tpt.tabStripPolicy = tabStripPolicy;
            tpt.spreadControl.Workbook.SheetTabRatio = spreadControl.Workbook.SheetTabRatio;
            tpt.columnSplitBoxPolicy = columnSplitBoxPolicy;
            tpt.columnSplitBoxAlignment = columnSplitBoxAlignment;
            tpt.splitBoxPolicy = splitBoxPolicy;
            tpt.splitBoxAlignment = splitBoxAlignment;
            // Input maps are rebuilt on tpt first, and the action map is then assigned from this
            // view.
            tpt.InitializeInputMaps(true);

            tpt.actionMap = actionMap;
            SetCellOverflow(allowCellOverflow);
            tpt.isVirtualRowMode = isVirtualRowMode;
            tpt.allowEditOverflow = allowEditOverflow;
            tpt.dragFillMode = dragFillMode; ;
            tpt.cellSpanPolicy = cellSpanPolicy;
            // The fill series list is created new and bound to tpt, not shared.
            tpt.customFillSeries = new CustomFillSeriesList(tpt);

            tpt.dragFillIsReverse = dragFillIsReverse;
            tpt.allowDragDrop = allowDragDrop;
            tpt.allowDragFill = allowDragFill;

            tpt.dragFillArmed = dragFillArmed;
            tpt.activeDragFill = activeDragFill;

            tpt.allowUserFormulas = allowUserFormulas;
            tpt.autoClipboard = autoClipboard;
            tpt.borderCollapseMode = borderCollapseMode;
            tpt.drawModes = drawModes;
            tpt.showNoteIndicators = showNoteIndicators;
            tpt.clipboardOptions = clipboardOptions;
            tpt.editModePermanent = editModePermanent;
            tpt.isSelectAllOnEdit = isSelectAllOnEdit;
            tpt.allowRowResize = allowRowResize;
            tpt.allowColumnResize = allowColumnResize;
            tpt.blockOptions = blockOptions;
            tpt.defaultVisualStyles = defaultVisualStyles;
            tpt.autoImeEnabled = autoImeEnabled;
            tpt.allowColumnDrag = allowColumnDrag;
            tpt.clipboardPasteToFill = clipboardPasteToFill;

            tpt.textTipPolicy = textTipPolicy;
            tpt.tipDelayMs = tipDelayMs;
            // Tip appearance values are copied one by one into tpt's existing appearance object,
            // not by replacing that object.
            tpt.tipAppearance.Font = tipAppearance.Font;
            tpt.tipAppearance.BackColor = tipAppearance.BackColor;
            tpt.tipAppearance.ForeColor = tipAppearance.ForeColor;

            tpt.dragLimitRow = dragLimitRow;
            tpt.activeFocusIndex = activeFocusIndex;
            tpt.horizontalZoom = horizontalZoom;
            tpt.selectionColumnCount = selectionColumnCount;
            tpt.columnSelectionRowSpan = columnSelectionRowSpan;
            tpt.columnSelectionColumnSpan = columnSelectionColumnSpan;
            tpt.selectionRowSpan = selectionRowSpan;
            tpt.selectionColumnSpan = selectionColumnSpan;

            tpt.pressedButton = pressedButton;
            // The sheet view collection is new and owned by tpt. The cell type registry, by
            // contrast, is shared between the two root workbooks.
            tpt.sheetViews = new SheetViewCollection(spreadControl, tpt);
            tpt.InputState = InputState;
            tpt.GetRootWorkbook().CellTypeRegistry = this.GetRootWorkbook().CellTypeRegistry;
            tpt.horizontalScrollBarHeightSetting = horizontalScrollBarHeightSetting;
            tpt.verticalScrollBarWidthSetting = verticalScrollBarWidthSetting;
            tpt.verticalScrollSteps = verticalScrollSteps;
            tpt.horizontalScrollSteps = horizontalScrollSteps;
            tpt.allowUserZoom = allowUserZoom;

            // other primatives
            tpt.activeSheetIndex = activeSheetIndex;
            tpt.allowColumnMove = allowColumnMove;
            tpt.columnGroupBar = columnGroupBar;
            tpt.allowRowMove = allowRowMove;
            tpt.columnIndicatorActive = columnIndicatorActive;
            tpt.drawMoveMarkers = drawMoveMarkers;
            tpt.clickedViewColumn = clickedViewColumn;
            tpt.anchorRow = anchorRow;
            tpt.columnSpanSelectionEnabled = columnSpanSelectionEnabled;
            tpt.isExtendingSelection = isExtendingSelection;
            tpt.columnViewportCount = columnViewportCount;
            tpt.allowUndo = allowUndo;
            tpt.IsMouseTracking = IsMouseTracking;
            tpt.allowSheetMove = allowSheetMove;

            tpt.fillRenderer = fillRenderer;
            tpt.skin = skin;

            tpt.autoAdvanceFlag = autoAdvanceFlag;
            tpt.autoFitColumnOptions = autoFitColumnOptions;
            tpt.autoFitRowOptions = autoFitRowOptions;
        }

        /// <summary>
        /// HasSheetView and IsSheetViewMissing are exact complements, both based on whether
        /// lastSheetView is null.
        /// </summary>
        internal bool HasSheetView()
        {
            return (lastSheetView != null);
        }

        internal bool IsSheetViewMissing()
        {
            return (lastSheetView == null);
        }
        #endregion

        /// <summary>
        /// Runs when the selection timer fires. It stops the control's refresh timer, sets
        /// IsPrintingPending (which makes the next reserved click be consumed) and applies the
        /// shared cursor.
        /// </summary>
        private void OnSelectionTimerTick(object sender, EventArgs e)
        {
            var owner = spreadControl;
            owner.StopRefreshTimer();
            owner.IsPrintingPending = true;
            owner.Cursor = owner.ActiveView.GetSharedCursor();
            // Selection work happens only while the left mouse button is still held. A focusable
            // view starts cell selecting unless it already is. A non-focusable view is only marked
            // focusable on this tick.
            if ((Control.MouseButtons & MouseButtons.Left) != 0)
                if (this.isFocusable)
                {
                    if (!this.cellSelecting)
                    {
                        this.StartCellSelecting(owner.CurrentRowIndex, owner.printPageIndex, owner.CurrentColumnIndex, owner.RowCount);
                    }
                }
                else
                {
                    this.isFocusable = true;
                }
        }

        /// <summary>
        /// Passes row/rowOffset to FindRowAtOffset and column/columnOffset to FindColumnAtOffset,
        /// updating all four by reference. The parameter order is column first, unlike the order of
        /// the calls.
        /// </summary>
        internal void NormalizeRangeBounds(ref int column, ref int columnOffset, ref int row, ref int rowOffset)
        {
            this.FindRowAtOffset(ref row, ref rowOffset);
            this.FindColumnAtOffset(ref column, ref columnOffset);
        }

        /// <summary>
        /// Drag fill is allowed only when a sheet view exists, its operation mode is not ReadOnly,
        /// drag fill is enabled, and the view is not in touch mode.
        /// </summary>
        internal bool CanDragFill()
        {
            var view = GetSheetView();
            if (view != null && view.OperationModeInternal != OperationMode.ReadOnly && allowDragFillInternal && !IsTouchStatus)
                return true;
            return false;
        }

        #region formula
        /// <summary>
        /// Returns false only for text that starts with a formula start character, is longer than
        /// one character, and that FormulaTextBox.IsFormulaForWorksheet rejects for the editing
        /// sheet.
        /// </summary>
        private bool IsFormulaInput(string text) // return true to indicate the normal behavior should be followed
        {
            // Empty text, or text not starting with a formula start character, counts as normal
            // input and returns true.
            if (!string.IsNullOrEmpty(text) && Array.IndexOf(FormulaTextBox.formulaStartChars, text[0]) >= 0)
            {
                // A lone start character such as "=" returns true without calling the worksheet
                // check.
                if (text.Length == 1)
                {
                    return true;
                }
                else if (FormulaTextBox.IsFormulaForWorksheet(EditingSheetView.Worksheet, EditingControl, text, true))
                    return true;
                else
                    return false;
            }
            return true;
        }
        #endregion

        #region MagicTip
        /// <summary>
        /// Shows a tooltip for the previous and next sheet buttons of the tab strip, and only while
        /// the default skin is active. The tooltip is placed at the mouse X and at the bottom edge
        /// of the button's hit rectangle.
        /// </summary>
        private void OnTabStripMouseDown(TabButtonHitArea hitArea, MouseEventArgs e)
        {
            var owner = spreadControl;
            TabStripButton button = hitArea.FarPointButton;
            if (owner.ActiveSkin == owner.DefaultSkin)
            {
                if (button == TabStripButton.Previous || button == TabStripButton.Next)
                {
                    int y = hitArea.RectY + hitArea.RectHeight;
                    RichText c = GetTabStripTooltip(button);

                    ShowToolTip(0, 0, -1, -1, null, null, new Point(e.X, y),
                        -1, c);
                }
            }
        }

		/// <summary>
		/// Returns null for buttons other than previous and next. A custom tooltip registered on
		/// the control takes priority: a string is wrapped in RichText, a RichText is returned as
		/// is, and any other type gives null. The resource string is used only when no custom
		/// tooltip is found.
		/// </summary>
		private RichText GetTabStripTooltip(TabStripButton button)
		{
            SpreadToolTip tooltip;
		    string defaultText;
            if (button == TabStripButton.Previous)
            {
                tooltip = SpreadToolTip.TabStripPreviousSheet;
                defaultText = "RalraNo.TabStrip.PrevButtonTooltip";
            }
            else if(button == TabStripButton.Next)
            {
                    tooltip = SpreadToolTip.TabStripNextSheet;
                    defaultText = "RalraNo.TabStrip.NextButtonTooltip";
            }
            else
            {
                return null;
            }

            object result;
            if (this.spreadControl.TryGetToolTip(tooltip, out result))
            {
                var text = result as string;
                if (text != null)
                    return new RichText(text);

                var richText = result as RichText;
                if (richText != null)
                    return richText;

                return null;
            }
            // Resource text is parsed as rich text, while a custom string is wrapped as plain
            // text.
            return RichText.Parse(SpreadResources.ResourceStrings2.GetString(defaultText));
        }
        #endregion

        #region threaded comment
        /// <summary>
        /// Shows the threaded comment.
        /// </summary>
        public void ShowCommentThreaded()
        {
            GrapeCity.Spreadsheet.ThreadedComment comment = (GrapeCity.Spreadsheet.ThreadedComment)GetSheetView().AsWorksheet().ActiveCell.CommentThreaded;
            this.ShowCommentPopup(this.GetActiveRowPaneIndex(), this.GetActiveColumnPaneIndex(), comment.Row, comment.Column, comment, false, false,false,false );
        }
        #endregion

        #region context menu
        /// <summary>
        /// Chooses which context menu to show. In flatten-style mode with the enhanced shape
        /// engine, selected drawing objects decide first: exactly one selected chart, or a group
        /// with a selected chart item, gives Chart, and any other selection gives None. Otherwise
        /// the view state checks at the end run in order, and the first match wins.
        /// </summary>
        internal ContextMenuType GetContextMenuType(int row, int column)
        {
            // Without a sheet view this branch returns General at once, before the view state
            // checks.
            if (spreadControl.Workbook.IsFlattenStyleMode() && spreadControl.Features.EnhancedShapeEngine)
            {
                var view = this.GetSheetView();
                if (view == null)
                    return ContextMenuType.General;

                GrapeCity.Spreadsheet.Worksheet ws = view.Worksheet;
                if (ws.IsDrawingObjectAvailable())
                {
                    if (ws.Drawing.SelectedDrawingObjectCount > 0)
                    {
                        if (ws.Drawing.SelectedDrawingObjectCount == 1)
                        {
                            IShape shape = ws.Drawing.SelectedDrawingObjects[0];
                            var type = shape.Type;
                            if (type == GrapeCity.Spreadsheet.Drawing.ShapeType.Chart)
                                return ContextMenuType.Chart;
                            if (type == GrapeCity.Spreadsheet.Drawing.ShapeType.GroupShape)
                            {
                                GrapeCity.Spreadsheet.Drawing.IGroupShape group = (GrapeCity.Spreadsheet.Drawing.IGroupShape) shape;
                                for (int i = 0; i < group.GroupItems.Count; i++)
                                {
                                    if (group.GroupItems[i].Selected && group.GroupItems[i].Type == GrapeCity.Spreadsheet.Drawing.ShapeType.Chart)
                                        return ContextMenuType.Chart;
                                }
                            }
                        }
                        return ContextMenuType.None;
                    }
                    
                    // With no drawing object selected, a locked sheet and the feature enabled, a
                    // right-click on an annotation hit at the cell suppresses the menu.
                    if (!IsSheetUnlockedFor(ws, WorksheetLocks.Objects) && spreadControl.FeatureSet.EnhancedShapeEngine)
                    {
                        var hr = spreadControl.AnnotationHandler.HitTestAt(this, FindRowViewportAt(column), FindColumnViewportAt(row), ws, row, column);
                        if (hr.Target != null)
                            return ContextMenuType.None;
                    }
                }
            }
            // An active windowless object outranks every header or viewport state below it.
            if (spreadControl.ActiveWindowlessObject != null) return ContextMenuType.Shape; 
            if (this.isFilterHovered) return ContextMenuType.Viewport;
            if (this.IsRowResizing) return ContextMenuType.RowHeader;
            if (this.isInitialized) return ContextMenuType.ColumnHeader;
            if (this.invalidateVertical) return ContextMenuType.ColumnFooter;
            if (this.isCornerHovered) return ContextMenuType.Corner;
            return ContextMenuType.General;
        }
		#endregion

        /// <summary>
        /// Shows the menu at the mouse point and moves it so it stays inside the screen's working
        /// area.
        /// </summary>
        internal void ShowContextMenuAt(ContextMenuStrip menu, MouseEventArgs e)
        {
            Point point = spreadControl.PointToScreen(e.Location);
            
            int x = e.X;
            int y = e.Y;
            
            Rectangle display = Screen.GetWorkingArea(spreadControl);
            Size size = menu.PreferredSize;
            // If the menu would pass the right edge, it opens to the left of the point: with a
            // width of 200, x moves back by 200.
            if ((point.X + size.Width) > display.Right)
                x -= size.Width;

            // If the menu would pass the bottom edge, it opens above the point when there is room:
            // y=300 with a height of 250 gives y=50. Otherwise it is pinned to the bottom of the
            // working area or to 0, depending on which half y falls in.
            if ((point.Y + size.Height) > display.Bottom)
            {
                if (y >= size.Height)
                    y -= size.Height;
                else if (y <= display.Top + (display.Height/2))
                    y = display.Bottom - size.Height;
                else
                    y = 0;
            }

            menu.Show(spreadControl, x, y);
        }

        /// <summary>
        /// Packs the source and target sheets, row and column bounds and offsets into a
        /// SheetSelectionState that records this view as Owner13.
        /// </summary>
        internal void ShowCommentPopup(GrapeCity.Spreadsheet.Worksheet sourceSheet, GrapeCity.Spreadsheet.Worksheet targetSheet, int startRow, int endRow, int rowOffset, int columnOffset, int startColumn, int endColumn)
        {
            var data = new SheetSelectionState();
            data.SourceSheet = sourceSheet;
            data.TargetSheet = targetSheet;
            data.StartRow = startRow;
            data.EndRow = endRow;
            data.StartColumn = startColumn;
            data.EndColumn = endColumn;
            data.RowOffset = rowOffset;
            data.ColumnOffset = columnOffset;
            data.Owner13 = this;
            // A cell being commented on takes precedence over a cell whose comment is only
            // showing, and the boolean tells InvalidateOverlappingRanges which one it is. If both
            // are empty, nothing is invalidated.
            if (!this._commentingCell.IsEmpty)
                this.InvalidateOverlappingRanges(true, _commentingCell, ref data);
            else if (!this._showingCommentCell.IsEmpty)
                this.InvalidateOverlappingRanges(false, _showingCommentCell, ref data);
        }
        
    }
}
