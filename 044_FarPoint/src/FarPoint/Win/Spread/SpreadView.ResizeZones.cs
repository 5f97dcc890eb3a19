/*
 * Paints the filter-bar strip under the column headers for one column viewport, and computes the
 * hit zones and grip rectangles used to resize rows and columns. DrawFilterBar walks the
 * viewport's column bands. For each one it builds an Appearance from the filter-bar style model,
 * hands painting to the cell renderer, then draws grid lines, borders and any selection overlay,
 * and fills uncovered space gray. The resize helpers widen or shrink zones by
 * HitTestWidth/HitTestHeight around zero-size (hidden) neighbours, and size touch grippers from
 * bitmaps. GetResizeTargetIndex reads the shared activeRowIndex/activeColumnIndex fields and may
 * write them, so calling it can change the active position.
 */
using System;
using System.Drawing;

namespace FarPoint.Win.Spread
{
	public partial class SpreadView
	{
		#region SpreadView.Paint

		/// <summary>
		/// Paints the filter bar of column viewport c inside the strip starting at
		/// GetColumnHeaderBottom() plus the header height, whose height is the row header pane's
		/// ExtraHeight; it does nothing unless the sheet exists and uses AutoFilterMode.FilterBar.
		/// </summary>
		private void DrawFilterBar(System.Drawing.Graphics g, int c)
		{
			SheetView sheet = GetSheetView();
			if (sheet == null || sheet.AutoFilterMode != AutoFilterMode.FilterBar) return;
			GridLine hori = sheet.FilterBarHorizontalGridLine;
			GridLine vert = sheet.FilterBarVerticalGridLine;
			// isFilled follows right-to-left layout and is passed only to PaintBorder below.
			bool isFilled = IsRightToLeft();
			int lineExt = 0;
			int lineExtH = 0;
			int lineExtV = 0;
			int lineExtV2 = 0;
			GetGridLineSizes(sheet, vert, hori, out lineExtV, out lineExt, out lineExtH, out lineExtV2);

			int headerY = GetColumnHeaderHeight();
			GridLayout RDarea = GetRowHeaderPane(true);
			Rectangle headerArea = new Rectangle(GetColumnViewportX(c), GetColumnHeaderBottom() + headerY, GetColumnViewportWidth(c), RDarea.ExtraHeight);
			int left = 0;
			int right = 0;
			int top = 0;
			// left/right/top are how far collapsed borders spill outside a cell; they widen both
			// the repaint test and the border rectangle.
			GetCollapsedBorderSizes(lineExt, lineExtH, lineExtV2, out left, out right, out top);

			Rectangle clientRect = Rectangle.Truncate(g.ClipBounds);
			// Grows the clip so that cells whose borders spill into it are still repainted, e.g.
			// clip (100,50,40,20) with left=1, right=2, top=1 becomes (98,50,43,21).
			Rectangle interRect = new Rectangle(clientRect.X - right, clientRect.Y, clientRect.Width + left + right, clientRect.Height + top);

			if (RDarea.ExtraHeight != 0 && interRect.IntersectsWith(headerArea))
			{
				AxisBandList columnInfos = GetColumnPane(c, true);
				StyleInfo style = null;
				var appearance = new Appearance();
				// Style precedence: the view default, replaced by Off when classic style is
				// forced, replaced again by any non-Auto sheet setting; cells whose own style is
				// Auto later resolve to this value.
				FarPoint.Win.Spread.VisualStyles fpstyles = this.defaultVisualStyles;
				if (forceClassicStyle)
				{
					fpstyles = FarPoint.Win.Spread.VisualStyles.Off;
				}
				if (sheet != null && sheet.VisualStyles != FarPoint.Win.Spread.VisualStyles.Auto)
				{
					fpstyles = sheet.VisualStyles;
				}
				// The device context is released right after the capability query, because the
				// Graphics cannot be drawn on while its HDC is held.
				var spreadGrahics = g.GetHdc();
				appearance.State = (SpanKind)VisualStyle.GetDeviceCaps(spreadGrahics, 2);
				g.ReleaseHdc(spreadGrahics);

				AxisBand columnInfo;
				System.Drawing.Drawing2D.GraphicsState graphState = null;
				int x;
				int v;
				int width;
				int y;
				int x2;
				int y2;
				int width2;
				int height2;
				object filterItem;
				bool fillHandleVisible = IsFillHandleVisible();
				// State is saved before narrowing the clip to the strip so that Restore at the end
				// undoes the clip for later painting.
				graphState = g.Save();
				g.IntersectClip(headerArea);
				int count = columnInfos.Count;
				if (count > 0)
				{
					FarPoint.Win.Spread.Model.DefaultSheetStyleModel filterBarStyleModel = sheet.FilterBarInnerStyleModel;
					for (int i = 0; i < count; i++)
					{
						columnInfo = columnInfos[i];
						x = columnInfo.Index;
						v = columnInfo.Start;
						width = columnInfo.Size;
						y = headerArea.Y;
						// Zero-width (hidden) columns get no cell, grid line, border or selection
						// drawing.
						if (width != 0)
						{
							System.Drawing.Rectangle rc = new System.Drawing.Rectangle(v, y, width, headerArea.Height);
							if (interRect.IntersectsWith(rc))
							{

								// A fresh StyleInfo per column keeps one column's composite style
								// from leaking into the next.
								style = new StyleInfo();
								if (filterBarStyleModel != null)
								{
									// The style model is queried at row 0 with the model column,
									// so moved columns still get their own filter-bar style.
									int modelColumn = sheet.GetModelColumnFromViewColumn(x);
									filterBarStyleModel.GetCompositeInfo(0, modelColumn, -1, style);
								}

								IBorder border = style.Border;
								Rectangle actualRect = GetCellBounds(sheet, border, vert, hori, v, y, width, headerArea.Height);
								x2 = actualRect.X;
								y2 = actualRect.Y;
								width2 = actualRect.Width;
								height2 = actualRect.Height;
								// Prepare rectangle without grid lines if there is a custom renderer for grid lines, so it does not double paint the grid
								if (width2 > 0 && height2 > 0 && !(style.Renderer is FarPoint.Win.Spread.CellType.IRenderCellGridLine)) // Do not include grid lines because the grid lines are tied with customize cell grid
								{
									rc = new System.Drawing.Rectangle(x2, y2, width2, height2);
								}
								var pad = style.CellPadding;
								pad.Normalize();
								style.GetAppearance(appearance);
								appearance.DisplayZero = true;
								// Falls back to the control font when the style gives none, so
								// renderers always get a font.
								if (appearance.Font == null) appearance.Font = spreadControl.Font;
								appearance.DrawPrimaryButton = true;
								appearance.DrawSecondaryButton = true;
								appearance.VisualStyles = appearance.VisualStyles == Spread.VisualStyles.Auto ? fpstyles : appearance.VisualStyles;

								if (!IsLeftToRight())
								{
									appearance.RightToLeft = true;
								}
								filterItem = sheet.GetRowFilterItem(x);

								bool isSelected = sheet.SelectionModel.IsSelected(-1, x);
								appearance.SelectionBackColor = sheet.SelectionBackColor;
								appearance.SelectionForeColor = sheet.SelectionForeColor;
								appearance.SelectionFont = sheet.SelectionFont;

								// Lock colours and font come from the sheet only when the cell
								// style leaves them unset.
								if (appearance.LockBackColor == System.Drawing.Color.Empty)
									appearance.LockBackColor = sheet.LockBackColor;
								if (appearance.LockForeColor == System.Drawing.Color.Empty)
									appearance.LockForeColor = sheet.LockForeColor;
								if (appearance.LockFont == null)
									appearance.LockFont = sheet.LockFont;

								if (width2 > 0 && height2 > 0)
								{
									bool showActive = false;

									// Hover state: the cursor is hit-tested in client coordinates,
									// and the cell shows as active only if the hit is this filter
									// column, the mouse is active, row-header selecting is on and
									// the cursor lies over viewport c.
									System.Drawing.Point mousePt = spreadControl.PointToClient(System.Windows.Forms.Control.MousePosition);

									HitTestInformation hit = HitTest2(mousePt.X, mousePt.Y, true, HitTestType.FilterCellBar);
									if (hit.Type == HitTestType.FilterCellBar)
									{
										showActive = hit.FilterBarInfo.Column == x;
									}

									showActive &= IsMouseActive;

									appearance.MouseOver = showActive && IsRowHeaderSelecting && GetColumnViewportIndexAt(mousePt.X) == c;
									appearance.ShowActive = appearance.MouseOver;

									// When ScaleDimensionX differs from ZoomFactor, the appearance
									// is DPI-scaled before painting and its fonts are reset
									// afterwards; the reset must follow PaintCell.
									bool mPaintScale = !(ScaleDimensionX == ZoomFactor);

									appearance.ScaleDimensionX = spreadControl.ScaleFactor;

									if (mPaintScale)
									{
										appearance.ApplyDpiScaling();
									}

									FarPoint.Win.Spread.CellType.IRenderer renderer = style.Renderer;

									// For the filter-bar cell type, the button images from the
									// previous paint are disposed and replaced with freshly
									// fetched ones on every paint.
									if (renderer is FarPoint.Win.Spread.CellType.FilterBarCellType)
									{
										FarPoint.Win.Spread.CellType.FilterBarCellType ct = renderer as FarPoint.Win.Spread.CellType.FilterBarCellType;
										if (ct.customDropDownButtonImageActive != null)
											ct.customDropDownButtonImageActive.Dispose();
										if (ct.customDropDownButtonImage != null)
											ct.customDropDownButtonImage.Dispose();
										if (ct.customDatePickerButtonImage != null)
											ct.customDatePickerButtonImage.Dispose();
										ct.customDropDownButtonImageActive = GetImage(16);
										ct.customDropDownButtonImage = GetImage(17);
										ct.customDatePickerButtonImage = GetImage(18);
									}

									// The cell paints disabled when the control is disabled, or
									// when the sheet is protected and the style is locked.
									bool disabled = (spreadControl != null && !spreadControl.Enabled) || (sheet != null && sheet.Protect && style.Locked);

									// With the fill handle visible and the column selected,
									// SelectionRenderer style (or a zero style value) paints the
									// cell as unselected and leaves selection to the overlay
									// below; other styles pass the selected flag to the renderer.
									if (fillHandleVisible && isSelected)
									{
										if (sheet.SelectionStyle == FarPoint.Win.Spread.SelectionStyles.SelectionRenderer || sheet.SelectionStyle == 0)
										{
											if (renderer != null)
											{
												renderer.PaintCell(g, rc, appearance, filterItem, false, disabled, ScaleDimensionX);
											}
										}
										else if (renderer != null)
										{
											renderer.PaintCell(g, rc, appearance, filterItem, fillHandleVisible && isSelected, disabled, ScaleDimensionX);
										}
									}
									else if (renderer != null)
									{
										renderer.PaintCell(g, rc, appearance, filterItem, fillHandleVisible && isSelected, disabled, ScaleDimensionX);
									}

									if (mPaintScale)
									{
										appearance.ResetFonts();
									}

								}

								// Bevel grid lines use the unadjusted column rectangle and are
								// skipped when the renderer draws its own grid lines.
								if (!(style.Renderer is FarPoint.Win.Spread.CellType.IRenderCellGridLine))
								{
									DrawGridLineBevel(g, v,
										   y,
										   width,
										   headerArea.Height,
										   hori,
										   vert,
										   appearance.BackColor,
										   this.IsRightToLeft(),
										   appearance.IsGrayscale);
								}
								// The border rectangle is widened by the collapsed border sizes so
								// that shared edges overlap their neighbours.
								PaintBorder(g,
									v - left,
									y - top,
									width + left + right,
									headerArea.Height + top,
									border,
									isFilled,
									appearance.IsGrayscale,
									false);

								// The overlay uses the filter-bar-specific call when the renderer
								// implements ISelectionPainter, otherwise the generic
								// PaintSelection.
								if (fillHandleVisible && isSelected)
								{
									if (sheet.SelectionStyle == FarPoint.Win.Spread.SelectionStyles.SelectionRenderer || sheet.SelectionStyle == FarPoint.Win.Spread.SelectionStyles.Both)
									{
										if (this.SelectionRenderer != null)
										{
											if (this.SelectionRenderer is ISelectionPainter)
												((ISelectionPainter)this.SelectionRenderer).PaintFilterBarSelection(g, v, y, width, headerArea.Height);
											else
												this.SelectionRenderer.PaintSelection(g, v, y, width, headerArea.Height);
										}
									}
								}
							}
						}
					}

					// Fills the parts of the strip no band covers. In left-to-right layout, e.g.
					// strip X=0 width 300 with the last band ending at 250, gray covers 250..300;
					// in right-to-left layout the last band is the leftmost, so the sides swap.
					columnInfo = columnInfos[columnInfos.Count - 1];

					if (IsLeftToRight())
					{
						if (columnInfo.Start + columnInfo.Size < headerArea.X + headerArea.Width)
						{
							PaintGrayArea(g, columnInfo.Start + columnInfo.Size, headerArea.Y, headerArea.X + headerArea.Width - (columnInfo.Start + columnInfo.Size), headerArea.Height);
						}
						AxisBand oColumnInfo = columnInfos[0];

						if (oColumnInfo.Start > headerArea.X)
						{
							PaintGrayArea(g, headerArea.X, headerArea.Y, oColumnInfo.Start - headerArea.X, headerArea.Height);
						}
					}
					else
					{
						if (headerArea.X < columnInfo.Start)
						{
							PaintGrayArea(g, headerArea.X, headerArea.Y, columnInfo.Start - headerArea.X, headerArea.Height);
						}
						AxisBand oColumnInfo = columnInfos[0];
						if (oColumnInfo.Start + oColumnInfo.Size < headerArea.X + headerArea.Width)
						{

							PaintGrayArea(g, oColumnInfo.Start + oColumnInfo.Size, headerArea.Y, headerArea.X + headerArea.Width - (oColumnInfo.Start + oColumnInfo.Size), headerArea.Height);
						}

					}
				}
				else
				{
					// With no column bands, the whole strip is gray.
					PaintGrayArea(g, headerArea.X, headerArea.Y, headerArea.Width, headerArea.Height);
				}

				g.Restore(graphState);
			}
		}

		#endregion
		/// <summary>
		/// Single-band form: the same band serves as both ends of the range passed to the core
		/// method.
		/// </summary>
		private void AdjustColumnResizeZone(AxisBand a, ref int b, ref int c, SheetView d, ref bool e, ref int f)
		{
			AdjustColumnResizeZoneCore(a, a, ref b, ref c, d, ref e, ref f);
		}

		/// <summary>
		/// Widens a column resize zone. Under the Enhanced zero indicator, if either band has zero
		/// size, c becomes at least HitTestWidth and d at least twice that (HitTestWidth 3, c=1,
		/// d=2 gives 3 and 6). In touch mode, when the resize target lies between a.Index and
		/// b.Index, both are raised to the gripper image and f is set. Otherwise g becomes 2 when
		/// any selection range exists.
		/// </summary>
		private void AdjustColumnResizeZoneCore(AxisBand a, AxisBand b, ref int c, ref int d, SheetView e, ref bool f, ref int g)
		{
			if (ResizeZeroIndicator == FarPoint.Win.Spread.ResizeZeroIndicator.Enhanced)
			{
				if (a.Size == 0 || b.Size == 0)
				{
					c = Math.Max(HitTestWidth, c);
					d = Math.Max(2 * HitTestWidth, d);
				}
			}
			if (this.IsTouchStatus)
			{
				int sel = GetResizeTargetIndex(false, e);
				if (a.Index <= sel && b.Index >= sel)
				{
					// The bitmap is loaded at the current DPI only for its width, then disposed at
					// once.
					var imgV = FarPoint.Win.DPISupporting.DPIUtils.GetBitmap(typeof(SpreadView).Assembly, "FarPoint.Win.Spread.SpreadResources.ResizeGripperHor.png", spreadControl.CurrentDpi);
					d = Math.Max(d, imgV.Width);
					c = Math.Max(c, imgV.Width / 2);
					f = true;
					imgV.Dispose();
					imgV = null;
				}
			}
			else
			{
				// g is left unchanged when the selection is empty.
				if (e.SelectionModel.Count > 0)
				{
					foreach (FarPoint.Win.Spread.Model.CellRange cr in e.SelectionModel)
					{
						g = 2;
					}
				}
			}
		}

		private void AdjustRowResizeZone(SheetSegment a, ref int b, ref int c, SheetView d, ref bool e, ref int f)
		{
			AdjustRowResizeZoneCore(a, a, ref b, ref c, d, ref e, ref f);
		}

		/// <summary>
		/// Row counterpart of the column core: it uses HitTestHeight and the vertical gripper's
		/// height, with the same rules for zero-size segments, touch targets and selection.
		/// </summary>
		private void AdjustRowResizeZoneCore(SheetSegment a, SheetSegment b, ref int c, ref int d, SheetView e, ref bool f, ref int g)
		{
			if (ResizeZeroIndicator == FarPoint.Win.Spread.ResizeZeroIndicator.Enhanced)
			{
				if (a.Size == 0 || b.Size == 0)
				{
					c = Math.Max(HitTestHeight, c);
					d = Math.Max(2 * HitTestHeight, d);
				}
			}
			if (this.IsTouchStatus)
			{
				int sel = GetResizeTargetIndex(true, e);
				if (a.Index <= sel && b.Index >= sel)
				{
					var imgV = FarPoint.Win.DPISupporting.DPIUtils.GetBitmap(typeof(SpreadView).Assembly, "FarPoint.Win.Spread.SpreadResources.ResizeGripperVer.png", spreadControl.CurrentDpi);
					d = Math.Max(d, imgV.Height);
					c = Math.Max(c, imgV.Height / 2);
					f = true;
					imgV.Dispose();
					imgV = null;
				}
			}
			else
			{
				if (e.SelectionModel.Count > 0)
				{
					foreach (FarPoint.Win.Spread.Model.CellRange cr in e.SelectionModel)
					{
						g = 2;
					}
				}
			}
		}


		/// <summary>
		/// Returns the row index (a true) or column index (a false) that touch resizing targets, or
		/// -1 when there is none. When it falls back to the last selection range that spans whole
		/// rows (Column == -1) or whole columns (Row == -1), it also stores that range's end in
		/// activeRowIndex or activeColumnIndex.
		/// </summary>
		private int GetResizeTargetIndex(bool a, SheetView b)
		{
			int cnt = b.SelectionModel.Count;
			if (a)
			{
				// When edit overflow is on or the active column is valid, the active row is used
				// as is, with -1 when it is past RowCount.
				if (EffectiveAllowEditOverflow || (activeColumnIndex > -1 && activeColumnIndex < b.ColumnCount))
				{
					return activeRowIndex >= b.RowCount ? -1 : activeRowIndex;
				}
				else if (cnt == 0 && OperationMode == OperationMode.RowMode && editorControl == null && filterBarControl == null)
				{
					return b.ActiveRowIndex;
				}

				// Otherwise a valid active row wins; failing that, the last full-row range gives
				// its end row, e.g. Row 4 with RowCount 3 gives 6.
				return activeRowIndex > -1 && activeRowIndex < b.RowCount
					? activeRowIndex
					: cnt > 0 && b.SelectionModel[cnt - 1].Column == -1
					? activeRowIndex = b.SelectionModel[cnt - 1].Row + (b.SelectionModel[cnt - 1].RowCount) - 1
					: -1;
			}
			else
			{
				// In edit overflow, in any of the four listed selection modes, or with a valid
				// active row, the active column is used (-1 if past ColumnCount); otherwise a
				// valid active column, then the end column of the last full-column range, then -1.
				return EffectiveAllowEditOverflow || OperationMode == OperationMode.RowMode || OperationMode == OperationMode.SingleSelect || OperationMode == OperationMode.MultiSelect || OperationMode == OperationMode.ExtendedSelect || (activeRowIndex > -1 && activeRowIndex < b.RowCount)
					? activeColumnIndex >= b.ColumnCount
					? -1
					: activeColumnIndex
					: activeColumnIndex > -1 && activeColumnIndex < b.ColumnCount
					? activeColumnIndex
					: cnt > 0 && b.SelectionModel[cnt - 1].Row == -1
					? activeColumnIndex = b.SelectionModel[cnt - 1].Column + b.SelectionModel[cnt - 1].ColumnCount - 1
					: -1;
			}
		}

		/// <summary>
		/// Gives the row (b true) or column index to resize by touch at mouseX, or -1. It works
		/// only in touch status with no active windowless object, and the index must also be
		/// sizeable on the sheet.
		/// </summary>
		private int GetTouchResizeIndex(SheetView a, int mouseX, bool b)
		{
			if (spreadControl == null || spreadControl.ActiveWindowlessObject == null)
			{
				if (IsTouchStatus)
				{
					int sel = -1;
					// The target is computed only in edit overflow, in the frozen-trailing
					// MultiSelect case, or when mouseX is a touch resize target; otherwise sel
					// stays -1.
					if (EffectiveAllowEditOverflow || IsFrozenTrailingSelection(mouseX, b) || IsTouchResizeTarget(mouseX, b))
					{
						sel = GetResizeTargetIndex(b, a);
						// With edit overflow, the position must match the cached span start (rows)
						// or cached column offset (columns) exactly, or nothing is resizable.
						if (sel > -1 && EffectiveAllowEditOverflow)
						{
							if (b)
							{
								if (mouseX != cachedSpanStart)
								{
									return -1;
								}
							}
							else if (mouseX != cachedColumnOffset)
							{
								return -1;
							}
						}
					}
					return sel < 0 || !(b ? a.GetRowSizeable(sel) : a.GetColumnSizeable(sel)) ? -1 : sel;
				}
			}
			return -1;
		}

		/// <summary>
		/// True only for rows in MultiSelect mode, when func is -1, or when the sheet has frozen
		/// trailing rows starting within RowCount and func equals the row header pane's
		/// ColumnCount.
		/// </summary>
		private bool IsFrozenTrailingSelection(int func, bool b)
		{
			if (b && OperationMode == OperationMode.MultiSelect)
			{
				SheetView activeSheet = GetSheetView();
				if (func == -1 || (activeSheet != null && activeSheet.FrozenTrailingRowCount > 0 && activeSheet.FirstFrozenTrailingRowIndex < activeSheet.RowCount && func == GetRowHeaderPane(true).ColumnCount))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// For rows (v true): true when no row pane is active and b is 0 or ColumnCount, or when
		/// the last pane (ColumnCount-1) is active and b equals ColumnCount; otherwise b must equal
		/// the active pane. E.g. ColumnCount 3, active pane 2, b 3 gives true. Columns use RowCount
		/// and the active column pane in the same way.
		/// </summary>
		private bool IsTouchResizeTarget(int b, bool v)
		{
			GridLayout layout = GetRowHeaderPane(true);
			return v
				? GetActiveRowPane() != -1 || b != 0 && b != layout.ColumnCount
				? GetActiveRowPane() != layout.ColumnCount - 1 || b != layout.ColumnCount
				? b == GetActiveRowPane()
				: true
				: true
				: GetActiveColumnPane() != -1 || b != 0 && b != layout.RowCount
				? GetActiveColumnPane() != layout.RowCount - 1 || b != layout.RowCount
				? b == GetActiveColumnPane()
				: true
				: true;
		}

		/// <summary>
		/// Builds a row grip rectangle, starting from the band's Start/End and the segment's
		/// Origin/BodyEnd; returns false only in header mode for a row inside the span colRHInfo.
		/// </summary>
		private bool TryGetRowGripBounds(bool headerInfo, int oldCount, CellSpan colRHInfo, SheetSegment rowInfo, AxisBand info, ref int x1, ref int y1, ref int width, ref int height, ref bool sizeChanged, int count, SegmentList norInfos, bool shiftStart, out GrapeCity.Drawing.Rect rectangle)
		{
			rectangle = new GrapeCity.Drawing.Rect(info.Start, rowInfo.Origin, info.End, rowInfo.BodyEnd);
			if (headerInfo)
			{
				// A row strictly inside the span, not its first or last row, gets no grip, unless
				// every earlier entry in the span is hidden and this row acts as the span's first
				// visible row.
				bool insideSpan = colRHInfo.Row < rowInfo.Index && rowInfo.Index < colRHInfo.Row + colRHInfo.RowCount - 1;
				if (insideSpan)
				{
					int i = oldCount - 1;
					for (; i > -1 && (norInfos[i].Index >= colRHInfo.Row && norInfos[i].Size == 0); i--) { }
					insideSpan = i > -1 && colRHInfo.Row <= norInfos[i].Index;
				}
				if (insideSpan)
				{
					return false;
				}
				// The header grip is centred on the row's top edge: Origin 100 with HitTestHeight
				// 3 gives y1 97 and height 6, or height 3 for the last entry.
				x1 = y1 = rowInfo.Origin - this.HitTestHeight;
				if (oldCount < count - 1)
				{
					width = height = 2 * this.HitTestHeight;
				}
				else
				{
					width = height = this.HitTestHeight;
				}
				sizeChanged = false;

				rectangle = new GrapeCity.Drawing.Rect(info.Start, y1, info.End, y1 + height);
			}
			else
			{
				int y = rowInfo.Origin;
				int height2 = rowInfo.Size;
				int i = oldCount;
				if (oldCount > 0)
				{
					// Walks down while entries stay in the span and ends with i at the earliest
					// visible entry of the span at or below oldCount.
					for (int j = i; j >= 0 && norInfos[j].Index >= colRHInfo.Row; j--)
					{
						if (norInfos[j].Size != 0)
						{
							i = j;
						}
					}
				}
				// A hidden entry before that visible one shrinks the zone and moves its start by
				// HitTestHeight; with shiftStart, this row's own rectangle moves down too.
				if (i > 0 ? norInfos[i - 1].Size == 0 : false)
				{
					width = height = height - this.HitTestHeight;
					x1 = y1 = y1 + this.HitTestHeight;
					if (shiftStart && i == oldCount)
					{
						y += this.HitTestHeight;
						height2 -= this.HitTestHeight;
					}
				}
				int span = 1;
				bool isHidden = false;
				int lastVisible = oldCount;
				// lastVisible becomes the last nonzero entry in the span up to LastRow.
				for (int index = lastVisible; index < count && norInfos[index].Index <= colRHInfo.LastRow; index++)
				{
					if (norInfos[index].Size != 0)
					{
						lastVisible = index;
					}
				}
				// span ends as the count of hidden entries after lastVisible, or one more when
				// they run to the end of the list; it is 0 when the next entry is visible or none
				// exists.
				while (lastVisible + span < count && (isHidden = norInfos[lastVisible + span].Size == 0))
				{
					span++;
				}
				if (!isHidden)
				{
					span--;
				}
				int lastIndex = norInfos[lastVisible].Index + span;
				// Hidden entries that reach the span's last row shrink the zone at the far end,
				// and this row's height too if it is the last visible one.
				if (span > 0 && lastIndex >= colRHInfo.Row + colRHInfo.RowCount - 1)
				{
					width = height = height - this.HitTestHeight;
					if (lastVisible == oldCount)
					{
						height2 -= this.HitTestHeight;
					}
				}
				rectangle = new GrapeCity.Drawing.Rect(info.Start, y, info.End, y + height2);
			}
			return true;
		}

		/// <summary>
		/// Column counterpart of TryGetRowGripBounds using HitTestWidth. isSFBehav swaps which side
		/// moves: a hidden entry before only shrinks, and hidden entries after both shrink and
		/// shift the start.
		/// </summary>
		private bool TryGetColumnGripBounds(bool headerInfo, int oldCount, CellSpan rowRHInfo, AxisBand colInfo, SheetSegment info, ref int x1, ref int y1, ref int width, ref int height, ref bool sizeChanged, int count, AxisBandList norInfos, bool isSFBehav, bool shiftStart, out GrapeCity.Drawing.Rect rectangle)
		{
			rectangle = new GrapeCity.Drawing.Rect(colInfo.Start, info.Origin, colInfo.End, info.BodyEnd);
			if (headerInfo)
			{
				bool insideSpan = rowRHInfo.Column < colInfo.Index && colInfo.Index < rowRHInfo.Column + rowRHInfo.ColumnCount - 1;
				if (insideSpan)
				{
					int i = oldCount - 1;
					for (; i > -1 && (norInfos[i].Index >= rowRHInfo.Column && norInfos[i].Size == 0); i--) { }
					insideSpan = i > -1 && rowRHInfo.Column <= norInfos[i].Index;
				}
				if (insideSpan)
				{
					return false;
				}
				// The header grip straddles the column's left edge: Start 200 with HitTestWidth 3
				// gives x 197 and width 6, or width 3 for the last entry.
				x1 = y1 = colInfo.Start - this.HitTestWidth;
				if (oldCount < count - 1)
				{
					width = (height = 2 * this.HitTestWidth);
				}
				else
				{
					width = (height = this.HitTestWidth);
				}
				sizeChanged = false;

				rectangle = new GrapeCity.Drawing.Rect(y1, info.Origin, y1 + width, info.BodyEnd);
			}
			else
			{
				int x = colInfo.Start;
				int width2 = colInfo.Size;
				int i = oldCount;
				if (oldCount > 0)
				{
					for (int j = i; j >= 0 && norInfos[j].Index >= rowRHInfo.Column; j--)
					{
						if (norInfos[j].Size != 0)
						{
							i = j;
						}
					}
				}
				if (i > 0 ? norInfos[i - 1].Size == 0 : false)
				{
					if (isSFBehav)
					{
						width = (height = height - this.HitTestWidth);
						if (i == oldCount)
						{
							width2 -= this.HitTestWidth;
						}
					}
					else
					{
						width = (height = height - this.HitTestWidth);
						x1 = (y1 = y1 + this.HitTestWidth);
						if (shiftStart && i == oldCount)
						{
							x += this.HitTestWidth;
							width2 -= this.HitTestWidth;
						}
					}
				}
				int span = 1;
				bool isHidden = false;
				int lastVisible = oldCount;
				for (int index = lastVisible; index < count && norInfos[index].Index <= rowRHInfo.LastColumn; index++)
				{
					if (norInfos[index].Size != 0)
					{
						lastVisible = index;
					}
				}
				while (lastVisible + span < count && (isHidden = norInfos[lastVisible + span].Size == 0))
				{
					span++;
				}
				if (!isHidden)
				{
					span--;
				}
				int lastIndex = norInfos[lastVisible].Index + span;
				if (span > 0 && lastIndex >= rowRHInfo.Column + rowRHInfo.ColumnCount - 1)
				{
					if (isSFBehav)
					{
						width = (height = height - this.HitTestWidth);
						x1 = (y1 = y1 + this.HitTestWidth);
						if (lastVisible == oldCount)
						{
							x += this.HitTestWidth;
							width2 -= this.HitTestWidth;
						}
					}
					else
					{
						width = (height = height - this.HitTestWidth);
						if (lastVisible == oldCount)
						{
							width2 -= this.HitTestWidth;
						}
					}
				}
				rectangle = new GrapeCity.Drawing.Rect(x, info.Origin, x + width2, info.BodyEnd);
			}
			return true;
		}

		/// <summary>
		/// Adjusts a row's resize zone. In header mode, top moves up by HitTestHeight and the zone
		/// grows by twice that (once for the last entry). Otherwise a positive zone shrinks by
		/// HitTestHeight at each hidden neighbour, and a hidden previous neighbour also moves top
		/// down: top 50, size 6 and HitTestHeight 3 give 53 and 3.
		/// </summary>
		private void AdjustRowGripBounds(bool headerInfo, int i1, int hitIndex, int count, SegmentList norInfos, ref int top, ref int resizeWidth)
		{
			if (headerInfo)
			{
				top -= this.HitTestHeight;
				if (i1 < count - 1)
				{
					resizeWidth += 2 * this.HitTestHeight;
					return;
				}
				resizeWidth += this.HitTestHeight;
				return;
			}
			else if (resizeWidth > 0)
			{
				bool previousHidden = false;
				// For the first entry in the list, the previous row is looked up on the sheet,
				// skipping pinned rows if any, but only with enhanced border collapse and not for
				// the first stuck frozen-trailing row.
				if (i1 == 0)
				{
					if (this.spreadControl.UsesEnhancedBorderCollapse())
					{
						SheetView activeSheet = this.GetSheetView();
						if (!(activeSheet.StickFrozenRowsToEdge() && hitIndex == Math.Max(0, activeSheet.RowCount - activeSheet.FrozenTrailingRowCount)))
						{
							int i2 = this.IsPinnedRowAvailable() ? this.PreviousIndexSkippingPinned(hitIndex, activeSheet.FrozenRowCount, this.GetRowHeaderPane(true).columnOrder) : hitIndex - 1;
							if (i2 >= 0 && activeSheet.GetRowHeight(i2) == 0)
							{
								previousHidden = true;
							}
						}
					}
				}
				else
				{
					previousHidden = norInfos[i1 - 1].Size == 0;
				}
				if (previousHidden)
				{
					resizeWidth -= this.HitTestHeight;
					top += this.HitTestHeight;
				}
				if (i1 < count - 1 && norInfos[i1 + 1].Size == 0)
				{
					resizeWidth -= this.HitTestHeight;
				}
			}
		}

		/// <summary>
		/// Column counterpart of AdjustRowGripBounds. isSFBehav moves left for a hidden next column
		/// instead of a hidden previous one.
		/// </summary>
		private void AdjustColumnGripBounds(bool headerInfo, int i2, int hitIndex, int count, AxisBandList norInfos, ref int left, ref int resizeHeight, bool isSFBehav)
		{
			if (headerInfo)
			{
				left -= this.HitTestWidth;
				if (i2 < count - 1)
				{
					resizeHeight += 2 * this.HitTestWidth;
					return;
				}
				resizeHeight += this.HitTestWidth;
				return;
			}
			else
			{
				if (resizeHeight > 0)
				{
					bool previousHidden = false;
					if (i2 == 0)
					{
						if (this.spreadControl.UsesEnhancedBorderCollapse())
						{
							SheetView activeSheet = this.GetSheetView();
							if (!(activeSheet.StickFrozenColumnsToEdge() && hitIndex == Math.Max(0, activeSheet.ColumnCount - activeSheet.FrozenTrailingColumnCount)))
							{
								int i3 = this.IsPinnedColumnAvailable() ? this.PreviousIndexSkippingPinned(hitIndex, activeSheet.FrozenColumnCount, this.GetRowHeaderPane(true).rowOrder) : hitIndex - 1;
								if (i3 >= 0 && activeSheet.GetColumnWidth(i3) == 0)
								{
									previousHidden = true;
								}
							}
						}
					}
					else
					{
						previousHidden = norInfos[i2 - 1].Size == 0;
					}
					if (previousHidden)
					{
						if (isSFBehav)
						{
							resizeHeight -= this.HitTestWidth;
						}
						else
						{
							resizeHeight -= this.HitTestWidth;
							left += this.HitTestWidth;
						}
					}
					if (i2 < count - 1 && norInfos[i2 + 1].Size == 0)
					{
						if (isSFBehav)
						{
							resizeHeight -= this.HitTestWidth;
							left += this.HitTestWidth;
						}
						else
						{
							resizeHeight -= this.HitTestWidth;
						}
					}
				}
				return;
			}
		}

		/// <summary>
		/// Returns true when the grip should be skipped: layout is set and isResized is false, or
		/// the rectangle has zero height. A hidden row sets isResized when the next entry is
		/// visible or it is the last entry; this method never clears the flag.
		/// </summary>
		private bool ShouldSkipRowGrip(SheetSegment rowInfo, bool layout, int rowCount, SegmentList norInfos, int i1, ref bool isResized, System.Drawing.Rectangle rectangle)
		{
			if (rowInfo.Size == 0)
			{
				if (i1 < rowCount - 1)
				{
					if (norInfos[i1 + 1].Size > 0)
					{
						isResized = true;
					}
				}
				else if (i1 == rowCount - 1)
				{
					isResized = true;
				}
			}
			return layout && !isResized || rectangle.Height == 0;
		}

		/// <summary>
		/// Column counterpart of ShouldSkipRowGrip; it tests the rectangle's width instead of its
		/// height.
		/// </summary>
		private bool ShouldSkipColumnGrip(AxisBand columnInfo, bool layout, int columnCount, AxisBandList norInfos, int i2, ref bool isResized, System.Drawing.Rectangle rectangle)
		{
			if (columnInfo.Size == 0)
			{
				if (i2 < columnCount - 1)
				{
					if (norInfos[i2 + 1].Size > 0)
					{
						isResized = true;
					}
				}
				else if (i2 == columnCount - 1)
				{
					isResized = true;
				}
			}
			return layout && !isResized || rectangle.Width == 0;
		}
	}
}
