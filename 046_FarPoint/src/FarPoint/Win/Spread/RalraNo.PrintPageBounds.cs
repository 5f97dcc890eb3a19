/*
 * Works out print geometry and pagination for a sheet. The bounds, area and offset methods each
 * pick one of three rectangles or values from the sheet's PrintInfo, using IsExcelLayout and the
 * worksheet's first-page and odd/even header/footer flags for a zero-based page index.
 * ComputeRowPageEnd and ComputeColumnPageEnd walk rows or columns from PrintInfo.row1/col1, adding
 * rounded, zoomed sizes until the body is full or a page break applies. They then append the total
 * to per-sheet lists reached through GetPageEnds and move rowPageIndex/columnPageIndex.
 * CountPrintPages totals pages over the sheets in PageSheetIndexes, and HandlePrintPage uses that
 * total to raise the begin event, cancel empty jobs, or reprint through PrintSheet when
 * KeepPrintDocument is set.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using FarPoint.Win.Spread.CellType;
using System.Collections.Specialized;
using System.Drawing.Printing;
using FarPoint.Win.Spread.UndoRedo;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.DrawingSpace;
using FarPoint.Win.Touch;
using GrapeCity.Spreadsheet;
using FarPoint.Excel;

namespace FarPoint.Win.Spread
{
	public partial class RalraNo : Control, FarPoint.Win.Spread.DrawingSpace.IHostChildControls, IInternalCommunication, IManipulationEvents, ISerializeData, ISerializePresentation, ISerializePresentation2, ISerializeSettings, ISerializeStyles, IWindowlessChildSupport, ISupportInitialize, ITouchEvents, ITouchStatusProvider, ISerializeStyles2, ISerializeDrawing, ISerializeSupport, ISerializeSupport3, ISheetViewInitializer, ICustomTypeDescriptor
	{
		#region Events

		#region Print DocumentEvent handler

		/// <summary>
		/// Picks the header rectangle by precedence: IsExcelLayout uses SpanBounds for every page.
		/// Otherwise the first-page flag with pageIndex 0 uses PaperBounds, the odd/even flag with
		/// an odd index uses SpreadBounds, and anything else uses SpanBounds. Because the
		/// first-page test comes first, index 0 with both flags set takes PaperBounds, while index
		/// 1 takes SpreadBounds. With only the odd/even flag set, index 0 falls to the default
		/// branch because 0 % 2 is 0. Offset moves only the local struct copy, so the rectangle
		/// kept in PrintInfo is unchanged.
		/// </summary>
		internal RectangleF GetHeaderBounds(SheetView sheet, int pageIndex, bool applyOffset)
		{
			bool usePrintInfoMargins = IsExcelLayout;
			Worksheet wkSheet = sheet.Worksheet;

			//If we dont use PrintSettings to set margins, we use the header margins from the the sheet
			RectangleF headerRect;
			if (usePrintInfoMargins)
			{
				headerRect = sheet.PrintInfo.SpanBounds;
				if (applyOffset)
					headerRect.Offset(sheet.PrintInfo.HeaderOffset, sheet.PrintInfo.FooterOffset);
			}
			else
			{
				//Different first page headers
				if (wkSheet.PageSetup.DifferentFirstPageHeaderFooter && pageIndex == 0)
				{
					headerRect = sheet.PrintInfo.PaperBounds;
					if (applyOffset)
						headerRect.Offset(sheet.PrintInfo.HeaderOffset, sheet.PrintInfo.ContentWidth);
					//Even and Odd headers
				}
				else if (wkSheet.PageSetup.OddAndEvenPagesHeaderFooter && pageIndex % 2 == 1)
				{
					headerRect = sheet.PrintInfo.SpreadBounds;
					if (applyOffset)
						headerRect.Offset(sheet.PrintInfo.HeaderOffset, sheet.PrintInfo.ContentHeight);
				}
				else
				{
					headerRect = sheet.PrintInfo.SpanBounds;
					if (applyOffset)
						headerRect.Offset(sheet.PrintInfo.HeaderOffset, sheet.PrintInfo.FooterOffset);
				}
			}

			return headerRect;
		}

		/// <summary>
		/// Follows the same branch order and the same x/y offsets as GetHeaderBounds, but chooses
		/// ShapeBounds, CornerBounds or ContentAreaBounds. ComputeRowPageEnd reads only its Height,
		/// with applyOffset false, to reserve room for the column footer.
		/// </summary>
		internal RectangleF GetFooterBounds(SheetView sheet, int pageIndex, bool applyOffset)
		{
			bool usePrintInfoMargins = IsExcelLayout;
			Worksheet wkSheet = sheet.Worksheet;

			//If we dont use PrintSettings to set margins, we use the header margins from the the sheet
			RectangleF footerRect;
			if (usePrintInfoMargins)
			{
				footerRect = sheet.PrintInfo.ShapeBounds;
				if (applyOffset)
					footerRect.Offset(sheet.PrintInfo.HeaderOffset, sheet.PrintInfo.FooterOffset);
			}
			else
			{
				//Different first page footers
				if (wkSheet.PageSetup.DifferentFirstPageHeaderFooter && pageIndex == 0)
				{
					footerRect = sheet.PrintInfo.CornerBounds;
					if (applyOffset)
						footerRect.Offset(sheet.PrintInfo.HeaderOffset, sheet.PrintInfo.ContentWidth);
					//Even and Odd footers
				}
				else if (wkSheet.PageSetup.OddAndEvenPagesHeaderFooter && pageIndex % 2 == 1)
				{
					footerRect = sheet.PrintInfo.ContentAreaBounds;
					if (applyOffset)
						footerRect.Offset(sheet.PrintInfo.HeaderOffset, sheet.PrintInfo.ContentHeight);
				}
				else
				{
					footerRect = sheet.PrintInfo.ShapeBounds;
					if (applyOffset)
						footerRect.Offset(sheet.PrintInfo.HeaderOffset, sheet.PrintInfo.FooterOffset);
				}
			}

			return footerRect;
		}

		/// <summary>
		/// For any startIndex other than -1, returns exactly the Y that GetBodyBounds gives for the
		/// same page with applyOffset true. Each branch adds the same rectangle's Y and the same y
		/// offset. For example, in Excel layout that is PrintableBounds.Y + FooterOffset. A
		/// startIndex of -1 swaps the rectangle's Y for ColumnsOnPage, TotalColumns or TotalRows,
		/// keeping the same added offset.
		/// </summary>
		internal float GetHeaderOffsetY(SheetView sheet, int pageIndex, int startIndex)
		{
            bool usePrintInfoMargins = IsExcelLayout;
			Worksheet wkSheet = sheet.Worksheet;

			//If we dont use PrintSettings to set margins, we use the header margins from the the sheet
			if (usePrintInfoMargins)
			{
				if (startIndex == -1)
					return sheet.PrintInfo.ColumnsOnPage + sheet.PrintInfo.FooterOffset;
				else
					return sheet.PrintInfo.PrintableBounds.Y + sheet.PrintInfo.FooterOffset;
			}
			else
			{
				//Different first page headers
				if (wkSheet.PageSetup.DifferentFirstPageHeaderFooter && pageIndex == 0)
				{
					if (startIndex == -1)
						return sheet.PrintInfo.TotalColumns + sheet.PrintInfo.ContentWidth;
					else
						return sheet.PrintInfo.PageBodyBounds.Y + sheet.PrintInfo.ContentWidth;
					//Odd and Even headers
				}
				else if (wkSheet.PageSetup.OddAndEvenPagesHeaderFooter && pageIndex % 2 == 1)
				{
					if (startIndex == -1)
						return sheet.PrintInfo.TotalRows + sheet.PrintInfo.ContentHeight;
					else
						return sheet.PrintInfo.PageMarginBounds.Y + sheet.PrintInfo.ContentHeight;
				}
				else
				{
					if (startIndex == -1)
						return sheet.PrintInfo.ColumnsOnPage + sheet.PrintInfo.FooterOffset;
					else
						return sheet.PrintInfo.PrintableBounds.Y + sheet.PrintInfo.FooterOffset;
				}
			}
		}

		/// <summary>
		/// Chooses the body rectangle with the same precedence as the header and footer methods:
		/// PrintableBounds, PageBodyBounds or PageMarginBounds. ComputeRowPageEnd calls it with
		/// applyOffset false, so row positions are measured against the unshifted rectangle.
		/// </summary>
		internal RectangleF GetBodyBounds(SheetView sheet, int pageIndex, bool applyOffset)
		{
			bool usePrintInfoMargins = IsExcelLayout;
			Worksheet wkSheet = sheet.Worksheet;

			//If we dont use PrintSettings to set margins, we use the header margins from the the sheet
			RectangleF spreadRect;
			if (usePrintInfoMargins)
			{
				spreadRect = sheet.PrintInfo.PrintableBounds;
				if (applyOffset)
					spreadRect.Offset(sheet.PrintInfo.HeaderOffset, sheet.PrintInfo.FooterOffset);
			}
			else
			{
				//Different first page headers
				if (wkSheet.PageSetup.DifferentFirstPageHeaderFooter && pageIndex == 0)
				{
					spreadRect = sheet.PrintInfo.PageBodyBounds;
					if (applyOffset)
						spreadRect.Offset(sheet.PrintInfo.HeaderOffset, sheet.PrintInfo.ContentWidth);
					//Odd and Even headers
				}
				else if (wkSheet.PageSetup.OddAndEvenPagesHeaderFooter && pageIndex % 2 == 1)
				{
					spreadRect = sheet.PrintInfo.PageMarginBounds;
					if (applyOffset)
						spreadRect.Offset(sheet.PrintInfo.HeaderOffset, sheet.PrintInfo.ContentHeight);
				}
				else
				{
					spreadRect = sheet.PrintInfo.PrintableBounds;
					if (applyOffset)
						spreadRect.Offset(sheet.PrintInfo.HeaderOffset, sheet.PrintInfo.FooterOffset);
				}
			}

			return spreadRect;
		}

		/// <summary>
		/// Uses the same page selection as GetHeaderBounds but returns the stored rectangle without
		/// any offset: FirstPageBounds, EvenPageBounds or OddPageBounds.
		/// </summary>
		internal RectangleF GetHeaderArea(SheetView sheet, int pageIndex)
		{
			bool usePrintInfoMargins = IsExcelLayout;
			Worksheet wkSheet = sheet.Worksheet;

			//If we dont use PrintSettings to set margins, we use the header margins from the the sheet
			if (usePrintInfoMargins)
			{
				return sheet.PrintInfo.FirstPageBounds;
			}
			else
			{
				//Different first page headers
				if (wkSheet.PageSetup.DifferentFirstPageHeaderFooter && pageIndex == 0)
				{
					return sheet.PrintInfo.EvenPageBounds;
					//Odd and Even Headers
				}
				else if (wkSheet.PageSetup.OddAndEvenPagesHeaderFooter && pageIndex % 2 == 1)
				{
					return sheet.PrintInfo.OddPageBounds;
				}
				else
				{
					return sheet.PrintInfo.FirstPageBounds;
				}
			}
		}

		/// <summary>
		/// Mirrors GetHeaderArea for footers, returning HeaderAreaBounds, FooterAreaBounds or
		/// ContentBounds, with no offset applied.
		/// </summary>
		internal RectangleF GetFooterArea(SheetView sheet, int pageIndex)
		{
			bool usePrintInfoMargins = IsExcelLayout;
			Worksheet wkSheet = sheet.Worksheet;

			//If we dont use PrintSettings to set margins, we use the header margins from the the sheet
			if (usePrintInfoMargins)
			{
				return sheet.PrintInfo.HeaderAreaBounds;
			}
			else
			{
				//Different first page headers
				if (wkSheet.PageSetup.DifferentFirstPageHeaderFooter && pageIndex == 0)
				{
					return sheet.PrintInfo.FooterAreaBounds;
					//Odd and Even Headers
				}
				else if (wkSheet.PageSetup.OddAndEvenPagesHeaderFooter && pageIndex % 2 == 1)
				{
					return sheet.PrintInfo.ContentBounds;
				}
				else
				{
					return sheet.PrintInfo.HeaderAreaBounds;
				}
			}
		}
		#endregion

		/// <summary>
		/// Finds the last row that fits on the current page and records the page's summed height.
		/// The return value is row - 1, because row ends as the first row not placed; a chart sheet
		/// returns -1 instead. Best-fit heights are cached in rowHeights so later pages reuse them.
		/// </summary>
		private int ComputeRowPageEnd(global::SpreadCellPainter painter, System.Collections.Specialized.HybridDictionary rowHeights, bool isSmartPrint)
		{
			Graphics g = painter.Graphics;
			SheetView sv = painter.SourceSheetView;
			Worksheet wkSheet = sv.Worksheet;

			// The inverse of BestFitWithSpan is passed on to GetRowHeightForRender.
			bool isSpan = !sv.PrintInfo.BestFitWithSpan;

			// The body is taken for page PrintInfo.pageCount, so first-page and odd/even layouts
			// change the usable height. pos starts at the body top and is compared with the
			// absolute bottom.
			RectangleF bodyRect = GetBodyBounds(sv, sv.PrintInfo.pageCount, false);
			float pos = bodyRect.Y;
			float height = bodyRect.Bottom;
			// In smart print a limit of zero or less counts as one page tall, and outside smart
			// print the limit is effectively unbounded. With SmartPrintPagesTall 3, moreRowSmart
			// is true for pagesDown 0 and 1 and false for 2, so manual breaks are ignored on the
			// last allowed page.
			int numPagesSmart = isSmartPrint ? (sv.PrintInfo.SmartPrintPagesTall <= 0 ? 1 : sv.PrintInfo.SmartPrintPagesTall) : Int32.MaxValue;
			bool moreRowSmart = sv.PrintInfo.pagesDown < (numPagesSmart - 1);

			int row = sv.PrintInfo.row1;
			float rowHeight = 0;
			float totalPageHeight = 0;

			bool pageBreakProvided = false;
			// Chart sheets skip the row walk entirely: the page height becomes the full printable
			// height and the method returns -1.
			bool ignorePageBreaks = (((ISheet)wkSheet).Type == WorksheetType.ChartSheet);

			if (ignorePageBreaks)
			{
				totalPageHeight = sv.PrintInfo.PrintableBounds.Height;
			}
			else
			{

			// get the first/last rows to print
			int sheetIndex = sv.RalraNo.Sheets.IndexOf(sv);
			// Three per-sheet values from PageState are read by the sheet's position in Sheets.
			int firstrow = PageState.RowStarts[sheetIndex];
			int lastrow = PageState.ColumnStarts[sheetIndex];
			int pageEnd = PageState.ColumnWidths[sheetIndex];

			// extract the start/end values from the intersection/range pair
			if ((pageEnd > 0))
			{
				// When pageEnd is positive, the range is kept only if lastrow reaches it. For
				// example, firstrow 2, lastrow 10 and pageEnd 5 give firstrow 5, but lastrow 3
				// with pageEnd 5 sets both to -1, which turns off the walk below.
				if ((lastrow >= pageEnd))
					firstrow = Math.Max(firstrow, pageEnd);
				else
					firstrow = lastrow = -1;
			}

			// This walk runs only when the page's first row lies past firstrow. It adds every row
			// from firstrow to the lesser of lastrow and the last row to pos and the total, even
			// rows before the current one.
			if (firstrow != -1 && row > firstrow)
			{
				// start printing from where we left off if last row break
				// if past range then start just past the lastrow index
				bool breaksOnlyAdd2 = sv.PreviewRowInfo.Visible;
				int oldstart = row;
				int endRow = Math.Min(lastrow, sv.RowCount - 1);
				int r;
				for (r = firstrow; r <= endRow; r++)
				{
					// A manual break at any row other than the current start ends the walk and
					// makes that row the page start, but only while smart pages remain.
					if ((moreRowSmart && row < endRow && row != r && sv.RowAxisModel.GetPageBreak(r)))
					{
						row = r;
						pageBreakProvided = true;
						break;
					}

					if (sv.PrintInfo.BestFitRows)
					{
						// Cached entries are zoomed heights keyed by row, with hidden rows stored
						// as 0. Each row is measured once per dictionary.
						object o = rowHeights[r];
						if ((o != null))
						{
							rowHeight = (float)o;
						}
						else
						{
							rowHeight = sv.GetRowVisible(r) ? sv.GetRowHeightForRender(painter, r, isSpan) * this.printZoomOverride : 0f;
							rowHeights[r] = rowHeight;
						}
					}
					else
					{
						rowHeight = (float)(sv.GetRowVisible(r) ? sv.GetRowHeight(r) * this.printZoomOverride : 0f);
					}

					// Preview-row height is added only for rows with a nonzero height that are not
					// grouped.
					if (((breaksOnlyAdd2 && rowHeight != 0) && !this.spreadView.IsRowGrouped(sv, r)))
					{
						if (sv.PrintInfo.BestFitRows)
						{
							// Cached heights hold the row alone, as in the loop below, so the
							// preview height is added on every pass.
							rowHeight += sv.MeasurePreviewRowHeight(g, r) * this.printZoomOverride;
						}
						else
						{
							rowHeight += sv.PreviewRowInfo.Height * this.printZoomOverride;
						}
					}

					// Each row is rounded before it is summed, so 14.6 adds 15 to both pos and the
					// page total.
					rowHeight = (float)System.Math.Round(rowHeight);
					pos += rowHeight;
					totalPageHeight += rowHeight;
				}
				if (!pageBreakProvided)
				{
					if (pos <= height)
					{
						// After a full loop r is endRow + 1, so a row of 3 with endRow 7 becomes
						// 8. Math.Max keeps row from moving backward.
						row = Math.Max(row, Math.Min(r, endRow) + 1);
					}


					// If the new start row carries a manual break, the page ends here and the main
					// loop below does not run.
					if (((moreRowSmart && row != oldstart) && sv.RowAxisModel.GetPageBreak(row)))
					{
						pageBreakProvided = true;
					}
				}
			}

			{
				// Footer height is taken for the same page index, without offset, so it matches
				// the body used for pos.
				float footerHeight = GetFooterBounds(sv, sv.PrintInfo.pageCount, false).Height;

				// pos is tested before a row is added, so the last row may run past the bottom.
				// The check after the loop removes it.
				while ((pos <= height && row <= sv.PrintInfo.row2 && !pageBreakProvided))
				{

					if (sv.PrintInfo.BestFitRows)
					{
						object o = rowHeights[row];
						if ((o != null))
						{
							rowHeight = (float)o;
						}
						else
						{
							rowHeight = sv.GetRowVisible(row) ? sv.GetRowHeightForRender(painter, row, isSpan) * this.printZoomOverride : 0f;
							rowHeights[row] = rowHeight;
						}
					}
					else
					{
						rowHeight = (float)(sv.GetRowVisible(row) ? sv.GetRowHeight(row) * this.printZoomOverride : 0f);
					}

					// The preview addition is kept separate because group rows below add it to
					// their own height.
					float breaksAdd = 0f;
					if (((sv.PreviewRowInfo.Visible && (rowHeight != 0)) && !this.spreadView.IsRowGrouped(sv, row)))
					{
						if (sv.PrintInfo.BestFitRows)
							breaksAdd = sv.MeasurePreviewRowHeight(g, row) * this.printZoomOverride;
						else
							breaksAdd = sv.PreviewRowInfo.Height * this.printZoomOverride;
					}


					rowHeight += breaksAdd;

					// A row taller than the whole body is cut to the body height and ends the
					// page. This gives it a page of its own instead of never fitting.
					if ((rowHeight > bodyRect.Height))
					{
						rowHeight = bodyRect.Height;
						pageBreakProvided = true;
					}

					rowHeight = (float)System.Math.Round(rowHeight);
					// Footer room is reserved when this row plus the footer would pass the bottom,
					// or at row2. It is reserved only if footers show on each page or this is
					// row2. For example, pos 700, row 20 and footer 30 against bottom 740 give
					// 750, so the footer is added and the page ends.
					if (sv.PrintInfo.GetColumnFooterVisible(sv.ColumnFooterVisible))
					{
						if (((pos + rowHeight + footerHeight) > height || (row == sv.PrintInfo.row2)))
						{

							if (sv.PrintInfo.ShowColumnFooterEachPage || (row == sv.PrintInfo.row2))
							{
								pos += footerHeight;
								totalPageHeight += footerHeight;
								pageBreakProvided = true;
							}
						}
					}

					// Group rows are counted at their plain zoomed GetRowHeight plus the preview
					// addition, not at the best-fit rowHeight.
					IGroupSupport group = sv.Models.Data as IGroupSupport;
					bool groupRowPrinted = false;
					if ((group != null))
					{
						if (group.IsGroup(row))
						{
							pos += (float)System.Math.Round(sv.GetRowHeight(row) * this.printZoomOverride);
							totalPageHeight += (float)System.Math.Round(sv.GetRowHeight(row) * this.printZoomOverride);

							pos += breaksAdd;
							totalPageHeight += breaksAdd;
							groupRowPrinted = true;
						}
					}

					if (!(groupRowPrinted))
					{
						pos += rowHeight;
						totalPageHeight += rowHeight;
					}

					row++;
					// A manual break on the next row ends the page. The footer is first added only
					// when it is visible, not yet reserved, and shown on each page or the row is
					// row2.
					if (moreRowSmart && sv.RowAxisModel.GetPageBreak(row))
					{
						if (pageBreakProvided || !sv.PrintInfo.GetColumnFooterVisible(sv.ColumnFooterVisible) || (!sv.PrintInfo.ShowColumnFooterEachPage && row != sv.PrintInfo.row2))
							break;
						else
						{
							pos += footerHeight;
							totalPageHeight += footerHeight;
							break;
						}
					}
				}
			}

			// pos should never exceed the body bottom; if it does, the row that caused it is backed out.
			float pageBottom = bodyRect.Bottom;
			// Only the last iteration's rowHeight is taken off the total; pos is not changed. Both
			// sides are rounded, so fractional overshoot does not count.
			if ((System.Math.Round(pos) > System.Math.Round(pageBottom)))
			{
				totalPageHeight -= rowHeight;
				row--;
			}

			}
			// The page's summed height is stored in PrintInfo.CellWidthScale as well as in the row
			// page list.
			sv.PrintInfo.CellWidthScale = totalPageHeight;
			// create is true, so the sheet's row list exists and is not null.
			List<float> pages = GetPageEnds(sv, false, true);
			pages.Add(totalPageHeight);
			// With OverThenDown, rowPageIndex points at the entry just added; otherwise it goes
			// back to 0.
			if ((sv.PrintInfo.PageOrder == PrintPageOrder.OverThenDown))
			{
				rowPageIndex = pages.Count - 1;
			}
			else
			{
				rowPageIndex = 0;
			}

			if ((sv.PrintInfo.PageOrder != PrintPageOrder.OverThenDown))
			{
				// For other page orders the column list is padded to follow the rows. For example,
				// columns [600, 400], three row entries and columnPageIndex 0 give [600, 400,
				// 600], with the index now 1.
				List<float> c = GetPageEnds(sv, true, false);
				if ((c != null))
				{
					if (((c.Count < pages.Count) && (c.Count > columnPageIndex)))
					{
						c.Add(c[columnPageIndex++]);
					}
				}
			}

			if (!ignorePageBreaks)
			{
				return row - 1;
			}
			else
			{
				return -1;
			}
		}

		/// <summary>
		/// Keeps one list per sheet, keyed by its index in Sheets. Without create, the result is
		/// null when the dictionary or entry is missing. With create, both are made as needed, and
		/// Add runs only after TryGetValue fails, so it never meets a duplicate key.
		/// </summary>
		internal List<System.Single> GetPageEnds(SheetView sheet, bool columns, bool create = false)
		{
			if (create)
			{
				if (columns)
				{
					if (ColumnPageEnds == null)
					{
						this.ColumnPageEnds = new System.Collections.Generic.Dictionary<int, List<System.Single>>();
					}
				}
				else if (RowPageEnds == null)
				{
					this.RowPageEnds = new System.Collections.Generic.Dictionary<int, List<System.Single>>();
				}
			}
			System.Collections.Generic.Dictionary<int, List<System.Single>> o = columns ? this.ColumnPageEnds : this.RowPageEnds;
			List<float> result = null;
			if ((o != null))
			{
				if (o.TryGetValue(Sheets.IndexOf(sheet), out result))
				{
					return result;
				}
			}

			if (create)
			{
				result = new List<float>();
				o.Add(Sheets.IndexOf(sheet), result);
			}
			return result;
		}

		/// <summary>
		/// Does the same as ComputeRowPageEnd along columns, with these differences: it uses
		/// PrintableBounds directly, best fit applies when either best-fit flag is set, there is no
		/// footer or group handling, and the break after advancing simply stops. It returns col -
		/// 1, or -1 for chart sheets.
		/// </summary>
		private int ComputeColumnPageEnd(global::SpreadCellPainter painter, System.Collections.Specialized.HybridDictionary columnWidths, bool isSmartPrint)
		{
			Graphics g = painter.Graphics;
			SheetView sv = painter.SourceSheetView;

			System.Collections.Generic.Dictionary<int, System.Single> widthTable = sv.GetCachedColumnWidths();
			bool isSpan = !sv.PrintInfo.BestFitWithSpan;
			bool displayFormulas = ((Worksheet)sv.Worksheet).View.DisplayFormulas;

			// Showing formulas doubles fixed widths, so a width of 64 at zoom 1 counts as 128.
			// Best-fit widths are not doubled.
			int displayFormulasFactor = ((displayFormulas)) ? 2 : 1;

			float right = sv.PrintInfo.PrintableBounds.Right;
			float pos = sv.PrintInfo.PrintableBounds.X;
			int col = sv.PrintInfo.col1;
			float colWidth = 0;
			int numPagesSmart = isSmartPrint ? (sv.PrintInfo.SmartPrintPagesWide <= 0 ? 1 : sv.PrintInfo.SmartPrintPagesWide) : Int32.MaxValue;
			bool moreColSmart = sv.PrintInfo.pagesAcross < (numPagesSmart - 1);
			float totalPageWidth = 0;

			bool pageBreakProvided = false;
			bool ignorePageBreaks = ((ISheet)sv.Worksheet).Type == WorksheetType.ChartSheet;
			if (ignorePageBreaks)
			{
				totalPageWidth = sv.PrintInfo.PrintableBounds.Width;
			}
			else
			{
			// get the first/last cols to print
			int sheetIndex = sv.RalraNo.Sheets.IndexOf(sv);
			// The start, end and pageEnd values come from PageState by sheet position, and the
			// same range rule as for rows applies.
			int firstCol = this.PageState.RowBreaks[sheetIndex];
			int lastCol = this.PageState.ColumnBreaks[sheetIndex];
			int pageEnd = this.PageState.RowHeights[sheetIndex];

			// extract the start/end values from the intersection/range pair
			if ((pageEnd > 0))
			{
				if ((lastCol >= pageEnd))
					firstCol = Math.Max(firstCol, pageEnd);
				else
					firstCol = lastCol = -1;
			}

			if (firstCol != -1 && col > firstCol)
			{
				// start printing from where we left off even if last col break
				// if past range then start just past the lastcol index
				int oldstart = col;
				int endCol = Math.Min(lastCol, sv.ColumnCount - 1);
				int c;
				for (c = firstCol; c <= endCol; c++)
				{
					if ((moreColSmart && col < endCol && col != c && sv.ColumnAxisModel.GetPageBreak(c)))
					{
						col = c;
						pageBreakProvided = true;
						break;
					}

					if (sv.PrintInfo.BestFitCols || sv.PrintInfo.useBestFitCols)
						colWidth = sv.GetColumnVisible(c) ? sv.MeasureColumnWidth( painter, c, isSpan, widthTable ) * this.printZoomOverride : 0f;
					else
						colWidth = (float)((sv.GetColumnVisible(c)) ? sv.GetColumnWidth(c) * this.printZoomOverride * displayFormulasFactor : 0f);

					colWidth = (float)Math.Round(colWidth);
					pos += colWidth;
					totalPageWidth += colWidth;
				}
				if (!pageBreakProvided)
				{
					if (pos <= right)
					{
						col = Math.Max(col, Math.Min(c, endCol) + 1);
					}

					if ((((moreColSmart && col != oldstart) && sv.ColumnAxisModel.GetPageBreak(col))))
					{
						pageBreakProvided = true;
					}
				}
            }

			while ((pos <= right && col <= sv.PrintInfo.col2 && !pageBreakProvided))
			{
				bool colVisible = sv.GetColumnVisible(col);
				if ((sv.PrintInfo.BestFitCols || sv.PrintInfo.useBestFitCols))
				{
					if (this.IsPrinting)
					{
						// HybridDictionary returns null for a missing key, so each column is
						// measured once while printing. Outside printing, widths are measured
						// every time and not cached.
						if ((columnWidths[col] == null))
						{
							columnWidths.Add(col, colVisible ? sv.MeasureColumnWidth( painter, col, isSpan, widthTable ) * this.printZoomOverride : 0f);
						}
						colWidth = colVisible ? Convert.ToSingle(columnWidths[col]) : 0f;
					}
					else
						colWidth = colVisible ? sv.MeasureColumnWidth( painter, col, isSpan, widthTable ) * this.printZoomOverride : 0f;
				}
				else
					colWidth = (float)(colVisible ? (sv.GetColumnWidth(col)) * this.printZoomOverride * displayFormulasFactor : 0f);
				// A column wider than the printable width is cut to that width and ends the page.
				if ((colWidth > sv.PrintInfo.PrintableBounds.Width))
				{
					colWidth = sv.PrintInfo.PrintableBounds.Width;
					pageBreakProvided = true;
				}

				colWidth = (float)Math.Round(colWidth);
				pos += colWidth;
				totalPageWidth += colWidth;

				col++;
				if (moreColSmart && sv.ColumnAxisModel.GetPageBreak(col))
					break;
            }

			// The width is rounded on its own before it is added to X, and the overflow test then
			// removes the last column and its width.
			if ((Math.Round(pos) > Math.Round((sv.PrintInfo.PrintableBounds.X + Math.Round(sv.PrintInfo.PrintableBounds.Width)))))
			{
				col--;
				totalPageWidth -= colWidth;
			}
			}
			// The summed width is stored in PrintInfo.CellHeightScale and appended to the column
			// list.
			sv.PrintInfo.CellHeightScale = totalPageWidth;
			List<float> pages = GetPageEnds(sv, true, true);
			pages.Add(totalPageWidth);
			// The index rule is the reverse of rows: the last entry for orders other than
			// OverThenDown, otherwise 0.
			if ((sv.PrintInfo.PageOrder != PrintPageOrder.OverThenDown))
			{
				columnPageIndex = pages.Count - 1;
			}
			else
			{
				columnPageIndex = 0;
			}

			// With OverThenDown, it is the row list that gets padded, using rowPageIndex in the
			// same way columns are padded in ComputeRowPageEnd.
			if ((sv.PrintInfo.PageOrder == PrintPageOrder.OverThenDown))
			{
				List<float> c = GetPageEnds(sv, false, false);
				if ((c != null))
				{
					if (((c.Count < pages.Count) && (c.Count > rowPageIndex)))
					{
						c.Add(c[rowPageIndex++]);
					}
				}
			}

			if (!ignorePageBreaks)
			{
				return col - 1;
			}
			else
			{
				return -1;
			}
		}

		/// <summary>
		/// Only a SomePages range changes the count, with the end clamped to pageCount. For
		/// example, FromPage 3, ToPage 10 and pageCount 6 give 4. FromPage 8 with pageCount 6 has
		/// start past end, so all 6 are returned.
		/// </summary>
		private static int GetPageCountForRange(PrinterSettings settings, int pageCount)
		{
			if (((settings != null) && (settings.PrintRange == System.Drawing.Printing.PrintRange.SomePages)))
			{
				int start = settings.FromPage;
				int end = Math.Min(settings.ToPage, pageCount);
				if ((start > end))
				{
					return pageCount;
				}
				else
				{
					return ((end - start) + 1);
				}
			}
			else
			{
				return pageCount;
			}
		}

		private int CountPrintPages(object document)
		{
			// test page range
			int totalpages = 0;

			// A PrintSheetCount of 0 still counts one sheet, the one at PageSheetIndexes[0].
			int count = ((this.PrintSheetCount != 0) ? this.PrintSheetCount : 1);
			for (int i = 0; i < count; i++)
			{
				SheetView sheetView = this.Sheets[this.PageSheetIndexes[i]];
				global::ItemCollection hf = sheetView.PrintInfo.printSession;
				if ((hf != null))
				{
					// Printer settings are used only when the sender is a PrintDocument; otherwise
					// the whole item count is used.
					PrinterSettings settings = document is System.Drawing.Printing.PrintDocument ? ((System.Drawing.Printing.PrintDocument)document).PrinterSettings : null;
					totalpages += RalraNo.GetPageCountForRange(settings, hf.Count);
				}
				// currentRow is added for every sheet, whether or not that sheet has an item collection.
				totalpages += sheetView.PrintInfo.currentRow;
			}
			return totalpages;
		}

		/// <summary>
		/// Sets up a print job from its PrintEventArgs. It marks printing, clears the sheet's
		/// measure caches and counts pages. It then raises the begin event, cancels when there are
		/// no pages, or with KeepPrintDocument reprints through PrintSheet.
		/// </summary>
		private void HandlePrintPage(object sender, PrintEventArgs args)
		{
			this.IsPrinting = true;
			SheetView sheetView = this.Sheets[this.printSheetIndex];
			sheetView.ClearMeasureCaches();

			this.isPrinting = true;
			// The page count is worked out before any other check, and a result of 0 cancels the
			// job below.
			this.currentPrintPass = CountPrintPages(sender);

			// The begin event is raised only for non-preview actions, or for preview while
			// allowEditing is set.
			if (((args.PrintAction != PrintAction.PrintToPreview) || this.allowEditing))
			{
				if (this.currentPrintPass != 0)
				{
					this.hoverIndex = PageState.PrintInfo.PageStart - 1;	// start in page numbers
					this.currentPrintAction = args.PrintAction;
					if (args.PrintAction == PrintAction.PrintToPreview)
						hasPrintedFirstPage = true;
					// The event receives hoverIndex - 1, so a PageStart of 1 passes -1. A true
					// result or a pending cancel stops the job.
					if (this.RaisePrintDocument(this.currentPrintAction, PrintDocumentEventType.BeginPrintDocument, this.currentPrintPass, this.hoverIndex - 1, args.Cancel | this.IsPrintCancelled, this.printSheetIndex) || this.IsPrintCancelled)
					{
						args.Cancel = true;
						return;
					}
				}
				else
				{
					this.hasPrintedFirstPage = false;
				}
			}
			else
			{
				this.hasPrintedFirstPage = false;
			}
			// With no pages, the preview control's fore color is set to ControlText before the job
			// is cancelled. Otherwise it is reset below.
			if (this.currentPrintPass == 0)
			{
				if ((printPreviewDialog != null))
					printPreviewDialog.PrintPreviewControl.ForeColor = SystemColors.ControlText;

				args.Cancel = true;
				return;
			}

			if ((printPreviewDialog != null))
				printPreviewDialog.PrintPreviewControl.ResetForeColor();

			if ((sheetView.PrintInfo.currentRow > 0))
				this.HasPdfSplitPages = true;

			// With KeepPrintDocument, the first call with allowEditing set only clears it and lets
			// the job go on. A later call cancels it, sets IsLayoutSuspended2 and calls
			// PrintSheet. After that flag is set, neither branch runs again.
			if ((this.KeepPrintDocument && this.allowEditing && !IsLayoutSuspended2))
			{
				this.allowEditing = false;
				return;
			}
			if ((this.KeepPrintDocument && !this.allowEditing && !IsLayoutSuspended2))
			{
				IsLayoutSuspended2 = true;
				args.Cancel = true;
				// The sheet argument is -1 only when FirstPrintSheet is -1 and only the selection
				// is printed; otherwise requestedPrintSheet is used.
				PrintSheet(((this.FirstPrintSheet == -1) && this.PrintSelectionOnly) ? -1 : this.requestedPrintSheet, !sheetView.PrintInfo.EnhancePreview, this.printArea);
				return;
			}
		}

		/// <summary>
		/// Forwards to PrintSheetPage with null as its last argument and returns its result
		/// unchanged.
		/// </summary>
		private bool TryPrintPage(System.Drawing.Graphics graphics, SheetView sheet, bool flag)
		{
			return PrintSheetPage(graphics, sheet, flag, null);
		}

		#endregion //Events
	}
}
