/*
 * Keeps shapes anchored to sheet cells in place and in order. When a row or column is inserted,
 * removed or resized, UpdateShapesForAxisChange resolves each shape's CellAnchor, decides whether
 * the shape is affected, and applies new bounds. GetCellTop, GetCellLeft, GetCellHeight and
 * GetCellWidth turn an anchor into unscaled pixels from the axis caches. They treat
 * RowCount/ColumnCount as a position past the last row or column, and RowCount+1/ColumnCount+1 as
 * a marker for the frozen trailing area, whose visible extent CalculateFrozenTrailingHeight/Width
 * measure from the active viewport. The z-order methods reorder Elements and cellAnchors together,
 * and EnsureChartNames registers chart shapes with the design-time container under unique names.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Security;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.ComponentModel.Design;
using System.ComponentModel;
using System.Xml.Schema;

using FarPoint.Win.Spread.Chart;
using FarPoint.Win.Spread.Model;
using Drawing2D = System.Drawing.Drawing2D;
using FarPoint.Win.Chart;
using FarPoint.Win;
using FarPoint.Win.Spread.Design;


namespace FarPoint.Win.Spread.DrawingSpace
{
    /// <summary>
    /// A manager class which contains a PSShape collection.
    /// </summary>
    public partial class SpreadShapesContainer : PSContainer, ISerializable, IDeserializationCallback, IPdfSupportPSObject
    {
        #region Internal Methods

        #region OnRowColumnAxisChanged

        /// <summary>
        /// Refits every contained shape after one row (b true) or column (b false) changes; a
        /// supplies the model index, whether the item is new or removed, and its previous size.
        /// Shapes that follow cells either take bounds recomputed from their anchor or are shifted
        /// by the changed item's size.
        /// </summary>
        internal void UpdateShapesForAxisChange(AxisChangeArgs a, bool b)
        {
            // With no shapes there is nothing to shift, and the Changing flag is left untouched.
            if (ContainedObjects.Count == 0)
            {
                return;
            }
            // The outer Changing value is saved and restored at the end, so the final Invalidate
            // runs only when this call is not nested inside another batch of changes.
            bool changing = Changing;
            Changing = true;
            bool changed = false;
            // Anchors are compared in view coordinates, so the model index is converted before any
            // range test.
            int viewIdx = b ? sheetView.GetViewRowFromModelRow(a.Index) : sheetView.GetViewColumnFromModelColumn(a.Index);
            int itemSize = b ? sheetView.RowAxisModel.GetSize(a.Index) : sheetView.ColumnAxisModel.GetSize(a.Index);
            // A size of 0 falls back to PreviousSize so shapes still shift by the old extent. For
            // example, deleting a 20-pixel row moves shapes below it up by 20.
            if (itemSize == 0)
            {
                itemSize = a.PreviousSize;
            }
            double scaleCoef = sheetView.ScaleDimensionX;
            // For rows, the shift also covers expanded child rows (divided back out of
            // ScaleDimensionX) and the preview row. For example, a child extent of 60 at a scale
            // of 1.5 adds 40.
            if (b && itemSize > 0)
            {
                if (sheetView.ChildRelationCount > 0)
                {
                    itemSize += Convert.ToInt32(Math.Round(GetChildRowExtent(a.Index) / scaleCoef));
                }
                itemSize += sheetView.GetPreviewRowHeight(a.Index);
            }
            foreach (PSShape item in ContainedObjects)
            {
                // Shapes that cannot change visibility are skipped entirely: they get no new
                // bounds and no UpdateShapesCollection call.
                if (!item.canChangeVisibleProperty)
                {
                    continue;
                }
                bool visDynamic = item.DynamicMove;
                bool sizeChanged = IsDynamicSizeShape(item);

                // The shape's own Changing flag is raised for the duration of its update and
                // restored to its previous value afterwards.
                bool wasChanging = item.Changing;
                item.Changing = true;

                // The stored anchor is keyed by the shape's identifier string and may be null; it
                // is only a fallback when the shape has no ShapeLocator.
                CellAnchor pos = cellAnchors.Find(item.UniqueIdentifier.ToString());
                bool itemChanged = false;
                // Only shapes that move or size with cells are recalculated; all other shapes go
                // straight to UpdateShapesCollection.
                if (visDynamic || sizeChanged)
                {
                    Rectangle rect = item.Rectangle;

                    bool shapeVisible = item.Visible;

                    // There are two cases when we need recalculate position. Shape.Position is null or shape have been deleted.
                    pos = item.ShapeLocator != null ? item.ShapeLocator : this.GetShapeRange(item, pos, a.IsRemoved ? itemSize : 0, viewIdx, b);

                    // True when the anchor's range covers the changed view index, taking into
                    // account whether the shape moves, sizes, or both.
                    bool needUpdate = IsAnchorInRange(pos, viewIdx, viewIdx, b, visDynamic, sizeChanged);
                    if (needUpdate)
                    {
                        // Column Or Row Start Deleted.
                        bool freeResize = IsInScrollableRange(item, pos);
                        // The computed anchor is pinned as the locator when a new item arrives and
                        // no locator exists yet, or when the anchor touches the frozen trailing
                        // area.
                        if ((item.ShapeLocator == null && a.IsNew) || IntersectsFrozenTrailing(pos))
                        {
                            item.ShapeLocator = pos;
                        }
                        // On removal or resize the locator is pinned first, because GetShapeBounds
                        // reads ShapeLocator. Only the changed axis is then recomputed from the
                        // cells.
                        if (!a.IsNew)
                        {
                            if (item.ShapeLocator == null)
                            {
                                item.ShapeLocator = pos;
                            }
                            rect = GetShapeBounds(item, b);
                            ApplyShapeBounds(item, rect, freeResize, true, true);
                            itemChanged = true;
                        }
                        else if (item.ShapeLocator != null)
                        {
                            rect = GetShapeBounds(item, b);
                            ApplyShapeBounds(item, rect, freeResize, true, true);
                            itemChanged = true;
                        }
                        else
                        {
                            // An insertion inside an unlocated, size-following shape stretches it
                            // by the new item's size. For example, a 50-pixel-high shape with a
                            // 20-pixel row inserted becomes 70.
                            if (sizeChanged)
                            {
                                if (b)
                                {
                                    rect.Height += itemSize;
                                }
                                else
                                {
                                    rect.Width += itemSize;
                                }
                                ApplyShapeBounds(item, rect, true, false, true);
                                itemChanged = true;
                            }
                        }
                    }
                    else
                    {
                        //No visible shapes. 
                        if (visDynamic)
                        {
                            // A shape that starts after the changed item only slides: down on
                            // insert, up on delete. For example, Y=100 with a 20-pixel row deleted
                            // above it becomes Y=80.
                            if (b && pos.StartRow > viewIdx)
                            {
                                rect.Y = rect.Y + (a.IsNew ? itemSize : -itemSize);
                                ApplyShapeBounds(item, rect, true, false, true);
                                itemChanged = true;
                            }
                            else if (!b && pos.StartColumn > viewIdx)
                            {
                                rect.X = rect.X + (a.IsNew ? itemSize : -itemSize);
                                ApplyShapeBounds(item, rect, true, false, true);
                                itemChanged = true;
                            }
                            else
                            {
                                // Shapes lying before the changed item keep their bounds.
                                UpdateShapesCollection(item);
                            }
                        }
                    }
                }
                else
                {
                    UpdateShapesCollection(item);
                }

                // A single changed shape is enough to request one repaint of the parent once the
                // loop has finished.
                changed |= itemChanged;
                item.Changing = wasChanging;
            }

            Changing = changing;
            // The repaint is skipped while an outer batch still holds Changing, and also when
            // there is no parent.
            if (changed && !Changing && Parent != null)
            {
                Parent.Invalidate();
            }
        }

		/// <summary>
		/// The axis flag is the reverse of the caller convention used elsewhere: b false scans the
		/// locator's rows, b true scans its columns. The scan returns true at the first visible
		/// index in the inclusive range, and false for a null shape or a missing locator.
		/// </summary>
		private bool HasVisibleCells(PSShape a, bool b)
		{
			if ((a == null) || (a != null && a.ShapeLocator == null))
			{
				return false;
			}
			int start = !b ? a.ShapeLocator.StartRow : a.ShapeLocator.StartColumn;
			int end = !b ? a.ShapeLocator.EndRow : a.ShapeLocator.EndColumn;
			for (int i = start; i <= end; i++)
			{
				if (!b)
				{
					if (sheetView.GetRowVisible(i))
					{
						return true;
					}
				}
				else
				{
					if (sheetView.GetColumnVisible(i))
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Prefers the live ShapeLocator over the stored anchor. A shape with neither counts as
		/// outside, and otherwise the answer comes from IsInScrollableRange.
		/// </summary>
		internal bool IsShapeWithinViewport(PSShape a)
		{
			if (a == null)
			{
				return false;
			}
			CellAnchor pos = a.ShapeLocator;
			if (pos == null)
			{
				pos = cellAnchors.Find(a.UniqueIdentifier.ToString());
			}
			return (pos == null) ? false : IsInScrollableRange(a, pos);
		}

		/// <summary>
		/// b arrives as the dynamic-size result. A DynamicSize camera shape that did not qualify as
		/// dynamic-size is still treated as movable when its source range has no visible rows or no
		/// visible columns. In every other case b is returned unchanged.
		/// </summary>
		private bool ResolveDynamicMove(PSShape a, bool b)
		{
			if (!b && a.DynamicSize && a is SpreadCameraShape)
			{
				bool rowsVisible = false;
				bool columnsVisible = false;
				((SpreadCameraShape)a).IsRangeVisible(out rowsVisible, out columnsVisible);
				b = !rowsVisible || !columnsVisible;
			}
			return b;
		}

		/// <summary>
		/// Decides whether an anchor that uses the frozen trailing marker (RowCount+1 or
		/// ColumnCount+1) still shows on screen. The column test must pass first, and the rows are
		/// then checked the same way; the result is true only when both pass.
		/// </summary>
		private bool IntersectsFrozenTrailing(CellAnchor a)
		{
			int actTrailingColCount = sheetView.ColumnCount - sheetView.FrozenTrailingColumnCount;
			int actTrailingRowCount = sheetView.RowCount - sheetView.FrozenTrailingRowCount;

			// start or end object column with FrozenTrailing
			bool bothOff = ((a.StartColumn == sheetView.ColumnCount + 1) ||
				(a.EndColumn == sheetView.ColumnCount + 1));

			// Start & End Object Column with FrozenTrailing 
			bool bothOn = ((a.StartColumn == sheetView.ColumnCount + 1) &&
				(a.EndColumn == sheetView.ColumnCount + 1));

			// The marker maps to the first trailing column at the start, and to the last
			// scrollable column at the end. A plain end column with no extra offset is exclusive,
			// so it steps back by one. For example, with ColumnCount 10 and two trailing columns,
			// a start of 11 becomes 8 and an end of 11 becomes 7.
			int startCalculatedColumn = (a.StartColumn == sheetView.ColumnCount + 1) ?
				actTrailingColCount : a.StartColumn;

			int endCalculatedColumn = (a.EndColumn == sheetView.ColumnCount + 1) ?
				actTrailingColCount - 1 :
				(a.ColumnSpanExtra == 0) ? a.EndColumn - 1 : a.EndColumn;

			bool skip = false;
			if (!(bothOn))
			{
				// An end placed past the last column with a positive offset is accepted without a
				// visibility scan.
				if (endCalculatedColumn == sheetView.ColumnCount && a.ColumnSpanExtra > 0)
				{
					skip = true;
				}
				else
				{
					// The column test passes if any column in the mapped range is visible.
					if (startCalculatedColumn <= endCalculatedColumn &&
						sheetView.CachedLinearRangeAxisManager.HasVisibleColumnInRange(startCalculatedColumn, endCalculatedColumn - startCalculatedColumn + 1))
					{
						skip = true;
					}
				}
			}

			// ending column major divider, display shape
			if (!skip && bothOff)
			{
				// A range that crosses the scrollable/trailing boundary passes as long as the
				// trailing columns currently occupy some width on screen.
				int height = GetFrozenTrailingWidth();
				skip = height > 0 ? true : false;
			}

			// The column-named variables are reused for the row pass. skip is reset so that the
			// final result reflects the row test.
			if (skip)
			{
				skip = false;
				startCalculatedColumn = (a.StartRow == sheetView.RowCount + 1) ?
					actTrailingRowCount :	//RowCount - FrozenTrailingRowCount
					a.StartRow;

				endCalculatedColumn = (a.EndRow == sheetView.RowCount + 1) ?
					actTrailingRowCount - 1 :
					(a.RowSpanExtra == 0) ? a.EndRow - 1 : a.EndRow;

				bothOn = ((a.StartRow == sheetView.RowCount + 1) &&
					(a.EndRow == sheetView.RowCount + 1));

				if (!(bothOn))
				{
					if (endCalculatedColumn == sheetView.RowCount && a.RowSpanExtra > 0)
					{
						skip = true;
					}
					else
					{
						if (startCalculatedColumn <= endCalculatedColumn &&
							sheetView.CachedLinearRangeAxisManager.HasVisibleRowInRange(startCalculatedColumn, endCalculatedColumn - startCalculatedColumn + 1))
						{
							skip = true;
						}
					}
				}

				bothOff = ((a.StartRow == sheetView.RowCount + 1) ||
					(a.EndRow == sheetView.RowCount + 1));

				if (!(skip) && bothOff)
				{
					int height = GetFrozenTrailingHeight();
					skip = height > 0 ? true : false;
				}
			}
			return skip;
		}

		/// <summary>
		/// Reports whether a cell-following shape currently lies in a visible part of the sheet.
		/// Shapes that do not move with cells, that ResolveDynamicMove rejects, that have no
		/// anchor, or whose anchor ends past both the last row and the last column with positive
		/// offsets all count as in range. Marker anchors are delegated to IntersectsFrozenTrailing.
		/// Otherwise a column test and then a row test must both pass.
		/// </summary>
		internal bool IsInScrollableRange(PSShape a, CellAnchor b)
		{
			bool usesFreeSize = IsDynamicSizeShape(a);
			if (!a.DynamicMove || !ResolveDynamicMove(a, usesFreeSize) || b == null || 
				(b.EndColumn == sheetView.ColumnCount && (b.ColumnSpanExtra > 0) && 
				b.EndRow == sheetView.RowCount && (b.RowSpanExtra > 0)))
			{
				return true;
			}

			int startRealColumn = b.StartColumn;
			int endRealColumn = startRealColumn;
			// Any edge in the frozen trailing area is handled by the marker-aware routine instead.
			if (b.StartColumn == sheetView.ColumnCount + 1 || b.EndColumn == sheetView.ColumnCount + 1 ||
				b.StartRow == sheetView.RowCount + 1 || b.EndRow == sheetView.RowCount + 1)
			{
				return IntersectsFrozenTrailing(b);
			}

			// Only dynamic-size shapes test their whole span; a shape that only moves is judged by
			// its start column alone. An end column with no extra offset is exclusive, so an
			// anchor over columns 3..5 checks columns 3..4.
			if (usesFreeSize)
			{
				endRealColumn = b.ColumnSpanExtra == 0 && b.EndColumn > 0 ? b.EndColumn - 1 : b.EndColumn;
			}
			bool skip = false;
			if (b.EndColumn == sheetView.ColumnCount && b.ColumnSpanExtra > 0)
			{
				skip = true;
			}
			else
			{
				// The end is never allowed below the start, and the scan is clamped to
				// ColumnCount-1 so that an end past the grid cannot overrun the axis.
				endRealColumn = endRealColumn < startRealColumn ?
					startRealColumn : endRealColumn;
				if (startRealColumn <= endRealColumn && startRealColumn < sheetView.ColumnCount &&
					sheetView.CachedLinearRangeAxisManager.HasVisibleColumnInRange(startRealColumn, Math.Min(endRealColumn, sheetView.ColumnCount - 1) - startRealColumn + 1))
				{
					skip = true;
				}
			}

			int actTrailingColCount = sheetView.ColumnCount - sheetView.FrozenTrailingColumnCount;
			// Check if shape spans Major divider
			if (!skip && sheetView.FrozenTrailingColumnCount > 0 && startRealColumn < actTrailingColCount &&
				endRealColumn >= actTrailingColCount)
			{
				int height = GetFrozenTrailingWidth();
				skip = height > 0 ? true : false;
			}

			if (skip)
			{
				// The row pass mirrors the column pass, with RowCount, RowSpanExtra and the
				// trailing height in place of their column counterparts.
				startRealColumn = b.StartRow;
				if (usesFreeSize)
				{
					endRealColumn = b.RowSpanExtra == 0 && b.EndRow > 0 ? b.EndRow - 1 : b.EndRow;
				}
				else
				{
					endRealColumn = startRealColumn;
				}

				bool skipLocal = false;
				if (b.EndRow == sheetView.RowCount && b.RowSpanExtra > 0)
				{
					skipLocal = true;
				}
				else
				{
					endRealColumn = endRealColumn < startRealColumn ?
						startRealColumn : endRealColumn;
					if (startRealColumn <= endRealColumn && startRealColumn < sheetView.RowCount &&
						sheetView.CachedLinearRangeAxisManager.HasVisibleRowInRange(startRealColumn, Math.Min(endRealColumn, sheetView.RowCount - 1) - startRealColumn + 1))
					{
						skipLocal = true;
					}

					int actTrailingRowCount = sheetView.RowCount - sheetView.FrozenTrailingRowCount;
					// Check if shape spans Major divider
					if (!skipLocal && startRealColumn < actTrailingRowCount && endRealColumn >= actTrailingRowCount)
					{
						int height = GetFrozenTrailingHeight();
						skipLocal = height > 0 ? true : false;
					}
				}

				// skip is already true here, so the result equals the row test.
				skip = skip && skipLocal;
			}
			return skip;
		}
		#endregion

		/// <summary>
		/// Builds the anchor's rectangle in unscaled sheet pixels from the four edge and extent
		/// helpers; the shape's current bounds play no part.
		/// </summary>
		internal Rectangle GetCellBounds(CellAnchor a)
		{
			int top = GetCellTop(a);
			int height = GetCellHeight(a);
			int left = GetCellLeft(a);
			int width = GetCellWidth(a);
			return new Rectangle(left, top, width, height);
		}


		
		/// <summary>
		/// Recomputes only the given axis from the shape's ShapeLocator; a null locator leaves the
		/// bounds unchanged.
		/// </summary>
		private Rectangle GetShapeBounds(PSShape a, bool b)
		{
			return GetBoundsForRange(a, b, a.ShapeLocator);
		}

		/// <summary>
		/// Recomputes both axes from the anchor. Position comes from cells only when the shape
		/// moves with them, and size only when it sizes with them; a null anchor returns the
		/// current rectangle.
		/// </summary>
		private Rectangle GetBoundsForCell(PSShape a, CellAnchor b)
		{
			Rectangle r = a.Rectangle;
			if (b == null)
			{
				return a.Rectangle;
			}
            bool freeMove = a.DynamicMove;
			bool sizeMove = IsDynamicSizeShape(a);
			int xp = r.X;
			int yp = r.Y;
			int width = r.Width;
			int height = r.Height;
			if (freeMove)
			{
				yp = GetCellTop(b);
				xp = GetCellLeft(b);
			}
			if (sizeMove)
			{
				height = GetCellHeight(b);
				width = GetCellWidth(b);
			}
			return new Rectangle(xp, yp, width, height);
		}
		
		/// <summary>
		/// b true recomputes Y and Height from rows, b false recomputes X and Width from columns.
		/// The other axis and a null anchor keep the shape's current values.
		/// </summary>
		internal Rectangle GetBoundsForRange(PSShape a, bool b, CellAnchor c)
		{
			Rectangle rectangle;
			Rectangle r = a.Rectangle;
			if (c != null)
			{
				bool freeMove = a.DynamicMove;
				bool sizeMove = IsDynamicSizeShape(a);

				int xp = a.Rectangle.X;
				int yp = a.Rectangle.Y;
				int width = a.Rectangle.Width;
				int height = a.Rectangle.Height;
				if (b)
				{
					yp = freeMove ? GetCellTop(c) : a.Rectangle.Y;
					height = sizeMove ? GetCellHeight(c) : a.Rectangle.Height;
				}
				else
				{
					xp = freeMove ? GetCellLeft(c) : r.X;
					width = sizeMove ? GetCellWidth(c) : r.Width;
				}
				rectangle = new Rectangle(xp, yp, width, height);
			}
			else
			{
				rectangle = a.Rectangle;
			}
			return rectangle;
		}
		
		/// <summary>
		/// Measures the anchor's vertical extent: the rest of the start row after the Order offset,
		/// plus the rows in between, plus RowSpanExtra into the end row. At zoom 1 with 20-pixel
		/// rows, StartRow 2 with Order 5 and EndRow 4 with RowSpanExtra 8 give 15 + 20 + 8 = 43.
		/// </summary>
		internal int GetCellHeight(CellAnchor a)
		{
			int height = 0;
			int calculatedHeight = -1;

			int actTrailingRowCount = sheetView.RowCount - sheetView.FrozenTrailingRowCount;

			// An edge at RowCount lies past the last row, so the offsets alone contribute pixels
			// there.
			if (a.EndRow == sheetView.RowCount && a.StartRow == sheetView.RowCount)
			{
				height = a.RowSpanExtra - a.Order;
			}
			else if (a.EndRow == sheetView.RowCount && a.StartRow != sheetView.RowCount)
			{
				height = a.RowSpanExtra;
			}

			double scaleFactor = sheetView.ScaleDimensionX;
			// An edge at the trailing marker is clamped to what the frozen trailing rows show on
			// screen, converted back to unscaled pixels. A range lying wholly inside that area
			// never goes below 1.
			if (a.EndRow == sheetView.RowCount + 1 && a.StartRow == sheetView.RowCount + 1)
			{
				calculatedHeight = GetFrozenTrailingHeight();
				height = Math.Min(a.RowSpanExtra - a.Order, (int)Math.Round(calculatedHeight / scaleFactor) - a.Order);
				height = Math.Max(1, height);
			}
			else if (a.EndRow == sheetView.RowCount + 1 && a.StartRow < sheetView.RowCount)
			{
				calculatedHeight = GetFrozenTrailingHeight();
				height = Math.Min(a.RowSpanExtra, (int)Math.Round(calculatedHeight / scaleFactor));
			}
			else if (a.StartRow == sheetView.RowCount + 1 && a.EndRow < sheetView.RowCount + 1)
			{
				calculatedHeight = GetFrozenTrailingHeight();
				height += Math.Max(Math.Min((int)Math.Round(calculatedHeight / scaleFactor) - a.Order, (int)Math.Round(calculatedHeight / scaleFactor)), 1);
			}
			else if (a.StartRow < actTrailingRowCount && a.EndRow >= actTrailingRowCount)
			{
				calculatedHeight = GetFrozenTrailingHeight();
				height += (int)Math.Round(calculatedHeight / scaleFactor);
			}

			// Markers are mapped to real row indexes: the end becomes the last scrollable row and
			// the start becomes the first trailing row.
			int end = (a.EndRow == sheetView.RowCount + 1) ? actTrailingRowCount - 1 : a.EndRow;
			int start = (a.StartRow == sheetView.RowCount + 1) ?
				actTrailingRowCount :	//RowCount - FrozenTrailingRowCount
				a.StartRow;
				
			if (sheetView.ChildRelationCount > 0)
			{
				// when children are visible, rows heights should be calculated individually
				// since full linear range axis cannot decide which row contains how many children
				for (int i = start; i <= end && i < sheetView.RowCount; i++)
				{
					// Child extents are summed row by row. The start row loses its Order offset
					// but keeps at least 1, and the end row contributes at most RowSpanExtra.
					int children = GetRowOffset(i);
					if (a.StartRow == a.EndRow)
					{
						// For a single-row anchor: a hidden row gives 0, an offset at or past the
						// row's end gives 1, and otherwise the span between the two offsets is
						// used, capped by the row.
						if (children == 0)
							height = 0;
						else if (children <= a.Order)
							height = 1;
						else
							height = Math.Min(a.RowSpanExtra - a.Order, children - a.Order);
					}
					else if (i == a.StartRow && children > 0)
						height += Math.Max(children - Math.Min(a.Order, children), 1);
					else if (i == a.EndRow && children > 0)
						height += Math.Min(a.RowSpanExtra, children);
					else
						height += children;
				}
			}
			else
			{
				if (start < sheetView.RowCount && start <= end)
				{
					int extraEnd = sheetView.CachedLinearRangeAxisManager.GetZoomedRowSize(start);
					// The single-row rule here is the same as in the child branch, but applied to
					// the cached zoomed row size.
					if (a.StartRow == a.EndRow)
					{
						if (extraEnd == 0)
							height = 0;
						else if (extraEnd <= a.Order)
							height = 1;
						else
							height = Math.Min(a.RowSpanExtra - a.Order, extraEnd - a.Order);
					}
					else
					{
						if ((a.StartRow < sheetView.RowCount) && extraEnd > 0)
						{
							height += Math.Max(extraEnd - Math.Min(a.Order, extraEnd), 1);
							// The start and end rows have already been counted with their offsets,
							// so the range is narrowed before the middle span is summed.
							start++;
						}
						if (a.EndRow < sheetView.RowCount)
						{
							extraEnd = sheetView.CachedLinearRangeAxisManager.GetZoomedRowSize(a.EndRow);
							height += Math.Min(a.RowSpanExtra, extraEnd);
							end--;
						}
						else if (end == sheetView.RowCount)
						{
							end--;
						}

						if (start <= end)
						{
							// The middle rows come from one cached span query, divided by the
							// scale and rounded half away from zero.
							var extra = axisSizeCache.GetZoomedRowSpan(start, end - start + 1);
							height += (int)Math.Round(extra / scaleFactor, MidpointRounding.AwayFromZero);
						}
					}
				}
			}
			return height;
		}
		
		/// <summary>
		/// On-screen height of the frozen trailing rows that stick to the bottom edge, in scaled
		/// pixels. It is 0 when there are no such rows or the sheet has no RalraNo parent.
		/// </summary>
		internal int GetFrozenTrailingHeight()
		{
			return CalculateFrozenTrailingHeight(Parent as RalraNo, sheetView);
		}

		/// <summary>
		/// The trailing rows sit just below the last viewport row. Scrollable rows are summed from
		/// the first unfrozen row until they reach that boundary. Whatever part of the boundary
		/// they do not fill is the visible trailing height; the result is 0 without RalraNo,
		/// trailing rows, or edge sticking.
		/// </summary>
		internal static int CalculateFrozenTrailingHeight(RalraNo spread, SheetView sv)
		{
			int height = 0;
			if (spread != null)
			{
				SpreadView sp = spread.ActiveView;
				int actTrailColCount = sv.FrozenTrailingRowCount;
				if (actTrailColCount > 0 && sv.IsTrailingRowStickToEdge())
				{
					double scale = sv.ScaleDimensionX;
					GridLayout2 rg = sp.GetViewportLayout(true);
					int trailRow = rg.RowCount;

					// this is the lowest row which should contain visible trailing shape. 
					int leftBoundaryForTrailingShape = sp.GetViewportHeight(trailRow - 1, true) +
						SpreadShapesContainer.GetFrozenOffset(rg, true, spread, sv);

					int viewSum = 0;
					// Minimal row for which trailing shape return visible
					int actViewStartTrailingRow = 0;
					int actNormalTill = sv.RowCount - actTrailColCount;

					// The summation stops as soon as the boundary is reached, so viewSum only
					// exceeds the boundary when the scrollable rows overflow the viewport.
					for (int j = sv.FrozenRowCount; j < actNormalTill; j++)
					{
						// take integer sum to fixed "antialiasing issue".
						viewSum += (int)Math.Round(GetExpandedRowOffset(j, spread, sv) * scale);
						if (viewSum >= leftBoundaryForTrailingShape)
						{
							break;
						}
					}

					// ending row divider, display shape
					if (leftBoundaryForTrailingShape > viewSum)
					{
						// Trailing shape visilbe. but a part of it can be invisible due to scrolling.
						// invisible trailing shape part
						if (!sp.Owner.ScrollBarMaxAlign)
						{
							int indx = ResolveRowStart(actNormalTill - 1, sv);
							if (indx < sv.FrozenRowCount)
							{
								viewSum = 0;
							}
							else
							{
								viewSum = (int)Math.Round(GetExpandedRowOffset(indx, spread, sv) * scale);
							}

						}
						height = leftBoundaryForTrailingShape - viewSum;
					}
					else
					{
						viewSum = 0;
						// With max alignment and pixel scrolling, rows are summed backwards from
						// the last scrollable row. The row that overshoots the boundary is then
						// removed again, leaving the largest whole-row total that fits.
						if (sp.Owner.ScrollBarMaxAlign && sp.VerticalScrollbarMode != VerticalScrollMode.Row &&
							sp.VerticalScrollbarMode != VerticalScrollMode.PixelAndRow)
						{
							for (actViewStartTrailingRow = actNormalTill - 1; actViewStartTrailingRow >= sv.FrozenRowCount; actViewStartTrailingRow--)
							{
								viewSum += (int)Math.Round(GetExpandedRowOffset(actViewStartTrailingRow, spread, sv) * scale);
								if (viewSum > leftBoundaryForTrailingShape)
								{
									break;
								}
							}
							if (actViewStartTrailingRow >= sv.FrozenRowCount && viewSum > leftBoundaryForTrailingShape)
							{
								viewSum -= (int)Math.Round(GetExpandedRowOffset(actViewStartTrailingRow, spread, sv) * scale);
							}
						}
						else
						{
							// In row-based scroll modes, or when the resolved row is frozen,
							// nothing is subtracted. With max alignment in row modes, viewSum
							// equals the boundary, so the height stays 0.
							if (!sp.Owner.ScrollBarMaxAlign)
							{
								int indx = ResolveRowStart(actNormalTill - 1, sv);
								if (indx < sv.FrozenRowCount || sp.VerticalScrollbarMode == VerticalScrollMode.Row ||
									sp.VerticalScrollbarMode == VerticalScrollMode.PixelAndRow)
								{
									viewSum = 0;
								}
								else
								{
									viewSum = (int)Math.Round(GetExpandedRowOffset(indx, spread, sv) * scale);
								}
							}
							else
							{
								viewSum = leftBoundaryForTrailingShape;
							}
						}

						if (leftBoundaryForTrailingShape > viewSum)
						{
							height = leftBoundaryForTrailingShape - viewSum;
						}
					}
				}
			}
			return height;
		}

		/// <summary>
		/// Re-applies bounds along one axis (a true for rows) to every shape that is not locked.
		/// The anchor comes from ShapeLocator, or is computed with view index -1 when no locator
		/// exists.
		/// </summary>
		internal void UpdateShapePositions(bool a)
		{
			int end = a ? sheetView.RowCount - sheetView.FrozenTrailingRowCount : 
                sheetView.ColumnCount - sheetView.FrozenTrailingColumnCount;

			foreach (PSShape item in ContainedObjects)
			{
				if (IsLockedShape(item))
					continue;
				CellAnchor pos = cellAnchors.Find(item.UniqueIdentifier.ToString());
				CellAnchor backedUpPos = item.ShapeLocator;
				backedUpPos = backedUpPos != null ? backedUpPos : GetShapeRange(item, pos, 0, -1, a);
				bool freeResize = IsInScrollableRange(item, backedUpPos);
				Rectangle r = GetBoundsForRange(item, a, backedUpPos);
				ApplyShapeBounds(item, r, freeResize, true, true);
			}
		}
		
		/// <summary>
		/// Column counterpart of GetFrozenTrailingHeight; it is 0 when the parent is not a RalraNo.
		/// </summary>
		internal int GetFrozenTrailingWidth()
		{
			return CalculateFrozenTrailingWidth(Parent as RalraNo, sheetView);
		}

		/// <summary>
		/// Mirrors CalculateFrozenTrailingHeight for columns. It sums GetColumnWidth instead of
		/// expanded row offsets, and takes the boundary from the layout's column size; the result
		/// is never negative.
		/// </summary>
		internal static int CalculateFrozenTrailingWidth(RalraNo spread, SheetView sv)
		{
			int width = 0;
			if (spread != null)
			{
				SpreadView sp = spread.ActiveView;
                int actTrailColCount = sv.FrozenTrailingColumnCount;
                bool trailingExist = actTrailColCount > 0 && sv.IsTrailingColumnStickToEdge();
                if (trailingExist)
                {
                    int actColCount = sv.ColumnCount;
                    // major divider. If FrozenTrailingColumnCount = 0 this member will 
                    // return boundary column.
                    int actMajorDivider = actColCount - actTrailColCount;
                    GridLayout2 rg = sp.GetViewportLayout(true);
                    double coef = sv.ScaleDimensionX;

                    // this is the rightmost column which should contain visible trailing shape. 
                    int trailCol = rg.ColumnCount;
                    int leftBoundaryForTrailingShape = rg.GetColumnSize(trailCol - 1) +
						SpreadShapesContainer.GetFrozenOffset(rg, false, spread, sv);

					int viewSum = 0;

					// Minimal column for which trailing shape return visible
					int actViewStartTrailingColumn = 0;

					// Scaled column widths are summed from the first unfrozen column up to the
					// trailing columns, stopping once the right boundary is reached.
					for (int j = sv.FrozenColumnCount; j < actMajorDivider; j++)
					{
						// take integer sum to fixed "antialiasing issue".
						viewSum += (int)Math.Round(sv.GetColumnWidth(j) * coef);
						if (viewSum >= leftBoundaryForTrailingShape)
						{
							break;
						}
					}

					// ending column divider, display shape
					if (leftBoundaryForTrailingShape > viewSum)
					{
						// Trailing shape visilbe. but a part of it can be invisible due to scrolling.
						// invisible trailing shape part
						if (!sp.Owner.ScrollBarMaxAlign)
						{
							// Without max alignment, the subtracted amount becomes the width of
							// the column ResolveColumnStart returns, or 0 when that column is
							// frozen.
							int indx = ResolveColumnStart(actMajorDivider - 1, sv);
							if (indx < sv.FrozenColumnCount)
							{
								viewSum = 0;
							}
							else
							{
								viewSum = (int)Math.Round(sv.GetColumnWidth(indx) * coef);
							}

						}
						width = leftBoundaryForTrailingShape - viewSum;
					}
					else
					{
						viewSum = 0;

						// Align by max
						if (sp.Owner.ScrollBarMaxAlign && sp.HorizontalScrollbarMode != HorizontalScrollMode.Column &&
							sp.HorizontalScrollbarMode != HorizontalScrollMode.PixelAndColumn)
						{
							// This backward walk drops the column that overshoots, so viewSum is
							// the widest whole-column total that fits before the boundary.
							for (actViewStartTrailingColumn = actMajorDivider - 1; actViewStartTrailingColumn >= sv.FrozenColumnCount; actViewStartTrailingColumn--)
							{
								viewSum += (int)Math.Round(sv.GetColumnWidth(actViewStartTrailingColumn) * coef);
								if (viewSum > leftBoundaryForTrailingShape)
								{
									break;
								}
							}
							if (actViewStartTrailingColumn >= sv.FrozenColumnCount && viewSum > leftBoundaryForTrailingShape)
							{
								viewSum -= (int)Math.Round(sv.GetColumnWidth(actViewStartTrailingColumn) * coef);
							}
						}
						else
						{
							if (!sp.Owner.ScrollBarMaxAlign)
							{
								int indx = ResolveColumnStart(actMajorDivider - 1, sv);
								if (indx < sv.FrozenColumnCount || sp.HorizontalScrollbarMode == HorizontalScrollMode.Column ||
									sp.HorizontalScrollbarMode == HorizontalScrollMode.PixelAndColumn)
								{
									viewSum = 0;
								}
								else
								{
									viewSum = (int)Math.Round(sv.GetColumnWidth(indx) * coef);
								}
							}
							else
							{
								viewSum = leftBoundaryForTrailingShape;
							}
						}

						if (leftBoundaryForTrailingShape > viewSum)
						{
							width = leftBoundaryForTrailingShape - viewSum;
						}
					}
				}
			}
			return Math.Max(width, 0);
		}
		/// <summary>
		/// Corrects a layout edge position by subtracting the scaled size of all frozen trailing
		/// rows or columns (b true for rows), then adding the layout size at -1 minus the scaled
		/// size of the frozen leading ones. With GetRowSize(RowCount)=500, two 20-pixel trailing
		/// rows at scale 1, and GetRowSize(-1)=30 against 30 pixels of frozen rows, the result is
		/// 500 - 40 + 0 = 460.
		/// </summary>
		private static int GetFrozenOffset(GridLayout2 a, bool b, RalraNo c, SheetView d)
		{
			// get cell, pixel starting position.
			int idx = b ? a.RowCount : a.ColumnCount;
			double coef = d.ScaleDimensionX;
			int start = b ? a.GetRowSize(idx) : a.GetColumnSize(idx);
			int topPos = start;

			// get all lower part sum
			int lowerSum = 0;	// sum of lower trailing area pixels
			int maxAxis = b ? d.RowCount : d.ColumnCount;
			int trailCount = b ? d.FrozenTrailingRowCount : d.FrozenTrailingColumnCount;
			// The start is clamped at 0 so that a trailing count larger than the axis cannot push
			// the loop below index 0.
			int startAxisLower = Math.Max(0, maxAxis - trailCount);
            for (int i = maxAxis - 1; i >= startAxisLower; i--)
			{
				// take into account only visible rows/columns and integers(To fix antialiasing issue)
				lowerSum += (int)Math.Round((b ? SpreadShapesContainer.GetExpandedRowOffset(i, c, d) : d.GetColumnWidth(i)) * coef);
			}

			// get all upper part sum
			int upperSum = 0;	// sum of upper trailing area pixels
			int limAxisUpper = 0;
			int frozenCount = b ? d.FrozenRowCount : d.FrozenColumnCount;
			if (frozenCount > 0)
			{
				int tmp = b ? a.GetRowSize(-1) : a.GetColumnSize(-1);
				limAxisUpper = tmp;
				for (int i = 0; i < frozenCount; i++)
				{
					// take into account only visible rows/columns and integers(To fix antialiasing issue)
					upperSum += (int)Math.Round((b ? SpreadShapesContainer.GetExpandedRowOffset(i, c, d) : d.GetColumnWidth(i)) * coef);
				}
			}
			return topPos - lowerSum + (limAxisUpper - upperSum);
		}
		
		/// <summary>
		/// Column counterpart of GetCellHeight, without the child-row branch. Index and
		/// ColumnSpanExtra are doubled while formulas are displayed. At zoom 1 with 50-pixel
		/// columns, columns 1..3 with Index 10 and ColumnSpanExtra 5 give 40 + 50 + 5 = 95.
		/// </summary>
		internal int GetCellWidth(CellAnchor a)
		{
			int width = 0;
			int calculatedWidth = -1;

			int actTrailingColCount = sheetView.ColumnCount - sheetView.FrozenTrailingColumnCount;

			int scaleLevel = sheetView.AsWorksheet().View.DisplayFormulas ? 2 : 1;
			int ofsEnd = a.ColumnSpanExtra * scaleLevel;
			int ofsStart = a.Index * scaleLevel;

			if (a.EndColumn == sheetView.ColumnCount && a.StartColumn == sheetView.ColumnCount)
			{
				width = ofsEnd - ofsStart;
			}
			else if (a.EndColumn == sheetView.ColumnCount && a.StartColumn != sheetView.ColumnCount)
			{
				width = ofsEnd;
			}

			double scaleFactor = sheetView.ScaleDimensionX;
			// Edges at the trailing marker are clamped to the on-screen trailing width, and the
			// result never drops below 1 when both edges lie there.
			if (a.EndColumn == sheetView.ColumnCount + 1 && a.StartColumn == sheetView.ColumnCount + 1)
			{
                    calculatedWidth = GetFrozenTrailingWidth();
					int width1 = ofsEnd - ofsStart;
					int width2 = (int)Math.Round(calculatedWidth / scaleFactor) - ofsStart;
                    width = Math.Min(width1, width2);
                    width = Math.Max(1, width);
			}
			else if (a.EndColumn == sheetView.ColumnCount + 1 && a.StartColumn < sheetView.ColumnCount)
			{
                    calculatedWidth = GetFrozenTrailingWidth();
                    width = Math.Min(ofsEnd, (int)Math.Round(calculatedWidth / scaleFactor));
			}
			else if (a.StartColumn == sheetView.ColumnCount + 1)
			{
                    calculatedWidth = GetFrozenTrailingWidth();
					int tmp1 = Math.Min((int)Math.Round(calculatedWidth / scaleFactor) - ofsStart, (int)Math.Round(calculatedWidth / scaleFactor));
					width += Math.Max(tmp1, 1);
			}
			else if (a.StartColumn < actTrailingColCount && a.EndColumn >= actTrailingColCount)
				{
					calculatedWidth = GetFrozenTrailingWidth();
					width += (int)Math.Round(calculatedWidth / scaleFactor);
			}

			int end = (a.EndColumn == sheetView.ColumnCount + 1) ? actTrailingColCount - 1 : a.EndColumn;
			int start = (a.StartColumn == sheetView.ColumnCount + 1) ?
				actTrailingColCount : a.StartColumn;

            if (start < sheetView.ColumnCount && start <= end)
            {
                int extraEnd = sheetView.CachedLinearRangeAxisManager.GetZoomedColumnSize(start);
                if (a.StartColumn == a.EndColumn)
                {
                    if (extraEnd == 0)
                        width = 0;
                    else if (extraEnd <= ofsStart)
                        width = 1;
                    else
                        width = Math.Min(ofsEnd - ofsStart, extraEnd - ofsStart);
                }
                else
                {
                    // Edge columns are counted with their offsets and then removed from the range,
                    // so the cached middle span covers only the whole columns between them.
                    if ((a.StartColumn < sheetView.ColumnCount) && extraEnd > 0)
                    {
                        width += Math.Max(extraEnd - Math.Min(ofsStart, extraEnd), 1);
                        start++;
                    }
                    if (a.EndColumn < sheetView.ColumnCount)
                    {
                        extraEnd = sheetView.CachedLinearRangeAxisManager.GetZoomedColumnSize(a.EndColumn);
                        width += Math.Min(ofsEnd, extraEnd);
                        end--;
                    }
                    else if (end == sheetView.ColumnCount)
                    {
                        end--;
                    }

                    if (start <= end)
                    {
                        var extra = axisSizeCache.GetZoomedColumnSpan(start, end - start + 1);
                        width += (int)Math.Round(extra / scaleFactor, MidpointRounding.AwayFromZero);
                    }
                }
            }
			return width;
		}

		/// <summary>
		/// Computes the anchor's top edge in unscaled pixels. It takes the scaled Order offset
		/// (capped at the start row's height), adds both values GetRowBounds returns for the row
		/// just before the start row, and adds the trailing height once if those rows include the
		/// trailing boundary, then divides by the scale. At zoom 1, with GetRowBounds giving 40 and
		/// 20, StartRow 3 and Order 5 yield 65.
		/// </summary>
		internal int GetCellTop(CellAnchor a)
		{
			double scaleFactor = sheetView.ScaleDimensionX;
			int offsetStart = a.StartRow;
			int startOffsetStart = (int)Math.Round(a.Order * scaleFactor, MidpointRounding.AwayFromZero);

			double height = 0, extraHeightStart = -1;
			int actTrailingRowCount = Math.Max(0, sheetView.RowCount - sheetView.FrozenTrailingRowCount);
			int extraHeight = (int)Math.Round(GetRowOffset(offsetStart) * scaleFactor, MidpointRounding.AwayFromZero);
			
			// If the row is visible
			if (extraHeight > 0 && offsetStart < sheetView.RowCount) 
			{
				height += Math.Min(extraHeight, startOffsetStart);
			}
			// If the row is in the end
			else if (offsetStart == sheetView.RowCount)
			{
				height += startOffsetStart;
			}
			// A marker start is offset into the visible trailing height. If every row is trailing,
			// that height is added up front, and setting extraHeightStart then keeps it from being
			// added again further down.
			if (offsetStart == sheetView.RowCount + 1)
			{
				extraHeightStart = GetFrozenTrailingHeight();
				height += Math.Min(startOffsetStart, extraHeightStart);
			}
			else if (sheetView.RowCount > 0 && actTrailingRowCount == 0)
			{
				extraHeightStart = GetFrozenTrailingHeight();
				height += extraHeightStart;
			}

			// The marker is mapped to the first trailing row so that all rows before the trailing
			// area count as lying above the shape.
			offsetStart = (offsetStart == sheetView.RowCount + 1) ? actTrailingRowCount : offsetStart;

			if (sheetView.ChildRelationCount > 0)
			{
				// when children are visible, heights should be calculated individually
				// since full linear range axis cannot decide which row contains how many children
				for (int i = 0; i < offsetStart && i < sheetView.RowCount; i++)
				{
					// Each row is rounded up individually, and the trailing height is inserted
					// once, right after the last scrollable row.
					height += (int)Math.Ceiling(GetRowOffset(i) * scaleFactor);
					if (extraHeightStart == -1 && (i == actTrailingRowCount - 1))
						height += GetFrozenTrailingHeight();
				}
			}
			else
			{
				int extraEndStart = 0;
				if (offsetStart > 0 && sheetView.RowCount > 0)
				{
                    axisSizeCache.GetRowBounds(Math.Min(offsetStart, sheetView.RowCount) - 1, out extraEndStart, out extraHeight);
                    height += extraEndStart + extraHeight;
					if (extraHeightStart == -1 && actTrailingRowCount >= 1 && actTrailingRowCount <= Math.Min(offsetStart, sheetView.RowCount))
					{
						height += GetFrozenTrailingHeight();
					}
				}
			}

			// Converted back to unscaled pixels so that the result can be compared with the shape
			// rectangles.
			return (int)Math.Round(height / scaleFactor, MidpointRounding.AwayFromZero);
		}

		/// <summary>
		/// Column counterpart of GetCellTop. The Index offset is doubled while formulas are
		/// displayed, and there is no child-row path, since only rows carry children.
		/// </summary>
		internal int GetCellLeft(CellAnchor a)
		{
			double scaleFactor = sheetView.ScaleDimensionX;
			int levelScale;
			levelScale = sheetView.AsWorksheet().View.DisplayFormulas ? 2 : 1;
			int columnStart = a.StartColumn;
			int offset2Start = (int)Math.Round(a.Index * levelScale * scaleFactor, MidpointRounding.AwayFromZero);

			double width = 0, extraWidthStart = -1;
			int actTrailingColCount = Math.Max(0, sheetView.ColumnCount - sheetView.FrozenTrailingColumnCount);
			
			int extraWidth = (int)Math.Round(sheetView.GetColumnWidth(columnStart) * scaleFactor, MidpointRounding.AwayFromZero);
			
			// If the column is visible
			if (extraWidth > 0 && columnStart < sheetView.ColumnCount) 
			{
				width += Math.Min(extraWidth, offset2Start);
			}
			// If the column is in the end
			else if (columnStart == sheetView.ColumnCount)
			{
				width += offset2Start;
			}
			if (columnStart == sheetView.ColumnCount + 1)
			{
				extraWidthStart = GetFrozenTrailingWidth();
				width += Math.Min(offset2Start, extraWidthStart);
			}
			else if (sheetView.ColumnCount > 0 && actTrailingColCount == 0)
			{
				extraWidthStart = GetFrozenTrailingWidth();
				width += extraWidthStart;
			}

			columnStart = (columnStart == sheetView.ColumnCount + 1) ? actTrailingColCount : columnStart;

			int extraEndStart = 0;
			if (columnStart > 0 && sheetView.ColumnCount > 0)
			{
                axisSizeCache.GetColumnBounds(Math.Min(columnStart, sheetView.ColumnCount) - 1, out extraEndStart, out extraWidth);
				width += extraEndStart + extraWidth;
				// The trailing width is added only when the columns before the start include the
				// trailing boundary and it was not already counted above.
				if (extraWidthStart == -1 && actTrailingColCount >= 1 && actTrailingColCount <= Math.Min(columnStart, sheetView.ColumnCount))
				{
					width += GetFrozenTrailingWidth();
				}
			}

			return (int)Math.Round(width / scaleFactor, MidpointRounding.AwayFromZero);
		}

		#region Public properties
		/// <summary>
		/// Returns the cached horizontal pixel offset as stored; nothing is computed here.
		/// </summary>
		internal int AbsoluteX
		{
			get
			{
				return this.cachedLeftPixels;
			}
		}

		/// <summary>
		/// Returns the cached vertical pixel offset as stored.
		/// </summary>
		internal int AbsoluteY
		{
			get
			{
				return this.cachedTopPixels;
			}
		}
		#endregion

		#endregion

        #region Public Methods
        /// <summary>
        /// Brings the given child to the front.
        /// </summary>
        /// <param name="child">The given child.</param>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override void BringToFront(object child)
        {
            // Moves the child to the last index. A child that is not found (index -1) or is
            // already last is left alone.
            PSObject item = child as PSObject;
            if (item != null)
            {
                int index = Elements.IndexOf(child);
                MoveElementToIndex(item, index, Elements.Count - 1, Elements.Count - 1);
            }
        }

        /// <summary>
        /// Brings the given child forward one level.
        /// </summary>
        /// <param name="child">The given child.</param>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override void BringForward(ElementWindowless child)
        {
            // Moves the child up by one, with Count-1 as the boundary at which nothing happens.
            PSObject item = child as PSObject;
            if (item != null)
            {
                int index = Elements.IndexOf(child);
                MoveElementToIndex(item, index, index + 1, Elements.Count - 1);
            }
        }

        /// <summary>
        /// Sends the given child to the back.
        /// </summary>
        /// <param name="child">The given child.</param>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override void SendToBack(object child)
        {
            // Moves the child to index 0, unless it is already there or is not found.
            PSObject item = child as PSObject;
            if (item != null)
            {
                int index = Elements.IndexOf(child);
                MoveElementToIndex(item, index, 0, 0);
            }
        }

        /// <summary>
        /// Sends the given child backward one level.
        /// </summary>
        /// <param name="child">The given child.</param>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override void SendBackward(ElementWindowless child)
        {
            // Moves the child down by one, with 0 as the boundary at which nothing happens.
            PSObject item = child as PSObject;
            if (item != null)
            {
                int index = Elements.IndexOf(child);
                MoveElementToIndex(item, index, index - 1, 0);
            }
        }

        /// <summary>
        /// Moves the element from start to endOfsteam, then re-inserts its CellAnchor at the same
        /// index so that cellAnchors keeps the same order as Elements. end is the boundary index at
        /// which the move is skipped.
        /// </summary>
        private void MoveElementToIndex(PSObject ps, int start, int endOfsteam, int end)
        {
            if (start == -1 || start == end)
            {
                return;
            }
            Elements.MoveItemInternal(start, endOfsteam);
            CellAnchor d = GetShapeLayout(ps.UniqueIdentifier);
            cellAnchors.Remove(d);
            cellAnchors.Insert(endOfsteam, d);
            if (ps.Parent != null)
            {
                ps.Parent.Invalidate();
            }
        }
        #endregion

        #region Serialization

        #region DesignTimeSupport
        /// <summary>
        /// In design mode, gives every SpreadChart shape a component name the naming service
        /// accepts and adds it to the site container. The counter is shared by all charts, so
        /// generated suffixes keep increasing: a site named S yields S_SpreadChart1,
        /// S_SpreadChart2, and so on.
        /// </summary>
        internal void EnsureChartNames()
        {
            INameCreationService namingService = null;
            IComponent[] currentItems;
            string newName = null;
            string prefix = this.SheetView.Site == null ? null : this.SheetView.Site.Name + "_SpreadChart";
            int cnt = 1;

            foreach (PSShape item in ContainedObjects)
            {
                newName = null;
                if (item is SpreadChart)
                {
                    
                    SpreadChart chart = (SpreadChart)item;

                    // The naming service is fetched once and reused. The container snapshot is
                    // retaken for each chart, because adding or destroying components changes it.
                    if (this.SheetView.DesignMode && this.SheetView.Site.Container != null)
                    {

                        if (namingService == null)
                        {
                            namingService = (INameCreationService)this.SheetView.Site.GetService(typeof(INameCreationService));
                        }

                        currentItems = new IComponent[this.SheetView.Site.Container.Components.Count];
                        this.SheetView.Site.Container.Components.CopyTo(currentItems, 0);

                        if (!string.IsNullOrEmpty(chart.DesignName))
                        {
                            // A chart not yet in the container whose DesignName is rejected takes
                            // that name over. The same-named SpreadChart component belonging to
                            // this sheet, or to no sheet, is destroyed and its name reused.
                            if (!((IList)currentItems).Contains(chart) && !namingService.IsValidName(chart.DesignName))
                            {
                                //search for a spreadchart with the same designname and change the name of the other chart
                                foreach (IComponent comp in this.SheetView.Site.Container.Components)
                                {
                                    if (comp is SpreadChart)
                                    {
                                        SpreadChart modifyChart = comp as SpreadChart;
                                        if (modifyChart.SheetView == null || modifyChart.SheetView == this.SheetView)
                                        {
                                            if (chart.DesignName.Equals(modifyChart.Site.Name))
                                            {
                                                RemoveChartComponent(sheetView, modifyChart);
                                                newName = chart.DesignName;
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                if (namingService.IsValidName(chart.DesignName))
                                {
                                    newName = chart.DesignName;
                                }
                            }
                        }

                        // Without a usable DesignName, numbered names are tried until the naming
                        // service accepts one.
                        if(string.IsNullOrEmpty(newName)){
                            newName = prefix + cnt.ToString();
                            cnt++;
                        }
                        while(!namingService.IsValidName(newName))
                        {
                            newName = prefix + cnt.ToString();
                            cnt++;
                        }
                        // Only charts missing from the container are added and renamed; a chart
                        // already registered keeps its existing site name.
                        if (!((IList)currentItems).Contains(chart))
                        {
                            this.SheetView.Site.Container.Add(chart);
                            chart.Site.Name = newName;
                            chart.DesignName = newName;
                        }
                    }
                }
            }

        }

        internal void RemoveChartComponent(SheetView sheet, SpreadChart chart)
        {
            // With an expired licence the designer component is left in place.
            if (MessageBoxHelper.IsLicenseExpired(chart))
                return;

            // The component is destroyed only when the sheet can supply a designer host; otherwise
            // nothing happens.
            IDesignerHost designerHost = sheet.GetDesignerHost();
            if (designerHost != null)
                designerHost.DestroyComponent(chart);

        }
        #endregion
        #endregion
    }
}
