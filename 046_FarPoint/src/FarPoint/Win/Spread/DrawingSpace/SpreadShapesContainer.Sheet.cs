/*
 * Keeps drawing shapes aligned with sheet cells when columns or rows are deleted or resized,
 * converts mouse points between control and scrolled, zoomed viewport coordinates, routes mouse
 * events to contained shapes, and registers newly added shapes. Each shape's cell span is kept as
 * a CellAnchor, either in cellAnchors (keyed by the shape's UniqueIdentifier string) or in the
 * shape's ShapeLocator. The resize methods edit those anchors and then either recompute pixel
 * bounds with GetBoundsForRange and ApplyShapeBounds or shift rectangles directly. Scroll offsets
 * for each pane are edited by switching ColumnPane/RowPane, calling LoadPaneState, changing the
 * cached pixels, calling SavePaneState, and finally reloading the original pane. Several inherited
 * appearance properties are pinned, with getters returning fixed or base values and setters that
 * discard input.
 */
namespace FarPoint.Win.Spread.DrawingSpace {
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Runtime.Serialization;
    using System.Threading;
    using System.Windows.Forms;
    using FarPoint.Win;
    using FarPoint.Win.Spread;
    using FarPoint.Win.Spread.Chart;
    using FarPoint.Win.Spread.Model;

    public partial class SpreadShapesContainer : PSContainer, ISerializable, IDeserializationCallback, IPdfSupportPSObject {
        /// <summary>
        /// Called when `count` columns starting at `column` are removed, `width` being their total
        /// pixel width. It moves, shrinks or queues shapes for removal. It returns at once when
        /// there are no shapes, or while `isAdjustingShapeBounds` is set (line 104 sets it around bounds changes, so
        /// nested calls made by those changes stop here).
        /// </summary>
        internal void AdjustShapesForColumnResize(int column, int count, int width) {
            // Works in two passes per shape: first the cell anchor is corrected for the deleted
            // columns, then the pixel rectangle is compared with the deleted pixel span [left,
            // left + width]. Shapes that would end up with no columns are collected and removed
            // only after the loop.
            if (ContainedObjects.Count == 0 || isAdjustingShapeBounds) {
                return;
            }
            // With a GroupDataModel, anchored moving shapes are placed from their corrected anchor
            // instead of by pixel shifting.
            bool isGrouped = sheetView != null && sheetView.DataModel is GroupDataModel;
            int left = 0;
            int firstColumn = 0;
            // left becomes the x position of the first deleted column. Example: LeftColumn 3,
            // cachedLeftPixels 200, column 5 gives 200 plus the zoomed span of columns 3 and 4.
            // When column is at or before LeftColumn, it is the span of columns 0 to column - 1.
            if (column > LeftColumn) {
                left = cachedLeftPixels;
                firstColumn = Math.Max(LeftColumn, 0);
            }
            if (firstColumn < column) {
                left += sheetView.CachedLinearRangeAxisManager.GetZoomedColumnSpan(firstColumn, column - firstColumn);
            }
            // Removal waits until after the loop so that ContainedObjects is not changed while it
            // is being enumerated.
            List<PSShape> list = null;
            foreach (PSShape pSShape in ContainedObjects) {
                if (IsLockedShape(pSShape)) {
                    continue;
                }

                // tagInfo is the anchor stored for this shape when it was added.
                CellAnchor tagInfo = cellAnchors.Find(pSShape.UniqueIdentifier.ToString());
                // flag13 marks a resizable shape reached by the deletion. A shape that lies wholly
                // inside the deleted pixels is then queued for removal instead of moved.
                bool flag13 = false;
                CellAnchor tagInfo3 = pSShape.ShapeLocator;
                // When trailing frozen columns exist, a shape with no ShapeLocator uses its stored
                // anchor so that the frozen-area checks below still have a range.
                bool flag14 = sheetView.FrozenTrailingColumnCount > 0;
                if (flag14 && tagInfo3 == null) {
                    tagInfo3 = tagInfo;
                }
                if (tagInfo3 != null && pSShape.DynamicMove) {
                    bool item = false;
                    // num3 is the first trailing frozen column index and num4 the last deleted
                    // column; column 4 with count 3 gives num4 = 6.
                    int num3 = sheetView.ColumnCount - sheetView.FrozenTrailingColumnCount;
                    int num4 = column + count - 1;
                    // The deletion lies wholly before the shape, so both ends slide left by count.
                    // Example: anchor 10..12 with columns 4..6 deleted becomes 7..9.
                    if (num4 < tagInfo3.StartColumn) {
                        tagInfo3.StartColumn -= count;
                        tagInfo3.EndColumn -= count;
                    } else {
                        if (!flag14 && column <= tagInfo3.EndColumn && pSShape.DynamicSize) {
                            flag13 = true;
                        }
                        // The deletion starts at or before the anchor's first column, so the start
                        // moves to the deleted position and its offset inside the column (Index)
                        // resets to 0.
                        if (column <= tagInfo3.StartColumn) {
                            tagInfo3.StartColumn = Math.Max(column, 0);
                            tagInfo3.Index = 0;
                            // The shape loses all its columns when the deletion covers EndColumn,
                            // or ends right before an EndColumn that has no extra span. Example:
                            // anchor 5..7 with ColumnSpanExtra 0 and columns 4..6 deleted queues a
                            // DynamicSize shape.
                            if (num4 >= tagInfo3.EndColumn || (tagInfo3.ColumnSpanExtra == 0 && tagInfo3.EndColumn == num4 + 1)) {
                                if (pSShape.DynamicSize) {
                                    item = true;
                                }
                            } else if (IsSizingIgnoredCamera(pSShape)) {
                                // StartColumn now equals column, so this subtracts exactly count.
                                // Example: anchor 5..10 with columns 4..6 deleted becomes 4..7.
                                tagInfo3.EndColumn += tagInfo3.StartColumn - num4 - 1;
                            }
                        } else if (column <= tagInfo3.EndColumn && IsSizingIgnoredCamera(pSShape)) {
                            // If the deletion ends before EndColumn, the end slides left by count.
                            // Otherwise the end is clipped to the deleted position with no extra
                            // span; for example, anchor 2..5 with 4..8 deleted becomes 2..4.
                            if (num4 < tagInfo3.EndColumn) {
                                tagInfo3.EndColumn -= count;
                            } else {
                                tagInfo3.EndColumn = column;
                                tagInfo3.ColumnSpanExtra = 0;
                            }
                        }
                    }
                    // Queued shapes skip the pixel pass and UpdateShapesCollection; they are
                    // removed after the loop.
                    if (item) {
                        if (list == null) {
                            list = new List<PSShape>();
                        }
                        list.Add(pSShape);
                        continue;
                    }
                    // Grouped sheets take their bounds from the corrected anchor and skip pixel
                    // shifting.
                    if (isGrouped) {
                        Rectangle rectangle = GetBoundsForRange(pSShape, false, tagInfo3);
                        ApplyShapeBounds(pSShape, rectangle, true, false, true);
                        continue;
                    }
                    if (flag14) {
                        // A shape that still has no locator gets one computed by GetShapeRange, as
                        // long as its start column still exists.
                        if (pSShape.ShapeLocator == null && tagInfo3.StartColumn < sheetView.ColumnCount) {
                            CellAnchor obj = GetShapeRange(pSShape, tagInfo3, -1, -1, false);
                            tagInfo3 = obj;
                            pSShape.ShapeLocator = obj;
                        }
                        // Shapes touching the trailing frozen columns are placed from their
                        // anchor, because pixel shifting based on scrollable positions does not
                        // apply to them.
                        if (tagInfo3.StartColumn >= num3 || tagInfo3.EndColumn >= num3) {
                            Rectangle rectangle2 = GetBoundsForRange(pSShape, false, tagInfo3);
                            ApplyShapeBounds(pSShape, rectangle2, true, false, true);
                            continue;
                        }
                    }
                } else if (pSShape.DynamicSize) {
                    // Shapes without an anchor or without DynamicMove can still be removed in the
                    // pixel pass when they are DynamicSize.
                    flag13 = true;
                }
                // `isAdjustingShapeBounds` stays set while bounds change, so re-entrant resize calls return at line 20.
                // It is restored afterwards, even if it was already set.
                bool saveInIncreaseCountRecalc = isAdjustingShapeBounds;
                isAdjustingShapeBounds = true;
                // The pixel pass compares the shape rectangle with the deleted span [left, left +
                // width].
                Rectangle rectangle_2 = pSShape.Rectangle;
                // The shape lies to the right of the span, so it moves left by the deleted width.
                // Example: left 100, width 60, X 200 gives X 140.
                if (rectangle_2.X > left + width) {
                    if (pSShape.DynamicMove) {
                        pSShape.SetBoundsSafely(rectangle_2.X - width, rectangle_2.Y, rectangle_2.Width, rectangle_2.Height);
                    }
                } else if ((left <= rectangle_2.X && left + width >= rectangle_2.X && left + width < rectangle_2.Right) || (left > rectangle_2.X && left < rectangle_2.Right && left + width >= rectangle_2.Right)) {
                    int newX = rectangle_2.X;
                    int newY = rectangle_2.Y;
                    int newWidth = rectangle_2.Width;
                    int newHeight = rectangle_2.Height;
                    // A moving shape that started inside the span snaps to the span's left edge.
                    if (pSShape.DynamicMove && left <= rectangle_2.X) {
                        newX = left;
                    }
                    // Only IsSizingIgnoredCamera shapes lose the covered part of their width.
                    // Example with span 100..160: X 120, Width 80 keeps 200 - 160 = 40; X 80,
                    // Width 50 keeps 100 - 80 = 20.
                    if (IsSizingIgnoredCamera(pSShape)) {
                        if (left <= rectangle_2.X) {
                            newWidth = rectangle_2.X + rectangle_2.Width - (left + width);
                        } else {
                            newWidth = left - rectangle_2.X;
                        }
                    }
                    if (newX != rectangle_2.X || newWidth != rectangle_2.Width) {
                        pSShape.SetBoundsSafely(newX, newY, newWidth, newHeight);
                    }
                } else if (rectangle_2.X >= left && rectangle_2.Right <= left + width) {
                    if (pSShape.DynamicMove) {
                        if (pSShape.DynamicSize && flag13) {
                            if (list == null) {
                                list = new List<PSShape>();
                            }
                            list.Add(pSShape);
                        } else {
                            pSShape.SetBoundsSafely(left, rectangle_2.Y, rectangle_2.Width, rectangle_2.Height);
                        }
                    } else if (IsSizingIgnoredCamera(pSShape)) {
                        pSShape.SetBoundsSafely(rectangle_2.X, rectangle_2.Y, 1, rectangle_2.Height);
                    }
                } else if (left + width < rectangle_2.X + rectangle_2.Width && IsSizingIgnoredCamera(pSShape)) {
                    pSShape.SetBoundsSafely(rectangle_2.X, rectangle_2.Y, rectangle_2.Width - width, rectangle_2.Height);
                }
                isAdjustingShapeBounds = saveInIncreaseCountRecalc;
                // Every shape that reaches the pixel pass and is not queued is reregistered
                // through UpdateShapesCollection.
                if (list == null || !list.Contains(pSShape)) {
                    UpdateShapesCollection(pSShape);
                }
            }
            if (list != null) {
                foreach (PSShape current2 in list) {
                    // Removal is by Name.
                    RemoveShape(current2.Name);
                }
            }
        }

        /// <summary>
        /// Moves or resizes one shape after the row or column at index changes from oldSize to
        /// newSize. It resolves the shape's anchor (its locator, otherwise GetShapeRange applied to
        /// the stored anchor) and then recomputes bounds from that anchor with GetBoundsForRange
        /// and ApplyShapeBounds.
        /// </summary>
        private void UpdateShapeForRange(PSShape shape, int index, int oldSize, int newSize, bool isRow) {
            // A hidden row or column is skipped unless newSize is 0, so a change that hides the
            // row or column is still processed.
            if (newSize != 0) {
                if (isRow ? !sheetView.GetRowVisible(index) : !sheetView.GetColumnVisible(index)) {
                    return;
                }
            }

            bool dynamicMove = shape.DynamicMove;
            bool flag2 = IsSizingIgnoredCamera(shape);
            // Nothing happens for shapes that neither move nor pass IsSizingIgnoredCamera, for unchanged sizes, and
            // for hidden shapes without a locator.
            if (!dynamicMove && !flag2 || oldSize == newSize || (!shape.Visible && shape.ShapeLocator == null)) {
                return;
            }

            CellAnchor tagInfo = cellAnchors.Find(shape.UniqueIdentifier.ToString());
            CellAnchor tagInfo2 = shape.ShapeLocator;
            tagInfo2 = ((tagInfo2 != null) ? tagInfo2 : GetShapeRange(shape, tagInfo, oldSize, index, isRow));
            // num is the first trailing frozen row or column. flag3 is true when the anchor
            // touches that frozen area; such shapes are always repositioned.
            int num = isRow ? sheetView.RowCount - sheetView.FrozenTrailingRowCount : sheetView.ColumnCount - sheetView.FrozenTrailingColumnCount;
            int num2 = isRow ? tagInfo2.StartRow : tagInfo2.StartColumn;
            int num3 = isRow ? tagInfo2.EndRow : tagInfo2.EndColumn;
            bool flag3 = num2 >= num || num3 >= num;
            // A change after the shape's last row or column leaves its bounds untouched; only
            // non-DynamicSize shapes are reregistered.
            if (index > num3 && !flag3) {
                if (!shape.DynamicSize) {
                    UpdateShapesCollection(shape);
                }
                return;
            }
            // flag4 decides whether a newly computed anchor is kept as the shape's locator.
            // inScrollableRange is passed on to ApplyShapeBounds.
            bool flag4 = IsAnchorInRange(tagInfo2, index, index, isRow, dynamicMove, flag2);
            bool inScrollableRange = IsInScrollableRange(shape, tagInfo2);
            // A computed anchor is kept as the shape's locator only when IsAnchorInRange reports true.
            if (shape.ShapeLocator == null && flag4) {
                shape.ShapeLocator = tagInfo2;
            }
            Rectangle rectangle = GetBoundsForRange(shape, isRow, tagInfo2);
            ApplyShapeBounds(shape, rectangle, inScrollableRange, true, true);
        }

        /// <summary>
        /// Shifts the saved left offsets of the panes to the right of the current column pane by
        /// the size difference, then updates every unlocked shape with UpdateShapeForRange for
        /// columns.
        /// </summary>
        internal void ShiftShapesForColumnChange(int index, int oldSize, int newSize) {
            if (ContainedObjects.Count == 0) {
                return;
            }
            int savedColumnPane = ColumnPane;
            int savedRowPane = RowPane;
            // Runs from the next column pane up to pane 1, across row panes -1..1. From ColumnPane
            // -1 this edits six saved states; from pane 1 the loop does nothing. Example: width 50
            // to 80 adds 30 to each.
            for (int i = ColumnPane + 1; i <= 1; i++) {
                ColumnPane = i;
                for (int j = -1; j <= 1; j++) {
                    RowPane = j;
                    LoadPaneState();
                    cachedLeftPixels += newSize - oldSize;
                    SavePaneState();
                }
            }
            // The original pane is restored and its state reloaded, because UpdateShapeForRange
            // reads the current pane's cached values.
            ColumnPane = savedColumnPane;
            RowPane = savedRowPane;
            LoadPaneState();
            foreach (PSShape pSShape in ContainedObjects) {
                if (IsLockedShape(pSShape)) {
                    continue;
                }

                UpdateShapeForRange(pSShape, index, oldSize, newSize, false);
            }
        }

        /// <summary>
        /// The row counterpart of the column method: later row panes get cachedTopPixels shifted by
        /// the size difference, then each unlocked shape is updated for rows.
        /// </summary>
        internal void ShiftShapesForRowChange(int index, int oldSize, int newSize) {
            if (ContainedObjects.Count == 0) {
                return;
            }
            int savedColumnPane = ColumnPane;
            int savedRowPane = RowPane;
            if (SheetView.ViewportInfo != null) {
                // Row panes run from the next one up to 1, across column panes 0 to
                // ColumnPaneCount - 1. When ViewportInfo is null, no saved state is touched, but
                // the shapes are still updated.
                for (int i = RowPane + 1; i <= 1; i++) {
                    RowPane = i;
                    for (int j = 0; j < SheetView.ViewportInfo.ColumnPaneCount; j++) {
                        ColumnPane = j;
                        LoadPaneState();
                        cachedTopPixels += newSize - oldSize;
                        SavePaneState();
                    }
                }
            }
            ColumnPane = savedColumnPane;
            RowPane = savedRowPane;
            LoadPaneState();
            foreach (PSShape pSShape in ContainedObjects) {
                if (IsLockedShape(pSShape)) {
                    continue;
                }

                UpdateShapeForRange(pSShape, index, oldSize, newSize, true);
            }
        }

        /// <summary>
        /// Adds or subtracts amount from cachedTopPixels in the pane state of row pane number
        /// rowViewportCount, for column panes -1 through columnViewportCount inclusive. Example:
        /// two column viewports edit panes -1, 0, 1 and 2. It does nothing unless Parent is
        /// RalraNo.
        /// </summary>
        internal void ShiftShapesForViewportChange(int index, int amount, bool increase) {
            if (!(Parent is RalraNo parent)) {
                return;
            }

            int savedRowPane = RowPane;
            int savedColumnPane = ColumnPane;
            try {
                SpreadView activeView = parent.ActiveView;
                int columnViewportCount = activeView.GetColumnViewportCount();
                int rowViewportCount = activeView.GetRowViewportCount();
                RowPane = rowViewportCount;
                int i = -1;
                int num = columnViewportCount;
                while (i <= num) {
                    int columnPane2 = i;
                    ColumnPane = columnPane2;
                    LoadPaneState();
                    if (increase) {
                        cachedTopPixels += amount;
                    } else {
                        cachedTopPixels -= amount;
                    }

                    SavePaneState();
                    i++;
                }
            }
            finally {
                // The finally block restores and reloads the caller's pane even if a viewport
                // query throws.
                RowPane = savedRowPane;
                ColumnPane = savedColumnPane;
                LoadPaneState();
            }
        }

        /// <summary>
        /// Returns the first group, scanning levels from 1 upward, whose Start and End match
        /// exactly; returns null if none matches or if there are no levels.
        /// </summary>
        private RangeGroupInfo FindRangeGroup(int start, int end, bool isRow) {
            int groupLevels = SheetView.RangeGroupModel.GetGroupLevels(isRow);
            for (int num = 1; num <= groupLevels; num++) {
                RangeGroupInfo[] rangeGroupInfo = SheetView.RangeGroupModel.GetRangeGroupInfo(num, isRow);
                if (rangeGroupInfo != null) {
                    RangeGroupInfo[] array = rangeGroupInfo;
                    foreach (RangeGroupInfo rangeGroupInfo2 in array) {
                        if (rangeGroupInfo2.Start == start && rangeGroupInfo2.End == end) {
                            return rangeGroupInfo2;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// True when, at any level, the group found at start covers all of start..end and is
        /// collapsed. A group covering only part of the range does not count.
        /// </summary>
        private bool IsRangeCollapsed(int start, int end, bool isRow) {
            int groupLevels = SheetView.RangeGroupModel.GetGroupLevels(isRow);
            for (int num = 1; num <= groupLevels; num++) {
                RangeGroupInfo rangeGroupInfo = SheetView.FindGroupAt(num, start, isRow);
                if (rangeGroupInfo != null && rangeGroupInfo.Start <= start && rangeGroupInfo.End >= end && rangeGroupInfo.State == GroupState.Collapsed) {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Looks up the stored anchor under the string form of id.
        /// </summary>
        internal CellAnchor GetShapeLayout(int id) {
            return cellAnchors.Find(id.ToString());
        }

        /// <summary>
        /// Gets or sets the x offset.
        /// </summary>
        /// <value>The x offset.</value>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int XOffset {
            // XOffset is kept in cachedRowShift, the value that the viewport conversions subtract
            // from X.
            get {
                return cachedRowShift;
            }
            set {
                if (cachedRowShift != value) {
                    cachedRowShift = value;
                }
            }
        }
        /// <summary>
        /// Gets or sets the y offset.
        /// </summary>
        /// <value>The y offset.</value>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int YOffset {
            // YOffset is kept in cachedColumnShift, the value that the viewport conversions
            // subtract from Y.
            get {
                return cachedColumnShift;
            }
            set {
                if (cachedColumnShift != value) {
                    cachedColumnShift = value;
                }
            }
        }
        /// <summary>
        /// 	Indicates whether the back color is serialized; it never is.
        /// 	</summary>
        /// <returns>Always false.
        /// 	</returns>
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        public override bool ShouldSerializeBackColor() {
            return false;
        }
        /// <summary>
        /// 	Resets the <see cref="P:System.Windows.Forms.Control.BackColor">BackColor</see> property to its default value.
        /// 	</summary>
        public override void ResetBackColor() {
            // The BackColor setter below discards values, so the reset writes the base property
            // directly.
            base.BackColor = Color.Transparent;
        }
        /// <summary>
        /// Gets or sets the fill color.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color BackColor {
            // Reads pass through to the base, while the empty setter keeps the color from being
            // changed through this property.
            get {
                return base.BackColor;
            }
            set {
            }
        }

        /// <summary>
        /// The container never reports itself as sizable, and assigned values are dropped.
        /// </summary>
        [DefaultValue(Sizing.None)]
        public override Sizing CanSize {
            get {
                return Sizing.None;
            }
            set {
            }
        }


        /// <summary>
        /// 	Gets or sets a value indicating whether the control can move independently within the parent.
        /// 	</summary>
        /// <returns>Always <see cref="Moving.None"/>.
        /// 	</returns>
        [DefaultValue(Moving.None)]
        public override Moving CanMove {
            // The container never reports itself as movable, and assigned values are dropped.
            get {
                return Moving.None;
            }
            set {
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the object can receive focus.
        /// </summary>
        [DefaultValue(false)]
        public override bool CanFocus {
            // The container never takes focus; assignments are ignored.
            get {
                return false;
            }
            set {
            }
        }

        /// <summary>
        /// 	Gets or sets the text associated with this control.
        /// 	</summary>
        /// <returns>
        /// 	The text associated with this control.
        /// 	</returns>
        [DefaultValue((string)null)]
        public override string Text {
            // The container carries no text; reads give null whatever was assigned.
            get {
                return null;
            }
            set {
            }
        }
        /// <summary>
        /// Gets or sets the background image.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Picture BackgroundImage {
            // Reads pass through to the base image, while assignments are discarded.
            get {
                return base.BackgroundImage;
            }
            set {
            }
        }

        /// <summary>
        /// Gets or sets the gradient colors of the object.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override PSGradient Gradient {
            // Gradients are not supported; reads give null and assignments are discarded.
            get {
                return null;
            }
            set {
            }
        }
        /// <summary>
        /// 	Gets or sets the parent container of the control.
        /// 	</summary>
        /// <returns>
        /// 	A <see cref="T:System.Windows.Forms.Control">Control</see> that represents the parent or container control of the control.
        /// 	</returns>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Control Parent {
            // The parent comes from ParentPriv; assigning Parent has no effect.
            get {
                return base.ParentPriv;
            }
            set {
            }
        }

        /// <summary>
        /// Converts mouse event coordinates to control coordinates.
        /// </summary>
        /// <param name="pt">Point.</param>
        /// <returns>Adjusted point.</returns>
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        public virtual Point AdjustPointFromViewport(Point pt) {
            // Maps a point back to control coordinates. In left-to-right layout it undoes
            // AdjustPointForViewport. Example at zoom 1, cachedLeftPixels 300, cachedRowShift 0,
            // cachedLeftOffset 10 and X shift 20: the forward map sends X 500 to 830, and this
            // method returns 830 - 20 - 300 - 10 = 500. Without a RalraNo parent the point is
            // returned unchanged.
            RalraNo spread = Parent as RalraNo;
            if (spread == null) {
                return pt;
            }
            int num = 0;
            int num2 = 0;
            SpreadView spreadView = this.spreadView ?? spread.ActiveView;
            bool shouldMirrorForRTL = spread?.RightToLeft == RightToLeft.Yes;
            PointF value;
            // flag2 is true for a fractional zoom such as 1.5 and false for 2.0. In that case
            // horizontalRemainder and printVerticalOffset are used instead of ZoomFactor times the
            // cached pixel offsets.
            bool flag2 = Math.Truncate(ZoomFactor) != ZoomFactor;
            if (shouldMirrorForRTL) {
                // In right-to-left layout X is measured leftward from the mapped origin, and the Y
                // formula leaves out cachedTopOffset.
                num2 = AdjustPointForViewport(Point.Empty).X - pt.X;
                if (SheetView != null) {
                    num = GetFrozenRowOffset(spreadView);
                }
                if (flag2) {
                    value = new PointF(num2, pt.Y - num - (printVerticalOffset - cachedColumnShift));
                } else {
                    value = new PointF(num2, pt.Y - num - (ZoomFactor * cachedTopPixels - cachedColumnShift));
                }
            } else {
                if (SheetView != null) {
                    num = GetFrozenRowOffset(spreadView);
                    num2 = GetXShift(spreadView);
                }
                value = new PointF(pt.X - num2, pt.Y - num);
                if (flag2) {
                    value.X -= horizontalRemainder - cachedRowShift + cachedLeftOffset;
                    value.Y -= printVerticalOffset - cachedColumnShift + cachedTopOffset;
                } else {
                    value.X -= ZoomFactor * cachedLeftPixels - cachedRowShift + cachedLeftOffset;
                    value.Y -= ZoomFactor * cachedTopPixels - cachedColumnShift + cachedTopOffset;
                }
            }
            return Point.Round(value);
        }

        /// <summary>
        /// Converts an adjusted point to a point in viewport coordinates for this spreadsheet.
        /// </summary>
        /// <param name="pt">Point.</param>
        /// <returns>Point in terms of unadjusted pixels to visible cells.</returns>
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        public virtual Point AdjustPointForViewport(Point pt) {
            // Maps a control point into unscrolled, zoomed sheet pixels by adding the frozen row
            // offset, the X shift and the scroll terms. Without a RalraNo parent the point is
            // returned unchanged.
            RalraNo spread = Parent as RalraNo;
            if (spread == null) {
                return pt;
            }
            int num = 0;
            int num2 = 0;
            SpreadView spreadView = this.spreadView ?? spread.ActiveView;
            if (SheetView != null && spreadView != null) {
                num = GetFrozenRowOffset(spreadView);
                num2 = GetXShift(spreadView);
            }
            PointF value = new PointF(pt.X + num2, pt.Y + num);
            bool flag = Math.Truncate(ZoomFactor) != ZoomFactor;
            if (flag) {
                value.X += horizontalRemainder - cachedRowShift + cachedLeftOffset;
                value.Y += printVerticalOffset - cachedColumnShift + cachedTopOffset;
            } else {
                value.X += ZoomFactor * cachedLeftPixels - cachedRowShift + cachedLeftOffset;
                value.Y += ZoomFactor * cachedTopPixels - cachedColumnShift + cachedTopOffset;
            }
            bool shouldMirrorForRTL = spread?.RightToLeft == RightToLeft.Yes;
            if (shouldMirrorForRTL) {
                // For right-to-left layout X is mirrored across the viewport width. The mirror
                // includes twice the zoomed span of the columns before LeftColumn and twice the X
                // shift, because those were added on the unmirrored side.
                int i = 0;
                if (LeftColumn > 0) {
                    i += SheetView.CachedLinearRangeAxisManager.GetZoomedColumnSpan(0, LeftColumn);
                }
                value.X = spreadView.GetViewportWidth(columnPane, true) + 2 * LeftOffset - value.X - 1f + 2f * ZoomFactor * i + 2 * num2;
            }
            return Point.Round(value);
        }

        /// <summary>
        /// Does the mouse down.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.MouseEventArgs" /> instance containing the event data.</param>
        public override void DoMouseDown(object sender, MouseEventArgs e) {
            // Picks a target in order: on a right click, the active inner object of a windowless
            // chart; otherwise the child under the point; otherwise the active windowless shape,
            // if the point is on one of its grab handles or its rotate handle.
            Point point = AdjustPointForViewport(new Point(e.X, e.Y));
            PSObject pSObject = null;
            if (e.Button == MouseButtons.Right) {
                RalraNo spread = (RalraNo)Parent;
                if (spread.windowlessElement is SpreadChart) {
                    SpreadChart spreadChart = (SpreadChart)spread.windowlessElement;
                    if (spreadChart.activeInnerObject != null) {
                        pSObject = spreadChart.activeInnerObject;
                    }
                }
            }
            if (pSObject == null) {
                pSObject = ChildContains(point, true);
            }
            if (pSObject == null) {
                if (Parent == null) {
                    return;
                }
                if (Parent is IWindowlessChildSupport) {
                    ElementWindowless activeWindowlessObject = ((IWindowlessChildSupport)Parent).ActiveWindowlessObject;
                    foreach (PSObject containedObject in ContainedObjects) {
                        if ((object)containedObject == activeWindowlessObject) {
                            int num = containedObject.GrabHandleFromPoint(point);
                            if (num != -1 || containedObject.PointInRotateHandle(point)) {
                                pSObject = containedObject;
                            }
                            break;
                        }
                    }
                }
            } else {
                // When a child was hit while a modeless form is showing, the form is activated and
                // the click goes no further.
                RalraNo spread = Parent as RalraNo;
                if (spread != null && spread.ActiveView.IsModelessFormShowing) {
                    spread.SkipMouseProcessing = true;
                    Form form = spread.ActiveView.FindModelessForm(null);
                    if (form != null) {
                        form.Activate();
                    }

                    return;
                }
            }
            // A chart bounding shape only turns off the spread's own mouse processing. Any other
            // child gets the event in sheet coordinates, followed by a click or, when Clicks > 1,
            // a double click on both the container and the child.
            if (pSObject is ChartShape.ChartBoundingShape) {
                ((RalraNo)Parent).SkipMouseProcessing = true;
            } else if (pSObject != null && pSObject != this) {
                e = new MouseEventArgs(e.Button, e.Clicks, point.X, point.Y, e.Delta);
                pSObject.DoMouseDown(sender, e);
                if (e.Clicks > 1) {
                    DoDoubleClick(sender, e);
                    pSObject.DoDoubleClick(sender, e);
                } else {
                    pSObject.DoClick(sender, e);
                }
            } else {
                base.DoMouseDown(sender, e);
            }
        }


        /// <summary>
        /// Does the mouse move.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.MouseEventArgs" /> instance containing the event data.</param>
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        public override void DoMouseMove(object sender, MouseEventArgs e) {
            // Only the active windowless object receives moves, and only if this container holds
            // it; when the parent supports windowless children but none is active here, nothing is
            // forwarded.
            if (Parent == null) {
                return;
            }
            if (Parent is IWindowlessChildSupport) {
                Point point = AdjustPointForViewport(new Point(e.X, e.Y));
                ElementWindowless activeWindowlessObject = ((IWindowlessChildSupport)Parent).ActiveWindowlessObject;
                if (activeWindowlessObject != null && ContainedObjects.Contains(activeWindowlessObject)) {
                    e = new MouseEventArgs(e.Button, e.Clicks, point.X, point.Y, e.Delta);
                    activeWindowlessObject.DoMouseMove(sender, e);
                }
            } else {
                base.DoMouseMove(sender, e);
            }
        }

        /// <summary>
        /// A captured object receives the next mouse up no matter what lies under the point;
        /// DoMouseUp clears the capture.
        /// </summary>
        internal void SetCaptureTarget(PSObject obj) {
            captureTarget = obj;
        }

        internal void ClearCaptureTarget() {
            captureTarget = null;
        }

        /// <summary>
        /// The pane that mouse moves are tracked in; this property only stores the value.
        /// </summary>
        internal int MouseMoveColumnPane {
            get {
                return mouseColumnPane;
            }
            set {
                mouseColumnPane = value;
            }
        }

        internal int MouseMoveRowPane {
            get {
                return mouseRowPane;
            }
            set {
                mouseRowPane = value;
            }
        }

        /// <summary>
        /// Does the mouse up.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.MouseEventArgs" /> instance containing the event data.</param>
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        public override void DoMouseUp(object sender, MouseEventArgs e) {
            // A draggable active shape that belongs here gets the mouse up directly. It returns at
            // once, so shapeChanged is not raised and nothing is invalidated.
            Point point = AdjustPointForViewport(new Point(e.X, e.Y));
            ElementWindowless activeWindowlessObject = Parent is IWindowlessChildSupport ? ((IWindowlessChildSupport) Parent).ActiveWindowlessObject : null;
            if (activeWindowlessObject is PSShape activeShape && activeShape.CanDragShape() && ContainedObjects.Contains(activeShape)) {
                e = new MouseEventArgs(e.Button, e.Clicks, point.X, point.Y, e.Delta);
                activeShape.DoMouseUp(sender, e);
                return;
            }
            // Without a capture target, the receiver is found by hit test; a miss, or a hit on the
            // container itself, goes to the base handler.
            PSObject activeChild = (captureTarget != null) ? captureTarget : ChildContains(point, true);
            if (activeChild == null || activeChild == this) {
                base.DoMouseUp(sender, e);
            } else {
                RalraNo spread = Parent as RalraNo;
                if (spread != null && spread.ActiveView.IsModelessFormShowing) {
                    // A showing modeless form swallows the release, skipping shapeChanged and
                    // invalidation.
                    return;
                }
                bool hadCaptureTarget = captureTarget != null;
                if (hadCaptureTarget) {
                    ClearCaptureTarget();
                }
                e = new MouseEventArgs(e.Button, e.Clicks, point.X, point.Y, e.Delta);
                // For the active or captured child, the release is delivered only if the point,
                // mapped back, lies in the current pane's viewport. With no spreadView the
                // rectangle is empty, so nothing is delivered.
                if ((object)activeChild == activeWindowlessObject || hadCaptureTarget) {
                    Rectangle viewportRectangle = spreadView == null ? Rectangle.Empty : spreadView.GetViewportRectangle(rowPane, columnPane, true);
                    Point pt = AdjustPointFromViewport(e.Location);
                    if (viewportRectangle.Contains(pt)) {
                        activeChild.DoMouseUp(sender, e);
                    }
                } else {
                    bool shouldMirrorForRTL = spread?.RightToLeft == RightToLeft.Yes;
                    Rectangle viewportRectangle = spreadView == null ? Rectangle.Empty : spreadView.GetViewportRectangle(rowPane, columnPane, true);
                    Point pt = AdjustPointFromViewport(e.Location);
                    // Any other child also needs the point inside the container's zoomed rectangle
                    // clipped to the viewport; in right-to-left layout the rectangle's right edge
                    // is used as its anchor point.
                    PointF pointF = shouldMirrorForRTL ? new PointF(zoomedRectangle.Right - 1f, zoomedRectangle.Y) : zoomedRectangle.Location;
                    Point pt2 = AdjustPointFromViewport(Point.Round(pointF));
                    RectangleF rectangle = new RectangleF(pt2, zoomedRectangle.Size);
                    rectangle.Intersect(viewportRectangle);
                    if (rectangle.Contains(pt)) {
                        activeChild.DoMouseUp(sender, e);
                    }
                }
            }
            // shapeChanged is raised with the released child whether or not the release was
            // delivered.
            ShapePaintEventArgs args = new ShapePaintEventArgs(Rectangle, Parent, (PSShape)(object)activeChild);
            if (shapeChanged != null) {
                shapeChanged.Invoke(this, args);
            }
            if (activeWindowlessObject != null) {
                // A PSObject target repaints only its own zoomed rectangle; any other windowless
                // object causes the container's whole rectangle to be invalidated on the parent.
                if (activeWindowlessObject is PSObject) {
                    activeChild = (PSObject)((IWindowlessChildSupport)Parent).ActiveWindowlessObject;
                    OnInvalidateParentRequired(activeChild, new RectangleEventArgs(Rectangle.Round(activeChild.ZoomedRectangle)));
                    return;
                }

                Parent.Invalidate(Rectangle, false);
            }
        }

        /// <summary>
        /// Raises the <see cref="E:System.Windows.Forms.Control.LostFocus">LostFocus</see> event.
        /// </summary>
        /// <param name="e">An <see cref="T:System.EventArgs">EventArgs</see> that contains the event data.</param>
        protected override void OnLostFocus(EventArgs e) {
            // Raises shapeChanged with no shape before the base focus handling.
            ShapePaintEventArgs args = new ShapePaintEventArgs(Rectangle, Parent, (PSShape)null);
            if (shapeChanged != null) {
                shapeChanged.Invoke(this, args);
            }
            base.OnLostFocus(e);
        }
        /// <summary>
        /// Occurs when the shape is added.
        /// </summary>
        internal override void HandleElementAdded(object sender, Elements.ElementAddNotifyEventArgs e) {
            // Rejects a PSObject that another sheet's drawing container already holds. It searches
            // the sheets of the active view, or the sheets of every view of the workbook when
            // there is no active view, and then binds camera shapes to this sheet.
            object element = e.Element;
            if (element is PSObject) {
                RalraNo spread = Parent as RalraNo;
                if (spread == null) {
                    spread = SheetView.GetFirstOwnerSpread();
                }
                SpreadView spreadView = spread?.ActiveView;
                SheetView sheetView = null;
                if (spreadView == null) {
                    if (SheetView.Parent != null) {
                        var spreadViews = SheetView.Parent.SpreadViews;
                        foreach (SpreadView spreadView2 in spreadViews) {
                            var sheets = spreadView2.Sheets;
                            foreach (SheetView sheetView3 in sheets) {
                                sheetView = FindSheetContaining(sheetView3, element);
                                if (sheetView != null) {
                                    break;
                                }
                            }
                            // Without an active view, the check runs once for each view, using the
                            // sheet found in that view.
                            if (sheetView != null && sheetView != SheetView) {
                                throw new Exception(SpreadResources.ResourceStrings2.GetString("RalraNo.ObjectAlreadyAdded"));
                            }
                        }
                    }
                } else {
                    var sheets = spreadView.Sheets;
                    foreach (SheetView sheetView4 in sheets) {
                        sheetView = FindSheetContaining(sheetView4, element);
                        if (sheetView != null) {
                            break;
                        }
                    }
                    if (sheetView != null && sheetView != SheetView) {
                        throw new Exception(SpreadResources.ResourceStrings2.GetString("RalraNo.ObjectAlreadyAdded"));
                    }
                }
                AssignCameraSheet(element);
            }
        }
        /// <summary>
        /// If <paramref name="sheetView"/> has shape <paramref name="shapeObject"/> return the sheet.
        /// </summary>
        /// <param name="sheetView">The sheet.</param>
        /// <param name="shapeObject">The shape.</param>
        /// <returns>Sheet that has shape <paramref name="shapeObject"/>.</returns>
        internal SheetView FindSheetContaining(SheetView sheetView, object shapeObject) {
            // Depth-first search: the sheet itself is checked first, then each child view in
            // order. Returns null when no sheet in the tree holds the shape.
            if (sheetView.DrawingContainer.ContainedObjects.Contains(shapeObject)) {
                return sheetView;
            }
            SheetView sheetView2 = null;
            foreach (SheetView childView in sheetView.ChildViews) {
                sheetView2 = FindSheetContaining(childView, shapeObject);
                if (sheetView2 != null) {
                    break;
                }
            }
            return sheetView2;
        }
        /// <summary>
        /// Does nothing when no camera binder exists.
        /// </summary>
        internal void SetCameraEnabled(bool andOptimize) {
            if (cameraBinder != null) {
                cameraBinder.SetEnabled(andOptimize);
            }
        }
        /// <summary>
        /// An empty camera shape is rejected with an exception; any other camera shape is bound to
        /// this container's sheet.
        /// </summary>
        private void AssignCameraSheet(object shapeObj) {
            if (shapeObj is SpreadCameraShape) {
                SpreadCameraShape cameraShape = (SpreadCameraShape)shapeObj;
                if (cameraShape.IsEmpty) {
                    throw new ArgumentNullException(SpreadResources.ResourceStrings2.GetString("SpreadCameraShape.InvalidCameraShape"));
                }
                cameraShape.SheetView = SheetView;
            }
        }
        /// <summary>
        /// 	Processes notification of an element being added.
        /// 	</summary>
        /// <param name="element">
        /// 	Element effected
        /// 	</param>
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        public override void ElementNotify(object o, object element) {
            // Registers an added PSObject: attaches the owner, subscribes to its events, records
            // its cell anchor, places it, and raises the shape-added notification. Charts are also
            // added to the sheet's chart list.
            if (element is PSObject) {
                if (Parent != null) {
                    ((PSObject)element).AttachOwner(Parent, false, false);
                }
                PSObject pSObject = (PSObject)element;
                if (pSObject is SpreadCameraShape && cameraBinder != null) {
                    SpreadCameraShape cameraShape = (SpreadCameraShape)pSObject;
                    // Only camera shapes are registered with the binder, and only when a binder
                    // exists.
                    cameraBinder.Register(cameraShape);
                    cameraShape.PropertyChanging += OnCameraPropertyChanging;
                }
                pSObject.UIChanging += OnUIChanging;
                pSObject.UIChangeComplete += OnUIChangeComplete;
                pSObject.ZoomFactor = ZoomFactor;
                pSObject.InvalidateParentRequire += OnInvalidateParentRequired;
                ((PSObject)element).Changed += HandleShapeChanged;
                ((PSObject)element).PropertyChanged += HandleShapePropertyChanged;
                ((PSObject)element).NameChanging += ValidateShapeName;
                CellAnchor anchor = new CellAnchor(((PSObject)element).UniqueIdentifier.ToString());
                // A hidden shape gets a full anchor from its rectangle's four edges; the end edges
                // pass true to the position lookup. A visible shape records only its start row and
                // column, clamped to 0, plus its bounds.
                if (element is PSShape && !((PSShape)element).Visible) {
                    PSShape shape = (PSShape)element;
                    int num = 0;
                    int num2 = 0;
                    GetRowPosition(shape.Rectangle.Y, ref num, ref num2, false);
                    anchor.StartRow = num;
                    anchor.Order = num2;
                    GetRowPosition(shape.Rectangle.Y + shape.Rectangle.Height, ref num, ref num2, true);
                    anchor.EndRow = num;
                    anchor.RowSpanExtra = num2;
                    GetColumnPosition(shape.Rectangle.X, ref num, ref num2, false);
                    anchor.StartColumn = num;
                    anchor.Index = num2;
                    GetColumnPosition(shape.Rectangle.X + shape.Rectangle.Width, ref num, ref num2, true);
                    anchor.EndColumn = num;
                    anchor.ColumnSpanExtra = num2;
                } else {
                    int num3 = 0;
                    int num4 = 0;
                    GetRowPosition(((PSObject)element).Top, ref num3, ref num4, false);
                    anchor.StartRow = Math.Max(0, num3);
                    anchor.Order = num4;
                    int num5 = 0;
                    int num6 = 0;
                    GetColumnPosition(((PSObject)element).Left, ref num5, ref num6, false);
                    anchor.StartColumn = Math.Max(0, num5);
                    anchor.Index = num6;
                    anchor.Bounds = ((PSObject)element).Rectangle;
                }
                cellAnchors.Add(anchor);
                // `suppressRepaint` stays set while OnChanged runs and is then restored to its prior value.
                bool saveInIncreaseCountRecalc = suppressRepaint;
                suppressRepaint = true;
                OnChanged(element, EventArgs.Empty);
                suppressRepaint = saveInIncreaseCountRecalc;
                // With trailing frozen rows or columns the shape is repositioned and given a
                // computed locator. It is reregistered only when the anchor has no end row or end
                // column (-1).
                if (Parent != null && sheetView != null && (sheetView.FrozenTrailingColumnCount > 0 || sheetView.FrozenTrailingRowCount > 0)) {
                    PSShape windowlessObj = (PSShape)element;
                    RepositionShape(windowlessObj, true, true);
                    if (windowlessObj.ShapeLocator == null) {
                        CellAnchor tag = GetShapeRange(windowlessObj, anchor, -1, -1, true);
                        windowlessObj.ShapeLocator = tag;
                    }
                    if (anchor.EndColumn == -1 || anchor.EndRow == -1) {
                        UpdateShapesCollection((PSShape)element);
                    }
                } else {
                    UpdateShapesCollection((PSShape)element);
                }
                // Anchors are rebuilt before the shape is repainted and indexed by identifier.
                RebuildCellAnchors();
                pSObject.InvalidateRectangle(Rectangle.Round(pSObject.ZoomedRectangle));
                if (Parent is RalraNo) {
                    ((RalraNo)Parent).ActiveView.InvalidateSelections(null);
                }
                shapesById.Add(pSObject.UniqueIdentifier, pSObject);
                // The added range counts one extra row or column for a partial span. Example:
                // StartRow 2, EndRow 5, RowSpanExtra 10 gives 4 rows.
                OnShapeAdded(this, new ObjectChangedEventArgs(null, new FarPoint.Win.Spread.Model.CellRange(anchor.StartRow, anchor.StartColumn, anchor.EndRow - anchor.StartRow + ((anchor.RowSpanExtra > 0) ? 1 : 0), anchor.EndColumn - anchor.StartColumn + ((anchor.ColumnSpanExtra > 0) ? 1 : 0)), pSObject));
                // Saved pane states are cleared after a shape is added.
                ClearPaneStates();
                if (element is SpreadChart) {
                    SpreadChart spreadChart = (SpreadChart)element;
                    if (SheetView != null) {
                        SheetView.Charts.AddInternal(spreadChart);
                        if (Parent is RalraNo) {
                            spreadChart.FindSheetViewForFormula((RalraNo)Parent);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Adds and removes handlers without locking: the combined delegate is swapped in with
        /// CompareExchange, and the loop retries if another thread changed the field between the
        /// read and the swap.
        /// </summary>
        internal event ObjectChangedEventHandler ShapeRemoved {
            add {
                ObjectChangedEventHandler objectChangedEventHandler = shapeRemovedHandlers;
                ObjectChangedEventHandler objectChangedEventHandler2;
                do {
                    objectChangedEventHandler2 = objectChangedEventHandler;
                    ObjectChangedEventHandler value2 = (ObjectChangedEventHandler)Delegate.Combine(objectChangedEventHandler2, value);
                    objectChangedEventHandler = Interlocked.CompareExchange(ref shapeRemovedHandlers, value2, objectChangedEventHandler2);
                }
                while (objectChangedEventHandler != objectChangedEventHandler2);
            }
            remove {
                ObjectChangedEventHandler objectChangedEventHandler = shapeRemovedHandlers;
                ObjectChangedEventHandler objectChangedEventHandler2;
                do {
                    objectChangedEventHandler2 = objectChangedEventHandler;
                    ObjectChangedEventHandler value2 = (ObjectChangedEventHandler)Delegate.Remove(objectChangedEventHandler2, value);
                    objectChangedEventHandler = Interlocked.CompareExchange(ref shapeRemovedHandlers, value2, objectChangedEventHandler2);
                }
                while (objectChangedEventHandler != objectChangedEventHandler2);
            }
        }

        /// <summary>
        /// Raises the <see cref="E:FarPoint.Win.Spread.DrawingSpace.SpreadShapesContainer.ShapeRemoved">ShapeRemoved</see> event.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">ObjectChangedEventArgs.</param>
        protected virtual void OnShapeRemoved(object sender, ObjectChangedEventArgs e) {
            // Invokes the handlers only if at least one is attached.
            if (shapeRemovedHandlers != null) {
                shapeRemovedHandlers(sender, e);
            }
        }
    }
}
