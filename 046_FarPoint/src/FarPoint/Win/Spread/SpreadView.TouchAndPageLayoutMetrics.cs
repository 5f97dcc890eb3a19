/*
 * Drives the view's part of touch gestures and supplies the pane geometry and zoom rules through
 * IPageLayoutMetrics. OnManipulationStarting runs first: it clears leftover gesture state, turns
 * the gesture off (Mode None, result null) when the touch lands on something that handles its own
 * drag, and records the frozen row and column pane under the point. OnManipulationStarted then
 * ends editing, closes popups, moves the active view and builds rowLayout and columnLayout through
 * InitializeTouchLayouts. While the gesture runs, Transform, ApplyTransform, OffsetPoint and
 * IsPointInside read those layouts, with dragFillHandler caching the current ViewState.
 * FinishManipulation drops the layouts and restores grippers, scroll bars, editing and the focus
 * animation.
 */
namespace FarPoint.Win.Spread {
    using System;
    using FarPoint.Win;
    using FarPoint.Win.Spread.Model;
    using FarPoint.Win.Spread.CellType;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.Drawing;
    using FarPoint.Win.Spread.UndoRedo;
    using System.Linq;
    using FarPoint.Win.Spread.DrawingSpace.Internal;
    using FarPoint.Win.Spread.Chart;
    using System.Drawing.Drawing2D;
    using System.Runtime.Serialization;
    using System.Windows.Forms;
    using System.Data.Common;
    using FarPoint.Win.Spread.DrawingSpace;

    public partial class SpreadView : ISerializable, IDisposable, IPageLayoutMetrics
    {
        /// <summary>
        /// Repaints the row headers of each span that covers row a, so a header merged over several
        /// rows is redrawn whole when one of its rows changes. It does nothing when there is no
        /// span model, the model is empty, or lastSheetView is set.
        /// </summary>
        private void InvalidateSpannedRowHeaders(int a) {
            if (sheetSpanModel != null && !sheetSpanModel.IsEmpty() && lastSheetView == null) {
                var c = sheetSpanModel.GetEnumerator(-1, -1, 0, 0);
                c.Reset();
                while (c.MoveNext()) {
                    CellRange d = (CellRange)(c.Current);
                    // The span covers rows Row through Row + RowCount - 1. For example, a span
                    // with Row 3 and RowCount 2 matches a = 3 or a = 4, and its header rows 3 and
                    // 4 are invalidated. It does not match a = 5.
                    if ((a >= d.Row)
                       && (a < (d.Row + d.RowCount))) {
                        InvalidateRowHeaderCells(d.Row, -1,
                            d.RowCount, -1);
                    }
                }
            }
        }

        /// <summary>
        /// Tests whether point c falls on the note indicator drawn in rectangle a at corner b. A
        /// renderer other than the triangle one counts the whole rectangle. The triangle renderer
        /// counts only the right triangle at that corner. With no renderer set, neither branch runs
        /// and the result is false.
        /// </summary>
        private bool IsNoteIndicatorHit(Rectangle a, NoteIndicatorPosition b, Point c) {
            bool flag = false;
            if (Owner.CellNoteIndicatorRenderer != null && !(Owner.CellNoteIndicatorRenderer is TriangleNoteIndicatorRenderer)) {
                if (a.Contains(c)) {
                    flag = true;
                }
            } else if (Owner.CellNoteIndicatorRenderer is TriangleNoteIndicatorRenderer) {
                // In left-to-right layout, pts[0] is the named corner and the other two points are
                // the ends of its two edges. In right-to-left layout, the left and right sides are
                // swapped, so TopLeft uses the top-right triangle and so on. For example, with a =
                // (0,0,10,10), TopLeft and left-to-right, the triangle is (0,0),(10,0),(0,10):
                // point (2,2) hits, and (8,8) misses because it lies past the diagonal.
                bool flag2 = IsLeftToRight();
                Point[] pts = new Point[3];
                if (flag2) {
                    if (b == NoteIndicatorPosition.TopLeft) {
                        {
                            pts[0] = new Point(a.Left, a.Top);
                            pts[1] = new Point(a.Right, a.Top);
                            pts[2] = new Point(a.Left, a.Bottom);
                        }
                    } else if (b == NoteIndicatorPosition.TopRight) {
                        {
                            pts[0] = new Point(a.Right, a.Top);
                            pts[1] = new Point(a.Right, a.Bottom);
                            pts[2] = new Point(a.Left, a.Top);
                        }
                    } else if (b == NoteIndicatorPosition.BottomLeft) {
                        {
                            pts[0] = new Point(a.Left, a.Bottom);
                            pts[1] = new Point(a.Left, a.Top);
                            pts[2] = new Point(a.Right, a.Bottom);
                        }
                    } else if (b == NoteIndicatorPosition.BottomRight) {
                        {
                            pts[0] = new Point(a.Right, a.Bottom);
                            pts[1] = new Point(a.Left, a.Bottom);
                            pts[2] = new Point(a.Right, a.Top);
                        }
                    }
                } else {
                    if (b == NoteIndicatorPosition.TopLeft) {
                        {
                            pts[0] = new Point(a.Right, a.Top);
                            pts[1] = new Point(a.Right, a.Bottom);
                            pts[2] = new Point(a.Left, a.Top);
                        }
                    } else {
                        if (b == NoteIndicatorPosition.TopRight) {
                            {
                                pts[0] = new Point(a.Left, a.Top);
                                pts[1] = new Point(a.Right, a.Top);
                                pts[2] = new Point(a.Left, a.Bottom);
                            }
                        } else {
                            if (b == NoteIndicatorPosition.BottomLeft) {
                                {
                                    pts[0] = new Point(a.Right, a.Bottom);
                                    pts[1] = new Point(a.Left, a.Bottom);
                                    pts[2] = new Point(a.Right, a.Top);
                                }
                            } else {
                                if (b == NoteIndicatorPosition.BottomRight) {
                                    {
                                        pts[0] = new Point(a.Left, a.Bottom);
                                        pts[1] = new Point(a.Left, a.Top);
                                        pts[2] = new Point(a.Right, a.Bottom);
                                    }
                                }
                            }
                        }
                    }
                }
                // The triangle becomes a closed path, and then a Region, so that Region.IsVisible
                // can do the point-in-polygon test. Both are disposed after the test because they
                // hold GDI+ resources.
                System.Drawing.Drawing2D.GraphicsPath graphicsPath = new GraphicsPath();
                graphicsPath.AddLines(pts);
                graphicsPath.CloseFigure();
                Region region = new Region(graphicsPath);
                if (region.IsVisible(c)) {
                    flag = true;
                }
                graphicsPath.Dispose();
                region.Dispose();
            }
            return flag;
        }

        /// <summary>
        /// Repaints the area of a sparkline at row a, column b. When c is false and the cell
        /// belongs to a group whose exact type is ExcelSparklineGroup, the whole group area is
        /// repainted. When c is true, only the edges of that one cell are repainted. It returns at
        /// once when there is no sheet or ValidateSparklineSupport(false) fails.
        /// </summary>
        internal void InvalidateSparklineRange(int a, int b, bool c) {
            SheetView sv = GetSheetView();
            if ((sv == null) || !sv.ValidateSparklineSupport(false)) {
                return;
            }
            if (!c) {
                ISparklineGroup sg;
                ISparkline sparkline;
                if (sv.TryGetSparkline(a, b, out sg, out sparkline) && (sg != null) && (((object)sg).GetType() == typeof(ExcelSparklineGroup))) {
                    // The group's ranges are first mapped to this view. If none are left, nothing
                    // is repainted.
                    List<CellRange> list = GetViewCellRanges(((ExcelSparklineGroup)(sg)).CopyCellRanges(), sv);
                    int num = list.Count;
                    if (num > 0) {
                        CellRange range = list[0];
                        GrapeCity.Spreadsheet.Reference ref2;
                        // Starting from the first range, Union is called with each later range to
                        // build one area covering the group.
                        for (int i = 1; i < num; i++) {
                            CellRange range2 = list[i];
                            range.Union(range2);
                        }
                        // If the worksheet layout reports a merged cell for that area, the merged
                        // reference is repainted in its place. Either way the method returns after
                        // one repaint.
                        if (((GrapeCity.Spreadsheet.LayoutManager)sv.Worksheet.Layout).FindMergedCell(range.Row, range.Column, range.Row2, range.Column2, out ref2)) {
                            InvalidateRangeCore((GrapeCity.CalcEngine.RangeReference)ref2, false);
                            return;
                        }
                        InvalidateRangeCore(range.ToRangeReference(), false);
                        return;
                    }
                }
            } else {
                InvalidateRangeEdges(new SheetCellRange(sv, a, b, 1, 1));
            }
        }

        /// <summary>
        /// Reports true when no control is attached, so mouse handling is not blocked by a missing
        /// control.
        /// </summary>
        internal bool IsMouseActive => spreadControl?.CanInteract ?? true;

        /// <summary>
        /// 表示手指触碰模式
        /// </summary>
        internal bool IsTouchStatus {
            // Reads and writes the control's IsEditFormulaActive flag. With no control, it reads
            // false and the setter is ignored.
            get => spreadControl?.IsEditFormulaActive ?? false;
            set {
                if (spreadControl != null) {
                    spreadControl.IsEditFormulaActive = value;
                }
            }
        }

        /// <summary>
        /// This and the next two properties fall back to RalraNo defaults when no control is
        /// attached.
        /// </summary>
        internal SpreadPanningMode PanningMode => spreadControl?.PanningMode ?? RalraNo.DefaultPanningMode;

        internal BoundaryFeedbackMode BoundaryFeedbackMode => spreadControl?.BoundaryFeedbackMode ?? RalraNo.DefaultBoundaryFeedback;

        /// <summary>
        /// Touch zoom is allowed only on the root workbook view. A nested view reports false even
        /// when the control allows it.
        /// </summary>
        internal bool AllowUserToTouchZoom => (this == GetRootWorkbook() && (spreadControl?.AllowUserToTouchZoom ?? RalraNo.DefaultTouchFeedback));

        [DefaultValue(0.1f)]
        internal float MinZoomFactor {
            // Delegates to the sheet. The 0.1 fallback when there is no sheet matches the
            // DefaultValue attribute, and the setter does nothing without a sheet.
            // ComputeScaledValue and ApplyTransform use this as their lower zoom bound.
            get {
                SheetView av = GetSheetView();
                if (av != null) {
                    return av.MinZoomFactor;
                }
                return 0.1f;
            }
            set {
                SheetView av = GetSheetView();
                if (av != null) {
                    av.MinZoomFactor = value;
                }
            }
        }

        /// <summary>
        /// Nested views, and a root view with no control, get a new empty list on each read.
        /// Callers can therefore loop over it without a null check, and no snapping happens for
        /// them.
        /// </summary>
        internal List<float> TouchZoomSnapPoints => this == GetRootWorkbook() ? spreadControl?.TouchZoomSnapPoints ?? new List<float>() : new List<float>();

        internal float TouchZoomSnapDistance => spreadControl?.TouchZoomSnapDistance ?? RalraNo.DefaultZoomFactor;

        /// <summary>
        /// The cast is by underlying enum value, so the Toggle reported depends on
        /// BoundaryFeedbackMode and Toggle keeping matching numbers.
        /// </summary>
        Toggle IPageLayoutMetrics.Margins {
            get {
                return (Toggle)BoundaryFeedbackMode;
            }
        }

        /// <summary>
        /// Like Margins, this casts by underlying value, here from PanningMode to Kind.
        /// </summary>
        Kind IPageLayoutMetrics.PageSize {
            get {
                return (Kind)PanningMode;
            }
        }

        /// <summary>
        /// A fixed constant, independent of the sheet or its zoom.
        /// </summary>
        double IPageLayoutMetrics.ScaleFactor {
            get {
                return 0.005;
            }
        }

        /// <summary>
        /// Fixed at 1.0 whatever the sheet's ZoomFactor is. The real zoom travels in ViewState.Zoom
        /// instead.
        /// </summary>
        double IPageLayoutMetrics.ZoomLevel {
            get {
                return 1.0;
            }
        }

        /// <summary>
        /// Reports the right-to-left layout state, not page orientation.
        /// </summary>
        bool IPageLayoutMetrics.IsLandscape {
            get {
                return IsRightToLeftLayout();
            }
        }

        /// <summary>
        /// Truncates X, asks columnLayout where it falls, and returns true if the second out value
        /// is non-zero; otherwise it repeats the test on Y with rowLayout. The layouts exist only
        /// between InitializeTouchLayouts and FinishManipulation, so this is meant to be called
        /// during a gesture.
        /// </summary>
        bool IPageLayoutMetrics.IsPointInside(ManipulationBounds a) {
            int oi_c;
            int oi_f;
            this.columnLayout.GetPositionAt((int)a.X, false, out oi_c, out oi_f);
            if (!DoubleMath.IsZero(oi_f)) {
                return true;
            }
            this.rowLayout.GetPositionAt((int)a.Y, false, out oi_c, out oi_f);
            if (!DoubleMath.IsZero(oi_f)) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns true when a is outside the range 0.1 to 4.0. For example, 0.05 and 4.5 give
        /// true, while 0.1, 1.0 and 4.0 give false.
        /// </summary>
        bool IPageLayoutMetrics.IsScaleValid(double a) {
            return ((a < 0.1) || (a > 4.0));
        }

        /// <summary>
        /// Truncates each coordinate, adds the second out value from the matching layout, and
        /// reports the amount added in b. For example, if X is 100.6 and columnLayout yields 7, a.X
        /// becomes 107 and b.X is 7. Like IsPointInside, it needs the gesture layouts.
        /// </summary>
        ManipulationBounds IPageLayoutMetrics.OffsetPoint(ManipulationBounds a, out ManipulationBounds b) {
            b = new ManipulationBounds();
            int oi_f;
            int oj_f;
            this.columnLayout.GetPositionAt((int)a.X, false, out oi_f, out oj_f);
            a.X = (int)a.X + oj_f;
            b.X = oj_f;
            int oi_c;
            this.rowLayout.GetPositionAt((int)a.Y, false, out oi_c, out oi_f);
            a.Y = (int)a.Y + oi_f;
            b.Y = oi_f;
            return a;
        }

        /// <summary>
        /// Clamps a requested zoom to the range MinZoomFactor to 4.0 and returns, in b, the ratio
        /// of the request to the clamped value. With a minimum of 0.1: a = 0.05 returns 0.1 with b
        /// = 0.5; a = 6 returns 4 with b = 1.5; a = 2 returns 2 with b = 1.
        /// </summary>
        double IPageLayoutMetrics.ComputeScaledValue(double a, out double b) {
            if (a < MinZoomFactor) {
                b = a / MinZoomFactor;
                a = MinZoomFactor;
            } else if (a > 4.0) {
                b = a / 4.0;
                a = 4.0;
            } else {
                b = 1.0;
            }
            return a;
        }

        /// <summary>
        /// Turns a proposed ViewState into the one to apply. The zoom is snapped, rounded and
        /// clamped, and the offset is moved onto an item boundary in each direction.
        /// </summary>
        ViewState IPageLayoutMetrics.ApplyTransform(ViewState a, ManipulationBounds b) {
            int oj_f;
            int oj_c;
            int oi_c;
            int oi_f;
            float ii = (float)a.Zoom;
            var snapPoints = this.TouchZoomSnapPoints;
            int num = snapPoints.Count;
            if (num > 0) {
                // The zoom snaps to the first snap point that lies strictly within
                // TouchZoomSnapDistance. For example, with point 1.0 and distance 0.05, zoom 1.03
                // becomes 1.0, while exactly 1.05 is left alone.
                for (int i = 0; i < num; i++) {
                    float fTest = snapPoints[i];
                    if ((((ii > (fTest - this.TouchZoomSnapDistance))
                          && (ii < (fTest + this.TouchZoomSnapDistance))))) {
                        ii = fTest;
                        break;
                    }
                }
            }
            // Rounding to one decimal comes after snapping and before clamping. For example, 1.26
            // with no nearby snap point becomes 1.3, and 4.3 is then cut to 4.
            ii = (float)Math.Round(ii, 1);
            if (ii > 4f) {
                ii = 4f;
            } else if (ii < MinZoomFactor) {
                ii = MinZoomFactor;
            }
            ManipulationBounds d = a.Offset;
            int num5 = (int)Math.Round(d.Y);
            int num4 = (int)Math.Round(d.X);
            // The column index under the offset's X comes from columnLayout. In Column and
            // PixelAndColumn scroll modes, once that column's left bound plus X reaches the scroll
            // maximum of the active column viewport, X moves to the next column's start.
            // Otherwise, and in every other mode, X moves to the start of the column under it.
            int column = this.columnLayout.GetPositionAt(num4, false, out oj_c, out oj_f);
            if ((((this.HorizontalScrollbarMode
                       == HorizontalScrollMode.Column)
                  || (this.HorizontalScrollbarMode
                      == HorizontalScrollMode.PixelAndColumn)))) {
                if ((((contentHorizonLayoutEngine.GetItemBounds(column).Left
                           + num4)
                      >= this.GetColumnScrollMaximum(GetActiveColumnViewportIndex())))) {
                    d.X = this.columnLayout.GetValueAt(column + 1);
                } else {
                    d.X = this.columnLayout.GetValueAt(column);
                }
            } else {
                d.X = this.columnLayout.GetValueAt(column);
            }
            // Rows follow the same rule as columns, using rowLayout, the Row and PixelAndRow
            // modes, and the active row viewport's scroll maximum.
            int num7 = this.rowLayout.GetPositionAt(num5, false, out oi_c, out oi_f);
            if ((((VerticalScrollbarMode
                       == VerticalScrollMode.Row)
                  || (VerticalScrollbarMode
                      == VerticalScrollMode.PixelAndRow)))) {
                if ((((contentVerticalLayoutEngine.GetItemBounds(num7).Top
                           + num5)
                      >= GetRowScrollMaximum(GetActiveRowViewportIndex())))) {
                    d.Y = this.rowLayout.GetValueAt(num7 + 1);
                } else {
                    d.Y = this.rowLayout.GetValueAt(num7);
                }
            } else {
                d.Y = this.rowLayout.GetValueAt(num7);
            }
            return new ViewState(d, ii);
        }

        ViewState IPageLayoutMetrics.Transform {
            // Built lazily from the captured panes' current offsets divided by ZoomFactor, so the
            // offset is in unzoomed units. For example, a left offset of 20 and a top offset of 30
            // at zoom 2 give Offset (10, 15) with Zoom 2. InitializeTouchLayouts clears the cache
            // so each gesture starts from the live viewport.
            get {
                if (this.dragFillHandler == null) {
                    int vpTopOffset = GetViewportTopOffset(frozenRowPane);
                    int vpLeftOffset = GetViewportLeftOffset(frozenColumnPane);
                    this.dragFillHandler = new ViewState(
                        new ManipulationBounds(vpLeftOffset / ZoomFactor,
                                vpTopOffset / ZoomFactor), ZoomFactor);
                }
                return this.dragFillHandler;
            }
            set {
                // An equal value is ignored. Otherwise the zoom is applied first: through the undo
                // manager when AllowUndoInternal is set, so pinch zoom can be undone, or directly
                // otherwise.
                if (object.Equals(dragFillHandler, value)) {
                    return;
                }
                ManipulationBounds d2 = value.Offset;
                SheetView av = GetSheetView();
                if (av.ZoomFactor != value.Zoom) {
                    if (this.AllowUndoInternal) {
                        UndoManager.PerformUndoAction(new FarPoint.Win.Spread.UndoRedo.ZoomUndoAction(av, (float)value.Zoom));
                    } else {
                        av.ZoomFactor = (float)value.Zoom;
                    }
                }
                int oj_c;
                int oj_f;
                int oi_f;
                int oi_c;
                int num6 = (int)Math.Round(d2.Y);
                int num5 = (int)Math.Round(d2.X);
                // The rounded offsets are turned into a row index and a column index through the
                // layouts, with the flag set to true. The first out value is scaled back by
                // value.Zoom, undoing the getter's division, before the captured row and column
                // panes are scrolled.
                int column = this.rowLayout.GetPositionAt(num6, true, out oi_c, out oi_f);
                int num4 = this.columnLayout.GetPositionAt(num5, true, out oj_c, out oj_f);
                this.ScrollViewportRows(frozenRowPane, column, (int)(oi_c * value.Zoom), false);
                this.ScrollViewportWithLayout(frozenColumnPane, num4, (int)(oj_c * value.Zoom), false);
                // The new state is cached before Update, so that later reads of Transform return
                // what was just applied, and Update then paints straight away.
                this.dragFillHandler = value;
                this.spreadControl.Update();
            }
        }

        int IPageLayoutMetrics.FirstRow {
            get {
                // The count of vertical slots used by GetRowOffset: one leading header slot, one
                // per row pane, and one trailing slot. For example, 2 row panes give 4.
                return (this.GetCurrentViewportInfo().RowPaneCount + 2);
            }
        }

        int IPageLayoutMetrics.LastRow {
            get {
                // The count of horizontal slots used by GetRowHeight: one leading slot, one per
                // column pane, and one trailing slot.
                return (this.GetCurrentViewportInfo().ColumnPaneCount + 2);
            }
        }

        int IPageLayoutMetrics.FirstColumn {
            get {
                // The slot index of the captured row pane in GetRowOffset's order. Slot 0 is the
                // leading header, so pane p is slot p + 1.
                return (this.frozenRowPane + 1);
            }
        }

        int IPageLayoutMetrics.LastColumn {
            get {
                // The slot index of the captured column pane in GetRowHeight's order. In
                // right-to-left layout it is mirrored. For example, with 3 panes and pane 0
                // captured, left-to-right gives 1 and right-to-left gives 3, and GetRowHeight(3)
                // returns the width of pane 0.
                if (this.IsLeftToRight()) {
                    return (this.frozenColumnPane + 1);
                }
                return (this.GetCurrentViewportInfo().ColumnPaneCount - this.frozenColumnPane);
            }
        }

        int IPageLayoutMetrics.HeaderRows {
            get {
                return 1;
            }
        }

        int IPageLayoutMetrics.FooterRows {
            get {
                return 1;
            }
        }

        int IPageLayoutMetrics.HeaderColumns {
            get {
                return 1;
            }
        }

        int IPageLayoutMetrics.FooterColumns {
            get {
                return 1;
            }
        }

        /// <summary>
        /// Returns horizontal sizes by slot, despite the name. In left-to-right layout, slot 0 is
        /// the gap from the clip edge to the first viewport, and slot s is the width of viewport s
        /// - 1. In right-to-left layout, slot s is the width of viewport num - s, slot 0 the width
        /// of viewport num, and slot num + 1 the gap from the last viewport to the clip's right
        /// edge.
        /// </summary>
        double IPageLayoutMetrics.GetRowHeight(int a) {
            int num = this.GetCurrentViewportInfo().ColumnPaneCount;
            if (this.IsLeftToRight()) {
                if (a == 0) {
                    return (this.GetViewportX(0) - this.clipBounds.X);
                }
                return this.GetViewportWidth(a - 1, true);
            }
            if (a == 0) {
                return this.GetViewportWidth(num, true);
            }
            if (a == (num + 1)) {
                return (this.clipBounds.Right - this.GetViewportX(-1));
            }
            return this.GetViewportWidth(num - a, true);
        }

        /// <summary>
        /// Sizes of the gaps between the horizontal slots. Slots 0 and num are zero width. The
        /// vertical scroll bar takes slot num + 1 in left-to-right layout and slot -1 in
        /// right-to-left layout. Other slots take a split bar's width, mirrored in right-to-left
        /// layout. For example, with num 3 and a = 1, left-to-right uses split bar 0 and
        /// right-to-left uses split bar 1.
        /// </summary>
        double IPageLayoutMetrics.GetColumnWidth(int a) {
            int num = this.GetCurrentViewportInfo().ColumnPaneCount;
            if (((a == 0) || (a == num))) {
                return 0;
            }
            if (a == (num + 1)) {
                if (this.IsLeftToRight()) {
                    return this.GetVerticalScrollBarRectangle(0).Width;
                }
                return 0;
            }
            if (a == -1) {
                if (this.IsRightToLeftLayout()) {
                    return this.GetVerticalScrollBarRectangle(0).Width;
                }
                return 0;
            }
            if (this.IsRightToLeftLayout()) {
                return this.GetColumnSplitBarRectangle(((num - a) - 1)).Width;
            }
            return this.GetColumnSplitBarRectangle(a - 1).Width;
        }

        /// <summary>
        /// Vertical sizes by slot. Slot 0 is the gap from the clip top to the first viewport, slot
        /// a is the height of row viewport a - 1, and the trailing slot also adds the total column
        /// header height.
        /// </summary>
        double IPageLayoutMetrics.GetRowOffset(int a) {
            if (a == 0) {
                return (this.GetViewportY(0) - this.clipBounds.Y);
            }
            if (a == (this.GetCurrentViewportInfo().RowPaneCount + 1)) {
                return (this.GetViewportHeight(a - 1, true)
                        + this.GetColumnHeaderTotalHeight());
            }
            return this.GetViewportHeight(a - 1, true);
        }

        /// <summary>
        /// Sizes of the gaps between the vertical slots. Slot 0, slot RowPaneCount and slot -1 are
        /// zero, slot RowPaneCount + 1 is the horizontal scroll bar's height, and the others are
        /// row split bar heights.
        /// </summary>
        double IPageLayoutMetrics.GetColumnOffset(int a) {
            if (((a == 0) || (a == this.GetCurrentViewportInfo().RowPaneCount))) {
                return 0;
            }
            if (a == (this.GetCurrentViewportInfo().RowPaneCount + 1)) {
                return this.GetHorizontalScrollBarRectangle(0).Height;
            }
            if (a == -1) {
                return 0;
            }
            return (this.GetRowSplitBarRectangle(a - 1).Height - 0);
        }

        /// <summary>
        /// Anchors the row and column helpers at the top row and left column of the panes captured
        /// in OnManipulationStarting. It also clears the cached ViewState so that Transform is
        /// rebuilt from the current scroll position.
        /// </summary>
        private void InitializeTouchLayouts(DoublePoint a) {
            rowLayout = new RowDimensions(this, this.GetViewportTopRow(frozenRowPane));
            columnLayout = new ColumnDimensions(this, this.GetViewportLeftColumn(frozenColumnPane));
            dragFillHandler = null;
        }

        /// <summary>
        /// Ends a gesture. It drops the layouts, so the metric members that use them must not run
        /// after this. It also re-enables the grippers that OnManipulationStarted hid and repaints
        /// the selection.
        /// </summary>
        private void FinishManipulation() {
            isInitializing = false;
            this.rowLayout = null;
            this.columnLayout = null;
            this.touchSelectionGripperShouldBePainted = true;
            this.touchResizeGripperShouldBePainted = true;
            InvalidateHoveredHeader();
            this.GetActiveWorkbook().RefreshSelectionPaint();
            // The auto-fill indicator is restored only when OnManipulationStarted suspended it
            // because a focus restore was pending.
            if (this.spreadControl.restoreFocusPending && this.spreadControl.autoFillIndicatorSuspended) {
                this.spreadControl.autoFillIndicatorSuspended = false;
                this.GetActiveWorkbook().InvalidateAutoFillIndicator();
            }
            for (int i = 0; i < childViews.Count; i++) {
                SpreadView w = GetParentViewAt(i);
                w.ShowScrollBars();
            }
            // In permanent edit mode, the root active view reopens the editor only when the active
            // cell is inside the active panes. The right and bottom bounds are exclusive: with
            // left 0 and right 5, column 5 is not reopened.
            if (this.EditModePermanentInternal) {
                if (GetActiveWorkbook() == this) {
                    int oh_col = GetActiveColumnPaneIndex();
                    int oi_row = GetActiveRowPaneIndex();
                    int top = GetViewportTopRow(oi_row);
                    int left = GetViewportLeftColumn(oh_col);
                    int bottom = GetViewportBottomRow(oi_row);
                    int right = GetViewportRightColumn(oh_col);
                    SheetView av = GetSheetView();
                    if (((av.ActiveColumnIndex >= left)
                         && (((av.ActiveColumnIndex < right)
                              && ((av.ActiveRowIndex >= top)
                                  && (av.ActiveRowIndex < bottom)))))) {
                        StartCellEditing(null, CanEditFormulaAtActiveCell());
                    }
                }
            } else if (FocusRenderer is IAnimatedFocusIndicatorRenderer) {
                StartPaintTimer();
            }
        }

        /// <summary>
        /// Shows this view's scroll bars and then recurses through GetParentViewAt for each index
        /// below childViews.Count. Null scroll bar collections are skipped.
        /// </summary>
        private void ShowScrollBars() {
            if (this.horizontalScrollBars != null) {
                foreach (SpreadHScrollBar g in this.horizontalScrollBars) {
                    g.Visible = true;
                }
            }
            if (verticalScrollBars != null) {
                foreach (SpreadVScrollBar b in verticalScrollBars) {
                    b.Visible = true;
                }
            }
            for (int i = 0; i < childViews.Count; i++) {
                SpreadView w = GetParentViewAt(i);
                w.ShowScrollBars();
            }
        }

        /// <summary>
        /// Mirrors ShowScrollBars, hiding the same bars down the same recursion.
        /// </summary>
        private void HideScrollBars() {
            if (this.horizontalScrollBars != null) {
                foreach (SpreadHScrollBar g in this.horizontalScrollBars) {
                    g.Visible = false;
                }
            }
            if (verticalScrollBars != null) {
                foreach (SpreadVScrollBar b in this.verticalScrollBars) {
                    b.Visible = false;
                }
            }
            for (int i = 0; i < childViews.Count; i++) {
                SpreadView w = GetParentViewAt(i);
                w.HideScrollBars();
            }
        }

        /// <summary>
        /// Queues the handler on the control's UI thread and returns without waiting for it to run.
        /// </summary>
        void IPageLayoutMetrics.ApplyLayout(RefreshHandler a) {
            this.spreadControl.BeginInvoke(a);
        }

        void IPageLayoutMetrics.ResetLayout() {
            this.Invalidate();
        }

        /// <summary>
        /// This and ClearLayout do nothing in this view.
        /// </summary>
        void IPageLayoutMetrics.RefreshLayout() {}

        void IPageLayoutMetrics.ClearLayout() {}

        /// <summary>
        /// Clears the state of any earlier gesture. The auto-scroll timer, its counters and the
        /// sheet relayout are handled only when a timer exists. Clearing isInitializing lets the
        /// next OnManipulationStarted proceed.
        /// </summary>
        internal void ResetManipulation() {
            if (autoScrollTimer != null) {
                ((Component)autoScrollTimer).Dispose();
                autoScrollTimer = null;
                paintTimerTicks = 0;
                timerStep = 0;
                this.InvalidateSheetLayout();
            }
            if (dragAutoScroller != null) {
                dragAutoScroller.StopAnimation();
            }
            if (autoScroller != null) {
                autoScroller.Reset();
            }
            isInitializing = false;
            isPendingGesture = false;
            overflowMode = Alignment2.Start;
        }

        /// <summary>
        /// Decides whether a touch may start a manipulation on this view. Setting Mode to None
        /// turns the gesture off, and null is returned with it. Returning this accepts the gesture,
        /// and touchTargetView then holds the nested view's result.
        /// </summary>
        internal SpreadView OnManipulationStarting(FarPoint.Win.Touch.ManipulationStartingEventArgs a) {
            this.ResetManipulation();
            this.touchTargetView?.ResetManipulation();
            if (this.spreadControl.DesignMode) {
                a.Mode = FarPoint.Win.Touch.ManipulationModes.None;
                return null;
            }
            if (a.PointerDeviceType == FarPoint.Win.Touch.PointerDeviceType.Mouse) {
                a.Mode = FarPoint.Win.Touch.ManipulationModes.None;
                return null;
            }
            SheetView av = GetSheetView();
            // Only a top-level view with a sheet that is not editing is checked here. Outside
            // touch status, a drag start is blocked; in touch status, a touch on the selection or
            // on a table resize handle is blocked.
            if ((parentView2 == null)
                && ((av != null) && !EditMode)) {
                var rootWorkbook = GetActiveWorkbook();
                if ((((!IsTouchStatus
                       && rootWorkbook.CanStartTouchDrag(a.Position.X, a.Position.Y))
                      || (((IsTouchStatus
                            && rootWorkbook.IsTouchHitSelection(a.Position.X, a.Position.Y))
                           || ((IsTouchStatus
                                && rootWorkbook.TryHitTestTableResize(a.Position.X, a.Position.Y, out var n1, out var n2, out var n3, out var n4)))))))) {
                    a.Mode = FarPoint.Win.Touch.ManipulationModes.None;
                    return null;
                }
            }
            GridLayout2 w = GetViewportLayout(true);
            // A touch on a body cell sets overflowMode to Stretch and returns null without setting
            // Mode to None.
            if (w.ContainsBodyCell(a.Position.X, a.Position.Y)) {
                overflowMode = Alignment2.Stretch;
                return null;
            }
            frozenRowPane = w.FindRowOfCell(a.Position.X, a.Position.Y);
            frozenColumnPane = w.FindColumnOfCell(a.Position.X, a.Position.Y);
            // A result of -2 from either lookup means the point is in no pane, so the gesture is
            // refused. Other out-of-range values are clamped further down.
            if (((frozenRowPane == -2) || (frozenColumnPane == -2))) {
                a.Mode = FarPoint.Win.Touch.ManipulationModes.None;
                return null;
            }
            SheetView av2 = GetSheetView();
            // The drawing container is aligned to the captured panes so that
            // AdjustPointForViewport maps the touch into its coordinates. A touch on the active
            // windowless element refuses the gesture.
            if ((this.spreadControl.windowlessElement != null) && av2.DrawingContainer.ContainedObjects.Contains(this.spreadControl.windowlessElement)) {
                SpreadShapesContainer di = av2.DrawingContainer;
                di.XOffset = this.GetViewportX(frozenColumnPane);
                di.YOffset = this.GetViewportY(frozenRowPane);
                di.RowPane = frozenRowPane;
                di.ColumnPane = frozenColumnPane;
                di.SetViewport(this.GetViewportLeftColumn(frozenColumnPane), this.GetViewportTopRow(frozenRowPane), this.GetViewportRightColumn(frozenColumnPane), this.GetViewportBottomRow(frozenRowPane),
                                  this.GetViewportTopOffset(frozenRowPane), this.GetViewportLeftOffset(frozenColumnPane));
                Point dl = di.AdjustPointForViewport(new Point(a.Position.X, a.Position.Y));
                if (av2.DrawingContainer.ChildContains(dl, true) == this.spreadControl.windowlessElement) {
                    a.Mode = FarPoint.Win.Touch.ManipulationModes.None;
                    return null;
                }
                if (((chart != null)
                     && ((chartContext != null) && !IsModelessFormShowing
                         && !isChartLocked && !IsChartCaptured(chart)))) {
                    int dn;
                    if ((dn = w.FindRowOfCell(a.Position.X, a.Position.Y)) != -2) {
                        int @do;
                        if ((@do = w.FindColumnOfCell(a.Position.X, a.Position.Y)) != -2) {
                            BandRange du = FindRowPaneSegment(dn, a.Position.Y);
                            ColumnSegment ep = this.FindColumnPaneSegment(@do, a.Position.X);
                            if (((du != null) && (ep != null))) {
                                // For each non-zero hover type, the type's data ranges are
                                // scanned, stopping at the first range with a non-zero drag zone.
                                // num2 is that range's index.
                                foreach (object value in Enum.GetValues(typeof(ChartDataIndicatorHoveringType))) {
                                    ChartDataIndicatorHoveringType dSharpDataIndicator = (ChartDataIndicatorHoveringType)value;
                                    if ((dSharpDataIndicator != 0)) {
                                        IEnumerable<SheetCellRange> asd = EnumerateChartDataRanges(dSharpDataIndicator);
                                        var num = ChartHitKind.Header;
                                        int num2 = 0;
                                        foreach (SheetCellRange sheetCellRange in asd) {
                                            Rectangle visionRect = GetRangeRectangle(dn, @do, sheetCellRange);
                                            num = GetSheetDragZone(a.Position.X, a.Position.Y, dn, @do, du.Origin, ep.Index, visionRect.Left, visionRect.Top, visionRect.Width, visionRect.Height, true, true, true, true);
                                            if ((int)num != 0) {
                                                break;
                                            }
                                            num2++;
                                        }
                                        // The unsigned subtraction accepts only hit kinds 1 to 5.
                                        // For example, 3 gives 2, which is 4 or less, so it
                                        // passes; 0 wraps to 4294967295 and 6 gives 5, so both
                                        // fail.
                                        if ((uint)num - 1 <= 4u) {
                                            SetChartDataIndicatorHover(dSharpDataIndicator, num2);
                                            a.Mode = FarPoint.Win.Touch.ManipulationModes.None;
                                            return null;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            } else if (this.spreadControl.windowlessElement != null && av2.NotesContainer.ContainedObjects.Contains(this.spreadControl.windowlessElement)) {
                // The notes container gets the captured panes' viewport field by field. A touch on
                // the active note refuses the gesture.
                SpreadNotesContainer es = av2.NotesContainer;
                es.XOffset = this.GetViewportX(frozenColumnPane);
                es.YOffset = this.GetViewportY(frozenRowPane);
                es.RowPane = frozenRowPane;
                es.ColumnPane = frozenColumnPane;
                es.LeftColumn = this.GetViewportLeftColumn(frozenColumnPane);
                es.TopRow = this.GetViewportTopRow(frozenRowPane);
                es.RightColumn = this.GetViewportRightColumn(frozenColumnPane);
                es.BottomRow = this.GetViewportBottomRow(frozenRowPane);
                es.LeftOffset = this.GetViewportLeftOffset(frozenColumnPane);
                es.TopOffset = this.GetViewportTopOffset(frozenRowPane);
                ElementWindowless ga = es.FindObjectAt(new Point(a.Position.X, a.Position.Y), true, true);
                if ((ga == this.spreadControl.windowlessElement)) {
                    a.Mode = FarPoint.Win.Touch.ManipulationModes.None;
                    return null;
                }
            } else if (((this.spreadControl.ActiveChildControl != null)
                        && ((av2.ControlContainer.GetFocusChild() == this.spreadControl.ActiveChildControl)))) {
                // A touch on the focused child control refuses the gesture.
                SpreadChildControlContainer ex = av2.ControlContainer;
                SetViewportState(av2, frozenRowPane, frozenColumnPane);
                Point g = ex.AdjustPointForViewport(new Point(a.Position.X, a.Position.Y), true);
                if ((ex.HitTestChild(g, true) == this.spreadControl.ActiveChildControl)) {
                    a.Mode = FarPoint.Win.Touch.ManipulationModes.None;
                    return null;
                }
            } else {
                int dn;
                int @do;
                SheetView av3 = this.GetSheetView();
                // In formula mode or with a modeless form, each valid formula range on this sheet
                // is hit-tested. A non-zero ActiveResizeDirection means the touch is on a range
                // handle, so the gesture is refused.
                if (((this.IsFormulaAttached && (formulaEditor != null) && formulaEditor.IsFormulaMode && (editorControl != null))
                     || (IsModelessFormShowing))) {
                    if ((dn = w.FindRowOfCell(a.Position.X, a.Position.Y)) != -2) {
                        if ((@do = w.FindColumnOfCell(a.Position.X, a.Position.Y)) != -2) {
                            BandRange du = FindRowPaneSegment(dn, a.Position.Y);
                            ColumnSegment ep = this.FindColumnPaneSegment(@do, a.Position.X);
                            if (((du != null)
                                 && ((ep != null) && this.AllowInputingFormulas && formulaEditor != null && (formulaEditor.FormulaRanges != null) && formulaEditor.FormulaRanges.Length != 0))) {
                                foreach (FormulaReference fp in formulaEditor.FormulaRanges) {
                                    if ((fp.BelongsTo(av3) && !fp.IsInvalid)) {
                                        CellRange r = fp.ToCellRange(Owner);
                                        if (!(r == null)) {
                                            ActiveResizeDirection = CreateHitInfo(av3, dn, @do, du, ep, r, a.Position);
                                            if ((int)ActiveResizeDirection != 0) {
                                                a.Mode = FarPoint.Win.Touch.ManipulationModes.None;
                                                return null;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                if (IsTouchStatus
                    && IsAutoFillIndicatorHit(a.Position)) {
                    a.Mode = FarPoint.Win.Touch.ManipulationModes.None;
                    return null;
                }
            }
            // The captured panes are clamped into the layout. For example, with 2 row panes, -1
            // becomes 0 and 2 becomes 1.
            if (frozenRowPane < 0) {
                frozenRowPane = 0;
            } else if (frozenRowPane >= w.RowCount) {
                frozenRowPane = w.RowCount - 1;
            }
            if (frozenColumnPane < 0) {
                frozenColumnPane = 0;
            } else if (frozenColumnPane >= w.ColumnCount) {
                frozenColumnPane = w.ColumnCount - 1;
            }
            // When a nested view lies under the point, the call is repeated on it and its result,
            // possibly null, is kept. This view is still returned.
            SpreadView av4 = FindSpreadViewAt(a.Position.X, a.Position.Y);
            if (av4 != this) {
                touchTargetView = av4.OnManipulationStarting(a);
            } else {
                touchTargetView = null;
            }
            return this;
        }

        internal void OnManipulationStarted(FarPoint.Win.Touch.ManipulationStartedEventArgs a) {
            // A gesture already being set up is not started again. Complete ends the gesture at
            // once when filter bar editing or cell editing cannot be stopped. Cell editing is only
            // stopped when there is no formula editor.
            if (isInitializing) {
                return;
            }
            if (GetActiveWorkbook().FilterBarEditMode && !this.GetActiveWorkbook().StopFilterBarEditing()) {
                a.Complete();
                return;
            }
            if (formulaEditor == null && !this.StopCellEditing()) {
                a.Complete();
                return;
            }
            SpreadView sv = this.touchTargetView ?? this;
            if ((sv != this.activeSpreadView
                 && !this.activeSpreadView.StopCellEditing())) {
                a.Complete();
                return;
            }
            // Only the root view closes the note editor, the chart context menu and the
            // autocomplete popup.
            if ((this == GetRootWorkbook())) {
                SpreadView rootWorkbook = GetActiveWorkbook();
                CellNote cn = this.spreadControl.ActiveWindowlessObject as CellNote;
                if ((cn != null)) {
                    cn.Sheet.NotesContainer.CloseNoteEditor();
                } else {
                    SheetView sheet = rootWorkbook.GetSheetView();
                    if ((sheet != null)
                       && (sheet.NotesContainer != null)) {
                        sheet.NotesContainer.CloseNoteEditor();
                    }
                }
                if ((this.spreadControl.ActiveWindowlessObject != null)) {
                    this.CloseChartContextMenu(this.spreadControl.ActiveWindowlessObject);
                }
                if ((rootWorkbook.EditingControl is SuperEditBase)) {
                    SuperEditBase sup = ((SuperEditBase)(rootWorkbook.EditingControl));
                    sup.CloseAutocompletePopup();
                }
            }
            if ((this.FocusRenderer is IAnimatedFocusIndicatorRenderer)) {
                this.StopPaintTimer();
            }
            // A pending gesture returns before isInitializing is set, so the popups below stay
            // open.
            if (this.isPendingGesture) {
                return;
            }
            this.isInitializing = true;
            if (this.DropDown != null && this.DropDown.Visible) {
                this.DropDown.Close();
            }
            if ((this.InputState != null) && this.InputState.IsFiltering) {
                this.InputState.HideFilterList();
            }
            if (this.spreadControl.touchStripPending) {
                this.spreadControl.touchStripPending = false;
            }
            if (this.spreadControl.touchStrip != null) {
                this.spreadControl.touchStrip.Close();
            }
            if (this.spreadControl.toolStripDropDown != null) {
                this.spreadControl.toolStripDropDown.Close();
            }
            // The auto-fill indicator is hidden until FinishManipulation restores it.
            if (this.spreadControl.restoreFocusPending) {
                this.spreadControl.autoFillIndicatorSuspended = true;
                GetActiveWorkbook().InvalidateAutoFillIndicator();
            }
            if (sv != null) {
                SpreadView w = this.GetRootWorkbook();
                // Moving to another view clears the old view's selection, unless a modeless form
                // is showing, and repaints its selections and active cell before the target
                // becomes active.
                if ((sv != null && sv != w.activeSpreadView)) {
                    if ((w.activeSpreadView != null)) {
                        SheetView av = w.activeSpreadView.GetSheetView();
                        if ((av != null)) {
                            if (!w.IsModelessFormShowing) {
                                av.SelectionModel.ClearSelection();
                            }
                            SpreadView previousView = w.activeSpreadView;
                            previousView.InvalidateSelections(!IsModelessFormShowing ? av.Models.Selection : ModelessFormSelections);
                            w.activeSpreadView.RefreshSelection(false);
                            w.activeSpreadView.InvalidateCellRange(av.ActiveRowIndex, av.ActiveColumnIndex, 1, 1, true);
                        }
                    }
                    w.activeSpreadView = sv;
                    sv.RefreshSelection(false);
                }
            }
            // The selection and resize grippers stay hidden until FinishManipulation turns them
            // back on.
            this.paintTouchSelection = true;
            this.touchSelectionGripperShouldBePainted = false;
            this.touchResizeGripperShouldBePainted = false;
            GetActiveWorkbook().RefreshSelectionPaint();
            InvalidateHoveredHeader();
            // The layouts are built before forwarding, so the nested target sets up its own
            // layouts afterwards. Update runs only on the root view.
            InitializeTouchLayouts(new DoublePoint(a.Position.X, a.Position.Y));
            this.touchTargetView?.OnManipulationStarted(a);
            if ((this == GetRootWorkbook())) {
                this.spreadControl.Update();
            }
        }
    }
}
