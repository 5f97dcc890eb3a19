/*
 * Builds, places and tears down the drop-downs a spreadsheet view shows over cells: the
 * filter/sort menu for auto-filters and tables, the totals-function picker for a table's total
 * row, and the data-validation suggestion list. Painting records each filter arrow's rectangle in
 * per-cell dictionaries for later hit tests, and a table's visible bounds are computed once into
 * tableRangeCache. The totals and suggestion popups are ToolStripDropDowns hosting a ListBox,
 * placed under the active cell and flipped above it when they would run past the viewport. Their
 * flags isTotalsMenuOpen and isSuggestionMenuOpen are set on show and cleared by the Closed
 * handlers, except when the closing click lands on the menu's own button; the next show call then
 * sees the flag set and only hides, so that click toggles the menu off.
 */
using System;
using System.Collections.Generic;
using System.Resources;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.Serialization;

using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.CellType;
using GrapeCity.Spreadsheet.PivotTables;

namespace FarPoint.Win.Spread
{
    public partial class SpreadView : ISerializable, IDisposable, IFormulaContext
    {
        #region Private Methods

        /// <summary>
        /// Acts as a toggle driven by the arrow click. If the menu is visible it closes it. If
        /// cachedBounds is still set, it only resets that field. Otherwise it remembers the arrow
        /// rectangle, replaces any old FilterDropDown with a new one for the clicked column, and
        /// shows it under the header cell.
        /// </summary>
        private void ShowFilterPopup(SheetView sheetView, Rectangle arrowBounds, Rectangle viewPortBounds, SheetSegment rowSegment, AxisBand columnBand, TableView tableView, CellSpan cellSpan)
        {
            // Clicking the arrow while its menu is open closes the menu; cachedBounds is cleared
            // first so a later click opens it again.
            if (ModelessForm != null && ModelessForm.Visible)
            {
                cachedBounds = Rectangle.Empty;
                ModelessForm.Close();
                return;
            }
            // A set cachedBounds with no visible menu means the previous menu is gone but its
            // arrow was not reset; this call consumes that state and shows nothing.
            if (cachedBounds != Rectangle.Empty)
            {
                cachedBounds = Rectangle.Empty;
                return;
            }
            cachedBounds = arrowBounds; // Take the rectangle used for the down arrow, even if we don't end up showing filter UI,
                     // which is what we use to check when we see a left-up mouse event to see if we were clicking
                     // on the down arrow, and should just close the filter UI again instead of bring it back up.

            if (ModelessForm != null)
            {
                // The old form is unhooked before disposal so OnFilterMenuClosed and
                // OnContextMenuClosed are not raised by a disposed instance.
                ModelessForm.FilterChanged -= OnFilterMenuClosed;
                ModelessForm.Closed -= OnContextMenuClosed;
                ModelessForm.Dispose();
            }

            // For a spanned header the span's first column selects the table column; otherwise the
            // band's own column index is used.
            int colIndexForTable = cellSpan == null ? columnBand.Index : cellSpan.ColumnIndex;

            ModelessForm = new FilterDropDown(sheetView, colIndexForTable, tableView, (IPivotField)null);
            ModelessForm.FilterChanged += OnFilterMenuClosed;
            ModelessForm.Closed += OnContextMenuClosed;
            // The menu itself is laid out left-to-right; right-to-left placement is handled only
            // by choosing pt below.
            ModelessForm.RightToLeft = RightToLeft.No;

            Point pt = Point.Empty;
            int extraY = 0;

            Rectangle screenBounds = spreadControl.RectangleToScreen(spreadControl.ClientRectangle);
            Size size = ModelessForm.GetPreferredSize(Size.Empty);
            // Flips the menu above the cell when it would pass the viewport height. Example:
            // screen Y 100, row origin 200, row height 20, menu height 300, viewport 600: 620 >
            // 600 and 600 > 300, so extraY = 320 and the menu's top is 200 + 20 - 320 = -100,
            // putting its bottom at the row's top.
            if ((screenBounds.Y + rowSegment.Origin + rowSegment.Size + size.Height > viewPortBounds.Height) && viewPortBounds.Height > size.Height)
                extraY =  size.Height + rowSegment.Size;
            if (spreadControl.RightToLeft == RightToLeft.Yes)
            {
                // In right-to-left mode the menu's left edge meets the column's start.
                pt = new Point(columnBand.Start, rowSegment.Origin + rowSegment.Size - extraY);
            }
            else
            {
                // Left-to-right: the menu's right edge lines up with the column's right edge,
                // Start + Size - menu width.
                pt = new Point(columnBand.Start + columnBand.Size - size.Width, rowSegment.Origin + rowSegment.Size - extraY);
            }
            BeginDragFill(false, true);

            // A synthetic mouse event at the popup point, with the current buttons, lets the owner
            // veto the menu or swap it through the ref argument; the table is passed as the target
            // when there is one, else the sheet.
            MouseEventArgs args = new MouseEventArgs(Control.MouseButtons, 1, pt.X, pt.Y, 0);

            ContextMenuStrip cm = ModelessForm;

            if (Owner.ShouldShowContextMenu(args, ref cm, tableView == null ? (object)sheetView : (object)tableView, ContextMenuType.TabStrip))
            {
                // cm is shown rather than ModelessForm because the owner may have replaced it.
                cm.Show(spreadControl, pt, ToolStripDropDownDirection.Default);
                cm.Focus();
            }
        }

        /// <summary>
        /// Draws the square filter/sort arrow in a cell's bottom-right corner (bottom-left in
        /// right-to-left), records its bounds for hit testing, and for table headers derives the
        /// icon state from the table instead of the passed states.
        /// </summary>
        private void PaintFilterButton(Graphics graphics, int row, int column, FilterState filterState, SortState sortState, TableView tableView,
            Rectangle cellRectangle, int drawingRow, int drawingColumn, bool needSetFilterArrowSmart)
        {
            int rightMargin = spreadControl.ActiveSkin.autoFilterDropDownArrowMargin;
            // Side is the smallest of the cell's width and height less the margin and 17 pixels
            // scaled. Example: 64x20 cell, margin 2, auto scale 1.5: min(62, 18, 25) = 18.
            int arrowButtonHeight = Math.Min(Math.Min(cellRectangle.Width - rightMargin, cellRectangle.Height - rightMargin), (int)(17f * (spreadControl != null && spreadControl.SpreadScaleMode == ScaleMode.Auto ? spreadControl.ScaleFactor : 1f)));
            // Buttons of 2 pixels or less are neither drawn nor registered, so they cannot be hit
            // either.
            if (arrowButtonHeight <= 2)
                return;

            SpreadWorksheetAdapter worksheet = GetSheetView().Worksheet;

            Rectangle arrowBounds;

            if (((GrapeCity.Spreadsheet.LayoutManager)worksheet.SpreadLayout).IsMergedCellAvailable(drawingRow, drawingColumn, drawingRow, drawingColumn))
            {
                arrowBounds = new Rectangle(cellRectangle.Right - arrowButtonHeight, cellRectangle.Bottom - arrowButtonHeight, arrowButtonHeight, arrowButtonHeight);
            }
            else
            {
                arrowBounds = new Rectangle(cellRectangle.Right - arrowButtonHeight, cellRectangle.Bottom - arrowButtonHeight, arrowButtonHeight, arrowButtonHeight);
            }

            if (spreadControl.RightToLeft == RightToLeft.Yes)
            {
                // Only X moves for right-to-left; size and vertical placement stay the same.
                arrowBounds.X = cellRectangle.X;
            }            

            var key = new DropDownButtonInfo(arrowBounds, needSetFilterArrowSmart);
            if (tableView == null)
            {
                #region Auto Filters
                // Auto-filter buttons drawn with drawingRow -1 go into dragFillStateByKey under a
                // -1 row key; others go into buttonsByCell keyed by the drawn cell.
                if (drawingRow == -1)
                    dragFillStateByKey[new CellKey(row, column, -1, drawingColumn)] = key;
                else
                    buttonsByCell[new CellKey(row, column, drawingRow, drawingColumn)] = key;
                #endregion
            }
            else
            {
                // Table buttons are keyed by the table's first data row, so each header column of
                // a table has one entry regardless of where it is drawn.
                buttonsByCell[new CellKey(row, column, tableView.DataRange.Row, drawingColumn)] = key;
            }

            Image image;
            // For tables the incoming states are discarded: with no row filter the filter state is
            // None, and with no sort info the sort state stays Descending; each state has a
            // Disabled variant chosen when the control is disabled.
            if (tableView != null)
            {
                sortState = spreadControl.Enabled ? SortState.Descending : SortState.DescendingDisabled;
                filterState = FilterState.None;
                if (tableView.TableRowFilterInternal != null)
                {
                    if (tableView.TableRowFilterInternal.IsFiltered(drawingColumn))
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
                }

                ComplexSortInfo[] sortInfos = tableView.GetSortInfosForColumn(drawingColumn);
                // Only the first sort entry for the column decides the icon.
                ComplexSortInfo info = (sortInfos != null) ? sortInfos[0] : null;
                if (info != null)
                {
                    if (info.Ascending)
                    {
                        if (spreadControl.Enabled)
                            sortState = SortState.Ascending;
                        else
                            sortState = SortState.AscendingDisabled;
                    }
                    else
                    {
                        if (spreadControl.Enabled)
                            sortState = SortState.Descending;
                        else
                            sortState = SortState.DescendingDisabled;
                    }
                }
            }

            // The icon is scaled against the 17-pixel base; an 18-pixel button gives a factor of
            // about 1.06.
            image = GetSortFilterIcon(sortState, filterState, arrowButtonHeight / 17.0f);

            if (image != null)
                graphics.DrawImage(image, arrowBounds);
            // While this column's menu for the same table is open, a translucent gray layer (alpha
            // 50) marks its arrow as pressed; ModelessForm.PaddingScale is compared with
            // drawingColumn.
            if (ModelessForm != null && ModelessForm.Visible && ModelessForm.PaddingScale == drawingColumn && ModelessForm.tableView == tableView)
                using (Brush brush = new SolidBrush(Color.FromArgb(50, Color.Gray)))
                    graphics.FillRectangle(brush, arrowBounds);
        }

        /// <summary>
        /// Finds the last visible row and column of a table's data range by scanning backward for
        /// the first non-zero height or width; the first row and column stay at the range start
        /// even if hidden. Example: rows 5 to 9 with rows 8 and 9 at height 0 give last row 7. If
        /// all are hidden the last index stays -1.
        /// </summary>
        private void CacheTableRangeBounds(ITableRange tableRange)
        {
            CellRange cellRange = tableRange.DataRange;
            int row = cellRange.Row;
            int rowCount = cellRange.RowCount;

            int column = cellRange.Column;
            int columnCount = cellRange.ColumnCount;

            int dataFirstRow = row;
            int dataLastRow = -1;

            int dataFirstColumn = column;
            int dataLastColumn = -1;

            int rangeFirstRow = row;
            int rangeLastRow = row + rowCount - 1;

            int rangeFirstColumn = column;
            int rangeLastColumn = column + columnCount - 1;

            SheetView sv = GetSheetView();
            for (int r = rangeLastRow; r >= rangeFirstRow; r--)
            {
                if (sv.GetRowHeight(r) > 0)
                {
                    dataLastRow = r;
                    break;
                }
            }

            for (int c = rangeLastColumn; c >= rangeFirstColumn; c--)
            {
                if (sv.GetColumnWidth(c) > 0)
                {
                    dataLastColumn = c;
                    break;
                }
            }
            tableRangeCache.Add(tableRange, new SpanKey(dataFirstRow, dataFirstColumn, dataLastRow, dataLastColumn));
        }

        /// <summary>
        /// Bounds are computed on first request and then served from tableRangeCache; they reflect
        /// row and column sizes at that time until RemoveTableRangeBounds drops the entry.
        /// </summary>
        private SpanKey GetTableRangeBounds(ITableRange tableRange)
        {
            if (!tableRangeCache.ContainsKey(tableRange))
                CacheTableRangeBounds(tableRange);
            return tableRangeCache[tableRange];
        }

        internal void RemoveTableRangeBounds(ITableRange tableRange)
        {
            if (tableRangeCache.ContainsKey(tableRange))
                tableRangeCache.Remove(tableRange);
        }

        /// <summary>
        /// Hit test for the total-row button held in focusOverlay.Bounds2. It is false while a
        /// modeless form is showing or the rectangle is empty, and in touch mode the rectangle is
        /// enlarged by the padding values for a wider target.
        /// </summary>
        private bool IsPointOverTotalRow(Point p)
        {
            if (IsModelessFormShowing)
                return false;

            if (!focusOverlay.Bounds2.IsEmpty)
            {
                Rectangle rect = focusOverlay.Bounds2;
                if (IsTouchStatus)
                    rect.Inflate(DefaultPadding2, DefaultPadding3);

                bool result = rect.Contains(p);
                if (IsTouchStatus)
                    rect.Inflate(-DefaultPadding2, -DefaultPadding3);

                return result;
            }

            return false;
        }

        /// <summary>
        /// Toggle for the totals picker. When the overlay button has bounds and no picker is open
        /// it builds and shows one under the active cell; otherwise it hides whatever drop-down is
        /// registered on the control and clears isTotalsMenuOpen. An already visible overlay, or a
        /// missing row or column layout, returns without changing state.
        /// </summary>
        private void ShowTotalsMenu(SheetView sheetView, TableView tableView, Rectangle viewPortBounds)
        {
            if (sheetView != null && focusOverlay.Bounds2 != Rectangle.Empty && !isTotalsMenuOpen)
            {
                if (focusOverlay.IsVisible)
                    return;

                // With no table passed in, the table under the active cell is used.
                if (tableView == null)
                    tableView = sheetView.GetTable(sheetView.ActiveRowIndex, sheetView.ActiveColumnIndex);
                int col = GetActiveColumnPane();
                int row = GetActiveRowPane();
                AdjustForFrozenTrailing(sheetView, ref row, ref col);
                SheetSegment rowLayout = GetRowSegmentInPane(row, sheetView.ActiveRowIndex);
                AxisBand columnLayout = GetColumnSegmentInPane(col, sheetView.ActiveColumnIndex);
                if (rowLayout == null || columnLayout == null)
                    return;
                // The item order is fixed, from None at index 0 to More functions at index 9; the
                // switch below and GetTotalsCalculationForIndex both depend on this order.
                ListBox listBox = new ListBox();
                ResourceManager rm = SpreadResources.FolderErrorStrings;
                listBox.Items.Add(rm.GetString("TotalFunction.None"));
                listBox.Items.Add(rm.GetString("TotalFunction.Average"));
                listBox.Items.Add(rm.GetString("TotalFunction.Count"));
                listBox.Items.Add(rm.GetString("TotalFunction.CountNumbers"));
                listBox.Items.Add(rm.GetString("TotalFunction.Max"));
                listBox.Items.Add(rm.GetString("TotalFunction.Min"));
                listBox.Items.Add(rm.GetString("TotalFunction.Sum"));
                listBox.Items.Add(rm.GetString("TotalFunction.StdDev"));
                listBox.Items.Add(rm.GetString("TotalFunction.Var"));
                listBox.Items.Add(rm.GetString("TotalFunction.MoreFunctions"));

                listBox.MouseMove += OnTotalsListMouseMove;
                listBox.MouseUp += OnTotalsListMouseUp;
                listBox.KeyDown += OnTotalsListKeyDown;
                // The totals function is looked up by position inside the table: active column 7
                // in a table starting at column 4 is table column 3.
                GrapeCity.Spreadsheet.TotalsCalculation fun = tableView.GetColumnTotalsFunction(sheetView.ActiveColumnIndex - tableView.DataRange.Column);
                switch (fun)
                {
                    case GrapeCity.Spreadsheet.TotalsCalculation.None:
                        listBox.SelectedIndex = 0;
                        break;
                    case GrapeCity.Spreadsheet.TotalsCalculation.Average:
                        listBox.SelectedIndex = 1;
                        break;
                    case GrapeCity.Spreadsheet.TotalsCalculation.CountNumbers:
                        listBox.SelectedIndex = 3;
                        break;
                    case GrapeCity.Spreadsheet.TotalsCalculation.Count:
                        listBox.SelectedIndex = 2;
                        break;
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
                    // The value -1 maps to the last item, More functions, and is the same value
                    // that ApplyTotalsCalculation treats as opening the insert-function dialog.
                    case (GrapeCity.Spreadsheet.TotalsCalculation)(-1):
                        listBox.SelectedIndex = 9;
                        break;
                    // Any other value leaves the list with no selection.
                    default:
                        break;
                }

                ToolStripControlHost listHost = new ToolStripControlHost(listBox);
                listHost.Margin = Padding.Empty;
                listHost.Padding = Padding.Empty;
                listHost.AutoSize = false;
                ToolStripDropDown filterArrowDropDown = new ToolStripDropDown();
                filterArrowDropDown.Padding = Padding.Empty;
                filterArrowDropDown.Margin = Padding.Empty;
                filterArrowDropDown.Items.Add(listHost);
                filterArrowDropDown.Closed += OnTotalsDropDownClosed;

                // Set before Show so OnTotalsDropDownClosed sees the open state when the drop-down
                // closes.
                isTotalsMenuOpen = true;

                Point pt = Point.Empty;
                int extraY = 0;
                Rectangle screenBounds = spreadControl.RectangleToScreen(spreadControl.ClientRectangle);
                // The list's size before it is shown drives the decision to flip above the cell.
                Size pmfViewSize = listBox.Size;   
                if ((screenBounds.Y + rowLayout.Origin + rowLayout.Size + pmfViewSize.Height > viewPortBounds.Height) && viewPortBounds.Height > pmfViewSize.Height)
                    extraY = pmfViewSize.Height + rowLayout.Size;

                if (spreadControl.RightToLeft == RightToLeft.Yes)
                {
                    // Right-to-left shifts the picker left by the button width so it also covers
                    // the button.
                    pt = new Point(columnLayout.Start - focusOverlay.Bounds2.Width, rowLayout.Origin + rowLayout.Size - extraY);
                }
                else
                {
                    pt = new Point(columnLayout.Start, rowLayout.Origin + rowLayout.Size - extraY);
                }

                // Any in-cell edit is ended before the picker opens.
                if (EditMode)
                    StopCellEditing();

                // Registering the drop-down on the control lets the hide branch below and other
                // code find it; the Closed handler clears it again.
                spreadControl.toolStripDropDown = filterArrowDropDown;
                // Width covers the column plus the button; the same size is applied again after
                // Show so the shown list keeps it.
                listBox.Size = new Size(columnLayout.Size + focusOverlay.Bounds2.Width, listBox.PreferredHeight);
                filterArrowDropDown.Show(spreadControl, pt, ToolStripDropDownDirection.Default);
                listBox.Size = new Size(columnLayout.Size + focusOverlay.Bounds2.Width, listBox.PreferredHeight);
                return;
            }

            // Toggle-off path, also taken when the overlay has no bounds.
            if (spreadControl.toolStripDropDown != null && spreadControl.toolStripDropDown.Visible)
                spreadControl.toolStripDropDown.Hide();
            isTotalsMenuOpen = false;
        }

        /// <summary>
        /// Enter closes the picker, which runs OnTotalsDropDownClosed, and then applies the
        /// selected function.
        /// </summary>
        void OnTotalsListKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                ((ToolStripDropDown)((Control)sender).Parent).Close();
                ApplyTotalsCalculation(GetTotalsCalculationForIndex(((ListBox)sender).SelectedIndex));
            }
        }

        /// <summary>
        /// A release outside the list is ignored, so a drag that ends outside the list does not
        /// apply a function.
        /// </summary>
        void OnTotalsListMouseUp(object sender, MouseEventArgs e)
        {
            ListBox listBox = (ListBox)sender;
            if (listBox.ClientRectangle.Contains(e.Location))
            {
                ((ToolStripDropDown)((Control)sender).Parent).Close();
                ApplyTotalsCalculation(GetTotalsCalculationForIndex(listBox.SelectedIndex));
            }
        }

        /// <summary>
        /// Inverse of the list order built in ShowTotalsMenu; index 0, -1 (no selection) or any
        /// unknown index gives None, and 9 gives -1.
        /// </summary>
        GrapeCity.Spreadsheet.TotalsCalculation GetTotalsCalculationForIndex(int index)
        {
            switch (index)
            {
                case 1:
                    return GrapeCity.Spreadsheet.TotalsCalculation.Average;
                case 2:
                    return GrapeCity.Spreadsheet.TotalsCalculation.Count;
                case 3:
                    return GrapeCity.Spreadsheet.TotalsCalculation.CountNumbers;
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
        /// Applies the chosen total to the active column of the table under the active cell. The
        /// value -1 opens the insert-function dialog instead. During editing it sets the function
        /// and refreshes the editor; otherwise it goes through an undo action when undo is enabled,
        /// or sets the function directly.
        /// </summary>
        void ApplyTotalsCalculation(GrapeCity.Spreadsheet.TotalsCalculation calc)
        {
            SheetView view = GetSheetView();
            if (view == null || spreadControl == null)
                return;

            TableView tv = view.GetTable(view.ActiveRowIndex, view.ActiveColumnIndex);
            if (tv == null)
                return;

            if (calc == (GrapeCity.Spreadsheet.TotalsCalculation)(-1))
            {
                FarPoint.Win.Spread.Dialogs.BuiltInDialogs.CreateInsertFunctionForm(spreadControl, false, null, GrapeCity.CalcEngine.FunctionCategory.All);
                return;
            }
            else
            {
                if (activeEditor != null)
                {
                    // Formula text for the column, built from the column name, function and table
                    // name; it is written into the editor only in the branch below that does not
                    // use the computed value.
                    string val = FarPoint.Win.Spread.Model.Parser.Default.FormatSubtotalWithSeparator(tv.TableColumns[view.ActiveColumnIndex - tv.DataRange.Column].Name, calc, false, tv.Name);
                    int col = view.ActiveColumnIndex - tv.DataRange.Column;
                    tv.SetColumnTotalsFunction(col, calc);
                    // With edit overflow allowed and not interactive, a GeneralEditor shows the
                    // recalculated total-row value and is marked clean, so ending the edit does
                    // not write that value back; other editors cancel the edit.
                    if (EffectiveAllowEditOverflow && !IsInteractive)
                    {
                        if (editorControl is GeneralEditor)
                        {
                            GeneralEditor ge = editorControl as GeneralEditor;
                            activeEditor.SetEditorValue(view.GetValue(tv.TotalRowIndex, view.ActiveColumnIndex));
                            ge.SetDirty(false);
                            ge.EditorTextBox.Modified = false;
                        }
                        else
                        {
                            activeEditor.CancelEditing();
                        }
                    }
                    else
                    {
                        // Otherwise the editor receives the total as a formula, with '=' prefixed
                        // to the formatted text.
                        activeEditor.SetEditorValue(string.Format("={0}", val));
                    }
                    return;
                }
                if (UndoEnabled)
                {
                    try
                    {
                        // The undo action records the active cell, table name, table-relative
                        // column and function, so undo can restore the previous total.
                        TotalsFormulaUndoAction act = new TotalsFormulaUndoAction(view, 
                            view.ActiveRowIndex, 
                            view.ActiveColumnIndex, null, 
                            true, 
                            tv.Name, 
                            view.ActiveColumnIndex - tv.DataRange.Column, 
                            calc);
                        // Any exception from performing the action is discarded.
                        UndoManager.PerformUndoAction(act);
                    }
                    catch { }
                }
                else
                {
                    tv.SetColumnTotalsFunction(view.ActiveColumnIndex - tv.DataRange.Column, calc);
                }
            }
        }

        /// <summary>
        /// Handles a formula returned for the active table column. One leading '=' is stripped, so
        /// "=SUM(A1:A3)" becomes "SUM(A1:A3)". During editing the formula is set as the column's
        /// total formula and shown with '=' restored; otherwise it is applied as an undoable cell
        /// edit of the active cell when undo is on, or set directly.
        /// </summary>
        void OnFormulaApplied(object sender, ApplyEventArgs e)
        {
            SheetView view = GetSheetView();
            if (view == null || spreadControl == null)
                return;
            TableView tv = view.GetTable(view.ActiveRowIndex, view.ActiveColumnIndex);
            if (tv == null)
                return;
            string formula = e.Formula;
            if (formula.StartsWith("="))
            {
                formula = formula.Remove(0, 1);
            }
            if (activeEditor != null) // In normal editing mode
            {
                tv.SetColumnTotalFormula(view.ActiveColumnIndex - tv.DataRange.Column, formula);
                activeEditor.SetEditorValue(string.Format("={0}", formula));
                return;
            }
           
            // Not in editing mode
            if (UndoEnabled)
            {
                // The cell-edit action writes the stripped formula into the active cell;
                // exceptions from performing it are discarded.
                FarPoint.Win.Spread.UndoRedo.CellEditUndoAction action = null;
                if (formula != null)
                {
                    action = new FarPoint.Win.Spread.UndoRedo.CellEditUndoAction(view, view.ActiveRowIndex, view.ActiveColumnIndex, formula, true);
                }
                try
                {
                    if (action != null)
                    {
                        UndoManager.PerformUndoAction(action);
                    }
                }
                catch { }
            }
            else
            {
                tv.SetColumnTotalFormula(view.ActiveColumnIndex - tv.DataRange.Column, formula);
            }
        }

        /// <summary>
        /// Selection follows the pointer; off any item IndexFromPoint returns -1, which clears the
        /// selection.
        /// </summary>
        void OnTotalsListMouseMove(object sender, MouseEventArgs e)
        {
            ListBox listBox = (ListBox)sender;

            listBox.SelectedIndex = listBox.IndexFromPoint(e.Location);
        }

        /// <summary>
        /// Detaches every handler added in ShowTotalsMenu. It relies on the first drop-down item
        /// hosting the ListBox.
        /// </summary>
        void OnTotalsDropDownClosed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            ListBox fpComboList = ((Control)((ToolStripControlHost)((ToolStripDropDown)sender).Items[0]).Control) as ListBox;
            fpComboList.MouseMove -= OnTotalsListMouseMove;
            fpComboList.MouseUp -= OnTotalsListMouseUp;
            fpComboList.KeyDown -= OnTotalsListKeyDown;
            ((ToolStripDropDown)sender).Closed -= OnTotalsDropDownClosed;

            // When an outside click lands on the total-row button, isTotalsMenuOpen stays set, so
            // the show call for that same click hides instead of reopening. Any other close reason
            // clears it.
            if (e.CloseReason == ToolStripDropDownCloseReason.AppClicked)
            {
                if (isTotalsMenuOpen && spreadControl != null && IsPointOverTotalRow(spreadControl.PointToClient(Cursor.Position)))
                {
                }
                else
                {
                    isTotalsMenuOpen = false;
                }
            }
            else
                isTotalsMenuOpen = false;

            // The control no longer holds the closed drop-down, so the hide paths skip it.
            spreadControl.toolStripDropDown = null;
        }

        #region Autofilter drop down
        /// <summary>
        /// Returns null without a table or owning sheet. Otherwise it fills CellStateFlags by
        /// comparing row and column with the table's cached bounds, then tests pt against a strip
        /// along the cell's top and a strip along its side. The shown flags are set only in Normal
        /// or ReadOnly mode with cell selection. In an unprotected sheet, when the last-row and
        /// Sorted tests hold, FilterButtons is set only for a point inside a corner square.
        /// </summary>
        private CellStateFlags GetFilterHitInfo(TableView tv, int row, int column, int x, int y, int width, int height, Point pt)
        {

            if (tv == null || tv.Owner == null)
                return null;

            SpanKey range = GetTableRangeBounds(tv);
            CellStateFlags info = new CellStateFlags();
            bool row_in_range = range.LastRow == row;
            bool last_row_in_range = range.LastColumn == row;
            info.Grouped = tv.HeaderRowVisible & row_in_range;
            info.Totaled = tv.TotalRowVisible & last_row_in_range;
            info.Filtered = range.FirstRow == column;
            info.Sorted = range.FirstColumn == column;

            Rectangle active_header_cell_bounds = Rectangle.Empty;
            Rectangle active_filter_cell_bounds = Rectangle.Empty;
            int arrowHeight = GetFilterButtonSize(width);
            int arrowWidth = GetFilterButtonSize(height);

            if (row_in_range)
            {
                // The top strip spans the full cell width; its height comes from
                // GetFilterButtonSize(height).
                active_header_cell_bounds = new Rectangle(x, y, width, arrowWidth);
            }

            // The side strip sits at the cell's left edge for left-to-right and at its right edge
            // for right-to-left.
            if (info.Filtered && spreadControl.RightToLeft != RightToLeft.Yes)
            {
                active_filter_cell_bounds = new Rectangle(x, y, arrowHeight, height);
            }
            else if (info.Filtered && spreadControl.RightToLeft == RightToLeft.Yes)
            {
                active_filter_cell_bounds = new Rectangle(x + width - arrowHeight, y, arrowHeight, height);
            }

            bool in_header = active_header_cell_bounds.Contains(pt);
            bool in_filter = active_filter_cell_bounds.Contains(pt);

            if (tv.Owner.EffectiveOperationMode == OperationMode.Normal || tv.Owner.EffectiveOperationMode == OperationMode.ReadOnly)
            {
                if ((SelectionBlockFlags & SelectionBlockOptions.Cells) == SelectionBlockOptions.Cells && tv.Owner.EffectiveSelectionUnit == SelectionUnit.Cell)
                {
                    info.HeaderShown = row_in_range & in_header;
                    info.TotalsShown = info.Filtered & in_filter;
                    info.BandedRows = info.HeaderShown && info.TotalsShown;
                }
            }

            if (!tv.Owner.Protect && last_row_in_range && info.Sorted)
            {
                // Both strips become twice the scaled handle size. Example: handle 4 at scale 1.5
                // gives 2 * 6 = 12, so FilterButtons needs the point in the 12x12 square at the
                // bottom corner: right for left-to-right, left for right-to-left.
                arrowWidth = arrowHeight = 2 * (int)(spreadControl.ActiveSkin.totalRowHandleSize * ScaleDimensionX);
                active_header_cell_bounds = new Rectangle(x, y + height - arrowWidth, width, arrowWidth);
                
                if (spreadControl.RightToLeft != RightToLeft.Yes)
                {
                    active_filter_cell_bounds = new Rectangle(x + width - arrowHeight, y, arrowHeight, height);
                }
                else
                {

                    active_filter_cell_bounds = new Rectangle(x, y, arrowHeight, height);
                }

                in_header = active_header_cell_bounds.Contains(pt);
                in_filter = active_filter_cell_bounds.Contains(pt);
                info.FilterButtons = in_header & in_filter;

            }

            return info;
           
        }

        /// <summary>
        /// One third of the extent, at least 8, but never over half the extent or over 40.
        /// Examples: 60 gives 20; 12 gives min(6, 8) = 6; 200 gives 66 capped to 40.
        /// </summary>
        int GetFilterButtonSize(int i)
        {
            return Math.Min(40, Math.Min(i / 2, Math.Max(i / 3, 8)));
        }
        #endregion

        #region Data Validation buttons
        /// <summary>
        /// Hit test for the active edit-state button. The point must fall inside its bounds,
        /// enlarged in touch mode, and also inside the viewport for region and group, so parts of
        /// the button outside that viewport do not count. It is false when there is no edit state,
        /// no fields, or a modeless form is showing.
        /// </summary>
        bool IsPointOverSplitBox(Point point, int region, int group)
        {

            if (ActiveEditStateValue == null || !ActiveEditStateValue.HasFields || IsModelessFormShowing)
                return false;

            Rectangle ddbRange = ActiveEditStateValue.bounds;

            if (IsTouchStatus)
                ddbRange.Inflate(DefaultPadding2, DefaultPadding3);

            bool result = ddbRange.Contains(point);

            if (IsTouchStatus)
                ddbRange.Inflate(-DefaultPadding2, -DefaultPadding3);

            if (result)
            {
                Rectangle vpBounds = GetViewportRectangle(region, group, true);
                return vpBounds.Contains(point);
            }

            return result;
        }

        /// <summary>
        /// Same test as IsPointOverTotalRow, but against DropDownButton.Bounds2.
        /// </summary>
        bool IsPointOverValidationHit(Point point)
        {
            if (IsModelessFormShowing)
                return false;

            if (!DropDownButton.Bounds2.IsEmpty)
            {
                Rectangle filterArrowRectangle = DropDownButton.Bounds2;

                if (IsTouchStatus)
                    filterArrowRectangle.Inflate(DefaultPadding2, DefaultPadding3);

                bool result = filterArrowRectangle.Contains(point);
                if (IsTouchStatus)
                    filterArrowRectangle.Inflate(-DefaultPadding2, -DefaultPadding3);
                return result;

            }

            return false;
        }

        /// <summary>
        /// Toggle for the validation suggestion list. When a list is given, the button has bounds
        /// and no list is open, it shows a list under the active cell. If an edit is in progress
        /// this call only ends editing and returns. Otherwise it hides any registered drop-down and
        /// clears isSuggestionMenuOpen.
        /// </summary>
        private void ShowValidationSuggestionList(SheetView sheetView, Rectangle viewPortBounds, GrapeCity.Spreadsheet.DataValidationSuggestionList validationList)
        {
            if (validationList != null && sheetView != null && DropDownButton.Bounds2 != Rectangle.Empty && !isSuggestionMenuOpen)
            {
                if (EditMode)
                {
                    StopCellEditing();
                    return;
                }
                if (DropDownButton.IsVisible)
                    return;

                int visibleCol = GetActiveColumnPane();
                int visibleRow = GetActiveRowPane();

                GridLayout rowHeaderPane = GetRowHeaderPane(true);

                SheetSegment row = GetRowSegmentInPane(visibleRow, sheetView.ActiveRowIndex);
                AxisBand col = GetColumnSegmentInPane(visibleCol, sheetView.ActiveColumnIndex);

                // If no column segment is found in the computed pane, the pane index compares
                // equal to rowHeaderPane.RowCount, and trailing frozen columns are not stuck to
                // the edge, the previous pane is tried; rows use the mirrored test below.
                if (col == null && visibleCol == rowHeaderPane.RowCount && sheetView.FrozenTrailingColumnCount > 0 && !sheetView.StickFrozenColumnsToEdge())
                {
                    col = GetColumnSegmentInPane(visibleCol - 1, sheetView.ActiveColumnIndex);
                    if (col != null)
                    {
                        visibleCol--;
                    }
                }
                if (row == null && visibleRow == rowHeaderPane.ColumnCount && sheetView.FrozenTrailingRowCount > 0 && !sheetView.StickFrozenRowsToEdge())
                {
                    row = GetRowSegmentInPane(visibleRow - 1, sheetView.ActiveRowIndex);
                    if (row != null)
                    {
                        visibleRow--;
                    }
                }

                CellSpan viewCell = GetCellStart(visibleRow, visibleCol, sheetView.ActiveRowIndex, sheetView.ActiveColumnIndex);
                int posY;
                int posX;
                int width;
                int rowHeight;


                // A cell span with Kind 0 supplies the geometry directly; otherwise the row and
                // column segments do, and the method gives up if either is missing.
                if (viewCell != null && viewCell.Kind == 0)
                {
                    posY = viewCell.Y;
                    posX = viewCell.X;
                    width = viewCell.Width;
                    rowHeight = viewCell.Height;
                }
                else
                {
                    if (row == null || col == null)
                        return;
                    posY = row.Origin;
                    posX = col.Start;
                    width = col.Size;
                    rowHeight = row.Size;
                }

                SheetDropDownList pmflb = new SheetDropDownList(sheetView);
                // The list gets its own BindingContext so it can bind to validationList before it
                // belongs to a form; items show Text and carry Value.
                pmflb.BindingContext = new BindingContext();
                pmflb.DisplayMember = "Text";
                pmflb.ValueMember = "Value";
                pmflb.DataSource = validationList;
                pmflb.MouseUp += OnSuggestionListMouseUp;
                pmflb.MouseMove += OnSuggestionListMouseMove;
                pmflb.KeyDown += OnSuggestionListKeyDown;

                // set the current value
                string valText = sheetView.GetText(sheetView.ActiveRowIndex, sheetView.ActiveColumnIndex);

                // The first item whose text equals the cell text exactly, using case-sensitive
                // ordinal comparison, is preselected; -1 means none.
                int index = -1;
                for (int i = 0, count = validationList.Count; i < count; i++)
                {
                    var item = validationList[i];
                    if (String.Equals(valText, item.Text))
                    {
                        index = i;
                        break;
                    }
                }
                pmflb.SelectedIndex = index;
                ToolStripControlHost listHost = new ToolStripControlHost(pmflb);
                listHost.Margin = Padding.Empty;
                listHost.Padding = Padding.Empty;
                listHost.AutoSize = false;
                ToolStripDropDown dataValidationDropDown = new ToolStripDropDown();
                dataValidationDropDown.Padding = Padding.Empty;
                dataValidationDropDown.Margin = Padding.Empty;
                dataValidationDropDown.Items.Add(listHost);
                dataValidationDropDown.Closed += OnSuggestionDropDownClosed;

                isSuggestionMenuOpen = true;

                Point pt = Point.Empty;
                int extraY = 0;
                Rectangle screenBounds = spreadControl.RectangleToScreen(spreadControl.ClientRectangle);
                
                float spreadScale = spreadControl.ScaleFactor;
                // Height is the preferred height scaled and capped at 111 scaled pixels. Example:
                // scale 1.25 and preferred 200 give 250, capped to 138.
                int pmfViewHeight = (int)(pmflb.PreferredHeight * spreadScale);
                int maxHeight = (int) (111 * spreadScale);
                if (pmfViewHeight > maxHeight)
                {
                    pmfViewHeight = maxHeight;
                }

                // Same flip-above rule as the other popups, using the capped height.
                if ((screenBounds.Y + posY + rowHeight + pmfViewHeight > viewPortBounds.Height) && viewPortBounds.Height > pmfViewHeight)
                    extraY = pmfViewHeight + rowHeight;
                if (spreadControl.RightToLeft == RightToLeft.Yes)
                {
                    pt = new Point(posX - DropDownButton.Bounds2.Width, posY + rowHeight - extraY);
                }
                else
                {
                    pt = new Point(posX, posY + rowHeight - extraY);
                }

                spreadControl.toolStripDropDown = dataValidationDropDown;
                pmflb.Size = new Size(width + DropDownButton.Bounds2.Width, pmfViewHeight);
                dataValidationDropDown.Show(spreadControl, pt, ToolStripDropDownDirection.Default);
                
                // The preferred height is read again after Show and the same cap is applied before
                // the final size is set.
                pmfViewHeight = (int)(pmflb.PreferredHeight * spreadScale);
                if (pmfViewHeight > maxHeight)
                {
                    pmfViewHeight = maxHeight;
                }

                pmflb.Size = new Size(width + DropDownButton.Bounds2.Width, pmfViewHeight);
                // Focus goes to the list so Enter and arrow keys reach OnSuggestionListKeyDown.
                pmflb.Focus();
            }
            else
            {
                // Toggle-off path, also taken when there is no list or the button has no bounds.
                if (spreadControl.toolStripDropDown != null && spreadControl.toolStripDropDown.Visible)
                    spreadControl.toolStripDropDown.Hide();
                isSuggestionMenuOpen = false;
            }
        }

        /// <summary>
        /// Clears isSuggestionMenuShown, a separate flag from isSuggestionMenuOpen.
        /// </summary>
        private void OnSuggestionPopupClosed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            isSuggestionMenuShown = false;
        }

        void OnSuggestionListMouseMove(object sender, MouseEventArgs e)
        {
            ListBox listBox = (ListBox)sender;

            listBox.SelectedIndex = listBox.IndexFromPoint(e.Location);
        }

        /// <summary>
        /// Only a release inside the list commits: the drop-down closes first, then the selected
        /// item is passed on with Direction.Down.
        /// </summary>
        void OnSuggestionListMouseUp(object sender, MouseEventArgs e)
        {
            ListBox listBox = (ListBox)sender;
            if (listBox.ClientRectangle.Contains(e.Location))
            {
                ((ToolStripDropDown)((Control)sender).Parent).Close();
                onItemSelected(listBox.SelectedItem, GrapeCity.Spreadsheet.Direction.Down);
            }
        }

        /// <summary>
        /// Enter commits the same way as a click.
        /// </summary>
        void OnSuggestionListKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                ((ToolStripDropDown)((Control)sender).Parent).Close();
                onItemSelected(((ListBox)sender).SelectedItem, GrapeCity.Spreadsheet.Direction.Down);
            }
        }

        /// <summary>
        /// Mirror of OnTotalsDropDownClosed: unhooks the list and keeps isSuggestionMenuOpen set
        /// only when an outside click lands on the validation button, so that click toggles the
        /// list off.
        /// </summary>
        void OnSuggestionDropDownClosed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            ListBox fpComboList = ((Control)((ToolStripControlHost)((ToolStripDropDown)sender).Items[0]).Control) as ListBox;
            fpComboList.MouseMove -= OnSuggestionListMouseMove;
            fpComboList.MouseUp -= OnSuggestionListMouseUp;
            fpComboList.KeyDown -= OnSuggestionListKeyDown;
            ((ToolStripDropDown)sender).Closed -= OnSuggestionDropDownClosed;
            if (e.CloseReason == ToolStripDropDownCloseReason.AppClicked)
            {
                if (isSuggestionMenuOpen && spreadControl != null && IsPointOverValidationHit(spreadControl.PointToClient(Cursor.Position)))
                {
                }
                else
                {
                    isSuggestionMenuOpen = false;
                }
            }
            else
                isSuggestionMenuOpen = false;

            spreadControl.toolStripDropDown = null;
        }

        #endregion

        #endregion
    }

}
