/*
 * Works out how far the content of each cell spills sideways into neighbouring empty columns and
 * records the covered columns in a CellOverflowMap. Related helpers resolve cell images, draw a
 * border around a range, grow a dirty rectangle and reset editing state when a moved block touches
 * a reference. PaintVisibleCells walks the visible rows of one pane. In each row it checks every
 * cell inside the pane. It also scans leftward from the start column and rightward from the end
 * column for the nearest outside value whose content may reach into the pane. Each candidate goes
 * to PaintCellContent, which measures the content and then walks neighbours until the width is
 * used up or a span, table, value or non-overflowable renderer stops it. GetLastOverflowColumn
 * supplies the run of columns used when content is centred across a selection.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.Serialization;
using FarPoint.Win;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;
using WSheet = GrapeCity.Spreadsheet.Worksheet;
using SpreadsheetRange = FarPoint.Win.Spread.Model.CellRange;
using SheetHorizontalAlignment = GrapeCity.Spreadsheet.HorizontalAlignment;

namespace FarPoint.Win.Spread
{
    public partial class SpreadView : ISerializable, IDisposable, IFormulaContext
    {
        /// <summary>
        /// Fills overflowMap for rows startRow..endRow and columns startColumn..endColumn of the
        /// pane at rowPaneIndex, columnPaneIndex. The arrays paneSpans, rowSegments and columnBands
        /// are indexed by pane and are only read here, even though they are passed by ref.
        /// maxOverflowWidth limits how many empty columns the outside scans skip before giving up.
        /// </summary>
        internal static void PaintVisibleCells(CellPaintingContext context, SheetView sheet, CellOverflowMap overflowMap, int startRow, int startColumn, int endRow, int endColumn, ISheetSpanModel spanModel, int rowPaneIndex, int columnPaneIndex, ref SpanList2[,] paneSpans, ref SegmentList[] rowSegments, ref AxisBandList[] columnBands, int maxOverflowWidth, Font defaultFont, TextRotationCache rotationCache, bool isPrinting, GeneralCellType generalCellType, SpreadsheetRange range = null)
        {
            // A null sheet, or one whose data model is synchronizing, adds nothing to overflowMap.
            if (sheet == null)
            {
                return;
            }
            if (sheet.IsDataModelSynchronizing)
            {
                return;
            }

            // These bounds are used only for the row segment and column band tests below. They
            // default to the pane's own range, and a non-null range replaces them.
            int rangeRow = startRow;
            int rangeRow2 = endRow;
            int rangeColumn = startColumn;
            int rangeColumn2 = endColumn;
            if (range != (SpreadsheetRange)null)
            {
                rangeRow = range.Row;
                rangeRow2 = range.Row2;
                rangeColumn = range.Column;
                rangeColumn2 = range.Column2;
            }
            // firstRow and lastRow are the rows actually iterated; the segment test below may trim
            // one end of them.
            int firstRow = startRow;
            int lastRow = endRow;

            if (paneSpans != null)
            {
                SpanList2 spans = paneSpans[rowPaneIndex, columnPaneIndex];
                if (spans != null)
                {
                    // Each span in this pane's list whose p_e is 2 and whose p_f lies within
                    // startRow..endRow is passed to overflowMap.m_e, with -1 for the last two
                    // arguments.
                    for (int count = spans.Count, index = 0; index < count; index++)
                    {
                        CellSpan span = spans[index];
                        if (span.p_e == 2 && span.p_f >= startRow && span.p_f <= endRow)
                        {
                            overflowMap.m_e(span.p_f, span.p_i, span.p_j, span.p_k, span.p_c, span.p_d, -1, -1);
                        }
                    }
                }
                // Only one end is trimmed. If the first segment's p_a lies in
                // rangeRow..rangeRow2-1, rows stop just above it; otherwise, if the last segment's
                // p_a lies there, rows start just below it. Example: rangeRow 0, rangeRow2 20 and
                // a first p_a of 8 give lastRow 7.
                if (rowSegments != null && rowSegments[rowPaneIndex] != null && rowSegments[rowPaneIndex].Count > 0)
                {
                    if (rowSegments[rowPaneIndex][0].p_a >= rangeRow && rowSegments[rowPaneIndex][0].p_a < rangeRow2)
                    {
                        lastRow = rowSegments[rowPaneIndex][0].p_a - 1;
                    }
                    else if (rowSegments[rowPaneIndex][rowSegments[rowPaneIndex].Count - 1].p_a >= rangeRow && rowSegments[rowPaneIndex][rowSegments[rowPaneIndex].Count - 1].p_a < rangeRow2)
                    {
                        firstRow = rowSegments[rowPaneIndex][rowSegments[rowPaneIndex].Count - 1].p_a + 1;
                    }
                }
            }

            // scanLeft and scanRight decide whether each row looks outside the pane for content
            // that may spill in; both are on unless the band test below turns one off.
            bool scanLeft = true;
            bool scanRight = true;
            // The band test runs only when there are no row segments and the pane has both column
            // bands and a span list. If rangeColumn lies strictly between the first and last
            // band's p_a, the left scan is dropped and startColumn moves just past the last band.
            // rangeColumn2 does the same for the right scan and endColumn. Example: bands at p_a 3
            // and 9 with rangeColumn 5 give scanLeft false and startColumn 10.
            if (rowSegments == null && columnBands != null && columnBands[columnPaneIndex] != null && columnBands[columnPaneIndex].Count > 0)
            {
                if (paneSpans != null && paneSpans[rowPaneIndex, columnPaneIndex] != null && columnBands != null && columnBands[columnPaneIndex][0].p_a < rangeColumn && rangeColumn < columnBands[columnPaneIndex][columnBands[columnPaneIndex].Count - 1].p_a)
                {
                    scanLeft = false;
                    startColumn = columnBands[columnPaneIndex][columnBands[columnPaneIndex].Count - 1].p_a + 1;
                }
                if (paneSpans != null && paneSpans[rowPaneIndex, columnPaneIndex] != null && columnBands != null && columnBands[columnPaneIndex][0].p_a < rangeColumn2 && rangeColumn2 < columnBands[columnPaneIndex][columnBands[columnPaneIndex].Count - 1].p_a)
                {
                    scanRight = false;
                    endColumn = columnBands[columnPaneIndex][0].p_a - 1;
                }
            }

            // When a rotation cache is given, its row runs stop overflow from being recorded over
            // any column range that holds one; PaintCellContent checks this with
            // HasEntriesInRange.
            RangeIndex<RotatedRun> rotatedRuns = null;
            if (rotationCache != null)
            {
                rotatedRuns = rotationCache.RowRuns;
            }
            WSheet worksheet = sheet.Worksheet;
            GrapeCity.Spreadsheet.IndexBitmap hiddenRows = worksheet.LayoutManager.GetRowAxisVisibility();
            GrapeCity.Spreadsheet.IndexBitmap hiddenColumns = worksheet.LayoutManager.GetColumnAxisVisibility();

            for (int row = firstRow; row <= lastRow; row++)
            {
                // Values and the row visibility bitmap are indexed by model row, so the view row
                // is mapped first; a set bit skips the whole row.
                int modelRow = sheet.GetModelRowFromViewRow(row);
                if (hiddenRows.Get(modelRow))
                {
                    continue;
                }
                // The context carries the current row, and it is given the column just before each
                // measurement, so PaintCellContent and the cell types it calls receive both
                // through it.
                context.Row = row;
                int scannedWidth = 0;
                // When any column has a view index set, the scan bounds use the full column count.
                // Otherwise they stop at the last non-empty column. The outside scans count both
                // data and style as content, while the inner loop counts data only.
                bool hasColumnViewIndex = sheet.Models.IsAnyColumnViewIndexSet();
                int lastColumn;
                if (scanLeft)
                {
                    int leftStart = 0;
                    if (hasColumnViewIndex)
                    {
                        // The left scan starts at startColumn itself, clamped to the last
                        // candidate column, and moves toward column 0.
                        leftStart = Math.Min(startColumn, sheet.ColumnCount - 1);
                    }
                    else
                    {
                        leftStart = Math.Min(startColumn, sheet.GetLastNonEmptyColumn(NonEmptyItemFlag.Data | NonEmptyItemFlag.Style));
                    }
                    // The left scan stops at the first paintable value, whether or not that value
                    // overflows. It also stops once the widths of the empty columns it has passed
                    // exceed maxOverflowWidth. Hidden columns and cells covered by the sheet's
                    // spans add no width and never end the scan. Example: with maxOverflowWidth
                    // 200 and empty columns 80 wide, the sum reaches 240 after three columns and
                    // the scan ends.
                    for (int column = leftStart; column >= 0; column--)
                    {
                        int modelColumn = sheet.GetModelColumnFromViewColumn(column);
                        if (!hiddenColumns.Get(modelColumn) && sheet.SpanModel.Find(row, column) == (SpreadsheetRange)null)
                        {
                            object value = sheet.GetModelValue(modelRow, modelColumn);
                            if (IsPaintableValue(value))
                            {
                                context.Column = column;
                                PaintCellContent(context, sheet, overflowMap, row, column, value, spanModel, maxOverflowWidth, defaultFont, rotatedRuns, isPrinting, generalCellType);
                                break;
                            }
                            scannedWidth += sheet.GetColumnWidth(column);
                            if (scannedWidth > maxOverflowWidth)
                            {
                                break;
                            }
                        }
                    }
                }

                // Unlike the outside scans, the inner loop has no break: every cell in the pane's
                // columns is measured. A cell is skipped when its column is hidden or zero-width,
                // or when it is covered by a span in the sheet's span model or in the spanModel
                // argument.
                lastColumn = 0;
                if (hasColumnViewIndex)
                {
                    lastColumn = Math.Min(sheet.ColumnCount - 1, endColumn);
                }
                else
                {
                    lastColumn = Math.Min(sheet.GetLastNonEmptyColumn(NonEmptyItemFlag.Data), endColumn);
                }
                for (int column = startColumn; column <= lastColumn; column++)
                {
                    int modelColumn = sheet.GetModelColumnFromViewColumn(column);
                    if (sheet.GetColumnVisible(column) && sheet.GetColumnWidth(column) != 0 && sheet.SpanModel.Find(row, column) == (SpreadsheetRange)null && spanModel.Find(row, column) == (SpreadsheetRange)null)
                    {
                        object value = sheet.GetModelValue(modelRow, modelColumn);
                        if (IsPaintableValue(value))
                        {
                            context.Column = column;
                            PaintCellContent(context, sheet, overflowMap, row, column, value, spanModel, maxOverflowWidth, defaultFont, rotatedRuns, isPrinting, generalCellType);
                        }
                    }
                }

                // The right scan mirrors the left one. It starts at endColumn and looks rightward
                // for the nearest value whose content may spill leftward into the pane, giving up
                // after maxOverflowWidth of empty visible columns.
                scannedWidth = 0;
                if (scanRight)
                {
                    if (hasColumnViewIndex)
                    {
                        lastColumn = sheet.ColumnCount - 1;
                    }
                    else
                    {
                        lastColumn = sheet.GetLastNonEmptyColumn(NonEmptyItemFlag.Data | NonEmptyItemFlag.Style);
                    }
                    for (int column = endColumn; column <= lastColumn; column++)
                    {
                        int modelColumn = sheet.GetModelColumnFromViewColumn(column);
                        int columnWidth = sheet.GetColumnWidth(column);
                        if (sheet.GetColumnVisible(column) && columnWidth != 0 && sheet.SpanModel.Find(row, column) == (SpreadsheetRange)null)
                        {
                            object value = sheet.GetModelValue(modelRow, modelColumn);
                            if (IsPaintableValue(value))
                            {
                                context.Column = column;
                                PaintCellContent(context, sheet, overflowMap, row, column, value, spanModel, maxOverflowWidth, defaultFont, rotatedRuns, isPrinting, generalCellType);
                                break;
                            }
                            scannedWidth += columnWidth;
                            if (scannedWidth > maxOverflowWidth)
                            {
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Null values and web images never take part in overflow; any other value is measured.
        /// </summary>
        private static bool IsPaintableValue(object value)
        {
            return value != null && !(value is GrapeCity.CalcEngine.WebImage);
        }

        /// <summary>
        /// Measures one cell's content and, when the content is wider than the cell, walks
        /// neighbouring columns to find how far it reaches, recording the result in overflowMap. It
        /// returns without recording anything in these cases: tables, auto filter header cells,
        /// shrink-to-fit, wrapped text, renderers that cannot overflow, and content that fits its
        /// cell. maxWidth caps the measured width.
        /// </summary>
        private static void PaintCellContent(CellPaintingContext context, SheetView sheet, CellOverflowMap overflowMap, int row, int column, object value, ISheetSpanModel spanModel, int maxWidth, Font defaultFont, RangeIndex<RotatedRun> rotatedRuns, bool isPrinting, GeneralCellType generalCellType)
        {
            // Cells inside a table, and header cells of a sheet-range auto filter, never overflow.
            TableView table = sheet.GetTable(row, column);
            if (table != null)
            {
                return;
            }

            RangeAutoFilter autoFilter = (RangeAutoFilter)((WSheet)sheet.Worksheet).AutoFilter;
            if (autoFilter != null && autoFilter.IsSheetRangeHeaderRowFilter(row, column))
            {
                return;
            }

            RalraNo spread = sheet.RalraNo;

            // The conditional-format result holds the effective format. It supplies the renderer,
            // alignment, borders and appearance used below.
            GrapeCity.Spreadsheet.CfExecutedResult result;
            sheet.GetCfExecutedResult(row, column, out result);

            // A format with no renderer of its own falls back to the active skin's renderer.
            // usesSkinRenderer records this because the two cases are checked differently below.
            IRenderer renderer = StyleBridge.GetRenderer(ref result.Format);
            bool usesSkinRenderer = renderer == null;
            if (usesSkinRenderer)
            {
                renderer = spread.ActiveSkin.Renderer;
            }

            IUniversalCellType universalType = renderer as IUniversalCellType;
            bool isUniversal = universalType != null;
            bool rotationApplied = false;

            if (usesSkinRenderer)
            {
                // With the skin renderer, only a universal cell type can overflow; any other skin
                // renderer ends here.
                if (!isUniversal)
                {
                    return;
                }

                // When printing to PDF with a general cell type available, the renderer returned
                // by ApplyTextRotation replaces the skin renderer. rotationApplied then makes the
                // value be formatted to text before it is measured.
                if (isPrinting && sheet.PrintInfo.PrintToPdf)
                {
                    if (generalCellType != null)
                    {
                        renderer = ApplyTextRotation(generalCellType, ref result.Format);
                        rotationApplied = true;
                    }
                }
                else
                {
                    // On screen, shrink-to-fit cells never overflow. For unrotated rich values
                    // that carry image data, General alignment continues only when the underlying
                    // object is non-null and non-numeric, and that object replaces value. Center
                    // and Right alignment end here, and other alignments continue with the rich
                    // value unchanged.
                    GrapeCity.Spreadsheet.Alignment cellAlignment = result.Format.Alignment;
                    if (cellAlignment.ShrinkToFit)
                    {
                        return;
                    }
                    if (cellAlignment.TextRotation == 0)
                    {
                        GrapeCity.CalcEngine.IRichValue richValue = value as GrapeCity.CalcEngine.IRichValue;
                        if (richValue != null && UniversalCellType.HasImageData(richValue))
                        {
                            switch (result.Format.Alignment.HAlignment)
                            {
                                case SheetHorizontalAlignment.General:
                                    value = ((GrapeCity.CalcEngine.IReadonlyPrimitiveValue)richValue).GetObject((GrapeCity.CalcEngine.IEvaluationContext)null, true);
                                    if (value != null && !GrapeCity.CalcEngine.CalcHelper.IsNumericValue(value))
                                    {
                                        break;
                                    }
                                    return;
                                case SheetHorizontalAlignment.Center:
                                case SheetHorizontalAlignment.Right:
                                    return;
                            }
                        }
                    }
                }
            }
            else
            {
                // A format-specific renderer that supports shrink-to-fit and has it turned on
                // never overflows.
                if (renderer is IShrinkToFitSupport && ((IShrinkToFitSupport)renderer).ShrinkToFit)
                {
                    return;
                }
            }

            // Universal types decide with the context; other renderers decide through their own
            // CanOverflow.
            if (!(isUniversal ? universalType.CanOverflow(context) : renderer.CanOverflow()))
            {
                return;
            }

            GrapeCity.Spreadsheet.Workbook workbook = sheet.Worksheet.p_f;

            StringTrimming savedTrimming = StringTrimming.None;
            PropertyDescriptor trimProperty;
            // For non-universal renderers that expose a StringTrim property of type
            // StringTrimming, found by name through TypeDescriptor, trimming is set to None while
            // measuring and the saved value is put back afterwards. Renderers without that
            // property are left as they are.
            if (isUniversal)
            {
                trimProperty = null;
            }
            else
            {
                trimProperty = TypeDescriptor.GetProperties(renderer)["StringTrim"];
                if (trimProperty != null && trimProperty.PropertyType.Equals(typeof(StringTrimming)))
                {
                    savedTrimming = (StringTrimming)trimProperty.GetValue(renderer);
                    trimProperty.SetValue(renderer, StringTrimming.None);
                }
            }

            // The appearance is built from the effective format. Printing forces ScaleDimensionX
            // to 1, a missing font falls back to defaultFont, and DPI scaling is applied before
            // measuring.
            Appearance appearance = new Appearance();
            StyleBridge.ApplyToAppearance(ref result.Format, sheet.Worksheet.p_f, ref appearance, true);
            if (isPrinting)
            {
                appearance.ScaleDimensionX = 1f;
            }

            if (appearance.Font == null)
            {
                appearance.Font = defaultFont;
            }
            appearance.ApplyDpiScaling();
            appearance.DrawSecondaryButton = true;
            CellPadding padding = appearance.CellPadding;

            // alignment starts as the format's horizontal alignment. Measurement below may replace
            // it, and its final value picks the direction of the walk at the end.
            CellHorizontalAlignment alignment = StyleBridge.GetHorizontalAlignment(ref result.Format);
            if (alignment == CellHorizontalAlignment.Left || alignment == CellHorizontalAlignment.General)
            {
                padding.Right = 0;
            }
            else if (alignment == CellHorizontalAlignment.Center)
            {
                padding.Left = 0;
                padding.Right = 0;
            }
            else if (alignment == CellHorizontalAlignment.Right)
            {
                padding.Left = 0;
            }

            // activeView supplies GetBorderAdjustedSize, which reduces a column width by the
            // cell's borders and grid lines.
            SpreadView activeView = sheet.GetFirstOwner().GetRootWorkbook().activeSpreadView;

            ICellType cellType = sheet.Cells[row, column].CellType;
            Size preferredSize;
            // A hyperlink cell whose displayed text is not the model value is measured with its
            // Text, using DefaultRegionSize as the width and the row height as the height.
            if (cellType is HyperLinkCellType && !((HyperLinkCellType)cellType).UseModelValueAsText)
            {
                preferredSize = renderer.GetPreferredSize(context.Graphics, new Size(DefaultRegionSize, sheet.GetRowHeight(row)), appearance, ((HyperLinkCellType)sheet.Cells[row, column].CellType).Text, 1f);
            }
            else if (isUniversal)
            {
                GrapeCity.Spreadsheet.Alignment textAlignment = result.Format.Alignment;
                // Wrapped, justified, fill and shrink-to-fit text gets an empty size and
                // Distributed alignment. Distributed matches none of the Left, General, Right or
                // Center branches at the end, so such cells never record overflow.
                if (textAlignment.WrapText || textAlignment.HAlignment == SheetHorizontalAlignment.Justify || textAlignment.HAlignment == SheetHorizontalAlignment.Fill || textAlignment.ShrinkToFit)
                {
                    preferredSize = Size.Empty;
                    alignment = CellHorizontalAlignment.Distributed;
                }
                else
                {
                    // Measurement happens at zoom and device DPI: the cell size is multiplied by
                    // ZoomFactorIncludeDpi and rounded up, and the measured width is divided back
                    // down afterwards.
                    float zoom = context.ZoomFactorIncludeDpi;
                    Size available = new Size(-sheet.GetColumnWidth(column), sheet.GetRowHeight(row));
                    available.Width = DoubleMath.CeilToInt(available.Width * zoom);
                    available.Height = DoubleMath.CeilToInt(available.Height * zoom);
                    UniversalCellType universalCellType = universalType as UniversalCellType;
                    if (universalCellType != null)
                    {
                        SheetHorizontalAlignment resolvedAlignment;
                        // UniversalCellType reports the horizontal alignment it resolved, and that
                        // alignment replaces the format's alignment.
                        preferredSize = universalCellType.GetPreferredSize(context, available, ref result, sheet.GetValue(row, column), out resolvedAlignment);
                        alignment = DifferentialFormatExtensions.ToCellHorizontalAlignment(resolvedAlignment);
                        // When decoration is skipped, Center and Right are handled as Left. For
                        // Right, maxWidth also becomes this column's border-adjusted width. That
                        // equals cellWidth below, so the width left after the cell is at most zero
                        // and nothing is recorded.
                        if (universalCellType.ShouldSkipDecoration(context, row, column, ref result))
                        {
                            switch (alignment)
                            {
                                case CellHorizontalAlignment.Center:
                                    alignment = CellHorizontalAlignment.Left;
                                    break;
                                case CellHorizontalAlignment.Right:
                                    alignment = CellHorizontalAlignment.Left;
                                    int columnWidth = sheet.GetColumnWidth(column);
                                    columnWidth = activeView.GetBorderAdjustedSize(sheet, appearance.RightToLeft, StyleBridge.GetBorderFromStyle(ref result.Format, sheet.Worksheet.p_f, false), sheet.VerticalGridLine, sheet.HorizontalGridLine, columnWidth, 0, false).Width;
                                    maxWidth = columnWidth;
                                    break;
                            }
                        }
                    }
                    else
                    {
                        preferredSize = universalType.GetPreferredSize(context, available, sheet.GetValue(row, column), ref result);
                    }
                    // Example: at zoom 1.5, a measured width of 151 becomes ceil(151 / 1.5) = 101.
                    // A DeviceDpiY other than 96 then divides the width by dpi / 96, rounding up
                    // again.
                    if (zoom != 1f)
                    {
                        preferredSize.Width = (int)Math.Ceiling((double)((float)preferredSize.Width / zoom));
                    }
                    int dpi = context.nativeGraphics.DeviceDpiY;
                    if (dpi != 96)
                    {
                        float dpiScale = (float)dpi / 96f;
                        preferredSize.Width = (int)Math.Ceiling((double)((float)preferredSize.Width / dpiScale));
                    }
                }
            }
            else
            {
                // For a PDF rotation renderer, the value is formatted with the format's formatter,
                // the workbook culture and the 1904 date option. Its unformatted text, when not
                // blank, is measured instead of the raw value.
                if (rotationApplied && value != null)
                {
                    GrapeCity.Spreadsheet.FormatResult formatResult = result.Format.GetFormatter(workbook, workbook.WorkbookSet.Culture).Format(value, workbook.Date1904 ? GrapeCity.Spreadsheet.FormatOptions.Date1904 : GrapeCity.Spreadsheet.FormatOptions.None);
                    if (formatResult.Success)
                    {
                        string text = formatResult.UnformattedText;
                        if (!string.IsNullOrWhiteSpace(text))
                        {
                            value = text;
                        }
                    }
                }
                preferredSize = renderer.GetPreferredSize(context.Graphics, new Size(DefaultRegionSize, sheet.GetRowHeight(row)), appearance, value, 1f);
            }
            // Fonts are reset and trimming is restored straight after measuring, so the renderer
            // gets its trimming back on every later path, including the early returns.
            appearance.ResetFonts();
            if (trimProperty != null && trimProperty.PropertyType.Equals(typeof(StringTrimming)))
            {
                trimProperty.SetValue(renderer, savedTrimming);
            }
            // Example: content 500 wide with maxWidth 300 is treated as 300 wide, which limits how
            // many neighbours the walks can take.
            if (preferredSize.Width > maxWidth)
            {
                preferredSize.Width = maxWidth;
            }
            // cellWidth starts as this column's width minus its borders and grid lines;
            // neighbouring columns are later charged their plain widths.
            int endColumn = column;
            int cellWidth = sheet.GetColumnWidth(endColumn);
            cellWidth = activeView.GetBorderAdjustedSize(sheet, appearance.RightToLeft, StyleBridge.GetBorderFromStyle(ref result.Format, sheet.Worksheet.p_f, false), sheet.VerticalGridLine, sheet.HorizontalGridLine, cellWidth, 0, false).Width;
            // A renderer that implements IRenderAlignment resolves General alignment for the
            // value. Without it, General behaves like Left below.
            if (alignment == CellHorizontalAlignment.General && renderer is IRenderAlignment)
            {
                alignment = ((IRenderAlignment)renderer).GetHorizontalAlignment(value);
            }
            // styleBehavior is true when the Style legacy flag is not set. In that mode wrapped
            // text never overflows, and a neighbour with no renderer of its own can be overflowed
            // into. When the flag is set, such a neighbour stops the walk.
            bool styleBehavior = (spread.LegacyBehaviors & LegacyBehaviors.Style) == 0;
            if (styleBehavior)
            {
                if (result.Format.Alignment.WrapText)
                {
                    return;
                }
            }
            // In a right-to-left control, universal types spill the other way: General and Left
            // act as Right, and Right acts as Left.
            if (isUniversal && spread != null && spread.RightToLeft == System.Windows.Forms.RightToLeft.Yes)
            {
                switch (alignment)
                {
                    case CellHorizontalAlignment.General:
                    case CellHorizontalAlignment.Left:
                        alignment = CellHorizontalAlignment.Right;
                        break;
                    case CellHorizontalAlignment.Right:
                        alignment = CellHorizontalAlignment.Left;
                        break;
                }
            }

            // Left or General: the width left over after this cell is taken by visible neighbours
            // to the right. The walk stops at a neighbour that, or whose predecessor, is in a
            // span, or that belongs to a table, holds a value, or has a renderer that cannot be
            // overflown. Hidden columns are passed without charge. Example: text 250 wide in a
            // 100-wide cell with empty 80-wide neighbours leaves 150, then 70, then -10, so
            // endColumn ends two columns to the right.
            if (alignment == CellHorizontalAlignment.Left || alignment == CellHorizontalAlignment.General)
            {
                preferredSize.Width -= cellWidth;
                for (; preferredSize.Width > 0 && endColumn + 1 < sheet.ColumnCount; endColumn++)
                {
                    if (sheet.GetColumnVisible(endColumn + 1))
                    {
                        SpreadsheetRange span = sheet.SpanModel.Find(row, endColumn + 1);
                        if (span == null)
                        {
                            span = spanModel.Find(row, endColumn + 1);
                        }
                        if (span == null)
                        {
                            span = spanModel.Find(row, endColumn);
                        }
                        if (span != null)
                        {
                            break;
                        }
                        table = sheet.GetTable(row, endColumn + 1);
                        if (table != null)
                        {
                            break;
                        }
                        GrapeCity.Spreadsheet.StyleFormat format = sheet.GetStyleFormat(row, endColumn + 1);
                        if (sheet.GetValue(row, endColumn + 1) != null)
                        {
                            break;
                        }
                        renderer = StyleBridge.GetRenderer(ref format);
                        if (renderer == null)
                        {
                            if (!styleBehavior)
                            {
                                break;
                            }
                        }
                        else if (!renderer.CanBeOverflown())
                        {
                            break;
                        }
                        cellWidth = sheet.GetColumnWidth(endColumn + 1);
                        preferredSize.Width -= cellWidth;
                    }
                }

                // Overflow is recorded only when at least one neighbour was taken and no rotated
                // run lies between column and endColumn in this row. m_d receives the row, the
                // cell's column, 1, and the number of columns from column through endColumn.
                if (endColumn > column && (rotatedRuns == null || !rotatedRuns.HasEntriesInRange(row, column, endColumn - column + 1)))
                {
                    overflowMap.m_d(row, column, 1, endColumn - column + 1);
                    return;
                }
            }
            else if (alignment == CellHorizontalAlignment.Right)
            {
                // Right: the same walk runs leftward. Here the span and table checks apply even to
                // hidden columns, while only visible columns are checked for values and renderers
                // and charged their widths.
                preferredSize.Width -= cellWidth;
                for (; preferredSize.Width > 0 && endColumn > 0; endColumn--)
                {
                    SpreadsheetRange span = sheet.SpanModel.Find(row, endColumn - 1);
                    if (span == null)
                    {
                        span = spanModel.Find(row, endColumn - 1);
                    }
                    if (span == null)
                    {
                        span = spanModel.Find(row, endColumn);
                    }
                    if (span != null)
                    {
                        break;
                    }
                    table = sheet.GetTable(row, endColumn - 1);
                    if (table != null)
                    {
                        break;
                    }
                    if (sheet.GetColumnVisible(endColumn - 1))
                    {
                        GrapeCity.Spreadsheet.StyleFormat format = sheet.GetStyleFormat(row, endColumn - 1);
                        if (sheet.GetValue(row, endColumn - 1) != null)
                        {
                            break;
                        }
                        renderer = StyleBridge.GetRenderer(ref format);
                        if (renderer == null)
                        {
                            if (!styleBehavior)
                            {
                                break;
                            }
                        }
                        else if (!renderer.CanBeOverflown())
                        {
                            break;
                        }
                        cellWidth = sheet.GetColumnWidth(endColumn - 1);
                        preferredSize.Width -= cellWidth;
                    }
                }

                // m_e receives the leftmost reached column, 1, the column count, this cell's row
                // and column, and then -1 and -1.
                if (endColumn < column && (rotatedRuns == null || !rotatedRuns.HasEntriesInRange(row, endColumn, column - endColumn + 1)))
                {
                    overflowMap.m_e(row, endColumn, 1, column - endColumn + 1, row, column, -1, -1);
                    return;
                }
            }
            else if (alignment == CellHorizontalAlignment.Center)
            {
                // Center: half of the content width spreads each way. remaining tracks the right
                // half and leftRemaining the left half. Example: a width of 301 gives 150 per side
                // because of integer division. In ordinary centering, each side is first reduced
                // by half of the cell's own width.
                float remaining = preferredSize.Width / 2;
                float leftRemaining = remaining;
                int columnCount = sheet.ColumnCount;
                bool acrossSelection;
                // Centring across a selection applies only to universal types, only on sheets
                // without mapped columns, and only with Enhanced border collapse.
                if (isUniversal && (result.Format.Alignment.HAlignment == SheetHorizontalAlignment.CenterAcrossSelection && !sheet.HasMappedColumn))
                {
                    acrossSelection = spread.BorderCollapse == BorderCollapse.Enhanced;
                }
                else
                {
                    acrossSelection = false;
                }
                bool centerAcross = acrossSelection;
                bool halveCellWidth = true;
                int selectionStart = column;
                int selectionEnd = column;
                int anchorColumn = column;

                if (centerAcross)
                {
                    WSheet worksheet = sheet.Worksheet;
                    GrapeCity.Spreadsheet.LayoutManager layoutManager = worksheet.LayoutManager;
                    // A cell inside a merged area falls back to ordinary centring.
                    if (layoutManager.IsMergedCellAvailable(row, column, row, column))
                    {
                        centerAcross = false;
                    }
                    else
                    {
                        // The selection runs from this cell to the column GetLastOverflowColumn
                        // returns. A run of one column changes nothing.
                        int right = GetLastOverflowColumn(sheet, row, column);
                        if (right != column)
                        {
                            selectionEnd = right;
                            selectionStart = column;
                            int left = column;
                            int leftWidth = sheet.GetColumnWidth(left);
                            int rightWidth = sheet.GetColumnWidth(right);
                            // This loop finds the visual middle of the selection. It consumes
                            // widths from both ends, with the wider end giving up the narrower
                            // end's width, until at most two columns remain. Example: widths 100,
                            // 50, 50 over columns 0 to 2. Since 100 > 50, the left keeps 50 and
                            // the right moves to column 1 with 50. The loop then stops with left 0
                            // and right 1, each holding 50.
                            while (right - left >= 2)
                            {
                                if (leftWidth == rightWidth)
                                {
                                    left++;
                                    right--;
                                    leftWidth = sheet.GetColumnWidth(left);
                                    rightWidth = (left != right) ? sheet.GetColumnWidth(right) : 0;
                                }
                                else if (leftWidth > rightWidth)
                                {
                                    leftWidth -= rightWidth;
                                    right--;
                                    rightWidth = sheet.GetColumnWidth(right);
                                }
                                else
                                {
                                    rightWidth -= leftWidth;
                                    left++;
                                    leftWidth = sheet.GetColumnWidth(left);
                                }
                            }
                            // When one column remains and it is not the cell itself, that column
                            // becomes the new centre, and each half loses about half of leftWidth.
                            if (left == right)
                            {
                                if (left != column)
                                {
                                    endColumn = column = left;
                                    int half = leftWidth / 2;
                                    leftRemaining -= half;
                                    remaining -= leftWidth - half;
                                }
                            }
                            else
                            {
                                // With two columns left, middle is half of their leftover widths.
                                // The centre falls in the left column when its leftover reaches
                                // middle, otherwise in the right column. leftRemaining loses the
                                // distance from the chosen column's left edge to the centre, and
                                // remaining loses the distance from the centre to its right edge.
                                // Example: the 100, 50, 50 run picks column 0, so leftRemaining
                                // drops by 100 and remaining by 0.
                                int leftColumnWidth = sheet.GetColumnWidth(left);
                                int rightColumnWidth = sheet.GetColumnWidth(right);
                                int middle = (leftWidth + rightWidth) / 2;
                                if (leftWidth >= middle)
                                {
                                    endColumn = column = left;
                                    leftRemaining -= leftColumnWidth - leftWidth + middle;
                                    remaining -= leftWidth - middle;
                                }
                                else
                                {
                                    endColumn = column = right;
                                    leftRemaining -= rightWidth - middle;
                                    remaining -= rightColumnWidth - rightWidth + middle;
                                }
                            }
                            // Because the centre was placed explicitly, the per-cell halving below
                            // is skipped.
                            halveCellWidth = false;
                        }
                    }
                }
                if (halveCellWidth)
                {
                    cellWidth = sheet.GetColumnWidth(endColumn) / 2;
                    remaining -= cellWidth;
                }

                // Walks right until the right half is used up. Inside the selection, cells holding
                // values do not stop the walk. Past the selection, a value in a hidden column is
                // stepped over without charge, while a value in a visible column stops it. Empty
                // columns are charged their width.
                while (remaining > 0f && endColumn + 1 < columnCount)
                {
                    SpreadsheetRange span = sheet.SpanModel.Find(row, endColumn + 1);
                    if (span == null)
                    {
                        span = spanModel.Find(row, endColumn + 1);
                    }
                    if (span == null)
                    {
                        span = spanModel.Find(row, endColumn);
                    }
                    if (span != null)
                    {
                        break;
                    }
                    table = sheet.GetTable(row, endColumn + 1);
                    if (table != null)
                    {
                        break;
                    }
                    if (endColumn >= selectionEnd && sheet.GetValue(row, endColumn + 1) != null)
                    {
                        if (!sheet.GetColumnVisible(endColumn + 1))
                        {
                            endColumn++;
                            continue;
                        }
                        break;
                    }
                    GrapeCity.Spreadsheet.StyleFormat format = sheet.GetStyleFormat(row, endColumn + 1);
                    renderer = StyleBridge.GetRenderer(ref format);
                    if (renderer == null)
                    {
                        if (!styleBehavior)
                        {
                            break;
                        }
                    }
                    else if (!renderer.CanBeOverflown())
                    {
                        break;
                    }
                    cellWidth = sheet.GetColumnWidth(endColumn + 1);
                    remaining -= cellWidth;
                    endColumn++;
                }

                // Walks left from the centre column for the left half. A value stops this walk
                // only at or before selectionStart and only in a visible column. Hidden columns
                // are stepped over without charge.
                int firstColumn = column;
                remaining = leftRemaining;
                if (halveCellWidth)
                {
                    cellWidth = sheet.GetColumnWidth(firstColumn) / 2;
                    remaining -= cellWidth;
                }
                while (remaining > 0f && firstColumn > 0)
                {
                    SpreadsheetRange span = sheet.SpanModel.Find(row, firstColumn - 1);
                    if (span == null)
                    {
                        span = spanModel.Find(row, firstColumn - 1);
                    }
                    if (span == null)
                    {
                        span = spanModel.Find(row, firstColumn);
                    }
                    if (span != null)
                    {
                        break;
                    }
                    table = sheet.GetTable(row, firstColumn - 1);
                    if (table != null || (firstColumn <= selectionStart && sheet.GetValue(row, firstColumn - 1) != null && sheet.GetColumnVisible(firstColumn - 1)))
                    {
                        break;
                    }
                    if (sheet.GetColumnVisible(firstColumn - 1))
                    {
                        GrapeCity.Spreadsheet.StyleFormat format = sheet.GetStyleFormat(row, firstColumn - 1);
                        renderer = StyleBridge.GetRenderer(ref format);
                        if (renderer == null)
                        {
                            if (!styleBehavior)
                            {
                                break;
                            }
                        }
                        else if (!renderer.CanBeOverflown())
                        {
                            break;
                        }
                        cellWidth = sheet.GetColumnWidth(firstColumn - 1);
                        remaining -= cellWidth;
                    }
                    firstColumn--;
                }
                // The recorded range always covers the whole selection, even if the halves needed
                // fewer columns. Without a selection both bounds equal the cell, so this step has
                // no effect.
                if (firstColumn > selectionStart)
                {
                    firstColumn = selectionStart;
                }
                if (endColumn < selectionEnd)
                {
                    endColumn = selectionEnd;
                }
                if (firstColumn < endColumn)
                {
                    // m_e receives anchorColumn, which stays on the cell that holds the value even
                    // after column moves to the middle of a selection. It also receives the
                    // selection bounds when centring across the selection, and -1 and -1
                    // otherwise.
                    if (rotatedRuns == null || !rotatedRuns.HasEntriesInRange(row, firstColumn, endColumn - firstColumn + 1))
                    {
                        if (centerAcross)
                        {
                            overflowMap.m_e(row, firstColumn, 1, endColumn - firstColumn + 1, row, anchorColumn, selectionStart, selectionEnd);
                            return;
                        }
                        overflowMap.m_e(row, firstColumn, 1, endColumn - firstColumn + 1, row, anchorColumn, -1, -1);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the last column of the centre-across-selection run that starts after column.
        /// Moving right, the run ends before a merged cell, before a visible column that holds a
        /// value, and before a visible column whose alignment is not CenterAcrossSelection. Hidden
        /// columns are passed. Example: columns 3 and 4 are empty and centred across selection, and
        /// column 5 holds a value; called with 2, it returns 4.
        /// </summary>
        internal static int GetLastOverflowColumn(SheetView sheet, int row, int column)
        {
            WSheet worksheet = sheet.Worksheet;
            GrapeCity.Spreadsheet.LayoutManager layoutManager = worksheet.LayoutManager;
            GrapeCity.Spreadsheet.IndexBitmap hiddenColumns = layoutManager.GetColumnAxisVisibility();
            int columnCount = sheet.ColumnCount;
            int next = column + 1;
            for (; next < columnCount && !layoutManager.IsMergedCellAvailable(row, next, row, next); next++)
            {
                if (!hiddenColumns.Get(next))
                {
                    if (((GrapeCity.Spreadsheet.WorksheetBase)worksheet).GetValue(row, next) != null)
                    {
                        break;
                    }
                    if (worksheet.GetStyleFormat(row, next, true).Alignment.HAlignment != SheetHorizontalAlignment.CenterAcrossSelection)
                    {
                        break;
                    }
                }
            }
            return next - 1;
        }

        /// <summary>
        /// True only when formula references are present and either the control contains focus or a
        /// valid cell editor is active.
        /// </summary>
        private bool IsFocusRenderable()
        {
            return this.FormulaReferences != null && this.FormulaReferences.Length != 0 && (this.spreadControl.ContainsFocus || (this.ActiveCellEditor != null && this.ActiveCellEditor.IsValid));
        }

        /// <summary>
        /// Converts a value into an image. On an error result, an image the call owns is disposed,
        /// and the method returns null with ownsImage false. On success the image replaces value,
        /// and imageCellType, created when null, is set to StretchAndScale. With no image, it
        /// returns null and value is unchanged.
        /// </summary>
        internal static Image ResolveImage(ref ImageCellType imageCellType, ref object value, out bool ownsImage)
        {
            bool isError;
            Image image = FarPoint.Win.Spread.CellType.UniversalCellType.ResolveImage(value, out isError, out ownsImage);
            if (isError)
            {
                if (ownsImage)
                {
                    image.Dispose();
                }
                ownsImage = false;
                return null;
            }
            if (image != null)
            {
                if (imageCellType == null)
                {
                    imageCellType = new FarPoint.Win.Spread.CellType.ImageCellType();
                }
                imageCellType.Style = RenderStyle.StretchAndScale;
                value = image;
                return image;
            }
            return null;
        }

        /// <summary>
        /// Draws the border painter's outline around range on state.graphics, provided the range
        /// touches state.range.
        /// </summary>
        private void InvalidateRange(FarPoint.Win.Spread.Model.CellRange range, ref SpreadView.LayoutState state)
        {
            // Works on a new CellRange so the caller's range is not changed. A Row or Column of -1
            // becomes 0, spanning the full row or column count of the sheet.
            FarPoint.Win.Spread.Model.CellRange target = new FarPoint.Win.Spread.Model.CellRange(range.Row, range.Column, range.RowCount, range.ColumnCount);

            if (target.Row == -1)
            {
                target.Row = 0;
                target.RowCount = state.sheet.RowCount;
            }
            if (target.Column == -1)
            {
                target.Column = 0;
                target.ColumnCount = state.sheet.ColumnCount;
            }
            // When hasSheet is false, the range is replaced by the merged area that overlaps it,
            // so the outline surrounds the whole merged cell.
            if (!state.hasSheet)
            {
                GrapeCity.Spreadsheet.Reference merged = state.layoutManager.FindOverlapMergedCell(target.Row, target.Column, target.Row2, target.Column2);
                if (!merged.IsEmpty())
                {
                    target = new FarPoint.Win.Spread.Model.CellRange(merged);
                }
            }
            if (target.Intersects(state.range))
            {
                Rectangle bounds = GetRangeRectangle(state.startRow, state.startColumn, target);
                // A range whose rectangle is empty draws nothing.
                if (bounds.IsEmpty)
                {
                    return;
                }
                // The edge rows and columns are moved onto visible ones before they are compared
                // with the limits stored in state.
                int firstRow = (target.Row == -1) ? 0 : FindVisibleRowForward(target.Row, false);
                int firstColumn = (target.Column == -1) ? 0 : GetVisibleColumnIndex(target.Column, false, false);
                int lastRow = Math.Min(state.sheet.RowCount - 1, FindVisibleRowBackward(firstRow + ((target.RowCount == -1) ? state.sheet.RowCount : target.RowCount) - 1, false) + 1);
                int lastColumn = Math.Min(state.sheet.ColumnCount - 1, FindVisibleColumnBackward(firstColumn + ((target.ColumnCount == -1) ? state.sheet.ColumnCount : target.ColumnCount) - 1, false, false) + 1);
                // The clip rectangle from the row header layout is intersected with the range
                // rectangle grown by the border thickness. The outline may therefore extend one
                // thickness beyond the cells but no further.
                GridLayout layout = GetRowHeaderPane(true);
                Rectangle clip = new Rectangle(layout.GetRowStart(state.startColumn), layout.GetColumnStart(state.startRow), layout.GetRowSize(state.startColumn), layout.GetColumnSize(state.startRow));
                Rectangle inflated = bounds;
                int thickness = this.borderPainter.Thickness;
                inflated.Inflate(thickness, thickness);
                clip.Intersect(inflated);
                state.graphics.SetClip(clip, CombineMode.Replace);
                bool rightToLeft = IsRightToLeft();
                // Each edge is drawn only when its row or column lies between the limits held in
                // state.
                bool rightVisible = lastColumn <= state.leadingSize && lastColumn >= state.trailingSize;
                bool leftVisible = firstColumn >= state.trailingSize && firstColumn <= state.leadingSize;
                bool topVisible = firstRow >= state.endRow && firstRow <= state.endColumn;
                bool bottomVisible = lastRow <= state.endColumn && lastRow >= state.endRow;
                // For a range covering every row in row mode, lastFrozenRow is the last entry of
                // state.rowSizes. With startRow -1 the bottom edge is hidden when the range ends
                // past it; with startRow 0 the top edge is hidden when it reaches the range start.
                // Columns follow the same rule below.
                if (target.RowCount == state.sheet.RowCount & state.isRowMode)
                {
                    int lastFrozenRow = state.rowSizes[state.rowSizes.Length - 1];
                    if (state.startRow == -1)
                    {
                        if (target.Row2 > lastFrozenRow)
                        {
                            bottomVisible = false;
                        }
                    }
                    else if (state.startRow == 0 && lastFrozenRow >= target.Row)
                    {
                        topVisible = false;
                    }
                }
                if (target.ColumnCount == state.sheet.ColumnCount & state.isColumnMode)
                {
                    int lastFrozenColumn = state.columnSizes[state.columnSizes.Length - 1];
                    if (state.startColumn == -1)
                    {
                        if (target.Column2 > lastFrozenColumn)
                        {
                            rightVisible = false;
                        }
                    }
                    else if (state.startColumn == 0 && lastFrozenColumn >= target.Column)
                    {
                        leftVisible = false;
                    }
                }
                // In right-to-left layout, the left and right flags are swapped so they match the
                // mirrored screen sides.
                if (rightToLeft)
                {
                    bool swap = rightVisible;
                    rightVisible = leftVisible;
                    leftVisible = swap;
                }
                // The outline is painted twice. With Position _tipCounter it draws the left, top
                // and right edges; with -_tipCounter it draws the left, right and bottom edges
                // over a rectangle one pixel taller.
                this.borderPainter.Position = _tipCounter;
                this.borderPainter.Paint(state.graphics, bounds.Left, bounds.Top, bounds.Width, bounds.Height, leftVisible, topVisible, rightVisible, false);
                this.borderPainter.Position = -_tipCounter;
                this.borderPainter.Paint(state.graphics, bounds.Left, bounds.Top, bounds.Width, bounds.Height + 1, leftVisible, false, rightVisible, bottomVisible);
            }
        }

        /// <summary>
        /// Grows bounds.Bounds3 by range's rectangle, inflated 2 pixels on each side, but only when
        /// range intersects the visible range. Example: a 10 by 10 rectangle at (5, 5) adds (3, 3,
        /// 14, 14).
        /// </summary>
        private void UnionDirtyRect(FarPoint.Win.Spread.Model.CellRange range, bool includeHeaders, ref SpreadView.BoundsHolder bounds, ref SpreadView.PositionHolder position, ref SpreadView.OffsetMetrics offset, ref SpreadView.RangeHolder visibleRange)
        {
            if (range.Intersects(visibleRange.Range))
            {
                Rectangle rect = ComputeRangeRectangle(range.Row, range.Column, range.Row2, range.Column2, position.Position, offset.Size, true, includeHeaders);
                rect.Inflate(2, 2);
                bounds.Bounds3 = Rectangle.Union(bounds.Bounds3, rect);
            }
        }

        /// <summary>
        /// Decides whether a moved block of cells touches reference. One block starts at
        /// request.startRow and request.endRow, the other at request.offset and request.count. Each
        /// block spans request.startColumn rows by request.endColumn columns. If the reference is
        /// touched, editing state is reset and the active cell reference is not moved.
        /// </summary>
        private void InvalidateOverlap(bool moveActiveCell, GrapeCity.Spreadsheet.WorksheetReference reference, ref SpreadView.LayoutRequest request)
        {
            GrapeCity.Spreadsheet.Reference changed = reference.Range;
            // Across sheets, overlap with the block on fromSheet or with the block on toSheet
            // resets editing. When nothing overlaps, the active cell reference stays where it is.
            if (request.fromSheet != request.toSheet)
            {
                if ((reference.Worksheet == request.fromSheet && changed.IsOverlapped(request.startRow, request.endRow, request.startRow + request.startColumn - 1, request.endRow + request.endColumn - 1)) || (reference.Worksheet == request.toSheet && changed.IsOverlapped(request.offset, request.count, request.offset + request.startColumn - 1, request.count + request.endColumn - 1)))
                {
                    this.ResetEditingState(true, true, moveActiveCell);
                    return;
                }
            }
            else if (reference.Worksheet == request.toSheet)
            {
                // Within one sheet, the pieces that Reference.Xor returns for the two blocks are
                // tested one at a time. Overlap with any piece resets editing. Otherwise the
                // active cell reference is moved when moveActiveCell is set.
                GrapeCity.Spreadsheet.Reference[] parts = GrapeCity.Spreadsheet.Reference.Xor(new GrapeCity.Spreadsheet.Reference(request.offset, request.count, request.offset + request.startColumn - 1, request.count + request.endColumn - 1), new GrapeCity.Spreadsheet.Reference(request.startRow, request.endRow, request.startRow + request.startColumn - 1, request.endRow + request.endColumn - 1));
                foreach (GrapeCity.Spreadsheet.Reference part in parts)
                {
                    if (changed.IsOverlapped(part.Row, part.Column, part.Row2, part.Column2))
                    {
                        this.ResetEditingState(true, true, moveActiveCell);
                        return;
                    }
                }
                if (moveActiveCell)
                {
                    this.MoveActiveCellReference(request.startRow, request.endRow, request.startColumn, request.endColumn, request.offset, request.count);
                }
            }
        }

        private partial class CancelProcessingAction : Action
        {
            public CancelProcessingAction() : base(false)
            {
            }
        }
    }
}
