/*
 * Translates horizontal and vertical scroll-bar events into viewport moves for a spread view.
 * OnScrollBarScroll is the entry point for horizontal bars. It passes chart sheets to
 * ScrollViewportWithLayout and handles sheets with horizontal child relations in whole-column
 * units. Every other sheet goes to OnHorizontalScroll, which works in pixels through
 * contentHorizonLayoutEngine. OnVerticalScroll does the same job for rows through
 * contentVerticalLayoutEngine. Most branches move the viewport first and then write the viewport's
 * real position back into e.NewValue, clamped to the bar's range, so the thumb follows where
 * scrolling actually landed. The ThumbTrack cases also build a scroll tip, using the lazily
 * created toolTip shared by both directions.
 */
using System;
using System.Runtime.Serialization;
using System.Windows.Forms;
using System.Drawing;
using GrapeCity.Spreadsheet;
using WorksheetType = GrapeCity.Spreadsheet.WorksheetType;

namespace FarPoint.Win.Spread
{
    public partial class SpreadView : ISerializable, IDisposable, IPageLayoutMetrics
    {
        /// <summary>
        /// Handles one horizontal scroll event for the viewport at index on sheets without
        /// horizontal child relations. Scroll values are pixel positions across all column content
        /// as measured by contentHorizonLayoutEngine. The Pixel and PixelEnhanced modes keep a
        /// partial offset inside the left column, while the other modes move by whole visible
        /// columns.
        /// </summary>
        private void OnHorizontalScroll(object sender, int index, ScrollEventArgs e)
        {
            // The gripper flag is cleared while scrolling and the saved value is put back at the
            // end of the method, so the viewport moves below don't paint the touch gripper.
            bool flag = touchSelectionGripperShouldBePainted;
            touchSelectionGripperShouldBePainted = false;
            if (IsTouchStatus)
            {
                GetActiveWorkbook().RefreshSelectionPaint();
            }

            SheetView sheetView = GetSheetView();
            int fnewColToScrollPixel = 0;
            // The stored left column is moved onto a visible column so that step counting below
            // never starts from a hidden column.
            int viewportLeftColumn = GetViewportLeftColumn(index);
            viewportLeftColumn = GetVisibleColumn(viewportLeftColumn, false, false);
            // Pixel offset of the viewport's left edge inside its left column; it is non-zero only
            // after a partial pixel scroll.
            int viewportLeftOffsetInViewport = GetViewportLeftOffset(index);
            int localPos;
            int left;

            // A direct cast, so any sender that is not an FpScrollBar throws here; the bar's
            // Minimum and Maximum are used to clamp the value written back to the thumb.
            FpScrollBar scrollbar = (FpScrollBar)sender;

            ScrollEventType scrollType = e.Type;

            switch (scrollType)
            {
                case ScrollEventType.First:
                    // Jumps straight to column 0, and e.NewValue is left as the bar supplied it.
                    SetViewportLeftColumn(index, 0, false);
                    break;
                case ScrollEventType.Last:
                    if (sheetView == null)
                    {
                        return;
                    }
                    else
                    {
                        // e.NewValue is a pixel position; FindIndexWithSize returns the column
                        // that contains it and puts the pixel remainder inside that column into
                        // left.
                        int height = contentHorizonLayoutEngine.FindIndexWithSize(e.NewValue, out left);
                        ScrollViewportRaw(index, height, left, true, true, false);
                    }
                    // Writes back the pixel where the viewport actually starts (the column's left
                    // edge plus its offset), because ScrollViewportRaw may settle somewhere other
                    // than the requested pixel.
                    e.NewValue = contentHorizonLayoutEngine.GetItemBounds(GetViewportLeftColumn(index)).Left + GetViewportLeftOffset(index);
                    break;
                case ScrollEventType.LargeDecrement:
                    if (horizontalScrollMode != HorizontalScrollMode.Pixel && horizontalScrollMode != HorizontalScrollMode.PixelEnhanced)
                    {
                        // Column modes page back: CountColumnsFromRight gives how many columns fit
                        // when counting leftward from the current left column, and the result is
                        // then moved onto a visible column.
                        SetViewportLeftColumn(index, FindPreviousVisibleColumn(viewportLeftColumn - CountColumnsFromRight(index, viewportLeftColumn), false, false), false);
                    }
                    else
                    {
                        // Pixel modes page back by one viewport width, floored at 0. For example,
                        // a left edge at 300 + 20 with a width of 250 gives pixel 70, which
                        // FindIndexWithSize turns into a column and an offset inside it.
                        int viewPortLeftColumn = contentHorizonLayoutEngine.GetItemBounds(viewportLeftColumn).Left + viewportLeftOffsetInViewport;
                        viewPortLeftColumn -= GetViewportWidth(index, true);
                        viewPortLeftColumn = Math.Max(viewPortLeftColumn, 0);
                        int viewPortLeft = contentHorizonLayoutEngine.FindIndexWithSize(viewPortLeftColumn, out left);
                        viewportLeftColumn = viewPortLeft;
                        if (!(horizontalScrollMode == HorizontalScrollMode.Pixel || horizontalScrollMode == HorizontalScrollMode.PixelEnhanced))
                        {
                            left = 0;
                        }
                        ScrollViewportRaw(index, viewportLeftColumn, left, false, true, false);
                    }
                    int ileft = contentHorizonLayoutEngine.GetItemBounds(GetViewportLeftColumn(index)).Left + GetViewportLeftOffset(index);
                    // Whatever the mode, the thumb is set from the viewport's real left pixel,
                    // kept within [Minimum, Maximum].
                    e.NewValue = ClampScrollValue(ileft, scrollbar.Maximum, scrollbar.Minimum);
                    break;
                case ScrollEventType.LargeIncrement:
                    if (horizontalScrollMode != HorizontalScrollMode.Pixel && horizontalScrollMode != HorizontalScrollMode.PixelEnhanced)
                    {
                        // Column modes page forward by the number of visible columns in the
                        // viewport, so the first column past the right edge becomes the new left
                        // column.
                        int newLeftCol = CountVisibleColumns(index, viewportLeftColumn);
                        SetViewportLeftColumn(index, GetVisibleColumn(viewportLeftColumn + newLeftCol, false, false), false);
                    }
                    else
                    {
                        // Pixel modes advance by one viewport width with no upper bound here; the
                        // value written back to the thumb is clamped afterwards.
                        int viewPortLeftColumn = contentHorizonLayoutEngine.GetItemBounds(viewportLeftColumn).Left + viewportLeftOffsetInViewport;
                        viewPortLeftColumn += GetViewportWidth(index, true);
                        viewportLeftColumn = contentHorizonLayoutEngine.FindIndexWithSize(viewPortLeftColumn, out left);
                        int height = contentHorizonLayoutEngine.FindIndexWithSize(viewPortLeftColumn, out left);
                        viewportLeftColumn = height;
                        ScrollViewportRaw(index, viewportLeftColumn, left, false, true, false);
                    }
                    left = contentHorizonLayoutEngine.GetItemBounds(GetViewportLeftColumn(index)).Left + GetViewportLeftOffset(index);
                    e.NewValue = ClampScrollValue(left, scrollbar.Maximum, scrollbar.Minimum);
                    break;
                case ScrollEventType.SmallDecrement:
                    if (horizontalScrollMode == HorizontalScrollMode.Pixel || horizontalScrollMode == HorizontalScrollMode.PixelEnhanced)
                    {
                        int viewPortLeftColumn = contentHorizonLayoutEngine.GetItemBounds(viewportLeftColumn).Left + viewportLeftOffsetInViewport;
                        // In pixel modes horizontalScrollSteps counts pixels: a left edge at 130
                        // with 10 steps targets pixel 120, floored at 0.
                        int newViewPortLeftColumn = viewPortLeftColumn - horizontalScrollSteps;
                        newViewPortLeftColumn = Math.Max(newViewPortLeftColumn, 0);
                        // HitTestIndex finds the column under the target pixel and the local
                        // offset inside it. When the result is 0 or less, the raw pixel position
                        // is passed as the offset instead of localPos.
                        int newLeft = contentHorizonLayoutEngine.HitTestIndex(newViewPortLeftColumn, out localPos, false);
                        if (newLeft > 0)
                        {
                            ScrollViewportRaw(index, newLeft, localPos, false, true, false);
                        }
                        else
                        {
                            ScrollViewportRaw(index, newLeft, newViewPortLeftColumn, false, true, false);
                        }
                    }
                    else
                    {
                        // Column modes step back horizontalScrollSteps times, and each step skips
                        // hidden columns through FindPreviousVisibleColumn.
                        int newLeftCol = viewportLeftColumn;
                        for (int i = horizontalScrollSteps; i > 0; i--)
                        {
                            newLeftCol = FindPreviousVisibleColumn(newLeftCol - 1, false, false);
                        }
                        SetViewportLeftColumn(index, newLeftCol, false);
                        // Lets ClampHorizontalViewport reset the left column when it matches the
                        // cached left column or runs past ColumnCount.
                        fnewColToScrollPixel = ClampHorizontalViewport(index, scrollbar.Maximum, scrollbar.Minimum);
                        // In column modes the thumb is taken from the left column's edge alone,
                        // without adding GetViewportLeftOffset.
                        left = contentHorizonLayoutEngine.GetItemBounds(GetViewportLeftColumn(index)).Left;
                        e.NewValue = ClampScrollValue(left, scrollbar.Maximum, scrollbar.Minimum);
                    }

                    break;
                case ScrollEventType.SmallIncrement:
                    if (horizontalScrollMode == HorizontalScrollMode.Pixel || horizontalScrollMode == HorizontalScrollMode.PixelEnhanced)
                    {
                        int viewPortLeftColumn = contentHorizonLayoutEngine.GetItemBounds(viewportLeftColumn).Left + viewportLeftOffsetInViewport;
                        int newViewPortLeftColumn = viewPortLeftColumn + horizontalScrollSteps;
                        // Forward pixel steps are capped at the right edge of the content bounds,
                        // so HitTestIndex is never asked about a pixel beyond the last column.
                        newViewPortLeftColumn = Math.Min(newViewPortLeftColumn, contentHorizonLayoutEngine.GetContentBounds().Right);
                        int newLeft = contentHorizonLayoutEngine.HitTestIndex(newViewPortLeftColumn, out localPos, false);
                        if (newLeft > 0)
                        {
                            ScrollViewportRaw(index, newLeft, localPos, false, true, false);
                        }
                        else
                        {
                            ScrollViewportRaw(index, newLeft, newViewPortLeftColumn, false, true, false);
                        }
                    }
                    else
                    {
                        int newLeftCol = viewportLeftColumn;
                        for (int i = 0; i < horizontalScrollSteps; i++)
                        {
                            // Each step moves one column right and then onto the next visible
                            // column, so hidden columns don't use up steps.
                            newLeftCol = GetVisibleColumn(newLeftCol + 1, false, false);
                        }
                        // With clampToColumnCount set, stepping past the end is limited to column
                        // ColumnCount - 1. For example, with 10 columns, a result of 11 becomes 9.
                        if (clampToColumnCount)
                        {
                            SetViewportLeftColumn(index, Math.Min(sheetView.ColumnCount - 1, newLeftCol), false);
                        }
                        else
                        {
                            SetViewportLeftColumn(index, newLeftCol, false);
                        }
                        fnewColToScrollPixel = ClampHorizontalViewport(index, scrollbar.Maximum, scrollbar.Minimum);
                        left = contentHorizonLayoutEngine.GetItemBounds(GetViewportLeftColumn(index)).Left + GetViewportLeftOffset(index);
                        e.NewValue = ClampScrollValue(left, scrollbar.Maximum, scrollbar.Minimum);
                    }

                    break;
                case ScrollEventType.ThumbPosition:
                    if (horizontalScrollMode == HorizontalScrollMode.Pixel || horizontalScrollMode == HorizontalScrollMode.PixelEnhanced)
                    {
                        // On release in pixel modes, the thumb pixel is mapped straight to a
                        // column and an offset, and e.NewValue is left unchanged.
                        int newViewPortLeftColumn = e.NewValue;

                        int newLeft = contentHorizonLayoutEngine.FindIndexWithSize(newViewPortLeftColumn, out localPos);
                        if (newLeft > 0)
                        {
                            ScrollViewportRaw(index, newLeft, localPos, false, true, false);
                        }
                        else
                        {
                            ScrollViewportRaw(index, newLeft, localPos, false, true, false);
                        }
                    }
                    else if (horizontalScrollMode == HorizontalScrollMode.PixelAndColumn)
                    {
                        // PixelAndColumn rounds to the nearest column boundary. With a column 80
                        // wide, a release 50 pixels into it (more than 40) selects the next
                        // column, and 30 pixels keeps the same one. The viewport then scrolls with
                        // offset 0 and the thumb snaps to that column's edge.
                        int newViewPortLeftColumn = e.NewValue;
                        int newLeft = contentHorizonLayoutEngine.FindIndexWithSize(newViewPortLeftColumn, out localPos);
                        var bounds = contentHorizonLayoutEngine.GetItemBounds(newLeft);
                        if (localPos > bounds.Width / 2)
                        {
                            newLeft++;
                        }
                        ScrollViewportRaw(index, newLeft, 0, true, true, false);
                        left = contentHorizonLayoutEngine.GetItemBounds(GetViewportLeftColumn(index)).Left + GetViewportLeftOffset(index);
                        e.NewValue = ClampScrollValue(left, scrollbar.Maximum, scrollbar.Minimum);
                    }
                    // Releasing the thumb always removes the scroll tip, whatever the scroll mode.
                    HideTextTip();
                    break;
                case ScrollEventType.ThumbTrack:
                    // The content moves during a drag only when the track policy includes
                    // horizontal; otherwise only the tip below updates.
                    if (ScrollBarTrackPolicy == ScrollBarTrackPolicy.Both || ScrollBarTrackPolicy == ScrollBarTrackPolicy.Horizontal)
                    {
                        int viewPortLeftCol = e.NewValue;
                        int viewPortLeft = contentHorizonLayoutEngine.FindIndexWithSize(viewPortLeftCol, out left);
                        var outRect = contentHorizonLayoutEngine.GetItemBounds(viewPortLeft);
                        // A pixel exactly on the found column's right edge is treated as the start
                        // of the following column.
                        if (viewPortLeftCol == outRect.Right)
                        {
                            viewPortLeft++;
                        }
                        if (viewPortLeft > 0)
                        {
                            ScrollViewportRaw(index, viewPortLeft, left, false, true, false);
                        }
                        else
                        {
                            ScrollViewportRaw(index, viewPortLeft, viewPortLeftCol, false, true, false);
                        }
                        // Update repaints synchronously so the content keeps pace with the dragged
                        // thumb rather than waiting for the message queue.
                        spreadControl.Update();
                    }
                    if (ScrollTipPolicy == ScrollTipPolicy.Both || ScrollTipPolicy == ScrollTipPolicy.Horizontal)
                    {
                        FpScrollBar scrollBar = scrollbar as FpScrollBar;
                        // thumbMouseMoveOldPoint is the last mouse point inside the bar. In
                        // left-to-right layout the tip is placed 20 pixels to its left, and the
                        // point is converted to screen coordinates for ShowTextTip.
                        Point ptOffsetFromCorner = scrollBar.thumbMouseMoveOldPoint;
                        Point pt;
                        if (IsLeftToRight())
                        {
                            pt = new Point(scrollBar.Left + ptOffsetFromCorner.X - 20, scrollBar.Top);
                        }
                        else
                        {
                            pt = new Point(scrollBar.Left + ptOffsetFromCorner.X, scrollBar.Top);
                        }
                        pt = spreadControl.PointToScreen(pt);

                        int col;
                        // Picks the column to name in the tip: the search runs forward when the
                        // thumb is at or right of the current left column and backward otherwise.
                        // If the first search lands on a hidden column, the other direction is
                        // tried, and the result is capped at ColumnCount - 1.
                        int localCol = contentHorizonLayoutEngine.FindIndex(e.NewValue);
                        if (localCol >= GetViewportLeftColumn(index))
                        {
                            col = Math.Min(GetVisibleColumn(localCol, false, false), sheetView.ColumnCount - 1);
                            if (!sheetView.GetColumnVisible(col))
                            {
                                col = Math.Min(FindPreviousVisibleColumn(localCol, false, false), sheetView.ColumnCount - 1);
                            }
                        }
                        else
                        {
                            col = Math.Min(FindPreviousVisibleColumn(localCol, false, false), sheetView.ColumnCount - 1);
                            if (!sheetView.GetColumnVisible(col))
                            {
                                col = Math.Min(GetVisibleColumn(localCol, false, false), sheetView.ColumnCount - 1);
                            }
                        }

                        string colString = "Column: ";
                        colString = SpreadResources.ResourceStrings2.GetString("Column");
                        // The tip text is the resource label followed by the column number shifted
                        // by StartingColumnNumber; for example, column 4 with a starting number of
                        // 1 reads 5.
                        ScrollTipFetchEventArgs sb = new ScrollTipFetchEventArgs(this, colString + (col + GetSheetView().StartingColumnNumber).ToString(), -1, col, true);
                        if (sheetView.GetColumnVisible(col) && (col != -1))
                        {
                            // RequestScrollTip lets the control's handlers change the text or turn
                            // off ShowTip, and the tip is shown only if ShowTip is still set
                            // afterwards.
                            spreadControl.RequestScrollTip(sb);
                            if (sb.ShowTip)
                            {
                                // A background image left over from a vertical row tip is disposed
                                // and cleared, so the column tip shows as plain text.
                                if (toolTip.BackgroundImage != null)
                                {
                                    toolTip.BackgroundImage.Dispose();
                                    toolTip.BackgroundImage = null;
                                }
                                ShowTextTip(pt, false, sb.TipText, true, 80, false, false);
                            }
                        }
                    }
                    break;

                case ScrollEventType.EndScroll:
                    this.HideTextTip();
                    break;
            }

            // Restores the gripper flag saved at entry.
            touchSelectionGripperShouldBePainted = flag;
        }

        /// <summary>
        /// Entry point for the horizontal scroll bars. The sender is matched by reference against
        /// horizontalScrollBars, and its position in that array is the viewport index used for
        /// every call below; a sender that matches no bar is ignored.
        /// </summary>
        private void OnScrollBarScroll(object sender, ScrollEventArgs e)
        {
            if (horizontalScrollBars == null)
                return;

            activeScrollBarIndex = -1;

            SheetView sheetView = GetSheetView();
            // On a chart sheet the bar's value is passed straight to ScrollViewportWithLayout and
            // none of the column logic runs.
            bool showForm = sheetView != null && ((ISheet)sheetView.Worksheet).Type == WorksheetType.ChartSheet;
            // With horizontal child relations the bar works in column units: e.NewValue is read as
            // a column index, and the value written back is the column returned by
            // ClampHorizontalViewport rather than a pixel.
            bool isSpreadSheet = this.HasHorizontalChildRelations();

            for (int index = 0; index < (horizontalScrollBars.Length); index++)
            {
                if (sender == horizontalScrollBars[index])
                {
                    if (showForm)
                    {
                        ScrollViewportWithLayout(index, 0, e.NewValue, true);
                        return;
                    }

                    if (isSpreadSheet)
                    {
                        FpScrollBar scrollBar = (FpScrollBar)sender;
                        int fnewColToScrollPixel = 0;
                        ScrollEventType scrollType;
                        int viewportLeftColumn = GetViewportLeftColumn(index);
                        // Here the third argument to GetVisibleColumn is true, whereas
                        // OnHorizontalScroll passes false.
                        viewportLeftColumn = GetVisibleColumn(viewportLeftColumn, false, true);
                        scrollType = e.Type;
                        switch (scrollType)
                        {
                            case ScrollEventType.First:
                                SetViewportLeftColumn(index, 0, false);
                                // After each move, ClampHorizontalViewport keeps the left column
                                // inside the bar's range and ColumnCount, and its result becomes
                                // the thumb value.
                                fnewColToScrollPixel = ClampHorizontalViewport(index, scrollBar.Maximum, scrollBar.Minimum);
                                e.NewValue = fnewColToScrollPixel;
                                break;
                            case ScrollEventType.Last:
                                if (sheetView == null)
                                {
                                    return;
                                }
                                // e.NewValue is treated as a column index and moved onto a visible
                                // column before it becomes the left column.
                                int left = GetVisibleColumn(e.NewValue, false, true);
                                SetViewportLeftColumn(index, left, false);
                                fnewColToScrollPixel = ClampHorizontalViewport(index, scrollBar.Maximum, scrollBar.Minimum);

                                e.NewValue = fnewColToScrollPixel;
                                break;
                            case ScrollEventType.LargeDecrement:
                                // Pages back by as many columns as fit to the left of the current
                                // left column, landing on a visible column.
                                int viewportLeft = FindPreviousVisibleColumn(viewportLeftColumn - CountColumnsFromRight(index, viewportLeftColumn), false, false);
                                SetViewportLeftColumn(index, viewportLeft, false);
                                fnewColToScrollPixel = ClampHorizontalViewport(index, scrollBar.Maximum, scrollBar.Minimum);
                                e.NewValue = fnewColToScrollPixel;
                                break;
                            case ScrollEventType.LargeIncrement:
                                // Pages forward by the number of visible columns, so the column
                                // just past the right edge becomes the left column.
                                int fnewScrollValue = CountVisibleColumns(index, viewportLeftColumn);
                                SetViewportLeftColumn(index, GetVisibleColumn(viewportLeftColumn + fnewScrollValue, false, true), false);
                                fnewColToScrollPixel = ClampHorizontalViewport(index, scrollBar.Maximum, scrollBar.Minimum);
                                e.NewValue = fnewColToScrollPixel;

                                break;
                            case ScrollEventType.SmallDecrement:
                                int newLeftCol = viewportLeftColumn;
                                for (int i = horizontalScrollSteps; i > 0; i--)
                                {
                                    // Steps back horizontalScrollSteps visible columns, skipping
                                    // hidden ones at each step.
                                    newLeftCol = FindPreviousVisibleColumn(newLeftCol - 1, false, true);
                                }

                                ApplyViewportLeftColumn(sheetView, index, newLeftCol, true);
                                fnewColToScrollPixel = ClampHorizontalViewport(index, scrollBar.Maximum, scrollBar.Minimum);

                                e.NewValue = fnewColToScrollPixel;
                                break;
                            case ScrollEventType.SmallIncrement:
                                int left2 = viewportLeftColumn;
                                // Already on the last column, no step is taken and only the clamp
                                // below runs. For example, with 20 columns and a left column of
                                // 19, nothing moves.
                                if (left2 < (sheetView.ColumnCount - 1))
                                {
                                    for (int i = 0; i < horizontalScrollSteps; i++)
                                    {
                                        left2 = GetVisibleColumn(left2 + 1, false, true);
                                    }
                                    if (clampToColumnCount)
                                    {
                                        ApplyViewportLeftColumn(sheetView, index, Math.Min(sheetView.ColumnCount - 1, left2), true);
                                    }
                                    else
                                    {
                                        ApplyViewportLeftColumn(sheetView, index, left2, true);
                                    }
                                }
                                fnewColToScrollPixel = ClampHorizontalViewport(index, scrollBar.Maximum, scrollBar.Minimum);
                                e.NewValue = fnewColToScrollPixel;
                                break;
                            case ScrollEventType.ThumbPosition:
                                // Compares the target with the current left column to pick the
                                // search direction: a move right lands on the next visible column
                                // and a move left on the previous visible one.
                                if (e.NewValue >= GetViewportLeftColumn(index))
                                {
                                    ApplyViewportLeftColumn(sheetView, index, GetVisibleColumn(e.NewValue, false, true), true);
                                }
                                else
                                {
                                    ApplyViewportLeftColumn(sheetView, index, FindPreviousVisibleColumn(e.NewValue, false, true), true);
                                }
                                fnewColToScrollPixel = ClampHorizontalViewport(index, scrollBar.Maximum, scrollBar.Minimum);

                                e.NewValue = fnewColToScrollPixel;
                                HideTextTip();
                                break;
                            case ScrollEventType.ThumbTrack:
                                if (ScrollBarTrackPolicy == ScrollBarTrackPolicy.Both || ScrollBarTrackPolicy == ScrollBarTrackPolicy.Horizontal)
                                {
                                    if (e.NewValue >= GetViewportLeftColumn(index))
                                    {
                                        ApplyViewportLeftColumn(sheetView, index, GetVisibleColumn(e.NewValue, false, true), true);
                                    }
                                    else
                                    {
                                        // During a drag to the left, the viewport moves only when
                                        // the search returns the requested column unchanged;
                                        // otherwise the left column stays where it is.
                                        int c1 = FindPreviousVisibleColumn(e.NewValue, false, false);
                                        if (c1 == e.NewValue)
                                            ApplyViewportLeftColumn(sheetView, index, c1, true);
                                    }
                                    fnewColToScrollPixel = ClampHorizontalViewport(index, scrollBar.Maximum, scrollBar.Minimum);
                                    e.NewValue = fnewColToScrollPixel;
                                    // Repaints at once so the sheet tracks the thumb during a
                                    // drag.
                                    spreadControl.Update();
                                }

                                // Horizontal Scroll Tip
                                if (ScrollTipPolicy == ScrollTipPolicy.Both || ScrollTipPolicy == ScrollTipPolicy.Horizontal)
                                {
                                    // Builds the same horizontal tip as OnHorizontalScroll, except
                                    // that the column comes straight from e.NewValue instead of a
                                    // pixel lookup.
                                    FpScrollBar scrollBar2 = sender as FpScrollBar;
                                    Point ptOffsetFromCorner = scrollBar2.thumbMouseMoveOldPoint;
                                    Point pt;
                                    if (IsLeftToRight())
                                    {
                                        pt = new Point(scrollBar2.Left + ptOffsetFromCorner.X - 20, scrollBar2.Top);
                                    }
                                    else
                                    {
                                        pt = new Point(scrollBar2.Left + ptOffsetFromCorner.X, scrollBar2.Top);
                                    }
                                    pt = spreadControl.PointToScreen(pt);

                                    int col;
                                    // Searches forward or backward depending on where the target
                                    // sits relative to the current left column, falls back to the
                                    // other direction when the result is hidden, and caps the
                                    // result at ColumnCount - 1.
                                    if (e.NewValue >= GetViewportLeftColumn(index))
                                    {
                                        col = Math.Min(GetVisibleColumn(e.NewValue, false, true), sheetView.ColumnCount - 1);
                                        if (!sheetView.GetColumnVisible(col))
                                        {
                                            col = Math.Min(FindPreviousVisibleColumn(e.NewValue, false, false), sheetView.ColumnCount - 1);
                                        }
                                    }
                                    else
                                    {
                                        col = Math.Min(FindPreviousVisibleColumn(e.NewValue, false, false), sheetView.ColumnCount - 1);
                                        if (!sheetView.GetColumnVisible(col))
                                        {
                                            col = Math.Min(GetVisibleColumn(e.NewValue, false, true), sheetView.ColumnCount - 1);
                                        }
                                    }

                                    string colString = "Column: ";
                                    colString = SpreadResources.ResourceStrings2.GetString("Column");
                                    ScrollTipFetchEventArgs sb = new ScrollTipFetchEventArgs(this, colString + (col + GetSheetView().StartingColumnNumber).ToString(), -1, col, true);
                                    if (sheetView.GetColumnVisible(col) && (col != -1))
                                    {
                                        spreadControl.RequestScrollTip(sb);
                                        if (sb.ShowTip)
                                        {
                                            if (toolTip.BackgroundImage != null)
                                            {
                                                toolTip.BackgroundImage.Dispose();
                                                toolTip.BackgroundImage = null;
                                            }
                                            ShowTextTip(pt, false, sb.TipText, true, 80, false, false);
                                        }
                                    }
                                }

                                break;
                            case ScrollEventType.EndScroll:
                                this.HideTextTip();
                                break;

                        }
                        // Returns so the event is not handled a second time by the pixel-based
                        // OnHorizontalScroll.
                        return;
                    }

                    // Sheets without child relations use pixel or column scrolling through the
                    // layout engine.
                    OnHorizontalScroll(sender, index, e);
                    return;
                }
            }
        }

        /// <summary>
        /// Returns true if the current column is the column after the last frozen column.
        /// </summary>
        private bool IsFrozenColumnBoundary(SheetView view, int col)
        {
            // Returns true when col is the first visible column GetVisibleColumn finds from
            // FrozenColumnCount, unless col equals FrozenColumnCount itself. For example, with 2
            // frozen columns and GetVisibleColumn(2) returning 4, column 4 gives true and column 2
            // gives false.
            return (col != view.FrozenColumnCount) && (GetVisibleColumn(view.FrozenColumnCount, false, true) == col);
        }

        private bool IsFrozenRowBoundary(SheetView view, int row)
        {
            int rows = view.FrozenRowCount;
            // The row version of the frozen-column test: true when row is the visible row
            // FindVisibleRow finds from FrozenRowCount, but is not FrozenRowCount itself.
            return (row != rows) && (FindVisibleRow(rows, true) == row);
        }

        /// <summary>
        /// Clamps the viewport's left column to [min, max], then applies two further rules. If the
        /// clamped value equals GetCachedLeftColumn, it becomes min. If it is at or past
        /// ColumnCount, it becomes ColumnCount - 1 when that lies in range. The viewport is moved
        /// only when a rule changed the value. For example, with max 100, 50 columns and a left
        /// column of 120, the clamp gives 100, then 49 is set and returned.
        /// </summary>
        private int ClampHorizontalViewport(int index, int max, int min)
        {
            SheetView sheetView = GetSheetView();
            int viewportLeftColumn = GetViewportLeftColumn(index);
            bool flag = false;
            int num = Math.Max(Math.Min(viewportLeftColumn, max), min);
            if (num == GetCachedLeftColumn())
            {
                int num2 = num;
                num = min;
                flag = num2 != num;
            }
            else if (num >= sheetView.ColumnCount)
            {
                int num3 = sheetView.ColumnCount - 1;
                if ((num3 >= min) && (num3 <= max))
                {

                    num = num3;
                    flag = true;
                }
            }
            if (flag)
            {
                SetViewportLeftColumn(index, num, false);
            }
            return num;
        }

        /// <summary>
        /// The row version of ClampHorizontalViewport: the clamped top row falls to min when it
        /// equals GetFirstVisibleRow, or to RowCount - 1 when it runs past the rows. The viewport
        /// moves only when one of these rules changed the value.
        /// </summary>
        private int ClampVerticalViewport(int index, int max, int min)
        {
            bool flag = false;
            int num = Math.Max(Math.Min(GetViewportTopRow(index), max), min);
            if (num == GetFirstVisibleRow())
            {
                int num2 = num;
                num = min;
                flag = num2 != num;
            }
            else
            {
                SheetView sheetView = GetSheetView();
                if (num >= sheetView.RowCount)
                {
                    int num3 = sheetView.RowCount - 1;
                    if ((num3 >= min) && (num3 <= max))
                    {
                        num = num3;
                        flag = true;
                    }
                }
            }
            if (flag)
            {
                SetViewportTopRow(index, num, false);
            }
            return num;
        }

        /// <summary>
        /// Drops the cached tooltip when it belongs to a form other than the one now hosting the
        /// control. Reading toolTip then builds a fresh instance, so the tip never appears on a
        /// stale owner form.
        /// </summary>
        private SpreadToolTip2 GetValidToolTip()
        {
            if (((toolTipInstance != null) && (toolTipInstance.Owner != null)) && (toolTipInstance.Owner != spreadControl.FindForm()))
            {
                toolTipInstance = null;
            }
            return toolTip;
        }

        /// <summary>
        /// Creates the tooltip on first use. The Disposed handler clears the field so the next
        /// access creates a new one, and NeedsHandleRecreate is set every time an instance is
        /// created.
        /// </summary>
        internal SpreadToolTip2 toolTip
        {
            get
            {
                if (toolTipInstance == null)
                {
                    toolTipInstance = new SpreadToolTip2();
                    toolTipInstance.Disposed += OnToolTipDisposed;
                    this.NeedsHandleRecreate = true;
                }
                return toolTipInstance;
            }
        }
        private void OnToolTipDisposed(object sender, EventArgs e)
        {
            toolTipInstance = null;
        }

        /// <summary>
        /// Steps forward n visible rows from row, skipping hidden rows at each step. It stops early
        /// once the row goes negative and returns -1 when the result reaches RowCount. For example,
        /// from row 3 with n = 2 and nothing hidden, it returns 5.
        /// </summary>
        private int FindRowForward(int row, int n)
        {
            SheetView sheetView = GetSheetView();
            int rowCount = sheetView.RowCount;
            int num = 0;
            while ((row >= 0) && (num < n))
            {
                row++;
                row = FindVisibleRow(row, false);
                num++;
            }
            if (row < rowCount)
            {
                return row;
            }
            return -1;
        }

        /// <summary>
        /// Steps back n visible rows from row, stopping once the row goes negative; any result
        /// below 0 is reported as -1.
        /// </summary>
        private int FindRowBackward(int row, int n)
        {
            SheetView sheetView = GetSheetView();
            int num = 0;
            while ((row >= 0) && (num < n))
            {
                row--;
                row = FindPreviousVisibleRow(row, false);
                num++;
            }
            if (row >= 0)
            {
                return row;
            }
            return -1;
        }

        private int ClampScrollValue(int val, int max, int min)
        {
            // When max is less than min, the outer Math.Max lets min win. For example, val 120
            // with range [0, 100] gives 100.
            return Math.Max(Math.Min(val, max), min);
        }

        /// <summary>
        /// Handles one vertical scroll event for the viewport at index, in pixels across all rows
        /// as measured by contentVerticalLayoutEngine. The Pixel and PixelEnhanced modes keep a
        /// partial offset inside the top row, and the other modes move by whole visible rows. Most
        /// branches write the viewport's real top pixel back into e.NewValue so the thumb matches.
        /// </summary>
        private void OnVerticalScroll(object sender, int index, ScrollEventArgs e)
        {
            // The gripper flag is saved and cleared while scrolling and restored at the end of the
            // method.
            bool showtt = touchSelectionGripperShouldBePainted;
            touchSelectionGripperShouldBePainted = false;

            if (IsTouchStatus)
            {
                GetActiveWorkbook().RefreshSelectionPaint();
            }

            int fnewRowToScrollPixel = 0;
            int viewportTopRow = GetViewportTopRow(index);
            // Moves the stored top row onto a visible row so that stepping never starts from a
            // hidden row.
            viewportTopRow = FindVisibleRow(viewportTopRow, false);
            int top;
            // Pixel offset of the viewport's top edge inside its top row.
            int offsetInViewport = GetViewportTopOffset(index);
            SheetView sheetView;
            int localPos, index1;

            ScrollEventType scrollType = e.Type;

            FpScrollBar scrollbar = (FpScrollBar)sender;

            switch (scrollType)
            {
                case ScrollEventType.First:
                    // Jumps to row 0 with no offset.
                    ScrollViewportRows(index, 0, 0, true);
                    break;
                case ScrollEventType.Last:
                    sheetView = GetSheetView();
                    if (sheetView == null)
                    {
                        return;
                    }
                    // Converts the bar's pixel value into a row and the pixel remainder inside it,
                    // then writes back the top the viewport actually reached.
                    index1 = contentVerticalLayoutEngine.FindIndexWithSize(e.NewValue, out localPos);
                    ScrollViewportRows(index, index1, localPos, true);
                    top = contentVerticalLayoutEngine.GetItemBounds(GetViewportTopRow(index)).Top + GetViewportTopOffset(index);
                    e.NewValue = ClampScrollValue(top, scrollbar.Maximum, scrollbar.Minimum);
                    break;
                case ScrollEventType.LargeDecrement:
                    if (verticalScrollMode != VerticalScrollMode.Pixel && verticalScrollMode != VerticalScrollMode.PixelEnhanced)
                    {
                        // Row modes page up by the number of rows that fit above the current top
                        // row, landing on a visible row with offset 0.
                        viewportTopRow = FindPreviousVisibleRow(viewportTopRow - CountRowsFromBottom(index, viewportTopRow), false);
                        ScrollViewportRows(index, viewportTopRow, 0, true);
                    }
                    else
                    {
                        // Pixel modes page up by one viewport height, floored at 0. For example, a
                        // top of 400 + 5 with a height of 300 targets pixel 105.
                        var rect1 = contentVerticalLayoutEngine.GetItemBounds(viewportTopRow);
                        int viewPortTopRow = rect1.Top + offsetInViewport;
                        viewPortTopRow -= GetViewportHeight(index, true);
                        viewPortTopRow = Math.Max(viewPortTopRow, 0);
                        index1 = contentVerticalLayoutEngine.FindIndexWithSize(viewPortTopRow, out localPos);
                        viewportTopRow = index1;
                        ScrollViewportRows(index, viewportTopRow, localPos, true);
                    }

                    var rect2 = contentVerticalLayoutEngine.GetItemBounds(GetViewportTopRow(index));
                    top = rect2.Top + GetViewportTopOffset(index);
                    e.NewValue = ClampScrollValue(top, scrollbar.Maximum, scrollbar.Minimum);
                    break;
                case ScrollEventType.LargeIncrement:
                    if (verticalScrollMode != VerticalScrollMode.Pixel && verticalScrollMode != VerticalScrollMode.PixelEnhanced)
                    {
                        // Row modes page down by the count of visible rows, so the first row below
                        // the viewport becomes the top row.
                        viewportTopRow = FindVisibleRow(viewportTopRow + CountVisibleRows(index, viewportTopRow), false);
                        ScrollViewportRows(index, viewportTopRow, 0, true);
                    }
                    else
                    {
                        // Pixel modes page down by one viewport height; the value written to the
                        // thumb is clamped afterwards.
                        var rect3 = contentVerticalLayoutEngine.GetItemBounds(viewportTopRow);
                        int viewPortTopRow = rect3.Top + offsetInViewport;
                        viewPortTopRow += GetViewportHeight(index, true);
                        int r = contentVerticalLayoutEngine.FindIndexWithSize(viewPortTopRow, out localPos);
                        viewportTopRow = r;
                        if (verticalScrollMode != VerticalScrollMode.Pixel && verticalScrollMode != VerticalScrollMode.PixelEnhanced)
                        {
                            localPos = 0;
                        }
                        ScrollViewportRows(index, viewportTopRow, localPos, true);
                    }

                    var rect5 = contentVerticalLayoutEngine.GetItemBounds(GetViewportTopRow(index));
                    top = rect5.Top + GetViewportTopOffset(index);
                    e.NewValue = ClampScrollValue(top, scrollbar.Maximum, scrollbar.Minimum);


                    break;
                case ScrollEventType.SmallDecrement:
                    if (verticalScrollMode != VerticalScrollMode.Pixel && verticalScrollMode != VerticalScrollMode.PixelEnhanced)
                    {
                        int newViewPortTopRow = viewportTopRow;
                        // Row modes step up verticalScrollSteps visible rows, skipping hidden rows
                        // at each step.
                        for (int i = verticalScrollSteps; i > 0; i--)
                        {
                            newViewPortTopRow = FindPreviousVisibleRow(newViewPortTopRow - 1, false);
                        }
                        SetViewportTopRow(index, newViewPortTopRow, false);

                        // In row modes the thumb is taken from the top row's edge alone, without
                        // adding GetViewportTopOffset.
                        var rect7 = contentVerticalLayoutEngine.GetItemBounds(GetViewportTopRow(index));
                        top = rect7.Top;
                        e.NewValue = ClampScrollValue(top, scrollbar.Maximum, scrollbar.Minimum);
                    }
                    else
                    {
                        var rect6 = contentVerticalLayoutEngine.GetItemBounds(viewportTopRow);
                        int viewPortTopRow = rect6.Top + offsetInViewport;
                        // In pixel modes verticalScrollSteps counts pixels: a top at 50 with 10
                        // steps targets pixel 40, floored at 0.
                        int newViewPortTopRow = viewPortTopRow - verticalScrollSteps;
                        newViewPortTopRow = Math.Max(newViewPortTopRow, 0);
                        // HitTestIndex gives the row under the target pixel and the offset inside
                        // it. When the row is 0 or less, the raw pixel position is used as the
                        // offset.
                        int r = contentVerticalLayoutEngine.HitTestIndex(newViewPortTopRow, out localPos, false);
                        if (r > 0)
                        {
                            ScrollViewportRows(index, r, localPos, true);
                        }
                        else
                        {
                            ScrollViewportRows(index, r, newViewPortTopRow, true);
                        }
                        // The pixel small-decrement path ends by calling RefreshSelection(false),
                        // and e.NewValue is left as the bar supplied it.
                        RefreshSelection(false);
                    }

                    break;
                case ScrollEventType.SmallIncrement:
                    if (verticalScrollMode != VerticalScrollMode.Pixel && verticalScrollMode != VerticalScrollMode.PixelEnhanced)
                    {
                        sheetView = GetSheetView();
                        int newViewPortTopRow = viewportTopRow;
                        // Row modes step down verticalScrollSteps rows, with FindVisibleRow
                        // skipping hidden rows at each step.
                        for (int i = 0; i < verticalScrollSteps; i++)
                        {
                            newViewPortTopRow = FindVisibleRow(newViewPortTopRow + 1, false);
                        }
                        SetViewportTopRow(index, newViewPortTopRow, false);

                        var rect7 = contentVerticalLayoutEngine.GetItemBounds(GetViewportTopRow(index));
                        top = rect7.Top;
                        e.NewValue = ClampScrollValue(top, scrollbar.Maximum, scrollbar.Minimum);
                    }
                    else
                    {
                        var rect8 = contentVerticalLayoutEngine.GetItemBounds(viewportTopRow);
                        int viewPortTopRow = rect8.Top + offsetInViewport;
                        int newViewPortTopRow = viewPortTopRow + verticalScrollSteps;
                        var rect = contentVerticalLayoutEngine.GetContentBounds();
                        // Pixel steps down are capped at the bottom of the content bounds before
                        // the hit test.
                        newViewPortTopRow = Math.Min(newViewPortTopRow, rect.Bottom);
                        int index2 = contentVerticalLayoutEngine.HitTestIndex(newViewPortTopRow, out localPos, false);
                        if (index2 > 0)
                        {
                            ScrollViewportRows(index, index2, localPos, true);
                        }
                        else
                        {
                            ScrollViewportRows(index, index2, localPos, true);
                        }
                    }

                    break;
                case ScrollEventType.ThumbPosition:
                    if(verticalScrollMode == VerticalScrollMode.Pixel || verticalScrollMode == VerticalScrollMode.PixelEnhanced)
                    {
                        // On release in pixel modes, the thumb pixel is mapped straight to a row
                        // and an offset inside it.
                        int newViewPortTopRow = e.NewValue;

                        int index3 = contentVerticalLayoutEngine.FindIndexWithSize(newViewPortTopRow, out localPos);
                        if (index3 > 0)
                        {
                            ScrollViewportRows(index, index3, localPos, true);
                        }
                        else
                        {
                            ScrollViewportRows(index, index3, localPos, true);
                        }
                    }
                    else if (verticalScrollMode == VerticalScrollMode.PixelAndRow)
                    {
                        // PixelAndRow rounds to the nearest row boundary. With a row 20 high, a
                        // release 12 pixels into it (more than 10) selects the next row, and 8
                        // pixels keeps the same one. The thumb then snaps to that row's top.
                        int newViewPortTopRow = e.NewValue;
                        int index3 = contentVerticalLayoutEngine.FindIndexWithSize(newViewPortTopRow, out localPos);
                        var outRect = contentVerticalLayoutEngine.GetItemBounds(index3);
                        if (localPos > outRect.Height / 2)      
                        {
                            index3++;
                        }
                        ScrollViewportRows(index, index3, 0, true);

                        var rect1 = contentVerticalLayoutEngine.GetItemBounds(GetViewportTopRow(index));
                        top = rect1.Top;
                        e.NewValue = ClampScrollValue(top, scrollbar.Maximum, scrollbar.Minimum);
                    }

                    // Releasing the thumb removes the scroll tip.
                    HideTextTip();
                    break;
                case ScrollEventType.ThumbTrack:
                    // The content moves during a drag only when the track policy includes
                    // vertical.
                    if (ScrollBarTrackPolicy == ScrollBarTrackPolicy.Both || ScrollBarTrackPolicy == ScrollBarTrackPolicy.Vertical)
                    {
                        int viewPortTopRow = e.NewValue;
                        int offset;
                        int index2 = contentVerticalLayoutEngine.FindIndexWithSize(viewPortTopRow, out offset);
                        var outRect = contentVerticalLayoutEngine.GetItemBounds(index2);
                        // A pixel exactly on the found row's bottom edge is treated as the start
                        // of the next row.
                        if (viewPortTopRow == outRect.Bottom)
                        {
                            index2++;
                        }
                        if (index2 > 0)
                        {
                            ScrollViewportRows(index, index2, offset, true);
                        }
                        else
                        {
                            ScrollViewportRows(index, index2, viewPortTopRow, true);
                        }
                        // Repaints immediately so the rows follow the thumb.
                        spreadControl.Update();
                    }
                    // Vertical Scroll Tip
                    if (ScrollTipPolicy == ScrollTipPolicy.Both || ScrollTipPolicy == ScrollTipPolicy.Vertical)
                    {
                        FpScrollBar scrollBar = scrollbar as FpScrollBar;
                        int localOffset;

                        Point ptOffsetFromCorner = scrollBar.thumbMouseMoveOldPoint;
                        Point pt;
                        // Places the tip at the bar's left edge, 20 pixels above the last mouse
                        // point inside the bar, in screen coordinates.
                        pt = new Point(scrollBar.Left, scrollBar.Top + ptOffsetFromCorner.Y - 20);
                        pt = spreadControl.PointToScreen(pt);
                        sheetView = GetSheetView();
                        int row;
                        // row is one-based from here on: the row under the thumb plus 1. The
                        // visibility checks below therefore test row - 1.
                        int viewPortTopRow = contentVerticalLayoutEngine.FindIndexWithSize(e.NewValue, out localOffset) + 1;
                        row = viewPortTopRow;
                        string rowString = "Row: ";
                        rowString = SpreadResources.ResourceStrings2.GetString("Row");
                        if ((ScrollBarTrackPolicy == ScrollBarTrackPolicy.Both || ScrollBarTrackPolicy == ScrollBarTrackPolicy.Vertical)
                            && row != GetViewportTopRow(index) + 1)
                        {
                            row = viewportTopRow + 1;
                        }
                        else
                        {
                            // Searches forward from the row under the thumb when it is at or below
                            // the current top row, and backward otherwise. Rows that are hidden or
                            // zero height send the search the other way.
                            int row2 = row;
                            if (row - 1 >= GetViewportTopRow(index))
                            {
                                row = FindVisibleRow(row2 - 1, false) + 1;
                                if (!sheetView.GetRowVisible(row - 1) || sheetView.GetRowHeight(row - 1) == 0)
                                {
                                    row = FindPreviousVisibleRow(row2 - 1, false) + 1;
                                }
                            }
                            else
                            {
                                row = FindPreviousVisibleRow(row2 - 1, false) + 1;
                                if (!sheetView.GetRowVisible(row - 1) || sheetView.GetRowHeight(row - 1) == 0)
                                {
                                    row = FindVisibleRow(row2 - 1, false) + 1;
                                }
                            }
                        }

                        ScrollTipFetchEventArgs sb;
                        // Turns the one-based row into its displayed number: subtract 1, then add
                        // StartingRowNumber, so one-based row 6 with a starting number of 1 shows
                        // 6. The final argument is true only when that row is visible.
                        if (row - 1 >= 0 && sheetView.GetRowVisible(row - 1))
                        {
                            row = row - 1 + sheetView.StartingRowNumber;
                            sb = new ScrollTipFetchEventArgs(this, rowString + row.ToString(), row, -1, true);
                        }
                        else
                        {
                            row = row - 1 + sheetView.StartingRowNumber;
                            sb = new ScrollTipFetchEventArgs(this, rowString + row.ToString(), row, -1, false);
                        }
                        // Handlers reached through RequestScrollTip may change the text or clear
                        // ShowTip before anything is displayed.
                        spreadControl.RequestScrollTip(sb);
                        if (sb.ShowTip)
                        {
                            if (sheetView != null)
                            {
                                // The tip's scale follows the sheet's horizontal scaling.
                                toolTip.ScaleFactor = sheetView.ScaleDimensionX;
                            }
                            toolTip.Text = sb.TipText;
                            // fillRenderer.Generate receives the zero-based row (the starting
                            // number is removed again). When it returns an image, the tip takes
                            // that image's width and height.
                            toolTip.BackgroundImage = fillRenderer.Generate(row - sheetView.StartingRowNumber);
                            if (toolTip.BackgroundImage != null)
                            {
                                toolTip.TipWidth = toolTip.BackgroundImage.Width;
                                toolTip.Height = toolTip.BackgroundImage.Height;
                            }
                            // The tip is shown only when there is a background image, or when the
                            // sheet's scrolling-content row-number policy is not Never.
                            if (toolTip.BackgroundImage != null || (sheetView != null && sheetView.ScrollingContentInfo.RowNumberPolicy != ScrollingContentRowNumberPolicy.Never))
                                ShowTextTip(pt, false, sb.TipText, true, 80, false, true);
                        }
                    }
                    break;
                case ScrollEventType.EndScroll:
                    this.HideTextTip();
                    break;

            }
            // Restores the gripper flag saved at entry.
            touchSelectionGripperShouldBePainted = showtt;
        }

    }
}
