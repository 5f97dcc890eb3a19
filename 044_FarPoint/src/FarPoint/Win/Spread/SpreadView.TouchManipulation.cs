/*
 * Handles touch input for a spreadsheet view. BeginManipulation decides whether a touch may pan or
 * zoom, and StartManipulation prepares the view once it does. Through IFormulaContext the view
 * exposes zoom limits, zoom and offset snapping, the current offset and zoom, and pane geometry;
 * note indicator hit testing and sparkline click repainting sit alongside. BeginManipulation
 * records the touched row and column panes in anchorRow7 and activeRowPaneIndex and the child view
 * under the point in touchChildView. StartManipulation then calls ResetTouchLayout, which builds
 * rowLayout and columnLayout from those panes and clears the cached zoomState; the IFormulaContext
 * members that locate offsets read those layouts, and ResetTouchState sets them back to null.
 * forceOverflowClip marks a started manipulation, and ClearTouchResources drops leftover timers,
 * animation and flags before each new one.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.Serialization;
using System.Windows.Forms;
using GrapeCity.Spreadsheet;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.Chart;
using FarPoint.Win.Spread.DrawingSpace;
using FarPoint.Win.Spread.UndoRedo;

namespace FarPoint.Win.Spread
{
    public partial class SpreadView : ISerializable, IDisposable, IFormulaContext
    {
        /// <summary>
        /// Hit-tests p against a cell's note indicator. A renderer other than
        /// TriangleNoteIndicatorRenderer makes the whole bounds rectangle count. The triangle
        /// renderer makes only a right triangle in the corner named by cellNotePosition count,
        /// mirrored when the layout is right to left. With no renderer set, neither branch runs and
        /// the result stays false.
        /// </summary>
        private bool IsPointInNoteIndicator(Rectangle bounds, NoteIndicatorPosition cellNotePosition, System.Drawing.Point p)
        {
            bool flag = false;
            // Rectangle.Contains includes the left and top edges but excludes the right and bottom
            // ones, so a point on bounds.Right is not a hit here.
            if (Owner.CellNoteIndicatorRenderer != null && !(Owner.CellNoteIndicatorRenderer is TriangleNoteIndicatorRenderer))
            {
                if (bounds.Contains(p))
                {
                    flag = true;
                }
            }
            else if (Owner.CellNoteIndicatorRenderer is TriangleNoteIndicatorRenderer)
            {
                bool flag2 = IsLeftToRight();
                System.Drawing.Point[] ps = new System.Drawing.Point[3];
                // In left to right layout ps[0] is the named corner and the other two points lie
                // on its two edges. For example, TopRight on bounds (0,0,10,10) gives (10,0),
                // (10,10) and (0,0), so the upper-right half of the square is the hit area.
                if (flag2)
                {
                    switch (cellNotePosition)
                    {
                        case NoteIndicatorPosition.TopLeft:
                            ps[0] = new System.Drawing.Point(bounds.Left, bounds.Top);
                            ps[1] = new System.Drawing.Point(bounds.Right, bounds.Top);
                            ps[2] = new System.Drawing.Point(bounds.Left, bounds.Bottom);
                            break;
                        case NoteIndicatorPosition.TopRight:
                            ps[0] = new System.Drawing.Point(bounds.Right, bounds.Top);
                            ps[1] = new System.Drawing.Point(bounds.Right, bounds.Bottom);
                            ps[2] = new System.Drawing.Point(bounds.Left, bounds.Top);
                            break;
                        case NoteIndicatorPosition.BottomLeft:
                            ps[0] = new System.Drawing.Point(bounds.Left, bounds.Bottom);
                            ps[1] = new System.Drawing.Point(bounds.Left, bounds.Top);
                            ps[2] = new System.Drawing.Point(bounds.Right, bounds.Bottom);
                            break;
                        case NoteIndicatorPosition.BottomRight:
                            ps[0] = new System.Drawing.Point(bounds.Right, bounds.Bottom);
                            ps[1] = new System.Drawing.Point(bounds.Left, bounds.Bottom);
                            ps[2] = new System.Drawing.Point(bounds.Right, bounds.Top);
                            break;
                    }

                }
                else
                {
                    // In right to left layout each position uses the horizontally mirrored corner:
                    // TopLeft builds the triangle on the right-top corner, TopRight on the
                    // left-top corner, and likewise for the bottom positions, because the columns
                    // are laid out from the right.
                    switch (cellNotePosition)
                    {
                        case NoteIndicatorPosition.TopLeft:
                            ps[0] = new System.Drawing.Point(bounds.Right, bounds.Top);
                            ps[1] = new System.Drawing.Point(bounds.Right, bounds.Bottom);
                            ps[2] = new System.Drawing.Point(bounds.Left, bounds.Top);
                            break;
                        case NoteIndicatorPosition.TopRight:
                            ps[0] = new System.Drawing.Point(bounds.Left, bounds.Top);
                            ps[1] = new System.Drawing.Point(bounds.Right, bounds.Top);
                            ps[2] = new System.Drawing.Point(bounds.Left, bounds.Bottom);
                            break;
                        case NoteIndicatorPosition.BottomLeft:
                            ps[0] = new System.Drawing.Point(bounds.Right, bounds.Bottom);
                            ps[1] = new System.Drawing.Point(bounds.Left, bounds.Bottom);
                            ps[2] = new System.Drawing.Point(bounds.Right, bounds.Top);
                            break;
                        case NoteIndicatorPosition.BottomRight:
                            ps[0] = new System.Drawing.Point(bounds.Left, bounds.Bottom);
                            ps[1] = new System.Drawing.Point(bounds.Left, bounds.Top);
                            ps[2] = new System.Drawing.Point(bounds.Right, bounds.Bottom);
                            break;
                    }

                }

                // The three points are closed into a triangle and turned into a GDI+ region so
                // Region.IsVisible can test the point against its filled interior. Both objects
                // are disposed explicitly once the test is done.
                GraphicsPath graphicsPath = new GraphicsPath();
                graphicsPath.AddLines(ps);
                graphicsPath.CloseFigure();
                Region region = new Region(graphicsPath);
                if (region.IsVisible(p))
                {
                    flag = true;
                }
                graphicsPath.Dispose();
                region.Dispose();
            }
            return flag;
        }

        /// <summary>
        /// Repaints what a sparkline click affects. For a cell sparkline of an Excel group, it
        /// joins all of the group's view ranges into one bounding range and refreshes that in the
        /// viewports. When FindMergedCell succeeds for that range, the reference it returns is
        /// refreshed instead. For a chart, only the borders of the single clicked cell are
        /// invalidated. Nothing happens when there is no sheet or when
        /// EnsureSparklineSupport(false) returns false.
        /// </summary>
        internal void ProcessSparklineClick(int row, int column, bool isChart)
        {
            SheetView bk = GetSheetView();
            if (bk == null || !bk.EnsureSparklineSupport(false))
            {
                return;
            }

            if (!isChart)
            {
                ISparklineGroup bs;
                ISparkline kj;
                // The group must be exactly ExcelSparklineGroup; a derived type or any other group
                // type falls through and nothing is refreshed.
                if (bk.TryGetSparklineModel(row, column, out bs, out kj) && bs != null && bs.GetType() == typeof(ExcelSparklineGroup))
                {
                    // The group's copied ranges are converted to view ranges first; when that
                    // yields an empty list, the method ends without refreshing.
                    List<Model.CellRange> ce = ExpandToViewRanges(((ExcelSparklineGroup)bs).GetCellRangeCopies(), bk);
                    int bj = ce.Count;
                    if (bj > 0)
                    {
                        Model.CellRange by = ce[0];
                        GrapeCity.Spreadsheet.Reference bz;
                        // The first range is unioned with every later one in list order, so two
                        // ranges A1:A2 and C5:C5 produce the bounding range A1:C5, including the
                        // cells between them.
                        for (int bf = 1; bf < bj; bf++)
                        {
                            Model.CellRange bi = ce[bf];
                            by.UnionWith(bi);
                        }
                        // The bounding range's corners are passed to the merged-cell lookup; on
                        // success the returned reference, not the bounding range, is refreshed,
                        // and both paths refresh without the extra flag (false).
                        if (bk.Worksheet.LayoutManager.FindMergedCell(by.Row, by.Column, by.Row2, by.Column2, out bz))
                        {
                            RefreshRangeInViewports((GrapeCity.CalcEngine.RangeReference)bz, false);
                            return;
                        }
                        else
                        {
                            RefreshRangeInViewports(by.ToRangeReference(), false);
                            return;
                        }
                    }
                }
            }
            else
            {
                InvalidateRangeBorders(new SheetCellRange(bk, row, column, 1, 1));
            }
        }

        #region Touch State

        /// <summary>
        /// Without a hosting control, the view reports mouse input as active and touch as inactive,
        /// and the IsTouchStatus setter has nothing to store into, so it does nothing.
        /// </summary>
        internal bool IsMouseActive
        {
            get
            {
                if (spreadControl == null) return true;
                return spreadControl.IsMouseActive;
            }
        }
        internal bool IsTouchStatus
        {
            get
            {
                if (spreadControl == null) return false;
                return spreadControl.IsTouchDevice;
            }
            set
            {
                if (spreadControl != null)
                {
                    spreadControl.IsTouchDevice = value;
                }
            }
        }
        #endregion

        #region Conversion of Precise number(double) & Data Structure for Zooming
        /// <summary>
        /// These getters forward to the hosting control and fall back to the RalraNo values when
        /// the view has no control.
        /// </summary>
        internal SpreadPanningMode PanningMode
        {
            get
            {
                if (this.spreadControl == null) return RalraNo.panningMode;
                return this.spreadControl.PanningMode;
            }
        }
        internal BoundaryFeedbackMode BoundaryFeedbackMode
        {
            get
            {
                if (this.spreadControl == null) return RalraNo.boundaryFeedback;
                return this.spreadControl.BoundaryFeedbackMode;
            }
        }
        /// <summary>
        /// Only the root workbook view answers from settings; every nested view returns false, so a
        /// child view never allows touch zoom on its own.
        /// </summary>
        internal bool AllowUserToTouchZoom
        {
            get
            {
                if (this == this.GetRootWorkbook())
                {
                    if (this.spreadControl == null) return RalraNo.isSelectionVisible;
                    return this.spreadControl.AllowUserToTouchZoom;
                }
                return false;
            }
        }

        /// <summary>
        /// Stored on the sheet: without a sheet the getter returns 0.1 and the setter does nothing.
        /// The value is the lower clamp used by ResolveNumber and ResolveRange.
        /// </summary>
        [System.ComponentModel.DefaultValue(0.1f)]
        internal float MinZoomFactor
        {
            get
            {
                SheetView sheetView = GetSheetView();
                if (sheetView != null)
                {
                    return sheetView.MinZoomFactor;
                }
                return 0.1f;
            }
            set
            {
                SheetView sheetView = GetSheetView();
                if (sheetView != null)
                {
                    sheetView.MinZoomFactor = value;
                }
            }
        }
        /// <summary>
        /// Like AllowUserToTouchZoom, only the root view returns the control's snap list. Any other
        /// view, or a root view without a control, gets a new empty list, which makes ResolveRange
        /// skip snapping.
        /// </summary>
        internal List<float> TouchZoomSnapPoints
        {
            get
            {
                if (this == this.GetRootWorkbook())
                {
                    if (this.spreadControl == null) return new List<float>();
                    return this.spreadControl.TouchZoomSnapPoints;
                }
                return new List<float>();
            }
        }
        internal float TouchZoomSnapDistance
        {
            get
            {
                if (this.spreadControl == null) return RalraNo.zoomStep;
                return this.spreadControl.TouchZoomSnapDistance;
            }
        }
        #endregion

        #region IFormulaContext Members
        /// <summary>
        /// CalcMode and CalcSettings hand out the boundary feedback and panning modes cast to
        /// Visibility and PrintMode. The numeric values of each enum pair must therefore stay
        /// aligned for the casts to keep their meaning.
        /// </summary>
        Visibility IFormulaContext.CalcMode
        {
            get { return (Visibility)this.BoundaryFeedbackMode; }
        }

        PrintMode IFormulaContext.CalcSettings
        {
            get { return (PrintMode)this.PanningMode; }
        }

        /// <summary>
        /// Fixed constants, independent of the sheet and of the current zoom.
        /// </summary>
        double IFormulaContext.MinimumValue { get { return 0.005; } }

        double IFormulaContext.MaximumValue { get { return 1d; } }

        /// <summary>
        /// Reports right to left layout, the same test that mirrors slot indices in the geometry
        /// members below.
        /// </summary>
        bool IFormulaContext.IsEnabled { get { return IsRightToLeft(); } }

        /// <summary>
        /// Returns true when either coordinate lies inside a column or row rather than exactly on a
        /// boundary, that is when LocateIndex reports a non-zero offset. Coordinates are truncated
        /// to int first, so 99.9 is located as 99. rowLayout and columnLayout exist only between
        /// ResetTouchLayout and ResetTouchState.
        /// </summary>
        bool IFormulaContext.IsValidReference(AxisMode vec)
        {
            int offset, index;
            columnLayout.LocateIndex((int)vec.X, false, out index, out offset);
            if (!DoubleMath.IsZero(offset))
            {
                return true;
            }
            rowLayout.LocateIndex((int)vec.Y, false, out index, out offset);
            if (!DoubleMath.IsZero(offset))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// True only outside the open range 0.1 to 4: 0.05 and 4.5 give true, while 0.1, 1 and 4
        /// give false. The lower bound here is the fixed 0.1, not MinZoomFactor.
        /// </summary>
        bool IFormulaContext.IsValidNumber(double valve)
        {
            return valve < 0.1 || valve > 4d;
        }

        /// <summary>
        /// Each coordinate is truncated and then shifted by the offset LocateIndex reports along
        /// its axis, and that offset is returned in remainder as well. For example, X 105.7 with a
        /// reported offset of 3 gives X 108 and remainder.X 3; the Y axis works the same way with
        /// rowLayout.
        /// </summary>
        AxisMode IFormulaContext.ResolveReference(AxisMode vec, out AxisMode remainder)
        {
            remainder = default(AxisMode);
            int columnOffset, rowOffset, columnIndex;
            columnLayout.LocateIndex((int)vec.X, false, out columnIndex, out columnOffset);
            vec.X = (int)vec.X + columnOffset;
            remainder.X = columnOffset;
            int rowIndex;
            rowLayout.LocateIndex((int)vec.Y, false, out rowIndex, out rowOffset);
            vec.Y = (int)vec.Y + rowOffset;
            remainder.Y = rowOffset;
            return vec;
        }

        /// <summary>
        /// Clamps a zoom value to MinZoomFactor..4 and returns in overSized how far past the limit
        /// it was, as a ratio. With the default minimum of 0.1, 8 gives 4 with overSized 2 and 0.05
        /// gives 0.1 with overSized 0.5; any value in range comes back unchanged with overSized 1.
        /// </summary>
        double IFormulaContext.ResolveNumber(double v, out double overSized)
        {
            if (v < MinZoomFactor)
            {
                overSized = v / MinZoomFactor;
                v = MinZoomFactor;
            }
            else if (v > 4d)
            {
                overSized = v / 4d;
                v = 4d;
            }
            else
            {
                overSized = 1d;
            }
            return v;
        }

        /// <summary>
        /// Computes the resting state for a proposed offset and zoom. The zoom snaps to a snap
        /// point, is rounded to one decimal and is then clamped to MinZoomFactor..4. Each offset
        /// coordinate is rounded to a whole pixel and moved onto a column or row boundary found
        /// through the layouts.
        /// </summary>
        ViewportState IFormulaContext.ResolveRange(ViewportState start, AxisMode origin)
        {
            float d = (float)start.Zoom;
            List<float> snapPoints = TouchZoomSnapPoints;
            int pointCount = snapPoints.Count;
            if (pointCount > 0)
            {
                // Only the first snap point in list order whose open window of
                // ±TouchZoomSnapDistance contains the zoom is used. For example, with point 1.0
                // and distance 0.05, zoom 0.97 becomes 1.0, while 0.94 is left alone and later
                // rounds to 0.9.
                for (int k = 0; k < pointCount; k++)
                {
                    float snapPoint = snapPoints[k];
                    if (d > snapPoint - TouchZoomSnapDistance && d < snapPoint + TouchZoomSnapDistance)
                    {
                        d = snapPoint;
                        break;
                    }
                }
            }

            // Rounding comes after snapping and uses the default to-even rule, so a snap point of
            // 1.25 ends as 1.2. Clamping comes last, which lets a MinZoomFactor that is not on the
            // 0.1 grid stand as the result.
            d = (float)Math.Round((double)d, 1);
            if (d > 4f)
            {
                d = 4f;
            }
            else if (d < MinZoomFactor)
            {
                d = MinZoomFactor;
            }

            AxisMode vec = start.Offset;

            int bottomInteger = (int)Math.Round(vec.Y), rightInteger = (int)Math.Round(vec.X);

            int columnIndex, columnOffset;
            // The boundary index that LocateIndex returns selects the offset. In Nominal or Fixed
            // scroll mode, when that item's bounds Left plus the rounded offset reaches the scroll
            // start column of the active column viewport, the following boundary is taken instead;
            // otherwise the located boundary is used.
            int translatedWidthColumnPane = columnLayout.LocateIndex(rightInteger, false, out columnIndex, out columnOffset);
            if ((this.HorizontalScrollbarMode == HorizontalScrollMode.Nominal || this.HorizontalScrollbarMode == HorizontalScrollMode.Fixed)
                && contentHorizonLayoutEngine.GetItemBounds(translatedWidthColumnPane).Left + rightInteger >= GetHorizontalScrollStartColumn(GetActiveColumnViewportIndex()))
            {
                vec.X = columnLayout.GetOffsetAt(translatedWidthColumnPane + 1);
            }
            else
            {
                vec.X = columnLayout.GetOffsetAt(translatedWidthColumnPane);
            }

            int rowIndex, rowOffset;
            // Rows follow the same rule as columns, using the item's Top, the vertical scroll mode
            // and the scroll start row of the active row viewport.
            int translatedHeightRowPane = rowLayout.LocateIndex(bottomInteger, false, out rowIndex, out rowOffset);
            if ((this.VerticalScrollbarMode == VerticalScrollMode.Nominal || this.VerticalScrollbarMode == VerticalScrollMode.Fixed)
                && contentVerticalLayoutEngine.GetItemBounds(translatedHeightRowPane).Top + bottomInteger >= GetVerticalScrollStartRow(GetActiveRowViewportIndex()))
            {
                vec.Y = rowLayout.GetOffsetAt(translatedHeightRowPane + 1);
            }
            else
            {
                vec.Y = rowLayout.GetOffsetAt(translatedHeightRowPane);
            }

            return new ViewportState(vec, d);
        }

        /// <summary>
        /// The getter builds and caches the state on first read from the touched panes' current top
        /// and left offsets divided by ZoomFactor, giving unzoomed values: a left offset of 200 at
        /// zoom 2 gives X 100. ResetTouchLayout clears the cache so the next session rebuilds it.
        /// </summary>
        ViewportState IFormulaContext.CurrentRange
        {
            get
            {
                if (zoomState == null)
                {
                    int topViewportY = GetViewportTopOffset(anchorRow7);
                    int leftViewportX = GetViewportLeftOffset(activeRowPaneIndex);
                    zoomState = new ViewportState(new AxisMode(leftViewportX / ZoomFactor, topViewportY / ZoomFactor), ZoomFactor);
                }
                return zoomState;
            }
            set
            {
                // An equal state is ignored. The zoom change runs through the undo manager as a
                // ZoomUndoAction when undo is enabled, and otherwise it is written straight to the
                // sheet.
                if (Equals(zoomState, value)) return;

                AxisMode exVec = value.Offset;

                SheetView sheetView = GetSheetView();
                if (sheetView.ZoomFactor != value.Zoom)
                {
                    if (UndoEnabled)
                    {
                        UndoManager.PerformUndoAction(new ZoomUndoAction(sheetView, (float)value.Zoom));
                    }
                    else
                    {
                        sheetView.ZoomFactor = (float)value.Zoom;
                    }
                }

                // Offsets are rounded to whole pixels and located with the second argument true.
                // The located values are multiplied by the new zoom before the touched panes are
                // positioned, so an unzoomed 50 at zoom 1.5 becomes a pixel offset of 75.
                int offsetLeft, leftRemainder, offsetTop, topRemainder;
                int switchedRowViewport = (int)Math.Round(exVec.Y), switchedColumnViewport = (int)Math.Round(exVec.X);
                int topViewportIndex = rowLayout.LocateIndex(switchedRowViewport, true, out offsetTop, out topRemainder);
                int leftViewportIndex = columnLayout.LocateIndex(switchedColumnViewport, true, out offsetLeft, out leftRemainder);

                SetViewportColumnCore(anchorRow7, topViewportIndex, (int)(offsetTop * value.Zoom), false);
                SetViewportPosition(activeRowPaneIndex, leftViewportIndex, (int)(offsetLeft * value.Zoom), false);

                // The new state is cached only after the panes move, and the control's Update
                // repaints synchronously; this member uses spreadControl without a null test.
                zoomState = value;
                spreadControl.Update();
            }
        }

        /// <summary>
        /// Row and column slot counts are the pane counts plus two. Slot 0 is the area before the
        /// first pane, the last slot is the area after it, and panes fill the slots between; for
        /// example, two column panes give four slots, 0 to 3.
        /// </summary>
        int IFormulaContext.FirstRow { get { return GetActiveViewportInfo().RowPaneCount + 2; } }

        int IFormulaContext.LastRow { get { return GetActiveViewportInfo().ColumnPaneCount + 2; } }

        /// <summary>
        /// These give the 1-based slot of the touched row pane and column pane. In right to left
        /// layout the column slot is counted from the other end: with 3 column panes, pane 0 is
        /// slot 3.
        /// </summary>
        int IFormulaContext.FirstColumn { get { return anchorRow7 + 1; } }

        int IFormulaContext.LastColumn
        {
            get
            {
                if (IsLeftToRight()) { return activeRowPaneIndex + 1; }
                return GetActiveViewportInfo().ColumnPaneCount - activeRowPaneIndex;
            }
        }

        /// <summary>
        /// Offsets and spans are fixed at 1 whatever pane is touched.
        /// </summary>
        int IFormulaContext.RowOffset { get { return 1; } }

        int IFormulaContext.ColumnOffset { get { return 1; } }

        int IFormulaContext.RowSpan { get { return 1; } }

        int IFormulaContext.ColumnSpan { get { return 1; } }

        /// <summary>
        /// Returns the horizontal size of a column slot. In left to right layout, slot 0 is the
        /// distance from the client left edge to the first viewport, and slot k is viewport k-1's
        /// width. In right to left layout, the order is mirrored: slot count+1 is the distance from
        /// GetViewportX(-1) to the client right edge, and a middle slot k maps to viewport count-k,
        /// so with 2 panes slot 1 is viewport 1 and slot 2 is viewport 0.
        /// </summary>
        double IFormulaContext.GetRowHeight(int columnViewportIndex)
        {
            int columnPaneCount = GetActiveViewportInfo().ColumnPaneCount;
            if (IsLeftToRight())
            {
                if (columnViewportIndex == 0)
                {
                    return GetViewportX(0) - clientBounds.X;
                }
                return GetViewportWidth(columnViewportIndex - 1, true);
            }
            if (columnViewportIndex == 0)
            {
                return GetViewportWidth(columnPaneCount, true);
            }
            if (columnViewportIndex == columnPaneCount + 1)
            {
                return clientBounds.Right - GetViewportX(-1);
            }
            return GetViewportWidth(columnPaneCount - columnViewportIndex, true);
        }

        /// <summary>
        /// Returns the width of the separator after a column slot: 0 at slot 0 and at slot count.
        /// Slot count+1 is the vertical scroll bar width in left to right layout, and slot -1 is
        /// that width in right to left layout. A middle slot is a split bar, mirrored in right to
        /// left: with 3 panes, slot 1 uses bar 0 in left to right layout and bar 1 in right to
        /// left.
        /// </summary>
        double IFormulaContext.GetColumnWidth(int columnViewportIndex)
        {
            int columnPaneCount = GetActiveViewportInfo().ColumnPaneCount;
            if (columnViewportIndex == 0 || columnViewportIndex == columnPaneCount) return 0d;
            if (columnViewportIndex == columnPaneCount + 1) return IsLeftToRight() ? GetVerticalScrollBarRectangle(0).Width : 0;
            if (columnViewportIndex == -1) return IsRightToLeft() ? GetVerticalScrollBarRectangle(0).Width : 0;
            return GetColumnSplitBarRectangle(IsRightToLeft() ? columnPaneCount - columnViewportIndex - 1 : columnViewportIndex - 1).Width;
        }

        /// <summary>
        /// Returns the vertical size of a row slot. Slot 0 is the distance from the client top to
        /// the first viewport. Slot count+1 is the height of the viewport at index count plus
        /// GetRowHeaderBottom. Any other slot k is viewport k-1's height; row slots are never
        /// mirrored.
        /// </summary>
        double IFormulaContext.GetRowTop(int rowViewportIndex)
        {
            if (rowViewportIndex == 0) { return GetViewportY(0) - clientBounds.Y; }
            if (rowViewportIndex == GetActiveViewportInfo().RowPaneCount + 1) { return GetViewportHeight(rowViewportIndex - 1, true) + GetRowHeaderBottom(); }
            return GetViewportHeight(rowViewportIndex - 1, true);
        }

        /// <summary>
        /// Returns the height of the separator below a row slot: 0 at slot 0, at slot count and at
        /// -1, the horizontal scroll bar height at slot count+1, and otherwise the height of split
        /// bar k-1.
        /// </summary>
        double IFormulaContext.GetColumnLeft(int rowViewportIndex)
        {
            if (rowViewportIndex == 0 || rowViewportIndex == GetActiveViewportInfo().RowPaneCount) return 0d;
            if (rowViewportIndex == GetActiveViewportInfo().RowPaneCount + 1) return GetHorizontalScrollBarRectangle(0).Height;
            if (rowViewportIndex == -1) return 0d;
            return GetRowSplitBarRectangle(rowViewportIndex - 1).Height;
        }

        /// <summary>
        /// Queues the handler on the control's UI thread through Control.BeginInvoke and returns
        /// without waiting for it to run.
        /// </summary>
        void IFormulaContext.AddRefreshHandler(RefreshHandler action)
        {
            this.spreadControl.BeginInvoke(action);
        }

        /// <summary>
        /// BeginCalc only invalidates the view; EndCalc and ResetCalc do nothing.
        /// </summary>
        void IFormulaContext.BeginCalc()
        {
            Invalidate();
        }

        void IFormulaContext.EndCalc()
        {
        }

        void IFormulaContext.ResetCalc()
        {
        }
        #endregion

        #region Gesture and Inertia
        /// <summary>
        /// Rebuilds the row and column layouts starting at the top row and left column of the panes
        /// recorded in anchorRow7 and activeRowPaneIndex. It also clears zoomState so CurrentRange
        /// recomputes it for the new session.
        /// </summary>
        private void ResetTouchLayout(DoublePoint origin)
        {
            rowLayout = new FillState2(this, GetViewportTopRow(anchorRow7));
            columnLayout = new ColumnIndexMap(this, GetViewportLeftColumn(activeRowPaneIndex));
            zoomState = null;
        }

        /// <summary>
        /// Ends a touch session. It clears the started flag, drops the layouts, re-enables both
        /// grippers and refreshes hover and selection borders. It shows the scroll bars of each
        /// child view but not this view's own. Finally it either resumes cell editing or restarts
        /// the focus animation timer.
        /// </summary>
        private void ResetTouchState()
        {
            forceOverflowClip = false;
            rowLayout = null;
            columnLayout = null;
            touchSelectionGripperShouldBePainted = true;
            touchResizeGripperShouldBePainted = true;
            InvalidateHoveredHeader();
            GetActiveWorkbook().UpdateSelectionBorders();
            // Undoes the scrolling flag that StartManipulation sets under the same print preview
            // condition, and repaints the autofill indicator.
            if (spreadControl.isPrintPreviewOpen && spreadControl.isScrollingActive)
            {
                spreadControl.isScrollingActive = false;
                GetActiveWorkbook().InvalidateAutoFillIndicator();
            }
            for (int i = 0; i < childViews.Count; i++)
            {
                SpreadView childView = GetChildSpreadView(i);
                childView.ShowScrollBars();
            }
            // Only the active workbook view resumes editing, and only when its active cell lies in
            // the active pane's visible range. The lower bounds are inclusive and the upper bounds
            // exclusive, so with top row 10 and bottom row 20, active row 20 does not resume
            // editing.
            if (EffectiveAllowEditOverflow)
            {
                if (GetActiveWorkbook() == this)
                {
                    int columnPane = GetActiveColumnPane();
                    int rowPane = GetActiveRowPane();
                    int topRow = GetViewportTopRow(rowPane);
                    int leftColumn = GetViewportLeftColumn(columnPane);
                    int bottomRow = GetViewportBottomRow(rowPane);
                    int rightColumn = GetViewportRightColumn(columnPane);
                    SheetView sheetView = GetSheetView();
                    if (sheetView.ActiveColumnIndex >= leftColumn && sheetView.ActiveColumnIndex < rightColumn && sheetView.ActiveRowIndex >= topRow && sheetView.ActiveRowIndex < bottomRow)
                    {
                        StartCellEditing(null, IsFormulaEditing3());
                        return;
                    }
                }
            }
            else if (FocusRenderer is IAnimatedFocusIndicatorRenderer)
            {
                StartPaintTimer();
            }
        }

        /// <summary>
        /// Shows every horizontal and vertical scroll bar of this view and then recurses into each
        /// child view, so the whole subtree becomes visible; HideScrollBars mirrors this.
        /// </summary>
        private void ShowScrollBars()
        {
            if (horizontalScrollBars != null)
            {
                foreach (SpreadHScrollBar hbar in horizontalScrollBars)
                {
                    hbar.Visible = true;
                }
            }
            if (VerticalScrollBars != null)
            {
                foreach (SpreadVScrollBar vbar in VerticalScrollBars)
                {
                    vbar.Visible = true;
                }
            }
            for (int i = 0; i < childViews.Count; i++)
            {
                SpreadView childView = GetChildSpreadView(i);
                childView.ShowScrollBars();
            }
        }

        private void HideScrollBars()
        {
            if (horizontalScrollBars != null)
            {
                foreach (SpreadHScrollBar hbar in horizontalScrollBars)
                {
                    hbar.Visible = false;
                }
            }
            if (VerticalScrollBars != null)
            {
                foreach (SpreadVScrollBar vbar in VerticalScrollBars)
                {
                    vbar.Visible = false;
                }
            }
            for (int i = 0; i < childViews.Count; i++)
            {
                SpreadView childView = GetChildSpreadView(i);
                childView.HideScrollBars();
            }
        }

        /// <summary>
        /// Clears leftovers before a new gesture. An existing paint timer is disposed, its tick
        /// count and delay are reset, and NotifyLeftTabChanged is raised, but only in that case.
        /// Running tracker animation is stopped, the gripper renderer is reset, and the started and
        /// locked flags are cleared. frozenEdgeMode goes back to Left.
        /// </summary>
        internal void ClearTouchResources()
        {
            if (paintTimer2 != null)
            {
                paintTimer2.Dispose();
                paintTimer2 = null;
                paintTickCount = 0;
                paintDelay = 0;
                NotifyLeftTabChanged();
            }
            if (manipulationTracker != null)
            {
                manipulationTracker.StopAnimation();
            }
            if (gripperRenderer != null)
            {
                gripperRenderer.Reset();
            }
            forceOverflowClip = false;
            isTouchLocked = false;
            frozenEdgeMode = DragEdge.Left;
        }

        /// <summary>
        /// Decides whether a touch may start a manipulation in this view. It refuses by setting
        /// Mode to None and returning null in design mode, for pen input, or on a touch over the
        /// selection or a table handle. It also refuses on a touch over the focused windowless
        /// element or child control, a formula reference or the autofill indicator. A touch inside
        /// the row header pane's selection returns null without changing Mode. Otherwise it records
        /// the touched panes and returns this view.
        /// </summary>
        internal SpreadView BeginManipulation(FarPoint.Win.Touch.ManipulationStartingEventArgs args)
        {
            // The previous child view is cleaned as well, since touchChildView still holds it from
            // the last gesture.
            ClearTouchResources();
            if (touchChildView != null)
            {
                touchChildView.ClearTouchResources();
            }

            if (spreadControl.DesignMode)
            {
                args.Mode = FarPoint.Win.Touch.ManipulationModes.None;
                return null;
            }
            if (args.PointerDeviceType == FarPoint.Win.Touch.PointerDeviceType.Pen)
            {
                args.Mode = FarPoint.Win.Touch.ManipulationModes.None;
                return null;
            }

            SheetView sheetView = GetSheetView();
            if (parentView == null && sheetView != null && !EditMode)
            {
                int handleRow, handleColumn, handleRowCount, handleColumnCount;
                SpreadView activeWorkbook = GetActiveWorkbook();
                // The selection and handle checks run only for a top-level view with a sheet that
                // is not editing. The selection test depends on touch status; the table handle
                // outputs are only used as a hit test and then discarded.
                if ((!IsTouchStatus && activeWorkbook.IsTouchPointOnSelection(args.Position.X, args.Position.Y)) ||
                    (IsTouchStatus && activeWorkbook.IsTouchOverSelection(args.Position.X, args.Position.Y)) ||
                    (IsTouchStatus && activeWorkbook.TryHitTestTableHandle(args.Position.X, args.Position.Y, out handleRow, out handleColumn, out handleRowCount, out handleColumnCount)))
                {
                    args.Mode = FarPoint.Win.Touch.ManipulationModes.None;
                    return null;
                }
            }

            GridLayout bits = GetRowHeaderPane(true);
            if (bits.ContainsInSelection(args.Position.X, args.Position.Y))
            {
                frozenEdgeMode = DragEdge.Bottom;
                return null;
            }

            // A -2 from either lookup refuses the gesture. Other out-of-range values are kept and
            // clamped further down.
            this.anchorRow7 = bits.FindRowForCell(args.Position.X, args.Position.Y);
            this.activeRowPaneIndex = bits.FindColumnForCell(args.Position.X, args.Position.Y);

            if (this.anchorRow7 == -2 || this.activeRowPaneIndex == -2)
            {
                args.Mode = FarPoint.Win.Touch.ManipulationModes.None;
                return null;
            }

            SheetView sheetview = GetSheetView();
            // Only one of these four branches runs, chosen by what currently has input: a
            // windowless element in the drawing container or in the notes container, the focused
            // child control, or none of them. Touching the same object that has input refuses the
            // gesture, so that object keeps receiving the touch.
            if (spreadControl.windowlessElement != null && sheetview.DrawingContainer.ContainedObjects.Contains(spreadControl.windowlessElement))
            {
                #region EffectVisualization
                // The container's offsets, panes and visible bounds are set to the touched pane
                // before the point is converted, because AdjustPointForViewport works relative to
                // them.
                SpreadShapesContainer cont = sheetview.DrawingContainer;
                cont.XOffset = this.GetViewportX(this.activeRowPaneIndex);
                cont.YOffset = this.GetViewportY(this.anchorRow7);
                cont.RowPane = this.anchorRow7;
                cont.ColumnPane = this.activeRowPaneIndex;
                cont.SetBounds(this.GetViewportLeftColumn(this.activeRowPaneIndex)
                    , this.GetViewportTopRow(this.anchorRow7)
                    , this.GetViewportRightColumn(this.activeRowPaneIndex)
                    , this.GetViewportBottomRow(this.anchorRow7)
                    , this.GetViewportTopOffset(this.anchorRow7)
                    , this.GetViewportLeftOffset(this.activeRowPaneIndex));
                System.Drawing.Point drawingContainerAdjustedPoint = cont.AdjustPointForViewport(new System.Drawing.Point(args.Position.X, args.Position.Y));
                if (sheetview.DrawingContainer.ChildContains(drawingContainerAdjustedPoint, true) == spreadControl.windowlessElement)
                {
                    args.Mode = FarPoint.Win.Touch.ManipulationModes.None;
                    return null;
                }
                #endregion

                #region Chart Editing
                // For each indicator type except None, the ranges are walked until
                // GetSplitBoxHitArea returns something other than RowHeader. rangeIndex then holds
                // the position of the hit range. When the hit lies between ColumnHeader and Fill
                // inclusive, that range is marked hovered and the gesture is refused.
                if (AssociatedChartObject != null && indicatorHost != null && !this.IsModelessFormShowing && !IsPointerBusy && !IsChartCaptured(AssociatedChartObject))
                {
                    int topRowPane;
                    if ((topRowPane = bits.FindRowForCell(args.Position.X, args.Position.Y)) != -2)
                    {
                        int leftColumnPane;
                        if ((leftColumnPane = bits.FindColumnForCell(args.Position.X, args.Position.Y)) != -2)
                        {
                            SheetSegment topViewport = GetRowSegmentByViewport(topRowPane, args.Position.Y);
                            AxisBand leftViewport = GetColumnSegmentByViewport(leftColumnPane, args.Position.X);

                            if (topViewport != null && leftViewport != null)
                            {
                                foreach (ChartDataIndicatorHoveringType type in Enum.GetValues(typeof(ChartDataIndicatorHoveringType)))
                                {
                                    if (type == ChartDataIndicatorHoveringType.None) continue;

                                    IEnumerable<SheetCellRange> sadRanges = EnumerateIndicatorRanges(type);
                                    ChartDataSource mouse = ChartDataSource.RowHeader;

                                    int rangeIndex = 0;
                                    foreach (SheetCellRange sheetCellRange in sadRanges)
                                    {
                                        Rectangle bounds = GetRangeRectangle(topRowPane, leftColumnPane, sheetCellRange);
                                        mouse = GetSplitBoxHitArea(args.Position.X, args.Position.Y,
                                           topRowPane, leftColumnPane, topViewport.Index, leftViewport.Index,
                                           bounds.Left, bounds.Top, bounds.Width, bounds.Height,
                                           true, true, true, true);
                                        if (mouse != ChartDataSource.RowHeader)
                                        {
                                            break;
                                        }
                                        ++rangeIndex;
                                    }

                                    if (mouse >= ChartDataSource.ColumnHeader && mouse <= ChartDataSource.Fill)
                                    {
                                        SetHoveredChartData(type, rangeIndex);
                                        args.Mode = FarPoint.Win.Touch.ManipulationModes.None;
                                        return null;
                                    }
                                }
                            }
                        }
                    }
                }
                #endregion
            }
            else if (spreadControl.windowlessElement != null && sheetview.NotesContainer.ContainedObjects.Contains(spreadControl.windowlessElement))
            {
                #region EffectVisualization
                // The notes container is aligned with the touched pane in the same way before
                // FindObjectAtPoint runs on the raw touch position.
                SpreadNotesContainer notesContainer = sheetview.NotesContainer;
                notesContainer.XOffset = this.GetViewportX(this.activeRowPaneIndex);
                notesContainer.YOffset = this.GetViewportY(this.anchorRow7);
                notesContainer.RowPane = this.anchorRow7;
                notesContainer.ColumnPane = this.activeRowPaneIndex;
                notesContainer.LeftColumn = this.GetViewportLeftColumn(this.activeRowPaneIndex);
                notesContainer.TopRow = this.GetViewportTopRow(this.anchorRow7);
                notesContainer.RightColumn = this.GetViewportRightColumn(this.activeRowPaneIndex);
                notesContainer.BottomRow = this.GetViewportBottomRow(this.anchorRow7);
                notesContainer.LeftOffset = this.GetViewportLeftOffset(this.anchorRow7);
                notesContainer.TopOffset = this.GetViewportTopOffset(this.anchorRow7);
                ElementWindowless cdrOnClick = notesContainer.FindObjectAtPoint(new System.Drawing.Point(args.Position.X, args.Position.Y), true, true);
                if (cdrOnClick == spreadControl.windowlessElement)
                {
                    args.Mode = FarPoint.Win.Touch.ManipulationModes.None;
                    return null;
                }
                #endregion
            }
            else if (spreadControl.ActiveChildControl != null && sheetview.ControlContainer.GetFocusChild() == spreadControl.ActiveChildControl)
            {
                SpreadChildControlContainer cont = sheetview.ControlContainer;
                ApplyViewportToContainer(sheetview, anchorRow7, activeRowPaneIndex);
                System.Drawing.Point drawingContainerAdjustedPoint = cont.AdjustPointForViewport(new System.Drawing.Point(args.Position.X, args.Position.Y), true);
                if (cont.HitTestChild(drawingContainerAdjustedPoint, true) == spreadControl.ActiveChildControl)
                {
                    args.Mode = FarPoint.Win.Touch.ManipulationModes.None;
                    return null;
                }
            }
            else
            {
                #region Touch Equation Production
                int columnPane, rowPane;
                SheetView view = GetSheetView();
                // Used while a formula is being edited in formula mode or a modeless form is
                // showing. Each formula reference is tried in turn, skipping references not on
                // this sheet, ones already activated, and ones with no model range. The first hit
                // other than RowHeader is kept in hitResult and refuses the gesture.
                if ((IsFormulaAttached && formulaTextBox != null && formulaTextBox.IsFormulaMode2 && editorControl != null) || IsModelessFormShowing)
                {
                    if ((rowPane = bits.FindRowForCell(args.Position.X, args.Position.Y)) != -2)
                    {
                        if ((columnPane = bits.FindColumnForCell(args.Position.X, args.Position.Y)) != -2)
                        {
                            SheetSegment topViewport = GetRowSegmentByViewport(rowPane, args.Position.Y);
                            AxisBand leftViewport = GetColumnSegmentByViewport(columnPane, args.Position.X);

                            if (topViewport != null && leftViewport != null && HasDrawingLayer && formulaTextBox != null && formulaTextBox.ReferenceTokenArray != null && formulaTextBox.ReferenceTokenArray.Length != 0)
                            {
                                foreach (FormulaReference helper in formulaTextBox.ReferenceTokenArray)
                                {
                                    if (!helper.IsRangeFor(view) || helper.IsActivated) continue;
                                    Model.CellRange helperMod = helper.GetRangeForModel(Owner);
                                    if (helperMod == null) continue;

                                    this.hitResult = HitTestCellNote(view, rowPane, columnPane, topViewport, leftViewport, helperMod, args.Position);
                                    if (this.hitResult != ChartDataSource.RowHeader)
                                    {
                                        args.Mode = FarPoint.Win.Touch.ManipulationModes.None;
                                        return null;
                                    }
                                }
                            }
                        }
                    }
                }
                #endregion
                // Touching the autofill indicator refuses the gesture only under touch status,
                // leaving that indicator to its own handling.
                if (IsTouchStatus && IsAutoFillIndicatorHit(args.Position))
                {
                    args.Mode = FarPoint.Win.Touch.ManipulationModes.None;
                    return null;
                }
            }

            // Negative pane indices become 0 and indices past the count become the last index; for
            // example, 3 with a count of 2 becomes 1.
            if (this.anchorRow7 < 0)
            {
                this.anchorRow7 = 0;
            }
            else if (this.anchorRow7 >= bits.ColumnCount)
            {
                this.anchorRow7 = bits.ColumnCount - 1;
            }
            if (this.activeRowPaneIndex < 0)
            {
                this.activeRowPaneIndex = 0;
            }
            else if (this.activeRowPaneIndex >= bits.RowCount)
            {
                this.activeRowPaneIndex = bits.RowCount - 1;
            }

            // When a child view lies under the point, its BeginManipulation runs with the same
            // arguments and its result is stored. If the child refuses, touchChildView becomes
            // null and args.Mode is already None, even though this view is still returned.
            SpreadView sprdChild = FindViewAtPoint(args.Position.X, args.Position.Y);
            if (sprdChild != this)
            {
                this.touchChildView = sprdChild.BeginManipulation(args);
            }
            else
            {
                this.touchChildView = null;
            }
            return this;
        }

        /// <summary>
        /// Prepares the view once a gesture has started. It returns at once if one is already
        /// running, and ends the gesture early when filter bar or cell editing cannot be stopped.
        /// The root view commits note edits and closes the chart menu and autocomplete popup.
        /// Unless touch is locked, it then marks the session started, closes popups, makes the
        /// touched view active, hides grippers and rebuilds layouts before forwarding to the child.
        /// </summary>
        internal void StartManipulation(FarPoint.Win.Touch.ManipulationStartedEventArgs args)
        {
            if (this.forceOverflowClip) { return; }

            if (GetActiveWorkbook().FilterBarEditMode && !GetActiveWorkbook().StopFilterBarEditing())
            {
                args.Complete();
                return;
            }
            // Cell editing is stopped only when there is no formula text box; with one, the edit
            // is left open.
            if (formulaTextBox == null && !StopCellEditing())
            {
                args.Complete();
                return;
            }

            SpreadView setView = this.touchChildView;
            if (setView == null)
            {
                setView = this;
            }

            // Moving to another view requires the currently active view to end its editing first,
            // or the gesture is completed without effect.
            if (setView != this.activeSpreadView && !this.activeSpreadView.StopCellEditing())
            {
                args.Complete();
                return;
            }

            if (this == GetRootWorkbook())
            {
                SpreadView topSheetView = GetActiveWorkbook();
                DrawingSpace.Internal.CellNote cellNote = this.spreadControl.ActiveWindowlessObject as DrawingSpace.Internal.CellNote;
                if (cellNote != null)
                {
                    cellNote.Sheet.NotesContainer.CommitNoteEdit();
                }
                else
                {
                    SheetView inSheetView = topSheetView.GetSheetView();
                    if (inSheetView != null && inSheetView.NotesContainer != null)
                    {
                        inSheetView.NotesContainer.CommitNoteEdit();
                    }
                }

                if (this.spreadControl.ActiveWindowlessObject != null)
                {
                    CloseChartContextMenu(this.spreadControl.ActiveWindowlessObject);
                }

                if (topSheetView.EditingControl is SuperEditBase)
                {
                    SuperEditBase spreadBase = (SuperEditBase)topSheetView.EditingControl;
                    spreadBase.CloseAutocompletePopup();
                }
            }

            // The focus animation stops even when the session is locked; ResetTouchState restarts
            // it.
            if (this.FocusRenderer is IAnimatedFocusIndicatorRenderer)
            {
                this.StopPaintTimer();
            }

            // forceOverflowClip is the started flag: it is set only past this point, checked at
            // the top of this method, and cleared by ResetTouchState and ClearTouchResources.
            if (this.isTouchLocked) { return; }
            this.forceOverflowClip = true;

            if (ModelessForm != null && ModelessForm.Visible)
            {
                ModelessForm.Close();
            }
            if (ActiveNoteRenderer != null && ActiveNoteRenderer.IsPanelOpen)
            {
                ActiveNoteRenderer.ClosePanel();
            }
            if (this.spreadControl.isTouchStripVisible)
            {
                this.spreadControl.isTouchStripVisible = false;
            }
            if (this.spreadControl.touchStrip != null)
            {
                this.spreadControl.touchStrip.Close();
            }
            if (this.spreadControl.toolStripDropDown != null)
            {
                this.spreadControl.toolStripDropDown.Close();
            }
            // While print preview is open, scrolling is marked active so the autofill indicator
            // repaints; ResetTouchState clears the mark.
            if (this.spreadControl.isPrintPreviewOpen)
            {
                this.spreadControl.isScrollingActive = true;
                GetActiveWorkbook().InvalidateAutoFillIndicator();
            }

            if (setView != null)
            {
                SpreadView rootSpread = this.GetRootWorkbook();
                // When the touched view is not the root's active view, the old view's selection is
                // cleared unless a modeless form is showing. Its selection and active cell are
                // then repainted before the touched view becomes active and updates its own
                // selection.
                if (setView != null && setView != rootSpread.activeSpreadView)
                {
                    if (rootSpread.activeSpreadView != null)
                    {
                        SheetView sheetView = rootSpread.activeSpreadView.GetSheetView();
                        if (sheetView != null)
                        {
                            if (!rootSpread.IsModelessFormShowing)
                            {
                                sheetView.SelectionModel.ClearSelection();
                            }
                            SpreadView previousView = rootSpread.activeSpreadView;
                            ISheetSelectionModel selectionModel;
                            if (!this.IsModelessFormShowing)
                            {
                                selectionModel = sheetView.Models.Selection;
                            }
                            else
                            {
                                selectionModel = this.SelectionModel;
                            }
                            previousView.InvalidateSelectionModel(selectionModel);
                            rootSpread.activeSpreadView.UpdateActiveSelection(false);
                            rootSpread.activeSpreadView.InvalidateRange(sheetView.ActiveRowIndex, sheetView.ActiveColumnIndex, 1, 1, true);
                        }
                    }
                    rootSpread.activeSpreadView = setView;
                    setView.UpdateActiveSelection(false);
                }
            }

            // Both grippers are hidden for the duration of the gesture; ResetTouchState turns them
            // back on.
            this.paintTouchSelection = true;

            this.touchSelectionGripperShouldBePainted = false;
            this.touchResizeGripperShouldBePainted = false;

            GetActiveWorkbook().UpdateSelectionBorders();
            InvalidateHoveredHeader();

            // Layouts are rebuilt only after the active view is settled, so later IFormulaContext
            // calls use the panes recorded by BeginManipulation.
            ResetTouchLayout(new DoublePoint(args.Position.X, args.Position.Y));

            // The child view runs the same steps with the same arguments and builds its own
            // layouts.
            if (this.touchChildView != null)
            {
                this.touchChildView.StartManipulation(args);
            }

            // Only the root view forces a synchronous repaint, so a nested view does not repaint
            // twice.
            if (this == GetRootWorkbook())
            {
                this.spreadControl.Update();
            }
        }
        #endregion
    }
}
