using System;
using System.Collections.Generic;
using FarPoint.Win.Spread.Chart;

namespace FarPoint.Win.Spread.DrawingSpace
{
    /// <summary>
    /// The state flags of the shapes container and the batch operations the sheet runs on it:
    /// update batches, row and column moves, range group changes, swaps, the charts taken in for a
    /// save, and disposal.
    /// </summary>
    public partial class SpreadShapesContainer
    {
        /// <summary>Set while shape bounds are changed by the container itself; resize handlers then do nothing.</summary>
        internal bool isAdjustingShapeBounds;
        /// <summary>Set while a change is grouped; repaint requests of the shapes are ignored meanwhile.</summary>
        internal bool suppressRepaint;
        /// <summary>Set while drawing updates are batched (between BeginUpdate and EndUpdate).</summary>
        internal bool suspendUpdates;
        /// <summary>Set while the container repositions its shapes, so nested updates return at once.</summary>
        internal bool isUpdatingShapes;
        /// <summary>Set while layout updates of the shapes are held back.</summary>
        internal bool suppressLayoutUpdate;
        /// <summary>Set while moves of rows or columns must not move the shapes.</summary>
        internal bool suppressMoves;
        /// <summary>Set while the last rectangles of the shapes are kept as they are (no repositioning).</summary>
        internal bool isRememberRectLast;
        /// <summary>Set when shapes need an update once the batch ends.</summary>
        internal bool m_Update;
        /// <summary>Set while shape drawing is suspended (rows are toggled one by one).</summary>
        internal bool suspend;
        /// <summary>Set while shape properties are being loaded in bulk.</summary>
        internal bool loading;

        private bool dynamicMove = true;
        private bool ignoreUpdateShapeLocation;
        private bool suspendShapeMove;
        private bool layoutSuspended;
        private bool isUndoRedoInProgress;
        private int updateCount;
        private List<PSShape> chartsTakenIn;

        /// <summary>Gets or sets whether the shapes follow rows and columns that are hidden or shown.</summary>
        internal bool DynamicMove
        {
            get { return this.dynamicMove; }
            set { this.dynamicMove = value; }
        }

        /// <summary>Gets or sets whether range group updates leave the shape locations alone.</summary>
        internal bool IgnoreUpdateShapeLocation
        {
            get { return this.ignoreUpdateShapeLocation; }
            set { this.ignoreUpdateShapeLocation = value; }
        }

        /// <summary>Gets or sets whether moves of rows and columns leave the shapes where they are.</summary>
        internal bool SuspendShapeMove
        {
            get { return this.suspendShapeMove; }
            set { this.suspendShapeMove = value; this.suppressMoves = value; }
        }

        /// <summary>Gets or sets whether the layout of the shapes is suspended.</summary>
        internal bool LayoutSuspended
        {
            get { return this.layoutSuspended; }
            set { this.layoutSuspended = value; this.suppressLayoutUpdate = value; }
        }

        /// <summary>Gets or sets whether an undo or redo is being applied.</summary>
        internal bool IsUndoRedoInProgress
        {
            get { return this.isUndoRedoInProgress; }
            set { this.isUndoRedoInProgress = value; }
        }

        /// <summary>Set to true to forget the saved viewports of the panes, so the next viewport update starts afresh.</summary>
        internal bool ResetViewport
        {
            set
            {
                if (value)
                {
                    this.ClearPaneStates();
                }
            }
        }

        /// <summary>Gets the selection model of the shapes the sheet handed to the container.</summary>
        internal object SelectionModel { get; private set; }

        /// <summary>Takes the selection model of the shapes from the sheet and repaints the shapes.</summary>
        internal void SetSelectionModel(object selectionModel)
        {
            this.SelectionModel = selectionModel;
            this.Refresh();
        }

        /// <summary>Starts a batch: shape updates wait until the matching <see cref="EndUpdate"/>.</summary>
        internal void BeginUpdate()
        {
            this.updateCount++;
            this.suspendUpdates = true;
        }

        /// <summary>Ends a batch; the last one repositions the shapes (and creates missing anchors when asked).</summary>
        internal void EndUpdate(bool createMissing)
        {
            if (this.updateCount > 0)
            {
                this.updateCount--;
            }
            if (this.updateCount == 0)
            {
                this.suspendUpdates = false;
                this.m_Update = false;
                this.RefreshAllShapes(createMissing);
            }
        }

        /// <summary>Re-anchors the shapes over the rows moved from one place to another.</summary>
        internal void EndMoveRows(int fromIndex, int toIndex, int count)
        {
            this.RefreshShapesInRange(Math.Min(fromIndex, toIndex), Math.Abs(toIndex - fromIndex) + Math.Max(1, count), true);
        }

        /// <summary>Re-anchors the shapes over the columns moved from one place to another.</summary>
        internal void EndMoveColumns(int fromIndex, int toIndex, int count)
        {
            this.RefreshShapesInRange(Math.Min(fromIndex, toIndex), Math.Abs(toIndex - fromIndex) + Math.Max(1, count), false);
        }

        /// <summary>
        /// Swaps the shapes of two ranges: the shapes of the first move to the second and, with
        /// swap, those of the second move to the first.
        /// </summary>
        internal void SwapShapes(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount, bool swap)
        {
            this.MoveShapes(fromRow, fromColumn, toRow, toColumn, rowCount, columnCount);
            if (swap)
            {
                this.MoveShapes(toRow, toColumn, fromRow, fromColumn, rowCount, columnCount);
            }
        }

        /// <summary>
        /// Updates the shapes after the rows (isRow) or columns from start, count long, of a range
        /// group were expanded or collapsed.
        /// </summary>
        internal void UpdateShapesForRangeGroup(int start, int count, bool expand, bool isRow, int[] changedIndexes)
        {
            if (this.IgnoreUpdateShapeLocation || this.ContainedObjects.Count == 0)
            {
                return;
            }
            this.RefreshShapesInRange(start, Math.Max(1, count), isRow);
            this.UpdateShapePositions(isRow);
        }

        /// <summary>Returns the shapes of the container.</summary>
        internal List<PSShape> GetShapes()
        {
            List<PSShape> shapes = new List<PSShape>();
            foreach (object o in this.ContainedObjects)
            {
                PSShape shape = o as PSShape;
                if (shape != null)
                {
                    shapes.Add(shape);
                }
            }
            return shapes;
        }

        /// <summary>
        /// Returns the cell anchor of a shape for an export: the anchor of the shape (a copy), or
        /// null with usePosition set when the shape is placed by its pixel bounds.
        /// </summary>
        internal void GetExportAnchor(PSShape shape, int zoomLimit, int lineCap, out CellAnchor anchor, out bool usePosition)
        {
            anchor = null;
            usePosition = true;
            if (shape == null)
            {
                return;
            }
            CellAnchor source = shape.ShapeLocator ?? this.cellAnchors.Find(shape.UniqueIdentifier.ToString());
            if (source != null)
            {
                anchor = source.Clone();
                usePosition = false;
            }
        }

        /// <summary>Takes the charts of the sheet in as shapes (for a save); <see cref="RemoveOutAllCharts"/> takes them out again.</summary>
        internal void AddInAllCharts()
        {
            if (this.sheetView == null || this.sheetView.Charts == null)
            {
                return;
            }
            this.chartsTakenIn = new List<PSShape>();
            foreach (SpreadChart chart in this.sheetView.Charts)
            {
                if (chart != null && !this.ContainedObjects.Contains(chart))
                {
                    this.AddShapeInternal(chart);
                    this.chartsTakenIn.Add(chart);
                }
            }
        }

        /// <summary>Takes out the charts that <see cref="AddInAllCharts"/> took in.</summary>
        internal void RemoveOutAllCharts()
        {
            if (this.chartsTakenIn == null)
            {
                return;
            }
            foreach (PSShape chart in this.chartsTakenIn)
            {
                if (this.ContainedObjects.Contains(chart))
                {
                    this.ContainedObjects.Remove(chart);
                }
            }
            this.chartsTakenIn = null;
        }

        /// <summary>Disposes the shapes and empties the container and its anchors.</summary>
        internal void DisposeShapes()
        {
            List<PSShape> shapes = this.GetShapes();
            this.ContainedObjects.Clear();
            if (this.cellAnchors != null)
            {
                this.cellAnchors.Clear();
            }
            foreach (PSShape shape in shapes)
            {
                shape.Dispose();
            }
        }

        /// <summary>Forgets the cached anchors and pane states of the shapes, so they are computed again.</summary>
        internal void ClearControlID()
        {
            this.ClearShapeRanges();
            this.ClearPaneStates();
        }
    }
}
