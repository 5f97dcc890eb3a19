/*
 * Draws the keyboard-focus outline for the active cell, the row-wide focus strip, and
 * sparkline-group outlines, and keeps the formula text box bound to either the active cell or a
 * selected drawing shape. PaintActiveCellFocus finds the active cell's pixel rectangle from the
 * pane's visible row segments, column bands and span list, and hands row-highlight mode to
 * PaintRowFocusIndicators. PaintSparkline builds the visible cell range of a pane, maps the
 * group's ranges to view coordinates through ExpandToViewRanges and lets PaintSparklineGroupRanges
 * outline those that overlap it. RefreshFormulaTextBox picks the text source: shapes go through
 * SetFormulaSource, which records attachedObject so a repeated call for the same shape does
 * nothing unless forced, and cells go to UpdateFormulaEditor.
 */
namespace FarPoint.Win.Spread;

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using FarPoint.Win.Spread.Accessibility;
using FarPoint.Win.Spread.Design;
using FarPoint.Win.Spread.Model;
using GrapeCity.Spreadsheet;
using RectangleF = System.Drawing.RectangleF;

public partial class SpreadView
{
    void PaintActiveCellFocus(Graphics g, SheetView sheet, SegmentList rowHeaderModel,
      AxisBandList columnHeaderModel, SpanList2 span, bool fRowbar, bool fOver, Rectangle pixel, int paintStartRowIndex, int paintStartColumnIndex)
    {
      // The header models hold only the rows and columns visible in this pane, so an empty model
      // means there is nothing on screen to outline.
      if (sheet == null || rowHeaderModel == null || rowHeaderModel.Count == 0 || columnHeaderModel == null || columnHeaderModel.Count == 0 || HasSheetView())
        return;
      // Every exit after this point, including the early returns inside the pinned checks,
      // restores this state so the clip set here does not leak to later painting.
      GraphicsState state = g.Save();

      if (!IsTouchStatus)
        g.SetClip(Rectangle.Empty, CombineMode.Replace);

      int activeRow = sheet.ActiveRowIndex;
      int activeCol = sheet.ActiveColumnIndex;
      // An unset active index (-1) is treated as the first row or column, so the lookups below
      // still have a real index to match.
      if (activeRow == -1)
        activeRow = 0;
      if (activeCol == -1)
        activeCol = 0;
      Rectangle _pixel = pixel;
      // Growing the clip by 2 pixels on each side leaves room for the outline, which is drawn
      // slightly outside the cell bounds by the grid-line offsets below.
      _pixel.Inflate(2, 2);


      if (IsTouchStatus)
        g.SetClip(_pixel, CombineMode.Intersect);
      else
        g.SetClip(_pixel, CombineMode.Replace);

      // Only the view returned as the active workbook draws focus, so a second view of the same
      // data does not show a competing outline.
      if ((fRowbar || fOver) && (GetActiveWorkbook() == this))
      {

        // row
        int[] r = sheet.GetPinnedAxisIndexes(true);

        bool bRowPinned = IsIndexPinned(activeRow, r);
        // The -1 pane holds pinned and frozen rows. A pinned row is outlined only there, and an
        // ordinary row at or past FrozenRowCount only in a scrolling pane, so each pane paints the
        // outline once.
        if ((bRowPinned && paintStartRowIndex != -1) || (!bRowPinned && activeRow >= sheet.FrozenRowCount && paintStartRowIndex == -1))
        {
          g.Restore(state);
          return;
        }

        // column
        int[] c = sheet.GetPinnedAxisIndexes(false);

        bool bColumnPinned = IsIndexPinned(activeCol, c);
        // Same rule as for rows: the outline is drawn only in the column pane that actually shows
        // the active column.
        if ((bColumnPinned && paintStartColumnIndex != -1) || (!bColumnPinned && activeCol >= sheet.FrozenColumnCount && paintStartColumnIndex == -1))
        {
          g.Restore(state);
          return;
        }

        if (fOver)
          PaintRowFocusIndicators(g, sheet, rowHeaderModel, columnHeaderModel, span);
        else
        {
          int extendColLeft = 0;
          int extendRowTop = 0;
          int extendColWidth = 0;
          int extendRowHeight = 0;
          SheetSegment rowheader = null;
          AxisBand columnheader = null;
          CellSpan _pixel2 = null;
          int hGridLineWidth = sheet.HorizontalGridLine.Width;
          int vGridLineWidth = sheet.VerticalGridLine.Width;

          // Horizontal offset that moves the outline onto the grid line. RTL starts at 1 because
          // the edges mirror. With a flat line of width 2, LTR gives 0 - 1 = -1 and RTL gives 1 +
          // 1 = 2. Width 1 adds nothing because 1 / 2 is 0 in integer division.
          int extendChange = (IsLeftToRight()) ? 0 : 1;
          int extendRowChange = 0;
          if (sheet.VerticalGridLine.Type == GridLineType.Flat)
          {
            if (IsLeftToRight())
              extendChange -= vGridLineWidth / 2;
            else
              extendChange += vGridLineWidth / 2;
          }
          else if (sheet.VerticalGridLine.Type == GridLineType.Lowered)
            extendChange += vGridLineWidth / 4;
          else if (sheet.VerticalGridLine.Type == GridLineType.Raised)
            extendChange -= vGridLineWidth / 4;
          // Vertical offset on the same scheme: flat lines pull up by half the width, lowered
          // lines push down a quarter and raised lines pull up a quarter. For example, a lowered
          // line of width 4 gives +1.
          if (sheet.HorizontalGridLine.Type == GridLineType.Flat)
            extendRowChange -= hGridLineWidth / 2;
          else if (sheet.HorizontalGridLine.Type == GridLineType.Lowered)
            extendRowChange += hGridLineWidth / 4;
          else if (sheet.HorizontalGridLine.Type == GridLineType.Raised)
            extendRowChange -= hGridLineWidth / 4;

          // Linear search for the visible segment of the active row. The result stays null when
          // that row is scrolled out of this pane, which selects the fallback path further down.
          if (rowHeaderModel != null)
          {
            for (int i = 0; i < rowHeaderModel.Count; i++)
            {
              if (rowHeaderModel[i].Index == activeRow)
              {
                rowheader = rowHeaderModel[i];
                break;
              }
            }
          }
          if (columnHeaderModel != null)
          {
            for (int i = 0; i < columnHeaderModel.Count; i++)
            {
              if (columnHeaderModel[i].Index == activeCol)
              {
                columnheader = columnHeaderModel[i];
                break;
              }
            }
          }

          bool bPaintOvr = false;
          if (!fRowbar && fOver)
          {
            if (rowheader != null && columnHeaderModel != null)
            {
              extendRowTop = rowheader.Origin;
              extendRowHeight = rowheader.Size;
              for (int i = 0; i < columnHeaderModel.Count; i++)
              {
                extendColWidth += columnHeaderModel[i].Size;
              }
              if (IsRightToLeft())
                extendColLeft = columnHeaderModel[columnHeaderModel.Count - 1].Start;
              else
                extendColLeft = columnHeaderModel[0].Start;
            }
          }
          else
          {
            // A span found for the active cell replaces the single-cell rectangle, except for Kind
            // 1 or 2, where bPaintOvr is cleared and the plain row and column sizes are used
            // instead.
            if (span != null)
              _pixel2 = span.FindFirstSpan(activeRow, activeCol);
            bPaintOvr = true;

            if (_pixel2 != null)
            {
              if ((_pixel2.Kind == 2) || (_pixel2.Kind == 1))
              {
                bPaintOvr = false;
              }
            }

            if (_pixel2 != null && bPaintOvr)
            {
              extendColLeft = _pixel2.Left;
              extendRowTop = _pixel2.Top;
              extendColWidth = _pixel2.Width;
              extendRowHeight = _pixel2.Height;
            }
            else if (rowheader != null && columnheader != null)
            {
              extendColLeft = columnheader.Start;
              extendRowTop = rowheader.Origin;
              extendColWidth = columnheader.Size;
              extendRowHeight = rowheader.Size;
            }
          }
          // Nothing is painted when either size is still zero, which happens when neither a span
          // nor both header entries were found.
          if (extendColWidth > 0 && extendRowHeight > 0)
          {
            Rectangle pOver = new Rectangle(extendColLeft + extendChange, extendRowTop + extendRowChange, extendColWidth, extendRowHeight);
            bool bUp = true;
            bool bDown = true;
            bool bLeft = true;
            bool bRight = true;
            // For a span that is only partly visible, each edge is drawn only if the span ends
            // inside the pane. For example, a span over rows 3 to 8 with visible rows 5 to 20
            // gives bUp false, so no top edge is drawn at the clipped boundary.
            if ((fRowbar && bPaintOvr) && (_pixel2 != null))
            {
              int topHeadIndex = (columnHeaderModel != null && columnHeaderModel.Count > 0) ? columnHeaderModel[0].Index : 0;
              int endHeadIndex = (columnHeaderModel != null && columnHeaderModel.Count > 0) ? columnHeaderModel[columnHeaderModel.Count - 1].Index : 0;
              int topCell = (rowHeaderModel != null && rowHeaderModel.Count > 0) ? rowHeaderModel[0].Index : 0;
              int endCell = (rowHeaderModel != null && rowHeaderModel.Count > 0) ? rowHeaderModel[rowHeaderModel.Count - 1].Index : 0;

              int startRow = _pixel2.StartRow;
              int startCol = _pixel2.StartColumn;
              int endRow = startRow + _pixel2.RowCount - 1;
              int endCol = startCol + _pixel2.ColumnCount - 1;
              // A span can be recorded past the sheet's last row or column, so its end is clamped
              // before it is compared with the visible range.
              endRow = Math.Min(sheet.RowCount - 1, endRow);
              endCol = Math.Min(sheet.ColumnCount - 1, endCol);
              bUp = (startRow >= topCell);
              bDown = (endRow <= endCell);
              bool isRTL = IsRightToLeft();
              bRight = ((endCol <= endHeadIndex) && !(endCol < topHeadIndex));
              bLeft = ((startCol >= topHeadIndex) && !(startCol > endHeadIndex));

              // In right-to-left layout the first visible column is on the right, so the computed
              // left and right edge flags swap sides.
              if (isRTL)
              {
                bool temp = bRight;
                bRight = bLeft;
                bLeft = temp;
              }
              // The span rectangle is cut to the pane's pixel bounds so the outline does not
              // extend into neighbouring panes.
              pOver.Intersect(pixel);
            }
            // When the pane starts at column 0, the first branch is used, and each drawing call
            // passes its own four edge flags.
            if (columnHeaderModel != null && columnHeaderModel.Count > 0 && columnHeaderModel[0].Index == 0)
            {
              if (fOver && !fRowbar)
              {
                if (IsRightToLeft())
                  FocusRenderer.Paint(g, extendColLeft + extendChange, extendRowTop + extendRowChange, extendColWidth, extendRowHeight, false, true, true, true);
                else
                  FocusRenderer.Paint(g, extendColLeft + extendChange, extendRowTop + extendRowChange, extendColWidth, extendRowHeight, true, true, false, true);
              }
              else if (fRowbar && bPaintOvr && (_pixel2 != null))
              {
                FocusRenderer.Paint(g, pOver.X, pOver.Y, pOver.Width, pOver.Height, bLeft, bUp, bRight, bDown);
              }
              else
              {
                FocusRenderer.Paint(g, extendColLeft + extendChange, extendRowTop + extendRowChange, extendColWidth, extendRowHeight, true, true, true, true);
              }
            }
            else
            {
              if (fOver && !fRowbar)
                FocusRenderer.Paint(g, extendColLeft + extendChange, extendRowTop + extendRowChange, extendColWidth, extendRowHeight, false, true, false, true);
              else if (fRowbar && bPaintOvr && (_pixel2 != null))
                FocusRenderer.Paint(g, pOver.X, pOver.Y, pOver.Width, pOver.Height, bLeft, bUp, bRight, bDown);
              else
                FocusRenderer.Paint(g, extendColLeft + extendChange, extendRowTop + extendRowChange, extendColWidth, extendRowHeight, true, true, true, true);
            }
          }
          // Fallback for an active cell whose own row or column segment is not in the header
          // models. The rectangle is rebuilt from the nearest visible neighbouring row and column,
          // and rowAxisModel, columnAxisModel and spanModel must all be set for this to run.
          if ((rowheader == null && _pixel2 == null) || (((columnheader == null && _pixel2 == null) && fRowbar) || (fOver && rowheader == null)))
          {
            if (rowAxisModel != null && columnAxisModel != null && spanModel != null)
            {
              SheetSegment _pixel3 = null;
              SheetSegment _pixel4 = null;
              AxisBand _pixel5 = null;
              AxisBand _pixel6 = null;
              // The span containing the active cell, if any. It decides how far the forward
              // neighbour search must skip and how large the rebuilt rectangle is.
              CellRange _pixel7 = spanModel.Find(activeRow, activeCol);
              int rowbackward = 1;
              if (activeRow >= 1)
              {
                // This loop has no body. It only counts back over rows of zero size or hidden
                // rows. For example, with activeRow 5, row 4 hidden and row 3 visible, rowbackward
                // ends at 2 and the segment of row 3 is looked up.
                for (; activeRow >= rowbackward && (rowAxisModel.GetSize(activeRow - rowbackward) == 0 || !sheet.GetRowVisible(activeRow - rowbackward)); rowbackward++)
                {
                }
                if (rowHeaderModel != null && rowHeaderModel.Count > 0 && rowHeaderModel[rowHeaderModel.Count - 1].Index >= activeRow)
                {
                  for (int i = 0; i < rowHeaderModel.Count; i++)
                  {
                    if (rowHeaderModel[i].Index == (activeRow - rowbackward))
                    {
                      _pixel3 = rowHeaderModel[i];
                      break;
                    }
                  }
                }
              }
              else
                _pixel3 = null;
              rowbackward = 1;
              // Forward counterpart, bounded by RowCount so it cannot step past the last row when
              // every following row is hidden.
              for (; (activeRow + rowbackward) < sheet.RowCount && (rowAxisModel.GetSize(activeRow + rowbackward) == 0 || !sheet.GetRowVisible(activeRow + rowbackward)); rowbackward++)
              {
              }
              // If the next visible row still lies inside the active span, the step is increased
              // by one for each visible row within an iteration count limited by the span and the
              // pane's last row, so the neighbour searched for lies beyond the span.
              if (_pixel7 != null && ((activeRow + rowbackward) <= ((_pixel7.Row + _pixel7.RowCount) - 1)))
              {
                int topCell = rowHeaderModel[0].Index;
                int backward = Math.Max(0, topCell - 1);
                int endCell = rowHeaderModel[rowHeaderModel.Count - 1].Index;
                int forward = _pixel7.Row + _pixel7.RowCount - activeRow - rowbackward;
                forward = Math.Min(forward, endCell + 1);
                for (int i = backward; i < forward; i++)
                {
                  if (sheet.GetRowVisible(activeRow + rowbackward))
                  {
                    rowbackward++;
                  }
                }
              }

              if (rowHeaderModel != null && rowHeaderModel.Count > 0 && rowHeaderModel[0].Index <= activeRow)
              {
                for (int i = 0; i < rowHeaderModel.Count; i++)
                {
                  if (rowHeaderModel[i].Index == (activeRow + rowbackward))
                  {
                    _pixel4 = rowHeaderModel[i];
                    break;
                  }
                }
              }
              // rowbackward is reused as the column step for the column neighbour searches, which
              // mirror the row logic with GetColumnVisible and columnAxisModel.
              rowbackward = 1;
              if (activeCol >= 1)
              {
                for (; activeCol >= rowbackward && (columnAxisModel.GetSize(activeCol - rowbackward) == 0 || !sheet.GetColumnVisible(activeCol - rowbackward)); rowbackward++)
                {
                }
                if (columnHeaderModel != null && columnHeaderModel.Count > 0 && columnHeaderModel[columnHeaderModel.Count - 1].Index >= activeCol)
                {
                  for (int i = 0; i < columnHeaderModel.Count; i++)
                  {
                    if (columnHeaderModel[i].Index == (activeCol - rowbackward))
                    {
                      _pixel5 = columnHeaderModel[i];
                      break;
                    }
                  }
                }
              }
              else
                _pixel5 = null;
              rowbackward = 1;
              if (columnHeaderModel != null)
              {
                for (; (activeCol + rowbackward) < sheet.ColumnCount && (columnAxisModel.GetSize(activeCol + rowbackward) == 0 || !sheet.GetColumnVisible(activeCol + rowbackward)); rowbackward++)
                {
                }
                if (_pixel7 != null && ((activeCol + rowbackward) <= ((_pixel7.Column + _pixel7.ColumnCount) - 1)))
                {
                  int topCell = columnHeaderModel[0].Index;
                  int endCell = columnHeaderModel[columnHeaderModel.Count - 1].Index;
                  int backward = Math.Max(0, topCell - 1);
                  int forward = _pixel7.Column + _pixel7.ColumnCount - activeCol - rowbackward;
                  forward = Math.Min(forward, endCell + 1);
                  for (int i = backward; i < forward; i++)
                  {
                    if (sheet.GetColumnVisible(activeCol + rowbackward))
                    {
                      rowbackward++;
                    }
                  }
                }
                if (columnHeaderModel != null && columnHeaderModel.Count > 0 && columnHeaderModel[0].Index <= activeCol)
                {
                  for (int i = 0; i < columnHeaderModel.Count; i++)
                  {
                    if (columnHeaderModel[i].Index == (activeCol + rowbackward))
                    {
                      _pixel6 = columnHeaderModel[i];
                      break;
                    }
                  }
                }
              }
              // -1 marks an unset top or left. The final check paints only when both were set from
              // a neighbour and both sizes are positive.
              int tap = -1;
              int leftp = -1;
              int width = 0;
              int height = 0;
              if (!fRowbar && fOver)
              {
                if (_pixel3 != null && columnHeaderModel != null)
                {
                  height = rowAxisModel.GetVisible(activeRow) ? DoubleMath.CeilToInt(rowAxisModel.GetSize(activeRow) * ScaleDimensionX) : 0;
                  for (int i = 0; i < columnHeaderModel.Count; i++)
                  {
                    width += columnHeaderModel[i].Size;
                  }
                  tap = _pixel3.Origin + _pixel3.Size;
                  if (IsRightToLeft())
                    leftp = columnHeaderModel[columnHeaderModel.Count - 1].Start;
                  else
                    leftp = columnHeaderModel[0].Start;
                }
                if (_pixel4 != null && columnHeaderModel != null)
                {
                  height = rowAxisModel.GetVisible(activeRow) ? DoubleMath.CeilToInt(rowAxisModel.GetSize(activeRow) * ScaleDimensionX) : 0;
                  for (int i = 0; i < columnHeaderModel.Count; i++)
                  {
                    width += columnHeaderModel[i].Size;
                  }
                  tap = _pixel4.Origin - _pixel4.Size;
                  if (IsRightToLeft())
                    leftp = columnHeaderModel[columnHeaderModel.Count - 1].Start;
                  else
                    leftp = columnHeaderModel[0].Start;
                }
              }
              else
              {
                // Size of the active cell from the axis models. Hidden rows and columns count as
                // 0, and a span adds its remaining columns and rows, either through GetRangeSize
                // when the axis supports the optimized path or one at a time otherwise.
                width = sheet.GetColumnVisible(activeCol) ? DoubleMath.CeilToInt(columnAxisModel.GetSize(activeCol) * ScaleDimensionX) : 0;
                height = sheet.GetRowVisible(activeRow) ? DoubleMath.CeilToInt(rowAxisModel.GetSize(activeRow) * ScaleDimensionX) : 0;
                if (_pixel7 != null)
                {
                  if (sheet.IsOptimizedAxisSupported(columnAxisModel))
                  {
                    width += sheet.GetRangeSize(activeCol + 1, Math.Min(activeCol + _pixel7.ColumnCount, sheet.ColumnCount), ZoomFactor, columnAxisModel, -1, -1, 0);
                  }
                  else
                  {
                    for (int i = 1; i < _pixel7.ColumnCount; i++)
                    {
                      width += sheet.GetColumnVisible(activeCol + i) ? DoubleMath.CeilToInt(columnAxisModel.GetSize(activeCol + i) * ZoomFactor) : 0;
                    }
                  }
                  if (sheet.CanOptimizeRowAxis(rowAxisModel))
                  {
                    height += sheet.GetRangeSize(activeRow + 1, Math.Min(activeRow + _pixel7.RowCount, sheet.RowCount), ZoomFactor, rowAxisModel, -1, -1, 0);
                  }
                  else
                  {
                    for (int i = 1; i < _pixel7.RowCount; i++)
                    {
                      height += sheet.GetRowVisible(activeRow + i) ? DoubleMath.CeilToInt(rowAxisModel.GetSize(activeRow + i) * ZoomFactor) : 0;
                    }
                  }
                }

                // The position is derived from the neighbours: the top is the bottom of the
                // previous row or the origin of the next row minus the height, and the left
                // follows the previous or next column in the same way. Later assignments override
                // earlier ones, so a found next row wins. For example, a previous row with Origin
                // 40 and Size 20 gives tap 60.
                if ((_pixel3 != null && (_pixel5 != null || _pixel6 != null)) || _pixel4 != null && (_pixel5 != null || _pixel6 != null))
                {
                  if (_pixel3 != null && _pixel5 != null)
                  {
                    if (this.IsLeftToRight())
                      leftp = _pixel5.Start + _pixel5.Size;
                    else
                      leftp = _pixel5.Start - width;
                    tap = _pixel3.Origin + _pixel3.Size;
                  }
                  if (_pixel3 != null && _pixel6 != null)
                  {
                    if (this.IsLeftToRight())
                      leftp = _pixel6.Start - width;
                    else
                      leftp = _pixel6.Start + _pixel6.Size;
                    tap = _pixel3.Origin + _pixel3.Size;
                  }
                  if (_pixel4 != null && _pixel5 != null)
                  {
                    tap = _pixel4.Origin - height;
                    if (this.IsLeftToRight())
                      leftp = _pixel5.Start + _pixel5.Size;
                    else
                      leftp = _pixel5.Start - width;
                  }
                  if (_pixel4 != null && _pixel6 != null)
                  {
                    tap = _pixel4.Origin - height;
                    if (this.IsLeftToRight())
                      leftp = _pixel6.Start - width;
                    else
                      leftp = _pixel6.Start + _pixel6.Size;
                  }
                }
              }
              if (leftp != -1 && tap != -1 && width > 0 && height > 0)
              {
                FocusRenderer.Paint(g, leftp + extendChange, tap + extendRowChange, width, height, true, true, true, true);
              }

            }
          }
        }
      }

      g.Restore(state);
    }

    /// <summary>
    /// Only groups whose exact runtime type is ExcelSparklineGroup are handled, because the check
    /// compares GetType, so derived group types are not matched.
    /// </summary>
    void PaintSparkline(Graphics g, SheetView sheet, int row, int column, int paintStartRowIndex, int paintStartColumnIndex)
    {
      if (sheet.SparklineContainer == null || HasSheetView())
        return;
      ISparklineGroup group;
      ISparkline spline;

      if (sheet.TryGetSparklineModel(row, column, out group, out spline) && group != null && group.GetType() == typeof(ExcelSparklineGroup))
      {
        var totalRect = GetRowHeaderPane(true);
        SegmentList rowHeaderModel = GetRowPane(paintStartRowIndex, true);
        AxisBandList columnHeaderModel = GetColumnPane(paintStartColumnIndex, true);
        // Without visible rows and columns this pane has no cell area to test sparkline ranges
        // against.
        if (rowHeaderModel == null || rowHeaderModel.Count == 0 || columnHeaderModel == null || columnHeaderModel.Count == 0)
          return;
        int startHeaderIndex = (columnHeaderModel != null && columnHeaderModel.Count > 0) ? columnHeaderModel[0].Index : 0;
        int endHeaderIndex = (columnHeaderModel != null && columnHeaderModel.Count > 0) ? columnHeaderModel[columnHeaderModel.Count - 1].Index : 0;
        int startCell = (rowHeaderModel != null && rowHeaderModel.Count > 0) ? rowHeaderModel[0].Index : 0;
        int endCell = (rowHeaderModel != null && rowHeaderModel.Count > 0) ? rowHeaderModel[rowHeaderModel.Count - 1].Index : 0;

        // The range is widened one visible row or column past the pane edge next to frozen areas,
        // so ranges that reach in from outside the pane still intersect it. The pre-decrement
        // makes the backward search start before the first shown index.
        if (paintStartColumnIndex == 0 && startHeaderIndex > 0)
          startHeaderIndex = FindVisibleColumnBackward(--startHeaderIndex, false, false);
        if (paintStartRowIndex == 0 && startCell > 0)
          startCell = FindVisibleRowBackward(--startCell, false);
        if (paintStartRowIndex == -1 && sheet.FrozenRowCount > 0 && endCell < sheet.RowCount - 1)
          endCell = FindVisibleRowForward(++endCell, false);
        if (paintStartColumnIndex == -1 && sheet.FrozenColumnCount > 0 && endHeaderIndex < sheet.ColumnCount - 1)
          endHeaderIndex = GetVisibleColumnIndex(++endHeaderIndex, false, false);

        // CellRange takes start row, start column and counts. For example, visible rows 2 to 10
        // give a row count of 10 - 2 + 1 = 9.
        var activeCell = new CellRange(startCell, startHeaderIndex, endCell - startCell + 1, endHeaderIndex - startHeaderIndex + 1);
        var locationList = ExpandToViewRanges(((ExcelSparklineGroup)group).GetCellRangeCopies(), sheet);
        PaintSparklineGroupRanges(g, activeCell, sheet, paintStartRowIndex, paintStartColumnIndex, true, locationList.ToArray());
      }
    }

    /// <summary>
    /// Converts model-coordinate ranges to view coordinates. The work is done only when either axis
    /// state's p_f is positive; otherwise the same list instance is returned unchanged.
    /// </summary>
    internal List<CellRange> ExpandToViewRanges(List<CellRange> locationList, SheetView sheet)
    {
      var uniqueLocations = new CellRangeList();
      if (sheet.rowAxisState.p_f > 0 || sheet.columnAxisState.p_f > 0)
      {
        foreach (var rangeBase in locationList)
        {
          // A -1 row or column means the whole axis. Such a range starts at 0 and spans RowCount
          // or ColumnCount, so a full-column range expands to every row in the sheet.
          var row = rangeBase.Row != -1 ? rangeBase.Row : 0;
          var col = rangeBase.Column != -1 ? rangeBase.Column : 0;

          var rowCount = rangeBase.Row != -1 && rangeBase.RowCount != -1 ? rangeBase.RowCount : sheet.RowCount;
          var columnCount = rangeBase.Column != -1 && rangeBase.ColumnCount != -1 ? rangeBase.ColumnCount : sheet.ColumnCount;
          for (int i = row; i < row + rowCount; i++)
          {
            for (int j = col; j < col + columnCount; j++)
            {
              // Each model cell is mapped on its own, because neighbouring model cells need not be
              // neighbours in view order. AddSorted followed by Consolidate merges the single
              // cells back into as few ranges as possible, at a cost that grows with the number of
              // cells.
              uniqueLocations.AddSorted(new CellRange(sheet.GetViewRowFromModelRow(i), sheet.GetViewColumnFromModelColumn(j), 1, 1));
            }
          }
        }
        return uniqueLocations.Consolidate();
      }
      return locationList;
    }
    void PaintSparklineGroupRanges(Graphics g, CellRange activeCell, SheetView sheet, int paintStartRowIndex, int paintStartColumnIndex, bool focused, CellRange[] locationList)
    {
      // The control's skin renderer is used when present, otherwise the default skin's. With
      // neither there is nothing to draw.
      var renderer = Owner.Skin?.SparklineGroupRenderer ?? Owner.DefaultSkin.SparklineGroupRenderer;
      if (renderer != null)
      {
        var layout = sheet.Worksheet.p_i;

        foreach (var location in locationList)
        {
          var cellCurrent = location;
          // A location that overlaps a merged cell is widened to the whole merged area, so the
          // outline surrounds the merge instead of one cell inside it.
          var mergeRange = layout.FindOverlapMergedCell(location.Row, location.Column, location.Row2, location.Column2);
          if (!mergeRange.IsEmpty())
          {
            cellCurrent = new CellRange(mergeRange);
          }


          // Drawing happens only for locations that have a non-empty rectangle in this pane and
          // intersect the pane's widened visible range from PaintSparkline.
          if (!GetRangeRectangle(cellCurrent, paintStartRowIndex, paintStartColumnIndex, true, true).IsEmpty && cellCurrent.Intersects(activeCell))
          {
            // The state is saved and restored around each location, so every location starts
            // drawing from the same graphics settings.
            var state = g.Save();
            DrawFocusIndicator(g, paintStartRowIndex, paintStartColumnIndex, cellCurrent, renderer, out var startRow, out var startCol, out var endRow, out var endCol, true, false);
            g.Restore(state);
          }
        }
      }
    }
    /// <summary>
    /// Draws the focus strip across the active row as one outline piece per visible column. The
    /// caller has already rejected empty header models, which the index-0 fallbacks below depend
    /// on.
    /// </summary>
    void PaintRowFocusIndicators(Graphics g, SheetView sheet, SegmentList rowHeaderModel,
      AxisBandList columnHeaderModel, SpanList2 span)
    {
      var renderer = FocusRenderer;
      int activeRow = sheet.ActiveRowIndex;
      int activeColumn = sheet.ActiveColumnIndex;
      if (activeRow == -1)
        activeRow = rowHeaderModel[0].Index;
      if (activeColumn == -1)
        activeColumn = columnHeaderModel[0].Index;

      SheetSegment _pixel3 = null;
      AxisBand rheader;
      CellSpan celltype;

      // Searching backward from ColumnCount gives the last visible column. Only the piece in that
      // column gets its right edge, and only the piece at MinColumnIndex gets its left edge, so
      // the pieces join into one rectangle.
      int endHeaderIndex = FindVisibleColumnBackward(sheet.ColumnCount, false, false);
      int horizontalGridLineWidth = sheet.HorizontalGridLine.Width;
      int verticalGridLineWidth = sheet.VerticalGridLine.Width;
      // Same grid-line offsets as in PaintActiveCellFocus: change for the horizontal position and
      // row for the vertical position.
      int change = (!IsLeftToRight()) ? 1 : 0;
      int row = 0;

      if (sheet.VerticalGridLine.Type == GridLineType.Flat)
      {
        if (IsLeftToRight())
          change -= verticalGridLineWidth / 2;
        else
          change += verticalGridLineWidth / 2;
      }
      else if (sheet.VerticalGridLine.Type == GridLineType.Lowered)
        change += verticalGridLineWidth / 4;
      else if (sheet.VerticalGridLine.Type == GridLineType.Raised)
        change -= verticalGridLineWidth / 4;

      if (sheet.HorizontalGridLine.Type == GridLineType.Flat)
        row -= horizontalGridLineWidth / 2;
      else if (sheet.HorizontalGridLine.Type == GridLineType.Lowered)
        row += horizontalGridLineWidth / 4;
      else if (sheet.HorizontalGridLine.Type == GridLineType.Raised)
        row -= horizontalGridLineWidth / 4;

      if (rowHeaderModel != null)
      {
        for (int i = 0; i < rowHeaderModel.Count; i++)
        {
          if (rowHeaderModel[i].Index == activeRow)
          {
            _pixel3 = rowHeaderModel[i];
            break;
          }
        }
      }

      for (int i = 0; i < columnHeaderModel.Count; i++)
      {
        rheader = columnHeaderModel[i];
        // A spanning cell in a column uses the span's top and height, but only when the span
        // starts on the active row. Otherwise the row's own segment is used, if it is visible.
        celltype = span.FindFirstSpan(activeRow, rheader.Index);
        if (IsLeftToRight())
        {
          if (celltype != null && !ShouldStartSelectionDrag(celltype))
          {
            if (celltype.Row == activeRow)
              renderer.Paint(g, rheader.Start + change, celltype.Top + row, rheader.Size, celltype.Height, (rheader.Index == MinColumnIndex), true, (rheader.Index == endHeaderIndex), true);
          }
          else if (_pixel3 != null)
          {
            renderer.Paint(g, rheader.Start + change, _pixel3.Origin + row, rheader.Size, _pixel3.Size, (rheader.Index == MinColumnIndex), true, (rheader.Index == endHeaderIndex), true);
          }
        }
        else
        {
          // Right to left, the edge flags swap, so the outer edges land at the last visible column
          // on the left and at MinColumnIndex on the right.
          if (celltype != null && !ShouldStartSelectionDrag(celltype))
          {
            if (celltype.Row == activeRow)
              renderer.Paint(g, rheader.Start + change, celltype.Top + row, rheader.Size, celltype.Height, (rheader.Index == endHeaderIndex), true, (rheader.Index == MinColumnIndex), true);
          }
          else if (_pixel3 != null)
          {
            renderer.Paint(g, rheader.Start + change, _pixel3.Origin + row, rheader.Size, _pixel3.Size, (rheader.Index == endHeaderIndex), true, (rheader.Index == MinColumnIndex), true);
          }
        }
      }
    }

    /// <summary>
    /// True while a formula is being edited, while isDragging2 is set, or while a range selection
    /// is active.
    /// </summary>
    internal bool IsFormulaHolding { get { return (this.isFormulaActive || this.isDragging2 || hasActiveRangeSelection); } }

    internal bool IsFormulaAttached { get { return formulaTextBox != null; } }
    /// <summary>
    /// Rebinds the formula text box to the current selection. It returns without changes when no
    /// box is attached, a layout is pending, touch focus is held or the shape renderer's p_l flag
    /// is set.
    /// </summary>
    internal void RefreshFormulaTextBox(bool forceAttach = false)
    {
      if (formulaTextBox == null || spreadControl.isLayoutPending || spreadControl.hasTouchFocus || spreadControl._shapeRenderer.p_l)
        return;

      SheetView sheet = GetSheetView();
      if (sheet == null)
      {
        formulaTextBox.ReadOnly = true;
        return;
      }

      var drawing = sheet.Worksheet.Drawing;
      bool enhancedShapeFeatureActive = spreadControl.Features.EnhancedShapeEngine && drawing.IsAvailable();

      // A selected drawing object takes priority over the active cell, but only when the enhanced
      // shape engine is enabled and the drawing layer is available.
      if (enhancedShapeFeatureActive && drawing.ContainsSelectedDrawingObjects)
      {
        // During a cell or corner drag the box is cleared and left editable instead of showing a
        // shape's text.
        if (IsCellDragging || IsCornerDragging)
        {
          formulaTextBox.ReadOnly = false;
          this.FormulaTextBox.SetTextInternal("", false, true);
        }
        else
        {
          if (drawing.SelectedDrawingObjectCount == 1)
          {
            GrapeCity.Spreadsheet.Drawing.Shape current = sheet.Worksheet.Drawing.SelectedDrawingObjects[0];
            GrapeCity.Spreadsheet.Drawing.Shape[] childs = null;
            // Moves into composite shapes while they have a selected child. More than one selected
            // child sets current to null, which makes the box read-only and passes null on, so the
            // text becomes empty.
            while (current is GrapeCity.Spreadsheet.Drawing.ICompositeShape parentShape
              && parentShape.ContainsSelectedChild())
            {
              childs = parentShape.GetSelectedChilds();
              if (childs.Length == 1)
                current = childs[0];
              else
                current = null;
            }
            formulaTextBox.ReadOnly = (current == null || !current.IsSupportedFormula());
            SetFormulaSource(current, forceAttach);
          }
          else
          {
            formulaTextBox.ReadOnly = false;
            // With several top-level objects selected, the single placeholder object is attached,
            // so repeated refreshes keep matching attachedObject.
            SetFormulaSource(SelectedShapePlaceholder, forceAttach);
          }
        }
        return;
      }

      // With no active cell the box is cleared and made read-only, and attachedObject is cleared
      // so a later shape or cell binding is not skipped as unchanged.
      if (sheet.ActiveCell == null)
      {
        formulaTextBox.SetTextInternal(string.Empty, false, true);
        formulaTextBox.ReadOnly = true;
        attachedObject = null;
        return;
      }

      // set if this spreadsheet is readonly, so readonly formula textbox overall
      formulaTextBox.ReadOnly = IsActiveCellLocked(sheet) || !IsActiveCellEditable(sheet);

      // attach formula textbox to activecell
      UpdateFormulaEditor(sheet.GetModelRowFromViewRow(sheet.ActiveRowIndex),
          sheet.GetModelColumnFromViewColumn(sheet.ActiveColumnIndex), true);

    }

    /// <summary>
    /// Returns false when there is no active cell. A cell outside a pivot table is editable, and a
    /// pivot cell is editable only when PivotTableHelper allows it.
    /// </summary>
    private bool IsActiveCellEditable(SheetView s)
    {
      var worksheet = s.Worksheet;
      var cell = worksheet.ActiveCell;
      if (cell != null)
      {
        var pivotCell = cell.PivotCell;
        if (pivotCell == null)
          return true;
        if (GrapeCity.Spreadsheet.PivotTables.PivotTableHelper.IsEditable(pivotCell))
        {
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// Shows the formula text of a shape, and returns early when the same object is already
    /// attached unless forceAttach is set. Null and objects of other types fall to the default case
    /// and show empty text.
    /// </summary>
    internal void SetFormulaSource(object shape, bool forceAttach)
    {
      if (!forceAttach && attachedObject == shape) return;

      string result;
      switch (shape)
      {
        // Control shapes are matched ahead of the general Shape case. Those that support a linked
        // cell show it as a formula, so a linked cell of B2 shows as =B2, and an empty link stays
        // empty rather than a lone =.
        case GrapeCity.Spreadsheet.FormControls.ControlShape controlShape:
          if (!controlShape.Control.IsLinkedCellSupported())
          {
            result = GetShapeFormula((GrapeCity.Spreadsheet.Drawing.IShape)shape);
          }
          else
          {
            result = ((GrapeCity.Spreadsheet.Drawing.IShapeBase)controlShape).ControlFormat.LinkedCell;
            if (!string.IsNullOrEmpty(result))
            {
              result = "=" + result;
            }
          }
          break;
        case GrapeCity.Spreadsheet.Drawing.Shape winControlShape:
          // OLE objects show no formula text.
          if (winControlShape.Type == GrapeCity.Spreadsheet.Drawing.ShapeType.OleObject)
          {
            result = "";
          }
          else
          {
            result = GetShapeFormula((GrapeCity.Spreadsheet.Drawing.IShape)shape);
          }
          break;
        default:
          result = "";
          break;
      }

      // reset formula textbox
      formulaRowIndex = -1;
      formulaColumnIndex = -1;
      // Recording the object makes the next call with the same shape return at the first check,
      // and the -1 row and column mark that no cell is bound to the box.
      attachedObject = shape;
      FormulaTextBox.SetTextInternal(result, false, true);
      SetFormulaTextColor(System.Drawing.Color.Black);
    }

    /// <summary>
    /// Adds the leading = to a shape formula, so SUM(A1) becomes =SUM(A1). A null or empty formula
    /// becomes an empty string, never a lone =.
    /// </summary>
    private string GetShapeFormula(GrapeCity.Spreadsheet.Drawing.IShape shape)
    {
      string result = shape.Formula;

      if (!string.IsNullOrEmpty(result))
      {
        result = "=" + result;
      }
      else
      {
        result = "";
      }

      return result;
    }

    /// <summary>
    /// Passes false as the third argument, where RefreshFormulaTextBox passes true for the active
    /// cell.
    /// </summary>
    private void RefreshFormulaForCell(int row, int col)
    {
      UpdateFormulaEditor(row, col, false);
    }
}
