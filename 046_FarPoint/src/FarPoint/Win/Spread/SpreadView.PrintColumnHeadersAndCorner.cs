/*
 * Prints the column header area and the sheet corner onto either the painter's GDI+ device or a
 * PDF surface, and reacts to changes in the corner's style, data and span models.
 * PaintColumnHeaders builds row bands for the header rows and column bands for the printed
 * columns, collects header spans, swaps its own layout into the shared painter and restores the
 * painter's previous layout when it finishes. For each band crossing inside the header rectangle
 * it resolves style, renderer, appearance and value, then draws grid lines, cell content and
 * borders, and finally fills the strips right of and below the last bands with a brush whose alpha
 * is zero. PaintSheetCorner follows the same steps for the corner, using spans that
 * BuildSheetCornerSpans turns from span-model ranges into zoomed pixel rectangles. The event
 * handlers choose between repainting only the corner, invalidating the whole view or resetting the
 * layout.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using FarPoint.Win.Spread.CellType;

namespace FarPoint.Win.Spread
{
	/// <summary>Displays a portion of a Spread via scroll bars and a scrollable viewport.</summary>
	public partial class SpreadView : System.Runtime.Serialization.ISerializable, System.IDisposable, global::IPageLayoutMetrics
	{
		/// <summary>Paints the column headers on a graphics device.</summary>
		/// <param name="painter">A <see cref="SpreadCellPainter" />.</param>
		/// <param name="sheet">The <see cref="SheetView" /> tied to this drawing.</param>
		/// <param name="column">The column index that the header layout is based on.</param>
		/// <param name="graphics">The <see cref="Graphics" /> device used to lay out the headers; the painter's device when null.</param>
		/// <param name="g">The PDF drawing surface.</param>
		private void PaintColumnHeaders(global::SpreadCellPainter painter, SheetView sheet, int column, Graphics graphics, FarPoint.PDF.PdfGraphics g = null)
		{
			// painter.Graphics is the device every cell is drawn on; the graphics parameter only
			// feeds the layout helpers and takes this device when the caller passes null.
			Graphics graphics3 = painter.Graphics;
			if (graphics == null)
			{
				graphics = graphics3;
			}
			GridLine horizontalGridLine = sheet.ColumnHeaderHorizontalGridLine;
			GridLine verticalGridLine = sheet.ColumnHeaderVerticalGridLine;
			bool rightToLeft = IsRightToLeftLayout();
			int headerOriginalWidth = 0;
			int headerOriginalHeight = 0;
			int headerOriginalGap = 0;
			int headerOriginalExtend = 0;
			// Only width, height and extend are used from here; ComputeBorderSizes turns them into
			// how far a border may reach past a cell on the left, on the right and above.
			GetGridLineSizes(sheet, verticalGridLine, horizontalGridLine, out headerOriginalGap, out headerOriginalWidth, out headerOriginalHeight, out headerOriginalExtend);
			int borderLeft = 0;
			int borderRight = 0;
			int borderTop = 0;
			ComputeBorderSizes(headerOriginalWidth, headerOriginalHeight, headerOriginalExtend, out borderLeft, out borderRight, out borderTop);
			global::RowSegmentList rowBands = GetHeaderRowBands(sheet);
			// For column 0 the painter's existing column layout is reused; for any other start
			// column, or when that layout is null, a print layout is built starting at that
			// column.
			global::ColumnSegmentList columnBands = column == 0 ? painter.ColumnLayout : null;
			if (columnBands == null)
			{
				columnBands = GetColumnPrintLayout(painter, graphics, sheet, column);
			}
			// Spans are measured against the same bands that are painted, so span rectangles line
			// up with band positions.
			global::CellLayout spanLayout = CollectColumnHeaderSpans(graphics, sheet, column, rowBands, columnBands);
			// The painter's layout state is saved here and written back at the end of the method,
			// whether or not anything was visible, so the caller's layout survives this header
			// pass.
			int savedBaseRow = painter.BaseRow;
			int savedBaseColumn = painter.BaseColumn;
			global::RowSegmentList savedRowLayout = painter.RowLayout;
			global::ColumnSegmentList savedColumnLayout = painter.ColumnLayout;
			global::CellLayout savedMergeLayout = painter.MergeLayout;
			GrapeCity.Spreadsheet.WorksheetSubType workingSheetType = painter.SheetSubType;
			// BaseRow is 0 because header rows are numbered from the first header row, and
			// BaseColumn follows the printed start column so cell indexes match the band indexes.
			painter.BaseRow = 0;
			painter.BaseColumn = column;
			painter.RowLayout = rowBands;
			painter.ColumnLayout = columnBands;
			painter.MergeLayout = spanLayout;
			painter.SheetSubType = GrapeCity.Spreadsheet.WorksheetSubType.ColumnHeader;
			global::BandRange rowBand;
			global::ColumnSegment columnBand;
			global::CellSpanInfo columnHeaderSpanCell;
			System.Drawing.Drawing2D.GraphicsState state = null;
			System.Drawing.Drawing2D.GraphicsState state2 = null;
			// A single style and appearance object are refilled for every cell instead of being
			// allocated per cell.
			StyleInfo style = new StyleInfo();
			Appearance appear = new Appearance();
			// Grayscale output is used whenever the print settings turn color off.
			appear.IsGrayscale = !sheet.PrintInfo.ShowColor;
			bool flag = sheet.PrintInfo.PrintToPdf;
			// IsInitialized follows the PDF flag, and the PDF quality mode is copied only when
			// printing to PDF.
			appear.IsInitialized = sheet.PrintInfo.PrintToPdf;
			if (flag)
			{
				appear.RenderQuality = sheet.PrintInfo.PdfQualityMode;
			}
			// Alpha is zero, so the trailing fills at the end of the method use a fully
			// transparent color.
			Color color = System.Drawing.Color.FromArgb(0, 255, 255, 255);
			SolidBrush brush = new System.Drawing.SolidBrush(color);
			System.Drawing.Rectangle values;
			// Only Y, Height and Bottom of these bounds are used; the horizontal extent comes from
			// ShapeBounds shifted by HeaderOffset.
			RectangleF values2 = this.spreadControl.GetFooterBounds(sheet, sheet.PrintInfo.currentPageIndex, true);
			// Left to right adds HeaderOffset to the shape's X and right to left subtracts it;
			// with X 100 and offset 20 the header starts at 120 or 80. X and offset are truncated
			// while width and height are rounded.
			if (IsLeftToRight())
			{
				values = new System.Drawing.Rectangle((int)sheet.PrintInfo.ShapeBounds.X + (int)sheet.PrintInfo.HeaderOffset, (int)values2.Y, RoundToInt(sheet.PrintInfo.ShapeBounds.Width), RoundToInt(values2.Height));
			}
			else
			{
				values = new System.Drawing.Rectangle((int)sheet.PrintInfo.ShapeBounds.X - (int)sheet.PrintInfo.HeaderOffset, (int)values2.Y, RoundToInt(sheet.PrintInfo.ShapeBounds.Width), RoundToInt(values2.Height));
			}
			// values3 holds the visible header area on the PDF path and values4 the clip of the
			// current cell there; both stay empty on the GDI+ path.
			System.Drawing.Rectangle values3 = System.Drawing.Rectangle.Empty;
			System.Drawing.Rectangle values4 = System.Drawing.Rectangle.Empty;
			bool visible = true;
			// On the PDF path an empty visible area skips all painting, yet the painter state is
			// still restored below.
			if (g != null)
			{
				values3 = ComputeVisibleBounds(rowBands, columnBands, values);
				if (values3.IsEmpty)
				{
					visible = false;
				}
				else
				{
					g.SetClip(values3);
					// On PDF, without enhanced borders, grid lines for all bands are drawn once up
					// front; the GDI+ path draws them cell by cell later.
					if (!this.spreadControl.UsesEnhancedBorders())
					{
						PaintPrintGridLines(g, sheet, horizontalGridLine, verticalGridLine, rowBands, columnBands, spanLayout, values, rightToLeft);
					}
				}
			}
			if (visible)
			{
				int cellRow;
				int cellColumn;
				int cellLeft;
				int cellTop;
				int cellWidth;
				int cellHeight;
				object value;
				IBorder border = null;
				// The saved state lets the clip changes below be undone by the Restore after
				// painting.
				state = graphics3.Save();
				if (g == null)
				{
					// Only the GDI+ device is clipped to the header rectangle; the PDF surface
					// already has its own clip.
					graphics3.IntersectClip(values);
				}
				// With no row or no column bands, the else branch below just fills the whole
				// header strip.
				if (rowBands.Count > 0 && columnBands.Count > 0)
				{
					bool paintLeadingVerticalLine;
					bool paintLeadingHorizontalLine;
					bool flag5 = sheet.PrintInfo.ColumnTitleBounds.IsEmpty;
					// A leading vertical line is needed when no border is printed and no row
					// header appears to the left, either because printing hides it or because it
					// is shown but not visible on the sheet.
					paintLeadingVerticalLine = !sheet.PrintInfo.ShowBorder && (sheet.PrintInfo.ShowRowHeader == PrintHeader.Hide || (sheet.PrintInfo.ShowRowHeader == PrintHeader.Show && !sheet.RowHeader.Visible));
					// A leading horizontal line is needed when no border is printed and no column
					// title area is set.
					paintLeadingHorizontalLine = !sheet.PrintInfo.ShowBorder & flag5;
					// A grid line of type None stands in for the axis that must not be drawn, so a
					// leading-line call paints only one edge.
					GridLine gridLine = paintLeadingVerticalLine | paintLeadingHorizontalLine ? new GridLine(GridLineType.None) : null;
					// -1 means no visible row band seen yet, an index marks the first visible
					// band, and -2 marks any later one, so only the first visible row band gets a
					// top line.
					int leadingRow = -1;
					SpreadSkin activeSkin = Owner.ActiveSkin;
					// The sub-default style path is used unless the Style legacy behavior is
					// switched on.
					bool useSubDefaultStyle = (this.spreadControl.LegacyBehaviors & LegacyBehaviors.Style) == 0;
					for (int i = 0; i < rowBands.Count; i++)
					{
						rowBand = rowBands[i];
						// Row bands outside the header rectangle are skipped, and they do not
						// count toward the leading row.
						if (rowBand.OverlapsCoreBands(values))
						{
							if (paintLeadingHorizontalLine)
							{
								if (leadingRow == -1)
								{
									leadingRow = i;
								}
								else
								{
									leadingRow = -2;
								}
							}
							// Reset per row band, so the first visible column band of each row
							// band gets a left line.
							int leadingColumn = -1;
							for (int j = 0; j < columnBands.Count; j++)
							{
								columnBand = columnBands[j];
								if (columnBand.Intersects(values))
								{
									// A non-null result means this band crossing belongs to a
									// header span.
									columnHeaderSpanCell = spanLayout.GetSpan(rowBand.Origin, columnBand.Index);
									IRenderer renderer;
									VisualStyles visualStyles;
									// For a span the cell position and size come from the span,
									// covering the whole merged cell, while the clip stays on the
									// current band, so each band paints its own slice of the same
									// merged cell.
									if (columnHeaderSpanCell != null)
									{
										// When these conditions hold, the clip grows by the border
										// sizes so a border drawn past the band edge is not cut
										// off.
										int leftExtend = ((columnHeaderSpanCell.Row == columnBand.Index) ? borderLeft : 0);
										int rightExtend = ((columnHeaderSpanCell.Row == columnBand.Index) ? borderRight : 0);
										int topExtend = ((columnHeaderSpanCell.Column == rowBand.Origin) ? borderTop : 0);
										cellRow = columnHeaderSpanCell.Level;
										cellColumn = columnHeaderSpanCell.Depth;
										cellLeft = columnHeaderSpanCell.ViewColumn;
										cellTop = columnHeaderSpanCell.ViewRow;
										cellWidth = columnHeaderSpanCell.ViewColumnCount;
										cellHeight = columnHeaderSpanCell.ViewRowCount;
										// The GDI+ state saved here is restored after the span
										// cell is done, dropping the per-band clip.
										state2 = graphics3.Save();
										if (g != null)
										{
											// With band Start 50, Width 80 and both extends 1, the
											// clip runs from x 49 with width 82, then it is cut
											// down to the visible area and replaces the current
											// PDF clip.
											values4 = new System.Drawing.Rectangle(columnBand.Start - leftExtend, rowBand.Start - topExtend, columnBand.Width + leftExtend + rightExtend, rowBand.Count + topExtend);
											values4.Intersect(values3);
											g.SetClip(values4, CombineMode.Replace);
										}
										else
										{
											graphics3.IntersectClip(new System.Drawing.Rectangle(columnBand.Start - leftExtend, rowBand.Start - topExtend, columnBand.Width + leftExtend + rightExtend, rowBand.Count + topExtend));
										}
									}
									else
									{
										cellRow = rowBand.Origin;
										cellColumn = columnBand.Index;
										cellLeft = columnBand.Start;
										cellTop = rowBand.Start;
										cellWidth = columnBand.Width;
										cellHeight = rowBand.Count;
										if (g != null)
										{
											// A plain cell on PDF uses the whole visible area as
											// its clip for the border step.
											values4 = values3;
										}
									}
									if (paintLeadingVerticalLine)
									{
										if (leadingColumn == -1)
										{
											leadingColumn = j;
										}
										else
										{
											leadingColumn = -2;
										}
									}
									// Wrapping defaults to true and is changed only by the
									// sub-default model or by a WordWrap2 value on the style's own
									// ColumnHeaderRenderer.
									bool wordWrap = true;
									if (useSubDefaultStyle)
									{
										FarPoint.Win.Spread.Model.SubDefaultSheetStyleModel item = sheet.ColumnHeaderStyleModel as FarPoint.Win.Spread.Model.SubDefaultSheetStyleModel;
										if (item != null)
										{
											// This model reports wrapping directly, and the view
											// column is mapped to its model column before lookup.
											item.GetCompositeInfo(cellRow, sheet.GetModelColumnFromViewColumn(cellColumn), style, out wordWrap);
											renderer = style.Renderer;
											if (renderer == null)
											{
												renderer = activeSkin.ColumnHeaderRenderer;
											}
										}
										else
										{
											// The alternating-row index is the header row modulo
											// AltRowCount; with AltRowCount 2, row 3 gives index
											// 1.
											sheet.ColumnHeaderStyleModel.GetCompositeInfo(cellRow, sheet.GetModelColumnFromViewColumn(cellColumn), cellRow % sheet.ColumnHeaderStyleModel.AltRowCount, style);
											renderer = style.Renderer;
											if (renderer == null)
											{
												renderer = activeSkin.ColumnHeaderRenderer;
											}
											// Wrapping is read from style.Renderer, not from the
											// skin fallback, so the fallback renderer leaves
											// wrapping at true.
											ColumnHeaderRenderer headerRenderer = style.Renderer as ColumnHeaderRenderer;
											if (headerRenderer != null)
											{
												wordWrap = ((headerRenderer.WordWrap2 != null) ? (bool)headerRenderer.WordWrap2 : true);
											}
										}
									}
									else
									{
										sheet.ColumnHeaderStyleModel.GetCompositeInfo(cellRow, sheet.GetModelColumnFromViewColumn(cellColumn), cellRow % sheet.ColumnHeaderStyleModel.AltRowCount, style);
										renderer = style.Renderer;
										if (renderer == null)
										{
											renderer = activeSkin.ColumnHeaderRenderer;
										}
										ColumnHeaderRenderer headerRenderer2 = style.Renderer as ColumnHeaderRenderer;
										if (headerRenderer2 != null)
										{
											wordWrap = ((headerRenderer2.WordWrap2 != null) ? (bool)headerRenderer2.WordWrap2 : true);
										}
									}
									// Any non-empty padding is cleared before printing.
									if (!style.CellPadding.IsEmpty)
									{
										style.CellPadding.All = 0;
									}
									// With enhanced borders the style border is not drawn here, so
									// border stays null for this cell.
									if (!this.spreadControl.UsesEnhancedBorders())
									{
										border = style.Border;
									}
									else
									{
										border = null;
									}
									// The sheet's visual style is used unless it is Auto, in which
									// case the control default applies; the appearance takes it
									// only when its own value is Auto.
									visualStyles = this.defaultVisualStyles;
									if (sheet != null)
									{
										if (sheet.VisualStyles != VisualStyles.Auto)
										{
											visualStyles = sheet.VisualStyles;
										}
									}
									style.GetAppearance(appear);
									// NeedsRefresh carries the wrap flag worked out above.
									appear.NeedsRefresh = wordWrap;
									if (!IsLeftToRight())
									{
										appear.RightToLeft = true;
									}
									appear.IsFocused = this.spreadControl.UsesEnhancedBorders();
									// Empty colors, General alignments and a missing font fall
									// back to the skin's header colors, centering and the control
									// font.
									if (appear.BackColor.IsEmpty)
									{
										appear.BackColor = activeSkin.GetHeaderBackColor();
									}
									if (appear.ForeColor.IsEmpty)
									{
										appear.ForeColor = activeSkin.GetHeaderForeColor();
									}
									if (appear.HorizontalAlignment == CellHorizontalAlignment.General)
									{
										appear.HorizontalAlignment = CellHorizontalAlignment.Center;
									}
									if (appear.VerticalAlignment == CellVerticalAlignment.General)
									{
										appear.VerticalAlignment = CellVerticalAlignment.Center;
									}
									appear.DisplayZero = true;
									if (appear.Font == null)
									{
										appear.Font = this.spreadControl.Font;
									}
									appear.DrawPrimaryButton = true;
									appear.DrawSecondaryButton = true;
									appear.VisualStyles = ((appear.VisualStyles == VisualStyles.Auto) ? visualStyles : appear.VisualStyles);
									// The stored header value is read first; when it is null, a
									// ColumnHeaderRenderer gets the generated column label and any
									// other renderer gets the header cell value.
									value = sheet.ColumnHeaderDataModel.GetValue(cellRow, sheet.GetModelColumnFromViewColumn(cellColumn));
									if (value == null)
									{
										value = ((style.Renderer is ColumnHeaderRenderer) ? sheet.GetColumnLabel(cellRow, cellColumn) : sheet.GetColumnHeaderCell<object>(cellRow, cellColumn));
									}
									else if (value is GrapeCity.CalcEngine.CalcError)
									{
										GrapeCity.CalcEngine.CalcError calcError = (GrapeCity.CalcEngine.CalcError)value;
										// Calc engine errors are turned into the sheet's own error
										// values before painting.
										value = global::ValueConverter.ToFarPointError(calcError);
									}
									// The content rectangle is derived from the cell rectangle,
									// its border and both grid lines, and can come out with no
									// area.
									System.Drawing.Rectangle values5 = GetCellRectangle2(sheet, border, verticalGridLine, horizontalGridLine, cellLeft, cellTop, cellWidth, cellHeight);
									int columnHeaderDrawCellX = values5.X;
									int columnHeaderDrawCellY = values5.Y;
									int columnHeaderDrawCellWidth = values5.Width;
									int columnHeaderDrawCellHeight = values5.Height;
									// With shadows off the back color is cleared before grid lines
									// and content receive it.
									if (!sheet.PrintInfo.ShowShadows)
									{
										appear.BackColor = System.Drawing.Color.Empty;
									}
									if (g == null && !this.spreadControl.UsesEnhancedBorders())
									{
										// On GDI+ without enhanced borders each cell draws its own
										// grid lines.
										DrawGridLines(graphics3, cellLeft, cellTop, cellWidth, cellHeight, horizontalGridLine, verticalGridLine, appear.BackColor, rightToLeft, appear.IsGrayscale);
										if (paintLeadingVerticalLine && leadingColumn >= 0)
										{
											// The shifted copy of the cell has its right grid line
											// on this cell's left edge; with cellLeft 100, width
											// 60 and inset 1 it starts at 41, and the None line
											// keeps its horizontal edge from being drawn.
											DrawGridLines(graphics3, cellLeft - cellWidth + verticalGridLine.GetRightInset(), cellTop, cellWidth, cellHeight, gridLine, verticalGridLine, appear.BackColor, rightToLeft, appear.IsGrayscale);
										}
										if (paintLeadingHorizontalLine && leadingRow >= 0)
										{
											DrawGridLines(graphics3, cellLeft, cellTop - cellHeight + horizontalGridLine.GetBottomInset(), cellWidth, cellHeight, horizontalGridLine, gridLine, appear.BackColor, rightToLeft, appear.IsGrayscale);
										}
									}
									// Content is skipped when the derived rectangle has no width
									// or no height.
									if (columnHeaderDrawCellWidth > 0 && columnHeaderDrawCellHeight > 0)
									{
										System.Drawing.Rectangle values6 = new System.Drawing.Rectangle(columnHeaderDrawCellX, columnHeaderDrawCellY, columnHeaderDrawCellWidth, columnHeaderDrawCellHeight);
										// Renderers that draw their own grid lines get the full
										// cell rectangle instead of the inner one.
										if (renderer is IRenderCellGridLine)
										{
											values6 = new System.Drawing.Rectangle(cellLeft, cellTop, cellWidth, cellHeight);
										}
										// PDF-capable renderers paint directly to the PDF surface;
										// any background image is then disposed and detached from
										// the shared appearance.
										if (g != null && renderer is IPdfSupport)
										{
											((IPdfSupport)renderer).PaintCell(g, new RectangleF((float)columnHeaderDrawCellX + 0f, (float)columnHeaderDrawCellY + 0f, (float)columnHeaderDrawCellWidth - 0f, (float)columnHeaderDrawCellHeight - 0f), appear, value, false, sheet.Protect && style.Locked, sheet.PrintInfo.PrintingZoomFactor);
											if (appear.BackgroundImage != null)
											{
												appear.BackgroundImage.Dispose();
												appear.BackgroundImage = null;
											}
										}
										else
										{
											if (renderer != null)
											{
												global::CellPainter.PaintCell(renderer, sheet, FarPoint.Win.Spread.CellType.PaintingLocation.ColumnHeader, cellRow, cellColumn, graphics3, values6, appear, value, false, sheet.Protect && style.Locked, sheet.PrintInfo.PrintingZoomFactor, null);
											}
											// For renderers that paint grid lines, the leading
											// left line is a strip as wide as the vertical line's
											// right inset at the cell's left edge.
											if (paintLeadingVerticalLine && leadingColumn >= 0 && renderer is IRenderCellGridLine)
											{
												IRenderCellGridLine renderCellGridLine = (IRenderCellGridLine)renderer;
												int paintedGridLineWidth = verticalGridLine.GetRightInset();
												renderCellGridLine.PaintCellGridLine(graphics3, values6.X, values6.Y, paintedGridLineWidth, values6.Height, appear);
											}
											if (paintLeadingHorizontalLine && leadingRow >= 0 && renderer is IRenderCellGridLine)
											{
												IRenderCellGridLine renderCellGridLine2 = (IRenderCellGridLine)renderer;
												// The top leading strip takes its height from the
												// vertical grid line's bottom inset and spans the
												// full cell width.
												int paintedGridLineHeight = verticalGridLine.GetBottomInset();
												renderCellGridLine2.PaintCellGridLine(graphics3, values6.X, values6.Y, values6.Width, paintedGridLineHeight, appear);
											}
										}
									}
									if (border != null)
									{
										// The value GetBorderGrayscale returns is handed back to
										// it after painting, so the border's grayscale setting
										// ends as it was.
										bool isGrayScale = false;
										if (appear.IsGrayscale)
										{
											isGrayScale = GetBorderGrayscale(border, appear.IsGrayscale);
										}
										// IBorder3 borders on PDF are printed under a clip cut to
										// the cell clip; all others go through the GDI+ border
										// painter.
										if (g != null && border is IBorder3)
										{
											g.SetClip(values4, CombineMode.Intersect);
											// The border rectangle grows left, right and up by the
											// computed sizes but not downward.
											PrintBorder(g, cellLeft - borderLeft, cellTop - borderTop, cellWidth + borderLeft + borderRight, cellHeight + borderTop, border, IsRightToLeftLayout());
										}
										else
										{
											PaintBorder(graphics3, cellLeft - borderLeft, cellTop - borderTop, cellWidth + borderLeft + borderRight, cellHeight + borderTop, border, IsRightToLeftLayout(), appear.IsGrayscale, true);
										}
										if (appear.IsGrayscale)
										{
											GetBorderGrayscale(border, isGrayScale);
										}
									}
									// Span cells drop their per-band clip: PDF returns to the
									// visible area and GDI+ restores the saved state.
									if (columnHeaderSpanCell != null)
									{
										if (g != null)
										{
											g.SetClip(values3);
										}
										else
										{
											graphics3.Restore(state2);
										}
									}
								}
							}
						}
					}
					// The last bands in each list are used, whether or not they were visible, to
					// find the unpainted remainder.
					rowBand = rowBands[rowBands.Count - 1];
					columnBand = columnBands[columnBands.Count - 1];
					// With ShapeBounds X 100, HeaderOffset 20 and Width 500 the header ends at
					// 620; a last band ending at 580 leaves a 40-wide strip to fill.
					if (columnBand.Start + columnBand.Width < sheet.PrintInfo.ShapeBounds.X + sheet.PrintInfo.HeaderOffset + sheet.PrintInfo.ShapeBounds.Width)
					{
						float num15 = values2.Y;
						float height = values2.Height;
						if (g != null)
						{
							g.FillRectangle(brush, (float)(columnBand.Start + columnBand.Width), num15, sheet.PrintInfo.ShapeBounds.X + sheet.PrintInfo.HeaderOffset + sheet.PrintInfo.ShapeBounds.Width - (columnBand.Start + columnBand.Width), height);
						}
						else
						{
							graphics3.FillRectangle(brush, (float)(columnBand.Start + columnBand.Width), num15, sheet.PrintInfo.ShapeBounds.X + sheet.PrintInfo.HeaderOffset + sheet.PrintInfo.ShapeBounds.Width - (columnBand.Start + columnBand.Width), height);
						}
					}
					// Any gap between the last row band and the bottom of the header bounds is
					// filled across the full header width.
					float y = values2.Bottom;
					if (rowBand.Start + rowBand.Count < y)
					{
						float height2 = y - (rowBand.Start + rowBand.Count);
						if (g != null)
						{
							g.FillRectangle(brush, sheet.PrintInfo.ShapeBounds.X + sheet.PrintInfo.HeaderOffset, (float)(rowBand.Start + rowBand.Count), sheet.PrintInfo.ShapeBounds.Width, height2);
						}
						else
						{
							graphics3.FillRectangle(brush, sheet.PrintInfo.ShapeBounds.X + sheet.PrintInfo.HeaderOffset, (float)(rowBand.Start + rowBand.Count), sheet.PrintInfo.ShapeBounds.Width, height2);
						}
					}
				}
				else
				{
					float y2 = values2.Y;
					float height3 = values2.Height;
					if (g != null)
					{
						g.FillRectangle(brush, sheet.PrintInfo.ShapeBounds.X + sheet.PrintInfo.HeaderOffset, y2, sheet.PrintInfo.ShapeBounds.Width, height3);
					}
					else
					{
						graphics3.FillRectangle(brush, sheet.PrintInfo.ShapeBounds.X + sheet.PrintInfo.HeaderOffset, y2, sheet.PrintInfo.ShapeBounds.Width, height3);
					}
				}
				((System.Drawing.Brush)brush).Dispose();
				// Undoes the header clip on GDI+; the PDF clip is reset separately.
				graphics3.Restore(state);
				if (g != null)
				{
					g.ResetClip();
				}
			}
			// Runs after the visible block, so the painter returns to the caller's layout even
			// when nothing was painted.
			painter.BaseRow = savedBaseRow;
			painter.BaseColumn = savedBaseColumn;
			painter.RowLayout = savedRowLayout;
			painter.ColumnLayout = savedColumnLayout;
			painter.MergeLayout = savedMergeLayout;
			painter.SheetSubType = workingSheetType;
		}


		/// <summary>
		/// Prints the sheet corner cell by cell, with row bands from the header rows and column
		/// bands from the row header columns.
		/// </summary>
		private void PaintSheetCorner(global::SpreadCellPainter painter, SheetView sheet, FarPoint.PDF.PdfGraphics g)
		{
			IBorder border;
			GridLine gridLine = sheet.SheetCornerHorizontalGridLine;
			GridLine gridLine2 = sheet.SheetCornerVerticalGridLine;
			bool rightToLeft = this.IsRightToLeftLayout();

			int sheetCornerOriginalWidth = 0;
			int sheetCornerOriginalHeight = 0;
			int sheetCornerOriginalGap = 0;
			int sheetCornerOriginalExtend = 0;
			this.GetGridLineSizes(sheet, gridLine2, gridLine, out sheetCornerOriginalGap, out sheetCornerOriginalWidth, out sheetCornerOriginalHeight, out sheetCornerOriginalExtend);
			int borderLeft = 0;
			int borderRight = 0;
			int borderTop = 0;
			this.ComputeBorderSizes(sheetCornerOriginalWidth, sheetCornerOriginalHeight, sheetCornerOriginalExtend, out borderLeft, out borderRight, out borderTop);

			// Unlike the column header pass, this device serves both layout and drawing.
			System.Drawing.Graphics graphics = painter.Graphics;
			global::RowSegmentList rowBands = GetHeaderRowBands(sheet);
			global::ColumnSegmentList columnBands = this.GetRowHeaderColumnBands(sheet);
			// Spans are built against the same bands that are painted.
			global::CellLayout spanLayout = this.BuildSheetCornerSpans(graphics, sheet, rowBands, columnBands);
			global::BandRange rowBand;
			global::ColumnSegment columnBand;
			global::CellSpanInfo spanCell;
			System.Drawing.Drawing2D.GraphicsState state = null;
			System.Drawing.Drawing2D.GraphicsState state2 = null;
			Appearance appear = new Appearance();
			bool flag = sheet.PrintInfo.PrintToPdf;
			appear.IsInitialized = sheet.PrintInfo.PrintToPdf;
			if (flag)
			{
				appear.RenderQuality = sheet.PrintInfo.PdfQualityMode;
			}
			StyleInfo style = new StyleInfo();
			Color color = System.Drawing.Color.FromArgb(0, 255, 255, 255);
			SolidBrush brush = new System.Drawing.SolidBrush(color);
			int cornerRow;
			int cornerColumn;
			object value;
			// These print bounds clip the corner and seed the single span used when table corners
			// are not allowed.
			System.Drawing.RectangleF values = this.spreadControl.GetSheetCornerPrintBounds(sheet, sheet.PrintInfo.currentPageIndex, this.IsLeftToRight());
			int cornerLeft = (int)values.X;
			int cornerTop = (int)values.Y;
			int cornerWidth = (int)System.Math.Round((double)values.Width);
			int cornerHeight = (int)System.Math.Round((double)values.Height);
			// Named styles, when present, are composed into the style; it is then refilled per
			// cell from the corner style model.
			if (sheet.NamedStyles != null)
			{
				sheet.NamedStyles.Compose(sheet.SheetCornerStyle, style);
			}
			else
			{
				style.CopyFrom(sheet.SheetCornerStyle);
			}
			System.Drawing.Rectangle values2 = new System.Drawing.Rectangle(cornerLeft, cornerTop, cornerWidth, cornerHeight);
			// The GDI+ device is clipped to the corner on both the PDF and the GDI+ path.
			state = graphics.Save();
			graphics.IntersectClip(values2);
			appear.IsGrayscale = !sheet.PrintInfo.ShowColor;
			if (rowBands.Count > 0 && columnBands.Count > 0)
			{
				// With no border printed, both the leading left and the leading top lines are
				// painted.
				bool noBorder = !sheet.PrintInfo.ShowBorder;
				GridLine gridLine3 = noBorder ? new GridLine(GridLineType.None) : null;
				int leadingRow = -1;
				// Marks the painter as drawing the corner for the painting and border calls that
				// follow.
				painter.SheetSubType = GrapeCity.Spreadsheet.WorksheetSubType.CornerHeader;
				global::BorderPainter bp = this.EnhancedBorderRenderer;
				for (int i = 0; i < rowBands.Count; i++)
				{
					rowBand = rowBands[i];
					if (rowBand.OverlapsCoreBands(values2))
					{
						if (noBorder)
						{
							if (leadingRow == -1)
							{
								leadingRow = i;
							}
							else
							{
								leadingRow = -2;
							}
						}
						int leadingColumn = -1;
						for (int j = 0; j < columnBands.Count; j++)
						{
							columnBand = columnBands[j];
							if (columnBand.Intersects(values2))
							{
								spanCell = spanLayout.GetSpan(rowBand.Origin, columnBand.Index);
								// When table corners are not allowed, every crossing is treated as
								// part of one span covering all bands, so the corner prints as a
								// single cell sliced by band clips.
								if (!sheet.AllowTableCorner)
								{
									spanCell = new global::CellSpanInfo(0, 0, rowBands.Count, columnBands.Count, cornerLeft, cornerTop, cornerWidth, cornerHeight);
								}
								if (spanCell != null)
								{
									cornerRow = spanCell.Level;
									cornerColumn = spanCell.Depth;
									cornerLeft = spanCell.ViewColumn;
									cornerTop = spanCell.ViewRow;
									cornerWidth = spanCell.ViewColumnCount;
									cornerHeight = spanCell.ViewRowCount;
									// The per-band clip here has no border extension, unlike the
									// column header pass.
									state2 = graphics.Save();
									graphics.IntersectClip(new System.Drawing.Rectangle(columnBand.Start, rowBand.Start, columnBand.Width, rowBand.Count));
								}
								else
								{
									cornerRow = rowBand.Origin;
									cornerColumn = columnBand.Index;
									cornerLeft = columnBand.Start;
									cornerTop = rowBand.Start;
									cornerWidth = columnBand.Width;
									cornerHeight = rowBand.Count;
								}
								if (noBorder)
								{
									if (leadingColumn == -1)
									{
										leadingColumn = j;
									}
									else
									{
										leadingColumn = -2;
									}
								}
								// The same alternating-row rule as the headers applies: row modulo
								// AltRowCount.
								sheet.SheetCornerStyleModel.GetCompositeInfo(cornerRow, cornerColumn, cornerRow % sheet.SheetCornerStyleModel.AltRowCount, style);
								if (!style.CellPadding.IsEmpty)
								{
									style.CellPadding.All = 0;
								}
								// The style border is used whether or not enhanced borders are on.
								border = style.Border;
								VisualStyles visualStyles = this.defaultVisualStyles;
								if (sheet != null)
								{
									if (sheet.VisualStyles != VisualStyles.Auto)
									{
										visualStyles = sheet.VisualStyles;
									}
								}
								style.GetAppearance(appear);
								SpreadSkin activeSkin = Owner.ActiveSkin;
								if (appear.BackColor.IsEmpty)
								{
									appear.BackColor = activeSkin.GetHeaderBackColor();
								}
								if (appear.ForeColor.IsEmpty)
								{
									appear.ForeColor = activeSkin.GetHeaderForeColor();
								}
								appear.DisplayZero = true;
								if (appear.Font == null)
								{
									appear.Font = this.spreadControl.Font;
								}
								appear.DrawPrimaryButton = true;
								appear.DrawSecondaryButton = true;
								appear.VisualStyles = ((appear.VisualStyles == VisualStyles.Auto) ? visualStyles : appear.VisualStyles);
								if (!this.IsLeftToRight())
								{
									appear.RightToLeft = true;
								}
								// Unlike the headers, a null corner value gets no generated label.
								value = sheet.SheetCornerDataModel.GetValue(cornerRow, cornerColumn);
								if (value is GrapeCity.CalcEngine.CalcError)
								{
									GrapeCity.CalcEngine.CalcError calcError = (GrapeCity.CalcEngine.CalcError)value;
									value = global::ValueConverter.ToFarPointError(calcError);
								}
								System.Drawing.Rectangle values3 = GetCellRectangle2(sheet, border, gridLine2, gridLine, cornerLeft, cornerTop, cornerWidth, cornerHeight);
								int cellX = values3.X;
								int cellY = values3.Y;
								int cellWidth = values3.Width;
								int cellHeight = values3.Height;
								if (g != null)
								{
									// With enhanced borders on PDF, only NoLine lines are drawn
									// along the right and bottom edges, half a unit inside; with
									// cornerLeft 10 and width 40 the right line sits at x 49.5.
									if (this.spreadControl.UsesEnhancedBorders())
									{
										bp.DrawBorderLine(painter, GrapeCity.Spreadsheet.BorderLine.NoLine, new double[]
										{
											(double)cornerLeft + (double)cornerWidth - 0.5,
											(double)cornerLeft + (double)cornerWidth - 0.5
										}, new double[]
										{
											(double)cornerTop,
											(double)cornerTop + (double)cornerHeight
										}, null, null, null, GrapeCity.Spreadsheet.Color.Empty, GrapeCity.Spreadsheet.BordersIndex.EdgeRight, null);
										bp.DrawBorderLine(painter, GrapeCity.Spreadsheet.BorderLine.NoLine, new double[]
										{
											(double)cornerLeft,
											(double)cornerLeft + (double)cornerWidth
										}, new double[]
										{
											(double)cornerTop + (double)cornerHeight - 0.5,
											(double)cornerTop + (double)cornerHeight - 0.5
										}, null, null, null, GrapeCity.Spreadsheet.Color.Empty, GrapeCity.Spreadsheet.BordersIndex.EdgeBottom, null);
									}
									else
									{
										// Otherwise the print grid lines are drawn over the corner
										// rectangle alone, without bands or spans.
										this.PaintPrintGridLines(g, sheet, gridLine, gridLine2, null, null, null, new System.Drawing.RectangleF((float)cornerLeft, (float)cornerTop, (float)cornerWidth, (float)cornerHeight), rightToLeft);
									}
								}
								else
								{
									// The GDI+ path draws grid lines per cell, plus the shifted
									// leading copies when no border is printed.
									this.DrawGridLines(graphics, cornerLeft, cornerTop, cornerWidth, cornerHeight, gridLine, gridLine2, appear.BackColor, rightToLeft, appear.IsGrayscale);
									if (noBorder && leadingColumn >= 0)
									{
										this.DrawGridLines(graphics, cornerLeft - cornerWidth + gridLine2.GetRightInset(), cornerTop, cornerWidth, cornerHeight, gridLine3, gridLine2, appear.BackColor, rightToLeft, appear.IsGrayscale);
									}
									if (noBorder && leadingRow >= 0)
									{
										this.DrawGridLines(graphics, cornerLeft, cornerTop - cornerHeight + gridLine.GetBottomInset(), cornerWidth, cornerHeight, gridLine, gridLine3, appear.BackColor, rightToLeft, appear.IsGrayscale);
									}
								}
								if (!sheet.PrintInfo.ShowShadows)
								{
									appear.BackColor = System.Drawing.Color.Empty;
								}
								if (cellWidth > 0 && cellHeight > 0)
								{
									System.Drawing.Rectangle values4 = new System.Drawing.Rectangle(cellX, cellY, cellWidth, cellHeight);
									// A missing style renderer falls back to the skin's corner
									// renderer.
									IRenderer renderer = style.Renderer;
									if (renderer == null)
									{
										renderer = activeSkin.CornerRenderer;
									}
									// Renderers that draw their own grid lines get the full cell
									// rectangle.
									if (renderer is IRenderCellGridLine)
									{
										values4 = new System.Drawing.Rectangle(cornerLeft, cornerTop, cornerWidth, cornerHeight);
									}
									if (g != null && renderer is IPdfSupport)
									{
										((IPdfSupport)renderer).PaintCell(g, new RectangleF((float)cellX + 0f, (float)cellY + 0f, (float)cellWidth - 0f, (float)cellHeight - 0f), appear, value, false, sheet.Protect && style.Locked, sheet.PrintInfo.PrintingZoomFactor);
									}
									else
									{
										if (renderer != null)
										{
											global::CellPainter.PaintCell(renderer, sheet, FarPoint.Win.Spread.CellType.PaintingLocation.Corner, cornerRow, cornerColumn, graphics, values4, appear, value, false, sheet.Protect && style.Locked, sheet.PrintInfo.PrintingZoomFactor, null);
										}
										if (noBorder && leadingColumn >= 0 && renderer is IRenderCellGridLine)
										{
											IRenderCellGridLine renderCellGridLine = (IRenderCellGridLine)renderer;
											int paintedGridLineWidth = gridLine2.GetRightInset();
											renderCellGridLine.PaintCellGridLine(graphics, values4.X, values4.Y, paintedGridLineWidth, values4.Height, appear);
										}
										if (noBorder && leadingRow >= 0 && renderer is IRenderCellGridLine)
										{
											IRenderCellGridLine renderCellGridLine2 = (IRenderCellGridLine)renderer;
											int paintedGridLineHeight = gridLine2.GetBottomInset();
											// The top leading strip uses the width of the whole
											// corner clip rectangle.
											renderCellGridLine2.PaintCellGridLine(graphics, values4.X, values4.Y, values2.Width, paintedGridLineHeight, appear);
										}
									}
								}
								if (border != null)
								{
									bool isGrayScale = false;
									if (appear.IsGrayscale)
									{
										isGrayScale = GetBorderGrayscale(border, appear.IsGrayscale);
									}
									if (g != null && border is IBorder3)
									{
										// IBorder3 borders go to the PDF surface, without the
										// extra clip the header pass applies.
										PrintBorder(g, cornerLeft - borderLeft, cornerTop - borderTop, cornerWidth + borderLeft + borderRight, cornerHeight + borderTop, border, IsRightToLeftLayout());
									}
									else
									{
										PaintBorder(graphics, cornerLeft - borderLeft, cornerTop - borderTop, cornerWidth + borderLeft + borderRight, cornerHeight + borderTop, border, IsRightToLeftLayout(), appear.IsGrayscale, true);
									}
									if (appear.IsGrayscale)
									{
										GetBorderGrayscale(border, isGrayScale);
									}
								}
								if (spanCell != null)
								{
									graphics.Restore(state2);
								}
							}
						}
					}
				}
			}
			else
			{
				// With no bands, the whole corner area is filled with the transparent brush.
				graphics.FillRectangle(brush, values.X, values.Y, values.Width, values.Height);
			}
			((System.Drawing.Brush)brush).Dispose();
			graphics.Restore(state);
		}

        /// <summary>
        /// Turns span-model ranges that touch the banded corner into pixel rectangles; the result
        /// is empty when either band list is empty or the span model has no spans.
        /// </summary>
        private global::CellLayout BuildSheetCornerSpans(System.Drawing.Graphics graphics, SheetView sheet, global::RowSegmentList rowPanes, global::ColumnSegmentList colPanes)
		{
			FarPoint.Win.Spread.Model.ISheetSpanModel sheetCornerSpanModel = sheet.SheetCornerSpanModel;
			global::CellLayout group = new global::CellLayout();
			float printingZoomFactor = sheet.PrintInfo.PrintingZoomFactor;
			bool displayFormulas = ((GrapeCity.Spreadsheet.Worksheet)sheet.Worksheet).View.DisplayFormulas;
			// When the worksheet view displays formulas, row header column widths are doubled;
			// width 40 at zoom 0.5 then prints as 40.
			int widthScale = displayFormulas ? 2 : 1;
			if (rowPanes.Count > 0 && colPanes.Count > 0 && !sheetCornerSpanModel.IsEmpty())
			{
				// The banded range runs from the first to the last band index, so the counts are
				// last minus first plus one; first 0 and last 2 give 3.
				int firstRow = rowPanes[0].Origin;
				int firstColumn = colPanes[0].Index;
				int lastRow = rowPanes[rowPanes.Count - 1].Origin;
				int lastColumn = colPanes[colPanes.Count - 1].Index;
				int defaultRowHeaderColumnWidth = this.spreadControl.ActiveSkin.DefaultRowHeaderColumnWidth;
				int defaultColumnHeaderRowHeight = this.spreadControl.ActiveSkin.DefaultColumnHeaderRowHeight;
				IEnumerator enumerator = sheetCornerSpanModel.GetEnumerator(firstRow, firstColumn, lastRow - firstRow + 1, lastColumn - firstColumn + 1);
				while (enumerator.MoveNext())
				{
					FarPoint.Win.Spread.Model.CellRange cellRange = (FarPoint.Win.Spread.Model.CellRange)enumerator.Current;
					if (cellRange.Intersects(firstRow, firstColumn, lastRow - firstRow + 1, lastColumn - firstColumn + 1))
					{
						// x and y start at the first band's position and then walk column by
						// column to the span's first column and row.
						int x = colPanes[0].Start;
						int y = rowPanes[0].Start;
						int spanWidth = 0;
						int spanHeight = 0;
						if (!this.IsLeftToRight())
						{
							for (int i = cellRange.Column + 1; i <= firstColumn; i++)
							{
								x += RoundToInt((float)sheet.GetRowHeaderColumnWidthOrDefault(i, defaultRowHeaderColumnWidth) * printingZoomFactor * (float)widthScale);
							}
							for (int j = firstColumn + 1; j <= cellRange.Column; j++)
							{
								x -= RoundToInt((float)sheet.GetRowHeaderColumnWidthOrDefault(j, defaultRowHeaderColumnWidth) * printingZoomFactor * (float)widthScale);
							}
						}
						else
						{
							// Left to right, a span starting before the first band moves x left by
							// the skipped widths and one starting later moves it right; with
							// firstColumn 1, span column 0 and width 30, x becomes Start minus 30.
							for (int k = cellRange.Column; k < firstColumn; k++)
							{
								x -= RoundToInt((float)sheet.GetRowHeaderColumnWidthOrDefault(k, defaultRowHeaderColumnWidth) * printingZoomFactor * (float)widthScale);
							}
							for (int l = firstColumn; l < cellRange.Column; l++)
							{
								x += RoundToInt((float)sheet.GetRowHeaderColumnWidthOrDefault(l, defaultRowHeaderColumnWidth) * printingZoomFactor * (float)widthScale);
							}
						}
						// Header row heights are scaled by zoom but never by the formula-width
						// factor.
						for (int m = cellRange.Row; m < firstRow; m++)
						{
							y -= RoundToInt((float)sheet.GetColumnHeaderRowHeightOrDefault(m, defaultColumnHeaderRowHeight) * printingZoomFactor);
						}
						for (int n = firstRow; n < cellRange.Row; n++)
						{
							y += RoundToInt((float)sheet.GetColumnHeaderRowHeightOrDefault(n, defaultColumnHeaderRowHeight) * printingZoomFactor);
						}
						// Span width sums each column's rounded width, stopping at the row header
						// column count; in right to left layout x moves left past every column
						// after the first.
						for (int column = cellRange.Column; column < cellRange.Column + cellRange.ColumnCount && column < sheet.RowHeader.ColumnCount; column++)
						{
							int columnWidth = RoundToInt((float)sheet.GetRowHeaderColumnWidthOrDefault(column, defaultRowHeaderColumnWidth) * printingZoomFactor * (float)widthScale);
							if (!this.IsLeftToRight() && column != cellRange.Column)
							{
								x -= columnWidth;
							}
							spanWidth += columnWidth;
						}
						// Height sums rounded row heights, stopping at the sheet's row count;
						// rounding each part means two 10.4 rows give 20, not 21.
						for (int row = cellRange.Row; row < cellRange.Row + cellRange.RowCount && row < sheet.RowCount; row++)
						{
							spanHeight += RoundToInt((float)sheet.GetColumnHeaderRowHeightOrDefault(row, defaultColumnHeaderRowHeight) * printingZoomFactor);
						}
						group.Add(new global::CellSpanInfo(cellRange.Row, cellRange.Column, cellRange.RowCount, cellRange.ColumnCount, x, y, spanWidth, spanHeight));
					}
				}
			}
			return group;
		}
        
        /// <summary>
        /// Does nothing while layout is suspended or the view is disposing; otherwise drops
        /// cachedSpanMap before invalidating.
        /// </summary>
        internal void InvalidateLayout()
		{
			if (LayoutSuspended || isDisposing)
			{
				return;
			}
			this.cachedSpanMap = null;
			this.Invalidate();
		}
		/// <summary>
		/// Cell style updates repaint only the corner; any other style event invalidates the whole
		/// view.
		/// </summary>
		private void OnSheetCornerStyleModelChanged(object sender, FarPoint.Win.Spread.Model.SheetStyleModelEventArgs e)
		{
			if (e.Type == FarPoint.Win.Spread.Model.SheetStyleModelEventType.CellsUpdated)
			{
				this.InvalidateCorner();
				return;
			}
			this.Invalidate();
		}
		/// <summary>
		/// Cell value updates repaint only the corner; added or removed columns and whole-model
		/// updates reset the layout; other event types are ignored.
		/// </summary>
		private void OnSheetCornerDataModelChanged(object sender, FarPoint.Win.Spread.Model.SheetDataModelEventArgs e)
		{
			if (e.Type == FarPoint.Win.Spread.Model.SheetDataModelEventType.CellsUpdated)
			{
				this.InvalidateCorner();
				return;
			}
			if (e.Type == FarPoint.Win.Spread.Model.SheetDataModelEventType.ColumnsAdded || e.Type == FarPoint.Win.Spread.Model.SheetDataModelEventType.ColumnsRemoved || e.Type == FarPoint.Win.Spread.Model.SheetDataModelEventType.ModelUpdated)
			{
				this.ResetLayout();
			}
		}

		/// <summary>
		/// Any span change goes through InvalidateLayout, which is skipped while layout is
		/// suspended or during disposal.
		/// </summary>
		private void OnSheetSpanModelChanged(object sender, FarPoint.Win.Spread.Model.SheetSpanModelEventArgs e)
		{
			this.InvalidateLayout();
		}
    }
}
