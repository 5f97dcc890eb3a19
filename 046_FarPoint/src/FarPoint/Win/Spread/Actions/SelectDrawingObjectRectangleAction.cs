#nullable enable
using System;
using System.Threading;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Charts;
using GrapeCity.Spreadsheet.Drawing;

namespace FarPoint.Win.Spread.Actions
{
	/// <summary>
	/// Specifies selecting the Excel drawing rectangles.
	/// </summary>
	public class SelectDrawingObjectRectangleAction : Action
	{
		private AutoShapeType _autoShapeType;

		internal Shape shape;

		internal bool isActive;

		internal SheetView? originSheetView;

		internal bool isAutoShapeDefault;

		internal bool addToChart;

		internal bool canAddIntoChart;

		EventHandler<SelectDrawingObjectRectangleEventArgs>? SelectDrawingObjectRectangleArgsEventHandler;

		/// <summary>
		/// <para class="conceptual">Initializes a new instance of the SelectDrawingObjectRectangleAction class.</para>
		/// <para class="begin-ignore-translation">Example:&#160;&#160;</para>
		/// </summary>
		/// <param name="shapeType">AutoShape Type</param>
		/// <param name="placement">
		/// Represents the object anchoring behavior and printing behavior of a <see cref="DrawingObject"/>. 
		/// <see cref="Placement"/> is used for a drawing object placed in a drawing layer in a spreadsheet, a comment object, or a chart object.
		/// </param>
		/// <param name="freeSize">ManualSizeFilter</param>
		/// <param name="canAddIntoChart">Whether the shape can be added into a chart.</param>
		public SelectDrawingObjectRectangleAction(AutoShapeType shapeType, Placement placement, bool freeSize, bool canAddIntoChart)
			: base(false)
		{
            this._autoShapeType = shapeType;
            // AutoShapeType.Unknown stands for the default shape. A Rectangle is created in its
            // place, and isAutoShapeDefault records that choice.
            this.shape = WorksheetDrawing.CreateShape(shapeType == AutoShapeType.Unknown ? AutoShapeType.Rectangle : shapeType);
            this.shape.Placement = placement;
            this.FreeSize = freeSize;
			isAutoShapeDefault = shapeType == AutoShapeType.Unknown;
			this.canAddIntoChart = canAddIntoChart;
		}

		/// <summary>
		/// <para class="conceptual">Occurs when the insert process is completed.</para>
		/// <para class="begin-ignore-translation">Example:&#160;&#160;</para>
		/// </summary>
		public event EventHandler<SelectDrawingObjectRectangleEventArgs>? Completed
		{
            // Lock-free add: the combine is retried until no other thread has changed the handler
            // between the read and the CompareExchange.
            add
            {
                var original = this.SelectDrawingObjectRectangleArgsEventHandler;
                EventHandler<SelectDrawingObjectRectangleEventArgs>? exchanged;
                do
                {
                    exchanged = original;
                    EventHandler<SelectDrawingObjectRectangleEventArgs>? newEvent =
                        (EventHandler<SelectDrawingObjectRectangleEventArgs>?)Delegate.Combine(exchanged, value);
                    original = Interlocked.CompareExchange(
                        ref this.SelectDrawingObjectRectangleArgsEventHandler, newEvent, exchanged);
                }
                while (!ReferenceEquals(original, exchanged));
            }
            // Lock-free remove with the same retry loop as add.
            remove
            {
                var original = this.SelectDrawingObjectRectangleArgsEventHandler;
                EventHandler<SelectDrawingObjectRectangleEventArgs>? exchanged;
                do
                {
                    exchanged = original;
                    EventHandler<SelectDrawingObjectRectangleEventArgs>? newEvent =
                        (EventHandler<SelectDrawingObjectRectangleEventArgs>?)Delegate.Remove(exchanged, value);
                    original = Interlocked.CompareExchange(
                        ref this.SelectDrawingObjectRectangleArgsEventHandler, newEvent, exchanged);
                }
                while (!ReferenceEquals(original, exchanged));
            }
		}

        private AnchorPoint _topLeft;

		/// <summary>
		/// <para class="conceptual">Specifies the topLeft anchor point.</para>
		/// <para class="begin-ignore-translation">Example:&#160;&#160;</para>
		/// </summary>
		public AnchorPoint TopLeft
		{
			get
			{
                return this._topLeft;
			}
			private set
			{
				this._topLeft = value;
			}
		}

        private AnchorPoint _bottomRight;

		/// <summary>
		/// <para class="conceptual">Specifies the bottomRight anchor point.</para>
		///  <para class="begin-ignore-translation">Example:&#160;&#160;</para>
		/// </summary>
		public AnchorPoint BottomRight
		{
			get
			{
                return this._bottomRight;
			}
			private set
			{
				this._bottomRight = value;
			}
		}

        private bool _freeSize;

		/// <summary>
		/// <para class="conceptual">Determines whether the shape is freely sized.</para>
		/// <para class="begin-ignore-translation">Example:&#160;&#160;</para>
		/// </summary>
		public bool FreeSize
		{
			get
			{
                return this._freeSize;
			}
			private set
			{
                this._freeSize = value;
			}
		}

		/// <summary>
		/// <para class="conceptual">Gets the shape object.</para>
		/// <para class="begin-ignore-translation">Example:&#160;&#160;</para>
		/// </summary>
		public IShape Shape
		{
            get { return this.shape; }
		}

		/// <summary>
		/// Performs the select drawing rectangle procedure.
		/// </summary>
		/// <param name="sender">The Spread sheet.</param>
		public override void PerformAction(object sender)
		{
			// The rectangle drag starts only when the enhanced shape engine is on. Without it this
			// action does nothing.
			SpreadView view = (SpreadView)sender;
			RalraNo spread = view.Owner;
			if (spread.Features.EnhancedShapeEngine)
			{
				spread.AnnotationHandler.BeginRectangleSelection(this);
			}
		}

		/// <summary>
		/// Fires Completed. Handlers are read from the field again here, so with a concurrent
		/// remove they can still be called once.
		/// </summary>
		internal void RaiseCompleted(SheetView paintSheet, Shape shape, bool cancelled)
		{
			if (SelectDrawingObjectRectangleArgsEventHandler != null)
			{
				SelectDrawingObjectRectangleEventArgs e = new SelectDrawingObjectRectangleEventArgs();
				// This is an assignment, not a comparison: it sets Cancelled and branches on its
				// value. A cancelled drag resets both anchors to the origin and fills in no other
				// field.
				if (e.Cancelled = cancelled)
				{
					TopLeft = BottomRight = AnchorPoint.Origin;
				}
				else
				{
					e.OriginSheetView = this.originSheetView;
					e.SheetView = paintSheet;
					var anchor = shape.StartAnchorPoint;
					// Negative offsets are clamped to 0 and written back to the shape, so the
					// shape and the event report the same top-left.
					anchor.RowOffset = Math.Max(anchor.RowOffset, 0);
					anchor.ColumnOffset = Math.Max(anchor.ColumnOffset, 0);
					TopLeft = e.TopLeft = shape.StartAnchorPoint = anchor;
					BottomRight = e.BottomRight = shape.EndAnchorPoint;
					e.Shape = shape;

					// addToChart assumes the sheet's chart container is a GraphicFrame holding a
					// chart object. If it is not, the cast throws.
					if (this.addToChart)
					{
						var worksheetDrawing = paintSheet.Worksheet.Drawing;
						var chartShape = worksheetDrawing.GetChartContainer();
						e.TargetChart = (IChartObject)((GraphicFrame)chartShape).GraphicObject;
					}
				}
				this.SelectDrawingObjectRectangleArgsEventHandler(this, e);
			}
		}
	}
}
