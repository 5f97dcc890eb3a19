/*
 * Reads and changes where each viewport pane of the active sheet starts: its first row or column,
 * plus a pixel offset within that cell. ScrollColumnPane is the main horizontal path. It clamps
 * the requested column and offset by scroll mode, and it can stop early if filter-bar or cell
 * editing will not end. Otherwise it writes the result into the SpreadViewportInfo, syncs the
 * horizontal scroll bar, and repaints by shifting window pixels or by invalidating. Row scrolling
 * runs from SetViewportTopRowInternal through ScrollViewport, and the getters read the same
 * viewport info. Pane -1 stands for the frozen leading area, and pane 0's bottom row is cached in
 * activeScrollBarIndex2, which row scrolling of pane 0 clears.
 */
using System;
using System.Drawing;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.DrawingSpace;

namespace FarPoint.Win.Spread
{
public partial class SpreadView
{
/// <summary>
/// Moves column pane columnPane so that it starts at leftColumn, shifted by leftOffset pixels.
/// force pushes the update through even when nothing changed. skipFilterBarCheck and skipEditCheck
/// bypass the steps that end filter-bar or cell editing, either of which can cancel the scroll.
/// allowFrozenPane lets pane -1 through the index guard.
/// </summary>
private void ScrollColumnPane(int columnPane, int leftColumn, int leftOffset, bool skipFilterBarCheck, bool skipEditCheck, bool force, bool allowFrozenPane = false)
{
  // Any open drop-down is closed before scrolling so it does not stay at a position that no longer
  // matches the cells.
  if (spreadControl != null && spreadControl.toolStripDropDown != null)
    spreadControl.toolStripDropDown.Close();
  dragFillOrigin = Point.Empty;
  SheetView sheet = GetSheetView();
  // Pane -1 passes this guard only when allowFrozenPane is true; a pane at or past ColumnPaneCount
  // is rejected just below.
  if (sheet == null || columnPane < (allowFrozenPane ? -1 : 0))
    return;
  SpreadViewportInfo viewportInfo = GetCurrentViewportInfo();
  if (columnPane >= viewportInfo.ColumnPaneCount)
    return;
  // isPixelSheet compares the worksheet type with the cast value 4. When true, the
  // column-visibility guard below is skipped and the scroll bar is later set from the pixel offset
  // instead of from a column.
  bool isPixelSheet = ((GrapeCity.Spreadsheet.ISheet) sheet.Worksheet).Type == (GrapeCity.Spreadsheet.WorksheetType) 4;
  int previousLeftColumn = viewportInfo.GetLeftColumn(columnPane);
  if (!isPixelSheet && !sheet.IsColumnVisibleAvailable && previousLeftColumn <= sheet.ColumnCount)
    return;
  // updateView decides whether this call also ends editing, refreshes layout and repaints; when it
  // is false, only the viewport info and drawing container are updated.
  bool updateView = IsSheetViewMissing();
  if (updateView)
  {
    UpdateEditorOverlay(sheet, false, false);
    EndCellEdit();
    if (InputState != null && InputState.IsVisible)
      InputState.HideFilterList();
  }
  // Scrolling moves by whole columns when there are horizontal child relations or the sheet is a
  // chartsheet. Otherwise the leftOffset pixel position is also honoured.
  bool scrollByIndex = HasHorizontalChildRelations() || sheet.IsChartsheet;
  // A change in pixel offset alone counts as a change only for the frozen pane or for pixel-based
  // scrolling. In index scrolling the offset is ignored.
  bool changed = force || previousLeftColumn != leftColumn;
  if ((columnPane == frozenColumnPane || !scrollByIndex || sheet.IsChartsheet) && GetViewportLeftOffset(columnPane) != leftOffset)
    changed = true;
  if (changed)
  {
    if (deferInvalidate)
      FlushPendingInvalidations(true);
    SpreadView activeView = GetRootWorkbook().activeSpreadView;
    int newLeftColumn;
    // Columns before firstScrollableColumn are never made the left column of a scrollable pane.
    // For example, with 2 frozen columns and no sheet view, a request for column 0 is raised to 2.
    int firstScrollableColumn = HasSheetView() ? 0 : sheet.FrozenColumnCount;
    if (overflowMode == Alignment2.Middle)
    {
      // In Middle overflow mode the column is kept between the first scrollable column and the
      // pane's scroll maximum, then within 0..ColumnCount-1. Under suspended layout the scroll
      // maximum is not applied.
      newLeftColumn = LayoutSuspended ? Math.Max(firstScrollableColumn, leftColumn) : Math.Max(firstScrollableColumn, Math.Min(leftColumn, GetColumnScrollMaximumFor(columnPane, true)));
      newLeftColumn = Math.Max(0, Math.Min(sheet.ColumnCount - 1, newLeftColumn));
    }
    else if (scrollByIndex)
    {
      if (columnPane >= 0)
      {
        int maximum;
        if (horizontalScrollBars != null)
        {
          // The last start position the bar allows is Maximum - LargeChange + 1. For example,
          // Maximum 99 and LargeChange 10 give 90. If the request goes past it and
          // ScrollBarShowMax is off, the layout's own column maximum is used instead.
          maximum = horizontalScrollBars[columnPane].Maximum - horizontalScrollBars[columnPane].LargeChange + 1;
          if (leftColumn > maximum && !ScrollBarShowMax)
            maximum = GetColumnScrollMaximumFor(columnPane, true);
        }
        else
          maximum = GetColumnScrollMaximumFor(columnPane, true);
        newLeftColumn = LayoutSuspended ? Math.Max(firstScrollableColumn, leftColumn) : Math.Max(firstScrollableColumn, Math.Min(leftColumn, maximum));
      }
      else
        newLeftColumn = Math.Min(leftColumn, firstScrollableColumn - 1);
    }
    else if (LayoutSuspended)
      newLeftColumn = Math.Max(firstScrollableColumn, leftColumn);
    else
    {
      // Pixel scrolling: column plus offset becomes an absolute x. It is capped at the scroll
      // maximum and at the start of the first scrollable column, then mapped back to a column and
      // an offset inside it.
      if (leftColumn < firstScrollableColumn)
      {
        // A request inside the frozen columns drops the offset. A scrollable pane jumps to the
        // first scrollable column, while the frozen pane keeps the requested column.
        leftOffset = 0;
        newLeftColumn = columnPane >= 0 ? firstScrollableColumn : leftColumn;
      }
      else
      {
        leftOffset = Math.Max(leftOffset, 0);
        newLeftColumn = Math.Max(0, Math.Min(sheet.ColumnCount - 1, leftColumn));
        int x = Math.Min(contentHorizonLayoutEngine.GetItemBounds(newLeftColumn).Left + leftOffset, GetColumnScrollMaximumFor(columnPane, true));
        int offset;
        if (firstScrollableColumn > 0)
        {
          int frozenLeft = contentHorizonLayoutEngine.GetItemBounds(firstScrollableColumn).Left;
          x = Math.Max(frozenLeft, x);
        }
        // FindIndexWithSize returns the column that contains x and, through offset, the pixel
        // distance into that column.
        newLeftColumn = contentHorizonLayoutEngine.FindIndexWithSize(x, out offset);
        if (offset != leftColumn && leftOffset == 0 && contentHorizonLayoutEngine.FindIndexAligned(x, false) == leftColumn)
          newLeftColumn = leftColumn;
        leftOffset = leftColumn >= newLeftColumn ? offset : Math.Min(leftOffset, newLeftColumn);
      }
      // leftColumn now holds the resolved column, so later comparisons and the drawing-container
      // update use the clamped value.
      leftColumn = newLeftColumn;
    }
    if (updateView)
    {
      // Annotation text editing or shape tracking is finished first, so that it is not left drawn
      // at the old scroll position.
      if (spreadControl.AnnotationHandler.IsEditing)
        spreadControl.AnnotationHandler.EndTextEdit(this, false);
      else if (spreadControl.AnnotationHandler.IsTracking)
        spreadControl.AnnotationHandler.FinishShapeEdit();
      // If the active or root filter bar refuses to stop editing, the whole scroll is dropped
      // before any viewport state has been written.
      if ((previousLeftColumn != newLeftColumn || viewportInfo.GetLeftOffset(columnPane) != leftOffset) && !skipFilterBarCheck)
      {
        if (FilterBarEditMode && !StopFilterBarEditing())
          return;
        if (activeView != this && activeView != null && activeView.FilterBarEditMode && !activeView.StopFilterBarEditing())
          return;
      }
      // An active cell edit that cannot be stopped also cancels the scroll, unless a formula
      // editor exists, edit mode is permanent, or skipEditCheck is set.
      if (formulaEditor == null && !EditModePermanentInternal && activeView != null && !skipEditCheck && !activeView.StopCellEditing())
        return;
      if (spreadControl != null && spreadControl != null && spreadControl.ActiveChildControl != null && spreadControl.ActiveSheet != null && spreadControl.ActiveSheet.ControlContainer != null)
        spreadControl.ActiveSheet.ControlContainer.DeactivateChildControl(null);
      previousLeftColumn = viewportInfo.GetLeftColumn(columnPane);
      SpreadChildControlContainer controlContainer = sheet.ControlContainer;
      // Cached child-control and shape pane states are cleared only for jumps of more than one
      // column. A single-column step keeps them.
      if (controlContainer != null && Math.Abs(leftColumn - previousLeftColumn) > 1)
        controlContainer.ClearViewStates();
      SpreadShapesContainer drawingContainer = sheet.DrawingContainer;
      if (drawingContainer != null && Math.Abs(leftColumn - previousLeftColumn) > 1)
        drawingContainer.ClearPaneStates();
      if (sheet.dataValidationNote != null && sheet.dataValidationNote.PromptText != null && (Math.Abs(leftColumn - (sheet.ActiveRowIndex - previousLeftColumn)) > -1 || sheet.ValidationsInternal != null && sheet.ValidationsInternal.IsScrolled))
      {
        CellRange cellRange = sheet.dataValidationNote.GetCellRange(sheet.dataValidationNote.Rectangle, true);
        if (cellRange != null)
          InvalidateCells(cellRange.Row, cellRange.Column, cellRange.RowCount, cellRange.ColumnCount);
      }
    }
    // While layout is suspended, only the stored column, offset and virtual X are updated. No
    // scroll bar syncing or repainting happens.
    if (LayoutSuspended)
    {
      viewportInfo.SetLeftColumn(columnPane, newLeftColumn);
      // LeftOffset has no slot for pane -1, so only real panes store an offset here.
      if (columnPane >= 0)
        viewportInfo.LeftOffset[columnPane] = leftOffset;
      viewportInfo.UpdatedViewportVirtualX(sheet);
    }
    else
    {
      int oldOffset = 0;
      int previousOffset = GetViewportLeftOffset(columnPane);
      int lastSegmentIndex = -1;
      // bandRanges is indexed by pane plus one, so pane -1 uses slot 0. The last visible segment
      // index is kept for the column-range invalidation after the scroll.
      if (isVirtualRowMode && bandRanges != null && bandRanges[columnPane + 1] != null && bandRanges[columnPane + 1].Count > 0)
      {
        ColumnSegment lastSegment = bandRanges[columnPane + 1][bandRanges[columnPane + 1].Count - 1];
        if (lastSegment != null)
          lastSegmentIndex = lastSegment.Index;
      }
      if (columnPane == frozenColumnPane || !scrollByIndex || sheet.IsChartsheet)
      {
        // Returning here when column and offset already match also skips the drawing-container,
        // popup and editor-overlay updates at the end of the method.
        if (!force && newLeftColumn == viewportInfo.GetLeftColumn(columnPane) && leftOffset == GetViewportLeftOffset(columnPane))
          return;
        oldOffset = GetViewportLeftOffset(columnPane);
        SetViewportLeftOffsetInternal(columnPane, leftOffset);
      }
      else
      {
        if (newLeftColumn == viewportInfo.GetLeftColumn(columnPane))
          return;
        // Index scrolling always starts the pane flush at the column edge, so any requested offset
        // is discarded.
        leftOffset = 0;
      }
      int oldLeftColumn = viewportInfo.GetLeftColumn(columnPane);
      viewportInfo.SetLeftColumn(columnPane, newLeftColumn);
      // Changing the frozen pane's column alters the frozen layout itself, so the whole layout is
      // reset rather than only the scroll position.
      if (columnPane < 0)
        ResetLayout();
      viewportInfo.UpdatedViewportVirtualX(sheet);
      leftColumn = newLeftColumn;
      ColumnSegment segment = null;
      if (bandRanges != null && bandRanges[columnPane + 1] != null)
        segment = bandRanges[columnPane + 1].GetSegment(leftColumn);
      if (updateView)
      {
        // Without a column group bar or an active column indicator, the row headers of every
        // selection are repainted before the column layout is rebuilt.
        if (!columnGroupBar && !columnIndicatorActive)
        {
          foreach (CellRange selection in sheet.GetSelections())
            InvalidateRowHeaderCells(selection.Row, -1, selection.RowCount, -1);
          ResetColumnLayoutCore(false, false);
        }
        else
          ResetColumnLayoutCore(true, true);
      }
      if (columnPane >= 0 && horizontalScrollBars != null)
      {
        SpreadHScrollBar scrollBar = horizontalScrollBars[columnPane];
        if (isPixelSheet)
        {
          // For isPixelSheet, the bar position comes straight from the pixel offset through the
          // bar's own ValueToPosition conversion.
          scrollBar.Value = scrollBar.ValueToPosition(leftOffset);
        }
        else
        {
          int lastStart = scrollBar.Maximum - scrollBar.LargeChange + 1;
          if (scrollByIndex)
            leftColumn = Math.Max(0, Math.Min(leftColumn, lastStart));
          else
            leftColumn = Math.Max(0, Math.Min(leftColumn, contentHorizonLayoutEngine.FindIndex(lastStart)));
          // When ScrollBarShowMax is on in pixel scrolling, the bar's Maximum is widened to the
          // right edge of the whole content.
          if (lastStart != scrollBar.Maximum && ScrollBarShowMax && !scrollByIndex)
            scrollBar.Maximum = contentHorizonLayoutEngine.GetContentBounds().Right;
          if (scrollByIndex)
          {
            leftColumn = Math.Max(Math.Min(leftColumn, scrollBar.Maximum), scrollBar.Minimum);
            if (scrollBar.Minimum <= leftColumn && leftColumn <= scrollBar.Maximum)
            {
              if (clampToColumnCount)
              {
                // With clampToColumnCount set, the bar value is also capped by
                // ClampHorizontalViewport for the pane's bar range.
                int clamped = ClampHorizontalViewport(columnPane, scrollBar.Maximum, scrollBar.Minimum);
                if (horizontalScrollBars != null)
                  scrollBar.Value = Math.Min(clamped, leftColumn);
              }
              else
                scrollBar.Value = Math.Min(leftColumn, scrollBar.Maximum - scrollBar.LargeChange + 1);
            }
          }
          else
          {
            // In pixel mode the bar value is the column's left edge plus the pane offset, held
            // between 0 and the last start position. The value is assigned only if it lies within
            // the bar's range.
            int position = Math.Min(scrollBar.Maximum - scrollBar.LargeChange + 1, Math.Max(0, contentHorizonLayoutEngine.GetItemBounds(newLeftColumn).Left + GetViewportLeftOffset(columnPane)));
            if (scrollBar.Minimum <= position && position <= scrollBar.Maximum)
              scrollBar.Value = position;
            // leftColumn is raised to at least the column at the bar's minimum pixel, which keeps
            // it at or after the first column the bar can show.
            int columnIndexFromPixel = contentHorizonLayoutEngine.FindIndexAligned(scrollBar.Minimum, false);
            leftColumn = Math.Max(leftColumn, columnIndexFromPixel);
          }
        }
      }
      // Fast scrolling by shifting pixels is tried only for left-to-right layout with no
      // background image, group bar or column indicator.
      if (!columnGroupBar && !columnIndicatorActive && IsLeftToRight() && spreadControl.BackgroundImage == null)
      {
        GridLayout2 layout = GetViewportLayout(true);
        bool hasRowSegments = false;
        if (Parent != null)
        {
          // When the view has a parent it is treated as having row segments, which rules out the
          // pixel-shifting path and forces a full invalidate below.
          hasRowSegments = true;
        }
        else
        {
          for (int paneIndex = 0; paneIndex < GetActiveSheetRowPaneCount(); ++paneIndex)
          {
            if (GetRowPane(paneIndex, false) != null)
            {
              RowSegmentList rowSegments = GetCachedRowPane(paneIndex);
              if (rowSegments != null)
              {
                for (int segmentIndex = 0; segmentIndex < rowSegments.Count; ++segmentIndex)
                {
                  if (rowSegments[segmentIndex] != null)
                  {
                    hasRowSegments = true;
                    break;
                  }
                }
              }
              if (hasRowSegments)
                break;
            }
          }
        }
        if (updateView)
        {
          if (!hasRowSegments && viewportLayout != null)
          {
            int paneLeft = layout.GetColumnStart(columnPane);
            int paneWidth = layout.GetColumnSize(columnPane);
            GridLayout2 currentLayout = GetViewportLayout(true);
            // With trailing frozen columns, scrolling the last pane also repaints the strip where
            // the trailing columns sit.
            if (sheet.FrozenTrailingColumnCount > 0 && columnPane == viewportLayout.ColumnCount - 1)
            {
              int trailingWidth = currentLayout.FocusColumn + 1;
              int trailingX = IsRightToLeftLayout() ? currentLayout.FooterX + currentLayout.FooterWidth - trailingWidth : currentLayout.FooterX - 1;
              int trailingHeight = currentLayout.ScrollY + currentLayout.ScrollHeight - currentLayout.TopEdge;
              spreadControl.Invalidate(new Rectangle(trailingX, currentLayout.TopEdge, trailingWidth, trailingHeight));
            }
            // Scrolling right: each horizontal band of the pane (band area, each row from -1
            // through RowCount, footer) is shifted left by paneLeft minus the new segment start
            // plus offset. Only the exposed area then needs repainting.
            if (leftColumn > oldLeftColumn)
            {
              if (segment != null)
              {
                int scrollFrom = paneLeft;
                int scrollTo = segment.Start + leftOffset;
                int top = layout.RowBandTop;
                int height = layout.RowBandHeight + layout.ContentHeight + layout.Flags;
                Rectangle rectangle = new Rectangle(paneLeft, top, paneLeft + paneWidth, top + height);
                ScrollWindow(spreadControl.Handle, scrollFrom - scrollTo, 0, ref rectangle, ref rectangle);
                for (int index = -1; index <= layout.RowCount; ++index)
                {
                  top = layout.GetRowStart(index);
                  height = layout.GetRowSize(index);
                  rectangle = new Rectangle(paneLeft, top, paneLeft + paneWidth, top + height);
                  ScrollWindow(spreadControl.Handle, scrollFrom - scrollTo, 0, ref rectangle, ref rectangle);
                }
                if (sheet.ColumnFooterVisible)
                {
                  top = layout.ScrollY;
                  height = layout.ScrollHeight;
                  rectangle = new Rectangle(paneLeft, top, paneLeft + paneWidth, top + height);
                  ScrollWindow(spreadControl.Handle, scrollFrom - scrollTo, 0, ref rectangle, ref rectangle);
                }
                // Charts and sparklines do not follow the shifted pixels, so they are invalidated
                // explicitly.
                InvalidateChartRanges(true, true, true);
                InvalidateSparklineRange(sheet.ActiveRowIndex, sheet.ActiveColumnIndex, false);
                // With enhanced borders, the first trailing frozen column is repainted in cells,
                // header and footer, so its border is redrawn next to the moved content.
                if (spreadControl.UsesEnhancedBorders() && sheet.FrozenTrailingColumnCount > 0)
                {
                  int column = sheet.ColumnCount - sheet.FrozenTrailingColumnCount;
                  InvalidateCells(-1, column, -1, 1);
                  if (sheet.ColumnHeaderVisibleInternal)
                    InvalidateColumnHeaderCells(-1, column, -1, 1);
                  if (sheet.ColumnFooterVisible)
                    InvalidateColumnFooterCells(-1, column, -1, 1);
                }
              }
              else
                spreadControl.Invalidate(Bounds);
            }
            else
            {
              // Scrolling left: the segment of the old left column gives the shift distance, its
              // start minus paneLeft minus the old offset, applied in the opposite direction.
              segment = GetColumnPaneSegment(columnPane, oldLeftColumn);
              if (segment != null)
              {
                int scrollFrom = paneLeft - oldOffset;
                int scrollTo = segment.Start;
                int top = layout.RowBandTop;
                int height = layout.RowBandHeight + layout.ContentHeight + layout.Flags;
                Rectangle rectangle = new Rectangle(paneLeft, top, paneLeft + paneWidth, top + height);
                ScrollWindow(spreadControl.Handle, scrollTo - scrollFrom, 0, ref rectangle, ref rectangle);
                for (int index = -1; index <= layout.RowCount; ++index)
                {
                  top = layout.GetRowStart(index);
                  height = layout.GetRowSize(index);
                  rectangle = new Rectangle(paneLeft, top, paneLeft + paneWidth, top + height);
                  ScrollWindow(spreadControl.Handle, scrollTo - scrollFrom, 0, ref rectangle, ref rectangle);
                }
                if (sheet.ColumnFooterVisible)
                {
                  top = layout.ScrollY;
                  height = layout.ScrollHeight;
                  rectangle = new Rectangle(paneLeft, top, paneLeft + paneWidth, top + height);
                  ScrollWindow(spreadControl.Handle, scrollTo - scrollFrom, 0, ref rectangle, ref rectangle);
                }
                InvalidateChartRanges(true, true, true);
                InvalidateSparklineRange(sheet.ActiveRowIndex, sheet.ActiveColumnIndex, false);
                if (spreadControl.UsesEnhancedBorders() && sheet.FrozenTrailingColumnCount > 0)
                {
                  int column = sheet.ColumnCount - sheet.FrozenTrailingColumnCount;
                  InvalidateCells(-1, column, -1, 1);
                  if (sheet.ColumnHeaderVisibleInternal)
                    InvalidateColumnHeaderCells(-1, column, -1, 1);
                  if (sheet.ColumnFooterVisible)
                    InvalidateColumnFooterCells(-1, column, -1, 1);
                }
              }
              else if (sheet.IsChartsheet)
              {
                // A chartsheet with no segment repaints only the pane's horizontal strip, across
                // the full height of the view.
                Rectangle viewportRectangle = GetViewportRectangle(0, columnPane, true);
                spreadControl.Invalidate(new Rectangle(viewportRectangle.X, Bounds.Y, viewportRectangle.Width, Bounds.Height));
              }
              else
                spreadControl.Invalidate(Bounds);
            }
          }
          else
            spreadControl.Invalidate(Bounds);
          int stripLeft = layout.GetColumnStart(columnPane);
          int stripWidth = layout.GetColumnSize(columnPane);
          // After the shift, an extra strip of the pane is invalidated. It uses the content area
          // when initialized, the scroll area when invalidateVertical is set, and nothing
          // otherwise.
          int stripHeight = isInitialized ? layout.ContentHeight : invalidateVertical ? layout.ScrollHeight : 0;
          int stripTop = isInitialized ? layout.TopEdge : invalidateVertical ? layout.ScrollY : 0;
          if (isInitialized || invalidateVertical)
            Invalidate(new Rectangle(stripLeft, stripTop, stripLeft + stripWidth, stripTop + stripHeight));
        }
      }
      else if (updateView)
        spreadControl.Invalidate(Bounds);
      if (updateView)
      {
        RefreshSheetLayout();
        if (sheet.ValidationsInternal != null)
          sheet.ValidationsInternal.InvalidateRange();
        InvalidateShapesInView(columnPane, -2, true);
        int currentLeftColumn = GetViewportLeftColumn(columnPane);
        // In any pixel-based scroll mode, or in Middle overflow mode, the selection outline can
        // land at a sub-cell position, so its bounds are repainted.
        if (VerticalScrollbarMode == VerticalScrollMode.Pixel || VerticalScrollbarMode == VerticalScrollMode.PixelEnhanced || (VerticalScrollbarMode == VerticalScrollMode.PixelAndRow || HorizontalScrollbarMode == HorizontalScrollMode.Pixel) || (HorizontalScrollbarMode == HorizontalScrollMode.PixelEnhanced || HorizontalScrollbarMode == HorizontalScrollMode.PixelAndColumn || overflowMode == Alignment2.Middle))
          InvalidateSelectionBounds();
        if (isVirtualRowMode)
          InvalidateColumnRange(columnPane, oldLeftColumn, lastSegmentIndex, previousOffset);
        if (oldLeftColumn != currentLeftColumn)
        {
          // Scrolling left exposes columns currentLeft..oldLeft-1 in the header and footer. For
          // example, old 10 and current 7 repaint columns 7, 8 and 9. Scrolling right repaints
          // only the new left column.
          if (oldLeftColumn > currentLeftColumn)
          {
            InvalidateColumnHeaderCells(-1, currentLeftColumn, -1, oldLeftColumn - currentLeftColumn);
            InvalidateColumnFooterCells(-1, currentLeftColumn, -1, oldLeftColumn - currentLeftColumn);
          }
          else
          {
            InvalidateColumnHeaderCells(-1, currentLeftColumn, -1, 1);
            InvalidateColumnFooterCells(-1, currentLeftColumn, -1, 1);
          }
          // The left-change event is raised only when the stored left column actually changed, and
          // it reports the old value, the new value and the pane.
          spreadControl.RaiseLeftChange(this, oldLeftColumn, currentLeftColumn, columnPane);
        }
        for (int index = 0; index < childViews.Count; ++index)
        {
          SpreadView spreadView = GetParentViewAt(index);
          if (spreadView != null)
            spreadView.DisposeScrollBars();
        }
        if (isCustomLayoutEnabled && GetInkColumnViewport() == columnPane)
          RefreshInkNotation();
        ReleasePendingFormulaRanges();
      }
    }
  }
  if (updateView && sheet.NotesContainer != null)
    sheet.NotesContainer.CloseNoteEditor();
  // The drawing container is told about the new pane position even when updateView is false.
  if (sheet.DrawingContainer != null)
  {
    sheet.DrawingContainer.ColumnPane = columnPane;
    sheet.DrawingContainer.LeftColumn = leftColumn;
    sheet.DrawingContainer.RightColumn = GetViewportRightColumn(columnPane);
    sheet.DrawingContainer.LeftOffset = leftOffset;
  }
  if (!updateView)
    return;
  if (commentPopup?.Visible ?? false)
    commentPopup.PositionPopup(true);
  InvalidateDragFillMenu();
  RefreshSelection(false);
  UpdateEditorOverlay(sheet, true, true);
  // flag records that the whole view was already invalidated, so the narrower repaints that follow
  // are skipped.
  bool flag = false;
  if (columnFilterList != null && columnFilterList.Count > 0 || hiddenRows != null && hiddenRows.Count > 0)
  {
    Invalidate();
    flag = true;
  }
  SpreadShapesContainer drawingContainer1 = sheet.DrawingContainer;
  if (drawingContainer1 != null)
    drawingContainer1.HasChanges = false;
  // When the trailing frozen columns are not stuck to the edge, scrolling the last pane moves
  // them, so the view is invalidated.
  if (!flag && changed && viewportLayout != null && columnPane == viewportLayout.ColumnCount - 1 && sheet.FrozenTrailingColumnCount > 0 && !sheet.IsTrailingColumnStickToEdge())
    Invalidate();
  if (!flag && IsTouchStatus && spreadControl.AnnotationHandler != null)
  {
    // In touch mode, annotation objects are repainted for every row pane of this column pane,
    // including frozen pane -1.
    for (int index = -1; index < GetActiveSheetRowPaneCount(); ++index)
      spreadControl.AnnotationHandler.PaintObjectAt(this, index, columnPane, sheet.Worksheet);
  }
  // The viewport info cache is cleared so that later reads see the new left column and offset.
  ClearViewportInfoCache();
  if (activeSpreadView != null)
    activeSpreadView.UpdateEditorBounds2(activeSpreadView.Parent != null && activeSpreadView.hasChildViews, true);
}

/// <summary>
/// For the active sheet, this delegates to the scrolling overload. For any other sheet it only
/// stores the value, raised to at least FrozenColumnCount (for example, 2 frozen columns turn 0
/// into 2), and nothing is repainted.
/// </summary>
public void SetViewportLeftColumn(int sheetIndex, int columnViewportIndex, int value)
{
  // sheetIndex must lie in 0..Sheets.Count-1; the exception message reports that upper bound.
  if (sheetIndex < 0 || sheetIndex >= Sheets.Count)
    throw new ArgumentOutOfRangeException(nameof (sheetIndex), sheetIndex, SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidIndex8") + (Sheets.Count - 1).ToString());
  SheetView sheet = sheetViews[sheetIndex];
  if (!sheet.IsColumnVisibleAvailable)
    return;
  if (sheet == GetSheetView())
  {
    SetViewportLeftColumn(columnViewportIndex, value, false);
  }
  else
  {
    SpreadViewportInfo viewportInfo = GetViewportInfo(sheet);
    if (columnViewportIndex < 0 || columnViewportIndex >= viewportInfo.ColumnPaneCount)
      throw new ArgumentOutOfRangeException(nameof (columnViewportIndex), columnViewportIndex, SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidIndex8") + (viewportInfo.ColumnPaneCount - 1).ToString());
    int num = Math.Max(sheet.FrozenColumnCount, value);
    viewportInfo.LeftColumn[columnViewportIndex] = num;
    viewportInfo.UpdatedViewportVirtualX(sheet);
  }
}

/// <summary>
/// Returns -1 if there is no sheet or row visibility is unavailable on a non-chart sheet, and 0 for
/// a pane outside -1..RowPaneCount-1.
/// </summary>
public int GetViewportTopOffset(int rowViewportIndex)
{
  SheetView sheetView = GetSheetView();
  if (sheetView == null || !sheetView.IsChartsheet && !sheetView.IsRowVisibleAvailable)
    return -1;
  SpreadViewportInfo spreadViewportInfo = GetCurrentViewportInfo();
  return -1 <= rowViewportIndex && rowViewportIndex < spreadViewportInfo.RowPaneCount ? spreadViewportInfo.GetTopOffset(rowViewportIndex) : 0;
}

internal void SetViewportTopOffsetInternal(int rowPane, int offset)
{
  SheetView sheet = GetSheetView();
  // The write is skipped only when row visibility is unavailable and the sheet has rows, so an
  // empty sheet still accepts the offset.
  if (sheet == null || !sheet.IsRowVisibleAvailable && sheet.RowCount > 0)
    return;
  SpreadViewportInfo viewportInfo = GetCurrentViewportInfo();
  if (0 <= rowPane && rowPane < viewportInfo.RowPaneCount)
  {
    viewportInfo.TopOffset[rowPane] = offset;
    viewportInfo.UpdatedViewportVirtualY(sheet);
  }
  // The selection is extended to the active range even when rowPane is out of range and nothing
  // was stored.
  this.ExtendSelectionToActiveRange(true);
}

/// <summary>
/// Column counterpart of SetViewportTopOffsetInternal: it stores the pixel offset for panes
/// 0..ColumnPaneCount-1, updates virtual X, and extends the selection horizontally.
/// </summary>
internal void SetViewportLeftOffsetInternal(int columnPane, int offset)
{
  SheetView sheet = GetSheetView();
  if (sheet == null || !sheet.IsColumnVisibleAvailable && sheet.ColumnCount > 0)
    return;
  SpreadViewportInfo viewportInfo = GetCurrentViewportInfo();
  if (0 <= columnPane && columnPane < viewportInfo.ColumnPaneCount)
  {
    viewportInfo.LeftOffset[columnPane] = offset;
    viewportInfo.UpdatedViewportVirtualX(sheet);
  }
  this.ExtendSelectionToActiveRange(false);
}

/// <summary>
/// Returns -1 if there is no sheet or column visibility is unavailable on a non-chart sheet. It
/// returns 0 when viewport info is missing or the pane lies outside -1..ColumnPaneCount-1.
/// </summary>
public int GetViewportLeftOffset(int columnViewportIndex)
{
  SheetView sheetView = GetSheetView();
  if (sheetView == null || !sheetView.IsChartsheet && !sheetView.IsColumnVisibleAvailable)
    return -1;
  SpreadViewportInfo spreadViewportInfo = GetCurrentViewportInfo();
  return spreadViewportInfo != null && -1 <= columnViewportIndex && columnViewportIndex < spreadViewportInfo.ColumnPaneCount ? spreadViewportInfo.GetLeftOffset(columnViewportIndex) : 0;
}

public int GetViewportTopRow(int rowViewportIndex)
{
  return this.GetViewportTopRowForSheet(rowViewportIndex, GetSheetView());
}

/// <summary>
/// Pane -1 maps to FrozenTopRow. A pane equal to RowPaneCount maps to the first trailing frozen
/// row, never below FrozenRowCount. For example, 100 rows with 3 trailing frozen rows give 97.
/// Other out-of-range panes give 0.
/// </summary>
private int GetViewportTopRowForSheet(int rowPane, SheetView sheet)
{
  if (sheet == null || !sheet.IsRowVisibleAvailable)
    return -1;
  SpreadViewportInfo viewportInfo = GetViewportInfo(sheet);
  if (viewportInfo != null && -1 <= rowPane && rowPane < viewportInfo.RowPaneCount)
  {
    if (rowPane != -1)
      return viewportInfo.TopRow[rowPane];
    return viewportInfo.FrozenTopRow;
  }
  return rowPane == viewportInfo.RowPaneCount ? Math.Max(sheet.FrozenRowCount, sheet.RowCount - sheet.FrozenTrailingRowCount) : 0;
}

public int GetViewportTopRow(int sheetIndex, int rowViewportIndex)
{
  if (sheetIndex < 0 || sheetIndex >= Sheets.Count)
    throw new ArgumentOutOfRangeException(nameof (sheetIndex), sheetIndex, SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidIndex8") + (Sheets.Count - 1).ToString());
  SheetView sheet = sheetViews[sheetIndex];
  return this.GetViewportTopRowForSheet(rowViewportIndex, sheet);
}

/// <summary>
/// The bottom row comes from the pane's last row segment when segments exist. Otherwise it is the
/// top row plus the counted visible rows. Either way it is capped at the last non-trailing row for
/// panes inside the active pane count.
/// </summary>
public int GetViewportBottomRow(int rowViewportIndex)
{
  SpreadViewportInfo spreadViewportInfo = GetCurrentViewportInfo();
  bool hasVerticalRelations = HasVerticalChildRelations();
  if (-1 <= rowViewportIndex && rowViewportIndex <= spreadViewportInfo.RowPaneCount)
  {
    SheetView sheetView = GetSheetView();
    if (sheetView == null || !sheetView.IsRowVisibleAvailable)
      return -1;
    int viewportTopOffset = rowViewportIndex == frozenRowPane || !hasVerticalRelations ? GetViewportTopOffset(rowViewportIndex) : 0;
    int bottomRow;
    int segmentCount;
    RowSegmentList rowSegments = GetRowPane(rowViewportIndex, false);
    if (rowViewportIndex >= 0 && rowViewportIndex < spreadViewportInfo.RowPaneCount && rowSegments != null && (segmentCount = rowSegments.Count) > 0)
    {
      BandRange lastBand = rowSegments[segmentCount - 1];
      bottomRow = lastBand.Origin;
      // The last segment's row counts as shown only if the segment ends within the pane's viewport
      // height; if so the bottom row moves one past its origin.
      if (lastBand.Start + lastBand.Count <= GetViewportY(rowViewportIndex) + GetViewportHeight(rowViewportIndex, true))
        ++bottomRow;
    }
    else
    {
      // Pane 0 without segments reuses the cached bottom row until SetViewportTopRowInternal
      // resets activeScrollBarIndex2 to -1.
      if (rowViewportIndex == 0 && activeScrollBarIndex2 != -1)
        return activeScrollBarIndex2;
      int viewportTopRow = GetViewportTopRow(rowViewportIndex);
      bottomRow = viewportTopRow + this.CountVisibleRowsWithPadding(rowViewportIndex, Math.Min(viewportTopRow, sheetView.RowCount), viewportTopOffset);
    }
    int lastRow = rowViewportIndex < this.GetActiveSheetRowPaneCount() ? sheetView.RowCount - sheetView.FrozenTrailingRowCount : sheetView.RowCount;
    if (rowViewportIndex == 0)
    {
      activeScrollBarIndex2 = Math.Min(bottomRow, lastRow);
      return activeScrollBarIndex2;
    }
    return Math.Min(bottomRow, lastRow);
  }
  return 0;
}

/// <summary>
/// Bottom row for any sheet by index. It counts visible rows from that sheet's top row and applies
/// neither the segment check nor the trailing-row cap.
/// </summary>
public int GetViewportBottomRow(int sheetIndex, int rowViewportIndex)
{
  if (sheetIndex < 0 || sheetIndex >= Sheets.Count)
    throw new ArgumentOutOfRangeException(nameof (sheetIndex), sheetIndex, SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidIndex8") + (Sheets.Count - 1).ToString());
  SheetView sh = sheetViews[sheetIndex];
  if (sh == null || !sh.IsRowVisibleAvailable)
    return -1;
  SpreadViewportInfo viewportInfo = GetViewportInfo(sh);
  if (-1 > rowViewportIndex || rowViewportIndex > viewportInfo.RowPaneCount)
    return 0;
  return GetViewportTopRow(sheetIndex, rowViewportIndex) + this.CountVisibleRowsInSheet(sh, rowViewportIndex, GetViewportTopRow(sheetIndex, rowViewportIndex));
}

/// <summary>
/// The first visible column is cached in activeColumn and recomputed when it is negative or when
/// the active sheet differs from cachedSheetIndex.
/// </summary>
private int GetCachedLeftColumn()
{
  if (activeColumn < 0 || this.cachedSheetIndex != activeSheet)
  {
    activeColumn = GetVisibleColumn(0);
    this.cachedSheetIndex = activeSheet;
  }
  return activeColumn;
}

internal int GetVisibleColumn(int column, bool visibleOnly = false, bool skipPinned = false)
{
  SheetView sheetView = GetSheetView();
  return this.FindVisibleColumn(column, sheetView, visibleOnly, skipPinned);
}

/// <summary>
/// Walks forward from column past zero-width columns, and past pinned ones when skipPinned is set,
/// stopping at the last column. For example, if columns 3 and 4 are zero-width, 3 becomes 5.
/// Without visibleOnly, a hidden landing column falls back to the original index.
/// </summary>
internal int FindVisibleColumn(int column, SheetView sheet, bool visibleOnly = false, bool skipPinned = false)
{
  if (sheet == null || !sheet.IsColumnVisibleAvailable)
    return -1;
  int index = column;
  int columnCount = sheet.ColumnCount;
  int[] pinnedIndexes = sheet.GetPinnedIndexesAfterFrozen(false);
  for (; index >= 0 && (index < columnCount - 1 && (sheet.GetColumnWidth(index) == 0 || skipPinned && ContainsPinnedIndex(index, pinnedIndexes))); ++index)
    ;
  if (visibleOnly)
    return index >= 0 && index < columnCount && sheet.GetColumnVisible(index) && (!skipPinned || !ContainsPinnedIndex(index, pinnedIndexes)) ? index : -1;
  if (!sheet.GetColumnVisible(index))
    index = column;
  return index;
}

/// <summary>
/// Walks backward past zero-width or skipped pinned columns, down to column 0. An index at or past
/// ColumnCount is returned unchanged, because the loop never runs for it.
/// </summary>
internal int FindPreviousVisibleColumn(int column, bool visibleOnly = false, bool skipPinned = false)
{
  SheetView sheetView = GetSheetView();
  if (sheetView == null || !sheetView.IsColumnVisibleAvailable)
    return -1;
  int index = column;
  int columnCount = sheetView.ColumnCount;
  int[] pinnedIndexes = sheetView.GetPinnedIndexesAfterFrozen(false);
  for (; index > 0 && (index < columnCount && (sheetView.GetColumnWidth(index) == 0 || skipPinned && ContainsPinnedIndex(index, pinnedIndexes))); --index)
    ;
  if (visibleOnly)
    return index >= 0 && index < columnCount && sheetView.GetColumnVisible(index) && (!skipPinned || !ContainsPinnedIndex(index, pinnedIndexes)) ? index : -1;
  return index;
}

internal int GetFirstVisibleRow()
{
  return this.FindVisibleRow(0);
}

/// <summary>
/// Forward row search like FindVisibleColumn, except that landing on a pinned row with skipPinned
/// returns -1 even without a visible-only mode.
/// </summary>
internal int FindVisibleRow(int row, bool skipPinned = false)
{
  SheetView sheetView = GetSheetView();
  if (sheetView == null)
    return -1;
  if (!sheetView.IsRowVisibleAvailable)
    return -1;
  int index = row;
  int rowCount = sheetView.RowCount;
  int[] pinnedIndexes = sheetView.GetPinnedIndexesAfterFrozen(true);
  for (; index >= 0 && (index < rowCount - 1 && (sheetView.GetRowHeight(index) == 0 || skipPinned && ContainsPinnedIndex(index, pinnedIndexes))); ++index)
    ;
  if (skipPinned && ContainsPinnedIndex(index, pinnedIndexes))
    return -1;
  if (!sheetView.GetRowVisible(index))
    index = row;
  return index;
}

/// <summary>
/// Walks backward past zero-width or skipped pinned rows to row 0 at most, with no visibility
/// fallback afterwards.
/// </summary>
internal int FindPreviousVisibleRow(int row, bool skipPinned = false)
{
  SheetView sheetView = GetSheetView();
  if (sheetView == null)
    return -1;
  if (!sheetView.IsRowVisibleAvailable)
    return -1;
  int index = row;
  int rowCount = sheetView.RowCount;
  int[] pinnedIndexes = sheetView.GetPinnedIndexesAfterFrozen(true);
  for (; index > 0 && (index < rowCount && (sheetView.GetRowHeight(index) == 0 || skipPinned && ContainsPinnedIndex(index, pinnedIndexes))); --index)
    ;
  return index;
}

/// <summary>
/// With checkFrozen, a top row that IsFrozenRowBoundary reports as a frozen boundary is replaced by
/// FrozenRowCount before scrolling.
/// </summary>
private void RestoreViewportTopRow(SheetView sheet, int rowPane, int topRow, bool checkFrozen)
{
  if (checkFrozen)
  {
    if (!this.IsFrozenRowBoundary(sheet, topRow))
    {
      SetViewportTopRow(rowPane, topRow, false);
    }
    else
    {
      SetViewportTopRow(rowPane, sheet.FrozenRowCount, false);
    }
  }
  else
  {
    SetViewportTopRow(rowPane, topRow, false);
  }
}

public void SetViewportTopRow(int rowViewportIndex, int value, bool includeFrozenViewport = false)
{
  this.SetViewportTopRowInternal(rowViewportIndex, value, false, true, includeFrozenViewport);
}

/// <summary>
/// force is passed as both force and skipEditCheck, so a forced scroll also bypasses ending the
/// cell edit.
/// </summary>
internal void SetViewportTopRowInternal(int rowPane, int topRow, bool force, bool refreshSelection = true, bool includeFrozen = false)
{
  this.InvalidateDragFillMenu();
  dragFillOrigin = Point.Empty;
  // Scrolling pane 0 invalidates the bottom-row cache used by GetViewportBottomRow.
  if (rowPane == 0)
    this.activeScrollBarIndex2 = -1;
  // The touch gripper flag is turned off during the scroll and restored afterwards, so the gripper
  // is not painted at an intermediate position.
  bool gripperPainted = touchSelectionGripperShouldBePainted;
  touchSelectionGripperShouldBePainted = false;
  if (refreshSelection)
  {
    if (IsTouchStatus)
      GetActiveWorkbook().RefreshSelectionPaint();
    else
      this.ExtendSelectionToActiveRange(true);
  }
  this.ScrollViewport(rowPane, topRow, 0, force, force, includeFrozen);
  touchSelectionGripperShouldBePainted = gripperPainted;
  this.InvalidateDragFillMenu();
  this.RefreshSelection(false);
  this.InvalidateSelections(null);
  GetCurrentViewportInfo();
  this.ClearViewportInfoCache();
  if (commentPopup?.Visible ?? false)
    commentPopup.PositionPopup(true);
}

/// <summary>
/// Row scroll with a pixel offset; force again doubles as the edit-check bypass, and the frozen
/// pane is not included.
/// </summary>
private void ScrollViewportRows(int rowPane, int topRow, int topOffset, bool force)
{
  this.ScrollViewport(rowPane, topRow, topOffset, force, force);
}

/// <summary>
/// Forwards to ScrollViewportRow with false for the sixth argument; includeFrozen defaults to
/// false.
/// </summary>
private void ScrollViewport(int rowPane, int topRow, int topOffset, bool force, bool skipEditCheck, bool includeFrozen = false)
{
  this.ScrollViewportRow(rowPane, topRow, topOffset, force, skipEditCheck, false, includeFrozen);
}
}
}
