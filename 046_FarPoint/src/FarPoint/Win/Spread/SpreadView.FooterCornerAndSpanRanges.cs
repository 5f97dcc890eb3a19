/*
 * Paints the sheet corner of the column footer and builds the list of span-widened ranges used to
 * repaint header and footer cells. PaintFooterCorner builds a style from the corner's parent style
 * model, the named and internal footer-corner styles and the skin. It fills in appearance defaults
 * from the view and then draws grid lines, the cell, its border, any selection overlay and a top
 * footer grid line, all clipped to the corner rectangle. CollectSpanRanges fills the
 * pendingSelections field by merging each selected range, or the cached active cell, with the
 * spans it touches. InvalidateSpanCells later reads that same field to repaint header and footer
 * cells over those rows and columns.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.Serialization;
using System.Windows.Forms;
using FarPoint.Win;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread
{
	public partial class SpreadView : ISerializable, IDisposable, IPageLayoutMetrics
	{
		/// <summary>
		/// The corner rectangle starts after the corner width and below the column header band, and
		/// is sized by the column header area width and total height.
		/// </summary>
		internal void PaintFooterCorner(Graphics g, float skinScale = 1f)
		{
			int scrollDest_X = GetCornerWidth();
			int scrollDest_Y = GetColumnHeaderBandWidth();
			int width = GetColumnHeaderAreaWidth();
			int height = GetColumnHeaderTotalHeight();
			Rectangle destRect = new Rectangle(scrollDest_X, scrollDest_Y, width, height);
			SheetView view = this.GetSheetView();
			// Returns before any graphics state is saved or clipped, so nothing needs restoring on
			// this path.
			if (view == null)
			{
				return;
			}
			VisualStyles ns = this.defaultVisualStyles;
			RowSegmentList rowItems = GetAllRowItems();
			ColumnSegmentList columnItems = GetAllColumnItems();
			GridLine gridLine = view.ColumnFooterSheetCornerHorizontalGridLine;
			GridLine gridLine2 = view.ColumnFooterSheetCornerVerticalGridLine;
			Appearance appearance = new Appearance();
			StyleInfo styleInfo = new StyleInfo();
			// Composition order is the parent style model's composite info at (-1, -1, -1), then
			// the named style, then ColumnFooterSheetCornerStyleInternal, each composed over the
			// result so far.
			if (view.SheetCornerStyleModel is IParentStyleModelSupport)
			{
				ISheetStyleModel parent = (view.SheetCornerStyleModel as IParentStyleModelSupport).Parent;
				if (parent != null)
				{
					parent.GetCompositeInfo(-1, -1, -1, styleInfo);
				}
			}
			if (view.NamedStyles != null)
			{
				NamedStyle namedStyle = view.NamedStyles.Find(view.ColumnFooterSheetCornerStyleName);
				if (namedStyle != null)
				{
					view.NamedStyles.Compose(namedStyle, styleInfo);
				}
				view.NamedStyles.Compose(view.ColumnFooterSheetCornerStyleInternal, styleInfo);
			}
			else
			{
				styleInfo.Compose(view.ColumnFooterSheetCornerStyleInternal);
			}
			// When no composed style supplies a renderer, the active skin's footer corner renderer
			// is used.
			if (styleInfo.Renderer == null)
			{
				styleInfo.Renderer = this.Owner.ActiveSkin.FooterCornerRenderer;
			}
			// A view-level VisualStyles setting replaces the control default unless it is Auto.
			if (view != null && view.VisualStyles != VisualStyles.Auto)
			{
				ns = view.VisualStyles;
			}
			bool flag = false;
			// The device capability read from the HDC decides whether themed drawing is considered
			// at all; the HDC is released before any GDI+ drawing on g.
			IntPtr dC = g.GetHdc();
			appearance.Style = (LevelKind)VisualStyle.GetDeviceCaps(dC, 2);
			bool isDisplay = appearance.Style == LevelKind.Level1;
			g.ReleaseHdc(dC);
			if (isDisplay)
			{
				flag = VisualStyle.UseVisualStyles(Application.VisualStyleState, ns);
			}
			styleInfo.GetAppearance(appearance);
			SpreadSkin spreadSkin = this.Owner.Skin ?? this.Owner.ActiveSkin;
			if (appearance.BackColor.IsEmpty)
			{
				appearance.BackColor = spreadSkin.GetColumnFooterBackColor();
			}
			if (appearance.ForeColor.IsEmpty)
			{
				appearance.ForeColor = spreadSkin.GetColumnFooterForeColor();
			}
			appearance.DisplayZero = true;
			appearance.DrawPrimaryButton = true;
			appearance.DrawSecondaryButton = true;
			// The appearance keeps its own VisualStyles value unless it is Auto, in which case the
			// resolved value ns is used.
			appearance.VisualStyles = ((appearance.VisualStyles != VisualStyles.Auto) ? appearance.VisualStyles : ns);
			appearance.RightToLeft = IsRightToLeftLayout();
			// When themed drawing applies on a display device, both corner grid lines become None
			// lines, so no grid lines are drawn around the themed corner.
			if (flag && isDisplay && appearance.VisualStyles != VisualStyles.Off)
			{
				gridLine = new GridLine(GridLineType.None);
				gridLine2 = new GridLine(GridLineType.None);
			}
			bool isViewportRightToLeft = IsRightToLeftLayout();
			int num = 0;
			int num2 = 0;
			int num3 = 0;
			int num4 = 0;
			// The grid line sizes feed ComputeBorderSizes, whose three results later widen the
			// rectangle passed to PaintBorder on the left, on the right and at the top.
			GetGridLineSizes(view, gridLine2, gridLine, out num3, out num, out num2, out num4);
			bool flag2 = borderCollapseMode == FarPoint.Win.Spread.BorderCollapse.Collapse;
			int num5 = 0;
			int num6 = 0;
			int num7 = 0;
			ComputeBorderSizes(num, num2, num4, out num5, out num6, out num7);
			Rectangle rectangle = Rectangle.Truncate(g.ClipBounds);
			Rectangle rectangle2 = new Rectangle(rectangle.X - num6, rectangle.Y, rectangle.Width + num5 + num6, rectangle.Height + num7);
			bool bSelected = CanPaintSelectionBlock();
			GraphicsState gstate = null;
			// Saving before IntersectClip lets the Restore at the end remove the clip for whatever
			// is painted after the corner.
			gstate = g.Save();
			g.IntersectClip(destRect);
			// Padding is zeroed so the renderer's content fills the computed cell rectangle.
			if (!styleInfo.CellPadding.IsEmpty)
			{
				styleInfo.CellPadding.All = 0;
			}
			IBorder border = styleInfo.Border;
			Rectangle rectangle3 = GetCellRectangle2(view, border, gridLine2, gridLine, scrollDest_X, scrollDest_Y, width, height);
			int x = rectangle3.X;
			int y = rectangle3.Y;
			int width2 = rectangle3.Width;
			int height2 = rectangle3.Height;
			// The selection state at row -1, column -1 is what marks the corner as selected in the
			// code below.
			bool flag3 = view.SelectionModel.IsSelected(-1, -1);
			appearance.SelectionBackColor = view.SelectionBackColor;
			appearance.SelectionForeColor = view.SelectionForeColor;
			if (appearance.LockBackColor == Color.Empty)
			{
				appearance.LockBackColor = view.LockBackColor;
			}
			if (appearance.LockForeColor == Color.Empty)
			{
				appearance.LockForeColor = view.LockForeColor;
			}
			if (appearance.LockFont == null)
			{
				appearance.LockFont = view.LockFont;
			}
			if (styleInfo.Renderer is IRangeSelectionRenderer)
			{
				appearance.ShowActive = (bSelected && flag3);
			}
			appearance.IsLocked = true;
			appearance.IsReadOnly = true;
			appearance.IsHovered = true;
			appearance.IsSelected = true;
			if (appearance.Font == null)
			{
				appearance.Font = spreadControl.Font;
			}
			// With no row or column items, the corner is filled with the gray area instead of
			// being painted as a cell.
			if (rowItems.Count > 0 && columnItems.Count > 0)
			{
				if (!(styleInfo.Renderer is IRenderCellGridLine))
				{
					DrawGridLines(g, scrollDest_X, scrollDest_Y, width, height, gridLine, gridLine2, appearance.BackColor, IsRightToLeftLayout(), appearance.IsGrayscale);
				}
				if (width2 > 0 && height2 > 0 && styleInfo.Renderer != null)
				{
					// When SelectionRenderer draws the selection, the cell is painted as
					// unselected, so the overlay below is the only selection drawing.
					if (flag3 && (view.SelectionStyle == SelectionStyles.SelectionRenderer || view.SelectionStyle == SelectionStyles.Both))
					{
						flag3 = false;
					}
					Rectangle cellRectangle = new Rectangle(x, y, width2, height2);
					// Renderers that draw their own grid lines get the full corner rectangle
					// instead of the inset cell rectangle.
					if (styleInfo.Renderer is IRenderCellGridLine)
					{
						cellRectangle = new Rectangle(scrollDest_X, scrollDest_Y, width, height);
					}
					IRenderer renderer = styleInfo.Renderer;
					if (renderer != null)
					{
						// The cell is drawn disabled when the control is disabled, or when the
						// sheet is protected and the style is locked.
						CellPainter.PaintCell(renderer, view, PaintingLocation.FooterCorner, 0, 0, g, cellRectangle, appearance, null, bSelected && flag3, (this.spreadControl != null && !this.spreadControl.Enabled) || (view.Protect && styleInfo.Locked), ScaleDimensionX, null);
					}
				}
				// Any exception from PaintBorder is swallowed, so the selection overlay and the
				// final Restore still run.
				try
				{
					PaintBorder(g, scrollDest_X - num5, scrollDest_Y - num7, width + num5 + num6, height + num7, border, IsRightToLeftLayout(), appearance.IsGrayscale, false);
				}
				catch
				{
				}
				// An ISelectionPainter gets the footer-corner call; any other SelectionRenderer
				// gets the generic PaintSelection over the same rectangle.
				if (bSelected && view.SelectionModel.IsSelected(-1, -1) && (view.SelectionStyle == SelectionStyles.SelectionRenderer || view.SelectionStyle == SelectionStyles.Both) && SelectionRenderer != null)
				{
					if (SelectionRenderer is ISelectionPainter)
					{
						(SelectionRenderer as ISelectionPainter).PaintCornerFooterSelection(g, scrollDest_X, scrollDest_Y, width, height);
					}
					else
					{
						SelectionRenderer.PaintSelection(g, scrollDest_X, scrollDest_Y, width, height);
					}
				}
				// A strip along the top of the corner is drawn with the column footer's own grid
				// lines; its height is the horizontal line width, or 1 when that width is negative
				// (width -1 gives 1, width 2 gives 2).
				if (!(styleInfo.Renderer is IRangeSelectionRenderer))
				{
					gridLine = view.ColumnFooterHorizontalGridLine;
					gridLine2 = view.ColumnFooterVerticalGridLine;
					int height3 = (gridLine.Width < 0) ? 1 : gridLine.Width;
					if (!(styleInfo.Renderer is IRenderCellGridLine))
					{
						DrawGridLines(g, destRect.X, destRect.Y, destRect.Width, height3, gridLine, gridLine2, appearance.BackColor, IsRightToLeftLayout(), appearance.IsGrayscale);
					}
					else
					{
						(styleInfo.Renderer as IRenderCellGridLine).PaintCellGridLine(g, destRect.X, destRect.Y, destRect.Width, 1, appearance);
					}
				}
			}
			else
			{
				PaintGrayArea(g, destRect.X, destRect.Y, destRect.Width, destRect.Height);
			}
			g.Restore(gstate);
		}

		/// <summary>
		/// Does nothing while layout is suspended, during disposal or while lastSheetView is set.
		/// Otherwise, for each pending range, it repaints column header and footer cells across its
		/// columns and row header cells across its rows, passing -1 for the header-side index and
		/// count.
		/// </summary>
		private void InvalidateSpanCells()
		{
			if (LayoutSuspended || isDisposing || lastSheetView != null)
			{
				return;
			}
			if (pendingSelections != null && pendingSelections.Count > 0)
			{
				for (int i = 0; i < pendingSelections.Count; i++)
				{
					CellRange cellRange = (CellRange)pendingSelections[i];
					InvalidateColumnHeaderCells(-1, cellRange.Column, -1, cellRange.ColumnCount);
					InvalidateColumnFooterCells(-1, cellRange.Column, -1, cellRange.ColumnCount);
					InvalidateRowHeaderCells(cellRange.Row, -1, cellRange.RowCount, -1);
				}
			}
		}

		/// <summary>
		/// With null args, CollectSpanRanges skips the event branch, replaces pendingSelections
		/// with a new list when spans exist, and otherwise returns null.
		/// </summary>
		private ArrayList GetSpanRanges()
		{
			return CollectSpanRanges(null);
		}

		/// <summary>
		/// With args, it appends to the existing pendingSelections and returns that same list.
		/// Without args, it rebuilds the list. When any row or column view index is set, it returns
		/// null and leaves the list untouched.
		/// </summary>
		private ArrayList CollectSpanRanges(SheetSpanModelEventArgs args)
		{
			SheetView sheetView = GetSheetView();
			bool flag = sheetView.Models.IsAnyColumnViewIndexSet() || sheetView.Models.IsAnyRowViewIndexSet();
			if (!flag && pendingSelections != null && args != null)
			{
				if (selectionModel == null || selectionModel.Count == 0)
				{
					// With nothing selected, the cached active cell stands in as a 1x1 range.
					CellRange cellRange = new CellRange(cachedActiveRow, cachedActiveColumn, 1, 1);
					if (cellRange.Intersects(args.Row, args.Column, 1, 1))
					{
						// The four values form the bounding box: the smaller start and the larger
						// end in each direction. For example, active cell (3,2) and args (3,2)
						// spanning 2 rows and 3 columns give top 3, left 2, bottom max(4,5)=5 and
						// right max(3,5)=5, so the range is (3,2,2,3).
						int num = ((cellRange.Row >= args.Row) ? args.Row : cellRange.Row);
						int num2 = ((cellRange.Column >= args.Column) ? args.Column : cellRange.Column);
						int num3 = ((cellRange.Row + cellRange.RowCount >= args.Row + args.RowCount) ? (cellRange.Row + cellRange.RowCount) : (args.Row + args.RowCount));
						int num4 = ((cellRange.Column + cellRange.ColumnCount >= args.Column + args.ColumnCount) ? (cellRange.Column + cellRange.ColumnCount) : (args.Column + args.ColumnCount));
						pendingSelections.Add(new CellRange(num, num2, num3 - num, num4 - num2));
					}
				}
				else
				{
					for (int i = 0; i < selectionModel.Count; i++)
					{
						CellRange cellRange2 = selectionModel[i];
						// Ranges with any -1 part, such as whole-row or whole-column selections,
						// are skipped. Only ranges containing the single cell at args.Row,
						// args.Column are merged.
						if (cellRange2 != null && cellRange2.Row != -1 && cellRange2.RowCount != -1 && cellRange2.Column != -1 && cellRange2.ColumnCount != -1 && cellRange2.Intersects(args.Row, args.Column, 1, 1))
						{
							int num5 = ((cellRange2.Row >= args.Row) ? args.Row : cellRange2.Row);
							int num6 = ((cellRange2.Column >= args.Column) ? args.Column : cellRange2.Column);
							int num7 = ((cellRange2.Row + cellRange2.RowCount >= args.Row + args.RowCount) ? (cellRange2.Row + cellRange2.RowCount) : (args.Row + args.RowCount));
							int num8 = ((cellRange2.Column + cellRange2.ColumnCount >= args.Column + args.ColumnCount) ? (cellRange2.Column + cellRange2.ColumnCount) : (args.Column + args.ColumnCount));
							pendingSelections.Add(new CellRange(num5, num6, num7 - num5, num8 - num6));
						}
					}
				}
				return pendingSelections;
			}
			if (flag)
			{
				return null;
			}
			// When the span model is null or empty, null is returned and pendingSelections keeps
			// its previous contents.
			if (spanModel != null && !spanModel.IsEmpty())
			{
				// A DefaultSheetSpanModel is asked directly for the span Find returns at the
				// active cell. Other models give only the first span their enumerator reports over
				// the active cell.
				DefaultSheetSpanModel defaultSheetSpanModel = spanModel as DefaultSheetSpanModel;
				bool flag2 = defaultSheetSpanModel != null;
				pendingSelections = new ArrayList();
				if (selectionModel == null || selectionModel.Count == 0)
				{
					if (flag2)
					{
						CellRange cellRange3 = new CellRange(cachedActiveRow, cachedActiveColumn, 1, 1);
						CellRange cellRange4 = defaultSheetSpanModel.Find(cachedActiveRow, cachedActiveColumn);
						if (cellRange4 != null)
						{
							int num9 = ((cellRange3.Row >= cellRange4.Row) ? cellRange4.Row : cellRange3.Row);
							int num10 = ((cellRange3.Column >= cellRange4.Column) ? cellRange4.Column : cellRange3.Column);
							int num11 = ((cellRange3.Row + cellRange3.RowCount >= cellRange4.Row + cellRange4.RowCount) ? (cellRange3.Row + cellRange3.RowCount) : (cellRange4.Row + cellRange4.RowCount));
							int num12 = ((cellRange3.Column + cellRange3.ColumnCount >= cellRange4.Column + cellRange4.ColumnCount) ? (cellRange3.Column + cellRange3.ColumnCount) : (cellRange4.Column + cellRange4.ColumnCount));
							pendingSelections.Add(new CellRange(num9, num10, num11 - num9, num12 - num10));
						}
					}
					else
					{
						IEnumerator enumerator = spanModel.GetEnumerator(cachedActiveRow, cachedActiveColumn, 1, 1);
						if (enumerator.MoveNext())
						{
							CellRange cellRange5 = (CellRange)enumerator.Current;
							CellRange cellRange6 = new CellRange(cachedActiveRow, cachedActiveColumn, 1, 1);
							int num13 = ((cellRange6.Row >= cellRange5.Row) ? cellRange5.Row : cellRange6.Row);
							int num14 = ((cellRange6.Column >= cellRange5.Column) ? cellRange5.Column : cellRange6.Column);
							int num15 = ((cellRange6.Row + cellRange6.RowCount >= cellRange5.Row + cellRange5.RowCount) ? (cellRange6.Row + cellRange6.RowCount) : (cellRange5.Row + cellRange5.RowCount));
							int num16 = ((cellRange6.Column + cellRange6.ColumnCount >= cellRange5.Column + cellRange5.ColumnCount) ? (cellRange6.Column + cellRange6.ColumnCount) : (cellRange5.Column + cellRange5.ColumnCount));
							pendingSelections.Add(new CellRange(num13, num14, num15 - num13, num16 - num14));
						}
					}
				}
				else
				{
					// Every span the enumerator reports over a full selected range is merged with
					// that range, so a range touching two spans adds two entries. For example,
					// selection (2,2,1,1) with span (1,1,3,3) gives top 1, left 1, bottom
					// max(3,4)=4 and right 4, so the entry is (1,1,3,3).
					for (int j = 0; j < selectionModel.Count; j++)
					{
						CellRange cellRange7 = selectionModel[j];
						if (cellRange7 != null && cellRange7.Row != -1 && cellRange7.RowCount != -1 && cellRange7.Column != -1 && cellRange7.ColumnCount != -1)
						{
							IEnumerator enumerator2 = spanModel.GetEnumerator(cellRange7.Row, cellRange7.Column, cellRange7.RowCount, cellRange7.ColumnCount);
							while (enumerator2.MoveNext())
							{
								CellRange cellRange8 = (CellRange)enumerator2.Current;
								int num17 = ((cellRange7.Row >= cellRange8.Row) ? cellRange8.Row : cellRange7.Row);
								int num18 = ((cellRange7.Column >= cellRange8.Column) ? cellRange8.Column : cellRange7.Column);
								int num19 = ((cellRange7.Row + cellRange7.RowCount >= cellRange8.Row + cellRange8.RowCount) ? (cellRange7.Row + cellRange7.RowCount) : (cellRange8.Row + cellRange8.RowCount));
								int num20 = ((cellRange7.Column + cellRange7.ColumnCount >= cellRange8.Column + cellRange8.ColumnCount) ? (cellRange7.Column + cellRange7.ColumnCount) : (cellRange8.Column + cellRange8.ColumnCount));
								pendingSelections.Add(new CellRange(num17, num18, num19 - num17, num20 - num18));
							}
						}
					}
				}
				return pendingSelections;
			}
			return null;
		}
	}
}
