/*
 * Keeps a sheet's shape collection in step with the sheet, the cell anchors and the screen. New
 * shapes must have a unique, non-empty name, and charts are also registered in the sheet's Charts.
 * Removal runs through ElementDeletedNotify: it unhooks the shape's handlers, builds the cell
 * range from the anchor before dropping the anchor, raises ShapeRemoved, and then rebuilds the
 * anchor store. The shared suppressRepaint flag is raised around OnChanged so that
 * OnInvalidateParentRequired ignores the repaint that change would cause.
 * OnInvalidateParentRequired repaints a changed shape in each frozen and scrollable pane.
 * RefreshShapePositions moves anchored shapes to their new bounds.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.Serialization;
using FarPoint.Win.Spread.UndoRedo;
using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Chart;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;
using System.Windows.Forms;
using FarPoint.PDF;
using System.Resources;
using System.Threading;
using System.Linq;

namespace FarPoint.Win.Spread.DrawingSpace
{
    public partial class SpreadShapesContainer : PSContainer, ISerializable, IDeserializationCallback, IPdfSupportPSObject
    {
        /// <summary>
        /// Adds the handler with a compare-exchange loop rather than a lock. If another thread
        /// replaced the delegate between the read and the swap, CompareExchange returns a different
        /// handler and the combine is retried on that newer value.
        /// </summary>
        internal event ObjectChangedEventHandler ShapeAdded
        {
            add
            {
                ObjectChangedEventHandler oldHandler;
                ObjectChangedEventHandler currentHandler = shapeAddedDelegate;
                do
                {
                    oldHandler = currentHandler;
                    ObjectChangedEventHandler newHandler = (ObjectChangedEventHandler)System.Delegate.Combine(oldHandler, value);
                    currentHandler = System.Threading.Interlocked.CompareExchange(
                        ref shapeAddedDelegate, newHandler, oldHandler);
                }
                while ((object)currentHandler != (object)oldHandler);
            }
            // Uses the same retry loop as add, so a concurrent add or remove is never lost.
            remove
            {
                ObjectChangedEventHandler oldHandler;
                ObjectChangedEventHandler currentHandler = shapeAddedDelegate;
                do
                {
                    oldHandler = currentHandler;
                    ObjectChangedEventHandler newHandler = (ObjectChangedEventHandler)System.Delegate.Remove(oldHandler, value);
                    currentHandler = System.Threading.Interlocked.CompareExchange(
                        ref shapeAddedDelegate, newHandler, oldHandler);
                }
                while ((object)currentHandler != (object)oldHandler);
            }
        }

        /// <summary>
        /// RaiseShapedAdded.
        /// </summary>
        /// <param name="sender">The Sender.</param>
        /// <param name="e">The Object Valeu.</param>
        protected virtual void OnShapeAdded(Object sender, ObjectChangedEventArgs e)
        {
            if (shapeAddedDelegate != null)
            {
                shapeAddedDelegate(sender, e);

            }
        }

        /// <summary>
        /// Uses the same lock-free combine and remove loop as ShapeAdded, on a separate delegate
        /// field.
        /// </summary>
        internal event ObjectChangedEventHandler InternalShapedChanged
        {
            add
            {
                ObjectChangedEventHandler oldHandler;
                ObjectChangedEventHandler currentHandler = this.internalShapeChangedDelegate;
                do
                {
                    oldHandler = currentHandler;
                    ObjectChangedEventHandler newHandler = (ObjectChangedEventHandler)System.Delegate.Combine(oldHandler, value);
                    currentHandler = System.Threading.Interlocked.CompareExchange<ObjectChangedEventHandler>(ref this.internalShapeChangedDelegate, newHandler, oldHandler);
                }
                while ((object)oldHandler != (object)currentHandler);
            }
            remove
            {
                ObjectChangedEventHandler oldHandler;
                ObjectChangedEventHandler currentHandler = this.internalShapeChangedDelegate;
                do
                {
                    oldHandler = currentHandler;
                    ObjectChangedEventHandler newHandler = (ObjectChangedEventHandler)System.Delegate.Remove(oldHandler, value);
                    currentHandler = System.Threading.Interlocked.CompareExchange<ObjectChangedEventHandler>(ref this.internalShapeChangedDelegate, newHandler, oldHandler);
                }
                while ((object)oldHandler != (object)currentHandler);
            }
        }
        /// <summary>
        /// The sender is always the container itself, not the shape that changed.
        /// </summary>
        internal void RaiseInternalShapeChanged(ObjectChangedEventArgs e)
        {
            if (this.internalShapeChangedDelegate != null)
            {
                this.internalShapeChangedDelegate(this, e);
            }
        }

        /// <summary>
        /// Re-raises a shape's UI-change-complete event as the container's own.
        /// </summary>
        private void OnUIChangeComplete(object sender, System.EventArgs e)
        {
            FireUIChangeComplete();
        }

        /// <summary>
        /// Re-raises a shape's UI-changing event as the container's own.
        /// </summary>
        private void OnUIChanging(object sender, System.EventArgs e)
        {
            FireUIChanging();
        }

        /// <summary>
        /// Repaints a changed shape in every pane where it can appear. While the suppressRepaint flag is set,
        /// repaint requests are ignored, which lets callers group a change without a flood of
        /// invalidations.
        /// </summary>
        private void OnInvalidateParentRequired(object sender, RectangleEventArgs e)
        {
            if (this.suppressRepaint)
            {
                return;
            }
            if (Parent != null && this.SheetView != null)
            {
                Rectangle updateRect = e.Rectangle;
                // Grows the rectangle by one pixel on each side. A 10x10 rectangle at (5,5)
                // becomes 12x12 at (4,4).
                updateRect.Inflate(1, 1);
                if (sender is PSObject)
                {
                    updateRect = Rectangle.Round((sender as PSObject).AdjustPaintingRectangle(updateRect));
                }
                // Uses the cached view if there is one. Otherwise it falls back to the parent's
                // active view, and can still end up with no view.
                SpreadView spreadView = this.spreadView;
                if (spreadView == null)
                {
                    RalraNo fp = Parent == null ? null : (RalraNo)Parent;
                    spreadView = fp == null ? null : fp.ActiveView;
                }
                // activeRow and activeCol are the container's own pane. The loop skips that pane,
                // and the final invalidation after the loop covers the current pane.
                int activeRow = this.RowPane;
                int activeCol = this.ColumnPane;
                int rvpCnt = 1;
                int cvpCnt = 1;
                // Without a view, the container's own pane is taken as the current one.
                int currentRow = activeRow;
                int currentCol = activeCol;
                if (spreadView != null)
                {
                    // Nothing is invalidated when the view shows a different sheet or its owner
                    // bypasses protection.
                    if (spreadView.GetSheetView() != this.SheetView || spreadView.Owner != null && spreadView.Owner.BypassProtection)
                    {
                        return;
                    }
                    rvpCnt = spreadView.GetRowViewportCount();
                    cvpCnt = spreadView.GetColumnViewportCount();
                    currentRow = spreadView.GetActiveRowViewportIndex();
                    currentCol = spreadView.GetActiveColumnViewportIndex();
                }

                // Index -1 stands for the leading frozen pane and rvpCnt for the trailing frozen
                // pane. Each is visited only when that frozen count is non-zero. With 2 row
                // viewports, leading frozen rows and no trailing ones, r takes the values -1, 0
                // and 1.
                for (int r = -1; r <= rvpCnt; r++)
                {
                    if (r != -1 || this.SheetView.FrozenRowCount != 0)
                    {
                        if (r != rvpCnt || this.SheetView.FrozenTrailingRowCount != 0)
                        {
                            for (int c = -1; c <= cvpCnt; c++)
                            {
                                if (c != -1 || this.SheetView.FrozenColumnCount != 0)
                                {
                                    if (c != cvpCnt || this.SheetView.FrozenTrailingColumnCount != 0)
                                    {
                                        if (r != activeRow || c != activeCol)
                                        {
                                            // Switches the container to pane (r, c) so that
                                            // AdjustPointFromViewport maps the shape's location
                                            // into that pane's coordinates.
                                            UpdateViewport(spreadView, r, c, false, true);
                                            Rectangle rc = updateRect;
                                            rc.Location = AdjustPointFromViewport(updateRect.Location);

                                            // In right-to-left layout the rectangle is moved left
                                            // by width - 1, so it ends at the mapped point. A
                                            // width of 12 moves X left by 11.
                                            if (Parent != null && Parent.RightToLeft == System.Windows.Forms.RightToLeft.Yes)
                                                rc.X -= rc.Width - 1;

                                            Parent.Invalidate(rc, false);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // Leaves the container on the current pane, which is the view's active viewport
                // when there is a view. The rectangle mapped here is reused below for the hover
                // button test.
                UpdateViewport(spreadView, currentRow, currentCol, false, true);
                updateRect.Location = AdjustPointFromViewport(updateRect.Location);
                if (Parent != null && Parent.RightToLeft == System.Windows.Forms.RightToLeft.Yes)
                    updateRect.X -= updateRect.Width - 1;
                Parent.Invalidate(updateRect, false);

                if (spreadView != null)
                {
                    spreadView.NotifyShapeVisualChange(sender, this, e.Rectangle);
                }

                // Redraws the hover button area as well, but only when it overlaps the invalidated
                // shape rectangle.
                if (spreadView != null && spreadView.HoverButton != null)
                {
                    if (!spreadView.HoverButton.Area2.IsEmpty)
                    {
                        Rectangle tmpC = spreadView.HoverButton.Area2;
                        if (sender is PSObject)
                        {
                            tmpC = Rectangle.Round((sender as PSObject).AdjustPaintingRectangle(tmpC));
                        }


                        if (updateRect.IntersectsWith(tmpC))
                        {
                            Parent.Invalidate(tmpC);
                        }
                    }
                }
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void ElementDeletedNotify(object o, object element)
        {
            // Unhooks every handler the container attached, so the removed shape no longer calls
            // back into it.
            if (element is PSObject)
            {
                PSObject obj = (PSObject)element;
                obj.Changed -= new EventHandler(HandleShapeChanged);
                obj.PropertyChanged -= new PropertyChangedEventHandler(HandleShapePropertyChanged);
                obj.NameChanging -= new NameChangingEventHandler(ValidateShapeName);
                obj.UIChanging -= new EventHandler(OnUIChanging);
                obj.UIChangeComplete -= new EventHandler(OnUIChangeComplete);
                if (obj is SpreadCameraShape)
                {
                    SpreadCameraShape camera = (SpreadCameraShape)obj;
                    this.cameraBinder.Unregister(camera);
                    // A camera shape is also removed from the camera binder and cut off from its
                    // sheet.
                    camera.PropertyChanging -= new FarPoint.Win.Spread.Model
                        .PropertyChangingEventHandler(OnCameraPropertyChanging);
                    ((SpreadCameraShape)obj).SheetView = null;
                }

                // The range is built before the anchor is removed, because Remove drops the anchor
                // from the store. A row or column is added when its span extra is above zero. For
                // example, StartRow 2, EndRow 5 and RowSpanExtra 0 give a 3-row range, and
                // RowSpanExtra 2 gives 4. The range stays null when the shape has no anchor.
                var anchor = this.cellAnchors.Find(obj.UniqueIdentifier.ToString());
                CellRange rng = null;
                if (anchor != null)
                {
                    rng = new CellRange(anchor.StartRow, anchor.StartColumn,
                    anchor.EndRow - anchor.StartRow + ((anchor.RowSpanExtra > 0) ? 1 : 0),
                    anchor.EndColumn - anchor.StartColumn + ((anchor.ColumnSpanExtra > 0) ? 1 : 0));
                }
                cellAnchors.Remove(((PSObject)element).UniqueIdentifier.ToString());
                // Takes the zoomed rectangle now so that the area where the shape was drawn can be
                // repainted once it is gone.
                Rectangle zoomedRect = Rectangle.Round(obj.ZoomedRectangle);
                if (element is SpreadChart)
                {
                    SpreadChart chart = (SpreadChart)element;
                    // Removes the chart from the sheet's Charts only when the chart belongs to
                    // this container's sheet.
                    if (chart.SheetView != null && chart.SheetView == this.SheetView)
                    {
                        chart.SheetView.Charts.RemoveInternal((SpreadChart)element);
                    }
                }
                if (this.captureTarget == element)
                {
                    ClearCaptureTarget();
                }
                // Sets suppressRepaint while raising Changed so the change does not trigger a second repaint.
                // The previous value is restored so that nested calls still suppress.
                bool oldSuppress = this.suppressRepaint;
                this.suppressRepaint = true;
                OnChanged(element, EventArgs.Empty);
                this.suppressRepaint = oldSuppress;
                // Repaints the area where the shape used to be.
                obj.InvalidateRectangle(zoomedRect);
                if (Parent is RalraNo)
                {
                    RalraNo spread = (RalraNo)Parent;
                    spread.ActiveView.InvalidateSelections(null);
                    if (spread.ActiveWindowlessObject == element)
                    {
                        spread.ActiveWindowlessObject = null;
                    }
                }
                // Detaches listeners and clears the parent only when the shape is still parented
                // to this container's control.
                if (obj.Parent == Parent)
                {
                    obj.DetachListeners();
                    obj.Parent = null;
                    if (obj is SpreadChart && Parent is RalraNo)
                    {
                        RalraNo spreadModule = (RalraNo)Parent;
                        spreadModule.ActiveView.HideChartIndicator();
                    }
                }
                obj.InvalidateParentRequire -= new ValueChangedHandler(OnInvalidateParentRequired);
                this.shapesById.Remove(obj.UniqueIdentifier);

                // The removed shape is passed as the event's object, with the range computed
                // above, which may be null.
                OnShapeRemoved(this, new ObjectChangedEventArgs(rng, null, obj));
                RebuildCellAnchors();
            }
        }

        /// <summary>
        /// Builds a new anchor store holding only the anchors of shapes that are still contained,
        /// in ContainedObjects order. Anchors of shapes that are gone are dropped. The same anchor
        /// instances are reused, not copies.
        /// </summary>
        internal void RebuildCellAnchors()
        {
            var anchors = new CellAnchorStore();
            foreach (PSObject obj in ContainedObjects)
            {
                CellAnchor anchor = null;
                if ((anchor = this.cellAnchors.Find(obj.UniqueIdentifier.ToString())) != null)
                {
                    anchors.Add(anchor);
                }
            }
            this.cellAnchors = anchors;
        }

        /// <summary>
        /// Returns true only when a shape with this name was found and removed and none with that
        /// name remains afterwards. A name that is not found returns false.
        /// </summary>
        public virtual bool RemoveShape(String name)
        {
            bool success = false;
            PSObject obj = (PSObject)ContainedObjects.Find(name);
            if (obj != null)
            {
                obj.PropertyChanged -= new PropertyChangedEventHandler(HandleShapePropertyChanged);
                obj.NameChanging -= new NameChangingEventHandler(ValidateShapeName);
                obj.Changed -= new EventHandler(HandleShapeChanged);

                ContainedObjects.RemoveByName(name);
                // Suppresses the repaint that OnChanged would cause, and restores the previous
                // flag so that an outer suppression survives.
                bool oldSuppress = this.suppressRepaint;
                this.suppressRepaint = true;
                OnChanged(obj, EventArgs.Empty);
                this.suppressRepaint = oldSuppress;
                success = true;
            }
            if (ContainedObjects.Find(name) != null)
            {
                success = false;
            }
            return success;
        }

        /// <summary>
        /// Raises Changed once with the container as sender, and does not suppress repainting.
        /// </summary>
        public virtual void ClearShapes()
        {
            ContainedObjects.Clear();

            OnChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Restores the shape's anchor only when the parent is a RalraNo whose layout is not
        /// deferred and which reports IsInitialized as false. Returns the position given by
        /// AddShapeInternal.
        /// </summary>
        public virtual int AddShape(PSShape shape)
        {
            var index = AddShapeInternal(shape);
            var spread = Parent as RalraNo;
            if (spread != null && !spread.LayoutDeferred && !spread.IsInitialized)
            {
                RestoreShapeAnchor(shape);
            }
            return index;
        }
        /// <summary>
        /// Throws when the name is null, empty or already used. Otherwise it applies the
        /// container's zoom, registers charts with the sheet, and appends the shape. The default
        /// index of -1 appends and returns the collection's result; any other index inserts at that
        /// position and returns it.
        /// </summary>
        internal int AddShapeInternal(PSShape shape, int index = -1)
        {
            ResourceManager rms2 = null;

            rms2 = SpreadResources.ResourceStrings2;

            String ob = null;
            if (shape.Name != null && shape.Name.Length > 0)
            {
                if (ContainedObjects.Find(shape.Name) != null)
                {
                    if (rms2 == null)
                    {
                        ob = (SpreadResources.ResourceStrings2.GetString("RalraNo.DuplicatedShapeName"));
                    }
                    else
                    {
                        ob = rms2.GetString("Shape.UniqueNames");
                    }
                    throw new Exception(ob);
                }

                shape.ZoomFactor = this.ZoomFactor;
                if (shape is SpreadChart)
                {
                    var chart = (SpreadChart)shape;
                    if (!this.SheetView.Charts.Contains(chart))
                    {
                        // Sets suppressContainerSync while the chart goes into Charts, then
                        // restores the earlier value.
                        var oldValue = this.SheetView.Charts.suppressContainerSync;
                        this.SheetView.Charts.suppressContainerSync = true;
                        this.SheetView.Charts.Add(chart);
                        this.SheetView.Charts.suppressContainerSync = oldValue;
                    }
                }

                if (index == -1)
                {
                    return ContainedObjects.Add(shape, true);
                }
                else
                {
                    ContainedObjects.Insert(index, shape);
                    return index;
                }
            }
            else
            {
                if (rms2 == null)
                {
                    ob = "Shape names cannot be null or empty string.";
                }
                else
                {
                    ob = rms2.GetString("Shape.NonNullNames");
                }
                throw new Exception(ob);
            }
        }

        /// <summary>
        /// Merges the source path into the destination path and then removes the source shape by
        /// name. It returns false when either name is empty, both names are the same, either shape
        /// is missing, either shape is a camera shape, or either shape is not a GraphicsPath.
        /// </summary>
        public virtual bool JoinShapes(string destinationShapeName, string sourceShapeName)
        {
            bool success = false;
            if ((destinationShapeName != null)
                    && (destinationShapeName.Length > 0)
                    && (sourceShapeName != null)
                    && (sourceShapeName.Length > 0)
                    && (destinationShapeName != sourceShapeName))
            {
                PSShape obj1 = (PSShape)ContainedObjects.Find(destinationShapeName);
                PSShape obj2 = (PSShape)ContainedObjects.Find(sourceShapeName);
                if ((obj1 != null) && (obj2 != null))
                {
                    if (obj1 is SpreadCameraShape || obj2 is SpreadCameraShape)
                    {
                        return false;
                    }
                    // AddPath with connect set to true joins the first figure of the source onto
                    // the last figure of the destination.
                    if (obj1.Shape is GraphicsPath && obj2.Shape is GraphicsPath)
                    {
                        ((GraphicsPath)obj1.Shape).AddPath(((GraphicsPath)obj2.Shape), true);
                        obj1.IsJoinedShape = true;
                        obj1.Visible = true;
                        obj1.RebuildRegion();
                        if (obj1.DynamicMove)
                        {
                            // With trailing frozen rows or columns, a moving shape's locator is
                            // recomputed from its anchor after the join.
                            if (sheetView.FrozenTrailingColumnCount > 0 || sheetView.FrozenTrailingRowCount > 0)
                            {
                                var range = GetShapeRange(obj1, this.cellAnchors.Find(obj1.UniqueIdentifier.ToString()), -1, -1, true);
                                obj1.ShapeLocator = range;
                            }                            
                        }
                        this.RemoveShape(sourceShapeName);

                        if (Parent != null)
                        {
                            Parent.Invalidate();
                            Parent.Update();
                        }
                        // Success depends only on the merge; the result of RemoveShape is not
                        // checked.
                        success = true;
                    }
                }
            }
            return success;
        }

        public virtual PSShape GetShape(string name)
        {
            return (PSShape)this.ContainedObjects.Find(name);
        }

        /// <summary>
        /// A linear scan that returns the first PSObject with the given id and skips other entries.
        /// Returns null when there is no match.
        /// </summary>
        internal PSObject FindShapeByUniqueId(long uniqueId)
        {
            for (int i = 0; i < this.ContainedObjects.Count; i++)
            {
                if (this.ContainedObjects[i] is PSObject)
                {
                    if (((PSObject)this.ContainedObjects[i]).UniqueIdentifier == uniqueId)
                    {
                        return (PSObject)this.ContainedObjects[i];
                    }
                }
            }
            return null;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void OnDeserialization(object sender)
        {
            // After the base state is restored, each contained object is passed, in order, to
            // AssignCameraSheet and then to ElementNotify.
            base.OnDeserialization(sender);

            foreach (Object obj in ContainedObjects)
            {
                AssignCameraSheet(obj);
                ElementNotify(this, obj);
            }
        }

        #region for Spreadsheet shape serialization

        /// <summary>
        /// Location, Size and Name behave exactly like the base members; they are overridden only
        /// to hide them from designer serialization.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Point Location
        {
            get
            {
                return base.Location;
            }
            set
            {
                base.Location = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Size Size
        {
            get
            {
                return base.Size;
            }
            set
            {
                base.Size = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override string Name
        {
            get
            {
                return base.Name;
            }
            set
            {
                base.Name = value;
            }
        }
        #endregion for Spreadsheet shape serialization

        /// <summary>
        /// The sheet reference is cleared last, after the listeners are removed and the
        /// sheet-change subscription is ended.
        /// </summary>
        internal void DetachFromSheet()
        {
            this.DetachListeners();
            this.UnsubscribeSheetViewChanges();
            this.sheetView = null;
        }

        internal void RefreshShapePositions(int row, int column)
        {
            if (this.ContainedObjects.Count == 0)
            {
                return;
            }
            // Shapes that are locked, or that are neither dynamic-move nor a camera that ignores
            // sizing, are passed over, as are hidden shapes that have no locator.
            foreach (PSShape shape in ContainedObjects)
            {
                if (this.IsLockedShape(shape))
                {
                    continue;
                }
                bool canDrawAlways = shape.DynamicMove;
                bool fromCamera = (this.IsSizingIgnoredCamera(shape));
                // A shape matching this condition is skipped, and the remaining shapes are still
                // processed.
                if (!canDrawAlways && !fromCamera || (!shape.Visible && shape.ShapeLocator == null))
                    continue;


                CellAnchor range = this.cellAnchors.Find(shape.UniqueIdentifier.ToString());
                // Rows from this index onward are in the trailing frozen area. With 100 rows and 3
                // trailing frozen rows, the boundary is 97, so an anchor with StartRow or EndRow
                // of 97 or more counts as frozen.
                int freezeBoundary = sheetView.RowCount - sheetView.FrozenTrailingRowCount;
                bool initInNoneFreeze = range.StartRow >= freezeBoundary || range.EndRow >= freezeBoundary;

                // A shape whose anchor ends at or below the changed row, or that touches the
                // trailing frozen area, gets its bounds recomputed from the anchor. Any other
                // shape is only passed to UpdateShapesCollection, and only when it is not
                // DynamicSize.
                if (row <= range.EndRow || initInNoneFreeze)
                {
                    Rectangle bounds = this.GetBoundsForRange(shape, true, range);
                    bool detected = this.IsInScrollableRange(shape, range);
                    this.ApplyShapeBounds(shape, bounds, detected, true, true);
                }
                else
                {
                    if (!shape.DynamicSize)
                    {
                        UpdateShapesCollection(shape);
                    }
                }
            }
        }
    }
}
