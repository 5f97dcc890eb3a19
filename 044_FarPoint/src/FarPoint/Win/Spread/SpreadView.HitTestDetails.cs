/*
 * Maps a point in the spread view's coordinates to the region under it and returns a
 * HitTestInformation that describes that region. HitTest2 tests regions in a fixed priority order:
 * scroll bars first, then the areas of the layout returned by GetRowHeaderPane(true). Those areas
 * are title bar, range groups, corner, tab strip, row header, column header, filter bars, column
 * footer, cells, split bars and split boxes. With testTypeOnly false, every block runs in that
 * order and most blocks return on their first match. With testTypeOnly true, only the block for
 * hitTestType runs. For corner, header, footer and cell hits, the method first resolves the cell
 * under the point, using any span. It then checks sub-areas such as resize handles, note
 * indicators, expansion glyphs, filter and sort glyphs, shapes, drag-fill and renderer-reserved
 * spots.
 */
using System;
using System.Runtime.Serialization;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Windows.Forms;

using FarPoint.Win;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.DrawingSpace;
using FarPoint.Win.Spread.DrawingSpace.Shape;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.UserInterface;
using FarPoint.Win.Spread.Design;
using FarPoint.CalcEngine;
using GrapeCity.Spreadsheet.Win;

namespace FarPoint.Win.Spread
{
	public partial class SpreadView : ISerializable, IDisposable, IFormulaContext
	{
		/// <summary>
		/// Each call builds a new result object. Because most blocks return as soon as they match,
		/// moving a block changes which region claims a point where two regions overlap. The value
		/// -2 returned by the layout's Find methods means the point is not in that area. The pane
		/// index those methods return is stored in rowViewport or columnViewport and drives the
		/// later segment lookups.
		/// </summary>
		internal HitTestInformation HitTest2(int x, int y, bool testTypeOnly, HitTestType hitTestType)
		{
			// Each early return hands back whatever has been filled in so far. A caller can
			// therefore get a hitType with no sub-info object, or a sub-info object whose row and
			// column were never set.
			HitTestInformation info = new HitTestInformation();
			GridLayout viewport;

			// Each bar's Bounds is compared with the raw point, so bars must use the same
			// coordinate space as x and y. A null bar collection skips this check.
			if ((!testTypeOnly || hitTestType == HitTestType.HorizontalScrollBar) && (horizontalScrollBars != null))
			{
				foreach (SpreadHScrollBar bar in horizontalScrollBars)
				{
					if (bar.Bounds.Contains(x, y))
					{
						info.hitType = HitTestType.HorizontalScrollBar;
						return info;
					}
				}
			}
			if ((!testTypeOnly || hitTestType == HitTestType.VerticalScrollBar) && (this.VerticalScrollBars != null))
			{
				foreach (SpreadVScrollBar bar2 in this.VerticalScrollBars)
				{
					if (bar2.Bounds.Contains(x, y))
					{
						info.hitType = HitTestType.VerticalScrollBar;
						return info;
					}
				}
			}

			// Every remaining test asks this layout object. When it is null, the result falls to
			// the else branch and is Empty.
			viewport = GetRowHeaderPane(true);
			if (viewport != null)
			{
				if (!testTypeOnly || hitTestType == HitTestType.TitleBar)
				{
					// IsInTrailerEnd divides the title row into subtitle and title. This block
					// does not return, so control goes on to the later blocks, and any of them
					// that matches replaces hitType.
					if (viewport.IsInTrailerRow(x, y))
					{
						SheetView sheetView = GetSheetView();
						// Returning here, before hitType is assigned, leaves the default hit type
						// in the result.
						if (sheetView == null || spreadControl == null)
						{
							return info;
						}
						info.hitType = HitTestType.TitleBar;
						info.titleBarInfo = new TitlebarHitTestInformation();
						if (viewport.IsInTrailerEnd(x, y))
						{
							info.titleBarInfo.inSubtitle = true;
						}
						else
						{
							info.titleBarInfo.inTitle = true;
						}
					}
				}

				if (!testTypeOnly || hitTestType == HitTestType.RangeGroup)
				{
					// Once the point is inside the range-group area, the block always ends at the
					// return below. That holds even when no level or index could be resolved, so
					// the result keeps RangeGroup with a partly filled rangeGroupInfo.
					if (this.IsInRangeGroupArea(x, y))
					{
						SheetView worksheet = GetSheetView();
						if ((worksheet == null) || (spreadControl == null))
						{
							return info;
						}
						info.hitType = HitTestType.RangeGroup;
						info.rangeGroupInfo = new RangeGroupHitTestInformation();
						// The trailer column inside the group area is reported as the corner where
						// row and column group areas meet.
						if (viewport.IsInTrailerColumn(x, y))
						{
							info.rangeGroupInfo.inCorner = true;
						}
						else if ((this.IsLeftToRight() && (x <= (viewport.TrailerEnd + this.GetRowRangeGroupWidth()))) || (!this.IsLeftToRight() && (x >= viewport.TrailerEnd)))
						{
							int groupIndex = this.GetRangeGroupLevelAt(new Point(x, y), true);
							// Levels from 1 to GetRangeGroupLevels(true)+1 are accepted. With 2
							// row-group levels, levels 1 to 3 pass, while 0 and 4 leave the level
							// unset.
							if ((0 < groupIndex) && (groupIndex <= ((IRangeGroupSupport)worksheet).GetRangeGroupLevels(true) + 1))
							{
								info.rangeGroupInfo.level = groupIndex;
								// The row bar is hit only when GetHeaderExtent(true) holds, the
								// indicator size is less than ColumnsScrolled, and y lies between
								// GetColumnRangeGroupTop and that top plus the indicator size,
								// both ends included. With top 10 and size 16, y from 10 to 26
								// hits the bar.
								bool rowBarFits = this.GetGroupIndicatorSize() < viewport.ColumnsScrolled;
								bool inRowBar = ((this.GetHeaderExtent(true) && rowBarFits) && (this.GetColumnRangeGroupTop() <= y)) && !(y > (this.GetColumnRangeGroupTop() + this.GetGroupIndicatorSize()));
								if (inRowBar)
								{
									info.rangeGroupInfo.inRowBar = true;
								}
								else
								{
									info.rangeGroupInfo.inRowPanel = true;
									// A panel hit resolves the row: first the row pane at y, then
									// the segment at y inside that pane. When no segment is found,
									// the index stays unset.
									int row = this.GetRowViewportIndexAt(y);
									SegmentList columnViewport = this.GetRowPane(row, true);
									SheetSegment segment = columnViewport.GetSegmentAt(y);
									if (segment != null)
									{
										info.rangeGroupInfo.index = segment.Index;
										// A type-only query stops here, so HitTestGroupButton runs
										// only for full hit tests.
										if (testTypeOnly)
										{
											return info;
										}
										// HitTestGroupButton fills in further fields of the same
										// info object.
										this.HitTestGroupButton(x, y, info);
									}
								}
							}
						}
						else
						{
							// This branch mirrors the row-group path for column groups. It swaps x
							// and y, uses RowsScrolled and GetRowRangeGroupLeft, and finds the
							// band through the column pane at x.
							int columnGroupIndex = this.GetRangeGroupLevelAt(new Point(x, y), false);
							if ((0 < columnGroupIndex) && (columnGroupIndex <= ((IRangeGroupSupport)worksheet).GetRangeGroupLevels(false) + 1))
							{
								info.rangeGroupInfo.level = columnGroupIndex;
								bool columnBarFits = this.GetGroupIndicatorSize() < viewport.RowsScrolled;
								bool inColumnBar = ((this.GetHeaderExtent(false) && columnBarFits) && (this.GetRowRangeGroupLeft() <= x)) && !(x > (this.GetRowRangeGroupLeft() + this.GetGroupIndicatorSize()));
								if (inColumnBar)
								{
									info.rangeGroupInfo.inColumnBar = true;
								}
								else
								{
									// The column-panel path never sets an inRowPanel-style flag.
									// Only index, and then the button test, are filled in.
									int column = this.GetColumnViewportIndexAt(x);
									AxisBandList rowViewport = this.GetColumnPane(column, true);
									AxisBand band = rowViewport.FindBandAt(x);
									if (band != null)
									{
										info.rangeGroupInfo.index = band.Index;
										if (testTypeOnly)
										{
											return info;
										}
										this.HitTestGroupButton(x, y, info);
									}
								}
							}
						}
						return info;
					}

				}

				// A corner hit first checks for a zero-height sizeable row. It then records resize
				// handles and the cell under the point, then the note indicator.
				if (!testTypeOnly || hitTestType == HitTestType.Corner)
				{
					if (viewport.ContainsInViewport(x, y))
					{
						SheetView activeSheet = GetSheetView();
						if (activeSheet == null || spreadControl == null)
						{
							return info;
						}
						info.hitType = HitTestType.Corner;
						info.headerInfo = new HeaderHitTestInformation();
						// The loop stops at the first row that is visible and is not both
						// zero-height and non-sizeable. Resize at that row is reported only if its
						// height is 0. Example: row 0 hidden, row 1 zero-height and sizeable, so
						// FindRowResizeAt(0, y) is tried. If row 1 were 20 high, the loop would
						// break with no resize.
						if (Parent != null)
						{
							for (int i = 0; i < activeSheet.RowCount; i++)
							{
								if (!activeSheet.GetRowVisible(i) || ((activeSheet.GetRowHeight(i) == 0) && !activeSheet.GetRowSizeable(i)))
								{
									continue;
								}

								if (activeSheet.GetRowHeight(i) == 0)
								{
									SheetSegment rowHeaderViewport = this.FindRowResizeAt(0, y);
									if (rowHeaderViewport == null)
									{
										break;
									}
									info.HeaderInfo.inRowResize = true;
									info.HeaderInfo.resizingRow = rowHeaderViewport.Index;
									return info;
								}
								break;
							}
						}

						// A row resize handle takes precedence over a column one. Both report
						// index -1 rather than a specific row or column.
						SheetSegment partialRowHeaderViewport = this.FindRowResizeHandle(y);
						AxisBand partialColumnHeaderViewport = this.FindColumnResizeHandle(x);
						SheetSegment rowViewport = this.GetRowLayouts().GetNearest(y);
						AxisBand columnViewport = this.GetColumnLayouts().FindBandOrNearest(x);
						CellSpan leftTopHeaderIntersection = this.GetCornerRectangleAt(x, y);

						if ((partialRowHeaderViewport != null))
						{
							info.HeaderInfo.inRowResize = true;
							info.HeaderInfo.resizingRow = -1;
						}
						else if ((partialColumnHeaderViewport != null))
						{
							info.HeaderInfo.inColumnResize = true;
							info.HeaderInfo.resizingColumn = -1;
						}

						// A cell is recorded only when both a row segment and a column band were
						// found. A corner span from GetCornerRectangleAt replaces the single-cell
						// row, column, origin and size with those copied from its p_ fields.
						if ((rowViewport != null) && (columnViewport != null))
						{
							int cellLeft;
							int cellTop;
							int cellWidth;
							int cellHeight;
							if (leftTopHeaderIntersection != null)
							{
								info.HeaderInfo.row = leftTopHeaderIntersection.p_c;
								info.HeaderInfo.column = leftTopHeaderIntersection.p_d;
								cellLeft = leftTopHeaderIntersection.p_l;
								cellTop = leftTopHeaderIntersection.p_m;
								cellWidth = leftTopHeaderIntersection.p_p;
								cellHeight = leftTopHeaderIntersection.p_q;
							}
							else
							{
								info.HeaderInfo.row = rowViewport.Index;
								info.HeaderInfo.column = columnViewport.Index;
								cellLeft = columnViewport.Start;
								cellTop = rowViewport.Origin;
								cellWidth = columnViewport.Size;
								cellHeight = rowViewport.Size;
							}

							// A note indicator counts only when indicators are visible, the note
							// is non-empty, and NoteStyle is not Hidden.
							string note = activeSheet.SheetCornerDataModel.GetNote(info.HeaderInfo.Row, info.HeaderInfo.Column);
							if ((((CellNoteIndicatorVisible && note != null) && ((note.Length != 0) && (activeSheet.SheetCorner.Cells[info.HeaderInfo.Row, info.HeaderInfo.Column].NoteStyle != NoteStyle.Hidden)))))
							{
								Cell cell = activeSheet.SheetCorner.Cells[info.HeaderInfo.Row, info.HeaderInfo.Column];
								Size noteIndicatorSize = Size.Empty;
								// Width and height are the indicator size plus 1, clamped to the
								// cell size, scaled by ScaleDimensionX and rounded up. Example:
								// 6x6 becomes 7x7; in a 50x20 cell at scale 1.5 that gives 10.5,
								// rounded to 11. The left-to-right rectangle is then (left+39,
								// top, 11, 11).
								if (cell != null)
								{
									noteIndicatorSize = cell.NoteIndicatorSize;
									noteIndicatorSize.Width++;
									noteIndicatorSize.Height++;
								}
								int noteIndicatorWidth = Math.Min(noteIndicatorSize.Width, cellWidth);
								int noteIndicatorHeight = Math.Min(noteIndicatorSize.Height, cellHeight);
								noteIndicatorWidth = DoubleMath.CeilToInt((float)((float)(noteIndicatorWidth * ScaleDimensionX)));
								noteIndicatorHeight = DoubleMath.CeilToInt((float)((float)(noteIndicatorHeight * ScaleDimensionX)));
								Rectangle rectangle = new Rectangle(((cellLeft + cellWidth) - noteIndicatorWidth), cellTop, noteIndicatorWidth, noteIndicatorHeight);
								// In right-to-left layout the indicator sits at the cell's
								// top-left corner instead of its top-right.
								if (!this.IsLeftToRight())
								{
									rectangle = new Rectangle(cellLeft, cellTop, noteIndicatorWidth, noteIndicatorHeight);
								}
								if ((rectangle.Contains(x, y)))
								{
									info.HeaderInfo.inNoteIndicator = true;
								}
							}
						}
						return info;
					}
				}

				// A sheet-tab button found through m_g takes precedence over a tab found through
				// m_h. A button hit sets sheet to -1, and a tab hit sets button to None. Both
				// paths return, and the tab-strip area still reports TabStrip when neither is
				// found.
				if (!testTypeOnly || hitTestType == HitTestType.TabStrip)
				{
					if (viewport.ContainsInSelection(x, y))
					{
						info.hitType = HitTestType.TabStrip;
						info.tabStripInfo = new TabStripHitTestInformation();
						TabStripButtonLayout tabButtonArea = this.GetColumnHeaderPane().m_g(x, y);
						TabItemBounds tabNavigator = this.GetColumnHeaderPane().m_h(x, y);
						if ((tabButtonArea != null))
						{
							info.tabStripInfo.button = tabButtonArea.Button;
							info.tabStripInfo.sheet = -1;
						}
						else if ((tabNavigator != null))
						{
							info.tabStripInfo.button = TabStripButton.None;
							info.tabStripInfo.sheet = tabNavigator.Index;
							return info;
						}
						return info;
					}
				}
				// For the row header, FindColumnInViewport returns the row pane index. headerInfo
				// is created before the sheet check, so a null sheet still yields RowHeader with
				// an empty headerInfo.
				if (!testTypeOnly || hitTestType == HitTestType.RowHeader)
				{
					info.rowViewport = viewport.FindColumnInViewport(x, y);
					if (info.rowViewport != -2)
					{
						info.hitType = HitTestType.RowHeader;
						info.headerInfo = new HeaderHitTestInformation();
						SheetView workSheet = GetSheetView();
						if (workSheet == null || spreadControl == null)
						{
							return info;
						}

						// The lookups are gated by pane. The pane -1 resize lookup runs only for
						// pane 0. The generic row resize handle is consulted only for panes -1 and
						// 0.
						SheetSegment rowHeaderViewport = this.GetRowSegmentByViewport(info.RowViewport, y);
						AxisBand columnHeaderViewport = this.GetColumnSegmentEnd(x);
						CellSpan headerSpan = this.GetRowHeaderCellEnd(info.RowViewport, x, y);
						SheetSegment partialRowHeaderViewport = this.FindRowResizeAt(info.RowViewport, y);
						SheetSegment partialRowHeaderViewportTopLeft = (info.RowViewport == 0) ? this.FindRowResizeAt(-1, y) : null;
						SheetSegment liTop2 = ((info.RowViewport == -1) || (info.RowViewport == 0)) ? this.FindRowResizeHandle(y) : null;
						GridLine rowHeaderHorizontalGridLine = workSheet.RowHeaderHorizontalGridLine;
						GridLine rowHeaderVerticalGridLine = workSheet.RowHeaderVerticalGridLine;
						int lineSize1 = 0;
						int lineSize2 = 0;
						int lineSize0 = 0;
						int lineSize3 = 0;
						// The grid-line and collapsed-border sizes are computed from the row
						// header's own vertical and horizontal grid lines, not from the cell grid
						// lines.
						this.GetGridLineSizes(workSheet, rowHeaderVerticalGridLine, rowHeaderHorizontalGridLine, out lineSize0, out lineSize1, out lineSize2, out lineSize3);
						int borderSize1 = 0;
						int borderSize2 = 0;
						int borderSize3 = 0;
						this.GetCollapsedBorderSizes(lineSize1, lineSize2, lineSize3, out borderSize1, out borderSize2, out borderSize3);

						// Resize sources are tried in order: the hit pane's own resize row, then
						// the neighbouring pane -1 resize row, then the generic handle, which
						// reports -1.
						if (partialRowHeaderViewport != null)
						{
							info.HeaderInfo.resizingRow = partialRowHeaderViewport.Index;
							info.HeaderInfo.inRowResize = true;
						}
						else if (partialRowHeaderViewportTopLeft != null)
						{
							info.HeaderInfo.resizingRow = partialRowHeaderViewportTopLeft.Index;
							info.HeaderInfo.inRowResize = true;
						}
						else if (liTop2 != null)
						{
							info.HeaderInfo.resizingRow = -1;
							info.HeaderInfo.inRowResize = true;
						}

						if ((rowHeaderViewport != null) && (columnHeaderViewport != null))
						{
							int cellLeft;
							int cellTop;
							int cellWidth;
							int cellHeight;
							// A row-header span found by GetRowHeaderCellEnd replaces the single
							// cell's row, column, origin and size with the values copied from its
							// p_ fields.
							if (headerSpan != null)
							{
								info.HeaderInfo.row = headerSpan.p_c;
								info.HeaderInfo.column = headerSpan.p_d;
								cellLeft = headerSpan.p_l;
								cellTop = headerSpan.p_m;
								cellWidth = headerSpan.p_p;
								cellHeight = headerSpan.p_q;
							}
							else
							{
								info.HeaderInfo.row = rowHeaderViewport.Index;
								info.HeaderInfo.column = columnHeaderViewport.Index;
								cellLeft = columnHeaderViewport.Start;
								cellTop = rowHeaderViewport.Origin;
								cellWidth = columnHeaderViewport.Size;
								cellHeight = rowHeaderViewport.Size;
							}
							// The note is read with the model row from GetModelRowFromViewRow. The
							// Cells indexer and GetCompositeInfo below are given the view row.
							string note = workSheet.RowHeaderDataModel.GetNote(workSheet.GetModelRowFromViewRow(info.HeaderInfo.Row), info.HeaderInfo.Column);
							if ((((CellNoteIndicatorVisible && note != null) && ((note.Length != 0) && (workSheet.RowHeader.Cells[info.HeaderInfo.Row, info.HeaderInfo.Column].NoteStyle != NoteStyle.Hidden)))))
							{
								Cell headerCell = workSheet.RowHeader.Cells[info.HeaderInfo.Row, info.HeaderInfo.Column];
								Size noteIndicatorSize = Size.Empty;
								if (headerCell != null)
								{
									// The indicator size comes from the composite style when there
									// is one, otherwise from the cell. The same plus-one, clamp,
									// scale and mirror rules as in the corner block follow.
									StyleInfo cellInfo = workSheet.RowHeaderStyleModel.GetCompositeInfo(info.HeaderInfo.Row, info.HeaderInfo.Column, -1, null);
									if (cellInfo != null)
									{
										noteIndicatorSize = cellInfo.NoteIndicatorSize;
									}
									else
									{
										noteIndicatorSize = headerCell.NoteIndicatorSize;
									}
									noteIndicatorSize.Width++;
									noteIndicatorSize.Height++;
								}
								int noteIndicatorWidth = Math.Min(noteIndicatorSize.Width, cellWidth);
								int noteIndicatorHeight = Math.Min(noteIndicatorSize.Height, cellHeight);
								noteIndicatorWidth = DoubleMath.CeilToInt((float)((float)(noteIndicatorWidth * ScaleDimensionX)));
								noteIndicatorHeight = DoubleMath.CeilToInt((float)((float)(noteIndicatorHeight * ScaleDimensionX)));
								Rectangle rectangle2 = new Rectangle(((cellLeft + cellWidth) - noteIndicatorWidth), cellTop, noteIndicatorWidth, noteIndicatorHeight);
								if (!this.IsLeftToRight())
								{
									rectangle2 = new Rectangle(cellLeft, cellTop, noteIndicatorWidth, noteIndicatorHeight);
								}
								if ((rectangle2.Contains(x, y)))
								{
									info.HeaderInfo.inNoteIndicator = true;
								}
							}
							// A row is expandable only when the sheet has child relations and
							// GetRowExpandable is true for the view row. Without the renderer
							// check below, the whole header cell counts as the expansion hit area.
							bool bExpandable = (workSheet.ChildRelationCount > 0) && workSheet.GetRowExpandable(info.HeaderInfo.row);
							if (bExpandable)
							{
								int modelRow = workSheet.GetModelRowFromViewRow(info.HeaderInfo.row);
								StyleInfo si = new StyleInfo();
								// The style is fetched for the model row with alternating-row
								// index row % AltRowCount, and is written into a fresh StyleInfo.
								workSheet.RowHeaderStyleModel.GetCompositeInfo(modelRow, info.HeaderInfo.column, (info.HeaderInfo.row % workSheet.RowHeaderStyleModel.AltRowCount), si);
								if (si.Renderer == null)
								{
									// When the style names no renderer, the active skin's
									// RowHeaderRenderer is used. Only a ColumnHeaderRenderer
									// narrows the hit area to its image box.
									si.Renderer = Owner.ActiveSkin.RowHeaderRenderer;
								}
								if ((si.Renderer != null) && ((si.Renderer is ColumnHeaderRenderer)))
								{
									if (headerSpan != null)
									{
										cellWidth = headerSpan.p_p;
										cellHeight = headerSpan.p_q;
									}
									else
									{
										cellWidth = columnHeaderViewport.Size;
										cellHeight = rowHeaderViewport.Size;
									}
									// An AutoTextIndex of -1, or one at or beyond
									// RowHeaderColumnCount, falls back to the last row-header data
									// column. Only that column gets GetRowAutoText as its text
									// when the stored value is null.
									int autoTextIndex = workSheet.RowHeader.AutoTextIndex;
									if ((autoTextIndex == -1) || (autoTextIndex >= workSheet.RowHeaderColumnCount))
									{
										autoTextIndex = workSheet.RowHeaderDataModel.ColumnCount - 1;
									}
									object val = workSheet.RowHeaderDataModel.GetValue(modelRow, info.HeaderInfo.column);
									if ((val == null) && (info.HeaderInfo.column == autoTextIndex))
									{
										val = workSheet.GetRowAutoText(info.HeaderInfo.row);
									}
									IBorder border = si.Border;
									// GetCellBounds trims the cell rectangle by the style border
									// and the row-header grid lines. GetImageBox then lays out
									// within those trimmed bounds.
									Rectangle iboverrect = this.GetCellBounds(workSheet, border, rowHeaderVerticalGridLine, rowHeaderHorizontalGridLine, cellLeft, cellTop, cellWidth, cellHeight);
									int ibOverX = iboverrect.X;
									int ibOverY = iboverrect.Y;
									int ibOverWidth = iboverrect.Width;
									int ibOverHeight = iboverrect.Height;
									string checkVal = "";
									if (val != null)
									{
										checkVal = val.ToString();
									}
									// Graphics.FromHwnd(IntPtr.Zero) gives a screen graphics
									// object used only for measuring. It is disposed once the
									// image box is known.
									var g = Graphics.FromHwnd(IntPtr.Zero);
									var renderer = (ColumnHeaderRenderer)(object)si.Renderer;
									var f = si.Font;
									if (f == null) f = spreadControl.Font;
									// A zoomed font is a new object and is disposed after use. The
									// style font and control font themselves are never disposed,
									// because the Dispose call below runs only under the same zoom
									// condition.
									if (spreadControl.ZoomFactor != 1.0f) f = FontScaler.Scale(f, spreadControl.ZoomFactor);
									var hAlign = si.HorizontalAlignment;
									var vAlign = si.VerticalAlignment;

									var buttonTextAlign = renderer.TextAlign;

									// In right-to-left mode, text-left/picture-right and
									// text-right/picture-left swap, so the image box is computed
									// on the mirrored side.
									if (IsRightToLeft() && buttonTextAlign == ButtonTextAlign.TextLeftPictureRight)
									{
										buttonTextAlign = ButtonTextAlign.TextRightPictureLeft;
									}
									else if (IsRightToLeft() && buttonTextAlign == ButtonTextAlign.TextRightPictureLeft)
									{
										buttonTextAlign = ButtonTextAlign.TextLeftPictureRight;
									}
									Rectangle imageBox = renderer.GetImageBox(g, new Rectangle(ibOverX, ibOverY, ibOverWidth, ibOverHeight), f, ToHorizontalAlignment(hAlign), ToVerticalAlignment(vAlign), checkVal, buttonTextAlign, this.cachedCollapseBitmap, si.TextIndent);
									if (spreadControl.ZoomFactor != 1.0f) f.Dispose();
									// From here on the expansion flag means the point lies inside
									// the glyph's image box, not merely inside the cell.
									bExpandable = imageBox.Contains(x, y);
									g.Dispose();
								}
							}
							if (bExpandable)
							{
								info.HeaderInfo.inRowExpansion = true;
							}
						}
						return info;
					}
				}

				if (!testTypeOnly || hitTestType == HitTestType.ColumnHeader)
				{
					// For the column header, FindColumnInFrame returns the column pane index. The
					// lookups below mirror the row-header path with rows and columns swapped.
					info.columnViewport = viewport.FindColumnInFrame(x, y);
					if (info.columnViewport != -2)
					{
						info.hitType = HitTestType.ColumnHeader;
						info.headerInfo = new HeaderHitTestInformation();
						SheetView sheet = GetSheetView();
						if (sheet == null || spreadControl == null)
						{
							return info;
						}
						SheetSegment rowSegment = this.GetRowSegmentEnd(y);
						AxisBand columnBand = this.GetColumnSegmentByViewport(info.ColumnViewport, x);
						CellSpan cellSpan = this.GetColumnHeaderCellEnd(info.ColumnViewport, x, y);
						AxisBand resizeBand = this.FindColumnResizeAt(info.ColumnViewport, x);
						AxisBand leadingResizeBand = (info.ColumnViewport == 0) ? this.FindColumnResizeAt(-1, x) : null;
						AxisBand edgeResizeBand = ((info.ColumnViewport == -1) || (info.ColumnViewport == 0)) ? this.FindColumnResizeHandle(x) : null;
						// The resize order is the same as for rows: the hit pane's band, then the
						// pane -1 band, then the generic handle with -1. Here the pane -1 band is
						// accepted only when GetColumnSizeable is true for it.
						if (resizeBand != null)
						{
							info.HeaderInfo.inColumnResize = true;
							info.HeaderInfo.resizingColumn = resizeBand.Index;
						}
						else if ((leadingResizeBand != null) && sheet.GetColumnSizeable(leadingResizeBand.Index))
						{
							info.HeaderInfo.inColumnResize = true;
							info.HeaderInfo.resizingColumn = leadingResizeBand.Index;
						}
						else if (edgeResizeBand != null)
						{
							info.HeaderInfo.inColumnResize = true;
							info.HeaderInfo.resizingColumn = -1;
						}
						if ((rowSegment != null) && (columnBand != null))
						{
							// The value 16 is the side length of the square filter and sort glyph
							// areas tested below.
							int delta = 0x10;
							Rectangle empty = Rectangle.Empty;
							int cellLeft;
							int cellTop;
							int cellWidth;
							int cellHeight;
							// A column-header span from GetColumnHeaderCellEnd replaces the single
							// cell's row, column, origin and size with its p_ fields.
							if (cellSpan != null)
							{
								info.HeaderInfo.row = cellSpan.p_c;
								info.HeaderInfo.column = cellSpan.p_d;
								cellLeft = cellSpan.p_l;
								cellTop = cellSpan.p_m;
								cellWidth = cellSpan.p_p;
								cellHeight = cellSpan.p_q;
							}
							else
							{
								info.HeaderInfo.row = rowSegment.Index;
								info.HeaderInfo.column = columnBand.Index;
								cellLeft = columnBand.Start;
								cellTop = rowSegment.Origin;
								cellWidth = columnBand.Size;
								cellHeight = rowSegment.Size;
							}
							// The note is read with the model column from
							// GetModelColumnFromViewColumn, while Cells and the style model are
							// indexed by the view column. The indicator rectangle follows the same
							// rules as in the corner block.
							string note = sheet.ColumnHeaderDataModel.GetNote(info.HeaderInfo.Row, sheet.GetModelColumnFromViewColumn(info.HeaderInfo.Column));
							if ((CellNoteIndicatorVisible && note != null) && ((note.Length != 0) && (sheet.ColumnHeader.Cells[info.HeaderInfo.Row, info.HeaderInfo.Column].NoteStyle != NoteStyle.Hidden)))
							{
								Cell cell = sheet.ColumnHeader.Cells[info.HeaderInfo.Row, info.HeaderInfo.Column];
								Size noteIndicatorSize = Size.Empty;
								if (cell != null)
								{
									StyleInfo cellInfo = sheet.ColumnHeaderStyleModel.GetCompositeInfo(info.HeaderInfo.Row, info.HeaderInfo.Column, -1, null);
									if (cellInfo != null)
									{
										noteIndicatorSize = cellInfo.NoteIndicatorSize;
									}
									else
									{
										noteIndicatorSize = cell.NoteIndicatorSize;
									}
									noteIndicatorSize.Width++;
									noteIndicatorSize.Height++;
								}
								int noteIndicatorWidth = Math.Min(noteIndicatorSize.Width, cellWidth);
								int noteIndicatorHeight = Math.Min(noteIndicatorSize.Height, cellHeight);
								noteIndicatorWidth = DoubleMath.CeilToInt((float)((float)(noteIndicatorWidth * ScaleDimensionX)));
								noteIndicatorHeight = DoubleMath.CeilToInt((float)((float)(noteIndicatorHeight * ScaleDimensionX)));
								Rectangle rectangle3 = new Rectangle(((cellLeft + cellWidth) - noteIndicatorWidth), cellTop, noteIndicatorWidth, noteIndicatorHeight);
								if (!this.IsLeftToRight())
								{
									rectangle3 = new Rectangle(cellLeft, cellTop, noteIndicatorWidth, noteIndicatorHeight);
								}
								if ((rectangle3.Contains(x, y)))
								{
									info.HeaderInfo.inNoteIndicator = true;
								}
							}
							// When the hit cell lies inside a header span that starts on a
							// different row, row and column snap to the span's anchor cell. The
							// filter and sort checks below then work on the anchor.
							CellRange span = sheet.ColumnHeaderSpanModel.Find(info.HeaderInfo.row, info.HeaderInfo.Column);
							if ((span != null) && (span.Row != info.HeaderInfo.Row))
							{
								info.HeaderInfo.row = span.Row;
								info.HeaderInfo.column = span.Column;
							}
							// The enhanced context menu needs all four conditions:
							// AutoSortEnhancedContextMenu, filtering allowed, auto-sort allowed,
							// and EnhancedContextMenu filter mode.
							bool enhancedMenu = sheet.AutoSortEnhancedContextMenu && sheet.GetColumnAllowFilter(info.HeaderInfo.column) && sheet.GetColumnAllowAutoSort(info.HeaderInfo.column) && sheet.AutoFilterMode == AutoFilterMode.EnhancedContextMenu;
							// An AutoFilterIndex of -1, or one at or beyond the header row count,
							// falls back to the last header row. With 3 header rows and index -1,
							// filterRow becomes 2. AutoSortIndex is resolved the same way.
							int filterRow = sheet.Columns[info.HeaderInfo.column].AutoFilterIndex;
							if ((filterRow == -1) || (filterRow >= sheet.ColumnHeaderDataModel.RowCount))
							{
								filterRow = sheet.ColumnHeaderDataModel.RowCount - 1;
							}
							int sortRow = sheet.Columns[info.HeaderInfo.column].AutoSortIndex;
							if ((sortRow == -1) || (sortRow >= sheet.ColumnHeaderDataModel.RowCount))
							{
								sortRow = sheet.ColumnHeaderDataModel.RowCount - 1;
							}
							// With the enhanced menu, the sort row is forced onto the filter row,
							// so both glyphs are checked in the same header row.
							if ((sortRow != filterRow) && enhancedMenu)
							{
								sortRow = filterRow;
							}
							if (span != null)
							{
								// A filter or sort row that falls strictly inside a span, after
								// its first row, moves up to the span's first row. With span Row 0
								// and RowCount 3, filterRow 2 becomes 0 and matches the anchor row
								// set above.
								if (((span.Row < filterRow) && (filterRow < (span.Row + span.RowCount))))
								{
									filterRow = span.Row;
								}
								if (((span.Row < sortRow) && (sortRow < (span.Row + span.RowCount))))
								{
									sortRow = span.Row;
								}
							}
							int cellViewport = this.GetColumnViewportIndexFromX(x);
							Rectangle cellRect = this.GetCellRectangle(-10, cellViewport, info.HeaderInfo.row, info.HeaderInfo.column);
							// Only columns with an entry in ColumnFilterStates or ColumnSortStates
							// get glyph tests. Other columns report no filter or sort hit.
							if (this.ColumnFilterStates.ContainsKey(info.HeaderInfo.column) || this.ColumnSortStates.ContainsKey(info.HeaderInfo.column))
							{
								if (((info.HeaderInfo.row == filterRow) && sheet.GetColumnAllowFilter(info.HeaderInfo.column)) || ((sheet.AutoSortEnhancedContextMenu && (info.HeaderInfo.row == filterRow)) && (sheet.GetColumnAllowFilter(info.HeaderInfo.column) && sheet.GetColumnAllowAutoSort(info.HeaderInfo.column) && (sheet.AutoFilterMode == AutoFilterMode.EnhancedContextMenu))))
								{
									if (this.ColumnFilterStates.ContainsKey(info.HeaderInfo.column))
									{
										if (this.IsLeftToRight())
										{
											// The filter glyph is a 16x16 square at the right
											// edge, inset by HeaderIndicatorPositionAdjusting and
											// centred vertically. With X 100, Width 80, Height 24
											// and adjust 2, its left edge is 162 and its top is
											// Y+4. Max(0, ...) keeps the offset from going
											// negative when the cell is under 16 high.
											empty = new Rectangle((cellRect.X + cellRect.Width) - delta - HeaderIndicatorPositionAdjusting, cellRect.Y + (Math.Max(0, (cellRect.Height - delta)) / 2), delta, delta);
										}
										else
										{
											empty = new Rectangle(cellRect.X + HeaderIndicatorPositionAdjusting, cellRect.Y + (Math.Max(0, (cellRect.Height - delta)) / 2), delta, delta);
										}
									}
									// When the column has no filter state, empty is still
									// Rectangle.Empty, which contains no point, so the sort test
									// runs.
									if ((empty.Contains(x, y)))
									{
										info.HeaderInfo.inFilter = true;
									}
									else if (((info.HeaderInfo.row == sortRow) && sheet.GetColumnAllowAutoSort(info.HeaderInfo.column)) && this.ColumnSortStates.ContainsKey(info.HeaderInfo.column))
									{
										if (this.IsLeftToRight())
										{
											// On a shared row the sort glyph sits one glyph width
											// further in from the edge than the filter glyph. In
											// left-to-right it is just left of the filter glyph;
											// in right-to-left it is mirrored to the right of it.
											empty = new Rectangle((cellRect.X + cellRect.Width) - (delta * 2) - HeaderIndicatorPositionAdjusting, cellRect.Y + (Math.Max(0, (cellRect.Height - delta)) / 2), delta, delta);
										}
										else
										{
											empty = new Rectangle(cellRect.X + delta + HeaderIndicatorPositionAdjusting, cellRect.Y + (Math.Max(0, (cellRect.Height - delta)) / 2), delta, delta);
										}
										if ((empty.Contains(x, y)))
										{
											info.HeaderInfo.inSort = true;
										}
									}
								}
								else if (((info.HeaderInfo.row == sortRow) && sheet.GetColumnAllowAutoSort(info.HeaderInfo.column)) && this.ColumnSortStates.ContainsKey(info.HeaderInfo.column))
								{
									if (this.IsLeftToRight())
									{
										empty = new Rectangle((cellRect.X + cellRect.Width) - delta - HeaderIndicatorPositionAdjusting, cellRect.Y + (Math.Max(0, (cellRect.Height - delta)) / 2), delta, delta);
									}
									else
									{
										empty = new Rectangle(cellRect.X + HeaderIndicatorPositionAdjusting, cellRect.Y + (Math.Max(0, (cellRect.Height - delta)) / 2), delta, delta);
									}
									if ((empty.Contains(x, y)))
									{
										info.HeaderInfo.inSort = true;
									}
								}
							}
						}
						return info;
					}
				}

				if (!testTypeOnly || hitTestType == HitTestType.FilterCellBar)
				{
					// FindRowInViewport yields the column pane index for the filter bar. Only the
					// column index under x is reported, and a missing band returns with column
					// unset.
					info.columnViewport = viewport.FindRowInViewport(x, y);
					if (info.columnViewport != -2)
					{
						info.hitType = HitTestType.FilterCellBar;
						info.filterBarInfo = new FilterBarHitTestInformation();
						SheetView sheet = GetSheetView();
						if (sheet == null || spreadControl == null)
						{
							return info;
						}
						AxisBand filterBand = this.GetColumnSegmentByViewport(info.ColumnViewport, x);
						if (filterBand == null)
						{
							return info;
						}
						info.filterBarInfo.column = filterBand.Index;
						return info;
					}
				}

				if (!testTypeOnly || hitTestType == HitTestType.FilterHeaderBar)
				{
					if (viewport.ContainsInFrame(x, y))
					{
						info.hitType = HitTestType.FilterHeaderBar;
						return info;
					}
				}
				if (!testTypeOnly || hitTestType == HitTestType.ColumnFooter)
				{
					// The footer path follows the column-header path. It uses
					// GetRowHeaderSegmentEnd and GetRowHeaderCellRowEnd, plus the footer note,
					// cell, style and span models, and has no filter or sort glyphs.
					info.columnViewport = viewport.FindColumnInScrollArea(x, y);
					if (info.columnViewport != -2)
					{
						info.hitType = HitTestType.ColumnFooter;
						info.headerInfo = new HeaderHitTestInformation();
						SheetView sheet = GetSheetView();
						if (sheet == null || spreadControl == null)
						{
							return info;
						}
						SheetSegment rowSegment = this.GetRowHeaderSegmentEnd(y);
						AxisBand columnBand = this.GetColumnSegmentByViewport(info.ColumnViewport, x);
						CellSpan cellSpan = this.GetRowHeaderCellRowEnd(info.ColumnViewport, x, y);
						AxisBand resizeBand = this.FindColumnResizeAt(info.ColumnViewport, x);
						AxisBand leadingResizeBand = (info.ColumnViewport == 0) ? this.FindColumnResizeAt(-1, x) : null;
						AxisBand edgeResizeBand = ((info.ColumnViewport == -1) || (info.ColumnViewport == 0)) ? this.FindColumnResizeHandle(x) : null;
						if (resizeBand != null)
						{
							info.HeaderInfo.inColumnResize = true;
							info.HeaderInfo.resizingColumn = resizeBand.Index;
						}
						else if ((leadingResizeBand != null) && sheet.GetColumnSizeable(leadingResizeBand.Index))
						{
							info.HeaderInfo.inColumnResize = true;
							info.HeaderInfo.resizingColumn = leadingResizeBand.Index;
						}
						else if (edgeResizeBand != null)
						{
							info.HeaderInfo.inColumnResize = true;
							info.HeaderInfo.resizingColumn = -1;
						}
						if ((rowSegment != null) && (columnBand != null))
						{
							int cellLeft;
							int cellTop;
							int cellWidth;
							int cellHeight;
							if (cellSpan != null)
							{
								info.HeaderInfo.row = cellSpan.p_c;
								info.HeaderInfo.column = cellSpan.p_d;
								cellLeft = cellSpan.p_l;
								cellTop = cellSpan.p_m;
								cellWidth = cellSpan.p_p;
								cellHeight = cellSpan.p_q;
							}
							else
							{
								info.HeaderInfo.row = rowSegment.Index;
								info.HeaderInfo.column = columnBand.Index;
								cellLeft = columnBand.Start;
								cellTop = rowSegment.Origin;
								cellWidth = columnBand.Size;
								cellHeight = rowSegment.Size;
							}
							string note = sheet.ColumnFooterDataModel.GetNote(info.HeaderInfo.Row, sheet.GetModelColumnFromViewColumn(info.HeaderInfo.Column));
							if ((CellNoteIndicatorVisible && note != null) && ((note.Length != 0) && (sheet.ColumnFooter.Cells[info.HeaderInfo.Row, info.HeaderInfo.Column].NoteStyle != NoteStyle.Hidden)))
							{
								Cell cell = sheet.ColumnFooter.Cells[info.HeaderInfo.Row, info.HeaderInfo.Column];
								Size noteIndicatorSize = Size.Empty;
								if (cell != null)
								{
									StyleInfo cellInfo = sheet.ColumnFooterStyleModel.GetCompositeInfo(info.HeaderInfo.Row, info.HeaderInfo.Column, -1, null);
									if (cellInfo != null)
									{
										noteIndicatorSize = cellInfo.NoteIndicatorSize;
									}
									else
									{
										noteIndicatorSize = cell.NoteIndicatorSize;
									}
									noteIndicatorSize.Width++;
									noteIndicatorSize.Height++;
								}
								int noteIndicatorWidth = Math.Min(noteIndicatorSize.Width, cellWidth);
								int noteIndicatorHeight = Math.Min(noteIndicatorSize.Height, cellHeight);
								noteIndicatorWidth = DoubleMath.CeilToInt((float)((float)(noteIndicatorWidth * ScaleDimensionX)));
								noteIndicatorHeight = DoubleMath.CeilToInt((float)((float)(noteIndicatorHeight * ScaleDimensionX)));
								Rectangle rectangle4 = new Rectangle(((cellLeft + cellWidth) - noteIndicatorWidth), cellTop, noteIndicatorWidth, noteIndicatorHeight);
								if (!this.IsLeftToRight())
								{
									rectangle4 = new Rectangle(cellLeft, cellTop, noteIndicatorWidth, noteIndicatorHeight);
								}
								if ((rectangle4.Contains(x, y)))
								{
									info.HeaderInfo.inNoteIndicator = true;
								}
							}
							// As in the header, a footer span starting on another row moves row
							// and column to the span's anchor.
							CellRange span2 = sheet.ColumnFooterSpanModel.Find(info.HeaderInfo.row, info.HeaderInfo.Column);
							if ((span2 != null) && (span2.Row != info.HeaderInfo.Row))
							{
								info.HeaderInfo.row = span2.Row;
								info.HeaderInfo.column = span2.Column;
							}
						}
						return info;
					}
				}
				if (!testTypeOnly || hitTestType == HitTestType.Viewport)
				{
					// A cell hit needs both a row pane and a column pane. Otherwise control goes
					// on to the split-bar tests.
					info.rowViewport = viewport.FindRowForCell(x, y);
					if (info.rowViewport != -2)
					{
						info.columnViewport = viewport.FindColumnForCell(x, y);
						if (info.columnViewport != -2)
						{
							info.hitType = HitTestType.Viewport;
							info.viewportInfo = new ViewportHitTestInformation();
							SheetView sheet = this.GetSheetView();
							if (sheet == null)
							{
								return info;
							}
							// The area field is assigned step by step, and a later match
							// overwrites an earlier one. The order is notes container Kind4, shape
							// or drawing Kind6, then drag-fill Kind2, drag-drop Kind3 or fill
							// bounds Kind1, note indicator Kind5, and reserved object Kind7.
							if ((sheet.NotesContainer != null))
							{
								PSObject notesContainerObject = sheet.NotesContainer.ChildContains(new Point(x, y), true);
								if ((notesContainerObject != null))
								{
									info.ViewportInfo.area = ColumnKind.Kind4;
								}
							}
							bool shapeHit = false;
							// With the enhanced shape engine, the point is passed to HitTest3 on
							// the control's _br object. A result other than -1 stores the shape
							// info and skips the drawing-container test.
							if (spreadControl.Features.EnhancedShapeEngine)
							{
								var row = info.rowViewport;
								var col = info.columnViewport;
								var gcSheetView = spreadControl._br;
								var shapeHitTest = gcSheetView.HitTest3(this, row, col, sheet.Worksheet, x, y);
								if (shapeHitTest.HitTest != -1)
								{
									info.ViewportInfo.area = ColumnKind.Kind6;
									info.ViewportInfo.EnhancedShapeInfo = shapeHitTest;
									shapeHit = true;
								}
							}
							if (!shapeHit && (sheet.DrawingContainer != null))
							{
								// Drawing-container hits use the point after
								// AdjustPointForViewport, while the notes container above is
								// tested with the raw point.
								Point containerPoint = sheet.DrawingContainer.AdjustPointForViewport(new Point(x, y));
								PSObject drawingContainerObject = sheet.DrawingContainer.ChildContains(containerPoint, true);
								if ((drawingContainerObject != null))
								{
									info.ViewportInfo.area = ColumnKind.Kind6;
								}
							}
							SheetSegment partialRowHeaderViewport = this.GetRowSegmentByViewport(info.RowViewport, y);
							AxisBand partialColumnHeaderViewport = this.GetColumnSegmentByViewport(info.ColumnViewport, x);
							CellSpan leftTopHeaderIntersection = this.GetCellEnd(info.RowViewport, info.ColumnViewport, x, y);
							// Cell details are computed only when both segments exist and have
							// non-negative indices. Otherwise the result keeps just the area set
							// by the container and shape tests.
							if ((partialRowHeaderViewport != null) && (partialColumnHeaderViewport != null) && (((partialRowHeaderViewport.Index > -1) && (partialColumnHeaderViewport.Index > -1))))
							{
								int left;
								int top;
								int delta;
								int deltaX;
								// The span from GetCellEnd is used only when its p_e field is 0.
								// Any other value falls back to the single cell's segment and
								// band.
								if ((leftTopHeaderIntersection != null) && (leftTopHeaderIntersection.p_e == 0))
								{
									info.ViewportInfo.row = leftTopHeaderIntersection.p_c;
									info.ViewportInfo.column = leftTopHeaderIntersection.p_d;
									left = leftTopHeaderIntersection.p_l;
									top = leftTopHeaderIntersection.p_m;
									delta = leftTopHeaderIntersection.p_p;
									deltaX = leftTopHeaderIntersection.p_q;
								}
								else
								{
									info.ViewportInfo.row = partialRowHeaderViewport.Index;
									info.ViewportInfo.column = partialColumnHeaderViewport.Index;
									left = partialColumnHeaderViewport.Start;
									top = partialRowHeaderViewport.Origin;
									delta = partialColumnHeaderViewport.Size;
									deltaX = partialRowHeaderViewport.Size;
								}

								// The composite style is looked up by model row and model column,
								// with alternating-row index row % AltRowCount. Its appearance
								// falls back to the control font when it has none.
								StyleInfo cellInfo = sheet.StyleModel.GetCompositeInfo(sheet.GetModelRowFromViewRow(info.ViewportInfo.row), sheet.GetModelColumnFromViewColumn(info.ViewportInfo.Column), (info.ViewportInfo.row % sheet.StyleModel.AltRowCount), null);
								Appearance cellAppearance = cellInfo.GetAppearance(null);
								if (cellAppearance.Font == null)
								{
									cellAppearance.Font = spreadControl.Font;
								}
								object val = sheet.GetValue(info.ViewportInfo.row, info.ViewportInfo.Column);

								// The graphics object from CreateGraphics is used only by the
								// editor test below and is disposed at the end of this block.
								Graphics graphics = spreadControl.CreateGraphics();

								string note = sheet.GetNote(info.ViewportInfo.row, info.ViewportInfo.Column);
								// These three checks form one if/else chain, so at most one of
								// drag-fill indicator, drag-drop edge and active fill bounds is
								// reported. Read-only operation mode blocks the first two.
								if ((AllowEdits && this.IsDragFillIndicatorHit(info.RowViewport, info.ColumnViewport, x, y)) && (sheet.EffectiveOperationMode != OperationMode.ReadOnly))
								{
									info.ViewportInfo.area = ColumnKind.Kind2;
								}
								else if ((EffectiveAllowDragDrop && this.ApplyActiveSelectionRange(x, y, info.ViewportInfo.row, info.ViewportInfo.Column, left, top, delta, deltaX)) && (sheet.EffectiveOperationMode != OperationMode.ReadOnly))
								{
									info.ViewportInfo.area = ColumnKind.Kind3;
								}
								else if ((AllowEdits && this.IsDragFillAllowed()) && !skipEditorCleanup)
								{
									FillRegion cellAttachment = this.GetActiveDragFillState();
									if (cellAttachment != null)
									{
										Rectangle cellAttachRect = this.GetDragFillBounds(cellAttachment, cellAttachment.IsDirty);
										// Both edges are inclusive here, unlike
										// Rectangle.Contains, so a point exactly on Right or
										// Bottom of the fill bounds still counts.
										if (cellAttachRect.X <= x && x <= cellAttachRect.Right && cellAttachRect.Y <= y && y <= cellAttachRect.Bottom)
										{
											info.ViewportInfo.area = ColumnKind.Kind1;
										}
									}
								}

								// The note indicator is skipped when the cell under the point is
								// the one being edited, that is, in edit mode with the same panes
								// and same active row and column. Unlike the header paths, only
								// the PopupNote style qualifies here.
								if ((!this.EditMode || (this.GetActiveRowPane() != info.RowViewport)) || ((this.GetActiveColumnPane() != info.ColumnViewport) || ((this.ActiveRow != info.ViewportInfo.row) || (this.ActiveColumn != info.ViewportInfo.column))))
								{
									if ((((CellNoteIndicatorVisible && note != null) && ((note.Length != 0) && (sheet.GetNoteStyle(info.ViewportInfo.row, info.ViewportInfo.column) == NoteStyle.PopupNote)))))
									{
										Cell dataCell = sheet.Cells[info.ViewportInfo.row, info.ViewportInfo.column];
										Size noteIndicatorSize = Size.Empty;
										if (dataCell != null)
										{
											// The composite style's indicator size is preferred
											// over the cell's. Sizing and placement then follow
											// the header rule, using the cell width and height
											// held in delta and deltaX.
											if (cellInfo != null)
											{
												noteIndicatorSize = cellInfo.NoteIndicatorSize;
											}
											else
											{
												noteIndicatorSize = dataCell.NoteIndicatorSize;
											}
											noteIndicatorSize.Width++;
											noteIndicatorSize.Height++;
										}
										int noteIndicatorWidth = Math.Min(noteIndicatorSize.Width, delta);
										int noteIndicatorHeight = Math.Min(noteIndicatorSize.Height, deltaX);
										noteIndicatorWidth = DoubleMath.CeilToInt((float)((float)(noteIndicatorWidth * ScaleDimensionX)));
										noteIndicatorHeight = DoubleMath.CeilToInt((float)((float)(noteIndicatorHeight * ScaleDimensionX)));
										Rectangle rectangle5 = new Rectangle(((left + delta) - noteIndicatorWidth), top, noteIndicatorWidth, noteIndicatorHeight);
										if (!this.IsLeftToRight())
										{
											rectangle5 = new Rectangle(left, top, noteIndicatorWidth, noteIndicatorHeight);
										}
										if ((rectangle5.Contains(x, y)))
										{
											info.ViewportInfo.area = ColumnKind.Kind5;
										}
									}
								}
								object reservedObject = null;
								// The appearance is marked right-to-left before the editor's
								// reserved-location test so the editor sees the mirrored layout.
								if (!this.IsLeftToRight())
								{
									cellAppearance.RightToLeft = true;
								}

								GridLine horizontalGridLine = sheet.HorizontalGridLine;
								GridLine verticalGridLine = sheet.VerticalGridLine;
								var xoverRect = this.GetCellBounds(sheet, cellInfo.Border, verticalGridLine, horizontalGridLine, left, top, delta, deltaX);
								int xOver = xoverRect.X;
								int yOver = xoverRect.Y;
								int widthOver = xoverRect.Width;
								int heightOver = xoverRect.Height;

								// When the style has no renderer, the active skin's Renderer is
								// used. Only renderers implementing IReservedMouseSupport are
								// asked for a reserved object, through a synthetic MouseEventArgs
								// with no buttons.
								var spreadRenderer = cellInfo.Renderer;
								if (spreadRenderer == null)
								{
									spreadRenderer = spreadControl.ActiveSkin.Renderer;
								}

								var reservedRenderer = spreadRenderer as IReservedMouseSupport;
								if (reservedRenderer != null)
								{
									var mouseArgs = new MouseEventArgs(MouseButtons.None, 0, x, y, 0);
									reservedObject = reservedRenderer.GetReservedObject(mouseArgs, Keys.None, new Rectangle(xOver, yOver, widthOver, heightOver), sheet, info.ViewportInfo.row, info.ViewportInfo.column, val);
									if (reservedObject != null)
									{
										info.ViewportInfo.area = ColumnKind.Kind7;
										info.ViewportInfo.hitData = reservedObject;
									}
								}

								// The editor is consulted only when the renderer reported nothing,
								// a pivot cell exists there and the style has an editor. Its
								// result becomes Kind7 only in row mode and for an unlocked cell.
								if (reservedObject == null)
								{

									if ((HasPivotCellAt(sheet, info.ViewportInfo.row, info.ViewportInfo.column) && (cellInfo.Editor != null)))
									{
										reservedObject = cellInfo.Editor.IsReservedLocation(graphics, x, y, new Rectangle(xOver, yOver, widthOver, heightOver), cellAppearance, val, ScaleDimensionX);
									}

									if ((IsRowModeActive() && !cellInfo.Locked) && (reservedObject != null))
									{
										info.ViewportInfo.area = ColumnKind.Kind7;
										info.ViewportInfo.hitData = reservedObject;
									}
								}
								graphics.Dispose();
							}
							return info;
						}
					}
				}


				// Each split bar and split box has its own layout finder. A hit stores the found
				// index in rowViewport or columnViewport and returns with only hitType set.
				if (!testTypeOnly || hitTestType == HitTestType.RowSplitBar)
				{
					info.rowViewport = viewport.FindRowSpanIndex(x, y);
					if (info.rowViewport != -2)
					{
						info.hitType = HitTestType.RowSplitBar;
						return info;
					}
				}

				if (!testTypeOnly || hitTestType == HitTestType.ColumnSplitBar)
				{
					info.columnViewport = viewport.FindColumnSpanIndex(x, y);
					if (info.columnViewport != -2)
					{
						info.hitType = HitTestType.ColumnSplitBar;
						return info;
					}
				}

				if (!testTypeOnly || hitTestType == HitTestType.RowSplitBox)
				{
					info.rowViewport = viewport.FindRowBandIndex(x, y);
					if (info.rowViewport != -2)
					{
						info.hitType = HitTestType.RowSplitBox;
						return info;
					}
				}

				if (!testTypeOnly || hitTestType == HitTestType.ColumnSplitBox)
				{
					info.columnViewport = viewport.FindColumnBandIndex(x, y);
					if (info.columnViewport != -2)
					{
						info.hitType = HitTestType.ColumnSplitBox;
						return info;
					}
				}

				if (!testTypeOnly || hitTestType == HitTestType.TabSplitBox)
				{
					if (viewport.ContainsInHeader(x, y))
					{
						info.hitType = HitTestType.TabSplitBox;
						return info;
					}
				}

				// This later title-bar test returns TitleBar once every earlier block has failed
				// to claim the point. It does not create a new titleBarInfo.
				if (!testTypeOnly || hitTestType == HitTestType.TitleBar)
				{
					if (viewport.IsInTrailerRow(x, y))
					{
						info.hitType = HitTestType.TitleBar;
						return info;
					}
				}
				// No region claimed the point, so Empty is reported, with any pane index left by
				// an earlier finder call still in the result.
				info.hitType = HitTestType.Empty;
			}
			else
			{
				info.hitType = HitTestType.Empty;
			}

			return info;
		}
	}
}
