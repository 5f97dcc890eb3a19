/*
 * Turns scroll bar events into new positions for the spreadsheet's viewports, and writes back the
 * value each scroll bar should show. HandleScrollBarScroll is the entry point for horizontal bars.
 * It finds which bar raised the event and handles Gantt sheets, and sheets with horizontal child
 * relations, itself in column units. All other sheets go to HandleHorizontalScroll, which works in
 * content pixels through contentHorizonLayoutEngine. HandleVerticalScroll does the same for rows
 * through contentVerticalLayoutEngine. The clamp helpers fit a viewport's stored first column or
 * row into the bar's range, and the thumb-track cases show scroll tips through the lazily created
 * ActionButton.
 */
namespace FarPoint.Win.Spread
{
    using FarPoint.Win;
    using System;
    using System.Drawing;
    using System.Runtime.Serialization;
    using System.Windows.Forms;

    public partial class SpreadView : ISerializable, IDisposable, IFormulaContext
    {
        /// <summary>
        /// Moves the horizontal viewport at viewportIndex for one scroll event. When
        /// horizontalScrollMode is Pixel or SmoothScroll, the page and step cases measure distances
        /// in pixels through contentHorizonLayoutEngine. Otherwise they count whole columns. Most
        /// cases then rebuild e.NewValue from the left edge of the landed column plus the
        /// viewport's left offset, so the thumb matches where the viewport actually ended up rather
        /// than the value the scroll bar proposed.
        /// </summary>
        private void HandleHorizontalScroll(object sender, int viewportIndex, System.Windows.Forms.ScrollEventArgs e)
        {
            // The gripper flag is cleared while the viewport moves and put back at the end, so
            // repaints during the scroll see it as false. The early return for a missing sheet in
            // the Last case exits before it is put back.
            bool gripperPainted = touchSelectionGripperShouldBePainted;
            touchSelectionGripperShouldBePainted = false;

            // In touch mode, the active workbook's selection borders are refreshed before the
            // viewport moves.
            if (IsTouchStatus)
            {
                GetActiveWorkbook().UpdateSelectionBorders();
            }

            SheetView sheet = GetSheetView();
            int clampedColumn = 0;
            // The stored left column goes through GetVisibleColumnIndex before any arithmetic. The
            // page, step and tip cases below start from this adjusted column, not from the stored
            // one.
            int leftColumn = GetViewportLeftColumn(viewportIndex);
            leftColumn = GetVisibleColumnIndex(leftColumn, false, false);
            int offset;
            // leftOffset is the pixel offset inside the left column. The column's Left plus this
            // offset is the current scroll position in content pixels, which the pixel-mode cases
            // start from.
            int leftOffset = GetViewportLeftOffset(viewportIndex);
            int position;
            switch (e.Type)
            {
                // First jumps straight to column 0 and leaves e.NewValue as the scroll bar
                // supplied it.
                case System.Windows.Forms.ScrollEventType.First:
                    SetViewportLeftColumn(viewportIndex, 0, false);
                    break;

                case System.Windows.Forms.ScrollEventType.Last:
                    if (sheet == null)
                    {
                        return;
                    }
                    // Here e.NewValue is a content pixel. The engine splits it into a column index
                    // and an offset within that column. The value is then rebuilt from the
                    // position actually set, without clamping it to the bar's Minimum and Maximum
                    // as the other cases do.
                    int lastColumn = contentHorizonLayoutEngine.GetIndexAndOffset(e.NewValue, out offset);
                    SetViewportPositionInternal(viewportIndex, lastColumn, offset, true, true, false);
                    e.NewValue = contentHorizonLayoutEngine.GetItemBounds(GetViewportLeftColumn(viewportIndex)).Left + GetViewportLeftOffset(viewportIndex);
                    break;

                case System.Windows.Forms.ScrollEventType.LargeDecrement:
                    // Column mode pages left by as many columns as CountColumnsBackwardInViewport
                    // reports before leftColumn. FindVisibleColumnBackward then settles the
                    // result.
                    if ((this.horizontalScrollMode != HorizontalScrollMode.Pixel) && (this.horizontalScrollMode != HorizontalScrollMode.SmoothScroll))
                    {
                        SetViewportLeftColumn(viewportIndex, FindVisibleColumnBackward(leftColumn - CountColumnsBackwardInViewport(viewportIndex, leftColumn), false, false), false);
                    }
                    else
                    {
                        // Pixel mode subtracts one viewport width from the current position and
                        // floors the result at 0. Example: Left 300, offset 20 and width 250 give
                        // 70, and the engine maps pixel 70 back to a column and an offset.
                        int previousPixel = contentHorizonLayoutEngine.GetItemBounds(leftColumn).Left + leftOffset;
                        previousPixel -= GetViewportWidth(viewportIndex, true);
                        previousPixel = Math.Max(previousPixel, 0);
                        int previousColumn = contentHorizonLayoutEngine.GetIndexAndOffset(previousPixel, out offset);
                        leftColumn = previousColumn;
                        SetViewportPositionInternal(viewportIndex, leftColumn, offset, false, true, false);
                    }
                    // The thumb value is taken from where the viewport landed and clamped into the
                    // bar's range. SetViewportPositionInternal may have moved it away from the
                    // requested spot.
                    position = contentHorizonLayoutEngine.GetItemBounds(GetViewportLeftColumn(viewportIndex)).Left + GetViewportLeftOffset(viewportIndex);
                    e.NewValue = ClampScrollValue(position, ((FpScrollBar)sender).Maximum, ((FpScrollBar)sender).Minimum);
                    break;

                case System.Windows.Forms.ScrollEventType.LargeIncrement:
                    if ((this.horizontalScrollMode != HorizontalScrollMode.Pixel) && (this.horizontalScrollMode != HorizontalScrollMode.SmoothScroll))
                    {
                        // Column mode pages right by the number of columns visible from
                        // leftColumn, then settles the result through GetVisibleColumnIndex.
                        int pageColumns = GetVisibleColumnCount(viewportIndex, leftColumn);
                        SetViewportLeftColumn(viewportIndex, GetVisibleColumnIndex(leftColumn + pageColumns, false, false), false);
                    }
                    else
                    {
                        // Pixel mode adds one viewport width to the current position. Example: 300
                        // + 20 + 250 = 570. Nothing here caps it at the content's end, so only the
                        // clamp on e.NewValue below bounds the thumb.
                        int nextPixel = contentHorizonLayoutEngine.GetItemBounds(leftColumn).Left + leftOffset;
                        nextPixel += GetViewportWidth(viewportIndex, true);
                        leftColumn = contentHorizonLayoutEngine.GetIndexAndOffset(nextPixel, out offset);
                        int nextColumn = contentHorizonLayoutEngine.GetIndexAndOffset(nextPixel, out offset);
                        leftColumn = nextColumn;
                        SetViewportPositionInternal(viewportIndex, leftColumn, offset, false, true, false);
                    }
                    position = contentHorizonLayoutEngine.GetItemBounds(GetViewportLeftColumn(viewportIndex)).Left + GetViewportLeftOffset(viewportIndex);
                    e.NewValue = ClampScrollValue(position, ((FpScrollBar)sender).Maximum, ((FpScrollBar)sender).Minimum);
                    break;

                case System.Windows.Forms.ScrollEventType.SmallDecrement:
                    // In the pixel modes a small step moves back by ViewportHeight pixels, floored
                    // at 0.
                    if ((this.horizontalScrollMode == HorizontalScrollMode.Pixel) || (this.horizontalScrollMode == HorizontalScrollMode.SmoothScroll))
                    {
                        int currentPixel = contentHorizonLayoutEngine.GetItemBounds(leftColumn).Left + leftOffset;
                        int targetPixel = currentPixel - this.ViewportHeight;
                        targetPixel = Math.Max(targetPixel, 0);
                        // The lookup is snapped. When it lands on column 0 or below, the raw
                        // target pixel is passed as the offset instead of the snapped offset.
                        int targetColumn = contentHorizonLayoutEngine.GetIndexAndOffsetSnapped(targetPixel, out offset, false);
                        if (targetColumn > 0)
                        {
                            SetViewportPositionInternal(viewportIndex, targetColumn, offset, false, true, false);
                        }
                        else
                        {
                            SetViewportPositionInternal(viewportIndex, targetColumn, targetPixel, false, true, false);
                        }
                    }
                    else
                    {
                        // Column mode steps back one column at a time, ViewportHeight times, each
                        // step going through FindVisibleColumnBackward. Example: from column 10
                        // with ViewportHeight 3 and no hidden columns, it ends on 7.
                        int column = leftColumn;
                        for (int step = this.ViewportHeight; step > 0; step--)
                        {
                            column = FindVisibleColumnBackward(column - 1, false, false);
                        }
                        SetViewportLeftColumn(viewportIndex, column, false);
                        // The new left column is fitted into the bar's range before the thumb
                        // value is computed. In this case the thumb value uses the column's Left
                        // with no offset added.
                        clampedColumn = ClampViewportLeftColumn(viewportIndex, ((FpScrollBar)sender).Maximum, ((FpScrollBar)sender).Minimum);
                        position = contentHorizonLayoutEngine.GetItemBounds(GetViewportLeftColumn(viewportIndex)).Left;
                        e.NewValue = ClampScrollValue(position, ((FpScrollBar)sender).Maximum, ((FpScrollBar)sender).Minimum);
                    }
                    break;

                case System.Windows.Forms.ScrollEventType.SmallIncrement:
                    if ((this.horizontalScrollMode == HorizontalScrollMode.Pixel) || (this.horizontalScrollMode == HorizontalScrollMode.SmoothScroll))
                    {
                        int currentPixel = contentHorizonLayoutEngine.GetItemBounds(leftColumn).Left + leftOffset;
                        // A small step right adds ViewportHeight pixels. The result is capped at
                        // the Right of the content bounds, so a step cannot move the position past
                        // the end of the last column.
                        int targetPixel = currentPixel + this.ViewportHeight;
                        targetPixel = Math.Min(targetPixel, contentHorizonLayoutEngine.GetContentBounds().Right);
                        int targetColumn = contentHorizonLayoutEngine.GetIndexAndOffsetSnapped(targetPixel, out offset, false);
                        if (targetColumn > 0)
                        {
                            SetViewportPositionInternal(viewportIndex, targetColumn, offset, false, true, false);
                        }
                        else
                        {
                            SetViewportPositionInternal(viewportIndex, targetColumn, targetPixel, false, true, false);
                        }
                    }
                    else
                    {
                        // Column mode steps forward ViewportHeight times through
                        // GetVisibleColumnIndex. When IsVerticalSplit is set, the result is capped
                        // at ColumnCount - 1. This path uses sheet without checking it for null.
                        int column = leftColumn;
                        for (int step = 0; step < this.ViewportHeight; step++)
                        {
                            column = GetVisibleColumnIndex(column + 1, false, false);
                        }
                        SetViewportLeftColumn(viewportIndex, this.IsVerticalSplit ? Math.Min(sheet.ColumnCount - 1, column) : column, false);
                        clampedColumn = ClampViewportLeftColumn(viewportIndex, ((FpScrollBar)sender).Maximum, ((FpScrollBar)sender).Minimum);
                        position = contentHorizonLayoutEngine.GetItemBounds(GetViewportLeftColumn(viewportIndex)).Left + GetViewportLeftOffset(viewportIndex);
                        e.NewValue = ClampScrollValue(position, ((FpScrollBar)sender).Maximum, ((FpScrollBar)sender).Minimum);
                    }
                    break;

                case System.Windows.Forms.ScrollEventType.ThumbPosition:
                    // Dropping the thumb in Pixel or SmoothScroll mode maps e.NewValue straight to
                    // a column and an offset. Both branches make the same call, and e.NewValue is
                    // left as supplied.
                    if ((this.horizontalScrollMode == HorizontalScrollMode.Pixel) || (this.horizontalScrollMode == HorizontalScrollMode.SmoothScroll))
                    {
                        int thumbPixel = e.NewValue;
                        int thumbColumn = contentHorizonLayoutEngine.GetIndexAndOffset(thumbPixel, out offset);
                        if (thumbColumn > 0)
                        {
                            SetViewportPositionInternal(viewportIndex, thumbColumn, offset, false, true, false);
                        }
                        else
                        {
                            SetViewportPositionInternal(viewportIndex, thumbColumn, offset, false, true, false);
                        }
                    }
                    else if (this.horizontalScrollMode == HorizontalScrollMode.SmoothScrollWithPixel)
                    {
                        // SmoothScrollWithPixel snaps to the nearest column start. If the offset
                        // is more than half the column width, the next column is used, and the
                        // offset becomes 0. Example: width 64 and offset 40 (more than 32) move on
                        // one column, while offset 32 stays on the same column.
                        int thumbPixel = e.NewValue;
                        int thumbColumn = this.contentHorizonLayoutEngine.GetIndexAndOffset(thumbPixel, out offset);
                        Rectangle thumbBounds = this.contentHorizonLayoutEngine.GetItemBounds(thumbColumn);
                        if (offset > (thumbBounds.Width / 2))
                        {
                            thumbColumn++;
                        }
                        this.SetViewportPositionInternal(viewportIndex, thumbColumn, 0, true, true, false);
                        position = this.contentHorizonLayoutEngine.GetItemBounds(this.GetViewportLeftColumn(viewportIndex)).Left + this.GetViewportLeftOffset(viewportIndex);
                        e.NewValue = this.ClampScrollValue(position, ((FpScrollBar)sender).Maximum, ((FpScrollBar)sender).Minimum);
                    }
                    // Dropping the thumb always hides any tip that was shown while dragging. In
                    // modes other than the three checked above, the viewport does not move here.
                    HideTip();
                    break;

                case System.Windows.Forms.ScrollEventType.ThumbTrack:
                    // The viewport follows the dragged thumb only when ScrollBarTrackPolicy
                    // includes the horizontal direction. Otherwise only the tip below can react.
                    if ((this.ScrollBarTrackPolicy == FarPoint.Win.Spread.ScrollBarTrackPolicy.Both) || (this.ScrollBarTrackPolicy == FarPoint.Win.Spread.ScrollBarTrackPolicy.Horizontal))
                    {
                        int trackPixel = e.NewValue;
                        int trackColumn = contentHorizonLayoutEngine.GetIndexAndOffset(trackPixel, out offset);
                        Rectangle trackBounds = contentHorizonLayoutEngine.GetItemBounds(trackColumn);
                        // A pixel lying exactly on the Right edge of the returned column counts as
                        // the start of the next column.
                        if (trackPixel == trackBounds.Right)
                        {
                            trackColumn++;
                        }
                        // At column 0 or below, the raw pixel serves as the offset, as in the
                        // small-step cases.
                        if (trackColumn <= 0)
                        {
                            SetViewportPositionInternal(viewportIndex, trackColumn, trackPixel, false, true, false);
                        }
                        else
                        {
                            SetViewportPositionInternal(viewportIndex, trackColumn, offset, false, true, false);
                        }
                        // Control.Update paints pending invalidated areas at once, so the cells
                        // keep up with the thumb while it is dragged.
                        spreadControl.Update();
                    }
                    // The tip depends on ScrollTipPolicy alone, not on the track policy. In this
                    // case e.NewValue is never rewritten.
                    if ((this.ScrollTipPolicy == FarPoint.Win.Spread.ScrollTipPolicy.Both) || (this.ScrollTipPolicy == FarPoint.Win.Spread.ScrollTipPolicy.Horizontal))
                    {
                        FpScrollBar scrollBar = sender as FpScrollBar;
                        Point thumbLocation = scrollBar.p_a;
                        Point tipLocation;
                        // The tip is placed at the bar's top, at the x read from p_a.
                        // Left-to-right layouts shift it 20 pixels further left. The point is then
                        // converted to screen coordinates.
                        if (IsLeftToRight())
                        {
                            tipLocation = new Point(scrollBar.Left + thumbLocation.X - 20, scrollBar.Top);
                        }
                        else
                        {
                            tipLocation = new Point(scrollBar.Left + thumbLocation.X, scrollBar.Top);
                        }
                        tipLocation = spreadControl.PointToScreen(tipLocation);
                        int tipColumn;
                        // The column under the thumb pixel is searched forward first when it lies
                        // at or past the current left column, and backward first otherwise. The
                        // other direction is tried only if the first result is hidden. Both
                        // results are capped at ColumnCount - 1.
                        int hitColumn = contentHorizonLayoutEngine.GetIndexAt(e.NewValue);
                        if (hitColumn >= GetViewportLeftColumn(viewportIndex))
                        {
                            tipColumn = Math.Min(GetVisibleColumnIndex(hitColumn, false, false), sheet.ColumnCount - 1);
                            if (!sheet.GetColumnVisible(tipColumn))
                            {
                                tipColumn = Math.Min(FindVisibleColumnBackward(hitColumn, false, false), sheet.ColumnCount - 1);
                            }
                        }
                        else
                        {
                            tipColumn = Math.Min(FindVisibleColumnBackward(hitColumn, false, false), sheet.ColumnCount - 1);
                            if (!sheet.GetColumnVisible(tipColumn))
                            {
                                tipColumn = Math.Min(GetVisibleColumnIndex(hitColumn, false, false), sheet.ColumnCount - 1);
                            }
                        }
                        string tipLabel = "Column: ";
                        // The label comes from the resource string "Column". The number shown is
                        // the column index plus StartingColumnNumber, so with StartingColumnNumber
                        // 1, index 4 displays as 5.
                        tipLabel = ResourceHolder.Resources.GetString("Column");
                        // The arguments carry row -1 and the column index, so they describe a
                        // column tip. ShouldShowScrollTip can turn the tip off through ShowTip and
                        // supplies the TipText that is shown.
                        ScrollTipFetchEventArgs tipArgs = new ScrollTipFetchEventArgs(this, tipLabel + (tipColumn + GetSheetView().StartingColumnNumber).ToString(), -1, tipColumn, true);
                        if (sheet.GetColumnVisible(tipColumn) && (tipColumn != -1))
                        {
                            spreadControl.ShouldShowScrollTip(tipArgs);
                            if (tipArgs.ShowTip)
                            {
                                // Any background image left on the tip button is disposed and
                                // cleared, so the column tip shows text only.
                                if (ActionButton.BackgroundImage != null)
                                {
                                    ActionButton.BackgroundImage.Dispose();
                                    ActionButton.BackgroundImage = null;
                                }
                                ShowTip(tipLocation, false, tipArgs.TipText, true, 80, false, false);
                                // This break leaves the switch, just as the break at the end of
                                // the case does.
                                break;
                            }
                        }
                    }
                    break;

                case System.Windows.Forms.ScrollEventType.EndScroll:
                    HideTip();
                    break;

                default:
                    break;
            }
            // Puts back the gripper flag saved at entry.
            touchSelectionGripperShouldBePainted = gripperPainted;

       }
        /// <summary>
        /// Entry point for horizontal scroll bar events. The index of the sending bar is used as
        /// the viewport index. Clearing cachedFirstColumn to -1 first makes any first-column cache
        /// be recomputed after the scroll.
        /// </summary>
        private void HandleScrollBarScroll(object sender, System.Windows.Forms.ScrollEventArgs e)
        {
            if (this.horizontalScrollBars == null)
            {
                return;
            }
            this.cachedFirstColumn = -1;
            SheetView sheet = this.GetSheetView();
            // A Gantt chart worksheet passes e.NewValue directly to SetViewportPosition as the
            // offset for column 0, and nothing else happens.
            bool isGanttSheet = (sheet != null) && (((GrapeCity.Spreadsheet.ISheet)sheet.Worksheet).Type == GrapeCity.Spreadsheet.WorksheetType.GanttChart);
            // With horizontal child relations, this method treats e.NewValue as a column index
            // rather than a pixel. Each case below sets the left column, fits it into the bar's
            // range through ClampViewportLeftColumn, and writes that column back into e.NewValue.
            bool hasChildRelations = this.HasHorizontalChildRelations();
            for (int index = 0; index < this.horizontalScrollBars.Length; index++)
            {
                if (sender == this.horizontalScrollBars[index])
                {
                    if (isGanttSheet)
                    {
                        this.SetViewportPosition(index, 0, e.NewValue, true);
                        return;
                    }
                    if (hasChildRelations)
                    {
                        int newLeft = 0;
                        int leftColumn = this.GetViewportLeftColumn(index);
                        // Here GetVisibleColumnIndex is called with its last argument true,
                        // whereas the pixel handler passes false.
                        leftColumn = this.GetVisibleColumnIndex(leftColumn, false, true);
                        int pageColumns;
                        int previousColumn;
                        int nextColumn;
                        switch (e.Type)
                        {
                            case System.Windows.Forms.ScrollEventType.First:
                                // First sets column 0. The clamp then returns the column the bar
                                // should show.
                                this.SetViewportLeftColumn(index, 0, false);
                                newLeft = this.ClampViewportLeftColumn(index, ((FpScrollBar)sender).Maximum, ((FpScrollBar)sender).Minimum);
                                e.NewValue = newLeft;
                                return;

                            case System.Windows.Forms.ScrollEventType.Last:
                                if (sheet == null)
                                {
                                    return;
                                }
                                // Last treats e.NewValue as the target column index. A missing
                                // sheet returns without any change.
                                this.SetViewportLeftColumn(index, this.GetVisibleColumnIndex(e.NewValue, false, true), false);
                                newLeft = this.ClampViewportLeftColumn(index, ((FpScrollBar)sender).Maximum, ((FpScrollBar)sender).Minimum);
                                e.NewValue = newLeft;
                                return;

                            case System.Windows.Forms.ScrollEventType.LargeDecrement:
                                // Pages back by the CountColumnsBackwardInViewport result, the
                                // same column-mode rule the pixel handler uses.
                                this.SetViewportLeftColumn(index, this.FindVisibleColumnBackward(leftColumn - this.CountColumnsBackwardInViewport(index, leftColumn), false, false), false);
                                newLeft = this.ClampViewportLeftColumn(index, ((FpScrollBar)sender).Maximum, ((FpScrollBar)sender).Minimum);
                                e.NewValue = newLeft;
                                return;

                            case System.Windows.Forms.ScrollEventType.LargeIncrement:
                                // Pages forward by the number of columns visible from leftColumn.
                                pageColumns = this.GetVisibleColumnCount(index, leftColumn);
                                this.SetViewportLeftColumn(index, this.GetVisibleColumnIndex(leftColumn + pageColumns, false, true), false);
                                newLeft = this.ClampViewportLeftColumn(index, ((FpScrollBar)sender).Maximum, ((FpScrollBar)sender).Minimum);
                                e.NewValue = newLeft;
                                return;

                            case System.Windows.Forms.ScrollEventType.SmallDecrement:
                                previousColumn = leftColumn;
                                // Steps back ViewportHeight columns, one FindVisibleColumnBackward
                                // call per step, and applies the result through ApplyLeftColumn.
                                for (int step = this.ViewportHeight; step > 0; step--)
                                {
                                    previousColumn = this.FindVisibleColumnBackward(previousColumn - 1, false, true);
                                }
                                this.ApplyLeftColumn(sheet, index, previousColumn, true);
                                newLeft = this.ClampViewportLeftColumn(index, ((FpScrollBar)sender).Maximum, ((FpScrollBar)sender).Minimum);
                                e.NewValue = newLeft;
                                return;

                            case System.Windows.Forms.ScrollEventType.SmallIncrement:
                                nextColumn = leftColumn;
                                // Nothing moves when leftColumn is already the last column. The
                                // clamp still runs and writes e.NewValue.
                                if (nextColumn < (sheet.ColumnCount - 1))
                                {
                                    for (int step = 0; step < this.ViewportHeight; step++)
                                    {
                                        nextColumn = this.GetVisibleColumnIndex(nextColumn + 1, false, true);
                                    }
                                    // When IsVerticalSplit is set, the stepped column is capped at
                                    // ColumnCount - 1.
                                    this.ApplyLeftColumn(sheet, index, this.IsVerticalSplit ? Math.Min(sheet.ColumnCount - 1, nextColumn) : nextColumn, true);
                                }
                                newLeft = this.ClampViewportLeftColumn(index, ((FpScrollBar)sender).Maximum, ((FpScrollBar)sender).Minimum);
                                e.NewValue = newLeft;
                                return;

                            case System.Windows.Forms.ScrollEventType.ThumbPosition:
                                // Dropping the thumb searches forward from the requested column
                                // when moving right, and backward when moving left.
                                if (e.NewValue >= this.GetViewportLeftColumn(index))
                                {
                                    this.ApplyLeftColumn(sheet, index, this.GetVisibleColumnIndex(e.NewValue, false, true), true);
                                }
                                else
                                {
                                    this.ApplyLeftColumn(sheet, index, this.FindVisibleColumnBackward(e.NewValue, false, true), true);
                                }
                                newLeft = this.ClampViewportLeftColumn(index, ((FpScrollBar)sender).Maximum, ((FpScrollBar)sender).Minimum);
                                e.NewValue = newLeft;
                                this.HideTip();
                                return;

                            case System.Windows.Forms.ScrollEventType.ThumbTrack:
                                {
                                    if ((this.ScrollBarTrackPolicy == FarPoint.Win.Spread.ScrollBarTrackPolicy.Both) || (this.ScrollBarTrackPolicy == FarPoint.Win.Spread.ScrollBarTrackPolicy.Horizontal))
                                    {
                                        int backwardColumn;
                                        // Dragging right applies the forward search result.
                                        // Dragging left applies a column only when
                                        // FindVisibleColumnBackward returns e.NewValue unchanged;
                                        // otherwise the viewport stays where it is.
                                        if (e.NewValue >= this.GetViewportLeftColumn(index))
                                        {
                                            this.ApplyLeftColumn(sheet, index, this.GetVisibleColumnIndex(e.NewValue, false, true), true);
                                        }
                                        else
                                        {
                                            backwardColumn = this.FindVisibleColumnBackward(e.NewValue, false, false);
                                            if (backwardColumn == e.NewValue)
                                            {
                                                this.ApplyLeftColumn(sheet, index, backwardColumn, true);
                                            }
                                        }
                                        newLeft = this.ClampViewportLeftColumn(index, ((FpScrollBar)sender).Maximum, ((FpScrollBar)sender).Minimum);
                                        e.NewValue = newLeft;
                                        this.spreadControl.Update();
                                    }
                                    // Without a horizontal ScrollTipPolicy this break leaves the
                                    // switch, and the break after the if/else ends the loop.
                                    if ((this.ScrollTipPolicy != FarPoint.Win.Spread.ScrollTipPolicy.Both) && (this.ScrollTipPolicy != FarPoint.Win.Spread.ScrollTipPolicy.Horizontal))
                                    {
                                        break;
                                    }
                                    FpScrollBar scrollBar = sender as FpScrollBar;
                                    Point thumbLocation = scrollBar.p_a;
                                    Point tipLocation;
                                    if (this.IsLeftToRight())
                                    {
                                        tipLocation = new Point(scrollBar.Left + thumbLocation.X - 20, scrollBar.Top);
                                    }
                                    else
                                    {
                                        tipLocation = new Point(scrollBar.Left + thumbLocation.X, scrollBar.Top);
                                    }
                                    tipLocation = this.spreadControl.PointToScreen(tipLocation);
                                    int tipColumn;
                                    // Picks the tip column with the same forward-or-backward
                                    // search as the pixel handler, but starts from e.NewValue as a
                                    // column index.
                                    if (e.NewValue >= this.GetViewportLeftColumn(index))
                                    {
                                        tipColumn = Math.Min(this.GetVisibleColumnIndex(e.NewValue, false, true), sheet.ColumnCount - 1);
                                        if (!sheet.GetColumnVisible(tipColumn))
                                        {
                                            tipColumn = Math.Min(this.FindVisibleColumnBackward(e.NewValue, false, false), sheet.ColumnCount - 1);
                                        }
                                    }
                                    else
                                    {
                                        tipColumn = Math.Min(this.FindVisibleColumnBackward(e.NewValue, false, false), sheet.ColumnCount - 1);
                                        if (!sheet.GetColumnVisible(tipColumn))
                                        {
                                            tipColumn = Math.Min(this.GetVisibleColumnIndex(e.NewValue, false, true), sheet.ColumnCount - 1);
                                        }
                                    }
                                    string tipLabel = "Column: ";
                                    tipLabel = ResourceHolder.Resources.GetString("Column");
                                    ScrollTipFetchEventArgs tipArgs = new ScrollTipFetchEventArgs(this, tipLabel + (tipColumn + this.GetSheetView().StartingColumnNumber).ToString(), -1, tipColumn, true);
                                    // A hidden column or -1 shows no tip. A declined ShowTip also
                                    // shows none.
                                    if (!sheet.GetColumnVisible(tipColumn) || (tipColumn == -1))
                                    {
                                        break;
                                    }
                                    this.spreadControl.ShouldShowScrollTip(tipArgs);
                                    if (!tipArgs.ShowTip)
                                    {
                                        break;
                                    }
                                    if (this.ActionButton.BackgroundImage != null)
                                    {
                                        this.ActionButton.BackgroundImage.Dispose();
                                        this.ActionButton.BackgroundImage = null;
                                    }
                                    ShowTip(tipLocation, false, tipArgs.TipText, true, 80, false, false);
                                    break;
                                }

                            case System.Windows.Forms.ScrollEventType.EndScroll:
                                this.HideTip();
                                return;

                            default:
                                return;
                        }
                    }
                    else
                    {
                        // All other sheets go to the pixel-based handler, with the bar's index as
                        // the viewport index.
                        HandleHorizontalScroll(sender, index, e);
                        return;
                    }
                    // Only ThumbTrack reaches this break. It stops the search loop, because a
                    // matching bar has been handled.
                    break;
                }
            }
        }

        /// <summary>
        /// True when GetVisibleColumnIndex, started from FrozenColumnCount, lands on column and
        /// column is not FrozenColumnCount itself. Example: with FrozenColumnCount 2, if the lookup
        /// maps 2 to 3, column 3 gives true while column 2 gives false.
        /// </summary>
        private bool IsFrozenColumnBoundary(SheetView sheet, int column)
        {
            return ((column != sheet.FrozenColumnCount) && (this.GetVisibleColumnIndex(sheet.FrozenColumnCount, false, true) == column));
        }

        /// <summary>
        /// Row counterpart of the frozen-column test, using FindVisibleRowForward from
        /// FrozenRowCount.
        /// </summary>
        private bool IsFrozenRowBoundary(SheetView sheet, int row)
        {
            int frozenRowCount = sheet.FrozenRowCount;
            return ((row != frozenRowCount) && (this.FindVisibleRowForward(frozenRowCount, true) == row));
        }

        /// <summary>
        /// Fits the viewport's stored left column into [minimum, maximum] and returns the result.
        /// Min is applied before Max, so minimum wins if it exceeds maximum. The viewport is
        /// written back only when a special case changes the value. A value merely pulled into
        /// range is returned but not stored.
        /// </summary>
        private int ClampViewportLeftColumn(int viewportIndex, int maximum, int minimum)
        {
            SheetView sheet = GetSheetView();
            int leftColumn = GetViewportLeftColumn(viewportIndex);
            bool changed = false;
            int column = Math.Max(Math.Min(leftColumn, maximum), minimum);
            // If the clamped column is the first visible column, it snaps to minimum. Example:
            // minimum 0 with columns 0 and 1 hidden makes first-visible column 2 report 0, and the
            // viewport is reset to 0.
            if (column == GetFirstVisibleColumn())
            {
                int previous = column;
                column = minimum;
                changed = previous != column;
            }
            else if (column >= sheet.ColumnCount)
            {
                int lastColumn = sheet.ColumnCount - 1;
                // A column past the end is pulled back to ColumnCount - 1, but only when that
                // index lies inside the bar's range.
                if ((lastColumn >= minimum) && (lastColumn <= maximum))
                {
                    column = lastColumn;
                    changed = true;
                }
            }
            if (changed)
            {
                SetViewportLeftColumn(viewportIndex, column, false);
            }
            return column;
        }

        /// <summary>
        /// Row counterpart of ClampViewportLeftColumn. It snaps the first visible row to minimum,
        /// pulls a row past the end back to RowCount - 1 when that fits the range, and stores the
        /// row only when one of these cases changes it.
        /// </summary>
        private int ClampViewportTopRow(int viewportIndex, int maximum, int minimum)
        {
            bool changed = false;
            int row = Math.Max(Math.Min(GetViewportTopRow(viewportIndex), maximum), minimum);
            if (row == this.GetFirstVisibleRow())
            {
                int previous = row;
                row = minimum;
                changed = !(previous == row);
            }
            else
            {
                SheetView sheet = GetSheetView();
                if (row >= sheet.RowCount)
                {
                    int lastRow = sheet.RowCount - 1;
                    if ((lastRow >= minimum) && (lastRow <= maximum))
                    {
                        row = lastRow;
                        changed = true;
                    }
                }
            }
            if (changed)
            {
                this.SetViewportTopRow(viewportIndex, row, false);
            }
            return row;
        }

        /// <summary>
        /// Drops the cached tip window when it is owned by a form other than the one holding the
        /// control, so ActionButton builds a new one for the current form.
        /// </summary>
        private ClickableButton GetScrollTip()
        {
            if (((this.scrollTipWindow != null) && (this.scrollTipWindow.Owner != null)) && (this.scrollTipWindow.Owner != this.spreadControl.FindForm()))
            {
                this.scrollTipWindow = null;
            }
            return ActionButton;
        }

        /// <summary>
        /// Lazily creates the tip button on first access. It subscribes to Disposed so a disposed
        /// button is never handed out again, and sets IsTipHandlePending for each new instance.
        /// </summary>
        internal ClickableButton ActionButton
        {
            get
            {
                if (this.scrollTipWindow == null)
                {
                    this.scrollTipWindow = new ClickableButton();
                    scrollTipWindow.Disposed += new EventHandler(this.OnScrollTipDisposed);
                    this.IsTipHandlePending = true;
                }
                return this.scrollTipWindow;
            }
        }

        /// <summary>
        /// Clearing the field makes the next ActionButton access create a new button.
        /// </summary>
        private void OnScrollTipDisposed(object sender, EventArgs e)
        {
            this.scrollTipWindow = null;
        }

        /// <summary>
        /// Moves count rows forward, one FindVisibleRowForward call per row. It returns -1 when the
        /// result reaches RowCount. Example: row 5 with count 2 and no hidden rows gives 7. If a
        /// lookup returns a negative row, the loop stops and that negative value is returned.
        /// </summary>
        private int OffsetRowForward(int row, int count)
        {
            SheetView sheet = this.GetSheetView();
            int rowCount = sheet.RowCount;
            {
                int moved = 0;
                int next;
                for (; row >= 0 && moved < count; row = next, moved++)
                {
                    next = row + 1;
                    next = this.FindVisibleRowForward(next, false);
                }
            }
            if (row < rowCount)
            {
                return row;
            }
            return -1;
        }

        /// <summary>
        /// Moves count rows back, one FindVisibleRowBackward call per row. It stops as soon as the
        /// row goes negative and returns -1 in that case.
        /// </summary>
        private int OffsetRowBackward(int row, int count)
        {
            SheetView sheet = this.GetSheetView();
            {
                int moved = 0;
                int previous;
                for (; row >= 0 && moved < count; row = previous, moved++)
                {
                    previous = row - 1;
                    previous = this.FindVisibleRowBackward(previous, false);
                }
            }
            if (row >= 0)
            {
                return row;
            }
            return -1;
        }

        /// <summary>
        /// Clamps a scroll value into [minimum, maximum]. Example: 900 with maximum 800 and minimum
        /// 0 gives 800. If minimum is greater than maximum, minimum wins.
        /// </summary>
        private int ClampScrollValue(int value, int maximum, int minimum)
        {
            return Math.Max(Math.Min(value, maximum), minimum);
        }

        /// <summary>
        /// Vertical counterpart of HandleHorizontalScroll. Rows and contentVerticalLayoutEngine
        /// take the place of columns, and SetViewportColumnCore receives the row and its pixel
        /// offset. Small steps use ViewportWidth as their count or pixel distance.
        /// </summary>
        private void HandleVerticalScroll(object sender, int viewportIndex, System.Windows.Forms.ScrollEventArgs e)
        {
            // Same save, clear and restore of the gripper flag as the horizontal handler. The
            // early return in Last also skips the restore here.
            bool gripperPainted = touchSelectionGripperShouldBePainted;
            touchSelectionGripperShouldBePainted = false;

            if (IsTouchStatus)
            {
                GetActiveWorkbook().UpdateSelectionBorders();
            }

            // The top row is moved onto a row through FindVisibleRowForward before any arithmetic.
            // topOffset is the pixel offset inside that row.
            int topRow = GetViewportTopRow(viewportIndex);
            topRow = FindVisibleRowForward(topRow, false);
            int topOffset = GetViewportTopOffset(viewportIndex);
            int offset;
            int position = 0;
            SheetView sheet;
            int lastRow;
            Rectangle bounds;
            switch (e.Type)
            {
                case System.Windows.Forms.ScrollEventType.First:
                    // First sets row 0 with offset 0 and leaves e.NewValue untouched.
                    SetViewportColumnCore(viewportIndex, 0, 0, true);
                    break;

                case System.Windows.Forms.ScrollEventType.Last:
                    sheet = GetSheetView();
                    if (sheet == null)
                    {
                        return;
                    }
                    // Splits the pixel into a row and an offset, sets it, and rebuilds the thumb
                    // value from the landed Top plus the offset, clamped into the bar's range.
                    lastRow = contentVerticalLayoutEngine.GetIndexAndOffset(e.NewValue, out offset);
                    SetViewportColumnCore(viewportIndex, lastRow, offset, true);
                    bounds = contentVerticalLayoutEngine.GetItemBounds(GetViewportTopRow(viewportIndex));
                    position = bounds.Top + GetViewportTopOffset(viewportIndex);
                    e.NewValue = ClampScrollValue(position, ((FpScrollBar)sender).Maximum, ((FpScrollBar)sender).Minimum);
                    break;

                case System.Windows.Forms.ScrollEventType.LargeDecrement:
                    if ((this.verticalScrollMode != VerticalScrollMode.Pixel) && (this.verticalScrollMode != VerticalScrollMode.SmoothScroll))
                    {
                        // Row mode pages up by CountRowsBackwardInViewport rows, then settles
                        // through FindVisibleRowBackward with offset 0.
                        topRow = FindVisibleRowBackward(topRow - CountRowsBackwardInViewport(viewportIndex, topRow), false);
                        SetViewportColumnCore(viewportIndex, topRow, 0, true);
                    }
                    else
                    {
                        bounds = contentVerticalLayoutEngine.GetItemBounds(topRow);
                        // Pixel mode subtracts one viewport height and floors the result at 0.
                        // Example: Top 400, offset 10 and height 300 give pixel 110.
                        int previousPixel = bounds.Top + topOffset;
                        previousPixel -= GetViewportHeight(viewportIndex, true);
                        previousPixel = Math.Max(previousPixel, 0);
                        int previousRow = contentVerticalLayoutEngine.GetIndexAndOffset(previousPixel, out offset);
                        topRow = previousRow;
                        SetViewportColumnCore(viewportIndex, topRow, offset, true);
                    }
                    bounds = contentVerticalLayoutEngine.GetItemBounds(GetViewportTopRow(viewportIndex));
                    position = bounds.Top + GetViewportTopOffset(viewportIndex);
                    e.NewValue = ClampScrollValue(position, ((FpScrollBar)sender).Maximum, ((FpScrollBar)sender).Minimum);
                    break;

                case System.Windows.Forms.ScrollEventType.LargeIncrement:
                    if ((this.verticalScrollMode != VerticalScrollMode.Pixel) && (this.verticalScrollMode != VerticalScrollMode.SmoothScroll))
                    {
                        // Row mode pages down by the number of rows visible from topRow, then
                        // settles through FindVisibleRowForward.
                        topRow = FindVisibleRowForward(topRow + GetVisibleRowCount(viewportIndex, topRow), false);
                        SetViewportColumnCore(viewportIndex, topRow, 0, true);
                    }
                    else
                    {
                        bounds = contentVerticalLayoutEngine.GetItemBounds(topRow);
                        // Pixel mode adds one viewport height with no cap at the content's end.
                        // The clamp on e.NewValue below is what bounds the thumb.
                        int nextPixel = bounds.Top + topOffset;
                        nextPixel += GetViewportHeight(viewportIndex, true);
                        int nextRow = contentVerticalLayoutEngine.GetIndexAndOffset(nextPixel, out offset);
                        topRow = nextRow;
                        SetViewportColumnCore(viewportIndex, topRow, offset, true);
                    }
                    bounds = contentVerticalLayoutEngine.GetItemBounds(GetViewportTopRow(viewportIndex));
                    position = bounds.Top + GetViewportTopOffset(viewportIndex);
                    e.NewValue = ClampScrollValue(position, ((FpScrollBar)sender).Maximum, ((FpScrollBar)sender).Minimum);
                    break;

                case System.Windows.Forms.ScrollEventType.SmallDecrement:
                    if ((this.verticalScrollMode != VerticalScrollMode.Pixel) && (this.verticalScrollMode != VerticalScrollMode.SmoothScroll))
                    {
                        int row = topRow;
                        // Row mode steps back ViewportWidth rows. The thumb value uses the new
                        // row's Top with no offset.
                        for (int step = this.ViewportWidth; step > 0; step--)
                        {
                            row = FindVisibleRowBackward(row - 1, false);
                        }
                        SetViewportTopRow(viewportIndex, row, false);
                        bounds = contentVerticalLayoutEngine.GetItemBounds(GetViewportTopRow(viewportIndex));
                        position = bounds.Top;
                        e.NewValue = ClampScrollValue(position, ((FpScrollBar)sender).Maximum, ((FpScrollBar)sender).Minimum);
                    }
                    else
                    {
                        bounds = contentVerticalLayoutEngine.GetItemBounds(topRow);
                        int currentPixel = bounds.Top + topOffset;
                        // Pixel mode moves back ViewportWidth pixels, floored at 0. At row 0 or
                        // below, the raw pixel becomes the offset. The active selection is
                        // refreshed afterwards, and e.NewValue is not rewritten.
                        int targetPixel = currentPixel - this.ViewportWidth;
                        targetPixel = Math.Max(targetPixel, 0);
                        int targetRow = contentVerticalLayoutEngine.GetIndexAndOffsetSnapped(targetPixel, out offset, false);
                        if (targetRow <= 0)
                        {
                            SetViewportColumnCore(viewportIndex, targetRow, targetPixel, true);
                        }
                        else
                        {
                            SetViewportColumnCore(viewportIndex, targetRow, offset, true);
                        }
                        UpdateActiveSelection(false);
                    }
                    break;

                case System.Windows.Forms.ScrollEventType.SmallIncrement:
                    if ((this.verticalScrollMode != VerticalScrollMode.Pixel) && (this.verticalScrollMode != VerticalScrollMode.SmoothScroll))
                    {
                        sheet = GetSheetView();
                        int row = topRow;
                        // Row mode steps forward ViewportWidth rows through FindVisibleRowForward.
                        // No cap at RowCount is applied here.
                        for (int step = 0; step < this.ViewportWidth; step++)
                        {
                            row = FindVisibleRowForward(row + 1, false);
                        }
                        SetViewportTopRow(viewportIndex, row, false);
                        bounds = contentVerticalLayoutEngine.GetItemBounds(GetViewportTopRow(viewportIndex));
                        position = bounds.Top;
                        e.NewValue = ClampScrollValue(position, ((FpScrollBar)sender).Maximum, ((FpScrollBar)sender).Minimum);
                    }
                    else
                    {
                        bounds = contentVerticalLayoutEngine.GetItemBounds(topRow);
                        int currentPixel = bounds.Top + topOffset;
                        // Pixel mode moves forward ViewportWidth pixels, capped at the Bottom of
                        // the content bounds. Both branches make the same call, and e.NewValue is
                        // left as supplied.
                        int targetPixel = currentPixel + this.ViewportWidth;
                        int limit = targetPixel;
                        bounds = contentVerticalLayoutEngine.GetContentBounds();
                        targetPixel = Math.Min(limit, bounds.Bottom);
                        int targetRow = contentVerticalLayoutEngine.GetIndexAndOffsetSnapped(targetPixel, out offset, false);
                        if (targetRow > 0)
                        {
                            SetViewportColumnCore(viewportIndex, targetRow, offset, true);
                        }
                        else
                        {
                            SetViewportColumnCore(viewportIndex, targetRow, offset, true);
                        }
                    }
                    break;

                case System.Windows.Forms.ScrollEventType.ThumbPosition:
                    // Pixel and SmoothScroll modes map the dropped thumb pixel straight to a row
                    // and an offset. Both branches make the same call.
                    if ((this.verticalScrollMode == VerticalScrollMode.Pixel) || (this.verticalScrollMode == VerticalScrollMode.SmoothScroll))
                    {
                        int thumbPixel = e.NewValue;
                        int thumbRow = contentVerticalLayoutEngine.GetIndexAndOffset(thumbPixel, out offset);
                        if (thumbRow <= 0)
                        {
                            SetViewportColumnCore(viewportIndex, thumbRow, offset, true);
                        }
                        else
                        {
                            SetViewportColumnCore(viewportIndex, thumbRow, offset, true);
                        }
                    }
                    else if (this.verticalScrollMode == VerticalScrollMode.SmoothScrollWithPixel)
                    {
                        int thumbPixel = e.NewValue;
                        int thumbRow = this.contentVerticalLayoutEngine.GetIndexAndOffset(thumbPixel, out offset);
                        Rectangle thumbBounds = this.contentVerticalLayoutEngine.GetItemBounds(thumbRow);
                        // SmoothScrollWithPixel rounds to the nearer row start. Past half the row
                        // height it moves to the next row, with offset 0. Example: height 20 and
                        // offset 11 (more than 10) move on one row.
                        if (offset > (thumbBounds.Height / 2))
                        {
                            thumbRow++;
                        }
                        this.SetViewportColumnCore(viewportIndex, thumbRow, 0, true);
                        bounds = this.contentVerticalLayoutEngine.GetItemBounds(this.GetViewportTopRow(viewportIndex));
                        position = bounds.Top;
                        e.NewValue = this.ClampScrollValue(position, ((FpScrollBar)sender).Maximum, ((FpScrollBar)sender).Minimum);
                    }
                    HideTip();
                    break;

                case System.Windows.Forms.ScrollEventType.ThumbTrack:
                    // The viewport follows the thumb only when the track policy includes the
                    // vertical direction. A pixel exactly on a row's Bottom edge counts as the
                    // next row, and at row 0 or below the raw pixel becomes the offset.
                    if ((this.ScrollBarTrackPolicy == FarPoint.Win.Spread.ScrollBarTrackPolicy.Both) || (this.ScrollBarTrackPolicy == FarPoint.Win.Spread.ScrollBarTrackPolicy.Vertical))
                    {
                        int trackPixel = e.NewValue;
                        int trackRow = contentVerticalLayoutEngine.GetIndexAndOffset(trackPixel, out offset);
                        Rectangle trackBounds = contentVerticalLayoutEngine.GetItemBounds(trackRow);
                        if (trackPixel == trackBounds.Bottom)
                        {
                            trackRow++;
                        }
                        if (trackRow > 0)
                        {
                            SetViewportColumnCore(viewportIndex, trackRow, offset, true);
                        }
                        else
                        {
                            SetViewportColumnCore(viewportIndex, trackRow, trackPixel, true);
                        }
                        spreadControl.Update();
                    }
                    if ((this.ScrollTipPolicy == FarPoint.Win.Spread.ScrollTipPolicy.Both) || (this.ScrollTipPolicy == FarPoint.Win.Spread.ScrollTipPolicy.Vertical))
                    {
                        FpScrollBar scrollBar = sender as FpScrollBar;
                        Point thumbLocation = scrollBar.p_a;
                        // The tip sits at the bar's left edge, 20 pixels above the y read from
                        // p_a. There is no right-to-left adjustment.
                        Point tipLocation = new Point(scrollBar.Left, scrollBar.Top + thumbLocation.Y - 20);
                        tipLocation = spreadControl.PointToScreen(tipLocation);
                        SheetView tipSheet = GetSheetView();
                        int tipRow, rowOffset;
                        // tipRow is one-based here: the row index under the thumb plus 1.
                        tipRow = contentVerticalLayoutEngine.GetIndexAndOffset(e.NewValue, out rowOffset) + 1;
                        string tipLabel = "Row: ";
                        tipLabel = ResourceHolder.Resources.GetString("Row");
                        // When tracking is active and the thumb's row differs from the new top
                        // row, the tip shows topRow. That is the row read at the start of this
                        // call, before this drag step moved the viewport.
                        if (((this.ScrollBarTrackPolicy == FarPoint.Win.Spread.ScrollBarTrackPolicy.Both) || (this.ScrollBarTrackPolicy == FarPoint.Win.Spread.ScrollBarTrackPolicy.Vertical)) && (tipRow != (GetViewportTopRow(viewportIndex) + 1)))
                        {
                            tipRow = topRow + 1;
                        }
                        else
                        {
                            // Otherwise it searches for a shown row, forward first when at or
                            // below the top row and backward first when above it. A hidden row and
                            // a row of height 0 both count as not shown.
                            int startRow = tipRow;
                            if ((tipRow - 1) >= GetViewportTopRow(viewportIndex))
                            {
                                tipRow = FindVisibleRowForward(startRow - 1, false) + 1;
                                if (!tipSheet.GetRowVisible(tipRow - 1) || (tipSheet.GetRowHeight(tipRow - 1) == 0))
                                {
                                    tipRow = FindVisibleRowBackward(startRow - 1, false) + 1;
                                }
                            }
                            else
                            {
                                tipRow = FindVisibleRowBackward(startRow - 1, false) + 1;
                                if (!tipSheet.GetRowVisible(tipRow - 1) || (tipSheet.GetRowHeight(tipRow - 1) == 0))
                                {
                                    tipRow = FindVisibleRowForward(startRow - 1, false) + 1;
                                }
                            }
                        }
                        ScrollTipFetchEventArgs tipArgs;
                        // The displayed number adds StartingRowNumber to the zero-based index. The
                        // last constructor argument is true only for a row that exists and is
                        // visible.
                        if (((tipRow - 1) >= 0) && tipSheet.GetRowVisible(tipRow - 1))
                        {
                            tipRow = (tipRow - 1) + tipSheet.StartingRowNumber;
                            tipArgs = new ScrollTipFetchEventArgs(this, tipLabel + tipRow.ToString(), tipRow, -1, true);
                        }
                        else
                        {
                            tipRow = (tipRow - 1) + tipSheet.StartingRowNumber;
                            tipArgs = new ScrollTipFetchEventArgs(this, tipLabel + tipRow.ToString(), tipRow, -1, false);
                        }
                        spreadControl.ShouldShowScrollTip(tipArgs);
                        if (tipArgs.ShowTip)
                        {
                            if (tipSheet != null)
                            {
                                // The sheet's ScaleDimensionX is copied onto the button before its
                                // content is rendered.
                                ActionButton.p_c = tipSheet.ScaleDimensionX;
                            }
                            ActionButton.Text = tipArgs.TipText;
                            // StartingRowNumber is subtracted again so RenderContent receives the
                            // zero-based row. A rendered image sets the button's Height and its
                            // p_a from the image's size.
                            ActionButton.BackgroundImage = RenderContext.RenderContent(tipRow - tipSheet.StartingRowNumber);
                            if (ActionButton.BackgroundImage != null)
                            {
                                ActionButton.p_a = ActionButton.BackgroundImage.Width;
                                ActionButton.Height = ActionButton.BackgroundImage.Height;
                            }
                            // The tip appears only if an image was rendered or the row-number
                            // policy is not Never. Otherwise nothing is shown even when ShowTip is
                            // true.
                            if ((ActionButton.BackgroundImage != null) || ((tipSheet != null) && (tipSheet.ScrollingContentInfo.RowNumberPolicy != ScrollingContentRowNumberPolicy.Never)))
                            {
                                ShowTip(tipLocation, false, tipArgs.TipText, true, 80, false, true);
                            }
                        }
                    }
                    break;

                case System.Windows.Forms.ScrollEventType.EndScroll:
                    HideTip();
                    break;

                default:
                    break;
            }
            // Puts back the gripper flag saved at entry.
            touchSelectionGripperShouldBePainted = gripperPainted;

        }
    }
}
