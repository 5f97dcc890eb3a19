/*
 * Works out how far cell text spills into neighbouring empty columns while a sheet pane is laid
 * out, and holds helpers for painting the clipboard marquee and invalidating regions.
 * ExpandCellOverflow walks each visible row of a pane and looks at three places: cells left of the
 * range, cells inside it, and cells right of it. It passes each cell with a value to
 * PaintOverflowingCell. PaintOverflowingCell measures the text with the cell's renderer and
 * records the columns it claims in the CellIterator as overflow entries. GetLastOverflowColumn
 * supplies the run of columns used when centring across a run of cells. The remaining members
 * handle formula-edit state, image values, the selection marquee, dirty rectangles and comment
 * invalidation.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.Serialization;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet;
using ICellType = FarPoint.Win.Spread.CellType.ICellType;

namespace FarPoint.Win.Spread {
	/// <summary>
	/// Represents a view of spreadsheet data.
	/// </summary> 
	public partial class SpreadView : ISerializable, IDisposable, IPageLayoutMetrics {

		/// <summary>
		/// Overflow entries are added to the shared CellIterator as they are found, so later cells
		/// in the same pass see earlier ones through overflowSpans. The optional range replaces the
		/// start and end bounds only for the segment and column-segment checks. The scan loops
		/// still use startRow/endRow, with startColumn/endColumn possibly moved below.
		/// </summary>
		internal static void ExpandCellOverflow(SpreadCellPainter painter, SheetView sheet, CellIterator cells, int startRow, int startColumn, int endRow, int endColumn, ISheetSpanModel overflowSpans, int rowPane, int columnPane, ref CellLayout[,] layouts, ref RowSegmentList[] rowSegments, ref ColumnSegmentList[] columnSegments, int maxOverflowWidth, System.Drawing.Font defaultFont, CellRenderContext context, bool printing, GeneralCellType pdfCellType, CellRange range = null) {
			// A missing sheet, or a data model that is being synchronised, produces no overflow
			// entries.
			if (sheet == null)
				return;
			if (sheet.IsDataModelSynchronizing)
				return;
			int firstRow = startRow;
			int lastRow = endRow;
			int firstColumn = startColumn;
			int lastColumn = endColumn;
			if (range != null) {
				firstRow = range.Row;
				lastRow = range.Row2;
				firstColumn = range.Column;
				lastColumn = range.Column2;
			}
			// rowFrom/rowTo bound the rows actually scanned; the row-segment check below can
			// shrink them.
			int rowFrom = startRow;
			int rowTo = endRow;
			if (layouts != null) {
				// Overflow entries already stored in this pane's layout with mode 2 are re-added
				// to the iterator, so earlier results carry over into this pass.
				CellLayout layout = layouts[rowPane, columnPane];
				if (layout != null) {
					for (int count = layout.Count, index = 0; index < count; index++) {
						CellSpanInfo span = layout[index];
						if (span.Mode == 2 && span.Column >= startRow && span.Column <= endRow)
							cells.AddOverflowRange(span.Column, span.Row, span.ColumnCount, span.RowCount, span.Level, span.Depth, -1, -1);
					}
				}
				if (rowSegments != null && rowSegments[rowPane] != null && rowSegments[rowPane].Count > 0) {
					RowSegmentList rowSegmentList = rowSegments[rowPane];
					// The rows are cut at one segment boundary. If the first segment's origin lies
					// inside [firstRow, lastRow), scanning stops just before it; otherwise, if the
					// last segment's origin lies inside, scanning starts just after it. Example:
					// firstRow 0, lastRow 50, first origin 20 gives rows startRow..19.
					if (rowSegmentList[0].Origin >= firstRow && rowSegmentList[0].Origin < lastRow)
						rowTo = rowSegmentList[0].Origin - 1;
					else if (rowSegmentList[rowSegmentList.Count - 1].Origin >= firstRow && rowSegmentList[rowSegmentList.Count - 1].Origin < lastRow)
						rowFrom = rowSegmentList[rowSegmentList.Count - 1].Origin + 1;
				}
			}
			// Both flags start true; they are cleared only when column segments exist without row
			// segments and the pane already has a layout.
			bool overflowLeft = true;
			bool overflowRight = true;
			if (rowSegments == null && columnSegments != null && columnSegments[columnPane] != null && columnSegments[columnPane].Count > 0) {
				ColumnSegmentList columnSegmentList = columnSegments[columnPane];
				bool hasLayout = layouts != null && layouts[rowPane, columnPane] != null;
				// When firstColumn falls strictly between the first and last segment index, the
				// leftward search is dropped and the scan starts after the last segment.
				if (hasLayout && columnSegmentList[0].Index < firstColumn && firstColumn < columnSegmentList[columnSegmentList.Count - 1].Index) {
					overflowLeft = false;
					startColumn = columnSegmentList[columnSegmentList.Count - 1].Index + 1;
				}
				// Likewise, a lastColumn strictly inside the segments drops the rightward search
				// and ends the scan before the first segment.
				if (hasLayout && columnSegmentList[0].Index < lastColumn && lastColumn < columnSegmentList[columnSegmentList.Count - 1].Index) {
					overflowRight = false;
					endColumn = columnSegmentList[0].Index - 1;
				}
			}
			// Column span layouts from the render context, when present, veto any overflow that
			// would overlap them.
			SpanIndex<ColumnSpanLayout> columnSpans = null;
			if (context != null)
				columnSpans = context.SpanLayouts;
			GrapeCity.Spreadsheet.Worksheet worksheet = sheet.Worksheet;
			// The visibility bitmaps are indexed by model row and column, so view indexes are
			// mapped before each lookup.
			IndexBitmap hiddenRows = worksheet.LayoutManager.GetRowAxisVisibility();
			IndexBitmap hiddenColumns = worksheet.LayoutManager.GetColumnAxisVisibility();
			// Each row does up to three passes: a leftward search, every cell in the range, and a
			// rightward search.
			for (int row = rowFrom; row <= rowTo; row++) {
				int modelRow = sheet.GetModelRowFromViewRow(row);
				if (hiddenRows.Get(modelRow))
					continue;
				painter.Row = row;
				int scannedWidth = 0;
				// When columns are remapped between view and model, the last-non-empty-column
				// shortcut is not used and the whole column range bounds the scan.
				bool hasColumnMapping = sheet.Models.IsAnyColumnViewIndexSet();
				int column;
				// The leftward search finds the nearest cell at or left of startColumn whose text
				// could spill into the range. It stops at the first value found or once the empty
				// columns passed exceed maxOverflowWidth.
				if (overflowLeft) {
					int firstScanColumn;
					if (hasColumnMapping)
						firstScanColumn = Math.Min(startColumn, sheet.ColumnCount - 1);
					else
						firstScanColumn = Math.Min(startColumn, sheet.GetLastNonEmptyColumn(NonEmptyItemFlag.Data | NonEmptyItemFlag.Style));
					for (column = firstScanColumn; column >= 0; column--) {
						int modelColumn = sheet.GetModelColumnFromViewColumn(column);
						if (hiddenColumns.Get(modelColumn) || sheet.SpanModel.Find(row, column) != null)
							continue;
						object value = sheet.GetModelValue(modelRow, modelColumn);
						if (HasRenderableValue(value)) {
							painter.Column = column;
							PaintOverflowingCell(painter, sheet, cells, row, column, value, overflowSpans, maxOverflowWidth, defaultFont, columnSpans, printing, pdfCellType);
							break;
						}
						// Only empty visible columns add width; hidden or spanned columns are
						// skipped without counting. Example: maxOverflowWidth 300 with 100-pixel
						// empty columns totals 100, 200, 300, then 400 on the fourth, which ends
						// the search.
						scannedWidth += sheet.GetColumnWidth(column);
						if (scannedWidth > maxOverflowWidth)
							break;
					}
				}
				// Inside the range every visible, nonzero-width cell with a value is measured,
				// with no early stop. Cells already covered by a span or an overflow entry are
				// skipped.
				int lastScanColumn;
				if (hasColumnMapping)
					lastScanColumn = Math.Min(sheet.ColumnCount - 1, endColumn);
				else
					lastScanColumn = Math.Min(sheet.GetLastNonEmptyColumn(NonEmptyItemFlag.Data), endColumn);
				for (column = startColumn; column <= lastScanColumn; column++) {
					int modelColumn = sheet.GetModelColumnFromViewColumn(column);
					if (!sheet.GetColumnVisible(column) || sheet.GetColumnWidth(column) == 0 || sheet.SpanModel.Find(row, column) != null || overflowSpans.Find(row, column) != null)
						continue;
					object value = sheet.GetModelValue(modelRow, modelColumn);
					if (HasRenderableValue(value)) {
						painter.Column = column;
						PaintOverflowingCell(painter, sheet, cells, row, column, value, overflowSpans, maxOverflowWidth, defaultFont, columnSpans, printing, pdfCellType);
					}
				}
				// The rightward search mirrors the leftward one from endColumn. It gives text
				// further right a chance to spill left into the range, and it stops at the first
				// value or after maxOverflowWidth of empty columns.
				scannedWidth = 0;
				if (overflowRight) {
					if (hasColumnMapping)
						lastScanColumn = sheet.ColumnCount - 1;
					else
						lastScanColumn = sheet.GetLastNonEmptyColumn(NonEmptyItemFlag.Data | NonEmptyItemFlag.Style);
					for (column = endColumn; column <= lastScanColumn; column++) {
						int modelColumn = sheet.GetModelColumnFromViewColumn(column);
						int columnWidth = sheet.GetColumnWidth(column);
						if (!sheet.GetColumnVisible(column) || columnWidth == 0 || sheet.SpanModel.Find(row, column) != null)
							continue;
						object value = sheet.GetModelValue(modelRow, modelColumn);
						if (HasRenderableValue(value)) {
							painter.Column = column;
							PaintOverflowingCell(painter, sheet, cells, row, column, value, overflowSpans, maxOverflowWidth, defaultFont, columnSpans, printing, pdfCellType);
							break;
						}
						scannedWidth += columnWidth;
						if (scannedWidth > maxOverflowWidth)
							break;
					}
				}
			}
		}

		/// <summary>
		/// Null values and WebImage values never take part in text overflow.
		/// </summary>
		private static bool HasRenderableValue(object value) {
			return value != null && !(value is WebImage);
		}

		/// <summary>
		/// Measures one cell's content and decides how many neighbouring columns it covers. The
		/// result is recorded in the CellIterator as an overflow entry; the method returns without
		/// recording one for tables, filter header cells, shrink-to-fit, wrapping, or renderers
		/// that cannot overflow.
		/// </summary>
		private static void PaintOverflowingCell(SpreadCellPainter painter, SheetView sheet, CellIterator cells, int row, int column, object value, ISheetSpanModel overflowSpans, int maxWidth, System.Drawing.Font defaultFont, SpanIndex<ColumnSpanLayout> columnSpans, bool printing, GeneralCellType pdfCellType) {
			TableView table = sheet.GetTable(row, column);
			if (table != null)
				return;
			AutoFilterAdapter autoFilter = (AutoFilterAdapter)sheet.Worksheet.AutoFilter;
			if (autoFilter != null && autoFilter.IsSheetRangeHeaderRowFilter(row, column))
				return;
			RalraNo spread = sheet.RalraNo;
			CfExecutedResult result;
			// The conditional-format result carries the effective format. Its renderer wins;
			// without one, the active skin's default renderer is used.
			sheet.GetRenderStyleForCell(row, column, out result);
			IRenderer renderer = CellPainter.GetRenderer(ref result.Format);
			bool useDefaultRenderer = renderer == null;
			if (useDefaultRenderer)
				renderer = spread.ActiveSkin.Renderer;
			IUniversalCellType universal = renderer as IUniversalCellType;
			bool isUniversal = universal != null;
			bool formatForPdf = false;
			// A default renderer that is not a universal cell type never overflows.
			if (useDefaultRenderer) {
				if (!isUniversal)
					return;
				// For PDF printing with a supplied cell type, that type is oriented from the
				// format and later measured with the formatted text.
				if (printing && sheet.PrintInfo.PrintToPdf) {
					if (pdfCellType != null) {
						renderer = ApplyTextOrientation(pdfCellType, ref result.Format);
						formatForPdf = true;
					}
				} else {
					GrapeCity.Spreadsheet.Alignment cellAlignment = result.Format.Alignment;
					if (cellAlignment.ShrinkToFit)
						return;
					// Unrotated rich values with image data do not overflow when centred or
					// right-aligned. Under general alignment they also do not overflow when the
					// underlying primitive is null or numeric.
					if (cellAlignment.TextRotation == 0) {
						IRichValue richValue = value as IRichValue;
						if (richValue != null && UniversalCellType.HasImageData(richValue)) {
							GrapeCity.Spreadsheet.HorizontalAlignment horizontal = result.Format.Alignment.HAlignment;
							if (horizontal == GrapeCity.Spreadsheet.HorizontalAlignment.Center || horizontal == GrapeCity.Spreadsheet.HorizontalAlignment.Right)
								return;
							if (horizontal == GrapeCity.Spreadsheet.HorizontalAlignment.General) {
								value = ((IReadonlyPrimitiveValue)richValue).GetObject((IEvaluationContext)null, true);
								if (value == null || FarPoint.CalcEngine.CalcConvert.IsNumber(value))
									return;
							}
						}
					}
				}
			} else if (renderer is IShrinkToFitSupport && ((IShrinkToFitSupport)renderer).ShrinkToFit) {
				return;
			}
			// Universal types decide with the painter in hand; other renderers answer without
			// context.
			if (!(isUniversal ? universal.CanOverflow(painter) : renderer.CanOverflow()))
				return;
			GrapeCity.Spreadsheet.Workbook workbook = sheet.Worksheet.Workbook;
			StringTrimming trimming = StringTrimming.None;
			PropertyDescriptor trimProperty;
			if (isUniversal) {
				trimProperty = null;
			} else {
				// The renderer's StringTrim property, if present and of type StringTrimming, is
				// set to None while measuring, so the width reflects untrimmed text. No return
				// lies between here and the restore below.
				trimProperty = TypeDescriptor.GetProperties(renderer)["StringTrim"];
				if (trimProperty != null && trimProperty.PropertyType.Equals(typeof(StringTrimming))) {
					trimming = (StringTrimming)trimProperty.GetValue(renderer);
					trimProperty.SetValue(renderer, StringTrimming.None);
				}
			}
			Appearance appearance = new Appearance();
			CellPainter.ApplyAppearance(ref result.Format, sheet.Worksheet.Workbook, ref appearance, true);
			if (printing)
				appearance.ScaleDimensionX = 1f;
			if (appearance.Font == null)
				appearance.Font = defaultFont;
			appearance.BackupFonts();
			appearance.DrawSecondaryButton = true;
			CellPadding padding = appearance.CellPadding;
			CellHorizontalAlignment alignment = CellPainter.GetHorizontalAlignment(ref result.Format);
			if (alignment == CellHorizontalAlignment.Left || alignment == 0) {
				padding.Right = 0;
			} else if (alignment == CellHorizontalAlignment.Center) {
				padding.Left = 0;
				padding.Right = 0;
			} else if (alignment == CellHorizontalAlignment.Right) {
				padding.Left = 0;
			}
			SpreadView activeView = sheet.GetFirstOwnerSpread().GetRootWorkbook().activeSpreadView;
			ICellType cellType = sheet.Cells[row, column].CellType;
			Size preferredSize;
			// A hyperlink that shows its own text is measured with that text in a box as wide as
			// MaxBitmapDimension and as tall as the row.
			if (cellType is HyperLinkCellType hyperLink && !hyperLink.UseModelValueAsText) {
				preferredSize = renderer.GetPreferredSize(painter.Graphics, new Size(MaxBitmapDimension, sheet.GetRowHeight(row)), appearance, hyperLink.Text, 1f);
			} else if (isUniversal) {
				GrapeCity.Spreadsheet.Alignment textAlignment = result.Format.Alignment;
				// Wrapping, justify, fill and shrink-to-fit layouts keep the text inside the cell:
				// a zero width leaves nothing to spill past the cell.
				if (textAlignment.WrapText || textAlignment.HAlignment == GrapeCity.Spreadsheet.HorizontalAlignment.Justify || textAlignment.HAlignment == GrapeCity.Spreadsheet.HorizontalAlignment.Fill || textAlignment.ShrinkToFit) {
					preferredSize = Size.Empty;
					alignment = CellHorizontalAlignment.Distributed;
				} else {
					// The available size is the cell size scaled by the zoom (which includes DPI),
					// rounded up, matching the painter's drawing units.
					float zoom = painter.ZoomFactorIncludeDpi;
					Size available = new Size(-sheet.GetColumnWidth(column), sheet.GetRowHeight(row));
					available.Width = DoubleMath.CeilingRounded(available.Width * zoom);
					available.Height = DoubleMath.CeilingRounded(available.Height * zoom);
					UniversalCellType universalCellType = universal as UniversalCellType;
					if (universalCellType != null) {
						GrapeCity.Spreadsheet.HorizontalAlignment actualAlignment;
						// The universal type reports the alignment it actually used, which
						// replaces the format-derived alignment.
						preferredSize = universalCellType.GetPreferredSize(painter, available, ref result, sheet.GetValue(row, column), out actualAlignment);
						alignment = AlignmentHelper.ToCellHorizontalAlignment(actualAlignment);
						// When decoration is skipped, centred text is treated as left-aligned.
						// Right-aligned text is also treated as left-aligned and limited to the
						// border-adjusted width of its own column.
						if (universalCellType.ShouldSkipDecoration(painter, row, column, ref result)) {
							if (alignment == CellHorizontalAlignment.Center) {
								alignment = CellHorizontalAlignment.Left;
							} else if (alignment == CellHorizontalAlignment.Right) {
								alignment = CellHorizontalAlignment.Left;
								int adjustedWidth = sheet.GetColumnWidth(column);
								adjustedWidth = activeView.ComputeBorderAdjustedSize(sheet, appearance.RightToLeft, CellPainter.GetBorder(ref result.Format, sheet.Worksheet.Workbook, false), sheet.VerticalGridLine, sheet.HorizontalGridLine, adjustedWidth, 0, false).Width;
								maxWidth = adjustedWidth;
							}
						}
					} else {
						preferredSize = universal.GetPreferredSize(painter, available, sheet.GetValue(row, column), ref result);
					}
					// The measured width is brought back to unzoomed pixels. Example: zoom 1.5 and
					// a measured 150 give 100; at 144 dpi the further 1.5 scale gives ceil(66.7) =
					// 67.
					if (zoom != 1f)
						preferredSize.Width = (int)Math.Ceiling((double)(preferredSize.Width / zoom));
					int dpi = painter.WindowGraphics.DeviceDpiY;
					if (dpi != 96) {
						float dpiScale = dpi / 96f;
						preferredSize.Width = (int)Math.Ceiling((double)(preferredSize.Width / dpiScale));
					}
				}
			} else {
				// For PDF output a non-null value is formatted with the workbook culture and date
				// system. Its unformatted text replaces the value only when formatting succeeds
				// and the text is not blank.
				if (formatForPdf && value != null) {
					FormatResult formatted = result.Format.GetFormatter((IWorkbook)workbook, ((WorkbookBase)workbook).WorkbookSet.Culture).Format(value, workbook.Date1904 ? FormatOptions.Date1904 : default(FormatOptions));
					if (formatted.Success) {
						string text = formatted.UnformattedText;
						if (!string.IsNullOrWhiteSpace(text))
							value = text;
					}
				}
				preferredSize = renderer.GetPreferredSize(painter.Graphics, new Size(MaxBitmapDimension, sheet.GetRowHeight(row)), appearance, value, 1f);
			}
			// Fonts backed up before measuring are restored, and the renderer's original trimming
			// is put back.
			appearance.RestoreFonts();
			if (trimProperty != null && trimProperty.PropertyType.Equals(typeof(StringTrimming)))
				trimProperty.SetValue(renderer, trimming);
			// The claimed width never exceeds maxWidth, which bounds how many columns one cell can
			// take.
			if (preferredSize.Width > maxWidth)
				preferredSize.Width = maxWidth;
			int overflowColumn = column;
			int cellWidth = sheet.GetColumnWidth(overflowColumn);
			// The cell's own width is reduced for borders and grid lines before it is subtracted
			// from the text width.
			cellWidth = activeView.ComputeBorderAdjustedSize(sheet, appearance.RightToLeft, CellPainter.GetBorder(ref result.Format, sheet.Worksheet.Workbook, false), sheet.VerticalGridLine, sheet.HorizontalGridLine, cellWidth, 0, false).Width;
			// An unspecified alignment is resolved by the renderer for this value.
			if (alignment == 0 && renderer is IRenderAlignment)
				alignment = ((IRenderAlignment)renderer).GetHorizontalAlignment(value);
			bool newStyle = (spread.LegacyBehaviors & LegacyBehaviors.Style) == 0;
			// Under the non-legacy style behaviour, wrapped text never overflows, even after
			// measuring.
			if (newStyle && result.Format.Alignment.WrapText)
				return;
			// In right-to-left layouts universal cells mirror their alignment: unset or left
			// becomes right, and right becomes left.
			if (isUniversal && spread != null && spread.RightToLeft == System.Windows.Forms.RightToLeft.Yes) {
				if (alignment == 0 || alignment == CellHorizontalAlignment.Left)
					alignment = CellHorizontalAlignment.Right;
				else if (alignment == CellHorizontalAlignment.Right)
					alignment = CellHorizontalAlignment.Left;
			}
			// Left-aligned text spends its width on columns to the right. Example: text 250 wide
			// in a 100 cell leaves 150; two 100-pixel empty neighbours bring it to 50 and then
			// -50, so three columns are recorded.
			if (alignment == CellHorizontalAlignment.Left || alignment == 0) {
				preferredSize.Width -= cellWidth;
				// Hidden columns are stepped over without using width but stay inside the recorded
				// range. The walk stops at a span, an overflow entry on either column, a table,
				// any value, or a renderer that cannot be overflown.
				for (; preferredSize.Width > 0 && overflowColumn + 1 < sheet.ColumnCount; overflowColumn++) {
					if (!sheet.GetColumnVisible(overflowColumn + 1))
						continue;
					CellRange span = sheet.SpanModel.Find(row, overflowColumn + 1);
					if (span == null)
						span = overflowSpans.Find(row, overflowColumn + 1);
					if (span == null)
						span = overflowSpans.Find(row, overflowColumn);
					if (span != null)
						break;
					table = sheet.GetTable(row, overflowColumn + 1);
					if (table != null)
						break;
					StyleFormat nextFormat = sheet.GetStyleFormat(row, overflowColumn + 1);
					if (sheet.GetValue(row, overflowColumn + 1) != null)
						break;
					renderer = CellPainter.GetRenderer(ref nextFormat);
					if (renderer == null) {
						// A neighbour with no renderer blocks overflow only under legacy style
						// behaviour.
						if (!newStyle)
							break;
					} else if (!renderer.CanBeOverflown()) {
						break;
					}
					cellWidth = sheet.GetColumnWidth(overflowColumn + 1);
					preferredSize.Width -= cellWidth;
				}
				// An entry is recorded only when at least one extra column was claimed and no
				// column span layout overlaps it.
				if (overflowColumn > column && (columnSpans == null || !columnSpans.HasOverlappingSpans(row, column, overflowColumn - column + 1)))
					cells.AddOverflow(row, column, 1, overflowColumn - column + 1);
			} else if (alignment == CellHorizontalAlignment.Right) {
				preferredSize.Width -= cellWidth;
				for (; preferredSize.Width > 0 && overflowColumn > 0; overflowColumn--) {
					CellRange span = sheet.SpanModel.Find(row, overflowColumn - 1);
					if (span == null)
						span = overflowSpans.Find(row, overflowColumn - 1);
					if (span == null)
						span = overflowSpans.Find(row, overflowColumn);
					if (span != null)
						break;
					table = sheet.GetTable(row, overflowColumn - 1);
					if (table != null)
						break;
					// Hidden columns to the left are passed without any checks on their contents
					// or width.
					if (sheet.GetColumnVisible(overflowColumn - 1)) {
						StyleFormat nextFormat = sheet.GetStyleFormat(row, overflowColumn - 1);
						if (sheet.GetValue(row, overflowColumn - 1) != null)
							break;
						renderer = CellPainter.GetRenderer(ref nextFormat);
						if (renderer == null) {
							if (!newStyle)
								break;
						} else if (!renderer.CanBeOverflown()) {
							break;
						}
						cellWidth = sheet.GetColumnWidth(overflowColumn - 1);
						preferredSize.Width -= cellWidth;
					}
				}
				if (overflowColumn < column && (columnSpans == null || !columnSpans.HasOverlappingSpans(row, overflowColumn, column - overflowColumn + 1)))
					cells.AddOverflowRange(row, overflowColumn, 1, column - overflowColumn + 1, row, column, -1, -1);
			} else if (alignment == CellHorizontalAlignment.Center) {
				float remaining = preferredSize.Width / 2;
				float leftRemaining = remaining;
				int columnCount = sheet.ColumnCount;
				// Centring across a run applies only to universal cells whose horizontal alignment
				// has the value 7, without column mapping, and with enhanced border collapse.
				bool centerAcross = isUniversal && result.Format.Alignment.HAlignment == (GrapeCity.Spreadsheet.HorizontalAlignment)7 && !sheet.HasColumnMapping && spread.BorderCollapse == FarPoint.Win.Spread.BorderCollapse.Enhanced;
				bool scanLeftHalf = true;
				int leftLimit = column;
				int rightLimit = column;
				int anchorColumn = column;
				if (centerAcross) {
					LayoutManager layoutManager = sheet.Worksheet.LayoutManager;
					// A merged cell at this position cancels centring across.
					if (layoutManager.IsMergedCellAvailable(row, column, row, column)) {
						centerAcross = false;
					} else {
						// For a run column..endColumn, the loop trims equal widths from both ends
						// until at most two columns remain, leaving the column that holds the
						// run's midpoint.
						int endColumn = GetLastOverflowColumn(sheet, row, column);
						if (endColumn != column) {
							rightLimit = endColumn;
							leftLimit = column;
							int startColumn = column;
							int startWidth = sheet.GetColumnWidth(startColumn);
							int endWidth = sheet.GetColumnWidth(endColumn);
							while (endColumn - startColumn >= 2) {
								if (startWidth == endWidth) {
									startColumn++;
									endColumn--;
									startWidth = sheet.GetColumnWidth(startColumn);
									endWidth = startColumn == endColumn ? 0 : sheet.GetColumnWidth(endColumn);
								} else if (startWidth > endWidth) {
									startWidth -= endWidth;
									endColumn--;
									endWidth = sheet.GetColumnWidth(endColumn);
								} else {
									endWidth -= startWidth;
									startColumn++;
									startWidth = sheet.GetColumnWidth(startColumn);
								}
							}
							// A single middle column becomes the centre. Half its width is taken
							// from the left budget and the rest from the right budget.
							if (startColumn == endColumn) {
								if (startColumn != column) {
									overflowColumn = column = startColumn;
									int half = startWidth / 2;
									leftRemaining -= half;
									remaining -= startWidth - half;
								}
							} else {
								// Example: widths 100,50,50,100 trim to the two 50 columns, half
								// is 50, and the first is chosen. The left budget drops by its
								// full 50 and the right by 0, so the text centres on their shared
								// edge.
								int startColumnWidth = sheet.GetColumnWidth(startColumn);
								int endColumnWidth = sheet.GetColumnWidth(endColumn);
								int half = (startWidth + endWidth) / 2;
								if (startWidth >= half) {
									overflowColumn = column = startColumn;
									leftRemaining -= startColumnWidth - startWidth + half;
									remaining -= startWidth - half;
								} else {
									overflowColumn = column = endColumn;
									leftRemaining -= endWidth - half;
									remaining -= endColumnWidth - endWidth + half;
								}
							}
							// With a run, the centre column has already been accounted for, so the
							// own-half deduction is skipped.
							scanLeftHalf = false;
						}
					}
				}
				if (scanLeftHalf) {
					cellWidth = sheet.GetColumnWidth(overflowColumn) / 2;
					remaining -= cellWidth;
				}
				// Beyond the run's right end a visible value stops the walk, while a hidden column
				// with a value is stepped over without using width.
				for (; remaining > 0f && overflowColumn + 1 < columnCount; overflowColumn++) {
					CellRange span = sheet.SpanModel.Find(row, overflowColumn + 1);
					if (span == null)
						span = overflowSpans.Find(row, overflowColumn + 1);
					if (span == null)
						span = overflowSpans.Find(row, overflowColumn);
					if (span != null)
						break;
					table = sheet.GetTable(row, overflowColumn + 1);
					if (table != null)
						break;
					if (overflowColumn >= rightLimit && sheet.GetValue(row, overflowColumn + 1) != null) {
						if (sheet.GetColumnVisible(overflowColumn + 1))
							break;
						continue;
					}
					StyleFormat nextFormat = sheet.GetStyleFormat(row, overflowColumn + 1);
					renderer = CellPainter.GetRenderer(ref nextFormat);
					if (renderer == null) {
						if (!newStyle)
							break;
					} else if (!renderer.CanBeOverflown()) {
						break;
					}
					cellWidth = sheet.GetColumnWidth(overflowColumn + 1);
					remaining -= cellWidth;
				}
				int leftColumn = column;
				remaining = leftRemaining;
				if (scanLeftHalf) {
					cellWidth = sheet.GetColumnWidth(leftColumn) / 2;
					remaining -= cellWidth;
				}
				// On the left side a visible value blocks only at or left of the run's start.
				// Cells between the chosen centre and the original column do not stop the walk.
				for (; remaining > 0f && leftColumn > 0; leftColumn--) {
					CellRange span = sheet.SpanModel.Find(row, leftColumn - 1);
					if (span == null)
						span = overflowSpans.Find(row, leftColumn - 1);
					if (span == null)
						span = overflowSpans.Find(row, leftColumn);
					if (span != null)
						break;
					table = sheet.GetTable(row, leftColumn - 1);
					if (table != null || leftColumn <= leftLimit && sheet.GetValue(row, leftColumn - 1) != null && sheet.GetColumnVisible(leftColumn - 1))
						break;
					if (sheet.GetColumnVisible(leftColumn - 1)) {
						StyleFormat nextFormat = sheet.GetStyleFormat(row, leftColumn - 1);
						renderer = CellPainter.GetRenderer(ref nextFormat);
						if (renderer == null) {
							if (!newStyle)
								break;
						} else if (!renderer.CanBeOverflown()) {
							break;
						}
						cellWidth = sheet.GetColumnWidth(leftColumn - 1);
						remaining -= cellWidth;
					}
				}
				// The recorded range always covers the whole run leftLimit..rightLimit, even if
				// the text is narrower.
				if (leftColumn > leftLimit)
					leftColumn = leftLimit;
				if (overflowColumn < rightLimit)
					overflowColumn = rightLimit;
				if (leftColumn < overflowColumn && (columnSpans == null || !columnSpans.HasOverlappingSpans(row, leftColumn, overflowColumn - leftColumn + 1))) {
					// The anchor stays at the original column. Run limits are passed only when
					// centring across, and -1 is passed otherwise.
					if (centerAcross)
						cells.AddOverflowRange(row, leftColumn, 1, overflowColumn - leftColumn + 1, row, anchorColumn, leftLimit, rightLimit);
					else
						cells.AddOverflowRange(row, leftColumn, 1, overflowColumn - leftColumn + 1, row, anchorColumn, -1, -1);
				}
			}
		}

		/// <summary>
		/// Returns the last column of the run that follows column. The run takes in empty cells
		/// whose alignment has the value 7, walks over hidden columns, and ends before a merged
		/// cell, a value or another alignment. It returns column itself when the next column
		/// already ends the run.
		/// </summary>
		internal static int GetLastOverflowColumn(SheetView sheet, int row, int column) {
			GrapeCity.Spreadsheet.Worksheet worksheet = sheet.Worksheet;
			LayoutManager layoutManager = worksheet.LayoutManager;
			IndexBitmap hiddenColumns = layoutManager.GetColumnAxisVisibility();
			int columnCount = sheet.ColumnCount;
			int next = column + 1;
			for (; next < columnCount && !layoutManager.IsMergedCellAvailable(row, next, row, next); next++) {
				if (hiddenColumns.Get(next))
					continue;
				if (((WorksheetBase)worksheet).GetValue(row, next) != null)
					break;
				if (worksheet.GetStyleFormat(row, next, true).Alignment.HAlignment != (GrapeCity.Spreadsheet.HorizontalAlignment)7)
					break;
			}
			return next - 1;
		}

		/// <summary>
		/// Formula editing counts as active only while pending formula ranges exist and either the
		/// control holds focus or the formula editor is in read-only mode.
		/// </summary>
		private bool IsFormulaEditingActive() {
			return PendingFormulaRanges != null && PendingFormulaRanges.Length != 0 && (spreadControl.ContainsFocus || FormulaEditor != null && FormulaEditor.IsReadOnlyMode);
		}

		/// <summary>
		/// Turns a value into an image when possible. On success the value is replaced by the
		/// image, and the cell type is created if needed and set to stretch-and-scale. ownsImage
		/// tells the caller whether it must dispose the image.
		/// </summary>
		internal static System.Drawing.Image TryGetImageFromValue(ref ImageCellType cellType, ref object value, out bool ownsImage) {
			bool isInvalid;
			System.Drawing.Image image = UniversalCellType.ResolveImage(value, out isInvalid, out ownsImage);
			// An invalid result is disposed here if owned, and null is returned with ownsImage
			// false, so the caller has nothing to release.
			if (isInvalid) {
				if (ownsImage)
					image.Dispose();
				ownsImage = false;
				return null;
			}
			if (image != null) {
				if (cellType == null)
					cellType = new ImageCellType();
				cellType.Style = RenderStyle.StretchAndScale;
				value = image;
				return image;
			}
			return null;
		}

		/// <summary>
		/// Draws the clipboard marquee around a copied range in one pane, clipped to that pane.
		/// </summary>
		private void PaintSelectionRange(CellRange range, ref LayoutState state) {
			CellRange bounds = new CellRange(range.Row, range.Column, range.RowCount, range.ColumnCount);
			// A row or column of -1 means the whole axis, so the bounds expand to every row or
			// column of the sheet.
			if (bounds.Row == -1) {
				bounds.Row = 0;
				bounds.RowCount = state.Sheet.RowCount;
			}
			if (bounds.Column == -1) {
				bounds.Column = 0;
				bounds.ColumnCount = state.Sheet.ColumnCount;
			}
			// Unless state.Flag is set, the bounds grow to any merged cell they overlap, so the
			// marquee never cuts through a merge.
			if (!state.Flag) {
				GrapeCity.Spreadsheet.Reference merged = state.Layout.FindOverlapMergedCell(bounds.Row, bounds.Column, bounds.Row2, bounds.Column2);
				if (!merged.IsEmpty())
					bounds = new CellRange(merged);
			}
			if (!bounds.Intersects(state.Range))
				return;
			Rectangle rect = GetRangeRectangle(state.RowStart, state.RowEnd, bounds);
			if (rect.IsEmpty)
				return;
			int firstRow = bounds.Row == -1 ? 0 : FindVisibleRow(bounds.Row, false);
			int firstColumn = bounds.Column == -1 ? 0 : GetVisibleColumn(bounds.Column, false, false);
			// The last visible row and column are found from the first visible ones plus the range
			// size, then clamped to the sheet's last index.
			int lastRow = Math.Min(state.Sheet.RowCount - 1, FindPreviousVisibleRow(firstRow + (bounds.RowCount == -1 ? state.Sheet.RowCount : bounds.RowCount) - 1, false) + 1);
			int lastColumn = Math.Min(state.Sheet.ColumnCount - 1, FindPreviousVisibleColumn(firstColumn + (bounds.ColumnCount == -1 ? state.Sheet.ColumnCount : bounds.ColumnCount) - 1, false, false) + 1);
			GridLayout2 layout = GetViewportLayout(true);
			// The clip is the pane's viewport rectangle intersected with the marquee inflated by
			// the overlay thickness, so the border stays inside the pane.
			Rectangle clip = new Rectangle(layout.GetColumnStart(state.RowEnd), layout.GetRowStart(state.RowStart), layout.GetColumnSize(state.RowEnd), layout.GetRowSize(state.RowStart));
			Rectangle marquee = rect;
			int thickness = clipboardOverlay.Thickness;
			marquee.Inflate(thickness, thickness);
			clip.Intersect(marquee);
			state.Graphics.SetClip(clip, System.Drawing.Drawing2D.CombineMode.Replace);
			bool rightToLeft = IsRightToLeftLayout();
			// Each edge is drawn only when its row or column lies within the pane bounds carried
			// in state, so ranges that continue into another pane stay open on that side.
			bool drawRight = lastColumn <= state.Left && !(lastColumn < state.Top);
			bool drawLeft = firstColumn >= state.Top && !(firstColumn > state.Left);
			bool drawTop = firstRow >= state.Right && !(firstRow > state.Bottom);
			bool drawBottom = lastRow <= state.Bottom && !(lastRow < state.Right);
			// For full-column selections, the frozen header boundary suppresses the bottom edge in
			// one pane and the top edge in the other.
			if (bounds.RowCount == state.Sheet.RowCount && state.HasHeader) {
				int frozenRow = state.RowSizes[state.RowSizes.Length - 1];
				if (state.RowStart == -1) {
					if (bounds.Row2 > frozenRow)
						drawBottom = false;
				} else if (state.RowStart == 0 && frozenRow >= bounds.Row) {
					drawTop = false;
				}
			}
			// Full-row selections get the same treatment on the left and right edges at the frozen
			// column boundary.
			if (bounds.ColumnCount == state.Sheet.ColumnCount && state.HasFooter) {
				int frozenColumn = state.ColumnSizes[state.ColumnSizes.Length - 1];
				if (state.RowEnd == -1) {
					if (bounds.Column2 > frozenColumn)
						drawRight = false;
				} else if (state.RowEnd == 0 && frozenColumn >= bounds.Column) {
					drawLeft = false;
				}
			}
			// Right-to-left layouts mirror the left and right edges.
			if (rightToLeft) {
				bool swap = drawRight;
				drawRight = drawLeft;
				drawLeft = swap;
			}
			// The overlay is painted twice with opposite positions. The first pass draws the top
			// edge and the second the bottom, one pixel taller.
			clipboardOverlay.Position = dpiScaleCache;
			clipboardOverlay.Paint(state.Graphics, rect.Left, rect.Top, rect.Width, rect.Height, drawLeft, drawTop, drawRight, false);
			clipboardOverlay.Position = -dpiScaleCache;
			clipboardOverlay.Paint(state.Graphics, rect.Left, rect.Top, rect.Width, rect.Height + 1, drawLeft, false, drawRight, drawBottom);
		}

		/// <summary>
		/// Grows the dirty bounds by the range's rectangle inflated by 2 pixels on every side, but
		/// only when the range meets the visible area.
		/// </summary>
		private void AccumulateDirtyRectangle(CellRange range, bool includeBorder, ref BoundsHolder dirty, ref IndexHolder rowPane, ref OffsetHolder columnPane, ref RangeHolder visible) {
			if (range.Intersects(visible.Range)) {
				Rectangle rect = GetRangeRectangle(range.Row, range.Column, range.Row2, range.Column2, rowPane.Index, columnPane.Offset, true, includeBorder);
				rect.Inflate(2, 2);
				dirty.Bounds3 = Rectangle.Union(dirty.Bounds3, rect);
			}
		}

		/// <summary>
		/// Clears comment state when a reference touches the moved or copied blocks. The source
		/// block starts at StartRow/EndRow and the target at RowOffset/ColumnOffset, each
		/// StartColumn rows by EndColumn columns.
		/// </summary>
		private void InvalidateOverlappingRanges(bool shift, GrapeCity.Spreadsheet.WorksheetReference reference, ref SheetSelectionState state) {
			GrapeCity.Spreadsheet.Reference range = reference.Range;
			// Across two sheets, an overlap with the source block on the source sheet, or with the
			// target block on the target sheet, resets the comments.
			if (!object.ReferenceEquals(state.SourceSheet, state.TargetSheet)) {
				if (object.ReferenceEquals(reference.Worksheet, state.SourceSheet) && range.IsOverlapped(state.StartRow, state.EndRow, state.StartRow + state.StartColumn - 1, state.EndRow + state.EndColumn - 1)
					|| object.ReferenceEquals(reference.Worksheet, state.TargetSheet) && range.IsOverlapped(state.RowOffset, state.ColumnOffset, state.RowOffset + state.StartColumn - 1, state.ColumnOffset + state.EndColumn - 1)) {
					ResetCommentState(true, true, shift);
				}
			} else if (object.ReferenceEquals(reference.Worksheet, state.TargetSheet)) {
				// On one sheet, only the parts covered by exactly one of the two blocks count. The
				// first overlap resets the comments and returns; otherwise, when shifting, the
				// commenting cell is moved by the offsets.
				GrapeCity.Spreadsheet.Reference[] pieces = GrapeCity.Spreadsheet.Reference.Xor(
					new GrapeCity.Spreadsheet.Reference(state.RowOffset, state.ColumnOffset, state.RowOffset + state.StartColumn - 1, state.ColumnOffset + state.EndColumn - 1),
					new GrapeCity.Spreadsheet.Reference(state.StartRow, state.EndRow, state.StartRow + state.StartColumn - 1, state.EndRow + state.EndColumn - 1));
				foreach (GrapeCity.Spreadsheet.Reference piece in pieces) {
					if (range.IsOverlapped(piece.Row, piece.Column, piece.Row2, piece.Column2)) {
						ResetCommentState(true, true, shift);
						return;
					}
				}
				if (shift)
					ShiftCommentingCell(state.StartRow, state.EndRow, state.StartColumn, state.EndColumn, state.RowOffset, state.ColumnOffset);
			}
		}

		private partial class CancelProcessingAction : Action {
			/// <summary>
			/// Passes false to the base Action constructor.
			/// </summary>
			public CancelProcessingAction() : base(false) {
			}
		}
	}
}
