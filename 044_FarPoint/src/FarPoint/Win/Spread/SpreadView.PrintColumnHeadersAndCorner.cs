/*
 * Prints the column header rows and the sheet corner, either through GDI+ Graphics or through a
 * PdfGraphics target, and handles the model events that invalidate them. PaintColumnHeaders first
 * swaps the painting context's row cache, column cache, merge state and subtype for
 * header-specific ones, then restores them after painting. For each header cell, it finds the span
 * or single cell there, builds one reused Appearance from the composed style and skin defaults,
 * and fetches the value. It then draws grid-line bevels, the renderer output and the border, in
 * that order. PaintSheetCorner follows the same per-cell sequence for the corner, using pixel
 * rectangles from BuildCornerCellLayout. The handlers at the end map each model change to a corner
 * repaint, a full repaint or a layout reset.
 */
namespace FarPoint.Win.Spread
{
	using System;
	using System.Collections;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using FarPoint.Win.Spread.CellType;
	using FarPoint.Win.Spread.Model;
	using PdfGraphics = FarPoint.PDF.PdfGraphics;

	public partial class SpreadView
	{
		/// <summary>
		/// Paints one level of column header rows. pdf is null for plain GDI+ output; otherwise
		/// grid lines, clipping, fills and PDF-capable renderers go to pdf, and other renderers
		/// still draw on context.Graphics. measureGraphics is used only for building segments and
		/// spans.
		/// </summary>
		private void PaintColumnHeaders(CellPaintingContext context, SheetView sheet, int columnLevel, Graphics measureGraphics, PdfGraphics pdf = null)
		{
			Graphics graphics = context.Graphics;
			// Without a separate measuring surface, segments and spans are measured on the same
			// Graphics that is drawn on.
			if (measureGraphics == null)
			{
				measureGraphics = graphics;
			}

			GridLine horizontalGridLine = sheet.ColumnHeaderHorizontalGridLine;
			GridLine verticalGridLine = sheet.ColumnHeaderVerticalGridLine;
			bool rightToLeft = IsRightToLeft();
			int leftLineSize = 0;
			int rightLineSize = 0;
			int gridLineSize = 0;
			int topLineSize = 0;
			// Grid line widths feed GetCollapsedBorderSizes. The resulting leftBorder, rightBorder
			// and topBorder later widen span clips and border rectangles, but never the bottom
			// edge.
			GetGridLineSizes(sheet, verticalGridLine, horizontalGridLine, out gridLineSize, out leftLineSize, out rightLineSize, out topLineSize);
			int leftBorder = 0;
			int rightBorder = 0;
			int topBorder = 0;
			GetCollapsedBorderSizes(leftLineSize, rightLineSize, topLineSize, out leftBorder, out rightBorder, out topBorder);

			SegmentList rows = GetHeaderRows(sheet);
			// Only level 0 may reuse the context's cached columns; any other level always builds
			// its own print segments.
			AxisBandList columns = (columnLevel == 0) ? context.columnCache : null;
			if (columns == null)
			{
				columns = BuildColumnPrintSegments(context, measureGraphics, sheet, columnLevel);
			}
			SpanList2 spans = CalculateColumnHeaderSpans(measureGraphics, sheet, columnLevel, rows, columns);

			// These six context fields are overwritten for the header pass and put back at the end
			// of the method. Restoration happens even when the PDF clip turns out empty and
			// nothing is painted.
			int savedFirstRowOffset = context.firstRowOffset;
			int savedFirstColumnOffset = context.firstColumnOffset;
			SegmentList savedRowCache = context.rowCache;
			AxisBandList savedColumnCache = context.columnCache;
			SpanList2 savedMergeState = context.mergeState;
			GrapeCity.Spreadsheet.WorksheetSubType savedSubType = context.subType;

			context.firstRowOffset = 0;
			context.firstColumnOffset = columnLevel;
			context.rowCache = rows;
			context.columnCache = columns;
			context.mergeState = spans;
			context.subType = GrapeCity.Spreadsheet.WorksheetSubType.Sheet;

			SheetSegment segment;
			AxisBand band;
			CellSpan span;

			GraphicsState headerState = null;
			GraphicsState spanState = null;

			StyleInfo style = new StyleInfo();
			Appearance appearance = new Appearance();

			// One Appearance object is reused for every cell, so settings that apply to the whole
			// pass, like grayscale and PDF render quality, are set once here.
			appearance.IsGrayscale = !sheet.PrintInfo.ShowColor;

			bool printToPdf = sheet.PrintInfo.PrintToPdf;
			appearance.skipSerialize = sheet.PrintInfo.PrintToPdf;
			if (printToPdf)
			{
				appearance.renderQuality = sheet.PrintInfo.PdfQualityMode;
			}

			// Alpha 0 makes this brush fully transparent. It is used to fill header area that no
			// cell covers.
			Color transparentColor = Color.FromArgb(0, 255, 255, 255);
			SolidBrush transparentBrush = new SolidBrush(transparentColor);
			Rectangle headerBounds;

			// The header's left edge is ah.X shifted by bg: plus in left-to-right layout, minus in
			// right-to-left. Width and height go through ToPixels, while X and Y are truncated to
			// int.
			RectangleF headerArea = spreadControl.GetHeaderRectangle(sheet, sheet.PrintInfo.at, true);

			if (IsLeftToRight())
			{
				headerBounds = new Rectangle((int)sheet.PrintInfo.ah.X + (int)sheet.PrintInfo.bg, (int)headerArea.Y, ToPixels(sheet.PrintInfo.ah.Width), ToPixels(headerArea.Height));
			}
			else
			{
				headerBounds = new Rectangle((int)sheet.PrintInfo.ah.X - (int)sheet.PrintInfo.bg, (int)headerArea.Y, ToPixels(sheet.PrintInfo.ah.Width), ToPixels(headerArea.Height));
			}

			Rectangle printClip = Rectangle.Empty;
			Rectangle cellClip = Rectangle.Empty;
			// In PDF output, the clip is the part of headerBounds covered by the rows and columns.
			// If that clip is empty, the whole painting block below is skipped. Grid lines are
			// printed here in one go only when enhanced border collapse is off; the GDI+ path
			// draws them per cell instead.
			if (pdf != null)
			{
				printClip = GetIntersectionRect(rows, columns, headerBounds);
				if (!printClip.IsEmpty)
				{
					pdf.SetClip(printClip);
					if (!spreadControl.UsesEnhancedBorderCollapse())
					{
						PrintGridLines(pdf, sheet, horizontalGridLine, verticalGridLine, rows, columns, spans, headerBounds, rightToLeft);
					}
				}
			}

			if (pdf == null || !printClip.IsEmpty)
			{
				int row, column, cellX, cellY, cellWidth, cellHeight, contentX, contentY, contentWidth, contentHeight;
				object value;

				IBorder border = null;
				// headerState undoes both the header clip set next and any per-span clips. It is
				// restored once after all cells are painted.
				headerState = graphics.Save();
				if (pdf == null)
				{
					graphics.IntersectClip(headerBounds);
				}

				if (rows.Count > 0 && columns.Count > 0)
				{
					bool hideLeftGridLine, hideTopGridLine;
					bool noPrintRange = sheet.PrintInfo.bq.IsEmpty;
					// The left outer line is hidden only when borders are off and the row header
					// is either set to Hide, or set to Auto while the row header is invisible. The
					// top line is hidden when borders are off and bq is empty.
					hideLeftGridLine = !sheet.PrintInfo.ShowBorder && ((sheet.PrintInfo.ShowRowHeader == PrintHeader.Hide) || ((sheet.PrintInfo.ShowRowHeader == PrintHeader.Auto) && !sheet.RowHeader.Visible));
					hideTopGridLine = !sheet.PrintInfo.ShowBorder & noPrintRange;
					// A GridLine of type None is passed as one side of the extra bevels drawn for
					// the first visible row or column, so only the other side gets a line.
					GridLine noneGridLine = (hideLeftGridLine || hideTopGridLine) ? new GridLine(GridLineType.None) : null;
					// firstRowIndex is -1 before any visible row, then the index of the first
					// visible row, then -2 from the second one on. Example: rows 0 and 1 both
					// overlap the header, so row 0 gets the extra top line and row 1 does not.
					// firstColumnIndex follows the same scheme and is reset for each row.
					int firstRowIndex = -1;
					SpreadSkin skin = Owner.ActiveSkin;
					// The newer style-model path is used only when the Style bit of
					// LegacyBehaviors is clear.
					bool useStyleModel = (spreadControl.LegacyBehaviors & LegacyBehaviors.Style) == 0;
					for (int rowIndex = 0; rowIndex < rows.Count; rowIndex++)
					{
						segment = rows[rowIndex];
						if (segment.OverlapsBody(headerBounds))
						{
							if (hideTopGridLine)
							{
								if (firstRowIndex == -1)
								{
									firstRowIndex = rowIndex;
								}
								else
								{
									firstRowIndex = -2;
								}
							}
							int firstColumnIndex = -1;
							for (int columnIndex = 0; columnIndex < columns.Count; columnIndex++)
							{
								band = columns[columnIndex];
								if (band.Intersects(headerBounds))
								{
									// Spans are looked up by model indices, so every cell inside a
									// merged area returns the same span and paints the span's full
									// rectangle.
									span = spans.FindFirstSpan(segment.Index, band.Index);

									IRenderer renderer;
									bool wordWrap;
									if (span != null)
									{
										// The collapsed border widths are added only when span.p_i
										// equals this band's index and span.p_f equals this
										// segment's index; otherwise the extension is 0.
										int spanLeft = (span.p_i == band.Index) ? leftBorder : 0;
										int spanRight = (span.p_i == band.Index) ? rightBorder : 0;
										int spanTop = (span.p_f == segment.Index) ? topBorder : 0;

										row = span.p_c;
										column = span.p_d;

										cellX = span.p_l;
										cellY = span.p_m;

										cellWidth = span.p_p;
										cellHeight = span.p_q;

										spanState = graphics.Save();
										if (pdf != null)
										{
											// The clip is the current band and segment, widened by
											// the collapsed border sizes, then cut to printClip.
											// It replaces the PDF clip. Example: band 100 wide 60,
											// segment at 20 high 18, with each border 1, gives
											// (99, 19, 62, 19).
											cellClip = new Rectangle((band.Start - spanLeft), (segment.Origin - spanTop), band.Size + spanLeft + spanRight, segment.Size + spanTop);
											cellClip.Intersect(printClip);
											pdf.SetClip(cellClip, CombineMode.Replace);
										}
										else
										{
											graphics.IntersectClip(new Rectangle(band.Start - spanLeft, segment.Origin - spanTop, band.Size + spanLeft + spanRight, segment.Size + spanTop));
										}
									}
									else
									{
										// A cell with no span uses its own band and segment
										// geometry. Under PDF, its clip stays printClip, which the
										// border code at the bottom relies on.
										row = segment.Index;
										column = band.Index;

										cellX = band.Start;
										cellY = segment.Origin;

										cellWidth = band.Size;
										cellHeight = segment.Size;
										if (pdf != null)
										{
											cellClip = printClip;
										}
									}

									if (hideLeftGridLine)
									{
										if (firstColumnIndex == -1)
										{
											firstColumnIndex = columnIndex;
										}
										else
										{
											firstColumnIndex = -2;
										}
									}

									wordWrap = true;
									// SubDefaultSheetStyleModel reports word wrap directly. Other
									// models compose with the alternating-row index row %
									// AltRowCount and take word wrap from a ColumnHeaderRenderer's
									// WordWrap2, defaulting to true. Both paths fall back to the
									// skin's column header renderer.
									SubDefaultSheetStyleModel subStyleModel = useStyleModel ? sheet.ColumnHeaderStyleModel as SubDefaultSheetStyleModel : null;
									if (subStyleModel != null)
									{
										// The row is passed as a view row, but the column is
										// converted to a model column. The data lookup below does
										// the same.
										subStyleModel.GetCompositeInfo(row, sheet.GetModelColumnFromViewColumn(column), style, out wordWrap);
										renderer = style.Renderer ?? skin.ColumnHeaderRenderer;
									}
									else
									{
										sheet.ColumnHeaderStyleModel.GetCompositeInfo(row, sheet.GetModelColumnFromViewColumn(column), row % sheet.ColumnHeaderStyleModel.AltRowCount, style);
										renderer = style.Renderer ?? skin.ColumnHeaderRenderer;
										ColumnHeaderRenderer headerRenderer = style.Renderer as ColumnHeaderRenderer;
										if (headerRenderer != null)
										{
											wordWrap = headerRenderer.WordWrap2 ?? true;
										}
									}

									// Any non-empty cell padding is forced to zero for printed
									// headers.
									if (!style.CellPadding.IsEmpty)
									{
										style.CellPadding.All = 0;
									}

									// With enhanced border collapse, per-cell borders are skipped
									// entirely, so the border block further down never runs.
									if (spreadControl.UsesEnhancedBorderCollapse())
									{
										border = null;
									}
									else
									{
										border = style.Border;
									}
									VisualStyles visualStyles = defaultVisualStyles;
									if (sheet != null && sheet.VisualStyles != VisualStyles.Auto)
									{
										visualStyles = sheet.VisualStyles;
									}
									style.GetAppearance(appearance);

									appearance.IsPreferredSizeCached = wordWrap;
									if (!IsLeftToRight())
									{
										appearance.RightToLeft = true;
									}
									// Empty colors take the skin's header colors, General
									// alignment becomes Center on both axes, zero values are
									// shown, and a missing font falls back to the control's font.
									appearance.isAlignmentSet = spreadControl.UsesEnhancedBorderCollapse();

									if (appearance.BackColor.IsEmpty)
									{
										appearance.BackColor = skin.GetHeaderBackColor();
									}
									if (appearance.ForeColor.IsEmpty)
									{
										appearance.ForeColor = skin.GetHeaderForeColor();
									}

									if (appearance.HorizontalAlignment == CellHorizontalAlignment.General)
									{
										appearance.HorizontalAlignment = CellHorizontalAlignment.Center;
									}

									if (appearance.VerticalAlignment == CellVerticalAlignment.General)
									{
										appearance.VerticalAlignment = CellVerticalAlignment.Center;
									}

									appearance.DisplayZero = true;

									if (appearance.Font == null)
									{
										appearance.Font = spreadControl.Font;
									}

									appearance.DrawPrimaryButton = true;
									appearance.DrawSecondaryButton = true;
									appearance.VisualStyles = (appearance.VisualStyles == VisualStyles.Auto) ? visualStyles : appearance.VisualStyles;
									// When no value is stored, a ColumnHeaderRenderer gets the
									// column label and any other renderer gets the header value. A
									// CalcError is replaced by CalcValueHelper.MapError's result
									// before rendering.
									value = sheet.ColumnHeaderDataModel.GetValue(row, sheet.GetModelColumnFromViewColumn(column));
									if (value == null)
									{
										if (style.Renderer is ColumnHeaderRenderer)
										{
											value = sheet.GetColumnLabel(row, column);
										}
										else
										{
											value = sheet.GetColumnHeaderValue<object>(row, column);
										}
									}
									else if (value is GrapeCity.CalcEngine.CalcError)
									{
										GrapeCity.CalcEngine.CalcError error = (GrapeCity.CalcEngine.CalcError)value;
										value = CalcValueHelper.MapError(error);
									}

									// GetCellBounds turns the outer cell rectangle into the
									// content rectangle, based on the border and grid lines. The
									// renderer paints into that content rectangle unless it draws
									// its own grid lines.
									Rectangle contentBounds = GetCellBounds(sheet, border, verticalGridLine, horizontalGridLine, cellX, cellY, cellWidth, cellHeight);
									contentX = contentBounds.X;
									contentY = contentBounds.Y;
									contentWidth = contentBounds.Width;
									contentHeight = contentBounds.Height;

									// The back color is cleared before both the bevel and the
									// renderer read it, so neither of them paints a header
									// background.
									if (!sheet.PrintInfo.ShowShadows)
									{
										appearance.BackColor = Color.Empty;
									}

									// When the left or top line is hidden, the first visible
									// column or row gets a second bevel. It is shifted by one cell
									// size less the matching grid line inset, and its other side
									// is set to noneGridLine. Example: cellX 100, width 60,
									// TopInset 1 gives x = 41.
									if (pdf == null && !spreadControl.UsesEnhancedBorderCollapse())
									{
										DrawGridLineBevel(graphics, cellX, cellY, cellWidth, cellHeight, horizontalGridLine, verticalGridLine, appearance.BackColor, rightToLeft, appearance.IsGrayscale);
										if (hideLeftGridLine && firstColumnIndex >= 0)
										{
											DrawGridLineBevel(graphics, cellX - cellWidth + verticalGridLine.TopInset(), cellY, cellWidth, cellHeight, noneGridLine, verticalGridLine, appearance.BackColor, rightToLeft, appearance.IsGrayscale);
										}
										if (hideTopGridLine && firstRowIndex >= 0)
										{
											DrawGridLineBevel(graphics, cellX, cellY - cellHeight + horizontalGridLine.BottomInset(), cellWidth, cellHeight, horizontalGridLine, noneGridLine, appearance.BackColor, rightToLeft, appearance.IsGrayscale);
										}
									}

									// Nothing is rendered when the borders and grid lines leave no
									// content area.
									if (contentWidth > 0 && contentHeight > 0)
									{
										Rectangle paintBounds = new Rectangle(contentX, contentY, contentWidth, contentHeight);
										// Renderers that draw their own grid lines receive the
										// full cell rectangle instead of the content rectangle.
										if (renderer is IRenderCellGridLine)
										{
											paintBounds = new Rectangle(cellX, cellY, cellWidth, cellHeight);
										}
										// PDF-capable renderers draw straight to pdf using float
										// content bounds. Because the Appearance is shared across
										// cells, any CellImage it produced is disposed and cleared
										// afterwards.
										if (pdf != null && renderer is IPdfSupport)
										{
											((IPdfSupport)renderer).PaintCell(pdf, new RectangleF(contentX, contentY, contentWidth, contentHeight), appearance, value, false, sheet.Protect && style.Locked, sheet.PrintInfo.p_i);
											if (appearance.CellImage != null)
											{
												appearance.CellImage.Dispose();
												appearance.CellImage = null;
											}
										}
										else
										{
											if (renderer != null)
											{
												// This path covers GDI+ output and also PDF output
												// whose renderer lacks IPdfSupport. The locked flag
												// passed is true only when the sheet is protected
												// and the style is locked.
												StyleBridge.PaintCellWithSettings(renderer, sheet, PaintingLocation.ColumnHeader, row, column, graphics, paintBounds, appearance, value, false, sheet.Protect && style.Locked, sheet.PrintInfo.p_i, null);
											}
											// When the outer left or top line is hidden, a
											// grid-line renderer paints that line itself along the
											// left or top of paintBounds on the first visible
											// column or row.
											if (hideLeftGridLine && firstColumnIndex >= 0 && renderer is IRenderCellGridLine)
											{
												IRenderCellGridLine gridLineRenderer = (IRenderCellGridLine)renderer;
												int lineWidth = verticalGridLine.TopInset();
												gridLineRenderer.PaintCellGridLine(graphics, paintBounds.X, paintBounds.Y, lineWidth, paintBounds.Height, appearance);
											}
											if (hideTopGridLine && firstRowIndex >= 0 && renderer is IRenderCellGridLine)
											{
												IRenderCellGridLine gridLineRenderer = (IRenderCellGridLine)renderer;
												int lineHeight = verticalGridLine.BottomInset();
												gridLineRenderer.PaintCellGridLine(graphics, paintBounds.X, paintBounds.Y, paintBounds.Width, lineHeight, appearance);
											}
										}
									}
									if (border != null)
									{
										// In grayscale, the value returned by the first
										// GetBorderGrayscale call is handed back to a second call
										// after painting. This pairs the two calls around the
										// border drawing.
										bool wasGrayscale = false;
										if (appearance.IsGrayscale)
										{
											wasGrayscale = GetBorderGrayscale(border, appearance.IsGrayscale);
										}
										// The PDF clip is narrowed to cellClip before printing an
										// IBorder3. The border rectangle is widened left, right
										// and up by the collapsed sizes, but not downward.
										if (pdf != null && border is IBorder3)
										{
											pdf.SetClip(cellClip, CombineMode.Intersect);
											PrintBorder(pdf, cellX - leftBorder, cellY - topBorder, cellWidth + leftBorder + rightBorder, cellHeight + topBorder, border, IsRightToLeft());
										}
										else
										{
											PaintBorder(graphics, cellX - leftBorder, cellY - topBorder, cellWidth + leftBorder + rightBorder, cellHeight + topBorder, border, IsRightToLeft(), appearance.IsGrayscale, true);
										}
										if (appearance.IsGrayscale)
										{
											GetBorderGrayscale(border, wasGrayscale);
										}
									}

									// Undoes the span clip: PDF goes back to printClip, and GDI+
									// restores the state saved before the span clip was
									// intersected.
									if (span != null)
									{
										if (pdf != null)
										{
											pdf.SetClip(printClip);
										}
										else
										{
											graphics.Restore(spanState);
										}
									}
								}
							}
						}
					}

					// After the loop, the last row segment and last column band mark how far the
					// cells reach. Any header area beyond them is filled with the transparent
					// brush.
					segment = rows[rows.Count - 1];
					band = columns[columns.Count - 1];

					// Example: a last band starting at 500 with size 80 ends at 580. If ah.X + bg
					// + ah.Width is 640, a strip 60 wide and as tall as the header area is filled.
					if (band.Start + band.Size < sheet.PrintInfo.ah.X + sheet.PrintInfo.bg + sheet.PrintInfo.ah.Width)
					{
						float fillY = headerArea.Y;
						float fillHeight = headerArea.Height;

						if (pdf != null)
						{
							pdf.FillRectangle(transparentBrush, (float)(band.Start + band.Size), fillY, sheet.PrintInfo.ah.X + sheet.PrintInfo.bg + sheet.PrintInfo.ah.Width - (band.Start + band.Size), fillHeight);
						}
						else
						{
							graphics.FillRectangle(transparentBrush, (float)(band.Start + band.Size), fillY, sheet.PrintInfo.ah.X + sheet.PrintInfo.bg + sheet.PrintInfo.ah.Width - (band.Start + band.Size), fillHeight);
						}
					}

					float headerBottom = headerArea.Bottom;
					// The same check is made vertically: the gap between the last segment's bottom
					// and headerArea.Bottom is filled across the full header width.
					if (segment.Origin + segment.Size < headerBottom)
					{
						float fillHeight = headerBottom - (segment.Origin + segment.Size);

						if (pdf != null)
						{
							pdf.FillRectangle(transparentBrush, sheet.PrintInfo.ah.X + sheet.PrintInfo.bg, (float)(segment.Origin + segment.Size), sheet.PrintInfo.ah.Width, fillHeight);
						}
						else
						{
							graphics.FillRectangle(transparentBrush, sheet.PrintInfo.ah.X + sheet.PrintInfo.bg, (float)(segment.Origin + segment.Size), sheet.PrintInfo.ah.Width, fillHeight);
						}
					}
				}
				else
				{
					// With no rows or no columns, the whole header rectangle is filled with the
					// transparent brush.
					float fillY = headerArea.Y;
					float fillHeight = headerArea.Height;

					if (pdf != null)
					{
						pdf.FillRectangle(transparentBrush, sheet.PrintInfo.ah.X + sheet.PrintInfo.bg, fillY, sheet.PrintInfo.ah.Width, fillHeight);
					}
					else
					{
						graphics.FillRectangle(transparentBrush, sheet.PrintInfo.ah.X + sheet.PrintInfo.bg, fillY, sheet.PrintInfo.ah.Width, fillHeight);
					}
				}

				transparentBrush.Dispose();
				// Restoring headerState drops the header clip in GDI+. The PDF target keeps its
				// own clip, which is reset separately.
				graphics.Restore(headerState);

				if (pdf != null)
				{
					pdf.ResetClip();
				}
			}

			// The context gets back the caches, offsets, merge state and subtype that were
			// captured before the header pass.
			context.firstRowOffset = savedFirstRowOffset;
			context.firstColumnOffset = savedFirstColumnOffset;
			context.rowCache = savedRowCache;
			context.columnCache = savedColumnCache;
			context.mergeState = savedMergeState;
			context.subType = savedSubType;
		}

		/// <summary>
		/// Paints the sheet corner cells. Unlike the header pass, the corner has no empty-clip
		/// early exit, and it always clips through GDI+. pdf is used only for grid lines, IBorder3
		/// borders and IPdfSupport renderers.
		/// </summary>
		private void PaintSheetCorner(CellPaintingContext context, SheetView sheet, PdfGraphics pdf)
		{
			GridLine horizontalGridLine = sheet.SheetCornerHorizontalGridLine;
			GridLine verticalGridLine = sheet.SheetCornerVerticalGridLine;
			bool rightToLeft = IsRightToLeft();

			int leftLineSize = 0;
			int rightLineSize = 0;
			int gridLineSize = 0;
			int topLineSize = 0;
			GetGridLineSizes(sheet, verticalGridLine, horizontalGridLine, out gridLineSize, out leftLineSize, out rightLineSize, out topLineSize);

			int leftBorder = 0;
			int rightBorder = 0;
			int topBorder = 0;
			GetCollapsedBorderSizes(leftLineSize, rightLineSize, topLineSize, out leftBorder, out rightBorder, out topBorder);

			Graphics graphics = context.Graphics;
			SegmentList rows = GetHeaderRows(sheet);
			AxisBandList columns = GetRowHeaderColumns(sheet);
			// Corner spans are laid out in pixels before painting, from the header rows and
			// row-header columns.
			SpanList2 spans = BuildCornerCellLayout(graphics, sheet, rows, columns);
			SheetSegment segment;
			AxisBand band;
			CellSpan span;

			GraphicsState cornerState = null;
			GraphicsState spanState = null;

			IBorder border;
			Appearance appearance = new Appearance();

			bool printToPdf = sheet.PrintInfo.PrintToPdf;
			appearance.skipSerialize = sheet.PrintInfo.PrintToPdf;
			if (printToPdf)
			{
				appearance.renderQuality = sheet.PrintInfo.PdfQualityMode;
			}

			StyleInfo style = new StyleInfo();

			Color transparentColor = Color.FromArgb(0, 255, 255, 255);
			SolidBrush transparentBrush = new SolidBrush(transparentColor);

			int row, column, cellX, cellY, cellWidth, cellHeight, contentX, contentY, contentWidth, contentHeight;
			object value;

			// The corner rectangle comes from spreadControl.m_de. X and Y are truncated to int,
			// while width and height are rounded; for example, 40.6 becomes 41.
			RectangleF cornerArea = spreadControl.m_de(sheet, sheet.PrintInfo.at, IsLeftToRight());

			cellX = (int)cornerArea.X;
			cellY = (int)cornerArea.Y;
			cellWidth = (int)Math.Round(cornerArea.Width);
			cellHeight = (int)Math.Round(cornerArea.Height);

			// The corner's base style is composed through NamedStyles when present, or copied
			// otherwise. Each cell then composes its own info into this same StyleInfo.
			if (sheet.NamedStyles != null)
			{
				sheet.NamedStyles.Compose(sheet.SheetCornerStyle, style);
			}
			else
			{
				style.CopyFrom(sheet.SheetCornerStyle);
			}

			Rectangle cornerBounds = new Rectangle(cellX, cellY, cellWidth, cellHeight);
			cornerState = graphics.Save();
			graphics.IntersectClip(cornerBounds);
			appearance.IsGrayscale = !sheet.PrintInfo.ShowColor;

			if (rows.Count > 0 && columns.Count > 0)
			{
				// In the corner, a disabled border hides both the left and the top outer lines.
				// The same first-row and first-column tracking as in the headers is used.
				bool hideOuterGridLines = !sheet.PrintInfo.ShowBorder;
				GridLine noneGridLine = hideOuterGridLines ? new GridLine(GridLineType.None) : null;
				int firstRowIndex = -1;

				// The context subtype is switched to CornerFixedColumns before any corner cell is
				// painted.
				context.subType = GrapeCity.Spreadsheet.WorksheetSubType.CornerFixedColumns;
				global::BorderPainter borderPainter;
				// borderPainter is used only for the PDF path with enhanced border collapse.
				borderPainter = BaseImeSentenceMode;

				for (int rowIndex = 0; rowIndex < rows.Count; rowIndex++)
				{
					segment = rows[rowIndex];
					if (segment.OverlapsBody(cornerBounds))
					{
						if (hideOuterGridLines)
						{
							if (firstRowIndex == -1)
							{
								firstRowIndex = rowIndex;
							}
							else
							{
								firstRowIndex = -2;
							}
						}

						int firstColumnIndex = -1;
						for (int columnIndex = 0; columnIndex < columns.Count; columnIndex++)
						{
							band = columns[columnIndex];
							if (band.Intersects(cornerBounds))
							{
								span = spans.FindFirstSpan(segment.Index, band.Index);

								// When table corners are not allowed, every cell is replaced by
								// one span from row 0, column 0 that covers all rows and columns
								// at the corner rectangle's geometry. So each visible cell
								// repaints the whole corner.
								if (!sheet.AllowTableCorner)
								{
									span = new CellSpan(0, 0, rows.Count, columns.Count,
												cellX, cellY, cellWidth, cellHeight);
								}

								if (span != null)
								{
									row = span.p_c;
									column = span.p_d;

									cellX = span.p_l;
									cellY = span.p_m;

									cellWidth = span.p_p;
									cellHeight = span.p_q;

									spanState = graphics.Save();
									// The span clip here is just the band and segment, without the
									// collapsed-border widening applied in the header pass.
									graphics.IntersectClip(new Rectangle(band.Start, segment.Origin, band.Size, segment.Size));
								}
								else
								{
									row = segment.Index;
									column = band.Index;

									cellX = band.Start;
									cellY = segment.Origin;

									cellWidth = band.Size;
									cellHeight = segment.Size;
								}

								if (hideOuterGridLines)
								{
									if (firstColumnIndex == -1)
									{
										firstColumnIndex = columnIndex;
									}
									else
									{
										firstColumnIndex = -2;
									}
								}

								// Corner style comes from the alternating-row composite, row %
								// AltRowCount. Padding is zeroed as in the headers.
								sheet.SheetCornerStyleModel.GetCompositeInfo(row, column, row % sheet.SheetCornerStyleModel.AltRowCount, style);
								if (!style.CellPadding.IsEmpty)
								{
									style.CellPadding.All = 0;
								}
								border = style.Border;

								VisualStyles visualStyles = defaultVisualStyles;
								if (sheet != null && sheet.VisualStyles != VisualStyles.Auto)
								{
									visualStyles = sheet.VisualStyles;
								}

								style.GetAppearance(appearance);
								SpreadSkin skin = Owner.ActiveSkin;
								if (appearance.BackColor.IsEmpty)
								{
									appearance.BackColor = skin.GetHeaderBackColor();
								}
								if (appearance.ForeColor.IsEmpty)
								{
									appearance.ForeColor = skin.GetHeaderForeColor();
								}
								appearance.DisplayZero = true;
								if (appearance.Font == null)
								{
									appearance.Font = spreadControl.Font;
								}
								appearance.DrawPrimaryButton = true;
								appearance.DrawSecondaryButton = true;
								appearance.VisualStyles = (appearance.VisualStyles == VisualStyles.Auto) ? visualStyles : appearance.VisualStyles;
								if (!IsLeftToRight())
								{
									appearance.RightToLeft = true;
								}
								// Corner values are read with view indices directly, with no label
								// fallback. Only CalcError values are mapped.
								value = sheet.SheetCornerDataModel.GetValue(row, column);
								if (value != null && value is GrapeCity.CalcEngine.CalcError)
								{
									GrapeCity.CalcEngine.CalcError error = (GrapeCity.CalcEngine.CalcError)value;
									value = CalcValueHelper.MapError(error);
								}

								Rectangle contentBounds = GetCellBounds(sheet, border, verticalGridLine, horizontalGridLine, cellX, cellY, cellWidth, cellHeight);
								contentX = contentBounds.X;
								contentY = contentBounds.Y;
								contentWidth = contentBounds.Width;
								contentHeight = contentBounds.Height;

								// Under PDF with enhanced collapse, two NoLine border lines are
								// drawn half a pixel inside the right and bottom edges. Example:
								// cellX 10, width 40 gives x = 49.5. Without enhanced collapse,
								// the PDF grid lines are printed for this cell's rectangle.
								if (pdf != null)
								{
									if (spreadControl.UsesEnhancedBorderCollapse())
									{
										borderPainter.DrawBorderLine(context,
											GrapeCity.Spreadsheet.BorderLine.NoLine,
											new double[] { cellX + cellWidth - 0.5, cellX + cellWidth - 0.5 },
											new double[] { cellY, cellY + cellHeight }, null, null, null, GrapeCity.Spreadsheet.Color.Empty,
											GrapeCity.Spreadsheet.BordersIndex.CornerFixedColumns, null);
										borderPainter.DrawBorderLine(context,
											GrapeCity.Spreadsheet.BorderLine.NoLine,
											new double[] { cellX, cellX + cellWidth },
											new double[] { cellY + cellHeight - 0.5, cellY + cellHeight - 0.5 }, null, null, null, GrapeCity.Spreadsheet.Color.Empty,
											GrapeCity.Spreadsheet.BordersIndex.CornerFixedRows, null);
									}
									else
									{
										PrintGridLines(pdf, sheet, horizontalGridLine, verticalGridLine, null, null, null, new RectangleF(cellX, cellY, cellWidth, cellHeight), rightToLeft);
									}
								}
								else
								{
									// In the corner, bevels are drawn before the ShowShadows check
									// below, so they still receive the style's back color.
									DrawGridLineBevel(graphics, cellX, cellY, cellWidth, cellHeight, horizontalGridLine, verticalGridLine, appearance.BackColor, rightToLeft, appearance.IsGrayscale);
									if (hideOuterGridLines && firstColumnIndex >= 0)
									{
										DrawGridLineBevel(graphics, cellX - cellWidth + verticalGridLine.TopInset(), cellY, cellWidth, cellHeight, noneGridLine, verticalGridLine, appearance.BackColor, rightToLeft, appearance.IsGrayscale);
									}

									if (hideOuterGridLines && firstRowIndex >= 0)
									{
										DrawGridLineBevel(graphics, cellX, cellY - cellHeight + horizontalGridLine.BottomInset(), cellWidth, cellHeight, horizontalGridLine, noneGridLine, appearance.BackColor, rightToLeft, appearance.IsGrayscale);
									}
								}
								if (!sheet.PrintInfo.ShowShadows)
								{
									appearance.BackColor = Color.Empty;
								}
								if (contentWidth > 0 && contentHeight > 0)
								{
									Rectangle paintBounds = new Rectangle(contentX, contentY, contentWidth, contentHeight);
									// Without a style renderer, the skin's corner renderer is
									// used.
									IRenderer renderer = style.Renderer;
									if (renderer == null)
									{
										renderer = skin.CornerRenderer;
									}

									if (renderer is IRenderCellGridLine)
									{
										paintBounds = new Rectangle(cellX, cellY, cellWidth, cellHeight);
									}

									if (pdf != null && renderer is IPdfSupport)
									{
										((IPdfSupport)renderer).PaintCell(pdf, new RectangleF(contentX, contentY, contentWidth, contentHeight), appearance, value, false, sheet.Protect && style.Locked, sheet.PrintInfo.p_i);
									}
									else
									{
										if (renderer != null)
										{
											StyleBridge.PaintCellWithSettings(renderer, sheet, PaintingLocation.Corner, row, column, graphics, paintBounds, appearance, value, false, sheet.Protect && style.Locked, sheet.PrintInfo.p_i, null);
										}
										if (hideOuterGridLines && firstColumnIndex >= 0 && renderer is IRenderCellGridLine)
										{
											IRenderCellGridLine gridLineRenderer = (IRenderCellGridLine)renderer;
											int lineWidth = verticalGridLine.TopInset();
											gridLineRenderer.PaintCellGridLine(graphics, paintBounds.X, paintBounds.Y, lineWidth, paintBounds.Height, appearance);
										}
										if (hideOuterGridLines && firstRowIndex >= 0 && renderer is IRenderCellGridLine)
										{
											IRenderCellGridLine gridLineRenderer = (IRenderCellGridLine)renderer;
											int lineHeight = verticalGridLine.BottomInset();
											gridLineRenderer.PaintCellGridLine(graphics, paintBounds.X, paintBounds.Y, cornerBounds.Width, lineHeight, appearance);
										}
									}
								}

								if (border != null)
								{
									bool wasGrayscale = false;
									if (appearance.IsGrayscale)
									{
										wasGrayscale = GetBorderGrayscale(border, appearance.IsGrayscale);
									}

									// Unlike the header pass, an IBorder3 printed to PDF here does
									// not change the PDF clip first.
									if (pdf != null && border is IBorder3)
									{
										PrintBorder(pdf, cellX - leftBorder, cellY - topBorder, cellWidth + leftBorder + rightBorder, cellHeight + topBorder, border, IsRightToLeft());
									}
									else
									{
										PaintBorder(graphics, cellX - leftBorder, cellY - topBorder, cellWidth + leftBorder + rightBorder, cellHeight + topBorder, border, IsRightToLeft(), appearance.IsGrayscale, true);
									}

									if (appearance.IsGrayscale)
									{
										GetBorderGrayscale(border, wasGrayscale);
									}
								}

								if (span != null)
								{
									graphics.Restore(spanState);
								}
							}
						}
					}
				}
			}
			else
			{
				// With no rows or no columns, the corner rectangle is filled with the transparent
				// brush.
				graphics.FillRectangle(transparentBrush, cornerArea.X, cornerArea.Y, cornerArea.Width, cornerArea.Height);
			}

			transparentBrush.Dispose();
			graphics.Restore(cornerState);
		}

		/// <summary>
		/// Converts each corner span that intersects the visible rows and columns into a CellSpan
		/// with pixel geometry. It returns an empty list when rows or columns are empty or the span
		/// model is empty. Positions start from the first visible band and segment and are moved by
		/// the sizes of the columns and rows between that origin and the span's start.
		/// </summary>
		private SpanList2 BuildCornerCellLayout(Graphics graphics, SheetView sheet, SegmentList rows, AxisBandList columns)
		{
			ISheetSpanModel spanModel = sheet.SheetCornerSpanModel;
			SpanList2 layout = new SpanList2();

			float zoom = sheet.PrintInfo.p_i;

			bool displayFormulas = sheet.Worksheet.View.DisplayFormulas;
			// Column widths are doubled while formulas are displayed. Row heights are never
			// doubled.
			int widthFactor = displayFormulas ? 2 : 1;

			if (rows.Count > 0 && columns.Count > 0 && !spanModel.IsEmpty())
			{
				int firstRow = rows[0].Index;
				int firstColumn = columns[0].Index;
				int lastRow = rows[rows.Count - 1].Index;
				int lastColumn = columns[columns.Count - 1].Index;

				int defaultColumnWidth = spreadControl.ActiveSkin.DefaultRowHeaderColumnWidth;
				int defaultRowHeight = spreadControl.ActiveSkin.DefaultColumnHeaderRowHeight;

				// The enumerator asks only for the block from the first to the last visible index.
				// Each range is still checked against that block before being laid out.
				IEnumerator enumerator = spanModel.GetEnumerator(firstRow, firstColumn, (lastRow - firstRow + 1), (lastColumn - firstColumn + 1));
				while (enumerator.MoveNext())
				{
					CellRange range = (CellRange)enumerator.Current;
					if (range.Intersects(firstRow, firstColumn, lastRow - firstRow + 1, lastColumn - firstColumn + 1))
					{
						int x = columns[0].Start;
						int y = rows[0].Origin;

						int width = 0;
						int height = 0;

						// In right-to-left layout, columns before firstColumn move x right and
						// columns after it move x left. The width loop then moves x left by each
						// extra column, so x ends at the span's left edge. Example: origin 100,
						// span of columns 0 and 1, each 40 wide: x = 60, width = 80.
						if (!IsLeftToRight())
						{
							for (int i = range.Column + 1; i <= firstColumn; i++)
							{
								x += ToPixels(sheet.GetAxisSizeOrDefault(i, defaultColumnWidth) * zoom * widthFactor);
							}

							for (int i = firstColumn + 1; i <= range.Column; i++)
							{
								x -= ToPixels(sheet.GetAxisSizeOrDefault(i, defaultColumnWidth) * zoom * widthFactor);
							}
						}
						else
						{
							// In left-to-right layout, x moves left over columns before
							// firstColumn and right over columns from firstColumn up to the span
							// start. Example: origin 0, span starting at column 1, column 0 is 40
							// wide: x = 40.
							for (int i = range.Column; i < firstColumn; i++)
							{
								x -= ToPixels(sheet.GetAxisSizeOrDefault(i, defaultColumnWidth) * zoom * widthFactor);
							}

							for (int i = firstColumn; i < range.Column; i++)
							{
								x += ToPixels(sheet.GetAxisSizeOrDefault(i, defaultColumnWidth) * zoom * widthFactor);
							}
						}

						for (int i = range.Row; i < firstRow; i++)
						{
							y -= ToPixels(sheet.GetRowSizeOrDefault(i, defaultRowHeight) * zoom);
						}

						for (int i = firstRow; i < range.Row; i++)
						{
							y += ToPixels(sheet.GetRowSizeOrDefault(i, defaultRowHeight) * zoom);
						}

						// Each width is the axis size times zoom times widthFactor, passed through
						// ToPixels. Widths stop at the row header's column count, and heights stop
						// at the sheet's RowCount.
						for (int i = range.Column; i < range.Column + range.ColumnCount && i < sheet.RowHeader.ColumnCount; i++)
						{
							int columnWidth = ToPixels(sheet.GetAxisSizeOrDefault(i, defaultColumnWidth) * zoom * widthFactor);
							if (!IsLeftToRight() && i != range.Column)
							{
								x -= columnWidth;
							}

							width += columnWidth;
						}

						for (int i = range.Row; i < range.Row + range.RowCount && i < sheet.RowCount; i++)
						{
							height += ToPixels(sheet.GetRowSizeOrDefault(i, defaultRowHeight) * zoom);
						}

						layout.Add(new CellSpan(range.Row, range.Column, range.RowCount, range.ColumnCount, x, y, width, height));
					}
				}
			}

			return layout;
		}

		/// <summary>
		/// Does nothing while layout is suspended or invalidation is deferred. Otherwise, it drops
		/// cachedLayout and invalidates the view.
		/// </summary>
		internal void InvalidateLayout()
		{
			if (LayoutSuspended || invalidationDeferred)
			{
				return;
			}

			cachedLayout = null;
			Invalidate();
		}

		/// <summary>
		/// A CellsUpdated change repaints only the corner; any other style change invalidates the
		/// whole view.
		/// </summary>
		private void HandleStyleModelChanged(object sender, SheetStyleModelEventArgs e)
		{
			if (e.Type == SheetStyleModelEventType.CellsUpdated)
			{
				InvalidateCorner();
			}
			else
			{
				Invalidate();
			}
		}

		/// <summary>
		/// CellsUpdated repaints the corner. Added or removed columns and a full model update reset
		/// the layout. Every other data change is ignored here.
		/// </summary>
		private void HandleDataModelChanged(object sender, SheetDataModelEventArgs e)
		{
			if (e.Type == SheetDataModelEventType.CellsUpdated)
			{
				InvalidateCorner();
			}
			else
			{
				if (e.Type == SheetDataModelEventType.ColumnsAdded ||
					e.Type == SheetDataModelEventType.ColumnsRemoved ||
					e.Type == SheetDataModelEventType.ModelUpdated)
				{
					ResetLayout();
				}
			}
		}

		/// <summary>
		/// Every span change drops the cached layout, subject to the same suspension and deferral
		/// checks as InvalidateLayout.
		/// </summary>
		private void HandleSpanModelChanged(object sender, SheetSpanModelEventArgs e)
		{
			InvalidateLayout();
		}
	}
}
