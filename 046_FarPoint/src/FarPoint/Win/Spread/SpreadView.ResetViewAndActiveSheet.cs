/*
 * Resets, re-targets and scrolls a spreadsheet view. ResetView returns the view to its defaults,
 * removes extra sheets and keeps or recreates the first one. Switching sheets goes through
 * ActiveSheetIndex or SetActiveSheet into TryActivateSheet, which checks and cleans up, and then
 * RefreshActiveSheet, which resyncs the cached frozen counts, active cell and formula editor.
 * GetSheetView and the Find helpers choose the current shown sheet: they search forward from the
 * active index, then backward. Two ArrayLists, hiddenRows for precedents and columnFilterList for
 * dependents, hold the trace arrows, and each change to them notifies the calculation engine.
 * Sheet view models are detached before the active sheet changes and attached again afterwards, so
 * callers must keep that pairing.
 */
namespace FarPoint.Win.Spread
{
    using FarPoint.Win;
    using FarPoint.Win.DPISupporting;
    using FarPoint.Win.Spread.Chart;
    using FarPoint.Win.Spread.DrawingSpace;
    using GrapeCity.Spreadsheet;
    using GrapeCity.Spreadsheet.Drawing;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Runtime.Serialization;
    using System.Windows.Forms;

    public partial class SpreadView : ISerializable, IDisposable, global::IPageLayoutMetrics
    {
        /// <summary>
        /// Puts the view back into its default state. recreateFirstSheet keeps or creates one first
        /// sheet, resetInputMaps rebuilds the input maps, and resetAll also restores split boxes,
        /// move and drag flags and the tab strip. Edits are cancelled and sheet view models
        /// detached before any sheet is removed. Models are attached again and ResetLayout runs
        /// only after every setting has been rebuilt.
        /// </summary>
        internal void ResetView(bool recreateFirstSheet, bool resetInputMaps, bool resetAll = true)
        {
            this.lastKeyChar = '\0';
            // Scrolling stays suppressed for the whole reset and is turned back on near the end,
            // just before the models are attached again.
            this.isScrollingSuppressed = true;
            this.customGroupBarText = null;
            this.HideChartIndicator();
            // The assignment is repeated until the IsModelessFormShowing getter reports false,
            // rather than relying on a single assignment.
            while (this.IsModelessFormShowing)
            {
                this.IsModelessFormShowing = false;
            }
            IsUICopySelecting = 0;
            if (this.Sheets.Count > 0)
            {
                // CloseModelessForms is called on the first sheet only.
                this.Sheets[0].CloseModelessForms();
            }
            // Cancel rather than Stop, so pending cell text is discarded instead of being
            // committed into sheets that may be removed below.
            if (this.EditMode)
            {
                this.CancelCellEditing();
            }
            if (this.FilterBarEditMode)
            {
                this.CancelFilterBarEditing();
            }
            this.ResetMouseState();
            // Detached before the sheet collection changes. The matching AttachSheetViewModels
            // call comes after the rest of the state is rebuilt.
            this.DetachSheetViewModels();
            this.frozenRowCount = 0;
            this.frozenColumnCount = 0;
            this.frozenTrailingRowCount = 0;
            this.frozenTrailingColumnCount = 0;
            this.lastHorizontalSheet = null;
            this.lastVerticalSheet = null;
            this.cachedActiveRow = 0;
            this.cachedActiveColumn = 0;
            this.sharedState.Clear();
            anchorCell = RowCol.Both;
            this.ResetCommentState(true, true, true);
            // The bounds check protects the indexer. The active sheet's drawing viewport is reset
            // to the origin and its notes go back to pane 0 before the sheets change.
            if ((this.activeSheet > -1) && (this.activeSheet < this.Sheets.Count))
            {
                this.Sheets[this.activeSheet].DrawingContainer.UpdateViewport(this, 0, 0, false, false);
                this.Sheets[this.activeSheet].NotesContainer.RowPane = 0;
                this.Sheets[this.activeSheet].NotesContainer.ColumnPane = 0;
            }
            this.TitleInfo.Initialize(false);
            int count = this.sheetViews.Count;
            // Sheets are removed unless the only sheet left is the one to keep. With recreate=true
            // and resetAll=true, a count of 1 skips removal, while a count of 3 removes sheets 1
            // and 2. With recreate=true and resetAll=false, every sheet is a candidate, and the
            // branch below then reuses or recreates the first sheet.
            if (!recreateFirstSheet || ((resetAll && (count > 1)) || (!resetAll && (count > 0))))
            {
                // The loop walks a snapshot because RemoveSheetCore changes the live collection.
                // Each sheet's index is looked up again with IndexOf, since earlier removals shift
                // positions.
                SheetView[] destinationArray = new SheetView[count];
                this.sheetViews.CopyTo(destinationArray, 0);
                int startIndex = (recreateFirstSheet && resetAll) ? 1 : 0;
                // In design mode every sheet, including the first, is considered for removal.
                if ((this.Owner.Site != null) && this.Owner.Site.DesignMode)
                {
                    startIndex = 0;
                }
                for (int j = startIndex; j < destinationArray.Length; j++)
                {
                    // Sheets for which IsLicenseExpired returns true are left in the collection.
                    if (!global::MessageBoxHelper.IsLicenseExpired(destinationArray[j]))
                    {
                        int index = this.sheetViews.IndexOf(destinationArray[j]);
                        this.sheetViews.RemoveSheetCore(index, false, true, false);
                    }
                }
            }
            // The active index is set to 0 before the first sheet is reused or recreated.
            this.activeSheet = 0;
            if (recreateFirstSheet)
            {
                if (this.sheetViews.Count > 0)
                {
                    global::SpreadWorksheet2 worksheet = this.sheetViews[0].Worksheet;
                    // The existing worksheet is kept only if it belongs, by reference, to the
                    // control's current Workbook. Otherwise a new worksheet with the same sheet
                    // name is created in that workbook and swapped in.
                    worksheet = ((object)worksheet.WorkbookImpl == (object)this.spreadControl.Workbook) ? worksheet : global::WorksheetFactory.CreateWorksheetInBook(this.spreadControl.Workbook, this.sheetViews[0].SheetName);
                    this.sheetViews[0].ReplaceWorksheet(worksheet);
                }
                else
                {
                    // No sheet survived, so a new sheet view is built from the control's named
                    // styles and inserted at index 0. Legacy behaviours are applied to it and
                    // renaming is enabled.
                    SheetView item = this.spreadControl.CreateSheetView(this.spreadControl.NamedStyles);
                    this.Sheets.InsertSheetCore(0, item, true);
                    item.ApplyLegacyBehaviors(this.spreadControl.LegacyBehaviors, true);
                    item.renameEnabled = true;
                }
            }
            this.leftTab = 0;
            this.interfaceRenderer = null;
            this.selectionRenderer = null;
            // New scroll bar instances replace the old ones. Their visual styles come from Owner,
            // or Auto when there is no owner.
            this.HorizontalScrollBar = new SpreadHScrollBar();
            this.VerticalScrollBar = new SpreadVScrollBar();
            this.VerticalScrollbarMode = VerticalScrollMode.Row;
            this.HorizontalScrollbarMode = HorizontalScrollMode.Column;
            this.HorizontalScrollBar.VisualStyles = (this.Owner == null) ? VisualStyles.Auto : this.Owner.VisualStyles;
            this.VerticalScrollBar.VisualStyles = (this.Owner == null) ? VisualStyles.Auto : this.Owner.VisualStyles;
            this.specialTabImage = null;
            this.defaultNoteRenderer = new DefaultNoteIndicatorRenderer();
            this.errorIconRenderer = new DefaultErrorIconRenderer();
            this.StopPaintTimer();
            this.fallbackFocusIndicatorRenderer = new DefaultFocusIndicatorRenderer(2);
            this.spareFocusIndicatorRenderer = new DefaultFocusIndicatorRenderer(2);
            this.horizontalScrollBarPolicy = ScrollBarPolicy.Always;
            this.scrollBarPolicy = ScrollBarPolicy.Always;
            this.trackPolicy = FarPoint.Win.Spread.ScrollBarTrackPolicy.Off;
            this.scrollTip = FarPoint.Win.Spread.ScrollTipPolicy.Off;
            this.scrollBarMaxAlign = true;
            this.clampToColumnCount = true;
            this.tabPlacement = FarPoint.Win.Spread.TabStripPlacement.WithHorizontalScrollBar;
            this.tabStripPolicy = FarPoint.Win.Spread.TabStripPolicy.AsNeeded;
            // Print scale and the workbook's sheet tab ratio are both reset to 0.5.
            this.printScale = 0.5;
            if (this.spreadControl != null)
            {
                this.spreadControl.Workbook.SheetTabRatio = 0.5;
            }
            if (resetInputMaps)
            {
                this.InitializeInputMaps(true);
            }
            this.parentView = null;
            // The default action map depends on two control features. With no control, rich
            // clipboard support and Excel shortcuts are both treated as off.
            bool noRichClipboard = (this.spreadControl == null) || !this.spreadControl.Features.RichClipboard;
            bool useExcelShortcuts = (this.spreadControl != null) && this.spreadControl.UsesExcelKeyboardShortcuts;
            this.actionMap = CreateDefaultActionMap(useExcelShortcuts, noRichClipboard);
            this.dragFillMode = DragFillMode.ControlCopy;
            this.customFillSeries.Reset();
            this.dragFillIsReverse = false;
            this.cellSpanPolicy = FarPoint.Win.Spread.CellSpanSelectionPolicy.Default;
            // When resetAll is false, every setting in this block keeps its current value.
            if (resetAll)
            {
                this.allowEditOverflow = false;
                this.columnSplitBoxPolicy = SplitBoxPolicy.Always;
                this.columnSplitBoxAlignment = SplitBoxAlignment.Leading;
                this.splitBoxPolicy = SplitBoxPolicy.Always;
                this.splitBoxAlignment = SplitBoxAlignment.Leading;
                this.SetCellOverflow(false);
                this.scaleMode = ScaleMode.None;
                // Each chained assignment sets both named fields to the same value.
                this.allowColumnMove = this.columnGroupBar = false;
                this.allowRowMove = this.columnIndicatorActive = false;
                this.drawMoveMarkers = true;
                this.columnSpanSelectionEnabled = this.isExtendingSelection = false;
                allowUndo = true;
                this.allowSheetMove = false;
                this.allowColumnDrag = true;
            }
            this.autoImeEnabled = true;
            this.allowDragDrop = false;
            this.allowDragFill = false;
            this.dragFillArmed = true;
            this.activeDragFill = null;
            this.allowUserFormulas = false;
            this.autoClipboard = true;
            if (this.borderCollapseMode == FarPoint.Win.Spread.BorderCollapse.Separate)
            {
                this.borderCollapseMode = FarPoint.Win.Spread.BorderCollapse.Separate;
            }
            this.drawModes = ButtonDrawModes.Always;
            this.showNoteIndicators = true;
            this.clipboardOptions = FarPoint.Win.Spread.ClipboardOptions.AllHeaders;
            this.editModePermanent = false;
            this.isSelectAllOnEdit = false;
            this.allowRowResize = true;
            this.allowColumnResize = true;
            this.blockOptions = FarPoint.Win.Spread.SelectionBlockOptions.Cells | FarPoint.Win.Spread.SelectionBlockOptions.Rows | FarPoint.Win.Spread.SelectionBlockOptions.Columns | FarPoint.Win.Spread.SelectionBlockOptions.Sheet;
            this.autoAdvanceFlag = false;
            this.isVirtualRowMode = false;
            this.autoFitColumnOptions = PreferredSizeColumnOptions.ExcludeSpans;
            this.autoFitRowOptions = PreferredSizeRowOptions.ExcludeSpans;
            this.defaultVisualStyles = VisualStyles.Auto;
            // The chained assignment sets both clickedViewColumn and anchorRow to -1.
            this.clickedViewColumn = this.anchorRow = -1;
            this.focusIndicatorRenderer = defaultFocusIndicatorRenderer;
            // Each per-scale bitmap manager is disposed before the dictionary is cleared, because
            // clearing alone would only drop the references.
            foreach (KeyValuePair<int, MultiScalingBitmapManager> pair in this.bitmapsByScale)
            {
                pair.Value.Dispose();
            }
            this.bitmapsByScale.Clear();
            // Both the viewport count and the pane width go back to 1.
            this.columnViewportCount = this.columnPaneWidth = 1;
            this.suspendAnimations = false;
            // The undo manager is kept when parentView2 is set and dropped only for a view without
            // one.
            if (this.parentView2 == null)
            {
                this.undoManager = null;
            }
            this.IsMouseTracking = false;
            this.clipboardPasteToFill = false;
            this.textTipPolicy = FarPoint.Win.Spread.TextTipPolicy.Off;
            this.tipDelayMs = 500;
            this.tipAppearance.Font = Control.DefaultFont;
            this.tipAppearance.BackColor = SystemColors.Info;
            this.tipAppearance.ForeColor = SystemColors.InfoText;
            this.allowUserZoom = true;
            this.horizontalScrollBarHeightSetting = this.verticalScrollBarWidthSetting = -1;
            this.verticalScrollSteps = 1;
            this.horizontalScrollSteps = 1;
            if (this.inkNotationHost != null)
            {
                this.HideInkNotation();
            }
            this.spreadControl.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            // The tab strip is shown only for a full reset (resetAll true).
            this.spreadControl.SetTabStripVisible(resetAll);
            if (this.Skin != null)
            {
                this.Skin = null;
            }
            this.suppressNoteText = false;
            this.showRowErrors = false;
            // Registers this view as the root workbook's active view.
            this.GetRootWorkbook().activeSpreadView = this;
            this.isScrollingSuppressed = false;
            this.AttachSheetViewModels();
            this.activeColumn = -1;
            // The calculation engine belongs to the whole WorkbookSet. Its A1 reference style and
            // automatic calculation are restored only when this workbook is the only one in the
            // set.
            if (this.Owner.Workbook.WorkbookSet.Workbooks.Count == 1)
            {
                this.Owner.Workbook.WorkbookSet.CalculationEngine.ReferenceStyle = GrapeCity.Spreadsheet.ReferenceStyle.A1;
                this.Owner.Workbook.WorkbookSet.CalculationEngine.Calculation = GrapeCity.Spreadsheet.Calculation.Automatic;
            }
            // The layout is recomputed last, once the sheets, scroll bars and policies are
            // settled.
            this.ResetLayout();
        }

        /// <summary>
        /// The setter clears activeFormulaBox if it still points at the outgoing editor, then loads
        /// the new editor from the current sheet's active cell. A null editor or a missing sheet
        /// skips the sync.
        /// </summary>
        internal FormulaTextBox FormulaTextBox
        {
            get { return this.formulaEditor; }
            set 
            {
                if (this.activeFormulaBox == this.formulaEditor)
                {
                    this.activeFormulaBox = null;
                }

                this.formulaEditor = value;
                SheetView sheetView = this.GetSheetView();
                if (sheetView != null && this.formulaEditor != null)
                {
                    SyncFormulaTextBox(sheetView.ActiveRowIndex, sheetView.ActiveColumnIndex, true);
                }
            }
        }

        internal NameBox NameTextBox
        {
            get { return this.nameBox; }
            set { this.nameBox = value; }
        }

        /// <summary>
        /// Assigns the list references, so both views then share the same precedent and dependent
        /// lists and see each other's later changes.
        /// </summary>
        internal void CopyTraceStateTo(SpreadView target)
        {
            target.hiddenRows = this.hiddenRows;
            target.columnFilterList = this.columnFilterList;
        }

        /// <summary>
        /// Adds one trace-arrow key for a cell. A key already in the list is ignored, so repeated
        /// calls neither notify nor repaint. Comparing the list with columnFilterList decides
        /// whether dependents or precedents are reported.
        /// </summary>
        private void AddTraceArrow(SheetView sheet, int row, int column, ArrayList arrows)
        {
            if (sheet != null)
            {
                if (arrows != null)
                {
                    // The Point is built as (column, row), so X is the column and Y is the row.
                    // NotifyTraceChanged reads the points the same way.
                    SpreadView.CellLocationKey item = new SpreadView.CellLocationKey(new Point(column, row), sheet.SheetName);
                    if (!arrows.Contains(item))
                    {
                        arrows.Add(item);
                        this.NotifyTraceChanged(sheet, row, column, arrows == this.columnFilterList);
                        this.Invalidate();
                    }
                }
            }
        }

        /// <summary>
        /// Reports the rectangle that covers the cell and every precedent or dependent of it. This
        /// happens only when the enhanced shape engine is on, the engine is tracking visual
        /// changes, and the sheet is the current one. For example, cell row 5 col 2 with precedents
        /// (X 0, Y 1) and (X 4, Y 8) gives rows 1 to 8 and columns 0 to 4.
        /// </summary>
        private void NotifyTraceChanged(SheetView sheet, int row, int column, bool isDependents)
        {
            if ((this.spreadControl != null) && (this.spreadControl.Features.EnhancedShapeEngine && this.spreadControl.Workbook.WorkbookSet.CalculationEngine.IsTrackingVisualChange()) && (sheet == this.GetSheetView()))
            {
                List<Point> referencingLocations = isDependents ? sheet.Worksheet.GetDependentPoints(row, column) : sheet.Worksheet.GetPrecedentPoints(row, column);
                GrapeCity.Spreadsheet.CalculationEngine calculationEngine = this.Owner.Workbook.WorkbookSet.CalculationEngine;
                // With no referencing locations, no notification is sent.
                if (referencingLocations.Count > 0)
                {
                    int notifyRow = row;
                    int lastRow = row;
                    int notifyCol = column;
                    int lastColumn = column;
                    foreach (Point point in referencingLocations)
                    {
                        notifyRow = Math.Min(notifyRow, point.Y);
                        lastRow = Math.Max(lastRow, point.Y);
                        notifyCol = Math.Min(notifyCol, point.X);
                        lastColumn = Math.Max(lastColumn, point.X);
                    }
                    calculationEngine.NotifyVisualChanged(sheet.Worksheet, notifyRow, notifyCol, lastRow, lastColumn);
                }
            }
        }

        /// <summary>
        /// Mirrors AddTraceArrow. A key not in the list causes no notification and no repaint.
        /// </summary>
        private void RemoveTraceArrow(SheetView sheet, int row, int column, ArrayList arrows)
        {
            if (sheet != null)
            {
                if (arrows != null)
                {
                    SpreadView.CellLocationKey item = new SpreadView.CellLocationKey(new Point(column, row), sheet.SheetName);
                    if (arrows.Contains(item))
                    {
                        arrows.Remove(item);
                        this.NotifyTraceChanged(sheet, row, column, arrows == this.columnFilterList);
                        this.Invalidate();
                    }
                }
            }
        }

        /// <summary>
        /// Removes every key whose Text equals the sheet's name. The loop runs backwards so that
        /// RemoveAt does not shift items not yet visited. The sheet is notified with all arguments
        /// set to -1 and repainted, even when nothing matched.
        /// </summary>
        private void RemoveTraceArrowsOnSheet(SheetView sheet, ArrayList arrows)
        {
            if (sheet != null)
            {
                if (arrows != null)
                {
                    for (int i = arrows.Count - 1; i > -1; i--)
                    {
                        SpreadView.CellLocationKey holder = arrows[i] as SpreadView.CellLocationKey;
                        if (holder.Text == sheet.SheetName)
                        {
                            arrows.RemoveAt(i);
                        }
                    }
                    sheet.NotifyVisualChanged(-1, -1, -1, -1);
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// Creates the precedent list on first use, then adds the cell. sheetIndex indexes Sheets
        /// directly, with no range check here.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void ShowPrecedents(int sheetIndex, int row, int column)
        {
            if (this.hiddenRows == null)
            {
                this.hiddenRows = new ArrayList();
            }
            this.AddTraceArrow(this.Sheets[sheetIndex], row, column, this.hiddenRows);
        }

        /// <summary>
        /// Same as ShowPrecedents, but uses the dependent list, columnFilterList.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void ShowDependents(int sheetIndex, int row, int column)
        {
            if (this.columnFilterList == null)
            {
                this.columnFilterList = new ArrayList();
            }
            this.AddTraceArrow(this.Sheets[sheetIndex], row, column, this.columnFilterList);
        }

        /// <summary>
        /// Does nothing if no precedent was ever shown, because the list is still null.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void HidePrecedents(int sheetIndex, int row, int column)
        {
            if (this.hiddenRows != null)
            {
                this.RemoveTraceArrow(this.Sheets[sheetIndex], row, column, this.hiddenRows);
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public void HideDependents(int sheetIndex, int row, int column)
        {
            if (this.columnFilterList != null)
            {
                this.RemoveTraceArrow(this.Sheets[sheetIndex], row, column, this.columnFilterList);
            }
        }

        /// <summary>
        /// Clears every precedent arrow on one sheet, matched by sheet name. Arrows on other sheets
        /// stay.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void HidePrecedents(int sheetIndex)
        {
            if (this.hiddenRows != null)
            {
                this.RemoveTraceArrowsOnSheet(this.Sheets[sheetIndex], this.hiddenRows);
            }
        }

        /// <summary>
        /// Clears every dependent arrow on one sheet. Does nothing when the list was never created.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void HideDependents(int sheetIndex)
        {
            if (this.columnFilterList != null)
            {
                this.RemoveTraceArrowsOnSheet(this.Sheets[sheetIndex], this.columnFilterList);
            }
        }

        /// <summary>
        /// Returns the rectangle last stored by SetViewBounds, which includes any status-bar height
        /// reduction.
        /// </summary>
        public System.Drawing.Rectangle Bounds
        {
            get
            {
                return this.clipBounds;
            }
        }

        /// <summary>
        /// Stores the view's bounds and relays them out. Height is reduced by the status bar height
        /// when the owner shows a status bar, this view has no Parent, and IsSheetViewMissing is
        /// true. Shapes in trailing frozen areas are collected before the layout reset and
        /// refreshed afterwards.
        /// </summary>
        internal void SetViewBounds(int x, int y, int width, int height)
        {
            if (((this.Owner != null) && this.Owner.StatusBarVisible) && ((this.Parent == null) && this.IsSheetViewMissing()))
            {
                height -= this.Owner.StatusBar2.Height;
            }
            this.clipBounds = new System.Drawing.Rectangle(x, y, width, height);
            int savedSheetIndex = this.activeSheetIndex;
            SpreadShapesContainer container = null;
            List<PSShape> psShapes = null;
            SheetView sheetView = this.GetSheetView();
            if (sheetView != null)
            {
                bool hasTrailingFrozen = (sheetView.FrozenTrailingColumnCount > 0) || (sheetView.FrozenTrailingRowCount > 0);
                if ((hasTrailingFrozen && (this.ActiveSheetIndex != -1)) && ((this.Sheets != null) && (this.Sheets.Count > 0)))
                {
                    container = sheetView.DrawingContainer;
                    psShapes = container.GetShapesInTrailingFrozen();
                }
            }
            // ResetLayout runs with activeSheetIndex temporarily set to 0, and the saved value is
            // restored right after.
            this.activeSheetIndex = 0;
            this.ResetLayout();
            this.activeSheetIndex = savedSheetIndex;
            // Border width is 2 for Fixed3D, 1 for FixedSingle and 0 otherwise. The clipboard
            // handler is offset by it: with Fixed3D and x=10, the handler starts at 12.
            int borderWidth = (this.spreadControl.BorderStyle == System.Windows.Forms.BorderStyle.Fixed3D) ? 2 : ((this.spreadControl.BorderStyle == System.Windows.Forms.BorderStyle.FixedSingle) ? 1 : 0);
            if (this.clipboardHandler != null)
            {
                this.clipboardHandler.SetBounds(new System.Drawing.Rectangle(x + borderWidth, y + borderWidth, width, height));
            }
            if (container != null)
            {
                // The captured shapes are refreshed against the new layout, and the temporary list
                // is then cleared.
                container.RefreshShapes(psShapes, false);
                psShapes.Clear();
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public SheetViewCollection Sheets
        {
            get
            {
                return this.sheetViews;
            }
        }

        /// <summary>
        /// Returns the cached lastSheetView if set. Otherwise it returns the first shown sheet at
        /// or after activeSheet, else the nearest shown sheet before it. For example, with four
        /// sheets, activeSheet 2, sheets 2 and 3 hidden and sheet 1 shown, the result is sheet 1.
        /// </summary>
        public SheetView GetSheetView()
        {
            SheetView sheetView = this.lastSheetView;
            if (sheetView != null)
            {
                return sheetView;
            }

            sheetView = this.GetSheetViewFromIndex(this.activeSheet);
            if (sheetView != null)
            {
                return sheetView;
            }

            return this.FindPreviousVisibleSheetView(this.activeSheet);
        }

        /// <summary>
        /// Returns null when activeSheet is out of range, otherwise searches forward from index.
        /// </summary>
        private SheetView GetSheetViewFromIndex(int index)
        {
            int count = this.sheetViews.Count;
            if ((0 > this.activeSheet) || (this.activeSheet >= count))
            {
                return null;
            }
            return this.FindNextVisibleSheetView(index);
        }

        /// <summary>
        /// Scans upward from index, inclusive, and returns the first sheet IsSheetShown accepts, or
        /// null if none.
        /// </summary>
        internal SheetView FindNextVisibleSheetView(int index)
        {
            while (index < this.sheetViews.Count)
            {
                SheetView item = this.sheetViews[index];
                if (this.IsSheetShown(item))
                {
                    return item;
                }
                index++;
            }
            return null;
        }

        /// <summary>
        /// Scans downward from index, inclusive, to 0, but only when activeSheet is within range.
        /// Otherwise it returns null.
        /// </summary>
        private SheetView FindPreviousVisibleSheetView(int index)
        {
            if ((0 <= this.activeSheet) && (this.activeSheet < this.sheetViews.Count))
            {
                while (index >= 0)
                {
                    SheetView item = this.sheetViews[index];
                    if (this.IsSheetShown(item))
                    {
                        return item;
                    }
                    index--;
                }
            }
            return null;
        }

        /// <summary>
        /// If activeSheet has run past the end, it is pulled back to the last sheet through the
        /// ActiveSheetIndex setter, which has side effects. The sheet at index, or null, is then
        /// returned.
        /// </summary>
        private SheetView GetSheetViewAt(int index)
        {
            if ((this.activeSheet >= this.sheetViews.Count) && (this.sheetViews.Count > 0))
            {
                this.ActiveSheetIndex = this.sheetViews.Count - 1;
            }
            if ((index >= 0) && (index < this.sheetViews.Count))
            {
                return this.sheetViews[index];
            }
            return null;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public RalraNo Owner
        {
            get
            {
                return this.spreadControl;
            }
        }

        /// <summary>
        /// Moves the view to another control. Edits are committed (Stop, not Cancel) and scroll
        /// bars detached from the old control first. Passing null leaves the view detached, with no
        /// models, scroll bars or repaint.
        /// </summary>
        internal void AttachToSpread(RalraNo spread)
        {
            if (this.EditMode)
            {
                this.StopCellEditing();
            }
            if (this.FilterBarEditMode)
            {
                this.StopFilterBarEditing();
            }
            this.DetachHorizontalScrollBars();
            this.DetachVerticalScrollBars();
            // The chained assignment gives the sheet collection and this view the same owner.
            this.sheetViews.Owner = this.spreadControl = spread;
            if (this.spreadControl != null)
            {
                this.bindingContext = this.spreadControl.BindingContext;
                this.AttachSheetViewModels();
                this.RefreshHorizontalScrollBars();
                this.RefreshVerticalScrollBars();
                this.Invalidate();
            }
        }

        /// <summary>
        /// Returns -1 when activeSheet is out of range. Otherwise it returns the first shown sheet
        /// at or after activeSheet, else the last shown sheet, else -1 if none is shown. For
        /// example, with three sheets, activeSheet 1, sheets 1 and 2 hidden and sheet 0 shown, the
        /// forward scan reaches 3, the backward scan stops at 0, and 0 is returned.
        /// </summary>
        [DefaultValue(0)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int ActiveSheetIndex
        {
            get
            {
                if ((0 > this.activeSheet) || (this.activeSheet >= this.sheetViews.Count))
                {
                    return -1;
                }
                int activeSheet = this.activeSheet;
                while ((activeSheet < this.sheetViews.Count) && !this.IsSheetShown(this.sheetViews[activeSheet]))
                {
                    activeSheet++;
                }
                if (activeSheet >= this.sheetViews.Count)
                {
                    activeSheet = this.sheetViews.Count - 1;
                    while ((activeSheet >= 0) && !this.IsSheetShown(this.sheetViews[activeSheet]))
                    {
                        activeSheet--;
                    }
                }
                return activeSheet;
            }
            set 
            {
                // A non-forced activation, so selecting the sheet that is already active does
                // nothing.
                this.SetActiveSheet(value, false);
            }
        }

        /// <summary>
        /// TryActivateSheet may change the index through its ref argument, for example in an event
        /// handler. The final value is stored and the sheet refreshed with a layout reset only on
        /// success.
        /// </summary>
        private void SetActiveSheet(int index, bool force)
        {
            int newIndex = index;
            if (this.TryActivateSheet(ref newIndex, true, force))
            {
                this.activeSheet = newIndex;
                this.RefreshActiveSheet(true, true);
            }
        }

        /// <summary>
        /// Moving left just sets LeftTab to index. Moving right works from the current tab bar
        /// layout to find the furthest-left LeftTab that still keeps tab index visible. halfSpacing
        /// is half the height of the last laid-out bar.
        /// </summary>
        internal void ScrollTabsToIndex(int index)
        {
            if (index < this.leftTab)
            {
                this.LeftTab = index;
            }
            else if (index > this.leftTab)
            {
                SheetViewCollection sheets = this.sheetViews;
                int count = sheets.Count;
                global::TabLayoutMap tabLayout = this.GetDrawingLayer();
                if (tabLayout.CountOfBars != 0)
                {
                    int lastTab = tabLayout.CountOfBars - 1;
                    global::TabLayoutBounds lastBounds = tabLayout.GetBarRing(lastTab);
                    if (lastBounds != null)
                    {
                        int halfSpacing = lastBounds.Height / 2;
                        int availableWidth;
                        // The last bar refers to no sheet, since its index equals the sheet count.
                        // It is dropped, and the usable width runs from the first bar's start to
                        // that bar's start, mirrored for right-to-left.
                        if (lastBounds.SheetIndex == count)
                        {
                            lastTab--;
                            global::TabLayoutBounds firstBounds = tabLayout.GetBarRing(0);
                            availableWidth = this.IsRightToLeftLayout() ? ((firstBounds.X + firstBounds.Width) - (lastBounds.X + lastBounds.Width)) : (lastBounds.X - firstBounds.X);
                            lastBounds = (lastTab >= 0) ? tabLayout.GetBarRing(lastTab) : null;
                        }
                        else
                        {
                            global::TabLayoutBounds firstBounds = tabLayout.GetBarRing(0);
                            // Otherwise the width spans from the first bar's start to the last
                            // bar's end pixel, inclusive, hence the -1.
                            availableWidth = this.IsRightToLeftLayout() ? (((firstBounds.X + firstBounds.Width) - 1) - lastBounds.X) : (((lastBounds.X + lastBounds.Width) - 1) - firstBounds.X);
                        }
                        // With no usable width, index simply becomes the left tab.
                        if (availableWidth == 0)
                        {
                            this.LeftTab = index;
                        }
                        else if ((lastBounds != null) && (lastBounds.SheetIndex <= index))
                        {
                            bool needsScroll = true;
                            bool isLastTab = lastBounds.SheetIndex == index;
                            if (isLastTab)
                            {
                                // The target is the last visible tab: it needs its measured width
                                // plus two half spacings plus 6. For example, a measured width of
                                // 40 with halfSpacing 8 needs 62, so a 70-wide bar already fits
                                // and no scroll happens.
                                int requiredWidth = this.MeasureSheetTabWidth(index) + (2 * halfSpacing) + 6;
                                if ((requiredWidth - lastBounds.Width) <= 0)
                                {
                                    needsScroll = false;
                                }
                                else
                                {
                                    availableWidth -= requiredWidth;
                                }
                            }
                            // A target past the last laid-out tab also reserves one half spacing.
                            if (lastBounds.SheetIndex < index)
                            {
                                availableWidth -= halfSpacing;
                            }
                            if (needsScroll)
                            {
                                // Walks back from the target toward leftTab and subtracts each
                                // tab's width. Tabs at or after lastTab are measured, and hidden
                                // ones count 0. Earlier tabs use their laid-out width. The first
                                // tab that does not fit makes the next one the left tab, capped at
                                // index. If all tabs fit, LeftTab is unchanged.
                                for (int i = isLastTab ? (index - 1) : index; i >= this.leftTab; i--)
                                {
                                    int tabWidth;
                                    if (i >= lastTab)
                                    {
                                        tabWidth = this.IsSheetShown(sheets[i]) ? (this.MeasureSheetTabWidth(i) + halfSpacing + 6) : 0;
                                    }
                                    else
                                    {
                                        global::TabLayoutBounds tabBounds = tabLayout.GetBarRing(i);
                                        tabWidth = (tabBounds == null) ? 0 : (tabBounds.Width - halfSpacing);
                                    }
                                    if (availableWidth >= (tabWidth + halfSpacing))
                                    {
                                        availableWidth -= tabWidth;
                                        continue;
                                    }
                                    this.LeftTab = Math.Min(i + 1, index);
                                    return;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Checks and prepares a sheet switch without storing the new index; the caller does that.
        /// Returns false when layout is deferred, the index is unchanged (unless force), out of
        /// range, editing cannot stop, or the changing event cancels or redirects the index out of
        /// range. On success the models are left detached, and the caller must attach them again.
        /// </summary>
        internal bool TryActivateSheet(ref int index, bool raiseEvent = false, bool force = false)
        {
            if (this.spreadControl.LayoutDeferred)
            {
                return false;
            }

            bool canActivate = (force || (this.activeSheet != index)) && (0 <= index) && (index < this.sheetViews.Count);

            // Cleared on each call that passes the deferred-layout check. It is set true only in
            // the drawing-object branch below.
            this.s9 = false;

            if (!canActivate)
            {
                return false;
            }

            // changeSelectedObject is true when a formula editor that can copy is active and
            // either cell editing is on, or exactly one drawing object is selected while the
            // annotation handler is formula editing. In that case StopCellEditing is skipped and
            // the edit carries across the switch.
            bool changeSelectedObject;
            global::IFormulaEditor2 editor = this.FormulaEditor;
            if ((editor != null) && editor.CanCopy)
            {
                if (this.EditMode)
                {
                    changeSelectedObject = true;
                }
                else
                {
                    // Reads the drawing from cachedSheetView when it is set, otherwise from the
                    // current sheet.
                    WorksheetDrawing drawing = (this.cachedSheetView == null) ? this.GetSheetView().Worksheet.Drawing : this.cachedSheetView.Worksheet.Drawing;
                    if (!drawing.ContainsSelectedDrawingObjects || (drawing.SelectedDrawingObjectCount > 1) || !this.spreadControl.AnnotationHandler.IsFormulaEditing)
                    {
                        changeSelectedObject = false;
                    }
                    else
                    {
                        changeSelectedObject = true;
                        this.s9 = true;
                    }
                }
            }
            else
            {
                changeSelectedObject = false;
            }

            if (!changeSelectedObject && !this.StopCellEditing())
            {
                return false;
            }

            if (!this.StopFilterBarEditing())
            {
                return false;
            }

            // A true result from RaiseActiveSheetChanging cancels the switch. The range is checked
            // again because the handler receives index by ref and may change it.
            if (raiseEvent)
            {
                if (this.Owner.RaiseActiveSheetChanging(ref index))
                {
                    return false;
                }

                if ((index < 0) || (index >= this.Sheets.Count))
                {
                    return false;
                }
            }

            this.ResetMouseState();

            this.DetachSheetViewModels();

            if (this.spreadControl.Features.EnhancedShapeEngine)
            {
                this.HideChartIndicator();
            }

            global::ShapeEditor shapeEditor = this.spreadControl.AnnotationHandler;
            SheetView sheetView = this.GetSheetView();
            if (sheetView != null)
            {
                // Child shape editing is ended on the outgoing sheet, which is still current
                // because activeSheet has not changed yet.
                shapeEditor.EndChildEditing(this, sheetView.Worksheet, changeSelectedObject, false);
            }

            if (changeSelectedObject)
            {
                if (this.EditMode && (this.FormulaEditor != null))
                {
                    this.FormulaEditor.IsAutoComplete = false;
                }

                // EditingSheetViewIndex remembers the sheet where a carried edit began. Leaving
                // that sheet stores it and hides the editor. Returning clears it to -1 and shows
                // the editor again. For example, an edit on sheet 0 switched to sheet 2 stores 0;
                // switching back to 0 stores -1.
                if (this.EditingSheetViewIndex == -1)
                {
                    this.EditingSheetViewIndex = this.activeSheet;
                    this.SetEditorVisible(false);
                }
                else
                {
                    if (this.EditingSheetViewIndex == index)
                    {
                        this.EditingSheetViewIndex = -1;
                    }
                    this.SetEditorVisible(this.EditingSheetViewIndex == -1);
                }
            }
            return true;
        }

        /// <summary>
        /// Brings the view in line with the newly active sheet. It hides comment popups and marks
        /// the workbook tab selected. It then either attaches the formula editor to the sheet or
        /// refreshes modeless form ranges. It caches frozen counts and the active cell and sets the
        /// formula editor's read-only state. Finally it attaches models, optionally relays out, and
        /// notifies Owner.
        /// </summary>
        internal void RefreshActiveSheet(bool resetLayout, bool notify = true)
        {
            SheetView view;
            if (this.commentPopup != null)
            {
                this.commentPopup.HidePopup();
            }
            if (this.secondaryCommentPopup != null)
            {
                this.secondaryCommentPopup.HidePopup();
            }
            // A sheet with no RalraNo is treated as no sheet, so the cached values are zeroed
            // below.
            if (((view = this.GetSheetView()) != null) && (view.RalraNo == null))
            {
                view = null;
            }
            if (view != null)
            {
                GrapeCity.Spreadsheet.Workbook workbook = view.Worksheet.WorkbookImpl;
                // Selects the sheet's tab in the workbook model if it is not already selected.
                if (!workbook.Sheets[this.ActiveSheetIndex].View.TabSelected)
                {
                    workbook.Sheets[new int[] { this.ActiveSheetIndex }].Select(true);
                }
                global::IFormulaEditor2 editor = this.FormulaEditor;
                // The editor is attached to the new sheet only when it exists, can copy, is not
                // focus-locked, and cell editing or s9 is on. Otherwise any modeless form re-shows
                // its ranges for the new sheet.
                if (((editor == null) || (!this.EditMode && !this.s9)) || (!editor.CanCopy || this.focusLocked))
                {
                    if (this.IsModelessFormShowing)
                    {
                        System.Windows.Forms.Form ownerForm = this.FindModelessOwnerForm();
                        ModelessFormBase form = ownerForm as ModelessFormBase;
                        if (form != null)
                        {
                            form.ClearSelectionInSheets(this.spreadControl);
                            ModelessTextBox activeTextBox = form.ActiveTextBox;
                            if (activeTextBox != null)
                            {
                                if (!form.CompactMode)
                                {
                                    // Leading and trailing '=' characters are trimmed before the
                                    // text is used as a range selection. Compact mode skips
                                    // re-selection.
                                    form.SetSelection(activeTextBox.Text.Trim(new char[] { '=' }), this.GetSheetView(), this.spreadControl, false);
                                }
                                activeTextBox.TextBox.ChoosingRanges = null;
                            }
                        }
                        else
                        {
                            ModelessForm modelessForm = this.FindModelessForm(null) as ModelessForm;
                            if (modelessForm != null)
                            {
                                modelessForm.ClearModelessSelection();
                                if ((modelessForm.EditorTextBox != null) && !modelessForm.IsInCompactMode)
                                {
                                    modelessForm.ShowFormulaRanges(modelessForm.EditorTextBox.Text.Trim(new char[] { '=' }));
                                }
                            }
                        }
                    }
                }
                else
                {
                    editor.AttachView(this.spreadControl.Sheets[this.activeSheet]);
                }

                this.frozenRowCount = view.FrozenRowCount;
                this.frozenColumnCount = view.FrozenColumnCount;
                this.frozenTrailingRowCount = view.FrozenTrailingRowCount;
                this.frozenTrailingColumnCount = view.FrozenTrailingColumnCount;
                this.cachedActiveRow = view.ActiveRowIndex;
                this.cachedActiveColumn = view.ActiveColumnIndex;
                if (this.formulaEditor != null)
                {
                    // The editor is read-only for a ReadOnly sheet unless an edit carried over
                    // from another sheet. If drawing objects are selected outside formula editing,
                    // several objects make it read-only. A single object is followed into groups
                    // while exactly one child is selected, and the innermost shape decides through
                    // IsSupportedFormula.
                    bool readOnly = (view.OperationModeInternal == FarPoint.Win.Spread.OperationMode.ReadOnly) && (this.EditingSheetViewIndex == -1);
                    GrapeCity.Spreadsheet.Worksheet worksheet = view.Worksheet;
                    WorksheetDrawing drawing = worksheet.Drawing;
                    if (!this.spreadControl.AnnotationHandler.IsFormulaEditing && (!readOnly && drawing.ContainsSelectedDrawingObjects))
                    {
                        if (drawing.SelectedDrawingObjectCount > 1)
                        {
                            readOnly = true;
                        }
                        else
                        {
                            GrapeCity.Spreadsheet.Drawing.Shape shape = worksheet.Drawing.SelectedDrawingObjects[0];
                            while ((shape is GroupShape) && this.Owner.AnnotationHandler.HasSelectedGroupItem((GroupShape)shape) && (((GroupShape)shape).GetSelectedChilds().Length == 1))
                            {
                                shape = ((GroupShape)shape).GetSelectedChilds()[0];
                            }
                            if (shape.IsSupportedFormula())
                            {
                                readOnly = false;
                            }
                            else
                            {
                                readOnly = true;
                            }
                        }
                    }
                    this.formulaEditor.ReadOnly = readOnly;
                }
            }
            else
            {
                if (this.formulaEditor != null)
                {
                    this.formulaEditor.ReadOnly = false;
                }
                // With no usable sheet, all cached frozen counts and the active cell fall back to
                // 0 and the formula editor is made editable.
                this.frozenRowCount = 0;
                this.frozenColumnCount = 0;
                this.frozenTrailingRowCount = 0;
                this.frozenTrailingColumnCount = 0;
                this.cachedActiveRow = 0;
                this.cachedActiveColumn = 0;
            }
            // Models are attached only after the caches match the new sheet, undoing the detach
            // done in TryActivateSheet.
            this.AttachSheetViewModels();
            if (resetLayout)
            {
                this.ResetLayout();
                this.ApplyHorizontalScrollBars(false, false, true);
                this.UpdateScrollBars(false, false, true);
            }
            // Outside editing and with s9 off, the edit indexes are reset to -1 so that
            // UpdateFormulaTextBox reloads from the new active cell.
            if (((view != null) && !this.EditMode) && (!this.s9 && (this.formulaEditor != null)))
            {
                this.editRowIndex = this.editColumnIndex = -1;
                this.UpdateFormulaTextBox(false);
            }
            this.fillRenderer.SetParameters();
            // Permanent edit mode starts editing on the new sheet only while Owner is not yet
            // initialized, no edit is active, and this view is the active workbook view.
            if (((!this.Owner.IsInitialized && this.EditModePermanentInternal) && !this.EditMode) && (this == this.GetActiveWorkbook()))
            {
                this.StartCellEditing(null, false);
            }
            if (view != null)
            {
                view.DrawingContainer.UpdateTrailingFrozenShapes(false);
                if (!this.EditMode && this.spreadControl.Features.EnhancedShapeEngine)
                {
                    this.SelectChartOnSheet(view.Worksheet);
                }
            }
            this.activeCommentRow = this.activeCommentColumn = -1;
            this.Owner.RefreshActiveSheet(notify);
        }

        /// <summary>
        /// Activates the chart for the worksheet's single selected shape, or hides the chart
        /// indicator and returns null. The casts require that shape to be a GraphicFrame holding a
        /// ChartObject whose AssociatedObject is a SpreadChart.
        /// </summary>
        internal SpreadChart SelectChartOnSheet(GrapeCity.Spreadsheet.Worksheet worksheet)
        {
            GrapeCity.Spreadsheet.Drawing.Shape shape = SpreadWinUIManager.GetSingleSelectedShape(worksheet, false);
            if (shape != null)
            {
                GrapeCity.Spreadsheet.Charts.ChartObject graphicObject = (GrapeCity.Spreadsheet.Charts.ChartObject)((GraphicFrame)shape).GraphicObject;
                SpreadChart associatedObject = (SpreadChart)graphicObject.AssociatedObject;
                this.spreadControl.ActivateChart(this, associatedObject);
                return associatedObject;
            }
            this.HideChartIndicator();
            return null;
        }

        /// <summary>
        /// Changes apply only when the value differs. The workbook is told to show the bar for any
        /// value other than Never, and the layout is reset.
        /// </summary>
        [DefaultValue(ScrollBarPolicy.Always)]
        public ScrollBarPolicy HorizontalScrollBarPolicy
        {
            get
            {
                return this.horizontalScrollBarPolicy;
            }
            set
            {
                if (this.horizontalScrollBarPolicy != value)
                {
                    this.horizontalScrollBarPolicy = value;
                    if (this.spreadControl != null)
                    {
                        this.spreadControl.Workbook.SetShowHorizontalScroll(value != ScrollBarPolicy.Never);
                    }
                    this.ResetLayout();
                }
            }
        }

        /// <summary>
        /// Same pattern as the horizontal policy, applied to the vertical bar and its workbook
        /// flag.
        /// </summary>
        [DefaultValue(ScrollBarPolicy.Always)]
        public ScrollBarPolicy VerticalScrollBarPolicy
        {
            get
            {
                return this.scrollBarPolicy;
            }
            set
            {
                if (this.scrollBarPolicy != value)
                {
                    this.scrollBarPolicy = value;
                    if (this.spreadControl != null)
                    {
                        this.spreadControl.Workbook.SetShowVerticalScroll(value != ScrollBarPolicy.Never);
                    }
                    this.ResetLayout();
                }
            }
        }

        /// <summary>
        /// Scrolls the active pane so that a shape is visible. Pane indexes of -1 become 0, and an
        /// index equal to the layout count becomes count-1. For a cell note, the area is first
        /// widened to include the commented cell, and the shape's own area is then scrolled a
        /// second time.
        /// </summary>
        internal void ScrollShapeIntoView(GrapeCity.Spreadsheet.Drawing.Shape shape)
        {
            int rowPane = this.GetActiveRowPaneIndex();
            int columnPane = this.GetActiveColumnPaneIndex();
            global::GridLayout2 layout = this.GetViewportLayout(true);
            if (rowPane == -1)
            {
                rowPane = 0;
            }
            else if (rowPane == layout.RowCount)
            {
                rowPane = layout.RowCount - 1;
            }
            if (columnPane == -1)
            {
                columnPane = 0;
            }
            else if (columnPane == layout.ColumnCount)
            {
                columnPane = layout.ColumnCount - 1;
            }
            GrapeCity.Spreadsheet.Drawing.AnchorPoint upperLeftPoint;
            GrapeCity.Spreadsheet.Drawing.AnchorPoint bottomRightPoint;
            WorksheetDrawing.UnionAnchorPoints((IList<DrawingObject>)new GrapeCity.Spreadsheet.Drawing.Shape[] { shape }, out upperLeftPoint, out bottomRightPoint);
            GrapeCity.Spreadsheet.Drawing.CellNote note = shape as GrapeCity.Spreadsheet.Drawing.CellNote;
            if (note != null)
            {
                int commentRow = note.Comment.Row;
                int commentColumn = note.Comment.Column;
                GrapeCity.Spreadsheet.Drawing.AnchorPoint noteUpperLeft = new GrapeCity.Spreadsheet.Drawing.AnchorPoint(Math.Min(upperLeftPoint.Row, commentRow), 0.0, Math.Min(upperLeftPoint.Column, commentColumn), 0.0);
                GrapeCity.Spreadsheet.Drawing.AnchorPoint noteBottomRight = new GrapeCity.Spreadsheet.Drawing.AnchorPoint(Math.Max(bottomRightPoint.Row, commentRow), 0.0, Math.Max(bottomRightPoint.Column, commentColumn), 0.0);
                this.ScrollAnchorsIntoView(noteUpperLeft, noteBottomRight, rowPane, columnPane);
            }
            this.ScrollAnchorsIntoView(upperLeftPoint, bottomRightPoint, rowPane, columnPane);
        }

        /// <summary>
        /// Only whole Row and Column values of the anchors are used; fractional offsets are
        /// ignored. A top edge at or above the viewport wins. Otherwise a bottom edge at or below
        /// the viewport scrolls toward the bottom and sets recheck, with the same rule for columns.
        /// </summary>
        internal void ScrollAnchorsIntoView(GrapeCity.Spreadsheet.Drawing.AnchorPoint upperLeft, GrapeCity.Spreadsheet.Drawing.AnchorPoint bottomRight, int rowPane, int columnPane)
        {
            int viewportLeftColumn = this.GetViewportLeftColumn(columnPane);
            int viewportRightColumn = this.GetViewportRightColumn(columnPane);
            int viewportTopRow = this.GetViewportTopRow(rowPane);
            int viewportBottomRow = this.GetViewportBottomRow(rowPane);
            int row = viewportTopRow;
            int col = viewportLeftColumn;
            bool recheck = false;
            if (upperLeft.Row <= viewportTopRow)
            {
                row = upperLeft.Row;
            }
            else if (bottomRight.Row >= viewportBottomRow)
            {
                row = bottomRight.Row;
                recheck = true;
            }
            if (upperLeft.Column <= viewportLeftColumn)
            {
                col = upperLeft.Column;
            }
            else if (bottomRight.Column >= viewportRightColumn)
            {
                col = bottomRight.Column;
                recheck = true;
            }
            // ShowCell is called only when the target differs from the current top-left cell.
            if ((col != viewportLeftColumn) || (row != viewportTopRow))
            {
                this.ShowCell(rowPane, columnPane, row, col, VerticalPosition.Nearest, HorizontalPosition.Nearest);
            }
            // After scrolling toward a bottom or right edge, the new top-left is read again. If
            // the shape's top or left edge is now hidden, the view is scrolled back so that edge
            // shows. For example, with a viewport of rows 10 to 30 and a shape on rows 25 to 35,
            // the view scrolls to row 35, and row 25 is then brought back if it fell off the top.
            if (recheck)
            {
                viewportTopRow = this.GetViewportTopRow(rowPane);
                viewportLeftColumn = this.GetViewportLeftColumn(columnPane);
                row = viewportTopRow;
                col = viewportLeftColumn;
                if (upperLeft.Row <= viewportTopRow)
                {
                    row = upperLeft.Row;
                }
                if (upperLeft.Column <= viewportLeftColumn)
                {
                    col = upperLeft.Column;
                }
                if ((col != viewportLeftColumn) || (row != viewportTopRow))
                {
                    this.ShowCell(rowPane, columnPane, row, col, VerticalPosition.Nearest, HorizontalPosition.Nearest);
                }
            }
        }

        /// <summary>
        /// Brings the current sheet's active cell into the given panes. Does nothing when there is
        /// no sheet.
        /// </summary>
        private void ScrollToRowAndColumn(int rowPane, int columnPane)
        {
            SheetView view;
            if ((view = this.GetSheetView()) != null)
            {
                this.ScrollRowAndColumnIntoView(rowPane, columnPane, view.ActiveRowIndex, view.ActiveColumnIndex);
            }
        }

        /// <summary>
        /// Rows scroll through ScrollViewport and columns through ScrollViewportRaw, both with a
        /// zero offset.
        /// </summary>
        private void ScrollRowAndColumnIntoView(int rowPane, int columnPane, int row, int column)
        {
            this.ScrollViewport(rowPane, row, 0, false, true, false);
            this.ScrollViewportRaw(columnPane, column, 0, false, true, false);
        }

        /// <summary>
        /// Scrolls one axis to a layout position, clamped to that pane's scroll maximum. The layout
        /// engine turns the position into an index plus offset. This proceeds only when a formula
        /// editor exists, edit mode is permanent, or StopCellEditing succeeds. Negative pane
        /// indexes are raised to 0.
        /// </summary>
        private void ScrollLayoutCellIntoView(int rowPane, int columnPane, int position, bool vertical, bool alignToEnd)
        {
            int offset;
            if (this.GetSheetView() != null)
            {
                if ((this.formulaEditor != null) || (this.EditModePermanentInternal || this.StopCellEditing()))
                {
                    rowPane = Math.Max(0, rowPane);
                    columnPane = Math.Max(0, columnPane);
                    // The touch selection gripper is turned off during the scroll and its previous
                    // value restored afterwards.
                    bool gripperPainted = this.touchSelectionGripperShouldBePainted;
                    this.touchSelectionGripperShouldBePainted = false;
                    if (this.IsTouchStatus)
                    {
                        this.GetActiveWorkbook().RefreshSelectionPaint();
                    }
                    if (vertical)
                    {
                        int cutoffPoint = this.GetRowScrollMaximumFor(rowPane, true);
                        if (position > cutoffPoint)
                        {
                            position = cutoffPoint;
                        }
                        int rowIndex = this.contentVerticalLayoutEngine.HitTestIndex(position, out offset, alignToEnd);
                        // A hit-test index of 0 or below scrolls to index 0, still with the
                        // returned offset.
                        if (rowIndex > 0)
                        {
                            this.ScrollViewportRows(rowPane, rowIndex, offset, true);
                        }
                        else
                        {
                            this.ScrollViewportRows(rowPane, 0, offset, true);
                        }
                    }
                    else
                    {
                        int maximum = this.GetColumnScrollMaximumFor(columnPane, true);
                        if (position > maximum)
                        {
                            position = maximum;
                        }
                        int columnIndex = this.contentHorizonLayoutEngine.HitTestIndex(position, out offset, alignToEnd);
                        if (columnIndex > 0)
                        {
                            this.ScrollViewportRaw(columnPane, columnIndex, offset, true, true, false);
                        }
                        else
                        {
                            this.ScrollViewportRaw(columnPane, 0, offset, true, true, false);
                        }
                    }
                    this.touchSelectionGripperShouldBePainted = gripperPainted;
                }
            }
        }

        /// <summary>
        /// The column layout engine is created on first read and attached to the current sheet. It
        /// stays null while there is no sheet. The setter detaches the previous engine before
        /// replacing it. Assigning the same instance does nothing.
        /// </summary>
        private SpreadView.LayoutEngine contentHorizonLayoutEngine
        {
            get
            {
                if (this.columnLayoutEngine == null)
                {
                    SheetView view;
                    if ((view = this.GetSheetView()) != null)
                    {
                        this.columnLayoutEngine = new SpreadView.LayoutEngine(SpreadView.AxisOrientation.On, true);
                        this.columnLayoutEngine.Attach(view);
                    }
                }
                return this.columnLayoutEngine;
            }
            set
            {
                if (this.columnLayoutEngine != value)
                {
                    if (this.columnLayoutEngine != null)
                    {
                        this.columnLayoutEngine.Detach();
                    }
                    this.columnLayoutEngine = value;
                }
            }
        }
    }
}
