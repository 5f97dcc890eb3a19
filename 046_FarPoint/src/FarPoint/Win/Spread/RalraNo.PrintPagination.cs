/*
 * Works out which cells of a sheet will print and splits them into pages. ComputePrintBounds fills
 * PrintInfo.row1/col1/row2/col2 from the print type and the UseMax setting, widens the end for
 * spans, merges, overflowing text, shapes, notes and sparklines, and saves the start in
 * tempRow1/tempCol1. LayoutPrintPages then resets the page counters and drives PaginateRows and
 * PaginateColumns, which call each other according to page order. They advance row1/col1, append
 * one ListItem per page to printSession through AddPrintPage, and restore the start from the temp
 * fields. The header, footer and margin methods choose a stored rectangle for a page index and can
 * shift it by the print offsets.
 */
namespace FarPoint.Win.Spread
{
    using FarPoint.Win.Spread.CellType;
    using FarPoint.Win.Spread.Model;
    using GrapeCity.Spreadsheet;
    using GrapeCity.Spreadsheet.Drawing;
    using GrapeCity.Spreadsheet.Printing;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Drawing;

    public partial class RalraNo
    {
        /// <summary>
        /// Computes the inclusive print rectangle in sheet.PrintInfo (row1, col1, row2, col2) and
        /// resets currentPageIndex, and for PageRange it may set that index to a later start page.
        /// It must run before LayoutPrintPages, because pagination restores row1/col1 from the
        /// tempRow1/tempCol1 values saved at the end here.
        /// </summary>
        private void ComputePrintBounds(global::SpreadCellPainter painter, SheetView sheet)
{

System.Drawing.Graphics graphics = painter.Graphics;

int startColumn;

int startRow;

int columnCount;

int rowCount;

// Position of the sheet in its owner's Sheets collection, used to index the per-sheet PageState
// arrays and to call the viewport lookups.
int index = sheet.RalraNo.Sheets.IndexOf(sheet);

startColumn = this.PageState.RowHeights[index];

startRow = this.PageState.ColumnWidths[index];

columnCount = sheet.ColumnCount;

rowCount = sheet.RowCount;

startColumn = Math.Min(startColumn, columnCount);

startRow = Math.Min(startRow, rowCount);

// Clamping to count - 1 turns the start into a valid index when the sheet is not empty. With zero
// columns or rows the result is -1.
int firstColumn = Math.Min(startColumn, columnCount - 1);

int firstRow = Math.Min(startRow, rowCount - 1);

bool drawingObjects = sheet.PrintInfo.PrintShapes;

bool printNotes = sheet.PrintInfo.PrintNotes == PrintNotes.AsDisplayed;

global::RangeIndex<DrawingObject> objects = this.PageState.DrawingObjects[index];

sheet.PrintInfo.currentPageIndex = 0;

FarPoint.Win.Spread.CellType.GeneralCellType cellType = this.spreadView.DefaultCellType;

// CellRange printing. A -1 in ColStart/RowStart means the first cell and a -1 in ColEnd/RowEnd
// means the last. With 10 columns and ColStart = ColEnd = -1, columns 0..9 are requested.
if (sheet.PrintInfo.PrintType == PrintType.CellRange)
{

int rangeStartColumn;

int colEnd;

int requestedColEnd = (sheet.PrintInfo.ColEnd == -1) ? (columnCount - 1) : sheet.PrintInfo.ColEnd;

int colStart = (sheet.PrintInfo.ColStart == -1) ? 0 : sheet.PrintInfo.ColStart;

int rowEnd = (sheet.PrintInfo.RowEnd == -1) ? (rowCount - 1) : sheet.PrintInfo.RowEnd;

int rowStart = (sheet.PrintInfo.RowStart == -1) ? 0 : sheet.PrintInfo.RowStart;

// The start cannot come before the clamped first cell. An end that precedes its start falls back
// to the last index: ColStart 5, ColEnd 2 and 10 columns give col1 5 and col2 9.
sheet.PrintInfo.col1 = Math.Max(firstColumn, colStart);

sheet.PrintInfo.row1 = Math.Max(firstRow, rowStart);

sheet.PrintInfo.col2 = Math.Min(columnCount - 1, (requestedColEnd >= colStart) ? requestedColEnd : (columnCount - 1));

sheet.PrintInfo.row2 = Math.Min(rowCount - 1, (rowEnd >= rowStart) ? rowEnd : (rowCount - 1));

int rangeStartRow = sheet.PrintInfo.row1;

int rangeEndRow = sheet.PrintInfo.row2;

rangeStartColumn = sheet.PrintInfo.col1;

colEnd = sheet.PrintInfo.col2;

// With UseMax and a data model that reports non-empty counts, the end is trimmed to the used area.
// Shapes, anchors, sparklines and notes can push it back out.
if ((sheet.DataModel is INonEmptyCells) && sheet.PrintInfo.UseMax)
{

Reference shapeExtent;
CellRange range = null;

// range carries exclusive limits in its Row and Column values, not a real cell address. A one-cell
// CellRange is built from the shape extent's counts so that later code can subtract 1 to get the
// last index.
if (drawingObjects)
{
if (sheet.DrawingContainer.ContainedObjects.Count > 0)
{
if (sheet.PrintInfo.BestFitRows || sheet.PrintInfo.BestFitCols)
{

CellRange extent = sheet.DrawingContainer.GetPrintRange(this.spreadView, sheet, graphics);

range = new CellRange(extent.RowCount, extent.ColumnCount, 1, 1);
}
else
{

// The drawing extent is scaled by the print zoom: X = 400 at zoom 0.5 becomes 200. A zero result
// on either axis leaves range null, so shapes add nothing here.
Point printMaxExtent = sheet.DrawingContainer.GetPrintMaxExtent();

float printingZoomFactor = sheet.PrintInfo.PrintingZoomFactor;

printMaxExtent.X = (int) (printMaxExtent.X * printingZoomFactor);

printMaxExtent.Y = (int) (printMaxExtent.Y * printingZoomFactor);

if ((printMaxExtent.X != 0) && (printMaxExtent.Y != 0))
{
range = this.spreadView.GetPrintCellRange(graphics, sheet, printMaxExtent.X, printMaxExtent.Y);
}
}
}

if (((Worksheet)sheet.Worksheet).Drawing.IsAvailable())
{

WorksheetDrawing drawing = ((Worksheet)sheet.Worksheet).Drawing;

AnchorPoint dest = new AnchorPoint();

AnchorPoint start = new AnchorPoint();

// The union of all anchor points gives the bottom-right anchor. Adding 1 gives exclusive limits,
// which are merged into range with Math.Max.
drawing.UnionAnchorPoints(ref start, ref dest);

int row = dest.Row + 1;

int column = dest.Column + 1;

if (range != null)
{
range.Row = Math.Max(range.Row, row);
range.Column = Math.Max(range.Column, column);
}
else
{
range = new CellRange(row, column, 1, 1);
}
}
}

int nonEmptyRowCount = ((INonEmptyCells) sheet.DataModel).NonEmptyRowCount;

int nonEmptyColumnCount = ((INonEmptyCells) sheet.DataModel).NonEmptyColumnCount;

// When rows are reordered through RowIndexes, the loop scans display positions from the last one
// backwards for the first used row. A non-null entry is tested through the model row it maps to,
// and a null entry is tested at the position itself. The count becomes position + 1. If no used
// row is found, the count from the data model stays.
if (((sheet.RowIndexes != null) && (sheet.RowIndexes.Count != 0)) && (nonEmptyRowCount <= sheet.RowIndexes.Count))
{

int rowIndex;

for (rowIndex = sheet.RowIndexes.Count - 1; rowIndex >= 0; rowIndex--)
{
if (sheet.RowIndexes[rowIndex] != null)
{
if (!sheet.DataModel.IsRowUsed((int) sheet.RowIndexes[rowIndex]))
{
continue;
}
nonEmptyRowCount = rowIndex + 1;
break;
}
if ((sheet.RowIndexes[rowIndex] == null) && sheet.DataModel.IsRowUsed(rowIndex))
{
nonEmptyRowCount = rowIndex + 1;
break;
}
}
}

// Same backward scan for columns, using IsColumnEndOfRow as the test for a used column.
if (((sheet.ColumnIndexes != null) && (sheet.ColumnIndexes.Count != 0)) && (nonEmptyColumnCount <= sheet.ColumnIndexes.Count))
{

int columnIndex;

for (columnIndex = sheet.ColumnIndexes.Count - 1; columnIndex >= 0; columnIndex--)
{
if (sheet.ColumnIndexes[columnIndex] != null)
{
if (!this.IsColumnEndOfRow(sheet, (int) sheet.ColumnIndexes[columnIndex]))
{
continue;
}
nonEmptyColumnCount = columnIndex + 1;
break;
}
if ((sheet.ColumnIndexes[columnIndex] == null) && this.IsColumnEndOfRow(sheet, columnIndex))
{
nonEmptyColumnCount = columnIndex + 1;
break;
}
}
}

// Converts the counts to last indexes and takes the larger of data and shapes. With 20 non-empty
// rows and range.Row 25, lastRow is 24.
int lastRow = (range != null) ? Math.Max(nonEmptyRowCount - 1, range.Row - 1) : (nonEmptyRowCount - 1);

int lastColumn = (range != null) ? Math.Max(nonEmptyColumnCount - 1, range.Column - 1) : (nonEmptyColumnCount - 1);

// Sparklines can lie beyond the cell data. PreviousNonEmptyRow(-1) is used here as the last
// sparkline row.
if (((Worksheet)sheet.Worksheet).IsSparklineAvailable())
{

SparklineStorage sparklines = ((Worksheet)sheet.Worksheet).Sparklines;

lastRow = Math.Max(lastRow, sparklines.PreviousNonEmptyRow(-1));

lastColumn = Math.Max(lastColumn, sparklines.LastNonEmptyColumn());
}

// Here the end can only shrink toward the used area, never past the requested range.
rangeEndRow = Math.Min(rangeEndRow, lastRow);

colEnd = Math.Min(colEnd, lastColumn);

// Shapes and notes can widen the end again. The search uses row2/col2 as requested, before
// trimming, and the call also fills PrintInfo.drawingObjects.
if ((drawingObjects && (((IShapes) ((Worksheet)sheet.Worksheet).Drawing).Count > 0)) || (printNotes && ((Worksheet)sheet.Worksheet).IsCommentStorageAvailable()))
{
shapeExtent = this.AnnotationHandler.History.CalculatePrintExtent(graphics, sheet, objects, rangeStartRow, rangeStartColumn, sheet.PrintInfo.row2, sheet.PrintInfo.col2, out sheet.PrintInfo.drawingObjects);

rangeEndRow = Math.Max(rangeEndRow, shapeExtent.Row2);

colEnd = Math.Max(colEnd, shapeExtent.Column2);
}
}
else if ((drawingObjects && (((IShapes) ((Worksheet)sheet.Worksheet).Drawing).Count > 0)) || (printNotes && ((Worksheet)sheet.Worksheet).IsCommentStorageAvailable()))
{
// Without trimming, the extent call runs only to fill PrintInfo.drawingObjects. Its result is
// discarded, and it receives exclusive ends.
this.AnnotationHandler.History.CalculatePrintExtent(graphics, sheet, objects, rangeStartRow, rangeStartColumn, rangeEndRow + 1, colEnd + 1, out sheet.PrintInfo.drawingObjects);
}

// Exclusive limits. The span, merge and overflow passes below enlarge them so that no merged or
// overflowing cell is cut at the edge.
int columnLimit = colEnd + 1;

int rowLimit = rangeEndRow + 1;

// A new span model and cell iterator collect the auto-merges and overflow ranges for this range
// only. Nothing is collected for chart sheets or for sheets that are not displayed.
ISheetSpanModel model = new DefaultSheetSpanModel();

global::CellIterator overflowCells = new global::CellIterator();

if ((((ISheet) sheet.AsWorksheet()).Type != WorksheetType.ChartSheet) && this.IsSheetDisplayed(sheet))
{
SpreadView.MergeRowSpans(sheet, model, rangeStartRow, rangeStartColumn, rangeEndRow, colEnd);

SpreadView.AutoMergeCells(sheet, model, rangeStartRow, rangeStartColumn, rangeEndRow, colEnd);

if (this.AllowCellOverflow)
{

// The painter's IsPrinting flag is cleared for the overflow calculation and restored afterwards,
// so the painter leaves in the state it came in.
bool wasPrinting = painter.IsPrinting;

painter.IsPrinting = false;

SpreadView.ExpandCellOverflow(painter, sheet, overflowCells, rangeStartRow, rangeStartColumn, rangeEndRow, colEnd, model, 1, 1, ref this.spreadView.RenderCells, ref this.spreadView.RowPrintInfos, ref this.spreadView.ColumnPrintInfos, this.spreadView.GetMaximumCellOverflowWidth(), this.Font, null, true, cellType, null);

painter.IsPrinting = wasPrinting;
}
}

// Each sheet span that meets the area pushes the limit out to its far edge. With rowLimit 10, a
// span starting at row 8 with 4 rows raises it to 12. The enumerator is created with the limits as
// they were before the loop.
IEnumerator spanEnumerator = sheet.SpanModel.GetEnumerator(0, 0, rowLimit, columnLimit);

while (spanEnumerator.MoveNext())
{

CellRange current = (CellRange) spanEnumerator.Current;

if (current.Intersects(0, 0, rowLimit, columnLimit))
{
columnLimit = Math.Max(current.Column + current.ColumnCount, columnLimit);

rowLimit = Math.Max(current.Row + current.RowCount, rowLimit);
}
}

// Auto-merged ranges are applied the same way, starting from the limits already widened by the
// spans.
IEnumerator mergeEnumerator = model.GetEnumerator(0, 0, rowLimit, columnLimit);

while (mergeEnumerator.MoveNext())
{

CellRange mergedRange = (CellRange) mergeEnumerator.Current;

if (mergedRange.Intersects(0, 0, rowLimit, columnLimit))
{
columnLimit = Math.Max(mergedRange.Column + mergedRange.ColumnCount, columnLimit);

rowLimit = Math.Max(mergedRange.Row + mergedRange.RowCount, rowLimit);
}
}

IEnumerator overflowEnumerator = overflowCells.GetEnumerator(0, 0, rowLimit, columnLimit);

while (overflowEnumerator.MoveNext())
{

global::ExtendedCellRange overflowRange = (global::ExtendedCellRange) overflowEnumerator.Current;

// The loop stops at the first overflow range whose cell sits inside a span but is not that span's
// top-left cell. Ranges that follow it are not applied.
CellRange spanInfo = sheet.SpanModel.Find(overflowRange.Row, overflowRange.Column);

if ((spanInfo != null) && ((spanInfo.Row != overflowRange.Row) || (spanInfo.Column != overflowRange.Column)))
{
break;
}

if (overflowRange.Intersects(0, 0, rowLimit, columnLimit))
{
columnLimit = Math.Max(overflowRange.Column + overflowRange.ColumnCount, columnLimit);

rowLimit = Math.Max(overflowRange.Row + overflowRange.RowCount, rowLimit);
}
}

// The exclusive limits are stored back as inclusive last indexes.
sheet.PrintInfo.col2 = columnLimit - 1;

sheet.PrintInfo.row2 = rowLimit - 1;
}
else if (sheet.PrintInfo.PrintType == PrintType.CurrentPage)
{
// CurrentPage with frozen rows starts at the value stored in PageState.ColumnWidths. Otherwise it
// starts at the top row of the first viewport. Columns follow the same rule using RowHeights and
// the left column.
if (sheet.FrozenRowCount != 0)
{
sheet.PrintInfo.row1 = this.PageState.ColumnWidths[index];
}
else
{
sheet.PrintInfo.row1 = this.GetViewportTopRow(index, 0);
}

if (sheet.FrozenColumnCount != 0)
{
sheet.PrintInfo.col1 = this.PageState.RowHeights[index];
}
else
{
sheet.PrintInfo.col1 = this.GetViewportLeftColumn(index, 0);
}

sheet.PrintInfo.col2 = columnCount - 1;

sheet.PrintInfo.row2 = rowCount - 1;

if ((drawingObjects && (((IShapes) ((Worksheet)sheet.Worksheet).Drawing).Count > 0)) || (printNotes && ((Worksheet)sheet.Worksheet).IsCommentStorageAvailable()))
{
this.AnnotationHandler.History.CalculatePrintExtent(graphics, sheet, objects, sheet.PrintInfo.row1, sheet.PrintInfo.col1, sheet.PrintInfo.row2 + 1, sheet.PrintInfo.col2 + 1, out sheet.PrintInfo.drawingObjects);
}
}
else
{
sheet.PrintInfo.col1 = firstColumn;

sheet.PrintInfo.row1 = firstRow;

sheet.PrintInfo.col2 = columnCount - 1;

sheet.PrintInfo.row2 = rowCount - 1;

// PageRange turns the 1-based PageStart into a 0-based start index: 3 becomes 2, and 0 or less
// becomes 0. This is skipped when editing is allowed with EnhancePreview, or when skipAbortMessage
// is set.
if (((sheet.PrintInfo.PrintType == PrintType.PageRange) && (!this.allowEditing || !sheet.PrintInfo.EnhancePreview)) && !this.skipAbortMessage)
{
sheet.PrintInfo.currentPageIndex = (sheet.PrintInfo.PageStart <= 0) ? 0 : (sheet.PrintInfo.PageStart - 1);
}

// With UseMax the drawing-object extent is computed in the trimming block below, so it is only
// computed here when UseMax is off.
if (!sheet.PrintInfo.UseMax)
{
if ((drawingObjects && (((IShapes) ((Worksheet)sheet.Worksheet).Drawing).Count > 0)) || (printNotes && ((Worksheet)sheet.Worksheet).IsCommentStorageAvailable()))
{
this.AnnotationHandler.History.CalculatePrintExtent(graphics, sheet, objects, sheet.PrintInfo.row1, sheet.PrintInfo.col1, sheet.PrintInfo.row2 + 1, sheet.PrintInfo.col2 + 1, out sheet.PrintInfo.drawingObjects);
}
}
}

// Trims the end of every print type except CellRange, which did its own trimming above. The end
// can only shrink here, because Math.Min is applied against the earlier row2/col2.
if (sheet.PrintInfo.UseMax && (sheet.PrintInfo.PrintType != PrintType.CellRange))
{

int maxColumnLimit;

int maxRowLimit;

bool isChartsheet = ((ISheet) sheet.Worksheet).Type == WorksheetType.ChartSheet;

// The used-area search runs only for non-chart sheets whose model reports non-empty counts.
// Otherwise the full data model counts are used as limits.
if (!isChartsheet && (sheet.DataModel is INonEmptyCells))
{

int maxStartRow = sheet.PrintInfo.row1;

int maxEndRow = sheet.PrintInfo.row2;

int maxStartColumn = sheet.PrintInfo.col1;

int maxEndColumn = sheet.PrintInfo.col2;

int usedRowCount = ((INonEmptyCells) sheet.DataModel).NonEmptyRowCount;

int usedColumnCount = ((INonEmptyCells) sheet.DataModel).NonEmptyColumnCount;

if (((sheet.RowIndexes != null) && (sheet.RowIndexes.Count != 0)) && (usedRowCount <= sheet.RowIndexes.Count))
{
for (int rowIndex = sheet.RowIndexes.Count - 1; rowIndex >= 0; rowIndex--)
{
if (sheet.RowIndexes[rowIndex] != null)
{
if (!sheet.DataModel.IsRowUsed((int) sheet.RowIndexes[rowIndex]))
{
continue;
}
usedRowCount = rowIndex + 1;
break;
}
if ((sheet.RowIndexes[rowIndex] == null) && sheet.DataModel.IsRowUsed(rowIndex))
{
usedRowCount = rowIndex + 1;
break;
}
}
}

// A sheet with no used rows gives maxEndRow -1, so the span and merge passes start from a limit of
// 0.
maxEndRow = Math.Min(maxEndRow, usedRowCount - 1);

if (((sheet.ColumnIndexes != null) && (sheet.ColumnIndexes.Count != 0)) && (usedColumnCount <= sheet.ColumnIndexes.Count))
{
for (int columnIndex = sheet.ColumnIndexes.Count - 1; columnIndex >= 0; columnIndex--)
{
if (sheet.ColumnIndexes[columnIndex] != null)
{
if (!this.IsColumnEndOfRow(sheet, (int) sheet.ColumnIndexes[columnIndex]))
{
continue;
}
usedColumnCount = columnIndex + 1;
break;
}
if ((sheet.ColumnIndexes[columnIndex] == null) && this.IsColumnEndOfRow(sheet, columnIndex))
{
usedColumnCount = columnIndex + 1;
break;
}
}
}

maxEndColumn = Math.Min(maxEndColumn, usedColumnCount - 1);

ISheetSpanModel mergeModel = new DefaultSheetSpanModel();

global::CellIterator maxOverflowCells = new global::CellIterator();

if (this.IsSheetDisplayed(sheet))
{
SpreadView.MergeRowSpans(sheet, mergeModel, maxStartRow, maxStartColumn, maxEndRow, maxEndColumn);

SpreadView.AutoMergeCells(sheet, mergeModel, maxStartRow, maxStartColumn, maxEndRow, maxEndColumn);

if (this.AllowCellOverflow)
{

bool wasPrinting = painter.IsPrinting;

painter.IsPrinting = false;

SpreadView.ExpandCellOverflow(painter, sheet, maxOverflowCells, maxStartRow, maxStartColumn, maxEndRow, maxEndColumn, mergeModel, 1, 1, ref this.spreadView.RenderCells, ref this.spreadView.RowPrintInfos, ref this.spreadView.ColumnPrintInfos, this.spreadView.GetMaximumCellOverflowWidth(), this.Font, null, true, cellType, null);

painter.IsPrinting = wasPrinting;
}
}

maxColumnLimit = maxEndColumn + 1;

maxRowLimit = maxEndRow + 1;

// Each sparkline in an Excel sparkline group raises the limits to include its own cell.
if ((sheet.SparklineContainer != null) && !sheet.SparklineContainer.IsEmpty)
{
foreach (ISparklineGroup group in sheet.SparklineContainer)
{
if (group is ExcelSparklineGroup)
{
foreach (ISparkline line in (ExcelSparklineGroup) group)
{
maxColumnLimit = Math.Max(maxColumnLimit, line.Column + 1);

maxRowLimit = Math.Max(maxRowLimit, line.Row + 1);
}
}
}
}

IEnumerator spanEnumerator = sheet.SpanModel.GetEnumerator(0, 0, maxRowLimit, maxColumnLimit);

while (spanEnumerator.MoveNext())
{

CellRange spanRange = (CellRange) spanEnumerator.Current;

if (spanRange.Intersects(0, 0, maxRowLimit, maxColumnLimit))
{
maxColumnLimit = Math.Max(spanRange.Column + spanRange.ColumnCount, maxColumnLimit);

maxRowLimit = Math.Max(spanRange.Row + spanRange.RowCount, maxRowLimit);
}
}

IEnumerator mergeEnumerator = mergeModel.GetEnumerator(0, 0, maxRowLimit, maxColumnLimit);

while (mergeEnumerator.MoveNext())
{

CellRange mergedRange = (CellRange) mergeEnumerator.Current;

if (mergedRange.Intersects(0, 0, maxRowLimit, maxColumnLimit))
{
maxColumnLimit = Math.Max(mergedRange.Column + mergedRange.ColumnCount, maxColumnLimit);

maxRowLimit = Math.Max(mergedRange.Row + mergedRange.RowCount, maxRowLimit);
}
}

// Overflow ranges are ignored when either best-fit column option is set.
if (!sheet.PrintInfo.BestFitCols && !sheet.PrintInfo.useBestFitCols)
{

IEnumerator overflowEnumerator = maxOverflowCells.GetEnumerator(0, 0, maxRowLimit, maxColumnLimit);

while (overflowEnumerator.MoveNext())
{

global::ExtendedCellRange overflowRange = (global::ExtendedCellRange) overflowEnumerator.Current;

CellRange spanInfo = sheet.SpanModel.Find(overflowRange.Row, overflowRange.Column);

if ((spanInfo != null) && ((spanInfo.Row != overflowRange.Row) || (spanInfo.Column != overflowRange.Column)))
{
break;
}

if (overflowRange.Intersects(0, 0, maxRowLimit, maxColumnLimit))
{
maxColumnLimit = Math.Max(overflowRange.Column + overflowRange.ColumnCount, maxColumnLimit);

maxRowLimit = Math.Max(overflowRange.Row + overflowRange.RowCount, maxRowLimit);
}
}
}
}
else
{
maxColumnLimit = sheet.DataModel.ColumnCount;

maxRowLimit = sheet.DataModel.RowCount;
}

// Drawing objects raise the limits. The best-fit path uses the counts from the print range, and
// the other path uses the cell reached by the zoomed pixel extent, which is skipped when that
// extent is zero.
if (drawingObjects && (sheet.DrawingContainer.ContainedObjects.Count > 0))
{
if (sheet.PrintInfo.BestFitRows || sheet.PrintInfo.BestFitCols)
{

CellRange fitExtent = sheet.DrawingContainer.GetPrintRange(this.spreadView, sheet, graphics);

maxColumnLimit = Math.Max(fitExtent.ColumnCount, maxColumnLimit);

maxRowLimit = Math.Max(fitExtent.RowCount, maxRowLimit);
}
else
{

Point maxExtent = sheet.DrawingContainer.GetPrintMaxExtent();

float zoomFactor = sheet.PrintInfo.PrintingZoomFactor;

maxExtent.X = (int) (maxExtent.X * zoomFactor);

maxExtent.Y = (int) (maxExtent.Y * zoomFactor);

CellRange extentRange = null;

if ((maxExtent.X != 0) && (maxExtent.Y != 0))
{
extentRange = this.spreadView.GetPrintCellRange(graphics, sheet, maxExtent.X, maxExtent.Y);
}

maxColumnLimit = (extentRange != null) ? Math.Max(maxColumnLimit, extentRange.Column) : maxColumnLimit;

maxRowLimit = (extentRange != null) ? Math.Max(maxRowLimit, extentRange.Row) : maxRowLimit;
}
}

if ((drawingObjects && (((IShapes) ((Worksheet)sheet.Worksheet).Drawing).Count > 0)) || (printNotes && ((Worksheet)sheet.Worksheet).IsCommentStorageAvailable()))
{

// Searches the whole sheet for shapes and notes. Row2/Column2 + 1 become limits, and
// PrintInfo.drawingObjects is refilled.
Reference annotationExtent = this.AnnotationHandler.History.CalculatePrintExtent(graphics, sheet, objects, 0, 0, sheet.RowCount, sheet.ColumnCount, out sheet.PrintInfo.drawingObjects);

int annotationRowLimit = annotationExtent.Row2 + 1;

int annotationColumnLimit = annotationExtent.Column2 + 1;

maxColumnLimit = Math.Max(maxColumnLimit, annotationColumnLimit);

maxRowLimit = Math.Max(maxRowLimit, annotationRowLimit);
}

sheet.PrintInfo.col2 = Math.Min(sheet.PrintInfo.col2, maxColumnLimit - 1);

sheet.PrintInfo.row2 = Math.Min(sheet.PrintInfo.row2, maxRowLimit - 1);
}

// Saves the final start. PaginateRows and PaginateColumns move row1/col1 forward page by page and
// reset them from these fields.
sheet.PrintInfo.tempCol1 = sheet.PrintInfo.col1;

sheet.PrintInfo.tempRow1 = sheet.PrintInfo.row1;
}



/// <summary>
/// Builds printSession for the sheet being painted. It returns false only when smart printing is on
/// and the layout needs more pages down or across than allowed. Without smart printing the limits
/// are int.MaxValue, so it returns true.
/// </summary>
private bool LayoutPrintPages(global::SpreadCellPainter painter, bool smartPrint)
{

Graphics graphics = painter.Graphics;

SheetView viewSingle = painter.SourceSheetView;

int index = viewSingle.RalraNo.Sheets.IndexOf(viewSingle);

// Size dictionaries are created only for the best-fit options in use. They are handed to the
// pagination and afterwards stored in the PageState arrays at this sheet's index.
HybridDictionary raygendist = null;

HybridDictionary columnSizes = null;

if (viewSingle.PrintInfo.BestFitRows)
{
if (this.PageState.ColumnDictionaries == null)
{
this.PageState.ColumnDictionaries = new HybridDictionary[this.Sheets.Count];
}

raygendist = new HybridDictionary();
}

if (viewSingle.PrintInfo.useBestFitCols || viewSingle.PrintInfo.BestFitCols)
{
if (this.PageState.RowDictionaries == null)
{
this.PageState.RowDictionaries = new HybridDictionary[this.Sheets.Count];
}

columnSizes = new HybridDictionary();
}

// Any page-end lists kept from an earlier layout are emptied before pagination fills them again.
List<float> rowPageEnds = this.GetPageEnds(viewSingle, false, false);

if (rowPageEnds != null)
{
rowPageEnds.Clear();
}

List<float> columnPageEnds = this.GetPageEnds(viewSingle, true, false);

if (columnPageEnds != null)
{
columnPageEnds.Clear();
}

int pageOrder;

// A smart-print page limit of zero or less is treated as 1.
int maxPagesTall = smartPrint ? ((viewSingle.PrintInfo.SmartPrintPagesTall <= 0) ? 1 : viewSingle.PrintInfo.SmartPrintPagesTall) : 0x7fffffff;

int maxPagesWide = smartPrint ? ((viewSingle.PrintInfo.SmartPrintPagesWide <= 0) ? 1 : viewSingle.PrintInfo.SmartPrintPagesWide) : 0x7fffffff;

viewSingle.PrintInfo.pagesDown = 0;

viewSingle.PrintInfo.pagesAcross = 0;

// PageOrder 0 is treated as 1. Order 2 makes rows the outer loop. Any other value makes columns
// the outer loop.
pageOrder = (int) viewSingle.PrintInfo.PageOrder;

if (pageOrder == 0)
{
pageOrder = 1;
}

viewSingle.PrintInfo.pageCount = 0;

viewSingle.PrintInfo.printSession = new global::ItemCollection();

bool isChartsheet = ((ISheet) viewSingle.Worksheet).Type == WorksheetType.ChartSheet;

if (isChartsheet)
{

// A chart sheet prints as a single page over the printable bounds. The height goes into
// CellWidthScale and the row page ends, the width goes into CellHeightScale and the column page
// ends, and the ListItem spans to the last row and column.
float pageHeight = viewSingle.PrintInfo.CellWidthScale = viewSingle.PrintInfo.PrintableBounds.Height;

rowPageEnds = this.GetPageEnds(viewSingle, false, true);

rowPageEnds.Add(pageHeight);

float pageWidth = viewSingle.PrintInfo.CellHeightScale = viewSingle.PrintInfo.PrintableBounds.Width;

columnPageEnds = this.GetPageEnds(viewSingle, true, true);

columnPageEnds.Add(pageWidth);

viewSingle.PrintInfo.printSession.Add(new global::ListItem(viewSingle.PrintInfo.row1, viewSingle.PrintInfo.col1, viewSingle.RowCount - 1, viewSingle.ColumnCount - 1, pageWidth, pageHeight));

viewSingle.PrintInfo.pageCount++;

viewSingle.PrintInfo.pagesDown++;

viewSingle.PrintInfo.pagesAcross++;
}
else if (pageOrder == 2)
{
this.PaginateRows(painter, pageOrder, -1, -1, raygendist, columnSizes, smartPrint);
}
else
{
this.PaginateColumns(painter, pageOrder, -1, -1, raygendist, columnSizes, smartPrint);
}

if (raygendist != null)
{
this.PageState.ColumnDictionaries[index] = raygendist;
}

if (columnSizes != null)
{
this.PageState.RowDictionaries[index] = columnSizes;
}

// Both counters come from the pagination loops. Because each inner loop resets its counter,
// pagesDown or pagesAcross holds the count from the last outer band.
if ((viewSingle.PrintInfo.pagesDown > maxPagesTall) || (viewSingle.PrintInfo.pagesAcross > maxPagesWide))
{
return false;
}
return true;
}

/// <summary>
/// Appends one page from the current row1/col1 to the given ends. It returns false when the start
/// has passed the end, which stops the pagination loops. CurrentPage keeps only the first page but
/// still returns true, so the loops run on without adding pages.
/// </summary>
private bool AddPrintPage(SheetView sheet, int endColumn, int endRow)
{

bool added = true;

if ((sheet.PrintInfo.PrintType == PrintType.CurrentPage) && (sheet.PrintInfo.printSession.Count == 1))
{
return true;
}

if ((sheet.PrintInfo.col1 <= sheet.PrintInfo.col2) && (sheet.PrintInfo.row1 <= sheet.PrintInfo.row2))
{
sheet.PrintInfo.printSession.Add(new global::ListItem(sheet.PrintInfo.row1, sheet.PrintInfo.col1, endRow, endColumn, sheet.PrintInfo.CellHeightScale, sheet.PrintInfo.CellWidthScale));

sheet.PrintInfo.pageCount++;
}
else
{
added = false;
}

return added;
}

/// <summary>
/// Splits rows into page bands. ComputeRowPageEnd gives each band's last row, which is clamped to
/// row2 and the last sheet row. In page order 2 each band is split across columns by
/// PaginateColumns; otherwise each band becomes a page with the caller's column end. Rows 0..99
/// with band ends 39, 79 and 99 give three bands and pagesDown = 3.
/// </summary>
private bool PaginateRows(global::SpreadCellPainter painter, int pageOrder, int endColumn, int endRow, HybridDictionary rowSizes, HybridDictionary columnSizes, bool smartPrint)
{

int rowEnd;

bool added = true;

SheetView viewSingle = painter.SourceSheetView;

viewSingle.PrintInfo.pagesDown = 0;

do
{
rowEnd = this.ComputeRowPageEnd(painter, rowSizes, smartPrint);

rowEnd = Math.Min(rowEnd, viewSingle.PrintInfo.row2);

rowEnd = Math.Min(rowEnd, viewSingle.RowCount - 1);

if ((viewSingle.PrintInfo.row1 > rowEnd) || (rowEnd < 0))
{
break;
}

if (pageOrder == 2)
{
added = this.PaginateColumns(painter, pageOrder, endColumn, rowEnd, rowSizes, columnSizes, smartPrint);
}
else
{
added = this.AddPrintPage(viewSingle, endColumn, rowEnd);
}

viewSingle.PrintInfo.row1 = rowEnd + 1;

viewSingle.PrintInfo.pagesDown++;
}
while (added && (viewSingle.PrintInfo.row1 <= viewSingle.PrintInfo.row2));

// Restores the start row so that the next column band in the outer loop paginates from the top
// again.
viewSingle.PrintInfo.row1 = viewSingle.PrintInfo.tempRow1;

return added;
}

/// <summary>
/// Mirror of PaginateRows for columns. ComputeColumnPageEnd gives each band's last column, clamped
/// to col2 and the last sheet column. In page order 2 each band becomes a page ending at endRow;
/// otherwise each band is split into rows by PaginateRows.
/// </summary>
private bool PaginateColumns(global::SpreadCellPainter painter, int pageOrder, int endColumn, int endRow, HybridDictionary rowSizes, HybridDictionary columnSizes, bool smartPrint)
{

int columnEnd;

bool added = true;

SheetView viewSingle = painter.SourceSheetView;

viewSingle.PrintInfo.pagesAcross = 0;

do
{
columnEnd = this.ComputeColumnPageEnd(painter, columnSizes, smartPrint);

columnEnd = Math.Min(columnEnd, viewSingle.PrintInfo.col2);

columnEnd = Math.Min(columnEnd, viewSingle.ColumnCount - 1);

if ((viewSingle.PrintInfo.col1 > columnEnd) || (columnEnd < 0))
{
break;
}

if (pageOrder == 2)
{
added = this.AddPrintPage(viewSingle, columnEnd, endRow);
}
else
{
added = this.PaginateRows(painter, pageOrder, columnEnd, endRow, rowSizes, columnSizes, smartPrint);
}

viewSingle.PrintInfo.col1 = columnEnd + 1;

viewSingle.PrintInfo.pagesAcross++;
}
while (added && (viewSingle.PrintInfo.col1 <= viewSingle.PrintInfo.col2));

// Restores the start column for the next row band of the outer loop.
viewSingle.PrintInfo.col1 = viewSingle.PrintInfo.tempCol1;

return added;
}

/// <summary>
/// pageIndex is 0-based, so an odd index is an even-numbered page: index 1 is page 2. The
/// first-page setup wins at index 0, even when odd and even pages also differ.
/// </summary>
internal IPageSetup GetPageSetupForPage(Worksheet worksheet, int pageIndex)
{

IPageSetup setup;

if (worksheet.PageSetup.DifferentFirstPageHeaderFooter && (pageIndex == 0))
{
setup = worksheet.PageSetup.FirstPage;
}
else if (worksheet.PageSetup.OddAndEvenPagesHeaderFooter && ((pageIndex % 2) == 1))
{
setup = worksheet.PageSetup.EvenPage;
}
else
{
setup = worksheet.PageSetup;
}

return setup;
}

/// <summary>
/// Excel layout always uses SpanBounds, whatever the page. Otherwise the first-page and even-page
/// setups choose their own stored rectangles. RectangleF is a struct, so Offset shifts only the
/// local copy: HeaderOffset horizontally and the chosen second value vertically.
/// </summary>
internal RectangleF GetHeaderRect(SheetView sheet, int pageIndex, bool offset)
{

bool isExcelLayout = this.IsExcelLayout;

Worksheet worksheet = sheet.Worksheet;

RectangleF printableArea;

if (isExcelLayout)
{
printableArea = sheet.PrintInfo.SpanBounds;

if (offset)
{
printableArea.Offset(sheet.PrintInfo.HeaderOffset, sheet.PrintInfo.FooterOffset);
}
}
else if (worksheet.PageSetup.DifferentFirstPageHeaderFooter && (pageIndex == 0))
{
printableArea = sheet.PrintInfo.PaperBounds;

if (offset)
{
printableArea.Offset(sheet.PrintInfo.HeaderOffset, sheet.PrintInfo.ContentWidth);
}
}
else if (worksheet.PageSetup.OddAndEvenPagesHeaderFooter && ((pageIndex % 2) == 1))
{
printableArea = sheet.PrintInfo.SpreadBounds;

if (offset)
{
printableArea.Offset(sheet.PrintInfo.HeaderOffset, sheet.PrintInfo.ContentHeight);
}
}
else
{
printableArea = sheet.PrintInfo.SpanBounds;

if (offset)
{
printableArea.Offset(sheet.PrintInfo.HeaderOffset, sheet.PrintInfo.FooterOffset);
}
}

return printableArea;
}

/// <summary>
/// Follows the same choice order as GetHeaderRect, but uses ShapeBounds, CornerBounds and
/// ContentAreaBounds.
/// </summary>
internal RectangleF GetFooterRect(SheetView sheet, int pageIndex, bool offset)
{

bool isExcelLayout = this.IsExcelLayout;

Worksheet worksheet = sheet.Worksheet;

RectangleF printableArea;

if (isExcelLayout)
{
printableArea = sheet.PrintInfo.ShapeBounds;

if (offset)
{
printableArea.Offset(sheet.PrintInfo.HeaderOffset, sheet.PrintInfo.FooterOffset);
}
}
else if (worksheet.PageSetup.DifferentFirstPageHeaderFooter && (pageIndex == 0))
{
printableArea = sheet.PrintInfo.CornerBounds;

if (offset)
{
printableArea.Offset(sheet.PrintInfo.HeaderOffset, sheet.PrintInfo.ContentWidth);
}
}
else if (worksheet.PageSetup.OddAndEvenPagesHeaderFooter && ((pageIndex % 2) == 1))
{
printableArea = sheet.PrintInfo.ContentAreaBounds;

if (offset)
{
printableArea.Offset(sheet.PrintInfo.HeaderOffset, sheet.PrintInfo.ContentHeight);
}
}
else
{
printableArea = sheet.PrintInfo.ShapeBounds;

if (offset)
{
printableArea.Offset(sheet.PrintInfo.HeaderOffset, sheet.PrintInfo.FooterOffset);
}
}

return printableArea;
}

/// <summary>
/// Offsets are cast to int, so fractions are truncated: 12.7 becomes 12. When offset is false the
/// horizontal shift is negated and the vertical shift keeps its sign.
/// </summary>
internal RectangleF GetPageMarginRect(SheetView sheet, int pageIndex, bool offset)
{

bool isExcelLayout = this.IsExcelLayout;

Worksheet worksheet = sheet.Worksheet;

RectangleF marginRect;

if (isExcelLayout)
{
marginRect = sheet.PrintInfo.PrintableBounds;

if (offset)
{
marginRect.Offset((int)sheet.PrintInfo.HeaderOffset, (int)sheet.PrintInfo.FooterOffset);
}
else
{
marginRect.Offset(-(int)sheet.PrintInfo.HeaderOffset, (int)sheet.PrintInfo.FooterOffset);
}
}
else if (worksheet.PageSetup.DifferentFirstPageHeaderFooter && (pageIndex == 0))
{
marginRect = sheet.PrintInfo.PageBodyBounds;

if (offset)
{
marginRect.Offset((int)sheet.PrintInfo.HeaderOffset, (int)sheet.PrintInfo.ContentWidth);
}
else
{
marginRect.Offset(-(int)sheet.PrintInfo.HeaderOffset, (int)sheet.PrintInfo.ContentWidth);
}
}
else if (worksheet.PageSetup.OddAndEvenPagesHeaderFooter && ((pageIndex % 2) == 1))
{
marginRect = sheet.PrintInfo.PageMarginBounds;

if (offset)
{
marginRect.Offset((int)sheet.PrintInfo.HeaderOffset, (int)sheet.PrintInfo.ContentHeight);
}
else
{
marginRect.Offset(-(int)sheet.PrintInfo.HeaderOffset, (int)sheet.PrintInfo.ContentHeight);
}
}
else
{
marginRect = sheet.PrintInfo.PrintableBounds;

if (offset)
{
marginRect.Offset((int)sheet.PrintInfo.HeaderOffset, (int)sheet.PrintInfo.FooterOffset);
}
else
{
marginRect.Offset(-(int)sheet.PrintInfo.HeaderOffset, (int)sheet.PrintInfo.FooterOffset);
}
}

return marginRect;
}
    }
}
