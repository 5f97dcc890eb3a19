/*
 * Draws and prints the shapes anchored to sheet cells, and reacts to changes made to those shapes.
 * Each entry in cellAnchors is checked against the cached viewport (cachedTopRow, cachedLeftColumn
 * and so on) by FindShapeInViewport, and the matching shape is then looked up by its integer id
 * through Find. PaintElements draws the shapes on screen, and PrintElements draws them for
 * printing; both translate by the cached scroll pixels and mirror each shape in right-to-left
 * mode. PrintElements briefly resizes each shape with GetBestFitPrintBounds or
 * GetScaledPrintBounds and then restores it, using the suppress flags that the change handlers
 * check. RenderShapesForPrint turns each shape into a PNG bitmap for a printing context.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.Serialization;
using System.Windows.Forms;

namespace FarPoint.Win.Spread.DrawingSpace
{
	/// <summary>
	/// Represents a collection of UI elements that provides functions of layering and managing the user interface elements.
	/// </summary>
	public partial class SpreadShapesContainer : PSContainer, ISerializable, IDeserializationCallback, IPdfSupportPSObject
	{
		#region newmofications to shapes container for shapes support in Spread

		/// <summary>
		/// Finds the shape that belongs to a cell anchor when the anchor lies in the cached viewport.
		/// </summary>
		/// <param name="anchor">The cell anchor of the shape.</param>
		/// <returns>The shape, or null when it is not in the viewport.</returns>
		private PSObject FindShapeInViewport(CellAnchor anchor)
		{
			if (anchor == null)
			{
				return null;
			}
			// An anchor whose four cell bounds are all -1 has no cell position, so it is treated
			// as outside the viewport.
			if (anchor.StartRow == -1 && anchor.EndRow == -1 && anchor.StartColumn == -1 && anchor.EndColumn == -1)
			{
				return null;
			}
			// The name and pixel bounds are read from the stored anchor before it is cloned. The
			// name is later parsed as the shape's integer id.
			string name = anchor.Name;
			Rectangle anchorBounds = anchor.Bounds;
			// Work on a clone so that the EndRow and EndColumn changes below never touch the
			// anchor kept in cellAnchors.
			anchor = anchor.Clone();
			int endRow = anchor.EndRow;
			int endColumn = anchor.EndColumn;
			// A shape that ends exactly on a column boundary (ColumnSpanExtra 0) left of the
			// cached left column gets its end column moved forward. The axis manager searches from
			// the end column up to min(ColumnCount, cachedLeftColumn). Example: end column 3 and
			// cached left column 5 give a search over 2 columns; a result of -1 makes the end
			// column 5.
			if (anchor.ColumnSpanExtra == 0 && endColumn < this.cachedLeftColumn && endColumn < this.sheetView.ColumnCount)
			{
				int nextColumn = this.sheetView.CachedLinearRangeAxisManager.FindVisibleColumnInRange(endColumn, Math.Min(this.sheetView.ColumnCount, this.cachedLeftColumn) - endColumn, true);
				endColumn = (nextColumn == -1) ? this.cachedLeftColumn : nextColumn;
			}
			anchor.EndColumn = endColumn;
			// Same adjustment for rows: a shape ending on a row boundary above the cached top row
			// is moved to the next visible row, or to cachedTopRow when the search returns -1.
			if (anchor.RowSpanExtra == 0 && endRow < this.cachedTopRow && endRow < this.sheetView.RowCount)
			{
				int nextRow = this.sheetView.CachedLinearRangeAxisManager.FindVisibleRowInRange(endRow, Math.Min(this.sheetView.RowCount, this.cachedTopRow) - endRow, true);
				endRow = (nextRow == -1) ? this.cachedTopRow : nextRow;
			}
			anchor.EndRow = endRow;

			// The parent supplies the active sheet's counts for the last two tests below, and the
			// active view for the pixel check.
			RalraNo owner = (RalraNo)this.Parent;
			int top = this.cachedTopRow;
			int left = this.cachedLeftColumn;
			int bottom = this.cachedBottomRow;
			int right = this.cachedRightColumn;

			// A shape counts as in the viewport when any of these holds: its start cell is inside
			// (frozen leading rows and columns pass, and -1 for bottom or right means no limit);
			// its end cell is inside; it encloses the viewport; its row and column ranges overlap
			// the viewport; one of the row-0 or column-0 cases applies when bottom or right is -1;
			// or it starts past the sheet's rows or columns. Example: viewport rows 10–20 and
			// columns 2–8, anchor rows 5–12 and columns 0–3, passes the overlap clause.
			bool inViewport =
				((anchor.StartRow >= top || anchor.StartRow < this.sheetView.FrozenRowCount) && (anchor.StartRow <= bottom || bottom == -1)
					&& (anchor.StartColumn >= left || anchor.StartColumn < this.sheetView.FrozenColumnCount) && (anchor.StartColumn <= right || right == -1))
				|| (anchor.EndRow >= top && anchor.EndRow <= bottom && anchor.EndColumn >= left && anchor.EndColumn <= right)
				|| (anchor.StartRow < top && anchor.StartColumn < left && anchor.EndRow > bottom && anchor.EndColumn > right)
				|| (anchor.StartRow <= bottom && anchor.StartColumn <= right && anchor.EndRow >= top && anchor.EndColumn >= left)
				|| (bottom == -1 && anchor.StartRow == 0 && ((right == -1 && anchor.StartColumn == 0) || (anchor.StartColumn <= right && anchor.EndColumn >= left)))
				|| (right == -1 && anchor.StartColumn == 0 && ((bottom == -1 && anchor.StartRow == 0) || (anchor.StartRow <= bottom && anchor.EndRow >= top)))
				|| anchor.StartColumn >= owner.ActiveSheet.ColumnCount
				|| anchor.StartRow >= owner.ActiveSheet.RowCount;

			if (!inViewport)
			{
				return null;
			}

			// A start past the last cached row or column can only get here through the frozen, -1
			// or past-the-sheet clauses. In that case the shape's pixel bounds are tested against
			// the real viewport rectangle of the current row and column panes.
			if (anchor.StartRow > bottom || anchor.StartColumn > right)
			{
				SpreadView view = owner.ActiveView;
				int viewportX = view.GetViewportX(this.columnPane);
				int viewportY = view.GetViewportY(this.rowPane);
				int viewportW = view.GetViewportWidth(this.columnPane, true);
				int viewportH = view.GetViewportHeight(this.rowPane, true);
				// In right-to-left mode the viewport X is taken from the right end of the viewport
				// width.
				if (this.Parent != null && this.Parent.RightToLeft == RightToLeft.Yes)
				{
					viewportX = viewportW - 1;
				}
				Rectangle viewport = new Rectangle(viewportX, viewportY, viewportW, viewportH);
				// The location goes through AdjustPointForViewport first, so that it is in the
				// same coordinates as the anchor bounds it is compared with.
				viewport.Location = AdjustPointForViewport(viewport.Location);
				if (!viewport.IntersectsWith(anchorBounds))
				{
					return null;
				}
			}
			// Convert.ToInt32 turns a null name into 0 and throws FormatException for a name that
			// is not numeric.
			return this.Find(Convert.ToInt32(name));
		}

		/// <summary>
		/// Finds an object by unique identifier.
		/// </summary>
		/// <param name="uniqueIdentifier">Specifies a unique identifier to search for.</param>
		/// <returns>The object.</returns>
		public override PSObject Find(int uniqueIdentifier)
		{
			PSObject po = null;
			// A dictionary lookup keyed by unique id, so an unknown id gives null instead of an
			// exception.
			if (shapesById.TryGetValue(uniqueIdentifier, out po))
			{
				return po;
			}
			else
				return null;

		}

		#endregion newmofications to shapes container for shapes support in Spread


		#region print handling methods

		/// <summary>
		/// Gets the best fit shape rectangle.
		/// </summary>
		/// <param name="g">The graphics context for calculating size.</param>
		/// <param name="po">The shape that will be resized.</param>
		/// <param name="pr">The cell range the shape currently resides in.</param>
		/// <returns>A bounding rectangle that expands or shrinks the defined <see cref="FarPoint.Win.Spread.DrawingSpace.PSObject.BoundingRectangle"/> based on the bounding row and column sizes.</returns>
		RectangleF GetBestFitPrintBounds(System.Drawing.Graphics g, PSShape po, CellAnchor pr)
		{
			RectangleF rDesign = po.Rectangle;
			// The result starts as the shape's current rectangle. The row and column passes below
			// only shift its location and, for shapes that resize with cells, replace its height
			// or width.
			RectangleF r = po.Rectangle;

			// Only shapes that move or resize with their cells follow the best-fit row and column
			// sizes. Other shapes keep their rectangle as it is.
			bool bDynamic = po.DynamicMove || IsDynamicSizeShape(po);

			if (this.SheetView.PrintInfo.BestFitRows && bDynamic)
			{
				float my_height = 0;

				// For each row above the start row, add how much its preferred print height
				// differs from its screen height. This pushes the shape down by the total growth
				// of the rows above it.
				for (int irow = 0; irow < pr.StartRow; irow++)
				{
					int rowHeight = this.SheetView.GetRowHeight(irow);
					float printRowHeight = this.SheetView.GetPreferredPrintRowHeight(g, irow);
					my_height += printRowHeight - rowHeight;
				}
				// the first partial row
				int frowHeight = this.SheetView.GetRowHeight(pr.StartRow);
				float printfRowHeight = this.SheetView.GetPreferredPrintRowHeight(g, pr.StartRow);
				// Order is the pixel offset into the start row and is scaled to the print height.
				// Example: screen height 20, print height 30 and Order 10 give v = 15, so the top
				// moves by a further 5, and 15 of the first row remains under the shape.
				float v = printfRowHeight * (float)pr.Order / frowHeight;
				r.Offset(0, my_height + (v - pr.Order));
				my_height = printfRowHeight - Math.Abs(v);
				// the full center rows
				if (pr.EndRow > pr.StartRow)
				{
					// Rows strictly between the start and end rows count at their full print
					// height.
					for (int irow = pr.StartRow + 1; irow < pr.EndRow; irow++)
					{
						printfRowHeight = this.SheetView.GetPreferredPrintRowHeight(g, irow);
						my_height += printfRowHeight;
					}
				}
				// the last partial row
				frowHeight = this.SheetView.GetRowHeight(pr.EndRow);
				printfRowHeight = this.SheetView.GetPreferredPrintRowHeight(g, pr.EndRow);
				// RowSpanExtra is the part of the end row the shape covers, scaled by the same
				// print/screen ratio. Example: 8 of 16 pixels, with a print height of 24, adds 12.
				v = printfRowHeight * ((float)pr.RowSpanExtra / frowHeight);
				my_height += v;
				// Shapes that only move keep their height; the offset applied above still moves
				// them.
				if (IsDynamicSizeShape(po))
				{
					r.Height = my_height;
				}
			}
			if (this.SheetView.PrintInfo.BestFitCols && bDynamic)
			{
				// When formulas are displayed, screen column widths are doubled before they are
				// compared with print widths.
				int formulaAdditional = this.sheetView.AsWorksheet().View.DisplayFormulas ? 2 : 1;
				float my_width = 0;
				for (int icol = 0; icol < pr.StartColumn; icol++)
				{
					// Same idea as the rows: the growth of the columns left of the start column
					// shifts the shape right.
					int columnWidth = this.SheetView.GetColumnWidth(icol) * formulaAdditional;
					float printColumnWidth = this.SheetView.GetPreferredPrintColumnWidth(g, icol);
					my_width += printColumnWidth - columnWidth;
				}
				// this is the width of the fragment of the first partial column the shape actually covers.
				// the first partial column
				int fcolumnWidth = this.SheetView.GetColumnWidth(pr.StartColumn) * formulaAdditional;
				float printFirstColWidth = this.SheetView.GetPreferredPrintColumnWidth(g, pr.StartColumn);
				// Index is the pixel offset into the first column. A zero-width column gives a
				// fraction of 0 instead of dividing by zero.
				float fv = (fcolumnWidth > 0) ? printFirstColWidth * (float)pr.Index / fcolumnWidth : 0;
				r.Offset(my_width + (fv - pr.Index), 0);
				// the width available for the remainder of the full column
				my_width = printFirstColWidth - Math.Abs(fv);

				// the full center columns
				if (pr.EndColumn > pr.StartColumn)
				{
					for (int icol = pr.StartColumn + 1; icol < pr.EndColumn; icol++)
					{
						printFirstColWidth = this.SheetView.GetPreferredPrintColumnWidth(g, icol);
						my_width += printFirstColWidth;
					}
				}
				// the last partial column
				fcolumnWidth = this.SheetView.GetColumnWidth(pr.EndColumn) * formulaAdditional;
				// A zero-width end column adds nothing, which avoids dividing by zero.
				if (fcolumnWidth > 0)
				{
					printFirstColWidth = this.SheetView.GetPreferredPrintColumnWidth(g, pr.EndColumn);
					fv = printFirstColWidth * (float)pr.ColumnSpanExtra / fcolumnWidth;
					my_width += fv;
				}

				if (IsDynamicSizeShape(po))
				{
					r.Width = my_width;
				}
			}
			return r;
		}


		/// <summary>
		/// Gets the shape rectangle fitted to a zoom factor.
		/// </summary>
		/// <param name="g">The graphics context for calculating size.</param>
		/// <param name="po">The shape that will be resized.</param>
		/// <param name="pr">The cell range the shape currently resides in.</param>
		/// <returns>A bounding rectangle computed from the sizes of the rows and columns the shape covers.</returns>
		RectangleF GetScaledPrintBounds(System.Drawing.Graphics g, PSShape po, CellAnchor pr)
		{
			// When the print zoom equals the screen zoom, no rescaling is needed and the current
			// rectangle is used.
			if (this.SheetView.PrintInfo.PrintingZoomFactor == this.SheetView.ZoomFactor)
			{
				return po.Rectangle;
			}

			// The rectangle is rebuilt from the sheet's column widths and row heights. Example:
			// 64-pixel columns, start column 2 with Index 10, and end column 3 with
			// ColumnSpanExtra 20 give x = 10 + 128 = 138 and width = 20 − 10 + 64 = 74, so the
			// shape ends at 212.
			int print_x = pr.Index;
			int print_y = pr.Order;
			float print_width = pr.ColumnSpanExtra - pr.Index;
			float print_height = pr.RowSpanExtra - pr.Order;
			for (int icol = 0; icol < pr.StartColumn; icol++)
			{
				print_x += this.SheetView.GetColumnWidth(icol);
			}
			for (int icol = pr.StartColumn; icol < pr.EndColumn; icol++)
			{
				print_width += this.SheetView.GetColumnWidth(icol);
			}

			for (int irow = 0; irow < pr.StartRow; irow++)
			{
				print_y += this.SheetView.GetRowHeight(irow);
			}
			for (int irow = pr.StartRow; irow < pr.EndRow; irow++)
			{
				print_height += this.SheetView.GetRowHeight(irow);
			}

			return new RectangleF(print_x, print_y, print_width, print_height);
		}
		#endregion print handling methods


		#region Print


		/// <summary>
		/// Paints appropriate shapes onto the graphics context for the spread printing.
		/// </summary>
		/// <param name="g">The graphics context of the spread printing.</param>
		/// <param name="faceRect">The rectangle to print in.</param>
		/// <param name="zoom">The printing zoom factor.</param>
		protected override void PrintElements(System.Drawing.Graphics g, System.Drawing.Rectangle faceRect, float zoom)
		{
			// In right-to-left mode the face width is kept so each shape can be mirrored across
			// the printed face.
			var my_Parent = this.Parent as RalraNo;
			bool rightToLeft = false;
			int faceWidth = 0;
			if (my_Parent != null && my_Parent.RightToLeft == RightToLeft.Yes)
			{
				rightToLeft = true;
				faceWidth = faceRect.Width;
			}
			Graphics cg = g;
			// The graphics state is saved here and restored at the end, so the smoothing mode and
			// every translate and scale below stay inside this method.
			GraphicsState gs = g.Save();
			g.SmoothingMode = SmoothingMode.AntiAlias;
			cg = g;
			if (rightToLeft)
			{
				// Move the origin by the cached scroll position at print zoom. The X offset is
				// positive in right-to-left mode and negative otherwise.
				cg.TranslateTransform(zoom * this.cachedLeftPixels, -zoom * this.cachedTopPixels);
			}
			else
			{
				cg.TranslateTransform(-zoom * this.cachedLeftPixels, -zoom * this.cachedTopPixels);
			}
			// Shape coordinates are in unzoomed pixels; this scale maps them to the print zoom.
			cg.ScaleTransform(zoom, zoom);

			// If the container has no SpreadView of its own, the parent's active view is used.
			SpreadView sv = this.SpreadView;
			if (sv == null)
			{
				sv = my_Parent.ActiveView;
			}
			SheetView my_SheetView = sv.GetSheetView();
			// ColumnPane and RowPane are set to 1 for a moment, then restored. As a result, the
			// trailing-frozen shifts are nonzero only when the view has a single column or row
			// viewport.
			int oldCanvasFooter = columnPane;
			int oldCanvasHeader = rowPane;
			ColumnPane = 1;
			RowPane = 1;
			int shift = GetXShift(sv);
			int header = GetFrozenRowOffset(sv);
			ColumnPane = oldCanvasFooter;
			RowPane = oldCanvasHeader;

			foreach (CellAnchor shapeCellRange in this.cellAnchors)
			{
				// FindShapeInViewport returns null for anchors outside the cached viewport, so
				// those shapes are never printed.
				PSShape po = (PSShape)this.FindShapeInViewport(shapeCellRange);

				if (po != null && po.Visible && po.CanPrint)
				{
					bool isGray = po.IsGrayscale;
					// Shapes print in grayscale when PrintInfo.ShowColor is off. The shape's own
					// setting is put back at the end of the loop body.
					po.IsGrayscale = !my_SheetView.PrintInfo.ShowColor;
					RectangleF r = po.Rectangle;
					bool bDynamic = po.DynamicMove || IsDynamicSizeShape(po);
					bool bestFitMode = bDynamic && (this.SheetView.PrintInfo.BestFitRows || this.SheetView.PrintInfo.BestFitCols);
					bool rectChanged = false;
					// Dynamic shapes use best-fit bounds when best-fit rows or columns are on. All
					// other shapes use bounds rebuilt from cell sizes.
					RectangleF inflatedR = bestFitMode ? GetBestFitPrintBounds(g, po, shapeCellRange) : GetScaledPrintBounds(g, po, shapeCellRange);
					// The current suppress flags are kept so they can be restored exactly after
					// the temporary resize.
					bool bChanging = suppressLayoutUpdate;
					bool bResizing = po.suppressLocatorUpdate;
					bool bFitProps = po.suppressInvalidate;

					// In best-fit mode, a shape that does not move keeps its location, and a shape
					// that does not resize keeps its size. The suppress flags stop the temporary
					// SetBounds from making the property-changed handler refresh the layout,
					// invalidate, or recompute the locator.
					if (bestFitMode)
					{
						if (!po.DynamicMove)
						{
							inflatedR.Location = r.Location;
						}
						if (!IsDynamicSizeShape(po))
						{
							inflatedR.Size = r.Size;
						}
						suppressLayoutUpdate = true;
						po.suppressInvalidate = true;
						po.suppressLocatorUpdate = true;
						po.SetBounds(inflatedR);
					}
					else if (!inflatedR.Equals(r))
					{
						suppressLayoutUpdate = true;
						po.suppressInvalidate = true;
						po.suppressLocatorUpdate = true;
						po.SetBounds(inflatedR);
						rectChanged = true;
					}
					// In RTL mode the rendering position is mirrored using the bounds
					// that are in effect after the best fit adjustment.
					if (rightToLeft)
					{
						// Mirror the shape about the face width. Example: face 800, zoom 1, left
						// 100 and width 50 give a shift of 800 − 251 = 549, so the shape is drawn
						// from 649 to 699.
						cg.TranslateTransform((float)faceWidth / zoom - ((2 * inflatedR.Left) + inflatedR.Width + 1), 0f);
					}
					// A shape that starts or ends in the frozen trailing columns is shifted by the
					// frozen trailing width: left in left-to-right mode, right in right-to-left
					// mode.
					if (shift != 0)
					{
						if (shapeCellRange.StartColumn >= my_SheetView.ColumnCount - my_SheetView.FrozenTrailingColumnCount ||
								shapeCellRange.EndColumn >= my_SheetView.ColumnCount - my_SheetView.FrozenTrailingColumnCount)
						{
							if (rightToLeft)
							{
								cg.TranslateTransform(shift, 0f);
							}
							else
							{
								cg.TranslateTransform(-shift, 0f);
							}
						}
					}

					// A shape that touches the frozen trailing rows is moved up by their height.
					if (header != 0)
					{
						if (shapeCellRange.StartRow >= my_SheetView.RowCount - my_SheetView.FrozenTrailingRowCount ||
								shapeCellRange.EndRow >= my_SheetView.RowCount - my_SheetView.FrozenTrailingRowCount)
						{
							cg.TranslateTransform(0f, -header);
						}
					}

					// A line may have zero width or height, so it is drawn anyway. Any other shape
					// with a zero dimension is skipped.
					if (po is FarPoint.Win.Spread.DrawingSpace.LineShape)
					{
						Rectangle modRPrint = Rectangle.Round(inflatedR);
						po.OnPaintBackground(cg, modRPrint);
						po.OnPaint(cg, modRPrint);
					}
					else if (inflatedR.Width != 0 && inflatedR.Height != 0)
					{
						Rectangle modRPrint = Rectangle.Round(inflatedR);
						po.OnPaintBackground(cg, modRPrint);
						po.OnPaint(cg, modRPrint);
					}

					// Each translation is undone after drawing, so the next shape starts from the
					// same transform.
					if (shift != 0)
					{
						if (shapeCellRange.StartColumn >= my_SheetView.ColumnCount - my_SheetView.FrozenTrailingColumnCount ||
								shapeCellRange.EndColumn >= my_SheetView.ColumnCount - my_SheetView.FrozenTrailingColumnCount)
						{
							if (rightToLeft)
							{
								cg.TranslateTransform(-shift, 0f);
							}
							else
							{
								cg.TranslateTransform(shift, 0f);
							}
						}
					}

					if (header != 0)
					{
						if (shapeCellRange.StartRow >= my_SheetView.RowCount - my_SheetView.FrozenTrailingRowCount ||
								shapeCellRange.EndRow >= my_SheetView.RowCount - my_SheetView.FrozenTrailingRowCount)
						{
							cg.TranslateTransform(0f, header);
						}
					}

					// Undo the right-to-left translation of this shape.
					if (rightToLeft)
					{
						cg.TranslateTransform((2 * inflatedR.Left) + inflatedR.Width + 1 - ((float)faceWidth / zoom), 0f);
					}

					// The original bounds are put back while the suppress flags are still set, and
					// only then are the flags restored. This keeps the restore from starting
					// layout or locator updates.
					if (bestFitMode || rectChanged)
					{
						po.SetBounds(r);
						po.suppressInvalidate = bFitProps;
						po.suppressLocatorUpdate = bResizing;
						suppressLayoutUpdate = bChanging;
					}
					po.IsGrayscale = isGray;
				}
			}
			g.Restore(gs);
		}
		#endregion  Print

		#region shift properties


		/// <summary>
		/// Moves a row index to the first visible row from that index. Zero, negative, and
		/// at-or-past-RowCount values come back unchanged, and a search result of -1 becomes 0.
		/// </summary>
		private static int ResolveRowStart(int pr, SheetView psv)
		{
			int shift = pr;
			if (psv != null)
			{
				if (shift > 0 && shift < psv.RowCount)
				{
					shift = psv.CachedLinearRangeAxisManager.FindVisibleRowFrom(shift, true);
					if (shift == -1)
					{
						shift = 0;
					}
				}
			}
			return shift;
		}



		/// <summary>
		/// Column form of ResolveRowStart, with the same rules against ColumnCount.
		/// </summary>
		private static int ResolveColumnStart(int pc, SheetView psv)
		{
			int shift = pc;
			if (psv != null)
			{
				if (shift > 0 && shift < psv.ColumnCount)
				{
					shift = psv.CachedLinearRangeAxisManager.FindVisibleColumnFrom(shift, true);
					if (shift == -1)
					{
						shift = 0;
					}
				}
			}
			return shift;
		}

		/// <summary>
		/// Returns the number of pixels the subject row is shifted as a result of a partial row fragment being rendered above it.
		/// This adjusts the actual row location (meaning total pixel y value)
		/// </summary>
		/// <param name="pr">The row number.</param>
		/// <returns>The number of pixels the subject row is shifted as a result of a partial row fragment being rendered above it.</returns>
		private int GetRowOffset(int pr)
		{
			// Uses this container's parent and sheet view.
			return GetExpandedRowOffset(pr, this.Parent as RalraNo, this.sheetView);
		}



		/// <summary>
		/// Returns the row height, including any preview row. For an expanded row of a sheet with
		/// child relations, it adds the child view width divided by ScaleDimensionX. Example:
		/// height 20, child width 300 and scale 1.5 give 220. A null sheet gives 0.
		/// </summary>
		private static int GetExpandedRowOffset(int pr, RalraNo po, SheetView psv)
		{
			if (psv == null)
			{
				return 0;
			}
			int shift = psv.GetRowHeightWithPreview(pr);
			if (shift > 0 && pr < psv.RowCount && psv.ChildRelationCount > 0 && psv.IsRowExpanded(pr))
			{
				SpreadView defaultSV = null;
				// Only the SpreadView owned by the given parent measures child widths. If there is
				// none, only the row height is returned.
				foreach (SpreadView cv in psv.SpreadViews)
				{
					if (cv.Owner == po)
					{
						defaultSV = cv;
						break;
					}
				}
				if (defaultSV != null)
				{
					int childInset = 0;
					// Each non-null child view overwrites childInset, so only the last relation
					// that has a child view counts.
					for (int ii = 0; ii < psv.ChildRelationCount; ii++)
					{
						SheetView csv = psv.FindChildView(pr, ii);
						if (csv != null)
						{
							childInset = defaultSV.GetChildViewWidth(csv);
						}
					}
					double sfx = psv.ScaleDimensionX;
					shift += System.Convert.ToInt32(Math.Round((childInset / sfx)));
				}
			}
			return shift;
		}



		/// <summary>
		/// Gets the number of pixels taken by the frozen trailing rows when the current row pane is the last one.
		/// It is used to offset the bounding rectangle top.
		/// </summary>
		/// <param name="pr">The SpreadView to get the shift from.</param>
		/// <returns>The number of pixels taken by the frozen trailing rows, or zero.</returns>

		private int GetFrozenRowOffset(SpreadView pr)
		{
			var shift = 0;
			// Nonzero only when trailing rows are frozen and the current row pane equals the
			// view's row viewport count, that is, it is the last pane.
			if (this.sheetView.FrozenTrailingRowCount > 0 && this.RowPane == pr.GetRowViewportCount())
			{
				shift = this.GetFrozenTrailingHeight();
			}
			return shift;
		}


		/// <summary>
		/// Gets the number of pixels the column is shifted as a result of other visible elements rendered to the right of it.
		/// The actual column location is not modified by this method.
		/// </summary>
		/// <param name="view">The SpreadView to get the shift from.</param>
		/// <returns>The number of pixels the subject column is shifted as a result of other visible elements rendered to the right of it.</returns>
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public int GetXShift(SpreadView view)
		{
			var shift = 0;
			// Nonzero only when trailing columns are frozen and the current column pane equals the
			// view's column viewport count.
			if (this.sheetView.FrozenTrailingColumnCount > 0 && this.ColumnPane == view.GetColumnViewportCount())
			{
				shift = this.GetFrozenTrailingWidth();
			}
			return shift;
		}

		#endregion shift properties

		#region PDF support


		///<summary>
		///Gets the viewport width the SpreadView sees.
		///</summary>
		internal int ViewportWidth
		{
			// PaintElements sets this to the face width in right-to-left mode and to zero
			// otherwise.
			get { return this.viewportWidth; }
		}

        #endregion

        internal void RenderShapesForPrint(global::GrapeCity.Spreadsheet.Printing.PrintingContext context, global::GrapeCity.Spreadsheet.Reference range, global::GrapeCity.Drawing.Rectangle area)
        {
            // With no contained objects nothing is drawn.
            if (this.ContainedObjects.Count > 0)
            {
                global::FarPoint.Win.Spread.SheetView sheet = this.SheetView;
                // The resolution is never below 96 dpi, and it is scaled against 96. Example: 300
                // dpi gives a scale of 3.125.
                float resolution = (float)Math.Max(context.Page.Paragraph.Document.Resolution, 96.0);
                double resolutionScale = (double)resolution / 96.0;
                double originX = area.X;
                double originY = area.Y;
                foreach (CellAnchor anchor in this.cellAnchors)
                {
                    // Only anchors that intersect the printed range are rendered.
                    if (range.IsIntersected(anchor.StartRow, anchor.StartColumn, anchor.EndRow, anchor.EndColumn))
                    {
                        PSObject po = this.Find(Convert.ToInt32(anchor.Name));
                        if (po != null)
                        {
                            var rectangle = anchor.Bounds;
                            // Anchors with empty pixel bounds are skipped.
                            if (!rectangle.IsEmpty)
                            {
                                // The original bounds and outline thickness are kept so the shape
                                // can be restored after it is drawn into the bitmap.
                                System.Drawing.RectangleF originalBounds = po.OriginalBounds;
                                var width = rectangle.Width;
                                var height = rectangle.Height;
                                float shapeOutlineThickness = po.ShapeOutlineThickness;
                                double outlineScale = po.GetOutlineScale(width, height);
                                // An outline scale above 1 enlarges the pixel size before the
                                // resolution scaling.
                                if (outlineScale > 1.0)
                                {
                                    width = (int)Math.Round((double)width * outlineScale, MidpointRounding.AwayFromZero);
                                    height = (int)Math.Round((double)height * outlineScale, MidpointRounding.AwayFromZero);
                                }
                                var paragraph = context.Page.Paragraph;
                                var startColumn = anchor.StartColumn;
                                double columnOffset;
                                // Horizontal distance in paragraph units from the range's first
                                // column to the shape's start column. It is negative when the
                                // shape starts left of the range.
                                if (startColumn == range.Column)
                                {
                                    columnOffset = 0.0;
                                }
                                else if (startColumn > range.Column)
                                {
                                    columnOffset = paragraph.GetColumnWidth(range.Column, startColumn - 1);
                                }
                                else
                                {
                                    columnOffset = -paragraph.GetColumnWidth(startColumn, range.Column - 1);
                                }
                                var cellSize = sheet.GetColumnWidth(startColumn);
                                // Index is scaled from sheet pixels to printed width. Example: a
                                // 64-pixel column printed 80 wide with Index 16 adds 20. A
                                // zero-width column adds nothing.
                                double left = (cellSize == 0) ? columnOffset : (columnOffset + paragraph.GetColumnWidth(startColumn) * ((float)anchor.Index / (float)cellSize));
                                var startRow = anchor.StartRow;
                                double rowOffset = 0.0;
                                if (startRow == range.Row)
                                {
                                    rowOffset = 0.0;
                                }
                                else if (startRow > range.Row)
                                {
                                    rowOffset = paragraph.GetRowHeight(range.Row, startRow - 1);
                                }
                                else
                                {
                                    rowOffset = -paragraph.GetRowHeight(startRow, range.Row - 1);
                                }
                                cellSize = sheet.GetRowHeight(startRow);
                                // Vertical counterpart of left, using Order as the offset into the
                                // start row.
                                double top = (cellSize == 0) ? rowOffset : (rowOffset + paragraph.GetRowHeight(startRow) * ((float)anchor.Order / (float)cellSize));
                                var endColumn = anchor.EndColumn;
                                // right and bottom are edges measured from the same origin as left
                                // and top, not a width and height.
                                if (startColumn != endColumn)
                                {
                                    columnOffset += paragraph.GetColumnWidth(startColumn, endColumn - 1);
                                }
                                cellSize = sheet.GetColumnWidth(endColumn);
                                double right = (cellSize == 0) ? columnOffset : (columnOffset + paragraph.GetColumnWidth(endColumn) * ((float)anchor.ColumnSpanExtra / (float)cellSize));
                                var endRow = anchor.EndRow;
                                if (startRow != endRow)
                                {
                                    rowOffset += paragraph.GetRowHeight(startRow, endRow - 1);
                                }
                                cellSize = sheet.GetRowHeight(endRow);
                                double bottom = (cellSize == 0) ? rowOffset : (rowOffset + paragraph.GetRowHeight(endRow) * ((float)anchor.RowSpanExtra / (float)cellSize));
                                // The bitmap size is scaled by the resolution so the image keeps
                                // its detail at the print dpi.
                                width = (int)Math.Round((double)width * resolutionScale, MidpointRounding.AwayFromZero);
                                height = (int)Math.Round((double)height * resolutionScale, MidpointRounding.AwayFromZero);
                                float outlineThickness = shapeOutlineThickness * (float)outlineScale;
                                // The drawing is inset by half the outline, rounded up, so the
                                // stroke is not cut at the top and left. Example: thickness 3
                                // gives a margin of 2.
                                float halfOutline = outlineThickness / 2f;
                                var outlineMargin = (int)Math.Ceiling(halfOutline);
                                Rectangle dstRect = new Rectangle(outlineMargin, outlineMargin, width, height);
                                // Extra bitmap pixels make room for the outline at the current DPI
                                // scale factor.
                                var outlinePixels = (int)Math.Round((double)(outlineThickness * FarPoint.Win.DPISupporting.DPIUtils.ScaleFactor), MidpointRounding.AwayFromZero);
                                var original = new Bitmap(width + outlinePixels, height + outlinePixels);
                                original.SetResolution(resolution, resolution);
                                // The shape is drawn at the bitmap's origin with the scaled
                                // outline. Both the thickness and the bounds are restored right
                                // after drawing.
                                po.ShapeOutlineThickness = outlineThickness;
                                po.SetBounds(0, 0, width, height);
                                using (var graphics = Graphics.FromImage(original))
                                {
                                    po.PaintBackgroundCore(graphics, dstRect, false);
                                    po.OnPaint(graphics, dstRect);
                                }
                                po.ShapeOutlineThickness = shapeOutlineThickness;
                                po.SetBounds(originalBounds);
                                GrapeCity.Core.ChunkedMemoryStream chunkedMemoryStream = new GrapeCity.Core.ChunkedMemoryStream();
                                original.Save(chunkedMemoryStream, ImageFormat.Png);
                                // The stream is rewound so DrawImage reads the PNG from its start.
                                chunkedMemoryStream.Position = 0L;
                                original.Dispose();
                                // The destination is moved back by half the outline, so the inset
                                // stroke lands on the shape's edge, and offset by the printed
                                // area's origin.
                                context.DrawImage(chunkedMemoryStream, new GrapeCity.Drawing.Rectangle(left - (double)halfOutline + originX, top - (double)halfOutline + originY, right + originX, bottom + originY));
                            }
                        }
                    }
                }
            }
            return;
        }

        #region draw methods

        /// <summary>
        /// Renders the shape on the spread's display surface.
        /// </summary>
        /// <param name="g">The graphics context to paint to.</param>
        /// <param name="faceRect">The window client rectangle in pixels.</param>
        protected override void PaintElements(System.Drawing.Graphics g, System.Drawing.Rectangle faceRect)
        {

			// Painting stops early when there are no shapes or the clip region is empty.
			if (this.ContainedObjects.Count <= 0)
				return;

			System.Drawing.RectangleF clip = g.ClipBounds;
			if (clip.IsEmpty)
			{
				return;
			}

			RalraNo my_Parent = Parent as RalraNo;
			bool rightToLeft = false;
			// Reset on each paint. In right-to-left mode it is set to the face width and read back
			// through ViewportWidth.
			viewportWidth = 0;
			if (my_Parent != null && my_Parent.RightToLeft == RightToLeft.Yes)
			{
				rightToLeft = true;
				viewportWidth = faceRect.Width;
			}

			int gridHeaderHeight = 0;
			int gridHeaderWidth = 0;
			if (SheetView != null)
			{
				SpreadView vp = my_Parent.GetRootWorkbook();
				if (vp != null)
				{

					// The frozen trailing row and column offsets come from the parent's root
					// workbook view.
					gridHeaderHeight = this.GetFrozenRowOffset(vp);
					gridHeaderWidth = this.GetXShift(vp);
				}
			}
			System.Drawing.Graphics cg = g;
			if (g == null)
			{
				return;
			}
			if (sheetView != null)
			{
				// The zoom factor is kept in step with the sheet's scale before any transform is
				// built.
				if (this.ZoomFactor != this.sheetView.ScaleDimensionX)
				{
					ZoomFactor = sheetView.ScaleDimensionX;
				}
			}
			System.Drawing.Drawing2D.GraphicsState gs = g.Save();
			cg = g;
			// For a zoom that is not a whole number, the offsets come from horizontalRemainder and
			// printVerticalOffset instead of multiplying the cached pixels by the zoom.
			bool isZoomNotAnInt = !(Math.Truncate(this.ZoomFactor) == this.ZoomFactor);
			if (rightToLeft)
			{
				if (isZoomNotAnInt)
				{
					cg.TranslateTransform(horizontalRemainder + gridHeaderWidth, -printVerticalOffset - gridHeaderHeight);
				}
				else
				{
					cg.TranslateTransform(ZoomFactor * cachedLeftPixels + gridHeaderWidth, -ZoomFactor * cachedTopPixels - gridHeaderHeight);
				}
			}
			else
			{
				if (isZoomNotAnInt)
				{
					cg.TranslateTransform(-horizontalRemainder - gridHeaderWidth, -printVerticalOffset - gridHeaderHeight);
				}
				else
				{
					cg.TranslateTransform(-ZoomFactor * cachedLeftPixels - gridHeaderWidth, -ZoomFactor * cachedTopPixels - gridHeaderHeight);
				}
			}
			// At zoom 1 no scale transform is needed.
			if (this.ZoomFactor != 1f)
			{
				g.ScaleTransform(ZoomFactor, ZoomFactor);
			}
			// Ratio of the device dpi to 96, for example 1.5 at 144 dpi. It is set on each shape
			// for the duration of its paint.
			float dpiScaleX = g.DpiX / 96;

			// A chart bounding shape is held back and drawn last so it sits on top. If several are
			// found, the last one in anchor order is used.
			FarPoint.Win.Spread.Chart.ChartShape.ChartBoundingShape largestCBS = null;
			PSObject editControl = my_Parent.windowlessElement as PSObject;

			foreach (CellAnchor masterRange in this.cellAnchors)
            {
                PSObject po = this.FindShapeInViewport(masterRange);
                if (po is FarPoint.Win.Spread.Chart.ChartShape.ChartBoundingShape)
                {
                    largestCBS = (FarPoint.Win.Spread.Chart.ChartShape.ChartBoundingShape)po;
                    continue;
                }

                // Shapes in frozen trailing rows or columns are still drawn when
                // FindShapeInViewport leaves them out.
                if (po == null)
                {
                    // Shapes in frozen trailing rows or columns are drawn even outside the cached viewport.
                    if (this.sheetView.FrozenTrailingRowCount > 0 && masterRange.EndRow >= this.sheetView.RowCount - this.sheetView.FrozenTrailingRowCount
                        || this.sheetView.FrozenTrailingColumnCount > 0 && masterRange.EndColumn >= this.sheetView.ColumnCount - this.sheetView.FrozenTrailingColumnCount)
                    {
                        po = this.Find(Convert.ToInt32(masterRange.Name));
                    }
                }
                if (po != null && po.Visible)
                {
                    // The zoomed rectangle, grown by 10 on each side, is compared with the clip
                    // scaled by the zoom. Only left-to-right mode skips shapes that miss the clip.
                    System.Drawing.RectangleF r = po.ZoomedRectangle;

                    // inflate it a bit to see if its close.
                    r.Inflate(10f, 10f);
                    var clip1 = g.ClipBounds;
                    float my_x = clip1.X * ZoomFactor;
                    clip1 = g.ClipBounds;
                    float my_y = clip1.Y * ZoomFactor;
                    clip1 = g.ClipBounds;
                    float my_width = clip1.Width * ZoomFactor;
                    clip1 = g.ClipBounds;
                    System.Drawing.RectangleF zoomedClip = new System.Drawing.RectangleF(my_x, my_y, my_width, clip1.Height * ZoomFactor);
                    if (!rightToLeft && !r.IntersectsWith(zoomedClip))
                    {
                        continue;
                    }
                    System.Drawing.Rectangle bounds = po.Rectangle;
                    if (rightToLeft)
                    {
                        // Mirror across the viewport width, as in PrintElements, and undo it after
                        // drawing.
                        cg.TranslateTransform((float)viewportWidth / ZoomFactor - ((2 * bounds.Left) + bounds.Width + 1), 0f);
                    }
                    var oldTempScaleDimXvalue = po.TempScaleDimensionX;
                    po.TempScaleDimensionX = dpiScaleX;
                    // Line shapes are drawn even with zero width or height. Other shapes with a
                    // zero dimension are skipped.
                    if (po is FarPoint.Win.Spread.DrawingSpace.LineShape)
                    {
                        po.OnPaintBackground(cg, bounds);
                        po.OnPaint(cg, bounds);
                    }
                    else if (po is LineShape2)
                    {
                        po.OnPaintBackground(cg, bounds);
                        po.OnPaint(cg, bounds);
                    }
                    else if (bounds.Width != 0 && bounds.Height != 0)
                    {
                        po.OnPaintBackground(cg, bounds);
                        po.OnPaint(cg, bounds);
                    }
                    po.TempScaleDimensionX = oldTempScaleDimXvalue;
                    if (rightToLeft)
                    {
                        cg.TranslateTransform((2 * bounds.Left) + bounds.Width + 1 - ((float)viewportWidth / ZoomFactor), 0f);
                    }
                }
            }


			// The windowless element, when it is a shape in this container and visible, gets its
			// editing visuals drawn after the ordinary shapes.
			if (my_Parent.windowlessElement is PSObject && this.ContainedObjects.Contains(my_Parent.windowlessElement) && editControl.Visible)
			{
				// Charts always get editing visuals. Other shapes get them only when they are not
				// being rotated or resized.
				bool drawNeeded = (editControl is FarPoint.Win.Spread.Chart.ChartShape) || !(editControl.Rotating || editControl.Resizing);
				if (drawNeeded)
				{
					System.Drawing.RectangleF r;
					// The path bounds or the zoomed rectangle are divided by the zoom back to
					// unzoomed units before the client conversion.
					if ((ZoomFactor != 1) && (editControl.Shape is System.Drawing.Drawing2D.GraphicsPath))
					{
						r = ((System.Drawing.Drawing2D.GraphicsPath)editControl.Shape).GetBounds();
						r.X /= ZoomFactor;
						r.Y /= ZoomFactor;
						r.Width /= ZoomFactor;
						r.Height /= ZoomFactor;

					}
					else
					{
						r = editControl.ZoomedRectangle;
						r.X /= ZoomFactor;
						r.Y /= ZoomFactor;
						r.Width /= ZoomFactor;
						r.Height /= ZoomFactor;
					}
					r = this.GetClientRectangleF(r);
					if (rightToLeft)
					{
						cg.TranslateTransform((float)viewportWidth / ZoomFactor - ((2 * r.Left) + r.Width + 1), 0f);
					}
					// The state is saved around PaintEditing so its transform changes do not reach
					// the chart drawn next.
					System.Drawing.Drawing2D.GraphicsState gs2 = cg.Save();
					editControl.PaintEditing(cg, r);
					cg.Restore(gs2);
					if (rightToLeft)
					{
						cg.TranslateTransform((2 * r.Left) + r.Width + 1 - ((float)viewportWidth / ZoomFactor), 0f);
					}
				}
			}
			// The held-back chart bounding shape is drawn after everything else.
			if (largestCBS != null)
			{
				// always draw on top
				System.Drawing.Rectangle r = largestCBS.Rectangle;
				if (rightToLeft)
				{
					cg.TranslateTransform((float)viewportWidth / ZoomFactor - ((2 * r.Left) + r.Width + 1), 0f);
				}
				largestCBS.OnPaintBackground(cg, r);
				largestCBS.OnPaint(cg, r);
				if (rightToLeft)
				{
					cg.TranslateTransform((2 * r.Left) + r.Width + 1 - ((float)viewportWidth / ZoomFactor), 0f);
				}
			}
			g.Restore(gs);
		}
        #endregion draw methods

        /// <summary>
        /// Handles when the shape changes.
        /// </summary>
        /// <param name="sender">The event class.</param>
        /// <param name="e">A PSObject that contains the event data.</param>
        private void HandleShapeChanged(object sender, System.EventArgs e)
        {
			// Only a change raised by the container itself invalidates the container's rectangle
			// and raises OnChanged.
			if (this.Parent != null && sender == this)
			{
				// editing control invalidates its own rectangle
				this.Parent.Invalidate(this.Rectangle, false);
				this.OnChanged(sender, e);
			}
			PSShape sh = ((PSShape)sender);
			CellAnchor range = null;
			if (sh != null)
			{
				// The shape's anchor is looked up by unique id. It may be null, and then no range
				// event is raised.
				range = this.GetShapeLayout(sh.UniqueIdentifier);
			}

			FarPoint.Win.Spread.Model.CellRange oldRange = null;
			if (range != null)
			{
				// The old range is taken before any refresh, as row, column, row count and column
				// count. Example: rows 2–4 give a count of 3.
				oldRange = new FarPoint.Win.Spread.Model.CellRange(range.StartRow, range.StartColumn, range.EndRow - range.StartRow + 1, range.EndColumn - range.StartColumn + 1);
			}
			// Skipped while suppressLayoutUpdate is set, which PrintElements does during its
			// temporary resizes.
			if (!suppressLayoutUpdate)
			{
				if (this.IsDynamicSizeShape(sh))
				{
					RefreshShapeBounds(sh, range, false);
				}
				else
				{
					this.RefreshShapeBounds(sh, range, false);
				}
			}
			if (range != null)
			{
				// Read again from the same anchor object after RefreshShapeBounds, so changes to
				// that anchor appear in newRange.
				var newRange = new FarPoint.Win.Spread.Model.CellRange(range.StartRow, range.StartColumn, range.EndRow - range.StartRow + 1, range.EndColumn - range.StartColumn + 1);
				ObjectChangedEventArgs changedEvent = new ObjectChangedEventArgs(oldRange, newRange, sh);
				this.RaiseInternalShapeChanged(changedEvent);
			}
			if (this.Parent != null)
			{
				// Subscribers to shapeChanged receive the container rectangle, the parent and the
				// shape.
				ShapePaintEventArgs shapeEvent = new ShapePaintEventArgs(Rectangle, this.Parent, sh);
				if (this.shapeChanged != null)
				{
					this.shapeChanged(this, shapeEvent);
				}
			}
        }

        /// <summary>
        /// Handles changing the with a certain name. Fails if the name is taken.
        /// </summary>
        /// <param name="sender">The shape.</param>
        /// <param name="e">The event data</param>
        private void ValidateShapeName(object sender, NameChangingEventArgs e)
        {
			// Validation applies only to shapes in a parented container. The exception reaches
			// whoever raised NameChanging.
			if (this.Parent != null && sender is PSShape)
			{
				System.Resources.ResourceManager resourceManager = SpreadResources.ResourceStrings2;
				string strText = "";
				if (e.NewName != null && e.NewName.Length > 0)
				{
					// The shape's own name is allowed. A name held by a different shape is
					// rejected.
					var po = (PSObject)this.ContainedObjects.Find(e.NewName);
					if (po != null)
					{
						if (((PSShape)sender).UniqueIdentifier != po.UniqueIdentifier)
						{
							if (resourceManager == null)
							{
								strText = SpreadResources.ResourceStrings2.GetString("RalraNo.DuplicatedShapeName");
							}
							else
							{
								strText = resourceManager.GetString("Shape.UniqueNames");
							}
							throw new System.Exception(strText);
						}
					}
				}
				else
				{
					// A null or empty name is always rejected.
					if (resourceManager == null)
					{
						strText = SpreadResources.ResourceStrings2.GetString("RalraNo.EmptyOrNullShapeName");
					}
					else
					{
						strText = resourceManager.GetString("Shape.NonNullNames");
					}
					throw new System.Exception(strText);
				}
			}
        }

        /// <summary>
        /// Handles when the property changes.
        /// </summary>
        /// <param name="sender">Contains the shape that changed, or this shape container.</param>
        /// <param name="e">The PropertyChangedEventArgs.</param>
        private void HandleShapePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
			if (this.Parent != null)
			{
				// A shape sender invalidates its own zoomed rectangle unless it suppresses
				// invalidation. Any other sender invalidates the container rectangle.
				if (sender != this && sender is PSObject)
				{
					PSObject sh = (PSObject)sender;
					if (!sh.suppressInvalidate)
					{
						this.OnInvalidateParentRequired(sh, new RectangleEventArgs(System.Drawing.Rectangle.Round(sh.ZoomedRectangle)));
					}
				}
				else
				{
					if (!this.suppressInvalidate)
					{
						this.Parent.Invalidate(this.Rectangle, false);
					}
				}
				if (sender is SpreadCameraShape && e.PropertyName == "Formula")
				{
					// A camera shape whose Formula changes is rebound to its new data source.
					this.cameraBinder.UpdateBinding(((SpreadCameraShape)sender).DataSource);
				}
				OnPropertyChanged(sender, e);
				if (sender is PSShape)
				{
					// A change of position or size cancels a pending click and updates the layout
					// unless it is suppressed. Dynamic-size shapes get their bounds refreshed;
					// others update the shapes collection.
					if (e.PropertyName == "Top" || e.PropertyName == "Left" || e.PropertyName == "Height" || e.PropertyName == "Width")
					{
						PSShape os = (PSShape)sender;
						os.clickPending = false;
						if (!suppressLayoutUpdate)
						{
							if (this.IsDynamicSizeShape(os))
							{
								this.RefreshShapeBounds(os, null, false);
							}
							else
							{
								UpdateShapesCollection(os);
							}
						}
						// The locator is cleared and then rebuilt from the shape's anchor. Both
						// the shape's suppress flag and sheet loading skip this step.
						if (!os.suppressLocatorUpdate && !this.sheetView.isLoading)
						{
							os.ShapeLocator = null;
							os.ShapeLocator = this.GetShapeRange(os, this.cellAnchors.Find(os.UniqueIdentifier.ToString()), -1, -1, true);
						}
					}
				}
				// A rotation change also cancels a pending click.
				if (sender is PSShape && e.PropertyName == "RotationAngle")
				{
					PSShape os = (PSShape)sender;
					os.clickPending = false;
				}
			}
		}
	}
}
