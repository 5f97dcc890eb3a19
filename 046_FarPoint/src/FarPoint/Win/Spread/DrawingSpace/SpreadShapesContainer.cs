/*
 * Keeps the shapes and charts of one sheet placed over its cells. Each shape has a cell anchor,
 * stored in cellAnchors under the text of its UniqueIdentifier, and may also carry a ShapeLocator
 * range built from that anchor. The range builders clone an anchor and move pixel offsets that
 * overflow the last visible row or column onto index RowCount (or ColumnCount), or onto RowCount +
 * 1 (ColumnCount + 1) when that row or column is the last scrollable one before a trailing frozen
 * area. The refresh and move methods then shift or rebuild these ranges, turn them into pixel
 * bounds, set visibility and refresh charts, and PaintShapes draws the result at the current
 * scroll position and zoom. SheetView must be set first, because most of these methods read
 * sheetView without checking it for null.
 */
namespace FarPoint.Win.Spread.DrawingSpace
{
	using FarPoint.Win;
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.ComponentModel.Design;
	using System.Diagnostics.CodeAnalysis;
	using System.Drawing;
	using System.Drawing.Design;
	using System.Drawing.Drawing2D;
	using System.Drawing.Imaging;
	using System.Linq;
	using System.Reflection;
	using System.Runtime.InteropServices;
	using System.Runtime.Serialization;
	using System.Windows.Forms;
	using System.Windows.Forms.Design;

	/// <summary>
	/// This class is generally used with <see cref="P:FarPoint.Win.Spread.SheetView.Shapes" />
	/// property. Users cannot access the constructor as it is instantiated
	/// within the spread control. Returns the container of collection of shape objects, which contains information about all shapes applied to the sheet. Use <see cref="P:FarPoint.Win.Spread.DrawingSpace.SpreadShapesContainer.Count" /> property to access count of shapes applied to the sheet.
	/// </summary>
	[Serializable()]
	public partial class SpreadShapesContainer : PSContainer, ISerializable, IDeserializationCallback, IPdfSupportPSObject
	{
		/// <summary>
		/// Backing delegate for ShapeChanged. The event accessors replace it atomically instead of
		/// locking.
		/// </summary>
		private StateChangedHandler shapeChanged;
		private int cachedRowShift;
		private int cachedColumnShift;
		private SheetView sheetView;
		/// <summary>
		/// Anchors of the contained shapes, keyed by the text of each shape's UniqueIdentifier;
		/// this field is skipped by serialization.
		/// </summary>
		[field: NonSerialized()]
		private CellAnchorStore cellAnchors;
		[field: NonSerialized()]
		private int cachedTopRow;
		[field: NonSerialized()]
		private int cachedLeftColumn;
		[field: NonSerialized()]
		private int cachedBottomRow;
		[field: NonSerialized()]
		private int cachedRightColumn;
		[field: NonSerialized()]
		private int cachedLeftPixels;
		[field: NonSerialized()]
		private int cachedTopPixels;
		[field: NonSerialized()]
		private int horizontalRemainder;
		[field: NonSerialized()]
		private int printVerticalOffset;
		[field: NonSerialized()]
		private int cachedLeftOffset;
		[field: NonSerialized()]
		private int cachedTopOffset;
		internal FarPoint.Win.Spread.Chart.ChartShape.ChartBoundingShape chartBounds;
		internal CameraBinder cameraBinder;
		/// <summary>
		/// Row and column span cache that PaintShapes uses to turn TopRow and LeftColumn into
		/// pixels. The SheetView setter registers it as a child of exactly one sheet's
		/// CachedLinearRangeAxisManager.
		/// </summary>
		private LinearRangeAxisCache axisSizeCache;
		internal bool HasChanges;
		private SpreadView spreadView;
		private ImageCodecInfo jpegEncoder;
		private int viewportWidth;
		private PSObject captureTarget;
		private int mouseColumnPane;
		private int mouseRowPane;
		private ObjectChangedEventHandler shapeRemovedHandlers;
		private ObjectChangedEventHandler shapeAddedDelegate;
		private ObjectChangedEventHandler internalShapeChangedDelegate;

		/// <summary>Event that occurs when shapes are changed.</summary>
		[SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes")]
		internal event StateChangedHandler ShapeChanged
		{
			[SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes")]
			add
			{
				// Lock-free add: combine the handler with the current value, then publish it only
				// if no other thread changed the field in between. Otherwise retry with the value
				// that thread stored.
				StateChangedHandler handler2;
				StateChangedHandler current = shapeChanged;
				do
				{
					handler2 = current;
					StateChangedHandler handler3 = (StateChangedHandler)Delegate.Combine(handler2, value);
					current = System.Threading.Interlocked.CompareExchange<StateChangedHandler>(ref shapeChanged, handler3, handler2);
				}
				while ((object)current != (object)handler2);
			}
			[SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes")]
			remove
			{
				// Same compare-and-swap retry loop as add, using Delegate.Remove; removing a
				// handler that is not present leaves the list unchanged.
				StateChangedHandler handler2;
				StateChangedHandler current = shapeChanged;
				do
				{
					handler2 = current;
					StateChangedHandler handler3 = (StateChangedHandler)Delegate.Remove(handler2, value);
					current = System.Threading.Interlocked.CompareExchange<StateChangedHandler>(ref shapeChanged, handler3, handler2);
				}
				while ((object)current != (object)handler2);
			}
		}

		/// <summary>Gets or sets the sheet view that owns the object.</summary>
		/// <value>The sheet view that owns the object.</value>
		internal SheetView SheetView
		{
			get
			{
				return sheetView;
			}
			set
			{
				// The axis cache is created on first assignment with the current ZoomFactor.
				// Afterwards it is moved from the old sheet's manager to the new one, so it is
				// never registered twice.
				if (axisSizeCache == null)
				{
					axisSizeCache = new LinearRangeAxisCache(value, true, ZoomFactor);

					if (value != null)
					{
						value.CachedLinearRangeAxisManager.AddChild(axisSizeCache);
					}
				}
				else if (axisSizeCache.Sheet != value)
				{
					if (axisSizeCache.Sheet != null)
					{
						axisSizeCache.Sheet.CachedLinearRangeAxisManager.RemoveChild(axisSizeCache);
					}

					axisSizeCache.Sheet = value;
					if (value != null)
					{
						value.CachedLinearRangeAxisManager.AddChild(axisSizeCache);
					}
				}

				// Everything below runs only when the sheet really changes, so assigning the same
				// sheet again does not resubscribe or rebuild the chart list.
				if (sheetView != value)
				{
					// Unsubscribe while sheetView still refers to the old sheet, then subscribe on
					// the new one.
					UnsubscribeSheetViewChanges();
					sheetView = value;
					SubscribeSheetViewChanges();

					RalraNo container = value == null ? null : value.GetFirstOwnerSpread();

					if (value != null)
					{
						bool blnUndoInProgress = false;
						// The undo state is read only in design mode. The UndoEngine type is
						// resolved by name and UndoInProgress is read through reflection; if the
						// type, the service or the property cannot be found, the flag stays false.
						if (sheetView.filterBarStyleLocked && sheetView.DesignMode)
						{

							// Get the UndoEngine service if this site supports designing.This can not be stored off and used between changes, as changing the UndoEngine in VS is allowed.
							Type typeDesign = Type.GetType("System.ComponentModel.Design.UndoEngine, System.Design, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a");
							if (typeDesign != null)
							{
								object designService = ((IServiceProvider)sheetView.Site).GetService(typeDesign);
								if (designService != null)
								{
									PropertyInfo prop = typeDesign.GetProperty("UndoInProgress");
									if (prop != null)
									{
										// If a designer service was successfully found and it has the
										// undo / redo functionality.
										blnUndoInProgress = (bool)prop.GetValue(designService, null);
									}
								}
							}
						}

						// During a designer undo, the sheet's chart list is reconciled by name
						// instead of being rebuilt.
						if (blnUndoInProgress)
						{
							for (int i = 0, count = ContainedObjects.Count; i < count; i++)
							{
								object obj = ContainedObjects[i];
								if (obj is FarPoint.Win.Spread.Chart.SpreadChart)
								{
									FarPoint.Win.Spread.Chart.SpreadChart chart = (FarPoint.Win.Spread.Chart.SpreadChart)obj;

									// A chart without a Site is replaced in ContainedObjects by
									// the sheet's chart of the same name, and the old instance is
									// disposed. A sited chart instead displaces the sheet's chart
									// of that name. In both cases the chart ends up in the sheet's
									// list exactly once.
									if (chart.Site == null)
									{
										FarPoint.Win.Spread.Chart.SpreadChart chart2 = value.Charts[chart.Name];
										if (chart2 != null)
										{
											ContainedObjects.ReplaceAt(i, chart2);
											chart.Dispose();
											chart = chart2;
										}
										if (!value.Charts.Contains(chart))
										{
											value.Charts.AddInternal(chart);
										}
									}
									else
									{
										FarPoint.Win.Spread.Chart.SpreadChart chart3 = value.Charts[chart.Name];
										if (chart3 != null)
										{
											value.Charts.RemoveInternal(chart3);
										}
										if (!value.Charts.Contains(chart))
										{
											value.Charts.AddInternal(chart);
										}
									}

									if (container != null)
									{
										chart.FindSheetViewForFormula(container);
									}
								}
							}
						}
						else
						{
							// Outside undo, the sheet's chart list is cleared and refilled from
							// the contained charts in container order.
							value.Charts.ClearInternal();
							foreach (object item in ContainedObjects)
							{
								if (item is FarPoint.Win.Spread.Chart.SpreadChart)
								{
									FarPoint.Win.Spread.Chart.SpreadChart chart4 = (FarPoint.Win.Spread.Chart.SpreadChart)item;
									value.Charts.AddInternal(chart4);
									if (container != null)
									{
										chart4.FindSheetViewForFormula(container);
									}
								}

								if (item is PSShape)
								{
									PSShape shape = item as PSShape;
									if (shape.ShapeLocator != null)
									{
										// A locator pointing at RowCount + 1 or ColumnCount + 1 is
										// meaningful only when trailing frozen rows or columns
										// exist (ComputeShapeRange maps it only then). Without
										// them the locator is dropped, so it is rebuilt from the
										// anchor later.
										if (((shape.ShapeLocator.StartRow == value.RowCount + 1) && value.FrozenTrailingRowCount == 0) || ((shape.ShapeLocator.StartColumn == value.ColumnCount + 1) && value.FrozenTrailingColumnCount == 0))
										{
											shape.ShapeLocator = null;
										}
									}
								}
							}
						}
					}
					// The camera binder follows the container to the new sheet, including null.
					if (cameraBinder != null)
					{
						cameraBinder.SheetView = value;
					}
				}
			}
		}

		/// <summary>
		/// Draws every anchored shape found in the viewport. Graphics state and the axis cache zoom
		/// are saved and restored around the drawing, so callers get back the same transform and
		/// zoom.
		/// </summary>
		internal void PaintShapes(Graphics g, Rectangle clipRect, float zoom)
		{
			RalraNo ralraNo = Parent as RalraNo;
			bool rightToLeft = false;
			if (ralraNo != null && ralraNo.RightToLeft == RightToLeft.Yes)
			{
				rightToLeft = true;
			}
			GraphicsState gs = g.Save();
			LinearRangeAxisCache axisCache = axisSizeCache;
			float previousZoom;
			previousZoom = axisCache.ZoomFactor;
			// The cache zoom is switched temporarily so that the spans below are measured at the
			// paint zoom. Example: LeftColumn 3 with 64-pixel columns at zoom 1 gives x = 192, and
			// the origin shifts 192 pixels left.
			axisCache.ZoomFactor = zoom;
			int x;
			x = ((LeftColumn <= 0) ? 0 : axisCache.GetZoomedColumnSpan(0, LeftColumn));
			int y;
			y = ((TopRow <= 0) ? 0 : axisCache.GetZoomedRowSpan(0, TopRow));
			// In right-to-left layout the horizontal shift is reversed; PaintShape then mirrors
			// each shape inside the clip width.
			if (rightToLeft)
			{
				g.TranslateTransform(x, -y);
			}
			else
			{
				g.TranslateTransform(-x, -y);
			}

			// Scaling is applied after the translation, so shape coordinates stay unzoomed while
			// the scroll offset is already in zoomed pixels.
			if (zoom != 1f)
			{
				g.ScaleTransform(zoom, zoom);
			}

			FarPoint.Win.Spread.Chart.ChartShape.ChartBoundingShape chartBounding = null;
			foreach (CellAnchor item in cellAnchors)
			{
				PSObject shape;
				shape = FindShapeInViewport(item);
				// A chart bounding shape is held back and painted after all the others, so it lies
				// on top. If several are found, only the last one is painted.
				if (shape is FarPoint.Win.Spread.Chart.ChartShape.ChartBoundingShape)
				{
					chartBounding = (FarPoint.Win.Spread.Chart.ChartShape.ChartBoundingShape)shape;
				}
				else if (shape != null)
				{
					PaintShape(g, clipRect, zoom, shape, rightToLeft);
				}
			}

			if (chartBounding != null)
			{
				PaintShape(g, clipRect, zoom, (PSObject)chartBounding, rightToLeft);
			}

			axisCache.ZoomFactor = previousZoom;
			g.Restore(gs);
		}

		/// <summary>
		/// Paints one shape, skipping invisible ones and empty rectangles. Line shapes are exempt
		/// from the size check because a horizontal or vertical line has zero height or width.
		/// </summary>
		private void PaintShape(Graphics g, Rectangle clipRect, float zoom, PSObject shape, bool rightToLeft)
		{
			Rectangle rectangle;
			rectangle = shape.Rectangle;
			if (!shape.Visible)
			{
				return;
			}

			if (!(shape is LineShape) && !(shape is LineShape2) && (rectangle.Width == 0 || rectangle.Height == 0))
			{
				return;
			}

			// Mirror offset for right-to-left. Example: clip width 500, zoom 1, Left 100, Width 50
			// gives offset 300, so the shape is drawn at 400 to 450 instead of 100 to 150. The
			// same translation is undone afterwards.
			float offset = (float)(clipRect.Width / zoom - (shape.Width + 2 * shape.Left));
			if (rightToLeft)
			{
				g.TranslateTransform(offset, 0f);
			}

			shape.OnPaintBackground(g, shape.Rectangle);
			shape.OnPaint(g, shape.Rectangle);
			if (rightToLeft)
			{
				g.TranslateTransform(0f - offset, 0f);
			}
		}

		/// <summary>
		/// Produces the cell range used to position a DynamicMove shape and tells whether that
		/// range lies in the scrollable area. Shapes that are null or not DynamicMove get a null
		/// range with inScrollableRange true. The range is a clone of ShapeLocator, or one built
		/// from the anchor, so the stored locator is not modified.
		/// </summary>
		internal void ComputeShapeRange(PSShape shape, int columnSize, int rowSize, out CellAnchor range, [MarshalAs(UnmanagedType.U1)] out bool inScrollableRange)
		{
			inScrollableRange = true;
			range = null;
			if (shape == null || !shape.DynamicMove)
			{
				return;
			}

			if (shape.ShapeLocator == null)
			{
				if (!shape.DynamicMove)
				{
					range = null;
				}
				else
				{
					// Without a locator the range comes from the anchor; if no anchor is stored
					// under the shape's key, the range stays null.
					CellAnchor anchor = cellAnchors.Find(shape.UniqueIdentifier.ToString());
					if (anchor == null)
					{
						return;
					}

					range = GetShapeRange(shape, anchor, -1, -1, false);
				}
			}
			else
			{
				range = shape.ShapeLocator.Clone();
			}

			if (range == null)
			{
				return;
			}

			// The trailing frozen index RowCount + 1 is turned back into the first frozen trailing
			// row. When the shape also ends on that row, the frozen trailing height is added to
			// RowSpanExtra.
			bool frozenRow = sheetView.FrozenTrailingRowCount > 0;
			int rowCount = sheetView.RowCount;
			if (frozenRow)
			{
				int firstFrozenRow = rowCount - sheetView.FrozenTrailingRowCount;
				if (range.StartRow == rowCount + 1)
				{
					range.StartRow = firstFrozenRow;
					if (range.EndRow == firstFrozenRow)
					{
						range.RowSpanExtra += GetFrozenTrailingHeight();
					}
				}

				if (range.EndRow == rowCount + 1)
				{
					range.EndRow = firstFrozenRow;
				}
			}

			// The same mapping is applied to columns, using ColumnCount + 1 and the frozen
			// trailing width.
			int columnCount = sheetView.ColumnCount;
			bool frozenColumn = sheetView.FrozenTrailingColumnCount > 0;
			if (frozenColumn)
			{
				int firstFrozenColumn = columnCount - sheetView.FrozenTrailingColumnCount;
				if (range.StartColumn == columnCount + 1)
				{
					range.StartColumn = firstFrozenColumn;
					if (range.EndColumn == firstFrozenColumn)
					{
						range.ColumnSpanExtra += GetFrozenTrailingWidth();
					}
				}

				if (range.EndColumn == columnCount + 1)
				{
					range.EndColumn = firstFrozenColumn;
				}
			}

			// Start offsets (Order for rows, Index for columns) that run past the end of the sheet
			// are carried into later indexes using the supplied row and column sizes. End offsets
			// are carried only for dynamically sized shapes.
			inScrollableRange = IsInScrollableRange(shape, range);
			int offset = range.Order;
			int index = range.StartRow;
			CarryOverSpan(ref index, ref offset, rowSize, rowCount);
			range.Order = offset;
			range.StartRow = index;
			offset = range.Index;
			index = range.StartColumn;
			CarryOverSpan(ref index, ref offset, columnSize, columnCount);
			range.Index = offset;
			range.StartColumn = index;
			if (IsDynamicSizeShape(shape))
			{
				offset = range.RowSpanExtra;
				index = range.EndRow;
				CarryOverSpan(ref index, ref offset, rowSize, rowCount);
				range.RowSpanExtra = offset;
				range.EndRow = index;
				offset = range.ColumnSpanExtra;
				index = range.EndColumn;
				CarryOverSpan(ref index, ref offset, columnSize, columnCount);
				range.ColumnSpanExtra = offset;
				range.EndColumn = index;
			}
		}

		/// <summary>
		/// Carries whole multiples of size from offset into index, but only when index has reached
		/// limit. Example: index 10, limit 10, offset 50, size 20 gives index 12 and offset 10. An
		/// index below limit is left unchanged.
		/// </summary>
		private void CarryOverSpan(ref int index, ref int offset, int size, int limit)
		{
			if (index < limit)
			{
				return;
			}

			while (offset >= size)
			{
				index++;
				offset -= size;
			}
		}

		/// <summary>
		/// Applies pixel bounds to a shape, optionally setting its visibility without notification
		/// first. For charts with refreshChart set, it also invalidates the chart.
		/// </summary>
		private void ApplyShapeBounds(PSShape shape, Rectangle bounds, bool visible, bool updateVisibility, bool refreshChart)
		{
			Rectangle previousBounds;
			previousBounds = default(Rectangle);
			if (refreshChart && shape is FarPoint.Win.Spread.Chart.SpreadChart)
			{
				previousBounds = shape.Rectangle;
			}

			if (updateVisibility)
			{
				SetShapeVisibility(shape, visible);
			}

			shape.SetBoundsSafely(bounds.X, bounds.Y, bounds.Width, bounds.Height);
			if (refreshChart && shape is FarPoint.Win.Spread.Chart.SpreadChart)
			{
				// suppressUpdates is cleared just for the invalidation so that it takes effect,
				// and the finally block restores it even if InvalidateChart throws.
				bool previousSuppress = shape.suppressUpdates;
				shape.suppressUpdates = false;
				try
				{
					((FarPoint.Win.Spread.Chart.SpreadChart)shape).InvalidateChart(false);
				}
				finally
				{
					shape.suppressUpdates = previousSuppress;
				}

				// When the new bounds equal the old ones, the shapes collection is updated here
				// directly.
				if (object.Equals(bounds, previousBounds))
				{
					UpdateShapesCollection(shape);
				}
			}
		}


		/// <summary>
		/// Repositions shapes after the rows (isRow) or columns in start to start + count - 1
		/// change. With useAnchorBounds, hidden shapes in the scrollable area take their bounds
		/// from their cell range. Container updates are suppressed during the loop and restored
		/// before the parent is invalidated.
		/// </summary>
		internal void RefreshShapesInRange(int start, int count, [MarshalAs(UnmanagedType.U1)] bool useAnchorBounds, [MarshalAs(UnmanagedType.U1)] bool isRow, int[] indexes = null)
		{
			if (ContainedObjects.Count == 0)
			{
				return;
			}

			bool previousSuppress = suppressUpdates;
			suppressUpdates = true;
			int end = start + count - 1;
			foreach (PSShape containedObject in ContainedObjects)
			{
				CellAnchor anchor = cellAnchors.Find(containedObject.UniqueIdentifier.ToString());
				CellAnchor range = containedObject.ShapeLocator;
				// afterStart is true when the shape's anchor ends at or after the first changed
				// index. It decides both the lock test and the frozen-overlap check below.
				bool afterStart = (isRow ? anchor.EndRow : anchor.EndColumn) >= start;

				if (IsShapeMovementLocked(containedObject, afterStart))
				{
					if (!afterStart)
					{
						// A locked shape that ends before the changed range is still updated if it
						// reaches into the trailing frozen area. That is the case when it ends on
						// the last scrollable index with more extra than that row or column's
						// size, or ends past that index while starting at or before the end of the
						// range.
						if ((isRow ? sheetView.FrozenTrailingRowCount : sheetView.FrozenTrailingColumnCount) > 0 && (containedObject.IsLockObject || !containedObject.canChangeVisibleProperty || !containedObject.DynamicMove))
						{
							int lastScrollable = (isRow ? (sheetView.FirstFrozenTrailingRowIndex - 1) : (sheetView.FirstFrozenTrailingColumnIndex - 1));
							bool overlapsFrozen = false;
							if (isRow)
							{
								overlapsFrozen = ((anchor.EndRow == lastScrollable && anchor.RowSpanExtra > sheetView.GetRowHeight(lastScrollable)) || (anchor.EndRow > lastScrollable && anchor.StartRow <= start + count - 1));
							}
							else
							{
								overlapsFrozen = ((anchor.EndColumn == lastScrollable && anchor.ColumnSpanExtra > sheetView.GetColumnWidth(lastScrollable)) || (anchor.EndColumn > lastScrollable && anchor.StartColumn <= start + count - 1));
							}

							if (overlapsFrozen)
							{
								UpdateShapesCollection(containedObject);
							}
						}
					}

					continue;
				}

				bool previousShapeSuppress = containedObject.suppressUpdates;
				containedObject.suppressUpdates = true;
				// An existing locator is used as it is; otherwise a range is derived from the
				// anchor against the changed block. It is stored as the locator only in the two
				// branches that position the shape.
				range = ((range == null) ? CreateAdjustedRange(containedObject, anchor, start, end, isRow, useAnchorBounds) : range);
				bool inRange = IsAnchorInRange(range, start, end, isRow, containedObject.DynamicMove, IsDynamicSizeShape(containedObject));
				Rectangle rectangle = Rectangle.Empty;
				// Shapes touched by the range get new bounds, and their visibility follows whether
				// the range is scrollable.
				if (inRange)
				{
					bool scrollable = IsInScrollableRange(containedObject, range);
					if (containedObject.ShapeLocator == null)
					{
						containedObject.ShapeLocator = range;
					}

					if (useAnchorBounds)
					{
						if (scrollable && !containedObject.Visible)
						{
							rectangle = GetBoundsForCell(containedObject, range);
						}
						else
						{
							rectangle = GetShapeBounds(containedObject, isRow);
						}

						ApplyShapeBounds(containedObject, rectangle, scrollable, true, true);
					}
					else
					{
						rectangle = GetShapeBounds(containedObject, isRow);
						ApplyShapeBounds(containedObject, rectangle, scrollable, true, true);
					}
				}
				else if (containedObject.DynamicMove && (isRow ? (range.StartRow > end) : (range.StartColumn > end)))
				{
					if (containedObject.ShapeLocator == null)
					{
						containedObject.ShapeLocator = range;
					}

					if (useAnchorBounds)
					{
						if (!containedObject.Visible)
						{
							rectangle = GetBoundsForCell(containedObject, range);
						}
						else
						{
							rectangle = GetShapeBounds(containedObject, isRow);
						}
					}
					else
					{
						rectangle = GetShapeBounds(containedObject, isRow);
					}

					ApplyShapeBounds(containedObject, rectangle, true, false, true);
				}
				else
				{
					UpdateShapesCollection(containedObject);
				}

				containedObject.suppressUpdates = previousShapeSuppress;
			}

			suppressUpdates = previousSuppress;
			if (Parent != null)
			{
				// Cached pane states are cleared only when trailing frozen rows or columns exist,
				// before the parent repaints.
				if (sheetView.FrozenTrailingColumnCount > 0 || sheetView.FrozenTrailingRowCount > 0)
				{
					ClearPaneStates();
				}

				Parent.Invalidate();
			}
		}


		/// <summary>
		/// Changes visibility without notification, and only when it actually differs, so repeated
		/// calls do nothing.
		/// </summary>
		private void SetShapeVisibility(PSShape shape, bool visible)
		{
			if (!visible && shape.Visible)
			{
				shape.SetVisibleSilently(false);
			}
			else if (visible && !shape.Visible)
			{
				shape.SetVisibleSilently(true);
			}
		}

		/// <summary>
		/// Clones the anchor and moves its edges past the last visible row or column when their
		/// offsets overflow. lastSize is the current size of the range's last row or column and is
		/// used only when anchor bounds are not requested.
		/// </summary>
		private CellAnchor CreateAdjustedRange(PSShape shape, CellAnchor anchor, int start, int end, bool isRow, bool useAnchorBounds)
		{
			CellAnchor range = null;
			// A hidden shape without a locator has its bounds refreshed first. Shapes for which
			// IsSizingIgnoredCamera is true are excluded.
			if (shape != null && !shape.Visible && shape.ShapeLocator == null && !IsSizingIgnoredCamera(shape))
			{
				RefreshShapeBounds(shape, null, true);
			}

			range = anchor.Clone();
			int lastSize = 0;
			if (!useAnchorBounds)
			{
				lastSize = (isRow ? GetRowHeightWithChildren(end) : GetColumnSizeFromView(end));
			}

			AdjustRowBounds(range, true, lastSize, start, end, isRow, useAnchorBounds);
			AdjustColumnBounds(range, true, lastSize, start, end, isRow, useAnchorBounds);
			// End edges are adjusted only for DynamicSize shapes; fixed-size shapes keep the
			// anchor's end.
			if (shape.DynamicSize)
			{
				AdjustRowBounds(range, false, lastSize, start, end, isRow, useAnchorBounds);
				AdjustColumnBounds(range, false, lastSize, start, end, isRow, useAnchorBounds);
			}

			return range;
		}

		/// <summary>
		/// Adjusts one row edge of range: start (StartRow/Order) or end (EndRow/RowSpanExtra). When
		/// the offset is larger than the row it sits on, the edge moves to RowCount + 1 (last
		/// scrollable row with trailing frozen rows) or to RowCount (last visible row), minus that
		/// row's size.
		/// </summary>
		private void AdjustRowBounds(CellAnchor range, [MarshalAs(UnmanagedType.U1)] bool isStart, int lastSize, int start, int end, [MarshalAs(UnmanagedType.U1)] bool isRow, [MarshalAs(UnmanagedType.U1)] bool useAnchorBounds)
		{
			int size = 0;
			bool frozenTrailing = sheetView.FrozenTrailingRowCount > 0;
			int row = (isStart ? range.StartRow : range.EndRow);
			int offset = (isStart ? range.Order : range.RowSpanExtra);
			bool outside = useAnchorBounds || start > row || end <= row;
			if (frozenTrailing && IsRowScrollable(row))
			{
				// Rows inside the changed block of a row operation are measured with their
				// children; all others use GetRowOffset.
				size = (isRow && start <= row && end >= row) ? GetRowHeightWithChildren(row) : GetRowOffset(row);
				if (size < offset)
				{
					// The offset is kept whole only when anchor bounds are used for a row
					// operation and the row lies in start to end - 1.
					if (!(useAnchorBounds && isRow) || start > row || end <= row)
					{
						offset -= size;
					}

					row = sheetView.RowCount + 1;
				}
			}
			else if (outside || !isRow)
			{
				if (IsRowVisible(row))
				{
					// Example: RowCount 100, last visible row 99 with size 20, start Order 25. The
					// edge becomes row 100 with Order 5. A start offset exactly equal to the size
					// also moves; an end offset does not.
					size = ((isRow && end == row) ? lastSize : GetRowOffset(row));
					if (size < offset || (isStart && size == offset))
					{
						row = sheetView.RowCount;
						offset -= size;
					}
				}
			}

			if (isStart)
			{
				range.StartRow = row;
				range.Order = offset;
			}
			else
			{
				range.EndRow = row;
				range.RowSpanExtra = offset;
			}
		}

		/// <summary>
		/// Column counterpart of AdjustRowBounds: it uses StartColumn/Index or
		/// EndColumn/ColumnSpanExtra, ColumnCount and ColumnCount + 1, and column widths.
		/// </summary>
		private void AdjustColumnBounds(CellAnchor range, [MarshalAs(UnmanagedType.U1)] bool isStart, int lastSize, int start, int end, [MarshalAs(UnmanagedType.U1)] bool isRow, [MarshalAs(UnmanagedType.U1)] bool useAnchorBounds)
		{
			int size = 0;
			bool frozenTrailing = sheetView.FrozenTrailingColumnCount > 0;
			int column = (isStart ? range.StartColumn : range.EndColumn);
			int offset = (isStart ? range.Index : range.ColumnSpanExtra);
			bool outside = useAnchorBounds || start > column || end <= column;
			if (frozenTrailing && IsColumnScrollable(column))
			{
				// Columns inside the changed block of a column operation use the width from the
				// view; all others use the sheet's column width.
				size = (!isRow && start <= column && end >= column) ? GetColumnSizeFromView(column) : sheetView.GetColumnWidth(column);
				if (size < offset)
				{
					if (!useAnchorBounds || isRow || start > column || end <= column)
					{
						offset -= size;
					}

					column = sheetView.ColumnCount + 1;
				}
			}
			else if ((outside || isRow) && IsColumnVisible(column))
			{
				size = ((!isRow && end == column) ? lastSize : sheetView.GetColumnWidth(column));
				if (size < offset || (isStart && size == offset))
				{
					column = sheetView.ColumnCount;
					offset -= size;
				}
			}

			if (isStart)
			{
				range.StartColumn = column;
				range.Index = offset;
			}
			else
			{
				range.EndColumn = column;
				range.ColumnSpanExtra = offset;
			}
		}

		/// <summary>
		/// Collects shapes whose range reaches the trailing frozen rows or columns, including the
		/// RowCount + 1 and ColumnCount + 1 indexes. With no frozen trailing columns, the first
		/// frozen index equals ColumnCount, so only ranges at or beyond it qualify.
		/// </summary>
		internal List<PSShape> GetShapesInTrailingFrozen()
		{
			List<PSShape> list = new List<PSShape>();
			int firstFrozenColumn = sheetView.ColumnCount - sheetView.FrozenTrailingColumnCount;
			int firstFrozenRow = sheetView.RowCount - sheetView.FrozenTrailingRowCount;
			for (int i = 0; i < ContainedObjects.Count; i++)
			{
				PSShape shape = (PSShape)ContainedObjects[i];
				CellAnchor range = shape.ShapeLocator;
				if (range == null)
				{
					CellAnchor anchor = cellAnchors.Find(shape.UniqueIdentifier.ToString());
					range = GetShapeRange(shape, anchor, -1, -1, true);
				}

				if (range.StartColumn >= firstFrozenColumn || range.EndColumn >= firstFrozenColumn || range.StartRow >= firstFrozenRow || range.EndRow >= firstFrozenRow)
				{
					// The computed range is stored as the locator only for DynamicMove shapes.
					// Other shapes are returned without caching.
					if (shape.DynamicMove)
					{
						shape.ShapeLocator = range;
					}

					list.Add(shape);
				}
			}

			return list;
		}

		/// <summary>
		/// Gives every DynamicMove shape without a locator one built from its anchor; existing
		/// locators are left untouched.
		/// </summary>
		internal void EnsureShapeRanges()
		{
			for (int i = 0; i < ContainedObjects.Count; i++)
			{
				PSShape shape = (PSShape)ContainedObjects[i];
				if (shape.DynamicMove && shape.ShapeLocator == null)
				{
					CellAnchor anchor = cellAnchors.Find(shape.UniqueIdentifier.ToString());
					shape.ShapeLocator = GetShapeRange(shape, anchor, -1, -1, true);
				}
			}
		}

		/// <summary>
		/// Builds missing ranges for unlocked shapes, keeping only those that end at or beyond
		/// index. The index is first clamped to the first trailing frozen row or column. Shapes
		/// that already have a locator are not changed.
		/// </summary>
		internal void UpdateShapeRangesAt(int index, [MarshalAs(UnmanagedType.U1)] bool row)
		{
			if (sheetView == null)
			{
				return;
			}

			int limit = index;
			if (row && sheetView.HasFrozenTrailingRow)
			{
				limit = Math.Min(index, sheetView.FirstFrozenTrailingRowIndex);
			}
			else if (!row && sheetView.HasFrozenTrailingColumn)
			{
				limit = Math.Min(index, sheetView.FirstFrozenTrailingColumnIndex);
			}

			for (int i = 0; i < ContainedObjects.Count; i++)
			{
				PSShape shape = (PSShape)ContainedObjects[i];
				if (IsShapeMovementLocked(shape, false))
				{
					continue;
				}

				CellAnchor range = shape.ShapeLocator;
				bool created = false;
				if (range == null)
				{
					created = true;
					range = CreateShapeRange(shape, cellAnchors.Find(shape.UniqueIdentifier.ToString()), 0, 0, -1, -1, true, true);
				}

				if (created && (row ? (range.EndRow >= limit) : (range.EndColumn >= limit)))
				{
					shape.ShapeLocator = range;
				}
			}
		}

		/// <summary>
		/// Refreshes all contained shapes; with createMissing, shapes without a locator get bounds
		/// from a range built from their anchor.
		/// </summary>
		internal void RefreshAllShapes(bool createMissing = false)
		{
			RefreshShapes(ContainedObjects, createMissing);
		}

		internal void RefreshShapes(ICollection containedObjects, bool createMissing = false)
		{
			if (sheetView != null && containedObjects.Count != 0)
			{
				foreach (PSShape containedObject in containedObjects)
				{
					if (IsLockedShape(containedObject))
					{
						continue;
					}

					CellAnchor range = containedObject.ShapeLocator;
					// A range built here only sets bounds and is not stored as the locator.
					if (createMissing && range == null)
					{
						range = CreateShapeRange(containedObject, cellAnchors.Find(containedObject.UniqueIdentifier.ToString()), 0, 0, -1, -1, true, true);
					}

					if (range != null)
					{
						Rectangle r = GetBoundsForCell(containedObject, range);
						// A zero width or height from the cell range falls back to the shape's
						// current size, so the shape does not collapse.
						if (r.Width == 0)
						{
							r.Width = containedObject.Rectangle.Width;
						}

						if (r.Height == 0)
						{
							r.Height = containedObject.Rectangle.Height;
						}

						ApplyShapeBounds(containedObject, r, IsShapeWithinViewport(containedObject), true, false);
					}

					// Every unlocked shape updates the collection, including those without a
					// range.
					UpdateShapesCollection(containedObject);
				}
			}
		}

		/// <summary>
		/// Builds a start-adjusted range. size and index apply to the rows when isRow is true and
		/// to the columns otherwise. The other axis gets size 0 and index -1, so it is measured
		/// from the sheet.
		/// </summary>
		internal CellAnchor GetShapeRange(PSShape shape, CellAnchor anchor, int size, int index, bool isRow)
		{
			if (isRow)
			{
				return GetShapeRangeWithDefaults(shape, anchor, size, 0, index, -1);
			}
			return GetShapeRangeWithDefaults(shape, anchor, 0, size, -1, index);
		}

		/// <summary>
		/// Adjusts only the start edges; CreateShapeRange also adjusts the end for DynamicSize
		/// shapes.
		/// </summary>
		private CellAnchor GetShapeRangeWithDefaults(PSShape shape, CellAnchor anchor, int rowSize, int columnSize, int rowIndex, int columnIndex)
		{
			return CreateShapeRange(shape, anchor, rowSize, columnSize, rowIndex, columnIndex, true, false);
		}

		private CellAnchor CreateShapeRange(PSShape shape, CellAnchor anchor, int rowSize, int columnSize, int rowIndex, int columnIndex, [MarshalAs(UnmanagedType.U1)] bool adjustStart, [MarshalAs(UnmanagedType.U1)] bool adjustEnd)
		{
			// Bounds are refreshed first only when both a row index and a column index are given,
			// for hidden shapes without a locator that are not sizing-ignored cameras.
			if (rowIndex != -1 && columnIndex != -1 && shape != null && !shape.Visible && shape.ShapeLocator == null && !IsSizingIgnoredCamera(shape))
			{
				RefreshShapeBounds(shape, null, true);
			}

			CellAnchor range = anchor.Clone();
			if (adjustStart)
			{
				AdjustRowSpan(range, true, rowSize, rowIndex);
				AdjustColumnSpan(range, true, columnSize, columnIndex);
			}

			if (adjustEnd || shape.DynamicSize)
			{
				AdjustRowSpan(range, false, rowSize, rowIndex);
				AdjustColumnSpan(range, false, columnSize, columnIndex);
			}

			return range;
		}

		/// <summary>
		/// Like AdjustRowBounds, but driven by an explicit size for one row. index -1 means every
		/// row is measured from the sheet; otherwise the row equal to index uses size. Here an
		/// offset equal to the size moves the edge too. With no rows the range is unchanged.
		/// </summary>
		private void AdjustRowSpan(CellAnchor range, [MarshalAs(UnmanagedType.U1)] bool isStart, int size, int index)
		{
			if (sheetView.RowCount == 0)
			{
				return;
			}

			int rowSize = 0;
			bool frozenTrailing = sheetView.FrozenTrailingRowCount > 0;
			int row = (isStart ? range.StartRow : range.EndRow);
			int offset = (isStart ? range.Order : range.RowSpanExtra);
			if (frozenTrailing && IsRowScrollable(row))
			{
				// In the frozen case the default measure is GetRowOffset; in the visible case
				// below, index -1 uses GetRowHeight instead.
				rowSize = ((index == -1) ? GetRowOffset(row) : ((index != row) ? GetRowOffset(row) : size));
				if (rowSize <= offset)
				{
					row = sheetView.RowCount + 1;
					offset -= rowSize;
				}
			}
			else if (IsRowVisible(row))
			{
				rowSize = ((index == -1) ? sheetView.GetRowHeight(row) : ((index != row) ? GetRowOffset(row) : size));
				if (rowSize <= offset)
				{
					row = sheetView.RowCount;
					offset -= rowSize;
				}
			}

			if (isStart)
			{
				range.StartRow = row;
				range.Order = offset;
			}
			else
			{
				range.EndRow = row;
				range.RowSpanExtra = offset;
			}
		}

		/// <summary>
		/// Column counterpart of AdjustRowSpan, using sheet column widths or the supplied size for
		/// the column equal to index.
		/// </summary>
		private void AdjustColumnSpan(CellAnchor range, [MarshalAs(UnmanagedType.U1)] bool isStart, int size, int index)
		{
			if (sheetView.ColumnCount == 0)
			{
				return;
			}

			int columnSize = 0;
			bool frozenTrailing = sheetView.FrozenTrailingColumnCount > 0;
			int column = (isStart ? range.StartColumn : range.EndColumn);
			int offset = (isStart ? range.Index : range.ColumnSpanExtra);
			if (frozenTrailing && IsColumnScrollable(column))
			{
				columnSize = ((index == -1) ? sheetView.GetColumnWidth(column) : ((index != column) ? sheetView.GetColumnWidth(column) : size));
				if (columnSize <= offset)
				{
					column = sheetView.ColumnCount + 1;
					offset -= columnSize;
				}
			}
			else if (IsColumnVisible(column))
			{
				columnSize = ((index == -1) ? sheetView.GetColumnWidth(column) : ((index != column) ? sheetView.GetColumnWidth(column) : size));
				if (columnSize <= offset)
				{
					column = sheetView.ColumnCount;
					offset -= columnSize;
				}
			}

			if (isStart)
			{
				range.StartColumn = column;
				range.Index = offset;
			}
			else
			{
				range.EndColumn = column;
				range.ColumnSpanExtra = offset;
			}
		}

		/// <summary>
		/// True only when the column lies before the first trailing frozen column and no visible
		/// column follows it in that scrollable part. Example: 20 columns, 3 frozen trailing, so
		/// the first frozen column is 17. Column 16 is accepted, and column 10 is accepted only if
		/// columns 11 to 16 are all hidden.
		/// </summary>
		private bool IsColumnScrollable(int column)
		{
			int firstFrozen = sheetView.ColumnCount - sheetView.FrozenTrailingColumnCount;
			if (column + 1 <= firstFrozen - 1 && sheetView.CachedLinearRangeAxisManager.HasVisibleColumnInRange(column + 1, firstFrozen - column - 1))
			{
				return false;
			}

			return column < firstFrozen;
		}

		/// <summary>
		/// Row counterpart of IsColumnScrollable, using RowCount and FrozenTrailingRowCount.
		/// </summary>
		private bool IsRowScrollable(int row)
		{
			int firstFrozen = sheetView.RowCount - sheetView.FrozenTrailingRowCount;
			if (row + 1 <= firstFrozen - 1 && sheetView.CachedLinearRangeAxisManager.HasVisibleRowInRange(row + 1, firstFrozen - row - 1))
			{
				return false;
			}

			return row < firstFrozen;
		}

		/// <summary>
		/// True only when the column is inside the sheet and no column after it is visible, that
		/// is, when nothing visible lies to its right.
		/// </summary>
		private bool IsColumnVisible(int column)
		{
			if (column >= sheetView.ColumnCount)
			{
				return false;
			}

			if (column + 1 <= sheetView.ColumnCount - 1 && sheetView.CachedLinearRangeAxisManager.HasVisibleColumnInRange(column + 1, sheetView.ColumnCount - column - 1))
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Row counterpart of IsColumnVisible.
		/// </summary>
		private bool IsRowVisible(int row)
		{
			if (row >= sheetView.RowCount)
			{
				return false;
			}

			if (row + 1 <= sheetView.RowCount - 1 && sheetView.CachedLinearRangeAxisManager.HasVisibleRowInRange(row + 1, sheetView.RowCount - row - 1))
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Drops all locators, so later calls rebuild ranges from the anchors.
		/// </summary>
		internal void ClearShapeRanges()
		{
			if (ContainedObjects.Count == 0)
			{
				return;
			}

			for (int i = 0; i < ContainedObjects.Count; i++)
			{
				PSShape shape = (PSShape)ContainedObjects[i];
				if (shape.ShapeLocator != null)
				{
					shape.ShapeLocator = null;
				}
			}
		}

		/// <summary>
		/// Stores the given range as the locator, then applies its bounds. Visibility follows
		/// whether the shape is within the viewport, and charts are refreshed.
		/// </summary>
		internal void AssignShapeRange(PSShape shape, CellAnchor range, [MarshalAs(UnmanagedType.U1)] bool isRow)
		{
			shape.ShapeLocator = range;
			Rectangle r = GetBoundsForRange(shape, isRow, range);
			ApplyShapeBounds(shape, r, IsShapeWithinViewport(shape), true, true);
		}

		/// <summary>
		/// Moves shapes with the cells; keepPosition is false, so shapes inside the moved block are
		/// shifted.
		/// </summary>
		internal void MoveShapes(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount)
		{
			MoveShapeRange(fromRow, fromColumn, toRow, toColumn, rowCount, columnCount, false);
		}

		/// <summary>
		/// Shifts the locators of shapes lying wholly inside the moved block by the move distance.
		/// A fromRow of -1 means a whole-column move, and a fromColumn of -1 a whole-row move. The
		/// locator is changed in place, and fixed-size shapes then get their end edges recomputed
		/// from their new pixel bounds.
		/// </summary>
		internal void MoveShapeRange(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount, [MarshalAs(UnmanagedType.U1)] bool keepPosition)
		{
			if (fromRow != -1)
			{
				// Counts are clamped so that neither source nor target runs past the sheet.
				// Example: 100 rows, fromRow 95, toRow 90, rowCount 10 gives min(5, 10) = 5.
				if (fromRow + rowCount > sheetView.RowCount || toRow + rowCount > sheetView.RowCount)
				{
					rowCount = Math.Min(sheetView.RowCount - fromRow, sheetView.RowCount - toRow);
				}
			}

			if (fromColumn != -1)
			{
				if (fromColumn + columnCount > sheetView.ColumnCount || toColumn + columnCount > sheetView.ColumnCount)
				{
					columnCount = Math.Min(sheetView.ColumnCount - fromColumn, sheetView.ColumnCount - toColumn);
				}
			}

			// Nothing moves when source and target are equal, when both from indexes are -1, when
			// one axis has a -1 source but a real target, when the container is empty or when
			// moves are suppressed.
			if ((fromRow == toRow && fromColumn == toColumn) || (fromRow == -1 && fromColumn == -1) || (fromRow == -1 && toRow != -1) || (fromColumn == -1 && toColumn != -1) || ContainedObjects.Count == 0 || suppressMoves)
			{
				return;
			}

			foreach (PSShape containedObject in ContainedObjects)
			{
				if (IsLockedShape(containedObject))
				{
					continue;
				}

				CellAnchor range = containedObject.ShapeLocator;
				if (range == null)
				{
					continue;
				}

				int lastColumn = fromColumn + columnCount - 1;
				int lastRow = fromRow + rowCount - 1;
				bool frozenRow = sheetView.HasFrozenTrailingRow;
				bool frozenColumn = sheetView.HasFrozenTrailingColumn;
				int firstFrozenTrailingRowIndex = sheetView.FirstFrozenTrailingRowIndex;
				int firstFrozenTrailingColumnIndex = sheetView.FirstFrozenTrailingColumnIndex;
				// A start at the trailing frozen index is compared as the first frozen trailing
				// index.
				int startColumn = ((frozenColumn && range.StartColumn == sheetView.ColumnCount + 1) ? firstFrozenTrailingColumnIndex : range.StartColumn);
				int startRow = ((frozenRow && range.StartRow == sheetView.RowCount + 1) ? firstFrozenTrailingRowIndex : range.StartRow);
				// An end at the trailing frozen index with no extra is set to the first frozen
				// index for the comparisons, and switched back to RowCount + 1 (ColumnCount + 1)
				// afterwards.
				bool endsInFrozenRows = frozenRow && range.StartRow < firstFrozenTrailingRowIndex && range.EndRow == sheetView.RowCount + 1 && range.RowSpanExtra == 0;
				if (endsInFrozenRows)
				{
					range.EndRow = firstFrozenTrailingRowIndex;
				}

				bool endsInFrozenColumns = frozenColumn && range.StartColumn < firstFrozenTrailingColumnIndex && range.EndColumn == sheetView.ColumnCount + 1 && range.ColumnSpanExtra == 0;
				if (endsInFrozenColumns)
				{
					range.EndColumn = firstFrozenTrailingColumnIndex;
				}

				// A shape counts as inside the block when its start is at or after the block's
				// start and its end is within the block. Ending exactly at the next index with
				// zero extra also counts, since such a shape stops on the block's edge.
				if (!keepPosition && ((fromRow == -1 && fromColumn <= startColumn && (lastColumn >= range.EndColumn || (range.ColumnSpanExtra == 0 && range.EndColumn == lastColumn + 1))) || (fromColumn == -1 && fromRow <= startRow && (lastRow >= range.EndRow || (range.RowSpanExtra == 0 && range.EndRow == lastRow + 1))) || (fromColumn <= range.StartColumn && (lastColumn >= range.EndColumn || (range.ColumnSpanExtra == 0 && range.EndColumn == lastColumn + 1)) && fromRow <= range.StartRow && (lastRow >= range.EndRow || (range.RowSpanExtra == 0 && range.EndRow == lastRow + 1)))))
				{
					int columnShift = 0;
					int rowShift = 0;
					if (fromColumn != -1)
					{
						columnShift = toColumn - fromColumn;
					}

					if (fromRow != -1)
					{
						rowShift = toRow - fromRow;
					}

					int trailingIndex = sheetView.ColumnCount + 1;
					// Edges at the trailing frozen index are not shifted.
					range.StartColumn += ((range.StartColumn != trailingIndex) ? columnShift : 0);
					range.EndColumn += ((range.EndColumn != trailingIndex) ? columnShift : 0);
					if (frozenColumn && columnShift != 0)
					{
						// After a shift, the end is switched back to the trailing frozen index
						// only if it still sits on the first frozen index with no extra.
						endsInFrozenColumns = range.StartColumn < firstFrozenTrailingColumnIndex && range.EndColumn == firstFrozenTrailingColumnIndex && range.ColumnSpanExtra == 0;
					}

					trailingIndex = sheetView.RowCount + 1;
					range.StartRow += ((range.StartRow != trailingIndex) ? rowShift : 0);
					range.EndRow += ((range.EndRow != trailingIndex) ? rowShift : 0);
					if (frozenRow && rowShift != 0)
					{
						endsInFrozenRows = range.StartRow < firstFrozenTrailingRowIndex && range.EndRow == firstFrozenTrailingRowIndex && range.RowSpanExtra == 0;
					}
				}

				if (endsInFrozenColumns)
				{
					range.EndColumn = sheetView.ColumnCount + 1;
				}

				if (endsInFrozenRows)
				{
					range.EndRow = sheetView.RowCount + 1;
				}

				if (containedObject.ShapeLocator == null)
				{
					containedObject.ShapeLocator = range;
				}

				// Bounds and visibility are reapplied even when keepPosition is set, because the
				// end edges above may have changed.
				Rectangle r = GetBoundsForCell(containedObject, range);
				ApplyShapeBounds(containedObject, r, IsShapeWithinViewport(containedObject), true, true);
				if (containedObject.DynamicSize)
				{
					continue;
				}

				int index = -1;
				int offset = -1;
				// For fixed-size shapes, the end row, column and extras are derived from the
				// shape's actual pixel edges rather than shifted.
				GetShapeEdgeIndex(containedObject, ref index, ref offset, true);
				range.EndRow = index;
				range.RowSpanExtra = offset;
				index = -1;
				offset = -1;
				GetShapeEdgeIndex(containedObject, ref index, ref offset, false);
				range.EndColumn = index;
				range.ColumnSpanExtra = offset;
			}
		}

		/// <summary>
		/// Looks up an anchor by key; shapes are stored under the text of their UniqueIdentifier.
		/// </summary>
		internal CellAnchor GetCellRange(string key)
		{
			return cellAnchors.Find(key);
		}
	}
}
