/*
 * Reads and changes the scroll position of a sheet's viewports (panes): top row, left column and
 * the pixel offsets inside them, kept per pane in a SpreadViewportInfo. Pane index -1 stands for
 * the frozen pane, which is why per-pane band lists are indexed with index + 1. Getters check the
 * sheet and pane index and return -1 when the sheet lacks visibility data, or 0 for a pane outside
 * the range. ScrollViewportColumnInternal is the main horizontal path: it clamps the target column
 * and offset, ends editing, stores the position, then moves screen pixels with ScrollWindow or
 * invalidates, and syncs scroll bars and the drawing container. Helper searches skip zero-size or
 * pinned columns and rows.
 */
namespace FarPoint.Win.Spread
{
	using System;
	using System.Drawing;
	using System.Drawing.Design;
	using System.Drawing.Text;
	using System.ComponentModel.Design;
	using System.ComponentModel.Design.Serialization;
	using System.Runtime.Serialization;
	using System.Windows.Forms;

	using FarPoint.Win.Spread.CellType;
	using FarPoint.Win.Spread.Model;
	using GrapeCity.CalcEngine;

	public partial class SpreadView : ISerializable, IDisposable, IFormulaContext
	{
	    /// <summary>
	    /// Sets the left column of one column pane on any sheet. The active sheet goes to the
	    /// three-argument overload. Any other sheet has the value written straight into its
	    /// viewport info, so nothing is repainted. A sheet index outside 0..Sheets.Count-1 throws,
	    /// and a sheet without column visibility data is left unchanged.
	    /// </summary>
	    public void SetViewportLeftColumn(int sheetIndex, int columnViewportIndex, int value)
		{
			if (sheetIndex < 0 || sheetIndex >= Sheets.Count)
			{
				// The message is the resource text followed by the highest valid index, so with 3
				// sheets it ends in 2.
				throw new ArgumentOutOfRangeException("sheetIndex", sheetIndex, SpreadResources.Strings.GetString("RalraNo.InvalidIndex8") + (Sheets.Count - 1));
			}
			SheetView sheetView = this.sheetViews[sheetIndex];
			if (!sheetView.IsColumnVisibleAvailable)
			{
				return;
			}
			if (sheetView == GetSheetView())
			{
				this.SetViewportLeftColumn(columnViewportIndex, value, false);
				return;
			}
			SpreadViewportInfo viewportInfo = this.GetViewportInfo(sheetView);
			// This direct path accepts only panes 0..ColumnPaneCount-1, so the frozen pane -1
			// throws here.
			if (columnViewportIndex < 0 || columnViewportIndex >= viewportInfo.ColumnPaneCount)
			{
				throw new ArgumentOutOfRangeException("columnViewportIndex", columnViewportIndex, SpreadResources.Strings.GetString("RalraNo.InvalidIndex8") + (viewportInfo.ColumnPaneCount - 1));
			}
			// Never stores a column inside the frozen area. With FrozenColumnCount 2 a value of 0
			// is stored as 2. The virtual X update must follow so derived horizontal positions
			// match the new column.
			viewportInfo.LeftColumn[columnViewportIndex] = Math.Max(sheetView.FrozenColumnCount, value);
			viewportInfo.UpdatedViewportVirtualX(sheetView);
		}

		/// <summary>
		/// Gives -1 when there is no sheet, or when it has neither a default style nor row
		/// visibility data. Panes -1..RowPaneCount-1 return the stored pixel offset and any other
		/// index returns 0.
		/// </summary>
		public int GetViewportTopOffset(int rowViewportIndex)
		{
			SheetView sheetView = this.GetSheetView();
			if (sheetView == null || (!sheetView.HasDefaultStyle && !sheetView.IsRowVisibleAvailable))
			{
				return -1;
			}
			SpreadViewportInfo spreadViewportInfo = this.GetActiveViewportInfo();
			if (-1 <= rowViewportIndex && rowViewportIndex < spreadViewportInfo.RowPaneCount)
			{
				return spreadViewportInfo.GetTopOffset(rowViewportIndex);
			}
			return 0;
		}

		/// <summary>
		/// Writes the pixel offset only for scrollable panes 0..RowPaneCount-1. A sheet with zero
		/// rows is allowed through even without row visibility data. SelectActiveRowOrColumn(true)
		/// runs even when the index is out of range.
		/// </summary>
		internal void SetViewportTopOffset(int rowViewportIndex, int value)
		{
			SheetView     sheet = GetSheetView();
			if (sheet == null || (!sheet.IsRowVisibleAvailable && sheet.RowCount > 0))
			{
				return;
			}
			SpreadViewportInfo     viewportInfo = GetActiveViewportInfo();
			if (0 <= rowViewportIndex && rowViewportIndex < viewportInfo.RowPaneCount)
			{
				viewportInfo.TopOffset[rowViewportIndex] = value;
				viewportInfo.UpdatedViewportVirtualY(sheet);
			}
			SelectActiveRowOrColumn(true);
		}

		/// <summary>
		/// Column counterpart of SetViewportTopOffset. ScrollViewportColumnInternal calls it to
		/// store the new offset, so it also reselects the active column.
		/// </summary>
		internal void SetViewportLeftOffset(int columnViewportIndex, int value)
		{
			SheetView     sheet = GetSheetView();
			if (sheet == null || (!sheet.IsColumnVisibleAvailable && sheet.ColumnCount > 0))
			{
				return;
			}
			SpreadViewportInfo     viewportInfo = GetActiveViewportInfo();
			if (0 <= columnViewportIndex && columnViewportIndex < viewportInfo.ColumnPaneCount)
			{
				viewportInfo.LeftOffset[columnViewportIndex] = value;
				viewportInfo.UpdatedViewportVirtualX(sheet);
			}
			SelectActiveRowOrColumn(false);
		}

		/// <summary>
		/// Scrolls one column pane to a left column plus a pixel offset inside it. When
		/// IsSheetViewMissing() is false, only the position and scroll state are stored. When it is
		/// true, editing is also ended and the screen is updated. The force flag makes it proceed
		/// even when column and offset are unchanged. keepFilterBarEditing and keepCellEditing
		/// leave active editors open.
		/// </summary>
		private void ScrollViewportColumnInternal(int columnViewportIndex, int value, int offset, bool keepFilterBarEditing, bool keepCellEditing, bool force, bool includeFrozenViewport = false)
		{
			if (spreadControl != null)
			{
				if (spreadControl.toolStripDropDown != null)
				{
					// Any open drop-down on the control is closed before the view moves.
					spreadControl.toolStripDropDown.Close();
				}
			}
			SplitBoxLocation = Point.Empty;
			SheetView sheet = GetSheetView();
			if (sheet == null)
			{
				return;
			}
			// The frozen pane -1 may be scrolled only when includeFrozenViewport is set; lower
			// indices always return.
			if (columnViewportIndex < (includeFrozenViewport ? -1 : 0))
			{
				return;
			}
			SpreadViewportInfo viewportInfo = GetActiveViewportInfo();
			if (columnViewportIndex >= viewportInfo.ColumnPaneCount)
			{
				return;
			}
			bool isGridSheet = ((GrapeCity.Spreadsheet.ISheet) sheet.Worksheet).Type == GrapeCity.Spreadsheet.WorksheetType.Grid;
			int oldLeftColumn = viewportInfo.GetLeftColumn(columnViewportIndex);
			// A non-grid sheet without column visibility data is left alone unless its stored left
			// column lies past ColumnCount.
			if (!isGridSheet && !sheet.IsColumnVisibleAvailable && oldLeftColumn <= sheet.ColumnCount)
			{
				return;
			}
			// updateDisplay gates every repaint and editing side effect below; when it is false
			// only positions are computed and stored.
			bool updateDisplay = IsSheetViewMissing();
			if (updateDisplay)
			{
				RefreshSelectionPreview(sheet, false, false);
				ClearActiveEditState();
				if (ActiveNoteRenderer != null)
				{
					if (ActiveNoteRenderer.p_c)
					{
						ActiveNoteRenderer.m_b();
					}
				}
			}
			// indexScroll chooses whole-column scrolling, used with horizontal child relations or
			// a default style. Otherwise the pixel path through contentHorizonLayoutEngine handles
			// the offset.
			bool indexScroll = HasHorizontalChildRelations() || sheet.HasDefaultStyle;
			bool changed = force || !(oldLeftColumn == value);
			// The offset counts as a change only on this pane condition; the same test later
			// decides whether the offset is stored.
			if (columnViewportIndex == activeRowPaneIndex || !indexScroll || sheet.HasDefaultStyle)
			{
				changed |= !(offset == GetViewportLeftOffset(columnViewportIndex));
			}
			if (changed)
			{
				if (collectDirtyRects)
				{
					// Pending dirty rectangles are painted before the view moves so they are drawn
					// at the old position.
					FlushPendingRepaint(true);
				}
				SpreadView rootActiveView = GetRootWorkbook().activeSpreadView;
				int newLeftColumn;
				// When HasSheetView() is true no frozen limit is applied (0).
				int frozenColumns = HasSheetView() ? 0 : sheet.FrozenColumnCount;
				if (frozenEdgeMode == SpreadView.DragEdge.Top)
				{
					// Example: frozenColumns 1, value 50, scroll limit 40, ColumnCount 100 gives
					// 40. The second clamp keeps it within 0..99. A suspended layout skips the
					// upper limit.
					newLeftColumn = LayoutSuspended ? Math.Max(frozenColumns, value) : Math.Max(frozenColumns, Math.Min(value, GetHorizontalScrollColumn(columnViewportIndex, true)));
					newLeftColumn = Math.Max(0, Math.Min(sheet.ColumnCount - 1, newLeftColumn));
				}
				else if (indexScroll)
				{
					if (columnViewportIndex >= 0)
					{
						int maxColumn;
						if (horizontalScrollBars != null)
						{
							// Maximum - LargeChange + 1 is the highest Value the bar can reach.
							// With Maximum 99 and LargeChange 10 that is 90. A larger request uses
							// GetHorizontalScrollColumn unless ScrollBarShowMax is set.
							maxColumn = horizontalScrollBars[columnViewportIndex].Maximum - horizontalScrollBars[columnViewportIndex].LargeChange + 1;
							if (value > maxColumn && !ScrollBarShowMax)
							{
								maxColumn = GetHorizontalScrollColumn(columnViewportIndex, true);
							}
						}
						else
						{
							maxColumn = GetHorizontalScrollColumn(columnViewportIndex, true);
						}
						newLeftColumn = LayoutSuspended ? Math.Max(frozenColumns, value) : Math.Max(frozenColumns, Math.Min(value, maxColumn));
					}
					else
					{
						// The frozen pane may show at most up to the last frozen column.
						newLeftColumn = Math.Min(value, frozenColumns - 1);
					}
				}
				else if (LayoutSuspended)
				{
					newLeftColumn = Math.Max(frozenColumns, value);
				}
				else
				{
					// A target inside the frozen area drops the offset. Scrollable panes snap to
					// the first unfrozen column, while the frozen pane keeps the requested column.
					if (value < frozenColumns)
					{
						offset = 0;
						if (columnViewportIndex >= 0)
						{
							newLeftColumn = frozenColumns;
						}
						else
						{
							newLeftColumn = value;
						}
					}
					else
					{
						// A negative offset becomes 0. The column's left edge plus the offset
						// gives a pixel position, capped by GetHorizontalScrollColumn and kept
						// right of the frozen boundary. GetIndexAndOffset then turns it back into
						// a column and the remainder inside it.
						offset = Math.Max(offset, 0);
						newLeftColumn = Math.Max(0, Math.Min(sheet.ColumnCount - 1, value));
						int position = Math.Min(contentHorizonLayoutEngine.GetItemBounds(newLeftColumn).Left + offset, GetHorizontalScrollColumn(columnViewportIndex, true));
						int cellOffset;
						if (frozenColumns > 0)
						{
							int frozenLeft = contentHorizonLayoutEngine.GetItemBounds(frozenColumns).Left;
							position = Math.Max(frozenLeft, position);
						}
						newLeftColumn = contentHorizonLayoutEngine.GetIndexAndOffset(position, out cellOffset);
						// If no offset was asked and the snapped column at that position is the
						// requested one, the requested column is kept.
						if (cellOffset != value && offset == 0 && contentHorizonLayoutEngine.GetIndexAtSnapped(position, false) == value)
						{
							newLeftColumn = value;
						}
						// Moving forward takes the remainder from the layout engine. Otherwise the
						// offset is limited to newLeftColumn.
						offset = value >= newLeftColumn ? cellOffset : Math.Min(offset, newLeftColumn);
					}
					value = newLeftColumn;
				}
				if (updateDisplay)
				{
					if (spreadControl._shapeRenderer.p_i)
					{
						spreadControl._shapeRenderer.m_bi(this, false);
					}
					else if (spreadControl._shapeRenderer.p_j)
					{
						spreadControl._shapeRenderer.m_bh();
					}
					// Editing is ended only when the column or offset really moves. A filter bar
					// edit that refuses to stop, here or on the root active view, abandons the
					// scroll.
					if (oldLeftColumn != newLeftColumn || viewportInfo.GetLeftOffset(columnViewportIndex) != offset)
					{
						if (!keepFilterBarEditing)
						{
							if (FilterBarEditMode)
							{
								if (!StopFilterBarEditing())
								{
									return;
								}
							}
							if (rootActiveView != this && rootActiveView != null && rootActiveView.FilterBarEditMode)
							{
								if (!rootActiveView.StopFilterBarEditing())
								{
									return;
								}
							}
						}
					}
					// Without a formula text box and with edit overflow off, the root view's cell
					// edit must end unless keepCellEditing is set. If it cannot end, the scroll
					// stops.
					if (formulaTextBox == null && !EffectiveAllowEditOverflow && rootActiveView != null)
					{
						if (!keepCellEditing && !rootActiveView.StopCellEditing())
						{
							return;
						}
					}
					if (spreadControl != null && spreadControl != null && spreadControl.ActiveChildControl != null && spreadControl.ActiveSheet != null && spreadControl.ActiveSheet.ControlContainer != null)
					{
						spreadControl.ActiveSheet.ControlContainer.DeactivateChild(null);
					}
					// The left column is read again after the editing calls above. A jump of more
					// than one column clears child-control pane states and calls the shapes
					// container.
					oldLeftColumn = viewportInfo.GetLeftColumn(columnViewportIndex);
					FarPoint.Win.Spread.DrawingSpace.SpreadChildControlContainer childContainer = sheet.ControlContainer;
					if (childContainer != null && Math.Abs(value - oldLeftColumn) > 1)
					{
						childContainer.ClearPaneStates();
					}
					FarPoint.Win.Spread.DrawingSpace.SpreadShapesContainer shapesContainer = sheet.DrawingContainer;
					if (shapesContainer != null && Math.Abs(value - oldLeftColumn) > 1)
					{
						shapesContainer.m_cl();
					}
					// With a validation note shown, the cell range computed from its rectangle is
					// invalidated.
					if (sheet.validationNote != null && sheet.validationNote.k != null)
					{
						if (Math.Abs(value - (sheet.ActiveRowIndex - oldLeftColumn)) > -1 || (sheet.ValidationsInternal != null && sheet.ValidationsInternal.p_a))
						{
							FarPoint.Win.Spread.Model.CellRange noteRange = sheet.validationNote.m_d(sheet.validationNote.Rectangle, true);
							if (noteRange != null)
							{
								InvalidateCells(noteRange.Row, noteRange.Column, noteRange.RowCount, noteRange.ColumnCount);
							}
						}
					}
				}
				// While layout is suspended the position is only stored. LeftOffset has no slot
				// for the frozen pane, so its offset is skipped. Nothing is painted.
				if (LayoutSuspended)
				{
					viewportInfo.SetLeftColumn(columnViewportIndex, newLeftColumn);
					if (columnViewportIndex >= 0)
					{
						viewportInfo.LeftOffset[columnViewportIndex] = offset;
					}
					viewportInfo.UpdatedViewportVirtualX(sheet);
				}
				else
				{
					// The previous offset and the last cached band index are captured before the
					// change; the animated repaint further down needs them.
					int previousOffset = 0;
					int originalOffset = GetViewportLeftOffset(columnViewportIndex);
					int lastBandIndex = -1;
					if (IsAnimating && columnBandsByPane != null)
					{
						// Band lists are indexed with pane + 1 because slot 0 belongs to the
						// frozen pane -1.
						if (columnBandsByPane[columnViewportIndex + 1] != null)
						{
							if (columnBandsByPane[columnViewportIndex + 1].Count > 0)
							{
								AxisBand lastBand = columnBandsByPane[columnViewportIndex + 1][columnBandsByPane[columnViewportIndex + 1].Count - 1];
								if (lastBand != null)
								{
									lastBandIndex = lastBand.Index;
								}
							}
						}
					}
					if (columnViewportIndex == activeRowPaneIndex || !indexScroll || sheet.HasDefaultStyle)
					{
						// Without force, an unchanged column and offset end the call here.
						// SetViewportLeftOffset stores the offset and reselects the active column.
						if (!force)
						{
							if (newLeftColumn == viewportInfo.GetLeftColumn(columnViewportIndex))
							{
								if (offset == GetViewportLeftOffset(columnViewportIndex))
								{
									return;
								}
							}
						}
						previousOffset = GetViewportLeftOffset(columnViewportIndex);
						SetViewportLeftOffset(columnViewportIndex, offset);
					}
					else
					{
						// On this path only the column counts and the offset is forced to 0.
						if (newLeftColumn == viewportInfo.GetLeftColumn(columnViewportIndex))
						{
							return;
						}
						offset = 0;
					}
					int previousLeftColumn = viewportInfo.GetLeftColumn(columnViewportIndex);
					viewportInfo.SetLeftColumn(columnViewportIndex, newLeftColumn);
					if (columnViewportIndex < 0)
					{
						// Changing the frozen pane's column alters the frozen area, so the layout
						// is rebuilt.
						ResetLayout();
					}
					viewportInfo.UpdatedViewportVirtualX(sheet);
					value = newLeftColumn;
					AxisBand band = null;
					if (columnBandsByPane != null && columnBandsByPane[columnViewportIndex + 1] != null)
					{
						// The cached band of the new left column is later used to shift existing
						// pixels rather than repaint them.
						band = columnBandsByPane[columnViewportIndex + 1].FindByIndex(value);
					}
					if (updateDisplay)
					{
						// Without a visible note or drag fill, only row header cells of the
						// selections and the columns are invalidated. Otherwise the column
						// invalidation passes true, true.
						if (!IsNoteVisible && !IsDragFilling2)
						{
							FarPoint.Win.Spread.Model.CellRange[] selections = sheet.GetSelections();
							for (int i = 0; i < selections.Length; i++)
							{
								InvalidateRowHeaderCells(selections[i].Row, -1, selections[i].RowCount, -1);
							}
							InvalidateColumnsCore(false, false);
						}
						else
						{
							InvalidateColumnsCore(true, true);
						}
					}
					if (columnViewportIndex >= 0)
					{
						if (horizontalScrollBars != null)
						{
							SpreadHScrollBar scrollBar = horizontalScrollBars[columnViewportIndex];
							if (isGridSheet)
							{
								// Grid sheets derive the bar value from the pixel offset alone.
								scrollBar.Value = scrollBar.m_e(offset);
							}
							else
							{
								int maxValue = scrollBar.Maximum - scrollBar.LargeChange + 1;
								if (indexScroll)
								{
									// In column units value must fit 0..maximum reachable value;
									// in pixel mode the limit is the column found at that pixel.
									value = Math.Max(0, Math.Min(value, maxValue));
								}
								else
								{
									value = Math.Max(0, Math.Min(value, contentHorizonLayoutEngine.GetIndexAt(maxValue)));
								}
								if (maxValue != scrollBar.Maximum && ScrollBarShowMax && !indexScroll)
								{
									// Pixel scrolling with ScrollBarShowMax stretches Maximum to
									// the right edge of the content.
									scrollBar.Maximum = contentHorizonLayoutEngine.GetContentBounds().Right;
								}
								if (indexScroll)
								{
									value = Math.Max(Math.Min(value, scrollBar.Maximum), scrollBar.Minimum);
									if (scrollBar.Minimum <= value && value <= scrollBar.Maximum)
									{
										if (IsVerticalSplit)
										{
											// With a vertical split the bar value is also limited
											// by ClampViewportLeftColumn for this pane.
											int clampedValue = ClampViewportLeftColumn(columnViewportIndex, scrollBar.Maximum, scrollBar.Minimum);
											if (horizontalScrollBars != null)
											{
												scrollBar.Value = Math.Min(clampedValue, value);
											}
										}
										else
										{
											scrollBar.Value = Math.Min(value, scrollBar.Maximum - scrollBar.LargeChange + 1);
										}
									}
								}
								else
								{
									// In pixel mode the bar value is the new column's left edge
									// plus the pane offset, kept within 0..highest reachable
									// value. It is assigned only if the bar's range accepts it.
									int scrollValue = Math.Min(scrollBar.Maximum - scrollBar.LargeChange + 1, Math.Max(0, contentHorizonLayoutEngine.GetItemBounds(newLeftColumn).Left + GetViewportLeftOffset(columnViewportIndex)));
									if (scrollBar.Minimum <= scrollValue && scrollValue <= scrollBar.Maximum)
									{
										scrollBar.Value = scrollValue;
									}
									int minColumn = contentHorizonLayoutEngine.GetIndexAtSnapped(scrollBar.Minimum, false);
									// value may not fall before the column found at the bar's
									// Minimum.
									value = Math.Max(value, minColumn);
								}
							}
						}
					}
					// Pixel shifting with ScrollWindow is tried only left to right, with no
					// background image, no visible note and no drag fill. All other cases repaint
					// the bounds.
					if (!IsNoteVisible && !IsDragFilling2 && IsLeftToRight() && spreadControl.BackgroundImage == null)
					{
						GridLayout layout = GetRowHeaderPane(true);
						// Any parent, or any non-null segment in any row pane, sets hasChildren
						// and forces a full invalidate instead of a pixel shift.
						bool hasChildren = false;
						if (Parent != null)
						{
							hasChildren = true;
						}
						else
						{
							for (int pane = 0; pane < GetRowPaneCount(); pane++)
							{
								if (GetRowPane(pane, false) != null)
								{
									SegmentList segments = GetRowCell(pane);
									if (segments != null)
									{
										for (int j = 0; j < segments.Count; j++)
										{
											if (segments[j] != null)
											{
												hasChildren = true;
												break;
											}
										}
									}
									if (hasChildren)
									{
										break;
									}
								}
							}
						}
						if (updateDisplay)
						{
							if (!hasChildren)
							{
								if (RootContainer != null)
								{
									int viewportX = layout.GetRowStart(columnViewportIndex);
									int viewportWidth = layout.GetRowSize(columnViewportIndex);
									GridLayout headerLayout = GetRowHeaderPane(true);
									// With trailing frozen columns, the last pane also invalidates
									// the strip that the trailing columns occupy.
									if (sheet.FrozenTrailingColumnCount > 0)
									{
										if (columnViewportIndex == RootContainer.RowCount - 1)
										{
											int trailingWidth = headerLayout.HitOriginY + 1;
											int trailingX;
											if (IsRightToLeft())
											{
												trailingX = headerLayout.TrailingHeight + headerLayout.RowAreaY - trailingWidth;
											}
											else
											{
												trailingX = headerLayout.TrailingHeight - 1;
											}
											int trailingHeight = headerLayout.ScrollX + headerLayout.ScrollViewportY - headerLayout.RowCountPerPage;
											spreadControl.Invalidate(new Rectangle(trailingX, headerLayout.RowCountPerPage, trailingWidth, trailingHeight));
										}
									}
									// Scrolling right shifts the content left by targetX -
									// sourceX. With viewportX 40, band.Start 140 and offset 0 the
									// shift is -100. The same shift is applied to the top band,
									// each layout column from -1 to ColumnCount, and the footer
									// when shown.
									if (value > previousLeftColumn)
									{
										if (band != null)
										{
											int targetX = viewportX;
											int sourceX = band.Start + offset;
											int bandTop = layout.TrailerHeight;
											int bandHeight = layout.TrailerWidth + layout.ColumnsScrolled + layout.ExtraHeight;
											Rectangle scrollRect = new Rectangle(viewportX, bandTop, viewportX + viewportWidth, bandTop + bandHeight);
											ScrollWindow(spreadControl.Handle, targetX - sourceX, 0, ref scrollRect, ref scrollRect);
											for (int column = -1; column <= layout.ColumnCount; column++)
											{
												bandTop = layout.GetColumnStart(column);
												bandHeight = layout.GetColumnSize(column);
												scrollRect = new Rectangle(viewportX, bandTop, viewportX + viewportWidth, bandTop + bandHeight);
												ScrollWindow(spreadControl.Handle, targetX - sourceX, 0, ref scrollRect, ref scrollRect);
											}
											if (sheet.ColumnFooterVisible)
											{
												bandTop = layout.ScrollX;
												bandHeight = layout.ScrollViewportY;
												scrollRect = new Rectangle(viewportX, bandTop, viewportX + viewportWidth, bandTop + bandHeight);
												ScrollWindow(spreadControl.Handle, targetX - sourceX, 0, ref scrollRect, ref scrollRect);
											}
											// After the shift the indicator ranges are invalidated
											// and ProcessSparklineClick runs for the active cell.
											// With enhanced border collapse, the first trailing
											// frozen column is repainted in cells, header and
											// footer.
											InvalidateIndicatorRanges(true, true, true);
											ProcessSparklineClick(sheet.ActiveRowIndex, sheet.ActiveColumnIndex, false);
											if (spreadControl.UsesEnhancedBorderCollapse())
											{
												if (sheet.FrozenTrailingColumnCount > 0)
												{
													int trailingColumn = sheet.ColumnCount - sheet.FrozenTrailingColumnCount;
													InvalidateCells(-1, trailingColumn, -1, 1);
													if (sheet.EffectiveColumnHeaderVisible)
													{
														InvalidateColumnHeaderCells(-1, trailingColumn, -1, 1);
													}
													if (sheet.ColumnFooterVisible)
													{
														InvalidateColumnFooterCells(-1, trailingColumn, -1, 1);
													}
												}
											}
										}
										else
										{
											// Without a cached band for the new column there is
											// nothing to shift, so the whole view is repainted.
											spreadControl.Invalidate(Bounds);
										}
									}
									else
									{
										// Scrolling left looks up the band of the old left column.
										// The shift is bandStart - (viewportX - previousOffset);
										// with viewportX 40, previousOffset 5 and bandStart 160 it
										// is 125.
										band = GetColumnSegmentInPane(columnViewportIndex, previousLeftColumn);
										if (band != null)
										{
											int viewportOrigin = viewportX - previousOffset;
											int bandStart = band.Start;
											int bandTop = layout.TrailerHeight;
											int bandHeight = layout.TrailerWidth + layout.ColumnsScrolled + layout.ExtraHeight;
											Rectangle scrollRect = new Rectangle(viewportX, bandTop, viewportX + viewportWidth, bandTop + bandHeight);
											ScrollWindow(spreadControl.Handle, bandStart - viewportOrigin, 0, ref scrollRect, ref scrollRect);
											for (int column = -1; column <= layout.ColumnCount; column++)
											{
												bandTop = layout.GetColumnStart(column);
												bandHeight = layout.GetColumnSize(column);
												scrollRect = new Rectangle(viewportX, bandTop, viewportX + viewportWidth, bandTop + bandHeight);
												ScrollWindow(spreadControl.Handle, bandStart - viewportOrigin, 0, ref scrollRect, ref scrollRect);
											}
											if (sheet.ColumnFooterVisible)
											{
												bandTop = layout.ScrollX;
												bandHeight = layout.ScrollViewportY;
												scrollRect = new Rectangle(viewportX, bandTop, viewportX + viewportWidth, bandTop + bandHeight);
												ScrollWindow(spreadControl.Handle, bandStart - viewportOrigin, 0, ref scrollRect, ref scrollRect);
											}
											InvalidateIndicatorRanges(true, true, true);
											ProcessSparklineClick(sheet.ActiveRowIndex, sheet.ActiveColumnIndex, false);
											if (spreadControl.UsesEnhancedBorderCollapse())
											{
												if (sheet.FrozenTrailingColumnCount > 0)
												{
													int trailingColumn = sheet.ColumnCount - sheet.FrozenTrailingColumnCount;
													InvalidateCells(-1, trailingColumn, -1, 1);
													if (sheet.EffectiveColumnHeaderVisible)
													{
														InvalidateColumnHeaderCells(-1, trailingColumn, -1, 1);
													}
													if (sheet.ColumnFooterVisible)
													{
														InvalidateColumnFooterCells(-1, trailingColumn, -1, 1);
													}
												}
											}
										}
										else if (sheet.HasDefaultStyle)
										{
											// With a default style and no band, only the pane's
											// horizontal strip is repainted, at full view height.
											Rectangle viewportRect = GetViewportRectangle(0, columnViewportIndex, true);
											spreadControl.Invalidate(new Rectangle(viewportRect.X, Bounds.Y, viewportRect.Width, Bounds.Height));
										}
										else
										{
											spreadControl.Invalidate(Bounds);
										}
									}
								}
								else
								{
									spreadControl.Invalidate(Bounds);
								}
							}
							else
							{
								spreadControl.Invalidate(Bounds);
							}
							// The strip of whichever column header or footer is active is
							// repainted so it matches the moved cells.
							int headerX = layout.GetRowStart(columnViewportIndex);
							int headerWidth = layout.GetRowSize(columnViewportIndex);
							int headerHeight = IsColumnHeaderActive ? layout.ColumnsScrolled : IsColumnFooterActive ? layout.ScrollViewportY : 0;
							int headerY = IsColumnHeaderActive ? layout.RowCountPerPage : IsColumnFooterActive ? layout.ScrollX : 0;
							if (IsColumnHeaderActive || IsColumnFooterActive)
							{
								Invalidate(new Rectangle(headerX, headerY, headerX + headerWidth, headerY + headerHeight));
							}
						}
					}
					else if (updateDisplay)
					{
						spreadControl.Invalidate(Bounds);
					}
					if (updateDisplay)
					{
						RefreshFocusIndicator();
						if (sheet.ValidationsInternal != null)
						{
							sheet.ValidationsInternal.m_p();
						}
						InvalidateShapesInView(columnViewportIndex, -2, true);
						int currentLeftColumn = GetViewportLeftColumn(columnViewportIndex);
						// Flick, pixel and smooth scroll modes, or the top drag edge mode, also
						// need the selection bounds repainted.
						if (VerticalScrollbarMode == VerticalScrollMode.Flick || VerticalScrollbarMode == VerticalScrollMode.Pixel || VerticalScrollbarMode == VerticalScrollMode.Smooth || HorizontalScrollbarMode == HorizontalScrollMode.Flick || HorizontalScrollbarMode == HorizontalScrollMode.Pixel || HorizontalScrollbarMode == HorizontalScrollMode.Smooth || frozenEdgeMode == SpreadView.DragEdge.Top)
						{
							InvalidateSelectionBounds();
						}
						if (IsAnimating)
						{
							// While animating, spans are repainted from the old column, last band
							// index and original offset captured before the change.
							InvalidateColumnSpans(columnViewportIndex, previousLeftColumn, lastBandIndex, originalOffset);
						}
						if (previousLeftColumn != currentLeftColumn)
						{
							// Moving left repaints the header and footer cells between the two
							// columns; moving right repaints one cell at the new left column. From
							// 10 to 4 that is columns 4..9, count 6.
							if (previousLeftColumn > currentLeftColumn)
							{
								InvalidateColumnHeaderCells(-1, currentLeftColumn, -1, previousLeftColumn - currentLeftColumn);
								InvalidateColumnFooterCells(-1, currentLeftColumn, -1, previousLeftColumn - currentLeftColumn);
							}
							else
							{
								InvalidateColumnHeaderCells(-1, currentLeftColumn, -1, 1);
								InvalidateColumnFooterCells(-1, currentLeftColumn, -1, 1);
							}
							spreadControl.m_kx(this, previousLeftColumn, currentLeftColumn, columnViewportIndex);
						}
						// Each child view detaches its scroll bars after the parent scrolls.
						for (int childIndex = 0; childIndex < childViews.Count; childIndex++)
						{
							SpreadView childView = GetChildSpreadView(childIndex);
							if (childView != null)
							{
								childView.DetachScrollBars();
							}
						}
						if (inkActive)
						{
							// The ink host is refreshed only when ink is active in this same
							// column pane.
							if (GetInkViewportColumn() == columnViewportIndex)
							{
								RefreshInkHost();
							}
						}
						ClearPendingFormulaRanges();
					}
				}
			}
			if (updateDisplay)
			{
				if (sheet.NotesContainer != null)
				{
					sheet.NotesContainer.m_v();
				}
			}
			// The drawing container gets the pane, left and right columns and offset even when
			// nothing changed or updateDisplay is false. value holds the column as adjusted above.
			if (sheet.DrawingContainer != null)
			{
				sheet.DrawingContainer.ColumnPane = columnViewportIndex;
				sheet.DrawingContainer.LeftColumn = value;
				sheet.DrawingContainer.RightColumn = GetViewportRightColumn(columnViewportIndex);
				sheet.DrawingContainer.LeftOffset = offset;
			}
			if (updateDisplay)
			{
				if (commentPopup?.Visible ?? false)
				{
					commentPopup.PositionPopup(true);
				}
				InvalidateDragFillArea();
				UpdateActiveSelection(false);
				RefreshSelectionPreview(sheet, true, true);
				bool invalidated = false;
				// Deferred refresh items or invalidations force one full Invalidate; invalidated
				// then skips the narrower repaints below.
				if ((DeferredRefreshItems != null && DeferredRefreshItems.Count > 0) || (DeferredInvalidations != null && DeferredInvalidations.Count > 0))
				{
					Invalidate();
					invalidated = true;
				}
				FarPoint.Win.Spread.DrawingSpace.SpreadShapesContainer drawingContainer = sheet.DrawingContainer;
				if (drawingContainer != null)
				{
					drawingContainer.needsRefresh = false;
				}
				if (!invalidated & changed)
				{
					if (RootContainer != null)
					{
						if (columnViewportIndex == RootContainer.RowCount - 1)
						{
							if (sheet.FrozenTrailingColumnCount > 0)
							{
								// Trailing frozen columns not stuck to the edge make the last pane
								// repaint fully after a change.
								if (!sheet.StickFrozenColumnsToEdge())
								{
									Invalidate();
								}
							}
						}
					}
				}
				if (!invalidated)
				{
					if (IsTouchStatus && spreadControl._shapeRenderer != null)
					{
						// In touch mode the shape renderer is called for every row pane, -1
						// included, for this column pane.
						for (int rowPane = -1; rowPane < GetRowPaneCount(); rowPane++)
						{
							spreadControl._shapeRenderer.m_cs(this, rowPane, columnViewportIndex, sheet.Worksheet);
						}
					}
				}
				// The cached active viewport info is cleared. The active view's editor bounds
				// follow the new scroll position.
				ClearActiveViewportInfo();
				if (activeSpreadView != null)
				{
					activeSpreadView.UpdateEditorBounds2(activeSpreadView.Parent != null && activeSpreadView.childViewsEnabled, true);
				}
			}
		}

		/// <summary>
		/// Returns -1 without row visibility data. Pane -1 gives FrozenTopRow and panes
		/// 0..RowPaneCount-1 give their TopRow. One past the last pane gives the first trailing
		/// frozen row, kept at or after the frozen rows: RowCount 100, trailing 3, frozen 2 gives
		/// 97. Other indices give 0.
		/// </summary>
		private int ResolveViewportTopRow(int rowViewportIndex, SheetView sheet)
		{
			if (sheet == null || !sheet.IsRowVisibleAvailable)
			{
				return -1;
			}
			SpreadViewportInfo     viewportInfo = GetViewportInfo(sheet);
			if (viewportInfo != null && -1 <= rowViewportIndex && rowViewportIndex < viewportInfo.RowPaneCount)
			{
				if (rowViewportIndex != -1)
				{
					return viewportInfo.TopRow[rowViewportIndex];
				}
				return viewportInfo.FrozenTopRow;
			}
			if (rowViewportIndex == viewportInfo.RowPaneCount)
			{
				return Math.Max(sheet.FrozenRowCount, sheet.RowCount - sheet.FrozenTrailingRowCount);
			}
			return 0;
		}

		/// <summary>
		/// Top row of a pane on the active sheet.
		/// </summary>
		public int GetViewportTopRow(int rowViewportIndex)
		{
			SheetView     sheet = GetSheetView();
			return ResolveViewportTopRow(rowViewportIndex, sheet);
		}

		/// <summary>
		/// Same as above for any sheet; a sheet index outside 0..Sheets.Count-1 throws.
		/// </summary>
		public int GetViewportTopRow(int sheetIndex, int rowViewportIndex)
		{
			if (sheetIndex < 0 || sheetIndex >= Sheets.Count)
			{
				throw new ArgumentOutOfRangeException("sheetIndex", sheetIndex, SpreadResources.Strings.GetString("RalraNo.InvalidIndex8") + (Sheets.Count - 1));
			}
			SheetView     sheet = sheetViews[sheetIndex];
			return ResolveViewportTopRow(rowViewportIndex, sheet);
		}

		/// <summary>
		/// Same rules as GetViewportTopOffset, for columns: -1 without data, 0 for an unknown pane.
		/// </summary>
		public int GetViewportLeftOffset(int columnViewportIndex)
		{
			SheetView     sheet = GetSheetView();
			if (sheet == null || !sheet.HasDefaultStyle && !sheet.IsColumnVisibleAvailable)
			{
				return -1;
			}
			SpreadViewportInfo     viewportInfo = GetActiveViewportInfo();
			if ((viewportInfo != null) && -1 <= columnViewportIndex && columnViewportIndex < viewportInfo.ColumnPaneCount)
			{
				return viewportInfo.GetLeftOffset(columnViewportIndex);
			}
			return 0;
		}

		/// <summary>
		/// Accepts panes -1..RowPaneCount and returns 0 outside. Laid-out segments are used when
		/// present. If the last segment ends inside the viewport, the next row is counted: a
		/// segment for row 20 ending at pixel 300 in a viewport ending at 320 gives 21. Otherwise
		/// the result is top row plus rows that fit. Pane 0 caches its result in
		/// activeScrollBarIndex.
		/// </summary>
		public int GetViewportBottomRow(int rowViewportIndex)
		{
			SpreadViewportInfo     viewportInfo = GetActiveViewportInfo();
			bool hasVerticalRelations = HasVerticalChildRelations();
			if (-1 <= rowViewportIndex && rowViewportIndex <= viewportInfo.RowPaneCount)
			{
				SheetView sheet = GetSheetView();
				if (sheet == null || !sheet.IsRowVisibleAvailable)
				{
					return -1;
				}
				// The pane's own offset is used only when the pane equals anchorRow7 or there are
				// no vertical child relations; otherwise 0.
				int topOffset = rowViewportIndex == anchorRow7 || !hasVerticalRelations ? GetViewportTopOffset(rowViewportIndex) : 0;
				int bottomRow, count;
				SegmentList segments = GetRowPane(rowViewportIndex, false);
				if ((rowViewportIndex >= 0) && (rowViewportIndex < viewportInfo.RowPaneCount) && segments != null)
				{
					if ((count = segments.Count) > 0)
					{
						SheetSegment lastSegment = segments[count - 1];
						bottomRow = lastSegment.Index;
						if (lastSegment.Origin + lastSegment.Size <= GetViewportY(rowViewportIndex) + GetViewportHeight(rowViewportIndex, true))
						{
							bottomRow++;
						}
					}
					else
					{
						// A cached pane 0 result is returned at once; SetViewportTopRowInternal
						// resets it to -1 whenever pane 0 scrolls.
						if (rowViewportIndex == 0 && activeScrollBarIndex != -1)
						{
							return activeScrollBarIndex;
						}
						int topRow = GetViewportTopRow(rowViewportIndex);
						bottomRow = topRow + GetRowsFittingInViewport(rowViewportIndex, Math.Min(topRow, sheet.RowCount), topOffset);
					}
				}
				else
				{
					if (rowViewportIndex == 0 && activeScrollBarIndex != -1)
					{
						return activeScrollBarIndex;
					}
					int topRow = GetViewportTopRow(rowViewportIndex);
					bottomRow = topRow + GetRowsFittingInViewport(rowViewportIndex, Math.Min(topRow, sheet.RowCount), topOffset);
				}
				// Panes below GetRowPaneCount() stop before the trailing frozen rows; later panes
				// may reach RowCount.
				int limit = rowViewportIndex < GetRowPaneCount() ? sheet.RowCount - sheet.FrozenTrailingRowCount : sheet.RowCount;
				if (rowViewportIndex == 0)
				{
					activeScrollBarIndex = Math.Min(bottomRow, limit);
					return activeScrollBarIndex;
				}
				else
				{
					return Math.Min(bottomRow, limit);
				}
			}
			return 0;
		}

		/// <summary>
		/// Sheet-index variant: no segments or cache, just the top row plus the rows
		/// CountRowsFittingInSheet reports, with no trailing-row limit.
		/// </summary>
		public int GetViewportBottomRow(int sheetIndex, int rowViewportIndex)
		{
			if (sheetIndex < 0 || sheetIndex >= Sheets.Count)
			{
				throw new ArgumentOutOfRangeException("sheetIndex", sheetIndex, SpreadResources.Strings.GetString("RalraNo.InvalidIndex8") + (Sheets.Count - 1));
			}
			SheetView     sheet = sheetViews[sheetIndex];
			if (sheet == null || !sheet.IsRowVisibleAvailable)
			{
				return -1;
			}
			SpreadViewportInfo     viewportInfo = GetViewportInfo(sheet);
			if ((-1 <= rowViewportIndex) && (rowViewportIndex <= viewportInfo.RowPaneCount))
			{
				return GetViewportTopRow(sheetIndex, rowViewportIndex) + CountRowsFittingInSheet(sheet, rowViewportIndex, GetViewportTopRow(sheetIndex, rowViewportIndex));
			}
			return 0;
		}

		/// <summary>
		/// The result is cached in MinColumnIndex and recomputed when the cache is negative or the
		/// active sheet has changed since it was filled.
		/// </summary>
		private int GetFirstVisibleColumn()
		{
			if ((MinColumnIndex < 0) || (cachedFirstVisibleSheet != activeSheet))
			{
				MinColumnIndex = GetVisibleColumnIndex(0);
				cachedFirstVisibleSheet = activeSheet;
			}
			return MinColumnIndex;
		}

		internal int GetVisibleColumnIndex(int column, bool strict = false, bool skipPinned = false)
		{
			SheetView sheet = GetSheetView();
			return FindVisibleColumnForward(column, sheet, strict, skipPinned);
		}

		/// <summary>
		/// Walks right past zero-width columns, and past pinned ones with skipPinned. It stops at
		/// the last column, so it never runs past the end. Widths 0, 0, 50 from column 0 give 2.
		/// Strict mode returns -1 unless the column reached is in range, visible and not an
		/// excluded pinned column. Otherwise an invisible result falls back to the starting column.
		/// </summary>
		internal int FindVisibleColumnForward(int column, SheetView sheet, bool strict = false, bool skipPinned = false)
		{
			if (sheet == null)
			{
				return -1;
			}
			if (!sheet.IsColumnVisibleAvailable)
			{
				return -1;
			}
			int index = column;
			int count = sheet.ColumnCount;
			int[] pinned = sheet.GetPinnedAxisIndexes(false);
			// A negative start or a start on the last column skips the loop and the start is
			// checked as is.
			for (; index >= 0 && (index < count - 1 && (sheet.GetColumnWidth(index) == 0 || skipPinned && IsIndexPinned(index, pinned))); index++)
			{
			}
			if (strict)
			{
				if (index >= 0 && index < count && sheet.GetColumnVisible(index))
				{
					if (!skipPinned || !IsIndexPinned(index, pinned))
					{
						return index;
					}
				}
				return -1;
			}
			if (!sheet.GetColumnVisible(index))
			{
				index = column;
			}
			return index;
		}

		/// <summary>
		/// Walks left past zero-width and, with skipPinned, pinned columns, stopping at column 0.
		/// Non-strict mode returns where it stopped even if that column has zero width. A start at
		/// or past ColumnCount is not moved.
		/// </summary>
		internal int FindVisibleColumnBackward(int column, bool strict = false, bool skipPinned = false)
		{
			SheetView     sheet = GetSheetView();
			if (sheet == null)
			{
				return -1;
			}
			if (!sheet.IsColumnVisibleAvailable)
			{
				return -1;
			}
			int index = column;
			int count = sheet.ColumnCount;
			int[] pinned = sheet.GetPinnedAxisIndexes(false);
			for (; index > 0 && (index < count && (sheet.GetColumnWidth(index) == 0 || skipPinned && IsIndexPinned(index, pinned))); index--)
			{
			}
			if (strict)
			{
				if (index >= 0 && index < count && sheet.GetColumnVisible(index))
				{
					if (!skipPinned || !IsIndexPinned(index, pinned))
					{
						return index;
					}
				}
				return -1;
			}
			return index;
		}

		/// <summary>
		/// First row from 0 that is not zero-height, under FindVisibleRowForward's rules.
		/// </summary>
		internal int GetFirstVisibleRow()
		{
			return FindVisibleRowForward(0, false);
		}

		/// <summary>
		/// Row counterpart of FindVisibleColumnForward without a strict mode. With skipPinned,
		/// landing on a pinned row, such as a pinned last row, gives -1. A non-visible result falls
		/// back to the starting row.
		/// </summary>
		internal int FindVisibleRowForward(int row, bool skipPinned = false)
		{
			SheetView     sheet = GetSheetView();
			if (sheet == null)
			{
				return -1;
			}
			if (!sheet.IsRowVisibleAvailable)
			{
				return -1;
			}
			int index = row;
			int count = sheet.RowCount;
			int[] pinned = sheet.GetPinnedAxisIndexes(true);
			for (; index >= 0 && (index < count - 1 && (sheet.GetRowHeight(index) == 0 || skipPinned && IsIndexPinned(index, pinned))); index++)
			{
			}
			if (skipPinned)
			{
				if (IsIndexPinned(index, pinned))
				{
					return -1;
				}
			}
			if (!sheet.GetRowVisible(index))
			{
				index = row;
			}
			return index;
		}

		/// <summary>
		/// Walks up past zero-height and, with skipPinned, pinned rows, stopping at row 0, and
		/// returns where it stopped.
		/// </summary>
		internal int FindVisibleRowBackward(int row, bool skipPinned = false)
		{
			SheetView     sheet = GetSheetView();
			if (sheet == null)
			{
				return -1;
			}
			if (!sheet.IsRowVisibleAvailable)
			{
				return -1;
			}
			int index = row;
			int count = sheet.RowCount;
			int[] pinned = sheet.GetPinnedAxisIndexes(true);
			for (; index > 0 && (index < count && (sheet.GetRowHeight(index) == 0 || skipPinned && IsIndexPinned(index, pinned))); index--)
			{
			}
			return index;
		}

		/// <summary>
		/// With checkFrozen, a row that IsFrozenRowBoundary reports on is replaced by
		/// FrozenRowCount, the first scrollable row. Otherwise the row is used as given.
		/// </summary>
		private void SetViewportTopRowChecked(SheetView sheet, int rowViewportIndex, int row, bool checkFrozen)
		{
			if (checkFrozen)
			{
				if (!IsFrozenRowBoundary(sheet, row))
				{
					SetViewportTopRow(rowViewportIndex, row);
					return;
				}
				SetViewportTopRow(rowViewportIndex, sheet.FrozenRowCount);
				return;
			}
			SetViewportTopRow(rowViewportIndex, row);
		}

		/// <summary>
		/// Public entry: ends editing (keepEditing false) and updates the selection before
		/// scrolling.
		/// </summary>
		public void SetViewportTopRow(int rowViewportIndex, int value, bool includeFrozenViewport = false)
		{
			SetViewportTopRowInternal(rowViewportIndex, value, false, true, includeFrozenViewport);
		}

		internal void SetViewportTopRowInternal(int rowViewportIndex, int value, bool keepEditing, bool updateSelection = true, bool includeFrozenViewport = false)
		{
			InvalidateDragFillArea();
			SplitBoxLocation = Point.Empty;
			if (rowViewportIndex == 0)
			{
				// Scrolling pane 0 drops the bottom row cached by GetViewportBottomRow so it is
				// computed again.
				activeScrollBarIndex = -1;
			}
			// The touch gripper is suppressed while scrolling and its previous state restored
			// afterwards.
			bool gripperPainted = touchSelectionGripperShouldBePainted;
			touchSelectionGripperShouldBePainted = false;
			if (updateSelection)
			{
				if (IsTouchStatus)
				{
					GetActiveWorkbook().UpdateSelectionBorders();
				}
				else
				{
					SelectActiveRowOrColumn(true);
				}
			}
			// The row is applied with offset 0, and keepEditing serves as both the filter bar and
			// the cell editing flag.
			SetViewportCore(rowViewportIndex, value, 0, keepEditing, keepEditing, includeFrozenViewport);
			touchSelectionGripperShouldBePainted = gripperPainted;
			// The drag-fill area is invalidated both before and after the move, so its old and new
			// places are repainted.
			InvalidateDragFillArea();
			UpdateActiveSelection(false);
			InvalidateSelectionModel(null);
			// The active viewport info is fetched and then cleared, so the next reader rebuilds it
			// from the new position.
			GetActiveViewportInfo();
			ClearActiveViewportInfo();
			if (commentPopup?.Visible ?? false)
			{
				commentPopup.PositionPopup(true);
			}
		}

		/// <summary>
		/// Column variant that passes a caller-given offset and uses keepEditing for both editing
		/// flags.
		/// </summary>
		private void SetViewportColumnCore(int viewportIndex, int value, int offset, bool keepEditing)
		{
			SetViewportCore(viewportIndex, value, offset, keepEditing, keepEditing);
		}

		/// <summary>
		/// Forwards to ApplyViewportScroll with force false, so an unchanged position is not
		/// applied again.
		/// </summary>
		private void SetViewportCore(int viewportIndex, int value, int offset, bool keepFilterBarEditing, bool keepCellEditing, bool includeFrozenViewport = false)
		{
			ApplyViewportScroll(viewportIndex, value, offset, keepFilterBarEditing, keepCellEditing, false, includeFrozenViewport);
		}
	}
}
