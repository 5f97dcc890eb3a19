/*
 * Hit-tests mouse points against the edges of a selected range, the corner grips and border band
 * around a rectangle, and the drag-fill indicator, and drives the sheet-tab user interface.
 * GetSplitBoxHitArea builds grip rectangles around the given bounds and asks
 * IsAdjacentRowOrColumnHidden to veto grips beside zero-size rows or columns at frozen boundaries.
 * Renaming reaches ShowSheetNameEditor from ActivateSpreadViewAt, BeginTabRenameAt,
 * BeginRenameSheet or the "Rename" menu item. ShowSheetNameEditor puts a new DragFillPanel in the
 * FilterBarBox field, and its LostFocus and PreviewKeyDown handlers commit the name and unhook
 * themselves. CreateTabStripContextMenu names each item with a key that OnTabStripMenuItemClicked
 * switches on, and tab colours end in OnTabColorSelected.
 */
namespace FarPoint.Win.Spread
{
public partial class SpreadView : global::System.Runtime.Serialization.ISerializable, global::System.IDisposable, global::IFormulaContext
{
    /// <summary>
    /// Returns true when (x, y) lies in the 3-pixel band just inside an outer edge of the cell
    /// whose pixel rectangle is cellX, cellY, cellWidth, cellHeight, and that cell edge lies on the
    /// same side of range. It returns false for a null sheet or range, a whole-sheet range, any
    /// data model implementing IGroupSupport, or a cell outside range.
    /// </summary>
    bool IsCellAtRangeEdge(SheetView sheet, int x, int y, int row, int column, int cellX, int cellY, int cellWidth, int cellHeight, FarPoint.Win.Spread.Model.CellRange range)
    {
        if (sheet == null || range == null)
        {
            return false;
        }

        // A range with both Row and Column at -1 covers the whole sheet and has no edge to grab.
        if (range.Row == -1 && range.Column == -1) //Entire sheet
        {
            return false;
        }

        // Only the interface is checked, so any data model implementing IGroupSupport turns edge
        // hits off, whatever its grouping state.
        FarPoint.Win.Spread.Model.IGroupSupport groupSupport = sheet.Models.Data as FarPoint.Win.Spread.Model.IGroupSupport;
        if (groupSupport != null)
        {
            return false;
        }

        // Containment uses half-open bounds. For example, Row 2 with RowCount 3 covers rows 2, 3
        // and 4.
        if (range.Row <= row && row < range.Row + range.RowCount && range.Column <= column && column < range.Column + range.ColumnCount)
        {
            FarPoint.Win.Spread.Model.CellRange cellRange = new FarPoint.Win.Spread.Model.CellRange(row, column, 1, 1);
            // While any row or column view index is set, the span lookup is skipped and the cell
            // stays a 1x1 range.
            bool hasViewIndex = sheet.Models.IsAnyRowViewIndexSet() || sheet.Models.IsAnyColumnViewIndexSet();
            if (!hasViewIndex) //dont take care filtered Row,Column
            {
                FarPoint.Win.Spread.Model.CellRange span = sheet.SpanModel.Find(cellRange.Row, cellRange.Column);
                if (span != null)
                {
                    // Using the span makes the tests below compare the merged block's first and
                    // last rows and columns. A merged cell on the range border is therefore hit on
                    // its outer side even when (row, column) is an inner cell of the span.
                    cellRange = span;
                }
            }

            bool rightToLeft = IsRightToLeft();//true if the sheet is laid out right to left.
            // In right-to-left layout the range's last column is drawn at the left. For columns
            // 2..5 (Column 2, ColumnCount 4), leading is 2 and trailing is 5 left to right, and
            // the two swap right to left.
            int leadingColumn = rightToLeft ? range.Column + range.ColumnCount - 1 : range.Column;
            int trailingColumn = rightToLeft ? range.Column : range.Column + range.ColumnCount - 1;

            // With cellX 100, x values 100 to 102 fall in the left band. With cellWidth 60, the
            // right band below starts at x 157.
            if (x < cellX + 3) //X
            {
                // On screen, the left side of a right-to-left cell is its Column2, so the cell's
                // on-screen left column is compared with the range's leading column.
                if ((rightToLeft ? cellRange.Column2 : cellRange.Column) == leadingColumn)
                {
                    return true;
                }
            }
            if (cellX + cellWidth - 3 <= x)
            {
                if ((rightToLeft ? cellRange.Column : cellRange.Column2) == trailingColumn)
                {
                    return true;
                }
            }
            // Rows are never mirrored, so the top and bottom bands compare the cell's Row and Row2
            // directly with the range's Row and Row2.
            if (y < cellY + 3 && cellRange.Row == range.Row) //Y
            {
                return true;
            }
            if (cellY + cellHeight - 3 <= y && cellRange.Row2 == range.Row2)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// For each side flag that is set, checks whether one specific row or column at a frozen
    /// boundary has zero height or width. For rows: top with rowDirection 0 tests row
    /// FrozenRowCount, top with 1 tests RowCount - FrozenTrailingRowCount, bottom with -1 tests
    /// FrozenRowCount - 1, and bottom with 0 tests RowCount - FrozenTrailingRowCount - 1. Columns
    /// follow the same pattern. Any other direction value never matches. Example: FrozenRowCount 2,
    /// RowCount 10, FrozenTrailingRowCount 1 gives rows 2, 9, 1 and 8 for those four cases.
    /// </summary>
    bool IsAdjacentRowOrColumnHidden(SheetView sheet, int rowDirection, int columnDirection, int row, int column, bool left, bool top, bool right, bool bottom)
    {
        if (top)
        {
            if (rowDirection == 0)
            {
                if (sheet.FrozenRowCount == row && sheet.GetRowHeight(row) == 0)
                {
                    return true;
                }
            }
            else if (rowDirection == 1)
            {
                if (sheet.RowCount - sheet.FrozenTrailingRowCount == row && sheet.GetRowHeight(row) == 0)
                {
                    return true;
                };
            }
        }
        if (bottom)
        {
            if (rowDirection == -1)
            {
                if (sheet.FrozenRowCount - 1 == row && sheet.GetRowHeight(row) == 0)
                {
                    return true;
                }
            }
            else if (rowDirection == 0)
            {
                if (sheet.RowCount - sheet.FrozenTrailingRowCount - 1 == row && sheet.GetRowHeight(row) == 0)
                {
                    return true;
                };
            }
        }

        if (left)
        {
            if (columnDirection == 0)
            {
                if (sheet.FrozenColumnCount == column && sheet.GetColumnWidth(column) == 0)
                {
                    return true;
                }
            }
            else if (columnDirection == 1)
            {
                if (sheet.ColumnCount - sheet.FrozenTrailingColumnCount == column && sheet.GetColumnWidth(column) == 0)
                {
                    return true;
                };
            }
        }
        if (right)
        {
            if (columnDirection == -1)
            {
                if (sheet.FrozenColumnCount - 1 == column && sheet.GetColumnWidth(column) == 0)
                {
                    return true;
                }
            }
            else if (columnDirection == 0)
            {
                if (sheet.ColumnCount - sheet.FrozenTrailingColumnCount - 1 == column && sheet.GetColumnWidth(column) == 0)
                {
                    return true;
                };
            }
        }
        return false;
    }

    /// <summary>
    /// Classifies (x, y) against a rectangle. It tests the top-left, top-right, bottom-left and
    /// bottom-right corner grips in that order, then a 4-pixel border band, and otherwise returns
    /// None2. The left, top, right and bottom flags say which sides may be grabbed. A corner needs
    /// at least one of its two sides, and IsAdjacentRowOrColumnHidden can turn a hit into None2.
    /// </summary>
    SpreadView.ChartDataSource GetSplitBoxHitArea(int x, int y, int rowDirection, int columnDirection, int row, int column, int boundsX, int boundsY, int boundsWidth, int boundsHeight, bool left, bool top, bool right, bool bottom)
    {
        SheetView sheet = GetSheetView();
        // Width and height drop by one so that Right and Bottom fall on the last pixel column and
        // row of the given area rather than one past it, and the corner grips are centred there.
        global::System.Drawing.Rectangle bounds = new global::System.Drawing.Rectangle(boundsX, boundsY, boundsWidth - 1, boundsHeight - 1);
        global::System.Drawing.Rectangle innerBounds = bounds;
        // The band between bounds and this rectangle, 4 pixels shrunk on every side, is the border
        // hit area tested last.
        innerBounds.Inflate(-4, -4);
        float scale = global::FarPoint.Win.DPISupporting.DPIUtils.ScaleFactor;
        // The grip size is scaled for DPI and rounded up, and halfGrip is half of it rounded up.
        // Each square starts halfGrip before the corner, so with gripSize 9 it covers corner - 5
        // through corner + 3.
        int gripSize = (int)global::System.Math.Ceiling((double)(DefaultPadding3 * scale));
        int halfGrip = (int)global::System.Math.Ceiling(gripSize / 2d);    // 9 / 2 = 4.5 ->5
        // halfGrip was already taken from the DPI size. Touch grips below do not use it; they are
        // built by inflation.
        if (IsTouchStatus)
        {
            gripSize = 16;
        }
        bool rightToLeft = IsRightToLeft();
        global::System.Drawing.Rectangle topLeftGrip = new global::System.Drawing.Rectangle(bounds.Left - halfGrip, bounds.Top - halfGrip, gripSize, gripSize);
        global::System.Drawing.Rectangle topRightGrip = new global::System.Drawing.Rectangle(bounds.Right - halfGrip, bounds.Top - halfGrip, gripSize, gripSize);
        if (IsTouchStatus)
        {
            topLeftGrip = new global::System.Drawing.Rectangle(bounds.Left, bounds.Top, 1, 1);
            // A 1x1 rectangle inflated by 16 on every side becomes a 33-pixel square centred on
            // the corner.
            topLeftGrip.Inflate(gripSize, gripSize);
            topRightGrip = new global::System.Drawing.Rectangle(bounds.Right, bounds.Top, 1, 1);
            topRightGrip.Inflate(gripSize, gripSize);
        }

        // After the swap, topLeftGrip is the grip at the logical leading corner, which right to
        // left sits at bounds.Right, so it still pairs with the left flag.
        if (rightToLeft)
        {
            global::System.Drawing.Rectangle swap = topLeftGrip;
            topLeftGrip = topRightGrip;
            topRightGrip = swap;
        }

        // Top grips are tested before bottom grips and all corners before the band. Where small
        // bounds make grips overlap, the earlier test wins.
        if (topLeftGrip.Contains(x, y))
        {
            // The corner is refused when neither of its sides is enabled or a hidden
            // frozen-boundary row or column borders it. Otherwise the value returned depends on
            // right-to-left, matching the swap above.
            if ((!left && !top) || IsAdjacentRowOrColumnHidden(sheet, rowDirection, columnDirection, row, column, left, top, false, false))
            {
                return SpreadView.ChartDataSource.None2;
            }
            if (!rightToLeft)
            {
                return SpreadView.ChartDataSource.BottomRight2;
            }

            return SpreadView.ChartDataSource.BottomLeft3;
        }

        if (topRightGrip.Contains(x, y))
        {
            if ((!right && !top) || IsAdjacentRowOrColumnHidden(sheet, rowDirection, columnDirection, row, column, false, top, right, false))
            {
                return SpreadView.ChartDataSource.None2;
            }
            if (!rightToLeft)
            {
                return SpreadView.ChartDataSource.BottomLeft3;
            }

            return SpreadView.ChartDataSource.BottomRight2;
        }

        // The bottom grips are built like the top ones, on bounds.Bottom, and only when neither
        // top grip was hit.
        global::System.Drawing.Rectangle bottomLeftGrip = new global::System.Drawing.Rectangle(bounds.Left - halfGrip, bounds.Bottom - halfGrip, gripSize, gripSize);
        global::System.Drawing.Rectangle bottomRightGrip = new global::System.Drawing.Rectangle(bounds.Right - halfGrip, bounds.Bottom - halfGrip, gripSize, gripSize);
        if (IsTouchStatus)
        {
            bottomLeftGrip = new global::System.Drawing.Rectangle(bounds.Left, bounds.Bottom, 1, 1);
            bottomLeftGrip.Inflate(gripSize, gripSize);
            bottomRightGrip = new global::System.Drawing.Rectangle(bounds.Right, bounds.Bottom, 1, 1);
            bottomRightGrip.Inflate(gripSize, gripSize);

        }

        if (rightToLeft)
        {
            global::System.Drawing.Rectangle swapBottom = bottomLeftGrip;
            bottomLeftGrip = bottomRightGrip;
            bottomRightGrip = swapBottom;
        }

        if (bottomLeftGrip.Contains(x, y))
        {
            if ((!left && !bottom) || IsAdjacentRowOrColumnHidden(sheet, rowDirection, columnDirection, row, column, left, false, false, bottom))
            {
                return SpreadView.ChartDataSource.None2;
            }
            if (!rightToLeft)
            {
                return SpreadView.ChartDataSource.BottomLeft2;
            }
            return SpreadView.ChartDataSource.BottomRight3;
        }

        if (bottomRightGrip.Contains(x, y))
        {
            if ((!right && !bottom) || IsAdjacentRowOrColumnHidden(sheet, rowDirection, columnDirection, row, column, false, false, right, bottom))
            {
                return SpreadView.ChartDataSource.None2;
            }
            if (!rightToLeft)
            {
                return SpreadView.ChartDataSource.BottomRight3;
            }
            return SpreadView.ChartDataSource.BottomLeft2;
        }

        // The point must be inside bounds but outside innerBounds, that is, on the 4-pixel border
        // ring.
        if (bounds.Contains(x, y) && !innerBounds.Contains(x, y))
        {
            // Each flag stays true only if the point is in that side's band; right to left, the
            // logical left band is the physical right one. With bounds X 100 and width 50,
            // innerBounds spans X 104 to Right 146, so x 102 keeps left and x 148 keeps right.
            left &= rightToLeft ? x >= innerBounds.Right : x <= innerBounds.Left;
            top &= y <= innerBounds.Top;
            right &= rightToLeft ? x <= innerBounds.Left : x >= innerBounds.Right;
            bottom &= y >= innerBounds.Bottom;

            // If the masking leaves no side, no hit is reported. For example, the point is in the
            // top band but only left and right were allowed.
            if (!(left | top | right | bottom) || IsAdjacentRowOrColumnHidden(sheet, rowDirection, columnDirection, row, column, left, top, right, bottom))
            {
                return SpreadView.ChartDataSource.None2;
            }
            return SpreadView.ChartDataSource.Body;
        }

        return SpreadView.ChartDataSource.None2;
    }

    /// <summary>
    /// Reports whether (x, y) lies inside the drag-fill indicator rectangle that RalraNoTreeHelper
    /// computes for the cell. It returns false while a modeless form is showing, when there is no
    /// sheet, or when the data model implements IGroupSupport.
    /// </summary>
    bool IsDragFillIndicatorHit(int row, int column, int x, int y)
    {
        if (IsModelessFormShowing)
        {
            return false;
        }
        SheetView sheet = GetSheetView();
        if (sheet == null)
        {
            return false;
        }

        FarPoint.Win.Spread.Model.IGroupSupport groupSupport = sheet.Models.Data as FarPoint.Win.Spread.Model.IGroupSupport;
        if (groupSupport != null)
        {
            return false;
        }

        global::System.Drawing.Rectangle indicator = RalraNoTreeHelper.GetDragFillIndicatorRectangle(spreadControl, row, column);
        // An empty indicator rectangle means no indicator is drawn for this cell, so there is no
        // hit.
        return !indicator.IsEmpty && indicator.Contains(x, y);
    }

    /// <summary>
    /// Returns a square of GetSplitBoxSize pixels centred on (x, y). With size 5, half is 2 and the
    /// square covers x - 2 through x + 2.
    /// </summary>
    internal global::System.Drawing.Rectangle GetSplitBoxBounds(int x, int y)
    {
        int size = GetSplitBoxSize();
        int half = size / 2;
        return new global::System.Drawing.Rectangle(x - half, y - half, size, size);
    }

    /// <summary>
    /// Returns 5 at scale 1. Otherwise it returns 4 times the scale, rounded half away from zero,
    /// but never less than 5. Scales 1.25, 1.5 and 2 give 5, 6 and 8.
    /// </summary>
    internal static int GetSplitBoxSize()
    {
        var scale = global::FarPoint.Win.DPISupporting.DPIUtils.ScaleFactor;
        if (scale == 1F)
        {
            return 5;
        }
        return global::System.Math.Max((int)global::System.Math.Round(4F * scale, global::System.MidpointRounding.AwayFromZero), 5);
    }

    /// <summary>
    /// Returns false for every input; none of the parameters is read.
    /// </summary>
    bool IsSplitBoxDropAllowed(int rowDirection, int columnDirection, int row, int column, int x, int y, int width, int height)
    {
        return false;
    }

    /// <summary>
    /// Moves focus to the control only when focus is already somewhere inside the control's form. A
    /// control with no form, or a form without focus, is left alone.
    /// </summary>
    void RestoreFocusToSpread()
    {
        global::System.Windows.Forms.Form form = spreadControl.FindForm();
        if (form != null && form.ContainsFocus)
        {
            spreadControl.Focus();
        }
    }

    /// <summary>
    /// Builds the composite style for a view cell. It reads the style model at model coordinates,
    /// merges any valid conditional format, and when no renderer, formatter or editor resulted,
    /// takes the cell type from the table column that holds the cell.
    /// </summary>
    static StyleInfo GetCellStyleInfo(SheetView sheet, int row, int column)
    {
        StyleInfo style = new StyleInfo();

        int modelRow = sheet.GetModelRowFromViewRow(row);
        int modelColumn = sheet.GetModelColumnFromViewColumn(column);
        // The alternate-row slot comes from the view row, not the model row. With AltRowCount 2,
        // view row 5 uses slot 1.
        sheet.StyleModel.GetCompositeInfo(modelRow, modelColumn, row % sheet.StyleModel.AltRowCount, style);
        if (sheet.StyleModel is IConditionalFormatSupport)
        {
            IConditionalFormatSupport conditionalSupport = (IConditionalFormatSupport)sheet.StyleModel;
            // The value is read with view coordinates, while the conditional-format lookup is
            // given model coordinates plus the data model.
            object value = sheet.GetValue(row, column);

            NamedStyle conditionalStyle = conditionalSupport.GetValidConditionalFormat(modelRow, modelColumn, value, sheet.DataModel);
            if (conditionalStyle != null)
            {
                style.Merge(conditionalStyle, true);
            }
        }

        if (style.Renderer == null && style.Formatter == null && style.Editor == null)
        {
            GrapeCity.Spreadsheet.Worksheet worksheet = sheet.Worksheet;
            if (worksheet.Workbook.Styles.IsFlattenStyles)
            {
                GrapeCity.Spreadsheet.Table table = worksheet.Tables.Find(modelRow, modelColumn);
                // Only rows from DataRow through DataRow2 get the table column's cell type, so
                // table rows outside that range keep the plain style.
                if (table != null && modelRow >= table.DataRow && modelRow <= table.DataRow2)
                {
                    // Table columns are indexed from the table's first column. With
                    // table.Range.Column 3 and modelColumn 5, column 2 of the table is read.
                    GrapeCity.Spreadsheet.ICellType tableCellType = table[modelColumn - table.Range.Column].CellType;
                    // A table cell type is applied only if it also implements the FarPoint
                    // ICellType interface; otherwise the style keeps no cell type.
                    FarPoint.Win.Spread.CellType.ICellType cellType = tableCellType as FarPoint.Win.Spread.CellType.ICellType;
                    if (cellType != null)
                    {
                        style.CellType = cellType;
                    }
                }
            }
        }

        return style;
    }

    /// <summary>
    /// When the sender is a ChildChangeUndoAction, records it with UndoManager if undo is enabled
    /// and then removes this handler from it, so each action is handled at most once. Other senders
    /// are ignored.
    /// </summary>
    void OnChildChangeUIComplete(object sender, global::System.EventArgs e)
    {
        FarPoint.Win.Spread.UndoRedo.ChildChangeUndoAction action = sender as FarPoint.Win.Spread.UndoRedo.ChildChangeUndoAction;
        if (UndoEnabled && action != null)
        {
            UndoManager.PerformUndoAction(action);
        }
        
        if (action != null)
        {
            action.UIChangeComplete -= OnChildChangeUIComplete;
        }
    }

    /// <summary>
    /// Makes the view under the point the root workbook's active view and then focuses the control.
    /// Switching first ends cell and filter-bar editing in the previously active view, and returns
    /// without switching, focusing or renaming if either refuses.
    /// </summary>
    internal void ActivateSpreadViewAt(global::System.Drawing.Point location)
    {
        SpreadView view = FindViewAtPoint(location.X, location.Y);
        SpreadView root = GetRootWorkbook();
        if (view != null && view != root.activeSpreadView)
        {
            if (root.activeSpreadView != null)
            {
                if (!root.activeSpreadView.StopCellEditing())
                {
                    return;
                }
                if (!root.activeSpreadView.StopFilterBarEditing())
                {
                    return;
                }
                SheetView sheet = root.activeSpreadView.GetSheetView();
                if (sheet != null)
                {
                    // The old view's selection is cleared and its active cell invalidated, so that
                    // view repaints without them.
                    sheet.SelectionModel.ClearSelection();
                    root.activeSpreadView.InvalidateRange(sheet.ActiveRowIndex, sheet.ActiveColumnIndex, 1, 1, true);
                }
            }
            root.activeSpreadView = view;
        }
        global::GridLayout rowHeaderPane = GetRowHeaderPane(true);
        // The flag is true if the control had focus already. Otherwise it is true only if a
        // selection drag is under way or focus was inside the control, so a click that merely
        // brings focus does not start a rename.
        bool wasFocused = true;
        if (!spreadControl.Focused)
        {
            wasFocused = IsDraggingSelection || spreadControl.ContainsFocus; // only means focused, ignore Parent, Active is needed for Paint Sequence
            spreadControl.Focus();
        }
        
        // A rename starts only when the point falls inside the selection of the pane
        // GetRowHeaderPane returns.
        if (wasFocused && rowHeaderPane.ContainsInSelection(location.X, location.Y))
        {
            BeginTabRenameAt(location);
        }
    }

    /// <summary>
    /// Starts renaming the sheet whose tab is at the specified location.
    /// </summary>
    /// <param name="location">The location of the tab.</param>
    internal void BeginTabRenameAt(global::System.Drawing.Point location)
    {
        // Editing is stopped before the hit test. The editor opens only for the tab of the active
        // sheet and only if that tab is not locked, and true is passed because editing has just
        // been stopped.
        if (spreadControl != null && StopCellEditing() && StopFilterBarEditing())
        {
            int x = location.X;
            int y = location.Y;
            global::TabItemBounds hitTab = GetColumnHeaderPane().HitTestItem(x, y);
            global::TabItemBounds   tab = hitTab;
            if (hitTab != null && !Owner.IsSheetTabLocked(tab.Index) && ActiveSheetIndex == tab.Index)
            {
                ShowSheetNameEditor(tab, true);
            }
        }
    }

    /// <summary>
    /// Looks the sheet up by name and opens the name editor on its tab only when the sheet is
    /// visible and the tab strip returns bounds for its index. Unlike BeginTabRenameAt, it does not
    /// check tab locking or whether the sheet is active. It passes false, so ShowSheetNameEditor
    /// stops editing itself.
    /// </summary>
    internal void BeginRenameSheet(string sheetName)
    {
        SheetView sheet = Sheets.Find(sheetName);
        if (sheet != null && IsSheetVisible(sheet))
        {
            global::TabStripLayout tabStrip = GetColumnHeaderPane();
            global::TabItemBounds tabBounds = tabStrip.FindItemBounds(Sheets.IndexOf(sheet));
            if (tabBounds != null)
            {
                ShowSheetNameEditor(tabBounds, false);
            }
        }
    }

    /// <summary>
    /// Opens the in-place sheet-name editor over a tab when the tab strip is editable or
    /// design-mode behaviour is on. With a protected structure it shows a warning box instead. Each
    /// call disposes any previous FilterBarBox and creates a new one, parented to Owner. The editor
    /// holds the name of the sheet at tab.Index, fully selected and focused, and the two handlers
    /// hooked here commit or cancel it.
    /// </summary>
    void ShowSheetNameEditor(global::TabItemBounds tab, bool editingStopped)
    {
        if (spreadControl == null)
        {
            return;
        }

        if (spreadControl.IsTabStripEditable() || spreadControl.HasDesignModeBehavior)
        {
            if (!spreadControl.IsProtectedStructure)
            {
                // When editingStopped is true the caller has already ended cell and filter-bar
                // editing. Otherwise either one refusing to stop leaves the editor closed.
                if (editingStopped || (spreadControl != null && StopCellEditing() && StopFilterBarEditing()))
                {
                    if (FilterBarBox != null)
                    {
                        FilterBarBox.Dispose();
                    }
                    FilterBarBox = new DragFillPanel();
                    // The editor sits one pixel inside the tab on every side. A tab at (10, 5)
                    // sized 80x20 gives an editor at (11, 6) sized 78x18.
                    global::System.Drawing.Rectangle bounds = new global::System.Drawing.Rectangle(tab.X + 1, tab.Y + 1, tab.Width - 2, tab.Height - 2);
                    FilterBarBox.AutoSize = false;
                    FilterBarBox.Bounds = bounds;
                    FilterBarBox.BorderStyle = global::System.Windows.Forms.BorderStyle.FixedSingle;
                    FilterBarBox.Parent = Owner;
                    FilterBarBox.Text = Owner.Sheets[tab.Index].SheetName;
                    FilterBarBox.SelectAll();
                    FilterBarBox.Visible = true;
                    FilterBarBox.PreviewKeyDown += OnSheetNameEditorKeyDown;
                    FilterBarBox.LostFocus += OnSheetNameEditorLostFocus;
                    FilterBarBox.Focus();
                }
            }
            else
            {
                global::System.Windows.Forms.MessageBox.Show(global::SpreadResources.Strings.GetString("RalraNo.ProtectedStructure"),
                                                             Owner.MessageBoxCaption,
                                                             global::System.Windows.Forms.MessageBoxButtons.OK,
                                                             global::System.Windows.Forms.MessageBoxIcon.Exclamation,
                                                             global::System.Windows.Forms.MessageBoxDefaultButton.Button1);
            }
        }
    }

    /// <summary>
    /// Commits non-empty text as the active sheet's name and ignores empty text. With undo enabled
    /// the rename runs as a SheetRenameUndoAction; without it the name is set directly, and any
    /// exception is reported through RaiseEditError as CanNotSetData.
    /// </summary>
    void OnSheetNameEditorLostFocus(object sender, global::System.EventArgs e)
    {
        if (FilterBarBox.Text != null && FilterBarBox.Text.Length != 0)
        {
            if (UndoEnabled)
            {
                UndoManager.PerformUndoAction(new FarPoint.Win.Spread.UndoRedo.SheetRenameUndoAction(sheetViews[activeSheet], FilterBarBox.Text));
            }
            else
            {
                if (Owner != null)
                {
                    try
                    {
                        Owner.Sheets[activeSheet].SheetName = FilterBarBox.Text;
                    }
                    catch (global::System.Exception ex)
                    {
                        Owner.RaiseEditError(this, false, global::FarPoint.Win.Spread.EditError.CanNotSetData, -1, -1, ex.Message, ex, false);
                    }
                }
            }
        }
        // Both handlers are removed before hiding, so no later focus change or key press on this
        // editor can commit again. The hidden panel is disposed only when ShowSheetNameEditor next
        // replaces it.
        FilterBarBox.PreviewKeyDown -= OnSheetNameEditorKeyDown;
        FilterBarBox.LostFocus -= OnSheetNameEditorLostFocus;
        FilterBarBox.Hide();
    }

    /// <summary>
    /// Return commits non-empty text exactly as the lost-focus path does; Escape closes without
    /// committing. Any other key is ignored.
    /// </summary>
    void OnSheetNameEditorKeyDown(object sender, global::System.Windows.Forms.PreviewKeyDownEventArgs e)
    {
        if (e.KeyCode == global::System.Windows.Forms.Keys.Return || e.KeyCode == global::System.Windows.Forms.Keys.Escape)
        {
            if (e.KeyCode == global::System.Windows.Forms.Keys.Return && FilterBarBox.Text != null && FilterBarBox.Text.Length != 0)
            {
                if (UndoEnabled)
                {
                    UndoManager.PerformUndoAction(new FarPoint.Win.Spread.UndoRedo.SheetRenameUndoAction(sheetViews[activeSheet], FilterBarBox.Text));
                }
                else
                {
                    if (Owner != null)
                    {
                        try
                        {
                            Owner.Sheets[activeSheet].SheetName = FilterBarBox.Text;
                        }
                        catch (global::System.Exception ex)
                        {
                            Owner.RaiseEditError(this, false, global::FarPoint.Win.Spread.EditError.CanNotSetData, -1, -1, ex.Message, ex, false);
                        }
                    }
                }
            }
            // The handlers are removed before the editor is hidden and focus moves to the control.
            // If LostFocus were still attached, that focus change would commit the text even after
            // Escape.
            FilterBarBox.PreviewKeyDown -= OnSheetNameEditorKeyDown;
            FilterBarBox.LostFocus -= OnSheetNameEditorLostFocus;
            FilterBarBox.Hide();
            spreadControl.Focus();
            // When EffectiveAllowEditOverflow is set, cell editing starts again right after the
            // editor closes.
            if (EffectiveAllowEditOverflow)
            {
                StartCellEditing(null, IsFormulaEditing3());
            }
        }
    }

    /// <summary>
    /// Handles a mouse press on the tab strip. A left click on the item just past the last sheet,
    /// while IsResizingColumn is true, appends a new sheet and activates it. A right click on a
    /// real sheet tab builds and shows the context menu.
    /// </summary>
    internal void OnTabStripMouseDown(global::System.Windows.Forms.MouseEventArgs e)
    {
        global::TabItemBounds tab = GetColumnHeaderPane().HitTestItem(e.X, e.Y);
        if (tab != null)
        {
            RalraNo spread = spreadControl;
            // tab.Index equal to sheetViews.Count identifies the item after the last sheet tab.
            if (IsResizingColumn && tab.Index == sheetViews.Count)
            {
                if (e.Button == global::System.Windows.Forms.MouseButtons.Left && !EditMode && !FilterBarEditMode && !spread.IsProtectedStructure && !IsModelessFormShowing)
                {
                    // Focus events are turned off only around this Focus call, so moving focus
                    // here raises none of the control's focus events.
                    spread.FocusEventsEnabled = false;
                    spread.Focus();
                    spread.FocusEventsEnabled = true;
                    // Every existing tab loses its selection before the new sheet is added, so
                    // only the new one ends up selected.
                    for (int index = 0, count = sheetViews.Count; index < count; index++)
                    {
                        sheetViews[index].Worksheet.View.TabSelected = false;
                    }
                    SheetView newSheet = spread.CreateSheetView(spread.NamedStyles);
                    newSheet.isPrinting = true;
                    sheetViews.Add(newSheet);
                    newSheet.ApplyLegacyBehaviors(spread.LegacyBehaviors, true);
                    spread.InvalidateTabStrip(-1);
                    // The new sheet was appended at index sheetViews.Count, which equals
                    // tab.Index, so this activates the new sheet.
                    ActiveSheetIndex = tab.Index;
                    if (spread._shapeRenderer.IsActive)
                    {
                        spread._shapeRenderer.Deactivate(true);
                    }
                    // Any active shape is deactivated and the UI state is reset to Normal after
                    // the switch.
                    spread.SetUIState(global::GrapeCity.Spreadsheet.UI.StateType.Normal);
                }
            }
            else if (e.Button == global::System.Windows.Forms.MouseButtons.Right && !IsModelessFormShowing)
            {
                if (tab.Index < sheetViews.Count)
                {
                    global::System.Windows.Forms.ContextMenuStrip menu = null;
                    // The built-in menu is created only when the tab strip is editable and
                    // CanShowTabStripContextMenu allows it; otherwise menu stays null here.
                    if (spread.IsTabStripEditable() && CanShowTabStripContextMenu())
                    {
                        menu = CreateTabStripContextMenu();
                    }

                    global::FarPoint.Win.Spread.ContextMenuType menuType = ContextMenuType.TabStrip;

                    // BeforeRightClick handlers can cancel the menu or replace it, including with
                    // null.
                    if (spread.HasBeforeRightClickHandlers())
                    {
                        global::FarPoint.Win.Spread.BeforeRightClickEventArgs args = spread.RaiseBeforeRightClick(tab, e, menu, menuType);
                        if (args != null && args.Cancel)
                        {
                            return;
                        }
                        menu = args.ContextMenuStrip;
                    }
                    // With no menu yet, a control ContextMenuStrip of type SpreadContextMenuStrip
                    // has its items regenerated for the TabStrip menu type and is used instead.
                    if (menu == null && spreadControl != null)
                    {
                        SpreadContextMenuStrip spreadMenu = spreadControl.ContextMenuStrip as SpreadContextMenuStrip;
                        if (spreadMenu != null)
                        {
                            spreadMenu.GenerateMenuItems(spreadControl, menuType, false);
                            menu = spreadMenu;
                        }
                    }
                    // An empty menu is not shown. Cell editing must stop before showing, and a
                    // refusal cancels the menu.
                    if (menu != null && menu.Items.Count > 0)
                    {
                        if (EditMode && !StopCellEditing())
                        {
                            return;
                        }
                        ShowContextMenuAt(menu, e);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns false only while a cell is being edited by an active editor that is in formula mode;
    /// in every other case the menu is allowed.
    /// </summary>
    bool CanShowTabStripContextMenu()
    {
        if (EditMode)
        {
            global::IFormulaEditor2 editor = ActiveCellEditor;
            return editor == null || !editor.IsFormulaMode;
        }
        return true;
    }

    /// <summary>
    /// Builds a new context menu on each call. Each item's Name ("Insert", "Delete", "Rename",
    /// "MoveOrCopy", "ProtectSheet", "Hide", "Unhide", "SelectAllSheets", "UngroupSheets", plus the
    /// colour entries) is the key OnTabStripMenuItemClicked switches on. Most items are disabled
    /// while the workbook is protected.
    /// </summary>
    internal global::System.Windows.Forms.ContextMenuStrip CreateTabStripContextMenu()
    {
        global::System.Windows.Forms.ContextMenuStrip menu = global::FarPoint.Win.Spread.Dialogs.BuiltInDialogs.GetContextMenuStrip(spreadControl, ContextMenuType.General);

        global::GrapeCity.Spreadsheet.Workbook workbook = spreadControl.Workbook;
        // Any workbook protection mode other than None counts as protected.
        bool isProtected = workbook.Protection == global::GrapeCity.Spreadsheet.ProtectionMode.None ? false : true;
        float scale = global::FarPoint.Win.DPISupporting.DPIUtils.ScaleFactor;
        // The icon size is 16 scaled and truncated. Scale 1.25 gives 20 and scale 1.5 gives 24.
        int iconSize = (int)(16f * scale);
        global::System.Reflection.Assembly assembly = typeof(global::FarPoint.Win.Spread.Chart.SpreadChartContextMenuStrip).Assembly;

        // Insert is offered only when styles are flattened and the ShapeEngine compatible feature
        // is off.
        if (workbook.Styles.IsFlattenStyles && !workbook.CompatibleFeatures.ShapeEngine)
        {
            menu.Items.Add(new global::ChartContextMenuItem(global::SpreadResources.MenuStrings.GetString("RalraNo.TabStripContextMenu.Insert"),
                                null,
                                null,
                                "Insert")
            { Enabled = !isProtected });
        }

        global::System.Drawing.Bitmap icon = global::FarPoint.Win.DPISupporting.DPIUtils.GetIcon(assembly, "FarPoint.Win.Spread.SpreadResources.Dialogs.TabStripContextMenu.DeleteSheet.ico", iconSize).ToBitmap();
        menu.Items.Add(new global::ChartContextMenuItem(global::SpreadResources.MenuStrings.GetString("RalraNo.TabStripContextMenu.Delete"),
                            icon,
                            null,
                            "Delete")
        { Enabled = !isProtected });

        if (spreadControl.IsTabStripEditable() || spreadControl.HasDesignModeBehavior)
        {
            global::System.Windows.Forms.ToolStripMenuItem renameItem = new global::System.Windows.Forms.ToolStripMenuItem(global::SpreadResources.MenuStrings.GetString("RalraNo.TabStripContextMenu.Rename"), null, null, "Rename");
            renameItem.Enabled = !isProtected;
            menu.Items.Add(renameItem);
        }
        menu.Items.Add(new global::System.Windows.Forms.ToolStripMenuItem(global::SpreadResources.MenuStrings.GetString("RalraNo.TabStripContextMenu.MoveOrCopy"),
                                                                      null,
                                                                      null,
                                                                      "MoveOrCopy")
        { Enabled = !isProtected });

        icon = global::FarPoint.Win.DPISupporting.DPIUtils.GetIcon(assembly, "FarPoint.Win.Spread.SpreadResources.Dialogs.TabStripContextMenu.WorksheetProtect.ico", iconSize).ToBitmap();
        global::System.Windows.Forms.ToolStripMenuItem protectItem;
        // Both captions share the item name "ProtectSheet"; the click handler decides what to do
        // from the sheet's protection at click time.
        if (workbook.ActiveSheet.ProtectionMode == global::GrapeCity.Spreadsheet.ProtectionMode.None)
        {
            protectItem = new global::System.Windows.Forms.ToolStripMenuItem(global::SpreadResources.MenuStrings.GetString("RalraNo.TabStripContextMenu.ProtectSheet"),
                                                                            icon,
                                                                            null,
                                                                            "ProtectSheet");
        }
        else
        {
            protectItem = new global::System.Windows.Forms.ToolStripMenuItem(global::SpreadResources.MenuStrings.GetString("RalraNo.TabStripContextMenu.UnprotectSheet"),
                                                                            icon,
                                                                            null,
                                                                            "ProtectSheet");
        }
        menu.Items.Add(protectItem);

        // With more than one sheet selected, protect/unprotect is disabled regardless of the
        // caption.
        if (workbook.SelectedSheets.Count > 1)
        {
            protectItem.Enabled = false;
        }

        global::System.Windows.Forms.ToolStripMenuItem tabColorItem = new global::System.Windows.Forms.ToolStripMenuItem(global::SpreadResources.MenuStrings.GetString("RalraNo.TabStripContextMenu.TabColor"),
                                                                                                               null,
                                                                                                               null,
                                                                                                               "TabColor")
        { Enabled = !isProtected };

        // The colour submenu is a separate strip with its own ItemClicked hookup, so NoFill and
        // MoreColors clicks reach OnTabStripMenuItemClicked from the submenu.
        global::System.Windows.Forms.ContextMenuStrip colorMenu = global::FarPoint.Win.Spread.Dialogs.BuiltInDialogs.GetContextMenuStrip(spreadControl, ContextMenuType.General);
        colorMenu.ShowImageMargin = false;
        tabColorItem.DropDown = colorMenu;
        colorMenu.ItemClicked += OnTabStripMenuItemClicked;

        global::FarPoint.MultilingualResourcesManager resources = new global::FarPoint.MultilingualResourcesManager(typeof(global::FarPoint.Win.Spread.FormatCells));

        global::FarPoint.Win.Spread.Controls.ColorSetSelector colorSelector = global::FarPoint.Win.Spread.Controls.ColorPicker.AddColorSetSelector(tabColorItem.DropDownItems, workbook, new global::System.Drawing.Font(tabColorItem.Font, global::System.Drawing.FontStyle.Bold),
                                                                                                                       resources.GetString("ColorPickerControl.ThemeColor"),
                                                                                                                       resources.GetString("ColorPickerControl.StandardColor"),
                                                                                                                       false);
        // A colour picked in the set selector goes straight to OnTabColorSelected, not through the
        // ItemClicked switch.
        colorSelector.ColorSelected += OnTabColorSelected;

        colorMenu.Items.Add("-");
        // The name "NoFill" matches the switch case that clears the tab colour, and the item is
        // painted by PaintNoFillItem.
        var noColorItem = colorMenu.Items.Add(resources.GetString("ColorPicker.NoColor"));
        noColorItem.TextAlign = spreadControl.RightToLeft == global::System.Windows.Forms.RightToLeft.Yes ? global::System.Drawing.ContentAlignment.MiddleRight : global::System.Drawing.ContentAlignment.MiddleLeft;
        noColorItem.Name = "NoFill";
        global::ContextMenuSkinRenderer.ApplyItemStyle(noColorItem);
        noColorItem.Paint += (object sender, global::System.Windows.Forms.PaintEventArgs args) => global::FarPoint.Win.Spread.Controls.ColorPicker.PaintNoFillItem(sender, args);

        global::FarPoint.Win.Spread.Controls.ColorPicker.AddMoreColorsItem(tabColorItem.DropDownItems, true, resources.GetString("ColorPickerControl.MoreColor"), false);

        menu.Items.Add(tabColorItem);
        menu.Items.Add(new global::System.Windows.Forms.ToolStripSeparator());

        // Hide and Unhide appear only while hidden sheets are not shown. Unhide is enabled only
        // when some worksheet's visibility equals Hidden and the workbook is unprotected.
        if (!(AreHiddenSheetsShown))
        {
            menu.Items.Add(new global::System.Windows.Forms.ToolStripMenuItem(global::SpreadResources.MenuStrings.GetString("RalraNo.TabStripContextMenu.Hide"),
                                                                          null,
                                                                          null,
                                                                          "Hide")
            { Enabled = !isProtected });

            bool hasHiddenSheet = false;
            foreach (GrapeCity.Spreadsheet.IWorksheet worksheet in Owner.AsWorkbook().Worksheets)
            {
                if (worksheet.Visible == GrapeCity.Spreadsheet.SheetVisibility.Hidden)
                {
                    hasHiddenSheet = true;
                    break;
                }
            }

            menu.Items.Add(new global::System.Windows.Forms.ToolStripMenuItem(global::SpreadResources.MenuStrings.GetString("RalraNo.TabStripContextMenu.Unhide"),
                                                                          null,
                                                                          null,
                                                                          "Unhide")
            { Enabled = hasHiddenSheet && !isProtected });
            menu.Items.Add(new global::System.Windows.Forms.ToolStripSeparator());
        }

        menu.Items.Add(new global::System.Windows.Forms.ToolStripMenuItem(global::SpreadResources.MenuStrings.GetString("RalraNo.TabStripContextMenu.SelectAllSheets"), null, null, "SelectAllSheets"));
        // Ungroup appears only while more than one sheet is selected.
        if (Owner.Workbook.SelectedSheets.Count > 1)
        {
            menu.Items.Add(new global::System.Windows.Forms.ToolStripMenuItem(global::SpreadResources.MenuStrings.GetString("RalraNo.TabStripContextMenu.UngroupSheets"), null, null, "UngroupSheets"));
        }

        // Opening ends any shape interaction in progress; clicks go to the shared handler.
        menu.Opening += OnTabStripContextMenuOpening;
        menu.ItemClicked += OnTabStripMenuItemClicked;
        return menu;
    }

    /// <summary>
    /// Applies the colour in e.Result to every selected sheet as one SheetActionsCommand executed
    /// through the undo manager, so the whole recolouring undoes as one step.
    /// </summary>
    void OnTabColorSelected(object sender, QueryValueEventArgs e)
    {
        RalraNo spread = spreadControl;
        GrapeCity.Spreadsheet.Commands.SheetActionsCommand command = new global::GrapeCity.Spreadsheet.Commands.SheetActionsCommand(spread.Workbook.SelectedSheets, (GrapeCity.Spreadsheet.Color)e.Result);
        spread.UndoManager.Execute(command);
    }

    /// <summary>
    /// Counts the sheets whose visibility equals Visible and returns 0 for a workbook with no
    /// sheets.
    /// </summary>
    internal int CountHiddenSheets(GrapeCity.Spreadsheet.Workbook workbook)
    {
        int count = 0;
        foreach (GrapeCity.Spreadsheet.IWorksheet sheet in workbook.Sheets)
        {
            if (sheet.Visible == GrapeCity.Spreadsheet.SheetVisibility.Visible)
            {
                count++;
            }
        }

        return count;
    }

    /// <summary>
    /// Runs the tab-strip menu command named by the clicked item. The sender may be the colour
    /// submenu, so the loop climbs OwnerItem links to the top-level drop-down; closing that one
    /// closes the whole menu.
    /// </summary>
    internal void OnTabStripMenuItemClicked(object sender, global::System.Windows.Forms.ToolStripItemClickedEventArgs e)
    {
        RalraNo spread = spreadControl;
        FarPoint.Win.Spread.UndoRedo.UndoManager undoManager = spread.UndoManager;

        global::System.Windows.Forms.ToolStripDropDown dropDown = (global::System.Windows.Forms.ToolStripDropDown)sender;
        global::System.Windows.Forms.ToolStripItem ownerItem = dropDown.OwnerItem;
        while (ownerItem != null)
        {
            dropDown = (global::System.Windows.Forms.ToolStripDropDown)ownerItem.Owner;
            ownerItem = dropDown.OwnerItem;
        }

        GrapeCity.Spreadsheet.Workbook workbook = spread.Workbook;
        GrapeCity.Spreadsheet.Worksheet activeWorksheet = workbook.ActiveSheet;
        string itemName = e.ClickedItem.Name;

        switch (itemName)
        {
            // No fill is applied as an empty colour wrapped in the same event arguments a picked
            // colour uses.
            case "NoFill":
                global::GrapeCity.Spreadsheet.Color color = global::GrapeCity.Spreadsheet.Color.Empty;
                QueryValueEventArgs args = new QueryValueEventArgs(null);
                args.Result = color;
                OnTabColorSelected(e.ClickedItem, args);
                break;
            case "MoreColors":
                dropDown.Close();
                // The dialog starts from the active sheet's current tab colour, and its colour is
                // applied only when it returns OK.
                global::FarPoint.Win.Spread.Dialogs.MoreColors dialog = global::FarPoint.Win.Spread.Dialogs.BuiltInDialogs.MoreColors(activeWorksheet.TabColor, workbook);
                if (dialog.ShowDialog(spread.FindForm()) == System.Windows.Forms.DialogResult.OK)
                {
                    color = dialog.Color;
                    args = new QueryValueEventArgs(null);
                    args.Result = color;
                    OnTabColorSelected(e.ClickedItem, args);
                }
                break;
            case "Insert":
                dropDown.Close();
                global::FarPoint.Win.Spread.Dialogs.BuiltInDialogs.InsertSheet(spread);
                break;
            case "Delete":
                dropDown.Close();
                PerformAction(new BuiltInAction(BuiltInAction.Actions.DeleteSheet, null), true);
                break;
            case "Rename":
                // The active sheet index is read before the menu closes. After that the same
                // checks as BeginTabRenameAt apply: editing stopped, tab found, tab not locked,
                // sheet still active.
                int sheetIndex = ActiveSheetIndex;
                dropDown.Close();

                if (spreadControl != null && StopCellEditing() && StopFilterBarEditing())
                {
                    global::TabItemBounds tabBounds = GetColumnHeaderPane().FindItemBounds(sheetIndex);
                    global::TabItemBounds  tab = tabBounds;
                    if (tabBounds != null && !Owner.IsSheetTabLocked(tab.Index) && ActiveSheetIndex == tab.Index)
                    {
                        ShowSheetNameEditor(tab, true);
                    }
                }
                break;
            case "MoveOrCopy":
                dropDown.Close();
                global::FarPoint.Win.Spread.Dialogs.BuiltInDialogs.MoveOrCopySheets(spread);
                break;
            case "ProtectSheet":
                {
                    dropDown.Close();
                    GrapeCity.Spreadsheet.Workbook rootWorkbook = spread.AsWorkbook() as global::GrapeCity.Spreadsheet.Workbook;
                    GrapeCity.Spreadsheet.Worksheet sheet = rootWorkbook.ActiveSheet;

                    // A sheet whose ProtectionMode is All is first unprotected with an empty
                    // password. Success refreshes the root view's UI state and leaves the switch.
                    // Any other mode, or a failed unprotect, opens the ProtectSheet dialog.
                    GrapeCity.Spreadsheet.Commands.Command unprotectCommand = GrapeCity.Spreadsheet.Commands.SheetActionsCommand.UnprotectSheet(sheet, string.Empty);
                    if (sheet.ProtectionMode == GrapeCity.Spreadsheet.ProtectionMode.All)
                    {
                        if (spread.UndoManager.Execute(unprotectCommand).Success)
                        {
                            SpreadView rootView = spread.GetRootWorkbook();
                            rootView.RefreshUIState();
                            break;
                        }
                    }

                    FarPoint.Win.Spread.Dialogs.BuiltInDialogs.ProtectSheet(spread);
                }
                break;
            case "Hide":
                dropDown.Close();
                // Editing state is reset before the HideSheet action runs.
                ResetEditingState(false, false, true);
                PerformAction(new BuiltInAction(BuiltInAction.Actions.HideSheet, null), false);
                break;
            case "Unhide":
                dropDown.Close();
                global::FarPoint.Win.Spread.Dialogs.BuiltInDialogs.UnhideSheets(spread);
                break;
            case "SelectAllSheets":
                dropDown.Close();
                // Only sheets whose visibility is Visible are selected together, and the tab strip
                // is refreshed to show the new group.
                var visibleSheetNames = new System.Collections.Generic.List<string>();
                foreach (GrapeCity.Spreadsheet.IWorksheet worksheet in workbook.Sheets)
                {
                    if (worksheet.Visible == GrapeCity.Spreadsheet.SheetVisibility.Visible)
                    {
                        visibleSheetNames.Add(worksheet.Name);
                    }
                }

                workbook.Sheets[visibleSheetNames.ToArray()].Select(false);
                RefreshTabStrip();
                break;
            case "UngroupSheets":
                dropDown.Close();
                // Ungrouping leaves the active sheet as the only selected sheet.
                workbook.Sheets[new string[] { activeWorksheet.Name }].Select(true);
                break;
            // Items with any other name take no action.
            default:
                break;
        }
    }

    /// <summary>
    /// Before the menu opens, ends at most one shape interaction, checked in order: text editing,
    /// then dragging, then resizing. The opening is never cancelled.
    /// </summary>
    void OnTabStripContextMenuOpening(object sender, global::System.ComponentModel.CancelEventArgs e)
    {
        if (spreadControl != null)
        {
            if (spreadControl._shapeRenderer.IsTextEditing)
            {
                spreadControl._shapeRenderer.EndTextEditing(this, false);
            }
            else if (spreadControl._shapeRenderer.IsDragging)
            {
                spreadControl._shapeRenderer.EndDragging(this, false);
            }
            else if (spreadControl._shapeRenderer.IsResizing)
            {
                spreadControl._shapeRenderer.EndResizing();
            }
        }
    }
}
}
