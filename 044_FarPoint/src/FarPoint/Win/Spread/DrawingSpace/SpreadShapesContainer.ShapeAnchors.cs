/*
 * Keeps the cell anchors of drawing shapes in step with their pixel rectangles on a sheet, and
 * moves, resizes or removes shapes when rows or columns are inserted, removed or resized and when
 * panes shift. The LocateRow/LocateColumn family turns one pixel coordinate into a cell index plus
 * an offset inside that cell. SyncShapeAnchor and RefreshShapeAnchor use that family to write a
 * shape's corners into a ShapeAnchor from anchorRegistry, which is keyed by the shape identifier's
 * string form. The Shift methods first update a shape's anchor indices. They then either rebuild
 * the rectangle from the anchor through GetShapeRectangleForAxis or move its pixel rectangle
 * directly. Shared state includes the base.x flag, which most entry points check and the remove
 * methods set around edits, the per-shape bkd anchor, and RowPane/ColumnPane, which the pane
 * methods save and restore.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Drawing.Design;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread.DrawingSpace
{
	public partial class SpreadShapesContainer : PSContainer, ISerializable, IDeserializationCallback, IPdfSupportPSObject
	{
		/// <summary>
		/// Reads and writes anchorRowIndex. The setter only assigns when the value differs, so
		/// writing the current value does nothing.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int XOffset
		{
			get
			{
				return anchorRowIndex;
			}
			set
			{
				if(anchorRowIndex != value)
				{
					anchorRowIndex = value;
				}
			}
		}

		/// <summary>
		/// Writes a shape's current rectangle back into its anchor. The top-left corner becomes a
		/// start cell plus offsets and the bottom-right corner an end cell plus offsets, both found
		/// through LocateRowInSpread and LocateColumnInSpread. Nothing happens while base.x is set,
		/// without a SheetView, or while the sheet is initializing.
		/// </summary>
		internal void SyncShapeAnchor(PSShape shape, ShapeAnchor x_shapeSizeInfo, bool visibleChanging)
		{
			if (base.x || (SheetView == null) || SheetView.isInitializing)
			{
				return;
			}
			// With a null shape, every contained shape is synced in turn. Each recursive call
			// passes a null anchor, so each shape looks up its own registry entry.
			if (shape == null)
			{
				foreach (PSShape sh in this.ContainedObjects)
				{
					this.SyncShapeAnchor(sh, null, visibleChanging);
				}
			}
			else if (shape.Visible || visibleChanging)
			{
				// Hidden shapes reach this point only when visibleChanging is true. Locked chart
				// shapes keep their stored anchor untouched.
				if (this.IsChartShape(shape) && IsChartShapeLocked(shape))
				{
					return;
				}
				if (x_shapeSizeInfo == null)
				{
					// With no anchor passed in, the entry is found by UniqueIdentifierPriv's
					// string form. An unregistered shape is left unchanged.
					x_shapeSizeInfo = this.anchorRegistry.GetByKey(shape.UniqueIdentifierPriv.ToString());
				}
				if (x_shapeSizeInfo != null)
				{
					// While formulas are displayed, column offsets are halved before storing: a
					// 30-pixel column offset is saved as 15. Row offsets are stored as found.
					int dispMult = this.sheetView.AsWorksheet().View.DisplayFormulas ? 2 : 1;
					int startRow = -1;
					int startColumn = -1;
					int startRowOffset = 0;
					int startColumnOffset = 0;
					Rectangle shapeRect = shape.Rectangle;
					x_shapeSizeInfo.p_j = shapeRect;
					// The start corner uses the add flag false, so a top edge lying exactly on a
					// row boundary resolves to the row below it with offset 0.
					this.LocateRowInSpread(shapeRect.Top, ref startRow, ref startRowOffset, false);
					this.LocateColumnInSpread(shapeRect.Left, ref startColumn, ref startColumnOffset, false);
					x_shapeSizeInfo.p_a = startRow;
					x_shapeSizeInfo.p_c = startRowOffset;
					x_shapeSizeInfo.p_b = startColumn;
					x_shapeSizeInfo.p_d = startColumnOffset / dispMult;
					int endRow = -1;
					int endColumn = -1;
					int endRowOffset = 0;
					int endColumnOffset = 0;
					// The end corner is measured at Top + Height and Left + Width with the add
					// flag true. In the walking branches, that flag ends the search as soon as the
					// running total lands exactly on the edge.
					this.LocateRowInSpread(shapeRect.Top + shapeRect.Height, ref endRow, ref endRowOffset, true);
					this.LocateColumnInSpread(shapeRect.Left + shapeRect.Width, ref endColumn, ref endColumnOffset, true);
					x_shapeSizeInfo.p_e = endRow;
					x_shapeSizeInfo.p_g = endRowOffset;
					x_shapeSizeInfo.p_f = endColumn;
					x_shapeSizeInfo.p_h = endColumnOffset / dispMult;
				}
			}
		}

		/// <summary>
		/// Works like SyncShapeAnchor, with three differences. It walks rows and columns with
		/// LocateRow/LocateColumn, it passes the frozen flags that CheckHiddenRowsAndColumns
		/// produces, and it skips the formula-display halving. The anchor updated and returned is
		/// psShape's registry entry, and shapeSizeInfo is only handed to CheckHiddenRowsAndColumns.
		/// The return is null when the lookup finds nothing.
		/// </summary>
		internal ShapeAnchor RefreshShapeAnchor(PSShape psShape, ShapeAnchor shapeSizeInfo)
		{
			ShapeAnchor x_shapeSizeInfo = anchorRegistry.GetByKey(psShape.UniqueIdentifierPriv.ToString());
			if (x_shapeSizeInfo != null)
			{
				// Both flags start true and go through CheckHiddenRowsAndColumns by ref. In
				// LocateColumn, a true flag makes hidden columns count at their full size.
				bool x_isTopFrozen = true;
				bool x_isLeftFrozen = true;
				this.CheckHiddenRowsAndColumns(shapeSizeInfo, ref x_isTopFrozen, ref x_isLeftFrozen);

				int y1_row = -1;
				int x1_col = -1;
				int y1_rowofs = 0;
				int x1_colofs = 0;
				Rectangle shapeRect = psShape.Rectangle;
				x_shapeSizeInfo.p_j = shapeRect;
				LocateRow(shapeRect.Top, ref y1_row, ref y1_rowofs, false, x_isTopFrozen);
				LocateColumn(shapeRect.Left, ref x1_col, ref x1_colofs, false, x_isLeftFrozen);
				x_shapeSizeInfo.p_a = y1_row;
				x_shapeSizeInfo.p_c = y1_rowofs;
				x_shapeSizeInfo.p_b = x1_col;
				x_shapeSizeInfo.p_d = x1_colofs;

				int y2_row = -1;
				int x2_col = -1;
				int y2_rowofs = 0;
				int x2_colofs = 0;
				LocateRow(shapeRect.Top + shapeRect.Height, ref y2_row, ref y2_rowofs, true, x_isTopFrozen);
				LocateColumn(shapeRect.Left + shapeRect.Width, ref x2_col, ref x2_colofs, true, x_isLeftFrozen);
				x_shapeSizeInfo.p_e = y2_row;
				x_shapeSizeInfo.p_g = y2_rowofs;
				x_shapeSizeInfo.p_f = x2_col;
				x_shapeSizeInfo.p_h = x2_colofs;
			}
			return x_shapeSizeInfo;
		}

		/// <summary>
		/// Finds the row holding pixel y and the distance from that row's top. It adds row heights
		/// from row 0 until the total passes y. Example: with heights 20, 20, 20 and y = 30, the
		/// loop exits at i = 2, which gives row 1 and offset 10.
		/// </summary>
		internal void LocateRow(int y, ref int row, ref int rowOffset, bool addRow, bool isTopFrozen)
		{
			if (sheetView == null)
			{
				return;
			}
			// pY is the running bottom edge and pY5 is the top of the row just added. The offset
			// is measured from pY5.
			int pY = 0;
			int pY5 = 0;
			row = 0;
			rowOffset = 0;

			// RowCount - FrozenTrailingRowCount, clamped at 0, is the index of the first trailing
			// frozen row. When it is 0 and rows exist, every row is trailing frozen and only the
			// band's total height is tested.
			int trailingFrozenCount = System.Math.Max(0, this.sheetView.RowCount - sheetView.FrozenTrailingRowCount);
			if (sheetView.FrozenTrailingRowCount > 0 && sheetView.RowCount > 0 && trailingFrozenCount == 0)
			{
				int height = this.GetFrozenRowHeight();
				// A y inside that band returns the out-of-range row RowCount + 1 with y itself as
				// the offset. Otherwise the band height is counted before the walk starts.
				if (height > y)
				{
					row = sheetView.RowCount + 1;
					rowOffset = y;
					return;
				}
				else
					pY += height;
			}

			// When row visibility is unavailable, the loop runs zero times and pY5 stays 0, so the
			// result is row 0 with offset y.
			int rows = this.sheetView.IsRowVisibleAvailable ? this.sheetView.RowCount : 0;
			double rowAxisScaleFactor = this.sheetView.ScaleDimensionX;
			int i = 0;
			for (; i < rows && pY <= y; i++)
			{
				pY5 = pY;
				pY += this.sheetView.GetRowHeightForView(i, isTopFrozen);
				if (this.Parent != null)
				{
					// Child row heights are added only when the container has a Parent. They are
					// divided by the scale factor and rounded first.
					pY += Convert.ToInt32(System.Math.Round(this.GetChildRowsHeight(i) / rowAxisScaleFactor));
				}
				// The trailing frozen band's height is inserted right after the last non-frozen
				// row, index trailingFrozenCount - 1.
				if (sheetView.FrozenTrailingRowCount > 0 && i == trailingFrozenCount - 1)
				{
					pY += GetFrozenRowHeight();
				}
				// On an exact boundary with addRow, i += 2 makes up for the skipped i++, so i - 1
				// names the next row and pY5 = pY makes its offset 0. Example: heights 20, 20, 20
				// and y = 20 give row 1, offset 0. At the last row, y = 60 caps i at RowCount and
				// keeps pY5 at 40, which gives row 2, offset 20.
				if (addRow && pY == y)
				{
					i += 2;
					if (i < this.sheetView.RowCount + 1)
					{
						pY5 = pY;
					}
					i = System.Math.Min(i, this.sheetView.RowCount);
					break;
				}
			}
			// The loop ends one past the row containing y, hence i - 1, floored at 0. The distance
			// is taken in long and capped at Int32.MaxValue, so a far-off y cannot overflow int.
			row = System.Math.Max(0, i - 1);
			long offset = System.Math.Abs((long)pY5 - (long)y);
			rowOffset = (offset > Int32.MaxValue ? Int32.MaxValue : (int)offset);
		}

		/// <summary>
		/// Passes this container's state to the static version. Parent becomes null there when it
		/// is not a RalraNo.
		/// </summary>
		internal void LocateRowInSpread(int y, ref int row, ref int rowOffset, bool addRow)
		{
			LocateRowInSheet(this.Parent as RalraNo, this.sheetView, this.axisMapper, this.ZoomFactor, y, ref row, ref rowOffset, addRow);
		}

		/// <summary>
		/// Static, with all state passed in. It uses one of three strategies: a row walk when the
		/// sheet has child relations; CachedLinearRangeAxisManager lookups around the band when
		/// trailing rows are frozen; otherwise a zoom-scaled lookup in axisModel.
		/// </summary>
		internal static void LocateRowInSheet(RalraNo ralraNo, SheetView sheetView, LinearRangeAxisCache axisModel, float zoomFactor, int y, ref int row, ref int rowOffset, bool addRow)
		{
			if (sheetView == null)
			{
				return;
			}
			int pY = 0;
			int pY5 = 0;
			row = 0;
			rowOffset = 0;

			int rowFrozenHeight = 0;
			double rowAxisScaleFactor = sheetView.ScaleDimensionX;
			int trailingFrozenCount = System.Math.Max(0, sheetView.RowCount - sheetView.FrozenTrailingRowCount);
			if (sheetView.FrozenTrailingRowCount > 0 && sheetView.RowCount > 0 && trailingFrozenCount == 0)
			{
				// The band height is GetTrailingFrozenRowOffset divided by the scale factor and
				// rounded. The early return matches LocateRow's.
				rowFrozenHeight = (int)System.Math.Round(GetTrailingFrozenRowOffset(ralraNo, sheetView) / rowAxisScaleFactor);
				if (rowFrozenHeight > y)
				{
					row = sheetView.RowCount + 1;
					rowOffset = y;
					return;
				}
				else
					pY += rowFrozenHeight;
			}

			int rows = !sheetView.IsRowVisibleAvailable ? 0 : sheetView.RowCount;
			// The walking branch adds GetExpandedRowOffset per row, so expanded child rows count
			// in the total. The addRow stop and the clamping behave exactly as in LocateRow.
			if (sheetView.ChildRelationCount > 0)
			{
				int i = 0;
				for (; i < rows && pY <= y; i++)
				{
					pY5 = pY;
					pY += GetExpandedRowOffset(i, ralraNo, sheetView);
					if (sheetView.FrozenTrailingRowCount > 0 && i == trailingFrozenCount - 1)
					{
						pY += (int)System.Math.Round(GetTrailingFrozenRowOffset(ralraNo, sheetView) / rowAxisScaleFactor);
					}
					if (addRow && pY == y)
					{
						i += 2;
						if (i < sheetView.RowCount + 1)
						{
							pY5 = pY;
						}
						i = System.Math.Min(i, sheetView.RowCount);
						break;
					}
				}
				row = System.Math.Max(0, i - 1);
				long n63 = System.Math.Abs((long)pY5 - (long)y);
				rowOffset = (n63 > Int32.MaxValue ? Int32.MaxValue : (int)n63);
			}
			else
			{
				if (sheetView.FrozenTrailingRowCount > 0)
				{
					// Positions from offset onward are tested against the frozen band, from offset
					// up to offset + rowFrozenHeight.
					int offset = sheetView.CachedLinearRangeAxisManager.m_e(trailingFrozenCount);
					if (y >= offset)
					{
						if (sheetView.RowCount > 0 && trailingFrozenCount > 0)
						{
							rowFrozenHeight = (int)System.Math.Round(GetTrailingFrozenRowOffset(ralraNo, sheetView) / rowAxisScaleFactor);
						}
						// Inside the band, the result is the last non-frozen row, with the
						// distance past offset plus that row's m_h value. With no non-frozen row,
						// row is left at -1 and only the distance past offset is returned.
						if (y < offset + rowFrozenHeight)
						{
							row = trailingFrozenCount - 1;
							if (row < 0)
							{
								rowOffset = y - offset;
								return;
							}
							rowOffset = y - offset + sheetView.CachedLinearRangeAxisManager.m_h(row);
							return;
						}
						// Beyond the band, the band height is subtracted before the lookup, and
						// the result is raised to at least the first frozen index.
						sheetView.CachedLinearRangeAxisManager.m_o(y - rowFrozenHeight, addRow, out row, out rowOffset);
						row = System.Math.Max(trailingFrozenCount, row);
						return;
					}
					// Before the band, a plain lookup is used. If it lands on a frozen index, it
					// is pulled back to trailingFrozenCount - 1 and that row's m_h value is added
					// to the offset.
					sheetView.CachedLinearRangeAxisManager.m_o(y, addRow, out row, out rowOffset);
					if (row >= trailingFrozenCount)
					{
						row = trailingFrozenCount - 1;
						if (row < 0)
						{
							rowOffset = y - offset;
							return;
						}
						rowOffset = rowOffset + sheetView.CachedLinearRangeAxisManager.m_h(row);
						return;
					}
				}
				else
				{
					// Without trailing frozen rows, y is scaled by the zoom and rounded away from
					// zero, and the returned offset is scaled back. Example: at zoom 1.5, y = 101
					// becomes 151.5, then 152, and an offset of 30 comes back as 20.
					y = (int)System.Math.Round((double)(y * zoomFactor), System.MidpointRounding.AwayFromZero);
					axisModel.m_o(y, addRow, out row, out rowOffset);
					rowOffset = (int)System.Math.Round((double)(rowOffset / zoomFactor), System.MidpointRounding.AwayFromZero);
				}
			}
		}

		/// <summary>
		/// Column counterpart of LocateRow, including the all-frozen early return, the frozen-width
		/// insertion and the addCol boundary stop. No child sizes are added.
		/// </summary>
		internal void LocateColumn(int x, ref int col, ref int colOffset, bool addCol, bool isLeftFrozen)
		{
			if (this.sheetView == null)
			{
				return;
			}
			int pX = 0;
			int pX1 = 0;
			int i;
			int cols = this.sheetView.IsColumnVisibleAvailable ? this.sheetView.ColumnCount : 0;
			col = 0;
			colOffset = 0;

			int trailingFrozenCount = System.Math.Max(0, this.sheetView.ColumnCount - this.sheetView.FrozenTrailingColumnCount);
			if (this.sheetView.FrozenTrailingColumnCount > 0 && this.sheetView.ColumnCount > 0 && trailingFrozenCount == 0)
			{
				int width = this.GetFrozenColumnWidth();
				if (width > x)
				{
					col = this.sheetView.ColumnCount + 1;
					colOffset = x;
					return;
				}
				else
					pX += width;
			}

			for (i = 0; i < cols && pX <= x; i++)
			{
				pX1 = pX;
				int modelIndex = this.sheetView.GetModelColumnFromViewColumn(i);
				bool IsColVisible = this.sheetView.ColumnAxisModel.GetVisible(modelIndex);
				// A column whose model column is hidden adds no width unless isLeftFrozen is true,
				// so an x past it resolves to a later column.
				pX += IsColVisible || isLeftFrozen ? this.sheetView.ColumnAxisModel.GetSize(i) : 0;
				if (this.sheetView.FrozenTrailingColumnCount > 0 && i == trailingFrozenCount - 1)
				{
					pX += GetFrozenColumnWidth();
				}
				if (addCol && pX == x)
				{
					i += 2;
					if (i < this.sheetView.ColumnCount + 1)
					{
						pX1 = pX;
					}
					i = System.Math.Min(i, this.sheetView.ColumnCount);
					break;
				}
			}
			col = System.Math.Max(0, i - 1);
			long n64 = System.Math.Abs((long)pX1 - (long)x);
			colOffset = (n64 > Int32.MaxValue ? Int32.MaxValue : (int)n64);
		}

		/// <summary>
		/// Passes this container's state to LocateColumnInSheet, with Parent as a RalraNo or null.
		/// </summary>
		internal void LocateColumnInSpread(int x, ref int col, ref int colOffset, bool addCol)
		{
			LocateColumnInSheet(this.Parent as RalraNo, this.sheetView, this.axisMapper, this.ZoomFactor, x, ref col, ref colOffset, addCol);
		}

		/// <summary>
		/// Mirrors the frozen and zoom paths of LocateRowInSheet using m_d, m_f and m_n, but has no
		/// walking branch for child relations. When x is past an all-frozen band, the frozen test
		/// below runs with trailingFrozenCount 0.
		/// </summary>
		internal static void LocateColumnInSheet(RalraNo ralraNo, SheetView sheetView, LinearRangeAxisCache axisModel, float zoomFactor, int x, ref int col, ref int colOffset, bool addCol)
		{
			if (sheetView == null)
			{
				return;
			}
			double columnAxisScaleFactor = sheetView.ScaleDimensionX;
			col = 0;
			colOffset = 0;

			int columnFrozenWidth = 0;
			int trailingFrozenCount = System.Math.Max(0, sheetView.ColumnCount - sheetView.FrozenTrailingColumnCount);
			if (sheetView.FrozenTrailingColumnCount > 0 && sheetView.ColumnCount > 0 && trailingFrozenCount == 0)
			{
				columnFrozenWidth = (int)System.Math.Round(GetTrailingFrozenColumnOffset(ralraNo, sheetView) / columnAxisScaleFactor);
				if (columnFrozenWidth > x)
				{
					col = sheetView.ColumnCount + 1;
					colOffset = x;
					return;
				}
			}

			if (sheetView.FrozenTrailingColumnCount > 0)
			{
				int offset = sheetView.CachedLinearRangeAxisManager.m_d(trailingFrozenCount);
				if (x >= offset)
				{
					if (sheetView.ColumnCount > 0 && trailingFrozenCount != 0)
					{
						// The band width is recomputed only when non-frozen columns exist.
						// Otherwise the width from the all-frozen check above is kept.
						columnFrozenWidth = (int)System.Math.Round(GetTrailingFrozenColumnOffset(ralraNo, sheetView) / columnAxisScaleFactor);
					}
					if (x < offset + columnFrozenWidth)
					{
						// Inside the band, the result is the last non-frozen column, with the
						// distance past offset plus its m_f value. Without such a column, col
						// stays -1.
						col = trailingFrozenCount - 1;
						if (col < 0)
						{
							colOffset = x - offset;
							return;
						}
						colOffset = x - offset + sheetView.CachedLinearRangeAxisManager.m_f(col);
						return;
					}
					// Past the band, its width is removed before the lookup and the result is kept
					// at or after the first frozen column.
					sheetView.CachedLinearRangeAxisManager.m_n(x - columnFrozenWidth, addCol, out col, out colOffset);
					col = System.Math.Max(trailingFrozenCount, col);
					return;
				}
				// A lookup that lands on a frozen column is pulled back to trailingFrozenCount -
				// 1, and that column's m_f value is added to the offset.
				sheetView.CachedLinearRangeAxisManager.m_n(x, addCol, out col, out colOffset);
				if (col >= trailingFrozenCount)
				{
					col = trailingFrozenCount - 1;
					if (col < 0)
					{
						colOffset = x - offset;
						return;
					}
					colOffset = colOffset + sheetView.CachedLinearRangeAxisManager.m_f(col);
					return;
				}
			}
			else
			{
				// Same zoom round trip as the row version: x is scaled up for the lookup and the
				// offset is scaled back down.
				x = (int)System.Math.Round((double)(x * zoomFactor), System.MidpointRounding.AwayFromZero);
				axisModel.m_n(x, addCol, out col, out colOffset);
				colOffset = (int)System.Math.Round((double)(colOffset / zoomFactor), System.MidpointRounding.AwayFromZero);
			}
		}

		private bool IsCameraSizeIgnored(PSShape shape)
		{
			// True only for camera shapes that have IgnoreSizing set.
			return shape is SpreadCameraShape && ((SpreadCameraShape)shape).IgnoreSizing;
		}

		private bool IsChartShape2(PSShape shape)
		{
			// Null gives false rather than a type test on null.
			return shape != null && shape is FarPoint.Win.Spread.Chart.SpreadChart;
		}

		/// <summary>
		/// Casts without checking. In this code it is reached only after IsChartShape2 accepted the
		/// shape. It calls m_z(false) and then UpdateShapesCollection.
		/// </summary>
		private void RefreshChartShape(PSShape psShape)
		{
			if (null != psShape)
			{
				((FarPoint.Win.Spread.Chart.SpreadChart)psShape).m_z(false);
				this.UpdateShapesCollection(psShape);
			}
		}

		/// <summary>
		/// Reacts to rows inserted or resized at row. Anchored, moving shapes get their anchor rows
		/// shifted and their rectangle rebuilt. Other shapes are moved or stretched in pixels by
		/// the height of the affected rows.
		/// </summary>
		internal void ShiftShapesOnRowChange(int row, int rows)
		{
			if (this.ContainedObjects.Count == 0 || base.x)
			{
				return;
			}

			// mod is the pixel position of row. When row lies past TopRow, it starts from
			// absoluteY and adds m_i from TopRow up to row. Otherwise it adds m_i from row 0.
			int mod = 0;
			int rstart = 0;
			if (row > this.TopRow)
			{
				mod = this.absoluteY;
				rstart = System.Math.Max(this.TopRow, 0);
			}
			if (rstart < row)
			{
				mod += this.sheetView.CachedLinearRangeAxisManager.m_i(rstart, row - rstart);
			}
			// offset is m_i over the affected rows. With rows of 0 or less it stays 0, so the
			// pixel path moves nothing.
			int offset = 0;
			if (rows > 0)
			{
				offset += this.sheetView.CachedLinearRangeAxisManager.m_i(row, rows);
			}
			foreach (PSShape sh in this.ContainedObjects)
			{
				if (!this.ShouldSkipShape(sh))
				{
					bool changed = false;
					Rectangle spos = sh.Rectangle;
					ShapeAnchor s_si = sh.bkd;
					int trailFrozen = this.sheetView.RowCount - this.sheetView.FrozenTrailingRowCount;
					bool trFrozen = this.sheetView.FrozenTrailingRowCount > 0;
					// The registry anchor is used as a fallback only when trailing rows are
					// frozen.
					if (s_si == null && trFrozen)
					{
						s_si = this.anchorRegistry.GetByKey(sh.UniqueIdentifier.ToString());
					}
					if (s_si != null && sh.DynamicMove)
					{
						// Example: for an anchor spanning rows 5 to 8, inserting 2 rows at row 3
						// gives 7 to 10. Inserting at row 6, or at row 8 when the end offset is
						// above 0, gives an end of 10, but only for size-adjustable shapes.
						if (row <= s_si.p_a)
						{
							s_si.p_a += rows;
							s_si.p_e += rows;
						}
						else if (row < s_si.p_e || (row == s_si.p_e && s_si.p_g > 0))
						{
							if (this.IsSizeAdjustable(sh))
							{
								s_si.p_e += rows;
							}
						}
						else if (trFrozen && s_si.p_a >= trailFrozen && row > trailFrozen - rows)
						{
							// A shape already in the frozen trailing rows shifts with the insert
							// when row falls within rows of the frozen start.
							s_si.p_a += rows;
							s_si.p_e += rows;
						}
						if (trFrozen && sh.bkd == null)
						{
							// A fresh anchor is built, and it is kept on bkd only when the shape
							// touches the frozen trailing rows.
							s_si = CreateShapeInfoAt(sh, s_si, -1, -1, true);
							if (s_si.p_a >= trailFrozen || s_si.p_e >= trailFrozen)
							{
								sh.bkd = s_si;
							}
						}

						if (sh.bkd != null)
						{
							// The rectangle is rebuilt from the anchor. A frozen-area chart whose
							// rectangle came out unchanged is refreshed explicitly. changed = true
							// skips the pixel path below.
							Rectangle pos = sh.Rectangle;
							Rectangle ds = this.GetShapeRectangleForAxis(sh, true, s_si);
							sh.m_a(ds.X, ds.Y, ds.Width, ds.Height);
							bool isFootered = s_si.p_a >= trailFrozen || !(s_si.p_e < trailFrozen);
							if (trFrozen && isFootered && this.IsChartShape2(sh) && object.Equals(pos, sh.Rectangle))
							{
								this.RefreshChartShape(sh);
							}
							changed = true;
						}
					}
					if (!changed)
					{
						// Pixel path example: with mod 100 and offset 40, a moving shape at Y 120
						// goes to 160. A size-adjustable shape at Y 80 with height 50 crosses mod
						// and grows to 90. Shapes that are not moved or resized go through
						// UpdateShapesCollection.
						if (spos.Y >= mod)
						{
							if (sh.DynamicMove)
							{
								sh.m_a(spos.X, spos.Y + offset, spos.Width, spos.Height);
							}
							else
							{
								this.UpdateShapesCollection(sh);
							}
						}
						else if (mod < (spos.Y + spos.Height))
						{
							if (this.IsSizeAdjustable(sh))
							{
								sh.m_a(spos.X, spos.Y, spos.Width, spos.Height + offset);
							}
							else
							{
								this.UpdateShapesCollection(sh);
							}
						}
					}

					if (!sh.Visible)
					{
						// A hidden shape that IsShapeVisible now reports as visible is passed true
						// through m_b.
						bool fully = this.IsShapeVisible(sh);
						if (fully)
						{
							sh.m_b(fully);
						}
					}
				}
			}
		}

		/// <summary>
		/// Reacts to rows removed from row onward, where ysize is their pixel height. Anchored,
		/// moving shapes have their anchors adjusted first. Shapes whose rows all vanish are
		/// collected and deleted after the loop, and the rest are moved or clipped in pixels.
		/// </summary>
		internal void ShiftShapesOnRowRemove(int row, int rows, int ysize)
		{
			if (this.ContainedObjects.Count == 0 || base.x)
			{
				return;
			}

			// Sheets with a GroupDataModel rebuild anchored shapes from the anchor instead of
			// using the pixel path.
			bool grouping = (this.sheetView != null && this.sheetView.DataModel is GroupDataModel);
			int mod = 0;
			int rstart = 0;
			if (row > this.TopRow)
			{
				mod = this.absoluteY;
				rstart = System.Math.Max(this.TopRow, 0);
			}
			if (rstart < row)
			{
				mod += this.sheetView.CachedLinearRangeAxisManager.m_i(rstart, row - rstart);
			}
			List<PSShape> shapesToBeDeleted = null;
			foreach (PSShape sh in this.ContainedObjects)
			{
				if (!this.ShouldSkipShape(sh))
				{
					// The registry anchor stands in for a missing bkd only when trailing rows are
					// frozen.
					ShapeAnchor s_shapeInfo = this.anchorRegistry.GetByKey(sh.UniqueIdentifier.ToString());
					bool changed = false;
					ShapeAnchor s_si = sh.bkd;
					bool trFrozen = this.sheetView.FrozenTrailingRowCount > 0;
					if (trFrozen && s_si == null)
					{
						s_si = s_shapeInfo;
					}
					if (s_si != null && sh.DynamicMove)
					{
						bool keepSize = false;
						int trailFrozen = this.sheetView.RowCount - this.sheetView.FrozenTrailingRowCount;
						// trailRow is the last removed row. Removing rows wholly above the anchor
						// start shifts both ends up by rows.
						int trailRow = row + rows - 1;
						if (trailRow < s_si.p_a)
						{
							s_si.p_a -= rows;
							s_si.p_e -= rows;
						}
						else if (trailRow >= s_si.p_a)
						{
							// changed marks a DynamicSize shape reaching the removed block. The
							// pixel path later deletes it if it lies fully inside the removed
							// band.
							if (!trFrozen && row <= s_si.p_e && sh.DynamicSize)
							{
								changed = true;
							}
							// When the block covers the start row, the start moves to row with
							// offset 0. If the block also covers the end, or the end is the first
							// row after the block with offset 0, a DynamicSize shape is deleted.
							if (row <= s_si.p_a)
							{
								s_si.p_a = System.Math.Max(row, 0);
								s_si.p_c = 0;
								if (trailRow >= s_si.p_e || (s_si.p_g == 0 && s_si.p_e == (trailRow + 1)))
								{
									if (sh.DynamicSize)
									{
										keepSize = true;
									}
								}
								else if (this.IsSizeAdjustable(sh))
								{
									// Otherwise the end moves up by the removed rows below the old
									// start. Example: for anchor rows 5 to 12 with rows 3 to 7
									// removed, p_a becomes 3 and p_e becomes 12 + 3 - 7 - 1 = 7.
									s_si.p_e += (s_si.p_a - trailRow - 1);
								}
							}
							else if (row <= s_si.p_e && this.IsSizeAdjustable(sh))
							{
								// When the block starts inside the span, the end shifts up by rows
								// if the block ends before it. Otherwise the end is clamped to row
								// with offset 0.
								if (trailRow < s_si.p_e)
								{
									s_si.p_e -= rows;
								}
								else
								{
									s_si.p_e = row;
									s_si.p_g = 0;
								}
							}
						}

						if (keepSize)
						{
							if (shapesToBeDeleted == null)
							{
								shapesToBeDeleted = new List<PSShape>();
							}
							shapesToBeDeleted.Add(sh);
							continue;
						}
						else if (grouping)
						{
							Rectangle r = this.GetShapeRectangleForAxis(sh, true, s_si);
							this.ApplyShapeBounds(sh, r, true, false, true);
							continue;
						}

						if (trFrozen)
						{
							// A fresh anchor is attached only while its start row still exists.
							// Shapes that touch the frozen trailing rows are rebuilt from the
							// anchor and skip the pixel path.
							if (sh.bkd == null && s_si.p_a < this.sheetView.RowCount)
							{
								sh.bkd = s_si = CreateShapeInfoAt(sh, s_si, -1, -1, true);
							}
							bool isFootered = s_si.p_a >= trailFrozen || !(s_si.p_e < trailFrozen);
							if (isFootered)
							{
								Rectangle shapeRect = GetShapeRectangleForAxis(sh, true, s_si);
								this.ApplyShapeBounds(sh, shapeRect, true, false, true);
								continue;
							}
						}
					}
					else if (sh.DynamicSize)
					{
						changed = true;
					}
					// base.x is held true while rectangles are edited and is restored to its
					// previous value afterwards.
					bool cacheVal = base.x;
					base.x = true;
					Rectangle sp = sh.Rectangle;
					// Example with mod 100 and ysize 50: a moving shape at Y 170 moves to 120.
					if (sp.Y > (mod + ysize))
					{
						if (sh.DynamicMove)
						{
							sh.m_a(sp.X, sp.Y - ysize, sp.Width, sp.Height);
						}
					}
					else if (mod <= sp.Y && ((mod + ysize) >= sp.Y && (mod + ysize) < sp.Bottom)
						|| ((mod > sp.Y && mod < sp.Bottom) && (mod + ysize) >= sp.Bottom))
					{
						// Partly overlapping shapes are clipped. A shape at Y 120 with height 60
						// moves to 100 with height 30. A shape at Y 80 with height 40 keeps Y and
						// shrinks to 20. A shape starting exactly at mod + ysize moves to mod with
						// its height unchanged.
						int x = sp.X;
						int y = sp.Y;
						int shapeWidth = sp.Width;
						int shapeHeight = sp.Height;
						if (sh.DynamicMove && mod <= sp.Y)
						{
							y = mod;
						}
						if (this.IsSizeAdjustable(sh))
						{
							if (mod <= sp.Y)
							{
								shapeHeight = (sp.Y + sp.Height - (mod + ysize));
							}
							else
							{
								shapeHeight = mod - sp.Y;
							}
						}
						if (y != sp.Y || shapeHeight != sp.Height)
						{
							sh.m_a(x, y, shapeWidth, shapeHeight);
						}
					}
					else if (sp.Y >= mod && (mod + ysize) >= sp.Bottom)
					{
						// A shape fully inside the removed band is deleted when it is moving,
						// DynamicSize and marked changed. Otherwise it moves to mod, or, when it
						// does not move but is size-adjustable, it collapses to height 1.
						if (sh.DynamicMove)
						{
							if (sh.DynamicSize && changed)
							{
								if (shapesToBeDeleted == null)
								{
									shapesToBeDeleted = new List<PSShape>();
								}
								shapesToBeDeleted.Add(sh);
							}
							else
							{
								sh.m_a(sp.X, mod, sp.Width, sp.Height);
							}
						}
						else
						{
							if (this.IsSizeAdjustable(sh))
							{
								sh.m_a(sp.X, sp.Y, sp.Width, 1);
							}
						}
					}
					else if (((mod + ysize) < (sp.Y + sp.Height)) && this.IsSizeAdjustable(sh))
					{
						// When the removed band lies inside the shape, the shape shrinks by ysize.
						sh.m_a(sp.X, sp.Y, sp.Width, (sp.Height - ysize));
					}
					base.x = cacheVal;
					if (shapesToBeDeleted == null || !shapesToBeDeleted.Contains(sh))
					{
						this.UpdateShapesCollection(sh);
					}
				}
			}

			// Deletion by Name happens only after the foreach over ContainedObjects has finished.
			if (shapesToBeDeleted != null)
			{
				foreach (PSShape sh in shapesToBeDeleted)
				{
					this.RemoveShape(sh.Name);
				}
			}
		}

		/// <summary>
		/// Despite the name, it handles columns when rows is false. greater and small hold the
		/// anchor's start and end index on that axis, as SyncShapeAnchor filled them.
		/// </summary>
		internal void RefreshShapesInRowRange(int rowOrColumn, int count, bool rows)
		{
			if (base.x)
			{
				return;
			}

			foreach (PSShape sh in this.ContainedObjects)
			{
				if (!this.ShouldSkipShape(sh))
				{
					ShapeAnchor s_si = sh.bkd;
					if (s_si != null)
					{
						int greater = rows ? s_si.p_a : s_si.p_b;
						int small = rows ? s_si.p_e : s_si.p_f;
						// A hidden shape whose anchor starts before the range and ends at or past
						// its end gets rechecked with IsShapeVisible.
						if (greater < rowOrColumn && small >= (rowOrColumn + count) && !sh.Visible)
						{
							bool fully = this.IsShapeVisible(sh);
							if (fully)
							{
								sh.m_b(fully);
							}
						}
						// Any attached shape ending at or past the range end is rebuilt from its
						// anchor.
						if (small >= (rowOrColumn + count))
						{
							Rectangle r = this.GetShapeRectangleForAxis(sh, rows, s_si);
							this.ApplyShapeBounds(sh, r, this.IsShapeVisible(sh), true, true);
						}
					}
				}
			}
		}

		/// <summary>
		/// Column counterpart of ShiftShapesOnRowChange, using p_b/p_f/p_h, m_g and X/Width in
		/// place of the row fields.
		/// </summary>
		internal void ShiftShapesOnColumnChange(int column, int columns)
		{
			if (this.ContainedObjects.Count == 0 || base.x)
			{
				return;
			}

			int mod = 0;
			int cstart = 0;
			// mod is the pixel position of column, measured from LeftColumn through absoluteX when
			// column lies past it, else from column 0.
			if (column > this.LeftColumn)
			{
				mod = this.absoluteX;
				cstart = System.Math.Max(this.LeftColumn, 0);
			}
			if (cstart < column)
			{
				mod += this.sheetView.CachedLinearRangeAxisManager.m_g(cstart, column - cstart);
			}
			int offset = 0;
			if (columns > 0)
			{
				offset += this.sheetView.CachedLinearRangeAxisManager.m_g(column, columns);
			}
			foreach (PSShape sh in this.ContainedObjects)
			{
				if (!this.ShouldSkipShape(sh))
				{
					bool changed = false;
					Rectangle spos = sh.Rectangle;
					ShapeAnchor s_si = sh.bkd;
					int trailFrozen = this.sheetView.ColumnCount - this.sheetView.FrozenTrailingColumnCount;
					bool trCols = this.sheetView.FrozenTrailingColumnCount > 0;
					if (s_si == null && trCols)
					{
						s_si = this.anchorRegistry.GetByKey(sh.UniqueIdentifier.ToString());
					}
					if (s_si != null && sh.DynamicMove)
					{
						// Example: for an anchor spanning columns 2 to 4, inserting 3 at column 1
						// gives 5 to 7.
						if (column <= s_si.p_b)
						{
							s_si.p_b += columns;
							s_si.p_f += columns;
						}
						else if (column < s_si.p_f || (column == s_si.p_f && s_si.p_h > 0))
						{
							if (this.IsSizeAdjustable(sh))
							{
								s_si.p_f += columns;
							}
						}
						else if (trCols && s_si.p_b > trailFrozen && column > trailFrozen - columns)
						{
							s_si.p_b += columns;
							s_si.p_f += columns;
						}

						if (trCols && sh.bkd == null)
						{
							s_si = CreateShapeInfoAt(sh, s_si, -1, -1, false);
							if (s_si.p_b >= trailFrozen || s_si.p_f >= trailFrozen)
							{
								sh.bkd = s_si;
							}
						}

						if (sh.bkd != null)
						{
							Rectangle ds = this.GetShapeRectangleForAxis(sh, false, s_si);
							bool isFootered = s_si.p_b >= trailFrozen || !(s_si.p_f < trailFrozen);
							// The final ApplyShapeBounds argument is true only for shapes that
							// touch the frozen trailing columns.
							this.ApplyShapeBounds(sh, ds, true, false, trCols && isFootered);
							changed = true;
						}
					}
					if (!changed)
					{
						// Example: with mod 200 and offset 64, a moving shape at X 250 goes to
						// 314.
						if (spos.X >= mod)
						{
							if (sh.DynamicMove)
							{
								sh.m_a(spos.X + offset, spos.Y, spos.Width, spos.Height);
							}
							else
							{
								this.UpdateShapesCollection(sh);
							}
						}
						else if (mod < (spos.X + spos.Width))
						{
							if (this.IsSizeAdjustable(sh))
							{
								sh.m_a(spos.X, spos.Y, spos.Width + offset, spos.Height);
							}
							else
							{
								this.UpdateShapesCollection(sh);
							}
						}
					}

					if (!sh.Visible)
					{
						bool fully = this.IsShapeVisible(sh);
						if (fully)
						{
							sh.m_b(fully);
						}
					}
				}
			}
		}

		/// <summary>
		/// Column counterpart of ShiftShapesOnRowRemove, where xsize is the removed pixel width.
		/// Shapes whose columns all vanish are collected for deletion after the loop.
		/// </summary>
		internal void ShiftShapesOnColumnRemove(int column, int columns, int xsize)
		{
			if (this.ContainedObjects.Count == 0 || base.x)
			{
				return;
			}

			bool grouping = (this.sheetView != null && this.sheetView.DataModel is GroupDataModel);
			int mod = 0;
			int cstart = 0;
			if (column > this.LeftColumn)
			{
				mod = this.absoluteX;
				cstart = System.Math.Max(this.LeftColumn, 0);
			}
			if (cstart < column)
			{
				mod += this.sheetView.CachedLinearRangeAxisManager.m_g(cstart, column - cstart);
			}

			List<PSShape> shapesToBeDeleted = null;
			foreach (PSShape sh in this.ContainedObjects)
			{
				if (!this.ShouldSkipShape(sh))
				{
					ShapeAnchor s_shapeInfo = this.anchorRegistry.GetByKey(sh.UniqueIdentifier.ToString());
					bool changed = false;
					ShapeAnchor s_si = sh.bkd;
					bool trFrozen = this.sheetView.FrozenTrailingColumnCount > 0;
					if (trFrozen && s_si == null)
					{
						s_si = s_shapeInfo;
					}
					if (s_si != null && sh.DynamicMove)
					{
						bool keepSize = false;
						int trailFrozen = this.sheetView.ColumnCount - this.sheetView.FrozenTrailingColumnCount;
						int trailColumn = column + columns - 1;
						if (trailColumn < s_si.p_b)
						{
							s_si.p_b -= columns;
							s_si.p_f -= columns;
						}
						else if (trailColumn >= s_si.p_b)
						{
							if (!trFrozen && column <= s_si.p_f && sh.DynamicSize)
							{
								changed = true;
							}
							if (column <= s_si.p_b)
							{
								s_si.p_b = System.Math.Max(column, 0);
								s_si.p_d = 0;
								if (trailColumn >= s_si.p_f || (s_si.p_h == 0 && s_si.p_f == (trailColumn + 1)))
								{
									if (sh.DynamicSize) keepSize = true;
								}
								else if (this.IsSizeAdjustable(sh))
								{
									// Example: for anchor columns 4 to 10 with columns 2 to 5
									// removed, p_b becomes 2 and p_f becomes 10 + 2 - 5 - 1 = 6.
									s_si.p_f += (s_si.p_b - trailColumn - 1);
								}
							}
							else if (column <= s_si.p_f && this.IsSizeAdjustable(sh))
							{
								if (trailColumn < s_si.p_f)
								{
									s_si.p_f -= columns;
								}
								else
								{
									s_si.p_f = column;
									s_si.p_h = 0;
								}
							}
						}
						if (keepSize)
						{
							if (shapesToBeDeleted == null)
							{
								shapesToBeDeleted = new List<PSShape>();
							}
							shapesToBeDeleted.Add(sh);
							continue;
						}
						else if (grouping)
						{
							Rectangle r = this.GetShapeRectangleForAxis(sh, false, s_si);
							this.ApplyShapeBounds(sh, r, true, false, true);
							continue;
						}
						if (trFrozen)
						{
							if (sh.bkd == null && s_si.p_b < this.sheetView.ColumnCount)
							{
								sh.bkd = s_si = CreateShapeInfoAt(sh, s_si, -1, -1, false);
							}
							bool isFootered = s_si.p_b >= trailFrozen || !(s_si.p_f < trailFrozen);
							if (isFootered)
							{
								Rectangle shapeRect = GetShapeRectangleForAxis(sh, false, s_si);
								this.ApplyShapeBounds(sh, shapeRect, true, false, true);
								continue;
							}
						}
					}
					else if (sh.DynamicSize)
					{
						changed = true;
					}
					bool cacheVal = base.x;
					base.x = true;
					Rectangle sp = sh.Rectangle;
					// Example with mod 100 and xsize 30: a moving shape at X 150 moves to 120, and
					// a shape at X 110 with width 40 moves to 100 with width 20.
					if (sp.X > (mod + xsize))
					{
						if (sh.DynamicMove)
						{
							sh.m_a(sp.X - xsize, sp.Y, sp.Width, sp.Height);
						}
					}
					else if (mod <= sp.X && ((mod + xsize) >= sp.X && (mod + xsize) < sp.Right)
						|| ((mod > sp.X && mod < sp.Right) && (mod + xsize) >= sp.Right))
					{
						int x = sp.X;
						int y = sp.Y;
						int shapeWidth = sp.Width;
						int shapeHeight = sp.Height;
						if (sh.DynamicMove && mod <= sp.X)
						{
							x = mod;
						}
						if (this.IsSizeAdjustable(sh))
						{
							if (mod <= sp.X)
							{
								shapeWidth = (sp.X + sp.Width - (mod + xsize));
							}
							else
							{
								shapeWidth = mod - sp.X;
							}
						}
						if (x != sp.X || shapeWidth != sp.Width)
						{
							sh.m_a(x, y, shapeWidth, shapeHeight);
						}
					}
					else if (sp.X >= mod && (mod + xsize) >= sp.Right)
					{
						if (sh.DynamicMove)
						{
							if (sh.DynamicSize && changed)
							{
								if (shapesToBeDeleted == null)
								{
									shapesToBeDeleted = new List<PSShape>();
								}
								shapesToBeDeleted.Add(sh);
							}
							else
							{
								sh.m_a(mod, sp.Y, sp.Width, sp.Height);
							}
						}
						else
						{
							if (this.IsSizeAdjustable(sh))
							{
								sh.m_a(sp.X, sp.Y, 1, sp.Height);
							}
						}
					}
					else if (((mod + xsize) < (sp.X + sp.Width)) && this.IsSizeAdjustable(sh))
					{
						sh.m_a(sp.X, sp.Y, (sp.Width - xsize), sp.Height);
					}
					base.x = cacheVal;

					if (shapesToBeDeleted == null || !shapesToBeDeleted.Contains(sh))
					{
						this.UpdateShapesCollection(sh);
					}
				}
			}

			// Deferred removal by Name, as in the row version.
			if (shapesToBeDeleted != null)
			{
				foreach (PSShape sh in shapesToBeDeleted)
				{
					this.RemoveShape(sh.Name);
				}
			}
		}

		/// <summary>
		/// Rebuilds one shape after a row or column at rowOrColumn changed position from
		/// oldZOrderAxisIndex to newZOrderAxisIndex.
		/// </summary>
		private void UpdateShapeForRowOrColumn(PSShape sh, int rowOrColumn, int oldZOrderAxisIndex, int newZOrderAxisIndex, bool rows)
		{
			// A hidden row or column is ignored unless the new index is 0.
			if (newZOrderAxisIndex != 0)
			{
				if (rows ? !this.sheetView.GetRowVisible(rowOrColumn) : !this.sheetView.GetColumnVisible(rowOrColumn))
					return;
			}
			bool dynamicMove = sh.DynamicMove;
			bool infecindo = this.IsSizeAdjustable(sh);
			// Nothing is done for shapes that neither move nor resize, when the index did not
			// change, or for hidden shapes without a bkd anchor.
			if (!dynamicMove && !infecindo || oldZOrderAxisIndex == newZOrderAxisIndex || (!sh.Visible && sh.bkd == null))
			{
				return;
			}
			ShapeAnchor s_si = this.anchorRegistry.GetByKey(sh.UniqueIdentifier.ToString());
			ShapeAnchor dsi = sh.bkd;
			// Without bkd, an anchor is built from the registry entry at the old index.
			dsi = dsi != null ? dsi : this.CreateShapeInfoAt(sh, s_si, oldZOrderAxisIndex, rowOrColumn, rows);
			int trFrozen = rows ? this.sheetView.RowCount - this.sheetView.FrozenTrailingRowCount : this.sheetView.ColumnCount - this.sheetView.FrozenTrailingColumnCount;
			bool isFootered = rows ? dsi.p_a >= trFrozen || !(dsi.p_e < trFrozen) : dsi.p_b >= trFrozen || !(dsi.p_f < trFrozen);
			// A change past the shape's end that misses the frozen trailing part only triggers
			// UpdateShapesCollection for non-DynamicSize shapes.
			if (rowOrColumn > (rows ? dsi.p_e : dsi.p_f) && !isFootered)
			{
				if (!sh.DynamicSize)
					this.UpdateShapesCollection(sh);
				return;
			}
			bool attached = this.IsBoundsInRange(dsi, rowOrColumn, rowOrColumn, rows, dynamicMove, infecindo);
			bool fully = this.IsShapeInViewport(sh, dsi);
			// The built anchor is kept on bkd only when IsBoundsInRange accepts it.
			if (sh.bkd == null && attached)
			{
				sh.bkd = dsi;
			}
			Rectangle r = this.GetShapeRectangleForAxis(sh, rows, dsi);
			this.ApplyShapeBounds(sh, r, fully, true, true);
		}

		/// <summary>
		/// Shifts absoluteX by newZOrderAxisIndex - oldZOrderAxisIndex for each column pane after
		/// the current one, up to pane 1, across row panes -1 through 1, then updates each shape.
		/// </summary>
		internal void ShiftShapesOnPaneColumns(int column, int oldZOrderAxisIndex, int newZOrderAxisIndex)
		{
			if (this.ContainedObjects.Count == 0)
			{
				return;
			}
			int defCP = ColumnPane;
			int defRP = RowPane;

			for (int j = ColumnPane + 1; j <= 1; j++)
			{
				// Each pane shift is bracketed by m_cj and m_ck. Example: old 200 and new 260 move
				// absoluteX by 60. If ColumnPane is already 1 or more, no pane is shifted.
				ColumnPane = j;
				for (int i = -1; i <= 1; i++)
				{
					RowPane = i;
					this.m_cj();
					this.absoluteX += newZOrderAxisIndex - oldZOrderAxisIndex;
					this.m_ck();
				}
			}

			// The original panes are restored and m_cj runs once more with them before the shapes
			// are updated.
			ColumnPane = defCP;
			RowPane = defRP;
			this.m_cj();

			foreach (PSShape sh in this.ContainedObjects)
			{
				if (!this.ShouldSkipShape(sh))
					this.UpdateShapeForRowOrColumn(sh, column, oldZOrderAxisIndex, newZOrderAxisIndex, false);
			}
		}

		/// <summary>
		/// Row counterpart: shifts absoluteY for row panes after the current one, up to 1, across
		/// every column pane in ViewportInfo, then updates each shape.
		/// </summary>
		internal void ShiftShapesOnPaneRows(int row, int oldZOrderAxisIndex, int newZOrderAxisIndex)
		{
			if (this.ContainedObjects.Count == 0)
			{
				return;
			}
			int defCP = ColumnPane;
			int defRP = RowPane;

			if (this.SheetView.ViewportInfo != null)
			{
				for (int i = RowPane + 1; i <= 1; i++)
				{
					RowPane = i;
					for (int j = 0; j < this.SheetView.ViewportInfo.ColumnPaneCount; j++)
					{
						ColumnPane = j;
						this.m_cj();
						this.absoluteY += newZOrderAxisIndex - oldZOrderAxisIndex;
						this.m_ck();
					}
				}
			}

			ColumnPane = defCP;
			RowPane = defRP;
			this.m_cj();

			foreach (PSShape sh in this.ContainedObjects)
			{
				if (!this.ShouldSkipShape(sh))
					this.UpdateShapeForRowOrColumn(sh, row, oldZOrderAxisIndex, newZOrderAxisIndex, true);
			}
		}

		/// <summary>
		/// Only runs with a RalraNo parent. It moves absoluteY up or down by viewportHeight for
		/// column panes -1 through the column viewport count, inclusive, with RowPane set to the
		/// row viewport count.
		/// </summary>
		internal void AdjustShapesForPaneScroll(int value, int viewportHeight, bool addLength)
		{
			if (!(this.Parent is RalraNo))
				return;
			int defRP = RowPane;
			int defCP = ColumnPane;
			try
			{
				SpreadView sv = ((RalraNo)this.Parent).ActiveView;
				int CViewCount = sv.GetColumnViewportCount();
				RowPane = sv.GetRowViewportCount();
				for (int j = -1; j <= CViewCount; j++)
				{
					ColumnPane = j;
					m_cj();
					if (addLength)
						absoluteY += viewportHeight;
					else
						absoluteY -= viewportHeight;
					m_ck();
				}
			}
			finally
			{
				// Pane indices are restored, and m_cj rerun, even if a step above throws.
				RowPane = defRP;
				ColumnPane = defCP;
				m_cj();
			}
		}

		/// <summary>
		/// Searches every group level from 1 upward and returns the first group whose Start and End
		/// both match exactly, or null.
		/// </summary>
		private RangeGroupInfo FindRangeGroup(int start, int end, bool row)
		{
			int cnt = this.SheetView.RangeGroupModel.GetGroupLevels(row);
			for (int j = 1; j <= cnt; j++)
			{
				RangeGroupInfo[] ii = this.SheetView.RangeGroupModel.GetRangeGroupInfo(j, row);
				if (ii != null)
				{
					foreach (RangeGroupInfo i in ii)
					{
						if (i.Start == start && i.End == end)
							return i;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// True when any level has a group at rowOrColumn that starts at or before it, reaches at
		/// least end and is collapsed.
		/// </summary>
		private bool IsRangeGroupCollapsed(int rowOrColumn, int end, bool row)
		{
			int cnt = this.SheetView.RangeGroupModel.GetGroupLevels(row);
			for (int j = 1; j <= cnt; j++)
			{
				RangeGroupInfo i = this.SheetView.FindRangeGroupAt(j, rowOrColumn, row);
				if (i != null && i.Start <= rowOrColumn && i.End >= end && i.State == GroupState.Collapsed)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Looks the anchor up by the decimal string of id, the same string-key form used with
		/// UniqueIdentifier.ToString() elsewhere.
		/// </summary>
		internal ShapeAnchor GetShapeAnchorById(int id)
		{
			return this.anchorRegistry.GetByKey(id.ToString());
		}
	}
}
