/*
 * Represents a request to draw a shape rectangle. The constructor creates the shape to be drawn.
 * PerformAction passes the action to the owner's shape renderer only when the EnhancedShapeEngine
 * feature is on. RaiseCompleted reports the outcome to Completed subscribers. On completion, the
 * shape's start anchor is clamped to non-negative offsets and is stored with the end anchor in
 * both the action and the event arguments; on cancellation, only the action's corners are reset to
 * the origin.
 */
namespace FarPoint.Win.Spread.Actions
{
    using FarPoint.Win.Spread;
    using GrapeCity.Spreadsheet.Charts;
    using GrapeCity.Spreadsheet.Drawing;
    using System;
    using System.Threading;

    public class SelectDrawingObjectRectangleAction : FarPoint.Win.Spread.Action
    {
        /// <summary>
        /// Kept exactly as passed, including the value 0xff.
        /// </summary>
        private AutoShapeType shapeType;
        internal GrapeCity.Spreadsheet.Drawing.Shape drawnShape;
        internal bool isPlaced;
        internal SheetView originSheet;
        /// <summary>
        /// True when the constructor received shape type 0xff; in that case the shape is created as
        /// type 5.
        /// </summary>
        internal bool useDefaultShape;
        /// <summary>
        /// When set, RaiseCompleted looks up the sheet's chart container and reports its graphic
        /// object as TargetChart.
        /// </summary>
        internal bool addToChart;
        internal bool canAddIntoChart;
        private EventHandler<SelectDrawingObjectRectangleEventArgs> completed;
        private AnchorPoint topLeft;
        private AnchorPoint bottomRight;
        private bool freeSize;

        public SelectDrawingObjectRectangleAction(AutoShapeType shapeType, Placement placement, bool freeSize, bool canAddIntoChart) : base(false)
        {
            this.shapeType = shapeType;
            // The value 0xff is replaced by shape type 5 when the shape is created, while
            // useDefaultShape records that 0xff was given.
            this.drawnShape = WorksheetDrawing.CreateShape(((int) shapeType == 0xff) ? (AutoShapeType) 5 : shapeType);
            this.drawnShape.Placement = placement;
            this.FreeSize = freeSize;
            this.useDefaultShape = ((int) shapeType) == 0xff;
            this.canAddIntoChart = canAddIntoChart;
        }

        /// <summary>
        /// Add and remove each use a compare-exchange loop. Every attempt combines or removes the
        /// handler on a snapshot and stores the result only if the field still holds that snapshot,
        /// retrying otherwise, so that concurrent subscriptions do not overwrite each other.
        /// </summary>
        public event EventHandler<SelectDrawingObjectRectangleEventArgs> Completed
        {
            add
            {
                EventHandler<SelectDrawingObjectRectangleEventArgs> handler = this.completed;
                while (true)
                {
                    EventHandler<SelectDrawingObjectRectangleEventArgs> original = handler;
                    EventHandler<SelectDrawingObjectRectangleEventArgs> combined = (EventHandler<SelectDrawingObjectRectangleEventArgs>) Delegate.Combine(original, value);
                    handler = Interlocked.CompareExchange<EventHandler<SelectDrawingObjectRectangleEventArgs>>(ref this.completed, combined, original);
                    if (ReferenceEquals(handler, original))
                    {
                        return;
                    }
                }
            }
            remove
            {
                EventHandler<SelectDrawingObjectRectangleEventArgs> handler = this.completed;
                while (true)
                {
                    EventHandler<SelectDrawingObjectRectangleEventArgs> source = handler;
                    EventHandler<SelectDrawingObjectRectangleEventArgs> remaining = (EventHandler<SelectDrawingObjectRectangleEventArgs>) Delegate.Remove(source, value);
                    handler = Interlocked.CompareExchange<EventHandler<SelectDrawingObjectRectangleEventArgs>>(ref this.completed, remaining, source);
                    if (ReferenceEquals(handler, source))
                    {
                        return;
                    }
                }
            }
        }

        public AnchorPoint TopLeft
        {
            get
            {
                return this.topLeft;
            }
            private set
            {
                this.topLeft = value;
            }
        }

        public AnchorPoint BottomRight
        {
            get
            {
                return this.bottomRight;
            }
            private set
            {
                this.bottomRight = value;
            }
        }

        public bool FreeSize
        {
            get
            {
                return this.freeSize;
            }
            private set
            {
                this.freeSize = value;
            }
        }

        public IShape Shape
        {
            get
            {
                return this.drawnShape;
            }
        }
        
        /// <summary>
        /// Does nothing unless the owner's EnhancedShapeEngine feature is on.
        /// </summary>
        public override void PerformAction(object sender)
        {
            SpreadView view = (SpreadView) sender;
            RalraNo owner = view.Owner;
            if (owner.Features.EnhancedShapeEngine)
            {
                owner._shapeRenderer.m_d(this);
            }
        }

        /// <summary>
        /// Builds event arguments only when there are subscribers; with none, TopLeft and
        /// BottomRight are not updated, even on cancellation.
        /// </summary>
        internal void RaiseCompleted(SheetView sheetView, GrapeCity.Spreadsheet.Drawing.Shape shape, bool cancelled)
        {
            if (this.completed != null)
            {
                SelectDrawingObjectRectangleEventArgs e = new SelectDrawingObjectRectangleEventArgs();
                // The assignment sets Cancelled and also decides the branch.
                if (e.Cancelled = cancelled)
                {
                    this.TopLeft = this.BottomRight = AnchorPoint.Origin;
                }
                else
                {
                    e.OriginSheetView = this.originSheet;
                    e.SheetView = sheetView;
                    AnchorPoint startAnchorPoint = shape.StartAnchorPoint;
                    // Negative offsets are clamped to 0: a start anchor with RowOffset -3.5 and
                    // ColumnOffset 2 becomes 0 and 2. The clamped anchor is also written back to
                    // the shape.
                    startAnchorPoint.RowOffset = Math.Max(startAnchorPoint.RowOffset, 0.0);
                    startAnchorPoint.ColumnOffset = Math.Max(startAnchorPoint.ColumnOffset, 0.0);
                    this.TopLeft = e.TopLeft = shape.StartAnchorPoint = startAnchorPoint;
                    this.BottomRight = e.BottomRight = shape.EndAnchorPoint;
                    e.Shape = shape;
                    if (this.addToChart)
                    {
                        WorksheetDrawing drawing = ((GrapeCity.Spreadsheet.Worksheet) sheetView.Worksheet).Drawing;
                        GrapeCity.Spreadsheet.Drawing.Shape container = drawing.GetChartContainer();
                        // Requires the sheet's chart container to be a GraphicFrame that holds an
                        // IChartObject; otherwise the casts throw InvalidCastException.
                        e.TargetChart = (IChartObject)((GraphicFrame)container).GraphicObject;
                    }
                }
                this.completed(this, e);
            }
        }
    }
}
