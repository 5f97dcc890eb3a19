/// <summary>
/// Undoable creation of a table, either from the current selection or from an explicit cell range.
/// Before the table is attached, SaveUndoState captures cells that the table can overwrite: the
/// first selected row, or the row just under an explicit range, together with auto row heights.
/// PerformUndoAction attaches the table, applies the style, autofits rows and selects the data
/// range. Undo removes the table, in range mode moves the shifted block back up, pastes the
/// captured cells back with loading on, restores selection and heights, and forces a full repaint.
/// rangeMoved, rowBelowOccupied, rowCount and savedCells are shared between the two passes.
/// </summary>
internal class TableCreateUndoAction : FarPoint.Win.Spread.UndoRedo.UndoAction {
    private FarPoint.Win.Spread.SheetView sheet;
    private FarPoint.Win.Spread.TableView table;
    /// <summary>
    /// Set by PerformUndoAction in range mode; it tells Undo to move the block back up by one row.
    /// </summary>
    private bool rangeMoved;
    private FarPoint.Win.Spread.Model.CellRange range;
    private int startRow;
    private int startColumn;
    private int rowCount;
    private int columnCount;
    /// <summary>
    /// Set after a successful capture and cleared by undo, so a redo captures the cells again
    /// before the table is added.
    /// </summary>
    protected bool clipCaptured;
    /// <summary>
    /// Captured cells pasted back by Undo; Undo sets it to null after pasting.
    /// </summary>
    private FarPoint.Win.Spread.CellInfoRange savedCells;
    private FarPoint.Win.Spread.Model.CellRange savedRange;
    /// <summary>
    /// True when the row under an explicit range holds data; rowCount then grows to the sheet's row
    /// count.
    /// </summary>
    private bool rowBelowOccupied;
    private int[] savedRowHeights;
    private string styleName;
    /// <summary>
    /// True unless the range constructor was used; it selects between the two capture paths and the
    /// two undo paths.
    /// </summary>
    private bool fromSelection = true;
    public TableCreateUndoAction(FarPoint.Win.Spread.SheetView sheetView, FarPoint.Win.Spread.TableView tableView) {
        this.sheet = sheetView;
        this.table = tableView;
    }
    public override string ToString() {
        return GrapeCity.Spreadsheet.Localization.Localizer.ResourceStrings.GetLocalizedText("Action.Description.Table.Create", (string)null);
    }
    /// <summary>
    /// Factory for selection mode; the style name is applied once the table is attached.
    /// </summary>
    public static TableCreateUndoAction Create(FarPoint.Win.Spread.SheetView sheetView, FarPoint.Win.Spread.TableView tableView, string style) {
        return new TableCreateUndoAction(sheetView, tableView){styleName = style};
    }
    /// <summary>
    /// Factory for range mode; this turns fromSelection off.
    /// </summary>
    public static TableCreateUndoAction CreateForRange(FarPoint.Win.Spread.SheetView sheetView, FarPoint.Win.Spread.TableView tableView, FarPoint.Win.Spread.Model.CellRange cellRange, string style) {
        return new TableCreateUndoAction(sheetView, tableView, cellRange){styleName = style};
    }
    public TableCreateUndoAction(FarPoint.Win.Spread.SheetView sheetView, FarPoint.Win.Spread.TableView tableView, FarPoint.Win.Spread.Model.CellRange cellRange) : this(sheetView, tableView) {
        this.fromSelection = false;
        this.range = cellRange;
    }
    protected override bool SaveUndoState() {
        // In selection mode a capture survives redo until Undo clears the flag, so it is not taken
        // twice.
        if (clipCaptured) {
            return true;
        }
        if (this.sheet != null) {
            this.rowBelowOccupied = false;
            FarPoint.Win.Spread.RalraNo spread = null;
            // The owner is read from the first view; in selection mode that owner must be non-null
            // for any capture to happen.
            spread = ((FarPoint.Win.Spread.SpreadView)this.sheet.SpreadViews[0]).Owner;
            FarPoint.Win.Spread.RowClipInfoRange rowClip;
            FarPoint.Win.Spread.ColumnClipInfoRange columnClip;
            int rowIndex, columnIndex;
            FarPoint.Win.Spread.CellInfo cell;
            if (this.fromSelection) {
                if (this.sheet != null) {
                    // Capture happens only while no windowless editor or object is active, and
                    // only while no snapshot is held.
                    if (spread != null && spread.ActiveWindowlessObject == null && savedCells == null) {
                        // The range is resolved once; later redos reuse range and savedRange.
                        if (this.range == null) {
                            this.range = this.sheet.GetSelection(0);
                            if (this.range == null) {
                                // With no selection, the active cell is used as a one-by-one
                                // range.
                                this.range = new FarPoint.Win.Spread.Model.CellRange(this.sheet.ActiveRowIndex, this.sheet.ActiveColumnIndex, 1, 1);
                            }
                            this.savedRange = this.range;
                            // Only the first row is kept, with -1 mapped to 0 and full-row
                            // selections widened to every column, e.g. rows 3–7, columns 2–4 give
                            // one row at 3 across columns 2–4.
                            this.savedRange = new FarPoint.Win.Spread.Model.CellRange(this.savedRange.Row == -1 ? 0 : this.savedRange.Row, this.savedRange.Column == -1 ? 0 : this.savedRange.Column, 1, this.savedRange.Column == -1 || this.savedRange.ColumnCount == -1 ? this.sheet.ColumnCount : this.savedRange.ColumnCount);
                        }
                        rowClip = null;
                        columnClip = null;
                        if (this.savedRange.Row + this.savedRange.RowCount > this.sheet.RowCount || this.savedRange.Column + this.savedRange.ColumnCount > this.sheet.ColumnCount) {
                            // Clamped to the sheet, e.g. 5 columns starting at column 98 of a
                            // 100-column sheet become 2.
                            this.savedRange = new FarPoint.Win.Spread.Model.CellRange(this.savedRange.Row, this.savedRange.Column, System.Math.Min(this.savedRange.RowCount, this.sheet.RowCount - this.savedRange.Row), System.Math.Min(this.savedRange.ColumnCount, this.sheet.ColumnCount - this.savedRange.Column));
                        }
                        if (this.savedRange.IsValidRange(this.sheet, false)) {
                            savedCells = FarPoint.Win.Spread.CellInfoRange.FromCellRange(this.sheet, this.savedRange, ref rowClip, ref columnClip);
                            if ((spread.LegacyBehaviors & FarPoint.Win.Spread.LegacyBehaviors.AutoRowHeight) == 0) {
                                this.savedRowHeights = GrapeCity.Spreadsheet.Win.WorksheetExtension.GetAutoHeights(this.sheet.Worksheet, this.range.Row, this.range.Row2, true);
                            } else {
                                this.savedRowHeights = null;
                            }
                        }
                        // Sparkline copy mode is turned off on each captured cell that has
                        // sparkline info.
                        if (savedCells != null) {
                            for (rowIndex = 0; rowIndex < this.savedRange.RowCount; rowIndex++) {
                                for (columnIndex = 0; columnIndex < this.savedRange.ColumnCount; columnIndex++) {
                                    cell = savedCells[rowIndex, columnIndex];
                                    if (cell != null && cell.SparklineInfo != null) {
                                        cell.SparklineInfo.CopyMode = false;
                                    }
                                }
                            }
                        }
                    }
                }
                // Success depends only on whether cells were captured.
                clipCaptured = savedCells != null;
                return clipCaptured;
            }
            // Range mode: -1 rows or columns below mean the whole sheet in that direction.
            this.startRow = this.range.Row;
            this.startColumn = this.range.Column;
            this.columnCount = this.range.ColumnCount;
            this.rowCount = this.range.RowCount;
            if (this.range.Row == -1 || this.range.RowCount == -1) {
                this.startRow = 0;
                this.rowCount = this.sheet.RowCount;
            }
            if (this.range.Column == -1 || this.range.ColumnCount == -1) {
                this.startColumn = 0;
                this.columnCount = this.sheet.ColumnCount;
            }
            // The row just under the range is saved, e.g. a range at row 2 with 5 rows saves row
            // 7.
            this.savedRange = new FarPoint.Win.Spread.Model.CellRange(this.startRow + this.rowCount, this.startColumn, 1, this.columnCount);
            // True only when at least one more row exists after that row, e.g. on a 100-row sheet
            // row 98 qualifies and row 99 does not.
            bool hasRowBelow = this.savedRange.Row + this.savedRange.RowCount < this.sheet.RowCount;
            if (hasRowBelow) {
                // An occupied row is not captured; instead heights are saved from the range down
                // to the sheet's last row.
                this.rowBelowOccupied = !this.sheet.Worksheet.IsEmpty(this.savedRange.Row, this.savedRange.Column, 1, this.savedRange.ColumnCount);
                if (!this.rowBelowOccupied) {
                    FarPoint.Win.Spread.RowClipInfoRange rowClipBelow = null;
                    FarPoint.Win.Spread.ColumnClipInfoRange columnClipBelow = null;
                    if (this.savedRange.Row + this.savedRange.RowCount > this.sheet.RowCount || this.savedRange.Column + this.savedRange.ColumnCount > this.sheet.ColumnCount) {
                        this.savedRange = new FarPoint.Win.Spread.Model.CellRange(this.savedRange.Row, this.savedRange.Column, System.Math.Min(this.savedRange.RowCount, this.sheet.RowCount - this.savedRange.Row), System.Math.Min(this.savedRange.ColumnCount, this.sheet.ColumnCount - this.savedRange.Column));
                    }
                    if (this.savedRange.IsValidRange(this.sheet, false)) {
                        savedCells = FarPoint.Win.Spread.CellInfoRange.FromCellRange(this.sheet, this.savedRange, ref rowClipBelow, ref columnClipBelow);
                        if (spread != null && (spread.LegacyBehaviors & FarPoint.Win.Spread.LegacyBehaviors.AutoRowHeight) == 0) {
                            this.savedRowHeights = GrapeCity.Spreadsheet.Win.WorksheetExtension.GetAutoHeights(this.sheet.Worksheet, this.range.Row, this.range.Row2, true);
                        } else {
                            this.savedRowHeights = null;
                        }
                    }
                } else if (spread != null && (spread.LegacyBehaviors & FarPoint.Win.Spread.LegacyBehaviors.AutoRowHeight) == 0) {
                    this.savedRowHeights = GrapeCity.Spreadsheet.Win.WorksheetExtension.GetAutoHeights(this.sheet.Worksheet, this.range.Row, this.sheet.RowCount - 1, true);
                } else {
                    this.savedRowHeights = null;
                }
            }
        } else {
            // Range mode returns true even when nothing was captured.
            return false;
        }
        return true;
    }
    public override bool Undo(object view) {
        if (this.table != null) {
            // The table is removed before cells are restored, so the paste lands on plain cells.
            this.sheet.RemoveTable(this.table.Name, false);
            if (!this.fromSelection) {
                // Clears one row, the range's first row, across the range's columns.
                this.sheet.ClearRange(this.range.Row, this.range.Column, 1, this.range.ColumnCount, false);
                if (this.rangeMoved) {
                    // Moves rowCount rows starting one row below startRow up to startRow.
                    this.sheet.MoveRange(this.startRow + 1, this.startColumn, this.startRow, this.startColumn, this.rowCount, this.columnCount, false);
                }
                if (this.savedRange != null) {
                    System.Windows.Forms.DataObject dataObject = new System.Windows.Forms.DataObject();
                    if (savedCells != null) {
                        savedCells.ClipboardBehavior |= FarPoint.Win.Spread.ClipboardBehavior.Undo;
                        dataObject.SetData(savedCells);
                        bool wasLoading = this.sheet.IsLoading;
                        int activeRow = this.sheet.ActiveRowIndex;
                        int activeColumn = this.sheet.ActiveColumnIndex;
                        try {
                            this.sheet.IsLoading = true;
                            // IsLoading is held true during the paste and restored in finally,
                            // along with the active cell, even if the paste throws.
                            this.sheet.PasteInternal(FarPoint.Win.Spread.ClipboardPasteOptions.All, dataObject, this.savedRange, true);
                        } finally {
                            this.sheet.SetActiveCell(activeRow, activeColumn);
                            savedCells = null;
                            this.sheet.IsLoading = wasLoading;
                        }
                    }
                }
            } else if (this.fromSelection && this.savedRange != null && this.sheet != null) {
                System.Windows.Forms.DataObject selectionData = new System.Windows.Forms.DataObject();
                if (savedCells != null) {
                    savedCells.ClipboardBehavior |= FarPoint.Win.Spread.ClipboardBehavior.Undo;
                    selectionData.SetData(savedCells);
                    bool wasLoadingBefore = this.sheet.IsLoading;
                    try {
                        this.sheet.IsLoading = true;
                        this.sheet.PasteInternal(FarPoint.Win.Spread.ClipboardPasteOptions.All, selectionData, this.savedRange, true);
                    } finally {
                        savedCells = null;
                        // Resetting the flag makes the next redo capture cells again.
                        clipCaptured = false;
                        this.sheet.IsLoading = wasLoadingBefore;
                    }
                }
            }
            // Selection returns to the original range in both modes.
            if (this.range != null) {
                this.sheet.ClearSelection();
                this.sheet.SelectionModel.AddSelection(this.range.Row, this.range.Column, this.range.RowCount, this.range.ColumnCount);
            }
            if (this.savedRowHeights != null) {
                // Heights are written back starting at the range's first row, where they were
                // captured.
                GrapeCity.Spreadsheet.Win.WorksheetExtension.SetAutoHeights(this.sheet.Worksheet, this.savedRowHeights, System.Math.Max(this.range.Row, 0));
                this.sheet.RefreshSpreadViews();
            }
            // A full cell update follows every successful undo.
            this.sheet.GetFirstOwnerSpread().NotifyCellFullUpdate();
            return true;
        }
        return false;
    }
    public override bool PerformUndoAction(object view) {
        // The capture result is ignored, so the table is attached even when nothing was saved.
        SaveUndoState();
        if (this.sheet != null && this.table != null) {
            if (!this.fromSelection) {
                this.rangeMoved = true;
            }
            if (this.rowBelowOccupied) {
                // With an occupied row below, the block to move on undo runs to the sheet's last
                // row.
                this.rowCount = this.sheet.RowCount;
            }
            this.sheet.Worksheet.WorkbookImpl.RestoreIsCopiedTable(false);
            bool attached;
            // In range mode the third AttachTable argument is true when the table's data range
            // differs from the requested range, and false when they match.
            if (!this.fromSelection && !this.table.DataRange.Equals(this.range)) {
                attached = this.sheet.AttachTable(this.table, true, true);
            } else {
                attached = this.sheet.AttachTable(this.table, true, this.fromSelection);
            }
            // The style is set only after a successful attach.
            if (attached && this.styleName != null) {
                this.table.StyleName = this.styleName;
            }
            if (attached) {
                FarPoint.Win.Spread.RalraNo spread;
                FarPoint.Win.Spread.Model.CellRange dataRange = this.table.DataRange;
                FarPoint.Win.Spread.RalraNo ownerSpread = this.sheet.GetFirstOwnerSpread();
                spread = ownerSpread;
                if (ownerSpread != null && (spread.LegacyBehaviors & FarPoint.Win.Spread.LegacyBehaviors.AutoRowHeight) == 0) {
                    // Autofit ends at the sheet's last row when the range was moved with an
                    // occupied row below, and at the data range's last row otherwise.
                    this.sheet.Worksheet.AutoFitRow(dataRange.Row, dataRange.Column, this.rangeMoved && this.rowBelowOccupied ? this.rowCount - 1 : dataRange.Row2, dataRange.Column2, false, false);
                }
                // The modeless-form flag is turned off while the active cell and selection change,
                // and restored afterwards.
                bool formShowing = spread != null && spread.ActiveView.IsModelessFormShowing;
                if (formShowing) {
                    spread.ActiveView.IsModelessFormShowing = false;
                }
                this.sheet.SetActiveCell(dataRange.Row, dataRange.Column, true);
                FarPoint.Win.Spread.SpreadView spreadView = view as FarPoint.Win.Spread.SpreadView;
                // The data range is selected when there is no SpreadView, or when the view allows
                // cell blocks to be selected.
                if (spreadView == null || (spreadView.SelectionBlockOptionsInternal & FarPoint.Win.Spread.SelectionBlockOptions.Cells) == FarPoint.Win.Spread.SelectionBlockOptions.Cells) {
                    this.sheet.Models.Selection.SetSelection(dataRange.Row, dataRange.Column, dataRange.RowCount, dataRange.ColumnCount);
                    this.sheet.Models.Selection.SetAnchor(dataRange.Row, dataRange.Column);
                }
                if (formShowing) {
                    spread.ActiveView.IsModelessFormShowing = formShowing;
                }
                spread.NotifyCellFullUpdate();
            }
            return attached;
        }
        return false;
    }
}
