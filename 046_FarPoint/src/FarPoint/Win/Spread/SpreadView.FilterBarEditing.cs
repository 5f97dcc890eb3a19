/*
 * Paints the row-header highlight for selected rows, computes where the filter bar sits, and runs
 * the filter-bar editor from start to teardown. The fields activeEditor2, activeEditorControl,
 * FilterBarActiveRow, editingStopped and focusLocked are shared by all of these methods.
 * AttachEditorEvents and AttachFilterBarEvents wire the active editor to the handlers here.
 * StopFilterBarEditing and CancelFilterBarEditing end editing by calling the editor's StopEditing
 * or CancelEditing. OnEditingStopped and OnEditingCanceled run when the editor raises those
 * events: they commit or discard the filter item, move focus, remove the editor control and reset
 * the shared state. The Invalidate methods repaint only the filter-bar strip for the affected
 * columns.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.Serialization;
using System.Windows.Forms;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;
using GrapeCity.Spreadsheet.Win;
namespace FarPoint.Win.Spread {
  /// <summary>
  /// Represents the spread view of the Spread control
  /// </summary>
  public partial class SpreadView : ISerializable, IDisposable, IPageLayoutMetrics
  {
    // Methods
    private void PaintRowSelectionHeader(SpreadCellPainter painter, int rowPaneIndex)
    {
      // Draws one highlight block in the row header of a single row pane, either per selected row
      // in preview-row mode or per selection range otherwise.
      SheetView sheet = GetSheetView();
      bool canPaint = CanPaintSelectionBlock();
      // Nothing is painted without a sheet or a skin palette, in read-only mode, when the
      // PaintSelectionHeader option is off, or when CanPaintSelectionBlock says no.
      if (sheet == null || !spreadControl.PaintSelectionHeader || spreadControl.ActiveSkinPalette == null || sheet.OperationModeInternal == OperationMode.ReadOnly || !canPaint)
      {
        return;
      }
      // While an editor is open on a sheet other than the active one, no highlight is drawn.
      if (EditingSheetViewIndex != -1 && EditingSheetViewIndex != ActiveSheetIndex)
      {
        return;
      }
      // Painting is skipped when the Protect legacy flag is clear and the worksheet is not
      // unlocked for SelectUnlockedCells.
      if ((sheet.RalraNo.LegacyBehaviors & LegacyBehaviors.Protect) == 0 && !IsSheetUnlockedFor(sheet.Worksheet, GrapeCity.Spreadsheet.WorksheetLocks.SelectUnlockedCells))
      {
        return;
      }
      Graphics g = painter.Graphics;
      RowSegmentList rows = GetRowPane(rowPaneIndex, true);
      ColumnSegmentList columns = GetColumnPanes();
      int rowCount = rows.Count;
      int columnCount = columns.Count;
      if (rowCount > 0 && columnCount > 0)
      {
        // The current clip is saved so it can be restored at the end, and drawing is limited to
        // this pane's row-header rectangle.
        Region oldClip = g.Clip;
        Rectangle clipRect = new Rectangle(GetRowHeaderAreaHeight(), GetRowPaneYOffset(rowPaneIndex), GetRowHeaderWidth(), GetRowPaneHeight(rowPaneIndex));
        g.IntersectClip(clipRect);
        IContentPainter contentPainter = spreadControl.ActiveSkinPalette;
        // The x position and width of every block come from the last column segment.
        ColumnSegment header = columns[columnCount - 1];
        int indicatorHeight = HitTestHeight;
        // In preview-row mode each visible row band is tested on its own, so rows that are not
        // adjacent get separate blocks.
        if (sheet.PreviewRowInfo.Visible)
        {
          ISheetSelectionModel selectionModel = sheet.SelectionModel;
          int activeRow = sheet.ActiveRowIndex;
          int headerX = header.Start;
          int headerWidth = header.Width;
          for (int i = 0; i < rowCount; i++)
          {
            BandRange band = rows[i];
            int row = band.Origin;
            // A row is highlighted when any of its cells is selected or when it is the active row,
            // even if nothing is selected.
            if (selectionModel.IsAnyCellInRowSelected(row) || activeRow == row)
            {
              int top = band.Start;
              int height = band.Count;
              // With the enhanced indicator, an adjacent band whose Count is 0 takes HitTestHeight
              // pixels from this block. Example: Start 100, Count 20, a zero-height band before it
              // and an indicator height of 3 give top 103 and height 17. A zero-height band after
              // it as well gives height 14.
              if (ResizeZeroIndicator == ResizeZeroIndicator.Enhanced)
              {
                if (i > 0 && rows[i - 1].Count == 0)
                {
                  top += indicatorHeight;
                  height -= indicatorHeight;
                }
                if (i < rowCount - 1 && rows[i + 1].Count == 0)
                {
                  height -= indicatorHeight;
                }
              }
              contentPainter.PaintCellContent(painter, new Rectangle(headerX, top, headerWidth, height), Shape2.Shape22);
            }
          }
        }
        else
        {
          // Otherwise one block is painted per selection range, covering that range's visible rows
          // inside this pane.
          SpreadWinLayoutManager layoutManager = (SpreadWinLayoutManager)sheet.Worksheet.LayoutManager;
          CellRange[] selections = sheet.GetSelections();
          if (selections.Length == 0)
          {
            // With no selections, the active cell is treated as a 1x1 range so that its row is
            // still marked.
            selections = new CellRange[] { new CellRange(sheet.ActiveRowIndex, sheet.ActiveColumnIndex, 1, 1) };
          }
          // This is true only when no columns are frozen and the first column pane starts at
          // column 0. Ranges with Column -1 are painted only in that case.
          bool firstColumnShown = false;
          if (sheet.FrozenColumnCount == 0)
          {
            int leftColumn = GetViewportLeftColumn(0);
            if (leftColumn == 0)
            {
              ColumnSegmentList firstPane = GetColumnPane(0, true);
              if (firstPane.Count > 0 && firstPane[0].Index == leftColumn)
              {
                firstColumnShown = true;
              }
            }
          }
          for (int i = 0; i < selections.Length; i++)
          {
            BandRange first = rows[0];
            BandRange last = rows[rowCount - 1];
            CellRange range = selections[i];
            // A merged cell that overlaps the range widens it, so the highlight covers every row
            // of the merge.
            GrapeCity.Spreadsheet.Reference merged = ((GrapeCity.Spreadsheet.LayoutManager)layoutManager).FindOverlapMergedCell(range.Row, range.Column, range.Row2, range.Column2);
            if (!merged.IsEmpty())
            {
              range = new CellRange(merged);
            }
            int startRow = range.Row;
            int endRow = range.Row2;
            // A Row of -1 means the range covers all rows, so it is mapped to 0 through
            // RowCount-1.
            if (startRow == -1)
            {
              startRow = 0;
              endRow = sheet.RowCount - 1;
            }
            // The ends are moved to the nearest visible rows. If no visible row lies between them,
            // start ends up past end and the range is skipped.
            startRow = FindVisibleRow(startRow, false);
            endRow = FindPreviousVisibleRow(endRow, false);
            if (startRow > endRow)
            {
              continue;
            }
            if (range.Column == -1 && !firstColumnShown)
            {
              continue;
            }
            // Ranges that lie entirely above or below the bands in this pane are skipped.
            if (startRow > last.Origin || endRow < first.Origin)
            {
              continue;
            }
            // For all-row ranges the block runs from the pane's first band to its last. Otherwise
            // the ends are narrowed below.
            bool allRows = range.Row == -1;
            int top = first.Start;
            int firstIndex = 0;
            int lastIndex = rowCount - 1;
            int lastOrigin = last.Origin;
            if (!allRows && first.Origin < startRow)
            {
              // FindFrom finds the band holding startRow and its index, which the indicator check
              // uses later. A miss, or a band already past endRow, skips the range.
              first = rows.FindFrom(startRow, out firstIndex);
              if (first == null || first.Origin > endRow)
              {
                continue;
              }
              top = first.Start;
            }
            // Height runs from top to the bottom edge of the last band. Example: top 40, last band
            // Start 200, Count 20 give height 180.
            int height = last.Start + last.Count - top;
            if (!allRows && endRow < lastOrigin)
            {
              last = rows.FindTo(endRow, out lastIndex);
              if (last == null || last.Origin < startRow)
              {
                continue;
              }
              height = last.Start + last.Count - top;
            }
            // This is the same indicator inset as in preview mode, but it is checked only beside
            // the outer first and last bands. It applies only when those bands have a nonzero
            // height.
            if (ResizeZeroIndicator == ResizeZeroIndicator.Enhanced)
            {
              if (first.Count > 0 && firstIndex > 0 && rows[firstIndex - 1].Count == 0)
              {
                top += indicatorHeight;
                height -= indicatorHeight;
              }
              if (last.Count > 0 && lastIndex < rowCount - 1 && rows[lastIndex + 1].Count == 0)
              {
                height -= indicatorHeight;
              }
            }
            contentPainter.PaintCellContent(painter, new Rectangle(header.Start, top, header.Width, height), Shape2.Shape22);
          }
        }
        // The clip saved before painting is restored and the saved region is disposed.
        g.SetClip(oldClip, CombineMode.Replace);
        oldClip.Dispose();
      }
    }

    /// <summary>
    /// The rectangle uses the viewport column's start and size for x and width, and sits just below
    /// the layout's top edge plus content height. Its height is taken from layout.Flags.
    /// </summary>
    public Rectangle GetFilterBarRectangle(int columnViewportIndex)
    {
      GridLayout2 layout = GetViewportLayout(true);
      return new Rectangle(layout.GetColumnStart(columnViewportIndex), layout.TopEdge + layout.ContentHeight, layout.GetColumnSize(columnViewportIndex), layout.Flags);
    }

    /// <summary>
    /// It has the same vertical placement and height as GetFilterBarRectangle, but spans the whole
    /// content width starting at LeftEdge.
    /// </summary>
    public Rectangle GetFilterBarHeaderRectangle()
    {
      GridLayout2 layout = GetViewportLayout(true);
      return new Rectangle(layout.LeftEdge, layout.TopEdge + layout.ContentHeight, layout.ContentWidth, layout.Flags);
    }

    internal Control FilterBarEditingControl
    {
      get
      {
        return activeEditorControl;
      }
    }

    /// <summary>
    /// Removes the two handlers added by AttachEditorEvents. activeEditor2 must be non-null when
    /// this is called.
    /// </summary>
    private void DetachEditorEvents2()
    {
      activeEditor2.EditingCanceled -= new EventHandler(OnEditingCanceled);
      activeEditor2.EditingStopped -= new EventHandler(OnEditingStopped);
    }

    /// <summary>
    /// Undoes AttachFilterBarEvents. It does nothing unless both the editor and its control are
    /// still set, so callers run it before clearing either field.
    /// </summary>
    private void DetachFilterBarEvents()
    {
      if (activeEditorControl == null || activeEditor2 == null)
      {
        return;
      }
      activeEditorControl.LostFocus -= new EventHandler(OnFilterBarLostFocus);
      IFilterItemEditor filterItemEditor = activeEditor2 as IFilterItemEditor;
      if (filterItemEditor != null)
      {
        filterItemEditor.FilterItemValueChanged -= new EventHandler(OnFilterItemValueChanged);
      }
      FilterBarEditor filterBarEditor = activeEditorControl as FilterBarEditor;
      if (filterBarEditor != null)
      {
        filterBarEditor.EndEditing -= new EventHandler(OnFilterBarEndEditing);
        filterBarEditor.CancelEditing -= new EventHandler(OnFilterBarCancelEditing);
      }
      activeEditorControl.Validating -= new CancelEventHandler(HandleEditorValidating);
      activeEditorControl.Validated -= new EventHandler(HandleEditorClosed);
      FilterBarCellType filterBarCellType = activeEditor2 as FilterBarCellType;
      if (filterBarCellType != null)
      {
        filterBarCellType.DropDownSelectionChanging -= new FilterBarDropDownSelectionChangingEventHandler(OnDropDownSelectionChanging);
      }
    }

    /// <summary>
    /// Forwards the drop-down selection-changing notification to the control as
    /// FilterBarSelectionChanging.
    /// </summary>
    private void OnDropDownSelectionChanging(object sender, FilterBarDropDownSelectionChangingEventArgs e)
    {
      if (spreadControl != null)
      {
        spreadControl.RaiseFilterBarSelectionChanging(sender, e);
      }
    }

    private void OnFilterBarCancelEditing(object sender, EventArgs e)
    {
      CancelFilterBarEditing();
    }

    private void OnFilterBarEndEditing(object sender, EventArgs e)
    {
      StopFilterBarEditing();
    }

    /// <summary>
    /// Applies the editor's current value as the column's filter item while editing continues.
    /// OnEditingStopped does the same when editing ends.
    /// </summary>
    private void OnFilterItemValueChanged(object sender, EventArgs e)
    {
      SheetView sheet = GetSheetView();
      if (sheet == null)
      {
        return;
      }
      bool gotValue = true;
      IFilterItem item = null;
      try
      {
        item = activeEditor2.GetEditorValue() as IFilterItem;
      }
      catch
      {
        gotValue = false;
      }
      if (gotValue)
      {
        bool valid = activeEditor2.IsValid(item);
        try
        {
          if (valid)
          {
            IFilterItemEditor filterItemEditor = activeEditor2 as IFilterItemEditor;
            // A valid item is set on the sheet. If the editor rejects it as a filter item, the
            // sheet's filter is cleared and the item is kept only in the FilterBar.
            if (filterItemEditor == null || filterItemEditor.IsValidFilterItem(item))
            {
              // The third argument is true when the item is the same object as the current filter
              // item.
              sheet.SetFilterItem(FilterBarActiveRow, item, item == sheet.GetColumnFilterItem(FilterBarActiveRow), true, -1, -1);
            }
            else
            {
              sheet.SetFilterItem(FilterBarActiveRow, null, false, true, -1, -1);
              sheet.FilterBar.SetFilterItem(item, FilterBarActiveRow);
            }
          }
        }
        catch (Exception ex)
        {
          // A failure is reported through RaiseErrorWithDefaults. If that returns false, the plain
          // EditError event is raised instead.
          if (!spreadControl.RaiseErrorWithDefaults(this, true, EditError.InvalidCellValue, activeEditorRow, FilterBarActiveRow, SpreadResources.ResourceStrings2.GetString("EditError.InvalidCellValue"), ex, false))
          {
            spreadControl.RaiseEditError(this, EditError.InvalidCellValue, activeEditorRow, FilterBarActiveRow);
          }
        }
      }
    }

    private void OnFilterBarLostFocus(object sender, EventArgs e)
    {
      // Focus that moved into a child of the editor control is not a real loss, so editing
      // continues.
      if (((Control)sender).ContainsFocus)
      {
        return;
      }
      FilterBarEditor filterBarEditor = activeEditorControl as FilterBarEditor;
      if (filterBarEditor != null && filterBarEditor.suppressTextEvents)
      {
        return;
      }
      GridLayout2 layout = GetViewportLayout(true);
      Point point = Control.MousePosition;
      point = spreadControl.PointToClient(point);
      // If a mouse button is down and the pointer hits a row in the body (FindRowInBody returns
      // something other than -2), the worksheet is marked as handling this focus change.
      if (Control.MouseButtons != MouseButtons.None)
      {
        if (layout.FindRowInBody(point.X, point.Y) != -2)
        {
          isHandledByWorksheet = true;
        }
      }
      // Editing is stopped unless the worksheet handles the change and Owner still holds focus.
      // After a successful stop, LostFocus is raised when the spread control itself is not
      // focused.
      if (!isHandledByWorksheet || !Owner.Focused && !Owner.ContainsFocus)
      {
        RalraNo spread = spreadControl;
        if (spread != null && StopFilterBarEditing() && !spread.Focused)
        {
          spread.RaiseLostFocus();
        }
      }
    }

    /// <summary>
    /// Discards the edit. editingStopped blocks a second run while teardown raises further events.
    /// </summary>
    private void OnEditingCanceled(object sender, EventArgs e)
    {
      if (FilterBarActiveRow < 0)
      {
        return;
      }
      if (activeEditor2 != null && !editingStopped)
      {
        editingStopped = true;
        DetachFilterBarEvents();
        // Focus is moved before the editor is removed, so it does not vanish with the control. It
        // goes to FocusTarget if that is visible, otherwise to the spread control when focus is
        // not locked.
        if (FocusTarget != null && FocusTarget.Visible)
        {
          FocusTarget.Focus();
        }
        else if (!focusLocked && spreadControl.ContainsFocus)
        {
          spreadControl.Focus();
        }
        DetachEditorEvents2();
        SetAutoImeMode();
        RemoveFilterBarEditor();
        // Clearing the editor and setting FilterBarActiveRow to -1 makes later handler calls
        // return early. editingStopped is reset so the next edit can start.
        activeEditor2 = null;
        editingStopped = false;
        FilterBarActiveRow = -1;
      }
    }

    /// <summary>
    /// Commits the edit: it reads the editor value, stores it with AddFilterItem, then moves focus
    /// and removes the editor.
    /// </summary>
    private void OnEditingStopped(object sender, EventArgs e)
    {
      if (FilterBarActiveRow < 0)
      {
        return;
      }
      SheetView sheet = GetSheetView();
      if (sheet == null || spreadControl == null)
      {
        return;
      }
      bool gotValue = true;
      if (activeEditor2 != null && !editingStopped)
      {
        editingStopped = true;
        // Handlers are detached before the value is read, so events raised while committing cannot
        // re-enter this code.
        DetachEditorEvents2();
        DetachFilterBarEvents();
        IFilterItem item = null;
        try
        {
          item = activeEditor2.GetEditorValue() as IFilterItem;
        }
        catch
        {
          gotValue = false;
        }
        if (gotValue)
        {
          bool valid = activeEditor2.IsValid(item);
          try
          {
            if (valid)
            {
              IFilterItemEditor filterItemEditor = activeEditor2 as IFilterItemEditor;
              if (filterItemEditor == null || filterItemEditor.IsValidFilterItem(item))
              {
                sheet.AddFilterItem(FilterBarActiveRow, item, false, -1, -1);
              }
              else
              {
                // When the editor rejects the item as a filter item, a null item is added and the
                // item is kept only in the FilterBar, as in OnFilterItemValueChanged.
                sheet.AddFilterItem(FilterBarActiveRow, null, false, -1, -1);
                sheet.FilterBar.SetFilterItem(item, FilterBarActiveRow);
              }
            }
          }
          catch (Exception ex)
          {
            if (!spreadControl.RaiseErrorWithDefaults(this, true, EditError.InvalidCellValue, activeEditorRow, FilterBarActiveRow, SpreadResources.ResourceStrings2.GetString("EditError.InvalidCellValue"), ex, false))
            {
              spreadControl.RaiseEditError(this, EditError.InvalidCellValue, activeEditorRow, FilterBarActiveRow);
            }
          }
        }
        if (FocusTarget != null && FocusTarget.Visible)
        {
          FocusTarget.Focus();
        }
        else if (!focusLocked && spreadControl.ContainsFocus)
        {
          spreadControl.Focus();
        }
        // The IME mode reset and the editor removal run only if a control is still attached, since
        // RemoveFilterBarEditor may already have cleared it.
        if (activeEditorControl != null)
        {
          SetAutoImeMode();
          RemoveFilterBarEditor();
        }
        activeEditor2 = null;
        editingStopped = false;
        FilterBarActiveRow = -1;
      }
    }

    private void AttachEditorEvents()
    {
      // Each handler is removed before it is added, so repeated calls never subscribe it twice.
      activeEditor2.EditingCanceled -= new EventHandler(OnEditingCanceled);
      activeEditor2.EditingStopped -= new EventHandler(OnEditingStopped);
      activeEditor2.EditingCanceled += new EventHandler(OnEditingCanceled);
      activeEditor2.EditingStopped += new EventHandler(OnEditingStopped);
    }

    private void AttachFilterBarEvents()
    {
      if (activeEditorControl == null || activeEditor2 == null)
      {
        return;
      }
      // Detaching first keeps each filter-bar handler subscribed at most once.
      DetachFilterBarEvents();
      activeEditorControl.LostFocus += new EventHandler(OnFilterBarLostFocus);
      IFilterItemEditor filterItemEditor = activeEditor2 as IFilterItemEditor;
      if (filterItemEditor != null)
      {
        filterItemEditor.FilterItemValueChanged += new EventHandler(OnFilterItemValueChanged);
      }
      FilterBarEditor filterBarEditor = activeEditorControl as FilterBarEditor;
      if (filterBarEditor != null)
      {
        filterBarEditor.EndEditing += new EventHandler(OnFilterBarEndEditing);
        filterBarEditor.CancelEditing += new EventHandler(OnFilterBarCancelEditing);
      }
      // Validation handlers are added only when the control takes part in validation.
      if (activeEditorControl.CausesValidation)
      {
        activeEditorControl.Validating += new CancelEventHandler(HandleEditorValidating);
        activeEditorControl.Validated += new EventHandler(HandleEditorClosed);
      }
      FilterBarCellType filterBarCellType = activeEditor2 as FilterBarCellType;
      if (filterBarCellType != null)
      {
        filterBarCellType.DropDownSelectionChanging += new FilterBarDropDownSelectionChangingEventHandler(OnDropDownSelectionChanging);
      }
    }

    /// <summary>
    /// Takes the overlay and the editor control off the spread control. Exceptions during removal
    /// are swallowed so the references are still cleared.
    /// </summary>
    internal void RemoveFilterBarEditor()
    {
      try
      {
        if (spreadControl != null && spreadControl.Controls.Contains(editorOverlay))
        {
          spreadControl.Controls.Remove(editorOverlay);
        }
      }
      catch
      {
      }
      // A reusable editor control is hidden and kept rather than removed, and only the field's
      // reference is dropped.
      if (activeEditor2 is IReuseEditorControl && activeEditorControl != null)
      {
        DetachFilterBarEvents();
        // Focus moves to the spread control before the editor is hidden, so it does not stay on an
        // invisible control.
        if (spreadControl != null && spreadControl.Controls.Contains(activeEditorControl) && activeEditorControl.Focused)
        {
          spreadControl.Focus();
        }
        activeEditorControl.Visible = false;
        activeEditorControl = null;
        return;
      }
      if (activeEditorControl != null)
      {
        try
        {
          if (spreadControl != null && spreadControl.Controls.Contains(activeEditorControl))
          {
            // A focused editor hands focus to the spread control before it leaves the Controls
            // collection.
            if (activeEditorControl.Focused)
            {
              spreadControl.Focus();
            }
            spreadControl.Controls.Remove(activeEditorControl);
          }
        }
        catch
        {
        }
        // Handlers are detached and the reference is cleared even if removal threw.
        if (activeEditorControl != null)
        {
          DetachFilterBarEvents();
          activeEditorControl = null;
        }
      }
    }

    protected void InvalidateFilterBarHeader()
    {
      // Invalidation does nothing while layout is suspended, during disposal, or before a viewport
      // layout exists.
      if (LayoutSuspended || isDisposing || viewportLayout == null)
      {
        return;
      }
      if (spreadControl != null)
      {
        spreadControl.Invalidate(GetFilterBarHeaderRectangle());
      }
    }

    protected void InvalidateFilterBar()
    {
      if (LayoutSuspended || isDisposing || viewportLayout == null)
      {
        return;
      }
      if (spreadControl != null)
      {
        GridLayout2 metrics = GetViewportLayout(true);
        // Indices run from -1 through ColumnCount inclusive, so viewports beyond both ends of the
        // counted range are repainted as well.
        for (int i = -1; i < metrics.ColumnCount + 1; i++)
        {
          InvalidateFilterBar(i);
        }
      }
    }

    protected void InvalidateFilterBar(int columnViewPortIndex)
    {
      if (LayoutSuspended || isDisposing || viewportLayout == null)
      {
        return;
      }
      if (spreadControl != null)
      {
        spreadControl.Invalidate(GetFilterBarRectangle(columnViewPortIndex));
      }
    }

    /// <summary>
    /// Invalidates the filter.
    /// </summary>
    /// <param name="column">The column.</param>
    /// <param name="columnCount">The column count.</param>
    [EditorBrowsable(EditorBrowsableState.Never)]
    protected void InvalidateFilterBar(int column, int columnCount)
    {
      // Passing true limits the repaint to the filter-bar strip of the given columns.
      InvalidateColumnRange(column, columnCount, true);
    }

    internal void InvalidateColumnRange(int a, int b, bool c)
    {
      // Also returns without repainting while lastSheetView is set.
      if (LayoutSuspended || isDisposing || lastSheetView != null || viewportLayout == null)
      {
        return;
      }
      // With c true, the filter-bar strip is repainted for columns a through a+b-1 in every column
      // pane. With c false, the whole control is invalidated.
      if (c)
      {
        SheetView activeSheet = GetSheetView();
        if (activeSheet == null || spreadControl == null)
        {
          return;
        }
        GridLayout2 metrics = GetViewportLayout(true);
        int height = metrics.Flags;
        if (height > 0)
        {
          // Column -1 stands for every column of the sheet.
          if (a == -1)
          {
            a = 0;
            b = activeSheet.ColumnCount;
          }
          int top = GetRowHeaderTotalWidth() + GetColumnHeaderHeight();
          for (int i = -1; i < metrics.ColumnCount + 1; i++)
          {
            ColumnSegmentList columns = GetColumnPane(i, true);
            for (int j = 0; j < columns.Count; j++)
            {
              ColumnSegment info = columns[j];
              // Consecutive segments inside the range are joined into one rectangle. Example: a=2,
              // b=3 covers indices 2 to 4, and segments at starts 100, 150 and 200, each 50 wide,
              // give x 100 and width 150.
              if (a <= info.Index && info.Index < a + b)
              {
                ColumnSegment info2 = info;
                while (j + 1 < columns.Count)
                {
                  ColumnSegment info3 = columns[j + 1];
                  if (a > info3.Index || info3.Index >= a + b)
                  {
                    break;
                  }
                  info2 = info3;
                  j++;
                }
                if (IsLeftToRight())
                {
                  spreadControl.Invalidate(new Rectangle(info.Start, top, (info2.Start + info2.Width) - info.Start, height));
                }
                else
                {
                  // In right-to-left layout the last joined segment is the leftmost, so the
                  // rectangle starts there instead.
                  spreadControl.Invalidate(new Rectangle(info2.Start, top, (info.Start + info.Width) - info2.Start, height));
                }
              }
            }
          }
        }
      }
      else
      {
        spreadControl.Invalidate();
      }
    }

    /// <summary>
    /// Stops filter bar editing.
    /// </summary>
    /// <returns></returns>
    public bool StopFilterBarEditing()
    {
      // Returns true at once when nothing is being edited or focus is locked. This makes
      // re-entrant calls made during the focus transfer below harmless.
      if (!FilterBarEditMode || focusLocked || FilterBarActiveRow < 0)
      {
        return true;
      }
      // The sheet being edited is made active again. focusLocked is held during the switch so any
      // nested stop request returns immediately.
      if (EditingSheetViewIndex != -1)
      {
        bool savedFocusLocked = focusLocked;
        focusLocked = true;
        ActiveSheetIndex = EditingSheetViewIndex;
        EditingSheetViewIndex = -1;
        focusLocked = savedFocusLocked;
      }
      SheetView sheet = GetSheetView();
      if (sheet == null)
      {
        return false;
      }
      // focusLocked stays set through the focus transfer. Both false returns and the normal end
      // reset it.
      focusLocked = true;
      Control control = spreadControl;
      Form form = spreadControl.FindForm();
      if (form != null)
      {
        control = form;
        // Walks down from the form to the innermost control that holds focus, stopping at the
        // editor control. If no child holds focus, the stop fails.
        while (control.ContainsFocus && !control.Focused)
        {
          bool found = false;
          foreach (Control child in control.Controls)
          {
            if (child.ContainsFocus)
            {
              control = child;
              found = true;
              break;
            }
          }
          if (!found)
          {
            focusLocked = false;
            return false;
          }
          if (control == activeEditorControl)
          {
            break;
          }
        }
        // The form's active control is saved so it can be restored if the change below is
        // cancelled.
        Control activeControl = ((ContainerControl)form).ActiveControl;
        cancelRequested = false;
        try
        {
          // Changing ActiveControl moves focus off the editor. It goes to the control found, or to
          // the spread control when the walk reached the editor or the form lacks focus. If that
          // throws, the spread control is activated.
          if ((control != form) && ((control != activeEditorControl) && (!control.IsDisposed && !((Control)form).IsDisposed)))
          {
            ((ContainerControl)form).ActiveControl = control;
          }
          else if (!((Control)form).ContainsFocus || (control == activeEditorControl))
          {
            if (!spreadControl.IsDisposed && !((Control)form).IsDisposed)
            {
              Form form2 = form;
              RalraNo parentSpread = spreadControl;
              control = parentSpread;
              ((ContainerControl)form2).ActiveControl = parentSpread;
            }
          }
        }
        catch
        {
          Form form3 = form;
          RalraNo spread2 = spreadControl;
          control = spread2;
          ((ContainerControl)form3).ActiveControl = spread2;
        }
        // cancelRequested was cleared just before the focus change. If it is now set, the previous
        // active control is restored and stopping fails.
        if (cancelRequested)
        {
          cancelRequested = focusLocked = false;
          ((ContainerControl)form).ActiveControl = activeControl;
          return false;
        }
      }
      else
      {
        control = spreadControl;
      }
      // Compares the editor's value with the current filter item: a change commits through
      // StopEditing, and no change cancels. Example: null against null, or an equal item, cancels.
      if ((activeEditor2 != null) && ((activeEditorControl != null) && !activeEditorControl.IsDisposed))
      {
        bool stopEditing = false;
        IFilterItem oldValue = sheet.GetColumnFilterItem(FilterBarActiveRow);
        IFilterItem v = null;
        try
        {
          v = this.activeEditor2.GetEditorValue() as IFilterItem;
        }
        catch
        {
          // A read failure raises InvalidCellData and leaves v null. The comparison then treats it
          // as a change only if a filter item existed.
          if (!spreadControl.RaiseErrorWithDefaults(this, true, EditError.InvalidCellData, activeEditorRow, FilterBarActiveRow, SpreadResources.ResourceStrings2.GetString("EditError.InvalidCellData"), null, false))
          {
            spreadControl.RaiseEditError(this, EditError.InvalidCellData, activeEditorRow, FilterBarActiveRow);
          }
        }
        if (((v == null) && (oldValue != null)) || ((v != null) && !v.Equals(oldValue)))
        {
          stopEditing = true;
        }
        if (stopEditing)
        {
          // An invalid value is reported, but StopEditing is still called.
          if (!this.activeEditor2.IsValid(v))
          {
            spreadControl.RaiseEditError(this, EditError.InvalidCellValue, activeEditorRow, FilterBarActiveRow);
          }
          this.activeEditor2.StopEditing();
        }
        else
        {
          this.activeEditor2.CancelEditing();
        }
      }
      // The active index is cleared, focus is unlocked, and the header and selection are
      // repainted.
      FilterBarActiveRow = -1;
      focusLocked = false;
      InvalidateFilterBarHeader();
      if (IsTouchStatus)
      {
        touchSelectionGripperShouldBePainted = true;
        GetActiveWorkbook().RefreshSelectionPaint();
      }
      else if (PaintSelectionBorder)
      {
        GetActiveWorkbook().RefreshSelectionPaint();
      }
      return true;
    }

    public void CancelFilterBarEditing()
    {
      // Without an active filter-bar index there is nothing to cancel.
      if (FilterBarActiveRow < 0)
      {
        return;
      }
      SheetView sheet = GetSheetView();
      if (EditingSheetViewIndex != -1)
      {
        bool savedFocusLocked = focusLocked;
        focusLocked = true;
        ActiveSheetIndex = EditingSheetViewIndex;
        EditingSheetViewIndex = -1;
        focusLocked = savedFocusLocked;
      }
      if (sheet != null)
      {
        // The edited column's filter bar is repainted when edit mode is already off or editing is
        // permanent.
        if (!FilterBarEditMode || EditModePermanentInternal)
        {
          InvalidateFilterBar(FilterBarActiveRow, 1);
        }
      }
      if (activeEditorControl != null && this.activeEditor2 != null)
      {
        // In permanent edit mode without scroll suppression, the editor is reloaded with the
        // current filter item and restarted instead of being closed.
        if (EditModePermanentInternal && !this.isScrollingSuppressed)
        {
          SheetView activeSheetView = GetSheetView();
          if (activeSheetView != null)
          {
            this.activeEditor2.SetEditorValue(activeSheetView.GetColumnFilterItem(FilterBarActiveRow));
            // activeEditor2 is checked again after SetEditorValue. If it is null by then, the
            // method returns before repainting.
            if (this.activeEditor2 == null)
            {
              return;
            }
            this.activeEditor2.StartEditing(null, this.EditModeReplace, AutoClipboardInternal);
          }
        }
        else
        {
          // Otherwise the editor cancels and the active index is cleared, so later stop and cancel
          // calls return early.
          this.activeEditor2.CancelEditing();
          FilterBarActiveRow = -1;
        }
        InvalidateFilterBarHeader();
        if (IsTouchStatus)
        {
          touchSelectionGripperShouldBePainted = true;
          GetActiveWorkbook().RefreshSelectionPaint();
        }
        else if (PaintSelectionBorder)
        {
          GetActiveWorkbook().RefreshSelectionPaint();
        }
      }
    }

    [DefaultValue(false)]
    internal bool FilterBarEditMode
    {
      get
      {
        // Edit mode is on only while an editor control exists and teardown has not begun.
        return !editingStopped && activeEditorControl != null;
      }
      set
      {
        // Setting true while not tearing down opens an editor for FilterBarActiveRow in the active
        // column pane. Any other assignment stops filter-bar editing.
        if (value && !editingStopped)
        {
          ActivateCellEditor(null, FilterBarActiveRow, GetActiveColumnPaneIndex(), false);
          return;
        }
        StopFilterBarEditing();
      }
    }
  }
}
