/*
 * Computes the cells a fill drag targets and checks whether shifting or removing rows and columns
 * would leave a merged cell straddling the frozen boundary. It also validates range indices and
 * carries structural edits (insert, remove, copy, move, swap, clear) from the worksheet data model
 * on to styles, the filter bar, axis models, notes, sparklines, validations and conditional
 * formats. The check and edit methods return at once when isFreezing is set, and most do nothing
 * unless the data model resolves to a WorksheetDataModel, directly or through a GroupDataModel.
 * The conflict and Prepare checks call StartAction on the range group model, and the On handlers
 * later call ProcessAction with the same alignment mode. That mode is Fill for the conflict checks
 * and inserts, and Distributed for removals. Range arguments use -1 for a whole axis, and copy,
 * move and swap also set that axis's count and target to -1.
 */
using System;
using System.Text;
using System.Collections;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Windows.Forms;
using System.Collections.Generic;
using FarPoint.Win;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Drawing;
using FarPoint.Win.Spread.DrawingSpace;
using FarPoint.Win.Spread.DrawingSpace.Internal;
using FarPoint.Win.Spread.Model;
using GrapeCity.Spreadsheet;
using ManipulationOptions = GrapeCity.Spreadsheet.ManipulationOptions;

namespace FarPoint.Win.Spread
{
  public partial class SheetView
  {
    /// <summary>
    /// Returns the block a fill of count rows or columns would write next to the given range,
    /// clipped to the sheet. It returns null when count is not positive or the range already
    /// touches the sheet edge in that direction. Example, Right on a 10-column sheet: a range at
    /// column 2 with 3 columns gives num2 = 5, then ColumnCount = min(10, 5 + count) − 5, so a
    /// count of 8 yields columns 5 to 9.
    /// </summary>
    private CellRange GetFillRange(int row, int col, int rowCount, int columnCount, int count, FillDirection direction)
    {
      if (count <= 0)
        return null;
      // The input is clipped to the sheet first, so the edge tests below work on indices that
      // exist.
      CellRange cellRange = new CellRange(row, col, rowCount, columnCount).IntersectWith(new CellRange(0, 0, this.RowCount, this.ColumnCount));
      switch (direction)
      {
        case FillDirection.Left:
          if (cellRange.Column == 0)
            return (CellRange) null;
          // Example, Left: a range at column 2 with count 5 gives num1 = max(0, −3) = 0, so the
          // fill covers only columns 0 and 1. ColumnCount is set before Column because it needs
          // the old Column.
          int num1 = Math.Max(0, cellRange.Column - count);
          cellRange.ColumnCount = cellRange.Column - num1;
          cellRange.Column = num1;
          break;
        case FillDirection.Right:
          int num2 = cellRange.Column + cellRange.ColumnCount;
          if (num2 >= this.ColumnCount)
            return (CellRange) null;
          cellRange.Column = num2;
          cellRange.ColumnCount = Math.Min(this.ColumnCount, num2 + count) - cellRange.Column;
          break;
        case FillDirection.Up:
          if (cellRange.Row == 0)
            return (CellRange) null;
          // Same clamping as Left on the row axis; RowCount is computed from the old Row before
          // Row is overwritten.
          int num3 = Math.Max(0, cellRange.Row - count);
          cellRange.RowCount = cellRange.Row - num3;
          cellRange.Row = num3;
          break;
        case FillDirection.Down:
          int num4 = cellRange.Row + cellRange.RowCount;
          if (num4 >= this.RowCount)
            return (CellRange) null;
          cellRange.Row = num4;
          // Mirrors Right, capped at RowCount.
          cellRange.RowCount = Math.Min(this.RowCount, num4 + count) - cellRange.Row;
          break;
      }
      return cellRange;
    }

    /// <summary>
    /// Widens the selection size so it covers every span that contains a cell of the sel_rc by
    /// sel_cc block at the fill position, measured from fillRow and fillCol. The returned origin
    /// stays at sel_r, sel_c. No widening happens when RalraNo is null, when it drags data only, or
    /// when either fill index is -1. Example: a 2 by 2 block at fill (4,4) with a span found at Row
    /// 5, RowCount 3 gives rowCount = 5 + 3 − 4 = 4.
    /// </summary>
    internal CellRange GetFillSourceRange(int fillRow, int fillCol, int sel_r, int sel_c, int sel_rc, int sel_cc)
    {
      int rowCount = sel_rc;
      int colCount = sel_cc;
      if (this.RalraNo != null && !this.RalraNo.DragFillDataOnly && (fillCol != -1 && fillRow != -1))
      {
        for (int index1 = 0; index1 < sel_rc; ++index1)
        {
          for (int index2 = 0; index2 < sel_cc; ++index2)
          {
            CellRange cellRange = this.spanModel.Find(fillRow + index1, fillCol + index2);
            if (cellRange != (CellRange) null)
            {
              // Counts only grow, so overlapping spans leave the largest extent reached.
              if (rowCount < cellRange.Row + cellRange.RowCount - fillRow)
                rowCount = cellRange.Row + cellRange.RowCount - fillRow;
              if (colCount < cellRange.Column + cellRange.ColumnCount - fillCol)
                colCount = cellRange.Column + cellRange.ColumnCount - fillCol;
            }
          }
        }
      }
      return new CellRange(sel_r, sel_c, rowCount, colCount);
    }

    /// <summary>
    /// Clears array formulas over the widened range from GetFillSourceRange and returns the
    /// worksheet call's result.
    /// </summary>
    internal bool ClearArrayFormulasForRange(int fillRow, int fillCol, int sel_r, int sel_c, int sel_rc, int sel_cc)
    {
      CellRange cellRange = this.GetFillSourceRange(fillRow, fillCol, sel_r, sel_c, sel_rc, sel_cc);
      return this.worksheet.ClearAllArrayFormulaInRange(cellRange.Row, cellRange.Column, cellRange.RowCount, cellRange.ColumnCount, false, false);
    }

    /// <summary>
    /// Unwraps one GroupDataModel layer to reach the worksheet model; callers treat a null result
    /// as nothing to do.
    /// </summary>
    internal WorksheetDataModel GetWorksheetDataModel()
    {
      WorksheetDataModel worksheetDataModel = (WorksheetDataModel) null;
      if (this.DataModel is GroupDataModel)
        worksheetDataModel = (this.DataModel as GroupDataModel).TargetModel as WorksheetDataModel;
      else
        worksheetDataModel = this.DataModel as WorksheetDataModel;
      return worksheetDataModel;
    }

    private DefaultRowFilter GetDefaultRowFilter()
    {
      if (this.RowFilter is DefaultRowFilter)
        return this.RowFilter as DefaultRowFilter;
      return (DefaultRowFilter) null;
    }

    /// <summary>
    /// Reports whether shifting rows firstRow..lastRow by their count would leave a multi-row merge
    /// straddling the frozen row boundary. It also starts a Fill action on the range group model,
    /// and that happens even when the answer is false. Only merges in rows max(frozen − length,
    /// firstRow) to frozen − 1 are scanned. The scan runs only when rows are frozen, firstRow lies
    /// among them and GetPinnedAxisIndexes returns entries.
    /// </summary>
    internal bool HasFrozenRowMergeConflict(int firstRow, int lastRow)
    {
      if (this.isFreezing)
        return false;
      WorksheetDataModel worksheetDataModel = this.GetWorksheetDataModel();
      if (worksheetDataModel == null)
        return false;
      (this.Models.RangeGroupModel as WorkSheetRangeGroupModel)?.StartAction(firstRow, lastRow, true, global::AlignmentMode.Fill);
      int frozenRowCount = this.FrozenRowCount;
      if (frozenRowCount > 0 && firstRow < frozenRowCount && this.GetPinnedAxisIndexes(true).Length != 0)
      {
        int length = lastRow - firstRow + 1;
        int num1 = Math.Max(frozenRowCount - length, firstRow);
        Reference[] rangeArray = (Reference[]) null;
        if (((GrapeCity.Spreadsheet.LayoutManager) this.worksheet.LayoutManager).FindMergedCell(num1, 0, frozenRowCount - 1, this.ColumnCount - 1, ref rangeArray))
        {
          foreach (Reference reference in rangeArray)
          {
            // A merge whose last row, pushed down by length, reaches the boundary conflicts if it
            // starts above firstRow or if its pushed start stays frozen. Example: with 5 frozen
            // rows, firstRow 2 and lastRow 3 (length 2), a merge over rows 1 to 4 gives 4 + 2 ≥ 5
            // and 1 < 2, so the method returns true.
            if (reference.RowCount > 1 && reference.Row2 + length >= frozenRowCount)
            {
              if (reference.Row < firstRow)
                return true;
              if (reference.Row + length < frozenRowCount)
                return true;
            }
          }
        }
      }
      return false;
    }

    /// <summary>
    /// Column counterpart of HasFrozenRowMergeConflict, using the same search window and tests.
    /// </summary>
    internal bool HasFrozenColumnMergeConflict(int firstColumn, int lastColumn)
    {
      if (this.isFreezing)
        return false;
      WorksheetDataModel worksheetDataModel = this.GetWorksheetDataModel();
      if (worksheetDataModel == null)
        return false;
      (this.Models.RangeGroupModel as WorkSheetRangeGroupModel)?.StartAction(firstColumn, lastColumn, false, global::AlignmentMode.Fill);
      // When an auto-filter sort exists, the check also sets activeCellRange to the sort column
      // range of firstColumn.
      if (this.HasAutoFilterSort())
        this.activeCellRange = this.GetAutoSortColumnRange(firstColumn);
      int frozenColumnCount = this.FrozenColumnCount;
      if (frozenColumnCount > 0 && firstColumn < frozenColumnCount && this.GetPinnedAxisIndexes(false).Length != 0)
      {
        int length = lastColumn - firstColumn + 1;
        int num1 = Math.Max(frozenColumnCount - length, firstColumn);
        Reference[] rangeArray = (Reference[]) null;
        if (((GrapeCity.Spreadsheet.LayoutManager) this.worksheet.LayoutManager).FindMergedCell(0, num1, this.RowCount - 1, frozenColumnCount - 1, ref rangeArray))
        {
          foreach (Reference reference in rangeArray)
          {
            if (reference.ColumnCount > 1 && reference.Column2 + length >= frozenColumnCount)
            {
              if (reference.Column < firstColumn)
                return true;
              if (reference.Column + length < frozenColumnCount)
                return true;
            }
          }
        }
      }
      return false;
    }

    /// <summary>
    /// Starts a Distributed range group action, lets the default row filter prepare for the removal
    /// and captures the widths of columns firstColumn..lastColumn. It then reports whether any
    /// merged cell would straddle the frozen column boundary once those columns are gone. The
    /// preparation steps run whether or not a conflict is found.
    /// </summary>
    internal bool PrepareRemoveColumns(int firstColumn, int lastColumn)
    {
      if (this.isFreezing)
        return false;
      WorksheetDataModel worksheetDataModel = this.GetWorksheetDataModel();
      if (worksheetDataModel == null)
        return false;
      int count = lastColumn - firstColumn + 1;
      (this.Models.RangeGroupModel as WorkSheetRangeGroupModel)?.StartAction(firstColumn, lastColumn, false, global::AlignmentMode.Distributed);
      DefaultRowFilter rowFilter = this.GetDefaultRowFilter();
      if (rowFilter != null)
        rowFilter.PrepareColumnRemoval(firstColumn, count);
      this.CaptureColumnWidths(firstColumn, count);
      int frozenColumnCount = this.FrozenColumnCount;
      if (frozenColumnCount > 0 && firstColumn < frozenColumnCount && this.GetPinnedAxisIndexes(false).Length != 0)
      {
        // The search window starts at max(frozen, lastColumn) and extends frozen − firstColumn
        // columns further right.
        int num2 = Math.Max(frozenColumnCount, lastColumn);
        Reference[] rangeArray = (Reference[]) null;
        if (((GrapeCity.Spreadsheet.LayoutManager) this.worksheet.LayoutManager).FindMergedCell(0, num2, this.RowCount - 1, num2 + frozenColumnCount - firstColumn, ref rangeArray))
        {
          foreach (Reference reference in rangeArray)
          {
            if (reference.ColumnCount > 1)
            {
              // Three cases give the merge's start and end after removal. A merge enclosing the
              // removed block shrinks by count. One starting at or after firstColumn begins at
              // firstColumn and shrinks by count. Any other is cut to end at firstColumn − 1.
              // Example: with 3 frozen columns, removing columns 1 to 2 (count 2) turns a merge
              // over 2 to 5 into 1 to 3; since 1 < 3 and 3 ≥ 3, the method returns true.
              int num3 = reference.Column;
              int column2 = reference.Column2;
              if (reference.Column < firstColumn && lastColumn < reference.Column2)
                column2 = reference.Column2 - count;
              else if (firstColumn <= reference.Column)
              {
                num3 = firstColumn;
                column2 = reference.Column2 - count;
              }
              else
                column2 = reference.Column2 - (reference.Column2 - firstColumn + 1);
              if (num3 < frozenColumnCount && column2 >= frozenColumnCount)
                return true;
            }
          }
        }
      }
      return false;
    }

    /// <summary>
    /// Row counterpart of PrepareRemoveColumns. It calls RecalculateRowSizes instead of capturing
    /// widths and scans frozen rows even when firstRow lies below them.
    /// </summary>
    internal bool PrepareRemoveRows(int firstRow, int lastRow)
    {
      if (this.isFreezing)
        return false;
      WorksheetDataModel worksheetDataModel = this.GetWorksheetDataModel();
      if (worksheetDataModel == null)
        return false;
      int count = lastRow - firstRow + 1;
      (this.Models.RangeGroupModel as WorkSheetRangeGroupModel)?.StartAction(firstRow, lastRow, true, global::AlignmentMode.Distributed);
      // Records the current heights of the affected rows before the merge scan.
      this.RecalculateRowSizes(firstRow, count);
      int frozenRowCount = this.FrozenRowCount;
      if (frozenRowCount > 0 && this.GetPinnedAxisIndexes(true).Length != 0)
      {
        int num2 = Math.Max(frozenRowCount, lastRow);
        Reference[] rangeArray = (Reference[]) null;
        if (((GrapeCity.Spreadsheet.LayoutManager) this.worksheet.LayoutManager).FindMergedCell(num2, 0, num2 + frozenRowCount - firstRow, this.ColumnCount - 1, ref rangeArray))
        {
          foreach (Reference reference in rangeArray)
          {
            if (reference.RowCount > 1)
            {
              // Same three-case end adjustment as in PrepareRemoveColumns, applied to rows.
              int num3 = reference.Row;
              int row2 = reference.Row2;
              if (reference.Row < firstRow && lastRow < reference.Row2)
                row2 = reference.Row2 - count;
              else if (firstRow <= reference.Row)
              {
                num3 = firstRow;
                row2 = reference.Row2 - count;
              }
              else
                row2 = reference.Row2 - (reference.Row2 - firstRow + 1);
              if (num3 < frozenRowCount && row2 >= frozenRowCount)
                return true;
            }
          }
        }
      }
      return false;
    }

    /// <summary>
    /// Throws IndexOutOfRangeException when the range does not fit the sheet. A row or column of -1
    /// means the whole axis (start 0, end Count − 1), and that axis's count argument is then
    /// ignored. An axis with no items skips its checks only when -1 was passed. Example: with
    /// RowCount 10, row 3 and rowCount 8 give an end row of 10, which fails the ending-row check.
    /// </summary>
    internal void ValidateRangeIndices(int row, int column, int rowCount, int colCount)
    {
      if (this.isFreezing)
        return;
      // The caller's starts are kept so the empty-axis tests can still tell whether -1 was passed
      // after row and column are rewritten.
      int num1 = row;
      int num2 = column;
      int num5 = row + rowCount - 1;
      int num6 = column + colCount - 1;
      if (row == -1)
      {
        row = 0;
        num5 = this.RowCount - 1;
      }
      if (column == -1)
      {
        column = 0;
        num6 = this.ColumnCount - 1;
      }
      if (this.RowCount > 0 || num1 != -1)
      {
        if (row < 0 || row >= this.RowCount)
          throw new IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidStartingRowIndex"), (object) row.ToString(), (object) this.RowCount.ToString()));
      }
      if (this.ColumnCount > 0 || num2 != -1)
      {
        if (column < 0 || column >= this.ColumnCount)
          throw new IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidStartingColumnIndex"), (object) column.ToString(), (object) this.ColumnCount.ToString()));
      }
      if (this.RowCount > 0 || num1 != -1)
      {
        if (num5 < row || num5 >= this.RowCount)
          throw new IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidEndingRowIndex"), (object) num5.ToString(), (object) row.ToString(), (object) this.RowCount.ToString()));
      }
      // Returns when the column axis is empty and -1 was passed, or when the end column lies
      // within column..ColumnCount − 1; otherwise it throws.
      if (this.ColumnCount <= 0 && num2 == -1 || num6 >= column && num6 < this.ColumnCount)
        return;
      throw new IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidEndingColumnIndex"), (object) num6.ToString(), (object) column.ToString(), (object) this.ColumnCount.ToString()));
    }

    internal bool TryGetCellEditorInfo(int oldRow, int oldColumn, int oldRowCount, int oldColCount, int newRow, int newColumn, out string text, out Type cellType)
    {
      text = (string) null;
      cellType = (Type) null;
      if (this.isFreezing)
        return false;
      return false;
    }

    /// <summary>
    /// Applies a row insertion to the data model inside EnterProcessing and ExitProcessing. Unless
    /// event firing is suspended, it then inserts into the view, raises RowsAdded, notifies the row
    /// axis and completes the Fill range group action. Last, it drops cached validation ranges and
    /// updates drawing anchors.
    /// </summary>
    internal void OnRowsInserted(int row, int rowCount)
    {
      if (this.isFreezing)
        return;
      WorksheetDataModel worksheetDataModel = this.GetWorksheetDataModel();
      if (worksheetDataModel == null)
        return;
      worksheetDataModel.EnterProcessing();
      worksheetDataModel.ProcessInsertRows(row, rowCount);
      // With events suspended only the model update happens; ExitProcessing is still called so
      // every EnterProcessing is matched.
      if ((((GrapeCity.Spreadsheet.Worksheet) this.worksheet).DataManager as CustomDataManager).IsEventFireSuspended)
      {
        worksheetDataModel.ExitProcessing();
        return;
      }
      // The view insert happens before ExitProcessing, and the change events fire after it.
      this.InsertRowsCore(row, rowCount, false);
      worksheetDataModel.ExitProcessing();
      worksheetDataModel.RaiseChanged(row, -1, rowCount, -1, SheetDataModelEventType.RowsAdded);
      (this.Models.RowAxis as WorksheetAxisModel)?.NotifyChanged(row, rowCount, SheetAxisModelEventType.ItemsAdded);
      (this.Models.RangeGroupModel as WorkSheetRangeGroupModel)?.ProcessAction(row, row + rowCount - 1, true, global::AlignmentMode.Fill);
      this.ValidationsInternal?.RangeCache?.Invalidate();
      // SkipDrawingUpdates suppresses only the final anchor update; everything before it has
      // already run.
      if (this.SkipDrawingUpdates)
        return;
      this.DrawingContainer.UpdateAnchors(true);
    }

    /// <summary>
    /// Column counterpart of OnRowsInserted, with the same order of steps.
    /// </summary>
    internal void OnColumnsInserted(int column, int columnCount)
    {
      if (this.isFreezing)
        return;
      WorksheetDataModel worksheetDataModel = this.GetWorksheetDataModel();
      if (worksheetDataModel == null)
        return;
      worksheetDataModel.EnterProcessing();
      worksheetDataModel.ProcessInsertColumns(column, columnCount);
      if ((((GrapeCity.Spreadsheet.Worksheet) this.worksheet).DataManager as CustomDataManager).IsEventFireSuspended)
      {
        worksheetDataModel.ExitProcessing();
        return;
      }
      this.InsertColumnsCore(column, columnCount, false);
      worksheetDataModel.ExitProcessing();
      worksheetDataModel.RaiseChanged(-1, column, -1, columnCount, SheetDataModelEventType.ColumnsAdded);
      (this.Models.ColumnAxis as WorksheetAxisModel)?.NotifyChanged(column, columnCount, SheetAxisModelEventType.ItemsAdded);
      (this.Models.RangeGroupModel as WorkSheetRangeGroupModel)?.ProcessAction(column, column + columnCount - 1, false, global::AlignmentMode.Fill);
      this.ValidationsInternal?.RangeCache?.Invalidate();
      if (this.SkipDrawingUpdates)
        return;
      this.DrawingContainer.UpdateAnchors(true);
    }

    /// <summary>
    /// Removes columns from the data model. Unless event firing is suspended, it then raises
    /// ColumnsRemoved, notifies the column axis and completes the Distributed range group action
    /// that PrepareRemoveColumns started. Unlike insertion, there is no EnterProcessing bracket.
    /// </summary>
    internal void OnColumnsRemoved(int index, int count)
    {
      if (this.isFreezing)
        return;
      WorksheetDataModel worksheetDataModel = this.GetWorksheetDataModel();
      if (worksheetDataModel == null)
        return;
      worksheetDataModel.ProcessRemoveColumns(index, count);
      if ((((GrapeCity.Spreadsheet.Worksheet) this.worksheet).DataManager as CustomDataManager).IsEventFireSuspended)
        return;
      worksheetDataModel.RaiseChanged(-1, index, -1, count, SheetDataModelEventType.ColumnsRemoved);
      (this.Models.ColumnAxis as WorksheetAxisModel)?.NotifyChanged(index, count, SheetAxisModelEventType.ItemsRemoved);
      (this.Models.RangeGroupModel as WorkSheetRangeGroupModel)?.ProcessAction(index, index + count - 1, false, global::AlignmentMode.Distributed);
      this.ValidationsInternal?.RangeCache?.Invalidate();
      // Layout and drawing anchors are adjusted only when the data model is not an IGroupSupport,
      // and here the anchors ignore SkipDrawingUpdates.
      if (!(this.DataModel is IGroupSupport))
      {
        this.RemoveColumnsFromLayout(index, count);
        this.DrawingContainer.UpdateAnchors(true);
      }
      // A pending reset on the default row filter is cleared once the removal has been handled;
      // this step is not reached when events are suspended.
      DefaultRowFilter rowFilter = this.GetDefaultRowFilter();
      if (rowFilter == null || !rowFilter.PendingReset)
        return;
      rowFilter.PendingReset = false;
    }

    /// <summary>
    /// Row counterpart of OnColumnsRemoved, except that the anchor update here honours
    /// SkipDrawingUpdates.
    /// </summary>
    internal void OnRowsRemoved(int index, int count)
    {
      if (this.isFreezing)
        return;
      WorksheetDataModel worksheetDataModel = this.GetWorksheetDataModel();
      if (worksheetDataModel == null)
        return;
      worksheetDataModel.ProcessRemoveRows(index, count);
      if ((((GrapeCity.Spreadsheet.Worksheet) this.worksheet).DataManager as CustomDataManager).IsEventFireSuspended)
        return;
      worksheetDataModel.RaiseChanged(index, -1, count, -1, SheetDataModelEventType.RowsRemoved);
      (this.Models.RowAxis as WorksheetAxisModel)?.NotifyChanged(index, count, SheetAxisModelEventType.ItemsRemoved);
      (this.Models.RangeGroupModel as WorkSheetRangeGroupModel)?.ProcessAction(index, index + count - 1, true, global::AlignmentMode.Distributed);
      this.ValidationsInternal?.RangeCache?.Invalidate();
      if (!(this.DataModel is IGroupSupport))
      {
        this.RemoveRowsFromLayout(index, count);
        if (!this.SkipDrawingUpdates)
          this.DrawingContainer.UpdateAnchors(true);
      }
      // lastDesignIndex becomes -1 once it no longer falls inside the reduced row count.
      if (this.lastDesignIndex < this.RowCount)
        return;
      this.lastDesignIndex = -1;
    }

    /// <summary>
    /// Copies a block from source into this sheet's data model; a row or column of -1 means whole
    /// columns or whole rows. For a copy within one sheet, option bits then decide whether styles,
    /// filter bar cells, sort settings, axis layout, notes and conditional formats follow. Another
    /// source sheet must use a DefaultSheetDataModel, because its model is cast to that type below.
    /// </summary>
    internal void CopyRangeInternal(int row, int column, int rowCount, int colCount, SheetView source, int targetRow, int targetColumn, ManipulationOptions options)
    {
      if (this.isFreezing)
        return;
      WorksheetDataModel worksheetDataModel = this.GetWorksheetDataModel();
      if (worksheetDataModel == null || !object.Equals((object) source, (object) this) && !(source.DataModel is DefaultSheetDataModel))
        return;
      // Whole-axis copies set that axis's count and target to -1 as well.
      if (row == -1)
      {
        rowCount = -1;
        targetRow = -1;
      }
      if (column == -1)
      {
        colCount = -1;
        targetColumn = -1;
      }
      // Copies the data through the worksheet model; bit 4 of options is passed through as a flag.
      worksheetDataModel.CopyNonScData(row, column, targetRow, targetColumn, rowCount, colCount, (DefaultSheetDataModel) source.DataModel, true, (options & (ManipulationOptions) 4) != 0, true);
      if (source == this)
      {
        this.ValidationsInternal?.RangeCache?.Invalidate();
        // Style-related work runs only when a bit of 48 is set in options.
        if ((options & (ManipulationOptions) 48) != 0)
        {
          if (this.Models.StyleModel2 is WorksheetStyleModel)
          {
            ((WorksheetStyleModel) this.Models.StyleModel2).ProcessCopy(row, column, targetRow, targetColumn, rowCount, colCount);
          }
          else
          {
            if (this.Models.StyleModel2 is GroupStyleModel)
            {
              IRangeSupport target = ((GroupStyleModel) this.Models.StyleModel2).Target as IRangeSupport;
              if (target != null)
                target.Copy(row, column, targetRow, targetColumn, rowCount, colCount);
            }
          }
          // Whole-column copies also copy filter bar cells, and a target column of -1 is clamped
          // to 0.
          if (row == -1)
          {
            if (this.filterBar != null)
            {
              if (column == -1)
                this.filterBar.CopyColumns(0, Math.Max(0, targetColumn), this.ColumnCount);
              else
                this.filterBar.CopyColumns(column, Math.Max(0, targetColumn), colCount);
            }
            if ((options & (ManipulationOptions) 2047) != 0)
            {
              CellRange cellRange = (CellRange) null;
              bool flag = this.HasAutoFilterSort();
              if (flag)
                cellRange = new CellRange(((GrapeCity.Spreadsheet.Worksheet) this.worksheet).AutoFilter.Sort.Range);
              // EnhancedSortInfo is dropped when whole columns are copied onto a target that
              // contains the auto-filter sort range.
              if (rowCount == -1 && this.AutoSortEnhancedContextMenu && this.AutoFilterMode == AutoFilterMode.EnhancedContextMenu && flag && new CellRange(targetRow, targetColumn, rowCount, colCount).Contains(cellRange))
                this.EnhancedSortInfo = (EnhancedSortInfo) null;
              // When column is also -1, colCount is -1 and this loop does not run.
              for (int index = 0; index < colCount; ++index)
              {
                this.SetColumnAllowAutoSort(targetColumn + index, this.GetColumnAllowAutoSort(column + index));
                this.SetColumnShowSortIndicator(targetColumn + index, this.GetColumnShowSortIndicator(column + index));
                this.Columns[targetColumn + index].AllowAutoFilter = this.Columns[column + index].AllowAutoFilter;
              }
            }
            if (this.rowAxisModel2 is WorksheetAxisModel)
              ((WorksheetAxisModel) this.rowAxisModel2).NotifyChanged(targetColumn, colCount, SheetAxisModelEventType.LayoutItemsUpdated);
          }
          else if (column == -1 && this.rowAxisModel is WorksheetAxisModel)
            ((WorksheetAxisModel) this.rowAxisModel).NotifyChanged(targetRow, rowCount, SheetAxisModelEventType.LayoutItemsUpdated);
          // isBusy is raised during the note copy and then restored. Note visibility is refreshed
          // only when the restored value is false, so a call made while already busy leaves the
          // refresh to the caller.
          if (this.notesContainer != null && this.notesContainer.ContainedObjects != null && this.notesContainer.ContainedObjects.Count > 0)
          {
            bool flag = this.isBusy;
            this.isBusy = true;
            this.CopyStickyNoteBlock(row, column, targetRow, targetColumn, rowCount, colCount);
            this.isBusy = flag;
            if (!this.isBusy && this.AutoUpdateNotes)
              this.RefreshNoteVisibility();
          }
        }
        // Conditional formats are copied only when bit 64 is set.
        if ((options & (ManipulationOptions) 64) == 0)
          return;
        (this.ConditionalFormatting as IRangeSupport).Copy(row, column, targetRow, targetColumn, rowCount, colCount);
      }
      else
      {
        // Between different sheets, only whole-column copies with the view option and a bit of
        // 2047 set carry column sort settings; everything else returns here.
        if ((options & ViewManipulationOption) == 0 || row != -1 || (options & (ManipulationOptions) 2047) == 0)
          return;
        if (column == -1)
        {
          // For all columns, each sparse array is copied by prefix, and only when it is non-empty.
          if (this.allowAutoSort.Length > 0)
            SparseArray2.CopyPrefix(this.allowAutoSort, source.allowAutoSort, this.allowAutoSort.Length, false);
          if (this.columnIndexBackup.Length <= 0)
            return;
          SparseArray2.CopyPrefix(this.columnIndexBackup, source.columnIndexBackup, this.columnIndexBackup.Length, false);
        }
        else
        {
          for (int index = 0; index < colCount; ++index)
          {
            // Per-column sort flags read from this sheet at the copied columns are written to
            // source at the target indices.
            source.SetColumnAllowAutoSort(targetColumn + index, this.GetColumnAllowAutoSort(column + index));
            source.SetColumnShowSortIndicator(targetColumn + index, this.GetColumnShowSortIndicator(column + index));
          }
        }
      }
    }

    /// <summary>
    /// Moves a block. Across sheets it is a copy followed by a clear of the same range here. Within
    /// a sheet it moves notes and data, then spans, styles, filter bar cells, axis layout and
    /// sparklines. It then invalidates validations, reapplies the default filter and moves
    /// conditional formats, each step gated by option bits.
    /// </summary>
    internal void MoveRangeInternal(int row, int column, int rowCount, int colCount, SheetView source, int targetRow, int targetColumn, ManipulationOptions options)
    {
      if (this.isFreezing)
        return;
      WorksheetDataModel worksheetDataModel = this.GetWorksheetDataModel();
      if (worksheetDataModel == null)
        return;
      if (!object.Equals((object) source, (object) this))
      {
        this.CopyRangeInternal(row, column, rowCount, colCount, source, targetRow, targetColumn, options);
        // The clear runs on this sheet at the original coordinates.
        this.ClearRangeInternal(row, column, rowCount, colCount, options);
      }
      else
      {
        if (row == -1)
        {
          rowCount = -1;
          targetRow = -1;
        }
        if (column == -1)
        {
          colCount = -1;
          targetColumn = -1;
        }
        List<CellNote> notesToTransfer = (List<CellNote>) null;
        // Notes move before the data. If the data move throws, the notes are moved back and the
        // captured notes restored before the exception is rethrown, so notes and data stay
        // aligned.
        if ((options & (ManipulationOptions) 3) != 0)
        {
          // The notes in the affected range are captured before MoveNotes so they can be restored
          // if the move fails.
          notesToTransfer = this.GetNotesInRange(row, column, targetRow, targetColumn, rowCount, colCount);
          this.NotesContainer.MoveNotes(row, column, targetRow, targetColumn, rowCount, colCount);
          try
          {
            worksheetDataModel.MoveInternal(row, column, targetRow, targetColumn, rowCount, colCount, options);
          }
          catch (Exception)
          {
            this.NotesContainer.MoveNotes(targetRow, targetColumn, row, column, rowCount, colCount);
            foreach (CellNote cellNote in notesToTransfer)
              this.NotesContainer.RestoreNote(cellNote);
            throw;
          }
        }
        if ((options & (ManipulationOptions) 48) != 0)
        {
          // Span stores are reset for both the source and the target ranges before the styles
          // move.
          this.ResetSpanStores(row, column, targetRow, targetColumn, rowCount, colCount);
          if (this.Models.StyleModel2 is WorksheetStyleModel)
          {
            ((WorksheetStyleModel) this.Models.StyleModel2).ProcessMove(row, column, targetRow, targetColumn, rowCount, colCount, true);
          }
          else
          {
            if (this.Models.StyleModel2 is GroupStyleModel)
            {
              IRangeSupport target = ((GroupStyleModel) this.Models.StyleModel2).Target as WorksheetStyleModel as IRangeSupport;
              if (target != null)
                target.Move(row, column, targetRow, targetColumn, rowCount, colCount);
            }
          }
          if (row == -1)
          {
            if (this.filterBar != null)
            {
              if (column == -1)
                this.filterBar.MoveColumns(0, Math.Max(0, targetColumn), this.ColumnCount);
              else
                this.filterBar.MoveColumns(column, Math.Max(0, targetColumn), colCount);
            }
            // Both the vacated range and the destination range are notified, since the layout of
            // both changed.
            if (this.rowAxisModel2 is WorksheetAxisModel)
            {
              ((WorksheetAxisModel) this.rowAxisModel2).NotifyChanged(column, colCount, SheetAxisModelEventType.LayoutItemsUpdated);
              ((WorksheetAxisModel) this.rowAxisModel2).NotifyChanged(targetColumn, colCount, SheetAxisModelEventType.LayoutItemsUpdated);
            }
          }
          else if (column == -1 && this.rowAxisModel is WorksheetAxisModel)
          {
            ((WorksheetAxisModel) this.rowAxisModel).NotifyChanged(row, rowCount, SheetAxisModelEventType.LayoutItemsUpdated);
            ((WorksheetAxisModel) this.rowAxisModel).NotifyChanged(targetRow, rowCount, SheetAxisModelEventType.LayoutItemsUpdated);
          }
          // Sparklines move only when the container supports ranges and its exact type is not
          // DefaultSparklineContainer.
          if (this.sparklineContainer is IRangeSupport && !(this.sparklineContainer.GetType() == typeof (DefaultSparklineContainer)))
            ((IRangeSupport) this.sparklineContainer).Move(row, column, targetRow, targetColumn, rowCount, colCount);
        }
        this.ValidationsInternal?.RangeCache?.Invalidate();
        // The default row filter is reapplied after the move when a bit of 2047 is set.
        if ((options & (ManipulationOptions) 2047) != 0)
          this.GetDefaultRowFilter()?.Reapply();
        if ((options & (ManipulationOptions) 64) == 0)
          return;
        (this.ConditionalFormatting as IRangeSupport).Move(row, column, targetRow, targetColumn, rowCount, colCount);
      }
    }

    /// <summary>
    /// Exchanges the block at row, column with the same-sized block at row1, column1. Option bits
    /// decide which of data, styles, filter bar cells, axis layout, sparklines and conditional
    /// formats take part, and -1 is handled as in copy and move.
    /// </summary>
    internal void SwapRangeInternal(int row, int column, int rowCount, int columnCount, int row1, int column1, ManipulationOptions options)
    {
      if (this.isFreezing)
        return;
      WorksheetDataModel worksheetDataModel = this.GetWorksheetDataModel();
      if (worksheetDataModel == null)
        return;
      if (row == -1)
      {
        rowCount = -1;
        row1 = -1;
      }
      if (column == -1)
      {
        columnCount = -1;
        column1 = -1;
      }
      if ((options & (ManipulationOptions) 3) != 0)
        worksheetDataModel.ProcessSwap(row, column, row1, column1, rowCount, columnCount, options);
      if ((options & (ManipulationOptions) 48) != 0)
      {
        if (this.Models.StyleModel2 is WorksheetStyleModel)
        {
          ((WorksheetStyleModel) this.Models.StyleModel2).ProcessSwap(row, column, row1, column1, rowCount, columnCount);
        }
        else
        {
          if (this.Models.StyleModel2 is GroupStyleModel)
          {
            IRangeSupport target = ((GroupStyleModel) this.Models.StyleModel2).Target as IRangeSupport;
            if (target != null)
              target.Swap(row, column, row1, column1, rowCount, columnCount);
          }
        }
        if (row == -1)
        {
          // Swaps the filter bar cells through the FilterBar property, where copy and move use the
          // filterBar field.
          this.FilterBar.SwapColumns(column, column1, columnCount);
          if (this.rowAxisModel2 is WorksheetAxisModel)
          {
            ((WorksheetAxisModel) this.rowAxisModel2).NotifyChanged(column, columnCount, SheetAxisModelEventType.LayoutItemsUpdated);
            ((WorksheetAxisModel) this.rowAxisModel2).NotifyChanged(column1, columnCount, SheetAxisModelEventType.LayoutItemsUpdated);
          }
        }
        else if (column == -1 && this.rowAxisModel is WorksheetAxisModel)
        {
          ((WorksheetAxisModel) this.rowAxisModel).NotifyChanged(row, rowCount, SheetAxisModelEventType.LayoutItemsUpdated);
          ((WorksheetAxisModel) this.rowAxisModel).NotifyChanged(row1, rowCount, SheetAxisModelEventType.LayoutItemsUpdated);
        }
        if (!(this.sparklineContainer is DefaultSparklineContainer) && this.sparklineContainer is IRangeSupport)
          ((IRangeSupport) this.sparklineContainer).Swap(row, column, row1, column1, rowCount, columnCount);
      }
      this.ValidationsInternal?.RangeCache?.Invalidate();
      if ((options & (ManipulationOptions) 64) == 0)
        return;
      (this.ConditionalFormatting as IRangeSupport).Swap(row, column, row1, column1, rowCount, columnCount);
    }

    /// <summary>
    /// Clears a range. Data is cleared when a bit of 3 is set, through the worksheet model or else
    /// any IRangeSupport model. Styles are cleared only when every bit of 240 is set, and
    /// sparklines only when every bit of 2047 is set. Validation range caches are invalidated in
    /// every case.
    /// </summary>
    internal void ClearRangeInternal(int row, int column, int rowCount, int columnCount, ManipulationOptions options)
    {
      if (this.isFreezing)
        return;
      if ((options & (ManipulationOptions) 3) != 0)
      {
        WorksheetDataModel worksheetDataModel = this.GetWorksheetDataModel();
        if (worksheetDataModel != null)
        {
          worksheetDataModel.ProcessClear(row, column, rowCount, columnCount, options);
        }
        else
        {
          if (this.DataModel is IRangeSupport)
            ((IRangeSupport) this.DataModel).Clear(row, column, rowCount, columnCount);
        }
      }
      this.ValidationsInternal?.RangeCache?.Invalidate();
      if ((options & (ManipulationOptions) 240) == (ManipulationOptions) 240)
      {
        WorksheetStyleModel style1 = this.styleModel as WorksheetStyleModel;
        if (style1 != null)
        {
          style1.ProcessClear(row, column, rowCount, columnCount);
          // Shapes are refreshed after a worksheet style clear.
          if (this.DrawingContainer != null)
            this.DrawingContainer.RefreshShapes(false);
        }
        else
        {
          IRangeSupport style2 = this.styleModel as IRangeSupport;
          if (style2 != null)
            style2.Clear(row, column, rowCount, columnCount);
        }
      }
      if ((options & (ManipulationOptions) 2047) != (ManipulationOptions) 2047 || this.sparklineContainer == null || this.sparklineContainer is DefaultSparklineContainer)
        return;
      // A sparkline container without range support is emptied entirely, not just over the range.
      if (this.sparklineContainer is IRangeSupport sparkline)
        sparkline.Clear(row, column, rowCount, columnCount);
      else
        ((ICollection<ISparklineGroup>) this.sparklineContainer).Clear();
    }

    /// <summary>
    /// Measures rows row..row+count−1, but only when the sheet holds notes, drawings or controls.
    /// With mapped rows it records a (view row, height) tuple per model row in columnFlags and
    /// leaves pendingWidth at 0. Otherwise pendingWidth receives the total height of those rows.
    /// </summary>
    internal void RecalculateRowSizes(int row, int count)
    {
      if ((this.NotesContainer == null || this.NotesContainer.ContainedObjects.Count <= 0) && (this.DrawingContainer == null || this.DrawingContainer.Count <= 0) && (this.ControlContainer == null || this.ControlContainer.Count <= 0))
        return;
      this.pendingWidth = 0;
      if (this.HasMappedRow)
      {
        // columnFlags is replaced by a new array sized to the worksheet row count, so any earlier
        // entries are discarded.
        this.columnFlags = new SparseArray2(((WorksheetBase) this.worksheet).RowCount);
        for (int index = count - 1; index >= 0; --index)
        {
          int viewRowFromModelRow = this.GetViewRowFromModelRow(row + index);
          int heightFromViewRow = this.GetRowHeightWithPreview(viewRowFromModelRow);
          this.columnFlags[row + index] = new Tuple<int, int>(viewRowFromModelRow, heightFromViewRow);
        }
        return;
      }
      // Starts by assuming every row has the size the axis reports for index -1, then removes
      // hidden rows and corrects the rows that have their own entries.
      WorksheetAxisModel rowAxis = this.documentModels.RowAxis as WorksheetAxisModel;
      if (rowAxis != null)
      {
        int num1 = row + count - 1;
        int maximumSize = rowAxis.GetSize(-1);
        bool flag1 = this.worksheet.LayoutManager.HasHiddenRows();
        // Example: rows 10 to 14 with a base size of 20 start at 100. Hidden row 12 subtracts 20,
        // giving 80, and a visible row 11 of height 30 adds 10, giving 90.
        this.pendingWidth = count * maximumSize;
        if (flag1)
        {
          int index = row;
          int nextHidden;
          // NextRowHiddenRange yields hidden runs from index onward. Each run is clipped to
          // row..num1 before its rows are subtracted, and the loop stops once a run passes num1.
          for (; this.worksheet.LayoutManager.NextRowHiddenRange(index, out index, out nextHidden); index = nextHidden + 1)
          {
            if (index > num1)
              break;
            int num2 = Math.Max(index, row);
            this.pendingWidth -= maximumSize * (Math.Min(nextHidden, num1) - num2 + 1);
            if (nextHidden > num1)
              break;
          }
        }
        // Walks only the indices the axis reports as non-empty, starting just before row. For each
        // visible one it adds the difference between its height and the base size; hidden rows
        // were already subtracted.
        int nextNonEmpty = rowAxis.NextNonEmptyIndex(row - 1);
        while (nextNonEmpty >= 0 && nextNonEmpty <= num1)
        {
          if (!flag1 || this.GetRowVisible(nextNonEmpty))
          {
            int rowHeight = this.GetRowHeightWithPreview(nextNonEmpty);
            this.pendingWidth += rowHeight - maximumSize;
          }
          nextNonEmpty = rowAxis.NextNonEmptyIndex(nextNonEmpty);
        }
      }
      else
      {
        // Without a worksheet axis, each model row is mapped to its view row and that row's height
        // is summed directly.
        for (int index = 0; index < count; ++index)
        {
          int viewRow = this.MapModelRowToView(row + index, false);
          this.pendingWidth += this.GetRowHeightWithPreview(viewRow);
        }
      }
    }
  }
}
