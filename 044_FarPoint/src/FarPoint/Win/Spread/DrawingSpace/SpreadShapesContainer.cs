/*
 * Keeps the floating shapes and charts of a sheet tied to its cells. Each shape has a ShapeAnchor
 * with a start cell (X, Y plus Width, Height offsets) and an end cell (X2, Y2 plus Width2,
 * Height2); the anchor sits on the shape as ChartAnchor or in anchorRegistry under the shape's
 * UniqueIdentifier string. When rows or columns are resized, moved or frozen, the Create, Build,
 * Adjust and Clamp methods rewrite a cloned anchor. They fold offsets that run past a cell into
 * the marker indices RowCount and RowCount + 1 (or the column counterparts), and ApplyShapeBounds
 * then pushes the rectangle, visibility and chart update onto the shape. PaintShapes draws through
 * the shared axisMapper at a requested zoom, mirrored for right-to-left parents. The SheetView
 * setter creates and registers axisMapper, so it has to run before painting.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Reflection;
using System.Runtime.Serialization;
using System.Windows.Forms;
using FarPoint.Win.Spread.Chart;
using FarPoint.Win.Spread.Chart.ChartShape;

namespace FarPoint.Win.Spread.DrawingSpace
{
	/// <summary> 
	/// A SpreadShapesContainer is used container which can hold some kind 
	///			PSObject types.For examples. PSShape , SpreadChart etc
	/// </summary>
	[Serializable()]
	public partial class SpreadShapesContainer: PSContainer, ISerializable, IDeserializationCallback,  IPdfSupportPSObject
	{
		#region Friend

		/// <summary>
		/// Subscribers are stored in the layoutCache delegate field, so raising the change
		/// notification means invoking layoutCache.
		/// </summary>
		internal event ChangeHandler ShapeChanged
		{
			add { layoutCache += value; }
			remove { layoutCache -= value; }
		}

		internal ChartBoundingShape boundingShape;

		/// <summary>
		/// Its OwnerSheet is kept in step with this container's sheet by the SheetView setter.
		/// </summary>
		internal CameraShapeManager cameraBinder;

		internal bool needsRefresh;

		#endregion

		#region Private
		private ChangeHandler layoutCache;

		private int anchorRowIndex;
		private int anchorColumnIndex;

		/// <summary>
		/// the member to hold the relation to SheetView object which holds this object.
		/// </summary>
		private SheetView sheetView;

		// the following members is to save temp value for performance

		[NonSerialized]
		private KeyedItemCollection anchorRegistry;
		[NonSerialized]
		private int cachedRowStart;
		[NonSerialized]
		private int cachedRowEnd;
		[NonSerialized]
		private int bottomRowIndex;
		[NonSerialized]
		private int cachedColumnEnd;
		[NonSerialized]
		private int absoluteX;
		[NonSerialized]
		private int absoluteY;
		[NonSerialized]
		private int accumulatedX;
		[NonSerialized]
		private int accumulatedY;
		[NonSerialized]
		private int lastFrozenRowCount;
		[NonSerialized]
		private int lastFrozenColumnCount;

		/// <summary>
		/// Created on the first SheetView assignment and registered in that sheet's
		/// CachedLinearRangeAxisManager. PaintShapes borrows it and swaps its ZoomFactor only for
		/// the duration of a paint.
		/// </summary>
		private LinearRangeAxisCache axisMapper;
		private SpreadView spreadView;
		private ImageCodecInfo imageCodec;
		private int pendingUpdateCount;
		private PSObject pdfSupportObject;
		private int lastPrintX;
		private int lastPrintY;
		private ObjectChangedEventHandler containerChangedHandler;
		private ObjectChangedEventHandler objectAddedHandler;
		private ObjectChangedEventHandler objectRemovedHandler;

		#endregion


		#region property

		/// <summary>
		/// SheetView object property
		/// </summary>
		internal SheetView SheetView
		{
			get { return sheetView; }
			set
			{
                // The axis cache is handled before the equality check below, so it is re-pointed
                // even when the same sheet is assigned. A new cache is built once; later changes
                // remove it from the old sheet's manager and add it to the new one, so only one
                // sheet holds it at a time.
                if (axisMapper == null)
                {
                    axisMapper = new LinearRangeAxisCache(value, true, this.ZoomFactor);
                    if (value != null)
                        value.CachedLinearRangeAxisManager.Add(axisMapper);
                }
                else if (!ReferenceEquals(axisMapper.SheetView, value))
                {
                    if (axisMapper.SheetView != null)
                        axisMapper.SheetView.CachedLinearRangeAxisManager.Remove(axisMapper);
                    axisMapper.SheetView = value;
                    if (value != null)
                        value.CachedLinearRangeAxisManager.Add(axisMapper);
                }

				// Everything below runs only on a real change of sheet; assigning the same
				// instance again leaves the shapes and charts alone.
				if (!ReferenceEquals(sheetView, value))
				{
					// need to invalidate shape's map when value is changed.
					InvalidateShapesMap();
					
					sheetView = value;

                    InvalidateFormulaManager();

                    RalraNo spread = value != null ? value.GetFirstOwner() : null;

					if (value != null)
					{
						bool undoInProgress = false;
						// A designer undo is detected only for a dirty sheet in design mode, by
						// asking the site for the UndoEngine service through reflection and
						// reading its UndoInProgress property; if any step yields null, the code
						// treats it as no undo in progress.
						if(sheetView.isRowDirty && sheetView.DesignMode)
						{
							// if undo in progress.
							Type t = Type.GetType("System.ComponentModel.Design.UndoEngine, System.Design, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a");
							if (t != null)
							{
								object U = sheetView.Site.GetService(t);
								if(U != null)
								{									
									PropertyInfo UInProgress = t.GetProperty("UndoInProgress");
									if (UInProgress != null)
										undoInProgress = (bool)UInProgress.GetValue(U, null);
								}
							}
						}
						if(undoInProgress)
						{
							// During an undo the sheet's Charts collection is reconciled rather
							// than rebuilt. A chart with no Site is swapped for the sheet's chart
							// of the same name (the old one is disposed). A sited chart evicts any
							// same-named entry from the sheet and takes its place.
							for (int i = 0, total = ContainedObjects.Count; i < total; i++)
							{
								object obj = this.ContainedObjects[i]; 

								if( obj is SpreadChart)
								{
									SpreadChart chart = (SpreadChart)obj;
									if(chart.Site == null)
									{
										SpreadChart newChart = value.Charts[chart.Name];
										if(newChart != null)
										{
											this.ContainedObjects.ReplaceAt(i, newChart);
											chart.Dispose();
											chart = newChart;			
										}

										if (!value.Charts.Contains(chart))
											value.Charts.Add(chart);
									}
									else
									{
										SpreadChart c = value.Charts[chart.Name];
										if(c != null)
											value.Charts.RemoveInternal(c);
										
										if (!value.Charts.Contains(chart))
											value.Charts.Add(chart);
									}

                                    if (spread != null)
                                        chart.FindSheetViewForCellRanges(spread);
								}
							}
						}
						else
						{

							// Outside an undo the sheet's Charts collection is cleared and
							// refilled with the charts held here, in ContainedObjects order.
							value.Charts.Clear();
							for (int i = 0, total = ContainedObjects.Count; i < total; i++)
							{
								object obj = this.ContainedObjects[i]; 

								if( obj is SpreadChart )
								{
									SpreadChart chart = (SpreadChart)obj;
									value.Charts.Add(chart);

                                    if (spread != null)
                                        chart.FindSheetViewForCellRanges(spread);
								}

								if(obj is PSShape)
								{
									PSShape shape = obj as PSShape;
									if (shape.ChartAnchor != null)
									{
										// && binds tighter than ||, so an anchor is dropped when
										// it starts at the RowCount + 1 marker row while the sheet
										// has no frozen trailing rows, or at the ColumnCount + 1
										// marker column while it has no frozen trailing columns.
										// In that case the marker has no frozen area to refer to.
										if (shape.ChartAnchor.Y == value.RowCount + 1 && value.FrozenTrailingRowCount == 0 ||
											shape.ChartAnchor.X == value.ColumnCount + 1 && value.FrozenTrailingColumnCount == 0)
											shape.ChartAnchor = null;
									}
								}
							}							
						}
					}

					if (cameraBinder != null)
					{
						cameraBinder.OwnerSheet = value;
					}
				}
			}
		}

		#endregion


		#region Public Method
		/// <summary>
		/// Paints the current SpreadShapesContainer.
		/// z-Order also be used to paint contained objects from high to low.
		/// </summary>
		/// <param name="g">the specified graphics</param>
		/// <param name="clientRect">the specified client rectangle</param>
		/// <param name="zoomFactor"> the specified zoom factor</param>
		internal void PaintShapes(Graphics g, Rectangle clientRect, float zoomFactor)
		{
            // The shapes are mirrored only when the parent is a RalraNo whose RightToLeft is Yes;
            // any other parent paints left to right.
            RalraNo spread = Parent as RalraNo;
            bool flipped = false;
            if (spread != null && spread.RightToLeft == RightToLeft.Yes)
                flipped = true;


			// The graphics state is saved so that the scroll translation, zoom scale and per-shape
			// mirror translations are all undone by the Restore at the end.
			GraphicsState gfxState = g.Save();

			LinearRangeAxisCache manager = axisMapper;

			// store old zoom factor
			float oldZoomFactor = manager.ZoomFactor;

			// change zoom factor
			manager.ZoomFactor = zoomFactor;

			// Pixel offsets of the first visible column and row at the paint zoom. With no scroll
			// (LeftColumn and TopRow 0) no lookup is made and the offset is 0. In right-to-left
			// mode the horizontal shift is positive because the content is mirrored.
			int xTranVal = LeftColumn > 0 ? manager.GetXAxisPixel(0, LeftColumn) : 0;
			int yTranVal = TopRow > 0 ? manager.GetYAxisPixel(0, TopRow) : 0;

            if (flipped)
			    g.TranslateTransform(xTranVal, -yTranVal);
            else
    			g.TranslateTransform(-xTranVal, -yTranVal);

			if(zoomFactor != 1F) 
				g.ScaleTransform(zoomFactor, zoomFactor);

			// the chart bounding shape is painted last, above the other shapes.
			ChartBoundingShape chartBoundShape = null;
			// Shapes are painted in anchorRegistry order through GetPSShapeFromZOrder, so later
			// entries draw over earlier ones. A ChartBoundingShape is held back so it can be drawn
			// on top; if several are met, only the last one is kept and painted.
			foreach(ShapeAnchor anchor in anchorRegistry)
			{
				PSObject shape = GetPSShapeFromZOrder(anchor);
				if (shape is ChartBoundingShape) chartBoundShape = (ChartBoundingShape)shape;
                else if (shape != null) this.PaintShape(g, clientRect, zoomFactor, shape, flipped);
			}

			if (chartBoundShape != null)
				this.PaintShape(g, clientRect, zoomFactor, chartBoundShape, flipped);

			// restore old zoom factor
			manager.ZoomFactor = oldZoomFactor;
			g.Restore(gfxState);
		}

        /// <summary>
        /// Paints one shape in the caller's already translated and scaled coordinates, adding a
        /// temporary horizontal mirror translation when flipped.
        /// </summary>
        private void PaintShape(Graphics g, Rectangle clientRect, float zoomFactor, PSObject shape, bool flipped)
        {
            Rectangle reserv = shape.Rectangle;
            if (shape.Visible == false) return;
            // Line shapes may have zero width or height (for example, a horizontal line). Every
            // other shape with an empty dimension is skipped.
            if (!(shape is LineShape ||
                shape is LineShape2) &&
                (reserv.Width == 0 || reserv.Height == 0))
                return;

            // Mirror offset. For example, at zoom 1 with clientRect.Width 1000, Left 100 and Width
            // 200, flip = 1000 - 400 = 600, so the shape spanning 100..300 draws at 700..900. That
            // is its mirror image across the client width.
            float flip = clientRect.Width - (shape.Width + 2 * shape.Left) * zoomFactor;

            //If the form is flipped, transform the destination rectangle for painting.
            if (flipped)
                g.TranslateTransform(flip, 0f);

            shape.OnPaintBackground(g, shape.Rectangle);
            shape.OnPaint(g, shape.Rectangle);

            //Set the transformation back.
            if (flipped)
                g.TranslateTransform(-flip, 0f);
       } 

		/// <summary>
		/// Gets the map for the specified shape.
		/// </summary>
		/// <param name="shape">the specified shape is used to get map data</param>
		/// <param name="left">the specified column size.</param>
		/// <param name="zoom">the specified row size.</param>
		/// <param name="map">the map data of the shape</param>
		/// <param name="useMap">indicates whether the shape is in the viewport</param>
		internal void ResolveMovedShapeInfo(PSShape shape, int left, int zoom, out ShapeAnchor map, out bool useMap)
		{
			// With a null shape or a shape without DynamicMove, the outputs stay at map = null and
			// useMap = true.
			useMap = true;
			map = null;
			if (shape == null || !shape.DynamicMove)
				return;

            // A shape without a cached anchor gets one built from its registry entry, with no
            // changed row or column (size and index -1); with no registry entry, map stays null. A
            // cached anchor is cloned, so the edits below never touch shape.ChartAnchor.
            if (shape.ChartAnchor == null)
            {
                if (shape.DynamicMove)
                {
                    ShapeAnchor stored = anchorRegistry.GetByKey(shape.UniqueIdentifier.ToString());
                    if (stored == null)
                        return;
                    map = CreateShapeInfoAt(shape, stored, -1, -1, false);
                }
                else
                    map = null;
            }
            else
            {
                map = shape.ChartAnchor.Clone();
            }

			if (map == null)
				return;
			// With frozen trailing rows, the RowCount + 1 marker is turned back into a real row:
			// leading is the first frozen trailing row. For example, with RowCount 20 and 2
			// trailing rows, a Y of 21 becomes 18. When the end edge already sits on that row, the
			// frozen row height is added to its offset.
			bool trailinTopRow = sheetView.FrozenTrailingRowCount > 0;
			int shapeTopRow = sheetView.RowCount;
			if (trailinTopRow)
			{
				int leading = shapeTopRow - sheetView.FrozenTrailingRowCount;
				if (map.Y == shapeTopRow + 1) 
				{
					map.Y = leading;
					if (map.Y2 == leading)
						map.Height2 += GetFrozenRowHeight();
				}
				
				if (map.Y2 == shapeTopRow + 1) 
				{
					// the bottom of the shape is at the bottom of freeze line
					map.Y2 = leading;
				}
			}

			// Same marker conversion for columns, using ColumnCount + 1 and the first frozen
			// trailing column.
			int shapeColCount = sheetView.ColumnCount;
			bool trailinRightColumn = sheetView.FrozenTrailingColumnCount > 0;
			if (trailinRightColumn)
			{
				int leading = shapeColCount - sheetView.FrozenTrailingColumnCount;
				if (map.X == shapeColCount + 1) 
				{
					map.X = leading;
					if (map.X2 == leading)
						map.Width2 += GetFrozenColumnWidth();
				}
				
				if (map.X2 == shapeColCount + 1) 
				{
					// the right of the shape is at the right of freeze line
					map.X2 = leading;
				}
			}

			// Viewport membership is judged on the anchor after marker conversion but before the
			// offsets are normalized below.
			useMap = IsShapeInViewport(shape, map);

            int Height = map.Height;
            int Top = map.Y;
            // zoom is passed as the row size and left as the column size, as the parameter docs
            // describe. The end edge is normalized only for shapes that IsSizeAdjustable accepts.
            NormalizeSpan(ref Top, ref Height, zoom, shapeTopRow);
            map.Height = Height;
            map.Y = Top;

            Height = map.Width;
            Top = map.X;
            NormalizeSpan(ref Top, ref Height, left, shapeColCount);
            map.Width = Height;
            map.X = Top;

            if (IsSizeAdjustable(shape))
            {
                Height = map.Height2;
                Top = map.Y2;
                NormalizeSpan(ref Top, ref Height, zoom, shapeTopRow);
                map.Height2 = Height;
                map.Y2 = Top;

                Height = map.Width2;
                Top = map.X2;
                NormalizeSpan(ref Top, ref Height, left, shapeColCount);
                map.Width2 = Height;
                map.X2 = Top;
            }
		}

		/// <summary>
		/// Change the internal of the map
		/// </summary>
		private void NormalizeSpan(ref int topOrLeft, ref int heightOrWidth, int size, int rowColCount)
		{
			// Only indices at or past the end of the sheet are normalized: whole size-sized steps
			// are moved from the offset into the index. For example, index 10 with a count of 10,
			// offset 45 and size 20 gives 11/25 and then 12/5.
			if (topOrLeft >= rowColCount)
				while (heightOrWidth >= size)
				{
					topOrLeft = topOrLeft + 1;
					heightOrWidth = heightOrWidth - size;
				}

		}

        /// <summary>
        /// Sets the bounds of the shape.
        /// </summary>
        /// <param name="shape">the updated shape</param>
        /// <param name="rect">the proper size for the shape</param>
        /// <param name="visible">the visibility to apply</param>
        /// <param name="updateVisibility">indicates whether the visibility is applied</param>
        /// <param name="updateChart">indicates whether a chart is updated</param>
		private void ApplyShapeBounds(PSShape shape, Rectangle rect, bool visible, bool updateVisibility, bool updateChart)
		{
            // The previous rectangle is captured only for charts that will be updated, so the
            // comparison at the end can tell whether the bounds moved.
            Rectangle oldShapeRectangle = new Rectangle();

            if (updateChart && shape is SpreadChart)
                oldShapeRectangle = shape.Rectangle;

            if (updateVisibility)
            {
                SetShapeVisibility(shape, visible);
            }
            // Visibility is applied before the extent, and both go through the manual setters
            // rather than the public properties.
            shape.SetExtentManual(rect.X, rect.Y, rect.Width, rect.Height);

            if (updateChart && shape is SpreadChart)
            {
                // UpdateChart runs with StillSetInitRectangle forced to false; the finally block
                // restores the caller's value even if the update throws.
                bool paintEnable = shape.StillSetInitRectangle;
                shape.StillSetInitRectangle = false;
                try
                {
                    ((SpreadChart)shape).UpdateChart(false);
                }
                finally
                {
                    shape.StillSetInitRectangle = paintEnable;
                }

                // UpdateShapesCollection is called here only when the new bounds equal the old
                // ones.
                if (rect.Equals(oldShapeRectangle))
                    UpdateShapesCollection(shape);
            }
		}

		/// <summary>
		/// set the shape rectangle
		/// </summary>
		internal void RefreshShapesInRange(int newTopRow, int newRows, bool isCollectMap, bool isRow, int[] newLeftColumns = null)
		{
			// Every element of ContainedObjects is cast to PSShape by the foreach below, so this
			// method and the other loops over it expect only PSShape items.
			if (ContainedObjects.Count == 0)
			{
				return;
			}

            // bTransaction is held true for the whole loop and then set back to its earlier value.
            bool oldbTransaction = this.bTransaction;
            this.bTransaction = true;

			// newTopRow..bottomPos is the inclusive band of rows (isRow) or columns that changed.
			// For example, newTopRow 5 with newRows 3 gives bottomPos 7.
			int bottomPos = newTopRow + newRows - 1;
			foreach (PSShape shape in ContainedObjects)
			{
				ShapeAnchor map = anchorRegistry.GetByKey(shape.UniqueIdentifier.ToString());
				ShapeAnchor oldmap = shape.ChartAnchor;
				// A shape is affected when its end edge reaches the first changed index.
				bool isAffectArea = isRow ? map.Y2 >= newTopRow : map.X2 >= newTopRow;

                if (IsShapeLocked(shape, isAffectArea))
                {
                    if (!isAffectArea)
                    {
                        // A locked shape left of or above the change is only refreshed when a
                        // frozen trailing area exists and the shape is user-modified, has a fixed
                        // visibility or does not move with cells. It is refreshed when its end
                        // either overflows the last scrollable row or column or lies past it while
                        // its start has not moved beyond the changed band.
                        bool hasFreezeTrailingArea = (isRow ? this.sheetView.FrozenTrailingRowCount : this.sheetView.FrozenTrailingColumnCount) > 0;
                        if (hasFreezeTrailingArea && (shape.IsUserModified || !shape.canChangeVisibleProperty || !shape.DynamicMove))
                        {
                            int overrideMapArea = isRow ? this.sheetView.FirstFrozenTrailingRowIndex - 1 : this.sheetView.FirstFrozenTrailingColumnIndex - 1;

                            bool shouldResetRow = false;
                            if (isRow)
                            {
                                shouldResetRow = map.Y2 == overrideMapArea && map.Height2 > this.sheetView.GetRowHeight(overrideMapArea);
                                shouldResetRow |= map.Y2 > overrideMapArea && !(map.Y > newTopRow + newRows - 1);
                            }
                            else
                            {
                                shouldResetRow = map.X2 == overrideMapArea && map.Width2 > this.sheetView.GetColumnWidth(overrideMapArea);
                                shouldResetRow |= map.X2 > overrideMapArea && !(map.X > newTopRow + newRows - 1);
                            }

                            if (shouldResetRow)
                                UpdateShapesCollection(shape);
                        }
                    }
                }
                else
                {
                    bool oldInitRectangle = shape.StillSetInitRectangle;
                    // StillSetInitRectangle is forced true while the new anchor and bounds are
                    // worked out, and set back to the shape's own value after the branches.
                    shape.StillSetInitRectangle = true;

                    // Without a cached anchor, one is derived from the registry entry for this
                    // change; an existing ChartAnchor is reused as is.
                    ShapeAnchor shapeMap = oldmap == null ? CreateShapeInfo(shape, map, newTopRow, bottomPos, isRow, isCollectMap) : oldmap;
                    bool inRange = IsBoundsInRange(shapeMap, newTopRow, bottomPos, isRow, shape.DynamicMove, IsSizeAdjustable(shape));
                    Rectangle bounds = Rectangle.Empty;

                    if (inRange)
                    {
                        bool visible = IsShapeInViewport(shape, shapeMap);
                        if (shape.ChartAnchor == null) shape.ChartAnchor = shapeMap;

                        // While collecting maps, a shape that is hidden but now in the viewport
                        // takes its bounds straight from its cell range; otherwise the axis-based
                        // rectangle is used.
                        if (isCollectMap && visible && !shape.Visible)
                            bounds = GetRectangleForRange(shape, shapeMap);
                        else
                            bounds = GetShapeRectangle(shape, isRow);
                        ApplyShapeBounds(shape, bounds, visible, true, true);
                    }
                    else if (shape.DynamicMove && (isRow ? shapeMap.Y : shapeMap.X) > bottomPos)
                    {
                        if (shape.ChartAnchor == null) shape.ChartAnchor = shapeMap;

                        if (isCollectMap)
                        {
                            bounds = shape.Visible == false ? GetRectangleForRange(shape, shapeMap) : GetShapeRectangle(shape, isRow);
                        }
                        else
                        {
                            bounds = GetShapeRectangle(shape, isRow);
                        }
                        ApplyShapeBounds(shape, bounds, true, false, true);
                    }
                    else
                    {
                        UpdateShapesCollection(shape);
                    }

                    shape.StillSetInitRectangle = oldInitRectangle;
                }
            }

            this.bTransaction = oldbTransaction;
            
            // With a parent, shapes are reordered only when some frozen trailing rows or columns
            // exist, and then the parent is repainted.
            if (Parent != null)
            {
                if( this.sheetView.FrozenTrailingColumnCount > 0 || this.sheetView.FrozenTrailingRowCount > 0)
                    Reorder();

                Parent.Invalidate();
            }
        }

		/// <summary>
		/// Change the visibility of the shape. 
		/// </summary>
        private void SetShapeVisibility(PSShape shape, bool visible)
        {
            // SetVisibleManual is called only when the visibility actually changes.
            if (!visible && shape.Visible)
                shape.SetVisibleManual(false);
            else if (visible && !shape.Visible)
                shape.SetVisibleManual(true);
        }

		/// <summary>
		///  Get the Map for the shape
		/// </summary>
		private ShapeAnchor CreateShapeInfo(PSShape shape, ShapeAnchor map, int newTopRow, int bottomPos, bool isRow, bool isCollectMap)
		{
            ShapeAnchor overrideMap = null;

			// A hidden shape with no cached anchor has SyncShapeAnchor run first, unless
			// IsCameraSizeIgnored says otherwise.
			if (shape != null && shape.Visible == false && shape.ChartAnchor == null && !IsCameraSizeIgnored(shape))
				SyncShapeAnchor(shape, null, true);

			// Works on a clone so the registry anchor passed in is not altered.
			overrideMap = map.Clone();

			// Outside map collection, size is the current height or width of the last changed row
			// or column. It is passed to the Adjust methods for the edge that sits on bottomPos.
			int size = 0;
			if (!isCollectMap)
				size = isRow ? GetRowHeightWithChildren(bottomPos) : GetColumnSize(bottomPos);

			AdjustRowSpan(overrideMap, true, size, newTopRow, bottomPos, isRow, isCollectMap);
			AdjustColumnSpan(overrideMap, true, size, newTopRow, bottomPos, isRow, isCollectMap);
			// The end edge is adjusted only for shapes with DynamicSize; the others keep their
			// stored end.
			if (shape.DynamicSize)
			{
				AdjustRowSpan(overrideMap, false, size, newTopRow, bottomPos, isRow, isCollectMap);
				AdjustColumnSpan(overrideMap, false, size, newTopRow, bottomPos, isRow, isCollectMap);
			}

			return overrideMap;
		}

        /// <summary>
        /// Change the new height and top distance.
        /// </summary>
		private void AdjustRowSpan(ShapeAnchor overrideMap, bool currentRecord, int vert, int newTopRow, int bottomPos, bool isRow, bool isCollectMap)
        {
            // Adjusts one row edge of the anchor (start if currentRecord, else end). When the
            // edge's offset runs past its row, the edge moves to a marker index and the passed
            // row's size is taken off the offset.
            int move = 0;
            bool optimized = this.sheetView.FrozenTrailingRowCount > 0;

            int rowIdentier = currentRecord ? overrideMap.Y : overrideMap.Y2;
            int rValue = currentRecord ? overrideMap.Height : overrideMap.Height2;

            // True when the edge row is outside the half-open band [newTopRow, bottomPos), or when
            // maps are being collected. The last row of the band, bottomPos, counts as outside.
            bool isOutFreeZeTrailing = isCollectMap || newTopRow > rowIdentier || !(bottomPos > rowIdentier);

            // With frozen trailing rows and a scrollable edge row: if the offset exceeds the row,
            // the edge goes to the RowCount + 1 marker. The size is not subtracted when collecting
            // row maps and the row lies inside the changed band.
            if (optimized && IsRowInScrollableArea(rowIdentier))
            {
                move = isRow && newTopRow <= rowIdentier && bottomPos >= rowIdentier
                             ? GetRowHeightWithChildren(rowIdentier)
                             : GetRowPrintOffset(rowIdentier);

                if (move < rValue)
                {
                    if (!(isCollectMap & isRow) || newTopRow > rowIdentier || bottomPos <= rowIdentier)
                        rValue -= move;

                    rowIdentier = this.sheetView.RowCount + 1;
                }
            }
            else if (isOutFreeZeTrailing || !isRow)
            {
                // Otherwise, for a visible row index, the row on bottomPos uses the vert size
                // passed in. A start edge whose offset is at least the row size, or an end edge
                // whose offset exceeds it, goes to the RowCount marker. For example, Y 5, Height
                // 30, row offset 20 gives Y = RowCount and Height 10.
                if (IsRowVisibleIndex(rowIdentier))
                {
                    move = isRow && bottomPos == rowIdentier ? vert : GetRowPrintOffset(rowIdentier);

                    if (move < rValue || (currentRecord && move == rValue))
                    {
                        rowIdentier = this.sheetView.RowCount;
                        rValue -= move;
                    }
                }
            }

            if (currentRecord)
            {
                overrideMap.Y = rowIdentier;
                overrideMap.Height = rValue;
            }
            else
            {
                overrideMap.Y2 = rowIdentier;
                overrideMap.Height2 = rValue;
            }
        }

        /// <summary>
        /// Change the new width and left distance.
        /// </summary>
        private void AdjustColumnSpan(ShapeAnchor overrideMap, bool currentRecord, int hor, int newTopRow, int bottomPos, bool isRow, bool isCollectMap)
        {
            // Column twin of AdjustRowSpan, using column widths and the ColumnCount and
            // ColumnCount + 1 markers. The size is kept when collecting column maps for a column
            // inside the changed band.
            int move = 0;
            bool optimized = this.sheetView.FrozenTrailingColumnCount > 0;

            int rowIdentier = currentRecord ? overrideMap.X : overrideMap.X2;
            int rValue = currentRecord ? overrideMap.Width : overrideMap.Width2;

            bool isOutFreeZeTrailing = isCollectMap || newTopRow > rowIdentier || !(bottomPos > rowIdentier);

            if (optimized && IsColumnInScrollableArea(rowIdentier))
            {
                move = !isRow && newTopRow <= rowIdentier && bottomPos >= rowIdentier ? GetColumnSize(rowIdentier) : sheetView.GetColumnWidth(rowIdentier);

                if (move < rValue)
                {
                    if (!isCollectMap || isRow || newTopRow > rowIdentier || bottomPos <= rowIdentier)
                        rValue -= move;

                    rowIdentier = this.sheetView.ColumnCount + 1;
                }
            }
            else if ((isOutFreeZeTrailing || isRow) && IsColumnVisibleIndex(rowIdentier))
            {
                // The column on bottomPos uses the hor size passed in; any other column uses its
                // current width.
                move = !isRow && bottomPos == rowIdentier ? hor : sheetView.GetColumnWidth(rowIdentier);

                if (move < rValue || (currentRecord && move == rValue))
                {
                    rowIdentier = this.sheetView.ColumnCount;
                    rValue -= move;
                }
            }

            if (currentRecord)
            {
                overrideMap.X = rowIdentier;
                overrideMap.Width = rValue;
            }
            else
            {
                overrideMap.X2 = rowIdentier;
                overrideMap.Width2 = rValue;
            }
        }

		/// <summary>
		/// Gets the shapes which are over the frozen trailing area.
		/// </summary>
		internal List<PSShape> GetShapesOverFrozenArea()
		{
            List<PSShape> result = new List<PSShape>();

			// nCols and nRows count the columns and rows before the frozen trailing area. An edge
			// index at or past them, including the ColumnCount and RowCount markers, marks the
			// shape as over the frozen area.
			int nCols = sheetView.ColumnCount - sheetView.FrozenTrailingColumnCount;
            int nRows = sheetView.RowCount - sheetView.FrozenTrailingRowCount;

			foreach (PSShape shape in ContainedObjects)
			{
                ShapeAnchor shapeMap = shape.ChartAnchor;
                // Shapes without a cached anchor get one built from their registry entry. Only
                // DynamicMove shapes keep it on ChartAnchor as a side effect of this query.
                if (shapeMap == null)
                {
                    ShapeAnchor map = anchorRegistry.GetByKey(shape.UniqueIdentifier.ToString());
                    shapeMap = CreateShapeInfoAt(shape, map, -1, -1, true);
                }

				if (shapeMap.X >= nCols || shapeMap.X2 >= nCols ||
					shapeMap.Y >= nRows || shapeMap.Y2 >= nRows)
				{
                    if (shape.DynamicMove)
                        shape.ChartAnchor = shapeMap;
                    result.Add(shape);
				}
			}
            return result;
		}

        /// <summary>
        /// Gives every DynamicMove shape that has no ChartAnchor an anchor built from its registry
        /// entry with no changed row or column. Shapes that already have one are left untouched.
        /// </summary>
        internal void InitializeDynamicShapeInfo()
        {
            foreach (PSShape shape in ContainedObjects)
            {
                if (shape.DynamicMove == true && shape.ChartAnchor == null)
                {
                    ShapeAnchor map = anchorRegistry.GetByKey(shape.UniqueIdentifier.ToString());
                    shape.ChartAnchor = CreateShapeInfoAt(shape, map, -1, -1, true);
                }
            }
        }

        internal void UpdateFrozenShapeInfo(int frozenCount, bool isRow)
        {
            if (sheetView == null) return;

            // The frozen count is capped at the first frozen trailing index. For example,
            // frozenCount 10 with trailing rows starting at 8 gives 8.
            int filterFrozenCount = frozenCount;
            if (isRow && sheetView.HasFrozenTrailingRow)
            {
                filterFrozenCount = Math.Min(frozenCount, sheetView.FirstFrozenTrailingRowIndex);
            }
            else if (!isRow && sheetView.HasFrozenTrailingColumn)
            {
                filterFrozenCount = Math.Min(frozenCount, sheetView.FirstFrozenTrailingColumnIndex);
            }

            foreach (PSShape shape in ContainedObjects)
            {
                if (IsShapeLocked(shape, false))
                    continue;

                ShapeAnchor overrideMap = shape.ChartAnchor;
                bool isCreated = false;
                if (overrideMap == null) 
                {
                    isCreated = true;
                    // A full layout anchor (both edges clamped, no changed index) is built only
                    // for unlocked shapes lacking one. It is stored only when the shape's end edge
                    // reaches the capped frozen count on the given axis.
                    overrideMap = BuildShapeInfoFull(shape, anchorRegistry.GetByKey(shape.UniqueIdentifier.ToString()), 0, 0, -1, -1, true, true);
                }

                if (isCreated)
                {
                    bool isOutFreeZeTrailing = isRow ? overrideMap.Y2 >= filterFrozenCount : overrideMap.X2 >= filterFrozenCount;
                    if (isOutFreeZeTrailing)
                    {              
                        shape.ChartAnchor = overrideMap;
                    }
                }
            }
        }

        /// <summary>
        /// Sets all Shapes position by respective map.
        /// </summary>
        internal void RefreshAllShapes(bool doLayout = false)
        {
            this.RefreshShapes(this.ContainedObjects, doLayout);
        }

        /// <summary>
        /// Sets all Shapes position by collection to set.
        /// </summary>
        /// <param name="col"></param>
        internal void RefreshShapes(ICollection col, bool doLayout = false)
        {
            // Does nothing without a sheet or with an empty collection. Like the other loops, each
            // element is expected to be a PSShape.
            if (sheetView == null || col.Count == 0) 
                return;

            foreach (PSShape shape in col) 
            {
                if (!ShouldSkipShape(shape))
                {
                    ShapeAnchor overrideMap = shape.ChartAnchor;

                    // Only with doLayout does a shape without a cached anchor get one built;
                    // otherwise such a shape keeps its bounds and only UpdateShapesCollection
                    // runs.
                    if (doLayout && overrideMap == null)
                        overrideMap = BuildShapeInfoFull(shape, anchorRegistry.GetByKey(shape.UniqueIdentifier.ToString()), 0, 0, -1, -1, true, true);

                    if (overrideMap != null)
                    {
                        Rectangle rect = GetRectangleForRange(shape, overrideMap);
                        // A zero width or height from the cell range falls back to the shape's
                        // current size, so a shape never collapses here. Charts are not updated on
                        // this path.
                        if (rect.Width == 0) rect.Width = shape.Rectangle.Width;
                        if (rect.Height == 0) rect.Height = shape.Rectangle.Height;
                        ApplyShapeBounds(shape, rect, IsShapeVisible(shape), true, false);
                    }
                    UpdateShapesCollection(shape);
                }
            }
		}

		/// <summary>
		/// Gets a map of the position of the shape with map point.
		/// </summary>
		/// <param name="s">in order to get the current shape map area.</param>
		/// <param name="map">the current shape map in the relative level.</param>
		/// <param name="size">the size of the changed row or column</param>
		/// <param name="index">the index of the changed row or column</param>
		/// <param name="isRow">indicates whether a row is changed</param>
		/// <returns>
		/// a map of the position of the shape.
		/// </returns>
		internal ShapeAnchor CreateShapeInfoAt(PSShape s, ShapeAnchor map, int size, int index, bool isRow)
		{
            // Routes the changed size and index to the row or column axis. The other axis gets
            // size 0 and index -1, meaning no change on that axis.
            if (isRow)
			    return BuildShapeInfo(s, map, size, 0, index, -1);
            else
			    return BuildShapeInfo(s, map, 0, size, -1, index);
		}

		/// <summary>
		/// Gets a map of the position of the shape with map point.
		/// </summary>
		/// <param name="s">in order to get the current shape map area.</param>
		/// <param name="map">the current shape map in the relative level.</param>
		/// <param name="rowSize">the size of the changed row</param>
		/// <param name="columnSize">the size of the changed column</param>
        /// <param name="rowIndex">the changed row index</param>
        /// <param name="columnIndex">the changed column index</param>
		/// <returns>
		/// a map of the position of the shape.
		/// </returns>
        private ShapeAnchor BuildShapeInfo(PSShape s, ShapeAnchor map, int rowSize, int columnSize, int rowIndex, int columnIndex)
		{
            return BuildShapeInfoFull(s, map, rowSize, columnSize, rowIndex, columnIndex, true, false);
		}

        /// <summary>
        /// Clones map and clamps the start edge when isGetSize, and the end edge when doLayout is
        /// set or the shape has DynamicSize. The SyncShapeAnchor pre-step needs both indices set on
        /// a hidden, unanchored shape.
        /// </summary>
        private ShapeAnchor BuildShapeInfoFull(PSShape s, ShapeAnchor map, int rowSize, int columnSize, int rowIndex, int columnIndex, bool isGetSize, bool doLayout)
        {
            if (rowIndex != -1 && columnIndex != -1 && s != null && s.Visible == false && s.ChartAnchor == null && !IsCameraSizeIgnored(s))
            {
                SyncShapeAnchor(s, null, true);
            }

            ShapeAnchor overrideMap = map.Clone();

            if (isGetSize)
            {
                ClampRowSpan(overrideMap, true, rowSize, rowIndex);
                ClampColumnSpan(overrideMap, true, columnSize, columnIndex);
            }

            if (doLayout || s.DynamicSize)
            {
                ClampRowSpan(overrideMap, false, rowSize, rowIndex);
                ClampColumnSpan(overrideMap, false, columnSize, columnIndex);
            }

            return overrideMap;
        }

		/// <summary>
		/// Map the rows attribute
		/// </summary>
        private void ClampRowSpan(ShapeAnchor overrideMap, bool isStart, int area, int index)
        {
            // On a sheet with no rows the clone is returned with its row fields unchanged.
            if (sheetView.RowCount == 0) 
                return;

			int rowsLeft = 0;
			bool optimized = this.sheetView.FrozenTrailingRowCount > 0;

			int rowIdentier = isStart ? overrideMap.Y : overrideMap.Y2;
			int rValue = isStart ? overrideMap.Height : overrideMap.Height2;

            if (optimized && IsRowInScrollableArea(rowIdentier))
            {
                // An index of -1 means no row changed. When index equals this row, area is used as
                // the row's new size; otherwise the print offset is used.
                rowsLeft = index == -1 ? GetRowPrintOffset(rowIdentier) : (index == rowIdentier ? area : GetRowPrintOffset(rowIdentier));

                // Unlike AdjustRowSpan, an offset equal to the row size also moves the edge. For
                // example, Y 3 with Height 25 over a 25-pixel row gives Y = RowCount and Height 0.
                if (rowsLeft <= rValue)
                {
                    rowIdentier = this.sheetView.RowCount + 1;
                    rValue = rValue - rowsLeft;
                }
            }
            else if (IsRowVisibleIndex(rowIdentier))
            {
                // Without frozen trailing rows, or for a row outside the scrollable area, a
                // visible row with no changed index is measured by its plain row height.
                rowsLeft = index == -1 ? sheetView.GetRowHeight(rowIdentier) : (index == rowIdentier ? area : GetRowPrintOffset(rowIdentier));

                if (rowsLeft <= rValue)
                {
                    rowIdentier = this.sheetView.RowCount;
                    rValue = rValue - rowsLeft;
                }
            }

            if (isStart)
            {
                overrideMap.Y = rowIdentier;
                overrideMap.Height = rValue;
            }
            else
            {
                overrideMap.Y2 = rowIdentier;
                overrideMap.Height2 = rValue;
            }
		}

		/// <summary>
		/// Map the columns attribute
		/// </summary>
        private void ClampColumnSpan(ShapeAnchor overrideMap, bool isStart, int area, int index)
        {
            // Column twin of ClampRowSpan. Every case except the changed column itself is measured
            // with GetColumnWidth, and edges move to the ColumnCount or ColumnCount + 1 marker.
            if (sheetView.ColumnCount == 0) 
                return;

			int columnsLeft = 0;
			bool optimized = this.sheetView.FrozenTrailingColumnCount > 0;

			int columnIdentifier = isStart ? overrideMap.X : overrideMap.X2;
			int wValue = isStart ? overrideMap.Width : overrideMap.Width2;

            if (optimized && IsColumnInScrollableArea(columnIdentifier))
            {
                columnsLeft = index == -1 ? sheetView.GetColumnWidth(columnIdentifier) : (index == columnIdentifier ? area : sheetView.GetColumnWidth(columnIdentifier));

                if (columnsLeft <= wValue)
                {
                    columnIdentifier = this.sheetView.ColumnCount + 1;
                    wValue = wValue - columnsLeft;
                }
            }
            else if (IsColumnVisibleIndex(columnIdentifier))
            {
                columnsLeft = index == -1 ? sheetView.GetColumnWidth(columnIdentifier) : (index == columnIdentifier ? area : sheetView.GetColumnWidth(columnIdentifier));

                if (columnsLeft <= wValue)
                {
                    columnIdentifier = this.sheetView.ColumnCount;
                    wValue = wValue - columnsLeft;
                }
            }

            if (isStart)
            {
                overrideMap.X = columnIdentifier;
                overrideMap.Width = wValue;
            }
            else
            {
                overrideMap.X2 = columnIdentifier;
                overrideMap.Width2 = wValue;
            }
		}

        /// <summary>
        /// Gets whether the column is before the frozen trailing columns.
        /// </summary>
        private bool IsColumnInScrollableArea(int log)
		{
            // A column counts as scrollable when it lies before the frozen trailing columns and
            // none of the columns after it, up to that area, is reported by
            // IsAnyColumnInFreezeRange. For example, ColumnCount 12 with 2 trailing columns and
            // log 4 checks columns 5..9 (count 5).
            int nColumns = this.sheetView.ColumnCount - this.sheetView.FrozenTrailingColumnCount;

            return log + 1 <= nColumns - 1 && sheetView.CachedLinearRangeAxisManager.IsAnyColumnInFreezeRange(log + 1, nColumns - log - 1) ? false : log < nColumns;
		}	

        /// <summary>
        /// Gets whether the row is before the frozen trailing rows.
        /// </summary>
		private bool IsRowInScrollableArea(int log)
        {
            // Row twin of IsColumnInScrollableArea, bounded by RowCount minus the frozen trailing
            // rows.
            int nRows = this.sheetView.RowCount - this.sheetView.FrozenTrailingRowCount;

            return log + 1 <= nRows - 1 && sheetView.CachedLinearRangeAxisManager.IsAnyRowInFreezeRange(log + 1, nRows - log - 1) ? false : log < nRows;	
		}

        /// <summary>
        /// Gets whether the column index is a valid visible column.
        /// </summary>
        private bool IsColumnVisibleIndex(int log)
        {
            // False for indices at or past ColumnCount, which includes the marker indices. Also
            // false when any later column up to the end is reported by IsAnyColumnInFreezeRange.
            int nColumns = this.sheetView.ColumnCount;
            if (log >= nColumns)
                return false;
            if (log + 1 <= nColumns - 1 && sheetView.CachedLinearRangeAxisManager.IsAnyColumnInFreezeRange(log + 1, nColumns - log - 1))
                return false;
            return true;
        }

		/// <summary>
		/// Gets whether the row index is a valid visible row.
		/// </summary>
		private bool IsRowVisibleIndex(int log)
		{
            // False for indices at or past RowCount, including the markers. Also false when any
            // later row up to the end is reported by IsAnyRowInFreezeRange.
            int nRows = this.sheetView.RowCount;
            if (log >= nRows)
                return false;
            if (log + 1 <= nRows - 1 && sheetView.CachedLinearRangeAxisManager.IsAnyRowInFreezeRange(log + 1, nRows - log - 1))
                return false;
            return true;
		}	

		/// <summary>
		/// Clears the map of every shape.
		/// </summary>
		internal void ClearShapeInfo()
		{
			// Only the cached ChartAnchor values are dropped; anchorRegistry entries stay, so
			// anchors can be rebuilt from them later.
			if (ContainedObjects.Count == 0)
			{
				return;
			}
            foreach (PSShape shape in ContainedObjects)
            {
                if (shape.ChartAnchor != null)
                    shape.ChartAnchor = null;
            }
		}

		/// <summary>
		/// Stores the given anchor on the shape, then lays the shape out along the changed axis,
		/// applying its current visibility and updating it if it is a chart.
		/// </summary>
		internal void AssignShapeInfo(PSShape shape, ShapeAnchor m, bool isRowChanged)
        {
            // adjust layout for this shape
            shape.ChartAnchor = m;
            Rectangle bounds = GetShapeRectangleForAxis(shape, isRowChanged, m);
            ApplyShapeBounds(shape, bounds, IsShapeVisible(shape), true, true);
        }

		/// <summary>
		/// This function is called when a range of cells is moved.
		/// </summary>
		internal void OnCellRangeMoved(int oldRowIndex, int oldColumnIndex, int row, int column, int rowCount, int columnCount)
		{
            ApplyCellRangeMove(oldRowIndex, oldColumnIndex, row, column, rowCount, columnCount, false);
        }

        /// <summary>
        /// Moves shapes along with a moved block of cells. isView true skips the index shift and
        /// only re-lays out each anchored shape; an index of -1 means that axis is not part of the
        /// move.
        /// </summary>
        internal void ApplyCellRangeMove(int oldRowIndex, int oldColumnIndex, int row, int column, int rowCount, int columnCount, bool isView)
        {
            // make sure boundaries are not exceeded.
            if (oldRowIndex != -1)
            {
                // Counts are trimmed so neither the source nor the destination runs off the sheet.
                // For example, RowCount 100, from row 95 to row 90 with 10 rows gives min(5, 10) =
                // 5.
                if (oldRowIndex + rowCount > this.sheetView.RowCount || row + rowCount > this.sheetView.RowCount)
                {
                    rowCount = Math.Min(this.sheetView.RowCount - oldRowIndex, this.sheetView.RowCount - row);
                }
            }
            if (oldColumnIndex != -1)
            {
                if (oldColumnIndex + columnCount > this.sheetView.ColumnCount || column + columnCount > this.sheetView.ColumnCount)
                {
                    columnCount = Math.Min(this.sheetView.ColumnCount - oldColumnIndex, this.sheetView.ColumnCount - column);
                }
            }

            // Returns when the block did not move, when neither axis is given, or when the old and
            // new indices disagree about which axis is used.
            if ((oldRowIndex == row && oldColumnIndex == column) || (oldRowIndex == -1 && oldColumnIndex == -1) ||
                (oldRowIndex == -1 && row != -1) || (oldColumnIndex == -1 && column != -1))
                return;

            if (ContainedObjects.Count == 0 || continueDisable)
                return;

            foreach (PSShape shape in this.ContainedObjects)
            {
                if (ShouldSkipShape(shape))
                    continue;

                // Only shapes with a cached anchor are moved, and that anchor object is edited in
                // place.
                ShapeAnchor map = shape.ChartAnchor;
                if (map == null)
                    continue;

                int lastCol = oldColumnIndex + columnCount - 1;
                int lastRow = oldRowIndex + rowCount - 1;
                bool locateInHFloatArea = this.sheetView.HasFrozenTrailingRow;
                bool locateInVFloatArea = this.sheetView.HasFrozenTrailingColumn;
                int firstTrailingRow = this.sheetView.FirstFrozenTrailingRowIndex;
                int firstTrailingColumn = this.sheetView.FirstFrozenTrailingColumnIndex;

                // A start on the ColumnCount + 1 or RowCount + 1 marker is read as the first
                // frozen trailing column or row, so it can be compared with the moved block.
                int oldRightColumn = locateInVFloatArea && map.X == this.sheetView.ColumnCount + 1 ? firstTrailingColumn : map.X;
                int oldBottomRow = locateInHFloatArea && map.Y == this.sheetView.RowCount + 1 ? firstTrailingRow : map.Y;

                // A shape that starts before the trailing rows and ends exactly on the RowCount +
                // 1 marker with zero offset has its end set to the first trailing row for now, so
                // it shifts like an ordinary index. The marker is put back below if the end still
                // lands there.
                bool fixHLT = locateInHFloatArea && map.Y < firstTrailingRow && map.Y2 == this.sheetView.RowCount + 1 && map.Height2 == 0;
                if (fixHLT)
                {
                    map.Y2 = firstTrailingRow;
                }

                bool fixBLT = locateInVFloatArea && map.X < firstTrailingColumn && map.X2 == this.sheetView.ColumnCount + 1 && map.Width2 == 0;
                if (fixBLT)
                {
                    map.X2 = firstTrailingColumn;
                }

                if (!isView)
                {
                    // shape move only. or some of it are across the affected area.
                    if ((oldRowIndex == -1 && oldColumnIndex <= oldRightColumn && (lastCol >= map.X2 || (map.Width2 == 0 && map.X2 == lastCol + 1))) ||
                        (oldColumnIndex == -1 && oldRowIndex <= oldBottomRow && (lastRow >= map.Y2 || (map.Height2 == 0 && map.Y2 == lastRow + 1))) ||
                        (oldColumnIndex <= map.X && (lastCol >= map.X2 || (map.Width2 == 0 && map.X2 == lastCol + 1)) &&
                         oldRowIndex <= map.Y && (lastRow >= map.Y2 || (map.Height2 == 0 && map.Y2 == lastRow + 1))))
                    {
                        int hType = 0;
                        int vType = 0;

                        // Deltas are the signed distance moved. For example, moving columns 2..4
                        // to column 5 gives hType 3, so X 2, X2 4 becomes X 5, X2 7. Marker
                        // indices are not shifted.
                        if (oldColumnIndex != -1)
                            hType = column - oldColumnIndex;
                        if (oldRowIndex != -1)
                            vType = row - oldRowIndex;

                        int maxCol = this.sheetView.ColumnCount + 1;
                        map.X += map.X != maxCol ? hType : 0;
                        map.X2 += map.X2 != maxCol ? hType : 0;
                        if (locateInVFloatArea && hType != 0)
                        {
                            fixBLT = map.X < firstTrailingColumn && map.X2 == firstTrailingColumn && map.Width2 == 0;
                        }

                        int maxRows = this.sheetView.RowCount + 1;
                        map.Y += map.Y != maxRows ? vType : 0;
                        map.Y2 += map.Y2 != maxRows ? vType : 0;
                        if (locateInHFloatArea && vType != 0)
                        {
                            fixHLT = map.Y < firstTrailingRow && map.Y2 == firstTrailingRow && map.Height2 == 0;
                        }
                    }
                }

                // Restores the frozen-area marker for shapes whose end still sits on the first
                // trailing column or row with zero offset.
                if (fixBLT)
                    map.X2 = this.sheetView.ColumnCount + 1;
                if (fixHLT)
                    map.Y2 = this.sheetView.RowCount + 1;

                if (shape.ChartAnchor == null)
                    shape.ChartAnchor = map;

                Rectangle bounds = GetRectangleForRange(shape, map);
                ApplyShapeBounds(shape, bounds, IsShapeVisible(shape), true, true);

                // A shape without DynamicSize keeps its size, so its end edge is recomputed from
                // the rectangle it now occupies instead of being shifted.
                if (!shape.DynamicSize)
                {
                    int rowIdentier = -1;
                    int rValue = -1;
                    GetShapeEdgeIndex(shape, ref rowIdentier, ref rValue, true);
                    map.Y2 = rowIdentier;
                    map.Height2 = rValue;

                    int columnIdentifier = -1;
                    int wValue = -1;
                    GetShapeEdgeIndex(shape, ref columnIdentifier, ref wValue, false);
                    map.X2 = columnIdentifier;
                    map.Width2 = wValue;
                }
            }
        }

		/// <summary>
		/// Gets Shape Map by unique Identifier.
		/// </summary>
		internal ShapeAnchor GetShapeInfoById(string identifier)
		{
			// Returns whatever anchorRegistry holds for the key, or its own result when the key is
			// absent, without building a new anchor.
			return anchorRegistry.GetByKey(identifier);
		}
		#endregion
	}
} 
