/*
 * Drives the in-cell drop-down buttons of table and sheet ranges in a spread view: the
 * auto-filter/sort button, the totals-row function list and the data-validation suggestion list.
 * Painting records each button's rectangle in per-cell dictionaries, and hit-test methods later
 * check the mouse against these rectangles. Each pop-up is a ToolStripDropDown positioned under
 * the active cell, or above it when it would pass the screen height. The pop-up is stored in
 * spreadControl.toolStripDropDown. A flag (dropDownClosing or DropDownCommitPending) stays set
 * while a pop-up is open, so a second click on the same button closes it instead of reopening it.
 * Table extents are cached per table range until RemoveCachedTableBounds drops them.
 */
using System;
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows.Forms;

namespace FarPoint.Win.Spread {
    public partial class SpreadView : ISerializable, IDisposable, IPageLayoutMetrics {
        /// <summary>
        /// Toggles the auto-filter menu for a table or sheet column. A call while the menu is
        /// visible closes it. A call while cachedBounds is still set only clears it and shows
        /// nothing, so the click that closed the menu does not reopen it. Otherwise the previous
        /// menu is unhooked and disposed, and a fresh AutoFilterMenu is built for the column and
        /// shown. Owner.ShouldShowContextMenu may replace the menu through ref or veto showing it.
        /// </summary>
        private void ShowTableContextMenu(SheetView sheet, Rectangle cellBounds, Rectangle screenBounds, BandRange rowBand, ColumnSegment columnSegment, TableView table, CellSpanInfo span)
        {
            // An open menu means this click is meant to dismiss it, so the cached bounds are reset
            // and the method stops.
            if (DropDown != null && DropDown.Visible) {
                cachedBounds = Rectangle.Empty;
                DropDown.Close();
                return;
            }
            if (cachedBounds != Rectangle.Empty) {
                cachedBounds = Rectangle.Empty;
                return;
            }
            // The cell bounds are remembered as the marker that a menu was opened for this cell.
            cachedBounds = cellBounds;
            if (DropDown != null) {
                // Handlers are detached before Dispose so the old menu keeps no reference to this
                // view.
                DropDown.FilterChanged -= new AutoFilterMenu.FilterChangedHandler(OnAutoFilterMenuFilterChanged);
                DropDown.Closed -= new ToolStripDropDownClosedEventHandler(OnTouchStripDropDownClosed);
                DropDown.Dispose();
            }
            // For a spanned cell the span's Depth is used as the column index; otherwise the index
            // comes from the column segment.
            int columnIndex = span == null ? columnSegment.Index : span.Depth;
            DropDown = new AutoFilterMenu(sheet, columnIndex, table, null);
            DropDown.FilterChanged += new AutoFilterMenu.FilterChangedHandler(OnAutoFilterMenuFilterChanged);
            DropDown.Closed += new ToolStripDropDownClosedEventHandler(OnTouchStripDropDownClosed);
            DropDown.RightToLeft = RightToLeft.No;
            var location = Point.Empty;
            int offset = 0;
            Rectangle spreadScreenBounds = spreadControl.RectangleToScreen(spreadControl.ClientRectangle);
            Size menuSize = DropDown.GetPreferredSize(Size.Empty);
            // The menu flips above the cell when its bottom would pass the screen height and the
            // screen is taller than the menu. Example: control top 100, row start 200, row height
            // 20, menu height 300, screen height 600 gives 100+200+20+300 = 620 > 600. The offset
            // is then 320, so y = 200+20-320 = -100 in control coordinates, which places the
            // menu's bottom at the cell's top.
            if (spreadScreenBounds.Y + rowBand.Start + rowBand.Count + menuSize.Height > screenBounds.Height && screenBounds.Height > menuSize.Height) {
                offset = menuSize.Height + rowBand.Count;
            }
            // In right-to-left layout the menu starts at the column's left edge; otherwise its
            // right edge lines up with the column's right edge.
            if (spreadControl.RightToLeft == RightToLeft.Yes) {
                location = new Point(columnSegment.Start, rowBand.Start + rowBand.Count - offset);
            }
            else {
                location = new Point(columnSegment.Start + columnSegment.Width - menuSize.Width, rowBand.Start + rowBand.Count - offset);
            }
            BeginDragFill(false, true);
            // The synthetic mouse args carry the menu position, with the currently pressed
            // buttons, to the owner's context-menu hook.
            MouseEventArgs mouseArgs = new MouseEventArgs(Control.MouseButtons, 1, location.X, location.Y, 0);
            ContextMenuStrip menu = DropDown;
            if (Owner.ShouldShowContextMenu(mouseArgs, ref menu, (table != null ? table : sheet), ContextMenuType.TabStrip)) {
                menu.Show(spreadControl, location, ToolStripDropDownDirection.Default);
                menu.Focus();
            }
        }
        /// <summary>
        /// Paints the filter/sort glyph in a corner of a cell and records its bounds for hit
        /// testing. When a table is given, the passed sortState and filterState are replaced by
        /// states read from the table's row filter and its first sort entry for the column. The
        /// glyph is shaded while the auto-filter menu is open for the same column and table.
        /// </summary>
        private void DrawFilterSortButton(Graphics graphics, int rowPaneIndex, int columnPaneIndex, FilterState filterState, SortState sortState, TableView table, Rectangle bounds, int row, int column, bool enabled)
        {
            int inset = spreadControl.ActiveSkin.ButtonBorderSize;
            // The side is the smallest of the cell width and height, each less the skin's button
            // border, and 17 pixels, which is scaled by the zoom factor only when ScaleMode is
            // None. Example: a 60x20 cell with border 1 at zoom 1.5 gives min(59, 19, 25) = 19.
            int size = Math.Min(Math.Min(bounds.Width - inset, bounds.Height - inset), (int)(17f * (spreadControl != null && spreadControl.SpreadScaleMode == ScaleMode.None ? spreadControl.EffectiveZoomFactor : 1f)));
            // Sides of 2 pixels or less draw nothing and record no bounds.
            if (size > 2) {
                SpreadWorksheet2 worksheet = GetSheetView().Worksheet;
                Rectangle buttonBounds;
                if (worksheet.LayoutManager.IsMergedCellAvailable(row, column, row, column)) {
                    buttonBounds = new Rectangle(bounds.Right - size, bounds.Bottom - size, size, size);
                }
                else {
                    buttonBounds = new Rectangle(bounds.Right - size, bounds.Bottom - size, size, size);
                }
                // In right-to-left layout the square moves to the cell's left edge and keeps its
                // vertical position at the bottom.
                if (spreadControl.RightToLeft == RightToLeft.Yes) {
                    buttonBounds.X = bounds.X;
                }
                BoundsInfo info = new BoundsInfo(buttonBounds, enabled);
                // Sheet-level buttons on row -1 go into stateByCellKey, other sheet cells go into
                // publicStateByCellKey, and table buttons are keyed by the table's DataRange.Row
                // so the lookup uses that row for the table.
                if (table == null) {
                    if (row == -1) {
                        stateByCellKey[new CellBounds(rowPaneIndex, columnPaneIndex, -1, column)] = info;
                    }
                    else {
                        publicStateByCellKey[new CellBounds(rowPaneIndex, columnPaneIndex, row, column)] = info;
                    }
                }
                else {
                    publicStateByCellKey[new CellBounds(rowPaneIndex, columnPaneIndex, table.DataRange.Row, column)] = info;
                }
                Image icon;
                if (table != null) {
                    // Table defaults are ascending sort and no filter, each in its disabled form
                    // when the control is disabled.
                    sortState = spreadControl.Enabled ? SortState.Ascending : SortState.AscendingDisabled;
                    filterState = FilterState.None;
                    if (table.TableRowFilterInternal != null) {
                        if (table.TableRowFilterInternal.IsFiltered(column)) {
                            if (spreadControl.Enabled) {
                                filterState = FilterState.FilterActive;
                            }
                            else {
                                filterState = FilterState.FilterActiveDisabled;
                            }
                        }
                        else if (spreadControl.Enabled) {
                            filterState = FilterState.FilterInactive;
                        }
                        else {
                            filterState = FilterState.FilterInactiveDisabled;
                        }
                    }
                    ComplexSortInfo[] sortInfos = table.GetSortInfosForColumn(column);
                    // Only the first sort entry for the column decides the arrow direction.
                    ComplexSortInfo sortInfo = sortInfos != null ? sortInfos[0] : null;
                    if (sortInfo != null) {
                        if (sortInfo.Ascending) {
                            if (spreadControl.Enabled) {
                                sortState = SortState.Ascending;
                            }
                            else {
                                sortState = SortState.AscendingDisabled;
                            }
                        }
                        else if (spreadControl.Enabled) {
                            sortState = SortState.Descending;
                        }
                        else {
                            sortState = SortState.DescendingDisabled;
                        }
                    }
                }
                // The icon is requested at scale size/17, so a 19-pixel button asks for about 1.12
                // times the base glyph.
                icon = GetSortFilterIcon(sortState, filterState, size / 17f);
                if (icon != null) {
                    graphics.DrawImage(icon, buttonBounds);
                }
                // DropDown.ItemHeightScale is compared with the column to find the menu that
                // belongs to this button; the gray overlay uses alpha 50.
                if (DropDown != null && DropDown.Visible && DropDown.ItemHeightScale == column && DropDown.tableView == table) {
                    using (Brush shade = new SolidBrush(Color.FromArgb(50, Color.Gray))) {
                        graphics.FillRectangle(shade, buttonBounds);
                    }
                }
            }
        }
        /// <summary>
        /// Computes and stores the table's cached bounds. The top and left are the first row and
        /// column of the data range. The bottom and right come from scanning backward for the last
        /// row with positive height and the last column with positive width, and stay -1 when every
        /// row or column is hidden. Example: data rows 5..8 with row 8 at height 0 give a last
        /// visible row of 7. Dictionary.Add throws if the range is already cached, so callers go
        /// through GetCachedTableBounds.
        /// </summary>
        private void CacheTableBounds(FarPoint.Win.Spread.Model.ITableRange tableRange)
        {
            FarPoint.Win.Spread.Model.CellRange dataRange = tableRange.DataRange;
            int firstRow = dataRange.Row;
            int rowCount = dataRange.RowCount;
            int firstColumn = dataRange.Column;
            int columnCount = dataRange.ColumnCount;
            int topRow = firstRow;
            int lastVisibleRow = -1;
            int leftColumn = firstColumn;
            int lastVisibleColumn = -1;
            int startRow = firstRow;
            int endRow = firstRow + rowCount - 1;
            int startColumn = firstColumn;
            int endColumn = firstColumn + columnCount - 1;
            SheetView sheet = GetSheetView();
            for (int r = endRow; r >= startRow; r--) {
                if (sheet.GetRowHeight(r) > 0) {
                    lastVisibleRow = r;
                    break;
                }
            }
            for (int c = endColumn; c >= startColumn; c--) {
                if (sheet.GetColumnWidth(c) > 0) {
                    lastVisibleColumn = c;
                    break;
                }
            }
            rangeInfoByTableRange.Add(tableRange, new ReorderedBounds(topRow, leftColumn, lastVisibleRow, lastVisibleColumn));
        }
        /// <summary>
        /// Lazily fills the cache on first request, so later hit tests for the same table skip the
        /// row and column scans.
        /// </summary>
        private ReorderedBounds GetCachedTableBounds(FarPoint.Win.Spread.Model.ITableRange tableRange)
        {
            if (!rangeInfoByTableRange.ContainsKey(tableRange)) {
                CacheTableBounds(tableRange);
            }
            return rangeInfoByTableRange[tableRange];
        }
        /// <summary>
        /// Drops a table's cached bounds so the next GetCachedTableBounds call recomputes them, for
        /// example after rows or columns change size.
        /// </summary>
        internal void RemoveCachedTableBounds(FarPoint.Win.Spread.Model.ITableRange tableRange)
        {
            if (rangeInfoByTableRange.ContainsKey(tableRange)) {
                rangeInfoByTableRange.Remove(tableRange);
            }
        }
        /// <summary>
        /// Reports whether a point lies on the active totals button, using ActiveButton.Area2. In
        /// touch mode the rectangle grows by 6 pixels on every side, so a 16x16 button tests as
        /// 28x28. Inflate works on a local copy of the struct. Nothing counts as a hit while a
        /// modeless form is showing.
        /// </summary>
        private bool IsPointInTotalsButton(Point point)
        {
            if (IsModelessFormShowing) {
                return false;
            }
            if (!ActiveButton.Area2.IsEmpty) {
                Rectangle bounds = ActiveButton.Area2;
                if (IsTouchStatus) {
                    bounds.Inflate(6, 6);
                }
                bool contains = bounds.Contains(point);
                if (IsTouchStatus) {
                    bounds.Inflate(-6, -6);
                }
                return contains;
            }
            return false;
        }
        /// <summary>
        /// Opens or closes the totals-row function list for the active cell. The list opens only
        /// when the sheet exists, the button area is set and dropDownClosing is clear. A call while
        /// dropDownClosing is set takes the final branch, which hides any open pop-up and clears
        /// the flag, so clicking the button again closes the list. When ActiveButton.Enabled2 is
        /// true the method returns without doing anything.
        /// </summary>
        private void ShowTotalsFunctionMenu(SheetView sheet, TableView table, Rectangle screenBounds)
        {
            if (sheet != null && ActiveButton.Area2 != Rectangle.Empty && !dropDownClosing) {
                if (ActiveButton.Enabled2) {
                    return;
                }
                if (table == null) {
                    // With no table passed in, the table under the active cell is used.
                    table = sheet.GetTable(sheet.ActiveRowIndex, sheet.ActiveColumnIndex);
                }
                int columnPane = GetActiveColumnPaneIndex();
                int rowPane = GetActiveRowPaneIndex();
                // The pane indexes may be adjusted for frozen trailing rows and columns before the
                // cell's segments are looked up; a cell with no visible segment gets no list.
                TrimFrozenTrailingCells(sheet, ref rowPane, ref columnPane);
                BandRange rowBand = GetRowPaneSegment(rowPane, sheet.ActiveRowIndex);
                ColumnSegment columnSegment = GetColumnPaneSegment(columnPane, sheet.ActiveColumnIndex);
                if (rowBand == null || columnSegment == null) {
                    return;
                }
                ListBox listBox = new ListBox();
                System.Resources.ResourceManager resources = SpreadResources.ResourceStrings2;
                // The item order is the index contract shared with GetTotalsCalculationForIndex: 0
                // None, 1 Average, 2 Count, 3 CountNumbers, 4 Max, 5 Min, 6 Sum, 7 StdDev, 8 Var,
                // 9 More Functions.
                listBox.Items.Add(resources.GetString("TotalFunction.None"));
                listBox.Items.Add(resources.GetString("TotalFunction.Average"));
                listBox.Items.Add(resources.GetString("TotalFunction.Count"));
                listBox.Items.Add(resources.GetString("TotalFunction.CountNumbers"));
                listBox.Items.Add(resources.GetString("TotalFunction.Max"));
                listBox.Items.Add(resources.GetString("TotalFunction.Min"));
                listBox.Items.Add(resources.GetString("TotalFunction.Sum"));
                listBox.Items.Add(resources.GetString("TotalFunction.StdDev"));
                listBox.Items.Add(resources.GetString("TotalFunction.Var"));
                listBox.Items.Add(resources.GetString("TotalFunction.MoreFunctions"));
                listBox.MouseMove += new MouseEventHandler(OnTotalsListMouseMove);
                listBox.MouseUp += new MouseEventHandler(OnTotalsListMouseUp);
                listBox.KeyDown += new KeyEventHandler(OnTotalsListKeyDown);
                // The totals function is read by the column's offset inside the table: active
                // column minus the data range's first column.
                GrapeCity.Spreadsheet.TotalsCalculation current = table.GetColumnTotalsFunction(sheet.ActiveColumnIndex - table.DataRange.Column);
                // A value of -1 cast to TotalsCalculation marks a column whose total is not one of
                // the listed functions, and it preselects More Functions at index 9.
                if (current != (GrapeCity.Spreadsheet.TotalsCalculation)(-1)) {
                    switch (current) {
                    case GrapeCity.Spreadsheet.TotalsCalculation.Maximum:
                        listBox.SelectedIndex = 4;
                        break;
                    case GrapeCity.Spreadsheet.TotalsCalculation.Minimum:
                        listBox.SelectedIndex = 5;
                        break;
                    case GrapeCity.Spreadsheet.TotalsCalculation.StandardDeviation:
                        listBox.SelectedIndex = 7;
                        break;
                    case GrapeCity.Spreadsheet.TotalsCalculation.Sum:
                        listBox.SelectedIndex = 6;
                        break;
                    case GrapeCity.Spreadsheet.TotalsCalculation.Variance:
                        listBox.SelectedIndex = 8;
                        break;
                    case GrapeCity.Spreadsheet.TotalsCalculation.None:
                        listBox.SelectedIndex = 0;
                        break;
                    case GrapeCity.Spreadsheet.TotalsCalculation.Average:
                        listBox.SelectedIndex = 1;
                        break;
                    case GrapeCity.Spreadsheet.TotalsCalculation.Count:
                        listBox.SelectedIndex = 2;
                        break;
                    case GrapeCity.Spreadsheet.TotalsCalculation.CountNums:
                        listBox.SelectedIndex = 3;
                        break;
                    }
                }
                else {
                    listBox.SelectedIndex = 9;
                }
                ToolStripControlHost host = new ToolStripControlHost(listBox);
                host.Margin = Padding.Empty;
                host.Padding = Padding.Empty;
                host.AutoSize = false;
                ToolStripDropDown dropDown = new ToolStripDropDown();
                dropDown.Padding = Padding.Empty;
                dropDown.Margin = Padding.Empty;
                dropDown.Items.Add(host);
                // dropDownClosing is set before Show; OnTotalsMenuClosed keeps it set only when
                // the list was closed by a click on the totals button itself.
                dropDown.Closed += new ToolStripDropDownClosedEventHandler(OnTotalsMenuClosed);
                dropDownClosing = true;
                Point location = Point.Empty;
                int offset = 0;
                Rectangle spreadScreenBounds = spreadControl.RectangleToScreen(spreadControl.ClientRectangle);
                Size listSize = listBox.Size;
                // This uses the same flip-above rule as the filter menu, based on the list box's
                // current height.
                if (spreadScreenBounds.Y + rowBand.Start + rowBand.Count + listSize.Height > screenBounds.Height && screenBounds.Height > listSize.Height) {
                    offset = listSize.Height + rowBand.Count;
                }
                // The list starts at the column's left edge, or one button width further left in
                // right-to-left layout, and its width is the column plus the button.
                if (spreadControl.RightToLeft == RightToLeft.Yes) {
                    location = new Point(columnSegment.Start - ActiveButton.Area2.Width, rowBand.Start + rowBand.Count - offset);
                }
                else {
                    location = new Point(columnSegment.Start, rowBand.Start + rowBand.Count - offset);
                }
                // Any open cell edit is ended before the list takes focus.
                if (EditMode) {
                    StopCellEditing();
                }
                spreadControl.toolStripDropDown = dropDown;
                listBox.Size = new Size(columnSegment.Width + ActiveButton.Area2.Width, listBox.PreferredHeight);
                dropDown.Show(spreadControl, location, ToolStripDropDownDirection.Default);
                // The size is applied again after Show, so the list keeps the column-plus-button
                // width and its preferred height once displayed.
                listBox.Size = new Size(columnSegment.Width + ActiveButton.Area2.Width, listBox.PreferredHeight);
                return;
            }
            if (spreadControl.toolStripDropDown != null && spreadControl.toolStripDropDown.Visible) {
                spreadControl.toolStripDropDown.Hide();
            }
            dropDownClosing = false;
        }
        /// <summary>
        /// Commits the highlighted totals function when the key code equals the value of
        /// SortUnsortedImageDisabled. The hosting drop-down is closed before the change is applied.
        /// </summary>
        private void OnTotalsListKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == (Keys)SortUnsortedImageDisabled) {
                ((ToolStripDropDown)((Control)sender).Parent).Close();
                ApplyTotalsCalculation(GetTotalsCalculationForIndex(((ListBox)sender).SelectedIndex));
            }
        }
        /// <summary>
        /// Commits the highlighted function only when the button is released inside the list. A
        /// release outside it leaves the list open.
        /// </summary>
        private void OnTotalsListMouseUp(object sender, MouseEventArgs e)
        {
            ListBox listBox = (ListBox)sender;
            if (listBox.ClientRectangle.Contains(e.Location)) {
                ((ToolStripDropDown)((Control)sender).Parent).Close();
                ApplyTotalsCalculation(GetTotalsCalculationForIndex(listBox.SelectedIndex));
            }
        }
        /// <summary>
        /// Maps a list index back to a calculation, the inverse of the preselection switch. Index 9
        /// yields the -1 marker for More Functions, and index 0 or any unlisted index, such as -1
        /// when nothing is selected, yields None.
        /// </summary>
        private GrapeCity.Spreadsheet.TotalsCalculation GetTotalsCalculationForIndex(int index)
        {
            switch (index) {
            case 1:
                return GrapeCity.Spreadsheet.TotalsCalculation.Average;
            case 2:
                return GrapeCity.Spreadsheet.TotalsCalculation.Count;
            case 3:
                return GrapeCity.Spreadsheet.TotalsCalculation.CountNums;
            case 4:
                return GrapeCity.Spreadsheet.TotalsCalculation.Maximum;
            case 5:
                return GrapeCity.Spreadsheet.TotalsCalculation.Minimum;
            case 6:
                return GrapeCity.Spreadsheet.TotalsCalculation.Sum;
            case 7:
                return GrapeCity.Spreadsheet.TotalsCalculation.StandardDeviation;
            case 8:
                return GrapeCity.Spreadsheet.TotalsCalculation.Variance;
            case 9:
                return (GrapeCity.Spreadsheet.TotalsCalculation)(-1);
            default:
                return GrapeCity.Spreadsheet.TotalsCalculation.None;
            }
        }
        /// <summary>
        /// Applies a chosen totals function to the active column of the table under the active
        /// cell. The -1 marker opens the Insert Function dialog instead. When a cell editor is
        /// active, the column function is set and the editor is refreshed. Otherwise the change
        /// goes through an undo action when undo is allowed, or straight to the table.
        /// </summary>
        private void ApplyTotalsCalculation(GrapeCity.Spreadsheet.TotalsCalculation calculation)
        {
            SheetView sheet = GetSheetView();
            if (sheet == null || spreadControl == null) {
                return;
            }
            TableView table = sheet.GetTable(sheet.ActiveRowIndex, sheet.ActiveColumnIndex);
            if (table == null) {
                return;
            }
            if (calculation == (GrapeCity.Spreadsheet.TotalsCalculation)(-1)) {
                FarPoint.Win.Spread.Dialogs.BuiltInDialogs.CreateInsertFunctionForm(spreadControl, false, null, (GrapeCity.CalcEngine.FunctionCategory)255);
            }
            else {
                if (activeEditor != null) {
                    // The column's name is looked up by its offset in the table; for a table
                    // starting at column 3 with active column 5, the offset is 2.
                    string formula = FarPoint.Win.Spread.Model.Parser.Default.FormatSubtotal(table.TableColumns[sheet.ActiveColumnIndex - table.DataRange.Column].Name, calculation);
                    int columnOffset = sheet.ActiveColumnIndex - table.DataRange.Column;
                    table.SetColumnTotalsFunction(columnOffset, calculation);
                    // In permanent edit mode without user formulas, a general editor is reloaded
                    // with the total row's computed value and marked unmodified. Any other editor
                    // has its edit cancelled.
                    if (EditModePermanentInternal && !AllowUserFormulasInternal) {
                        if (editorControl != null) {
                            if (editorControl is FarPoint.Win.Spread.CellType.GeneralEditor generalEditor) {
                                activeEditor.SetEditorValue(sheet.GetValue(table.TotalRowIndex, sheet.ActiveColumnIndex));
                                generalEditor.SetDirtyState(false);
                                generalEditor.EditBox.Modified = false;
                                return;
                            }
                        }
                        activeEditor.CancelEditing();
                    }
                    else {
                        // Otherwise the editor shows the subtotal formula text with a leading "=".
                        activeEditor.SetEditorValue(string.Format("={0}", formula));
                    }
                }
                else {
                    if (AllowUndoInternal) {
                        // Exceptions from the undo action are swallowed, so a failed change leaves
                        // the sheet as the action left it and raises no error.
                        try {
                            TotalsFormulaUndoAction undoAction = new TotalsFormulaUndoAction(sheet, sheet.ActiveRowIndex, sheet.ActiveColumnIndex, null, true, table.Name, (sheet.ActiveColumnIndex - table.DataRange.Column), calculation);
                            UndoManager.PerformUndoAction(undoAction);
                        }
                        catch {
                        }
                    }
                    else {
                        table.SetColumnTotalsFunction(sheet.ActiveColumnIndex - table.DataRange.Column, calculation);
                    }
                }
            }
        }
        /// <summary>
        /// Receives a formula from the function dialog and sets it as the active column's total
        /// formula. A leading "=" is stripped, so "=A1+1" is stored as "A1+1". With an active
        /// editor, the table is updated and the editor shows the formula with "=". Otherwise a cell
        /// edit undo action is used when undo is allowed, with exceptions swallowed, or the table
        /// is updated directly.
        /// </summary>
        private void OnFormulaApplied(object sender, ApplyEventArgs e)
        {
            SheetView sheet = GetSheetView();
            if (sheet == null || spreadControl == null) {
                return;
            }
            TableView table = sheet.GetTable(sheet.ActiveRowIndex, sheet.ActiveColumnIndex);
            if (table == null) {
                return;
            }
            string formula = e.Formula;
            if (formula.StartsWith("=")) {
                formula = formula.Remove(0, 1);
            }
            if (activeEditor != null) {
                table.SetColumnTotalFormula(sheet.ActiveColumnIndex - table.DataRange.Column, formula);
                activeEditor.SetEditorValue(string.Format("={0}", formula));
            }
            else {
                if (AllowUndoInternal) {
                    FarPoint.Win.Spread.UndoRedo.CellEditUndoAction undoAction = null;
                    if (formula != null) {
                        undoAction = new FarPoint.Win.Spread.UndoRedo.CellEditUndoAction(sheet, sheet.ActiveRowIndex, sheet.ActiveColumnIndex, formula, true);
                    }
                    try {
                        if (undoAction != null) {
                            UndoManager.PerformUndoAction(undoAction);
                        }
                    }
                    catch {
                    }
                }
                else {
                    table.SetColumnTotalFormula(sheet.ActiveColumnIndex - table.DataRange.Column, formula);
                }
            }
        }
        /// <summary>
        /// Hot-tracks the pointer: the item under the mouse becomes selected, and
        /// ListBox.IndexFromPoint returns NoMatches (-1) below the last item, which clears the
        /// selection.
        /// </summary>
        private void OnTotalsListMouseMove(object sender, MouseEventArgs e)
        {
            ((ListBox)sender).SelectedIndex = ((ListBox)sender).IndexFromPoint(e.Location);
        }
        /// <summary>
        /// Detaches every handler ShowTotalsFunctionMenu attached, reached through the single
        /// hosted list, and releases the control's pop-up reference. dropDownClosing stays set only
        /// when an app click landed on the totals button. In that case the click's own call to
        /// ShowTotalsFunctionMenu sees the flag, clears it and does not reopen the list.
        /// </summary>
        private void OnTotalsMenuClosed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            ListBox listBox = (((ToolStripControlHost)((ToolStripDropDown)sender).Items[0]).Control as ListBox);
            listBox.MouseMove -= new MouseEventHandler(OnTotalsListMouseMove);
            listBox.MouseUp -= new MouseEventHandler(OnTotalsListMouseUp);
            listBox.KeyDown -= new KeyEventHandler(OnTotalsListKeyDown);
            ((ToolStripDropDown)sender).Closed -= new ToolStripDropDownClosedEventHandler(OnTotalsMenuClosed);
            if (e.CloseReason != ToolStripDropDownCloseReason.AppClicked || !dropDownClosing || spreadControl == null || !IsPointInTotalsButton(spreadControl.PointToClient(Cursor.Position))) {
                dropDownClosing = false;
            }
            spreadControl.toolStripDropDown = null;
        }
        /// <summary>
        /// Classifies a point within a table cell for selection and resizing. Returns null when the
        /// table or its owner is missing. Row and column flags come from comparing the cell with
        /// the cached table bounds. Selection areas are a strip along the top of a first-row cell
        /// and a strip along the left edge of a first-column cell, or the right edge in
        /// right-to-left layout.
        /// </summary>
        private CellHitResult GetButtonHitInfo(TableView table, int row, int column, int x, int y, int width, int height, Point point)
        {
            if (table == null || table.Owner == null) {
                return null;
            }
            ReorderedBounds tableBounds = GetCachedTableBounds(table);
            CellHitResult result = new CellHitResult();
            bool isFirstRow = tableBounds.Right == row;
            bool isLastRow = tableBounds.Bottom == row;
            result.IsHeaderRow = table.HeaderRowVisible & isFirstRow;
            result.IsTotalRow = table.TotalRowVisible & isLastRow;
            result.IsFirstColumn = tableBounds.Left == column;
            result.IsLastColumn = tableBounds.Top == column;
            Rectangle horizontalArea = Rectangle.Empty;
            Rectangle verticalArea = Rectangle.Empty;
            // The strip thicknesses follow GetButtonSize, from the cell's width for the vertical
            // strip and from its height for the horizontal one.
            int areaWidth = GetButtonSize(width);
            int areaHeight = GetButtonSize(height);
            if (isFirstRow) {
                horizontalArea = new Rectangle(x, y, width, areaHeight);
            }
            if (result.IsFirstColumn && spreadControl.RightToLeft != RightToLeft.Yes) {
                verticalArea = new Rectangle(x, y, areaWidth, height);
            }
            else if (result.IsFirstColumn && spreadControl.RightToLeft == RightToLeft.Yes) {
                verticalArea = new Rectangle((x + width) - areaWidth, y, areaWidth, height);
            }
            bool inHorizontalArea = horizontalArea.Contains(point);
            bool inVerticalArea = verticalArea.Contains(point);
            // Selection areas are reported only in Normal or ReadOnly operation mode, with cell
            // selection blocks allowed and a cell selection unit. The table area is the overlap of
            // the column and row areas.
            if (table.Owner.OperationModeInternal == OperationMode.Normal || table.Owner.OperationModeInternal == OperationMode.ReadOnly) {
                if ((SelectionBlockOptionsInternal & SelectionBlockOptions.Cells) == SelectionBlockOptions.Cells && table.Owner.SelectionUnitInternal == Model.SelectionUnit.Cell) {
                    result.InColumnSelectArea = isFirstRow & inHorizontalArea;
                    result.InRowSelectArea = result.IsFirstColumn & inVerticalArea;
                    result.InTableSelectArea = result.InColumnSelectArea && result.InRowSelectArea;
                }
            }
            // On an unprotected sheet, the last-row, last-column cell gets a resize handle: a
            // square with side 2 * CornerMarkSize * ScaleDimensionX. It sits in the bottom-right
            // corner, or bottom-left in right-to-left layout. The point must be in both strips, so
            // only that corner square counts; with corner mark 3 at scale 1 it is 6x6.
            if (!table.Owner.Protect & isLastRow && result.IsLastColumn) {
                areaHeight = areaWidth = 2 * (int)(spreadControl.ActiveSkin.CornerMarkSize * ScaleDimensionX);
                horizontalArea = new Rectangle(x, y + height - areaHeight, width, areaHeight);
                if (spreadControl.RightToLeft != RightToLeft.Yes) {
                    verticalArea = new Rectangle((x + width) - areaWidth, y, areaWidth, height);
                }
                else {
                    verticalArea = new Rectangle(x, y, areaWidth, height);
                }
                inHorizontalArea = horizontalArea.Contains(point);
                inVerticalArea = verticalArea.Contains(point);
                result.InResizeHandle = inHorizontalArea & inVerticalArea;
            }
            return result;
        }
        /// <summary>
        /// Strip thickness is a third of the extent, at least 8, at most half the extent and at
        /// most 40. Examples: 10 gives 5, 20 gives 8, 60 gives 20 and 150 gives 40.
        /// </summary>
        private int GetButtonSize(int extent)
        {
            return Math.Min(40, Math.Min(extent / 2, Math.Max(extent / 3, 8)));
        }
        /// <summary>
        /// Tests the editor overlay's field button, inflated by 6 pixels in touch mode. A hit also
        /// has to fall inside the pane's viewport rectangle, so a button partly scrolled out of the
        /// pane only counts where it is visible.
        /// </summary>
        private bool IsPointInSuggestionButton(Point point, int rowPane, int columnPane)
        {
            if (ActiveEditorOverlay == null || !ActiveEditorOverlay.HasFields || IsModelessFormShowing) {
                return false;
            }
            Rectangle bounds = ActiveEditorOverlay.Bounds2;
            if (IsTouchStatus) {
                bounds.Inflate(6, 6);
            }
            bool contains = bounds.Contains(point);
            if (IsTouchStatus) {
                bounds.Inflate(-6, -6);
            }
            if (contains) {
                return GetViewportRectangle(rowPane, columnPane, true).Contains(point);
            }
            return contains;
        }
        /// <summary>
        /// Tests the hover button's Area2 with the same touch inflation and modeless-form rule as
        /// IsPointInTotalsButton.
        /// </summary>
        private bool IsPointInSuggestionArea(Point point)
        {
            if (IsModelessFormShowing) {
                return false;
            }
            if (!HoverButton.Area2.IsEmpty) {
                Rectangle bounds = HoverButton.Area2;
                if (IsTouchStatus) {
                    bounds.Inflate(6, 6);
                }
                bool contains = bounds.Contains(point);
                if (IsTouchStatus) {
                    bounds.Inflate(-6, -6);
                }
                return contains;
            }
            return false;
        }
        /// <summary>
        /// Opens or closes the data-validation suggestion list for the active cell. The list opens
        /// only when suggestions, the sheet and the hover button area exist and no commit is
        /// pending. A call while the cell is being edited only ends the edit and shows nothing. A
        /// call while a commit is pending hides the open pop-up and clears the flag, which makes
        /// the button a toggle.
        /// </summary>
        private void ShowSuggestionList(SheetView sheet, Rectangle screenBounds, GrapeCity.Spreadsheet.DataValidationSuggestionList suggestions)
        {
            if (suggestions != null && sheet != null && HoverButton.Area2 != Rectangle.Empty && !DropDownCommitPending) {
                if (EditMode) {
                    StopCellEditing();
                    return;
                }
                if (!HoverButton.Enabled2) {
                    int columnPane = GetActiveColumnPaneIndex();
                    int rowPane = GetActiveRowPaneIndex();
                    GridLayout2 layout = GetViewportLayout(true);
                    BandRange rowBand = GetRowPaneSegment(rowPane, sheet.ActiveRowIndex);
                    ColumnSegment columnSegment = GetColumnPaneSegment(columnPane, sheet.ActiveColumnIndex);
                    // When the active column is in frozen trailing columns that do not stick to
                    // the edge, the segment lookup can miss at the last pane index. The previous
                    // pane is tried instead, and the index moves with it. Rows are handled the
                    // same way below.
                    if (columnSegment == null && columnPane == layout.ColumnCount) {
                        if (sheet.FrozenTrailingColumnCount > 0 && !sheet.IsTrailingColumnStickToEdge()) {
                            if ((columnSegment = GetColumnPaneSegment(columnPane - 1, sheet.ActiveColumnIndex)) != null) {
                                columnPane--;
                            }
                        }
                    }
                    if (rowBand == null && rowPane == layout.RowCount) {
                        if (sheet.FrozenTrailingRowCount > 0 && !sheet.IsTrailingRowStickToEdge()) {
                            if ((rowBand = GetRowPaneSegment(rowPane - 1, sheet.ActiveRowIndex)) != null) {
                                rowPane--;
                            }
                        }
                    }
                    CellSpanInfo span = GetSpanSegment(rowPane, columnPane, sheet.ActiveRowIndex, sheet.ActiveColumnIndex);
                    int x, y, width, height;
                    // A span with Mode 0 supplies the cell's view rectangle; otherwise both
                    // segments are needed, and the list is not shown without them.
                    if (span != null && span.Mode == 0) {
                        x = span.ViewColumn;
                        y = span.ViewRow;
                        width = span.ViewColumnCount;
                        height = span.ViewRowCount;
                    }
                    else {
                        if (rowBand == null || columnSegment == null) {
                            return;
                        }
                        x = columnSegment.Start;
                        y = rowBand.Start;
                        width = columnSegment.Width;
                        height = rowBand.Count;
                    }
                    DropDownListBox listBox = new DropDownListBox(sheet);
                    // A new BindingContext lets the list bind to the suggestions before it is
                    // parented, showing Text and returning Value.
                    listBox.BindingContext = new BindingContext();
                    listBox.DisplayMember = "Text";
                    listBox.ValueMember = "Value";
                    listBox.DataSource = suggestions;
                    listBox.MouseUp += new MouseEventHandler(OnSuggestionListMouseUp);
                    listBox.MouseMove += new MouseEventHandler(OnSuggestionListMouseMove);
                    listBox.KeyDown += new KeyEventHandler(OnSuggestionListKeyDown);
                    string text = sheet.GetText(sheet.ActiveRowIndex, sheet.ActiveColumnIndex);
                    int selectedIndex = -1;
                    // Preselects the first suggestion whose Text matches the cell text exactly,
                    // using ordinal, case-sensitive comparison; with no match the selection stays
                    // -1.
                    for (int i = 0, count = suggestions.Count; i < count; i++) {
                        if (string.Equals(text, suggestions[i].Text)) {
                            selectedIndex = i;
                            break;
                        }
                    }
                    listBox.SelectedIndex = selectedIndex;
                    ToolStripControlHost host = new ToolStripControlHost(listBox);
                    host.Margin = Padding.Empty;
                    host.Padding = Padding.Empty;
                    host.AutoSize = false;
                    ToolStripDropDown dropDown = new ToolStripDropDown();
                    dropDown.Padding = Padding.Empty;
                    dropDown.Margin = Padding.Empty;
                    dropDown.Items.Add(host);
                    dropDown.Closed += new ToolStripDropDownClosedEventHandler(OnSuggestionDropDownClosed);
                    DropDownCommitPending = true;
                    Point location = Point.Empty;
                    int offset = 0;
                    Rectangle spreadScreenBounds = spreadControl.RectangleToScreen(spreadControl.ClientRectangle);
                    float zoom = spreadControl.EffectiveZoomFactor;
                    // The height is the preferred height scaled by zoom and capped at 111 pixels
                    // times zoom. Example: zoom 1 with preferred 200 gives 111; zoom 2 with
                    // preferred 60 gives 120, under the 222 cap.
                    int listHeight = (int)(listBox.PreferredHeight * zoom);
                    int maxHeight = (int)(111f * zoom);
                    if (listHeight > maxHeight) {
                        listHeight = maxHeight;
                    }
                    // The list flips above the cell when it would pass the screen height, using
                    // the capped height.
                    if (spreadScreenBounds.Y + y + height + listHeight > screenBounds.Height && screenBounds.Height > listHeight) {
                        offset = listHeight + height;
                    }
                    if (spreadControl.RightToLeft == RightToLeft.Yes) {
                        location = new Point(x - HoverButton.Area2.Width, y + height - offset);
                    }
                    else {
                        location = new Point(x, y + height - offset);
                    }
                    spreadControl.toolStripDropDown = dropDown;
                    listBox.Size = new Size(width + HoverButton.Area2.Width, listHeight);
                    dropDown.Show(spreadControl, location, ToolStripDropDownDirection.Default);
                    // Preferred height is read again after Show and the same cap is applied, so
                    // the final size reflects the list once it is displayed.
                    listHeight = (int)(listBox.PreferredHeight * zoom);
                    if (listHeight > maxHeight) {
                        listHeight = maxHeight;
                    }
                    listBox.Size = new Size(width + HoverButton.Area2.Width, listHeight);
                    // Focus moves to the list so the keyboard handler receives keys at once.
                    listBox.Focus();
                    return;
                }
            }
            else {
                if (spreadControl.toolStripDropDown != null && spreadControl.toolStripDropDown.Visible) {
                    spreadControl.toolStripDropDown.Hide();
                }
                DropDownCommitPending = false;
            }
        }
        /// <summary>
        /// Clears the pending-commit flag when a suggestion pop-up closes.
        /// </summary>
        private void OnSuggestionMenuClosed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            DropDownCommitPending = false;
        }
        /// <summary>
        /// Hot-tracks the suggestion under the pointer, like OnTotalsListMouseMove.
        /// </summary>
        private void OnSuggestionListMouseMove(object sender, MouseEventArgs e)
        {
            ((ListBox)sender).SelectedIndex = ((ListBox)sender).IndexFromPoint(e.Location);
        }
        /// <summary>
        /// Applies the highlighted suggestion with Direction.Up when the button is released inside
        /// the list. The pop-up closes first.
        /// </summary>
        private void OnSuggestionListMouseUp(object sender, MouseEventArgs e)
        {
            ListBox listBox = (ListBox)sender;
            if (listBox.ClientRectangle.Contains(e.Location)) {
                ((ToolStripDropDown)((Control)sender).Parent).Close();
                ApplySuggestion(listBox.SelectedItem, GrapeCity.Spreadsheet.Direction.Up);
            }
        }
        /// <summary>
        /// Applies the highlighted suggestion when the key code equals the value of
        /// SortUnsortedImageDisabled, the same key test the totals list uses.
        /// </summary>
        private void OnSuggestionListKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == (Keys)SortUnsortedImageDisabled) {
                ((ToolStripDropDown)((Control)sender).Parent).Close();
                ApplySuggestion(((ListBox)sender).SelectedItem, GrapeCity.Spreadsheet.Direction.Up);
            }
        }
    }
}
