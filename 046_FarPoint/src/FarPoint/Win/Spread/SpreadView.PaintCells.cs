/*
 * Paints the cells and gridlines of one sheet area: the main viewport, the row header, the column
 * header or the column footer, either on screen or for printing to a GDI+ or PDF surface.
 * PaintSheetView works out a clip rectangle for the area, saves the surface state, widens the clip
 * by the gridline insets, runs PaintCells, releases the painter's brushes and restores the state.
 * PaintCells briefly adds the next hidden-side row and column to the shared layout lists so edge
 * gridlines are drawn. It then walks every row, column and span entry and hands rectangles and
 * edge flags to a BorderPainter, and removes the added entries at the end. The remaining members
 * return painter instances, test whether a header cell falls in a selected span, and clear entries
 * of the per-pane conditional format cache.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.ComponentModel;
using System.Collections;
using FarPoint.Win;
using FarPoint.Win.Spread.Design;
using System.Windows.Forms;
using System.ComponentModel.Design;
using FarPoint.PDF;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.CellType;
using GrapeCity.Spreadsheet.Win;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.UI;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.Charts;
using GrapeCity.Spreadsheet.Data;
using GrapeCity.Native;
using GrapeCity.Drawing;
using Rectangle = System.Drawing.Rectangle;

namespace FarPoint.Win.Spread
{
    public partial class SpreadView
    {
		/// <summary>
		/// Entry point for one pane. Both the printing and screen branches only build a clip
		/// rectangle; the actual cell work happens in PaintCells, bracketed by a Save/Restore of
		/// whichever surface is in use.
		/// </summary>
		private void PaintSheetView(SpreadCellPainter renderState, bool forPrinting, BorderPainter rowOrColumn, bool drawAdjacent)
		{
			SheetView viewInfo = this.GetSheetView();
			// With no sheet view nothing is painted, and the painter's brushes are not released
			// either.
			if (viewInfo == null)
				return;

			WorksheetSubType subType = renderState.SheetSubType;
			Worksheet worksheet = (Worksheet)renderState.Worksheet;
			GrapeCity.Native.WindowsGraphics windowsGraphics = renderState.WindowGraphics;
			RowSegmentList rowCol = renderState.RowLayout;
			ColumnSegmentList columns = renderState.ColumnLayout;
			Graphics graphics = ((SpreadWindowGraphics)windowsGraphics).DeviceContext as System.Drawing.Graphics;
			PdfGraphics graphics2 = renderState.PdfGraphics;
			GridLayout2 pane = GetViewportLayout(true);

			int topRow = renderState.BaseRow;
			int leftCol = renderState.BaseColumn;
			// The clip stays empty when printing; PaintCells only compares paint rectangles
			// against it on screen, so the empty value is never used to reject cells.
			RectangleF clip = RectangleF.Empty;
			if (!forPrinting)
			{
				clip = graphics.ClipBounds;
				// The clip grows by one pixel on every side, so cells whose edge lies on the clip
				// border still intersect it. For example, a clip of (0, 0, 100, 50) becomes (-1,
				// -1, 102, 52).
				clip.Inflate(1, 1);
			};

			// On screen nothing is painted unless a viewport layout exists; printing does not need
			// one.
			if (forPrinting || pane != null)
			{
				int count = rowCol.Count;
				int numColumns = columns.Count;
                // PaintCells reads the first and last entries of both lists without checking, so
                // both counts must be positive before it is called.
                if ((count > 0) && (numColumns > 0))
				{
					GraphicsState graphicsState = null;
					object saveGraphicsState = null;
					// Exactly one surface is saved: the PDF graphics when present, otherwise the
					// GDI+ graphics. The matching Restore at the end undoes the clip changes made
					// below.
					if (graphics2 != null)
						saveGraphicsState = graphics2.Save();
					else
						graphicsState = graphics.Save();
					Rectangle rect = Rectangle.Empty;

					if (forPrinting)
					{
						SheetView printSheet = renderState.SourceSheetView;
						Rectangle pageBounds = Rectangle.Empty;
						bool showBorder = viewInfo.PrintInfo.ShowBorder;
						int height;
						pageBounds = Rectangle.Truncate(GetPrintRegion(renderState, showBorder, out height));
						bool padeCustomized = this.spreadControl.IsExcelLayout;
						switch (subType)
						{
							case WorksheetSubType.None:
								// Printing Cell
								int printOutX;
								int printOutWidth;
								if (IsLeftToRight())
								{
									// Left edge and width of the printed cell area. A column index
									// of -1 selects the RowsOnPage/CurrentRow values, otherwise
									// the printable bounds and span width are used. Without a
									// border the area starts 2 pixels further left and is 4 pixels
									// wider, e.g. X 50 and width 300 become 48 and 304.
									printOutX = (leftCol == -1 ? printSheet.PrintInfo.RowsOnPage + (int)printSheet.PrintInfo.HeaderOffset : (int)printSheet.PrintInfo.PrintableBounds.X + (int)printSheet.PrintInfo.HeaderOffset) - (showBorder ? 0 : 2);
									printOutWidth = (leftCol == -1 ? printSheet.PrintInfo.CurrentRow : pageBounds.Width - printSheet.PrintInfo.CurrentRow - RoundToInt(printSheet.PrintInfo.SpanBounds.Width)) + (viewInfo.PrintInfo.ShowBorder ? 0 : 4);
								}
								else
								{
									// Right-to-left variant: the header offset is not added to X,
									// and the width is measured back from the page's right edge,
									// adjusted by one pixel depending on ShowRowHeaders.
									printOutX = (leftCol == -1 ? printSheet.PrintInfo.RowsOnPage : pageBounds.X) - (viewInfo.PrintInfo.ShowBorder ? 0 : 2);
									printOutWidth = leftCol == -1 ? printSheet.PrintInfo.CurrentRow + (viewInfo.PrintInfo.ShowBorder ? 0 : 4) : pageBounds.Right + (printSheet.PrintInfo.ShowRowHeaders ? -1 : 1) - printSheet.PrintInfo.CurrentRow - RoundToInt(printSheet.PrintInfo.SpanBounds.Width) - printOutX;
								}

								// Top edge uses ColumnsOnPage plus FooterOffset when the row index
								// is -1, otherwise the header Y offset for the current page; it
								// shifts up by 2 when there is no border.
								int printOutY = (topRow == -1 ? printSheet.PrintInfo.ColumnsOnPage + (int)printSheet.PrintInfo.FooterOffset : (int)this.spreadControl.GetHeaderOffsetY(printSheet, printSheet.PrintInfo.currentPageIndex, topRow)) - (showBorder ? 0 : 2);
								int printOutHeight;
								// Height is chosen in order: row index -1, Excel-style layout,
								// first page with a different first-page header, odd page index
								// with odd/even headers, then the default. Each later case
								// subtracts CurrentColumn and two bounds heights from the page
								// height, and all cases add 4 when there is no border.
								if (topRow == -1)
									printOutHeight = printSheet.PrintInfo.CurrentColumn + (viewInfo.PrintInfo.ShowBorder ? 0 : 4);
								else if (padeCustomized)
									printOutHeight = pageBounds.Height - printSheet.PrintInfo.CurrentColumn - RoundToInt(printSheet.PrintInfo.ShapeBounds.Height) - RoundToInt(printSheet.PrintInfo.ColumnHeaderBounds.Height) + (viewInfo.PrintInfo.ShowBorder ? 0 : 4);
								else if (worksheet.PageSetup.DifferentFirstPageHeaderFooter && printSheet.PrintInfo.currentPageIndex == 0)
									printOutHeight = pageBounds.Height - printSheet.PrintInfo.CurrentColumn - RoundToInt(printSheet.PrintInfo.CornerBounds.Height) - RoundToInt(printSheet.PrintInfo.ColumnFooterBounds.Height) + (viewInfo.PrintInfo.ShowBorder ? 0 : 4);
								else if (worksheet.PageSetup.OddAndEvenPagesHeaderFooter && printSheet.PrintInfo.currentPageIndex % 2 == 1)
									printOutHeight = pageBounds.Height - printSheet.PrintInfo.CurrentColumn - RoundToInt(printSheet.PrintInfo.ContentAreaBounds.Height) - RoundToInt(printSheet.PrintInfo.RowHeaderBounds.Height) + (viewInfo.PrintInfo.ShowBorder ? 0 : 4);
								else
									printOutHeight = pageBounds.Height - printSheet.PrintInfo.CurrentColumn - RoundToInt(printSheet.PrintInfo.ShapeBounds.Height) - RoundToInt(printSheet.PrintInfo.ColumnHeaderBounds.Height) + (viewInfo.PrintInfo.ShowBorder ? 0 : 4);
								rect = new Rectangle(printOutX, printOutY, printOutWidth, printOutHeight);
								// The PDF surface always receives this clip; the GDI+ surface only
								// when IsSheetViewMissing returns true.
								if (graphics2 != null)
									graphics2.SetClip(rect);
                                else if (IsSheetViewMissing())
									graphics.SetClip(rect);

								break;
							case WorksheetSubType.RowHeader:
								// Printing Row Header
								RectangleF rowPrintOutRectF = this.spreadControl.GetHeaderBounds(printSheet, printSheet.PrintInfo.currentPageIndex, true);
								int rowPrintoutY = (int)rowPrintOutRectF.Y;
								int rowPrintOutHeight = RoundToInt(rowPrintOutRectF.Height);
								if (viewInfo.PrintInfo.ShowBorder)
								{
									if (IsLeftToRight())
									{
										rect = new Rectangle((int)printSheet.PrintInfo.SpanBounds.X + (int)printSheet.PrintInfo.HeaderOffset,
											rowPrintoutY,
											RoundToInt(printSheet.PrintInfo.SpanBounds.Width),
											pageBounds.Bottom - rowPrintoutY);
									}
									else
									{
										rect = new Rectangle((int)printSheet.PrintInfo.SpanBounds.X - (int)printSheet.PrintInfo.HeaderOffset,
											rowPrintoutY,
											RoundToInt(printSheet.PrintInfo.SpanBounds.Width),
											pageBounds.Bottom - rowPrintoutY);
									}
								}
								else
								{
									if (IsLeftToRight())
										rect = new Rectangle((int)printSheet.PrintInfo.SpanBounds.X + (int)printSheet.PrintInfo.HeaderOffset,
											rowPrintoutY,
											RoundToInt(printSheet.PrintInfo.SpanBounds.Width),
											rowPrintOutHeight);
									else
										rect = new Rectangle((int)printSheet.PrintInfo.SpanBounds.X - (int)printSheet.PrintInfo.HeaderOffset,
											rowPrintoutY,
											RoundToInt(printSheet.PrintInfo.SpanBounds.Width),
											rowPrintOutHeight);
								}
								break;
							case WorksheetSubType.ColumnHeader:
								// Printing Column Header
								RectangleF colPrintOutRectF = this.spreadControl.GetFooterBounds(printSheet, printSheet.PrintInfo.currentPageIndex, true);
								int colPrintoutY = (int)colPrintOutRectF.Y;
								int colPrintOutHeight = RoundToInt(colPrintOutRectF.Height);
								if (viewInfo.PrintInfo.ShowBorder)
								{
									if (IsLeftToRight())
									{
										rect = new Rectangle((int)printSheet.PrintInfo.ShapeBounds.X + (int)printSheet.PrintInfo.HeaderOffset,
											   colPrintoutY,
											   pageBounds.Right - ((int)printSheet.PrintInfo.ShapeBounds.X + (int)printSheet.PrintInfo.HeaderOffset),
											   colPrintOutHeight);
									}
									else
									{
										rect = new Rectangle(pageBounds.X,
											   colPrintoutY,
											   pageBounds.Width - RoundToInt(printSheet.PrintInfo.SpanBounds.Width) - 1,
											   colPrintOutHeight);
									}
								}
								else
								{
									if (IsLeftToRight())
										rect = new Rectangle((int)printSheet.PrintInfo.ShapeBounds.X + (int)printSheet.PrintInfo.HeaderOffset,
											   colPrintoutY,
											   RoundToInt(printSheet.PrintInfo.ShapeBounds.Width),
											   colPrintOutHeight);
									else
										rect = new Rectangle((int)printSheet.PrintInfo.ShapeBounds.X - (int)printSheet.PrintInfo.HeaderOffset,
											   colPrintoutY,
											   RoundToInt(printSheet.PrintInfo.ShapeBounds.Width),
											   colPrintOutHeight);
								}
								break;
							case WorksheetSubType.ColumnFooter:
								// Printing ColumnFooter
								RectangleF colFooterPrintOutRectF = this.spreadControl.GetColumnFooterPrintBounds(printSheet, printSheet.PrintInfo.currentPageIndex, true);
								int colFooterPrintoutY = (int)colFooterPrintOutRectF.Y;
								int colFooterPrintOutHeight = RoundToInt(colFooterPrintOutRectF.Height);
								if (viewInfo.PrintInfo.ShowBorder)
								{
									if (IsLeftToRight())
									{
										rect = new Rectangle((int)printSheet.PrintInfo.ColumnHeaderBounds.X + (int)printSheet.PrintInfo.HeaderOffset,
											       colFooterPrintoutY,
											       pageBounds.Right - ((int)printSheet.PrintInfo.ColumnHeaderBounds.X + (int)printSheet.PrintInfo.HeaderOffset),
											       colFooterPrintOutHeight);
									}
									else
									{
										rect = new Rectangle(pageBounds.X,
											   colFooterPrintoutY,
											   pageBounds.Width - ((int)printSheet.PrintInfo.ColumnHeaderBounds.X - (int)printSheet.PrintInfo.HeaderOffset),
											   colFooterPrintOutHeight);
									}
								}
								else
								{
									if (IsLeftToRight())
										rect = new Rectangle((int)printSheet.PrintInfo.ColumnHeaderBounds.X + (int)printSheet.PrintInfo.HeaderOffset,
											       colFooterPrintoutY,
											       RoundToInt(printSheet.PrintInfo.ColumnHeaderBounds.Width),
											       colFooterPrintOutHeight);
									else
										rect = new Rectangle((int)printSheet.PrintInfo.ColumnHeaderBounds.X - (int)printSheet.PrintInfo.HeaderOffset,
											       colFooterPrintoutY,
											       RoundToInt(printSheet.PrintInfo.ColumnHeaderBounds.Width),
											       colFooterPrintOutHeight);
								}
								break;
							// Any other sub type leaves the rectangle empty.
							default:
								break;
						}
					}
					else
					{
						// On screen the rectangle comes from the pane layout helpers for the given
						// top row and left column of this pane.
						switch (subType)
						{
							case WorksheetSubType.None:
								rect = GetViewportRectangle(topRow, leftCol, false);
								break;
							case WorksheetSubType.ColumnHeader:
								rect = new Rectangle(GetColumnPaneXOffset(leftCol),
									GetRowHeaderTotalWidth(),
									GetColumnPaneWidth(leftCol),
									GetColumnHeaderHeight());
								break;
							case WorksheetSubType.RowHeader:
								rect = new Rectangle(GetRowHeaderAreaHeight(), GetRowPaneYOffset(topRow), GetRowHeaderWidth(), GetRowPaneHeight(topRow));
								break;
							case WorksheetSubType.ColumnFooter:
								rect = new Rectangle(GetColumnPaneX(leftCol), GetColumnHeaderBandWidth(), GetColumnPaneWidthAt(leftCol), GetColumnHeaderTotalHeight());
								break;
						}
					}

					int lineSize1 = 0;
					int lineSize2 = 0;
					int lineSize0 = 0;
					int lineSize3 = 0;
					GridLine horzGridLine = viewInfo.HorizontalGridLine;
					GridLine vertGridLine = viewInfo.VerticalGridLine;
					// The four gridline sizes come from the sheet's horizontal and vertical
					// gridlines; ComputeBorderSizes turns three of them into right, left and
					// bottom insets.
					GetGridLineSizes(viewInfo, vertGridLine, horzGridLine, out lineSize0, out lineSize1, out lineSize2, out lineSize3);

					int rightInset = 0;
					int leftInset = 0;
					int bottomInset = 0;
                    ComputeBorderSizes(lineSize1, lineSize2, lineSize3, out rightInset, out leftInset, out bottomInset);

					// flag3 is false only when printing the main cell area without a border; in
					// that case the clip set in the printing switch is kept unchanged.
					bool flag3 = subType != WorksheetSubType.None || !forPrinting || viewInfo.PrintInfo.ShowBorder;

					if (flag3)
					{
						if (graphics2 != null)
						{
							// The PDF clip is widened so gridlines lying on the area's boundary
							// are not cut off. For example, (10, 20, 100, 50) with all insets 1
							// becomes (9, 20, 102, 51). The GDI+ branch clips to the unwidened
							// rectangle.
							rect = new Rectangle(rect.X - leftInset, rect.Y, rect.Width + rightInset + leftInset, rect.Height + bottomInset);
							graphics2.SetClip(rect);
						}
                        else if (IsSheetViewMissing())
							graphics.SetClip(rect);
					}

                    // PaintCells reads the clip just set here back through Graphics.ClipBounds, so
                    // the clip must be in place before this call.
                    PaintCells(renderState, rowOrColumn, clip, topRow, leftCol, drawAdjacent);

                    // Brushes the painter created during PaintCells are freed before the surface
                    // state is restored.
                    rowOrColumn.ReleaseBrushes();

					if (graphics2 != null)
						graphics2.Restore(saveGraphicsState);
					else
						graphics.Restore(graphicsState);
				}
			}
		}

		/// <summary>
		/// Draws every cell in the render state's row and column layouts. The forced viewport row
		/// and column are -1 for a pane that may extend into pinned rows or columns;
		/// rowOrColumnClipBounds filters cells only on screen.
		/// </summary>
		private void PaintCells(SpreadCellPainter renderState, BorderPainter rowOrColumnRenderer, RectangleF rowOrColumnClipBounds, int firstForcedViewportRow, int firstForcedViewportColumn, bool drawAdjacent)
		{
			SheetView viewInfo = renderState.SourceSheetView;
			Graphics graphics = renderState.Graphics;
            Worksheet activeWorksheet = (Worksheet)renderState.Worksheet;
			
			WorksheetSubType subType = renderState.SheetSubType;
			bool bInColOrRow = (subType == WorksheetSubType.ColumnHeader || subType == WorksheetSubType.ColumnFooter);
			bool bInRow = (subType == WorksheetSubType.RowHeader);
			bool isPrinting = renderState.IsPrinting;

			// Clip of the current surface, widened below by the same insets as in PaintSheetView.
			// Header rows and columns are tested against this widened rectangle to decide whether
			// they are visited.
			Rectangle rectangle2 = Rectangle.Truncate(graphics.ClipBounds);
			int cellHeight = 0;
			int cellWidth = 0;
			int cellY = 0;
			int cellX = 0;
			CellSpanInfo span;

			GridLine horzGridLine = viewInfo.HorizontalGridLine;
			GridLine vertGridLine = viewInfo.VerticalGridLine;

			int lineSize0 = 0;
			int lineSize1 = 0;
			int lineSize2 = 0;
			int lineSize3 = 0;
			this.GetGridLineSizes(viewInfo, vertGridLine, horzGridLine, out lineSize0, out lineSize1, out lineSize2, out lineSize3);

			int rightInset = 0;
			int leftInset = 0;
			int bottomInset = 0;
            this.ComputeBorderSizes(lineSize1, lineSize2, lineSize3, out rightInset, out leftInset, out bottomInset);
			
            var clipRect = new Rectangle(rectangle2.X - leftInset, rectangle2.Y, rectangle2.Width + rightInset + leftInset, rectangle2.Height + bottomInset);
            // Header highlighting below needs flag5 (PaintSelectionBorder), flag4
            // (PaintSelectionHeader), and a mode other than ReadOnly; flag1 adds the extra
            // selection tests.
            bool flag5 = Owner.PaintSelectionBorder;
			bool flag4 = Owner.PaintSelectionHeader;
			OperationMode operationMode = viewInfo.OperationModeInternal;
			bool flag1 = CanPaintSelectionBlock();
			// With the Enhanced zero-size indicator, zero-height rows and zero-width columns in
			// headers are not skipped outright but go through the grip logic below.
			bool useResizeZero = this.spreadControl.ResizeZeroIndicator == FarPoint.Win.Spread.ResizeZeroIndicator.Enhanced;
			bool bEndLine_Row, bEndLine_Col;
			bEndLine_Row = bEndLine_Col = false;
			bool bDrawStartLine_Row = false;
			bool bDrawStartLine_Col = false;
			bool bDrawEndLine_Row = false;
			bool bDrawEndLine_Col = false;

			BandRange rc, rc0, rcn, rcb;
			ColumnSegment cn, cb, cn0, cnn;
			
			RowSegmentList rowCol = renderState.RowLayout;
			ColumnSegmentList columns = renderState.ColumnLayout;
			CellLayout columnPanes = renderState.MergeLayout;
			int totalRows = rowCol.Count;
			int totalColumns = columns.Count;
			// These first and last entries are taken before any adjacent entries are inserted, so
			// they keep referring to the real visible range for ComputeEdgeFlags.
			rc0 = rowCol[0];
			rcn = rowCol[totalRows - 1];
			cn0 = columns[0];
			cnn = columns[totalColumns - 1];

			// The visible index range is also fixed before insertion. A row or column outside it
			// later marks an added adjacent entry, which selects a different PaintBorders call.
			int minVisibleRowNo = rowCol[0].Origin;
			int maxVisibleRowNo = rowCol[totalRows - 1].Origin;
			int minVisibleColNo = columns[0].Index;
			int maxVisibleColNo = columns[totalColumns - 1].Index;
			bool addedLeft, addedRight, addedTop, addedBottom;
			addedLeft = addedRight = addedTop = addedBottom = false;
			
			// Add the dummy row/column to control gridline rendering.
            bool isPinnedRowAvailable = this.IsPinnedRowAvailable();
            bool isPinnedColumnAvailable = this.IsPinnedColumnAvailable();
			// Adjacent rows and columns are only added when drawAdjacent is set. Top or left needs
			// a hidden index before the first visible one. Bottom or right needs more rows or
			// columns after the last, or, for a pane with forced index -1, pinned rows or columns
			// beyond the frozen count.
			bool bDrawTop = drawAdjacent ? minVisibleRowNo > 0 : false;
			bool bDrawBottom = drawAdjacent ? (maxVisibleRowNo < activeWorksheet.RowCount - 1 || (firstForcedViewportRow == -1 && isPinnedRowAvailable && viewInfo.FrozenRowCount < activeWorksheet.RowCount)) : false;
			bool bDrawLeft = drawAdjacent ? minVisibleColNo > 0 : false;
            bool bDrawRight = drawAdjacent ? (maxVisibleColNo < activeWorksheet.ColumnCount - 1 || (firstForcedViewportColumn == -1 && isPinnedColumnAvailable && viewInfo.FrozenColumnCount < activeWorksheet.ColumnCount)) : false;

			double scaleDimX = ScaleDimensionX;
			// A next-visible lookup that returns 0 is accepted only on screen and only for a pane
			// whose forced index is -1; otherwise 0 is treated as no result.
			bool bCorrection_Col = firstForcedViewportColumn == -1;
			bool bCorrection_Row = firstForcedViewportRow == -1;

			// Appends the next visible column after the last one. Its width is the sheet width
			// scaled and rounded, e.g. 64 at a scale of 1.5 gives 96. It sits at the last column's
			// End, or, in right-to-left, at the last column's Start minus that width.
			if (totalColumns > 0 && bDrawRight)
			{
                int nCol = columns[totalColumns - 1].Index;
                int nextNonEmptyCol = isPrinting || !isPinnedColumnAvailable ? GetVisibleColumn(nCol + 1, false, false) : GetNextVisibleColumn(nCol);

                if (nextNonEmptyCol > 0 || (!isPrinting && nextNonEmptyCol == 0 && bCorrection_Col))
				{
                    if (nextNonEmptyCol < ((WorksheetBase)activeWorksheet).ColumnCount)
					{
						cellWidth = (int)Math.Round(viewInfo.GetColumnWidth(nextNonEmptyCol) * scaleDimX);
						cellX = renderState.RightToLeft ? columns[totalColumns - 1].Start - cellWidth : columns[totalColumns - 1].End;
						cb = new ColumnSegment(nextNonEmptyCol, cellX, cellWidth);
						columns.Add(cb);
						addedRight = true;
					}
				}
			}
			// Prepends the previous visible column. It is placed before the first column's Start,
			// or at its End in right-to-left; pinned-aware lookups are used only on screen when
			// pinned columns exist.
			if (totalColumns > 0 && bDrawLeft)
			{
				int firstCol = columns[0].Index;
				if (firstCol > 0)
				{
                    int prevNonEmptyCol = (isPrinting || !isPinnedColumnAvailable) ? FindPreviousVisibleColumn(firstCol - 1, false, false) : GetPreviousVisibleColumn2(firstCol);
					if (prevNonEmptyCol >= 0)
					{
                        cellWidth = (int)Math.Round(viewInfo.GetColumnWidth(prevNonEmptyCol) * scaleDimX);
                        cellX = renderState.RightToLeft ? columns[0].End : columns[0].Start - cellWidth;
						cn = new ColumnSegment(prevNonEmptyCol, cellX, cellWidth);
						columns.Insert(0, cn);
						addedLeft = true;
					}
				}
			}
			
			// Appends the next visible row directly below the last one, at its Start plus Count.
			// The row height is scaled with the same ScaleDimensionX factor as column widths.
			if (totalRows > 0 && bDrawBottom)
			{
                int nextNonEmptyRow = isPrinting || !isPinnedRowAvailable ? FindVisibleRow(rowCol[totalRows - 1].Origin + 1, false) : GetNextVisibleRow2(rowCol[totalRows - 1].Origin);
				
                if (nextNonEmptyRow > 0 || (!isPrinting && nextNonEmptyRow == 0 && bCorrection_Row))
				{
                    if (nextNonEmptyRow < ((WorksheetBase)activeWorksheet).RowCount)
					{
						cellY = rowCol[totalRows - 1].StartPlusCount;
						cellHeight = (int)Math.Round(viewInfo.GetRowHeight(nextNonEmptyRow) * scaleDimX);
						cellY = rowCol[totalRows - 1].StartPlusCount;
                        rcb = new BandRange(nextNonEmptyRow, cellY, cellHeight);
						rowCol.Add(rcb);
						addedBottom = true;
					}
				}
			}
			// Prepends the previous visible row so that it ends exactly where the first visible
			// row starts.
			if (totalRows > 0 && bDrawTop)
			{
				int firstRow = rowCol[0].Origin;
				if (firstRow > 0)
				{
                    int prevNonEmptyRow = isPrinting || !isPinnedRowAvailable ? FindPreviousVisibleRow(firstRow - 1, false) : GetPreviousVisibleRow2(firstRow);
					if (prevNonEmptyRow >= 0)
					{
						cellHeight = (int)Math.Round(viewInfo.GetRowHeight(prevNonEmptyRow) * scaleDimX);
						cellY = rowCol[0].Start - cellHeight;
                        rc = new BandRange(prevNonEmptyRow, cellY, cellHeight);
						rowCol.Insert(0, rc);
						addedTop = true;
					}
				}
			}
			
			// Find new Count and ColumnCount after adding dummy rows/columns
			totalRows = rowCol.Count;
			// The counts now include any added entries. These lists belong to the render state and
			// are modified in place, so the removals at the end of this method must match the
			// additions above.
			totalColumns = columns.Count;

			// Row loop. The flags bEndLine_Row and bEndLine_Col carry across skipped rows and
			// columns, so the next cell that is painted treats itself as the start edge.
			for (int rowNum = 0; rowNum < totalRows; ++rowNum)
			{
				rc = rowCol[rowNum];
				// When the indicator is not Enhanced, a zero-height row in a header area is
				// skipped. bEndLine_Row stays set because the reset at the end of the loop body is
				// bypassed.
				if (!useResizeZero && subType != WorksheetSubType.None && rc.Count == 0)
				{
					bEndLine_Row = true;
					continue;
				}
				else if (bInColOrRow && !rc.OverlapsCoreBands(clipRect))
				{
					// Column header and footer rows that miss the widened clip are skipped without
					// changing any flags.
					continue;
				}

				int nowRow = rc.Origin;
				int columnNum = 0;
				int countColumns = totalColumns;
				// bCombineLines keeps the incoming bDrawEndLine_Col so it can be written back
				// after the column loop, after row-grip handling has changed it.
				bool bCombineLines = bDrawEndLine_Col;
				// In the row header, a start line flagged by the previous row makes this row draw
				// as a top edge.
				if (bDrawStartLine_Col && bInRow)
				{
					bEndLine_Row = true;
				}
				bDrawStartLine_Col = false;
				bool skipRow = false;

				for (int nn = columnNum; nn < countColumns; ++nn)
				{
					cn = columns[nn];
					// When the indicator is not Enhanced, a zero-width column in a header area is
					// skipped, and bEndLine_Col stays set for the next painted column.
					if (!useResizeZero && subType != WorksheetSubType.None && cn.Width == 0)
					{
						bEndLine_Col = true;
						continue;
					}
					else if (bInRow && !cn.Intersects(clipRect))
					{
						continue;
					}

					// In the column header and footer, a start line flagged by the previous column
					// makes this column draw as a left edge; the flag is consumed here.
					if (bDrawStartLine_Row)
					{
						if (subType == WorksheetSubType.ColumnHeader || subType == WorksheetSubType.ColumnFooter)
						{
							bEndLine_Col = true;
						}
					}
					bDrawStartLine_Row = false;

                    List<CellSpanInfo> list = null;

					bool bIsSpanContinuous;

                    // On screen with the Enhanced indicator, ShouldShowColumnGrip or
                    // ShouldShowRowGrip can consume a header column or row entirely; they may set
                    // the start-line flags passed by reference.
                    if (!isPrinting && this.ResizeZeroIndicator == FarPoint.Win.Spread.ResizeZeroIndicator.Enhanced)
					{
						bool bLeaveSpace = false;
						if (bInColOrRow)
						{
							if (!cn.Intersects(clipRect))
								bLeaveSpace = true;
							if (ShouldShowColumnGrip(cn, bLeaveSpace, totalColumns, columns, nn, ref bDrawStartLine_Row, clipRect))
								continue;
						}
						else if (bInRow)
						{
							if (!rc.OverlapsCoreBands(clipRect))
								bLeaveSpace = true;
							if (ShouldShowRowGrip(rc, bLeaveSpace, rowCol.Count, rowCol, rowNum, ref bDrawStartLine_Col, clipRect))
								continue;
						}
					}

					bIsSpanContinuous = true;
				
					int nx = cn.Index;
					// Span entries for this cell come from MergeLayout. With no MergeLayout the
					// list is null and nothing is painted for the cell; the list.Count read
					// further down is only reached inside this loop, where the list is not null.
					list = columnPanes != null ? columnPanes.GetSpans(rc.Origin, cn.Index) : null;
					bool skipColumn = false;
					if (list != null)
					{
						for (int nsp = 0; nsp < list.Count; ++nsp)
						{
							CellSpanInfo item = list[nsp];
							// The shared EmptySpan entry stands for a plain cell and is turned
							// into a null span.
							if (ReferenceEquals(item, CellLayout.EmptySpan))
								span = null;
							else
								span = item;

							if (span != null)
								UpdateEditingVisibility(true, rc, cn, span, ref bIsSpanContinuous);
							
							int spanTop, spanBottom;
							spanTop = spanBottom = nowRow;
							int spanLeft, spanRight;
							spanLeft = spanRight = nx;
							cellX = cn.Start;
							cellY = rc.Start;
							cellWidth = cn.Width;
							cellHeight = rc.Count;
							// Rect takes left, top, right and bottom edges here. For a column
							// starting at 100 with width 64 and a row starting at 40 with height
							// 20, the default gridline rectangle is (100, 40, 164, 60).
							GrapeCity.Drawing.Rect gridLineRect = new GrapeCity.Drawing.Rect(cn.Start, rc.Start, cn.Start + cn.Width, rc.StartPlusCount);
							GrapeCity.Drawing.Rect paintRect;

							// The span path is used for a span whose Mode is not 2 and that is
							// still continuous. The row extent comes from Column/ColumnCount and
							// the column extent from Row/RowCount, e.g. Column 5 with ColumnCount
							// 3 gives spanTop 5 and spanBottom 7.
							if (span != null && !(span.Mode == 2) && bIsSpanContinuous)
							{
								spanTop = span.Column;
								spanLeft = span.Row;
								spanBottom = spanTop + span.ColumnCount - 1;
								spanRight = spanLeft + span.RowCount - 1;
								cellX = span.ViewColumn;
								cellY = span.ViewRow;
								cellWidth = span.ViewColumnCount;
								cellHeight = span.ViewRowCount;

								if (!isPrinting && this.ResizeZeroIndicator == FarPoint.Win.Spread.ResizeZeroIndicator.Enhanced)
								{
									if (bInColOrRow)
									{
										int cellArbitraryX = cn.Start;
										int cellArbitraryWidth = cn.Width;
										bool isSpanChanged = true;
										// When the grip calculation rejects the span, the next
										// entry draws an end line and this entry is skipped;
										// otherwise the end-line flag is cleared.
										if (!CalculateColumnGripRect(bDrawStartLine_Row, nn, span, cn, rc, ref cellArbitraryX, ref cellX, ref cellArbitraryWidth, ref cellWidth, ref isSpanChanged, totalColumns, columns, renderState.RightToLeft, !bDrawEndLine_Row, out gridLineRect))
										{
											bDrawEndLine_Row = true;
											continue;
										}
										else
										{
											bDrawEndLine_Row = false;
										}
									}
									else if (bInRow)
									{
										int cellArbitraryY = rc.Start;
										int cellArbitraryHeight = rc.Count;
										bool isSpanChanged = true;
										// The row-header counterpart: a rejected span sets both
										// bCombineLines and bDrawEndLine_Col, so the value written
										// back after the column loop keeps the end-line request.
										if (!CalculateRowGripRect(bDrawStartLine_Col, rowNum, span, rc, cn, ref cellArbitraryY, ref cellY, ref cellArbitraryHeight, ref cellHeight, ref isSpanChanged, rowCol.Count, rowCol, !bDrawEndLine_Col, out gridLineRect))
										{
											bCombineLines = bDrawEndLine_Col = true;
											continue;
										}
										else
										{
											bCombineLines = false;
										}
									}
								}
								// The paint rectangle covers the whole span in view coordinates,
								// while gridLineRect may still cover only the current cell or the
								// grip-adjusted part.
								paintRect = new GrapeCity.Drawing.Rect(cellX, cellY, cellX + cellWidth, cellY + cellHeight);
							}
							else
							{
								// For a plain cell, ReadCellBounds updates the index and bounds
								// variables by reference from this column and row.
								this.ReadCellBounds(ref spanTop, ref spanLeft, ref cellX, ref cellY, ref cellWidth, ref cellHeight, cn, rc);
								if (!isPrinting && this.ResizeZeroIndicator == FarPoint.Win.Spread.ResizeZeroIndicator.Enhanced)
								{
									if (bInColOrRow)
									{
										this.AdjustColumnGripBounds(bDrawStartLine_Row, nn, nx, totalColumns, columns, ref cellX, ref cellWidth, renderState.RightToLeft);
										gridLineRect = new GrapeCity.Drawing.Rect(cellX, cellY, cellX + cellWidth, cellY + cellHeight);
										bDrawEndLine_Row = false;
									}
									else if (bInRow)
									{
										this.AdjustRowGripBounds(bDrawStartLine_Col, rowNum, nowRow, rowCol.Count, rowCol, ref cellY, ref cellHeight);
										gridLineRect = new GrapeCity.Drawing.Rect(cellX, cellY, cellX + cellWidth, cellY + cellHeight);
										bDrawEndLine_Col = false;
									}
								}
								paintRect = new GrapeCity.Drawing.Rect(cellX, cellY, cellX + cellWidth, cellY + cellHeight);
							}

							if (bInColOrRow)
							{
								if (subType == WorksheetSubType.ColumnFooter)
								{
									// Column footer rectangles are moved down by one pixel, top
									// and bottom alike.
									gridLineRect = new GrapeCity.Drawing.Rect(gridLineRect.X, gridLineRect.Y + 1, gridLineRect.Right, gridLineRect.Bottom + 1);
									paintRect = new GrapeCity.Drawing.Rect(paintRect.X, paintRect.Y + 1, paintRect.Right, paintRect.Bottom + 1);
								}
								
								// A zero-width last column whose computed width is not zero clears
								// the pending start line, since there is no following column to
								// draw it.
								if (cn.Width == 0 && cellWidth != 0 && nn == totalColumns - 1)
								{
									bDrawStartLine_Row = false;
								}
							}
							else if (bInRow)
							{
								if (rc.Count == 0 && cellHeight != 0 && rowNum == totalRows - 1)
								{
									bDrawStartLine_Col = false;
								}
							}
							else
							{
								// In the main cell area a zero-height row ends the whole row
								// (skipRow), and a zero-width column ends only this column
								// (skipColumn). The end-line flags make the next painted neighbour
								// draw its start edge.
								if (rc.Count == 0)
								{
									bEndLine_Row = true;
									skipRow = true;
									break;
								}
								else if (cn.Width == 0)
								{
									bEndLine_Col = true;
									skipColumn = true;
									break;
								}
							}
							bool draw = true;
							// On screen, cells whose paint rectangle misses the caller's inflated
							// clip are not drawn; when printing every cell is drawn.
							if (!isPrinting)
							{
								RectangleF paintRectF = new RectangleF(paintRect.X, paintRect.Y, paintRect.Width, paintRect.Height);
								if (!paintRectF.IntersectsWith(rowOrColumnClipBounds))
									draw = false;
							}

							if (draw)
							{
								bool active = false;
								// A header cell can only be marked active on screen. Only the
								// first row of the column header, the last row of the column
								// footer and the first column of the row header qualify. When
								// flag1 is set, the cell must also be outside the selection and
								// the active index, and must not fall in a selected span. The
								// IgnoreSpan case while another sheet is being edited also allows
								// it.
								if (!isPrinting && (flag4 && flag5 && operationMode != FarPoint.Win.Spread.OperationMode.ReadOnly))
								{
									if (subType == WorksheetSubType.ColumnHeader)
									{
										if ((active = (rowNum == 0)) && flag1)
										{
											active = (cellSpanPolicy == CellSpanSelectionPolicy.IgnoreSpan && this.EditingSheetViewIndex != -1 && this.EditingSheetViewIndex != this.ActiveSheetIndex)
												|| (!viewInfo.SelectionModel.IsAnyCellInColumnSelected(nx) && viewInfo.ActiveColumnIndex != nx);
											if (active)
												active = !IsColumnSpanSelected(cn, nx);
										}
									}
									else if (subType == WorksheetSubType.ColumnFooter)
									{
										if ((active = rowNum == totalRows - 1) && flag1)
										{
											active = (cellSpanPolicy == CellSpanSelectionPolicy.IgnoreSpan && this.EditingSheetViewIndex != -1 && this.EditingSheetViewIndex != this.ActiveSheetIndex)
												|| (!viewInfo.SelectionModel.IsAnyCellInColumnSelected(nx) && viewInfo.ActiveColumnIndex != nx);
											if (active)
												active = !IsColumnSpanSelected(cn, nx);
										}
									}
									else if (subType == WorksheetSubType.RowHeader)
									{
										if ((active = nn == 0) && flag1)
										{
											active = (cellSpanPolicy == CellSpanSelectionPolicy.IgnoreSpan && this.EditingSheetViewIndex != -1 && this.EditingSheetViewIndex != this.ActiveSheetIndex)
												|| (!viewInfo.SelectionModel.IsAnyCellInRowSelected(nowRow) && viewInfo.ActiveRowIndex != nowRow);
											if (active)
												active = !IsRowSpanSelected(rc, nowRow);
										}
									}
								}
								// joinToNextSpan is set when exactly two span entries exist for
								// this cell.
								bool joinToNextSpan = list.Count == 2;
								// Plain cells and Mode 2 spans paint inside the cell; other spans
								// do so only when ComputeEdgeFlags reports the first edge flag.
								bool spanPaintInCell = span == null || span.Mode == 2;
								if (!spanPaintInCell)
								{
									bool edgeFlag, otherEdgeFlag;
									ComputeEdgeFlags(rc, cn, span, rc0, rcn, cn0, cnn, columns[countColumns - 1].Index, out edgeFlag, out otherEdgeFlag);
									spanPaintInCell = edgeFlag;
								}

								// Three cases for the two edge flags after active. For a row from
								// an added top or bottom entry, the first flag is whether it is
								// the last row and the second is true. For a column from an added
								// entry, the first is true and the second is whether it is the
								// last column. Otherwise each flag comes from bEndLine or from
								// being at the first visible index.
								if (nowRow < minVisibleRowNo || nowRow > maxVisibleRowNo)
									rowOrColumnRenderer.PaintBorders(renderState, activeWorksheet, nowRow, nx, spanTop, spanLeft, spanBottom, spanRight, gridLineRect, paintRect, rightInset, bottomInset, leftInset, span, active, (nowRow == rowCol[totalRows - 1].Origin), true, spanPaintInCell, joinToNextSpan);
								else if (nx < minVisibleColNo || nx > maxVisibleColNo)
									rowOrColumnRenderer.PaintBorders(renderState, activeWorksheet, nowRow, nx, spanTop, spanLeft, spanBottom, spanRight, gridLineRect, paintRect, rightInset, bottomInset, leftInset, span, active, true, (nx == columns[totalColumns - 1].Index), spanPaintInCell, joinToNextSpan);
								else
									rowOrColumnRenderer.PaintBorders(renderState, activeWorksheet, nowRow, nx, spanTop, spanLeft, spanBottom, spanRight, gridLineRect, paintRect, rightInset, bottomInset, leftInset, span, active, (bEndLine_Row || (nowRow == minVisibleRowNo)), (bEndLine_Col || (nx == minVisibleColNo)), spanPaintInCell, joinToNextSpan);
							}
						}
					}
					// skipRow ends the column loop. skipColumn moves to the next column without
					// the reset below, so bEndLine_Col stays set.
					if (skipRow)
						break;
					if (skipColumn)
						continue;

					// After a column is handled normally, the next column no longer treats itself
					// as a start edge.
					bEndLine_Col = false;
				}
				if (skipRow)
					continue;

				// bDrawEndLine_Col is restored from bCombineLines, which includes any change made
				// by row-grip handling in this row, and bEndLine_Row is cleared for the next row.
				bDrawEndLine_Col = bCombineLines;
				bEndLine_Row = false;
			}
			// Remove the dummy rows and columns that were added above.
			if (addedLeft)
				columns.RemoveAt(0);
			// Each adjacent entry added before the loops is removed here, restoring the layout
			// lists that are shared through the render state. Left and top are at index 0, right
			// and bottom at the last index.
			if (addedRight)
				columns.RemoveAt(columns.Count - 1);
			if (addedTop)
				rowCol.RemoveAt(0);
			if (addedBottom)
				rowCol.RemoveAt(rowCol.Count - 1);
		}

		/// <summary>
		/// Each renderer property returns the painter from the type's GetInstance method; the
		/// column footer variants use GetTrailingInstance instead.
		/// </summary>
		internal BorderPainter EnhancedGridlineRenderer
		{
			get { return InnerBorderPainter.GetInstance(); }
		}
		/// <summary>
		/// Gets external instance of basic BorderRenderer for Enhanced Printing mode.
		/// </summary>
		internal BorderPainter EnhancedBorderRenderer
		{
			get { return BorderPainter.GetInstance(); }
		}

		internal BorderPainter EnhanceOutlineRowHeaderRenderer
		{
			get { return BorderLineCalculator.GetInstance(); }
		}

		internal BorderPainter EnhanceGridlineRowHeaderRenderer
		{
			get { return SideBorderPainter.GetInstance(); }
		}

		internal BorderPainter EnhanceBorderRowHeaderRenderer
		{
			get { return GradientSideBorderPainter.GetInstance(); }
		}

		internal BorderPainter EnhanceGridlineColumnHeaderRenderer
		{
			get { return ReversibleBorderPainter.GetInstance(); }
		}

		internal BorderPainter EnhanceBorderColumnHeaderRenderer
		{
			get { return DirectionalGradientBorderPainter.GetInstance(); }
		}

		internal BorderPainter EnhanceGridlineColumnFooterRenderer
		{
			get { return ReversibleBorderPainter.GetTrailingInstance(); }
		}

		internal BorderPainter EnhanceBorderColumnFooterRenderer
		{
			get { return DirectionalGradientBorderPainter.GetTrailingInstance(); }
		}
		
		/// <summary>
		/// Returns true for the first span range from GetSpanRanges that does not intersect the
		/// pinned area and covers the column. IgnoreSpan tests the column argument, other policies
		/// test the segment's Index. A range with Column 3 and ColumnCount 2 covers columns 3 and 4
		/// but not 5. A null or empty list gives false.
		/// </summary>
		private bool IsColumnSpanSelected(ColumnSegment segment, int column)
		{
			ArrayList arrayList = this.GetSpanRanges();
			bool result = false;
			if (arrayList != null)
			{
				int count;
				if ((count = arrayList.Count) > 0)
				{
					for (int i = 0; i < count; i++)
					{
						CellRange cellRange = (CellRange)arrayList[i];
						if (!IntersectsPinnedArea(cellRange))
						{
							if (this.CellSpanSelectionPolicy == CellSpanSelectionPolicy.IgnoreSpan)
							{
								if (cellRange.Column > column || column >= cellRange.Column + cellRange.ColumnCount)
								{
									continue;
								}
								result = true;
								break;
							}
							else if (cellRange.Column <= segment.Index && segment.Index < cellRange.Column + cellRange.ColumnCount)
							{
								result = true;
								break;
							}
						}
					}
				}
			}
            return result;
		}

		/// <summary>
		/// Row counterpart of IsColumnSpanSelected. The row argument is tested under IgnoreSpan,
		/// and also in RowMode, SingleSelect and MultiSelect; in the other cases the band's Origin
		/// is tested.
		/// </summary>
		private bool IsRowSpanSelected(BandRange band, int row)
		{
			SheetView viewInfo = this.GetSheetView();
			ArrayList arrayList = this.GetSpanRanges();
			bool result = false;
			if (arrayList != null)
			{
				int count;
				if ((count = arrayList.Count) > 0)
				{
					for (int i = 0; i < count; i++)
					{
						CellRange cellRange = (CellRange)arrayList[i];
						if (!IntersectsPinnedArea(cellRange))
						{
							// While the preview row is visible, each range is treated as one row
							// tall, so only its first row can match.
							if (viewInfo.PreviewRowInfo.Visible)
								cellRange.RowCount = 1;

							if (this.CellSpanSelectionPolicy == CellSpanSelectionPolicy.IgnoreSpan || (this.CellSpanSelectionPolicy != CellSpanSelectionPolicy.IgnoreSpan && (viewInfo.OperationModeInternal == OperationMode.RowMode || viewInfo.OperationModeInternal == OperationMode.SingleSelect
								|| viewInfo.OperationModeInternal == OperationMode.MultiSelect)))
							{
								if (cellRange.Row > row || row >= cellRange.Row + cellRange.RowCount)
								{
									continue;
								}
								result = true;
								break;
							}
							else if (cellRange.Row <= band.Origin && band.Origin < cellRange.Row + cellRange.RowCount)
							{
								result = true;
								break;
							}
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Clears the cache.
		/// </summary>
		/// <param name="row">The row.</param>
		/// <param name="column">The column.</param>
		internal void InvalidateViewportCell(int row, int column)
		{
			// The cache is a jagged array indexed with a +1 offset, so index -1 maps to slot 0;
			// for example, row -1 and column 0 clear slot [0][1]. A row below -1 drops the whole
			// cache, and a null cache or a null row entry leaves nothing to clear.
			if (this.conditionalFormatCaches == null)
				return;
			if (row < -1)
			{
				conditionalFormatCaches = null;
				return;
			}
			if (conditionalFormatCaches[row + 1] != null)
			{
				if (this.conditionalFormatCaches[row + 1][column + 1] != null)
				{
					this.conditionalFormatCaches[row + 1][column + 1] = null;
				}
			}
		}

		/// <summary>
		/// Clears the cache.
		/// </summary>
		/// <param name="firstRow">The first row.</param>
		/// <param name="firstColumn">The first column.</param>
		/// <param name="rowCount">The count of rows</param>
		/// <param name="columnCount">The count of columns.</param>
		internal void InvalidateRange(int firstRow, int firstColumn, int rowCount, int columnCount)
		{
			// Widens the range to whole spans through GetRowSpan and GetColumnSpan, which
			// overwrite the first index and count arguments. It then clears every pane slot whose
			// rows and columns overlap the range, for pane indexes -1 through RowCount and
			// ColumnCount inclusive. For example, rows 10 to 14 (first 10, count 5) skip a pane
			// covering rows 0 to 9, because 10 <= 9 fails, but clear a pane covering rows 12 to
			// 30.
			if (this.conditionalFormatCaches == null)
				return;

			CellRange cellRange = new CellRange(firstRow, firstColumn, rowCount, columnCount);
            // The active sheet view is used when set, otherwise GetSheetView.
            SheetView viewInfo = this.activeSheetView == null ? GetSheetView() : this.activeSheetView;
            viewInfo.GetRowSpan(cellRange, out firstRow, out rowCount);
            viewInfo.GetColumnSpan(cellRange, out firstColumn, out columnCount);
            GridLayout2 layout = GetViewportLayout(true);
			int rowPaneCount = layout.RowCount;
			int columnPaneCount = layout.ColumnCount;
			for (int i = -1; i <= rowPaneCount; i++)
			{
				int viewportTopRow = GetViewportTopRow(i);
				int viewportBottomRow = GetViewportBottomRow(i);
				for (int j = -1; j <= columnPaneCount; j++)
				{
					int viewportLeftColumn = GetViewportLeftColumn(j);
					int viewportRightColumn = GetViewportRightColumn(j);
					if (firstColumn <= viewportRightColumn && viewportLeftColumn < firstColumn + columnCount
						&& firstRow <= viewportBottomRow && viewportTopRow < firstRow + rowCount
						&& this.conditionalFormatCaches[i + 1] != null)
					{
						this.conditionalFormatCaches[i + 1][j + 1] = null;
					}
				}
			}
		}

        /// <summary>
        /// Determines whether the band lies within one of the spans.
        /// </summary>
        /// <param name="spans"></param>
        /// <param name="band"></param>
        /// <returns></returns>
        private bool IsRowInSpans(System.Collections.Generic.List<CellSpanInfo> spans, BandRange band)
        {
            // Returns true when the band's Origin lies in [Column, Column + ColumnCount) of any
            // span; this uses the same Column-as-row reading as PaintCells. An empty list returns
            // false.
            foreach (CellSpanInfo span in spans)
            {
                if (band.Origin >= span.Column && band.Origin < span.Column + span.ColumnCount)
                {
                    return true;
                }                
            }
            return false;
        }
	}
}
