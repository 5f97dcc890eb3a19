/*
 * Paints the sheet corner, the block where the row header meets the column header, into a
 * Graphics. PaintSheetCorner pairs every row segment from GetRowLayouts with every column pane
 * from GetColumnLayouts that overlaps the clip. For each pair it takes either a span rectangle
 * from GetCornerRectangles or the pair's own bounds. It then composes a style, fills one reused
 * Appearance from the style, skin and sheet, and draws grid lines, renderer content, border, note
 * indicator and selection in that order. BuildCornerRectangles turns the corner span model into
 * pixel rectangles, which GetCornerRectangles caches in cachedLayout until that field is null
 * again.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.Serialization;
using System.Windows.Forms;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;
using GrapeCity.CalcEngine;

namespace FarPoint.Win.Spread
{
	public partial class SpreadView : ISerializable, IDisposable, IFormulaContext
	{
		/// <summary>
		/// Draws the corner at the current clip; scaleFactor is not read, and scaling comes from
		/// ScaleDimensionX and the control's ScaleFactor instead.
		/// </summary>
		internal void PaintSheetCorner(Graphics g, float scaleFactor = 1f)
		{
			SheetView sheet = GetSheetView();
			// Without a sheet nothing is painted and the Graphics state is left untouched.
			if (sheet == null)
			{
				return;
			}
			GridLine gridlineHor = sheet.SheetCornerHorizontalGridLine;
			GridLine gridlineVer = sheet.SheetCornerVerticalGridLine;
			// The view's default visual style applies unless the sheet sets a style other than
			// Auto, below.
			VisualStyles visualStyles = this.defaultVisualStyles;
			SegmentList rowsPart = this.GetRowLayouts();
			AxisBandList columnsPart = this.GetColumnLayouts();
			SpanList2 spansPart = this.GetCornerRectangles();
			GraphicsState gs = null;
			GraphicsState gsInterCross = null;
			StyleInfo tempStyleInfo = new StyleInfo();
			// Named styles are resolved into the scratch StyleInfo when present; otherwise the
			// corner style is copied as is.
			if (sheet.NamedStyles != null)
			{
				sheet.NamedStyles.Compose(sheet.SheetCornerStyle, tempStyleInfo);
			}
			else
			{
				tempStyleInfo.CopyFrom(sheet.SheetCornerStyle);
			}
			Appearance tempAp = new Appearance();
			if (sheet != null && sheet.VisualStyles != VisualStyles.Auto)
			{
				visualStyles = sheet.VisualStyles;
			}
			bool useVisualStyle = false;
			// The device-capability result passes through tempAp.State only so it can be compared
			// with SpanKind.One; the HDC is released before any further drawing on g.
			IntPtr ptrhdc = g.GetHdc();
			tempAp.State = (SpanKind)VisualStyle.GetDeviceCaps(ptrhdc, 2);
			bool screenNonScalable = tempAp.State == SpanKind.One;
			g.ReleaseHdc(ptrhdc);
			// Visual styles are considered only when that capability check matched.
			if (screenNonScalable)
			{
				useVisualStyle = VisualStyle.UseVisualStyles(Application.VisualStyleState, visualStyles);
			}
			if (useVisualStyle && screenNonScalable)
			{
				VisualStyles visualStylesHor = visualStyles;
				// The first visible corner cell's style decides the themed look; if it resolves to
				// anything but Off, both grid lines become GridLineType.None and no corner grid
				// lines are drawn.
				if (rowsPart != null && rowsPart.Count > 0 && columnsPart != null && columnsPart.Count > 0)
				{
					sheet.SheetCornerStyleModel.GetCompositeInfo(rowsPart[0].Index, columnsPart[0].Index, rowsPart[0].Index % sheet.SheetCornerStyleModel.AltRowCount, tempStyleInfo);
					tempStyleInfo.GetAppearance(tempAp);
					visualStylesHor = ((tempAp.VisualStyles == VisualStyles.Auto) ? visualStyles : tempAp.VisualStyles);
				}
				if (visualStylesHor != VisualStyles.Off)
				{
					gridlineHor = new GridLine(GridLineType.None);
					gridlineVer = new GridLine(GridLineType.None);
				}
			}
			bool rightToLeft = this.IsRightToLeft();
			int leftBorderWidthFixed = 0;
			int rightBorderWidthFixed = 0;
			int topBorderHeightFixed = 0;
			int bottomBorderHeightFixed = 0;
			// Grid-line thicknesses for each side feed the collapsed-border extents computed next.
			this.GetGridLineSizes(sheet, gridlineVer, gridlineHor, out topBorderHeightFixed, out leftBorderWidthFixed, out rightBorderWidthFixed, out bottomBorderHeightFixed);
			int rightBorderWidthExtent = 0;
			int leftBorderWidthExtent = 0;
			int bottomBorderHeightExtent = 0;
			// The extents let borders reach past the clip edges; note the out arguments are right,
			// left, bottom in that order.
			this.GetCollapsedBorderSizes(leftBorderWidthFixed, rightBorderWidthFixed, bottomBorderHeightFixed, out rightBorderWidthExtent, out leftBorderWidthExtent, out bottomBorderHeightExtent);
			int x = 0;
			int y = 0;
			int width = 0;
			int height = 0;
			// Everything painted below is clipped to this rectangle, built from the row header's
			// right edge, the column header's bottom edge and the two header sizes.
			Rectangle fullAreaReal = new Rectangle(this.GetRowHeaderRight(), this.GetColumnHeaderBottom(), this.GetRowHeaderWidth(), this.GetColumnHeaderHeight());
			Rectangle fullArea = Rectangle.Truncate(g.ClipBounds);
			// The clip grows by the border extents, e.g. ClipBounds (10,0,100,20) with left 1,
			// right 2, bottom 1 gives (9,0,103,21), so edge cells whose borders reach in are still
			// visited.
			Rectangle clip = new Rectangle(fullArea.X - leftBorderWidthExtent, fullArea.Y, fullArea.Width + rightBorderWidthExtent + leftBorderWidthExtent, fullArea.Height + bottomBorderHeightExtent);
			// Mouse-over and the selection highlight are shown only when this is true.
			bool isCorrectHitTestMode = this.IsFillHandleVisible();
			// Saved once and restored at the end of either branch, undoing the IntersectClip that
			// follows.
			gs = g.Save();
			g.IntersectClip(fullAreaReal);
			// Counts visited pairs; with AllowTableCorner off, only the first pair paints renderer
			// content and selection.
			int tableCount = 0;
			bool mouseOver = false;
			if (rowsPart.Count > 0 && columnsPart.Count > 0)
			{
				for (int i = 0; i < rowsPart.Count; i++)
				{
					SheetSegment rowPart = rowsPart[i];
					if (rowPart.OverlapsBody(clip))
					{
						for (int j = 0; j < columnsPart.Count; j++)
						{
							AxisBand columnPart = columnsPart[j];
							if (columnPart.Intersects(clip))
							{
								tableCount++;
								CellSpan spanPart = spansPart.FindFirstSpan(rowPart.Index, columnPart.Index);
								if (!sheet.AllowTableCorner)
								{
									// With table corners disabled, one span covering the whole
									// corner replaces any found span, so each pair draws into the
									// same full rectangle.
									spanPart = new CellSpan(0, 0, rowsPart.Count, columnsPart.Count, fullAreaReal.X, fullAreaReal.Y, fullAreaReal.Width, fullAreaReal.Height);
								}
								int leftBorderWidth;
								int rightBorderWidth;
								int rowEnd;
								int colEnd;
								if (spanPart != null)
								{
									// When the span starts at this column or row, the clip is
									// widened by the border extents so the span's outer border is
									// not cut off.
									int leftBorderWidthSaved = (spanPart.LeftColumn == columnPart.Index) ? rightBorderWidthExtent : 0;
									int rightBorderWidthSaved = (spanPart.LeftColumn == columnPart.Index) ? leftBorderWidthExtent : 0;
									int bottomBorderHeightSaved = (spanPart.TopRow == rowPart.Index) ? bottomBorderHeightExtent : 0;
									// Style, value and note are looked up at the span's Row and
									// Column, not at this pair's indices.
									rowEnd = spanPart.Row;
									colEnd = spanPart.Column;
									x = spanPart.X;
									y = spanPart.Y;
									width = spanPart.Width;
									height = spanPart.Height;
									// This nested state is saved only when a span exists and is
									// restored under the same condition before the next pair.
									gsInterCross = g.Save();
									if (sheet.AllowTableCorner)
									{
										g.IntersectClip(new Rectangle(columnPart.Start - leftBorderWidthSaved, rowPart.Origin - bottomBorderHeightSaved, columnPart.Size + leftBorderWidthSaved + rightBorderWidthSaved, rowPart.Size + bottomBorderHeightSaved));
									}
									else
									{
										g.IntersectClip(new Rectangle(spanPart.X - leftBorderWidthSaved, spanPart.Y - bottomBorderHeightSaved, spanPart.Width + leftBorderWidthSaved + rightBorderWidthSaved, spanPart.Height + bottomBorderHeightSaved));
									}
								}
								else
								{
									rowEnd = rowPart.Index;
									colEnd = columnPart.Index;
									x = columnPart.Start;
									y = rowPart.Origin;
									width = columnPart.Size;
									height = rowPart.Size;
								}
								// The alternating-row slot is the row index modulo AltRowCount,
								// e.g. row 3 with AltRowCount 2 uses slot 1.
								sheet.SheetCornerStyleModel.GetCompositeInfo(rowEnd, colEnd, rowEnd % sheet.SheetCornerStyleModel.AltRowCount, tempStyleInfo);
								// A style without a renderer falls back to the active skin's
								// corner renderer.
								if (tempStyleInfo.Renderer == null)
								{
									tempStyleInfo.Renderer = this.Owner.ActiveSkin.CornerRenderer;
								}
								// Corner content is drawn with no padding, whatever the style
								// sets.
								if (!tempStyleInfo.CellPadding.IsEmpty)
								{
									tempStyleInfo.CellPadding.All = 0;
								}
								IBorder border = tempStyleInfo.Border;
								leftBorderWidth = this.GetBorderInsetLeft(border, this.IsRightToLeft());
								rightBorderWidth = this.GetBorderInsetRight(border, this.IsRightToLeft());
								int cornerBorderTopWidth = this.GetBorderInsetTop(border);
								int cornerBorderBottomWidth = this.GetBorderInsetBottom(border);
								tempStyleInfo.GetAppearance(tempAp);
								// Missing colors come from Skin, or ActiveSkin when Skin is null;
								// a missing font comes from the control.
								SpreadSkin currentSkin = this.Owner.Skin ?? this.Owner.ActiveSkin;
								if (tempAp.BackColor.IsEmpty)
								{
									tempAp.BackColor = currentSkin.GetCornerBackColor();
								}
								if (tempAp.ForeColor.IsEmpty)
								{
									tempAp.ForeColor = currentSkin.GetCornerForeColor();
								}
								tempAp.DisplayZero = true;
								if (tempAp.Font == null)
								{
									tempAp.Font = this.spreadControl.Font;
								}
								tempAp.DrawPrimaryButton = true;
								tempAp.DrawSecondaryButton = true;
								tempAp.VisualStyles = ((tempAp.VisualStyles == VisualStyles.Auto) ? visualStyles : tempAp.VisualStyles);
								if (!this.IsLeftToRight())
								{
									tempAp.RightToLeft = true;
								}
								object value = sheet.SheetCornerDataModel.GetValue(rowEnd, colEnd);
								// Calculation errors are mapped to a displayable value before
								// painting.
								if (value != null && value is CalcError)
								{
									CalcError error = (CalcError)value;
									value = CalcValueHelper.MapError(error);
								}
								// tempRect is the inner area left after border and grid-line
								// insets; x, y, width and height keep the outer area.
								Rectangle tempRect = this.GetCellBounds(sheet, border, gridlineVer, gridlineHor, x, y, width, height);
								int absX = tempRect.X;
								int absY = tempRect.Y;
								int w = tempRect.Width;
								int h = tempRect.Height;
								// The corner's selection state is queried with -1 for both row and
								// column.
								bool selected = sheet.SelectionModel.IsSelected(-1, -1);
								if (tempStyleInfo.Renderer is ISpecialSelectionRenderer)
								{
									tempAp.ShowActive = (isCorrectHitTestMode && selected);
								}
								// The four flags record the pair's position: first row, last row,
								// first column, last column; with AllowTableCorner off, the
								// last-row and last-column flags are always true.
								tempAp.isBackColorSet = (i == 0);
								tempAp.isForeColorSet = (i == rowsPart.Count - 1 || !sheet.AllowTableCorner);
								tempAp.isFontSet = (j == 0);
								tempAp.isContainsSelectionSet = (j == columnsPart.Count - 1 || !sheet.AllowTableCorner);
								// Each skin header style is copied into the appearance only when
								// the skin defines it; otherwise the values from GetAppearance
								// remain.
								if (currentSkin.HeaderSelectedStyle != null)
								{
									tempAp.gridBackColor = currentSkin.HeaderSelectedStyle.BackColor;
									tempAp.headerForeColor = currentSkin.HeaderSelectedStyle.ForeColor;
								}
								if (currentSkin.HeaderHoverStyle != null)
								{
									tempAp.gridForeColor = currentSkin.HeaderHoverStyle.BackColor;
									tempAp.rowBackColor = currentSkin.HeaderHoverStyle.ForeColor;
								}
								if (currentSkin.HeaderContainsSelectedStyle != null)
								{
									tempAp.headerBackColor = currentSkin.HeaderContainsSelectedStyle.BackColor;
									tempAp.rowForeColor = currentSkin.HeaderContainsSelectedStyle.ForeColor;
								}
								tempAp.SelectionBackColor = sheet.SelectionBackColor;
								tempAp.SelectionForeColor = sheet.SelectionForeColor;
								// Lock colors fall back to the sheet's only when the style left
								// them empty.
								if (tempAp.LockBackColor == Color.Empty)
								{
									tempAp.LockBackColor = sheet.LockBackColor;
								}
								if (tempAp.LockForeColor == Color.Empty)
								{
									tempAp.LockForeColor = sheet.LockForeColor;
								}
								// Renderers implementing IRenderCellGridLine draw their own grid
								// lines and receive the outer rectangle at the step below.
								if (!(tempStyleInfo.Renderer is IRenderCellGridLine))
								{
									this.DrawGridLine(g, x, y, width, height, gridlineHor, gridlineVer, tempAp.BackColor, this.IsRightToLeft());
								}
								// Nothing is rendered when border insets leave no inner area.
								if (w > 0 && h > 0 && tempStyleInfo.Renderer != null)
								{
									if (selected)
									{
										// When the selection renderer handles highlighting, or the
										// style is the default value, the renderer is not told the
										// cell is selected; the selection painter later draws it
										// instead.
										if (sheet.SelectionStyle == SelectionStyles.SelectionRenderer || sheet.SelectionStyle == default(SelectionStyles))
										{
											selected = false;
										}
									}
									Rectangle tempBounds = new Rectangle(absX, absY, w, h);
									if (tempStyleInfo.Renderer is IRenderCellGridLine)
									{
										tempBounds = new Rectangle(x, y, width, height);
									}
									Point client = this.spreadControl.PointToClient(Control.MousePosition);
									if (tempStyleInfo.Renderer is ISpecialSelectionRenderer)
									{
										// For special selection renderers, hover is ORed across
										// all pairs and applied only at the last-row, last-column
										// pair, so hovering any part lights the whole corner.
										mouseOver |= (tempBounds.Contains(client) && this.IsMouseActive);
										if (tempAp.isForeColorSet && tempAp.isContainsSelectionSet)
										{
											tempAp.MouseOver = mouseOver;
										}
									}
									else
									{
										tempAp.MouseOver = (tempBounds.Contains(client) && this.IsMouseActive);
									}
									// Hover is cleared whenever isCorrectHitTestMode is false.
									tempAp.MouseOver &= isCorrectHitTestMode;
									// DPI scaling is applied to the shared appearance only when
									// ScaleDimensionX differs from ZoomFactor, and ResetFonts
									// undoes it after painting so the next pair starts unscaled.
									bool scaleFactorHasChanged = this.ScaleDimensionX != this.ZoomFactor;
									tempAp.ScaleDimensionX = this.spreadControl.ScaleFactor;
									if (scaleFactorHasChanged)
									{
										tempAp.ApplyDpiScaling();
									}
									if (sheet.AllowTableCorner)
									{
										IRenderer renderer = tempStyleInfo.Renderer;
										if (renderer != null)
										{
											// Content is drawn as disabled when the control is
											// disabled or when the sheet is protected and the
											// style is locked.
											StyleBridge.PaintCellWithSettings(renderer, sheet, PaintingLocation.Corner, rowEnd, colEnd, g, tempBounds, tempAp, value, isCorrectHitTestMode && selected, (this.spreadControl != null && !this.spreadControl.Enabled) || (sheet.Protect && tempStyleInfo.Locked), this.ScaleDimensionX, null);
										}
									}
									else if (tableCount == 1)
									{
										IRenderer renderer = tempStyleInfo.Renderer;
										if (renderer != null)
										{
											StyleBridge.PaintCellWithSettings(renderer, sheet, PaintingLocation.Corner, rowEnd, colEnd, g, tempBounds, tempAp, value, isCorrectHitTestMode && selected, (this.spreadControl != null && !this.spreadControl.Enabled) || (sheet.Protect && tempStyleInfo.Locked), this.ScaleDimensionX, null);
										}
									}
									if (scaleFactorHasChanged)
									{
										tempAp.ResetFonts();
									}
								}
								// Any exception from PaintBorder is swallowed so the note and
								// selection steps for this pair still run.
								try
								{
									// The border rectangle is widened by the collapsed-border
									// extents to match the widened clip.
									this.PaintBorder(g, x - rightBorderWidthExtent, y - bottomBorderHeightExtent, width + rightBorderWidthExtent + leftBorderWidthExtent, height + bottomBorderHeightExtent, border, this.IsRightToLeft(), tempAp.IsGrayscale, false);
								}
								catch
								{
								}
								Size noteIndicatorSize = tempStyleInfo.NoteIndicatorSize;
								Color noteIndicatorColor = tempStyleInfo.NoteIndicatorColor;
								// Note indicators are drawn only while the mouse is captured and
								// the anchor cell has a note.
								if (this.IsMouseCaptured && sheet.SheetCornerDataModel.GetNote(rowEnd, colEnd) != null)
								{
									// Size is clamped to the inner area, then scaled and rounded
									// up, e.g. size 7 with w 5 and scale 1.5 gives ceil(7.5) = 8.
									int noteIndicatorWidth = Math.Min(noteIndicatorSize.Width, w);
									int noteIndicatorHeight = Math.Min(noteIndicatorSize.Height, h);
									noteIndicatorWidth = DoubleMath.CeilToInt((float)noteIndicatorWidth * this.ScaleDimensionX);
									noteIndicatorHeight = DoubleMath.CeilToInt((float)noteIndicatorHeight * this.ScaleDimensionX);
									int[] offset = this.GetNoteIndicatorOffsets(rowPart, columnPart, spanPart, tempStyleInfo.NoteIndicatorPosition, noteIndicatorWidth, noteIndicatorHeight);
									// The enhanced renderer is chosen only when the control
									// enables it and the corner data model does not implement
									// IGroupSupport.
									bool enhanced = this.spreadControl.Features.EnhancedShapeEngine && !(sheet.SheetCornerDataModel is IGroupSupport);
									INoteIndicatorRenderer2 ni = (enhanced ? this.Enabled : this.defaultNoteRenderer) as INoteIndicatorRenderer2;
									if (ni != null)
									{
										INoteIndicatorRenderer3 indicator = ni as INoteIndicatorRenderer3;
										// Right to left places the indicator at the inner area's
										// left edge plus the offset; left to right places it
										// against the right edge.
										if (!this.IsLeftToRight())
										{
											if (indicator != null)
											{
												indicator.Paint(g, absX + offset[0], absY + offset[1], noteIndicatorWidth, noteIndicatorHeight, noteIndicatorColor, tempStyleInfo.NoteIndicatorPosition, true);
											}
											else
											{
												ni.Paint(g, absX + offset[0], absY + offset[1], noteIndicatorWidth, noteIndicatorHeight, noteIndicatorColor);
											}
										}
										else if (indicator != null)
										{
											indicator.Paint(g, absX + w - noteIndicatorWidth + offset[0], absY + offset[1], noteIndicatorWidth, noteIndicatorHeight, noteIndicatorColor, tempStyleInfo.NoteIndicatorPosition, false);
										}
										else
										{
											ni.Paint(g, absX + w - noteIndicatorWidth + offset[0], absY + offset[1], noteIndicatorWidth, noteIndicatorHeight, noteIndicatorColor);
										}
									}
									else
									{
										// When the chosen object is not an
										// INoteIndicatorRenderer2, Enabled's Paint without a color
										// draws at the right edge.
										this.Enabled.Paint(g, absX + w - noteIndicatorWidth + offset[0], absY + offset[1], noteIndicatorWidth, noteIndicatorHeight);
									}
								}
								if (sheet.AllowTableCorner)
								{
									// Selection is painted on top of content and border only in
									// SelectionRenderer or Both styles; ISelectionPainter receives
									// its corner-specific call.
									if (isCorrectHitTestMode && sheet.SelectionModel.IsSelected(-1, -1) && (sheet.SelectionStyle == SelectionStyles.SelectionRenderer || sheet.SelectionStyle == SelectionStyles.Both) && this.SelectionRenderer != null)
									{
										if (this.SelectionRenderer is ISelectionPainter)
										{
											((ISelectionPainter)this.SelectionRenderer).PaintCornerHeaderSelection(g, x, y, width, height);
										}
										else
										{
											this.SelectionRenderer.PaintSelection(g, x, y, width, height);
										}
									}
								}
								else if (tableCount == 1)
								{
									// With table corners disabled, only the first pair paints the
									// selection, over the full-corner rectangle.
									if (isCorrectHitTestMode && sheet.SelectionModel.IsSelected(-1, -1) && (sheet.SelectionStyle == SelectionStyles.SelectionRenderer || sheet.SelectionStyle == SelectionStyles.Both) && this.SelectionRenderer != null)
									{
										if (this.SelectionRenderer is ISelectionPainter)
										{
											((ISelectionPainter)this.SelectionRenderer).PaintCornerHeaderSelection(g, x, y, width, height);
										}
										else
										{
											this.SelectionRenderer.PaintSelection(g, x, y, width, height);
										}
									}
								}
								if (spanPart != null)
								{
									g.Restore(gsInterCross);
								}
							}
						}
					}
				}
			}
			else
			{
				// With no row or column layout, the whole corner rectangle is filled as gray area.
				this.PaintGrayArea(g, fullAreaReal.X, fullAreaReal.Y, fullAreaReal.Width, fullAreaReal.Height);
			}
			g.Restore(gs);
		}

		/// <summary>
		/// Builds the span rectangles on first use and returns the same list until cachedLayout is
		/// reset to null.
		/// </summary>
		private SpanList2 GetCornerRectangles()
		{
			if (this.cachedLayout == null)
			{
				this.cachedLayout = this.BuildCornerRectangles();
			}
			return this.cachedLayout;
		}

		/// <summary>
		/// Converts each corner span that meets the visible corner cells into a CellSpan in pixels,
		/// measured from the first row segment and column pane.
		/// </summary>
		private SpanList2 BuildCornerRectangles()
		{
			SheetView sheet = this.GetSheetView();
			if (sheet == null)
			{
				// With no sheet an empty list is returned, and GetCornerRectangles caches it.
				return new SpanList2();
			}
			ISheetSpanModel spanModel = sheet.SheetCornerSpanModel;
			SegmentList rowsPart = this.GetRowLayouts();
			AxisBandList columnsPart = this.GetColumnLayouts();
			SpanList2 spansPart = new SpanList2();
			// Without layouts or spans the list stays empty and every pair paints at its own
			// bounds.
			if (rowsPart.Count > 0 && columnsPart.Count > 0 && !spanModel.IsEmpty())
			{
				int startRow = rowsPart[0].Index;
				int startCol = columnsPart[0].Index;
				int endRow = rowsPart[rowsPart.Count - 1].Index;
				int endCol = columnsPart[columnsPart.Count - 1].Index;
				// The visible range runs from the first to the last layout index, e.g. rows 0 to 2
				// give a count of 3.
				IEnumerator enumerator = spanModel.GetEnumerator(startRow, startCol, endRow - startRow + 1, endCol - startCol + 1);
				while (enumerator.MoveNext())
				{
					CellRange range = (CellRange)enumerator.Current;
					if (range.Intersects(startRow, startCol, endRow - startRow + 1, endCol - startCol + 1))
					{
						int startRowOffset = 0;
						int startColOffset = 0;
						int endRowOffset = 0;
						int endColOffset = 0;
						// Horizontal offset of the span's first column from the first visible
						// column: negative by the widths of columns before it, or positive, e.g.
						// column 2 past widths 40 and 30 gives 70; at most one of the two loops
						// runs.
						for (int l2 = range.Column; l2 < startCol; l2++)
						{
							startRowOffset -= DoubleMath.CeilToInt((float)sheet.GetAxisSizeOrDefault(l2, this.spreadControl.ActiveSkin.DefaultRowHeaderColumnWidth) * this.ScaleDimensionX);
						}
						for (int l2 = startCol; l2 < range.Column; l2++)
						{
							startRowOffset += DoubleMath.CeilToInt((float)sheet.GetAxisSizeOrDefault(l2, this.spreadControl.ActiveSkin.DefaultRowHeaderColumnWidth) * this.ScaleDimensionX);
						}
						// The vertical offset is built the same way from header row heights.
						for (int l3 = range.Row; l3 < startRow; l3++)
						{
							startColOffset -= DoubleMath.CeilToInt((float)sheet.GetRowSizeOrDefault(l3, this.spreadControl.ActiveSkin.DefaultColumnHeaderRowHeight) * this.ScaleDimensionX);
						}
						for (int l3 = startRow; l3 < range.Row; l3++)
						{
							startColOffset += DoubleMath.CeilToInt((float)sheet.GetRowSizeOrDefault(l3, this.spreadControl.ActiveSkin.DefaultColumnHeaderRowHeight) * this.ScaleDimensionX);
						}
						// Span width sums its row-header column widths, stopping at
						// RowHeader.ColumnCount, each scaled and rounded up, e.g. 25 at 1.25 adds
						// 32.
						for (int l4 = range.Column; l4 < range.Column + range.ColumnCount && l4 < sheet.RowHeader.ColumnCount; l4++)
						{
							endRowOffset += DoubleMath.CeilToInt((float)sheet.GetAxisSizeOrDefault(l4, this.spreadControl.ActiveSkin.DefaultRowHeaderColumnWidth) * this.ScaleDimensionX);
						}
						// Span height sums its column-header row heights, stopping at
						// ColumnHeader.RowCount.
						for (int l5 = range.Row; l5 < range.Row + range.RowCount && l5 < sheet.ColumnHeader.RowCount; l5++)
						{
							endColOffset += DoubleMath.CeilToInt((float)sheet.GetRowSizeOrDefault(l5, this.spreadControl.ActiveSkin.DefaultColumnHeaderRowHeight) * this.ScaleDimensionX);
						}
						if (this.IsLeftToRight())
						{
							spansPart.Add(new CellSpan(range.Row, range.Column, range.RowCount, range.ColumnCount, columnsPart[0].Start + startRowOffset, rowsPart[0].Origin + startColOffset, endRowOffset, endColOffset));
						}
						else
						{
							// Right to left mirrors the rectangle from the first pane's right
							// edge, e.g. start 0, size 100, offset 20, width 30 gives x 50.
							spansPart.Add(new CellSpan(range.Row, range.Column, range.RowCount, range.ColumnCount, columnsPart[0].Start + columnsPart[0].Size - startRowOffset - endRowOffset, rowsPart[0].Origin + startColOffset, endRowOffset, endColOffset));
						}
					}
				}
			}
			return spansPart;
		}

		/// <summary>
		/// Returns the same column panes as GetColumnLayouts.
		/// </summary>
		private AxisBandList GetColumnLayoutsForCorner()
		{
			return this.GetColumnPanes();
		}

		/// <summary>
		/// Returns GetColumnSegments(true).
		/// </summary>
		private SegmentList GetRowLayoutsAll()
		{
			return this.GetColumnSegments(true);
		}

		private AxisBandList GetColumnLayouts()
		{
			return this.GetColumnPanes();
		}

		/// <summary>
		/// Row layouts used throughout the corner painting and span building.
		/// </summary>
		private SegmentList GetRowLayouts()
		{
			return this.GetRowSegments(true);
		}

		/// <summary>
		/// Returns the first cached span in range of the given row and column, building the cache
		/// on first call.
		/// </summary>
		private CellSpan GetCornerRectangleAt(int row, int col)
		{
			return this.GetCornerRectangles().FindFirstSpanInRange(row, col);
		}
	}
}
