/*
 * Keeps the sheet's scroll bars in step with its viewports. A vertical scroll event is matched to
 * its pane. The event value is then turned into a viewport top row: by row index when
 * HasVerticalChildRelations is true, and through HandleVerticalScroll otherwise. The value that
 * results is written back into the event. UpdateScrollBars rebuilds the horizontal bar array
 * whenever it is null, the pane count changes, or a reset is asked for. It copies the current
 * bar's type, buttons, renderer and handlers onto every new bar, then sets each bar's range, value
 * and bounds. It works in column units when child relations apply, and in pixel units through
 * LayoutHorizontalScrollBar otherwise. LayoutVerticalScrollBar does the same pixel layout for
 * rows. The Detach methods unhook and remove the bars and null the arrays, which is what makes the
 * next update recreate them.
 */
using System;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;
using System.Runtime.Serialization;
using System.Text;
using FarPoint.Win.Spread.Model;
using System.Collections.Generic;
using FarPoint.Win.Spread.UI;
using FarPoint.Win.Spread.InputMap;
using FarPoint.Win;
using System.Security.Permissions;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Represents the part of the <see cref="FarPoint.Win.Spread.RalraNo">RalraNo control</see> that contains the contents of a <see cref="FarPoint.Win.Spread.SheetView">sheet.</see>
    /// </summary>
    /// <remarks>
    /// <para>
    /// SpreadView provides properties and methods that enable users to manipulate the spread sheet contents. This class cannot be inherited. Items of this type are returned by various methods and properties of the <see cref="FarPoint.Win.Spread.RalraNo"></see> class. The sheet contents that SpreadView represents and manipulates are held in a <see cref="FarPoint.Win.Spread.SheetView">SheetView</see> object. This object has the sheet data (cells, rows, columns, etc.).
    /// </para>
    /// </remarks>
    public partial class SpreadView : ISerializable, IDisposable, IFormulaContext
    {
        #region ScrollBar Event
        /// <summary>
        /// 垂直スクロールバースクロールイベントハンドラ
        /// </summary>
        /// <param name="sender">スクロールバー</param>
        /// <param name="e">スクロールイベント</param>
        private void HandleScrollBarScroll2(object sender, ScrollEventArgs e)
        {
            // The sheet may be null here, so isGantt is false without a sheet; several cases below
            // fetch the sheet again before they use it.
            SheetView sheetview = GetSheetView();
            bool isGantt = sheetview != null && sheetview.Worksheet.Type == GrapeCity.Spreadsheet.WorksheetType.GanttSheet;
            // When this is true, scroll values are read as row indices; when it is false, the
            // pixel-based HandleVerticalScroll deals with the event.
            bool allowvscroll = HasVerticalChildRelations();

            // Set to -1 before the sender is looked up; nothing in this method sets it again.
            activeScrollBarIndex = -1;
            // 垂直スクロールバーを特定
            for (int i = 0; i < VerticalScrollBars.Length; i++)
            {
                // The sender is matched by reference, and its position i is the pane index passed
                // to every viewport call; a sender not in the array falls through and nothing
                // happens.
                if (sender == VerticalScrollBars[i])
                {
                    // ガントシートの場合は、ガントシートスクロールに専念する
                    if (isGantt)
                    {
                        // Gantt sheets skip all row logic: the new value is passed as the offset,
                        // with 0 in the row slot of SetViewportColumnCore, and the method returns.
                        SetViewportColumnCore(i, 0, e.NewValue, true);
                        return;
                    }

                    if (allowvscroll)
                    {
                        int val = 0;
                        // The top row is pushed forward to the first visible row, so paging and
                        // stepping start from a row that is really shown.
                        int top = GetViewportTopRow(i);
                        top = FindVisibleRowForward(top, true);
                        switch (e.Type)
                        {
                            // Every case follows the same pattern: move the viewport, clamp its
                            // top row against the bar's Maximum and Minimum, and write the clamped
                            // value into e.NewValue so the thumb shows the real position.
                            case ScrollEventType.First:
                                SetViewportTopRow(i, 0, false);
                                val = ClampViewportTopRow(i, ((FpScrollBar)sender).Maximum, ((FpScrollBar)sender).Minimum);
                                e.NewValue = val;
                                break;
                            case ScrollEventType.Last:
                                // Without a sheet the event is left unchanged and no clamp runs.
                                if (sheetview == null) return;
                                SetViewportTopRow(i, FindVisibleRowForward(e.NewValue, true), false);
                                val = ClampViewportTopRow(i, ((FpScrollBar)sender).Maximum, ((FpScrollBar)sender).Minimum);
                                e.NewValue = val;
                                break;
                            case ScrollEventType.LargeDecrement:
                                // Pages back by the number of rows that fit above the current top,
                                // then snaps to a visible row at or before that point. For
                                // example, with top 40 and 15 rows fitting, the target is row 25
                                // or the nearest visible row before it.
                                SetViewportTopRow(i, FindVisibleRowBackward(top - CountRowsBackwardInViewport(i, top), true), false);
                                val = ClampViewportTopRow(i, ((FpScrollBar)sender).Maximum, ((FpScrollBar)sender).Minimum);
                                e.NewValue = val;
                                break;
                            case ScrollEventType.LargeIncrement:
                                // Pages forward by the visible row count. For example, top 10 with
                                // 20 rows visible targets row 30, or the next visible row after
                                // it.
                                SetViewportTopRow(i, FindVisibleRowForward(top + GetVisibleRowCount(i, top), true), false);
                                val = ClampViewportTopRow(i, ((FpScrollBar)sender).Maximum, ((FpScrollBar)sender).Minimum);
                                e.NewValue = val;
                                break;
                            case ScrollEventType.SmallDecrement:
                                sheetview = GetSheetView();
                                int num1 = top;
                                // Steps back ViewportWidth times, and each step moves to the
                                // nearest visible row above the last one. For example, with one
                                // step, top 10 and rows 8 and 9 hidden, the result is row 7.
                                for (int j = ViewportWidth; j > 0; j--)
                                {
                                    num1 = FindVisibleRowBackward(num1 - 1, true);
                                }
                                // This goes through SetViewportTopRowChecked with notify true, not
                                // the plain SetViewportTopRow used by the paging cases.
                                this.SetViewportTopRowChecked(sheetview, i, num1, true);
                                val = ClampViewportTopRow(i, ((FpScrollBar)sender).Maximum, ((FpScrollBar)sender).Minimum);
                                e.NewValue = val;
                                break;
                            case ScrollEventType.SmallIncrement:
                                sheetview = GetSheetView();
                                int num2 = top;
                                // On the last row the viewport stays where it is, but the clamp
                                // and write-back still run.
                                if (num2 < sheetview.RowCount - 1)
                                {
                                    for (int j = 0; j < ViewportWidth; j++)
                                    {
                                        num2 = FindVisibleRowForward(num2 + 1, true);
                                    }
                                    this.SetViewportTopRowChecked(sheetview, i, num2, true);
                                }
                                val = ClampViewportTopRow(i, ((FpScrollBar)sender).Maximum, ((FpScrollBar)sender).Minimum);
                                e.NewValue = val;
                                break;
                            case ScrollEventType.ThumbPosition:
                                sheetview = GetSheetView();
                                // The direction of the drag picks the search direction, so a
                                // hidden target snaps the way the thumb moved. For example, with
                                // top 5 and a target of 12 that is hidden, the next visible row
                                // after 12 is used.
                                if (e.NewValue >= this.GetViewportTopRow(i))
                                {
                                    this.SetViewportTopRowChecked(sheetview, i, FindVisibleRowForward(e.NewValue, true), true);
                                }
                                else
                                {
                                    this.SetViewportTopRowChecked(sheetview, i, FindVisibleRowBackward(e.NewValue, true), true);
                                }

                                val = ClampViewportTopRow(i, ((FpScrollBar)sender).Maximum, ((FpScrollBar)sender).Minimum);
                                e.NewValue = val;
                                // On release the tracking tip shown during ThumbTrack is removed.
                                HideTip();
                                break;
                            case ScrollEventType.ThumbTrack:
                                {

                                    // The viewport moves while dragging only when the track policy
                                    // includes vertical; otherwise this case only updates the tip.
                                    if (ScrollBarTrackPolicy == ScrollBarTrackPolicy.Both || ScrollBarTrackPolicy == ScrollBarTrackPolicy.Vertical)
                                    {
                                        sheetview = GetSheetView();
                                        if (e.NewValue >= this.GetViewportTopRow(i))
                                        {
                                            top = FindVisibleRowForward(e.NewValue, true);
                                            this.SetViewportTopRowChecked(sheetview, i, top, true);
                                        }
                                        else
                                        {
                                            // Dragging upward: a found row that is not the frozen
                                            // boundary is applied only when it is the target row
                                            // itself, i.e. the target is visible. A row on the
                                            // frozen boundary makes the first scrollable row,
                                            // FrozenRowCount, the top.
                                            top = FindVisibleRowBackward(e.NewValue, true);
                                            if (!IsFrozenRowBoundary(sheetview, top))
                                            {
                                                if (top == e.NewValue)
                                                {
                                                    SetViewportTopRow(i, top, false);
                                                }
                                            }
                                            else
                                            {
                                                SetViewportTopRow(i, sheetview.FrozenRowCount, false);
                                            }
                                        }
                                        val = ClampViewportTopRow(i, ((FpScrollBar)sender).Maximum, ((FpScrollBar)sender).Minimum);
                                        e.NewValue = val;
                                        // Repaints at once so the sheet follows the thumb during
                                        // the drag.
                                        spreadControl.Update();
                                    }
                                    // The rest of this case builds the scroll tip, and only when
                                    // the tip policy includes vertical.
                                    if (ScrollTipPolicy != ScrollTipPolicy.Both && ScrollTipPolicy != ScrollTipPolicy.Vertical)
                                        break;
                                    FpScrollBar scroll = sender as FpScrollBar;
                                    Point diff = scroll.ThumbLocation;


                                    // The tip is placed 20 pixels above the thumb, measured from
                                    // the bar's own position, and then converted to screen
                                    // coordinates.
                                    Point pnt = new Point(scroll.Left, scroll.Top + diff.Y - 20);

                                    pnt = this.spreadControl.PointToScreen(pnt);
                                    SheetView sht = GetSheetView();
                                    // row is 1-based from here on. For example, a value of 49 on a
                                    // 30-row sheet gives row 30.
                                    int row = Math.Min(e.NewValue + 1, sht.RowCount);
                                    // With child relations and ScrollBarShowMax, the tip row is
                                    // also capped at the start row worked out for this pane.
                                    if (sht.ChildRelationCount > 0 && ScrollBarShowMax)
                                        row = Math.Min(row, CalculateVisibleRowStart(i) + 1);

                                    string tipText = ResourceHolder.Resources.GetString("Row");
                                    bool rowAdjusted = false;
                                    // While the viewport tracks the thumb, the tip names the row
                                    // actually at the top (top + 1), and the hidden-row search
                                    // below is skipped.
                                    if (ScrollBarTrackPolicy == ScrollBarTrackPolicy.Both || ScrollBarTrackPolicy == ScrollBarTrackPolicy.Vertical)
                                    {
                                        if (row != top + 1)
                                        {
                                            row = top + 1;
                                            rowAdjusted = true;
                                        }
                                    }
                                    ScrollTipFetchEventArgs tip;
                                    // For a hidden target, the search runs first in the drag
                                    // direction and then the other way, so the tip names a nearby
                                    // visible row if there is one.
                                    if (!rowAdjusted && !sht.GetRowVisible(row - 1))
                                    {
                                        int rowrow = row;
                                        if (e.NewValue >= e.OldValue)
                                        {
                                            row = FindVisibleRowForward(rowrow - 1, true) + 1;
                                            if (!sht.GetRowVisible(row - 1))
                                            {
                                                row = FindVisibleRowBackward(rowrow - 1, false) + 1;
                                            }
                                        }
                                        else
                                        {
                                            row = FindVisibleRowBackward(rowrow - 1, true) + 1;
                                            if (!sht.GetRowVisible(row - 1))
                                            {
                                                row = FindVisibleRowForward(rowrow - 1, true) + 1;
                                            }
                                        }
                                    }
                                    // Turns the 1-based row into the displayed number: row - 1 +
                                    // StartingRowNumber. For example, row 5 with StartingRowNumber
                                    // 1 shows 5. The last argument records whether that row is
                                    // visible.
                                    if (row - 1 >= 0 && sht.GetRowVisible(row - 1))
                                    {
                                        row = row - 1 + sht.StartingRowNumber;
                                        tip = new ScrollTipFetchEventArgs(this, tipText + row.ToString(), row, -1, true);
                                    }
                                    else
                                    {
                                        row = row - 1 + sht.StartingRowNumber;
                                        tip = new ScrollTipFetchEventArgs(this, tipText + row.ToString(), row, -1, false);
                                    }
                                    // The control may turn the tip off or change its text in this
                                    // call, so tip.ShowTip and tip.TipText are read only
                                    // afterwards.
                                    this.spreadControl.ShouldShowScrollTip(tip);
                                    if (!tip.ShowTip)
                                        break;
                                    if (sht != null)
                                        ActionButton.ScaleDimensionX = sht.ScaleDimensionX;
                                    ActionButton.Text = tip.TipText;
                                    // RenderContent takes the zero-based row again, so
                                    // StartingRowNumber is taken back out.
                                    ActionButton.BackgroundImage = RenderContext.RenderContent(row - sht.StartingRowNumber);
                                    // A rendered image sets the tip's width and height.
                                    if (ActionButton.BackgroundImage != null)
                                    {
                                        ActionButton.TipWidth = ActionButton.BackgroundImage.Width;
                                        ActionButton.Height = ActionButton.BackgroundImage.Height;
                                    }
                                    // Without an image, no tip is shown when there is no sheet or
                                    // its row-number policy is Never.
                                    if (ActionButton.BackgroundImage == null)
                                    {
                                        if (sht == null || sht.ScrollingContentInfo.RowNumberPolicy == ScrollingContentRowNumberPolicy.Never)
                                            break;
                                    }
                                    ShowTip(pnt, false, tip.TipText, true, 80, false, true);
                                    break;
                                }

                            case ScrollEventType.EndScroll:
                                HideTip();
                                break;
                        }
                        // Every event type returns here after the switch once row-based handling
                        // applied; types not listed change nothing.
                        return;
                    }
                    // The pixel-based path used when row-based handling does not apply.
                    HandleVerticalScroll(sender, i, e);
                    return;
                }
            }
        }

        /// <summary>
        /// HorizontalScrollBarをRemove
        /// </summary>
        private void DetachHorizontalScrollBars()
        {
            // Unhooks the view's own handler and any handlers read back from each bar, removes
            // each bar from the control, then disposes the bars and nulls the array.
            // UpdateScrollBars rebuilds the bars when it finds the array null.
            if (horizontalScrollBars != null)
            {
                for (int i = 0; i < horizontalScrollBars.Length; i++)
                {
                    if (horizontalScrollBars[i] != null)
                    {
                        // A new delegate for the same target and method compares equal, so this
                        // removes the handler added when the bar was built.
                        horizontalScrollBars[i].Scroll -= new ScrollEventHandler(HandleScrollBarScroll);

                        FpScrollBarButtonClickEventHandler handler0 = horizontalScrollBars[i].GetDownButtonClickEventHandler();
                        if (handler0 != null)
                        {
                            horizontalScrollBars[i].RemoveDownButtonClickEventHandler(handler0);
                        }
                        ScrollEventHandler handler1 = horizontalScrollBars[i].GetScrollEventHandler();
                        if (handler1 != null)
                        {
                            horizontalScrollBars[i].Scroll -= handler1;
                        }
                        EventHandler handler2 = horizontalScrollBars[i].GetValueChangedEventHandler();
                        if (handler2 != null)
                        {
                            horizontalScrollBars[i].ValueChanged -= handler2;
                        }
                        // Each bar is removed from the control's collection before the array is
                        // disposed.
                        spreadControl.Controls.Remove(horizontalScrollBars[i]);
                    }
                }
                DisposeHorizontalScrollBars();
                horizontalScrollBars = null;
            }
        }

        /// <summary>
        /// VerticalScrollBarをRemove
        /// </summary>
        private void DetachVerticalScrollBars()
        {
            if (VerticalScrollBars != null)
            {
                for (int i = 0; i < VerticalScrollBars.Length; i++)
                {
                    if (VerticalScrollBars[i] != null)
                    {
                        // The vertical bars carry HandleScrollBarScroll2, so that is the handler
                        // removed here.
                        VerticalScrollBars[i].Scroll -= new ScrollEventHandler(HandleScrollBarScroll2);
                        FpScrollBarButtonClickEventHandler handler0 = VerticalScrollBars[i].GetDownButtonClickEventHandler();
                        if (handler0 != null)
                        {
                            VerticalScrollBars[i].RemoveDownButtonClickEventHandler(handler0);
                        }
                        ScrollEventHandler handler1 = VerticalScrollBars[i].GetScrollEventHandler();
                        if (handler1 != null)
                        {
                            VerticalScrollBars[i].Scroll -= handler1;
                        }
                        EventHandler handler2 = VerticalScrollBars[i].GetValueChangedEventHandler();
                        if (handler2 != null)
                        {
                            VerticalScrollBars[i].ValueChanged -= handler2;
                        }
                        spreadControl.Controls.Remove(VerticalScrollBars[i]);
                    }
                }
                DisposeVerticalScrollBars();
                // A null array makes the vertical update path create fresh bars.
                VerticalScrollBars = null;
            }
        }
        #endregion

        /// <summary>
        /// ViewPortの位置等に合わせてScrollBarを再配置
        /// </summary>
        private void ResetHorizontalScrollBars()
        {
            // Lays the bars out again without discarding the layout engine.
            UpdateHorizontalScrollBars(false);
        }

        /// <summary>
        /// Reset Scrollbars
        /// </summary>
        /// <param name="reset">reset</param>
        internal void UpdateHorizontalScrollBars(bool reset)
        {
            // Keeps the layout engine (unless reset), sends no notifications, and lets the
            // viewport positions be adjusted.
            UpdateScrollBars(reset, false, true);
        }

        /// <summary>
        /// 水平スクロールバー更新
        /// </summary>
        /// <param name="scrollBar">スクロールバー</param>
        /// <param name="startColumn">スクロールバーMinimum</param>
        /// <param name="maxValue">スクロールバーMaximum</param>
        /// <param name="sheetView">シートビュー</param>
        /// <param name="index">表示エリア番号</param>
        /// <param name="notify">スクロール呼び出し</param>
        /// <param name="layout">スクロールバー情報</param>
        private void LayoutHorizontalScrollBar(SpreadHScrollBar scrollBar, int startColumn, int maxValue, SheetView sheetView, int index, bool notify, GridLayout layout)
        {
            // Works in pixels: the minimum is the left edge of the first scrollable column, and a
            // smaller maxValue is raised so the range is never inverted.
            int minValue = contentHorizonLayoutEngine.GetItemBounds(startColumn).Left;
            if (minValue > maxValue)
                maxValue = minValue;
            scrollBar.Minimum = minValue;
            // With ScrollBarShowMax the range covers all content, and LargeChange is set so that
            // Maximum - LargeChange + 1 equals maxValue. For example, a content right edge of 2000
            // and a maxValue of 1500 give LargeChange 501, and 2000 - 501 + 1 = 1500.
            if (ScrollBarShowMax)
                scrollBar.Maximum = contentHorizonLayoutEngine.GetContentBounds().Right;
            else
                scrollBar.Maximum = maxValue;
            scrollBar.SmallChange = ViewportHeight;
            if (ScrollBarShowMax)
                scrollBar.LargeChange = contentHorizonLayoutEngine.GetContentBounds().Right - maxValue + 1;
            else
            {
                // Without ScrollBarShowMax, one page is the viewport's pixel width.
                int wid2 = GetViewportWidth(index, true);
                scrollBar.LargeChange = wid2;
            }
            // The current position is the left edge of the leftmost column, kept within the last
            // column, plus the pixel offset into it. For example, a column at 300 with an offset
            // of 20 gives 320.
            int num4 = GetViewportLeftColumn(index);
            num4 = Math.Min(sheetView.ColumnCount - 1, num4);
            Rectangle mainRect = contentHorizonLayoutEngine.GetItemBounds(num4);
            int leftOffset = GetViewportLeftOffset(index);
            int actualLeft = mainRect.Left + leftOffset;
            // An offset wider than its column is dropped, and the position snaps to the column's
            // left edge; this does not happen while frozenEdgeMode is Top.
            if (frozenEdgeMode != DragEdge.Top && mainRect.Width < leftOffset)
            {
                actualLeft = mainRect.Left;
                SetViewportLeftOffset(index, 0);
            }
            // Clamped to [minValue, maxValue], whatever the scroll-bar range was set to above.
            scrollBar.Value = Math.Max(minValue, Math.Min(actualLeft, maxValue));
            int bwid = layout.LeftHit;
            // The bar is LeftHit thick and centered in the frame. For example, a FrameWidth of 20
            // and a LeftHit of 16 give an inset of 2.
            int bleft = (layout.FrameWidth - bwid) / 2;
            // The bar gets real bounds only when its strip meets the viewport; zero bounds hide
            // it. A child view with no rows gets FrameY added to its width.
            if (layout.IntersectsViewport(new Rectangle(layout.GetRowAltStart(index), layout.FrameX - layout.FrameWidth, layout.GetRowAltSize(index), layout.FrameWidth)))
            {
                scrollBar.SetBounds(layout.GetRowAltStart(index), layout.FrameX + bleft, layout.GetRowAltSize(index) + (parentView != null && sheetView.RowCount == 0 ? layout.FrameY : 0), bwid);
            }
            else
            {
                scrollBar.SetBounds(0, 0, 0, 0);
            }

            // When the range has collapsed in a split view, the viewport is moved to the column
            // and offset at minValue and layout stops. On touch this is skipped when the left
            // column already equals minValue.
            if (maxValue == minValue && IsVerticalSplit)
            {
                if (!IsTouchStatus || GetViewportLeftColumn(index) != minValue)
                {
                    int offset;
                    int column = this.contentHorizonLayoutEngine.GetIndexAndOffset(minValue, out offset);
                    SetViewportPositionInternal(index, column, offset, notify, notify, false);
                    return;
                }
            }

            // When the current position lies past the end under ScrollBarShowMax, the viewport is
            // pulled back to maxValue. This only happens when focusedItem is already this sheet.
            if (actualLeft > maxValue && ScrollBarShowMax && focusedItem == sheetView)
            {
                int offset;
                int leftIndex = this.contentHorizonLayoutEngine.GetIndexAndOffset(maxValue, out offset);
                SetViewportPositionInternal(index, leftIndex, offset, notify, notify, false);
            }
        }

        /// <summary>
        /// ScrollBar位置再配置
        /// </summary>
        internal void UpdateScrollBars(bool reset, bool notify, bool changeViewPortLocation = true)
        {
            // Returns at once when there is no control or when HasSheetView() reports true.
            if (spreadControl == null || HasSheetView())
                return;
            if (reset)
            {
                // Dropping the engine on reset makes the pixel values below come from a newly
                // built one.
                this.contentHorizonLayoutEngine = null;
            }
            Type horiScrollBarType = null;
            FpScrollBarButtonCollection buttons = null;
            IScrollBarRenderer render = null;

            FpScrollBarButtonClickEventHandler downBtnClickEH = null;
            ScrollEventHandler scrollEH = null;
            EventHandler valueChgEH = null;

            // Takes a snapshot of the current bar's type, cloned buttons, cloned renderer and
            // handlers, so that rebuilt bars look and behave the same. A plain SpreadHScrollBar
            // gives its renderer through GetRenderer(), while a derived type gives it through
            // Renderer.
            if (this.HorizontalScrollBar != null)
            {
                horiScrollBarType = this.HorizontalScrollBar.GetType();
                buttons = (FpScrollBarButtonCollection)(this.HorizontalScrollBar.Buttons.Clone());
                render = horiScrollBarType == typeof(SpreadHScrollBar) ? this.HorizontalScrollBar.GetRenderer() : this.HorizontalScrollBar.Renderer;
                render = render == null ? null : render.Clone() as IScrollBarRenderer;
                downBtnClickEH = this.HorizontalScrollBar.GetDownButtonClickEventHandler();
                scrollEH = this.HorizontalScrollBar.GetScrollEventHandler();
                valueChgEH = this.HorizontalScrollBar.GetValueChangedEventHandler();
            }

            SheetView sheetView = this.GetSheetView();
            SpreadViewportInfo vi = this.GetViewportInfo(sheetView);
            if (this.horizontalScrollBars != null)
            {
                // A rebuild is needed when there is no sheet, when the number of column panes
                // changed, or on reset.
                if ((sheetView == null || this.horizontalScrollBars.Length != vi.ColumnPaneCount) || reset)
                {
                    this.DetachHorizontalScrollBars();
                }
            }
            if (this.horizontalScrollBars == null)
            {
                // One bar per column pane.
                this.horizontalScrollBars = new SpreadHScrollBar[vi.ColumnPaneCount];
                for (int i = 0; i < this.horizontalScrollBars.Length; i++)
                {
                    // With no bar to copy, a plain SpreadHScrollBar is made, and it takes the
                    // parent view's buttons, renderer, visual style and handlers when the parent
                    // has bars.
                    if (horiScrollBarType == null)
                    {
                        this.horizontalScrollBars[i] = new SpreadHScrollBar();
                        if (this.Parent != null && this.Parent.horizontalScrollBars != null)
                        {
                            this.horizontalScrollBars[i].Buttons = (FpScrollBarButtonCollection)(this.Parent.HorizontalScrollBar.Buttons.Clone());
                            this.horizontalScrollBars[i].Renderer = this.Parent.HorizontalScrollBar.Renderer != null ? this.Parent.HorizontalScrollBar.Renderer.Clone() as IScrollBarRenderer : null;
                            if (sheetView != null)
                            {
                                sheetView.VisualStyles = this.Parent.HorizontalScrollBar.VisualStyles;
                            }
                            if (this.Parent.HorizontalScrollBar.GetDownButtonClickEventHandler() != null)
                            {
                                this.horizontalScrollBars[i].AddDownButtonClickEventHandler(this.Parent.HorizontalScrollBar.GetDownButtonClickEventHandler());
                            }
                            ScrollEventHandler evt = this.Parent.HorizontalScrollBar.GetScrollEventHandler();
                            if (evt != null)
                            {
                                // The parent's own scroll handler is taken out of the copied list,
                                // so the child's bars do not drive the parent's viewport; this
                                // view's handler is added below.
                                Delegate[] d2 = evt.GetInvocationList();
                                if (d2 != null)
                                {
                                    ScrollEventHandler l4 = new ScrollEventHandler(this.Parent.HandleScrollBarScroll);
                                    for (int j = 0; j < d2.Length; j++)
                                    {
                                        if (d2[j].Equals(l4))
                                        {
                                            evt -= l4;
                                        }
                                    }
                                }
                                this.horizontalScrollBars[i].Scroll += evt;
                            }
                            if (this.Parent.HorizontalScrollBar.GetValueChangedEventHandler() != null)
                            {
                                this.horizontalScrollBars[i].ValueChanged += this.Parent.HorizontalScrollBar.GetValueChangedEventHandler();
                            }
                        }
                    }
                    else
                    {
                        // The bar's type is created again through its public parameterless
                        // constructor, and it gets its own clones of the buttons and renderer.
                        this.horizontalScrollBars[i] = Activator.CreateInstance(horiScrollBarType) as SpreadHScrollBar;
                        this.horizontalScrollBars[i].Buttons = (FpScrollBarButtonCollection)(buttons.Clone());
                        this.horizontalScrollBars[i].Renderer = render != null ? render.Clone() as IScrollBarRenderer : null;

                        if (downBtnClickEH != null)
                        {
                            horizontalScrollBars[i].AddDownButtonClickEventHandler(downBtnClickEH);
                        }
                        if (scrollEH != null)
                        {
                            // This view's handler is taken out of the copied list because it is
                            // added again below; without this it would run twice for each event.
                            Delegate[] d2 = scrollEH.GetInvocationList();
                            if (d2 != null)
                            {
                                ScrollEventHandler l4 = new ScrollEventHandler(this.HandleScrollBarScroll);
                                for (int j = 0; j < d2.Length; j++)
                                {
                                    if (d2[j].Equals(l4))
                                    {
                                        scrollEH -= l4;
                                    }
                                }
                            }
                            this.horizontalScrollBars[i].Scroll += scrollEH;
                        }
                        if (valueChgEH != null)
                        {
                            this.horizontalScrollBars[i].ValueChanged += valueChgEH;
                        }
                    }
                    this.horizontalScrollBars[i].Scroll += new ScrollEventHandler(this.HandleScrollBarScroll);
                    // New bars start with zero size and stay hidden until the layout pass gives
                    // them bounds.
                    this.horizontalScrollBars[i].SetBounds(0, 0, 0, 0);
                    this.horizontalScrollBars[i].TabStop = false;
                    if (sheetView != null)
                    {
                        // Invoke runs the Add on the control's thread and waits for it, so the
                        // captured i is still the current index when the lambda runs.
                        if (spreadControl.InvokeRequired)
                        {
                            spreadControl.Invoke(new System.Action(() => spreadControl.Controls.Add(this.horizontalScrollBars[i])));
                        }
                        else
                        {
                            spreadControl.Controls.Add(this.horizontalScrollBars[i]);
                        }
                    }
                }
            }

            // Decides the units of the layout below: column indices when true, pixels through
            // LayoutHorizontalScrollBar when false.
            bool hasChildRelations = HasHorizontalChildRelations();


            if (changeViewPortLocation && this.horizontalScrollBars != null && sheetView != null)
            {
                // The row header pane gives the bar thickness (LeftHit) and the frame it is
                // centered in.
                GridLayout info = this.GetRowHeaderPane(true);
                int btnWidth = info.LeftHit;
                int xmin = (info.FrameWidth - btnWidth) / 2;
                // Gantt sheets scroll in pixels from 0 up to the padded chart width, worked out
                // from each pane's row size and the widest column.
                if (sheetView.Worksheet.Type == GrapeCity.Spreadsheet.WorksheetType.GanttSheet)
                {
                    int columnCount = info.ColumnCount;
                    for (int i = 0; i < this.horizontalScrollBars.Length; i++)
                    {
                        int brh = info.GetRowSize(i);
                        int maxbarwid = 0;
                        for (int j = 0; j < columnCount; j++)
                        {
                            maxbarwid = Math.Max(maxbarwid, info.GetColumnSize(j));
                        }
                        GrapeCity.Drawing.Size psize = ShapePrinter.GetPaddedSize(sheetView.Worksheet, brh, maxbarwid);
                        int totalw = (int)psize.Width;

                        // An offset past the chart's width is replaced with the control's scaled
                        // left.
                        if (vi.LeftOffset[i] > totalw)
                        {
                            vi.LeftOffset[i] = spreadControl.ScaledLeft;
                        }
                        this.horizontalScrollBars[i].Minimum = 0;
                        this.horizontalScrollBars[i].Maximum = totalw;
                        this.horizontalScrollBars[i].Value = vi.LeftOffset[i];
                        // A page is the pane's row size, capped at the total width.
                        this.horizontalScrollBars[i].LargeChange = Math.Min(brh, totalw);
                        this.horizontalScrollBars[i].SetBounds(info.GetRowAltStart(i), info.FrameX + xmin, info.GetRowAltSize(i), btnWidth);
                        if (!spreadControl.Controls.Contains(this.horizontalScrollBars[i]))
                        {
                            if (spreadControl.InvokeRequired)
                            {
                                spreadControl.Invoke(new System.Action(() => spreadControl.Controls.Add(this.horizontalScrollBars[i])));
                            }
                            else
                            {
                                spreadControl.Controls.Add(horizontalScrollBars[i]);
                            }
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < this.horizontalScrollBars.Length; i++)
                    {
                        // The first scrollable column is the first visible one at or after the
                        // frozen columns. For example, FrozenColumnCount 2 starts the search at
                        // column 2. The Min keeps the start inside the column count and the Max
                        // keeps it from going below 0.
                        int minValue = Math.Max(0, GetVisibleColumnIndex(Math.Min(sheetView.FrozenColumnCount, sheetView.ColumnCount), false, true));    //Left
                        int maxValue;
                        int lastViewportcol;
                        // maxValue is the furthest column the left edge may reach; lastViewportcol
                        // is also returned for the ShowMax range.
                        maxValue = CalculateHorizontalScrollColumn(i, false, out lastViewportcol);

                        if (hasChildRelations)
                        {
                            if (minValue > maxValue) maxValue = minValue;
                            this.horizontalScrollBars[i].Minimum = minValue;
                            if (ScrollBarShowMax)
                            {
                                // The range is stretched so a full last page fits past maxValue.
                                // For example, maxValue 40 and lastViewportcol 10 give a Maximum
                                // of 49.
                                this.horizontalScrollBars[i].Maximum = Math.Max(minValue, lastViewportcol == 0 ? maxValue : maxValue + lastViewportcol - 1);
                            }
                            else
                                this.horizontalScrollBars[i].Maximum = maxValue;

                            this.horizontalScrollBars[i].SmallChange = ViewportHeight;
                            if (ScrollBarShowMax)
                            {
                                // Both choices give the same page of 10 columns in the example
                                // above, since 49 - 40 + 1 = 10. They differ when lastViewportcol
                                // is 0 or when the Max on minValue wins.
                                if (ScrollBarMaxAlign)
                                    this.horizontalScrollBars[i].LargeChange = lastViewportcol;
                                else
                                    this.horizontalScrollBars[i].LargeChange = this.horizontalScrollBars[i].Maximum - maxValue + 1;

                            }
                            else
                                this.horizontalScrollBars[i].LargeChange = CountColumnsAbove(i, maxValue);
                            int viewportLeft = GetViewportLeftColumn(i);
                            int viewportLeftBefore = viewportLeft;
                            viewportLeft = Math.Min(sheetView.ColumnCount - 1, viewportLeft);

                            // In a split view the left column is shown as it is, clamped to the
                            // range.
                            if (IsVerticalSplit)
                            {
                                this.horizontalScrollBars[i].Value = Math.Max(minValue, Math.Min(viewportLeft, maxValue));
                            }
                            else
                            {
                                // Otherwise the value is capped at the last page start. For
                                // example, with maxValue 49 and a page of 10, the cap is 40, so a
                                // left column of 45 shows 40. When the column exceeds the shown
                                // value, SetViewportLeftColumn is called again with that same
                                // column.
                                int maxTmp = GetViewportLeftColumn(i);
                                this.horizontalScrollBars[i].Value = Math.Max(minValue, Math.Min(maxTmp, maxValue - this.horizontalScrollBars[i].LargeChange + 1));
                                if (maxTmp > this.horizontalScrollBars[i].Value)
                                {
                                    SetViewportLeftColumn(i, maxTmp, notify);
                                }
                            }
                            // Shown only when the bar's strip meets the viewport; a child view
                            // with no rows gets FrameY added to its width.
                            if (info.IntersectsViewport(new Rectangle(info.GetRowAltStart(i), info.FrameX - info.FrameWidth, info.GetRowAltSize(i), info.FrameWidth)))
                            {
                                this.horizontalScrollBars[i].SetBounds(info.GetRowAltStart(i), info.FrameX + xmin, info.GetRowAltSize(i) + (parentView != null && sheetView.RowCount == 0 ? info.FrameY : 0), btnWidth);
                            }
                            else
                            {
                                this.horizontalScrollBars[i].SetBounds(0, 0, 0, 0);
                            }
                            // Uses the left column read before it was kept within the column
                            // count. A left column past maxValue is pulled back, but only when the
                            // same sheet was laid out last time.
                            if (viewportLeftBefore > maxValue && ScrollBarShowMax && focusedItem == sheetView)
                            {
                                SetViewportLeftColumn(i, maxValue, notify);
                            }
                        }
                        else
                        {
                            this.LayoutHorizontalScrollBar(horizontalScrollBars[i], minValue, maxValue, sheetView, i, notify, info);
                        }
                        // Stops the loop if the array was set to null while the calls above ran.
                        if (this.horizontalScrollBars == null)
                            break;
                        if (!Owner.Controls.Contains(this.horizontalScrollBars[i]))
                        {
                            if (spreadControl.InvokeRequired)
                            {
                                spreadControl.Invoke(new System.Action(() => spreadControl.Controls.Add(this.horizontalScrollBars[i])));
                            }
                            else
                            {
                                spreadControl.Controls.Add(this.horizontalScrollBars[i]);
                            }
                        }
                    }
                }
                // Records the sheet just laid out; the pull-back checks above act only when this
                // matches on a later pass.
                focusedItem = sheetView;
            }

            // Auto visual style falls back to the view's default; a missing sheet uses the default
            // as well.
            if (this.horizontalScrollBars != null)
            {
                for (int i = 0; i < this.horizontalScrollBars.Length; i++)
                {
                    if (this.horizontalScrollBars[i] != null)
                    {
                        if (sheetView != null)
                        {
                            if (sheetView.VisualStyles == VisualStyles.Auto)
                                this.horizontalScrollBars[i].VisualStyles = defaultVisualStyles;
                            else
                                this.horizontalScrollBars[i].VisualStyles = sheetView.VisualStyles;
                        }
                        else
                        {
                            this.horizontalScrollBars[i].VisualStyles = defaultVisualStyles;
                        }

                    }
                }
            }
        }

        private void ResetVerticalScrollBars()
        {
            // Vertical counterpart of ResetHorizontalScrollBars, with reset false.
            UpdateVerticalScrollBars(false);
        }

        internal void UpdateVerticalScrollBars(bool reset)
        {
            // Vertical counterpart of UpdateHorizontalScrollBars, sending no notifications.
            UpdateScrollBars2(reset, false, true);
        }

        /// <summary>
        /// Returns true when the vertical bar is hidden by mode or there is no sheet, and otherwise
        /// only when the sheet has child relations. HandleScrollBarScroll2 reads true as row-index
        /// scrolling.
        /// </summary>
        private bool HasVerticalChildRelations()
        {
            if (verticalScrollMode != VerticalScrollMode.HideVerticalScrollBar)
            {
                SheetView sv = GetSheetView();

                if (sv != null)
                {
                    int editors = sv.ChildRelationCount;
                    return editors > 0;
                }
            }
            return true;
        }

        /// <summary>
        /// Horizontal mirror of HasVerticalChildRelations; UpdateScrollBars reads true as
        /// column-index layout.
        /// </summary>
        private bool HasHorizontalChildRelations()
        {
            if (this.horizontalScrollMode != HorizontalScrollMode.HideHorizontalScrollBar)
            {
                SheetView sv = GetSheetView();

                if (sv != null)
                {
                    int editors = sv.ChildRelationCount;
                    return editors > 0;
                }
            }
            return true;
        }

        /// <summary>
        /// Pixel layout of one vertical bar, the mirror of LayoutHorizontalScrollBar: the minimum
        /// is the top edge of the first scrollable row, and a smaller maxValue is raised to it.
        /// </summary>
        private void LayoutVerticalScrollBar(SpreadVScrollBar scrollBar, int startRow, int maxValue, SheetView sheetView, int index, bool notify, GridLayout layout)
        {
            int minValue = contentVerticalLayoutEngine.GetItemBounds(startRow).Top;
            if (minValue > maxValue) maxValue = minValue;

            scrollBar.Minimum = minValue;
            if (ScrollBarShowMax)
                scrollBar.Maximum = this.contentVerticalLayoutEngine.GetContentBounds().Bottom;
            else
                scrollBar.Maximum = maxValue;
            scrollBar.SmallChange = ViewportWidth;
            int seg = GetViewportHeight(index, true);

            // With ScrollBarShowMax, Maximum - LargeChange + 1 equals maxValue; otherwise a page
            // is the viewport's pixel height.
            if (ScrollBarShowMax)
                scrollBar.LargeChange = this.contentVerticalLayoutEngine.GetContentBounds().Bottom - maxValue + 1;
            else
                scrollBar.LargeChange = seg;
            int viewportIndex = GetViewportTopRow(index);

            // The current pixel position is the top row's top edge plus the offset into that row.
            int scrollBarTopValue = contentVerticalLayoutEngine.GetItemBounds(viewportIndex).Top + GetViewportTopOffset(index);
            Rectangle rect = contentVerticalLayoutEngine.GetItemBounds(viewportIndex);
            int partIndex = GetViewportTopOffset(index);

            // The value is set only when frozenEdgeMode is not Top; an offset taller than its row
            // is dropped and the position snaps to the row's top edge.
            if (frozenEdgeMode != DragEdge.Top)
            {
                if (rect.Height < partIndex)
                {
                    scrollBar.Value = Math.Max(minValue, Math.Min(rect.Top, maxValue));
                    SetViewportTopOffset(index, 0);
                }
                else
                {
                    scrollBar.Value = Math.Max(minValue, Math.Min(rect.Top + partIndex, maxValue));
                }
            }

            // The bar is ScrollFrameY thick and centered within FrameY, to the right of the row
            // area.
            int verticalSliderWidth = layout.ScrollFrameY;
            int verticalSliderX = (layout.FrameY - verticalSliderWidth) / 2;
            // A child view with no rows keeps its vertical bar hidden.
            if (parentView == null || sheetView.RowCount > 0)
            {
                if (layout.IntersectsViewport(new Rectangle(layout.RowAreaHeight, layout.GetColumnAltStart(index), layout.FrameY, layout.GetColumnAltSize(index))))
                {
                    scrollBar.SetBounds(layout.RowAreaHeight + verticalSliderX, layout.GetColumnAltStart(index), verticalSliderWidth, layout.GetColumnAltSize(index));
                }
                else
                {
                    scrollBar.SetBounds(0, 0, 0, 0);
                }
            }
            else
            {
                scrollBar.SetBounds(0, 0, 0, 0);
            }
            // When the range has collapsed in a split view, the viewport moves to the row at
            // minValue; RowScrollBar mode drops the offset so the view stays row-aligned. On touch
            // this is skipped when the position already equals minValue.
            if (maxValue == minValue)
            {
                if (IsVerticalSplit)
                {
                    if (!IsTouchStatus || contentVerticalLayoutEngine.GetItemBounds(this.GetActiveViewportInfo().TopRow[index]).Top + this.GetActiveViewportInfo().TopOffset[index] != minValue)
                    {
                        int offset = 0;
                        int row1 = this.contentVerticalLayoutEngine.GetIndexAndOffset(minValue, out offset);
                        if (verticalScrollMode == VerticalScrollMode.RowScrollBar)
                        {
                            offset = 0;
                        }
                        SetViewportColumnCore(index, row1, offset, notify);
                        return;
                    }

                }
            }
            // Pulls the viewport back to maxValue when it lies past the end. This needs
            // ScrollBarShowMax, the sheet to have had focus last time, and keepEditingOnCancel to
            // be off. RowScrollBar mode again drops the offset.
            if (frozenEdgeMode != DragEdge.Top && scrollBarTopValue > maxValue)
            {
                if (contentVerticalLayoutEngine.GetItemBounds(this.GetActiveViewportInfo().TopRow[index]).Top + this.GetActiveViewportInfo().TopOffset[index] > maxValue
                    && ScrollBarShowMax && focusedElement == sheetView && !keepEditingOnCancel)
                {
                    int offset = 0;
                    int row = this.contentVerticalLayoutEngine.GetIndexAndOffset(maxValue, out offset);

                    if (verticalScrollMode == VerticalScrollMode.RowScrollBar)
                    {
                        offset = 0;
                    }
                    SetViewportColumnCore(index, row, offset, notify);
                }
            }
        }

    }
}
