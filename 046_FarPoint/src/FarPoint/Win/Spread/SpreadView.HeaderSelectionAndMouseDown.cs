/*
 * Turns mouse presses on cells and on row and column headers into selection changes, active-cell
 * moves and cursor updates for a spreadsheet view. Header presses go through
 * HandleHeaderMouseClick. It first ends any running selection through StopActiveSelections, then
 * asks TrySelectColumnBlock or TrySelectRowBlock whether the active cell may move, and then starts
 * column selecting or row handling and raises EnterCell. Cell presses follow a similar path
 * through HandleMouseDown and TryChangeActiveCell. GetPaintedColumnRange and GetPaintedRowRange
 * widen a clicked header index to its span under the current span policy, and SetColumnSelection
 * and SetRowSelection write that range into the sheet's selection model or into the modeless
 * form's selections. Whole-column and whole-row ranges use -1 for the unused row or column fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread
{
  public partial class SpreadView
  {
    /// <summary>
    /// Returns the edge of the range that lies farthest from the selection anchor column: the left
    /// column when the range starts left of the anchor, otherwise its right column. With anchor 5,
    /// a range at column 2 of width 4 gives 2, and a range at column 5 of width 3 gives 5 + 3 - 1 =
    /// 7.
    /// </summary>
    private int GetRangeEndColumn(Model.CellRange cellRange, SheetView sheet)
    {
      int anchorColumn = sheet.SelectionModel.AnchorColumn;
      if (cellRange.Column < anchorColumn)
      {
        return cellRange.Column;
      }
      else
      {
        return cellRange.Column + cellRange.ColumnCount - 1;
      }
    }

    /// <summary>
    /// Row counterpart of GetRangeEndColumn, measured against the anchor row; with anchor row 4, a
    /// range starting at row 4 with 2 rows gives 5.
    /// </summary>
    private int GetRangeEndRow(Model.CellRange cellRange, SheetView sheet)
    {
      int anchorRow = sheet.SelectionModel.AnchorRow;
      if (cellRange.Row < anchorRow)
      {
        return cellRange.Row;
      }
      else
      {
        return cellRange.Row + cellRange.RowCount - 1;
      }
    }

    /// <summary>
    /// Works out which columns a click on header or footer cell (row, column) covers, returned as a
    /// whole-column range with row and row count -1. Without the border-painting option, or when
    /// any column view index is set, the result is just the clicked column.
    /// </summary>
    private Model.CellRange GetPaintedColumnRange(SheetView sheet, int row, int column, bool isFooter, int anchorColumn)
    {
      int startColumn = column;
      int columnCount = 1;

      if (PaintSelectionBorder && !sheet.Models.IsAnyColumnViewIndexSet())
      {

        // True for a single-selection policy in any operation mode other than ReadOnly and Normal;
        // in that case the Contained and Intersected rules are skipped and the click stays on one
        // column.
        bool val1 = sheet.SelectionPolicyInternal == SelectionPolicy.Single && sheet.OperationModeInternal != OperationMode.ReadOnly && sheet.OperationModeInternal != OperationMode.Normal;

        if (cellSpanPolicy == CellSpanSelectionPolicy.Contained && !val1)
        {
          // Contained: the span that holds the clicked header cell gives the columns; a cell
          // outside any span keeps the single column.
          CellRange cellRange = isFooter ? sheet.ColumnFooterSpanModel.Find(row, column) : sheet.ColumnHeaderSpanModel.Find(row, column);
          if (cellRange != null)
          {
            startColumn = cellRange.Column;
            columnCount = cellRange.ColumnCount;
          }
        }
        else if (cellSpanPolicy == CellSpanSelectionPolicy.Intersected && !val1)
        {
          // Intersected: starts from a range covering every header (or footer) row of the clicked
          // column and compares it against every span stretched to the full header height.
          Model.CellRange cellRange = isFooter ? new CellRange(0, column, sheet.ColumnFooter.RowCount, 1) : new CellRange(0, column, sheet.ColumnHeader.RowCount, 1);
          IEnumerator columnEnum = isFooter ? sheet.ColumnFooterSpanModel.GetEnumerator(-1, -1, -1, -1) : sheet.ColumnHeaderSpanModel.GetEnumerator(-1, -1, -1, -1);
          List<Model.CellRange> ranges = new List<Model.CellRange>();
          while (columnEnum.MoveNext())
          {
            CellRange drange = (CellRange)columnEnum.Current;
            if (drange != null)
            {
              // Spans are cloned before their rows are rewritten, so the span model's own ranges
              // keep their real rows.
              drange = drange.Clone2();
              drange.Row = 0;
              drange.RowCount = isFooter ? sheet.ColumnFooter.RowCount : sheet.ColumnHeader.RowCount;
              ranges.Add(drange);
            }
          }
          int cnt = ranges.Count;
          // RemoveContained is called repeatedly so each pass works against what the previous pass
          // left; the loop ends when the list is empty or a pass removes nothing.
          while (ranges.Count > 0)
          {
            cellRange.RemoveContained(ranges);
            if (ranges.Count == cnt) break;
            cnt = ranges.Count;
          }
          startColumn = cellRange.Column;
          columnCount = cellRange.ColumnCount;
        }
        else if (cellSpanPolicy == CellSpanSelectionPolicy.IgnoreSpan)
        {
          // IgnoreSpan: the range moves to the anchor column and keeps a width of one.
          startColumn = anchorColumn;
        }
      }
      // Clamps the range so it ends at the last sheet column; with 10 columns, a range starting at
      // 8 with 4 columns becomes 2 columns wide.
      if (startColumn + columnCount > sheet.ColumnCount)
      {
        columnCount = sheet.ColumnCount - startColumn;
      }
      return new Model.CellRange(-1, startColumn, -1, columnCount);
    }

    /// <summary>
    /// Row-header counterpart of GetPaintedColumnRange, returned as a whole-row range with column
    /// and column count -1; the span logic is also skipped while the preview row is visible.
    /// </summary>
    private Model.CellRange GetPaintedRowRange(SheetView sheet, int row, int column, int anchorRow)
    {
      int startRow = row;
      int rowCount = 1;

      if (PaintSelectionBorder && !sheet.PreviewRowInfo.Visible && !sheet.Models.IsAnyRowViewIndexSet())
      {

        // Unlike the column version, any single-selection policy, or RowMode or MultiSelect, turns
        // off the Contained and Intersected rules.
        bool val1 = sheet.SelectionPolicyInternal == SelectionPolicy.Single || sheet.OperationModeInternal == OperationMode.RowMode || sheet.OperationModeInternal == OperationMode.MultiSelect;

        if (cellSpanPolicy == CellSpanSelectionPolicy.Contained && !val1)
        {
          CellRange cellRange = sheet.RowHeaderSpanModel.Find(row, column);
          if (cellRange != null)
          {
            startRow = cellRange.Row;
            rowCount = cellRange.RowCount;
          }
        }
        else if (cellSpanPolicy == CellSpanSelectionPolicy.Intersected && !val1)
        {
          Model.CellRange cellRange = new CellRange(row, 0, 1, sheet.RowHeader.ColumnCount);
          IEnumerator rowEnum = sheet.RowHeaderSpanModel.GetEnumerator(-1, -1, -1, -1);
          List<Model.CellRange> ranges = new List<Model.CellRange>();
          while (rowEnum.MoveNext())
          {
            CellRange drange = (CellRange)rowEnum.Current;
            if (drange != null)
            {
              drange = drange.Clone2();
              drange.Column = 0;
              drange.ColumnCount = sheet.RowHeader.ColumnCount;
              ranges.Add(drange);
            }
          }
          int cnt = ranges.Count;
          while (ranges.Count > 0)
          {
            cellRange.RemoveContained(ranges);
            if (ranges.Count == cnt) break;
            cnt = ranges.Count;
          }
          startRow = cellRange.Row;
          rowCount = cellRange.RowCount;
        }
        else if (cellSpanPolicy == CellSpanSelectionPolicy.IgnoreSpan)
        {
          startRow = anchorRow;
        }
        // This clamp sits inside the span block, so it applies only when that block ran; a start
        // row equal to RowCount yields a row count of 0, which SetRowSelection checks for.
        if (startRow + rowCount > sheet.RowCount)
        {
          rowCount = sheet.RowCount - startRow;
        }
      }
      return new Model.CellRange(startRow, -1, rowCount, -1);
    }

    /// <summary>
    /// Selects the column or columns for a header or footer click. The clicked column is given in
    /// length, and column only gates the already-selected check; when an existing selection already
    /// covers the click, nothing changes.
    /// </summary>
    private void SetColumnSelection(SheetView sheetView, int row, int column, int length, bool isFooter, int anchorColumn)
    {
      bool val1 = false;

      // While the modeless form is showing, its own selections are changed instead of the sheet's.
      ISheetSelectionModel sheetSelectionModel = !IsModelessFormShowing ? sheetView.SelectionModel : (ISheetSelectionModel)ModelessFormSelections;

      if (column != -1 && columnSpanSelectionEnabled)
      {
        bool v1 = cellSpanPolicy != CellSpanSelectionPolicy.IgnoreSpan;
        Model.CellRange cellRangeSpanHeader = null;
        // A spanning header cell is looked up only when the column header has more than one row
        // and spans are not ignored.
        if (v1 && sheetView.ColumnHeader.RowCount > 1)
        {
          CellRange cellRange = isFooter ? sheetView.ColumnFooterSpanModel.Find(row, length) : sheetView.ColumnHeaderSpanModel.Find(row, length);
          if (cellRange != null)
          {
            cellRangeSpanHeader = new CellRange(-1, cellRange.Column, -1, cellRange.ColumnCount);
          }
        }
        int cnt = sheetSelectionModel.Count;
        for (int i = 0; i < cnt; i++)
        {
          CellRange cellRange = sheetSelectionModel[i];
          // Without a span, the click counts as already selected when a whole-column selection
          // contains column length; with a span, any selection containing the span's full column
          // range counts.
          if (cellRangeSpanHeader == null && cellRange.Column <= length && length < cellRange.Column + cellRange.ColumnCount && cellRange.Row == -1 && cellRange.RowCount == -1 || cellRangeSpanHeader != null && cellRange.Contains(cellRangeSpanHeader))
          {
            val1 = true; break;
          }
        }
      }
      if (!val1)
      {
        // Only the notifying selection model receives the widened painted range; other models get
        // the single clicked column.
        Model.CellRange cellRange = GetPaintedColumnRange(sheetView, row, length, isFooter, anchorColumn);
        if (sheetSelectionModel is INotifySelectionChanged)
        {
          var layout = sheetView.Worksheet.Layout;
          // A merged cell at row 0 of the clicked column that reaches the last sheet row widens
          // the selection to the union of both column ranges; painted column 3 with a merge over
          // columns 2 to 4 gives fr 2, gd 4, and a width of 3.
          if (((GrapeCity.Spreadsheet.LayoutManager)layout).FindMergedCell(0, length, out GrapeCity.Spreadsheet.Reference mergedRange) && mergedRange.Row2 == sheetView.RowCount - 1)
          {
            var fr = Math.Min(mergedRange.Column, cellRange.Column);
            var gd = Math.Max(mergedRange.Column2, cellRange.Column2);
            cellRange = new Model.CellRange(-1, fr, -1, gd - fr + 1);
          }
          selectionChanged = ((INotifySelectionChanged)sheetSelectionModel).SetSelection(-1, cellRange.Column, -1, cellRange.ColumnCount);
        }
        else
        {
          sheetSelectionModel.SetSelection(-1, length, -1, 1);
        }
        // Under Intersected the active cell moves to row 0 of the first selected column; for the
        // modeless form only its active row and column are updated.
        if (cellSpanPolicy == CellSpanSelectionPolicy.Intersected)
        {
          if (IsModelessFormShowing)
          {
            ModelessActiveRow = 0;
            ModelessActiveColumn = cellRange.Column;
            return;
          }
          else
          {
            sheetView.SetActiveCell(0, cellRange.Column, false);
          }
        }
      }
    }

    /// <summary>
    /// Returns the range a column-header gesture at index works on, or null when the view has no
    /// sheet or when, past the first test, the column is not selected.
    /// </summary>
    private CellRange GetColumnSelectionRange(int index)
    {
      CellRange detailRow = null;
      SheetView sheetView = this.GetSheetView();
      if (sheetView == null)
      {
        return null;
      }
      // Each of these conditions forces a single whole-column range at index, whatever the current
      // selection is.
      if (index >= 0 && this.GroupBarVisible && this.InputMapHelper || this.EditModePermanentInternal || (this.SelectionBlockOptionsInternal & SelectionBlockOptions.Columns) == SelectionBlockOptions.None || sheetView.OperationModeInternal == OperationMode.RowMode || sheetView.OperationModeInternal == OperationMode.MultiSelect || sheetView.OperationModeInternal == OperationMode.ExtendedSelect || sheetView.OperationModeInternal == OperationMode.SingleSelect)
      {
        detailRow = new CellRange(-1, index, -1, 1);
      }
      else if (sheetView.SelectionModel.IsSelected(-1, index))
      {
        CellRange[] selections = sheetView.GetSelections();
        // With column span selection enabled, the first whole-column selection containing index is
        // returned as it is; if none contains it, the result stays null.
        if (selections != null && columnSpanSelectionEnabled)
        {
          for (int i = 0; i < selections.Length; i++)
          {
            CellRange range = selections[i];
            if (range.Column <= index && index < range.Column + range.ColumnCount && range.Row == -1 && range.RowCount == -1)
            {
              detailRow = range;
              break;
            }
          }
        }
        else
        {
          detailRow = new CellRange(-1, index, -1, 1);
        }
        // When several selections exist, they are collapsed to the chosen range so that only it
        // stays selected.
        if (sheetView.SelectionModel.Count > 1 && detailRow != null)
        {
          sheetView.ClearSelection();
          sheetView.AddSelection(detailRow.Row, detailRow.Column, detailRow.RowCount, detailRow.ColumnCount);
        }
      }
      return detailRow;
    }

    /// <summary>
    /// Row-header counterpart of SetColumnSelection. The clicked row is given in rowCount, row only
    /// gates the already-selected check, and y is passed on as the anchor row used under
    /// IgnoreSpan.
    /// </summary>
    private void SetRowSelection(SheetView sheetView, int column, int row, int rowCount, int y)
    {
      bool flag = false;
      ISheetSelectionModel sheetSelectionModel = (!this.IsModelessFormShowing) ? sheetView.SelectionModel : this.ModelessFormSelections;
      // The already-selected check runs only while a selection is being extended.
      if (row != -1 && this.isExtendingSelection)
      {
        bool flag2 = this.cellSpanPolicy != CellSpanSelectionPolicy.IgnoreSpan;
        CellRange range = null;
        if (flag2 && sheetView.RowHeader.ColumnCount > 1)
        {
          CellRange cellRange = sheetView.RowHeaderSpanModel.Find(rowCount, column);
          if (cellRange != null)
          {
            range = new CellRange(cellRange.Row, -1, cellRange.RowCount, -1);
          }
        }
        int count = sheetSelectionModel.Count;
        for (int i = 0; i < count; i++)
        {
          CellRange cellRange = sheetSelectionModel[i];
          if ((range == null && cellRange.Row <= rowCount && rowCount < cellRange.Row + cellRange.RowCount && cellRange.Column == -1 && cellRange.ColumnCount == -1) || (range != null && cellRange.Contains(range)))
          {
            flag = true;
            break;
          }
        }
      }
      if (!flag)
      {
        CellRange cellRange = this.GetPaintedRowRange(sheetView, rowCount, column, y);
        // A painted range clamped to zero rows selects nothing and leaves the active cell alone.
        if (cellRange.RowCount != 0 && cellRange.ColumnCount != 0)
        {
          if (sheetSelectionModel is INotifySelectionChanged)
          {
            GrapeCity.Spreadsheet.Reference reference;
            // A merged cell at column 0 of the clicked row that reaches the last sheet column
            // widens the selection to the union of both row ranges.
            if (((GrapeCity.Spreadsheet.LayoutManager)sheetView.Worksheet.Layout).FindMergedCell(rowCount, 0, out reference) && reference.Column2 == sheetView.ColumnCount - 1)
            {
              int num = Math.Min(cellRange.Row, reference.Row);
              int num2 = Math.Max(cellRange.Row2, reference.Row2);
              cellRange = new CellRange(num, -1, num2 - num + 1, -1);
            }
            // The change flag is OR-ed with its earlier value, so a change recorded before this
            // call is kept.
            this.selectionChanged |= ((INotifySelectionChanged)sheetSelectionModel).SetSelection(cellRange.Row, -1, cellRange.RowCount, -1);
          }
          else
          {
            sheetSelectionModel.SetSelection(rowCount, -1, 1, -1);
          }
          // Unlike the column version, the active cell moves to column 0 of the first selected row
          // under both the Contained and the Intersected policies.
          if (this.cellSpanPolicy != CellSpanSelectionPolicy.IgnoreSpan)
          {
            if (this.IsModelessFormShowing)
            {
              this.ModelessActiveRow = cellRange.Row;
              this.ModelessActiveColumn = 0;
              return;
            }
            else
            {
              sheetView.SetActiveCell(cellRange.Row, 0, false);
            }
          }
        }
      }
    }

    /// <summary>
    /// Row counterpart of GetColumnSelectionRange; its mode test reads the view's own OperationMode
    /// rather than the sheet's.
    /// </summary>
    private CellRange GetRowSelectionRange(int index)
    {
      CellRange result = null;
      SheetView sheetView = this.GetSheetView();
      if (sheetView == null)
      {
        return null;
      }
      if (this.EditModePermanentInternal || this.OperationMode == OperationMode.RowMode || this.OperationMode == OperationMode.MultiSelect || this.OperationMode == OperationMode.SingleSelect || (this.SelectionBlockOptionsInternal & SelectionBlockOptions.Rows) == SelectionBlockOptions.None)
      {
        result = new CellRange(index, -1, 1, -1);
      }
      else if (sheetView.SelectionModel.IsSelected(index, -1))
      {
        CellRange[] selections = sheetView.GetSelections();
        // An existing whole-row selection containing index is reused only while a selection is
        // being extended; if none contains it, the result stays null.
        if (selections != null && this.isExtendingSelection)
        {
          for (int i = 0; i < selections.Length; i++)
          {
            CellRange range = selections[i];
            if (range.Column == -1 && range.ColumnCount == -1 && range.Row <= index && index < range.Row + range.RowCount)
            {
              result = range;
              break;
            }
          }
        }
        else
        {
          result = new CellRange(index, -1, 1, -1);
        }
        if (sheetView.SelectionModel.Count > 1 && result != null)
        {
          sheetView.ClearSelection();
          sheetView.AddSelection(result.Row, result.Column, result.RowCount, result.ColumnCount);
        }
      }
      return result;
    }

    /// <summary>
    /// Redraws each of the two comment popups that exists and is currently shown.
    /// </summary>
    private void RepaintSplitBoxes()
    {
      CellPopupForm popup = this.commentPopup;
      if (popup != null && popup.Visible)
      {
        popup.Refresh();
      }
      popup = this.secondaryCommentPopup;
      if (popup != null && popup.Visible)
      {
        popup.Refresh();
      }
    }

    /// <summary>
    /// With hide true, both popups are hidden at once, whether shown or not; with false, only shown
    /// popups set to auto-hide get a delayed hide.
    /// </summary>
    internal void UpdateSplitBoxes(bool hide = true)
    {
      if (hide)
      {
        CellPopupForm popup = this.commentPopup;
        if (popup != null)
        {
          popup.HidePopup();
        }
        popup = this.secondaryCommentPopup;
        if (popup != null)
        {
          popup.HidePopup();
        }
        return;
      }
      CellPopupForm popup2 = this.commentPopup;
      if (popup2 != null && popup2.Visible && popup2.AutoHide)
      {
        popup2.ScheduleHide();
      }
      popup2 = this.secondaryCommentPopup;
      if (popup2 != null && popup2.Visible && popup2.AutoHide)
      {
        popup2.ScheduleHide();
      }
    }

    /// <summary>
    /// Picks the cursor for a mouse move: a row-resize handle under e.Y wins over a column-resize
    /// handle under e.X, and otherwise the default cursor is used; custom cursors replace the
    /// system ones when they are set.
    /// </summary>
    private void UpdateMouseCursor(MouseEventArgs e)
    {
      SheetView sheetView = this.GetSheetView();
      if (sheetView == null)
      {
        return;
      }
      // The text tip is hidden unless both hover indices equal HeaderRegionMarker.
      if (this.hoverRowIndex != SpreadView.HeaderRegionMarker || this.hoverColumnIndex != SpreadView.HeaderRegionMarker)
      {
        if (this.toolTip.Visible)
        {
          this.HideTextTip();
        }
      }
      this.UpdateSplitBoxes(false);
      if (this.Parent != null)
      {
        // Finds the first visible row that has height or can be resized. If that row has zero
        // height but is sizeable, a row-resize hit test at e.Y can show the split cursor and end
        // the method. For example, with row 0 hidden and row 1 visible, sizeable and 0 high, row 1
        // is tested; if row 1 were 20 high, the scan stops with no test.
        int i = 0;
        while (i < sheetView.RowCount)
        {
          if (sheetView.GetRowVisible(i) && (sheetView.GetRowHeight(i) != 0 || sheetView.GetRowSizeable(i)))
          {
            if (sheetView.GetRowHeight(i) != 0)
            {
              break;
            }
            BandRange firstRowResize = this.HitTestRowResize(0, e.Y);
            if (firstRowResize != null)
            {
              this.spreadControl.Cursor = ((this.horizontalSplitCursor != null) ? this.horizontalSplitCursor : Cursors.HSplit);
              return;
            }
            break;
          }
          else
          {
            i++;
          }
        }
      }
      BandRange rowResizeHandle = this.FindRowResizeHandleAt(e.Y);
      ColumnSegment columnResizeHandle = this.FindColumnResizeHandle(e.X);
      if (rowResizeHandle != null)
      {
        this.spreadControl.Cursor = ((this.horizontalSplitCursor != null) ? this.horizontalSplitCursor : Cursors.HSplit);
      }
      else if (columnResizeHandle != null)
      {
        this.spreadControl.Cursor = ((this.ResizeCursor != null) ? this.ResizeCursor : Cursors.VSplit);
      }
      else
      {
        this.spreadControl.Cursor = ((this.defaultCursor2 != null) ? this.defaultCursor2 : Cursors.Arrow);
      }
      this.InvalidateFooterCorner();
    }

    /// <summary>
    /// Handles a press in the cell area. row and column locate the hit, while rowViewIndex and
    /// columnViewIndex are the cell used for style checks and may be changed by the LeaveCell
    /// handler before selecting starts.
    /// </summary>
    private void HandleMouseDown(MouseEventArgs e, int row, int column, TouchStripShowingArea touchStripShowingArea, int rowViewIndex, int columnViewIndex)
    {
      SheetView sheetView = this.GetSheetView();
      if (e.Button == MouseButtons.Left)
      {
        // The touch strip gets the first chance; selection goes on only when
        // RaiseTouchStripOpening returns false and the press hit a cell, a column or a row.
        bool flag = this.RaiseTouchStripOpening(e.Location, touchStripShowingArea);
        if (!flag && (touchStripShowingArea == TouchStripShowingArea.Cell || touchStripShowingArea == TouchStripShowingArea.Column || touchStripShowingArea == TouchStripShowingArea.Row))
        {
          this.StopActiveSelections();
          StyleInfo styleInfo = GetSheetCellStyle(sheetView, rowViewIndex, columnViewIndex);
          // A cell that cannot take focus, or one that cannot be edited while permanent edit mode
          // is on (locked on a protected sheet, or without an editor), ignores the press.
          if (!styleInfo.CanFocus || (styleInfo.Locked && sheetView.Protect && this.EditModePermanentInternal) || (styleInfo.Editor == null && this.EditModePermanentInternal))
          {
            return;
          }
          if (!this.cellSelecting)
          {
            bool flag2 = false;
            // A true result means the LeaveCell handler stopped the move, so no selecting starts;
            // flag2 records that a move was announced, which makes EnterCell fire after selecting
            // starts.
            if (this.TryChangeActiveCell(sheetView, ref rowViewIndex, ref columnViewIndex, ref flag2))
            {
              return;
            }
            StartCellSelecting(row, column, rowViewIndex, columnViewIndex);
            if (flag2)
            {
              this.spreadControl.RaiseEnterCell(this, sheetView.ActiveRowIndex, sheetView.ActiveColumnIndex);
              return;
            }
          }
        }
      }
      else if (e.Button == MouseButtons.Right)
      {

        // With the right button, the left-button path is used only when a touch drag can start at
        // the point.
        bool flag = this.CanStartTouchDrag(e.X, e.Y);


        if (flag)
        {
          {
            bool flag2 = this.RaiseTouchStripOpening(e.Location, touchStripShowingArea);
            if (!flag2 && (touchStripShowingArea == TouchStripShowingArea.Cell || touchStripShowingArea == TouchStripShowingArea.Column || touchStripShowingArea == TouchStripShowingArea.Row))
            {
              this.StopActiveSelections();
              StyleInfo styleInfo = GetSheetCellStyle(sheetView, rowViewIndex, columnViewIndex);
              if (!styleInfo.CanFocus || (styleInfo.Locked && sheetView.Protect && this.EditModePermanentInternal) || (styleInfo.Editor == null && this.EditModePermanentInternal))
              {
                return;
              }
              if (!this.cellSelecting)
              {
                bool flag3 = false;
                if (this.TryChangeActiveCell(sheetView, ref rowViewIndex, ref columnViewIndex, ref flag3))
                {
                  return;
                }
                StartCellSelecting(row, column, rowViewIndex, columnViewIndex);

                if (flag3)
                {
                  this.spreadControl.RaiseEnterCell(this, sheetView.ActiveRowIndex, sheetView.ActiveColumnIndex);
                }
              }
            }
          }
        }
        else if (touchStripShowingArea == TouchStripShowingArea.Cell || touchStripShowingArea == TouchStripShowingArea.Column || touchStripShowingArea == TouchStripShowingArea.Row)
        {
          // Otherwise a right press on a cell, column or row moves the active cell without the
          // focus and style checks, and afterwards the cell touch strip is offered when a drag can
          // start.
          this.StopActiveSelections();
          if (!this.cellSelecting)
          {
            bool flag3 = false;
            if (this.TryChangeActiveCell(sheetView, ref rowViewIndex, ref columnViewIndex, ref flag3))
            {
              return;
            }
            StartCellSelecting(row, column, rowViewIndex, columnViewIndex);
            if (flag3)
            {
              this.spreadControl.RaiseEnterCell(this, sheetView.ActiveRowIndex, sheetView.ActiveColumnIndex);
            }
          }
          if (this.CanStartTouchDrag(e.X, e.Y))
          {
            this.RaiseTouchStripOpening(e.Location, TouchStripShowingArea.Cell);
          }
        }
      }
    }

    /// <summary>
    /// Raises LeaveCell when the press targets a different cell and returns true when that call
    /// returns true, which tells callers to stop; otherwise it sets makeDirtyLater whenever a move
    /// was announced.
    /// </summary>
    private bool TryChangeActiveCell(SheetView sheetView, ref int rowViewIndex, ref int columnViewIndex, ref bool makeDirtyLater)
    {
      OperationMode operationMode = this.OperationMode;
      // In the three select modes the column is compared with lastFocusIndex, the column of the
      // last announced move, instead of the active column; the row is always compared with the
      // active row.
      bool flag = operationMode == OperationMode.ExtendedSelect || operationMode == OperationMode.MultiSelect || operationMode == OperationMode.SingleSelect;

      if ((!flag && sheetView.ActiveColumnIndex != columnViewIndex) || (flag && columnViewIndex != this.lastFocusIndex) || sheetView.ActiveRowIndex != rowViewIndex)
      {
        this.lastFocusIndex = columnViewIndex;
        // The handler may change rowViewIndex and columnViewIndex through the ref parameters, and
        // callers go on with the changed values.
        if (this.spreadControl.RaiseLeaveCell(this, sheetView.ActiveRowIndex, sheetView.ActiveColumnIndex, ref rowViewIndex, ref columnViewIndex))
        {
          return true;
        }
        makeDirtyLater = true;
      }

      return false;
    }

    /// <summary>
    /// Decides, for a column-header press, whether to move the active cell to the first visible row
    /// of columnViewIndex. It returns false without touching makeDirtyLater when the sheet has no
    /// rows or when the active cell is already there.
    /// </summary>
    private bool TrySelectColumnBlock(SheetView sheetView, ref int columnViewIndex, ref bool makeDirtyLater)
    {
      int rowViewIndex = this.FindVisibleRow(0, false);
      if (sheetView.RowCount <= 0 || (sheetView.ActiveColumnIndex == columnViewIndex && sheetView.ActiveRowIndex == rowViewIndex))
      {
        return false;
      }

      if (this.SelectionBlockOptionsInternal != SelectionBlockOptions.None && !this.EditModePermanentInternal)
      {
        // makeDirtyLater is set for any enabled block option even when the mode check below fails,
        // so callers still start column selecting.
        makeDirtyLater = true;
        Keys modifierKeys = Control.ModifierKeys;

        if (this.OperationMode == OperationMode.Normal || this.OperationMode == OperationMode.ReadOnly)
        {
          // Only an exact Alt state skips the block, so with Alt+Shift the block is still
          // selected. The LeaveCell result is inverted, so both outputs are true when the move
          // goes ahead and false when the handler stops it.
          if ((this.SelectionBlockOptionsInternal & SelectionBlockOptions.Columns) == SelectionBlockOptions.Columns && modifierKeys != Keys.Alt)
          {
            makeDirtyLater = !this.spreadControl.RaiseLeaveCell(this, sheetView.ActiveRowIndex, sheetView.ActiveColumnIndex, ref rowViewIndex, ref columnViewIndex);
            return makeDirtyLater;
          }
        }
      }
      
      return false;
    }

    /// <summary>
    /// Row-header counterpart of TrySelectColumnBlock that targets the cached left column of
    /// rowViewIndex; it also does nothing while the modeless form is showing.
    /// </summary>
    private bool TrySelectRowBlock(SheetView sheetView, ref int rowViewIndex, ref bool makeDirtyLater)
    {
      int columnViewIndex = this.GetCachedLeftColumn();
      if (sheetView.ColumnCount <= 0)
      {
        return false;
      }
      
      if (sheetView.ActiveColumnIndex != columnViewIndex || sheetView.ActiveRowIndex != rowViewIndex)
      {
        if (this.SelectionBlockOptionsInternal != SelectionBlockOptions.None && !IsModelessFormShowing && !EditModePermanentInternal)
        {
          makeDirtyLater = true;
          Keys modifierKeys = Control.ModifierKeys;
          // Normal and ReadOnly need the Rows block option and a state other than exact Alt, while
          // the four select modes always announce the move. Other modes leave makeDirtyLater true
          // and return false.
          switch (this.OperationMode)
          {
            case OperationMode.Normal:
            case OperationMode.ReadOnly:
              if ((this.SelectionBlockOptionsInternal & SelectionBlockOptions.Rows) != SelectionBlockOptions.Rows || modifierKeys == Keys.Alt)
              {
                break;
              }
              makeDirtyLater = !this.spreadControl.RaiseLeaveCell(this, sheetView.ActiveRowIndex, sheetView.ActiveColumnIndex, ref rowViewIndex, ref columnViewIndex);
              return makeDirtyLater;
            case OperationMode.RowMode:
            case OperationMode.MultiSelect:
            case OperationMode.ExtendedSelect:
            case OperationMode.SingleSelect:
              makeDirtyLater = !this.spreadControl.RaiseLeaveCell(this, sheetView.ActiveRowIndex, sheetView.ActiveColumnIndex, ref rowViewIndex, ref columnViewIndex);
              return makeDirtyLater;
          }
        }
      }
      
      return false;
    }


    /// <summary>
    /// A header mouse-down is a header click with setIsClick true, so the touch strip is offered
    /// before any selection work.
    /// </summary>
    internal void HandleHeaderMouseDown(System.Drawing.Point point, int row, int column, TouchStripShowingArea touchStripShowingArea, bool isColumnHeader, int viewIndex, bool isClick)
    {
      this.HandleHeaderMouseClick(point, row, column, touchStripShowingArea, isColumnHeader, true, viewIndex, isClick);
    }

    /// <summary>
    /// Handles a press on a row or column header. For column headers, viewIndex is cached as the
    /// hit row on a click and as the hit column otherwise, with cachedValid recording which; for
    /// row headers it is stored as anchorIndex.
    /// </summary>
    internal void HandleHeaderMouseClick(System.Drawing.Point point, int row, int column, TouchStripShowingArea touchStripShowingArea, bool isColumnHeader, bool setIsClick, int viewIndex, bool isClick)
    {
      this.InvalidateHoveredHeader();
      if (isColumnHeader)
      {
        if (isClick)
        {
          this.cachedHitRow = viewIndex;
        }
        else
        {
          this.cachedHitColumn = viewIndex;
        }
        this.cachedValid = isClick;
      }
      else
      {
        this.anchorIndex = viewIndex;
      }
      SheetView sheetView = this.GetSheetView();
      // There are three orders. With setIsClick, or when IsEdgeSelectedTouch is true, the touch
      // strip is raised first and selection runs only when it returns false; otherwise selection
      // runs first and the strip is offered afterwards for an edge touch.
      if (setIsClick)
      {
        bool flag = this.RaiseTouchStripOpening(point, touchStripShowingArea);
        if (!flag)
        {
          if (isColumnHeader)
          {
            this.StopActiveSelections();
            if (!this.columnSelecting)
            {
              bool flag2 = false;
              // The LeaveCell handler may change column, and the changed value is used to start
              // column selecting.
              bool flag3 = this.TrySelectColumnBlock(sheetView, ref column, ref flag2);
              if (flag2)
              {
                this.StartColumnSelecting(row, column);
              }
              if (flag3)
              {
                this.spreadControl.RaiseEnterCell(this, sheetView.ActiveRowIndex, sheetView.ActiveColumnIndex);
                return;
              }
            }
          }
          else
          {
            this.StopActiveSelections();
            if (!this.isMouseRangeSelecting)
            {
              bool flag4 = false;
              // For row headers, the column argument is what is passed as the row index to
              // TrySelectRowBlock and on to StartRowResizeAt; in MultiSelect, StartRowResizeAt
              // runs even when no block move was announced.
              bool flag5 = this.TrySelectRowBlock(sheetView, ref column, ref flag4);
              if (flag4 || this.OperationMode == OperationMode.MultiSelect)
              {
                this.StartRowResizeAt(row, column);
              }
              if (flag5)
              {
                this.spreadControl.RaiseEnterCell(this, sheetView.ActiveRowIndex, sheetView.ActiveColumnIndex);
              }
            }
          }
        }
      }
      else if (this.IsEdgeSelectedTouch(column, !isColumnHeader))
      {
        bool flag6 = this.RaiseTouchStripOpening(point, touchStripShowingArea);
        if (!flag6)
        {
          if (isColumnHeader)
          {
            this.StopActiveSelections();
            if (!this.columnSelecting)
            {
              bool flag7 = false;
              bool flag8 = this.TrySelectColumnBlock(sheetView, ref column, ref flag7);
              if (flag7)
              {
                this.StartColumnSelecting(row, column);
              }
              if (flag8)
              {
                this.spreadControl.RaiseEnterCell(this, sheetView.ActiveRowIndex, sheetView.ActiveColumnIndex);
                return;
              }
            }
          }
          else
          {
            this.StopActiveSelections();
            if (!this.isMouseRangeSelecting)
            {
              bool flag9 = false;
              bool flag10 = this.TrySelectRowBlock(sheetView, ref column, ref flag9);
              if (flag9 || this.OperationMode == OperationMode.MultiSelect)
              {
                this.StartRowResizeAt(row, column);
              }
              if (flag10)
              {
                this.spreadControl.RaiseEnterCell(this, sheetView.ActiveRowIndex, sheetView.ActiveColumnIndex);
                return;
              }
            }
          }
        }
      }
      else
      {
        if (isColumnHeader)
        {
          this.StopActiveSelections();
          if (!this.columnSelecting)
          {
            bool flag11 = false;
            bool flag12 = this.TrySelectColumnBlock(sheetView, ref column, ref flag11);
            if (flag11)
            {
              this.StartColumnSelecting(row, column);
            }
            if (flag12)
            {
              this.spreadControl.RaiseEnterCell(this, sheetView.ActiveRowIndex, sheetView.ActiveColumnIndex);
            }
          }
        }
        else
        {
          this.StopActiveSelections();
          if (!this.isMouseRangeSelecting)
          {
            bool flag13 = false;
            bool flag14 = this.TrySelectRowBlock(sheetView, ref column, ref flag13);
            if (flag13 || this.OperationMode == OperationMode.MultiSelect)
            {
              this.StartRowResizeAt(row, column);
            }
            if (flag14)
            {
              this.spreadControl.RaiseEnterCell(this, sheetView.ActiveRowIndex, sheetView.ActiveColumnIndex);
            }
          }
        }
        if (this.IsEdgeSelectedTouch(column, !isColumnHeader))
        {
          this.RaiseTouchStripOpening(point, touchStripShowingArea);
        }
      }
    }

    /// <summary>
    /// Ends whichever selection gestures are running, in this order: cell selecting is stopped, a
    /// mouse range selection is committed, and column selecting is stopped.
    /// </summary>
    internal void StopActiveSelections()
    {
      if (this.cellSelecting)
      {
        this.StopCellSelecting();
      }
      if (this.isMouseRangeSelecting)
      {
        this.CommitSelectionChange();
      }
      if (this.columnSelecting)
      {
        this.StopColumnSelecting();
      }
    }
  }
}
