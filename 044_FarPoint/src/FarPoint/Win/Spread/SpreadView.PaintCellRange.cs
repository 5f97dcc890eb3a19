/*
 * Paints one sheet row, given by row and rowSegment, across the column bands from startIndex up to
 * but not including endIndex, including cells whose text is rotated or spills into neighbouring
 * columns. A first pass walks the bands and either paints a cell at once through PaintCell3 or
 * builds a CellPaintState for it in a table keyed by model column, listing its band position as a
 * rotated or a deferred column. Later passes read that table in a fixed order: backgrounds for
 * column runs and rotated-run segments, then conditional formats and sparklines, then content,
 * then grid lines, borders and indicators, and last the deferred cells. Because later drawing
 * lands on top, text and borders are not covered by a neighbour's background. The ref values
 * scrollStarted, firstPaintedIndex and lastPaintedIndex carry scroll tracking out to the caller
 * and into later calls that receive the same variables.
 */
using System;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.CellType;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace FarPoint.Win.Spread
{
    public partial class SpreadView : System.Runtime.Serialization.ISerializable, IDisposable
    {
        /// <summary>
        /// True when a band's span gives no reason to paint the band outside the clip: there is no
        /// span, a span whose p_e is not 2 is not pending, or a span whose p_e is 2 has its own
        /// rectangle (p_l, p_m, p_p, p_q) outside the clip. pendingSpans may be null.
        /// </summary>
        private static bool SpanMissesClip(CellSpan span, List<CellSpan> pendingSpans, Rectangle clipRect)
        {
            // Worked through: a span whose p_e is 1 and which pendingSpans does not list makes the
            // result true, while the same span listed in pendingSpans makes it false. A span whose
            // p_e is 2 with rectangle (10, 0, 40, 20) against a clip of (100, 0, 200, 20) gives
            // true; with a clip starting at x 30 it gives false.
            return span == null || (span.p_e != 2 && (pendingSpans == null || !pendingSpans.Contains(span))) || (span.p_e == 2 && !clipRect.IntersectsWith(new Rectangle(span.p_l, span.p_m, span.p_p, span.p_q)));
        }

        /// <summary>
        /// Most parameters are forwarded unchanged to the cell painters. spans supplies the span
        /// entries at each cell. paintedSpans is a Hashtable used as a set and may be null; a span
        /// found in it is painted as if the cell had no span. pendingSpans, when not null, widens
        /// the range backward. rotatedRuns and columnRuns are read only when hasRotatedRuns or
        /// hasColumnRuns is set, and the later passes index columnRuns[0] and entries of
        /// rotatedRuns directly, so those flags must be false when their lists are empty.
        /// </summary>
        private void PaintCellRange(CellPaintingContext context, int startIndex, int endIndex, AxisBandList columns, AxisBandList rowBands, SpanList2 spans, bool isScrollable, ref bool scrollStarted, ref int firstPaintedIndex, ref int lastPaintedIndex, Rectangle clipRect, int row, SheetSegment rowSegment, SpanKind spanKind, int gridWidth, int gridHeight, int gridInset, int rowOffset, int columnOffset, int rowViewport, int columnViewport, SheetView sheet, RalraNo spread, bool hasFocus, VisualStyles visualStyles, int activeColumn, int activeRow, bool paintOverflow, bool hasRotatedRuns, bool hasColumnRuns, List<OrderedEntry<RotatedRun>> rotatedRuns, List<OrderedEntry<ColumnRun>> columnRuns, float zoom, GridLine horizontalGridLine, GridLine verticalGridLine, GridLayout layout, bool isEnabled, SelectionStyles selectionStyle, ISheetSelectionModel selectionModel, bool drawSelection, OperationMode operationMode, bool rightToLeft, int clipLeft, int clipTop, int clipRight, int clipBottom, int groupIndent, int focusLeft, int focusTop, int focusRight, int focusBottom, bool showNoteIndicators, bool showErrorIndicators, bool isPrinting, bool isPrintPreview, bool isExporting, Hashtable paintedSpans, Dictionary<CellSpan, Bitmap[]> spanBitmaps, SegmentList rowSegments, List<CellSpan> pendingSpans)
        {
            // An empty or reversed band range paints nothing, not even the row background. This
            // test runs before pendingSpans can move startIndex back.
            if (startIndex >= endIndex)
                return;

            // All drawing goes through the GDI+ Graphics behind the native context. The method
            // clips, saves and restores state on this one object, and every Save below is paired
            // with a Restore.
            Graphics graphics = ((GrapeCity.Spreadsheet.Win.SpreadWindowGraphics)context.nativeGraphics).DeviceContext as Graphics;

            // Printing with PrintInfo.ShowColor off turns on grayscale, which is handed to the
            // appearances, sparklines and borders drawn here.
            bool grayscale = isPrinting && !sheet.PrintInfo.ShowColor;

            // lastColumn is the column whose outer run offset is zeroed before its border is
            // drawn: the trailing offset for left-to-right, the leading one for right-to-left. It
            // starts as the sheet's last column and, when runs exist, becomes what
            // FindVisibleColumnBackward returns from that column.
            int lastColumn = sheet.ColumnCount - 1;
            if (hasRotatedRuns || hasColumnRuns)
            {
                lastColumn = FindVisibleColumnBackward(sheet.ColumnCount - 1, false, false);
                // rowRect spans from the left edge of the leftmost band to the right edge of the
                // rightmost one. Left-to-right takes the left edge from startIndex and the right
                // edge from endIndex - 1, and right-to-left swaps them. With a band at 100 for
                // startIndex and a band at 250 that is 60 wide for endIndex - 1, left-to-right
                // gives x 100 and width 250 + 60 - 100 = 210, at the row's origin and height.
                Rectangle rowRect = new Rectangle(columns[rightToLeft ? (endIndex - 1) : startIndex].Start, rowSegment.Origin, columns[rightToLeft ? startIndex : (endIndex - 1)].Start + columns[rightToLeft ? startIndex : (endIndex - 1)].Size - columns[rightToLeft ? (endIndex - 1) : startIndex].Start, rowSegment.Size);
                // The format read for (row, -1) supplies the color that fills the whole row
                // rectangle before any cell in it is painted. An empty color leaves the row
                // unfilled.
                GrapeCity.Spreadsheet.StyleFormat rowFormat = sheet.GetCellStyleFormat(row, -1, false);
                Color rowColor = StyleBridge.GetBackColor(ref rowFormat, Owner.Workbook, false);
                if (!rowColor.IsEmpty)
                {
                    if (isPrinting && !isPrintPreview)
                        rowColor = Color.FromArgb(sheet.PrintInfo.Opacity, rowColor == Color.Transparent ? SystemColors.Window : rowColor);

                    graphics.FillRectangle(new SolidBrush(rowColor), rowRect);
                }
            }

            // These are shared scratch values. SetCellOffsets, CreateCellRenderState,
            // ReadCellBounds and ComputeClippedBounds write them through ref, and the later passes
            // reload cellX and cellWidth from saved states.
            int cellX = 0, cellY = 0, cellWidth = 0, cellHeight = 0;

            AxisBand band = null;
            CellSpan span = null;
            List<CellSpan> cellSpans = new List<CellSpan>();
            // rotatedColumns, runIndices and runPositions are parallel lists that always grow
            // together: a band position, the index of its rotated run or -1, and the segment
            // position within that run or -1. deferredColumns holds band positions that are
            // painted in full at the end. states maps a model column to its CellPaintState.
            var runIndices = new List<int>();
            var runPositions = new List<int>();
            var rotatedColumns = new List<int>();
            var deferredColumns = new List<int>();
            var states = new Hashtable();
            RotatedRun rotatedRun = null;
            int runIndex = 0;
            // Styles are in effect when the Style flag of LegacyBehaviors is clear. That flag
            // gates the print-to-PDF text fallback, the lock test on formats and, through the same
            // flag test, the selection check for spans.
            bool useStyles = (spreadControl.LegacyBehaviors & LegacyBehaviors.Style) == 0;
            // viewportRect stays zero-sized unless this pane scrolls while IsAnimating. In that
            // case it holds the viewport that cell rectangles are intersected with for states
            // marked isDirtyPaint.
            Rectangle viewportRect = new Rectangle();
            if (IsAnimating && isScrollable)
            {
                viewportRect.X = GetViewportX(columnViewport);

                viewportRect.Width = GetViewportWidth(columnViewport, true);

                viewportRect.Y = GetViewportY(rowViewport);

                viewportRect.Height = GetViewportHeight(rowViewport, true);
            }

            if (pendingSpans != null)
            {
                // firstPendingColumn is the smallest p_i over pendingSpans, and startIndex moves
                // left until it reaches a band whose Index is below it, or reaches position 0. For
                // example, take pending p_i values 3 and 6, bands with Index 2, 3, 4, 5 at
                // positions 0 to 3, and a start at 3: positions 3, 2 and 1 are passed, and the
                // loop ends at 0 (Index 2). An empty list leaves int.MaxValue, which breaks the
                // loop at once.
                int firstPendingColumn = int.MaxValue;
                foreach (CellSpan pending in pendingSpans)
                    firstPendingColumn = Math.Min(pending.p_i, firstPendingColumn);

                for (; startIndex > 0; startIndex--)
                {
                    if (columns[startIndex].Index < firstPendingColumn)
                        break;
                }
            }

            // Band loop: each band is tested against the clip. Then every span entry at
            // (rowSegment.Index, band.Index) is either painted now, deferred to the final pass, or
            // recorded for the run passes.
            for (int index = startIndex; index < endIndex; index++)
            {
                band = columns[index];
                // This first span is used only for the clip tests below; the inner loop reassigns
                // span from the full list of entries.
                span = spans.FindFirstSpan(rowSegment.Index, band.Index);
                if (isScrollable)
                {
                    // Until a scrollable pane has painted a band, the first band that passes the
                    // clip test sets firstPaintedIndex once, and each passing band moves
                    // lastPaintedIndex. Once scrollStarted is true those indices stay fixed. From
                    // then on a band is skipped when it lies outside the clip or has zero width or
                    // height, unless its span gives a reason to paint, that is, unless
                    // SpanMissesClip is false.
                    if (!scrollStarted)
                    {
                        if (!band.Intersects(clipRect) && SpanMissesClip(span, pendingSpans, clipRect))
                            continue;

                        if (firstPaintedIndex < 0)
                            firstPaintedIndex = index;

                        lastPaintedIndex = index;
                        // A zero-height row or zero-width band still counts toward
                        // lastPaintedIndex, but it is painted only when FindFirstSpan found a span
                        // for it.
                        if ((rowSegment.Size == 0 || band.Size == 0) && span == null)
                            continue;
                    }
                    else if ((!band.Intersects(clipRect) || rowSegment.Size == 0 || band.Size == 0) && SpanMissesClip(span, pendingSpans, clipRect))
                        continue;
                }

                // spanVisible can be cleared by the span checks below. image and disposeImage
                // track an image resolved for the PDF fallback. rowIndex and columnIndex start at
                // this cell, but SetCellOffsets may change them.
                bool spanVisible = true;
                int column = band.Index;
                int columnIndex = column;
                int rowIndex = row;
                Image image = null;
                bool disposeImage = false;

                // FindAllSpans can return the SpanList2.NoSpan sentinel as an entry, and the loop
                // turns it into a null span. When there are exactly two entries, the first
                // iteration looks ahead to the second.
                cellSpans = spans.FindAllSpans(rowSegment.Index, band.Index);
                // firstState keeps the state built for the first entry so that a later entry can
                // link to it as its parent. painted stops a second direct paint of the same band
                // unless enhanced borders are on.
                CellPaintState firstState = null;
                bool painted = false;

                for (int spanIndex = 0; spanIndex < cellSpans.Count; spanIndex++)
                {
                    CellSpan entry = cellSpans[spanIndex];
                    if (ReferenceEquals(entry, SpanList2.NoSpan))
                        span = null;
                    else
                        span = entry;

                    if (span != null)
                    {
                        // A span already in paintedSpans is treated as absent and hidden, so this
                        // band paints as a plain cell.
                        if (paintedSpans != null && paintedSpans.Contains(span))
                        {
                            span = null;
                            spanVisible = false;
                        }
                        else
                        {
                            // ApplyEditingCellMask may clear spanVisible through its ref argument.
                            // Most checks below need both a span and spanVisible before they treat
                            // the cell as spanned.
                            ApplyEditingCellMask(isScrollable, rowSegment, band, span, ref spanVisible);
                        }
                    }

                    // paintDirect means the cell is drawn now, and outsideRun means no rotated run
                    // covers the column. Both stay true unless the run tests below clear them.
                    bool paintDirect = true, outsideRun = true;

                    // isRunEnd, the two edge flags and insideRotatedText describe the column's
                    // place in a rotated run. isSpanOverflow, spanStartsHere and spanEndsHere
                    // describe a visible span in a column run. All of them are passed to
                    // CreateCellRenderState.
                    bool isRunEnd = false, isSpanOverflow = false, spanStartsHere = false, spanEndsHere = false, isTrailingEdge = true, isLeadingEdge = true, insideRotatedText = false;

                    if (hasRotatedRuns)
                    {
                        // Every run covering the column is checked. isTrailingEdge and
                        // isLeadingEdge are combined with AND over those runs, so each stays true
                        // only if the column sits at that end of every covering run. Right-to-left
                        // swaps which end counts as leading.
                        runIndex = 0;
                        for (; runIndex < rotatedRuns.Count; runIndex++)
                        {
                            OrderedEntry<RotatedRun> rotatedEntry = rotatedRuns[runIndex];
                            rotatedRun = rotatedEntry.Value;
                            if (rotatedEntry.FirstIndex <= column && column <= rotatedEntry.Extent)
                            {
                                isRunEnd = (column == rotatedEntry.Extent);
                                outsideRun = false;
                                isTrailingEdge = isTrailingEdge && (rightToLeft ? column == rotatedEntry.FirstIndex : column == rotatedEntry.Extent);
                                isLeadingEdge = isLeadingEdge && (rightToLeft ? column == rotatedEntry.Extent : column == rotatedEntry.FirstIndex);
                                // Starts must be sorted for BinarySearch. A hit below the last
                                // position means a rotated segment begins at this column. With
                                // Starts {2, 5, 9} and Count 3, column 5 gives position 1 and
                                // qualifies; column 9 gives position 2 and does not; column 6
                                // gives a negative result.
                                int position = Array.BinarySearch(rotatedRun.Starts, column);
                                if (position >= 0 && position < rotatedRun.Count - 1)
                                {
                                    // The band is recorded with its run and segment position. Its
                                    // span is marked painted and dropped, both edge flags are
                                    // reset to true, and the search stops at this run.
                                    rotatedColumns.Add(index);
                                    runIndices.Add(runIndex);
                                    runPositions.Add(position);
                                    paintDirect = false;
                                    insideRotatedText = true;
                                    isTrailingEdge = true;
                                    isLeadingEdge = true;

                                    if (paintedSpans != null && span != null)
                                        paintedSpans.Add(span, span);

                                    span = null;

                                    spanVisible = false;
                                    break;
                                }
                            }
                        }
                        // Here the column lies in a run but starts no segment. A visible span
                        // defers the whole cell to the final pass. Otherwise the band is recorded
                        // with -1 for run and position, which the later passes treat as not tied
                        // to a segment.
                        if (paintDirect && !outsideRun)
                        {
                            if (span != null && spanVisible)
                            {
                                paintDirect = false;
                                deferredColumns.Add(index);
                            }
                            else
                            {
                                rotatedColumns.Add(index);
                                runIndices.Add(-1);
                                runPositions.Add(-1);
                            }
                        }
                    }

                    // Column runs are checked only while the cell is still to be drawn directly. A
                    // match always stops direct drawing. A visible span also defers the cell and
                    // notes whether this row is where p_f equals row or where p_f + p_j - 1 equals
                    // row; for example, p_f 4 and p_j 3 set spanEndsHere on row 6.
                    if (paintDirect && hasColumnRuns)
                    {
                        runIndex = 0;
                        for (; runIndex < columnRuns.Count; runIndex++)
                        {
                            ColumnRun columnRun = columnRuns[runIndex].Value;
                            if (columnRun.Index == column)
                            {
                                paintDirect = false;

                                if (span != null && spanVisible)
                                {
                                    deferredColumns.Add(index);

                                    isSpanOverflow = true;
                                    spanStartsHere = (span.p_f == row);
                                    spanEndsHere = ((span.p_f + span.p_j - 1) == row);
                                }

                                // If a rotated run already covers the column, the band was listed
                                // in rotatedColumns above, so the loop stops without adding it
                                // twice. Otherwise it is added with -1 indices, and isRunEnd is
                                // set when the run's Offset is zero.
                                if (!outsideRun)
                                    break;

                                isRunEnd = (columnRun.Offset == 0);
                                rotatedColumns.Add(index);
                                runIndices.Add(-1);
                                runPositions.Add(-1);
                                break;
                            }
                        }
                    }

                    Appearance appearance = new Appearance();

                    appearance.defaultUnits = GetViewportTopOffset(rowViewport);

                    // When printing, skipSerialize mirrors PrintToPdf, and PDF output also takes
                    // the PDF quality mode. The same setup is repeated for the off-screen states
                    // built in the run passes.
                    if (isPrinting)
                    {
                        bool toPdf = sheet.PrintInfo.PrintToPdf;
                        appearance.skipSerialize = sheet.PrintInfo.PrintToPdf;
                        if (toPdf) appearance.renderQuality = sheet.PrintInfo.PdfQualityMode;
                    }
                    appearance.State = spanKind;
                    appearance.IsGrayscale = grayscale;
                    int padLeft = 0, padRight = 0, padTop = 0;
                    object value = null;
                    bool valueFlag = false;
                    // rendererSettings carries the sheet and the viewport location into
                    // PrepareCellAppearance, which may replace it through ref.
                    ExtraRendererSettings rendererSettings = new ExtraRendererSettings(sheet, PaintingLocation.Viewport, 0, 0, (IPrePaintTextConditionalFormattingRule)null);
                    rendererSettings.p_a = context;
                    IBorder border = null;
                    // SetCellOffsets fills the cell rectangle and the left, right and top paddings
                    // for this band and span. rowIndex and columnIndex come back through ref and
                    // can differ from this band's cell, which the p_e check below relies on.
                    SetCellOffsets(graphics, band, rowSegment, span, spanVisible, gridWidth, gridHeight, gridInset, ref rowIndex, ref columnIndex, ref cellX, ref cellY, ref cellWidth, ref cellHeight, ref padLeft, ref padRight, ref padTop);
                    // adjustedX and adjustedWidth let PrepareCellAppearance move the horizontal
                    // extent while cellX and cellWidth keep their values. Which pair is kept is
                    // decided once the renderer is known.
                    int adjustedX = cellX, adjustedWidth = cellWidth;
                    PrepareCellAppearance(isScrollable, rowViewport, columnViewport, rowSegment, band, span, sheet, spread, hasFocus, rowOffset, columnOffset, rowBands, visualStyles, columns, spanVisible, activeColumn, activeRow, appearance, out GrapeCity.Spreadsheet.CfExecutedResult cfResult, paintOverflow, rowIndex, columnIndex, ref adjustedX, ref adjustedWidth, ref value, out int modelRow, out int modelColumn, ref valueFlag, ref rendererSettings, ref border, isPrinting, isExporting);
                    bool enhancedBorders = spreadControl.UsesEnhancedBorderCollapse();
                    // Applies to a span whose p_e is 2 under enhanced border collapse, when the
                    // painted cell's column differs from this band's column. If the band's own
                    // conditional-format fill differs from the computed one, it replaces that fill
                    // and the back color, so the band shows the fill of its own column. An empty
                    // result falls back to the skin color unless the sheet has a background image.
                    if ((span != null && span.p_e == 2) && enhancedBorders && column != columnIndex)
                    {
                        sheet.GetCfExecutedResult(row, column, out GrapeCity.Spreadsheet.CfExecutedResult columnResult);
                        GrapeCity.Spreadsheet.Fill fill = cfResult.Format.Fill;
                        if (!fill.Equals(columnResult.Format.Fill))
                        {
                            cfResult.Format.GradientFillEffect = columnResult.Format.GradientFillEffect;
                            cfResult.Format.Fill = columnResult.Format.Fill;

                            appearance.BackColor = StyleBridge.GetBackColor(ref columnResult.Format, spreadControl.Workbook, true);
                            Color fillColor = appearance.BackColor;
                            if (fillColor.IsEmpty && sheet.BackgroundImage == null)
                                appearance.BackColor = Owner.ActiveSkin.GetBackColor();
                        }
                    }
                    // The renderer named by the format takes precedence, and the skin renderer is
                    // the fallback when the format names none.
                    IRenderer renderer = StyleBridge.GetRenderer(ref cfResult.Format);
                    if (renderer == null)
                        renderer = Owner.ActiveSkin.Renderer;

                    bool isUniversal = renderer is UniversalCellType;
                    // The adjusted horizontal extent is kept for every renderer except a
                    // UniversalCellType under enhanced border collapse, which keeps the unadjusted
                    // cellX and cellWidth.
                    if (!isUniversal || borderCollapseMode != BorderCollapse.Enhanced)
                    {
                        cellX = adjustedX; cellWidth = adjustedWidth;
                    }
                    // Applies when printing to PDF with styles on and a UniversalCellType. A value
                    // that resolves to an image is drawn by imageCellType. Any other value is
                    // drawn by the rotation-aware general cell type as already formatted text, in
                    // window text color when no fore color is set. DefaultCellType is created on
                    // first use and kept.
                    if (useStyles && isPrinting && appearance.skipSerialize && isUniversal)
                    {
                        image = value != null ? ResolveImage(ref imageCellType, ref value, out disposeImage) : null;
                        if (image != null)
                        {
                            renderer = imageCellType;
                        }
                        else
                        {
                            if (DefaultCellType == null)
                                DefaultCellType = new GeneralCellType();
                            renderer = ApplyTextRotation(DefaultCellType, ref cfResult.Format);

                            Color foreColor = appearance.ForeColor;
                            if (foreColor.IsEmpty)
                                appearance.ForeColor = SystemColors.WindowText;

                            appearance.HorizontalAlignment = ResolveHorizontalAlignment(appearance, value, ref cfResult.Format);
                            value = FormatCellValue(value, ref cfResult.Format, sheet.Worksheet);
                        }
                    }

                    // An empty back color takes the skin's color, but it stays empty when the
                    // sheet has a background image.
                    Color cellBackColor = appearance.BackColor;
                    if (cellBackColor.IsEmpty && sheet.BackgroundImage == null)
                        appearance.BackColor = Owner.ActiveSkin.GetBackColor();

                    bool nextSupportsRotation = true;
                    // With exactly two span entries, the first one checks whether the second
                    // entry's renderer supports text orientation. That answer picks the
                    // direct-paint condition and the horizontal grid line below. This renderer's
                    // parse format is read before the lookup and written back after it, so the
                    // value it holds for (modelRow, modelColumn) is the one it had before.
                    if (cellSpans.Count == 2 && spanIndex == 0)
                    {
                        string parseFormat = string.Empty;
                        System.IFormatProvider formatProvider = null;
                        if (renderer is IParseFormatSupport)
                        {
                            ((IParseFormatSupport)renderer).GetParseFormat(modelRow, modelColumn, ref parseFormat, ref formatProvider);
                        }

                        CellSpan nextSpan = cellSpans[1];
                        // A missing renderer for the cell given by the second entry's p_c and p_d
                        // falls back to the skin renderer.
                        IRenderer nextRenderer = sheet.GetRenderer(nextSpan.p_c, nextSpan.p_d);
                        if (nextRenderer == null)
                        {
                            nextRenderer = Owner.ActiveSkin.Renderer;
                        }

                        nextSupportsRotation = (nextRenderer is ITextOrientationSupport2);
                        if (renderer is IParseFormatSupport)
                        {
                            ((IParseFormatSupport)renderer).SetParseFormat(modelRow, modelColumn, parseFormat, formatProvider);
                        }
                    }

                    bool clippedToViewport = false;
                    // While animating a scrollable pane, a cell not wholly inside the viewport is
                    // flagged clippedToViewport for PaintCell3 and CreateCellRenderState. For a
                    // cell at x 100 and 80 wide, with a viewport from x 0 and 150 wide, the
                    // intersection is 50 wide, so the flag is set. Cells inside rotated text are
                    // not flagged.
                    if (IsAnimating && isScrollable && !insideRotatedText)
                    {
                        Rectangle cellRect = new Rectangle(cellX, cellY, cellWidth, cellHeight);
                        Rectangle visibleRect = new Rectangle(cellX, cellY, cellWidth, cellHeight);

                        visibleRect.Intersect(viewportRect);
                        if (visibleRect != cellRect)
                        {
                            clippedToViewport = true;
                        }
                    }

                    // A renderer that cannot orient text is always painted directly, whatever the
                    // run checks decided; its band may still stay listed for the later passes.
                    if (!(renderer is ITextOrientationSupport2))
                    {
                        paintDirect = outsideRun = true;
                    }

                    bool useEnhancedBorders = spreadControl.UsesEnhancedBorderCollapse();

                    Rectangle spanRect = Rectangle.Empty;
                    bool shouldPaint;

                    // Direct path: the cell is drawn now, clipped to its span when it has a
                    // visible one.
                    if (paintDirect && outsideRun)
                    {
                        GraphicsState savedState = null;
                        bool startEdge = true;
                        bool endEdge = true;
                        if (span != null && spanVisible)
                        {
                            savedState = graphics.Save();
                            // spanRect grows the band by the left, right and top paddings but not
                            // at the bottom. Start 100, Size 60, Origin 40 and a row height of 20,
                            // with paddings 2, 3 and 1, give (98, 39, 65, 21).
                            spanRect = new Rectangle(band.Start - padLeft, rowSegment.Origin - padTop, band.Size + padLeft + padRight, rowSegment.Size + padTop);

                            bool clipToSelection = true;
                            // Clipping to the span is the default. When the pane scrolls or styles
                            // are on, it clips only if a selection back color (or, failing that, a
                            // fore color) is set and the span is selected.
                            if (isScrollable || (spreadControl.LegacyBehaviors & LegacyBehaviors.Style) == 0)
                            {
                                Color selectionColor = sheet.SelectionBackColor;
                                if (selectionColor.IsEmpty)
                                    selectionColor = sheet.SelectionForeColor;
                                clipToSelection = !selectionColor.IsEmpty && IsSpanSelected(sheet.SelectionModel, span);
                            }
                            if (clipToSelection)
                            {
                                if (enhancedBorders)
                                {
                                    // Under enhanced borders the clip also takes in a one-pixel
                                    // strip above the band and one beside it: on the left for
                                    // left-to-right, on the right for right-to-left. Lines drawn
                                    // on those edges are therefore not cut off.
                                    Rectangle borderRect = rightToLeft
                                        ? new Rectangle(band.Start, rowSegment.Origin - 1, band.Size + 1, rowSegment.Size + 1)
                                        : new Rectangle(band.Start - 1, rowSegment.Origin - 1, band.Size + 1, rowSegment.Size + 1);
                                    graphics.SetClip(Rectangle.Union(spanRect, borderRect), CombineMode.Intersect);
                                }
                                else
                                {
                                    graphics.SetClip(spanRect, CombineMode.Intersect);
                                }
                            }
                            else
                            {
                                // Without span clipping, the edge flags decide how the span is
                                // drawn. lastIndex and firstBand default to this pane's last
                                // column and first band. When printing, lastIndex comes from
                                // FindPrintRowBreak, and a page that does not begin and end with
                                // this pane's columns is clipped to GetClippedCellBounds, which
                                // also replaces firstBand.
                                int lastIndex = columns[endIndex - 1].Index;
                                AxisBand firstBand = columns[0];
                                if (isPrinting)
                                {
                                    CellLayout printLayout = sheet.PrintInfo._dc[sheet.PrintInfo.at];
                                    int printStart = printLayout.ColumnIndex;
                                    lastIndex = FindPrintRowBreak(context, band).Index;
                                    if (printStart != columns[0].Index || lastIndex != columns[endIndex - 1].Index)
                                    {
                                        Rectangle printClip = GetClippedCellBounds(context, span, rowSegment, band, out SheetSegment clippedRow, out firstBand, out SheetSegment clippedRowEnd, out AxisBand clippedBandEnd);
                                        graphics.SetClip(printClip);
                                    }
                                }
                                // GetEdgeFlags receives the outer row segments and bands and
                                // yields startEdge and endEdge. Both are passed to PaintCell3, and
                                // endEdge also feeds the paint condition below.
                                GetEdgeFlags(rowSegment, band, span, rowSegments[0], rowSegments[rowSegments.Count - 1], firstBand, columns[columns.Count - 1], lastIndex, out startEdge, out endEdge);
                                // A span not at its start edge, or one whose p_e is 2, is inflated
                                // by one pixel on each side when printing. It is also clipped to
                                // spanRect when enhanced borders are off and p_e is 2.
                                if (!startEdge || span.p_e == 2)
                                {
                                    if (isPrinting)
                                        spanRect.Inflate(1, 1);

                                    if (!useEnhancedBorders && span.p_e == 2)
                                        graphics.SetClip(spanRect, CombineMode.Intersect);
                                }
                            }
                        }

                        // A cell is drawn directly when any of these holds: it uses a
                        // UniversalCellType; it has a single entry; it is the first of two entries
                        // and either renderer lacks orientation support; or it is an
                        // orientation-aware entry at its end edge after an earlier one was
                        // painted. Only the first qualifying entry paints unless enhanced borders
                        // are on. The horizontal grid line is suppressed when the second of two
                        // entries supports orientation and this span's p_e is not 2.
                        if (renderer is UniversalCellType || cellSpans.Count == 1 || (spanIndex == 0 && (!(renderer is ITextOrientationSupport2) || !nextSupportsRotation)) || (endEdge && painted && renderer is ITextOrientationSupport2))
                        {
                            if (!painted || useEnhancedBorders)
                            {
                                painted = true;
                                PaintCell3(isScrollable, context, rowViewport, columnViewport, layout, rowSegment, band, span, sheet, rightToLeft, spread, hasFocus, isEnabled, rowOffset, columnOffset, rowBands, groupIndent, visualStyles, zoom, columns, spanVisible, activeColumn, activeRow, appearance, ref cfResult, focusTop, focusBottom, focusLeft, focusRight, paintOverflow, rowIndex, columnIndex, cellX, cellY, cellWidth, cellHeight, verticalGridLine, cellSpans.Count == 2 && nextSupportsRotation && (span == null || span.p_e != 2) ? new GridLine(GridLineType.None) : horizontalGridLine, operationMode, drawSelection, selectionModel, selectionStyle, clipLeft, clipTop, clipRight, clipBottom, gridWidth, gridHeight, gridInset, value, modelRow, modelColumn, valueFlag, rendererSettings, border, showNoteIndicators, showErrorIndicators, isPrinting, isPrintPreview, isExporting, spanBitmaps, clippedToViewport, viewportRect, startEdge, endEdge, spanRect);
                            }
                        }
                        else if (renderer is ITextOrientationSupport2)
                        {
                            // For an orientation-aware renderer not drawn above, the first entry
                            // only builds firstState, which is kept but not stored. A later entry,
                            // if nothing was painted yet, builds a state linked to firstState as
                            // its parent, stores it under the column and defers the band.
                            // Hashtable.Add throws if the column already has a state.
                            if (spanIndex == 0)
                            {
                                firstState = CreateCellRenderState(context, true, isScrollable, graphics, rowViewport, columnViewport, layout, rowSegment, band, span, sheet, rightToLeft, spread, hasFocus, rowOffset, columnOffset, rowBands, groupIndent, visualStyles, zoom, columns, spanVisible, activeColumn, activeRow, appearance, ref cfResult, paintOverflow, rowIndex, columnIndex, ref cellX, ref cellY, ref cellWidth, ref cellHeight, operationMode, selectionModel, clipLeft, clipTop, clipRight, clipBottom, gridWidth, gridHeight, gridInset, border, isPrinting, isPrintPreview, isTrailingEdge, isLeadingEdge, padLeft, padRight, padTop, isRunEnd, value, modelRow, modelColumn, valueFlag, rendererSettings, isSpanOverflow, spanStartsHere, spanEndsHere, out shouldPaint, clippedToViewport);
                            }
                            else if (!painted)
                            {
                                CellPaintState overflowState = CreateCellRenderState(context, false, isScrollable, graphics, rowViewport, columnViewport, layout, rowSegment, band, span, sheet, rightToLeft, spread, hasFocus, rowOffset, columnOffset, rowBands, groupIndent, visualStyles, zoom, columns, spanVisible, activeColumn, activeRow, appearance, ref cfResult, paintOverflow, rowIndex, columnIndex, ref cellX, ref cellY, ref cellWidth, ref cellHeight, operationMode, selectionModel, clipLeft, clipTop, clipRight, clipBottom, gridWidth, gridHeight, gridInset, border, isPrinting, isPrintPreview, isTrailingEdge, isLeadingEdge, padLeft, padRight, padTop, isRunEnd, value, modelRow, modelColumn, valueFlag, rendererSettings, isSpanOverflow, spanStartsHere, spanEndsHere, out shouldPaint, clippedToViewport);
                                overflowState.parentState = firstState;
                                states.Add(column, overflowState);
                                deferredColumns.Add(index);

                                // The background is painted now only when the state asks for
                                // painting and the cell was marked for direct drawing; the rest
                                // waits for the deferred pass.
                                if (shouldPaint && paintDirect)
                                {
                                    // States marked isDirtyPaint are confined to the animation
                                    // viewport, while others use their full outer rectangle. The
                                    // same choice recurs in the later passes.
                                    Rectangle backRect = overflowState.isDirtyPaint ? Rectangle.Intersect(overflowState.outerRect, viewportRect) : overflowState.outerRect;
                                    PaintCellBackground(context, value, renderer, StyleBridge.IsLocked(ref cfResult.Format, useStyles), isEnabled, valueFlag, selectionStyle, appearance, spread, drawSelection, zoom, 0, 0, 0, 0, backRect, null, ref cfResult);
                                }
                            }
                        }

                        // savedState is set only when a span was visible, so this restore undoes
                        // exactly the span clip set above.
                        if (span != null && savedState != null)
                            graphics.Restore(savedState);
                    }
                    else
                    {
                        // Run and deferred cells get a state stored under the column, and the
                        // indexer overwrites any earlier state for that column. A cell still
                        // marked paintDirect here gets its background now. Such a cell lies inside
                        // a rotated run, starts no segment, has no visible span and matches no
                        // column run.
                        CellPaintState runState = CreateCellRenderState(context, false, isScrollable, graphics, rowViewport, columnViewport, layout, rowSegment, band, span, sheet, rightToLeft, spread, hasFocus, rowOffset, columnOffset, rowBands, groupIndent, visualStyles, zoom, columns, spanVisible, activeColumn, activeRow, appearance, ref cfResult, paintOverflow, rowIndex, columnIndex, ref cellX, ref cellY, ref cellWidth, ref cellHeight, operationMode, selectionModel, clipLeft, clipTop, clipRight, clipBottom, gridWidth, gridHeight, gridInset, border, isPrinting, isPrintPreview, isTrailingEdge, isLeadingEdge, padLeft, padRight, padTop, isRunEnd, value, modelRow, modelColumn, valueFlag, rendererSettings, isSpanOverflow, spanStartsHere, spanEndsHere, out shouldPaint, clippedToViewport);
                        states[column] = runState;
                        if (shouldPaint)
                        {
                            if (paintDirect)
                            {
                                Rectangle backRect = runState.isDirtyPaint ? Rectangle.Intersect(runState.outerRect, viewportRect) : runState.outerRect;
                                PaintCellBackground(context, value, renderer, StyleBridge.IsLocked(ref cfResult.Format, useStyles), isEnabled, valueFlag, selectionStyle, appearance, spread, drawSelection, zoom, 0, 0, 0, 0, backRect, null, ref cfResult);
                            }
                        }
                    }
                }
                // The image resolved for the PDF fallback is released only after every span entry
                // of the band is done.
                if (disposeImage)
                    image.Dispose();
            }
            // The first call that paints a band turns on scroll tracking. From then on,
            // firstPaintedIndex and lastPaintedIndex bound the visible columns for this call and
            // for later ones.
            if (isScrollable && !scrollStarted && firstPaintedIndex > -1)
                scrollStarted = true;

            // firstVisible and lastVisible are model column indices, not band positions. The run
            // passes compare run columns with them to tell cells handled in the band loop apart
            // from cells left or right of the view.
            int firstVisible = columns[scrollStarted && firstPaintedIndex > -1 ? firstPaintedIndex : startIndex].Index;
            int lastVisible = columns[scrollStarted && firstPaintedIndex > -1 ? lastPaintedIndex : (endIndex - 1)].Index;
            // Column runs, background pass. Each run's leading and trailing amounts come from
            // Padding and Shift, swapped for right-to-left, and are passed to PaintCellBackground.
            if (hasColumnRuns)
            {
                ColumnRun run = null;
                foreach (OrderedEntry<ColumnRun> runEntry in columnRuns)
                {
                    int runRow = row;
                    run = runEntry.Value;
                    int runColumn = run.Index;
                    int runColumnIndex = runColumn;
                    // ResolveColumnSpan supplies the band that this run's geometry is read from,
                    // whether or not the run's column is in view.
                    band = ResolveColumnSpan(runEntry, columns, sheet, zoom, firstVisible, lastVisible, runColumn, rightToLeft);
                    int runStart = rightToLeft ? run.Shift : run.Padding;
                    int runEnd = rightToLeft ? run.Padding : run.Shift;
                    CellPaintState state = (CellPaintState)states[runColumn];

                    // For a state from the band loop that is marked isOverflowing, the border's y
                    // and height are refreshed from ReadCellBounds, and outerRect from
                    // ComputeClippedBounds, before the background is drawn. The run's offsets are
                    // stored in paddingBottom and cellSpanRows, which the border passes read as
                    // leading and trailing.
                    if (state != null)
                    {
                        if (state.isOverflowing)
                        {
                            int stateRow = runRow;
                            int stateColumn = runColumnIndex;
                            ReadCellBounds(ref stateRow, ref stateColumn, ref cellX, ref cellY, ref cellWidth, ref cellHeight, band, rowSegment);
                            state.rowHeight = cellY;
                            state.scrollOffsetX = cellHeight;
                            ComputeClippedBounds(ref cellX, ref cellY, ref cellWidth, ref cellHeight, band, rowSegment, state.imageIndex, state.imageOffset, clipLeft, clipTop, gridWidth, gridHeight);
                            state.outerRect = new Rectangle(cellX, cellY, cellWidth, cellHeight);
                        }
                        state.paddingBottom = rightToLeft ? run.LeadingDirection : run.Direction;
                        state.cellSpanRows = rightToLeft ? run.Direction : run.LeadingDirection;
                        Rectangle backRect = state.isDirtyPaint ? Rectangle.Intersect(state.outerRect, viewportRect) : state.outerRect;
                        PaintCellBackground(context, state.tag, state.renderer, state.isTemplate, isEnabled, state.isDirty, selectionStyle, state.appearance, spread, drawSelection, zoom, runStart, runEnd, runStart, runEnd, backRect, null, ref state.cfResult);
                    }
                    else if (runColumn < firstVisible || runColumn > lastVisible)
                    {
                        // A run column outside the visible range was never reached by the band
                        // loop, so its state is built here from scratch with the steps the band
                        // loop uses. A column inside the range that has no state is left alone.
                        bool runVisible = true;
                        int runPadLeft = 0, runPadRight = 0, runPadTop = 0;
                        span = spans.FindFirstSpan(rowSegment.Index, band.Index);
                        m_abe(hasRotatedRuns, ref span, rotatedRuns, row);

                        ApplyEditingCellMask(isScrollable, rowSegment, band, span, ref runVisible);

                        SetCellOffsets(graphics, band, rowSegment, span, runVisible, gridWidth, gridHeight, gridInset, ref runRow, ref runColumnIndex, ref cellX, ref cellY, ref cellWidth, ref cellHeight, ref runPadLeft, ref runPadRight, ref runPadTop);

                        // The inner rectangle starts equal to the cell, and
                        // InitializeCellAppearance adjusts it through ref along with focus, text
                        // and image values. runTextWidth and runTextHeight start from runRow and
                        // runColumnIndex.
                        int innerX = cellX, innerY = cellY, innerWidth = cellWidth, innerHeight = cellHeight;
                        object runValue = null;
                        bool runFocusRect = false;
                        bool runDirty = false;
                        IBorder runBorder = null;
                        bool runRightToLeft = true;
                        int runTextWidth = runRow, runTextHeight = runColumnIndex;
                        string runCaption = null;
                        Rectangle runBounds = Rectangle.Empty;
                        ExtraRendererSettings runSettings = null;
                        int runImageIndex = 0, runImageOffset = 0, runTabIndex = 0, runPrintOrder = 0;
                        bool runCurrentCell = true;

                        var runAppearance = new Appearance();
                        runAppearance.IsGrayscale = grayscale;

                        if (isPrinting)
                        {
                            bool toPdf = sheet.PrintInfo.PrintToPdf;
                            runAppearance.skipSerialize = sheet.PrintInfo.PrintToPdf;
                            if (toPdf) runAppearance.renderQuality = sheet.PrintInfo.PdfQualityMode;
                        }
                        runAppearance.State = spanKind;
                        PrepareCellAppearance(isScrollable, rowViewport, columnViewport, rowSegment, band, span, sheet, spread, hasFocus, rowOffset, columnOffset, rowBands, visualStyles, columns, runVisible, activeColumn, activeRow, runAppearance, out GrapeCity.Spreadsheet.CfExecutedResult runResult, paintOverflow, runRow, runColumnIndex, ref cellX, ref cellWidth, ref runValue, out int runModelRow, out int runModelColumn, ref runDirty, ref runSettings, ref runBorder, isPrinting, isExporting);

                        InitializeCellAppearance(isScrollable, context, rowViewport, columnViewport, layout, rowSegment, band, span, sheet, rightToLeft, spread, hasFocus, rowOffset, columnOffset, rowBands, groupIndent, visualStyles, zoom, columns, runVisible, activeColumn, activeRow, runAppearance, ref runResult.Format, paintOverflow, runRow, runColumnIndex, ref cellX, ref cellY, ref cellWidth, ref cellHeight, operationMode, selectionModel, clipLeft, clipTop, clipRight, clipBottom, gridWidth, gridHeight, gridInset, ref innerX, ref innerY, ref innerWidth, ref innerHeight, ref runFocusRect, runBorder, ref runRightToLeft, ref runTextWidth, ref runTextHeight, ref runCaption, ref runBounds, ref runImageIndex, ref runImageOffset, ref runTabIndex, ref runPrintOrder, ref runCurrentCell, isPrinting, isPrintPreview);

                        // stateX and stateWidth keep the horizontal extent from before
                        // ReadCellBounds, and sortOrder and lineHeight keep the vertical one.
                        int stateX = cellX, stateWidth = cellWidth;
                        // The later passes read these fields as follows. columnWidth, rowHeight,
                        // zoomFactor and scrollOffsetX hold the x, y, width and height handed to
                        // PaintBorder. verticalAlignment, indentLevel, rowIndex and columnIndex
                        // form the cell rectangle used for grid, notes and focus. scrollOffsetY,
                        // clipOffset, marginLeft and marginTop form the inner rectangle.
                        // cellSpanColumns and textAlignment hold the row and column, and
                        // drawOffsetX and drawOffsetY hold the model row and column.
                        state = new CellPaintState();
                        state.sortOrder = cellY;
                        state.lineHeight = cellHeight;
                        if (span != null && runVisible)
                        {
                            int boundsRow = runRow, boundsColumn = runColumnIndex;
                            ReadCellBounds(ref boundsRow, ref boundsColumn, ref cellX, ref cellY, ref cellWidth, ref cellHeight, band, rowSegment);
                        }

                        // Paddings are stored crosswise: paddingTop receives the right padding and
                        // paddingRight the top padding. The deferred pass builds its clip reading
                        // them the same way: x from paddingLeft, y from paddingRight and the extra
                        // width from paddingTop.
                        state.paddingLeft = runPadLeft;
                        state.paddingTop = runPadRight;
                        state.paddingRight = runPadTop;
                        state.paddingBottom = rightToLeft ? run.LeadingDirection : run.Direction;
                        state.cellSpanRows = rightToLeft ? run.Direction : run.LeadingDirection;
                        state.cellSpanColumns = runRow;
                        state.textAlignment = runColumnIndex;
                        state.columnWidth = stateX;
                        state.verticalAlignment = cellX;
                        state.rowHeight = state.indentLevel = cellY;
                        state.zoomFactor = stateWidth;
                        state.rowIndex = cellWidth;
                        state.scrollOffsetX = state.columnIndex = cellHeight;
                        state.scrollOffsetY = innerX;
                        state.clipOffset = innerY;
                        state.marginLeft = innerWidth;
                        state.marginTop = innerHeight;
                        state.tag = runValue;
                        state.drawOffsetX = runModelRow;
                        state.drawOffsetY = runModelColumn;
                        state.hasFocusRect = runFocusRect;
                        state.isDirty = runDirty;
                        state.border = runBorder;
                        state.isRightToLeft = runRightToLeft;
                        state.textWidth = runTextWidth;
                        state.textHeight = runTextHeight;
                        state.caption = runCaption;
                        state.bounds = runBounds;
                        state.rendererSettings = runSettings;
                        state.imageIndex = runImageIndex;
                        state.imageOffset = runImageOffset;
                        state.tabIndex = runTabIndex;
                        state.printOrder = runPrintOrder;
                        state.isCurrentCell = runCurrentCell;
                        state.clipRect = new Rectangle(cellX, cellY, cellWidth, cellHeight);
                        state.innerRect = new Rectangle(innerX, innerY, innerWidth, innerHeight);

                        IRenderer runRenderer = StyleBridge.GetRendererOrDefault(ref runResult.Format, spreadControl.LegacyBehaviors, spreadControl.ActiveSkin.Renderer, DefaultCellType, isPrinting, false);
                        state.renderer = runRenderer;
                        state.cfResult = runResult;
                        state.isTemplate = StyleBridge.IsLocked(ref runResult.Format, useStyles);
                        state.cellType = StyleBridge.GetCellType(ref runResult.Format);
                        state.backColor = StyleBridge.GetExtendBackColor(ref runResult.Format);
                        state.noteIndicatorPosition = StyleBridge.GetNotePosition(ref runResult.Format);
                        state.size = StyleBridge.GetExtendSize(ref runResult.Format);
                        state.appearance = runAppearance;
                        // isOverflowing and isMultiLine mark a visible span. isSelectable is set
                        // when the span's p_f is this row, and isLocked when p_f + p_j - 1 is;
                        // PaintBorder later receives !isMultiLine || isSelectable and !isMultiLine
                        // || isLocked. A state with isMultiLine set is skipped by the format,
                        // sparkline and content passes for rotated columns.
                        state.isOverflowing = state.isMultiLine = span != null && runVisible;
                        state.isSelectable = state.isMultiLine ? span.p_f == row : false;
                        state.isLocked = state.isMultiLine ? (span.p_f + span.p_j - 1) == row : false;

                        // The parse format is captured now and written back to the renderer right
                        // before its content is painted, so content painting uses the format read
                        // for this cell.
                        if (state.renderer is IParseFormatSupport)
                        {
                            string parseFormat = string.Empty;
                            System.IFormatProvider formatProvider = null;
                            ((IParseFormatSupport)state.renderer).GetParseFormat(runModelRow, runModelColumn, ref parseFormat, ref formatProvider);
                            state.text = parseFormat; state.formatProvider = formatProvider;
                        }

                        states.Add(runColumn, state);

                        // outerRect, used for backgrounds, is the cell rectangle unless a visible
                        // span gives a clipped one from ComputeClippedBounds.
                        Rectangle outerRect = state.clipRect;
                        if (span != null && runVisible)
                        {
                            ComputeClippedBounds(ref cellX, ref cellY, ref cellWidth, ref cellHeight, band, rowSegment, state.imageIndex, state.imageOffset, clipLeft, clipTop, gridWidth, gridHeight);
                            outerRect = new Rectangle(cellX, cellY, cellWidth, cellHeight);
                        }
                        state.outerRect = outerRect;

                        Rectangle backRect = new Rectangle(outerRect.X, outerRect.Y, outerRect.Width, outerRect.Height);
                        // Off-screen run cells always paint their background with the run offsets
                        // and without the viewport intersection.
                        PaintCellBackground(context, runValue, state.renderer, state.isTemplate, isEnabled, runDirty, selectionStyle, runAppearance, spread, drawSelection, zoom, runStart, runEnd, runStart, runEnd, backRect, null, ref runResult);
                    }
                }
            }
            // Rotated runs, background pass. The loop pairs each position with the next one in
            // Starts, Ends and Offsets, so positions run from 0 to Count - 2.
            if (hasRotatedRuns)
            {
                foreach (OrderedEntry<RotatedRun> runEntry in rotatedRuns)
                {
                    rotatedRun = runEntry.Value;

                    for (int runCount = rotatedRun.Count, position = 0; position < runCount - 1; position++)
                    {
                        int runRow = row;
                        int start = rotatedRun.Starts[position];
                        int nextStart = rotatedRun.Starts[position + 1];
                        int end = rotatedRun.Ends[position];
                        int nextEnd = rotatedRun.Ends[position + 1];

                        // A segment is used when its start or the next start is in view; or when
                        // it starts left of the view but Ends[position] or Ends[position + 1]
                        // reaches firstVisible; or when it starts right of the view but one of
                        // them reaches back to lastVisible. With firstVisible 10 and lastVisible
                        // 20, a segment starting at 7 and ending at 12 qualifies through the third
                        // test.
                        if ((firstVisible <= start && start <= lastVisible) ||
                            (firstVisible <= nextStart && nextStart <= lastVisible) ||
                            (start < firstVisible && (end >= firstVisible || nextEnd >= firstVisible)) ||
                            (start > lastVisible && (end <= lastVisible || nextEnd <= lastVisible)))
                        {
                            // ResolveCellSpan sets key, starting from firstVisible, to the column
                            // whose state carries this segment, and returns the band used for
                            // geometry. leading and trailing come from Offsets at the segment's
                            // two positions, swapped for right-to-left.
                            int key = firstVisible;
                            band = ResolveCellSpan(rotatedRun, position, columns, end, nextEnd, start, sheet, zoom, firstVisible, lastVisible, ref key, rightToLeft);
                            int keyColumn = key;
                            int leading = rightToLeft ? rotatedRun.Offsets[position + 1] : rotatedRun.Offsets[position];
                            int trailing = rightToLeft ? rotatedRun.Offsets[position] : rotatedRun.Offsets[position + 1];
                            CellPaintState state = (CellPaintState)states[key];
                            if (state != null)
                            {
                                Rectangle backRect = state.isDirtyPaint
                                    ? Rectangle.Intersect(state.outerRect, viewportRect)
                                    : state.outerRect;
                                PaintCellBackground(context, state.tag, state.renderer, state.isTemplate, isEnabled, state.isDirty, selectionStyle, state.appearance, spread, drawSelection, zoom, leading, trailing, 0, 0, backRect, null, ref state.cfResult);
                            }
                            else if (key < firstVisible || key > lastVisible)
                            {
                                // A key outside the visible range gets a new state built as for
                                // column runs but with no span. So there is no ReadCellBounds
                                // step, isMultiLine is not assigned, and outerRect equals the cell
                                // rectangle.
                                bool runVisible = true;
                                int runPadLeft = 0, runPadRight = 0, runPadTop = 0;

                                ApplyEditingCellMask(isScrollable, rowSegment, band, null, ref runVisible);

                                SetCellOffsets(graphics, band, rowSegment, null, runVisible, gridWidth, gridHeight, gridInset, ref runRow, ref keyColumn, ref cellX, ref cellY, ref cellWidth, ref cellHeight, ref runPadLeft, ref runPadRight, ref runPadTop);

                                int innerX = cellX, innerY = cellY, innerWidth = cellWidth, innerHeight = cellHeight;
                                object runValue = null;
                                bool runFocusRect = false;
                                bool runDirty = false;
                                IBorder runBorder = null;
                                bool runRightToLeft = true;
                                int runTextWidth = runRow, runTextHeight = keyColumn;
                                string runCaption = null;
                                Rectangle runBounds = Rectangle.Empty;
                                ExtraRendererSettings runSettings = null;
                                int runImageIndex = 0, runImageOffset = 0, runTabIndex = 0, runPrintOrder = 0;
                                bool runCurrentCell = true;

                                var runAppearance = new Appearance();
                                runAppearance.IsGrayscale = grayscale;
                                if (isPrinting)
                                {
                                    bool toPdf = sheet.PrintInfo.PrintToPdf;
                                    runAppearance.skipSerialize = sheet.PrintInfo.PrintToPdf;
                                    if (toPdf) runAppearance.renderQuality = sheet.PrintInfo.PdfQualityMode;
                                }

                                runAppearance.State = spanKind;
                                PrepareCellAppearance(isScrollable, rowViewport, columnViewport, rowSegment, band, null, sheet, spread, hasFocus, rowOffset, columnOffset, rowBands, visualStyles, columns, runVisible, activeColumn, activeRow, runAppearance, out GrapeCity.Spreadsheet.CfExecutedResult runResult, paintOverflow, runRow, keyColumn, ref cellX, ref cellWidth, ref runValue, out int runModelRow, out int runModelColumn, ref runDirty, ref runSettings, ref runBorder, isPrinting, isExporting);

                                InitializeCellAppearance(isScrollable, context, rowViewport, columnViewport, layout, rowSegment, band, null, sheet, rightToLeft, spread, hasFocus, rowOffset, columnOffset, rowBands, groupIndent, visualStyles, zoom, columns, runVisible, activeColumn, activeRow, runAppearance, ref runResult.Format, paintOverflow, runRow, keyColumn, ref cellX, ref cellY, ref cellWidth, ref cellHeight, operationMode, selectionModel, clipLeft, clipTop, clipRight, clipBottom, gridWidth, gridHeight, gridInset, ref innerX, ref innerY, ref innerWidth, ref innerHeight, ref runFocusRect, runBorder, ref runRightToLeft, ref runTextWidth, ref runTextHeight, ref runCaption, ref runBounds, ref runImageIndex, ref runImageOffset, ref runTabIndex, ref runPrintOrder, ref runCurrentCell, isPrinting, isPrintPreview);

                                state = new CellPaintState();
                                state.paddingLeft = runPadLeft;
                                state.paddingTop = runPadRight;
                                state.paddingRight = runPadTop;
                                state.cellSpanColumns = runRow;
                                state.textAlignment = keyColumn;
                                // Without a span, the border, cell and saved rectangles all take
                                // the same values from SetCellOffsets and
                                // InitializeCellAppearance.
                                state.columnWidth = state.verticalAlignment = cellX;
                                state.sortOrder = state.rowHeight = state.indentLevel = cellY;
                                state.zoomFactor = state.rowIndex = cellWidth;
                                state.lineHeight = state.scrollOffsetX = state.columnIndex = cellHeight;
                                state.scrollOffsetY = innerX;
                                state.clipOffset = innerY;
                                state.marginLeft = innerWidth;
                                state.marginTop = innerHeight;
                                state.tag = runValue;
                                state.drawOffsetX = runModelRow;
                                state.drawOffsetY = runModelColumn;
                                state.hasFocusRect = runFocusRect;
                                state.isDirty = runDirty;
                                state.border = runBorder;
                                state.isRightToLeft = runRightToLeft;
                                state.textWidth = runTextWidth;
                                state.textHeight = runTextHeight;
                                state.caption = runCaption;
                                state.bounds = runBounds;
                                state.rendererSettings = runSettings;
                                state.imageIndex = runImageIndex;
                                state.imageOffset = runImageOffset;
                                state.tabIndex = runTabIndex;
                                state.printOrder = runPrintOrder;
                                state.isCurrentCell = runCurrentCell;
                                state.clipRect = new Rectangle(cellX, cellY, cellWidth, cellHeight);
                                state.innerRect = new Rectangle(innerX, innerY, innerWidth, innerHeight);
                                state.outerRect = state.clipRect;
                                state.cfResult = runResult;
                                IRenderer runRenderer = StyleBridge.GetRendererOrDefault(ref runResult.Format, spreadControl.LegacyBehaviors, spreadControl.ActiveSkin.Renderer, DefaultCellType, isPrinting, false);
                                state.renderer = runRenderer;
                                state.isTemplate = StyleBridge.IsLocked(ref runResult.Format, useStyles);
                                state.cellType = StyleBridge.GetCellType(ref runResult.Format);
                                state.backColor = StyleBridge.GetExtendBackColor(ref runResult.Format);
                                state.noteIndicatorPosition = StyleBridge.GetNotePosition(ref runResult.Format);
                                state.size = StyleBridge.GetExtendSize(ref runResult.Format);
                                state.appearance = runAppearance;

                                if (state.renderer is IParseFormatSupport)
                                {
                                    string parseFormat = string.Empty;
                                    System.IFormatProvider formatProvider = null;
                                    ((IParseFormatSupport)state.renderer).GetParseFormat(runModelRow, runModelColumn, ref parseFormat, ref formatProvider);
                                    state.text = parseFormat; state.formatProvider = formatProvider;
                                }

                                states.Add(key, state);

                                Rectangle outerRect = state.outerRect;

                                Rectangle backRect = new Rectangle(outerRect.X, outerRect.Y, outerRect.Width, outerRect.Height);

                                PaintCellBackground(context, runValue, state.renderer, state.isTemplate, isEnabled, runDirty, selectionStyle, runAppearance, spread, drawSelection, zoom, leading, trailing, 0, 0, backRect, null, ref runResult);
                            }
                            // isActive marks the state found or created for each segment that
                            // touches the view.
                            if (state != null)
                                state.isActive = true;
                        }
                    }
                }
            }

            // Rotated columns, format pass: conditional formats and sparklines for states without
            // a visible span, drawn before any content. A segment column takes its offsets from
            // its run and any other column uses zero. The final argument tells the renderer
            // whether either offset is non-zero.
            int count = rotatedColumns.Count;
            for (int k = 0; k < count; k++)
            {
                band = columns[rotatedColumns[k]];

                CellPaintState state = (CellPaintState)states[band.Index];
                if (state != null && !state.isMultiLine)
                {
                    RectangleF formatRect = RectangleF.Empty;
                    int leading = 0, trailing = 0;

                    if (runIndices[k] > -1)
                    {
                        rotatedRun = rotatedRuns[runIndices[k]].Value;
                        leading = rightToLeft ? rotatedRun.Offsets[runPositions[k] + 1] : rotatedRun.Offsets[runPositions[k]];
                        trailing = rightToLeft ? rotatedRun.Offsets[runPositions[k]] : rotatedRun.Offsets[runPositions[k] + 1];
                    }

                    ITextOrientationSupport2 orientation = state.renderer as ITextOrientationSupport2;
                    if (orientation != null)
                    {
                        Rectangle formatBounds = state.isDirtyPaint ? Rectangle.Intersect(state.clipRect, viewportRect) : state.clipRect;
                        float scale = zoom;
                        // A UniversalCellType gets the zoom divided by OwnerScaleDimension, while
                        // other renderers get the zoom unchanged.
                        if (orientation is UniversalCellType)
                            scale = zoom / OwnerScaleDimension;

                        orientation.PaintEnhancedConditionalFormat(graphics, formatBounds, state.appearance, state.tag, state.hasFocusRect, state.isTemplate, scale, state.rendererSettings, ref formatRect, leading != 0 || trailing != 0);
                    }

                    // The sparkline width is themeState's p_p when themeState exists with p_e 0,
                    // and the band's size otherwise.
                    int sparklineWidth = state.themeState != null && state.themeState.p_e == 0 ? state.themeState.p_p : band.Size;

                    PaintSparkline(context, graphics, state.verticalAlignment, state.indentLevel, sparklineWidth, state.columnIndex, sheet, state.drawOffsetX, state.drawOffsetY, grayscale);
                }
            }
            // Content for rotated runs that begin left of the view. The scan stops at the first
            // run whose SortKey is at or beyond firstVisible, or at the first segment that starts
            // in view. runIndex is left at that run, and the content pass for runs right of the
            // view starts from there; if every run was consumed, that pass paints nothing.
            if (hasRotatedRuns)
            {
                runIndex = 0;
                for (; runIndex < rotatedRuns.Count; runIndex++)
                {
                    OrderedEntry<RotatedRun> runEntry = rotatedRuns[runIndex];
                    if (runEntry.SortKey >= firstVisible)
                        break;
                    if (runEntry.Extent >= firstVisible)
                    {
                        bool reachedVisible = false;
                        rotatedRun = runEntry.Value;
                        for (int runCount = rotatedRun.Count, position = 0; position < runCount - 1; position++)
                        {
                            int start = rotatedRun.Starts[position];
                            if (start < firstVisible)
                            {
                                int end = rotatedRun.Ends[position];
                                int nextEnd = rotatedRun.Ends[position + 1];
                                // A segment starting left of the view is painted when its end, the
                                // next end or the next start reaches firstVisible.
                                if (end >= firstVisible || nextEnd >= firstVisible || rotatedRun.Starts[position + 1] >= firstVisible)
                                {
                                    int key = firstVisible;
                                    band = ResolveCellSpan(rotatedRun, position, columns, end, nextEnd, start, sheet, zoom, firstVisible, lastVisible, ref key, rightToLeft);
                                    int leading = rightToLeft ? rotatedRun.Offsets[position + 1] : rotatedRun.Offsets[position];
                                    int trailing = rightToLeft ? rotatedRun.Offsets[position] : rotatedRun.Offsets[position + 1];
                                    CellPaintState state = (CellPaintState)states[key];
                                    if (state != null)
                                    {
                                        Rectangle contentRect = state.isDirtyPaint ? Rectangle.Intersect(state.innerRect, viewportRect) : state.innerRect;

                                        IRenderer renderer = state.renderer;
                                        if (renderer is IParseFormatSupport)
                                        {
                                            ((IParseFormatSupport)renderer).SetParseFormat(state.drawOffsetX, state.drawOffsetY, state.text, state.formatProvider);
                                        }

                                        PaintCellContent(context, renderer, isEnabled, selectionStyle, spread, drawSelection, leading, trailing, contentRect, rightToLeft, isPrinting, state);
                                    }
                                }
                            }
                            else
                            {
                                reachedVisible = true;
                                break;
                            }
                        }
                        if (reachedVisible)
                            break;
                    }
                }
            }
            // Rotated columns, content pass, run after every background and format above. Segment
            // columns get their run offsets; others get zero.
            for (int k = 0; k < count; k++)
            {
                band = columns[rotatedColumns[k]];

                CellPaintState state = (CellPaintState)states[band.Index];
                if (state != null && !state.isMultiLine)
                {
                    int leading = 0, trailing = 0;

                    if (runIndices[k] > -1)
                    {
                        rotatedRun = rotatedRuns[runIndices[k]].Value;
                        leading = rightToLeft ? rotatedRun.Offsets[runPositions[k] + 1] : rotatedRun.Offsets[runPositions[k]];
                        trailing = rightToLeft ? rotatedRun.Offsets[runPositions[k]] : rotatedRun.Offsets[runPositions[k] + 1];
                    }
                    Rectangle contentRect = state.isDirtyPaint ? Rectangle.Intersect(state.innerRect, viewportRect) : state.innerRect;
                    IRenderer renderer = state.renderer;
                    // A state without a renderer falls back to the skin renderer, and the parse
                    // format saved in the state is put back on the renderer before drawing.
                    if (renderer == null)
                        renderer = Owner.ActiveSkin.Renderer;

                    if (renderer is IParseFormatSupport)
                    {
                        ((IParseFormatSupport)renderer).SetParseFormat(state.drawOffsetX, state.drawOffsetY, state.text, state.formatProvider);
                    }

                    // This is the PDF print fallback, as in the band loop. A value that resolves
                    // to an image is released and its content skipped here. Other values are
                    // formatted to text, stored back into state.tag and drawn with the
                    // rotation-aware general cell type.
                    if (useStyles && isPrinting && state.appearance.skipSerialize && renderer is IUniversalCellType)
                    {
                        object cellValue = state.tag;
                        bool disposeResolved = false;
                        Image resolvedImage = cellValue != null ? ResolveImage(ref imageCellType, ref cellValue, out disposeResolved) : null;
                        if (resolvedImage != null)
                        {
                            if (disposeResolved)
                                resolvedImage.Dispose();
                            continue;
                        }

                        Appearance cellAppearance = state.appearance;
                        GrapeCity.Spreadsheet.StyleFormat format = state.cfResult.Format;
                        if (DefaultCellType == null)
                            DefaultCellType = new GeneralCellType();
                        renderer = ApplyTextRotation(DefaultCellType, ref format);

                        Color foreColor = cellAppearance.ForeColor;
                        if (foreColor.IsEmpty)
                            cellAppearance.ForeColor = SystemColors.WindowText;

                        cellAppearance.HorizontalAlignment = ResolveHorizontalAlignment(cellAppearance, cellValue, ref format);
                        cellValue = FormatCellValue(cellValue, ref format, sheet.Worksheet);
                        state.tag = cellValue;
                    }

                    PaintCellContent(context, renderer, isEnabled, selectionStyle, spread, drawSelection, leading, trailing, contentRect, rightToLeft, isPrinting, state);
                }
            }
            // Content for rotated runs that start at or before lastVisible and extend past it,
            // continuing from the run where the left-side content scan stopped. Only segments
            // starting right of the view whose end or next end reaches back to lastVisible are
            // drawn.
            if (hasRotatedRuns)
            {
                for (; runIndex < rotatedRuns.Count; runIndex++)
                {
                    OrderedEntry<RotatedRun> runEntry = rotatedRuns[runIndex];
                    if (runEntry.LastIndex > lastVisible && runEntry.FirstIndex <= lastVisible)
                    {
                        rotatedRun = runEntry.Value;

                        for (int runCount = rotatedRun.Count, position = 0; position < runCount - 1; position++)
                        {
                            int start = rotatedRun.Starts[position];
                            if (start > lastVisible)
                            {
                                int end = rotatedRun.Ends[position];
                                int nextEnd = rotatedRun.Ends[position + 1];
                                if (end <= lastVisible || nextEnd <= lastVisible)
                                {
                                    int key = firstVisible;
                                    band = ResolveCellSpan(rotatedRun, position, columns, end, nextEnd, start, sheet, zoom, firstVisible, lastVisible, ref key, rightToLeft);
                                    int leading = rightToLeft ? rotatedRun.Offsets[position + 1] : rotatedRun.Offsets[position];
                                    int trailing = rightToLeft ? rotatedRun.Offsets[position] : rotatedRun.Offsets[position + 1];
                                    CellPaintState state = (CellPaintState)states[key];
                                    if (state != null)
                                    {
                                        Rectangle contentRect = state.isDirtyPaint ? Rectangle.Intersect(state.innerRect, viewportRect) : state.innerRect;

                                        IRenderer renderer = state.renderer;
                                        if (renderer is IParseFormatSupport)
                                        {
                                            ((IParseFormatSupport)renderer).SetParseFormat(state.drawOffsetX, state.drawOffsetY, state.text, state.formatProvider);
                                        }

                                        PaintCellContent(context, renderer, isEnabled, selectionStyle, spread, drawSelection, leading, trailing, contentRect, rightToLeft, isPrinting, state);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // The first column run's border is drawn here, ahead of the visible borders, when its
            // column lies left of the view. Its flag argument is true, the same value the
            // rotated-column pass passes for columns not in a segment.
            if (hasColumnRuns)
            {
                ColumnRun firstRun = columnRuns[0].Value;
                int firstRunColumn = firstRun.Index;
                if (firstRunColumn < firstVisible)
                {
                    CellPaintState state = (CellPaintState)states[firstRunColumn];
                    if (state != null)
                    {
                        PaintBorder(graphics, state.columnWidth, state.rowHeight, state.zoomFactor, state.scrollOffsetX, state.border, gridWidth, 0, gridHeight, state.paddingBottom, state.cellSpanRows, rightToLeft, !state.isMultiLine || state.isSelectable, !state.isMultiLine || state.isLocked, state.ShowBorder, state.ShowText, true, state.sortOrder, state.lineHeight, grayscale);
                    }
                }
            }
            // Grid lines and borders for rotated runs left of the view, using the content pass's
            // stop rule. Here a segment qualifies only through Ends[position] or Ends[position +
            // 1] reaching firstVisible. runIndex is again left where the scan stopped, for the
            // right-hand border pass.
            if (hasRotatedRuns)
            {
                runIndex = 0;
                for (; runIndex < rotatedRuns.Count; runIndex++)
                {
                    OrderedEntry<RotatedRun> runEntry = rotatedRuns[runIndex];
                    if (runEntry.SortKey >= firstVisible)
                        break;
                    if (runEntry.Extent >= firstVisible)
                    {
                        bool reachedVisible = false;
                        rotatedRun = runEntry.Value;
                        for (int runCount = rotatedRun.Count, position = 0; position < runCount - 1; position++)
                        {
                            int start = rotatedRun.Starts[position];
                            if (start < firstVisible)
                            {
                                int end = rotatedRun.Ends[position];
                                int nextEnd = rotatedRun.Ends[position + 1];
                                if (end >= firstVisible || nextEnd >= firstVisible)
                                {
                                    int key = firstVisible;
                                    band = ResolveCellSpan(rotatedRun, position, columns, end, nextEnd, start, sheet, zoom, firstVisible, lastVisible, ref key, rightToLeft);
                                    int leading = rightToLeft ? rotatedRun.Offsets[position + 1] : rotatedRun.Offsets[position];
                                    int trailing = rightToLeft ? rotatedRun.Offsets[position] : rotatedRun.Offsets[position + 1];
                                    CellPaintState state = (CellPaintState)states[key];
                                    if (state != null)
                                    {
                                        // Grid lines for these segments draw only the vertical
                                        // line; the horizontal line is passed as
                                        // GridLineType.None.
                                        PaintGroupedCell(graphics, state.verticalAlignment, state.indentLevel, state.rowIndex, state.columnIndex, state.cellSpanColumns, state.textAlignment, groupIndent, false, sheet, verticalGridLine, new GridLine(GridLineType.None), state.appearance, rightToLeft, sheet.DataModel as IGroupSupport);

                                        // On lastColumn the outer offset is zeroed: trailing for
                                        // left-to-right, leading for right-to-left.
                                        if (key == lastColumn)
                                        {
                                            if (rightToLeft)
                                                leading = 0;
                                            else
                                                trailing = 0;
                                        }
                                        PaintBorder(graphics, state.columnWidth, state.rowHeight, state.zoomFactor, state.scrollOffsetX, state.border, gridWidth, 0, gridHeight, leading, trailing, rightToLeft, !state.isMultiLine || state.isSelectable, !state.isMultiLine || state.isLocked, state.ShowBorder, state.ShowText, false, state.sortOrder, state.lineHeight, grayscale);
                                    }
                                }
                            }
                            else
                            {
                                reachedVisible = true;
                                break;
                            }
                        }
                        if (reachedVisible)
                            break;
                    }
                }
            }
            // Rotated columns, indicator and border pass, covering states with or without a
            // visible span.
            for (int k = 0; k < count; k++)
            {
                band = columns[rotatedColumns[k]];
                int column = band.Index;
                CellPaintState state = (CellPaintState)states[column];
                if (state != null)
                {
                    int leading = 0, trailing = 0;
                    bool inRun = runIndices[k] > -1;
                    if (inRun)
                    {
                        rotatedRun = rotatedRuns[runIndices[k]].Value;
                        leading = rightToLeft ? rotatedRun.Offsets[runPositions[k] + 1] : rotatedRun.Offsets[runPositions[k]];
                        trailing = rightToLeft ? rotatedRun.Offsets[runPositions[k]] : rotatedRun.Offsets[runPositions[k] + 1];
                    }
                    // A column not in a segment takes its offsets from paddingBottom and
                    // cellSpanRows, and it draws the horizontal grid line only when allowWrap is
                    // set. Segment columns never draw it here.
                    GridLine gridLine = new GridLine(GridLineType.None);
                    if (!inRun)
                    {
                        leading = state.paddingBottom;
                        trailing = state.cellSpanRows;
                        if (state.allowWrap)
                            gridLine = horizontalGridLine;
                    }

                    // Error indicator for the current cell when it has no visible span:
                    // ComputeErrorIconBounds fills errorText and errorRect, which are drawn within
                    // the inner rectangle.
                    if (showErrorIndicators && state.isCurrentCell && !state.isMultiLine)
                    {
                        string errorText = string.Empty;
                        Rectangle errorRect = Rectangle.Empty;
                        ComputeErrorIconBounds(graphics, band, rowSegment, null, clipLeft, clipTop, clipRight, gridWidth, gridHeight, gridInset, state.imageIndex, state.imageOffset, state.tabIndex, zoom, state.scrollOffsetY, state.clipOffset, state.marginLeft, state.marginTop, sheet, state.cellSpanColumns, state.textAlignment, state.textWidth, state.textHeight, state.cellType, state.appearance, ref errorText, ref errorRect, state.isDirtyPaint, viewportRect);
                        Rectangle contentRect = new Rectangle(state.scrollOffsetY, state.clipOffset, state.marginLeft, state.marginTop);
                        Rectangle clippedRect = state.isDirtyPaint ? Rectangle.Intersect(contentRect, viewportRect) : contentRect;
                        PaintClippedContent(graphics, clippedRect.X, clippedRect.Y, clippedRect.Width, clippedRect.Height, errorText, errorRect, null, sheet, state.cellSpanColumns, state.textAlignment);
                    }

                    // cellX and cellWidth are reloaded from the state's cell rectangle;
                    // AdjustGroupIndentOffsets below receives them by ref.
                    cellX = state.verticalAlignment;
                    cellWidth = state.rowIndex;

                    if (!state.isMultiLine)
                    {
                        // Grid lines are skipped when printing without PrintInfo.ShowGrid, and for
                        // states with a visible span.
                        if (!isPrinting || sheet.PrintInfo.ShowGrid)
                            PaintGroupedCell(graphics, cellX, state.indentLevel, cellWidth, state.columnIndex, state.cellSpanColumns, state.textAlignment, groupIndent, false, sheet, verticalGridLine, gridLine, state.appearance, rightToLeft, sheet.DataModel as IGroupSupport);
                    }

                    // Borders that support rotation get the run offsets and the saved border
                    // rectangle, with gridInset dropped to 0 when the column is in a segment or
                    // has any offset. Other borders use the plain cell rectangle and are drawn
                    // even for span states.
                    if (state.border is IBorderRotationSupport)
                    {
                        if (!state.isMultiLine)
                        {
                            if (column == lastColumn)
                            {
                                if (rightToLeft)
                                    leading = 0;
                                else
                                    trailing = 0;
                            }
                            PaintBorder(graphics, state.columnWidth, state.rowHeight, state.zoomFactor, state.scrollOffsetX, state.border, gridWidth, inRun || leading != 0 || trailing != 0 ? 0 : gridInset, gridHeight, leading, trailing, rightToLeft, !state.isMultiLine || state.isSelectable, !state.isMultiLine || state.isLocked, state.ShowBorder, state.ShowText, !inRun, state.sortOrder, state.lineHeight, grayscale);
                        }
                    }
                    else
                    {
                        PaintBorder(graphics, state.verticalAlignment, state.indentLevel, state.rowIndex, state.columnIndex, state.border, rightToLeft, grayscale, isPrinting);
                    }

                    if (!state.isMultiLine)
                    {
                        if (showNoteIndicators)
                        {
                            // The note indicator uses the cell rectangle and a text rectangle made
                            // from the inner rectangle's origin with the cell's width and height.
                            // Each is cut to the viewport for isDirtyPaint states.
                            Rectangle noteRect = new Rectangle(state.verticalAlignment, state.indentLevel, state.rowIndex, state.columnIndex);
                            noteRect = state.isDirtyPaint ? Rectangle.Intersect(noteRect, viewportRect) : noteRect;
                            Rectangle textRect = new Rectangle(state.scrollOffsetY, state.clipOffset, state.rowIndex, state.columnIndex);
                            textRect = state.isDirtyPaint ? Rectangle.Intersect(textRect, viewportRect) : textRect;
                            DrawNoteIndicator(graphics, noteRect.X, noteRect.Y, noteRect.Width, noteRect.Height, state.cellSpanColumns, state.textAlignment, textRect.X, textRect.Y, textRect.Width, textRect.Height, sheet, state.backColor, state.noteIndicatorPosition, state.size, null, band, rowSegment, state.caption, state.imageIndex, state.imageOffset, state.tabIndex, gridWidth, gridHeight, gridInset, clipLeft, clipTop, clipRight, rightToLeft, zoom, state.textWidth, state.textHeight, isScrollable, rowViewport, columnViewport);
                        }

                        // Filter buttons are skipped when printing or under enhanced border
                        // collapse.
                        if (!isPrinting && !spreadControl.UsesEnhancedBorderCollapse())
                            PaintFilterButton(graphics, state.verticalAlignment, state.indentLevel, state.rowIndex, state.columnIndex, state.cellSpanColumns, state.textAlignment, rowViewport, columnViewport, state.scrollOffsetY, state.clipOffset, state.marginLeft, state.marginTop, sheet, state.isTemplate, state.appearance);

                        AdjustGroupIndentOffsets(ref cellX, ref cellWidth, isScrollable, sheet.DataModel as IGroupSupport, state.textAlignment, groupIndent, state.cellSpanColumns, false, sheet);

                        PaintFocusRect(graphics, state.verticalAlignment, state.indentLevel, state.rowIndex, state.columnIndex, rightToLeft, state.cellSpanColumns, state.textAlignment, isScrollable, rowViewport, columnViewport, null, band, rowSegment, focusTop, focusLeft, focusBottom, focusRight);
                    }
                }
            }
            // Grid lines and borders for rotated runs right of the view, continuing from the
            // runIndex left by the left-hand border scan.
            if (hasRotatedRuns)
            {
                for (; runIndex < rotatedRuns.Count; runIndex++)
                {
                    OrderedEntry<RotatedRun> runEntry = rotatedRuns[runIndex];
                    if (runEntry.LastIndex > lastVisible && runEntry.FirstIndex <= lastVisible)
                    {
                        rotatedRun = runEntry.Value;

                        for (int runCount = rotatedRun.Count, position = 0; position < runCount - 1; position++)
                        {
                            int start = rotatedRun.Starts[position];
                            if (start > lastVisible)
                            {
                                int end = rotatedRun.Ends[position];
                                int nextEnd = rotatedRun.Ends[position + 1];
                                if (end <= lastVisible || nextEnd <= lastVisible)
                                {
                                    int key = firstVisible;
                                    band = ResolveCellSpan(rotatedRun, position, columns, end, nextEnd, start, sheet, zoom, firstVisible, lastVisible, ref key, rightToLeft);
                                    int leading = rightToLeft ? rotatedRun.Offsets[position + 1] : rotatedRun.Offsets[position];
                                    int trailing = rightToLeft ? rotatedRun.Offsets[position] : rotatedRun.Offsets[position + 1];
                                    CellPaintState state = (CellPaintState)states[key];
                                    if (state != null)
                                    {
                                        PaintGroupedCell(graphics, state.verticalAlignment, state.indentLevel, state.rowIndex, state.columnIndex, state.cellSpanColumns, state.textAlignment, groupIndent, false, sheet, verticalGridLine, new GridLine(GridLineType.None), state.appearance, rightToLeft, sheet.DataModel as IGroupSupport);

                                        if (key == lastColumn)
                                        {
                                            if (rightToLeft)
                                                leading = 0;
                                            else
                                                trailing = 0;
                                        }
                                        PaintBorder(graphics, state.columnWidth, state.rowHeight, state.zoomFactor, state.scrollOffsetX, state.border, gridWidth, 0, gridHeight, leading, trailing, rightToLeft, !state.isMultiLine || state.isSelectable, !state.isMultiLine || state.isLocked, state.ShowBorder, state.ShowText, false, state.sortOrder, state.lineHeight, grayscale);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // The last column run's border closes the border passes when its column lies right of
            // the view.
            if (hasColumnRuns)
            {
                ColumnRun lastRun = columnRuns[columnRuns.Count - 1].Value;
                int lastRunColumn = lastRun.Index;
                if (lastRunColumn > lastVisible)
                {
                    CellPaintState state = (CellPaintState)states[lastRunColumn];
                    if (state != null)
                    {
                        PaintBorder(graphics, state.columnWidth, state.rowHeight, state.zoomFactor, state.scrollOffsetX, state.border, gridWidth, 0, gridHeight, state.paddingBottom, state.cellSpanRows, rightToLeft, !state.isMultiLine || state.isSelectable, !state.isMultiLine || state.isLocked, state.ShowBorder, state.ShowText, true, state.sortOrder, state.lineHeight, grayscale);
                    }
                }
            }

            // Deferred pass: each deferred band with a state is painted completely here, after
            // every border above, clipped to the band grown by the saved paddings.
            count = deferredColumns.Count;
            for (int k = 0; k < count; k++)
            {
                band = columns[deferredColumns[k]];
                int column = band.Index;
                CellPaintState state = (CellPaintState)states[column];
                if (state != null)
                {
                    GraphicsState savedState = graphics.Save();

                    // Band Start 100, Size 60, Origin 40 and a row height of 20, with paddingLeft
                    // 2, paddingRight 1 (top) and paddingTop 3 (right), clip to (98, 39, 65, 21).
                    graphics.IntersectClip(new Rectangle(band.Start - state.paddingLeft, rowSegment.Origin - state.paddingRight, band.Size + state.paddingLeft + state.paddingTop, rowSegment.Size + state.paddingRight));

                    Rectangle backRect = state.isDirtyPaint ? Rectangle.Intersect(state.outerRect, viewportRect) : state.outerRect;
                    IRenderer renderer = state.renderer;
                    // Drawing order within the clip is background with no offsets, then
                    // conditional format and sparkline, then content.
                    PaintCellBackground(context, state.tag, renderer, state.isTemplate, isEnabled, state.isDirty, selectionStyle, state.appearance, spread, drawSelection, zoom, 0, 0, 0, 0, backRect, null, ref state.cfResult);

                    RectangleF formatRect = RectangleF.Empty;

                    ITextOrientationSupport2 orientation = renderer as ITextOrientationSupport2;
                    if (orientation != null)
                    {
                        float scale = zoom;
                        if (orientation is UniversalCellType)
                            scale = zoom / OwnerScaleDimension;
                        Rectangle formatBounds = state.isDirtyPaint ? Rectangle.Intersect(state.clipRect, viewportRect) : state.clipRect;
                        orientation.PaintEnhancedConditionalFormat(graphics, formatBounds, state.appearance, state.tag, state.hasFocusRect, state.isTemplate, scale, state.rendererSettings, ref formatRect, false);
                    }

                    int sparklineWidth = state.themeState != null && state.themeState.p_e == 0 ? state.themeState.p_p : band.Size;

                    PaintSparkline(context, graphics, state.verticalAlignment, state.indentLevel, sparklineWidth, state.columnIndex, sheet, state.drawOffsetX, state.drawOffsetY, grayscale);

                    bool hasParent = false;
                    // A state built for a later span entry first repaints its parent's content,
                    // the first entry's state, inside the same clip, and then its own. hasParent
                    // also decides whether themeState is passed to the note indicator.
                    if (state.parentState != null)
                    {
                        hasParent = true;

                        CellPaintState parent = state.parentState;
                        Rectangle parentRect = parent.isDirtyPaint ? Rectangle.Intersect(parent.innerRect, viewportRect) : parent.innerRect;
                        IRenderer parentRenderer = parent.renderer;
                        if (parentRenderer is IParseFormatSupport)
                        {
                            ((IParseFormatSupport)parentRenderer).SetParseFormat(parent.drawOffsetX, parent.drawOffsetY, parent.text, parent.formatProvider);
                        }

                        PaintCellContent(context, parentRenderer, isEnabled, selectionStyle, spread, drawSelection, 0, 0, parentRect, rightToLeft, isPrinting, parent);
                    }

                    Rectangle contentRect = state.isDirtyPaint ? Rectangle.Intersect(state.innerRect, viewportRect) : state.innerRect;

                    if (renderer is IParseFormatSupport)
                    {
                        ((IParseFormatSupport)renderer).SetParseFormat(state.drawOffsetX, state.drawOffsetY, state.text, state.formatProvider);
                    }

                    PaintCellContent(context, renderer, isEnabled, selectionStyle, spread, drawSelection, 0, 0, contentRect, rightToLeft, isPrinting, state);

                    // Unlike the rotated-column pass, this pass draws the error indicator for span
                    // states too.
                    if (showErrorIndicators && state.isCurrentCell)
                    {
                        string errorText = string.Empty;

                        Rectangle errorRect = Rectangle.Empty;

                        ComputeErrorIconBounds(graphics, band, rowSegment, null, clipLeft, clipTop, clipRight, gridWidth, gridHeight, gridInset, state.imageIndex, state.imageOffset, state.tabIndex, zoom, state.scrollOffsetY, state.clipOffset, state.marginLeft, state.marginTop, sheet, state.cellSpanColumns, state.textAlignment, state.textWidth, state.textHeight, state.cellType, state.appearance, ref errorText, ref errorRect, state.isDirtyPaint, viewportRect);

                        Rectangle textRect = new Rectangle(state.scrollOffsetY, state.clipOffset, state.marginLeft, state.marginTop);
                        Rectangle clippedRect = state.isDirtyPaint ? Rectangle.Intersect(textRect, viewportRect) : textRect;

                        PaintClippedContent(graphics, clippedRect.X, clippedRect.Y, clippedRect.Width, clippedRect.Height, errorText, errorRect, null, sheet, state.cellSpanColumns, state.textAlignment);
                    }

                    cellX = state.verticalAlignment; cellWidth = state.rowIndex;

                    // Grid lines here draw no horizontal line.
                    GridLine gridLine = new GridLine(GridLineType.None);

                    if (!isPrinting || sheet.PrintInfo.ShowGrid)
                        PaintGroupedCell(graphics, cellX, state.indentLevel, cellWidth, state.columnIndex, state.cellSpanColumns, state.textAlignment, groupIndent, false, sheet, verticalGridLine, gridLine, state.appearance, rightToLeft, sheet.DataModel as IGroupSupport);

                    // The clip is dropped before the border, so a border reaching past the padded
                    // band is not cut. It is set again afterwards for the note, filter button and
                    // focus.
                    graphics.Restore(savedState);

                    int leading = state.paddingBottom;
                    int trailing = state.cellSpanRows;

                    // On lastColumn the outer offset is zeroed: trailing for left-to-right,
                    // leading for right-to-left.
                    if (column == lastColumn)
                    {
                        if (rightToLeft)
                            leading = 0;
                        else
                            trailing = 0;
                    }

                    // Here gridInset is always passed, and the flag argument is true.
                    PaintBorder(graphics, state.columnWidth, state.rowHeight, state.zoomFactor, state.scrollOffsetX, state.border, gridWidth, gridInset, gridHeight, leading, trailing, rightToLeft, !state.isMultiLine || state.isSelectable, !state.isMultiLine || state.isLocked, state.ShowBorder, state.ShowText, true, state.sortOrder, state.lineHeight, grayscale);

                    savedState = graphics.Save();
                    graphics.IntersectClip(new Rectangle(band.Start - state.paddingLeft, rowSegment.Origin - state.paddingRight, band.Size + state.paddingLeft + state.paddingTop, rowSegment.Size + state.paddingRight));

                    if (showNoteIndicators)
                    {
                        Rectangle noteRect = new Rectangle(state.verticalAlignment, state.indentLevel, state.rowIndex, state.columnIndex);
                        noteRect = state.isDirtyPaint ? Rectangle.Intersect(noteRect, viewportRect) : noteRect;
                        Rectangle noteTextRect = new Rectangle(state.scrollOffsetY, state.clipOffset, state.rowIndex, state.columnIndex);
                        noteTextRect = state.isDirtyPaint ? Rectangle.Intersect(noteTextRect, viewportRect) : noteTextRect;

                        CellSpan noteSpan = hasParent ? state.themeState : null;

                        DrawNoteIndicator(graphics, noteRect.X, noteRect.Y, noteRect.Width, noteRect.Height, state.cellSpanColumns, state.textAlignment, noteTextRect.X, noteTextRect.Y, noteTextRect.Width, noteTextRect.Height, sheet, state.backColor, state.noteIndicatorPosition, state.size, noteSpan, band, rowSegment, state.caption, state.imageIndex, state.imageOffset, state.tabIndex, gridWidth, gridHeight, gridInset, clipLeft, clipTop, clipRight, rightToLeft, zoom, state.textWidth, state.textHeight, isScrollable, rowViewport, columnViewport);
                    }

                    if (!isPrinting && !spreadControl.UsesEnhancedBorderCollapse())
                        PaintFilterButton(graphics, state.verticalAlignment, state.indentLevel, state.rowIndex, state.columnIndex, state.cellSpanColumns, state.textAlignment, rowViewport, columnViewport, state.scrollOffsetY, state.clipOffset, state.marginLeft, state.marginTop, sheet, state.isTemplate, state.appearance);

                    AdjustGroupIndentOffsets(ref cellX, ref cellWidth, isScrollable, sheet.DataModel as IGroupSupport, state.textAlignment, groupIndent, state.cellSpanColumns, false, sheet);

                    int focusX = state.verticalAlignment, focusY = state.indentLevel, focusWidth = state.rowIndex, focusHeight = state.columnIndex;
                    int focusColumn = state.textAlignment;

                    // An overflowing state whose themeState has a non-zero p_e draws its focus
                    // rectangle around the band itself, using the band's column, instead of the
                    // saved cell rectangle.
                    if (state.isOverflowing && state.themeState.p_e != 0)
                    {
                        focusX = band.Start; focusY = rowSegment.Origin;
                        focusWidth = band.Size; focusHeight = rowSegment.Size;
                        focusColumn = column;
                    }
                    PaintFocusRect(graphics, focusX, focusY, focusWidth, focusHeight, rightToLeft, state.cellSpanColumns, focusColumn, isScrollable, rowViewport, columnViewport, null, band, rowSegment, focusTop, focusLeft, focusBottom, focusRight);

                    // This restore pairs with the Save just above and leaves the Graphics clip as
                    // it was before this band.
                    graphics.Restore(savedState);
                }
            }
        }
    }
}
